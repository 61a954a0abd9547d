/*
 * Fills a record card from a DataNode: a title, up to three key fields with icons, a thumbnail
 * that fades in, and an availability badge for today. It then animates between two layouts chosen
 * by the menu manager's current size. Init runs SetInfos, the SetImage coroutine, SetStyles and
 * SetAvailablity, then starts Resize with zero duration so the card matches the current size at
 * once. StopAllCoroutines first keeps an earlier image load or resize on a reused card from
 * finishing over the new data.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class VtkFicheItem : MonoBehaviour, IMenu<VtkFicheItemStyle, VtkFicheItemData>, IResizable
{
	public  RectTransform RectTr                       { get; set; }
	public  DataNode      CurrentData                  { get; set; }
	public  bool          IsSelected                   { get; set; }
	public  bool          IsPopup                      { get { return false; } }

	private Style         currentStyle;

	public void Init(DataNode pDesc, Transform pParent, Style pStyle)
	{
		StopAllCoroutines();
		RectTr = GetComponent<RectTransform>();

		CurrentData  = pDesc;
		currentStyle = pStyle;

		RectTr.SetParent(pParent);

		SetInfos();
		StartCoroutine(SetImage());
		SetStyles();
        SetAvailablity();

        StartCoroutine(Resize((BaseApplication.GetInstance().MenuMgr as ValvovoMenuManager).CurrentSize, 0f));
	}

	IEnumerator SetImage()
	{
		JSONNode lSelectedMedia = null;

		// Picks the first media entry whose URL is not a video. If every entry is a video, or
		// there are none, the style's NoImage texture is used.
		if (CurrentData.ContentNode[VtkFicheItemData.Medias.Value] != null)
		{
			for (int i = 0 ; i < CurrentData.ContentNode[VtkFicheItemData.Medias.Value].Count ; i++)
			{
				JSONNode lMedia = CurrentData.ContentNode[VtkFicheItemData.Medias.Value][i][VtkFicheItemData.Medias_URL.Value];
				if (!MediaManager.GetInstance().IsVideo(lMedia))
				{
					lSelectedMedia = lMedia;
					break;
				}
			}
		}

		RawImage lImg = RectTr.Find("ImageMask/Image").GetComponent<RawImage>();
		string   lPath = MediaManager.GetInstance().GetThumbnailPath(lSelectedMedia);
		if (lSelectedMedia != null && File.Exists(lPath))
		{
			// The image is hidden with zero alpha while the file loads.
			lImg.color = new Color(1, 1, 1, 0);

			yield return TexturesUtils.TextureFromFile_Coroutine(lPath, lImg);

			RectTr.Find("ImageMask/Image").GetComponent<RawImage>().FitRectTr(RectTr.Find("ImageMask").GetComponent<RectTransform>());

			// Fades from the post-load color to opaque white over 0.3 s. For example, at 0.15 s
			// lTime is 0.5. The loop ends on the first frame where lTime reaches 1, and Lerp
			// clamps it there, so the image ends fully white.
			float        lStartTime  = Time.time;
			float        lTime       = 0;
			Color        lStartColor = lImg.color;
			WaitForEndOfFrame lWait = new WaitForEndOfFrame();
			while(lTime < 1)
			{
				lTime = (Time.time - lStartTime) / 0.3f;
				lImg.color = Color.Lerp(lStartColor, Color.white, lTime);
				yield return lWait;
			}
		}
		else
		{
			lImg.texture = currentStyle.GetTexture2D(VtkFicheItemStyle.NoImage, FilterMode.Trilinear, TextureWrapMode.Clamp);
			RectTr.Find("ImageMask/Image").GetComponent<RawImage>().FitRectTr(RectTr.Find("ImageMask").GetComponent<RectTransform>());
		}
	}

	void SetInfos()
	{
		Transform lInfosPan = RectTr.Find("Background");

		Text lTitle = lInfosPan.Find("Title").GetComponent<Text>();
		lTitle.text = CurrentData.Name;
		Style.ApplyOnText("FicheItem_Title", lTitle);

		// Each slot name is both the child object's name and the key into these three maps. The
		// Key style's string value names the ContentNode field to display.
		Dictionary<string, VtkFicheItemStyle> lKeys         = new Dictionary<string, VtkFicheItemStyle>();
		lKeys.Add("Key1", VtkFicheItemStyle.Key1);
		lKeys.Add("Key2", VtkFicheItemStyle.Key2);
		lKeys.Add("Key3", VtkFicheItemStyle.Key3);

		Dictionary<string, VtkFicheItemStyle> lKeysIcon     = new Dictionary<string, VtkFicheItemStyle>();
		lKeysIcon.Add("Key1", VtkFicheItemStyle.Icon1);
		lKeysIcon.Add("Key2", VtkFicheItemStyle.Icon2);
		lKeysIcon.Add("Key3", VtkFicheItemStyle.Icon3);

		Dictionary<string, VtkFicheItemStyle> lKeysIconColor = new Dictionary<string, VtkFicheItemStyle>();
		lKeysIconColor.Add("Key1", VtkFicheItemStyle.Icon_Color1);
		lKeysIconColor.Add("Key2", VtkFicheItemStyle.Icon_Color2);
		lKeysIconColor.Add("Key3", VtkFicheItemStyle.Icon_Color3);

		foreach (string lKeyName in lKeys.Keys)
		{
			// A slot with an empty or missing field is hidden; otherwise only the first line of
			// its value is shown.
			if (!string.IsNullOrEmpty(CurrentData.ContentNode[currentStyle.GetString(lKeys[lKeyName])]))
			{
				Text lInfo = lInfosPan.Find(lKeyName).GetComponentInChildren<Text>();
				lInfo.text = CurrentData.ContentNode[currentStyle.GetString(lKeys[lKeyName])]?.Value.Split('\n')[0];
				Style.ApplyOnText("FicheItem_keys", lInfo);

                lInfosPan.Find(lKeyName).Find("Image").GetComponent<Image>().sprite = currentStyle.GetSprite(lKeysIcon[lKeyName]);
                lInfosPan.Find(lKeyName).Find("Image").GetComponent<Image>().color = currentStyle.GetColor(lKeysIconColor[lKeyName]);
				lInfosPan.Find(lKeyName).gameObject.SetActive(true);
            }
            else
            {
                lInfosPan.Find(lKeyName).gameObject.SetActive(false);
            }
		}
	}

	void SetStyles()
	{
		// Runs after SetInfos, so this title color is set after ApplyOnText has styled the title.
		transform.Find("Background/Title").GetComponent<Text>().color = currentStyle.GetColor(VtkFicheItemStyle.TitleColor);
	}

    void SetAvailablity()
    {
        var dispoPan = RectTr.Find("Background/Dispo");
        // The panel starts active so the children below can be found and filled; it is hidden
        // again when there is no AvailabilityModule.
        dispoPan.gameObject.SetActive(true);

        AvailabilityModule lModule;
        if (BaseApplication.GetModule(out lModule))
        {
            AvailabilityModule.AvailableInfos lInfos = lModule.GetAvailablity(CurrentData);            

            Image lImage = dispoPan.Find("Image").GetComponent<Image>();
            Text lText = dispoPan.Find("Text").GetComponent<Text>();
            Style.ApplyOnText("FicheItem_dispo", lText);
            lImage.sprite = currentStyle.GetSprite(VtkFicheItemStyle.Dispo);
            lText.text = LanguageManager.GetValue("Availability") + " :";

            Text lTextColor = dispoPan.Find("TextColor").GetComponent<Text>();
            Color lColor = currentStyle.GetColor(VtkFicheItemStyle.availabilityColorUnknown);
            string lStrAvail = "-";
            bool lIsUnknown = false;

            if (lInfos != null)
            {
                // Today's status is looked up by the local date formatted as yyyy-MM-dd. If today
                // has no entry, lIsUnknown stays false, so the panel shows "-" in the unknown
                // color.
                string lDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                if (lInfos.statusByDate.ContainsKey(lDate))
                {
                    switch (lInfos.statusByDate[lDate])
                    {
                        case AvailabilityModule.Status.Open:
                            lColor = currentStyle.GetColor(VtkFicheItemStyle.availabilityColorOpen);
                            lStrAvail = LanguageManager.GetValue("Yes");
                            break;
                        case AvailabilityModule.Status.Close:
                            lColor = currentStyle.GetColor(VtkFicheItemStyle.availabilityColorClose);
                            lStrAvail = LanguageManager.GetValue("No");
                            break;
                        case AvailabilityModule.Status.Unknown:
                            lIsUnknown = true;
                            break;
                    }
                }
            }
            else
            {
                lIsUnknown = true;
            }
            lTextColor.text = lStrAvail;
            lTextColor.color = lColor;
            lImage.color = lColor;

            bool lFatherHaveAvailbity = lModule.FatherHaveAvailbity(CurrentData);

            // The badge shows only when the parent node has availability data and today's status
            // is not Unknown. The content fitters are then refreshed for the new text.
            dispoPan.gameObject.SetActive(lFatherHaveAvailbity && !lIsUnknown);
            dispoPan.GetComponent<ContentFitterRefresh>().RefreshContentFitters();
        }
        else
        {
            dispoPan.gameObject.SetActive(false);
        }
    }

    public IEnumerator OnOpen()
	{
		yield break;
	}

	public IEnumerator OnClose()
	{
		yield break;
	}

	public void Select(DataNode pNode)
	{
	}

	public void Deselect(DataNode pNode)
	{
	}

    public IEnumerator Resize(Vector2 targetSize, float animDuration)
    {
        // The layout is chosen by exact equality with the manager's two sizes. Any other size
        // skips the animation, but the image is still refitted to its mask.
        if (targetSize == ValvovoMenuManager.sizeWithMap)
        {
            yield return ResizeWithMap(animDuration);
        }
        else if (targetSize == ValvovoMenuManager.sizeWithoutMap)
        {
            yield return ResizeForFull(animDuration);
        }

        RectTr.Find("ImageMask/Image").GetComponent<RawImage>().FitRectTr(RectTr.Find("ImageMask").GetComponent<RectTransform>());
    }

    IEnumerator ResizeForFull(float animDuration)
    {
        UIAnim_Group lGroup = new UIAnim_Group();
        // Full layout: a 235x150 image with the 235x210 background moved down to y -150, under it,
        // and a border rounded at the top.
        lGroup.AddAnimation(new UIAnim_ChangeSize(animDuration, transform.Find("ImageMask") as RectTransform, new Vector2(235, 150), InterpolationType.Lerp));
        lGroup.AddAnimation(new UIAnim_GoToPosition(animDuration, transform.Find("Background") as RectTransform, new Vector2(0, -150), InterpolationType.Lerp));
        lGroup.AddAnimation(new UIAnim_ChangeSize(animDuration, transform.Find("Background") as RectTransform, new Vector2(235, 210), InterpolationType.Lerp));
        lGroup.AddAnimation(new UIAnim_CallAction(() =>
        {
            GetComponent<Image>().sprite = Resources.Load<Sprite>("VtkBorder_TopRounded");
        }));
        yield return lGroup.DoAnimation();
    }

    IEnumerator ResizeWithMap(float animDuration)
    {
        UIAnim_Group lGroup = new UIAnim_Group();
        // Map layout: a square 110x110 image with the 210x210 background shifted right to x 110,
        // beside it, and a border rounded on the left.
        lGroup.AddAnimation(new UIAnim_ChangeSize(animDuration, transform.Find("ImageMask") as RectTransform, new Vector2(110, 110), InterpolationType.Lerp));
        lGroup.AddAnimation(new UIAnim_GoToPosition(animDuration, transform.Find("Background") as RectTransform, new Vector2(110, -20), InterpolationType.Lerp));
        lGroup.AddAnimation(new UIAnim_ChangeSize(animDuration, transform.Find("Background") as RectTransform, new Vector2(210, 210), InterpolationType.Lerp));
        lGroup.AddAnimation(new UIAnim_CallAction(() =>
        {
            GetComponent<Image>().sprite = Resources.Load<Sprite>("VtkBorder_LeftRounded");
        }));
        yield return lGroup.DoAnimation();
    }
}

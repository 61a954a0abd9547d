/*
 * Shows a loading overlay created from a Resources prefab and kept across scene loads. SetInfo
 * creates it on first call. The completion setters and Close dereference mInstance directly, so
 * SetInfo must run first. Progress bars are image fill amounts. Close slides the panel away and
 * destroys it. Update quits the application when more than an hour passes without a download.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;

public class LoadingManager : MonoBehaviour {

	private static LoadingManager mInstance = null;

	public Text InfoText;
	public Image MainBarCompletion;
	public Image SecondBarCompletion;
	public RectTransform MainBar;
	public RectTransform SecondBar;
	public static bool isDownloading = false;

	/// <summary>
	/// Reset when the overlay is created and on every frame while isDownloading is true.
	/// </summary>
	private static float startTime = 0f;

	static private LoadingManager CreateLoadingMng()
	{
		LoadingManager mng = null;
		GameObject go = (GameObject)Instantiate(Resources.Load("Loading/LoadingCanvas"));
		mng = go.GetComponent<LoadingManager>();
		DontDestroyOnLoad(go);

		string mediaFolder = MediaManager.GetInstance().MediaFolder;
		// Logo and splash are optional overrides from the media folder. If a file is missing, the
		// prefab's own image stays.
		if(Directory.Exists(mediaFolder))
		{
			string tex = Path.Combine(mediaFolder, LoadingManagerStyle.LogoLoading.Value);
			if(File.Exists(tex))
			{
				mng.transform.Find("Background/Logo").GetComponent<Image>().sprite = TexturesUtils.SpriteFromFile(tex);
			}


			tex = Path.Combine(mediaFolder, LoadingManagerStyle.Splash.Value);
			if(File.Exists(tex))
			{
				
				mng.transform.Find("Background/Splash").GetComponent<Image>().sprite = TexturesUtils.SpriteFromFile(tex);
			}
		}

		startTime = Time.time;

		return mng;
	}

	static public void SetInfo(string pTxt)
	{
		if(mInstance == null)
		{
			mInstance = CreateLoadingMng();
		}

		if(mInstance != null)
			mInstance.InfoText.text = pTxt;
	}
	
	static public void SetMainCompletion(float percent, bool active = true)
	{
		mInstance.MainBar.gameObject.SetActive(active);
		// fillAmount runs from 0 to 1, so 0.5 fills half the bar.
		mInstance.MainBarCompletion.fillAmount = percent;
	}

	static public void SetSecondCompletion(float percent, bool active = true)
	{
		mInstance.SecondBar.gameObject.SetActive(active);
		mInstance.SecondBarCompletion.fillAmount = percent;
	}

	static public void SetSecondCompletion(float percent)
	{
		SetSecondCompletion(percent, true);
	}

	static public void Close()
	{
		mInstance.StartDestroy();
	}

	private void StartDestroy()
	{
		StartCoroutine(Destroying());
	}

	private IEnumerator Destroying()
	{
		UIAnim_Slide animSlide = new UIAnim_Slide(0.5f, this.transform.GetChild(0).GetComponent<RectTransform>(), AnimOrientation.Vertical, 1100, InterpolationType.Lerp, 0);
		yield return StartCoroutine(animSlide.DoAnimation());

		// Runs only after the slide animation coroutine has finished.
		DestroyImmediate(mInstance.gameObject, true);
	}

	void Update()
	{
		if(isDownloading) startTime = Time.time;

		// Time.time is in seconds, so 3600 means one hour since the last reset.
		if(Time.time - startTime > 3600) Application.Quit();
	}
}

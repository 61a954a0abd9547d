/*
 * Variant of the transport line panel that adds a button toggling the map view, accepts any child
 * template starting with "FicheTransport_Mobility" as the return direction, and leaves the scroll
 * offset untouched when setting the direction block. Init repeats the base setup after styling the
 * map button rather than calling the base. OnOpen also shows the node and its children on the 3D
 * display and does not set a fixed width. Resize, used through IResizable, relabels the map button
 * according to which menu manager size is targeted.
 */
using System.Collections;
using System.Collections.Generic;

using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class FicheTransport_Mobility_Valvovo : FicheTransport_Mobility, IResizable
{
	public Button switchMap;
	
	/// <summary>
	/// Mirrors the base Init step by step, with the map button styled and wired first.
	/// </summary>
	public override void Init(DataNode desc, Transform parent, Style style)
	{
		SetupSwitchMapButton(style);

		RectTr = GetComponent<RectTransform>();
		CurrentData = desc;
		RectTr.SetParent(parent);
		currentStyle = style;

		Name.text = CurrentData.Name;
		Description.text = CurrentData.ContentNode[FicheTransport_MobilityData.description.Value].Value;

		Description.gameObject.SetActive(!string.IsNullOrWhiteSpace(Description.text));

		background.color = currentStyle.GetColor(FicheTransport_MobilityStyle.color);

		SetDirectionBloc(CurrentData);

		switchDirection.gameObject.SetActive(false);

		switchDirection.onClick.AddListener(OnSwitchDirection);

		BaseApplication.GetInstance().Disp3D.ShowData(CurrentData.Children, "mobility");

		StartCoroutine(InitStops());
	}

	/// <summary>
	/// Tints the button and sets its icon from the style; RemoveAllListeners keeps repeated calls
	/// from stacking handlers before the click handler is added that asks the menu manager to
	/// switch map navigation.
	/// </summary>
	public void SetupSwitchMapButton(Style currentStyle)
	{
		switchMap.image.color = currentStyle.GetColor(FicheTransport_MobilityStyle.color);
		
		switchMap.transform.Find("Icon").GetComponent<Image>().sprite =
			currentStyle.GetSprite(VtkFicheListStyle.switchMapIcon);
		
		switchMap.onClick.RemoveAllListeners();
		switchMap.onClick.AddListener(
			() =>
			{
				(BaseApplication.GetInstance().MenuMgr as ValvovoMenuManager).SwitchMapNavigation();
			}
		);
	}

	/// <summary>
	/// Same build as the base, except for the prefix match on return-direction templates.
	/// </summary>
	public override IEnumerator InitStops()
	{
		#region Cleaning

		foreach (DataNode key in _mobItems.Keys)
		{
			GameObject value = _mobItems[key];

			//Cette nullité est normale
			if (value)
			{
				Destroy(value);
			}
			else
			{
				Debug.LogWarning("L’item de mobilité " + key.Id + " est nul.");
			}
		}

		foreach (DataNode dataNode in _timeTableByStop.Keys)
		{
			RectTransform rectTransform = _timeTableByStop[dataNode];
			//Cette nullité est normale
			if (rectTransform)
			{
				Destroy(rectTransform.gameObject);
			}
		}

		_timeTableByStop.Clear();
		_mobItems.Clear();

		#endregion

		DataNode data = CurrentData;
		
		if (!outwardSelected)
		{
			data = returnNode;
		}

		//On dégresse pour que le dernier stop n’affiche pas le carré du bas
		int decal = data.Children.Count - 1;

		GameObject stopMob = null;

		for (int i = 0; i < data.Children.Count; i++)
		{
			// StartsWith accepts the base template name and any name beginning with it.
			if (data.Children[i].Behaviour.MainTemplate.StartsWith("FicheTransport_Mobility"))
			{
				switchDirection.gameObject.SetActive(true);
				returnNode = data.Children[i];
				BaseApplication.GetInstance().Disp3D.HideData(returnNode, false);
				decal--;

			}
			else
			{
				//Création de l’item du terminus/stop
				stopMob = Instantiate(stopMobPrefab, StopListParent);
				stopMob.GetComponentInChildren<Text>().text = data.Children[i].Name;

				string url = data.Children[i].Url;

				stopMob.GetComponentInChildren<Button>().onClick.AddListener(delegate
					{
						BaseApplication.GetInstance().MenuMgr.NavigateTo(url);
					}
				);

				stopMob.transform.Find("Image").GetComponent<Image>().color = background.color;
				stopMob.transform.Find("Bottom").GetComponent<Image>().color = background.color;
				stopMob.transform.Find("Top").GetComponent<Image>().color = background.color;

				stopMob.transform.Find("Top").gameObject.SetActive(i != 0);

				JSONNode times = data.Children[i].ContentNode["times"];

				if (times != null && times.Count > 0)
				{
					_timeTableByStop.Add(data.Children[i], null);
				}

				_mobItems.Add(data.Children[i], stopMob);

				yield return null;
			}
		}

		//Cache le carré du bas du dernier stop
		if (stopMob != null)
		{
			stopMob.transform.Find("Bottom").gameObject.SetActive(false);
		}

		StopsTitle.gameObject.SetActive(_mobItems.Count > 0);
	}

	/// <summary>
	/// Unlike the base version, the scroll area's offset is not changed here.
	/// </summary>
	protected override void SetDirectionBloc(DataNode node)
	{
		if (node.ContentNode != null && !string.IsNullOrEmpty(node.ContentNode[FicheTransport_MobilityData.direction.Value]))
		{
			direction.text = node.ContentNode[FicheTransport_MobilityData.direction.Value];
			directionBloc.SetActive(true);
		}
		else
		{
			directionBloc.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the line and its stops on the 3D display without the "mobility" tag, then stretches
	/// the panel to its parent and moves it to the origin.
	/// </summary>
	public override IEnumerator OnOpen()
	{
		BaseApplication.GetInstance().Disp3D.ShowData(CurrentData, false, false);
		BaseApplication.GetInstance().Disp3D.ShowData(CurrentData.Children);

		RectTr.offsetMax = Vector2.zero;
		RectTr.offsetMin = Vector2.zero;

		try
		{
			GetComponent<ContentFitterRefresh>().RefreshContentFitters();
		}

		catch
		{

		}
		
		Vector3 pos = new Vector2(0, 0);
		UIAnim_GoToPosition anim = new UIAnim_GoToPosition(0.001f, RectTr, pos, InterpolationType.Lerp, 0);

		yield return anim.DoAnimation();
	}
	

	/// <summary>
	/// The label depends on the target: sizeWithMap offers details, sizeWithoutMap offers the map,
	/// and any other size keeps the current label; fitters are refreshed in all cases.
	/// </summary>
	public IEnumerator Resize(Vector2 targetSize, float animDuration)
	{
		if (targetSize == ValvovoMenuManager.sizeWithMap)
		{
			switchMap.GetComponentInChildren<Text>().text = LanguageManager.GetValue("Vtk_SeeDetails");
		} 
		else if (targetSize == ValvovoMenuManager.sizeWithoutMap)
		{
			switchMap.GetComponentInChildren<Text>().text = LanguageManager.GetValue("Vtk_SeeCarto");
		}
		GetComponent<ContentFitterRefresh>().RefreshContentFitters();
		
		yield return null;
	}

	
	/// <summary>
	/// Sets the label offered when the panel is at full size, the same text Resize uses for
	/// sizeWithoutMap.
	/// </summary>
	private IEnumerator ResizeForFull(Vector2 targetSize, float animDuration)
	{
		switchMap.GetComponentInChildren<Text>().text = LanguageManager.GetValue("Vtk_SeeCarto");
		yield break;
	}
	
	/// <summary>
	/// Sets the label offered alongside the map, the same text Resize uses for sizeWithMap.
	/// </summary>
	private IEnumerator ResizeWithMap(Vector2 targetSize, float animDuration)
	{
		switchMap.GetComponentInChildren<Text>().text = LanguageManager.GetValue("Vtk_SeeDetails");
		yield break;
	}
}

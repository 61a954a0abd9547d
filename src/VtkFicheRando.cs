using System.Collections;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Sheet handler for hiking tiles.
/// It must implement IMenu to ensure initialization and the closing methods (screenmanager)
/// C'est la classe qui gère les fiches
/// </summary>


public class VtkFicheRando : MonoBehaviour, IMenu<VtkFicheRandoStyle, VtkFicheRandoData>
{
	RectTransform _rectTransform = null; 
	public RectTransform RectTr
	{
		get
		{
			return _rectTransform;
		}
		set
		{
			_rectTransform = value;
		}
	}

	DataNode _data = null;
	public DataNode CurrentData
	{
		get
		{
			return _data;
		}
		set
		{
			_data = value;
		}
	}

	bool isSelected = false;
	public bool IsSelected
	{
		get
		{
			return isSelected;
		}
		set
		{
			isSelected = value;
		}
	}

	/// <summary>
	/// override for popup style open -> stop all 3D objects, the popup hide everything else
	/// </summary>
	public bool IsPopup
	{
		get
		{
			return false;
		}
	}

	Style currentStyle = null;

	#region Infos bloc
	[Header("Text elements")]
	public Text TitleTxt;
	public Text CityTxt;
	public Text DescriptionTxt;
	[Header("Bloc elements")]
	public GameObject CityBloc;
	public GameObject DistanceBloc;
	public GameObject TypeBloc;
	public GameObject DifficultyBloc;
	public GameObject DeniveleBloc;
	public GameObject DurationBloc;
	public GameObject GotoBloc;
	public GameObject DownloadBloc;
	public GameObject NothingBloc;
	public GameObject NothingDistanceBloc;
	public GameObject NothingTypeBloc;
	public GameObject NothingDifficultyBloc;
	public GameObject NothingDeniveleBloc;
	public GameObject NothingDurationBloc;
	public GameObject mediaViewer;
	[Header("Tabs")]
	public Button[] TabsButton;
	public GameObject[] TabsContent;
	[Header("Elements to stylized")]
	public Image[] imageWithMainColor;
	public Image[] imageWithSecondaryColor;
	[Header("Border image")]
	public RectTransform border_bottomLeft;
	public RectTransform border_top;
	public RectTransform border_bottomRight;
	[Header("Button for popup")]
	public Button GotoButton;
	public Button DownloadButton;
	[Header("Texts")]
	public GameObject DescriptionText;
	public GameObject PhotosText;
	#endregion

	#region Simulation
	[Header("Simulation parts")]
	public RectTransform simuPlay;
	public RectTransform simuPause;
	public RectTransform simuStop;
	public RectTransform simuSpeed;
	public RectTransform graphPointer;
	public RectTransform simuOnPlayButtons;
	public RectTransform simuOnPauseButtons;
	public Text simuSpeedText;
	public Text simuPlayText;
	public Text simuPauseText;
	public Text simuStopText;
	public Text simuAltiText;
	public Text simuDistText;
	public Chart mChart;
	public Transform elevationProfil;

	private bool simuAnimating = false;
	#endregion

	/// <summary>
	/// Counts only buttons whose own active flag is set, regardless of their parents.
	/// </summary>
	private int activeTabs
	{
		get
		{
			int activeTabsCount = 0;
			for (int i = 0; i < TabsButton.Length; i++)
			{
				activeTabsCount += TabsButton[i].gameObject.activeSelf ? 1 : 0;
			}
			return activeTabsCount;
		}
	}
	// tabButtonsZoneWidth est arbitraire, dépend de la taille de la fiche, à améliorer en fonction
	private const int tabButtonsZoneWidth = 950;

	/// <summary>
	/// Initialize the hiking sheet with given style, data and the 3D layer
	/// </summary>
	public void Init(DataNode pDesc, Transform pParent, Style pStyle)
	{
		// Hide while not everything is set
		GetComponent<CanvasGroup>().alpha = 0;

		RectTr = GetComponent<RectTransform>();
		CurrentData = pDesc;
		currentStyle = pStyle;
		RectTr.SetParent(pParent);
		RectTr.anchorMin = Vector2.zero;
		RectTr.anchorMax = Vector2.one;
		RectTr.offsetMax = Vector2.zero;
		RectTr.offsetMin = Vector2.zero;

		// SetImages must run before OnTabsButtonClick(0). It may hide the photos tab, and
		// activeTabs, which drives the border widths, counts only active buttons. It also needs
		// currentStyle, which is assigned just above.
		SetImages();
		SetStyles();
		SetInfos();
		// On cache tout ce qu'il peut y avoir derrière
		BaseApplication.GetInstance().Disp3D.HideAll();
		// Puis on demande au gestionnaire de 3D d'afficher ces données en particulier
		BaseApplication.GetInstance().Disp3D.ShowData(CurrentData);

		// Set tab buttons methods
		for (int i = 0; i < TabsButton.Length; i++)
		{
			// Copy the loop variable so each listener keeps its own index instead of the final
			// value of i.
			int index = i;
			TabsButton[i].onClick.AddListener(() =>
			{
				OnTabsButtonClick(index);
			});
		}
		OnTabsButtonClick(0);

		UpdateLanguages();

		InitSimulation();

		// try to fix fiches flickering disposition
		// can happen that Layout is not rebuild in step
		RectTransform[] childs = GetComponentsInChildren<RectTransform>(true);
		foreach(var child in childs){
			LayoutRebuilder.MarkLayoutForRebuild(child);
		}
	}

	#region Tabs management

	private void OnTabsButtonClick(int tabIndex)
	{
		// Only the first three content panels are toggled; any panel beyond index 2 is left as it
		// is.
		for (int i = 0; i < TabsContent.Length && i < 3; i++)
		{
			TabsContent[i].SetActive(i == tabIndex);
		}

		for (int i = 0; i < TabsButton.Length; i++)
		{
			TabsButton[i].GetComponentInChildren<Text>(true).font = i == tabIndex ? Resources.Load<Font>("Fonts/Roboto-Bold") : Resources.Load<Font>("Fonts/Roboto-Light");
			TabsButton[i].GetComponentInChildren<Text>(true).color = i == tabIndex ? currentStyle.GetColor(VtkFicheServiceStyle.mainColor) : currentStyle.GetColor(VtkFicheServiceStyle.secondaryColor);
			Style.ApplyOnText(i == tabIndex ? "Fiche_TabButtonSelected" : "Fiche_TabButton", TabsButton[i].GetComponentInChildren<Text>(true));
		}

		// When SetImages has hidden the photos button, only two buttons remain visible. Index 2 is
		// then the second visible one, so the border must be placed at slot 1 or it would run past
		// the 950 zone.
		if (activeTabs == 2 && tabIndex == 2)
		{
			tabIndex = 1;
		}

		SetBorders(tabIndex);
	}

	private void SetBorders(int selectedButton)
	{
		// Integer division over the visible tab buttons, with no guard against zero visible tabs.
		// With 950 and 3 tabs each segment is 316, and for the middle tab the right border gets
		// 950 - 316 - 316 = 318, so the rounding remainder ends up on the right. With 2 tabs each
		// segment is 475.
		int borderElementWidth = VtkFicheRando.tabButtonsZoneWidth / activeTabs;
		border_bottomLeft.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, borderElementWidth * selectedButton);
		border_top.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, borderElementWidth);
		border_bottomRight.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, VtkFicheRando.tabButtonsZoneWidth - borderElementWidth * selectedButton - borderElementWidth);
		border_bottomLeft.gameObject.SetActive(activeTabs > 1);
	}
	#endregion

	private void SetInfos()
	{
		int customAttribcount = 0;

		SetInfo(CurrentData.Name, TitleTxt.gameObject, TitleTxt);
		SetInfo(VtkFicheRandoData.address, CityBloc, CityTxt, "", null, VtkFicheRandoData.city);

		SetInfo(VtkFicheRandoData.DescriptionCard, DescriptionTxt.gameObject, DescriptionTxt);
		// Each attribute that is filled adds one to the count, and its "Nothing" bloc is shown
		// otherwise.
		customAttribcount += SetInfo(VtkFicheRandoData.Distance, DistanceBloc, DistanceBloc.GetComponentInChildren<Text>(), " km", NothingDistanceBloc) ? 1 : 0;
		customAttribcount += SetInfo(VtkFicheRandoData.Elevation, DeniveleBloc, DeniveleBloc.GetComponentInChildren<Text>(), "", NothingDeniveleBloc) ? 1 : 0;
		customAttribcount += SetInfo(VtkFicheRandoData.DurationStr, DurationBloc, DurationBloc.GetComponentInChildren<Text>(), "", NothingDurationBloc) ? 1 : 0;
		customAttribcount += SetInfo(VtkFicheRandoData.TripType, TypeBloc, TypeBloc.GetComponentInChildren<Text>(), "", NothingTypeBloc) ? 1 : 0;
		if (SetDifficulty())
		{
			customAttribcount += 1;
			NothingDifficultyBloc.gameObject.SetActive(false);
		}
		else
		{
			NothingDifficultyBloc.gameObject.SetActive(true);
		}

		// The filler bloc is shown only when an odd number of the five attribute blocs were
		// filled. For example, 3 filled shows it and 4 filled hides it.
		NothingBloc.SetActive(customAttribcount % 2 == 1);

		SetButton(GotoButton, VtkFicheRandoStyle.gotoIcon, () =>
		{
			VtkQRPopup.CreatePopup(VtkQRPopup.QRPopupType.destination, CurrentData.Name, Conversion.GetGeoQRCode(CurrentData), "", null);
		});

		string pdf = (string)CurrentData.ContentNode[VtkFicheRandoData.PDF.Value];
		string gpx = (string)CurrentData.ContentNode[VtkFicheRandoData.GPX.Value];

		if (!string.IsNullOrEmpty(pdf) || !string.IsNullOrEmpty(gpx))
		{
			VtkQRPopup.QRPopupType type = VtkQRPopup.QRPopupType.pdfAndGpx;
			string url = pdf;
			string url2 = gpx;

			// When both links exist, the popup gets the pdf as url and the gpx as url2. When only
			// one exists, url is that one. Without either link, DownloadButton gets no icon and no
			// listener.
			if (string.IsNullOrEmpty(pdf))
			{
				type = VtkQRPopup.QRPopupType.gpx;
				url = gpx;
			}
			else if (string.IsNullOrEmpty(gpx))
			{
				type = VtkQRPopup.QRPopupType.pdf;
				url = pdf;
			}

			SetButton(DownloadButton, VtkFicheRandoStyle.dlIcon, () =>
			{
				VtkQRPopup.CreatePopup(type, CurrentData.Name, url, url2, currentStyle);
			});
		}
	}

	private bool SetInfo(VtkFicheRandoData data, GameObject bloc, Text txt, string suffixe = "", GameObject blocReplacement = null, VtkFicheRandoData secondary = null)
	{
		// An array value is joined as "a - b - c", and the suffix is not appended in this branch.
		// Any other value falls back to the string overload, which also tries the secondary key.
		if (CurrentData.ContentNode[data.Value].Count > 0)
		{
			blocReplacement?.SetActive(false);
			bloc.SetActive(true);

			string txtInfo = "";

			for (int i = 0; i < CurrentData.ContentNode[data.Value].Count; i++)
			{
				if (i != 0)
				{
					txtInfo += " - ";
				}
				txtInfo += (string)CurrentData.ContentNode[data.Value][i];
			}

			txt.text = txtInfo;
			// The replacement is still shown when every array entry joined to an empty string.
			blocReplacement?.SetActive(string.IsNullOrEmpty(txtInfo));
			return !string.IsNullOrEmpty(txtInfo);
		}
		else
		{
			// The secondary key is read only when the primary value is empty or null. CityBloc
			// uses this to show the city when there is no address.
			return SetInfo((string)CurrentData.ContentNode[data.Value], bloc, txt, suffixe, blocReplacement, (string)(secondary != null ? CurrentData.ContentNode[secondary.Value] : null));
		}
	}

	private bool SetInfo(string data, GameObject bloc, Text txt, string suffixe = "", GameObject blocReplacement = null, string secondaryInfo = null)
	{
		if (data != "" && data != null)
		{
			bloc.SetActive(true);
			blocReplacement?.SetActive(false);
			txt.text = data + suffixe;
		}
		else if (secondaryInfo != null && secondaryInfo != "")
		{
			bloc.SetActive(true);
			blocReplacement?.SetActive(false);
			txt.text = secondaryInfo + suffixe;
		}
		else
		{
			blocReplacement?.SetActive(true);
			bloc.SetActive(false);
		}
		// The return value is what SetInfos counts toward the filler bloc parity.
		return bloc.activeSelf;
	}

	private bool SetDifficulty()
	{
		var datas = CurrentData.ContentNode[VtkFicheRandoData.Difficulty.Value];
		DifficultyBloc difficulty = DifficultyBloc.GetComponent<DifficultyBloc>();
		if (datas != null)
		{
			// Any exception while reading the difficulty (missing sprite, bad node) hides the bloc
			// instead of propagating. The caller then shows NothingDifficultyBloc.
			try
			{
				Sprite sprite = currentStyle.GetSprite(VtkFicheRandoStyle.Notation);
				Sprite sprite_up = currentStyle.GetSprite(VtkFicheRandoStyle.Notation_off);
				string titre = (string)datas[VtkFicheRandoData.DifficultyTitle.Value];
				int value = datas[VtkFicheRandoData.DifficultyValue.Value].AsInt;
				// Default scale used when the node has no max value.
				int maxValue = 4;
				if (datas[VtkFicheRandoData.DifficultyMaxValue.Value] != null)
				{
					maxValue = datas[VtkFicheRandoData.DifficultyMaxValue.Value].AsInt;
				}
				difficulty.SetInfos(titre, sprite, sprite_up, value, currentStyle.GetColor(FicheBaseStyle.FicheBackgroundColor), "Fiche_Infos", maxValue);
			}
			catch
			{
				difficulty.gameObject.SetActive(false);
			}
		}
		else
		{
			difficulty.gameObject.SetActive(false);
		}
		return difficulty.gameObject.activeSelf;
	}

	private void SetImages()
	{		
		List<MediaInfo> medias = new List<MediaInfo>();
		if (CurrentData.ContentNode[VtkFicheRandoData.Medias.Value] != null)
		{
			for (int i = 0; i < CurrentData.ContentNode[VtkFicheRandoData.Medias.Value].Count; i++)
			{
				MediaInfo med = new MediaInfo(CurrentData.ContentNode[VtkFicheServiceData.Medias.Value][i]);
				switch (med.type)
				{
					case MediaInfo.MediaType.Image:
						medias.Add(med);
						break;
					case MediaInfo.MediaType.Video:
					default:
						break;
				}
			}
		}
		// S'il y a au moins une image, on crée le carousel
		if (medias.Count != 0)
		{
			mediaViewer.SetActive(true);
			mediaViewer.GetComponent<VtkMediaViewer>().Init(medias);
			mediaViewer.GetComponentInChildren<VtkPaging>().SetPages((RectTransform)mediaViewer.transform, mediaViewer.GetComponentInChildren<ScrollRect>(), medias.Count, currentStyle.GetColor(VtkFicheRandoStyle.mainColor), Color.white);
		}
		// Sinon, un bouton de moins et la tabulation de la photo sera désactiver, ainsi que le carousel
		// l'affichage s'adaptera comme il faut
		else
		{
			// Hiding button 1 drops activeTabs to 2, which OnTabsButtonClick and SetBorders rely
			// on.
			TabsButton[1].gameObject.SetActive(false);
			mediaViewer.SetActive(false);
		}
	}

	#region Styles handling

	private void SetButton(Button lBut, VtkFicheRandoStyle icon, UnityAction clickAction)
	{
		// The button must have children named "Image" and "Bg", or Find returns null and this
		// throws.
		lBut.transform.Find("Image").GetComponent<Image>().sprite = currentStyle.GetSprite(icon);
		lBut.transform.Find("Bg").GetComponent<Image>().sprite = currentStyle.GetSprite(VtkFicheRandoStyle.dlAndGotoBg);
		lBut.transform.Find("Bg").GetComponent<Image>().color = currentStyle.GetColor(VtkFicheRandoStyle.mainColor);
		lBut.onClick.AddListener(clickAction);
	}

	private void SetStyles()
	{
		SetStyle(CityBloc.GetComponentInChildren<Image>(), VtkFicheRandoStyle.mainColor, VtkFicheRandoStyle.cityIcon);
		SetStyle(DistanceBloc.GetComponentInChildren<Image>(), VtkFicheRandoStyle.secondaryColor, VtkFicheRandoStyle.Distance);
		// The type icon is cleared here. It is replaced below only when a trip type is present, so
		// an empty type keeps no sprite.
		SetStyle(TypeBloc.GetComponentInChildren<Image>(), VtkFicheRandoStyle.secondaryColor, null);
		SetStyle(DeniveleBloc.GetComponentInChildren<Image>(), VtkFicheRandoStyle.secondaryColor, VtkFicheRandoStyle.Denivelation);
		SetStyle(DurationBloc.GetComponentInChildren<Image>(), VtkFicheRandoStyle.secondaryColor, VtkFicheRandoStyle.Duration);

		if (!string.IsNullOrEmpty((string)CurrentData.ContentNode[VtkFicheRandoData.TripType.Value]))
		{
			Sprite tripTypeSprite = JourneyStyle.GetTripTypeSprite((string)CurrentData.ContentNode[VtkFicheRandoData.TripType.Value], currentStyle);
			SetStyle(TypeBloc.GetComponentInChildren<Image>(), VtkFicheRandoStyle.secondaryColor, null);
			TypeBloc.GetComponentInChildren<Image>().sprite = tripTypeSprite;
		}

		for (int i = 0; i < imageWithMainColor.Length; i++)
		{
			SetStyle(imageWithMainColor[i], VtkFicheRandoStyle.mainColor);
		}
		for (int i = 0; i < imageWithSecondaryColor.Length; i++)
		{
			SetStyle(imageWithSecondaryColor[i], VtkFicheRandoStyle.secondaryColor);
		}

		Style.ApplyOnText("Fiche_Title", TitleTxt);
		Style.ApplyOnText("Fiche_City", CityTxt);
		Style.ApplyOnText("Fiche_Infos", DescriptionTxt);
		Style.ApplyOnText("Fiche_InfosRando", DistanceBloc.GetComponentInChildren<Text>());
		Style.ApplyOnText("Fiche_InfosRando", DeniveleBloc.GetComponentInChildren<Text>());
		Style.ApplyOnText("Fiche_InfosRando", DurationBloc.GetComponentInChildren<Text>());
		Style.ApplyOnText("Fiche_InfosRando", TypeBloc.GetComponentInChildren<Text>());
		Style.ApplyOnText("Fiche_InfosRando", DifficultyBloc.GetComponentInChildren<Text>());
	}

	private void SetStyle(Image icon, VtkFicheRandoStyle color, VtkFicheRandoStyle iconRef = null)
	{
		if (iconRef != null)
		{
			icon.sprite = currentStyle.GetSprite(iconRef);
		}
		else
		{
			icon.sprite = null;
		}
		icon.color = currentStyle.GetColor(color);
	}
	#endregion

	#region Closing methods

	/// <summary>
	/// Fade in animation. Once done, show the 3D in the layer
	/// </summary>
	public IEnumerator OnOpen()
	{
		BaseApplication.GetInstance().Disp3D.ShowData(CurrentData);
		// Set itinerary on the map, prepare profil
		CurrentData.MapObject?.SetMode(MapObject.Highlight.SEMI);
		ValvovoMenuManager.CenteringCamera(CurrentData);
		UIAnim_Group openAnim = new UIAnim_Group(false);
		// Fades the whole sheet from the alpha 0 set in Init up to 1 over 0.15 seconds.
		openAnim.AddAnimation(new UIAnim_ChangeAlphaGroup(0.15f, RectTr, 1));
		yield return openAnim.DoAnimation();

		// try to fix fiches flickering disposition
		// can happen that Layout is not rebuild in step
		RectTransform[] childs = GetComponentsInChildren<RectTransform>(true);
		foreach (var child in childs){
			LayoutRebuilder.MarkLayoutForRebuild(child);
		}
	}

	/// <summary>
	/// Fade out animation. Once done, shut off the 3D in the layer and close the menu gameObject
	/// </summary>
	public IEnumerator OnClose()
	{
		// Disable the track if the simulation still running
		SimulationModuleV2 simMod;
		// The track is unset only when the data has a map object. SetElevationProfil registers the
		// track only for Track objects.
		if (CurrentData.MapObject != null && BaseApplication.GetModule<SimulationModuleV2>(out simMod))
		{
			simMod.UnsetTrack(CurrentData);
			simMod.simulationEnded -= SimMod_simulationEnded;
		}
		BaseApplication.GetInstance().Disp3D.HideData(CurrentData, animate: true);
		CurrentData.MapObject?.SetMode(MapObject.Highlight.NONE);
		// Destroy waits until the camera has returned to Basic mode, so the sheet stays alive
		// during the camera transition.
		while (BaseApplication.GetInstance().CameraMgr.Mode != CamMode.Basic)
		{
			yield return null;
		}

		// Close menu
		try
		{
			Destroy(gameObject);
		}
		catch
		{
		}
	}

	/// <summary>
	/// This has been called by the screen manager when it selected this menu as the "current menu".
	/// Should not be used for non popup manue layers like the VLC Menu Layer
	/// </summary>
	/// <param name="pNode">P node.</param>
	public void Select(DataNode pNode)
	{
	}

	/// <summary>
	/// This has been called by the screen manager when it deselectd this menu screen ince another menu ahs been selected
	/// Should not be used for non popup manue layers like the VLC Menu Layer
	/// </summary>
	/// <param name="pNode">P node.</param>
	public void Deselect(DataNode pNode)
	{
	}
	#endregion

	#region Init languages
	/// <summary>
	/// Updates the languages elements of the fiche.
	/// If you have adding new element which need to be updated depending on a chosen language, add here
	/// </summary>
	private void UpdateLanguages()
	{
		UpdateLanguage(DescriptionText, "Text", "Vtk_Description", "Fiche_ServiceEquipementTitle");
		UpdateLanguage(PhotosText, "Text", "Vtk_Photos", "Fiche_ServiceEquipementTitle");
		UpdateLanguage(GotoBloc, "Bg/Text", "Vtk_FicheService_Goto", "FicheList_buttons");
		UpdateLanguage(DownloadBloc, "Bg/Text", "Vtk_FicheService_Itinerary", "FicheList_buttons");
	}

	/// <summary>
	/// Sets a string (value of the language key) to a text component and apply the style
	/// </summary>
	private void UpdateLanguage(GameObject Obj, string childTxt, string languageKey, string styleOnText, string suffixe = "")
	{
		// childTxt is a path relative to Obj, such as "Bg/Text", and must point to an object that
		// has a Text component.
		Text txt = Obj.transform.Find(childTxt).GetComponent<Text>();
		txt.text = LanguageManager.GetValue(languageKey) + suffixe;
		Style.ApplyOnText(styleOnText, txt);
	}
	#endregion

	#region Simulation management


	private void InitSimulation()
	{
		// set buttons texts
		simuPlayText.text = LanguageManager.GetValue("Profil_Start");
		simuPauseText.text = LanguageManager.GetValue("Simulation_pause");
		simuStopText.text = LanguageManager.GetValue("Simulation_stop");
		// start elevation profil
		SetElevationProfil();
		// set events on buttons
		InitSimulationButtons();

		// ensure that s_onPlay buttons are hidden
		simuOnPlayButtons.GetComponent<CanvasGroup>().alpha = 0;
		simuOnPlayButtons.gameObject.SetActive(false);
		// set styles
		SetSimulationStyles();
	}

	/// <summary>
	/// Sets the events on buttons
	/// </summary>
	private void InitSimulationButtons()
	{
		// set events on play pause stop
		simuPlay.GetComponent<Button>().onClick.AddListener(PlayClick);
		simuPause.GetComponent<Button>().onClick.AddListener(PauseClick);
		simuStop.GetComponent<Button>().onClick.AddListener(StopClick);
		simuSpeed.GetComponent<Button>().onClick.AddListener(SpeedClick);
	}

	/// <summary>
	/// Prepare the elevation profil, init animation module with this track and set the features
	/// </summary>
	private void SetElevationProfil()
	{
		//on vérifie qu'il s'agit bien d'une track (et non d'un poi)
		if (!(CurrentData.MapObject is Track))
		{
			return;
		}
		// crée un objet tracUtils de la classe TrackUtils pour récupérer les attributs
		TrackUtils tracUtils = new TrackUtils((CurrentData.MapObject as Track).Points);
		// active la courbe de l'altitude
		mChart.SetProfile(Style.GetStyle("ProfilElevation"), tracUtils.track);
		// Once the chart is build, we can prepare simulation
		SimulationModuleV2 simMod;
		if (BaseApplication.GetModule<SimulationModuleV2>(out simMod))
		{
			simMod.SetTrack(CurrentData);
			// OnClose removes this handler; otherwise the module would keep calling a destroyed
			// sheet.
			simMod.simulationEnded += SimMod_simulationEnded;
			// The speed is shown truncated to an int, so 1.5 displays as "x1".
			simuSpeedText.text = "x" + ((int)simMod.speedFactor).ToString("0");
		}
	}

	#region Simulation event
	private void SimMod_simulationEnded(object sender, System.EventArgs e)
	{
		// Cancels a play fade that may still be running, so the two fades never animate the same
		// groups at once. The stop fade then resets simuAnimating when it finishes.
		StopAllCoroutines();
		StartCoroutine(SwitchSimulationStop());
	}
	#endregion

	#region Buttons click event
	private void PlayClick()
	{
		SimulationModuleV2 simMod;
		if (BaseApplication.GetModule<SimulationModuleV2>(out simMod))
		{
			// Clicks are ignored during a button fade and until the camera has finished aligning,
			// so the simulation and the buttons cannot drift out of sync.
			if (simuAnimating || !BaseApplication.GetInstance().CameraMgr.alignmentCompleted)
			{
				return;
			}
			if (simMod.isPlaying == false || simMod.Paused)
			{
				StartCoroutine(SwitchSimulationPlay());
				simMod.Play();
				simuSpeedText.text = "x" + ((int)simMod.speedFactor).ToString("0");
			}
		}
	}

	private void SpeedClick()
	{
		SimulationModuleV2 simMod;
		if (BaseApplication.GetModule<SimulationModuleV2>(out simMod))
		{
			if (simuAnimating || !BaseApplication.GetInstance().CameraMgr.alignmentCompleted)
			{
				return;
			}
			// Each press doubles the factor and wraps to 1 once it would exceed 16. Starting from
			// 1 this gives 1, 2, 4, 8, 16, then back to 1. The check uses the truncated int, so
			// 16.9 still counts as 16.
			float newSpeedFactor = simMod.speedFactor * 2;
			if ((int)newSpeedFactor > 16)
			{
				newSpeedFactor = 1;
			}
			simMod.SetSpeedFactor(newSpeedFactor);
			simuSpeedText.text = "x" + ((int)simMod.speedFactor).ToString("0");
		}
	}

	private void StopClick()
	{
		if (simuAnimating || !BaseApplication.GetInstance().CameraMgr.alignmentCompleted)
		{
			return;
		}
		SimulationModuleV2 simMod;
		if (BaseApplication.GetModule<SimulationModuleV2>(out simMod))
		{
			StartCoroutine(SwitchSimulationStop());
			simMod.Stop();
		}
	}

	private void PauseClick()
	{
		if (simuAnimating || !BaseApplication.GetInstance().CameraMgr.alignmentCompleted)
		{
			return;
		}
		SimulationModuleV2 simMod;
		if (BaseApplication.GetModule<SimulationModuleV2>(out simMod))
		{
			if (simMod.Paused)
			{
				simMod.Play();
			}
			else
			{
				simMod.Pause();
			}
		}
	}
	#endregion

	/// <summary>
	/// Updates the part of the slider every frame, depending on the state of the simulation (running or not)
	/// </summary>
	void Update()
	{
		SimulationModuleV2 simMod;
		if (BaseApplication.GetModule<SimulationModuleV2>(out simMod)
			&& mChart != null
			&& CurrentData.MapObject != null
			&& CurrentData.MapObject is Track)
		{
			bool alignmentCompleted = BaseApplication.GetInstance().CameraMgr.alignmentCompleted;
			if (simMod.isPlaying && alignmentCompleted)
			{
				SetGraphPointer(simMod);
			}
			else
			{
				graphPointer.gameObject.SetActive(false);
			}
		}
	}

	private void SetGraphPointer(SimulationModuleV2 simMod)
	{
		// Change pointer position on graph
		Vector2 position = mChart.GetPointPositionOnCurve(simMod.animationFrac);
		// A zero position is taken as "no point on the curve" and hides the pointer.
		graphPointer.gameObject.SetActive(position != Vector2.zero);
		graphPointer.anchoredPosition3D = position;
		// Change elevation and distance text
		simuAltiText.text = simMod.CurrentElevation.ToString("0 m");
		// Invariant culture keeps "." as the decimal separator whatever the device locale, e.g.
		// "2.5 km". The altitude has no decimals and uses the current culture.
		simuDistText.text = simMod.CoveredDistanceInKilometers.ToString("0.0 km", CultureInfo.InvariantCulture);
	}

	private void SetSimulationStyles()
	{
		Color iconColor = currentStyle.GetColor(VtkFicheRandoStyle.mainColor);
		
		Style simuStyle = Style.GetStyle("ProfilElevation");
		// Set background sprites
		simuPlay.GetComponent<Image>().sprite = simuStyle.GetSprite(ProfilElevationStyle.demarrer);
		simuPlay.GetComponent<Image>().color = iconColor;
		simuSpeed.GetComponent<Image>().sprite = simuStyle.GetSprite(ProfilElevationStyle.speed);
		simuSpeed.GetComponent<Image>().color = iconColor;
		simuPause.GetComponent<Image>().sprite = simuStyle.GetSprite(ProfilElevationStyle.pause);
		simuPause.GetComponent<Image>().color = iconColor;
		simuStop.GetComponent<Image>().sprite = simuStyle.GetSprite(ProfilElevationStyle.stop);
		simuStop.GetComponent<Image>().color = iconColor;
		// Set pointer sprites
		graphPointer.GetComponent<Image>().sprite = currentStyle.GetSprite(VtkFicheRandoStyle.simu_graphPointer);
		graphPointer.GetComponent<Image>().color = iconColor;
	}

	private IEnumerator SwitchSimulationPlay()
	{
		simuAnimating = true;
		float animationDuration = 0.3f;

		UIAnim_Group animation = new UIAnim_Group(false);
		animation.AddAnimation(new UIAnim_ChangeAlphaGroup(animationDuration, simuOnPlayButtons, 1));
		animation.AddAnimation(new UIAnim_ChangeAlphaGroup(animationDuration, simuOnPauseButtons, 0));
		yield return animation.DoAnimation();
		simuAnimating = false;
	}

	private IEnumerator SwitchSimulationStop()
	{
		simuAnimating = true;
		float animationDuration = 0.3f;

		UIAnim_Group animation = new UIAnim_Group(false);
		animation.AddAnimation(new UIAnim_ChangeAlphaGroup(animationDuration, simuOnPlayButtons, 0));
		animation.AddAnimation(new UIAnim_ChangeAlphaGroup(animationDuration, simuOnPauseButtons, 1));
		yield return animation.DoAnimation();
		simuAnimating = false;
	}
	#endregion
}

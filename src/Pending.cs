// Declarations of the types whose real file is not in the build yet (DESIGN.md, "Bringing files in"):
// signatures only, bodies that do nothing. Each entry leaves in the commit that brings its real file in.
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public abstract class PendingModule : MonoBehaviour, IModule
{
    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr") { yield break; }
    public void Activate() { }
    public void Deactivate() { }
    public bool SetMode(int pMode) { return false; }
    public void UpdateModule() { }
    public void UpdateLanguage() { }
}

public class GTFSModule : PendingModule { }
public class GMapsModule : PendingModule { }
public class CitizModule : PendingModule { }
public class InstantSystemModule : PendingModule { }
public class BorderingCloudsModule : PendingModule { }
public class POIModule : PendingModule { }
public class POIClusterModule : PendingModule { }
public class TrackModule : PendingModule { }
public class ZoneModule : PendingModule { public DataNode[] GetHorizontallyNearestZoneFromWorldPoint(Vector3 pPoint) { return null; } }
public class Object3DModule : PendingModule { }
public class LandmarkModule : PendingModule { }
public class WeatherModule : PendingModule { }
public class SimulationModule : PendingModule { }
public class SimulationModuleV2 : PendingModule
{
    public event EventHandler simulationEnded;
    public float speedFactor, animationFrac, CurrentElevation, CoveredDistanceInKilometers;
    public bool isPlaying, Paused;
    public void SetTrack(DataNode pNode) { }
    public void UnsetTrack(DataNode pNode) { }
    public void Play() { }
    public void Pause() { }
    public void Stop() { }
    public void SetSpeedFactor(float pFactor) { }
}
public class POVModule : PendingModule { }
public class StatisticModule : PendingModule { public void RegisterEvent(string pEvent) { } public void RegisterConsultation(string pUrl) { } }
public class OpenCloseModule : PendingModule { }
public class YouAreHerePOI : PendingModule { }
public class UsefullInfoModule : PendingModule { }
public class DynamicScreenModule : PendingModule { }
public class CamRotatorModule : PendingModule { }
public class WebcamModule : PendingModule { }
public class IsochroneModule : PendingModule { }
public class JourneyModule : PendingModule { }
public class DynamicCompassModule : PendingModule { public void SetGeometry(Rect pRect) { } }
public class MobilityModule : PendingModule { public void UpdateMenu(string pUrl) { } }
public class PDFModule : PendingModule { }
public class ExternalAppModule : PendingModule { }
public class SnowModule : PendingModule { public void SwitchSnowFromMenu(bool pActive) { } }
public class ViewerPDFModule : PendingModule { }
public class PDFMap2D : PendingModule { }
public class MinimapModule : PendingModule { }
public class Carto2DModule : PendingModule { public bool IsDisplaying2D; public Camera OrthoCamera; public CameraManager PerspCamera; }
public class SatisfactionModule : PendingModule { }
public class SearchEngineModule : PendingModule { }
public class DownloadModule : PendingModule { }

public class DataNode
{
    public string Id;
    public string Name;
    public string Url;
    public List<DataNode> Children;
    public JSONNode ContentNode;
    public JSONNode ModulesNode;
    public NodeBehaviour Behaviour;
    public MapObject MapObject;
}

public class NodeBehaviour
{
    public string MainTemplate;
    public Style MainStyle;
    public string MenuItemTemplate;
    public Style MenuItemStyle;
    public JSONNode ModulesNode;
}

public class DataManager
{
    static DataManager mInstance = new DataManager();
    public static DataManager GetInstance() { return mInstance; }
    public IEnumerator Setup() { yield break; }
    public List<DataNode> GetAllNode(string pLanguage = null) { return new List<DataNode>(); }
    public DataNode GetNode(string pUrl, string pLanguage = null) { return null; }
    public void Reset() { }
}

public static class DataDownloader
{
    public static IEnumerator Setup() { yield break; }
}

public class Style
{
    public static Style GetStyle(string pName) { return new Style(); }
    public static List<Style> GetAllStyles() { return new List<Style>(); }
    public static void Reset(string pPath = "") { }
    public List<string> GetAllValues() { return new List<string>(); }
    public static void ApplyOnText(string pName, UnityEngine.UI.Text pText) { }
    public Color GetColor(InfosEnum pKey) { return Color.white; }
    public Sprite GetSprite(InfosEnum pKey) { return null; }
    public Texture2D GetTexture2D(InfosEnum pKey, FilterMode pFilter, TextureWrapMode pWrap) { return null; }
    public string GetString(InfosEnum pKey) { return null; }
    public string GetRaw(string pKey) { return null; }
}

public class ModulesInfos
{
    public static ModulesInfos selectable;
    public string Value;
}

public struct GPSCoords
{
    public GPSCoords(double pX, double pY) { }
    public GPSCoords(double pX, double pZ, double pY) { }
}

public struct TerrainBoundaries
{
    public int xmin, xmax, ymin, ymax;
    public TerrainBoundaries(int pXmin, int pXmax, int pYmin, int pYmax, int pA, int pB) { xmin = pXmin; xmax = pXmax; ymin = pYmin; ymax = pYmax; }
}

public interface ICoordinatesSystem
{
    float Scale { get; }
    Vector3 GPSToWorld(GPSCoords pCoords);
    Vector3[] GPSToWorld(GPSCoords[] pCoords);
}

public interface IWorldManager
{
    void Setup(Style pStyle);
    void Activate();
    bool IsReady();
    void SetNoDataTile();
    void SetTree();
    void SetWater();
    void SetCubeMap();
    bool RaycastOnTerrain(Ray pRay, out Vector3 pPoint);
    bool RaycastOnTerrain(Ray pRay, out Vector3 pPoint, out GameObject pHit);
}

public class WorldManager_Test : MonoBehaviour, IWorldManager, ICoordinatesSystem
{
    public float Scale => 1;
    public Vector3 GPSToWorld(GPSCoords pCoords) { return Vector3.zero; }
    public Vector3[] GPSToWorld(GPSCoords[] pCoords) { return new Vector3[0]; }
    public void Setup(Style pStyle) { }
    public void Activate() { }
    public bool IsReady() { return true; }
    public void SetNoDataTile() { }
    public void SetTree() { }
    public void SetWater() { }
    public void SetCubeMap() { }
    public bool RaycastOnTerrain(Ray pRay, out Vector3 pPoint) { pPoint = Vector3.zero; return false; }
    public bool RaycastOnTerrain(Ray pRay, out Vector3 pPoint, out GameObject pHit) { pPoint = Vector3.zero; pHit = null; return false; }
}

public class ManualWorld : WorldManager_Test { }

namespace Terrain_AutoDDS
{
    public class WorldModule : WorldManager_Test
    {
        public Transform viewer;
        public static TerrainBoundaries? ReadTerrainBoundariesData(string pPath) { return null; }
    }
}

public enum CamMode { Basic, GoTo }

public class CameraManager : MonoBehaviour
{
    public CamMode Mode;
    public bool alignmentCompleted;
    public void GoTo(Vector3 pPosition, bool pAnimate, CamMode pMode, bool pKeepRotation) { }
    public void Setup(IWorldManager pWorld) { }
    public void Activate() { }
    public Camera GetCamera() { return null; }
    public Ray ScreenPointToRay(Vector2 pPosition) { return new Ray(); }
    public void SetRectView(Rect pWithMap, Rect pWithoutMap) { }
}

public class TouchManager : MonoBehaviour
{
    public void Setup(CameraManager pCamera) { }
    public void Activate() { }
}

public class Displayer3D
{
    public void ShowAll() { }
    public void HideAll() { }
    public void ShowData(DataNode pNode, bool p1 = true, bool p2 = true, string pGroup = null) { }
    public void ShowData(List<DataNode> pNodes, string pGroup = null) { }
    public void HideData(DataNode pNode, bool animate = false, string pGroup = null) { }
    public void HideData(List<DataNode> pNodes, string pGroup = null) { }
}

public class Hide3D : MonoBehaviour
{
    public List<GameObject> nodes = new List<GameObject>();
}

public interface IMenu<out S, out D> where S : InfosEnum where D : InfosEnum
{
    RectTransform RectTr { get; }
    DataNode CurrentData { get; set; }
    bool IsSelected { get; set; }
    bool IsPopup { get; }
    void Init(DataNode pNode, Transform pParent, Style pStyle);
    IEnumerator OnOpen();
    IEnumerator OnClose();
    void Select(DataNode pNode);
    void Deselect(DataNode pNode);
}

public interface IResizable
{
    IEnumerator Resize(Vector2 pSize, float pDuration);
}

public class MapObject
{
    public enum Mode { normal, selected }
    public enum Highlight { NONE, SEMI }
    public DataNode Data;
    public GameObject gameObject;
    public Vector3 GetCamPositionToViewObject() { return Vector3.zero; }
    public void SetMode(Mode pMode) { }
    public void SetMode(Highlight pMode) { }
}

public class Point : MapObject { }

public class Track : MapObject
{
    public List<Vector3> Points;
}

public class PritetroSelectable : MonoBehaviour
{
    public MapObject mapObj;
    public bool isClickable;
}

public class ClusterClick : MonoBehaviour
{
    public void OnSelection() { }
}

public static class Mathfx
{
    public static Vector3 GetNearestPoint(Vector3 pPoint, List<Vector3> pPoints, out float pDistance) { pDistance = 0; return pPoint; }
}

public class SearchAdressInfo
{
    public SearchAdressInfo(string pName, string pStreet, string pCity, string[] pPostCodes, Vector2 pPosition, string pType) { }
}

public static class Utils
{
    public static object CreateObjectWithInterface(string pName, Type pInterface, out GameObject pObject) { pObject = null; return null; }
    public static bool IsAssignableFrom(Type pType, Type pInterface) { return false; }
    public static bool IsPointerOverUIObject(bool pIgnore) { return false; }
    public static Vector2 Str2Vec2(string pText) { return Vector2.zero; }
    public static Vector3 Str2Vec3(string pText) { return Vector3.zero; }
    public static Vector4 Str2Vec4(string pText) { return new Vector4(); }
    public static void DisableMaskEffect(RectTransform pRectTr) { }
    public static Sprite StringToQRCode(string pText, Color pBack, Color pFront) { return null; }
    public static void FitRectTr(this UnityEngine.UI.RawImage pImage, RectTransform pRectTr) { }
    public static void LimitRectTr(this UnityEngine.UI.RawImage pImage, RectTransform pRectTr) { }
}

public static class GridUtils
{
    public struct GridParameters
    {
        public Vector2 cellSize, spacing;
        public int columnCount;
        public Vector4 padding;
        public GridParameters(Vector2 pCellSize, Vector2 pSpacing, int pColumnCount, Vector4 pPadding, int pRowCount = -1) { cellSize = pCellSize; spacing = pSpacing; columnCount = pColumnCount; padding = pPadding; }
    }
    public static List<Vector2> GetPositionForItems(int pCount, GridParameters pParameters) { return new List<Vector2>(); }
}

public class ContentFitterRefresh : MonoBehaviour
{
    public void RefreshContentFitters() { }
}

public class ScrollWithSwipe : UnityEngine.UI.ScrollRect
{
    public int PagesCount { get; set; }
}

public static class TexturesUtils
{
    public static Sprite SpriteFromFile(string pPath) { return null; }
    public static Texture2D TextureFromFile(string pPath, FilterMode pFilter = FilterMode.Bilinear, TextureWrapMode pWrap = TextureWrapMode.Repeat) { return null; }
    public static void ConvertImage(string pPath, int pWidth, int pHeight, bool pResize, int pQuality) { }
    public static IEnumerator TextureFromFile_Coroutine(string pPath, UnityEngine.UI.RawImage pImage) { yield break; }
    public static void GenerateThumbnail(string pPath, string pThumbnailPath, int pWidth, int pHeight, int pQuality) { }
}

public enum AnimOrientation { Horizontal, Vertical }

public enum InterpolationType { Lerp }

public abstract class UIAnimation
{
    public IEnumerator DoAnimation() { yield break; }
}

public class UIAnim_Group : UIAnimation
{
    public UIAnim_Group(bool pLoop = false, float pDelay = 0) { }
    public void AddAnimation(UIAnimation pAnimation) { }
}

public class UIAnim_Sequence : UIAnim_Group
{
    public UIAnim_Sequence(bool pLoop = false, float pDelay = 0) { }
}

public class UIAnim_ChangeAlphaGroup : UIAnimation
{
    public UIAnim_ChangeAlphaGroup(float pDuration, RectTransform pRectTr, float pAlpha, bool pB = true) { }
}

public class UIAnim_ChangeSize : UIAnimation
{
    public UIAnim_ChangeSize(float pDuration, RectTransform pRectTr, Vector2 pSize, InterpolationType pInterpolation = InterpolationType.Lerp, float pDelay = 0, bool pB = false, bool ignoreWhenStop = false) { }
}

public class UIAnim_GoToPosition : UIAnimation
{
    public UIAnim_GoToPosition(float pDuration, RectTransform pRectTr, Vector3 pPosition, InterpolationType pInterpolation = InterpolationType.Lerp, float pDelay = 0) { }
}

public class UIAnim_CallAction : UIAnimation
{
    public UIAnim_CallAction(Action pAction) { }
}

public class UIAnim_CallCoroutine : UIAnimation
{
    public UIAnim_CallCoroutine(IEnumerator pCoroutine, bool pB = true) { }
}

namespace UIAnim
{
    public class UIAnim_GoToPosition : global::UIAnim_GoToPosition
    {
        public UIAnim_GoToPosition(float pDuration, RectTransform pRectTr, Vector3 pPosition, InterpolationType pInterpolation, float pDelay) : base(pDuration, pRectTr, pPosition, pInterpolation, pDelay) { }
    }
}

public class UIAnim_Slide
{
    public UIAnim_Slide(float pDuration, RectTransform pRectTr, AnimOrientation pOrientation, float pDistance, InterpolationType pInterpolation, float pDelay) { }
    public IEnumerator DoAnimation() { yield break; }
}

public class SimpleListMenu
{
    public static void ClearSavePosition() { }
}

public class BaseListBehavior : MonoBehaviour
{
    public static void ClearStock() { }
    protected List<DataNode> FilterAndSortChildren(DataNode pNode) { return new List<DataNode>(); }
    protected IMenu<InfosEnum, InfosEnum> CreateItem(DataNode pNode, Transform pParent, string pTemplate) { return null; }
    protected void RemoveItem(IMenu<InfosEnum, InfosEnum> pItem) { }
}

public class MediaInfo
{
    public enum MediaType { Video, Image, PDF, NotDefine }
    public MediaType type;
    public string credits;
    public string LocalUrl { get { return null; } }
    public MediaInfo(JSONNode pJSON) { }
}

public static class Conversion
{
    public static string GetGeoQRCode(DataNode pNode) { return null; }
}

public class TrackUtils
{
    public Vector3[] track;
    public TrackUtils(List<Vector3> pPoints) { }
}

public class Chart : MonoBehaviour
{
    public void SetProfile(Style pStyle, Vector3[] pPoints) { }
    public Vector2 GetPointPositionOnCurve(float pFraction) { return Vector2.zero; }
}

public class DifficultyBloc : MonoBehaviour
{
    public void SetInfos(string pTitle, Sprite pOn, Sprite pOff, int pValue, Color pBackground, string pTextStyle, int pMax) { }
}

public class JourneyStyle
{
    public static Sprite GetTripTypeSprite(string pType, Style pStyle) { return null; }
}

public class DepartementalMenuManager
{
    public static float ScreenScale = 1;
}

public class AlbStopPointPopup
{
    public static void CloseAll() { }
}

public class BrirelioMenuManager
{
    public static bool IsSecondaryElement(DataNode pNode) { return false; }
}

public abstract class PendingKey : InfosEnum
{
    protected PendingKey(string pName) : base(pName, InfosType.String, "", Template.All) { }
    public override string GetRefClassName() { return ""; }
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override MenuType GetMenuType() { return MenuType.Other; }
}

public class FicheBaseStyle : PendingKey
{
    FicheBaseStyle(string pName) : base(pName) { }
    public static FicheBaseStyle FicheBackgroundColor = new FicheBaseStyle("FicheBase_backgroundColor");
}

public class VtkFicheItemStyle : PendingKey
{
    VtkFicheItemStyle(string pName) : base(pName) { }
    public static VtkFicheItemStyle Key1 = new VtkFicheItemStyle("VtkFicheItem_key1"), Key2 = new VtkFicheItemStyle("VtkFicheItem_key2"), Key3 = new VtkFicheItemStyle("VtkFicheItem_key3");
    public static VtkFicheItemStyle Icon1 = new VtkFicheItemStyle("VtkFicheItem_icon1"), Icon2 = new VtkFicheItemStyle("VtkFicheItem_icon2"), Icon3 = new VtkFicheItemStyle("VtkFicheItem_icon3");
    public static VtkFicheItemStyle Icon_Color1 = new VtkFicheItemStyle("VtkFicheItem_iconColor1"), Icon_Color2 = new VtkFicheItemStyle("VtkFicheItem_iconColor2"), Icon_Color3 = new VtkFicheItemStyle("VtkFicheItem_iconColor3");
    public static VtkFicheItemStyle NoImage = new VtkFicheItemStyle("VtkFicheItem_noImage"), TitleColor = new VtkFicheItemStyle("VtkFicheItem_titleColor"), Dispo = new VtkFicheItemStyle("VtkFicheItem_dispoIcon");
    public static VtkFicheItemStyle availabilityColorUnknown = new VtkFicheItemStyle("VtkFicheItem_unknownAvailablity"), availabilityColorOpen = new VtkFicheItemStyle("VtkFicheItem_openAvailablity"), availabilityColorClose = new VtkFicheItemStyle("VtkFicheItem_closeAvailablity");
}

public class VtkFicheItemData : PendingKey
{
    VtkFicheItemData(string pName) : base(pName) { }
    public static VtkFicheItemData Medias = new VtkFicheItemData("medias"), Medias_URL = new VtkFicheItemData("url");
}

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

public class StatisticModule : PendingModule { public void RegisterEvent(string pEvent) { } public void RegisterConsultation(string pUrl) { } public void RegisterMail(string pUrl) { } }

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

public class MapObject
{
    public enum Mode { normal, selected }
    public enum Highlight { NONE, SEMI }
    public DataNode Data;
    public GameObject gameObject;
    public Vector3 GetCamPositionToViewObject() { return Vector3.zero; }
    public void SetMode(Mode pMode) { }
    public void SetMode(Highlight pMode) { }
    public static MapObject CreateMapObject(JSONNode pNode, DataNode pAssociatedData, Style pStyle) { return null; }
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

public class SimpleListMenu
{
    public static void ClearSavePosition() { }
}

public static class SendMail
{
    public static void Send(string pTo, string pSubject, string pBody, Action<bool> pResult) { }
}

public enum CamMode { Basic, GoTo }

namespace UIAnim
{
    public class UIAnim_GoToPosition : global::UIAnim_GoToPosition
    {
        public UIAnim_GoToPosition(float pDuration, RectTransform pRectTr, Vector3 pPosition, InterpolationType pInterpolation, float pDelay) : base(pDuration, pRectTr, pPosition, pInterpolation, pDelay) { }
    }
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

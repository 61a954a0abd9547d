// Declarations of the types whose real file is not in the build yet (DESIGN.md, "Bringing files in"):
// signatures only, bodies that do nothing. Each entry leaves in the commit that brings its real file in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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
public class WeatherModule : PendingModule { }
public class SimulationModule : PendingModule { }
public class SimulationModuleV2 : PendingModule { }
public class StatisticModule : PendingModule { public void RegisterEvent(string pEvent) { } }
public class OpenCloseModule : PendingModule { }
public class UsefullInfoModule : PendingModule { }
public class DynamicScreenModule : PendingModule { }
public class CamRotatorModule : PendingModule { }
public class WebcamModule : PendingModule { }
public class IsochroneModule : PendingModule { }
public class JourneyModule : PendingModule { }
public class DynamicCompassModule : PendingModule { public void SetGeometry(Rect pRect) { } }
public class AvailabilityModule : PendingModule { }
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
    public Style WorldStyle;
}

public class DataManager
{
    static DataManager mInstance = new DataManager();
    public static DataManager GetInstance() { return mInstance; }
    List<DataNode> mNodes = new List<DataNode>();
    public IEnumerator Setup() { yield break; }
    public List<DataNode> GetAllNode(string pLanguage = null) { return mNodes; }
    public DataNode GetNode(string pUrl) { return mNodes.Find(n => n.Url == pUrl); }
    public Dictionary<string, DataNode> GetAllNodeByMapObjectType<T>() where T : MapObject { return mNodes.FindAll(n => n.MapObject is T).ToDictionary(n => n.Url); }
    public void Reset() { mNodes.Clear(); }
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
    public static GameObject Get3DObjectFromCompleteStyle(Style pStyle) { return null; }
    public GameObject Get3DObject(InfosEnum pKey) { return null; }
    public bool InfoExist(InfosEnum pKey) { return false; }
    public bool InfoExistAndNotNullOrEmpty(InfosEnum pKey) { return false; }
    public Color GetColor(InfosEnum pKey) { return Color.white; }
    public int GetInteger(InfosEnum pKey) { return 0; }
    public float GetFloat(InfosEnum pKey) { return 0; }
    public string GetString(InfosEnum pKey) { return ""; }
    public Vector2 GetVec2(InfosEnum pKey) { return Vector2.zero; }
    public Vector4 GetVec4(InfosEnum pKey) { return new Vector4(); }
    public Texture2D GetTexture2D(InfosEnum pKey, FilterMode pFilter, TextureWrapMode pWrap) { return null; }
}

public static class TrackStyle
{
    public static InfosEnum mainColor, lineCount, deltaHeight, deltaWidth, startObj, endObj, middleObj, moveableObj, simulationObject;
}

public static class Track_ObjectStyle
{
    public static InfosEnum deltaHeight, deltaWidth, speed, placement, distance, nbObjs, typeCircuit, LOD;
}

public class ModulesInfos
{
    public static ModulesInfos selectable = new ModulesInfos { Value = "selectable" }, alwaysDisplay = new ModulesInfos { Value = "alwaysDisplay" };
    public string Value;
}

public interface IMenu<out S, out D> where S : InfosEnum where D : InfosEnum
{
    RectTransform RectTr { get; }
    bool IsPopup { get; }
    void Init(DataNode pNode, Transform pParent, Style pStyle);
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
}

public static class TexturesUtils
{
    public static Sprite SpriteFromFile(string pPath) { return null; }
    public static Texture2D TextureFromFile(string pPath, FilterMode pFilter = FilterMode.Bilinear, TextureWrapMode pWrap = TextureWrapMode.Repeat) { return null; }
    public static void ConvertImage(string pPath, int pWidth, int pHeight, bool pResize, int pQuality) { }
    public static void GenerateThumbnail(string pPath, string pThumbnailPath, int pWidth, int pHeight, int pQuality) { }
}

public enum AnimOrientation { Horizontal, Vertical }

public enum InterpolationType { Lerp }

public class UIAnim_Slide
{
    public UIAnim_Slide(float pDuration, RectTransform pRectTr, AnimOrientation pOrientation, float pDistance, InterpolationType pInterpolation, float pDelay) { }
    public IEnumerator DoAnimation() { yield break; }
}

public class SimpleListMenu
{
    public static void ClearSavePosition() { }
}

public class BaseListBehavior
{
    public static void ClearStock() { }
}

public class ValvovoMenuManager : MenuManager
{
    public override void Setup() { }
    public override void NavigateTo(string url) { }
    public override void UpdateLanguage() { }
}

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

public class OpenCloseModule : PendingModule { }

public class UsefullInfoModule : PendingModule { }

public class DynamicScreenModule : PendingModule { }

public class CamRotatorModule : PendingModule { }

public class WebcamModule : PendingModule { }

public class DynamicCompassModule : PendingModule { public void SetGeometry(Rect pRect) { } }

public class MobilityModule : PendingModule { public void UpdateMenu(string pUrl) { } }

public class PDFModule : PendingModule { }

public class ExternalAppModule : PendingModule { }

public class SnowModule : PendingModule { public void SwitchSnowFromMenu(bool pActive) { } }

public class ViewerPDFModule : PendingModule { }

public class PDFMap2D : PendingModule { }

public class MinimapModule : PendingModule { }

public class Carto2DModule : PendingModule { public bool IsDisplaying2D; public Camera OrthoCamera; public CameraManager PerspCamera; }

public class SearchEngineModule : PendingModule { }

public class SearchAdressInfo
{
    public SearchAdressInfo(string pName, string pStreet, string pCity, string[] pPostCodes, Vector2 pPosition, string pType) { }
}

public class SimpleListMenu
{
    public static void ClearSavePosition() { }
}

public class MediaInfo
{
    public enum MediaType { Video, Image, PDF, NotDefine }
    public MediaType type;
    public string credits;
    public string LocalUrl { get { return null; } }
    public MediaInfo(JSONNode pJSON) { }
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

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

public class DynamicScreenModule : PendingModule { }




public class PDFModule : PendingModule { }

public partial class ViewerPDFModule : PendingModule { }

public class PDFMap2D : PendingModule { }

public partial class MediaInfo
{
    public enum MediaType { Video, Image, PDF, NotDefine }
    public MediaType type;
    public string credits;
    public string LocalUrl { get { return null; } }
    public MediaInfo(JSONNode pJSON) { }
}

public class AlbStopPointPopup
{
    public static void CloseAll() { }
}

public class BrirelioMenuManager
{
    public static bool IsSecondaryElement(DataNode pNode) { return false; }
}

// issue 10
public partial class ViewerPDFModule { public void SetAndDisplayPDF(DataNode pNode) { } }

public partial class MediaInfo { public string refURL; }

public class FicheMedia : MonoBehaviour
{
    public static FicheMedia currentFiche;
    public void Close() { }
}

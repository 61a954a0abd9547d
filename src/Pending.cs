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

public class IsochroneModule : PendingModule { }

public class JourneyModule : PendingModule { }

public class MobilityModule : PendingModule { public void UpdateMenu(string pUrl) { } }

public class SearchAdressInfo
{
    public SearchAdressInfo(string pName, string pStreet, string pCity, string[] pPostCodes, Vector2 pPosition, string pType) { }
}

public class JourneyStyle
{
    public static Sprite GetTripTypeSprite(string pType, Style pStyle) { return null; }
}

public class AlbStopPointPopup
{
    public static void CloseAll() { }
}

public class BrirelioMenuManager
{
    public static bool IsSecondaryElement(DataNode pNode) { return false; }
    public static int GetSideIndex(DataNode pNode) { return -1; }
}

// issue 16
public class AlbFicheRandoData : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Data; }
    public override string GetRefClassName() { return "AlbFicheRando"; }
    public override MenuType GetMenuType() { return MenuType.Main; }
    public AlbFicheRandoData(string name, InfosType type, string desc) : base(name, type, desc, Template.Brirelio) { }
    public static AlbFicheRandoData Medias = new AlbFicheRandoData("medias", InfosType.NodeArray, "");
}

public class AlbFullImageStyle : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "AlbFullImage"; }
    public override MenuType GetMenuType() { return MenuType.Main; }
    public AlbFullImageStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Brirelio) { }
    public static AlbFullImageStyle image = new AlbFullImageStyle("AlbFullImage_image", InfosType.Image, "");
}

// issue 10
public class Jalrobex_Mobility : MonoBehaviour
{
    public static Action<bool> OnHideShowMobility;
}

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

// issue 9
public class AlbItinerarySearch : MonoBehaviour
{
    public void Init(DataNode pNode, Style pStyle, bool pEditable) { }
    public IEnumerator OnOpen() { yield break; }
    public IEnumerator OnClose() { yield break; }
    public void OnResult() { }
    public void SetEditable(bool pEditable) { }
    public void SetTimeToNow() { }
    public void SetDepartureFromTable() { }
    public void SetDestinationFromNode(DataNode pNode) { }
    public void CalculateItinerary() { }
}

public class AlbItineraryResults : MonoBehaviour
{
    public void Init() { }
    public IEnumerator OnClose() { yield break; }
}

public class AlbFicheItinerary : MonoBehaviour { }

/*
 * Contract for a mobility menu exposing its RectTransform and current url, refreshed through
 * UpdateMenu.
 */
using UnityEngine;

public interface IMobilityMenu
{
    RectTransform RectTr { get; }
    string CurrentUrl { get; }

    void Init();
    void UpdateMenu(string pUrl);
}

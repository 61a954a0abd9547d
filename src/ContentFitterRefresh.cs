/*
 * Call this after content changes size so that nested fitters settle in one frame.
 */
using UnityEngine;
using UnityEngine.UI;

// Recalcule les ContentSizeFitter imbriqués, des plus profonds vers la racine.
public class ContentFitterRefresh : MonoBehaviour
{
    public void RefreshContentFitters()
    {
        ContentSizeFitter[] lFitters = GetComponentsInChildren<ContentSizeFitter>();
        // GetComponentsInChildren lists parents before children, so walking it backwards rebuilds
        // the inner fitters first.
        for (int i = lFitters.Length - 1; i >= 0; i--)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(lFitters[i].transform as RectTransform);
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
    }
}

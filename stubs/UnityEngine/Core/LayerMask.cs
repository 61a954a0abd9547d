// Stand-in for Unity's LayerMask (UnityEngine): the built-in layer names, headless.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(s_Names, layerName); }
    }
}

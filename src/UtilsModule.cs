/*
 * Holds two helpers. One tints a stop-point background texture with a colour through a pin mask
 * and saves it as a PNG in the media folder. The other builds nested JSON menu objects from a
 * node's ancestor chain.
 */
using SimpleJSON;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class UtilsModule
{
    public static void CreatePinTextureForStopPoint(Color color, string texName, bool overrideIfExists = true)
    {
        string texPath = System.IO.Path.Combine(MediaManager.GetInstance().MediaFolder, texName);
        // With overrideIfExists false, an existing file is kept as it is.
        if (File.Exists(texPath) && !overrideIfExists)
            return;

        Texture2D bg = Resources.Load<Texture2D>("AlbStopPointBg");
        Texture2D pin = Resources.Load<Texture2D>("AlbStopPointBorder_Pin");

        Texture2D newPic = new Texture2D(bg.width, bg.height, bg.format, false);
        // Loops over the background's size and reads the pin at the same coordinates, so both
        // textures must be readable for GetPixel.
        for (int i=0 ; i<bg.height ; i++)
        {
            for (int j = 0; j < bg.width; j++)
            {
                Color pix = pin.GetPixel(j, i);
                Color bkpix = bg.GetPixel(j, i);
                // Mixes bg×color and bg by pin alpha. With alpha 1 the pixel is bg×color, and with
                // 0 it is unchanged. A white bg with a red colour at alpha 0.5 gives (1, 0.5, 0.5,
                // 1).
                bkpix = bkpix * (color * pix.a)  + bkpix * (1-pix.a);
                newPic.SetPixel(j, i, bkpix);
            }
        }

        newPic.Apply();

        byte[] bytes = newPic.EncodeToPNG();

        File.WriteAllBytes(texPath, bytes);
    }

    public static JSONNode CreateParentStructure(DataNode pNode, out JSONNode lastMenu)
    {
        JSONNode mainNode = new JSONObject();
        mainNode["menu"] = new JSONArray();
        lastMenu = mainNode;

        List<DataNode> allAbove = new List<DataNode>();
        DataNode tNode = pNode;
        while (tNode != null)
        {
            allAbove.Add(tNode);
            tNode = DataManager.GetInstance().GetParentNode(tNode);
        }

        // Root-first order: for root R > A > pNode, R goes in mainNode's menu, A in R's, and pNode
        // in A's. lastMenu ends at pNode's object. A null pNode yields an empty menu with lastMenu
        // set to mainNode.
        allAbove.Reverse();

        for (int i=0 ; i< allAbove.Count ; i++)
        {
            DataNode above = allAbove[i];
            JSONNode tmpNode = new JSONObject();
            tmpNode["id"] = above.Id;
            tmpNode["name"] = above.Name;
            tmpNode["menu"] = new JSONArray();

            lastMenu["menu"].Add(tmpNode);
            lastMenu = tmpNode;
        }

        return mainNode;
    }
}

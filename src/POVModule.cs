/*
 * Keeps a camera position for each page URL and each camera yaw, in two layers. Defaults are
 * computed in Setup from each node's map object, and user overrides are kept in pov/pov.txt in the
 * parent of the working directory. Space saves the current camera position as an override for the
 * current URL and yaw, Delete removes it, and each change rewrites the file. GetPosForURL returns
 * an override before a default, for the yaw the camera has at call time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
public class POVModule : MonoBehaviour, IModule
{
    /// <summary>
    /// Overrides, keyed by rounded yaw and then URL; they are loaded from and written to filepath.
    /// </summary>
    Dictionary<int, Dictionary<string, Vector3>> camPositionsOverides = new Dictionary<int, Dictionary<string, Vector3>>();
    Dictionary<int, Dictionary<string, Vector3>> camPositions = new Dictionary<int, Dictionary<string, Vector3>>();

    string filepath;
    CameraManager mCamMng;
    MenuManager mMenuMng;

    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        mCamMng = BaseApplication.GetInstance().CameraMgr;
        mMenuMng = BaseApplication.GetInstance().MenuMgr;
        // Get path above root folder


        DirectoryInfo parent = Directory.GetParent(Directory.GetCurrentDirectory());
        string path = Path.Combine(parent.FullName, "pov");
        // Creates the folder and an empty file when missing, so that reading and writing have a
        // file to open.
        Directory.CreateDirectory(path);
        filepath = Path.Combine(path, "pov.txt");

        if (!File.Exists(filepath))
        {
            File.Create(filepath).Dispose();
        }

        camPositions = new Dictionary<int, Dictionary<string, Vector3>>();
        ReadOverrides();
        int currentCamRotation = GetCamRotation();
        // Turns the camera to each yaw so both GetCamPositionToViewObject and GetCamRotation see
        // that view. Unity reads -180 back as 180 and -90 as 270, so the keys become 0, 90, 180
        // and 270. The starting yaw is restored after the loop.
        int[] rotations = { 0, 90, -180, -90 };
        for (int j = 0; j < rotations.Length; j++)
        {
            mCamMng.transform.eulerAngles = new Vector3(mCamMng.transform.eulerAngles.x, rotations[j], mCamMng.transform.eulerAngles.z);
            for (int i = 0; i < pNode.Count; i++)
            {
                // Nodes without a map object get no default position.
                if (pNode[i].MapObject != null) {
                    InitPosForURL(pNode[i].Url, pNode[i].MapObject.GetCamPositionToViewObject());
                }
            }
        }
        mCamMng.transform.eulerAngles = new Vector3(mCamMng.transform.eulerAngles.x, currentCamRotation, mCamMng.transform.eulerAngles.z);

        yield return null;
    }

    public bool SetMode(int pMode)
    {
        switch (pMode)
        {
            case (int)ModuleMode.Enable:
                Activate();
                return true;
            case (int)ModuleMode.Disable:
                Deactivate();
                return true;
            default:
                return false;
        }
    }

    public void UpdateModule()
    {
        // Space returns early, so a Delete released in the same frame is ignored.
        if(Input.GetKeyUp(KeyCode.Space))
        {
            OverrideAndSavePosForURL(mMenuMng.CurrentUrl, mCamMng.GetPos());
            return;
        }

        if (Input.GetKeyUp(KeyCode.Delete))
        {
            EraseOverridePosForURL(mMenuMng.CurrentUrl);
        }
    }

    private void Update()
    {
        UpdateModule();
    }

    public void Activate()
    {
        gameObject.SetActive(true);
    }
    public void Deactivate()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Rounds to a whole degree and wraps, e.g. 359.6 becomes 360 and then 0, so small drift still
    /// finds the same key; returns 0 without a camera manager.
    /// </summary>
    private int GetCamRotation()
    {
        if (mCamMng != null)
        {
            return Mathf.RoundToInt(mCamMng.transform.eulerAngles.y) % 360;
        }
        else return 0;

    }
    /// <summary>
    /// A later call for the same URL and yaw replaces the earlier position.
    /// </summary>
    public void InitPosForURL(string url, Vector3 newCamPos)
    {
        int key = GetCamRotation();
        if (!camPositions.ContainsKey(key))
        {
            camPositions.Add(key, new Dictionary<string, Vector3>());
        }
        if (camPositions[key].ContainsKey(url))
        {
            camPositions[key][url] = newCamPos;
        }
        else
        {
            camPositions[key].Add(url, newCamPos);
        }
    }
    public void OverrideAndSavePosForURL(string url, Vector3 newGpsCoords)
    {
        // Null or empty URLs are stored as the root "/".
        if(string.IsNullOrEmpty(url))
        {
            url = "/";
        }
        int key = GetCamRotation(); 
        if (!camPositionsOverides.ContainsKey(key))
        {
            camPositionsOverides.Add(key, new Dictionary<string, Vector3>());
        }
        if (camPositionsOverides[key].ContainsKey(url))
        {
            camPositionsOverides[key][url] = newGpsCoords;
        }
        else 
        { 
            camPositionsOverides[key].Add(url, newGpsCoords);
        }
        WriteCamPosOverrides();
    }
    /// <summary>
    /// Removing a missing entry changes nothing, but the file is still rewritten.
    /// </summary>
    public void EraseOverridePosForURL(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            url = "/";
        }
        int key = GetCamRotation();
        if (camPositionsOverides.ContainsKey(key) && camPositionsOverides[key].ContainsKey(url))
        {
            camPositionsOverides[key].Remove(url);
        }
        WriteCamPosOverrides();
    }
    /// <summary>
    /// For the current yaw, an override wins over a default; defaultValue is returned when neither
    /// exists.
    /// </summary>
    public Vector3 GetPosForURL(string url, Vector3 defaultValue)
    {
        int key = GetCamRotation();
        if (camPositionsOverides.ContainsKey(key) && camPositionsOverides[key].ContainsKey(url))
        {
            return camPositionsOverides[key][url];
        }
        else if (camPositions.ContainsKey(key) && camPositions[key].ContainsKey(url))
        {
            return camPositions[key][url];
        }
        return defaultValue;
    }
    /// <summary>
    /// Same lookup; returns false with Vector3.zero when nothing is stored.
    /// </summary>
    public bool GetPosForURL(string url, out Vector3 CamPos)
    {
        int key = GetCamRotation();
        CamPos = Vector3.zero;
        if (camPositionsOverides.ContainsKey(key) && camPositionsOverides[key].ContainsKey(url)) 
        { 
            CamPos = camPositionsOverides[key][url];
        }
        else if (camPositions.ContainsKey(key) && camPositions[key].ContainsKey(url))
        {
            CamPos = camPositions[key][url];
        }
        else return false;
        return true;
    }
    /// <summary>
    /// Each non-empty line holds a URL, x, y, z and an optional yaw; with four fields the yaw is 0.
    /// Any exception, such as a bad number or a repeated URL and yaw, is logged and ends reading,
    /// keeping the entries parsed before it.
    /// </summary>
    private void ReadOverrides()
    {

        var overrides = new Dictionary<int, Dictionary<string, Vector3>>();
        try
        {
            using (StreamReader sr = new StreamReader(filepath))
            {
                while (sr.Peek() >= 0)
                {
                    string str = sr.ReadLine().Trim();
                    if (str.Length > 0)
                    {
                        int rotateY = 0;
                        // An empty separator array splits on whitespace.
                        if (str.Split(new char[0] { }).Length == 5)
                        {
                            rotateY = int.Parse(str.Split(new char[0] { })[4]);
                        }
                        Vector3 value = new Vector3(float.Parse(str.Split(new char[0] { })[1].Trim()), float.Parse(str.Split(new char[0] { })[2].Trim())
                              , float.Parse(str.Split(new char[0] { })[3].Trim()));

                        if (!overrides.ContainsKey(rotateY))
                        {
                            overrides.Add(rotateY, new Dictionary<string, Vector3>());
                        }
                        overrides[rotateY].Add(str.Split(new char[0] { })[0].Trim(), value);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
        this.camPositionsOverides = new Dictionary<int, Dictionary<string, Vector3>>(overrides);
    }

    /// <summary>
    /// Replaces the file with every override for every yaw, in the line format ReadOverrides reads.
    /// Nothing is written while the current yaw has no override dictionary.
    /// </summary>
    public void WriteCamPosOverrides()
    {
        List<string> datas = new List<string>();
        int key = GetCamRotation();
        if (!camPositionsOverides.ContainsKey(key))
        {
            return;
        }
        foreach (int rotation in camPositionsOverides.Keys)
        {
            foreach (string url in camPositionsOverides[rotation].Keys)
            {
                datas.Add(url + " " + camPositionsOverides[rotation][url].x + " " + camPositionsOverides[rotation][url].y + " " + camPositionsOverides[rotation][url].z + " " + rotation);
            }
        }

        string result = string.Join("\n", datas.ToArray());
        try
        {
            using (StreamWriter sw = new StreamWriter(filepath))
            {
                sw.Write(result);
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void UpdateLanguage()
    {
    }
}

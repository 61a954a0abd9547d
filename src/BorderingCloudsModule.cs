/*
 * Surrounds the terrain with four bars of cloud particles along its edges. Setup takes the terrain
 * limits from the style's Vector4 entry or, failing that, from the terrain boundaries file, and
 * converts the two corners to world space. It then calls SetPart once per side. SetPart
 * instantiates a CloudBar prefab, sizes its emitter shape and particle cap, and prewarms it.
 * BorderingCloudsModuleStyle declares the style entry that Setup reads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class BorderingCloudsModuleStyle : InfosEnum
{
    /// <summary>
    /// Components map as x = xmin, y = xmax, z = ymin and w = ymax.
    /// </summary>
    public static BorderingCloudsModuleStyle TerrainsLimits = new BorderingCloudsModuleStyle(
    "BorderingCloudsModule_Limits", InfosEnum.InfosType.Vector4, "Limite des nuages (xMin, xMax, yMin, yMax) ");

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }
    public override string GetRefClassName()
    {
        return "BorderingCloudsModule";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Module;
    }

    public BorderingCloudsModuleStyle(string name, InfosEnum.InfosType type, string desc)
        : base(name, type, desc, Template.All) { }
}

public class BorderingCloudsModule : MonoBehaviour, IModule
{
    /// <summary>
    /// Cloud bar thickness in world units, used for the two axes across each bar.
    /// </summary>
    public const float defaultSize = 30;
    private GameObject West;
    private GameObject North;
    private GameObject East;
    private GameObject South;

    public void Activate()
    {
    }

    public void Deactivate()
    {
    }

    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        int xmin;
        int xmax;
        int ymin;
        int ymax;

        if (pStyle.InfoExistAndNotNullOrEmpty(BorderingCloudsModuleStyle.TerrainsLimits))
        {
            Vector4 coordLimits = pStyle.GetVec4(BorderingCloudsModuleStyle.TerrainsLimits);

            // The casts truncate toward zero, so a limit of 12.9 becomes 12.
            xmin = (int)coordLimits.x;
            xmax = (int)coordLimits.y;
            ymin = (int)coordLimits.z;
            ymax = (int)coordLimits.w;
        }
        else //Lecture du ficher de terrainBoundaries.txt si les valeurs ne sont pas données dans le style
        {
            var boundaries = Terrain_AutoDDS.WorldModule.ReadTerrainBoundariesData(Config.Terrain.boundariesFilePath);
            if (!boundaries.HasValue)
            {
                // When there are no style limits and no readable boundaries file, Setup ends
                // without creating any clouds.
                yield break;
            }
            xmin = boundaries.Value.xmin;
            xmax = boundaries.Value.xmax;
            ymin = boundaries.Value.ymin;
            ymax = boundaries.Value.ymax;
        }

        // définit du matériau et création des toiles
        var world = BaseApplication.GetInstance().WorldMng;
        // Tiles without data are drawn with a plain white texture.
        world.SetNoDataTile(Texture2D.whiteTexture);

        var FirstPointCoord = BaseApplication.GetInstance().CoordSystem.GPSToWorld(new GPSCoords(xmin, 0, ymin));
        var SecondPointCoord = BaseApplication.GetInstance().CoordSystem.GPSToWorld(new GPSCoords(xmax, 0, ymax));

        // The deltas keep their sign, so a max limit that maps to a smaller world coordinate gives
        // a negative span. Only the particle counts below use the absolute value.
        var xDelta = SecondPointCoord.x - FirstPointCoord.x;
        // West and east bars sit at the min and max X, centered on the Z span; north and south
        // bars sit at the max and min Z, centered on the X span; all are at height 15. The
        // particle cap is five per world unit of length, truncated before multiplying, so a length
        // of 200.7 gives 200 * 5 = 1000.
        var zDelta = SecondPointCoord.z - FirstPointCoord.z;

        // Gauche
        SetPart("WestClouds",
                new Vector3(FirstPointCoord.x, 15, FirstPointCoord.z + zDelta / 2),
                new Vector3(defaultSize, defaultSize, zDelta),
                (int)Mathf.Abs(zDelta) * 5);

        // Dessus
        SetPart("NorthClouds",
                new Vector3(FirstPointCoord.x + xDelta / 2, 15, SecondPointCoord.z),
                new Vector3(xDelta, defaultSize, defaultSize),
                (int)Mathf.Abs(xDelta) * 5);

        // Droit
        SetPart("EastClouds",
                new Vector3(SecondPointCoord.x, 15, FirstPointCoord.z + zDelta / 2),
                new Vector3(defaultSize, defaultSize, zDelta),
                (int)Mathf.Abs(zDelta) * 5);

        // Dessous
        SetPart("SouthClouds",
                new Vector3(FirstPointCoord.x + xDelta / 2, 15, FirstPointCoord.z),
                new Vector3(xDelta, defaultSize, defaultSize),
                (int)Mathf.Abs(xDelta) * 5);

        yield return null;
    }

    private void SetPart(string name, Vector3 position, Vector3 scale, int maxParticles)
    {
        // The prefab is loaded from Resources by name and parented to this module, so the bars
        // follow its transform and activation.
        var instance = Instantiate(Resources.Load("CloudBar"), gameObject.transform) as GameObject;
        instance.name = name;
        instance.transform.position = position;

        var system = instance.GetComponent<ParticleSystem>();
        // main and shape are struct accessors that write through to the particle system, so
        // setting fields on these local copies takes effect.
        var main = system.main;
        main.maxParticles = maxParticles;

        var shape = system.shape;
        shape.scale = scale;

        // Fast-forwards 300 seconds of simulation, so the bar starts already filled instead of
        // building up in view.
        system.Simulate(300);
        system.Play();
    }

    public bool SetMode(int pMode)
    {
        return true;
    }

    public void UpdateModule()
    {
    }

    public void UpdateLanguage()
    {
    }
}

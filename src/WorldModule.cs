// Stand-in for the AutoDDS terrain renderer (Terrain_AutoDDS.WorldModule): the flat test terrain with the terrain
// files' boundaries, its modes and winter cover kept as values, a ground collider as the terrain's tiles have; draws nothing.
using System.IO;
using UnityEngine;

namespace Terrain_AutoDDS
{
    public class WorldModule : WorldManager_Test
    {
        public Transform viewer;
        public int Mode { get; private set; } = 2;
        public float WinterCoverAltitude { get; private set; }

        // Fichier des limites : "xmin xmax ymin ymax zmin zmax" en mètres (Lambert-93 et altitudes)
        public static TerrainBoundaries? ReadTerrainBoundariesData(string pPath)
        {
            if (string.IsNullOrEmpty(pPath) || !File.Exists(pPath))
            {
                return null;
            }
            string[] lValues = File.ReadAllText(pPath).Split(new[] { ' ', '\t', '\r', '\n', ';', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            int[] v = new int[6];
            for (int i = 0; i < lValues.Length && i < 6; i++)
            {
                v[i] = (int)float.Parse(lValues[i], System.Globalization.CultureInfo.InvariantCulture);
            }
            return new TerrainBoundaries(v[0], v[1], v[2], v[3], v[4], v[5]);
        }

        // Le sol se touche comme les tuiles du terrain : un collider plat sur les limites du terrain
        public override void Setup(Style pStyle)
        {
            base.Setup(pStyle);
            Vector4 lLimits = Config.Terrain.TerrainLimits;
            BoxCollider lGround = gameObject.AddComponent<BoxCollider>();
            lGround.center = new Vector3((lLimits.x + lLimits.z) / 2, -0.5f, (lLimits.y + lLimits.w) / 2);
            lGround.size = new Vector3(lLimits.z - lLimits.x, 1, lLimits.w - lLimits.y);
        }

        public float GetMinAltitude()
        {
            return Config.Terrain.TerrainBoundaries?.zmin ?? 0;
        }

        public float GetMaxAltitude()
        {
            return Config.Terrain.TerrainBoundaries?.zmax ?? 0;
        }

        public override void SetMode(int pMode)
        {
            Mode = pMode;
        }

        public void SetWinterCover(float pAltitude, float pSmooth)
        {
            WinterCoverAltitude = pAltitude;
        }
    }
}

// Emprise du terrain en Lambert-93 (mètres) et ses altitudes extrêmes
public struct TerrainBoundaries
{
    public int xmin, xmax, ymin, ymax, zmin, zmax;

    public TerrainBoundaries(int pXmin, int pXmax, int pYmin, int pYmax, int pZmin, int pZmax)
    {
        xmin = pXmin;
        xmax = pXmax;
        ymin = pYmin;
        ymax = pYmax;
        zmin = pZmin;
        zmax = pZmax;
    }
}

namespace ORS
{
    // Les valeurs d'une isochrone : des mètres ou des secondes
    public enum IsochroneRangeType
    {
        Distance,
        Time
    }
}

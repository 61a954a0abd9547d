using UnityEngine;

/// <summary>
/// Classe de gestion de la saison choisie par l'utilisateur
/// </summary>
public static class Season
{
    /// <summary>
    /// Defaults to summer. IsSet is true when any bit of flag is present.
    /// </summary>
    public static SeasonEnum selectedSeason = SeasonEnum.SUMMER;

    // Permet de vérifier quelle bit est activé
    public static bool IsSet(this SeasonEnum value, SeasonEnum flag) { return (value & flag) != 0; }
}

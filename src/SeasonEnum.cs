// Saison choisie par l'utilisateur (bascule été/hiver de l'accueil Jalrobex), en drapeaux pour Season.IsSet.
[System.Flags]
public enum SeasonEnum
{
    SUMMER = 1,
    WINTER = 2
}

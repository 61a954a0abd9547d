/*
 * Holds the three trip-type icons and maps a trip-type string onto one of them through a Style.
 * GetTripTypeSprite lower-cases the value first, so Boucle and boucle give the same icon, and it
 * returns null for a null, empty or unrecognised value.
 */
using UnityEngine;

public class JourneyStyle : InfosEnum
{
    public JourneyStyle(string name, InfosType type, string description) : base(name, type, description, Template.Jalrobex) { }

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        // nameof yields only the last identifier, so the reference class name is "Journey".
        return nameof(JourneyModule.Journey);
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Other;
    }

    public static JourneyStyle AllerSimple = new JourneyStyle("Journey_aller_simple", InfosType.Image, "(60x60) Icone aller simple");
    public static JourneyStyle AllerRetour = new JourneyStyle("Journey_aller_retour", InfosType.Image, "(60x60) Icone aller-retour");
    public static JourneyStyle Boucle = new JourneyStyle("Journey_boucle", InfosType.Image, "(60x60) Icone boucle");

    public static Sprite GetTripTypeSprite(string value, Style pStyle)
    {
        value = value?.ToLower();
        if (!string.IsNullOrEmpty(value))
        {
            Sprite sprite = null;
            // Only whole values match: "Aller-Retour" becomes "aller-retour" and picks
            // AllerRetour, while "aller retour" matches no case and returns null.
            switch (value)
            {
                case "aller":
                    sprite = pStyle.GetSprite(AllerSimple);
                    break;
                case "aller-retour":
                    sprite = pStyle.GetSprite(AllerRetour);
                    break;
                case "boucle":
                    sprite = pStyle.GetSprite(Boucle);
                    break;
            }

            return sprite;
        }

        return null;
    }
}

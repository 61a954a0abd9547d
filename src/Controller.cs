// Les modes d'affichage d'un objet de la carte sous leur ancien nom (AlbFicheRando) : les valeurs de MapObject.SetMode.
public static class Controller
{
    public static class display_modes
    {
        public const int None = MapObject.Mode.normal, Select = MapObject.Mode.selected;
    }
}

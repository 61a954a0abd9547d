using SimpleJSON;

// Le comportement d'un nœud : "behaviour": { "main", "menu_item", "breadcrumb", "style", "world": { "geometry" } }.
// Menu, élément de menu et objet de la carte prennent le style nommé par "style" ("default" sans style).
public class NodeBehaviour
{
    public string MainTemplate;
    public string MenuItemTemplate;
    public string BreadcrumbTemplate;
    public Style MainStyle;
    public Style MenuItemStyle;
    public Style WorldStyle;
    public JSONNode ModulesNode;

    public NodeBehaviour(JSONNode pBehaviour, JSONNode pModules)
    {
        MainTemplate = pBehaviour["main"].Value;
        MenuItemTemplate = pBehaviour["menu_item"].Value;
        BreadcrumbTemplate = pBehaviour["breadcrumb"].Value;
        string lStyle = pBehaviour["style"];
        MainStyle = Style.GetStyle(string.IsNullOrEmpty(lStyle) ? "default" : lStyle);
        MenuItemStyle = MainStyle;
        WorldStyle = MainStyle;
        ModulesNode = pModules;
    }
}

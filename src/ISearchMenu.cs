/// <summary>
/// Contract for a search menu that receives its SearchEngineModule through Init.
/// </summary>
public interface ISearchMenu
{
    void Init(SearchEngineModule pModule);
}

/// <summary>
/// Contract for a menu that receives its Carto2DModule through Init.
/// </summary>
public interface ICarto2DMenu
{
    void Init(Carto2DModule pModule);
}

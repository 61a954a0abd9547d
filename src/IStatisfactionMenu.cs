/// <summary>
/// Contract for a menu that receives its SatisfactionModule through Init.
/// </summary>
public interface IStatisfactionMenu
{
    void Init(SatisfactionModule pModule);
}

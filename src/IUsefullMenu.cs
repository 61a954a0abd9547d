/// <summary>
/// Menu contract whose Init receives a UsefullInfoModule instance.
/// </summary>
public interface IUsefullMenu
{
    void Init(UsefullInfoModule pModule);
}

// Modes d'un module passés à IModule.SetMode : 0 l'active, 1 le désactive
public enum ModuleMode
{
    Enable,
    Disable
}

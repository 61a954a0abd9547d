/// <summary>
/// Menu contract whose Init receives a WeatherModule instance.
/// </summary>
public interface IWeatherMenu
{
    void Init(WeatherModule pModule);
}

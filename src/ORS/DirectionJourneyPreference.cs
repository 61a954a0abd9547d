/*
 * Route preference sent to openrouteservice; EnumToString lowercases the member name, so Fastest
 * becomes fastest.
 */
namespace ORS
{
    public enum DirectionJourneyPreference
    {
        Fastest,
        Shortest,
        Recommended
    }
}

/*
 * Maps the ORS enums to the strings the openrouteservice API expects.
 */
namespace ORS
{
    // Les noms des énumérations dans l'API openrouteservice
    public static class EnumToString
    {
        public static string Convert(TransportProfile pProfile)
        {
            switch (pProfile)
            {
                case TransportProfile.CyclingRegular:
                    return "cycling-regular";
                case TransportProfile.FootWalking:
                    return "foot-walking";
                // Any other value, DrivingCar included, gives driving-car.
                default:
                    return "driving-car";
            }
        }

        public static string Convert(IsochroneRangeType pRange)
        {
            // Any value but Time, so Distance, gives distance.
            return pRange == IsochroneRangeType.Time ? "time" : "distance";
        }

        public static string Convert(DirectionJourneyPreference pPreference)
        {
            // Member names become API values once lowercased; for example, Recommended gives
            // recommended.
            return pPreference.ToString().ToLowerInvariant();
        }
    }
}

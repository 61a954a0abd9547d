namespace ORS
{
    // Profils de transport d'openrouteservice
    public enum TransportProfile
    {
        DrivingCar,
        CyclingRegular,
        FootWalking
    }
}

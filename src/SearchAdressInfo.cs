using UnityEngine;

// Un point de départ ou d'arrivée d'une recherche d'itinéraire : une adresse (la borne, Mobility_Here) ou un point
// d'intérêt du flux. La position est en Lambert 93, comme les coordonnées de la configuration et du flux.
public class SearchAdressInfo
{
    #region Variables
    public readonly string Name;
    public readonly string Street;
    public readonly string City;
    public readonly string[] PostCodes;
    public readonly Vector2 Position;
    public readonly string Type;
    #endregion

    public SearchAdressInfo(string pName, string pStreet, string pCity, string[] pPostCodes, Vector2 pPosition, string pType)
    {
        Name = pName;
        Street = pStreet;
        City = pCity;
        PostCodes = pPostCodes;
        Position = pPosition;
        Type = pType;
    }
}

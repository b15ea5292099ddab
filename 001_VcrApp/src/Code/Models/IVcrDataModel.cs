/*
 * Contract that turns an array of long user keys into an array of vehicle proxies.
 */
using VcrApp.Entities;

namespace VcrApp.Code.Models
{
    public interface IVcrDataModel
    {
        VehicleProxy[] GetVehiclesProxies(long[] users); 
    }
}

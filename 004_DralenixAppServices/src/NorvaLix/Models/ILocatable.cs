/*
 * Read-only latitude and longitude, both doubles, for an item with a location.
 */
namespace NorvaLix.Models
{
    public interface ILocatable
    {
        double Latitude { get; }
        double Longitude { get; }

    }
}

// Stand-in for the outside package Plugin.Geolocator: only what Voice uses. The phone stand-in has
// no location fix unless one is given: the environment variable VOICE_LOCATION ("latitude,longitude")
// or CrossGeolocator.Fix. Without one GetPositionAsync answers null, as a phone without a fix does
// when the timeout passes.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
    }

    public interface IGeolocator
    {
        Task<Position> GetPositionAsync(TimeSpan? timeout = null);
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new DeviceGeolocator();

        /// <summary>The phone's location fix; null when it has none.</summary>
        public static Position Fix { get; set; } = FromEnvironment();

        static Position FromEnvironment()
        {
            var parts = (Environment.GetEnvironmentVariable("VOICE_LOCATION") ?? "").Split(',');
            if (parts.Length == 2
                && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon))
                return new Position(lat, lon);
            return null;
        }
    }

    class DeviceGeolocator : IGeolocator
    {
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null) => Task.FromResult(CrossGeolocator.Fix);
    }
}

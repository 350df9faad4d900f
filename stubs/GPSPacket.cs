// Stand-in for the phone's GPS receiver (GPSPacket). There is no receiver here: the fix is the
// setting GPSTRACER_GPS in the environment, "latitude,longitude,satellites" (e.g.
// "30.5928,114.3055,7"); with none given the receiver has no fix.
using System;
using System.Globalization;

namespace GPSPacket
{
    public enum GpsServiceState
    {
        Off,
        On
    }

    public class GpsDeviceState
    {
        public GpsServiceState ServiceState;
    }

    public class DeviceStateChangedEventArgs : EventArgs
    {
        public GpsDeviceState DeviceState;
    }

    public class LocationChangedEventArgs : EventArgs
    {
        public GpsPosition Position;
    }

    public class GpsPosition
    {
        public double Latitude;
        public double Longitude;
        public bool LatitudeValid;
        public bool LongitudeValid;
        public int SatellitesInViewCount;
        public bool SatellitesInViewCountValid;
    }

    public class Gps
    {
        private bool m_bOpened;

        public bool Opened
        {
            get { return m_bOpened; }
        }

        public void Open()
        {
            m_bOpened = true;
        }

        public void Close()
        {
            m_bOpened = false;
        }

        /// <summary>
        /// Null while the receiver is closed or has no fix.
        /// </summary>
        public GpsPosition GetPosition()
        {
            string fix = Environment.GetEnvironmentVariable("GPSTRACER_GPS");
            if (!m_bOpened || string.IsNullOrEmpty(fix))
            {
                return null;
            }
            string[] parts = fix.Split(',');
            GpsPosition position = new GpsPosition();
            position.Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture);
            position.Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture);
            position.LatitudeValid = true;
            position.LongitudeValid = true;
            if (parts.Length > 2)
            {
                position.SatellitesInViewCount = int.Parse(parts[2]);
                position.SatellitesInViewCountValid = true;
            }
            return position;
        }
    }
}

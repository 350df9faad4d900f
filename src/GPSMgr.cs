/*
 * Wraps one GPS receiver behind a single shared instance and pairs opening and closing it with
 * PowerMgr power on and off. Open and each position read stamp the time of last use. Check runs on
 * Program's one-minute tick and, in OpenClose mode, closes the receiver once MaxWait minutes pass
 * with no read. Each public operation except the simple settings locks Instance, so timer and UI
 * calls run one at a time.
 */
using System;
using System.Diagnostics;
using OpenNETCF.WindowsCE;
using Microsoft.Win32;
using GPSTracer.WebService;
using GPSPacket;
using OpenNETCF;

namespace GPSTracer {

    class GPSMgr {
        /// <summary>
        /// The constructor is private, so this field holds the only instance; it is also the object
        /// every lock here uses.
        /// </summary>
        public static GPSMgr Instance = new GPSMgr();

        private Gps m_gps;
        private GPSMode m_gpsMode;
        private bool m_bUseGPS;
        private bool m_bUseCell;
        private GPSLocation m_lastLocation = null;
        /// <summary>
        /// Holds the time of the last Open or position read; Check measures idle time from here.
        /// </summary>
        private DateTime m_dtLast = DateTime.Now;
        private int m_iPreWait = 3;
        private int m_iMaxWait = 5;

        private GPSMgr() {
            m_bUseGPS = true;
            m_bUseCell = true;
            m_gpsMode = GPSMode.OpenClose;

            m_gps = new Gps();
        }

        ~GPSMgr() {
            m_gps.Close();
        }

        private void DeviceStateChanged(object sender, DeviceStateChangedEventArgs args) {
            Debug.WriteLine(args.DeviceState.ServiceState.ToString());

            switch (args.DeviceState.ServiceState) {
                case GpsServiceState.Off:
                    break;
                case GpsServiceState.On:
                    break;
            }
        }

        /// <summary>
        /// Keeps a fix only when both latitude and longitude are valid, storing latitude in B,
        /// longitude in L and an empty Cell; an invalid fix leaves m_lastLocation as it was.
        /// </summary>
        private void LocationChanged(object sender, LocationChangedEventArgs args) {
            GpsPosition position = args.Position;
            //check to see if a position was returned. i.e. when we hit the timeout
            if ((position.LatitudeValid == true) && (position.LongitudeValid == true)) {
                GPSLocation location = new GPSLocation();
                location.Cell = "";
                location.B = position.Latitude;
                location.L = position.Longitude;
                m_lastLocation = location;
            }
        }

        #region メソッド

        public void Open() {
            lock (Instance) {
                // Power is switched on only when the receiver is closed, so PowerMgr.On runs once
                // per opening; the timestamp is refreshed either way, which restarts the idle
                // window.
                if (!m_gps.Opened) {
                    PowerMgr.Instance.On();
                    m_gps.Open();
                }
                m_dtLast = DateTime.Now;
            }
        }

        public bool Opened {
            get { return m_gps.Opened; }
        }

        public void Close() {
            lock (Instance) {
                // Closes and turns power off even when the receiver is already closed.
                m_gps.Close();
                PowerMgr.Instance.Off();
            }
        }

        public void Check() {
            lock (Instance) {
                // KeepOpen mode is never closed here. Example: with MaxWait 5 and the last read at
                // 10:00, the first Check after 10:05 closes the receiver. Close takes the same
                // lock again, which Monitor allows on the thread that already holds it.
                if (m_gpsMode == GPSMode.OpenClose && m_gps.Opened) {
                    if (DateTime.Now > m_dtLast.AddMinutes(m_iMaxWait)) {
                        Close();
                    }
                }
            }
        }

        public GPSLocation LastLocation {
            get {
                lock (Instance) {
                    // A read counts as use, so the idle clock restarts even when no fix comes
                    // back.
                    m_dtLast = DateTime.Now;

                    GpsPosition position = m_gps.GetPosition();
                    // Returns null when the receiver gives no position or when either coordinate
                    // is invalid.
                    if (position != null) {
                        if ((position.LatitudeValid == true) && (position.LongitudeValid == true)) {
                            GPSLocation location = new GPSLocation();
                            location.Cell = "";
                            location.B = position.Latitude;
                            location.L = position.Longitude;
                            return location;
                        }
                    }
                    return null;
                }
            }
        }

        public GpsPosition LastPosition {
            get {
                lock (Instance) {
                    m_dtLast = DateTime.Now;
                    return m_gps.GetPosition();
                }
            }
        }

        public GPSMode Mode {
            get { return m_gpsMode; }
            set { m_gpsMode = value; }
        }

        public int PreWait {
            get { return m_iPreWait; }

            set { m_iPreWait = value; }
        }

        public int MaxWait {
            get { return m_iMaxWait; }
            // Clamps to 2 through 30 minutes: setting 1 stores 2, and setting 45 stores 30.
            set {
                m_iMaxWait = value;

                if (m_iMaxWait < 2) {
                    m_iMaxWait = 2;
                }
                if (m_iMaxWait > 30) {
                    m_iMaxWait = 30;
                }
            }
        }

        public bool UseGPS {
            get { return m_bUseGPS; }
            set { m_bUseGPS = value; }
        }

        public bool UseCell {
            get { return m_bUseCell; }
            set { m_bUseCell = value; }
        }

        #endregion
    }

    /// <summary>
    /// KeepOpen leaves the receiver open; OpenClose lets Check close it after MaxWait idle minutes.
    /// </summary>
    public enum GPSMode {
        KeepOpen,
        OpenClose
    }

    //デバイスメソッドのためにEnumを定義
    [Flags]
    public enum DevicePowerState {
        /// <summary>
        /// D0 through D4 take the values 0 through 4, so PwrDeviceMaximum is 5.
        /// </summary>
        PwrDeviceUnspecified = -1,
        D0 = 0,
        D1,
        D2,
        D3,
        D4,
        PwrDeviceMaximum
    }
}

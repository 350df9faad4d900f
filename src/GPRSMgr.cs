/*
 * Keeps one shared connection-manager handle in a static field and reuses it across calls to
 * Start. A handle that reports anything but connected is released and replaced by a new request
 * for the internet destination. The lock serializes callers, so two background jobs never replace
 * the handle at once.
 */
using System;
using System.Runtime.InteropServices;

namespace GPSTracer
{
    /// <summary>
    /// Keeps the phone's data connection up: after each server call the connection manager is
    /// asked for the internet connection again unless the held one is still connected. It never
    /// throws, since it runs at the end of every background job.
    /// </summary>
    class GPRSMgr
    {
        const int CONNMGR_PARAM_GUIDDESTNET = 0x1;
        const int CONNMGR_PRIORITY_USERINTERACTIVE = 0x08000;
        const uint CONNMGR_STATUS_CONNECTED = 0x10;

        /// <summary>
        /// IID_DestNetInternet, the connection manager's destination for the internet.
        /// </summary>
        static readonly Guid IID_DestNetInternet = new Guid("436EF144-B4FB-4863-A041-8F905A62C572");

        /// <summary>
        /// Fields must keep this order and width, since sequential layout is what the native
        /// connection manager reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct CONNMGR_CONNECTIONINFO
        {
            public int cbSize;
            public int dwParams;
            public int dwFlags;
            public int dwPriority;
            public int bExclusive;
            public int bDisabled;
            public Guid guidDestNet;
            public IntPtr hWnd;
            public uint uMsg;
            public IntPtr lParam;
            public uint ulMaxCost;
            public uint ulMinRcvBw;
            public uint ulMaxConnLatency;
        }

        [DllImport("cellcore.dll")]
        static extern int ConnMgrEstablishConnection(ref CONNMGR_CONNECTIONINFO pConnInfo, out IntPtr phConnection);

        [DllImport("cellcore.dll")]
        static extern int ConnMgrConnectionStatus(IntPtr hConnection, out uint pdwStatus);

        [DllImport("cellcore.dll")]
        static extern int ConnMgrReleaseConnection(IntPtr hConnection, int lCache);

        /// <summary>
        /// Shared by every caller of Start; IntPtr.Zero means no connection has been requested yet
        /// or the last one was released.
        /// </summary>
        static IntPtr m_hConnection = IntPtr.Zero;

        public static void Start()
        {
            try
            {
                lock (typeof(GPRSMgr))
                {
                    if (m_hConnection != IntPtr.Zero)
                    {
                        uint status;
                        // Keeps the handle only when the status query returns 0 and reports
                        // exactly connected; any other state, including one still connecting,
                        // falls through to a reconnect.
                        if (ConnMgrConnectionStatus(m_hConnection, out status) == 0 && status == CONNMGR_STATUS_CONNECTED)
                        {
                            return;
                        }
                        // The old handle is released before the field is cleared, so it is not
                        // lost when a new one is requested.
                        ConnMgrReleaseConnection(m_hConnection, 0);
                        m_hConnection = IntPtr.Zero;
                    }

                    CONNMGR_CONNECTIONINFO info = new CONNMGR_CONNECTIONINFO();
                    info.cbSize = Marshal.SizeOf(typeof(CONNMGR_CONNECTIONINFO));
                    info.dwParams = CONNMGR_PARAM_GUIDDESTNET;
                    info.dwPriority = CONNMGR_PRIORITY_USERINTERACTIVE;
                    info.guidDestNet = IID_DestNetInternet;
                    // The result code is not checked; the next Start call tests the stored handle
                    // again.
                    ConnMgrEstablishConnection(ref info, out m_hConnection);
                }
            }
            catch
            {
            }
        }
    }
}

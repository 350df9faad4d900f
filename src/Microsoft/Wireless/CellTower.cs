using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Microsoft.Wireless 
{
    /// <summary>
    /// Holds information regarding the cell tower phone is currently connected to.
    /// </summary> 
    public class CellTowerInfo 
    {
        /// <summary>
        /// A number uniquely identifying the cell radio.
        /// </summary>
        public int TowerId;
        
        /// <summary>
        /// A number identifying an area of cells.
        /// </summary>
        public int LocationAreaCode; 
        
        /// <summary>
        /// Code for a network operator.
        /// </summary>
        public int MobileNetworkCode; 
        
        /// <summary>
        /// Code for a country of network operator
        /// </summary>
        public int MobileCountryCode;

        /// <summary>
        /// Generates a string representation of the object.
        /// </summary>
        public override string ToString() 
        {
            // Dotted form country.network.area.cell, e.g. MCC 440, MNC 10, LAC 1234, cell 5678
            // gives "440.10.1234.5678".
            return String.Format("{0}.{1}.{2}.{3}",this.MobileCountryCode,this.MobileNetworkCode,this.LocationAreaCode,this.TowerId); 
        }
    }

    /// <summary>
    /// Provides information about the cell tower phone is connected to.
    /// </summary>
    public class CellTower 
    {
        // structs and classes



        [StructLayout(LayoutKind.Explicit)]
        private class RILCELLTOWERINFO 
        { 
            /// <summary>
            /// Explicit 4-byte offsets mirror the native structure. It is a class so
            /// Marshal.PtrToStructure can fill an existing instance in CellDataCallback.
            /// </summary>
            [FieldOffset(0)] private uint dwSize; 
            [FieldOffset(4)] private uint dwParams;
            
            [FieldOffset(8)] public uint dwMobileCountryCode;
            [FieldOffset(12)] public uint dwMobileNetworkCode;
            [FieldOffset(16)] public uint dwLocationAreaCode;
            [FieldOffset(20)] public uint dwCellID;
            [FieldOffset(24)] private uint dwBaseStationID; 
            [FieldOffset(28)] private uint dwBroadcastControlChannel; 
            [FieldOffset(32)] private uint dwRxLevel; 
            [FieldOffset(36)] private uint dwRxLevelFull; 
            [FieldOffset(40)] private uint dwRxLevelSub;
            [FieldOffset(44)] private uint dwRxQuality; 
            [FieldOffset(48)] private uint dwRxQualityFull; 
            [FieldOffset(52)] private uint dwRxQualitySub;
        } 

        // delegates

        [DllImport("ril.dll")] static extern IntPtr RIL_Initialize(uint dwIndex, RILRESULTCALLBACK pfnResult, RILNOTIFYCALLBACK pfnNotify, uint dwNotificationClasses, uint dwParam, out IntPtr lphRil);
        private delegate void RILNOTIFYCALLBACK(uint dwCode, IntPtr lpData, uint cbData, uint dwParam);
        private delegate void RILRESULTCALLBACK(uint dwCode, IntPtr hrCmdID, IntPtr lpData, uint cbData, uint dwParam);

        private const uint RIL_RESULT_OK = 1;

        [DllImport("ril.dll")] static extern IntPtr RIL_GetCellTowerInfo(IntPtr hRil);
        [DllImport("ril.dll")] static extern IntPtr RIL_Hangup(IntPtr hRil);
        [DllImport("ril.dll")] static extern IntPtr RIL_Deinitialize(IntPtr hRil);
        /// <summary>
        /// Handshake between CellDataCallback (Set) and GetCellTowerInfo (WaitOne). Auto-reset
        /// means each wait consumes exactly one signal.
        /// </summary>
        private AutoResetEvent waithandle = new AutoResetEvent(false);
        private RILCELLTOWERINFO _towerDetails;
        /// <summary>
        /// Held while the radio layer may call back, so the collector keeps the delegate alive.
        /// </summary>
        private RILRESULTCALLBACK resultCallback;

        /// <summary>
        /// Gets CellTowerInfo
        /// </summary>
        public CellTowerInfo GetCellTowerInfo()
        {
            unsafe
            {
                IntPtr hRil = IntPtr.Zero;
                IntPtr ret = IntPtr.Zero;

                try
                {
                    // Only a result callback is registered and no notification classes are
                    // requested, so the tower data arrives only through CellDataCallback.
                    ret = RIL_Initialize(
                        1u,
                        this.resultCallback = new RILRESULTCALLBACK(this.CellDataCallback),
                        null,
                        0u,
                        0u,
                        out hRil);
                }
                catch (Exception)
                {
                    // Any exception during initialisation is reported to the caller as null.
                    return null;
                }

                // A zero result means the RIL handle was opened.
                if (ret == IntPtr.Zero)
                {
                    ret = RIL_GetCellTowerInfo(hRil);
                    // A negative result means the request failed and no callback will come; else
                    // waits up to 10 s for the callback, so _towerDetails is read only after it
                    // has been filled.
                    bool answered = ret.ToInt64() >= 0 && this.waithandle.WaitOne(10000, false);
                    RIL_Deinitialize(hRil);
                    if (!answered || this._towerDetails == null)
                    {
                        return null;
                    }

                    CellTowerInfo info = new CellTowerInfo();
                    // Convert.ToInt32 throws OverflowException for a uint above int.MaxValue.
                    info.TowerId = Convert.ToInt32(this._towerDetails.dwCellID);
                    info.LocationAreaCode = Convert.ToInt32(this._towerDetails.dwLocationAreaCode);
                    info.MobileCountryCode = Convert.ToInt32(this._towerDetails.dwMobileCountryCode);
                    info.MobileNetworkCode = Convert.ToInt32(this._towerDetails.dwMobileNetworkCode);

                    return info;
                }
                else
                {
                    return null;
                }
            }
        } 

        /// <summary>
        /// Copies the result before signalling, so the waiting thread sees complete data. A new
        /// instance is made on every call; an error result or missing data leaves it null.
        /// </summary>
        private void CellDataCallback(uint dwCode, IntPtr hrCmdID, IntPtr lpData, uint cbData, uint dwParam)
        {
            this._towerDetails = null;

            if (dwCode == RIL_RESULT_OK && lpData != IntPtr.Zero && cbData >= Marshal.SizeOf(typeof(RILCELLTOWERINFO)))
            {
                this._towerDetails = new RILCELLTOWERINFO();
                Marshal.PtrToStructure(lpData, this._towerDetails);
            }

            this.waithandle.Set();
        }
    }
}

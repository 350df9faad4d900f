/*
 * Computes a device identifier string once, in the static constructor, from the Windows CE
 * GetDeviceUniqueID call in coredll.dll, and exposes it through DeviceId.
 */
using System;
using System.Runtime.InteropServices;

namespace GPSTracer
{
    class RegTools
    {
        static string m_strDeviceId;

        static RegTools()
        {
            // Runs once before the first use of RegTools, so every DeviceId read returns the same
            // cached string.
            m_strDeviceId = GetDeviceID();
        }

        public static string DeviceId { get { return m_strDeviceId; } }

        [DllImport("coredll.dll")]
        private static extern int GetDeviceUniqueID([In, Out] byte[] appdata,
                                                    int cbApplictionData,
                                                    int dwDeviceIDVersion,
                                                    [In, Out] byte[] deviceIDOuput,
                                                    out uint pcbDeviceIDOutput);
        private static string GetDeviceID()
        {
            string appString = "MyAppString";
            // Each char is cast to a byte, keeping only its low 8 bits; the resulting bytes are
            // passed as the application data argument.
            byte[] appData = new byte[appString.Length];
            for (int count = 0; count < appString.Length; count++)
                appData[count] = (byte)appString[count];
            int cbApplicationData = appData.Length;
            // The output buffer holds 20 bytes, and version 1 of the ID is requested below.
            byte[] DeviceOutput = new byte[20];
            uint iOut;
            GetDeviceUniqueID(appData, cbApplicationData, 1, DeviceOutput, out iOut);

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // Each byte becomes two lowercase hex digits, for example 0x0A gives "0a", so the
            // result is always 40 characters long.
            for (int i = 0; i < DeviceOutput.Length; i++)
            {
                sb.Append(String.Format("{0:x2}", DeviceOutput[i]));
            }
            return sb.ToString();
        }

    }
}

using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Microsoft.Wireless 
{
    /// <summary>
    /// Phone address information.
    /// </summary>
    public enum AddressType 
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown,
        /// <summary>
        /// International.
        /// </summary>
        International,
        /// <summary>
        /// National.
        /// </summary>
        National,
        /// <summary>
        /// Network Specific.
        /// </summary>
        NetworkSpecific,
        /// <summary>
        /// Subscriber.
        /// </summary>
        Subscriber,
        /// <summary>
        /// Alpha Numeric.
        /// </summary>
        Alphanumeric,
        /// <summary>
        /// Abbreviated.
        /// </summary>
        Abbreviated
    }

    /// <summary>
    /// Represents an address of the phone.
    /// </summary>
    public struct PhoneAddress 
    {
        /// <summary>
        /// Type of phone address information.
        /// </summary>
        public AddressType AddressType;
        
        /// <summary>
        /// The address of the phone.
        /// </summary>
        public string Address;
    }

    /// <summary>
    /// Provides access to the SIM.
    /// </summary>
    public class Sim 
    {
        /// <summary>
        /// Record address passed to both SimGetRecordInfo and SimReadRecord.
        /// </summary>
        static long SERVICE_PROVIDER = 28486;

        /// <summary>
        /// Field layout passed to the SIM calls; cbSize must be set before SimGetRecordInfo.
        /// </summary>
        struct SimRecord 
        {
            public IntPtr cbSize;
            public IntPtr dwParams;
            public IntPtr dwRecordType;
            public IntPtr dwItemCount;
            public IntPtr dwSize;
        }

		[DllImport("sms.dll")]
		private static extern IntPtr SmsGetPhoneNumber(IntPtr psmsaAddress);

	    [DllImport("cellcore.dll")]
		private static extern IntPtr SimInitialize(IntPtr dwFlags, IntPtr lpfnCallBack, IntPtr dwParam, out IntPtr lphSim);

		[DllImport("cellcore.dll")]
		private static extern IntPtr SimGetRecordInfo(IntPtr hSim, IntPtr dwAddress, ref SimRecord lpSimRecordInfo);

		[DllImport("cellcore.dll")]
		private static extern IntPtr SimReadRecord(IntPtr hSim, IntPtr dwAddress, IntPtr dwRecordType, IntPtr dwIndex, byte[] lpData, IntPtr dwBufferSize, ref IntPtr lpdwBytesRead);

	    [DllImport("cellcore.dll")]
		private static extern IntPtr SimDeinitialize(IntPtr hSim);

		#region Public

		/// <summary>
		/// Gets the phone number from the SIM.
		/// </summary>
		public static PhoneAddress GetPhoneNumber() 
		{
			PhoneAddress PhoneNumber = new PhoneAddress();
			// SmsGetPhoneNumber fills this buffer with an address type followed by a
			// null-terminated Unicode string.
			byte[] bAddress = new byte[516];
			unsafe 
			{
				fixed (byte *pAddress = bAddress) 
				{
					IntPtr ret = SmsGetPhoneNumber((IntPtr)pAddress);
					// Any nonzero result is treated as failure.
					if (ret != IntPtr.Zero) 
						throw new Exception("Could not get phone number from SIM");
				        
					byte *p = pAddress;

					// The first four bytes are the address type, read as an int because the enum
					// is int-backed.
					PhoneNumber.AddressType = (AddressType) Marshal.ReadInt32((IntPtr)p);
					// Skips past the type (4 bytes) to the start of the address string.
					p += sizeof(int);
					PhoneNumber.Address = Marshal.PtrToStringUni((IntPtr) p);
				}
			}
			return PhoneNumber;
		}

		/// <summary>
		/// Gets the service provider from the SIM.
		/// </summary>
		public static string GetServiceProvider() 
		{
			IntPtr hSim;

			IntPtr ret = SimInitialize(IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, out hSim);

			if (ret != IntPtr.Zero) 
				throw new Exception("Could not initialize SIM");

			SimRecord simRecord = new SimRecord();
			// The size must be set before the call, or the record info request fails.
			simRecord.cbSize = (IntPtr) Marshal.SizeOf(typeof(SimRecord));

			ret = SimGetRecordInfo(hSim, (IntPtr) SERVICE_PROVIDER, ref simRecord);

			if (ret != IntPtr.Zero) 
			{
				SimDeinitialize(hSim);
				throw new Exception("Could not read the service provider information from the SIM");
			}

			
			// One byte more than the reported record size.
			byte[] record = new byte[((int)simRecord.dwSize) + 1];
			IntPtr bytesRead = IntPtr.Zero;

            ret = SimReadRecord(hSim, (IntPtr) SERVICE_PROVIDER, simRecord.dwRecordType, IntPtr.Zero, record, (IntPtr)record.Length, ref bytesRead);

			if (ret != IntPtr.Zero) 
			{
				SimDeinitialize(hSim);
				throw new Exception("Could not read the service provider from the SIM");
			}

			byte[] printable = new byte[(int)bytesRead];

			int j = 0;
			// Keeps only bytes in the range 20 to 124 and drops the rest; j counts the kept ones,
			// and only those are decoded.
			for (int i=0;i<(int)bytesRead;i++) 
			{
				if (record[i] > 19 && record[i] < 125) 
				{
					printable[j] = record[i];
					j++;
				}
			}

			// Releases the handle opened by SimInitialize.
			SimDeinitialize(hSim);

			return Encoding.ASCII.GetString(printable, 0, j);
		}

		#endregion
    }
}

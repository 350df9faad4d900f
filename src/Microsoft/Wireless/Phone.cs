/*
 * Places a phone call through the native PhoneMakeCall function and can ask the user to confirm
 * first. The number is passed as a pinned, null-terminated UTF-16 buffer inside a request
 * structure whose size field is set.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Microsoft.Wireless 
{
    public class Phone 
    {
        private static long PMCF_DEFAULT = 0x00000001;
        private static long PMCF_PROMPTBEFORECALLING = 0x00000002;

        /// <summary>
        /// Each field is IntPtr-sized; fields that are never set, such as the app name, called
        /// party and comment, stay zero.
        /// </summary>
        private struct PhoneMakeCallInfo 
        {
            public IntPtr cbSize;
            public IntPtr dwFlags;
            public IntPtr pszDestAddress;
            public IntPtr pszAppName;
            public IntPtr pszCalledParty;
            public IntPtr pszComment;
        }

        [DllImport("phone.dll")]
        private static extern IntPtr PhoneMakeCall(ref PhoneMakeCallInfo ppmci);

        /// <summary>
        /// Calls without a confirmation prompt.
        /// </summary>
        public static void MakeCall(string PhoneNumber) 
        {
            MakeCall(PhoneNumber, false);
        }

        public static void MakeCall(string PhoneNumber, bool PromptBeforeCall) 
        {
            // The native side reads up to a terminator, so one is appended before the characters
            // are copied into the array.
            PhoneNumber += '\0';
            IntPtr nEngineHandle;

            unsafe 
            {
                char[] cAddress = PhoneNumber.ToCharArray();
                // The array is pinned only inside this block, so pszDestAddress stays valid only
                // until PhoneMakeCall returns.
                fixed (char *pAddress = cAddress) 
                {
                    PhoneMakeCallInfo pmci = new PhoneMakeCallInfo();

                    pmci.cbSize = (IntPtr)Marshal.SizeOf(pmci);
                    pmci.pszDestAddress = (IntPtr)pAddress;

                    if (PromptBeforeCall) 
                    {
                        pmci.dwFlags = (IntPtr)Phone.PMCF_PROMPTBEFORECALLING;
                    } 
                    else 
                    {
                        pmci.dwFlags = (IntPtr)Phone.PMCF_DEFAULT;
                    }

                    nEngineHandle = PhoneMakeCall(ref pmci);
                }
            }
        }
    }
}

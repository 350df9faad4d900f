/*
 * Keeps the GPS device powered, and keeps the system from idling into suspend, while tracking
 * runs. On asks the power manager to hold the device at full power. If that is granted, On starts
 * a background thread and registers a named message queue for power notifications. The thread
 * waits on a stop event and that queue, and resets the idle timer on transitions into a state
 * whose name begins with "unattended". Off signals the stop event, which ends the thread so it can
 * stop notifications and close its handles, and then releases the power hold. Wakeup shares no
 * state with the rest.
 */
using System;
using System.Text;

using System.Runtime.InteropServices;
using System.Threading;
using System.Diagnostics;

namespace GPSTracer
{
    class PowerMgr
    {
        #region Native Functions

        /// <summary>
        /// Standard Win32 wait results: 0 means the first handle in the array was signaled, and 258
        /// (0x102) is a timeout. EVENT_SET is the action that Off passes to EventModify to signal
        /// the stop event.
        /// </summary>
        const int WAIT_OBJECT_0 = 0;
        const int WAIT_TIMEOUT = 258;
        const int EVENT_SET = 3;
        

        // Manages system power state
        [DllImport("coredll.dll", CharSet = CharSet.Unicode)]
        private static extern bool PowerPolicyNotify(int dwMessage, int dwData);

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int GetSystemPowerState(out string psState, int Len, ref int StateFlags);

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int SetSystemPowerState(string psState, int StateFlags, int Options);

        [DllImport("CoreDll.dll")]
        public static extern void SystemIdleTimerReset();

        [DllImport("coredll")]
        private static extern IntPtr CreateMsgQueue(string Name, MSGQUEUEOPTIONS Options);

        [DllImport("coredll")]
        private static extern bool ReadMsgQueue(IntPtr hMsgQ, byte[] lpBuffer, int cbBufferSize, out int lpNumberOfBytesRead, int dwTimeout, out int pdwFlags);

        [DllImport("coredll")]
        static extern IntPtr CreateEvent( 
  int dwReserved1, // reserved  
    bool bManualReset, // modification mode  
    bool bInitialState, // initial state  
    string Name // object name  
);

        [DllImport("coredll")]
        static extern bool EventModify( 
  IntPtr hEvent, // event handle  
    int func // action  
);
        [DllImport("coredll")]
        static extern bool CloseHandle(
  IntPtr h);

        [DllImport("coredll")]
        private static extern IntPtr RequestPowerNotifications(IntPtr hMsgQ, PowerEventType Flags);

        [DllImport("coredll")]
        private static extern IntPtr StopPowerNotifications(IntPtr hMsgQ);

        [DllImport("Coredll.dll", SetLastError = true)]
        private static extern IntPtr SetPowerRequirement(string DeviceName, DevicePowerState State, uint dwDeviceFlags, string Name, UInt64 Reserved);

        [DllImport("Coredll.dll", SetLastError = true)]
        private static extern int ReleasePowerRequirement(IntPtr hPowerReq);

        [DllImport("coredll")]
        private static extern int WaitForSingleObject(IntPtr hHandle, int dwMilliseconds);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern int WaitForMultipleObjects(int nCount, IntPtr[] lpHandles, bool fWaitAll, int dwMilliseconds);

        #endregion

        /// <summary>
        /// Handle from SetPowerRequirement. A nonzero value means On got the GPS power hold; Off
        /// releases it.
        /// </summary>
        IntPtr m_hGPSPowerReq = IntPtr.Zero;
        // event
        IntPtr m_hStopEvent = IntPtr.Zero;
        Thread m_threadPower = null;
        // power event
        IntPtr m_hMsgQueue = IntPtr.Zero;
        /// <summary>
        /// Set by On just after the thread starts. The thread reads it only when its loop ends, to
        /// stop the notifications.
        /// </summary>
        private IntPtr m_hPowerNotification = IntPtr.Zero;

        /// <summary>
        /// One shared instance, built when the type loads. The private constructor stops callers
        /// from making others, so all handle fields are shared across the process.
        /// </summary>
        public static PowerMgr Instance = new PowerMgr();
        
        private PowerMgr()
        {
        }

        /// <summary>
        /// The return value of SetSystemPowerState is ignored, so nothing reports whether the
        /// system came on.
        /// </summary>
        public void Wakeup()
        {

            // A null state name means the target is chosen by the flags alone: the on state,
            // forced.
            SetSystemPowerState(null, (int)PowerState.POWER_STATE_ON, (int)PowerRequirement.POWER_FORCE);

        }

        /// <summary>
        /// Order matters. The power requirement comes first and gates everything else. Then the
        /// stop event, thread and queue are prepared, the thread is started, and only after that
        /// are notifications requested. If SetPowerRequirement returns zero, no event, thread or
        /// queue is created.
        /// </summary>
        public void On()
        {
            // let GPS active all time
            m_hGPSPowerReq = PowerMgr.SetPowerRequirement("GPS0:", DevicePowerState.D0, (uint)(PowerRequirement.POWER_NAME | PowerRequirement.POWER_FORCE), null, 0);
            if (m_hGPSPowerReq != IntPtr.Zero)
            {
                // Manual-reset and initially unsignaled. Once Off signals it, the event stays
                // signaled and the thread's wait keeps returning index 0 until the loop exits.
                m_hStopEvent = CreateEvent(0, true, false, null);
                m_threadPower = new Thread(new ThreadStart(WaitThreadProc));
                // Background, so this thread does not keep the process alive if Off is never
                // called.
                m_threadPower.IsBackground = true;
                MSGQUEUEOPTIONS msgOptions = new MSGQUEUEOPTIONS();
                try
                {
                    // The queue is named so the thread can open its own handle to the same queue
                    // by that name. This handle uses the default options, which leave read access
                    // off.
                    m_hMsgQueue = CreateMsgQueue("PowerEventWaitQueue", msgOptions);
                }
                catch (MissingMethodException) // really old device
                {
                    // Reached when the native entry point is missing. Off then signals the event
                    // and releases the power hold; the thread was never started.
                    Off();
                    return;
                }

                m_threadPower.Start();
                // The returned handle is kept so that the thread can pass it to
                // StopPowerNotifications when it exits.
                m_hPowerNotification = RequestPowerNotifications(m_hMsgQueue, PowerEventType.PBT_TRANSITION | PowerEventType.PBT_POWERSTATUSCHANGE);
            }
        }

        /// <summary>
        /// Any exception from the native calls is swallowed, so Off does not throw. The handle
        /// fields keep their values afterwards, and a later On overwrites them.
        /// </summary>
        public void Off()
        {
            try
            {
                if (m_hStopEvent != IntPtr.Zero)
                {
                    // Signaled first so the thread leaves its loop. The thread, not Off, closes
                    // this event.
                    EventModify(m_hStopEvent, EVENT_SET);
                }
                if (m_hMsgQueue != IntPtr.Zero)
                {
                    CloseHandle(m_hMsgQueue);
                }
                if (m_hGPSPowerReq != IntPtr.Zero)
                {
                    PowerMgr.ReleasePowerRequirement(m_hGPSPowerReq);
                }
            }
            catch
            {
            }
        }

        private void WaitThreadProc()
        {
            // Enters unattended mode (data 1) at thread start. The matching call with data 0
            // runs after the loop ends.
            PowerPolicyNotify((int)PPN_Message.PPN_UNATTENDEDMODE, 1);
            // A second handle to the same named queue, this one with read access. The thread reads
            // notifications through it.
            MSGQUEUEOPTIONS msgOptions = new MSGQUEUEOPTIONS();
            msgOptions.bReadAccess = 1;
            IntPtr hMsgQueue = CreateMsgQueue("PowerEventWaitQueue", msgOptions);
            // The array order fixes the wait result: 0 is the stop event and 1 is a queue message.
            // When both are signaled the lower index is returned, so stopping takes precedence
            // over pending messages.
            IntPtr[] Handles = new IntPtr[2];
            Handles[0] = m_hStopEvent;
            Handles[1] = hMsgQueue;
            bool bRunning = true;
            int result;
            while (bRunning)
            {
                // Waits on either handle with a 100 ms timeout, so the loop wakes about ten times
                // a second even when idle. A result of -1 is a failed wait and falls through to
                // the next pass.
                result = WaitForMultipleObjects(2, Handles, false, 100);
                if (result != -1)
                {

                    switch (result)
                    {
                        case WAIT_OBJECT_0:
                            bRunning = false;
                            break;
                        case WAIT_OBJECT_0 + 1:
                            // A fresh 1024-byte buffer for each message, so bytes from an earlier
                            // message never remain.
                            POWER_BROADCAST pb = new POWER_BROADCAST(1024);
                            int dwBytes, dwFlags;
                            // Timeout 0 means the read does not block, since the wait already
                            // reported a message. A failed read drops the message.
                            if (ReadMsgQueue(hMsgQueue, pb.Data, pb.Data.Length, out dwBytes, 0, out dwFlags))
                            {
                                if ((pb.Message & PowerEventType.PBT_TRANSITION) == PowerEventType.PBT_TRANSITION)
                                {
                                    // The name bytes are decoded as UTF-16, two bytes per
                                    // character; for example, 24 bytes give 12 characters.
                                    string data = System.Text.Encoding.Unicode.GetString(pb.SystemPowerState, 0, pb.SystemPowerState.Length);
                                    if (data.StartsWith("unattended")) // resume
                                    {
                                        SystemIdleTimerReset();// delay system go into suspend mode;
                                    }
                                }
                            }
                            break;
                        case WAIT_TIMEOUT:
                            {

                                break;
                            }
                    }
                }
                // Written after every wait, timeouts and failed waits included.
                Debug.WriteLine("PowerMgr run ...");
            }

            PowerPolicyNotify((int)PPN_Message.PPN_UNATTENDEDMODE, 0);


            // Teardown runs only after the stop event. Notifications end first, then the thread
            // closes its read handle and the stop event it shares with Off.
            StopPowerNotifications(m_hPowerNotification);
            CloseHandle(hMsgQueue);
            CloseHandle(m_hStopEvent);
        }
    }



    /// <summary>
    /// Sequential layout makes the fields marshal in declared order as the native options
    /// structure. Being a class, it is passed to the native call by reference.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    class MSGQUEUEOPTIONS
    {
        // Size of all the members of the structure that may be specified to
        // CreateMsgQueue or OpenMsgQueue, in bytes.  This must be set to the
        // size of a MSGQUEUEOPTIONS structure before that function may be called.
        public int dwSize;
        // Flags that apply to this queue
        public int dwFlags;
        // The maximum number of messages that may exist in this message queue at
        // the same time.
        public int dwMaxMessages;
        // The maximum size, in bytes, of a single message in this message queue
        public int cbMaxMessage;
        // TRUE if read access to the queue is desired, when calling CreateMsgQueue
        public int bReadAccess;

        /// <summary>
        /// dwSize comes from Marshal.SizeOf: five int fields make 20 bytes. The defaults allow up
        /// to 20 messages of 100 bytes each, with read access off. A reader must set bReadAccess to
        /// 1 before the create call, as WaitThreadProc does.
        /// </summary>
        public MSGQUEUEOPTIONS()
        {
            dwSize = Marshal.SizeOf(typeof(MSGQUEUEOPTIONS));
            dwFlags = 0;
            dwMaxMessages = 20;
            cbMaxMessage = 100;
            bReadAccess = 0;
        }
    }
    /// <summary>
    /// Typed view over a raw byte buffer holding one power notification. BitConverter reads each
    /// field in the platform byte order: Message at offset 0, Flags at 4, Length at 8, and the
    /// state name from 12 on.
    /// </summary>
    class POWER_BROADCAST
    {
        private byte[] m_data;
        public POWER_BROADCAST(int size)
        {
            m_data = new byte[size];
        }
        /// <summary>
        /// Returns the buffer itself, not a copy, so ReadMsgQueue fills it in place.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return m_data;
            }
        }
        public PowerEventType Message
        {
            get
            {
                return (PowerEventType)BitConverter.ToInt32(m_data, 0);
            }
        }
        public PowerState Flags
        {
            get
            {
                return (PowerState)BitConverter.ToInt32(m_data, 4);
            }
        }
        public int Length
        {
            get
            {
                return BitConverter.ToInt32(m_data, 8);
            }
        }
        /// <summary>
        /// Allocates a new array on each call and copies Length bytes from offset 12; for example,
        /// Length 20 copies bytes 12 to 31. Length must lie between 0 and Data.Length minus 12, or
        /// the allocation or copy throws.
        /// </summary>
        public byte[] SystemPowerState
        {
            get
            {
                byte[] retval = new byte[Length];
                Buffer.BlockCopy(m_data, 12, retval, 0, Length);
                return retval;
            }
        }
    }
}

// Stand-in for SharedMemoryLib of the phone's .NET platform: a named event that every process of
// the program shares. Mono keeps EventWaitHandle names inside one process, so here the name is a
// file in the temp folder. The process that created the event holds a lock on its first byte,
// which ends with that process, killed or not; the second byte is the event's state, which
// WaitOne polls. Program sets the event only in the process that created it; opening a name that a
// running process holds sets it here, in place of the phone's launcher (Startup.exe, not here), so
// a second start wakes the first one and ends.
using System;
using System.IO;
using System.Threading;

namespace SharedMemoryLib
{
    public class EventWaitHandle
    {
        private FileStream m_file;
        private bool m_bAutoReset;

        public EventWaitHandle(bool initialState, EventResetMode mode, string name, out bool createdNew)
        {
            m_bAutoReset = mode == EventResetMode.AutoReset;
            m_file = new FileStream(Path.Combine(Path.GetTempPath(), name), FileMode.OpenOrCreate,
                FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            try
            {
                m_file.Lock(0, 1);
                createdNew = true;
                Write(initialState);
            }
            catch (IOException)
            {
                createdNew = false;
                Set();
            }
        }

        public bool Set()
        {
            return Write(true);
        }

        public bool Reset()
        {
            return Write(false);
        }

        public bool WaitOne(int millisecondsTimeout, bool exitContext)
        {
            DateTime end = DateTime.Now.AddMilliseconds(millisecondsTimeout);
            while (true)
            {
                m_file.Position = 1;
                if (m_file.ReadByte() == 1)
                {
                    if (m_bAutoReset)
                    {
                        Reset();
                    }
                    return true;
                }
                if (DateTime.Now >= end)
                {
                    return false;
                }
                Thread.Sleep(10);
            }
        }

        public void Close()
        {
            m_file.Close();
        }

        private bool Write(bool state)
        {
            m_file.Position = 1;
            m_file.WriteByte(state ? (byte)1 : (byte)0);
            m_file.Flush();
            return true;
        }
    }
}

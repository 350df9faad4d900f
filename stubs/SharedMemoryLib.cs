// Stand-in for SharedMemoryLib of the phone's .NET platform, which lacks a named
// EventWaitHandle: the desktop framework's own has the same shape.
namespace SharedMemoryLib
{
    public class EventWaitHandle : System.Threading.EventWaitHandle
    {
        public EventWaitHandle(bool initialState, EventResetMode mode, string name, out bool createdNew)
            : base(initialState, (System.Threading.EventResetMode)mode, name, out createdNew)
        {
        }
    }
}

/*
 * Declares a delegate with no parameters and no return value, for passing methods as callbacks.
 */
namespace GPSTracer {
    public delegate void MethodInvoker();
}

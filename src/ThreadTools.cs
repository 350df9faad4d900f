/*
 * Starts a delegate on a new background thread, which does not keep the process alive.
 */
using System.Threading;

namespace GPSTracer
{
	/// <summary>
	/// ThreadTools 的摘要说明。
	/// </summary>
	internal class ThreadTools
	{
		public ThreadTools()
		{
		}

		public static Thread BackgroundRun(ThreadStart start)
		{
			Thread thread = new Thread(start);
			thread.IsBackground = true;
			thread.Start();

			return thread;
		}
	}
}

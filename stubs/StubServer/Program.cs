// Stand-in for the company's server: starts it from the command line.
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace StubServer
{
    static class Program
    {
        // args[0] = prefix; STUB_DATA = data folder; STUB_STORE = store file.
        static void Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8731/";
            string dataDir = Environment.GetEnvironmentVariable("STUB_DATA");
            if (string.IsNullOrEmpty(dataDir))
                dataDir = FindDataDir();
            string storeFile = Environment.GetEnvironmentVariable("STUB_STORE");
            if (string.IsNullOrEmpty(storeFile))
                storeFile = Path.Combine(dataDir, "store.xml");

            Server server = new Server(dataDir, storeFile);
            server.Start(prefix);
            Console.WriteLine("StubServer listening on {0}, data {1}, store {2}", prefix, Path.GetFullPath(dataDir), Path.GetFullPath(storeFile));
            new ManualResetEvent(false).WaitOne();
        }

        // The data folder beside the StubServer project, searched upwards from the exe.
        static string FindDataDir()
        {
            string exeDir = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            for (string dir = exeDir; dir != null; dir = Path.GetDirectoryName(dir))
            {
                if (File.Exists(Path.Combine(Path.Combine(dir, "data"), "server.xml")))
                    return Path.Combine(dir, "data");
            }
            return Path.Combine(exeDir, "data");
        }
    }
}

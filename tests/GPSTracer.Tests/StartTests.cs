using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GPSTracer.WebService;
using Xunit;

namespace GPSTracer.Tests
{
    [Collection("program")]
    public class StartTests
    {
        /// <summary>
        /// Database.Load as the program runs it at start; the lists it appends to (kept results
        /// and tasks) stay as they were.
        /// </summary>
        internal static void Load()
        {
            // Copied because Load appends to these lists and does not replace them.
            List<ReportStatus> reports = new List<ReportStatus>(ReportMgr.Instance.m_lstReports);
            List<TaskInfo> tasks = new List<TaskInfo>(TaskMgr.Instance.Tasks);
            Database.Instance.Load();
            ReportMgr.Instance.m_lstReports.Clear();
            ReportMgr.Instance.m_lstReports.AddRange(reports);
            TaskMgr.Instance.Tasks.Clear();
            TaskMgr.Instance.Tasks.AddRange(tasks);
        }

        private static List<string> Tables(string dat)
        {
            List<string> tables = new List<string>();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + dat))
                using (SQLiteCommand command = conn.CreateCommand())
                {
                    conn.Open();
                    // Sorted by name to compare with the sorted expected list.
                    command.CommandText = "select name from sqlite_master where type='table' order by name";
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            tables.Add(reader.GetString(0));
                        }
                    }
                }
            }
            catch (SQLiteException)
            {
            }
            return tables;
        }

        [Fact]
        public void StartingInAnEmptyFolderCreatesTheDatabaseAndKeepsRunning()
        {
            string dir = Path.Combine(Path.GetTempPath(), "gpstracer-start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(typeof(Database).Assembly.Location)))
            {
                // Left out so the program starts without a database.
                if (Path.GetFileName(file) != "GPSTracer.dat")
                {
                    File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
                }
            }
            string dat = Path.Combine(dir, "GPSTracer.dat");
            string[] expected = { "CellInfo", "Clock", "Custom", "PicType", "Settings", "Visit" };
            ProcessStartInfo start = new ProcessStartInfo("mono", "GPSTracer.exe");
            start.WorkingDirectory = dir;
            start.UseShellExecute = false;
            // Mono's path mapping, all, makes file names case-insensitive.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Its own temp folder, so that a program the tester runs does not make this a second start.
            start.EnvironmentVariables["TMPDIR"] = dir;
            using (Process process = Process.Start(start))
            {
                try
                {
                    DateTime end = DateTime.Now.AddSeconds(20);
                    // Polls for up to 20 s until all six tables exist.
                    while (DateTime.Now < end && !(File.Exists(dat) && Tables(dat).Count == expected.Length))
                    {
                        Thread.Sleep(200);
                    }
                    // It then waits in the registration window.
                    Thread.Sleep(1000);
                    Assert.False(process.HasExited);
                }
                finally
                {
                    // Killed in finally so the process never outlives the test.
                    process.Kill();
                    process.WaitForExit();
                }
            }
            Assert.Equal(expected, Tables(dat).ToArray());
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ReopeningTheDatabaseLoadsTheSavedRegistrationAndSettings()
        {
            RegInfo ri = ServerFixture.Register();
            GPSMgr gps = GPSMgr.Instance;
            GPSMode mode = gps.Mode;
            int maxWait = gps.MaxWait, preWait = gps.PreWait, interval = TaskMgr.Instance.RefreshInterval;
            bool useGps = gps.UseGPS;
            try
            {
                gps.Mode = GPSMode.KeepOpen;
                gps.MaxWait = 12;
                gps.PreWait = 7;
                gps.UseGPS = false;
                TaskMgr.Instance.RefreshInterval = 17;
                // Saved values, then different ones in memory, so the assertion proves they were
                // loaded.
                Assert.True(Database.Instance.SaveGPS());
                Assert.True(Database.Instance.SaveTaskSetup());
                gps.Mode = GPSMode.OpenClose;
                gps.MaxWait = 5;
                gps.PreWait = 3;
                gps.UseGPS = true;
                TaskMgr.Instance.RefreshInterval = 30;
                // Cleared so the registration must come from the reopened database.
                Database.Instance.RegInfo = null;

                Database.Instance.Close();
                Database.Instance.Open();
                Load();
                Assert.Equal(ri.UserName, Database.Instance.RegInfo.UserName);
                Assert.Equal("KeepOpen 12 7 False 17", gps.Mode + " " + gps.MaxWait + " " + gps.PreWait + " " + gps.UseGPS + " " + TaskMgr.Instance.RefreshInterval);
            }
            finally
            {
                gps.Mode = mode;
                gps.MaxWait = maxWait;
                gps.PreWait = preWait;
                gps.UseGPS = useGps;
                TaskMgr.Instance.RefreshInterval = interval;
                Database.Instance.SaveGPS();
                Database.Instance.SaveTaskSetup();
            }
        }
    }
}

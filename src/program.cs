/*
 * Runs one resident process that owns the database, a one-minute timer and a loop that shows the
 * main form on request. A named auto-reset event decides which process is first; only that process
 * does this work, and it shows FormMain each time the event is signalled. The timer tick drives
 * reporting, the GPS idle check and data refreshes. On exit the timer is stopped and the database,
 * GPS and power are shut down.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Threading;
using OpenNETCF.WindowsCE;
using OpenNETCF;
using System.Diagnostics;

namespace GPSTracer {
    static class Program {
        /// <summary>
        /// Public so other code can end the main loop, which checks it about every 100 ms.
        /// </summary>
        public static bool m_bQuit = false;

        private static FormMain m_frmMain = null;
        private static SharedMemoryLib.EventWaitHandle m_eventStartup;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main() {
            try {
                bool isFirst;

                m_eventStartup =
                    new SharedMemoryLib.EventWaitHandle(
                        false,
                        SharedMemoryLib.EventResetMode.AutoReset,
                        "_GPSTracer_Event_Startup_",
                        out isFirst);

                // Only the process that created the named event goes on; any later one just closes
                // its handle. Setting the event here makes the loop show the form on its first
                // pass.
                if (isFirst) {
                    m_eventStartup.Set();

                    LargeIntervalTimer lit = null;

                    try {
                        //タイマー開始
                        lit = new LargeIntervalTimer();
                        lit.Tick += new EventHandler(m_lit_Tick);
                        lit.Interval = new TimeSpan(0, 0, 1, 0); // OneMinute
                        lit.OneShot = false;
                        lit.Enabled = true;

                        Database.Instance.Open();

                        String appDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        String dataFilePath = Path.Combine(appDir, "GPSTracer.dat");

                        bool bNeedSaveRegInfo = false;
                        if (File.Exists(dataFilePath)) {
                            //GPSTracer.datがある場合
                            bNeedSaveRegInfo = Database.Instance.LoadRegInfo();

                            //GPSTracer.datとstartup.exeの作成日を比較する
                            //startup.exeの方が新しい場合は、GPSTracer.datを消去する。
                            DateTime fileDate = File.GetCreationTime(dataFilePath);

                            String startupFilePath = Path.Combine(appDir, "Startup.exe");
                            DateTime exeDate = File.GetCreationTime(startupFilePath);

                            if (fileDate < exeDate) {
                                //消すときは、データベースを強制閉鎖
                                dataFilePath = Path.Combine(appDir, "GPSTracer.dat");
                                Database.Instance.Close();
                                File.Delete(dataFilePath);
                            }
                        }

                        // When LoadRegInfo returned true, reopens the database and saves the
                        // registration info; this also happens after the data file was deleted.
                        if (bNeedSaveRegInfo) {
                            Database.Instance.Open();
                            Database.Instance.SaveRegInfo();
                        }

                        Database.Instance.Load();

                        DateTime dtLast = DateTime.Now;
                        // Each pass pumps messages and waits up to 100 ms; while FormMain is open
                        // modally, the loop does not continue.
                        while (!m_bQuit) {
                            Application.DoEvents();

                            if (m_eventStartup.WaitOne(100, false)) {
                                m_eventStartup.Reset();

                                // Errors from the form are swallowed so the loop keeps running;
                                // the Reset after ShowDialog clears signals that came in while the
                                // form was open.
                                try {
                                    m_frmMain = new FormMain();
                                    m_frmMain.ShowDialog();
                                    m_eventStartup.Reset();
                                    GC.Collect();
                                } catch {
                                } finally {
                                    m_frmMain = null;
                                }
                            }
                        }

                    } catch (Exception ex) {
                        MessageBox.Show(ex.Message);
                    } finally {
                        if (lit != null) {
                            lit.Enabled = false;
                        }

                        // Runs on a normal quit and after an error message alike.
                        Database.Instance.Close();
                        GPSMgr.Instance.Close();
                        PowerMgr.Instance.Off();
                    }
                }

            } catch {
            } finally {
                m_eventStartup.Close();
            }
        }

        /// <summary>
        /// Runs once a minute: reports first, then the GPS idle check, then each manager's refresh
        /// counter.
        /// </summary>
        static void m_lit_Tick(object sender, EventArgs e) {
            Application.DoEvents();

            ReportMgr.Instance.AutoReport();
            ClockMgr.Instance.AutoReport();

            GPSMgr.Instance.Check();

            TaskMgr.Instance.AutoRefresh();
            CustomMgr.Instance.AutoRefresh();
            VisitMgr.Instance.AutoRefresh();
            ClockMgr.Instance.AutoRefresh();
        }

        //Taskbarアイコンクリック時にStartup.exeを起動する
        public static void ShowForm() {
            // Wakes power before starting Startup.exe from the application folder; if the start
            // fails, the error is only written to the console.
            PowerMgr.Instance.Wakeup();

            String fileName = Assembly.GetExecutingAssembly().Location;
            fileName = Path.GetDirectoryName(fileName);
            fileName = Path.Combine(fileName, @"Startup.exe");

            Process process = new Process();

            try {
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.FileName = fileName;
                process.Start();
            } catch (Exception ex) {
                Console.WriteLine(ex.Message);
            } finally {
                process.Dispose();
            }
        }
    }
}

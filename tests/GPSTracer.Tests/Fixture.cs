extern alias stub;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GPSTracer.WebService;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GPSTracer.Tests
{
    /// <summary>
    /// One stand-in server for all tests (port 8741, as the tests' App.config says), on a copy
    /// of stubs/data, and the program's own database beside GPSTracer.exe, made anew.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public static stub::StubServer.Server Server;
        public static string DataDir;
        static int s_iUser = 0;

        public ServerFixture()
        {
            if (Server != null)
            {
                return;
            }
            string root = Path.GetDirectoryName(typeof(ServerFixture).Assembly.Location);
            while (!Directory.Exists(Path.Combine(root, "stubs")))
            {
                root = Path.GetDirectoryName(root);
            }
            string temp = Path.Combine(Path.GetTempPath(), "gpstracer-tests-" + Guid.NewGuid().ToString("N"));
            DataDir = Path.Combine(temp, "data");
            foreach (string dir in new string[] { "data", "update" })
            {
                Directory.CreateDirectory(Path.Combine(temp, dir));
                foreach (string file in Directory.GetFiles(Path.Combine(root, "stubs", dir)))
                {
                    if (!file.EndsWith("store.xml"))
                    {
                        File.Copy(file, Path.Combine(temp, dir, Path.GetFileName(file)));
                    }
                }
            }
            Server = new stub::StubServer.Server(DataDir, Path.Combine(DataDir, "store.xml"));
            Server.Start("http://127.0.0.1:8741/");

            string dat = Path.Combine(Path.GetDirectoryName(typeof(Database).Assembly.Location), "GPSTracer.dat");
            File.Delete(dat);
            Database.Instance.Open();
            Database.Instance.Load();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Registers a new phone on the server and saves it locally, as FormRegister does.
        /// </summary>
        public static RegInfo Register()
        {
            RegInfo ri = new RegInfo();
            ri.CompanyId = 1;
            ri.RealName = "测试员";
            ri.UserName = NewMobile();
            ri.Password = "123456";
            string msg;
            Assert.True(new GPSCheck().Register(ri, out msg), msg);
            Database.Instance.RegInfo = ri;
            Assert.True(Database.Instance.SaveRegInfo());
            return ri;
        }

        /// <summary>
        /// Runs action while the server answers no calls, as when the network is down.
        /// </summary>
        public static void Offline(Action action)
        {
            Server.Stop();
            try
            {
                action();
            }
            finally
            {
                Server.Start("http://127.0.0.1:8741/");
            }
        }

        public static string NewMobile()
        {
            return "139" + (10000000 + Interlocked.Increment(ref s_iUser) * 7919).ToString("D8");
        }

        /// <summary>
        /// Reads what the server keeps, under its lock.
        /// </summary>
        public static T Stored<T>(Func<stub::StubServer.Store, T> read)
        {
            lock (Server.Store)
            {
                return read(Server.Store);
            }
        }
    }

    [CollectionDefinition("program")]
    public class ProgramCollection : ICollectionFixture<ServerFixture>
    {
    }

    /// <summary>
    /// Drives the program's forms on the test's thread: pumps its messages, answers the message
    /// boxes it shows (in turn, from Answers; OK when none is left) and hands every other new
    /// window to OnForm.
    /// </summary>
    public class Ui : IDisposable
    {
        public List<string> Messages = new List<string>();
        public Queue<DialogResult> Answers = new Queue<DialogResult>();
        public Action<Form> OnForm;
        private List<Form> m_seen = new List<Form>();
        private System.Windows.Forms.Timer m_timer = new System.Windows.Forms.Timer();
        private System.Threading.Timer m_watchdog;
        private bool m_bTimedOut;

        public Ui(params DialogResult[] answers)
        {
            foreach (DialogResult answer in answers)
            {
                Answers.Enqueue(answer);
            }
            foreach (Form form in Application.OpenForms)
            {
                m_seen.Add(form);
            }
            m_timer.Interval = 50;
            m_timer.Tick += new EventHandler(Tick);
            m_timer.Enabled = true;
            // A test whose dialog never closes would hang the run: after 30 s every window is
            // closed and the test fails.
            m_watchdog = new System.Threading.Timer(delegate
            {
                m_bTimedOut = true;
                foreach (Form form in new List<Form>(EnumerateForms()))
                {
                    form.BeginInvoke(new MethodInvoker(form.Dispose));
                }
            }, null, 30000, Timeout.Infinite);
        }

        private void Tick(object sender, EventArgs e)
        {
            foreach (Form form in new List<Form>(EnumerateForms()))
            {
                if (m_seen.Contains(form) || !form.Visible)
                {
                    continue;
                }
                m_seen.Add(form);
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    Messages.Add((string)text.GetValue(form));
                    form.DialogResult = Answers.Count > 0 ? Answers.Dequeue() : DialogResult.OK;
                }
                else if (OnForm != null)
                {
                    // Run after this tick: a dialog the handler opens needs the timer's answers.
                    Form shown = form;
                    form.BeginInvoke(new MethodInvoker(delegate { OnForm(shown); }));
                }
            }
        }

        private static IEnumerable<Form> EnumerateForms()
        {
            foreach (Form form in Application.OpenForms)
            {
                yield return form;
            }
        }

        /// <summary>
        /// Pumps messages until done() holds; fails after ten seconds.
        /// </summary>
        public void Until(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out; messages: " + string.Join(" | ", Messages.ToArray()));
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            m_watchdog.Dispose();
            m_timer.Enabled = false;
            m_timer.Dispose();
            // Dialogs the program closed but never disposed are disposed now: a finalizer that
            // runs at exit, when the fonts are gone, may not be reached by the collection below.
            foreach (Form form in m_seen)
            {
                if (!form.Visible)
                {
                    form.Dispose();
                }
            }
            // Forms the program leaves undisposed are finalized now, while the fonts they use
            // still exist; at exit they would fail.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.False(m_bTimedOut, "timed out; messages: " + string.Join(" | ", Messages.ToArray()));
        }

        public static T Get<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        public static void Click(object owner, string button)
        {
            Get<Button>(owner, button).PerformClick();
        }

        public static void Call(object owner, string method, params object[] args)
        {
            owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(owner, args);
        }
    }
}

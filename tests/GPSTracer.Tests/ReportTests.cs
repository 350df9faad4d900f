using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GPSTracer.WebService;
using Xunit;

namespace GPSTracer.Tests
{
    [Collection("program")]
    public class ReportTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test and disposes it afterwards, so these
        /// snapshots undo each test's changes to the shared managers.
        /// </summary>
        private readonly bool m_bEnabled = ReportMgr.Instance.Enabled;
        private readonly int m_iRetry = ReportMgr.Instance.Retry;
        private readonly int m_iDelay = ReportMgr.Instance.Delay;
        private readonly List<AutoTimer> m_lstTimers = new List<AutoTimer>(ReportMgr.Instance.Timers);
        private readonly List<ReportStatus> m_lstReports = new List<ReportStatus>(ReportMgr.Instance.m_lstReports);
        private readonly bool m_bUseGPS = GPSMgr.Instance.UseGPS;

        public void Dispose()
        {
            // Null deletes the variables, so a GPS fix or cell does not leak into the next test.
            Environment.SetEnvironmentVariable("GPSTRACER_GPS", null);
            Environment.SetEnvironmentVariable("GPSTRACER_CELL", null);
            GPSMgr.Instance.Close();
            GPSMgr.Instance.UseGPS = m_bUseGPS;
            ReportMgr mgr = ReportMgr.Instance;
            mgr.Enabled = m_bEnabled;
            mgr.Retry = m_iRetry;
            mgr.Delay = m_iDelay;
            mgr.Timers.Clear();
            mgr.Timers.AddRange(m_lstTimers);
            mgr.m_lstReports.Clear();
            mgr.m_lstReports.AddRange(m_lstReports);
            // Saved too, because later tests reload the stored setup and stored results.
            Database.Instance.SaveReportSetup();
            Database.Instance.SaveReport();
        }

        /// <summary>
        /// The reports the server keeps for the user, as "cell latitude,longitude".
        /// </summary>
        private static string[] Reports(RegInfo ri)
        {
            // Invariant keeps the decimal point whatever the culture. An empty cell gives "
            // 30.5,114.25", with a leading space.
            return ServerFixture.Stored(s => s.Reports.Where(r => r.UserName == ri.UserName)
                .Select(r => FormattableString.Invariant($"{r.Cell} {r.B},{r.L}")).ToArray());
        }

        private static ReportStatus ReportNow(Ui ui)
        {
            ReportStatus result = null;
            EventHandler handler = (sender, e) => result = (ReportStatus)sender;
            ReportMgr.Instance.OnReported += handler;
            try
            {
                ReportMgr.Instance.Report();
                ui.Until(() => result != null);
            }
            finally
            {
                // Unsubscribed in finally because ReportMgr.Instance is shared.
                ReportMgr.Instance.OnReported -= handler;
            }
            return result;
        }

        private static void AddTime(FormCfgReport form, string time, params int[] daysOff)
        {
            for (int day = 0; day < 7; day++)
            {
                // checkBox0 to checkBox6 follow DayOfWeek, with 0 as Sunday. Days 0 and 6 off
                // leave the weekdays, saved as 一,二,三,四,五.
                Ui.Get<CheckBox>(form, "checkBox" + day).Checked = !daysOff.Contains(day);
            }
            // Only the time of day matters. Today just makes it a full DateTime.
            Ui.Get<DateTimePicker>(form, "dateTimePicker").Value = DateTime.Today.Add(TimeSpan.Parse(time));
            Ui.Click(form, "buttonAdd");
        }

        [Fact]
        public void ReportingNowSendsTheGpsFixAndListsTheResult()
        {
            RegInfo ri = ServerFixture.Register();
            Environment.SetEnvironmentVariable("GPSTRACER_GPS", "30.5,114.25,6");
            GPSMgr.Instance.UseGPS = true;
            using (Ui ui = new Ui())
            using (FormReport form = new FormReport())
            {
                form.Show();
                Button button = Ui.Get<Button>(form, "buttonReport");
                ListView list = Ui.Get<ListView>(form, "listViewReports");
                int count = list.Items.Count;
                button.PerformClick();
                // The button comes back enabled when the report has finished.
                ui.Until(() => button.Enabled);
                // At most 20 results are listed, so a full list stays at 20.
                Assert.Equal(Math.Min(count + 1, 20), list.Items.Count);
                // G. marks a GPS fix; the theory below shows J. when the cell was used.
                Assert.Equal("G.考勤成功！", list.Items[0].SubItems[1].Text);
                form.Close();
            }
            Assert.Equal(new[] { " 30.5,114.25" }, Reports(ri));
        }

        /// <summary>
        /// A cell given as "460,0,1234,5678" is stored as "460.0.1234.5678". An unknown cell still
        /// succeeds with 0,0. A missing cell, or one with three parts, fails and stores nothing.
        /// </summary>
        [Theory]
        [InlineData(true, null, "460,0,1234,5678", "J.考勤成功！", "460.0.1234.5678 30.5928,114.3055")]
        [InlineData(false, "31,121,5", "460,0,1234,5678", "J.考勤成功！", "460.0.1234.5678 30.5928,114.3055")]
        [InlineData(true, null, "460,0,9999,9999", "J.考勤成功！", "460.0.9999.9999 0,0")]
        [InlineData(true, null, null, "考勤失败！", null)]
        [InlineData(true, null, "460,0,1234", "考勤失败！", null)]
        public void WithoutAGpsFixTheCellIsReportedElseTheReportFails(bool useGps, string gps, string cell, string status, string stored)
        {
            RegInfo ri = ServerFixture.Register();
            GPSMgr.Instance.UseGPS = useGps;
            Environment.SetEnvironmentVariable("GPSTRACER_GPS", gps);
            Environment.SetEnvironmentVariable("GPSTRACER_CELL", cell);
            using (Ui ui = new Ui())
            {
                Assert.Equal(status, ReportNow(ui).Status);
            }
            Assert.Equal(stored == null ? new string[0] : new[] { stored }, Reports(ri));
        }

        [Fact]
        public void ALookedUpCellIsCachedAndUsedWhenTheServiceNoLongerKnowsIt()
        {
            RegInfo ri = ServerFixture.Register();
            string cells = Path.Combine(ServerFixture.DataDir, "cells.txt");
            string original = File.ReadAllText(cells);
            Environment.SetEnvironmentVariable("GPSTRACER_CELL", "460,0,4242,4243");
            try
            {
                // The leading newline starts a new line even if the file lacks a trailing one.
                File.AppendAllText(cells, "\n460.0.4242.4243 31.25 121.5\n");
                // The cell must not be cached before the first report.
                Assert.Null(Database.Instance.ReadCell("460.0.4242.4243"));
                using (Ui ui = new Ui())
                {
                    ReportNow(ui);
                    GPSLocation cached = Database.Instance.ReadCell("460.0.4242.4243");
                    Assert.Equal(new[] { 31.25, 121.5 }, new[] { cached.B, cached.L });
                    // Once the service no longer knows the cell, only the cache can supply
                    // 31.25,121.5.
                    File.WriteAllText(cells, original);
                    Assert.Equal("J.考勤成功！", ReportNow(ui).Status);
                }
                Assert.Equal(new[] { "460.0.4242.4243 31.25,121.5", "460.0.4242.4243 31.25,121.5" }, Reports(ri));
            }
            finally
            {
                // Restored in finally as well, so a failed assertion leaves the file as it was.
                File.WriteAllText(cells, original);
            }
        }

        [Fact]
        public void OnlyTheLast20ResultsAreKeptAndListedNewestFirst()
        {
            // No GPS fix or cell is set, so the new report fails.
            ServerFixture.Register();
            ReportMgr.Instance.m_lstReports.Clear();
            for (int i = 0; i < 20; i++)
            {
                ReportMgr.Instance.m_lstReports.Add(new ReportStatus { Time = "old" + i, Status = "J.考勤成功！" });
            }
            using (Ui ui = new Ui())
            using (FormReport form = new FormReport())
            {
                form.Show();
                Button button = Ui.Get<Button>(form, "buttonReport");
                ListView list = Ui.Get<ListView>(form, "listViewReports");
                button.PerformClick();
                ui.Until(() => button.Enabled);
                Assert.Equal(20, list.Items.Count);
                Assert.Equal("考勤失败！", list.Items[0].SubItems[1].Text);
                // 20 old results plus the new one make 21, so old0 is dropped. Newest first leaves
                // old1 last, at index 19.
                Assert.Equal("old1", list.Items[19].Text);
                form.Close();
            }
        }

        [Fact]
        public void SendTimesEditedInTheSettingsAreSavedAndLoadedAgain()
        {
            ServerFixture.Register();
            ReportMgr mgr = ReportMgr.Instance;
            mgr.Enabled = false;
            mgr.Timers.Clear();
            using (Ui ui = new Ui())
            using (FormCfgReport form = new FormCfgReport())
            {
                form.Show();
                ListView list = Ui.Get<ListView>(form, "listViewReports");
                Ui.Get<CheckBox>(form, "checkBoxAutoReport").Checked = true;
                // Index 3 is saved as Retry 3 and index 2 as Delay 2, as the assertion after the
                // reload shows.
                Ui.Get<ComboBox>(form, "comboBoxRetry").SelectedIndex = 3;
                Ui.Get<ComboBox>(form, "comboBoxDelay").SelectedIndex = 2;
                AddTime(form, "08:30", 0, 6);
                // The buttons act on the row just added, which the form selects.
                AddTime(form, "12:00");
                // Switches off the 12:00 row, which is saved with False first.
                Ui.Click(form, "buttonStartStop");
                AddTime(form, "18:00");
                Ui.Click(form, "buttonDelete");
                // Rows are numbered from 1 after the 18:00 row is deleted.
                Assert.Equal(new[] { "1 08:30", "2 12:00" }, list.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text).ToArray());
                form.Close();
            }
            // Cleared in memory so the asserted values can only come from Load.
            mgr.Enabled = false;
            mgr.Retry = 0;
            mgr.Delay = 0;
            mgr.Timers.Clear();
            StartTests.Load();
            Assert.Equal("True 3 2", mgr.Enabled + " " + mgr.Retry + " " + mgr.Delay);
            // Format: enabled, then the seven days from Sunday, then the time, then the day names.
            Assert.Equal(new[] { "True|False|True|True|True|True|True|False|08:30|一,二,三,四,五", "False|True|True|True|True|True|True|True|12:00|日,一,二,三,四,五,六" },
                mgr.Timers.Select(t => t.ToString()).ToArray());
        }

        [Theory]
        [InlineData(true, true, true, false, true, 15)]
        [InlineData(true, true, false, false, false, 15)]
        [InlineData(false, true, true, false, false, 15)]
        [InlineData(true, false, true, false, false, 15)]
        [InlineData(true, true, true, true, false, 15)]
        [InlineData(true, true, true, false, false, 60)]
        public void ATimedReportIsSentAtItsTimeOnlyWhenSwitchedOnForToday(bool autoReport, bool timerOn, bool today, bool sentToday, bool sent, int ahead)
        {
            RegInfo ri = ServerFixture.Register();
            Environment.SetEnvironmentVariable("GPSTRACER_GPS", "30.5,114.25,6");
            AutoTimer timer = new AutoTimer();
            // 15 s ahead is within the minute AutoReport takes for now. 60 s ahead, early in a minute,
            // is the next minute, which begins more than 30 s later and is left to a later tick.
            while (ahead > 30 && DateTime.Now.Second >= 25)
            {
                Thread.Sleep(1000);
            }
            timer.Time = DateTime.Now.AddSeconds(ahead).ToString("HH:mm");
            for (int day = 0; day < 7; day++)
            {
                // Only today's flag follows today; every other day is on.
                timer.AutoDays[day] = day != (int)DateTime.Today.DayOfWeek || today;
            }
            timer.Enabled = timerOn;
            // Today means it has already been sent today.
            timer.Last = sentToday ? DateTime.Today : DateTime.MinValue;
            ReportMgr.Instance.Timers.Clear();
            ReportMgr.Instance.Timers.Add(timer);
            ReportMgr.Instance.Enabled = autoReport;
            using (Ui ui = new Ui())
            {
                ReportMgr.Instance.AutoReport();
                if (sent)
                {
                    ui.Until(() => Reports(ri).Length > 0);
                }
                else
                {
                    // With no send expected, a short wait gives a wrong send time to show up.
                    Thread.Sleep(500);
                }
            }
            Assert.Equal(sent ? new[] { " 30.5,114.25" } : new string[0], Reports(ri));
        }

        private static string SendTimed(Ui ui, AutoTimer timer)
        {
            // The time is taken before and after the report, so a minute that turns during the
            // report still matches.
            string before = DateTime.Now.AddMinutes(3).ToString("HH:mm");
            bool done = false;
            Reporter reporter = new Reporter();
            reporter.OnReported += (sender, e) => done = true;
            // AutoReport marks the timer as sent today before it reports.
            timer.Last = DateTime.Today;
            reporter.Report(timer);
            ui.Until(() => done);
            string after = DateTime.Now.AddMinutes(3).ToString("HH:mm");
            // A retry moves WorkTime to now plus 3 minutes and resets Last, so the timer runs
            // again today.
            bool retry = (timer.WorkTime == before || timer.WorkTime == after) && timer.Last == DateTime.MinValue;
            return timer.ErrorCount + " " + (retry ? "retry" : timer.WorkTime);
        }

        // Retry 2, Delay 1 (延时3分钟): failures move the time to now + 3 min until the third, which puts it back, as a success does.
        [Fact]
        public void AFailedTimedReportIsRetriedAfterTheDelayUntilTheRetriesAreUsed()
        {
            ServerFixture.Register();
            ReportMgr.Instance.Retry = 2;
            ReportMgr.Instance.Delay = 1;
            AutoTimer timer = new AutoTimer();
            timer.Time = "08:00";
            List<string> states = new List<string>();
            using (Ui ui = new Ui())
            {
                foreach (string gps in new[] { null, null, null, null, "30.5,114.25,6" })
                {
                    Environment.SetEnvironmentVariable("GPSTRACER_GPS", gps);
                    states.Add(SendTimed(ui, timer));
                }
            }
            // Two retries are allowed, so the third failure resets the count to 0 and the time to
            // 08:00. The fourth failure starts again at 1, and the success resets to 0.
            Assert.Equal(new[] { "1 retry", "2 retry", "0 08:00", "1 retry", "0 08:00" }, states.ToArray());
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using GPSTracer.WebService;
using Xunit;

namespace GPSTracer.Tests
{
    [Collection("program")]
    public class SettingsTests
    {
        [Fact]
        public void PersonalDataChangesThePasswordOnTheServerAndLocally()
        {
            RegInfo ri = ServerFixture.Register();
            using (Ui ui = new Ui())
            using (FormRegister form = new FormRegister())
            {
                ui.OnForm = f =>
                {
                    Ui.Get<TextBox>(form, "textBoxPassword").Text = "changed9";
                    Ui.Click(form, "buttonRegister");
                };
                form.ShowDialog();
                Assert.Equal(new[] { "修改成功！" }, ui.Messages.ToArray());
            }
            Assert.Equal("changed9", ServerFixture.Stored(s => s.Registrations.Single(r => r.UserName == ri.UserName).Password));
            // Cleared so the password can only come from storage.
            Database.Instance.RegInfo = null;
            Assert.True(Database.Instance.LoadRegInfo());
            Assert.Equal("changed9", Database.Instance.RegInfo.Password);
        }

        [Fact]
        public void TheRefreshIntervalIsSavedOnCloseAndSurvivesARestart()
        {
            ServerFixture.Register();
            int interval = TaskMgr.Instance.RefreshInterval;
            List<TaskInfo> tasks = new List<TaskInfo>(TaskMgr.Instance.Tasks);
            List<ReportStatus> reports = new List<ReportStatus>(ReportMgr.Instance.m_lstReports);
            try
            {
                FormCfgTask form = new FormCfgTask();
                form.Show();
                // Adding 15 makes the value differ from the current one. Closing the form saves
                // it.
                Ui.Get<NumericUpDown>(form, "numericUpDownInterval").Value = interval + 15;
                form.Close();
                // Set to 1 so the asserted value must come from Load.
                TaskMgr.Instance.RefreshInterval = 1;
                Database.Instance.Load();
                Assert.Equal(interval + 15, TaskMgr.Instance.RefreshInterval);
            }
            finally
            {
                // Load adds the saved tasks and reports to those already held.
                TaskMgr.Instance.Tasks.Clear();
                TaskMgr.Instance.Tasks.AddRange(tasks);
                ReportMgr.Instance.m_lstReports.Clear();
                ReportMgr.Instance.m_lstReports.AddRange(reports);
                TaskMgr.Instance.RefreshInterval = interval;
                // Saves the restored interval so later loads see it.
                Database.Instance.SaveTaskSetup();
            }
        }

        [Fact]
        public void InitialisingTheDatabaseEmptiesCustomersVisitsAndReminders()
        {
            ServerFixture.Register();
            Database.Instance.AddCustom(new CustomInfo { Id = 990001, RealName = "周九" });
            Database.Instance.AddVisit(new VisitInfo { Id = 990001, CustomId = 990001, Time = "2030-01-01 09:00:00" });
            Database.Instance.AddClock(new ClockInfo { Id = 990001, Time = "2030-01-01 08:00:00", Content = "x", UpdateTime = "2010-01-01 00:00:00" });
            // Shows the visit was stored, so its absence afterwards means the database was
            // initialised.
            Assert.NotNull(Database.Instance.GetVisit(990001));
            using (Ui ui = new Ui(DialogResult.Yes))
            using (FormCfgTask form = new FormCfgTask())
            {
                form.Show();
                Ui.Click(form, "buttonInitDatabase");
                Assert.Equal(new[] { "是否需要初始化数据库？", "初始化完毕！" }, ui.Messages.ToArray());
            }
            Assert.Null(Database.Instance.GetCustom(990001));
            Assert.Null(Database.Instance.GetVisit(990001));
            Assert.DoesNotContain(Database.Instance.GetClocks(), c => c.Id == 990001);
        }

        [Theory]
        [InlineData(0, "不需要更新！")]
        [InlineData(1, "存在新版本软件，是否更新？")]
        [InlineData(-1, "您的版本已经是最新，是否恢复旧版本？")]
        public void CheckingForUpdatesComparesTheServersDateWithTheInstalledOne(int days, string message)
        {
            string served = Path.Combine(ServerFixture.DataDir, "..", "update", "AutoUpdater.xml");
            string original = File.ReadAllText(served);
            // The installed file's date is shifted by days and served. For example, 1 day later
            // offers an update, and 1 day earlier offers the old version back.
            XDocument doc = XDocument.Load(Path.Combine(Path.GetDirectoryName(typeof(Database).Assembly.Location), "AutoUpdater.xml"));
            XAttribute date = doc.Descendants("UpdateTime").Single().Attribute("Date");
            date.Value = DateTime.Parse(date.Value).AddDays(days).ToString("yyyy-MM-dd HH:mm:ss");
            doc.Save(served);
            try
            {
                // Answered No: Yes would start the updater and end this process.
                using (Ui ui = new Ui(DialogResult.No))
                using (FormCfgTask form = new FormCfgTask())
                {
                    form.Show();
                    Ui.Click(form, "btnOnlineUpdate");
                    Assert.Equal(new[] { message }, ui.Messages.ToArray());
                }
            }
            finally
            {
                File.WriteAllText(served, original);
            }
        }
    }
}

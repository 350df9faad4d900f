using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GPSTracer.WebService;
using Xunit;

namespace GPSTracer.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, which these need because they share
    /// TaskMgr, GPSMgr and Database instances and Program.m_bQuit.
    /// </summary>
    [Collection("program")]
    public class MainTests
    {
        /// <summary>
        /// A customer the user has on the server, as the server keeps it (with its id).
        /// </summary>
        internal static CustomInfo ServerCustomer(RegInfo ri, string name)
        {
            // Single fails unless exactly one customer of this user has the name, so each name may
            // be used only once per registration.
            string msg;
            Assert.True(new GPSCheck().NewCustom(ri.UserName, new CustomInfo { RealName = name, Mobile = "13800000000" }, null, out msg), msg);
            return new GPSCheck().GetCustoms(ri.UserName, "2010-1-1").Single(c => c.RealName == name);
        }

        /// <summary>
        /// The refresh button is disabled while a refresh runs, so waiting for it to be enabled
        /// again means the lists are filled.
        /// </summary>
        private static FormMain OpenRefreshed(Ui ui)
        {
            FormMain main = new FormMain();
            main.Show();
            Button refresh = Ui.Get<Button>(main, "buttonRefreshTask");
            refresh.PerformClick();
            ui.Until(() => refresh.Enabled);
            return main;
        }

        private static List<TaskInfo> Tasks(FormMain main, string list)
        {
            // Every list item's Tag must hold a TaskInfo; any other Tag makes the cast throw.
            return Ui.Get<ListView>(main, list).Items.Cast<ListViewItem>().Select(i => (TaskInfo)i.Tag).ToList();
        }

        [Fact]
        public void RefreshListsNoticesAndLogRepliesOnceAndStoresCustomersVisitsAndReminders()
        {
            RegInfo ri = ServerFixture.Register();
            CustomInfo custom = ServerCustomer(ri, "赵六");
            string msg;
            Assert.True(new GPSCheck().NewVisit(ri.UserName, new VisitInfo { CustomId = custom.Id, Time = "2030-01-02 09:00:00", Content = "送样品" }, out msg), msg);
            ClockInfo clock = ReminderTests.ServerClock(ri, new DateTime(2030, 1, 2, 8, 0, 0), "刷新提醒" + ri.UserName);
            using (Ui ui = new Ui())
            {
                FormMain main = OpenRefreshed(ui);
                // A second press must not list the same entries again, neither at once nor after.
                Ui.Click(main, "buttonRefreshTask");
                // The lists together must hold exactly the manager's tasks, so a duplicate entry
                // from the second press shows up as a count mismatch.
                Assert.Equal(TaskMgr.Instance.Tasks.Count, Tasks(main, "listViewTasks").Count + Tasks(main, "listViewNote").Count);
                ui.Until(() => Ui.Get<Button>(main, "buttonRefreshTask").Enabled);
                // Customers, visits and reminders are stored locally after the refresh, so the
                // test waits for all three before the lists are checked.
                ui.Until(() => Database.Instance.GetCustom(custom.Id) != null && Database.Instance.GetVisit(custom.Id) != null
                    && Database.Instance.GetClocks().Any(c => c.Id == clock.Id));

                // The titles and their order are what a fresh registration gets from the test
                // server; the log reply goes to listViewNote only.
                Assert.Equal(new[] { "本月销售任务", "春节放假通知" }, Tasks(main, "listViewTasks").Select(t => t.Title).ToArray());
                Assert.Equal(new[] { "日志回复" }, Tasks(main, "listViewNote").Select(t => t.Title).ToArray());
                main.Close();
            }
        }

        [Fact]
        public void DoubleClickingANoticeShowsItsDetails()
        {
            ServerFixture.Register();
            using (Ui ui = new Ui())
            {
                FormMain main = OpenRefreshed(ui);
                // This needs the refresh to have listed at least one task.
                ListViewItem item = Ui.Get<ListView>(main, "listViewTasks").Items[0];
                item.Selected = true;
                item.Focused = true;
                string shown = null;
                // The detail form is closed as soon as it opens so that the call below returns; if
                // no form opens, shown stays null and the assertion fails.
                ui.OnForm = f =>
                {
                    shown = f.GetType().Name + ":" + Ui.Get<TextBox>(f, "textBoxTitle").Text;
                    f.Close();
                };
                Ui.Call(main, "listViewTasks_ItemActivate", main, EventArgs.Empty);
                Assert.Equal("FormTaskDetail:" + ((TaskInfo)item.Tag).Title, shown);
                main.Close();
            }
        }

        [Fact]
        public void EveryMenuItemOpensItsScreenAndLeavesTheListsAsTheyWere()
        {
            ServerFixture.Register();
            Dictionary<string, Type> screens = new Dictionary<string, Type>
            {
                { "工作确认", typeof(FormCustomNewShort) }, { "客户列表", typeof(FormCustomList) },
                { "回访列表", typeof(FormVisitList) }, { "提醒列表", typeof(FormClockList) },
                { "添加日志", typeof(FormWorkInfo) }, { "即时考勤", typeof(FormReport) },
                { "个人资料", typeof(FormRegister) }, { "考勤设置", typeof(FormCfgReport) },
                { "GPS设置", typeof(FormCfgPosition) }, { "业务设置", typeof(FormCfgTask) },
            };
            List<Type> opened = new List<Type>();
            using (Ui ui = new Ui())
            {
                FormMain main = OpenRefreshed(ui);
                ui.OnForm = f =>
                {
                    opened.Add(f.GetType());
                    f.Close();
                };
                // Only second-level items are taken, without separators ("-") and exit; exit is
                // covered by its own test.
                List<MenuItem> items = Ui.Get<MainMenu>(main, "mainMenu").MenuItems.Cast<MenuItem>()
                    .SelectMany(m => m.MenuItems.Cast<MenuItem>()).Where(m => m.Text != "-" && m.Text != "退出").ToList();
                // Both lists are sorted before comparing, so a new menu item without a mapped
                // screen, or a stale mapping, fails here.
                Assert.Equal(screens.Keys.OrderBy(k => k), items.Select(m => m.Text).OrderBy(k => k));
                foreach (MenuItem item in items)
                {
                    // Cleared before each click so that exactly one form is attributed to this
                    // item.
                    opened.Clear();
                    item.PerformClick();
                    Assert.Equal(new[] { screens[item.Text] }, opened);
                    Assert.Equal(TaskMgr.Instance.Tasks.Count, Tasks(main, "listViewTasks").Count + Tasks(main, "listViewNote").Count);
                }
                main.Close();
            }
        }

        [Fact]
        public void AutomaticRefreshFetchesTasksOnlyOnTheNthTick()
        {
            ServerFixture.Register();
            int interval = TaskMgr.Instance.RefreshInterval;
            int fetched = 0;
            EventHandler count = (s, e) =>
            {
                // Only events raised with a sender are counted.
                if (s != null)
                {
                    // The event may be raised off the test thread, hence the atomic increment.
                    Interlocked.Increment(ref fetched);
                }
            };
            TaskMgr.Instance.OnRefreshed += count;
            try
            {
                using (Ui ui = new Ui())
                {
                    // An interval of 1 fetches at once and starts the count afresh.
                    TaskMgr.Instance.RefreshInterval = 1;
                    TaskMgr.Instance.AutoRefresh();
                    ui.Until(() => fetched == 1);
                    TaskMgr.Instance.RefreshInterval = 3;
                    // With an interval of 3, these two ticks are counts 1 and 2 and must not
                    // fetch; the pause gives a wrong fetch time to show up.
                    TaskMgr.Instance.AutoRefresh();
                    TaskMgr.Instance.AutoRefresh();
                    Thread.Sleep(500);
                    Assert.Equal(1, fetched);
                    // The third tick reaches the interval and fetches, so fetched goes from 1 to
                    // 2.
                    TaskMgr.Instance.AutoRefresh();
                    ui.Until(() => fetched == 2);
                }
            }
            finally
            {
                // The manager is shared by the whole collection, so the handler and interval are
                // restored even when an assertion fails.
                TaskMgr.Instance.OnRefreshed -= count;
                TaskMgr.Instance.RefreshInterval = interval;
            }
        }

        [Fact]
        public void ExitAsksAndOnlyYesQuits()
        {
            ServerFixture.Register();
            Program.m_bQuit = false;
            try
            {
                // Message boxes are answered in this order: No for the first, Yes for the second.
                using (Ui ui = new Ui(DialogResult.No, DialogResult.Yes))
                using (FormMain main = new FormMain())
                {
                    bool bStayed = false;
                    bool bQuitAfterNo = true;
                    // This runs once main is shown modally: No must leave it visible and m_bQuit
                    // unset, and Yes then quits and ends ShowDialog.
                    ui.OnForm = f =>
                    {
                        MenuItem exit = Ui.Get<MenuItem>(main, "menuItemExit");
                        exit.PerformClick();
                        bStayed = main.Visible;
                        bQuitAfterNo = Program.m_bQuit;
                        exit.PerformClick();
                    };
                    main.ShowDialog();
                    Assert.True(bStayed);
                    Assert.False(bQuitAfterNo);
                    Assert.True(Program.m_bQuit);
                    Assert.Equal(new[] { "是否关闭系统？", "是否关闭系统？" }, ui.Messages.ToArray());
                }
            }
            finally
            {
                // The flag is static and would make later tests quit.
                Program.m_bQuit = false;
            }
        }
    }
}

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
    /// Tests in one xUnit collection never run in parallel, which these tests need because they
    /// share the program's singletons.
    /// </summary>
    [Collection("program")]
    public class ReminderTests
    {
        /// <summary>
        /// A reminder the user has on the server, as the server keeps it (with its id).
        /// </summary>
        internal static ClockInfo ServerClock(RegInfo ri, DateTime time, string content)
        {
            string msg;
            // Uses the same form the list and the server show, e.g. 2030-03-05 09:00:00.
            ClockInfo clock = new ClockInfo { Username = ri.UserName, Time = time.ToString("yyyy-MM-dd HH:mm:ss"), Content = content };
            Assert.True(new GPSCheck().NewClock(clock, out msg), msg);
            // The server assigns the id, so the clock is read back. Callers put the user name in
            // the content, so Single finds exactly one.
            return new GPSCheck().GetClocks(ri.UserName, "2010-1-1").Single(c => c.Content == content);
        }

        private static ListViewItem Item(ListView view, string content)
        {
            // Column 0 holds the time and column 1 the content. A null result is used both to wait
            // for a row and to check that it is gone.
            return view.Items.Cast<ListViewItem>().FirstOrDefault(i => i.SubItems[1].Text == content);
        }

        private static string ServerTime(RegInfo ri, string prefix)
        {
            // Matches by prefix because visit and birthday reminders carry more text than the test
            // supplies.
            return ServerFixture.Stored(s => s.Clocks.Single(c => c.Username == ri.UserName && c.Content.StartsWith(prefix)).Time);
        }

        [Fact]
        public void AddingAReminderSendsItAndTheRefreshListsIt()
        {
            RegInfo ri = ServerFixture.Register();
            // The user name keeps this content apart from reminders other tests store on the same
            // server.
            string content = "拜访客户" + ri.UserName;
            using (Ui ui = new Ui())
            {
                FormClockList list = new FormClockList();
                list.Show();
                ui.OnForm = f =>
                {
                    FormClockNew form = (FormClockNew)f;
                    form.dateTimePickerClock.Value = new DateTime(2030, 3, 4, 8, 30, 0);
                    form.textBoxContent.Text = content;
                    Ui.Click(form, "buttonOk");
                };
                Ui.Get<MenuItem>(list, "menuItemClockNew").PerformClick();
                ListView view = Ui.Get<ListView>(list, "listViewClocks");
                // The row appears only after the list refreshes, so the test waits for it.
                ui.Until(() => Item(view, content) != null);
                Assert.Equal("2030-03-04 08:30:00", Item(view, content).Text);
                list.Close();
            }
            // The server must hold the picker's value in the same text as the list.
            Assert.Equal("2030-03-04 08:30:00", ServerTime(ri, content));
        }

        [Fact]
        public void AReminderWithoutContentIsRefusedAndNotSent()
        {
            RegInfo ri = ServerFixture.Register();
            using (Ui ui = new Ui())
            using (FormClockNew form = new FormClockNew())
            {
                form.Show();
                // Whitespace-only content counts as empty.
                form.textBoxContent.Text = "  ";
                Ui.Click(form, "buttonOk");
                Assert.Equal(new[] { "提醒内容不能为空！" }, ui.Messages.ToArray());
                // None means the form stays open.
                Assert.Equal(DialogResult.None, form.DialogResult);
            }
            Assert.Equal(0, ServerFixture.Stored(s => s.Clocks.Count(c => c.Username == ri.UserName)));
        }

        [Fact]
        public void DeletingAReminderRemovesItOnTheServerAndLocally()
        {
            RegInfo ri = ServerFixture.Register();
            ClockInfo clock = ServerClock(ri, new DateTime(2030, 3, 5, 9, 0, 0), "删除提醒" + ri.UserName);
            using (Ui ui = new Ui())
            {
                FormClockList list = new FormClockList();
                list.Show();
                ListView view = Ui.Get<ListView>(list, "listViewClocks");
                // A clock created straight on the server shows only after this refresh.
                Ui.Click(list, "btnUpdate");
                ui.Until(() => Item(view, clock.Content) != null);
                Item(view, clock.Content).Selected = true;
                Ui.Get<MenuItem>(list, "menuItemClockDelete").PerformClick();
                // Checked without waiting, so the row must be gone as soon as the click returns.
                Assert.Null(Item(view, clock.Content));
                list.Close();
            }
            Assert.False(ServerFixture.Stored(s => s.Clocks.Any(c => c.Id == clock.Id)));
            // The clock must be removed both on the server and in the local database.
            Assert.DoesNotContain(Database.Instance.GetClocks(), c => c.Id == clock.Id);
        }

        [Fact]
        public void APlannedVisitOffersAPrefilledReminderThatReachesTheServer()
        {
            RegInfo ri = ServerFixture.Register();
            CustomInfo custom = MainTests.ServerCustomer(ri, "钱七");
            using (Ui ui = new Ui(DialogResult.Yes))
            using (FormVisitNew form = new FormVisitNew())
            {
                form.Custom = custom;
                form.Show();
                form.radioButtonVisit.Checked = true;
                form.dateTimePickerVisit.Value = new DateTime(2030, 6, 1, 10, 0, 0);
                form.textBoxContent.Text = "谈合同";
                // The reminder form opened after Yes is confirmed unchanged, so its prefilled
                // values are what is stored.
                ui.OnForm = f => Ui.Click(f, "buttonOk");
                Ui.Click(form, "button1");
                Assert.Equal(new[] { "新建回访成功！\n是否添加到定时提醒？" }, ui.Messages.ToArray());
                // Without a refresh the local list holds it only after the next automatic one.
                ui.Until(() => Database.Instance.GetClocks().Any(c => c.Content.StartsWith("[见面回访][钱七]谈合同")));
            }
            // The prefill is built from the visit type, the customer's name and the content, and
            // it takes the visit's time.
            Assert.Equal("2030-06-01 10:00:00", ServerTime(ri, "[见面回访][钱七]谈合同"));
        }

        [Fact]
        public void ANewCustomersBirthdayReminderIsSetTheChosenHoursBeforeTheBirthday()
        {
            RegInfo ri = ServerFixture.Register();
            using (Ui ui = new Ui())
            using (FormCustomNew form = new FormCustomNew())
            {
                ui.OnForm = f =>
                {
                    Ui.Get<TextBox>(form, "textBoxRealName").Text = "孙八";
                    Ui.Get<TextBox>(form, "textBoxMobile").Text = "13800000001";
                    Ui.Get<ComboBox>(form, "comboBoxType").SelectedIndex = 1;
                    Ui.Get<CheckBox>(form, "checkBox1").Checked = false;
                    Ui.Get<CheckBox>(form, "cbBirthday").Checked = true;
                    // Only the date is picked; the picker keeps the time of day it was opened at.
                    Ui.Get<DateTimePicker>(form, "dateTimePickerBirthday").Value = new DateTime(2030, 5, 10, 15, 37, 0);
                    Ui.Get<ComboBox>(form, "comboBox1").SelectedIndex = 2;
                    Ui.Get<MenuItem>(form, "menuItem1").PerformClick();
                };
                form.ShowDialog();
                Assert.Equal(new[] { "用户添加成功！" }, ui.Messages.ToArray());
            }
            // Worked: 2030-05-10 at 00:00, less the 3 hours chosen at index 2, gives 2030-05-09
            // 21:00. The picker's 15:37 is dropped.
            Assert.Equal("2030-05-09 21:00:00", ServerTime(ri, "[生日提醒]姓名：孙八"));
        }

        [Fact]
        public void ADueReminderIsReportedOnceAndListedInTheMainWindow()
        {
            RegInfo ri = ServerFixture.Register();
            List<ClockInfo[]> raised = new List<ClockInfo[]>();
            // The sender carries the due clocks. A null sender is allowed, and the assertion
            // filters it out.
            EventHandler record = (s, e) => raised.Add((ClockInfo[])s);
            using (Ui ui = new Ui())
            {
                FormMain main = new FormMain();
                main.Show();
                ClockMgr.Instance.OnRefreshed += record;
                try
                {
                    // Called once before the reminder exists, so this call cannot report it.
                    ClockMgr.Instance.AutoReport();
                    DateTime due = DateTime.Now.AddSeconds(2);
                    ClockInfo clock = ServerClock(ri, due, "到期提醒" + ri.UserName);
                    // Stored locally as ClockMgr.Refresh stores it, without its event.
                    Database.Instance.AddClock(clock);
                    ListView view = Ui.Get<ListView>(main, "listViewClocks");
                    // Before it is due, the main window does not list the reminder.
                    Assert.Null(Item(view, clock.Content));
                    // Waits on the stored time, which has whole seconds, rather than on due.
                    while (DateTime.Now < DateTime.Parse(clock.Time))
                    {
                        Thread.Sleep(50);
                    }
                    // Two calls after the due time, yet the assertion below allows only one report
                    // of this clock.
                    ClockMgr.Instance.AutoReport();
                    ClockMgr.Instance.AutoReport();
                    ui.Until(() => Item(view, clock.Content) != null);
                    Assert.Equal(1, raised.Count(a => a != null && a.Any(c => c.Id == clock.Id)));
                }
                finally
                {
                    // Removed in finally because ClockMgr.Instance outlives this test.
                    ClockMgr.Instance.OnRefreshed -= record;
                    main.Close();
                }
            }
        }
    }
}

using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GPSTracer.WebService;
using Xunit;

namespace GPSTracer.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, so the shared singletons touched here
    /// (Database, ReportMgr, TaskMgr) see one test at a time.
    /// </summary>
    [Collection("program")]
    public class VisitTests
    {
        /// <summary>
        /// Column 1 holds the "[kind][customer]content" text that the assertions match.
        /// </summary>
        private static string[] Rows(FormVisitList list)
        {
            return Ui.Get<ListView>(list, "listViewVisits").Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray();
        }

        [Fact]
        public void APlannedVisitIsSentAndListedPendingTodayAndThisWeekAfterTheRefresh()
        {
            ServerFixture.Register();
            CustomInfo ci = Steps.NewCustom(Steps.Unique("计划"));
            DateTime time = DateTime.Today.AddHours(15);
            // The success message asks a yes/no question about a timed reminder, and No is passed
            // for it.
            using (Ui ui = new Ui(DialogResult.No))
            {
                using (FormVisitNew form = new FormVisitNew())
                {
                    form.Custom = ci;
                    ui.OnForm = f =>
                    {
                        form.radioButtonVisit.Checked = true;
                        form.dateTimePickerVisit.Value = time;
                        form.textBoxContent.Text = "送样品";
                        Ui.Click(form, "button1");
                        form.Close();
                    };
                    form.ShowDialog();
                }
                Assert.Equal(new[] { "新建回访成功！\n是否添加到定时提醒？" }, ui.Messages.ToArray());

                FormVisitList list = new FormVisitList();
                list.Show();
                Ui.Click(list, "buttonRefresh");
                // The refresh runs asynchronously, so the list is read only once the button is
                // enabled again.
                ui.Until(() => Ui.Get<Button>(list, "buttonRefresh").Enabled);
                string row = "[见面回访][" + ci.RealName + "]送样品";
                Assert.Contains(row, Rows(list));
                Ui.Click(list, "buttonNextWeek");
                Assert.Contains(row, Rows(list));
                // The pending visit must drop out under the filter chosen by radioButton2.
                Ui.Get<RadioButton>(list, "radioButton2").Checked = true;
                Assert.DoesNotContain(row, Rows(list));
                list.Close();
            }
            var visit = ServerFixture.Stored(s => s.Visits.Single(v => v.CustomId == ci.Id));
            // Type 1 is the in-person kind, shown as 见面回访 in the row, and the time is stored as a
            // "yyyy-MM-dd HH:mm:ss" string.
            Assert.Equal(new object[] { 1, time.ToString("yyyy-MM-dd HH:mm:ss"), false }, new object[] { visit.Type, visit.Time, visit.IsOver });
        }

        /// <summary>
        /// Result codes are confirm 1, delay 2, cancel 3; the caption is the confirmation form's
        /// title.
        /// </summary>
        [Theory]
        [InlineData("buttonConfirm", 1, "回访确认")]
        [InlineData("buttonDelay", 2, "回访推迟")]
        [InlineData("buttonCancel", 3, "回访取消")]
        public void EndingAVisitSendsItsResultAndTheVisitIsOver(string button, int result, string caption)
        {
            ServerFixture.Register();
            CustomInfo ci = Steps.NewCustom(Steps.Unique("结束"));
            // Type 0 is a phone visit, which is why the delay re-plan expects radioButtonPhone
            // checked.
            VisitInfo vi = Steps.NewVisit(ci, 0);
            // Both stay null if their form never opens, so a non-delay result must leave replanned
            // null.
            string shown = null, replanned = null;
            using (Ui ui = new Ui())
            using (FormVisitDetail detail = new FormVisitDetail())
            {
                detail.Visit = vi;
                ui.OnForm = f =>
                {
                    // The callback runs for every form shown, so it dispatches on the form's type.
                    if (f is FormVisitDetail)
                    {
                        Ui.Click(f, button);
                    }
                    else if (f is FormVisitComfirm)
                    {
                        shown = f.Text;
                        Ui.Get<TextBox>(f, "textBoxResult").Text = "客户满意";
                        Ui.Click(f, "buttonOk");
                    }
                    else if (f is FormVisitNew)
                    {
                        FormVisitNew plan = (FormVisitNew)f;
                        replanned = string.Join("|", plan.Custom.Id, plan.radioButtonPhone.Checked, plan.dateTimePickerVisit.Value.ToString("yyyy-MM-dd HH:mm:ss"), plan.textBoxContent.Text);
                        f.Close();
                    }
                };
                Assert.Equal(DialogResult.OK, detail.ShowDialog());
                // Lets queued work finish before the messages are read.
                Steps.Settle();
                Assert.Equal(new[] { "操作成功！" }, ui.Messages.ToArray());
            }
            Assert.Equal(caption, shown);
            // Only a delay opens a new plan, prefilled with the ended visit's customer, phone
            // kind, time and content.
            Assert.Equal(result == 2 ? string.Join("|", ci.Id, true, vi.Time, vi.Content) : null, replanned);
            Assert.Equal("客户满意|" + result, ServerFixture.Stored(s => s.VisitResults.Where(r => r.VisitId == vi.Id).Select(r => r.Content + "|" + r.Result).Single()));
            Assert.True(ServerFixture.Stored(s => s.Visits.Single(v => v.Id == vi.Id).IsOver));
            // An ended visit no longer appears as the customer's visit in the local database.
            Assert.Null(Database.Instance.GetVisit(ci.Id));
        }

        // The manual report succeeded, then the network fails as the position is sent.
        [Theory]
        [InlineData(typeof(FormVisitDetail))]
        [InlineData(typeof(FormVisitComfirm))]
        public void APositionThatCannotBeSentAfterTheReportIsShownAsFailed(Type type)
        {
            ServerFixture.Register();
            VisitInfo vi = Steps.NewVisit(Steps.NewCustom(Steps.Unique("断网")), 1);
            using (Ui ui = new Ui())
            using (Form form = (Form)Activator.CreateInstance(type))
            {
                // Reflection is used because the form type varies; both types expose a Visit
                // property.
                type.GetProperty("Visit").SetValue(form, vi);
                form.Show();
                ServerFixture.Offline(() =>
                {
                    // A null EventArgs marks a manual report, so the form goes on to send the
                    // position, which fails offline.
                    Ui.Call(form, "NotifyReportResult", new ReportStatus { Status = "G.考勤成功！", cell = "", b = "30.5928", l = "114.3055" }, null);
                    ui.Until(() => ui.Messages.Count > 0);
                });
                Assert.Equal(new[] { "位置确认失败！" }, ui.Messages.ToArray());
                form.Close();
            }
        }

        // A timer-driven report (non-null EventArgs) comes first and must be ignored.
        [Fact]
        public void ThePositionOfAVisitInPersonIsSentAfterAManualReportOnly()
        {
            RegInfo ri = ServerFixture.Register();
            CustomInfo ci = Steps.NewCustom(Steps.Unique("到访"));
            VisitInfo vi = Steps.NewVisit(ci, 1);
            // The overload taking an AutoTimer is the timer-driven report path.
            MethodInfo timed = typeof(ReportMgr).GetMethod("Report", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(AutoTimer) }, null);
            Steps.WithGps(() =>
            {
                using (Ui ui = new Ui())
                using (FormVisitDetail detail = new FormVisitDetail())
                {
                    detail.Visit = vi;
                    detail.Show();
                    Button position = Ui.Get<Button>(detail, "buttonPos");
                    Assert.True(position.Visible);

                    timed.Invoke(ReportMgr.Instance, new object[] { new AutoTimer() });
                    // The timer report must reach the server yet raise no message and record no
                    // visit position.
                    ui.Until(() => ServerFixture.Stored(s => s.Reports.Count(r => r.UserName == ri.UserName)) == 1);
                    Steps.Settle();
                    Assert.Empty(ui.Messages);
                    Assert.False(ServerFixture.Stored(s => s.VisitPositions.Any(p => p.VisitId == vi.Id)));

                    position.PerformClick();
                    ui.Until(() => ui.Messages.Count > 0);
                    Assert.Equal(new[] { "位置确认成功！" }, ui.Messages.ToArray());
                    Assert.True(position.Enabled);
                    detail.Close();
                }
            });
            // The cell is empty, hence the leading "|".
            Assert.Equal("|30.5928|114.3055", ServerFixture.Stored(s => s.VisitPositions.Where(p => p.VisitId == vi.Id).Select(p => p.Cell + "|" + p.B + "|" + p.L).Single()));
            Assert.True(ServerFixture.Stored(s => s.Visits.Single(v => v.Id == vi.Id).IsPosOk));
        }
    }
}

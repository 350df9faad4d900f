using System;
using System.Linq;
using System.Windows.Forms;
using GPSTracer.WebService;
using Xunit;

namespace GPSTracer.Tests
{
    [Collection("program")]
    public class WorkTests
    {
        [Fact]
        public void ConfirmingWorkForANewNameCreatesACustomerToCompleteWithADoneVisitAtThePosition()
        {
            // The form is fed only a name and a memo, so every other value checked below comes
            // from the confirmation itself.
            RegInfo ri = ServerFixture.Register();
            string name = Steps.Unique("初访");
            Steps.WithGps(() =>
            {
                using (Ui ui = new Ui())
                using (FormCustomNewShort form = new FormCustomNewShort())
                {
                    form.Show();
                    Ui.Get<TextBox>(form, "textBoxRealName").Text = name;
                    Ui.Get<TextBox>(form, "textBoxMemo").Text = "介绍新品";
                    Ui.Click(form, "buttonOk");
                    ui.Until(() => ui.Messages.Count > 0);
                    Steps.Settle();
                    Assert.Equal(new[] { "工作确认成功！" }, ui.Messages.ToArray());
                    // The photo button becomes usable only after a successful confirmation.
                    Assert.True(Ui.Get<Button>(form, "buttonUpLoadPic").Enabled);
                    form.Close();

                    FormCustomList list = Steps.OpenList(name, 4);
                    Assert.Equal(new[] { name }, Steps.Names(list));
                    list.Close();
                }
            });
            var custom = ServerFixture.Stored(s => s.Customs.Single(c => c.RealName == name));
            // A customer created this way gets type -1 and belongs to the registered user.
            Assert.Equal(-1, custom.Type);
            Assert.Equal(ri.UserName, custom.Username);
            var visit = ServerFixture.Stored(s => s.Visits.Single(v => v.CustomId == custom.Id));
            // The visit is created already over, as an in-person visit with the memo as its
            // content.
            Assert.True(visit.IsOver);
            Assert.Equal(1, visit.Type);
            Assert.Equal("介绍新品", visit.Content);
            Assert.Equal("|30.5928|114.3055", ServerFixture.Stored(s => s.VisitPositions.Where(p => p.VisitId == visit.Id).Select(p => p.Cell + "|" + p.B + "|" + p.L).Single()));
        }

        // A call goes without a position: no report is made.
        [Theory]
        [InlineData(true, 0, "", 0)]
        [InlineData(false, 1, "|30.5928|114.3055", 1)]
        public void WorkForACustomerChosenFromTheSuggestionsAddsADoneVisitToIt(bool phone, int type, string position, int reports)
        {
            RegInfo ri = ServerFixture.Register();
            CustomInfo ci = Steps.NewCustom(Steps.Unique("老客"));
            Steps.WithGps(() =>
            {
                using (Ui ui = new Ui())
                using (FormCustomNewShort form = new FormCustomNewShort())
                {
                    form.Show();
                    TextBox name = Ui.Get<TextBox>(form, "textBoxRealName");
                    ListBox suggestions = Ui.Get<ListBox>(form, "lbCustom");
                    name.Focus();
                    // Three characters of the unique name are enough to bring up the suggestion
                    // list.
                    name.Text = ci.RealName.Substring(0, 3);
                    Assert.True(suggestions.Visible);
                    // Suggestions read "RealName:Mobile"; picking one puts the bare name back in
                    // the box and shows the mobile label and the delete button.
                    suggestions.SelectedItem = ci.RealName + ":" + ci.Mobile;
                    Assert.Equal(ci.RealName, name.Text);
                    Assert.True(Ui.Get<Label>(form, "lbmobile").Visible && Ui.Get<Button>(form, "btnDel").Visible);
                    Ui.Get<CheckBox>(form, "cbPhone").Checked = phone;
                    Ui.Get<TextBox>(form, "textBoxMemo").Text = "谈续约";
                    Ui.Click(form, "buttonOk");
                    ui.Until(() => ui.Messages.Count > 0);
                    Steps.Settle();
                    Assert.Equal(new[] { "工作确认成功！" }, ui.Messages.ToArray());
                    form.Close();
                }
            });
            var visit = ServerFixture.Stored(s => s.Visits.Single(v => v.CustomId == ci.Id));
            Assert.Equal(new object[] { true, type, "谈续约" }, new object[] { visit.IsOver, visit.Type, visit.Content });
            Assert.Equal(position, ServerFixture.Stored(s => string.Concat(s.VisitPositions.Where(p => p.VisitId == visit.Id).Select(p => p.Cell + "|" + p.B + "|" + p.L))));
            Assert.Equal(reports, ServerFixture.Stored(s => s.Reports.Count(r => r.UserName == ri.UserName)));
            // Choosing an existing customer must not create a duplicate.
            Assert.Equal(1, ServerFixture.Stored(s => s.Customs.Count(c => c.RealName == ci.RealName)));
        }

        // A name edited after the pick matches no customer: said so, for the save and the photo.
        [Fact]
        public void AnEditedNameOfAChosenCustomerIsReportedAndTheFormStaysUsable()
        {
            ServerFixture.Register();
            CustomInfo ci = Steps.NewCustom(Steps.Unique("改名"));
            using (Ui ui = new Ui())
            using (FormCustomNewShort form = new FormCustomNewShort())
            {
                form.Show();
                TextBox name = Ui.Get<TextBox>(form, "textBoxRealName");
                ListBox suggestions = Ui.Get<ListBox>(form, "lbCustom");
                // A phone call needs no position, so this test runs without GPS.
                Ui.Get<CheckBox>(form, "cbPhone").Checked = true;
                name.Focus();
                name.Text = ci.RealName.Substring(0, 3);
                suggestions.SelectedItem = ci.RealName + ":" + ci.Mobile;
                name.Focus();
                // Four characters no longer match the picked customer, so saving is refused and
                // the button stays enabled.
                name.Text = ci.RealName.Substring(0, 4);
                Ui.Click(form, "buttonOk");
                Assert.True(Ui.Get<Button>(form, "buttonOk").Enabled);
                // Picking again makes the same form save successfully.
                suggestions.SelectedItem = ci.RealName + ":" + ci.Mobile;
                Ui.Click(form, "buttonOk");
                Steps.Settle();
                // The photo is checked against the edited name in the same way as the save.
                name.Text = ci.RealName.Substring(0, 4);
                Ui.Click(form, "buttonUpLoadPic");
                Assert.Equal(new[] { "未获取有效客户", "工作确认成功！", "未获取有效客户" }, ui.Messages.ToArray());
                form.Close();
            }
            // Only the one successful save reached the server.
            Assert.Equal(1, ServerFixture.Stored(s => s.Visits.Count(v => v.CustomId == ci.Id)));
        }

        // Asked for before the refresh brings the new customer, the photo must not go to another.
        [Fact]
        public void ThePhotoAfterWorkConfirmationIsForTheNewCustomer()
        {
            ServerFixture.Register();
            // An older customer exists so that a photo sent to the wrong customer would show up.
            Steps.NewCustom(Steps.Unique("旧客"));
            string name = Steps.Unique("拍照");
            string forCustomer = null;
            using (Ui ui = new Ui())
            using (FormCustomNewShort form = new FormCustomNewShort())
            {
                ui.OnForm = f =>
                {
                    FormPicUpload upload = f as FormPicUpload;
                    if (upload != null)
                    {
                        forCustomer = upload.Custom.RealName;
                        Steps.Settle();
                        f.Close();
                    }
                };
                form.Show();
                Ui.Get<TextBox>(form, "textBoxRealName").Text = name;
                Ui.Get<CheckBox>(form, "cbPhone").Checked = true;
                Ui.Click(form, "buttonOk");
                // Waits until the new customer is in the local database before asking for the
                // photo.
                ui.Until(() => Database.Instance.GetCustoms(4, "RealName = '" + name + "'").Count == 1);
                Steps.Settle();
                Ui.Click(form, "buttonUpLoadPic");
                Steps.Settle();
                form.Close();
                Assert.Equal(new[] { "工作确认成功！" }, ui.Messages.ToArray());
            }
            Assert.Equal(name, forCustomer);
        }

        [Fact]
        public void WorkConfirmationWithoutANameIsRefused()
        {
            RegInfo ri = ServerFixture.Register();
            using (Ui ui = new Ui())
            using (FormCustomNewShort form = new FormCustomNewShort())
            {
                form.Show();
                // A name of spaces alone counts as empty.
                Ui.Get<TextBox>(form, "textBoxRealName").Text = "  ";
                Ui.Click(form, "buttonOk");
                ui.Until(() => ui.Messages.Count > 0);
                Assert.Equal(new[] { "客户姓名不能为空" }, ui.Messages.ToArray());
                Assert.True(Ui.Get<Button>(form, "buttonOk").Enabled);
                form.Close();
            }
            // A refused confirmation stores no customer.
            Assert.False(ServerFixture.Stored(s => s.Customs.Any(c => c.Username == ri.UserName)));
        }

        /// <summary>
        /// Fills the current step's text and advances; after the third step the log is sent.
        /// </summary>
        private static void Step(FormWorkInfo form, string text)
        {
            Ui.Get<TextBox>(form, "textBoxContent").Text = text;
            Ui.Click(form, "buttonNext");
        }

        [Fact]
        public void TheWorkLogOfThreeStepsIsSentAndKeptLocally()
        {
            RegInfo ri = ServerFixture.Register();
            using (Ui ui = new Ui())
            using (FormWorkInfo form = new FormWorkInfo())
            {
                ui.OnForm = f =>
                {
                    // The index becomes SelfLevel directly: index 8 is stored as 8.
                    Ui.Get<ComboBox>(form, "comboBoxLevel").SelectedIndex = 8;
                    Step(form, "拜访三家");
                    Step(form, "回访两家");
                    Step(form, "竞品降价");
                };
                form.ShowDialog();
                Assert.Equal(new[] { "添加日志成功！" }, ui.Messages.ToArray());
            }
            Assert.Equal("拜访三家|回访两家|竞品降价|8", ServerFixture.Stored(s => s.WorkLogs.Where(w => w.UserName == ri.UserName).Select(w => w.Log1 + "|" + w.Log2 + "|" + w.Log3 + "|" + w.SelfLevel).Single()));
            // Clearing the in-memory log makes the reload below the only source of these values.
            TaskMgr.Instance.Log1 = TaskMgr.Instance.Log2 = TaskMgr.Instance.Log3 = TaskMgr.Instance.LogTime = "";
            TaskMgr.Instance.SelfLevel = 0;
            Ui.Call(Database.Instance, "LoadLastWorkLog");
            // LogTime is today in "yyyy-MM-dd" form, followed by the three steps and the level.
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd") + "|拜访三家|回访两家|竞品降价|8", string.Join("|", TaskMgr.Instance.LogTime, TaskMgr.Instance.Log1, TaskMgr.Instance.Log2, TaskMgr.Instance.Log3, TaskMgr.Instance.SelfLevel));
        }

        [Fact]
        public void AWorkLogThatFailedToSendGoesBackToItsLastStep()
        {
            ServerFixture.Register();
            using (Ui ui = new Ui())
            using (FormWorkInfo form = new FormWorkInfo())
            {
                form.Show();
                Ui.Get<ComboBox>(form, "comboBoxLevel").SelectedIndex = 5;
                ServerFixture.Offline(() =>
                {
                    Step(form, "汇报");
                    Step(form, "计划");
                    Step(form, "反馈");
                    ui.Until(() => ui.Messages.Count > 0);
                    // After the failed send, Prev returns to step 2 with its text kept.
                    Ui.Click(form, "buttonPrev");
                    Steps.Settle();
                });
                Assert.Equal(new[] { "添加日志失败！" }, ui.Messages.ToArray());
                Assert.Equal("2/3 计划", Ui.Get<Label>(form, "labelStep").Text + " " + Ui.Get<TextBox>(form, "textBoxContent").Text);
                form.Close();
            }
        }

        /// <summary>
        /// A lone space or an empty string counts as missing, as does level 0; the label shows the
        /// step where input stopped.
        /// </summary>
        [Theory]
        [InlineData(" ", 5, "计划", "反馈", "请输入汇报内容！", "1/3")]
        [InlineData("汇报", 0, "计划", "反馈", "请输入自我评价！", "1/3")]
        [InlineData("汇报", 5, " ", "反馈", "请输入计划内容！", "2/3")]
        [InlineData("汇报", 5, "计划", "", "请输入反馈内容！", "3/3")]
        public void EachWorkLogStepStopsWithoutItsInput(string report, int level, string plan, string feedback, string message, string step)
        {
            RegInfo ri = ServerFixture.Register();
            using (Ui ui = new Ui())
            using (FormWorkInfo form = new FormWorkInfo())
            {
                form.Show();
                Ui.Get<ComboBox>(form, "comboBoxLevel").SelectedIndex = level;
                foreach (string text in new[] { report, plan, feedback })
                {
                    // Stepping stops at the first message, so only that step's complaint is
                    // recorded.
                    if (ui.Messages.Count == 0)
                    {
                        Step(form, text);
                    }
                }
                Assert.Equal(new[] { message }, ui.Messages.ToArray());
                Assert.Equal(step, Ui.Get<Label>(form, "labelStep").Text);
                form.Close();
            }
            // No incomplete log ever reaches the server.
            Assert.False(ServerFixture.Stored(s => s.WorkLogs.Any(w => w.UserName == ri.UserName)));
        }
    }
}

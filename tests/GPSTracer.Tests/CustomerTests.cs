using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GPSTracer.WebService;
using Xunit;

namespace GPSTracer.Tests
{
    /// <summary>
    /// Server data made through the web service and pulled into the local database, and the
    /// customer list, for the customer, visit and work tests.
    /// </summary>
    internal static class Steps
    {
        /// <summary>
        /// A customer of the registered user; one of a negative type (to be completed) is made as
        /// work confirmation makes it, with a GUID for the mobile and no dates.
        /// </summary>
        public static CustomInfo NewCustom(string name, int type = 1)
        {
            CustomInfo ci = new CustomInfo { RealName = name, Type = type, Mobile = type < 0 ? Guid.NewGuid().ToString() : ServerFixture.NewMobile(), Telephone = "027-1234", CompanyName = "汉口商行", Job = "经理", Address = "解放大道1号", Birthday = type < 0 ? "" : "1980-05-10", SpecialDay = type < 0 ? "" : "2005-10-01", SpecialInfo = "", Memo = "老客户", isPrivate = "0" };
            string msg;
            Assert.True(new GPSCheck().NewCustom(Database.Instance.RegInfo.UserName, ci, null, out msg), msg);
            Pull();
            // The server hands out the id. The customer is found there by its mobile, which is
            // unique to this call, and is then read from the local database after Pull.
            return Database.Instance.GetCustom(ServerFixture.Stored(s => s.Customs.Single(c => c.Mobile == ci.Mobile).Id));
        }

        public static VisitInfo NewVisit(CustomInfo ci, int type)
        {
            VisitInfo vi = new VisitInfo { CustomId = ci.Id, Type = type, Time = DateTime.Today.AddHours(12).ToString("yyyy-MM-dd HH:mm:ss"), Content = "谈" + ci.RealName };
            string msg;
            Assert.True(new GPSCheck().NewVisit(Database.Instance.RegInfo.UserName, vi, out msg), msg);
            Pull();
            return Database.Instance.GetVisit(ci.Id);
        }

        /// <summary>
        /// Pulls customers and visits from the server now, as the managers' refresh does.
        /// </summary>
        public static void Pull()
        {
            Ui.Call(CustomMgr.Instance, "RefreshCustomProc");
            Ui.Call(VisitMgr.Instance, "RefreshVisitProc");
        }

        /// <summary>
        /// Waits for the managers' background work begun by the program, and runs what it posted
        /// back, so that no late result reaches a closed form.
        /// </summary>
        public static void Settle()
        {
            // The short sleep gives work the program has just queued time to take its lock. Taking
            // and releasing each manager's lock in turn then returns only once none of them is
            // held.
            System.Threading.Thread.Sleep(50);
            lock (CustomMgr.Instance) lock (VisitMgr.Instance) lock (PicTypeMgr.Instance) lock (ReportMgr.Instance)
            {
            }
            // Runs what that work posted back to the UI thread before the caller goes on to close
            // a form.
            Application.DoEvents();
        }

        /// <summary>
        /// Runs action with a GPS fix at 30.5928,114.3055; the GPS is closed again after.
        /// </summary>
        public static void WithGps(Action action)
        {
            Environment.SetEnvironmentVariable("GPSTRACER_GPS", "30.5928,114.3055,7");
            try
            {
                action();
            }
            finally
            {
                // Cleared in finally, so a failing action does not leave the fake fix for the next
                // test. The GPS is closed so the next test opens it afresh.
                Environment.SetEnvironmentVariable("GPSTRACER_GPS", null);
                GPSMgr.Instance.Close();
            }
        }

        public static FormCustomList OpenList(string search, int filter)
        {
            FormCustomList list = new FormCustomList();
            list.Show();
            Ui.Get<ComboBox>(list, "comboBox1").SelectedIndex = filter;
            Ui.Get<TextBox>(list, "txtSearch").Text = search;
            return list;
        }

        public static string[] Names(FormCustomList list)
        {
            return Ui.Get<ListView>(list, "listViewCustoms").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        public static string Unique(string prefix)
        {
            // Only the tail after the first seven characters is used. The form refuses a customer
            // name longer than 10 characters, so names must stay short, and the tail still keeps
            // them apart across tests that share the store.
            return prefix + ServerFixture.NewMobile().Substring(7);
        }
    }

    /// <summary>
    /// Tests in one xUnit collection never run in parallel. These share the program's singletons
    /// (Database.Instance, the managers, the GPS) and one server store, so they must run one at a
    /// time.
    /// </summary>
    [Collection("program")]
    public class CustomerTests
    {
        private static void Fill(Form form, string name, int type, string mobile, bool usePosition)
        {
            Ui.Get<TextBox>(form, "textBoxRealName").Text = name;
            // The type is the combo index. An index of -1 leaves no category selected, which the
            // form refuses.
            Ui.Get<ComboBox>(form, "comboBoxType").SelectedIndex = type;
            Ui.Get<TextBox>(form, "textBoxMobile").Text = mobile;
            Ui.Get<CheckBox>(form, "checkBox1").Checked = usePosition;
        }

        [Fact]
        public void AddingACustomerSendsItAndTheRefreshListsIt()
        {
            RegInfo ri = ServerFixture.Register();
            string name = Steps.Unique("新客");
            using (Ui ui = new Ui())
            {
                FormCustomList list = Steps.OpenList(name, 0);
                ui.OnForm = f =>
                {
                    if (f is FormCustomNew)
                    {
                        Fill(f, name, 2, "13800000001", false);
                        Ui.Get<MenuItem>(f, "menuItem1").PerformClick();
                    }
                };
                Ui.Get<MenuItem>(list, "menuItemCustomNew").PerformClick();
                Steps.Settle();
                Ui.Click(list, "buttonRefresh");
                // The button being enabled again is taken as the end of the refresh.
                ui.Until(() => Ui.Get<Button>(list, "buttonRefresh").Enabled);
                // The search text is the unique name, so only the new customer can be listed.
                Assert.Equal(new[] { name }, Steps.Names(list));
                list.Close();
                Assert.Equal(new[] { "用户添加成功！" }, ui.Messages.ToArray());
            }
            var stored = ServerFixture.Stored(s => s.Customs.Single(c => c.RealName == name));
            Assert.Equal(ri.UserName, stored.Username);
            Assert.Equal(2, stored.Type);
            Assert.Equal("13800000001", stored.Mobile);
            // The position box was left unchecked, so no position may be stored.
            Assert.False(ServerFixture.Stored(s => s.CustomPositions.Any(p => p.CustomId == stored.Id)));
        }

        // Type -1 is a customer to be completed, as work confirmation makes it: without dates.
        [Theory]
        [InlineData(1, 0)]
        [InlineData(-1, 4)]
        public void ModifyingACustomerFromTheListChangesItOnTheServer(int type, int filter)
        {
            ServerFixture.Register();
            CustomInfo ci = Steps.NewCustom(Steps.Unique("改前"), type);
            string renamed = Steps.Unique("改后");
            string caption = null;
            using (Ui ui = new Ui())
            {
                // Filter 0 leaves out customers to be completed, so a type -1 customer needs
                // filter 4 to be listed.
                FormCustomList list = Steps.OpenList(ci.RealName, filter);
                ui.OnForm = f =>
                {
                    if (f is FormCustomNew)
                    {
                        caption = f.Text;
                        Fill(f, renamed, 2, "13800000004", false);
                        Ui.Get<MenuItem>(f, "menuItem1").PerformClick();
                    }
                };
                Ui.Get<ListView>(list, "listViewCustoms").Items[0].Selected = true;
                Ui.Get<MenuItem>(list, "menuItemCustomModify").PerformClick();
                Steps.Settle();
                // The list still searches the old name, so after the rename it must be empty.
                Assert.Empty(Steps.Names(list));
                list.Close();
                Assert.Equal(new[] { "用户修改成功！" }, ui.Messages.ToArray());
            }
            Assert.Equal("客户资料", caption);
            // Type 2 and a real mobile replace the type -1 and the GUID mobile of a customer to be
            // completed.
            Assert.Equal(renamed + "|2|13800000004", ServerFixture.Stored(s => s.Customs.Where(c => c.Id == ci.Id).Select(c => c.RealName + "|" + c.Type + "|" + c.Mobile).Single()));
        }

        [Fact]
        public void AddingWithTheCurrentPositionSendsTheReportedPosition()
        {
            ServerFixture.Register();
            string name = Steps.Unique("带位");
            Steps.WithGps(() =>
            {
                using (Ui ui = new Ui())
                using (FormCustomNew form = new FormCustomNew())
                {
                    // ShowDialog blocks, so the form is filled and saved from inside the handler
                    // it triggers.
                    ui.OnForm = f =>
                    {
                        Fill(form, name, 0, "13800000002", true);
                        Ui.Get<MenuItem>(form, "menuItem1").PerformClick();
                    };
                    form.ShowDialog();
                    Steps.Settle();
                    Assert.Equal(new[] { "用户添加成功！" }, ui.Messages.ToArray());
                }
            });
            int id = ServerFixture.Stored(s => s.Customs.Single(c => c.RealName == name).Id);
            // No cell is set in this test, so the stored position is the GPS fix alone: an empty
            // cell, the latitude 30.5928 as B and the longitude 114.3055 as L.
            Assert.Equal("|30.5928|114.3055", ServerFixture.Stored(s => s.CustomPositions.Where(p => p.CustomId == id).Select(p => p.Cell + "|" + p.B + "|" + p.L).Single()));
        }

        [Fact]
        public void AFailedPositionAsksAgainAndAddsNothingWhenDeclined()
        {
            ServerFixture.Register();
            string name = Steps.Unique("无位");
            // Every question is answered No. Without WithGps there is no fix, so the position
            // fails and the retry is declined.
            using (Ui ui = new Ui(DialogResult.No))
            using (FormCustomNew form = new FormCustomNew())
            {
                form.Show();
                Fill(form, name, 0, "13800000003", true);
                Ui.Get<MenuItem>(form, "menuItem1").PerformClick();
                ui.Until(() => ui.Messages.Count > 0);
                Steps.Settle();
                Assert.Equal(new[] { "是否重新位置确认？" }, ui.Messages.ToArray());
                // Saving must be possible again after the declined retry.
                Assert.True(Ui.Get<MenuItem>(form, "menuItem1").Enabled);
                form.Close();
            }
            // Closes the GPS the position attempt may have opened, so the next test does not find
            // it open.
            GPSMgr.Instance.Close();
            Assert.False(ServerFixture.Stored(s => s.Customs.Any(c => c.RealName == name)));
        }

        [Theory]
        [InlineData("", 0, "用户名不能为空！")]
        [InlineData("张三李四王五赵六钱七孙", 0, "用户名长度不能超过10！")]
        [InlineData("张三", -1, "请选择客户类别！")]
        public void InvalidCustomerInputIsRefusedBeforeTheServerIsAsked(string name, int type, string message)
        {
            ServerFixture.Register();
            string mobile = ServerFixture.NewMobile();
            using (Ui ui = new Ui())
            using (FormCustomNew form = new FormCustomNew())
            {
                form.Show();
                Fill(form, name, type, mobile, false);
                Ui.Get<MenuItem>(form, "menuItem1").PerformClick();
                ui.Until(() => ui.Messages.Count > 0);
                Assert.Equal(new[] { message }, ui.Messages.ToArray());
                form.Close();
            }
            // The check goes by mobile, since the name may be empty.
            Assert.False(ServerFixture.Stored(s => s.Customs.Any(c => c.Mobile == mobile)));
        }

        // Local rows: A has a pending call, B a pending visit, C a done one, D is to be completed.
        [Theory]
        [InlineData(0, "Flt", "FltA,FltB,FltC,FltO'Neil")]
        [InlineData(1, "Flt", "FltA")]
        [InlineData(2, "Flt", "FltB")]
        [InlineData(3, "Flt", "FltC,FltO'Neil")]
        [InlineData(4, "Flt", "FltD")]
        public void EachFilterAndTheSearchListTheirCustomersOnly(int filter, string search, string expected)
        {
            ServerFixture.Register();
            // FltO'Neil has no visit, yet filter 3 lists it with the done C, and filters 1 and 2
            // do not list it. The apostrophe puts a quote inside a name the search must match.
            string[] names = { "FltA", "FltB", "FltC", "FltD", "FltO'Neil" };
            int[] types = { 0, 1, 2, -1, 0 };
            for (int i = 0; i < names.Length; i++)
            {
                // Negative ids keep these local rows apart from the ids the server hands out.
                Database.Instance.AddCustom(new CustomInfo { Id = -100 - i, Type = types[i], RealName = names[i], Mobile = "1380000010" + i, UpdateTime = "2011-01-01 00:00:00" });
            }
            for (int i = 0; i < 3; i++)
            {
                // Index 0 gives an open type 0 visit, 1 an open type 1 visit and 2 a type 1 visit
                // that is over, for A, B and C. Each visit id equals its customer's id.
                Database.Instance.AddVisit(new VisitInfo { Id = -100 - i, CustomId = -100 - i, Type = i == 0 ? 0 : 1, Time = "2011-01-01 10:00:00", Content = "", IsOver = i == 2, UpdateTime = "2011-01-01 00:00:00" });
            }
            using (Ui ui = new Ui())
            {
                FormCustomList list = Steps.OpenList(search, filter);
                // The names are sorted ordinally, so the order of the list does not matter.
                Assert.Equal(expected, string.Join(",", Steps.Names(list).OrderBy(n => n, StringComparer.Ordinal)));
                list.Close();
            }
        }

        [Fact]
        public void TheVisitsCustomerDetailsShowTheCustomersData()
        {
            ServerFixture.Register();
            CustomInfo ci = Steps.NewCustom(Steps.Unique("详情"));
            VisitInfo vi = Steps.NewVisit(ci, 1);
            string caption = null, name = null, mobile = null;
            using (Ui ui = new Ui())
            using (FormVisitDetail detail = new FormVisitDetail())
            {
                detail.Visit = vi;
                // ShowDialog raises the visit detail first. Its menu opens the customer detail
                // modally inside it, so both forms are handled here.
                ui.OnForm = f =>
                {
                    if (f is FormVisitDetail)
                    {
                        Ui.Get<MenuItem>(f, "menuItemCustomDetail").PerformClick();
                        f.Close();
                    }
                    else if (f is FormCustomDetail)
                    {
                        caption = f.Text;
                        name = f.Controls.Find("textBoxRealName", true)[0].Text;
                        mobile = f.Controls.Find("textBoxMobile", true)[0].Text;
                        f.Close();
                    }
                };
                detail.ShowDialog();
            }
            Assert.Equal(new[] { "客户资料", ci.RealName, ci.Mobile }, new[] { caption, name, mobile });
        }

        [Fact]
        public void APhotoIsUploadedWithATypeFetchedFromTheServer()
        {
            ServerFixture.Register();
            CustomInfo ci = Steps.NewCustom(Steps.Unique("照片"));
            string file = Path.GetTempFileName();
            byte[] bytes = { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3 };
            File.WriteAllBytes(file, bytes);
            string[] shown = null;
            using (Ui ui = new Ui())
            {
                FormCustomList list = Steps.OpenList(ci.RealName, 0);
                ui.OnForm = f =>
                {
                    if (f is FormPicUpload)
                    {
                        ComboBox types = Ui.Get<ComboBox>(f, "comboBoxType");
                        // The types arrive from the server after the form is shown, so the test
                        // waits for all three.
                        ui.Until(() => types.Items.Count == 3);
                        shown = types.Items.Cast<string>().ToArray();
                        // Index 1, the second listed type, must be stored as type id 2.
                        types.SelectedIndex = 1;
                        Ui.Get<TextBox>(f, "textBoxFile").Text = file;
                        Ui.Click(f, "buttonUpload");
                    }
                };
                // With the local PicType table empty, the types have to come from the server.
                ClearPicTypes();
                Ui.Get<ListView>(list, "listViewCustoms").Items[0].Selected = true;
                Ui.Get<MenuItem>(list, "menuItemPicUpload").PerformClick();
                list.Close();
                Assert.Equal(new[] { "上传照片成功！" }, ui.Messages.ToArray());
            }
            Assert.Equal(new[] { "门头照片", "店内照片", "名片" }, shown);
            var photo = ServerFixture.Stored(s => s.Photos.Single(p => p.CustomId == ci.Id));
            Assert.Equal(2, photo.PicTypeId);
            Assert.Equal(bytes, File.ReadAllBytes(photo.File));
            File.Delete(file);
        }

        [Theory]
        [InlineData(false, true, "请选择照片类型！")]
        [InlineData(true, false, "请选择照片！")]
        public void AnUploadWithoutTypeOrFileIsRefused(bool pickType, bool giveFile, string message)
        {
            ServerFixture.Register();
            CustomInfo ci = Steps.NewCustom(Steps.Unique("缺选"));
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            using (Ui ui = new Ui())
            using (FormPicUpload form = new FormPicUpload())
            {
                ClearPicTypes();
                form.Custom = ci;
                form.Show();
                ComboBox types = Ui.Get<ComboBox>(form, "comboBoxType");
                ui.Until(() => types.Items.Count == 3);
                // An index of -1 leaves no type selected.
                types.SelectedIndex = pickType ? 0 : -1;
                // Adding ".none" names a file that does not exist.
                Ui.Get<TextBox>(form, "textBoxFile").Text = giveFile ? file : file + ".none";
                Ui.Click(form, "buttonUpload");
                ui.Until(() => ui.Messages.Count > 0);
                Assert.Equal(new[] { message }, ui.Messages.ToArray());
                form.Close();
            }
            Assert.False(ServerFixture.Stored(s => s.Photos.Any(p => p.CustomId == ci.Id)));
            File.Delete(file);
        }

        // The fix shows each value under its own name. Once closed, the form must stop watching
        // the GPS, whose reads put off its idle close.
        [Fact]
        public void ThePositionIsConfirmedByCellFromTheListForTheSelectedCustomer()
        {
            ServerFixture.Register();
            CustomInfo ci = Steps.NewCustom(Steps.Unique("基站"));
            Form confirm = null;
            string shown = null;
            Environment.SetEnvironmentVariable("GPSTRACER_CELL", "460,0,1234,5678");
            try
            {
                Steps.WithGps(() =>
                {
                    // The GPS is opened first, so the fix is there when the form's timer reads it.
                    GPSMgr.Instance.Open();
                    using (Ui ui = new Ui())
                    {
                        FormCustomList list = Steps.OpenList(ci.RealName, 0);
                        MenuItem position = Ui.Get<MenuItem>(list, "menuItemCustomPosition");
                        // The position item stays disabled until a customer is selected.
                        Assert.False(position.Enabled);
                        ui.OnForm = f =>
                        {
                            if (f is FormCustomPosition)
                            {
                                confirm = f;
                                // Runs one tick directly rather than waiting for the timer.
                                Ui.Call(f, "timerMoniter_Tick", f, EventArgs.Empty);
                                shown = Ui.Get<TextBox>(f, "textBoxLocation").Text;
                                Ui.Click(f, "buttonCell");
                            }
                        };
                        Ui.Get<ListView>(list, "listViewCustoms").Items[0].Selected = true;
                        Assert.True(position.Enabled);
                        position.PerformClick();
                        list.Close();
                        Assert.Equal(new[] { "位置确认成功！" }, ui.Messages.ToArray());
                        Assert.False(Ui.Get<Timer>(confirm, "timerMoniter").Enabled);
                    }
                });
            }
            finally
            {
                Environment.SetEnvironmentVariable("GPSTRACER_CELL", null);
            }
            // The longitude 114.3055 comes first, then the latitude 30.5928, each on its own line.
            Assert.Contains("经度：114.3055\r\n纬度：30.5928", shown);
            // The cell "460,0,1234,5678" is stored as 460.0.1234.5678. A confirmation by cell
            // leaves B and L at 0.
            Assert.Equal("460.0.1234.5678|0|0", ServerFixture.Stored(s => s.CustomPositions.Where(p => p.CustomId == ci.Id).Select(p => p.Cell + "|" + p.B + "|" + p.L).Single()));
        }

        private static void ClearPicTypes()
        {
            // Reaches the database's own connection to delete every row of the local PicType
            // table.
            using (System.Data.IDbCommand command = Ui.Get<System.Data.IDbConnection>(Database.Instance, "m_conn").CreateCommand())
            {
                command.CommandText = "delete from [PicType]";
                command.ExecuteNonQuery();
            }
        }
    }
}

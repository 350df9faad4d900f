using System;
using System.Linq;
using System.Windows.Forms;
using GPSTracer.WebService;
using Xunit;

namespace GPSTracer.Tests
{
    [Collection("program")]
    public class RegisterTests
    {
        /// <summary>
        /// Clearing RegInfo makes the form act unregistered; callers must restore it.
        /// </summary>
        private static FormRegister OpenUnregistered(Ui ui)
        {
            Database.Instance.RegInfo = null;
            FormRegister form = new FormRegister();
            form.Show();
            return form;
        }

        private static void Fill(FormRegister form, string company, string name, string mobile, string password)
        {
            Ui.Get<TextBox>(form, "textBoxCompanyId").Text = company;
            Ui.Get<TextBox>(form, "textBoxRealName").Text = name;
            Ui.Get<TextBox>(form, "textBoxUserName").Text = mobile;
            Ui.Get<TextBox>(form, "textBoxPassword").Text = password;
        }

        [Fact]
        public void RegisteringSavesTheRegistrationOnTheServerAndLocally()
        {
            string mobile = ServerFixture.NewMobile();
            Environment.SetEnvironmentVariable("GPSTRACER_SIM", mobile);
            using (Ui ui = new Ui())
            {
                Database.Instance.RegInfo = null;
                FormRegister form = new FormRegister();
                string prefilled = null;
                // Runs once the dialog is shown; the prefill is read before Fill overwrites it.
                ui.OnForm = f =>
                {
                    prefilled = Ui.Get<TextBox>(form, "textBoxUserName").Text;
                    Fill(form, "7", "李四", mobile, "secret1");
                    Ui.Click(form, "buttonRegister");
                };
                form.ShowDialog();
                // The user name is prefilled from GPSTRACER_SIM.
                Assert.Equal(mobile, prefilled);
                Assert.Equal(new[] { "注册成功！" }, ui.Messages.ToArray());
            }
            Environment.SetEnvironmentVariable("GPSTRACER_SIM", null);

            // RegInfo is cleared and then reloaded to prove the registration was saved locally,
            // not only held in memory.
            Database.Instance.RegInfo = null;
            Assert.True(Database.Instance.LoadRegInfo());
            Assert.Equal(mobile, Database.Instance.RegInfo.UserName);
            // The company id typed as text "7" is stored as the number 7.
            Assert.Equal(7, ServerFixture.Stored(s => s.Registrations.Single(r => r.UserName == mobile).CompanyId));
        }

        [Fact]
        public void ARefusedRegistrationShowsTheServersMessage()
        {
            RegInfo taken = ServerFixture.Register();
            using (Ui ui = new Ui())
            {
                FormRegister form = OpenUnregistered(ui);
                Fill(form, "1", "王五", taken.UserName, "123456");
                Ui.Click(form, "buttonRegister");
                // Until lets the message arrive after the click has returned.
                ui.Until(() => ui.Messages.Count > 0);
                Assert.Equal("该手机号已注册！", ui.Messages[0]);
                // A refused registration must leave the local registration empty.
                Assert.Null(Database.Instance.RegInfo);
                form.Dispose();
            }
            Database.Instance.RegInfo = taken;
        }

        /// <summary>
        /// Each row breaks one rule: empty or non-numeric company, a 10-digit mobile, 11 characters
        /// with a letter, and a 5-character password.
        /// </summary>
        [Theory]
        [InlineData("", "王五", "13912345678", "123456", "企业编号不能为空！")]
        [InlineData("12a", "王五", "13912345678", "123456", "请输入数字！")]
        [InlineData("1", "王五", "1391234567", "123456", "请输入11位手机号！")]
        [InlineData("1", "王五", "1391234567a", "123456", "请输入数字！")]
        [InlineData("1", "王五", "13912345678", "12345", "密码不能低于6位！")]
        public void InvalidInputIsRefusedBeforeTheServerIsAsked(string company, string name, string mobile, string password, string message)
        {
            RegInfo saved = Database.Instance.RegInfo;
            using (Ui ui = new Ui())
            {
                FormRegister form = OpenUnregistered(ui);
                Fill(form, company, name, mobile, password);
                Ui.Click(form, "buttonRegister");
                ui.Until(() => ui.Messages.Count > 0);
                Assert.Equal(message, ui.Messages[0]);
                // Nothing may reach the server for a refused mobile.
                Assert.Equal(0, ServerFixture.Stored(s => s.Registrations.Count(r => r.UserName == mobile)));
                form.Dispose();
            }
            Database.Instance.RegInfo = saved;
        }

        [Fact]
        public void ClosingTheRegistrationUnregisteredAsksAndThenQuits()
        {
            RegInfo saved = Database.Instance.RegInfo;
            Database.Instance.RegInfo = null;
            Program.m_bQuit = false;
            using (Ui ui = new Ui(DialogResult.No, DialogResult.Yes))
            {
                bool bStayedOpen = false;
                // FormMain shows the registration first; it is closed twice: "No" keeps it open.
                ui.OnForm = form =>
                {
                    if (form is FormRegister)
                    {
                        form.Close();
                        // Still visible after the first Close means No kept the form open.
                        bStayedOpen = form.Visible;
                        form.Close();
                    }
                };
                // The constructor alone shows the registration; main itself is never shown.
                new FormMain();
                Assert.True(bStayedOpen);
                Assert.Equal(new[] { "尚未注册，是否退出？", "尚未注册，是否退出？" }, ui.Messages.ToArray());
            }
            Assert.True(Program.m_bQuit);
            Program.m_bQuit = false;
            Database.Instance.RegInfo = saved;
        }
    }
}

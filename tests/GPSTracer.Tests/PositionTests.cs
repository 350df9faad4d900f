using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace GPSTracer.Tests
{
    [Collection("program")]
    public class PositionTests : IDisposable
    {
        /// <summary>
        /// xUnit creates one instance per test, so these are the settings from before each test,
        /// and Dispose puts them back.
        /// </summary>
        private readonly GPSMode m_mode = GPSMgr.Instance.Mode;
        private readonly int m_iMaxWait = GPSMgr.Instance.MaxWait;
        private readonly int m_iPreWait = GPSMgr.Instance.PreWait;
        private readonly bool m_bUseGPS = GPSMgr.Instance.UseGPS;

        public void Dispose()
        {
            // Setting a variable to null removes it from the process.
            Environment.SetEnvironmentVariable("GPSTRACER_GPS", null);
            Environment.SetEnvironmentVariable("GPSTRACER_CELL", null);
            GPSMgr gps = GPSMgr.Instance;
            gps.Close();
            gps.Mode = m_mode;
            gps.MaxWait = m_iMaxWait;
            gps.PreWait = m_iPreWait;
            gps.UseGPS = m_bUseGPS;
            // Restored settings are written back so that values saved by a test do not survive
            // into the next Load.
            Database.Instance.SaveGPS();
        }

        private static string Settings()
        {
            GPSMgr gps = GPSMgr.Instance;
            // Gives, for example, "KeepOpen False 12 6".
            return gps.Mode + " " + gps.UseGPS + " " + gps.MaxWait + " " + gps.PreWait;
        }

        [Fact]
        public void OpeningTheGpsShowsItsFixAndTheCell()
        {
            Environment.SetEnvironmentVariable("GPSTRACER_GPS", "30.5,114.25,6");
            Environment.SetEnvironmentVariable("GPSTRACER_CELL", "460,0,1234,5678");
            // The GPS is closed first so that buttonGPS opens it with the variables above.
            GPSMgr.Instance.Close();
            using (Ui ui = new Ui())
            using (FormCfgPosition form = new FormCfgPosition())
            {
                form.Show();
                TextBox location = Ui.Get<TextBox>(form, "textBoxLocation");
                Assert.Equal("基站:460.0.1234.5678", Ui.Get<Label>(form, "labelCellInfo").Text);
                Assert.Equal("当前无可用位置信息！", location.Text);
                Assert.NotEqual("", Ui.Get<Label>(form, "labelGPSStatus").Text);
                // The form's monitor timer shows the fix every 10 s; made faster here.
                Ui.Get<Timer>(form, "timerMoniter").Interval = 100;
                Ui.Click(form, "buttonGPS");
                Assert.True(GPSMgr.Instance.Opened);
                ui.Until(() => location.Text.Contains("可见卫星：6"));
                Assert.Contains("经度：114.25", location.Text);
                Assert.Contains("纬度：30.5", location.Text);
                form.Close();
                // No message box may have been shown.
                Assert.Empty(ui.Messages);
            }
        }

        /// <summary>
        /// Yes keeps the edited values; No keeps the earlier ones, both in memory and after a
        /// reload.
        /// </summary>
        [Theory]
        [InlineData(DialogResult.Yes, "KeepOpen False 12 6")]
        [InlineData(DialogResult.No, "OpenClose True 5 3")]
        public void ChangedSettingsAreAppliedAndSavedOnlyWhenConfirmed(DialogResult answer, string settings)
        {
            ServerFixture.Register();
            GPSMgr gps = GPSMgr.Instance;
            gps.Mode = GPSMode.OpenClose;
            gps.UseGPS = true;
            gps.MaxWait = 5;
            gps.PreWait = 3;
            Database.Instance.SaveGPS();
            using (Ui ui = new Ui(answer))
            using (FormCfgPosition form = new FormCfgPosition())
            {
                form.Show();
                Ui.Get<RadioButton>(form, "radioButtonGPSKeepOpen").Checked = true;
                Ui.Get<CheckBox>(form, "checkBoxUseGPS").Checked = false;
                Ui.Get<NumericUpDown>(form, "numericUpDownMaxWait").Value = 12;
                Ui.Get<NumericUpDown>(form, "numericUpDownPreWait").Value = 6;
                form.Close();
                Assert.Equal(new[] { "设置改变，是否保存？" }, ui.Messages.ToArray());
            }
            Assert.Equal(settings, Settings());
            // Memory is reset to the old values before Load, so the second check proves what was
            // stored.
            gps.Mode = GPSMode.OpenClose;
            gps.UseGPS = true;
            gps.MaxWait = 5;
            gps.PreWait = 3;
            StartTests.Load();
            Assert.Equal(settings, Settings());
        }

        [Theory]
        [InlineData(GPSMode.OpenClose, 6, false)]
        [InlineData(GPSMode.OpenClose, 4, true)]
        [InlineData(GPSMode.KeepOpen, 6, true)]
        public void CheckClosesTheGpsAfterTheIdleLimitOnlyInOpenCloseMode(GPSMode mode, int idleMinutes, bool open)
        {
            GPSMgr gps = GPSMgr.Instance;
            gps.Mode = mode;
            gps.MaxWait = 5;
            gps.Open();
            // Back-dates the private field m_dtLast; renaming it breaks this line. With MaxWait 5,
            // an idle time of 6 minutes is over the limit and 4 is not.
            typeof(GPSMgr).GetField("m_dtLast", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(gps, DateTime.Now.AddMinutes(-idleMinutes));
            gps.Check();
            Assert.Equal(open, gps.Opened);
        }
    }
}

/*
 * Lets the user confirm where a visit took place, using either the latest GPS fix or the current
 * cell tower, and sends that choice to the web service. Load reads the cell tower once and enables
 * the cell button only if one was found. A 10-second timer refreshes the status dot, the text box
 * and the GPS button from GPSMgr's last position, keeping that position in pos. Both confirm
 * buttons build a VisitPosition for Visit, which the caller sets before showing the form.
 * UpdateVisitPos submits it and closes the dialog with OK only when the service reports success.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Media;

using Database = GPSTracer.Database;

namespace GPSTracer
{
    public partial class FormVisitPosition : Form
    {
        private WebService.VisitInfo m_visitInfo;
        /// <summary>
        /// Set once in Load; buttonCell_Click sends its text form.
        /// </summary>
        private Microsoft.Wireless.CellTowerInfo cti;
        /// <summary>
        /// Holds the position seen at the last timer tick, so the GPS button sends the coordinates
        /// currently displayed rather than a newer fix.
        /// </summary>
        private GPSPacket.GpsPosition pos;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label labelCellInfo;
        private System.Windows.Forms.TextBox textBoxLocation;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Timer timerMoniter;
        private System.Windows.Forms.Label labelGPSStatus;
        private System.Windows.Forms.Button buttonGPS;
        private System.Windows.Forms.Button buttonCell;
        private System.ComponentModel.IContainer components = null;

        public FormVisitPosition()
        {
            InitializeComponent();
        }

        public WebService.VisitInfo Visit
        {
            get
            {
                return m_visitInfo;
            }
            set
            {
                m_visitInfo = value;
            }
        }

        private void FormPosConfirm_Load(object sender, EventArgs e)
        {
            cti = new Microsoft.Wireless.CellTower().GetCellTowerInfo();
            if (cti != null)
            {
                labelCellInfo.Text = "基站:" + cti.ToString();
                buttonCell.Enabled = true;
            }
            else
            {
                buttonCell.Enabled = false;
            }
        }

        private void timerMoniter_Tick(object sender, EventArgs e)
        {
            UpdateGPSStatus();
        }

        private void UpdateGPSStatus()
        {
            GPSMgr gpsmgr = GPSMgr.Instance;
            // The dot turns green while the GPS manager reports itself opened, and red otherwise.
            labelGPSStatus.ForeColor = gpsmgr.Opened ? System.Drawing.Color.Green : System.Drawing.Color.Red;

            pos = gpsmgr.LastPosition;
            if(pos != null)
            {
                // Disabled unless both latitude and longitude are valid, so a click only ever sees
                // a pos with usable coordinates.
                buttonGPS.Enabled = false;
                string strPos = "";
                if(pos.LatitudeValid && pos.LongitudeValid)
                {
                    buttonGPS.Enabled = true;
                    strPos += string.Format("经度：{0}\r\n纬度：{1}\r\n", pos.Longitude, pos.Latitude);
                }

                if (pos.SatellitesInViewCountValid)
                {
                    strPos += string.Format("可见卫星：{0}\r\n", pos.SatellitesInViewCount);
                }

                // The string stays empty when neither the coordinates nor the satellite count is
                // valid.
                if(strPos == "")
                {
                    textBoxLocation.Text = "当前无可用位置信息！";
                }
                else
                {
                    textBoxLocation.Text = strPos;
                }
            }
            else
            {
                buttonGPS.Enabled = false;
                textBoxLocation.Text = "当前无可用位置信息！";
            }
        }

        private void buttonOkGPS_Click(object sender, EventArgs e)
        {
            WebService.VisitPosition cpi = new WebService.VisitPosition();
            cpi.VisitId = Visit.Id;
            // An empty Cell with B set to latitude and L set to longitude marks a GPS-based
            // confirmation.
            cpi.Cell = "";
            cpi.B = pos.Latitude;
            cpi.L = pos.Longitude;
            UpdateVisitPos(cpi);
        }

        private void buttonCell_Click(object sender, EventArgs e)
        {
            WebService.VisitPosition cpi = new WebService.VisitPosition();
            cpi.VisitId = Visit.Id;
            cpi.Cell = cti.ToString();
            // A cell-based confirmation sends zero coordinates together with the tower text.
            cpi.B = 0;
            cpi.L = 0;
            UpdateVisitPos(cpi);
        }

        private void UpdateVisitPos(WebService.VisitPosition cpi)
        {
            try
            {
                WebService.GPSCheck gpsChk = new WebService.GPSCheck();
                // Submitted under the registered user name. A false result or an exception both
                // show the failure message and leave the dialog open for another attempt.
                if (gpsChk.VisitPos(Database.Instance.RegInfo.UserName, cpi))
                {
                    MessageBox.Show("位置确认成功！", "恭喜", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    // Assigning DialogResult on a modal form closes it and returns OK to the
                    // caller.
                    this.DialogResult = DialogResult.OK;
                }
                else
                {
                    MessageBox.Show("位置确认失败！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                MessageBox.Show("位置确认失败！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
        }
    }
}

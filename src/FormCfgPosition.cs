/*
 * Shows and edits the GPS positioning settings kept on the shared GPSMgr instance. On load it
 * copies the manager's flags, mode and wait values into the controls, shows cell tower info and
 * starts a status timer if GPS is already open. While the form is open, the timer and the start
 * button refresh the status light and the position text. On close it compares the controls with
 * the manager. If anything differs and the user agrees, it writes the values back and persists
 * them through Database.Instance.SaveGPS.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GPSPacket;
using Microsoft.Wireless;

namespace GPSTracer
{
	public class FormCfgPosition : System.Windows.Forms.Form
	{
		/// <summary>
		/// The mode read from the manager at load time. On close it is compared with the radio
		/// buttons to detect a change.
		/// </summary>
		GPSMode m_gpsMode;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Timer timerMoniter;
		private System.Windows.Forms.TextBox textBoxLocation;
		private System.Windows.Forms.Button buttonGPS;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelGPSStatus;
        private GroupBox groupBoxGPS;
		private System.Windows.Forms.RadioButton radioButtonGPSOpenClose;
		private System.Windows.Forms.RadioButton radioButtonGPSKeepOpen;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown numericUpDownMaxWait;
		private System.Windows.Forms.CheckBox checkBoxUseCell;
		private System.Windows.Forms.Label labelCellInfo;
        private System.ComponentModel.IContainer components = null;
        private CheckBox checkBoxUseGPS;
        private Label label5;
        private Label label4;
        private NumericUpDown numericUpDownPreWait;

		public FormCfgPosition()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// The order matters here. The controls take the manager's values before the timer and
		/// UpdateGPSStatus run, so the first status shown matches the current state.
		/// </summary>
		private void FormDeviceMgr_Load(object sender, System.EventArgs e)
		{
            CellTowerInfo cell = new CellTower().GetCellTowerInfo();
            if (cell != null)
            {
                // The designer's default "fetch failed" text is left in place when no cell tower
                // info is returned.
                this.labelCellInfo.Text = "基站:" + cell.ToString();
            }
            GPSMgr mgr = GPSMgr.Instance;

            this.checkBoxUseGPS.Checked = mgr.UseGPS;
            this.checkBoxUseCell.Checked = mgr.UseCell;
            m_gpsMode = mgr.Mode;


            // Only the KeepOpen button is set explicitly. Checking it clears OpenClose in the same
            // group. When it is false, the designer's default of OpenClose stays checked.
            this.radioButtonGPSKeepOpen.Checked = (m_gpsMode == GPSMode.KeepOpen);

            this.buttonGPS.Text = "开启";
            // The start button is usable only while GPS is closed. The timer polls only while it
            // is open.
            this.buttonGPS.Enabled = !mgr.Opened;

            this.timerMoniter.Enabled = mgr.Opened;

            // NumericUpDown rejects a Value outside its Minimum..Maximum. That range is 2..30 here
            // and 2..10 for PreWait, so the manager's stored values must fall inside these bounds.
            this.numericUpDownMaxWait.Value = mgr.MaxWait;
            this.numericUpDownPreWait.Value = mgr.PreWait;

            this.UpdateGPSStatus();

		}

		private void FormDeviceMgr_Closed(object sender, System.EventArgs e)
		{
            GPSMgr mgr = GPSMgr.Instance;
            // Any single difference in mode, GPS or cell flags, or either wait value triggers the
            // save prompt. If nothing changed, the form closes silently.
            if ((m_gpsMode == GPSMode.KeepOpen && this.radioButtonGPSOpenClose.Checked) ||
                (m_gpsMode == GPSMode.OpenClose && this.radioButtonGPSKeepOpen.Checked) ||
                (mgr.UseGPS != this.checkBoxUseGPS.Checked) || (mgr.UseCell != this.checkBoxUseCell.Checked) ||
                (mgr.MaxWait != (int)this.numericUpDownMaxWait.Value) ||
                (mgr.PreWait != (int)this.numericUpDownPreWait.Value))
            {
                if (MessageBox.Show("设置改变，是否保存？", "请确认", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    mgr.Mode = this.radioButtonGPSKeepOpen.Checked ? GPSMode.KeepOpen : GPSMode.OpenClose;
                    mgr.MaxWait = (int)this.numericUpDownMaxWait.Value;
                    mgr.PreWait = (int)this.numericUpDownPreWait.Value;
                    mgr.UseGPS = checkBoxUseGPS.Checked;
                    mgr.UseCell = checkBoxUseCell.Checked;
                    // The new values go on the manager first, then SaveGPS persists them.
                    Database.Instance.SaveGPS();
                }
            }
            // The timer is stopped whether or not settings were saved, so ticks don't reach a
            // closed form.
            this.timerMoniter.Enabled = false;
        }

		private void timerMoniter_Tick(object sender, System.EventArgs e)
		{
			UpdateGPSStatus();
		}

		/// <summary>
		/// The status light turns green when the manager reports GPS open and red otherwise. The
		/// text box lists longitude and latitude only when both are valid, then the satellite count
		/// if valid. With no position, or no valid field, it shows the "no position available"
		/// message.
		/// </summary>
		private void UpdateGPSStatus()
		{
			GPSMgr mgr = GPSMgr.Instance;

			labelGPSStatus.ForeColor = mgr.Opened ? Color.Green : Color.Red;

			GpsPosition position = mgr.LastPosition;

			if (position != null)
			{
				string strLocation = "";
				if (position.LatitudeValid && position.LongitudeValid)
				{
					strLocation += string.Format("经度：{0}\r\n纬度：{1}\r\n", position.Longitude, position.Latitude);
				}
				if (position.SatellitesInViewCountValid)
				{
					strLocation += string.Format("可见卫星：{0}\r\n", position.SatellitesInViewCount);
				}

				if (strLocation == "")
				{
					textBoxLocation.Text = "当前无可用位置信息！";
				}
				else
				{
					textBoxLocation.Text = strLocation;
				}
			}
			else
			{
				textBoxLocation.Text = "当前无可用位置信息！";
			}
		}

		/// <summary>
		/// This does nothing when GPS is already open. The button stays enabled if Open did not
		/// succeed, but the timer is started either way.
		/// </summary>
		private void buttonGPS_Click(object sender, System.EventArgs e)
		{
            GPSMgr mgr = GPSMgr.Instance;

			if (!mgr.Opened)
			{
				mgr.Open();

				this.buttonGPS.Enabled = !mgr.Opened;
				this.timerMoniter.Enabled = true;
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
        /// <summary>
        /// The timer interval is 10000 ms, so status refreshes every 10 seconds. The cell checkbox
        /// is created hidden, yet its value is still loaded and compared.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.timerMoniter = new System.Windows.Forms.Timer();
            this.textBoxLocation = new System.Windows.Forms.TextBox();
            this.buttonGPS = new System.Windows.Forms.Button();
            this.labelGPSStatus = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.labelCellInfo = new System.Windows.Forms.Label();
            this.checkBoxUseCell = new System.Windows.Forms.CheckBox();
            this.checkBoxUseGPS = new System.Windows.Forms.CheckBox();
            this.groupBoxGPS = new GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.numericUpDownPreWait = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.numericUpDownMaxWait = new System.Windows.Forms.NumericUpDown();
            this.radioButtonGPSOpenClose = new System.Windows.Forms.RadioButton();
            this.radioButtonGPSKeepOpen = new System.Windows.Forms.RadioButton();
            this.groupBoxGPS.SuspendLayout();
            this.SuspendLayout();
            // 
            // timerMoniter
            // 
            this.timerMoniter.Interval = 10000;
            this.timerMoniter.Tick += new System.EventHandler(this.timerMoniter_Tick);
            // 
            // textBoxLocation
            // 
            this.textBoxLocation.Location = new System.Drawing.Point(15, 153);
            this.textBoxLocation.Multiline = true;
            this.textBoxLocation.Name = "textBoxLocation";
            this.textBoxLocation.ReadOnly = true;
            this.textBoxLocation.Size = new System.Drawing.Size(206, 60);
            this.textBoxLocation.TabIndex = 3;
            // 
            // buttonGPS
            // 
            this.buttonGPS.Location = new System.Drawing.Point(167, 127);
            this.buttonGPS.Name = "buttonGPS";
            this.buttonGPS.Size = new System.Drawing.Size(49, 20);
            this.buttonGPS.TabIndex = 2;
            this.buttonGPS.Text = "启动";
            this.buttonGPS.Click += new System.EventHandler(this.buttonGPS_Click);
            // 
            // labelGPSStatus
            // 
            this.labelGPSStatus.ForeColor = System.Drawing.Color.Red;
            this.labelGPSStatus.Location = new System.Drawing.Point(103, 127);
            this.labelGPSStatus.Name = "labelGPSStatus";
            this.labelGPSStatus.Size = new System.Drawing.Size(58, 20);
            this.labelGPSStatus.Text = "●";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(23, 127);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 20);
            this.label1.Text = "GPS状态:";
            // 
            // labelCellInfo
            // 
            this.labelCellInfo.Location = new System.Drawing.Point(15, 230);
            this.labelCellInfo.Name = "labelCellInfo";
            this.labelCellInfo.Size = new System.Drawing.Size(206, 20);
            this.labelCellInfo.Text = "基站:获取失败...";
            // 
            // checkBoxUseCell
            // 
            this.checkBoxUseCell.Location = new System.Drawing.Point(116, 3);
            this.checkBoxUseCell.Name = "checkBoxUseCell";
            this.checkBoxUseCell.Size = new System.Drawing.Size(121, 20);
            this.checkBoxUseCell.TabIndex = 1;
            this.checkBoxUseCell.Text = "启用基站定位";
            this.checkBoxUseCell.Visible = false;
            // 
            // checkBoxUseGPS
            // 
            this.checkBoxUseGPS.Location = new System.Drawing.Point(3, 3);
            this.checkBoxUseGPS.Name = "checkBoxUseGPS";
            this.checkBoxUseGPS.Size = new System.Drawing.Size(107, 20);
            this.checkBoxUseGPS.TabIndex = 0;
            this.checkBoxUseGPS.Text = "启用GPS定位";
            // 
            // groupBoxGPS
            // 
            this.groupBoxGPS.Controls.Add(this.label5);
            this.groupBoxGPS.Controls.Add(this.label4);
            this.groupBoxGPS.Controls.Add(this.label3);
            this.groupBoxGPS.Controls.Add(this.numericUpDownPreWait);
            this.groupBoxGPS.Controls.Add(this.label2);
            this.groupBoxGPS.Controls.Add(this.numericUpDownMaxWait);
            this.groupBoxGPS.Controls.Add(this.radioButtonGPSOpenClose);
            this.groupBoxGPS.Controls.Add(this.radioButtonGPSKeepOpen);
            this.groupBoxGPS.Location = new System.Drawing.Point(3, 29);
            this.groupBoxGPS.Name = "groupBoxGPS";
            this.groupBoxGPS.Size = new System.Drawing.Size(234, 92);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(158, 36);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(60, 20);
            this.label5.Text = "分钟";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(20, 36);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(87, 20);
            this.label4.Text = "GPS提前打开";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(158, 63);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(60, 20);
            this.label3.Text = "分钟关闭";
            // 
            // numericUpDownPreWait
            // 
            this.numericUpDownPreWait.Location = new System.Drawing.Point(113, 34);
            this.numericUpDownPreWait.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownPreWait.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numericUpDownPreWait.Name = "numericUpDownPreWait";
            this.numericUpDownPreWait.Size = new System.Drawing.Size(39, 22);
            this.numericUpDownPreWait.TabIndex = 2;
            this.numericUpDownPreWait.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(20, 63);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(87, 20);
            this.label2.Text = "GPS最长空闲";
            // 
            // numericUpDownMaxWait
            // 
            this.numericUpDownMaxWait.Location = new System.Drawing.Point(113, 61);
            this.numericUpDownMaxWait.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.numericUpDownMaxWait.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numericUpDownMaxWait.Name = "numericUpDownMaxWait";
            this.numericUpDownMaxWait.Size = new System.Drawing.Size(39, 22);
            this.numericUpDownMaxWait.TabIndex = 2;
            this.numericUpDownMaxWait.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // radioButtonGPSOpenClose
            // 
            this.radioButtonGPSOpenClose.Checked = true;
            this.radioButtonGPSOpenClose.Location = new System.Drawing.Point(122, 9);
            this.radioButtonGPSOpenClose.Name = "radioButtonGPSOpenClose";
            this.radioButtonGPSOpenClose.Size = new System.Drawing.Size(96, 22);
            this.radioButtonGPSOpenClose.TabIndex = 1;
            this.radioButtonGPSOpenClose.Text = "使用后关闭";
            // 
            // radioButtonGPSKeepOpen
            // 
            this.radioButtonGPSKeepOpen.Location = new System.Drawing.Point(20, 9);
            this.radioButtonGPSKeepOpen.Name = "radioButtonGPSKeepOpen";
            this.radioButtonGPSKeepOpen.Size = new System.Drawing.Size(96, 22);
            this.radioButtonGPSKeepOpen.TabIndex = 0;
            this.radioButtonGPSKeepOpen.TabStop = false;
            this.radioButtonGPSKeepOpen.Text = "保持连接";
            // 
            // FormCfgPosition
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.checkBoxUseGPS);
            this.Controls.Add(this.checkBoxUseCell);
            this.Controls.Add(this.labelCellInfo);
            this.Controls.Add(this.groupBoxGPS);
            this.Controls.Add(this.textBoxLocation);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelGPSStatus);
            this.Controls.Add(this.buttonGPS);
            this.Menu = this.mainMenu1;
            this.Name = "FormCfgPosition";
            this.Text = "GPS设置";
            this.Load += new System.EventHandler(this.FormDeviceMgr_Load);
            this.Closed += new System.EventHandler(this.FormDeviceMgr_Closed);
            this.groupBoxGPS.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}

/*
 * Confirms a customer's location, either by GPS coordinates or by the current cell tower, and
 * sends it to the GPSCheck web service. Load shows the customer's name and reads the tower once;
 * every ten seconds a timer takes the latest fix from GPSMgr, and the GPS button is enabled only
 * while that fix has both latitude and longitude. Each confirm button builds a CustomPositionInfo
 * for UpdateCustomPos. On success that method sets DialogResult to OK, which closes the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Wireless;

namespace GPSTracer {
	/// <summary>
	/// 客户位置确认窗口
	/// </summary>
	public class FormCustomPosition : System.Windows.Forms.Form
	{
		WebService.CustomInfo m_customInfo = null;
		/// <summary>
		/// 当前客户
		/// </summary>
		public WebService.CustomInfo Custom
		{
			get{ return m_customInfo;}
			set{ m_customInfo = value;}
		}

		/// <summary>
		/// cti is read once in Load; pos is replaced on every timer tick.
		/// </summary>
		Microsoft.Wireless.CellTowerInfo cti = null;
		GPSPacket.GpsPosition pos = null;

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label labelCellInfo;
		private System.Windows.Forms.TextBox textBoxLocation;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Timer timerMoniter;
		private System.Windows.Forms.Label labelGPSStatus;
		private System.Windows.Forms.Button buttonGPS;
		private System.Windows.Forms.Button buttonCell;
		private System.Windows.Forms.Label labelCustom;
		private System.ComponentModel.IContainer components = null;

		public FormCustomPosition()
		{
			InitializeComponent();
		}

		private void FormPosConfirm_Load(object sender, System.EventArgs e)
		{
			// 客户名称
			this.labelCustom.Text += m_customInfo.RealName;

			// 获取基站
			cti = new Microsoft.Wireless.CellTower().GetCellTowerInfo();
			// The cell confirm button is usable only when tower information was obtained.
			if (cti != null) {
				this.labelCellInfo.Text = "基站:" + cti.ToString();
				this.buttonCell.Enabled = true;
			}
			else {
				this.buttonCell.Enabled = false;
			}
		}

		private void FormPosConfirm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The timer outlives the closed form; left running it would go on reading the GPS,
			// and every read puts off the GPS's idle close.
			this.timerMoniter.Enabled = false;
		}

		private void timerMoniter_Tick(object sender, System.EventArgs e)
		{
			// 监听GPS
			UpdateGPSStatus();
		}

		/// <summary>
		/// Load does not call this method, so the GPS button stays disabled until the first tick,
		/// ten seconds after the timer starts.
		/// </summary>
		private void UpdateGPSStatus()
		{
			// 显示GPS状态
			GPSMgr gpsMgr = GPSMgr.Instance;
			this.labelGPSStatus.ForeColor = gpsMgr.Opened ? Color.Green : Color.Red;

			// 读取最新位置
			this.pos = gpsMgr.LastPosition;
			if (this.pos != null) 
			{
				// Disabled first, then re-enabled only when both coordinates are valid, so a fix
				// with only a satellite count cannot be confirmed.
				this.buttonGPS.Enabled = false;
				string strText = "";
				if(this.pos.LatitudeValid  && this.pos.LongitudeValid)
				{
					this.buttonGPS.Enabled = true;
					strText += String.Format("经度：{0}\r\n纬度：{1}\r\n", this.pos.Longitude, this.pos.Latitude);
				}
				if(this.pos.SatellitesInViewCountValid)
				{
					strText += String.Format("可见卫星：{0}\r\n", this.pos.SatellitesInViewCount);
				}
				// Empty when neither the coordinates nor the satellite count are valid.
				if(strText == "")
				{
					this.textBoxLocation.Text = "当前无可用位置信息！";
				}
				else
				{
					this.textBoxLocation.Text = strText;
				}
			}
			else
			{
				this.buttonGPS.Enabled = false;
				this.textBoxLocation.Text = "当前无可用位置信息！";
			}
		}

		private void buttonOkGPS_Click(object sender, System.EventArgs e)
		{
			// GPS确认
			WebService.CustomPositionInfo cpi = new WebService.CustomPositionInfo();

			cpi.Id = this.Custom.Id;
			cpi.Cell = "";
			// B gets the latitude and L the longitude, taken from the fix read at the last tick.
			cpi.B = this.pos.Latitude.ToString();
			cpi.L = this.pos.Longitude.ToString();

			UpdateCustomPos(cpi);
		}

		private void buttonCell_Click(object sender, System.EventArgs e)
		{
			// 基站确认
			WebService.CustomPositionInfo cpi = new WebService.CustomPositionInfo();

			cpi.Id = this.Custom.Id;
			cpi.Cell = this.cti.ToString();
			// A tower confirmation sends "0" for both coordinates and the tower text in Cell.
			cpi.B = "0";
			cpi.L = "0";
			
			UpdateCustomPos(cpi);
		}

		private void UpdateCustomPos(WebService.CustomPositionInfo cpi)
		{
			try
			{
				GPSTracer.WebService.GPSCheck  objService = new GPSTracer.WebService.GPSCheck();
				// A false result or an exception shows the failure message and leaves the form
				// open, so the user can try again with either button.
				if(objService.ModifyCustomPosition(Database.Instance.RegInfo.UserName, cpi))
				{
					MessageBox.Show("位置确认成功！", "恭喜", 
						MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
					DialogResult = DialogResult.OK;
				}
				else
				{
					MessageBox.Show("位置确认失败！", "错误", 
						MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex.Message);
				MessageBox.Show("位置确认失败！", "错误", 
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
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

		#region Windows Forms Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.labelCellInfo = new System.Windows.Forms.Label();
			this.textBoxLocation = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.components = new System.ComponentModel.Container();
			this.timerMoniter = new System.Windows.Forms.Timer(this.components);
			this.labelGPSStatus = new System.Windows.Forms.Label();
			this.buttonGPS = new System.Windows.Forms.Button();
			this.buttonCell = new System.Windows.Forms.Button();
			this.labelCustom = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelCellInfo
			// 
			this.labelCellInfo.Location = new System.Drawing.Point(14, 154);
			this.labelCellInfo.Name = "labelCellInfo";
			this.labelCellInfo.Size = new System.Drawing.Size(130, 54);
			this.labelCellInfo.Text = "基站:获取失败...";
            // 
            // textBoxLocation
            // 
            this.textBoxLocation.Location = new System.Drawing.Point(14, 77);
			this.textBoxLocation.Multiline = true;
			this.textBoxLocation.Name = "textBoxLocation";
			this.textBoxLocation.ReadOnly = true;
			this.textBoxLocation.Size = new System.Drawing.Size(206, 60);
			this.textBoxLocation.TabIndex = 6;

			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(22, 51);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(74, 20);
			this.label1.Text = "GPS状态:";
			// 
			// timerMoniter
			// 
			this.timerMoniter.Enabled = true;
			this.timerMoniter.Interval = 10000;
			this.timerMoniter.Tick += new System.EventHandler(this.timerMoniter_Tick);
			// 
			// labelGPSStatus
			// 
			this.labelGPSStatus.ForeColor = System.Drawing.Color.Red;
			this.labelGPSStatus.Location = new System.Drawing.Point(102, 51);
			this.labelGPSStatus.Name = "labelGPSStatus";
			this.labelGPSStatus.Size = new System.Drawing.Size(42, 20);
			this.labelGPSStatus.Text = "●";
			// 
			// buttonGPS
			// 
			this.buttonGPS.Enabled = false;
			this.buttonGPS.Location = new System.Drawing.Point(148, 51);
			this.buttonGPS.Name = "buttonGPS";
			this.buttonGPS.Size = new System.Drawing.Size(72, 20);
			this.buttonGPS.TabIndex = 10;
			this.buttonGPS.Text = "GPS确认";
			this.buttonGPS.Click += new System.EventHandler(this.buttonOkGPS_Click);
			// 
			// buttonCell
			// 
			this.buttonCell.Enabled = false;
			this.buttonCell.Location = new System.Drawing.Point(148, 154);
			this.buttonCell.Name = "buttonCell";
			this.buttonCell.Size = new System.Drawing.Size(72, 20);
			this.buttonCell.TabIndex = 10;
			this.buttonCell.Text = "基站确认";
			this.buttonCell.Click += new System.EventHandler(this.buttonCell_Click);
			// 
			// labelCustom
			// 
			this.labelCustom.Location = new System.Drawing.Point(14, 15);
			this.labelCustom.Name = "labelCustom";
			this.labelCustom.Size = new System.Drawing.Size(206, 20);
			this.labelCustom.Text = "客户姓名：";
			// 
			// FormCustomPosition
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.labelCustom);
			this.Controls.Add(this.buttonCell);
			this.Controls.Add(this.buttonGPS);
			this.Controls.Add(this.labelGPSStatus);
			this.Controls.Add(this.labelCellInfo);
			this.Controls.Add(this.textBoxLocation);
			this.Controls.Add(this.label1);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "FormCustomPosition";
			this.Text = "位置确认";
			this.Load += new System.EventHandler(this.FormPosConfirm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormPosConfirm_Closing);
			this.ResumeLayout(false);
		}
		#endregion

	}
}

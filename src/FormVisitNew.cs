/*
 * Creates a visit record for a customer and sends it to the GPSCheck web service. On success it
 * can offer to create a reminder clock prefilled from the visit. The customer must be set through
 * Custom before the form loads. Its name labels the form, its Id goes into the record and it feeds
 * the reminder text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GPSTracer.WebService;

namespace GPSTracer
{
	public class FormVisitNew : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label labelCustom;
		public System.Windows.Forms.RadioButton radioButtonPhone;
		public System.Windows.Forms.RadioButton radioButtonVisit;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		public System.Windows.Forms.TextBox textBoxContent;
		public System.Windows.Forms.DateTimePicker dateTimePickerVisit;
		private System.Windows.Forms.Panel panelVisit;
		private System.Windows.Forms.Button buttonCancel;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanelVisit;
		private System.Windows.Forms.MenuItem menuItemCustomDetial;
		private System.Windows.Forms.Button button1;
        private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Load, OK and the detail menu all dereference this, so it must be non-null before
		/// ShowDialog.
		/// </summary>
		private CustomInfo m_customInfo;

		public FormVisitNew()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.labelCustom = new System.Windows.Forms.Label();
			this.radioButtonPhone = new System.Windows.Forms.RadioButton();
			this.radioButtonVisit = new System.Windows.Forms.RadioButton();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.textBoxContent = new System.Windows.Forms.TextBox();
			this.dateTimePickerVisit = new System.Windows.Forms.DateTimePicker();
			this.panelVisit = new System.Windows.Forms.Panel();
			this.button1 = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.inputPanelVisit = new Microsoft.WindowsCE.Forms.InputPanel();
			this.menuItemCustomDetial = new System.Windows.Forms.MenuItem();
			this.panelVisit.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItemCustomDetial);
			// 
			// menuItemCustomDetial
			// 
			this.menuItemCustomDetial.Text = "客户详情";
			this.menuItemCustomDetial.Click += new System.EventHandler(this.menuItemCustomDetial_Click);
			// 
			// labelCustom
			// 
			this.labelCustom.Location = new System.Drawing.Point(13, 12);
			this.labelCustom.Name = "labelCustom";
			this.labelCustom.Size = new System.Drawing.Size(206, 20);
			this.labelCustom.Text = "姓名：";
			// 
			// radioButtonPhone
			// 
			this.radioButtonPhone.Checked = true;
			this.radioButtonPhone.Location = new System.Drawing.Point(13, 35);
			this.radioButtonPhone.Name = "radioButtonPhone";
			this.radioButtonPhone.Size = new System.Drawing.Size(100, 20);
			this.radioButtonPhone.TabIndex = 0;
			this.radioButtonPhone.Text = "电话回访";
			// 
			// radioButtonVisit
			// 
			this.radioButtonVisit.Location = new System.Drawing.Point(119, 35);
			this.radioButtonVisit.Name = "radioButtonVisit";
			this.radioButtonVisit.Size = new System.Drawing.Size(100, 20);
			this.radioButtonVisit.TabIndex = 1;
			this.radioButtonVisit.TabStop = false;
			this.radioButtonVisit.Text = "见面回访";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(13, 69);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(75, 20);
			this.label3.Text = "回访时间：";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(13, 97);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(206, 20);
			this.label4.Text = "回访目的:(200字内)";
			// 
			// textBoxContent
			// 
			this.textBoxContent.Location = new System.Drawing.Point(13, 120);
			this.textBoxContent.MaxLength = 200;
			this.textBoxContent.Multiline = true;
			this.textBoxContent.Name = "textBoxContent";
			this.textBoxContent.Size = new System.Drawing.Size(206, 88);
			this.textBoxContent.TabIndex = 3;
			// 
			// dateTimePickerVisit
			// 
			this.dateTimePickerVisit.CustomFormat = "yyyy-MM-dd HH:mm";
			this.dateTimePickerVisit.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimePickerVisit.Location = new System.Drawing.Point(94, 67);
			this.dateTimePickerVisit.Name = "dateTimePickerVisit";
			this.dateTimePickerVisit.Size = new System.Drawing.Size(125, 22);
			this.dateTimePickerVisit.TabIndex = 2;
			// 
			// panelVisit
			// 
			this.panelVisit.AutoScroll = true;
			this.panelVisit.Controls.Add(this.button1);
			this.panelVisit.Controls.Add(this.buttonCancel);
			this.panelVisit.Controls.Add(this.textBoxContent);
			this.panelVisit.Controls.Add(this.dateTimePickerVisit);
			this.panelVisit.Controls.Add(this.radioButtonVisit);
			this.panelVisit.Controls.Add(this.radioButtonPhone);
			this.panelVisit.Controls.Add(this.label4);
			this.panelVisit.Controls.Add(this.label3);
			this.panelVisit.Controls.Add(this.labelCustom);
			this.panelVisit.Location = new System.Drawing.Point(0, 0);
			this.panelVisit.Name = "panelVisit";
			this.panelVisit.Size = new System.Drawing.Size(240, 268);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(69, 218);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(72, 20);
			this.button1.TabIndex = 5;
			this.button1.Text = "确认";
			this.button1.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(147, 218);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(72, 20);
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = "取消";
			//
			// inputPanelVisit
			// 
			this.inputPanelVisit.EnabledChanged += new System.EventHandler(this.inputPanelVisit_EnabledChanged);
			// 
			// FormVisitNew
			// 
			
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.panelVisit);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "FormVisitNew";
			this.Text = "新建回访";
			this.Load += new System.EventHandler(this.FormVisitNew_Load);
			this.panelVisit.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public CustomInfo Custom
		{
			get
			{
				return m_customInfo;
			}
			set
			{
				m_customInfo = value;
			}
		}

		/// <summary>
		/// The customer's name is added to the label's fixed prefix.
		/// </summary>
		private void FormVisitNew_Load(object sender, System.EventArgs e)
		{
			labelCustom.Text = "姓名：" + Custom.RealName;
		}

		/// <summary>
		/// The panel is resized by the input panel height, as in the task detail form, so the
		/// fields stay reachable while typing.
		/// </summary>
		private void inputPanelVisit_EnabledChanged(object sender, System.EventArgs e)
		{
			if (inputPanelVisit.Enabled)
			{
				Size siz = panelVisit.Size;
				siz.Height -= inputPanelVisit.Bounds.Height;
				panelVisit.Size = siz;
			}
			else
			{
				Size siz = panelVisit.Size;
				siz.Height += inputPanelVisit.Bounds.Height;
				panelVisit.Size = siz;
			}
		}

		/// <summary>
		/// The detail form is shown modally and disposed once it returns.
		/// </summary>
		private void menuItemCustomDetial_Click(object sender, System.EventArgs e)
		{
			FormCustomDetail form = new FormCustomDetail();
			form.Custom = Custom;
			form.ShowDialog();
			form.Dispose();
		}

		/// <summary>
		/// The button is disabled while the request runs. It is re-enabled only when the service
		/// reports failure or throws, so a successful visit cannot be sent again.
		/// </summary>
		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			VisitInfo info = new VisitInfo();

			button1.Enabled = false;
			info.CustomId = Custom.Id;
			// Type 0 means a phone visit and 1 means a face-to-face visit, and GetClockText reads
			// the same codes.
			info.Type = radioButtonPhone.Checked ? 0 : 1;
			// The time is sent as a string with seconds, which DateTime.Parse turns back into the
			// reminder's time.
			info.Time = this.dateTimePickerVisit.Value.ToString("yyyy-MM-dd HH:mm:ss");
			info.Content = textBoxContent.Text;
			try
			{
				GPSCheck webService = new GPSCheck();
				string strResult;
				// NewVisit returns success as a bool. On failure, strResult holds the message
				// shown to the user.
				if (webService.NewVisit(Database.Instance.RegInfo.UserName, info, out strResult)) 
				{
					if (MessageBox.Show("新建回访成功！\n是否添加到定时提醒？","恭喜",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1) == DialogResult.Yes)
					{
						FormClockNew clockNew = new FormClockNew();
						
						clockNew.dateTimePickerClock.Value = System.DateTime.Parse(info.Time);
						clockNew.textBoxContent.Text = GetClockText(info);
						if (clockNew.ShowDialog() == DialogResult.OK)
						{
							// Reminders are refreshed only when the clock form returns OK.
							ClockMgr.Instance.Refresh();
						}
						clockNew.Dispose();
					}

				}
				else 
				{
					MessageBox.Show(strResult,"错误",MessageBoxButtons.OK,MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
					button1.Enabled = true;
				}
			}
			catch
			{
				MessageBox.Show("新建回访失败！\n请检查网络是否正常", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1); button1.Enabled = true;
			}
		}

		/// <summary>
		/// For example, Type 0, name "A" and content "call back" produce "[电话回访][A]call back".
		/// </summary>
		private string GetClockText(VisitInfo vi)
		{
			return string.Format("[{0}][{1}]{2}", vi.Type == 0 ? "电话回访" : "见面回访", Custom.RealName,vi.Content);
		}
	}
}

/*
 * Edits the automatic attendance settings: whether the feature is on, the retry count, the retry
 * delay, and a list of timed entries, each with a time and a set of weekdays. On load the form
 * reads these from ReportMgr.Instance, pauses the manager while editing, and fills the list view,
 * tagging each row with its AutoTimer. Add and delete change ReportMgr.Instance.Timers directly.
 * Modify and start/stop change the tagged objects in place. On close the manager's previous
 * Enabled state is restored first, and the settings are written through
 * Database.Instance.SaveReportSetup only if IsChanged reports a change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GPSTracer {
	/// <summary>
	/// 考勤设置窗口
	/// </summary>
	public class FormCfgReport : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Panel panelReport;
		private System.Windows.Forms.CheckBox checkBoxAutoReport;
		private System.Windows.Forms.ListView listViewReports;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Button buttonAdd;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanelReport;
		private System.Windows.Forms.Button buttonStartStop;
		private System.Windows.Forms.Button buttonModify;
		/// <summary>
		/// The selected index is the retry count: index 0 means no retry and index 3 means three
		/// retries.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxRetry;
		/// <summary>
		/// Index n stands for a delay of n+2 minutes, going by the item texts, so index 0 is two
		/// minutes.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxDelay;
		/// <summary>
		/// Image 0 marks an enabled timer and image 1 a disabled one.
		/// </summary>
		private System.Windows.Forms.ImageList imageListReport;
		private System.Windows.Forms.DateTimePicker dateTimePicker;
		/// <summary>
		/// checkBox0 to checkBox6 map to AutoDays slots 0 to 6, Sunday through Saturday.
		/// </summary>
		private System.Windows.Forms.CheckBox checkBox6;
		private System.Windows.Forms.CheckBox checkBox0;
		private System.Windows.Forms.CheckBox checkBox3;
		private System.Windows.Forms.CheckBox checkBox5;
		private System.Windows.Forms.CheckBox checkBox4;
		private System.Windows.Forms.CheckBox checkBox2;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.ComponentModel.IContainer components = null;

		// 是否启用自动定位
		private bool m_bEnabled = false;

		// 修改集
		private List<AutoTimer> m_lstTimer = new List<AutoTimer>();
		/// <summary>
		/// Set by add, modify, start/stop and delete, because IsChanged's field comparisons cannot
		/// see timer edits; once true it stays true for the life of the form.
		/// </summary>
		private bool m_bChange = false;
		
		/// <summary>
		/// 构造函数
		/// </summary>
		public FormCfgReport()
		{
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCfgReport));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.panelReport = new System.Windows.Forms.Panel();
			this.dateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.checkBox6 = new System.Windows.Forms.CheckBox();
			this.checkBox0 = new System.Windows.Forms.CheckBox();
			this.checkBox3 = new System.Windows.Forms.CheckBox();
			this.checkBox5 = new System.Windows.Forms.CheckBox();
			this.checkBox4 = new System.Windows.Forms.CheckBox();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.comboBoxDelay = new System.Windows.Forms.ComboBox();
			this.comboBoxRetry = new System.Windows.Forms.ComboBox();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonStartStop = new System.Windows.Forms.Button();
			this.buttonModify = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.listViewReports = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.imageListReport = new System.Windows.Forms.ImageList();
			this.checkBoxAutoReport = new System.Windows.Forms.CheckBox();
			this.inputPanelReport = new Microsoft.WindowsCE.Forms.InputPanel();
			this.panelReport.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelReport
			// 
			this.panelReport.AutoScroll = true;
			this.panelReport.Controls.Add(this.dateTimePicker);
			this.panelReport.Controls.Add(this.checkBox6);
			this.panelReport.Controls.Add(this.checkBox0);
			this.panelReport.Controls.Add(this.checkBox3);
			this.panelReport.Controls.Add(this.checkBox5);
			this.panelReport.Controls.Add(this.checkBox4);
			this.panelReport.Controls.Add(this.checkBox2);
			this.panelReport.Controls.Add(this.checkBox1);
			this.panelReport.Controls.Add(this.comboBoxDelay);
			this.panelReport.Controls.Add(this.comboBoxRetry);
			this.panelReport.Controls.Add(this.buttonDelete);
			this.panelReport.Controls.Add(this.buttonStartStop);
			this.panelReport.Controls.Add(this.buttonModify);
			this.panelReport.Controls.Add(this.buttonAdd);
			this.panelReport.Controls.Add(this.listViewReports);
			this.panelReport.Controls.Add(this.checkBoxAutoReport);
			this.panelReport.Location = new System.Drawing.Point(0, 0);
			this.panelReport.Name = "panelReport";
			this.panelReport.Size = new System.Drawing.Size(240, 268);
			// 
			// dateTimePicker
			// 
			this.dateTimePicker.CustomFormat = "HH:mm";
			this.dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimePicker.Location = new System.Drawing.Point(21, 185);
			this.dateTimePicker.Name = "dateTimePicker";
			this.dateTimePicker.ShowUpDown = true;
			this.dateTimePicker.Size = new System.Drawing.Size(63, 22);
			this.dateTimePicker.TabIndex = 8;
			// 
			// checkBox6
			// 
			this.checkBox6.BackColor = System.Drawing.Color.FromArgb(255, 192, 192);
			this.checkBox6.Checked = true;
			this.checkBox6.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox6.Location = new System.Drawing.Point(159, 239);
			this.checkBox6.Name = "checkBox6";
			this.checkBox6.Size = new System.Drawing.Size(63, 20);
			this.checkBox6.TabIndex = 15;
			this.checkBox6.Text = "周六";
			// 
			// checkBox0
			// 
			this.checkBox0.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
			this.checkBox0.Checked = true;
			this.checkBox0.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox0.Location = new System.Drawing.Point(159, 187);
			this.checkBox0.Name = "checkBox0";
			this.checkBox0.Size = new System.Drawing.Size(63, 20);
			this.checkBox0.TabIndex = 9;
			this.checkBox0.Text = "周日";
			// 
			// checkBox3
			// 
			this.checkBox3.Checked = true;
			this.checkBox3.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox3.Location = new System.Drawing.Point(159, 213);
			this.checkBox3.Name = "checkBox3";
			this.checkBox3.Size = new System.Drawing.Size(63, 20);
			this.checkBox3.TabIndex = 12;
			this.checkBox3.Text = "周三";
			// 
			// checkBox5
			// 
			this.checkBox5.Checked = true;
			this.checkBox5.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox5.Location = new System.Drawing.Point(90, 239);
			this.checkBox5.Name = "checkBox5";
			this.checkBox5.Size = new System.Drawing.Size(63, 20);
			this.checkBox5.TabIndex = 14;
			this.checkBox5.Text = "周五";
			// 
			// checkBox4
			// 
			this.checkBox4.Checked = true;
			this.checkBox4.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox4.Location = new System.Drawing.Point(21, 239);
			this.checkBox4.Name = "checkBox4";
			this.checkBox4.Size = new System.Drawing.Size(63, 20);
			this.checkBox4.TabIndex = 13;
			this.checkBox4.Text = "周四";
			// 
			// checkBox2
			// 
			this.checkBox2.Checked = true;
			this.checkBox2.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox2.Location = new System.Drawing.Point(90, 213);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size(63, 20);
			this.checkBox2.TabIndex = 11;
			this.checkBox2.Text = "周二";
			// 
			// checkBox1
			// 
			this.checkBox1.Checked = true;
			this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox1.Location = new System.Drawing.Point(21, 213);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(63, 20);
			this.checkBox1.TabIndex = 10;
			this.checkBox1.Text = "周一";
			// 
			// comboBoxDelay
			// 
			this.comboBoxDelay.Items.Add("延时2分钟");
			this.comboBoxDelay.Items.Add("延时3分钟");
			this.comboBoxDelay.Items.Add("延时4分钟");
			this.comboBoxDelay.Items.Add("延时5分钟");
			this.comboBoxDelay.Items.Add("延时6分钟");
			this.comboBoxDelay.Items.Add("延时7分钟");
			this.comboBoxDelay.Items.Add("延时8分钟");
			this.comboBoxDelay.Items.Add("延时9分钟");
			this.comboBoxDelay.Items.Add("延时10分钟");
			this.comboBoxDelay.Location = new System.Drawing.Point(141, 29);
			this.comboBoxDelay.Name = "comboBoxDelay";
			this.comboBoxDelay.Size = new System.Drawing.Size(81, 22);
			this.comboBoxDelay.TabIndex = 2;
			// 
			// comboBoxRetry
			// 
			this.comboBoxRetry.Items.Add("不重试");
			this.comboBoxRetry.Items.Add("重试1次");
			this.comboBoxRetry.Items.Add("重试2次");
			this.comboBoxRetry.Items.Add("重试3次");
			this.comboBoxRetry.Items.Add("重试4次");
			this.comboBoxRetry.Items.Add("重试5次");
			this.comboBoxRetry.Items.Add("重试6次");
			this.comboBoxRetry.Items.Add("重试7次");
			this.comboBoxRetry.Items.Add("重试8次");
			this.comboBoxRetry.Items.Add("重试9次");
			this.comboBoxRetry.Items.Add("重试10次");
			this.comboBoxRetry.Location = new System.Drawing.Point(141, 4);
			this.comboBoxRetry.Name = "comboBoxRetry";
			this.comboBoxRetry.Size = new System.Drawing.Size(81, 22);
			this.comboBoxRetry.TabIndex = 1;
			this.comboBoxRetry.SelectedIndexChanged += new System.EventHandler(this.comboBoxRetry_SelectedIndexChanged);
			// 
			// buttonDelete
			// 
			this.buttonDelete.Enabled = false;
			this.buttonDelete.Location = new System.Drawing.Point(175, 157);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(48, 22);
			this.buttonDelete.TabIndex = 7;
			this.buttonDelete.Text = "删除";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonStartStop
			// 
			this.buttonStartStop.Enabled = false;
			this.buttonStartStop.Location = new System.Drawing.Point(121, 157);
			this.buttonStartStop.Name = "buttonStartStop";
			this.buttonStartStop.Size = new System.Drawing.Size(48, 22);
			this.buttonStartStop.TabIndex = 6;
			this.buttonStartStop.Text = "关闭";
			this.buttonStartStop.Click += new System.EventHandler(this.buttonStartStop_Click);
			// 
			// buttonModify
			// 
			this.buttonModify.Enabled = false;
			this.buttonModify.Location = new System.Drawing.Point(67, 157);
			this.buttonModify.Name = "buttonModify";
			this.buttonModify.Size = new System.Drawing.Size(48, 22);
			this.buttonModify.TabIndex = 5;
			this.buttonModify.Text = "修改";
			this.buttonModify.Click += new System.EventHandler(this.buttonModify_Click);
			// 
			// buttonAdd
			// 
			this.buttonAdd.Location = new System.Drawing.Point(13, 157);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(48, 22);
			this.buttonAdd.TabIndex = 4;
			this.buttonAdd.Text = "增加";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// listViewReports
			// 
			this.listViewReports.Columns.Add(this.columnHeader1);
			this.listViewReports.Columns.Add(this.columnHeader2);
			this.listViewReports.Columns.Add(this.columnHeader3);
			this.listViewReports.FullRowSelect = true;
			this.listViewReports.MultiSelect = false;
			this.listViewReports.Location = new System.Drawing.Point(13, 57);
			this.listViewReports.Name = "listViewReports";
			this.listViewReports.Size = new System.Drawing.Size(211, 94);
			this.listViewReports.SmallImageList = this.imageListReport;
			this.listViewReports.TabIndex = 3;
			this.listViewReports.View = System.Windows.Forms.View.Details;
			this.listViewReports.SelectedIndexChanged += new System.EventHandler(this.listViewReports_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "序号";
			this.columnHeader1.Width = 40;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "时间";
			this.columnHeader2.Width = 50;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "说明";
			this.columnHeader3.Width = 100;
			this.imageListReport.Images.Clear();
			this.imageListReport.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			this.imageListReport.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
			// 
			// checkBoxAutoReport
			// 
			this.checkBoxAutoReport.Location = new System.Drawing.Point(13, 16);
			this.checkBoxAutoReport.Name = "checkBoxAutoReport";
			this.checkBoxAutoReport.Size = new System.Drawing.Size(122, 23);
			this.checkBoxAutoReport.TabIndex = 0;
			this.checkBoxAutoReport.Text = "启用自动考勤";
			// 
			// inputPanelReport
			// 
			this.inputPanelReport.EnabledChanged += new System.EventHandler(this.inputPanelReport_EnabledChanged);
			// 
			// FormCfgReport
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.panelReport);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "FormCfgReport";
			this.Text = "考勤设置";
			this.Load += new System.EventHandler(this.FormSetup_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormSetup_Closing);
			this.panelReport.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// 显示前
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FormSetup_Load(object sender, System.EventArgs e)
		{
			// Starts the panel at the full form size so the input panel handler can shrink it and
			// grow it back.
			panelReport.Size = this.Size;

			// 保存并关闭定位：别让编辑界面造成定位错位
			m_bEnabled = ReportMgr.Instance.Enabled;
			ReportMgr.Instance.Enabled = false;
			// The checkbox shows the state saved before the manager was switched off, not the
			// false it now holds.
			this.checkBoxAutoReport.Checked = m_bEnabled;

			// 加载当前考勤设置
			comboBoxRetry.SelectedIndex = ReportMgr.Instance.Retry;
			// Retry and Delay are stored as combo indices, so they must fall within 0..10 and
			// 0..8; an out-of-range index makes the SelectedIndex setter throw.
			comboBoxDelay.SelectedIndex = ReportMgr.Instance.Delay;
			// AutoTimer is a reference type, so the row tags point at the same objects the
			// manager's list holds, and in-place edits reach the manager at once.
			m_lstTimer.AddRange(ReportMgr.Instance.Timers);

			// 拷贝编辑列表
			foreach (AutoTimer at in m_lstTimer) {
				// Each AddTimer call selects its row, so the last timer loaded ends up selected.
				AddTimer(at);
			}
			UpdateIndex();
		}

		/// <summary>
		/// 关闭时
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FormSetup_Closing(object sender, System.ComponentModel.CancelEventArgs e) 
		{
			// 重启定位
			ReportMgr.Instance.Enabled = m_bEnabled;

			// Enabled has just been restored, so the checkbox is compared against the state from
			// before the form opened; with no change, the manager simply resumes as it was.
			if (IsChanged()) {
				// 保存修改
				ReportMgr.Instance.Enabled = checkBoxAutoReport.Checked;
				ReportMgr.Instance.Retry = comboBoxRetry.SelectedIndex;
				ReportMgr.Instance.Delay = comboBoxDelay.SelectedIndex;

				// 写入数据库
				Database.Instance.SaveReportSetup();
			}
		}

		/// <summary>
		/// ORs each field difference into m_bChange, so a change found earlier is never lost by a
		/// later call.
		/// </summary>
		private bool IsChanged() {
			m_bChange |= (checkBoxAutoReport.Checked != ReportMgr.Instance.Enabled);
			m_bChange |= (comboBoxRetry.SelectedIndex != ReportMgr.Instance.Retry);
			m_bChange |= (comboBoxDelay.SelectedIndex != ReportMgr.Instance.Delay);
			return m_bChange;
		}


		/// <summary>
		/// Leaves the row's own Text for UpdateIndex to fill, puts the time in sub-item 1 and the
		/// memo in sub-item 2, and keeps the AutoTimer in Tag for the handlers to read back.
		/// </summary>
		private void AddTimer(AutoTimer at)
		{
			// 添加到列表
			ListViewItem lviItem = new ListViewItem();
			lviItem.ImageIndex = at.Enabled ? 0 : 1;
			lviItem.Tag = at;
								
			// 添加内容
			ListViewItem.ListViewSubItem lvsiItem = new ListViewItem.ListViewSubItem();
			lvsiItem.Text = at.Time;
			lviItem.SubItems.Add(lvsiItem);
			lvsiItem = new ListViewItem.ListViewSubItem();
			lvsiItem.Text = at.Memo;
			lviItem.SubItems.Add(lvsiItem);

			// 选中新项，并确保可见
			listViewReports.Items.Add(lviItem);
			lviItem.Selected = true;
			listViewReports.EnsureVisible(lviItem.Index);
		}

		/// <summary>
		/// Relies on the two sub-items that AddTimer created.
		/// </summary>
		private void UpdateTimer(ListViewItem lviItem, AutoTimer at)
		{
			// 设置标记
			lviItem.ImageIndex = at.Enabled ? 0 : 1;
			lviItem.Tag = at;

			ListViewItem.ListViewSubItem lvsiItem = lviItem.SubItems[1];
			lvsiItem.Text = at.Time;
			lvsiItem = lviItem.SubItems[2];
			lvsiItem.Text = at.Memo;
		}

		private void UpdateIndex()
		{
			// 更新序号
			foreach (ListViewItem lvi in listViewReports.Items) 
			{
				// Numbers rows from 1; after the second of three rows is deleted, the remaining
				// two read 1 and 2.
				lvi.Text = (lvi.Index+1).ToString();
			}
		}

		/// <summary>
		/// Shrinks the panel by the input panel's height when it opens and adds the same height
		/// back when it closes; the two branches cancel out, and the panel's AutoScroll keeps
		/// hidden controls reachable.
		/// </summary>
		private void inputPanelReport_EnabledChanged(object sender, System.EventArgs e)
		{
			if (this.inputPanelReport.Enabled)
			{
				System.Drawing.Size s = panelReport.Size;
				s.Height -= this.inputPanelReport.Bounds.Height;
				panelReport.Size = s;
			}
			else
			{
				System.Drawing.Size s = panelReport.Size;
				s.Height += this.inputPanelReport.Bounds.Height;
				panelReport.Size = s;
			}
		}
	
		/// <summary>
		/// 添加新时间
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			AutoTimer at = new AutoTimer();
			bool[] days = at.AutoDays;
			int nIndex = 0;
			days[nIndex++] = checkBox0.Checked;
			days[nIndex++] = checkBox1.Checked;
			days[nIndex++] = checkBox2.Checked;
			days[nIndex++] = checkBox3.Checked;
			days[nIndex++] = checkBox4.Checked;
			days[nIndex++] = checkBox5.Checked;
			days[nIndex++] = checkBox6.Checked;
			// Stored as text such as "08:30", which the selection handler parses back into the
			// picker.
			at.Time = dateTimePicker.Value.ToString("HH:mm");
			// Modify resets these two fields the same way, so an edited timer keeps no earlier
			// Last or ErrorCount.
			at.Last = DateTime.MinValue;
			at.ErrorCount = 0;

			// Goes into the manager's list, not m_lstTimer.
			ReportMgr.Instance.Timers.Add(at);

			AddTimer(at);
			UpdateIndex();
			m_bChange = true;
		}

		private void buttonModify_Click(object sender, System.EventArgs e)
		{
			// The button is enabled only while a row is selected, and this check guards the same
			// case.
			if (listViewReports.SelectedIndices.Count > 0) 
			{
				int nIndex = listViewReports.SelectedIndices[0];
				ListViewItem lviItem = listViewReports.Items[nIndex];
				AutoTimer at = lviItem.Tag as AutoTimer;
				
				bool[] days = at.AutoDays;
				nIndex = 0;
				days[nIndex++] = checkBox0.Checked;
				days[nIndex++] = checkBox1.Checked;
				days[nIndex++] = checkBox2.Checked;
				days[nIndex++] = checkBox3.Checked;
				days[nIndex++] = checkBox4.Checked;
				days[nIndex++] = checkBox5.Checked;
				days[nIndex++] = checkBox6.Checked;
				at.Time = dateTimePicker.Value.ToString("HH:mm");
				at.Last = DateTime.MinValue;
				at.ErrorCount = 0;

				UpdateTimer(lviItem, at);
				m_bChange = true;
			}
		}

		private void buttonStartStop_Click(object sender, System.EventArgs e)
		{
			if (listViewReports.SelectedIndices.Count > 0) {
				int nIndex = listViewReports.SelectedIndices[0];
				ListViewItem lviItem = listViewReports.Items[nIndex];
				AutoTimer at = lviItem.Tag as AutoTimer;
				if (at != null) {
					// The caption names the action the next click will take: 关闭 while the timer is
					// enabled, 启动 while it is off.
					at.Enabled = !at.Enabled;
					buttonStartStop.Text = at.Enabled ? "关闭" : "启动";
				}
				UpdateTimer(lviItem, at);
				m_bChange = true;
			}
		}

		private void buttonDelete_Click(object sender, System.EventArgs e)
		{
			if (listViewReports.SelectedIndices.Count > 0) {
				int nIndex = listViewReports.SelectedIndices[0];
				ListViewItem lviItem = listViewReports.Items[nIndex];
				AutoTimer at = lviItem.Tag as AutoTimer;
				if (at != null) {
					ReportMgr.Instance.Timers.Remove(at);
				}
				// The row is removed even when its tag is not an AutoTimer.
				listViewReports.Items.Remove(lviItem);
				m_bChange = true;
			}
			UpdateIndex();
		}

		/// <summary>
		/// Enables the three row buttons only while a row is selected and loads that timer into the
		/// editors; with no selection it resets to every day and the current time, so Add starts
		/// from defaults.
		/// </summary>
		private void listViewReports_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			bool bEnabled = (listViewReports.SelectedIndices.Count > 0);
			buttonDelete.Enabled = bEnabled;
			buttonModify.Enabled = bEnabled; 
			buttonStartStop.Enabled = bEnabled; 
			if (bEnabled) {
				int nIndex = listViewReports.SelectedIndices[0];
				ListViewItem lviItem = listViewReports.Items[nIndex];
				AutoTimer at = lviItem.Tag as AutoTimer;
				buttonStartStop.Text = at.Enabled ? "关闭" : "启动";
				bool[] days = at.AutoDays;
				nIndex = 0;
				checkBox0.Checked = days[nIndex++];
				checkBox1.Checked = days[nIndex++];
				checkBox2.Checked = days[nIndex++];
				checkBox3.Checked = days[nIndex++];
				checkBox4.Checked = days[nIndex++];
				checkBox5.Checked = days[nIndex++];
				checkBox6.Checked = days[nIndex++];
				// Parsing "HH:mm" gives today's date at that time; the picker shows only hours and
				// minutes.
				dateTimePicker.Value = DateTime.Parse(at.Time);
			}
			else {
				checkBox0.Checked = true;
				checkBox1.Checked = true;
				checkBox2.Checked = true;
				checkBox3.Checked = true;
				checkBox4.Checked = true;
				checkBox5.Checked = true;
				checkBox6.Checked = true;
				dateTimePicker.Value = DateTime.Now;
			}
		}

		private void comboBoxRetry_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// With index 0, meaning no retry, the delay has no effect, so its combo is disabled.
			comboBoxDelay.Enabled = (comboBoxRetry.SelectedIndex > 0);
		}

	
	}
}

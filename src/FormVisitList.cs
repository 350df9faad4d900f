/*
 * Lists visit records from the local database for a chosen date range and visit status, and lets
 * the user open one record in a detail dialog. Any change to the date pickers or status radio
 * buttons reruns ShowVisits. ShowVisits rebuilds the list and stores each VisitInfo in its item's
 * Tag, where the detail handlers read it back. The refresh button starts VisitMgr's refresh. The
 * form subscribes to VisitMgr.OnRefreshed in its constructor, unsubscribes on closing, and handles
 * the callback on the UI thread.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using GPSTracer.WebService;

namespace GPSTracer
{
	public class FormVisitList : System.Windows.Forms.Form
    {
        private MainMenu mainMenu1;
        private ListView listViewVisits;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader3;
        private DateTimePicker dateTimePickerStart;
        private DateTimePicker dateTimePickerEnd;
        private Button buttonRefresh;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private MenuItem menuItemVisitDetail;
        private Button buttonPreWeek;
        private Button buttonNextWeek;
        private System.ComponentModel.IContainer components = null;

        public FormVisitList()
		{
			InitializeComponent();

            // The subscription must be removed in FormVisitList_Closing, because the static
            // VisitMgr.Instance would otherwise keep a reference to this form and call it after it
            // closes.
            VisitMgr.Instance.OnRefreshed += new EventHandler(NotifyVisitResult);
        }

        private void FormVisitList_Load(object sender, EventArgs e)
        {
            // The list starts on today's range when the form loads.
            buttonPreWeek_Click(null, null);
        }

        private void FormVisitList_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A new delegate removes the earlier one because delegates compare equal when they
            // wrap the same method on the same instance.
            VisitMgr.Instance.OnRefreshed -= new EventHandler(NotifyVisitResult);
        }

        /// <summary>
        /// Sets both pickers to today, so the list covers a single day. Each picker change can also
        /// fire ValueChanged and run ShowVisits before the explicit call here.
        /// </summary>
        private void buttonPreWeek_Click(object sender, EventArgs e)
        {
            dateTimePickerStart.Value = DateTime.Today;
            dateTimePickerEnd.Value = DateTime.Today;
            ShowVisits();
        }

        private void buttonNextWeek_Click(object sender, EventArgs e)
        {
            // DayOfWeek counts from Sunday as 0, so subtracting it lands on this week's Sunday; on
            // a Wednesday (3) the start moves back 3 days.
            dateTimePickerStart.Value = DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek);
            // The end is Sunday plus 6, the week's Saturday, so the range covers 7 days.
            dateTimePickerEnd.Value = dateTimePickerStart.Value.AddDays(6);
            ShowVisits();
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            // The button stays disabled until NotifyVisitResult re-enables it, so it cannot be
            // clicked again while a refresh is pending.
            buttonRefresh.Enabled = false;
            VisitMgr.Instance.Refresh();
        }

        /// <summary>
        /// BeginInvoke posts the work to the form's UI thread, where controls may be touched. A
        /// null sender is treated as a failed refresh and shows a warning instead of reloading the
        /// list.
        /// </summary>
        void NotifyVisitResult(object sender, EventArgs e)
        {
            BeginInvoke(new MethodInvoker(
                delegate()
                {
                    buttonRefresh.Enabled = true;
                    if (sender != null)
                    {
                        ShowVisits();
                    }
                    else
                    {
                        MessageBox.Show("发生异常，请检查网络！", "回访刷新", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    }
                }
                ));
        }

        /// <summary>
        /// Activating an item opens a modal detail dialog for the VisitInfo kept in its Tag and
        /// disposes the dialog once it closes; the menu command below does the same.
        /// </summary>
        private void listViewVisits_ItemActivate(object sender, EventArgs e)
        {
            ListViewItem item = listViewVisits.FocusedItem;
            if (item != null)
            {
                VisitInfo vi = item.Tag as VisitInfo;
                if (vi != null)
                {
                    FormVisitDetail frm = new FormVisitDetail();
                    frm.Visit = vi;
                    frm.ShowDialog();
                    frm.Dispose();
                }
            }
        }

        private void listViewVisits_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The detail menu command is enabled only while some row is selected.
            if (listViewVisits.SelectedIndices.Count > 0)
            {
                menuItemVisitDetail.Enabled = true;
            }
            else
            {
                menuItemVisitDetail.Enabled = false;
            }
        }

        private void menuItemVisitDetail_Click(object sender, EventArgs e)
        {
            ListViewItem item = listViewVisits.FocusedItem;
            if (item != null)
            {
                VisitInfo vi = item.Tag as VisitInfo;
                if (vi != null)
                {
                    FormVisitDetail frm = new FormVisitDetail();
                    frm.Visit = vi;
                    frm.ShowDialog();
                    frm.Dispose();
                }
            }
        }

        /// <summary>
        /// Queries by whole days: from the start picker's date at 00:00:00 to the end picker's date
        /// at 23:59:59, passed as strings. Status 0 is sent when radioButton1 is checked, otherwise
        /// 1. The list is cleared and rebuilt, each row showing the time as MM-dd HH:mm plus a
        /// summary from VisitInfo2Str.
        /// </summary>
        void ShowVisits()
        {
            string strStart = dateTimePickerStart.Value.ToString("yyyy-MM-dd 00:00:00");
            string strEnd = dateTimePickerEnd.Value.ToString("yyyy-MM-dd 23:59:59");
            int iType = (radioButton1.Checked) ? 0 : 1;
            List<VisitInfo> lstVi = Database.Instance.GetVisits(strStart, strEnd, iType);
            listViewVisits.Items.Clear();
            foreach (VisitInfo vi in lstVi)
            {
                // vi.Time is a string and is parsed here, so a value DateTime.Parse cannot read
                // throws.
                ListViewItem item = new ListViewItem(DateTime.Parse(vi.Time).ToString("MM-dd HH:mm"));
                item.Tag = vi;
                ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem();
                subItem.Text = VisitInfo2Str(vi);
                item.SubItems.Add(subItem);

                listViewVisits.Items.Add(item);
            }
        }

        /// <summary>
        /// Builds "[kind][name]content": Type 0 gives the first kind label and any other value the
        /// second. A customer not found leaves the name brackets empty, and each row costs one
        /// database lookup.
        /// </summary>
        string VisitInfo2Str(VisitInfo vi)
        {
            CustomInfo ci = Database.Instance.GetCustom(vi.CustomId);
            return string.Format("[{0}][{1}]{2}", ((vi.Type == 0) ? "电话回访" : "见面回访"), ((ci != null) ? ci.RealName : ""), vi.Content);
        }

        /// <summary>
        /// Both radio buttons share this handler, so switching status runs it once for each button
        /// whose Checked state changed.
        /// </summary>
        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            ShowVisits();
        }

        private void dateTimePickerStartEnd_ValueChanged(object sender, EventArgs e)
        {
            ShowVisits();
        }

        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemVisitDetail = new System.Windows.Forms.MenuItem();
            this.listViewVisits = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.dateTimePickerStart = new System.Windows.Forms.DateTimePicker();
            this.dateTimePickerEnd = new System.Windows.Forms.DateTimePicker();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.buttonPreWeek = new System.Windows.Forms.Button();
            this.buttonNextWeek = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemVisitDetail);
            // 
            // menuItemVisitDetail
            // 
            this.menuItemVisitDetail.Text = "回访详情";
            this.menuItemVisitDetail.Click += new System.EventHandler(this.menuItemVisitDetail_Click);
            // 
            // listViewVisits
            // 
            this.listViewVisits.Columns.Add(this.columnHeader1);
            this.listViewVisits.Columns.Add(this.columnHeader3);
            this.listViewVisits.FullRowSelect = true;
            this.listViewVisits.Location = new System.Drawing.Point(16, 88);
            this.listViewVisits.Name = "listViewVisits";
            this.listViewVisits.Size = new System.Drawing.Size(206, 166);
            this.listViewVisits.TabIndex = 7;
            this.listViewVisits.View = System.Windows.Forms.View.Details;
            this.listViewVisits.ItemActivate += new System.EventHandler(this.listViewVisits_ItemActivate);
            this.listViewVisits.SelectedIndexChanged += new System.EventHandler(this.listViewVisits_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "时间";
            this.columnHeader1.Width = 75;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "内容";
            this.columnHeader3.Width = 114;
            // 
            // dateTimePickerStart
            // 
            this.dateTimePickerStart.CustomFormat = "yyyy-MM-dd";
            this.dateTimePickerStart.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerStart.Location = new System.Drawing.Point(16, 33);
            this.dateTimePickerStart.Name = "dateTimePickerStart";
            this.dateTimePickerStart.Size = new System.Drawing.Size(98, 22);
            this.dateTimePickerStart.TabIndex = 2;
            this.dateTimePickerStart.ValueChanged += new System.EventHandler(this.dateTimePickerStartEnd_ValueChanged);
            // 
            // dateTimePickerEnd
            // 
            this.dateTimePickerEnd.CustomFormat = "yyyy-MM-dd";
            this.dateTimePickerEnd.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerEnd.Location = new System.Drawing.Point(124, 33);
            this.dateTimePickerEnd.Name = "dateTimePickerEnd";
            this.dateTimePickerEnd.Size = new System.Drawing.Size(98, 22);
            this.dateTimePickerEnd.TabIndex = 3;
            this.dateTimePickerEnd.ValueChanged += new System.EventHandler(this.dateTimePickerStartEnd_ValueChanged);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Location = new System.Drawing.Point(166, 62);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(56, 20);
            this.buttonRefresh.TabIndex = 6;
            this.buttonRefresh.Text = "刷新";
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // radioButton1
            // 
            this.radioButton1.Checked = true;
            this.radioButton1.Location = new System.Drawing.Point(20, 7);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(100, 20);
            this.radioButton1.TabIndex = 0;
            this.radioButton1.Text = "尚未回访";
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // radioButton2
            // 
            this.radioButton2.Location = new System.Drawing.Point(122, 7);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(100, 20);
            this.radioButton2.TabIndex = 1;
            this.radioButton2.TabStop = false;
            this.radioButton2.Text = "已经回访";
            this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // buttonPreWeek
            // 
            this.buttonPreWeek.Location = new System.Drawing.Point(16, 61);
            this.buttonPreWeek.Name = "buttonPreWeek";
            this.buttonPreWeek.Size = new System.Drawing.Size(54, 20);
            this.buttonPreWeek.TabIndex = 9;
            this.buttonPreWeek.Text = "今日";
            this.buttonPreWeek.Click += new System.EventHandler(this.buttonPreWeek_Click);
            // 
            // buttonNextWeek
            // 
            this.buttonNextWeek.Location = new System.Drawing.Point(76, 61);
            this.buttonNextWeek.Name = "buttonNextWeek";
            this.buttonNextWeek.Size = new System.Drawing.Size(54, 20);
            this.buttonNextWeek.TabIndex = 9;
            this.buttonNextWeek.Text = "本周";
            this.buttonNextWeek.Click += new System.EventHandler(this.buttonNextWeek_Click);
            // 
            // FormVisitList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.buttonNextWeek);
            this.Controls.Add(this.buttonPreWeek);
            this.Controls.Add(this.radioButton2);
            this.Controls.Add(this.radioButton1);
            this.Controls.Add(this.dateTimePickerEnd);
            this.Controls.Add(this.dateTimePickerStart);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.listViewVisits);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "FormVisitList";
            this.Text = "回访列表";
            this.Load += new System.EventHandler(this.FormVisitList_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormVisitList_Closing);
            this.ResumeLayout(false);

		}
		#endregion
	}
}

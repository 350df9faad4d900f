/*
 * Shows the stored reminders in a two-column list and lets the user add, delete, refresh and open
 * them. Rows are filled from Database.Instance.GetClocks, each carrying its ClockInfo in Tag for
 * the delete and open handlers. Adding and refreshing only call ClockMgr.Instance.Refresh; the
 * list is redrawn when ClockMgr raises OnRefreshed, which the form subscribes to from construction
 * until it closes. Deleting asks the server first and touches the local database and the list only
 * after that succeeds.
 */
using System;
using System.Windows.Forms;
using GPSTracer;
using System.Collections.Generic;
using GPSTracer.WebService;

namespace GPSTracer
{
    public class FormClockList : Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemClockNew;
        private System.Windows.Forms.ListView listViewClocks;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.MenuItem menuItemClockDelete;
        private System.Windows.Forms.Button btnUpdate;
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menu, list view and refresh button; the sample row added here is cleared by
        /// UpdateClocks when the form loads.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemClockNew = new System.Windows.Forms.MenuItem();
            this.menuItemClockDelete = new System.Windows.Forms.MenuItem();
            this.listViewClocks = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemClockNew);
            this.mainMenu1.MenuItems.Add(this.menuItemClockDelete);
            // 
            // menuItemClockNew
            // 
            this.menuItemClockNew.Text = "添加提醒";
            this.menuItemClockNew.Click += new System.EventHandler(this.menuItemClockNew_Click);
            // 
            // menuItemClockDelete
            // 
            this.menuItemClockDelete.Text = "删除提醒";
            this.menuItemClockDelete.Click += new System.EventHandler(this.menuItemClockDelete_Click);
            // 
            // listViewClocks
            // 
            this.listViewClocks.Columns.Add(this.columnHeader1);
            this.listViewClocks.Columns.Add(this.columnHeader2);
            this.listViewClocks.FullRowSelect = true;
            listViewItem1.Text = "03-20 14:30";
            listViewItem1.SubItems.Add("单位....");
            this.listViewClocks.Items.Add(listViewItem1);
            this.listViewClocks.Location = new System.Drawing.Point(12, 35);
            this.listViewClocks.Name = "listViewClocks";
            this.listViewClocks.Size = new System.Drawing.Size(215, 230);
            this.listViewClocks.TabIndex = 1;
            this.listViewClocks.View = System.Windows.Forms.View.Details;
            this.listViewClocks.ItemActivate += new System.EventHandler(this.listViewClocks_ItemActivate);
            this.listViewClocks.SelectedIndexChanged += new System.EventHandler(this.listViewClocks_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "时间";
            this.columnHeader1.Width = 79;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "说明";
            this.columnHeader2.Width = 137;
            // 
            // btnUpdate
            // 
            this.btnUpdate.Location = new System.Drawing.Point(155, 9);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(72, 20);
            this.btnUpdate.TabIndex = 2;
            this.btnUpdate.Text = "刷新";
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // FormClockList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.listViewClocks);
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "FormClockList";
            this.Text = "提醒列表";
            this.Load += new System.EventHandler(this.FormClockList_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormClockList_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormClockList_KeyDown);
            this.ResumeLayout(false);
        }

        public FormClockList()
        {
            InitializeComponent();

            // Subscribed here and removed in FormClockList_Closing, so a closed form stops
            // receiving refresh results.
            ClockMgr.Instance.OnRefreshed += new EventHandler(NotifyClockResult);
        }

        private void FormClockList_Load(object sender, EventArgs e)
        {
            this.UpdateClocks();
        }

        private void FormClockList_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A new delegate for the same instance method compares equal to the one added, so this
            // removes the earlier subscription.
            ClockMgr.Instance.OnRefreshed -= new EventHandler(NotifyClockResult);
        }

        /// <summary>
        /// 刷新列表
        /// </summary>
        private void UpdateClocks()
        {
            // Rebuilds from the database each time, so rows never pile up across refreshes.
            this.listViewClocks.Items.Clear();

            List<ClockInfo> clockList = Database.Instance.GetClocks();
            foreach (ClockInfo info in clockList)
            {
                ListViewItem item = new ListViewItem(info.Time);
                // Tag keeps the ClockInfo so delete and activate can read the whole record back
                // from the row.
                item.Tag = info;

                ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem();
                subItem.Text = info.Content;

                item.SubItems.Add(subItem);
                this.listViewClocks.Items.Add(item);
            }
        }

        /// <summary>
        /// 新建提醒
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItemClockNew_Click(object sender, EventArgs e)
        {
            FormClockNew form = new FormClockNew();
            if (form.ShowDialog() == DialogResult.OK)
            {
                // The list is not redrawn here; it updates when ClockMgr raises OnRefreshed and
                // NotifyClockResult runs.
                ClockMgr.Instance.Refresh();
            }
        }

        private void listViewClocks_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The delete item is usable only while a row is selected.
            if (this.listViewClocks.SelectedIndices.Count > 0)
            {
                this.menuItemClockDelete.Enabled = true;
            }
            else
            {
                this.menuItemClockDelete.Enabled = false;
            }
        }

        /// <summary>
        /// 删除提醒
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItemClockDelete_Click(object sender, EventArgs e)
        {
            if (this.listViewClocks.SelectedIndices.Count > 0)
            {
                // Only the first selected row is deleted.
                ListViewItem item = this.listViewClocks.Items[this.listViewClocks.SelectedIndices[0]];
                ClockInfo clockInfo = item.Tag as ClockInfo;

                GPSCheck gpsCheck = new GPSCheck();
                string msg = "";
                // The server deletion must succeed before the local record is removed; the row
                // leaves the list only if the database delete also returns true, and a database
                // failure shows no message.
                if (gpsCheck.DeleteClock(clockInfo, out msg))
                {
                    if (Database.Instance.DeleteClock(clockInfo))
                    {
                        this.listViewClocks.Items.Remove(item);
                    }
                }
                else
                {
                    MessageBox.Show(msg);
                }
            }
        }

        /// <summary>
        /// 刷新回访列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            // Disabled until NotifyClockResult runs, which blocks repeated refresh requests while
            // one is pending.
            this.btnUpdate.Enabled = false;
            ClockMgr.Instance.Refresh();
        }

        /// <summary>
        /// 提醒刷新结果通知。
        /// </summary>
        /// <param name="sender">刷新结果，为null时表示刷新失败。</param>
        /// <param name="e"></param>
        /// <remarks>接收到服务器的返回信息后，刷新列表或提示异常。</remarks>
        private void NotifyClockResult(object sender, EventArgs e)
        {
            // BeginInvoke queues the work on the form's UI thread, so the controls are touched
            // safely whichever thread raised the event.
            this.BeginInvoke(new MethodInvoker(delegate()
            {
                this.btnUpdate.Enabled = true;

                // A non-null sender reloads the list from the database; null shows the network
                // error box.
                if (sender != null)
                {
                    //更新成功!
                    this.UpdateClocks();
                }
                else
                {
                    MessageBox.Show("发生异常，请检查网络！", "回访刷新"
                        , MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            }));
        }

        private void FormClockList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
            }

            if (e.KeyCode == Keys.Down)
            {
            }

            if (e.KeyCode == Keys.Left)
            {
            }

            if (e.KeyCode == Keys.Right)
            {
            }

            if (e.KeyCode == Keys.Enter)
            {
            }
        }

        private void listViewClocks_ItemActivate(object sender, EventArgs e)
        {
            // FocusedItem is the row the user activated; without one nothing opens.
            ListViewItem item = this.listViewClocks.FocusedItem;
            if (item != null)
            {
                TaskInfo taskInfo = new TaskInfo();
                ClockInfo clockInfo = (ClockInfo)item.Tag;
                // The reminder is wrapped in a TaskInfo so FormTaskDetail can display it;
                // DateTime.Parse throws if Time is not a parsable date string.
                taskInfo.CreateTime = DateTime.Parse(clockInfo.Time);
                taskInfo.Title = "提醒";
                taskInfo.Content = clockInfo.Content;

                if (taskInfo != null)
                {
                    FormTaskDetail frmTaskDetail = new FormTaskDetail(taskInfo);
                    frmTaskDetail.ShowDialog();
                }
            }
        }
    }
}

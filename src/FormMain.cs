/*
 * Shows the main screen with three lists: reminders read from the local database for the current
 * time, and task entries from the TaskMgr cache, split into two lists by IsTask. The constructor
 * first demands registration and closes the form if it is still missing. It then fills the lists
 * and attaches handlers to the TaskMgr and ClockMgr OnRefreshed events, which FormMain_Closing
 * detaches. The refresh button starts refreshes on four managers and stays disabled until
 * NotifyTaskResult runs. Menu items open modal dialogs, dispose them on return, and some then
 * rebuild the lists.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;

namespace GPSTracer
{
    /// <summary>
    /// 主窗体
    /// </summary>
    public class FormMain : Form
    {
        private MainMenu mainMenu;
        private MenuItem menuItemWork;
        private MenuItem menuItemCustomNewShort;
        private MenuItem menuItemCustomList;
        private MenuItem menuItemCustomVisit;
        private MenuItem menuItemClockList;
        private MenuItem menuItemWorkLog;
        private MenuItem menuItemReport;
        private MenuItem menuItemSystem;
        private MenuItem menuItemRegInfo;
        private MenuItem menuItemCfgReport;
        private MenuItem menuItemDeviceMgr;
        private MenuItem menuItemCfgTask;
        private MenuItem menuItemSeparator;
        private MenuItem menuItemExit;
        /// <summary>
        /// Holds TaskInfo items whose IsTask is true; each item's Tag is the TaskInfo itself.
        /// </summary>
        private ListView listViewTasks;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader5;
        private Label label1;
        private Button buttonRefreshTask;
        /// <summary>
        /// InsertTask uses image indexes 2 and 3 of these four images; only listViewTasks uses this
        /// list as its SmallImageList.
        /// </summary>
        private ImageList imageListMain;
        /// <summary>
        /// Holds ClockInfo items from UpdateClocks; each item's Tag is the ClockInfo.
        /// </summary>
        private ListView listViewClocks;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private Label label3;
        private Label label2;
        /// <summary>
        /// Holds TaskInfo items whose IsTask is false; each item's Tag is the TaskInfo.
        /// </summary>
        private ListView listViewNote;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader6;

        /// <summary>
        /// 释放资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuItemWork = new System.Windows.Forms.MenuItem();
            this.menuItemCustomNewShort = new System.Windows.Forms.MenuItem();
            this.menuItemCustomList = new System.Windows.Forms.MenuItem();
            this.menuItemCustomVisit = new System.Windows.Forms.MenuItem();
            this.menuItemClockList = new System.Windows.Forms.MenuItem();
            this.menuItemWorkLog = new System.Windows.Forms.MenuItem();
            this.menuItemReport = new System.Windows.Forms.MenuItem();
            this.menuItemSystem = new System.Windows.Forms.MenuItem();
            this.menuItemRegInfo = new System.Windows.Forms.MenuItem();
            this.menuItemCfgReport = new System.Windows.Forms.MenuItem();
            this.menuItemDeviceMgr = new System.Windows.Forms.MenuItem();
            this.menuItemCfgTask = new System.Windows.Forms.MenuItem();
            this.menuItemSeparator = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.imageListMain = new System.Windows.Forms.ImageList();
            this.listViewTasks = new System.Windows.Forms.ListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonRefreshTask = new System.Windows.Forms.Button();
            this.listViewClocks = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.listViewNote = new System.Windows.Forms.ListView();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.menuItemWork);
            this.mainMenu.MenuItems.Add(this.menuItemSystem);
            // 
            // menuItemWork
            // 
            this.menuItemWork.MenuItems.Add(this.menuItemCustomNewShort);
            this.menuItemWork.MenuItems.Add(this.menuItemCustomList);
            this.menuItemWork.MenuItems.Add(this.menuItemCustomVisit);
            this.menuItemWork.MenuItems.Add(this.menuItemClockList);
            this.menuItemWork.MenuItems.Add(this.menuItemWorkLog);
            this.menuItemWork.MenuItems.Add(this.menuItemReport);
            this.menuItemWork.Text = "业务";
            // 
            // menuItemCustomNewShort
            // 
            this.menuItemCustomNewShort.Text = "工作确认";
            this.menuItemCustomNewShort.Click += new System.EventHandler(this.menuItemCustomNewShort_Click);
            // 
            // menuItemCustomList
            // 
            this.menuItemCustomList.Text = "客户列表";
            this.menuItemCustomList.Click += new System.EventHandler(this.menuItemCustomList_Click);
            // 
            // menuItemCustomVisit
            // 
            this.menuItemCustomVisit.Text = "回访列表";
            this.menuItemCustomVisit.Click += new System.EventHandler(this.menuItemCustomVisit_Click);
            // 
            // menuItemClockList
            // 
            this.menuItemClockList.Text = "提醒列表";
            this.menuItemClockList.Click += new System.EventHandler(this.menuItemClockList_Click);
            // 
            // menuItemWorkLog
            // 
            this.menuItemWorkLog.Text = "添加日志";
            this.menuItemWorkLog.Click += new System.EventHandler(this.menuItemWorkLog_Click);
            // 
            // menuItemReport
            // 
            this.menuItemReport.Text = "即时考勤";
            this.menuItemReport.Click += new System.EventHandler(this.menuItemReport_Click);
            // 
            // menuItemSystem
            // 
            this.menuItemSystem.MenuItems.Add(this.menuItemRegInfo);
            this.menuItemSystem.MenuItems.Add(this.menuItemCfgReport);
            this.menuItemSystem.MenuItems.Add(this.menuItemDeviceMgr);
            this.menuItemSystem.MenuItems.Add(this.menuItemCfgTask);
            this.menuItemSystem.MenuItems.Add(this.menuItemSeparator);
            this.menuItemSystem.MenuItems.Add(this.menuItemExit);
            this.menuItemSystem.Text = "系统";
            // 
            // menuItemRegInfo
            // 
            this.menuItemRegInfo.Text = "个人资料";
            this.menuItemRegInfo.Click += new System.EventHandler(this.menuItemRegInfo_Click);
            // 
            // menuItemCfgReport
            // 
            this.menuItemCfgReport.Text = "考勤设置";
            this.menuItemCfgReport.Click += new System.EventHandler(this.menuItemCfgReport_Click);
            // 
            // menuItemDeviceMgr
            // 
            this.menuItemDeviceMgr.Text = "GPS设置";
            this.menuItemDeviceMgr.Click += new System.EventHandler(this.menuItemDeviceMgr_Click);
            // 
            // menuItemCfgTask
            // 
            this.menuItemCfgTask.Text = "业务设置";
            this.menuItemCfgTask.Click += new System.EventHandler(this.menuItemCfgTask_Click);
            // 
            // menuItemSeparator
            // 
            this.menuItemSeparator.Text = "-";
            // 
            // menuItemExit
            // 
            this.menuItemExit.Text = "退出";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            // 
            // imageListMain
            // 
            this.imageListMain.Images.Clear();
            this.imageListMain.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.imageListMain.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this.imageListMain.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
            this.imageListMain.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
            // 
            // listViewTasks
            // 
            this.listViewTasks.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewTasks.Columns.Add(this.columnHeader3);
            this.listViewTasks.Columns.Add(this.columnHeader5);
            this.listViewTasks.FullRowSelect = true;
            this.listViewTasks.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewTasks.Location = new System.Drawing.Point(3, 205);
            this.listViewTasks.Name = "listViewTasks";
            this.listViewTasks.Size = new System.Drawing.Size(235, 60);
            this.listViewTasks.SmallImageList = this.imageListMain;
            this.listViewTasks.TabIndex = 0;
            this.listViewTasks.View = System.Windows.Forms.View.Details;
            this.listViewTasks.ItemActivate += new System.EventHandler(this.listViewTasks_ItemActivate);
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "时间";
            this.columnHeader3.Width = 90;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "描述";
            this.columnHeader5.Width = 130;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(0, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(167, 18);
            this.label1.Text = "业务提醒:(双击显示详情)";
            // 
            // buttonRefreshTask
            // 
            this.buttonRefreshTask.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.buttonRefreshTask.Location = new System.Drawing.Point(188, 2);
            this.buttonRefreshTask.Name = "buttonRefreshTask";
            this.buttonRefreshTask.Size = new System.Drawing.Size(49, 20);
            this.buttonRefreshTask.TabIndex = 2;
            this.buttonRefreshTask.Text = "刷新";
            this.buttonRefreshTask.Click += new System.EventHandler(this.buttonRefreshTask_Click);
            // 
            // listViewClocks
            // 
            this.listViewClocks.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewClocks.Columns.Add(this.columnHeader1);
            this.listViewClocks.Columns.Add(this.columnHeader2);
            this.listViewClocks.FullRowSelect = true;
            this.listViewClocks.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewClocks.Location = new System.Drawing.Point(3, 23);
            this.listViewClocks.Name = "listViewClocks";
            this.listViewClocks.Size = new System.Drawing.Size(235, 77);
            this.listViewClocks.TabIndex = 0;
            this.listViewClocks.View = System.Windows.Forms.View.Details;
            this.listViewClocks.ItemActivate += new System.EventHandler(this.listViewClocks_ItemActivate);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "时间";
            this.columnHeader1.Width = 90;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "描述";
            this.columnHeader2.Width = 130;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 184);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(167, 18);
            this.label3.Text = "公司通告:(双击显示详情)";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(0, 103);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(167, 18);
            this.label2.Text = "日志批复:(双击显示详情)";
            // 
            // listViewNote
            // 
            this.listViewNote.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewNote.Columns.Add(this.columnHeader4);
            this.listViewNote.Columns.Add(this.columnHeader6);
            this.listViewNote.FullRowSelect = true;
            this.listViewNote.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewNote.Location = new System.Drawing.Point(3, 121);
            this.listViewNote.Name = "listViewNote";
            this.listViewNote.Size = new System.Drawing.Size(235, 60);
            this.listViewNote.TabIndex = 0;
            this.listViewNote.View = System.Windows.Forms.View.Details;
            this.listViewNote.ItemActivate += new System.EventHandler(this.listViewNote_ItemActivate);
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "时间";
            this.columnHeader4.Width = 90;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "描述";
            this.columnHeader6.Width = 130;
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.buttonRefreshTask);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listViewClocks);
            this.Controls.Add(this.listViewNote);
            this.Controls.Add(this.listViewTasks);
            this.KeyPreview = true;
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "FormMain";
            this.Text = "GPS移动营销系统";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormMain_Closing);
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Public, and set to true only in menuItemExit_Click after the user answers Yes.
        /// </summary>
        public bool isClosed = false;//关闭标记

        public FormMain()
        {
            InitializeComponent();

            //登录
            if (!Database.Instance.IsRegistered())
            {
                // The dialog is modal, so registration is checked again only after the user closes
                // it.
                FormRegister fr = new FormRegister();
                fr.ShowDialog();
                fr.Dispose();
                if (!Database.Instance.IsRegistered())
                {
                    // Closing without registering quits the app.
                    Program.m_bQuit = true;
                    this.Close();

                    // Returning here skips list loading and event subscription; the later Closing
                    // handler's removals then detach nothing, which C# allows without error.
                    return;
                }
            }

            // Guarded because Tasks can be null; the lists then start empty.
            List<GPSTracer.WebService.TaskInfo> tasks = TaskMgr.Instance.Tasks;
            if (tasks != null)
            {
                foreach (GPSTracer.WebService.TaskInfo task in tasks)
                {
                    InsertTask(task);
                }
            }

            //提醒
            UpdateClocks();

            // These handlers stay attached to the Instance objects until FormMain_Closing removes
            // them.
            TaskMgr.Instance.OnRefreshed += new EventHandler(NotifyTaskResult);
            ClockMgr.Instance.OnRefreshed += new EventHandler(NotifyClockResult);
        }

        private void FormMain_Load(object sender, EventArgs e)
        {

        }

        private void FormMain_Closing(object sender, CancelEventArgs e)
        {
            // A newly made delegate removes the earlier one because delegates compare equal when
            // they share a target and a method.
            TaskMgr.Instance.OnRefreshed -= new EventHandler(NotifyTaskResult);
            ClockMgr.Instance.OnRefreshed -= new EventHandler(NotifyClockResult);
        }

        private void listViewTasks_ItemActivate(object sender, EventArgs e)
        {
            // FocusedItem is null when no row has focus; the as-cast yields null for any Tag that
            // is not a TaskInfo.
            ListViewItem selectedItem = listViewTasks.FocusedItem;
            if (selectedItem != null)
            {
                GPSTracer.WebService.TaskInfo msgInfo = selectedItem.Tag as GPSTracer.WebService.TaskInfo;
                if (msgInfo != null)
                {
                    FormTaskDetail taskDetailForm = new FormTaskDetail(msgInfo);
                    taskDetailForm.ShowDialog();
                    taskDetailForm.Dispose();
                }
            }
        }

        private void listViewNote_ItemActivate(object sender, EventArgs e)
        {
            ListViewItem selectedItem = listViewNote.FocusedItem;
            if (selectedItem != null)
            {
                GPSTracer.WebService.TaskInfo msgInfo = selectedItem.Tag as GPSTracer.WebService.TaskInfo;
                if (msgInfo != null)
                {
                    FormTaskDetail taskDetailForm = new FormTaskDetail(msgInfo);
                    taskDetailForm.ShowDialog();
                    taskDetailForm.Dispose();
                }
            }
        }

        private void listViewClocks_ItemActivate(object sender, EventArgs e)
        {
            ListViewItem selectedItem = listViewClocks.FocusedItem;
            if (selectedItem != null)
            {
                // Clock rows carry a ClockInfo, so a TaskInfo is built from it to reuse
                // FormTaskDetail; DateTime.Parse throws FormatException if Time is not a valid
                // date string.
                GPSTracer.WebService.TaskInfo msgInfo = new GPSTracer.WebService.TaskInfo();
                GPSTracer.WebService.ClockInfo cinfo = (GPSTracer.WebService.ClockInfo)selectedItem.Tag;
                msgInfo.CreateTime = DateTime.Parse(cinfo.Time);
                msgInfo.Title = "提醒";
                msgInfo.Content = cinfo.Content;
                if (msgInfo != null)
                {
                    FormTaskDetail taskDetailForm = new FormTaskDetail(msgInfo);
                    taskDetailForm.ShowDialog();
                    taskDetailForm.Dispose();
                }
            }
        }

        private void buttonRefreshTask_Click(object sender, EventArgs e)
        {
            // Only NotifyTaskResult re-enables the button, so it stays disabled until TaskMgr
            // raises OnRefreshed.
            buttonRefreshTask.Enabled = false;
            //更新任务和公告
            TaskMgr.Instance.Refresh();
            //更新提醒
            ClockMgr.Instance.Refresh();
            //更新客户
            CustomMgr.Instance.Refresh();
            //更新回访
            VisitMgr.Instance.Refresh();
            // Both lists are cleared first, so the cached tasks are not listed twice while the
            // refresh runs or after it fails.
            this.listViewTasks.Items.Clear();
            this.listViewNote.Items.Clear();
            List<GPSTracer.WebService.TaskInfo> tasks = TaskMgr.Instance.Tasks;
            if (tasks != null)
            {
                foreach (GPSTracer.WebService.TaskInfo task in tasks)
                {
                    InsertTask(task);
                }
            }

            //更新
            UpdateClocks();
        }

        private void NotifyTaskResult(object sender, EventArgs e)
        {
            // BeginInvoke posts the work to the form's UI thread and returns at once. A null
            // sender leaves both lists unchanged but still re-enables the refresh button.
            this.BeginInvoke(new MethodInvoker(delegate()
            {
                this.buttonRefreshTask.Enabled = true;
                if (sender != null)
                {
                    // Both lists are cleared before the held tasks and log replies are inserted
                    // again, so each entry is listed once.
                    this.listViewTasks.Items.Clear();
                    this.listViewNote.Items.Clear();
                    List<GPSTracer.WebService.TaskInfo> tasks = TaskMgr.Instance.Tasks;
                    foreach (GPSTracer.WebService.TaskInfo task in tasks)
                    {
                        InsertTask(task);
                    }
                }
            }));
        }

        /// <summary>
        /// The first column shows CreateTime as month-day and 24-hour time without the year; the
        /// second shows Title.
        /// </summary>
        private void InsertTask(GPSTracer.WebService.TaskInfo task)
        {
            //跟踪纪录显示信息及图标
            ListViewItem item = new ListViewItem();
            item.Tag = task;
            item.Text = task.CreateTime.ToString("MM-dd HH:mm");
            ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem();
            // IsTask picks both the icon (2 for tasks, 3 otherwise) and the list that receives the
            // item.
            if (task.IsTask)
            {
                item.ImageIndex = 2;
            }
            else
            {
                item.ImageIndex = 3;
            }
            subItem.Text = task.Title;
            item.SubItems.Add(subItem);
            if (task.IsTask)
            {
                this.listViewTasks.Items.Add(item);
            }
            else
            {
                this.listViewNote.Items.Add(item);
            }
        }

        private void NotifyClockResult(object sender, EventArgs e)
        {
            this.BeginInvoke(new MethodInvoker(delegate()
            {
                // A null sender signals a failed refresh: the error box appears and the reminder
                // list is left as it was.
                if (sender != null)
                {
                    this.UpdateClocks();
                }
                else
                {
                    MessageBox.Show("发生异常，请检查网络！", "回访刷新", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            }));
        }

        private void UpdateClocks()
        {
            // The list is cleared before reloading, so each call replaces the reminder rows rather
            // than adding to them.
            this.listViewClocks.Items.Clear();

            // Reminders are chosen by the database relative to DateTime.Now, so which rows appear
            // depends on when this runs.
            List<GPSTracer.WebService.ClockInfo> clocks = Database.Instance.GetClocks(DateTime.Now);
            foreach (GPSTracer.WebService.ClockInfo clock in clocks)
            {
                // A Time string that DateTime.Parse cannot read throws here and stops the loop
                // part way, leaving only the rows added so far.
                ListViewItem item = new ListViewItem(DateTime.Parse(clock.Time).ToString("MM-dd HH:mm"));
                item.Tag = clock;
                ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem();
                subItem.Text = clock.Content;
                item.SubItems.Add(subItem);
                this.listViewClocks.Items.Add(item);
            }
        }

        private void menuItemRegInfo_Click(object sender, EventArgs e)
        {
            // Reopens the same registration dialog the constructor uses, without the quit check
            // that follows it there.
            FormRegister fr = new FormRegister();
            fr.ShowDialog();
            fr.Dispose();
        }

        private void menuItemDeviceMgr_Click(object sender, EventArgs e)
        {
            FormCfgPosition devMgrForm = new FormCfgPosition();
            devMgrForm.ShowDialog();
            devMgrForm.Dispose();
        }

        private void menuItemCfgTask_Click(object sender, EventArgs e)
        {
            FormCfgTask tirForm = new FormCfgTask();
            tirForm.ShowDialog();
            tirForm.Dispose();
        }

        private void menuItemCfgReport_Click(object sender, EventArgs e)
        {
            FormCfgReport repForm = new FormCfgReport();
            repForm.ShowDialog();
            repForm.Dispose();
        }

        private void menuItemExit_Click(object sender, EventArgs e)
        {
            // Button2 (No) is the default, so pressing Enter does not close the system.
            if (MessageBox.Show("是否关闭系统？", "GPS移动营销",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                // Program.m_bQuit and isClosed are both set before Close, so the Closing handler
                // runs with them already true.
                Program.m_bQuit = true;
                isClosed = true;
                this.Close();
            }
        }

        private void menuItemWorkLog_Click(object sender, EventArgs e)
        {
            //工作日志
            FormWorkInfo worLogForm = new FormWorkInfo();
            // After the modal log dialog closes, both task lists are rebuilt from TaskMgr's cached
            // Tasks.
            worLogForm.ShowDialog();
            worLogForm.Dispose();

            // Both lists are cleared first, so tasks already in the lists do not appear again.
            this.listViewTasks.Items.Clear();
            this.listViewNote.Items.Clear();
            List<GPSTracer.WebService.TaskInfo> tasks = TaskMgr.Instance.Tasks;
            if (tasks != null)
            {
                foreach (GPSTracer.WebService.TaskInfo task in tasks)
                {
                    InsertTask(task);
                }
            }
        }

        private void menuItemCustomList_Click(object sender, EventArgs e)
        {
            FormCustomList detailListForm = new FormCustomList();
            detailListForm.ShowDialog();
            detailListForm.Dispose();
            // Reminders are reloaded from the database after the dialog closes.
            UpdateClocks();
        }

        private void menuItemCustomVisit_Click(object sender, EventArgs e)
        {
            FormVisitList cusVisitForm = new FormVisitList();
            cusVisitForm.ShowDialog();
            cusVisitForm.Dispose();
            UpdateClocks();
        }

        private void menuItemClockList_Click(object sender, EventArgs e)
        {
            // While the clock list dialog is open, OnRefreshed no longer reaches this form, so no
            // reminder update or error box comes from here. The handler is attached again
            // afterwards and the reminder list reloaded.
            ClockMgr.Instance.OnRefreshed -= new EventHandler(NotifyClockResult);
            FormClockList clkshowForm = new FormClockList();
            clkshowForm.ShowDialog();
            clkshowForm.Dispose();
            ClockMgr.Instance.OnRefreshed += new EventHandler(NotifyClockResult);
            UpdateClocks();
        }

        private void menuItemReport_Click(object sender, EventArgs e)
        {
            FormReport rprtForm = new FormReport();
            rprtForm.ShowDialog();
            rprtForm.Dispose();
        }

        private void menuItemCustomNewShort_Click(object sender, EventArgs e)
        {
            //工作确认
            FormCustomNewShort shortForm = new FormCustomNewShort();
            shortForm.ShowDialog();
            shortForm.Dispose();
        }
    }
}

using System;
using System.Windows.Forms;

namespace GPSTracer
{
    /// <summary>
    /// 即时考勤: reports the position now and lists the last results kept by ReportMgr.
    /// </summary>
    public class FormReport : Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Button buttonReport;
        private System.Windows.Forms.ListView listViewReports;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.ComponentModel.IContainer components = null;

        public FormReport()
        {
            InitializeComponent();

            // ReportMgr outlives the form, so the handler is removed again in Closing.
            ReportMgr.Instance.OnReported += new EventHandler(NotifyReportResult);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.buttonReport = new System.Windows.Forms.Button();
            this.listViewReports = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // buttonReport
            // 
            this.buttonReport.Location = new System.Drawing.Point(147, 9);
            this.buttonReport.Name = "buttonReport";
            this.buttonReport.Size = new System.Drawing.Size(80, 20);
            this.buttonReport.TabIndex = 0;
            this.buttonReport.Text = "立即考勤";
            this.buttonReport.Click += new System.EventHandler(this.buttonReport_Click);
            // 
            // listViewReports
            // 
            this.listViewReports.Columns.Add(this.columnHeader1);
            this.listViewReports.Columns.Add(this.columnHeader2);
            this.listViewReports.FullRowSelect = true;
            this.listViewReports.Location = new System.Drawing.Point(12, 35);
            this.listViewReports.Name = "listViewReports";
            this.listViewReports.Size = new System.Drawing.Size(215, 230);
            this.listViewReports.TabIndex = 1;
            this.listViewReports.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "时间";
            this.columnHeader1.Width = 79;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "结果";
            this.columnHeader2.Width = 130;
            // 
            // FormReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.listViewReports);
            this.Controls.Add(this.buttonReport);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "FormReport";
            this.Text = "即时考勤";
            this.Load += new System.EventHandler(this.FormReport_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormReport_Closing);
            this.ResumeLayout(false);
        }

        private void FormReport_Load(object sender, EventArgs e)
        {
            // Shows results collected before the form was opened, timer-driven ones included.
            UpdateReports();
        }

        private void FormReport_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Removes the handler added in the constructor; a new delegate for the same method and
            // target compares equal.
            ReportMgr.Instance.OnReported -= new EventHandler(NotifyReportResult);
        }

        private void buttonReport_Click(object sender, EventArgs e)
        {
            // Enabled again when the result arrives, so only one report runs at a time.
            buttonReport.Enabled = false;
            ReportMgr.Instance.Report();
        }

        private void NotifyReportResult(object sender, EventArgs e)
        {
            // Raised on the reporter's thread, timer-driven reports included.
            BeginInvoke(new MethodInvoker(delegate()
            {
                // Any result re-enables the button, including one from a report this form did not
                // start.
                buttonReport.Enabled = true;
                UpdateReports();
            }));
        }

        private void UpdateReports()
        {
            // Newest first.
            listViewReports.Items.Clear();
            for (int i = ReportMgr.Instance.m_lstReports.Count - 1; i >= 0; i--)
            {
                ReportStatus rs = ReportMgr.Instance.m_lstReports[i];
                // Time fills the first column and Status the second, matching the 时间 and 结果
                // headers.
                ListViewItem item = new ListViewItem(rs.Time);
                item.SubItems.Add(rs.Status);
                listViewReports.Items.Add(item);
            }
        }
    }
}

using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;

using GPSTracer.WebService;

namespace GPSTracer
{
    public partial class FormVisitComfirm : Form
    {
        private VisitInfo m_visitInfo;
        private int m_iResult;

        public FormVisitComfirm()
        {
            InitializeComponent();
            ReportMgr.Instance.OnReported += new EventHandler(NotifyReportResult);
        }
        public VisitInfo Visit
        {
            get { return m_visitInfo;}
            set { m_visitInfo = value; }
        }
        public int Result
        {
            get { return m_iResult; }
            set { m_iResult = value; }
        }
        private void FormVisitComfirm_Load(object sender, EventArgs e)
        {
            switch (m_iResult)
            {
                case (int)VISIT_STATUS.COMPLETION:
                    break;
                case (int)VISIT_STATUS.DELAY:
                    labelResult.Text = "推迟原因:(200字内)";
                    this.Text = "回访推迟";
                    break;
                case (int)VISIT_STATUS.CANCEL:
                    labelResult.Text = "取消原因:(200字内)";
                    this.Text = "回访取消";
                    break;
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                VisitResult vr = new VisitResult();
                vr.VisitId = Visit.Id;
                vr.Content = textBoxResult.Text;
                vr.Result = m_iResult;

                GPSCheck check = new GPSCheck();
                if (check.VisitOver(Database.Instance.RegInfo.UserName, vr))
                {
                    VisitMgr.Instance.Refresh();
                    MessageBox.Show("操作成功！", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    this.DialogResult = DialogResult.OK;
                }
                else
                {
                    MessageBox.Show("操作失败！", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception err)
            {
                #if DEBUG
                    Debug.WriteLine(err.Message);
                #endif
                MessageBox.Show("操作失败！请确认网络连接正常", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
        }
        private void buttonPos_Click(object sender, EventArgs e)
        {
            ReportMgr.Instance.Report();
        }
        private void NotifyReportResult(object sender, EventArgs e)
        {
            ReportStatus rs = (ReportStatus)sender;
            this.BeginInvoke(new MethodInvoker(
                delegate
                {
                    if (null == e)
                    {
                        if (0 > rs.Status.IndexOf("成功"))
                        {
                            if (DialogResult.Yes == MessageBox.Show("是否重新位置确认？", "位置确认失败", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1))
                            {
                                 buttonPos_Click(null, null);
                            }
                        }
                        else
                        {
                            CustomPositionInfo info = new CustomPositionInfo();
                            info.Id = Visit.Id;
                            info.Cell = rs.cell;
                            info.B = rs.b;
                            info.L = rs.l;

                            GPSCheck check = new GPSCheck();
                            bool bModified = false;
                            try
                            {
                                bModified = check.ModifyCustomPosition(Database.Instance.RegInfo.UserName, info);
                            }
                            catch
                            {
                                // A network or service failure is shown as a failed confirmation.
                            }
                            if (bModified)
                            {
                                MessageBox.Show("位置确认成功！", "恭喜", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                            }
                            else
                            {
                                MessageBox.Show("位置确认失败！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                            }
                        }
                    }
                }));       
        }

        private void FormVisitComfirm_Closing(object sender, CancelEventArgs e)
        {
            ReportMgr.Instance.OnReported -= new EventHandler(NotifyReportResult);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}

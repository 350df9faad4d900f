/*
 * Collects a daily work log in a three-page wizard (today's report with a self-rating, tomorrow's
 * plan, market feedback) and then sends it to the GPSCheck web service. UpdateStatus drives every
 * page change: Prev and Next call it with -1 or 1, and Load and the internal page moves call it
 * with 0 to redraw the current page. Reaching page index 3 hands WorkLogProc to
 * ThreadTools.BackgroundRun. WorkLogProc calls the service and then WorkLogNotify, which returns
 * to the UI thread through BeginInvoke. There it either records the log in TaskMgr and Database,
 * or sends the user back to the last page. The three log strings and the level fields carry the
 * entered values between pages.
 */
using System;
using System.Data;
using System.Threading;
using System.Windows.Forms;

using GPSTracer.WebService;


namespace GPSTracer
{
    public partial class FormWorkInfo : Form
    {
        /// <summary>
        /// Written by WorkLogProc after the service call and read only inside the delegate that
        /// WorkLogNotify queues to the UI thread.
        /// </summary>
        bool m_bWorkLogOk;
        private string m_strLog1 = "";
        private string m_strLog2 = "";
        private string m_strLog3 = "";
        /// <summary>
        /// Self-rating stored as the combo box index. Index 0 is the placeholder item, so choosing
        /// "7分" gives 7, and any value of 0 or below is rejected on page 0.
        /// </summary>
        private int m_iLevel = 0;
        /// <summary>
        /// Current page: 0 report, 1 plan, 2 feedback, 3 sending.
        /// </summary>
        private int m_iStepIndex = 0;
        private int m_iStepTotal = 3;
        public FormWorkInfo()
        {
            InitializeComponent();
            m_bWorkLogOk = false;
        }
        private void WorkLogProc()
        {
            try
            {
                GPSCheck check = new GPSCheck();
                m_bWorkLogOk = check.WorkInfo(Database.Instance.RegInfo.UserName,
                                                m_strLog1,m_strLog2,m_strLog3,m_iLevel);
            }
            catch
            {
                // Any service or network exception counts as a failure, so WorkLogNotify still
                // runs and re-enables the buttons.
                m_bWorkLogOk = false;
            }
            // GPRSMgr.Start runs whether or not the log was sent.
            GPRSMgr.Start();
            WorkLogNotify();
        }
        private void WorkLogNotify()
        {
            // BeginInvoke queues the delegate on the UI thread, so the controls and message boxes
            // are only touched there.
            this.BeginInvoke(new MethodInvoker(
                delegate
                {
                    if (m_bWorkLogOk)
                    {
                        // On success the sent log is kept in TaskMgr with today's date as
                        // yyyy-MM-dd and then persisted by SaveLastWorkLog.
                        TaskMgr.Instance.LogTime = System.DateTime.Today.ToString("yyyy-MM-dd");
                        TaskMgr.Instance.SelfLevel = m_iLevel;
                        TaskMgr.Instance.Log1 = m_strLog1;
                        TaskMgr.Instance.Log2 = m_strLog2;
                        TaskMgr.Instance.Log3 = m_strLog3;
                        Database.Instance.SaveLastWorkLog();
                        MessageBox.Show("添加日志成功！", "恭喜", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                        Close();
                    }
                    else
                    {
                        MessageBox.Show("添加日志失败！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        // Back to the last step, so Prev goes back to edit and Finish sends again.
                        m_iStepIndex = 2;
                        UpdateStatus(0);
                    }
                    // Re-enabled in both outcomes because page 3 disabled both buttons before the
                    // send started.
                    buttonPrev.Enabled = true;
                    buttonNext.Enabled = true;
                }));       
        }
        private void FormWorkLog_Load(object sender, EventArgs e)
        {
            // Selects the placeholder on first load, since m_iLevel starts at 0.
            comboBoxLevel.SelectedIndex = m_iLevel;
            UpdateStatus(0);
        }

        private void buttonPrev_Click(object sender, EventArgs e)
        {
            UpdateStatus(-1);
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            UpdateStatus(1);
        }
        /// <summary>
        /// iStep is 1 for Next, -1 for Prev and 0 to redraw the current page. A move changes
        /// m_iStepIndex and then calls itself with 0, so the new page is drawn. Pages 1 and 2 save
        /// their trimmed text before leaving, so entries survive going back and forth.
        /// </summary>
        private void UpdateStatus(int iStep)
        {
            switch( m_iStepIndex )
            {
                case 0:
                    labelTitle.Text = "今日工作汇报：";
                    buttonPrev.Enabled = false;
                    comboBoxLevel.Visible = true;
                    // Next leaves page 0 only when the trimmed report is non-empty and a real
                    // score is chosen. For example, text of only spaces trims to "" and is
                    // rejected.
                    if( 1 == iStep )
                    {
                        m_strLog1 = textBoxContent.Text.Trim();
                        m_iLevel = comboBoxLevel.SelectedIndex;
                        if( "" == m_strLog1 )
                        {
                            MessageBox.Show("请输入汇报内容！", "输入错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                            textBoxContent.Focus();
                        }
                        else if( m_iLevel <= 0 )
                        {
                            MessageBox.Show("请输入自我评价！", "输入错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                            comboBoxLevel.Focus();
                        }
                        else
                        {
                            m_iStepIndex++;
                            UpdateStatus(0);
                        }
                    }
                    else
                    {
                        // Both a redraw and a Prev press land here and restore the saved report,
                        // since Prev is disabled on this page.
                        textBoxContent.Text = m_strLog1;
                        comboBoxLevel.Focus();
                    }
                    break;
                case 1:
                    buttonNext.Text = "下一步";
                    labelTitle.Text = "明日工作计划：";
                    buttonPrev.Enabled = true;
                    comboBoxLevel.Visible = false;
                    if (1 == iStep)
                    {
                        m_strLog2 = textBoxContent.Text.Trim();
                        if ("" == m_strLog2)
                        {
                            MessageBox.Show("请输入计划内容！", "输入错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                            textBoxContent.Focus();
                        }
                        else
                        {
                            m_iStepIndex++;
                            UpdateStatus(0);
                        }
                    }
                    else if ( -1 == iStep )
                    {
                        // Text is saved on Prev too, even when empty, so it reappears when the
                        // user returns to this page.
                        m_strLog2 = textBoxContent.Text.Trim();
                        m_iStepIndex--;
                        UpdateStatus(0);
                    }
                    else
                    {
                        textBoxContent.Text = m_strLog2;
                        textBoxContent.Focus();
                    }
                    break;
                case 2:
                    // The last page relabels Next as finish, and page 1 sets the label back if the
                    // user goes back.
                    buttonNext.Text = "完成";
                    labelTitle.Text = "市场反馈：";        
                    textBoxContent.Visible = true;
                    comboBoxLevel.Visible = false;
                    if (1 == iStep )
                    {
                        m_strLog3 = textBoxContent.Text.Trim();
                        if ("" == m_strLog3)
                        {
                            MessageBox.Show("请输入反馈内容！", "输入错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                            textBoxContent.Focus();
                        }
                        else
                        {
                            m_iStepIndex++;
                            UpdateStatus(0);
                        }
                    }
                    else if( -1 == iStep )
                    {
                        m_strLog3 = textBoxContent.Text.Trim();
                        m_iStepIndex--;
                        UpdateStatus(0);
                    }
                    else
                    {
                        textBoxContent.Text = m_strLog3;
                        textBoxContent.Focus();
                    }
                    break;
                case 3:
                    buttonPrev.Enabled = false;
                    buttonNext.Enabled = false;
                    // While the text box is enabled the log is sent in the background; otherwise
                    // the dialog closes with OK without sending.
                    if (textBoxContent.Enabled)
                    {
                        ThreadTools.BackgroundRun(new ThreadStart(WorkLogProc));
                    }
                    else
                    {
                        this.DialogResult = DialogResult.OK;
                    }
                    break;
            }
            // Shows the one-based page number; for example, page index 1 gives "2/3".
            labelStep.Text = string.Format("{0}/{1}", m_iStepIndex + 1, m_iStepTotal);           
        }
    }
}

/*
 * Shows one visit and lets the user confirm, delay or cancel it, or confirm their position for a
 * face-to-face visit. The caller sets Visit before showing the form. Load formats the visit into
 * the text box and enables the actions only for an open visit. Each action opens FormVisitComfirm
 * with a status and closes this form with OK when that dialog returns OK. Position confirmation
 * asks ReportMgr for a report and completes in NotifyReportResult, which stays subscribed from
 * construction until closing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GPSTracer
{
    public partial class FormVisitDetail : Form
    {
        #region 操作
        public FormVisitDetail()
        {
            InitializeComponent();

            // Subscribed here and removed in Closing; a new delegate for the same instance and
            // method compares equal, so the removal detaches this handler.
            ReportMgr.Instance.OnReported += new EventHandler(NotifyReportResult);
        }

        /// <summary>
        /// Must be set before the form is shown: Load skips the display when it is null, and the
        /// button and menu handlers use it directly.
        /// </summary>
        public WebService.VisitInfo Visit
        {
            get { return m_visitInfo; }
            set { m_visitInfo = value; }
        }
        #endregion

        #region 私有操作
        /// <summary>
        /// Keeps the panel above the on-screen keyboard: the panel shrinks by the input panel's
        /// height when the keyboard appears and grows back when it hides, and AutoScroll lets the
        /// content scroll. For example, a 268-high panel with an 80-high input panel becomes 188.
        /// </summary>
        private void inputPanelVisit_EnabledChanged(object sender, EventArgs e)
        {
            if (inputPanelVisit.Enabled)
            {
                Size sz = panelVisit.Size;
                sz.Height -= inputPanelVisit.Bounds.Height;
                panelVisit.Size = sz;
            }
            else
            {
                Size sz = panelVisit.Size;
                sz.Height += inputPanelVisit.Bounds.Height;
                panelVisit.Size = sz;
            }
        }

        private void FormVisitDetail_Load(object sender, EventArgs e)
        {
            if (m_visitInfo != null)
            {
                ShowVisitInfo();
            }
        }

        private void FormVisitDetail_Closing(object sender, CancelEventArgs e)
        {
            ReportMgr.Instance.OnReported -= new EventHandler(NotifyReportResult);
        }

        private void ShowVisitInfo()
        {
            // The customer lookup may return null, in which case the name part is left empty. Type
            // 0 selects the phone wording and any other value the face-to-face wording; Time must
            // be parseable by DateTime.Parse.
            WebService.CustomInfo custom = Database.Instance.GetCustom(m_visitInfo.CustomId);
            string strDetail = string.Format("[{0}]\r\n[{1}][{2}]\r\n\r\n{3}",
                DateTime.Parse(m_visitInfo.Time).ToString("yyyy-MM-dd HH:mm"),
                (m_visitInfo.Type == 0 ? "电话回访" : "见面回访"),
                custom != null ? custom.RealName : "",
                m_visitInfo.Content);

            textBoxContent.Text = strDetail;
            // A finished visit keeps its details visible but disables all three actions.
            EnableControls(!m_visitInfo.IsOver);

            // Position confirmation is offered only for face-to-face visits (Type 1) whose
            // position is not yet confirmed.
            buttonPos.Visible = Visit.Type == 1 && !Visit.IsPosOk;
        }

        private void EnableControls(bool bEnabled)
        {
            buttonConfirm.Enabled = bEnabled;
            buttonDelay.Enabled = bEnabled;
            buttonCancel.Enabled = bEnabled;
        }

        private void buttonConfirm_Click(object sender, EventArgs e)
        {
            FormVisitComfirm form = new FormVisitComfirm();
            form.Visit = this.Visit;
            form.Result = (int)WebService.VISIT_STATUS.COMPLETION;
            if (form.ShowDialog() == DialogResult.OK)
            {
                DialogResult = DialogResult.OK;
            }
            form.Dispose();
        }

        /// <summary>
        /// The delay is first recorded through the confirm dialog; on OK, a new-visit form opens
        /// prefilled with the old type, time and content so the user can schedule the follow-up.
        /// This form then closes with OK whatever the new-visit form returned.
        /// </summary>
        private void buttonDelay_Click(object sender, EventArgs e)
        {
            FormVisitComfirm comfirm = new FormVisitComfirm();
            comfirm.Visit = Visit;
            comfirm.Result = (int)WebService.VISIT_STATUS.DELAY;
            if (comfirm.ShowDialog() == DialogResult.OK)
            {
                FormVisitNew visitNew = new FormVisitNew();
                visitNew.Custom = Database.Instance.GetCustom(Visit.CustomId);
                if (Visit.Type == 0)
                {
                    visitNew.radioButtonPhone.Checked = true;
                }
                else
                {
                    visitNew.radioButtonVisit.Checked = true;
                }
                visitNew.dateTimePickerVisit.Value = DateTime.Parse(Visit.Time);
                visitNew.textBoxContent.Text = Visit.Content;
                visitNew.ShowDialog();
                visitNew.Dispose();
                this.DialogResult = DialogResult.OK;
            }
            comfirm.Dispose();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            FormVisitComfirm form = new FormVisitComfirm();
            form.Visit = Visit;
            form.Result = (int)WebService.VISIT_STATUS.CANCEL;
            if (form.ShowDialog() == DialogResult.OK)
            {
                DialogResult = DialogResult.OK;
            }
            form.Dispose();
        }

        /// <summary>
        /// Does nothing when the customer is not in the local database.
        /// </summary>
        private void menuItemCustomDetail_Click(object sender, EventArgs e)
        {
            WebService.CustomInfo custom = Database.Instance.GetCustom(Visit.CustomId);
            if (custom != null)
            {
                FormCustomDetail form = new FormCustomDetail();
                form.Custom = custom;
                form.ShowDialog();
                form.Dispose();
            }
        }

        private void buttonPos_Click(object sender, EventArgs e)
        {
            // The button stays disabled until NotifyReportResult receives the outcome, which
            // prevents overlapping manual reports.
            buttonPos.Enabled = false;
            ReportMgr.Instance.Report();
        }

        private void NotifyReportResult(object sender, EventArgs e)
        {
            BeginInvoke((MethodInvoker)delegate()
            {
                // The sender must be a ReportStatus; only this form's manual report (null event
                // args) is handled, timer-driven results are ignored.
                ReportStatus rs = (ReportStatus)sender;
                if (e == null)
                {
                    buttonPos.Enabled = true;
                    if (rs.Status.IndexOf("成功") < 0)
                    {
                        if (MessageBox.Show("是否重新位置确认？", "位置确认失败", MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {
                            // Retrying goes through the click handler, so the button is disabled
                            // again and a new report is requested.
                            buttonPos_Click(null, null);
                        }
                    }
                    else
                    {
                        // The reported cell and the b and l strings, parsed as doubles, are
                        // attached to this visit's id.
                        WebService.VisitPosition pos = new WebService.VisitPosition();
                        pos.VisitId = Visit.Id;
                        pos.Cell = rs.cell;
                        pos.B = Double.Parse(rs.b);
                        pos.L = Double.Parse(rs.l);
                        WebService.GPSCheck service = new WebService.GPSCheck();
                        // This web call runs synchronously on the UI thread, so the form is
                        // unresponsive until it returns; a network or service failure is shown
                        // as a failed confirmation.
                        bool bConfirmed = false;
                        try
                        {
                            bConfirmed = service.VisitPos(Database.Instance.RegInfo.UserName, pos);
                        }
                        catch
                        {
                        }
                        if (bConfirmed)
                        {
                            MessageBox.Show("位置确认成功！", "恭喜", MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                        }
                        else
                        {
                            MessageBox.Show("位置确认失败！", "错误", MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        }
                    }
                }
            });
        }
        #endregion

        #region 私有成员
        /// <summary>
        /// The visit being shown, read and written through the Visit property.
        /// </summary>
        private WebService.VisitInfo m_visitInfo = null;
        #endregion
    }
}

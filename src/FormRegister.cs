/*
 * Registers a new account with the web service or, when a registration is already stored, lets the
 * user change its password. Load picks the mode from Database.Instance.RegInfo. The button
 * validates the input, copies it into m_regInfo and starts RegisterProc or ModifyProc through
 * ThreadTools.BackgroundRun. That worker calls the service and leaves its outcome in m_bRegOk or
 * m_bModifyOk and in m_strMsg. A notify method then hands the outcome to the UI thread with
 * BeginInvoke, which saves it locally and reports it; while a call is pending the inputs are
 * disabled and the timer animates a waiting text in labelNotify.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GPSTracer
{
    public partial class FormRegister : Form
    {
        #region 操作
        public FormRegister()
        {
            InitializeComponent();
        }
        #endregion

        #region 私有操作
        private void FormRegister_Load(object sender, EventArgs e)
        {
            // A null stored registration means the device has not registered yet; any stored value
            // switches the form into profile-editing mode.
            m_regInfo = Database.Instance.RegInfo;
            m_bRegMode = m_regInfo == null;

            if (m_bRegMode)
            {
                // Prefilling the phone number from the SIM is best effort: any exception is
                // swallowed and the field stays empty for the user to type.
                try
                {
                    Microsoft.Wireless.PhoneAddress addr = Microsoft.Wireless.Sim.GetPhoneNumber();
                    textBoxUserName.Text = addr.Address;
                }
                catch
                {
                }
                // Registration mode needs a fresh object for CreateRegInfo to fill; the stored
                // registration stays null until a successful save.
                m_regInfo = new GPSTracer.WebService.RegInfo();
                return;
            }

            // In profile mode only the password stays editable, which matches ModifyRegInfo
            // copying only the password back. CheckInput still checks all four fields, so stored
            // values that break its rules block a change.
            textBoxCompanyId.ReadOnly = true;
            textBoxRealName.ReadOnly = true;
            textBoxUserName.ReadOnly = true;

            textBoxCompanyId.Text = m_regInfo.CompanyId.ToString();
            textBoxRealName.Text = m_regInfo.RealName;
            textBoxUserName.Text = m_regInfo.UserName;
            textBoxPassword.Text = m_regInfo.Password;

            // Focus goes to the only editable field, and the title, hint and button text switch to
            // the editing wording.
            textBoxPassword.Focus();
            Text = "个人资料";
            labelMsg.Text = "*项不可修改！";
            buttonRegister.Text = "修改";
        }

        private void FormRegister_Closing(object sender, CancelEventArgs e)
        {
            // Only a pending registration asks before closing; once the server has accepted it
            // the form closes without the prompt.
            if (m_bRegMode
                && !m_bRegOk
                && MessageBox.Show("尚未注册，是否退出？", "用户注册",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button2) == DialogResult.No)
            {
                e.Cancel = true;
            }
        }

        private void buttonRegister_Click(object sender, EventArgs e)
        {
            // Resetting the counter makes the waiting text start with no dots on each attempt.
            m_iIndex = 0;
            if (m_bRegMode)
            {
                // The worker starts only after validation has passed and EnableControls(false) has
                // disabled the button, so no second call can begin while one is pending.
                if (CreateRegInfo())
                {
                    ThreadTools.BackgroundRun(new System.Threading.ThreadStart(RegisterProc));
                }
            }
            else
            {
                if (ModifyRegInfo())
                {
                    ThreadTools.BackgroundRun(new System.Threading.ThreadStart(ModifyProc));
                }
            }
        }
        #endregion

        #region 注册相关
        /// <summary>
        /// Checks the fields in screen order and stops at the first bad one, showing a message and
        /// focusing that field; returns true only when every check passes.
        /// </summary>
        private bool CheckInput()
        {
            bool bRet = true;

            // Company ID must be 1 to 10 characters after trimming and a number that int.Parse
            // in CreateRegInfo takes.
            string strCompanyId = textBoxCompanyId.Text.Trim();
            if (strCompanyId.Length < 1)
            {
                MessageBox.Show("企业编号不能为空！", "输入错误",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                        MessageBoxDefaultButton.Button1);
                textBoxCompanyId.Focus();
                return false;
            }
            if (strCompanyId.Length > 10)
            {
                MessageBox.Show("企业编号长度不能超过10！", "输入错误",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                        MessageBoxDefaultButton.Button1);
                textBoxCompanyId.Focus();
                return false;
            }
            int iCompanyId;
            // Ten digits can still overflow: "9999999999" passes the length check but exceeds
            // int.MaxValue (2147483647), so TryParse fails and the number message is shown.
            if (!int.TryParse(strCompanyId, out iCompanyId))
            {
                MessageBox.Show("请输入数字！", "输入错误",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                        MessageBoxDefaultButton.Button1);
                textBoxCompanyId.Focus();
                return false;
            }

            string strRealName = textBoxRealName.Text.Trim();
            if (strRealName.Length < 1)
            {
                MessageBox.Show("用户名不能为空！", "输入错误",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                        MessageBoxDefaultButton.Button1);
                textBoxRealName.Focus();
                return false;
            }
            if (strRealName.Length > 10)
            {
                MessageBox.Show("用户名长度不能超过10！", "输入错误",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                        MessageBoxDefaultButton.Button1);
                textBoxRealName.Focus();
                return false;
            }

            string strUserName = textBoxUserName.Text.Trim();
            // The phone number must be exactly 11 characters after trimming, and the loop below
            // accepts only characters for which Char.IsDigit is true.
            if (strUserName.Length != 11)
            {
                MessageBox.Show("请输入11位手机号！", "输入错误",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                        MessageBoxDefaultButton.Button1);
                textBoxUserName.Focus();
                return false;
            }
            foreach (char c in strUserName)
            {
                if (!Char.IsDigit(c))
                {
                    MessageBox.Show("请输入数字！", "输入错误",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                        MessageBoxDefaultButton.Button1);
                    textBoxUserName.Focus();
                    return false;
                }
            }

            string strPassword = textBoxPassword.Text.Trim();
            // Only a minimum of 6 characters after trimming is enforced; there is no upper limit.
            if (strPassword.Length < 6)
            {
                MessageBox.Show("密码不能低于6位！", "输入错误",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                        MessageBoxDefaultButton.Button1);
                textBoxPassword.Focus();
                return false;
            }

            return bRet;
        }

        /// <summary>
        /// Used as a pair around every service call: false disables the inputs and button and
        /// starts the waiting animation, and true re-enables them and stops the timer.
        /// </summary>
        private void EnableControls(bool bEnabled)
        {
            buttonRegister.Enabled = bEnabled;
            textBoxCompanyId.Enabled = bEnabled;
            textBoxRealName.Enabled = bEnabled;
            textBoxUserName.Enabled = bEnabled;
            textBoxPassword.Enabled = bEnabled;
            timerWaitReg.Enabled = !bEnabled;
        }

        /// <summary>
        /// The registration-mode counterpart of ModifyRegInfo: on valid input it shows the first
        /// waiting text, locks the form and copies all four fields into m_regInfo. It returns true
        /// so that the click handler starts RegisterProc.
        /// </summary>
        private bool CreateRegInfo()
        {
            bool bRet = false;
            if (CheckInput())
            {
                // Calling the tick handler directly shows the waiting text at once instead of
                // after the first 1000 ms interval.
                timerWaitReg_Tick(null, null);
                EnableControls(false);
                m_regInfo.CompanyId = int.Parse(textBoxCompanyId.Text);
                m_regInfo.RealName = textBoxRealName.Text;
                m_regInfo.UserName = textBoxUserName.Text;
                m_regInfo.Password = textBoxPassword.Text;
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Called from the worker, so all control access is queued to the UI thread with
        /// BeginInvoke. On success the registration is stored and saved; a saved result closes the
        /// form through DialogResult, and because m_bRegOk is true the closing prompt is skipped.
        /// If saving fails, the form stays open with its controls re-enabled. On a refusal or an
        /// exception, the m_strMsg text filled in by RegisterProc is shown.
        /// </summary>
        private void RegNotifyResult()
        {
            BeginInvoke((MethodInvoker)delegate()
            {
                EnableControls(true);
                if (m_bRegOk)
                {
                    Database.Instance.RegInfo = m_regInfo;
                    if (Database.Instance.SaveRegInfo())
                    {
                        labelNotify.Text = "注册成功！";
                        MessageBox.Show("注册成功！", "恭喜", MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                        DialogResult = DialogResult.Cancel;
                    }
                    else
                    {
                        labelNotify.Text = "保存注册信息失败！";
                        MessageBox.Show("保存注册信息失败！", "发生意外错误",
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                            MessageBoxDefaultButton.Button1);
                    }
                }
                else
                {
                    labelNotify.Text = m_strMsg;
                    MessageBox.Show(m_strMsg, "用户注册", MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            });
        }

        /// <summary>
        /// Worker body: m_bRegOk and m_strMsg are written here and read by RegNotifyResult once it
        /// runs on the UI thread. An exception, such as a network failure, leaves m_bRegOk
        /// unchanged and replaces the message with a network error text.
        /// </summary>
        private void RegisterProc()
        {
            try
            {
                GPSTracer.WebService.GPSCheck service =
                    new GPSTracer.WebService.GPSCheck();
                m_bRegOk = service.Register(m_regInfo, out m_strMsg);
            }
            catch
            {
                m_strMsg = "发生异常错误，请检查网络！";
            }
            RegNotifyResult();
        }
        #endregion

        #region 修改相关
        /// <summary>
        /// The profile-mode counterpart of CreateRegInfo; only the password is copied, since the
        /// other fields are read-only in this mode.
        /// </summary>
        private bool ModifyRegInfo()
        {
            bool bRet = false;
            if (CheckInput())
            {
                timerWaitReg_Tick(null, null);
                EnableControls(false);
                m_regInfo.Password = textBoxPassword.Text;
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Follows the same flow as RegNotifyResult for a password change, driven by m_bModifyOk: a
        /// saved change closes the form, a failed save keeps it open, and a refusal or exception
        /// shows m_strMsg.
        /// </summary>
        private void ModifyNotifyResult()
        {
            BeginInvoke((MethodInvoker)delegate()
            {
                EnableControls(true);
                if (m_bModifyOk)
                {
                    Database.Instance.RegInfo = m_regInfo;
                    if (Database.Instance.SaveRegInfo())
                    {
                        labelNotify.Text = "修改成功！";
                        MessageBox.Show("修改成功！", "恭喜", MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                        DialogResult = DialogResult.Cancel;
                    }
                    else
                    {
                        labelNotify.Text = "保存个人资料失败！";
                        MessageBox.Show("保存个人资料失败！", "错误",
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                            MessageBoxDefaultButton.Button1);
                    }
                }
                else
                {
                    labelNotify.Text = m_strMsg;
                    MessageBox.Show(m_strMsg, "个人资料", MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            });
        }

        /// <summary>
        /// Works like RegisterProc but calls Modify; an exception leaves m_bModifyOk unchanged and
        /// sets the network error message.
        /// </summary>
        private void ModifyProc()
        {
            try
            {
                GPSTracer.WebService.GPSCheck service =
                    new GPSTracer.WebService.GPSCheck();
                m_bModifyOk = service.Modify(m_regInfo, out m_strMsg);
            }
            catch
            {
                m_strMsg = "发生异常错误，请检查网络！";
            }
            ModifyNotifyResult();
        }
        #endregion

        #region 通用操作
        /// <summary>
        /// The dot count is m_iIndex before its increment, so successive ticks show 0, 1, 2, 3, 4
        /// and 5 dots; when the counter reaches 6 it wraps to 0. Sender and args are unused, which
        /// lets CreateRegInfo and ModifyRegInfo call it with nulls.
        /// </summary>
        private void timerWaitReg_Tick(object sender, EventArgs e)
        {
            if (m_bRegMode)
            {
                const string strName = "正在注册，请等待";
                labelNotify.Text = strName.PadRight(strName.Length + (m_iIndex++), '.');
                if (m_iIndex >= 6)
                {
                    m_iIndex = 0;
                }
            }
            else
            {
                const string strName = "正在修改，请等待";
                labelNotify.Text = strName.PadRight(strName.Length + (m_iIndex++), '.');
                if (m_iIndex >= 6)
                {
                    m_iIndex = 0;
                }
            }
        }
        #endregion

        #region 私有成员
        /// <summary>
        /// Set in Load and true while no registration is stored; it chooses between the register
        /// and modify paths, the waiting text and whether closing prompts.
        /// </summary>
        private bool m_bRegMode = true;
        /// <summary>
        /// In registration mode, a new object filled by CreateRegInfo; in profile mode, the stored
        /// registration whose password ModifyRegInfo replaces.
        /// </summary>
        private GPSTracer.WebService.RegInfo m_regInfo = null;
        /// <summary>
        /// The service reply or error text set by the worker and shown when the call did not
        /// succeed.
        /// </summary>
        private string m_strMsg = null;
        private bool m_bRegOk = false;
        private bool m_bModifyOk = false;
        /// <summary>
        /// The dot counter for the waiting animation, reset on each button click.
        /// </summary>
        private int m_iIndex = 0;
        #endregion
    }

}

/*
 * A Windows CE form that adds a new customer record or edits an existing one through the GPSCheck
 * web service. It can attach the device's current position and, for new records, create birthday
 * and special-day reminder clocks. Load picks the mode: a null Custom means adding, otherwise the
 * fields are filled from the given record. Confirm validates input, then either asks ReportMgr for
 * a position report and waits for its OnReported event, or saves at once with no position. The
 * form subscribes to OnReported in its constructor and unsubscribes on Closing, and the handler
 * moves its work onto the form's thread with BeginInvoke before touching controls or saving.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GPSTracer
{
    public class FormCustomNew : Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.TextBox textBoxJob;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxRealName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxTelephone;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxMobile;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxAddress;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox checkBox1;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanelCustom;
        private System.Windows.Forms.DateTimePicker dateTimePickerBirthday;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.DateTimePicker dateTimePickerSpecialDay;
        private System.Windows.Forms.Panel panelCustom;
        private System.Windows.Forms.TextBox textBoxMemo;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox textBoxSpecialInfo;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox comboBoxType;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox textBoxCompanyName;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.CheckBox cbPrivite;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox comboBox2;
        private System.Windows.Forms.CheckBox cbSpecial;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.CheckBox cbBirthday;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label15;

        /// <summary>
        /// Record being shown or built. Null before Load means add mode. Load then replaces null
        /// with a new CustomInfo, so from then on it is not null.
        /// </summary>
        private GPSTracer.WebService.CustomInfo m_customInfo = null;
        /// <summary>
        /// Set this before the form loads to open it in edit mode. After a successful save it holds
        /// the values sent to the service.
        /// </summary>
        public GPSTracer.WebService.CustomInfo Custom
        {
            get { return m_customInfo; }
            set { m_customInfo = value; }
        }

        /// <summary>
        /// True when adding, false when editing. It is fixed once in Load, and CustomEdit reads it
        /// to choose NewCustom or ModifyCustom.
        /// </summary>
        private bool m_bRegMode = true;

        private System.ComponentModel.IContainer components = null;

        public FormCustomNew()
        {
            InitializeComponent();
            // Subscribes to the shared ReportMgr singleton. The -= in FormCustomNew_Closing builds
            // an equal delegate (same target and method), so it detaches this subscription.
            ReportMgr.Instance.OnReported += new EventHandler(this.NotifyReportResult);
        }

        private void FormCustomNew_Load(object sender, EventArgs e)
        {
            // Confirm starts disabled. In edit mode the field assignments below fire the
            // TextChanged and SelectedIndexChanged handlers, and SetMenuEnable turns confirm back
            // on once name, type and mobile are filled.
            menuItem1.Enabled = false;

            m_bRegMode = m_customInfo == null;
            comboBox1.Items.Clear();
            comboBox2.Items.Clear();
            // Fills both lead-time lists with 1 to 36 hours. Index 11 is "12小时", so the default
            // reminder is 12 hours early.
            for (int i = 1; i < 37; i++)
            {
                comboBox1.Items.Add(i + "小时");
                comboBox2.Items.Add(i + "小时");
            }
            comboBox1.SelectedIndex = 11;
            comboBox2.SelectedIndex = 11;


            if (m_bRegMode)
            {
                m_customInfo = new GPSTracer.WebService.CustomInfo();
                
            }
            else
            {
                // A record with a type of zero or more has its reminder checkboxes and lead-time
                // lists locked. Reminders are only created in the add branch of CustomEdit in any
                // case.
                if (m_customInfo.Type >= 0)
                {
                    this.cbBirthday.Enabled = false;
                    this.cbSpecial.Enabled = false;
                    this.comboBox1.Enabled = false;
                    this.comboBox2.Enabled = false;
                }
                
                
                textBoxRealName.Text = Custom.RealName;
                textBoxTelephone.Text = Custom.Telephone;
                // Mobile is filled in only when it is shorter than 15 characters; a longer one
                // stands in for a missing number, and the box stays empty to be filled in.
                if (Custom.Mobile.Length < 15)
                {
                    textBoxMobile.Text = Custom.Mobile;
                }
                this.textBoxMemo.Text = Custom.Memo;
                textBoxAddress.Text = Custom.Address;
                // A Type outside the three star entries makes the SelectedIndex assignment throw,
                // and the catch falls back to the first entry. For example, Type 5 gives index 0.
                try
                {
                    comboBoxType.SelectedIndex = Custom.Type;
                }
                catch
                {
                    comboBoxType.SelectedIndex = 0;
                }
                textBoxCompanyName.Text = Custom.CompanyName;
                textBoxJob.Text = Custom.Job;

                // Birthday and SpecialDay must be text that DateTime.Parse accepts, such as the
                // yyyy-MM-dd form CustomEdit writes; otherwise Load throws here.
                dateTimePickerBirthday.Value = DateTime.Parse(Custom.Birthday);
                dateTimePickerSpecialDay.Value = DateTime.Parse(Custom.SpecialDay);
                textBoxSpecialInfo.Text = Custom.SpecialInfo;
                // Only "1" checks the box, which matches the "1"/"0" that CustomEdit writes; any
                // other value leaves it unchecked.
                if (Custom.isPrivate == "1")
                {
                    this.cbPrivite.Checked = true;
                }

                // Switches the title and confirm text to the edit wording. Add mode keeps the
                // designer's "添加客户" and "确认".
                this.Text = "客户资料";
                menuItem1.Text = "修改"; 
            }
        }

        private void FormCustomNew_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ReportMgr.Instance.OnReported -= new EventHandler(this.NotifyReportResult);
        }

        /// <summary>
        /// When "use current position" is checked, confirm is disabled so a second request can't
        /// start while a report is pending. The saved record then arrives through
        /// NotifyReportResult, which calls CustomEdit with the position. When unchecked, the record
        /// is saved at once with a null position.
        /// </summary>
        private void menuItem1_Click(object sender, EventArgs e)
        {
            if (CheckInput())
            {
                if (checkBox1.Checked)
                {
					menuItem1.Enabled = false;
					ReportMgr.Instance.Report();
                }
                else{
                    CustomEdit(null);
                }
            }
        }

        /// <summary>
        /// Copies every form field into m_customInfo, then sends it with NewCustom or ModifyCustom;
        /// postion may be null. On success it refreshes CustomMgr and sets DialogResult to OK. A
        /// false return shows the service's message, and an exception is logged and shown as a
        /// network error; in both cases the form stays open for another try.
        /// </summary>
        private void CustomEdit(GPSTracer.WebService.CustomPositionInfo postion)
        {

            if (m_bRegMode)
            {
                // A new record gets Id 0, and the user name and company id come from the stored
                // registration info.
                m_customInfo.Id = 0;
                m_customInfo.Username = Database.Instance.RegInfo.UserName;
                m_customInfo.CompanyId = Database.Instance.RegInfo.CompanyId;
                m_customInfo.Type = comboBoxType.SelectedIndex;
                m_customInfo.RealName = textBoxRealName.Text;
                m_customInfo.Telephone = textBoxTelephone.Text;
                m_customInfo.CompanyName = textBoxCompanyName.Text;
                m_customInfo.Mobile = textBoxMobile.Text;
                m_customInfo.Job = textBoxJob.Text;
                m_customInfo.Address = textBoxAddress.Text;
                // Dates are stored as yyyy-MM-dd text, which Load parses back when the record is
                // edited.
                m_customInfo.Birthday = dateTimePickerBirthday.Value.ToString("yyyy-MM-dd");
                m_customInfo.SpecialDay = dateTimePickerSpecialDay.Value.ToString("yyyy-MM-dd");
                m_customInfo.SpecialInfo = textBoxSpecialInfo.Text;
                m_customInfo.Memo = textBoxMemo.Text;
                m_customInfo.UpdateTime = DateTime.Now.ToString("yyyy-MM-dd");
                 m_customInfo.isPrivate = cbPrivite.Checked ? "1" : "0";
                try
                {
                    GPSTracer.WebService.GPSCheck webService = new GPSTracer.WebService.GPSCheck();
                    string strResult = "";
                    if (webService.NewCustom(Database.Instance.RegInfo.UserName, m_customInfo, postion, out strResult))
                    {
                        //增加生日闹钟
                        if (this.cbBirthday.Checked)
                        {

                            // The lead time is read from the list text by stripping "小时". For
                            // example, "12小时" gives 12, and preHours becomes -12 so NewClock moves
                            // the reminder earlier.
                            int preHours = -int.Parse(comboBox1.Text.Replace("小时", ""));
                            String content = "[生日提醒]姓名：" + m_customInfo.RealName + "；电话："
                                + m_customInfo.Mobile + "；单位：" + m_customInfo.CompanyName;
                            // Each reminder is only created after the service has accepted the
                            // customer. Each NewClock call makes its own request and shows its own
                            // errors, so a failed reminder still lets the success message below
                            // appear.
                            NewClock(dateTimePickerBirthday, content, preHours);
                        }
                        if (cbSpecial.Checked)
                        {
                            int preHours = -int.Parse(comboBox2.Text.Replace("小时", ""));
                            String content = "[纪念日提醒]姓名：" + m_customInfo.RealName + "；电话："
                                + m_customInfo.Mobile + "；单位：" + m_customInfo.CompanyName
                                + "；纪念日说明：" + m_customInfo.SpecialInfo;
                            NewClock(dateTimePickerSpecialDay, content, preHours);

                        }
                        // Reloads the shared customer list so other views see the new record
                        // before the dialog closes.
                        CustomMgr.Instance.Refresh();

                        MessageBox.Show("用户添加成功！", "恭喜", MessageBoxButtons.OK,
                                        MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                        DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        MessageBox.Show(strResult, "错误", MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    }
                }
                catch (System.Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                    MessageBox.Show("用户添加失败！\n请检查网络是否正常", "错误", MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            }
            else
            {
                // Edit keeps the loaded Id, Username and CompanyId and only overwrites the fields
                // the form shows.
                m_customInfo.Type = comboBoxType.SelectedIndex;
                m_customInfo.RealName = textBoxRealName.Text;
                m_customInfo.Telephone = textBoxTelephone.Text;
                m_customInfo.CompanyName = textBoxCompanyName.Text;
                m_customInfo.Mobile = textBoxMobile.Text;
                m_customInfo.Job = textBoxJob.Text;
                m_customInfo.Address = textBoxAddress.Text;
                m_customInfo.Birthday = dateTimePickerBirthday.Value.ToString("yyyy-MM-dd");
                m_customInfo.SpecialDay = dateTimePickerSpecialDay.Value.ToString("yyyy-MM-dd");
                m_customInfo.SpecialInfo = textBoxSpecialInfo.Text;
                m_customInfo.Memo = textBoxMemo.Text;
                m_customInfo.UpdateTime = DateTime.Now.ToString("yyyy-MM-dd");
                m_customInfo.isPrivate = cbPrivite.Checked ? "1" : "0";
                try
                {
                    GPSTracer.WebService.GPSCheck webService = new GPSTracer.WebService.GPSCheck();
                    string strResult = "";
                    if (webService.ModifyCustom(Database.Instance.RegInfo.UserName, m_customInfo, postion, out strResult))
                    {
                        CustomMgr.Instance.Refresh();

                        MessageBox.Show("用户修改成功！", "恭喜", MessageBoxButtons.OK,
                                        MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);


                        DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        MessageBox.Show(strResult, "错误", MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    }
                }
                catch (System.Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                    MessageBox.Show("用户添加失败！\n请检查网络是否正常", "错误", MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            }
        }

        /// <summary>
        /// Builds a ClockInfo for the current user from the picked date and message text, then
        /// sends it with the web service's NewClock. Every outcome is reported by a message box,
        /// and nothing is rethrown to the caller.
        /// </summary>
        private void NewClock(DateTimePicker datePicker, String strcontent, int preHours)
        {
            GPSTracer.WebService.ClockInfo info = new GPSTracer.WebService.ClockInfo();
            info.Username = Database.Instance.RegInfo.UserName;
            // preHours is zero or negative, so the reminder fires that many hours before midnight
            // of the picked date. For example, a birthday of 2020-05-10 with 12 hours picked gives
            // "2020-05-09 12:00:00".
            info.Time = datePicker.Value.Date.AddHours(preHours).ToString("yyyy-MM-dd HH:mm:ss");
            info.Content = strcontent;
            string strResult = "";
			try
			{
				//新建一个客户闹钟
				GPSTracer.WebService.GPSCheck webGPS = new GPSTracer.WebService.GPSCheck();
				// Success with an empty result refreshes the local clock list. Any non-empty
				// result is shown to the user, and a false return shows its error.
				if (webGPS.NewClock(info, out strResult))
				{
					if (strResult == "")
					{
						ClockMgr.Instance.Refresh();
					}
					else
					{
						MessageBox.Show(strResult, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
					}
				}
				else
				{
					MessageBox.Show(strResult, "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				}
			}
			catch (System.Exception err)
			{
				// Catching here means one failing reminder doesn't stop the second reminder or the
				// success handling in CustomEdit.
				MessageBox.Show(err.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			}

        }

        /// <summary>
        /// The sender is cast to ReportStatus, and all work is queued onto the form's thread with
        /// BeginInvoke. Only calls with a null EventArgs are acted on. They re-enable confirm, and
        /// a status text that contains "成功" counts as success.
        /// </summary>
        private void NotifyReportResult(object sender, EventArgs e)
        {
            ReportStatus rs = (ReportStatus)sender;
           
            this.BeginInvoke(new MethodInvoker(delegate()
            {
                if (e == null)
                {
                    menuItem1.Enabled = true;
                    if (rs.Status.IndexOf("成功") < 0)
                    {
                        // Yes reruns the confirm handler, which checks the input again and, if
                        // "use current position" is still checked, starts a new report.
                        DialogResult dr = MessageBox.Show("是否重新位置确认？", "位置确认失败", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                        if(dr == DialogResult.Yes)
                        {
                            menuItem1_Click(null, null);
                        }
                    }
                    else
                    {
                        // The report's cell, b and l values are copied into a position object, and
                        // the record is saved with it.
                        GPSTracer.WebService.CustomPositionInfo postion = new GPSTracer.WebService.CustomPositionInfo();
                        postion.Cell = rs.cell;
                        postion.B = rs.b;
                        postion.L = rs.l;
                        CustomEdit(postion);
                    }
                }
            }));
        }

		private void menuItem2_Click(object sender, EventArgs e)
		{
            // Closes without setting DialogResult, so the caller sees the form's default result
            // rather than OK.
            Close();
		}

        /// <summary>
        /// Requires a trimmed name of 1 to 10 characters and a selected type. The first failure
        /// shows a message, focuses the field and returns false. Mobile is not checked here; only
        /// SetMenuEnable requires it.
        /// </summary>
        private bool CheckInput()
        {
            bool bResult = true;
            string strInfo;

            strInfo = textBoxRealName.Text.Trim();
            if (strInfo.Length < 1)
            {
                MessageBox.Show("用户名不能为空！", "输入错误", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                textBoxRealName.Focus();
                return false;
            }

            // Length is counted after trimming, so "  张三  " counts as 2 and passes.
            if (strInfo.Length > 10)
            {
                MessageBox.Show("用户名长度不能超过10！", "输入错误", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                textBoxRealName.Focus();
                return false;
            }

            if (comboBoxType.SelectedIndex < 0)
            {
                MessageBox.Show("请选择客户类别！", "输入错误", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                comboBoxType.Focus();
                return false;
            }

            return bResult;
        }

        private void EnableControls(bool bEnabled)
        {
        }

        /// <summary>
        /// When the soft input panel appears, the scrolling panel shrinks by the input panel's
        /// height to stay above it, and it grows back by the same amount when the input panel
        /// hides. This keeps the size right only if the show and hide events alternate.
        /// </summary>
        private void inputPanelCustom_EnabledChanged(object sender, EventArgs e)
        {
            Size size;

            if (inputPanelCustom.Enabled)
            {
                size = panelCustom.Size;
                size.Height = size.Height - inputPanelCustom.Bounds.Height;
                panelCustom.Size = size;
            }
            else
            {
                size = panelCustom.Size;
                size.Height = size.Height + inputPanelCustom.Bounds.Height;
                panelCustom.Size = size;
            }
        }

        private void textBoxRealName_TextChanged(object sender, EventArgs e)
        {
            SetMenuEnable();
        }

        /// <summary>
        /// Confirm is enabled only when the trimmed name, the type text and the trimmed mobile are
        /// all non-empty. Name, type and mobile changes each call this method.
        /// </summary>
        private void SetMenuEnable()
        {
            if (textBoxRealName.Text.Trim() != "" &&
                comboBoxType.Text != "" && textBoxMobile.Text.Trim() != "")
            {
                menuItem1.Enabled = true;
            }
            else
            {
                menuItem1.Enabled = false;
            }
        }

        private void comboBoxType_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetMenuEnable();
        }

        private void textBoxMobile_TextChanged(object sender, EventArgs e)
        {
            SetMenuEnable();
        }

        /// <summary>
        /// Disposes the designer container when there is one, then lets the base form release its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The panel is the same size as the client area, 240 by 268, and scrolls automatically, so
        /// fields placed down to y 347 are reached by scrolling. checkBox1 starts checked, so
        /// confirm requests a position report by default. The three star entries map to Type values
        /// 0 to 2.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.textBoxJob = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxRealName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxTelephone = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxMobile = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxAddress = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.inputPanelCustom = new Microsoft.WindowsCE.Forms.InputPanel();
            this.dateTimePickerBirthday = new System.Windows.Forms.DateTimePicker();
            this.label7 = new System.Windows.Forms.Label();
            this.dateTimePickerSpecialDay = new System.Windows.Forms.DateTimePicker();
            this.panelCustom = new System.Windows.Forms.Panel();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.cbSpecial = new System.Windows.Forms.CheckBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.cbBirthday = new System.Windows.Forms.CheckBox();
            this.cbPrivite = new System.Windows.Forms.CheckBox();
            this.comboBoxType = new System.Windows.Forms.ComboBox();
            this.textBoxCompanyName = new System.Windows.Forms.TextBox();
            this.textBoxMemo = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.textBoxSpecialInfo = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.panelCustom.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "确认";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "取消";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // textBoxJob
            // 
            this.textBoxJob.Location = new System.Drawing.Point(94, 157);
            this.textBoxJob.Name = "textBoxJob";
            this.textBoxJob.Size = new System.Drawing.Size(125, 21);
            this.textBoxJob.TabIndex = 5;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 158);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(85, 20);
            this.label1.Text = "职务:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // textBoxRealName
            // 
            this.textBoxRealName.Location = new System.Drawing.Point(94, 6);
            this.textBoxRealName.Name = "textBoxRealName";
            this.textBoxRealName.Size = new System.Drawing.Size(125, 21);
            this.textBoxRealName.TabIndex = 0;
            this.textBoxRealName.TextChanged += new System.EventHandler(this.textBoxRealName_TextChanged);
            // 
            // label2
            // 
            this.label2.ForeColor = System.Drawing.Color.Red;
            this.label2.Location = new System.Drawing.Point(3, 7);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(85, 20);
            this.label2.Text = "*客户姓名:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // textBoxTelephone
            // 
            this.textBoxTelephone.Location = new System.Drawing.Point(94, 129);
            this.textBoxTelephone.Name = "textBoxTelephone";
            this.textBoxTelephone.Size = new System.Drawing.Size(125, 21);
            this.textBoxTelephone.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 131);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(85, 20);
            this.label3.Text = "固定电话:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // textBoxMobile
            // 
            this.textBoxMobile.Location = new System.Drawing.Point(94, 61);
            this.textBoxMobile.Name = "textBoxMobile";
            this.textBoxMobile.Size = new System.Drawing.Size(125, 21);
            this.textBoxMobile.TabIndex = 2;
            this.textBoxMobile.TextChanged += new System.EventHandler(this.textBoxMobile_TextChanged);
            // 
            // label4
            // 
            this.label4.ForeColor = System.Drawing.Color.Red;
            this.label4.Location = new System.Drawing.Point(3, 63);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(85, 20);
            this.label4.Text = "*手机:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // textBoxAddress
            // 
            this.textBoxAddress.Location = new System.Drawing.Point(94, 184);
            this.textBoxAddress.Name = "textBoxAddress";
            this.textBoxAddress.Size = new System.Drawing.Size(125, 21);
            this.textBoxAddress.TabIndex = 6;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(3, 185);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(85, 20);
            this.label5.Text = "地址:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(3, 216);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(85, 20);
            this.label6.Text = "生日:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // checkBox1
            // 
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox1.Location = new System.Drawing.Point(94, 83);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(112, 20);
            this.checkBox1.TabIndex = 11;
            this.checkBox1.Text = "使用当前位置";
            // 
            // inputPanelCustom
            // 
            this.inputPanelCustom.EnabledChanged += new System.EventHandler(this.inputPanelCustom_EnabledChanged);
            // 
            // dateTimePickerBirthday
            // 
            this.dateTimePickerBirthday.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePickerBirthday.Location = new System.Drawing.Point(94, 211);
            this.dateTimePickerBirthday.Name = "dateTimePickerBirthday";
            this.dateTimePickerBirthday.Size = new System.Drawing.Size(125, 22);
            this.dateTimePickerBirthday.TabIndex = 7;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(3, 268);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(85, 20);
            this.label7.Text = "特殊纪念日:";
            this.label7.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // dateTimePickerSpecialDay
            // 
            this.dateTimePickerSpecialDay.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePickerSpecialDay.Location = new System.Drawing.Point(94, 266);
            this.dateTimePickerSpecialDay.Name = "dateTimePickerSpecialDay";
            this.dateTimePickerSpecialDay.Size = new System.Drawing.Size(125, 22);
            this.dateTimePickerSpecialDay.TabIndex = 8;
            // 
            // panelCustom
            // 
            this.panelCustom.AutoScroll = true;
            this.panelCustom.Controls.Add(this.label13);
            this.panelCustom.Controls.Add(this.label15);
            this.panelCustom.Controls.Add(this.label14);
            this.panelCustom.Controls.Add(this.label12);
            this.panelCustom.Controls.Add(this.comboBox2);
            this.panelCustom.Controls.Add(this.cbSpecial);
            this.panelCustom.Controls.Add(this.comboBox1);
            this.panelCustom.Controls.Add(this.cbBirthday);
            this.panelCustom.Controls.Add(this.cbPrivite);
            this.panelCustom.Controls.Add(this.comboBoxType);
            this.panelCustom.Controls.Add(this.dateTimePickerSpecialDay);
            this.panelCustom.Controls.Add(this.label2);
            this.panelCustom.Controls.Add(this.dateTimePickerBirthday);
            this.panelCustom.Controls.Add(this.textBoxJob);
            this.panelCustom.Controls.Add(this.textBoxRealName);
            this.panelCustom.Controls.Add(this.checkBox1);
            this.panelCustom.Controls.Add(this.textBoxCompanyName);
            this.panelCustom.Controls.Add(this.textBoxTelephone);
            this.panelCustom.Controls.Add(this.textBoxMobile);
            this.panelCustom.Controls.Add(this.textBoxMemo);
            this.panelCustom.Controls.Add(this.label9);
            this.panelCustom.Controls.Add(this.textBoxSpecialInfo);
            this.panelCustom.Controls.Add(this.label8);
            this.panelCustom.Controls.Add(this.textBoxAddress);
            this.panelCustom.Controls.Add(this.label5);
            this.panelCustom.Controls.Add(this.label1);
            this.panelCustom.Controls.Add(this.label10);
            this.panelCustom.Controls.Add(this.label4);
            this.panelCustom.Controls.Add(this.label11);
            this.panelCustom.Controls.Add(this.label6);
            this.panelCustom.Controls.Add(this.label3);
            this.panelCustom.Controls.Add(this.label7);
            this.panelCustom.Location = new System.Drawing.Point(0, 0);
            this.panelCustom.Name = "panelCustom";
            this.panelCustom.Size = new System.Drawing.Size(240, 268);
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(11, 296);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(77, 20);
            this.label13.Text = "纪念提醒:";
            this.label13.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(11, 240);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(77, 20);
            this.label12.Text = "生日提醒:";
            this.label12.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // comboBox2
            // 
            this.comboBox2.Location = new System.Drawing.Point(158, 294);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new System.Drawing.Size(61, 22);
            this.comboBox2.TabIndex = 35;
            // 
            // cbSpecial
            // 
            this.cbSpecial.Location = new System.Drawing.Point(94, 296);
            this.cbSpecial.Name = "cbSpecial";
            this.cbSpecial.Size = new System.Drawing.Size(23, 20);
            this.cbSpecial.TabIndex = 34;
            // 
            // comboBox1
            // 
            this.comboBox1.Location = new System.Drawing.Point(158, 238);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(61, 22);
            this.comboBox1.TabIndex = 35;
            // 
            // cbBirthday
            // 
            this.cbBirthday.Location = new System.Drawing.Point(94, 240);
            this.cbBirthday.Name = "cbBirthday";
            this.cbBirthday.Size = new System.Drawing.Size(23, 20);
            this.cbBirthday.TabIndex = 34;
            // 
            // cbPrivite
            // 
            this.cbPrivite.Location = new System.Drawing.Point(162, 34);
            this.cbPrivite.Name = "cbPrivite";
            this.cbPrivite.Size = new System.Drawing.Size(57, 20);
            this.cbPrivite.TabIndex = 22;
            this.cbPrivite.Text = "隐私";
            // 
            // comboBoxType
            // 
            this.comboBoxType.Items.Add("★");
            this.comboBoxType.Items.Add("★★★");
            this.comboBoxType.Items.Add("★★★★★");
            this.comboBoxType.Location = new System.Drawing.Point(94, 33);
            this.comboBoxType.Name = "comboBoxType";
            this.comboBoxType.Size = new System.Drawing.Size(61, 22);
            this.comboBoxType.TabIndex = 1;
            this.comboBoxType.SelectedIndexChanged += new System.EventHandler(this.comboBoxType_SelectedIndexChanged);
            // 
            // textBoxCompanyName
            // 
            this.textBoxCompanyName.Location = new System.Drawing.Point(94, 104);
            this.textBoxCompanyName.Name = "textBoxCompanyName";
            this.textBoxCompanyName.Size = new System.Drawing.Size(125, 21);
            this.textBoxCompanyName.TabIndex = 3;
            // 
            // textBoxMemo
            // 
            this.textBoxMemo.Location = new System.Drawing.Point(94, 347);
            this.textBoxMemo.Name = "textBoxMemo";
            this.textBoxMemo.Size = new System.Drawing.Size(125, 21);
            this.textBoxMemo.TabIndex = 10;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(3, 350);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(85, 20);
            this.label9.Text = "备注:";
            this.label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // textBoxSpecialInfo
            // 
            this.textBoxSpecialInfo.Location = new System.Drawing.Point(94, 322);
            this.textBoxSpecialInfo.Name = "textBoxSpecialInfo";
            this.textBoxSpecialInfo.Size = new System.Drawing.Size(125, 21);
            this.textBoxSpecialInfo.TabIndex = 9;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(3, 323);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(85, 20);
            this.label8.Text = "纪念日说明:";
            this.label8.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label10
            // 
            this.label10.ForeColor = System.Drawing.Color.Red;
            this.label10.Location = new System.Drawing.Point(3, 35);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(85, 20);
            this.label10.Text = "*类别:";
            this.label10.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(3, 106);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(85, 20);
            this.label11.Text = "单位名称:";
            this.label11.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(116, 240);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(36, 20);
            this.label14.Text = "提前";
            this.label14.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(116, 296);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(36, 20);
            this.label15.Text = "提前";
            this.label15.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // FormCustomNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.panelCustom);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "FormCustomNew";
            this.Text = "添加客户";
            this.Load += new System.EventHandler(this.FormCustomNew_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormCustomNew_Closing);
            this.panelCustom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }
}

/*
 * Records a work confirmation for a customer, either by sending a minimal new customer record or
 * by logging a visit for an existing customer picked from a local name search. OK first checks the
 * name. It then either asks ReportMgr for a location report and finishes in NotifyReportResult
 * when the result event arrives, or, for a phone visit, submits at once with no position. Whether
 * btnDel is visible is the mode flag read by CustomEdit and the upload button: hidden means a new
 * customer, shown means a picked customer whose mobile sits in lbmobile. The form listens to
 * ReportMgr.Instance.OnReported from construction until Closing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using GPSTracer.WebService;

namespace GPSTracer
{
    public class FormCustomNewShort : System.Windows.Forms.Form
    {
        private MainMenu mainMenu1;
        private Button buttonCancel;
        private Label label2;
        private Label labelMsg;
        private TextBox textBoxRealName;
        private Button buttonOk;
        private TextBox textBoxMemo;
        private Label label9;
        private CheckBox checkBoxIsFull;
        private Button buttonUpLoadPic;
        /// <summary>
        /// Checked means a phone visit: no location report is taken, and the visit type sent is 0
        /// instead of 1.
        /// </summary>
        private System.Windows.Forms.CheckBox cbPhone;
        private System.Windows.Forms.Label lbmobile;
        /// <summary>
        /// Shows search results as "name:mobile" items. It sits at the same spot as lbmobile and is
        /// added to Controls first, so while visible it is drawn over lbmobile and btnDel.
        /// </summary>
        private System.Windows.Forms.ListBox lbCustom;
        /// <summary>
        /// Its visibility doubles as the mode flag. It becomes visible only after a customer is
        /// picked in lbCustom, and clicking it returns to new-customer mode.
        /// </summary>
        private System.Windows.Forms.Button btnDel;
        /// <summary>
        /// base.Dispose also disposes the child controls; components is disposed only when
        /// disposing is true.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #region Windows Forms Designer generated code
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.labelMsg = new System.Windows.Forms.Label();
            this.textBoxRealName = new System.Windows.Forms.TextBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.textBoxMemo = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.checkBoxIsFull = new System.Windows.Forms.CheckBox();
            this.buttonUpLoadPic = new System.Windows.Forms.Button();
            this.cbPhone = new System.Windows.Forms.CheckBox();
            this.lbmobile = new System.Windows.Forms.Label();
            this.lbCustom = new System.Windows.Forms.ListBox();
            this.btnDel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(172, 202);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(52, 20);
            this.buttonCancel.TabIndex = 21;
            this.buttonCancel.Text = "取消";
            // 
            // label2
            // 
            this.label2.ForeColor = System.Drawing.Color.Red;
            this.label2.Location = new System.Drawing.Point(20, 21);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(73, 20);
            this.label2.Text = "*客户姓名:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelMsg
            // 
            this.labelMsg.ForeColor = System.Drawing.Color.Red;
            this.labelMsg.Location = new System.Drawing.Point(20, 202);
            this.labelMsg.Name = "labelMsg";
            this.labelMsg.Size = new System.Drawing.Size(73, 20);
            this.labelMsg.Text = "*为必填项";
            // 
            // textBoxRealName
            // 
            this.textBoxRealName.Location = new System.Drawing.Point(99, 20);
            this.textBoxRealName.Name = "textBoxRealName";
            this.textBoxRealName.Size = new System.Drawing.Size(125, 21);
            this.textBoxRealName.TabIndex = 17;
            this.textBoxRealName.TextChanged += new System.EventHandler(this.textBoxRealName_TextChanged);
            this.textBoxRealName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxRealName_KeyDown);
            this.textBoxRealName.LostFocus += new System.EventHandler(this.textBoxRealName_LostFocus);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(99, 202);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(52, 20);
            this.buttonOk.TabIndex = 20;
            this.buttonOk.Text = "确定";
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // textBoxMemo
            // 
            this.textBoxMemo.Location = new System.Drawing.Point(20, 67);
            this.textBoxMemo.Multiline = true;
            this.textBoxMemo.Name = "textBoxMemo";
            this.textBoxMemo.Size = new System.Drawing.Size(204, 96);
            this.textBoxMemo.TabIndex = 18;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(20, 44);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(65, 20);
            this.label9.Text = "工作情况:";
            this.label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // checkBoxIsFull
            // 
            this.checkBoxIsFull.Checked = true;
            this.checkBoxIsFull.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIsFull.Location = new System.Drawing.Point(20, 169);
            this.checkBoxIsFull.Name = "checkBoxIsFull";
            this.checkBoxIsFull.Size = new System.Drawing.Size(91, 20);
            this.checkBoxIsFull.TabIndex = 19;
            this.checkBoxIsFull.Text = "补充资料";
            // 
            // buttonUpLoadPic
            // 
            this.buttonUpLoadPic.Location = new System.Drawing.Point(152, 239);
            this.buttonUpLoadPic.Name = "buttonUpLoadPic";
            this.buttonUpLoadPic.Size = new System.Drawing.Size(72, 20);
            this.buttonUpLoadPic.TabIndex = 26;
            this.buttonUpLoadPic.Text = "上传照片";
            this.buttonUpLoadPic.Click += new System.EventHandler(this.buttonUpLoadPic_Click);
            // 
            // cbPhone
            // 
            this.cbPhone.Location = new System.Drawing.Point(113, 169);
            this.cbPhone.Name = "cbPhone";
            this.cbPhone.Size = new System.Drawing.Size(111, 20);
            this.cbPhone.TabIndex = 30;
            this.cbPhone.Text = "电话拜访";
            // 
            // lbmobile
            // 
            this.lbmobile.Location = new System.Drawing.Point(99, 44);
            this.lbmobile.Name = "lbmobile";
            this.lbmobile.Size = new System.Drawing.Size(82, 20);
            // 
            // lbCustom
            // 
            this.lbCustom.Location = new System.Drawing.Point(99, 44);
            this.lbCustom.Name = "lbCustom";
            this.lbCustom.Size = new System.Drawing.Size(125, 114);
            this.lbCustom.TabIndex = 35;
            this.lbCustom.Visible = false;
            this.lbCustom.LostFocus += new System.EventHandler(this.lbCustom_LostFocus);
            this.lbCustom.SelectedIndexChanged += new System.EventHandler(this.lbCustom_SelectedIndexChanged);
            this.lbCustom.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lbCustom_KeyPress);
            // 
            // btnDel
            // 
            this.btnDel.Location = new System.Drawing.Point(187, 44);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(37, 20);
            this.btnDel.TabIndex = 40;
            this.btnDel.Text = "取消";
            this.btnDel.Visible = false;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // FormCustomNewShort
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);

            this.Controls.Add(this.lbCustom);
            this.Controls.Add(this.btnDel);
            this.Controls.Add(this.lbmobile);
            this.Controls.Add(this.cbPhone);
            this.Controls.Add(this.buttonUpLoadPic);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.labelMsg);
            this.Controls.Add(this.textBoxRealName);
            this.Controls.Add(this.checkBoxIsFull);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.textBoxMemo);
            this.Controls.Add(this.label9);
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "FormCustomNewShort";
            this.Text = "工作确认";
            this.Load += new System.EventHandler(this.FormCustomNewShort_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormCustomNewShort_Closing);
            this.ResumeLayout(false);

		}
        #endregion
        #region field
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Holds the GUID sent as the Mobile of the last new customer, so buttonUpLoadPic_Click can
        /// find that record locally. It stays empty until CustomEdit sends a new customer.
        /// </summary>
        private string mobilemake = "";
        #endregion
        public FormCustomNewShort()
        {
            InitializeComponent();
            
            
            // NotifyReportResult marshals each result to the UI thread with BeginInvoke. The
            // subscription is removed in FormCustomNewShort_Closing, so the singleton stops
            // calling into a closed form.
            ReportMgr.Instance.OnReported += new EventHandler(NotifyReportResult);
        }

        private void FormCustomNewShort_Load(object sender, System.EventArgs e)
        {
            IsAddOK(true);
        }

        /// <summary>
        /// true is the editing state, with OK and Cancel on and upload off; false is the submitted
        /// state, with OK and Cancel off and upload on. A successful submission leaves false in
        /// place, so afterwards only the photo upload stays available.
        /// </summary>
        private void IsAddOK(bool isOK)
        {
            
            buttonOk.Enabled = isOK;
            buttonCancel.Enabled = isOK;
            buttonUpLoadPic.Enabled = !isOK;

        }
        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Disabled at once so a second tap cannot start another report or submission while one
            // runs. Each path that ends without success enables it again.
            buttonOk.Enabled = false;
            if (textBoxRealName.Text.Trim() == "")
            {
                MessageBox.Show("客户姓名不能为空");
                buttonOk.Enabled = true;
            }
            else
            {
                // A visit in person first needs a location, so the result comes back through
                // NotifyReportResult, which then calls CustomEdit with the position. A phone visit
                // skips this and passes null.
                if (cbPhone.Checked == false)
                {
                    ReportMgr.Instance.Report();
                }
                else
                {
                    CustomEdit(null);
                }
            }
        }

        private void NotifyReportResult(object sender, System.EventArgs e)
        {
            // BeginInvoke queues the work on the UI thread, because it touches controls and shows
            // message boxes.
            this.BeginInvoke(new MethodInvoker(delegate
            {
                ReportStatus rs = (ReportStatus)sender;
                // A null e is what Reporter passes when it ran without an AutoTimer, so only such
                // reports are handled here. Timer-driven reports arrive with non-null args and are
                // ignored.
                if (e == null)
                {
                    // Reporter puts this marker in Status only on success, so its absence means
                    // the location lookup or the upload failed. Yes is the same as pressing OK
                    // again, name check included; No re-enables the form.
                    if (rs.Status.IndexOf("成功") < 0)
                    {
                        if (MessageBox.Show("是否重新位置确认？", "位置确认失败", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {
                            buttonOk_Click(null, null);
                        }
                        else
                        {
                            IsAddOK(true);
                        }

                    }
                    else
                    {

                        // The coordinates travel as the strings Reporter formatted. A cell fix
                        // with no resolved position carries B and L of 0.
                        CustomPositionInfo position = new CustomPositionInfo();
                        position.Cell = rs.cell;
                        position.B = rs.b;
                        position.L = rs.l;
                        CustomEdit(position);

                    }
                }
            }));
        }
        private void CustomEdit(CustomPositionInfo position)
        {
            // A hidden btnDel means no customer was picked, so a new customer record is sent
            // together with the visit.
            if (btnDel.Visible == false)
            {
                CustomInfo info = new CustomInfo();
                info.Id = 0;
                info.Username = Database.Instance.RegInfo.UserName;
                info.CompanyId = Database.Instance.RegInfo.CompanyId;
                if (checkBoxIsFull.Checked)
                {
                    //已得到需补充资料标志
                    info.Type = -1;
                }
                else
                {
                    //未得到需补充资料标志
                    info.Type = -2;
                }

                info.RealName = textBoxRealName.Text;
                info.Telephone = "";
                info.CompanyName = "";
                // A fresh GUID is sent as Mobile and kept in mobilemake. It gives a unique key by
                // which buttonUpLoadPic_Click later finds this customer in the local database.
                mobilemake = System.Guid.NewGuid().ToString();
                info.Mobile = mobilemake;
                info.Job = "";
                info.Address = "";
                info.Birthday = "";
                info.SpecialDay = "";
                info.SpecialInfo = "";

                info.Memo = textBoxMemo.Text;
                info.UpdateTime = DateTime.Now.ToString("yyyy-MM-dd");
                info.isPrivate = "0";

                try
                {
                    GPSCheck webService = new GPSCheck();
                    // Switched to the submitted state before the call; every failure path below
                    // switches back.
                    IsAddOK(false);
                    string strResult;
                    // position is null for a phone visit. The visit type argument is 0 for a phone
                    // visit and 1 otherwise, the same mapping used for VisitInfo.Type below.
                    if (webService.NewCustomVisitType(Database.Instance.RegInfo.UserName, info, position, cbPhone.Checked ? 0 : 1, out strResult))
                    {
                        // On success the form stays in the submitted state, leaving only photo
                        // upload open.
                        CustomMgr.Instance.Refresh();
                        MessageBox.Show("工作确认成功！", "恭喜", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        MessageBox.Show(strResult, "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        IsAddOK(true);
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("工作确认失败！\n请检查网络是否正常", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    IsAddOK(true);
                }
            }
            else
            {
                // Quotes are doubled because the name and mobile are spliced into a filter string.
                // If no local customer matches, as when the name was edited after the pick, this
                // is said and OK is enabled again.
                List<CustomInfo> customs = Database.Instance.GetCustoms("RealName = '" + textBoxRealName.Text.Replace("'", "''") + "' and Mobile ='" + lbmobile.Text.Replace("'", "''") + "'");
                if (customs.Count > 0)
                {
                    try
                    {
                        VisitInfo info = new VisitInfo();
                        // If several customers share the name and mobile, the first match is used.
                        info.CustomId = customs[0].Id;
                        if (cbPhone.Checked == true)
                        {
                            info.Type = 0;
                        }
                        else
                        {
                            info.Type = 1;                            
                        }
                        // The new-customer path sends only the date, but this visit time carries
                        // seconds.
                        info.Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        info.Content = textBoxMemo.Text;

                        VisitPosition vPosition = null;
                        if (position != null)
                        {
                            vPosition = new VisitPosition();
                            // Any parse failure sets both coordinates to 0. For example, a B of
                            // "abc" gives B 0 and L 0 even if L was valid. Cell is copied either
                            // way.
                            try
                            {
                                vPosition.B = double.Parse(position.B);
                                vPosition.L = double.Parse(position.L);
                            }
                            catch
                            {
                                vPosition.B = 0;
                                vPosition.L = 0;
                            }
                            vPosition.Cell = position.Cell;
                        }
                        GPSCheck webService = new GPSCheck();

                        IsAddOK(false);
                        string strResult;
                        // Sent through NewVisit1 with an empty first argument, whereas the
                        // new-customer path passes the registered user name.
                        if (webService.NewVisit1("", info, vPosition, out strResult))
                        {
                            CustomMgr.Instance.Refresh();
                            MessageBox.Show("工作确认成功！", "恭喜", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                        }
                        else
                        {
                            MessageBox.Show(strResult, "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                            IsAddOK(true);
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("工作确认失败！\n请检查网络是否正常", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        IsAddOK(true);
                    }
                }
                else
                {
                    MessageBox.Show("未获取有效客户");
                    IsAddOK(true);
                }
            }
            
        }
        /// <summary>
        /// The lookup key must match how CustomEdit stored the customer: the generated GUID for a
        /// new one, name plus shown mobile for an existing one. No match leaves info null.
        /// </summary>
        private void buttonUpLoadPic_Click(object sender, EventArgs e)
        {
            FormPicUpload picUploadForm = new FormPicUpload();
            CustomInfo info;
            // Uses the same mode test as CustomEdit, so the lookup follows the path the last
            // submission took.
            if (btnDel.Visible == false)
            {
                info = Database.Instance.GetCustomID(mobilemake);
            }
            else
            {
                List<CustomInfo> customs = Database.Instance.GetCustoms("RealName = '" + textBoxRealName.Text.Replace("'", "''") + "' and Mobile ='" + lbmobile.Text.Replace("'", "''") + "'");
                info = customs.Count > 0 ? customs[0] : null;
                
            }
            picUploadForm.Custom = info;
            if (info == null)
            {
                MessageBox.Show("未获取有效客户");
            }
            else
            {
                picUploadForm.ShowDialog();
            }
        }

        private void FormCustomNewShort_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A new delegate for the same instance method compares equal to the one added in the
            // constructor, so this line removes that subscription.
            ReportMgr.Instance.OnReported -= new EventHandler(NotifyReportResult);
        }
        private void textBoxRealName_TextChanged(object sender, EventArgs e)
        {
            // Only changes made while the text box has focus rerun the search. Text set by code
            // while another control has focus, as from lbCustom_SelectedIndexChanged, does not
            // rerun it.
            if (textBoxRealName.Focused == true)
            {
                // This is a substring match, so an empty box gives LIKE '%%' and lists every local
                // customer. Quotes are doubled as in CustomEdit.
                List<CustomInfo> customs = Database.Instance.GetCustoms("RealName like '%" + textBoxRealName.Text.Trim().Replace("'", "''") + "%'");
                lbCustom.Items.Clear();
                if (customs.Count > 0)
                {
                    lbCustom.Visible = true;
                    foreach (CustomInfo custom in customs)
                    {
                        // Each item is "name:mobile", the format that
                        // lbCustom_SelectedIndexChanged splits.
                        lbCustom.Items.Add(custom.RealName + ":" + custom.Mobile);
                    }
                }
                else
                {
                    // With no match the form falls back to new-customer mode, clearing any earlier
                    // pick.
                    lbCustom.Visible = false;
                    lbmobile.Visible = false;
                    btnDel.Visible = false;
                    checkBoxIsFull.Visible = true;
                }
            }
        }

        private void textBoxRealName_LostFocus(object sender, EventArgs e)
        {
            // The list closes only when focus leaves both the text box and the list, so moving
            // between them keeps it open. lbCustom_LostFocus makes the mirror check.
            if (lbCustom.Focused == false)
            {
                lbCustom.Visible = false;
            }
        }

        private void lbCustom_LostFocus(object sender, EventArgs e)
        {
            if (textBoxRealName.Focused == false)
            {
                lbCustom.Visible = false;
            }
        }

        private void lbCustom_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter closes the list and keeps whatever item is selected.
            if (e.KeyChar == '\r')
            {
                lbCustom.Visible = false;
            }
        }

        private void lbCustom_SelectedIndexChanged(object sender, EventArgs e)
        {
            // For example, "A:123" gives the name "A" and the mobile "123". Text without a colon,
            // such as empty text, is ignored.
            string[] values = lbCustom.Text.Split(':');
            if (values.Length < 2)
            {
                return;
            }
            textBoxRealName.Text = values[0];
            // Picking a customer switches to existing-customer mode by showing btnDel, which
            // CustomEdit and the upload button read.
            checkBoxIsFull.Visible = false;
            btnDel.Visible = true;
            lbmobile.Visible = true;
            lbmobile.Text = values[1];
        }

        private void textBoxRealName_KeyDown(object sender, KeyEventArgs e)
        {
            // The Down arrow moves into the list only while it is shown, so an item can be chosen
            // by keys.
            if (e.KeyCode == Keys.Down && lbCustom.Visible == true)
            {
                lbCustom.Focus();
            }
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            // Returns to new-customer mode. The typed name stays, so OK then sends it as a new
            // customer.
            lbmobile.Visible = false;
            btnDel.Visible = false;
            checkBoxIsFull.Visible = true;
        }
    }

}

using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using GPSTracer.WebService;

namespace GPSTracer
{
    /// <summary>
    /// 上传照片: sends a picture of the customer with its photo type to the server. The types come
    /// from the local database and are fetched again from the server when the form opens.
    /// </summary>
    public class FormPicUpload : Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label labelCustom;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxFile;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Button buttonUpload;
        private System.Windows.Forms.Button buttonCancel;
        private System.ComponentModel.IContainer components = null;

        private CustomInfo m_customInfo;
        private List<PicType> m_lstTypes = new List<PicType>();

        public FormPicUpload()
        {
            InitializeComponent();
        }

        public CustomInfo Custom
        {
            get { return m_customInfo; }
            set { m_customInfo = value; }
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
            this.labelCustom = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxFile = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.buttonUpload = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelCustom
            // 
            this.labelCustom.Location = new System.Drawing.Point(13, 12);
            this.labelCustom.Name = "labelCustom";
            this.labelCustom.Size = new System.Drawing.Size(206, 20);
            this.labelCustom.Text = "客户姓名：";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(13, 42);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(75, 20);
            this.label1.Text = "照片类型：";
            // 
            // comboBoxType
            // 
            this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxType.Location = new System.Drawing.Point(94, 40);
            this.comboBoxType.Name = "comboBoxType";
            this.comboBoxType.Size = new System.Drawing.Size(125, 22);
            this.comboBoxType.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(13, 72);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(75, 20);
            this.label2.Text = "照片文件：";
            // 
            // textBoxFile
            // 
            this.textBoxFile.Location = new System.Drawing.Point(13, 95);
            this.textBoxFile.Name = "textBoxFile";
            this.textBoxFile.Size = new System.Drawing.Size(206, 21);
            this.textBoxFile.TabIndex = 1;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(147, 122);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(72, 20);
            this.buttonBrowse.TabIndex = 2;
            this.buttonBrowse.Text = "选择照片";
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // buttonUpload
            // 
            this.buttonUpload.Location = new System.Drawing.Point(69, 218);
            this.buttonUpload.Name = "buttonUpload";
            this.buttonUpload.Size = new System.Drawing.Size(72, 20);
            this.buttonUpload.TabIndex = 3;
            this.buttonUpload.Text = "上传";
            this.buttonUpload.Click += new System.EventHandler(this.buttonUpload_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(147, 218);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(72, 20);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "取消";
            // 
            // FormPicUpload
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonUpload);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.textBoxFile);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboBoxType);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelCustom);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "FormPicUpload";
            this.Text = "上传照片";
            this.Load += new System.EventHandler(this.FormPicUpload_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormPicUpload_Closing);
            this.ResumeLayout(false);
        }

        private void FormPicUpload_Load(object sender, EventArgs e)
        {
            // Custom must be set before the form is shown; the name is appended to the label's
            // existing text.
            labelCustom.Text += m_customInfo.RealName;
            // Stored types fill the list first, so a choice is possible before the server answers.
            ShowPicTypes();
            // PicTypeMgr outlives the form, so the handler is removed again in Closing.
            PicTypeMgr.Instance.OnRefreshed += new EventHandler(NotifyPicTypeResult);
            PicTypeMgr.Instance.Refresh();
        }

        private void FormPicUpload_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A new delegate for the same method and target compares equal, so this removes the
            // one added in Load.
            PicTypeMgr.Instance.OnRefreshed -= new EventHandler(NotifyPicTypeResult);
        }

        private void NotifyPicTypeResult(object sender, EventArgs e)
        {
            // Raised on the refresh thread; a null sender means the fetch failed and the types
            // already stored stay.
            BeginInvoke(new MethodInvoker(delegate()
            {
                if (sender != null)
                {
                    ShowPicTypes();
                }
                else
                {
                    MessageBox.Show("发生异常，请检查网络！", "照片类型刷新", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            }));
        }

        private void ShowPicTypes()
        {
            // The selection is kept by position, not by type, so a reordered list can leave a
            // different type selected.
            int iSelected = comboBoxType.SelectedIndex;
            // A null result becomes an empty list, keeping m_lstTypes and the combo items the same
            // length.
            m_lstTypes = Database.Instance.GetPicTypes() ?? new List<PicType>();
            comboBoxType.Items.Clear();
            foreach (PicType type in m_lstTypes)
            {
                // Combo index i always names m_lstTypes[i]; the upload looks up the type ID by
                // that index.
                comboBoxType.Items.Add(type.PicName);
            }
            if (iSelected < comboBoxType.Items.Count)
            {
                comboBoxType.SelectedIndex = iSelected;
            }
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "照片|*.jpg;*.jpeg;*.png;*.bmp;*.gif|所有文件|*.*";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                textBoxFile.Text = dialog.FileName;
            }
        }

        private void buttonUpload_Click(object sender, EventArgs e)
        {
            if (comboBoxType.SelectedIndex < 0)
            {
                MessageBox.Show("请选择照片类型！", "输入错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                comboBoxType.Focus();
                return;
            }
            string strFile = textBoxFile.Text.Trim();
            // File.Exists is false for a blank or malformed path, so this also rejects an empty
            // box.
            if (!File.Exists(strFile))
            {
                MessageBox.Show("请选择照片！", "输入错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                textBoxFile.Focus();
                return;
            }

            try
            {
                GPSCheck webService = new GPSCheck();
                string strResult;
                // The whole file is read into memory and sent in one request; only its name,
                // without the folder, goes along.
                if (webService.UploadPic(Database.Instance.RegInfo.UserName, m_customInfo.Id, m_lstTypes[comboBoxType.SelectedIndex].ID,
                    Path.GetFileName(strFile), File.ReadAllBytes(strFile), out strResult))
                {
                    MessageBox.Show("上传照片成功！", "恭喜", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    MessageBox.Show(strResult, "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            }
            catch
            {
                // Errors reading the file end here as well and show the same network message.
                MessageBox.Show("上传照片失败！\n请检查网络是否正常", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
        }
    }
}

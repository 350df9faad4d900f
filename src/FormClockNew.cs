using System;
using System.Windows.Forms;
using GPSTracer.WebService;

namespace GPSTracer
{
    /// <summary>
    /// 添加提醒: sends a new reminder to the server and closes with OK when it was accepted.
    /// </summary>
    public class FormClockNew : Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.DateTimePicker dateTimePickerClock;
        public System.Windows.Forms.TextBox textBoxContent;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.ComponentModel.IContainer components = null;

        public FormClockNew()
        {
            InitializeComponent();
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
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.dateTimePickerClock = new System.Windows.Forms.DateTimePicker();
            this.textBoxContent = new System.Windows.Forms.TextBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(13, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(75, 20);
            this.label1.Text = "提醒时间：";
            // 
            // dateTimePickerClock
            // 
            this.dateTimePickerClock.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dateTimePickerClock.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerClock.Location = new System.Drawing.Point(94, 12);
            this.dateTimePickerClock.Name = "dateTimePickerClock";
            this.dateTimePickerClock.Size = new System.Drawing.Size(125, 22);
            this.dateTimePickerClock.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(13, 44);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(206, 20);
            this.label2.Text = "提醒内容:(200字内)";
            // 
            // textBoxContent
            // 
            this.textBoxContent.Location = new System.Drawing.Point(13, 67);
            this.textBoxContent.MaxLength = 200;
            this.textBoxContent.Multiline = true;
            this.textBoxContent.Name = "textBoxContent";
            this.textBoxContent.Size = new System.Drawing.Size(206, 140);
            this.textBoxContent.TabIndex = 1;
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(69, 218);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(72, 20);
            this.buttonOk.TabIndex = 2;
            this.buttonOk.Text = "确认";
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(147, 218);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(72, 20);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "取消";
            // 
            // FormClockNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.textBoxContent);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.dateTimePickerClock);
            this.Controls.Add(this.label1);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "FormClockNew";
            this.Text = "添加提醒";
            this.ResumeLayout(false);
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Whitespace-only content counts as empty; the dialog stays open with the cursor back
            // in the text box.
            if (textBoxContent.Text.Trim() == "")
            {
                MessageBox.Show("提醒内容不能为空！", "输入错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                textBoxContent.Focus();
                return;
            }

            ClockInfo info = new ClockInfo();
            info.Username = Database.Instance.RegInfo.UserName;
            // Sent as 24-hour text with seconds taken from the picker's value, so 2:05:30 PM
            // becomes "14:05:30" after the date part.
            info.Time = dateTimePickerClock.Value.ToString("yyyy-MM-dd HH:mm:ss");
            // The untrimmed text is sent; MaxLength keeps it within 200 characters.
            info.Content = textBoxContent.Text;
            try
            {
                GPSCheck webService = new GPSCheck();
                string strResult;
                if (webService.NewClock(info, out strResult))
                {
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    // A refusal shows the server's message and leaves the dialog open for another
                    // try.
                    MessageBox.Show(strResult, "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            }
            catch
            {
                MessageBox.Show("添加提醒失败！\n请检查网络是否正常", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
        }
    }
}

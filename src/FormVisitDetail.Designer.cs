namespace GPSTracer
{
    partial class FormVisitDetail
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemCustomDetail = new System.Windows.Forms.MenuItem();
            this.panelVisit = new System.Windows.Forms.Panel();
            this.buttonPos = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonDelay = new System.Windows.Forms.Button();
            this.buttonConfirm = new System.Windows.Forms.Button();
            this.textBoxContent = new System.Windows.Forms.TextBox();
            this.inputPanelVisit = new Microsoft.WindowsCE.Forms.InputPanel();
            this.panelVisit.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemCustomDetail);
            // 
            // menuItemCustomDetail
            // 
            this.menuItemCustomDetail.Text = "客户详情";
            this.menuItemCustomDetail.Click += new System.EventHandler(this.menuItemCustomDetail_Click);
            // 
            // panelVisit
            // 
            this.panelVisit.AutoScroll = true;
            this.panelVisit.Controls.Add(this.buttonPos);
            this.panelVisit.Controls.Add(this.label1);
            this.panelVisit.Controls.Add(this.buttonCancel);
            this.panelVisit.Controls.Add(this.buttonDelay);
            this.panelVisit.Controls.Add(this.buttonConfirm);
            this.panelVisit.Controls.Add(this.textBoxContent);
            this.panelVisit.Location = new System.Drawing.Point(0, 0);
            this.panelVisit.Name = "panelVisit";
            this.panelVisit.Size = new System.Drawing.Size(240, 268);
            // 
            // buttonPos
            // 
            this.buttonPos.Location = new System.Drawing.Point(13, 189);
            this.buttonPos.Name = "buttonPos";
            this.buttonPos.Size = new System.Drawing.Size(65, 20);
            this.buttonPos.TabIndex = 4;
            this.buttonPos.Text = "位置确认";
            this.buttonPos.Click += new System.EventHandler(this.buttonPos_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(13, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 20);
            this.label1.Text = "说明:";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(154, 163);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(65, 20);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "取消回访";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonDelay
            // 
            this.buttonDelay.Location = new System.Drawing.Point(84, 163);
            this.buttonDelay.Name = "buttonDelay";
            this.buttonDelay.Size = new System.Drawing.Size(65, 20);
            this.buttonDelay.TabIndex = 2;
            this.buttonDelay.Text = "推迟回访";
            this.buttonDelay.Click += new System.EventHandler(this.buttonDelay_Click);
            // 
            // buttonConfirm
            // 
            this.buttonConfirm.Location = new System.Drawing.Point(13, 163);
            this.buttonConfirm.Name = "buttonConfirm";
            this.buttonConfirm.Size = new System.Drawing.Size(65, 20);
            this.buttonConfirm.TabIndex = 1;
            this.buttonConfirm.Text = "确认回访";
            this.buttonConfirm.Click += new System.EventHandler(this.buttonConfirm_Click);
            // 
            // textBoxContent
            // 
            this.textBoxContent.Location = new System.Drawing.Point(13, 35);
            this.textBoxContent.Multiline = true;
            this.textBoxContent.Name = "textBoxContent";
            this.textBoxContent.ReadOnly = true;
            this.textBoxContent.Size = new System.Drawing.Size(206, 122);
            this.textBoxContent.TabIndex = 0;
            this.textBoxContent.Text = "[2011-03-20 14:30]\r\n[见面回访][李先生]\r\n\r\n谈保单的具体项目";
            // 
            // inputPanelVisit
            // 
            this.inputPanelVisit.EnabledChanged += new System.EventHandler(this.inputPanelVisit_EnabledChanged);
            // 
            // FormVisitDetail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.panelVisit);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "FormVisitDetail";
            this.Text = "回访详情";
            this.Load += new System.EventHandler(this.FormVisitDetail_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormVisitDetail_Closing);
            this.panelVisit.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Panel panelVisit;
        private System.Windows.Forms.TextBox textBoxContent;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanelVisit;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonDelay;
        private System.Windows.Forms.Button buttonConfirm;
        private System.Windows.Forms.MenuItem menuItemCustomDetail;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonPos;
    }
}

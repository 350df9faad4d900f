namespace GPSTracer
{
    partial class FormWorkInfo
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.buttonNext = new System.Windows.Forms.Button();
            this.labelTitle = new System.Windows.Forms.Label();
            this.textBoxContent = new System.Windows.Forms.TextBox();
            this.buttonPrev = new System.Windows.Forms.Button();
            this.labelStep = new System.Windows.Forms.Label();
            this.comboBoxLevel = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // buttonNext
            // 
            this.buttonNext.Location = new System.Drawing.Point(153, 172);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(71, 20);
            this.buttonNext.TabIndex = 2;
            this.buttonNext.Text = "下一步";
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // labelTitle
            // 
            this.labelTitle.Location = new System.Drawing.Point(3, 10);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(91, 20);
            this.labelTitle.Text = "日志内容：";
            // 
            // textBoxContent
            // 
            this.textBoxContent.Location = new System.Drawing.Point(3, 33);
            this.textBoxContent.MaxLength = 200;
            this.textBoxContent.Multiline = true;
            this.textBoxContent.Name = "textBoxContent";
            this.textBoxContent.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxContent.Size = new System.Drawing.Size(234,
                133);
            this.textBoxContent.TabIndex = 1;
            // 
            // buttonPrev
            // 
            this.buttonPrev.Location = new System.Drawing.Point(76, 172);
            this.buttonPrev.Name = "buttonPrev";
            this.buttonPrev.Size = new System.Drawing.Size(71, 20);
            this.buttonPrev.TabIndex = 3;
            this.buttonPrev.Text = "上一步";
            this.buttonPrev.Click += new System.EventHandler(this.buttonPrev_Click);
            // 
            // labelStep
            // 
            this.labelStep.Location = new System.Drawing.Point(3, 172);
            this.labelStep.Name = "labelStep";
            this.labelStep.Size = new System.Drawing.Size(67, 20);
            this.labelStep.Text = "1/4";
            // 
            // comboBoxLevel
            // 
            this.comboBoxLevel.Items.Add("自我评价");
            this.comboBoxLevel.Items.Add("1分");
            this.comboBoxLevel.Items.Add("2分");
            this.comboBoxLevel.Items.Add("3分");
            this.comboBoxLevel.Items.Add("4分");
            this.comboBoxLevel.Items.Add("5分");
            this.comboBoxLevel.Items.Add("6分");
            this.comboBoxLevel.Items.Add("7分");
            this.comboBoxLevel.Items.Add("8分");
            this.comboBoxLevel.Items.Add("9分");
            this.comboBoxLevel.Items.Add("10分");
            this.comboBoxLevel.Location = new System.Drawing.Point(100, 8);
            this.comboBoxLevel.Name = "comboBoxLevel";
            this.comboBoxLevel.Size = new System.Drawing.Size(120, 22);
            this.comboBoxLevel.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.ForeColor = System.Drawing.Color.Red;
            this.label1.Location = new System.Drawing.Point(3, 235);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(234, 20);
            this.label1.Text = "注:最多可输入200字";
            // 
            // FormWorkInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.comboBoxLevel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelStep);
            this.Controls.Add(this.buttonPrev);
            this.Controls.Add(this.buttonNext);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.textBoxContent);
            this.Menu = this.mainMenu1;
            this.Name = "FormWorkInfo";
            this.Text = "添加日志";
            this.Load += new System.EventHandler(this.FormWorkLog_Load);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.TextBox textBoxContent;
        private System.Windows.Forms.Button buttonPrev;
        private System.Windows.Forms.Label labelStep;
        private System.Windows.Forms.ComboBox comboBoxLevel;
        private System.Windows.Forms.Label label1;
    }
}

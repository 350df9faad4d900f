/*
 * Shows one TaskInfo read-only: creation time, title and content. Its panel shrinks while the soft
 * input panel is shown and grows back when it is hidden.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GPSTracer.WebService;

namespace GPSTracer
{
	public class FormTaskDetail : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.TextBox textBoxContent;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBoxTitle;
		private System.Windows.Forms.TextBox textBoxCreateTime;
		private System.Windows.Forms.Label labelContent;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanelTask;
		private System.Windows.Forms.Panel panelTask;
        private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// This is supplied by the constructor, and Load and UpdateTask read it without a null
		/// check.
		/// </summary>
		private TaskInfo m_task;

		public FormTaskDetail( TaskInfo task)
		{
			m_task = task;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.textBoxContent = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxTitle = new System.Windows.Forms.TextBox();
			this.textBoxCreateTime = new System.Windows.Forms.TextBox();
			this.labelContent = new System.Windows.Forms.Label();
			this.inputPanelTask = new Microsoft.WindowsCE.Forms.InputPanel();
			this.panelTask = new System.Windows.Forms.Panel();
			this.panelTask.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBoxContent
			// 
			this.textBoxContent.Location = new System.Drawing.Point(3, 89);
			this.textBoxContent.Multiline = true;
			this.textBoxContent.Name = "textBoxContent";
			this.textBoxContent.ReadOnly = true;
			this.textBoxContent.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBoxContent.Size = new System.Drawing.Size(221, 97);
			this.textBoxContent.TabIndex = 2;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(3, 11);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(51, 20);
			this.label1.Text = "时间：";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(3, 37);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(51, 20);
			this.label2.Text = "标题：";
			this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// textBoxTitle
			// 
			this.textBoxTitle.Location = new System.Drawing.Point(60, 37);
			this.textBoxTitle.Name = "textBoxTitle";
			this.textBoxTitle.ReadOnly = true;
			this.textBoxTitle.Size = new System.Drawing.Size(164, 21);
			this.textBoxTitle.TabIndex = 1;
			// 
			// textBoxCreateTime
			// 
			this.textBoxCreateTime.Location = new System.Drawing.Point(60, 10);
			this.textBoxCreateTime.Name = "textBoxCreateTime";
			this.textBoxCreateTime.ReadOnly = true;
			this.textBoxCreateTime.Size = new System.Drawing.Size(164, 21);
			this.textBoxCreateTime.TabIndex = 0;
			// 
			// labelContent
			// 
			this.labelContent.Location = new System.Drawing.Point(3, 66);
			this.labelContent.Name = "labelContent";
			this.labelContent.Size = new System.Drawing.Size(84, 20);
			this.labelContent.Text = " 业务内容：";
			// 
			// inputPanelTask
			// 
			this.inputPanelTask.EnabledChanged += new System.EventHandler(this.inputPanelTask_EnabledChanged);
			// 
			// panelTask
			// 
			this.panelTask.AutoScroll = true;
			this.panelTask.Controls.Add(this.label1);
			this.panelTask.Controls.Add(this.textBoxContent);
			this.panelTask.Controls.Add(this.textBoxCreateTime);
			this.panelTask.Controls.Add(this.label2);
			this.panelTask.Controls.Add(this.textBoxTitle);
			this.panelTask.Controls.Add(this.labelContent);
			this.panelTask.Location = new System.Drawing.Point(0, 0);
			this.panelTask.Name = "panelTask";
			this.panelTask.Size = new System.Drawing.Size(240, 268);
			// 
			// FormTaskDetail
			// 
			
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.panelTask);
			this.Menu = this.mainMenu1;
			this.Name = "FormTaskDetail";
			this.Text = "业务详情";
			this.Load += new System.EventHandler(this.FormTask_Load);
			this.panelTask.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void FormTask_Load(object sender, System.EventArgs e)
		{
			// When IsTask is true, the window title changes from the designer's default.
			if (m_task.IsTask)
			{
				this.Text = "评价详情";
			}
			
			// The panel is matched to the form size before any input panel resize, giving the
			// height adjustments their starting size.
			panelTask.Size = Size;
			UpdateTask();
		}

        private void UpdateTask()
        {
            // The minute precision shown here uses the same "yyyy-MM-dd HH:mm" pattern as the
            // visit form's picker.
            this.textBoxCreateTime.Text = m_task.CreateTime.ToString("yyyy-MM-dd HH:mm");
            this.textBoxTitle.Text = m_task.Title;
            this.textBoxContent.Text = m_task.Content;
		}

		/// <summary>
		/// The panel's height drops by the input panel height when it opens and is added back when
		/// it closes, and AutoScroll lets the content scroll. For example, 268 with an 80-pixel
		/// panel becomes 188, then returns to 268.
		/// </summary>
		private void inputPanelTask_EnabledChanged(object sender, System.EventArgs e)
		{
			if (inputPanelTask.Enabled)
			{
				Size siz = panelTask.Size;
				siz.Height -= inputPanelTask.Bounds.Height;
				panelTask.Size = siz;
			}
			else
			{
				Size siz = panelTask.Size;
				siz.Height += inputPanelTask.Bounds.Height;
				panelTask.Size = siz;
			}

		}
	}
}

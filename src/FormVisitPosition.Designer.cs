using System;
using System.Windows.Forms;
using System.Threading;
using System.Media;

using Database = GPSTracer.Database;

namespace GPSTracer
{
    public partial class FormVisitPosition
    {
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.labelCellInfo = new System.Windows.Forms.Label();
            this.textBoxLocation = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.timerMoniter = new System.Windows.Forms.Timer();
            this.labelGPSStatus = new System.Windows.Forms.Label();
            this.buttonGPS = new System.Windows.Forms.Button();
            this.buttonCell = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelCellInfo
            // 
            this.labelCellInfo.Location = new System.Drawing.Point(13, 116);
            this.labelCellInfo.Name = "labelCellInfo";
            this.labelCellInfo.Size = new System.Drawing.Size(130, 20);
            this.labelCellInfo.Text = "基站:获取失败...";
            // 
            // textBoxLocation
            // 
            this.textBoxLocation.Location = new System.Drawing.Point(13, 39);
            this.textBoxLocation.Multiline = true;
            this.textBoxLocation.Name = "textBoxLocation";
            this.textBoxLocation.ReadOnly = true;
            this.textBoxLocation.Size = new System.Drawing.Size(206, 60);
            this.textBoxLocation.TabIndex = 6;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(21, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 20);
            this.label1.Text = "GPS状态:";
            // 
            // timerMoniter
            // 
            this.timerMoniter.Enabled = true;
            this.timerMoniter.Interval = 10000;
            this.timerMoniter.Tick += new System.EventHandler(this.timerMoniter_Tick);
            // 
            // labelGPSStatus
            // 
            this.labelGPSStatus.ForeColor = System.Drawing.Color.Red;
            this.labelGPSStatus.Location = new System.Drawing.Point(101, 13);
            this.labelGPSStatus.Name = "labelGPSStatus";
            this.labelGPSStatus.Size = new System.Drawing.Size(42, 20);
            this.labelGPSStatus.Text = "●";
            // 
            // buttonGPS
            // 
            this.buttonGPS.Enabled = false;
            this.buttonGPS.Location = new System.Drawing.Point(149, 13);
            this.buttonGPS.Name = "buttonGPS";
            this.buttonGPS.Size = new System.Drawing.Size(72, 20);
            this.buttonGPS.TabIndex = 10;
            this.buttonGPS.Text = "GPS确认";
            this.buttonGPS.Click += new System.EventHandler(this.buttonOkGPS_Click);
            // 
            // buttonCell
            // 
            this.buttonCell.Enabled = false;
            this.buttonCell.Location = new System.Drawing.Point(147, 116);
            this.buttonCell.Name = "buttonCell";
            this.buttonCell.Size = new System.Drawing.Size(72, 20);
            this.buttonCell.TabIndex = 10;
            this.buttonCell.Text = "基站确认";
            this.buttonCell.Click += new System.EventHandler(this.buttonCell_Click);
            // 
            // FormVisitPosition
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.buttonCell);
            this.Controls.Add(this.buttonGPS);
            this.Controls.Add(this.labelGPSStatus);
            this.Controls.Add(this.labelCellInfo);
            this.Controls.Add(this.textBoxLocation);
            this.Controls.Add(this.label1);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "FormPosConfirm";
            this.Text = "位置确认";
            this.Load += new System.EventHandler(this.FormPosConfirm_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}

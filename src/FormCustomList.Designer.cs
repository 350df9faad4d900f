using System;
using System.Windows.Forms;
using Database = GPSTracer.Database;

namespace GPSTracer
{
    partial class FormCustomList
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.ListView listViewCustoms;
        private System.Windows.Forms.MenuItem menuItemCustomNew;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.MenuItem menuItemPicUpload;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItemVisitNew;
        private System.Windows.Forms.MenuItem menuItemVisitDetail;
        private System.Windows.Forms.MenuItem menuItemCustomPosition;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.MenuItem menuItemCustomModify;
        private System.Windows.Forms.TextBox txtSearch;
        private System.Windows.Forms.Label label1;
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
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemCustomNew = new System.Windows.Forms.MenuItem();
            this.menuItemCustomModify = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItemPicUpload = new System.Windows.Forms.MenuItem();
            this.menuItemVisitDetail = new System.Windows.Forms.MenuItem();
            this.menuItemCustomPosition = new System.Windows.Forms.MenuItem();
            this.menuItemVisitNew = new System.Windows.Forms.MenuItem();
            this.listViewCustoms = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItemVisitNew);
            // 
            // menuItem1
            // 
            this.menuItem1.MenuItems.Add(this.menuItemCustomNew);
            this.menuItem1.MenuItems.Add(this.menuItemCustomModify);
            this.menuItem1.MenuItems.Add(this.menuItem3);
            this.menuItem1.MenuItems.Add(this.menuItemPicUpload);
            this.menuItem1.MenuItems.Add(this.menuItemVisitDetail);
            this.menuItem1.MenuItems.Add(this.menuItemCustomPosition);
            this.menuItem1.Text = "客户操作";
            // 
            // menuItemCustomNew
            // 
            this.menuItemCustomNew.Text = "添加客户";
            this.menuItemCustomNew.Click += new System.EventHandler(this.menuItemCustomNew_Click);
            // 
            // menuItemCustomModify
            // 
            this.menuItemCustomModify.Text = "修改客户";
            this.menuItemCustomModify.Click += new System.EventHandler(this.menuItemCustomModify_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "-";
            // 
            // menuItemPicUpload
            // 
            this.menuItemPicUpload.Enabled = false;
            this.menuItemPicUpload.Text = "上传照片";
            this.menuItemPicUpload.Click += new System.EventHandler(this.menuItemPicUpload_Click);
            // 
            // menuItemVisitDetail
            // 
            this.menuItemVisitDetail.Enabled = false;
            this.menuItemVisitDetail.Text = "查看回访";
            this.menuItemVisitDetail.Click += new System.EventHandler(this.menuItemVisitDetail_Click);
            // 
            // menuItemCustomPosition
            // 
            this.menuItemCustomPosition.Enabled = false;
            this.menuItemCustomPosition.Text = "位置确认";
            this.menuItemCustomPosition.Click += new System.EventHandler(this.menuItemCustomPosition_Click);
            // 
            // menuItemVisitNew
            // 
            this.menuItemVisitNew.Enabled = false;
            this.menuItemVisitNew.Text = "新建回访";
            this.menuItemVisitNew.Click += new System.EventHandler(this.menuItemVisitNew_Click);
            // 
            // listViewCustoms
            // 
            this.listViewCustoms.Columns.Add(this.columnHeader1);
            this.listViewCustoms.Columns.Add(this.columnHeader2);
            this.listViewCustoms.FullRowSelect = true;
            this.listViewCustoms.Location = new System.Drawing.Point(11, 54);
            this.listViewCustoms.Name = "listViewCustoms";
            this.listViewCustoms.Size = new System.Drawing.Size(215, 211);
            this.listViewCustoms.TabIndex = 4;
            this.listViewCustoms.View = System.Windows.Forms.View.Details;
            this.listViewCustoms.ItemActivate += new System.EventHandler(this.listViewCustoms_ItemActivate);
            this.listViewCustoms.SelectedIndexChanged += new System.EventHandler(this.listViewCustoms_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "姓名";
            this.columnHeader1.Width = 60;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "说明";
            this.columnHeader2.Width = 137;
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Location = new System.Drawing.Point(166, 3);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(60, 20);
            this.buttonRefresh.TabIndex = 3;
            this.buttonRefresh.Text = "刷新";
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // comboBox1
            // 
            this.comboBox1.Items.Add("全部客户");
            this.comboBox1.Items.Add("电访客户");
            this.comboBox1.Items.Add("面访客户");
            this.comboBox1.Items.Add("无回访客户");
            this.comboBox1.Items.Add("待完善客户");
            this.comboBox1.Location = new System.Drawing.Point(11, 3);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(149, 22);
            this.comboBox1.TabIndex = 5;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // txtSearch
            // 
            this.txtSearch.Location = new System.Drawing.Point(53, 29);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(107, 21);
            this.txtSearch.TabIndex = 6;
            this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(11, 31);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(42, 20);
            this.label1.Text = "搜索";
            // 
            // FormCustomList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtSearch);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.listViewCustoms);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "FormCustomList";
            this.Text = "客户列表";
            this.Load += new System.EventHandler(this.FormCustomList_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormCustomList_Closing);
            this.ResumeLayout(false);

        }

        #endregion
    }
}

/*
 * Settings form that loads the task refresh settings, lets the user reinitialise the database and
 * checks a server for a newer program version. On load it copies the auto-refresh flag and
 * interval from TaskMgr into the controls. On close it writes back only the interval, and only
 * when it changed, then asks Database to persist it. The update check downloads an XML manifest
 * into the temp folder and reads the UpdateTime Date attribute from it and from the local manifest
 * beside the executable. It compares the two dates and, if the user agrees, starts
 * OnlineUpdate.exe and kills the current process.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

namespace GPSTracer
{
    /// <summary>
    /// 业务设置界面
    /// </summary>
    public class FormCfgTask : Form
    {
        private System.ComponentModel.IContainer components = null;
        private MainMenu mainMenu1;
        private CheckBox checkBoxAutoRefresh;
        /// <summary>
        /// Allowed range is 1 to 1440 minutes, starting at 10; this is the value saved back to
        /// TaskMgr on close.
        /// </summary>
        private NumericUpDown numericUpDownInterval;
        private Label label1;
        private Button buttonInitDatabase;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.checkBoxAutoRefresh = new System.Windows.Forms.CheckBox();
            this.numericUpDownInterval = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonInitDatabase = new System.Windows.Forms.Button();
            this.btnOnlineUpdate = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // checkBoxAutoRefresh
            // 
            this.checkBoxAutoRefresh.Location = new System.Drawing.Point(17, 50);
            this.checkBoxAutoRefresh.Name = "checkBoxAutoRefresh";
            this.checkBoxAutoRefresh.Size = new System.Drawing.Size(88, 20);
            this.checkBoxAutoRefresh.TabIndex = 0;
            this.checkBoxAutoRefresh.Text = "定时刷新";
            this.checkBoxAutoRefresh.Visible = false;
            // 
            // numericUpDownInterval
            // 
            this.numericUpDownInterval.Location = new System.Drawing.Point(113, 18);
            this.numericUpDownInterval.Maximum = new decimal(new int[] {
            1440,
            0,
            0,
            0});
            this.numericUpDownInterval.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownInterval.Name = "numericUpDownInterval";
            this.numericUpDownInterval.Size = new System.Drawing.Size(56, 22);
            this.numericUpDownInterval.TabIndex = 1;
            this.numericUpDownInterval.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(175, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(49, 20);
            this.label1.Text = "分钟";
            // 
            // buttonInitDatabase
            // 
            this.buttonInitDatabase.Location = new System.Drawing.Point(113, 115);
            this.buttonInitDatabase.Name = "buttonInitDatabase";
            this.buttonInitDatabase.Size = new System.Drawing.Size(106, 20);
            this.buttonInitDatabase.TabIndex = 2;
            this.buttonInitDatabase.Text = "初始化数据库";
            this.buttonInitDatabase.Click += new System.EventHandler(this.buttonInitDatabase_Click);
            // 
            // btnOnlineUpdate
            // 
            this.btnOnlineUpdate.Location = new System.Drawing.Point(113, 155);
            this.btnOnlineUpdate.Name = "btnOnlineUpdate";
            this.btnOnlineUpdate.Size = new System.Drawing.Size(106, 20);
            this.btnOnlineUpdate.TabIndex = 4;
            this.btnOnlineUpdate.Text = "检查更新";
            this.btnOnlineUpdate.Click += new System.EventHandler(this.btnOnlineUpdate_Click);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(46, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(61, 20);
            this.label2.Text = "定时刷新";
            // 
            // FormCfgTask
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnOnlineUpdate);
            this.Controls.Add(this.buttonInitDatabase);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.numericUpDownInterval);
            this.Controls.Add(this.checkBoxAutoRefresh);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "FormCfgTask";
            this.Text = "业务设置";
            this.Load += new System.EventHandler(this.FormCfgTask_Load);
            this.Closed += new System.EventHandler(this.FormCfgTask_Closed);
            this.ResumeLayout(false);

        }
        #endregion

        public FormCfgTask()
        {
            InitializeComponent();
        }

        private void FormCfgTask_Load(object sender, EventArgs e)
        {
            this.checkBoxAutoRefresh.Checked = TaskMgr.Instance.IsAutoRefresh;
            // NumericUpDown throws ArgumentOutOfRangeException if the stored interval lies outside
            // 1..1440.
            this.numericUpDownInterval.Value = TaskMgr.Instance.RefreshInterval;
        }

        private void FormCfgTask_Closed(object sender, EventArgs e)
        {
            // Skips saving when nothing changed. For example, stored 10 and shown 10 returns here;
            // shown 30 sets RefreshInterval to 30 and then calls SaveTaskSetup.
            if (TaskMgr.Instance.RefreshInterval == (int)this.numericUpDownInterval.Value)
                return;
            TaskMgr.Instance.RefreshInterval = (int)this.numericUpDownInterval.Value;
            Database.Instance.SaveTaskSetup();
        }

        private void buttonInitDatabase_Click(object sender, EventArgs e)
        {
            // ReInit runs only on Yes, which is also the default button.
            if (MessageBox.Show("是否需要初始化数据库？", "请确认",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                Database.Instance.ReInit();
                MessageBox.Show("初始化完毕！");
            }

        }

        #region 在线更新器

        /// <summary>
        /// Read once when the form is constructed; the manifest name is appended directly, so the
        /// setting must end with a path separator.
        /// </summary>
        private string ServerUri = System.Configuration.ConfigurationManager.AppSettings["UpdateServerUri"];

        /// <summary>
        /// The same file name is used for the downloaded temp copy and for the local copy next to
        /// the executable.
        /// </summary>
        private string UpdateXml = "AutoUpdater.xml";

        private void btnOnlineUpdate_Click(object sender, EventArgs e)
        {
            // The button stays disabled during the whole check and is re-enabled at the end, on
            // success or after a caught exception.
            btnOnlineUpdate.Enabled = false;
            DateTime ServerFileDate = DateTime.MinValue,
                    CurrentFileDate = DateTime.MinValue;

            string ServerUrlPath = Path.GetTempPath() + UpdateXml;
            string CurrentFilePath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\" + UpdateXml;

            // Removes the manifest left by an earlier check before downloading a new one.
            if (File.Exists(ServerUrlPath))
                File.Delete(ServerUrlPath);
            try
            {
                // Network or HTTP failures throw here and are shown by the outer catch as the
                // exception message.
                DownFile(ServerUrlPath, ServerUri + UpdateXml);

                //获取服务器文件的时间
                ServerFileDate = GetUpdateTime(ServerUrlPath);

                //获取当前文件的时间
                CurrentFileDate = GetUpdateTime(CurrentFilePath);

                // MinValue means the server manifest was missing, had no UpdateTime element or had
                // an unparsable date. A missing local manifest also gives MinValue, so any valid
                // server date counts as newer.
                if (ServerFileDate != DateTime.MinValue)
                {
                    String path = (Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location));
                    if (ServerFileDate < CurrentFileDate)
                    {
                        DialogResult r;

                        r = MessageBox.Show("您的版本已经是最新，是否恢复旧版本？"
                                , "提示"
                                , MessageBoxButtons.YesNo
                                , MessageBoxIcon.Question
                                , MessageBoxDefaultButton.Button1
                                );

                        if (r == DialogResult.Yes)
                        {
                            try
                            {
                                // Starts the updater with no arguments, then kills this process.
                                // If Start throws, Kill is never reached and the message is shown
                                // instead.
                                Process.Start(path + "\\OnlineUpdate.exe", "");
                                Process current = Process.GetCurrentProcess();
                                current.Kill();
                            }
                            catch
                            {
                                MessageBox.Show("升级文件不存在！");
                            }
                        }
                    }
                    else if (ServerFileDate > CurrentFileDate)
                    {
                        DialogResult r;

                        r = MessageBox.Show("存在新版本软件，是否更新？"
                                , "提示"
                                , MessageBoxButtons.YesNo
                                , MessageBoxIcon.Question
                                , MessageBoxDefaultButton.Button1
                                );

                        if (r == DialogResult.Yes)
                        {
                            try
                            {
                                Process.Start(path + "\\OnlineUpdate.exe", "");
                                Process current = Process.GetCurrentProcess();
                                current.Kill();
                            }
                            catch
                            {
                                MessageBox.Show("升级文件不存在！");
                            }
                        }
                    }
                    else if (ServerFileDate == CurrentFileDate)
                    {
                        MessageBox.Show("不需要更新！");
                    }
                }
                else
                {
                    MessageBox.Show("获取更新信息失败！");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            btnOnlineUpdate.Enabled = true;
        }

        //得到一个文件中包含的的UpdateTime的时间
        private static DateTime GetUpdateTime(String filepath)
        {
            // MinValue is returned whenever the file or the date cannot be read.
            DateTime ServerFileDate = DateTime.MinValue;

            try
            {
                // FileMode.Open throws for a missing file; the empty catch turns that into
                // MinValue.
                using (FileStream fs = new FileStream(filepath, FileMode.Open))
                {
                    System.Xml.XmlTextReader xmlReader = new System.Xml.XmlTextReader(fs);
                    // Reads nodes in document order and stops at the first node named UpdateTime.
                    // A missing Date attribute makes GetAttribute return null, so Parse throws and
                    // MinValue is returned.
                    while (xmlReader.Read())
                    {
                        if (xmlReader.Name == "UpdateTime")
                        {
                            string strDate = xmlReader.GetAttribute("Date");
                            // DateTime.Parse uses the current culture, so the manifest's date
                            // format must match it.
                            ServerFileDate = DateTime.Parse(strDate);
                            break;

                        }
                    }

                    xmlReader.Close();
                    fs.Close();
                }
            }
            catch
            {

            }

            return ServerFileDate;
        }

        //下载文件
        private void DownFile(String FilePath, String StrUri)
        {
            // Synchronous request; GetResponse throws WebException for error status codes, and
            // that propagates to btnOnlineUpdate_Click.
            System.Net.HttpWebRequest req = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(StrUri);
            System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)req.GetResponse();

            //所下载的文件的字节数
            long FileSize = response.ContentLength;
            System.IO.Stream StResponse = response.GetResponseStream();
            // FileMode.Create truncates any existing file at this path.
            System.IO.Stream StLocal = new System.IO.FileStream(FilePath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Write);
            try
            {
                //当前下载的大小
                long DSize = 0;
                byte[] by = new byte[1024];
                // Copies in 1 KB chunks until Read returns 0 at end of stream.
                int osize = StResponse.Read(by, 0, by.Length);

                while (osize > 0)
                {
                    DSize = osize + DSize;
                    // Lets the form keep processing messages while downloading, so other UI events
                    // can run in the middle of the loop.
                    Application.DoEvents();
                    StLocal.Write(by, 0, osize);
                    osize = StResponse.Read(by, 0, by.Length);
                }
            }
            finally
            {
                // Runs even if a read or write throws, so the response and both streams are always
                // closed.
                response.Close();
                StLocal.Close();
                StResponse.Close();
            }
        }

        #endregion
        private Button btnOnlineUpdate;
        private Label label2;
    }
}

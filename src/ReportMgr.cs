/*
 * Runs scheduled and on-demand position reports and keeps a short history of their results. Each
 * AutoReport call, under a lock on the shared Instance, checks every enabled AutoTimer against
 * today's weekday, opens the GPS a few minutes before a due time and starts a send when the
 * working time matches the current minute. Every send uses a new Reporter whose result reaches
 * NotifyReportResult, which keeps the latest 20 entries, saves them through Database and passes
 * the result on through OnReported. Only time and status of each entry are kept by SaveToString
 * and LoadFromString.
 */
using System;
using System.Collections.Generic;

namespace GPSTracer
{
    /// <summary>
    /// 报告状态。
    /// </summary>
    class ReportStatus
    {
        public string Time;
        public string Status;
        public string cell;
        public string b;
        public string l;
    }

    class ReportMgr
    {
        private bool m_bEnabled;
        /// <summary>
        /// 发送失败重试次数。
        /// </summary>
        private int m_iRetry = 0;
        
        /// <summary>
        /// 发送失败重试延迟时间。
        /// </summary>
        private int m_iDelay = 0;
        /// <summary>
        /// 自动定时发送对象列表。
        /// </summary>
        private List<AutoTimer> m_lstTimers = new List<AutoTimer>();
        /// <summary>
        /// The single shared instance; the private constructor prevents others.
        /// </summary>
        public static ReportMgr Instance = new ReportMgr();
        /// <summary>
        /// 报告状态列表，用于查看发送结果。
        /// </summary>
        public List<ReportStatus> m_lstReports = new List<ReportStatus>();

        private ReportMgr()
        {
        }

        /// <summary>
        /// 是否支持自动发送。
        /// </summary>
        public bool Enabled
        {
            get
            {
                return m_bEnabled;
            }
            set
            {
                m_bEnabled = value;
            }
        }
        /// <summary>
        /// 失败重试次数。
        /// </summary>
        public int Retry
        {
            get
            {
                return m_iRetry;
            }
            set
            {
                m_iRetry = value;
            }
        }
        /// <summary>
        /// 失败重试延迟时间。
        /// </summary>
        public int Delay
        {
            get
            {
                return m_iDelay;
            }
            set
            {
                m_iDelay = value;
            }
        }
        /// <summary>
        /// 自动定时发送对象列表。
        /// </summary>
        public List<AutoTimer> Timers
        {
            get
            {
                return m_lstTimers;
            }
        }

        /// <summary>
        /// 响应自动发送的事件。
        /// </summary>
        public void AutoReport()
        {
            // Timers are checked and Last is set inside one lock, so overlapping calls cannot both
            // start the same timer's send.
            lock (Instance)
            {
                if (Instance.Enabled)
                {
                    string t1 = DateTime.Now.ToString("HH:mm");
                    // t2 is the minute 30 seconds ahead, so a call at 08:29:40 already matches a
                    // WorkTime of "08:30".
                    string t2 = DateTime.Now.AddMinutes(0.5).ToString("HH:mm");
                    string t3 = DateTime.Now.AddMinutes(1).ToString("HH:mm");
                    foreach (AutoTimer timer in Instance.Timers)
                    {
                        // Skips timers that are off, already sent today or not set for today,
                        // where index 0 is Sunday.
                        if (timer.Enabled && timer.Last != DateTime.Today && timer.AutoDays[(int)DateTime.Today.DayOfWeek])
                        {
                            //提前启动GPS，因为GPS过程中CPU消耗较大，影响发送结果。
                            if (GPSMgr.Instance.UseGPS)
                            {
                                // With PreWait 3, a call at 08:27 finds WorkTime "08:30" at i = 3
                                // and opens the GPS ahead of the send.
                                for (int i = 1; i <= GPSMgr.Instance.PreWait; i++)
                                {
                                    if (timer.WorkTime == DateTime.Now.AddMinutes(i).ToString("HH:mm"))
                                    {
                                        GPSMgr.Instance.Open();
                                        break;
                                    }
                                }
                            }
                            //开始发送位置
                            if (timer.WorkTime == t1 || timer.WorkTime == t2 || timer.WorkTime == t1)
                            {
                                // Marking today before sending stops later calls in the same
                                // minute from sending again.
                                timer.Last = DateTime.Today;
                                this.Report(timer);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 发送位置结果事件。
        /// </summary>
        public EventHandler OnReported;

        /// <summary>
        /// 立刻发送位置。
        /// </summary>
        public void Report()
        {
            this.Report(null);
        }

        private void Report(AutoTimer autoTimer)
        {
            // A new Reporter per send; a null autoTimer, as passed by Report(), marks an immediate
            // send.
            Reporter reporter = new Reporter();
            reporter.OnReported += new EventHandler(this.NotifyReportResult);
            reporter.Report(autoTimer);
        }

        /// <summary>
        /// 位置发送结果响应，记录结果并通知更新。
        /// </summary>
        /// <param name="sender">结果对象。</param>
        /// <param name="e"></param>
        private void NotifyReportResult(object sender, EventArgs e)
        {
            // sender must be a ReportStatus, or the cast throws.
            m_lstReports.Add((ReportStatus)sender);
            // Drops the oldest entries so at most the latest 20 results are kept.
            while (m_lstReports.Count > 20)
            {
                m_lstReports.RemoveAt(0);
            }

            // Saved after trimming, so the stored history never exceeds 20 entries.
            Database.Instance.SaveReport();

            if (this.OnReported != null)
            {
                this.OnReported(sender, e);
            }
        }

        /// <summary>
        /// 保存发送状态。
        /// </summary>
        /// <returns>发送状态字符串。</returns>
        public string SaveToString()
        {
            string data = "";
            foreach (ReportStatus rs in m_lstReports)
            {
                // Each entry becomes "$time|status", so two entries give "$t1|s1$t2|s2".
                data += string.Format("${0}|{1}", rs.Time, rs.Status);
            }
            return data;
        }

        /// <summary>
        /// 读取发送状态。
        /// </summary>
        /// <param name="strData">发送状态数据。</param>
        public void LoadFromString(string strData)
        {
            // The leading '$' yields an empty first piece, which the length check below skips.
            string[] array = strData.Split(new char[]{'$'});
            foreach (string str in array)
            {
                string[] details = str.Split(new char[]{'|'});
                // Pieces without exactly two fields, such as a status containing '|', are dropped.
                if (details.Length == 2)
                {
                    ReportStatus rs = new ReportStatus();
                    int i = 0;
                    rs.Time = details[i++];
                    rs.Status = details[i++];
                    // Entries are appended without clearing or trimming the existing list.
                    m_lstReports.Add(rs);
                }
            }
        }
    }
}

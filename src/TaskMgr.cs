/*
 * Keeps one shared list of tasks and log entries fetched from the GPSCheck web service, trimmed to
 * the ten highest Ids of each kind. Refresh runs RefreshTaskProc on a background thread.
 * AutoRefresh is a tick counter that triggers Refresh every RefreshInterval calls while enabled.
 * Each refresh sends the highest task and log Ids held so far, merges the reply, saves through
 * Database and pulls new clock records. It then reports through OnRefreshed, with the reply array
 * as sender or null on failure. SaveToString and LoadFromString persist the list as text, and
 * loading also restores the highest Ids.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;

namespace GPSTracer
{
    public class TaskMgr
    {
        private TaskMgr()
        {

        }

        /// <summary>
        /// Counts AutoRefresh calls since the last triggered refresh.
        /// </summary>
        int m_iRefreshIndex = 0;
        /// <summary>
        /// A number of AutoRefresh calls, not a time; the real period depends on how often
        /// AutoRefresh is called.
        /// </summary>
        int m_iRefreshInterval = 30;
        bool m_bIsAutoRefresh = true;
        bool m_bPlaySound = true;
        /// <summary>
        /// After a refresh this holds tasks first, then logs, each in descending Id order;
        /// LoadFromString appends rows in stored order.
        /// </summary>
        List<WebService.TaskInfo> m_lstTasks = new List<GPSTracer.WebService.TaskInfo>();
        /// <summary>
        /// Highest Id seen for each kind, sent with each request and recomputed from the list after
        /// merging or loading.
        /// </summary>
        int m_iMaxTaskId = 0;
        int m_iMaxLogId = 0;

        /// <summary>
        /// The only instance, since the constructor is private; RefreshTaskProc also locks on it.
        /// </summary>
        public static TaskMgr Instance = new TaskMgr();

        /// <summary>
        /// Raised on the background refresh thread while the lock is held, so handlers that touch
        /// controls must marshal to the UI thread.
        /// </summary>
        public EventHandler OnRefreshed;

        public int RefreshInterval
        {
            get { return m_iRefreshInterval; }
            set { m_iRefreshInterval = value; }
        }

        public bool IsAutoRefresh
        {
            get { return m_bIsAutoRefresh; }
            set { m_bIsAutoRefresh = value; }
        }

        public bool PlaySound
        {
            get { return m_bPlaySound; }
            set { m_bPlaySound = value; }
        }

        public List<WebService.TaskInfo> Tasks { get { return m_lstTasks; } }

        int m_iSelfLevel;
        public int SelfLevel
        {
            get { return m_iSelfLevel; }
            set { m_iSelfLevel = value; }
        }

        string m_strLogTime;
        public string LogTime
        {
            get { return m_strLogTime; }
            set { m_strLogTime = value; }
        }

        string m_strLog1;
        public string Log1
        {
            get { return m_strLog1; }
            set { m_strLog1 = value; }
        }

        string m_strLog2;
        public string Log2
        {
            get { return m_strLog2; }
            set { m_strLog2 = value; }
        }

        string m_strLog3;
        public string Log3
        {
            get { return m_strLog3; }
            set { m_strLog3 = value; }
        }

        public void Refresh()
        {
            ThreadTools.BackgroundRun(new ThreadStart(RefreshTaskProc));
        }

        public void AutoRefresh()
        {
            if (m_bIsAutoRefresh)
            {
                m_iRefreshIndex++;
                // With the default interval of 30, the 30th call resets the counter to 0 and
                // starts a refresh.
                if (m_iRefreshIndex >= m_iRefreshInterval)
                {
                    m_iRefreshIndex = 0;
                    Refresh();
                }
            }
        }

        void RefreshTaskProc()
        {
            // Locking the shared instance keeps two refreshes from merging into m_lstTasks at
            // once.
            lock (Instance)
            {
                WebService.TaskInfo[] retInfo = null;
                try
                {
                    WebService.GPSCheck webSrv = new GPSTracer.WebService.GPSCheck();
                    retInfo = webSrv.GetTaskLog(Database.Instance.RegInfo.UserName, m_iMaxTaskId, m_iMaxLogId);
                    if (retInfo != null)
                    {
                        if (retInfo.Length > 0)
                        {
                            // New entries are appended first, then the whole list is split by
                            // IsTask, so the max Ids cover both old and new items.
                            m_lstTasks.AddRange(retInfo);
                            List<WebService.TaskInfo> lstTask = new List<GPSTracer.WebService.TaskInfo>();
                            List<WebService.TaskInfo> lstLog = new List<GPSTracer.WebService.TaskInfo>();
                            foreach (WebService.TaskInfo info in m_lstTasks)
                            {
                                if (info.IsTask)
                                {
                                    lstTask.Add(info);
                                    if (m_iMaxTaskId < info.Id)
                                        m_iMaxTaskId = info.Id;
                                }
                                else
                                {
                                    lstLog.Add(info);
                                    if (m_iMaxLogId < info.Id)
                                        m_iMaxLogId = info.Id;
                                }
                            }
                            // Each kind is sorted highest Id first and cut to 10; with 13 tasks,
                            // RemoveAt(10) runs three times and drops the three lowest Ids.
                            int cnt = 10;
                            lstTask.Sort(new Comparison<WebService.TaskInfo>(TaskCompair));
                            while (lstTask.Count > cnt)
                                lstTask.RemoveAt(cnt);
                            lstLog.Sort(new Comparison<WebService.TaskInfo>(TaskCompair));
                            while (lstLog.Count > cnt)
                                lstLog.RemoveAt(cnt);
                            m_lstTasks.Clear();
                            m_lstTasks.AddRange(lstTask);
                            m_lstTasks.AddRange(lstLog);
                            // Saving happens before the clock request, so a failure there still
                            // leaves the merged list saved.
                            Database.Instance.SaveTask();

                            WebService.ClockInfo[] clocks = null;
                            // Clock records are requested only when the task reply had at least
                            // one entry, and each one is added to Database separately.
                            clocks = webSrv.GetClocks(Database.Instance.RegInfo.UserName, Database.Instance.GetClockLastTime());
                            if (clocks != null)
                            {
                                foreach (WebService.ClockInfo ci in clocks)
                                {
                                    Database.Instance.AddClock(ci);
                                }
                            }

                            if (m_bPlaySound)
                                SoundMgr.PlaySound(SoundMgr.Sounds.NewMsg);
                        }
                    }
                }
                catch
                {
                    // Any exception, from the service or from saving, turns the result into null,
                    // which listeners read as failure.
                    retInfo = null;
                }
                // GPRSMgr.Start runs after every attempt, whether it succeeded or not.
                GPRSMgr.Start();
                // The sender is the reply array, which may also be null or empty when the service
                // returned nothing; EventArgs is null.
                if (OnRefreshed != null)
                    OnRefreshed(retInfo, null);
            }
        }

        /// <summary>
        /// The reversed comparison makes Sort order by descending Id.
        /// </summary>
        int TaskCompair(WebService.TaskInfo t1, WebService.TaskInfo t2)
        {
            return t2.Id.CompareTo(t1.Id);
        }

        /// <summary>
        /// Writes each entry as "$" followed by eight '|'-separated fields, with CreateTime as
        /// yyyy-MM-dd HH:mm:ss and IsTask as bool text. The field order must match LoadFromString.
        /// </summary>
        public string SaveToString()
        {
            string str = "";
            foreach (WebService.TaskInfo info in m_lstTasks)
            {
                str += "$" + string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}", info.CompanyId, info.Content, info.CreateTime.ToString("yyyy-MM-dd HH:mm:ss"), info.Creator, info.Id, info.IsTask, info.Title, info.UserName);
            }
            return str;
        }

        public void LoadFromString(string strData)
        {
            // The leading '$' makes the first row empty; that row and any row without exactly
            // eight fields are skipped.
            string[] rows = strData.Split('$');
            foreach (string strRow in rows)
            {
                string[] cols = strRow.Split('|');
                if (cols.Length == 8)
                {
                    WebService.TaskInfo info = new GPSTracer.WebService.TaskInfo();
                    int i = 0;
                    // These Parse calls throw on a malformed number, date or boolean, and rows
                    // parsed before it stay in the list.
                    info.CompanyId = int.Parse(cols[i++]);
                    info.Content = cols[i++];
                    info.CreateTime = DateTime.Parse(cols[i++]);
                    info.Creator = cols[i++];
                    info.Id = int.Parse(cols[i++]);
                    info.IsTask = bool.Parse(cols[i++]);
                    info.Title = cols[i++];
                    info.UserName = cols[i++];

                    // Entries are appended to whatever the list already holds; it is not cleared
                    // first.
                    m_lstTasks.Add(info);
                }
            }
            // The max Ids are rebuilt so the next refresh starts from the loaded data.
            foreach (WebService.TaskInfo info in m_lstTasks)
            {
                if (info.IsTask)
                {
                    if (m_iMaxTaskId < info.Id)
                        m_iMaxTaskId = info.Id;
                }
                else
                {
                    if (m_iMaxLogId < info.Id)
                        m_iMaxLogId = info.Id;
                }
            }
        }

    }
}

using System;
using System.Collections.Generic;
using System.Threading;
using GPSTracer.WebService;

namespace GPSTracer
{
    /// <summary>
    /// Singleton that pulls new reminders from the server in the background, stores them locally
    /// and alerts when a stored reminder falls due.
    /// </summary>
    class ClockMgr
    {
        /// <summary>
        /// The sender is the fetched or due reminders, or null when a refresh failed.
        /// </summary>
        public EventHandler OnRefreshed;

        private ClockMgr() { }
        public static ClockMgr Instance = new ClockMgr();

        private int m_iRefreshIndex = 0;
        private int m_iRefreshInterval = 30;
        private bool m_bIsAutoRefresh = true;
        /// <summary>
        /// Time of the last alert check; a reminder alerts once, at the first check after its time.
        /// </summary>
        private DateTime m_dtLastCheck = DateTime.Now;

        public void Refresh()
        {
            ThreadTools.BackgroundRun(new ThreadStart(RefreshClockProc));
        }

        /// <summary>
        /// Called once per timer tick; with the default interval of 30, a refresh starts on every
        /// 30th call.
        /// </summary>
        public void AutoRefresh()
        {
            if (m_bIsAutoRefresh)
            {
                ++m_iRefreshIndex;
                if (m_iRefreshIndex >= m_iRefreshInterval)
                {
                    m_iRefreshIndex = 0;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Called once per timer tick: plays the new-message sound and raises OnRefreshed with the
        /// reminders whose time has come since the last check.
        /// </summary>
        public void AutoReport()
        {
            DateTime dtNow = DateTime.Now;
            List<ClockInfo> lstDue = new List<ClockInfo>();
            foreach (ClockInfo info in Database.Instance.GetClocks())
            {
                DateTime dtClock = DateTime.Parse(info.Time);
                if (dtClock > m_dtLastCheck && dtClock <= dtNow)
                {
                    lstDue.Add(info);
                }
            }
            m_dtLastCheck = dtNow;

            if (lstDue.Count > 0)
            {
                SoundMgr.PlaySound(SoundMgr.Sounds.NewMsg);
                if (OnRefreshed != null)
                {
                    OnRefreshed(lstDue.ToArray(), null);
                }
            }
        }

        void RefreshClockProc()
        {
            lock (Instance)
            {
                ClockInfo[] clocks = null;

                try
                {
                    GPSCheck webService = new GPSCheck();
                    // Asks only for reminders newer than the latest stored one.
                    clocks = webService.GetClocks(Database.Instance.RegInfo.UserName, Database.Instance.GetClockLastTime());
                    if (clocks != null)
                    {
                        foreach (ClockInfo info in clocks)
                        {
                            Database.Instance.AddClock(info);
                        }
                    }
                }
                catch
                {
                    clocks = null;
                }

                if (OnRefreshed != null)
                {
                    OnRefreshed(clocks, null);
                }
            }
        }
    }
}

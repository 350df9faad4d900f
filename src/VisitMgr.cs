/*
 * Pulls new visits from the web service on a background thread, stores them in the local database
 * and raises OnRefreshed. AutoRefresh is a tick counter that starts a refresh once every
 * RefreshInterval calls while IsAutoRefresh is on; Refresh starts one at once.
 */
using System;
using System.Threading;
using GPSTracer.WebService;


namespace GPSTracer
{
    class VisitMgr
    {
        public EventHandler OnRefreshed;

        private VisitMgr() { }
        public static VisitMgr Instance = new VisitMgr();

        /// <summary>
        /// Counts the calls made since the last automatic refresh.
        /// </summary>
        private int m_iRefreshIndex = 0;
        private int m_iRefreshInterval = 30;
        public int RefreshInterval
        {
            get
            {
                return m_iRefreshInterval;
            }
            set
            {
                m_iRefreshInterval = value;
            }
        }

        private bool m_bIsAutoRefresh = true;
        public bool IsAutoRefresh
        {
            get
            {
                return m_bIsAutoRefresh;
            }
            set
            {
                m_bIsAutoRefresh = value;
            }
        }

        private bool m_bPlaySound = true;
        public bool PlaySound
        {
            get
            {
                return m_bPlaySound;
            }
            set
            {
                m_bPlaySound = value;
            }
        }

        public void Refresh()
        {
            ThreadTools.BackgroundRun(new ThreadStart(RefreshVisitProc));
        }

        public void AutoRefresh()
        {
            if (m_bIsAutoRefresh)
            {
                // For example, with an interval of 30 the 30th call refreshes and resets the
                // count; an interval of 0 or less refreshes on every call. Turning IsAutoRefresh
                // off leaves the count where it is.
                ++m_iRefreshIndex;
                if (m_iRefreshIndex >= m_iRefreshInterval)
                {
                    m_iRefreshIndex = 0;
                    Refresh();
                }
            }
        }

        void RefreshVisitProc()
        {
            // Locking the singleton serializes refreshes, so two background runs do not fetch and
            // add visits at the same time.
            lock (Instance)
            {
                VisitInfo[] visits = null;

                try
                {
                    GPSCheck webService = new GPSCheck();
                    // Only visits after the latest time stored locally are requested.
                    visits = webService.GetVisits(Database.Instance.RegInfo.UserName, Database.Instance.GetVisitLastTime());
                    if (visits != null)
                    {

                        foreach (VisitInfo info in visits)
                        {
                            Database.Instance.AddVisit(info);
                        }
                    }
                }
                catch
                {
                    // After any exception, handlers get null, though visits added before it stay
                    // stored.
                    visits = null;
                }

                //updated
                if (OnRefreshed != null)
                {
                    // The sender is the fetched array or null, and handlers run on the background
                    // thread inside the lock.
                    OnRefreshed(visits, null);
                }
            }
        }
    }
}

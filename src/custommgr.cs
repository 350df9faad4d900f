/*
 * Keeps custom records in the local database in step with the web service. AutoRefresh runs on
 * each minute tick, counts the calls and starts a background refresh every RefreshInterval ticks.
 * The refresh fetches records newer than the time the database reports, stores each one, and
 * passes the array, or null, to OnRefreshed.
 */
using System;
using GPSTracer.WebService;

namespace GPSTracer {
    class CustomMgr {
        public static CustomMgr Instance = new CustomMgr();
        /// <summary>
        /// Raised on the background thread while the lock is held; the sender is the fetched array
        /// and the event args are null. VisitInfo arrays come through this same handler.
        /// </summary>
        public EventHandler OnRefreshed;

        private int m_iRefreshIndex = 0;
        private int m_iRefreshInterval = 30;
        private bool m_bIsAutoRefresh = true;

        private CustomMgr() { }

        public int RefreshInterval {
            get { return m_iRefreshInterval; }
            set { m_iRefreshInterval = value; }
        }

        public bool IsAutoRefresh {
            get { return m_bIsAutoRefresh; }
            set { m_bIsAutoRefresh = value; }
        }

        public void Refresh() {
            ThreadTools.BackgroundRun(RefreshCustomProc);
        }

        private void RefreshCustomProc() {
            lock (Instance) {
                CustomInfo[] customInfoArray = null;

                try {
                    GPSCheck webService = new GPSCheck();

                    customInfoArray = webService.GetCustoms(Database.Instance.RegInfo.UserName, Database.Instance.GetCustomLastTime());

                    if (customInfoArray != null) {
                        foreach (CustomInfo customInfo in customInfoArray) {
                            Database.Instance.AddCustom(customInfo);
                        }
                    }
                } catch (Exception) {
                    // Any failure, including one partway through storing, is reported as a null
                    // array.
                    customInfoArray = null;
                }

                if (OnRefreshed != null) {
                    OnRefreshed(customInfoArray, null);
                }
            }
        }

        public void AutoRefresh() {
            if (m_bIsAutoRefresh) {
                m_iRefreshIndex++;

                // With the default interval of 30, a refresh starts on every 30th call; an
                // interval of 1 or less refreshes on every call.
                if (m_iRefreshIndex >= m_iRefreshInterval) {
                    m_iRefreshIndex = 0;
                    Refresh();
                }
            }
        }

        #region

        private void RefreshVisitProc() {
            lock (Instance) {
                VisitInfo[] visitInfoArray = null;

                try {
                    GPSCheck webService = new GPSCheck();

                    visitInfoArray = webService.GetVisits(Database.Instance.RegInfo.UserName, Database.Instance.GetVisitLastTime());

                    // An empty result becomes null, so handlers see null both when there are no
                    // new visits and when the fetch fails.
                    if (visitInfoArray != null && visitInfoArray.Length > 0) {
                        foreach (VisitInfo visitInfo in visitInfoArray) {
                            Database.Instance.AddVisit(visitInfo);
                        }
                    } else {
                        visitInfoArray = null;
                    }
                } catch {
                    visitInfoArray = null;
                }

                if (OnRefreshed != null) {
                    OnRefreshed(visitInfoArray, null);
                }
            }
        }

        #endregion
    }
}

/*
 * Finds the current position and uploads it as an attendance report on a background thread, then
 * raises OnReported with a ReportStatus. The GPS last fix is used if GPS is enabled. Otherwise the
 * cell tower is looked up in the local cache, then through GoogleMapsCellService, whose result is
 * cached; failing both, zero coordinates with the cell id are used. With an AutoTimer, success
 * resets its error count and failure delays it for a retry, up to Retry times.
 */
using System;
using System.Threading;
using GPSTracer.WebService;
using Microsoft.Wireless;


namespace GPSTracer
{
    internal class Reporter
    {
        /// <summary>
        /// Raised at the end of every run with a ReportStatus as sender. The args are null when no
        /// AutoTimer was given, and a new EventArgs otherwise.
        /// </summary>
        public EventHandler OnReported;
        public void Report(AutoTimer autoTimer)
        {
            // Stored in a field so the background thread can read it; null marks a run not driven
            // by a timer.
            m_autoTimer = autoTimer;
            ThreadTools.BackgroundRun(new ThreadStart(ReportProc));
        }

        private void Log(string strLog)
        {
        }
        private AutoTimer m_autoTimer = null;
        private void ReportProc()
        {
            // Locks the ReportMgr singleton, so runs do not overlap with each other or with other
            // code that locks it.
            lock (ReportMgr.Instance)
            {
                GPSLocation location = null;

                GPSMgr gpsMgr = GPSMgr.Instance;
                // GPS is opened and its last fix taken only when GPS is enabled. With no fix, the
                // cell tower path below is tried.
                if (gpsMgr.UseGPS)
                {
                    gpsMgr.Open();
                    location = gpsMgr.LastLocation;
                }
                if (location == null)
                {
                    Microsoft.Wireless.CellTowerInfo info = new CellTower().GetCellTowerInfo();
                    if (info != null)
                    {
                        // Lookup order is the local cache keyed by the tower's string form, then
                        // GoogleMapsCellService, whose hit is written back to the cache.
                        location = Database.Instance.ReadCell(info.ToString());
                        if (location == null)
                        {
                            location = GoogleMapsCellService.GetLocation(info);
                            if (location != null)
                            {
                                location.Cell = info.ToString();
                                Database.Instance.WriteCell(location);
                            }
                            else
                            {
                                // Without any position, a location with zero coordinates and the
                                // cell id is still uploaded, so the run can still succeed.
                                location = new GPSLocation();
                                location.Cell = info.ToString();
                                location.B = 0.0;
                                location.L = 0.0;
                                Log(string.Format("{0}：GoogleCell失败！", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                            }
                        }
                        else
                        {
                            Log(string.Format("{0}：读取基站缓存成功！", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                        }
                    }
                    else
                    {
                        Log(string.Format("{0}：读取基站信息失败！", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                    }
                }
                if (location != null)
                {

                    // An exception during upload clears location, which turns the run into a
                    // failure.
                    try
                    {
                        GPSCheck webService = new GPSCheck();
                        webService.Report(Database.Instance.RegInfo.UserName, location);
                    }
                    catch
                    {
                        location = null;
                        Log(string.Format("{0}：考勤上传失败！", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                    }
                }

                // Called whatever the outcome.
                GPRSMgr.Start();

                ReportStatus ret = new ReportStatus();
                ret.Time = DateTime.Now.ToString("MM-dd HH:mm");
               
                    if (location != null)
                    {
                       
                        // The prefix is "G." when Cell is the empty string and "J." otherwise.
                        ret.Status = (location.Cell == "" ? "G." : "J.") + "考勤成功！";
                        ret.cell = location.Cell;
                        ret.b = location.B.ToString();
                        ret.l = location.L.ToString();
                        if (m_autoTimer != null)
                        {
                            m_autoTimer.ErrorCount = 0;
                            // Time is assigned its own value, which goes through the AutoTimer
                            // property setter.
                            m_autoTimer.Time = m_autoTimer.Time;
                        }
                    }
                    else
                    {
                        ret.Status = "考勤失败！";

                        if (m_autoTimer != null)
                        {
                            // Each failure raises ErrorCount. While it is at most Retry, the timer
                            // is delayed by Delay + 2; the next failure past that resets the
                            // count. For example, with Retry 2, failures one and two call Delay
                            // and the third resets the count to 0.
                            m_autoTimer.ErrorCount = m_autoTimer.ErrorCount + 1;
                            if (m_autoTimer.ErrorCount <= ReportMgr.Instance.Retry)
                            {
                                m_autoTimer.Delay(ReportMgr.Instance.Delay + 2);
                            }
                            else
                            {
                                m_autoTimer.ErrorCount = 0;
                                m_autoTimer.Time = m_autoTimer.Time;
                            }
                        }

                    }
                
              
                if (OnReported != null)
                {
                    // Handlers run on this background thread, inside the lock.
                    OnReported(ret, m_autoTimer == null ? null : new EventArgs());
                }
            }
        }
    }
}

/*
 * Holds one automatic daily send schedule: an on/off flag, seven weekday flags, the configured
 * time and a separate working time that can be pushed later, plus the date of the last send.
 * ToString and the string constructor round-trip the settings as a '|'-separated record; the
 * working time, last-send date and error count are not stored in it. Setting Time also resets
 * WorkTime, so a shift made by Delay lasts only until Time is next assigned.
 */
using System;
using System.Text;

namespace GPSTracer
{
    public class AutoTimer
    {
        /// <summary>
        /// 是否启用。
        /// </summary>
        private bool m_bEnabled;
        /// <summary>
        /// 自动发送时间。
        /// </summary>
        private string m_strTime;
        /// <summary>
        /// 工作时间，可更改自动发送时间进行延时。
        /// </summary>
        private string m_strWorkTime;
        /// <summary>
        /// 自动发送日期。
        /// </summary>
        private bool[] m_bAutoDays = new bool[7];
        /// <summary>
        /// 最后一次发送时间。
        /// </summary>
        private DateTime m_dtLast = DateTime.MinValue;
        /// <summary>
        /// 计数发送错误对象，超过该时间几次后再启动自动发送。
        /// </summary>
        private int m_iErrorCount = 0;

        /// <summary>
        /// Enables the timer and sets the time to the current minute, with all seven days off; the
        /// field is set directly rather than through Time, so WorkTime stays null until Time is
        /// assigned.
        /// </summary>
        public AutoTimer()
        {
            m_bEnabled = true;
            m_strTime = DateTime.Now.ToString("HH:mm");
        }

        /// <summary>
        /// Parses the record written by ToString, for example
        /// "True|False|True|False|False|False|False|False|08:30|x" gives an enabled timer for index
        /// 1 only at 08:30; fewer than 10 fields leaves every value at its default.
        /// </summary>
        public AutoTimer(string strData)
        {
            string[] array = strData.Split(new char[]{'|'});
            if (array.Length >= 10)
            {
                // A field that fails bool.Parse stops parsing, so the values read before it stay
                // set and the rest keep their defaults.
                try
                {
                    // i walks the fields in the same order ToString writes them: flag, seven days,
                    // time.
                    int i = 0;
                    this.Enabled = bool.Parse(array[i++]);
                    for (int n = 0; n < m_bAutoDays.Length; n++)
                    {
                        this.AutoDays[n] = bool.Parse(array[i++]);
                    }
                    // Going through Time also copies the value into WorkTime; the tenth field
                    // (Memo) is derived text and is not read back.
                    this.Time = array[i++];
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 自动发送开启和关闭。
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
        /// 自动发送日期。
        /// </summary>
        public bool[] AutoDays
        {
            // Returns the array itself, so callers change the days by writing its elements; index
            // n matches (int)DayOfWeek as used by ReportMgr, so 0 is Sunday.
            get
            {
                return m_bAutoDays;
            }
        }
        /// <summary>
        /// 自动发送时间。
        /// </summary>
        public string Time
        {
            get
            {
                return m_strTime;
            }
            set
            {
                m_strTime = value;
                // Assigning a new time discards any delay held in WorkTime.
                m_strWorkTime = value;
            }
        }
        /// <summary>
        /// 工作时间，可更改自动发送时间进行延时。
        /// </summary>
        public string WorkTime
        {
            get
            {
                return m_strWorkTime;
            }
            set
            {
                m_strWorkTime = value;
            }
        }
        /// <summary>
        /// 备注。
        /// </summary>
        public string Memo
        {
            // Joins the labels of the enabled days with commas, e.g. indexes 1 and 3 on gives
            // ",label1,label3" and the leading comma is then cut off; no day enabled gives an
            // empty string.
            get
            {
                string ret = "";
                for (int i = 0; i < m_bAutoDays.Length; i++)
                {
                    if (m_bAutoDays[i])
                    {
                        ret += "," + m_strDays[i];
                    }
                }
                if (ret.Length > 0)
                {
                    return ret.Substring(1);
                }
                return ret;
            }
        }
        /// <summary>
        /// 最后一次发送时间。
        /// </summary>
        public DateTime Last
        {
            get
            {
                return m_dtLast;
            }
            set
            {
                m_dtLast = value;
            }
        }
        /// <summary>
        /// 计数发送错误对象，超过该时间几次后再启动自动发送。
        /// </summary>
        public int ErrorCount
        {
            get
            {
                return m_iErrorCount;
            }
            set
            {
                m_iErrorCount = value;
            }
        }

        /// <summary>
        /// 延迟自动发送时间（相对当前时间）。
        /// </summary>
        /// <param name="iMinutes"></param>
        public void Delay(int iMinutes)
        {
            // Clearing Last lets AutoReport send again today, even if this timer already fired.
            this.Last = DateTime.MinValue;
            DateTime dt = DateTime.Now;
            dt = dt.AddMinutes(iMinutes);
            // Only the clock time is kept, so a delay past midnight wraps, e.g. 23:50 plus 20
            // minutes gives "00:10".
            this.WorkTime = dt.ToString("HH:mm");
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Writes 10 '|'-separated fields: enabled flag, seven day flags, Time, then Memo for
            // display.
            sb.Append(m_bEnabled);
            sb.Append("|");
            for (int i = 0; i < m_bAutoDays.Length; i++)
            {
                sb.Append(m_bAutoDays[i]);
                sb.Append("|");
            }
            sb.Append(m_strTime);
            sb.Append("|");
            sb.Append(this.Memo);
            return sb.ToString();
        }

        /// <summary>
        /// One label per weekday, in the same index order as m_bAutoDays.
        /// </summary>
        private static string[] m_strDays = new string[]{"日", "一", "二", "三", "四", "五", "六"};
    }
}

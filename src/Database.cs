/*
 * Keeps the application's local SQLite store. One shared object opens a data file beside the
 * executable, builds its tables, then reads and writes settings, cell-position entries, customers,
 * visits, reminders and picture categories. Open must run first, because every method works
 * through the single connection it creates, and Close drops that connection. Settings are rows of
 * a key/value table, and Load reads the registration row before filling the GPS, report and task
 * managers from their own rows. Record readers map columns to fields by position, so the create
 * statements, insert column lists and reader indexes must stay in the same order.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;
using GPSTracer.WebService;

namespace GPSTracer
{
    /// <summary>
    /// Wraps one SQLiteConnection and the loaded registration info. Most methods catch their own
    /// exceptions and report failure as false, null, an empty list or a default string instead of
    /// throwing.
    /// </summary>
    class Database
    {
        /// <summary>
        /// The only instance, since the constructor is private. All callers share its connection
        /// and registration state through this field.
        /// </summary>
        public static Database Instance = new Database();
        /// <summary>
        /// Null until Open runs and again after Close. Every query method dereferences it, so a
        /// call made while it is null throws inside that method's try block and comes back as the
        /// method's failure value.
        /// </summary>
        private SQLiteConnection m_conn;
        /// <summary>
        /// Registration read from, or written to, the Settings row keyed 'RegInfo'. IsRegistered
        /// reports whether it is set, and both GetCustoms overloads copy its user name and company
        /// id into each record they return.
        /// </summary>
        private RegInfo m_regInfo;
       
        private Database()
        {
            
        }

        ~Database()
        {
            
        }

        /// <summary>
        /// Opens the data file and makes sure the tables exist, choosing between two paths
        /// depending on whether the file was already there. Nothing is read into memory here; Load
        /// does that afterwards.
        /// </summary>
        public void Open()
        {
            m_conn = new SQLiteConnection();

            // The file name is combined with the folder of the running assembly, so the data file
            // always sits next to the program, whatever the current directory is.
            string sDbFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "GPSTracer.dat");
            string strSql;
            // Existing file: only Custom, Visit, Clock and PicType are attempted, and Settings and
            // CellInfo are not created on this path. Each create is a plain "create table", which
            // fails when the table is already there, so each one has its own try. The error is
            // swallowed and the next create still runs.
            if (  File.Exists(sDbFile))
            {
                 // Synchronous=Off tells SQLite not to wait for data to reach the disk after each
                 // write.
                 m_conn.ConnectionString = "Data Source=" + sDbFile + ";New=False;Compress=False;Synchronous=Off;";
                 m_conn.Open();
                 // Declaring Id as "primary key on conflict replace" means an insert with an Id
                 // that already exists replaces the old row instead of failing.
                 try
                 {
                      // Create the Custom table if needed

                      strSql = "create table 'Custom'([Id] integer  primary key " +
                                                   "on conflict replace, [Type] integer, [RealName] text, [Telephone] text, " +
                                                   "[Mobile] text," +
                                                   "[CompanyName] text, [Job] text, [Address] text, [Birthday] text, [SpecialDay] text, " +
                                                   "[SpecialInfo] text, [Memo] text, [UpdateTime] text," +
                                                   "[isPrivate] text )";

                      using (SQLiteCommand command = m_conn.CreateCommand())
                      {
                           command.CommandText = strSql;
                           command.ExecuteNonQuery();
                      }
                 }
                 catch { }

                 try
                 {
                      // Create the Visit table if needed

                      strSql = "create table 'Visit'([Id] integer  primary key " +
                                                   "on conflict replace, [CustomId] integer, [Type] integer, [Time] text, [Content] text, " +
                                                   "[IsOver] integer, [IsPosOk] integer, [UpdateTime] text )";

                      using (SQLiteCommand command = m_conn.CreateCommand())
                      {
                           command.CommandText = strSql;
                           command.ExecuteNonQuery();
                      }
                 }

                 catch { }

                 try
                 {
                      // Create the Clock table if needed

                      strSql = "create table 'Clock'([Id] integer  primary key " +
                                                   "on conflict replace, [CustomId] integer, [Time] text, [Content] text , [IsRead] integer,[UpdateTime] text)";

                      using (SQLiteCommand command = m_conn.CreateCommand())
                      {
                           command.CommandText = strSql;
                           command.ExecuteNonQuery();
                      }
                 }

                 catch { }
                 try
                 {
                     // Create the PicType table if needed

                     strSql = "create table 'PicType'([Id] integer  primary key " +
                                                  "on conflict replace, [PicName] text, [PicState] text, [Statue] text)";

                                    using (SQLiteCommand command = m_conn.CreateCommand())
                                    {
                                        command.CommandText = strSql;
                                        command.ExecuteNonQuery();
                                    }
                 }

                 catch { }
            }
            else
            {
                // Reached only when the file is missing, so every table is built fresh. These
                // creates have no catch, so any error here propagates out of Open to the caller.
                m_conn.ConnectionString = "Data Source=" + sDbFile + ";New=False;Compress=False;Synchronous=Off;";
                m_conn.Open();

                // Create the Settings table

                strSql = "create table 'Settings'([key] text primary key " +
                                                 "on conflict replace, [value1] text, [value2] text, [value3] text, [value4] text, [value5] text, " +
                                                 "[value6] text, [value7] text, [value8] text, [value9] text, [value10] )";

                // Settings keys its rows by [key], using replace on conflict. Each Save* method's
                // plain insert for a key therefore overwrites the earlier row for that key. The
                // value columns are positional, and each key decides what they hold.
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    command.ExecuteNonQuery();
                }

                // Create the CellInfo table if needed

                strSql = "create table 'CellInfo'([Cell] text primary key " +
                                                 "on conflict replace, [B] text, [L] text )";

                // CellInfo maps a cell identifier to its B and L values. The same
                // replace-on-conflict rule lets WriteCell refresh an entry by inserting it again.
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    command.ExecuteNonQuery();
                }
                
                // Create the Custom table if needed

                strSql = "create table 'Custom'([Id] integer UNIQUE, [Type] integer, [RealName] text, [Telephone] text, " +
                                                "[Mobile] text," +
                                                "[CompanyName] text, [Job] text, [Address] text, [Birthday] text, [SpecialDay] text, " +
                                                "[SpecialInfo] text, [Memo] text, [UpdateTime] text," + 
                                                "[isPrivate] text )";

                // On this path Custom declares Id as UNIQUE rather than as the primary key.
                // AddCustom uses "insert or replace", which still replaces the old row when an Id
                // repeats.
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    command.ExecuteNonQuery();
                }

                // Create the Visit table if needed

                strSql = "create table 'Visit'([Id] integer UNIQUE, [CustomId] integer, [Type] integer, [Time] text, [Content] text, " +
                                                "[IsOver] integer, [IsPosOk] integer, [UpdateTime] text )";

                // Visit likewise uses UNIQUE on Id here. AddVisit's "insert or replace" replaces a
                // row with a repeated Id under this definition as well.
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    command.ExecuteNonQuery();
                }

                // Create the Clock table if needed

                strSql = "create table 'Clock'([Id] integer  primary key " +
                                                "on conflict replace, [CustomId] integer, [Time] text, [Content] text , [IsRead] integer,[UpdateTime] text)";

                // Clock and PicType use the same definitions in both branches of Open and in
                // ReInit.
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    command.ExecuteNonQuery();
                }

                // Create the PicType table if needed

                strSql = "create table 'PicType'([Id] integer  primary key " +
                                             "on conflict replace, [PicName] text, [PicState] text, [Statue] text)";

                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Drops and recreates Custom, Visit, Clock and PicType, discarding all their rows.
        /// Settings and CellInfo are left alone, so registration, saved manager settings and
        /// cell-position entries survive. Each drop and each create has its own try. A missing
        /// table makes its drop fail quietly, and its recreation still runs. The recreated Custom
        /// and Visit tables use primary key with replace, matching the existing-file branch of
        /// Open.
        /// </summary>
        public void ReInit()
        {
            // A drop throws when the table doesn't exist. Catching it here is what lets the create
            // below run in that case.
            try {
                string strSql = "drop table 'Custom'";

                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    command.ExecuteNonQuery();
                }
            }
            catch { }

            try{
                string strSql = "create table 'Custom'([Id] integer  primary key " +
                                               "on conflict replace, [Type] integer, [RealName] text, [Telephone] text, " +
                                               "[Mobile] text," +
                                               "[CompanyName] text, [Job] text, [Address] text, [Birthday] text, [SpecialDay] text, " +
                                               "[SpecialInfo] text, [Memo] text, [UpdateTime] text," +
                                               "[isPrivate] text )";

                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    command.ExecuteNonQuery();
                }
            }
            catch { }

            try{
                string strSql = "drop table 'Visit'";

                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    command.ExecuteNonQuery();
                }
            }
            catch { }

            try{
                string strSql = "create table 'Visit'([Id] integer  primary key " +
                                              "on conflict replace, [CustomId] integer, [Type] integer, [Time] text, [Content] text, " +
                                              "[IsOver] integer, [IsPosOk] integer, [UpdateTime] text )";

                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    command.ExecuteNonQuery();
                }
            }
            catch { }

            try{
                string strSql = "drop table 'Clock'";

                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    command.ExecuteNonQuery();
                }
            }
            catch { }

            try
            {
                string strSql = "create table 'Clock'([Id] integer  primary key " +
                                             "on conflict replace, [CustomId] integer, [Time] text, [Content] text , [IsRead] integer,[UpdateTime] text)";

                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    command.ExecuteNonQuery();
                }
            }
            catch { }

            try
            {
                string strSql = "drop table 'PicType'";

                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    command.ExecuteNonQuery();
                }
            }
            catch { }


            try
            {
                string strSql = "create table 'PicType'([Id] integer  primary key " +
                                           "on conflict replace, [PicName] text, [PicState] text, [Statue] text)";

                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    command.ExecuteNonQuery();
                }
            }
            catch { }
        }

        /// <summary>
        /// Closes the connection and forgets it. Open must be called again before any other method
        /// here is used.
        /// </summary>
        public void Close()
        {
            m_conn.Close();
            m_conn = null;
        }


        /// <summary>
        /// True once registration info is set, either by LoadRegInfo or by the RegInfo setter. Load
        /// resets it to null if an exception escapes its steps.
        /// </summary>
        public bool IsRegistered()
        {
            return m_regInfo != null;
        }

        /// <summary>
        /// Setting this only changes the in-memory value. SaveRegInfo must be called to store it in
        /// the Settings table.
        /// </summary>
        public RegInfo RegInfo
        {
            get { return m_regInfo; }
            set { m_regInfo = value; }
        }


        /// <summary>
        /// Reads the 'RegInfo' settings row into a new registration object and keeps it only once
        /// every field has been read. Returns false when the row is missing, when the company id is
        /// not an integer, or when the query fails. In each of those cases any registration already
        /// held stays as it was.
        /// </summary>
        public bool LoadRegInfo()
        {
            try
            {
                string strSql = "select * from [Settings] where [key]='RegInfo'";
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        // [key] is the table's primary key, so at most one row matches and a
                        // single Read is enough.
                        if (dataReader.Read())
                        {
                            RegInfo ri = new RegInfo();

                            // Column 0 is the key itself, so values start at index 1. Index 1
                            // holds the device id written by SaveRegInfo and is stepped over.
                            // Indexes 2 to 5 supply company id, real name, user name and password.
                            int iIndex = 1;

                            string key = dataReader[iIndex++].ToString();

                            ri.CompanyId = int.Parse(dataReader[iIndex++].ToString());
                            ri.RealName = dataReader[iIndex++].ToString();
                            ri.UserName = dataReader[iIndex++].ToString();
                            ri.Password = dataReader[iIndex++].ToString();

                            m_regInfo = ri;
                            return true;
                        }
                    }
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Writes the device id and the current registration into the 'RegInfo' row, replacing any
        /// older row. Returns false without touching the database when no registration is set, and
        /// also returns false on any database error.
        /// </summary>
        public bool SaveRegInfo()
        {
            bool bRtn = false;

            if (m_regInfo != null)
            {
                try
                {
                    string strSql = "insert into [Settings]([key], [value1], [value2], [value3], [value4], [value5]) values('RegInfo',?,?,?,?,?)";

                    using (SQLiteCommand command = m_conn.CreateCommand())
                    {
                        command.CommandText = strSql;

                        // Parameters are positional '?' placeholders, so the Add calls must follow
                        // the column list. The order is: value1 device id, value2 company id,
                        // value3 real name, value4 user name, value5 password. LoadRegInfo reads
                        // the columns back in this same order.
                        SQLiteParameter paremeter = null;

                        paremeter = command.CreateParameter();
                        paremeter.Value = RegTools.DeviceId;
                        command.Parameters.Add(paremeter);

                        paremeter = command.CreateParameter();
                        paremeter.Value = m_regInfo.CompanyId;
                        command.Parameters.Add(paremeter);

                        paremeter = command.CreateParameter();
                        paremeter.Value = m_regInfo.RealName;
                        command.Parameters.Add(paremeter);

                        paremeter = command.CreateParameter();
                        paremeter.Value = m_regInfo.UserName;
                        command.Parameters.Add(paremeter);

                        paremeter = command.CreateParameter();
                        paremeter.Value = m_regInfo.Password;
                        command.Parameters.Add(paremeter);

                        command.ExecuteNonQuery();

                        bRtn = true;
                    }
                }
                catch { bRtn = false; }
            }

            return bRtn;
        }



        /// <summary>
        /// Copies the 'GPS' settings row into the GPS manager. Fields are assigned one at a time as
        /// they parse, so a bad value stops the rest while earlier fields keep their new values. A
        /// missing row leaves every setting unchanged.
        /// </summary>
        void LoadGPS()
        {
            try
            {
                string strSql = "select * from [Settings] where [key]='GPS'";
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            int iIndex = 1;

                            // value1 is the mode stored as its integer and value2 the maximum
                            // wait. value3 and value4 are the "True"/"False" strings that SaveGPS
                            // produces with bool.ToString, which bool.Parse accepts. value5 is the
                            // pre-wait.
                            GPSMgr.Instance.Mode = (GPSMode)int.Parse(dataReader[iIndex++].ToString());
                            GPSMgr.Instance.MaxWait = int.Parse(dataReader[iIndex++].ToString());
                            GPSMgr.Instance.UseGPS = bool.Parse(dataReader[iIndex++].ToString());
                            GPSMgr.Instance.UseCell = bool.Parse(dataReader[iIndex++].ToString());
                            GPSMgr.Instance.PreWait = int.Parse(dataReader[iIndex++].ToString());
                        }
                    }
                }
            }
            catch{}
        }

        /// <summary>
        /// Writes the GPS manager's five settings into the 'GPS' row, replacing the previous one.
        /// Returns false on any database error. The parameter order must match LoadGPS's read
        /// order.
        /// </summary>
        public bool SaveGPS()
        {
            
            bool bRtn = false;

            try
            {
                string strSql = "insert into [Settings]([key], [value1], [value2], [value3], [value4], [value5]) values('GPS',?,?,?,?,?)";

                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;

                    SQLiteParameter paremeter = null;

                    paremeter = command.CreateParameter();
                    // The mode is stored as its int value, so LoadGPS can parse the number and
                    // cast it back to GPSMode.
                    paremeter.Value =  (int)GPSMgr.Instance.Mode;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = GPSMgr.Instance.MaxWait;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    // The flags are stored as text through ToString, which is the form bool.Parse
                    // in LoadGPS expects.
                    paremeter.Value = GPSMgr.Instance.UseGPS.ToString();
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = GPSMgr.Instance.UseCell.ToString();
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = GPSMgr.Instance.PreWait;
                    command.Parameters.Add(paremeter);

                    command.ExecuteNonQuery();

                    bRtn = true;
                }
            }
            catch { bRtn = false; }

            return bRtn;
        }


        /// <summary>
        /// Reads the report flags and a timer count from 'ReportSetup'. It then reads one row per
        /// timer, keyed 'ReportSetupTimer_0', 'ReportSetupTimer_1' and so on up to count minus one,
        /// rebuilding the report manager's timer list from them.
        /// </summary>
        void LoadReportSetup()
        {
            try
            {
                // Stays 0 when the 'ReportSetup' row is missing. The timer list is then cleared
                // and left empty.
                int iTimerCount = 0;

                string strSql = "select * from [Settings] where [key]='ReportSetup'";
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            int iIndex = 1;

                            // enabled, retry, delay and the timer count come from value1 to
                            // value4, in the order SaveReportSetup writes them. A parse failure on
                            // any of them jumps to the catch before the timer list is touched.
                            ReportMgr.Instance.Enabled = bool.Parse(dataReader[iIndex++].ToString());
                            ReportMgr.Instance.Retry = int.Parse(dataReader[iIndex++].ToString());
                            ReportMgr.Instance.Delay = int.Parse(dataReader[iIndex++].ToString());
                            iTimerCount = int.Parse(dataReader[iIndex++].ToString());
                        }
                    }
                }

                // The list is cleared before it is refilled, so loaded timers replace the
                // manager's current ones instead of adding to them.
                ReportMgr.Instance.Timers.Clear();

                // With a stored count of 3 this queries ReportSetupTimer_0, _1 and _2. A missing
                // row is skipped. An exception while reading or constructing a timer ends the loop
                // through the outer catch, and the timers added before it are kept.
                for (int i = 0; i < iTimerCount; i++)
                {
                    strSql = string.Format("select * from [Settings] where [key]='ReportSetupTimer_{0}'", i);
                    using (SQLiteCommand command = m_conn.CreateCommand())
                    {
                        command.CommandText = strSql;
                        using (SQLiteDataReader dataReader = command.ExecuteReader())
                        {
                            if (dataReader.Read())
                            {
                                int iIndex = 1;

                                string strTime = dataReader[iIndex++].ToString();

                                AutoTimer timer = new AutoTimer(strTime);

                                ReportMgr.Instance.Timers.Add(timer);
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Writes the report flags and timer count, then each timer's string form under its own
        /// indexed key. Everything is in one transaction, so either every row is stored or, after
        /// an error, none are. Timer rows left from an earlier, longer list remain in the table but
        /// are never read, because LoadReportSetup stops at the stored count.
        /// </summary>
        public bool SaveReportSetup()
        {
            bool bRtn = false;

            // The transaction begins before the try. An exception from BeginTransaction itself
            // therefore leaves the method instead of becoming a false result.
            SQLiteTransaction transaction = m_conn.BeginTransaction();

            try
            {
                string strSql = "insert into [Settings]([key], [value1], [value2], [value3], [value4]) values('ReportSetup',?,?,?,?)";

                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;

                    SQLiteParameter paremeter = null;

                    paremeter = command.CreateParameter();
                    paremeter.Value = ReportMgr.Instance.Enabled.ToString();
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = ReportMgr.Instance.Retry;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = ReportMgr.Instance.Delay;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    // value4 holds the count that bounds LoadReportSetup's loop. It equals the
                    // number of timer rows the loop below writes.
                    paremeter.Value = ReportMgr.Instance.Timers.Count;
                    command.Parameters.Add(paremeter);

                    command.ExecuteNonQuery();
                }

                for (int i = 0; i < ReportMgr.Instance.Timers.Count; i++)
                {
                    // The index is formatted into the key. For example, the third timer is stored
                    // under 'ReportSetupTimer_2', with timer.ToString() in value1. LoadReportSetup
                    // later passes that string back to the AutoTimer constructor.
                    strSql = string.Format("insert into [Settings]([key], [value1]) values('ReportSetupTimer_{0}',?)", i);
                    AutoTimer timer = ReportMgr.Instance.Timers[i];

                    using (SQLiteCommand command = m_conn.CreateCommand())
                    {
                        command.CommandText = strSql;

                        SQLiteParameter paremeter = null;

                        paremeter = command.CreateParameter();
                        paremeter.Value = timer.ToString();
                        command.Parameters.Add(paremeter);

                        command.ExecuteNonQuery();
                    }
                }

                transaction.Commit();

                bRtn = true;
            }
            catch 
            { 
                // Undoes the ReportSetup row and any timer rows this call has already inserted,
                // leaving the previous saved state in place.
                transaction.Rollback();
                bRtn = false; 
            }

            return bRtn;
        }


        /// <summary>
        /// Passes the single string stored in value1 of the 'Report' row to the report manager for
        /// parsing. A missing row, or any error during the read, leaves the manager untouched by
        /// this method.
        /// </summary>
        void LoadReport()
        {
            try
            {
                string strSql = "select * from [Settings] where [key]='Report'";
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            int iIndex = 1;

                            ReportMgr.Instance.LoadFromString(dataReader[iIndex++].ToString());
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Stores the report manager's whole state as one string in value1 of 'Report', replacing
        /// the previous row. LoadReport later passes this same string to LoadFromString.
        /// </summary>
        public bool SaveReport()
        {
            bool bRtn = false;

            try
            {
                string strSql = "insert into [Settings]([key], [value1]) values('Report',?)";

                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;

                    SQLiteParameter paremeter = null;

                    paremeter = command.CreateParameter();
                    paremeter.Value = ReportMgr.Instance.SaveToString();
                    command.Parameters.Add(paremeter);

                    command.ExecuteNonQuery();
                }

                bRtn = true;
            }
            catch {  bRtn = false; }

            return bRtn;
        }



        /// <summary>
        /// Restores the task refresh settings from 'TaskSetup'. Index 2 is value2, the column where
        /// SaveTaskSetup writes the refresh interval.
        /// </summary>
        void LoadTaskSetup()
        {
            try
            {
                string strSql = "select * from [Settings] where [key]='TaskSetup'";
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            int iIndex = 2;

                            // Set before the interval is parsed. A stored interval that isn't a
                            // number therefore still leaves auto refresh on when the row exists.
                            TaskMgr.Instance.IsAutoRefresh = true;  

                            TaskMgr.Instance.RefreshInterval = int.Parse(dataReader[iIndex++].ToString());
                        }
                    }
                }
            }
            catch{}
        }

        /// <summary>
        /// Writes the literal "True" into value1 and the refresh interval into value2 of the
        /// 'TaskSetup' row, replacing any earlier row. Returns false on a database error.
        /// </summary>
        public bool SaveTaskSetup()
        {
            bool bRtn = false;

            try
            {
                string strSql = "insert into [Settings]([key], [value1], [value2]) values('TaskSetup',?,?)";

                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;

                    SQLiteParameter paremeter = null;

                    paremeter = command.CreateParameter();
                    paremeter.Value = bool.TrueString;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = TaskMgr.Instance.RefreshInterval;
                    command.Parameters.Add(paremeter);

                    command.ExecuteNonQuery();
                }

                bRtn = true;
            }
            catch { bRtn = false; }

            return bRtn;
        }



        /// <summary>
        /// Passes the single string stored in value1 of the 'Task' row to the task manager for
        /// parsing. A missing row or an error leaves the manager's state unchanged by this method.
        /// </summary>
        void LoadTask()
        {
            try
            {
                string strSql = "select * from [Settings] where [key]='Task'";
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            int iIndex = 1;

                            TaskMgr.Instance.LoadFromString(dataReader[iIndex++].ToString());
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Stores the task manager's state, serialised to one string, in value1 of 'Task'. LoadTask
        /// passes that string back to LoadFromString.
        /// </summary>
        public bool SaveTask()
        {
            bool bRtn = false;

            try
            {
                string strSql = "insert into [Settings]([key], [value1]) values('Task',?)";

                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;

                    SQLiteParameter paremeter = null;

                    paremeter = command.CreateParameter();
                    paremeter.Value = TaskMgr.Instance.SaveToString();
                    command.Parameters.Add(paremeter);

                    command.ExecuteNonQuery();
                }

                bRtn = true;
            }
            catch { bRtn = false; }

            return bRtn;
        }




        /// <summary>
        /// Restores the last work log from 'LastWorkLog': value1 is the log time text, value2 the
        /// self level as an integer, and value3 to value5 the three log texts. If the self level
        /// fails to parse, reading stops there, and only the log time has been replaced.
        /// </summary>
        void LoadLastWorkLog()
        {
            try
            {
                string strSql = "select * from [Settings] where [key]='LastWorkLog'";
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            int iIndex = 1;

                            TaskMgr.Instance.LogTime = dataReader[iIndex++].ToString();
                            TaskMgr.Instance.SelfLevel = int.Parse(dataReader[iIndex++].ToString());
                            TaskMgr.Instance.Log1 = dataReader[iIndex++].ToString();
                            TaskMgr.Instance.Log2 = dataReader[iIndex++].ToString();
                            TaskMgr.Instance.Log3 = dataReader[iIndex++].ToString();
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Writes the work log fields in the order LoadLastWorkLog reads them, replacing any
        /// earlier 'LastWorkLog' row. Returns false on any error.
        /// </summary>
        public bool SaveLastWorkLog()
        {
            bool bRtn = false;

            try
            {
                string strSql = "insert into [Settings]([key], [value1], [value2], [value3], [value4], [value5]) values('LastWorkLog',?,?,?,?,?)";

                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;

                    SQLiteParameter paremeter = null;

                    paremeter = command.CreateParameter();
                    paremeter.Value = TaskMgr.Instance.LogTime;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = TaskMgr.Instance.SelfLevel;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = TaskMgr.Instance.Log1;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = TaskMgr.Instance.Log2;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = TaskMgr.Instance.Log3;
                    command.Parameters.Add(paremeter);

                    command.ExecuteNonQuery();
                }

                bRtn = true;
            }
            catch { bRtn = false; }

            return bRtn;
        }



        /// <summary>
        /// Stores or refreshes the B and L values for one cell key. Because Cell is the primary key
        /// with replace on conflict, writing the same key twice keeps only the latest values.
        /// Returns false on any error, including a null location, whose field access throws inside
        /// the try.
        /// </summary>
        public bool WriteCell(GPSLocation loc)
        {
            bool bRtn = false;
            try
            {
                string strSql = "insert into [CellInfo]([Cell], [B], [L]) values(?,?,?)";

                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                
                    SQLiteParameter paremeter = null;
                
                    paremeter = command.CreateParameter();
                    paremeter.Value = loc.Cell;
                    command.Parameters.Add(paremeter);
                
                    paremeter = command.CreateParameter();
                    paremeter.Value = loc.B;
                    command.Parameters.Add(paremeter);
                
                    paremeter = command.CreateParameter();
                    paremeter.Value = loc.L;
                    command.Parameters.Add(paremeter);  

                    command.ExecuteNonQuery();

                    bRtn = true;
                }
            }
            catch { bRtn = false; }

            return bRtn;
        }

        /// <summary>
        /// Looks up a stored position by cell key, binding the key as a parameter. Returns null
        /// when no row matches, when B or L doesn't parse as a double, or when the query fails.
        /// </summary>
        public GPSLocation ReadCell(string strCellKey)
        {
            GPSLocation loc = null;
            try
            {
                string strSql = "select * from [CellInfo] where [Cell]=?";
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;

                    SQLiteParameter paremeter = null;

                    paremeter = command.CreateParameter();
                    paremeter.Value = strCellKey;
                    command.Parameters.Add(paremeter);

                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            // Reading starts at 0 because CellInfo has no separate key column
                            // ahead of its data: column 0 is Cell, 1 is B and 2 is L.
                            int iIndex = 0;

                            loc = new GPSLocation();
                            loc.Cell = dataReader[iIndex++].ToString();
                            loc.B = double.Parse(dataReader[iIndex++].ToString());
                            loc.L = double.Parse(dataReader[iIndex++].ToString());
                        }
                    }
                }
            }
            catch { loc = null; }

            return loc;
        }

        #region Load & Save
        /// <summary>
        /// Loads the stored settings into the managers, but only when registration info is found.
        /// Without it nothing else is read, and IsRegistered stays false. Each sub-load catches its
        /// own errors, so a bad row in one doesn't stop the loads after it.
        /// </summary>
        public void Load()
        {
            try
            {
                if (LoadRegInfo())
                {
                    LoadGPS();

                    LoadReportSetup();
                    LoadReport();

                    LoadTaskSetup();
                    LoadTask();

                    LoadLastWorkLog();
                }
            }
            catch
            {
                // Any exception that escapes the steps above marks the application as
                // unregistered.
                m_regInfo = null;
            }
            
        }

        public void Save()
        {

        }
        #endregion

        #region Custome
        /// <summary>
        /// Inserts a customer, or replaces the whole row that has the same Id. Returns false on any
        /// error, including a null argument.
        /// </summary>
        public bool AddCustom(CustomInfo ci)
        {
            bool bRtn = false;

            try
            {
                string strSql = "insert or replace into [Custom]([Id], [Type], [RealName], [Telephone], " +
                                                                   "[Mobile],[CompanyName], [Job], [Address], [Birthday], [SpecialDay], " +
                                                                   "[SpecialInfo], [Memo], [UpdateTime],[isPrivate]) " +
                                                                   "values(?,?,?,?,?,?,?,?,?,?,?,?,?,?)";

                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;

                    // The fourteen Add calls must follow the insert's column list one for one. The
                    // customer readers below index columns 0 to 13 in this same order.
                    SQLiteParameter paremeter = null;

                    paremeter = command.CreateParameter();
                    paremeter.Value = ci.Id;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = ci.Type;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = ci.RealName;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = ci.Telephone;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = ci.Mobile;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = ci.CompanyName;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = ci.Job;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = ci.Address;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = ci.Birthday;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = ci.SpecialDay;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = ci.SpecialInfo;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = ci.Memo;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = ci.UpdateTime;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = ci.isPrivate;
                    command.Parameters.Add(paremeter);

                    command.ExecuteNonQuery();

                    bRtn = true;
                }
            }
            catch 
            {
                bRtn = false;
            }

            return bRtn;
        }

        /// <summary>
        /// Returns the largest UpdateTime among customers, as stored text. When there are no
        /// customers or the query fails, it returns a fixed default date string. Because the column
        /// is text, max compares strings, so it finds the latest time only when every value uses
        /// the same zero-padded format.
        /// </summary>
        public string GetCustomLastTime()
        {
            try
            {
                string strSql = "select max([UpdateTime]) from [Custom]";
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            // An aggregate over an empty table still returns one row whose value
                            // is NULL. This check turns that case into the default.
                            if (dataReader[0] != DBNull.Value)
                            {
                                return dataReader[0].ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }

            return "2011-1-1";
        }

        /// <summary>
        /// Returns the customer with the given Id, or null when no row matches or a field fails to
        /// parse. Since the Id is an int, the text formatted into the SQL contains only digits and
        /// an optional minus sign.
        /// </summary>
        public CustomInfo GetCustomID(int ID)
        {
            try
            {
                string strSql = "select * from [Custom] where [Id]=" + ID.ToString();
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            CustomInfo info = new CustomInfo();
                            int iIndex = 0;
                            // Id and Type go through int.Parse. A NULL in either column becomes an
                            // empty string, the parse throws, and the method returns null.
                            info.Id = int.Parse(dataReader[iIndex++].ToString());
                            info.Type = int.Parse(dataReader[iIndex++].ToString());
                            info.RealName = dataReader[iIndex++].ToString();
                            info.Telephone = dataReader[iIndex++].ToString();
                            info.Mobile = dataReader[iIndex++].ToString();
                            info.CompanyName = dataReader[iIndex++].ToString();
                            info.Job = dataReader[iIndex++].ToString();
                            info.Address = dataReader[iIndex++].ToString();
                            info.Birthday = dataReader[iIndex++].ToString();
                            info.SpecialDay = dataReader[iIndex++].ToString();
                            info.SpecialInfo = dataReader[iIndex++].ToString();
                            info.Memo = dataReader[iIndex++].ToString();
                            info.UpdateTime = dataReader[iIndex++].ToString();
                            info.isPrivate = dataReader[iIndex++].ToString();
                            return info;
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Returns the customer with the highest Id, or null when the table is empty. On an error
        /// it also shows the exception message to the user in a message box before returning null.
        /// </summary>
        public CustomInfo GetCustomID(string mobilemake)
        {
            try
            {
                string strSql = "select * from [Custom] order by Id desc  Limit 1";
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            CustomInfo info = new CustomInfo();
                            int iIndex = 0;
                            info.Id = int.Parse(dataReader[iIndex++].ToString());
                            info.Type = int.Parse(dataReader[iIndex++].ToString());
                            info.RealName = dataReader[iIndex++].ToString();
                            info.Telephone = dataReader[iIndex++].ToString();
                            info.Mobile = dataReader[iIndex++].ToString();
                            info.CompanyName = dataReader[iIndex++].ToString();
                            info.Job = dataReader[iIndex++].ToString();
                            info.Address = dataReader[iIndex++].ToString();
                            info.Birthday = dataReader[iIndex++].ToString();
                            info.SpecialDay = dataReader[iIndex++].ToString();
                            info.SpecialInfo = dataReader[iIndex++].ToString();
                            info.Memo = dataReader[iIndex++].ToString();
                            info.UpdateTime = dataReader[iIndex++].ToString();
                            info.isPrivate = dataReader[iIndex++].ToString();
                            return info;
                        }
                    }
                }
            }
            catch(Exception e) {
                MessageBox.Show(e.Message);
            }
            return null;
        }
        

        /// <summary>
        /// Looks up one customer by Id in the same way as GetCustomID(int). Returns null when no
        /// row matches, when a field fails to parse, or when the query fails.
        /// </summary>
        public CustomInfo GetCustom(int iId)
        {
            try
            {
                string strSql = "select * from [Custom] where [Id]=" + iId;
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            CustomInfo info = new CustomInfo();
                            int iIndex = 0;
                            info.Id = int.Parse(dataReader[iIndex++].ToString());
                            info.Type = int.Parse(dataReader[iIndex++].ToString());
                            info.RealName = dataReader[iIndex++].ToString();
                            info.Telephone = dataReader[iIndex++].ToString();
                            info.Mobile = dataReader[iIndex++].ToString();
                            info.CompanyName = dataReader[iIndex++].ToString();
                            info.Job = dataReader[iIndex++].ToString();
                            info.Address = dataReader[iIndex++].ToString();
                            info.Birthday = dataReader[iIndex++].ToString();
                            info.SpecialDay = dataReader[iIndex++].ToString();
                            info.SpecialInfo = dataReader[iIndex++].ToString();
                            info.Memo = dataReader[iIndex++].ToString();
                            info.UpdateTime = dataReader[iIndex++].ToString();
                            info.isPrivate = dataReader[iIndex++].ToString();
                            return info;
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Returns customers whose Type is 0 or above and who also satisfy strWhere. strWhere is
        /// appended as raw SQL after "and", so it must be a complete condition such as "[RealName]
        /// like '%a%'". If it isn't, the statement fails and the method returns an empty list.
        /// </summary>
        public List<CustomInfo> GetCustoms(string strWhere)
        {
            List<CustomInfo> list = new List<CustomInfo>();

            string strSql = "select * from [Custom] where [Type]>=0 and " + strWhere;

            try
            {
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            // Needs registration info to be loaded. Without it, copying the user
                            // name on the first row throws, and the method returns an empty list.
                            // A row that fails to parse likewise ends the loop, keeping the rows
                            // read before it.
                            CustomInfo info = new CustomInfo();
                            int iIndex = 0;
                            info.Id = int.Parse(dataReader[iIndex++].ToString());
                            info.Type = int.Parse(dataReader[iIndex++].ToString());
                            info.RealName = dataReader[iIndex++].ToString();
                            info.Telephone = dataReader[iIndex++].ToString();
                            info.Mobile = dataReader[iIndex++].ToString();
                            info.CompanyName = dataReader[iIndex++].ToString();
                            info.Job = dataReader[iIndex++].ToString();
                            info.Address = dataReader[iIndex++].ToString();
                            info.Birthday = dataReader[iIndex++].ToString();
                            info.SpecialDay = dataReader[iIndex++].ToString();
                            info.SpecialInfo = dataReader[iIndex++].ToString();
                            info.Memo = dataReader[iIndex++].ToString();
                            info.UpdateTime = dataReader[iIndex++].ToString();
                            info.isPrivate = dataReader[iIndex++].ToString();
                            // 设置UserName属性和CompanyId属性
                            info.Username = Database.Instance.RegInfo.UserName;
                            info.CompanyId = Database.Instance.RegInfo.CompanyId;

                            list.Add(info);
                        }
                    }
                }
            }
            catch (Exception) { }

            return list;
        }


        /// <summary>
        /// Chooses a customer filter by iType, then adds " and " followed by strWhere. Each
        /// returned record carries the registered user name and company id.
        /// </summary>
        public List<CustomInfo> GetCustoms(int iType, string strWhere)
        {
            List<CustomInfo> list = new List<CustomInfo>();

            string strSql;
            // 0 returns every customer with Type 0 or above. 1 returns customers with an
            // unfinished visit of Type 0, and 2 the same for visit Type 1. 3 returns customers
            // with Type 0 or above and no unfinished visit at all. 4 returns customers whose Type
            // is exactly -1. Any other value returns an empty list without querying.
            switch (iType)
            {
                case 0:
                    strSql = "select * from [Custom] where [Type]>=0";
                    break;
                case 1:
                    strSql = "select * from [Custom] where [Id] in " +
                                     "(select [CustomId] from [visit] where [IsOver]=0 and [Type]=0)";
                    break;
                case 2:
                    strSql = "select * from [Custom] where [Id] in " +
                                     "(select [CustomId] from [visit] where [IsOver]=0 and [Type]=1)";
                    break;
                case 3:
                    strSql = "select * from [Custom] where [Id] not in " +
                                    "(select [CustomId] from [visit] where [IsOver]=0 ) and " +
                                    "[Type]>=0";
                    break;
                case 4:
                    strSql = "select * from [Custom] where [Type]=-1";
                    break;
                default:
                    return list;
                    
            }

            try
            {
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    // strWhere must be a non-empty condition, because an empty one leaves a
                    // trailing "and" and the catch then returns an empty list. For example, iType
                    // 1 with "[Mobile]<>''" keeps customers that have an unfinished type-0 visit
                    // and a mobile number.
                    command.CommandText = strSql + " and " + strWhere;
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            CustomInfo info = new CustomInfo();
                            int iIndex = 0;
                            info.Id = int.Parse(dataReader[iIndex++].ToString());
                            info.Type = int.Parse(dataReader[iIndex++].ToString());
                            info.RealName = dataReader[iIndex++].ToString();
                            info.Telephone = dataReader[iIndex++].ToString();
                            info.Mobile = dataReader[iIndex++].ToString();
                            info.CompanyName = dataReader[iIndex++].ToString();
                            info.Job = dataReader[iIndex++].ToString();
                            info.Address = dataReader[iIndex++].ToString();
                            info.Birthday = dataReader[iIndex++].ToString();
                            info.SpecialDay = dataReader[iIndex++].ToString();
                            info.SpecialInfo = dataReader[iIndex++].ToString();
                            info.Memo = dataReader[iIndex++].ToString();
                            info.UpdateTime = dataReader[iIndex++].ToString();
                            info.isPrivate = dataReader[iIndex++].ToString();
                            // 设置UserName属性和CompanyId属性
                            info.Username = Database.Instance.RegInfo.UserName;
                            info.CompanyId = Database.Instance.RegInfo.CompanyId;

                            list.Add(info);
                        }
                    }
                }
            }
            catch {  }

            return list;
        }
        #endregion

        #region UrgentContact
        /// <summary>
        /// Inserts or replaces a reminder row by Id. Both times are rewritten in the "yyyy-MM-dd
        /// HH:mm:ss" format, and IsRead is always stored as 0. Returns false when either time can't
        /// be parsed by DateTime.Parse, or on any database error.
        /// </summary>
        public bool AddClock(ClockInfo ci)
        {
            bool bRtn = false;

            try
            {
                string strSql = "insert or replace into [Clock]([Id] , [CustomId] , [Time] , [Content]  , [IsRead],[UpdateTime]) values(?,?,?,?,?,?)";

                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;

                    SQLiteParameter paremeter = null;

                    paremeter = command.CreateParameter();
                    paremeter.Value = ci.Id;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    // The CustomId column receives ci.Username. GetClocks reads that column back
                    // into Username.
                    paremeter.Value = ci.Username;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    // Zero-padding every part, so that single-digit months, days and hours gain a
                    // leading 0, makes the stored text sort in time order. GetClocks' "order by
                    // [Time] desc" and GetClockLastTime's max depend on that.
                    paremeter.Value = DateTime.Parse(ci.Time).ToString("yyyy-MM-dd HH:mm:ss");
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = ci.Content;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    // A saved reminder always starts as unread, whatever flag the caller's object
                    // holds.
                    paremeter.Value = 0;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = DateTime.Parse(ci.UpdateTime).ToString("yyyy-MM-dd HH:mm:ss");
                    command.Parameters.Add(paremeter);
                   
                    command.ExecuteNonQuery();

                    bRtn = true;
                }
            }
            catch 
            {
                bRtn = false;
            }

            return bRtn;
        }

        /// <summary>
        /// Deletes the reminder with ci's Id. Returns true even when no row matched, and false only
        /// when the command throws, for example on a null argument.
        /// </summary>
        public bool DeleteClock(ClockInfo ci)
        {
            bool bRtn = false;
            try
            {
                string strSql = "delete from [Clock] where [Id]=?";

                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;

                    SQLiteParameter paremeter = null;

                    paremeter = command.CreateParameter();
                    paremeter.Value = ci.Id;
                    command.Parameters.Add(paremeter);

                    command.ExecuteNonQuery();

                    bRtn = true;
                }
            }
            catch(Exception) {
                bRtn = false; 
            }

            return bRtn;
        }

        /// <summary>
        /// Returns the latest reminder UpdateTime as text, or a fixed default date string when
        /// there are no reminders or the query fails. AddClock writes zero-padded times, so the
        /// text maximum is also the latest time.
        /// </summary>
        public string GetClockLastTime()
        {
            try
            {
                string strSql = "select max([UpdateTime]) from [Clock]";
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            if (dataReader[0] != DBNull.Value)
                            {
                                return dataReader[0].ToString();
                            }
                        }
                    }
                }
            }
            catch { }

            return "2010-1-1";
        }

        /// <summary>
        /// Returns reminders due no later than five minutes after dt, newest first. For example,
        /// with dt at 10:00 a reminder at 10:04 is kept and one at 10:06 is not. A Time value that
        /// DateTime.Parse rejects ends the scan through the catch, returning only the reminders
        /// gathered before it.
        /// </summary>
        public List<ClockInfo> GetClocks(DateTime dt)
        {
            List<ClockInfo> list = new List<ClockInfo>();

            string strSql = "select * from [Clock] order by [Time] desc";

            try
            {
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            ClockInfo info = new ClockInfo();
                            int iIndex = 0;
                            info.Id = int.Parse(dataReader[iIndex++].ToString());
                            // Only the first four columns are read: Id, the CustomId column into
                            // Username, Time and Content. IsRead and UpdateTime are not copied
                            // into the result.
                            info.Username  = dataReader[iIndex++].ToString();
                            info.Time = dataReader[iIndex++].ToString();
                            info.Content = dataReader[iIndex++].ToString();

                            // 找出时间在dt之前的项目 要求最好在五分钟以下
                            DateTime dtTemp = DateTime.Parse(info.Time);
                            if (dtTemp <= dt.AddMinutes(5.0)) {

                             list.Add(info);
                            }
                        }
                    }
                }
            }
            catch (Exception) {}

            return list;
        }

        /// <summary>
        /// Returns every reminder, newest first by stored Time text, with no time filter. An Id
        /// that fails to parse ends the list early through the catch.
        /// </summary>
        public List<ClockInfo> GetClocks()
        {
            List<ClockInfo> list = new List<ClockInfo>();

            string strSql = "select * from [Clock] order by [Time] desc";

            try
            {
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            ClockInfo info = new ClockInfo();
                            int iIndex = 0;
                            info.Id = int.Parse(dataReader[iIndex++].ToString());
                            info.Username = dataReader[iIndex++].ToString();
                            info.Time = dataReader[iIndex++].ToString();
                            info.Content = dataReader[iIndex++].ToString();
                            list.Add(info);
                        }
                    }
                }
            }
            catch (Exception) { }

            return list;
        }
        #endregion

        #region Visit
        /// <summary>
        /// Inserts or replaces a visit by Id. The two flags are stored as 1 or 0, which GetVisits
        /// and GetVisit turn back into bools by comparing with 1.
        /// </summary>
        public bool AddVisit(VisitInfo vi)
        {
            bool bRtn = false;

            try
            {
                string strSql = "insert or replace into [Visit]([Id], [CustomId], [Type], [Time], [Content], " +
                                                                    "[IsOver], [IsPosOk], [UpdateTime]) " +
                                                                    "values(?,?,?,?,?,?,?,?)";

                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;

                    SQLiteParameter paremeter = null;

                    paremeter = command.CreateParameter();
                    paremeter.Value = vi.Id;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = vi.CustomId;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = vi.Type;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = vi.Time;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = vi.Content;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = vi.IsOver ? 1 : 0;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = vi.IsPosOk ? 1 : 0;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = vi.UpdateTime;
                    command.Parameters.Add(paremeter);

                    command.ExecuteNonQuery();

                    bRtn = true;
                }
            }
            catch 
            { 
                bRtn = false;
            }

            return bRtn;
        }

        /// <summary>
        /// Returns the latest visit UpdateTime as stored text, or a fixed default date string when
        /// there are no visits or the query fails. As with the other last-time methods, max
        /// compares strings.
        /// </summary>
        public string GetVisitLastTime()
        {
            try
            {
                string strSql = "select max([UpdateTime]) from [Visit]";
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            if (dataReader[0] != DBNull.Value)
                            {
                                return dataReader[0].ToString();
                            }
                        }
                    }
                }
            }
            catch { }

            return "2010-1-1";
        }

        /// <summary>
        /// Returns unfinished visits (iResult 0) or finished ones (iResult 1) whose Time lies after
        /// strStart and at or before strEnd. Any other iResult returns an empty list. The
        /// comparison is between strings, so the bounds must be written in the same format as the
        /// stored Time values.
        /// </summary>
        public List<VisitInfo> GetVisits(string strStart, string strEnd, int iResult)
        {
            List<VisitInfo> list = new List<VisitInfo>();

            string strSql;
            switch (iResult)
            {
                case 0:
                    strSql = "select * from [Visit] where [IsOver]=0 and [Time]>? and [Time]<=?";
                    break;
                case 1:
                    strSql = "select * from [Visit] where [IsOver]=1 and [Time]>? and [Time]<=?";
                    break;
                default:
                    return list;
            }

            try
            {
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;

                    SQLiteParameter paremeter = null;

                    paremeter = command.CreateParameter();
                    // A null start becomes the empty string, which sorts below every non-empty
                    // Time and so removes the lower bound. A null end also becomes empty, and then
                    // no row matches, because no Time can be both above the start and at or below
                    // the empty string.
                    paremeter.Value = strStart ?? string.Empty;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = strEnd ?? string.Empty;
                    command.Parameters.Add(paremeter);

                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            VisitInfo info = new VisitInfo();
                            int iIndex = 0;

                            info.Id = int.Parse(dataReader[iIndex++].ToString());
                            info.CustomId = int.Parse(dataReader[iIndex++].ToString());
                            info.Type = int.Parse(dataReader[iIndex++].ToString());
                            info.Time = dataReader[iIndex++].ToString();
                            info.Content = dataReader[iIndex++].ToString();
                            // Flags come back as true only for a stored 1. A NULL or non-numeric
                            // value makes the parse throw, which ends the list early.
                            info.IsOver = int.Parse(dataReader[iIndex++].ToString()) == 1;
                            info.IsPosOk = int.Parse(dataReader[iIndex++].ToString()) == 1;
                            info.UpdateTime = dataReader[iIndex++].ToString();

                            list.Add(info);
                        }
                    }
                }
            }
            catch { }

            return list;
        }


        /// <summary>
        /// Returns an unfinished visit for the customer, or null when there is none or the row
        /// fails to parse. The query has no order by, so when several unfinished visits exist,
        /// SQLite decides which one comes first.
        /// </summary>
        public VisitInfo GetVisit(int iCustomId)
        {
            try
            {
                string strSql = "select * from [Visit] where [IsOver]=0 and [CustomId]=" + iCustomId;
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            VisitInfo info = new VisitInfo();
                            int iIndex = 0;

                            info.Id = int.Parse(dataReader[iIndex++].ToString());
                            info.CustomId = int.Parse(dataReader[iIndex++].ToString());
                            info.Type = int.Parse(dataReader[iIndex++].ToString());
                            info.Time = dataReader[iIndex++].ToString();
                            info.Content = dataReader[iIndex++].ToString();
                            info.IsOver = int.Parse(dataReader[iIndex++].ToString()) == 1;
                            info.IsPosOk = int.Parse(dataReader[iIndex++].ToString()) == 1;
                            info.UpdateTime = dataReader[iIndex++].ToString();

                            return info;
                        }
                    }
                }
            }
            catch { }

            return null;
        }
        #endregion


        #region Piccate
        /// <summary>
        /// Returns every picture category in table order, and an empty list for an empty table.
        /// Unlike the other list readers, it returns null rather than a partial list when the query
        /// or a row's ID parse fails.
        /// </summary>
        public List<PicType> GetPicTypes()
        {
            List<PicType> list = new List<PicType>();
            try
            {

                string strSql = "select * from [PicType] ";
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            PicType info = new PicType();
                            int iIndex = 0;
                            info.ID = int.Parse(dataReader[iIndex++].ToString());
                            info.PicName = dataReader[iIndex++].ToString();
                            info.PicState = dataReader[iIndex++].ToString();
                            info.Statue = dataReader[iIndex++].ToString();
                            list.Add(info);
                        }
                        return list;
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Inserts a picture category, or replaces the row with the same ID. Returns false on any
        /// error, including a null model.
        /// </summary>
        public bool AddType(PicType model)
        {
            bool bRtn = false;
            try
            {
                // [ID] names the same column as Id in the create statement, because SQLite matches
                // column names without regard to case.
                string strSql = "insert or replace into [PicType]([ID], [PicName], [PicState], [Statue]) values(?,?,?,?)";
                using (SQLiteCommand command = m_conn.CreateCommand())
                {
                    command.CommandText = strSql;

                    SQLiteParameter paremeter = null;
                    paremeter = command.CreateParameter();
                    paremeter.Value = model.ID;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = model.PicName;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = model.PicState;
                    command.Parameters.Add(paremeter);

                    paremeter = command.CreateParameter();
                    paremeter.Value = model.Statue;
                    command.Parameters.Add(paremeter);
                    command.ExecuteNonQuery();

                    bRtn = true;
                }
            }
            catch (Exception)
            {
                bRtn = false;
            }

            return bRtn;
        }
        #endregion

    }
}

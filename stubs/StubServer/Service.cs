// Stand-in for the company's server: the web service methods, with the names and parameters of the client's GPSCheck.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using GPSTracer.WebService;

namespace StubServer
{
    // The data file server.xml (tasks, log replies, photo types), edited by a tester.
    [XmlRoot("ServerData", Namespace = Service.Ns)]
    public class ServerData
    {
        public List<TaskInfo> Tasks = new List<TaskInfo>();
        public List<PicType> PicTypes = new List<PicType>();
    }

    // Each public method is one SOAP method; the caller holds the Store lock.
    public class Service
    {
        public const string Ns = "http://tempuri.org/";
        const string Fmt = "yyyy-MM-dd HH:mm:ss";
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly XmlSerializer DataSerializer = new XmlSerializer(typeof(ServerData));

        readonly Store store;
        readonly string dataFile;
        readonly string photoDir;

        public Service(Store store, string dataDir, string photoDir)
        {
            this.store = store;
            this.dataFile = Path.Combine(dataDir, "server.xml");
            this.photoDir = photoDir;
        }

        public bool Register(RegInfo regInfo, out string msg)
        {
            msg = "";
            if (FindReg(regInfo.UserName) != null)
            {
                msg = "该手机号已注册！";
                return false;
            }
            store.Registrations.Add(regInfo);
            return true;
        }

        public bool Modify(RegInfo regInfo, out string msg)
        {
            msg = "";
            RegInfo reg = FindReg(regInfo.UserName);
            if (reg == null)
            {
                msg = "用户不存在！";
                return false;
            }
            reg.Password = regInfo.Password;
            reg.RealName = regInfo.RealName;
            return true;
        }

        public CustomInfo[] GetCustoms(string userName, string lastTime)
        {
            DateTime last = ParseTime(lastTime);
            return store.Customs.Where(c => c.Username == userName && ParseTime(c.UpdateTime) > last)
                .OrderBy(c => c.UpdateTime, StringComparer.Ordinal).ToArray();
        }

        public bool NewCustom(string userName, CustomInfo custom, CustomPositionInfo position, out string msg)
        {
            msg = "";
            if (string.IsNullOrEmpty(custom.RealName))
            {
                msg = "客户姓名不能为空！";
                return false;
            }
            RegInfo reg = FindReg(userName);
            custom.Id = ++store.LastCustomId;
            custom.Username = userName;
            if (reg != null)
                custom.CompanyId = reg.CompanyId;
            KeepDates(custom);
            custom.UpdateTime = Stamp();
            store.Customs.Add(custom);
            SetCustomPosition(custom.Id, position);
            return true;
        }

        public bool ModifyCustom(string userName, CustomInfo custom, CustomPositionInfo position, out string msg)
        {
            msg = "";
            CustomInfo old = store.Customs.FirstOrDefault(c => c.Id == custom.Id && c.Username == userName);
            if (old == null)
            {
                msg = "客户不存在！";
                return false;
            }
            custom.Username = old.Username;
            custom.CompanyId = old.CompanyId;
            KeepDates(custom);
            custom.UpdateTime = Stamp();
            store.Customs[store.Customs.IndexOf(old)] = custom;
            SetCustomPosition(custom.Id, position);
            return true;
        }

        public bool ModifyCustomPosition(string userName, CustomPositionInfo position)
        {
            CustomInfo custom = FindCustom(position.Id);
            if (custom == null)
                return false;
            SetCustomPosition(custom.Id, position);
            custom.UpdateTime = Stamp();
            return true;
        }

        // Work confirmation for a new customer: the customer plus a done visit.
        public bool NewCustomVisitType(string userName, CustomInfo custom, CustomPositionInfo position, int visitType, out string msg)
        {
            if (!NewCustom(userName, custom, position, out msg))
                return false;
            VisitInfo visit = new VisitInfo();
            visit.CustomId = custom.Id;
            visit.Type = visitType;
            visit.Time = Now();
            visit.Content = custom.Memo;
            visit.IsOver = true;
            visit.IsPosOk = position != null;
            AddVisit(visit);
            if (position != null)
                SetVisitPosition(visit.Id, position.Cell, ToDouble(position.B), ToDouble(position.L));
            return true;
        }

        public VisitInfo[] GetVisits(string userName, string lastTime)
        {
            DateTime last = ParseTime(lastTime);
            return store.Visits.Where(v => FindCustom(v.CustomId)?.Username == userName && ParseTime(v.UpdateTime) > last)
                .OrderBy(v => v.UpdateTime, StringComparer.Ordinal).ToArray();
        }

        // A planned visit.
        public bool NewVisit(string userName, VisitInfo visit, out string msg)
        {
            msg = "";
            if (FindCustom(visit.CustomId) == null)
            {
                msg = "客户不存在！";
                return false;
            }
            visit.Time = Normalise(visit.Time);
            visit.IsOver = false;
            visit.IsPosOk = false;
            AddVisit(visit);
            return true;
        }

        // A done visit (work confirmation for an existing customer); userName comes empty.
        public bool NewVisit1(string userName, VisitInfo visit, VisitPosition position, out string msg)
        {
            msg = "";
            if (FindCustom(visit.CustomId) == null)
            {
                msg = "客户不存在！";
                return false;
            }
            if (string.IsNullOrEmpty(visit.Time))
                visit.Time = Now();
            visit.IsOver = true;
            visit.IsPosOk = position != null;
            AddVisit(visit);
            if (position != null)
                SetVisitPosition(visit.Id, position.Cell, position.B, position.L);
            return true;
        }

        public bool VisitOver(string userName, VisitResult result)
        {
            VisitInfo visit = FindVisit(result.VisitId);
            if (visit == null)
                return false;
            visit.IsOver = true;
            visit.UpdateTime = Stamp();
            store.VisitResults.Add(new VisitResultRecord { VisitId = visit.Id, Content = result.Content, Result = result.Result, Time = Now() });
            return true;
        }

        public bool VisitPos(string userName, VisitPosition position)
        {
            VisitInfo visit = FindVisit(position.VisitId);
            if (visit == null)
                return false;
            visit.IsPosOk = true;
            visit.UpdateTime = Stamp();
            SetVisitPosition(visit.Id, position.Cell, position.B, position.L);
            return true;
        }

        public bool NewClock(ClockInfo clock, out string msg)
        {
            msg = "";
            clock.Id = ++store.LastClockId;
            clock.Time = Normalise(clock.Time);
            clock.UpdateTime = Stamp();
            store.Clocks.Add(clock);
            return true;
        }

        public bool DeleteClock(ClockInfo clock, out string msg)
        {
            msg = "";
            if (store.Clocks.RemoveAll(c => c.Id == clock.Id) == 0)
            {
                msg = "提醒不存在！";
                return false;
            }
            return true;
        }

        public ClockInfo[] GetClocks(string userName, string lastTime)
        {
            DateTime last = ParseTime(lastTime);
            return store.Clocks.Where(c => c.Username == userName && ParseTime(c.UpdateTime) > last)
                .OrderBy(c => c.UpdateTime, StringComparer.Ordinal).ToArray();
        }

        // Notices (IsTask) newer than maxTaskId and log replies newer than maxLogId, from server.xml.
        public TaskInfo[] GetTaskLog(string userName, int maxTaskId, int maxLogId)
        {
            return LoadData().Tasks
                .Where(t => (string.IsNullOrEmpty(t.UserName) || t.UserName == userName) && t.Id > (t.IsTask ? maxTaskId : maxLogId))
                .OrderBy(t => t.Id).ToArray();
        }

        public bool WorkInfo(string userName, string log1, string log2, string log3, int selfLevel)
        {
            if (string.IsNullOrEmpty(log1))
                return false;
            store.WorkLogs.Add(new WorkLogRecord { UserName = userName, Log1 = log1, Log2 = log2, Log3 = log3, SelfLevel = selfLevel, Time = Now() });
            return true;
        }

        public void Report(string userName, GPSLocation location)
        {
            store.Reports.Add(new ReportRecord { UserName = userName, Time = Now(), Cell = location.Cell, B = location.B, L = location.L });
        }

        public PicType[] GetPicTypes(string companyId, string picState)
        {
            return LoadData().PicTypes.Where(p => string.IsNullOrEmpty(picState) || p.PicState == picState).ToArray();
        }

        public bool UploadPic(string userName, int customId, int picTypeId, string fileName, byte[] picture, out string msg)
        {
            PicType type = LoadData().PicTypes.FirstOrDefault(p => p.ID == picTypeId);
            msg = FindCustom(customId) == null ? "客户不存在！"
                : type == null ? "照片类型不存在！"
                : picture == null || picture.Length == 0 ? "照片不能为空！" : "";
            if (msg != "")
                return false;
            // The phone sends a Windows path; keep only the name.
            string name = (fileName ?? "").Substring((fileName ?? "").LastIndexOfAny(new[] { '/', '\\' }) + 1);
            string file = Path.Combine(photoDir, customId + "_" + picTypeId + "_" + (store.Photos.Count + 1) + "_" + name);
            Directory.CreateDirectory(photoDir);
            File.WriteAllBytes(file, picture);
            store.Photos.Add(new PhotoRecord { CustomId = customId, PicTypeId = picTypeId, PicName = type.PicName, File = file, UserName = userName, Time = Now() });
            return true;
        }

        RegInfo FindReg(string userName)
        {
            return store.Registrations.FirstOrDefault(r => r.UserName == userName);
        }

        CustomInfo FindCustom(int id)
        {
            return store.Customs.FirstOrDefault(c => c.Id == id);
        }

        VisitInfo FindVisit(int id)
        {
            return store.Visits.FirstOrDefault(v => v.Id == id);
        }

        void AddVisit(VisitInfo visit)
        {
            visit.Id = ++store.LastVisitId;
            visit.UpdateTime = Stamp();
            store.Visits.Add(visit);
        }

        // Birthday and special day are kept as dates: a missing one (work confirmation sends
        // none) becomes the zero date of a date column, 1900-01-01.
        static void KeepDates(CustomInfo custom)
        {
            if (string.IsNullOrEmpty(custom.Birthday))
                custom.Birthday = "1900-01-01";
            if (string.IsNullOrEmpty(custom.SpecialDay))
                custom.SpecialDay = "1900-01-01";
        }

        // The latest position of a customer replaces the one before.
        void SetCustomPosition(int customId, CustomPositionInfo position)
        {
            if (position == null)
                return;
            store.CustomPositions.RemoveAll(p => p.CustomId == customId);
            store.CustomPositions.Add(new CustomPositionRecord { CustomId = customId, Cell = position.Cell, B = position.B, L = position.L, Time = Now() });
        }

        void SetVisitPosition(int visitId, string cell, double b, double l)
        {
            store.VisitPositions.RemoveAll(p => p.VisitId == visitId);
            store.VisitPositions.Add(new VisitPositionRecord { VisitId = visitId, Cell = cell, B = b, L = l, Time = Now() });
        }

        ServerData LoadData()
        {
            using (FileStream fs = File.OpenRead(dataFile))
                return (ServerData)DataSerializer.Deserialize(fs);
        }

        // UpdateTime stamp: now, but always at least one second after the last one.
        string Stamp()
        {
            DateTime now = DateTime.Now;
            now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
            DateTime last = ParseTime(store.LastStamp);
            if (now <= last)
                now = last.AddSeconds(1);
            store.LastStamp = now.ToString(Fmt, Inv);
            return store.LastStamp;
        }

        static string Now()
        {
            return DateTime.Now.ToString(Fmt, Inv);
        }

        static string Normalise(string time)
        {
            return string.IsNullOrEmpty(time) ? Now() : DateTime.Parse(time, Inv).ToString(Fmt, Inv);
        }

        static DateTime ParseTime(string time)
        {
            return string.IsNullOrEmpty(time) ? DateTime.MinValue : DateTime.Parse(time, Inv);
        }

        static double ToDouble(string s)
        {
            double d;
            return double.TryParse(s, NumberStyles.Float, Inv, out d) ? d : 0;
        }
    }
}

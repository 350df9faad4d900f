// Stand-in for the company's server: everything the stub keeps, saved as XML after each change.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using GPSTracer.WebService;

namespace StubServer
{
    // What the server keeps. Lock on the Store instance to read or change it.
    [XmlRoot(Namespace = Service.Ns)]
    public class Store
    {
        public List<RegInfo> Registrations = new List<RegInfo>();
        public List<CustomInfo> Customs = new List<CustomInfo>();
        public List<VisitInfo> Visits = new List<VisitInfo>();
        public List<ClockInfo> Clocks = new List<ClockInfo>();
        public List<CustomPositionRecord> CustomPositions = new List<CustomPositionRecord>();
        public List<VisitPositionRecord> VisitPositions = new List<VisitPositionRecord>();
        public List<VisitResultRecord> VisitResults = new List<VisitResultRecord>();
        public List<WorkLogRecord> WorkLogs = new List<WorkLogRecord>();
        public List<ReportRecord> Reports = new List<ReportRecord>();
        public List<PhotoRecord> Photos = new List<PhotoRecord>();

        // Last id given out, one counter per kind.
        public int LastCustomId;
        public int LastVisitId;
        public int LastClockId;

        // Last UpdateTime stamped, "yyyy-MM-dd HH:mm:ss".
        public string LastStamp = "";
    }

    // Latest position of a customer.
    public class CustomPositionRecord
    {
        public int CustomId;
        public string Cell;
        public string B;
        public string L;
        public string Time;
    }

    // Position where a visit took place.
    public class VisitPositionRecord
    {
        public int VisitId;
        public string Cell;
        public double B;
        public double L;
        public string Time;
    }

    // Outcome of a visit: 1 done, 2 postponed, 3 cancelled.
    public class VisitResultRecord
    {
        public int VisitId;
        public string Content;
        public int Result;
        public string Time;
    }

    // A work log sent by WorkInfo.
    public class WorkLogRecord
    {
        public string UserName;
        public string Log1;
        public string Log2;
        public string Log3;
        public int SelfLevel;
        public string Time;
    }

    // A position report sent by Report.
    public class ReportRecord
    {
        public string UserName;
        public string Time;
        public string Cell;
        public double B;
        public double L;
    }

    // A customer photo saved by UploadPic.
    public class PhotoRecord
    {
        public int CustomId;
        public int PicTypeId;
        public string PicName;
        public string File;
        public string UserName;
        public string Time;
    }
}

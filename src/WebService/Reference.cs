/*
 * Declares the data types exchanged with a SOAP web service, shaped for XmlSerializer. Each class
 * pairs every public read-write property with a private backing field and does no checking, so
 * values pass through exactly as set. The XmlType attribute places all types in one XML namespace.
 * Element names follow property names, and enum text follows member names, so renaming either
 * changes what is sent. Unset fields keep their defaults: 0, false, null or DateTime.MinValue.
 */
namespace GPSTracer.WebService {
  using System;
  using System.Web.Services;
  using System.Diagnostics;
  using System.Web.Services.Protocols;
  using System.Xml.Serialization;
  using System.ComponentModel;
  
  /// <summary>
  /// DebuggerStepThrough, on each class here, makes the debugger step over these accessors.
  /// DesignerCategory "code" keeps design tools from opening the class as a component.
  /// </summary>
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  public class TaskInfo {
    
    private int idField;
    private int companyIdField;
    private string userNameField;
    private string creatorField;
    /// <summary>
    /// The only DateTime field among these types, so XmlSerializer writes it as xs:dateTime. Every
    /// other time value here is a plain string in whatever format the caller supplies.
    /// </summary>
    private System.DateTime createTimeField;
    private string titleField;
    private string contentField;
    private bool isTaskField;
    public int Id {
      get {
        return this.idField;
      }
      set {
        this.idField = value;
      }
    }
    public int CompanyId {
      get {
        return this.companyIdField;
      }
      set {
        this.companyIdField = value;
      }
    }
    public string UserName {
      get {
        return this.userNameField;
      }
      set {
        this.userNameField = value;
      }
    }
    public string Creator {
      get {
        return this.creatorField;
      }
      set {
        this.creatorField = value;
      }
    }
    public System.DateTime CreateTime {
      get {
        return this.createTimeField;
      }
      set {
        this.createTimeField = value;
      }
    }
    public string Title {
      get {
        return this.titleField;
      }
      set {
        this.titleField = value;
      }
    }
    public string Content {
      get {
        return this.contentField;
      }
      set {
        this.contentField = value;
      }
    }
    public bool IsTask {
      get {
        return this.isTaskField;
      }
      set {
        this.isTaskField = value;
      }
    }
  }
  
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  public class GPSLocation {
    
    private string timeField;
    private string userNameField;
    private string cellField;
    /// <summary>
    /// B and L are doubles here and in VisitPosition, but strings in CustomPositionInfo. An unset
    /// value is 0.0 and is sent as 0.
    /// </summary>
    private double bField;
    private double lField;
    private string ipField;
    public string Time {
      get {
        return this.timeField;
      }
      set {
        this.timeField = value;
      }
    }
    /// <summary>
    /// Spelled UserName here and in TaskInfo and RegInfo, but Username in CustomInfo and ClockInfo.
    /// The XML element name follows each spelling.
    /// </summary>
    public string UserName {
      get {
        return this.userNameField;
      }
      set {
        this.userNameField = value;
      }
    }
    public string Cell {
      get {
        return this.cellField;
      }
      set {
        this.cellField = value;
      }
    }
    public double B {
      get {
        return this.bField;
      }
      set {
        this.bField = value;
      }
    }
    public double L {
      get {
        return this.lField;
      }
      set {
        this.lField = value;
      }
    }
    public string IP {
      get {
        return this.ipField;
      }
      set {
        this.ipField = value;
      }
    }
  }
  
  /// <summary>
  /// Registration of a phone with the company: company number, real name, mobile number as user name, password.
  /// </summary>
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  public class RegInfo {
    
    private int companyIdField;
    private string realNameField;
    private string userNameField;
    private string passwordField;
    /// <summary>
    /// A plain int with no check; an unset CompanyId is sent as 0.
    /// </summary>
    public int CompanyId {
      get {
        return this.companyIdField;
      }
      set {
        this.companyIdField = value;
      }
    }
    public string RealName {
      get {
        return this.realNameField;
      }
      set {
        this.realNameField = value;
      }
    }
    public string UserName {
      get {
        return this.userNameField;
      }
      set {
        this.userNameField = value;
      }
    }
    public string Password {
      get {
        return this.passwordField;
      }
      set {
        this.passwordField = value;
      }
    }
  }
  
  /// <summary>
  /// Customer record. Type 0 to 2 is the star rating; -1 and -2 mark a customer still to be completed.
  /// </summary>
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  public class CustomInfo {
    
    private int idField;
    /// <summary>
    /// An int with no range check. An unset Type is 0, which the summary counts as a star rating
    /// rather than an incomplete record.
    /// </summary>
    private int typeField;
    private string realNameField;
    private string telephoneField;
    private string mobileField;
    private string companyNameField;
    private string jobField;
    private string addressField;
    /// <summary>
    /// Birthday, SpecialDay and UpdateTime are strings, so any text is accepted and nothing here
    /// parses them.
    /// </summary>
    private string birthdayField;
    private string specialDayField;
    private string specialInfoField;
    private string memoField;
    private string updateTimeField;
    private string isPrivateField;
    private string usernameField;
    private int companyIdField;
    public int Id {
      get {
        return this.idField;
      }
      set {
        this.idField = value;
      }
    }
    public int Type {
      get {
        return this.typeField;
      }
      set {
        this.typeField = value;
      }
    }
    public string RealName {
      get {
        return this.realNameField;
      }
      set {
        this.realNameField = value;
      }
    }
    public string Telephone {
      get {
        return this.telephoneField;
      }
      set {
        this.telephoneField = value;
      }
    }
    public string Mobile {
      get {
        return this.mobileField;
      }
      set {
        this.mobileField = value;
      }
    }
    public string CompanyName {
      get {
        return this.companyNameField;
      }
      set {
        this.companyNameField = value;
      }
    }
    public string Job {
      get {
        return this.jobField;
      }
      set {
        this.jobField = value;
      }
    }
    public string Address {
      get {
        return this.addressField;
      }
      set {
        this.addressField = value;
      }
    }
    public string Birthday {
      get {
        return this.birthdayField;
      }
      set {
        this.birthdayField = value;
      }
    }
    public string SpecialDay {
      get {
        return this.specialDayField;
      }
      set {
        this.specialDayField = value;
      }
    }
    public string SpecialInfo {
      get {
        return this.specialInfoField;
      }
      set {
        this.specialInfoField = value;
      }
    }
    public string Memo {
      get {
        return this.memoField;
      }
      set {
        this.memoField = value;
      }
    }
    public string UpdateTime {
      get {
        return this.updateTimeField;
      }
      set {
        this.updateTimeField = value;
      }
    }
    /// <summary>
    /// The lowercase name becomes the element name in the XML. It is a string, not a bool, so it
    /// holds whatever text the service uses.
    /// </summary>
    public string isPrivate {
      get {
        return this.isPrivateField;
      }
      set {
        this.isPrivateField = value;
      }
    }
    public string Username {
      get {
        return this.usernameField;
      }
      set {
        this.usernameField = value;
      }
    }
    public int CompanyId {
      get {
        return this.companyIdField;
      }
      set {
        this.companyIdField = value;
      }
    }
  }
  
  /// <summary>
  /// Planned or done visit of a customer. Type 0 is a phone visit, 1 a visit in person.
  /// </summary>
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  public class VisitInfo {
    
    private int idField;
    private int customIdField;
    /// <summary>
    /// An int with no check. An unset Type is 0, which is the phone visit in the summary's terms.
    /// </summary>
    private int typeField;
    private string timeField;
    private string contentField;
    /// <summary>
    /// IsOver and IsPosOk both default to false when not set.
    /// </summary>
    private bool isOverField;
    private bool isPosOkField;
    private string updateTimeField;
    public int Id {
      get {
        return this.idField;
      }
      set {
        this.idField = value;
      }
    }
    public int CustomId {
      get {
        return this.customIdField;
      }
      set {
        this.customIdField = value;
      }
    }
    public int Type {
      get {
        return this.typeField;
      }
      set {
        this.typeField = value;
      }
    }
    public string Time {
      get {
        return this.timeField;
      }
      set {
        this.timeField = value;
      }
    }
    public string Content {
      get {
        return this.contentField;
      }
      set {
        this.contentField = value;
      }
    }
    public bool IsOver {
      get {
        return this.isOverField;
      }
      set {
        this.isOverField = value;
      }
    }
    public bool IsPosOk {
      get {
        return this.isPosOkField;
      }
      set {
        this.isPosOkField = value;
      }
    }
    public string UpdateTime {
      get {
        return this.updateTimeField;
      }
      set {
        this.updateTimeField = value;
      }
    }
  }
  
  /// <summary>
  /// Reminder. Time is "yyyy-MM-dd HH:mm:ss".
  /// </summary>
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  public class ClockInfo {
    
    private int idField;
    private string usernameField;
    private string timeField;
    private string contentField;
    private string updateTimeField;
    public int Id {
      get {
        return this.idField;
      }
      set {
        this.idField = value;
      }
    }
    public string Username {
      get {
        return this.usernameField;
      }
      set {
        this.usernameField = value;
      }
    }
    /// <summary>
    /// Stored as given; nothing here checks it against the summary's format.
    /// </summary>
    public string Time {
      get {
        return this.timeField;
      }
      set {
        this.timeField = value;
      }
    }
    public string Content {
      get {
        return this.contentField;
      }
      set {
        this.contentField = value;
      }
    }
    public string UpdateTime {
      get {
        return this.updateTimeField;
      }
      set {
        this.updateTimeField = value;
      }
    }
  }
  
  /// <summary>
  /// Photo type offered by the company for customer photos.
  /// </summary>
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  public class PicType {
    
    private int iDField;
    private string picNameField;
    private string picStateField;
    /// <summary>
    /// PicState and Statue are separate strings, and nothing here relates one to the other.
    /// </summary>
    private string statueField;
    /// <summary>
    /// Spelled ID, not Id as in the other types, so its XML element name differs too.
    /// </summary>
    public int ID {
      get {
        return this.iDField;
      }
      set {
        this.iDField = value;
      }
    }
    public string PicName {
      get {
        return this.picNameField;
      }
      set {
        this.picNameField = value;
      }
    }
    public string PicState {
      get {
        return this.picStateField;
      }
      set {
        this.picStateField = value;
      }
    }
    public string Statue {
      get {
        return this.statueField;
      }
      set {
        this.statueField = value;
      }
    }
  }
  
  /// <summary>
  /// Position of a customer: a cell text with B and L as "0", or an empty cell with the GPS fix.
  /// </summary>
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  public class CustomPositionInfo {
    
    private int idField;
    private string cellField;
    /// <summary>
    /// Strings here, unlike the double B and L in GPSLocation and VisitPosition. That is why "0" is
    /// text in this type.
    /// </summary>
    private string bField;
    private string lField;
    public int Id {
      get {
        return this.idField;
      }
      set {
        this.idField = value;
      }
    }
    public string Cell {
      get {
        return this.cellField;
      }
      set {
        this.cellField = value;
      }
    }
    public string B {
      get {
        return this.bField;
      }
      set {
        this.bField = value;
      }
    }
    public string L {
      get {
        return this.lField;
      }
      set {
        this.lField = value;
      }
    }
  }
  
  /// <summary>
  /// Position where a visit took place, in the same form as GPSLocation.
  /// </summary>
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  public class VisitPosition {
    
    private int visitIdField;
    private string cellField;
    private double bField;
    private double lField;
    public int VisitId {
      get {
        return this.visitIdField;
      }
      set {
        this.visitIdField = value;
      }
    }
    public string Cell {
      get {
        return this.cellField;
      }
      set {
        this.cellField = value;
      }
    }
    public double B {
      get {
        return this.bField;
      }
      set {
        this.bField = value;
      }
    }
    public double L {
      get {
        return this.lField;
      }
      set {
        this.lField = value;
      }
    }
  }
  
  /// <summary>
  /// Outcome of a visit; Result is one of VISIT_STATUS.
  /// </summary>
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  public class VisitResult {
    
    private int visitIdField;
    private string contentField;
    /// <summary>
    /// A plain int. Store (int)VISIT_STATUS.DELAY, which is 2, for a postponed visit. An unset
    /// Result is 0, which matches none of the three members.
    /// </summary>
    private int resultField;
    public int VisitId {
      get {
        return this.visitIdField;
      }
      set {
        this.visitIdField = value;
      }
    }
    public string Content {
      get {
        return this.contentField;
      }
      set {
        this.contentField = value;
      }
    }
    public int Result {
      get {
        return this.resultField;
      }
      set {
        this.resultField = value;
      }
    }
  }
  
  /// <summary>
  /// Outcome passed to VisitOver: done, postponed or cancelled.
  /// </summary>
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
  public enum VISIT_STATUS {
    /// <summary>
    /// Values start at 1. XmlSerializer writes an enum by member name, so COMPLETION is sent as the
    /// text COMPLETION, not as 1.
    /// </summary>
    COMPLETION = 1,
    DELAY = 2,
    CANCEL = 3
  }
}

namespace GPSTracer.WebService {
  using System;
  using System.Web.Services;
  using System.Diagnostics;
  using System.Web.Services.Protocols;
  using System.Xml.Serialization;
  using System.ComponentModel;
  
  /// <summary>
  /// Data record for a task or message exchanged with the server. The XML namespace must match the
  /// service's namespace, or the fields will not map when the SOAP message is serialized.
  /// </summary>
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  public class TaskInfo {
    
    private int idField;
    private int companyIdField;
    private string userNameField;
    private string creatorField;
    private System.DateTime createTimeField;
    private string titleField;
    private string contentField;
    private bool isTaskField;
    /// <summary>
    /// Each property simply wraps its backing field, so the XML serializer reads and writes the
    /// element of the same name.
    /// </summary>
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
    /// <summary>
    /// DateTime is a value type, so a missing element leaves DateTime.MinValue rather than null.
    /// </summary>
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
  
  /// <summary>
  /// Location record sent to the server. The XML namespace must match the service's namespace, or
  /// the fields will not map.
  /// </summary>
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  public class GPSLocation {
    
    /// <summary>
    /// Time is carried as a string, so its format is whatever the sender produces, and no parsing
    /// happens here.
    /// </summary>
    private string timeField;
    private string userNameField;
    private string cellField;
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
    /// <summary>
    /// B and L are plain doubles, and their meaning and units are set by the code that fills them.
    /// An unset value serializes as 0.
    /// </summary>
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
}

namespace GPSTracer.WebService {
  using System;
  using System.Web.Services;
  using System.Diagnostics;
  using System.Web.Services.Protocols;
  using System.Xml.Serialization;
  using System.ComponentModel;
  
  /// <summary>
  /// SOAP client of the company's web service (document/literal, namespace http://tempuri.org/).
  /// The address is the setting GPSTracer_WebService_GPSCheck in the program's config file.
  /// </summary>
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Web.Services.WebServiceBindingAttribute(Name="GPSCheckSoap", Namespace="http://tempuri.org/")]
  public class GPSCheck : System.Web.Services.Protocols.SoapHttpClientProtocol {
    
    /// <summary>
    /// Every call is synchronous: the calling thread, the UI thread in the forms, waits until the
    /// response arrives or the request fails.
    /// </summary>
    public GPSCheck() {
      // The address can change without rebuilding; a missing key leaves Url null.
      this.Url = System.Configuration.ConfigurationManager.AppSettings["GPSTracer_WebService_GPSCheck"];
    }
    
    /// <summary>
    /// Wrapped literal style: the response element carries the return value first and then the out
    /// parameters, so results[0] holds the bool and results[1] the message. Every method here reads
    /// them in that order.
    /// </summary>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/Register", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public bool Register(RegInfo regInfo, out string msg) {
      // Invoke looks up this method by the name given and maps the array by position onto its
      // parameters, so a rename or reorder must change both.
      object[] results = this.Invoke("Register", new object[] {
            regInfo});
      // The casts throw InvalidCastException if the reply holds other types.
      msg = ((string)(results[1]));
      return ((bool)(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/Modify", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public bool Modify(RegInfo regInfo, out string msg) {
      object[] results = this.Invoke("Modify", new object[] {
            regInfo});
      msg = ((string)(results[1]));
      return ((bool)(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetCustoms", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public CustomInfo[] GetCustoms(string userName, string lastTime) {
      // userName and lastTime go out as text, unchanged; the array comes back as results[0] with
      // no out message.
      object[] results = this.Invoke("GetCustoms", new object[] {
            userName,
            lastTime});
      return ((CustomInfo[])(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/NewCustom", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public bool NewCustom(string userName, CustomInfo custom, CustomPositionInfo position, out string msg) {
      // custom and position are sent together in one request.
      object[] results = this.Invoke("NewCustom", new object[] {
            userName,
            custom,
            position});
      msg = ((string)(results[1]));
      return ((bool)(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ModifyCustom", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public bool ModifyCustom(string userName, CustomInfo custom, CustomPositionInfo position, out string msg) {
      // Same argument order as NewCustom; only the SOAP action differs.
      object[] results = this.Invoke("ModifyCustom", new object[] {
            userName,
            custom,
            position});
      msg = ((string)(results[1]));
      return ((bool)(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ModifyCustomPosition", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public bool ModifyCustomPosition(string userName, CustomPositionInfo position) {
      // This call has no out message; callers learn only whether it succeeded.
      object[] results = this.Invoke("ModifyCustomPosition", new object[] {
            userName,
            position});
      return ((bool)(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/NewCustomVisitType", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public bool NewCustomVisitType(string userName, CustomInfo custom, CustomPositionInfo position, int visitType, out string msg) {
      // visitType goes after position; the int is sent as is.
      object[] results = this.Invoke("NewCustomVisitType", new object[] {
            userName,
            custom,
            position,
            visitType});
      msg = ((string)(results[1]));
      return ((bool)(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetVisits", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public VisitInfo[] GetVisits(string userName, string lastTime) {
      object[] results = this.Invoke("GetVisits", new object[] {
            userName,
            lastTime});
      return ((VisitInfo[])(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/NewVisit", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public bool NewVisit(string userName, VisitInfo visit, out string msg) {
      object[] results = this.Invoke("NewVisit", new object[] {
            userName,
            visit});
      msg = ((string)(results[1]));
      return ((bool)(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/NewVisit1", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public bool NewVisit1(string userName, VisitInfo visit, VisitPosition position, out string msg) {
      // Sends the same as NewVisit plus a VisitPosition third.
      object[] results = this.Invoke("NewVisit1", new object[] {
            userName,
            visit,
            position});
      msg = ((string)(results[1]));
      return ((bool)(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/VisitOver", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public bool VisitOver(string userName, VisitResult result) {
      // Returns a bool only, without a message.
      object[] results = this.Invoke("VisitOver", new object[] {
            userName,
            result});
      return ((bool)(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/VisitPos", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public bool VisitPos(string userName, VisitPosition position) {
      // Bool only; FormVisitPosition therefore shows its own fixed failure text.
      object[] results = this.Invoke("VisitPos", new object[] {
            userName,
            position});
      return ((bool)(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/NewClock", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public bool NewClock(ClockInfo clock, out string msg) {
      // The ClockInfo carries the user name itself, so no separate userName is sent, unlike the
      // visit calls.
      object[] results = this.Invoke("NewClock", new object[] {
            clock});
      msg = ((string)(results[1]));
      return ((bool)(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/DeleteClock", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public bool DeleteClock(ClockInfo clock, out string msg) {
      // Same shape as NewClock; the whole ClockInfo is sent, not just an ID.
      object[] results = this.Invoke("DeleteClock", new object[] {
            clock});
      msg = ((string)(results[1]));
      return ((bool)(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetClocks", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ClockInfo[] GetClocks(string userName, string lastTime) {
      object[] results = this.Invoke("GetClocks", new object[] {
            userName,
            lastTime});
      return ((ClockInfo[])(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetTaskLog", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public TaskInfo[] GetTaskLog(string userName, int maxTaskId, int maxLogId) {
      // Both ids are sent as ints in the order maxTaskId, then maxLogId; swapping them still
      // compiles.
      object[] results = this.Invoke("GetTaskLog", new object[] {
            userName,
            maxTaskId,
            maxLogId});
      return ((TaskInfo[])(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WorkInfo", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public bool WorkInfo(string userName, string log1, string log2, string log3, int selfLevel) {
      // log1, log2, log3 and selfLevel travel in this order; the logs are all strings, so a swap
      // among them is not caught by the compiler.
      object[] results = this.Invoke("WorkInfo", new object[] {
            userName,
            log1,
            log2,
            log3,
            selfLevel});
      return ((bool)(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/Report", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public void Report(string userName, GPSLocation location) {
      // No return value is read, but Invoke still waits for the reply and a SOAP fault still
      // throws.
      this.Invoke("Report", new object[] {
            userName,
            location});
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetPicTypes", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public PicType[] GetPicTypes(string companyId, string picState) {
      // Takes a company id and a picture state as text, not the user name.
      object[] results = this.Invoke("GetPicTypes", new object[] {
            companyId,
            picState});
      return ((PicType[])(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/UploadPic", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public bool UploadPic(string userName, int customId, int picTypeId, string fileName, byte[] picture, out string msg) {
      // XmlSerializer sends the byte array as base64, about four characters per three bytes: a
      // 300,000-byte photo becomes about 400,000 characters in the request.
      object[] results = this.Invoke("UploadPic", new object[] {
            userName,
            customId,
            picTypeId,
            fileName,
            picture});
      msg = ((string)(results[1]));
      return ((bool)(results[0]));
    }
  }
}

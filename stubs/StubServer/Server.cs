// Stand-in for the company's server: an HttpListener serving the SOAP service, the cell lookup and the update files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using GPSTracer.WebService;

namespace StubServer
{
    public class Server
    {
        const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XmlSerializer StoreSerializer = new XmlSerializer(typeof(Store));
        static readonly Dictionary<string, XmlSerializer> Serializers = new Dictionary<string, XmlSerializer>();

        readonly string dataDir;
        readonly string storeFile;
        readonly string updateDir;
        readonly Service service;
        HttpListener listener;
        string prefixPath;

        public Store Store { get; private set; }

        public Server(string dataDir, string storeFile)
        {
            this.dataDir = Path.GetFullPath(dataDir);
            this.storeFile = Path.GetFullPath(storeFile);
            updateDir = Path.GetFullPath(Path.Combine(this.dataDir, "..", "update"));
            Store = new Store();
            if (File.Exists(this.storeFile))
            {
                using (FileStream fs = File.OpenRead(this.storeFile))
                    Store = (Store)StoreSerializer.Deserialize(fs);
            }
            service = new Service(Store, this.dataDir, Path.Combine(Path.GetDirectoryName(this.storeFile), "photos"));
        }

        public void Start(string prefix)
        {
            prefixPath = new Uri(prefix).AbsolutePath;
            listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Thread thread = new Thread(Listen);
            thread.IsBackground = true;
            thread.Start(listener);
        }

        public void Stop()
        {
            listener.Close();
        }

        void Listen(object state)
        {
            HttpListener l = (HttpListener)state;
            try
            {
                while (true)
                {
                    HttpListenerContext ctx = l.GetContext();
                    ThreadPool.QueueUserWorkItem(x => Handle(ctx));
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath;
                if (path.StartsWith(prefixPath))
                    path = path.Substring(prefixPath.Length);
                string verb = ctx.Request.HttpMethod;
                if (verb == "POST" && path.Equals("GPSCheck.asmx", StringComparison.OrdinalIgnoreCase))
                    HandleSoap(ctx);
                else if (verb == "POST" && path == "geolocation")
                    HandleCell(ctx);
                else if (verb == "GET" && path.StartsWith("update/"))
                    HandleUpdate(ctx, Uri.UnescapeDataString(path.Substring(7)));
                else
                    Send(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + ex.Message);
                ctx.Response.Abort();
            }
        }

        // SOAP 1.1 document/literal wrapped: the body element names a Service method, its children the parameters.
        void HandleSoap(HttpListenerContext ctx)
        {
            string method = "?";
            string user = "";
            string result;
            int status = 200;
            byte[] body;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(ctx.Request.InputStream);
                XmlElement call = doc.SelectSingleNode("/*[local-name()='Envelope']/*[local-name()='Body']/*") as XmlElement;
                if (call == null)
                    throw new Exception("请求格式错误！");
                method = call.LocalName;
                MethodInfo mi = typeof(Service).GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (mi == null)
                    throw new Exception("未知的方法：" + method);
                ParameterInfo[] ps = mi.GetParameters();
                object[] args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                {
                    XmlElement e = call[ps[i].Name, Service.Ns];
                    if (ps[i].IsOut)
                        continue;
                    if (e != null)
                        args[i] = Serializer(ps[i].ParameterType, ps[i].Name).Deserialize(new XmlNodeReader(e));
                    else if (ps[i].ParameterType.IsValueType)
                        args[i] = Activator.CreateInstance(ps[i].ParameterType);
                }
                user = UserOf(ps, args);

                object ret;
                lock (Store)
                {
                    try
                    {
                        ret = mi.Invoke(service, args);
                    }
                    catch (TargetInvocationException ex)
                    {
                        throw ex.InnerException;
                    }
                    if (!method.StartsWith("Get"))
                        Save();
                }

                result = ret is Array ? ((Array)ret).Length.ToString() : ret == null ? "ok" : ret.ToString();
                body = Envelope(w =>
                {
                    w.WriteStartElement(method + "Response", Service.Ns);
                    if (ret != null)
                        Serializer(mi.ReturnType, method + "Result").Serialize(w, ret);
                    for (int i = 0; i < ps.Length; i++)
                    {
                        if (!ps[i].IsOut)
                            continue;
                        Serializer(ps[i].ParameterType.GetElementType(), ps[i].Name).Serialize(w, args[i]);
                        if (args[i] as string != "")
                            result += " " + args[i];
                    }
                    w.WriteEndElement();
                });
            }
            catch (Exception ex)
            {
                status = 500;
                result = "Fault: " + ex.Message;
                body = Envelope(w =>
                {
                    w.WriteStartElement("soap", "Fault", SoapNs);
                    w.WriteElementString("faultcode", "soap:Server");
                    w.WriteElementString("faultstring", ex.Message);
                    w.WriteEndElement();
                });
            }
            Console.WriteLine("{0} {1} -> {2}", method, user == "" ? "-" : user, result);
            Send(ctx, status, "text/xml; charset=utf-8", body);
        }

        // The user a call is about, for the log line.
        static string UserOf(ParameterInfo[] ps, object[] args)
        {
            for (int i = 0; i < ps.Length; i++)
            {
                if (args[i] is RegInfo)
                    return ((RegInfo)args[i]).UserName;
                if (args[i] is ClockInfo)
                    return ((ClockInfo)args[i]).Username;
                if (ps[i].Name == "userName" || ps[i].Name == "companyId")
                    return (string)args[i] ?? "";
            }
            return "";
        }

        static XmlSerializer Serializer(Type type, string name)
        {
            lock (Serializers)
            {
                XmlSerializer s;
                if (!Serializers.TryGetValue(type.FullName + " " + name, out s))
                {
                    s = new XmlSerializer(type, new XmlRootAttribute(name) { Namespace = Service.Ns });
                    Serializers.Add(type.FullName + " " + name, s);
                }
                return s;
            }
        }

        static byte[] Envelope(Action<XmlWriter> writeBody)
        {
            MemoryStream ms = new MemoryStream();
            using (XmlWriter w = XmlWriter.Create(ms, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                w.WriteStartDocument();
                w.WriteStartElement("soap", "Envelope", SoapNs);
                w.WriteStartElement("soap", "Body", SoapNs);
                writeBody(w);
                w.WriteEndElement();
                w.WriteEndElement();
            }
            return ms.ToArray();
        }

        // Cell lookup in cells.txt, shaped like a geolocation API.
        void HandleCell(HttpListenerContext ctx)
        {
            string json = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
            string key = Number(json, "mobileCountryCode") + "." + Number(json, "mobileNetworkCode") + "."
                + Number(json, "locationAreaCode") + "." + Number(json, "cellId");
            string answer = null;
            foreach (string line in File.ReadAllLines(Path.Combine(dataDir, "cells.txt")))
            {
                string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length >= 3 && !f[0].StartsWith("#") && f[0] == key)
                {
                    answer = string.Format("{{\"location\":{{\"lat\":{0},\"lng\":{1}}},\"accuracy\":1000}}",
                        double.Parse(f[1], System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture),
                        double.Parse(f[2], System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            Console.WriteLine("geolocation {0} -> {1}", key, answer == null ? "notFound" : answer);
            if (answer == null)
                Send(ctx, 404, "application/json", Encoding.UTF8.GetBytes("{\"error\":{\"code\":404,\"message\":\"notFound\"}}"));
            else
                Send(ctx, 200, "application/json", Encoding.UTF8.GetBytes(answer));
        }

        static string Number(string json, string name)
        {
            return Regex.Match(json, "\"" + name + "\"\\s*:\\s*(-?\\d+)").Groups[1].Value;
        }

        // Files of the update folder.
        void HandleUpdate(HttpListenerContext ctx, string name)
        {
            string file = Path.Combine(updateDir, Path.GetFileName(name));
            bool found = File.Exists(file);
            Console.WriteLine("update {0} -> {1}", name, found ? 200 : 404);
            if (found)
                Send(ctx, 200, name.EndsWith(".xml") ? "text/xml" : "application/octet-stream", File.ReadAllBytes(file));
            else
                Send(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
        }

        static void Send(HttpListenerContext ctx, int status, string contentType, byte[] body)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = contentType;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        // The whole store, indented UTF-8, so a tester can read it.
        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(storeFile));
            using (XmlWriter w = XmlWriter.Create(storeFile, new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) }))
                StoreSerializer.Serialize(w, Store);
        }
    }
}

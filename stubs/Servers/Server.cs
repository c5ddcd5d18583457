// Stand-in for the two servers the app talks to and that can't be had here: the vendor's web service (VRServiceSoap:
// accounts, ads, e-mail uploads) and the desktop sync program (ISyncServer, at /sync). SOAP 1.1 over HttpListener on 127.0.0.1.
// Usage: Servers PORT DATA_FOLDER. DATA_FOLDER holds accounts.xml, ads/NN.xml, clicks.txt, uploads/EMAIL/ID.wav and sync/.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Servers
{
    public class Server
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/", Tns = "http://tempuri.org/";
        HttpListener _listener;
        string _folder, _sync_folder;
        int _next_ad;

        public static void Main(string[] args)
        {
            new Server().Start(args.Length > 0 ? int.Parse(args[0]) : 8731, args.Length > 1 ? args[1] : "vrdata");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(int port, string folder)
        {
            _folder = Path.GetFullPath(folder);
            _sync_folder = Path.Combine(_folder, "sync");
            var ads = Path.Combine(_folder, "ads");
            Directory.CreateDirectory(ads);
            if (Directory.GetFiles(ads).Length == 0)
                foreach (var f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "ads")))
                    File.Copy(f, Path.Combine(ads, Path.GetFileName(f)));
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            new Thread(Loop) { IsBackground = true }.Start(_listener);
            Console.WriteLine("Servers on http://127.0.0.1:" + port + "/ (web service) and /sync, data in " + _folder);
        }

        public void Stop()
        {
            _listener.Close();
        }

        // One request at a time, so chunks are stored in the order they come.
        void Loop(object listener)
        {
            var l = (HttpListener)listener;
            while (true)
            {
                HttpListenerContext c;
                try { c = l.GetContext(); } catch (Exception) { return; }
                string answer;
                var status = 200;
                try
                {
                    // The operation is chosen only by the path and the first element in the SOAP
                    // body; the SOAPAction header, on which ASMX and WCF services route by
                    // default, is not read.
                    var op = XDocument.Load(c.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
                    var sync = c.Request.Url.AbsolutePath.TrimEnd('/').Equals("/sync", StringComparison.OrdinalIgnoreCase);
                    answer = (sync ? SyncServer(op) : WebService(op)).ToString(SaveOptions.DisableFormatting);
                    Console.WriteLine((sync ? "sync " : "") + op.Name.LocalName + ": ok");
                }
                catch (Exception e)
                {
                    status = 500;
                    answer = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", e.Message)).ToString();
                    Console.WriteLine("fault: " + e.Message);
                }
                var bytes = Encoding.UTF8.GetBytes("<soap:Envelope xmlns:soap=\"" + Soap + "\"><soap:Body>" + answer + "</soap:Body></soap:Envelope>");
                try
                {
                    c.Response.StatusCode = status;
                    c.Response.ContentType = "text/xml; charset=utf-8";
                    c.Response.ContentLength64 = bytes.Length;
                    c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    c.Response.Close();
                }
                catch (Exception) { }
            }
        }

        static string Text(XElement op, string name) { return (string)op.Element(Tns + name) ?? ""; }
        static byte[] Bytes(XElement op, string name) { return Convert.FromBase64String(Text(op, name)); }
        static XElement Response(XElement op, params object[] content) { return new XElement(Tns + (op.Name.LocalName + "Response"), content); }
        static string Safe(string name) { return string.Concat(name.Select(ch => Path.GetInvalidFileNameChars().Contains(ch) ? '_' : ch)); }

        static void Append(string file, byte[] data)
        {
            using (var s = new FileStream(file, FileMode.Append)) s.Write(data, 0, data.Length);
        }

        // The vendor's web service (the contract VRServiceSoap, an ASMX service at tempuri.org).
        XElement WebService(XElement op)
        {
            var accounts_file = Path.Combine(_folder, "accounts.xml");
            var accounts = File.Exists(accounts_file) ? XDocument.Load(accounts_file).Root : new XElement("accounts");
            var email = Text(op, "email");
            var account = accounts.Elements("account").FirstOrDefault(a => string.Equals((string)a.Attribute("email"), email, StringComparison.OrdinalIgnoreCase));
            var upload = Path.Combine(_folder, "uploads", Safe(email), Safe(Text(op, "id")) + ".wav");
            switch (op.Name.LocalName)
            {
                case "Register":
                    if (account == null)
                    {
                        accounts.Add(new XElement("account", new XAttribute("email", email), new XAttribute("password", Text(op, "password")), new XAttribute("device_id", Text(op, "device_id"))));
                        accounts.Save(accounts_file);
                    }
                    return Response(op, new XElement(Tns + "RegisterResult", account == null));
                case "Login":
                    return Response(op, new XElement(Tns + "LoginResult", account != null && (string)account.Attribute("password") == Text(op, "password")));
                case "GetNextAd":
                    var ads = Directory.GetFiles(Path.Combine(_folder, "ads"), "*.xml").OrderBy(f => f, StringComparer.Ordinal).ToArray();
                    if (ads.Length == 0) throw new InvalidOperationException("no ads");
                    var file = ads[_next_ad++ % ads.Length];
                    var ad = XDocument.Load(file).Root;
                    return Response(op, new XElement(Tns + "GetNextAdResult", ad.Elements().First().ToString()), new XElement(Tns + "data", (string)ad.Attribute("data")),
                        new XElement(Tns + "type", (string)ad.Attribute("type")), new XElement(Tns + "ad_id", Path.GetFileNameWithoutExtension(file)));
                case "RegisterAdClick":
                    File.AppendAllText(Path.Combine(_folder, "clicks.txt"), DateTime.UtcNow.ToString("o") + " " + Text(op, "ad_id") + "\n");
                    return Response(op);
                case "BeginSend":
                    Directory.CreateDirectory(Path.GetDirectoryName(upload));
                    File.WriteAllBytes(upload, new byte[0]);
                    return Response(op);
                case "UploadEmailData":
                    if (!File.Exists(upload)) throw new InvalidOperationException("no upload begun for " + Text(op, "id"));
                    Append(upload, Bytes(op, "data"));
                    return Response(op);
                case "ConvertFileToWMA":
                    // No WMA encoder is served: the file stays as it was sent.
                    if (!File.Exists(upload)) throw new InvalidOperationException("no upload for " + Text(op, "id"));
                    return Response(op);
            }
            throw new InvalidOperationException("unknown operation " + op.Name.LocalName);
        }

        // The desktop sync program (the contract ISyncServer, a WCF service).
        XElement SyncServer(XElement op)
        {
            switch (op.Name.LocalName)
            {
                case "Test":
                    return Response(op);
                case "SetSyncFolder":
                    _sync_folder = Path.Combine(_folder, Text(op, "folder"));
                    return Response(op);
                case "Sync":
                    Directory.CreateDirectory(_sync_folder);
                    Append(Path.Combine(_sync_folder, Safe(Text(op, "file_name"))), Bytes(op, "data"));
                    return Response(op);
                case "Sync2":
                    // Sequence 0 starts the file anew; the later ones append.
                    var file = Path.Combine(_sync_folder, Safe(Text(op, "filename")));
                    Directory.CreateDirectory(_sync_folder);
                    if (Text(op, "sequence") == "0") File.Delete(file);
                    Append(file, Bytes(op, "data"));
                    return Response(op);
            }
            throw new InvalidOperationException("unknown operation " + op.Name.LocalName);
        }
    }
}

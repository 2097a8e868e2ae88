// Stand-in for Google's ClientLogin and Contacts API (protocol 3.0) servers, which can't be had
// here. A small HTTP server on a loopback address that does the work of every call the program
// makes: sign-in for the one account it is started with, the contacts and groups feeds (get,
// insert, update, delete) and contact photos. Entries are kept as the client sends them, in one
// XML data file that is read at start and written after each change.
//
//   mono GoogleStub.exe http://127.0.0.1:8642/ account@gmail.com password data.xml
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace GoogleStub
{
    public class GoogleServer
    {
        private static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
        private static readonly XNamespace Gd = "http://schemas.google.com/g/2005";
        private static readonly XNamespace GContact = "http://schemas.google.com/contact/2008";
        private static readonly XNamespace OpenSearch = "http://a9.com/-/spec/opensearch/1.1/";
        private const string PhotoRel = "http://schemas.google.com/contacts/2008/rel#photo";

        private readonly HttpListener listener = new HttpListener();
        private readonly string account;
        private readonly string password;
        private readonly string dataFile;
        private readonly HashSet<string> tokens = new HashSet<string>();
        private readonly XElement data;

        public GoogleServer(string prefix, string account, string password, string dataFile)
        {
            listener.Prefixes.Add(prefix);
            this.account = account;
            this.password = password;
            this.dataFile = dataFile;
            data = File.Exists(dataFile) ? XElement.Load(dataFile) : new XElement("data");
            data.SetAttributeValue(XNamespace.Xmlns + "gd", Gd.NamespaceName);
            data.SetAttributeValue(XNamespace.Xmlns + "gContact", GContact.NamespaceName);
            if (data.Element("groups") == null)
            {
                // A new account holds the system groups that every account has.
                data.Add(new XElement("groups"));
                foreach (string name in new[] { "My Contacts", "Friends", "Family", "Coworkers" })
                {
                    data.Element("groups").Add(new XElement(Atom + "entry",
                        new XElement(GContact + "systemGroup", new XAttribute("id", name.Replace(" ", ""))),
                        new XElement(Atom + "title", "System Group: " + name)));
                }
            }
            foreach (string name in new[] { "contacts", "photos" })
            {
                if (data.Element(name) == null) data.Add(new XElement(name));
            }
            // Entries written by hand need no id, updated or etag: they get them here.
            foreach (string kind in new[] { "groups", "contacts" })
            {
                foreach (XElement entry in data.Element(kind).Elements().Where(e => e.Element(Atom + "id") == null))
                {
                    Stamp(entry, kind, NewId());
                }
            }
            Save();
        }

        public static void Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.Error.WriteLine("usage: GoogleStub.exe prefix account password data.xml");
                Environment.Exit(2);
            }
            GoogleServer server = new GoogleServer(args[0], args[1], args[2], args[3]);
            server.Start();
            Console.WriteLine("Google stand-in for " + args[1] + " at " + args[0] + ", data in " + args[3]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (HttpListenerException)
                    {
                        return;
                    }
                    catch (ObjectDisposedException)
                    {
                        return;
                    }
                    lock (data)
                    {
                        try
                        {
                            Handle(context);
                        }
                        catch (Exception ex)
                        {
                            Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes(ex.ToString()));
                        }
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            // The projection segment is never read, so thin, base and full give the same entries.
            // The real Contacts API varies which elements each projection carries.
            string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
            if (request.Url.AbsolutePath == "/accounts/ClientLogin")
            {
                Login(context);
                return;
            }
            string auth = request.Headers["Authorization"] ?? "";
            if (!auth.StartsWith("GoogleLogin auth=") || !tokens.Contains(auth.Substring(17)))
            {
                Reply(context, 401, "text/plain", Encoding.UTF8.GetBytes("Token invalid"));
                return;
            }
            // /m8/feeds/{contacts|groups}/{user}/{projection}[/{id}] or /m8/feeds/photos/media/{user}/{id}
            if (path.Length < 5 || path[0] != "m8" || path[1] != "feeds")
            {
                Reply(context, 404, "text/plain", new byte[0]);
                return;
            }
            string user = HttpUtility.UrlDecode(path[3] == "media" ? path[4] : path[3]);
            if (user != "default" && user != account)
            {
                Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("User not found"));
                return;
            }
            if (path[2] == "photos" && path[3] == "media" && path.Length == 6)
            {
                Photo(context, path[5]);
            }
            else if ((path[2] == "contacts" || path[2] == "groups") && path.Length <= 6)
            {
                Feed(context, path[2], path.Length == 6 ? path[5] : null);
            }
            else
            {
                Reply(context, 404, "text/plain", new byte[0]);
            }
        }

        private void Login(HttpListenerContext context)
        {
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            var form = HttpUtility.ParseQueryString(body);
            if (form["Email"] != account || form["Passwd"] != password)
            {
                Reply(context, 403, "text/plain", Encoding.UTF8.GetBytes("Error=BadAuthentication\n"));
                return;
            }
            // Tokens here never expire and stay valid until the process ends, unlike real
            // ClientLogin tokens.
            string token = Guid.NewGuid().ToString("N");
            tokens.Add(token);
            Reply(context, 200, "text/plain", Encoding.UTF8.GetBytes(
                "SID=" + Guid.NewGuid().ToString("N") + "\nLSID=" + Guid.NewGuid().ToString("N") + "\nAuth=" + token + "\n"));
        }

        /// <summary>
        /// The query string is ignored. A feed GET returns every stored entry in one page, while
        /// the real API pages results (25 per page unless max-results is set) and filters by
        /// parameters such as updated-min.
        /// </summary>
        private void Feed(HttpListenerContext context, string kind, string id)
        {
            XElement entries = data.Element(kind);
            string method = context.Request.HttpMethod;
            if (id == null && method == "GET")
            {
                XElement feed = new XElement(Atom + "feed",
                    new XAttribute(XNamespace.Xmlns + "openSearch", OpenSearch),
                    new XAttribute(XNamespace.Xmlns + "gd", Gd),
                    new XAttribute(XNamespace.Xmlns + "gContact", GContact),
                    new XElement(Atom + "id", "http://www.google.com/m8/feeds/" + kind + "/" + account + "/base"),
                    new XElement(Atom + "updated", Now()),
                    new XElement(Atom + "title", account + "'s " + kind),
                    new XElement(OpenSearch + "totalResults", entries.Elements().Count()),
                    new XElement(OpenSearch + "startIndex", 1),
                    new XElement(OpenSearch + "itemsPerPage", entries.Elements().Count()),
                    entries.Elements().Select(e => Present(kind, e)));
                ReplyXml(context, 200, feed);
                return;
            }
            if (id == null && method == "POST")
            {
                XElement entry = XElement.Load(context.Request.InputStream);
                Stamp(entry, kind, NewId());
                entries.Add(entry);
                Save();
                ReplyXml(context, 201, Present(kind, entry));
                return;
            }
            XElement stored = entries.Elements().FirstOrDefault(e => IdOf(e) == id);
            if (stored == null)
            {
                Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("Entry not found"));
                return;
            }
            if (method == "GET")
            {
                ReplyXml(context, 200, Present(kind, stored));
            }
            else if (method == "PUT")
            {
                XElement entry = XElement.Load(context.Request.InputStream);
                Stamp(entry, kind, id);
                stored.ReplaceWith(entry);
                Save();
                ReplyXml(context, 200, Present(kind, entry));
            }
            else if (method == "DELETE")
            {
                // The entry is removed outright. The real API keeps deleted contacts for a time
                // and returns them to feeds asked for with showdeleted.
                stored.Remove();
                if (kind == "groups")
                {
                    // Contacts leave a deleted group.
                    string groupId = stored.Element(Atom + "id").Value;
                    data.Element("contacts").Descendants(GContact + "groupMembershipInfo")
                        .Where(m => (string)m.Attribute("href") == groupId).Remove();
                }
                else
                {
                    data.Element("photos").Elements().Where(p => (string)p.Attribute("id") == id).Remove();
                }
                Save();
                Reply(context, 200, "text/plain", new byte[0]);
            }
            else
            {
                Reply(context, 405, "text/plain", new byte[0]);
            }
        }

        private void Photo(HttpListenerContext context, string id)
        {
            if (!data.Element("contacts").Elements().Any(e => IdOf(e) == id))
            {
                Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("Entry not found"));
                return;
            }
            XElement photo = data.Element("photos").Elements().FirstOrDefault(p => (string)p.Attribute("id") == id);
            switch (context.Request.HttpMethod)
            {
                case "GET":
                    if (photo == null)
                    {
                        Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("Photo not found"));
                    }
                    else if (context.Request.Headers["If-None-Match"] == (string)photo.Attribute("etag"))
                    {
                        context.Response.Headers["ETag"] = (string)photo.Attribute("etag");
                        Reply(context, 304, null, new byte[0]);
                    }
                    else
                    {
                        context.Response.Headers["ETag"] = (string)photo.Attribute("etag");
                        Reply(context, 200, "image/jpeg", Convert.FromBase64String(photo.Value));
                    }
                    break;
                case "PUT":
                    MemoryStream bytes = new MemoryStream();
                    context.Request.InputStream.CopyTo(bytes);
                    if (photo != null) photo.Remove();
                    photo = new XElement("photo", new XAttribute("id", id), new XAttribute("etag", NewEtag()),
                        Convert.ToBase64String(bytes.ToArray()));
                    data.Element("photos").Add(photo);
                    Save();
                    context.Response.Headers["ETag"] = (string)photo.Attribute("etag");
                    Reply(context, 200, "text/plain", new byte[0]);
                    break;
                case "DELETE":
                    if (photo == null)
                    {
                        Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("Photo not found"));
                        return;
                    }
                    photo.Remove();
                    Save();
                    Reply(context, 200, "text/plain", new byte[0]);
                    break;
                default:
                    Reply(context, 405, "text/plain", new byte[0]);
                    break;
            }
        }

        /// <summary>
        /// Gives a stored or received entry its id, a new updated time and etag, dropping what
        /// the client sent of these and of the links, which Present writes anew.
        /// </summary>
        private void Stamp(XElement entry, string kind, string id)
        {
            entry.Elements(Atom + "id").Remove();
            entry.Elements(Atom + "updated").Remove();
            entry.Elements(Atom + "link").Remove();
            entry.AddFirst(new XElement(Atom + "id", "http://www.google.com/m8/feeds/" + kind + "/" + account + "/base/" + id),
                new XElement(Atom + "updated", Now()));
            entry.SetAttributeValue(Gd + "etag", NewEtag());
        }

        private XElement Present(string kind, XElement stored)
        {
            XElement entry = new XElement(stored);
            string id = IdOf(stored);
            string href = "https://www.google.com/m8/feeds/" + kind + "/" + account + "/full/" + id;
            if (kind == "contacts")
            {
                XElement photo = data.Element("photos").Elements().FirstOrDefault(p => (string)p.Attribute("id") == id);
                XElement link = new XElement(Atom + "link", new XAttribute("rel", PhotoRel), new XAttribute("type", "image/*"),
                    new XAttribute("href", "https://www.google.com/m8/feeds/photos/media/" + account + "/" + id));
                if (photo != null) link.SetAttributeValue(Gd + "etag", (string)photo.Attribute("etag"));
                entry.Add(link);
            }
            entry.Add(new XElement(Atom + "link", new XAttribute("rel", "self"), new XAttribute("type", "application/atom+xml"), new XAttribute("href", href)),
                new XElement(Atom + "link", new XAttribute("rel", "edit"), new XAttribute("type", "application/atom+xml"), new XAttribute("href", href)));
            return entry;
        }

        private static string IdOf(XElement entry)
        {
            string id = (string)entry.Element(Atom + "id") ?? "";
            return id.Substring(id.LastIndexOf('/') + 1);
        }

        private string NewId()
        {
            int next = (int?)data.Attribute("next") ?? 1;
            data.SetAttributeValue("next", next + 1);
            return next.ToString("x");
        }

        private static string NewEtag()
        {
            return "\"" + Guid.NewGuid().ToString("N").Substring(0, 12) + "\"";
        }

        private static string Now()
        {
            return DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'");
        }

        private void Save()
        {
            data.Save(dataFile);
        }

        private static void ReplyXml(HttpListenerContext context, int status, XElement body)
        {
            if (body.Attribute(Gd + "etag") != null) context.Response.Headers["ETag"] = (string)body.Attribute(Gd + "etag");
            Reply(context, status, "application/atom+xml; charset=UTF-8",
                Encoding.UTF8.GetBytes(new XDocument(body).ToString(SaveOptions.DisableFormatting)));
        }

        private static void Reply(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            context.Response.StatusCode = status;
            if (contentType != null) context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}

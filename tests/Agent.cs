using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using GoogleStub;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GoogleGMailAgent.Tests
{
    /// <summary>
    /// Each test's world: a new Friends.dat from Friends.sql in its own working directory, and the
    /// Google stand-in, in-process, reached through the same request creator as the start command.
    /// </summary>
    static class Agent
    {
        public const string Account = "feixiang@gmail.com";
        public const string Password = "gmail123";
        public static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
        public static readonly XNamespace Gd = "http://schemas.google.com/g/2005";
        public static readonly XNamespace GContact = "http://schemas.google.com/contact/2008";
        private static readonly string StandIn;
        private static GoogleServer server;

        static Agent()
        {
            // Port 0 makes the OS pick a free port. The probe is stopped straight away so that the
            // GoogleServer HttpListener can bind that port.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            StandIn = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            var creator = new GoogleRequestCreator(new Uri(StandIn));
            WebRequest.RegisterPrefix("https://www.google.com/", creator);
            WebRequest.RegisterPrefix("http://www.google.com/", creator);
        }

        /// <summary>Contacts for the stand-in's data file, written as a user writes them by hand.</summary>
        public static XElement Contact(string title, params object[] content)
        {
            // The entry has no id, updated or etag. GoogleServer stamps those when it loads the
            // data file.
            return new XElement(Atom + "entry", new XElement(Atom + "title", title), content);
        }

        public static XElement Member(string groupId)
        {
            return new XElement(GContact + "groupMembershipInfo",
                new XAttribute("href", "http://www.google.com/m8/feeds/groups/" + Account + "/base/" + groupId));
        }

        public static void NewWorld(params XElement[] contacts)
        {
            // Each call gets its own directory. Files from an earlier test are therefore never
            // seen.
            string dir = Path.Combine(Path.GetTempPath(), "gmailagent-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
            // SQLite creates the missing Friends.dat, and Friends.sql from the test binaries'
            // directory fills it.
            using (var conn = new SqliteConnection("Data Source=Friends.dat"))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                cmd.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Friends.sql"));
                cmd.ExecuteNonQuery();
            }
            // The earlier server is stopped before the new one starts on the same prefix.
            if (server != null) server.Stop();
            // A data file with contacts only gets the four system groups stamped first, with ids 1
            // to 4. The contacts then take 5, 6 and so on in the order given.
            new XElement("data", new XElement("contacts", contacts)).Save("GoogleData.xml");
            server = new GoogleServer(StandIn, Account, Password, Path.Combine(dir, "GoogleData.xml"));
            server.Start();
        }

        /// <summary>The main form as Program.Main creates it, shown.</summary>
        public static FormGMail Start()
        {
            // Clears the shared list first, so that each form starts with no command-line
            // arguments, whatever an earlier test put there.
            Args.Clear();
            var form = new FormGMail();
            form.Show();
            return form;
        }

        /// <summary>Program.argsList, where Program.Main puts the command line.</summary>
        public static List<string> Args
        {
            get { return (List<string>)Program.GetField("argsList").GetValue(null); }
        }

        public static Type Program
        {
            get { return typeof(FormGMail).Assembly.GetType("GoogleGMailAgent.Program"); }
        }

        public static FormGMail SignIn(string account = Account, string password = Password)
        {
            var form = Start();
            Get<TextBox>(form, "txtBxUsername").Text = account;
            Get<TextBox>(form, "txtBxPassword").Text = password;
            // The handler is invoked directly, with a null sender, instead of through a click
            // event.
            Call(form, "btnLogin_Click", null, EventArgs.Empty);
            return form;
        }

        /// <summary>Chooses a direction, ticks the named check boxes and clicks 同步; returns the log.</summary>
        public static List<string> Sync(FormGMail form, string direction, params string[] checkBoxes)
        {
            Get<RadioButton>(form, direction).Checked = true;
            foreach (string box in checkBoxes) Get<CheckBox>(form, box).Checked = true;
            Call(form, "btnSync_Click", null, EventArgs.Empty);
            // The items are read once the handler call has returned. Check boxes ticked here are
            // never unticked, so they stay ticked for later calls on the same form.
            return Get<ListBox>(form, "listBoxLogs").Items.Cast<object>().Select(i => i.ToString()).ToList();
        }

        public static List<string> Download(FormGMail form, params string[] checkBoxes)
        {
            return Sync(form, "rdBtnGmailToFriends", checkBoxes);
        }

        public static List<string> Upload(FormGMail form, params string[] checkBoxes)
        {
            return Sync(form, "rdBtnFriendsToGmail", checkBoxes);
        }

        public static T Get<T>(object target, string field)
        {
            // Reads only private instance fields. A wrong name makes GetField return null, and the
            // call then throws NullReferenceException.
            return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        public static object Call(object target, string method, params object[] args)
        {
            // The method is looked up by name alone. An overloaded name throws
            // AmbiguousMatchException.
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        /// <summary>Reads or writes Friends.dat beside the program, as another user of the book would.</summary>
        public static DataTable Sql(string sql, params object[] values)
        {
            using (var conn = new SqliteConnection("Data Source=Friends.dat"))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                // Values bind to @p0, @p1 and so on, in the order they are passed.
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                var table = new DataTable();
                // Load reads the whole result before the connection is disposed.
                table.Load(cmd.ExecuteReader());
                return table;
            }
        }

        /// <summary>The stand-in's data file, as the runs leave it.</summary>
        public static XElement Gmail(string kind)
        {
            return XElement.Load("GoogleData.xml").Element(kind);
        }

        /// <summary>Changes Gmail from outside the program: signs in and sends one request.</summary>
        public static void ChangeGmail(string method, string path, byte[] body = null)
        {
            var client = new WebClient();
            // The password goes unescaped into the form body, while the account is escaped. The
            // reply's Auth= line is the token.
            string login = client.UploadString("https://www.google.com/accounts/ClientLogin",
                "Email=" + Uri.EscapeDataString(Account) + "&Passwd=" + Password + "&service=cp");
            client.Headers["Authorization"] = "GoogleLogin auth=" + login.Split('\n').First(l => l.StartsWith("Auth=")).Substring(5);
            // With no body, an empty one is sent, as a DELETE needs.
            client.UploadData("https://www.google.com" + path, method, body ?? new byte[0]);
        }
    }
}

// Stand-in for outside code: the framework's utilities (settings, request values, conversions, trace).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Text;
using System.Web;
using Dot.StreamObject;

namespace Ixlelin.Framework.Util
{
    public static class ZZGeneral
    {
        // Read once per process: under Mono, ConfigurationManager throws once a hand-built
        // HttpContext is current.
        static string _DbName;
        static Dictionary<string, string> _ConnectionStrings;

        static void Load()
        {
            if (_ConnectionStrings != null) return;
            var connectionStrings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (ConnectionStringSettings setting in ConfigurationManager.ConnectionStrings)
                connectionStrings[setting.Name] = setting.ConnectionString;
            _DbName = ConfigurationManager.AppSettings["DbName"] ?? "";
            _ConnectionStrings = connectionStrings;
        }

        public static string DbName()
        {
            Load();
            return _DbName;
        }

        internal static string ConnectionString(string dbName)
        {
            Load();
            string connectionString;
            if (!_ConnectionStrings.TryGetValue(dbName ?? "", out connectionString))
                throw new ConfigurationErrorsException("No connection string named '" + dbName + "'");
            return connectionString;
        }

        public static string Base64Encoder(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>The current request's value, "" when none.</summary>
        public static string XRequest(string name)
        {
            return HttpContext.Current == null ? "" : Request(HttpContext.Current.Request, name) ?? "";
        }

        /// <summary>A request value, the query string before the form; null when absent.</summary>
        internal static string Request(HttpRequest request, string name)
        {
            return request.QueryString[name] ?? request.Form[name];
        }
    }

    public class LogisticException : Exception
    {
        public LogisticException(string name, string logistic, string refx) : base(name + ": " + logistic)
        {
            Name = name;
            Logistic = logistic;
            Refx = refx;
        }

        public string Name { get; private set; }
        public string Logistic { get; private set; }
        public string Refx { get; private set; }
    }

    /// <summary>String values by name, ignoring case; "" for a name never set.</summary>
    public class VContexts : Dictionary<string, string>
    {
        public VContexts() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        public new string this[string name]
        {
            get { return getValue(name); }
            set { base[name] = value ?? ""; }
        }

        public string getValue(string name)
        {
            string value;
            return name != null && TryGetValue(name, out value) ? value : "";
        }

        public int getInteger(string name)
        {
            int value;
            int.TryParse(getValue(name), out value);
            return value;
        }

        public bool getBoolean(string name)
        {
            return IsTrue(getValue(name));
        }

        internal static bool IsTrue(string value)
        {
            return Array.IndexOf(new[] { "YES", "Y", "TRUE", "1" }, (value ?? "").Trim().ToUpperInvariant()) >= 0;
        }
    }

    /// <summary>Reads NAME=value pairs back from a text such as UID02152AE.PK_DATA.</summary>
    public class Spliter
    {
        readonly string _Text;
        readonly VContexts _Values = new VContexts();

        public Spliter(string text)
        {
            _Text = text ?? "";
        }

        public char Separator { get; set; } = '|';
        public char Separatorb { get; set; } = '=';
        public bool DecodeBase64 { get; set; }

        public void Split()
        {
            foreach (var part in _Text.Split(Separator))
            {
                var pair = DecodeBase64 ? Encoding.UTF8.GetString(Convert.FromBase64String(part)) : part;
                var at = pair.IndexOf(Separatorb);
                if (at > 0) _Values[pair.Substring(0, at)] = pair.Substring(at + 1);
            }
        }

        public string this[string name]
        {
            get { return _Values.getValue(name); }
        }
    }

    public class XConvert
    {
        public string ZZLiveBlock { get; set; }
        public StreamContext Trans { get; set; }

        public string ToString(string value)
        {
            return value ?? "";
        }

        /// <summary>"" for an unset date.</summary>
        public string ToDateTimeString(DateTime value)
        {
            return value == default(DateTime) ? "" : value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }

    public static class ZZTrace
    {
        public static bool IXLELIN_DEBUG_LOG;

        public static void Debug(string file, string text)
        {
            if (IXLELIN_DEBUG_LOG) Console.Error.WriteLine("DEBUG " + file + ": " + text);
        }

        public static void Error(string file, string text)
        {
            Console.Error.WriteLine("ERROR " + file + ": " + text);
        }

        public static void Error(string file, Exception e)
        {
            Error(file, e.ToString());
        }
    }

    /// <summary>Rows of named values, each with its PK_DATA; the rows stay readable after Update.</summary>
    public class Wxf
    {
        public readonly List<AttributeMapping> Columns = new List<AttributeMapping>();
        public readonly List<VContexts> Rows = new List<VContexts>();
        VContexts _Row = new VContexts();

        public void XDeclareStart()
        {
            Columns.Clear();
            Rows.Clear();
        }

        public void XDeclare(AttributeMapping mapping)
        {
            Columns.Add(mapping);
        }

        public void XDeclareFinal()
        {
        }

        public void AddNew()
        {
            _Row = new VContexts();
        }

        public object this[string name]
        {
            get { return _Row[name]; }
            set { _Row[name] = Convert.ToString(value); }
        }

        public string PK_DATA
        {
            get { return _Row["PK_DATA"]; }
            set { _Row["PK_DATA"] = value; }
        }

        public void Update()
        {
            Rows.Add(_Row);
        }
    }
}

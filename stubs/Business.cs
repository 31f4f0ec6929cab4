// Stand-in for outside code: the framework's business services (rights, defaults, settings, stored SQL, sign-in, captions).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Dot.StreamObject;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.Business
{
    public class BLogic
    {
        public StreamContext Trans { get; set; }
        public string ZZLiveBlock { get; set; } = "";
        public string ZZLOGON_ID { get; set; } = "";
    }

    public class XEventArgs
    {
        public string UDEF_CODE { get; set; } = "";
        public string Events { get; set; } = "";
        public string STATUS_CODE { get; set; } = "";
        public string Sender { get; set; } = "";
        public int Top { get; set; }
        public VContexts Data { get; } = new VContexts();
    }

    public static class Util
    {
        public static bool IsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }

    /// <summary>Column defaults of a screen, from ZZDEFAULT.</summary>
    public class ZZDefault
    {
        public string UID_CODE { get; set; } = "";
        public StreamContext Trans { get; set; }
        public string ZZLiveBlock { get; set; }
        public string ZZLOGON_ID { get; set; }

        public string getDefault(string column, string value)
        {
            var row = Trans.QueryValues("select DEFAULT_VALUE from ZZDEFAULT where UID_CODE = @p0 and COLUMN_NAME = @p1", UID_CODE, column).FirstOrDefault();
            return row == null ? value : row.getValue("DEFAULT_VALUE");
        }
    }

    /// <summary>The rights of a logon on a screen, from ZZDOCSPERM.</summary>
    public class ZZDocsPermission
    {
        public StreamContext Trans { get; set; }
        public string ZZLiveBlock { get; set; }

        public bool AccessRight(string uid, string logon, string right)
        {
            return Trans.QueryValues("select 1 from ZZDOCSPERM where UID_CODE = @p0 and LOGON_ID = @p1 and RIGHT_CODE = @p2", uid, logon, right).Count > 0;
        }
    }

    /// <summary>The security codes of a logon on a table, from ZZDATAPERM; they limit the rows it reaches.</summary>
    public class ZZDataPermission
    {
        public string TABLE_NAME { get; set; } = "";
        public string ZZLOGON_ID { get; set; } = "";
        public StreamContext Trans { get; set; }
        public string ZZLiveBlock { get; set; }
        public VContexts ACCESS_AUTH { get; private set; } = new VContexts();

        public void DataAccessRight()
        {
            ACCESS_AUTH = Trans.QueryValues("select SECURITY_CODE1, SECURITY_CODE2, SECURITY_CODE3, SECURITY_CODE4, SECURITY_CODE5, SECURITY_CODE6, SECURITY_RIGHT"
                + " from ZZDATAPERM where LOGON_ID = @p0 and TABLE_NAME = @p1", ZZLOGON_ID, TABLE_NAME).FirstOrDefault() ?? new VContexts();
        }

        public void AccessCondition(Condition condition)
        {
            for (int i = 1; i <= 6; i++)
            {
                var code = ACCESS_AUTH.getValue("SECURITY_CODE" + i);
                if (code != "") condition.Equals("ZSECURITY_CODE" + i, code);
            }
        }

        public void UpdateCondition(Condition condition)
        {
            AccessCondition(condition);
        }

        public void DeleteCondition(Condition condition)
        {
            AccessCondition(condition);
        }
    }

    /// <summary>Settings from ZZSETTING.</summary>
    public class ZZSetting
    {
        public string ZZLOGON_ID { get; set; }
        public StreamContext Trans { get; set; }

        public bool getBoolean(string code, string defaultValue)
        {
            var row = Trans.QueryValues("select SETTING_VALUE from ZZSETTING where SETTING_CODE = @p0", code).FirstOrDefault();
            return VContexts.IsTrue(row == null ? defaultValue : row.getValue("SETTING_VALUE"));
        }
    }

    /// <summary>Reads a stored query of ZZSQL into oZZQLite.</summary>
    public class ZZSQLStatement
    {
        public StreamContext Trans { get; set; }
        public string UID_CODE { get; set; }
        public string ZZLiveBlock { get; set; }
        /// <summary>The row limit when above 0.</summary>
        public int Restrict { get; set; }
        public ZZQLite oZZQLite { get; private set; }

        public void Process(string code)
        {
            var sql = Trans.QueryValues("select SQL_TEXT from ZZSQL where SQL_CODE = @p0", code).First().getValue("SQL_TEXT");
            oZZQLite = new ZZQLite(Trans, sql, Restrict);
        }
    }

    /// <summary>
    /// A stored query with search clauses added. The statement carries placeholders; Make hands its
    /// values to the StreamContext, and the QueryRows that runs it there takes them.
    /// </summary>
    public class ZZQLite
    {
        readonly StreamContext _Trans;
        readonly string _Sql;
        readonly int _Restrict;
        readonly List<string> _Where = new List<string>();
        readonly List<object> _Values = new List<object>();

        internal ZZQLite(StreamContext trans, string sql, int restrict)
        {
            _Trans = trans;
            _Sql = sql;
            _Restrict = restrict;
            var list = Regex.Match(sql, @"^\s*select\s+(.*?)\s+from\s", RegexOptions.IgnoreCase | RegexOptions.Singleline).Groups[1].Value;
            AttributeMappings = Regex.Matches(list, @"(\w+)\.(\w+)").Cast<Match>()
                .Select(m => new AttributeMapping { TableName = m.Groups[1].Value, ColumnName = m.Groups[2].Value, Name = m.Groups[2].Value })
                .ToList();
        }

        /// <summary>One per TABLE.COLUMN of the select list, in order.</summary>
        public List<AttributeMapping> AttributeMappings { get; private set; }

        public string SQLStatement { get; private set; } = "";

        /// <summary>
        /// Rows whose column contains the value, ignoring case; for ZZLOOKUP_ANY_COLUMN, columns is a
        /// ';' list and any one of them may contain it. A name that is no column of the query is ignored.
        /// </summary>
        public void AddXWhereClause(string kind, string columns, string value)
        {
            if (string.IsNullOrEmpty(columns) || string.IsNullOrEmpty(value)) return;
            var names = (kind == "ZZLOOKUP_ANY_COLUMN" ? columns.Split(';') : new[] { columns })
                .Select(Column).Where(c => c != null).ToList();
            if (names.Count == 0) return;
            var parameter = StreamContext.Parameter(_Values, value);
            _Where.Add("(" + string.Join(" or ", names.Select(c => string.Format(Condition.Contains, "zzq." + c, parameter))) + ")");
        }

        string Column(string name)
        {
            var parts = name.Trim().Split('.');
            var mapping = AttributeMappings.FirstOrDefault(m => string.Equals(m.ColumnName, parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase)
                && (parts.Length == 1 || string.Equals(m.TableName, parts[0], StringComparison.OrdinalIgnoreCase)));
            return mapping == null ? null : mapping.ColumnName;
        }

        public void Make()
        {
            var values = new List<object>(_Values);
            SQLStatement = "select * from (" + _Sql + ") zzq"
                + (_Where.Count == 0 ? "" : " where " + string.Join(" and ", _Where))
                + " order by " + string.Join(", ", AttributeMappings.Select((m, i) => (i + 1).ToString()))
                + (_Restrict > 0 ? " limit " + StreamContext.Parameter(values, _Restrict) : "");
            _Trans.Values = values;
        }
    }

    public class ZZCOLUMN
    {
        public StreamContext Trans { get; set; }
        public bool PK_COLUMN_BIT { get; private set; }

        /// <summary>Sets PK_COLUMN_BIT to whether the column is in the table's primary key.</summary>
        public void getDefault(string table, string column)
        {
            PK_COLUMN_BIT = Trans.Keys(table).Contains(column, StringComparer.OrdinalIgnoreCase);
        }
    }
}

namespace Ixlelin.Framework
{
    /// <summary>The sign-in stand-in: live blocks of ZZLIVE; an unknown block gives empty values (no logon).</summary>
    public class XLiveManagement
    {
        static readonly XLiveManagement _Instance = new XLiveManagement();

        public static XLiveManagement getInstance()
        {
            return _Instance;
        }

        public string DbName { get; set; }

        public VContexts this[string block]
        {
            get
            {
                return new StreamContext(DbName).QueryValues("select LOGON_ID, LOGON_LANG from ZZLIVE where LIVE_BLOCK = @p0", block).FirstOrDefault()
                    ?? new VContexts();
            }
        }
    }

    /// <summary>The translation service's stand-in: a label's caption is the label without its "lbl_" prefix.</summary>
    public class ZZCaptions
    {
        public string DbName { get; set; }

        public void LoadCaption()
        {
        }

        public string Caption(string uid, string label)
        {
            return label.StartsWith("lbl_") ? label.Substring(4) : label;
        }
    }
}

/*
 * Shared harness for the screen tests: it resets the database before each test, runs SQL straight
 * through Npgsql, and hosts the page in a hand-built HttpContext so one call runs init, process
 * and render and returns the HTML. Parallel runs are disabled for the assembly because every test
 * shares one database and the static HttpContext.Current. Model opens a writeable StreamContext
 * per call, and Dispose closes them at the end of the test.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework.Util;
using Ixlelin.UserPanel;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ixlelin.Tests
{
    /// <summary>Each test starts from the seeded database of ixlelin_test: no states, no extra logons.</summary>
    public class TestBase : IDisposable
    {
        static readonly string ConnectionString;
        /// <summary>
        /// Holds the contexts opened by Model. xUnit disposes the test class after each test, which
        /// closes them.
        /// </summary>
        readonly List<StreamContext> _Contexts = new List<StreamContext>();

        /// <summary>
        /// A static constructor runs before any other member of TestBase, so it runs before Page
        /// can set HttpContext.Current.
        /// </summary>
        static TestBase()
        {
            // Settings first: under Mono, ConfigurationManager throws once a hand-built HttpContext is current.
            ConnectionString = ConfigurationManager.ConnectionStrings[ZZGeneral.DbName()].ConnectionString;
        }

        protected TestBase()
        {
            // Leaves ADMIN's document rights and the LOCAL live block, so each test starts with
            // only ADMIN on LOCAL.
            Sql("delete from ZUSTATEM; delete from ZZDEFAULT; delete from ZZSETTING; delete from ZZCDF; delete from ZZDATAPERM;"
                + " delete from ZZDOCSPERM where LOGON_ID <> 'ADMIN'; delete from ZZLIVE where LIVE_BLOCK <> 'LOCAL'");
        }

        public void Dispose()
        {
            foreach (var context in _Contexts) context.Close();
        }

        protected static object Sql(string sql, params object[] values)
        {
            // A new connection per call with no transaction, so each statement commits by itself.
            using (var connection = new NpgsqlConnection(ConnectionString))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                connection.Open();
                // Values bind as @p0, @p1 and so on, in order. One value may be used twice, as
                // Logon does with @p0.
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("p" + i, values[i]);
                // Returns the first column of the first row. PostgreSQL count(*) is bigint, hence
                // the 1L in the asserts.
                return command.ExecuteScalar();
            }
        }

        protected static void State(string lang, string state, string name, string xref = "", string code1 = "")
        {
            Sql("insert into ZUSTATEM (LANG_CODE, STATE_CODE, STATE_NAME, STATE_XREF, ZSECURITY_CODE1) values (@p0, @p1, @p2, @p3, @p4)", lang, state, name, xref, code1);
        }

        /// <summary>A logon on a live block of its own, with the given rights on UID02152A.</summary>
        protected static void Logon(string logon, params string[] rights)
        {
            // The logon doubles as its own live block name, with language EN.
            Sql("insert into ZZLIVE values (@p0, @p0, 'EN')", logon);
            foreach (var right in rights) Sql("insert into ZZDOCSPERM values ('UID02152A', @p0, @p1)", logon, right);
        }

        /// <summary>The model as the controller joins it: Trans and ZZLOGON_ID set, then Initialize.</summary>
        protected UID02152AM Model(string logon = "ADMIN")
        {
            var model = new UID02152AM();
            model.Trans = new StreamContext(ZZGeneral.DbName()) { Writeable = true };
            _Contexts.Add(model.Trans);
            model.ZZLiveBlock = "LOCAL";
            model.ZZLOGON_ID = logon;
            // Initialize comes last, after Trans, the live block and the logon are set.
            model.Initialize();
            return model;
        }

        protected static UID02152AE Entity(string lang, string state, string name = "", string xref = "")
        {
            return new UID02152AE { LANG_CODE = lang, STATE_CODE = state, STATE_NAME = name, STATE_XREF = xref };
        }

        /// <summary>One request to the page as the .aspx joins UID02152AUI, the request values in its query string.</summary>
        protected static string Page(string query, HttpSessionStateContainer session = null)
        {
            // The response writer is thrown away; the HTML comes from Render below.
            var context = new HttpContext(new HttpRequest("UID02152A.aspx", "http://localhost/UID02152A.aspx", query), new HttpResponse(new StringWriter()));
            if (session != null) SessionStateUtility.AddHttpSessionStateToContext(context, session);
            // Cleared in finally so that a request that throws cannot leave its context current
            // for the next test.
            HttpContext.Current = context;
            try
            {
                var ui = new UID02152AUI();
                // Runs in the page's order: init with the context, then process the request
                // values, then render.
                ui.OnInit(context);
                ui.Process();
                var html = new StringWriter();
                ui.Render(new HtmlTextWriter(html));
                return html.ToString();
            }
            finally
            {
                HttpContext.Current = null;
            }
        }

        protected static HttpSessionStateContainer Session()
        {
            // An in-process, cookie-mode, writeable session with id "test" and a 20-minute
            // timeout.
            return new HttpSessionStateContainer("test", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
                HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
        }

        /// <summary>The value a form field shows.</summary>
        protected static string Field(string html, string name)
        {
            // Reads only the first match and needs value to follow name directly. Returns an empty
            // string when there is no match, and decodes entities such as &amp;.
            return System.Net.WebUtility.HtmlDecode(Regex.Match(html, "name=\"" + name + "\" value=\"([^\"]*)\"").Groups[1].Value);
        }

        protected static int ListRows(string html)
        {
            // Each list row's button carries RETRIEVE%3APICKUP in its formaction, so the count
            // equals the number of rows, as long as nothing else on the page holds that text.
            return Regex.Matches(html, "RETRIEVE%3APICKUP").Count;
        }
    }
}

// Stand-in for outside code: the framework's UI, a plain HTML renderer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.UI
{
    /// <summary>A screen controller: Process dispatches ZZEventArgs, written ACTION or ACTION:CODE.</summary>
    public class BaseAction
    {
        public StreamContext Trans { get; set; }
        public string DbName { get; set; } = "";
        public string ZZEventArgs { get; set; } = "";
        public string ZZVIEW_STATUS_CODE { get; set; } = "";

        public virtual void OnInit(HttpContext context) { }
        public virtual void Render(HtmlTextWriter writer) { }
        public virtual void OnRetrieve(string code) { }
        public virtual void OnDefault() { }
        public virtual void OnAddNew() { }
        public virtual void OnUpdate() { }
        public virtual void OnDelete() { }
        public virtual void OnUserDef(string action, string code) { }

        public virtual void Process()
        {
            var parts = (ZZEventArgs ?? "").Split(new[] { ':' }, 2);
            var code = parts.Length > 1 ? parts[1] : "";
            switch (parts[0])
            {
                case "": break;
                case "RETRIEVE": OnRetrieve(code); break;
                case "DEFAULT": OnDefault(); break;
                case "ADDNEW": OnAddNew(); break;
                case "UPDATE": OnUpdate(); break;
                case "DELETE": OnDelete(); break;
                default: OnUserDef(parts[0], code); break;
            }
        }
    }

    /// <summary>The status values of a request, the query string before the form.</summary>
    public class XStatus : VContexts
    {
        internal static readonly string[] Kept = { "ZZLiveBlock", "LOGON_LANG", "ZZVIEW_STATUS_CODE", "ZZVIEW_STAGEU_CODE" };

        public void OnInit(HttpContext context)
        {
            foreach (var name in Kept.Concat(new[] { "ZZEventArgs", "ZZEventStatus", "ZZEventStage", "ZZEventOpts" }))
                this[name] = ZZGeneral.Request(context.Request, name);
            this["IsPostBack"] = context.Request.HttpMethod == "POST" ? "YES" : "";
        }
    }

    static class Html
    {
        internal static string Encode(object text)
        {
            return WebUtility.HtmlEncode(Convert.ToString(text));
        }

        /// <summary>A submit button that posts these request values in its query string.</summary>
        internal static string Button(string caption, string query, string extra = "")
        {
            return "<button type=\"submit\" formaction=\"" + Encode("?" + query) + "\"" + extra + ">" + Encode(caption) + "</button>";
        }

        internal static string Event(string args, string status)
        {
            return "ZZEventArgs=" + Uri.EscapeDataString(args) + "&ZZEventStatus=" + Uri.EscapeDataString(status);
        }
    }

    public class AComponent
    {
        public string Name { get; set; } = "";
        public string Caption { get; set; } = "";
        public string Text { get; set; } = "";
        public int Length { get; set; }
        public int Height { get; set; }
        public int Decimal_Point { get; set; }
        /// <summary>The view statuses, comma-separated, in which the control is editable; HIDDEN hides it.</summary>
        public string STATUS_CODE { get; set; } = "";
        public bool Compulsory { get; set; }
        public int COLSPAN { get; set; }
        public int ROWSPAN { get; set; }
        public int Index { get; set; }
        public bool NEW_LINE { get; set; }
        public bool NEW_CELL { get; set; }
        public bool LINE_REVEAL { get; set; }

        internal virtual bool Hidden
        {
            get { return STATUS_CODE == "HIDDEN"; }
        }

        protected virtual string Type
        {
            get { return "type=\"text\""; }
        }

        /// <summary>Read-only unless editable in the view status; read-only fields still post their value.</summary>
        internal virtual string Html(string viewStatus)
        {
            var editable = viewStatus != "" && STATUS_CODE.Split(',').Contains(viewStatus);
            return "<input " + (Hidden ? "type=\"hidden\"" : Type) + " name=\"" + UI.Html.Encode(Name) + "\" value=\"" + UI.Html.Encode(Text) + "\""
                + (Length > 0 ? " size=\"" + Length + "\"" : "") + (editable ? "" : " readonly") + ">";
        }
    }

    public class WebTextBox : AComponent
    {
        public string OnBlurEvents { get; set; } = "";
    }

    public class WebDateBox : AComponent
    {
        protected override string Type
        {
            get { return "type=\"date\""; }
        }
    }

    public class WebFloatBox : AComponent
    {
        protected override string Type
        {
            get { return "type=\"number\" step=\"any\""; }
        }
    }

    public class WebCheckBox : AComponent
    {
        protected override string Type
        {
            get { return "type=\"checkbox\"" + (VContexts.IsTrue(Text) ? " checked" : ""); }
        }
    }

    public class WebHideBox : AComponent
    {
        internal override bool Hidden
        {
            get { return true; }
        }
    }

    /// <summary>A caption with a value to read; it posts nothing.</summary>
    public class WebCaption : AComponent
    {
        internal override string Html(string viewStatus)
        {
            return "<span id=\"" + UI.Html.Encode(Name) + "\">" + UI.Html.Encode(Text) + "</span>";
        }
    }

    /// <summary>A select of keys with captions; when HIDDEN it is out of sight but still posted.</summary>
    public class WebOption
    {
        readonly List<KeyValuePair<string, string>> _Items = new List<KeyValuePair<string, string>>();

        public string Name { get; set; } = "";
        public string Text { get; set; } = "";
        public string STATUS_CODE { get; set; } = "";
        public string VIEW_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";

        public void Add(string key, string caption)
        {
            _Items.Add(new KeyValuePair<string, string>(key, caption));
        }

        internal string Html()
        {
            return "<select name=\"" + UI.Html.Encode(Name) + "\"" + (STATUS_CODE == "HIDDEN" ? " hidden" : "") + ">"
                + string.Concat(_Items.Select(i => "<option value=\"" + UI.Html.Encode(i.Key) + "\"" + (i.Key == Text ? " selected" : "") + ">" + UI.Html.Encode(i.Value) + "</option>"))
                + "</select>";
        }
    }

    /// <summary>The quick search: a text box and a search button (RETRIEVE:LOOKUP).</summary>
    public class WebLookup
    {
        internal const string FieldName = "ZZLookup";

        public string Text { get; set; } = "";
        public string UGET_CODE { get; set; }
        public StreamContext Trans { get; set; }
        public string DbName { get; set; }
        public WebOption XWebOption { get; set; }
    }

    public class XForm
    {
        internal readonly List<AComponent> Objects = new List<AComponent>();
        internal readonly List<AComponent> AuthObjects = new List<AComponent>();

        public string UID_CODE { get; set; }
        public string DbName { get; set; }

        public void AddObject(AComponent control)
        {
            Objects.Add(control);
        }

        public void AuthObject(AComponent caption)
        {
            AuthObjects.Add(caption);
        }

        /// <summary>Client-side field links; the screens here have none.</summary>
        public void AddXDepend(List<string> depends)
        {
        }
    }

    public class XDepend
    {
        public string UID_CODE { get; set; }
        public StreamContext Trans { get; set; }
        public List<string> Depends { get; } = new List<string>();

        public void Process()
        {
        }
    }

    /// <summary>The custom fields of a screen, from ZZCDF.</summary>
    public class ZZCDF
    {
        public string UID_CODE { get; set; }
        public StreamContext Trans { get; set; }
        public List<VContexts> ZZCDFS { get; private set; } = new List<VContexts>();

        public void Process()
        {
            ZZCDFS = Trans.QueryValues("select CDF_TP_CODE, CDF_CODE, CDF_LENGTH, DECIMAL_POINT, STATUS_CODE, COLUMN_NULLABLE, LABEL_ID, CDF_NAME01, ORDINAL"
                + " from ZZCDF where UID_CODE = @p0 order by ORDINAL", UID_CODE);
        }
    }

    /// <summary>Panel values by screen and key.</summary>
    public class WebPanels
    {
        readonly VContexts _Values = new VContexts();
        readonly Dictionary<string, VContexts> _Contexts = new Dictionary<string, VContexts>();

        public string this[string uid, string key]
        {
            get { return _Values[uid + "." + key]; }
            set { _Values[uid + "." + key] = value; }
        }

        public void setValue(string uid, string key, VContexts values)
        {
            _Contexts[uid + "." + key] = values;
        }

        public VContexts getVContexts(string uid, string key)
        {
            VContexts values;
            return _Contexts.TryGetValue(uid + "." + key, out values) ? values : new VContexts();
        }
    }

    /// <summary>Gives the panels of the browser session (ASP.NET session state), so they last across its requests.</summary>
    public class dbTab
    {
        public string UID_CODE { get; set; }
        public StreamContext Trans { get; set; }
        public WebPanels Panels { get; private set; }

        public void Create()
        {
            var session = HttpContext.Current == null ? null : HttpContext.Current.Session;
            Panels = (session == null ? null : session["ZZPanels"] as WebPanels) ?? new WebPanels();
            if (session != null) session["ZZPanels"] = Panels;
        }
    }

    /// <summary>The list: one page of a stored query's rows, each posting RETRIEVE:PICKUP with its PK_DATA.</summary>
    public class WebCellsPanel
    {
        readonly List<string[]> _Where = new List<string[]>();
        string _LiveBlock = "";
        bool _Refused, _More;

        public string Name { get; set; } = "";
        public string UID_CODE { get; set; } = "";
        public string USQL_CODE { get; set; } = "";
        public string STATUS_CODE { get; set; }
        public bool IsRender { get; set; }
        public string DbName { get; set; }
        public int PageSize { get; set; }
        public string ZZMUKI_EDITION { get; set; }
        public bool WxfLook_Up { get; set; }
        public StreamContext Trans { get; set; }
        /// <summary>Holds the page shown (PAGE).</summary>
        public VContexts VIEW_STATUS { get; set; } = new VContexts();
        public string VIEW_STATUS_CODE { get; set; }
        public string VIEW_STAGEU_CODE { get; set; }
        public string ZZEventArgs { get; set; }
        /// <summary>The PK_DATA of the row to mark.</summary>
        public string Pointer_Value { get; set; } = "";
        public Wxf Wxf { get; private set; } = new Wxf();

        internal string PageField
        {
            get { return Name + "_PAGE"; }
        }

        public void OnInit(HttpContext context)
        {
            _LiveBlock = ZZGeneral.Request(context.Request, "ZZLiveBlock") ?? "";
            VIEW_STATUS["PAGE"] = ZZGeneral.Request(context.Request, PageField) ?? VIEW_STATUS["PAGE"];
        }

        public void AddXWhereClause(string kind, string columns, string value)
        {
            _Where.Add(new[] { kind, columns, value });
        }

        public void Process()
        {
            Wxf = new Wxf();
            var logon = XLiveManagement.getInstance()[_LiveBlock].getValue("LOGON_ID");
            _Refused = !new ZZDocsPermission { Trans = Trans }.AccessRight(UID_CODE, logon, "ACCESS");
            if (_Refused) return;

            int page = VIEW_STATUS.getInteger("PAGE"), first = page * PageSize;
            var statement = new ZZSQLStatement { Trans = Trans, UID_CODE = UID_CODE, Restrict = first + PageSize + 1 };
            statement.Process(USQL_CODE);
            var query = statement.oZZQLite;
            foreach (var clause in _Where) query.AddXWhereClause(clause[0], clause[1], clause[2]);
            query.Make();

            var rows = new QueryRows(Trans) { CommandText = query.SQLStatement };
            rows.Open();
            var column = new ZZCOLUMN { Trans = Trans };
            Wxf.XDeclareStart();
            foreach (var mapping in query.AttributeMappings) Wxf.XDeclare(mapping);
            Wxf.XDeclareFinal();
            for (int n = 0; !rows.EOF; n++, rows.MoveNext())
            {
                if (n < first) continue;
                _More = n >= first + PageSize;
                if (_More) break;
                Wxf.AddNew();
                var key = new List<string>();
                for (int i = 0; i < query.AttributeMappings.Count; i++)
                {
                    var mapping = query.AttributeMappings[i];
                    Wxf[mapping.Name] = rows[i];
                    column.getDefault(mapping.TableName, mapping.ColumnName);
                    if (column.PK_COLUMN_BIT) key.Add(ZZGeneral.Base64Encoder(mapping.ColumnName + "=" + rows[i]));
                }
                Wxf.PK_DATA = string.Join("|", key);
                Wxf.Update();
            }
            rows.Close();
        }

        internal string Html()
        {
            if (_Refused) return "<p class=\"zzrefused\">" + Html(UID_CODE) + ": NotAccessRight</p>";
            int page = VIEW_STATUS.getInteger("PAGE");
            var html = new StringBuilder("<table class=\"zzlist\"><tr><th></th>");
            foreach (var mapping in Wxf.Columns) html.Append("<th>" + Html(mapping.ColumnName) + "</th>");
            html.Append("</tr>");
            foreach (var row in Wxf.Rows)
            {
                var marked = row["PK_DATA"] == Pointer_Value;
                html.Append("<tr" + (marked ? " class=\"zzpointer\"" : "") + "><td>"
                    + UI.Html.Button(marked ? "\u25B6" : "\u203A", UI.Html.Event("RETRIEVE:PICKUP", "VIEW"), " name=\"ZZEventOpts\" value=\"" + Html(row["PK_DATA"]) + "\"") + "</td>");
                foreach (var mapping in Wxf.Columns) html.Append("<td>" + Html(row[mapping.Name]) + "</td>");
                html.Append("</tr>");
            }
            html.Append("</table><input type=\"hidden\" name=\"" + Html(PageField) + "\" value=\"" + page + "\">");
            if (page > 0) html.Append(UI.Html.Button("Previous page", UI.Html.Event("RETRIEVE", "VIEW") + "&" + PageField + "=" + (page - 1)));
            html.Append(" Page " + (page + 1) + " ");
            if (_More) html.Append(UI.Html.Button("Next page", UI.Html.Event("RETRIEVE", "VIEW") + "&" + PageField + "=" + (page + 1)));
            return html.ToString();
        }

        static string Html(string text)
        {
            return UI.Html.Encode(text);
        }
    }

    /// <summary>Buttons, each posting its ZZEventArgs and ZZEventStatus.</summary>
    public class WebBTNS
    {
        internal readonly List<(string Caption, string Args, string Status)> Buttons = new List<(string, string, string)>();
    }

    /// <summary>The record buttons; Edit, Update and Delete only for a Verified record.</summary>
    public class dbToolbar
    {
        public string BTNS_CODE { get; set; }
        public string UID_CODE { get; set; }
        public StreamContext Trans { get; set; }
        public string DATA_STATUS_CODE { get; set; } = "";
        public WebBTNS XWebBTNS { get; private set; } = new WebBTNS();

        public void Process()
        {
            XWebBTNS = new WebBTNS();
            var buttons = XWebBTNS.Buttons;
            foreach (var code in new[] { "First", "Prev", "Next", "Last", "Cancel" })
                buttons.Add((code, "RETRIEVE:" + code.ToUpperInvariant(), "VIEW"));
            buttons.Add(("New", "DEFAULT", "ADDNEW"));
            buttons.Add(("Add", "ADDNEW", "VIEW"));
            if (DATA_STATUS_CODE != "Verified") return;
            buttons.Add(("Edit", "RETRIEVE", "UPDATE"));
            buttons.Add(("Update", "UPDATE", "VIEW"));
            buttons.Add(("Delete", "DELETE", "VIEW"));
        }
    }

    /// <summary>Function and print buttons; none exist here, so BTNS stays null.</summary>
    public class ZZBTNS
    {
        public string BTNS_CODE { get; set; }
        public string UID_CODE { get; set; }
        public string BTN_CLASS_CODE { get; set; }
        public string VIEW_STAGEU_CODE { get; set; }
        public StreamContext Trans { get; set; }
        public string DATA_STATUS_CODE { get; set; }
        public WebBTNS BTNS { get; private set; }

        public void Process()
        {
        }
    }

    /// <summary>One HTML page with one POST form holding the screen's parts.</summary>
    public class Window
    {
        WebLookup _Lookup;
        XForm _Form = new XForm();
        WebCellsPanel _List;
        WebBTNS _ToolBar = new WebBTNS();

        public StreamContext Trans { get; set; }
        public string ZZLiveBlock { get; set; }
        public string LOGON_LANG { get; set; }
        public string DbName { get; set; }
        public string UID_CODE { get; set; } = "";
        public string Template { get; set; }
        public string VIEW_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; }
        public XStatus WindowsStatus { get; set; } = new XStatus();
        public List<LogisticException> Exceptions { get; set; } = new List<LogisticException>();

        /// <summary>The panels keep themselves in the session (dbTab); the page shows none of their values.</summary>
        public void AddPanels(WebPanels panels) { }
        public void AddLookUp(WebLookup lookup) { _Lookup = lookup; }
        public void AddWebForm(XForm form) { _Form = form; }
        public void AddWxfPanel(WebCellsPanel list) { _List = list; }
        public void AddToolBar(WebBTNS buttons) { _ToolBar = buttons; }

        /// <summary>Loads the posted value of each control, of the quick search and of its option.</summary>
        public void OnInit(HttpContext context)
        {
            foreach (var control in _Form.Objects.Concat(_Form.AuthObjects))
                control.Text = ZZGeneral.Request(context.Request, control.Name) ?? control.Text;
            if (_Lookup == null) return;
            _Lookup.Text = ZZGeneral.Request(context.Request, WebLookup.FieldName) ?? _Lookup.Text;
            if (_Lookup.XWebOption != null)
                _Lookup.XWebOption.Text = ZZGeneral.Request(context.Request, _Lookup.XWebOption.Name) ?? _Lookup.XWebOption.Text;
        }

        public void Render(HtmlTextWriter writer)
        {
            var status = string.Concat(XStatus.Kept.Select(n => "<input type=\"hidden\" name=\"" + n + "\" value=\"" + Html.Encode(WindowsStatus[n]) + "\">"));
            var page = new StringBuilder("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + Html.Encode(UID_CODE) + "</title></head><body>");
            // New posts no field values: its button submits this empty form.
            page.Append("<form id=\"zzblank\" method=\"post\">" + status + "</form>");
            page.Append("<form method=\"post\">" + status);
            if (Exceptions.Count > 0)
                page.Append("<ul class=\"zzexceptions\">" + string.Concat(Exceptions.Select(e => "<li>" + Html.Encode(e.Name) + ": " + Html.Encode(e.Logistic) + " " + Html.Encode(e.Refx) + "</li>")) + "</ul>");
            page.Append("<div class=\"zztoolbar\">");
            foreach (var button in _ToolBar.Buttons)
                page.Append(Html.Button(button.Caption, Html.Event(button.Args, button.Status), button.Args == "DEFAULT" ? " form=\"zzblank\"" : ""));
            page.Append("</div>");
            if (_Lookup != null)
                page.Append("<div class=\"zzlookup\">" + (_Lookup.XWebOption == null ? "" : _Lookup.XWebOption.Html())
                    + "<input type=\"text\" name=\"" + WebLookup.FieldName + "\" value=\"" + Html.Encode(_Lookup.Text) + "\">"
                    + Html.Button("Search", Html.Event("RETRIEVE:LOOKUP", "VIEW") + (_List == null ? "" : "&" + _List.PageField + "=0")) + "</div>");
            var hidden = new StringBuilder();
            page.Append("<table class=\"zzform\"><tr>");
            foreach (var control in _Form.Objects.OrderBy(c => c.Index).Concat(_Form.AuthObjects))
            {
                if (control.Hidden)
                {
                    hidden.Append(control.Html(VIEW_STATUS_CODE));
                    continue;
                }
                if (control.NEW_LINE) page.Append("</tr><tr>");
                page.Append("<td><label>" + Html.Encode(control.Caption) + (control.Compulsory ? " *" : "") + "</label></td><td>" + control.Html(VIEW_STATUS_CODE) + "</td>");
            }
            page.Append("</tr></table>" + hidden);
            if (_List != null && _List.IsRender) page.Append(_List.Html());
            page.Append("</form></body></html>");
            writer.Write(page.ToString());
        }
    }
}

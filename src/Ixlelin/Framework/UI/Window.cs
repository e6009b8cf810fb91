/*
 * Renders a page as one POST form and reads its post back, so values survive between requests as
 * hidden fields. Window.OnInit copies posted values into the registered form fields, the lookup
 * and the panels. Window.Render writes them out again, along with empty event fields that the zz
 * script fills on each click. WebPanels carries extra values as ZZPanel.* fields, and
 * WebCellsPanel runs a USQL query through ZZSQLStatement and ZZQLite into a paged grid whose row
 * clicks post PICKUP. Components must be added before OnInit, which must run before Render.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;

using Dot.StreamObject;

using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.UI
{
    /// <summary>Values a page keeps between posts, per (uid, key): strings, and VContexts stored as "uid.key.name".</summary>
    public class WebPanels : VContexts
    {
        public string this[string cUID_CODE, string cKey]
        {
            // Goes through the single-key VContexts indexer, so a missing pair reads as "".
            get { return this[cUID_CODE + "." + cKey]; }
            set { this[cUID_CODE + "." + cKey] = value; }
        }

        public void setValue(string cUID_CODE, string cKey, VContexts objValues)
        {
            // Flattens the map: setValue("P1", "ROW", {A: "1"}) stores "P1.ROW.A" = "1",
            // overwriting that key if present and leaving other keys alone.
            foreach (KeyValuePair<string, string> objValue in objValues) this[cUID_CODE + "." + cKey + "." + objValue.Key] = objValue.Value;
        }

        public VContexts getVContexts(string cUID_CODE, string cKey)
        {
            VContexts objValues = new VContexts();
            // The trailing '.' keeps "P1.ROWX.A" out of getVContexts("P1", "ROW"); prefix matching
            // ignores case.
            string _Prefix = cUID_CODE + "." + cKey + ".";
            foreach (KeyValuePair<string, string> objValue in this)
            {
                if (objValue.Key.StartsWith(_Prefix, StringComparison.OrdinalIgnoreCase)) objValues[objValue.Key.Substring(_Prefix.Length)] = objValue.Value;
            }
            return objValues;
        }
    }

    /// <summary>The fields of a page, its auth captions and its depends.</summary>
    public class XForm
    {
        public string UID_CODE { get; set; } = "";
        public string DbName { get; set; } = "";
        public List<AComponent> Objects { get; } = new List<AComponent>();
        public List<AComponent> AuthObjects { get; } = new List<AComponent>();
        public List<VContexts> Depends { get; private set; } = new List<VContexts>();

        public void AddObject(AComponent objComponent)
        {
            Objects.Add(objComponent);
        }

        public void AuthObject(AComponent objComponent)
        {
            AuthObjects.Add(objComponent);
        }

        public void AddXDepend(List<VContexts> objDepends)
        {
            // Replaces the list rather than appending to it.
            Depends = objDepends;
        }

        public void Render(HtmlTextWriter objTextWriter, string cVIEW_STATUS_CODE)
        {
            objTextWriter.Write("<div id=\"zzform\">\n");
            // OrderBy is stable, so fields with equal Index keep the order they were added;
            // AuthObjects are drawn in plain add order.
            foreach (AComponent objComponent in Objects.OrderBy(c => c.Index)) objComponent.Render(objTextWriter, cVIEW_STATUS_CODE);
            objTextWriter.Write("</div>\n<div id=\"auth\">\n");
            foreach (AComponent objComponent in AuthObjects) objComponent.Render(objTextWriter, cVIEW_STATUS_CODE);
            objTextWriter.Write("</div>\n");
        }
    }

    /// <summary>The page: one POST form with the status, panels, toolbar, lookup, fields, grid and messages.</summary>
    public class Window
    {
        /// <summary>
        /// zz(a, s, o, n, v) writes the event, its status and its options into the hidden fields,
        /// optionally sets field n to v, and submits. For DEFAULT it first blanks every input under
        /// #zzform, so the fields post empty.
        /// </summary>
        private const string SCRIPT = "function zz(a,s,o,n,v){var f=document.forms[0];f.ZZEventArgs.value=a;f.ZZEventStatus.value=s;"
            + "f.ZZEventOpts.value=o||'';if(n)f.elements[n].value=v;"
            + "if(a=='DEFAULT')document.querySelectorAll('#zzform input').forEach(function(e){e.value='';});f.submit();}";

        private HttpContext _HttpContext;
        private WebPanels _Panels = new WebPanels();
        private WebLookup _Lookup;
        private XForm _Form = new XForm();
        private WebCellsPanel _WxfPanel;
        private WebBTNS _Toolbar = new WebBTNS();

        public StreamContext Trans { get; set; }
        public string DbName { get; set; } = "";
        public string ZZLiveBlock { get; set; } = "";
        public string LOGON_LANG { get; set; } = "";
        public string UID_CODE { get; set; } = "";
        public string Template { get; set; } = "";
        public string VIEW_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";
        public XStatus WindowsStatus { get; set; } = new XStatus();
        public List<LogisticException> Exceptions { get; set; } = new List<LogisticException>();

        public void AddPanels(WebPanels objPanels) { _Panels = objPanels; }
        public void AddLookUp(WebLookup objLookup) { _Lookup = objLookup; }
        public void AddWebForm(XForm objForm) { _Form = objForm; }
        public void AddWxfPanel(WebCellsPanel objPanel) { _WxfPanel = objPanel; }
        public void AddToolBar(WebBTNS objToolbar) { _Toolbar = objToolbar; }

        /// <summary>Loads what was posted: the fields' Text, the lookup and the panels.</summary>
        public void OnInit(HttpContext objHttpContext)
        {
            _HttpContext = objHttpContext;
            HttpRequest objRequest = objHttpContext.Request;
            // Copies the list so that adding the lookup leaves _Form.Objects unchanged; AddWebForm
            // and AddLookUp must be called before this.
            List<AComponent> _Components = new List<AComponent>(_Form.Objects);
            if (_Lookup != null) _Components.AddRange(new AComponent[] { _Lookup, _Lookup.XWebOption });
            foreach (AComponent objComponent in _Components)
            {
                // A field absent from the post keeps its current Text instead of being cleared.
                objComponent.Text = objRequest[objComponent.Name] ?? objComponent.Text;
            }
            foreach (string _Key in objRequest.Params.AllKeys)
            {
                if (_Key == null || !_Key.StartsWith("ZZPanel.")) continue;
                // Strips the 8-character "ZZPanel." prefix that Render adds, so panel values
                // round-trip between posts.
                _Panels[_Key.Substring(8)] = objRequest[_Key];
            }
        }

        public void Render(HtmlTextWriter objTextWriter)
        {
            // SCRIPT contains braces, so it is passed as a format argument; inside the format
            // string itself it would make Write throw FormatException. _HttpContext comes from
            // OnInit, which must run first.
            objTextWriter.Write("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>{0}</title><script>{1}</script></head>\n"
                + "<body><form method=\"post\" action=\"{2}\">\n", HttpUtility.HtmlEncode(UID_CODE), SCRIPT, HttpUtility.HtmlAttributeEncode(_HttpContext.Request.FilePath));
            objTextWriter.Write(AComponent.Hidden("ZZLiveBlock", ZZLiveBlock) + AComponent.Hidden("LOGON_LANG", LOGON_LANG));
            // Needs WindowsStatus.OnInit to have run. Because WindowsStatus falls back to the
            // request, a posted view status is written back unless the action set a value.
            objTextWriter.Write(AComponent.Hidden("ZZVIEW_STATUS_CODE", WindowsStatus["ZZVIEW_STATUS_CODE"])
                + AComponent.Hidden("ZZVIEW_STAGEU_CODE", WindowsStatus["ZZVIEW_STAGEU_CODE"]));
            foreach (string _Name in new string[] { "ZZEventArgs", "ZZEventStatus", "ZZEventStage", "ZZEventOpts" })
            {
                // The event fields are always rendered empty, so an event is posted only by the
                // click that fills them through zz.
                objTextWriter.Write(AComponent.Hidden(_Name, ""));
            }
            foreach (KeyValuePair<string, string> objValue in _Panels) objTextWriter.Write(AComponent.Hidden("ZZPanel." + objValue.Key, objValue.Value));
            objTextWriter.Write("\n");
            // The toolbar, lookup and fields use the VIEW_STATUS_CODE property, not the value kept
            // in WindowsStatus.
            _Toolbar.Render(objTextWriter, VIEW_STATUS_CODE);
            if (_Lookup != null) _Lookup.Render(objTextWriter, VIEW_STATUS_CODE);
            _Form.Render(objTextWriter, VIEW_STATUS_CODE);
            // The grid is drawn only when one was added and IsRender is true.
            if (_WxfPanel != null && _WxfPanel.IsRender) _WxfPanel.Render(objTextWriter, VIEW_STATUS_CODE);
            foreach (LogisticException objException in Exceptions)
            {
                objTextWriter.Write("<p class=\"error\">{0}: {1} {2}</p>\n", HttpUtility.HtmlEncode(objException.Name),
                    HttpUtility.HtmlEncode(objException.Logistic), HttpUtility.HtmlEncode(objException.Refx));
            }
            objTextWriter.Write("</form></body></html>\n");
        }
    }

    /// <summary>The grid of a USQL query: PageSize rows of the current page, each posting PICKUP with its PK_DATA.</summary>
    public class WebCellsPanel : AComponent
    {
        private List<string[]> _Wheres = new List<string[]>();
        private Wxf _Wxf = new Wxf();
        private int _Page = 1;
        private int _Pages = 1;

        public string ZZMUKI_EDITION { get; set; } = "";
        public string UID_CODE { get; set; } = "";
        public string USQL_CODE { get; set; } = "";
        public string ZZEventArgs { get; set; } = "";
        public string Pointer_Value { get; set; } = "";
        public bool IsRender { get; set; }
        public bool WxfLook_Up { get; set; }
        public int PageSize { get; set; } = 15;
        /// <summary>The grid's state between posts: its PAGE.</summary>
        public VContexts VIEW_STATUS { get; set; } = new VContexts();

        public void OnInit(HttpContext objHttpContext)
        {
            // The page number comes from the hidden Name_PAGE field, which Render writes and the
            // page links set; Process clamps it.
            VIEW_STATUS["PAGE"] = objHttpContext.Request[Name + "_PAGE"];
        }

        public void AddXWhereClause(string cKind, string cColumns, string cValue)
        {
            // Clauses are only stored here and applied in Process, once the USQL columns are
            // known.
            _Wheres.Add(new string[] { cKind, cColumns, cValue });
        }

        public void Process()
        {
            ZZSQLStatement objSQLStatement = new ZZSQLStatement();
            objSQLStatement.Trans = Trans;
            objSQLStatement.UID_CODE = UID_CODE;
            // ZZSQLStatement.Process yields a new ZZQLite with its columns loaded. The stored
            // clauses can only be added after this, because AddXWhereClause resolves column names
            // against those columns.
            objSQLStatement.Process(USQL_CODE);
            ZZQLite objZZQLite = objSQLStatement.oZZQLite;
            foreach (string[] _Where in _Wheres) objZZQLite.AddXWhereClause(_Where[0], _Where[1], _Where[2]);
            objZZQLite.Make();

            ZZCOLUMN objZZCOLUMN = new ZZCOLUMN();
            objZZCOLUMN.Trans = Trans;
            _Wxf.XDeclareStart();
            List<AttributeMapping> _Keys = new List<AttributeMapping>();
            foreach (AttributeMapping objAttributeMapping in objZZQLite.AttributeMappings)
            {
                _Wxf.XDeclare(objAttributeMapping);
                objZZCOLUMN.getDefault(objAttributeMapping.TableName, objAttributeMapping.ColumnName);
                // One ZZCOLUMN is reused for every column, so PK_COLUMN_BIT is read right after
                // each getDefault call.
                if (objZZCOLUMN.PK_COLUMN_BIT) _Keys.Add(objAttributeMapping);
            }
            _Wxf.XDeclareFinal();
            QueryRows _QueryRows = new QueryRows(Trans);
            _QueryRows.CommandText = objZZQLite.SQLStatement;
            _QueryRows.Open();
            for (; !_QueryRows.EOF; _QueryRows.MoveNext())
            {
                _Wxf.AddNew();
                // Query columns are read by position, matching the order of the mappings in the
                // SELECT that Make built.
                for (int j = 0; j < objZZQLite.AttributeMappings.Count; j++) _Wxf[objZZQLite.AttributeMappings[j].Name] = _QueryRows[j];
                // Each key column contributes "COLUMN=value" passed through
                // ZZGeneral.Base64Encoder, and the parts are joined by '|', the layout Spliter
                // reads. With no key columns, PK_DATA is "".
                _Wxf.PK_DATA = String.Join("|", _Keys.ConvertAll(k => ZZGeneral.Base64Encoder(k.ColumnName + "=" + _Wxf[k.Name])));
                _Wxf.Update();
            }
            _QueryRows.Close();
            // Ceiling division: 31 rows with PageSize 15 give (31 + 14) / 15 = 3 pages, and no
            // rows still give 1 page.
            _Pages = Math.Max(1, (_Wxf.Rows.Count + PageSize - 1) / PageSize);
            // A missing or non-numeric PAGE reads as 0 and becomes 1, while 9 with 3 pages becomes
            // 3. The clamped value is stored back, so Render and the next post agree.
            _Page = Math.Min(Math.Max(VIEW_STATUS.getInteger("PAGE"), 1), _Pages);
            VIEW_STATUS["PAGE"] = _Page.ToString();
        }

        public override void Render(HtmlTextWriter objTextWriter, string cVIEW_STATUS_CODE)
        {
            objTextWriter.Write("<table id=\"{0}\" border=\"1\"><tr><th></th>", Enc(Name));
            // The last column of _Wxf is left out of the header and of each row's cells.
            for (int i = 0; i < _Wxf.Columns.Count - 1; i++) objTextWriter.Write("<th>{0}</th>", Enc(_Wxf.Columns[i].Caption));
            objTextWriter.Write("</tr>\n");
            foreach (DataRow objRow in _Wxf.Rows.Cast<DataRow>().Skip((_Page - 1) * PageSize).Take(PageSize))
            {
                string _PK_DATA = (string) objRow["PK_DATA"];
                // A row click posts PICKUP with the row's PK_DATA as ZZEventOpts, and the row
                // equal to Pointer_Value gets a "&gt;" marker.
                objTextWriter.Write("<tr onclick=\"zz('PICKUP','',{0})\"><td>{1}</td>", Js(_PK_DATA), _PK_DATA == Pointer_Value ? "&gt;" : "");
                for (int i = 0; i < _Wxf.Columns.Count - 1; i++) objTextWriter.Write("<td>{0}</td>", Enc(Convert.ToString(objRow[i])));
                objTextWriter.Write("</tr>\n");
            }
            // Writes the current page as the hidden Name_PAGE field, which OnInit reads on the
            // next post.
            objTextWriter.Write("</table>\n<p>" + Hidden(Name + "_PAGE", _Page.ToString()));
            for (int i = 1; i <= _Pages; i++)
            {
                // Other pages link through zz('ACTIVETAB', '', '', 'Name_PAGE', i), which sets
                // that hidden field to i before submitting; the current page is plain text.
                objTextWriter.Write(i == _Page ? "{0} " : "<a href=\"#\" onclick=\"zz('ACTIVETAB','','','{1}_PAGE',{0})\">{0}</a> ", i, Enc(Name));
            }
            objTextWriter.Write("</p>\n");
        }
    }
}

/*
 * Holds the page-level pieces an action assembles before rendering: status values backed by the
 * request, captions, panels, toolbar buttons, depends, custom fields, and a splitter for posted
 * key strings. The loaders derived from BLogic read framework tables through VContexts.Query using
 * their inherited Trans. Each Process call replaces its previous result list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

using Dot.StreamObject;

using Ixlelin.Framework.Business;
using Ixlelin.Framework.UI;

namespace Ixlelin.Framework
{
    /// <summary>The status of a page: what the page sets, else Request[name]; IsPostBack is "YES" on a POST.</summary>
    public class XStatus : VContexts
    {
        private HttpContext _HttpContext;

        public void OnInit(HttpContext objHttpContext)
        {
            _HttpContext = objHttpContext;
        }

        public new string this[string cName]
        {
            get
            {
                // Values set on the status win over the request, and key lookup ignores case, but
                // the "IsPostBack" name below must match exactly.
                if (ContainsKey(cName)) return base[cName];
                if (cName == "IsPostBack") return _HttpContext.Request.HttpMethod == "POST" ? "YES" : "";
                // Falls through to HttpRequest's indexer, so OnInit must have run first; this is
                // how Window.Render writes back a posted ZZVIEW_STATUS_CODE.
                return _HttpContext.Request[cName] ?? "";
            }
            set { base[cName] = value; }
        }
    }

    public class ZZCaptions
    {
        private VContexts _Captions = new VContexts();

        public string DbName { get; set; } = "";

        public void LoadCaption()
        {
            foreach (VContexts objRow in VContexts.Query(new StreamContext(DbName), "SELECT * FROM ZZCAPTION"))
            {
                // Keys are "UID_CODE.LABEL_ID". LoadCaption opens its own StreamContext on DbName,
                // and a later row with the same key replaces an earlier one.
                _Captions[objRow["UID_CODE"] + "." + objRow["LABEL_ID"]] = objRow["CAPTION"];
            }
        }

        /// <summary>The ZZCAPTION text of the label, else the label id.</summary>
        public string Caption(string cUID_CODE, string cLABEL_ID)
        {
            string _Caption = _Captions[cUID_CODE + "." + cLABEL_ID];
            // A missing or empty caption falls back to the label id itself.
            return _Caption == "" ? cLABEL_ID : _Caption;
        }
    }

    public class dbTab : BLogic
    {
        public string UID_CODE { get; set; } = "";
        public WebPanels Panels { get; private set; }

        public void Create()
        {
            Panels = new WebPanels();
        }
    }

    /// <summary>The buttons of the ';'-separated BTNS_CODE sets (of BTN_CLASS_CODE when set) that fit DATA_STATUS_CODE.</summary>
    public class ZZBTNS : BLogic
    {
        public string BTNS_CODE { get; set; } = "";
        public string UID_CODE { get; set; } = "";
        public string BTN_CLASS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";
        public string DATA_STATUS_CODE { get; set; } = "";
        public List<VContexts> BTNS { get; private set; }

        public WebBTNS XWebBTNS
        {
            // Each get builds a new WebBTNS over the same list, so Process must run first or BTNS
            // is null.
            get { return new WebBTNS { BTNS = BTNS }; }
        }

        public void Process()
        {
            BTNS = new List<VContexts>();
            // An empty BTNS_CODE still splits into one "" code, and a code listed twice adds its
            // buttons twice.
            foreach (string _Code in BTNS_CODE.Split(';'))
            {
                // An empty BTN_CLASS_CODE makes "@p1 = ''" true, so every class matches; rows with
                // an empty DATA_STATUS_CODE show in every data status.
                BTNS.AddRange(VContexts.Query(Trans, "SELECT * FROM ZZBTNS WHERE BTNS_CODE = @p0 AND (@p1 = '' OR BTN_CLASS_CODE = @p1)"
                    + " AND (DATA_STATUS_CODE = '' OR DATA_STATUS_CODE = @p2) ORDER BY ORDINAL", _Code, BTN_CLASS_CODE, DATA_STATUS_CODE));
            }
        }
    }

    public class dbToolbar : ZZBTNS
    {
    }

    public class XOption : BLogic
    {
        public string UID_CODE { get; set; } = "";
    }

    public class XDepend : BLogic
    {
        public string UID_CODE { get; set; } = "";
        public List<VContexts> Depends { get; private set; } = new List<VContexts>();

        public void Process()
        {
            Depends = VContexts.Query(Trans, "SELECT * FROM ZZDEPEND WHERE UID_CODE = @p0", UID_CODE);
        }
    }

    /// <summary>The custom fields (ZZCDF) of a page.</summary>
    public class ZZCDF : BLogic
    {
        public string UID_CODE { get; set; } = "";
        public List<VContexts> ZZCDFS { get; private set; } = new List<VContexts>();

        public void Process()
        {
            ZZCDFS = VContexts.Query(Trans, "SELECT * FROM ZZCDF WHERE UID_CODE = @p0 ORDER BY ORDINAL", UID_CODE);
        }
    }

    /// <summary>Splits "k=v|k=v" (each part Base64 when DecodeBase64) into its values.</summary>
    public class Spliter : VContexts
    {
        private string _Value;

        public Spliter(string cValue)
        {
            _Value = cValue ?? "";
        }

        public char Separator { get; set; } = '|';
        public char Separatorb { get; set; } = '=';
        public bool DecodeBase64 { get; set; }

        public void Split()
        {
            foreach (string _Part in _Value.Split(Separator))
            {
                // Each part is decoded before the split, so a key and its value are encoded
                // together. A part that is not valid Base64 makes Convert.FromBase64String throw
                // FormatException.
                string _Pair = DecodeBase64 ? Encoding.UTF8.GetString(Convert.FromBase64String(_Part)) : _Part;
                int i = _Pair.IndexOf(Separatorb);
                // The i > 0 test skips parts without Separatorb and parts that start with it. Only
                // the first Separatorb splits, so "B=x=y" gives B = "x=y".
                if (i > 0) this[_Pair.Substring(0, i)] = _Pair.Substring(i + 1);
            }
        }
    }
}

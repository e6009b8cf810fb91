/*
 * Draws the fields of a page as plain HTML, with each component writing its own markup into an
 * HtmlTextWriter for the current view status. Names, text and captions are HTML-encoded, and
 * values placed in onclick handlers are first made into JavaScript string literals. Buttons and
 * the lookup post through the page's zz script, with an event string that BaseAction.Process later
 * dispatches.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;

using Dot.StreamObject;

namespace Ixlelin.Framework.UI
{
    /// <summary>A field of a page, drawn as plain HTML for the view status.</summary>
    public class AComponent
    {
        public string Name { get; set; } = "";
        public string Text { get; set; } = "";
        public string Caption { get; set; } = "";
        public string STATUS_CODE { get; set; } = "";
        public string VIEW_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";
        public string OnBlurEvents { get; set; } = "";
        public int Length { get; set; }
        public int Height { get; set; }
        public int Decimal_Point { get; set; }
        public int COLSPAN { get; set; }
        public int ROWSPAN { get; set; }
        public int Index { get; set; }
        public bool Compulsory { get; set; }
        public bool NEW_LINE { get; set; }
        public bool NEW_CELL { get; set; }
        public bool LINE_REVEAL { get; set; }
        public StreamContext Trans { get; set; }
        public string DbName { get; set; } = "";

        /// <summary>
        /// Subclasses override only this to change the input type; Render checks for "checkbox" to
        /// switch to the Y/checked handling.
        /// </summary>
        protected virtual string InputType
        {
            get { return "text"; }
        }

        public static string Hidden(string cName, string cValue)
        {
            return "<input type=\"hidden\" name=\"" + Enc(cName) + "\" value=\"" + Enc(cValue) + "\">";
        }

        protected static string Enc(string cValue)
        {
            return HttpUtility.HtmlEncode(cValue);
        }

        /// <summary>A JavaScript string literal, in an attribute.</summary>
        protected static string Js(string cValue)
        {
            // Two encodings in order: JavaScriptStringEncode escapes quotes and backslashes for
            // the script, then HtmlEncode lets the quoted literal sit inside a double-quoted
            // attribute. For example, O'Neil becomes 'O\'Neil', then &#39;O\&#39;Neil&#39;.
            return Enc("'" + HttpUtility.JavaScriptStringEncode(cValue) + "'");
        }

        /// <summary>Editable when STATUS_CODE lists the view status ("" counts as VIEW), a hidden field when HIDDEN, else read-only.</summary>
        public virtual void Render(HtmlTextWriter objTextWriter, string cVIEW_STATUS_CODE)
        {
            if (STATUS_CODE == "HIDDEN")
            {
                objTextWriter.Write(Hidden(Name, Text));
                return;
            }
            // STATUS_CODE is a comma list of the view statuses in which the field is editable. For
            // example, "ADDNEW,UPDATE" is editable under UPDATE but read-only under "", which
            // counts as VIEW.
            bool bEdit = Array.IndexOf(STATUS_CODE.Split(','), cVIEW_STATUS_CODE == "" ? "VIEW" : cVIEW_STATUS_CODE) >= 0;
            bool bCheck = InputType == "checkbox";
            // A checkbox always posts "Y" and is checked only when Text is "Y"; maxlength is
            // written only when Length is positive.
            objTextWriter.Write("<p><label for=\"{0}\">{1}{2}</label> <input type=\"{3}\" id=\"{0}\" name=\"{0}\" value=\"{4}\"{5}{6}{7}></p>\n",
                Enc(Name), Enc(Caption), Compulsory ? " *" : "", InputType, Enc(bCheck ? "Y" : Text),
                bCheck && Text == "Y" ? " checked" : "", Length > 0 ? " maxlength=\"" + Length + "\"" : "", bEdit ? "" : " readonly");
        }
    }

    public class WebTextBox : AComponent
    {
    }

    public class WebDateBox : AComponent
    {
        protected override string InputType { get { return "date"; } }
    }

    public class WebCheckBox : AComponent
    {
        protected override string InputType { get { return "checkbox"; } }
    }

    public class WebFloatBox : AComponent
    {
        protected override string InputType { get { return "number"; } }
    }

    public class WebHideBox : AComponent
    {
        /// <summary>
        /// Ignores both STATUS_CODE and the view status, so the field is always hidden.
        /// </summary>
        public override void Render(HtmlTextWriter objTextWriter, string cVIEW_STATUS_CODE)
        {
            objTextWriter.Write(Hidden(Name, Text));
        }
    }

    /// <summary>A caption and its text, never posted.</summary>
    public class WebCaption : AComponent
    {
        public override void Render(HtmlTextWriter objTextWriter, string cVIEW_STATUS_CODE)
        {
            objTextWriter.Write("<p>{0}: <span id=\"{1}\">{2}</span></p>\n", Enc(Caption), Enc(Name), Enc(Text));
        }
    }

    /// <summary>The column choice of the lookup.</summary>
    public class WebOption : AComponent
    {
        private List<string[]> _Options = new List<string[]>();

        public void Add(string cValue, string cCaption)
        {
            _Options.Add(new string[] { cValue, cCaption });
        }

        /// <summary>HIDDEN: a hidden field of Text, else of the first option; otherwise a choice of the options.</summary>
        public override void Render(HtmlTextWriter objTextWriter, string cVIEW_STATUS_CODE)
        {
            if (STATUS_CODE == "HIDDEN")
            {
                // Text wins when set. With no Text, the first option's value is posted, and with
                // no options at all the value is "".
                objTextWriter.Write(Hidden(Name, Text != "" || _Options.Count == 0 ? Text : _Options[0][0]));
                return;
            }
            objTextWriter.Write("<select name=\"{0}\">", Enc(Name));
            foreach (string[] _Option in _Options)
            {
                // The option whose value equals Text exactly, case included, is marked selected.
                objTextWriter.Write("<option value=\"{0}\"{1}>{2}</option>", Enc(_Option[0]), _Option[0] == Text ? " selected" : "", Enc(_Option[1]));
            }
            objTextWriter.Write("</select>");
        }
    }

    /// <summary>The lookup: its column choice, the text to find and the button that posts LOOKUP.</summary>
    public class WebLookup : AComponent
    {
        public WebLookup()
        {
            // The fixed name lets Window.OnInit read the posted search text back from Txt_Lookup.
            Name = "Txt_Lookup";
        }

        public string UGET_CODE { get; set; } = "";
        public WebOption XWebOption { get; set; } = new WebOption();

        public override void Render(HtmlTextWriter objTextWriter, string cVIEW_STATUS_CODE)
        {
            objTextWriter.Write("<p id=\"lookup\">");
            XWebOption.Render(objTextWriter, cVIEW_STATUS_CODE);
            // The button posts LOOKUP with an empty status; BaseAction.Process has no LOOKUP case,
            // so the event reaches OnRetrieve("LOOKUP").
            objTextWriter.Write(" <input type=\"text\" name=\"{0}\" value=\"{1}\"> <button type=\"button\" onclick=\"zz('LOOKUP','')\">Find</button></p>\n",
                Enc(Name), Enc(Text));
        }
    }

    /// <summary>The buttons of a toolbar; those of the view status are drawn.</summary>
    public class WebBTNS : AComponent
    {
        public List<VContexts> BTNS { get; set; } = new List<VContexts>();

        public override void Render(HtmlTextWriter objTextWriter, string cVIEW_STATUS_CODE)
        {
            objTextWriter.Write("<p id=\"toolbar\">");
            foreach (VContexts objBTN in BTNS)
            {
                // A button shows only on an exact match between its VIEW_STATUS_CODE and the view
                // status, with "" counting as VIEW; AComponent.Render instead checks a comma list.
                if (objBTN["VIEW_STATUS_CODE"] != (cVIEW_STATUS_CODE == "" ? "VIEW" : cVIEW_STATUS_CODE)) continue;
                // EVENT_ARGS becomes ZZEventArgs on post, such as "UPDATE" or "ACTION;CODE", which
                // BaseAction.Process then dispatches.
                objTextWriter.Write("<button type=\"button\" name=\"{0}\" onclick=\"zz({1},{2})\">{3}</button> ",
                    Enc(objBTN["BTN_CODE"]), Js(objBTN["EVENT_ARGS"]), Js(objBTN["EVENT_STATUS"]), Enc(objBTN["CAPTION"]));
            }
            objTextWriter.Write("</p>\n");
        }
    }
}

using System.Web;
using System.Web.UI;

using Dot.StreamObject;

namespace Ixlelin.Framework.Business
{
    /// <summary>Business logic on the context of one request: its transaction, live session and user.</summary>
    public class BLogic
    {
        public StreamContext Trans { get; set; }
        public string ZZLiveBlock { get; set; } = "";
        public string ZZLOGON_ID { get; set; } = "";
    }

    /// <summary>The action of a page: OnInit reads the request, Process runs the posted event, Render writes the page.</summary>
    public abstract class BaseAction : BLogic
    {
        public string DbName { get; set; } = "";
        public string ZZEventArgs { get; set; } = "";
        public string ZZVIEW_STATUS_CODE { get; set; } = "";

        public abstract void OnInit(HttpContext objHttpContext);
        public abstract void OnRetrieve(string cDefined_Code);
        public abstract void OnDefault();
        public abstract void OnAddNew();
        public abstract void OnUpdate();
        public abstract void OnDelete();
        public abstract void OnUserDef(string cAction_Code, string cDefined_Code);
        public abstract void Render(HtmlTextWriter objTextWriter);

        /// <summary>Runs the event: DEFAULT, ADDNEW, UPDATE, DELETE, "ACTION;CODE", else a retrieve (FIRST, NEXT, LOOKUP, ...).</summary>
        public virtual void Process()
        {
            string[] _Args = ZZEventArgs.Split(';');
            if (_Args.Length > 1)
            {
                OnUserDef(_Args[0], _Args[1]);
                return;
            }
            switch (ZZEventArgs)
            {
                case "DEFAULT": OnDefault(); break;
                case "ADDNEW": OnAddNew(); break;
                case "UPDATE": OnUpdate(); break;
                case "DELETE": OnDelete(); break;
                default: OnRetrieve(ZZEventArgs); break;
            }
        }
    }
}

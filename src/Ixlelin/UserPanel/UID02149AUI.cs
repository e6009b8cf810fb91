/*
 * Drives the UID02149A panel. It passes browser events between the view object (UID02149AV) and
 * the model (UID02149AM), using UID02149AE as the record that moves between them. OnInit copies
 * settings from the view into the base class and the model. Process opens a writeable
 * StreamContext, gives it to the model, initializes the model and runs base.Process; any exception
 * is stored in the view's Exceptions and the work is rolled back, and the context is always
 * closed. Each handler calls one model method and commits through base.Trans only when the result
 * carries no exceptions. It then copies the entity and the event status and stage into the view,
 * and always copies the exception list into the view. Render pulls the values back out of the view
 * before writing the HTML.
 */
using System;
using System.Web;
using System.Web.UI;



using Dot.StreamObject;

using Ixlelin.Framework;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Session;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;

namespace Ixlelin.UserPanel
{
	public class UID02149AUI : BaseAction
	{
    #region Declare global variable

    private const string ZFILE_NAME = "UID02149AC";
    private const string IXLELIN_EDITION = "MIN";

    /// <summary>
    /// This is a field, so the UDEF_CODE and Data set by one handler are still there for later
    /// calls on the same instance, such as the OnRetrieve("NEXT") made from OnDelete.
    /// </summary>
    private XEventArgs _XEventArgs = new XEventArgs();
	private UID02149AM _UID02149AM = new UID02149AM() ;
		
	private WebLookup objWebLookup = new WebLookup();
	private WebOption objWebOption = new WebOption();
	private WebCellsPanel oWebWxfPanel = new WebCellsPanel();
		
	private ZZCaptions _Captions = new ZZCaptions();
	private UID02149AV _UID02149AV = new UID02149AV();

  #endregion
      
  #region Custom Function

    /// <summary>
    /// Prepares the search or key for cDefined_Code, asks the model to retrieve, and puts the
    /// result in the view only when it comes back "Verified". The exceptions are copied to the view
    /// either way.
    /// </summary>
    public override void OnRetrieve(string cDefined_Code)
		{
      _XEventArgs.UDEF_CODE = cDefined_Code;


      UID02149AE _UID02149AE = _UID02149AV.Entity ;

      #region Manage Retrieves Events 
      //Hold Last Search Condition
      if (cDefined_Code == "LOOKUP")
      {
        // There are three lookup cases. An empty option searches SALES_TERM. A named column
        // searches that column. ZZLOOKUP_ANY_COLUMN searches every listed column. In all three the
        // lookup text and column are saved in ZZPanels, so ACTIVETAB can restore them.
        if (_UID02149AV.ZZWebOption != "")
        {
          if (_UID02149AV.ZZWebOption != "ZZLOOKUP_ANY_COLUMN")
          {
            _XEventArgs.Data["LOOKUP_DATA"] = _UID02149AV.ZZLookup;
            _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = _UID02149AV.ZZWebOption;

            _UID02149AV.ZZPanels["UID02149A", "lookup"] = _UID02149AV.ZZLookup;
            _UID02149AV.ZZPanels["UID02149A", "column"] = _UID02149AV.ZZWebOption;
          }
          else
          {
            // Builds ";SALTERM.SALES_TERM;SALTERM.TERM_NAME01", with a leading ';' before each
            // table.column pair. The panel stores the marker itself rather than this list.
            string columns = "" ;

							columns += ";" + "SALTERM" + "." + "SALES_TERM" ;
							columns += ";" + "SALTERM" + "." + "TERM_NAME01" ;

            _XEventArgs.Data["LOOKUP_DATA"] = _UID02149AV.ZZLookup;
            _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = columns;

            _UID02149AV.ZZPanels["UID02149A", "lookup"] = _UID02149AV.ZZLookup;
            _UID02149AV.ZZPanels["UID02149A", "column"] = "ZZLOOKUP_ANY_COLUMN";
          }
        }
        else
        {
          _XEventArgs.Data["LOOKUP_DATA"] = _UID02149AV.ZZLookup;
          _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = "SALES_TERM";
          _UID02149AV.ZZPanels["UID02149A", "lookup"] = _UID02149AV.ZZLookup;
          _UID02149AV.ZZPanels["UID02149A", "column"] = _UID02149AV.ZZWebOption;
        }  
      }
      if (cDefined_Code == "PICKUP")
      {
        // ZZEventOpts holds '|'-separated name=value pairs that are Base64-decoded during the
        // split; only the SALES_TERM value is used here.
        Spliter _ZZSpliter = new Spliter(_UID02149AV.ZZEventOpts);
        _ZZSpliter.Separator = '|';
        _ZZSpliter.Separatorb = '=';
        _ZZSpliter.DecodeBase64 = true;
        _ZZSpliter.Split();
		
      _UID02149AE.SALES_TERM = _ZZSpliter["SALES_TERM"];
      
      }
      #endregion

      #region Manage Actived Event
      // Restores the saved lookup, column, stage, view status and key when the tab becomes active
      // again, so the retrieve below runs against the previous state.
      if (cDefined_Code == "ACTIVETAB")
      {
        _UID02149AV.ZZLookup = _UID02149AV.ZZPanels["UID02149A","lookup"];
        _UID02149AV.ZZWebOption = _UID02149AV.ZZPanels["UID02149A","column"];

        _UID02149AV.ZZEventStage = _UID02149AV.ZZPanels["UID02149A", "stage"];
        oWebWxfPanel.VIEW_STATUS = _UID02149AV.ZZPanels.getVContexts("UID02149A", "view_status");
	 		
        _UID02149AE.SALES_TERM = _UID02149AV.ZZPanels["UID02149A", "XSALES_TERM"];
      }
      #endregion

			{
				ZZTrace.Debug(ZFILE_NAME , "...123456...DATA_STATUS_CODE1 ");

				// All codes, including ones with no branch above such as "NEXT", reach this call
				// with the entity and the event args as prepared.
				UID02149AE _UID02149AE2 = _UID02149AM.Retrieves(_XEventArgs, _UID02149AE);

				ZZTrace.Debug(ZFILE_NAME , "...123456...DATA_STATUS_CODE2 " + _UID02149AE2.DATA_STATUS_CODE);
				foreach (LogisticException le in _UID02149AE2.Exceptions) 
				{
					ZZTrace.Debug(ZFILE_NAME , "...123456...Exceptions " + le.Name + " - " + le.Logistic + " - " + le.Refx);
				}
				ZZTrace.Debug(ZFILE_NAME , "...123456...Count " + _UID02149AE2.Exceptions.Count);
				
				ZZTrace.Debug(ZFILE_NAME , _UID02149AE2.SALES_TERM);

      // Both branches accept the result only when the status reads "Verified"; otherwise the view
      // keeps its previous entity.
      if (cDefined_Code == "LOOKUP")
      {
        if (_UID02149AE2.DATA_STATUS_CODE == "Verified")
        {
          _UID02149AV.Entity = _UID02149AE2 ;
          _UID02149AV.ZZVIEW_STATUS_CODE = _UID02149AV.ZZEventStatus ;
          _UID02149AV.ZZVIEW_STAGEU_CODE = _UID02149AV.ZZEventStage;
        }
      }
      else
      {
        if (_UID02149AE2.DATA_STATUS_CODE == "Verified")
        {
				  _UID02149AV.Entity = _UID02149AE2 ;
          _UID02149AV.ZZVIEW_STATUS_CODE = _UID02149AV.ZZEventStatus ;
          _UID02149AV.ZZVIEW_STAGEU_CODE = _UID02149AV.ZZEventStage;
        }
      }
      // Copied whether or not the record was accepted, so failed retrieves still show their
      // errors.
      _UID02149AV.Exceptions = _UID02149AE2.Exceptions;
      }
		}

    public override void OnDefault()
		{
      // The default result is committed and shown only when it has no exceptions; otherwise the
      // view keeps the old entity but receives the errors.
      UID02149AE _UID02149AE = _UID02149AM.Default(_UID02149AV.Entity);

      if (_UID02149AE.Exceptions.Count == 0)
      {
        base.Trans.Commit();

        _UID02149AV.Entity = _UID02149AE;
        _UID02149AV.ZZVIEW_STATUS_CODE = _UID02149AV.ZZEventStatus ;
        _UID02149AV.ZZVIEW_STAGEU_CODE = _UID02149AV.ZZEventStage;
      }
      _UID02149AV.Exceptions = _UID02149AE.Exceptions;
		}
    
    public override void OnUpdate()
		{
      // Logs the status and each exception before the commit decision, so a failed update is still
      // traced.
      UID02149AE _UID02149AE = _UID02149AM.Update(_UID02149AV.Entity);

			ZZTrace.Debug(ZFILE_NAME , "...123456...DATA_STATUS_CODE2 " + _UID02149AE.DATA_STATUS_CODE);
			foreach (LogisticException le in _UID02149AE.Exceptions) 
			{
				ZZTrace.Debug(ZFILE_NAME , "...123456...Exceptions " + le.Name + " - " + le.Logistic + " - " + le.Refx);
			}
			ZZTrace.Debug(ZFILE_NAME , "...123456...Count " + _UID02149AE.Exceptions.Count);
			
      if (_UID02149AE.Exceptions.Count == 0)
      {
        base.Trans.Commit();

        _UID02149AV.Entity = _UID02149AE;
        _UID02149AV.ZZVIEW_STATUS_CODE = _UID02149AV.ZZEventStatus ;
        _UID02149AV.ZZVIEW_STAGEU_CODE = _UID02149AV.ZZEventStage;
      }
      _UID02149AV.Exceptions = _UID02149AE.Exceptions;
		}

		/// <summary>
		/// Follows the same path as OnUpdate: trace, commit only on zero exceptions, then publish
		/// the entity.
		/// </summary>
		public override void OnAddNew()
		{
      UID02149AE _UID02149AE = _UID02149AM.AddNew(_UID02149AV.Entity);

			ZZTrace.Debug(ZFILE_NAME , "...123456...DATA_STATUS_CODE2 " + _UID02149AE.DATA_STATUS_CODE);
			foreach (LogisticException le in _UID02149AE.Exceptions) 
			{
				ZZTrace.Debug(ZFILE_NAME , "...123456...Exceptions " + le.Name + " - " + le.Logistic + " - " + le.Refx);
			}
			ZZTrace.Debug(ZFILE_NAME , "...123456...Count " + _UID02149AE.Exceptions.Count);
			
      if (_UID02149AE.Exceptions.Count == 0)
      {
        base.Trans.Commit();

        _UID02149AV.Entity = _UID02149AE;
        _UID02149AV.ZZVIEW_STATUS_CODE = _UID02149AV.ZZEventStatus ;
        _UID02149AV.ZZVIEW_STAGEU_CODE = _UID02149AV.ZZEventStage;
      }
      _UID02149AV.Exceptions = _UID02149AE.Exceptions;
		}

    /// <summary>
    /// After a delete is committed, the view is not given the delete result. OnRetrieve("NEXT")
    /// loads the record shown next, and its exceptions are then replaced by the delete's
    /// exceptions.
    /// </summary>
    public override void OnDelete()
		{
      UID02149AE _UID02149AE = _UID02149AM.Delete(_UID02149AV.Entity);

      if (_UID02149AE.Exceptions.Count == 0)
      {
        base.Trans.Commit();
      
        OnRetrieve("NEXT");
        _UID02149AV.ZZVIEW_STATUS_CODE = _UID02149AV.ZZEventStatus ;
        _UID02149AV.ZZVIEW_STAGEU_CODE = _UID02149AV.ZZEventStage;
      }
      _UID02149AV.Exceptions = _UID02149AE.Exceptions;
		}

    /// <summary>
    /// Fills the shared event args with the action, the code, the current view status and the panel
    /// name. It does not commit here; on success only the view is updated.
    /// </summary>
    public override void OnUserDef(string cAction_Code, string cDefined_Code)
    {
      _XEventArgs.UDEF_CODE = cDefined_Code;
      _XEventArgs.Events = cAction_Code;
      _XEventArgs.STATUS_CODE = _UID02149AV.ZZVIEW_STATUS_CODE;
      _XEventArgs.Sender = "UID02149A";

      UID02149AE _UID02149AE = _UID02149AM.UserDefine(_XEventArgs, _UID02149AV.Entity);

      if (_UID02149AE.Exceptions.Count == 0)
      {
        _UID02149AV.Entity = _UID02149AE;
        _UID02149AV.ZZVIEW_STATUS_CODE = _UID02149AV.ZZEventStatus ;
        _UID02149AV.ZZVIEW_STAGEU_CODE = _UID02149AV.ZZEventStage;

        ZZTrace.Debug(ZFILE_NAME , cAction_Code + "," + cDefined_Code);
      }
      _UID02149AV.Exceptions = _UID02149AE.Exceptions;
    }

      #endregion    
    
    public override void Process()
    {
      try
      {
        // Trans must be set on both base and model before Initialize and base.Process, because the
        // handlers commit through base.Trans.
        base.Trans = new StreamContext(base.DbName);
        base.Trans.Writeable = true;

        _UID02149AM.Trans = base.Trans;
        _UID02149AM.ZZLiveBlock = _UID02149AV.ZZLiveBlock; 
        _UID02149AM.Initialize();
        
        base.Process();

        ZZTrace.Debug(ZFILE_NAME , "Process");
      }
      catch (LogisticException ex)
      {
        _UID02149AV.Exceptions.Add(ex);

        ZZTrace.Error(ZFILE_NAME, ex);

        try
        {
          
          base.Trans.RollBack();
        }
        catch (Exception exceptx)
        {
          ZZTrace.Error(ZFILE_NAME, exceptx);
        }
      }
      catch (Exception ex)
      {
        // Any other exception is wrapped as a LogisticException made from this file's name, the
        // exception type name and the message, so the view shows it like a business error. A
        // failed rollback is ignored here.
        _UID02149AV.Exceptions.Add(new LogisticException(ZFILE_NAME, ex.GetType().Name, ex.Message));
        ZZTrace.Error(ZFILE_NAME, ex);

        try
        {
          base.Trans.RollBack();
        }
        catch (Exception)
        {
        }
      }
      finally
      {
        // Runs on success and on failure, so the context is closed after every request.
        base.Trans.Close();

        ZZTrace.Debug(ZFILE_NAME , "Finally");
      }
    }


    public override void OnInit(HttpContext objHttpContext)
    {
      // The view must initialize first, because the database name, event args, status and logon id
      // copied next all come from it.
      _UID02149AV.OnInit(objHttpContext);

      base.DbName = _UID02149AV.DbName;
      base.ZZEventArgs = _UID02149AV.ZZEventArgs;
      base.ZZVIEW_STATUS_CODE = _UID02149AV.ZZVIEW_STATUS_CODE;
      _UID02149AM.ZZLOGON_ID = _UID02149AV.ZZLOGON_ID;

      _UID02149AV.setValue();
    }
    
    public override void Render(HtmlTextWriter objTextWriter)
    {
      // getValue runs before Render so the view writes out the values set during processing.
      _UID02149AV.getValue();

      _UID02149AV.Render(objTextWriter);
    }

	}
}

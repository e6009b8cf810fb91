/*
 * Drives one data-entry page for a sales-term record. The page has two editable fields, a code of
 * up to 8 characters and a name of up to 40. It also has custom fields built from configuration,
 * audit and security captions shown when permission is granted, a quick lookup, and a paged grid
 * of records. OnInit must run first: it loads page state into _STATUS_DATA, resolves the logon id
 * and language from the live session, creates the StreamContext Trans that every helper shares,
 * and registers the form, lookup and grid on oWindow. setValue copies control text into the entity
 * and getValue copies it back. Render builds the toolbar, filters the grid with the lookup text
 * and option set through ZZLookup and ZZWebOption, and lets oWindow write the page.
 */
using System;
using Ixlelin.Framework.Business;
using System.IO;
using System.Collections.Generic;
using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.Framework.Util;  
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Session;
using System.Web; 
using System.Web.UI;

namespace Ixlelin.UserPanel
{
    public class UID02149AV
    {
        /// <summary>
        /// Tag passed to ZZTrace so debug and error lines from this page can be told apart.
        /// </summary>
        private const string ZFILE_NAME = "UID02149AV";
        /// <summary>
        /// Handed to the grid panel as ZZMUKI_EDITION in OnInit.
        /// </summary>
        private const string IXLELIN_EDITION = "MIN"; 

        /// <summary>
        /// Record values shared by setValue, getValue and Render; Render also reads its
        /// DATA_STATUS_CODE for the toolbars and its PK_DATA for the grid pointer.
        /// </summary>
        private UID02149AE _UID02149AEntity = new UID02149AE();
        private string _ATVT_CODE = "";
        /// <summary>
        /// Key for captions, permissions, panels, toolbars and the grid; OnInit sets it again to
        /// the same value.
        /// </summary>
        private string UID_CODE = "UID02149A";
        private string _DbName = "";
        private string _DATA_STATUS_CODE = "NONE";
        private string _LOGON_LANG = "";
        /// <summary>
        /// This field and the ones below are copied from _STATUS_DATA near the start of OnInit,
        /// through their properties.
        /// </summary>
        private string _ZZLiveBlock = "";
        private string _ZZEventOpts = "";
        private string _ZZVIEW_STATUS_CODE = "";
        private string _ZZVIEW_STAGEU_CODE = "";
        private string _ZZEventStatus = "";
        private string _ZZEventStage = "";
        private string _ZZEventArgs = "";

        private string _ZZLOGON_ID = "";
        /// <summary>
        /// Replaced in OnInit by the panel set built by dbTab, so the value getValue writes lands
        /// in the same panels oWindow was given.
        /// </summary>
        private WebPanels objWebPanels = new WebPanels();
        private XConvert _Convert = new XConvert();
        private Window oWindow = new Window();
        private XEventArgs objXEventArgs = new XEventArgs();
        private ZZCaptions _Captions = new ZZCaptions();
        /// <summary>
        /// Null until OnInit creates it; the same context is then handed to every helper, so
        /// nothing that uses Trans can run before OnInit.
        /// </summary>
        private StreamContext Trans;
        private XForm oXForm;
        private ZZDocsPermission _DocsPermission = new ZZDocsPermission();
        /// <summary>
        /// Keyed string store of page state; an empty "IsPostBack" entry is treated by setValue as
        /// a first load.
        /// </summary>
        private XStatus _STATUS_DATA = new XStatus();
        /// <summary>
        /// Lookup text box; its Text is exposed as ZZLookup and, with the option, decides the grid
        /// filter in Render.
        /// </summary>
        private WebLookup _WebLookup = new WebLookup();
        private WebOption _WebOption = new WebOption();
        private WebBTNS objWebBTNS = new WebBTNS();
        private WebCellsPanel _WebCellsPanel = new WebCellsPanel();

        /// <summary>
        /// The only two editable inputs of the record; setValue and getValue move their Text to and
        /// from the entity.
        /// </summary>
        WebTextBox objSALTERM_SALES_TERM = new WebTextBox();
        WebTextBox objSALTERM_TERM_NAME01 = new WebTextBox();

        /// <summary>
        /// Read-only captions; apart from the XUID caption, they join the form only when the
        /// SECURITY_CODE permission check in OnInit passes.
        /// </summary>
        WebCaption objSALTERM_USECURITY_CODE1 = new WebCaption();
        WebCaption objSALTERM_USECURITY_CODE2 = new WebCaption();
        WebCaption objSALTERM_USECURITY_CODE3 = new WebCaption();
        WebCaption objSALTERM_USECURITY_CODE4 = new WebCaption();
        WebCaption objSALTERM_USECURITY_CODE5 = new WebCaption();
        WebCaption objSALTERM_USECURITY_CODE6 = new WebCaption();
        WebCaption objSALTERM_UZADD_DATE = new WebCaption();
        WebCaption objSALTERM_UZADD_USER = new WebCaption();
        WebCaption objSALTERM_UZCHG_DATE = new WebCaption();
        WebCaption objSALTERM_UZCHG_USER = new WebCaption();
        WebCaption objSALTERM_USECURITY_RIGHT = new WebCaption();
        WebCaption objSALTERM_USTAGE_CODE = new WebCaption();
        WebHideBox objDATA_VFS_UXDIR_CODE = new WebHideBox();
        WebCaption objSALTERM_XUID_CODE = new WebCaption();

        /// <summary>
        /// Collects every custom-field control OnInit creates from the ZZCDF configuration.
        /// </summary>
        List<AComponent> _ZZCDFElect = new List<AComponent>();
        /// <summary>
        /// Passed to oWindow in Render so the window can show these exceptions.
        /// </summary>
        public List<LogisticException> Exceptions = new List<LogisticException>();
        
        /// <summary>
        /// Copies the text of the two editable boxes into the entity.
        /// </summary>
        public void setValue()
        {
            _UID02149AEntity.SALES_TERM = _Convert.ToString(objSALTERM_SALES_TERM.Text);
            // On a first load only, a non-empty lnk_SALTERM_SALES_TERM request value overrides the
            // text box, so a link can open the page at a given code. For example, a first request
            // with that value set to X gives SALES_TERM X whatever the box holds; on a postback
            // the box always wins.
            if (_STATUS_DATA["IsPostBack"] == "")
            {
                if (ZZGeneral.XRequest("lnk_SALTERM_SALES_TERM") != "")
                {
                    _UID02149AEntity.SALES_TERM = ZZGeneral.XRequest("lnk_SALTERM_SALES_TERM");
                }
            }
            // The name always comes from the text box; the request override applies to the code
            // alone.
            _UID02149AEntity.TERM_NAME01 = _Convert.ToString(objSALTERM_TERM_NAME01.Text);
        }
        /// <summary>
        /// Reverse of setValue: pushes entity values into the editable boxes and the audit and
        /// security captions.
        /// </summary>
        public void getValue()
        {
            // Also stores the code in the page panels under UID02149A / XSALES_TERM, separate from
            // the text box.
            objWebPanels["UID02149A", "XSALES_TERM"] = _Convert.ToString(_UID02149AEntity.SALES_TERM);
            objSALTERM_SALES_TERM.Text = _Convert.ToString(_UID02149AEntity.SALES_TERM);
            objSALTERM_TERM_NAME01.Text = _Convert.ToString(_UID02149AEntity.TERM_NAME01);
            objSALTERM_USECURITY_CODE1.Text = _UID02149AEntity.USECURITY_CODE1;
            objSALTERM_USECURITY_CODE2.Text = _UID02149AEntity.USECURITY_CODE2;
            objSALTERM_USECURITY_CODE3.Text = _UID02149AEntity.USECURITY_CODE3;
            objSALTERM_USECURITY_CODE4.Text = _UID02149AEntity.USECURITY_CODE4;
            objSALTERM_USECURITY_CODE5.Text = _UID02149AEntity.USECURITY_CODE5;
            objSALTERM_USECURITY_CODE6.Text = _UID02149AEntity.USECURITY_CODE6;
            objSALTERM_USECURITY_RIGHT.Text = _UID02149AEntity.USECURITY_RIGHT.ToString();
            objSALTERM_UZADD_DATE.Text = _UID02149AEntity.UZADD_DATE;
            objSALTERM_UZADD_USER.Text = _UID02149AEntity.UZADD_USER;
            objSALTERM_UZCHG_DATE.Text = _UID02149AEntity.UZCHG_DATE;
            objSALTERM_UZCHG_USER.Text = _UID02149AEntity.UZCHG_USER;
        }

        #region MethodOnInit
        /// <summary>
        /// Builds the whole page for one request. Status and session come first, then Trans, then
        /// the panels, lookup, form, custom fields, dependencies and grid. oWindow.OnInit comes
        /// last, after everything is registered on it.
        /// </summary>
        public void OnInit(HttpContext objHttpContext)
        {
            UID_CODE = "UID02149A";
            DbName = ZZGeneral.DbName();

            // The status store must be loaded from the request before any of the reads below; the
            // UID and query codes are then written into it.
            _STATUS_DATA.OnInit(objHttpContext);
            _STATUS_DATA["ZZXUID_CODE"] = UID_CODE;
            _STATUS_DATA["ZZUSQL_CODE"] = "QID02149A";

            #region Page Status
            ZZEventOpts = _STATUS_DATA["ZZEventOpts"];
            ZZLiveBlock = _STATUS_DATA["ZZLiveBlock"];
            LOGON_LANG = _STATUS_DATA["LOGON_LANG"];
            ZZEventStatus = _STATUS_DATA["ZZEventStatus"];
            ZZEventStage = _STATUS_DATA["ZZEventStage"];
            ZZEventArgs = _STATUS_DATA["ZZEventArgs"];
            ZZVIEW_STATUS_CODE = _STATUS_DATA["ZZVIEW_STATUS_CODE"];
            ZZVIEW_STAGEU_CODE = _STATUS_DATA["ZZVIEW_STAGEU_CODE"];
            #endregion

            Trans = new StreamContext(DbName);
            ZZTrace.Debug(ZFILE_NAME, "...123456...---" + ZZLiveBlock);

            #region Live Session
            XLiveManagement objLive = XLiveManagement.getInstance();
            objLive.DbName = DbName;
            ZZLOGON_ID = objLive[ZZLiveBlock].getValue("LOGON_ID");
            // A language already in the page status wins; the session language is only a fallback
            // when that is empty.
            if (LOGON_LANG == "")
            {
                LOGON_LANG = objLive[ZZLiveBlock].getValue("LOGON_LANG");
            }
            _Convert.ZZLiveBlock = ZZLiveBlock;
            _Convert.Trans = Trans;
            // A fresh caption object replaces the field's instance. Its DbName is set here, and
            // LoadCaption runs further down before the first Caption call.
            _Captions = new ZZCaptions();
            _Captions.DbName = DbName;
            _DocsPermission.Trans = Trans;
            #endregion Live Session

            // dbTab builds the panel set for this UID with Trans; the same instance is stored in
            // objWebPanels and added to oWindow.
            dbTab objTab = new dbTab();
            objTab.UID_CODE = UID_CODE;
            objTab.Trans = Trans;
            objTab.Create();
            objWebPanels = objTab.Panels;
            oWindow.AddPanels(objWebPanels);
            oWindow.Trans = Trans;
            #region Live Session
            oWindow.ZZLiveBlock = ZZLiveBlock;
            oWindow.LOGON_LANG = LOGON_LANG;
            #endregion Live Session

            ZZSetting objSetting = new ZZSetting();
            objSetting.Trans = Trans;
            _Captions.LoadCaption();

            #region
            _WebOption.Name = "Txt_Quick_Field";
            _WebOption.STATUS_CODE = "VIEW";
            _WebOption.VIEW_STATUS_CODE = "VIEW";
            // When the ZZLOOKUP_ANY_COLUMN setting is on, an "any column" entry goes into the
            // option list first and the option's STATUS_CODE and VIEW_STAGEU_CODE become HIDDEN.
            // Otherwise both stay VIEW.
            bool bEnable = objSetting.getBoolean("ZZLOOKUP_ANY_COLUMN", "YES");
            if (bEnable)
            {
                _WebOption.Add("ZZLOOKUP_ANY_COLUMN", _Captions.Caption(UID_CODE, "lbl_ZZLOOKUP_ANY_COLUMN"));
                _WebOption.STATUS_CODE = "HIDDEN";
                _WebOption.VIEW_STAGEU_CODE = "HIDDEN";
            }
            // These option values are the same column names Render joins into its any-column list,
            // so the two must change together.
            _WebOption.Add("SALTERM.SALES_TERM", _Captions.Caption(UID_CODE, "lbl_SALES_TERM"));
            _WebOption.Add("SALTERM.TERM_NAME01", _Captions.Caption(UID_CODE, "lbl_TERM_NAME01"));
            #endregion

            #region
            // Lookup bound to the QDD02149A query and to the option list above, then registered on
            // the window.
            _WebLookup.UGET_CODE = "QDD02149A";
            _WebLookup.Trans = Trans;
            _WebLookup.DbName = DbName;
            _WebLookup.XWebOption = _WebOption;
            oWindow.AddLookUp(_WebLookup);
            #endregion

            #region
            XOption objXOption = new XOption();
            objXOption.UID_CODE = UID_CODE;
            objXOption.Trans = Trans;
            #endregion

            // Configured now but processed only after every control is on the form, so
            // dependencies can see all fields.
            XDepend objDepend = new XDepend();
            objDepend.UID_CODE = UID_CODE;
            objDepend.Trans = Trans;

            // Custom-field definitions; Process runs after the fixed fields are added and fills
            // ZZCDFS, which the loop below turns into controls.
            ZZCDF objZZCDF = new ZZCDF();
            objZZCDF.UID_CODE = UID_CODE;
            objZZCDF.Trans = Trans;


            oXForm = new XForm();
            oXForm.UID_CODE = UID_CODE;
            oXForm.DbName = DbName;
            #region SALES_TERM
            // Record code: 8 characters, required, Index 102000. Its STATUS_CODE lists only
            // ADDNEW, while the name below lists ADDNEW,UPDATE.
            objSALTERM_SALES_TERM.Name = "Txt_SALTERM_SALES_TERM";
            objSALTERM_SALES_TERM.OnBlurEvents = "";
            objSALTERM_SALES_TERM.Length = 8;
            objSALTERM_SALES_TERM.Height = 0;
            objSALTERM_SALES_TERM.Decimal_Point = 0;
            objSALTERM_SALES_TERM.STATUS_CODE = "ADDNEW";
            objSALTERM_SALES_TERM.Compulsory = true;
            objSALTERM_SALES_TERM.Caption = _Captions.Caption(UID_CODE, "lbl_SALES_TERM");
            objSALTERM_SALES_TERM.COLSPAN = 1;
            objSALTERM_SALES_TERM.ROWSPAN = 1;
            objSALTERM_SALES_TERM.Index = 102000;
            objSALTERM_SALES_TERM.NEW_LINE = true;
            objSALTERM_SALES_TERM.NEW_CELL = true;
            objSALTERM_SALES_TERM.LINE_REVEAL = false;
            oXForm.AddObject(objSALTERM_SALES_TERM);
            #endregion
            #region TERM_NAME01
            // Record name: 40 characters, required, Index 103000, placed after the code and the
            // hidden box at 102002.
            objSALTERM_TERM_NAME01.Name = "Txt_SALTERM_TERM_NAME01";
            objSALTERM_TERM_NAME01.OnBlurEvents = "";
            objSALTERM_TERM_NAME01.Length = 40;
            objSALTERM_TERM_NAME01.Height = 0;
            objSALTERM_TERM_NAME01.Decimal_Point = 0;
            objSALTERM_TERM_NAME01.STATUS_CODE = "ADDNEW,UPDATE";
            objSALTERM_TERM_NAME01.Compulsory = true;
            objSALTERM_TERM_NAME01.Caption = _Captions.Caption(UID_CODE, "lbl_TERM_NAME01");
            objSALTERM_TERM_NAME01.COLSPAN = 1;
            objSALTERM_TERM_NAME01.ROWSPAN = 1;
            objSALTERM_TERM_NAME01.Index = 103000;
            objSALTERM_TERM_NAME01.NEW_LINE = true;
            objSALTERM_TERM_NAME01.NEW_CELL = true;
            objSALTERM_TERM_NAME01.LINE_REVEAL = false;
            oXForm.AddObject(objSALTERM_TERM_NAME01);
            #endregion

            objZZCDF.Process();

            // One control per custom field. CDF_TP_CODE "D" gives a date box, "L" a check box, "N"
            // a float box, and any other value a text box.
            foreach (VContexts objContext in objZZCDF.ZZCDFS)
            {
                AComponent objCDFSELECT;

                if (objContext.getValue("CDF_TP_CODE") == "D")
                {
                    objCDFSELECT = new WebDateBox();
                }
                else if (objContext.getValue("CDF_TP_CODE") == "L")
                {
                    objCDFSELECT = new WebCheckBox();
                }
                else if (objContext.getValue("CDF_TP_CODE") == "N")
                {
                    objCDFSELECT = new WebFloatBox();
                }
                else
                {
                    objCDFSELECT = new WebTextBox();
                }
                // Named "Txt_CDF_" plus CDF_CODE, so a field with code X becomes Txt_CDF_X.
                // ORDINAL sets Index, which places it among the fixed fields at 102000 and 103000.
                objCDFSELECT.Name = "Txt_CDF_" + objContext.getValue("CDF_CODE");
                objCDFSELECT.Length = objContext.getInteger("CDF_LENGTH");
                objCDFSELECT.Height = 1;
                objCDFSELECT.Decimal_Point = objContext.getInteger("DECIMAL_POINT");
                objCDFSELECT.STATUS_CODE = objContext.getValue("STATUS_CODE");
                // A field is compulsory exactly when its column is not nullable.
                objCDFSELECT.Compulsory = !objContext.getBoolean("COLUMN_NULLABLE");
                // A non-empty LABEL_ID is looked up as a caption; otherwise the raw CDF_NAME01 is
                // shown.
                if (objContext.getValue("LABEL_ID") != "")
                {
                    objCDFSELECT.Caption = _Captions.Caption(UID_CODE, objContext.getValue("LABEL_ID"));
                }
                else
                {
                    objCDFSELECT.Caption = objContext.getValue("CDF_NAME01");
                }
                objCDFSELECT.COLSPAN = 1;
                objCDFSELECT.ROWSPAN = 1;
                objCDFSELECT.Index = objContext.getInteger("ORDINAL");
                objCDFSELECT.NEW_LINE = true;
                objCDFSELECT.NEW_CELL = true;
                objCDFSELECT.LINE_REVEAL = false;

                _ZZCDFElect.Add(objCDFSELECT);

                oXForm.AddObject(objCDFSELECT);
            }

            // The security and audit captions join the form only if this logon id has
            // SECURITY_CODE rights. getValue still sets their Text either way. NEW_LINE on every
            // other caption pairs them per line: 1 and 2, 3 and 4, 5 and 6, right and stage, added
            // date and user, changed date and user.
            if (_DocsPermission.AccessRight(UID_CODE, ZZLOGON_ID, "SECURITY_CODE")) 
            { 
                objSALTERM_USECURITY_CODE1.NEW_LINE = true; 
                objSALTERM_USECURITY_CODE1.Name = "Txt_SALTERM_USECURITY_CODE1";
                objSALTERM_USECURITY_CODE1.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE1");
                oXForm.AuthObject(objSALTERM_USECURITY_CODE1);
                              
                
                objSALTERM_USECURITY_CODE2.Name = "Txt_SALTERM_USECURITY_CODE2";
                objSALTERM_USECURITY_CODE2.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE2");
                oXForm.AuthObject(objSALTERM_USECURITY_CODE2);
                              
                
                objSALTERM_USECURITY_CODE3.NEW_LINE = true;
                objSALTERM_USECURITY_CODE3.Name = "Txt_SALTERM_USECURITY_CODE3";
                objSALTERM_USECURITY_CODE3.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE3");
                oXForm.AuthObject(objSALTERM_USECURITY_CODE3);
                              
                
                objSALTERM_USECURITY_CODE4.Name = "Txt_SALTERM_USECURITY_CODE4";
                objSALTERM_USECURITY_CODE4.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE4");
                oXForm.AuthObject(objSALTERM_USECURITY_CODE4);
                              
                
                objSALTERM_USECURITY_CODE5.NEW_LINE = true;
                objSALTERM_USECURITY_CODE5.Name = "Txt_SALTERM_USECURITY_CODE5";
                objSALTERM_USECURITY_CODE5.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE5");
                oXForm.AuthObject(objSALTERM_USECURITY_CODE5);
                              
                
                objSALTERM_USECURITY_CODE6.Name = "Txt_SALTERM_USECURITY_CODE6";
                objSALTERM_USECURITY_CODE6.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE6");
                oXForm.AuthObject(objSALTERM_USECURITY_CODE6);
                              
                
                objSALTERM_USECURITY_RIGHT.NEW_LINE = true;
                objSALTERM_USECURITY_RIGHT.Name = "Txt_SALTERM_USECURITY_RIGHT";
                objSALTERM_USECURITY_RIGHT.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_RIGHT");
                oXForm.AuthObject(objSALTERM_USECURITY_RIGHT);
                              
                // NEW_LINE false keeps the stage caption on the same line as the security right.
                objSALTERM_USTAGE_CODE.NEW_LINE = false;
                objSALTERM_USTAGE_CODE.Name = "Txt_SALTERM_USTAGE_CODE";
                objSALTERM_USTAGE_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_USTAGE_CODE");
                oXForm.AuthObject(objSALTERM_USTAGE_CODE);
                              
                
                objSALTERM_UZADD_DATE.NEW_LINE = true;
                objSALTERM_UZADD_DATE.Name = "Txt_SALTERM_UZADD_DATE";
                objSALTERM_UZADD_DATE.Caption = _Captions.Caption(UID_CODE, "lbl_UZADD_DATE");
                oXForm.AuthObject(objSALTERM_UZADD_DATE);
                              
                
                objSALTERM_UZADD_USER.Name = "Txt_SALTERM_UZADD_USER";
                objSALTERM_UZADD_USER.Caption = _Captions.Caption(UID_CODE, "lbl_UZADD_USER");
                oXForm.AuthObject(objSALTERM_UZADD_USER);
                              
                
                objSALTERM_UZCHG_DATE.NEW_LINE = true;
                objSALTERM_UZCHG_DATE.Name = "Txt_SALTERM_UZCHG_DATE";
                objSALTERM_UZCHG_DATE.Caption = _Captions.Caption(UID_CODE, "lbl_UZCHG_DATE");
                oXForm.AuthObject(objSALTERM_UZCHG_DATE);
                              
                
                objSALTERM_UZCHG_USER.Name = "Txt_SALTERM_UZCHG_USER";
                objSALTERM_UZCHG_USER.Caption = _Captions.Caption(UID_CODE, "lbl_UZCHG_USER");
                oXForm.AuthObject(objSALTERM_UZCHG_USER);
                              
            }
                          
            // Hidden box at Index 102002, just after the code field; STATUS_CODE HIDDEN keeps it
            // off screen.
            objDATA_VFS_UXDIR_CODE.Name = "Txt_DATA_VFS_UXDIR_CODE";
            objDATA_VFS_UXDIR_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_UXDIR_CODE");
            objDATA_VFS_UXDIR_CODE.NEW_CELL = true;
            objDATA_VFS_UXDIR_CODE.NEW_LINE = true;
            objDATA_VFS_UXDIR_CODE.Index = 102002;
            objDATA_VFS_UXDIR_CODE.STATUS_CODE = "HIDDEN";
            oXForm.AddObject(objDATA_VFS_UXDIR_CODE);

                          
            // Added through AuthObject outside the permission block, so the UID caption is always
            // on the form and shows UID_CODE.
            objSALTERM_XUID_CODE.NEW_LINE = true;
            objSALTERM_XUID_CODE.Name = "Txt_SALTERM_XUID_CODE";
            objSALTERM_XUID_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_XUID_CODE"); 
            objSALTERM_XUID_CODE.Text = UID_CODE;
            oXForm.AuthObject(objSALTERM_XUID_CODE);
            
            // Runs after all fixed, custom and caption controls are on the form; the resulting
            // rules are then attached to it.
            objDepend.Process();

            oXForm.AddXDepend(objDepend.Depends);

            oWindow.AddWebForm(oXForm);

            #region Grid Panel
            // Paged grid over query QID02149A, 15 rows per page, in VIEW status.
            _WebCellsPanel.ZZMUKI_EDITION = IXLELIN_EDITION;

            _WebCellsPanel.Name = "Wxf";
            _WebCellsPanel.UID_CODE = UID_CODE;
            _WebCellsPanel.USQL_CODE = "QID02149A";
            _WebCellsPanel.STATUS_CODE = "VIEW";
            _WebCellsPanel.IsRender = true;
            _WebCellsPanel.DbName = DbName;
            _WebCellsPanel.PageSize = 15;
            // OnInit runs before WxfLook_Up is set, so the grid is initialised with the lookup
            // flag still at its prior value.
            _WebCellsPanel.OnInit(objHttpContext);
            _WebCellsPanel.WxfLook_Up = true;

            // USQL_CODE was just set to a non-empty value, so this adds the grid on every call.
            if (_WebCellsPanel.USQL_CODE != "")
            {
                oWindow.AddWxfPanel(_WebCellsPanel);
            }

            #endregion

            oWindow.DbName = DbName;
            // Initialises the window once the panels, lookup, form and grid are all registered.
            oWindow.OnInit(objHttpContext);
        }
        #endregion MethodOnInit

        #region MethodRender
        /// <summary>
        /// Writes the page. The entity should already hold the current record, because the toolbars
        /// take its DATA_STATUS_CODE and the grid takes its PK_DATA.
        /// </summary>
        public void Render(HtmlTextWriter objTextWriter)
        {
            // Puts the grid's view status and the current stage into the page panels before the
            // toolbars are built.
            objWebPanels.setValue("UID02149A", "view_status", _WebCellsPanel.VIEW_STATUS);
            objWebPanels["UID02149A", "stage"] = ZZVIEW_STAGEU_CODE;

            // Main toolbar from the BASIC button set; it is this set's XWebBTNS that goes to the
            // window below.
            dbToolbar objBTNS = new dbToolbar();
            objBTNS.BTNS_CODE = "BASIC;";
            objBTNS.UID_CODE = UID_CODE;
            objBTNS.Trans = Trans; 
            objBTNS.DATA_STATUS_CODE = _UID02149AEntity.DATA_STATUS_CODE;
            objBTNS.Process();
            objWebBTNS = objBTNS.XWebBTNS;

            // Function buttons UID02149A_FUNS and Basic_VFS in class FUNS, built for the same data
            // status.
            ZZBTNS objFunsBTNS = new ZZBTNS();
            objFunsBTNS.BTNS_CODE = "UID02149A_FUNS;Basic_VFS";
            objFunsBTNS.UID_CODE = UID_CODE;
            objFunsBTNS.BTN_CLASS_CODE = "FUNS";
            objFunsBTNS.Trans = Trans;
            objFunsBTNS.DATA_STATUS_CODE = _UID02149AEntity.DATA_STATUS_CODE;
            objFunsBTNS.Process();

            if (objFunsBTNS.BTNS != null)
            {
            }

            // PRINT-class buttons for this UID, which also take the current stage.
            ZZBTNS Advances = new ZZBTNS();
            Advances.BTNS_CODE = "ADVANCE;UID02149A";
            Advances.UID_CODE = UID_CODE;
            Advances.BTN_CLASS_CODE = "PRINT";
            Advances.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
            Advances.Trans = Trans;
            Advances.DATA_STATUS_CODE = _UID02149AEntity.DATA_STATUS_CODE;
            Advances.Process();

            if (Advances.BTNS != null)
            {
            }
            oWindow.AddToolBar(objWebBTNS);

            // The stage caption shows the current stage. Status and stage are written back to
            // _STATUS_DATA, which becomes the window's WindowsStatus below, and are copied onto
            // the window and grid.
            objSALTERM_USTAGE_CODE.Text = ZZVIEW_STAGEU_CODE;
            _STATUS_DATA["ZZVIEW_STATUS_CODE"] = ZZVIEW_STATUS_CODE;
            _STATUS_DATA["ZZVIEW_STAGEU_CODE"] = ZZVIEW_STAGEU_CODE;
            oWindow.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
            oWindow.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
            _WebCellsPanel.Trans = Trans;
            _WebCellsPanel.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
            _WebCellsPanel.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;

            _WebCellsPanel.ZZEventArgs = ZZEventArgs;

            // Points the grid at the current record's key.
            _WebCellsPanel.Pointer_Value = _UID02149AEntity.PK_DATA; 
            if (_WebCellsPanel.USQL_CODE != "")
            {
                // The grid is filtered only when both the option and the lookup text are
                // non-empty, as set through ZZWebOption and ZZLookup.
                if (_WebOption.Text != "" && _WebLookup.Text != "")
                {
                    string sColumns = "";

                    // Built as ";SALTERM.SALES_TERM;SALTERM.TERM_NAME01", matching the option
                    // values added in OnInit.
                    sColumns += ";SALTERM.SALES_TERM";
                    sColumns += ";SALTERM.TERM_NAME01";
                    // Logs the option text at error level on every filtered render.
                    ZZTrace.Error(ZFILE_NAME, "lookup_xxxxxx" + _WebOption.Text);
                    //set quick_field + option
                    if (_WebOption.Text.IndexOf(";") >= 0)
                    {
                        // An option holding ";" is already a column list and is searched in
                        // any-column mode.
                        _WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", _WebOption.Text, _WebLookup.Text);
                    }
                    //set option + field
                    else if (_WebOption.Text == "ZZLOOKUP_ANY_COLUMN")
                    {
                        // The plain any-column choice is expanded to both record columns from
                        // sColumns.
                        _WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", sColumns, _WebLookup.Text);
                    }
                    //set option
                    else
                    {
                        // Any other option names one column. For example, option
                        // SALTERM.TERM_NAME01 with lookup text Net calls AddXWhereClause("",
                        // "SALTERM.TERM_NAME01", "Net").
                        _WebCellsPanel.AddXWhereClause("", _WebOption.Text, _WebLookup.Text);
                    }
                    
                }
                
            }

            // Runs after the pointer and any filter are set, so both shape the rows the grid
            // loads.
            _WebCellsPanel.Process();
         
            // Hands the status store, UID, Trans and exceptions to the window just before it
            // writes the output.
            oWindow.WindowsStatus = _STATUS_DATA;
            oWindow.UID_CODE = UID_CODE;
            oWindow.Template = "";
            oWindow.Trans = Trans;
			oWindow.Exceptions = this.Exceptions;
            oWindow.Render(objTextWriter);
        }
        #endregion MethodRender
        /// <summary>
        /// Lets the caller load or replace the record before getValue and Render, or read it back
        /// after setValue.
        /// </summary>
        public UID02149AE Entity
        {
            get { return _UID02149AEntity; }
            set { _UID02149AEntity = value; }
        }
        /// <summary>
        /// Pass-through to the lookup text box; Render reads it to decide the grid filter.
        /// </summary>
        public string ZZLookup
        {
            get { return _WebLookup.Text; }
            set { _WebLookup.Text = value; }
        }
        /// <summary>
        /// Pass-through to the option list's selected value; Render uses it to pick the filter
        /// columns.
        /// </summary>
        public string ZZWebOption
        {
            get { return _WebOption.Text; }
            set { _WebOption.Text = value; }
        }

        /// <summary>
        /// The panel set built in OnInit; replacing it after OnInit leaves oWindow holding the old
        /// set.
        /// </summary>
        public WebPanels ZZPanels
        {
            get { return objWebPanels; }
            set { objWebPanels = value; }
        }
        /// <summary>
        /// get/set database
        /// </summary>
        public string DbName
        {
            get { return _DbName; }
            set { _DbName = value; }
        }
        /// <summary>
        ///ZZLiveBlock
        /// </summary>
        public string ZZLiveBlock
        {
            get { return _ZZLiveBlock; }
            set { _ZZLiveBlock = value; }
        }
        /// <summary>
        /// Filled in OnInit from the live session and used for the SECURITY_CODE permission check.
        /// </summary>
        public string ZZLOGON_ID
        {
            get { return _ZZLOGON_ID; }
            set { _ZZLOGON_ID = value; }
        }
        public string ZZEventOpts
        {
            get { return _ZZEventOpts; }
            set { _ZZEventOpts = value; }
        }
        public string ZZVIEW_STATUS_CODE
        {
            get { return _ZZVIEW_STATUS_CODE; }
            set { _ZZVIEW_STATUS_CODE = value; }
        }
        public string ZZVIEW_STAGEU_CODE
        {
            get { return _ZZVIEW_STAGEU_CODE; }
            set { _ZZVIEW_STAGEU_CODE = value; }
        }
        public string ZZEventStatus
        {
            get { return _ZZEventStatus; }
            set { _ZZEventStatus = value; }
        }
        public string ZZEventStage
        {
            get { return _ZZEventStage; }
            set { _ZZEventStage = value; }
        }
        public string ZZEventArgs
        {
            get { return _ZZEventArgs; }
            set { _ZZEventArgs = value; }
        }
        /// <summary>
        /// After OnInit, holds the status language if one was set, else the session language; it is
        /// passed to oWindow.
        /// </summary>
        public string LOGON_LANG
        {
            get
            {
                return _LOGON_LANG;
            }
            set
            {
                _LOGON_LANG = value;
            }
        }
        public string ATVT_CODE
        {
            get { return _ATVT_CODE; }
            set { _ATVT_CODE = value; }
        }
        public string DATA_STATUS_CODE
        {
            get { return _DATA_STATUS_CODE; }
            set { _DATA_STATUS_CODE = value; }
        }
    }
}

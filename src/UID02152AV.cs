/*
 * Builds and runs a web panel for ZUSTATEM records with four editable fields: language code, state
 * code, state name and cross reference. OnInit has to run first. It loads request status into
 * _STATUS_DATA, creates the shared StreamContext and loads captions. It then assembles the lookup
 * option list, the edit form (fixed fields, custom defined fields from ZZCDF, security and audit
 * captions), the grid panel and the window. setValue copies control text into the UID02152AE
 * entity, and getValue copies the entity back into the panels and controls. Render builds the
 * toolbar, pushes the view status codes, applies any lookup filter to the grid and writes the
 * window HTML.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.Business;

namespace Ixlelin.UserPanel
{
    /// <summary>
    /// Summary description for UID02152AV.
    /// </summary>
    public class UID02152AV
    {
		#region LOCAL VARIABLES

        /// <summary>
        /// Used as the source name in ZZTrace calls.
        /// </summary>
        private const string ZFILE_NAME   = "UID02152AV";
    	
		/// <summary>
		/// Handed to _WebCellsPanel.ZZMUKI_EDITION in OnInit.
		/// </summary>
		private const string IXLELIN_EDITION = "MIN";      
        
        /// <summary>
        /// Edit form created in OnInit; it receives every field control and the XDepend results,
        /// then is added to oWindow.
        /// </summary>
        XForm       oXForm ;
        /// <summary>
        /// Created once in OnInit from DbName and then passed to every helper that needs a database
        /// context, including in Render.
        /// </summary>
        StreamContext Trans;

        /// <summary>
        /// Replaced in OnInit by the panels that dbTab builds, so anything stored here before
        /// OnInit is dropped.
        /// </summary>
        WebPanels   objWebPanels   = new WebPanels();
        XEventArgs  objXEventArgs  = new XEventArgs();

		/// <summary>
		/// Checks whether the logon user has the SECURITY_CODE right, which decides whether the
		/// security and audit captions join the form.
		/// </summary>
		ZZDocsPermission _DocsPermission = new  ZZDocsPermission();
        //======================================================================
        // initialize STATUS_DATA and WebLookup and WebOption
        //======================================================================
        XStatus     _STATUS_DATA   = new XStatus();
        /// <summary>
        /// Holds the lookup search text; Render reads its Text together with _WebOption.Text to
        /// build the grid filter.
        /// </summary>
        WebLookup   _WebLookup     = new WebLookup();
        /// <summary>
        /// Holds the list of columns the lookup can search; its Text is the chosen column or
        /// columns.
        /// </summary>
        WebOption   _WebOption     = new WebOption();

        /// <summary>
        /// Top-level container that receives the panels, lookup, form, toolbar and grid, and writes
        /// all of them in Render.
        /// </summary>
        Window      oWindow        = new Window();
        
        //======================================================================
        // initialize objWebBTNS and objWebCellsPanel and 
        // SingleForms
        //======================================================================
        WebBTNS       objWebBTNS       = new  WebBTNS();
        /// <summary>
        /// Grid panel on query QID02152A; Render feeds it view codes, the record pointer and the
        /// lookup filter before calling Process.
        /// </summary>
        WebCellsPanel _WebCellsPanel   = new  WebCellsPanel();
		
		/// <summary>
		/// Read-only captions for the six security codes. getValue fills their Text in every case,
		/// but they are named and added to the form only when the SECURITY_CODE access right is
		/// granted.
		/// </summary>
		WebCaption    objZUSTATEM_USECURITY_CODE1  = new  WebCaption();
		WebCaption    objZUSTATEM_USECURITY_CODE2  = new  WebCaption();
		WebCaption    objZUSTATEM_USECURITY_CODE3  = new  WebCaption();
		WebCaption    objZUSTATEM_USECURITY_CODE4  = new  WebCaption();
		WebCaption    objZUSTATEM_USECURITY_CODE5  = new  WebCaption();
		WebCaption    objZUSTATEM_USECURITY_CODE6  = new  WebCaption();
		/// <summary>
		/// Audit captions for who added or changed the record and when; getValue fills them and the
		/// same access check gates their display.
		/// </summary>
		WebCaption    objZUSTATEM_UZADD_DATE       = new  WebCaption();
		WebCaption    objZUSTATEM_UZADD_USER       = new  WebCaption();
		WebCaption    objZUSTATEM_UZCHG_DATE       = new  WebCaption();
		WebCaption    objZUSTATEM_UZCHG_USER       = new  WebCaption();
		/// <summary>
		/// Its Text comes from USECURITY_RIGHT.ToString() in getValue, not a plain string copy.
		/// </summary>
		WebCaption    objZUSTATEM_USECURITY_RIGHT  = new  WebCaption();
		
		/// <summary>
		/// Render sets its Text to the current view stage code.
		/// </summary>
		WebCaption    objZUSTATEM_USTAGE_CODE      = new  WebCaption();      
		
		/// <summary>
		/// Hidden control added to the form with STATUS_CODE "HIDDEN" on every OnInit.
		/// </summary>
		WebHideBox    objDATA_VFS_UXDIR_CODE     = new  WebHideBox();
		
		/// <summary>
		/// Shows the screen identifier; OnInit sets its Text to UID_CODE.
		/// </summary>
		WebCaption    objZUSTATEM_XUID_CODE        = new  WebCaption();	
		        
		
		/// <summary>
		/// Collects each control generated from a custom defined field row, in the order ZZCDFS
		/// returns them.
		/// </summary>
		List<AComponent> _ZZCDFElect = new List<AComponent>();
        

        // Ixlelin DotNet : Using System.Collections.Generic
		public List<LogisticException> Exceptions = new List<LogisticException>();
        //----------------------------------------------------------------------
		private string    _ATVT_CODE  = "";

		/// <summary>
		/// OnInit assigns it again before any use; it keys captions, panels, CDFs, permissions and
		/// toolbars.
		/// </summary>
		private string UID_CODE = "UID02152A"; 
		    	
		/// <summary>
		/// Backing field for DbName; OnInit fills it from ZZGeneral.DbName().
		/// </summary>
		private string    _DbName = "" ;      
        
        /// <summary>
        /// Backing field for DATA_STATUS_CODE, which starts as "NONE".
        /// </summary>
        private string    _DATA_STATUS_CODE = "NONE";

		/// <summary>
		/// Language taken from status data in OnInit; it falls back to the live-block value when
		/// empty.
		/// </summary>
		private string    _LOGON_LANG = "";
		
		/// <summary>
		/// Key into XLiveManagement that selects this session's stored values such as LOGON_ID.
		/// </summary>
		private string    _ZZLiveBlock     = ""; 


		
        //======================================================================
        // Event Status from ASPX LOAD, PRE_RENDER or on Post_Back
        //======================================================================
		private string    _ZZEventOpts     = "";
        /// <summary>
        /// Both view codes are read from status data in OnInit and written back to it in Render, so
        /// they carry over between requests.
        /// </summary>
        private string    _ZZVIEW_STATUS_CODE = "";
        private string    _ZZVIEW_STAGEU_CODE = "";
        private string    _ZZEventStatus   = "";
        private string    _ZZEventStage    = "";
        private string    _ZZEventArgs     = ""; 
        private string    _ZZLOGON_ID      = "";
        //----------------------------------------------------------------------

		private  XConvert   _Convert    = new XConvert();
		private  ZZCaptions _Captions   = new ZZCaptions();
		/// <summary>
		/// Entity that setValue fills from the controls and getValue reads back; the Entity
		/// property can swap it.
		/// </summary>
		private  UID02152AE _UID02152AEntity = new UID02152AE();
        
		/// <summary>
		/// Editable text boxes for the four ZUSTATEM columns, set up in OnInit and bound both ways
		/// by setValue and getValue.
		/// </summary>
		WebTextBox   objZUSTATEM_LANG_CODE         = new  WebTextBox();
			
		WebTextBox   objZUSTATEM_STATE_CODE        = new  WebTextBox();
			
		WebTextBox   objZUSTATEM_STATE_NAME        = new  WebTextBox();
			
		WebTextBox   objZUSTATEM_STATE_XREF        = new  WebTextBox();
		        	

		#endregion LOCAL VARIABLES
        
        /// <summary>
        /// Copies the four text box values into the entity. On a request whose IsPostBack status is
        /// empty, a non-empty lnk_ request value wins for the two key codes. For example,
        /// lnk_ZUSTATEM_STATE_CODE=XY on first load gives STATE_CODE "XY" whatever the box holds.
        /// The status lookup needs _STATUS_DATA set up by OnInit.
        /// </summary>
        public void setValue ()
        {
			
				// Box text is assigned first, so the request override below only replaces it and
				// never leaves the code unset.
				_UID02152AEntity.LANG_CODE = _Convert.ToString(objZUSTATEM_LANG_CODE.Text);
				// The nested if has no braces of its own; the request is read only when the
				// postback status is empty.
				if (_STATUS_DATA["IsPostBack"]=="")
				   if (ZZGeneral.XRequest("lnk_ZUSTATEM_LANG_CODE") != "")
				   {
					  _UID02152AEntity.LANG_CODE = ZZGeneral.XRequest("lnk_ZUSTATEM_LANG_CODE");
				   }
			
				_UID02152AEntity.STATE_CODE = _Convert.ToString(objZUSTATEM_STATE_CODE.Text);
				if (_STATUS_DATA["IsPostBack"]=="")
				   if (ZZGeneral.XRequest("lnk_ZUSTATEM_STATE_CODE") != "")
				   {
					  _UID02152AEntity.STATE_CODE = ZZGeneral.XRequest("lnk_ZUSTATEM_STATE_CODE");
				   }
			
				// Name and cross reference have no request override; they always come from their
				// boxes.
				_UID02152AEntity.STATE_NAME = _Convert.ToString(objZUSTATEM_STATE_NAME.Text);
			
				_UID02152AEntity.STATE_XREF = _Convert.ToString(objZUSTATEM_STATE_XREF.Text);
			

        }

        /// <summary>
        /// Pushes entity values out to the panels and controls, the reverse of setValue. The two
        /// key codes also go into objWebPanels under the literal "UID02152A", which matches
        /// UID_CODE. Call it after OnInit, or the panel writes land on the instance that OnInit
        /// replaces.
        /// </summary>
        public void getValue()
        {
            objWebPanels["UID02152A","XLANG_CODE"] = _Convert.ToString(_UID02152AEntity.LANG_CODE);
			
            objWebPanels["UID02152A","XSTATE_CODE"] = _Convert.ToString(_UID02152AEntity.STATE_CODE);
			
			
				// These boxes take the same converted values that setValue reads back, so a
				// getValue then setValue round trip keeps the entity unchanged.
				objZUSTATEM_LANG_CODE.Text = _Convert.ToString(_UID02152AEntity.LANG_CODE);
			
				objZUSTATEM_STATE_CODE.Text = _Convert.ToString(_UID02152AEntity.STATE_CODE);
			
				objZUSTATEM_STATE_NAME.Text = _Convert.ToString(_UID02152AEntity.STATE_NAME);
			
				objZUSTATEM_STATE_XREF.Text = _Convert.ToString(_UID02152AEntity.STATE_XREF);
			
			
			// The caption values are filled even when the access check kept these captions off the
			// form.
			objZUSTATEM_USECURITY_CODE1.Text = _UID02152AEntity.USECURITY_CODE1;
			
			objZUSTATEM_USECURITY_CODE2.Text = _UID02152AEntity.USECURITY_CODE2;
			
			objZUSTATEM_USECURITY_CODE3.Text = _UID02152AEntity.USECURITY_CODE3;
			
			objZUSTATEM_USECURITY_CODE4.Text = _UID02152AEntity.USECURITY_CODE4;
			
			objZUSTATEM_USECURITY_CODE5.Text = _UID02152AEntity.USECURITY_CODE5;
			
			objZUSTATEM_USECURITY_CODE6.Text = _UID02152AEntity.USECURITY_CODE6;
			
			objZUSTATEM_USECURITY_RIGHT.Text = _UID02152AEntity.USECURITY_RIGHT.ToString();
			
			objZUSTATEM_UZADD_DATE.Text = _UID02152AEntity.UZADD_DATE;
			
			objZUSTATEM_UZADD_USER.Text = _UID02152AEntity.UZADD_USER;
			
			objZUSTATEM_UZCHG_DATE.Text = _UID02152AEntity.UZCHG_DATE;
			
			objZUSTATEM_UZCHG_USER.Text = _UID02152AEntity.UZCHG_USER;
						
		}
		
		/// <summary>
		/// Builds the whole screen for one request. It reads status and session values, creates
		/// Trans, and sets up captions, the lookup, the form and its custom fields, the grid and
		/// the window. Render, setValue and getValue depend on the state it leaves, so it must come
		/// first.
		/// </summary>
		public void OnInit(System.Web.HttpContext objHttpContext)
        {
            UID_CODE = "UID02152A"; 
        	
			// Must be set before Trans is created, since the StreamContext is built from DbName.
			DbName  = ZZGeneral.DbName();

            // Loads request status from the HTTP context; the keys read below and IsPostBack in
            // setValue come from it.
            _STATUS_DATA.OnInit(objHttpContext);
            _STATUS_DATA["ZZXUID_CODE"] = UID_CODE;
            // The query code stored here is the same QID02152A that the grid panel uses later.
            _STATUS_DATA["ZZUSQL_CODE"] = "QID02152A";

            ZZEventOpts = _STATUS_DATA["ZZEventOpts"];
            ZZLiveBlock = _STATUS_DATA["ZZLiveBlock"];
            LOGON_LANG  = _STATUS_DATA["LOGON_LANG"];

            ZZEventStatus = _STATUS_DATA["ZZEventStatus"];
            ZZEventStage  = _STATUS_DATA["ZZEventStage"];
            ZZEventArgs   = _STATUS_DATA["ZZEventArgs"];

            ZZVIEW_STATUS_CODE = _STATUS_DATA["ZZVIEW_STATUS_CODE"];
            ZZVIEW_STAGEU_CODE = _STATUS_DATA["ZZVIEW_STAGEU_CODE"];

		   //------------------------------------------------------------------
		   Trans = new StreamContext(DbName);
		   // The StreamContext just created from DbName is the one context handed to the
		   // converter, permissions, dbTab, settings, lookup, XDepend, the CDF loader, the window
		   // and the toolbars.
		   ZZTrace.Debug(ZFILE_NAME, "...123456...---" + ZZLiveBlock);

           //----- set logon_id
           XLiveManagement oLiveObj = XLiveManagement.getInstance();
           // The live manager gets the database name before any value is read from the live block.
           oLiveObj.DbName = DbName;

           // Logon id always comes from the live block; the language comes from it only when the
           // status data had none.
           ZZLOGON_ID = oLiveObj [ZZLiveBlock].getValue("LOGON_ID");
           if (LOGON_LANG == "")
               LOGON_LANG = oLiveObj [ZZLiveBlock].getValue("LOGON_LANG");
		   
		   _Convert.ZZLiveBlock = ZZLiveBlock;
		   _Convert.Trans = Trans;

		   _Captions = new ZZCaptions();
		   _Captions.DbName = DbName;
		   
		   _DocsPermission.Trans = Trans;

           //======================================================
		   //    Get the Column labels in database to show
		   //------------------------------------------------------
		   dbTab objdbTab  = new  dbTab(); 
           // dbTab builds the column label panels for this UID; they replace objWebPanels and are
           // added to the window.
           objdbTab.UID_CODE     = UID_CODE;
           objdbTab.Trans        = Trans;
           objdbTab.Create();
           objWebPanels = objdbTab.Panels;
           
           //----- INITIALIZE UI
           oWindow.AddPanels(objWebPanels); 
           oWindow.Trans         = Trans;
           oWindow.ZZLiveBlock   = ZZLiveBlock;
           oWindow.LOGON_LANG    = LOGON_LANG;
           
		   //--- for setting
		   ZZSetting objSetting = new ZZSetting();
		   objSetting.Trans      = Trans;

		   // Captions are loaded here, before the first Caption lookup below.
		   _Captions.LoadCaption();

           //======================================================
		   // add option controls and its select_item
		   //------------------------------------------------------
		   _WebOption.Name = "Txt_Quick_Field";
		   
		   // The option starts as VIEW and switches to HIDDEN only when the any-column lookup
		   // setting is on.
		   _WebOption.STATUS_CODE = "VIEW";
           _WebOption.VIEW_STATUS_CODE = "VIEW"; 

		   // Setting read with "YES" as the second argument; when true, the "search any column"
		   // entry is added ahead of the per-column entries.
		   bool zzLookup_Column = objSetting.getBoolean("ZZLOOKUP_ANY_COLUMN", "YES");
		   if (zzLookup_Column == true)
		   {
		   	   _WebOption.Add("ZZLOOKUP_ANY_COLUMN",_Captions.Caption(UID_CODE,"lbl_ZZLOOKUP_ANY_COLUMN"));
		   	   
		   	   _WebOption.STATUS_CODE       = "HIDDEN";
               _WebOption.VIEW_STATUS_CODE  = "HIDDEN";
		   }
		   
		   // One option entry per editable column, keyed by table.column, which becomes the column
		   // name given to the grid filter in Render.
		   _WebOption.Add("ZUSTATEM.LANG_CODE",_Captions.Caption(UID_CODE, "lbl_LANG_CODE"));
		   
		   _WebOption.Add("ZUSTATEM.STATE_CODE",_Captions.Caption(UID_CODE, "lbl_STATE_CODE"));
		   
		   _WebOption.Add("ZUSTATEM.STATE_NAME",_Captions.Caption(UID_CODE, "lbl_STATE_NAME"));
		   
		   _WebOption.Add("ZUSTATEM.STATE_XREF",_Captions.Caption(UID_CODE, "lbl_STATE_XREF"));
		   
		
		   // Additional Lookup.
		   _WebLookup.UGET_CODE = "QDD02152A";
		   // The lookup uses query QDD02152A, separate from the grid's QID02152A, and shares Trans
		   // and DbName.
		   _WebLookup.Trans     = Trans;
		   _WebLookup.DbName    = DbName;
		    
           // Linking the option to the lookup lets Render combine the selected column with the
           // search text.
           _WebLookup.XWebOption = _WebOption;
           oWindow.AddLookUp(_WebLookup); 
           
           

           //----- Access rights of CDF and Xwhere clause.  
           XDepend objXDepend;

           // XDepend and ZZCDF are set up here but run later: ZZCDF just before the custom fields
           // loop, XDepend after every control is added.
           objXDepend = new XDepend();
           objXDepend.UID_CODE = UID_CODE;
           objXDepend.Trans = Trans;
           
           ZZCDF zzCDFs = new ZZCDF();
           zzCDFs.UID_CODE = UID_CODE;
           zzCDFs.Trans = Trans;

           // A new form is created on each OnInit, so controls from an earlier call do not carry
           // over.
           oXForm             = new XForm();
           oXForm.UID_CODE    = UID_CODE;
           oXForm.DbName      = DbName;
	
		   
		   // Each fixed field sets the same properties. Index steps by 1000 per field (102000 to
		   // 105000). Name, state code and state name are compulsory, and the cross reference is
		   // not.
		   objZUSTATEM_LANG_CODE.Name                = "Txt_ZUSTATEM_LANG_CODE"; 
		   objZUSTATEM_LANG_CODE.OnBlurEvents        = "";
		   objZUSTATEM_LANG_CODE.Length              = 20; 
		   objZUSTATEM_LANG_CODE.Height              = 0 ;
		   objZUSTATEM_LANG_CODE.Decimal_Point       = 0 ;
	       // Key codes list only ADDNEW as status, while name and cross reference list
	       // "ADDNEW,UPDATE".
	       objZUSTATEM_LANG_CODE.STATUS_CODE         = "ADDNEW";
		   objZUSTATEM_LANG_CODE.Compulsory          = true;
		   objZUSTATEM_LANG_CODE.Caption             = _Captions.Caption(UID_CODE, "lbl_LANG_CODE");
		   
		   objZUSTATEM_LANG_CODE.COLSPAN             = 1;
		   objZUSTATEM_LANG_CODE.ROWSPAN             = 1;
	       objZUSTATEM_LANG_CODE.Index               = 102000;
		   objZUSTATEM_LANG_CODE.NEW_LINE            = true;
		   objZUSTATEM_LANG_CODE.NEW_CELL            = true;
		   objZUSTATEM_LANG_CODE.LINE_REVEAL         = false;

           oXForm.AddObject(objZUSTATEM_LANG_CODE);
		   
		   objZUSTATEM_STATE_CODE.Name                = "Txt_ZUSTATEM_STATE_CODE"; 
		   objZUSTATEM_STATE_CODE.OnBlurEvents        = "";
		   objZUSTATEM_STATE_CODE.Length              = 20; 
		   objZUSTATEM_STATE_CODE.Height              = 0 ;
		   objZUSTATEM_STATE_CODE.Decimal_Point       = 0 ;
	       objZUSTATEM_STATE_CODE.STATUS_CODE         = "ADDNEW";
		   objZUSTATEM_STATE_CODE.Compulsory          = true;
		   objZUSTATEM_STATE_CODE.Caption             = _Captions.Caption(UID_CODE, "lbl_STATE_CODE");
		   
		   objZUSTATEM_STATE_CODE.COLSPAN             = 1;
		   objZUSTATEM_STATE_CODE.ROWSPAN             = 1;
	       objZUSTATEM_STATE_CODE.Index               = 103000;
		   objZUSTATEM_STATE_CODE.NEW_LINE            = true;
		   objZUSTATEM_STATE_CODE.NEW_CELL            = true;
		   objZUSTATEM_STATE_CODE.LINE_REVEAL         = false;

           oXForm.AddObject(objZUSTATEM_STATE_CODE);
		   
		   objZUSTATEM_STATE_NAME.Name                = "Txt_ZUSTATEM_STATE_NAME"; 
		   objZUSTATEM_STATE_NAME.OnBlurEvents        = "";
		   // Name and cross reference allow 50 characters against 20 for the two codes.
		   objZUSTATEM_STATE_NAME.Length              = 50; 
		   objZUSTATEM_STATE_NAME.Height              = 0 ;
		   objZUSTATEM_STATE_NAME.Decimal_Point       = 0 ;
	       objZUSTATEM_STATE_NAME.STATUS_CODE         = "ADDNEW,UPDATE";
		   objZUSTATEM_STATE_NAME.Compulsory          = true;
		   objZUSTATEM_STATE_NAME.Caption             = _Captions.Caption(UID_CODE, "lbl_STATE_NAME");
		   
		   objZUSTATEM_STATE_NAME.COLSPAN             = 1;
		   objZUSTATEM_STATE_NAME.ROWSPAN             = 1;
	       objZUSTATEM_STATE_NAME.Index               = 104000;
		   objZUSTATEM_STATE_NAME.NEW_LINE            = true;
		   objZUSTATEM_STATE_NAME.NEW_CELL            = true;
		   objZUSTATEM_STATE_NAME.LINE_REVEAL         = false;

           oXForm.AddObject(objZUSTATEM_STATE_NAME);
		   
		   objZUSTATEM_STATE_XREF.Name                = "Txt_ZUSTATEM_STATE_XREF"; 
		   objZUSTATEM_STATE_XREF.OnBlurEvents        = "";
		   objZUSTATEM_STATE_XREF.Length              = 50; 
		   objZUSTATEM_STATE_XREF.Height              = 0 ;
		   objZUSTATEM_STATE_XREF.Decimal_Point       = 0 ;
	       objZUSTATEM_STATE_XREF.STATUS_CODE         = "ADDNEW,UPDATE";
		   objZUSTATEM_STATE_XREF.Compulsory          = false;
		   objZUSTATEM_STATE_XREF.Caption             = _Captions.Caption(UID_CODE, "lbl_STATE_XREF");
		   
		   objZUSTATEM_STATE_XREF.COLSPAN             = 1;
		   objZUSTATEM_STATE_XREF.ROWSPAN             = 1;
	       objZUSTATEM_STATE_XREF.Index               = 105000;
		   objZUSTATEM_STATE_XREF.NEW_LINE            = true;
		   objZUSTATEM_STATE_XREF.NEW_CELL            = true;
		   objZUSTATEM_STATE_XREF.LINE_REVEAL         = false;

           oXForm.AddObject(objZUSTATEM_STATE_XREF);
		   
		   // Must run before the loop so that ZZCDFS holds the custom field rows.
		   zzCDFs.Process();
		   
           AComponent objCdfs;
		   // Picks a control type per CDF_TP_CODE: "D" gives a date box, "L" a check box, "N" a
		   // float box, and any other value a text box. Each control is named Txt_CDF_ plus
		   // CDF_CODE and is added to both _ZZCDFElect and the form.
		   foreach(VContexts oData in zzCDFs.ZZCDFS )
		   {
               if (oData.getValue("CDF_TP_CODE")=="D")
               {
                   objCdfs = new WebDateBox();
               }
               else if (oData.getValue("CDF_TP_CODE")=="L")
               {
                   objCdfs = new WebCheckBox();
               }
                 else if (oData.getValue("CDF_TP_CODE")=="N")
                   {
                       objCdfs = new WebFloatBox();
                   }
               else
               {
                   objCdfs = new WebTextBox();
               }
               
               objCdfs.Name          = "Txt_CDF_" + oData.getValue("CDF_CODE"); 
               objCdfs.Length        = oData.getInteger("CDF_LENGTH");
               objCdfs.Height        = 1;
               objCdfs.Decimal_Point = oData.getInteger("DECIMAL_POINT");
               objCdfs.STATUS_CODE   = oData.getValue("STATUS_CODE");
               // A field is compulsory exactly when its column is not nullable.
               objCdfs.Compulsory    = !oData.getBoolean("COLUMN_NULLABLE");

               // Caption comes from the caption table when LABEL_ID is set, otherwise from
               // CDF_NAME01.
               if (oData.getValue("LABEL_ID")!="")
               	 objCdfs.Caption = _Captions.Caption(UID_CODE,oData.getValue("LABEL_ID")); 
               else
                 objCdfs.Caption   = oData.getValue("CDF_NAME01"); 
                 
               objCdfs.COLSPAN       = 1 ;
               objCdfs.ROWSPAN       = 1 ;
               // Unlike the fixed fields, placement uses the row's ORDINAL.
               objCdfs.Index         = oData.getInteger("ORDINAL");
               objCdfs.NEW_LINE      = true ;
               objCdfs.NEW_CELL      = true ;
               objCdfs.LINE_REVEAL   = false ;

			   _ZZCDFElect.Add(objCdfs);
			   oXForm.AddObject(objCdfs);
			   
		   }
		   //------------------------------------------------------------------

		   if( _DocsPermission.AccessRight(UID_CODE,ZZLOGON_ID, "SECURITY_CODE") )
		   {
		   
		   
			// These captions join the form through AuthObject, not AddObject, and only inside this
			// access check. NEW_LINE is set on every other one, so they pair up two per line.
			objZUSTATEM_USECURITY_CODE1.NEW_LINE = true;
			objZUSTATEM_USECURITY_CODE1.Name = "Txt_ZUSTATEM_USECURITY_CODE1";
			objZUSTATEM_USECURITY_CODE1.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE1");
			oXForm.AuthObject(objZUSTATEM_USECURITY_CODE1);
			
			objZUSTATEM_USECURITY_CODE2.Name = "Txt_ZUSTATEM_USECURITY_CODE2";
			objZUSTATEM_USECURITY_CODE2.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE2");
			oXForm.AuthObject(objZUSTATEM_USECURITY_CODE2);
			
			objZUSTATEM_USECURITY_CODE3.NEW_LINE = true;
			objZUSTATEM_USECURITY_CODE3.Name = "Txt_ZUSTATEM_USECURITY_CODE3";
			objZUSTATEM_USECURITY_CODE3.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE3");
			oXForm.AuthObject(objZUSTATEM_USECURITY_CODE3);
			
			objZUSTATEM_USECURITY_CODE4.Name = "Txt_ZUSTATEM_USECURITY_CODE4";
			objZUSTATEM_USECURITY_CODE4.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE4");
			oXForm.AuthObject(objZUSTATEM_USECURITY_CODE4);
			
			objZUSTATEM_USECURITY_CODE5.NEW_LINE = true;
			objZUSTATEM_USECURITY_CODE5.Name = "Txt_ZUSTATEM_USECURITY_CODE5";
			objZUSTATEM_USECURITY_CODE5.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE5");
			oXForm.AuthObject(objZUSTATEM_USECURITY_CODE5);
			
			objZUSTATEM_USECURITY_CODE6.Name = "Txt_ZUSTATEM_USECURITY_CODE6";
			objZUSTATEM_USECURITY_CODE6.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE6");
			oXForm.AuthObject(objZUSTATEM_USECURITY_CODE6);
			
			objZUSTATEM_USECURITY_RIGHT.NEW_LINE = true;
			objZUSTATEM_USECURITY_RIGHT.Name = "Txt_ZUSTATEM_USECURITY_RIGHT";
			objZUSTATEM_USECURITY_RIGHT.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_RIGHT");
			oXForm.AuthObject(objZUSTATEM_USECURITY_RIGHT);
			

			// The stage caption turns NEW_LINE off and so stays on the line of the security right
			// caption.
			objZUSTATEM_USTAGE_CODE.NEW_LINE = false;
			objZUSTATEM_USTAGE_CODE.Name = "Txt_ZUSTATEM_USTAGE_CODE";
			objZUSTATEM_USTAGE_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_USTAGE_CODE");
			oXForm.AuthObject(objZUSTATEM_USTAGE_CODE);
			
			
			objZUSTATEM_UZADD_DATE.NEW_LINE = true;
			objZUSTATEM_UZADD_DATE.Name = "Txt_ZUSTATEM_UZADD_DATE";
			objZUSTATEM_UZADD_DATE.Caption = _Captions.Caption(UID_CODE, "lbl_UZADD_DATE");
			oXForm.AuthObject(objZUSTATEM_UZADD_DATE);
			
			objZUSTATEM_UZADD_USER.Name = "Txt_ZUSTATEM_UZADD_USER";
			objZUSTATEM_UZADD_USER.Caption = _Captions.Caption(UID_CODE, "lbl_UZADD_USER");
			oXForm.AuthObject(objZUSTATEM_UZADD_USER);
			
			objZUSTATEM_UZCHG_DATE.NEW_LINE = true;
			objZUSTATEM_UZCHG_DATE.Name = "Txt_ZUSTATEM_UZCHG_DATE";
			objZUSTATEM_UZCHG_DATE.Caption = _Captions.Caption(UID_CODE, "lbl_UZCHG_DATE");
			oXForm.AuthObject(objZUSTATEM_UZCHG_DATE);
			
			objZUSTATEM_UZCHG_USER.Name = "Txt_ZUSTATEM_UZCHG_USER";
			objZUSTATEM_UZCHG_USER.Caption = _Captions.Caption(UID_CODE, "lbl_UZCHG_USER");
			oXForm.AuthObject(objZUSTATEM_UZCHG_USER);
			
			}
		   
		   // The hidden directory box is added on every call, outside the access check. Its Index
		   // 102002 lies numerically between LANG_CODE (102000) and STATE_CODE (103000).
		   objDATA_VFS_UXDIR_CODE.Name = "Txt_DATA_VFS_UXDIR_CODE";
		   objDATA_VFS_UXDIR_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_UXDIR_CODE");
		   objDATA_VFS_UXDIR_CODE.NEW_CELL = true;
		   objDATA_VFS_UXDIR_CODE.NEW_LINE = true;
		   objDATA_VFS_UXDIR_CODE.Index = 102002;
		   objDATA_VFS_UXDIR_CODE.STATUS_CODE="HIDDEN";
		   
		   oXForm.AddObject(objDATA_VFS_UXDIR_CODE);
		   
		   
			// The identifier caption is added outside the access check, so it joins the form in
			// every case.
			objZUSTATEM_XUID_CODE.NEW_LINE = true;
			objZUSTATEM_XUID_CODE.Name = "Txt_ZUSTATEM_XUID_CODE";
			objZUSTATEM_XUID_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_XUID_CODE");
			objZUSTATEM_XUID_CODE.Text = UID_CODE;
			oXForm.AuthObject(objZUSTATEM_XUID_CODE);
			
		   _Captions.Caption(UID_CODE, "lbl_XUID_CODE");
		   
		   // Dependencies are processed after all controls are on the form and attached before the
		   // form goes into the window.
		   objXDepend.Process();
		   oXForm.AddXDepend(objXDepend.Depends);
		   
		   //*** Add WebForm ***
           oWindow.AddWebForm(oXForm);
           
			//------------------------------------------------------------------
		    
		   //------ NEW WAYS ------------------------------------------------ 
		   
		   //==================================================================
		   //FormDetailPanels_Init
		   //-----------------------------------------------
		   _WebCellsPanel.ZZMUKI_EDITION   = IXLELIN_EDITION;
		   // Grid panel properties are set before its OnInit; WxfLook_Up is set after it. The
		   // panel shows 15 rows per page.
		   _WebCellsPanel.Name        = "Wxf";
           _WebCellsPanel.UID_CODE    = UID_CODE;
           _WebCellsPanel.USQL_CODE   = "QID02152A";
           _WebCellsPanel.STATUS_CODE = "VIEW";
           _WebCellsPanel.IsRender = true;
		   _WebCellsPanel.DbName      = DbName;
		   _WebCellsPanel.PageSize    = 15;
           _WebCellsPanel.OnInit(objHttpContext);
           _WebCellsPanel.WxfLook_Up = true;
		   // USQL_CODE was set just above, so this check passes and the grid is added to the
		   // window.
		   if (_WebCellsPanel.USQL_CODE != "")
              oWindow.AddWxfPanel( _WebCellsPanel );
		   //-----------------------------------------------

		   oWindow.DbName = DbName;
           // Window initialisation comes last, after the panels, lookup, form and grid have been
           // added.
           oWindow.OnInit(objHttpContext);
		   //------------------------------------------------------------------
        
        } //OnInit()

        /// <summary>
        /// Builds the toolbar, pushes view codes into status data, window and grid, applies any
        /// lookup filter, runs the grid query and writes the window HTML. Call it after OnInit, and
        /// after getValue or setValue if the entity should drive the button states and grid
        /// pointer.
        /// </summary>
        public void Render(System.Web.UI.HtmlTextWriter objTextWriter)
        {
            #region CONTROLS
        
            //--- Set ATVT_CODE to Current Block. Used by Button Control.
            objWebPanels.setValue(UID_CODE, "view_status", _WebCellsPanel.VIEW_STATUS);  
            // View status and stage are stored on the panels under UID_CODE before the toolbars
            // are built.
            objWebPanels[UID_CODE, "stage"] = ZZVIEW_STAGEU_CODE;

		    // 2. Set WebLayout... for standard ATVT_CODE.  
		    //    Activities run first.
		    //    Functions run second.

		    //------ 2.1 Activities, for New, Add ------------------------------
            dbToolbar objToolBar = new dbToolbar();
            // The toolbar buttons depend on the entity's DATA_STATUS_CODE; its result replaces
            // objWebBTNS.
            objToolBar.BTNS_CODE              = "UPDATE;";
            objToolBar.UID_CODE               = UID_CODE;
            objToolBar.Trans                  = Trans;
            objToolBar.DATA_STATUS_CODE       = _UID02152AEntity.DATA_STATUS_CODE;
            objToolBar.Process();
            objWebBTNS = objToolBar.XWebBTNS;
          

		    //------ 2.1 Activities, for functions -----------------------------
		    ZZBTNS objFUNS   = new ZZBTNS();
    		// Function and report button sets are built from the same entity status; only
    		// objWebBTNS is added to the window.
    		objFUNS.BTNS_CODE   = "UID02152A_FUNS;Basic_VFS";
            objFUNS.UID_CODE    = UID_CODE;
            objFUNS.BTN_CLASS_CODE   = "FUNS";		                                          
            objFUNS.Trans         = Trans;
            objFUNS.DATA_STATUS_CODE  = _UID02152AEntity.DATA_STATUS_CODE;
            objFUNS.Process();
            //***  Ixlelin.Framework.ZZBTNS ***
            if(objFUNS.BTNS != null)
            {      	 	
            }

		    //------ 2.3 Report
		    ZZBTNS objRepo = new ZZBTNS();
            // Report buttons also take the current view stage into account.
            objRepo.BTNS_CODE  = "ADVANCE;UID02152A";
		    objRepo.UID_CODE      = UID_CODE;
		    objRepo.BTN_CLASS_CODE     = "PRINT";
            objRepo.VIEW_STAGEU_CODE   = ZZVIEW_STAGEU_CODE;		                                          
		    objRepo.Trans         = Trans;
            objRepo.DATA_STATUS_CODE   = _UID02152AEntity.DATA_STATUS_CODE;
		    objRepo.Process();
            //***  Ixlelin.Framework.ZZBTNS ***
            if(objRepo.BTNS != null)
            {
            }
		    //------------------------------------------------------------------
            oWindow.AddToolBar(objWebBTNS);
            
            //---------- post setting
            objZUSTATEM_USTAGE_CODE.Text = ZZVIEW_STAGEU_CODE; 
            // View codes are written back into status data, which becomes the window's status
            // below, so they carry over to the next request.
            _STATUS_DATA["ZZVIEW_STATUS_CODE"] = ZZVIEW_STATUS_CODE;
            _STATUS_DATA["ZZVIEW_STAGEU_CODE"] = ZZVIEW_STAGEU_CODE;
            
            oWindow.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
            oWindow.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
            _WebCellsPanel.Trans = Trans; 
            _WebCellsPanel.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
            _WebCellsPanel.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
            _WebCellsPanel.ZZEventArgs = ZZEventArgs;
            // Gives the grid the entity's primary key data as its current pointer.
            _WebCellsPanel.Pointer_Value = _UID02152AEntity.PK_DATA;
            
            // Filter rules: option text with ";" is used as a column list; "ZZLOOKUP_ANY_COLUMN"
            // is expanded to all four columns; anything else is one column. For example, option
            // "ZUSTATEM.STATE_NAME" with lookup "AB" calls AddXWhereClause("",
            // "ZUSTATEM.STATE_NAME", "AB"). Both texts must be non-empty.
            if (_WebCellsPanel.USQL_CODE != "")
            if(_WebOption.Text      != "" && _WebLookup.Text    != "")
            {
            // Builds
            // ";ZUSTATEM.LANG_CODE;ZUSTATEM.STATE_CODE;ZUSTATEM.STATE_NAME;ZUSTATEM.STATE_XREF",
            // with a leading semicolon, for the any-column case.
            String strzz = "";
            strzz += ";ZUSTATEM.LANG_CODE" ;
	        strzz += ";ZUSTATEM.STATE_CODE" ;
	        strzz += ";ZUSTATEM.STATE_NAME" ;
	        strzz += ";ZUSTATEM.STATE_XREF" ;
		           
            ZZTrace.Error(ZFILE_NAME, "lookup_xxxxxx" + _WebOption.Text);
              if (_WebOption.Text.IndexOf(";") >= 0)
              	 _WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN",_WebOption.Text,_WebLookup.Text);
              else if (_WebOption.Text == "ZZLOOKUP_ANY_COLUMN")
              	 _WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN",strzz,_WebLookup.Text);
              else
            _WebCellsPanel.AddXWhereClause("",_WebOption.Text,_WebLookup.Text);
            }
            #endregion

            //--- INITIALIZE
            _WebCellsPanel.Process();
            // The grid is processed after the filter is added, and the window is filled and
            // rendered last.
            oWindow.WindowsStatus = _STATUS_DATA;
            oWindow.UID_CODE = UID_CODE;
            oWindow.Template = "";
            oWindow.Trans = Trans;
            oWindow.Exceptions = Exceptions;
            oWindow.Render(objTextWriter);
        }

	#region POINTERS
    
        
        //======================================================
        // This is the ENTITY property.
        //------------------------------------------------------
        public UID02152AE Entity
        {
            // getValue and setValue work on whatever entity is assigned here, so swapping it
            // before Render changes the toolbar status and grid pointer.
            get
            {
               return  _UID02152AEntity;
            } 
            set
            {
               _UID02152AEntity = value; 
            }
        } //Entity Set

        /// <summary>
        /// Lookup search text that Render reads to filter the grid.
        /// </summary>
        public string  ZZLookup
        {
           set
           {
              _WebLookup.Text = value;
           }
           get
           {
              return _WebLookup.Text;
           } 
        }
        
        /// <summary>
        /// Chosen lookup column or columns, or ZZLOOKUP_ANY_COLUMN, as read by Render.
        /// </summary>
        public string  ZZWebOption
        {
           set
           {
              _WebOption.Text = value;
           }
           get
           {
              return _WebOption.Text;
           } 
        }
        
        /// <summary>
        /// OnInit replaces the panels with the dbTab result, so a value set before OnInit does not
        /// last.
        /// </summary>
        public WebPanels ZZPanels
        {
            set
            {
               objWebPanels       = value;
            } 
            get
            {
               return objWebPanels;
            }
        }

        //----- DATABASE CONNECT
        public string DbName
        {
            // OnInit overwrites this with ZZGeneral.DbName().
            get
            {
                  return _DbName;
            } 
            set
            {
                  _DbName = value;
            }   
        }

		//======================================================================
		public string ZZLiveBlock
        {
            // OnInit overwrites this from status data before using it as the live-block key.
            get
            {
               return _ZZLiveBlock;
            } 
            set
            {
               _ZZLiveBlock = value;
            }
        }
		
		//======================================================================
		public string ZZLOGON_ID
        {
            // OnInit sets this from the live block's LOGON_ID; the access check for the security
            // captions uses it.
            get
            {
               return _ZZLOGON_ID;
            } 
            set
            {
               _ZZLOGON_ID = value;
            }
        }
        
        //----------------------------------------------------------------------
        public string ZZEventOpts
        {
            get
            {
               return _ZZEventOpts;
            } 
            set
            {
               _ZZEventOpts = value;
            }
        }
        /// <summary>
        /// The two view codes read in OnInit and written back in Render.
        /// </summary>
        public string ZZVIEW_STATUS_CODE
        {
            get
            {
               return _ZZVIEW_STATUS_CODE;
            } 
            set
            {
               _ZZVIEW_STATUS_CODE = value;
            }
        }
        public string ZZVIEW_STAGEU_CODE
        {
            get
            {
               return _ZZVIEW_STAGEU_CODE;
            } 
            set
            {
               _ZZVIEW_STAGEU_CODE = value;
            }
        }
        
        public string ZZEventStatus
        {
            get
            {
               return _ZZEventStatus;
            } 
            set
            {
               _ZZEventStatus = value;
            }
        }

        public string ZZEventStage
        {
            get
            {
               return _ZZEventStage;
            } 
            set
            {
               _ZZEventStage = value;
            }
        }

        public string ZZEventArgs
        {
            get
            {
               return _ZZEventArgs;
            } 
            set
            {
               _ZZEventArgs = value;
            }
        }
		//----------------------------------------------------------------------

		//======================================================================
		public string LOGON_LANG
        {
            // OnInit fills this from status data or the live block, and it is passed to the
            // window.
            set
            {
                _LOGON_LANG = value;
            }
            get
            {
               return _LOGON_LANG;
            } 
        }

	   	//----- ATVT_CODE
        public string ATVT_CODE
        {
            // Only the backing field is read and written here.
            get
            {
               return _ATVT_CODE;
            } 
            set
            {
               _ATVT_CODE = value;
            }
        }

        //----- DATA_STATUS_CODE 
        public string DATA_STATUS_CODE
        {
            // Separate from the entity's DATA_STATUS_CODE, which is what the toolbars read.
            get
            {
               return _DATA_STATUS_CODE;
            } 
            set
            {
               _DATA_STATUS_CODE = value;
            }
        }

     #endregion POINTERS   
		
    } // class
} // namespace

/*
 * Runs one page's events for a UID02152AE entity. Each handler passes the view's entity to the
 * UID02152AM model, and the Exceptions on the returned entity decide what happens next. When that
 * list is empty, the default, update, add-new and delete handlers commit Trans and copy the
 * result, event status and stage back to the view; every handler copies the returned Exceptions to
 * the view. Process opens a writeable StreamContext on the DbName taken from the view in OnInit,
 * shares it with the model, and runs base.Process inside a try that rolls back on failure and
 * always closes it.
 */
using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Util;
using System;
using System.Web;
using System.Web.UI;

namespace Ixlelin.UserPanel
{
    public class UID02152AUI : BaseAction
    {
        /// <summary>
        /// Tag passed as the first argument to every ZZTrace call in this class.
        /// </summary>
        private const string ZFILE_NAME = "UID02152AC";
        private const string IXLELIN_EDITION = "MIN";
        /// <summary>
        /// Shared by all calls on this instance, so Data entries written by a LOOKUP retrieve stay
        /// there for later calls.
        /// </summary>
        XEventArgs _XEventArgs = new XEventArgs();
	    UID02152AM _UID02152AM = new UID02152AM();
	    WebLookup objWebLookup = new WebLookup();
	    WebOption objWebOption = new WebOption();
	    WebCellsPanel oWebWxfPanel = new WebCellsPanel();
	    ZZCaptions _Captions = new ZZCaptions();
	    UID02152AV _UID02152AV = new UID02152AV();

	    public UID02152AUI()
	    {
	    }

     	/// <summary>
     	/// cDefined_Code decides how the retrieve is prepared. LOOKUP sets up a column search,
     	/// PICKUP loads the key from ZZEventOpts, and ACTIVETAB restores values saved in ZZPanels.
     	/// Any other code, such as the "NEXT" sent by OnDelete, retrieves with the view's entity as
     	/// it stands.
     	/// </summary>
     	public override void OnRetrieve(string cDefined_Code)
        {
        _XEventArgs.UDEF_CODE = cDefined_Code;

        UID02152AE ie_UID02152AE = _UID02152AV.Entity;

        if (cDefined_Code == "LOOKUP")
        {
            // There are three lookup modes. An empty ZZWebOption searches LANG_CODE, a column name
            // searches that column, and ZZLOOKUP_ANY_COLUMN searches the four-column list built
            // below.
            if (_UID02152AV.ZZWebOption != "")
            {
                if (_UID02152AV.ZZWebOption != "ZZLOOKUP_ANY_COLUMN")
                {
                    _XEventArgs.Data["LOOKUP_DATA"] = _UID02152AV.ZZLookup;
                    _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = _UID02152AV.ZZWebOption;
                    _UID02152AV.ZZPanels["UID02152A", "lookup"] = _UID02152AV.ZZLookup;
                    _UID02152AV.ZZPanels["UID02152A", "column"] = _UID02152AV.ZZWebOption;
                }
                else
                {
                    String lcParm;
                    lcParm = "";
                    // Each column is prefixed with ';', so the finished value begins with a
                    // separator:
                    // ";ZUSTATEM.LANG_CODE;ZUSTATEM.STATE_CODE;ZUSTATEM.STATE_NAME;ZUSTATEM.STATE_XREF".
                    lcParm = lcParm + ";" + "ZUSTATEM.LANG_CODE";
                    lcParm = lcParm + ";" + "ZUSTATEM.STATE_CODE";
                    lcParm = lcParm + ";" + "ZUSTATEM.STATE_NAME";
                    lcParm = lcParm + ";" + "ZUSTATEM.STATE_XREF";

                    _XEventArgs.Data["LOOKUP_DATA"] = _UID02152AV.ZZLookup;
                    _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = lcParm;
                    _UID02152AV.ZZPanels["UID02152A", "lookup"] = _UID02152AV.ZZLookup;
                    // The panel stores the mode name rather than the list. ACTIVETAB therefore
                    // restores ZZWebOption to ZZLOOKUP_ANY_COLUMN, and a later LOOKUP rebuilds the
                    // list.
                    _UID02152AV.ZZPanels["UID02152A", "column"] = "ZZLOOKUP_ANY_COLUMN";
                }
            }
            else
            {
                _XEventArgs.Data["LOOKUP_DATA"] = _UID02152AV.ZZLookup;
                _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = "LANG_CODE";
                _UID02152AV.ZZPanels["UID02152A", "lookup"] = _UID02152AV.ZZLookup;
                // The column slot keeps the column searched, which ACTIVETAB later copies back
                // into ZZWebOption.
                _UID02152AV.ZZPanels["UID02152A", "column"] = "LANG_CODE";
            }
        }
        else if (cDefined_Code == "PICKUP")
        {
            // ZZEventOpts is split in PK_DATA's layout: '|' between pairs, '=' inside each pair,
            // and Base64 decoding applied. Only LANG_CODE and STATE_CODE are read from it.
            Spliter oSpliter;
            oSpliter = new Spliter(_UID02152AV.ZZEventOpts);
            oSpliter.Separator = '|';
            oSpliter.Separatorb = '=';
            oSpliter.DecodeBase64 = true;
            oSpliter.Split();
            ie_UID02152AE.LANG_CODE = oSpliter["LANG_CODE"];
            ie_UID02152AE.STATE_CODE = oSpliter["STATE_CODE"];
        }
        else if (cDefined_Code == "ACTIVETAB")
        {
            // Restores the search state saved under the "UID02152A" panel. The key comes from the
            // separate XLANG_CODE and XSTATE_CODE slots.
            _UID02152AV.ZZLookup = _UID02152AV.ZZPanels["UID02152A", "lookup"];
            _UID02152AV.ZZWebOption = _UID02152AV.ZZPanels["UID02152A", "column"];
            _UID02152AV.ZZEventStage = _UID02152AV.ZZPanels["UID02152A", "stage"];
            oWebWxfPanel.VIEW_STATUS = _UID02152AV.ZZPanels.getVContexts("UID02152A", "view_status");
            ie_UID02152AE.LANG_CODE = _UID02152AV.ZZPanels["UID02152A", "XLANG_CODE"];
            ie_UID02152AE.STATE_CODE = _UID02152AV.ZZPanels["UID02152A", "XSTATE_CODE"];
        }

        ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE1 ");

        // Retrieves receives the shared event arguments as well as the entity, so UDEF_CODE and
        // any lookup Data set above reach the model.
        UID02152AE userView_ie_UID02152AE = _UID02152AM.Retrieves(_XEventArgs, ie_UID02152AE);

        ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + userView_ie_UID02152AE.DATA_STATUS_CODE);
        
        foreach (LogisticException e in userView_ie_UID02152AE.Exceptions)
        {
            ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + e.Name + " - " + e.Logistic + " - " + e.Refx);
        }
        
        ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + userView_ie_UID02152AE.Exceptions.Count);
        ZZTrace.Debug(ZFILE_NAME, userView_ie_UID02152AE.LANG_CODE);
        ZZTrace.Debug(ZFILE_NAME, userView_ie_UID02152AE.STATE_CODE);

        // In both branches the returned entity replaces the view's only when DATA_STATUS_CODE is
        // "Verified"; otherwise the view keeps its previous entity, status and stage.
        if (cDefined_Code == "LOOKUP")
        {
            if (userView_ie_UID02152AE.DATA_STATUS_CODE == "Verified")
            {
                _UID02152AV.Entity = userView_ie_UID02152AE;
                _UID02152AV.ZZVIEW_STATUS_CODE = _UID02152AV.ZZEventStatus;
                _UID02152AV.ZZVIEW_STAGEU_CODE = _UID02152AV.ZZEventStage;
            }
        }
        else
        {
            if (userView_ie_UID02152AE.DATA_STATUS_CODE == "Verified")
            {
                _UID02152AV.Entity = userView_ie_UID02152AE;
                _UID02152AV.ZZVIEW_STATUS_CODE = _UID02152AV.ZZEventStatus;
                _UID02152AV.ZZVIEW_STAGEU_CODE = _UID02152AV.ZZEventStage;
            }
        }

        // Copied whether or not the result was accepted above.
        _UID02152AV.Exceptions = userView_ie_UID02152AE.Exceptions;	
        }

		public override void OnDefault()
		{
			UID02152AE userView_ie_UID02152AE = _UID02152AM.Default(_UID02152AV.Entity);

	       if (userView_ie_UID02152AE.Exceptions.Count == 0)
	        {
               Trans.Commit();

               _UID02152AV.Entity = userView_ie_UID02152AE;
               _UID02152AV.ZZVIEW_STATUS_CODE = _UID02152AV.ZZEventStatus;
               _UID02152AV.ZZVIEW_STAGEU_CODE = _UID02152AV.ZZEventStage;
	        }

	       _UID02152AV.Exceptions = userView_ie_UID02152AE.Exceptions;
		}

		public override void OnUpdate()
		{
	        UID02152AE userView_ie_UID02152AE = _UID02152AM.Update(_UID02152AV.Entity);

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + userView_ie_UID02152AE.DATA_STATUS_CODE);

            foreach (LogisticException e in userView_ie_UID02152AE.Exceptions)
            {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + e.Name + " - " + e.Logistic + " - " + e.Refx);
            }

            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + userView_ie_UID02152AE.Exceptions.Count);

	       // Commit happens before the view takes the result. With any exception, the view keeps
	       // its entity and only its Exceptions change; OnAddNew follows the same rule.
	       if (userView_ie_UID02152AE.Exceptions.Count == 0)
	        {
                Trans.Commit();

               _UID02152AV.Entity = userView_ie_UID02152AE;
               _UID02152AV.ZZVIEW_STATUS_CODE = _UID02152AV.ZZEventStatus;
               _UID02152AV.ZZVIEW_STAGEU_CODE = _UID02152AV.ZZEventStage;
	        }

	       _UID02152AV.Exceptions = userView_ie_UID02152AE.Exceptions;
		}


        public override void OnAddNew()
		{
	        UID02152AE userView_ie_UID02152AE = _UID02152AM.AddNew(_UID02152AV.Entity);

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + userView_ie_UID02152AE.DATA_STATUS_CODE);

            foreach (LogisticException e in userView_ie_UID02152AE.Exceptions)
            {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + e.Name + " - " + e.Logistic + " - " + e.Refx);
            }

            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + userView_ie_UID02152AE.Exceptions.Count);

	       if (userView_ie_UID02152AE.Exceptions.Count == 0)
	        {
                Trans.Commit();

               _UID02152AV.Entity = userView_ie_UID02152AE;
               _UID02152AV.ZZVIEW_STATUS_CODE = _UID02152AV.ZZEventStatus;
               _UID02152AV.ZZVIEW_STAGEU_CODE = _UID02152AV.ZZEventStage;
	        }

	       _UID02152AV.Exceptions = userView_ie_UID02152AE.Exceptions;
		}

		public override void OnDelete()
		{
	        UID02152AE userView_ie_UID02152AE = _UID02152AM.Delete(_UID02152AV.Entity);

	        if (userView_ie_UID02152AE.Exceptions.Count == 0)
	        {
                Trans.Commit();

                // After the commit, OnRetrieve("NEXT") runs with the view's entity and may replace
                // it if the model reports "Verified". OnRetrieve also writes the view's
                // Exceptions, but the assignment at the end of this method overwrites them with
                // the delete result's list.
                OnRetrieve("NEXT");

               _UID02152AV.ZZVIEW_STATUS_CODE = _UID02152AV.ZZEventStatus;
               _UID02152AV.ZZVIEW_STAGEU_CODE = _UID02152AV.ZZEventStage;
	        }

	       _UID02152AV.Exceptions = userView_ie_UID02152AE.Exceptions;
		}

		public override void OnUserDef(string cAction_Code, string cDefined_Code)
		{
	        // The action code, defined code, current view status and the sender name "UID02152A"
	        // are packed into the shared arguments before UserDefine is called.
	        _XEventArgs.UDEF_CODE = cDefined_Code;
	        _XEventArgs.Events = cAction_Code;
	        _XEventArgs.STATUS_CODE = _UID02152AV.ZZVIEW_STATUS_CODE;
	        _XEventArgs.Sender = "UID02152A";

            UID02152AE userView_ie_UID02152AE = _UID02152AM.UserDefine(_XEventArgs, _UID02152AV.Entity);

	        // As in the other handlers, the result is adopted only when Exceptions is empty, but
	        // this method does not call Commit itself.
	        if (userView_ie_UID02152AE.Exceptions.Count == 0)
	        {
               _UID02152AV.Entity = userView_ie_UID02152AE;
               _UID02152AV.ZZVIEW_STATUS_CODE = _UID02152AV.ZZEventStatus;
               _UID02152AV.ZZVIEW_STAGEU_CODE = _UID02152AV.ZZEventStage;

               ZZTrace.Debug(ZFILE_NAME, cAction_Code + "," + cDefined_Code);
	        }

	       _UID02152AV.Exceptions = userView_ie_UID02152AE.Exceptions;
		}

		public override void Process()
		{
           try
           {
                // A new writeable context is opened on every Process call.
                Trans = new StreamContext(DbName);
                Trans.Writeable = true;
			
			    // The model gets the same context and the view's ZZLiveBlock before Initialize
			    // runs, and the context stays open while base.Process runs.
			    _UID02152AM.Trans = Trans;
			    _UID02152AM.ZZLiveBlock = _UID02152AV.ZZLiveBlock;
			    _UID02152AM.Initialize();

			    base.Process();
			
			    ZZTrace.Debug(ZFILE_NAME, "Process");
            }
            catch (LogisticException us)
            {
                _UID02152AV.Exceptions.Add(us);
                ZZTrace.Error(ZFILE_NAME, us);
                try
                {
                    Trans.RollBack();
                }
                catch (Exception e)
                {
                    ZZTrace.Error(ZFILE_NAME, e);
                }
            }
            catch (Exception e)
            {
                // Other exceptions are traced but not added to the view's Exceptions, and a
                // rollback failure on this path is ignored.
                ZZTrace.Error(ZFILE_NAME, e);
                try
                {
                    Trans.RollBack();
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // Runs after success and after both catches, so the context is closed on every
                // path out of the try.
                Trans.Close();
                ZZTrace.Debug(ZFILE_NAME, "Finally");
            }
		}

		public override void OnInit(HttpContext objHttpContext)
		{
			// The view initializes from the request first, because DbName, ZZEventArgs,
			// ZZVIEW_STATUS_CODE and ZZLOGON_ID are read from it immediately afterwards.
			_UID02152AV.OnInit(objHttpContext);

			DbName = _UID02152AV.DbName;
			ZZEventArgs = _UID02152AV.ZZEventArgs;
			ZZVIEW_STATUS_CODE = _UID02152AV.ZZVIEW_STATUS_CODE;
			_UID02152AM.ZZLOGON_ID = _UID02152AV.ZZLOGON_ID;

	        _UID02152AV.setValue();
		}

		public override void Render(HtmlTextWriter objTextWriter)
		{
			// getValue runs on the view before it writes its output.
			_UID02152AV.getValue();
			_UID02152AV.Render(objTextWriter);
	    }
    }
}

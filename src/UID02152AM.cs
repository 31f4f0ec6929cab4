/*
 * Business logic for state records keyed by language code and state code in the ZUSTATEM table: it
 * checks and defaults entries, runs a paged grid search, steps between records, and adds, updates
 * and deletes them. Initialize passes the inherited transaction, live block and logon id to the
 * helper objects, so it has to run before any other method. Each data operation first checks the
 * rights granted for UID02152A. Problems are not thrown but added to the entity's Exceptions list,
 * and the same entity is returned for the caller to inspect. Successful reads and writes set
 * DATA_STATUS_CODE to "Verified" and copy the audit and security columns back onto the entity.
 */
#region NameSpaces

using System;
using System.Collections.Generic;

using Dot.StreamObject;

using Ixlelin.Entity;
using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;

#endregion

namespace Ixlelin.UserPanel
{
    public class UID02152AM : BLogic
    {
        public UID02152AM()
        {
            // objDefault is built by its field initializer before this body runs, so the UID code
            // can be set here; Default later looks up default values under this code.
            objDefault.UID_CODE = @"UID02152A";
        }

        #region Variables

        /// <summary>
        /// Used as the source tag on every ZZTrace.Debug call in this class.
        /// </summary>
        private const string ZFILE_NAME = @"UID02152AM";

        private const string IXLELIN_EDITION = @"MIN";

        /// <summary>
        /// Update and Delete rebuild this criteria object on every call; Retrieves uses a local of
        /// the same name instead.
        /// </summary>
        private CriteriaRetrieve objRetrieveEntity;

        private List<EntityObject> objEntityContainer;

        /// <summary>
        /// Root of the filter tree for the current query; it is replaced on every Retrieves, Update
        /// and Delete call, so nothing carries over between calls.
        /// </summary>
        private Condition objCondition;

        private ZZDefault objDefault = new ZZDefault();

        /// <summary>
        /// Row-level permission helper for ZUSTATEM. It supplies the access, update and delete
        /// restrictions that are merged into conditions, and the security codes stamped on new
        /// rows.
        /// </summary>
        private ZZDataPermission _DataPermission = new ZZDataPermission();

        /// <summary>
        /// Document-level permission helper that answers the ACCESS, ADDNEW, UPDATE and DELETE
        /// checks made at the start of each operation.
        /// </summary>
        private ZZDocsPermission _DocsPermission = new ZZDocsPermission();

        /// <summary>
        /// Source of the ZZOrderByAsc setting that decides the sort direction in Retrieves.
        /// </summary>
        private ZZSetting _Setting = new ZZSetting();

        /// <summary>
        /// Turns the audit DateTime columns into the string form stored on the entity's UZ* fields.
        /// </summary>
        private XConvert _Convert = new XConvert();

        # endregion Variables

        #region Member_Functions

        /// <summary>
        /// Each helper receives the values present at this moment, so ZZLiveBlock, Trans and
        /// ZZLOGON_ID must be set on the base class before this call.
        /// </summary>
        public void Initialize()
        {
            objDefault.ZZLiveBlock = ZZLiveBlock;
            objDefault.Trans = Trans;
            objDefault.ZZLOGON_ID = ZZLOGON_ID;

            _Convert.ZZLiveBlock = ZZLiveBlock;
            _Convert.Trans = Trans;

            _DataPermission.ZZLiveBlock = ZZLiveBlock;
            _DataPermission.Trans = Trans;
            _DataPermission.TABLE_NAME = @"ZUSTATEM";
            _DataPermission.ZZLOGON_ID = ZZLOGON_ID;
            // Loads the row-level rights for the logon id and table now. AccessCondition in
            // Retrieves relies on them without reloading.
            _DataPermission.DataAccessRight();

            _DocsPermission.ZZLiveBlock = ZZLiveBlock;
            _DocsPermission.Trans = Trans;

            _Setting.ZZLOGON_ID = ZZLOGON_ID;
            _Setting.Trans = Trans;
        }

        /// <summary>
        /// Mutates and returns the same instance. LANG_CODE and STATE_CODE are trimmed in place, so
        /// they must not be null when this is called.
        /// </summary>
        public UID02152AE Verify(UID02152AE _Entity)
        {
            _Entity.LANG_CODE = _Entity.LANG_CODE.Trim();
            _Entity.STATE_CODE = _Entity.STATE_CODE.Trim();

            // The checks do not return early, so an entity missing all three values comes back
            // with three DataMiss exceptions at once.
            if (Util.IsNullOrEmpty(_Entity.LANG_CODE))
            {
                _Entity.Exceptions.Add(new LogisticException(@"LANG_CODE", @"DataMiss", ""));
            }

            if (Util.IsNullOrEmpty(_Entity.STATE_CODE))
            {
                _Entity.Exceptions.Add(new LogisticException(@"STATE_CODE", @"DataMiss", ""));
            }

            // STATE_NAME is only tested for null or empty and is not trimmed, so a name made only
            // of spaces passes.
            if (Util.IsNullOrEmpty(_Entity.STATE_NAME))
            {
                _Entity.Exceptions.Add(new LogisticException(@"STATE_NAME", @"DataMiss", ""));
            }

            return _Entity;
        }

        /// <summary>
        /// Returns a new list that holds the same entity instances in the same order. An empty
        /// input gives an empty list.
        /// </summary>
        public List<UID02152AE> Verify(List<UID02152AE> _Entitys)
        {
            List<UID02152AE> _Results = new List<UID02152AE>();

            foreach (UID02152AE _Entity in _Entitys)
            {
                _Results.Add(Verify(_Entity));
            }

            return _Results;
        }

        /// <summary>
        /// Each field is passed through getDefault with its current value and the result replaces
        /// it. STATE_XREF gets a default here even though Verify never requires it.
        /// </summary>
        public UID02152AE Default(UID02152AE _Entity)
        {
            _Entity.LANG_CODE = objDefault.getDefault(@"LANG_CODE", _Entity.LANG_CODE);
            _Entity.STATE_CODE = objDefault.getDefault(@"STATE_CODE", _Entity.STATE_CODE);
            _Entity.STATE_NAME = objDefault.getDefault(@"STATE_NAME", _Entity.STATE_NAME);
            _Entity.STATE_XREF = objDefault.getDefault(@"STATE_XREF", _Entity.STATE_XREF);

            return _Entity;
        }

        public List<UID02152AE> Default(List<UID02152AE> _Entitys)
        {
            List<UID02152AE> _Results = new List<UID02152AE>();

            foreach (UID02152AE _Entity in _Entitys)
            {
                _Results.Add(Default(_Entity));
            }

            return _Results;
        }

        /// <summary>
        /// Fills the entity's Wxf grid from the QID02152A statement. Up to three column/value
        /// filter pairs come from Data keys T1/V1, T2/V2 and T3/V3.
        /// </summary>
        public UID02152AE Search(XEventArgs objEventArgs, UID02152AE _Entity)
        {
            if (!_DocsPermission.AccessRight(@"UID02152A", ZZLOGON_ID, "ACCESS"))
            {
                _Entity.Exceptions.Add(new LogisticException(@"UID02152A", @"NotAccessRight", ""));
                return _Entity;
            }

            ZZSQLStatement objZZSQLStatement = new ZZSQLStatement();
            objZZSQLStatement.Trans = Trans;
            objZZSQLStatement.UID_CODE = @"UID02152A";
            objZZSQLStatement.ZZLiveBlock = ZZLiveBlock;
            // The statement is limited to Top + 1 rows while the reader is given Top. With Top =
            // 20, the SQL may return 21 rows.
            objZZSQLStatement.Restrict = (objEventArgs.Top + 1);
            objZZSQLStatement.Process("QID02152A");

            ZZQLite objZZQLite = objZZSQLStatement.oZZQLite;

            objZZQLite.AddXWhereClause(@"", objEventArgs.Data[@"T1"], objEventArgs.Data[@"V1"]);
            objZZQLite.AddXWhereClause(@"", objEventArgs.Data[@"T2"], objEventArgs.Data[@"V2"]);
            objZZQLite.AddXWhereClause(@"", objEventArgs.Data[@"T3"], objEventArgs.Data[@"V3"]);

            // Make must run after all where clauses are added, because the SQLStatement read below
            // is the finished text.
            objZZQLite.Make();

            QueryRows _QueryRows = new QueryRows(Trans);
            _QueryRows.CommandText = objZZQLite.SQLStatement;
            _QueryRows.Top = objEventArgs.Top;
            _QueryRows.Open();

            Wxf _Wxf = new Wxf();

            // Grid columns are declared between XDeclareStart and XDeclareFinal, in
            // AttributeMappings order, before any row is added.
            _Wxf.XDeclareStart();

            foreach (AttributeMapping attMapping in objZZQLite.AttributeMappings)
            {
                _Wxf.XDeclare(attMapping);
            }

            _Wxf.XDeclareFinal();

            string PK_DATA; object _ColumnValue; int i;
            // One column-metadata object is reused for every cell. Each getDefault call reloads it
            // for the current table and column.
            ZZCOLUMN _ZZCOLUMN = new ZZCOLUMN(); _ZZCOLUMN.Trans = Trans;

            while (!_QueryRows.EOF)
            {
                PK_DATA = @""; _Wxf.AddNew();

                i = 0;
                foreach (AttributeMapping attMapping in objZZQLite.AttributeMappings)
                {
                    // Values are read by position, so the select list of the statement must follow
                    // the same order as AttributeMappings.
                    _ColumnValue = _QueryRows[i];
                    _Wxf[attMapping.Name] = _ColumnValue;

                    _ZZCOLUMN.getDefault(attMapping.TableName, attMapping.ColumnName);

                    // Only primary-key columns add to PK_DATA. Each adds base64 of "COLUMN=value",
                    // joined by "|". With keys LANG_CODE=EN and STATE_CODE=CA the result is
                    // base64("LANG_CODE=EN")|base64("STATE_CODE=CA"). The base64 alphabet has no
                    // "|", so the separator cannot appear inside a part.
                    if (_ZZCOLUMN.PK_COLUMN_BIT)
                    {
                        if (PK_DATA != @"") PK_DATA += "|";
						PK_DATA += Framework.Util.ZZGeneral.Base64Encoder(attMapping.ColumnName + @"=" + _ColumnValue);
                    }
                    i += 1;
                }

                // PK_DATA is reset at the start of each row, so every grid row carries only its
                // own key string.
                _Wxf.PK_DATA = PK_DATA; _Wxf.Update(); _QueryRows.MoveNext();
            }

            _QueryRows.Close();

            _Entity.Wxf = _Wxf;

            return _Entity;
        }

        /// <summary>
        /// Loads one record chosen by UDEF_CODE. The switch sets the filter and sort order, and
        /// only the first row of the result is copied onto the entity.
        /// </summary>
        public UID02152AE Retrieves(XEventArgs objEventArgs, UID02152AE _Entity)
        {
            if (!_DocsPermission.AccessRight(@"UID02152A", ZZLOGON_ID, "ACCESS"))
            {
                _Entity.Exceptions.Add(new LogisticException(@"UID02152A", @"NotAccessRight", ""));
                return _Entity;
            }

            CriteriaRetrieve  objRetrieveEntity = new CriteriaRetrieve(typeof(ZUSTATEMEntity));
                              objRetrieveEntity.Top = objEventArgs.Top;

            objCondition = objRetrieveEntity.NewCondition();

            #region SwitchMethod

            // BOOL_ASCE sets the base direction for every mode. LAST and PREV use its opposite so
            // that their first row is the nearest record in the reverse direction.
            bool BOOL_ASCE = _Setting.getBoolean("ZZOrderByAsc", "YES");

            switch (objEventArgs.UDEF_CODE)
            {
                // With ascending order, FIRST returns the lowest (LANG_CODE, STATE_CODE) pair and
                // LAST the highest, because only row 0 is kept.
                case "FIRST":
                    {
                        objRetrieveEntity.OrderBy(@"LANG_CODE", BOOL_ASCE);
                        objRetrieveEntity.OrderBy(@"STATE_CODE", BOOL_ASCE);
                    }
                    break;
                case "LAST":
                    {
                        objRetrieveEntity.OrderBy(@"LANG_CODE", !BOOL_ASCE);
                        objRetrieveEntity.OrderBy(@"STATE_CODE", !BOOL_ASCE);
                    }
                    break;
                // NEXT starts from the current keys. The two sub-conditions cover a later language
                // and the same language with a later state code. From (EN, CA) ascending, (EN, CO)
                // comes before (FR, AB).
                case "NEXT":
                    {
                        if (_Entity.P_DATA == "")
                        {
                            // Within the same language the state code decides, so no state is skipped.
                            Condition _Other = objCondition.NewCondition();
                            Condition _Same = objCondition.NewCondition(); _Same.Equals(@"LANG_CODE", _Entity.LANG_CODE);
                            if (BOOL_ASCE) { _Other.GreaterThan(@"LANG_CODE", _Entity.LANG_CODE); _Same.GreaterThan(@"STATE_CODE", _Entity.STATE_CODE); }
                            else           { _Other.LessThan(@"LANG_CODE", _Entity.LANG_CODE);    _Same.LessThan(@"STATE_CODE", _Entity.STATE_CODE); }
                        }
                        else
                        {
                            // When P_DATA is set, only LANG_CODE is compared with it, so the
                            // search moves past every state of that language.
                            if (BOOL_ASCE) objCondition.GreaterThan(@"LANG_CODE", _Entity.P_DATA);
                            else           objCondition.LessThan(@"LANG_CODE", _Entity.P_DATA);
                        }
                        objRetrieveEntity.OrderBy(@"LANG_CODE", BOOL_ASCE);
                        objRetrieveEntity.OrderBy(@"STATE_CODE", BOOL_ASCE);
                    }
                    break;
                // PREV mirrors NEXT with every comparison and sort direction reversed. It has no
                // P_DATA branch.
                case "PREV":
                    {
                        Condition _Other = objCondition.NewCondition();
                        Condition _Same = objCondition.NewCondition(); _Same.Equals(@"LANG_CODE", _Entity.LANG_CODE);
                        if (!BOOL_ASCE) { _Other.GreaterThan(@"LANG_CODE", _Entity.LANG_CODE); _Same.GreaterThan(@"STATE_CODE", _Entity.STATE_CODE); }
                        else            { _Other.LessThan(@"LANG_CODE", _Entity.LANG_CODE);    _Same.LessThan(@"STATE_CODE", _Entity.STATE_CODE); }
                        objRetrieveEntity.OrderBy(@"LANG_CODE", !BOOL_ASCE);
                        objRetrieveEntity.OrderBy(@"STATE_CODE", !BOOL_ASCE);
                    }
                    break;
                // CANCEL applies no filter, so it returns the first record in the configured
                // order.
                case "CANCEL":
                    {
                        objRetrieveEntity.OrderBy(@"LANG_CODE", BOOL_ASCE);
                        objRetrieveEntity.OrderBy(@"STATE_CODE", BOOL_ASCE);
                    }
                    break;
                // LOOKUP_COLUMN_NAME may list several columns separated by ";". Each column is
                // matched against the same LOOKUP_DATA.
                case "LOOKUP":
                    {
                        ZZTrace.Debug(ZFILE_NAME, @"...LOOKUP_COLUMN_NAME...[" + objEventArgs.Data["LOOKUP_COLUMN_NAME"]);
                        ZZTrace.Debug(ZFILE_NAME, @"...LOOKUP_DATA...[" + objEventArgs.Data["LOOKUP_DATA"]);

                        string LOOKUP_COLUMN_NAME = objEventArgs.Data["LOOKUP_COLUMN_NAME"];
                        string LOOKUP_DATA        = objEventArgs.Data["LOOKUP_DATA"];

                        LOOKUP_COLUMN_NAME += ";";

                        string [] LOOKUP_COLUMNS = LOOKUP_COLUMN_NAME.Split(';');

                        for (int i = 0; i < LOOKUP_COLUMNS.Length; i++)
                        {
                            string LOOKUP_COLUMN_NAME1 = LOOKUP_COLUMNS[i];

                            // When Data holds more than one entry, each column expression goes
                            // into its own sub-condition. Otherwise it is added directly to the
                            // root condition.
                            if (objEventArgs.Data.Count > 1)
                            {
                                Condition _Condition = objCondition.NewCondition();

                                     _Condition.Expression(LOOKUP_COLUMN_NAME1, LOOKUP_DATA);  
                            } else
                            {
                                objCondition.Expression(LOOKUP_COLUMN_NAME1, LOOKUP_DATA);
                            }
                        }

                        objRetrieveEntity.OrderBy(@"LANG_CODE", BOOL_ASCE);
                    }
                    break;
                // ACTIVETAB and the default case filter on whichever key fields are non-empty.
                // With both keys empty, no key filter is added.
                case "ACTIVETAB":
                    {
                        if (_Entity.LANG_CODE != "")
                        {
                            objCondition.Equals(@"LANG_CODE", _Entity.LANG_CODE);
                        }

                        if (_Entity.STATE_CODE != "")
                        {
                            objCondition.Equals(@"STATE_CODE", _Entity.STATE_CODE);
                        }

                        objRetrieveEntity.OrderBy(@"LANG_CODE", BOOL_ASCE);
                    }
                    break;
                default:
                    {
                        if (_Entity.LANG_CODE != "")
                        {
                            objCondition.Equals(@"LANG_CODE", _Entity.LANG_CODE);
                        }

                        if (_Entity.STATE_CODE != "")
                        {
                            objCondition.Equals(@"STATE_CODE", _Entity.STATE_CODE);
                        }

                        objRetrieveEntity.OrderBy(@"LANG_CODE", BOOL_ASCE);
                    }
                    break;
            }
            #endregion

            // Added after the switch, so the row-level access restrictions apply to every mode,
            // including lookups.
            _DataPermission.AccessCondition(objCondition);

            List<ZUSTATEMEntity> _ZUSTATEMEntitys = Trans.RetrieveEntitys<ZUSTATEMEntity>(objRetrieveEntity);

            ZZTrace.Debug(ZFILE_NAME, @"...123456...[" + _ZUSTATEMEntitys.Count);

            // An empty result is reported per mode: DataEOF for NEXT, DataBOF for PREV, and
            // DataBlank for FIRST or LAST.
            if (_ZUSTATEMEntitys.Count == 0 && objEventArgs.UDEF_CODE == "NEXT")
            {
                _Entity.Exceptions.Add(new LogisticException(@"LANG_CODE", "DataEOF", "DataEOF"));
                return _Entity;
            }
            else if (_ZUSTATEMEntitys.Count == 0 && objEventArgs.UDEF_CODE == "PREV")
            {
                _Entity.Exceptions.Add(new LogisticException(@"LANG_CODE", "DataBOF", "DataBOF"));
                return _Entity;
            }
            else if (_ZUSTATEMEntitys.Count == 0 && (objEventArgs.UDEF_CODE == "FIRST" || objEventArgs.UDEF_CODE == "LAST"))
            {
                _Entity.Exceptions.Add(new LogisticException(@"LANG_CODE", "DataBlank", "DataBlank"));
                return _Entity;
            }
            else if (_ZUSTATEMEntitys.Count == 0 && objEventArgs.UDEF_CODE == "LOOKUP")
            {
            }
            else if (_ZUSTATEMEntitys.Count == 0 && objEventArgs.UDEF_CODE == "ACTIVETAB")
            {
            }
            else if (_ZUSTATEMEntitys.Count == 0)
            {
                // For other modes with no match, only CANCEL still marks the entity "Verified".
                // The rest leave the status as it was.
                if (objEventArgs.UDEF_CODE == "CANCEL")
                {
                    _Entity.DATA_STATUS_CODE = "Verified";
                }
            }
            else
            {
                ZUSTATEMEntity _ZUSTATEMEntity = _ZUSTATEMEntitys[0];

                ZZTrace.IXLELIN_DEBUG_LOG = true;

                // The entity's fields are overwritten with the first row, so the keys sent in are
                // replaced by those of the record that was found.
                _Entity.LANG_CODE = _ZUSTATEMEntity.LANG_CODE;
                _Entity.STATE_CODE = _ZUSTATEMEntity.STATE_CODE;
                _Entity.STATE_NAME = _ZUSTATEMEntity.STATE_NAME;
                _Entity.STATE_XREF = _ZUSTATEMEntity.STATE_XREF;

                _Entity.UZADD_DATE = _Convert.ToDateTimeString(_ZUSTATEMEntity.ZADD_DATE);
                _Entity.UZADD_USER = _ZUSTATEMEntity.ZADD_USER;
                _Entity.UZCHG_DATE = _Convert.ToDateTimeString(_ZUSTATEMEntity.ZCHG_DATE);
                _Entity.UZCHG_USER = _ZUSTATEMEntity.ZCHG_USER;
                _Entity.USECURITY_CODE1 = _ZUSTATEMEntity.ZSECURITY_CODE1;
                _Entity.USECURITY_CODE2 = _ZUSTATEMEntity.ZSECURITY_CODE2;
                _Entity.USECURITY_CODE3 = _ZUSTATEMEntity.ZSECURITY_CODE3;
                _Entity.USECURITY_CODE4 = _ZUSTATEMEntity.ZSECURITY_CODE4;
                _Entity.USECURITY_CODE5 = _ZUSTATEMEntity.ZSECURITY_CODE5;
                _Entity.USECURITY_CODE6 = _ZUSTATEMEntity.ZSECURITY_CODE6;

                _Entity.DATA_STATUS_CODE = "Verified";
            }

            return _Entity;
        }

        /// <summary>
        /// Requires the ADDNEW right and a passing Verify. It fails with DataExist if a row with
        /// the same language and state code is already stored.
        /// </summary>
        public UID02152AE AddNew(UID02152AE _Entity)
        {
            if (!_DocsPermission.AccessRight(@"UID02152A", ZZLOGON_ID, "ADDNEW"))
            {
                _Entity.Exceptions.Add(new LogisticException(@"UID02152A", @"NotAddnewRight", ""));
                return _Entity;
            }

            _Entity.ATVT_CODE = @"ADDNEW";

            _Entity = Verify(_Entity);

            if (_Entity.Exceptions.Count > 0)
            {
                return _Entity;
            }

            ZUSTATEMEntity _ZUSTATEMEntity = new ZUSTATEMEntity();

            _ZUSTATEMEntity.LANG_CODE = _Entity.LANG_CODE;
            _ZUSTATEMEntity.STATE_CODE = _Entity.STATE_CODE;

            // The key-only entity is filled from storage if a matching row exists. Verified then
            // tells whether that key is already taken.
            Trans.RetrieveEntity(_ZUSTATEMEntity);

            if (_ZUSTATEMEntity.Verified)
            {
                _Entity.Exceptions.Add(new LogisticException(@"LANG_CODE", @"DataExist", _Entity.LANG_CODE));
                return _Entity;
            }

            // Add date and user are set only on insert; Update later sets the change fields and
            // leaves these alone.
            _ZUSTATEMEntity.ZADD_DATE = DateTime.Now; _ZUSTATEMEntity.ZADD_USER = ZZLOGON_ID;

            _DataPermission.TABLE_NAME = @"ZUSTATEM";
            // The rights are reloaded just before ACCESS_AUTH is read, so the security codes on
            // the new row match the current logon.
            _DataPermission.DataAccessRight();

            _ZUSTATEMEntity.ZSECURITY_CODE1 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE1");
            _ZUSTATEMEntity.ZSECURITY_CODE2 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE2");
            _ZUSTATEMEntity.ZSECURITY_CODE3 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE3");
            _ZUSTATEMEntity.ZSECURITY_CODE4 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE4");
            _ZUSTATEMEntity.ZSECURITY_CODE5 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE5");
            _ZUSTATEMEntity.ZSECURITY_CODE6 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE6");
            
            _ZUSTATEMEntity.ZSECURITY_RIGHT = _DataPermission.ACCESS_AUTH.getInteger("SECURITY_RIGHT");

            // The audit and security values are echoed to the caller before the save, taken from
            // the entity object that is about to be stored.
            _Entity.UZADD_DATE = _Convert.ToDateTimeString(_ZUSTATEMEntity.ZADD_DATE);
            _Entity.UZADD_USER = _ZUSTATEMEntity.ZADD_USER;
            _Entity.UZCHG_DATE = _Convert.ToDateTimeString(_ZUSTATEMEntity.ZCHG_DATE);
            _Entity.UZCHG_USER = _ZUSTATEMEntity.ZCHG_USER;
            _Entity.USECURITY_CODE1 = _ZUSTATEMEntity.ZSECURITY_CODE1;
            _Entity.USECURITY_CODE2 = _ZUSTATEMEntity.ZSECURITY_CODE2;
            _Entity.USECURITY_CODE3 = _ZUSTATEMEntity.ZSECURITY_CODE3;
            _Entity.USECURITY_CODE4 = _ZUSTATEMEntity.ZSECURITY_CODE4;
            _Entity.USECURITY_CODE5 = _ZUSTATEMEntity.ZSECURITY_CODE5;
            _Entity.USECURITY_CODE6 = _ZUSTATEMEntity.ZSECURITY_CODE6;

            // The data fields are copied last. The keys match those used in the existence check,
            // so the row is stored under that key.
            _ZUSTATEMEntity.LANG_CODE = _Entity.LANG_CODE;
            _ZUSTATEMEntity.STATE_CODE = _Entity.STATE_CODE;
            _ZUSTATEMEntity.STATE_NAME = _Entity.STATE_NAME;
            _ZUSTATEMEntity.STATE_XREF = _Entity.STATE_XREF;

            Trans.SaveChanges(_ZUSTATEMEntity);

            _Entity.DATA_STATUS_CODE = "Verified";

            return _Entity;
        }

        /// <summary>
        /// Requires the UPDATE right. The row is found by both keys, and only STATE_NAME,
        /// STATE_XREF and the change audit fields are rewritten.
        /// </summary>
        public UID02152AE Update(UID02152AE _Entity)
        {
            if (!_DocsPermission.AccessRight(@"UID02152A", ZZLOGON_ID, "UPDATE"))
            {
                _Entity.Exceptions.Add(new LogisticException(@"UID02152A", @"NotUpdateRight", ""));
                return _Entity;
            }

            _Entity.ATVT_CODE = @"UPDATE";

            // These checks compare with "" before Verify trims the codes, so a code made only of
            // spaces is caught by Verify instead.
            if(_Entity.LANG_CODE == "")
            {
                _Entity.Exceptions.Add(new LogisticException(@"LANG_CODE", @"DataMiss", ""));
            }

            if(_Entity.STATE_CODE == "")
            {
                _Entity.Exceptions.Add(new LogisticException(@"STATE_CODE", @"DataMiss", ""));
            }

            _Entity = Verify(_Entity);

            if (_Entity.Exceptions.Count > 0)
            {
                return _Entity;
            }

            objRetrieveEntity = new CriteriaRetrieve(typeof(ZUSTATEMEntity));
            objCondition = objRetrieveEntity.NewCondition();

            objCondition.Equals(@"LANG_CODE", _Entity.LANG_CODE);
            objCondition.Equals(@"STATE_CODE", _Entity.STATE_CODE);

            // The permission helper may add update restrictions to the key condition before the
            // lookup. Any row the lookup does not return is reported as DataNotFd.
            _DataPermission.UpdateCondition(objCondition);

            EntityObject rObj = Trans.RetrieveEntity(objRetrieveEntity);

            if (rObj != null)
            {
                ZUSTATEMEntity _ZUSTATEMEntity = (ZUSTATEMEntity) rObj;
                if (_ZUSTATEMEntity.Verified)
                {
                    _ZUSTATEMEntity.ZCHG_DATE = DateTime.Now; _ZUSTATEMEntity.ZCHG_USER = ZZLOGON_ID;
                    // The key fields are written back with the values they were matched on, so
                    // they do not change.
                    _ZUSTATEMEntity.LANG_CODE = _Entity.LANG_CODE;
                    _ZUSTATEMEntity.STATE_CODE = _Entity.STATE_CODE;
                    _ZUSTATEMEntity.STATE_NAME = _Entity.STATE_NAME;
                    _ZUSTATEMEntity.STATE_XREF = _Entity.STATE_XREF;
                    
                    Trans.SaveChanges(_ZUSTATEMEntity);

                    // Add date, add user and security codes are read from the stored row, so the
                    // caller sees the values kept from the insert.
                    _Entity.UZADD_DATE = _Convert.ToDateTimeString(_ZUSTATEMEntity.ZADD_DATE);
                    _Entity.UZADD_USER = _ZUSTATEMEntity.ZADD_USER;
                    _Entity.UZCHG_DATE = _Convert.ToDateTimeString(_ZUSTATEMEntity.ZCHG_DATE);
                    _Entity.UZCHG_USER = _ZUSTATEMEntity.ZCHG_USER;
                    _Entity.USECURITY_CODE1 = _ZUSTATEMEntity.ZSECURITY_CODE1;
                    _Entity.USECURITY_CODE2 = _ZUSTATEMEntity.ZSECURITY_CODE2;
                    _Entity.USECURITY_CODE3 = _ZUSTATEMEntity.ZSECURITY_CODE3;
                    _Entity.USECURITY_CODE4 = _ZUSTATEMEntity.ZSECURITY_CODE4;
                    _Entity.USECURITY_CODE5 = _ZUSTATEMEntity.ZSECURITY_CODE5;
                    _Entity.USECURITY_CODE6 = _ZUSTATEMEntity.ZSECURITY_CODE6;

                    _Entity.DATA_STATUS_CODE = "Verified";
                }
                else
                {
                    // A row that is returned but not Verified gives the same DataNotFd as no row
                    // at all.
                    _Entity.Exceptions.Add(new LogisticException(@"LANG_CODE", @"DataNotFd", ""));
                }
            }
            else
            {
                _Entity.Exceptions.Add(new LogisticException(@"LANG_CODE", @"DataNotFd", ""));
            }

            return _Entity;
        }

        /// <summary>
        /// Requires the DELETE right. The key checks stop at the first missing field, so only one
        /// DataMiss is reported even when both keys are empty.
        /// </summary>
        public UID02152AE Delete(UID02152AE _Entity)
        {
            if (!_DocsPermission.AccessRight(@"UID02152A", ZZLOGON_ID, "DELETE"))
            {
                _Entity.Exceptions.Add(new LogisticException(@"UID02152A", @"NotDeleteRight", ""));
                return _Entity;
            }

            _Entity.ATVT_CODE = @"DELETE";

            if (_Entity.LANG_CODE == "")
            {
                _Entity.Exceptions.Add(new LogisticException(@"LANG_CODE", @"DataMiss", ""));
                return _Entity;
            }
            else if (_Entity.STATE_CODE == "")
            {
                _Entity.Exceptions.Add(new LogisticException(@"STATE_CODE", @"DataMiss", ""));
                return _Entity;
            }

            objRetrieveEntity = new CriteriaRetrieve(typeof(ZUSTATEMEntity));
            objCondition = objRetrieveEntity.NewCondition();

            objCondition.Equals(@"LANG_CODE", _Entity.LANG_CODE);
            objCondition.Equals(@"STATE_CODE", _Entity.STATE_CODE);

            // Delete restrictions are merged into the key condition in the same way as
            // UpdateCondition in Update.
            _DataPermission.DeleteCondition(objCondition);

            EntityObject rObj = Trans.RetrieveEntity(objRetrieveEntity);

            if (rObj != null)
            {
                if (rObj.Verified)
                {
                    // A successful delete adds no exception and leaves DATA_STATUS_CODE unchanged,
                    // so callers check Exceptions to see the outcome.
                    Trans.DeleteEntity(rObj);
                }
                else
                {
                    _Entity.Exceptions.Add(new LogisticException(@"LANG_CODE", @"DataNotFd", ""));
                    return _Entity;
                }
            }
            else
            {
                _Entity.Exceptions.Add(new LogisticException(@"LANG_CODE", @"DataNotFd", ""));
            }
            return _Entity;
        }

        /// <summary>
        /// Returns the entity untouched for any cMethod value; nothing in this class adds custom
        /// actions.
        /// </summary>
        public UID02152AE UserDefine(XEventArgs cMethod, UID02152AE _Entity)
        {
            return _Entity;
        }

        #endregion Member_Functions
    }

}

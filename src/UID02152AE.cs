/*
 * Holds the values of one ZUSTATEM record, along with the status, activity, security and audit
 * values that go with it when the action hands it to the model and back. Only LANG_CODE,
 * STATE_CODE, STATE_NAME and STATE_XREF carry AttributeMapping to table columns, and the other
 * properties just store what they are given. LANG_CODE and STATE_CODE form the key that PK_DATA
 * packs into one string, and the action's PICKUP branch splits that same layout back into the two
 * key properties. Callers read Exceptions and DATA_STATUS_CODE to decide whether to accept a
 * returned instance.
 */
using System;
using System.Collections.Generic;
using Dot.StreamObject;
using Ixlelin.Framework.Util;

namespace Ixlelin.UserPanel
{
  public class UID02152AE : EntityObject
	{
        #region Attribute Values

        /// <summary>
        /// Every string field starts as "", so its getter returns "" until a setter runs; no setter
        /// checks its input.
        /// </summary>
        string _LANG_CODE = "";
        string _STATE_CODE = "";
        string _STATE_NAME = "";
        string _STATE_XREF = "";

        /// <summary>
        /// A public field, created empty for each instance. The action commits only when this list
        /// is still empty after a model call, and copies it to the view either way.
        /// </summary>
        public List<LogisticException> Exceptions = new List<LogisticException>();

        string _DATA_ATVT_CODE = "";
        /// <summary>
        /// Starts as "Unproven". OnRetrieve replaces the view's entity only when the returned
        /// object reports "Verified", so that path accepts an instance only after this value has
        /// been changed to "Verified".
        /// </summary>
        string _DATA_STATUS_CODE = "Unproven";

        string _ATVT_CODE = "";
        string _P_DATA = "";
        Wxf _Wxf = new Wxf();

        string _USECURITY_CODE1 = "";
        string _USECURITY_CODE2 = "";
        string _USECURITY_CODE3 = "";
        string _USECURITY_CODE4 = "";
        string _USECURITY_CODE5 = "";
        string _USECURITY_CODE6 = "";
        /// <summary>
        /// Defaults to 50 for a new instance; nothing in this class reads or limits the value.
        /// </summary>
        int _USECURITY_RIGHT = 50;

        string _UZADD_DATE = "";
        string _UZADD_USER = "";
        string _UZCHG_DATE = "";
        string _UZCHG_USER = "";

        /// <summary>
        /// The mapped properties use the exact ZUSTATEM column names. No property from
        /// DATA_STATUS_CODE onward has a mapping attribute.
        /// </summary>
        [AttributeMapping(TableName = "ZUSTATEM", ColumnName = "LANG_CODE")]
        public string LANG_CODE
        {
            get
            {
                return this._LANG_CODE;
            }
            set
            {
                this._LANG_CODE = value;
            }
        }

        [AttributeMapping(TableName = "ZUSTATEM", ColumnName = "STATE_CODE")]
        public string STATE_CODE
        {
            get
            {
                return this._STATE_CODE;
            }
            set
            {
                this._STATE_CODE = value;
            }
        }

        [AttributeMapping(TableName = "ZUSTATEM", ColumnName = "STATE_NAME")]
        public string STATE_NAME
        {
            get
            {
                return this._STATE_NAME;
            }
            set
            {
                this._STATE_NAME = value;
            }
        }

        [AttributeMapping(TableName = "ZUSTATEM", ColumnName = "STATE_XREF")]
        public string STATE_XREF
        {
            get
            {
                return this._STATE_XREF;
            }
            set
            {
                this._STATE_XREF = value;
            }
        }

        public string DATA_STATUS_CODE
        {
            get
            {
                return this._DATA_STATUS_CODE;
            }
            set
            {
                this._DATA_STATUS_CODE = value;
            }
        }

        public string DATA_ATVT_CODE
        {
            get
            {
                return this._DATA_ATVT_CODE;
            }
            set
            {
                this._DATA_ATVT_CODE = value;
            }
        }

        public string ATVT_CODE
        {
            get
            {
                return this._ATVT_CODE;
            }
            set
            {
                this._ATVT_CODE = value;
            }
        }

        public string P_DATA
        {
            get
            {
                return this._P_DATA;
            }
            set
            {
                this._P_DATA = value;
            }
        }

        public Wxf Wxf
        {
            get
            {
                return this._Wxf;
            }
            set
            {
                this._Wxf = value;
            }
        }

        /// <summary>
        /// Read-only key built from the two key properties. Each "NAME=value" pair goes through
        /// ZZGeneral.Base64Encoder, and the two encoded pieces are joined with '|'. For LANG_CODE
        /// "EN" and STATE_CODE "CA" the result is the encoding of "LANG_CODE=EN", then "|", then
        /// the encoding of "STATE_CODE=CA". A null property concatenates as empty, giving
        /// "LANG_CODE=". PICKUP splits on '|' and '=' with Base64 decoding, so any change here must
        /// match it.
        /// </summary>
        public string PK_DATA
        {
            get
            {
                return
                     ZZGeneral.Base64Encoder("LANG_CODE=" + LANG_CODE)
                    + "|"
                    + ZZGeneral.Base64Encoder("STATE_CODE=" + STATE_CODE);
            }
        }

        /// <summary>
        /// The six code slots and USECURITY_RIGHT are stored and returned unchanged; this class
        /// applies no rule that links them.
        /// </summary>
        public string USECURITY_CODE1
        {
            get
            {
                return this._USECURITY_CODE1;
            }
            set
            {
                this._USECURITY_CODE1 = value;
            }
        }

        public string USECURITY_CODE2
        {
            get
            {
                return this._USECURITY_CODE2;
            }
            set
            {
                this._USECURITY_CODE2 = value;
            }
        }

        public string USECURITY_CODE3
        {
            get
            {
                return this._USECURITY_CODE3;
            }
            set
            {
                this._USECURITY_CODE3 = value;
            }
        }

        public string USECURITY_CODE4
        {
            get
            {
                return this._USECURITY_CODE4;
            }
            set
            {
                this._USECURITY_CODE4 = value;
            }
        }

        public string USECURITY_CODE5
        {
            get
            {
                return this._USECURITY_CODE5;
            }
            set
            {
                this._USECURITY_CODE5 = value;
            }
        }

        public string USECURITY_CODE6
        {
            get
            {
                return this._USECURITY_CODE6;
            }
            set
            {
                this._USECURITY_CODE6 = value;
            }
        }

        public int USECURITY_RIGHT
        {
            get
            {
                return this._USECURITY_RIGHT;
            }
            set
            {
                this._USECURITY_RIGHT = value;
            }
        }

        /// <summary>
        /// Audit dates are held as strings, so no format is checked or parsed here.
        /// </summary>
        public string UZADD_DATE
        {
            get
            {
                return this._UZADD_DATE;
            }
            set
            {
                this._UZADD_DATE = value;
            }
        }

        public string UZADD_USER
        {
            get
            {
                return this._UZADD_USER;
            }
            set
            {
                this._UZADD_USER = value;
            }
        }

        public string UZCHG_DATE
        {
            get
            {
                return this._UZCHG_DATE;
            }
            set
            {
                this._UZCHG_DATE = value;
            }
        }

        public string UZCHG_USER
        {
            get
            {
                return this._UZCHG_USER;
            }
            set
            {
                this._UZCHG_USER = value;
            }
        }
        #endregion

	}
}

/*
 * Holds one ZUSTATEM row in memory as an EntityObject, where each public property carries an
 * AttributeMapping that names table ZUSTATEM and a column spelled exactly like the property, so
 * attribute-driven code can pair properties with columns. Each property is a bare get and set over
 * its own private field, with no checks, conversions or derived values in this class.
 */
using System;
using Dot.StreamObject;

namespace Ixlelin.Entity
{
    /// <summary>
    /// One row of ZUSTATEM, the table of states per language: the key LANG_CODE plus STATE_CODE,
    /// the name and cross-reference, and the audit and security columns.
    /// </summary>
    public class ZUSTATEMEntity : EntityObject
    {
        /// <summary>
        /// String fields start as an empty string rather than null, so a new entity returns "" from
        /// each string property until something else is assigned; assigning null stores null.
        /// </summary>
        string _LANG_CODE = "";
        string _STATE_CODE = "";
        string _STATE_NAME = "";
        string _STATE_XREF = "";
        /// <summary>
        /// Left unset, a DateTime field keeps its default, DateTime.MinValue; the type cannot hold
        /// null, so a missing date cannot be told apart from that value here.
        /// </summary>
        DateTime _ZADD_DATE;
        string _ZADD_USER = "";
        DateTime _ZCHG_DATE;
        string _ZCHG_USER = "";
        /// <summary>
        /// The six security code fields differ only by their trailing digit and, like the other
        /// strings, start empty.
        /// </summary>
        string _ZSECURITY_CODE1 = "";
        string _ZSECURITY_CODE2 = "";
        string _ZSECURITY_CODE3 = "";
        string _ZSECURITY_CODE4 = "";
        string _ZSECURITY_CODE5 = "";
        string _ZSECURITY_CODE6 = "";
        /// <summary>
        /// This int is 0 until set, and nothing in this class limits its range.
        /// </summary>
        int _ZSECURITY_RIGHT;

        /// <summary>
        /// TableName is repeated on every mapping rather than given once for the class; all fifteen
        /// here name ZUSTATEM, and a new property should keep that so it maps to the same table.
        /// </summary>
        [AttributeMapping(TableName = "ZUSTATEM", ColumnName = "LANG_CODE")]
        public string LANG_CODE
        {
            get
            {
                return this._LANG_CODE;
            }
            // The setter stores the value as given, including null or untrimmed text, and setting
            // one property never changes another.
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

        /// <summary>
        /// ZADD_DATE and ZCHG_DATE are plain DateTime values with no time zone handling in this
        /// class; whatever Kind the caller's value carries is kept as is.
        /// </summary>
        [AttributeMapping(TableName = "ZUSTATEM", ColumnName = "ZADD_DATE")]
        public DateTime ZADD_DATE
        {
            get
            {
                return this._ZADD_DATE;
            }
            set
            {
                this._ZADD_DATE = value;
            }
        }

        [AttributeMapping(TableName = "ZUSTATEM", ColumnName = "ZADD_USER")]
        public string ZADD_USER
        {
            get
            {
                return this._ZADD_USER;
            }
            set
            {
                this._ZADD_USER = value;
            }
        }

        [AttributeMapping(TableName = "ZUSTATEM", ColumnName = "ZCHG_DATE")]
        public DateTime ZCHG_DATE
        {
            get
            {
                return this._ZCHG_DATE;
            }
            set
            {
                this._ZCHG_DATE = value;
            }
        }

        [AttributeMapping(TableName = "ZUSTATEM", ColumnName = "ZCHG_USER")]
        public string ZCHG_USER
        {
            get
            {
                return this._ZCHG_USER;
            }
            set
            {
                this._ZCHG_USER = value;
            }
        }

        /// <summary>
        /// ZSECURITY_CODE1 to ZSECURITY_CODE6 share one pattern; only the digit in the property,
        /// field and column names differs between them.
        /// </summary>
        [AttributeMapping(TableName = "ZUSTATEM", ColumnName = "ZSECURITY_CODE1")]
        public string ZSECURITY_CODE1
        {
            get
            {
                return this._ZSECURITY_CODE1;
            }
            set
            {
                this._ZSECURITY_CODE1 = value;
            }
        }

        [AttributeMapping(TableName = "ZUSTATEM", ColumnName = "ZSECURITY_CODE2")]
        public string ZSECURITY_CODE2
        {
            get
            {
                return this._ZSECURITY_CODE2;
            }
            set
            {
                this._ZSECURITY_CODE2 = value;
            }
        }

        [AttributeMapping(TableName = "ZUSTATEM", ColumnName = "ZSECURITY_CODE3")]
        public string ZSECURITY_CODE3
        {
            get
            {
                return this._ZSECURITY_CODE3;
            }
            set
            {
                this._ZSECURITY_CODE3 = value;
            }
        }

        [AttributeMapping(TableName = "ZUSTATEM", ColumnName = "ZSECURITY_CODE4")]
        public string ZSECURITY_CODE4
        {
            get
            {
                return this._ZSECURITY_CODE4;
            }
            set
            {
                this._ZSECURITY_CODE4 = value;
            }
        }

        [AttributeMapping(TableName = "ZUSTATEM", ColumnName = "ZSECURITY_CODE5")]
        public string ZSECURITY_CODE5
        {
            get
            {
                return this._ZSECURITY_CODE5;
            }
            set
            {
                this._ZSECURITY_CODE5 = value;
            }
        }

        [AttributeMapping(TableName = "ZUSTATEM", ColumnName = "ZSECURITY_CODE6")]
        public string ZSECURITY_CODE6
        {
            get
            {
                return this._ZSECURITY_CODE6;
            }
            set
            {
                this._ZSECURITY_CODE6 = value;
            }
        }

        /// <summary>
        /// ZSECURITY_RIGHT is the only int column, so an unset entity reports 0 here rather than
        /// null.
        /// </summary>
        [AttributeMapping(TableName = "ZUSTATEM", ColumnName = "ZSECURITY_RIGHT")]
        public int ZSECURITY_RIGHT
        {
            get
            {
                return this._ZSECURITY_RIGHT;
            }
            set
            {
                this._ZSECURITY_RIGHT = value;
            }
        }
    }
}

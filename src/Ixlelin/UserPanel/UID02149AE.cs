/*
 * Holds one SALTERM record for the UID02149A panel: its two columns, SALES_TERM and TERM_NAME01,
 * sit beside system status, activity, security and audit fields. It also carries the
 * LogisticException list that the model and the UI class read after each call. A record starts
 * unchecked: DATA_STATUS_CODE begins as "Unproven", and the UI only puts a retrieved entity into
 * the view once that code reads "Verified". PK_DATA builds the record key from SALES_TERM alone,
 * so SALES_TERM is the single key column.
 */
using System.Collections.Generic;

using Dot.StreamObject;
using Ixlelin.Framework.Util;

namespace Ixlelin.UserPanel
{
    public class UID02149AE : EntityObject
    {
      /// <summary>
      /// Key column of SALTERM; the AttributeMapping attribute names the table and column this
      /// property maps to.
      /// </summary>
      private string _SALES_TERM = "";
      [AttributeMapping(TableName = "SALTERM", ColumnName = "SALES_TERM")]
      public string SALES_TERM{
            get { return _SALES_TERM; }
            set { _SALES_TERM = value ; }
      }

      /// <summary>
      /// Descriptive column mapped to SALTERM.TERM_NAME01; it is one of the two columns searched by
      /// the any-column lookup.
      /// </summary>
      private string _TERM_NAME01 = "";
      [AttributeMapping(TableName = "SALTERM", ColumnName = "TERM_NAME01")]
      public string TERM_NAME01{
            get { return _TERM_NAME01; }
            set { _TERM_NAME01 = value ; }
      }

      /// <summary>
      /// List of LogisticException Collections
      /// </summary>
      public List<LogisticException> Exceptions = new List<LogisticException>();
      /// <summary>
      /// System and security fields start as empty strings, so a new entity never hands out null
      /// from these getters.
      /// </summary>
      private string _DATA_ATVT_CODE = "";
      /// <summary>
      /// "Unproven" is the starting state; OnRetrieve in the UI class copies a result into the view
      /// only when this reads "Verified".
      /// </summary>
      private string _DATA_STATUS_CODE = "Unproven";
      private string _ATVT_CODE = "";
      private string _P_DATA = "";
      private Wxf _Wxf = new Wxf();
      private string _USECURITY_CODE1 = "";
      private string _USECURITY_CODE2 = "";
      private string _USECURITY_CODE3 = "";
      private string _USECURITY_CODE4 = "";
      private string _USECURITY_CODE5 = "";
      private string _USECURITY_CODE6 = "";
      /// <summary>
      /// The access right starts at 50 unless the caller or the model sets another value.
      /// </summary>
      private int _USECURITY_RIGHT = 50;
      private string _UZADD_DATE = "";
      private string _UZADD_USER = "";
      private string _UZCHG_DATE = "";
      private string _UZCHG_USER = "";

        #region " System Data [SDCOLUMN.CSV] "

        public string DATA_STATUS_CODE
        {
            get { return _DATA_STATUS_CODE; }
            set { _DATA_STATUS_CODE = value; }
        }

        public string DATA_ATVT_CODE
        {
            get { return _DATA_ATVT_CODE; }
            set { _DATA_ATVT_CODE = value; }
        }

        public string ATVT_CODE
        {
            get { return _ATVT_CODE; }
            set { _ATVT_CODE = value; }
        }

        public string P_DATA
        {
            get { return _P_DATA; }
            set { _P_DATA = value; }
        }

        public Wxf Wxf
        {
            get { return _Wxf; }
            set { _Wxf = value; }
        }

        /// <summary>
        /// Read-only key: the text "SALES_TERM=" plus the key is passed to Base64Encoder. For
        /// SALES_TERM "N30" the input is "SALES_TERM=N30". This key=value form matches what the
        /// PICKUP branch of the UI splits on '=' and reads by the key SALES_TERM.
        /// </summary>
        public string PK_DATA
        {
            get{ return ZZGeneral.Base64Encoder("SALES_TERM=" + SALES_TERM);}
        }

        #endregion
        #region " Database Security Information [SDCOLUMN.CSV] "

        public string USECURITY_CODE1
        {
            get { return _USECURITY_CODE1; }
            set { _USECURITY_CODE1 = value; }
        }

        public string USECURITY_CODE2
        {
            get { return _USECURITY_CODE2; }
            set { _USECURITY_CODE2 = value; }
        }

        public string USECURITY_CODE3
        {
            get { return _USECURITY_CODE3; }
            set { _USECURITY_CODE3 = value; }
        }

        public string USECURITY_CODE4
        {
            get { return _USECURITY_CODE4; }
            set { _USECURITY_CODE4 = value; }
        }

        public string USECURITY_CODE5
        {
            get { return _USECURITY_CODE5; }
            set { _USECURITY_CODE5 = value; }
        }

        public string USECURITY_CODE6
        {
            get { return _USECURITY_CODE6; }
            set { _USECURITY_CODE6 = value; }
        }

        public int USECURITY_RIGHT
        {
            get { return _USECURITY_RIGHT; }
            set { _USECURITY_RIGHT = value; }
        }


        public string UZADD_DATE
        {
            get { return _UZADD_DATE; }
            set { _UZADD_DATE = value; }
        }

        public string UZADD_USER
        {
            get { return _UZADD_USER; }
            set { _UZADD_USER = value; }
        }

        public string UZCHG_DATE
        {
            get { return _UZCHG_DATE; }
            set { _UZCHG_DATE = value; }
        }

        public string UZCHG_USER
        {
            get { return _UZCHG_USER; }
            set { _UZCHG_USER = value; }
        }

        #endregion

    }
}

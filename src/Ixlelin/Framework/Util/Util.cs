/*
 * Gives shared helpers: an exception that carries a broken business rule, a blank-text test, UTF-8
 * Base64, and reads of the DbName setting and the current request. Wxf builds a table in a fixed
 * order: XDeclareStart, XDeclare once per mapping, then XDeclareFinal. Each row then takes AddNew,
 * values set through the indexer and PK_DATA, and finally Update.
 */
using System;
using System.Configuration;
using System.Data;
using System.Text;
using System.Web;

using Dot.StreamObject;

namespace Ixlelin.Framework.Util
{
    /// <summary>A rule of the business that a record breaks: the field (Name), the code (Logistic) and a reference.</summary>
    public class LogisticException : Exception
    {
        /// <summary>
        /// The message joins name and code, so cName "Qty" with cLogistic "NEG" gives "Qty: NEG".
        /// </summary>
        public LogisticException(string cName, string cLogistic, string cRefx) : base(cName + ": " + cLogistic)
        {
            Name = cName;
            Logistic = cLogistic;
            Refx = cRefx;
        }

        public string Name { get; set; }
        public string Logistic { get; set; }
        public string Refx { get; set; }
    }

    public class Util
    {
        public static bool IsNullOrEmpty(string cValue)
        {
            // Whitespace-only text counts as empty, so "  " gives true; the short-circuit keeps
            // Trim off null.
            return String.IsNullOrEmpty(cValue) || cValue.Trim() == "";
        }
    }

    public class ZZGeneral
    {
        public static string Base64Encoder(string cValue)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(cValue));
        }

        public static string DbName()
        {
            // A missing setting yields "" rather than null.
            return ConfigurationManager.AppSettings["DbName"] ?? "";
        }

        /// <summary>Request[cName] of the current request, "" when none.</summary>
        public static string XRequest(string cName)
        {
            // Outside a request there is no context, so this returns "" instead of dereferencing
            // null.
            if (HttpContext.Current == null) return "";
            return HttpContext.Current.Request[cName] ?? "";
        }
    }

    /// <summary>Rows of a query: columns declared from its mappings, then rows added one by one with their PK_DATA.</summary>
    public class Wxf : DataTable
    {
        /// <summary>
        /// This is the one pending row that the indexer, PK_DATA and Update act on, so AddNew must
        /// run first.
        /// </summary>
        private DataRow _Row;

        public void XDeclareStart()
        {
            // Reset drops both columns and rows, so a new declaration starts from an empty table.
            Reset();
        }

        public void XDeclare(AttributeMapping objAttributeMapping)
        {
            // The column is keyed by the mapping's Name and typed object so it takes any value;
            // ColumnName is kept only as the caption.
            Columns.Add(objAttributeMapping.Name, typeof(object)).Caption = objAttributeMapping.ColumnName;
        }

        public void XDeclareFinal()
        {
            // PK_DATA is added last, after every mapped column.
            Columns.Add("PK_DATA", typeof(string));
        }

        public void AddNew()
        {
            _Row = NewRow();
        }

        public object this[string cName]
        {
            get { return _Row[cName]; }
            set { _Row[cName] = value; }
        }

        public string PK_DATA
        {
            // If PK_DATA was never set, the cell holds DBNull and this cast throws.
            get { return (string) _Row["PK_DATA"]; }
            set { _Row["PK_DATA"] = value; }
        }

        public void Update()
        {
            // Until this call the row stays detached and is not in Rows.
            Rows.Add(_Row);
        }
    }
}

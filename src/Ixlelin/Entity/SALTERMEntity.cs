/*
 * Maps one row of the SALTERM table onto properties: each AttributeMapping names the table and
 * column a property stands for, and SALES_TERM is marked as the primary key. String properties
 * start as "" rather than null.
 */
using System;

using Dot.StreamObject;

namespace Ixlelin.Entity
{
    /// <summary>A row of SALTERM, the sales terms master.</summary>
    public class SALTERMEntity : EntityObject
    {
        [AttributeMapping(TableName = "SALTERM", ColumnName = "SALES_TERM", PrimaryKey = true)]
        public string SALES_TERM { get; set; } = "";
        [AttributeMapping(TableName = "SALTERM", ColumnName = "TERM_NAME01")]
        public string TERM_NAME01 { get; set; } = "";
        /// <summary>
        /// This property has no initializer, so an unset date stays DateTime.MinValue, which
        /// XConvert.ToDateTimeString writes as "".
        /// </summary>
        [AttributeMapping(TableName = "SALTERM", ColumnName = "ZADD_DATE")]
        public DateTime ZADD_DATE { get; set; }
        [AttributeMapping(TableName = "SALTERM", ColumnName = "ZADD_USER")]
        public string ZADD_USER { get; set; } = "";
        [AttributeMapping(TableName = "SALTERM", ColumnName = "ZCHG_DATE")]
        public DateTime ZCHG_DATE { get; set; }
        [AttributeMapping(TableName = "SALTERM", ColumnName = "ZCHG_USER")]
        public string ZCHG_USER { get; set; } = "";
        /// <summary>
        /// ZZDataPermission.AccessCondition builds the column names ZSECURITY_CODE1 to
        /// ZSECURITY_CODE6 and compares each with the SECURITY_CODE of the same number from the
        /// user's ZZDATAAUTH row.
        /// </summary>
        [AttributeMapping(TableName = "SALTERM", ColumnName = "ZSECURITY_CODE1")]
        public string ZSECURITY_CODE1 { get; set; } = "";
        [AttributeMapping(TableName = "SALTERM", ColumnName = "ZSECURITY_CODE2")]
        public string ZSECURITY_CODE2 { get; set; } = "";
        [AttributeMapping(TableName = "SALTERM", ColumnName = "ZSECURITY_CODE3")]
        public string ZSECURITY_CODE3 { get; set; } = "";
        [AttributeMapping(TableName = "SALTERM", ColumnName = "ZSECURITY_CODE4")]
        public string ZSECURITY_CODE4 { get; set; } = "";
        [AttributeMapping(TableName = "SALTERM", ColumnName = "ZSECURITY_CODE5")]
        public string ZSECURITY_CODE5 { get; set; } = "";
        [AttributeMapping(TableName = "SALTERM", ColumnName = "ZSECURITY_CODE6")]
        public string ZSECURITY_CODE6 { get; set; } = "";
        [AttributeMapping(TableName = "SALTERM", ColumnName = "ZSECURITY_RIGHT")]
        public int ZSECURITY_RIGHT { get; set; }
    }
}

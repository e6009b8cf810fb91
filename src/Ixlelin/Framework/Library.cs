/*
 * Reads framework tables into VContexts, case-insensitive string maps that return "" for missing
 * keys. On top of them it builds the lookups a page needs: settings, defaults, page and data
 * rights, key columns and the column lists of USQL queries. Within this file, VContexts.Query is
 * the only method that runs SQL, binding its values as @p0, @p1 in order. Each query helper takes
 * its StreamContext from the Trans it inherits from BLogic, so Trans must be set first.
 * ZZSQLStatement loads a USQL code's columns into a new ZZQLite, which collects AddXWhereClause
 * calls and joins them into one SELECT in Make.
 */
using System;
using System.Collections.Generic;

using Dot.StreamObject;

using Ixlelin.Framework.Business;

namespace Ixlelin.Framework
{
    /// <summary>String-keyed values: a row of a framework table, or the data of an event.</summary>
    public class VContexts : Dictionary<string, string>
    {
        /// <summary>
        /// Keys compare ordinally and ignore case, so "uid_code" and "UID_CODE" are one entry and a
        /// later set overwrites the earlier value.
        /// </summary>
        public VContexts() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        /// <summary>The value, "" when missing.</summary>
        public new string this[string cKey]
        {
            // This indexer hides the Dictionary one instead of overriding it, so code holding the
            // object as a Dictionary<string, string> reaches the base indexer, which throws on a
            // missing key.
            get { string _Value; return TryGetValue(cKey, out _Value) ? _Value : ""; }
            // Null is stored as "", so every stored value is a non-null string.
            set { base[cKey] = value ?? ""; }
        }

        public string getValue(string cKey)
        {
            return this[cKey];
        }

        public int getInteger(string cKey)
        {
            int _Value;
            // A missing key, "", "1.5" or "7x" all give 0, while "12" and "-3" parse as 12 and -3.
            return Int32.TryParse(this[cKey], out _Value) ? _Value : 0;
        }

        public bool getBoolean(string cKey)
        {
            // The value is trimmed and upper-cased first, so " y " and "true" count as true;
            // anything else, including a missing key, is false.
            return Array.IndexOf(new string[] { "YES", "Y", "TRUE", "1" }, this[cKey].Trim().ToUpperInvariant()) >= 0;
        }

        /// <summary>The rows of cSql, with @p0, @p1, ... set from objValues.</summary>
        public static List<VContexts> Query(StreamContext objTrans, string cSql, params object[] objValues)
        {
            QueryRows _QueryRows = new QueryRows(objTrans);
            _QueryRows.CommandText = cSql;
            // Values are added in the order given, so objValues[0] binds @p0, objValues[1] binds
            // @p1, and so on.
            _QueryRows.Parameters.AddRange(objValues);
            _QueryRows.Open();
            List<VContexts> _Rows = new List<VContexts>();
            while (!_QueryRows.EOF)
            {
                VContexts objRow = new VContexts();
                // Each column becomes a string under its reported name; when two names match
                // ignoring case, the later column overwrites the earlier one.
                for (int i = 0; i < _QueryRows.Names.Count; i++) objRow[_QueryRows.Names[i]] = Convert.ToString(_QueryRows[i]);
                _Rows.Add(objRow);
                _QueryRows.MoveNext();
            }
            _QueryRows.Close();
            return _Rows;
        }

        /// <summary>The first row of cSql, empty when none.</summary>
        public static VContexts First(StreamContext objTrans, string cSql, params object[] objValues)
        {
            List<VContexts> _Rows = Query(objTrans, cSql, objValues);
            // Runs the full query and keeps only its first row. With no rows, the empty map makes
            // every getValue return "", so callers need no null check.
            return _Rows.Count > 0 ? _Rows[0] : new VContexts();
        }
    }

    public class XEventArgs
    {
        public int Top { get; set; }
        public string UDEF_CODE { get; set; } = "";
        public string Events { get; set; } = "";
        public string STATUS_CODE { get; set; } = "";
        public string Sender { get; set; } = "";
        public VContexts Data { get; } = new VContexts();
    }

    public class XConvert : BLogic
    {
        /// <summary>"yyyy-MM-dd HH:mm:ss", "" for DateTime.MinValue.</summary>
        public string ToDateTimeString(DateTime dValue)
        {
            // DateTime.MinValue is the default of an unset DateTime, so a date never filled in
            // prints as "" rather than "0001-01-01 00:00:00".
            return dValue == DateTime.MinValue ? "" : dValue.ToString("yyyy-MM-dd HH:mm:ss");
        }

        public string ToString(string cValue)
        {
            return cValue ?? "";
        }
    }

    public class ZZTrace
    {
        /// <summary>
        /// The flag is static, so switching it affects Debug calls from every caller in the
        /// process.
        /// </summary>
        public static bool IXLELIN_DEBUG_LOG = false;

        public static void Debug(string cFile, string cMessage)
        {
            // Debug lines are dropped unless the flag is set, while Error below writes to standard
            // error regardless of it.
            if (IXLELIN_DEBUG_LOG) Console.Error.WriteLine("DEBUG " + cFile + " " + cMessage);
        }

        public static void Error(string cFile, object objMessage)
        {
            Console.Error.WriteLine("ERROR " + cFile + " " + objMessage);
        }
    }

    public class ZZSetting : BLogic
    {
        /// <summary>The ZZSETTING value of cCode, else cDefault, read as YES/Y/TRUE/1.</summary>
        public bool getBoolean(string cCode, string cDefault)
        {
            List<VContexts> _Rows = VContexts.Query(Trans, "SELECT SETTING_VALUE FROM ZZSETTING WHERE SETTING_CODE = @p0", cCode);
            // cDefault stands in only when ZZSETTING has no row for the code. A row whose value is
            // "" reads as false whatever the default is. For example, no row with cDefault "Y"
            // gives true.
            VContexts objSetting = _Rows.Count > 0 ? _Rows[0] : new VContexts { ["SETTING_VALUE"] = cDefault };
            return objSetting.getBoolean("SETTING_VALUE");
        }
    }

    public class ZZDefault : BLogic
    {
        public string UID_CODE { get; set; } = "";

        /// <summary>cValue when not empty, else the ZZDEFAULT value of the column, else "".</summary>
        public string getDefault(string cColumn, string cValue)
        {
            // Any non-empty value wins, so the table default only fills an empty or null value;
            // with no ZZDEFAULT row the result is "".
            if (!String.IsNullOrEmpty(cValue)) return cValue;
            return VContexts.First(Trans, "SELECT DEFAULT_VALUE FROM ZZDEFAULT WHERE UID_CODE = @p0 AND COLUMN_NAME = @p1",
                UID_CODE, cColumn).getValue("DEFAULT_VALUE");
        }
    }

    public class ZZDocsPermission : BLogic
    {
        /// <summary>Whether the user holds the right on the page.</summary>
        public bool AccessRight(string cUID_CODE, string cLOGON_ID, string cRIGHT_CODE)
        {
            // True when at least one ZZDOCSRIGHT row matches all three values.
            return VContexts.Query(Trans, "SELECT RIGHT_CODE FROM ZZDOCSRIGHT WHERE UID_CODE = @p0 AND LOGON_ID = @p1 AND RIGHT_CODE = @p2",
                cUID_CODE, cLOGON_ID, cRIGHT_CODE).Count > 0;
        }
    }

    /// <summary>The data authority of a user on a table: the security codes of the rows the user may see and change.</summary>
    public class ZZDataPermission : BLogic
    {
        public string TABLE_NAME { get; set; } = "";
        public VContexts ACCESS_AUTH { get; private set; } = new VContexts();

        public void DataAccessRight()
        {
            // This must run before AccessCondition, UpdateCondition or DeleteCondition, and needs
            // ZZLOGON_ID set. Until it runs, ACCESS_AUTH is empty and all six looked-up values are
            // "".
            ACCESS_AUTH = VContexts.First(Trans, "SELECT * FROM ZZDATAAUTH WHERE LOGON_ID = @p0 AND TABLE_NAME = @p1", ZZLOGON_ID, TABLE_NAME);
        }

        public void AccessCondition(Condition objCondition)
        {
            for (int i = 1; i <= 6; i++)
            {
                // Pairs ZSECURITY_CODE1 with SECURITY_CODE1, and so on up to ZSECURITY_CODE6 with
                // SECURITY_CODE6, passing each pair to objCondition.Equals.
                objCondition.Equals("ZSECURITY_CODE" + i, ACCESS_AUTH.getValue("SECURITY_CODE" + i));
            }
        }

        public void UpdateCondition(Condition objCondition)
        {
            // Updates, like deletes below, get the same six security conditions as reads.
            AccessCondition(objCondition);
        }

        public void DeleteCondition(Condition objCondition)
        {
            AccessCondition(objCondition);
        }
    }

    public class ZZCOLUMN : BLogic
    {
        public bool PK_COLUMN_BIT { get; set; }

        public void getDefault(string cTABLE_NAME, string cCOLUMN_NAME)
        {
            // Each call overwrites PK_COLUMN_BIT, which is false when no row matches. Read it
            // right after each call, as WebCellsPanel.Process does.
            PK_COLUMN_BIT = VContexts.First(Trans, "SELECT PK_COLUMN_BIT FROM ZZCOLUMN WHERE TABLE_NAME = @p0 AND COLUMN_NAME = @p1",
                cTABLE_NAME, cCOLUMN_NAME).getBoolean("PK_COLUMN_BIT");
        }
    }

    public class ZZHDKeyLib : BLogic
    {
    }

    /// <summary>The query of a USQL code, from ZZUSQL.</summary>
    public class ZZSQLStatement : BLogic
    {
        public string UID_CODE { get; set; } = "";
        /// <summary>Rows at the most; 0 for all.</summary>
        public int Restrict { get; set; }
        public ZZQLite oZZQLite { get; private set; }

        public void Process(string cUSQL_CODE)
        {
            // Each call builds a new ZZQLite, dropping any where clauses added to the previous
            // one. Restrict is copied at this moment, so it must be set before Process.
            oZZQLite = new ZZQLite();
            oZZQLite.Restrict = Restrict;
            // Columns come in ORDINAL order, which fixes both the SELECT list and the ORDER BY
            // column that Make takes from the first mapping.
            foreach (VContexts objRow in VContexts.Query(Trans, "SELECT TABLE_NAME, COLUMN_NAME FROM ZZUSQL WHERE USQL_CODE = @p0 ORDER BY ORDINAL", cUSQL_CODE))
            {
                oZZQLite.AttributeMappings.Add(new AttributeMapping { TableName = objRow["TABLE_NAME"], ColumnName = objRow["COLUMN_NAME"], Name = objRow["COLUMN_NAME"] });
            }
        }
    }

    /// <summary>Builds the SQL of a query over its declared columns; values are written as quoted literals.</summary>
    public class ZZQLite
    {
        private List<string> _Wheres = new List<string>();

        public List<AttributeMapping> AttributeMappings { get; } = new List<AttributeMapping>();
        public int Restrict { get; set; }
        public string SQLStatement { get; private set; } = "";

        /// <summary>cKind "": cColumns contains cValue; "ZZLOOKUP_ANY_COLUMN": any of the ';'-separated cColumns does.</summary>
        public void AddXWhereClause(string cKind, string cColumns, string cValue)
        {
            // An empty column list or an empty search value adds no clause, so an empty lookup
            // leaves the rows unfiltered.
            if (String.IsNullOrEmpty(cColumns) || String.IsNullOrEmpty(cValue)) return;
            List<string> _Ors = new List<string>();
            // Only ZZLOOKUP_ANY_COLUMN splits on ';'; any other kind takes cColumns as one column
            // name.
            foreach (string _Column in (cKind == "ZZLOOKUP_ANY_COLUMN" ? cColumns.Split(';') : new string[] { cColumns }))
            {
                // Empty segments, as in "A;;B" or after a trailing ';', are skipped; if every
                // segment is empty, no clause is added.
                if (_Column == "") continue;
                // Example: kind ZZLOOKUP_ANY_COLUMN, cColumns "NAME;CODE" with both declared on
                // table T, and cValue "O'K" give "(T.NAME LIKE '%O''K%' OR T.CODE LIKE '%O''K%')".
                _Ors.Add(Column(_Column) + " LIKE '%" + cValue.Replace("'", "''") + "%'");
            }
            if (_Ors.Count > 0) _Wheres.Add("(" + String.Join(" OR ", _Ors) + ")");
        }

        /// <summary>The declared column that cColumn ("TABLE.COLUMN" or "COLUMN") names.</summary>
        private string Column(string cColumn)
        {
            // The first declared mapping that matches, ignoring case, wins, so a bare name
            // declared on two tables resolves to the earlier table.
            foreach (AttributeMapping objMapping in AttributeMappings)
            {
                string _Column = objMapping.TableName + "." + objMapping.ColumnName;
                if (String.Equals(cColumn, _Column, StringComparison.OrdinalIgnoreCase)
                    || String.Equals(cColumn, objMapping.ColumnName, StringComparison.OrdinalIgnoreCase)) return _Column;
            }
            // A column not declared in the query makes AddXWhereClause throw ArgumentException.
            throw new ArgumentException("No column " + cColumn + " in the query");
        }

        public void Make()
        {
            List<string> _Columns = new List<string>();
            List<string> _Tables = new List<string>();
            foreach (AttributeMapping objMapping in AttributeMappings)
            {
                _Columns.Add(objMapping.TableName + "." + objMapping.ColumnName);
                // Each table appears once, in the order its first column was declared.
                if (!_Tables.Contains(objMapping.TableName)) _Tables.Add(objMapping.TableName);
            }
            // Example: mappings SALTERM.SALES_TERM and SALTERM.TERM_NAME01 with Restrict 50 give
            // "SELECT SALTERM.SALES_TERM, SALTERM.TERM_NAME01 FROM SALTERM ORDER BY
            // SALTERM.SALES_TERM LIMIT 50"; Restrict 0 leaves out LIMIT.
            SQLStatement = "SELECT " + String.Join(", ", _Columns) + " FROM " + String.Join(", ", _Tables)
                + (_Wheres.Count > 0 ? " WHERE " + String.Join(" AND ", _Wheres) : "")
                + " ORDER BY " + _Columns[0] + (Restrict > 0 ? " LIMIT " + Restrict : "");
        }
    }
}

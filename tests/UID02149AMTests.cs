/*
 * Checks the sales-term model UID02149AM against a database that each test rebuilds from
 * UID02149A.sql, without a web request. The constructor calls Sql while no context is open, so the
 * old database file is deleted before the script runs. Model opens a writeable StreamContext for
 * each model and records it, so Sql can commit those contexts before its own connection writes,
 * and Dispose can close them after the test. Retrieve folds a result into one string: the first
 * exception's code when there is one, else the key found. The assertions expect the script to hold
 * the terms COD, NET30 and NET60, in that key order, with ADMIN allowed to add, change and delete.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.IO;
using System.Linq;

using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.UserPanel;
using Xunit;

namespace Ixlelin.Tests
{
    /// <summary>UID02149AM on a fresh database made from the shipped SQL file, with no HttpContext.</summary>
    public class UID02149AMTests : IDisposable
    {
        /// <summary>
        /// Every context handed to a model; Sql commits them and Dispose closes them, so none
        /// outlives its test.
        /// </summary>
        private List<StreamContext> _Contexts = new List<StreamContext>();

        public UID02149AMTests()
        {
            Sql(File.ReadAllText("UID02149A.sql"));
        }

        public void Dispose()
        {
            _Contexts.ForEach(c => c.Close());
        }

        /// <summary>Runs cSql on its own connection, after the open contexts commit (a fresh database when none is open).</summary>
        private void Sql(string cSql)
        {
            ConnectionStringSettings objSettings = ConfigurationManager.ConnectionStrings["UID02149A"];
            // The file is the text after the first '=' of the connection string, so "Data
            // Source=test.db" deletes test.db; the string must have one key and no other '='.
            if (_Contexts.Count == 0) File.Delete(objSettings.ConnectionString.Split('=')[1]);
            // Committing first lets the script's separate connection write without waiting on a
            // context's write lock. Commit starts a new ReadCommitted transaction, so a context's
            // later reads see what the script changed, as the ZZOrderByAsc step needs.
            _Contexts.ForEach(c => c.Commit());
            using (DbConnection objConnection = DbProviderFactories.GetFactory(objSettings.ProviderName).CreateConnection())
            {
                objConnection.ConnectionString = objSettings.ConnectionString;
                objConnection.Open();
                DbCommand objCommand = objConnection.CreateCommand();
                objCommand.CommandText = cSql;
                objCommand.ExecuteNonQuery();
            }
        }

        private UID02149AM Model(string cLOGON_ID = "ADMIN")
        {
            StreamContext objTrans = new StreamContext("UID02149A");
            // Writeable keeps one connection and transaction until Commit or Close, so another
            // Model sees this model's changes only after it commits.
            objTrans.Writeable = true;
            _Contexts.Add(objTrans);
            UID02149AM objModel = new UID02149AM();
            objModel.ZZLOGON_ID = cLOGON_ID;
            objModel.Trans = objTrans;
            objModel.Initialize();
            return objModel;
        }

        private static UID02149AE Term(string cSALES_TERM, string cTERM_NAME01 = "")
        {
            return new UID02149AE { SALES_TERM = cSALES_TERM, TERM_NAME01 = cTERM_NAME01 };
        }

        private static string Retrieve(UID02149AM objModel, string cEvent, string cSALES_TERM)
        {
            UID02149AE objEntity = objModel.Retrieves(new XEventArgs { UDEF_CODE = cEvent }, Term(cSALES_TERM));
            // For example, NEXT from NET60 gives "DataEOF", and NEXT from COD gives "NET30".
            return objEntity.Exceptions.Count > 0 ? objEntity.Exceptions[0].Logistic : objEntity.SALES_TERM;
        }

        [Fact]
        public void Retrieves_BrowsesInOrderWithItsEnds()
        {
            UID02149AM objModel = Model();
            // FIRST and LAST start from an end with an empty key; NEXT and PREV move from the
            // given key, and an empty event reads that key itself.
            Assert.Equal("COD", Retrieve(objModel, "FIRST", ""));
            Assert.Equal("NET30", Retrieve(objModel, "NEXT", "COD"));
            Assert.Equal("DataEOF", Retrieve(objModel, "NEXT", "NET60"));
            Assert.Equal("NET30", Retrieve(objModel, "PREV", "NET60"));
            Assert.Equal("DataBOF", Retrieve(objModel, "PREV", "COD"));
            Assert.Equal("NET60", Retrieve(objModel, "LAST", ""));
            Assert.Equal("NET30", Retrieve(objModel, "", "NET30"));
            UID02149AE objEntity = objModel.Retrieves(new XEventArgs { UDEF_CODE = "FIRST" }, Term(""));
            Assert.Equal("Verified", objEntity.DATA_STATUS_CODE);
            Assert.Equal("2026-01-05 09:00:00", objEntity.UZADD_DATE);

            // With ZZOrderByAsc off the order reverses: FIRST becomes NET60, and PREV from NET60
            // runs off the start.
            Sql("UPDATE ZZSETTING SET SETTING_VALUE = 'NO' WHERE SETTING_CODE = 'ZZOrderByAsc'");
            Assert.Equal("NET60", Retrieve(objModel, "FIRST", ""));
            Assert.Equal("NET30", Retrieve(objModel, "NEXT", "NET60"));
            Assert.Equal("DataBOF", Retrieve(objModel, "PREV", "NET60"));

            Sql("DELETE FROM SALTERM");
            // With no rows left, FIRST reports DataBlank rather than an end.
            Assert.Equal("DataBlank", Retrieve(objModel, "FIRST", ""));
        }

        [Fact]
        public void Retrieves_LookupOnOneColumnOrAny()
        {
            UID02149AM objModel = Model();
            XEventArgs objArgs = new XEventArgs { UDEF_CODE = "LOOKUP" };
            objArgs.Data["LOOKUP_DATA"] = "60";
            // One column is named as TABLE.COLUMN, and "60" is expected to find NET60 through its
            // name.
            objArgs.Data["LOOKUP_COLUMN_NAME"] = "SALTERM.TERM_NAME01";
            Assert.Equal("NET60", objModel.Retrieves(objArgs, Term("")).SALES_TERM);

            objArgs.Data["LOOKUP_DATA"] = "delivery";
            // A list that starts with ';' names several columns, any of which may match:
            // "delivery" is expected to find COD, and "NET3" finds NET30 through its key.
            objArgs.Data["LOOKUP_COLUMN_NAME"] = ";SALTERM.SALES_TERM;SALTERM.TERM_NAME01";
            Assert.Equal("COD", objModel.Retrieves(objArgs, Term("")).SALES_TERM);
            objArgs.Data["LOOKUP_DATA"] = "NET3";
            Assert.Equal("NET30", objModel.Retrieves(objArgs, Term("")).SALES_TERM);

            objArgs.Data["LOOKUP_DATA"] = "nothing like it";
            // A lookup that finds nothing leaves the entity Unproven and raises no exception.
            UID02149AE objEntity = objModel.Retrieves(objArgs, Term(""));
            Assert.Equal("Unproven", objEntity.DATA_STATUS_CODE);
            Assert.Empty(objEntity.Exceptions);
        }

        [Fact]
        public void AddNew_StoresTheTermOnceWithItsStamps()
        {
            UID02149AM objModel = Model();
            // The key is given with spaces around it and is later found as "EOM", so AddNew is
            // expected to trim it.
            UID02149AE objEntity = objModel.AddNew(Term(" EOM ", "End of month"));
            Assert.Empty(objEntity.Exceptions);
            Assert.Equal("ADMIN", objEntity.UZADD_USER);
            Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd"), objEntity.UZADD_DATE);
            // Without this commit the next Model, which reads on its own connection, would not see
            // the row.
            objModel.Trans.Commit();

            UID02149AE objStored = Model().Retrieves(new XEventArgs(), Term("EOM"));
            Assert.Equal("End of month", objStored.TERM_NAME01);
            Assert.Equal("ADMIN", objStored.UZADD_USER);

            // objModel stays usable after Commit, which opens a new transaction on the same
            // connection. A second add of the key gives DataExist, and a missing name gives
            // exactly one exception, on TERM_NAME01.
            Assert.Equal("DataExist", objModel.AddNew(Term("EOM", "Again")).Exceptions[0].Logistic);
            UID02149AE objMiss = objModel.AddNew(Term("CIA", ""));
            Assert.Equal(new[] { "TERM_NAME01:DataMiss" }, objMiss.Exceptions.Select(e => e.Name + ":" + e.Logistic));
        }

        [Fact]
        public void Update_ChangesTheNameOfAKnownTerm()
        {
            UID02149AM objModel = Model();
            UID02149AE objEntity = objModel.Update(Term("NET30", "Thirty days net"));
            Assert.Empty(objEntity.Exceptions);
            Assert.Equal("ADMIN", objEntity.UZCHG_USER);
            objModel.Trans.Commit();
            Assert.Equal("Thirty days net", Model().Retrieves(new XEventArgs(), Term("NET30")).TERM_NAME01);

            // An unknown key gives DataNotFd and is not inserted.
            Assert.Equal("DataNotFd", objModel.Update(Term("NOPE", "x")).Exceptions[0].Logistic);
        }

        [Fact]
        public void Delete_RemovesAKnownTerm()
        {
            UID02149AM objModel = Model();
            Assert.Empty(objModel.Delete(Term("COD")).Exceptions);
            objModel.Trans.Commit();
            Assert.Equal("NET30", Retrieve(Model(), "FIRST", ""));
            Assert.Equal("DataNotFd", objModel.Delete(Term("COD")).Exceptions[0].Logistic);
        }

        [Fact]
        public void Default_FillsOnlyEmptyFields()
        {
            // Default fills an empty name with "New sales term" and leaves the key empty; a name
            // already given is kept.
            UID02149AE objEntity = Model().Default(Term("", ""));
            Assert.Equal("New sales term", objEntity.TERM_NAME01);
            Assert.Equal("", objEntity.SALES_TERM);
            Assert.Equal("Kept", Model().Default(Term("", "Kept")).TERM_NAME01);
        }

        [Fact]
        public void Search_GivesFilteredRowsWithTheirKeys()
        {
            XEventArgs objArgs = new XEventArgs { Top = 10 };
            // T1 names the filter column and V1 its value; Top caps the rows.
            objArgs.Data["T1"] = "SALTERM.TERM_NAME01";
            objArgs.Data["V1"] = "Net";
            System.Data.DataTable objWxf = Model().Search(objArgs, Term("")).Wxf;
            Assert.Equal(new[] { "NET30", "NET60" }, objWxf.Rows.Cast<System.Data.DataRow>().Select(r => (string) r["SALES_TERM"]));
            Assert.Equal("U0FMRVNfVEVSTT1ORVQzMA==", objWxf.Rows[0]["PK_DATA"]); // SALES_TERM=NET30

            // A value with a quote is expected to match nothing and to raise no error.
            objArgs.Data["V1"] = "O'Brien";
            Assert.Equal(0, Model().Search(objArgs, Term("")).Wxf.Rows.Count);

            // The model is made before the insert, so Sql commits its context first and the
            // model's next read sees the new rows.
            UID02149AM objModel = Model();
            // The recursive query counts i from 1 to 12 and inserts NET101 to NET112, named "Net
            // 1" to "Net 12".
            Sql("WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 12) "
                + "INSERT INTO SALTERM (SALES_TERM, TERM_NAME01) SELECT 'NET' || (100 + i), 'Net ' || i FROM n");
            objArgs.Data["V1"] = "Net";
            objArgs.Top = 12;
            Assert.Equal(13, objModel.Search(objArgs, Term("")).Wxf.Rows.Count); // 14 match: Top and the one that shows there are more
        }

        [Fact]
        public void Rights_WithoutTheRightOrDataAuthority()
        {
            UID02149AM objClerk = Model("CLERK");
            Assert.Equal("NotAddnewRight", objClerk.AddNew(Term("CIA", "Cash in advance")).Exceptions[0].Logistic);
            Assert.Equal("NotUpdateRight", objClerk.Update(Term("COD", "x")).Exceptions[0].Logistic);
            // CLERK may not add or change, and an empty logon may not even read.
            Assert.Equal("NotAccessRight", Retrieve(Model(""), "FIRST", ""));

            // NET30 gets the code EAST, and ADMIN is granted only EAST on SALTERM, so ADMIN's new
            // models see NET30 alone.
            Sql("UPDATE SALTERM SET ZSECURITY_CODE1 = 'EAST' WHERE SALES_TERM = 'NET30';"
                + "INSERT INTO ZZDATAAUTH (LOGON_ID, TABLE_NAME, SECURITY_CODE1) VALUES ('ADMIN', 'SALTERM', 'EAST')");
            UID02149AM objModel = Model();
            Assert.Equal("NET30", Retrieve(objModel, "FIRST", ""));
            Assert.Equal("DataEOF", Retrieve(objModel, "NEXT", "NET30"));
            // Rows outside the authority act as absent: updating COD or deleting NET60 gives
            // DataNotFd, and a new term is stamped with EAST.
            Assert.Equal("DataNotFd", objModel.Update(Term("COD", "x")).Exceptions[0].Logistic);
            Assert.Equal("DataNotFd", objModel.Delete(Term("NET60")).Exceptions[0].Logistic);
            UID02149AE objAdded = objModel.AddNew(Term("CIA", "Cash in advance"));
            Assert.Equal("EAST", objAdded.USECURITY_CODE1);
        }
    }
}

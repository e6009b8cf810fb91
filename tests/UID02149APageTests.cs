/*
 * Drives the running page over HTTP as a browser would. Open fetches the page, Form reads back its
 * hidden and text inputs, and Post sends those inputs again with the event arguments, status and
 * changed fields, so each step starts from the HTML the last one returned. The tests share the
 * site's database and leave their rows behind, so each adds terms under its own keys and checks
 * saved data through a fresh Open. Add makes a new term in two posts: DEFAULT to get an empty
 * form, then ADDNEW to save it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

using Xunit;

namespace Ixlelin.Tests
{
    /// <summary>The page over HTTP on the site that ./site.sh test started, posting what the page's own form posts.</summary>
    public class UID02149APageTests
    {
        /// <summary>
        /// SITE_URL overrides the address. The default already carries a query, so Open appends
        /// further arguments with '&amp;'.
        /// </summary>
        private static readonly string URL = Environment.GetEnvironmentVariable("SITE_URL")
            ?? "http://127.0.0.1:8080/UserPanel/Pages/A_Sales/UID02149/UID02149A.aspx?ZZLiveBlock=DEMO";

        private static string Open(string cQuery = "")
        {
            using (WebClient objClient = new WebClient())
            {
                return Encoding.UTF8.GetString(objClient.DownloadData(URL + cQuery));
            }
        }

        /// <summary>The form's inputs (hidden and text) as a browser posts them.</summary>
        private static NameValueCollection Form(string cHtml)
        {
            NameValueCollection objForm = new NameValueCollection();
            // Only inputs whose type comes first and is hidden or text, with the value right after
            // the name, are taken; others, such as buttons, are not posted. A name seen twice
            // keeps its last value.
            foreach (Match objMatch in Regex.Matches(cHtml, "<input type=\"(?:hidden|text)\"[^>]* name=\"([^\"]*)\" value=\"([^\"]*)\""))
            {
                // Decoding sends the text the browser would show, not its HTML escapes.
                objForm[WebUtility.HtmlDecode(objMatch.Groups[1].Value)] = WebUtility.HtmlDecode(objMatch.Groups[2].Value);
            }
            return objForm;
        }

        /// <summary>Posts the page's form as zz(args, status, opts) does, with the fields changed as given.</summary>
        private static string Post(string cHtml, string cArgs, string cStatus, params string[] cFields)
        {
            NameValueCollection objForm = Form(cHtml);
            objForm["ZZEventArgs"] = cArgs;
            objForm["ZZEventStatus"] = cStatus;
            // cFields holds name and value pairs, so its length must be even; a name the form
            // lacks is added.
            for (int i = 0; i < cFields.Length; i += 2) objForm[cFields[i]] = cFields[i + 1];
            using (WebClient objClient = new WebClient())
            {
                // The form is posted to the address without its query, so ZZLiveBlock and any lnk_
                // argument come only from the posted inputs.
                return Encoding.UTF8.GetString(objClient.UploadValues(URL.Split('?')[0], "POST", objForm));
            }
        }

        private static string Value(string cHtml, string cName)
        {
            return Form(cHtml)[cName];
        }

        private static string Add(string cHtml, string cSALES_TERM, string cTERM_NAME01)
        {
            // The first post clears both fields and asks for DEFAULT in ADDNEW status, which gives
            // the new-term form; the second saves it and returns to VIEW.
            string _Html = Post(cHtml, "DEFAULT", "ADDNEW", "Txt_SALTERM_SALES_TERM", "", "Txt_SALTERM_TERM_NAME01", "");
            return Post(_Html, "ADDNEW", "VIEW", "Txt_SALTERM_SALES_TERM", cSALES_TERM, "Txt_SALTERM_TERM_NAME01", cTERM_NAME01);
        }

        [Fact]
        public void Open_ShowsTheFirstTermWithCaptionsAndToolbar()
        {
            string _Html = Open();
            Assert.Equal("COD", Value(_Html, "Txt_SALTERM_SALES_TERM"));
            Assert.Contains("Sales Term *</label>", _Html);
            Assert.Contains("Added By: <span id=\"Txt_SALTERM_UZADD_USER\">ADMIN", _Html);
            // In VIEW status the toolbar offers NEW but not SAVE, and the name input is read-only.
            Assert.Contains("name=\"NEW\"", _Html);
            Assert.DoesNotContain("name=\"SAVE\"", _Html);
            Assert.Contains("readonly", Regex.Match(_Html, "<input[^>]*name=\"Txt_SALTERM_TERM_NAME01\"[^>]*>").Value);
            // lnk_SALTERM_SALES_TERM opens the page on a given key instead of the first term.
            Assert.Equal("NET30", Value(Open("&lnk_SALTERM_SALES_TERM=NET30"), "Txt_SALTERM_SALES_TERM"));
        }

        [Fact]
        public void Browse_MovesAndStopsAtTheFirstTerm()
        {
            string _Html = Post(Open(), "NEXT", "VIEW");
            Assert.Equal("NET30", Value(_Html, "Txt_SALTERM_SALES_TERM"));
            _Html = Post(_Html, "PREV", "VIEW");
            Assert.Equal("COD", Value(_Html, "Txt_SALTERM_SALES_TERM"));
            _Html = Post(_Html, "PREV", "VIEW");
            Assert.Equal("COD", Value(_Html, "Txt_SALTERM_SALES_TERM"));
            // PREV on the first term keeps COD on the form and shows DataBOF beside the key's
            // name.
            Assert.Contains("SALES_TERM: DataBOF", _Html);
        }

        [Fact]
        public void New_AddsATermOrKeepsTheFormOnAMissingName()
        {
            string _Html = Post(Open(), "DEFAULT", "ADDNEW", "Txt_SALTERM_SALES_TERM", "", "Txt_SALTERM_TERM_NAME01", "");
            Assert.Equal("ADDNEW", Value(_Html, "ZZVIEW_STATUS_CODE"));
            Assert.Equal("New sales term", Value(_Html, "Txt_SALTERM_TERM_NAME01"));
            Assert.DoesNotContain("readonly", Regex.Match(_Html, "<input[^>]*name=\"Txt_SALTERM_SALES_TERM\"[^>]*>").Value);
            Assert.Contains("name=\"SAVE\"", _Html);

            // A save with an empty name is expected to keep ADDNEW status and the typed key.
            string _Miss = Post(_Html, "ADDNEW", "VIEW", "Txt_SALTERM_SALES_TERM", "XMISS", "Txt_SALTERM_TERM_NAME01", "");
            Assert.Contains("TERM_NAME01: DataMiss", _Miss);
            Assert.Equal("ADDNEW", Value(_Miss, "ZZVIEW_STATUS_CODE"));
            Assert.Equal("XMISS", Value(_Miss, "Txt_SALTERM_SALES_TERM"));

            _Html = Add(Open(), "XADD", "Added by the page");
            Assert.Equal("VIEW", Value(_Html, "ZZVIEW_STATUS_CODE"));
            Assert.Equal("Added by the page", Value(Open("&lnk_SALTERM_SALES_TERM=XADD"), "Txt_SALTERM_TERM_NAME01"));
        }

        [Fact]
        public void Edit_ChangesTheName()
        {
            string _Html = Add(Open(), "XEDIT", "Before");
            // No event with status UPDATE switches the form to edit mode.
            _Html = Post(_Html, "", "UPDATE");
            Assert.Equal("UPDATE", Value(_Html, "ZZVIEW_STATUS_CODE"));
            _Html = Post(_Html, "UPDATE", "VIEW", "Txt_SALTERM_TERM_NAME01", "After");
            Assert.DoesNotContain("class=\"error\"", _Html);
            Assert.Equal("After", Value(Open("&lnk_SALTERM_SALES_TERM=XEDIT"), "Txt_SALTERM_TERM_NAME01"));

            using (DbConnection objLock = DbProviderFactories.GetFactory("Mono.Data.Sqlite").CreateConnection())
            {
                // SITE_DB names the site's SQLite file; this connection is apart from the site's
                // own.
                objLock.ConnectionString = "Data Source=" + Environment.GetEnvironmentVariable("SITE_DB");
                objLock.Open();
                objLock.BeginTransaction(); // another writer holds the database until the page gives up
                // The inner post enters edit mode, and the outer one tries to save "Locked" while
                // the other transaction is open.
                _Html = Post(Post(_Html, "", "UPDATE"), "UPDATE", "VIEW", "Txt_SALTERM_TERM_NAME01", "Locked");
            }
            Assert.Contains("class=\"error\"", _Html);
            // The using block has closed the lock connection by now, so this read shows the name
            // is still "After".
            Assert.Equal("After", Value(Open("&lnk_SALTERM_SALES_TERM=XEDIT"), "Txt_SALTERM_TERM_NAME01"));
        }

        [Fact]
        public void Delete_RemovesTheTermAndShowsTheNext()
        {
            Add(Open(), "YDEL2", "Second");
            string _Html = Add(Open(), "YDEL1", "First");
            _Html = Post(_Html, "DELETE", "VIEW");
            // Deleting YDEL1 shows the next term in key order, YDEL2.
            Assert.Equal("YDEL2", Value(_Html, "Txt_SALTERM_SALES_TERM"));
            // A key that no longer exists opens with an empty name.
            Assert.Equal("", Value(Open("&lnk_SALTERM_SALES_TERM=YDEL1"), "Txt_SALTERM_TERM_NAME01"));
        }

        [Fact]
        public void UserAction_RendersTheSameTerm()
        {
            // "PRINT;NOTE" contains ';', so BaseAction.Process passes PRINT and NOTE to OnUserDef
            // instead of retrieving.
            string _Html = Post(Open("&lnk_SALTERM_SALES_TERM=NET60"), "PRINT;NOTE", "VIEW");
            Assert.Equal("NET60", Value(_Html, "Txt_SALTERM_SALES_TERM"));
            Assert.DoesNotContain("class=\"error\"", _Html);
        }

        [Fact]
        public void Rights_ClerkCannotAddAndAStrangerCannotLook()
        {
            // Post drops the query string, so rewriting the live block's value in the HTML makes
            // the same form act for CLERK.
            string _Html = Open().Replace("value=\"DEMO\"", "value=\"CLERK\"");
            Assert.Contains("UID02149A: NotAddnewRight", Add(_Html, "XCLERK", "Clerk's"));
            // Empty args fall to OnRetrieve with an empty code in BaseAction.Process, which NOBODY
            // is expected to be refused.
            Assert.Contains("UID02149A: NotAccessRight", Post(Open().Replace("value=\"DEMO\"", "value=\"NOBODY\""), "", ""));
        }

        /// <summary>The codes in the grid, in its order.</summary>
        private static List<string> Grid(string cHtml)
        {
            // The second cell of each clickable row holds the code; the first is empty, as the
            // PICKUP pattern below shows.
            return Regex.Matches(cHtml, "<tr onclick=[^>]*><td>[^<]*</td><td>([^<]*)</td>").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        }

        [Fact]
        public void Lookup_ShowsTheFirstMatchAndFiltersTheGrid()
        {
            // Txt_Quick_Field names the column and Txt_Lookup the text; the grid is expected to
            // narrow to the same match.
            string _Html = Post(Open(), "LOOKUP", "", "Txt_Quick_Field", "SALTERM.TERM_NAME01", "Txt_Lookup", "60");
            Assert.Equal("NET60", Value(_Html, "Txt_SALTERM_SALES_TERM"));
            Assert.Equal(new[] { "NET60" }, Grid(_Html));

            // ZZLOOKUP_ANY_COLUMN searches every column, and lowercase "net3" still finds NET30.
            _Html = Post(Open(), "LOOKUP", "", "Txt_Quick_Field", "ZZLOOKUP_ANY_COLUMN", "Txt_Lookup", "net3");
            Assert.Equal("NET30", Value(_Html, "Txt_SALTERM_SALES_TERM"));
            Assert.Equal(new[] { "NET30" }, Grid(_Html));

            // The post clears the lookup and changes the key, yet the page is expected to keep
            // NET30, restore "net3" and keep its filter.
            _Html = Post(_Html, "ACTIVETAB", "", "Txt_Lookup", "", "Txt_SALTERM_SALES_TERM", "COD");
            Assert.Equal("NET30", Value(_Html, "Txt_SALTERM_SALES_TERM"));
            Assert.Equal("net3", Value(_Html, "Txt_Lookup"));
            Assert.Equal(new[] { "NET30" }, Grid(_Html));
        }

        [Fact]
        public void Grid_PagesOf15AndPicksUpARow()
        {
            string _Html = Open();
            // i.ToString("00") gives Z01 to Z14, enough with the seeded terms to need a second
            // page of 15.
            for (int i = 1; i <= 14; i++) _Html = Add(_Html, "Z" + i.ToString("00"), "Page term " + i);
            List<string> _Page1 = Grid(Open());
            Assert.Equal(15, _Page1.Count);
            // Wxf_PAGE asks for the grid's second page, which must share no code with the first.
            _Html = Post(Open(), "ACTIVETAB", "", "Wxf_PAGE", "2");
            List<string> _Page2 = Grid(_Html);
            Assert.Contains("Z14", _Page2);
            Assert.Empty(_Page1.Intersect(_Page2));

            // Z13's row calls zz('PICKUP','',key) with the key's quotes encoded as &#39;; the
            // capture stops at the next '&', so it holds the key between them.
            string _PK_DATA = Regex.Match(_Html, "zz\\('PICKUP','',&#39;([^&]*)&#39;\\)\"><td></td><td>Z13<").Groups[1].Value;
            // Posting that key as ZZEventOpts with PICKUP loads Z13 into the form.
            Assert.Equal("Z13", Value(Post(_Html, "PICKUP", "", "ZZEventOpts", _PK_DATA), "Txt_SALTERM_SALES_TERM"));
        }
    }
}

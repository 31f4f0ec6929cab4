/*
 * Drives the state screen end to end through Page, one request per call, and checks the returned
 * HTML by regex for field values, readonly markers and list rows. TestBase empties the tables
 * before each test, so each test seeds its own states, custom fields, defaults or logons first.
 * Post builds a form of the LOCAL live block, and Shown, ReadOnly, Field and ListRows read the
 * rendered page back. Tests that need state across requests pass one session container to every
 * Page call.
 */
using System;
using System.Text.RegularExpressions;
using System.Web.SessionState;
using Xunit;

namespace Ixlelin.Tests
{
    /// <summary>The jobs of the screen, through UID02152AUI as the page joins it.</summary>
    public class ScreenTests : TestBase
    {
        /// <summary>A request of the live block LOCAL with these events and form fields.</summary>
        static string Post(string events, string lang = "", string state = "", string name = "", string xref = "", HttpSessionStateContainer session = null)
        {
            // The events text is appended as given, so callers escape it themselves. Only the name
            // is escaped, because names such as "New California" hold spaces. Omitted fields are
            // still sent, as empty values.
            return Page("ZZLiveBlock=LOCAL&" + events + "&Txt_ZUSTATEM_LANG_CODE=" + lang + "&Txt_ZUSTATEM_STATE_CODE=" + state
                + "&Txt_ZUSTATEM_STATE_NAME=" + Uri.EscapeDataString(name) + "&Txt_ZUSTATEM_STATE_XREF=" + xref, session);
        }

        static string Shown(string html)
        {
            // Field returns an empty string for a field it cannot find, so a page with no record
            // reads "//".
            return Field(html, "Txt_ZUSTATEM_LANG_CODE") + "/" + Field(html, "Txt_ZUSTATEM_STATE_CODE") + "/" + Field(html, "Txt_ZUSTATEM_STATE_NAME");
        }

        static bool ReadOnly(string html, string name)
        {
            // [^>]* cannot cross a '>', so the match only succeeds when readonly follows the name
            // inside the same tag. The name is not regex-escaped, which works only for names made
            // of word characters.
            return Regex.IsMatch(html, "name=\"" + name + "\"[^>]*readonly");
        }

        /// <summary>
        /// Xref values differ from the codes, so a search on "qx" across all columns can find
        /// Quebec only through STATE_XREF.
        /// </summary>
        static void States()
        {
            State("EN", "CA", "California", "CX");
            State("EN", "TX", "Texas", "TX1");
            State("FR", "QC", "Quebec", "QX");
        }

        [Fact]
        public void OpenShowsTheFieldsSearchToolbarCustomFieldsAndAPagedList()
        {
            // Sixteen rows with distinct language codes L00 to L15: the asserts below expect 15
            // rows on the first list page and 1 on page Wxf_PAGE=1.
            for (int i = 0; i < 16; i++) State("L" + i.ToString("00"), "S", "Name " + i);
            // One custom field per type, named D1, L1, N1 and T1. The asserts expect them as date,
            // checkbox, number with step any, and text inputs named Txt_CDF_ plus the field name.
            foreach (var type in new[] { "D", "L", "N", "T" })
                Sql("insert into ZZCDF values ('UID02152A', @p0, @p1, 10, 2, 'ADDNEW', 'YES', '', 'Custom ' || @p1, 106000)", type + "1", type);

            var html = Page("ZZLiveBlock=LOCAL");

            foreach (var part in new[] { "<label>LANG_CODE *</label>", "<label>STATE_CODE *</label>", "<label>STATE_NAME *</label>", "<label>STATE_XREF</label>",
                "name=\"ZZLookup\"", ">First</button>", ">New</button>", "<label>USECURITY_CODE1</label>", "<label>UZADD_USER</label>", ">Next page</button>",
                "type=\"date\" name=\"Txt_CDF_D1\"", "type=\"checkbox\" name=\"Txt_CDF_L1\"", "type=\"number\" step=\"any\" name=\"Txt_CDF_N1\"", "type=\"text\" name=\"Txt_CDF_T1\"" })
                Assert.Contains(part, html);
            Assert.Equal(15, ListRows(html));
            Assert.Equal(1, ListRows(Page("ZZLiveBlock=LOCAL&Wxf_PAGE=1")));

            // VIEWER gets its own live block and only the ACCESS right. It still sees the state
            // fields but not the security-code or add-user fields that ADMIN sees on LOCAL.
            Logon("VIEWER", "ACCESS");
            var viewer = Page("ZZLiveBlock=VIEWER");
            Assert.Contains("<label>LANG_CODE *</label>", viewer);
            Assert.DoesNotContain("USECURITY_CODE1", viewer);
            Assert.DoesNotContain("UZADD_USER", viewer);
        }

        [Fact]
        public void NewThenAddSavesTheTypedStateAndRefusesAMissingName()
        {
            // The ZZDEFAULT row fills STATE_XREF when the DEFAULT event opens an empty form in add
            // mode. The key fields stay editable there.
            Sql("insert into ZZDEFAULT values ('UID02152A', 'STATE_XREF', 'DX')");
            var html = Page("ZZLiveBlock=LOCAL&ZZEventArgs=DEFAULT&ZZEventStatus=ADDNEW");
            Assert.False(ReadOnly(html, "Txt_ZUSTATEM_LANG_CODE"));
            Assert.Equal("DX", Field(html, "Txt_ZUSTATEM_STATE_XREF"));

            // Adding with status VIEW saves the record and returns it in view mode with an Edit
            // button.
            html = Post("ZZEventArgs=ADDNEW&ZZEventStatus=VIEW&ZZVIEW_STATUS_CODE=ADDNEW", "EN", "CA", "New California", "X1");
            Assert.Equal("EN/CA/New California", Shown(html));
            Assert.Contains(">Edit</button>", html);
            Assert.Equal("New California", Sql("select STATE_NAME from ZUSTATEM"));

            // No name is sent, so the add is refused with DataMiss. The form stays in add mode
            // with the key editable, and the table still holds one row.
            html = Post("ZZEventArgs=ADDNEW&ZZEventStatus=VIEW&ZZVIEW_STATUS_CODE=ADDNEW", "EN", "TX");
            Assert.Contains("STATE_NAME: DataMiss", html);
            Assert.False(ReadOnly(html, "Txt_ZUSTATEM_STATE_CODE"));
            Assert.Equal(1L, Sql("select count(*) from ZUSTATEM"));
        }

        [Fact]
        public void EditThenUpdateChangesTheNameAndDeleteShowsTheNextRecord()
        {
            State("AA", "1", "One");
            State("BB", "2", "Two");

            // Retrieving in UPDATE mode leaves the name editable but locks LANG_CODE, which is
            // part of the key.
            var html = Post("ZZEventArgs=RETRIEVE&ZZEventStatus=UPDATE", "AA", "1");
            Assert.Equal("AA/1/One", Shown(html));
            Assert.False(ReadOnly(html, "Txt_ZUSTATEM_STATE_NAME"));
            Assert.True(ReadOnly(html, "Txt_ZUSTATEM_LANG_CODE"));

            Post("ZZEventArgs=UPDATE&ZZEventStatus=VIEW&ZZVIEW_STATUS_CODE=UPDATE", "AA", "1", "Uno", "U1");
            Assert.Equal("AA|1|Uno|U1", Sql("select LANG_CODE || '|' || STATE_CODE || '|' || STATE_NAME || '|' || STATE_XREF from ZUSTATEM where LANG_CODE = 'AA'"));

            // Deleting AA returns the following record, BB, and leaves one row.
            Assert.Equal("BB/2/Two", Shown(Post("ZZEventArgs=DELETE&ZZEventStatus=VIEW", "AA", "1", "Uno")));
            Assert.Equal(1L, Sql("select count(*) from ZUSTATEM"));
        }

        [Fact]
        public void FirstPrevNextLastAndCancelWalkTheRecords()
        {
            State("AA", "1", "One");
            State("BB", "2", "Two");
            State("CC", "3", "Three");

            // FIRST and LAST need no key. NEXT and PREV move from the posted key, CANCEL from CC
            // shows AA, and NEXT from the last record yields DataEOF.
            Assert.Equal("AA/1/One", Shown(Post("ZZEventArgs=RETRIEVE:FIRST&ZZEventStatus=VIEW")));
            Assert.Equal("BB/2/Two", Shown(Post("ZZEventArgs=RETRIEVE:NEXT&ZZEventStatus=VIEW", "AA", "1")));
            Assert.Equal("AA/1/One", Shown(Post("ZZEventArgs=RETRIEVE:PREV&ZZEventStatus=VIEW", "BB", "2")));
            Assert.Equal("CC/3/Three", Shown(Post("ZZEventArgs=RETRIEVE:LAST&ZZEventStatus=VIEW")));
            Assert.Equal("AA/1/One", Shown(Post("ZZEventArgs=RETRIEVE:CANCEL&ZZEventStatus=VIEW", "CC", "3")));
            Assert.Contains("DataEOF", Post("ZZEventArgs=RETRIEVE:NEXT&ZZEventStatus=VIEW", "CC", "3"));
        }

        [Fact]
        public void QuickSearchOnAColumnOrOnAnyColumnShowsTheRecordAndFiltersTheList()
        {
            States();

            // Lowercase "texas" finds "Texas", and the list is filtered down to the one match.
            var html = Post("ZZEventArgs=RETRIEVE:LOOKUP&ZZEventStatus=VIEW&Txt_Quick_Field=ZUSTATEM.STATE_NAME&ZZLookup=texas");
            Assert.Equal("EN/TX/Texas", Shown(html));
            Assert.Equal(1, ListRows(html));

            html = Post("ZZEventArgs=RETRIEVE:LOOKUP&ZZEventStatus=VIEW&Txt_Quick_Field=ZZLOOKUP_ANY_COLUMN&ZZLookup=qx");
            Assert.Equal("FR/QC/Quebec", Shown(html));
            Assert.Equal(1, ListRows(html));
        }

        [Fact]
        public void PickingARowOfTheListShowsThatRecord()
        {
            States();
            // Takes the key from the value of the list button in the row whose cells read EN and
            // TX.
            var key = Regex.Match(Page("ZZLiveBlock=LOCAL"), "value=\"([^\"]*)\">[^<]*</button></td><td>EN</td><td>TX</td>").Groups[1].Value;

            // Escaped because the key text may hold characters that are not allowed in a query
            // string.
            var html = Page("ZZLiveBlock=LOCAL&ZZEventArgs=RETRIEVE:PICKUP&ZZEventStatus=VIEW&ZZEventOpts=" + Uri.EscapeDataString(key));

            Assert.Equal("EN/TX/Texas", Shown(html));
            // The picked row keeps the pointer class and the same key. Inside the HTML attribute
            // the colon appears as %3A and the ampersand as &amp;.
            Assert.Contains("<tr class=\"zzpointer\"><td><button type=\"submit\" formaction=\"?ZZEventArgs=RETRIEVE%3APICKUP&amp;ZZEventStatus=VIEW\" name=\"ZZEventOpts\" value=\"" + key + "\"", html);
        }

        [Fact]
        public void BackToTheTabBringsTheLastRecordAndSearchBackFromTheSession()
        {
            States();
            // The session carries the last record and the search from one request to the next.
            var session = Session();
            Post("ZZEventArgs=RETRIEVE:LOOKUP&ZZEventStatus=VIEW&Txt_Quick_Field=ZUSTATEM.STATE_NAME&ZZLookup=texas", session: session);

            // ACTIVETAB sends no key and no search text, so the record, the lookup text and the
            // filtered list can only come from the session.
            var html = Page("ZZLiveBlock=LOCAL&ZZEventArgs=RETRIEVE:ACTIVETAB&ZZEventStatus=VIEW", session);

            Assert.Equal("EN/TX/Texas", Shown(html));
            Assert.Equal("texas", Field(html, "ZZLookup"));
            Assert.Equal(1, ListRows(html));

            // A search with no column chosen looks in LANG_CODE, and the tab brings that column back.
            Post("ZZEventArgs=RETRIEVE:LOOKUP&ZZEventStatus=VIEW&ZZLookup=FR", session: session);
            // Only one state has language FR, so a search restored on LANG_CODE yields exactly one
            // row.
            Assert.Equal(1, ListRows(Page("ZZLiveBlock=LOCAL&ZZEventArgs=RETRIEVE:ACTIVETAB&ZZEventStatus=VIEW", session)));
        }

        [Fact]
        public void ALinkOpensThatRecord()
        {
            States();
            // The lnk_ fields carry the key, and RETRIEVE opens that record even without
            // ZZEventStatus.
            Assert.Equal("FR/QC/Quebec", Shown(Page("ZZLiveBlock=LOCAL&ZZEventArgs=RETRIEVE&lnk_ZUSTATEM_LANG_CODE=FR&lnk_ZUSTATEM_STATE_CODE=QC")));
        }

        [Fact]
        public void AUserDefinedEventGoesToOnUserDefAndLeavesTheRecordShown()
        {
            States();
            // PRINT:LABEL is a user-defined event. With status UPDATE the shown record stays
            // editable, and no exceptions block is rendered.
            var html = Post("ZZEventArgs=PRINT:LABEL&ZZEventStatus=UPDATE", "EN", "CA", "California");
            Assert.Equal("EN/CA/California", Shown(html));
            Assert.False(ReadOnly(html, "Txt_ZUSTATEM_STATE_NAME"));
            Assert.DoesNotContain("zzexceptions", html);
        }

        [Fact]
        public void AnUnknownLiveBlockIsRefusedAndSeesNoRecord()
        {
            States();
            // NOPE names no live block, so the page reports NotAccessRight and renders empty
            // fields and no list rows.
            var html = Page("ZZLiveBlock=NOPE&ZZEventArgs=RETRIEVE:FIRST&ZZEventStatus=VIEW");
            Assert.Contains("UID02152A: NotAccessRight", html);
            Assert.Equal("//", Shown(html));
            Assert.Equal(0, ListRows(html));
        }
    }
}

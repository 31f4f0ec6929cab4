/*
 * Drives the UID02152AM model's entry points (AddNew, Update, Delete, Retrieves, Search, Default
 * and Verify) against rows seeded with Sql and State, then checks both the returned entity and the
 * table contents. Each test reads the outcome through Codes, where an empty string means no
 * exception was raised. The tests commit model.Trans before reading rows back with Sql. Rights
 * come from Logon and ZZDATAPERM rows, and the walking order comes from a ZZSETTING entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;
using Ixlelin.UserPanel;
using Xunit;

namespace Ixlelin.Tests
{
    /// <summary>The jobs of UID02152AM against the database.</summary>
    public class ModelTests : TestBase
    {
        /// <summary>
        /// Joins every exception as Name:Logistic with commas, in list order, so an entity with no
        /// exceptions gives "", which the tests treat as success; two missing keys give
        /// "LANG_CODE:DataMiss,STATE_CODE:DataMiss".
        /// </summary>
        static string Codes(UID02152AE entity)
        {
            return string.Join(",", entity.Exceptions.Select(e => e.Name + ":" + e.Logistic));
        }

        /// <summary>
        /// The code goes to UDEF_CODE, and data is read as name/value pairs, with data[0] a name
        /// and data[1] its value, so data must have an even length; lang and state form the key of
        /// the entity passed to Retrieves.
        /// </summary>
        static UID02152AE Retrieve(UID02152AM model, string code, string lang = "", string state = "", params string[] data)
        {
            var args = new XEventArgs { UDEF_CODE = code };
            for (int i = 0; i < data.Length; i += 2) args.Data[data[i]] = data[i + 1];
            return model.Retrieves(args, Entity(lang, state));
        }

        [Fact]
        public void AddNewSavesAndStampsAndRefusesMissingOrExistingKeys()
        {
            // Gives ADMIN the security code S1 and right 7 on ZUSTATEM, which the saved row and
            // the returned entity are then expected to carry.
            Sql("insert into ZZDATAPERM (LOGON_ID, TABLE_NAME, SECURITY_CODE1, SECURITY_RIGHT) values ('ADMIN', 'ZUSTATEM', 'S1', 7)");
            var model = Model();

            // The language is passed as " EN " yet the row is found with LANG_CODE = 'EN', so the
            // key is expected to be trimmed before it is saved.
            var added = model.AddNew(Entity(" EN ", "CA", "California", "X1"));
            model.Trans.Commit();

            Assert.Equal("", Codes(added));
            Assert.Equal("Verified", added.DATA_STATUS_CODE);
            Assert.Equal("ADMIN", added.UZADD_USER);
            Assert.Equal("S1", added.USECURITY_CODE1);
            Assert.Equal("California|X1|ADMIN|S1|7", Sql("select STATE_NAME || '|' || STATE_XREF || '|' || ZADD_USER || '|' || ZSECURITY_CODE1 || '|' || ZSECURITY_RIGHT from ZUSTATEM where LANG_CODE = 'EN' and STATE_CODE = 'CA'"));
            // ZADD_DATE must fall within the last minute by this machine's clock.
            Assert.InRange((DateTime)Sql("select ZADD_DATE from ZUSTATEM"), DateTime.Now.AddMinutes(-1), DateTime.Now);

            // A second add with the same key reports DataExist on LANG_CODE only, while blank or
            // whitespace keys and an empty name report DataMiss for each of the three fields.
            Assert.Equal("LANG_CODE:DataExist", Codes(model.AddNew(Entity("EN", "CA", "Again"))));
            Assert.Equal("LANG_CODE:DataMiss,STATE_CODE:DataMiss,STATE_NAME:DataMiss", Codes(model.AddNew(Entity(" ", "", ""))));
            // After Close the count is still 1, so neither refused add wrote a row.
            model.Trans.Close();
            Assert.Equal(1L, Sql("select count(*) from ZUSTATEM"));
        }

        [Fact]
        public void UpdateChangesNameAndCrossReferenceAndStampsTheChange()
        {
            State("EN", "CA", "California", "X1");
            var model = Model();

            var updated = model.Update(Entity("EN", "CA", "Calif.", "X2"));
            model.Trans.Commit();

            Assert.Equal("", Codes(updated));
            Assert.Equal("ADMIN", updated.UZCHG_USER);
            Assert.NotEqual("", updated.UZCHG_DATE);
            Assert.Equal("Calif.|X2|ADMIN", Sql("select STATE_NAME || '|' || STATE_XREF || '|' || ZCHG_USER from ZUSTATEM"));
            // Updating a key that has no row reports DataNotFd against LANG_CODE.
            Assert.Equal("LANG_CODE:DataNotFd", Codes(model.Update(Entity("EN", "TX", "Texas"))));
        }

        [Fact]
        public void DeleteRemovesTheRowAndRefusesAMissingOne()
        {
            State("EN", "CA", "California");
            var model = Model();

            Assert.Equal("", Codes(model.Delete(Entity("EN", "CA"))));
            model.Trans.Commit();

            Assert.Equal(0L, Sql("select count(*) from ZUSTATEM"));
            // Once the delete is committed, deleting the same key again finds nothing and reports
            // DataNotFd.
            Assert.Equal("LANG_CODE:DataNotFd", Codes(model.Delete(Entity("EN", "CA"))));
        }

        [Fact]
        public void FirstLastNextPrevAndCancelWalkTheRecordsAndReportTheEnds()
        {
            var model = Model();
            // With an empty table, FIRST and LAST both report DataBlank instead of returning an
            // entity.
            Assert.Equal("LANG_CODE:DataBlank", Codes(Retrieve(model, "FIRST")));
            Assert.Equal("LANG_CODE:DataBlank", Codes(Retrieve(model, "LAST")));

            State("AA", "1", "One");
            State("BB", "2", "Two");
            State("CC", "3", "Three");
            Assert.Equal("AA", Retrieve(model, "FIRST").LANG_CODE);
            Assert.Equal("CC", Retrieve(model, "LAST").LANG_CODE);
            // NEXT and PREV take the current key as lang and state and move one record along;
            // moving past CC or before AA reports DataEOF or DataBOF.
            Assert.Equal("CC", Retrieve(model, "NEXT", "BB", "2").LANG_CODE);
            Assert.Equal("LANG_CODE:DataEOF", Codes(Retrieve(model, "NEXT", "CC", "3")));
            Assert.Equal("AA", Retrieve(model, "PREV", "BB", "2").LANG_CODE);
            Assert.Equal("LANG_CODE:DataBOF", Codes(Retrieve(model, "PREV", "AA", "1")));
            // CANCEL is given only BB as the language and an empty state, and the test expects the
            // AA record back with status Verified.
            var cancelled = Retrieve(model, "CANCEL", "BB");
            Assert.Equal("AA|Verified", cancelled.LANG_CODE + "|" + cancelled.DATA_STATUS_CODE);
            // Adding BB/4 shows that the order goes by LANG_CODE and then STATE_CODE: BB/4 comes
            // after BB/2 and before CC/3.
            State("BB", "4", "Four");
            Assert.Equal("4", Retrieve(model, "NEXT", "BB", "2").STATE_CODE);
            Assert.Equal("4", Retrieve(model, "PREV", "CC", "3").STATE_CODE);

            // Setting ZZOrderByAsc to NO reverses the walk, so FIRST yields CC, NEXT from BB/4
            // reaches BB/2, and PREV from BB/4 returns to CC.
            Sql("insert into ZZSETTING values ('ZZOrderByAsc', 'NO')");
            Assert.Equal("CC", Retrieve(model, "FIRST").LANG_CODE);
            Assert.Equal("2", Retrieve(model, "NEXT", "BB", "4").STATE_CODE);
            Assert.Equal("CC", Retrieve(model, "PREV", "BB", "4").LANG_CODE);
        }

        [Fact]
        public void LookupFindsByOneColumnOrAnyColumnAndActiveTabAndDefaultFindByKey()
        {
            State("EN", "CA", "California", "CX");
            State("EN", "TX", "Texas", "TX1");
            State("FR", "QC", "Quebec", "QX");
            var model = Model();
            // A semicolon-separated list of every column, beginning with a separator, for a lookup
            // across any of them.
            var all = ";ZUSTATEM.LANG_CODE;ZUSTATEM.STATE_CODE;ZUSTATEM.STATE_NAME;ZUSTATEM.STATE_XREF";

            // Lookup text matches without regard to case: "texas" finds Texas through STATE_NAME,
            // and "qx" finds QX through STATE_XREF.
            Assert.Equal("TX", Retrieve(model, "LOOKUP", "", "", "LOOKUP_DATA", "texas", "LOOKUP_COLUMN_NAME", "ZUSTATEM.STATE_NAME").STATE_CODE);
            Assert.Equal("QC", Retrieve(model, "LOOKUP", "", "", "LOOKUP_DATA", "qx", "LOOKUP_COLUMN_NAME", all).STATE_CODE);
            // A lookup that finds nothing is not an error; it comes back Unproven with no
            // exceptions.
            var missing = Retrieve(model, "LOOKUP", "", "", "LOOKUP_DATA", "nowhere", "LOOKUP_COLUMN_NAME", all);
            Assert.Equal("Unproven|", missing.DATA_STATUS_CODE + "|" + Codes(missing));

            // ACTIVETAB and an empty code both fetch by the given key, and a key with no row gives
            // Unproven.
            Assert.Equal("Texas", Retrieve(model, "ACTIVETAB", "EN", "TX").STATE_NAME);
            Assert.Equal("Quebec", Retrieve(model, "", "FR", "QC").STATE_NAME);
            Assert.Equal("Unproven", Retrieve(model, "", "FR", "TX").DATA_STATUS_CODE);
        }

        [Fact]
        public void SearchFiltersTheListQueryIntoRowsWhoseKeySpliterReadsBack()
        {
            State("EN", "CA", "California");
            State("EN", "TX", "Texas");
            State("EN", "NY", "New York");
            State("FR", "QC", "Quebec");
            // T1/V1 and T2/V2 pair a column with a value; "en" matches EN, and "A" matches names
            // holding an a in any case (California, Texas) but not New York, while Quebec falls
            // out by language.
            var args = new XEventArgs { Top = 9 };
            args.Data["T1"] = "ZUSTATEM.LANG_CODE";
            args.Data["V1"] = "en";
            args.Data["T2"] = "ZUSTATEM.STATE_NAME";
            args.Data["V2"] = "A";

            var rows = Model().Search(args, new UID02152AE()).Wxf.Rows;

            Assert.Equal(new[] { "California", "Texas" }, rows.Select(r => r["STATE_NAME"]));
            // PK_DATA holds Base64 pieces joined by '|', each decoding to NAME=value, so a Spliter
            // with DecodeBase64 set recovers the row's key.
            var key = new Spliter(rows[1]["PK_DATA"]) { Separator = '|', Separatorb = '=', DecodeBase64 = true };
            key.Split();
            Assert.Equal("EN/TX", key["LANG_CODE"] + "/" + key["STATE_CODE"]);

            // With 14 rows in the table, Top = 12 caps the result at 12.
            for (int i = 0; i < 10; i++) State("DE", "S" + i, "Name " + i);
            Assert.Equal(12, Model().Search(new XEventArgs { Top = 12 }, new UID02152AE()).Wxf.Rows.Count);
        }

        [Fact]
        public void DefaultFillsItsColumnAndVerifyAndDefaultTakeLists()
        {
            // The ZZDEFAULT row sets 'DX' for STATE_XREF on UID02152A; Default overwrites even the
            // entity's own OWN with it and leaves STATE_NAME untouched.
            Sql("insert into ZZDEFAULT values ('UID02152A', 'STATE_XREF', 'DX')");
            var model = Model();

            var entities = model.Default(new List<UID02152AE> { Entity("EN", "CA", "California"), Entity("", "", "", "OWN") });
            Assert.Equal(new[] { "DX", "DX" }, entities.Select(e => e.STATE_XREF));
            Assert.Equal("California", entities[0].STATE_NAME);

            // Verify checks each entity on its own, so the second entity's blanks add no
            // exceptions to the first.
            var verified = model.Verify(entities);
            Assert.Equal(new[] { "", "LANG_CODE:DataMiss,STATE_CODE:DataMiss,STATE_NAME:DataMiss" }, verified.Select(Codes));
        }

        [Fact]
        public void EachEntryPointNeedsItsRightAndSecurityCodesLimitTheRowsReached()
        {
            // The two rows get different fifth arguments, S1 and S2, and LIMITED is later granted
            // S1 only.
            State("EN", "CA", "California", "", "S1");
            State("EN", "TX", "Texas", "", "S2");
            // NOBODY is logged on with no rights listed, so every entry point is refused with an
            // exception named after UID02152A.
            Logon("NOBODY");
            var refused = Model("NOBODY");
            Assert.Equal("UID02152A:NotAccessRight", Codes(refused.Search(new XEventArgs(), new UID02152AE())));
            Assert.Equal("UID02152A:NotAccessRight", Codes(Retrieve(refused, "FIRST")));
            Assert.Equal("UID02152A:NotAddnewRight", Codes(refused.AddNew(Entity("EN", "NY", "New York"))));
            Assert.Equal("UID02152A:NotUpdateRight", Codes(refused.Update(Entity("EN", "CA", "X"))));
            Assert.Equal("UID02152A:NotDeleteRight", Codes(refused.Delete(Entity("EN", "CA"))));

            // LIMITED gets ACCESS, UPDATE and DELETE but no add right, and holds S1 only. So the
            // S2 row TX reads as Unproven and is skipped by LAST, and Update and Delete on it
            // report DataNotFd, while CA can still be updated.
            Logon("LIMITED", "ACCESS", "UPDATE", "DELETE");
            Sql("insert into ZZDATAPERM (LOGON_ID, TABLE_NAME, SECURITY_CODE1) values ('LIMITED', 'ZUSTATEM', 'S1')");
            var limited = Model("LIMITED");
            Assert.Equal("Unproven", Retrieve(limited, "", "EN", "TX").DATA_STATUS_CODE);
            Assert.Equal("CA", Retrieve(limited, "LAST").STATE_CODE);
            Assert.Equal("LANG_CODE:DataNotFd", Codes(limited.Update(Entity("EN", "TX", "Tex"))));
            Assert.Equal("LANG_CODE:DataNotFd", Codes(limited.Delete(Entity("EN", "TX"))));
            Assert.Equal("", Codes(limited.Update(Entity("EN", "CA", "Calif."))));
        }
    }
}

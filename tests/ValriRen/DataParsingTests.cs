/*
 * Tests the criteria-driven parser. Parse starts from the input as one entry and applies each
 * enabled criterion in turn to every entry, returning the entries left at the end. Extract actions
 * also record the text before the first match and after the last. Other tests cover the trigger
 * event, the static input checks and the mapping between actions and their display text.
 */
using System;
using System.Collections;
using ValriRen.Utilities.StringManipulation.Parsing;
using Xunit;

namespace Tests.ValriRen
{
    public class DataParsingTests
    {
        static DataParsingCriteria Criteria(DataParseActions action, string value1, string value2 = "", bool enabled = true)
        {
            return new DataParsingCriteria { Enabled = enabled, ParseAction = action, Value1 = value1, Value2 = value2 };
        }

        [Fact]
        public void ParseRunsTheCriteriaInOrder()
        {
            DataParsing parsing = new DataParsing();
            // Trace: splitting at "," gives "a" and "b", "b" becomes "B", then "<" and ">" wrap
            // each entry. The disabled "!" criterion is skipped.
            ArrayList result = parsing.Parse(new[]
            {
                Criteria(DataParseActions.SplitAt, ","),
                Criteria(DataParseActions.ReplaceWith, "b", "B"),
                Criteria(DataParseActions.InsertAtBeginning, "<"),
                Criteria(DataParseActions.AppendToEnd, ">"),
                Criteria(DataParseActions.AppendToEnd, "!", "", false),
            }, "a,b");

            Assert.Equal(new object[] { "<a>", "<B>" }, result.ToArray());
        }

        [Fact]
        public void SplitAtSplitsEveryEntryAndDropsThoseWithoutTheSeparator()
        {
            DataParsing parsing = new DataParsing();
            DataParsingCriteria[] criteria = { Criteria(DataParseActions.SplitAt, ";"), Criteria(DataParseActions.SplitAt, ",") };

            Assert.Equal(new object[] { "a", "b", "c", "d" }, parsing.Parse(criteria, "a,b;c,d").ToArray());
            // Splitting "x;a,b" at ";" gives "x" and "a,b". The second split at "," then drops
            // "x", which has no comma.
            Assert.Equal(new object[] { "a", "b" }, parsing.Parse(criteria, "x;a,b").ToArray());
            // With no criteria, the result is empty rather than the untouched input.
            Assert.Empty(parsing.Parse(new DataParsingCriteria[0], "a,b"));
        }

        [Fact]
        public void ExtractsKeepTheirMatchesAndTheFirstBalances()
        {
            DataParsing parsing = new DataParsing();
            ArrayList result = parsing.Parse(new[] { Criteria(DataParseActions.ExtractWithEndWith, "<", ">") }, "pre<a>mid<b>post");

            Assert.Equal(new object[] { "<a>", "<b>" }, result.ToArray());
            // Each match keeps its delimiters. "pre" comes before the first match and "post" after
            // the last.
            Assert.Equal("pre", parsing.BalancePreceedingAnExtract);
            Assert.Equal("post", parsing.BalanceProceedingAnExtract);

            result = parsing.Parse(new[] { Criteria(DataParseActions.ExtractWithEndWithLength, "AB", "4") }, "xxAB12yyAB34");
            Assert.Equal(new object[] { "AB12", "AB34" }, result.ToArray());
            // The balances still hold "pre" from the first parse after this length-based extract.
            // Its matches are "AB" plus two more characters, four in all.
            Assert.Equal("pre", parsing.BalancePreceedingAnExtract);

            Assert.Empty(new DataParsing().Parse(new[] { Criteria(DataParseActions.ExtractWithEndWith, "<", ">") }, "no match"));
            // A length of zero or below, or an empty start value, yields no matches.
            Assert.Empty(new DataParsing().Parse(new[] { Criteria(DataParseActions.ExtractWithEndWithLength, "AB", "0") }, "AB12"));
            Assert.Empty(new DataParsing().Parse(new[] { Criteria(DataParseActions.ExtractWithEndWithLength, "AB", "-1") }, "AB12"));
            Assert.Empty(new DataParsing().Parse(new[] { Criteria(DataParseActions.ExtractWithEndWith, "", ">") }, ">ab"));
        }

        [Fact]
        public void PositionActionsCountFromOneAndLeaveBadValuesAlone()
        {
            DataParsing parsing = new DataParsing();
            // Positions count from 1: inserting at 3 puts "-" before the third character. A
            // non-numeric position leaves the text unchanged.
            Assert.Equal("ab-cdef", parsing.Parse(new[] { Criteria(DataParseActions.InsertAtPosition, "-", "3") }, "abcdef")[0]);
            Assert.Equal("abcdef", parsing.Parse(new[] { Criteria(DataParseActions.InsertAtPosition, "-", "x") }, "abcdef")[0]);
            // Start 2 and length 3 take characters two to four of "abcdef".
            Assert.Equal("bcd", parsing.Parse(new[] { Criteria(DataParseActions.ExtraxtAtPositionEndWithLength, "2", "3") }, "abcdef")[0]);
            // From position 5 only two characters remain, fewer than the length of 3, so the
            // result is empty rather than "ef".
            Assert.Equal("", parsing.Parse(new[] { Criteria(DataParseActions.ExtraxtAtPositionEndWithLength, "5", "3") }, "abcdef")[0]);
        }

        [Fact]
        public void IfContainsSendRaisesTheTriggerWithSpecialValuesReplaced()
        {
            DataParsing parsing = new DataParsing();
            var sent = new System.Collections.Generic.List<string>();
            parsing.OnActionTrigger += (action, data, value1, value2) => sent.Add(action + "|" + data + "|" + value1 + "|" + value2);

            parsing.Parse(new[]
            {
                Criteria(DataParseActions.ReplaceWith, "[:44]", "[:65][:66]"),
                Criteria(DataParseActions.IfContainsSend, "AB", "7"),
            }, "x,y");

            // The trace shows what the [:n] values stand for: "x,y" becomes "xABy", so [:44]
            // matched the comma and [:65][:66] produced "AB". The trigger gets the action name,
            // the data and the raw values.
            Assert.Equal(new[] { "IfContainsSend|xABy|AB|7" }, sent);
            // A [:...] value without a number stays as literal text.
            Assert.Equal("[:x]", parsing.Parse(new[] { Criteria(DataParseActions.AppendToEnd, "[:x]") }, "")[0]);
        }

        [Fact]
        public void StaticInputChecks()
        {
            Assert.True(DataParsing.IsAlphaNumeric("abc123"));
            Assert.False(DataParsing.IsAlphaNumeric("abc 123"));
            Assert.True(DataParsing.HasRestrictedPathAndFilenameCharacters("a/b"));
            Assert.False(DataParsing.HasRestrictedPathAndFilenameCharacters("ab.txt"));
            // The expected results: true for '!' at length 3 and for 'a' at the limit of 8; false
            // for 'a' under the limit and for backspace at the limit. The text box overload
            // measures the box's own text, which is 8 long here.
            Assert.False(DataParsing.RestrictUserPassCharacters(3, 'a', 8));
            Assert.True(DataParsing.RestrictUserPassCharacters(3, '!', 8));
            Assert.True(DataParsing.RestrictUserPassCharacters(8, 'a', 8));
            Assert.False(DataParsing.RestrictUserPassCharacters(8, '\b', 8));
            using (var box = new System.Windows.Forms.TextBox { Text = "12345678" })
            {
                Assert.True(DataParsing.RestrictUserPassTextboxCharacters(box, 'a', 8));
                Assert.False(DataParsing.RestrictUserPassTextboxCharacters(box, '\b', 8));
            }
        }

        [Fact]
        public void EveryActionTextLeadsBackToItsAction()
        {
            DataParsing parsing = new DataParsing();
            foreach (DataParseActions action in Enum.GetValues(typeof(DataParseActions)))
            {
                // Every action's display text maps back to that action. Text that matches no
                // action maps to Undefined.
                Assert.Equal(action, parsing.GetParseAction(parsing.GetText(action)));
            }
            Assert.Equal(DataParseActions.Undefined, parsing.GetParseAction("no such action"));
        }
    }
}

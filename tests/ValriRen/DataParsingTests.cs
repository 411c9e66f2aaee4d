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
        public void EveryActionTextLeadsBackToItsAction()
        {
            DataParsing parsing = new DataParsing();
            foreach (DataParseActions action in Enum.GetValues(typeof(DataParseActions)))
            {
                Assert.Equal(action, parsing.GetParseAction(parsing.GetText(action)));
            }
            Assert.Equal(DataParseActions.Undefined, parsing.GetParseAction("no such action"));
        }
    }
}

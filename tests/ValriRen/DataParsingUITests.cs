using System.Linq;
using System.Windows.Forms;
using ValriRen.Utilities.StringManipulation.Parsing;
using Xunit;

namespace Tests.ValriRen
{
    public class DataParsingUITests
    {
        [Fact]
        public void TheDialogShowsTheCriteriaAndHandsThemBackOnApply()
        {
            DataParsingCriteria[] criteria =
            {
                new DataParsingCriteria { Enabled = true, ParseAction = DataParseActions.SplitAt, Value1 = ",", Value2 = "" },
                new DataParsingCriteria { Enabled = false, ParseAction = DataParseActions.ReplaceWith, Value1 = "a", Value2 = "b" },
            };
            DataParsingUI ui = new DataParsingUI();
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == ui.Title);
                if (dialog != null)
                {
                    timer.Stop();
                    dialog.Controls.OfType<Button>().Single(b => b.Text == "Apply").PerformClick();
                }
            };
            timer.Start();

            Assert.Equal(DialogResult.OK, ui.Show(criteria));

            timer.Dispose();
            Assert.Equal(2, ui.Criteria.Length);
            Assert.Equal(DataParseActions.ReplaceWith, ui.Criteria[1].ParseAction);
            Assert.False(ui.Criteria[1].Enabled);
            Assert.Equal("b", ui.Criteria[1].Value2);
            Assert.Equal("", ui.Criteria[0].Value2);
        }
    }
}

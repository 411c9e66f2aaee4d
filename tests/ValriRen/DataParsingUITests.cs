/*
 * Tests the criteria editor dialog. Dialogs.Answer is given how to find the form by its title,
 * what to do once it appears, and the call that opens it. The tests then read the criteria the UI
 * hands back after Apply.
 */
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
            DialogResult result = DialogResult.None;

            // Pressing Apply closes the dialog with OK.
            Dialogs.Answer(f => f.Text == ui.Title, dialog => Dialogs.Press(dialog, "Apply"), () => result = ui.Show(criteria));

            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(2, ui.Criteria.Length);
            Assert.Equal(DataParseActions.ReplaceWith, ui.Criteria[1].ParseAction);
            Assert.False(ui.Criteria[1].Enabled);
            Assert.Equal("b", ui.Criteria[1].Value2);
            // Criteria pass through the grid unchanged, including the disabled row and an empty
            // Value2.
            Assert.Equal("", ui.Criteria[0].Value2);
        }

        [Fact]
        public void RowsTheUserTypesStartEnabledAndABlankActionIsUndefined()
        {
            DataParsingUI ui = new DataParsingUI();
            System.Exception error = null;

            Dialogs.Answer(f => f.Text == ui.Title, dialog =>
            {
                DataGridView grid = dialog.Controls.OfType<DataGridView>().Single();
                try
                {
                    Type(grid, 0, "Action", "Replace Value1 with Value2");
                    Type(grid, 0, "Value1", "beta");
                    Type(grid, 0, "Value2", "BETA");
                    Type(grid, 1, "Value1", "xyz");
                    Type(grid, 2, "Action", "Extract data starting with Value1 ending with Value2");
                    Dialogs.Press(dialog, "Apply");
                }
                catch (System.Exception ex)
                {
                    error = ex;
                    dialog.Close();
                }
            }, () => ui.Show());

            Assert.Null(error);
            Assert.Equal(3, ui.Criteria.Length);
            Assert.All(ui.Criteria, c => Assert.True(c.Enabled));
            Assert.Equal(DataParseActions.ReplaceWith, ui.Criteria[0].ParseAction);
            Assert.Equal("BETA", ui.Criteria[0].Value2);
            // Row 1 got only a Value1, so its blank action comes back as Undefined. Every typed
            // row comes back enabled.
            Assert.Equal(DataParseActions.Undefined, ui.Criteria[1].ParseAction);
            Assert.Equal("xyz", ui.Criteria[1].Value1);
            Assert.Equal(DataParseActions.ExtractWithEndWith, ui.Criteria[2].ParseAction);
        }

        static void Type(DataGridView grid, int row, string column, string text)
        {
            grid.CurrentCell = grid.Rows[row].Cells[column];
            // BeginEdit(true) selects the cell's text, and EndEdit commits the editing control's
            // text into the cell.
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            grid.EndEdit();
        }
    }
}

using System.IO;
using System.Linq;
using System.Windows.Forms;
using ValriRen.Utilities.UI.HelpDisplay;
using Xunit;

namespace Tests.ValriRen
{
    public class SimpleHelpTests
    {
        static string Shown()
        {
            SimpleHelpUserInterface window = Application.OpenForms.OfType<SimpleHelpUserInterface>().Last();
            string text = window.richTextBoxHelpDoc.Text;
            window.Close();
            return text;
        }

        [Fact]
        public void DisplayShowsRichAndPlainTextFilesAndReportsAMissingOne()
        {
            string rtf = Path.GetTempFileName(), txt = Path.GetTempFileName();
            File.WriteAllText(rtf, @"{\rtf1\ansi Rich {\b help} text}");
            File.WriteAllText(txt, "Plain help text");
            SimpleHelp help = new SimpleHelp();

            Assert.True(help.Display(rtf, DisplayFormat.RichText));
            Assert.Contains("Rich help text", Shown());
            Assert.True(help.Display(txt, DisplayFormat.BasicText));
            Assert.Contains("Plain help text", Shown());
            Assert.False(help.Display(txt + ".missing", DisplayFormat.BasicText));
            Assert.Contains("Help File Not Found!", Shown());
            File.Delete(rtf);
            File.Delete(txt);
        }
    }
}

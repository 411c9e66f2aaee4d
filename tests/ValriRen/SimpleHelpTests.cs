/*
 * Tests SimpleHelp.Display, which opens a SimpleHelpUserInterface window. The window shows RTF or
 * plain text in a rich text box, or HTML in an embedded browser, and when the file is missing it
 * shows an error text and Display returns false. Each check reads the newest open help window and
 * then closes it.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ValriRen.Utilities.UI.HelpDisplay;
using Xunit;

namespace Tests.ValriRen
{
    public class SimpleHelpTests
    {
        /// <summary>
        /// Takes the most recently opened help window, reads its rich text and closes the window,
        /// so the next call finds the window opened after it.
        /// </summary>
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
            // A minimal RTF document; its visible text is "Rich help text", with "help" in bold.
            File.WriteAllText(rtf, @"{\rtf1\ansi Rich {\b help} text}");
            File.WriteAllText(txt, "Plain help text");
            SimpleHelp help = new SimpleHelp();

            Assert.True(help.Display(rtf, DisplayFormat.RichText));
            Assert.Contains("Rich help text", Shown());
            Assert.True(help.Display(txt, DisplayFormat.BasicText));
            Assert.Contains("Plain help text", Shown());
            // A missing file makes Display return false, but a window still opens and shows "Help
            // File Not Found!".
            Assert.False(help.Display(txt + ".missing", DisplayFormat.BasicText));
            Assert.Contains("Help File Not Found!", Shown());
            File.Delete(rtf);
            File.Delete(txt);
        }

        [Fact]
        public void DisplayShowsAnHtmlFileInABrowser()
        {
            string html = Path.GetTempFileName();
            File.WriteAllText(html, "<html><body>Html help</body></html>");
            // WindowTitle becomes the form's caption and SubTitle becomes the text of labelTitle.
            SimpleHelp help = new SimpleHelp { WindowTitle = "Help", SubTitle = "Topics" };

            Assert.True(help.Display(html, DisplayFormat.Html));

            SimpleHelpUserInterface window = Application.OpenForms.OfType<SimpleHelpUserInterface>().Last();
            Assert.Equal("Help", window.Text);
            Assert.Equal("Topics", window.labelTitle.Text);
            // Mono's WebBrowser has no engine here, so the page itself is not loaded.
            Assert.Same(window.webbrowser, window.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).OfType<WebBrowser>().Single());
            window.Close();
            File.Delete(html);
        }
    }
}

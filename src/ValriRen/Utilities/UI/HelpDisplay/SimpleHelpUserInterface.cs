/*
 * Builds a help window whose content control depends on the format passed to the constructor: a
 * read-only RichTextBox for both text formats, or a WebBrowser for HTML, docked to fill the panel
 * from InitializeComponent. At most one of the two public content fields is set and the other
 * stays null, so callers must load content into the field that matches the format.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace ValriRen.Utilities.UI.HelpDisplay
{
    public partial class SimpleHelpUserInterface : Form
    {
        public Label labelTitle;

        /// <summary>
        /// Constructor
        /// </summary>
        public SimpleHelpUserInterface(DisplayFormat displayformat)
        {
            // This must run first because it creates panelHolder, which receives the content
            // control below.
            InitializeComponent();
            switch (displayformat)
            {
                case DisplayFormat.BasicText:
                // Both text formats share one control, which shows a not-found message until a
                // caller replaces Text.
                case DisplayFormat.RichText:
                    richTextBoxHelpDoc = new RichTextBox();
                    panelHolder.Controls.Add(richTextBoxHelpDoc);

                    richTextBoxHelpDoc.ReadOnly = true;
                    richTextBoxHelpDoc.Dock = DockStyle.Fill;
                    richTextBoxHelpDoc.Text = "Help File Not Found !";

                    richTextBoxHelpDoc.LinkClicked += new LinkClickedEventHandler(richTextBoxHelpDoc_LinkClicked);
                    break;
                case DisplayFormat.Html:
                    webbrowser = new WebBrowser();
                    // prevent windows dialogs from popping up when bad html is detected
                    webbrowser.ScriptErrorsSuppressed = true; 
                    panelHolder.Controls.Add(webbrowser);
                    webbrowser.Dock = DockStyle.Fill;
                    break;
            }
        }


        /// <summary>
        /// Starts an instance of the default web browser to view the linked to document
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void richTextBoxHelpDoc_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // Process.Start opens the link text with the shell's associated handler, such as the
            // default browser for a web address.
            System.Diagnostics.Process.Start(e.LinkText);
        }
        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}

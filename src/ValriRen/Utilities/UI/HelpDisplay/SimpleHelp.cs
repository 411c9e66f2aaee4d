/*
 * Shows a help file in a SimpleHelpUserInterface window. RichText and BasicText go to its rich
 * text box, and Html goes to its web browser. Title, subtitle, position and size come from the
 * properties as they stand when Display is called. When the file is missing or loading throws, the
 * window still opens and shows an error message with the file name or the exception text.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

namespace ValriRen.Utilities.UI.HelpDisplay
{
    public class SimpleHelp
    {
        private string _WindowTitle;
        private string _SubTitle;
        /// <summary>
        /// An empty point, (0, 0), means the window keeps its own location, so that exact position
        /// cannot be requested.
        /// </summary>
        private Point _WindowLocation;
        /// <summary>
        /// An empty size means the window keeps its own size.
        /// </summary>
        private Size _WindowSize;

        public Size WindowSize
        {
            get { return _WindowSize; }
            set { _WindowSize = value; }
        }

        public Point Location
        {
            get { return _WindowLocation; }
            set { _WindowLocation = value; }
        }

        public string SubTitle
        {
            get { return _SubTitle; }
            set { _SubTitle = value; }
        }

        public string WindowTitle
        {
            get { return _WindowTitle; }
            set { _WindowTitle = value; }
        }

        #region constructor
        public SimpleHelp()
        {
            _WindowTitle = "Simple Help";
            _SubTitle = string.Empty;

            _WindowLocation = new Point();
            _WindowSize = new Size();
        }
        #endregion

        /// <summary>
        /// Returns true only when the file existed and was passed to the control without an
        /// exception; false means the window shows the error text.
        /// </summary>
        public bool Display(string filename, DisplayFormat displayformat)
        {
            bool ret_val = false;
            SimpleHelpUserInterface helpui = null;

            //
            // RichTextBox
            //
            if (displayformat == DisplayFormat.RichText || displayformat == DisplayFormat.BasicText)
            {
                helpui = new SimpleHelpUserInterface(displayformat);

                // Default error text; the missing file name or the exception message is appended
                // on a new line.
                string rtfContents = "Help File Not Found!";
                try
                {
                    if (System.IO.File.Exists(filename))
                    {
                        if (displayformat == DisplayFormat.RichText)
                        {
                            helpui.richTextBoxHelpDoc.LoadFile(filename, RichTextBoxStreamType.RichText);
                        }
                        if (displayformat == DisplayFormat.BasicText)
                        {
                            helpui.richTextBoxHelpDoc.LoadFile(filename, RichTextBoxStreamType.PlainText);
                        }
                        ret_val = true;
                    }
                    else
                    {
                        rtfContents += Environment.NewLine + "File : " + filename;
                    }
                }
                catch (Exception e1)
                {
                    ret_val = false;
                    rtfContents += Environment.NewLine + e1.Message;
                }
                // The box is overwritten only on failure, so a document that loaded successfully
                // stays in place.
                if (!ret_val)
                {
                    helpui.richTextBoxHelpDoc.Text = rtfContents;
                }
            }

            //
            // WebBrowser
            //
            if (displayformat == DisplayFormat.Html)
            {
                helpui = new SimpleHelpUserInterface(displayformat);

                string rtfContents = "Help File Not Found! ";
                try
                {
                    if (System.IO.File.Exists(filename))
                    {
                        filename = System.IO.Path.GetFullPath(filename);
                        helpui.webbrowser.Url = new System.Uri("file://" + filename);
                        ret_val = true;
                    }
                    else
                    {
                        rtfContents += "<br>" + "File : " + filename;
                    }
                }
                catch (Exception e1)
                {
                    ret_val = false;
                    rtfContents += "<br>" + e1.Message;
                }
                if (!ret_val)
                {
                    // The browser gets an inline page built from the error text, with "<br>" in
                    // place of line breaks.
                    helpui.webbrowser.DocumentText = "<html><body><p>" + "ERROR" + "<br>" + rtfContents + "</p></body></html>";
                }
            }

            //
            // Set the display properties of this window
            //
            helpui.Opacity = 0;
            // The window was made fully transparent just above, so it is shown, moved and resized
            // out of sight and appears only once it has its final position and size.
            helpui.Text = this._WindowTitle;
            helpui.labelTitle.Text = this._SubTitle;
            helpui.Show();
            if (!this._WindowLocation.IsEmpty)
            {
                helpui.Location = this._WindowLocation;
            }
            if (!this._WindowSize.IsEmpty)
            {
                helpui.Size = this._WindowSize;
            }
            helpui.Opacity = 100;

            return ret_val;

        }

        /// <summary>
        /// Reads the whole file into contents and returns true; when the file is missing or reading
        /// throws, it returns false and leaves contents unchanged.
        /// </summary>
        private bool LoadHelpFile(string filename, ref string contents)
        {
            bool success = false;

            try
            {
                if (System.IO.File.Exists(filename))
                {
                    using (StreamReader reader = new StreamReader(filename))
                    {
                        contents = reader.ReadToEnd();
                        success = true;
                    }
                }
            }
            catch (Exception)
            {
                success = false;
            }

            return success;
        }

    }
}

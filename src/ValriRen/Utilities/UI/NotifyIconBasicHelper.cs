/*
 * Ties a tray icon to a form: minimizing hides the form and shows the icon, double-clicking the
 * icon brings the form back, and closing hides the icon. Options can hide the form as soon as it
 * is first shown and ask the user to confirm a close. The icon starts with the form's icon and
 * title and stays invisible until one of the form's event handlers shows it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ValriRen.Utilities.UI
{
    public class NotifyIconBasicHelper
    {
        /// <summary>
        /// Created with the helper; the handlers below only toggle its Visible flag.
        /// </summary>
        private NotifyIcon _notify_icon_control = new NotifyIcon();
        
        private Form _parent_form;
        private bool _HideIconOnFormVisible;
        private bool _HideFormOnLoad;
        private string _Text;

        // Options for OnClosing event
        private bool _OnClosingMessage;
        private string _OnClosingText;

        public string OnClosingText
        {
            get { return _OnClosingText; }
            set { _OnClosingText = value; }
        }

        public bool OnClosingMessage
        {
            get { return _OnClosingMessage; }
            set { _OnClosingMessage = value; }
        }

        public string Text
        {
            get { return _Text; }
            // Also copied to the tray icon's tooltip text at once.
            set { _Text = value; _notify_icon_control.Text = _Text; }
        }

        public bool HideFormOnLoad
        {
            get { return _HideFormOnLoad; }
            set { _HideFormOnLoad = value; }
        }

        public bool HideIconOnFormVisible
        {
            get { return _HideIconOnFormVisible; }
            set { _HideIconOnFormVisible = value; }
        }

        public Icon Icon
        {
            get { return _notify_icon_control.Icon; }
            set { _notify_icon_control.Icon = value; }
        }

        public NotifyIconBasicHelper(Form parent_form)
        {
            // Defaults: no close prompt, icon hidden whenever the form is restored, form not
            // hidden on first show.
            _OnClosingMessage = false;
            _HideIconOnFormVisible = true;
            _HideFormOnLoad = false;
            _OnClosingText = string.Empty;

            this._parent_form = parent_form;

            _notify_icon_control.Icon = _parent_form.Icon;
            _notify_icon_control.Text = _parent_form.Text;

            _Text = _parent_form.Text;

            this._parent_form.Resize += new EventHandler(_parent_form_Resize);
            this._parent_form.FormClosed += new FormClosedEventHandler(_parent_form_FormClosed);
            this._parent_form.Shown += new EventHandler(_parent_form_Shown);
            this._parent_form.FormClosing += new FormClosingEventHandler(_parent_form_FormClosing);

            this._notify_icon_control.MouseDoubleClick += new MouseEventHandler(_notifu_icon_control_MouseDoubleClick);

        }

        private string GetOnClosingText()
        {
            string returnvalue;

            if (string.IsNullOrEmpty(_OnClosingText) == false)
            {
                returnvalue = _OnClosingText;
            }
            else
            {
                // Used when OnClosingText is null or empty; the form's title appears twice.
                returnvalue = "The " + _parent_form.Text + " is intended to run continuously.\n\rBy exiting, all functionality will be disabled.\n\rSelect Minimize, and this application will run as an icon in the taskbar until needed.\n\r\n\rDid you really intend to shut down " + _parent_form.Text + "?";
            }

            return returnvalue;
        }

        private void _parent_form_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this._OnClosingMessage == true)
            {
                // UserClosing on OnClosing...
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    string sMessage = GetOnClosingText();

                    if (MessageBox.Show(
                        sMessage, 
                        this._parent_form.Text, 
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Hand) == DialogResult.No)
                    {
                        e.Cancel = true;
                    }
                }

                // Clean up notification icon tray. 
                if (e.Cancel == false)
                {
                    this._notify_icon_control.Visible = false;
                }
            }
        }

        void _parent_form_Shown(object sender, EventArgs e)
        {
            // Shown fires once, on first display, so this hides the form only at startup.
            if (this._HideFormOnLoad == true)
            {
                this._parent_form.Hide();
                this._notify_icon_control.Visible = true;
            }
        }

        void _parent_form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Also clears the icon when the prompt option is off, since FormClosing does nothing
            // then.
            this._notify_icon_control.Visible = false;
        }

        void _notifu_icon_control_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            _parent_form.Show();
            _parent_form.Activate();
            _parent_form.WindowState = FormWindowState.Normal;
            
            // With HideIconOnFormVisible false the icon stays in the tray beside the restored
            // form.
            if (this._HideIconOnFormVisible == true)
            {
                this._notify_icon_control.Visible = false;
            }  
          
        }

        void _parent_form_Resize(object sender, EventArgs e)
        {
            // Every Resize is checked, so any size change other than minimizing calls Show, and
            // minimizing always hides the form to the tray whatever the options.
            if (_parent_form.WindowState == FormWindowState.Minimized)
            {
                _parent_form.Hide();
                this._notify_icon_control.Visible = true;
            }
            else
            {
                _parent_form.Show();
            }
        }
    }
}

namespace GarvoDor
{
    partial class FormMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonOpen = new System.Windows.Forms.Button();
            this.monthCalendarEx = new GarvoDor.MonthCalendarEx();
            this.labelBookmarks = new System.Windows.Forms.Label();
            this.listBoxBookmarks = new System.Windows.Forms.ListBox();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.buttonAddBookmark = new System.Windows.Forms.Button();
            this.buttonEditBookmark = new System.Windows.Forms.Button();
            this.panelHours = new System.Windows.Forms.Panel();
            this.panelMinutes = new System.Windows.Forms.Panel();
            this.transparentPanelPicture = new GarvoDor.TransparentPanel();
            this.pictureBoxFrame = new System.Windows.Forms.PictureBox();
            this.labelFrame = new System.Windows.Forms.Label();
            this.buttonReverse = new System.Windows.Forms.Button();
            this.buttonSingleReverse = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.buttonSingleForward = new System.Windows.Forms.Button();
            this.buttonForward = new System.Windows.Forms.Button();
            this.labelSpeed = new System.Windows.Forms.Label();
            this.trackBarSpeed = new System.Windows.Forms.TrackBar();
            this.toolTipBookmarks = new System.Windows.Forms.ToolTip(this.components);
            this.openFileDialogVideo = new System.Windows.Forms.OpenFileDialog();
            this.transparentPanelPicture.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxFrame)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSpeed)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOpen
            // 
            this.buttonOpen.Location = new System.Drawing.Point(8, 8);
            this.buttonOpen.Name = "buttonOpen";
            this.buttonOpen.Size = new System.Drawing.Size(90, 26);
            this.buttonOpen.TabIndex = 0;
            this.buttonOpen.Text = "Open...";
            this.buttonOpen.UseVisualStyleBackColor = true;
            this.buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
            // 
            // monthCalendarEx
            // 
            this.monthCalendarEx.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 8F);
            this.monthCalendarEx.Location = new System.Drawing.Point(8, 42);
            this.monthCalendarEx.MaxSelectionCount = 1;
            this.monthCalendarEx.Name = "monthCalendarEx";
            this.monthCalendarEx.TabIndex = 1;
            this.monthCalendarEx.DateChanged += new System.Windows.Forms.DateRangeEventHandler(this.monthCalendarEx_DateChanged);
            // 
            // labelBookmarks
            // 
            this.labelBookmarks.AutoSize = true;
            this.labelBookmarks.Location = new System.Drawing.Point(8, 214);
            this.labelBookmarks.Name = "labelBookmarks";
            this.labelBookmarks.Size = new System.Drawing.Size(60, 13);
            this.labelBookmarks.TabIndex = 2;
            this.labelBookmarks.Text = "Bookmarks";
            // 
            // listBoxBookmarks
            // 
            this.listBoxBookmarks.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.listBoxBookmarks.Location = new System.Drawing.Point(8, 232);
            this.listBoxBookmarks.Name = "listBoxBookmarks";
            this.listBoxBookmarks.Size = new System.Drawing.Size(230, 290);
            this.listBoxBookmarks.TabIndex = 3;
            this.listBoxBookmarks.SelectedIndexChanged += new System.EventHandler(this.listBoxBookmarks_SelectedIndexChanged);
            // 
            // textBoxDescription
            // 
            this.textBoxDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textBoxDescription.Location = new System.Drawing.Point(8, 530);
            this.textBoxDescription.Name = "textBoxDescription";
            this.textBoxDescription.Size = new System.Drawing.Size(230, 20);
            this.textBoxDescription.TabIndex = 4;
            // 
            // buttonAddBookmark
            // 
            this.buttonAddBookmark.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAddBookmark.Location = new System.Drawing.Point(8, 558);
            this.buttonAddBookmark.Name = "buttonAddBookmark";
            this.buttonAddBookmark.Size = new System.Drawing.Size(110, 26);
            this.buttonAddBookmark.TabIndex = 5;
            this.buttonAddBookmark.Text = "Add bookmark";
            this.buttonAddBookmark.UseVisualStyleBackColor = true;
            this.buttonAddBookmark.Click += new System.EventHandler(this.buttonAddBookmark_Click);
            // 
            // buttonEditBookmark
            // 
            this.buttonEditBookmark.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonEditBookmark.Location = new System.Drawing.Point(128, 558);
            this.buttonEditBookmark.Name = "buttonEditBookmark";
            this.buttonEditBookmark.Size = new System.Drawing.Size(110, 26);
            this.buttonEditBookmark.TabIndex = 6;
            this.buttonEditBookmark.Text = "Edit description";
            this.buttonEditBookmark.UseVisualStyleBackColor = true;
            this.buttonEditBookmark.Click += new System.EventHandler(this.buttonEditBookmark_Click);
            // 
            // panelHours
            // 
            this.panelHours.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelHours.Location = new System.Drawing.Point(250, 8);
            this.panelHours.Name = "panelHours";
            this.panelHours.Size = new System.Drawing.Size(740, 30);
            this.panelHours.TabIndex = 7;
            // 
            // panelMinutes
            // 
            this.panelMinutes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelMinutes.Location = new System.Drawing.Point(250, 44);
            this.panelMinutes.Name = "panelMinutes";
            this.panelMinutes.Size = new System.Drawing.Size(740, 30);
            this.panelMinutes.TabIndex = 8;
            // 
            // transparentPanelPicture
            // 
            this.transparentPanelPicture.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.transparentPanelPicture.Controls.Add(this.pictureBoxFrame);
            this.transparentPanelPicture.Location = new System.Drawing.Point(250, 80);
            this.transparentPanelPicture.Name = "transparentPanelPicture";
            this.transparentPanelPicture.Size = new System.Drawing.Size(740, 440);
            this.transparentPanelPicture.TabIndex = 9;
            // 
            // pictureBoxFrame
            // 
            this.pictureBoxFrame.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxFrame.Name = "pictureBoxFrame";
            this.pictureBoxFrame.Size = new System.Drawing.Size(740, 440);
            this.pictureBoxFrame.TabIndex = 0;
            this.pictureBoxFrame.TabStop = false;
            // 
            // labelFrame
            // 
            this.labelFrame.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelFrame.AutoSize = true;
            this.labelFrame.Location = new System.Drawing.Point(250, 530);
            this.labelFrame.Name = "labelFrame";
            this.labelFrame.Size = new System.Drawing.Size(0, 13);
            this.labelFrame.TabIndex = 10;
            // 
            // buttonReverse
            // 
            this.buttonReverse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonReverse.Location = new System.Drawing.Point(250, 558);
            this.buttonReverse.Name = "buttonReverse";
            this.buttonReverse.Size = new System.Drawing.Size(50, 26);
            this.buttonReverse.TabIndex = 11;
            this.buttonReverse.Text = "<<";
            this.buttonReverse.UseVisualStyleBackColor = true;
            this.buttonReverse.Click += new System.EventHandler(this.buttonReverse_Click);
            // 
            // buttonSingleReverse
            // 
            this.buttonSingleReverse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonSingleReverse.Location = new System.Drawing.Point(304, 558);
            this.buttonSingleReverse.Name = "buttonSingleReverse";
            this.buttonSingleReverse.Size = new System.Drawing.Size(50, 26);
            this.buttonSingleReverse.TabIndex = 12;
            this.buttonSingleReverse.Text = "<|";
            this.buttonSingleReverse.UseVisualStyleBackColor = true;
            this.buttonSingleReverse.Click += new System.EventHandler(this.buttonSingleReverse_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonStop.Location = new System.Drawing.Point(358, 558);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(50, 26);
            this.buttonStop.TabIndex = 13;
            this.buttonStop.Text = "Stop";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // buttonSingleForward
            // 
            this.buttonSingleForward.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonSingleForward.Location = new System.Drawing.Point(412, 558);
            this.buttonSingleForward.Name = "buttonSingleForward";
            this.buttonSingleForward.Size = new System.Drawing.Size(50, 26);
            this.buttonSingleForward.TabIndex = 14;
            this.buttonSingleForward.Text = "|>";
            this.buttonSingleForward.UseVisualStyleBackColor = true;
            this.buttonSingleForward.Click += new System.EventHandler(this.buttonSingleForward_Click);
            // 
            // buttonForward
            // 
            this.buttonForward.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonForward.Location = new System.Drawing.Point(466, 558);
            this.buttonForward.Name = "buttonForward";
            this.buttonForward.Size = new System.Drawing.Size(50, 26);
            this.buttonForward.TabIndex = 15;
            this.buttonForward.Text = ">>";
            this.buttonForward.UseVisualStyleBackColor = true;
            this.buttonForward.Click += new System.EventHandler(this.buttonForward_Click);
            // 
            // labelSpeed
            // 
            this.labelSpeed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelSpeed.AutoSize = true;
            this.labelSpeed.Location = new System.Drawing.Point(530, 564);
            this.labelSpeed.Name = "labelSpeed";
            this.labelSpeed.Size = new System.Drawing.Size(38, 13);
            this.labelSpeed.TabIndex = 16;
            this.labelSpeed.Text = "Speed";
            // 
            // trackBarSpeed
            // 
            this.trackBarSpeed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.trackBarSpeed.Location = new System.Drawing.Point(575, 552);
            this.trackBarSpeed.Maximum = 30;
            this.trackBarSpeed.Minimum = -30;
            this.trackBarSpeed.Name = "trackBarSpeed";
            this.trackBarSpeed.Size = new System.Drawing.Size(300, 45);
            this.trackBarSpeed.TabIndex = 17;
            this.trackBarSpeed.TickFrequency = 5;
            this.trackBarSpeed.ValueChanged += new System.EventHandler(this.trackBarSpeed_ValueChanged);
            // 
            // openFileDialogVideo
            // 
            this.openFileDialogVideo.Filter = "All files (*.*)|*.*";
            this.openFileDialogVideo.Title = "Open a video with a frame index";
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 600);
            this.Controls.Add(this.trackBarSpeed);
            this.Controls.Add(this.labelSpeed);
            this.Controls.Add(this.buttonForward);
            this.Controls.Add(this.buttonSingleForward);
            this.Controls.Add(this.buttonStop);
            this.Controls.Add(this.buttonSingleReverse);
            this.Controls.Add(this.buttonReverse);
            this.Controls.Add(this.labelFrame);
            this.Controls.Add(this.transparentPanelPicture);
            this.Controls.Add(this.panelMinutes);
            this.Controls.Add(this.panelHours);
            this.Controls.Add(this.buttonEditBookmark);
            this.Controls.Add(this.buttonAddBookmark);
            this.Controls.Add(this.textBoxDescription);
            this.Controls.Add(this.listBoxBookmarks);
            this.Controls.Add(this.labelBookmarks);
            this.Controls.Add(this.monthCalendarEx);
            this.Controls.Add(this.buttonOpen);
            this.Name = "FormMain";
            this.Text = "GarvoDor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.transparentPanelPicture.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxFrame)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSpeed)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonOpen;
        private GarvoDor.MonthCalendarEx monthCalendarEx;
        private System.Windows.Forms.Label labelBookmarks;
        private System.Windows.Forms.ListBox listBoxBookmarks;
        private System.Windows.Forms.TextBox textBoxDescription;
        private System.Windows.Forms.Button buttonAddBookmark;
        private System.Windows.Forms.Button buttonEditBookmark;
        private System.Windows.Forms.Panel panelHours;
        private System.Windows.Forms.Panel panelMinutes;
        private GarvoDor.TransparentPanel transparentPanelPicture;
        private System.Windows.Forms.PictureBox pictureBoxFrame;
        private System.Windows.Forms.Label labelFrame;
        private System.Windows.Forms.Button buttonReverse;
        private System.Windows.Forms.Button buttonSingleReverse;
        private System.Windows.Forms.Button buttonStop;
        private System.Windows.Forms.Button buttonSingleForward;
        private System.Windows.Forms.Button buttonForward;
        private System.Windows.Forms.Label labelSpeed;
        private System.Windows.Forms.TrackBar trackBarSpeed;
        private System.Windows.Forms.ToolTip toolTipBookmarks;
        private System.Windows.Forms.OpenFileDialog openFileDialogVideo;
    }
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using StringResources;

namespace SelvoLia.Forms
{
    public partial class MainForm
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _menu = new System.Windows.Forms.MenuStrip();
            _menuFile = new System.Windows.Forms.ToolStripMenuItem();
            _menuWebsite = new System.Windows.Forms.ToolStripMenuItem();
            _menuConfig = new System.Windows.Forms.ToolStripMenuItem();
            _menuSeparator = new System.Windows.Forms.ToolStripSeparator();
            _menuExit = new System.Windows.Forms.ToolStripMenuItem();
            _menuHelp = new System.Windows.Forms.ToolStripMenuItem();
            _menuAboutApp = new System.Windows.Forms.ToolStripMenuItem();
            _lblPrompt = new System.Windows.Forms.Label();
            _txtDescription = new System.Windows.Forms.TextBox();
            _lblFile = new System.Windows.Forms.Label();
            _picContext = new System.Windows.Forms.PictureBox();
            _bottomPanel = new System.Windows.Forms.Panel();
            _picLogo = new System.Windows.Forms.PictureBox();
            _btnSend = new System.Windows.Forms.Button();
            _btnPickFile = new System.Windows.Forms.Button();
            _btnPasteImage = new System.Windows.Forms.Button();
            _btnRemoveFile = new System.Windows.Forms.Button();
            _lblStudio = new System.Windows.Forms.Label();
            _menu.SuspendLayout();
            _bottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_picContext)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_picLogo)).BeginInit();
            this.SuspendLayout();
            _menu.Items.AddRange(new ToolStripItem[] { _menuFile, _menuWebsite, _menuHelp });
            _menu.Location = new System.Drawing.Point(0, 0);
            _menu.Name = StringTable.GetString131();
            _menu.Size = new System.Drawing.Size(700, 24);
            _menu.TabIndex = 0;
            _menuFile.DropDownItems.AddRange(new ToolStripItem[] { _menuConfig, _menuSeparator, _menuExit });
            _menuFile.Name = StringTable.GetString132();
            _menuFile.Text = StringTable.GetString133();
            _menuConfig.Name = StringTable.GetString134();
            _menuConfig.Text = StringTable.GetString135();
            _menuConfig.Click += new System.EventHandler(this.OnMenuConfig);
            _menuSeparator.Name = StringTable.GetString136();
            _menuExit.Name = StringTable.GetString137();
            _menuExit.Text = StringTable.GetString138();
            _menuExit.Click += new System.EventHandler(this.OnMenuExit);
            _menuWebsite.Name = StringTable.GetString139();
            _menuWebsite.Text = StringTable.GetString140();
            _menuWebsite.Click += new System.EventHandler(this.OnMenuWebsite);
            _menuHelp.DropDownItems.AddRange(new ToolStripItem[] { _menuAboutApp });
            _menuHelp.Name = StringTable.GetString141();
            _menuHelp.Text = StringTable.GetString142();
            _menuAboutApp.Name = StringTable.GetString143();
            _menuAboutApp.Text = StringTable.GetString144();
            _menuAboutApp.Click += new System.EventHandler(this.OnMenuAbout);
            _lblPrompt.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _lblPrompt.Location = new System.Drawing.Point(16, 36);
            _lblPrompt.Name = StringTable.GetString052();
            _lblPrompt.Size = new System.Drawing.Size(668, 20);
            _lblPrompt.TabIndex = 1;
            _lblPrompt.Text = StringTable.GetString145();
            _lblPrompt.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            _txtDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _txtDescription.Font = new System.Drawing.Font(StringTable.GetString075(), 10.5f);
            _txtDescription.Location = new System.Drawing.Point(16, 60);
            _txtDescription.Multiline = true;
            _txtDescription.Name = StringTable.GetString146();
            _txtDescription.ScrollBars = ScrollBars.Vertical;
            _txtDescription.Size = new System.Drawing.Size(668, 148);
            _txtDescription.TabIndex = 2;
            _lblFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _lblFile.AutoEllipsis = true;
            _lblFile.ForeColor = System.Drawing.SystemColors.GrayText;
            _lblFile.Location = new System.Drawing.Point(16, 214);
            _lblFile.Name = StringTable.GetString147();
            _lblFile.Size = new System.Drawing.Size(668, 20);
            _lblFile.TabIndex = 3;
            _lblFile.Text = StringTable.GetString124();
            _lblFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            _picContext.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _picContext.BackColor = System.Drawing.SystemColors.Window;
            _picContext.BorderStyle = BorderStyle.FixedSingle;
            _picContext.Location = new System.Drawing.Point(16, 238);
            _picContext.Name = StringTable.GetString148();
            _picContext.Size = new System.Drawing.Size(668, 146);
            _picContext.SizeMode = PictureBoxSizeMode.Zoom;
            _picContext.TabIndex = 4;
            _picContext.TabStop = false;
            // Panel inferior con todo lo que ancla abajo
            _bottomPanel.Controls.Add(_btnPickFile);
            _bottomPanel.Controls.Add(_btnPasteImage);
            _bottomPanel.Controls.Add(_btnRemoveFile);
            _bottomPanel.Controls.Add(_btnSend);
            _bottomPanel.Controls.Add(_picLogo);
            _bottomPanel.Controls.Add(_lblStudio);
            _bottomPanel.Dock = DockStyle.Bottom;
            _bottomPanel.Location = new System.Drawing.Point(0, 390);
            _bottomPanel.Name = StringTable.GetString149();
            _bottomPanel.Size = new System.Drawing.Size(700, 118);
            _bottomPanel.TabIndex = 3;
            // Logo discreto: esquina inferior izquierda
            _picLogo.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            _picLogo.BackColor = System.Drawing.Color.Transparent;
            _picLogo.Location = new System.Drawing.Point(16, 52);
            _picLogo.Name = StringTable.GetString150();
            _picLogo.Size = new System.Drawing.Size(256, 55);
            _picLogo.SizeMode = PictureBoxSizeMode.Zoom;
            _picLogo.TabIndex = 5;
            _picLogo.TabStop = false;
            _btnSend.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _btnSend.Font = new System.Drawing.Font(StringTable.GetString075(), 11.25f);
            _btnSend.Location = new System.Drawing.Point(484, 6);
            _btnSend.Name = StringTable.GetString151();
            _btnSend.Size = new System.Drawing.Size(200, 34);
            _btnSend.TabIndex = 3;
            _btnSend.Text = StringTable.GetString152();
            _btnSend.UseVisualStyleBackColor = true;
            _btnSend.Click += new System.EventHandler(this.OnSendClick);
            _btnPickFile.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            _btnPickFile.Font = new System.Drawing.Font(StringTable.GetString075(), 11.25f);
            _btnPickFile.Location = new System.Drawing.Point(16, 6);
            _btnPickFile.Name = StringTable.GetString153();
            _btnPickFile.Size = new System.Drawing.Size(130, 34);
            _btnPickFile.TabIndex = 0;
            _btnPickFile.Text = StringTable.GetString154();
            _btnPickFile.UseVisualStyleBackColor = true;
            _btnPickFile.Click += new System.EventHandler(this.OnPickFile);
            _btnPasteImage.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            _btnPasteImage.Font = new System.Drawing.Font(StringTable.GetString075(), 11.25f);
            _btnPasteImage.Location = new System.Drawing.Point(154, 6);
            _btnPasteImage.Name = StringTable.GetString155();
            _btnPasteImage.Size = new System.Drawing.Size(170, 34);
            _btnPasteImage.TabIndex = 1;
            _btnPasteImage.Text = StringTable.GetString156();
            _btnPasteImage.UseVisualStyleBackColor = true;
            _btnPasteImage.Click += new System.EventHandler(this.OnPasteImage);
            _btnRemoveFile.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            _btnRemoveFile.Enabled = false;
            _btnRemoveFile.Font = new System.Drawing.Font(StringTable.GetString075(), 11.25f);
            _btnRemoveFile.Location = new System.Drawing.Point(332, 6);
            _btnRemoveFile.Name = StringTable.GetString157();
            _btnRemoveFile.Size = new System.Drawing.Size(110, 34);
            _btnRemoveFile.TabIndex = 2;
            _btnRemoveFile.Text = StringTable.GetString158();
            _btnRemoveFile.UseVisualStyleBackColor = true;
            _btnRemoveFile.Click += new System.EventHandler(this.OnRemoveFile);
            _lblStudio.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _lblStudio.ForeColor = System.Drawing.SystemColors.GrayText;
            _lblStudio.Location = new System.Drawing.Point(288, 70);
            _lblStudio.Name = StringTable.GetString159();
            _lblStudio.Size = new System.Drawing.Size(396, 20);
            _lblStudio.TabIndex = 4;
            _lblStudio.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(700, 508);
            this.Controls.Add(_txtDescription);
            this.Controls.Add(_lblFile);
            this.Controls.Add(_picContext);
            this.Controls.Add(_lblPrompt);
            this.Controls.Add(_bottomPanel);
            this.Controls.Add(_menu);
            this.Font = new System.Drawing.Font(StringTable.GetString075(), 9.75f);
            this.MainMenuStrip = _menu;
            this.MinimumSize = new System.Drawing.Size(716, 520);
            this.Name = StringTable.GetString160();
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = StringTable.GetString161();
            this.Load += new System.EventHandler(this.OnFormLoaded);
            _menu.ResumeLayout(false);
            _menu.PerformLayout();
            _bottomPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(_picContext)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_picLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

/*
 * Edits the studio settings on a copy of the given configuration and saves them through
 * ConfigStorage. On save, the five trimmed fields are checked in order: an empty one stops with a
 * warning, while a tax code, phone or email that fails InputValidator needs the user's
 * confirmation to go on. Config is replaced and DialogResult set to OK only after the save
 * succeeds. In first-run mode the heading and cancel text change, and cancelling asks for
 * confirmation first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using App.Tickets;
using StringResources;
using SelvoLia.Models;

namespace SelvoLia.Forms
{
    public partial class ConfigForm : Form
    {
        #region ---------------------------------------------------------- CAMPI PRIVATI

        /// <summary>
        /// Switches the heading, the cancel button text and the cancel confirmation used by the
        /// Load and Annulla handlers.
        /// </summary>
        private readonly bool _primoAvvio;

        #endregion

        #region ---------------------------------------------------------- PROPRIETÀ PUBBLICHE

        /// <summary>
        /// Holds a clone of the configuration passed in, or a new one when null, so the caller's
        /// object is untouched if the dialog is cancelled; after a successful save it holds the
        /// object that was written.
        /// </summary>
        public StudioConfig Config { get; private set; }

        #endregion

        #region ---------------------------------------------------------- COSTRUTTORE

        public ConfigForm(StudioConfig config, bool primoAvvio)
        {
            InitializeComponent();
            IconHelper.ApplyAppIcon(this);

            _primoAvvio = primoAvvio;
            Config      = config != null ? config.Clone() : new StudioConfig();
        }

        #endregion

        #region ---------------------------------------------------------- PROCEDURE EVENTI

        private void onForm_Load(object sender, EventArgs e)
        {
            txtStudio.Text   = Config.Studio;
            txtPartitaIva.Text = Config.PartitaIva;
            txtTelefono.Text = Config.Telefono;
            txtReferente.Text = Config.Referente;
            txtEmail.Text    = Config.Email;

            if (_primoAvvio)
            {
                lblIntestazione.Text = StringTable.GetString035();
                btnAnnulla.Text       = StringTable.GetString036();
            }

            // Shows where the settings are stored, using the directory reported by ConfigStorage.
            lblPercorso.Text = StringTable.GetString037() + ConfigStorage.GetConfigDirectory();

            txtStudio.Focus();
        }

        private void onBtnSalva_Click(object sender, EventArgs e)
        {
            string studio   = txtStudio.Text.Trim();
            string iva      = txtPartitaIva.Text.Trim();
            string telefono = txtTelefono.Text.Trim();
            string referente = txtReferente.Text.Trim();
            string email    = txtEmail.Text.Trim();

            // Checks run in field order and stop at the first empty field, which gets the focus.
            if (!ConvalidaObbligatorio(studio,   StringTable.GetString038(), txtStudio))   return;
            if (!ConvalidaObbligatorio(iva,      StringTable.GetString039(), txtPartitaIva)) return;
            if (!ConvalidaObbligatorio(telefono, StringTable.GetString040(), txtTelefono)) return;
            if (!ConvalidaObbligatorio(referente, StringTable.GetString041(), txtReferente)) return;
            if (!ConvalidaObbligatorio(email,    StringTable.GetString042(), txtEmail))    return;

            // Format checks are soft: an invalid value is kept when the user answers Yes, and
            // saving stops only on No.
            if (!InputValidator.IsValidTaxCode(iva) && !Conferma(StringTable.GetString043(), txtPartitaIva))
                return;

            if (!InputValidator.IsValidPhone(telefono) && !Conferma(StringTable.GetString044(), txtTelefono))
                return;

            if (!InputValidator.IsValidEmail(email) && !Conferma(StringTable.GetString045(), txtEmail))
                return;

            // The saved object is built from the five fields alone, with ConfigVersion fixed at 1,
            // not from the clone held in Config.
            StudioConfig nuova = new StudioConfig
            {
                ConfigVersion = 1,
                Studio     = studio,
                PartitaIva = iva,
                Telefono   = telefono,
                Referente  = referente,
                Email      = email
            };

            try
            {
                ConfigStorage.Save(nuova);
            }
            catch (Exception ex)
            {
                // On failure, the file path and exception message are shown and the form stays
                // open with Config unchanged.
                MessageBox.Show(this,
                    StringTable.GetString046() + ConfigStorage.GetConfigFilePath() + StringTable.GetString047() + ex.Message,
                    StringTable.GetString001(),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                return;
            }

            Config       = nuova;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void onBtnAnnulla_Click(object sender, EventArgs e)
        {
            // In first-run mode, cancelling needs a Yes, with No as the default button; any other
            // answer resets DialogResult to None, which keeps the modal form open.
            if (_primoAvvio)
            {
                DialogResult scelta = MessageBox.Show(this,
                    StringTable.GetString048(),
                    StringTable.GetString001(),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2);

                if (scelta != DialogResult.Yes)
                {
                    DialogResult = DialogResult.None;
                    return;
                }
            }

            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion

        #region ---------------------------------------------------------- UTILITY

        /// <summary>
        /// Verifica che un campo obbligatorio non sia vuoto; in caso contrario segnala l'errore e riporta il focus.
        /// </summary>
        private bool ConvalidaObbligatorio(string valore, string nomeCampo, TextBox campo)
        {
            // A whitespace-only value counts as empty.
            if (!string.IsNullOrWhiteSpace(valore)) return true;

            MessageBox.Show(this,
                StringTable.GetString049() + nomeCampo + StringTable.GetString050(),
                StringTable.GetString001(),
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            campo.Focus();
            campo.SelectAll();
            return false;
        }

        /// <summary>
        /// Chiede conferma su un valore dubbio; riporta il focus se l'utente sceglie "No".
        /// </summary>
        private bool Conferma(string messaggio, TextBox campo)
        {
            // No is the default button, so pressing Enter rejects the doubtful value and returns
            // the focus to its field.
            if (MessageBox.Show(this,
                    messaggio + StringTable.GetString051(),
                    StringTable.GetString001(),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                return true;
            }

            campo.Focus();
            campo.SelectAll();
            return false;
        }

        #endregion
    }
}

namespace SelvoLia.Forms
{
    partial class ConfigForm
    {
        /// <summary>Variabile di progettazione richiesta dal designer.</summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases the designer container, then lets the base form dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the fields in a fixed-size dialog where Enter triggers Salva and Esc triggers
        /// Annulla; MaxLength caps the text boxes at 150, 20, 30, 100 and 254 characters.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblIntestazione = new System.Windows.Forms.Label();
            this.lblStudio = new System.Windows.Forms.Label();
            this.txtStudio = new System.Windows.Forms.TextBox();
            this.lblPartitaIva = new System.Windows.Forms.Label();
            this.txtPartitaIva = new System.Windows.Forms.TextBox();
            this.lblTelefono = new System.Windows.Forms.Label();
            this.txtTelefono = new System.Windows.Forms.TextBox();
            this.lblReferente = new System.Windows.Forms.Label();
            this.txtReferente = new System.Windows.Forms.TextBox();
            this.lblEmail = new System.Windows.Forms.Label();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.lblPercorso = new System.Windows.Forms.Label();
            this.btnSalva = new System.Windows.Forms.Button();
            this.btnAnnulla = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblIntestazione
            // 
            this.lblIntestazione.Location = new System.Drawing.Point(12, 12);
            this.lblIntestazione.Name = "lblIntestazione";
            this.lblIntestazione.Size = new System.Drawing.Size(478, 32);
            this.lblIntestazione.TabIndex = 0;
            this.lblIntestazione.Text = "Inserisci i dati del tuo studio:";
            // 
            // lblStudio
            // 
            this.lblStudio.Location = new System.Drawing.Point(12, 53);
            this.lblStudio.Name = "lblStudio";
            this.lblStudio.Size = new System.Drawing.Size(132, 20);
            this.lblStudio.TabIndex = 1;
            this.lblStudio.Text = "Nome studio:";
            this.lblStudio.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtStudio
            // 
            this.txtStudio.Location = new System.Drawing.Point(150, 50);
            this.txtStudio.MaxLength = 150;
            this.txtStudio.Name = "txtStudio";
            this.txtStudio.Size = new System.Drawing.Size(340, 22);
            this.txtStudio.TabIndex = 2;
            // 
            // lblPartitaIva
            // 
            this.lblPartitaIva.Location = new System.Drawing.Point(12, 85);
            this.lblPartitaIva.Name = "lblPartitaIva";
            this.lblPartitaIva.Size = new System.Drawing.Size(132, 20);
            this.lblPartitaIva.TabIndex = 3;
            this.lblPartitaIva.Text = "Partita IVA:";
            this.lblPartitaIva.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtPartitaIva
            // 
            this.txtPartitaIva.Location = new System.Drawing.Point(150, 82);
            this.txtPartitaIva.MaxLength = 20;
            this.txtPartitaIva.Name = "txtPartitaIva";
            this.txtPartitaIva.Size = new System.Drawing.Size(340, 22);
            this.txtPartitaIva.TabIndex = 4;
            // 
            // lblTelefono
            // 
            this.lblTelefono.Location = new System.Drawing.Point(12, 117);
            this.lblTelefono.Name = "lblTelefono";
            this.lblTelefono.Size = new System.Drawing.Size(132, 20);
            this.lblTelefono.TabIndex = 5;
            this.lblTelefono.Text = "Telefono:";
            this.lblTelefono.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtTelefono
            // 
            this.txtTelefono.Location = new System.Drawing.Point(150, 114);
            this.txtTelefono.MaxLength = 30;
            this.txtTelefono.Name = "txtTelefono";
            this.txtTelefono.Size = new System.Drawing.Size(340, 22);
            this.txtTelefono.TabIndex = 6;
            // 
            // lblReferente
            // 
            this.lblReferente.Location = new System.Drawing.Point(12, 149);
            this.lblReferente.Name = "lblReferente";
            this.lblReferente.Size = new System.Drawing.Size(132, 20);
            this.lblReferente.TabIndex = 7;
            this.lblReferente.Text = "Referente:";
            this.lblReferente.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtReferente
            // 
            this.txtReferente.Location = new System.Drawing.Point(150, 146);
            this.txtReferente.MaxLength = 100;
            this.txtReferente.Name = "txtReferente";
            this.txtReferente.Size = new System.Drawing.Size(340, 22);
            this.txtReferente.TabIndex = 8;
            // 
            // lblEmail
            // 
            this.lblEmail.Location = new System.Drawing.Point(12, 181);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Size = new System.Drawing.Size(132, 20);
            this.lblEmail.TabIndex = 9;
            this.lblEmail.Text = "Email:";
            this.lblEmail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtEmail
            // 
            this.txtEmail.Location = new System.Drawing.Point(150, 178);
            this.txtEmail.MaxLength = 254;
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(340, 22);
            this.txtEmail.TabIndex = 10;
            // 
            // lblPercorso
            // 
            this.lblPercorso.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblPercorso.Location = new System.Drawing.Point(12, 213);
            this.lblPercorso.Name = "lblPercorso";
            this.lblPercorso.Size = new System.Drawing.Size(478, 18);
            this.lblPercorso.TabIndex = 11;
            this.lblPercorso.Text = "Percorso:";
            // 
            // btnSalva
            // 
            this.btnSalva.Location = new System.Drawing.Point(278, 240);
            this.btnSalva.Name = "btnSalva";
            this.btnSalva.Size = new System.Drawing.Size(100, 32);
            this.btnSalva.TabIndex = 12;
            this.btnSalva.Text = "Salva";
            this.btnSalva.UseVisualStyleBackColor = true;
            this.btnSalva.Click += new System.EventHandler(this.onBtnSalva_Click);
            // 
            // btnAnnulla
            // 
            this.btnAnnulla.Location = new System.Drawing.Point(390, 240);
            this.btnAnnulla.Name = "btnAnnulla";
            this.btnAnnulla.Size = new System.Drawing.Size(100, 32);
            this.btnAnnulla.TabIndex = 13;
            this.btnAnnulla.Text = "Annulla";
            this.btnAnnulla.UseVisualStyleBackColor = true;
            this.btnAnnulla.Click += new System.EventHandler(this.onBtnAnnulla_Click);
            // 
            // ConfigForm
            // 
            this.AcceptButton = this.btnSalva;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnAnnulla;
            this.ClientSize = new System.Drawing.Size(502, 285);
            this.Controls.Add(this.lblIntestazione);
            this.Controls.Add(this.lblStudio);
            this.Controls.Add(this.txtStudio);
            this.Controls.Add(this.lblPartitaIva);
            this.Controls.Add(this.txtPartitaIva);
            this.Controls.Add(this.lblTelefono);
            this.Controls.Add(this.txtTelefono);
            this.Controls.Add(this.lblReferente);
            this.Controls.Add(this.txtReferente);
            this.Controls.Add(this.lblEmail);
            this.Controls.Add(this.txtEmail);
            this.Controls.Add(this.lblPercorso);
            this.Controls.Add(this.btnSalva);
            this.Controls.Add(this.btnAnnulla);
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TM Web Ticket Creator - Configurazione";
            this.Load += new System.EventHandler(this.onForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Controls created by InitializeComponent and read by the Load and Salva handlers.
        /// </summary>
        private System.Windows.Forms.Label lblIntestazione;
        private System.Windows.Forms.Label lblStudio;
        private System.Windows.Forms.TextBox txtStudio;
        private System.Windows.Forms.Label lblPartitaIva;
        private System.Windows.Forms.TextBox txtPartitaIva;
        private System.Windows.Forms.Label lblTelefono;
        private System.Windows.Forms.TextBox txtTelefono;
        private System.Windows.Forms.Label lblReferente;
        private System.Windows.Forms.TextBox txtReferente;
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.TextBox txtEmail;
        private System.Windows.Forms.Label lblPercorso;
        private System.Windows.Forms.Button btnSalva;
        private System.Windows.Forms.Button btnAnnulla;
    }
}

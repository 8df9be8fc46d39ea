/*
 * Builds and shows a modal dialog for a ticket outcome. The constructor picks the size, title and
 * content from whether the result reports success, then fills a two-column table inside a
 * scrolling panel with one read-only rich text row per message, each optionally preceded by a
 * bullet label. Every added row is recorded in a list, so row heights can be recomputed from the
 * measured wrapped text whenever the body panel resizes and once more after the form is shown. The
 * static ShowAssistance method is the only way in, and it disposes the form and its two shared
 * fonts after the dialog closes.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using StringResources;

namespace App.Tickets
{
    /// <summary>
    /// Finestra informativa mostrata come dialogo modale.
    /// </summary>
    internal sealed class ResultPresenter : Form
    {
        #region ---------------------------------------------------------- COSTANTI

        /// <summary>
        /// Pixel width of the bullet column; AggiornaAltezzeRighe subtracts it from the available
        /// width when measuring rows that have a bullet.
        /// </summary>
        private const int    BULLET_TAB = 28;

        #endregion

        #region ---------------------------------------------------------- COMPONENTI UI

        private readonly Panel _pnlBody;
        private readonly TableLayoutPanel _tlpLines;
        /// <summary>
        /// One entry per row added by Aggiungi, in row order; AggiornaAltezzeRighe walks this list
        /// to resize each row.
        /// </summary>
        private readonly System.Collections.Generic.List<RowEntry> _righe;
        /// <summary>
        /// Both fonts are created by the constructor, shared by every row, bullet and link, and
        /// released in Dispose.
        /// </summary>
        private readonly Font _fonteBody;
        private readonly Font _fonteBold;
        /// <summary>
        /// Set while AggiornaAltezzeRighe runs, so that size changes it causes itself do not
        /// re-enter it.
        /// </summary>
        private bool _ridimensionamentoInCorso;

        #endregion

        #region ---------------------------------------------------------- COSTRUTTORE

        private ResultPresenter(TicketResult contenuto)
        {
            if (contenuto == null) throw new ArgumentNullException("contenuto");

            AutoScaleMode   = AutoScaleMode.Font;
            // The failure layout starts larger because it adds seven rows, against three on
            // success.
            ClientSize      = contenuto.GetIsSuccess() ? new Size(680, 250) : new Size(720, 340);
            MinimumSize     = contenuto.GetIsSuccess() ? new Size(560, 230) : new Size(600, 300);
            StartPosition   = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.Sizable;
            MaximizeBox     = false;
            MinimizeBox     = false;
            ShowInTaskbar   = false;

            Padding = new Padding(12);
            Font    = SystemFonts.MessageBoxFont;

            // The body font keeps the message-box font family but is fixed at 11 points; the bold
            // font is derived from it, so both share family and size.
            _fonteBody = new Font(Font.FontFamily, 11F, FontStyle.Regular, GraphicsUnit.Point);
            _fonteBold = new Font(_fonteBody, FontStyle.Bold);
            _righe     = new System.Collections.Generic.List<RowEntry>();

            Text = contenuto.GetIsSuccess() ? StringTable.GetString080() : StringTable.GetString079();

            _tlpLines = new TableLayoutPanel
            {
                AutoSize                 = true,
                AutoSizeMode             = AutoSizeMode.GrowAndShrink,
                BackColor                = Color.White,
                ColumnCount              = 2,
                Dock                     = DockStyle.Top,
                Margin                   = Padding.Empty,
                Padding                  = Padding.Empty,
                RowCount                 = 0
            };
            // Column 0 holds the bullet at a fixed width, and column 1 takes all the remaining
            // width for the text; rows are added one at a time by Aggiungi.
            _tlpLines.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, BULLET_TAB));
            _tlpLines.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));

            _pnlBody = new Panel
            {
                AutoScroll  = true,
                BackColor   = Color.White,
                BorderStyle = BorderStyle.FixedSingle,
                Dock        = DockStyle.Fill,
                Padding     = new Padding(10)
            };
            _pnlBody.Controls.Add(_tlpLines);
            // Any change in the body size recomputes the row heights, because wrapping depends on
            // width.
            _pnlBody.SizeChanged += onPnlBody_SizeChanged;

            Button btnOk = new Button
            {
                AutoSize   = false,
                DialogResult = DialogResult.OK,
                Size       = new Size(100, 30),
                Text       = StringTable.GetString081(),
                Margin     = new Padding(0, 7, 0, 0)
            };

            Panel pnlFooter = new Panel
            {
                Dock   = DockStyle.Bottom,
                Height = 44
            };

            btnOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // The footer's width is not final when the button is placed, so the Resize handler
            // keeps the button flush with the right edge whatever width the footer ends up with.
            btnOk.Location = new Point(pnlFooter.ClientSize.Width - btnOk.Width, 7);
            pnlFooter.Resize += delegate { btnOk.Left = pnlFooter.ClientSize.Width - btnOk.Width; };
            pnlFooter.Controls.Add(btnOk);

            if (contenuto.GetIsSuccess())
            {
                // The web link appears only on success.
                pnlFooter.Controls.Add(CreaLinkWeb());
            }

            // The Fill panel is added before the Bottom footer, so the footer docks first and the
            // body fills only the space above it.
            Controls.Add(_pnlBody);
            Controls.Add(pnlFooter);

            // Enter and Esc both close the dialog with OK.
            AcceptButton = btnOk;
            CancelButton = btnOk;

            IconHelper.ApplyAppIcon(this);
            // Rows are added before layout, and their heights are then computed once from the
            // laid-out panel width.
            Imposta(contenuto);

            PerformLayout();
            AggiornaAltezzeRighe();
        }

        #endregion

        #region ---------------------------------------------------------- DISPOSE / PROPRIETÀ

        protected override void Dispose(bool disposing)
        {
            // base.Dispose releases the child controls first, so the fonts they use are freed only
            // after those controls are gone.
            base.Dispose(disposing);

            if (!disposing) return;

            _fonteBold.Dispose();
            _fonteBody.Dispose();
        }

        #endregion

        #region ---------------------------------------------------------- FUNZIONI PUBBLICHE

        /// <summary>Mostra la finestra informativa come dialogo modale.</summary>
        public static void ShowAssistance(IWin32Window owner, TicketResult contenuto)
        {
            // The constructor is private, so this is the only way to create the dialog; the using
            // block disposes it, because a form shown with ShowDialog is hidden, not disposed, on
            // close.
            using (ResultPresenter form = new ResultPresenter(contenuto))
            {
                form.ShowDialog(owner);
            }
        }

        #endregion

        #region ---------------------------------------------------------- PROCEDURE EVENTI

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Recomputes the heights once the form is on screen, since its client size can change
            // after construction, for example through font scaling.
            AggiornaAltezzeRighe();
        }

        private LinkLabel CreaLinkWeb()
        {
            LinkLabel lnk = new LinkLabel();
            lnk.AutoSize     = true;
            lnk.Font         = _fonteBold;
            lnk.LinkBehavior = LinkBehavior.AlwaysUnderline;
            // Sits at the left of the footer, opposite the OK button.
            lnk.Location     = new Point(4, 12);
            lnk.Text         = StringTable.GetString082();
            lnk.LinkClicked += onLnkWeb_Click;

            return lnk;
        }

        private void onLnkWeb_Click(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Any failure to start the target shows a warning instead of propagating out of
                // the click handler.
                Process.Start(StringTable.GetString083());
            }
            catch (Exception)
            {
                MessageBox.Show(this,
                    StringTable.GetString084(),
                    StringTable.GetString001(),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }
        }

        private void onPnlBody_SizeChanged(object sender, EventArgs e)
        {
            AggiornaAltezzeRighe();
        }

        #endregion

        #region ---------------------------------------------------------- UTILITY PRIVATE

        private void Imposta(TicketResult contenuto)
        {
            if (contenuto.GetIsSuccess())
            {
                ImpostaDisponibile(contenuto);
            }
            else
            {
                ImpostaNonDisponibile(contenuto);
            }
        }

        /// <summary>
        /// The title row has no bullet and spans both columns. The ticket id is appended, trimmed,
        /// only when it is not blank, and the two following rows share the same bullet.
        /// </summary>
        private void ImpostaDisponibile(TicketResult contenuto)
        {
            string nome   = StringTable.GetString022();

            if (!string.IsNullOrWhiteSpace(contenuto.GetTicketId()))
            {
                nome += StringTable.GetString023() + contenuto.GetTicketId().Trim();
            }

            nome += StringTable.GetString026();

            Aggiungi(string.Empty, nome, Color.Black, null, 14);
            Aggiungi(StringTable.GetString085(), StringTable.GetString086(), Color.Black, StringTable.GetString087(), 12);
            Aggiungi(StringTable.GetString088(), StringTable.GetString089(), Color.Black, StringTable.GetString087(), 0);
        }

        private void ImpostaNonDisponibile(TicketResult contenuto)
        {
            string intestazione = StringTable.GetString090();

            // The status code is added to the heading only when the result carries one.
            if (contenuto.GetStatusCode().HasValue)
            {
                intestazione += StringTable.GetString091() + contenuto.GetStatusCode().Value.ToString() + StringTable.GetString092();
            }

            // The heading is passed as intestazione with empty text, so the whole first row is
            // bold; every row uses the dark red.
            Aggiungi(intestazione, string.Empty, RossoGrave, null, 14);
            Aggiungi(string.Empty, StringTable.GetString093(), RossoGrave, null, 12);
            Aggiungi(string.Empty, StringTable.GetString094(), RossoGrave, StringTable.GetString095(), 6);
            Aggiungi(string.Empty, StringTable.GetString096(), RossoGrave, StringTable.GetString097(), 6);
            Aggiungi(string.Empty, StringTable.GetString098(), RossoGrave, StringTable.GetString099(), 6);
            Aggiungi(string.Empty, StringTable.GetString100(), RossoGrave, StringTable.GetString101(), 14);
            Aggiungi(string.Empty, StringTable.GetString102(), RossoGrave, null, 0);
        }

        /// <summary>
        /// The new row's index is the current RowCount, so rows appear in call order. Its starting
        /// height is one body line plus the bottom spacing plus 4, e.g. a font height of 19 with
        /// spacing 12 gives 35; AggiornaAltezzeRighe later replaces it with the measured height.
        /// </summary>
        private void Aggiungi(string intestazione, string testo, Color colore, string bullet, int spaziaturaInferiore)
        {
            int indice = _tlpLines.RowCount;
            _tlpLines.RowCount++;
            _tlpLines.RowStyles.Add(new RowStyle(SizeType.Absolute, _fonteBody.Height + spaziaturaInferiore + 4));

            if (bullet != null)
            {
                // A bullet equal to GetString087 is centred in its column; any other bullet text
                // is right-aligned against the text column.
                Label lblBullet = new Label
                {
                    AutoSize  = false,
                    Dock      = DockStyle.Fill,
                    Font      = _fonteBody,
                    ForeColor = colore,
                    Margin    = Padding.Empty,
                    Text      = bullet,
                    TextAlign = bullet == StringTable.GetString087() ? ContentAlignment.TopCenter : ContentAlignment.TopRight
                };

                _tlpLines.Controls.Add(lblBullet, 0, indice);
            }

            RichTextBox txtRiga = CreaRiga(intestazione, testo, colore, spaziaturaInferiore);
            // Without a bullet, the text starts in column 0 and spans both columns, so it gets the
            // full width.
            int colonna = bullet == null ? 0 : 1;
            _tlpLines.Controls.Add(txtRiga, colonna, indice);

            if (bullet == null)
            {
                _tlpLines.SetColumnSpan(txtRiga, 2);
            }

            // Padding stores the bottom spacing, so later height updates can add it back to the
            // measured text height.
            _righe.Add(new RowEntry { Content = txtRiga, RowIndex = indice, HasBullet = bullet != null, Padding = spaziaturaInferiore });
        }

        /// <summary>
        /// Read-only but focusable, with shortcuts enabled, so the text can be selected and copied;
        /// URL detection is off, so no part turns into a link.
        /// </summary>
        private RichTextBox CreaRiga(string intestazione, string testo, Color colore, int spaziaturaInferiore)
        {
            RichTextBox txt = new RichTextBox
            {
                BackColor        = Color.White,
                BorderStyle      = BorderStyle.None,
                DetectUrls       = false,
                Dock             = DockStyle.Fill,
                Font             = _fonteBody,
                ForeColor        = colore,
                HideSelection    = false,
                Margin           = new Padding(0, 0, 0, spaziaturaInferiore),
                ReadOnly         = true,
                ScrollBars       = RichTextBoxScrollBars.None,
                ShortcutsEnabled = true,
                TabStop          = true,
                Text             = intestazione + testo,
                WordWrap         = true
            };

            // Colour and font are applied to the whole text through the selection, then the first
            // intestazione.Length characters are switched to bold.
            txt.SelectAll();
            txt.SelectionColor = colore;
            txt.SelectionFont  = _fonteBody;

            if (!string.IsNullOrEmpty(intestazione))
            {
                txt.Select(0, intestazione.Length);
                txt.SelectionFont = _fonteBold;
            }

            // Collapsing the selection matters because HideSelection is false; otherwise the whole
            // text would stay highlighted.
            txt.Select(0, 0);

            return txt;
        }

        private void AggiornaAltezzeRighe()
        {
            // Skips when already running, or while the panel has no width yet during early layout.
            if (_ridimensionamentoInCorso || _pnlBody.ClientSize.Width <= 0) return;

            _ridimensionamentoInCorso = true;

            try
            {
                // With a client width of 658 and the panel's 10-pixel padding on each side, 658 -
                // 20 - 2 = 636; a bulleted row then measures at 636 - 28 = 608. The floor of 120
                // stops a tiny window from giving zero or negative widths.
                int larghezzaDisponibile = Math.Max(120, _pnlBody.ClientSize.Width - _pnlBody.Padding.Horizontal - 2);
                _tlpLines.Width = larghezzaDisponibile;

                foreach (RowEntry riga in _righe)
                {
                    int larghezzaTesto = riga.HasBullet ? larghezzaDisponibile - BULLET_TAB : larghezzaDisponibile;
                    int altezzaTesto   = MisuraAltezzaTesto(riga.Content, larghezzaTesto);
                    // Row height is the measured text plus that row's bottom spacing, which the
                    // text box's bottom margin leaves empty.
                    _tlpLines.RowStyles[riga.RowIndex].Height = altezzaTesto + riga.Padding;
                }

                _tlpLines.PerformLayout();
            }
            finally
            {
                _ridimensionamentoInCorso = false;
            }
        }

        /// <summary>
        /// Measures the whole text with the bold font, so the result does not depend on which part
        /// is bold. Height is unbounded, so only the width forces wrapping. The width used is 4
        /// less than the column but at least 80, e.g. 608 gives 604, and the result adds 4, never
        /// going below one body line plus 4.
        /// </summary>
        private int MisuraAltezzaTesto(RichTextBox controllo, int larghezza)
        {
            Size dimensioni = TextRenderer.MeasureText(controllo.Text,
                                                       _fonteBold,
                                                       new Size(Math.Max(80, larghezza - 4), Int32.MaxValue),
                                                       TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);

            return Math.Max(_fonteBody.Height + 4, dimensioni.Height + 4);
        }

        #endregion

        #region ---------------------------------------------------------- TIPI ANNIDATI E STATICI

        /// <summary>
        /// A dark red used for every row of the failure layout.
        /// </summary>
        private static readonly Color RossoGrave = Color.FromArgb(192, 0, 0);

        /// <summary>
        /// Links each text box to its row style index, records whether it shares the row with a
        /// bullet, and keeps the spacing added to its measured height.
        /// </summary>
        private sealed class RowEntry
        {
            public RichTextBox Content { get; set; }
            public int RowIndex { get; set; }
            public bool HasBullet { get; set; }
            public int Padding { get; set; }
        }

        #endregion
    }
}

/*
 * Lets the user write a description, optionally attach one image from a file or the clipboard, and
 * send it as a ticket. Both attachment paths turn the image into a byte array, a file name and a
 * format, and pass them to Attach. Attach validates them through ImageProcessor and stores the
 * result in _attachment, then RefreshFileControls redraws the preview and the file label. Sending
 * goes through OnSendClick, which asks for confirmation, and then SendTicketAsync, which locks the
 * controls while TicketSender runs. The form shares state across handlers through _config,
 * _attachment and the _sending flag.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using App.Tickets;
using StringResources;
using SelvoLia.Models;

namespace SelvoLia.Forms
{
    /// <summary>
    /// Ventana principal del cliente: redacción del mensaje y envío del ticket.
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Replaced only when the configuration dialog returns OK; read by the studio label and
        /// passed to TicketSender on every send.
        /// </summary>
        private StudioConfig _config;
        /// <summary>
        /// Re-entry guard for sending: set before the first await in SendTicketAsync and cleared in
        /// its finally block.
        /// </summary>
        private bool _sending;
        /// <summary>
        /// Null means nothing is attached; set only by Attach after validation succeeds and cleared
        /// by OnRemoveFile.
        /// </summary>
        private Attachment _attachment;

        private const string LogoResource = "SelvoLia.Resources.logo-cybero.png";

        // Controles del formulario
        private System.ComponentModel.IContainer components;
        private MenuStrip _menu;
        private ToolStripMenuItem _menuFile;
        private ToolStripMenuItem _menuConfig;
        private ToolStripSeparator _menuSeparator;
        private ToolStripMenuItem _menuExit;
        private ToolStripMenuItem _menuHelp;
        private ToolStripMenuItem _menuWebsite;
        private ToolStripMenuItem _menuAboutApp;
        private PictureBox _picContext;
        private PictureBox _picLogo;
        private Label _lblPrompt;
        private TextBox _txtDescription;
        private Panel _bottomPanel;
        private Button _btnSend;
        private Button _btnPickFile;
        private Button _btnPasteImage;
        private Button _btnRemoveFile;
        private Label _lblFile;
        private Label _lblStudio;

        /// <summary>
        /// Constructor: recibe la configuración disponible en el arranque.
        /// </summary>
        public MainForm(StudioConfig config)
        {
            // Must run first: the following lines use _txtDescription and _picLogo, which
            // InitializeComponent creates.
            InitializeComponent();
            IconHelper.ApplyAppIcon(this);
            _config = config;
            // Caps typed or pasted text at 5000 characters.
            _txtDescription.MaxLength = 5000;
            LoadLogo();
        }

        // ------------------------------------------------------------------
        // Carga del logotipo
        // ------------------------------------------------------------------
        private void LoadLogo()
        {
            try
            {
                var assembly = Assembly.GetExecutingAssembly();
                // GetManifestResourceStream returns null when no resource with that name is
                // embedded, which is handled just below.
                using (var stream = assembly.GetManifestResourceStream(StringTable.GetString103()))
                {
                    if (stream == null)
                    {
                        return;   // recurso no incrustado: se queda vacío, sin reventar
                    }
                    using (var original = Image.FromStream(stream))
                    {
                        // The Bitmap copy keeps the pixels valid after the stream and the decoded
                        // original are disposed at the end of these using blocks.
                        _picLogo.Image = new Bitmap(original);
                    }
                }
            }
            catch (Exception)
            {
                _picLogo.Image = null;   // nunca detenemos la aplicación por el logo
            }
        }

        // ------------------------------------------------------------------
        // Arranque y estado visual
        // ------------------------------------------------------------------
        private void OnFormLoaded(object sender, EventArgs e)
        {
            RefreshStudioLabel();
            _txtDescription.Focus();
        }

        private void RefreshStudioLabel()
        {
            // Builds the label from the current config; it is also called after a failed send
            // because SendTicketAsync overwrites this label with a status text and does not
            // restore it.
            _lblStudio.Text = StringTable.GetString104() + _config.Studio
                            + StringTable.GetString105() + _config.Referente;
        }

        // ------------------------------------------------------------------
        // Menú
        // ------------------------------------------------------------------
        private void OnMenuConfig(object sender, EventArgs e)
        {
            // The dialog edits a copy of the current config; cancelling leaves _config unchanged.
            using (var dlg = new ConfigForm(_config, false))
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    _config = dlg.Config;
                    RefreshStudioLabel();
                }
            }
        }

        private void OnMenuExit(object sender, EventArgs e)
        {
            Close();
        }

        private void OnMenuWebsite(object sender, EventArgs e)
        {
            // UseShellExecute lets the target open through its registered shell handler instead of
            // being started as an executable. As with the web link in the result dialog, a failure
            // to open it shows a warning instead of escaping the menu handler.
            try
            {
                Process.Start(new ProcessStartInfo(StringTable.GetString106())
                {
                    UseShellExecute = true
                });
            }
            catch (Exception)
            {
                MessageBox.Show(this, StringTable.GetString084(), StringTable.GetString001(),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void OnMenuAbout(object sender, EventArgs e)
        {
            // Shows the version string and the location of the config file.
            MessageBox.Show(this,
                StringTable.GetString107() + AppInfo.GetVersionString()
                + StringTable.GetString108() + ConfigStorage.GetConfigFilePath(),
                StringTable.GetString001(), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        // ------------------------------------------------------------------
        // Adjuntar imagen
        // ------------------------------------------------------------------

        /// <summary>
        /// Traduce la extensión del archivo al formato de imagen admitido; null si no se admite.
        /// </summary>
        private static string MapToSupportedImageFormat(string extension)
        {
            // A null extension becomes empty, and lowercasing makes ".PNG" and ".png" match the
            // same entry; an unknown extension returns null, which is passed on to Attach as the
            // format.
            string ext = (extension ?? string.Empty).ToLowerInvariant();
            if (ext == StringTable.GetString014() || ext == StringTable.GetString109())
            {
                return StringTable.GetString015();
            }
            if (ext == StringTable.GetString110()) return StringTable.GetString114();
            if (ext == StringTable.GetString111()) return StringTable.GetString115();
            if (ext == StringTable.GetString112()) return StringTable.GetString116();
            if (ext == StringTable.GetString113()) return StringTable.GetString007();
            return null;
        }

        private void OnPickFile(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = StringTable.GetString117();
                dialog.Title = StringTable.GetString118();
                // Cancelling the picker keeps any existing attachment.
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                byte[] data;
                try
                {
                    // A read failure shows the exception message and returns, so the previous
                    // attachment stays.
                    data = File.ReadAllBytes(dialog.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, StringTable.GetString119() + ex.Message,
                        StringTable.GetString001(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The format comes from the file extension, not from the file contents.
                Attach(data, Path.GetFileName(dialog.FileName), MapToSupportedImageFormat(
                    Path.GetExtension(dialog.FileName)));
            }
        }

        private void OnPasteImage(object sender, EventArgs e)
        {
            // Checked first so that an empty clipboard gets an informational message; a null from
            // GetImage is still handled below as an error.
            if (!Clipboard.ContainsImage())
            {
                MessageBox.Show(this, StringTable.GetString120(), StringTable.GetString001(),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            byte[] data;
            using (var image = Clipboard.GetImage())
            {
                if (image == null)
                {
                    MessageBox.Show(this, StringTable.GetString121(), StringTable.GetString001(),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                using (var memory = new MemoryStream())
                {
                    // La imagen pegada siempre se convierte a PNG: captura limpia de cara al ticket.
                    image.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                    // ToArray copies the bytes out before the stream is disposed.
                    data = memory.ToArray();
                }
            }

            // The name ends with the same extension string that MapToSupportedImageFormat maps to
            // GetString114, which keeps the name and the format passed below consistent.
            var name = StringTable.GetString122() + DateTime.Now.ToString(StringTable.GetString123())
                           + StringTable.GetString110();
            Attach(data, name, StringTable.GetString114());
        }

        /// <summary>
        /// Valida y registra un adjunto; si no es válido lo rechaza sin tocar el estado anterior.
        /// </summary>
        private bool Attach(byte[] data, string fileName, string format)
        {
            Attachment result;
            string error;
            // On failure the error text from ImageProcessor is shown and _attachment is not
            // touched.
            if (!ImageProcessor.TryPrepareAttachment(data, fileName, format, out result, out error))
            {
                MessageBox.Show(this, error, StringTable.GetString001(),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            _attachment = result;
            RefreshFileControls();
            return true;
        }

        private void OnRemoveFile(object sender, EventArgs e)
        {
            _attachment = null;
            RefreshFileControls();
        }

        // ------------------------------------------------------------------
        // Enviar ticket
        // ------------------------------------------------------------------
        private async void OnSendClick(object sender, EventArgs e)
        {
            // Ignores a click that arrives while a send is still pending.
            if (_sending)
            {
                return;
            }

            // Trimming makes a whitespace-only description count as empty, which selects the
            // alternative confirmation text.
            string summary = _txtDescription.Text.Trim();
            // Mensaje vacío permitido (p. ej. enviar solo la captura de pantalla):
            // en ese caso la confirmación usa otro texto.
            string promptMessage = string.IsNullOrEmpty(summary)
                ? StringTable.GetString175()
                : StringTable.GetString174();
            // Button2 is the default, so pressing Enter answers No; any answer other than Yes
            // cancels the send.
            if (MessageBox.Show(this, promptMessage, StringTable.GetString001(), MessageBoxButtons.YesNo,
                MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            // The continuation after this await resumes on the UI thread, so the control access
            // below is on the thread that owns the controls.
            TicketResult result = await SendTicketAsync(summary);

            ResultPresenter.ShowAssistance(this, result);
            // On success the window closes; on failure the text and attachment stay for another
            // attempt, and the studio label is restored.
            if (result.GetIsSuccess())
            {
                Close();
            }
            else
            {
                RefreshStudioLabel();
            }
        }

        /// <summary>
        /// Envía el ticket bloqueando la entrada, el menú Archivo y los botones, con cursor de
        /// espera; al terminar lo libera todo (quitar adjunto solo si hay uno).
        /// </summary>
        private async Task<TicketResult> SendTicketAsync(string summary)
        {
            // The flag and the disabled controls are set before awaiting, so no second send or
            // attachment change can start mid-send.
            _sending = true;
            _btnSend.Enabled = false;
            _txtDescription.ReadOnly = true;
            _menuFile.Enabled = false;
            _btnPickFile.Enabled = false;
            _btnPasteImage.Enabled = false;
            _btnRemoveFile.Enabled = false;
            // Status text shown during the send; nothing here restores the studio text afterwards.
            _lblStudio.Text = StringTable.GetString173();
            UseWaitCursor = true;
            try
            {
                // The finally block runs whether TicketSender returns or throws, so the controls
                // are always unlocked.
                return await TicketSender.SendTicketAsync(_config, summary, _attachment);
            }
            finally
            {
                UseWaitCursor = false;
                _menuFile.Enabled = true;
                _txtDescription.ReadOnly = false;
                _btnSend.Enabled = true;
                _btnPickFile.Enabled = true;
                _btnPasteImage.Enabled = true;
                // Same rule as RefreshFileControls: the remove button is usable only when an
                // attachment exists.
                _btnRemoveFile.Enabled = _attachment != null;
                _sending = false;
            }
        }

        /// <summary>
        /// Actualiza la vista previa, la descripción del adjunto y el botón para quitarlo.
        /// </summary>
        private void RefreshFileControls()
        {
            // The preview is refreshed first because the label logic below reads _picContext.Image
            // to detect a failed preview.
            RefreshPreview(_attachment);

            if (_attachment == null)
            {
                _lblFile.Text = StringTable.GetString124();
                _btnRemoveFile.Enabled = false;
                return;
            }

            // The division by 1024.0 keeps this as floating-point division, so
            // sizes below 1 KB don't collapse to zero. For example, 153600 bytes gives 150.0 and
            // 512 bytes gives 0.5.
            double originalKb = _attachment.GetContent().Length / 1024.0;
            // The label holds the file name and the content size in KB, formatted with the format
            // string from GetString126.
            string fileLabel = _attachment.GetFileName() + StringTable.GetString125() + originalKb.ToString(StringTable.GetString126()) + StringTable.GetString127();
            // When GetIsAttached is true, GetSize is also shown next to the raw content length, so
            // both values appear when they differ.
            if (_attachment.GetIsAttached())
            {
                double finalKb = _attachment.GetSize() / 1024.0;
                fileLabel += StringTable.GetString128() + finalKb.ToString(StringTable.GetString126()) + StringTable.GetString129();
            }
            // A null image here means RefreshPreview did not decode the content or skipped it
            // because of its MIME type, so a note is appended.
            if (_picContext.Image == null)
            {
                fileLabel += StringTable.GetString130();
            }
            _lblFile.Text = fileLabel;
            _btnRemoveFile.Enabled = true;
        }

        /// <summary>
        /// Sustituye la captura mostrada liberando el Image anterior.
        /// </summary>
        private void RefreshPreview(Attachment file)
        {
            // The old image is detached from the PictureBox before it is disposed, so the control
            // never holds a disposed image.
            Image old = _picContext.Image;
            _picContext.Image = null;
            if (old != null)
            {
                old.Dispose();
            }

            // Only MIME types starting with the GetString008 prefix get a preview; anything else
            // leaves the box empty.
            if (file == null || !file.GetMimeType().StartsWith(StringTable.GetString008(), StringComparison.Ordinal))
            {
                return;
            }

            try
            {
                // Decoding from a MemoryStream and copying into a new Bitmap lets both the stream
                // and the original be disposed right away.
                using (var memory = new MemoryStream(file.GetContent()))
                using (var original = Image.FromStream(memory))
                {
                    _picContext.Image = new Bitmap(original);   // copia: disposición limpia
                }
            }
            catch (Exception)
            {
                _picContext.Image = null;   // imagen rota o de formato no soportado: sin vista previa
            }
        }
    }
}

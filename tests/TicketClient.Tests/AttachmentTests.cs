/*
 * Drives MainForm's private attach and remove handlers through TestForms reflection and checks the
 * file label, the preview and the remove button after each step.
 * ImageProcessor.TryPrepareAttachment is also called directly, once for each kind of input it
 * refuses. MakePng supplies real PNG bytes for the attach test.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using App.Tickets;
using SelvoLia.Forms;
using SelvoLia.Models;
using StringResources;
using Xunit;

namespace TicketClient.Tests
{
    /// <summary>Attaching an image in the main window, and what ImageProcessor refuses.</summary>
    public class AttachmentTests
    {
        /// <summary>
        /// Renders a 40 by 30 bitmap filled with one colour and returns it encoded as PNG. The
        /// bytes are taken with ToArray after Save, before both objects are disposed.
        /// </summary>
        static byte[] MakePng()
        {
            using (var image = new Bitmap(40, 30))
            using (var memory = new MemoryStream())
            {
                using (var graphics = Graphics.FromImage(image)) graphics.Clear(Color.SteelBlue);
                image.Save(memory, ImageFormat.Png);
                return memory.ToArray();
            }
        }

        [Fact]
        public void PickedImageShowsPreviewAndBothSizesAndRemoveClearsThem()
        {
            byte[] png = MakePng();
            using (var form = new MainForm(new StudioConfig()))
            {
                // An upper-case extension is passed in. The format it maps to goes straight into
                // Attach, and the next assert requires Attach to return true.
                string format = (string)TestForms.Call(form, "MapToSupportedImageFormat", ".PNG");
                Assert.True((bool)TestForms.Call(form, "Attach", png, "shot.png", format));

                // The label must show the file name, the raw size and the base64 size, each in KB
                // with one decimal. For example, 3000 bytes gives 2.9, and their 4000 base64
                // characters give 3.9.
                string expected = "shot.png" + StringTable.GetString125() + (png.Length / 1024.0).ToString("0.0") + StringTable.GetString127()
                    + StringTable.GetString128() + (Convert.ToBase64String(png).Length / 1024.0).ToString("0.0") + StringTable.GetString129();
                Assert.Equal(expected, TestForms.Field<Label>(form, "_lblFile").Text);
                Assert.NotNull(TestForms.Field<PictureBox>(form, "_picContext").Image);
                Assert.True(TestForms.Field<Button>(form, "_btnRemoveFile").Enabled);

                // Remove is invoked as its click handler with a null sender. It must restore the
                // label's empty text, clear the preview and disable the button.
                TestForms.Call(form, "OnRemoveFile", null, EventArgs.Empty);
                Assert.Equal(StringTable.GetString124(), TestForms.Field<Label>(form, "_lblFile").Text);
                Assert.Null(TestForms.Field<PictureBox>(form, "_picContext").Image);
                Assert.False(TestForms.Field<Button>(form, "_btnRemoveFile").Enabled);
            }
        }

        [Fact]
        public void UnlistedFormatEmptyAndOversizedDataAreRefused()
        {
            Attachment attachment;
            string error;
            // The format is null, so this is refused before any size check, even though ten bytes
            // would pass those checks. No attachment is built.
            Assert.False(ImageProcessor.TryPrepareAttachment(new byte[10], "notes.txt", null, out attachment, out error));
            Assert.NotNull(error);
            Assert.Null(attachment);
            // Empty data with a valid format is refused.
            Assert.False(ImageProcessor.TryPrepareAttachment(new byte[0], "empty.png", "image/png", out attachment, out error));
            Assert.NotNull(error);
            // One byte over the 10 MB limit is refused.
            Assert.False(ImageProcessor.TryPrepareAttachment(new byte[10 * 1024 * 1024 + 1], "huge.png", "image/png", out attachment, out error));
            Assert.NotNull(error);
        }
    }
}

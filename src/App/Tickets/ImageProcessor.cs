using StringResources;

namespace App.Tickets
{
    // =========================================================================
    //  ALLEGATI
    // =========================================================================
    static class ImageProcessor
    {
        /// <summary>Largest image accepted, in bytes: 10 MB.</summary>
        const int MaxBytes = 10 * 1024 * 1024;

        /// <summary>
        /// Checks an image and wraps it in an Attachment. The image is not decoded; a null format
        /// (an unlisted extension), empty data or data over the limit are refused with a message.
        /// </summary>
        public static bool TryPrepareAttachment(byte[] data, string fileName, string format, out Attachment attachment, out string error)
        {
            attachment = null;
            error = null;
            if (format == null) error = StringTable.GetString058();
            else if (data == null || data.Length == 0) error = StringTable.GetString059();
            else if (data.Length > MaxBytes) error = StringTable.GetString060();
            if (error != null) return false;

            attachment = new Attachment();
            attachment.SetFileName(fileName);
            attachment.SetMimeType(format);
            attachment.SetContent(data);
            // The size as sent: base64 text, four characters for every three bytes or part of them.
            attachment.SetSize((data.Length + 2L) / 3 * 4);
            attachment.SetIsAttached(true);
            return true;
        }
    }
}

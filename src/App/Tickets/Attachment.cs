/*
 * Mutable holder for one ticket attachment: file name, MIME type, raw bytes, a size and an
 * attached flag, each behind a plain get/set pair with no validation, so any field may be null or
 * inconsistent with the others.
 */
namespace App.Tickets
{
    internal class Attachment
    {
        private string fileName;
        private string mimeType;
        private byte[] content;
        private long size;
        private bool isAttached;

        public string GetFileName() { return fileName; }
        public void SetFileName(string value) { fileName = value; }
        public string GetMimeType() { return mimeType; }
        public void SetMimeType(string value) { mimeType = value; }
        public byte[] GetContent() { return content; }
        public void SetContent(byte[] value) { content = value; }
        public long GetSize() { return size; }
        public void SetSize(long value) { size = value; }
        public bool GetIsAttached() { return isAttached; }
        public void SetIsAttached(bool value) { isAttached = value; }
    }
}

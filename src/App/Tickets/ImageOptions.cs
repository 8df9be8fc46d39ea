namespace App.Tickets
{
    /// <summary>
    /// Result of a send, as TicketSender builds it and ResultPresenter shows it: the success flag,
    /// the message, the ticket id (description) and the HTTP status of a failure (max size).
    /// </summary>
    internal class ImageOptions
    {
        private bool isEnabled;
        private string label;
        private string description;
        private int? maxSize;

        public bool GetIsEnabled() { return isEnabled; }
        public void SetIsEnabled(bool value) { isEnabled = value; }
        public void SetLabel(string value) { label = value; }
        public string GetDescription() { return description; }
        public void SetDescription(string value) { description = value; }
        public int? GetMaxSize() { return maxSize; }
        public void SetMaxSize(int? value) { maxSize = value; }
    }
}

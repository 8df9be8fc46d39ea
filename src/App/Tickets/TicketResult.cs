namespace App.Tickets
{
    /// <summary>
    /// Result of a send, as TicketSender builds it and ResultPresenter shows it: the success flag,
    /// the message, the ticket id and the HTTP status of a failure.
    /// </summary>
    internal class TicketResult
    {
        private bool isSuccess;
        private string message;
        private string ticketId;
        private int? statusCode;

        public bool GetIsSuccess() { return isSuccess; }
        public void SetIsSuccess(bool value) { isSuccess = value; }
        public void SetMessage(string value) { message = value; }
        public string GetTicketId() { return ticketId; }
        public void SetTicketId(string value) { ticketId = value; }
        public int? GetStatusCode() { return statusCode; }
        public void SetStatusCode(int? value) { statusCode = value; }
    }
}

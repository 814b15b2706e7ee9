namespace IikoServerClients.Models
{
    /// <summary>
    /// Where and as whom to log in to the POS back-office server. Server holds the scheme and host;
    /// a null Port takes the scheme's default.
    /// </summary>
    public class PosAuthenticateData
    {
        public string Login { get; set; }

        public string Password { get; set; }

        public int? Port { get; set; }

        public string Server { get; set; }
    }
}

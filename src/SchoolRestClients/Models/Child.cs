namespace SchoolRestClients.Models
{
    /// <summary>
    /// A pupil as the school server gives it by card number.
    /// </summary>
    public class Child
    {
        public string LastName { get; set; }

        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public int SchoolClassNumber { get; set; }

        public string SchoolClassLiter { get; set; }

        public decimal Balance { get; set; }

        public bool IsCardBlocked { get; set; }

        public ChildPhoto[] Photos { get; set; }
    }

    public class ChildPhoto
    {
        public string Url { get; set; }
    }
}

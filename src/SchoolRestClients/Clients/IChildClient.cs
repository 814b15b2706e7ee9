using SchoolRestClients.Models;

namespace SchoolRestClients.Clients
{
    public interface IChildClient
    {
        /// <summary>
        /// An unknown card throws; it never gives an empty pupil.
        /// </summary>
        Child GetChild(string cardNumber);

        void LockCard(string cardNumber);
    }
}

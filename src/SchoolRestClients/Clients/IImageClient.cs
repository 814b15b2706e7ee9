namespace SchoolRestClients.Clients
{
    public interface IImageClient
    {
        /// <summary>
        /// The local path of the file at the url, downloaded on the first call only.
        /// </summary>
        string CachingFile(string url);
    }
}

using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Serilog;

namespace SchoolRestClients.Clients
{
    /// <summary>
    /// Keeps downloaded files in the Images folder under the data storage directory, one file per url.
    /// </summary>
    public class ImageClient : IImageClient
    {
        private readonly string folderPath;
        private readonly ILogger logger;

        public ImageClient(string dataStorageDirectoryPath, ILogger logger)
        {
            folderPath = Path.Combine(dataStorageDirectoryPath, "Images");
            this.logger = logger;
        }

        public string CachingFile(string url)
        {
            string name;

            using (var md5 = MD5.Create())
            {
                name = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(url)).Select(b => b.ToString("x2")));
            }

            var path = Path.Combine(folderPath, name + Path.GetExtension(new Uri(url).AbsolutePath));

            if (File.Exists(path))
            {
                return path;
            }

            logger.Information("Загрузка файла {Url} в {Path}", url, path);
            Directory.CreateDirectory(folderPath);

            // Downloaded beside the target first, so a broken download leaves no file to be taken
            // as cached.
            using (var client = new WebClient())
            {
                client.DownloadFile(url, path + ".part");
            }

            File.Move(path + ".part", path);

            return path;
        }
    }
}

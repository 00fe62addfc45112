/*
 * Reads a whole HTML template file from the given path and returns its text synchronously.
 */
using Data.Services.Contract;
using System.IO;

namespace Data.Services.Implementation
{
    public class EmailTemplatesService : IEmailTemplatesService
    {
        public string LoadHtmlTemplate(string filePath)
        {
            return File.ReadAllText(filePath);
        }
    }
}

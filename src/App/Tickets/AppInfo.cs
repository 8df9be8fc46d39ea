using System.Configuration;
using System.Reflection;
using StringResources;

namespace App.Tickets
{
    /// <summary>
    /// The program's version, and the ticket service's address, API key and HMAC key, read from
    /// the appSettings of the configuration file shipped beside the program.
    /// </summary>
    static class AppInfo
    {
        public static string GetVersionString() { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        public static string GetTicketServerUrl() { return ConfigurationManager.AppSettings[StringTable.GetString055()]; }
        public static string GetApiKey() { return ConfigurationManager.AppSettings[StringTable.GetString056()]; }
        public static string GetHmacKey() { return ConfigurationManager.AppSettings[StringTable.GetString057()]; }
    }
}

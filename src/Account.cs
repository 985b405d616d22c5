using System.Configuration;

namespace Obsalin
{
    /// <summary>
    /// The user the program works for, and where the program's server and the site are: from App.config.
    /// </summary>
    public class Account
    {
        public string UserName { get; set; }
        public string ServerUrl { get; set; }
        public string SiteUrl { get; set; }

        public static Account FromSettings() => new Account
        {
            UserName = ConfigurationManager.AppSettings["UserName"],
            ServerUrl = ConfigurationManager.AppSettings["ServerUrl"],
            SiteUrl = ConfigurationManager.AppSettings["SiteUrl"],
        };
    }
}

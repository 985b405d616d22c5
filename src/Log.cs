using System;

namespace Obsalin
{
    /// <summary>
    /// A row of the Logs tab.
    /// </summary>
    public class Log
    {
        public DateTime Time { get; set; }
        public string Message { get; set; }
        public string Status { get; set; }
    }
}

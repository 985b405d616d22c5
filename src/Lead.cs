using Newtonsoft.Json;

namespace Obsalin
{
    /// <summary>
    /// One ad read into a lead, as the Result tab shows it and the server keeps it.
    /// </summary>
    public class Lead
    {
        public string ExtId { get; set; }
        public string Title { get; set; }
        public string Phone { get; set; }
        public string Location { get; set; }
        public string Url { get; set; }
        public string Category { get; set; }
        public string Keyword { get; set; }
        public string ToolCode { get; set; }

        /// <summary>Sent to the server already, or left out by the settings.</summary>
        [JsonIgnore]
        public bool IsSaved { get; set; }
    }
}

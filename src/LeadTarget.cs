namespace Obsalin
{
    /// <summary>
    /// An ad found on a listing page, to be opened and read into a lead.
    /// </summary>
    public class LeadTarget
    {
        public LeadTarget(string extId, string title, string url, string toolCode, string keyword)
        {
            ExtId = extId;
            Title = title;
            Url = url;
            ToolCode = toolCode;
            Keyword = keyword;
        }

        public string ExtId { get; }
        public string Title { get; }
        public string Url { get; }
        public string ToolCode { get; }
        public string Keyword { get; }

        /// <summary>Read, or passed over, by the run.</summary>
        public bool IsDone { get; set; }
    }
}

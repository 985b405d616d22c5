namespace Obsalin
{
    /// <summary>
    /// A tool's saved session on the server: its last choices and, as JSON, its AppSettings.
    /// </summary>
    public class Pluginsetting
    {
        public int Id { get; set; }
        public string ToolCode { get; set; }
        public string Keyword { get; set; }
        public string Location { get; set; }
        public string Title { get; set; }
        public string Settings { get; set; }
    }
}

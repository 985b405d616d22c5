namespace Obsalin
{
    /// <summary>
    /// One of the user's lists on the server, that leads are saved into.
    /// </summary>
    public class LeadList
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}

namespace Obsalin
{
    /// <summary>
    /// The program's server's answer to a call.
    /// </summary>
    public class RsApi<T>
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public T Data { get; set; }
    }
}

/*
 * Maps a JSON object's "data" field onto UserData through Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace Obsalin
{
    public class OlxUser
    {
        [JsonProperty("data")]
        public OlxUserData UserData { get; set; }
    }
}

/*
 * Sends the program's server JSON calls over HTTP. Each public method supplies a verb, a path
 * under the base address and an optional body. SendAsync serializes the body, sends it and reads
 * the reply into RsApi<T>. A refusal from the server comes back as Success false with a Message.
 * Network errors, or a reply that is not JSON, surface as exceptions that callers catch
 * themselves.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Serenity.Services;

namespace Obsalin
{
    /// <summary>
    /// The program's server: the user's lists, the leads saved into them, the tools' plug-in settings.
    /// </summary>
    public class ApiClient
    {
        /// <summary>
        /// One client serves every call; each call builds its own HttpRequestMessage, so no
        /// per-request state carries over between calls.
        /// </summary>
        private readonly HttpClient http = new HttpClient();
        private readonly string baseUrl;

        public ApiClient(string baseUrl)
        {
            this.baseUrl = baseUrl.TrimEnd('/') + "/";
        }

        public Task<RsApi<List<LeadList>>> GetListsAsync() =>
            SendAsync<List<LeadList>>(HttpMethod.Get, "lists", null);

        public Task<RsApi<LeadList>> AddListAsync(string name) =>
            SendAsync<LeadList>(HttpMethod.Post, "lists", new LeadList { Name = name });

        /// <summary>Inserts the lead into the list, or updates the list's lead of the same ExtId: the answer's Message says which.</summary>
        public Task<RsApi<Lead>> SaveLeadAsync(string listId, SaveRequest<Lead> request) =>
            SendAsync<Lead>(HttpMethod.Post, $"lists/{Uri.EscapeDataString(listId)}/leads", request);

        public Task<RsApi<List<Pluginsetting>>> GetPluginSettingsAsync(string toolCode) =>
            SendAsync<List<Pluginsetting>>(HttpMethod.Get, "pluginsettings?toolCode=" + Uri.EscapeDataString(toolCode), null);

        public Task<RsApi<Pluginsetting>> SavePluginSettingAsync(SaveRequest<Pluginsetting> request) =>
            SendAsync<Pluginsetting>(HttpMethod.Post, "pluginsettings", request);

        private async Task<RsApi<T>> SendAsync<T>(HttpMethod method, string path, object body)
        {
            var request = new HttpRequestMessage(method, baseUrl + path);
            if (body != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            using (var response = await http.SendAsync(request))
                return JsonConvert.DeserializeObject<RsApi<T>>(await response.Content.ReadAsStringAsync());
        }
    }
}

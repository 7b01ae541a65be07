/*
 * Builds the HttpClient and the Refit proxy that server calls go through. The bearer token sits on
 * the client's default headers, so AddToken and RemoveToken change authorization for every later
 * request made through API.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Refit;
using VistingDoctor.Data.Repository.DataSources;

namespace VistingDoctor.Data.DataSources.Implementations
{
    // Inside the namespace, so it wins over the namespace VistingDoctor.Data.Settings.
    using Settings = VistingDoctor.Data.Settings.Settings;
    public class CloudAPI
    {
        private readonly HttpClient client;

        public ICloudApi API { get; private set; }

       private readonly string BASE_URL = "https://eservices.example/VisitingDoctors/";

        public CloudAPI()
        {
            client = new HttpClient();
            // A stored BASE_URL setting points the client at another server.
            client.BaseAddress = new Uri(Settings.GetValue("BASE_URL", BASE_URL));

            // At construction this reads whatever token is already stored, which may be empty
            // before the first login.
            AddToken();


            // The proxy wraps this same client, so later header changes apply to its requests.
            API = RestService.For<ICloudApi>(client);
        }

        public void AddToken()
        {
            var token = Cache.LocalCache.GetUserToken();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        public void RemoveToken()
        {
            // The Authorization header stays in place with an empty Bearer value.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", "");

        }
    }
}

/*
 * Talks to a remote video API over plain HTTP GET and turns its JSON replies into objects. Tere
 * sends device and app details as query parameters, optionally with a known guid, and gets back a
 * TereResponse. VideosList fetches the categories for a guid. Both share WebRequest, which reads
 * the whole response body into a string before Json.NET deserializes it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Cheesesquare
{
    public class EventsService
    {
        /// <summary>
        /// Read once per process; the VIDEOAPI_URL environment variable wins over the built-in
        /// address, and it must end with a slash since paths are appended directly.
        /// </summary>
        static readonly string BASE_URL = Environment.GetEnvironmentVariable("VIDEOAPI_URL") ?? "https://videoapi.example/api/";

        public async Task<TereResponse> Tere(Guid guid)
        {
            var sb = new StringBuilder();
            // An empty guid sends no guid parameter at all, so the query starts with deviceUuid.
            if (guid != Guid.Empty)
            {
                sb.Append("guid=" + guid + "&");
            }
            sb.Append("deviceUuid=" + Uuid + "&appVersion=" + APP_VERSION  + "&deviceModel=" + Model + "&devicePlatform=" + Platform + "&devicePlatformVersion=" + PlatformVersion);
            // The app version goes out twice, as appVersion and as version.
            sb.Append("&version=" + APP_VERSION + "&referrer=" + Referrer);
            string url = BASE_URL + "tere?" + sb.ToString();

            var response = await WebRequest(url);
            
            return JsonConvert.DeserializeObject<TereResponse>(response);
        }

        public async Task<IEnumerable<Category>> VideosList(Guid guid)
        {
            // The guid is written in its default hyphenated 32-digit form as the last path
            // segment.
            string url = BASE_URL + "videos/list/" + guid.ToString();

            var response = await WebRequest(url);

            return JsonConvert.DeserializeObject<IEnumerable<Category>>(response);
        }

        private async Task<string> WebRequest(string url)
        {
            var request = HttpWebRequest.Create(url);
            // Using declarations dispose the reader and then the response when the method returns;
            // an error status makes GetResponseAsync throw, and that exception reaches the caller.
            using var response = await request.GetResponseAsync();
            using var sr = new StreamReader(response.GetResponseStream());
            return sr.ReadToEnd();
        }
        
        public string Uuid
        {
            get
            {
                 try
                {
                    // Any exception, not only a refused permission, yields "UNKNOWN" instead of
                    // failing the whole query.
                    return ((Android.Telephony.TelephonyManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.TelephonyService)).DeviceId;
                }
                catch (Exception) //android.permission.READ_PHONE_STATE
                {
                    return "UNKNOWN";
                }
                
            }
        }

        public string Model
        {
            get
            {
                // Spaces are removed, so a model "A B 1" is sent as "AB1".
                return Android.OS.Build.Model.Replace(" ", "");
            }
        }

        public string Platform
        {
            get
            {
                return PLATFORM;
            }
        }

        public string PlatformVersion
        {
            get
            {             
             
                return Android.OS.Build.VERSION.Release;
            }
        }

        public string Referrer
        {
            get
            {
                return "NONE";
            }
        }

        private const string PLATFORM = "Android"; 
        private const string APP_VERSION = "bg1.1";
        /// <summary>
        /// Target for Json.NET; it matches JSON names to these properties without regard to case,
        /// and missing fields keep their defaults.
        /// </summary>
        public class TereResponse
        {
            public Guid guid { get; set; }
            public bool isActive { get; set; }
            public string inactiveMessage { get; set; }
            public string inactiveUrl { get; set; }
            public IDictionary<string,string> settings { get; set; }
            public double lat { get; set; }
            public double @long { get; set; }//long is a reserved keyword
            public int videos { get; set; }

        }
    }
}

/*
 * Runs the GoToLightAPI AppHost in-process on a free loopback port, with settings taken from a
 * dictionary instead of App.config. Settings overrides GetString, which AppSettings.Get reads
 * through, so values come from that dictionary. Tests reach the host through JsonServiceClient (Ok
 * and Error post as admin and read a StandardResponse) or through raw GETs. They inspect the
 * LedControllers instance the host registered in its container. Restart starts a new host on the
 * same data file. Dispose deletes that file and sets both static EnableAuthentication switches
 * back on, so the next test starts with them on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using GoToLightAPI;
using GoToLightAPI.Attributes;
using GoToLightAPI.Lib.Devices;
using ServiceStack;
using ServiceStack.Configuration;
using Xunit;

// The guard's switches are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GoToLight.Tests
{
    /// <summary>The real AppHost on a free loopback port, with its own data file.</summary>
    public sealed class ApiHost : IDisposable
    {
        /// <summary>
        /// The admin user gets the admin role, while the operator's role field is left empty; the
        /// start tests expect 403 for the operator on admin-only routes.
        /// </summary>
        public const string Admin = "admin", AdminPassword = "admin-pw", User = "operator", UserPassword = "operator-pw";
        public readonly string Url, DataFile;
        AppHost host;

        public ApiHost(bool enableAuthentication = true, string dataFile = null)
        {
            // A fresh Guid file name gives each host its own data unless a file is passed in, as
            // Restart does.
            DataFile = dataFile ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            // HttpListener prefixes must end in "/", so the trailing slash is required.
            Url = "http://127.0.0.1:" + FreePort() + "/";
            host = new AppHost
            {
                AppSettings = new Settings(new Dictionary<string, string>
                {
                    ["EnableAuthentication"] = enableAuthentication.ToString(),
                    ["Users"] = $"{Admin}:{AdminPassword}:admin;{User}:{UserPassword}:",
                    ["DataFile"] = DataFile,
                })
            };
            // Init must come before Start: it runs Configure and builds the operation table, and
            // without it every path but the root gives 404.
            host.Init();
            host.Start(Url);
        }

        /// <summary>
        /// Resolve throws if the host registered no LedControllers.
        /// </summary>
        public LedControllers Leds => host.Container.Resolve<LedControllers>();

        public JsonServiceClient Client(string user = Admin, string password = AdminPassword)
        {
            var client = new JsonServiceClient(Url);
            if (user != null) client.SetCredentials(user, password);
            return client;
        }

        /// <summary>Posts the request as admin and fails the test on an Error.</summary>
        public string Ok(object request)
        {
            var response = Client().Post<StandardResponse>(request);
            // On failure, the assertion shows the service's Error text as its message.
            Assert.True(response.Error == null, response.Error);
            return response.Result;
        }

        /// <summary>
        /// Gives null when the request succeeded.
        /// </summary>
        public string Error(object request) => Client().Post<StandardResponse>(request).Error;

        /// <summary>The lights on the controller as "pixel+width:color:effect:owner" in pixel order.</summary>
        public string[] Lit(string lcAddress) =>
            Leds.Lit(lcAddress).OrderBy(l => l.Pixel).Select(l => $"{l.Pixel}+{l.Width}:{l.Color}:{l.Effect}:{l.Owner}").ToArray();

        /// <summary>A GET on a route: status code, body and Location header.</summary>
        public (int Status, string Body, string Location) Get(string path, string user = null, string password = null, string accept = null)
        {
            // TrimStart lets "/Version" and "Version" both give a single slash after Url's
            // trailing one.
            var request = (HttpWebRequest)WebRequest.Create(Url + path.TrimStart('/'));
            // Without this, a 302 would be followed and its status and Location header could not
            // be read.
            request.AllowAutoRedirect = false;
            if (accept != null) request.Accept = accept;
            if (user != null) request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
                return ((int)response.StatusCode, reader.ReadToEnd(), response.Headers["Location"]);
        }

        /// <summary>Stops the host and starts a new one on the same data file.</summary>
        public ApiHost Restart()
        {
            host.Dispose();
            // Dispose only the returned host, because this one's Dispose would delete the data
            // file the new host uses.
            return new ApiHost(dataFile: DataFile);
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick a free port, and the listener is stopped so the AppHost
            // can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            host.Dispose();
            File.Delete(DataFile);
            AdvancedAuthenticateAttribute.EnableAuthentication = AdvancedRequiredRoleAttribute.EnableAuthentication = true;
        }

        class Settings : AppSettings
        {
            readonly Dictionary<string, string> values;
            public Settings(Dictionary<string, string> values) { this.values = values; }
            /// <summary>
            /// A name that is not in the dictionary gives null, which AppSettings.Get turns into
            /// its default value.
            /// </summary>
            public override string GetString(string name) => values.TryGetValue(name, out var value) ? value : null;
        }
    }
}

/*
 * Start-up and guard tests. Most run against an in-process ApiHost, and one runs the built program
 * under mono from a temporary copy of its folder. They check that Version needs no credentials,
 * that the guard answers 401, 302 or 403, and that turning authentication off skips both checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GoToLightAPI;
using ServiceStack;
using Xunit;

namespace GoToLight.Tests
{
    public class ApiStartTests
    {
        [Fact]
        public void StartsAndAnswersVersionWithoutCredentialsAndConnectivityWithThem()
        {
            using (var api = new ApiHost())
            {
                var version = api.Get("/Version");
                Assert.Equal(200, version.Status);
                Assert.Contains("GoToLightAPI", version.Body);
                Assert.NotNull(api.Client(ApiHost.User, ApiHost.UserPassword).Post<StandardResponse>(new CheckConnectivity()).Result);
                // GetRoles is posted as admin, whose only role is "admin" in ApiHost's Users
                // setting.
                Assert.Equal(new List<string> { "admin" }, api.Client().Post<List<string>>(new GetRoles()));
            }
        }

        /// <summary>The program as its users start it, from a copy of its folder whose settings name a free port.</summary>
        [Fact]
        public void TheStartedProgramKeepsServingWhenAClientLeavesMidRequest()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            // Copying every file next to the AppHost assembly means the config can be edited
            // without touching the build output.
            foreach (var file in Directory.GetFiles(Path.GetDirectoryName(typeof(AppHost).Assembly.Location))) File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            var config = Path.Combine(dir, "GoToLightAPI.exe.config");
            int port = ApiHost.FreePort();
            // This expects the config's URL to contain ":8088/"; if it does not, the program keeps
            // its own port and the test fails.
            File.WriteAllText(config, File.ReadAllText(config).Replace(":8088/", ":" + port + "/"));
            var program = Process.Start(new ProcessStartInfo("mono", Path.Combine(dir, "GoToLightAPI.exe")) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                // ReadLine blocks until the program writes, so this also waits for start-up;
                // "listening" may appear on either of the first two lines.
                Assert.Contains("listening", program.StandardOutput.ReadLine() + program.StandardOutput.ReadLine());
                // Lingering with a timeout of zero makes closing the socket send a reset instead
                // of a normal close.
                using (var client = new Socket(SocketType.Stream, ProtocolType.Tcp) { LingerState = new LingerOption(true, 0) })
                {
                    client.Connect("127.0.0.1", port);
                    // Content-Length promises 100 bytes but only "{" is sent, so the server is
                    // left reading the body when the reset arrives half a second later.
                    client.Send(Encoding.ASCII.GetBytes("POST /json/reply/Version HTTP/1.1\r\nHost: localhost\r\nContent-Length: 100\r\n\r\n{"));
                    Thread.Sleep(500);
                }
                Thread.Sleep(1000);
                Assert.False(program.HasExited);
                // The program must still be running and answer a new request after that client
                // dropped.
                Assert.NotNull(new JsonServiceClient("http://localhost:" + port).Post<StandardResponse>(new GoToLightAPI.Version()).Result);
            }
            finally
            {
                if (!program.HasExited) program.Kill();
                program.WaitForExit();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void GuardRefusesUnknownUsersAndMissingRoles()
        {
            using (var api = new ApiHost())
            {
                Assert.Equal(401, api.Get("/CheckConnectivity").Status);
                // A wrong password leaves the request with no user, so the answer is the same 401
                // as with no credentials.
                Assert.Equal(401, api.Get("/CheckConnectivity", ApiHost.User, "wrong").Status);
                var html = api.Get("/CheckConnectivity", accept: "text/html");
                // Asking for HTML turns the 401 into a redirect to "/".
                Assert.Equal((302, "/"), (html.Status, html.Location));
                // The operator has no admin role, so the admin-only firmware route answers 403.
                Assert.Equal(403, api.Get("/UpdateLCFirmware", ApiHost.User, ApiHost.UserPassword).Status);
                // The JSON client without credentials gets the 401 as a WebServiceException
                // carrying that status.
                Assert.Equal(401, Assert.Throws<WebServiceException>(() => api.Client(null).Post<StandardResponse>(new GetAreas())).StatusCode);
                Assert.Equal(200, api.Get("/UpdateLCFirmware", ApiHost.Admin, ApiHost.AdminPassword).Status);
            }
        }

        [Fact]
        public void WithAuthenticationOffBothChecksAreSkipped()
        {
            using (var api = new ApiHost(enableAuthentication: false))
            {
                Assert.Equal(200, api.Get("/CheckConnectivity").Status);
                // With the switches off, a request without credentials and the role-less operator
                // both get through.
                Assert.Equal(200, api.Get("/UpdateLCFirmware", ApiHost.User, ApiHost.UserPassword).Status);
            }
        }
    }
}

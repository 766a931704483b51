/*
 * Checks that a registered callback URL receives a POST for each succeeded request of the
 * registered name, and that the controller upkeep requests answer for the controllers the areas
 * use. Receiver is a loopback HttpListener served on a background thread. Tests poll it with
 * WaitFor because callbacks arrive separately from the request that caused them. A callback that
 * cannot connect, or connects and never answers, is shown not to fail or hold the request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GoToLightAPI;
using Xunit;

namespace GoToLight.Tests
{
    public class CallbackUpkeepTests
    {
        /// <summary>A loopback listener that answers 200 and keeps each body with its Authorization header.</summary>
        sealed class Receiver : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            public readonly string Url = "http://127.0.0.1:" + ApiHost.FreePort() + "/cb/";
            public readonly List<(string Body, string Authorization)> Received = new List<(string, string)>();

            public Receiver()
            {
                listener.Prefixes.Add(Url);
                listener.Start();
                // The loop serves one request at a time while the listener runs. After Close,
                // GetContext throws; the empty catch absorbs that, and the loop then ends because
                // IsListening is false.
                new Thread(() =>
                {
                    while (listener.IsListening)
                    {
                        try
                        {
                            var context = listener.GetContext();
                            using (var reader = new StreamReader(context.Request.InputStream))
                                lock (Received) Received.Add((reader.ReadToEnd(), context.Request.Headers["Authorization"]));
                            context.Response.Close();
                        }
                        catch (Exception) { }
                    }
                }) { IsBackground = true }.Start();
            }

            /// <summary>Waits up to 10 s for the count of bodies received, as callbacks go out apart from the request.</summary>
            public void WaitFor(int count)
            {
                // The exact count is asserted, so an extra callback fails the test just as a
                // missing one does.
                for (int i = 0; i < 100 && Received.Count < count; i++) Thread.Sleep(100);
                Assert.Equal(count, Received.Count);
            }

            public void Dispose() => listener.Close();
        }

        [Fact]
        public void CallbacksReceiveSucceededRequestsUntilUnregistered()
        {
            using (var api = new ApiHost())
            using (var receiver = new Receiver())
            {
                AreaPositionTests.AddAreas(api);
                // Only this registration carries credentials, so only its callbacks should come
                // with an Authorization header.
                api.Ok(new RegisterCallback { Name = "SetPositionOnArea", CallbackURL = receiver.Url, CallbackUsername = "cb", CallbackPassword = "pw" });
                api.Ok(new RegisterCallback { Name = "ActivityOnBarCode", CallbackURL = receiver.Url });
                api.Ok(new SetPositionOnArea { Key = "K1", AreaName = "A.1", Pixel = 1, Width = 1 });
                // The failed position and the two rejected bar codes send nothing. Two bodies are
                // therefore expected: K1's position, then bar code 123.
                api.Error(new SetPositionOnArea { Key = "K2", AreaName = "Z.9" });
                api.Ok(new ActivityOnBarCode { JsonBarCodeDetailsObject = "{\"code\":\"123\"}" });
                Assert.Contains("not a JSON object", api.Error(new ActivityOnBarCode { JsonBarCodeDetailsObject = "[1,2]" }));
                Assert.NotNull(api.Error(new ActivityOnBarCode { JsonBarCodeDetailsObject = "{code}" }));
                receiver.WaitFor(2);
                Assert.Contains("\"Key\":\"K1\"", receiver.Received[0].Body);
                // This is the Basic header built from the registered CallbackUsername and
                // CallbackPassword.
                Assert.Equal("Basic Y2I6cHc=", receiver.Received[0].Authorization);
                Assert.Null(receiver.Received[1].Authorization);
                Assert.Contains("123", receiver.Received[1].Body);

                api.Ok(new UnregisterCallback { Name = "SetPositionOnArea", CallbackURL = receiver.Url });
                Assert.NotNull(api.Error(new UnregisterCallback { Name = "SetPositionOnArea", CallbackURL = receiver.Url }));
                // After unregistering, K3's position sends nothing, and only bar code 456 arrives,
                // as the third body.
                api.Ok(new SetPositionOnArea { Key = "K3", AreaName = "A.1", Pixel = 1, Width = 1 });
                api.Ok(new ActivityOnBarCode { JsonBarCodeDetailsObject = "{\"code\":\"456\"}" });
                receiver.WaitFor(3);
                Assert.Contains("456", receiver.Received[2].Body);
            }
        }

        [Fact]
        public void AFailedCallbackDoesNotFailTheRequest()
        {
            using (var api = new ApiHost())
            {
                // Nothing listens on this port in the test, so the callback cannot connect, yet
                // the request still succeeds.
                api.Ok(new RegisterCallback { Name = "ActivityOnEvent", CallbackURL = "http://127.0.0.1:" + ApiHost.FreePort() + "/none" });
                api.Ok(new ActivityOnEvent { JsonEventDetailsObject = "{\"action\":\"pick\"}" });
                // A callback that takes the connection and never answers must not hold the request
                var silent = new TcpListener(IPAddress.Loopback, 0);
                // Port 0 lets the system pick a free port, read back from LocalEndpoint for the
                // URL. The listener accepts the connection but never reads it or replies.
                silent.Start();
                api.Ok(new RegisterCallback { Name = "ActivityNavigation", CallbackURL = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/cb" });
                var watch = System.Diagnostics.Stopwatch.StartNew();
                api.Ok(new ActivityNavigation { JsonNavigationDetailsObject = "{}" });
                Assert.True(watch.Elapsed.TotalSeconds < 10);
                silent.Stop();
            }
        }

        [Fact]
        public void UpkeepAnswersForTheControllersAskedAndReplaceLCMovesThem()
        {
            using (var api = new ApiHost())
            {
                AreaPositionTests.AddAreas(api);
                api.Ok(new AddHeader { AreaName = "B.1", AreaPrefix = "A.", HeaderGroup = "A" });
                // AddAreas uses three controllers, 1.1.0, 1.2.0 and 1.3.0, and the header adds
                // none, so the count is 3.
                Assert.StartsWith("3 LED controller(s)", api.Ok(new VersionLC()));
                Assert.Contains("1.3.0: test", api.Ok(new TestLC { LCAddress = "1.3.0" }));
                // A controller address no area uses is refused and named in the message, as is an
                // unknown stockroom.
                Assert.Contains("9.9.9", api.Error(new TestLCOutputs { LCAddress = "9.9.9" }));
                Assert.Contains("Nowhere", api.Error(new VersionLC { StockroomName = "Nowhere" }));
                Assert.StartsWith("3 LED controller(s)", api.Ok(new UpdateLCFirmware()));

                // ReplaceLC rewrites B.1's range to 4.4.4, which then counts as one controller
                // when tested alone. 1.3.0 is no longer known, so replacing it again fails.
                api.Ok(new ReplaceLC { OldLCAddress = "1.3.0", NewLCAddress = "4.4.4" });
                Assert.Equal("4.4.4", api.Client().Post<List<Area>>(new GetAreas()).Single(a => a.Label == "B.1").Content.Single().LCAddress);
                Assert.StartsWith("1 LED controller(s)", api.Ok(new TestLC { LCAddress = "4.4.4" }));
                Assert.NotNull(api.Error(new ReplaceLC { OldLCAddress = "1.3.0", NewLCAddress = "5.5.5" }));
            }
        }
    }
}

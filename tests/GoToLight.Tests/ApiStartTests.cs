using System.Collections.Generic;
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
                Assert.Equal(new List<string> { "admin" }, api.Client().Post<List<string>>(new GetRoles()));
            }
        }

        [Fact]
        public void GuardRefusesUnknownUsersAndMissingRoles()
        {
            using (var api = new ApiHost())
            {
                Assert.Equal(401, api.Get("/CheckConnectivity").Status);
                Assert.Equal(401, api.Get("/CheckConnectivity", ApiHost.User, "wrong").Status);
                var html = api.Get("/CheckConnectivity", accept: "text/html");
                Assert.Equal((302, "/"), (html.Status, html.Location));
                Assert.Equal(403, api.Get("/UpdateLCFirmware", ApiHost.User, ApiHost.UserPassword).Status);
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
                Assert.Equal(200, api.Get("/UpdateLCFirmware", ApiHost.User, ApiHost.UserPassword).Status);
            }
        }
    }
}

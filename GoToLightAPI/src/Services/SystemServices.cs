/*
 * Answers system requests: the API version, the caller's roles, a fixed status, and LED controller
 * commands. Controller commands go through AskControllers, which picks the controllers and joins
 * each one's answer into one Ok. Requests passing a null address and stockroom ask every
 * controller the store knows. ReplaceLC moves controller addresses inside the store under Change.
 */
using System.Collections.Generic;
using System.Linq;

namespace GoToLightAPI.Services
{
    /// <summary>The API's version, the caller's roles, and the LED controllers' upkeep.</summary>
    public class SystemServices : ServiceBase
    {
        /// <summary>
        /// The version is that of the assembly containing AppHost.
        /// </summary>
        public object Any(Version request) => Ok("GoToLightAPI " + typeof(AppHost).Assembly.GetName().Version);

        public object Any(GetRoles request) => new List<string>(Request.Roles);

        public object Any(CheckConnectivity request) => AskControllers(null, null, Leds.Status);

        /// <summary>
        /// Answers OK without checking the store or the controllers.
        /// </summary>
        public object Any(GetStatus request) => Ok("OK");

        /// <summary>
        /// Each controller is asked twice, and its answer reads as "status, firmware version".
        /// </summary>
        public object Any(GetLCStatus request) => AskControllers(null, null, lc => Leds.Status(lc) + ", firmware " + Leds.Version(lc));

        public object Any(UpdateLCFirmware request) => AskControllers(null, null, Leds.UpdateFirmware);

        public object Any(TestLC request) => AskControllers(request.LCAddress, request.StockroomName, Leds.Test);

        public object Any(TestLCOutputs request) => AskControllers(request.LCAddress, request.StockroomName, Leds.TestOutputs);

        public object Any(VersionLC request) => AskControllers(request.LCAddress, request.StockroomName, Leds.Version);

        public object Any(ReplaceLC request) => Change(() =>
        {
            int moved = 0;
            // Every area content range and header on the old address moves to the new one.
            // Matching is exact and case-sensitive, moved counts both kinds, and zero is a Fail.
            foreach (var content in Store.Areas.SelectMany(a => a.Content ?? new List<AreaContent>()).Where(c => c.LCAddress == request.OldLCAddress))
            {
                content.LCAddress = request.NewLCAddress;
                moved++;
            }
            foreach (var header in Store.Headers.Where(h => h.LCAddress == request.OldLCAddress))
            {
                header.LCAddress = request.NewLCAddress;
                moved++;
            }
            return moved == 0 ? Fail("Unknown LED controller " + request.OldLCAddress) : Ok(moved + " range(s) moved to " + request.NewLCAddress);
        });
    }
}

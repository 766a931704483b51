// Stand-in for the stockroom's LED controllers, devices that cannot be had here. It keeps, per
// controller, what the services told it to light, logs each command and answers the upkeep
// commands; which controller, pixels, colors and owners are meant is computed by the services.
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack.Logging;

namespace GoToLightAPI.Lib.Devices
{
    /// <summary>What one show command lit on a controller.</summary>
    public class Light
    {
        public int Pixel { get; set; }
        public int Width { get; set; }
        public string Color { get; set; }
        public int Effect { get; set; }
        public string Owner { get; set; }
        public int? Quantity { get; set; }      // Number on the controller's display, if any
    }

    public class LedControllers
    {
        static readonly ILog Log = LogManager.GetLogger(typeof(LedControllers));
        public const string FirmwareVersion = "1.0.0";
        readonly Dictionary<string, List<Light>> lit = new Dictionary<string, List<Light>>(StringComparer.OrdinalIgnoreCase);

        public Light Show(string lcAddress, int pixel, int width, string color, int effect, string owner, int? quantity = null)
        {
            var light = new Light { Pixel = pixel, Width = width, Color = color, Effect = effect, Owner = owner, Quantity = quantity };
            lock (lit)
            {
                if (!lit.ContainsKey(lcAddress)) lit[lcAddress] = new List<Light>();
                lit[lcAddress].Add(light);
            }
            Log.Info($"LC {lcAddress}: show {color} on pixels {pixel} to {pixel + width - 1}, effect {effect}, owner {owner}" + (quantity == null ? "" : $", display {quantity}"));
            return light;
        }

        public void Hide(string lcAddress, Light light)
        {
            lock (lit) if (!lit.TryGetValue(lcAddress, out var lights) || !lights.Remove(light)) return;
            Log.Info($"LC {lcAddress}: hide {light.Color} on pixels {light.Pixel} to {light.Pixel + light.Width - 1}");
        }

        public void AllOff(string lcAddress)
        {
            lock (lit) lit.Remove(lcAddress);
            Log.Info($"LC {lcAddress}: all off");
        }

        /// <summary>The controllers that have something lit.</summary>
        public List<string> LitControllers { get { lock (lit) return lit.Where(l => l.Value.Count > 0).Select(l => l.Key).ToList(); } }

        public List<Light> Lit(string lcAddress)
        {
            lock (lit) return lit.TryGetValue(lcAddress, out var lights) ? lights.ToList() : new List<Light>();
        }

        public string Status(string lcAddress) => Answer(lcAddress, "status", "online");
        public string Version(string lcAddress) => Answer(lcAddress, "version", FirmwareVersion);
        public string Test(string lcAddress) => Answer(lcAddress, "test", "test sequence run");
        public string TestOutputs(string lcAddress) => Answer(lcAddress, "outputs test", "outputs tested");
        public string UpdateFirmware(string lcAddress) => Answer(lcAddress, "firmware update", "firmware " + FirmwareVersion);

        static string Answer(string lcAddress, string command, string answer)
        {
            Log.Info($"LC {lcAddress}: {command}: {answer}");
            return answer;
        }
    }
}

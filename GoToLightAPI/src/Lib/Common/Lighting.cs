using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using GoToLightAPI.Lib.Devices;

namespace GoToLightAPI.Lib.Common
{
    /// <summary>
    /// Turns areas, positions and headers into controller pixel ranges, and tells the LED
    /// controllers what to show and hide.
    /// </summary>
    public class Lighting
    {
        readonly LedControllers leds;

        public Lighting(LedControllers leds) { this.leds = leds; }

        /// <summary>Runs the command now, or after the given number of seconds.</summary>
        public static void Later(int? seconds, Action command)
        {
            if (seconds > 0) Task.Delay(seconds.Value * 1000).ContinueWith(_ => command());
            else command();
        }

        /// <summary>
        /// The controller ranges covered by width area pixels from area pixel `pixel`, in area
        /// order: pixels next to each other on one controller make one range.
        /// </summary>
        public static List<AreaContent> Ranges(Area area, int pixel, int width)
        {
            var ranges = new List<AreaContent>();
            for (int i = 0; i < Math.Max(width, 1); i++)
            {
                area.ComputePosition(pixel + i, out string node, out int nodePixel);
                var last = ranges.LastOrDefault();
                if (last != null && last.LCAddress == node && (nodePixel == last.PixelStop + 1 || nodePixel == last.PixelStart - 1))
                {
                    last.PixelStart = Math.Min(last.PixelStart, nodePixel);
                    last.PixelStop = Math.Max(last.PixelStop, nodePixel);
                }
                else
                {
                    ranges.Add(new AreaContent { LCAddress = node, PixelStart = nodePixel, PixelStop = nodePixel });
                }
            }
            return ranges;
        }

        /// <summary>The ranges of the headers whose prefix starts the area's name.</summary>
        public static List<AreaContent> HeaderRanges(Store store, Area area)
        {
            return store.Headers.Where(h => !string.IsNullOrEmpty(h.AreaPrefix) && area.Label.StartsWith(h.AreaPrefix))
                .Select(h => new AreaContent { LCAddress = h.LCAddress, PixelStart = h.PixelStart, PixelStop = h.PixelStop }).ToList();
        }

        /// <summary>Selects the lights that overlap one of the ranges.</summary>
        public static Func<string, Light, bool> Within(IEnumerable<AreaContent> ranges)
        {
            var list = ranges.ToList();
            return (lcAddress, light) => list.Any(r => string.Equals(r.LCAddress, lcAddress, StringComparison.OrdinalIgnoreCase)
                && light.Pixel <= r.PixelStop && light.Pixel + light.Width - 1 >= r.PixelStart);
        }

        /// <summary>The color, as HTML code, at step `index` of `count` from colorStart to colorStop.</summary>
        public static string Shade(string colorStart, string colorStop, int index, int count)
        {
            int start = int.Parse(colorStart.TrimStart('#'), NumberStyles.HexNumber);
            int stop = int.Parse(colorStop.TrimStart('#'), NumberStyles.HexNumber);
            int color = 0;
            for (int shift = 0; shift <= 16; shift += 8)
            {
                int from = (start >> shift) & 0xFF, to = (stop >> shift) & 0xFF;
                color |= (count > 1 ? from + (to - from) * index / (count - 1) : from) << shift;
            }
            return color.ToString("X6");
        }

        /// <summary>Lights the ranges; after `duration` seconds, hides what it lit.</summary>
        public void Show(IEnumerable<AreaContent> ranges, string color, int effect, string owner, int? duration, int? quantity = null)
        {
            foreach (var range in ranges)
            {
                var light = leds.Show(range.LCAddress, range.PixelStart, range.PixelStop - range.PixelStart + 1, color, effect, owner, quantity);
                if (duration > 0) Later(duration, () => leds.Hide(range.LCAddress, light));
            }
        }

        /// <summary>
        /// Turns off the lights of this color, only the owner's when an owner is given, that
        /// `where` selects (all of them when it is null).
        /// </summary>
        public void Hide(string color, string owner, Func<string, Light, bool> where = null)
        {
            foreach (var lcAddress in leds.LitControllers)
                foreach (var light in leds.Lit(lcAddress))
                    if (string.Equals(light.Color, color, StringComparison.OrdinalIgnoreCase) && (owner == null || light.Owner == owner) && (where == null || where(lcAddress, light)))
                        leds.Hide(lcAddress, light);
        }

        public void AllOff(IEnumerable<string> lcAddresses)
        {
            foreach (var lcAddress in lcAddresses) leds.AllOff(lcAddress);
        }
    }
}

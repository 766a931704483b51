/*
 * Request handlers turn keys, areas and controller addresses into controller pixel ranges and hand
 * them to Lighting. Key requests of many shapes are mapped to KeyShow entries and go through
 * ShowKeys. ShowKeys finds each key's stored positions under lock (Store), converts them to ranges
 * using the area's layout and optional header ranges, and passes one RangeShow per key to
 * ShowRanges. ShowRanges and HideColor do their work inside Lighting.Later, so a Delay postpones
 * the lighting while the response returns at once. Hide requests match lights by color, narrowed
 * by owner when one is given and by a range filter from Lighting.Within.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GoToLightAPI.Lib.Common;

namespace GoToLightAPI.Services
{
    /// <summary>Shows and hides lights on controllers, areas and stored positions.</summary>
    public class LightServices : ServiceBase
    {
        /// <summary>What one key shows: its color, effect, header, display number and LED count.</summary>
        class KeyShow
        {
            public string Key, Color;
            /// <summary>
            /// Passed to the controller as given. In this class, 1 is used for blinking and 0 when
            /// not blinking.
            /// </summary>
            public int Effect;
            /// <summary>
            /// When true, the header ranges of each position's area are added to the key's ranges.
            /// </summary>
            public bool Header;
            /// <summary>
            /// Quantity goes with every range of the key to leds.Show. Width, when set, replaces
            /// each position's stored width, counting from the position's first pixel.
            /// </summary>
            public int? Quantity, Width;
        }

        /// <summary>One show: the controller ranges lit in one color.</summary>
        class RangeShow
        {
            /// <summary>
            /// Each RangeShow becomes one Lighting.Show call, so all its ranges share one color,
            /// effect and quantity.
            /// </summary>
            public List<AreaContent> Ranges;
            public string Color;
            public int Effect;
            public int? Quantity;
        }

        public object Any(AllOff request)
        {
            // Any error from looking up the controllers stops the request before anything is
            // scheduled.
            var controllers = Controllers(null, request.StockroomName, out string error);
            if (error != null) return Fail(error);
            // Without a stockroom, every controller that currently has lights is added as well, so
            // controllers outside the stored list are turned off too. Union drops duplicates.
            if (string.IsNullOrEmpty(request.StockroomName)) controllers = controllers.Union(Leds.LitControllers).ToList();
            // The controller list is fixed now, so a delayed AllOff acts on the controllers known
            // when the request arrived.
            Lighting.Later(request.Delay, () => Lighting.AllOff(controllers));
            return Ok("All off on " + controllers.Count + " LED controller(s)");
        }

        public object Any(AllOffLedController request)
        {
            var controllers = Controllers(request.LCAddress, request.StockroomName, out string error);
            if (error != null) return Fail(error);
            Lighting.Later(request.Delay, () => Lighting.AllOff(controllers));
            return Ok("All off on " + request.LCAddress);
        }

        public object Any(ShowOnLedController request)
        {
            // Called only to check the address and stockroom; the returned list is not used.
            Controllers(request.LCAddress, request.StockroomName, out string error);
            if (error != null) return Fail(error);
            // A width below 1 counts as 1. For example, pixel 10 with width 3 covers 10 to 12, and
            // with width 0 covers 10 only.
            var range = new AreaContent { LCAddress = request.LCAddress, PixelStart = request.Pixel, PixelStop = request.Pixel + Math.Max(request.Width, 1) - 1 };
            return ShowRanges(request.Persistant, request.Delay, request.Duration, request.Owner, "Shown on " + request.LCAddress,
                new RangeShow { Ranges = new List<AreaContent> { range }, Color = request.Color, Effect = request.Blink ? 1 : 0 });
        }

        public object Any(HideOnLedController request)
        {
            Controllers(request.LCAddress, request.StockroomName, out string error);
            if (error != null) return Fail(error);
            // The filter matches the controller address while ignoring case, so every light of
            // that color on the controller is hidden, whatever its pixels.
            return HideColor(request.Color, request.Owner, request.Delay, (lc, light) => string.Equals(lc, request.LCAddress, StringComparison.OrdinalIgnoreCase), "Hidden on " + request.LCAddress);
        }

        /// <summary>
        /// The ID as text is used only to name the area in the failure message.
        /// </summary>
        public object Any(ShowOnArea request) => ShowOnArea(AreaByID(request.AreaID), request.AreaID.ToString(), request.Pixel, request.Width, request.Color, request.Blink, request.Persistant, request.Delay, request.Duration, request.Owner);

        public object Any(ShowOnAreaByName request) => ShowOnArea(AreaByName(request.AreaName, request.StockroomName), request.AreaName, request.Pixel, request.Width, request.Color, request.Blink, request.Persistant, request.Delay, request.Duration, request.Owner);

        public object Any(HideOnArea request) => HideOnArea(AreaByID(request.AreaID), request.AreaID.ToString(), request.Pixel, request.Color, request.Owner, request.Delay);

        public object Any(HideOnAreaByName request) => HideOnArea(AreaByName(request.AreaName, request.StockroomName), request.AreaName, request.Pixel, request.Color, request.Owner, request.Delay);

        /// <summary>Hides the color everywhere, or on the stockroom's areas.</summary>
        public object Any(HideColor request)
        {
            // Without a stockroom the filter is null, which hides the color on every lit
            // controller.
            if (string.IsNullOrEmpty(request.StockroomName)) return HideColor(request.Color, request.Owner, request.Delay, null, "Hidden " + request.Color);
            lock (Store)
            {
                if (Store.FindStockroom(request.StockroomName) == null) return Fail("Unknown stockroom " + request.StockroomName);
                // A light is hidden when it overlaps any content range of the stockroom's areas.
                var ranges = Store.AreasIn(request.StockroomName).SelectMany(a => a.Content ?? new List<AreaContent>());
                // Within copies the range list when it is called, so the store is read while the
                // lock is still held.
                return HideColor(request.Color, request.Owner, request.Delay, Lighting.Within(ranges), "Hidden " + request.Color + " in " + request.StockroomName);
            }
        }

        public object Any(HideColorOnArea request) => HideColorOnArea(AreaByID(request.AreaID), request.AreaID.ToString(), request.Color, request.Owner, request.Delay);

        public object Any(HideColorOnAreaByName request) => HideColorOnArea(AreaByName(request.AreaName, request.StockroomName), request.AreaName, request.Color, request.Owner, request.Delay);

        /// <summary>Lights each pixel of the area in a shade from ColorStart on the first to ColorStop on the last.</summary>
        public object Any(ShowArea request)
        {
            var area = AreaByID(request.AreaID);
            if (area == null) return Fail("Unknown area " + request.AreaID);
            // Each pixel i gets its own show. For example, with 5 pixels from #000000 to #FFFFFF,
            // pixel 2 gets 7F7F7F, because 255*2/4 is rounded down to 127. The show is persistent
            // with no delay, so earlier lights stay on.
            int count = area.NumberOfPixels;
            var shows = Enumerable.Range(0, count).Select(i => new RangeShow
            {
                Ranges = Lighting.Ranges(area, i, 1), Color = Lighting.Shade(request.ColorStart, request.ColorStop, i, count)
            }).ToArray();
            return ShowRanges(true, null, request.Duration, request.Owner, "Area " + area.Label + " shown", shows);
        }

        /// <summary>
        /// DisplayHeader is nullable, and only true adds headers.
        /// </summary>
        public object Any(Show request) =>
            ShowKeys(request, new KeyShow { Key = request.Key, Color = request.Color, Effect = request.Blink ? 1 : 0, Header = request.DisplayHeader == true });

        public object Any(ShowMultiple request) =>
            ShowKeys(request, (request.Keys ?? new string[0]).Select(k => new KeyShow { Key = k, Color = request.Color, Effect = request.Blink ? 1 : 0, Header = request.DisplayHeader == true }).ToArray());

        /// <summary>
        /// Builds a ShowCommon from the request's own options. Unlike Show and ShowMultiple, blink
        /// and header are set per key here, while the color is shared.
        /// </summary>
        public object Any(ShowMultipleEx request) =>
            ShowKeys(new ShowCommon { Persistant = request.Persistant, Delay = request.Delay, Duration = request.Duration, StockroomName = request.StockroomName, Owner = request.Owner },
                (request.Keys ?? new List<KeyToDisplay>()).Select(k => new KeyShow { Key = k.Key, Color = request.Color, Effect = k.Blink ? 1 : 0, Header = k.ShowHeader }).ToArray());

        /// <summary>Lights the area's positions only, not those of the same keys on other areas.</summary>
        public object Any(ShowAllPositionsOfArea request)
        {
            var area = AreaByID(request.AreaID);
            if (area == null) return Fail("Unknown area " + request.AreaID);
            try
            {
                List<Position> positions;
                // Positions are taken by AreaID directly, so keys also stored on other areas are
                // not lit there. An area with no positions succeeds with nothing lit.
                lock (Store) positions = Store.Positions.Where(p => p.AreaID == area.AreaID).ToList();
                return ShowRanges(true, null, null, request.Owner, "Shown " + string.Join(", ", positions.Select(p => p.Key).Distinct()),
                    positions.Select(p => new RangeShow { Ranges = Lighting.Ranges(area, p.Pixel, p.Width), Color = request.Color }).ToArray());
            }
            catch (Exception e)
            {
                // Any exception while computing ranges becomes a Fail with the area's label
                // appended.
                return Fail(e.Message + " " + area.Label);
            }
        }

        public object Any(Hide request)
        {
            lock (Store)
            {
                // The key's positions in the stockroom's areas, or in all areas when no stockroom
                // name is given.
                var positions = Store.FindPositions(request.Key, request.StockroomName);
                if (positions.Count == 0) return Fail("Unknown key " + request.Key);
                // Each position's full stored width is used, without header ranges. Lights of the
                // color that overlap any of these ranges go off.
                var ranges = positions.SelectMany(p => Lighting.Ranges(Store.FindArea(p.AreaID), p.Pixel, p.Width));
                return HideColor(request.Color, request.Owner, request.Delay, Lighting.Within(ranges), "Hidden " + request.Key);
            }
        }

        public object Any(ShowEffect request) =>
            ShowKeys(request, new KeyShow { Key = request.Key, Color = request.Color, Effect = request.Effect, Header = request.DisplayHeader == true });

        /// <summary>
        /// Same mapping as ShowEffect: the effect number is passed through unchanged.
        /// </summary>
        public object Any(CS02ShowEffect request) =>
            ShowKeys(request, new KeyShow { Key = request.Key, Color = request.Color, Effect = request.Effect, Header = request.DisplayHeader == true });

        /// <summary>Lights Quantity LEDs of the position from its first pixel.</summary>
        public object Any(ShowQuantity request) =>
            ShowKeys(request, new KeyShow { Key = request.Key, Color = request.Color, Effect = EffectOf(request.Effect, request.ForceBlink), Header = request.DisplayHeader == true, Width = request.Quantity });

        /// <summary>
        /// Uses the same width rule as ShowQuantity for every key. For example, Quantity 3 on a
        /// position at pixel 8 lights pixels 8 to 10, whatever width is stored.
        /// </summary>
        public object Any(ShowQuantityMultiple request) =>
            ShowKeys(request, (request.Keys ?? new string[0]).Select(k => new KeyShow { Key = k, Color = request.Color, Effect = EffectOf(request.Effect, request.ForceBlink), Header = request.DisplayHeader == true, Width = request.Quantity }).ToArray());

        /// <summary>Lights the position and gives its controller's display the quantity.</summary>
        public object Any(ShowQuantityOnDisplay request) =>
            ShowKeys(request, new KeyShow { Key = request.Key, Color = request.Color, Header = request.DisplayHeader == true, Quantity = request.Quantity });

        /// <summary>
        /// Effect stays 0, so nothing blinks. The position's own width is lit, and the quantity is
        /// passed to leds.Show with each range.
        /// </summary>
        public object Any(ShowQuantityOnDisplayMultiple request) =>
            ShowKeys(request, (request.Keys ?? new string[0]).Select(k => new KeyShow { Key = k, Color = request.Color, Header = request.DisplayHeader == true, Quantity = request.Quantity }).ToArray());

        /// <summary>
        /// Each value brings its own key, color and quantity. With no effect number passed, the
        /// effect is 1 only when ForceBlink is true.
        /// </summary>
        public object Any(ShowQuantityMultipleEx request) =>
            ShowKeys(request, (request.Values ?? new KeyQuantityColorInfo[0]).Select(v => new KeyShow { Key = v.Key, Color = v.Color, Effect = EffectOf(null, request.ForceBlink), Header = request.DisplayHeader == true, Quantity = v.Quantity }).ToArray());

        /// <summary>Each of Positions with the quantity at the same index on its display.</summary>
        public object Any(CS01GenericCall request)
        {
            // Positions and Quantities are paired by index. For example, Positions [A, B] with
            // Quantities [2, x] fails on B because x is not a number, and nothing is shown.
            var positions = request.Positions ?? new string[0];
            var keys = new List<KeyShow>();
            for (int i = 0; i < positions.Length; i++)
            {
                if (request.Quantities == null || i >= request.Quantities.Length || !int.TryParse(request.Quantities[i], out int quantity))
                    return Fail("No quantity for " + positions[i]);
                keys.Add(new KeyShow { Key = positions[i], Color = request.Color, Quantity = quantity });
            }
            // Always persistent, with no delay, duration or stockroom, so the keys are searched in
            // all areas.
            return ShowKeys(new ShowCommon { Persistant = true, Owner = request.Owner }, keys.ToArray());
        }

        /// <summary>The blinking key blinks and the steady key stays on, in one color and for one owner.</summary>
        public object Any(ShowPredictive request) => ShowPredictive(request.BlinkKey, null, request.SteadyKey, request.Color, request.ShowHeader, request.Owner, request.StockroomName);

        public object Any(ShowPredictiveEx request) => ShowPredictive(request.BlinkKey, request.QtyBlinkKey, request.SteadyKey, request.Color, request.ShowHeader, request.Owner, request.StockroomName);

        /// <summary>
        /// The blink key uses effect 1 and gets its area header unless showHeader is off. The
        /// steady key gets the header only when showHeader is on. Both are persistent, so earlier
        /// lights of the color stay on.
        /// </summary>
        object ShowPredictive(string blinkKey, int? quantity, string steadyKey, string color, HeaderMode showHeader, string owner, string stockroomName) =>
            ShowKeys(new ShowCommon { Persistant = true, Owner = owner, StockroomName = stockroomName },
                new KeyShow { Key = blinkKey, Color = color, Effect = 1, Header = showHeader != HeaderMode.off, Quantity = quantity },
                new KeyShow { Key = steadyKey, Color = color, Header = showHeader == HeaderMode.on });

        /// <summary>Effect when given, else 1 (BLINK_NORMAL) when blinking is forced, else 0.</summary>
        static int EffectOf(int? effect, bool? forceBlink) => effect ?? (forceBlink == true ? 1 : 0);

        Area AreaByID(int areaID)
        {
            // The lock covers only the lookup; the returned Area is used after the lock is
            // released.
            lock (Store) return Store.FindArea(areaID);
        }

        Area AreaByName(string name, string stockroomName)
        {
            lock (Store) return Store.FindArea(name, stockroomName);
        }

        object ShowOnArea(Area area, string name, int pixel, int width, string color, bool blink, bool persistant, int? delay, int? duration, string owner)
        {
            if (area == null) return Fail("Unknown area " + name);
            try
            {
                // Lighting.Ranges walks width area pixels from pixel. Pixels that sit next to each
                // other on one controller merge into one range, and a new range starts where the
                // area moves to another controller.
                return ShowRanges(persistant, delay, duration, owner, "Shown on area " + area.Label,
                    new RangeShow { Ranges = Lighting.Ranges(area, pixel, width), Color = color, Effect = blink ? 1 : 0 });
            }
            catch (Exception e)
            {
                return Fail(e.Message + " " + area.Label);
            }
        }

        object HideOnArea(Area area, string name, int pixel, string color, string owner, int? delay)
        {
            if (area == null) return Fail("Unknown area " + name);
            try
            {
                // Only lights overlapping the one pixel are hidden. For example, a light covering
                // pixels 5 to 9 goes off for pixel 7.
                return HideColor(color, owner, delay, Lighting.Within(Lighting.Ranges(area, pixel, 1)), "Hidden on area " + area.Label);
            }
            catch (Exception e)
            {
                return Fail(e.Message + " " + area.Label);
            }
        }

        /// <summary>
        /// Uses the area's stored content ranges, so every light of the color that overlaps any
        /// part of the area is hidden.
        /// </summary>
        object HideColorOnArea(Area area, string name, string color, string owner, int? delay) =>
            area == null ? Fail("Unknown area " + name) : HideColor(color, owner, delay, Lighting.Within(area.Content ?? new List<AreaContent>()), "Hidden on area " + area.Label);

        StandardResponse HideColor(string color, string owner, int? delay, Func<string, Lib.Devices.Light, bool> where, string result)
        {
            // The hide runs now or after the delay, and Ok is returned at once in both cases.
            Lighting.Later(delay, () => Lighting.Hide(color, owner, where));
            return Ok(result);
        }

        /// <summary>
        /// Shows the stored positions of the keys (with their areas' headers where asked); an
        /// unknown key is an Error and nothing is lit.
        /// </summary>
        object ShowKeys(ShowCommon common, params KeyShow[] keys)
        {
            var shows = new List<RangeShow>();
            lock (Store)
            {
                // Every key is looked up before any is lit, so a single unknown key fails the
                // whole request. positions[i] belongs to keys[i].
                var positions = keys.Select(k => Store.FindPositions(k.Key, common.StockroomName)).ToList();
                var unknown = keys.Where((k, i) => positions[i].Count == 0).Select(k => k.Key).ToList();
                if (unknown.Count > 0) return Fail("Unknown key(s): " + string.Join(", ", unknown));
                try
                {
                    for (int i = 0; i < keys.Length; i++)
                    {
                        var key = keys[i];
                        var ranges = new List<AreaContent>();
                        foreach (var position in positions[i])
                        {
                            var area = Store.FindArea(position.AreaID);
                            // key.Width replaces the stored width only when it is set, as
                            // ShowQuantity does.
                            ranges.AddRange(Lighting.Ranges(area, position.Pixel, key.Width ?? position.Width));
                            // The header ranges come from every header whose prefix starts this
                            // area's label, and they are added once for each position.
                            if (key.Header) ranges.AddRange(Lighting.HeaderRanges(Store, area));
                        }
                        shows.Add(new RangeShow { Ranges = ranges, Color = key.Color, Effect = key.Effect, Quantity = key.Quantity });
                    }
                }
                catch (Exception e)
                {
                    // Any exception while building ranges fails the whole request before anything
                    // is lit, naming every key.
                    return Fail(e.Message + " for " + string.Join(", ", keys.Select(k => k.Key)));
                }
            }
            // ShowRanges is called after the lock is released, and the result text lists the keys
            // in request order.
            return ShowRanges(common.Persistant, common.Delay, common.Duration, common.Owner, "Shown " + string.Join(", ", keys.Select(k => k.Key)), shows.ToArray());
        }

        /// <summary>
        /// Runs the shows now or after the delay; when not persistant, first hides each color
        /// (of the owner) where it was shown before.
        /// </summary>
        StandardResponse ShowRanges(bool persistant, int? delay, int? duration, string owner, string result, params RangeShow[] shows)
        {
            Lighting.Later(delay, () =>
            {
                // A non-persistent show first hides each of its colors on all controllers, not
                // just on the ranges about to be lit. This is limited to the owner's lights when
                // an owner is given. Colors compare ignoring case, so Red and RED are hidden once.
                if (!persistant)
                    foreach (var color in shows.Select(s => s.Color).Distinct(StringComparer.OrdinalIgnoreCase)) Lighting.Hide(color, owner);
                // Each range's duration schedules a hide of only the light it lit. When the show
                // is delayed, the duration starts counting after the delay ends.
                foreach (var show in shows) Lighting.Show(show.Ranges, show.Color, show.Effect, owner, duration, show.Quantity);
            });
            return Ok(result);
        }
    }
}

/*
 * Checks what each light request leaves on each LED controller. Results are read back through
 * api.Lit as strings of pixel+width:color:effect:owner, and through api.Leds.Lit as records with
 * Effect, Quantity and Color. Every test disposes the host Setup returns. The expected pixels
 * follow from A.1's second range on 1.2.0 being reversed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GoToLightAPI;
using Xunit;

namespace GoToLight.Tests
{
    public class LightTests
    {
        /// <summary>The areas of AreaPositionTests, a header on B.1 for the areas named A.*, and keys K1 (A.1 pixels 12-13), K2 (A.1 pixel 0), K3 (B.1 pixel 4).</summary>
        static ApiHost Setup()
        {
            var api = new ApiHost();
            AreaPositionTests.AddAreas(api);
            api.Ok(new AddHeader { AreaName = "B.1", AreaPrefix = "A.", HeaderGroup = "A" });
            api.Ok(new SetPositionOnArea { Key = "K1", AreaName = "A.1", Pixel = 12, Width = 2 });
            api.Ok(new SetPositionOnArea { Key = "K2", AreaName = "A.1", Pixel = 0, Width = 1 });
            api.Ok(new SetPositionOnArea { Key = "K3", AreaName = "B.1", Pixel = 4, Width = 1 });
            return api;
        }

        /// <summary>
        /// Looks up an area's ID by label, because several requests take IDs rather than names.
        /// </summary>
        static int AreaID(ApiHost api, string name) => api.Client().Post<List<Area>>(new GetAreas()).Single(a => a.Label == name).AreaID;

        [Fact]
        public void ShowLightsTheKeysControllerPixelsOnAReversedRange()
        {
            using (var api = Setup())
            {
                // K1 covers area pixels 12-13, which on reversed 1.2.0 are 107 and 106. One light
                // therefore starts at 106 with width 2; Blink shows as effect 1, and owner o ends
                // the string.
                api.Ok(new Show { Key = "K1", Color = "FF0000", Blink = true, Persistant = true, Owner = "o" });
                Assert.Equal(new[] { "106+2:FF0000:1:o" }, api.Lit("1.2.0"));
                // K2 and K3 sit on different controllers, so each controller gets its own light.
                api.Ok(new ShowMultiple { Keys = new[] { "K2", "K3" }, Color = "00FF00", Persistant = true });
                Assert.Equal(new[] { "0+1:00FF00:0:" }, api.Lit("1.1.0"));
                Assert.Equal(new[] { "4+1:00FF00:0:" }, api.Lit("1.3.0"));
                // One unknown key fails the whole request: K2 is not lit blue, and 1.1.0 still
                // holds only the green light.
                Assert.Contains("K9", api.Error(new ShowMultiple { Keys = new[] { "K2", "K9" }, Color = "0000FF", Persistant = true }));
                Assert.Single(api.Lit("1.1.0"));

                // The area's positions only: K3 also on A.1 leaves B.1's K3 dark
                api.Ok(new SetPositionOnArea { Key = "K3", AreaName = "A.1", Pixel = 5, Width = 1, Overwrite = false });
                api.Ok(new ShowAllPositionsOfArea { AreaID = AreaID(api, "A.1"), Color = "0000FF" });
                // The filter keeps only the blue lights, since the green ones from earlier persist
                // on 1.1.0.
                Assert.Equal(new[] { "0+1:0000FF:0:", "5+1:0000FF:0:" }, api.Lit("1.1.0").Where(l => l.Contains("0000FF")));
                Assert.DoesNotContain(api.Lit("1.3.0"), l => l.Contains("0000FF"));
            }
        }

        [Fact]
        public void ShowMultipleTakesCommaSeparatedKeysFromThePath()
        {
            using (var api = Setup())
            {
                // The path carries the keys as one comma-separated segment, and both K2 and K3
                // light as they do with the request object.
                Assert.Equal(200, api.Get("/ShowMultiple/K2,K3/00FF00/false/true", ApiHost.User, ApiHost.UserPassword).Status);
                Assert.Equal(new[] { "0+1:00FF00:0:" }, api.Lit("1.1.0"));
                Assert.Equal(new[] { "4+1:00FF00:0:" }, api.Lit("1.3.0"));
            }
        }

        [Fact]
        public void HidesTakeOnlyTheOwnersLightsAndNonPersistantShowsMoveTheColor()
        {
            using (var api = Setup())
            {
                api.Ok(new Show { Key = "K2", Color = "FF0000", Persistant = true, Owner = "a" });
                api.Ok(new ShowOnLedController { LCAddress = "1.1.0", Pixel = 5, Width = 1, Color = "FF0000", Persistant = true, Owner = "b" });
                // A hide with owner b leaves a's K2 light, so both lights remain; only a's own
                // hide removes it.
                api.Ok(new Hide { Key = "K2", Color = "FF0000", Owner = "b" });
                Assert.Equal(2, api.Lit("1.1.0").Length);
                api.Ok(new Hide { Key = "K2", Color = "FF0000", Owner = "a" });
                Assert.Equal(new[] { "5+1:FF0000:0:b" }, api.Lit("1.1.0"));
                // A non-persistant show removes other lights of its color: b's red pixel 5 on
                // 1.1.0 goes out as K3 lights on 1.3.0.
                api.Ok(new Show { Key = "K3", Color = "FF0000", Persistant = false, Owner = "b" });
                Assert.Empty(api.Lit("1.1.0"));
                Assert.Equal(new[] { "4+1:FF0000:0:b" }, api.Lit("1.3.0"));
                // The lowercase color still matches FF0000, so the color comparison ignores case.
                api.Ok(new HideColor { Color = "ff0000" });
                Assert.Empty(api.Lit("1.3.0"));
            }
        }

        [Fact]
        public void AreaCommandsMapAreaPixelsToControllers()
        {
            using (var api = Setup())
            {
                int a1 = AreaID(api, "A.1");
                // Area pixel 11 is offset 1 into the reversed 100-109 range: 109 - 1 = 108.
                api.Ok(new ShowOnArea { AreaID = a1, Pixel = 11, Width = 1, Color = "FFFFFF", Persistant = true });
                Assert.Equal(new[] { "108+1:FFFFFF:0:" }, api.Lit("1.2.0"));
                api.Ok(new ShowOnAreaByName { AreaName = "A.1", Pixel = 0, Width = 1, Color = "FFFFFF", Persistant = true });
                // Hiding takes only a pixel and a color. It clears 108 on 1.2.0, and
                // HideColorOnArea then clears the pixel 0 light on 1.1.0.
                api.Ok(new HideOnAreaByName { AreaName = "A.1", Pixel = 11, Color = "FFFFFF" });
                Assert.Empty(api.Lit("1.2.0"));
                api.Ok(new HideColorOnArea { AreaID = a1, Color = "FFFFFF" });
                Assert.Empty(api.Lit("1.1.0"));
                Assert.Contains("Z.9", api.Error(new ShowOnAreaByName { AreaName = "Z.9", Color = "FFFFFF" }));
                // A.1 has pixels 0-19, so pixel 20 is refused.
                Assert.NotNull(api.Error(new ShowOnArea { AreaID = a1, Pixel = 20, Width = 1, Color = "FFFFFF" }));

                api.Ok(new ShowArea { AreaID = AreaID(api, "B.1"), ColorStart = "000000", ColorStop = "FF8000", Duration = 60 });
                // B.1's five pixels step from ColorStart to ColorStop in quarters, and each
                // channel drops its fraction. Red at pixel 1 is 255 / 4 = 63.75, shown as 3F, and
                // green is 128 / 4 = 32, shown as 20.
                Assert.Equal(new[] { "0+1:000000:0:", "1+1:3F2000:0:", "2+1:7F4000:0:", "3+1:BF6000:0:", "4+1:FF8000:0:" }, api.Lit("1.3.0"));
                api.Ok(new AllOff());
                Assert.Empty(api.Lit("1.3.0"));
            }
        }

        [Fact]
        public void QuantitiesLightLedsOrGoToTheDisplay()
        {
            using (var api = Setup())
            {
                api.Ok(new ShowQuantity { Key = "K2", Color = "00FF00", Quantity = 3, Persistant = true, ForceBlink = true });
                // Quantity 3 lights three LEDs from K2's pixel 0, and ForceBlink gives effect 1.
                Assert.Equal(new[] { "0+3:00FF00:1:" }, api.Lit("1.1.0"));
                api.Ok(new ShowQuantityOnDisplay { Key = "K3", Color = "0000FF", Quantity = 7, Persistant = true });
                // On the display variant the quantity 7 is carried in the light's Quantity.
                Assert.Equal(7, api.Leds.Lit("1.3.0").Single().Quantity);
                api.Ok(new ShowQuantityMultipleEx { Persistant = true, Values = new[] { new KeyQuantityColorInfo { Key = "K1", Color = "FF00FF", Quantity = 4 } } });
                Assert.Equal(4, api.Leds.Lit("1.2.0").Single().Quantity);
                // Quantities arrive as strings, and one that is not a number is refused.
                api.Ok(new CS01GenericCall { Positions = new[] { "K2" }, Quantities = new[] { "9" }, Color = "123456" });
                Assert.Equal(9, api.Leds.Lit("1.1.0").Single(l => l.Color == "123456").Quantity);
                Assert.NotNull(api.Error(new CS01GenericCall { Positions = new[] { "K2" }, Quantities = new[] { "x" }, Color = "123456" }));
                api.Ok(new ShowEffect { Key = "K3", Color = "ABCDEF", Effect = 5, Persistant = true });
                Assert.Contains("4+1:ABCDEF:5:", api.Lit("1.3.0"));
            }
        }

        [Theory]
        [InlineData(HeaderMode.on, 2)]
        [InlineData(HeaderMode.once, 1)]
        [InlineData(HeaderMode.off, 0)]
        public void PredictiveLightsHeadersByMode(HeaderMode mode, int headers)
        {
            using (var api = Setup())
            {
                // The blink key lights with effect 1 and quantity 6, the steady key with effect 0.
                // B.1's five pixels light as the A.* header once per key with on, once in total
                // with once, and never with off.
                api.Ok(new ShowPredictiveEx { BlinkKey = "K2", QtyBlinkKey = 6, SteadyKey = "K1", Color = "FF0000", ShowHeader = mode, Owner = "p" });
                var blinking = api.Leds.Lit("1.1.0").Single();
                Assert.Equal((1, 6), (blinking.Effect, blinking.Quantity));
                Assert.Equal(0, api.Leds.Lit("1.2.0").Single().Effect);
                Assert.Equal(headers, api.Lit("1.3.0").Count(l => l.StartsWith("0+5:FF0000:")));
            }
        }

        [Fact]
        public void DelayRunsLaterAndDurationHidesWhenItEnds()
        {
            using (var api = Setup())
            {
                // Delay holds K2 back, while Duration lights K3 at once. After the 1.6 s sleep,
                // which is past both values of 1, K2 is lit and K3 is gone.
                api.Ok(new Show { Key = "K2", Color = "FF0000", Persistant = true, Delay = 1 });
                api.Ok(new Show { Key = "K3", Color = "FF0000", Persistant = true, Duration = 1 });
                Assert.Empty(api.Lit("1.1.0"));
                Assert.Single(api.Lit("1.3.0"));
                Thread.Sleep(1600);
                Assert.Single(api.Lit("1.1.0"));
                Assert.Empty(api.Lit("1.3.0"));
            }
        }
    }
}

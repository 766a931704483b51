/*
 * Runs the area, stockroom, position, header and LED-issue requests against a live ApiHost, then
 * checks the area pixel maths directly on Area and Lighting. Most tests start from AddAreas, which
 * other test classes call as well, so the numbers they expect depend on its three ranges and
 * labels. Describe flattens a GetAreas result into one string, so one assertion compares order,
 * labels, ranges and the reverse flag together. Every test disposes its host, and one test
 * restarts the host to show that areas and positions are kept.
 */
using System.Collections.Generic;
using System.Linq;
using GoToLightAPI;
using GoToLightAPI.Lib.Common;
using Xunit;

namespace GoToLight.Tests
{
    public class AreaPositionTests
    {
        /// <summary>Area A.1: 1.1.0 pixels 0-9 then 1.2.0 pixels 100-109 reversed; area B.1: 1.3.0 pixels 0-4.</summary>
        internal static void AddAreas(ApiHost api)
        {
            // A.1 spans 20 area pixels. Pixels 0-9 fall on 1.1.0 and 10-19 on 1.2.0, counted down
            // from 109, as the ComputePosition test below traces; B.1 has five pixels.
            api.Ok(new AddNodeToArea { Area = "A.1", LCAddress = "1.1.0", PixelStart = 0, PixelStop = 9 });
            api.Ok(new AddNodeToArea { Area = "A.1", LCAddress = "1.2.0", PixelStart = 100, PixelStop = 109, Reverse = true });
            api.Ok(new AddNodeToArea { Area = "B.1", LCAddress = "1.3.0", PixelStart = 0, PixelStop = 4 });
        }

        /// <summary>
        /// Each area becomes Label=ranges, with ranges joined by commas, areas joined by spaces and
        /// r marking a reversed range, e.g. A.1=1.1.0:0-9,1.2.0:100-109r.
        /// </summary>
        static string Describe(List<Area> areas) =>
            string.Join(" ", areas.Select(a => a.Label + "=" + string.Join(",", a.Content.Select(c => $"{c.LCAddress}:{c.PixelStart}-{c.PixelStop}{(c.Reverse ? "r" : "")}"))));

        [Fact]
        public void AreasAreAddedInOrderAndKeptAcrossARestart()
        {
            var api = new ApiHost();
            AddAreas(api);
            // Areas come back in the order they were added, and A.1's two ranges keep their order
            // and reverse flag.
            Assert.Equal("A.1=1.1.0:0-9,1.2.0:100-109r B.1=1.3.0:0-4", Describe(api.Client().Post<List<Area>>(new GetAreas())));
            api.Ok(new SetPositionOnArea { Key = "K1", AreaName = "A.1", Pixel = 12, Width = 2 });
            // The host from Restart is used from here on; the unchanged string and the single K1
            // position show that both areas and positions outlived the restart.
            using (api = api.Restart())
            {
                Assert.Equal("A.1=1.1.0:0-9,1.2.0:100-109r B.1=1.3.0:0-4", Describe(api.Client().Post<List<Area>>(new GetAreas())));
                Assert.Equal("K1", api.Client().Post<List<Position>>(new GetAllPositions()).Single().Key);
            }
        }

        [Fact]
        public void AreasCanBeSavedDefinedAndRemoved()
        {
            using (var api = new ApiHost())
            {
                AddAreas(api);
                var a1 = api.Client().Post<List<Area>>(new GetAreas()).First();
                // The fetched area is renamed and saved with SaveArea. The expected order B.1,
                // A.2, C.1 shows the saved area listed after the untouched B.1.
                a1.Label = "A.2";
                api.Ok(new SaveArea { Area = a1 });
                api.Ok(new AddArea { Name = "C.1" });
                Assert.NotNull(api.Error(new AddArea { Name = "C.1" }));
                Assert.Equal(new[] { "B.1", "A.2", "C.1" }, api.Client().Post<List<Area>>(new GetAreas()).Select(a => a.Label));
                api.Ok(new RemoveArea { ID = a1.AreaID.ToString() });
                // Removing the same ID a second time fails, so removal reports an ID it no longer
                // knows.
                Assert.NotNull(api.Error(new RemoveArea { ID = a1.AreaID.ToString() }));
                // DefineAreas replaces every existing area: only D.1 remains, and its unset
                // PixelStart reads back as 0.
                api.Ok(new DefineAreas { Areas = new[] { new Area { Label = "D.1", Content = new List<AreaContent> { new AreaContent { LCAddress = "9.9.9", PixelStop = 3 } } } } });
                Assert.Equal("D.1=9.9.9:0-3", Describe(api.Client().Post<List<Area>>(new GetAreas())));
                api.Ok(new RemoveAllAreas());
                Assert.Empty(api.Client().Post<List<Area>>(new GetAreas()));
            }
        }

        [Fact]
        public void StockroomsHoldAreasAndFilterLookups()
        {
            using (var api = new ApiHost())
            {
                api.Ok(new AddStockroom { Name = "S1" });
                // After the rename, later requests can find the stockroom only as North.
                api.Ok(new RenameStockroom { FormerName = "S1", NewName = "North" });
                api.Ok(new AssignBCToStockroom { StockroomName = "North", BCMacAddress = "00:11:22:33:44:55" });
                // N.1 and N.2 belong to North, while AddAreas' three areas belong to no stockroom,
                // so the filtered list has two areas and the unfiltered one has four.
                api.Ok(new AddNodeToArea { Area = "N.1", LCAddress = "2.1.0", PixelStop = 9, StockroomName = "North" });
                api.Ok(new AddArea { Name = "N.2", StockroomName = "North" });
                AddAreas(api);
                Assert.NotNull(api.Error(new AddArea { Name = "X", StockroomName = "Nowhere" }));
                var stockroom = api.Client().Post<List<Stockroom>>(new GetStockrooms()).Single();
                Assert.Equal(("North", "00:11:22:33:44:55"), (stockroom.Name, stockroom.BC.Single()));
                Assert.Equal(new[] { "N.1", "N.2" }, api.Client().Post<List<Area>>(new GetAreas { StockroomName = "North" }).Select(a => a.Label));
                Assert.Equal(4, api.Client().Post<List<Area>>(new GetAreas()).Count);

                api.Ok(new SetPositionOnArea { Key = "K", AreaName = "A.1", Pixel = 1, Width = 1 });
                // Key K is set once outside any stockroom and once in North. The North lookup sees
                // only N.1, and the unfiltered count of 2 shows this call left the A.1 position in
                // place.
                api.Ok(new SetPositionOnArea { Key = "K", AreaName = "N.1", Pixel = 1, Width = 1, StockroomName = "North" });
                Assert.Equal("N.1", api.Client().Post<List<Position>>(new GetPositions { Key = "K", StockroomName = "North" }).Single().AreaLabel);
                // A.1 is not in North, so naming it together with that stockroom is refused.
                Assert.NotNull(api.Error(new SetPositionOnArea { Key = "K", AreaName = "A.1", StockroomName = "North" }));
                Assert.Equal(2, api.Client().Post<List<Position>>(new GetPositions { Key = "K" }).Count);
                api.Ok(new RemoveStockroom { Name = "North" });
                Assert.NotNull(api.Error(new RemoveStockroom { Name = "North" }));
            }
        }

        [Fact]
        public void PositionsFollowOverwriteAndRefuseUnknownAreas()
        {
            using (var api = new ApiHost())
            {
                AddAreas(api);
                int a1 = api.Client().Post<List<Area>>(new GetAreas()).First().AreaID;
                api.Ok(new SetPosition { Key = "K1", AreaID = a1, Pixel = 1, Width = 2 });
                // Setting K1 again on the same area moves it from pixel 1 to 5. Overwrite = false
                // on B.1 adds a second position, giving A.1:5 and B.1:0.
                api.Ok(new SetPosition { Key = "K1", AreaID = a1, Pixel = 5, Width = 2 });
                api.Ok(new SetPositionOnArea { Key = "K1", AreaName = "B.1", Pixel = 0, Width = 1, Overwrite = false });
                Assert.Equal(new[] { "A.1:5", "B.1:0" }, api.Client().Post<List<Position>>(new GetPositions { Key = "K1" }).Select(p => p.AreaLabel + ":" + p.Pixel));
                api.Ok(new SetPositions { Positions = new[] { new Position { Key = "K2", AreaLabel = "B.1", Pixel = 3, Width = 1 } } });
                // Each refusal names the unknown area label or ID in its message.
                Assert.Contains("Z.9", api.Error(new SetPositions { Positions = new[] { new Position { Key = "K3", AreaLabel = "Z.9" } } }));
                Assert.Contains("999", api.Error(new SetPosition { Key = "K4", AreaID = 999 }));
                Assert.Contains("Z.9", api.Error(new SetPositionOnArea { Key = "K4", AreaName = "Z.9" }));
                Assert.Equal(new[] { "K1/A.1", "K1/B.1", "K2/B.1" }, api.Client().Post<List<Position>>(new GetAllPositions()).Select(p => p.Key + "/" + p.AreaLabel));
                api.Ok(new RemovePosition { Key = "K1" });
                // The second call fails, which shows the first removed both of K1's positions.
                Assert.NotNull(api.Error(new RemovePosition { Key = "K1" }));
                api.Ok(new RemoveAllPositions());
                Assert.Empty(api.Client().Post<List<Position>>(new GetAllPositions()));
            }
        }

        [Fact]
        public void HeadersNeedAKnownArea()
        {
            using (var api = new ApiHost())
            {
                AddAreas(api);
                // A header must sit on an existing area, and the message names the missing one.
                Assert.Contains("H.9", api.Error(new AddHeader { AreaName = "H.9", AreaPrefix = "A.", HeaderGroup = "A" }));
                api.Ok(new AddHeader { AreaName = "B.1", AreaPrefix = "A.", HeaderGroup = "A" });
                api.Ok(new RemoveAllHeaders());
            }
        }

        [Fact]
        public void LedIssuesAreSetUpdatedByKeyAndRemoved()
        {
            using (var api = new ApiHost())
            {
                api.Ok(new SetOrUpdatePositionsToFix { LedIssue = new LedIssue { PositionKey = "K1", Reason = LedIssueReason.BROKEN } });
                // A second call for the same PositionKey updates the issue instead of adding one,
                // so Single holds, and MISPLACED | BROKEN compares equal to 3.
                api.Ok(new SetOrUpdatePositionsToFix { LedIssue = new LedIssue { PositionKey = "K1", Reason = LedIssueReason.MISPLACED | LedIssueReason.BROKEN, Note = "n" } });
                var issue = api.Client().Post<List<LedIssue>>(new GetPositionsToFix()).Single();
                Assert.Equal((LedIssueReason)3, issue.Reason);
                api.Ok(new RemovePositionToFix { PositionKey = "K1" });
                Assert.NotNull(api.Error(new RemovePositionToFix { PositionKey = "K1" }));
            }
        }

        [Fact]
        public void ComputePositionAndRangesCrossTwoRangesOneReversed()
        {
            // Area pixels run 0-9 on A and 10-19 on B. B is reversed, so area pixel 10 is B's 109
            // and area pixel 19 is its 100.
            var area = new Area
            {
                Content = new List<AreaContent>
                {
                    new AreaContent { LCAddress = "A", PixelStart = 0, PixelStop = 9 },
                    new AreaContent { LCAddress = "B", PixelStart = 100, PixelStop = 109, Reverse = true },
                }
            };
            area.ComputePosition(9, out string node, out int pixel);
            Assert.Equal(("A", 9), (node, pixel));
            // Area pixel 12 is offset 2 into B; reversed, that is 109 - 2 = 107.
            area.ComputePosition(12, out node, out pixel);
            Assert.Equal(("B", 107), (node, pixel));
            // Area pixel 20 lies past the 20 pixels of both ranges, so ComputePosition throws.
            Assert.Throws<System.Exception>(() => area.ComputePosition(20, out node, out pixel));
            // Five pixels from 8 cover area pixels 8-12: 8-9 on A, and 10-12 on B, which reversed
            // are 109, 108 and 107, given as 107-109.
            Assert.Equal(new[] { "A:8-9", "B:107-109" }, Lighting.Ranges(area, 8, 5).Select(r => $"{r.LCAddress}:{r.PixelStart}-{r.PixelStop}"));
        }
    }
}

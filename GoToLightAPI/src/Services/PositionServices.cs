/*
 * Keeps the store's positions, each a key placed on a pixel and width of an area, and the list of
 * LED issues to fix. The three set requests find the area in different ways: by ID among a
 * stockroom's areas, by name, or by each position's AreaLabel. All of them then go through Set,
 * which by default replaces the positions already held under the same key. Changes run inside
 * Change under the store lock and are saved afterwards, and reads take the lock themselves.
 */
using System.Collections.Generic;
using System.Linq;

namespace GoToLightAPI.Services
{
    /// <summary>Positions (keys naming pixels of an area) and the LEDs to fix.</summary>
    public class PositionServices : ServiceBase
    {
        public object Any(SetPosition request) => Change(() =>
        {
            var area = Store.AreasIn(request.StockroomName).FirstOrDefault(a => a.AreaID == request.AreaID);
            return area == null ? Fail("Unknown area " + request.AreaID) : Set(request.Key, area, request.Pixel, request.Width, request.StockroomName, request.Overwrite);
        });

        public object Any(SetPositionOnArea request) => Change(() =>
        {
            var area = Store.FindArea(request.AreaName, request.StockroomName);
            return area == null ? Fail("Unknown area " + request.AreaName) : Set(request.Key, area, request.Pixel, request.Width, request.StockroomName, request.Overwrite);
        });

        /// <summary>Sets each position on the area named by its AreaLabel; those on an unknown area make the Error.</summary>
        public object Any(SetPositions request) => Change(() =>
        {
            var errors = new List<string>();
            // A null Positions array is treated as empty, which answers Ok with "0 position(s)
            // set".
            foreach (var position in request.Positions ?? new Position[0])
            {
                var area = Store.FindArea(position.AreaLabel, request.StockroomName);
                // A position on an unknown area is skipped and reported while the others are still
                // set and saved. For example, 3 positions with 1 bad area set 2 and answer a Fail
                // naming the bad one.
                if (area == null) errors.Add("Unknown area " + position.AreaLabel + " for " + position.Key);
                else Set(position.Key, area, position.Pixel, position.Width, request.StockroomName, request.Overwrite);
            }
            return errors.Count > 0 ? Fail(string.Join("; ", errors)) : Ok((request.Positions?.Length ?? 0) + " position(s) set");
        });

        public object Any(RemovePosition request) => Change(() =>
        {
            var positions = Store.FindPositions(request.Key, request.StockroomName);
            // The positions are found first and then removed by membership, so the count below is
            // what was found; finding none is a Fail.
            Store.Positions.RemoveAll(positions.Contains);
            return positions.Count == 0 ? Fail("Unknown key " + request.Key) : Ok(positions.Count + " position(s) removed");
        });

        public object Any(RemoveAllPositions request) => Change(() =>
        {
            int count = Store.Positions.Count;
            // The count is taken before Clear, which empties every position in the store.
            Store.Positions.Clear();
            return Ok(count + " position(s) removed");
        });

        public object Any(GetPositions request)
        {
            lock (Store) return Store.FindPositions(request.Key, request.StockroomName);
        }

        public object Any(GetAllPositions request)
        {
            lock (Store) return Store.WithAreaLabels(Store.Positions);
        }

        public object Any(GetPositionsToFix request)
        {
            // ToList answers with a copy of the issues taken while the lock is held.
            lock (Store) return Store.LedIssues.ToList();
        }

        public object Any(SetOrUpdatePositionsToFix request) => Change(() =>
        {
            if (request.LedIssue == null) return Fail("No LED issue given");
            // At most one issue is kept per position key, because the old ones for that key are
            // removed before the new one is added.
            Store.LedIssues.RemoveAll(i => i.PositionKey == request.LedIssue.PositionKey);
            Store.LedIssues.Add(request.LedIssue);
            return Ok("LED issue set for " + request.LedIssue.PositionKey);
        });

        /// <summary>
        /// Removing nothing answers a Fail.
        /// </summary>
        public object Any(RemovePositionToFix request) => Change(() =>
            Store.LedIssues.RemoveAll(i => i.PositionKey == request.PositionKey) == 0 ? Fail("No LED issue for " + request.PositionKey) : Ok("LED issue removed for " + request.PositionKey));

        /// <summary>Overwrite null or true first removes the positions with the same key.</summary>
        StandardResponse Set(string key, Area area, int pixel, int width, string stockroomName, bool? overwrite)
        {
            // Only overwrite false keeps the existing positions under the key, so the key can then
            // hold several positions; null and true replace them.
            if (overwrite != false)
            {
                var same = Store.FindPositions(key, stockroomName);
                Store.Positions.RemoveAll(same.Contains);
            }
            // The area's label is copied into the position when it is set.
            Store.Positions.Add(new Position { ID = Store.NextID(), Key = key, AreaID = area.AreaID, AreaLabel = area.Label, Pixel = pixel, Width = width });
            return Ok("Position " + key + " set on area " + area.Label);
        }
    }
}

/*
 * Request handlers for areas, headers and stockrooms that read and edit the shared Store. Lookups
 * read under lock (Store) and return new lists; each change runs inside Change and reports its
 * result through Ok or Fail. An area belongs to a stockroom through StockroomID, or to none when
 * that is null. IDs come from the store's single LastID counter, which is shared by areas,
 * contents, headers and stockrooms. In this file, NewArea and AddWithIDs are the only code that
 * adds areas, and both keep the counter at or above the IDs they use.
 */
using System.Collections.Generic;
using System.Linq;

namespace GoToLightAPI.Services
{
    /// <summary>Areas, their headers, and the stockrooms that hold them.</summary>
    public class AreaServices : ServiceBase
    {
        public object Any(GetAreas request)
        {
            // AreasIn returns a new list, built while the lock is held. An unknown stockroom name
            // gives an empty list, and no name gives every area.
            lock (Store) return Store.AreasIn(request.StockroomName);
        }

        public object Any(AddArea request) => Change(() =>
        {
            // Names are checked only within the given stockroom, so the same name may exist in
            // another one. With no stockroom name, the check covers all areas.
            if (Store.FindArea(request.Name, request.StockroomName) != null) return Fail("Area " + request.Name + " already exists");
            var area = NewArea(request.Name, request.StockroomName, out string error);
            return error != null ? Fail(error) : Ok("Area " + area.Label + " added with ID " + area.AreaID);
        });

        public object Any(RemoveArea request) => Change(() =>
        {
            // A non-numeric ID parses as 0 and can then match only an area whose AreaID is 0.
            int.TryParse(request.ID, out int id);
            return Store.Areas.RemoveAll(a => a.AreaID == id) == 0 ? Fail("Unknown area " + request.ID) : Ok("Area " + request.ID + " removed");
        });

        public object Any(RemoveAllAreas request) => Change(() =>
        {
            int count = Store.Areas.Count;
            // Headers, positions and stockrooms are left as they are, and positions keep their
            // AreaID.
            Store.Areas.Clear();
            return Ok(count + " area(s) removed");
        });

        public object Any(SaveArea request) => Change(() =>
        {
            if (request.Area == null) return Fail("No area given");
            // Removing by ID first makes this a replace-or-add: an area with the same ID is
            // swapped for the new one. An AreaID of 0 gets a fresh ID in AddWithIDs.
            Store.Areas.RemoveAll(a => a.AreaID == request.Area.AreaID);
            AddWithIDs(request.Area);
            return Ok("Area " + request.Area.Label + " saved with ID " + request.Area.AreaID);
        });

        public object Any(DefineAreas request) => Change(() =>
        {
            // The whole list is replaced. Areas that come with IDs keep them, the others get new
            // ones, and a null list leaves no areas at all.
            Store.Areas.Clear();
            foreach (var area in request.Areas ?? new Area[0]) AddWithIDs(area);
            return Ok(Store.Areas.Count + " area(s) defined");
        });

        /// <summary>Creates the area when it is new; the node goes after its content.</summary>
        public object Any(AddNodeToArea request) => Change(() =>
        {
            string error = null;
            // error stays null when the area already exists. NewArea sets it only when the named
            // stockroom is unknown, which is the one case where area ends up null.
            var area = Store.FindArea(request.Area, request.StockroomName) ?? NewArea(request.Area, request.StockroomName, out error);
            if (area == null) return Fail(error);
            // Pos is the content count before this node is added, so nodes are numbered 0, 1, 2 in
            // the order they arrive. The node's ID comes from the shared counter.
            area.Content.Add(new AreaContent
            {
                ID = Store.NextID(), AreaID = area.AreaID, Pos = area.Content.Count, LCAddress = request.LCAddress,
                PixelStart = request.PixelStart, PixelStop = request.PixelStop, Reverse = request.Reverse
            });
            return Ok("Node " + request.LCAddress + " added to area " + area.Label);
        });

        /// <summary>The header takes the controller ranges of the area named AreaName.</summary>
        public object Any(AddHeader request) => Change(() =>
        {
            var area = Store.FindArea(request.AreaName, request.StockroomName);
            if (area == null) return Fail("Unknown area " + request.AreaName);
            // Adds one header per content range of the named area, all with the same prefix. An
            // area without content adds none but still reports success. The header holds copies of
            // the values, so later edits to the area do not move it.
            foreach (var content in area.Content ?? new List<AreaContent>())
                Store.Headers.Add(new Header { HeaderID = Store.NextID(), LCAddress = content.LCAddress, PixelStart = content.PixelStart, PixelStop = content.PixelStop, AreaPrefix = request.AreaPrefix });
            return Ok("Header " + request.AreaName + " added for " + request.AreaPrefix);
        });

        public object Any(RemoveAllHeaders request) => Change(() =>
        {
            int count = Store.Headers.Count;
            Store.Headers.Clear();
            return Ok(count + " header(s) removed");
        });

        public object Any(GetStockrooms request)
        {
            lock (Store) return Store.Stockrooms.ToList();
        }

        public object Any(AddStockroom request) => Change(() =>
        {
            if (Store.FindStockroom(request.Name) != null) return Fail("Stockroom " + request.Name + " already exists");
            // BC starts as an empty list so that AssignBCToStockroom can add to it.
            Store.Stockrooms.Add(new Stockroom { StockroomID = Store.NextID(), Name = request.Name, BC = new List<string>() });
            return Ok("Stockroom " + request.Name + " added");
        });

        /// <summary>
        /// Areas of a removed stockroom keep their StockroomID. AreasIn then no longer finds them
        /// by any stockroom name, but still lists them when no name is given.
        /// </summary>
        public object Any(RemoveStockroom request) => Change(() =>
            Store.Stockrooms.RemoveAll(s => s.Name == request.Name) == 0 ? Fail("Unknown stockroom " + request.Name) : Ok("Stockroom " + request.Name + " removed"));

        public object Any(RenameStockroom request) => Change(() =>
        {
            var stockroom = Store.FindStockroom(request.FormerName);
            if (stockroom == null) return Fail("Unknown stockroom " + request.FormerName);
            // Areas refer to the stockroom by ID, so they follow the rename.
            stockroom.Name = request.NewName;
            return Ok("Stockroom " + request.FormerName + " renamed " + request.NewName);
        });

        public object Any(AssignBCToStockroom request) => Change(() =>
        {
            var stockroom = Store.FindStockroom(request.StockroomName);
            if (stockroom == null) return Fail("Unknown stockroom " + request.StockroomName);
            // BC may be null here, so it is created before adding. Nothing stops the same MAC
            // address from being added twice.
            stockroom.BC = stockroom.BC ?? new List<string>();
            stockroom.BC.Add(request.BCMacAddress);
            return Ok("Bus controller " + request.BCMacAddress + " assigned to " + request.StockroomName);
        });

        Area NewArea(string name, string stockroomName, out string error)
        {
            error = null;
            var stockroom = Store.FindStockroom(stockroomName);
            // An empty name means no stockroom, and the area gets a null StockroomID. A non-empty
            // unknown name returns null with the error, adds nothing and takes no ID.
            if (!string.IsNullOrEmpty(stockroomName) && stockroom == null)
            {
                error = "Unknown stockroom " + stockroomName;
                return null;
            }
            var area = new Area { AreaID = Store.NextID(), Label = name, StockroomID = stockroom?.StockroomID, Content = new List<AreaContent>() };
            Store.Areas.Add(area);
            return area;
        }

        /// <summary>Adds the area, giving it and its contents IDs where they have none.</summary>
        void AddWithIDs(Area area)
        {
            // 0 marks a missing ID; any other ID is kept as given.
            if (area.AreaID == 0) area.AreaID = Store.NextID();
            area.Content = area.Content ?? new List<AreaContent>();
            foreach (var content in area.Content)
            {
                if (content.ID == 0) content.ID = Store.NextID();
                // Each content is tied to this area's ID, even if it came with a different AreaID.
                content.AreaID = area.AreaID;
            }
            // Raises LastID to the largest ID seen, so later NextID calls do not hand out a given
            // ID again. For example, LastID 10, an area given ID 25 and a content given ID 30 set
            // LastID to 30, so the next ID is 31.
            Store.LastID = area.Content.Select(c => c.ID).Concat(new[] { area.AreaID, Store.LastID }).Max();
            Store.Areas.Add(area);
        }
    }
}

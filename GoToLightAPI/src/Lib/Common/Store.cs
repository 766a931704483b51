using System.Collections.Generic;
using System.IO;
using System.Linq;
using ServiceStack.Text;

namespace GoToLightAPI.Lib.Common
{
    /// <summary>
    /// Everything the API keeps, in one JSON file that is written again after each change. Callers
    /// lock the store while they read or change it.
    /// </summary>
    public class Store
    {
        string file;

        public List<Area> Areas { get; set; } = new List<Area>();
        public List<Position> Positions { get; set; } = new List<Position>();
        public List<Header> Headers { get; set; } = new List<Header>();
        public List<Stockroom> Stockrooms { get; set; } = new List<Stockroom>();
        public List<Mission> Missions { get; set; } = new List<Mission>();
        public List<Callback> Callbacks { get; set; } = new List<Callback>();
        public List<LedIssue> LedIssues { get; set; } = new List<LedIssue>();
        public int LastID { get; set; }                 // Last ID given to an area, content, position, header, stockroom or mission

        public static Store Load(string file)
        {
            var store = File.Exists(file) ? JsonSerializer.DeserializeFromString<Store>(File.ReadAllText(file)) : new Store();
            store.file = file;
            return store;
        }

        public void Save() => File.WriteAllText(file, JsonSerializer.SerializeToString(this));

        public int NextID() => ++LastID;

        public Stockroom FindStockroom(string name) => Stockrooms.FirstOrDefault(s => s.Name == name);

        /// <summary>The areas of the named stockroom (none when it is unknown), or all areas when no name is given.</summary>
        public List<Area> AreasIn(string stockroomName)
        {
            if (string.IsNullOrEmpty(stockroomName)) return Areas.ToList();
            var stockroom = FindStockroom(stockroomName);
            return Areas.Where(a => stockroom != null && a.StockroomID == stockroom.StockroomID).ToList();
        }

        public Area FindArea(string name, string stockroomName) => AreasIn(stockroomName).FirstOrDefault(a => a.Label == name);

        public Area FindArea(int areaID) => Areas.FirstOrDefault(a => a.AreaID == areaID);

        /// <summary>The positions stored under the key in the stockroom's areas, their AreaLabel filled.</summary>
        public List<Position> FindPositions(string key, string stockroomName)
        {
            var areaIDs = AreasIn(stockroomName).Select(a => a.AreaID).ToList();
            return WithAreaLabels(Positions.Where(p => p.Key == key && areaIDs.Contains(p.AreaID)));
        }

        public List<Position> WithAreaLabels(IEnumerable<Position> positions)
        {
            var list = positions.ToList();
            foreach (var position in list) position.AreaLabel = FindArea(position.AreaID)?.Label;
            return list;
        }

        /// <summary>The controllers of these areas' contents, and of the headers when all areas are meant.</summary>
        public List<string> Controllers(IEnumerable<Area> areas, bool withHeaders)
        {
            var addresses = areas.SelectMany(a => a.Content ?? new List<AreaContent>()).Select(c => c.LCAddress);
            if (withHeaders) addresses = addresses.Concat(Headers.Select(h => h.LCAddress));
            return addresses.Distinct().ToList();
        }
    }
}

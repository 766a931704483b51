/*
 * Serves mission requests against the shared store: creating missions, adding lines, listing,
 * deleting, starting and ending them. Each request that changes missions runs inside Change, so it
 * holds the store lock and the store is saved afterwards, even when the answer is a Fail. The read
 * requests take the same lock themselves. Missions are found by name with Find, and Create gives
 * each one a new ID from the store. Starting a mission fills each line's positions from the store,
 * and lists answer with copies of the missions whose lines are left out unless asked for.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GoToLightAPI.Services
{
    /// <summary>Missions: pick lists, their lines, their start and end.</summary>
    public class MissionServices : ServiceBase
    {
        public object Any(MissionCreate request) => Change(() =>
        {
            // Names are unique because this check runs before Create, so a duplicate name answers
            // a Fail and adds nothing.
            if (Find(request.Name) != null) return Fail("Mission " + request.Name + " already exists");
            Create(request.Name, request.Info, request.DeleteWhenCompleted, request.Owner, request.FinderKey);
            return Ok("Mission " + request.Name + " created");
        });

        /// <summary>Adds a line, creating the mission when it is new.</summary>
        public object Any(MissionAddDetail request) => Change(() =>
        {
            // An unknown name creates the mission with only its name and info, leaving
            // delete-when-complete, owner and finder key null. Lines are appended without checking
            // for a repeated reference.
            var mission = Find(request.MissionName) ?? Create(request.MissionName, request.MissionInfo, null, null, null);
            mission.Details.Add(new MissionDetail
            {
                Reference = request.Reference, Label = request.Label, Quantity = request.Quantity, Tray = request.Tray, StockLocation = request.StockLocation
            });
            return Ok("Line " + request.Reference + " added to mission " + mission.Name);
        });

        public object Any(MissionGetList request)
        {
            lock (Store)
            {
                // IncludeStartedMissions false drops missions that are begun but not ended
                // (DateBegin set, DateEnd null), and IncludeEndedMissions false drops those with
                // an end date; null keeps them, so with both false only missions not yet started
                // remain. Lines are sent only when WithDetails is true.
                return Store.Missions
                    .Where(m => request.IncludeStartedMissions != false || m.DateBegin == null || m.DateEnd != null)
                    .Where(m => request.IncludeEndedMissions != false || m.DateEnd == null)
                    .Select(m => Copy(m, request.WithDetails == true)).ToList();
            }
        }

        public object Any(MissionGetSimpleList request)
        {
            lock (Store) return Store.Missions.Select(m => Copy(m, false)).ToList();
        }

        /// <summary>
        /// RemoveAll removes every mission with that name, and a count of zero becomes the Fail.
        /// </summary>
        public object Any(MissionDelete request) => Change(() =>
            Store.Missions.RemoveAll(m => m.Name == request.MissionName) == 0 ? Fail("Unknown mission " + request.MissionName) : Ok("Mission " + request.MissionName + " deleted"));

        /// <summary>Sets the start date and owner, and each line's positions from those keyed by its reference.</summary>
        public object Any(MissionStart request) => Change(() =>
        {
            var mission = Find(request.Name);
            if (mission == null) return Fail("Unknown mission " + request.Name);
            mission.DateBegin = DateTime.Now;
            mission.Owner = request.Owner;
            // Each line's positions are replaced by those the store finds for its reference in the
            // named stockroom, so positions set later reach the line only when the mission is
            // started again.
            foreach (var detail in mission.Details) detail.Positions = Store.FindPositions(detail.Reference, request.StockroomName);
            return Ok("Mission " + request.Name + " started");
        });

        /// <summary>Sets the end date; the mission is deleted when it is to be deleted once complete.</summary>
        public object Any(MissionEnd request) => Change(() =>
        {
            var mission = Find(request.Name);
            if (mission == null) return Fail("Unknown mission " + request.Name);
            mission.DateEnd = DateTime.Now;
            // DeleteWhenComplete is nullable, and only true deletes; null and false keep the ended
            // mission in the list.
            if (mission.DeleteWhenComplete == true)
            {
                Store.Missions.Remove(mission);
                return Ok("Mission " + request.Name + " ended and deleted");
            }
            return Ok("Mission " + request.Name + " ended");
        });

        /// <summary>
        /// Callers hold the store lock through Change. Returns the first mission with exactly that
        /// name, or null.
        /// </summary>
        Mission Find(string name) => Store.Missions.FirstOrDefault(m => m.Name == name);

        Mission Create(string name, string info, bool? deleteWhenComplete, string owner, string finderKey)
        {
            var mission = new Mission
            {
                ID = Store.NextID(), Name = name, Info = info, DeleteWhenComplete = deleteWhenComplete, Owner = owner, FinderKey = finderKey, Details = new List<MissionDetail>()
            };
            Store.Missions.Add(mission);
            return mission;
        }

        /// <summary>
        /// With details the copy holds the same Details list as the stored mission rather than a
        /// new one; without details it is null.
        /// </summary>
        static Mission Copy(Mission m, bool withDetails) => new Mission
        {
            ID = m.ID, Name = m.Name, Info = m.Info, DeleteWhenComplete = m.DeleteWhenComplete, DateBegin = m.DateBegin, DateEnd = m.DateEnd,
            Owner = m.Owner, FinderKey = m.FinderKey, Details = withDetails ? m.Details : null
        };
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using GoToLightAPI.Lib.Common;
using GoToLightAPI.Lib.Devices;
using ServiceStack;

namespace GoToLightAPI.Services
{
    /// <summary>
    /// What the API's services share: the store, the lights, and the answers of commands.
    /// </summary>
    public abstract class ServiceBase : Service
    {
        protected Store Store => TryResolve<Store>();
        protected Lighting Lighting => TryResolve<Lighting>();
        protected LedControllers Leds => TryResolve<LedControllers>();

        protected static StandardResponse Ok(string result) => new StandardResponse { Result = result };
        protected static StandardResponse Fail(string error) => new StandardResponse { Error = error };

        /// <summary>Changes the store under its lock and saves it (what an Error left unchanged is saved as it was).</summary>
        protected StandardResponse Change(Func<StandardResponse> change)
        {
            lock (Store)
            {
                var response = change();
                Store.Save();
                return response;
            }
        }

        /// <summary>
        /// The controllers a command is meant for: the one named (it must be known), those of a
        /// stockroom's areas, or all the store knows.
        /// </summary>
        protected List<string> Controllers(string lcAddress, string stockroomName, out string error)
        {
            error = null;
            lock (Store)
            {
                if (!string.IsNullOrEmpty(stockroomName) && Store.FindStockroom(stockroomName) == null) error = "Unknown stockroom " + stockroomName;
                var known = Store.Controllers(Store.AreasIn(stockroomName), string.IsNullOrEmpty(stockroomName));
                if (string.IsNullOrEmpty(lcAddress)) return known;
                if (!known.Contains(lcAddress, StringComparer.OrdinalIgnoreCase)) error = error ?? "Unknown LED controller " + lcAddress;
                return new List<string> { lcAddress };
            }
        }

        /// <summary>Asks each controller meant and answers with what each said.</summary>
        protected StandardResponse AskControllers(string lcAddress, string stockroomName, Func<string, string> ask)
        {
            var controllers = Controllers(lcAddress, stockroomName, out string error);
            if (error != null) return Fail(error);
            return Ok(controllers.Count + " LED controller(s)" + string.Concat(controllers.Select(lc => "; " + lc + ": " + ask(lc))));
        }
    }
}

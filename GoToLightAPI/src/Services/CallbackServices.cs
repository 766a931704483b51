/*
 * Keeps the callback list in the store and checks activity reports. Registering first removes any
 * entry with the same name and URL, so each pair is stored once, with the latest credentials.
 * Unregistering removes entries by that same pair.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace GoToLightAPI.Services
{
    /// <summary>
    /// Callbacks, and the activity reports that reach the callbacks registered under their route's
    /// name (AppHost posts every succeeded request to them).
    /// </summary>
    public class CallbackServices : ServiceBase
    {
        public object Any(RegisterCallback request) => Change(() =>
        {
            Store.Callbacks.RemoveAll(c => c.CallbackName == request.Name && c.URL == request.CallbackURL);
            Store.Callbacks.Add(new Callback { CallbackName = request.Name, URL = request.CallbackURL, Username = request.CallbackUsername, Password = request.CallbackPassword });
            return Ok("Callback " + request.CallbackURL + " registered for " + request.Name);
        });

        public object Any(UnregisterCallback request) => Change(() =>
            Store.Callbacks.RemoveAll(c => c.CallbackName == request.Name && c.URL == request.CallbackURL) == 0
                ? Fail("No callback " + request.CallbackURL + " for " + request.Name)
                : Ok("Callback " + request.CallbackURL + " unregistered for " + request.Name));

        public object Any(ActivityNavigation request) => Report("Navigation", request.JsonNavigationDetailsObject);

        public object Any(ActivityOnEvent request) => Report("Event", request.JsonEventDetailsObject);

        public object Any(ActivityOnBarCode request) => Report("Bar code", request.JsonBarCodeDetailsObject);

        /// <summary>The details must be a JSON object.</summary>
        static StandardResponse Report(string activity, string json)
        {
            try
            {
                // DeserializeObject returns a Dictionary only for a JSON object, so arrays,
                // numbers and strings fail the check. Null is read as empty text. Malformed JSON
                // throws ArgumentException, which is caught and also ends in Fail. Nothing is
                // stored either way.
                if (new JavaScriptSerializer().DeserializeObject(json ?? "") is Dictionary<string, object>) return Ok(activity + " reported");
            }
            catch (ArgumentException) { }
            return Fail(activity + " details are not a JSON object");
        }
    }
}

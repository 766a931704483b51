using System;
using System.Linq;
using System.Net;
using System.Text;
using ServiceStack;
using ServiceStack.Logging;
using ServiceStack.Text;

namespace GoToLightAPI.Lib.Common
{
    public static class Callbacks
    {
        static readonly ILog Log = LogManager.GetLogger(typeof(Callbacks));

        /// <summary>
        /// Posts the request as JSON to every callback registered under its type name, with HTTP
        /// Basic when the callback has a user. A failed post is logged only.
        /// </summary>
        public static void Notify(Store store, object request)
        {
            Callback[] callbacks;
            lock (store) callbacks = store.Callbacks.Where(c => c.CallbackName == request.GetType().Name).ToArray();
            var json = JsonSerializer.SerializeToString(request, request.GetType());
            foreach (var callback in callbacks)
            {
                try
                {
                    callback.URL.PostJsonToUrl(json, requestFilter: req =>
                    {
                        if (!string.IsNullOrEmpty(callback.Username))
                            req.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(callback.Username + ":" + callback.Password));
                    });
                }
                catch (Exception e)
                {
                    Log.Error("Callback " + callback.CallbackName + " to " + callback.URL + " failed", e);
                }
            }
        }
    }
}

using System;
using System.Threading;

namespace GoToLightAPI
{
    static class Program
    {
        /// <summary>
        /// Starts the API on the URL of the ListeningUrl setting and serves until the process is stopped.
        /// </summary>
        static void Main()
        {
            var appHost = new AppHost();
            appHost.Init();
            string url = appHost.AppSettings.GetString("ListeningUrl");
            appHost.Start(url);
            Console.WriteLine("GoToLight API listening on " + url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}

// Stands in for ServiceStack.Client, which cannot be had here: posts request types as JSON.
using System;
using System.Net;
using System.Text;
using ServiceStack.Text;

namespace ServiceStack
{
    public class JsonServiceClient
    {
        readonly string baseUrl;
        string authorization;

        public JsonServiceClient(string baseUrl) { this.baseUrl = baseUrl.TrimEnd('/'); }

        /// <summary>Sends these credentials as HTTP Basic with every request.</summary>
        public void SetCredentials(string userName, string password)
        {
            authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password));
        }

        /// <summary>Posts the request to /json/reply/{its type name} and reads the JSON answer.</summary>
        public TResponse Post<TResponse>(object request)
        {
            var url = baseUrl + "/json/reply/" + request.GetType().Name;
            try
            {
                var json = url.PostJsonToUrl(JsonSerializer.SerializeToString(request, request.GetType()),
                    requestFilter: req => { if (authorization != null) req.Headers[HttpRequestHeader.Authorization] = authorization; });
                return JsonSerializer.DeserializeFromString<TResponse>(json);
            }
            catch (WebException e) when (e.Response is HttpWebResponse response)
            {
                throw new WebServiceException((int)response.StatusCode, response.StatusDescription, e.GetResponseBody());
            }
        }
    }

    /// <summary>An answer outside 2xx: its status and text.</summary>
    public class WebServiceException : Exception
    {
        public WebServiceException(int statusCode, string statusDescription, string responseBody)
            : base(statusCode + " " + statusDescription + (string.IsNullOrEmpty(responseBody) ? "" : ": " + responseBody))
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; }
    }
}

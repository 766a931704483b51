// Stands in for ServiceStack, which cannot be had here: the request and response the attributes and services see.
using System.Collections.Generic;

namespace ServiceStack.Web
{
    public interface IRequest
    {
        /// <summary>The user the host found from the Basic credentials; null when none was known.</summary>
        string UserName { get; }
        List<string> Roles { get; }
        bool AcceptsHtml { get; }
        /// <summary>The request type's instance, bound from the path, query string and body.</summary>
        object Dto { get; }
    }

    public interface IResponse
    {
        int StatusCode { get; set; }
        void AddHeader(string name, string value);
        bool IsClosed { get; }
        /// <summary>Sends what the response holds and ends the request: nothing runs after it.</summary>
        void EndRequest();
    }
}

// Stands in for ServiceStack, which cannot be had here: the attributes that describe and guard the routes.
using System;
using System.Threading.Tasks;
using ServiceStack.Web;

namespace ServiceStack
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RouteAttribute : Attribute
    {
        public RouteAttribute(string path) { Path = path; }
        public string Path { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ApiMemberAttribute : Attribute
    {
        public string Description { get; set; }
        public bool IsRequired { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ApiAttribute : Attribute
    {
        public ApiAttribute(string description, int bodyParameter, bool isRequired) { Description = description; }
        public string Description { get; }
    }

    /// <summary>
    /// Lets only a user known from the request's Basic credentials through: others get 401, or are
    /// sent to HtmlRedirect when they ask for HTML.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AuthenticateAttribute : Attribute
    {
        public string HtmlRedirect { get; set; }

        public virtual Task ExecuteAsync(IRequest req, IResponse res, object requestDto)
        {
            if (req.UserName == null)
            {
                if (HtmlRedirect != null && req.AcceptsHtml)
                {
                    res.StatusCode = 302;
                    res.AddHeader("Location", HtmlRedirect);
                }
                else
                {
                    res.StatusCode = 401;
                    res.AddHeader("WWW-Authenticate", "Basic realm=\"api\"");
                }
                res.EndRequest();
            }
            return Task.FromResult(true);
        }
    }

    /// <summary>
    /// Authenticates as its base does, then refuses with 403 a user without the role.
    /// </summary>
    public class RequiredRoleAttribute : AuthenticateAttribute
    {
        public RequiredRoleAttribute(string role) { Role = role; }
        public string Role { get; }

        public override async Task ExecuteAsync(IRequest req, IResponse res, object requestDto)
        {
            await base.ExecuteAsync(req, res, requestDto);
            if (!res.IsClosed && !req.Roles.Contains(Role))
            {
                res.StatusCode = 403;
                res.EndRequest();
            }
        }
    }
}

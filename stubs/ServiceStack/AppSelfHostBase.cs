// Stands in for ServiceStack's self-hosting, which cannot be had here: serves the Service classes'
// operations over System.Net.HttpListener, with ServiceStack.Text for JSON and JSV.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Funq;
using ServiceStack.Auth;
using ServiceStack.Configuration;
using ServiceStack.Logging;
using ServiceStack.Text;
using ServiceStack.Web;

namespace ServiceStack
{
    public abstract class AppSelfHostBase : IDisposable
    {
        static readonly ILog Log = LogManager.GetLogger(typeof(AppSelfHostBase));
        const BindingFlags PropertyFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;

        readonly string serviceName;
        readonly Assembly[] assemblies;
        readonly Dictionary<string, Operation> operations = new Dictionary<string, Operation>(StringComparer.OrdinalIgnoreCase);
        HttpListener listener;

        protected AppSelfHostBase(string serviceName, params Assembly[] assemblies)
        {
            this.serviceName = serviceName;
            this.assemblies = assemblies;
        }

        public Container Container { get; } = new Container();
        public AppSettings AppSettings { get; set; } = new AppSettings();
        /// <summary>Run after a service answered, with the request and the service's answer.</summary>
        public List<Action<IRequest, IResponse, object>> GlobalResponseFilters { get; } = new List<Action<IRequest, IResponse, object>>();

        public abstract void Configure(Container container);

        /// <summary>Configures the host and makes an operation of each Service's Any, Get or Post method.</summary>
        public virtual AppSelfHostBase Init()
        {
            Configure(Container);
            // Get and Post methods here answer every HTTP verb, just as Any does; in ServiceStack
            // a Get method answers only GET and a Post method only POST.
            var methods = assemblies.SelectMany(a => a.GetTypes()).Where(t => t.IsSubclassOf(typeof(Service)) && !t.IsAbstract)
                .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Instance)).Where(m => m.Name == "Any" || m.Name == "Get" || m.Name == "Post");
            foreach (var method in methods)
            {
                var requestType = method.GetParameters().Single().ParameterType;
                operations[requestType.Name] = new Operation { Method = method, RequestType = requestType, Routes = requestType.GetCustomAttributes<RouteAttribute>().Select(r => r.Path).ToList() };
            }
            return this;
        }

        public virtual AppSelfHostBase Start(string urlBase)
        {
            listener = new HttpListener();
            listener.Prefixes.Add(urlBase);
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose() => listener?.Close();

        void Listen()
        {
            while (listener.IsListening)
            {
                try
                {
                    var context = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Handle(context));
                }
                catch (Exception) when (!listener.IsListening) { }
            }
        }

        void Handle(HttpListenerContext context)
        {
            var req = new Request(context.Request);
            var res = new Response(context.Response);
            try
            {
                FindUser(req, context.Request.Headers["Authorization"]);
                var parts = context.Request.RawUrl.Split('?')[0].Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
                if (parts.Length == 0)
                {
                    Write(res, 200, "text/html", IndexPage());
                    return;
                }
                var pathValues = new Dictionary<string, string>();
                Operation op;
                // Only the json format is read from this path here; ServiceStack's predefined
                // reply routes also take other formats such as xml, and a oneway form.
                if (parts.Length == 3 && parts[0] == "json" && parts[1] == "reply")
                    operations.TryGetValue(parts[2], out op);
                else
                    op = operations.Values.FirstOrDefault(o => o.Routes.Any(route => Match(route, parts, pathValues)));
                if (op == null)
                {
                    Write(res, 404, "text/plain", "No operation for " + context.Request.RawUrl);
                    return;
                }

                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                req.Dto = Bind(op.RequestType, pathValues, context.Request.QueryString, body);

                foreach (var attribute in op.RequestType.GetCustomAttributes<AuthenticateAttribute>())
                {
                    attribute.ExecuteAsync(req, res, req.Dto).Wait();
                    if (res.IsClosed) return;
                }

                var service = (Service)Activator.CreateInstance(op.Method.DeclaringType);
                service.Request = req;
                service.Container = Container;
                object answer;
                try { answer = op.Method.Invoke(service, new[] { req.Dto }); }
                catch (TargetInvocationException e) { throw e.InnerException; }
                foreach (var filter in GlobalResponseFilters) filter(req, res, answer);
                // The answer is always JSON here; ServiceStack chooses the format from the request
                // and gives browsers that ask for HTML an HTML page.
                Write(res, 200, "application/json", JsonSerializer.SerializeToString(answer));
            }
            catch (Exception e)
            {
                // Every exception becomes status 500 here, while ServiceStack maps some exception
                // types to other codes, such as ArgumentException to 400.
                Log.Error("Request " + context.Request.RawUrl + " failed", e);
                // A client that left while the answer was written can be told nothing more: the host goes on
                try { Write(res, 500, "application/json", JsonSerializer.SerializeToString(new { ResponseStatus = new { ErrorCode = e.GetType().Name, e.Message } })); }
                catch (Exception) { }
            }
            finally
            {
                try { res.EndRequest(); }
                catch (Exception) { }
            }
        }

        void FindUser(Request req, string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return;
            var credentials = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim())).Split(new[] { ':' }, 2);
            var users = Container.TryResolve<InMemoryAuthRepository>();
            if (credentials.Length == 2 && users != null && users.TryAuthenticate(credentials[0], credentials[1], out var user))
            {
                req.UserName = user.UserName;
                req.Roles.AddRange(user.Roles);
            }
        }

        static bool Match(string route, string[] parts, Dictionary<string, string> values)
        {
            var segments = route.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (segments.Length != parts.Length) return false;
            for (int i = 0; i < segments.Length; i++)
                if (!segments[i].StartsWith("{") && !segments[i].Equals(parts[i], StringComparison.OrdinalIgnoreCase)) return false;
            for (int i = 0; i < segments.Length; i++)
                if (segments[i].StartsWith("{")) values[segments[i].Trim('{', '}')] = parts[i];
            return true;
        }

        /// <summary>Path values, then the query string, then the JSON body set the request's properties.</summary>
        static object Bind(Type type, Dictionary<string, string> pathValues, NameValueCollection query, string body)
        {
            var dto = Activator.CreateInstance(type);
            foreach (var key in query.AllKeys.Where(k => k != null)) pathValues[key] = query[key];
            foreach (var pair in pathValues)
            {
                var property = type.GetProperty(pair.Key, PropertyFlags);
                if (property?.CanWrite == true)
                    property.SetValue(dto, property.PropertyType == typeof(string) ? pair.Value : TypeSerializer.DeserializeFromString(pair.Value, property.PropertyType));
            }
            if (!string.IsNullOrWhiteSpace(body))
            {
                var fromBody = JsonSerializer.DeserializeFromString(body, type);
                foreach (var key in JsonObject.Parse(body).Keys)
                {
                    var property = type.GetProperty(key, PropertyFlags);
                    if (property?.CanWrite == true) property.SetValue(dto, property.GetValue(fromBody));
                }
            }
            return dto;
        }

        string IndexPage()
        {
            var html = new StringBuilder("<html><body><h1>" + WebUtility.HtmlEncode(serviceName) + "</h1>");
            foreach (var op in operations.Values.OrderBy(o => o.RequestType.Name))
            {
                html.Append("<h2>" + op.RequestType.Name + "</h2><p>" + WebUtility.HtmlEncode(string.Join(" ", op.Routes)) + "</p><ul>");
                foreach (var property in op.RequestType.GetProperties())
                {
                    var member = property.GetCustomAttribute<ApiMemberAttribute>();
                    html.Append("<li>" + property.Name + (member == null ? "" : ": " + WebUtility.HtmlEncode(member.Description)) + "</li>");
                }
                html.Append("</ul>");
            }
            return html.Append("</body></html>").ToString();
        }

        static void Write(Response res, int statusCode, string contentType, string text)
        {
            if (res.IsClosed) return;
            res.StatusCode = statusCode;
            res.Inner.ContentType = contentType + "; charset=utf-8";
            var bytes = Encoding.UTF8.GetBytes(text);
            res.Inner.OutputStream.Write(bytes, 0, bytes.Length);
        }

        class Operation
        {
            public MethodInfo Method;
            public Type RequestType;
            public List<string> Routes;
        }

        class Request : IRequest
        {
            public Request(HttpListenerRequest inner) { AcceptsHtml = inner.AcceptTypes?.Any(t => t.Contains("text/html")) == true; }
            public string UserName { get; set; }
            public List<string> Roles { get; } = new List<string>();
            public bool AcceptsHtml { get; }
            public object Dto { get; set; }
        }

        class Response : IResponse
        {
            public Response(HttpListenerResponse inner) { Inner = inner; }
            public HttpListenerResponse Inner { get; }
            public int StatusCode { get => Inner.StatusCode; set => Inner.StatusCode = value; }
            public bool IsClosed { get; private set; }
            public void AddHeader(string name, string value) => Inner.AddHeader(name, value);

            public void EndRequest()
            {
                if (IsClosed) return;
                IsClosed = true;
                Inner.Close();
            }
        }
    }

    /// <summary>A class of operations: each public Any, Get or Post method takes one request type.</summary>
    public abstract class Service
    {
        public IRequest Request { get; internal set; }
        internal Container Container { get; set; }

        /// <summary>What the AppHost registered of this type, or null.</summary>
        public T TryResolve<T>() => Container.TryResolve<T>();
    }
}

namespace ServiceStack.Auth
{
    public class UserAuth
    {
        public string UserName { get; set; }
        public List<string> Roles { get; set; } = new List<string>();
    }

    /// <summary>The users the host knows, with their passwords.</summary>
    public class InMemoryAuthRepository
    {
        readonly Dictionary<string, KeyValuePair<string, UserAuth>> users = new Dictionary<string, KeyValuePair<string, UserAuth>>();

        public void CreateUserAuth(UserAuth user, string password) => users[user.UserName] = new KeyValuePair<string, UserAuth>(password, user);

        public bool TryAuthenticate(string userName, string password, out UserAuth user)
        {
            user = users.TryGetValue(userName, out var entry) && entry.Key == password ? entry.Value : null;
            return user != null;
        }
    }
}

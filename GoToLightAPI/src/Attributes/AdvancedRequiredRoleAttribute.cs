/*
 * Adds a static on/off switch, turned on by the static constructor, to ServiceStack's
 * required-role filter; the role given to the constructor goes straight to the base attribute.
 */
using System.Threading.Tasks;
using ServiceStack;
using ServiceStack.Web;

namespace GoToLightAPI.Attributes
{
    public class AdvancedRequiredRoleAttribute : RequiredRoleAttribute
    {
		static AdvancedRequiredRoleAttribute()
		{
			EnableAuthentication = true;
		}

	    public static bool EnableAuthentication { get; set; }

	    public AdvancedRequiredRoleAttribute(string role) : base(role)
	    {
	    }

	    public override Task ExecuteAsync(IRequest req, IResponse res, object requestDto)
	    {
		    // When off, the role check is skipped entirely.
		    if (!EnableAuthentication)
		    {
			    return Task.FromResult(false);
		    }

		    return base.ExecuteAsync(req, res, requestDto);
	    }
    }
}

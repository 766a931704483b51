/*
 * Adds a process-wide on/off switch to ServiceStack's authentication filter, which the static
 * constructor turns on.
 */
using System.Threading.Tasks;
using ServiceStack;
using ServiceStack.Web;

namespace GoToLightAPI.Attributes
{
    public class AdvancedAuthenticateAttribute : AuthenticateAttribute
    {
		static AdvancedAuthenticateAttribute() { EnableAuthentication = true; }

	    /// <summary>
	    /// Static and shared by every use of this attribute; while false, ExecuteAsync skips the
	    /// base check.
	    /// </summary>
	    public static bool EnableAuthentication { get; set; }

	    public override Task ExecuteAsync(IRequest req, IResponse res, object requestDto)
	    {
		    if (!EnableAuthentication)
		    {
			    return Task.FromResult(false);
		    }

		    return base.ExecuteAsync(req, res, requestDto);
	    }
	}
}

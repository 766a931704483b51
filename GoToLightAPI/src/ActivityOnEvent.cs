/*
 * Declares two ServiceStack request DTOs, routed to /ActivityOnEvent and /ActivityOnBarCode, each
 * carrying one required string expected to hold JSON details of an event or a bar code scan.
 */
using ServiceStack;

namespace GoToLightAPI
{
    [Route("/ActivityOnEvent")]
    public class ActivityOnEvent
    {
        [ApiMember(Description = "JSON formatted string representing event details. Ex: action, activity id, user id, device id, etc...", IsRequired = true)]
        public string JsonEventDetailsObject { get; set; }
    }

    [Route("/ActivityOnBarCode")]
    public class ActivityOnBarCode
    {
        [ApiMember(Description = "JSON formatted string representing bar code event details. Ex: bar code value, activity id, user id, device id, etc...", IsRequired = true)]
        public string JsonBarCodeDetailsObject { get; set; }
    }
}

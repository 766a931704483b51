/*
 * Declares the request and reply shapes of a ServiceStack HTTP API for lighting keyed locations
 * and managing areas, stockrooms, LCs, headers, missions and callbacks. Each routed class is bound
 * from its Route template first: values in {braces} come from path segments, and every other
 * property must arrive in the query string or request body. Classes that inherit ShowCommon name
 * route variables such as Color and Persistant without declaring them, so those segments must
 * match members inherited from ShowCommon. ApiMember metadata, IsRequired included, documents
 * members for metadata pages and does not by itself reject a request that omits them. Nullable
 * members stay null when omitted, while plain bool and int members fall back to false and 0.
 */
using ServiceStack;
using System.Collections.Generic;
using GoToLightAPI.Attributes;
using System;

namespace GoToLightAPI
{
	// Show single color from a new command type object
    [AdvancedAuthenticate(HtmlRedirect = "/")]
	[Route("/ShowMultipleEx/{Color}/{Persistant}")]
	public class ShowMultipleEx
    {
		/// <summary>
		/// Bound from a path segment; the expected form is six hex digits with no prefix, as in
		/// FF00FF.
		/// </summary>
		[ApiMemberAttribute(Description = "HTML Color code (e.g. FF00FF)", IsRequired = true)]
		public string Color { get; set; }
        /// <summary>
        /// A plain bool taken from the path, so the segment must parse as true or false.
        /// </summary>
        [ApiMemberAttribute(Description = "When set to false, it turns off the same color in a previous position", IsRequired = true)]
        public Boolean Persistant { get; set; }
		/// <summary>
		/// Keys is not in the route template, so the whole list comes from the request body or
		/// query string. Each entry carries its own Blink and ShowHeader flags, whereas
		/// ShowMultiple applies one Blink to every key.
		/// </summary>
		[ApiMemberAttribute(Description = "List of key object (KeyToDisplay) to display", IsRequired = true)]
		public List<KeyToDisplay> Keys { get; set; }
		/// <summary>
		/// Nullable, so an omitted delay stays null and can be told apart from an explicit 0
		/// seconds.
		/// </summary>
		[ApiMemberAttribute(Description = "Optional: delay the execution of the command (in seconds)", IsRequired = false)]
		public int? Delay { get; set; }
        /// <summary>
        /// Nullable like Delay: null means no duration was sent, which is not the same as 0.
        /// </summary>
        [ApiMemberAttribute(Description = "Optional: duration of the show in seconds", IsRequired = false)]
        public int? Duration { get; set; }
        [ApiMemberAttribute(Description = "Optional: name of the stockroom where to show the position", IsRequired = false)]
        public string StockroomName { get; set; }
        /// <summary>
        /// Owner is not a route variable here, so it comes from the query or body and is null when
        /// absent.
        /// </summary>
        [ApiMemberAttribute(Description = "Name of the owner of the color/command to allow color sharing", IsRequired = false)]
        public string Owner { get; set; }
    }

	/// <summary>
	/// Element type of ShowMultipleEx.Keys; it has no route of its own and is bound only as part of
	/// that list in this file.
	/// </summary>
	public class KeyToDisplay
    {
		[ApiMemberAttribute(Description = "Key identifying a location", IsRequired = true)]
		public string Key { get; set; }
		[ApiMemberAttribute(Description = "Blinking or not", IsRequired = true)]
		public Boolean Blink { get; set; }
		/// <summary>
		/// A plain bool, so an omitted value reads as false.
		/// </summary>
		[ApiMemberAttribute(Description = "Indicates whether we show the area header of the blinking key or not", IsRequired = true)]
		public Boolean ShowHeader { get; set; }
	}

	// Show single color on multiple locations
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/ShowMultiple/{Keys}/{Color}/{Blink}/{Persistant}")]
	public class ShowMultiple : ShowCommon
    {
		/// <summary>
		/// The {Color} and {Persistant} segments of this route are not declared here and bind to
		/// inherited ShowCommon members. Keys comes from a single path segment that ServiceStack
		/// splits on commas, e.g. /ShowMultiple/A1,B2/FF00FF/true/false gives Keys [A1, B2], Blink
		/// true and Persistant false.
		/// </summary>
		[ApiMemberAttribute(Description = "Keys array identifying a location", IsRequired = true)]
		public string[] Keys { get; set; }
		/// <summary>
		/// One flag for every key in Keys; per-key blinking is what ShowMultipleEx offers through
		/// KeyToDisplay.
		/// </summary>
		[ApiMemberAttribute(Description = "Blinking or not", IsRequired = true)]
		public Boolean Blink { get; set; }
	}

    // Show all positions of an area
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/ShowAllPositionsOfArea/{AreaID}/{Color}")]
    public class ShowAllPositionsOfArea
    {
        /// <summary>
        /// An int route variable, so a segment that does not parse as a number fails binding before
        /// any handler runs.
        /// </summary>
        [ApiMemberAttribute(Description = "Area ID", IsRequired = true)]
        public int AreaID { get; set; }
        [ApiMemberAttribute(Description = "HTML Color code (e.g. FF00FF)", IsRequired = true)]
        public string Color { get; set; }
        /// <summary>
        /// Not in the route; null unless sent in the query or body.
        /// </summary>
        [ApiMemberAttribute(Description = "Name of the owner of the color/command to allow color sharing", IsRequired = false)]
        public string Owner { get; set; }
    }

    // Hide single color
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/Hide/{Key}/{Color}")]
	public class Hide
    {
		/// <summary>
		/// Key and Color are both path segments; the three members after them are optional and come
		/// from the query or body.
		/// </summary>
		[ApiMemberAttribute(Description = "Key identifying a location", IsRequired = true)]
		public string Key { get; set; }
		[ApiMemberAttribute(Description = "HTML Color code (e.g. FF00FF)", IsRequired = true)]
		public string Color { get; set; }
		/// <summary>
		/// Nullable, so null on omission is distinct from an explicit 0.
		/// </summary>
		[ApiMemberAttribute(Description = "Optional: delay the execution of the command (in seconds)", IsRequired = false)]
		public int? Delay { get; set; }
        [ApiMemberAttribute(Description = "Optional: name of the stockroom where to hide the position", IsRequired = false)]
        public string StockroomName { get; set; }
        [ApiMemberAttribute(Description = "Optional: name of the owner of the color/command to allow color sharing", IsRequired = false)]
        public string Owner { get; set; }
    }

    // Get all our areas
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/GetAreas")]
	public class GetAreas
    {
        /// <summary>
        /// The route has no variables, so StockroomName can only arrive by query string or body,
        /// and is null when omitted.
        /// </summary>
        [ApiMemberAttribute(Description = "Stockroom name", IsRequired = false)]
        public string StockroomName { get; set; }
	}

	// Add an area to our areas
	[AdvancedRequiredRole("admin")]
	[AdvancedAuthenticate(HtmlRedirect = "/"), Route("/AddArea/{Name}")]
	public class AddArea
    {
        /// <summary>
        /// Name is the only path segment; StockroomName is optional and null when omitted.
        /// </summary>
        [ApiMemberAttribute(Description = "Area name", IsRequired = true)]
        public string Name { get; set; }
        [ApiMemberAttribute(Description = "Stockroom name", IsRequired = false)]
        public string StockroomName { get; set; }
    }

    // Remove an area from our areas
    [AdvancedRequiredRole("admin")]
    [AdvancedAuthenticate(HtmlRedirect = "/"), Route("/RemoveArea/{ID}")]
	public class RemoveArea
    {
        /// <summary>
        /// Declared as a string, so the path segment binds as text, while ShowAllPositionsOfArea
        /// declares its area ID as an int.
        /// </summary>
        [ApiMemberAttribute(Description = "Area ID", IsRequired = true)]
        public string ID { get; set; }
    }

    // Remove all areas
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/RemoveAllAreas/")]
    [AdvancedRequiredRole("admin")]
    public class RemoveAllAreas
    {
    }

    // Save a specific area to our areas
    [AdvancedRequiredRole("admin")]
    [AdvancedAuthenticate(HtmlRedirect = "/"), Route("/SaveArea/{Area}")]
	public class SaveArea
    {
        /// <summary>
        /// Area is a complex type named in the route, so the segment text must deserialize into a
        /// whole Area object; the same member can also be filled from the request body.
        /// </summary>
        [ApiMemberAttribute(Description = "Area", IsRequired = true)]
        public Area Area { get; set; }
    }

    // Define our areas
    [AdvancedRequiredRole("admin")]
    [AdvancedAuthenticate(HtmlRedirect = "/"), Route("/DefineAreas/{Areas}")]
	public class DefineAreas
    {
        /// <summary>
        /// Bound like SaveArea.Area, but into an array of Area objects.
        /// </summary>
        [ApiMemberAttribute(Description = "Areas", IsRequired = true)]
        public Area[] Areas { get; set; }
    }

	// Add a pixel Pack to our areas
	[AdvancedRequiredRole("admin")]
    [AdvancedAuthenticate(HtmlRedirect = "/"), Route("/AddNodeToArea/{Area}/{LCAddress}/{PixelStart}/{PixelStop}/{Index}")]
	public class AddNodeToArea
    {
        /// <summary>
        /// Here Area is the area's name as a string, unlike SaveArea, where Area is a full object.
        /// </summary>
        [ApiMemberAttribute(Description = "Area name", IsRequired = true)]
        public string Area { get; set; }
        [ApiMemberAttribute(Description = "LC address", IsRequired = true)]
        public string LCAddress { get; set; }
        /// <summary>
        /// PixelStart and PixelStop are plain ints from the path; this class sets no order or range
        /// between them.
        /// </summary>
        [ApiMemberAttribute(Description = "Pixel start number", IsRequired = true)]
        public int PixelStart { get; set; }
        [ApiMemberAttribute(Description = "Pixel stop number", IsRequired = true)]
        public int PixelStop { get; set; }
        [ApiMemberAttribute(Description = "Index of node in the group", IsRequired = true)]
        public int Index { get; set; }
        [ApiMemberAttribute(Description = "Optional: name of the stockroom where the area is located", IsRequired = false)]
        public string StockroomName { get; set; }
        /// <summary>
        /// A plain bool outside the route: omitted means false, so only an explicit true selects
        /// the reverse direction.
        /// </summary>
        [ApiMemberAttribute(Description = "Optional: reverse direction", IsRequired = false)]
        public Boolean Reverse { get; set; }
    }

	// Check connectivity with pixel pack and return response
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/CheckConnectivity")]
	public class CheckConnectivity
    {
	}

    // Get Roles from user
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/GetRoles")]
    public class GetRoles
    {
    }

	// Get health status code
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/GetStatus")]
    public class GetStatus
    {
    }

	// Check LC status and it's firmware version and return response
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/GetLCStatus")]
    public class GetLCStatus
    {
    }

	// Get our stockrooms
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/GetStockrooms")]
    public class GetStockrooms
    {
	}

	// Add a stockroom 
	[AdvancedRequiredRole("admin")]
	[AdvancedAuthenticate(HtmlRedirect = "/"), Route("/AddStockroom/{Name}")]
	public class AddStockroom
    {
        [ApiMemberAttribute(Description = "Stockroom name", IsRequired = true)]
        public string Name { get; set; }
    }

    // Remove a stockroom
    [AdvancedRequiredRole("admin")]
    [AdvancedAuthenticate(HtmlRedirect = "/"), Route("/RemoveStockroom/{Name}")]
	public class RemoveStockroom
    {
        [ApiMemberAttribute(Description = "Stockroom name", IsRequired = true)]
        public string Name { get; set; }
    }

    // Rename a stockroom
    [AdvancedRequiredRole("admin")]
    [AdvancedAuthenticate(HtmlRedirect = "/"), Route("/RenameStockroom/{FormerName}/{NewName}")]
	public class RenameStockroom
    {
        [ApiMemberAttribute(Description = "Former stockroom name", IsRequired = true)]
        public string FormerName { get; set; }
        [ApiMemberAttribute(Description = "New stockroom name", IsRequired = true)]
        public string NewName { get; set; }
    }

    // Assign a bus controller to a stockroom
    [AdvancedRequiredRole("admin")]
    [AdvancedAuthenticate(HtmlRedirect = "/"), Route("/AssignBCToStockroom/{StockroomName}/{BCMacAddress}")]
	public class AssignBCToStockroom
    {
        [ApiMemberAttribute(Description = "Stockroom name", IsRequired = true)]
        public string StockroomName { get; set; }
        [ApiMemberAttribute(Description = "Bus controller MAC address", IsRequired = true)]
        public string BCMacAddress { get; set; }

    }

	// Register a callback to be called in case of new physical action (position change, mission validation, other, identification, IoT events)
	[AdvancedRequiredRole("admin")]
	[AdvancedAuthenticate(HtmlRedirect = "/"), Route("/RegisterCallback/{Name}/{CallbackURL}")]
    public class RegisterCallback
    {
        [ApiMemberAttribute(Description = "Callback on which to get registered (e.g. SetPosition)", IsRequired = true)]
        public string Name { get; set; }
        [ApiMemberAttribute(Description = "Callback URL", IsRequired = true)]
        public string CallbackURL { get; set; }
        [ApiMemberAttribute(Description = "Optional: Callback username", IsRequired = false)]
        public string CallbackUsername { get; set; }
        [ApiMemberAttribute(Description = "Optional: Callback password", IsRequired = false)]
        public string CallbackPassword { get; set; }
    }

    // Unregister a callback
    [AdvancedRequiredRole("admin")]
    [AdvancedAuthenticate(HtmlRedirect = "/"), Route("/UnregisterCallback/{Name}/{CallbackURL}")]
    public class UnregisterCallback
    {
        [ApiMemberAttribute(Description = "Callback on which to get registered (e.g. SetPosition)", IsRequired = true)]
        public string Name { get; set; }
        [ApiMemberAttribute(Description = "Callback URL", IsRequired = true)]
        public string CallbackURL { get; set; }
    }

    // Update LC bin files
    [AdvancedRequiredRole("admin")]
    [AdvancedAuthenticate(HtmlRedirect = "/"), Route("/UpdateLCFirmware")]
    public class UpdateLCFirmware
    {
    }

	// Test line score cards
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/TestLC")]
	public class TestLC
    {
        /// <summary>
        /// Both members are optional and outside the route, so a bare /TestLC request binds with
        /// both left null.
        /// </summary>
        [ApiMemberAttribute(Description = "Optional: LC address", IsRequired = false)]
        public string LCAddress { get; set; }
        [ApiMemberAttribute(Description = "Optional: name of the stockroom where the area is located", IsRequired = false)]
        public string StockroomName { get; set; }
    }

	// Test line score cards outputs
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/TestLCOutputs")]
	public class TestLCOutputs
    {
        /// <summary>
        /// Same binding as TestLC: a bare /TestLCOutputs request leaves both members null.
        /// </summary>
        [ApiMemberAttribute(Description = "Optional: LC address", IsRequired = false)]
        public string LCAddress { get; set; }
        [ApiMemberAttribute(Description = "Optional: name of the stockroom where the area is located", IsRequired = false)]
        public string StockroomName { get; set; }
    }

    // Get version of firmwares in use for a given LC, if LC not given, return for all LC
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/VersionLC")]
    public class VersionLC
    {
        /// <summary>
        /// Null means all LCs.
        /// </summary>
        [ApiMemberAttribute(Description = "Optional: LC address", IsRequired = false)]
        public string LCAddress { get; set; }
        /// <summary>
        /// Null when omitted, like LCAddress above.
        /// </summary>
        [ApiMemberAttribute(Description = "Optional: name of the stockroom where the area is located", IsRequired = false)]
        public string StockroomName { get; set; }
    }

	//////////////////////////////////////////////////////////////////////////
    // Replace the LC address in the list of positions given potential former address
    [AdvancedRequiredRole("admin")]
    [AdvancedAuthenticate(HtmlRedirect = "/"), Route("/ReplaceLC/{OldLCAddress}/{NewLCAddress}")]
	public class ReplaceLC
    {
        /// <summary>
        /// Both addresses are plain strings from the path; this class checks no format on either.
        /// </summary>
        [ApiMemberAttribute(Description = "Old LC address", IsRequired = true)]
        public string OldLCAddress { get; set; }
        [ApiMemberAttribute(Description = "New LC address", IsRequired = true)]
        public string NewLCAddress { get; set; }
    }
	//////////////////////////////////////////////////////////////////////////
	public class StandardResponse
    {
        /// <summary>
        /// Result and Error are two independent strings; the class sets no rule that only one of
        /// them is filled.
        /// </summary>
        public string Result { get; set; }
        public string Error { get; set; }
    }

	//////////////////////////////////////////////////////////////////////////
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/MissionGetList")]
    public class MissionGetList
    {
        /// <summary>
        /// This is a nullable bool, so null can be told apart from an explicit false. Null lists
        /// the missions without their details.
        /// </summary>
        [ApiMemberAttribute(Description = "With mission details", IsRequired = false)]
        public bool? WithDetails { get; set; }
        /// <summary>
        /// Nullable, so omission gives null rather than false; the default of true in the
        /// description is not assigned on this property.
        /// </summary>
        [ApiMemberAttribute(Description = "Include started missions (true by default)", IsRequired = false)]
        public bool? IncludeStartedMissions { get; set; }
        /// <summary>
        /// Same binding as IncludeStartedMissions, applied to ended missions.
        /// </summary>
        [ApiMemberAttribute(Description = "Include ended missions (true by default)", IsRequired = false)]
        public bool? IncludeEndedMissions { get; set; }
    }

    /// <summary>
    /// Creating a mission carries AdvancedRequiredRole("admin"), while MissionStart and MissionEnd
    /// below carry only AdvancedAuthenticate.
    /// </summary>
    [AdvancedRequiredRole("admin")]
    [AdvancedAuthenticate(HtmlRedirect = "/"), Route("/MissionCreate/{Name}")]
    public class MissionCreate
    {
        /// <summary>
        /// Name is the only path segment; the remaining members come from the query or body.
        /// </summary>
        [ApiMemberAttribute(Description = "Mission name", IsRequired = true)]
        public string Name { get; set; }
        [ApiMemberAttribute(Description = "Mission info", IsRequired = false)]
        public string Info { get; set; }
        /// <summary>
        /// Nullable, so null on omission is distinct from an explicit false.
        /// </summary>
        [ApiMemberAttribute(Description = "Delete automartically when completed", IsRequired = false)]
        public bool? DeleteWhenCompleted { get; set; }
        [ApiMemberAttribute(Description = "Mission owner", IsRequired = false)]
        public string Owner { get; set; }
        [ApiMemberAttribute(Description = "Mission finder key", IsRequired = false)]
        public string FinderKey { get; set; }
    }

    /// <summary>
    /// Adds one detail to a named mission: four values are required path segments, and three
    /// optional ones are sent outside the route.
    /// </summary>
    [AdvancedRequiredRole("admin")]
    [AdvancedAuthenticate(HtmlRedirect = "/"), Route("/MissionAddDetail/{MissionName}/{Reference}/{Label}/{Quantity}")]
    public class MissionAddDetail
    {
        [ApiMemberAttribute(Description = "Mission name", IsRequired = true)]
        public string MissionName { get; set; }
        [ApiMemberAttribute(Description = "Detail reference", IsRequired = true)]
        public string Reference { get; set; }
        [ApiMemberAttribute(Description = "Detail label", IsRequired = true)]
        public string Label { get; set; }
        /// <summary>
        /// An int path segment, e.g. /MissionAddDetail/M1/REF-1/Screw/12 binds Quantity 12; a
        /// non-numeric segment fails binding.
        /// </summary>
        [ApiMemberAttribute(Description = "Quantity", IsRequired = true)]
        public int Quantity { get; set; }
        [ApiMemberAttribute(Description = "Mission info", IsRequired = false)]
        public string MissionInfo { get; set; }
        [ApiMemberAttribute(Description = "Tray key", IsRequired = false)]
        public string Tray { get; set; }
        [ApiMemberAttribute(Description = "Stock Location", IsRequired = false)]
        public string StockLocation { get; set; }
    }

    /// <summary>
    /// The route is /DeleteMission although the class name is MissionDelete: the route takes the
    /// route text, /json/reply/ the type name.
    /// </summary>
    [AdvancedRequiredRole("admin")]
    [AdvancedAuthenticate(HtmlRedirect = "/"), Route("/DeleteMission/{MissionName}")]
    public class MissionDelete
    {
        [ApiMemberAttribute(Description = "Mission name", IsRequired = true)]
        public string MissionName { get; set; }
    }

    /// <summary>
    /// Has no members, so the route alone selects this request.
    /// </summary>
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/MissionGetSimpleList")]
    public class MissionGetSimpleList
    {
    }

    /// <summary>
    /// Owner is a required path segment here, whereas on Hide and ShowMultipleEx it is optional.
    /// </summary>
    [AdvancedAuthenticate(HtmlRedirect = "/"), Route("/MissionStart/{Name}/{Owner}")]
    public class MissionStart
    {
        [ApiMemberAttribute(Description = "Mission name", IsRequired = true)]
        public string Name { get; set; }
        [ApiMemberAttribute(Description = "Mission owner", IsRequired = true)]
        public string Owner { get; set; }
        [ApiMemberAttribute(Description = "Optional: name of the stockroom where are located the position", IsRequired = false)]
        public string StockroomName { get; set; }
    }

    /// <summary>
    /// Only the mission name is taken; no stockroom or owner is sent to end a mission.
    /// </summary>
    [AdvancedAuthenticate(HtmlRedirect = "/"), Route("/MissionEnd/{Name}")]
    public class MissionEnd
    {
        [ApiMemberAttribute(Description = "Mission name", IsRequired = true)]
        public string Name { get; set; }
    }

    //////////////////////////////////////////////////////////////////////////

    // Show single color from a quantity
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/ShowQuantity/{Key}/{Color}/{Quantity}/{Persistant}")]
    public class ShowQuantity : ShowCommon
    {
        /// <summary>
        /// Key and Quantity are declared here; the {Color} and {Persistant} segments bind to
        /// inherited ShowCommon members.
        /// </summary>
        [ApiMemberAttribute(Description = "Key identifying a location", IsRequired = true)]
        public string Key { get; set; }

        /// <summary>
        /// This is the number of LEDs to light, not a count of locations. No range is declared: 0
        /// or less lights one LED.
        /// </summary>
        [ApiMemberAttribute(Description = "Quantity: number of LED to show", IsRequired = true)]
        public int Quantity { get; set; }

        /// <summary>
        /// Nullable, so null (not given) differs from an explicit false.
        /// </summary>
        [ApiMemberAttribute(Description = "Optional: Force blinking", IsRequired = false)]
        public Boolean? ForceBlink { get; set; }

        /// <summary>
        /// Nullable: null means no effect was chosen, which differs from 0, listed as always on.
        /// The class sets no range, so values outside 0 to 9 still bind.
        /// </summary>
        [ApiMemberAttribute(Description = "Annimated effect selection: 0 = Always ON (no effect), 1 = BLINK_NORMAL, 2 = BLINK_FAST, 3 = BLINK_SLOW, 4 = FADE_IN_OUT_NORMAL, 5 = FADE_IN_OUT_FAST, 6 = FADE_IN_OUT_SLOW, 7 = FADE_OUT_NORMAL, 8 = FADE_OUT_FAST, 9 = FADE_OUT_SLOW", IsRequired = false)]
        public int? Effect { get; set; }
    }

    // Show multiple quantity
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/ShowQuantityMultiple/{Keys}/{Color}/{Quantity}/{Persistant}")]
    public class ShowQuantityMultiple : ShowCommon
    {
        /// <summary>
        /// Split from one comma-separated path segment like ShowMultiple.Keys; the single Quantity
        /// applies to every key.
        /// </summary>
        [ApiMemberAttribute(Description = "Keys array identifying the locations", IsRequired = true)]
        public string[] Keys { get; set; }
        [ApiMemberAttribute(Description = "Quantity: number of LED to show", IsRequired = true)]
        public int Quantity { get; set; }
        [ApiMemberAttribute(Description = "Optional: Force blinking", IsRequired = false)]
        public Boolean? ForceBlink { get; set; }
        /// <summary>
        /// Same effect codes as ShowQuantity.Effect, with null when none is chosen.
        /// </summary>
        [ApiMemberAttribute(Description = "Annimated effect selection: 0 = Always ON (no effect), 1 = BLINK_NORMAL, 2 = BLINK_FAST, 3 = BLINK_SLOW, 4 = FADE_IN_OUT_NORMAL, 5 = FADE_IN_OUT_FAST, 6 = FADE_IN_OUT_SLOW, 7 = FADE_OUT_NORMAL, 8 = FADE_OUT_FAST, 9 = FADE_OUT_SLOW", IsRequired = false)]
        public int? Effect { get; set; }
    }

    // Defines key quantity color
    public class KeyQuantityColorInfo
    {
        /// <summary>
        /// Element of ShowQuantityMultipleEx.Values; each entry carries its own key, quantity and
        /// color.
        /// </summary>
        [ApiMemberAttribute(Description = "Key identifying a location", IsRequired = true)]
        public string Key { get; set; }
        [ApiMemberAttribute(Description = "Quantity to show on display", IsRequired = true)]
        public int Quantity { get; set; }
        [ApiMemberAttribute(Description = "HTML Color code (e.g. FF00FF)", IsRequired = true)]
        public string Color { get; set; }
    }

    // Show multiple quantity with extended input parameters
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/ShowQuantityMultipleEx")]
    public class ShowQuantityMultipleEx : ShowCommon
    {
        /// <summary>
        /// The route has no variables, so Values must come from the body or query. Since each
        /// element sets its own Color, entries can differ in color, unlike ShowQuantityMultiple,
        /// where one inherited Color covers every key.
        /// </summary>
        [ApiMemberAttribute(Description = "Objects of what has to displayed", IsRequired = true)]
        public KeyQuantityColorInfo[] Values { get; set; }
        /// <summary>
        /// Nullable, and one flag covers every entry in Values.
        /// </summary>
        [ApiMemberAttribute(Description = "Optional: Force blinking", IsRequired = false)]
        public Boolean? ForceBlink { get; set; }
    }

    // Show single color and a quantity on display
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/ShowQuantityOnDisplay/{Key}/{Color}/{Quantity}/{Persistant}")]
    public class ShowQuantityOnDisplay : ShowCommon
    {
        /// <summary>
        /// Key and Quantity are declared here; Color and Persistant in the route bind to inherited
        /// ShowCommon members.
        /// </summary>
        [ApiMemberAttribute(Description = "Key identifying a location", IsRequired = true)]
        public string Key { get; set; }

        /// <summary>
        /// Unlike ShowQuantity.Quantity, this value is described as a number shown on a display,
        /// not a count of LEDs.
        /// </summary>
        [ApiMemberAttribute(Description = "Quantity to show on display", IsRequired = true)]
        public int Quantity { get; set; }
    }


    // Show a quantity on display for multiple locations
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/ShowQuantityOnDisplayMultiple/{Keys}/{Color}/{Quantity}/{Persistant}")]
    public class ShowQuantityOnDisplayMultiple : ShowCommon
    {
        /// <summary>
        /// Comma-separated in one path segment; the single Quantity is shown for every key.
        /// </summary>
        [ApiMemberAttribute(Description = "Keys array identifying the locations", IsRequired = true)]
        public string[] Keys { get; set; }

        [ApiMemberAttribute(Description = "Quantity to show on display", IsRequired = true)]
        public int Quantity { get; set; }
    }

    // Add area header
    [AdvancedRequiredRole("admin")]
    [AdvancedAuthenticate(HtmlRedirect = "/"), Route("/AddHeader/{AreaName}/{AreaPrefix}/{HeaderGroup}")]
    public class AddHeader
    {
        /// <summary>
        /// AreaName, AreaPrefix and HeaderGroup are all path segments; only StockroomName is
        /// optional and sent outside the route.
        /// </summary>
        [ApiMemberAttribute(Description = "Area name used as header", IsRequired = true)]
        public string AreaName { get; set; }
        [ApiMemberAttribute(Description = "Area prefix of all areas related to this header", IsRequired = true)]
        public string AreaPrefix { get; set; }
        [ApiMemberAttribute(Description = "Header group (e.g. same Aisle)", IsRequired = true)]
        public string HeaderGroup { get; set; }
        [ApiMemberAttribute(Description = "Optional: name of the stockroom where the area is located", IsRequired = false)]
        public string StockroomName { get; set; }
    }

    // Remove all headers
    [AdvancedRequiredRole("admin")]
    [AdvancedAuthenticate(HtmlRedirect = "/"), Route("/RemoveAllHeaders")]
    public class RemoveAllHeaders
    {
    }

    // Show specific annimated effect
    [AdvancedAuthenticate]
    [Route("/ShowEffect/{Key}/{Color}/{Effect}/{Persistant}")]
    public class ShowEffect : ShowCommon
    {
        /// <summary>
        /// AdvancedAuthenticate has no HtmlRedirect argument here, unlike most requests in this
        /// file.
        /// </summary>
        [ApiMemberAttribute(Description = "Key identifying a location", IsRequired = true)]
        public string Key { get; set; }
        /// <summary>
        /// A plain int required in the path, so unlike ShowQuantity.Effect there is no null case; a
        /// segment of 0 selects always on.
        /// </summary>
        [ApiMemberAttribute(Description = "Annimated effect selection: 0 = Always ON (no effect), 1 = BLINK_NORMAL, 2 = BLINK_FAST, 3 = BLINK_SLOW, 4 = FADE_IN_OUT_NORMAL, 5 = FADE_IN_OUT_FAST, 6 = FADE_IN_OUT_SLOW, 7 = FADE_OUT_NORMAL, 8 = FADE_OUT_FAST, 9 = FADE_OUT_SLOW", IsRequired = true)]
        public int Effect { get; set; }
    }

    //////////////////////////////////////////////////////////////////////////
    /// CS02

    // Show specific annimated effect
    [Api(null, 0, false)]
    [AdvancedAuthenticate]
    [Route("/CS02ShowEffect/{Key}/{Color}/{Effect}/{Persistant}/{Owner}")]
    public class CS02ShowEffect : ShowCommon
    {
        /// <summary>
        /// The {Color}, {Persistant} and {Owner} segments of this route are not declared here and
        /// bind to inherited ShowCommon members.
        /// </summary>
        [ApiMemberAttribute(Description = "Key identifying a location", IsRequired = true)]
        public string Key { get; set; }
        /// <summary>
        /// Neither in the route nor nullable, so an omitted Effect arrives as 0.
        /// </summary>
        [ApiMemberAttribute(Description = "Overriden by customer specific needs", IsRequired = false)]
        public int Effect { get; set; }
    }

    // Generic method as interface multiplexer
    [Api(null, 0, false)]
    [AdvancedAuthenticate]
    [Route("/CS01GenericCall/")]
    public class CS01GenericCall
    {
        /// <summary>
        /// This is a non-nullable int, so omission yields 0. Its meaning per value is left to
        /// customer specific needs.
        /// </summary>
        [ApiMemberAttribute(Description = "Overriden by customer specific needs", IsRequired = true)]
        public int Purpose { get; set; }

        /// <summary>
        /// The route has no variables, so Color, Positions and Quantities all come from the body or
        /// query.
        /// </summary>
        [ApiMemberAttribute(Description = "HTML Color code (e.g. FF00FF)", IsRequired = true)]
        public string Color { get; set; }
        /// <summary>
        /// Quantities is described as related to Positions, pairing the two arrays by index; this
        /// class holds quantities as strings and checks neither equal length nor numeric form.
        /// </summary>
        [ApiMemberAttribute(Description = "Positions array", IsRequired = true)]
        public string[] Positions { get; set; }
        [ApiMemberAttribute(Description = "Quantities array related to positions", IsRequired = true)]
        public string[] Quantities { get; set; }
        /// <summary>
        /// Null when omitted.
        /// </summary>
        [ApiMemberAttribute(Description = "Name of the owner of the color/command to allow color sharing", IsRequired = false)]
        public string Owner { get; set; }
    }

    //////////////////////////////////////////////////////////////////////////
    /// Activity reporting

    // Activity navigation
    [Route("/ActivityNavigation")]
    public class ActivityNavigation
    {
        /// <summary>
        /// Kept as one string, so the JSON inside is neither parsed nor validated during binding,
        /// and whatever reads it has to parse it. The route has no variables, so the string arrives
        /// in the body or query.
        /// </summary>
        [ApiMemberAttribute(Description = "JSON formatted string representing navigation details. Ex: requested page, activity id, user id, device id, etc...", IsRequired = false)]
        public string JsonNavigationDetailsObject { get; set; }
    }
}

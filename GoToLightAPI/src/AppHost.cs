using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Funq;
using ServiceStack;
using ServiceStack.Auth;
using ServiceStack.Logging;
using ServiceStack.Configuration;
using GoToLightAPI.Attributes;
using GoToLightAPI.Lib.Common;
using GoToLightAPI.Lib.Devices;

namespace GoToLightAPI
{
    /// <summary>
    /// The API's host: reads the settings, registers the users, the store and the LED controllers,
    /// and posts each succeeded request to the callbacks registered under its name.
    /// </summary>
    public class AppHost : AppSelfHostBase
    {
        static readonly ILog Log = LogManager.GetLogger(typeof(AppHost));

        public AppHost() : base("GoToLight API", typeof(AppHost).Assembly) { }

        public override void Configure(Container container)
        {
            bool enableAuthentication = AppSettings.Get("EnableAuthentication", true);
            AdvancedAuthenticateAttribute.EnableAuthentication = enableAuthentication;
            AdvancedRequiredRoleAttribute.EnableAuthentication = enableAuthentication;

            // Users are "name:password:role,role" separated by ";"
            var users = new InMemoryAuthRepository();
            foreach (var user in AppSettings.GetString("Users").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var fields = user.Split(':');
                users.CreateUserAuth(new UserAuth { UserName = fields[0], Roles = fields[2].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList() }, fields[1]);
            }
            container.Register(users);

            var store = Store.Load(AppSettings.GetString("DataFile"));
            container.Register(store);
            var leds = new LedControllers();
            container.Register(leds);
            container.Register(new Lighting(leds));

            // Callbacks go out one after another, apart from the request, so a callback that does not answer holds no request
            Task callbacksSent = Task.FromResult(true);
            GlobalResponseFilters.Add((req, res, answer) =>
            {
                if (string.IsNullOrEmpty((answer as StandardResponse)?.Error)) lock (store) callbacksSent = callbacksSent.ContinueWith(_ => Callbacks.Notify(store, req.Dto));
            });

            Log.Info("GoToLight API configured: data file " + AppSettings.GetString("DataFile") + ", authentication " + (enableAuthentication ? "on" : "off"));
        }
    }

    /// <summary>
    /// Describes a faulty LED by the location key it sits at. The string properties start as empty
    /// rather than null, so a body that leaves them out still has non-null values.
    /// </summary>
    public class LedIssue
    {
        public string PositionKey { get; set; } = string.Empty;
        public string Note { get; set; } = string.Empty;
        public LedIssueReason Reason { get; set; }
    }

    /// <summary>
    /// Links a header to a pixel range on one LED controller. PixelStart and PixelStop bound the
    /// range, both ends included, as in AreaContent.
    /// </summary>
    public class Header
    {
        public int HeaderID { get; set; }
        public string LCAddress { get; set; }               // Led controller address for this header e.g. 1.123.2
        public int PixelStart { get; set; }                 // Start pixel in led controller
        public int PixelStop { get; set; }                  // Stop pixel in led controller
        public string AreaPrefix { get; set; }              // e.g. A.1.A
    }

    /// <summary>
    /// An area is a logical strip made of one or more controller pixel ranges joined end to end.
    /// Area pixel indexes run from 0 to NumberOfPixels - 1 across all of them.
    /// </summary>
    public class Area
    {
        public int AreaID { get; set; }                     // AreaId
        public string Label { get; set; }                   // Label of area
        public Int64? StockroomID { get; set; }             // StockroomID for this area
        public List<AreaContent> Content { get; set; }      // Composition of the area. Use ComputePosition() to get led controller and pixel in it
        /// <summary>
        /// Both ends of each range count, so a content with PixelStart 10 and PixelStop 19 adds 10
        /// pixels. A null Content gives 0 rather than throwing.
        /// </summary>
        public int NumberOfPixels                           // Total number of pixels in the area
        {
            get
            {
                if (this.Content == null) return 0;

                // The sum is in int. Each range is assumed to have PixelStop >= PixelStart, or it
                // takes pixels off the total.
                int numPixels = 0;
                foreach (var content in this.Content)
                    numPixels += content.PixelStop - content.PixelStart + 1;
                return numPixels;
            }
        }

        // Compute led controller address and pixel in the led controller
        // from an area and the pixel number in this area
        public void ComputePosition(int areaPixelIndex, out String node, out int nodePixel)
        {
            // A width of 1 is passed, so this gives the same result as the wider overload for the
            // first pixel.
            ComputePosition(areaPixelIndex, 1, out node, out nodePixel);
        }
        /// <summary>
        /// Maps an area pixel index to a controller address and the pixel on that controller. Only
        /// the index decides the result. Content must not be null here, or the foreach throws,
        /// unlike in NumberOfPixels.
        /// </summary>
        public void ComputePosition(int areaPixelIndex, int width, out String node, out int nodePixel)
        {
            // numPixels is the running end (exclusive) of the ranges seen so far, and
            // lastNumPixels is the start of the current one. Each content then covers area indexes
            // [lastNumPixels, numPixels).
            int numPixels = 0;
            int lastNumPixels = 0;
            // Content is read in list order, and that order is the area order. Pos is not read
            // here, so the list must already be in area order or indexes land on the wrong range.
            foreach (var content in this.Content)
            {
                numPixels += content.PixelStop - content.PixelStart + 1;
                // Take two ranges: A covers pixels 0..9 (10 pixels) and B covers 100..109. Index
                // 12 misses A (12 >= 10) and falls in B, because 10 <= 12 < 20. Its offset into B
                // is 12 - 10 = 2.
                if (areaPixelIndex < numPixels && areaPixelIndex >= lastNumPixels)
                {
                    node = content.LCAddress;
                    // Forward ranges count up from PixelStart: offset 2 in B gives pixel 102.
                    if (!content.Reverse)
                        nodePixel = areaPixelIndex - lastNumPixels + content.PixelStart;
                    else
                        nodePixel = content.PixelStop - (areaPixelIndex - lastNumPixels);
                    return;
                }
                // Moves the start of the next range to the end of this one, so the ranges stay
                // next to each other with no gaps.
                lastNumPixels = numPixels;
            }
            // Reached for a negative index, an index >= the total pixel count, or an empty
            // Content. The caller gets a plain Exception, not an argument exception.
            throw new Exception("Pixel index is out of range in area");
        }
    }

    /// <summary>
    /// One controller pixel range inside an area. Its length is PixelStop - PixelStart + 1, both
    /// ends included.
    /// </summary>
    public class AreaContent
    {
        public int ID { get; set; }             // AreaContent unique ID (primary key)
        public string LCAddress { get; set; }   // Target led controller e.g. 1.123.0
        public int PixelStart { get; set; }     // PixelStart in led controller
        public int PixelStop { get; set; }      // PixelStop in led controller
        public int AreaID { get; set; }         // AreaID for this content
        public int Pos { get; set; }            // Position of this group in this area (first, second...) 0 based
        /// <summary>
        /// When true, area offset 0 maps to PixelStop and higher offsets go down toward PixelStart.
        /// </summary>
        public Boolean Reverse { get; set; }    // Address from PixelStop to PixelStart
    }

    /// <summary>
    /// Holds the target and credentials for a named outbound call. Password is kept as a plain
    /// string in this type.
    /// </summary>
    public class Callback
    {
        public string CallbackName { get; set; }
        public string URL { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// A named list of parts to pick. Details carries the lines, and each line can have its own
    /// resolved positions.
    /// </summary>
    public class Mission
    {
        public int ID { get; set; }                      // Mission ID
        public string Name { get; set; }                 // Mission name (unique)
        public string Info { get; set; }                 // Mission information
        public Boolean? DeleteWhenComplete { get; set; } // Should the mission be deleted when it's complete?
        public DateTime? DateBegin { get; set; }         // Start date
        public DateTime? DateEnd { get; set; }           // End date
        /// <summary>
        /// Whoever presents this value can delete the mission, so it acts as a delete key, not just
        /// a display name.
        /// </summary>
        public string Owner { get; set; }                // Key allowing to delete a mission
        public string FinderKey { get; set; }            // Item string to look for in mission details
        public List<MissionDetail> Details { get; set; } // Listing of mission details
    }

    /// <summary>
    /// One pick line. Positions are filled when the line is prepared for display, so they may be
    /// null or empty before then.
    /// </summary>
    public class MissionDetail
    {
        public string Label { get; set; }           // Part label/reference label
        public string Reference { get; set; }       // Part reference
        /// <summary>
        /// Nullable, so a line can leave the quantity unset instead of giving 0.
        /// </summary>
        public Int64? Quantity { get; set; }         // Qty to pick
        public List<Position> Positions { get; set; }  // Positions calculated for display
        public string Tray { get; set; }            // Tray where part is (optional)
        public string StockLocation { get; set; }   // Location in stockroom (optional)
    }

    /// <summary>
    /// A stored location: a key naming Width pixels that start at area pixel Pixel in area AreaID.
    /// Pixel is an area index, not a controller pixel, and turns into one through
    /// Area.ComputePosition.
    /// </summary>
    public class Position
    {
        public int ID { get; set; }                 // Unique primary Key
        /// <summary>
        /// Keys need not be unique. GetPositions says one key can name several locations, and the
        /// Overwrite flags decide whether a new one replaces them.
        /// </summary>
        public string Key { get; set; }             // Key identifying a location for on storage in db
        public int Pixel { get; set; }              // Pixel number
        public int Width { get; set; }              // Pixel Width
        public int AreaID { get; set; }             // AreaID for this key
        public string AreaLabel { get; set; }       // AreaLabel
        public string Label { get; set; }           // Label (e.g. column/row/shelf/aisle) if it's a container
    }

    public class Stockroom
    {
        public int StockroomID { get; set; }                // StockroomID
        public string Name { get; set; }                    // Name of this stockroom
        public List<string> BC { get; set; }                // Block Cluster defined for this stockroom
    }

    /// <summary>
    /// Unlike the other routes here, this one has no AdvancedAuthenticate attribute.
    /// </summary>
    [Route("/Version")]
    public class Version { }

    #region All Area commands

    /// <summary>
    /// Every route marked like this needs the custom authentication attribute. HtmlRedirect sends
    /// HTML clients to the root page instead of returning a bare error.
    /// </summary>
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/AllOff")]
    public class AllOff
    {
        // Optional delay (in seconds)
        [ApiMember(Description = "Optional: delay the execution of the command (in seconds)", IsRequired = false)]
        public int? Delay { get; set; }

        // Optional stockroom name
        [ApiMember(Description = "Optional: name of the stockroom where the area is located", IsRequired = false)]
        public string StockroomName { get; set; }
    }

    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/AllOffLedController/{LCAddress}")]
    public class AllOffLedController
    {
        // Led controller address
        [ApiMember(Description = "Led Controller Address", IsRequired = true)]
        public string LCAddress { get; set; }

        // Optional delay (in seconds)
        [ApiMember(Description = "Optional: delay the execution of the command (in seconds)", IsRequired = false)]
        public int? Delay { get; set; }

        // Optional stockroom name
        [ApiMember(Description = "Optional: name of the stockroom where the area is located", IsRequired = false)]
        public string StockroomName { get; set; }
    }

    /// <summary>
    /// Each {Name} in the route fills the property of the same name from the path. Blink and
    /// Persistant must be path segments that parse as bool, and Pixel and Width as int. Optional
    /// fields come from the query string or body.
    /// </summary>
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/ShowOnLedController/{LCAddress}/{Color}/{Pixel}/{Width}/{Blink}/{Persistant}")]
    public class ShowOnLedController
    {
        // Led controller address
        [ApiMember(Description = "Led Controller Address", IsRequired = true)]
        public string LCAddress { get; set; }

        // Color as HTML color code
        [ApiMember(Description = "HTML Color code (e.g. FF00FF)", IsRequired = true)]
        public string Color { get; set; }

        // Pixel number on the group
        [ApiMember(Description = "Pixel number", IsRequired = true)]
        public int Pixel { get; set; }

        // Pixel width
        [ApiMember(Description = "Pixel width", IsRequired = true)]
        public int Width { get; set; }

        // Blinking or not
        [ApiMember(Description = "Blinking or not", IsRequired = true)]
        public bool Blink { get; set; }

        // Turn off the same color in a previous position
        [ApiMember(Description = "When set to false, it turns off the same color in a previous position", IsRequired = true)]
        public bool Persistant { get; set; }

        // Optional delay (in seconds)
        [ApiMember(Description = "Optional: delay the execution of the command (in seconds)", IsRequired = false)]
        public int? Delay { get; set; }

        // Optional duration (in seconds)
        [ApiMember(Description = "Optional: duration of the show in seconds", IsRequired = false)]
        public int? Duration { get; set; }

        // Optional custom stockroom
        [ApiMember(Description = "Optional: name of the stockroom where the area is located", IsRequired = false)]
        public string StockroomName { get; set; }

        // Optional owner name
        [ApiMember(Description = "Optional: name of the owner of the color/command to allow color sharing", IsRequired = false)]
        public string Owner { get; set; }

        // Optional unreliable flag
        [ApiMember(Description = "Optional: indicates if message shall be delivered in an unreliable way (faster)", IsRequired = false)]
        public bool? Unreliable { get; set; }
    }

    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/HideOnLedController/{LCAddress}/{Color}")]
    public class HideOnLedController
    {
        // Led controller address
        [ApiMember(Description = "Led Controller Address", IsRequired = true)]
        public string LCAddress { get; set; }

        // Color as html color code
        [ApiMember(Description = "HTML Color code (e.g. FF00FF)", IsRequired = true)]
        public string Color { get; set; }

        // Optional delay (in seconds)
        [ApiMember(Description = "Optional: delay the execution of the command (in seconds)", IsRequired = false)]
        public int? Delay { get; set; }

        // Optional custom stockroom
        [ApiMember(Description = "Optional: name of the stockroom where the area is located", IsRequired = false)]
        public string StockroomName { get; set; }

        // Optional owner name
        [ApiMember(Description = "Optional: name of the owner of the color/command to allow color sharing", IsRequired = false)]
        public string Owner { get; set; }
    }

    #endregion

    #region Area Commands

    /// <summary>
    /// Pixel here is an area index, 0 based across all of the area's ranges, as in
    /// Area.ComputePosition.
    /// </summary>
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/ShowOnArea/{AreaID}/{Color}/{Pixel}/{Width}/{Blink}/{Persistant}")]
    public class ShowOnArea
    {
        // Area ID
        [ApiMember(Description = "Area ID", IsRequired = true)]
        public int AreaID { get; set; }

        // Color as HTML color code
        [ApiMember(Description = "HTML Color code (e.g. FF00FF)", IsRequired = true)]
        public string Color { get; set; }

        // Pixel number on the group
        [ApiMember(Description = "Pixel number on the area", IsRequired = true)]
        public int Pixel { get; set; }

        // Pixel width
        [ApiMember(Description = "Pixel width", IsRequired = true)]
        public int Width { get; set; }

        // Blinking or not
        [ApiMember(Description = "Blinking or not", IsRequired = true)]
        public bool Blink { get; set; }

        // Turn off the same color in a previous position
        [ApiMember(Description = "When set to false, it turns off the same color in a previous position", IsRequired = true)]
        public bool Persistant { get; set; }

        // Optional delay (in seconds)
        [ApiMember(Description = "Optional: delay the execution of the command (in seconds)", IsRequired = false)]
        public int? Delay { get; set; }

        // Optional duration (in seconds)
        [ApiMember(Description = "Optional: duration of the show in seconds", IsRequired = false)]
        public int? Duration { get; set; }

        // Optional owner name
        [ApiMember(Description = "Optional: name of the owner of the color/command to allow color sharing", IsRequired = false)]
        public string Owner { get; set; }

        // Optional unreliable flag
        [ApiMember(Description = "Optional: indicates if message shall be delivered in an unreliable way (faster)", IsRequired = false)]
        public bool? Unreliable { get; set; }
    }

    /// <summary>
    /// An area name can repeat across stockrooms, so StockroomName picks which one is meant when it
    /// is given.
    /// </summary>
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/ShowOnAreaByName/{AreaName}/{Color}/{Pixel}/{Width}/{Blink}/{Persistant}")]
    public class ShowOnAreaByName
    {
        // Area Name
        [ApiMember(Description = "Area Name", IsRequired = true)]
        public string AreaName { get; set; }

        // Color as HTML color code
        [ApiMember(Description = "HTML Color code (e.g. FF00FF)", IsRequired = true)]
        public string Color { get; set; }

        // Pixel number on the group
        [ApiMember(Description = "Pixel number on the area", IsRequired = true)]
        public int Pixel { get; set; }

        // Pixel width
        [ApiMember(Description = "Pixel width", IsRequired = true)]
        public int Width { get; set; }

        // Blinking or not
        [ApiMember(Description = "Blinking or not", IsRequired = true)]
        public bool Blink { get; set; }

        // Turn off the same color in a previous position
        [ApiMember(Description = "When set to false, it turns off the same color in a previous position", IsRequired = true)]
        public bool Persistant { get; set; }

        // Optional delay (in seconds)
        [ApiMember(Description = "Optional: delay the execution of the command (in seconds)", IsRequired = false)]
        public int? Delay { get; set; }

        // Optional duration (in seconds)
        [ApiMember(Description = "Optional: duration of the show in seconds", IsRequired = false)]
        public int? Duration { get; set; }

        // Optional custom stockroom
        [ApiMember(Description = "Optional: name of the stockroom where the area is located", IsRequired = false)]
        public string StockroomName { get; set; }

        // Optional owner name
        [ApiMember(Description = "Optional: name of the owner of the color/command to allow color sharing", IsRequired = false)]
        public string Owner { get; set; }

        // Optional unreliable flag
        [ApiMember(Description = "Optional: indicates if message shall be delivered in an unreliable way (faster)", IsRequired = false)]
        public bool? Unreliable { get; set; }
    }


    /// <summary>
    /// Owner lets several callers share a color: a hide is scoped to the owner that showed it.
    /// </summary>
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/HideOnArea/{AreaID}/{Color}/{Pixel}")]
    public class HideOnArea
    {
        // Area ID
        [ApiMember(Description = "Area ID", IsRequired = true)]
        public int AreaID { get; set; }

        // Color as HTML color code
        [ApiMember(Description = "HTML Color code (e.g. FF00FF)", IsRequired = true)]
        public string Color { get; set; }

        // Pixel number on the group
        [ApiMember(Description = "Pixel number on the group", IsRequired = true)]
        public int Pixel { get; set; }

        // Optional delay (in seconds)
        [ApiMember(Description = "Optional: delay the execution of the command (in seconds)", IsRequired = false)]
        public int? Delay { get; set; }

        // Optional owner name
        [ApiMember(Description = "Optional: name of the owner of the color/command to allow color sharing", IsRequired = false)]
        public string Owner { get; set; }
    }

    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/HideOnAreaByName/{AreaName}/{Color}/{Pixel}")]
    public class HideOnAreaByName
    {
        // Area Name
        [ApiMember(Description = "Area Name", IsRequired = true)]
        public string AreaName { get; set; }

        // Color as HTML color code
        [ApiMember(Description = "HTML Color code (e.g. FF00FF)", IsRequired = true)]
        public string Color { get; set; }

        // Pixel number on the group
        [ApiMember(Description = "Pixel number on the group", IsRequired = true)]
        public int Pixel { get; set; }

        // Optional delay (in seconds)
        [ApiMember(Description = "Optional: delay the execution of the command (in seconds)", IsRequired = false)]
        public int? Delay { get; set; }

        // Optional custom stockroom
        [ApiMember(Description = "Optional: name of the stockroom where the area is located", IsRequired = false)]
        public string StockroomName { get; set; }

        // Optional owner name
        [ApiMember(Description = "Optional: name of the owner of the color/command to allow color sharing", IsRequired = false)]
        public string Owner { get; set; }
    }

    /// <summary>
    /// Clears one color everywhere, or only in the named stockroom when StockroomName is given.
    /// </summary>
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/HideColor/{Color}")]
    public class HideColor
    {
        // Color as HTML color code
        [ApiMember(Description = "HTML Color code (e.g. FF00FF)", IsRequired = true)]
        public string Color { get; set; }

        // Optional custom stockroom
        [ApiMember(Description = "Optional: name of the stockroom where the area is located", IsRequired = false)]
        public string StockroomName { get; set; }

        // Optional delay (in seconds)
        [ApiMember(Description = "Optional: delay the execution of the command (in seconds)", IsRequired = false)]
        public int? Delay { get; set; }

        // Optional owner name
        [ApiMember(Description = "Optional: name of the owner of the color/command to allow color sharing", IsRequired = false)]
        public string Owner { get; set; }
    }

    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/HideColorOnArea/{AreaID}/{Color}")]
    public class HideColorOnArea
    {
        // Area ID
        [ApiMember(Description = "Area ID", IsRequired = true)]
        public int AreaID { get; set; }

        // Color as HTML Color code
        [ApiMember(Description = "HTML Color code (e.g. FF00FF)", IsRequired = true)]
        public string Color { get; set; }

        // Optional delay (in seconds)
        [ApiMember(Description = "Optional: delay the execution of the command (in seconds)", IsRequired = false)]
        public int? Delay { get; set; }

        // Optional owner name
        [ApiMember(Description = "Optional: name of the owner of the color/command to allow color sharing", IsRequired = false)]
        public string Owner { get; set; }
    }

    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/HideColorOnAreaByName/{AreaName}/{Color}")]
    public class HideColorOnAreaByName
    {
        // Area Name
        [ApiMember(Description = "Area Name", IsRequired = true)]
        public string AreaName { get; set; }

        // Color as HTML Color code
        [ApiMember(Description = "HTML Color code (e.g. FF00FF)", IsRequired = true)]
        public string Color { get; set; }

        // Optional delay (in seconds)
        [ApiMember(Description = "Optional: delay the execution of the command (in seconds)", IsRequired = false)]
        public int? Delay { get; set; }

        // Optional custom stockroom
        [ApiMember(Description = "Optional: name of the stockroom where the area is located", IsRequired = false)]
        public string StockroomName { get; set; }

        // Optional owner name
        [ApiMember(Description = "Optional: name of the owner of the color/command to allow color sharing", IsRequired = false)]
        public string Owner { get; set; }
    }

    /// <summary>
    /// ColorStart applies to the first area pixel and ColorStop to the last. Duration is required
    /// here, unlike the optional Duration on the Show routes.
    /// </summary>
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/ShowArea/{AreaID}/{ColorStart}/{ColorStop}/{Duration}")]
    public class ShowArea
    {
        // Area ID
        [ApiMember(Description = "Area ID", IsRequired = true)]
        public int AreaID { get; set; }

        // Color as HTML color code
        [ApiMember(Description = "HTML Color code (e.g. FF00FF) of the first pixel", IsRequired = true)]
        public string ColorStart { get; set; }

        // Color as HTML color code
        [ApiMember(Description = "HTML Color code (e.g. FF00FF) of the last pixel", IsRequired = true)]
        public string ColorStop { get; set; }

        // Duration in seconds
        [ApiMember(Description = "Duration in seconds", IsRequired = true)]
        public int Duration { get; set; }

        // Optional owner name
        [ApiMember(Description = "Optional: name of the owner of the color/command to allow color sharing", IsRequired = false)]
        public string Owner { get; set; }
    }
    #endregion Area Commands

    #region Positions commands

    /// <summary>
    /// Stores a key for Width pixels from area pixel Pixel in AreaID. A null Overwrite counts as
    /// yes, as the member description states.
    /// </summary>
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/SetPosition/{Key}/{AreaID}/{Pixel}/{Width}")]
    public class SetPosition
    {
        // Position key
        [ApiMember(Description = "Key identifying a location", IsRequired = true)]
        public string Key { get; set; }

        //AreaID
        [ApiMember(Description = "Area ID", IsRequired = true)]
        public int AreaID { get; set; }

        // Pixel
        [ApiMember(Description = "Pixel number on the area", IsRequired = true)]
        public int Pixel { get; set; }

        // Pixel Width
        [ApiMember(Description = "Pixel width", IsRequired = true)]
        public int Width { get; set; }

        // Optional Stockroom name
        [ApiMember(Description = "Optional: name of the stockroom where the position is located", IsRequired = false)]
        public string StockroomName { get; set; }

        // Optional overwrite flag
        [ApiMember(Description = "Optional: overwrite existing positions defined with the same key: Yes by default", IsRequired = false)]
        public bool? Overwrite { get; set; }
    }

    /// <summary>
    /// AreaName holds an area name, not an ID, even though its description says "Area ID".
    /// </summary>
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/SetPositionOnArea/{Key}/{AreaName}/{Pixel}/{Width}")]
    public class SetPositionOnArea
    {
        // Position key
        [ApiMember(Description = "Key identifying a location", IsRequired = true)]
        public string Key { get; set; }

        //AreaName
        [ApiMember(Description = "Area ID", IsRequired = true)]
        public string AreaName { get; set; }

        // Pixel
        [ApiMember(Description = "Pixel number on the area", IsRequired = true)]
        public int Pixel { get; set; }

        // Pixel Width
        [ApiMember(Description = "Pixel width", IsRequired = true)]
        public int Width { get; set; }

        // Optional Stockroom name
        [ApiMember(Description = "Optional: name of the stockroom where the position is located", IsRequired = false)]
        public string StockroomName { get; set; }

        // Optional overwrite flag
        [ApiMember(Description = "Optional: overwrite existing positions defined with the same key: Yes by default", IsRequired = false)]
        public bool? Overwrite { get; set; }
    }

    /// <summary>
    /// Sends many positions in the body. StockroomName and Overwrite apply to every item in the
    /// array.
    /// </summary>
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/SetPositions")]
    public class SetPositions
    {
        // Positions
        [ApiMember(Description = "Key identifying a location", IsRequired = true)]
        public Position[] Positions { get; set; }

        // Optional Stockroom name
        [ApiMember(Description = "Optional: name of the stockroom where the position is located", IsRequired = false)]
        public string StockroomName { get; set; }

        // Optional overwrite flag
        [ApiMember(Description = "Optional: overwrite existing positions defined with the same key: Yes by default", IsRequired = false)]
        public bool? Overwrite { get; set; }
    }

    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/RemovePosition/{Key}")]
    public class RemovePosition
    {
        // Position key
        [ApiMember(Description = "Key identifying a location", IsRequired = true)]
        public string Key { get; set; }

        // Optional Stockroom name
        [ApiMember(Description = "Optional: name of the stockroom where the position is located", IsRequired = false)]
        public string StockroomName { get; set; }
    }

    /// <summary>
    /// Besides authentication, this request needs the admin role, because it deletes every stored
    /// position.
    /// </summary>
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [AdvancedRequiredRole("admin")]
    [Route("/RemoveAllPositions/")]
    public class RemoveAllPositions { }

    /// <summary>
    /// Can return several locations, since one key may be stored more than once.
    /// </summary>
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/GetPositions/{Key}")]
    public class GetPositions
    {
        // Position key
        [ApiMember(Description = "Key identifying one or several locations", IsRequired = true)]
        public string Key { get; set; }

        // Optional Stockroom name
        [ApiMember(Description = "Optional: name of the stockroom where the position(s) is (are) located", IsRequired = false)]
        public string StockroomName { get; set; }
    }

    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/GetAllPositions")]
    public class GetAllPositions
    {
    } 

    #endregion  Positions commands

    #region Led Issues

    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/GetPositionsToFix")]
    public class GetPositionsToFix
    {
    }

    /// <summary>
    /// The request body carries a whole LedIssue. PositionKey identifies the record that is added
    /// or updated.
    /// </summary>
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/SetOrUpdatePositionsToFix")]
    public class SetOrUpdatePositionsToFix
    {
        [ApiMember(Description = "Led issue object", IsRequired = true)]
        public LedIssue LedIssue { get; set; }
    }

    /// <summary>
    /// Takes only the key, so it removes the faulty LED record stored under that key.
    /// </summary>
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/RemovePositionToFix")]
    public class RemovePositionToFix
    {
        [ApiMember(Description = "Led issue position key", IsRequired = true)]
        public string PositionKey { get; set; }
    }

    #endregion

    #region ShowStuff commands

    // Base class for common ShowStuff fields
    public class ShowCommon
    {
        // Color as HTML color code
        [ApiMember(Description = "HTML Color code (e.g. FF00FF)", IsRequired = true)]
        public string Color { get; set; }

        // Turn off the same color in a previous position
        [ApiMember(Description = "When set to false, it turns off the same color in a previous position", IsRequired = true)]
        public bool Persistant { get; set; }

        // Optional delay (in seconds)
        [ApiMember(Description = "Optional: delay the execution of the command (in seconds)", IsRequired = false)]
        public int? Delay { get; set; }

        // Optional duration (in seconds)
        [ApiMember(Description = "Optional: duration of the show in seconds", IsRequired = false)]
        public int? Duration { get; set; }

        // Optional custom stockroom
        [ApiMember(Description = "Optional: name of the stockroom where to show the position", IsRequired = false)]
        public string StockroomName { get; set; }

        // Optional owner name
        [ApiMember(Description = "Optional: name of the owner of the color/command to allow color sharing", IsRequired = false)]
        public string Owner { get; set; }

        // Optional unreliable flag
        [ApiMember(Description = "Optional: indicates if message shall be delivered in an unreliable way (faster)", IsRequired = false)]
        public bool? Unreliable { get; set; }

        // Optional DisplayHeader flag
        [ApiMember(Description = "Optional: indicates if the header shall be displayed", IsRequired = false)]
        public bool? DisplayHeader { get; set; }
    }

    /// <summary>
    /// Shows a stored location by key. All other settings come from ShowCommon, and for those that
    /// are not route segments the values come from the query string or body.
    /// </summary>
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/Show/{Key}/{Color}/{Blink}/{Persistant}")]
    public class Show : ShowCommon
    {
        // Position key
        [ApiMember(Description = "Key identifying a location", IsRequired = true)]
        public string Key { get; set; }

        // Blinking or not
        [ApiMember(Description = "Blinking or not", IsRequired = true)]
        public bool Blink { get; set; }
    }

    /// <summary>
    /// Here Owner is a required route segment, unlike the optional Owner on other requests.
    /// ShowHeader must be a path value that binds to HeaderMode.
    /// </summary>
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/ShowPredictive/{BlinkKey}/{SteadyKey}/{Color}/{ShowHeader}/{Owner}")]
    public class ShowPredictive
    {
        // Position key to blink
        [ApiMember(Description = "Key identifying a location that will be shown blinking", IsRequired = true)]
        public string BlinkKey { get; set; }

        // Positions key to show steady on
        [ApiMember(Description = "Key identifying a location that will be shown not blinking", IsRequired = true)]
        public string SteadyKey { get; set; }

        // HTML Color
        [ApiMember(Description = "HTML Color code (e.g. FF00FF)", IsRequired = true)]
        public string Color { get; set; }

        // Indicates the way the area header will be displayed
        [ApiMember(Description = "Indicates the way the area header will be displayed (possible values are on, off, once)", IsRequired = true)]
        public HeaderMode ShowHeader { get; set; }

        // Name of the owner
        [ApiMember(Description = "Name of the owner of the color/command to allow color sharing", IsRequired = true)]
        public string Owner { get; set; }

        // Optional Stockroom
        [ApiMember(Description = "Optional: name of the stockroom where to show the position", IsRequired = false)]
        public string StockroomName { get; set; }
    }
    #endregion

    #region Wave predictive commands
    /// <summary>
    /// The same as ShowPredictive, plus QtyBlinkKey, the number of articles tied to the blinking
    /// key. It is a required int in the path.
    /// </summary>
    [AdvancedAuthenticate(HtmlRedirect = "/")]
    [Route("/ShowPredictiveEx/{BlinkKey}/{QtyBlinkKey}/{SteadyKey}/{Color}/{ShowHeader}/{Owner}")]
    public class ShowPredictiveEx
    {
        /// <summary>
        /// Position key to blink
        /// </summary>
        [ApiMember(Description = "Key identifying a location that will be shown blinking", IsRequired = true)]
        public string BlinkKey { get; set; }

        /// <summary>
        /// Number of articles for blink 
        /// </summary>
        [ApiMember(Description = "Number of articles for blink ", IsRequired = true)]
        public int QtyBlinkKey { get; set; }

        /// <summary>
        /// Positions key to show steady on
        /// </summary>
        [ApiMember(Description = "Key identifying a location that will be shown not blinking", IsRequired = true)]
        public string SteadyKey { get; set; }

        /// <summary>
        ///  HTML Color
        /// </summary>
        [ApiMember(Description = "HTML Color code (e.g. FF00FF)", IsRequired = true)]
        public string Color { get; set; }

        /// <summary>
        /// Indicates the way the area header will be displayed (possible values are on, off, once)
        /// </summary>
        [ApiMember(Description = "Indicates the way the area header will be displayed (possible values are on, off, once)", IsRequired = true)]
        public HeaderMode ShowHeader { get; set; } 

        /// <summary>
        /// Name of the owner
        /// </summary>
        [ApiMember(Description = "Name of the owner of the color/command to allow color sharing", IsRequired = true)]
        public string Owner { get; set; }

        /// <summary>
        ///  Optional Stockroom
        /// </summary>
        [ApiMember(Description = "Optional: name of the stockroom where to show the position", IsRequired = false)]
        public string StockroomName { get; set; }
    } 
    #endregion

}

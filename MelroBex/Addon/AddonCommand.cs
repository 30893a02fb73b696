/*
 * A closed set of catalogue commands, each a static instance carrying the name that selects a
 * catalogue page. An instance converts implicitly to that name, so it can be passed wherever a
 * string is expected, as OpenCatalogue does when it stores LastCommand.
 */
namespace MelroBex.Addon
{
    /// <summary>A catalogue command (the page the catalogue opens); reads as its name, e.g. "materials".</summary>
    public sealed class AddonCommand
    {
        public static readonly AddonCommand Objects = new AddonCommand("objects");
        public static readonly AddonCommand Materials = new AddonCommand("materials");
        public static readonly AddonCommand Sandwiches = new AddonCommand("sandwiches");
        public static readonly AddonCommand CADDetails = new AddonCommand("details");
        public static readonly AddonCommand RALs = new AddonCommand("rals");
        public static readonly AddonCommand SigningTool = new AddonCommand("signing");
        public static readonly AddonCommand WindLoad = new AddonCommand("windload");
        public static readonly AddonCommand Settings = new AddonCommand("settings");

        private readonly string iName;

        /// <summary>
        /// Private, so the eight static fields are the only commands that can exist.
        /// </summary>
        private AddonCommand(string aName)
        {
            iName = aName;
        }

        /// <summary>Makes the command compare with strings (string ==).</summary>
        public static implicit operator string(AddonCommand aCommand) => aCommand?.iName;

        public override string ToString() => iName;
    }
}

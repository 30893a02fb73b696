using System.Drawing;
using System.Resources;

namespace TalriTor.Properties
{
    /// <summary>
    /// Strongly typed access to the pictures of Resources.resx (blank placeholders).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("TalriTor.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static Icon _doorTag => (Icon)ResourceManager.GetObject("_doorTag");
        internal static Icon _setPrinter => (Icon)ResourceManager.GetObject("_setPrinter");
        internal static Bitmap layersTag => (Bitmap)ResourceManager.GetObject("layersTag");
        internal static Bitmap materials => (Bitmap)ResourceManager.GetObject("materials");
        internal static Bitmap palettes => (Bitmap)ResourceManager.GetObject("palettes");
        internal static Bitmap sandwiches => (Bitmap)ResourceManager.GetObject("sandwiches");
        internal static Bitmap setPrinter => (Bitmap)ResourceManager.GetObject("setPrinter");
        internal static Bitmap settings => (Bitmap)ResourceManager.GetObject("settings");
        internal static Bitmap signing => (Bitmap)ResourceManager.GetObject("signing");
        internal static Bitmap unitConverter => (Bitmap)ResourceManager.GetObject("unitConverter");
        internal static Bitmap windLoad => (Bitmap)ResourceManager.GetObject("windLoad");
        internal static Bitmap windowSill => (Bitmap)ResourceManager.GetObject("windowSill");
    }
}

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Solveria.Common
{
    /// <summary>
    /// Unit conversions (Revit's internal unit is the foot), button images and Revit dialogs.
    /// </summary>
    public static class Utils
    {
        /// <summary>Button image; the ribbon takes System.Drawing images here.</summary>
        public static System.Drawing.Image ConvertFromImage(System.Drawing.Image image) => image;

        public static double ConvertMetersToFeet(double meters) => UnitUtils.ConvertToInternalUnits(meters, UnitTypeId.Meters);

        /// <summary>Millimetres to feet.</summary>
        public static double ConvertToFeet(double millimeters) => UnitUtils.ConvertToInternalUnits(millimeters, UnitTypeId.Millimeters);

        /// <summary>Feet to metres.</summary>
        public static double ConvertToMeters(double feet) => UnitUtils.ConvertFromInternalUnits(feet, UnitTypeId.Meters);

        /// <summary>Feet to millimetres.</summary>
        public static double ConvertToMillimeters(double feet) => UnitUtils.ConvertFromInternalUnits(feet, UnitTypeId.Millimeters);

        /// <summary>Shows a Revit task dialog; the message is a format string for args.</summary>
        public static void ShowRevitDialog(string title, string message, params object[] args)
        {
            TaskDialog.Show(title, args.Length > 0 ? string.Format(message, args) : message);
        }
    }
}

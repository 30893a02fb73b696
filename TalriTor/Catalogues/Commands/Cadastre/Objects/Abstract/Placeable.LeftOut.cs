/*
 * Gives SVG-style elements read by XmlSerializer an x/y position and an optional transform
 * attribute, and turns that attribute's text into numbers. Placeable maps the x and y attributes
 * to virtual properties and returns them as a Point. Transformable adds the raw transform string
 * and pulls out the first rotate, translate or scale it finds with regular expressions, scanning
 * the string again on every call. Numbers are parsed with the invariant culture, so a dot is
 * always the decimal separator.
 */
using System;
using System.Xml.Serialization;
using TalriTor.Cadastre.Objects;

namespace TalriTor.Catalogues.Commands.Cadastre.Objects.Abstract
{
    public class Placeable
    {
        [XmlAttribute("x")]
        public virtual double X { get; set; }

        [XmlAttribute("y")]
        public virtual double Y { get; set; }

        /// <summary>
        /// Builds a new Point on each call, so changing the returned Point does not change X or Y
        /// here.
        /// </summary>
        public Point GetPosition()
        {
            return new Point
            {
                X = X,
                Y = Y
            };
        }
    }

    public class Transformable : Placeable
    {
        [XmlAttribute("transform")]
        public string Transform { get; set; }

        /// <summary>
        /// Returns radians, or 0 when no transform, no rotate or an unparsable number is found. The
        /// angle may be signed, so "rotate(-30)" gives -30 degrees.
        /// </summary>
        public double GetRotation()
        {
            Double rotation = 0;

            if (!String.IsNullOrEmpty(Transform))
            {
                // Only the first number after "rotate(" is captured, so "rotate(90 5 5)" gives 90
                // degrees, about 1.5708 radians, and the centre values are ignored.
                var rotate = System.Text.RegularExpressions.Regex.Match(Transform, @"rotate\(([-+]?[0-9.]+)");
                if (rotate.Success)
                {

                    try
                    {
                        var rot = Double.Parse(rotate.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
                        rotation = (Math.PI * rot) / 180;
                    }
                    catch { }
                }
            }
            return rotation;
        }

        public Point GetTranslation()
        {
            Point translation = null;

            if (!String.IsNullOrEmpty(Transform))
            {
                // Needs exactly two numbers separated by whitespace: "translate(10 -2.5)" gives
                // (10, -2.5), while "translate(10,20)" or "translate(10)" does not match. In that
                // case null is returned rather than a zero Point, so callers must check for null.
                var match = System.Text.RegularExpressions.Regex.Match(Transform, @"translate\(\s*([-+]?[0-9]*\.?[0-9]+)\s+([-+]?[0-9]*\.?[0-9]+)\s*\)");
                if (match.Success)
                {

                    try
                    {
                        translation = new Point
                        {
                            X = Double.Parse(match.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture),
                            Y = Double.Parse(match.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture),
                        };
                    }
                    catch { }
                }
            }
            return translation;
        }

        public Point GetScale()
        {
            Point scale = null;

            if (!String.IsNullOrEmpty(Transform))
            {
                // Uses the same two-number, space-separated form as translate: "scale(2 0.5)"
                // gives (2, 0.5), and any other form, including a single-number scale, gives null.
                var match = System.Text.RegularExpressions.Regex.Match(Transform, @"scale\(\s*([-+]?[0-9]*\.?[0-9]+)\s+([-+]?[0-9]*\.?[0-9]+)\s*\)");
                if (match.Success)
                {

                    try
                    {
                        scale = new Point
                        {
                            X = Double.Parse(match.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture),
                            Y = Double.Parse(match.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture),
                        };
                    }
                    catch { }
                }
            }
            return scale;
        }
    }
}

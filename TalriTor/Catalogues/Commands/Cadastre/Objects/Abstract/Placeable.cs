/*
 * Maps x, y and transform XML attributes onto plain properties and reads geometry out of them.
 * Placeable returns its position as a new Point. Transformable scans the one Transform string
 * separately for rotate, translate and scale, so the three getters do not depend on each other and
 * need no call order. A missing or unparseable component gives 0 for rotation and null for
 * translation or scale.
 */
using TalriTor.Cadastre.Objects;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace TalriTor.Catalogues.Commands.Cadastre.Objects.Abstract
{
    /// <summary>
    /// Placeable object
    /// </summary>
    public class Placeable
    {
        /// <summary>
        /// Virtual so that a subclass can redeclare the property with its own XML attribute
        /// mapping.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("x")]
        public virtual double X { get; set; }

        [System.Xml.Serialization.XmlAttribute("y")]
        public virtual double Y { get; set; }

        /// <summary>
        /// returns coordinates of the texture
        /// </summary>
        /// <returns></returns>
        public Point GetPosition()
        {
            return new Point()
            {
                X = this.X,
                Y = this.Y
            };
        }
    }

    /// <summary>
    /// Transformable object
    /// </summary>
    public class Transformable : Placeable
    {
        ///<example>transform="rotate(2)"</example>
        [System.Xml.Serialization.XmlAttribute("transform")]
        public string Transform { get; set; }

        /// <summary>
        /// returns rotation after transformation in radians
        /// </summary>
        /// <returns></returns>
        public double GetRotation()
        {
            // Stays 0 when Transform is null or empty, has no rotate(, or holds a number that
            // fails to parse.
            double rotationAngleRadians = 0.0;

            if (!string.IsNullOrEmpty(Transform))
            {
                // Match "rotate(" followed by an optionally signed number
                var rotateMatch = Regex.Match(Transform, @"rotate\(([-+]?[0-9.]+)");
                if (rotateMatch.Success)
                {
                    try
                    {
                        // Only the first number is read, so rotate(30 10 20) uses 30, and the
                        // invariant culture keeps the dot as the decimal separator. For example,
                        // rotate(2) gives 2 * pi / 180 ≈ 0.0349 radians. Text such as 1.2.3
                        // matches the pattern but throws here, which leaves 0.
                        double valueInDegrees = double.Parse(rotateMatch.Groups[1].Value, CultureInfo.InvariantCulture);
                        // Convert degrees to radians
                        rotationAngleRadians = Math.PI * valueInDegrees / 180.0;
                    }
                    catch
                    {
                    }
                }
            }

            return rotationAngleRadians;
        }

        public Point GetTranslation()
        {
            // Null means there is no usable translate(...), so callers must check for it before
            // use.
            Point t = null;

            if (!string.IsNullOrEmpty(Transform))
            {
                // Both numbers are required and must be separated by whitespace. translate(10 -5)
                // gives (10, -5), while comma-separated or single-value forms do not match.
                var match = Regex.Match(Transform, @"translate\(\s*([-+]?[0-9]*\.?[0-9]+)\s+([-+]?[0-9]*\.?[0-9]+)\s*\)");
                if (match.Success)
                {
                    try
                    {
                        t = new Point()
                        {
                            X = double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture),
                            Y = double.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture)
                        };
                    }
                    catch
                    {
                    }
                }
            }

            return t;
        }

        public Point GetScale()
        {
            // Null when scale(...) is absent or not in the two-number form. scale(2) alone does
            // not match.
            Point t = null;

            if (!string.IsNullOrEmpty(Transform))
            {
                var match = Regex.Match(Transform, @"scale\(\s*([-+]?[0-9]*\.?[0-9]+)\s+([-+]?[0-9]*\.?[0-9]+)\s*\)");
                if (match.Success)
                {
                    try
                    {
                        t = new Point()
                        {
                            X = double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture),
                            Y = double.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture)
                        };
                    }
                    catch
                    {
                    }
                }
            }

            return t;
        }
    }
}

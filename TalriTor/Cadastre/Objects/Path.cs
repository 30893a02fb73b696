using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace TalriTor.Cadastre.Objects
{
    /// <summary>A line of the map (path d="M x y L x y … Z"); curves are taken as lines to their end points.</summary>
    public class Path
    {
        /// <summary>
        /// Commands[i] takes ArgCounts[i] numbers, for example C takes 6 and A takes 7; keep the
        /// two aligned.
        /// </summary>
        const string Commands = "ZHVMLTSQCA";
        static readonly int[] ArgCounts = { 0, 1, 1, 2, 2, 2, 4, 4, 6, 7 };

        /// <summary>
        /// Non-null only on subpaths made by GetSubPaths. A path read from XML parses Data on each
        /// call.
        /// </summary>
        List<Point> points;
        bool closed;

        [XmlAttribute("d")]
        public string Data { get; set; }

        /// <summary>True when the (first) subpath ends with Z.</summary>
        public bool Closed => points != null ? closed : GetSubPaths().FirstOrDefault()?.closed == true;

        /// <summary>Points of the (first) subpath.</summary>
        public IEnumerable<Point> GetPoints()
        {
            return points ?? GetSubPaths().FirstOrDefault()?.points ?? new List<Point>();
        }

        /// <summary>One path for each subpath of the data (each starts with M).</summary>
        public IEnumerable<Path> GetSubPaths()
        {
            var result = new List<Path>();
            // A subpath has no further subpaths.
            if (points != null)
                return result;

            // Tokens are single letters or numbers, and "1e-3" is one number. Commas and spaces
            // only separate them.
            List<string> tokens = Regex.Matches(Data ?? "", @"[A-Za-z]|[-+]?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?")
                .Cast<Match>().Select(m => m.Value).ToList();
            Path current = null;
            double x = 0, y = 0, startX = 0, startY = 0;
            char command = 'M';
            for (int i = 0; i < tokens.Count;)
            {
                // Without a new letter, the previous command repeats with the next numbers.
                if (char.IsLetter(tokens[i][0]))
                    command = tokens[i++][0];
                char upper = char.ToUpperInvariant(command);
                bool relative = upper != command;
                int index = Commands.IndexOf(upper);
                // An unknown letter, or too few numbers left, ends parsing; the points read so far
                // are kept.
                if (index < 0 || i + ArgCounts[index] > tokens.Count)
                    break;
                if (upper == 'Z')
                {
                    if (current != null)
                        current.closed = true;
                    current = null;
                    // After Z, numbers with no new letter stop parsing, because ' ' is not a
                    // command.
                    command = ' ';
                    x = startX;
                    y = startY;
                    continue;
                }

                double[] args = tokens.Skip(i).Take(ArgCounts[index]).Select(t => double.Parse(t, CultureInfo.InvariantCulture)).ToArray();
                i += args.Length;
                // Only the end point is kept: H keeps y, V keeps x, and curves use their last two
                // numbers. From (10,10), "c 1 1 2 2 3 3" gives (13,13).
                double newX = upper == 'V' ? x : args[upper == 'H' ? 0 : args.Length - 2] + (relative ? x : 0);
                double newY = upper == 'H' ? y : args[args.Length - 1] + (relative ? y : 0);
                // Drawing after Z without an M starts a new subpath at the current point, which is
                // added first.
                if (upper == 'M' || current == null)
                {
                    current = new Path { points = new List<Point>() };
                    result.Add(current);
                    if (upper == 'M')
                    {
                        startX = newX;
                        startY = newY;
                        // Further numbers after M are line-to's, so "m 1 1 2 2" gives (1,1) and
                        // then (3,3).
                        command = relative ? 'l' : 'L';
                    }
                    else
                        current.points.Add(new Point(x, y));
                }

                current.points.Add(new Point(newX, newY));
                x = newX;
                y = newY;
            }

            return result;
        }
    }
}

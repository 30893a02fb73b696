namespace TalriTor.Cadastre.Objects
{
    /// <summary>A point of the map in metres.</summary>
    public class Point
    {
        public Point() { }

        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }
}

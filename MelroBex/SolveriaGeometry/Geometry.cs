using System;
using System.Collections.Generic;

// Geometry of an element as the catalogue reads it; kept in managed memory (Dispose has nothing to release).
namespace MelroBex.SolveriaGeometry
{
    public struct Point3D
    {
        public double X, Y, Z;

        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    /// <summary>A closed loop of points.</summary>
    public class Path3D : IDisposable
    {
        public List<Point3D> Points = new List<Point3D>();

        public void Append(Point3D aPoint) => Points.Add(aPoint);

        public void Dispose() { }
    }

    /// <summary>A planar face: its outline, holes and normal.</summary>
    public class Poly3D : IDisposable
    {
        public Point3D NormalVector;
        public Path3D Outline;
        public List<Path3D> Holes = new List<Path3D>();

        public void AppendHole(Path3D aHole) => Holes.Add(aHole);

        public void Dispose() { }
    }

    /// <summary>A solid as its faces.</summary>
    public class Shape3D : IDisposable
    {
        public List<Poly3D> Faces = new List<Poly3D>();

        public void AddFace(Poly3D aFace) => Faces.Add(aFace);

        public void Dispose() { }
    }
}

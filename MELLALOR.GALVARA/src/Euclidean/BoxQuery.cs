using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using System;
using System.Collections.Generic;
using System.Linq;
using MELLALOR.GALVARA.Extensions;
using MELLALOR.GALVARA.Euclidean.Polyhedrons;
using static MELLALOR.GALVARA.Euclidean.BoxFace;

namespace MELLALOR.GALVARA.Euclidean
{
    using static MELLALOR.GALVARA.Extensions.ExtensionsPoint3d;

    /// <summary>
    /// Represents a 3D box and provides methods for querying
    /// its properties and relationships with other boxes.
    /// </summary>
    /// <remarks>
    /// The <see cref="BoxQuery"/> class provides information about the box's geometry,
    /// including its faces, corners, edges, and bounding box. It also includes methods
    /// for determining intersections or containment relationships with other <see cref="BoxQuery"/>
    /// objects.
    /// </remarks>
    public class BoxQuery
    {
        private readonly Box _box;
        private readonly Point3d[] _corners;
        private readonly BoxFace[] _faces;
        private readonly BoxFace[] _sideFaces;
        private readonly BoxFace[] _endFaces;
        private readonly BoxFace[] _midFaces;
        private readonly Line[] _lines;           

        /// <summary>
        /// Edge names in the same order as the lines built in the constructor, so Names[i] labels
        /// Lines[i]. Keep both lists in step.
        /// </summary>
        private static readonly (char, char)[] _lineNames = new[]
        {
            ('A', 'B'), ('B', 'C'), ('C', 'D'), ('D', 'A'),
            ('E', 'F'), ('F', 'G'), ('G', 'H'), ('H', 'E'),
            ('A', 'E'), ('B', 'F'), ('C', 'G'), ('D', 'H')
        };

        /// <summary>
        /// Everything is derived once here from the corners A to H and never set again, so the
        /// faces, lines and bounding box stay valid for the life of the object.
        /// </summary>
        public BoxQuery(Box box)
        {
            _box = box;
            _corners = box.GetCorners();
            var min = _corners.Min();
            var max = _corners.Max();
            GlobalBoundingBox = new BoundingBox(min, max);
            // A, B, C, D form one end face and E, F, G, H the other, with A-E, B-F, C-G and D-H as
            // the edges between them. The start face lists its corners in the reverse order of the
            // end face, so the two are wound opposite ways.
            StartFace = new BoxFace(BoxFaceType.Start, D, C, B, A);
            EndFace = new BoxFace(BoxFaceType.End, E, F, G, H);
            // Passes through the midpoints of edges AB, EF, GH and CD, so it lies halfway between
            // the right face (A, E, H, D) and the left face (C, G, F, B).
            YAxisFace = new BoxFace(BoxFaceType.YAxis, (A + B) / 2, (E + F) / 2, (G + H) / 2, (C + D) / 2);
            // Passes through the midpoints of edges AD, EH, FG and BC, so it lies halfway between
            // the top face (D, H, G, C) and the bottom face (B, F, E, A).
            XAxisFace = new BoxFace(BoxFaceType.XAxis, (A + D) / 2, (E + H) / 2.0, (F + G) / 2, (B + C) / 2);
            TopFace = new BoxFace(BoxFaceType.Top, D, H, G, C);
            RigthFace = new BoxFace(BoxFaceType.Right, A, E, H, D);
            BottomFace = new BoxFace(BoxFaceType.Bottom, B, F, E, A);
            LeftFace = new BoxFace(BoxFaceType.Left, C, G, F, B);

            // Only the six real faces. The two mid faces are kept apart in _midFaces.
            _faces = new[] { StartFace, EndFace, TopFace, RigthFace, BottomFace, LeftFace };
            _sideFaces = new[] { TopFace, RigthFace, BottomFace, LeftFace };
            _endFaces = new[] { StartFace, EndFace };
            _midFaces = new[] { XAxisFace, YAxisFace };

            // Each axis line joins the Mid points of two opposite faces. LongestLine compares
            // these three, and ZLength is the length of this first one.
            StartToEndLine = new Line(StartFace.Mid, EndFace.Mid);
            LeftToRigthLine = new Line(LeftFace.Mid, RigthFace.Mid);
            BottomToTopLine = new Line(BottomFace.Mid, TopFace.Mid);

            // Same order as _lineNames: the four edges of the start end, the four of the other
            // end, then the four joining edges.
            _lines = new[]
            {
                new Line(A, B), new Line(B, C), new Line(C, D), new Line(D, A),
                new Line(E, F), new Line(F, G), new Line(G, H), new Line(H, E),
                new Line(A, E), new Line(B, F), new Line(C, G), new Line(D, H),
            };
        }

        public BoxQuery(BoundingBox boundingBox) : this(new Box(boundingBox)) { }

        /// <summary>
        /// Gets an array of tuples representing the names of the edges of the box.
        /// Each tuple contains the names of two corners that define an edge of the box.
        /// </summary>
        public (char, char)[] Names => _lineNames;

        /// <summary>
        /// Represents the six faces of the box.
        /// </summary>
        public BoxFace[] Faces => _faces;

        /// <summary>
        /// Represents the four side faces of the box.
        /// </summary>
        public BoxFace[] SideFaces => _sideFaces;

        /// <summary>
        /// Represents the two end faces of the box.
        /// </summary>
        public BoxFace[] EndFaces => _endFaces;

        /// <summary>
        /// Represents the two mid faces of the box.
        /// </summary>
        public BoxFace[] MidFaces => _midFaces;

        /// <summary>
        /// The eight corners of the box.
        /// </summary>
        public Point3d[] Corners => _corners;

        /// <summary>
        /// The edges of the Box.
        /// </summary>
        public Line[] Lines => _lines;
        public Box Box => _box;
        public Point3d A => _corners[0];
        public Point3d B => _corners[1];
        public Point3d C => _corners[2];
        public Point3d D => _corners[3];
        public Point3d E => _corners[4];
        public Point3d F => _corners[5];
        public Point3d G => _corners[6];
        public Point3d H => _corners[7];

        /// <summary>
        /// Gets the start face. 
        /// </summary>
        public BoxFace StartFace { get; private set; }

        /// <summary>
        /// Gets the mid face between the top and bottom faces.
        /// </summary>
        public BoxFace YAxisFace { get; private set; }

        /// <summary>
        /// Gets the mid face between the left and right faces.
        /// </summary>
        public BoxFace XAxisFace { get; private set; }

        /// <summary>
        /// Gets the end face opposite to the start face. 
        /// </summary>
        public BoxFace EndFace { get; private set; }
        /// <summary>
        /// Gets the top face. 
        /// </summary>
        public BoxFace TopFace { get; private set; }

        /// <summary>
        /// Gets the left face. 
        /// </summary>
        public BoxFace LeftFace { get; private set; }

        /// <summary>
        /// Gets the bottom face. 
        /// </summary>
        public BoxFace BottomFace { get; private set; }

        /// <summary>
        /// Gets the right face. 
        /// </summary>
        public BoxFace RigthFace { get; private set; }
        /// <summary>
        /// Gets the line from start to end.
        /// </summary>
        public Line StartToEndLine { get; private set; }
        /// <summary>
        /// Gets the line from left to right.
        /// </summary>
        public Line LeftToRigthLine { get; private set; }

        /// <summary>
        /// Gets the line from bottom to top.
        /// </summary>
        public Line BottomToTopLine { get; private set; }

        /// <summary>
        /// Gets the longest line.
        /// </summary>
        public Line LongestLine
        {
            get
            {
                // Ties go to StartToEndLine, then LeftToRigthLine, so a cube returns
                // StartToEndLine.
                if (StartToEndLine.Length >= LeftToRigthLine.Length && StartToEndLine.Length >= BottomToTopLine.Length)
                {
                    return StartToEndLine;
                }
                if (LeftToRigthLine.Length >= StartToEndLine.Length && LeftToRigthLine.Length >= BottomToTopLine.Length)
                {
                    return LeftToRigthLine;
                }
                if (BottomToTopLine.Length >= LeftToRigthLine.Length && BottomToTopLine.Length >= StartToEndLine.Length)
                {
                    return BottomToTopLine;
                }
                // Reached only when no comparison holds, as with a NaN length. StartToEndLine is
                // then the fallback.
                return StartToEndLine;
            }
        }

        /// <summary>
        /// Gets the length of the X-axis.
        /// </summary>
        public double XLength => A.DistanceTo(B);

        /// <summary>
        /// Gets the length of the Y-axis.
        /// </summary>
        public double YLength => A.DistanceTo(D);

        /// <summary>
        /// Gets the length of the Z-axis.
        /// </summary>
        public double ZLength => StartToEndLine.Length;
        /// <summary>
        /// Gets the global bounding box.
        /// </summary>
        public BoundingBox GlobalBoundingBox { get; private set; }

        /// <summary>
        /// Boxes touching within tolerance count as colliding. The bounding box test rejects boxes
        /// that are apart by more than tolerance before any finer check. Then each box's twelve
        /// edges are tested against the other box, then each box's eight corners. The first hit
        /// returns true.
        /// </summary>
        public bool DoCollideWith(BoxQuery other, double tolerance)
        {
            // Quick Axis-Aligned Bounding Box (AABB) check
            if (!GlobalBoundingBox.DoCollideWith(other.GlobalBoundingBox, tolerance))
                return false;

            // Check if any lines intersect
            foreach (var line in Lines)
            {
                // Check if the line intersects with the other box
                var intersects = Intersection.LineBox(line, other.Box, tolerance, out var interval);
                if (intersects)
                {
                    // T0 and T1 bound the part of the line inside the other box. Each end is only
                    // used below if it also lies on this edge, so a hit beyond the edge's ends is
                    // not counted.
                    var pt1 = line.PointAt(interval.T0);
                    var pt2 = line.PointAt(interval.T1);

                    // Check if the intersection points are on the lines
                    if (line.IsPointOnLine(pt1, tolerance))
                    {
                        // Check if the intersection point is directly ON the box, so is not just close to the box
                        var closestPoint = other.Box.ClosestPoint(pt1);
                        var distance = pt1.DistanceTo(closestPoint);
                        // Being within tolerance of the other box already counts, so boxes that
                        // only touch collide.
                        if (distance <= tolerance)
                            return true;

                        // Check if the intersection point is contained within the box
                        if (other.Box.Contains(pt1))
                            return true;
                    }

                    // Check if the second intersection point is on the line
                    if (line.IsPointOnLine(pt2, tolerance))
                    {
                        // Check if the intersection point is directly ON the box, so is not just close to the box
                        var closestPoint = other.Box.ClosestPoint(pt2);
                        var distance = pt2.DistanceTo(closestPoint);
                        if (distance <= tolerance)
                            return true;

                        if (other.Box.Contains(pt2))
                            return true;
                    }
                }
            }

            // Check if any lines of the other box intersect with this box
            foreach (var line in other.Lines)
            {
                // Check if the line intersects with this box
                var intersects = Intersection.LineBox(line, Box, tolerance, out var interval);
                if (intersects)
                {
                    // Same test with the roles swapped. All edges of this box can miss the other
                    // box while an edge of the other box pierces this one, as with a rod through a
                    // thin plate.
                    var pt1 = line.PointAt(interval.T0);
                    var pt2 = line.PointAt(interval.T1);

                    // Check if the intersection points are on the lines
                    if (line.IsPointOnLine(pt1, tolerance))
                    {
                        // Check if the intersection point is directly ON the box, so is not just close to the box
                        var closestPoint = Box.ClosestPoint(pt1);
                        var distance = pt1.DistanceTo(closestPoint);
                        if (distance <=tolerance) 
                            return true; 
                        
                        // Check if the intersection point is contained within the box
                        if (Box.Contains(pt1))
                            return true;
                    }

                    // Check if the second intersection point is on the line
                    if (line.IsPointOnLine(pt2, tolerance))
                    {
                        // Check if the intersection point is directly ON the box, so is not just close to the box
                        var closestPoint = Box.ClosestPoint(pt2);
                        var distance = pt2.DistanceTo(closestPoint);
                        if (distance <= tolerance)
                            return true;

                        if (Box.Contains(pt2))
                            return true;
                    }
                }
            }
            
            // Check if any corners are directly on the other box
            for (int i = 0; i < Corners.Length; i++)
            {
                // Corners are tested in both directions as well. A corner within tolerance of, or
                // inside, the other box is enough.
                var corner = Corners[i];
                // Check if the corner is on the other box
                var closestPoint = other.Box.ClosestPoint(corner);
                var distance = corner.DistanceTo(closestPoint);
                if (distance <= tolerance)
                    return true;

                // Check if the corner is directly inside of the other box
                if (other.Box.Contains(corner))
                    return true;
            }

            // Check if any of the other boxes corners are on this box
            for (int i = 0; i < other.Corners.Length; i++)
            {
                var corner = other.Corners[i];
                // Check if the corner is on this box
                var closestPoint = Box.ClosestPoint(corner);
                var distance = corner.DistanceTo(closestPoint);
                if (distance <= tolerance)
                    return true;

                // Check if the corner is directly inside of this box
                if (Box.Contains(corner))
                    return true;
            }

            // No edge or corner of either box came within tolerance of the other.
            return false;
        }

        /// <summary>
        /// Determines whether this <see cref="BoxQuery"/> collides with any of the provided <see cref="BoxQuery"/> objects.
        /// </summary>
        /// <param name="boxQueries">A list of <see cref="BoxQuery"/> objects to check for collisions.</param>
        /// <param name="tolerance">The tolerance value used for collision detection.</param>
        /// <returns>
        /// <c>true</c> if this <see cref="BoxQuery"/> collides with any of the provided <see cref="BoxQuery"/> objects;
        /// otherwise, <c>false</c>.
        /// </returns>
        public bool DoCollideWith(List<BoxQuery> boxQueries, double tolerance)
        {
            // Stops at the first collision. An empty list gives false.
            foreach (var box in boxQueries)
            {
                if (DoCollideWith(box, tolerance))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether this <see cref="BoxQuery"/> contains the specified <see cref="BoxQuery"/>.
        /// </summary>
        /// <param name="box">The <see cref="BoxQuery"/> to check for containment.</param>
        /// <param name="strict">If set to <c>true</c>, the containment check is strict; otherwise, it is non-strict.</param>
        /// <returns><c>true</c> if this <see cref="BoxQuery"/> contains the specified <see cref="BoxQuery"/>; otherwise, <c>false</c>.</returns>
        public bool Contains(BoxQuery box, bool strict)
        {
            // strict is handed to RhinoCommon's Box.Contains. With strict set, a box touching the
            // boundary is not contained.
            return Box.Contains(box.Box, strict);
        }

        /// <summary>
        /// This method tries to get orientation where the two boxes could be contained inside on orientated box when both are taken into account. 
        /// </summary>
        /// <param name="other">Other Box.</param>
        /// <param name="tolerance">The tolerance.</param>
        public BoxQuery GetOrientatedUnion(BoxQuery other, double tolerance)
        {
            // 16 is the eight corners of each box.
            var points = new List<Point3d>(16);
            points.AddRange(other.Corners);
            points.AddRange(Corners);
            // Corners the two boxes share within tolerance are merged before the fit, so touching
            // boxes don't feed duplicate points into it.
            var uniquePoints = points.GetUniquePoints(tolerance);

            // The result is a new BoxQuery. Neither input is changed.
            var box = uniquePoints.GetOrientatedBox();
            return new BoxQuery(box);
        }
    }
}

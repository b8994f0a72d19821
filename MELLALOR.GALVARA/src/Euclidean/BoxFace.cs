/*
 * Holds four corners of one face of a box, given in order around the face, and derives from them
 * once a plane centred on their average, a bounding rectangle, and arrays of corners, edges and
 * edge midpoints. It then answers size, face-type and normal-parallelism queries.
 */
using Rhino.Geometry;

using System;
using System.Diagnostics;

using MELLALOR.GALVARA.Euclidean.Polyhedrons;
using MELLALOR.GALVARA.Extensions;

namespace MELLALOR.GALVARA.Euclidean
{
    [DebuggerDisplay("BoxFaceType.{Type}, Mid:{Mid}, H:{Heigth}, W:{Width}")]
    public class BoxFace

    {
        /// <summary>
        /// A, B, C and D must be set first, because Mid, both axes and the cached arrays read them.
        /// The corners have private setters assigned only here, so the arrays never drift from the
        /// corners.
        /// </summary>
        public BoxFace(BoxFaceType type, Point3d a, Point3d b, Point3d c, Point3d d)
        {
            this.A = a;
            this.B = b;
            this.C = c;
            this.D = d;

            // The plane's X axis follows edge A→D and its Y axis follows edge A→B, so Width and
            // Heigth below lie along those axes.
            var x = this.D - this.A;
            var y = this.B - this.A;

            this.Plane = new Plane(Mid, x, y);
            this.Rectangle = new(Plane, this.A, this.C);

            this.Type = type;
            this.Points = new Point3d[4] { A, B, C, D };
            this.Lines  =new Line[4] { LineAB , LineBC, LineCD, LineDA };
            this.MiddlePoints = new Point3d[4] { (A + B) / 2.0, (B + C) / 2.0, (C + D) / 2.0, (D + A) / 2.0 };
        }

        public Point3d A {get; private set; }
        public Point3d B { get; private set; }
        public Point3d C { get; private set; }
        public Point3d D { get; private set; }


        /// <summary>
        /// For A=(0,0,0), B=(0,2,0), C=(3,2,0), D=(3,0,0), this gives width 3, height 2 and area 6,
        /// with intervals [-1.5,1.5] and [-1,1] centred on the plane origin Mid (1.5,1,0).
        /// </summary>
        public double Width => A.DistanceTo( D );
        public double Heigth => A.DistanceTo(B);
        public double Area => Width * Heigth;
        public Interval XInterval => new Interval(-Width / 2, Width / 2);
        public Interval YInterval => new Interval(-Heigth / 2, Heigth / 2);

        public Line LineAB => new Line(A, B);
        public Line LineBC => new Line(B, C);
        public Line LineCD => new Line(C, D);
        public Line LineDA => new Line(D, A);

        public Point3d Mid => (A + B + C + D) / 4.0;
        public Plane Plane { get; private set; }
        public Rectangle3d Rectangle { get; private set; }

        public BoxFaceType Type { get; private set; }
        public bool IsSideFace => Type != BoxFaceType.Bottom && Type != BoxFaceType.Top;
        public bool IsEndFace => !IsSideFace;
        public Point3d[] Points { get; private set; }
        public Point3d[] MiddlePoints { get; private set; }
        public Line[] Lines { get; private set; }
        /// <summary>
        /// Compares the plane normals in radians and also accepts opposite normals, so faces on
        /// opposite sides of a box both pass.
        /// </summary>
        public bool HasSameNormal(BoxFace boxFace, double angleTolerance) 
        {
            var angle = Math.Abs(this.Plane.Normal.AngleTo(boxFace.Plane.Normal));
            var angleToOpposite = Math.Abs(this.Plane.Normal.AngleTo(-boxFace.Plane.Normal));

            if (angle <= angleTolerance) return true;
            if (angleToOpposite <= angleTolerance) return true;
            return false;
        }

    }
}

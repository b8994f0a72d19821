/*
 * Holds a triangular or quadrilateral face as vertex indices, where a D of -1 marks a triangle.
 */
using Newtonsoft.Json;
using System.Diagnostics;

namespace MELLALOR.GALVARA.Meshing
{
    [DebuggerDisplay("{A}-{B}-{C}-{D}")]
    public readonly struct Face2d
    {
        public readonly int A, B, C, D;

        [JsonIgnore] public bool IsTriangle => D == -1;
        /// <summary>
        /// Any D other than -1 counts as a quad, including other negative values.
        /// </summary>
        [JsonIgnore] public bool IsQuad => D != -1;


        /// <summary>
        /// Newtonsoft builds faces through this constructor, matching parameters a to d with the
        /// readonly fields A to D by name.
        /// </summary>
        [JsonConstructor]
        public Face2d(int a, int b, int c, int d)
        {
            A = a;
            B = b;
            C = c;
            D = d;
        }

        public Face2d(int a, int b, int c)
        {
            A = a;
            B = b;
            C = c;
            D = -1;
        }
    }
}

/*
 * Produces a translated copy of a mesh: vertices are shifted, faces are copied with their original
 * vertex indices, and vertex colours carry over, with a double-precision overload that converts
 * the vector to float first.
 */
using Rhino;
using Rhino.Geometry;
using Newtonsoft.Json;

namespace MELLALOR.GALVARA.Extensions
{
    public static class ExtensionsMesh
    {
        public static Mesh GetMoved(this Mesh mesh, Vector3f moveVector)
        {

            var meshOut = new Mesh();

            for (int i = 0; i < mesh.Vertices.Count; i++)
            {
                meshOut.Vertices.Add(mesh.Vertices[i] + moveVector);
            }
            for (int i = 0; i < mesh.Faces.Count; i++)
            {
                meshOut.Faces.AddFace(mesh.Faces[i]);
            }
            for (int i = 0; i < mesh.VertexColors.Count; i++)
            {
                meshOut.VertexColors.Add(mesh.VertexColors[i]);
            }

            return meshOut;
        }
        public static Mesh GetMoved(this Mesh mesh, Vector3d moveVector) => mesh.GetMoved(moveVector.ToVector3f());
    }
}

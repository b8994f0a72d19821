namespace MELLALOR.GALVARA.Euclidean.Polyhedrons
{
    /// <summary>
    /// Which face of a box a <see cref="BoxFace"/> is; YAxis and XAxis are the two mid faces.
    /// </summary>
    public enum BoxFaceType
    {
        Start,
        End,
        YAxis,
        XAxis,
        Top,
        Right,
        Bottom,
        Left
    }
}

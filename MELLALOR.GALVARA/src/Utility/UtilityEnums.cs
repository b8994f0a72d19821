using System;
using System.Collections.Generic;
using System.Linq;

namespace MELLALOR.GALVARA.Utility
{
    /// <summary>
    /// Where a beam's cross-section lies relative to its axis; Middle centres it.
    /// </summary>
    public enum Alignment
    {
        Middle,
        Top,
        TopRigth,
        Rigth,
        BottomRigth,
        Bottom,
        BottomLeft,
        Left,
        TopLeft
    }

    /// <summary>
    /// Where a slab lies relative to its outline.
    /// </summary>
    public enum SlabAlignment
    {
        TopTop,
        TopMiddle,
        TopBottom
    }

    public static class UtilityEnums
    {
        public static readonly IReadOnlyList<Alignment> Alignments = Enum.GetValues(typeof(Alignment)).Cast<Alignment>().ToArray();

        public static readonly IReadOnlyList<SlabAlignment> SlabAlignments = Enum.GetValues(typeof(SlabAlignment)).Cast<SlabAlignment>().ToArray();
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace MELLALOR.GALVARA.Utility
{
    public static class UtilityEnums
    {
        public static readonly IReadOnlyList<Alignment> Alignments = Enum.GetValues(typeof(Alignment)).Cast<Alignment>().ToArray();

        public static readonly IReadOnlyList<SlabAlignment> SlabAlignments = Enum.GetValues(typeof(SlabAlignment)).Cast<SlabAlignment>().ToArray();
    }
}

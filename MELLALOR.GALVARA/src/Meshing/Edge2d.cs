/*
 * Describes one mesh edge as the indices of its two end points plus the edge's own index, with a
 * naked flag that only code in this assembly can change.
 */
using Newtonsoft.Json;
using System.Diagnostics;

namespace MELLALOR.GALVARA.Meshing
{
    [DebuggerDisplay("{Index}, {P1}-{P2}, IsNaked={IsNaked}")]
    public class Edge2d
    {
        public readonly int P1, P2;
        public readonly int Index;
        public bool IsNaked { get; internal set; }
        public bool IsInterior { get => !IsNaked; }

        internal Edge2d(int index, int p1, int p2)
        {
            this.Index = index;
            this.P1 = p1;
            this.P2 = p2;
            // New edges start naked, so IsInterior reads false until internal code clears this
            // flag.
            IsNaked = true;
        }
    }
}

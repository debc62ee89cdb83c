/*
 * A typed list of BlockRec entries that adds nothing beyond the three List<T> constructors: empty,
 * with initial capacity, or filled from a sequence.
 */
using System.Collections.Generic;

namespace CydaZo
{
    public sealed class AnlBlockRecords : List<BlockRec>
    {
        public AnlBlockRecords()
        {
        }

        public AnlBlockRecords(int capacity)
            : base(capacity)
        {
        }

        public AnlBlockRecords(IEnumerable<BlockRec> steps)
            : base(steps)
        {
        }
    }
}

using System.Collections.Generic;
using System.Linq;

namespace CydaZo
{
    public static class TMethods
    {
        /// <summary>
        /// The design method of segmental grids alone, which none of this program's methods is: the
        /// hinge height caps the design height for all of them.
        /// </summary>
        public static readonly TDesignMethod geoSegmentalGrids = TDesignMethod.None;
    }

    public static class BubbleSort
    {
        /// <summary>
        /// Sorts the layers by their top elevation: lowest first when isUpDown (from the slice base
        /// up, as SetLayerDataToSlices stacks its bands), else highest first.
        /// </summary>
        public static List<DSNLayerData> MySort(List<DSNLayerData> data, bool isUpDown)
        {
            return isUpDown ? data.OrderBy(d => d.TopPt).ToList() : data.OrderByDescending(d => d.TopPt).ToList();
        }
    }
}

/*
 * Pairs a drawing PointF with an id and from/to indices; the constructor sets all four, and each
 * stays settable afterwards.
 */
using System.Drawing;
using System.Linq;

namespace CydaZo
{
    public class FacePts
    {
        public int ID { get; set; }
        public int PointFrom { get; set; }
        public int PointTo { get; set; }
        public PointF Point { get; set; }

        public FacePts(int id, int from, int to, PointF pt)
        {
            ID = id;
            PointFrom = from;
            PointTo = to;
            Point = pt;
        }
    }
}

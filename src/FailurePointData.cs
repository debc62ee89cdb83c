/*
 * Describes one trial failure surface: center, radius, angle, up to four corner points, midpoints,
 * minimum factors of safety, slice count and summed driving, resisting and weight values. Each
 * constructor fills a different subset, and every other member keeps its default.
 */
using System.Drawing;

namespace CydaZo
{
    public class FailurePointData
    {
        public int ID { get; set; }
        public PointF CenterPt { get; set; }
        public double Angle { get; set; }
        public double Radius { get; set; }
        public PointF Point1 { get; set; }
        public PointF Point2 { get; set; }
        public PointF Point3 { get; set; }
        public PointF Point4 { get; set; }
        public PointF AbMidPt { get; set; }
        public PointF CurvePt { get; set; }

        public double MinBishopFs { get; set; }
        public double MinNormalFs { get; set; }

        public int SliceData { get; set; }

        public double SCli { get; set; }
        public double SResisting { get; set; }
        public double SDriving { get; set; }
        public double STa { get; set; }
        public double STb { get; set; }

        public double TotalWeight { get; set; }
        public double TotalArea { get; set; }
        /// <summary>
        /// A two-element array is allocated for each instance, but no constructor writes to it.
        /// </summary>
        public double[] GrossArea { get; set; } = new double[2];

        public FailurePointData() { }

        /// <summary>
        /// Copies slice count, center, radius and the four points from vdata. Angle, AbMidPt,
        /// CurvePt, the factors of safety, sums and totals are not copied. PointF is a struct, so
        /// the points are copied by value.
        /// </summary>
        public FailurePointData(int vid, FailurePointData vdata)
        {
            ID = vid;
            SliceData = vdata.SliceData;
            CenterPt = vdata.CenterPt;
            Radius = vdata.Radius;
            Point1 = vdata.Point1;
            Point2 = vdata.Point2;
            Point3 = vdata.Point3;
            Point4 = vdata.Point4;
        }

        /// <summary>
        /// Keeps only Point1 and Point3 from vdata and takes the slice count from the argument.
        /// </summary>
        public FailurePointData(int vid, int vslicedata, FailurePointData vdata)
        {
            ID = vid;
            SliceData = vslicedata;
            Point1 = vdata.Point1;
            Point3 = vdata.Point3;
        }

        /// <summary>
        /// Pairs a radius with a Bishop factor of safety, and every point stays at (0,0).
        /// </summary>
        public FailurePointData(double vrad, double vfos)
        {
            Radius = vrad;
            MinBishopFs = vfos;
        }

        public FailurePointData(PointF pt1, PointF pt2, PointF pt3)
        {
            Point1 = pt1;
            Point2 = pt2;
            Point3 = pt3;
        }
    }
}

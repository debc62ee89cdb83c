/*
 * Bundles a pole point, two failure-plane points and six double values into one mutable record.
 * The second constructor copies each value from another instance; PointF is a struct, so the copy
 * shares no point storage with its source.
 */
using System.Drawing; // Point

namespace CydaZo
{
    public class ClassLgSpiralPts
    {
        public PointF Pole { get; set; }
        public double FKa_h { get; set; }
        public double FBeta0 { get; set; }
        public double FBeta1 { get; set; }
        public double Fr0 { get; set; }
        public double Fr1 { get; set; }
        public PointF FailurePlaneEnter { get; set; }
        public PointF FailurePlaneExit { get; set; }

        /// <summary>
        /// Arguments arrive in a different order from the property list: both failure-plane points
        /// come before the two r values.
        /// </summary>
        public ClassLgSpiralPts(PointF vPole, double vfka, double vbeta0, double vbeta1, PointF vfpenter, PointF vfpexit, double vr0, double vr1)
        {
            Pole = vPole;
            FKa_h = vfka;
            FBeta0 = vbeta0;
            FBeta1 = vbeta1;
            FailurePlaneEnter = vfpenter;
            FailurePlaneExit = vfpexit;
            Fr0 = vr0;
            Fr1 = vr1;
        }

        public ClassLgSpiralPts(ClassLgSpiralPts vPoints)
        {
            Pole = vPoints.Pole;
            FKa_h = vPoints.FKa_h;
            FBeta0 = vPoints.FBeta0;
            FBeta1 = vPoints.FBeta1;
            FailurePlaneEnter = vPoints.FailurePlaneEnter;
            FailurePlaneExit = vPoints.FailurePlaneExit;
            Fr0 = vPoints.Fr0;
            Fr1 = vPoints.Fr1;
        }
    }
}

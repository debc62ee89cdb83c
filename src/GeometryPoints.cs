/*
 * Holds named section points as PointF fields and offers a field-by-field Copy from another
 * instance. PointF is a System.Drawing struct, so each assignment copies the coordinates and the
 * two instances share no point data afterwards. Coordinates are float, so values stored here keep
 * about seven significant digits.
 */
using System.Drawing;

namespace CydaZo
{
    /// <summary>
    /// Points of the section derived from the geometry (toe, heel, pad corners, slope, surcharge
    /// strips, water lines, grid ends and failure-plane intercepts).
    /// </summary>
    public class GeometryPoints
    {
        /// <summary>
        /// Every point starts as PointF.Empty, that is (0, 0), so a point never assigned cannot be
        /// told apart from a real point at the origin.
        /// </summary>
        public PointF BottomBack;
        public PointF BottomBackLvlPd;
        public PointF BottomFront;
        public PointF BottomFrontLvlPd;
        public PointF CalcBottomFront;
        public PointF CalcReinEndBottom;
        public PointF CalcReinEndTop;
        public PointF CalcSlopeInt;
        public PointF CalcVertBack;
        public PointF DLOffset;
        public PointF DLWidth;
        public PointF Embed;
        public PointF FPLinesExt;
        public PointF FPLinesInt;
        public PointF GradeTop;
        public PointF GradeTopFront;
        public PointF GradeZeroPt;
        public PointF LL2Offset;
        public PointF LL2Width;
        public PointF LLOffset;
        public PointF LLWidth;
        public PointF MaxXBottom;
        public PointF MaxXTop;
        public PointF MinXBottom;
        public PointF P_Origin;
        public PointF P_OriginBack;
        public PointF P_TopBack;
        public PointF P_TopFront;
        public PointF R_BottomBack;
        public PointF R_BottomBackOffset;
        public PointF R_GradeTopOffset;
        public PointF R_SlopeIntercept;
        public PointF R_SlopeOffset;
        public PointF R_SlopeToe;
        public PointF ReinEndBottom;
        public PointF ReinEndTop;
        public PointF SlopeInt;
        public PointF SlopeOff;
        public PointF SlopeToe;
        public PointF ToeSlopeBench;
        public PointF ToeSlopeOffset;
        public PointF UniformOffset;
        public PointF UniformOffset2;
        public PointF UniformOffset3;
        public PointF UniformWidth;
        public PointF UniformWidth2;
        public PointF UniformWidth3;
        public PointF W_ElevBack;
        public PointF W_ElevDrain;
        public PointF W_ElevFront;
        public PointF W_ElevMSEBack;
        public PointF W_Extent;
        public PointF W_Origin;

        /// <summary>
        /// Copies all 53 points from source in declaration order. There is no null check: a null
        /// source throws NullReferenceException on the first assignment, before anything changes,
        /// so callers must pass an instance. A point added to the class must be added here too, or
        /// the target keeps its own old value for it.
        /// </summary>
        public void Copy(GeometryPoints source)
        {
            BottomBack = source.BottomBack;
            BottomBackLvlPd = source.BottomBackLvlPd;
            BottomFront = source.BottomFront;
            BottomFrontLvlPd = source.BottomFrontLvlPd;
            // Calc-prefixed points are copied like the rest; Copy recomputes nothing and only
            // transfers stored values.
            CalcBottomFront = source.CalcBottomFront;
            CalcReinEndBottom = source.CalcReinEndBottom;
            CalcReinEndTop = source.CalcReinEndTop;
            CalcSlopeInt = source.CalcSlopeInt;
            CalcVertBack = source.CalcVertBack;
            DLOffset = source.DLOffset;
            DLWidth = source.DLWidth;
            Embed = source.Embed;
            FPLinesExt = source.FPLinesExt;
            FPLinesInt = source.FPLinesInt;
            GradeTop = source.GradeTop;
            GradeTopFront = source.GradeTopFront;
            GradeZeroPt = source.GradeZeroPt;
            LL2Offset = source.LL2Offset;
            LL2Width = source.LL2Width;
            LLOffset = source.LLOffset;
            LLWidth = source.LLWidth;
            MaxXBottom = source.MaxXBottom;
            MaxXTop = source.MaxXTop;
            MinXBottom = source.MinXBottom;
            P_Origin = source.P_Origin;
            P_OriginBack = source.P_OriginBack;
            P_TopBack = source.P_TopBack;
            P_TopFront = source.P_TopFront;
            R_BottomBack = source.R_BottomBack;
            R_BottomBackOffset = source.R_BottomBackOffset;
            R_GradeTopOffset = source.R_GradeTopOffset;
            R_SlopeIntercept = source.R_SlopeIntercept;
            R_SlopeOffset = source.R_SlopeOffset;
            R_SlopeToe = source.R_SlopeToe;
            ReinEndBottom = source.ReinEndBottom;
            ReinEndTop = source.ReinEndTop;
            SlopeInt = source.SlopeInt;
            SlopeOff = source.SlopeOff;
            SlopeToe = source.SlopeToe;
            ToeSlopeBench = source.ToeSlopeBench;
            ToeSlopeOffset = source.ToeSlopeOffset;
            UniformOffset = source.UniformOffset;
            UniformOffset2 = source.UniformOffset2;
            UniformOffset3 = source.UniformOffset3;
            UniformWidth = source.UniformWidth;
            UniformWidth2 = source.UniformWidth2;
            UniformWidth3 = source.UniformWidth3;
            W_ElevBack = source.W_ElevBack;
            W_ElevDrain = source.W_ElevDrain;
            W_ElevFront = source.W_ElevFront;
            W_ElevMSEBack = source.W_ElevMSEBack;
            W_Extent = source.W_Extent;
            W_Origin = source.W_Origin;
        }
    }
}

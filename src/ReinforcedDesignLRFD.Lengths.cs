/*
 * Works out the x and y positions of a set of numbered points from the wall's geometry points and
 * angles, and stores them in indexed slots of the shared result arrays. CalcLengths writes plain
 * coordinates into LenX and LenY. Most of these are midpoints, one-third or two-thirds points
 * along a span, or a triangle centroid from Util.FindCentroid. CalcLengthsCenter runs the base
 * version first, then repeats much of the same geometry into LenXC and LenYC, storing each x as a
 * comparison with half of the width W. Some slots are written only when a geometric condition
 * holds, and a few copy other slots, so the order of the assignments matters.
 */
using System;
using System.Drawing;

namespace CydaZo
{
	/// <summary>
	/// Class: ReinforcedDesignLRFD
	/// </summary>
	public partial class ReinforcedDesignLRFD : ReinforcedDesign
	{
        /// <summary>
        /// Fills slots 2 to 15, 18 to 20, 25 and 26 of LenX and LenY. Slots 4, 5 and 6 are written
        /// only under their conditions and otherwise keep whatever they held before the call.
        /// </summary>
        public override void CalcLengths()
        {
            // Vertical rise a from BottomBack up to GradeTop, which sets the heights of slots 2
            // and 3.
            double a = WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBack.Y;
            // Two-thirds of the horizontal run from BottomBack to GradeTop, offset by
            // BottomBack.X. With BottomBack.X = 0 and GradeTop.X = 6 this gives 4.
            WallStructureRef.ResultData.LenX[2] = (WallStructureRef.GeoPts.GradeTop.X - WallStructureRef.GeoPts.BottomBack.X) * 2f / 3f + WallStructureRef.GeoPts.BottomBack.X;
            // One third of the rise a, using the single-precision value of 1/3. With a = 9 this is
            // about 3.
            WallStructureRef.ResultData.LenY[2] = System.Convert.ToSingle((double)0.33333334f * a);
            // Midpoint in x between GradeTop and CalcReinEndBottom, paired with half the rise a.
            WallStructureRef.ResultData.LenX[3] = (WallStructureRef.GeoPts.CalcReinEndBottom.X - WallStructureRef.GeoPts.GradeTop.X) / 2f + WallStructureRef.GeoPts.GradeTop.X;
            WallStructureRef.ResultData.LenY[3] = System.Convert.ToSingle(a / 2f);
            // Slot 4 is set only when the top end lies to the right of the bottom end. The point
            // is one third across and two thirds up from CalcReinEndBottom toward CalcReinEndTop,
            // so bottom (4, 0) and top (7, 9) give (5, 6).
            if (WallStructureRef.GeoPts.CalcReinEndTop.X > WallStructureRef.GeoPts.CalcReinEndBottom.X)
            {
                WallStructureRef.ResultData.LenX[4] = (float)0.33333334f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.CalcReinEndBottom.X) + WallStructureRef.GeoPts.CalcReinEndBottom.X;
                WallStructureRef.ResultData.LenY[4] = (float)0.6666667f * (WallStructureRef.GeoPts.CalcReinEndTop.Y - WallStructureRef.GeoPts.CalcReinEndBottom.Y) + WallStructureRef.GeoPts.CalcReinEndBottom.Y;
            }
            // Slot 5 is computed only when SlopeOff and GradeTop differ in height. With equal
            // heights it is left as it was.
            if (WallStructureRef.GeoPts.SlopeOff.Y != WallStructureRef.GeoPts.GradeTop.Y)
            {
                // The three angles passed are SlopeAngle, Alpha, and π minus both, so they sum to
                // π as the angles of one triangle. The centroid's y is used in both branches
                // below.
                PointF pointF = Util.FindCentroid(WallStructureRef.GeoPts.SlopeToe, WallStructureRef.GeoPts.CalcSlopeInt, WallStructureRef.GeoPts.ReinEndTop, WallStructureRef.Geometry.SlopeAngle, System.Math.PI - WallStructureRef.Geometry.SlopeAngle - WallStructureRef.Geometry.Alpha, WallStructureRef.Geometry.Alpha);
                // When SlopeOff lies left of ReinEndTop, x is two thirds of the way from SlopeToe
                // to SlopeOff instead of the centroid's x. For example, SlopeToe.X = 3 and
                // SlopeOff.X = 6 give 5.
                if (WallStructureRef.GeoPts.SlopeOff.X < WallStructureRef.GeoPts.ReinEndTop.X)
                {
                    WallStructureRef.ResultData.LenX[5] = (float)0.6666667f * (WallStructureRef.GeoPts.SlopeOff.X - WallStructureRef.GeoPts.SlopeToe.X) + WallStructureRef.GeoPts.SlopeToe.X;
                }
                else
                {
                    WallStructureRef.ResultData.LenX[5] = pointF.X;
                }
                WallStructureRef.ResultData.LenY[5] = pointF.Y;
            }
            // Slot 6 needs a nonzero SlopeAngle and SlopeOff left of CalcSlopeInt. Its x is
            // halfway from SlopeOff.X to the average of CalcReinEndTop.X and CalcSlopeInt.X:
            // values 2, 4 and 8 give an average of 6 and x = 4. Its y is halfway between the
            // CalcReinEndTop and CalcSlopeInt heights.
            if ((double)WallStructureRef.Geometry.SlopeAngle != 0 && WallStructureRef.GeoPts.SlopeOff.X < WallStructureRef.GeoPts.CalcSlopeInt.X)
            {
                WallStructureRef.ResultData.LenX[6] = 0.5f * ((WallStructureRef.GeoPts.CalcReinEndTop.X + WallStructureRef.GeoPts.CalcSlopeInt.X) / 2f - WallStructureRef.GeoPts.SlopeOff.X) + WallStructureRef.GeoPts.SlopeOff.X;
                WallStructureRef.ResultData.LenY[6] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }
            // When LLWidth reaches or passes CalcReinEndTop, the midpoint runs from LLOffset only
            // up to CalcReinEndTop.X; otherwise it runs from LLOffset to LLWidth. With LLOffset.X
            // = 1 and CalcReinEndTop.X = 5, LLWidth.X = 9 gives 3 and LLWidth.X = 4 gives 2.5. The
            // y is the same in both branches.
            if (WallStructureRef.GeoPts.LLWidth.X >= WallStructureRef.GeoPts.CalcReinEndTop.X)
            {
                WallStructureRef.ResultData.LenX[7] = 0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.LLOffset.X) + WallStructureRef.GeoPts.LLOffset.X;
                WallStructureRef.ResultData.LenY[7] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }
            else
            {
                WallStructureRef.ResultData.LenX[7] = (WallStructureRef.GeoPts.LLWidth.X + WallStructureRef.GeoPts.LLOffset.X) / 2f;
                WallStructureRef.ResultData.LenY[7] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }
            // Same clipping rule as slot 7, applied to the LL2 offset and width for slot 26.
            if (WallStructureRef.GeoPts.LL2Width.X >= WallStructureRef.GeoPts.CalcReinEndTop.X)
            {
                WallStructureRef.ResultData.LenX[26] = 0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.LL2Offset.X) + WallStructureRef.GeoPts.LL2Offset.X;
                WallStructureRef.ResultData.LenY[26] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }
            else
            {
                WallStructureRef.ResultData.LenX[26] = (WallStructureRef.GeoPts.LL2Width.X + WallStructureRef.GeoPts.LL2Offset.X) / 2f;
                WallStructureRef.ResultData.LenY[26] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
                
            }
            // Same clipping rule again, for the DL offset and width in slot 8. Slot 20 reuses its
            // y, so this block must run before that line.
            if (WallStructureRef.GeoPts.DLWidth.X >= WallStructureRef.GeoPts.CalcReinEndTop.X)
            {
                WallStructureRef.ResultData.LenX[8] = 0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.DLOffset.X) + WallStructureRef.GeoPts.DLOffset.X;
                    WallStructureRef.ResultData.LenY[8] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }
            else
            {
                WallStructureRef.ResultData.LenX[8] = (WallStructureRef.GeoPts.DLWidth.X + WallStructureRef.GeoPts.DLOffset.X) / 2f;
                    WallStructureRef.ResultData.LenY[8] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }
            // Half the span from UniformOffset.X to CalcReinEndTop.X, offset by GradeTop.X.
            WallStructureRef.ResultData.LenX[20] = (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.UniformOffset.X) / 2f + WallStructureRef.GeoPts.GradeTop.X;
            WallStructureRef.ResultData.LenY[20] = WallStructureRef.ResultData.LenY[8];
            // The point sits one third of the way up CalcSlopeInt's height, shifted right of
            // CalcReinEndBottom along a line leaning by Batter + Tilt, in radians as Math.Tan
            // takes. With a height of 9 and zero lean it is (CalcReinEndBottom.X, 3). Slot 19
            // copies this x.
            WallStructureRef.ResultData.LenX[9] = WallStructureRef.GeoPts.CalcReinEndBottom.X + WallStructureRef.GeoPts.CalcSlopeInt.Y / 3f * System.Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt);
            WallStructureRef.ResultData.LenY[9] = WallStructureRef.GeoPts.CalcSlopeInt.Y / 3f;
            // Slots 10, 11 and 25 share the x midway between ReinEndBottom and CalcSlopeInt. Slots
            // 10 and 25 use half of CalcSlopeInt's height as y.
            WallStructureRef.ResultData.LenX[10] = WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - WallStructureRef.GeoPts.ReinEndBottom.X) / 2f;
            WallStructureRef.ResultData.LenY[10] = WallStructureRef.GeoPts.CalcSlopeInt.Y / 2f;
            WallStructureRef.ResultData.LenX[11] = WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - WallStructureRef.GeoPts.ReinEndBottom.X) / 2f;
            // Half of CalcSlopeInt's height after subtracting DeadLoadEmbedment, so 9 and 1 give
            // 4.
            WallStructureRef.ResultData.LenY[11] = (float)0.5 * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.Geometry.DeadLoadEmbedment);
            // Slots 12 to 15 are scaled from GetMechanicalHt(), which is called anew for each use.
            // For slots 12 and 13, x is a quarter of it, so a height of 10 gives 2.5. Slot 12
            // takes half of DesignHt as y, and slot 13 takes half the mechanical height.
            WallStructureRef.ResultData.LenX[12] = WallStructureRef.GetMechanicalHt() / 2.0 / 2.0;
            WallStructureRef.ResultData.LenY[12] = (float)0.5 * WallStructureRef.Geometry.DesignHt;
            WallStructureRef.ResultData.LenX[13] = WallStructureRef.GetMechanicalHt() / 2.0 / 2.0;
            WallStructureRef.ResultData.LenY[13] = (float)0.5 * WallStructureRef.GetMechanicalHt();
            // x is 0.6 of half the mechanical height, that is 0.3H, or 3 for H = 10. The literal
            // is the single-precision 0.6 widened to double, so the result differs slightly from
            // exactly 0.3H.
            WallStructureRef.ResultData.LenX[14] = 0.6000000238418579 * ((float)0.5 * WallStructureRef.GetMechanicalHt());
            // y rises above DesignHt by one third of half the mechanical height times
            // tan(SlopeAngle). H = 10 and a 45° slope give DesignHt plus about 1.67.
            WallStructureRef.ResultData.LenY[14] = (float)0.33333334326744080 * ((float)0.5 * WallStructureRef.GetMechanicalHt()) * System.Math.Tan(WallStructureRef.Geometry.SlopeAngle) + WallStructureRef.Geometry.DesignHt;
            // Slot 15 sits at half the mechanical height across and the full mechanical height up.
            WallStructureRef.ResultData.LenX[15] = (float)0.5 * WallStructureRef.GetMechanicalHt();
            WallStructureRef.ResultData.LenY[15] = WallStructureRef.GetMechanicalHt();
            // Midpoint of the UniformOffset to UniformWidth segment, in both coordinates.
            WallStructureRef.ResultData.LenX[18] = (WallStructureRef.GeoPts.UniformOffset.X + WallStructureRef.GeoPts.UniformWidth.X) / 2f;
            WallStructureRef.ResultData.LenY[18] = (WallStructureRef.GeoPts.UniformOffset.Y + WallStructureRef.GeoPts.UniformWidth.Y) / 2f;
            // Slot 19 copies slot 9's x and slot 10's y, so it must stay after both are set.
            WallStructureRef.ResultData.LenX[19] = WallStructureRef.ResultData.LenX[9];
            WallStructureRef.ResultData.LenY[19] = WallStructureRef.ResultData.LenY[10];
            // Slot 25 repeats slot 10's formulas.
            WallStructureRef.ResultData.LenX[25] = WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - WallStructureRef.GeoPts.ReinEndBottom.X) / 2f;
            WallStructureRef.ResultData.LenY[25] = WallStructureRef.GeoPts.CalcSlopeInt.Y / 2f;
        }
        /// <summary>
        /// Calls the base version first, so any slot the base also writes is replaced by the
        /// assignments that follow. Most y values here match those of CalcLengths. This method does
        /// not read LenX or LenY, so it does not need CalcLengths to have run.
        /// </summary>
        public override void CalcLengthsCenter()
        {
            // W is the horizontal span from BottomFront to CalcReinEndBottom, with each coordinate
            // cast to float first. It is read before the base call and never changes in this
            // method.
            double W = ((float)WallStructureRef.GeoPts.CalcReinEndBottom.X - (float)WallStructureRef.GeoPts.BottomFront.X);
            base.CalcLengthsCenter();
            double a = WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBack.Y;
            // Stores how far the center of mass in CenterOfMassSoilWedge lies from W / 2, on
            // either side. With W = 10, x = 7 and x = 3 both give 2.
            WallStructureRef.ResultData.LenXC[0] = (WallStructureRef.CenterOfMassSoilWedge.X > W / 2f) ? (WallStructureRef.CenterOfMassSoilWedge.X - W / 2f) : (W / 2f - WallStructureRef.CenterOfMassSoilWedge.X);
            // Slots 0 and 1 both take half the rise a as y. Slot 1 applies the same distance rule
            // to CenterOfMassBlocks.
            WallStructureRef.ResultData.LenYC[0] = System.Convert.ToSingle((double)0.5f * a);
            WallStructureRef.ResultData.LenXC[1] = (WallStructureRef.CenterOfMassBlocks.X > W / 2f) ? (WallStructureRef.CenterOfMassBlocks.X - W / 2f) : (W / 2f - WallStructureRef.CenterOfMassBlocks.X);
            WallStructureRef.ResultData.LenYC[1] = System.Convert.ToSingle((double)0.5f * a);
            // Same two-thirds point as LenX[2], stored as its distance from W / 2. The y here uses
            // a double-precision 1/3.
            WallStructureRef.ResultData.LenXC[2] = (((float)WallStructureRef.GeoPts.GradeTop.X - (float)WallStructureRef.GeoPts.BottomBack.X) * 2.0 / 3.0 + (float)WallStructureRef.GeoPts.BottomBack.X > W / 2f) ? (((float)WallStructureRef.GeoPts.GradeTop.X - (float)WallStructureRef.GeoPts.BottomBack.X) * 2.0 / 3.0 + (float)WallStructureRef.GeoPts.BottomBack.X - W / 2f) : (W / 2f - (((float)WallStructureRef.GeoPts.GradeTop.X - (float)WallStructureRef.GeoPts.BottomBack.X) * 2.0 / 3.0 + (float)WallStructureRef.GeoPts.BottomBack.X));
            WallStructureRef.ResultData.LenYC[2] = System.Convert.ToSingle(0.3333333333333333 * a);
            // From slot 3 on, each x is the point from CalcLengths compared with W / 2, and the
            // branches subtract in the opposite order from slots 0 to 2. The full point expression
            // appears in the test and in both branches, so a change to a point must be made in all
            // three places.
            WallStructureRef.ResultData.LenXC[3] = (((float)WallStructureRef.GeoPts.CalcReinEndBottom.X - (float)WallStructureRef.GeoPts.GradeTop.X) / 2f + (float)WallStructureRef.GeoPts.GradeTop.X > W / 2f) ? (W / 2f - (((float)WallStructureRef.GeoPts.CalcReinEndBottom.X - (float)WallStructureRef.GeoPts.GradeTop.X) / 2f + (float)WallStructureRef.GeoPts.GradeTop.X)) : (((float)WallStructureRef.GeoPts.CalcReinEndBottom.X - (float)WallStructureRef.GeoPts.GradeTop.X) / 2.0 + (float)WallStructureRef.GeoPts.GradeTop.X - W / 2f);
            WallStructureRef.ResultData.LenYC[3] = System.Convert.ToSingle(a / 2f);
            // Slot 4 is written again only when CalcReinEndTop lies right of CalcReinEndBottom.
            // Its y matches LenY[4].
            if (WallStructureRef.GeoPts.CalcReinEndTop.X > WallStructureRef.GeoPts.CalcReinEndBottom.X)
            {
                WallStructureRef.ResultData.LenXC[4] = (float)0.33333334f * ((float)WallStructureRef.GeoPts.CalcReinEndTop.X - (float)WallStructureRef.GeoPts.CalcReinEndBottom.X) + (float)WallStructureRef.GeoPts.CalcReinEndBottom.X > W / 2f ? (W / 2f - ((float)0.33333334f * ((float)WallStructureRef.GeoPts.CalcReinEndTop.X - (float)WallStructureRef.GeoPts.CalcReinEndBottom.X) + (float)WallStructureRef.GeoPts.CalcReinEndBottom.X)) : ((float)0.33333334f * ((float)WallStructureRef.GeoPts.CalcReinEndTop.X - (float)WallStructureRef.GeoPts.CalcReinEndBottom.X) + (float)WallStructureRef.GeoPts.CalcReinEndBottom.X - W / 2f);
                WallStructureRef.ResultData.LenYC[4] = (float)0.6666667f * ((float)WallStructureRef.GeoPts.CalcReinEndTop.Y - (float)WallStructureRef.GeoPts.CalcReinEndBottom.Y) + (float)WallStructureRef.GeoPts.CalcReinEndBottom.Y;
            }
            // Same condition and centroid call as in CalcLengths. Slot 5 keeps its prior value
            // when the heights match.
            if (WallStructureRef.GeoPts.SlopeOff.Y != WallStructureRef.GeoPts.GradeTop.Y)
            {
                PointF pointF = Util.FindCentroid(WallStructureRef.GeoPts.SlopeToe, WallStructureRef.GeoPts.CalcSlopeInt, WallStructureRef.GeoPts.ReinEndTop, WallStructureRef.Geometry.SlopeAngle, System.Math.PI - WallStructureRef.Geometry.SlopeAngle - WallStructureRef.Geometry.Alpha, WallStructureRef.Geometry.Alpha);
                if (WallStructureRef.GeoPts.SlopeOff.X < WallStructureRef.GeoPts.ReinEndTop.X)
                {
                    WallStructureRef.ResultData.LenXC[5] = (float)0.6666667f * ((float)WallStructureRef.GeoPts.SlopeOff.X - (float)WallStructureRef.GeoPts.SlopeToe.X) + (float)WallStructureRef.GeoPts.SlopeToe.X > W / 2f ? (W / 2f - ((float)0.6666667f * ((float)WallStructureRef.GeoPts.SlopeOff.X - (float)WallStructureRef.GeoPts.SlopeToe.X) + (float)WallStructureRef.GeoPts.SlopeToe.X)) : ((float)0.6666667f * ((float)WallStructureRef.GeoPts.SlopeOff.X - (float)WallStructureRef.GeoPts.SlopeToe.X) + (float)WallStructureRef.GeoPts.SlopeToe.X - W / 2f);
                }
                else
                {
                    WallStructureRef.ResultData.LenXC[5] = pointF.X > W / 2f ? (W / 2f - pointF.X) : (pointF.X - W / 2f);
                }
                WallStructureRef.ResultData.LenYC[5] = pointF.Y;
            }
            // Slot 6 keeps the conditions and the point used in CalcLengths.
            if ((double)WallStructureRef.Geometry.SlopeAngle != 0 && WallStructureRef.GeoPts.SlopeOff.X < WallStructureRef.GeoPts.CalcSlopeInt.X)
            {
                WallStructureRef.ResultData.LenXC[6] = 0.5f * ((WallStructureRef.GeoPts.CalcReinEndTop.X + WallStructureRef.GeoPts.CalcSlopeInt.X) / 2f - WallStructureRef.GeoPts.SlopeOff.X) + (float)WallStructureRef.GeoPts.SlopeOff.X > W / 2f ? (W / 2f - (0.5f * ((WallStructureRef.GeoPts.CalcReinEndTop.X + WallStructureRef.GeoPts.CalcSlopeInt.X) / 2f - WallStructureRef.GeoPts.SlopeOff.X) + (float)WallStructureRef.GeoPts.SlopeOff.X)) : (0.5f * ((WallStructureRef.GeoPts.CalcReinEndTop.X + WallStructureRef.GeoPts.CalcSlopeInt.X) / 2f - WallStructureRef.GeoPts.SlopeOff.X) + (float)WallStructureRef.GeoPts.SlopeOff.X - W / 2f);
                WallStructureRef.ResultData.LenYC[6] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }
            // The LL, LL2 and DL blocks keep the clipping at CalcReinEndTop.X from CalcLengths.
            // Only x is turned into a comparison with W / 2.
            if (WallStructureRef.GeoPts.LLWidth.X >= WallStructureRef.GeoPts.CalcReinEndTop.X)
            {
                WallStructureRef.ResultData.LenXC[7] = 0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.LLOffset.X) + WallStructureRef.GeoPts.LLOffset.X > W / 2f ? (W / 2f - (0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.LLOffset.X) + WallStructureRef.GeoPts.LLOffset.X)) : (0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.LLOffset.X) + WallStructureRef.GeoPts.LLOffset.X - W / 2f);
                WallStructureRef.ResultData.LenYC[7] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }
            else
            {
                WallStructureRef.ResultData.LenXC[7] = (WallStructureRef.GeoPts.LLWidth.X + WallStructureRef.GeoPts.LLOffset.X) / 2f > W / 2f ? (W / 2f - (WallStructureRef.GeoPts.LLWidth.X + WallStructureRef.GeoPts.LLOffset.X) / 2f) : ((WallStructureRef.GeoPts.LLWidth.X + WallStructureRef.GeoPts.LLOffset.X) / 2f - W / 2f);
                WallStructureRef.ResultData.LenYC[7] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + (float)WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }
            if (WallStructureRef.GeoPts.LL2Width.X >= WallStructureRef.GeoPts.CalcReinEndTop.X)
            {
                WallStructureRef.ResultData.LenXC[26] = 0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.LL2Offset.X) + WallStructureRef.GeoPts.LL2Offset.X > (W / 2f) ? (W / 2f - (0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.LL2Offset.X) + WallStructureRef.GeoPts.LL2Offset.X)) : (0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.LL2Offset.X) + WallStructureRef.GeoPts.LL2Offset.X - (W / 2f));
                WallStructureRef.ResultData.LenYC[26] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }
            else
            {
                WallStructureRef.ResultData.LenXC[26] = (WallStructureRef.GeoPts.LL2Width.X + WallStructureRef.GeoPts.LL2Offset.X) / 2f > W / 2f ? (W / 2f - ((WallStructureRef.GeoPts.LL2Width.X + WallStructureRef.GeoPts.LL2Offset.X) / 2f)) : ((WallStructureRef.GeoPts.LL2Width.X + WallStructureRef.GeoPts.LL2Offset.X) / 2f - (W / 2f));
                WallStructureRef.ResultData.LenYC[26] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }
            if (WallStructureRef.GeoPts.DLWidth.X >= WallStructureRef.GeoPts.CalcReinEndTop.X)
            {
                WallStructureRef.ResultData.LenXC[8] = 0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.DLOffset.X) + WallStructureRef.GeoPts.DLOffset.X > W / 2f ? (W / 2f - (0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.DLOffset.X) + WallStructureRef.GeoPts.DLOffset.X)) : (0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.DLOffset.X) + WallStructureRef.GeoPts.DLOffset.X - W / 2f);
                WallStructureRef.ResultData.LenYC[8] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }
            else
            {
                WallStructureRef.ResultData.LenXC[8] = (WallStructureRef.GeoPts.DLWidth.X + WallStructureRef.GeoPts.DLOffset.X) / 2f > W / 2f ? (W / 2f - (WallStructureRef.GeoPts.DLWidth.X + WallStructureRef.GeoPts.DLOffset.X) / 2f) : ((WallStructureRef.GeoPts.DLWidth.X + WallStructureRef.GeoPts.DLOffset.X) / 2f - W / 2f);
                WallStructureRef.ResultData.LenYC[8] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }
            WallStructureRef.ResultData.LenXC[20] = (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.UniformOffset.X) / 2f + WallStructureRef.GeoPts.GradeTop.X > W / 2f ? (W / 2f - ((WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.UniformOffset.X) / 2f + WallStructureRef.GeoPts.GradeTop.X)) : ((WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.UniformOffset.X) / 2f + WallStructureRef.GeoPts.GradeTop.X - W / 2f);
            // Reads LenYC[8], so it depends on the DL block above having run earlier in this call.
            WallStructureRef.ResultData.LenYC[20] = WallStructureRef.ResultData.LenYC[8];
            // Same lean-shifted one-third point as LenX[9], compared with W / 2.
            WallStructureRef.ResultData.LenXC[9] = (float)WallStructureRef.GeoPts.CalcReinEndBottom.X + WallStructureRef.GeoPts.CalcSlopeInt.Y / 3f * System.Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt) > W / 2f ? (W / 2f - ((float)WallStructureRef.GeoPts.CalcReinEndBottom.X + WallStructureRef.GeoPts.CalcSlopeInt.Y / 3f * System.Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt))) : ((float)WallStructureRef.GeoPts.CalcReinEndBottom.X + WallStructureRef.GeoPts.CalcSlopeInt.Y / 3f * System.Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt) - W / 2f);
            WallStructureRef.ResultData.LenYC[9] = WallStructureRef.GeoPts.CalcSlopeInt.Y / 3f;
            WallStructureRef.ResultData.LenXC[10] = (float)WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - (float)WallStructureRef.GeoPts.ReinEndBottom.X) / 2.0 > W / 2f ? (W / 2f - ((float)WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - (float)WallStructureRef.GeoPts.ReinEndBottom.X) / 2.0)) : ((float)WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - (float)WallStructureRef.GeoPts.ReinEndBottom.X) / 2.0 - W / 2f);
            WallStructureRef.ResultData.LenYC[10] = WallStructureRef.GeoPts.CalcSlopeInt.Y / 2f;
            WallStructureRef.ResultData.LenXC[11] = (float)WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - (float)WallStructureRef.GeoPts.ReinEndBottom.X) / 2.0 > W / 2f ? (W / 2f - ((float)WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - (float)WallStructureRef.GeoPts.ReinEndBottom.X) / 2.0)) : ((float)WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - (float)WallStructureRef.GeoPts.ReinEndBottom.X) / 2.0 - W / 2f);
            WallStructureRef.ResultData.LenYC[11] = (float)0.5 * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.Geometry.DeadLoadEmbedment);
            // A quarter of the mechanical height compared with W / 2. With H = 10 and W = 10, the
            // point 2.5 is not beyond 5, so the else branch stores 2.5 − 5 = −2.5.
            WallStructureRef.ResultData.LenXC[12] = WallStructureRef.GetMechanicalHt() / 2.0 / 2.0 > W / 2f ? (W / 2f - WallStructureRef.GetMechanicalHt() / 2.0 / 2.0) : (WallStructureRef.GetMechanicalHt() / 2.0 / 2.0 - W / 2f);
            WallStructureRef.ResultData.LenYC[12] = 0.5 * WallStructureRef.Geometry.DesignHt;
            WallStructureRef.ResultData.LenXC[13] = WallStructureRef.GetMechanicalHt() / 2.0 / 2.0 > (double)(W / 2f) ? ((double)(W / 2f) - WallStructureRef.GetMechanicalHt() / 2.0 / 2.0) : (WallStructureRef.GetMechanicalHt() / 2.0 / 2.0 - (double)(W / 2f));
            WallStructureRef.ResultData.LenYC[13] = 0.5 * WallStructureRef.GetMechanicalHt();
            // 0.3H compared with W / 2. The y is the raised point also used for LenY[14].
            WallStructureRef.ResultData.LenXC[14] = 0.6000000238418579 * ((float)0.5 * WallStructureRef.GetMechanicalHt()) > W / 2f ? (W / 2f - 0.6000000238418579 * ((float)0.5 * WallStructureRef.GetMechanicalHt())) : (0.6000000238418579 * ((float)0.5 * WallStructureRef.GetMechanicalHt()) - W / 2f);
            WallStructureRef.ResultData.LenYC[14] = (float)0.33333334326744080 * ((float)0.5 * WallStructureRef.GetMechanicalHt()) * System.Math.Tan(WallStructureRef.Geometry.SlopeAngle) + WallStructureRef.Geometry.DesignHt;
            WallStructureRef.ResultData.LenXC[15] = (float)0.5 * WallStructureRef.GetMechanicalHt() > (double)(W / 2f) ? ((double)(W / 2f) - (float)0.5 * WallStructureRef.GetMechanicalHt()) : ((float)0.5 * WallStructureRef.GetMechanicalHt() - (double)(W / 2f));
            WallStructureRef.ResultData.LenYC[15] = WallStructureRef.GetMechanicalHt();
            // Midpoint of the UniformOffset to UniformWidth segment compared with W / 2. The y is
            // the plain midpoint height.
            WallStructureRef.ResultData.LenXC[18] = (WallStructureRef.GeoPts.UniformOffset.X + WallStructureRef.GeoPts.UniformWidth.X) / 2f > W / 2f ? (W / 2f - (WallStructureRef.GeoPts.UniformOffset.X + WallStructureRef.GeoPts.UniformWidth.X) / 2f) : ((WallStructureRef.GeoPts.UniformOffset.X + WallStructureRef.GeoPts.UniformWidth.X) / 2f - W / 2f);
            WallStructureRef.ResultData.LenYC[18] = (WallStructureRef.GeoPts.UniformOffset.Y + WallStructureRef.GeoPts.UniformWidth.Y) / 2f;
            // Slot 19 again copies slot 9's x and slot 10's y, taken from this method's own
            // results.
            WallStructureRef.ResultData.LenXC[19] = WallStructureRef.ResultData.LenXC[9];
            WallStructureRef.ResultData.LenYC[19] = WallStructureRef.ResultData.LenYC[10];
            // Slot 25 repeats slot 10's comparison and height.
            WallStructureRef.ResultData.LenXC[25] = (float)WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - (float)WallStructureRef.GeoPts.ReinEndBottom.X) / 2.0 > W / 2f ? (W / 2f - ((float)WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - (float)WallStructureRef.GeoPts.ReinEndBottom.X) / 2.0)) : ((float)WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - (float)WallStructureRef.GeoPts.ReinEndBottom.X) / 2.0 - W / 2f);
            WallStructureRef.ResultData.LenYC[25] = WallStructureRef.GeoPts.CalcSlopeInt.Y / 2f;
        }
    }
}

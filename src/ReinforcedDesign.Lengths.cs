/*
 * Computes the positions, as midpoints, third-points and centroids, of the regions and points
 * acting on a reinforced wall, reading points from WallStructureRef.GeoPts and dimensions from
 * WallStructureRef.Geometry and writing the results into numbered slots of
 * WallStructureRef.ResultData. CalcLengths stores these positions in the geometry's own
 * coordinates in LenX and LenY. CalcLengthsCenter first runs the GravityDesign version and then
 * stores the same positions in LenXC and LenYC, with X measured from half the front width. Slots
 * 4, 5 and 6 are written only when their geometric case applies, and keep whatever they held
 * otherwise. Several slots copy values from slots set earlier in the same method, so the statement
 * order inside each method matters.
 */
using System;
using System.Drawing;
namespace CydaZo
{
    public partial class ReinforcedDesign : GravityDesign
    {
        /// <summary>
        /// Fills LenX and LenY slot by slot from the current GeoPts and Geometry values. From
        /// ResultData it reads only slots 8, 9 and 10, which were written earlier in the same call.
        /// The expressions 1.0f / 3 and 2.0f / 3 are evaluated in single precision before they
        /// widen to double, so those thirds differ from exact thirds at about the seventh
        /// significant digit.
        /// </summary>
        public override void CalcLengths()
        {
            double walltotalwidth, i;


            walltotalwidth = WallStructureRef.GeoPts.GradeTop.X - this.WallStructureRef.GeoPts.BottomBack.X;
            i = this.WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBack.Y;//vertical depth of back of wedge

            // Slot 2 sits two thirds of the way across from BottomBack.X to GradeTop.X and one
            // third up the depth i. For example, BottomBack (0,0) and GradeTop (6,9) give X 4 and
            // Y 3. Convert.ToSingle rounds the Y value to single precision before it is stored.
            WallStructureRef.ResultData.LenX[2] = (WallStructureRef.GeoPts.GradeTop.X - WallStructureRef.GeoPts.BottomBack.X) * 2 / 3 + WallStructureRef.GeoPts.BottomBack.X;
            WallStructureRef.ResultData.LenY[2] = Convert.ToSingle(1.0f / 3 * i);

            // Slot 3 takes the midpoint in X between GradeTop and CalcReinEndBottom, at half the
            // depth i. For example, GradeTop.X 6 and CalcReinEndBottom.X 10 give X 8.
            WallStructureRef.ResultData.LenX[3] = (WallStructureRef.GeoPts.CalcReinEndBottom.X - WallStructureRef.GeoPts.GradeTop.X) / 2 + WallStructureRef.GeoPts.GradeTop.X;
            WallStructureRef.ResultData.LenY[3] = Convert.ToSingle(i / 2.0);

            // Slot 4 is set only when the top reinforcement end lies further out in X than the
            // bottom end. Otherwise it keeps the value it already held.
            if (WallStructureRef.GeoPts.CalcReinEndTop.X > WallStructureRef.GeoPts.CalcReinEndBottom.X)
            {
                // One third across and two thirds up from CalcReinEndBottom is the centroid of the
                // triangle whose corners are the two reinforcement ends and the point (bottom X,
                // top Y). For example, bottom (5,0) and top (8,9) give (6,6).
                WallStructureRef.ResultData.LenX[4] = 1.0f / 3 * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.CalcReinEndBottom.X) + WallStructureRef.GeoPts.CalcReinEndBottom.X;
                WallStructureRef.ResultData.LenY[4] = 2.0f / 3 * (WallStructureRef.GeoPts.CalcReinEndTop.Y - WallStructureRef.GeoPts.CalcReinEndBottom.Y) + WallStructureRef.GeoPts.CalcReinEndBottom.Y;
            }

            // Slot 5 is written only when SlopeOff and GradeTop differ in height. On level ground
            // it keeps its previous value.
            if (WallStructureRef.GeoPts.SlopeOff.Y != WallStructureRef.GeoPts.GradeTop.Y) //Different if there is a slope
            {
                PointF Pt1, Pt2, Pt3;        //Coordinates of polygon
                Pt1 = WallStructureRef.GeoPts.SlopeToe;
                Pt2 = WallStructureRef.GeoPts.CalcSlopeInt;
                Pt3 = WallStructureRef.GeoPts.ReinEndTop;

                // The three angles passed are SlopeAngle, Alpha, and π minus both, so they sum to
                // π as a triangle's interior angles must. The centroid is computed even in the
                // case where only its Y is used below.
                PointF temp = Util.FindCentroid(Pt1, Pt2, Pt3, WallStructureRef.Geometry.SlopeAngle, Math.PI - WallStructureRef.Geometry.SlopeAngle - WallStructureRef.Geometry.Alpha, WallStructureRef.Geometry.Alpha);

                // When SlopeOff lies before ReinEndTop in X, the X position skips the centroid and
                // takes the point two thirds of the way from SlopeToe.X to SlopeOff.X; for
                // example, 2 and 8 give 6. Otherwise the centroid's X is used. Y comes from the
                // centroid in both cases.
                if (WallStructureRef.GeoPts.SlopeOff.X < WallStructureRef.GeoPts.ReinEndTop.X) //slope is longer than reinforced width
                {

                    WallStructureRef.ResultData.LenX[5] = 2.0f / 3 * (WallStructureRef.GeoPts.SlopeOff.X - WallStructureRef.GeoPts.SlopeToe.X) + WallStructureRef.GeoPts.SlopeToe.X;
                }
                else
                {
                    WallStructureRef.ResultData.LenX[5] = temp.X;
                }
                WallStructureRef.ResultData.LenY[5] = temp.Y;
            }

            // Slot 6 needs a nonzero SlopeAngle and SlopeOff lying before CalcSlopeInt in X.
            // Otherwise it keeps its previous value.
            if (WallStructureRef.Geometry.SlopeAngle != 0 && WallStructureRef.GeoPts.SlopeOff.X < WallStructureRef.GeoPts.CalcSlopeInt.X) //slope with top dlwidth and toe soil
            {
                // X goes halfway from SlopeOff.X to the midpoint of CalcReinEndTop.X and
                // CalcSlopeInt.X. For example, SlopeOff 2 with ends at 8 and 10 gives a midpoint
                // of 9 and an X of 5.5. Y is the midpoint of the heights of CalcReinEndTop and
                // CalcSlopeInt.
                WallStructureRef.ResultData.LenX[6] = 0.5f * ((WallStructureRef.GeoPts.CalcReinEndTop.X + WallStructureRef.GeoPts.CalcSlopeInt.X) / 2 - WallStructureRef.GeoPts.SlopeOff.X) + WallStructureRef.GeoPts.SlopeOff.X;
                WallStructureRef.ResultData.LenY[6] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }

            //LL Distance
            if (WallStructureRef.GeoPts.LLWidth.X >= WallStructureRef.GeoPts.CalcReinEndTop.X) //LL second part of polygon
            {
                // When the LL strip reaches or passes CalcReinEndTop, its X is the midpoint of
                // LLOffset.X and CalcReinEndTop.X, so any part beyond that end does not move it.
                // For example, offset 2, end 8 and width 12 give 5.
                WallStructureRef.ResultData.LenX[7] = 0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.LLOffset.X) + WallStructureRef.GeoPts.LLOffset.X;
                WallStructureRef.ResultData.LenY[7] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }
            else
            {
                // When the strip ends short of CalcReinEndTop, X is the midpoint of LLOffset.X and
                // LLWidth.X; for example, 2 and 6 give 4. Y is the same in both branches: midway
                // between CalcReinEndTop.Y and CalcSlopeInt.Y.
                WallStructureRef.ResultData.LenX[7] = (WallStructureRef.GeoPts.LLWidth.X + WallStructureRef.GeoPts.LLOffset.X) / 2;
                WallStructureRef.ResultData.LenY[7] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }

            //LL2 Distance
            if (WallStructureRef.GeoPts.LL2Width.X >= WallStructureRef.GeoPts.CalcReinEndTop.X) //LL second part of polygon
            {
                // Slot 26 repeats the slot 7 rule for the LL2 points, with X capped at
                // CalcReinEndTop.X whenever LL2Width reaches it.
                WallStructureRef.ResultData.LenX[26] = 0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.LL2Offset.X) + WallStructureRef.GeoPts.LL2Offset.X;
                WallStructureRef.ResultData.LenY[26] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }
            else
            {
                WallStructureRef.ResultData.LenX[26] = (WallStructureRef.GeoPts.LL2Width.X + WallStructureRef.GeoPts.LL2Offset.X) / 2;
                WallStructureRef.ResultData.LenY[26] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }

            //DL,Slope&Wall Dist
            if (WallStructureRef.GeoPts.DLWidth.X >= WallStructureRef.GeoPts.CalcReinEndTop.X) //DL second part of polygon
            {
                // Slot 8 follows the same capping rule with the DL points. Slot 20 reuses its Y,
                // so this block must run first.
                WallStructureRef.ResultData.LenX[8] = 0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.DLOffset.X) + WallStructureRef.GeoPts.DLOffset.X;
                WallStructureRef.ResultData.LenY[8] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }
            else
            {
                WallStructureRef.ResultData.LenX[8] = (WallStructureRef.GeoPts.DLWidth.X + WallStructureRef.GeoPts.DLOffset.X) / 2;
                WallStructureRef.ResultData.LenY[8] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }

            //Uniform Dist
            WallStructureRef.ResultData.LenX[20] = 1.0f / 2 * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.UniformOffset.X) + WallStructureRef.GeoPts.GradeTop.X;
            // Slot 20's X, set just above, adds half the span from UniformOffset.X to
            // CalcReinEndTop.X onto GradeTop.X; for example, GradeTop 1, offset 2 and end 8 give
            // 4. Its Y is copied from slot 8.
            WallStructureRef.ResultData.LenY[20] = WallStructureRef.ResultData.LenY[8];

            //Wall Distance
            WallStructureRef.ResultData.LenX[9] = WallStructureRef.GeoPts.CalcReinEndBottom.X + WallStructureRef.GeoPts.CalcSlopeInt.Y / 3 * Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt);
            // Slot 9 lies one third of the way up CalcSlopeInt.Y, along a line leaning from
            // CalcReinEndBottom by Batter plus Tilt, an angle Math.Tan takes in radians. For
            // example, height 9 and a tangent of 0.1 give X = CalcReinEndBottom.X + 0.3 and Y = 3.
            WallStructureRef.ResultData.LenY[9] = WallStructureRef.GeoPts.CalcSlopeInt.Y / 3;


            //Facing Distance
            WallStructureRef.ResultData.LenX[10] = WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - WallStructureRef.GeoPts.ReinEndBottom.X) / 2;

            // Slot 10's X, set above, is the midpoint of ReinEndBottom.X and CalcSlopeInt.X, and
            // its Y is half of CalcSlopeInt.Y. Slot 25 repeats both formulas.
            WallStructureRef.ResultData.LenY[10] = WallStructureRef.GeoPts.CalcSlopeInt.Y / 2;

            // Slot 11 shares slot 10's X but halves the height left after subtracting
            // DeadLoadEmbedment. For example, CalcSlopeInt.Y 10 and an embedment of 2 give 4.
            WallStructureRef.ResultData.LenX[11] = WallStructureRef.ResultData.LenX[10];
            WallStructureRef.ResultData.LenY[11] = 0.5 * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.Geometry.DeadLoadEmbedment);

            // GetMechanicalHt is called afresh for each of slots 12 to 15. Slots 12 and 13 both
            // put X at a quarter of that height (8 gives 2). They differ only in Y: half of
            // DesignHt for slot 12 and half the mechanical height for slot 13.
            WallStructureRef.ResultData.LenX[12] = WallStructureRef.GetMechanicalHt() / 2.0 / 2;
            WallStructureRef.ResultData.LenY[12] = 0.5 * WallStructureRef.Geometry.DesignHt;
            WallStructureRef.ResultData.LenX[13] = WallStructureRef.GetMechanicalHt() / 2.0 / 2;
            WallStructureRef.ResultData.LenY[13] = 0.5 * WallStructureRef.GetMechanicalHt();

            // Slot 14's X is 0.6 times half the mechanical height, that is, 0.3 of it, and 0.60f
            // widens to about 0.6000000238. For example, a height of 6 gives 1.8. Y rises from
            // DesignHt by one sixth of the mechanical height times tan(SlopeAngle), so with a zero
            // slope it equals DesignHt.
            WallStructureRef.ResultData.LenX[14] = 0.60f * (0.5 * WallStructureRef.GetMechanicalHt());
            WallStructureRef.ResultData.LenY[14] = 1.0f / 3 * (0.5 * WallStructureRef.GetMechanicalHt()) * Math.Tan(WallStructureRef.Geometry.SlopeAngle) + WallStructureRef.Geometry.DesignHt;

            // Slot 15 takes half the mechanical height in X and the full height in Y.
            WallStructureRef.ResultData.LenX[15] = 0.5 * WallStructureRef.GetMechanicalHt();
            WallStructureRef.ResultData.LenY[15] = WallStructureRef.GetMechanicalHt();
            // Slot 18 is the midpoint of the UniformOffset and UniformWidth points in both
            // coordinates.
            WallStructureRef.ResultData.LenX[18] = (WallStructureRef.GeoPts.UniformOffset.X + WallStructureRef.GeoPts.UniformWidth.X) / 2;
            WallStructureRef.ResultData.LenY[18] = (WallStructureRef.GeoPts.UniformOffset.Y + WallStructureRef.GeoPts.UniformWidth.Y) / 2;

            // Slot 19 copies slot 9's X and slot 10's Y, so it must stay after both.
            WallStructureRef.ResultData.LenX[19] = WallStructureRef.ResultData.LenX[9];
            WallStructureRef.ResultData.LenY[19] = WallStructureRef.ResultData.LenY[10];
            WallStructureRef.ResultData.LenX[25] = WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - WallStructureRef.GeoPts.ReinEndBottom.X) / 2;
            WallStructureRef.ResultData.LenY[25] = WallStructureRef.GeoPts.CalcSlopeInt.Y / 2;

        }
        /// <summary>
        /// Builds LenXC and LenYC from the same positions as CalcLengths, recomputing each formula
        /// inline rather than calling it, but with X measured from the reference wallfrontwidth /
        /// 2. The base version runs first, so any slot written afterward here replaces what the
        /// base call stored at that index. CenterOfMassSoilWedge and CenterOfMassBlocks are read as
        /// they already stand on WallStructureRef, so they must be current before this runs.
        /// </summary>
        public override void CalcLengthsCenter()
        {
            double wallfrontwidth, walltotalwidth, i;

            // The front width is CalcReinEndBottom.X minus BottomFront.X. It is captured before
            // the base call, and its half serves as the reference X for every slot below.
            wallfrontwidth = this.WallStructureRef.GeoPts.CalcReinEndBottom.X - WallStructureRef.GeoPts.BottomFront.X;
            // Runs the GravityDesign implementation on the same WallStructureRef before the slots
            // below are written.
            base.CalcLengthsCenter();

            walltotalwidth = WallStructureRef.GeoPts.GradeTop.X - this.WallStructureRef.GeoPts.BottomBack.X;
            i = this.WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBack.Y;//vertical depth of back of wedge

            // Slots 0 to 2 store the absolute horizontal gap to the reference, so they are never
            // negative. For example, a soil wedge centre at X 5 with a front width of 4 gives 3.
            // Their Y values are half the depth i for slots 0 and 1 and one third of it for slot
            // 2.
            WallStructureRef.ResultData.LenXC[0] = Math.Abs(WallStructureRef.CenterOfMassSoilWedge.X - wallfrontwidth / 2);
            WallStructureRef.ResultData.LenYC[0] = Convert.ToSingle(.5 * i);

            WallStructureRef.ResultData.LenXC[1] = Math.Abs(WallStructureRef.CenterOfMassBlocks.X - wallfrontwidth / 2);
            WallStructureRef.ResultData.LenYC[1] = Convert.ToSingle(.5 * i);

            WallStructureRef.ResultData.LenXC[2] = Math.Abs((WallStructureRef.GeoPts.GradeTop.X - WallStructureRef.GeoPts.BottomBack.X) * 2.0 / 3 + WallStructureRef.GeoPts.BottomBack.X - wallfrontwidth / 2);
            WallStructureRef.ResultData.LenYC[2] = Convert.ToSingle(1 / 3.0 * i);

            // From slot 3 on, each X uses a two-branch conditional: if the point lies beyond the
            // reference it stores reference minus point, otherwise point minus reference. Both
            // branches yield minus the distance, so these values are zero or negative. For
            // example, with a reference of 2, a point at 8 gives -6 and a point at 1 gives -1.
            WallStructureRef.ResultData.LenXC[3] = (WallStructureRef.GeoPts.CalcReinEndBottom.X - WallStructureRef.GeoPts.GradeTop.X) / 2 + WallStructureRef.GeoPts.GradeTop.X > wallfrontwidth / 2
                                                    ? wallfrontwidth / 2 - ((WallStructureRef.GeoPts.CalcReinEndBottom.X - WallStructureRef.GeoPts.GradeTop.X) / 2 + WallStructureRef.GeoPts.GradeTop.X)
                                                    : (WallStructureRef.GeoPts.CalcReinEndBottom.X - WallStructureRef.GeoPts.GradeTop.X) / 2.0 + WallStructureRef.GeoPts.GradeTop.X - wallfrontwidth / 2;
            WallStructureRef.ResultData.LenYC[3] = Convert.ToSingle(i / 2.0);

            // As in CalcLengths, slot 4 is written only when CalcReinEndTop.X exceeds
            // CalcReinEndBottom.X, and otherwise keeps its previous value. Its Y is not shifted.
            if (WallStructureRef.GeoPts.CalcReinEndTop.X > WallStructureRef.GeoPts.CalcReinEndBottom.X)
            {
                WallStructureRef.ResultData.LenXC[4] = 1.0f / 3 * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.CalcReinEndBottom.X) + WallStructureRef.GeoPts.CalcReinEndBottom.X > wallfrontwidth / 2
                                                        ? wallfrontwidth / 2 - (1.0f / 3 * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.CalcReinEndBottom.X) + WallStructureRef.GeoPts.CalcReinEndBottom.X)
                                                        : 1.0f / 3 * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.CalcReinEndBottom.X) + WallStructureRef.GeoPts.CalcReinEndBottom.X - wallfrontwidth / 2;
                WallStructureRef.ResultData.LenYC[4] = 2.0f / 3 * (WallStructureRef.GeoPts.CalcReinEndTop.Y - WallStructureRef.GeoPts.CalcReinEndBottom.Y) + WallStructureRef.GeoPts.CalcReinEndBottom.Y;
            }

            // Slot 5 again depends on a sloping SlopeOff. The Util.FindCentroid result supplies Y
            // unchanged, and also supplies X whenever SlopeOff.X is not before ReinEndTop.X; that
            // X is then measured against the reference.
            if (WallStructureRef.GeoPts.SlopeOff.Y != WallStructureRef.GeoPts.GradeTop.Y) //Different if there is a slope
            {
                PointF Pt1, Pt2, Pt3;        //Coordinates of polygon
                Pt1 = WallStructureRef.GeoPts.SlopeToe;
                Pt2 = WallStructureRef.GeoPts.CalcSlopeInt;
                Pt3 = WallStructureRef.GeoPts.ReinEndTop;

                PointF temp = Util.FindCentroid(Pt1, Pt2, Pt3, WallStructureRef.Geometry.SlopeAngle, Math.PI - WallStructureRef.Geometry.SlopeAngle - WallStructureRef.Geometry.Alpha, WallStructureRef.Geometry.Alpha);

                if (WallStructureRef.GeoPts.SlopeOff.X < WallStructureRef.GeoPts.ReinEndTop.X) //slope is longer than reinforced width
                {

                    WallStructureRef.ResultData.LenXC[5] = 2.0f / 3 * (WallStructureRef.GeoPts.SlopeOff.X - WallStructureRef.GeoPts.SlopeToe.X) + WallStructureRef.GeoPts.SlopeToe.X > wallfrontwidth / 2
                                                            ? wallfrontwidth / 2 - (2.0f / 3 * (WallStructureRef.GeoPts.SlopeOff.X - WallStructureRef.GeoPts.SlopeToe.X) + WallStructureRef.GeoPts.SlopeToe.X)
                                                            : 2.0f / 3 * (WallStructureRef.GeoPts.SlopeOff.X - WallStructureRef.GeoPts.SlopeToe.X) + WallStructureRef.GeoPts.SlopeToe.X - wallfrontwidth / 2;
                }
                else
                {
                    WallStructureRef.ResultData.LenXC[5] = temp.X > wallfrontwidth / 2 ? wallfrontwidth / 2 - temp.X : temp.X - wallfrontwidth / 2;
                }
                WallStructureRef.ResultData.LenYC[5] = temp.Y;

            }

            // Slot 6 uses the same conditions and position as in CalcLengths, with only X measured
            // against the reference.
            if (WallStructureRef.Geometry.SlopeAngle != 0 && WallStructureRef.GeoPts.SlopeOff.X < WallStructureRef.GeoPts.CalcSlopeInt.X) //slope with top dlwidth and toe soil
            {
                WallStructureRef.ResultData.LenXC[6] = 0.5f * ((WallStructureRef.GeoPts.CalcReinEndTop.X + WallStructureRef.GeoPts.CalcSlopeInt.X) / 2 - WallStructureRef.GeoPts.SlopeOff.X) + WallStructureRef.GeoPts.SlopeOff.X > wallfrontwidth / 2
                                                        ? wallfrontwidth / 2 - (0.5f * ((WallStructureRef.GeoPts.CalcReinEndTop.X + WallStructureRef.GeoPts.CalcSlopeInt.X) / 2 - WallStructureRef.GeoPts.SlopeOff.X) + WallStructureRef.GeoPts.SlopeOff.X)
                                                        : 0.5f * ((WallStructureRef.GeoPts.CalcReinEndTop.X + WallStructureRef.GeoPts.CalcSlopeInt.X) / 2 - WallStructureRef.GeoPts.SlopeOff.X) + WallStructureRef.GeoPts.SlopeOff.X - wallfrontwidth / 2;
                WallStructureRef.ResultData.LenYC[6] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }


            //LL Distance
            if (WallStructureRef.GeoPts.LLWidth.X >= WallStructureRef.GeoPts.CalcReinEndTop.X)
            {
                // Slots 7, 26 and 8 keep the CalcLengths capping at CalcReinEndTop.X. The
                // reference shift applies to X only, while Y stays midway between CalcReinEndTop.Y
                // and CalcSlopeInt.Y.
                WallStructureRef.ResultData.LenXC[7] = 0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.LLOffset.X) + WallStructureRef.GeoPts.LLOffset.X > wallfrontwidth / 2
                                                        ? wallfrontwidth / 2 - (0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.LLOffset.X) + WallStructureRef.GeoPts.LLOffset.X)
                                                        : 0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.LLOffset.X) + WallStructureRef.GeoPts.LLOffset.X - wallfrontwidth / 2;
                WallStructureRef.ResultData.LenYC[7] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }
            else
            {
                WallStructureRef.ResultData.LenXC[7] = (WallStructureRef.GeoPts.LLWidth.X + WallStructureRef.GeoPts.LLOffset.X) / 2.0 > wallfrontwidth / 2
                                                        ? wallfrontwidth / 2 - (WallStructureRef.GeoPts.LLWidth.X + WallStructureRef.GeoPts.LLOffset.X) / 2.0
                                                        : (WallStructureRef.GeoPts.LLWidth.X + WallStructureRef.GeoPts.LLOffset.X) / 2.0 - wallfrontwidth / 2;
                WallStructureRef.ResultData.LenYC[7] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }

            //LL2 Distance
            if (WallStructureRef.GeoPts.LL2Width.X >= WallStructureRef.GeoPts.CalcReinEndTop.X)
            {
                WallStructureRef.ResultData.LenXC[26] = 0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.LL2Offset.X) + WallStructureRef.GeoPts.LL2Offset.X > wallfrontwidth / 2
                                                        ? wallfrontwidth / 2 - (0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.LL2Offset.X) + WallStructureRef.GeoPts.LL2Offset.X)
                                                        : 0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.LL2Offset.X) + WallStructureRef.GeoPts.LL2Offset.X - wallfrontwidth / 2;
                WallStructureRef.ResultData.LenYC[26] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }
            else
            {
                WallStructureRef.ResultData.LenXC[26] = (WallStructureRef.GeoPts.LL2Width.X + WallStructureRef.GeoPts.LL2Offset.X) / 2.0 > wallfrontwidth / 2
                                                        ? wallfrontwidth / 2 - (WallStructureRef.GeoPts.LL2Width.X + WallStructureRef.GeoPts.LL2Offset.X) / 2.0
                                                        : (WallStructureRef.GeoPts.LL2Width.X + WallStructureRef.GeoPts.LL2Offset.X) / 2.0 - wallfrontwidth / 2;
                WallStructureRef.ResultData.LenYC[26] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }

            //DL,Slope&Wall Dist
            if (WallStructureRef.GeoPts.DLWidth.X >= WallStructureRef.GeoPts.CalcReinEndTop.X)
            {
                WallStructureRef.ResultData.LenXC[8] = 0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.DLOffset.X) + WallStructureRef.GeoPts.DLOffset.X > wallfrontwidth / 2
                                                        ? wallfrontwidth / 2 - (0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.DLOffset.X) + WallStructureRef.GeoPts.DLOffset.X)
                                                        : 0.5f * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.DLOffset.X) + WallStructureRef.GeoPts.DLOffset.X - wallfrontwidth / 2;
                WallStructureRef.ResultData.LenYC[8] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }
            else
            {
                WallStructureRef.ResultData.LenXC[8] = (WallStructureRef.GeoPts.DLWidth.X + WallStructureRef.GeoPts.DLOffset.X) / 2.0 > wallfrontwidth / 2
                                                        ? wallfrontwidth / 2 - (WallStructureRef.GeoPts.DLWidth.X + WallStructureRef.GeoPts.DLOffset.X) / 2.0
                                                        : (WallStructureRef.GeoPts.DLWidth.X + WallStructureRef.GeoPts.DLOffset.X) / 2.0 - wallfrontwidth / 2;
                WallStructureRef.ResultData.LenYC[8] = 0.5f * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.CalcReinEndTop.Y) + WallStructureRef.GeoPts.CalcReinEndTop.Y;
            }

            //Uniform Dist
            WallStructureRef.ResultData.LenXC[20] = 1.0f / 2 * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.UniformOffset.X) + WallStructureRef.GeoPts.GradeTop.X > wallfrontwidth / 2
                                                     ? wallfrontwidth / 2 - (1.0f / 2 * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.UniformOffset.X) + WallStructureRef.GeoPts.GradeTop.X)
                                                     : 1.0f / 2 * (WallStructureRef.GeoPts.CalcReinEndTop.X - WallStructureRef.GeoPts.UniformOffset.X) + WallStructureRef.GeoPts.GradeTop.X - wallfrontwidth / 2;
            // Slot 20's Y copies LenYC[8], so the DL block above must run first. Its X, as in
            // CalcLengths, starts from GradeTop.X before the reference is applied.
            WallStructureRef.ResultData.LenYC[20] = WallStructureRef.ResultData.LenYC[8];

            //Wall Distance
            WallStructureRef.ResultData.LenXC[9] = WallStructureRef.GeoPts.CalcReinEndBottom.X + WallStructureRef.GeoPts.CalcSlopeInt.Y / 3 * Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt) > wallfrontwidth / 2
                                                     ? wallfrontwidth / 2 - (WallStructureRef.GeoPts.CalcReinEndBottom.X + WallStructureRef.GeoPts.CalcSlopeInt.Y / 3 * Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt))
                                                     : WallStructureRef.GeoPts.CalcReinEndBottom.X + WallStructureRef.GeoPts.CalcSlopeInt.Y / 3 * Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt) - wallfrontwidth / 2;
            // Slot 9 sits one third of the way up along the Batter plus Tilt lean, as in
            // CalcLengths. Only X is shifted.
            WallStructureRef.ResultData.LenYC[9] = WallStructureRef.GeoPts.CalcSlopeInt.Y / 3;


            //Facing Distance
            WallStructureRef.ResultData.LenXC[10] = WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - WallStructureRef.GeoPts.ReinEndBottom.X) / 2.0 > wallfrontwidth / 2
                                                    ? wallfrontwidth / 2 - (WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - WallStructureRef.GeoPts.ReinEndBottom.X) / 2.0)
                                                    : WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - WallStructureRef.GeoPts.ReinEndBottom.X) / 2.0 - wallfrontwidth / 2;
            // Slots 10, 11 and 25 share the same X expression, evaluated separately each time.
            // Slot 11 differs only in Y, where DeadLoadEmbedment is subtracted before halving.
            WallStructureRef.ResultData.LenYC[10] = WallStructureRef.GeoPts.CalcSlopeInt.Y / 2;

            WallStructureRef.ResultData.LenXC[11] = WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - WallStructureRef.GeoPts.ReinEndBottom.X) / 2.0 > wallfrontwidth / 2
                                                    ? wallfrontwidth / 2 - (WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - WallStructureRef.GeoPts.ReinEndBottom.X) / 2.0)
                                                    : WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - WallStructureRef.GeoPts.ReinEndBottom.X) / 2.0 - wallfrontwidth / 2;
            WallStructureRef.ResultData.LenYC[11] = 0.5 * (WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.Geometry.DeadLoadEmbedment);

            // Slots 12 to 15 shift the mechanical height fractions by the reference. For example,
            // a mechanical height of 8 and a front width of 6 give a quarter height of 2 against a
            // reference of 3, so slot 12's X is -1.
            WallStructureRef.ResultData.LenXC[12] = WallStructureRef.GetMechanicalHt() / 2.0 / 2 > wallfrontwidth / 2
                                                    ? wallfrontwidth / 2 - WallStructureRef.GetMechanicalHt() / 2.0 / 2
                                                    : WallStructureRef.GetMechanicalHt() / 2.0 / 2 - wallfrontwidth / 2;
            WallStructureRef.ResultData.LenYC[12] = 0.5 * WallStructureRef.Geometry.DesignHt;
            WallStructureRef.ResultData.LenXC[13] = WallStructureRef.GetMechanicalHt() / 2.0 / 2 > wallfrontwidth / 2
                                                    ? wallfrontwidth / 2 - WallStructureRef.GetMechanicalHt() / 2.0 / 2
                                                    : WallStructureRef.GetMechanicalHt() / 2.0 / 2 - wallfrontwidth / 2;
            WallStructureRef.ResultData.LenYC[13] = 0.5 * WallStructureRef.GetMechanicalHt();

            WallStructureRef.ResultData.LenXC[14] = 0.60f * (0.5 * WallStructureRef.GetMechanicalHt()) > wallfrontwidth / 2
                                                    ? wallfrontwidth / 2 - 0.60f * (0.5 * WallStructureRef.GetMechanicalHt())
                                                    : 0.60f * (0.5 * WallStructureRef.GetMechanicalHt()) - wallfrontwidth / 2;
            // As in CalcLengths, Y equals DesignHt when SlopeAngle is zero.
            WallStructureRef.ResultData.LenYC[14] = 1.0f / 3 * (0.5 * WallStructureRef.GetMechanicalHt()) * Math.Tan(WallStructureRef.Geometry.SlopeAngle) + WallStructureRef.Geometry.DesignHt;

            WallStructureRef.ResultData.LenXC[15] = 0.5 * WallStructureRef.GetMechanicalHt() > wallfrontwidth / 2
                                                    ? wallfrontwidth / 2 - 0.5 * WallStructureRef.GetMechanicalHt()
                                                    : 0.5 * WallStructureRef.GetMechanicalHt() - wallfrontwidth / 2;
            WallStructureRef.ResultData.LenYC[15] = WallStructureRef.GetMechanicalHt();
            WallStructureRef.ResultData.LenXC[18] = (WallStructureRef.GeoPts.UniformOffset.X + WallStructureRef.GeoPts.UniformWidth.X) / 2 > wallfrontwidth / 2
                                                    ? wallfrontwidth / 2 - (WallStructureRef.GeoPts.UniformOffset.X + WallStructureRef.GeoPts.UniformWidth.X) / 2
                                                    : (WallStructureRef.GeoPts.UniformOffset.X + WallStructureRef.GeoPts.UniformWidth.X) / 2 - wallfrontwidth / 2;
            // Y is the plain midpoint of the heights of the two uniform points, without any
            // reference shift.
            WallStructureRef.ResultData.LenYC[18] = (WallStructureRef.GeoPts.UniformOffset.Y + WallStructureRef.GeoPts.UniformWidth.Y) / 2;

            // Slot 19 copies the shifted slot 9 X and the slot 10 Y, so it must follow both.
            WallStructureRef.ResultData.LenXC[19] = WallStructureRef.ResultData.LenXC[9];
            WallStructureRef.ResultData.LenYC[19] = WallStructureRef.ResultData.LenYC[10];
            WallStructureRef.ResultData.LenXC[25] = WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - WallStructureRef.GeoPts.ReinEndBottom.X) / 2.0 > wallfrontwidth / 2
                                                    ? wallfrontwidth / 2 - (WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - WallStructureRef.GeoPts.ReinEndBottom.X) / 2.0)
                                                    : WallStructureRef.GeoPts.ReinEndBottom.X + (WallStructureRef.GeoPts.CalcSlopeInt.X - WallStructureRef.GeoPts.ReinEndBottom.X) / 2.0 - wallfrontwidth / 2;
            WallStructureRef.ResultData.LenYC[25] = WallStructureRef.GeoPts.CalcSlopeInt.Y / 2;
        }
    }
}

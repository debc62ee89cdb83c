/*
 * Extends the gravity-wall calculations for a reinforced wall by overriding three steps that fill
 * the shared arrays in WallStructureRef.ResultData. CalcWeights first lets GravityDesign fill the
 * weight slots. It then computes soil wedges, the reinforced soil block, slope soil and surcharge
 * strips lying over the reinforcement, all from GeoPts coordinates. Unit weights depend on the
 * water level and formulas on the design method, and at the end every negative slot is clamped to
 * zero. CalcVerticals and CalcHorizontals split the external earth-pressure forces held in
 * ExternalEP into components by the resultant angle, storing them under matching slot numbers in
 * Vert and Horiz. All three read GeoPts, Geometry and soil data, so those must hold current values
 * before the calls.
 */
using System;

namespace CydaZo
{
    public partial class ReinforcedDesign : GravityDesign
    {
        /// <summary>
        /// Each Weight slot is either a section area times a unit weight or a strip width times a
        /// surcharge. Slots 2, 3, 7, 8 and 11 are written on every call. Slots 4, 5, 6, 9 and 26
        /// are written only on some paths. A slot skipped by a branch keeps the value it already
        /// held, from the base call or an earlier run, so calling base first and overriding after
        /// matters.
        /// </summary>
        public override void CalcWeights()
        {
            // Must run first: the closing loop of this method clamps negatives across the whole
            // array, including the slots the base filled.
            base.CalcWeights();
            // Weight 2 - retained soil behind wall
            if (this.WallStructureRef.Geometry.Water)
            {
                // Water stands above the base at the facing. Soil above the water line weighs
                // Gamma; soil below it uses the buoyant weight GammaSat minus GammaWater.
                if (this.WallStructureRef.GeoPts.W_ElevBack.Y > this.WallStructureRef.GeoPts.BottomBack.Y)
                {
                    double Hr;
                    // Hr is the height of the dry wedge above the water line. With no tilt the
                    // first block's height is deducted, as in the dry case further down; with tilt
                    // it is not.
                    if (this.WallStructureRef.Geometry.Tilt == 0)
                        Hr = this.WallStructureRef.GeoPts.GradeTop.Y - this.WallStructureRef.GeoPts.W_ElevBack.Y - this.WallStructureRef.WallBlocks[0].Height_M;
                    else
                        Hr = this.WallStructureRef.GeoPts.GradeTop.Y - this.WallStructureRef.GeoPts.W_ElevBack.Y;
                    // A water line above grade would make Hr negative. Squaring would turn that
                    // into a positive weight, so Hr is clamped to zero first.
                    if (Hr < 0) Hr = 0;
                    // Dry triangle: 0.5 * Hr^2 * tan(Batter + Tilt) * Gamma. Example: Hr = 4, tan
                    // = 0.1, Gamma = 120 gives 0.5 * 16 * 0.1 * 120 = 96.
                    this.WallStructureRef.ResultData.Weight[2] = 0.5 * Util.Square(Hr) * Math.Tan(this.WallStructureRef.Geometry.Batter + this.WallStructureRef.Geometry.Tilt)
                        * this.WallStructureRef.InternalSoil.Gamma;
                    // D and B are the wedge widths at the water line and at the base. Unlike Hr,
                    // both always deduct the first block's height, whatever the tilt.
                    double D = (this.WallStructureRef.GeoPts.GradeTop.Y - this.WallStructureRef.GeoPts.W_ElevBack.Y - this.WallStructureRef.WallBlocks[0].Height_M) * Math.Tan(this.WallStructureRef.Geometry.Batter + this.WallStructureRef.Geometry.Tilt);
                    double B = (this.WallStructureRef.GeoPts.GradeTop.Y - this.WallStructureRef.GeoPts.BottomBack.Y - this.WallStructureRef.WallBlocks[0].Height_M) * Math.Tan(this.WallStructureRef.Geometry.Batter + this.WallStructureRef.Geometry.Tilt);
                    // The submerged part is a trapezoid: the mean of D and B times the water depth
                    // above the base, at buoyant unit weight. Example: D = 0.4, B = 0.6, depth 2,
                    // GammaSat 125, GammaWater 62.4 gives 0.5 * 2 * 62.6 = 62.6, added to the dry
                    // triangle.
                    this.WallStructureRef.ResultData.Weight[2] += ((D + B) / 2) * (this.WallStructureRef.GeoPts.W_ElevBack.Y - this.WallStructureRef.GeoPts.BottomBack.Y) * 
                        (this.WallStructureRef.InternalSoil.GammaSat - GlobalVar.GammaWater);
                }
                else
                {
                    // Water at or below the base leaves the whole wedge dry. Here the block height
                    // is deducted regardless of tilt.
                    this.WallStructureRef.ResultData.Weight[2] = 0.5 * Util.Square(this.WallStructureRef.GeoPts.GradeTop.Y - this.WallStructureRef.GeoPts.BottomBack.Y - this.WallStructureRef.WallBlocks[0].Height_M) * 
                        Math.Tan(this.WallStructureRef.Geometry.Batter + this.WallStructureRef.Geometry.Tilt)
                        * this.WallStructureRef.InternalSoil.Gamma;
                }
            }
            else
            {
                // Dry wall: the first block's height comes off the wedge height only when Tilt is
                // exactly zero. With any tilt the full grade-to-base height is used.
                if (this.WallStructureRef.Geometry.Tilt == 0)
                    this.WallStructureRef.ResultData.Weight[2] = 0.5 * Util.Square(this.WallStructureRef.GeoPts.GradeTop.Y - this.WallStructureRef.GeoPts.BottomBack.Y - this.WallStructureRef.WallBlocks[0].Height_M) * Math.Tan(this.WallStructureRef.Geometry.Batter + this.WallStructureRef.Geometry.Tilt)
                        * this.WallStructureRef.InternalSoil.Gamma;
                else
                    this.WallStructureRef.ResultData.Weight[2] = 0.5 * Util.Square(this.WallStructureRef.GeoPts.GradeTop.Y - this.WallStructureRef.GeoPts.BottomBack.Y) * Math.Tan(this.WallStructureRef.Geometry.Batter + this.WallStructureRef.Geometry.Tilt)
                        * this.WallStructureRef.InternalSoil.Gamma;
            }
            // Any value under 0.1, negatives included, is snapped to zero, so a sliver wedge or a
            // wedge from inverted geometry adds nothing.
            if (this.WallStructureRef.ResultData.Weight[2] < 0.1)
                this.WallStructureRef.ResultData.Weight[2] = 0;
            // Weight 3 - reinforced soil behind wall
            if (this.WallStructureRef.GeoPts.CalcReinEndBottom.X - this.WallStructureRef.GeoPts.GradeTop.X > 0)
            {
                if (this.WallStructureRef.Geometry.Water)
                {
                    // Only the drain water level decides whether the block is split. With no
                    // water, or drain water at or below the base, the full rectangle weighs Gamma.
                    if (this.WallStructureRef.GeoPts.W_ElevDrain.Y > this.WallStructureRef.GeoPts.BottomBack.Y)
                    {
                        // Y, the height at which the block is split, is the mean of the water
                        // levels at the MSE back and at the drain.
                        double Y = (this.WallStructureRef.GeoPts.W_ElevMSEBack.Y + this.WallStructureRef.GeoPts.W_ElevDrain.Y) / 2;
                        // Above Y the rectangle weighs Gamma; the part below Y is added at buoyant
                        // weight. Example: width 6, grade 10, Y 3, base 0 gives 6 * 7 * Gamma plus
                        // 6 * 3 * (GammaSat - GammaWater).
                        this.WallStructureRef.ResultData.Weight[3] = (this.WallStructureRef.GeoPts.CalcReinEndBottom.X - this.WallStructureRef.GeoPts.GradeTop.X) * (this.WallStructureRef.GeoPts.GradeTop.Y - Y) * this.WallStructureRef.InternalSoil.Gamma;
                        this.WallStructureRef.ResultData.Weight[3] += (this.WallStructureRef.GeoPts.CalcReinEndBottom.X - this.WallStructureRef.GeoPts.GradeTop.X) * (Y - this.WallStructureRef.GeoPts.BottomBack.Y)
                            * (this.WallStructureRef.InternalSoil.GammaSat - GlobalVar.GammaWater);
                    }            
                    else
                        this.WallStructureRef.ResultData.Weight[3] = (this.WallStructureRef.GeoPts.CalcReinEndBottom.X - this.WallStructureRef.GeoPts.GradeTop.X) * (this.WallStructureRef.GeoPts.GradeTop.Y - this.WallStructureRef.GeoPts.BottomBack.Y)
                            * this.WallStructureRef.InternalSoil.Gamma;
                }
                else
                    this.WallStructureRef.ResultData.Weight[3] = (this.WallStructureRef.GeoPts.CalcReinEndBottom.X - this.WallStructureRef.GeoPts.GradeTop.X) * (this.WallStructureRef.GeoPts.GradeTop.Y - this.WallStructureRef.GeoPts.BottomBack.Y)
                        * this.WallStructureRef.InternalSoil.Gamma;
            }
            else
                this.WallStructureRef.ResultData.Weight[3] = 0;
            // W is the top width of the wedge behind the reinforcement. It is the larger of two
            // values: the batter-and-tilt offset over the reinforced height, and the horizontal
            // gap between the top and bottom reinforcement ends. Example: tan = 0.1, height 10,
            // gap 0.5 gives max(1.0, 0.5) = 1.0.
            double W = Math.Max(Math.Tan(this.WallStructureRef.Geometry.Batter + this.WallStructureRef.Geometry.Tilt) * (this.WallStructureRef.GeoPts.CalcReinEndTop.Y - this.WallStructureRef.GeoPts.BottomBack.Y),
                this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.CalcReinEndBottom.X);
            // The NCMA 3rd edition branch always sets Weight[4]. The other method sets it only
            // when Batter + Tilt exceeds 10 degrees.
            if (this.Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
            {
                if (this.WallStructureRef.Geometry.Water)
                {
                    // Water above the base at the MSE back splits the wedge at that level.
                    // Otherwise the simple W triangle at Gamma is used.
                    if (this.WallStructureRef.GeoPts.W_ElevMSEBack.Y > this.WallStructureRef.GeoPts.BottomBack.Y)
                    {
                        // Dry triangle above the water, with its height measured up to Geometry.Ht
                        // rather than GradeTop.Y.
                        this.WallStructureRef.ResultData.Weight[4] = 0.5 * Math.Tan(this.WallStructureRef.Geometry.Batter + this.WallStructureRef.Geometry.Tilt) * Util.Square(this.WallStructureRef.Geometry.Ht - this.WallStructureRef.GeoPts.W_ElevMSEBack.Y) * this.WallStructureRef.InternalSoil.Gamma;
                        // Below the water, a triangle over the submerged depth hw is added to a
                        // band. The band is hw high and tan(Batter + Tilt) times the dry depth up
                        // to GradeTop.Y wide. Both are at buoyant weight.
                        this.WallStructureRef.ResultData.Weight[4] += (0.5 * Math.Tan(this.WallStructureRef.Geometry.Batter + this.WallStructureRef.Geometry.Tilt) * Util.Square(this.WallStructureRef.GeoPts.W_ElevMSEBack.Y -
                            this.WallStructureRef.GeoPts.BottomBack.Y) + (this.WallStructureRef.GeoPts.W_ElevMSEBack.Y - this.WallStructureRef.GeoPts.BottomBack.Y) * Math.Tan(this.WallStructureRef.Geometry.Batter + this.WallStructureRef.Geometry.Tilt) *
                            (this.WallStructureRef.GeoPts.GradeTop.Y - this.WallStructureRef.GeoPts.W_ElevMSEBack.Y)) * (this.WallStructureRef.InternalSoil.GammaSat - GlobalVar.GammaWater);
                    }
                    else
                        this.WallStructureRef.ResultData.Weight[4] = 0.5 * W * (this.WallStructureRef.GeoPts.GradeTop.Y - this.WallStructureRef.GeoPts.BottomBack.Y) * this.WallStructureRef.InternalSoil.Gamma;
                }
                else
                    this.WallStructureRef.ResultData.Weight[4] = 0.5 * W * (this.WallStructureRef.GeoPts.GradeTop.Y - this.WallStructureRef.GeoPts.BottomBack.Y) * this.WallStructureRef.InternalSoil.Gamma;
            }
            else
            {
                // At 10 degrees or less nothing is assigned to Weight[4] here, so it keeps its
                // earlier value.
                if (this.WallStructureRef.Geometry.Batter + this.WallStructureRef.Geometry.Tilt > Util.Radians(10))
                {
                    if (this.WallStructureRef.Geometry.Water)
                    {
                        // Under water, the full W triangle at Gamma is counted first. The
                        // submerged triangle and band are then added at buoyant weight, with the
                        // band's dry depth taken up to Geometry.Ht. The water level is not tested
                        // against the base on this path.
                        this.WallStructureRef.ResultData.Weight[4] = 0.5 * W * (this.WallStructureRef.GeoPts.GradeTop.Y - this.WallStructureRef.GeoPts.BottomBack.Y) * this.WallStructureRef.InternalSoil.Gamma;
                        this.WallStructureRef.ResultData.Weight[4] += (0.5 * Math.Tan(this.WallStructureRef.Geometry.Batter + this.WallStructureRef.Geometry.Tilt) *
     Util.Square(this.WallStructureRef.GeoPts.W_ElevMSEBack.Y - this.WallStructureRef.GeoPts.BottomBack.Y) +
     (this.WallStructureRef.GeoPts.W_ElevMSEBack.Y - this.WallStructureRef.GeoPts.BottomBack.Y) * Math.Tan(this.WallStructureRef.Geometry.Batter + this.WallStructureRef.Geometry.Tilt) *
     (this.WallStructureRef.Geometry.Ht - this.WallStructureRef.GeoPts.W_ElevMSEBack.Y)) * (this.WallStructureRef.InternalSoil.GammaSat - GlobalVar.GammaWater);
    }
    else
    {
        // Dry: 0.5 * W * height * Gamma. Example: W = 1, height 10, Gamma 120 gives 600.
        this.WallStructureRef.ResultData.Weight[4] = 0.5 * W * (this.WallStructureRef.GeoPts.GradeTop.Y - this.WallStructureRef.GeoPts.BottomBack.Y) * this.WallStructureRef.InternalSoil.Gamma;
    }
}
            }
            // Weight 5 - soil at toes
            if (this.WallStructureRef.GeoPts.CalcReinEndTop.X > this.WallStructureRef.GeoPts.SlopeToe.X)
            {
                // This runs only when the top reinforcement end lies past the slope toe; otherwise
                // Weight[5] is not set. If the end falls partway up the slope, the area is a
                // triangle of run d = CalcReinEndTop.X - SlopeToe.X and rise d * tan(SlopeAngle).
                // Past SlopeOff, the whole slope triangle is used. Example: d = 2, tan = 0.5,
                // Gamma 120 gives 0.5 * 2 * 1 * 120 = 120.
                if (this.WallStructureRef.GeoPts.CalcReinEndTop.X < this.WallStructureRef.GeoPts.SlopeOff.X)
                    this.WallStructureRef.ResultData.Weight[5] = 0.5 * (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.SlopeToe.X) * Math.Tan(this.WallStructureRef.Geometry.SlopeAngle) *
                        (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.SlopeToe.X)
                        * this.WallStructureRef.InternalSoil.Gamma;
                else
                    this.WallStructureRef.ResultData.Weight[5] = 0.5 * (this.WallStructureRef.GeoPts.SlopeOff.X - this.WallStructureRef.GeoPts.SlopeToe.X) * (this.WallStructureRef.GeoPts.SlopeOff.Y - this.WallStructureRef.GeoPts.SlopeToe.Y)
                        * this.WallStructureRef.InternalSoil.Gamma;
            }
            // Weight 6 - soil at offset behind wall
            if (this.WallStructureRef.GeoPts.SlopeOff.X < this.WallStructureRef.GeoPts.CalcReinEndTop.X)
                this.WallStructureRef.ResultData.Weight[6] = (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.SlopeOff.X) * 
                    (this.WallStructureRef.GeoPts.SlopeOff.Y - this.WallStructureRef.GeoPts.GradeTop.Y) * this.WallStructureRef.InternalSoil.Gamma;

            // Slots 7, 11 and 8 are zeroed before the surcharge branches, so any path below that
            // skips them leaves zero rather than a base value. Slots 9 and 26 are not reset.
            this.WallStructureRef.ResultData.Weight[7] = 0;
            this.WallStructureRef.ResultData.Weight[11] = 0;
            this.WallStructureRef.ResultData.Weight[8] = 0;
            // With a vertical interface, each surcharge strip counts only where it lies over the
            // reinforcement: min(CalcReinEndTop.X, strip end) minus strip start, times the load.
            if (this.Section.VertInterface)
            {
                // Entry compares the offset against ReinEndTop, while the width uses
                // CalcReinEndTop. Both SlopeAngle branches give the same expression. Example:
                // CalcReinEndTop.X 8, LLOffset.X 2, LLWidth.X 10, LiveLoad 250 gives 6 * 250 =
                // 1500; with LLWidth.X 6 it gives 1000.
                if (this.WallStructureRef.Geometry.LiveLoad > 0 &&
                    this.WallStructureRef.GeoPts.LLOffset.X < this.WallStructureRef.GeoPts.ReinEndTop.X)
                {
                    if (this.WallStructureRef.Geometry.SlopeAngle == 0)
                    {
                        if (this.WallStructureRef.GeoPts.CalcReinEndTop.X < this.WallStructureRef.GeoPts.LLWidth.X)
                            this.WallStructureRef.ResultData.Weight[7] = (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.LLOffset.X) * this.WallStructureRef.Geometry.LiveLoad;
                        else
                            this.WallStructureRef.ResultData.Weight[7] = (this.WallStructureRef.GeoPts.LLWidth.X - this.WallStructureRef.GeoPts.LLOffset.X) * this.WallStructureRef.Geometry.LiveLoad;
                    }
                    else if (this.WallStructureRef.GeoPts.CalcReinEndTop.X < this.WallStructureRef.GeoPts.LLWidth.X)
                        this.WallStructureRef.ResultData.Weight[7] = (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.LLOffset.X) * this.WallStructureRef.Geometry.LiveLoad;
                    else
                        this.WallStructureRef.ResultData.Weight[7] = (this.WallStructureRef.GeoPts.LLWidth.X - this.WallStructureRef.GeoPts.LLOffset.X) * this.WallStructureRef.Geometry.LiveLoad;
                }
                // The second live load has no load or offset guard. A strip starting past the
                // reinforcement end gives a negative width, which the closing loop clamps to zero.
                if (this.WallStructureRef.Geometry.SlopeAngle == 0)
                {
                    if (this.WallStructureRef.GeoPts.CalcReinEndTop.X < this.WallStructureRef.GeoPts.LL2Width.X)
                        this.WallStructureRef.ResultData.Weight[11] = (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.LL2Offset.X) * this.WallStructureRef.Geometry.LiveLoad2;
                    else
                        this.WallStructureRef.ResultData.Weight[11] = (this.WallStructureRef.GeoPts.LL2Width.X - this.WallStructureRef.GeoPts.LL2Offset.X) * this.WallStructureRef.Geometry.LiveLoad2;
                }
                else if (this.WallStructureRef.GeoPts.CalcReinEndTop.X < this.WallStructureRef.GeoPts.LL2Width.X)
                    this.WallStructureRef.ResultData.Weight[11] = (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.LL2Offset.X) * this.WallStructureRef.Geometry.LiveLoad2;
                else
                    this.WallStructureRef.ResultData.Weight[11] = (this.WallStructureRef.GeoPts.LL2Width.X - this.WallStructureRef.GeoPts.LL2Offset.X) * this.WallStructureRef.Geometry.LiveLoad2;
                // Dead load follows the same clipped-width rule as the first live load, guarded by
                // DeadLoad and DLOffset.
                if (this.WallStructureRef.Geometry.DeadLoad > 0 &&
                    this.WallStructureRef.GeoPts.DLOffset.X < this.WallStructureRef.GeoPts.ReinEndTop.X)
                {
                    if (this.WallStructureRef.Geometry.SlopeAngle == 0)
                    {
                        if (this.WallStructureRef.GeoPts.CalcReinEndTop.X < this.WallStructureRef.GeoPts.DLWidth.X)
                            this.WallStructureRef.ResultData.Weight[8] = (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.DLOffset.X) * this.WallStructureRef.Geometry.DeadLoad;
                        else
                            this.WallStructureRef.ResultData.Weight[8] = (this.WallStructureRef.GeoPts.DLWidth.X - this.WallStructureRef.GeoPts.DLOffset.X) * this.WallStructureRef.Geometry.DeadLoad;
                    }
                    else if (this.WallStructureRef.GeoPts.CalcReinEndTop.X < this.WallStructureRef.GeoPts.DLWidth.X)
                        this.WallStructureRef.ResultData.Weight[8] = (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.DLOffset.X) * this.WallStructureRef.Geometry.DeadLoad;
                    else
                        this.WallStructureRef.ResultData.Weight[8] = (this.WallStructureRef.GeoPts.DLWidth.X - this.WallStructureRef.GeoPts.DLOffset.X) * this.WallStructureRef.Geometry.DeadLoad;
                }
            }
            else
            {
                // When GlobalVar.Gravity is set, no surcharge is assigned here. Slots 7, 11 and 8
                // stay at zero, and 9 and 26 keep their prior values.
                if (!GlobalVar.Gravity)
                {
                    if (this.WallStructureRef.Geometry.LiveLoad > 0 &&
                        this.WallStructureRef.GeoPts.LLOffset.X < this.WallStructureRef.GeoPts.ReinEndTop.X)
                    {
                        // On level ground both design-method branches below compute the same
                        // clipped width times LiveLoad.
                        if (this.WallStructureRef.Geometry.SlopeAngle == 0)
                        {
                            if (this.WallStructureRef.GeoPts.CalcReinEndTop.X < this.WallStructureRef.GeoPts.LLWidth.X)
                            {
                                if (this.Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
                                    this.WallStructureRef.ResultData.Weight[7] = (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.LLOffset.X) * this.WallStructureRef.Geometry.LiveLoad;
                                else
                                    this.WallStructureRef.ResultData.Weight[7] = (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.LLOffset.X) * this.WallStructureRef.Geometry.LiveLoad;
                            }
                            else
                                this.WallStructureRef.ResultData.Weight[7] = (this.WallStructureRef.GeoPts.LLWidth.X - this.WallStructureRef.GeoPts.LLOffset.X) * this.WallStructureRef.Geometry.LiveLoad;
                        }
                        else if (this.WallStructureRef.GeoPts.CalcReinEndTop.X < this.WallStructureRef.GeoPts.LLWidth.X)
                        {
                            if (this.Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
                            {
                                this.WallStructureRef.ResultData.Weight[7] = (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.LLOffset.X) * this.WallStructureRef.Geometry.LiveLoad;
                            }
                            else
                            {
                                // On a slope, outside NCMA 3rd edition, the clipped width is
                                // shortened further by GradeTop.Y * tan(Batter + Tilt). Example: 8
                                // - 2 - 10 * 0.1 = 5, times 250 gives 1250.
                                this.WallStructureRef.ResultData.Weight[7] = (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.LLOffset.X - this.WallStructureRef.GeoPts.GradeTop.Y * Math.Tan(this.WallStructureRef.Geometry.Batter + this.WallStructureRef.Geometry.Tilt)) * this.WallStructureRef.Geometry.LiveLoad;
                            }
                        }
                        else
                            this.WallStructureRef.ResultData.Weight[7] = (this.WallStructureRef.GeoPts.LLWidth.X - this.WallStructureRef.GeoPts.LLOffset.X) * this.WallStructureRef.Geometry.LiveLoad;
                    }
                    // Weight[26] repeats the Weight[7] rules for the second live load, guarded by
                    // LiveLoad2 and LL2Offset.
                    if (this.WallStructureRef.Geometry.LiveLoad2 > 0 &&
                        this.WallStructureRef.GeoPts.LL2Offset.X < this.WallStructureRef.GeoPts.ReinEndTop.X)
                    {
                        if (this.WallStructureRef.Geometry.SlopeAngle == 0)
                        {
                            if (this.WallStructureRef.GeoPts.CalcReinEndTop.X < this.WallStructureRef.GeoPts.LL2Width.X)
                            {
                                if (this.Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
                                    this.WallStructureRef.ResultData.Weight[26] = (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.LL2Offset.X) * this.WallStructureRef.Geometry.LiveLoad2;
                                else
                                    this.WallStructureRef.ResultData.Weight[26] = (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.LL2Offset.X) * this.WallStructureRef.Geometry.LiveLoad2;
                            }
                            else
                                this.WallStructureRef.ResultData.Weight[26] = (this.WallStructureRef.GeoPts.LL2Width.X - this.WallStructureRef.GeoPts.LL2Offset.X) * this.WallStructureRef.Geometry.LiveLoad2;
                        }
                        else if (this.WallStructureRef.GeoPts.CalcReinEndTop.X < this.WallStructureRef.GeoPts.LL2Width.X)
                        {
                            if (this.Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
                                this.WallStructureRef.ResultData.Weight[26] = (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.LL2Offset.X) * this.WallStructureRef.Geometry.LiveLoad2;
                            else
                                this.WallStructureRef.ResultData.Weight[26] = (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.LL2Offset.X - this.WallStructureRef.GeoPts.GradeTop.Y * Math.Tan(this.WallStructureRef.Geometry.Batter + this.WallStructureRef.Geometry.Tilt)) * this.WallStructureRef.Geometry.LiveLoad2;
                        }
                        else
                            this.WallStructureRef.ResultData.Weight[26] = (this.WallStructureRef.GeoPts.LL2Width.X - this.WallStructureRef.GeoPts.LL2Offset.X) * this.WallStructureRef.Geometry.LiveLoad2;
                    }
                    // Weight[11] takes the same second-live-load expressions as Weight[26] but
                    // without the guard, so it is assigned whenever this branch runs. Negative
                    // results are zeroed by the closing loop.
                    if (this.WallStructureRef.Geometry.SlopeAngle == 0)
                    {
                        if (this.WallStructureRef.GeoPts.CalcReinEndTop.X < this.WallStructureRef.GeoPts.LL2Width.X)
                        {
                            if (this.Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
                                this.WallStructureRef.ResultData.Weight[11] = (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.LL2Offset.X) * this.WallStructureRef.Geometry.LiveLoad2;
                            else
                                this.WallStructureRef.ResultData.Weight[11] = (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.LL2Offset.X) * this.WallStructureRef.Geometry.LiveLoad2;
                        }
                        else
                            this.WallStructureRef.ResultData.Weight[11] = (this.WallStructureRef.GeoPts.LL2Width.X - this.WallStructureRef.GeoPts.LL2Offset.X) * this.WallStructureRef.Geometry.LiveLoad2;
                    }
                    else if (this.WallStructureRef.GeoPts.CalcReinEndTop.X < this.WallStructureRef.GeoPts.LL2Width.X)
                    {
                        if (this.Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
                            this.WallStructureRef.ResultData.Weight[11] = (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.LL2Offset.X) * this.WallStructureRef.Geometry.LiveLoad2;
                        else
                            this.WallStructureRef.ResultData.Weight[11] = (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.LL2Offset.X - this.WallStructureRef.GeoPts.GradeTop.Y * Math.Tan(this.WallStructureRef.Geometry.Batter + this.WallStructureRef.Geometry.Tilt)) * this.WallStructureRef.Geometry.LiveLoad2;
                    }
                    else
                        this.WallStructureRef.ResultData.Weight[11] = (this.WallStructureRef.GeoPts.LL2Width.X - this.WallStructureRef.GeoPts.LL2Offset.X) * this.WallStructureRef.Geometry.LiveLoad2;
                    
                    // Entry is allowed by either a dead-load or a uniform-load strip reaching over
                    // the reinforcement, but the value itself uses only the dead-load strip and
                    // DeadLoad.
                    if ((this.WallStructureRef.Geometry.DeadLoad > 0 &&
                        this.WallStructureRef.GeoPts.DLOffset.X < this.WallStructureRef.GeoPts.ReinEndTop.X)
                        || (this.WallStructureRef.Geometry.UniformLoad > 0 &&
                        this.WallStructureRef.GeoPts.UniformOffset.X < this.WallStructureRef.GeoPts.ReinEndTop.X))
                    {
                        if (this.WallStructureRef.Geometry.SlopeAngle == 0)
                        {
                            if (this.WallStructureRef.GeoPts.CalcReinEndTop.X < this.WallStructureRef.GeoPts.DLWidth.X)
                                this.WallStructureRef.ResultData.Weight[8] = (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.DLOffset.X) * this.WallStructureRef.Geometry.DeadLoad;
                            else
                                this.WallStructureRef.ResultData.Weight[8] = (this.WallStructureRef.GeoPts.DLWidth.X - this.WallStructureRef.GeoPts.DLOffset.X) * this.WallStructureRef.Geometry.DeadLoad;
                        }
                        else if (this.WallStructureRef.GeoPts.CalcReinEndTop.X < this.WallStructureRef.GeoPts.DLWidth.X)
                        {
                            this.WallStructureRef.ResultData.Weight[8] = (this.WallStructureRef.GeoPts.CalcReinEndTop.X - this.WallStructureRef.GeoPts.DLOffset.X) * this.WallStructureRef.Geometry.DeadLoad;
                        }
                        else
                            this.WallStructureRef.ResultData.Weight[8] = (this.WallStructureRef.GeoPts.DLWidth.X - this.WallStructureRef.GeoPts.DLOffset.X) * this.WallStructureRef.Geometry.DeadLoad;
                    }
                    // Weight[9] clips the uniform-load strip at the bottom reinforcement end,
                    // CalcReinEndBottom, not the top. Whether or not the guard holds, the same
                    // clipped width times UniformLoad results. A strip starting past the end
                    // yields a negative value that the closing loop zeroes.
                    if (this.WallStructureRef.Geometry.UniformLoad > 0 && 
                        this.WallStructureRef.GeoPts.UniformOffset.X < this.WallStructureRef.GeoPts.CalcReinEndBottom.X)
                    {
                        if (this.WallStructureRef.GeoPts.CalcReinEndBottom.X < this.WallStructureRef.GeoPts.UniformWidth.X)
                            this.WallStructureRef.ResultData.Weight[9] = (this.WallStructureRef.GeoPts.CalcReinEndBottom.X - this.WallStructureRef.GeoPts.UniformOffset.X) * this.WallStructureRef.Geometry.UniformLoad;
                        else
                            this.WallStructureRef.ResultData.Weight[9] = (this.WallStructureRef.GeoPts.UniformWidth.X - this.WallStructureRef.GeoPts.UniformOffset.X) * this.WallStructureRef.Geometry.UniformLoad;
                    }
                    else if (this.WallStructureRef.GeoPts.CalcReinEndBottom.X < this.WallStructureRef.GeoPts.UniformWidth.X)
                        this.WallStructureRef.ResultData.Weight[9] = (this.WallStructureRef.GeoPts.CalcReinEndBottom.X - this.WallStructureRef.GeoPts.UniformOffset.X) * this.WallStructureRef.Geometry.UniformLoad;
                    else
                        this.WallStructureRef.ResultData.Weight[9] = (this.WallStructureRef.GeoPts.UniformWidth.X - this.WallStructureRef.GeoPts.UniformOffset.X) * this.WallStructureRef.Geometry.UniformLoad;
                }
            }
            // Final pass: every slot, including those left by the base call or by skipped
            // branches, is clamped so that no weight is negative.
            for (int i = 0; i < this.WallStructureRef.ResultData.Weight.Length; ++i)
            {
                if (this.WallStructureRef.ResultData.Weight[i] < 0)
                    this.WallStructureRef.ResultData.Weight[i] = 0;
            }
        }
        /// <summary>
        /// Vertical components of the external active-pressure forces, each equal to the force
        /// times sin(ResultAngle). They are stored under the same slot numbers CalcHorizontals
        /// uses: 9 FPa, 10 FPaS, 25 FPaS2, 11 FPaSD, 19 FPaSUniform.
        /// </summary>
        public override void CalcVerticals()
        {
            // The base fills first; the five slots are overwritten below only when the tested
            // conditions hold.
            base.CalcVerticals();
            double FPa = this.WallStructureRef.ExternalEP.FPa;
            double FPaS = this.WallStructureRef.ExternalEP.FPaS;
            double FPaS2 = this.WallStructureRef.ExternalEP.FPaS2;
            double FPaSU = this.WallStructureRef.ExternalEP.FPaSUniform;
            double FPaSD = this.WallStructureRef.ExternalEP.FPaSD;
            // BetaR holds the sine, not the angle. Example: a force of 50 at 30 degrees gives 50 *
            // 0.5 = 25.
            double BetaR = Math.Sin(this.WallStructureRef.ExternalEP.ResultAngle);
            // With nonzero cohesion in the external soil, the five slots are not set here and keep
            // what the base wrote.
            if (this.WallStructureRef.ExternalSoil.Coh == 0)
            {
                this.WallStructureRef.ResultData.Vert[9] = FPa * BetaR;
                this.WallStructureRef.ResultData.Vert[10] = FPaS * BetaR;
                this.WallStructureRef.ResultData.Vert[25] = FPaS2 * BetaR;
                this.WallStructureRef.ResultData.Vert[11] = FPaSD * BetaR;
                this.WallStructureRef.ResultData.Vert[19] = FPaSU * BetaR;
            }
            if (this.Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed) 
            {
                // For NCMA 3rd edition with NCMAVerticalForceZero set and MultiDepth off, the
                // vertical parts are zeroed. This test must come after the assignments above so
                // the zeroing wins.
                if (this.Section.NCMAVerticalForceZero && !this.Section.MultiDepth)
                {
                    this.WallStructureRef.ResultData.Vert[9] = 0;
                    this.WallStructureRef.ResultData.Vert[10] = 0;
                    this.WallStructureRef.ResultData.Vert[25] = 0;
                    this.WallStructureRef.ResultData.Vert[11] = 0;
                    this.WallStructureRef.ResultData.Vert[19] = 0;
                }
            }
            
        }
        /// <summary>
        /// This method does not call the base method and has no cohesion check. Horizontal
        /// components are each force times cos(ResultAngle). Example: 50 at 30 degrees gives about
        /// 43.3. Under seismic, slots 12 to 17 take the forces the seismic moments use.
        /// </summary>
        public override void CalcHorizontals()
        {
            // Slot numbers match those in CalcVerticals, so each force's horizontal and vertical
            // components pair up by index.
            double FPa = this.WallStructureRef.ExternalEP.FPa;
            double FPaS = this.WallStructureRef.ExternalEP.FPaS;
            double FPaS2 = this.WallStructureRef.ExternalEP.FPaS2;
            double FPaSU = this.WallStructureRef.ExternalEP.FPaSUniform;
            double FPaSD = this.WallStructureRef.ExternalEP.FPaSD;
            // BetaR here is the cosine; CalcVerticals uses the same name for the sine.
            double BetaR = Math.Cos(this.WallStructureRef.ExternalEP.ResultAngle);
            this.WallStructureRef.ResultData.Horiz[9] = FPa * BetaR;
            this.WallStructureRef.ResultData.Horiz[10] = FPaS * BetaR;
            this.WallStructureRef.ResultData.Horiz[25] = FPaS2 * BetaR;
            this.WallStructureRef.ResultData.Horiz[11] = FPaSD * BetaR;
            this.WallStructureRef.ResultData.Horiz[19] = FPaSU * BetaR;
            // The seismic slots are written only when SeismicOn is true. When it is off they are
            // not cleared here and keep their prior values.
            if (this.WallStructureRef.Seismic.SeismicOn)
            {
                // FPir, FPif, FPis, FPib and FPidl are stored as they are, with no angle factor
                // applied.
                this.WallStructureRef.ResultData.Horiz[12] = this.WallStructureRef.ExternalEP.FPir;
                this.WallStructureRef.ResultData.Horiz[13] = this.WallStructureRef.ExternalEP.FPif;
                this.WallStructureRef.ResultData.Horiz[14] = this.WallStructureRef.ExternalEP.FPis;
                this.WallStructureRef.ResultData.Horiz[15] = this.WallStructureRef.ExternalEP.FPib;
                // FPae alone is resolved horizontally, and by cos(FDelta) rather than by
                // ResultAngle.
                this.WallStructureRef.ResultData.Horiz[16] = this.WallStructureRef.ExternalEP.FPae * Math.Cos(this.WallStructureRef.ExternalEP.FDelta);
                this.WallStructureRef.ResultData.Horiz[17] = this.WallStructureRef.ExternalEP.FPidl;
            }
        }
    }
}

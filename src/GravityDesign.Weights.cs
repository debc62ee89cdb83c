/*
 * Computes the per-metre weights that gravity and non-gravity wall designs need and stores them in
 * the results Weight array: block and fill weights row by row, soil block weights, soil on the
 * slope and berm, and the live, dead, uniform and parapet loads. CalcWeights is the main entry
 * point. When batter plus tilt is steep, it first calls CalcCenterOfMass, and the row index that
 * call returns limits which rows and soil blocks are summed. The block pass branches on the vendor
 * name held in GlobalVar. Some branches write volumes and centres of gravity back onto the wall
 * rows, and the centre-of-mass methods read those fields. The other methods each store a
 * weight-averaged centroid on WallStructureRef, and GetPa_with_Cohesion reduces the active thrust
 * by cohesion.
 */
using System;

using System.Drawing;
using CydaZo.Routines;
using System.Windows.Forms;

namespace CydaZo
{
    public partial class GravityDesign : WallDesign
    {
        /// <summary>
        /// Most results go to the Results object from GetResultsData, but the slope and berm soil
        /// weights go to WallStructureRef.ResultData. Totals build up in the locals below across
        /// every row visited and are copied into Weight slots only after the row pass, so each slot
        /// holds the sum for the whole pass.
        /// </summary>
        public virtual void CalcWeights()
        {
            //------------------------------------------------------------------------------------
            //     Calculates the weights of the wall blocks, the fill, the soil and the surcharges
            //------------------------------------------------------------------------------------

            double xTotGranular = 0;
            // Running totals over every row in the pass. xTotGranular and xTotConcrete, with their
            // moments, serve the stone and unit-mass branches. xTotLevelingPad collects whole-row
            // weights for the other vendors, and xTotSoil collects the soil block weights.
            double xTotConcrete = 0;
            double xTotLevelingPad = 0;
            double xTotSoil = 0;
            // Fill volume summed over every element of every row visited. It is not reset between
            // rows, so the value first stored on each row's Granular_V is a running total.
            double xSoilVolume = 0;
            double xTotGranularM = 0;
            double xTotConcreteM = 0;
            // Per-row sums for the stone branch, reset at the start of each row and later divided
            // back into per-row volumes.
            double xGranular = 0;
            double xConcrete = 0;

            double xVolume;
            double xTopWeight = 0;
            double xWidth = 0;

            // Stays at -1 unless TopDesignCheck is set, in which case it holds the wall block
            // count used as the starting row.
            int iTopBlock;
            double jBottom;

            int k;

            // The row index the pass starts from; the loops below run from it down toward index 0.
            int iBaseindex = Routines.Routines.GetBaseIndex(WallStructureRef);

            Results pWallResultData = Routines.Routines.GetResultsData(WallStructureRef);
            EarthPressure pWallEarthPressureExternal = Routines.Routines.GetEarthPressureExternal(WallStructureRef);

            // Only slots 0 through 11 are cleared here. Later slots such as 19, 26 and 28 keep
            // whatever they held before this call.
            ResetWeights(pWallResultData);

            iTopBlock = -1;

            PointF xnPt = new PointF(0, 0);

            if (WallStructureRef.TopDesignCheck)
            {
                iTopBlock = Routines.Routines.GetWallBlockCount(WallStructureRef);
            }

            k = 0;

            double xHeight = 0;
            // The hinge search runs only when batter plus tilt exceeds 8 degrees, for example 5 +
            // 4 = 9. Otherwise k stays 0 and every row down to index 0 is included.
            if ((WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt) > Util.Radians(8))
            {
                // CalcCenterOfMass takes no row argument and reads only the wall state, so after
                // this loop k holds the hinge row index it returns. It runs before the row pass
                // below writes any row fields, so it sees the Granular and Concrete values left by
                // earlier code.
                for (int iBlock = iBaseindex; iBlock >= 0; iBlock--)
                {
                    CalcCenterOfMass(ref k, ref xHeight);
                }
            }


            if (WallStructureRef.TopDesignCheck)
            {
                // In a top design check, the pass starts from the wall block count instead of the
                // base index.
                iBaseindex = iTopBlock;
            }


            // Rows with an index below k are skipped. For example, a start of 9 with k = 4 visits
            // rows 9 down to 4. If the start index is already below k, the range falls back to 0.
            jBottom = k;
            if (iBaseindex < k)
            {
                jBottom = 0;
            }
            for (int i = iBaseindex; i >= jBottom; i--)
            {
                xnPt = WallStructureRef.WallBlocks[iBaseindex].Blocks[0].BlockOrigin;

                // Stone vendors are handled element by element, and each element is split into a
                // concrete part and a fill part. The vendor is matched by CheckName on the
                // upper-cased company name.
                if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 12, "GRAVITYSTONE"))
                {
                    xGranular = 0;
                    xConcrete = 0;
                    xWidth = 0;
                    foreach (BlockRec element in WallStructureRef.WallBlocks[i].Blocks)
                    {
                        // An element with no concrete volume takes its concrete and fill volumes
                        // from the matching catalogue entry in BlocksAvailable. These values are
                        // written onto the element and persist. If FindBlock returns -1, both stay
                        // as they were.
                        if (element.Concrete_Vol == 0)
                        {
                            int ib = Routines.Routines.FindBlock(GlobalVar.BlockVendor.CompanyName, element.LongName, GlobalVar.BlocksAvailable);
                            if (ib > -1)
                            {
                                element.Concrete_Vol = GlobalVar.BlocksAvailable[ib].Concrete_Vol;
                                element.Granular_V = GlobalVar.BlocksAvailable[ib].Granular_V;
                            }
                        }

                        xVolume = 0;

                        double brick_Vol;
                        // Elements named EG use their listed fill volume. Every other element uses
                        // its gross section Height_M × Depth_M minus its concrete, so a 0.5 × 0.6
                        // element with 0.18 of concrete leaves 0.12 of fill.
                        if (element.Name == "EG")
                        {
                            xSoilVolume += element.Granular_V;
                            xVolume = element.Granular_V * Routines.Routines.GetGravelBouyantWeight(WallStructureRef, WallStructureRef.WallBlocks[i]);
                        }
                        else
                        {
                            xSoilVolume += (element.Height_M * element.Depth_M) - element.Concrete_Vol;
                            // The running volume is floored at zero. An element whose concrete
                            // exceeds its gross section adds no fill weight.
                            if (xSoilVolume < 0)
                            {
                                xSoilVolume = 0;
                            }
                            if ((element.Height_M * element.Depth_M - element.Concrete_Vol) < 0)
                            {
                                xVolume = 0;
                            }
                            else
                                xVolume = (element.Height_M * element.Depth_M - element.Concrete_Vol) * Routines.Routines.GetGravelBouyantWeight(WallStructureRef, WallStructureRef.WallBlocks[i]);
                        }

                        // Concrete weight is the element's concrete volume times the buoyant block
                        // unit weight for this row.
                        brick_Vol = element.Concrete_Vol * Routines.Routines.GetBlockBouyantWeight(WallStructureRef, WallStructureRef.WallBlocks[i]);

                        xWidth += element.Depth_M;

                        // Moments for each element are taken about that element's own mid-depth,
                        // not about a common wall datum.
                        var xGranularCenter = element.Depth_M / 2;
                        var xConcreteCenter = element.Depth_M / 2;

                        var xGranularM = xGranularCenter * xVolume;
                        var xConcreteM = xConcreteCenter * brick_Vol;

                        xTotConcrete += brick_Vol;
                        xTotGranular += xVolume;
                        xTotConcreteM += xConcreteM;
                        xTotGranularM += xGranularM;
                        xGranular += xVolume;
                        xConcrete += brick_Vol;


                    }

                    // Granular_V first receives the running volume. If any fill weight has been
                    // seen in the pass so far, it is then replaced by this row's fill weight
                    // divided by Granular_M, which turns the weight back into a volume.
                    WallStructureRef.WallBlocks[i].Granular_V = xSoilVolume;
                    if (xTotGranular == 0)
                    {
                        WallStructureRef.WallBlocks[i].Granular_CG = new PointF(0.0F, 0.0F);
                    }
                    else
                    {
                        // Both centres are placed at half the summed element depth across the row
                        // and at the row origin's Y plus half the row height.
                        WallStructureRef.WallBlocks[i].Granular_CG = new PointF(Convert.ToSingle((xWidth) / 2), (float)(WallStructureRef.WallBlocks[i].BlockOrigin.Y + WallStructureRef.WallBlocks[i].Height_M / 2));
                        WallStructureRef.WallBlocks[i].Granular_V = xGranular / WallStructureRef.WallBlocks[i].Granular_M;

                    }
                    WallStructureRef.WallBlocks[i].Concrete_CG = new PointF(Convert.ToSingle((xWidth) / 2), (float)(WallStructureRef.WallBlocks[i].BlockOrigin.Y + WallStructureRef.WallBlocks[i].Height_M / 2));
                    // The concrete weight is turned back into a volume: a row carrying 4.8 with a
                    // Density_M of 24 stores 0.2.
                    WallStructureRef.WallBlocks[i].Concrete_Vol = xConcrete / WallStructureRef.WallBlocks[i].Density_M;
                    // This uses the cumulative moment and weight totals of all rows visited so
                    // far, not just this row. If both totals are still zero, the result is 0/0,
                    // which is NaN.
                    WallStructureRef.WallBlocks[i].CenterOfGravity_M = (xTotConcreteM + xTotGranularM) / (xTotGranular + xTotConcrete);
                    // Slope and intercept for the row are taken from the row's first element.
                    WallStructureRef.WallBlocks[i].Slope = WallStructureRef.WallBlocks[i].Blocks[0].Slope;
                    WallStructureRef.WallBlocks[i].Intercept_M = WallStructureRef.WallBlocks[i].Blocks[0].Intercept_M;
                }
                else if (GlobalVar.AllBlocksAvailable[0].DesignedByUnitMass)
                {
                    // For unit-mass blocks, judged by the first catalogue entry, only the first
                    // element's volumes are used, weighted by buoyant unit weights. Its centres of
                    // gravity are copied onto the row.
                    xTotConcrete += WallStructureRef.WallBlocks[i].Blocks[0].Concrete_Vol * Routines.Routines.GetBlockBouyantWeight(WallStructureRef, WallStructureRef.WallBlocks[i]);
                    xTotGranular += WallStructureRef.WallBlocks[i].Blocks[0].Granular_V * Routines.Routines.GetGravelBouyantWeight(WallStructureRef, WallStructureRef.WallBlocks[i]);
                    WallStructureRef.WallBlocks[i].Concrete_CG = WallStructureRef.WallBlocks[i].Blocks[0].Concrete_CG;
                    WallStructureRef.WallBlocks[i].Granular_CG = WallStructureRef.WallBlocks[i].Blocks[0].Granular_CG;
                }
                else if (GlobalVar.BlockVendor.CompanyName == "NoFines")
                {
                    foreach (var element in WallStructureRef.WallBlocks[i].Blocks)
                    {
                        // Each element weighs H × W × D × Density_M, divided by the first
                        // element's width to give weight per unit of that width. For example, 1 ×
                        // 1.2 × 0.6 × 20 / 1.2 = 12.
                        xTotConcrete += element.Height_M * element.Width_M * element.Depth_M * element.Density_M / WallStructureRef.WallBlocks[i].Blocks[0].Width_M;
                    }
                }
                else if (GlobalVar.BlockVendor.CompanyName == "UltraBlock" || Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 13, "ECOLOGY BLOCK")
                    || GlobalVar.BlockVendor.CompanyName == "TerraBlock")
                {

                    // The whole-row weight is height × length × Density_M, with its centre at
                    // mid-length. These vendors use Density_M directly rather than a buoyant unit
                    // weight.
                    WallStructureRef.WallBlocks[i].CenterOfGravity_M = WallStructureRef.WallBlocks[i].Length / 2;
                    xTotLevelingPad += WallStructureRef.WallBlocks[i].Height_M * WallStructureRef.WallBlocks[i].Length * WallStructureRef.WallBlocks[i].Density_M;

                }
                else if (GlobalVar.BlockVendor.CompanyName == "Envirolok")
                {
                    WallStructureRef.WallBlocks[i].CenterOfGravity_M = WallStructureRef.WallBlocks[i].Length / 2;
                    double Envirolok_Vol = WallStructureRef.WallBlocks[i].Height_M * WallStructureRef.WallBlocks[i].Length * WallStructureRef.WallBlocks[i].Density_M;
                    xTotLevelingPad += Envirolok_Vol;

                }
                else if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS") || Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 8, "BASELOK GEOCELL"))
                {
                    // The row density is overwritten with InternalSoil.Gamma before use. This
                    // change stays on the row after the method returns.
                    WallStructureRef.WallBlocks[i].Density_M = WallStructureRef.InternalSoil.Gamma;
                    WallStructureRef.WallBlocks[i].CenterOfGravity_M = WallStructureRef.WallBlocks[i].Length / 2;
                    double Baskets_Vol = WallStructureRef.WallBlocks[i].Height_M * WallStructureRef.WallBlocks[i].Length * WallStructureRef.WallBlocks[i].Density_M;
                    xTotLevelingPad += Baskets_Vol;

                }
                else
                {

                    // Any other vendor takes the full row section times the buoyant block unit
                    // weight.
                    xTotLevelingPad += WallStructureRef.WallBlocks[i].Height_M * WallStructureRef.WallBlocks[i].Length * Routines.Routines.GetBlockBouyantWeight(WallStructureRef, WallStructureRef.WallBlocks[i]);

                }
            }
            //Compute soil weight for each block
            if (WallStructureRef.TopDesignCheck)
            {
                // A top design check carries no soil weight.
                pWallResultData.Weight[2] = 0;
            }
            else
            {
                if (GlobalVar.Gravity && WallStructureRef.SoilBlocks.Count > 0)
                {
                    // Soil blocks are summed from the hinge index k up to the start index, which
                    // is the same range the row pass covered, here walked upward.
                    for (int j = k; j <= iBaseindex; j++)
                    {
                        // Each soil block's weight is also stored on the block itself, as area
                        // times buoyant soil unit weight.
                        WallStructureRef.SoilBlocks[j].Weight = WallStructureRef.SoilBlocks[j].Area * Routines.Routines.GetSoilBouyantWeight(WallStructureRef, WallStructureRef.SoilBlocks[j]);
                        xTotSoil += WallStructureRef.SoilBlocks[j].Area * Routines.Routines.GetSoilBouyantWeight(WallStructureRef, WallStructureRef.SoilBlocks[j]);
                        xTopWeight += WallStructureRef.SoilBlocks[j].Weight * WallStructureRef.SoilBlocks[j].Centroid.X;
                    }
                    pWallResultData.Weight[2] = xTotSoil;
                }

            }

            // Totals move into result slots. For the stone and unit-mass cases, slot 0 is fill, 1
            // is blocks and 2 is soil. NoFines sets only slot 1, and every other vendor puts its
            // whole-row total in slot 1. Writing xTotSoil again leaves slot 2 at zero when no soil
            // blocks were summed.
            if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 12, "GRAVITYSTONE"))
            {
                pWallResultData.Weight[1] = xTotConcrete;
                pWallResultData.Weight[0] = xTotGranular;
                pWallResultData.Weight[2] = xTotSoil;
            }
            else if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 11, "MAGNUMSTONE"))
            {
                pWallResultData.Weight[1] = xTotConcrete;
                pWallResultData.Weight[0] = xTotGranular;
                pWallResultData.Weight[2] = xTotSoil;
            }
            else if (WallStructureRef.WallBlocks[0].DesignedByUnitMass)
            {
                pWallResultData.Weight[1] = xTotConcrete;
                pWallResultData.Weight[0] = xTotGranular;
                pWallResultData.Weight[2] = xTotSoil;
            }
            else if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, "NoFines"))
            {
                pWallResultData.Weight[1] = xTotConcrete;
            }
            else
            {
                //             Block weight
                pWallResultData.Weight[1] = xTotLevelingPad;
            }

            //           Fixed surcharge loads: these loads are in kN/m^2 and they will be multiplied by
            //           length of the top of the soil to get the force in kN/m.

            if (GlobalVar.Gravity)
            {
                // The surcharge slots are cleared before being recomputed. Slots 26 and 28 are
                // cleared here but not otherwise written by this method.
                pWallResultData.Weight[7] = 0;
                pWallResultData.Weight[26] = 0;
                pWallResultData.Weight[8] = 0;
                pWallResultData.Weight[28] = 0;
                pWallResultData.Weight[11] = 0;

                // This x position bounds every gravity-case load below: BottomBack.X when the
                // section has a vertical interface, GradeTop.X otherwise.
                double xToePoint = 0;
                if (Section.VertInterface)
                {
                    xToePoint = WallStructureRef.GeoPts.BottomBack.X;
                }
                else
                {
                    xToePoint = WallStructureRef.GeoPts.GradeTop.X;
                }

                //          Soil weight on slope
                if (xToePoint > WallStructureRef.GeoPts.SlopeToe.X)
                {
                    if (xToePoint < WallStructureRef.GeoPts.SlopeOff.X)
                    {
                        // A triangle of run d and rise d × tan(SlopeAngle). For example, d = 2
                        // with tan = 0.5 gives 0.5 × 2 × 1 × Gamma = 1 × Gamma.
                        WallStructureRef.ResultData.Weight[5] = 0.5 * (xToePoint - WallStructureRef.GeoPts.SlopeToe.X) * Math.Tan(WallStructureRef.Geometry.SlopeAngle) *
                            (xToePoint - WallStructureRef.GeoPts.SlopeToe.X) * WallStructureRef.ExternalSoil.Gamma;
                    }
                    else
                    {
                        // The full slope triangle, using the rise from SlopeToe to SlopeOff.
                        WallStructureRef.ResultData.Weight[5] = 0.5 * (WallStructureRef.GeoPts.SlopeOff.X - WallStructureRef.GeoPts.SlopeToe.X) * (WallStructureRef.GeoPts.SlopeOff.Y - WallStructureRef.GeoPts.SlopeToe.Y) *
                            WallStructureRef.ExternalSoil.Gamma;
                    }
                }

                //          Soil weight on berm
                if (WallStructureRef.GeoPts.SlopeOff.X < xToePoint)
                {
                    // Berm soil is a rectangle: its width runs from SlopeOff to the toe point, and
                    // its height is SlopeOff above GradeTop. For example, 1.5 × 0.75 × Gamma.
                    WallStructureRef.ResultData.Weight[6] = (xToePoint - WallStructureRef.GeoPts.SlopeOff.X) * (WallStructureRef.GeoPts.SlopeOff.Y - WallStructureRef.GeoPts.GradeTop.Y) *
                        WallStructureRef.ExternalSoil.Gamma;
                }

                //          live load
                if (WallStructureRef.Geometry.LiveLoad > 0 && WallStructureRef.GeoPts.LLOffset.X < xToePoint)
                {
                    // The loaded length runs from LLOffset.X to whichever is nearer, the toe point
                    // or LLWidth.X, and both sides of the slope test apply that rule. For example,
                    // offset 0.3, width 2.3, toe 1.5 and load 12 give 1.2 × 12 = 14.4; with the
                    // toe at 3.0 the result is 2.0 × 12 = 24.
                    if (!(WallStructureRef.Geometry.SlopeAngle == 0)) // horizontal surface check
                    {
                        if (xToePoint < WallStructureRef.GeoPts.LLWidth.X)
                        {
                            pWallResultData.Weight[7] = (xToePoint - WallStructureRef.GeoPts.LLOffset.X) * WallStructureRef.Geometry.LiveLoad;
                        }
                        else
                        {
                            pWallResultData.Weight[7] = (WallStructureRef.GeoPts.LLWidth.X - WallStructureRef.GeoPts.LLOffset.X) * WallStructureRef.Geometry.LiveLoad;
                        }
                    }
                    else
                    {
                        if (xToePoint < WallStructureRef.GeoPts.LLWidth.X)
                        {
                            pWallResultData.Weight[7] = (xToePoint - WallStructureRef.GeoPts.LLOffset.X) * WallStructureRef.Geometry.LiveLoad;
                        }
                        else
                        {
                            pWallResultData.Weight[7] = (WallStructureRef.GeoPts.LLWidth.X - WallStructureRef.GeoPts.LLOffset.X) * WallStructureRef.Geometry.LiveLoad;
                        }
                    }
                }

                //          live load 2
                if (WallStructureRef.Geometry.LiveLoad2 > 0 && WallStructureRef.GeoPts.LL2Offset.X < xToePoint)
                {
                    // The second live load follows the same clipping rule and goes to slot 11.
                    if (!(WallStructureRef.Geometry.SlopeAngle == 0)) // horizontal surface check
                    {
                        if (xToePoint < WallStructureRef.GeoPts.LL2Width.X)
                        {
                            pWallResultData.Weight[11] = (xToePoint - WallStructureRef.GeoPts.LL2Offset.X) * WallStructureRef.Geometry.LiveLoad2;
                        }
                        else
                        {
                            pWallResultData.Weight[11] = (WallStructureRef.GeoPts.LL2Width.X - WallStructureRef.GeoPts.LL2Offset.X) * WallStructureRef.Geometry.LiveLoad2;
                        }
                    }
                    else
                    {
                        if (xToePoint < WallStructureRef.GeoPts.LL2Width.X)
                        {
                            pWallResultData.Weight[11] = (xToePoint - WallStructureRef.GeoPts.LL2Offset.X) * WallStructureRef.Geometry.LiveLoad2;
                        }
                        else
                        {
                            pWallResultData.Weight[11] = (WallStructureRef.GeoPts.LL2Width.X - WallStructureRef.GeoPts.LL2Offset.X) * WallStructureRef.Geometry.LiveLoad2;
                        }
                    }
                }

                //          dead load
                pWallResultData.Weight[8] = 0;
                // The dead load follows the same clipping rule and goes to slot 8.
                if (WallStructureRef.Geometry.DeadLoad > 0 && WallStructureRef.GeoPts.DLOffset.X < xToePoint)
                {
                    if (!(WallStructureRef.Geometry.SlopeAngle == 0))  // horizontal surface check
                    {
                        if (xToePoint < WallStructureRef.GeoPts.DLWidth.X)
                        {
                            pWallResultData.Weight[8] = (xToePoint - WallStructureRef.GeoPts.DLOffset.X) * WallStructureRef.Geometry.DeadLoad;
                        }
                        else
                        {
                            pWallResultData.Weight[8] = (WallStructureRef.GeoPts.DLWidth.X - WallStructureRef.GeoPts.DLOffset.X) * WallStructureRef.Geometry.DeadLoad;
                        }
                    }
                    else
                    {
                        if (xToePoint < WallStructureRef.GeoPts.DLWidth.X)
                        {
                            pWallResultData.Weight[8] = (xToePoint - WallStructureRef.GeoPts.DLOffset.X) * WallStructureRef.Geometry.DeadLoad;
                        }
                        else
                        {
                            pWallResultData.Weight[8] = (WallStructureRef.GeoPts.DLWidth.X - WallStructureRef.GeoPts.DLOffset.X) * WallStructureRef.Geometry.DeadLoad;
                        }

                    }
                }

                // For a top design check, the block weight is fill plus blocks (slots 0 and 1),
                // and its centre comes from GetBlockCenterOfGravity.
                if (WallStructureRef.TopDesignCheck)
                {
                    pWallResultData.TW_Weight = pWallResultData.Weight[0] + pWallResultData.Weight[1];
                    pWallResultData.TW_CG = Routines.Routines.GetBlockCenterOfGravity();
                }
            }
            else
            {
                // In the non-gravity case, each load is clipped at CalcReinEndBottom.X instead of
                // the toe point.
                pWallResultData.Weight[7] = 0;
                //           This live load is applicable in non-gravity also. When the live load width is
                //           less than the top reinforcement start point lat part need not be considered.
                pWallResultData.Weight[11] = 0;
                // If the load is zero or starts past the end point, the else-if and else branches
                // still compute a clipped length and multiply it by the load, so a zero load gives
                // zero.
                if (WallStructureRef.Geometry.LiveLoad > 0 && WallStructureRef.GeoPts.LLOffset.X < WallStructureRef.GeoPts.CalcReinEndBottom.X)
                {
                    if (WallStructureRef.GeoPts.CalcReinEndBottom.X < WallStructureRef.GeoPts.LLWidth.X)
                    {
                        pWallResultData.Weight[7] = (WallStructureRef.GeoPts.CalcReinEndBottom.X - WallStructureRef.GeoPts.LLOffset.X) * WallStructureRef.Geometry.LiveLoad;
                    }
                    else
                    {
                        pWallResultData.Weight[7] = (WallStructureRef.GeoPts.LLWidth.X - WallStructureRef.GeoPts.LLOffset.X) * WallStructureRef.Geometry.LiveLoad;
                    }
                }
                else if (WallStructureRef.GeoPts.CalcReinEndBottom.X < WallStructureRef.GeoPts.LLWidth.X)
                {
                    pWallResultData.Weight[7] = (WallStructureRef.GeoPts.CalcReinEndBottom.X - WallStructureRef.GeoPts.LLOffset.X) * WallStructureRef.Geometry.LiveLoad;
                }
                else
                {
                    pWallResultData.Weight[7] = (WallStructureRef.GeoPts.LLWidth.X - WallStructureRef.GeoPts.LLOffset.X) * WallStructureRef.Geometry.LiveLoad;
                }

                // The second live load follows the same three-way rule against CalcReinEndBottom.X
                // and goes to slot 11.
                if (WallStructureRef.Geometry.LiveLoad2 > 0 && WallStructureRef.GeoPts.LL2Offset.X < WallStructureRef.GeoPts.CalcReinEndBottom.X)
                {
                    if (WallStructureRef.GeoPts.CalcReinEndBottom.X < WallStructureRef.GeoPts.LL2Width.X)
                    {
                        pWallResultData.Weight[11] = (WallStructureRef.GeoPts.CalcReinEndBottom.X - WallStructureRef.GeoPts.LL2Offset.X) * WallStructureRef.Geometry.LiveLoad2;
                    }
                    else
                    {
                        pWallResultData.Weight[11] = (WallStructureRef.GeoPts.LL2Width.X - WallStructureRef.GeoPts.LL2Offset.X) * WallStructureRef.Geometry.LiveLoad2;
                    }
                }
                else if (WallStructureRef.GeoPts.CalcReinEndBottom.X < WallStructureRef.GeoPts.LL2Width.X)
                {
                    pWallResultData.Weight[11] = (WallStructureRef.GeoPts.CalcReinEndBottom.X - WallStructureRef.GeoPts.LL2Offset.X) * WallStructureRef.Geometry.LiveLoad2;
                }
                else
                {
                    pWallResultData.Weight[11] = (WallStructureRef.GeoPts.LL2Width.X - WallStructureRef.GeoPts.LL2Offset.X) * WallStructureRef.Geometry.LiveLoad2;
                }

                pWallResultData.Weight[8] = 0;
                // The dead load follows the same three-way rule and goes to slot 8.
                if (WallStructureRef.Geometry.DeadLoad > 0 && WallStructureRef.GeoPts.DLOffset.X < WallStructureRef.GeoPts.CalcReinEndBottom.X)
                {
                    if (WallStructureRef.GeoPts.CalcReinEndBottom.X < WallStructureRef.GeoPts.DLWidth.X)
                    {
                        pWallResultData.Weight[8] = (WallStructureRef.GeoPts.CalcReinEndBottom.X - WallStructureRef.GeoPts.DLOffset.X) * WallStructureRef.Geometry.DeadLoad;
                    }
                    else
                    {
                        pWallResultData.Weight[8] = (WallStructureRef.GeoPts.DLWidth.X - WallStructureRef.GeoPts.DLOffset.X) * WallStructureRef.Geometry.DeadLoad;
                    }
                }
                else if (WallStructureRef.GeoPts.CalcReinEndBottom.X < WallStructureRef.GeoPts.DLWidth.X)
                {
                    pWallResultData.Weight[8] = (WallStructureRef.GeoPts.CalcReinEndBottom.X - WallStructureRef.GeoPts.DLOffset.X) * WallStructureRef.Geometry.DeadLoad;
                }
                else
                {
                    pWallResultData.Weight[8] = (WallStructureRef.GeoPts.DLWidth.X - WallStructureRef.GeoPts.DLOffset.X) * WallStructureRef.Geometry.DeadLoad;
                }

                // Weight[19] lies outside the slots ResetWeights clears, so each call adds onto
                // the value already held there.
                if (WallStructureRef.Geometry.UniformLoad > 0 && WallStructureRef.GeoPts.UniformOffset.X < WallStructureRef.GeoPts.CalcReinEndBottom.X)
                {
                    if (WallStructureRef.GeoPts.CalcReinEndBottom.X < WallStructureRef.GeoPts.UniformOffset2.X)
                    {
                        pWallResultData.Weight[19] += (WallStructureRef.GeoPts.CalcReinEndBottom.X - WallStructureRef.GeoPts.UniformOffset.X) * WallStructureRef.Geometry.UniformLoad;
                    }
                    else
                    {
                        pWallResultData.Weight[19] += (WallStructureRef.GeoPts.UniformWidth.X - WallStructureRef.GeoPts.UniformOffset.X) * WallStructureRef.Geometry.UniformLoad;

                    }
                }
                else
                {
                    if (WallStructureRef.GeoPts.CalcReinEndBottom.X < WallStructureRef.GeoPts.UniformOffset2.X)
                    {
                        pWallResultData.Weight[19] += (WallStructureRef.GeoPts.CalcReinEndBottom.X - WallStructureRef.GeoPts.UniformOffset.X) * WallStructureRef.Geometry.UniformLoad;
                    }
                    else
                    {
                        pWallResultData.Weight[19] += (WallStructureRef.GeoPts.UniformWidth.X - WallStructureRef.GeoPts.UniformOffset.X) * WallStructureRef.Geometry.UniformLoad;

                    }
                }

                // Parapet weight is height × width × density. For example, 0.9 × 0.2 × 24 = 4.32.
                pWallResultData.Weight[10] = WallStructureRef.Geometry.ParapetWallHeight * WallStructureRef.Geometry.ParapetWallWidth * WallStructureRef.Geometry.ParapetWallDensity;

            }
        }
        /// <summary>
        /// Zeroes 12 slots, 0 through 11, of the given results object.
        /// </summary>
        private void ResetWeights(Results tmpResultData)
        {
            for (int i = 0; i <= 11; i++)
            {
                tmpResultData.Weight[i] = 0;
            }
        }
        /// <summary>
        /// Walks rows from the last index (Count - 1) toward 0, keeping a running weight-averaged
        /// centroid measured from that row's origin. It stops once the centroid passes beyond that
        /// row's length. It returns the previous row through hingeHt and the last centroid that
        /// stayed within that length through CG. WallStructureRef.CenterOfMass and, in some cases,
        /// HingeHeight are written as it goes.
        /// </summary>
        public virtual void CalcCenterOfMass(ref int hingeHt, ref double CG)
        {
            double Mom = 0;
            double Sum = 0;

            // This uses Count - 1 rather than GetBaseIndex, so every row in WallBlocks is
            // considered.
            int iBaseindex = WallStructureRef.WallBlocks.Count - 1;

            for (int i = iBaseindex; i >= 0; i--)
            {
                double CG_Block = WallStructureRef.WallBlocks[i].CenterOfGravity_M;
                // The fill's lever arm is the row's horizontal offset from the starting row, plus
                // the fill centre X, plus its height times tan(Tilt). With zero tilt the last term
                // vanishes.
                double dist_to_cg = WallStructureRef.WallBlocks[i].BlockOrigin.X - WallStructureRef.WallBlocks[iBaseindex].BlockOrigin.X + WallStructureRef.WallBlocks[i].Granular_CG.X + WallStructureRef.WallBlocks[i].Granular_CG.Y * Math.Tan(WallStructureRef.Geometry.Tilt);

                double wt1 = 0;
                double wt2 = 0;

                double ang1 = Math.Atan((WallStructureRef.WallBlocks[i].Height_M / 2.0) / WallStructureRef.WallBlocks[i].CenterOfGravity_M) - WallStructureRef.Geometry.Tilt;
                double hy1 = Math.Sqrt(Util.Square(WallStructureRef.WallBlocks[i].Height_M / 2.0) + Util.Square(WallStructureRef.WallBlocks[i].Length / 2.0));

                // Only unit-mass blocks give wt2, the fill weight. Other blocks count their fill in
                // wt1.
                if (WallStructureRef.WallBlocks[i].Blocks[0].DesignedByUnitMass)
                {
                    wt1 = WallStructureRef.WallBlocks[i].Blocks[0].Concrete_Vol * WallStructureRef.WallBlocks[i].Blocks[0].Concrete_Density;
                    // Rotates the point (Concrete_CG.X, H/2) by the tilt. hy1 × cos(ang1) equals
                    // Concrete_CG.X × cos(Tilt) + (H/2) × sin(Tilt), which reduces to
                    // Concrete_CG.X when tilt is zero.
                    ang1 = Math.Atan((WallStructureRef.WallBlocks[i].Height_M / 2.0) / WallStructureRef.WallBlocks[i].Concrete_CG.X) - WallStructureRef.Geometry.Tilt;
                    hy1 = Math.Sqrt(Util.Square(WallStructureRef.WallBlocks[i].Height_M / 2.0) + Util.Square(WallStructureRef.WallBlocks[i].Concrete_CG.X));
                    CG_Block = hy1 * Math.Cos(ang1);
                    // Fill weight is the row's fill volume times Granular_M.
                    wt2 = WallStructureRef.WallBlocks[i].Granular_V * WallStructureRef.WallBlocks[i].Granular_M;

                }
                else
                    wt1 = WallStructureRef.WallBlocks[i].Height_M * WallStructureRef.WallBlocks[i].Length * Routines.Routines.GetBlockBouyantWeight(WallStructureRef, WallStructureRef.WallBlocks[i]);

                // Moment about the starting row's first element origin: the block weight at its
                // row offset plus CG_Block, and the fill weight at dist_to_cg.
                Mom = Mom + (WallStructureRef.WallBlocks[i].Blocks[0].BlockOrigin.X - WallStructureRef.WallBlocks[iBaseindex].Blocks[0].BlockOrigin.X + CG_Block) * wt1 + wt2 * dist_to_cg;

                Sum = Sum + wt1 + wt2;

                // When no weight has been summed yet, the centroid is set to (0, 0) to avoid
                // dividing by zero.
                if (Sum > 0)
                {
                    WallStructureRef.CenterOfMass.X = Mom / Sum;
                    WallStructureRef.CenterOfMass.Y = WallStructureRef.Geometry.DesignHt / 2;
                }
                else
                {
                    WallStructureRef.CenterOfMass.X = 0;
                    WallStructureRef.CenterOfMass.Y = 0;
                }

                // Once the centroid passes the starting row's length at an index above 0, hingeHt
                // becomes the previous row and the loop stops. At that point CG keeps the previous
                // centroid, while CenterOfMass already includes the current row.
                if (i > 0 && WallStructureRef.CenterOfMass.X > WallStructureRef.WallBlocks[iBaseindex].Length)
                {
                    hingeHt = i + 1;
                    break;
                }
                else
                {
                    hingeHt = i;
                    CG = WallStructureRef.CenterOfMass.X;
                }
            }

            // HingeHeight is set only when the rounded design height is at least the rounded wall
            // height. For example, 9 − 5 + 1 = 5 rows × 0.2 = 1.0.
            if (Math.Round(WallStructureRef.Geometry.DesignHt, 2) >= Math.Round(WallStructureRef.Geometry.Ht, 2))
            {
                WallStructureRef.HingeHeight = (iBaseindex - hingeHt + 1) * WallStructureRef.WallBlocks[iBaseindex].Height_M;
            }
        }
        /// <summary>
        /// Computes the weight-averaged centroid of the block rows from 0 through iTopBlock
        /// inclusive, using tilt-adjusted lever arms from GetBlockCGDueToTilt. The result goes to
        /// CenterOfMassBlocks, with Y at half the design height.
        /// </summary>
        public virtual void CalcCenterOfMassBlock()
        {
            double Mom = 0;
            double Sum = 0;
            double wt1 = 0;

            int iTopBlock = 0;
            int iBaseindex = Routines.Routines.GetBaseIndex(WallStructureRef);

            if (WallStructureRef.TopDesignCheck)
            {
                iTopBlock = Routines.Routines.GetWallBlockCount(WallStructureRef);
            }
            else
            {
                iTopBlock = iBaseindex;
            }

            for (int i = 0; i <= iTopBlock; i++)
            {
                // Missing centres default to mid-depth and mid-height, and to mid-length. These
                // defaults are written back onto the rows, so later calls see them.
                if (WallStructureRef.WallBlocks[i].Concrete_CG.X == 0)
                {
                    WallStructureRef.WallBlocks[i].Concrete_CG = new PointF((float)WallStructureRef.WallBlocks[i].Depth_M / 2.0F, (float)WallStructureRef.WallBlocks[i].Height_M / 2.0F);
                }

                if (WallStructureRef.WallBlocks[i].CenterOfGravity_M == 0)
                {
                    WallStructureRef.WallBlocks[i].CenterOfGravity_M = WallStructureRef.WallBlocks[i].Length / 2.0;
                }

                double cgDueToTilt;
                // Only the lever arm, Item1, is used from the returned pair.
                var block_cg_tilt = Routines.Routines.GetBlockCGDueToTilt(i, iTopBlock, WallStructureRef);
                cgDueToTilt = block_cg_tilt.Item1;

                // Block weight follows the same rule as CalcCenterOfMass: concrete volume ×
                // density for unit-mass blocks, otherwise the full section times the buoyant unit
                // weight.
                if (WallStructureRef.WallBlocks[i].Blocks[0].DesignedByUnitMass)
                {
                    wt1 = WallStructureRef.WallBlocks[i].Blocks[0].Concrete_Vol * WallStructureRef.WallBlocks[i].Blocks[0].Concrete_Density;
                }
                else
                {
                    wt1 = WallStructureRef.WallBlocks[i].Height_M * WallStructureRef.WallBlocks[i].Length * Routines.Routines.GetBlockBouyantWeight(WallStructureRef, WallStructureRef.WallBlocks[i]);
                }
                Mom = Mom + cgDueToTilt * wt1;
                Sum = Sum + wt1;
            }

            // If every row weighs nothing, the centroid is set to (0, 0).
            if (Sum > 0)
            {
                WallStructureRef.CenterOfMassBlocks.X = (float)(Mom / Sum);
                WallStructureRef.CenterOfMassBlocks.Y = (float)(WallStructureRef.Geometry.DesignHt / 2);
            }
            else
            {
                WallStructureRef.CenterOfMassBlocks.X = 0;
                WallStructureRef.CenterOfMassBlocks.Y = 0;
            }
        }
        /// <summary>
        /// Computes the centroid of the soil wedge, using soil blocks from index 0 up to but not
        /// including iTopBlock. Y is half the design height, not the weighted tilt height.
        /// </summary>
        public virtual void CalcCenterOfMassSoil2()
        {
            double Mom = 0;
            double Sum = 0;
            double tiltHeight = 0;
            double tiltAdjustment = 0;
            double cgDueToTilt, wt1;

            int iTopBlock;
            int iBaseindex = Routines.Routines.GetBaseIndex(WallStructureRef);

            if (WallStructureRef.TopDesignCheck)
            {
                iTopBlock = Routines.Routines.GetWallBlockCount(WallStructureRef);
            }
            else
            {
                iTopBlock = iBaseindex;
            }

            // When leveling-pad soil is in use but its list is empty, nothing is summed and the
            // result is (0, 0). There is no fall back to SoilBlocks.
            if (Routines.Routines.GetCalcLevelingPad(WallStructureRef))
            {
                if (WallStructureRef.SoilBlocksLvlpad.Count > 0)
                {
                    for (int i = 0; i < iTopBlock; i++)
                    {
                        var cg_tilt = Routines.Routines.GetSoilWedgeCGDueToTilt(i, iTopBlock, WallStructureRef);
                        cgDueToTilt = cg_tilt.Item1;
                        tiltHeight = cg_tilt.Item2;
                        // Each wedge slice weighs its area times the buoyant soil unit weight for
                        // that block.
                        wt1 = WallStructureRef.SoilBlocksLvlpad[i].Area * Routines.Routines.GetSoilBouyantWeight(WallStructureRef, WallStructureRef.SoilBlocksLvlpad[i]);
                        Mom += cgDueToTilt * wt1;
                        tiltAdjustment += tiltHeight * wt1;
                        Sum += wt1;
                    }
                }
            }
            else if (WallStructureRef.SoilBlocks.Count > 0)
            {
                for (int i = 0; i < iTopBlock; i++)
                {
                    var cg_tilt = Routines.Routines.GetSoilWedgeCGDueToTilt(i, iTopBlock, WallStructureRef);
                    cgDueToTilt = cg_tilt.Item1;
                    tiltHeight = cg_tilt.Item2;
                    wt1 = WallStructureRef.SoilBlocks[i].Area * Routines.Routines.GetSoilBouyantWeight(WallStructureRef, WallStructureRef.SoilBlocks[i]);
                    Mom += cgDueToTilt * wt1;
                    tiltAdjustment += tiltHeight * wt1;
                    Sum += wt1;
                }
            }

            if (Sum > 0)
            {
                WallStructureRef.CenterOfMassSoilWedge.X = (float)(Mom / Sum);
                WallStructureRef.CenterOfMassSoilWedge.Y = (float)(WallStructureRef.Geometry.DesignHt / 2);
            }
            else
            {
                WallStructureRef.CenterOfMassSoilWedge.X = 0;
                WallStructureRef.CenterOfMassSoilWedge.Y = 0;
            }
        }
        /// <summary>
        /// Computes the centroid of the fill held in the block rows, where each row weighs
        /// Granular_V × Granular_M. X and Y are both weighted averages of the lever arm and tilt
        /// height from GetSoilCGDueToTilt. For example, weights 2 and 1 at x = 0.3 and 0.6 give an
        /// X of 0.4.
        /// </summary>
        public virtual void CalcCenterOfMassSoil0()
        {
            double Wt = 0;
            double x = 0;
            double xcg = 0;
            double ycg = 0;
            double xm = 0;
            double ym = 0;

            int iTopBlock;
            int iBaseindex = Routines.Routines.GetBaseIndex(WallStructureRef);

            if (WallStructureRef.TopDesignCheck)
            {
                iTopBlock = Routines.Routines.GetWallBlockCount(WallStructureRef);
            }
            else
            {
                iTopBlock = iBaseindex;
            }

            // With no rows, the weight stays zero and the centroid is set to (0, 0).
            if (WallStructureRef.WallBlocks.Count > 0)
            {
                for (int i = iTopBlock; i >= 0; i--)
                {
                    var cg_tilt = Routines.Routines.GetSoilCGDueToTilt(i, iTopBlock, WallStructureRef);
                    x = cg_tilt.Item1;
                    var tiltHeight = cg_tilt.Item2;
                    Wt = Wt + WallStructureRef.WallBlocks[i].Granular_V * WallStructureRef.WallBlocks[i].Granular_M;
                    xcg = xcg + WallStructureRef.WallBlocks[i].Granular_V * WallStructureRef.WallBlocks[i].Granular_M * x;
                    ym = ym + WallStructureRef.WallBlocks[i].Granular_V * WallStructureRef.WallBlocks[i].Granular_M * tiltHeight;
                }
            }
            xm = xcg;
            ycg = ym;
            if (Wt > 0)
            {
                WallStructureRef.CenterOfMassSoil.X = (float)(xcg / Wt);
                WallStructureRef.CenterOfMassSoil.Y = (float)(ym / Wt);

            }
            else
            {
                WallStructureRef.CenterOfMassSoil.X = 0;
                WallStructureRef.CenterOfMassSoil.Y = 0;
            }
        }
        /// <summary>
        /// Returns the active thrust minus half the cohesion value, never below zero. Dividing by
        /// DesignHt and then multiplying by it again cancels out, so pa = Pa − vcoh / 2. For
        /// example, FPa 30, vcoh 10 and DesignHt 3 give 20 − 3.33 = 16.67, times 1.5, which is 25.
        /// </summary>
        public virtual double GetPa_with_Cohesion(double vcoh)
        {
            double coh = 0;
            double resVal = 0;

            EarthPressure tmpEarthPressureExternal = Routines.Routines.GetEarthPressureExternal(WallStructureRef);
            coh = vcoh / WallStructureRef.Geometry.DesignHt;

            // With water present and a back water elevation at or above zero, the three water-case
            // thrust parts replace FPa.
            if (WallStructureRef.Geometry.Water && WallStructureRef.GeoPts.W_ElevBack.Y >= 0)
            {
                resVal = 2 * (tmpEarthPressureExternal.FPaw1 + tmpEarthPressureExternal.FPaw2 + tmpEarthPressureExternal.FPaw3) / WallStructureRef.Geometry.DesignHt - coh;
            }
            else
            {
                resVal = 2 * tmpEarthPressureExternal.FPa / WallStructureRef.Geometry.DesignHt - coh;
            }

            double pa = 0.5 * resVal * WallStructureRef.Geometry.DesignHt;
            // Negative and NaN results both return 0. A DesignHt of zero makes pa NaN, so it also
            // returns 0.
            if (pa > 0)
            {
                return pa;
            }
            else
            {
                return 0;
            }
        }
    }
}

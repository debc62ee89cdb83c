/*
 * Computes, for each reinforcement layer of a wall designed under LRFD, the tensile load the layer
 * must carry, the vertical confinement on its embedded part, its pullout resistance and, for
 * seismic runs, its sliding resistance. CalcGridPressure fills a layer's Tmax fields either from
 * trial-wedge resultants or from vertical stresses times Ka. CalcPullout compares each layer's
 * pullout with the Tmax_Pa written there, takes the normal load from GetConfinement, and can
 * lengthen layers in steps of Geometry.Increment. CalcGridPressure and CalcSlidingRein call
 * CalcReactions before reading earth-pressure results, and FreinLength, set by CalcPullout, is
 * passed back into CalcGridPressure's CalcReactions calls.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace CydaZo
{
    /// <summary>
    /// LRFD Equations
    /// </summary>
    public partial class ReinforcedDesignLRFD : ReinforcedDesign
    {
        /// <summary>
        /// calculate the max tensile load on the grid
        /// </summary>
        /// <param name="height">above footing</param>
        public override void CalcGridPressure(double height, bool seismic, Reinforcing reinforcing)
        {
            // Reactions are computed at the given height with the current FreinLength before
            // DoTrialWedge(true) is asked; a true result takes the trial-wedge path, a false one
            // the path that multiplies vertical stresses by Ka.
            CalcReactions(height, WallStructureRef.ResultData.FreinLength);
            if (WallStructureRef.InternalEP.DoTrialWedge(true))
            {
                double paSgrid = 0.0, paw1 = 0.0, paw2 = 0.0, LW1 = 0.0;
                double al = 0.0;
                // DesignHt is the depth of this layer below the top of the wall, not the height
                // argument: for Ht 6 and ReinOrigin.Y 1.5 it is 4.5. It is stored on Geometry
                // because the divisions below read it from there, and a zero value, for a layer at
                // the top, would make them infinite or NaN.
                double HtDesign = WallStructureRef.Geometry.Ht - reinforcing.ReinOrigin.Y;
                WallStructureRef.Geometry.DesignHt = HtDesign;

                // LW1 is a depth below the top that splits the water terms; it stays 0 when
                // CheckForWaterAboveBase is false. The test uses W_ElevBack while the assigned
                // depth uses W_ElevDrain, and FLocalHeight is used otherwise.
                if (CheckForWaterAboveBase(WallStructureRef))
                {
                    if (WallStructureRef.Geometry.Ht - WallStructureRef.GeoPts.W_ElevBack.Y <= WallStructureRef.InternalEP.FLocalHeight)
                        LW1 = WallStructureRef.Geometry.Ht - WallStructureRef.GeoPts.W_ElevDrain.Y;
                    else LW1 = WallStructureRef.InternalEP.FLocalHeight;
                }

                // Reactions are refreshed again now that DesignHt has been stored.
                CalcReactions(height, WallStructureRef.ResultData.FreinLength);
                // The surcharge terms spread this layer's trial-wedge resultants over its depth.
                double k = WallStructureRef.InternalEP.FPaS / WallStructureRef.Geometry.DesignHt;
                // Each resultant divided by DesignHt gives a uniform value per unit depth, e.g.
                // FPaS2 of 9 over a DesignHt of 4.5 gives 2.
                double n = WallStructureRef.InternalEP.FPaS2 / WallStructureRef.Geometry.DesignHt;
                double s = WallStructureRef.InternalEP.FPaSD / WallStructureRef.Geometry.DesignHt;
                double x = WallStructureRef.InternalEP.FPaSUniform / WallStructureRef.Geometry.DesignHt;
                // al is held at zero, so the seismic sums and products that add it are unchanged
                // by it.
                al = 0.0;


                if (CheckForWaterAboveBase(WallStructureRef))
                {
                    // Water pressure is treated as a triangle, whose base value is twice the
                    // resultant over its height: FPaw1 of 10 over DesignHt 4 gives 5. Below LW1
                    // the first triangle spans LW1, and the lower part gets FPaw2 as a uniform
                    // block plus FPaw3 as a second triangle over DesignHt minus LW1, which is
                    // positive in that branch.
                    if (WallStructureRef.Geometry.DesignHt <= LW1) paw1 = 2.0 * WallStructureRef.InternalEP.FPaw1 / WallStructureRef.Geometry.DesignHt;
                    else if (WallStructureRef.Geometry.DesignHt > LW1)
                    {
                        paw1 = 2.0 * WallStructureRef.InternalEP.FPaw1 / LW1;
                        paw2 = WallStructureRef.InternalEP.FPaw2 / (WallStructureRef.Geometry.DesignHt - LW1) + 2.0 * WallStructureRef.InternalEP.FPaw3 / (WallStructureRef.Geometry.DesignHt - LW1);
                    }
                }
                else
                {
                    // Without water above the base, the soil resultant FPa becomes a triangle base
                    // value the same way; with water paSgrid stays 0, so the water values reach
                    // only the Tmax_Paw fields and never Tmax.
                    paSgrid = 2.0 * WallStructureRef.InternalEP.FPa / WallStructureRef.Geometry.DesignHt;
                }

                if (!seismic)
                {
                    // Tmax adds the soil value and all four surcharge values; Tmax_po leaves out
                    // k, the FPaS share. With paSgrid 4, k 1, n 0.5, s 0.8 and x 0.2 this gives
                    // 6.5 and 5.5.
                    reinforcing.Tmax = paSgrid + k + n + s + x;
                    reinforcing.Tmax_po = paSgrid + s + n + x;

                    if (!CheckForWaterAboveBase(WallStructureRef))
                    {
                        reinforcing.Tmax_Pa = paSgrid;
                        reinforcing.Tmax_Paw1 = 0.0;
                        reinforcing.Tmax_Paw2 = 0.0;
                        reinforcing.Tmax_Paw3 = 0.0;
                    }
                    else
                    {
                        reinforcing.Tmax_Pa = 0.0;
                        // Above LW1 only the upper triangle acts; below it paw2 goes to Tmax_Paw3
                        // and Tmax_Paw2 keeps whatever value it already held.
                        if (WallStructureRef.Geometry.DesignHt <= LW1)
                        {
                            reinforcing.Tmax_Paw1 = paw1;
                            reinforcing.Tmax_Paw2 = 0.0;
                            reinforcing.Tmax_Paw3 = 0.0;
                        }
                        else if (WallStructureRef.Geometry.DesignHt > LW1)
                        {
                            reinforcing.Tmax_Paw1 = paw1;
                            reinforcing.Tmax_Paw3 = paw2;
                        }
                    }

                    // The static case stores the raw resultants here, while the seismic case below
                    // stores the per-depth values k, n, s and x.
                    reinforcing.Tmax_Pasll = WallStructureRef.InternalEP.FPaS;
                    reinforcing.Tmax_Pasll2 = WallStructureRef.InternalEP.FPaS2;
                    reinforcing.Tmax_Pasdl = WallStructureRef.InternalEP.FPaSD;
                    reinforcing.Tmax_PasUnformdl = WallStructureRef.InternalEP.FPaSUniform;

                    reinforcing.Tult_Pasll = WallStructureRef.InternalEP.FPaS;
                    reinforcing.Tult_Pasll2 = WallStructureRef.InternalEP.FPaS2;
                }
                else
                {
                    reinforcing.Tmax = paSgrid + k + n + s + al + x;
                    // Unlike the static case, Tmax_po here leaves out both live-load values k and
                    // n.
                    reinforcing.Tmax_po = paSgrid + s + x;

                    // In this seismic branch, water above the base gives the plain assignment.
                    // Without water LW1 is 0, so any layer with positive DesignHt falls to the
                    // second case and gets (paSgrid + al) times FKa in both Tmax_Paw3 and Tmax_Pa.
                    if (CheckForWaterAboveBase(WallStructureRef))
                    {
                        reinforcing.Tmax_Pa = paSgrid;
                        reinforcing.Tmax_Paw1 = 0.0;
                        reinforcing.Tmax_Paw2 = 0.0;
                        reinforcing.Tmax_Paw3 = 0.0;
                    }
                    else
                    {
                        if (WallStructureRef.Geometry.DesignHt <= LW1)
                        {
                            reinforcing.Tmax_Paw1 = (paSgrid + al) * WallStructureRef.InternalEP.FKa;
                            reinforcing.Tmax_Pa = reinforcing.Tmax_Paw1;
                        }
                        else if (WallStructureRef.Geometry.DesignHt > LW1)
                        {
                            reinforcing.Tmax_Paw1 = 0.0;
                            reinforcing.Tmax_Paw3 = (paSgrid + al) * WallStructureRef.InternalEP.FKa;
                            reinforcing.Tmax_Pa = reinforcing.Tmax_Paw3;
                        }

                    }

                    reinforcing.Tmax_Pasll = k;
                    reinforcing.Tmax_Pasll2 = n;
                    reinforcing.Tmax_Pasdl = s;
                    reinforcing.Tmax_PasUnformdl = x;

                    reinforcing.Tult_Pasll = k;
                    reinforcing.Tult_Pasll2 = n;

                    // Srs_cn is set only for seismic runs, as a copy of Tmax.
                    reinforcing.Srs_cn = reinforcing.Tmax;
                }
            }
            else
            {
                double sigmaSoil = 0.0, sigmaSoilDry = 0.0, sigmaSoilSubmerged = 0.0;
                double sigmaLive = 0.0, sigmaLive2 = 0.0, sigmaDead = 0.0, sigmaUniform = 0.0;
                double waterDepth = 0.0;
                // Same design depth as the trial-wedge path: wall height less the layer's Y.
                WallStructureRef.Geometry.DesignHt = WallStructureRef.Geometry.Ht - reinforcing.ReinOrigin.Y;

                if (CheckForWaterAboveBase(WallStructureRef))
                {
                    // waterDepth is the depth of the water surface behind the wall below the top;
                    // it stays 0 without water above the base.
                    waterDepth = WallStructureRef.Geometry.Ht - WallStructureRef.GeoPts.W_ElevBack.Y;
                }

                CalcReactions(height, WallStructureRef.ResultData.FreinLength);
                // On a rising slope each surcharge is scaled by 1/cos of the slope angle in
                // radians, e.g. 0.5236 (30 degrees) gives about 1.155; zero or negative angles
                // keep 1.0.
                double slopeFactor = WallStructureRef.Geometry.SlopeAngle > 0 ? 1.0 / Math.Cos(WallStructureRef.Geometry.SlopeAngle) : 1.0;
                double deadLoad = WallStructureRef.Geometry.DeadLoad * slopeFactor;
                double sigmaSlope = 0.0;
                double liveLoad = WallStructureRef.Geometry.LiveLoad * slopeFactor;
                double liveLoad2 = WallStructureRef.Geometry.LiveLoad2 * slopeFactor;
                double uniformLoad = WallStructureRef.Geometry.UniformLoad * slopeFactor;
                // width of the active wedge at the level of the grid
                double wedgeWidth = Math.Tan(Math.PI / 2.0 - WallStructureRef.InternalEP.FRho) * WallStructureRef.Geometry.DesignHt
                    + Routines.Routines.GetBlockDepth()
                    + (WallStructureRef.Geometry.Ht - WallStructureRef.Geometry.DesignHt) * Math.Tan(WallStructureRef.Geometry.Batter);

                // Vertical soil stress at the layer: above the water surface only Gamma acts;
                // below it the lower part uses GammaSat less the water unit weight. With
                // waterDepth 2, DesignHt 5, Gamma 18 and GammaSat 20 this gives 36 dry and 3 x (20
                // - GammaWater) submerged. sigmaSoil stays 0 whenever water is present.
                if (CheckForWaterAboveBase(WallStructureRef))
                {
                    if (WallStructureRef.Geometry.DesignHt <= waterDepth)
                    {
                        sigmaSoilDry = WallStructureRef.Geometry.DesignHt * WallStructureRef.InternalSoil.Gamma;
                        sigmaSoilSubmerged = 0.0;
                    }
                    else if (WallStructureRef.Geometry.DesignHt > waterDepth)
                    {
                        sigmaSoilDry = waterDepth * WallStructureRef.InternalSoil.Gamma;
                        sigmaSoilSubmerged = (WallStructureRef.Geometry.DesignHt - waterDepth) * (WallStructureRef.InternalSoil.GammaSat - GlobalVar.GammaWater);
                    }
                }
                else sigmaSoil = WallStructureRef.Geometry.DesignHt * WallStructureRef.InternalSoil.Gamma;

                double loadStart;
                if (WallStructureRef.Geometry.SlopeAngle == 0.0)
                {
                    // Each strip load counts only if its start X is within the wedge width; it is
                    // cut off at wedgeWidth and spread over the whole wedge as the covered
                    // fraction. loadStart is the start measured from GradeTop.X, clamped at 0.
                    // With liveLoad 12, wedgeWidth 4, GradeTop.X 0, LLOffset.X 1 and LiveWidth 5
                    // the strip ends at 6, past the wedge, so sigmaLive = 12 x (4 - 1) / 4 = 9;
                    // with LiveWidth 2 it is 12 x 2 / 4 = 6.
                    loadStart = Math.Max(WallStructureRef.GeoPts.LLOffset.X - WallStructureRef.GeoPts.GradeTop.X, 0.0);
                    if (WallStructureRef.GeoPts.LLOffset.X <= wedgeWidth)
                    {
                        if (WallStructureRef.GeoPts.LLOffset.X + WallStructureRef.Geometry.LiveWidth > wedgeWidth)
                            sigmaLive = liveLoad * (wedgeWidth - loadStart) / wedgeWidth;
                        else
                            sigmaLive = liveLoad * (WallStructureRef.GeoPts.LLOffset.X + WallStructureRef.Geometry.LiveWidth - loadStart) / wedgeWidth;
                    }

                    // The second live load follows the same rule with its own offset and width.
                    loadStart = Math.Max(WallStructureRef.GeoPts.LL2Offset.X - WallStructureRef.GeoPts.GradeTop.X, 0.0);
                    if (WallStructureRef.GeoPts.LL2Offset.X <= wedgeWidth)
                    {
                        if (WallStructureRef.GeoPts.LL2Offset.X + WallStructureRef.Geometry.LiveLoad2Width > wedgeWidth)
                            sigmaLive2 = liveLoad2 * (wedgeWidth - loadStart) / wedgeWidth;
                        else
                            sigmaLive2 = liveLoad2 * (WallStructureRef.GeoPts.LL2Offset.X + WallStructureRef.Geometry.LiveLoad2Width - loadStart) / wedgeWidth;
                    }

                    // The dead load follows the same rule with DLOffset and DeadWidth.
                    loadStart = Math.Max(WallStructureRef.GeoPts.DLOffset.X - WallStructureRef.GeoPts.GradeTop.X, 0.0);
                    if (WallStructureRef.GeoPts.DLOffset.X <= wedgeWidth)
                    {
                        if (WallStructureRef.GeoPts.DLOffset.X + WallStructureRef.Geometry.DeadWidth > wedgeWidth)
                            sigmaDead = deadLoad * (wedgeWidth - loadStart) / wedgeWidth;
                        else
                            sigmaDead = deadLoad * (WallStructureRef.GeoPts.DLOffset.X + WallStructureRef.Geometry.DeadWidth - loadStart) / wedgeWidth;
                    }

                    // The uniform load is measured from UniformOffset.X without subtracting
                    // GradeTop.X, and UniformWidth.X is used as the far end coordinate rather than
                    // as a width added to the offset.
                    loadStart = Math.Max(WallStructureRef.GeoPts.UniformOffset.X, 0.0);
                    if (WallStructureRef.GeoPts.UniformOffset.X <= wedgeWidth)
                    {
                        if (WallStructureRef.GeoPts.UniformWidth.X > wedgeWidth)
                            sigmaUniform = uniformLoad * (wedgeWidth - loadStart) / wedgeWidth;
                        else
                            sigmaUniform = uniformLoad * (WallStructureRef.GeoPts.UniformWidth.X - loadStart) / wedgeWidth;
                    }
                }
                else
                {
                    // On a slope the live-load start must be strictly inside the wedge. No second
                    // live-load value is computed on this path, so sigmaLive2 stays 0.
                    loadStart = Math.Max(WallStructureRef.GeoPts.LLOffset.X - WallStructureRef.GeoPts.GradeTop.X, 0.0);
                    if (WallStructureRef.GeoPts.LLOffset.X < wedgeWidth)
                    {
                        if (WallStructureRef.GeoPts.LLOffset.X + WallStructureRef.Geometry.LiveWidth > wedgeWidth)
                            sigmaLive = liveLoad * (wedgeWidth - loadStart) / wedgeWidth;
                        else
                            sigmaLive = liveLoad * (WallStructureRef.GeoPts.LLOffset.X + WallStructureRef.Geometry.LiveWidth - loadStart) / wedgeWidth;
                    }

                    loadStart = Math.Max(WallStructureRef.GeoPts.DLOffset.X - WallStructureRef.GeoPts.GradeTop.X, 0.0);
                    if (WallStructureRef.GeoPts.DLOffset.X <= wedgeWidth)
                    {
                        if (WallStructureRef.GeoPts.DLOffset.X + WallStructureRef.Geometry.DeadWidth > wedgeWidth)
                            sigmaDead = deadLoad * (wedgeWidth - loadStart) / wedgeWidth;
                        else
                            sigmaDead = deadLoad * (WallStructureRef.GeoPts.DLOffset.X + WallStructureRef.Geometry.DeadWidth - loadStart) / wedgeWidth;
                    }

                    // Here loadStart is the strip length, UniformWidth.X less UniformOffset.X. A
                    // strip ending past the wedge counts from its offset to wedgeWidth; otherwise
                    // the fraction is wedgeWidth less that length: offset 1, end 3 and wedgeWidth
                    // 4 give (4 - 2) / 4 = 0.5 of uniformLoad.
                    loadStart = Math.Max(WallStructureRef.GeoPts.UniformWidth.X - WallStructureRef.GeoPts.UniformOffset.X, 0.0);
                    if (WallStructureRef.GeoPts.UniformOffset.X <= wedgeWidth)
                    {
                        if (WallStructureRef.GeoPts.UniformWidth.X > wedgeWidth)
                            sigmaUniform = uniformLoad * (wedgeWidth - WallStructureRef.GeoPts.UniformOffset.X) / wedgeWidth;
                        else
                            sigmaUniform = uniformLoad * (wedgeWidth - loadStart) / wedgeWidth;
                    }

                    // surcharge of the sloping backfill over 0.7 H plus the facing depth
                    double slopeReach = 0.7 * WallStructureRef.Geometry.Ht + WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Length;
                    // slopeReach reads the last entry of WallBlocks, so that list must not be
                    // empty. A toe at or beyond the reach adds nothing; a slope still rising at
                    // the reach adds half its height there times the external unit weight; a slope
                    // that levels off earlier adds its triangle area plus the crest height times
                    // the remaining length less Util.ft_mt(1.0), averaged over toe to reach.
                    // Example: Ht 6 and block Length 0.3 give reach 4.5; toe 1, slope length 5,
                    // tan 0.5 and gamma 18 give 0.5 x 3.5 x 0.5 x 18 = 15.75.
                    if (WallStructureRef.GeoPts.SlopeToe.X >= slopeReach)
                        sigmaSlope = 0.0;
                    else if (WallStructureRef.Geometry.SlopeLength + WallStructureRef.GeoPts.SlopeToe.X >= slopeReach)
                        sigmaSlope = 0.5 * ((slopeReach - WallStructureRef.GeoPts.SlopeToe.X) * Math.Tan(WallStructureRef.Geometry.SlopeAngle)) * WallStructureRef.ExternalSoil.Gamma;
                    else
                        sigmaSlope = (0.5 * WallStructureRef.Geometry.SlopeLength * Math.Tan(WallStructureRef.Geometry.SlopeAngle) * WallStructureRef.Geometry.SlopeLength
                            + (WallStructureRef.GeoPts.SlopeOff.Y - WallStructureRef.GeoPts.GradeTop.Y) * (slopeReach - Util.ft_mt(1.0) - WallStructureRef.Geometry.SlopeLength))
                            / (slopeReach - WallStructureRef.GeoPts.SlopeToe.X) * WallStructureRef.ExternalSoil.Gamma;
                }

                // FKa turns each vertical stress into a horizontal one; every Tmax field on this
                // path is a stress sum times ka.
                double ka = WallStructureRef.InternalEP.FKa;
                if (!seismic)
                {
                    // Tmax_po drops the two live loads. With sigmaSoil 72, sigmaLive 9, sigmaDead
                    // 6 and ka 0.3: Tmax 26.1 and Tmax_po 23.4.
                    reinforcing.Tmax = (sigmaSoil + sigmaLive + sigmaLive2 + sigmaDead + sigmaSlope + sigmaUniform) * ka;
                    reinforcing.Tmax_po = (sigmaSoil + sigmaDead + sigmaSlope + sigmaUniform) * ka;

                    if (!CheckForWaterAboveBase(WallStructureRef))
                    {
                        reinforcing.Tmax_Pa = (sigmaSoil + sigmaSlope) * ka;
                        reinforcing.Tmax_Paw1 = 0.0;
                        reinforcing.Tmax_Paw2 = 0.0;
                        reinforcing.Tmax_Paw3 = 0.0;
                    }
                    else
                    {
                        reinforcing.Tmax_Pa = 0.0;
                        if (WallStructureRef.Geometry.DesignHt <= waterDepth)
                        {
                            reinforcing.Tmax_Paw1 = (sigmaSoilDry + sigmaSlope) * ka;
                            reinforcing.Tmax_Paw3 = 0.0;
                        }
                        else if (WallStructureRef.Geometry.DesignHt > waterDepth)
                        {
                            reinforcing.Tmax_Paw1 = (sigmaSoilDry + sigmaSlope) * ka;
                            reinforcing.Tmax_Paw3 = (sigmaSoilSubmerged + sigmaSlope) * ka;
                        }
                        // Tmax and Tmax_po are rebuilt here because sigmaSoil is 0 when water is
                        // present, so the sums above held no soil weight; below the water surface
                        // the slope term enters through both Tmax_Paw1 and Tmax_Paw3.
                        reinforcing.Tmax = reinforcing.Tmax_Paw1 + reinforcing.Tmax_Paw3 + (sigmaLive + sigmaLive2 + sigmaDead + sigmaUniform) * ka;
                        reinforcing.Tmax_po = reinforcing.Tmax_Paw1 + reinforcing.Tmax_Paw3 + (sigmaDead + sigmaUniform) * ka;
                    }

                    reinforcing.Tmax_Pasll = sigmaLive * ka;
                    reinforcing.Tmax_Pasll2 = sigmaLive2 * ka;
                    reinforcing.Tmax_Pasdl = sigmaDead * ka;
                    reinforcing.Tmax_PasUnformdl = sigmaUniform * ka;

                    reinforcing.Tult_Pasll = sigmaLive * ka;
                    reinforcing.Tult_Pasll2 = sigmaLive2 * ka;
                }
                else
                {
                    // The seismic sums match the static ones; with water present sigmaSoil is 0
                    // here, so these totals and the Paw fields below carry only the slope and
                    // surcharge terms.
                    reinforcing.Tmax = (sigmaSoil + sigmaLive + sigmaLive2 + sigmaDead + sigmaSlope + sigmaUniform) * ka;
                    reinforcing.Tmax_po = (sigmaSoil + sigmaDead + sigmaSlope + sigmaUniform) * ka;

                    if (!CheckForWaterAboveBase(WallStructureRef))
                    {
                        reinforcing.Tmax_Pa = (sigmaSoil + sigmaSlope) * ka;
                        reinforcing.Tmax_Paw1 = 0.0;
                        reinforcing.Tmax_Paw2 = 0.0;
                        reinforcing.Tmax_Paw3 = 0.0;
                    }
                    else
                    {
                        if (WallStructureRef.Geometry.DesignHt <= waterDepth)
                        {
                            reinforcing.Tmax_Paw1 = (sigmaSoil + sigmaSlope) * ka;
                            reinforcing.Tmax_Paw2 = 0.0;
                            reinforcing.Tmax_Paw3 = 0.0;
                            reinforcing.Tmax_Pa = reinforcing.Tmax_Paw1;
                        }
                        else if (WallStructureRef.Geometry.DesignHt > waterDepth)
                        {
                            reinforcing.Tmax_Paw1 = 0.0;
                            reinforcing.Tmax_Paw3 = (sigmaSoil + sigmaSlope) * ka;
                            reinforcing.Tmax_Pa = reinforcing.Tmax_Paw3;
                        }
                    }

                    reinforcing.Tmax_Pasll = sigmaLive * ka;
                    reinforcing.Tmax_Pasll2 = sigmaLive2 * ka;
                    reinforcing.Tmax_Pasdl = sigmaDead * ka;
                    reinforcing.Tmax_PasUnformdl = sigmaUniform * ka;

                    reinforcing.Tult_Pasll = sigmaLive * ka;
                    reinforcing.Tult_Pasll2 = sigmaLive2 * ka;

                    // As in the trial-wedge path, Srs_cn copies Tmax only for seismic runs.
                    reinforcing.Srs_cn = reinforcing.Tmax;
                }
            }
        }

        /// <summary>
        /// determines if calculations need to address the condition of water pressure occuring along a significant portion of the wal height.
        /// </summary>
        public static bool CheckForWaterAboveBase(WallStructure wallStructure)
        {
            // test if calculateions need to address the condition of water pressures occurring along a significant portion of the wall height
            bool aboveBase = false;



            // Both flags are required; Water without waterAboveFooting returns false and so keeps
            // every water term in CalcGridPressure at zero.
            if (wallStructure.Geometry.Water && wallStructure.Geometry.waterAboveFooting)
            {
                aboveBase = true;
            }

            return aboveBase;
        }

        /// <summary>
        /// Gets the vertical soil confinement burden.
        /// </summary>
        public override double GetConfinement(int idx)
        {
            double result, dPara, x1, dRetained;
            double LSlope_Soil = 0.0;
            double RSlope_Soil = 0.0;
            // The base burden is GetDepth at the layer's Y times the internal unit weight times
            // Le, the embedded length, so a layer with Le 0 gets no soil burden from this term.
            result = (GetDepth((double)WallStructureRef.Reinforcing[idx].ReinOrigin.Y) * WallStructureRef.InternalSoil.Gamma) * WallStructureRef.Reinforcing[idx].Le;
            x1 = WallStructureRef.Reinforcing[idx].ReinOrigin.Y;

            // dPara is where a plane rising from BottomBack at 45 degrees plus half of Phi (in
            // radians) meets the layer: Y over the tangent of that angle, plus BottomBack.X.
            // dRetained is the layer's far end.
            dPara = (x1 / Math.Tan(Util.Radians(45.0) + WallStructureRef.InternalSoil.Phi / 2.0)) + WallStructureRef.GeoPts.BottomBack.X;
            dRetained = WallStructureRef.Reinforcing[idx].ReinOrigin.X + WallStructureRef.Reinforcing[idx].Lngth;
            if (!(WallStructureRef.Geometry.SlopeAngle == 0.0))
            {
                // LSlope_Soil and RSlope_Soil are the slope soil heights above dPara and
                // dRetained. The right one takes the full rise when the end lies past the crest;
                // an end exactly at SlopeOff.X matches neither test and keeps 0.
                if (dPara > WallStructureRef.GeoPts.SlopeToe.X) LSlope_Soil = (dPara - WallStructureRef.GeoPts.SlopeToe.X) * Math.Tan(WallStructureRef.Geometry.SlopeAngle);
                else LSlope_Soil = 0.0;
                if (dRetained > WallStructureRef.GeoPts.SlopeToe.X && dRetained < WallStructureRef.GeoPts.SlopeOff.X)
                    RSlope_Soil = (dRetained - WallStructureRef.GeoPts.SlopeToe.X) * Math.Tan(WallStructureRef.Geometry.SlopeAngle);
                else if (dRetained > WallStructureRef.GeoPts.SlopeToe.X && dRetained > WallStructureRef.GeoPts.SlopeOff.X)
                    RSlope_Soil = WallStructureRef.GeoPts.SlopeOff.Y - WallStructureRef.GeoPts.SlopeToe.Y;

                // Slope soil is added as a trapezoid of the two heights over the span, plus a
                // rectangle of the full rise past the crest when the crest lies before dRetained.
                // Example: toe 1, tan 0.5, crest 6, dPara 2 and dRetained 5 give heights 0.5 and
                // 2, so 1.25 x 3 x external gamma.
                if (WallStructureRef.GeoPts.SlopeOff.X < dRetained)
                    result += ((((LSlope_Soil + RSlope_Soil) / 2.0) * (WallStructureRef.GeoPts.SlopeOff.X - dPara)) + ((dRetained - WallStructureRef.GeoPts.SlopeOff.X) * RSlope_Soil)) * WallStructureRef.ExternalSoil.Gamma;
                else
                    result += ((LSlope_Soil + RSlope_Soil) / 2.0) * (dRetained - dPara) * WallStructureRef.ExternalSoil.Gamma;


            }
            // Dead load is added only when its strip starts before dPara and ends past dRetained,
            // covering the whole span; a partial overlap adds nothing.
            if ((WallStructureRef.GeoPts.DLOffset.X < dPara) && (WallStructureRef.GeoPts.DLOffset.X + WallStructureRef.Geometry.DeadWidth > dRetained)) result += (dRetained - dPara) * WallStructureRef.Geometry.DeadLoad;
            return result;
        }

        /// <summary>
        /// calculate pullout resistance
        /// </summary>
        public override void CalcPullout(WallStructure wallStructure)
        {
            double U = 0.0;
            // The rho value for the current mode is checked first; zero shows an error and returns
            // before any layer is touched.
            if (wallStructure.Seismic.SeismicOn)
            {
                if (wallStructure.InternalEP.FRho_S == 0.0)
                {
                    MessageBox.Show("Internal rho is zero", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            else
            {
                if (wallStructure.InternalEP.FRho == 0.0)
                {
                    MessageBox.Show("Internal rho is zero", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            for (int k = 0; k < wallStructure.Reinforcing.Count; k++)
            {
                // Intermediate layers skip all pullout work; only the negative clamps below apply
                // to them.
                if (wallStructure.Reinforcing[k].Intermediate == false)
                {
                    if (wallStructure.CalcMode == TCalcMode.cmNewCalc)
                    {
                        // Le always ends as GetPastFp(k); SetGridPastFp runs first only for new
                        // calculations with batter plus tilt under 20 degrees, and its returned
                        // value is replaced at once.
                        if (wallStructure.Geometry.Batter + wallStructure.Geometry.Tilt < Util.Radians(20.0))
                        {
                            wallStructure.Reinforcing[k].Le = SetGridPastFp(k);
                            wallStructure.Reinforcing[k].Le = GetPastFp(k);
                        }
                        else
                        {
                            wallStructure.Reinforcing[k].Le = GetPastFp(k);
                        }
                    }
                    else
                    {
                        wallStructure.Reinforcing[k].Le = GetPastFp(k);
                    }

                    // A negative embedded length is clamped to 0, which makes the soil part of
                    // GetConfinement zero.
                    if (wallStructure.Reinforcing[k].Le < 0.0)
                    {
                        wallStructure.Reinforcing[k].Le = 0.0;
                    }
                    if (wallStructure.CalcMode == TCalcMode.cmNewCalc)
                    {
                        // U carries across layers, so after this loop layer k has the longest
                        // length seen so far among all layers.
                        if (GlobalVar.Preferences.MakeGridsEqualLength)
                        {
                            foreach (Reinforcing r in wallStructure.Reinforcing)
                            {
                                if (r.Lngth > U)
                                {
                                    U = r.Lngth;
                                }
                                wallStructure.Reinforcing[k].Lngth = U;
                            }
                        }
                    }

                    var normalLoad = GetConfinement(k);

                    if (!wallStructure.Seismic.SeismicOn)
                    {
                        // Pullout counts friction on both faces: 2 x N x tan(Phi) x Ci. With N 50,
                        // Phi 30 degrees and Ci 0.8 this is about 46.2. Seismic runs store it in
                        // SPullout instead.
                        wallStructure.Reinforcing[k].Pullout = 2.0 * normalLoad * Math.Tan(wallStructure.InternalSoil.Phi) * wallStructure.Reinforcing[k].Ci;
                    }
                    else
                    {
                        wallStructure.Reinforcing[k].SPullout = 2.0 * normalLoad * Math.Tan(wallStructure.InternalSoil.Phi) * wallStructure.Reinforcing[k].Ci;
                    }
                    // A nonpositive Tmax is replaced by 1.0 before the checks below.
                    if (wallStructure.Reinforcing[k].Tmax <= 0.0)
                    {
                        wallStructure.Reinforcing[k].Tmax = 1.0;
                    }

                    // Lengthening runs only for new calculations with no fixed length. Each step
                    // adds Increment and recomputes Le, confinement and pullout, until Pullout /
                    // Tmax_Pa reaches IFoS.Pullout or Pullout reaches Ltds. Example: Pullout 30,
                    // Tmax_Pa 20 and IFoS 1.5 give a ratio of 1.5, so no step is taken. A Tmax_Pa
                    // of 0 gives an infinite or NaN ratio, the test is false, and the layer is not
                    // lengthened.
                    if (wallStructure.CalcMode == TCalcMode.cmNewCalc && wallStructure.Geometry.FixedLen == 0.0)
                    {
                        if ((wallStructure.Reinforcing[k].Pullout / wallStructure.Reinforcing[k].Tmax_Pa < wallStructure.IFoS.Pullout)
                                && (wallStructure.Reinforcing[k].Pullout < wallStructure.Reinforcing[k].Ltds))
                        {
                            while ((wallStructure.Reinforcing[k].Pullout / wallStructure.Reinforcing[k].Tmax_Pa < wallStructure.IFoS.Pullout)
                                && (wallStructure.Reinforcing[k].Pullout < wallStructure.Reinforcing[k].Ltds))
                            {
                                wallStructure.Reinforcing[k].Lngth += wallStructure.Geometry.Increment;
                                wallStructure.Reinforcing[k].Le = GetPastFp(k);

                                normalLoad = GetConfinement(k);

                                wallStructure.Reinforcing[k].Pullout = 2.0 * normalLoad * Math.Tan(wallStructure.InternalSoil.Phi) * wallStructure.Reinforcing[k].Ci;
                                if (k == wallStructure.Reinforcing.Count - 1)
                                {
                                    WallStructureRef.ResultData.FreinLength = wallStructure.Reinforcing[k].Lngth;
                                }
                                // Beyond four times the wall height the run stops with a message;
                                // later layers, the FreinLength update and the Alpha scaling below
                                // are then skipped.
                                if (wallStructure.Reinforcing[k].Lngth > 4.0 * wallStructure.Geometry.Ht)
                                {
                                    MessageBox.Show("Reinforcement lengths > 4 times the height, " + Environment.NewLine + "Check the data");
                                    return;
                                }
                                if (wallStructure.CalcMode == TCalcMode.cmNewCalc)
                                {
                                    if (GlobalVar.Preferences.MakeGridsEqualLength)
                                    {
                                        // With equal lengths every layer, including ones already
                                        // checked, takes layer k's new length.
                                        foreach (Reinforcing r in wallStructure.Reinforcing)
                                        {
                                            r.Lngth = wallStructure.Reinforcing[k].Lngth;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without lengthening, Pullout is still computed from the final normal
                        // load.
                        wallStructure.Reinforcing[k].Pullout = 2.0 * normalLoad * Math.Tan(wallStructure.InternalSoil.Phi) * wallStructure.Reinforcing[k].Ci;
                    }
                    if (wallStructure.Seismic.SeismicOn)
                    {
                        wallStructure.Reinforcing[k].SPullout = 2.0 * normalLoad * Math.Tan(wallStructure.InternalSoil.Phi) * wallStructure.Reinforcing[k].Ci;
                    }
                    // NormalPullout keeps the confinement behind the stored pullout.
                    wallStructure.Reinforcing[k].NormalPullout = normalLoad;
                }


                // Negative values are clamped for every layer, intermediate ones included.
                if (wallStructure.Reinforcing[k].Pullout < 0.0)
                {
                    wallStructure.Reinforcing[k].Pullout = 0.0;
                }
                if (wallStructure.Reinforcing[k].SPullout < 0.0)
                {
                    wallStructure.Reinforcing[k].SPullout = 0.0;
                }
            }
            // In the equal-length new-calculation mode, FreinLength takes the longest layer,
            // after any lengthening for pullout.
            if (wallStructure.CalcMode == TCalcMode.cmNewCalc && GlobalVar.Preferences.MakeGridsEqualLength)
            {
                wallStructure.ResultData.FreinLength = wallStructure.Reinforcing.Max(r => r.Lngth);
            }
            else
            {
                // Otherwise FreinLength is the last layer's length.
                wallStructure.ResultData.FreinLength = wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].Lngth;
            }
            foreach (Reinforcing r in wallStructure.Reinforcing)
            {
                // Alpha scales the pullout once, after all lengthening, so the loop above compared
                // unscaled pullout with Tmax_Pa.
                r.Pullout *= r.Alpha;
                if (wallStructure.Seismic.SeismicOn)
                    r.SPullout *= r.Alpha;
            }
        }

        /// <summary>
        /// calculates the sliding resistance between each grid and the soil
        /// </summary>
        public override bool CalcSlidingRein()
        {
            // The base sliding check runs first; its result is combined with this per-layer check
            // at the end.
            bool result = base.CalcSlidingRein();

            double resist = 0.0;
            double Load = 0.0;
            // contactResist starts at 1000 so the minimum below picks the lowest layer ratio; with
            // no layers it stays 1000.
            double contactResist = 1000;

            if (WallStructureRef.Seismic.SeismicOn)
            {
                // Only seismic runs recompute the ratios, from the last layer to the first; each
                // layer's reactions are taken at its Y and current length before GetNormal.
                for (int k = WallStructureRef.Reinforcing.Count - 1; k >= 0; k--)
                {
                    CalcReactions(WallStructureRef.Reinforcing[k].ReinOrigin.Y, WallStructureRef.Reinforcing[k].Lngth);
                    var normalLoad = GetNormal(k);
                    resist = normalLoad * Math.Tan(WallStructureRef.InternalSoil.Phi) * WallStructureRef.Reinforcing[k].Cd;

                    // Face shear from GetShear is added unless the preference excludes it.
                    if (!GlobalVar.Preferences.ExcludeFaceShear)
                        resist += GetShear(k);

                    double Tilt_PaSoil = WallStructureRef.ExternalEP.FPa * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                    double Tilt_PaeSoil = WallStructureRef.ExternalEP.FPae * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                    double Tilt_PaSdLoads = WallStructureRef.ExternalEP.FPaS * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                    double Tilt_PaSd2Loads = WallStructureRef.ExternalEP.FPaSD * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                    double Tilt_PacFacing = WallStructureRef.ExternalEP.FPaC * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);

                    // The driving load is the horizontal part, by the cosine of ResultAngle, of
                    // FPa, half of FPae and both surcharge resultants, less the facing resultant
                    // FPaC.
                    Load = Tilt_PaSoil + (Tilt_PaeSoil / 2.0) + Tilt_PaSdLoads + Tilt_PaSd2Loads - Tilt_PacFacing;

                    // Lengthening runs only for new calculations with positive Load and no fixed
                    // length, until resist / Load reaches 1.
                    if (WallStructureRef.CalcMode == TCalcMode.cmNewCalc && Load > 0.0 && WallStructureRef.Geometry.FixedLen <= 0)
                    {
                        while ((resist / Load) < 1.0)
                        {
                            WallStructureRef.Reinforcing[k].Lngth += WallStructureRef.Geometry.Increment;
                            LengthenReinforcing(k, WallStructureRef.Geometry.Increment);
                            // The check reads both FreinLength and the layer length; passing four
                            // times Ht ends the check with false.
                            if (WallStructureRef.ResultData.FreinLength > (4.0 * WallStructureRef.Geometry.Ht) || WallStructureRef.Reinforcing[k].Lngth > (4.0 * WallStructureRef.Geometry.Ht))
                            {
                                MessageBox.Show("Length exceeds 4 x height, aborting calculation");
                                return false;
                            }
                            CalcReactions(WallStructureRef.Reinforcing[k].ReinOrigin.Y, WallStructureRef.Reinforcing[k].Lngth);
                            normalLoad = GetNormal(k);
                            // Inside the loop resistance is split by Rc: the Rc share uses Cd, the
                            // rest uses full soil friction. With Rc 0.8, N 100, tan(Phi) 0.577 and
                            // Cd 0.9 this is 41.5 + 11.5 = 53.1.
                            resist = WallStructureRef.Geometry.Rc * normalLoad * Math.Tan(WallStructureRef.InternalSoil.Phi) * WallStructureRef.Reinforcing[k].Cd;
                            resist += ((1.0 - WallStructureRef.Geometry.Rc) * normalLoad) * Math.Tan(WallStructureRef.InternalSoil.Phi);
                            if (!GlobalVar.Preferences.ExcludeFaceShear)
                                resist += GetShear(k);

                            Tilt_PaSoil = WallStructureRef.ExternalEP.FPa * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                            Tilt_PaeSoil = WallStructureRef.ExternalEP.FPae * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                            Tilt_PaSdLoads = WallStructureRef.ExternalEP.FPaS * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                            Tilt_PaSd2Loads = WallStructureRef.ExternalEP.FPaSD * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                            Tilt_PacFacing = WallStructureRef.ExternalEP.FPaC * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);

                            Load = Tilt_PaSoil + (Tilt_PaeSoil / 2.0) + Tilt_PaSdLoads + Tilt_PaSd2Loads - Tilt_PacFacing;
                        }
                    }
                    // With Load 0 this ratio is infinite or NaN.
                    WallStructureRef.Reinforcing[k].SeisOFoS.SlidingRein = resist / Load;
                }
            }
            // In non-seismic runs the SlidingRein values are those already held, since nothing
            // above changes them.
            foreach (var r in WallStructureRef.Reinforcing)
                if (r.SeisOFoS.SlidingRein < contactResist)
                    contactResist = r.SeisOFoS.SlidingRein;

            // A failed base check returns false; otherwise every layer ratio must be at least 1.
            if (result)
                return contactResist >= 1.0;
            else
                return result;
        }
    }
}

/*
 * Lays out the reinforcing layers of a reinforced wall and computes the LRFD internal and seismic
 * checks on them. SetGridLayout builds the WallStructureRef.Reinforcing list from the top layer
 * down, or re-tests an existing list, and tests each layer as it goes. The list is ordered from
 * the highest elevation to the lowest, and the intermediate-length, confinement and pullout
 * helpers rely on that order when they look at the next layer below. Shared state lives in
 * WallStructureRef (Geometry, GeoPts, ResultData, the factor-of-safety records) and in the fields
 * Idx, LayerDepth, BlockHt and the spacings, which SetGridLayout updates between calls.
 * SetSeismicSlidingLength reruns the whole force chain each time it lengthens the reinforcing.
 */
using CydaZo.Routines;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
namespace CydaZo
{
    public partial class ReinforcedDesignLRFD : ReinforcedDesign
    {

        /// <summary>
        /// In new-calc mode, replaces the reinforcing list with generated layers spaced down the
        /// wall. In any other mode, re-tests the layers already there. When a required grid or list
        /// is missing it shows a message and returns, leaving the existing list unchanged.
        /// </summary>
        public virtual void SetGridLayout(double refHeight)
        {
            // The layer loop below runs only while Abort is false, so it is cleared first.
            Abort = false;
            // Every spacing and elevation below is a whole or fractional multiple of BlockHt.
            if (WallStructureRef.WallBlocks.Count > 0)
            {
                BlockHt = Routines.Routines.GetBlockHeight();
            }
            else
            {
                BlockHt = Util.ft_mt(0);
            }
            // For the vendor matched by this name check, spacing is snapped to whole blocks.
            // Example: MaxGridSpacing 0.75 and BlockHt 0.2 give 3.75, which rounds to 4, so the
            // spacing is 0.8. The top layer sits with no offset.
            if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS"))
            {
                if (WallStructureRef.Geometry.OverrideSpacing)
                {
                    WMaxSpacing = (Math.Round(WallStructureRef.Geometry.MaxGridSpacing / BlockHt, 0) * BlockHt);
                }
                else
                {
                    WMaxSpacing = BlockHt;
                }
                TopSpacing = 0;
                LayerSpacing = WMaxSpacing;
            }
            else
            {
                // For other vendors the top offset is one block for one vendor pair or for tall
                // blocks, and two blocks when a block is shorter than Util.ft_mt(1).
                if ((GlobalVar.GridVendor == "Tensar") && (GlobalVar.BlockVendor.CompanyName == "ReCon"))
                {
                    TopSpacing = BlockHt;
                }
                else if (BlockHt < Util.ft_mt(1))
                {
                    TopSpacing = 2 * BlockHt;
                }
                else
                {
                    TopSpacing = BlockHt;
                }
                LayerSpacing = (WMaxSpacing / BlockHt) * BlockHt;
            }
            // Idx tracks the index of the last layer added, and every later per-layer write
            // addresses the list through it.
            Idx = 0;
            // New calculations need a primary grid. Re-checks need an existing list.
            if (WallStructureRef.CalcMode == TCalcMode.cmNewCalc)
            {
                if (PrimGrid == null)
                {
                    MessageBox.Show("no primary reinforcing selected");
                    return;
                }
            }
            else
            {
                if (WallStructureRef.Reinforcing.Count == 0)
                {
                    MessageBox.Show("No reinforcing exists in design");
                    return;
                }
            }
            if (WallStructureRef.CalcMode == TCalcMode.cmNewCalc)
            {
                // The first layer uses the highest grid that is set, checked in the order third,
                // then secondary, then primary. _tmpReinforcing keeps that grid as the template
                // that every lower layer is copied from. Each chosen grid takes the wall's Rc
                // before it is copied.
                WallStructureRef.Reinforcing = new System.Collections.Generic.List<Reinforcing>();
                if (ThirdGrid != null)
                {
                    ThirdGrid.Rc = WallStructureRef.Geometry.Rc;
                    WallStructureRef.Reinforcing.Add(new Reinforcing(ThirdGrid));
                    WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count - 1].IsOnBlockLayer = true;
                    _tmpReinforcing = ThirdGrid;
                }
                else if (SecGrid != null)
                {
                    SecGrid.Rc = WallStructureRef.Geometry.Rc;
                    WallStructureRef.Reinforcing.Add(new Reinforcing(SecGrid));
                    WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count - 1].IsOnBlockLayer = true;
                    _tmpReinforcing = SecGrid;
                }
                else if (PrimGrid != null)
                {
                    PrimGrid.Rc = WallStructureRef.Geometry.Rc;
                    WallStructureRef.Reinforcing.Add(new Reinforcing(PrimGrid));
                    WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count - 1].IsOnBlockLayer = true;
                    _tmpReinforcing = PrimGrid;
                }
                if (WallStructureRef.Reinforcing.Count == 0)
                {
                    MessageBox.Show("No reinforcing has been added to the list");
                }
                else
                {
                    double lHt;
                    // Sets the elevation of the top layer. Example for the first vendor: Ht 3.0,
                    // TopSpacing 0.5 and BlockHt 0.25 give (2.5/0.25 = 10 blocks) minus half a
                    // block, which is 2.375. Otherwise the code truncates 3.0/0.25 to 12 blocks
                    // and drops one block, giving 2.75.
                    if (GlobalVar.BlockVendor.CompanyName == "LockLoad")
                    {
                        lHt = Math.Round((WallStructureRef.Geometry.Ht - TopSpacing) / BlockHt, 0) * BlockHt - BlockHt / 2;
                    }
                    else
                    {
                        double dummy = System.Math.Truncate(WallStructureRef.Geometry.Ht / BlockHt) * BlockHt;
                        lHt = System.Math.Truncate(WallStructureRef.Geometry.Ht / BlockHt) * BlockHt - BlockHt;

                    }
                    // The length check keeps Substring(7, 1) in range. When that character
                    // matches, the top layer drops by a further half block.
                    if ((GlobalVar.BlockVendor.CompanyName != "") && (new string(GlobalVar.BlockVendor.CompanyName.Take(5).ToArray()) == "ReCon"))
                    {
                        if ((GlobalVar.GridVendor.Length > 7) && (GlobalVar.GridVendor.Substring(7, 1) == "R"))
                        {
                            lHt -= BlockHt / 2;
                        }
                    }
                    // The X offset is elevation times tan(Alpha − π/2), which places the origin on
                    // the inclined face line. Every layer starts with the current FreinLength.
                    WallStructureRef.Reinforcing[0].ReinOrigin = new PointF((float)(lHt * Math.Tan(WallStructureRef.Geometry.Alpha - Math.PI / 2)), (float)(lHt));
                    WallStructureRef.Reinforcing[0].Lngth = WallStructureRef.ResultData.FreinLength;
                    // Reactions are calculated for the top layer only. Lower layers use
                    // CalcGeometry instead.
                    CalcReactions(WallStructureRef.Reinforcing[0].ReinOrigin.Y, WallStructureRef.Reinforcing[0].Lngth);
                    LayerDepth = GetDepth((double)(WallStructureRef.Reinforcing[0].ReinOrigin.Y));
                    // A failed layer test ends the layout, and the list keeps the layers placed so
                    // far.
                    if (!TestLayer())
                    {
                        return;
                    }
                    LayerDepth += LayerSpacing;
                    // Adds layers while the depth stays more than a quarter block above the base.
                    // With Ht 3.0 and BlockHt 0.25, the loop stops once the depth exceeds 2.9375.
                    while (LayerDepth <= WallStructureRef.Geometry.Ht - 0.25 * BlockHt && !Abort)
                    {
                        Idx += 1;
                        // Each new layer is a copy of the template grid. Its elevation is the wall
                        // height minus the current depth.
                        WallStructureRef.Reinforcing.Add(new Reinforcing(_tmpReinforcing));
                        WallStructureRef.Reinforcing[Idx].Lngth = WallStructureRef.ResultData.FreinLength;
                        WallStructureRef.Reinforcing[Idx].ReinOrigin = new PointF((float)((WallStructureRef.Geometry.Ht - LayerDepth) * Math.Tan(WallStructureRef.Geometry.Alpha - Math.PI / 2)), (float)(WallStructureRef.Geometry.Ht - LayerDepth));
                        WallStructureRef.Reinforcing[Idx].IsOnBlockLayer = true;
                        CalcGeometry(LayerDepth, WallStructureRef.Reinforcing[Idx].Lngth);
                        if (!TestLayer())
                        {
                            return;
                        }
                        LayerDepth += LayerSpacing;
                        // For the name-checked vendor, once the depth reaches the full height, one
                        // more layer is placed at origin (0, 0), which is the base, and it is
                        // tested like the others.
                        if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS") && LayerDepth >= WallStructureRef.Geometry.Ht)
                        {
                            Idx += 1;
                            WallStructureRef.Reinforcing.Add(new Reinforcing(_tmpReinforcing));
                            WallStructureRef.Reinforcing[Idx].Lngth = WallStructureRef.ResultData.FreinLength;
                            WallStructureRef.Reinforcing[Idx].ReinOrigin = new PointF(0, 0);
                            WallStructureRef.Reinforcing[Idx].Rc = WallStructureRef.Geometry.Rc;
                            WallStructureRef.Reinforcing[Idx].IsOnBlockLayer = true;
                            CalcGeometry(LayerDepth, WallStructureRef.Reinforcing[Idx].Lngth);
                            if (!TestLayer())
                            {
                                return;
                            }
                        }
                    }
                    // Skips the extra low layer when the remaining gap fits within WMaxSpacing and
                    // at least one of three conditions holds: there is only one layer, the vendor
                    // is the name-checked one, or the last layer already sits within two blocks of
                    // the base. Rounding to two decimals keeps float noise out of that comparison.
                    if (WallStructureRef.Geometry.Ht - LayerDepth <= WMaxSpacing && (WallStructureRef.Reinforcing.Count <= 1 || Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS") || Math.Round(WallStructureRef.Reinforcing[Idx].ReinOrigin.Y, 2) <= Math.Round(2 * BlockHt, 2)))
                    {
                        return;
                    }
                    // TmpHt is the last layer's elevation counted in blocks. Two blocks or fewer
                    // ends the layout.
                    TmpHt = (WallStructureRef.Reinforcing[Idx].ReinOrigin.Y) / BlockHt;
                    if (TmpHt <= 2)
                    {
                        return;
                    }
                    Idx += 1;
                    // With two or more layers, the extra layer is a copy of the last one placed
                    // one block above the base. Its X offset uses tan(Batter + Tilt).
                    if (Idx > 1)
                    {
                        WallStructureRef.Reinforcing.Add(new Reinforcing(WallStructureRef.Reinforcing[Idx - 1]));
                        WallStructureRef.Reinforcing[Idx].ReinOrigin = new PointF((float)(Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt) * BlockHt), (float)(BlockHt));
                        WallStructureRef.Reinforcing[Idx].Lngth = WallStructureRef.ResultData.FreinLength;
                        WallStructureRef.Reinforcing[Idx].Rc = WallStructureRef.Geometry.Rc;
                        WallStructureRef.Reinforcing[Idx].IsOnBlockLayer = true;
                    }
                    else
                    {
                        // With a single layer, the PrimGrid instance itself is added, so the
                        // origin, length and Rc set below are written to that object.
                        WallStructureRef.Reinforcing.Add(PrimGrid);
                        // Convert.ToInt16 rounds the block count to the nearest whole number,
                        // which puts this layer near two-thirds of the wall height. Example: Ht
                        // 3.0 and BlockHt 0.25 give 8 blocks, so the elevation is 2.0.
                        double a = Convert.ToInt16(2f / 3f * WallStructureRef.Geometry.Ht / BlockHt) * BlockHt;
                        WallStructureRef.Reinforcing[Idx].ReinOrigin = new PointF((float)(Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt) * a), (float)(a));
                        WallStructureRef.Reinforcing[Idx].Lngth = WallStructureRef.ResultData.FreinLength;
                        WallStructureRef.Reinforcing[Idx].Rc = WallStructureRef.Geometry.Rc;
                        WallStructureRef.Reinforcing[Idx].IsOnBlockLayer = true;
                    }
                    // This is the last step, so the test result is not checked.
                    TestLayer();
                }
            }
            else
            {
                // Re-check mode tests every existing layer in turn and ignores the results, so all
                // layers are tested even after a failure.
                Idx = 0;
                while (Idx < WallStructureRef.Reinforcing.Count)
                {
                    LayerDepth = GetDepth(WallStructureRef.Reinforcing[Idx].ReinOrigin.Y);
                    TestLayer();
                    Idx += 1;
                }
            }
        }

        /// <summary>
        /// Returns 0 in this design. Pressures here come from CalcReactions through
        /// CalcExtGridPressure.
        /// </summary>
        public override double CalcGridPressure(double height, bool seismic)
        {
            return 0;
        }

        public override void CalcExtGridPressure(double height, double length)
        {
            CalcReactions(height, length);
        }

        /// <summary>
        /// The comparison is strict, so a tension equal to Design fails.
        /// </summary>
        public override bool TensionOk(double tens)
        {
            return tens < Design;
        }

        public override bool TensionSOk(double tens)
        {
            return tens < TsDesign;
        }

        /// <summary>
        /// Returns how far the layer reaches past the failure plane, measured over the band between
        /// this layer and the next one below. lTerm is the X of the layer's end. right is where the
        /// failure plane crosses, found from that band height divided by tan(FRho), offset by
        /// BottomBack.X. Example: elevations 2.0 and 1.5 with FRho = 60° give 0.5/1.732 ≈ 0.289
        /// plus BottomBack.X.
        /// </summary>
        public override double GetIntermediatePastFp(int idx)
        {
            double left;
            double right;
            double gridDepth;
            double lTerm;

            left = 0.0;
            right = 0.0;
            gridDepth = WallStructureRef.Reinforcing[idx].ReinOrigin.Y;
            lTerm = WallStructureRef.Reinforcing[idx].Lngth + gridDepth * Math.Tan(WallStructureRef.Geometry.Alpha - Math.PI / 2);
            // The lowest layer has no layer below it, so the band runs from its own elevation down
            // to the base.
            if (idx < WallStructureRef.Reinforcing.Count - 1)
            {
                right = (WallStructureRef.Reinforcing[idx].ReinOrigin.Y - WallStructureRef.Reinforcing[idx + 1].ReinOrigin.Y) / Math.Tan(WallStructureRef.InternalEP.FRho) + WallStructureRef.GeoPts.BottomBack.X;
            }
            else
            {
                right = WallStructureRef.Reinforcing[idx].ReinOrigin.Y / Math.Tan(WallStructureRef.InternalEP.FRho) + WallStructureRef.GeoPts.BottomBack.X;
            }
            left = lTerm - right;
            return left;
        }

        /// <summary>
        /// Returns the layer length in front of the failure plane, as the plane's offset (lRight)
        /// minus the face offset (lTerm). The band height is chosen by position in the list. The
        /// second-to-last layer uses its own elevation. Layers higher up measure to the layer two
        /// below when that layer is on a block layer, otherwise to the layer three below. When
        /// neither applies, or for the last layer, the band runs to the base and BottomBack.X is
        /// added.
        /// </summary>
        public override double GetIntermediateInFrontFp(int idx)
        {
            double left;
            double lRight;
            double gridDepth;
            double lTerm;

            left = 0.0;
            lRight = 0.0;
            gridDepth = WallStructureRef.Reinforcing[idx].ReinOrigin.Y;
            lTerm = 0.0;
            if (idx == WallStructureRef.Reinforcing.Count - 2)
            {
                lTerm = WallStructureRef.Reinforcing[idx].ReinOrigin.Y * Math.Tan(WallStructureRef.Geometry.Batter);
                lRight = WallStructureRef.Reinforcing[idx].ReinOrigin.Y / Math.Tan(WallStructureRef.InternalEP.FRho);
            }
            else if (idx < WallStructureRef.Reinforcing.Count - 2)
            {
                if (WallStructureRef.Reinforcing[idx + 2].IsOnBlockLayer)
                {
                    lTerm = (WallStructureRef.Reinforcing[idx].ReinOrigin.Y - WallStructureRef.Reinforcing[idx + 2].ReinOrigin.Y) * Math.Tan(WallStructureRef.Geometry.Batter);
                    lRight = (WallStructureRef.Reinforcing[idx].ReinOrigin.Y - WallStructureRef.Reinforcing[idx + 2].ReinOrigin.Y) / Math.Tan(WallStructureRef.InternalEP.FRho);
                }
                else if (idx < WallStructureRef.Reinforcing.Count - 3)
                {
                    lTerm = (WallStructureRef.Reinforcing[idx].ReinOrigin.Y - WallStructureRef.Reinforcing[idx + 3].ReinOrigin.Y) * Math.Tan(WallStructureRef.Geometry.Batter);
                    lRight = (WallStructureRef.Reinforcing[idx].ReinOrigin.Y - WallStructureRef.Reinforcing[idx + 3].ReinOrigin.Y) / Math.Tan(WallStructureRef.InternalEP.FRho);
                }
                else
                {
                    lTerm = WallStructureRef.Reinforcing[idx].ReinOrigin.Y * Math.Tan(WallStructureRef.Geometry.Batter);
                    lRight = WallStructureRef.Reinforcing[idx].ReinOrigin.Y / Math.Tan(WallStructureRef.InternalEP.FRho) + WallStructureRef.GeoPts.BottomBack.X;
                }
            }
            else
            {
                lRight = WallStructureRef.Reinforcing[idx].ReinOrigin.Y / Math.Tan(WallStructureRef.InternalEP.FRho) + WallStructureRef.GeoPts.BottomBack.X;
            }
            left = lRight - lTerm;
            return left;
        }

        /// <summary>
        /// Returns the normal force holding a layer over its resisting length. It sums four parts:
        /// the fill overburden, a buoyancy correction below the water level, a sloped-backfill
        /// trapezoid and a dead-load strip. Only the first part depends on LeLocal. The slope and
        /// dead-load parts span from the failure-plane crossing intfri to the layer end slopeto.
        /// </summary>
        public override double GetintermediateConfinement(WallStructure wallStructure, int idx)
        {
            double gridConf = 0;
            double intfri;
            double ldRight, ldLeft, ldWidth;
            double fri;
            fri = wallStructure.InternalEP.FRho;
            {
                // Block-layer grids use LeLocal alone. Other grids take the smaller of the forces
                // over LeLocal and over LeLocalInFront.
                if (wallStructure.Reinforcing[idx].IsOnBlockLayer)
                {
                    gridConf = GetDepth(wallStructure.Reinforcing[idx].ReinOrigin.Y) * wallStructure.InternalSoil.Gamma * wallStructure.Reinforcing[idx].LeLocal;
                }
                else
                {
                    gridConf = Math.Min(GetDepth(wallStructure.Reinforcing[idx].ReinOrigin.Y) * wallStructure.InternalSoil.Gamma * wallStructure.Reinforcing[idx].LeLocal, GetDepth(wallStructure.Reinforcing[idx].ReinOrigin.Y) * wallStructure.InternalSoil.Gamma * wallStructure.Reinforcing[idx].LeLocalInFront);
                }
                if (wallStructure.Geometry.Water)
                {
                    double waterElev = wallStructure.GeoPts.W_ElevMSEBack.Y;
                    // Below the water level, the moist unit weight over the submerged height is
                    // replaced by the buoyant weight (GammaSat − GammaWater). The intermediate
                    // value is clamped at zero. Example: submerged height 0.5, Gamma 18, LeLocal 1
                    // and 36 from depth give 36 − 9 = 27, plus 0.5 × (GammaSat − GammaWater).
                    if (wallStructure.Reinforcing[idx].ReinOrigin.Y < waterElev)
                    {
                        gridConf -= (waterElev - wallStructure.Reinforcing[idx].ReinOrigin.Y) * wallStructure.InternalSoil.Gamma * wallStructure.Reinforcing[idx].LeLocal;
                        if (gridConf < 0)
                        {
                            gridConf = 0;
                        }
                        gridConf += (waterElev - wallStructure.Reinforcing[idx].ReinOrigin.Y) * ((wallStructure.InternalSoil.GammaSat - GlobalVar.GammaWater) * wallStructure.Reinforcing[idx].LeLocal);
                    }
                }
            }
            intfri = 0;
            double hs = 0;
            // The failure-plane crossing is found the same way as in GetIntermediatePastFp, using
            // the band to the next layer below, or down to the base for the last layer.
            if (idx < wallStructure.Reinforcing.Count - 1)
            {
                hs = wallStructure.Reinforcing[idx].ReinOrigin.Y - wallStructure.Reinforcing[idx + 1].ReinOrigin.Y;
                intfri = hs / Math.Tan(fri) + wallStructure.GeoPts.BottomBack.X;
            }
            else
            {
                hs = wallStructure.Reinforcing[idx].ReinOrigin.Y;
                intfri = hs / Math.Tan(fri) + wallStructure.GeoPts.BottomBack.X;
            }
            var slopeto = wallStructure.Reinforcing[idx].ReinOrigin.X + wallStructure.Reinforcing[idx].Lngth;
            // The slope surcharge applies only when the slope starts before the reinforcement's
            // top end and the slope angle is not zero. The surcharge is the mean of the fill
            // heights at intfri and at slopeto, times the width between them, times the external
            // unit weight.
            if ((wallStructure.GeoPts.SlopeToe.X < wallStructure.GeoPts.CalcReinEndTop.X) && !(wallStructure.Geometry.SlopeAngle == 0))
            {
                double lTerm_1 = (intfri - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
                double lTerm_2;
                // Past the crest (SlopeOff) the fill height stops growing, so it is capped at the
                // full rise from toe to crest.
                if (slopeto < wallStructure.GeoPts.SlopeOff.X)
                {
                    lTerm_2 = (slopeto - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
                }
                else
                {
                    lTerm_2 = (wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.SlopeToe.Y);
                }
                gridConf += (((lTerm_1 + lTerm_2) / 2) * (slopeto - intfri) * wallStructure.ExternalSoil.Gamma);
            }
            // The dead load counts only over the overlap of its strip [DLOffset.X, DLOffset.X +
            // DeadWidth] with [intfri, slopeto]. Example: offset 1, width 2, intfri 1.5 and
            // slopeto 4 give 3 − 1.5 = 1.5 × DeadLoad. An overlap of zero or less adds nothing.
            if (wallStructure.GeoPts.DLOffset.X < intfri)
            {
                ldRight = intfri;
            }
            else
            {
                ldRight = wallStructure.GeoPts.DLOffset.X;
            }
            if (slopeto > wallStructure.GeoPts.DLOffset.X + wallStructure.Geometry.DeadWidth)
            {
                ldLeft = wallStructure.GeoPts.DLOffset.X + wallStructure.Geometry.DeadWidth;
            }
            else
            {
                ldLeft = slopeto;
            }
            ldWidth = ldLeft - ldRight;
            if (ldWidth > 0)
                gridConf += (ldWidth * wallStructure.Geometry.DeadLoad);

            return gridConf;
        }

        /// <summary>
        /// Matches GetintermediateConfinement step for step, except the overburden and water terms
        /// always use LeLocalInFront, with no block-layer branch.
        /// </summary>
        public override double GetintermediateConfinementInFront(WallStructure wallStructure, int idx)
        {
            double gridConf;
            double intfri;
            double ldRight, ldLeft, ldWidth;
            double fri;
            fri = wallStructure.InternalEP.FRho;
            gridConf = GetDepth(wallStructure.Reinforcing[idx].ReinOrigin.Y) * wallStructure.InternalSoil.Gamma * wallStructure.Reinforcing[idx].LeLocalInFront;
            if (wallStructure.Geometry.Water)
            {
                double waterElev = wallStructure.GeoPts.W_ElevMSEBack.Y;
                if (wallStructure.Reinforcing[idx].ReinOrigin.Y < waterElev)
                {
                    gridConf -= (waterElev - wallStructure.Reinforcing[idx].ReinOrigin.Y) * wallStructure.InternalSoil.Gamma * wallStructure.Reinforcing[idx].LeLocalInFront;
                    if (gridConf < 0)
                    {
                        gridConf = 0;
                    }
                    gridConf += (waterElev - wallStructure.Reinforcing[idx].ReinOrigin.Y) * ((wallStructure.InternalSoil.GammaSat - GlobalVar.GammaWater) * wallStructure.Reinforcing[idx].LeLocalInFront);
                }
            }
            intfri = 0;
            double hs = 0;
            if (idx < wallStructure.Reinforcing.Count - 1)
            {
                hs = wallStructure.Reinforcing[idx].ReinOrigin.Y - wallStructure.Reinforcing[idx + 1].ReinOrigin.Y;
                intfri = hs / Math.Tan(fri) + wallStructure.GeoPts.BottomBack.X;
            }
            else
            {
                hs = wallStructure.Reinforcing[idx].ReinOrigin.Y;
                intfri = hs / Math.Tan(fri) + wallStructure.GeoPts.BottomBack.X;
            }
            var slopeto = wallStructure.Reinforcing[idx].ReinOrigin.X + wallStructure.Reinforcing[idx].Lngth;
            if ((wallStructure.GeoPts.SlopeToe.X < wallStructure.GeoPts.CalcReinEndTop.X) && !(wallStructure.Geometry.SlopeAngle == 0))
            {
                double lTerm_1 = (intfri - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
                double lTerm_2;
                if (slopeto < wallStructure.GeoPts.SlopeOff.X)
                {
                    lTerm_2 = (slopeto - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
                }
                else
                {
                    lTerm_2 = (wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.SlopeToe.Y);
                }
                gridConf += (((lTerm_1 + lTerm_2) / 2) * (slopeto - intfri) * wallStructure.ExternalSoil.Gamma);
            }
            if (wallStructure.GeoPts.DLOffset.X < intfri)
            {
                ldRight = intfri;
            }
            else
            {
                ldRight = wallStructure.GeoPts.DLOffset.X;
            }
            if (slopeto > wallStructure.GeoPts.DLOffset.X + wallStructure.Geometry.DeadWidth)
            {
                ldLeft = wallStructure.GeoPts.DLOffset.X + wallStructure.Geometry.DeadWidth;
            }
            else
            {
                ldLeft = slopeto;
            }
            ldWidth = ldLeft - ldRight;
            if (ldWidth > 0)
                gridConf += (ldWidth * wallStructure.Geometry.DeadLoad);
            return gridConf;
        }

        /// <summary>
        /// Returns the embedment of a layer behind the failure plane. The plane uses the seismic
        /// angle FRho_S when seismic is on, otherwise FRho.
        /// </summary>
        public override double SetGridPastFp(int idx)
        {
            double fp;
            if (WallStructureRef.Seismic.SeismicOn)
            {
                fp = Math.Tan(WallStructureRef.InternalEP.FRho_S);
            }
            else
            {
                fp = Math.Tan(WallStructureRef.InternalEP.FRho);
            }
            // slope is the X of the layer's end, found from Lngth plus elevation × tan(Batter +
            // Tilt). gridReinIntersect is where the failure plane crosses that elevation.
            var slope = WallStructureRef.Reinforcing[idx].Lngth + WallStructureRef.Reinforcing[idx].ReinOrigin.Y * Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt);
            var gridReinIntersect = WallStructureRef.Reinforcing[idx].ReinOrigin.Y / fp + WallStructureRef.GeoPts.BottomBack.X;
            // Lengthening applies only when no fixed length is set, meaning FixedLen is
            // effectively zero.
            if (Routines.Routines.LTE(Math.Abs(WallStructureRef.Geometry.FixedLen), 0.001))
            {
                if (slope - gridReinIntersect < WallStructureRef.Geometry.MinEmbedmentLength)
                {
                    // Lengthens by Increment until the embedment reaches MinEmbedmentLength.
                    // Example: embedment 0.8, minimum 1.0 and Increment 0.15 take two steps,
                    // reaching 1.1. For the last layer, FreinLength is kept equal to the new
                    // length.
                    do
                    {
                        slope = gridReinIntersect + WallStructureRef.Geometry.MinEmbedmentLength;
                        WallStructureRef.Reinforcing[idx].Lngth += WallStructureRef.Geometry.Increment;
                        slope = WallStructureRef.Reinforcing[idx].Lngth + WallStructureRef.Reinforcing[idx].ReinOrigin.Y * Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt);
                        if (idx == WallStructureRef.Reinforcing.Count - 1)
                        {
                            WallStructureRef.ResultData.FreinLength = WallStructureRef.Reinforcing[idx].Lngth;
                        }
                    } while (!(slope - gridReinIntersect >= WallStructureRef.Geometry.MinEmbedmentLength));
                }
            }
            return slope - gridReinIntersect;
        }

        /// <summary>
        /// Pullout capacity is 2 × normal × tan(Phi) × Ci, with the factor 2 standing for both
        /// faces of the grid. Which field is written depends on the case. A non-positive normal
        /// zeroes Pullout and leaves the other fields as they were.
        /// </summary>
        private void GetPullout(int i, WallStructure wallStructure, double n, double nLocal)
        {
            if (n <= 0)
            {
                wallStructure.Reinforcing[i].Pullout = 0;
            }
            else if (wallStructure.Seismic.SeismicOn)
            {
                // In seismic mode, SPullout is always set. The intermediate value uses the local
                // normal and applies only from the third layer on.
                wallStructure.Reinforcing[i].SPullout = 2 * n * Math.Tan(wallStructure.InternalSoil.Phi) * wallStructure.Reinforcing[i].Ci;
                if (i > 1 && wallStructure.Reinforcing[i].Intermediate)
                {
                    wallStructure.Reinforcing[i].SpulloutIntermediate = 2 * nLocal * Math.Tan(wallStructure.InternalSoil.Phi) * wallStructure.Reinforcing[i].Ci;
                }
            }
            else if (!wallStructure.Reinforcing[i].Intermediate)
            {
                wallStructure.Reinforcing[i].Pullout = 2 * n * Math.Tan(wallStructure.InternalSoil.Phi) * wallStructure.Reinforcing[i].Ci;
                // A non-positive Tmax is raised to 1, and a non-positive LocalPullout below is
                // raised to 1.
                if (wallStructure.Reinforcing[i].Tmax <= 0)
                {
                    wallStructure.Reinforcing[i].Tmax = 1;
                }
            }
            else
            {
                wallStructure.Reinforcing[i].LocalPullout = 2 * nLocal * Math.Tan(wallStructure.InternalSoil.Phi) * wallStructure.Reinforcing[i].Ci;
                if (wallStructure.Reinforcing[i].LocalPullout <= 0)
                {
                    wallStructure.Reinforcing[i].LocalPullout = 1;
                }
            }
        }

        /// <summary>
        /// Returns the vertical load used for shear. It adds Weight[2] through Weight[6], the
        /// vertical components (sin ResultAngle) of the earth and strip pressures, optionally
        /// Weight[1], and a dead-load strip. index affects only the dead-load part.
        /// </summary>
        public override double GetNormal(int index)
        {
            double pa, pa_strip, pa_strip2, pa_stripd, pa_stripu;
            pa = 0;
            pa_strip = 0;
            pa_strip2 = 0;
            pa_stripd = 0;
            pa_stripu = 0;
            double normal = WallStructureRef.ResultData.Weight[2] + WallStructureRef.ResultData.Weight[3] + WallStructureRef.ResultData.Weight[4] + WallStructureRef.ResultData.Weight[5] + WallStructureRef.ResultData.Weight[6];
            // With water behind the wall, the three water-case pressure components replace FPa.
            if (WallStructureRef.Geometry.Water && WallStructureRef.GeoPts.W_ElevBack.Y > 0)
            {
                pa = (WallStructureRef.ExternalEP.FPaw1 + WallStructureRef.ExternalEP.FPaw2 + WallStructureRef.ExternalEP.FPaw3) * Math.Sin(WallStructureRef.ExternalEP.ResultAngle);
            }
            else
            {
                pa = WallStructureRef.ExternalEP.FPa * Math.Sin(WallStructureRef.ExternalEP.ResultAngle);
            }
            pa_strip = WallStructureRef.ExternalEP.FPaS * Math.Sin(WallStructureRef.ExternalEP.ResultAngle);
            pa_strip2 = WallStructureRef.ExternalEP.FPaS2 * Math.Sin(WallStructureRef.ExternalEP.ResultAngle);
            pa_stripd = WallStructureRef.ExternalEP.FPaSD * Math.Sin(WallStructureRef.ExternalEP.ResultAngle);
            pa_stripu = WallStructureRef.ExternalEP.FPaSUniform * Math.Sin(WallStructureRef.ExternalEP.ResultAngle);
            // The earth-pressure vertical components are left out when
            // Section.NCMAVerticalForceZero is set.
            if (!(Section.NCMAVerticalForceZero))
            {
                normal = normal + pa + pa_strip + pa_strip2 + pa_stripd + pa_stripu;
            }
            if (GlobalVar.Preferences.ExcludeFaceShear)
            {
                normal = normal + WallStructureRef.ResultData.Weight[1];
            }
            // length is the layer's horizontal reach at this depth, extended by the batter and
            // tilt offset.
            var cdepth = WallStructureRef.Geometry.DesignHt - GetDepth(WallStructureRef.Geometry.Ht, WallStructureRef.Reinforcing[index].ReinOrigin.Y);
            var length = WallStructureRef.Reinforcing[index].Lngth + cdepth * Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt);
            // The dead load counts from DLOffset.X to DLWidth.X, each clipped to length. Example:
            // offset 1, width point 3 and length 2.5 give 2.5 − 1 = 1.5 × DeadLoad. A negative
            // difference adds nothing.
            if (WallStructureRef.Geometry.DeadLoad > 0)
            {
                double lDLEnd;
                double lDLStart;
                if (WallStructureRef.GeoPts.DLOffset.X < length)
                {
                    lDLEnd = WallStructureRef.GeoPts.DLOffset.X;
                }
                else
                {
                    lDLEnd = length;
                }
                if (length > WallStructureRef.GeoPts.DLWidth.X)
                {
                    lDLStart = WallStructureRef.GeoPts.DLWidth.X;
                }
                else
                {
                    lDLStart = length;
                }
                if (lDLStart-lDLEnd>0)
                    normal += ((lDLStart - lDLEnd) * WallStructureRef.Geometry.DeadLoad);
                return normal;
            }
            return normal;
        }

        public override void GetDrivingForces(double depth, double lngth)
        {
            CalcExtGridPressure(depth, lngth);
        }

        /// <summary>
        /// Shear capacity comes from the layer's ShearRec line, calculated as normal × tan(Slope) +
        /// Intercept_M. When Vert[1] exceeds MaxNormal_M, the line is read at MaxNormal_M instead,
        /// because the first term there is multiplied by tan 0 and adds nothing.
        /// </summary>
        public override double GetShear(int i)
        {
            double shear;
            if (WallStructureRef.ResultData.Vert[1] > WallStructureRef.Reinforcing[i].ShearRec.MaxNormal_M)
            {
                shear = (WallStructureRef.ResultData.Vert[0] + WallStructureRef.ResultData.Vert[1]) * Math.Tan(0) + (WallStructureRef.Reinforcing[i].ShearRec.MaxNormal_M * Math.Tan(WallStructureRef.Reinforcing[i].ShearRec.Slope) + WallStructureRef.Reinforcing[i].ShearRec.Intercept_M);
            }
            else
            {
                shear = (WallStructureRef.ResultData.Vert[0] + WallStructureRef.ResultData.Vert[1]) * Math.Tan(WallStructureRef.Reinforcing[i].ShearRec.Slope) + WallStructureRef.Reinforcing[i].ShearRec.Intercept_M;
            }
            // A capacity under 0.001 in magnitude shows a message and returns −1, unless the
            // vendor routine returns true.
            if (Routines.Routines.ReturnValueBaskets() || (Math.Abs(shear) >= 0.001))
            {
                return shear;
            }
            MessageBox.Show("error in shear");
            return -1;
        }

        /// <summary>
        /// Stores the least ratio of resisting moment to driving moment over the layers. A layer at
        /// or below the base keeps the moments from the layer before.
        /// </summary>
        public void CalcBending()
        {
            double n;
            double Mr = 0;
            double eM = 0;
            // The ratio is eM over Mr. Mr carries over from the previous pass when a layer has no
            // positive elevation.
            for (int i = 0; i < WallStructureRef.Reinforcing.Count; i++)
            {
                double Vr;
                if (i == 0)
                {
                    // The top layer uses the facing block depth as the lever arm. The triangular
                    // pressure Pa acts at one-third of it, and the uniform Pas and Pasd act at
                    // one-half.
                    Mr = WallStructureRef.Reinforcing[i].Pa * Routines.Routines.GetBlockDepth()/3 + (WallStructureRef.Reinforcing[i].Pas + WallStructureRef.Reinforcing[i].Pasd) * Routines.Routines.GetBlockDepth()/2;
                    Vr = GetResistForce(i, Routines.Routines.GetBlockDepth());
                    eM = Vr * (Routines.Routines.GetBlockDepth() / 2 + Routines.Routines.GetBlockDepth() / 2 * Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt));
                }
                else
                {
                    if (WallStructureRef.Reinforcing[i].ReinOrigin.Y > 0)
                    {
                        // VertSection is a divisor below, so a value of zero or less throws.
                        if (WallStructureRef.Reinforcing[i].VertSection <= 0)
                        {
                            throw new System.Exception("error in vertical section");
                        }
                        // n averages the tension per unit height of this layer and the one above.
                        // h is half their spacing. Example: 10/0.5 and 12/0.6 both give 20, so n =
                        // 20. With elevations 1.6 and 1.0, h = 0.3.
                        n = ((WallStructureRef.Reinforcing[i-1].Tmax / WallStructureRef.Reinforcing[i-1].VertSection) + (WallStructureRef.Reinforcing[i].Tmax / WallStructureRef.Reinforcing[i].VertSection)) / 2;
                        double h = (WallStructureRef.Reinforcing[i - 1].ReinOrigin.Y - WallStructureRef.Reinforcing[i].ReinOrigin.Y) / 2f;
                        Mr = n * h * h / 2 + ((WallStructureRef.Reinforcing[i].Tmax / WallStructureRef.Reinforcing[i].VertSection) - n) / 2 * h / 3;
                        Vr = GetResistForce(i, Routines.Routines.GetBlockDepth() - h);
                        eM = Vr*2/3 * Routines.Routines.GetBlockDepth() + WallStructureRef.Reinforcing[i].VertSection / 2 * Routines.Routines.GetBlockDensity() * Routines.Routines.GetBlockDepth() * (Routines.Routines.GetBlockDepth() / 2 + WallStructureRef.Reinforcing[i].VertSection / 2 * Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt)) + WallStructureRef.Reinforcing[i].Tmax / WallStructureRef.Reinforcing[i].VertSection * Math.Sin(WallStructureRef.InternalEP.ResultAngle) * Routines.Routines.GetBlockDepth();
                    }
                }
                if (Mr > 0)
                {
                    // The first layer always sets the ratio, and later layers can only lower it.
                    // When Mr is zero or less, the ratio is set to −1.
                    if (i == 0 || eM / Mr < WallStructureRef.OFoS.Bending)
                        WallStructureRef.OFoS.Bending = (eM / Mr);
                }
                else
                {
                    WallStructureRef.OFoS.Bending = -1;
                }
            }
        }

        /// <summary>
        /// Computes the seismic external factors from the resisting and driving sums in ResultData.
        /// Overturning is taken as an absolute ratio, so its sign does not matter.
        /// </summary>
        public void CalcSeismicExt()
        {
            // The weaker of the foundation soil and the internal fill sets the sliding friction.
            if (WallStructureRef.FoundationSoil.Phi < WallStructureRef.InternalSoil.Phi)
            { WallStructureRef.seisOFoS.Sliding = (WallStructureRef.ResultData.SumForcesReS * Math.Tan(WallStructureRef.FoundationSoil.Phi) / WallStructureRef.ResultData.SumForcesDrS); }
            else
            { WallStructureRef.seisOFoS.Sliding = (WallStructureRef.ResultData.SumForcesReS * Math.Tan(WallStructureRef.InternalSoil.Phi) / WallStructureRef.ResultData.SumForcesDrS); }
            WallStructureRef.seisOFoS.Overturning = System.Math.Abs(WallStructureRef.ResultData.SumMomReS / WallStructureRef.ResultData.SumMomDrS);
        }

        /// <summary>
        /// Returns the inertial force, acceleration times weight.
        /// </summary>
        private double Inertial_P1(double Acc, double Wt)
        {
            return Acc * Wt;
        }

        /// <summary>
        /// Returns the wall height used for the mechanical checks. A slope angle under 0.001 counts
        /// as flat.
        /// </summary>
        public override double GetMechanicalHt()
        {
            if (Math.Abs(WallStructureRef.Geometry.SlopeAngle) < 0.001)
            {
                return WallStructureRef.Geometry.DesignHt;
            }
            else if (WallStructureRef.Geometry.SlopeLength < 0.5 * WallStructureRef.Geometry.DesignHt)
            {
                return (WallStructureRef.Geometry.DesignHt + (WallStructureRef.GeoPts.SlopeOff.X - WallStructureRef.GeoPts.SlopeToe.X) * Math.Tan(WallStructureRef.Geometry.SlopeAngle));
            }
            else
            {
                // Otherwise it solves h = tanβ × (0.5 × (DesignHt + h) − SlopeToe.X) for the
                // surcharge height h. Example: DesignHt 4, tanβ 0.5 and toe 0 give 1/0.75 ≈ 1.333,
                // so the height is about 5.333.
                return (WallStructureRef.Geometry.DesignHt + (Math.Tan(WallStructureRef.Geometry.SlopeAngle) * 0.5 * WallStructureRef.Geometry.DesignHt - WallStructureRef.GeoPts.SlopeToe.X * Math.Tan(WallStructureRef.Geometry.SlopeAngle)) / (1 - 0.5 * Math.Tan(WallStructureRef.Geometry.SlopeAngle)));
            }
        }

        public void CalcSeismicInt()
        {
            double p1_3 = 0.5 * WallStructureRef.InternalSoil.Gamma * Util.Square(WallStructureRef.Geometry.DesignHt) * WallStructureRef.InternalEP.FD_Kae;

        }

        /// <summary>
        /// Lengthens the reinforcement until the seismic sliding factor reaches 0.75 of
        /// seisIFoS.Sliding. If it already meets that, nothing runs. Each pass reruns the whole
        /// force chain at the trial length. CalcSeismicExt reads the ResultData sums, so it comes
        /// last in the chain.
        /// </summary>
        public override void SetSeismicSlidingLength()
        {
            double len = WallStructureRef.ResultData.FreinLength;
            while (WallStructureRef.seisOFoS.Sliding < 0.75 * WallStructureRef.seisIFoS.Sliding)
            {
                CalcReactions(WallStructureRef.Geometry.DesignHt, len);
                CalcWeights();
                CalcVerticals();
                CalcHorizontals();
                CalcLengths();
                CalcLengthsCenter();
                SumForces();
                CalcSeismicExt();
                // A failing pass adds one Increment to the length. A passing pass stores the
                // length, and the loop exits. Example: 4.0 with Increment 0.3, passing at 4.6,
                // stores 4.6 after two steps.
                if (WallStructureRef.seisOFoS.Sliding < 0.75 * WallStructureRef.seisIFoS.Sliding)
                {
                    len += WallStructureRef.Geometry.Increment;
                }
                else
                {
                    WallStructureRef.ResultData.FreinLength = len;
                }
            }
        }
    }
}

/*
 * Designs a reinforced retaining wall built from courses of blocks with layers of grid
 * reinforcement. Calculate either sizes the grid spacing, grid types and reinforcement lengths
 * from scratch or rechecks an existing layout, then runs the stability checks in a fixed order and
 * recomputes the force and moment totals used for reports. CalcReactions is the shared step: for
 * one height and one reinforcement length it rebuilds the geometry, earth forces, weights and
 * moment sums. CalcGeometry writes wall points into WallStructureRef.GeoPts, and CalcEarthForces
 * reads them back to set wall friction and slope angles. State is shared through WallStructureRef,
 * Section and GlobalVar. Several checks switch the seismic flag off and then restore it, so that
 * both static and seismic results are produced.
 */
namespace CydaZo
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using CydaZo.Routines;

    public partial class ReinforcedDesign : GravityDesign
    {
        /// <summary>
        /// Set only in a new calculation, always as a whole number of block heights; either taken
        /// from the geometry override or capped by the grid spacing limit in the geometry.
        /// </summary>
        public double WMaxSpacing; // Maximum spacing for ALL grids

        // Locations of reinforcing grids based on Geometry (Typical)
        public Reinforcing PrimGrid;
        /// <summary>
        /// Like PrimGrid, this is a copy of the last entry of its type in GlobalVar.GridsAvailable,
        /// carrying the geometry's Rc; it stays null if no such entry exists.
        /// </summary>
        public Reinforcing SecGrid;
        public Reinforcing ThirdGrid;
        /// <summary>
        /// Copied from whichever available grid has its Intermediate flag set, whatever its
        /// Reintype; a later flagged entry replaces an earlier one.
        /// </summary>
        public Reinforcing IntermGrid;
        public int Idx;
        public double LayerDepth;
        public double Upper;
        public double Lower;
        public double TmpHt;
        public double Design;
        public double TsDesign;
        public double Ta;
        public double LayerSpacing;
        public double BlockHt;
        public double TopSpacing;
        public bool Abort;

        private Reinforcing _tmpReinforcing;

        // constructors
        public ReinforcedDesign(Section section)
            : base(section)
        {
            // The design method is written onto the section that was passed in, so the caller's
            // Section object is changed by constructing this design.
            section.DesignMethod = TDesignMethod.NCMA_09_3rd_Ed;

            // Only gravity allows sliding up to the horizontal plane rather than below it.
            GlobalVar.Gravity = false;
        }

        /// <summary>
        /// The wallStructure and reinforcing parameters are not read; everything works on
        /// WallStructureRef. Any mode other than cmNewCalc, including cmReCalc after its rebuild,
        /// takes the recheck branch that uses the existing reinforcement layout. The method always
        /// returns true and throws when no reinforcement layer exists.
        /// </summary>
        public override bool Calculate(TCalcMode calcMode, WallStructure wallStructure, List<Reinforcing> reinforcing)
        {
            if (calcMode == TCalcMode.cmReCalc)
            {
                this.ReBuildWall(this.WallStructureRef);
            }

            if (calcMode == TCalcMode.cmNewCalc)
            {
                #region calculate wall geometry assumptions

                // When the first course is shorter than 0.2, every available block is refreshed
                // from the entry that FindBlock returns for the current vendor and long name; a
                // name that is not found only shows a message and leaves that block as it is.
                if (this.WallStructureRef.WallBlocks[0].Height_M < 0.2)
                {
                    foreach (var wallBlock in GlobalVar.AllBlocksAvailable)
                    {
                        var block = Routines.Routines.FindBlock(
                            GlobalVar.BlockVendor.CompanyName,
                            wallBlock.LongName);
                        if (block < 0)
                        {
                            MessageBox.Show("Unit " + wallBlock.LongName + " not found.");
                        }
                        else
                        {
                            wallBlock.Copy(GlobalVar.AllBlocksAvailable[block]);
                        }
                    }
                }

                var maxProfile = Routines.Routines.GetBlockDepth();
                var blockHt = Routines.Routines.GetBlockHeight();
                if (this.WallStructureRef.Geometry.OverrideSpacing)
                {
                    // With an override, the requested spacing is snapped to the nearest multiple
                    // of block height, so it can end up slightly above MaxGridSpacing.
                    this.WMaxSpacing = Math.Round(this.WallStructureRef.Geometry.MaxGridSpacing / blockHt, 0) * blockHt;
                }
                else
                {
                    // Without an override, the spacing starts at twice the block depth rounded to
                    // whole courses, and it is reduced to the fixed limit when twice the depth
                    // exceeds that limit; stepping down one course keeps the result at or below
                    // that limit.
                    if ((2.0 * maxProfile) > Util.ft_mt(8.0 / 3.0))
                    {
                        var a1 = (int)Math.Round(Util.ft_mt(8.0 / 3.0) / blockHt, 0);
                        this.WMaxSpacing = a1 * blockHt;
                        if (this.WMaxSpacing > Util.ft_mt(8.0 / 3.0))
                        {
                            this.WMaxSpacing = (a1 - 1) * blockHt;
                        }
                    }
                    else
                    {
                        this.WMaxSpacing = (int)Math.Round((2.0 * maxProfile) / blockHt, 0) * blockHt;
                    }

                    // Capping step. Example: MaxGridSpacing 0.7 and blockHt 0.2 give 3.5, which
                    // Math.Round rounds half to even as 4, so 0.8; 0.8 exceeds 0.7 and a1 is above
                    // 1, so the spacing drops to 3 courses, 0.6. The spacing is never allowed
                    // below one block height.
                    if (this.WMaxSpacing > this.WallStructureRef.Geometry.MaxGridSpacing)
                    {
                        var a1 = (int)Math.Round(this.WallStructureRef.Geometry.MaxGridSpacing / blockHt, 0);
                        this.WMaxSpacing = a1 * blockHt;
                        if (Math.Round(this.WMaxSpacing, 2) > this.WallStructureRef.Geometry.MaxGridSpacing && a1 > 1)
                        {
                            this.WMaxSpacing = (a1 - 1) * blockHt;
                        }

                        if (this.WMaxSpacing < blockHt)
                        {
                            this.WMaxSpacing = blockHt;
                        }
                    }

                    // Envirolok GeoGrid
                    // Specification allows grid layers to exceed 12" only if they are multiples of 2 course spacings.
                    if (GlobalVar.BlockVendor.CompanyName == "Envirolok")
                    {
                        // For this vendor the spacing is set to four courses whenever that still
                        // fits under MaxGridSpacing, which may raise it above the value computed
                        // just before.
                        if ((4.0 * blockHt) < this.WallStructureRef.Geometry.MaxGridSpacing)
                        {
                            this.WMaxSpacing = 4.0 * blockHt;
                        }
                    }
                }

                // Grids are matched by type; when two entries share a type, the later one wins.
                // Section receives the name of the chosen grid so it is recorded with the section.
                foreach (var reinForce in GlobalVar.GridsAvailable)
                {
                    switch (reinForce.Reintype)
                    {
                        case TReinTypes.rfprimary:
                            this.PrimGrid = new Reinforcing(reinForce) { Rc = WallStructureRef.Geometry.Rc };
                            Section.PrimaryGrid = reinForce.Name;
                            break;
                        case TReinTypes.rfsecondary:
                            this.SecGrid = new Reinforcing(reinForce) { Rc = WallStructureRef.Geometry.Rc };
                            Section.SecondaryGrid = reinForce.Name;
                            break;
                        case TReinTypes.rfthird:
                            this.ThirdGrid = new Reinforcing(reinForce) { Rc = WallStructureRef.Geometry.Rc };
                            Section.ThirdGrid = reinForce.Name;
                            break;
                    }

                    if (!reinForce.Intermediate)
                    {
                    }
                    else
                    {
                        this.IntermGrid = new Reinforcing(reinForce) { Rc = WallStructureRef.Geometry.Rc };
                    }
                }

                // FixedLen, when positive, replaces the computed minimum length; the computed
                // value still ran first, because SetMinimumReinforcementLength also writes
                // ResultData.FreinLength.
                this.CalcCenterOfMassBlock();
                this.WallStructureRef.ResultData.FreinLength = this.SetMinimumReinforcementLength(this.WallStructureRef);
                if (WallStructureRef.Geometry.FixedLen > 0)
                {
                    WallStructureRef.ResultData.FreinLength = WallStructureRef.Geometry.FixedLen;
                }

                #endregion

                // The first pass of sizing runs with seismic turned off; the user's setting is
                // kept in seismicOn and is passed explicitly to CalcGridPressure.
                var seismicOn = WallStructureRef.Seismic.SeismicOn;
                WallStructureRef.Seismic.SeismicOn = false;
                GetBaseShear();

                // if not specified as minimum length.
                SetSlidingLength();
                // Overturning length is applied only for these two design methods, after the
                // sliding length, so that it can act on the length sliding has just set.
                if ((Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed) || (Section.DesignMethod == TDesignMethod.AASHTO_2002))
                    SetOverturningLength();

                SetGeogridLayout();

                // SetGeogridLayout has to produce at least one layer, because every later step
                // reads the last entry in WallStructureRef.Reinforcing.
                if (WallStructureRef.Reinforcing.Count == 0)
                {
                    throw new Exception("No Reinforcing has been calculated");
                }

                // find Y offset
                var top = WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count - 1].ReinOrigin.Y / 4;
                WallStructureRef.ResultData.BaseGridReduction = CalcGridPressure(top, seismicOn) * (WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count - 1].ReinOrigin.Y / 2);

                // Reactions and pullout are first computed statically, using the minimum length.
                CalcReactions(0, WallStructureRef.ResultData.FreinLength);

                CalcPullout(WallStructureRef);

                // Seismic is restored only for CalcSlidingRein; after that it is turned off again,
                // and the static checks are rerun with the last layer's own length, which may
                // differ from FreinLength.
                WallStructureRef.Seismic.SeismicOn = seismicOn;

                CalcSlidingRein();

                WallStructureRef.Seismic.SeismicOn = false;
                CalcReactions(0, WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count - 1].Lngth);

                CalcPullout(WallStructureRef);
                CalcSliding();
                CalcOverturning();
                CalcEccentricity();
                CalcBearing(WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count - 1].Lngth);
                CalcShear();
                CalcBending();
                // After the checks, seismic is restored and the sliding length is applied again.
                // Any layer still shorter than FreinLength is then lengthened to it, so no layer
                // ends up below the design length.
                WallStructureRef.Seismic.SeismicOn = seismicOn;
                SetSlidingLength();

                foreach (var reinforcinglength in WallStructureRef.Reinforcing)
                {
                    if (reinforcinglength.Lngth < WallStructureRef.ResultData.FreinLength)
                    {
                        reinforcinglength.Lngth = WallStructureRef.ResultData.FreinLength;
                    }
                }
            }
            else
            {
                // Recheck branch: it works from the lengths already stored on the layers instead
                // of computing spacing and grid types.
                if (WallStructureRef.Geometry.FixedLen > 0)
                {
                    WallStructureRef.ResultData.FreinLength = WallStructureRef.Geometry.FixedLen;
                }

                // Only the first layer is tested for a zero length, but when it is zero every
                // layer is reset to MinLh × Ht. With O7HDepth that value has the length of the
                // last wall block added and is rounded to one decimal. Example: MinLh 0.7, Ht 3.0
                // and last block length 0.3 give 2.4.
                if ((WallStructureRef.Reinforcing.Count > 0) && (WallStructureRef.Reinforcing[0].Lngth == 0.0))
                {
                    MessageBox.Show("Reinforcing lengths zero, defaulting to minLength");
                    foreach (var reinforcingsLength in WallStructureRef.Reinforcing)
                    {
                        var minReinLength = GlobalVar.Preferences.O7HDepth
                                                ? Math.Round(
                                                    (WallStructureRef.Geometry.MinLh * WallStructureRef.Geometry.Ht) +
                                                    WallStructureRef.WallBlocks[
                                                        WallStructureRef.WallBlocks.Count - 1].Length, 1)
                                                : WallStructureRef.Geometry.MinLh * WallStructureRef.Geometry.Ht;
                        reinforcingsLength.Lngth = minReinLength;
                    }
                }

                if (WallStructureRef.Reinforcing.Count == 0)
                {
                    throw new Exception("No reinforcing, aborting calc");
                }

                // FreinLength is taken from the last layer's length; this replaces the FixedLen
                // value assigned above.
                WallStructureRef.ResultData.FreinLength =
                    WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count - 1].Lngth;

                // Sliding of the reinforcement is checked before SetGeogridLayout rebuilds the
                // layout; the grid pressure below then uses the rebuilt last layer.
                CalcSlidingRein();

                SetGeogridLayout();
                double top = WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count - 1].ReinOrigin.Y / 4;

                WallStructureRef.ResultData.BaseGridReduction = CalcGridPressure(
                        top,
                        WallStructureRef.Seismic.SeismicOn)
                    * (WallStructureRef.Reinforcing[
                           WallStructureRef.Reinforcing.Count - 1].ReinOrigin.Y / 2);

                CalcReactions(0, WallStructureRef.ResultData.FreinLength);

                // Seismic Pa
                if (WallStructureRef.Seismic.SeismicOn)
                {
                    CalcSeismicExt();
                    CalcSeismicInt();
                    CalcSeismicTension();
                }

                GetBaseShear();

                // Sliding stability
                CalcSliding();

                // Overturning stability
                CalcOverturning();

                #region pullout for calc sheet

                // With seismic on, a static pullout pass runs first with the flag off, so the
                // static results are on hand for the calc sheet. The flag is then restored and
                // pullout is computed again with seismic.
                if (WallStructureRef.Seismic.SeismicOn)
                {
                    // TF = 0 calc.
                    var sOn = WallStructureRef.Seismic.SeismicOn;
                    WallStructureRef.Seismic.SeismicOn = false;
                    this.CalcReactions(0, WallStructureRef.ResultData.FreinLength);
                    this.CalcPullout(this.WallStructureRef);

                    WallStructureRef.Seismic.SeismicOn = sOn;
                }

                #endregion

                // recalculate with seismics in mind
                this.CalcPullout(this.WallStructureRef);

                // Eccentricity
                this.CalcEccentricity();

                // Bearing & Concrete
                this.CalcBearing(WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count - 1].Lngth);

                this.CalcShear();
            }

            #region write reports

            // Report values are taken from reactions computed statically, whatever the seismic
            // setting; the flag is restored afterwards so callers see it unchanged.
            if (WallStructureRef.Seismic.SeismicOn)
            {
                var sOn = WallStructureRef.Seismic.SeismicOn;
                WallStructureRef.Seismic.SeismicOn = false;
                this.CalcReactions(0, WallStructureRef.ResultData.FreinLength);
                WallStructureRef.Seismic.SeismicOn = sOn;
            }
            else
            {
                this.CalcReactions(0, WallStructureRef.ResultData.FreinLength);
            }

            // The force and moment steps are repeated in the same order CalcReactions uses; each
            // one relies on the results of the one before it.
            this.CalcWeights();
            this.CalcVerticals();
            this.CalcHorizontals();
            this.CalcLengths();
            this.CalcLengthsCenter();
            this.CalcMoments();
            this.CalcMomentsCenter();
            this.SumForces();
            this.SumMoments();
            this.SumMomentsCenter();

            #endregion

            return true;
        }

        /// <summary>
        /// Returns the smallest length that meets both MinLen and MinLh × Ht, stepped in
        /// Geometry.Increment. Increment must be positive for the loops to end. The NCMA_09_3rd_Ed
        /// branch also writes ResultData.FreinLength itself.
        /// </summary>
        private double SetMinimumReinforcementLength(WallStructure wallStructure)
        {
            double localReinLength;
            double minLength = wallStructure.Geometry.MinLen;
            if (Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
            {
                // The 0.75H is calculated to the centroid (kern) NOT to the center of the block.
                // Ease of construction requires the full 0.5H to be true and this is incorrect.
                if (minLength < (wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht))
                {
                    // The length steps up from MinLen. Example: MinLen 1.2, MinLh × Ht 2.0 and
                    // Increment 0.3 give 1.5, 1.8 and then 2.1, which is returned.
                    while (minLength < (wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht))
                    {
                        minLength += wallStructure.Geometry.Increment;
                    }

                    wallStructure.ResultData.FreinLength = minLength;
                }
                else
                {
                    wallStructure.ResultData.FreinLength = wallStructure.Geometry.MinLen;
                }

                localReinLength = minLength;
            }
            else
            {
                // Other methods: MinLh × Ht is rounded up to a whole number of increments.
                // Example: 2.0 with Increment 0.3 gives floor 6 with a remainder of 0.2, so 7
                // increments, 2.1. The O7HDepth correction is then added, and the result is
                // rounded to one decimal.
                var o7Correction = GlobalVar.Preferences.O7HDepth
                                       ? wallStructure.WallBlocks[wallStructure.WallBlocks.Count - 1].Length
                                       : 0.0;
                var roundedUpLhOffset =
                    (int)Math.Floor(
                        wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht / wallStructure.Geometry.Increment);
                if ((wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht % wallStructure.Geometry.Increment) > 0.0)
                {
                    roundedUpLhOffset++;
                }

                var reinforcingLength = roundedUpLhOffset * wallStructure.Geometry.Increment + o7Correction;

                reinforcingLength = Math.Round(reinforcingLength, 1);
                localReinLength = reinforcingLength;

                // Rounding to one decimal can leave the length just below either limit, so these
                // loops add increments until both MinLh × Ht and MinLen are met.
                while ((wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht) > reinforcingLength)
                {
                    reinforcingLength += wallStructure.Geometry.Increment;
                    localReinLength = reinforcingLength;
                }

                while (wallStructure.Geometry.MinLen > reinforcingLength)
                {
                    reinforcingLength += wallStructure.Geometry.Increment;
                    localReinLength = reinforcingLength;
                }
            }

            return localReinLength;
        }

        /// <summary>
        /// Order matters: the geometry comes first because CalcEarthForces reads GeoPts.SlopeOff
        /// and CalcSlopeInt. The seismic active pressure is updated before CalcHorizontals, and the
        /// sums come after all the moment steps.
        /// </summary>
        public virtual void CalcReactions(double height, double length)
        {
            this.CalcGeometry(height, length);
            this.CalcEarthForces(height);
            this.CalcWeights();
            this.CalcVerticals();
            this.WallStructureRef.ExternalEP.CalcSeismicPa();
            this.CalcHorizontals();
            this.CalcLengths();
            this.CalcLengthsCenter();
            this.CalcMoments();
            this.CalcMomentsCenter();
            this.SumForces();
            this.SumMoments();
            this.SumMomentsCenter();
        }

        /// <summary>
        /// Builds the points used for the reinforced mass ending at the given reinforcement length.
        /// localHt is measured so that a value of 0 takes the full wall, with the base at the last
        /// course.
        /// </summary>
        public virtual void CalcGeometry(double localHt, double length)
        {
            base.CalcGeometry(localHt);

            var extEP = Routines.Routines.GetEarthPressureExternal(this.WallStructureRef);

            // Need to set the reinforcing length here.
            var reinLength = length;
            double topWidth = -1;
            // This runs only when the first two courses have equal length. GradeTop.X is moved out
            // to the face of the first course that extends past it: the course length projected by
            // the tilt cosine, plus the first course's height times the tilt tangent when the tilt
            // is positive.
            if (WallStructureRef.WallBlocks.Count > 1)
            {
                // Corrects minor tilt error cutting block.
                if (WallStructureRef.WallBlocks[0].Length == WallStructureRef.WallBlocks[1].Length)
                {
                    if (WallStructureRef.WallBlocks[0].Length + WallStructureRef.WallBlocks[0].BlockOrigin.X > WallStructureRef.GeoPts.GradeTop.X)
                    {
                        WallStructureRef.GeoPts.GradeTop.X = (float)(WallStructureRef.WallBlocks[0].Length * Math.Cos(WallStructureRef.Geometry.Tilt))
                                                             + WallStructureRef.WallBlocks[0].BlockOrigin.X;
                        // The following fixes the error of tilted wall
                        if (WallStructureRef.Geometry.Tilt > 0)
                        {
                            WallStructureRef.GeoPts.GradeTop.X += (float)(WallStructureRef.WallBlocks[0].Height_M * Math.Tan(WallStructureRef.Geometry.Tilt));
                        }
                    }
                    else if (WallStructureRef.WallBlocks[1].Length + WallStructureRef.WallBlocks[1].BlockOrigin.X > WallStructureRef.GeoPts.GradeTop.X)
                    {
                        WallStructureRef.GeoPts.GradeTop.X = (float)(WallStructureRef.WallBlocks[1].Length * Math.Cos(WallStructureRef.Geometry.Tilt))
                                                             + WallStructureRef.WallBlocks[1].BlockOrigin.X;
                        // The following fixes the error of tilted wall
                        if (WallStructureRef.Geometry.Tilt > 0)
                        {
                            WallStructureRef.GeoPts.GradeTop.X += (float)(WallStructureRef.WallBlocks[0].Height_M * Math.Tan(WallStructureRef.Geometry.Tilt));
                        }
                    }
                }
            }

            // Picks the course index y that sets the base. blkval of 0 or less gives 0. blkval of
            // at least Ht (localHt of 0 or less) gives the last course. Otherwise the scan runs
            // down from the last course to index 2 and takes the first one whose Ht minus origin Y
            // does not exceed blkval; if none does, y stays 0.
            var blkval = WallStructureRef.Geometry.Ht - localHt;
            var y = 0;
            double blockheight;
            if (Routines.Routines.LTE(blkval, 0.0) || (WallStructureRef.WallBlocks.Count == 0))
            {
                y = 0;
            }
            else if (Routines.Routines.GTE(blkval, WallStructureRef.Geometry.Ht))
            {
                y = WallStructureRef.WallBlocks.Count - 1;
            }
            else
            {
                for (var x = WallStructureRef.WallBlocks.Count - 1; x > 1; x--)
                {
                    blockheight = WallStructureRef.Geometry.Ht - WallStructureRef.WallBlocks[x].BlockOrigin.Y;
                    if (!Routines.Routines.GTE(blkval, blockheight))
                    {
                        continue;
                    }
                    y = x;
                    break;
                }
            }

            if (y == -1)
            {
                y = 0;
            }

            WallStructureRef.GeoPts.BottomFront.X = WallStructureRef.WallBlocks[y].Blocks[0].BlockOrigin.X;
            WallStructureRef.GeoPts.BottomFront.Y = WallStructureRef.WallBlocks[y].Blocks[0].BlockOrigin.Y;

            WallStructureRef.GeoPts.BottomBack.X = Routines.Routines.GetBottomBackX(this.WallStructureRef, y);

            // The back of the base is lowered by the sine of the tilt times the course length, so
            // a tilted base slopes down toward the back.
            WallStructureRef.GeoPts.BottomBack.Y =
                (float)(WallStructureRef.GeoPts.BottomFront.Y -
                        (Math.Sin(WallStructureRef.Geometry.Tilt) * WallStructureRef.WallBlocks[y].Length));

            blockheight = Routines.Routines.GetBlockHeight();
            if (WallStructureRef.WallBlocks.Count > 1)
            {
                // Where there are at least two courses, the top width is the length of course 1,
                // otherwise of course 0; the reinforcement end at the top is measured back from
                // the grade by this width.
                topWidth = WallStructureRef.WallBlocks[1].Length;
            }
            else
            {
                topWidth = WallStructureRef.WallBlocks[0].Length;
            }

            var tanBeta = Math.Tan(WallStructureRef.Geometry.SlopeAngle);

            WallStructureRef.GeoPts.CalcBottomFront.X = WallStructureRef.GeoPts.BottomBack.X;
            WallStructureRef.GeoPts.CalcBottomFront.Y = WallStructureRef.GeoPts.BottomBack.Y;

            WallStructureRef.GeoPts.ReinEndBottom.X = (float)(WallStructureRef.GeoPts.BottomFront.X + reinLength);
            WallStructureRef.GeoPts.ReinEndBottom.Y = WallStructureRef.GeoPts.BottomBack.Y;
            WallStructureRef.GeoPts.ReinEndTop.X = (float)(WallStructureRef.GeoPts.GradeTopFront.X + reinLength - topWidth);

            WallStructureRef.GeoPts.ReinEndTop.Y = WallStructureRef.GeoPts.GradeTop.Y;

            // The calculation-frame end is measured from the back of the base, and it is never
            // shorter than the top width. Example: length 1.8 with top width 0.3 stays 1.8, while
            // length 0.2 becomes 0.3.
            WallStructureRef.GeoPts.CalcReinEndBottom.X = (float)reinLength;
            if (WallStructureRef.GeoPts.CalcReinEndBottom.X < (float)topWidth)
            {
                WallStructureRef.GeoPts.CalcReinEndBottom.X = (float)topWidth;
            }

            WallStructureRef.GeoPts.CalcReinEndBottom.Y = WallStructureRef.GeoPts.CalcBottomFront.Y;

            WallStructureRef.GeoPts.CalcReinEndTop.X =
                (float)
                (WallStructureRef.GeoPts.CalcReinEndBottom.X + Math.Tan(WallStructureRef.ExternalEP.FFaceAngle) * WallStructureRef.Geometry.Ht);
            WallStructureRef.GeoPts.CalcReinEndTop.Y = WallStructureRef.GeoPts.ReinEndTop.Y;

            var extSlope = extEP.FFaceAngle;

            // The external slope intercept is found along the line at π/2 minus the face angle.
            // The external local height is measured from that intercept down to the back of the
            // base, while the internal height is Ht − localHt.
            WallStructureRef.GeoPts.CalcSlopeInt = extEP.FindSlopeIntercept(
                WallStructureRef, (Math.PI / 2) - extSlope, false);

            WallStructureRef.InternalEP.FLocalHeight = WallStructureRef.Geometry.Ht - localHt;
            extEP.FLocalHeight = WallStructureRef.GeoPts.CalcSlopeInt.Y - WallStructureRef.GeoPts.BottomBack.Y;

            WallStructureRef.GeoPts.CalcVertBack.X = WallStructureRef.GeoPts.ReinEndBottom.X;

            // When the slope ends beyond the top reinforcement end, the back height is taken on
            // the slope line rising from SlopeToe at tan β to the reinforcement end. Otherwise it
            // is the level of the slope's end point.
            if (WallStructureRef.GeoPts.SlopeOff.X > WallStructureRef.GeoPts.ReinEndTop.X)
            {
                WallStructureRef.GeoPts.CalcVertBack.Y =
                    (float)
                    ((WallStructureRef.GeoPts.ReinEndBottom.X - WallStructureRef.GeoPts.SlopeToe.X) * tanBeta +
                     WallStructureRef.GeoPts.GradeTop.Y);
            }
            else
            {
                WallStructureRef.GeoPts.CalcVertBack.Y = WallStructureRef.GeoPts.SlopeOff.Y;
            }
        }

        /// <summary>
        /// Reads GeoPts.SlopeOff and CalcSlopeInt, so CalcGeometry has to run first. Soil
        /// properties are copied into both pressure objects, with the submerged weight taken as the
        /// saturated weight minus the water weight.
        /// </summary>
        public virtual void CalcEarthForces(double localHt)
        {
            WallStructureRef.ExternalEP.FPhi = WallStructureRef.ExternalSoil.Phi;
            WallStructureRef.ExternalEP.FCoh = WallStructureRef.ExternalSoil.Coh;
            WallStructureRef.ExternalEP.FGamma = WallStructureRef.ExternalSoil.Gamma;
            WallStructureRef.ExternalEP.FGammaSub = WallStructureRef.ExternalSoil.GammaSat - GlobalVar.GammaWater;
            WallStructureRef.ExternalEP.FFillType = WallStructureRef.ExternalSoil.FillTypes;

            // With NCMAVerticalForceBeta, delta equals an effective slope angle. It is zero for a
            // flat slope; when SlopeOff.X is less than twice CalcSlopeInt.Y, the angle comes from
            // the rise between SlopeOff and the intercept; otherwise the geometry slope angle is
            // used.
            if (Section.NCMAVerticalForceBeta)
            {
                // From NCMA Basic Concepts for Segmental Walls - Version 3
                if (WallStructureRef.Geometry.SlopeAngle == 0)
                {
                    WallStructureRef.ExternalEP.FDelta = 0;
                }
                else
                {
                    if (WallStructureRef.GeoPts.SlopeOff.X < 2 * WallStructureRef.GeoPts.CalcSlopeInt.Y)
                    {
                        WallStructureRef.ExternalEP.FSlopeAngle = Math.Atan(
                            ((WallStructureRef.GeoPts.SlopeOff.Y - WallStructureRef.GeoPts.CalcSlopeInt.Y) /
                             ((2 * WallStructureRef.GeoPts.CalcSlopeInt.Y) - WallStructureRef.GeoPts.CalcSlopeInt.X)));
                    }
                    else
                    {
                        WallStructureRef.ExternalEP.FSlopeAngle = WallStructureRef.Geometry.SlopeAngle;
                    }
                    WallStructureRef.ExternalEP.FDelta = WallStructureRef.ExternalEP.FSlopeAngle;
                }
            }
            else
            {
                // Otherwise delta is the Delta preference times phi when SpecDelta is set, and phi
                // itself when it is not.
                if (GlobalVar.Preferences.SpecDelta)
                {
                    WallStructureRef.ExternalEP.FDelta = GlobalVar.Preferences.Delta * WallStructureRef.ExternalSoil.Phi;
                }
                else
                {
                    WallStructureRef.ExternalEP.FDelta = WallStructureRef.ExternalSoil.Phi;
                }
            }

            WallStructureRef.InternalEP.FPhi = WallStructureRef.InternalSoil.Phi;
            WallStructureRef.InternalEP.FCoh = WallStructureRef.InternalSoil.Coh;
            WallStructureRef.InternalEP.FGamma = WallStructureRef.InternalSoil.Gamma;
            WallStructureRef.InternalEP.FGammaSub = WallStructureRef.InternalSoil.GammaSat - GlobalVar.GammaWater;
            WallStructureRef.InternalEP.FFillType = WallStructureRef.InternalSoil.FillTypes;
            // Internal wall friction is always two thirds of the internal soil phi. Example: phi
            // 30° gives 20°.
            WallStructureRef.InternalEP.FDelta = (float)2 / 3 * WallStructureRef.InternalSoil.Phi;

            // The result angle is delta minus the face angle, floored at zero; for example, a
            // delta of 20° with a face angle of 25° gives 0.
            if ((WallStructureRef.ExternalEP.FDelta - WallStructureRef.ExternalEP.FFaceAngle) > 0)
            {
                WallStructureRef.ExternalEP.ResultAngle = WallStructureRef.ExternalEP.FDelta - WallStructureRef.ExternalEP.FFaceAngle;
            }
            else
            {
                WallStructureRef.ExternalEP.ResultAngle = 0;
            }

            if ((WallStructureRef.InternalEP.FDelta - WallStructureRef.InternalEP.FFaceAngle) > 0)
            {
                WallStructureRef.InternalEP.ResultAngle = WallStructureRef.InternalEP.FDelta - WallStructureRef.InternalEP.FFaceAngle;
            }
            else
            {
                WallStructureRef.InternalEP.ResultAngle = 0;
            }

            // Earth Pressure Routine.
            WallStructureRef.InternalEP.FSlopeAngle = WallStructureRef.Geometry.SlopeAngle;

            // External FSlopeAngle is set again here: 0 for a flat slope or when the slope ends in
            // front of GradeTop.X, and the geometry slope otherwise. Delta keeps the value chosen
            // above.
            if (WallStructureRef.Geometry.SlopeAngle != 0)
            {
                if (WallStructureRef.GeoPts.SlopeOff.X < WallStructureRef.GeoPts.GradeTop.X)
                {
                    WallStructureRef.ExternalEP.FSlopeAngle = 0;
                }
                else
                {
                    WallStructureRef.ExternalEP.FSlopeAngle = WallStructureRef.Geometry.SlopeAngle;
                }
            }
            else
            {
                WallStructureRef.ExternalEP.FSlopeAngle = 0;
            }

            WallStructureRef.ExternalEP.CalcEarthPressure(localHt);
            WallStructureRef.InternalEP.CalcEarthPressure(localHt);

            // Failure-plane lines are built only when localHt is exactly 0. The internal line is
            // computed from FRho first, and for the listed methods it is then replaced by one at
            // π/4 + φ/2 (for φ = 30°, 60°).
            if (localHt == 0)
            {
                // internal here is computed as is the external
                WallStructureRef.GeoPts.FPLinesInt = WallStructureRef.InternalEP.FindSlopeIntercept(
                    WallStructureRef, WallStructureRef.InternalEP.FRho, true);

                if (GlobalVar.Gravity)
                {
                    WallStructureRef.GeoPts.FPLinesExt = WallStructureRef.ExternalEP.FindSlopeIntercept(
                        WallStructureRef,
                        WallStructureRef.ExternalEP.FRho, false);
                }
                else
                {
                    if ((Section.DesignMethod == TDesignMethod.AASHTO_LRFD) ||
                        (Section.DesignMethod == TDesignMethod.AASHTO_LRFD_2012) ||
                        (Section.DesignMethod == TDesignMethod.AASHTO_2002) ||
                        (Section.DesignMethod == TDesignMethod.CAN_CSA_S6) ||
                        (Section.DesignMethod == TDesignMethod.SIMPLIFIED_STIFFNESS))
                    {
                        WallStructureRef.GeoPts.FPLinesInt = WallStructureRef.InternalEP.FindSlopeIntercept(
                            WallStructureRef,
                            (Math.PI / 4) + (WallStructureRef.InternalSoil.Phi / 2),
                            true);
                    }
                    else
                    {
                        WallStructureRef.GeoPts.FPLinesInt = WallStructureRef.InternalEP.FindSlopeIntercept(
                            WallStructureRef, WallStructureRef.InternalEP.FRho, true);
                    }
                    WallStructureRef.GeoPts.FPLinesExt = WallStructureRef.ExternalEP.FindSlopeIntercept(
                        WallStructureRef,
                        WallStructureRef.ExternalEP.FRho, false);
                }
            }
        }
    }
}

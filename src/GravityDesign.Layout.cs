/*
 * Lays out a gravity retaining wall row by row and checks it. Layout can build a new wall from the
 * top row downward, or it can rebuild one partial wall per row with ReBuildWall and recalculate
 * each one. Each partial wall is a WallStructure in Section.WallStructures. Its DesignHt runs from
 * the full height down to its lowest row's origin. Calculate runs the force and moment pipeline on
 * one partial wall and returns false when sliding, overturning or, for a low base, sliding at the
 * leveling pad fails. FinishLayout then copies the last partial wall's results onto
 * Section.WallStructure, so that list must hold at least one entry by then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CydaZo.Routines;

namespace CydaZo
{
    public partial class GravityDesign : WallDesign
    {
        /// <summary>
        /// Runs the check pipeline in a fixed order: setup, geometry, soil blocks, earth forces,
        /// weights, then forces, centres of mass, lever arms, moments and their sums. Each step
        /// reads what the earlier ones stored. When the ManualReCalc preference is set it returns
        /// true without calculating anything.
        /// </summary>
        public override bool Calculate(TCalcMode calcMode, WallStructure wallStructure)

        {


            // result is the overall verdict. result2 holds the leveling-pad sliding check and
            // stays true when that check is not run.
            bool result = true;
            bool result2 = true;

            if (GlobalVar.Preferences.ManualReCalc) {
                return true;
            }

            CalcInitialize(Section, wallStructure);
            CalcGeometry(wallStructure.Geometry.DesignHt);
            Routines.Routines.AddSoilBlocks(wallStructure);
            CalcEarthForces(wallStructure);
            CalcWeights();
            // Seismic active pressure is computed on WallStructureRef's external earth pressure,
            // not on the wallStructure argument. The two are the same wall when the caller sets
            // WallStructureRef first, as Layout's recalculation loop and CalcFirstRow do.
            WallStructureRef.ExternalEP.CalcSeismicPa();



            CalcVerticals();
            CalcHorizontals();
            CalcCenterOfMassBlock();
            CalcCenterOfMassSoil2();
            CalcCenterOfMassSoil0();


            CalcLengths();
            CalcLengthsCenter();
            CalcMoments();
            CalcMomentsCenter();
            SumForces();
            SumMoments();
            SumMomentsCenter();
      

            // slide and ot hold the sliding and overturning results at the block base. The
            // leveling-pad branches overwrite ot, so the final overturning verdict comes from the
            // last CalcOverturning call.
            var slide = CalcSliding();
            var ot = CalcOverturning();
            CalcEccentricity();

            // If the top of the wall will be lower than the design height at the last block stop the iterations
            if (Routines.Routines.GTE(Math.Round(WallStructureRef.Geometry.DesignHt, 2), Math.Round(wallStructure.Geometry.Ht, 2)) && GlobalVar.CheckTopOfWall == false) {

                // Foundation checks run only for the wall whose design height, rounded to two
                // places, passes Routines.GTE against its rounded full height, and only when
                // CheckTopOfWall is false. Calc_Levelpd is raised for this block and lowered at
                // its end.
                GlobalVar.Calc_Levelpd = true;
                // offset is the length of the last row. It places the pad's back corner and is
                // passed to every CalcBearing call below.
                double offset        = wallStructure.WallBlocks[wallStructure.WallBlocks.Count - 1].Length;

                if (wallStructure.LevelingPad == LevelingPdTypes.lpConcrete) {
                    if (wallStructure.Geometry.LpThickness >= GlobalVar.Preferences.LvlPadLimit) {
                        // Need to design leveling pad or there is a concrete leveling pad
                        if (GlobalVar.Preferences.ForcesToBaseOfConcretePad) {
                            // Pad base points: the front bottom drops by LpThickness. The back
                            // bottom X is the front X plus the rear pad width plus offset times
                            // cos(Tilt), and the back Y falls by sin(Tilt) times offset plus both
                            // pad widths. Example: thickness 0.15 and Tilt 0 put both bottom Ys at
                            // -0.15.
                            wallStructure.GeoPts.BottomFrontLvlPd.Y = (float)(0.0 - wallStructure.Geometry.LpThickness);
                            wallStructure.GeoPts.BottomBackLvlPd.X = (float)(wallStructure.GeoPts.BottomFront.X + wallStructure.Geometry.LpWidthRear + Math.Cos(wallStructure.Geometry.Tilt) * offset);
                            wallStructure.GeoPts.BottomBackLvlPd.Y = (float)(wallStructure.GeoPts.BottomFrontLvlPd.Y - (Math.Sin(wallStructure.Geometry.Tilt) * (offset + wallStructure.Geometry.LpWidthFront + wallStructure.Geometry.LpWidthRear)));
                            // The face angle and soil blocks are reset after the pad points move.
                            // SetEarthPressuresAtLevelingPad then rebuilds forces and moments
                            // before eccentricity, sliding (passed true) and overturning are
                            // checked at the pad.
                            wallStructure.ExternalEP_lvlpad.FFaceAngle = SetFaceAngle("External", true);
                            Routines.Routines.AddSoilBlocks(wallStructure);


                            SetEarthPressuresAtLevelingPad();
                            CalEccentricityAtLevelingPad();
                            result2              = CalcSlidingAtBaseOfLevelingPad(true);
                            ot                   = CalcOverturning();
                            CalcBearing(offset);
                        } else {
                            // This branch moves only the pad's back X and leaves the bottom Ys as
                            // they are. It uses SetEarthPressures, and sliding at the pad is
                            // called with false.
                            wallStructure.GeoPts.BottomBackLvlPd.X = (float)(wallStructure.GeoPts.BottomFront.X + wallStructure.Geometry.LpWidthRear + Math.Cos(wallStructure.Geometry.Tilt) * offset);
                            wallStructure.ExternalEP_lvlpad.FFaceAngle = SetFaceAngle("External", true);
                            Routines.Routines.AddSoilBlocks(wallStructure);
                            SetEarthPressures();
                            CalEccentricityAtLevelingPad();
                            result2              = CalcSlidingAtBaseOfLevelingPad(false);
                            ot                   = CalcOverturning();
                            CalcBearing(offset);
                        }
                    }
                    else {
                        // For a pad thinner than LvlPadLimit, the face angle is set on ExternalEP
                        // rather than ExternalEP_lvlpad, and the block-base eccentricity routine
                        // is used.
                        wallStructure.ExternalEP.FFaceAngle = SetFaceAngle("External", true);
                        Routines.Routines.AddSoilBlocks(wallStructure);
                        SetEarthPressures();
                        CalcEccentricity();
                        result2 = CalcSlidingAtBaseOfLevelingPad(false);
                        ot      = CalcOverturning();
                        CalcBearing(offset);
                    }
                }
                else {
                    // No leveling pad programatically designed, or the designed leveling pad is thinner than the forced thickness for sliding
                    if (GlobalVar.Preferences.SlidingOnFoundation) {
                        // With no concrete pad, foundation sliding is checked only when the
                        // SlidingOnFoundation preference is set; otherwise result2 stays true.
                        // Bearing is checked in every branch.
                        result2 = CalcSlidingAtBaseOfLevelingPad(false);
                    }

                    CalcBearing(offset);
                }

                GlobalVar.Calc_Levelpd = false;
            }

            // A failed overturning or block-base sliding check fails the wall. A failed pad
            // sliding check counts only when BottomBack.Y is at or below Util.ft_mt(0.1). Example:
            // slide and ot true, result2 false and BottomBack.Y above that limit returns true.
            if (ot == false) {
               
                result = false;
            }

            if (wallStructure.GeoPts.BottomBack.Y <= Util.ft_mt((0.1))) {
                if (result2 == false) {
                    result = false;
                }
            }

            if (slide == false) {
                result = false;
            }

            return result;

        }

        /// <summary>
        /// A gravity wall holds no grids, so the list is not used: the wall is checked as the
        /// two-argument Calculate checks it.
        /// </summary>
        public override bool Calculate(TCalcMode calcMode, WallStructure wallStructure, List<Reinforcing> reinforcing)
        {
            return Calculate(calcMode, wallStructure);
        }

        /// <summary>
        /// Replaces Section.WallStructures with one partial wall per row of wallStructure. Entry i
        /// copies Section.WallStructure and holds rows 0 to i, so entry 0 has only the first row
        /// and the last entry has every row. The rows are the same Row objects as in wallStructure.
        /// </summary>
        public virtual void ReBuildWall(WallStructure wallStructure) {
            Section.WallStructures.Clear();
            for (int i = 0; i < wallStructure.WallBlocks.Count; i++) {
                var nWall = new WallStructure(Section.WallStructure);
                nWall.WallBlocks.Clear();
                for (int j = 0; j <= i; j++) {
                    nWall.WallBlocks.Add(wallStructure.WallBlocks[j]);
                }

                // DesignHt runs from Ht down to the first block origin of the lowest row. Example:
                // Ht 3.0 and origin Y 1.2 give DesignHt 1.8.
                nWall.Geometry.DesignHt = nWall.Geometry.Ht - wallStructure.WallBlocks[i].Blocks[0].BlockOrigin.Y;

                // When a row's origin differs from its first block's origin, the row takes the
                // block's origin. Because the row object is shared, wallStructure's row changes as
                // well.
                if (wallStructure.WallBlocks[i].Blocks[0].BlockOrigin != wallStructure.WallBlocks[i].BlockOrigin) {
                    nWall.WallBlocks[i].BlockOrigin = wallStructure.WallBlocks[i].Blocks[0].BlockOrigin;
                }

                // Soil, factor and seismic settings are assigned from wallStructure, so each
                // partial wall is checked with the same inputs.
                nWall.LevelingPad         = wallStructure.LevelingPad;
                nWall.SelectFill          = wallStructure.SelectFill;
                nWall.CrushStoneOverBlock = wallStructure.CrushStoneOverBlock;
                nWall.BlkVendor           = wallStructure.BlkVendor;
                nWall.InternalSoil        = wallStructure.InternalSoil;
                nWall.ExternalSoil        = wallStructure.ExternalSoil;
                nWall.FoundationSoil      = wallStructure.FoundationSoil;
                nWall.LevelingPadSoil     = wallStructure.LevelingPadSoil;
                nWall.InFillSoil          = wallStructure.InFillSoil;
                nWall.DrainZoneSoil       = wallStructure.DrainZoneSoil;
                nWall.IFoS                = wallStructure.IFoS;
                nWall.seisIFoS            = wallStructure.seisIFoS;
                nWall.Factors             = wallStructure.Factors;
                nWall.Seismic             = wallStructure.Seismic;
                Section.WallStructures.Add(nWall);
            }
        }

      
        
        /// <summary>
        /// Reruns Calculate's force and moment pipeline on WallStructureRef after the pad geometry
        /// has moved. It leaves out CalcGeometry, the seismic step and the pass/fail checks, and it
        /// rebuilds soil blocks before CalcInitialize.
        /// </summary>
        public virtual void SetEarthPressuresAtLevelingPad() {
            
            Routines.Routines.AddSoilBlocks(WallStructureRef);
            CalcInitialize(Section, WallStructureRef);
            CalcEarthForces(WallStructureRef);
            CalcWeights();


            CalcVerticals();
            CalcHorizontals();
            CalcCenterOfMassBlock();
            CalcCenterOfMassSoil2();
            CalcCenterOfMassSoil0();

            CalcLengths();

            CalcLengthsCenter();
            CalcMoments();
            CalcMomentsCenter();
            SumForces();
            SumMoments();
            SumMomentsCenter();
        }


        /// <summary>
        /// A recalculation, or a missing main wall, rebuilds the partial walls from
        /// Section.WallStructure; otherwise the main wall's reinforcing list is emptied.
        /// </summary>
        public override void Layout(TCalcMode calc) {
            if (calc == TCalcMode.cmReCalc || Section.WallStructure == null) {
                ReBuildWall(Section.WallStructure);
            }
            else {
                Section.WallStructure.Reinforcing.Clear();
            }

            if (calc == TCalcMode.cmNewCalc) {
                double ht     = Routines.Routines.GetBlockHeight();
                var    useCap = Routines.Routines.GetUseCap();

                // A zero block height is treated as no block selected, and the layout stops with
                // an exception.
                if (ht == 0) {
                    throw new Exception("No Block Selected");
                }

                double baseBlkOffset = Section.WallStructure.Geometry.BaseBlockOffset;

                var capCount = GetCapCount();
                GlobalVar.CapBlocks = capCount.Item1;

                var    totals     = GetTotalCount(ht, GlobalVar.CapBlocks.Count, baseBlkOffset);
                int    capUnit    = totals.Item1;
                int    totalCount = totals.Item2;
                // The starting height comes from GetTotalCount, less the base block offset. The
                // next step also subtracts the top unit's height times cos(Tilt), using the cap
                // unit if any cap blocks exist, else the first face block. Example: 2.0, offset
                // 0.1, height 0.2 and Tilt 0 give pointY 1.7.
                double pointY     = totals.Item3 - baseBlkOffset;

                if (GlobalVar.CapBlocks.Count == 0) {
                    pointY -= GlobalVar.FaceBlocks[0].Height_M * Math.Cos(Section.WallStructure.Geometry.Tilt);
                }
                else {
                    pointY -= GlobalVar.CapBlocks[capUnit].Height_M * Math.Cos(Section.WallStructure.Geometry.Tilt);
                }

                // First block
                CalcFirstRow(true, totalCount, capUnit, ht, useCap, ref pointY);

                // Subsequent blocks
                CalcNextRows(true, totalCount, ht, pointY);

                // The last partial wall supplies the main wall's geometry points and row list. The
                // loop reads rows 0 to Count-1 from it, so that wall needs at least as many rows
                // as there are partial walls.
                int index           = Section.WallStructures.Count - 1;
                Section.WallStructure.GeoPts.Copy(Section.WallStructures[index].GeoPts);

                if (Section.WallStructure.WallBlocks == null) {
                    Section.WallStructure.WallBlocks = new List<Row>();
                }
                else {
                    Section.WallStructure.WallBlocks.Clear();
                }

                for (int i = 0; i < Section.WallStructures.Count; i++) {
                    Section.WallStructure.WallBlocks.Add(Section.WallStructures[index].WallBlocks[i]);
                }

                // Soil blocks come from the last partial wall: the leveling-pad list when
                // GetCalcLevelingPad holds for WallStructureRef, else the regular list.
                if (Routines.Routines.GetCalcLevelingPad(WallStructureRef)) {
                    CopySoilBlocksLevelingPad();
                }
                else {
                    CopySoilBlocks();
                }
            }
            else {
                // Each partial wall is made WallStructureRef before Calculate, so steps that read
                // WallStructureRef work on that wall. The pass/fail results are not kept here.
                foreach (var v in Section.WallStructures) {
                    WallStructureRef = v;
                    Calculate(TCalcMode.cmReCalc, WallStructureRef);
                }


            }

            // Geometry is recalculated at full height and the layers are named before FinishLayout
            // copies the last partial wall's results.
            CalcGeometry(Section.WallStructure.Geometry.Ht);
            Routines.Routines.NameWallLayers(Section.WallStructures);
            FinishLayout();
        }

        /// <summary>
        /// Collects cap blocks from BlocksAvailable. Item1 holds the blocks and Item2 holds a cap
        /// name for each one, from GetCapName. For the vendor name tested here, type codes starting
        /// with C or T count; for any other vendor only C counts.
        /// </summary>
        public static Tuple<List<WallBlocks>, List<string>> GetCapCount() {
            var blocks   = new List<WallBlocks>();
            var foundCap = new List<string>();

            foreach (var v in GlobalVar.BlocksAvailable) {
                int len = 0;

                if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 11, "MAGNUMSTONE")) {
                    if (v.Blktype.Substring(0, 1) == "C" || v.Blktype.Substring(0, 1) == "T") {
                        // The number after the letter is one digit for a two-character code and
                        // two digits otherwise. For example, C8 gives 8 and C12 gives 12.
                        if (v.Blktype.Length == 2) {
                            len = int.Parse(v.Blktype.Substring(1, 1));
                        }
                        else {
                            len = int.Parse(v.Blktype.Substring(1, 2));
                        }

                        foundCap.Add(Routines.Routines.GetCapName(len, GlobalVar.BlocksAvailable));
                        blocks.Add(v);
                    }
                }
                else {
                    if (v.Blktype.Substring(0, 1) == "C") {
                        if (v.Blktype.Length == 2) {
                            len = int.Parse(v.Blktype.Substring(1, 1));
                        }
                        else {
                            len = int.Parse(v.Blktype.Substring(1, 2));
                        }

                        foundCap.Add(Routines.Routines.GetCapName(len, GlobalVar.BlocksAvailable));
                        blocks.Add(v);
                    }
                }
            }

            var tuple = new Tuple<List<WallBlocks>, List<string>>(blocks, foundCap);
            return tuple;
        }

        /// <summary>
        /// Copies the last partial wall's results onto Section.WallStructure so the main wall
        /// reports them. Any exception while creating or copying the factors of safety is caught
        /// and ignored, and the copies below still run.
        /// </summary>
        public virtual void FinishLayout() {
            try {
                if (Section.WallStructure.OFoS == null) {
                    Section.WallStructure.OFoS = new FactorsOfSafety(false);
                }

                if (Section.WallStructure.seisOFoS == null) {
                    Section.WallStructure.seisOFoS = new FactorsOfSafety(true);
                }

                Section.WallStructure.OFoS.Copy(Section.WallStructures[Section.WallStructures.Count - 1].OFoS);
                Section.WallStructure.seisOFoS.Copy(Section.WallStructures[Section.WallStructures.Count - 1].seisOFoS);
            }
            catch { }

            Section.WallStructure.Seismic.Copy(Section.WallStructures[Section.WallStructures.Count - 1].Seismic);
            Section.WallStructure.Bearing  = Section.WallStructures[Section.WallStructures.Count - 1].Bearing;
            Section.WallStructure.sBearing = Section.WallStructures[Section.WallStructures.Count - 1].sBearing;
            Section.WallStructure.Qult     = Section.WallStructures[Section.WallStructures.Count - 1].Qult;
            Section.WallStructure.Qults    = Section.WallStructures[Section.WallStructures.Count - 1].Qults;
            Section.WallStructure.ExternalEP.Copy(Section.WallStructures[Section.WallStructures.Count - 1].ExternalEP);
            Section.WallStructure.ExternalEP_lvlpad.Copy(Section.WallStructures[Section.WallStructures.Count - 1].ExternalEP_lvlpad);
            Section.WallStructure.LevelingPadSoil.Copy(Section.WallStructures[Section.WallStructures.Count - 1].LevelingPadSoil);
            Section.WallStructure.ResultData                = Section.WallStructures[Section.WallStructures.Count - 1].ResultData;
            Section.WallStructure.ResultData_LvlPd          = Section.WallStructures[Section.WallStructures.Count - 1].ResultData_LvlPd;
            Section.WallStructure.ExternalEP.FPpassiveWall  = Section.WallStructures[Section.WallStructures.Count - 1].ExternalEP.FPpassiveWall;
            Section.WallStructure.GeoPts.Copy(Section.WallStructures[Section.WallStructures.Count - 1].GeoPts);
            // SearchForLowestFactors runs after all the copies. Both overturning factors are then
            // set from OverturningMin.
            SearchForLowestFactors();
            Section.WallStructure.OFoS.Gr_Overturning = Section.WallStructure.OFoS.OverturningMin;
            Section.WallStructure.OFoS.Overturning    = Section.WallStructure.OFoS.OverturningMin;
            Section.WallStructure.HingeHeight = Section.WallStructures[Section.WallStructures.Count - 1].HingeHeight;

            Section.WallStructure.Geometry.BackHt = Section.WallStructures[Section.WallStructures.Count - 1].Geometry.BackHt;
           
        }

        /// <summary>
        /// Refills the main wall's leveling-pad soil list with new SoilBlock objects, each filled
        /// by Copy from the last partial wall's entries.
        /// </summary>
        public void CopySoilBlocksLevelingPad() {
            if (Section.WallStructure.SoilBlocksLvlpad == null) {
                Section.WallStructure.SoilBlocksLvlpad = new List<SoilBlock>();
            }
            else {
                Section.WallStructure.SoilBlocksLvlpad.Clear();
            }

            for (int i = 0; i < Section.WallStructures[Section.WallStructures.Count - 1].SoilBlocksLvlpad.Count; i++) {
                var sb = new SoilBlock();
                sb.Copy(Section.WallStructures[Section.WallStructures.Count - 1].SoilBlocksLvlpad[i]);
                Section.WallStructure.SoilBlocksLvlpad.Add(sb);
            }
        }

        /// <summary>
        /// Unlike CopySoilBlocksLevelingPad, this adds the last partial wall's SoilBlock objects
        /// themselves, so both lists hold the same objects.
        /// </summary>
        public void CopySoilBlocks() {
            if (Section.WallStructure.SoilBlocks == null) {
                Section.WallStructure.SoilBlocks = new List<SoilBlock>();
            }
            else {
                Section.WallStructure.SoilBlocks.Clear();
            }

            for (int i = 0; i < Section.WallStructures[Section.WallStructures.Count - 1].SoilBlocks.Count; i++) {
                Section.WallStructure.SoilBlocks.Add(Section.WallStructures[Section.WallStructures.Count - 1].SoilBlocks[i]);
            }
        }

        /// <summary>
        /// Builds the first row from the cap block at capUnit when any cap blocks exist, else from
        /// the first face block. It places the row at height pty, adds it to Section.WallStructure,
        /// creates the first partial wall and, when gravity is true, calculates it.
        /// </summary>
        public virtual void CalcFirstRow(bool gravity, double totalCount, int capUnit, double blkHt, bool useCap, ref double pty) {

            Row newRow;

            if (GlobalVar.CapBlocks.Count > 0) {
                newRow = new Row(GlobalVar.CapBlocks[capUnit]);
            }
            else {
                newRow = new Row(GlobalVar.FaceBlocks[0]);
            }

            newRow.Blocks = new List<BlockRec>();

            // For the three vendor names tested here, the block placed in the row follows useCap
            // rather than whether cap blocks exist. The Row itself is still built by the cap count
            // above.
            if (GlobalVar.BlockVendor.CompanyName == "UltraBlock" || Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 13, "ECOLOGY BLOCK") || Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, "TerraBlock")) {
                if (useCap) {
                    newRow.Blocks.Add(new WallBlocks(GlobalVar.CapBlocks[capUnit]));
                }
                else {
                    newRow.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));
                }
            }
            else {
                if (GlobalVar.CapBlocks.Count > 0) {
                    newRow.Blocks.Add(new WallBlocks(GlobalVar.CapBlocks[capUnit]));
                }
                else {
                    newRow.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));
                }
            }


            // Two origins are stored: a plain vertical one and one using Tilt. The row takes the
            // tilted origin, along with the slope and intercept values of its block.
            newRow.Blocks[0].BlockOriginVertical = Routines.Routines.GetNewPositionVertical(Section.WallStructure, pty);
            newRow.Blocks[0].BlockOrigin = Routines.Routines.GetNewPositionVertical(Section.WallStructure,
                                                                          pty,
                                                            Section.WallStructure.Geometry.Tilt);
            newRow.BlockOrigin = newRow.Blocks[0].BlockOrigin;
            newRow.Slope = newRow.Blocks[0].Slope;
            newRow.Intercept_M = newRow.Blocks[0].Intercept_M;
            newRow.StoneSlope = newRow.Blocks[0].StoneSlope;
            newRow.StoneIntercept_M = newRow.Blocks[0].StoneIntercept_M;

            // Only one density is carried over: Concrete_Density for blocks designed by unit mass,
            // Density_M otherwise.
            if (newRow.Blocks[0].DesignedByUnitMass) {
                newRow.Concrete_Density = newRow.Blocks[0].Concrete_Density;
            }
            else {
                newRow.Density_M = newRow.Blocks[0].Density_M;
            }

            newRow.Granular_M = newRow.Blocks[0].Granular_M;


         
            // The next row starts one face block height lower, projected by cos(Tilt), even when
            // this row is a cap. Example: pty 1.7, height 0.2 and Tilt 0 give 1.5.
            pty -= GlobalVar.FaceBlocks[0].Height_M * Math.Cos(Section.WallStructure.Geometry.Tilt);

            Section.WallStructure.WallBlocks.Add(newRow);
            Section.WallStructure.WallBlocks[0].Blocks[0].Vendor = GlobalVar.AllVendors[Routines.Routines.FindVendor(GlobalVar.BlockVendor.CompanyName)];
            // These two lines update the wall WallStructureRef pointed to before it is moved to
            // the first partial wall just below.
            WallStructureRef.WallBlocks[0].BlockOrigin = newRow.Blocks[0].BlockOrigin;
            WallStructureRef.WallBlocks[0].CopyBlock(newRow.Blocks[0]);
            // The new partial wall copies Section.WallStructure. WallStructureRef becomes the
            // list's first entry, whose DesignHt is Ht minus this row's origin Y.
            Section.WallStructures.Add(new WallStructure(Section.WallStructure));
            WallStructureRef = Section.WallStructures[0];

            WallStructureRef.Geometry.DesignHt = WallStructureRef.Geometry.Ht -
                                                 newRow.BlockOrigin.Y;
            if (gravity) {
                Calculate(TCalcMode.cmNewCalc, WallStructureRef);
            }
        } // CalcFirstRow()
    } // class GravityDesign
}

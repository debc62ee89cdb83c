/*
 * Builds a gravity wall as a chain of stages in Section.WallStructures, where stage k is a copy of
 * stage k−1 plus one new course, stored as WallBlocks[k]. CalcNextRows lays out the blocks of each
 * course and works out the course's length and averaged density. When a course is too short for
 * its height, or when Calculate reports instability, it swaps in deeper or vendor-specific units.
 * WallStructureRef marks the current stage and is shared by every method here. GlobalVar supplies
 * the vendor name and the face, cap, trunk, anchor and available block lists. GetTotalCount gives
 * the number of courses, and SearchForLowestFactors then gathers the lowest safety factors of all
 * stages onto Section.WallStructure.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

#endregion

namespace CydaZo
{
    /// <summary>
    /// Defines procedures for gravity wall design.
    /// </summary>
    public partial class GravityDesign : WallDesign
    {

        #region Public Methods

        /// <summary>
        /// Procedure used to determine each successive row of modular units for a gravity retaining wall
        /// </summary>
        /// <param name="gravity">indicates if this is a gravity wall</param>
        /// <param name="totalCount">total number of modular rows of units</param>
        /// <param name="blkHt">height of modular unit</param>
        /// <param name="pty">starting y value for start of modular unit</param>
        public virtual void CalcNextRows(bool gravity, double totalCount, double blkHt, double pty)
        {
            // Declared outside the row loop, so if no face block type matches a later row, the
            // index found for an earlier row is kept, starting from 0.
            int faceBlockIndex = 0;
            // The count is truncated from the double; when no cap blocks exist, one course fewer
            // is built here.
            int blockRowCount = (int)totalCount;
            if (GlobalVar.CapBlocks.Count == 0) blockRowCount--;

            // Starts at 1 because stage 0 and its row 0 must already exist; each pass appends one
            // stage and gives it row i.
            for (int i = 1; i <= blockRowCount; i++)
            {
                int j = 0;
                // The new stage is built from the current WallStructureRef, and the reference then
                // moves to it; index [i] finds it only when the list held exactly i stages before
                // the add.
                this.Section.WallStructures.Add(new WallStructure(WallStructureRef));
                WallStructureRef = this.Section.WallStructures[i];

                // The row is seeded from the first face block, but its block list is replaced at
                // once, so only row-level defaults come from the seed.
                Row calcRow = new Row((BlockRec)GlobalVar.FaceBlocks[0]);

                calcRow.Blocks = new List<BlockRec>();

                if (i == 1)
                {
                    // The first row's block set depends on the vendor name; every branch puts a
                    // face block first, so Blocks[0] is always a face unit here.
                    if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, 0, 12, "GravityStone"))
                    {
                        calcRow.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));
                    }
                    else if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, 0, 22, "GravityStone Tradition"))
                    {
                        // A FindBlock result above zero counts as found, and in that case only the
                        // face block is used.
                        if (Routines.Routines.FindBlock(GlobalVar.BlockVendor.CompanyName, "Core", GlobalVar.BlocksAvailable) > 0)
                        {
                            calcRow.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));
                        }
                        else
                        {
                            calcRow.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));

                            // Trunk and anchor units are each added only when their list is
                            // non-empty, so this row can hold one, two or three blocks, front to
                            // back.
                            if (GlobalVar.TrunkBlocks.Count > 0)
                                calcRow.Blocks.Add(new WallBlocks(GlobalVar.TrunkBlocks[0]));

                            if (GlobalVar.AnchorBlocks.Count > 0)
                                calcRow.Blocks.Add(new WallBlocks(GlobalVar.AnchorBlocks[0]));
                        }
                    }
                    else
                    {
                        calcRow.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));
                    }

                    // Sums density × depth × height over the row, so that density can be averaged
                    // by cross-section area below.
                    double totalRowDensity = 0;

                    for (int cr = 0; cr < calcRow.Blocks.Count; cr++)
                    {
                        if (cr == 0)
                        {
                            // The first block starts at pty; BlockOriginVertical is placed without
                            // tilt, while BlockOrigin uses Geometry.Tilt.
                            calcRow.Blocks[0].BlockOriginVertical = Routines.Routines.GetNewPositionVertical(WallStructureRef, pty);
                            calcRow.Blocks[0].BlockOrigin = Routines.Routines.GetNewPositionVertical(WallStructureRef, pty, WallStructureRef.Geometry.Tilt);

                            calcRow.BlockOrigin = calcRow.Blocks[0].BlockOrigin;
                            calcRow.Height_M = calcRow.Blocks[0].Height_M;
                            // Row length starts at the first block's depth and grows by each later
                            // block's depth.
                            calcRow.Length = calcRow.Blocks[0].Depth_M;

                            totalRowDensity = calcRow.Blocks[0].Density_M * calcRow.Blocks[cr].Depth_M * calcRow.Blocks[cr].Height_M;
                        }
                        else
                        {
                            // Each later block is placed from the previous block's vertical
                            // origin, shifted by its own depth, with y equal to the previous y
                            // minus its own height.
                            calcRow.Blocks[cr].BlockOriginVertical = Routines.Routines.GetNewPositionVertical(calcRow.Blocks[cr - 1].BlockOriginVertical, calcRow.Blocks[cr].Depth_M, calcRow.Blocks[cr - 1].BlockOriginVertical.Y - calcRow.Blocks[cr].Height_M);
                            calcRow.Blocks[cr].BlockOrigin = Routines.Routines.GetNewPositionVertical(WallStructureRef, calcRow.Blocks[cr - 1].BlockOriginVertical, calcRow.Blocks[cr].Depth_M, calcRow.Blocks[cr].Depth_M, calcRow.Blocks[cr - 1].BlockOriginVertical.Y - calcRow.Blocks[cr].Height_M);

                            calcRow.BlockOrigin = calcRow.Blocks[cr].BlockOrigin;
                            calcRow.Height_M = calcRow.Blocks[cr].Height_M;
                            calcRow.Length += calcRow.Blocks[cr].Depth_M;

                            totalRowDensity += calcRow.Blocks[cr].Density_M * calcRow.Blocks[cr].Depth_M * calcRow.Blocks[cr].Height_M;
                        }

                        // Row friction values come from the first trunk block when one exists;
                        // otherwise they come from the first face block, with a stone slope of
                        // atan(LevelingPadInteraction), e.g. 1.0 gives about 0.785 rad.
                        if (GlobalVar.TrunkBlocks.Count > 0)
                        {
                            calcRow.Slope = GlobalVar.TrunkBlocks[0].Slope;
                            calcRow.Intercept_M = GlobalVar.TrunkBlocks[0].Intercept_M;
                            calcRow.StoneSlope = GlobalVar.TrunkBlocks[0].StoneSlope;
                            calcRow.StoneIntercept_M = GlobalVar.TrunkBlocks[0].StoneIntercept_M;
                        }
                        else
                        {
                            calcRow.Slope = GlobalVar.FaceBlocks[0].Slope;
                            calcRow.Intercept_M = GlobalVar.FaceBlocks[0].Intercept_M;
                            calcRow.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction);
                            calcRow.StoneIntercept_M = GlobalVar.FaceBlocks[0].StoneIntercept_M;
                        }

                        calcRow.Granular_V = calcRow.Blocks[cr].Granular_V;
                        // Gives an area-weighted average: depths 0.6 and 0.4, height 0.2,
                        // densities 2000 and 1500 give (240 + 120) / (1.0 × 0.2) = 1800.
                        calcRow.Density_M = totalRowDensity / (calcRow.Length * calcRow.Height_M);
                        calcRow.CenterOfGravity_M = calcRow.Blocks[cr].CenterOfGravity_M;
                        calcRow.Concrete_Vol = calcRow.Blocks[cr].Concrete_Vol;

                        // A unit-mass block keeps the averaged density and supplies the concrete
                        // density; any other block overwrites Density_M with its own density, so
                        // the last block seen decides the result.
                        if (calcRow.Blocks[cr].DesignedByUnitMass)
                            calcRow.Concrete_Density = calcRow.Blocks[cr].Concrete_Density;
                        else
                            calcRow.Density_M = calcRow.Blocks[cr].Density_M;

                        calcRow.Granular_M = calcRow.Blocks[cr].Granular_M;
                    }
                }
                else
                {
                    // Each later course starts from a copy of the newest row of the previous
                    // stage, so substitutions made there carry upward course by course.
                    calcRow.Blocks = Routines.Routines.CopyBlocks(this.Section.WallStructures[i - 1].WallBlocks[i - 1].Blocks);
                    // Length is rebuilt from totalDepth after the loop instead of being summed
                    // inside it.
                    calcRow.Length = 0;
                    double totalRowDensity = 0;
                    double totalDepth = 0;

                    for (int cr = 0; cr < calcRow.Blocks.Count; cr++)
                    {
                        if (cr == 0)
                        {
                            calcRow.Blocks[0].BlockOriginVertical = Routines.Routines.GetNewPositionVertical(WallStructureRef, pty);
                            calcRow.Blocks[0].BlockOrigin = Routines.Routines.GetNewPositionVertical(WallStructureRef, pty, WallStructureRef.Geometry.Tilt);
                        }
                        else
                        {
                            // Later blocks in a copied course are placed behind the previous block
                            // using its depth, all at the same pty.
                            calcRow.Blocks[cr].BlockOriginVertical = Routines.Routines.GetNewPositionVertical(calcRow.Blocks[cr - 1].BlockOriginVertical, calcRow.Blocks[cr - 1].Depth_M, pty);
                            calcRow.Blocks[cr].BlockOrigin = Routines.Routines.GetNewPositionVertical(WallStructureRef, calcRow.Blocks[cr - 1].BlockOrigin, calcRow.Blocks[cr - 1].Depth_M, calcRow.Blocks[cr].Depth_M, pty);
                        }

                        calcRow.BlockOrigin = calcRow.Blocks[cr].BlockOrigin;
                        calcRow.Height_M = calcRow.Blocks[cr].Height_M;
                        totalDepth += calcRow.Blocks[cr].Depth_M;
                        calcRow.Granular_V = calcRow.Blocks[cr].Granular_V;
                        totalRowDensity += calcRow.Blocks[cr].Density_M * calcRow.Blocks[cr].Depth_M * calcRow.Blocks[cr].Height_M;
                        calcRow.CenterOfGravity_M = calcRow.Blocks[cr].CenterOfGravity_M;
                        calcRow.Concrete_Vol = calcRow.Blocks[cr].Concrete_Vol;

                        if (calcRow.Blocks[cr].DesignedByUnitMass)
                            calcRow.Concrete_Density = calcRow.Blocks[cr].Concrete_Density;
                        else
                            calcRow.Density_M = calcRow.Blocks[cr].Density_M;

                        calcRow.Granular_M = calcRow.Blocks[cr].Granular_M;

                        if (GlobalVar.TrunkBlocks.Count > 0)
                        {
                            calcRow.Slope = GlobalVar.TrunkBlocks[0].Slope;
                            calcRow.Intercept_M = GlobalVar.TrunkBlocks[0].Intercept_M;
                            calcRow.StoneSlope = GlobalVar.TrunkBlocks[0].StoneSlope;
                            calcRow.StoneIntercept_M = GlobalVar.TrunkBlocks[0].StoneIntercept_M;
                        }
                        else
                        {
                            calcRow.Slope = GlobalVar.FaceBlocks[0].Slope;
                            calcRow.Intercept_M = GlobalVar.FaceBlocks[0].Intercept_M;
                            calcRow.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction);
                            calcRow.StoneIntercept_M = GlobalVar.FaceBlocks[0].StoneIntercept_M;
                        }
                    }

                    // Same area-weighted average as the first row, taken once after all depths are
                    // summed; e.g. total 360 over depth 1.0 and height 0.2 gives 1800.
                    calcRow.Density_M = totalRowDensity / (totalDepth * calcRow.Height_M);
                    calcRow.Length = totalDepth;
                }

                // The vendor record is looked up by the current vendor's company name in
                // AllVendors.
                calcRow.Vendor = GlobalVar.AllVendors[Routines.Routines.FindVendor(GlobalVar.BlockVendor.CompanyName)];
                calcRow.Name = calcRow.Blocks[0].Name;
                calcRow.LongName = calcRow.Blocks[0].LongName;
                calcRow.MetricName = calcRow.Blocks[0].MetricName;
                // Row height is set to blkHt, whatever heights the blocks report.
                calcRow.Height_M = blkHt;
                calcRow.Depth_M = calcRow.Length;

                // The row's final slope and intercept values are those of its first block.
                calcRow.Slope = calcRow.Blocks[0].Slope;
                calcRow.Intercept_M = calcRow.Blocks[0].Intercept_M;
                calcRow.StoneSlope = calcRow.Blocks[0].StoneSlope;
                calcRow.StoneIntercept_M = calcRow.Blocks[0].StoneIntercept_M;

                calcRow.IsSRW = calcRow.Blocks[0].IsSRW;
                calcRow.HollowUnit = calcRow.Blocks[0].HollowUnit;
                calcRow.Blktype = calcRow.Blocks[0].Blktype;

                // Because the stage was copied from the previous one holding rows 0..i−1, the
                // appended row lands at WallBlocks[i].
                WallStructureRef.WallBlocks.Add(calcRow);
                WallStructureRef.WallBlocks[i].BlockOrigin = calcRow.Blocks[0].BlockOrigin;

                // Check if modular block is larger than allowed for the design with 
                // respect to height of the wall and, if the case, substitute for a smaller unit.
                if ( GlobalVar.BlockVendor.CompanyName.Length > 11 && Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, 0, 12, "GravityStone"))
                {
                    // Substitution is considered only when at least one available block has a type
                    // starting with "A".
                    bool foundAltBlock = false;

                    foreach (BlockRec blk in GlobalVar.BlocksAvailable)
                    {
                        if (blk.Blktype.Substring(0, 1) == "A")
                        {
                            foundAltBlock = true;
                            break;
                        }
                    }

                    try
                    {
                        if (foundAltBlock)
                        {
                            // DesignHt still holds the copied value here, since it is updated
                            // later, so this row's height is added: length 0.6, DesignHt 1.8,
                            // height 0.2 give 0.6 / 2.0 = 0.3 against MinLh.
                            if (calcRow.Length / (WallStructureRef.Geometry.DesignHt + calcRow.Height_M) < GlobalVar.Preferences.MinLh)
                            {
                                // The loop stops at the first "A" block, and the first block's
                                // name can match at most one of the three checks, so at most one
                                // replacement call is made per row.
                                foreach (BlockRec blk in GlobalVar.BlocksAvailable)
                                {
                                    if (blk.Blktype.Substring(0, 1) == "A")
                                    {
                                        if (calcRow.Blocks[0].Name == "CR")
                                            Routines.Routines.AddOrReplaceUnits(i, this.Section.WallStructures, this.Section);

                                        if (calcRow.Blocks[0].Name == "EG")
                                            Routines.Routines.AddOrReplaceUnits(i, this.Section.WallStructures, this.Section);

                                        if (calcRow.Blocks[0].Name == "MNI")
                                            Routines.Routines.AddOrReplaceUnits(i, this.Section.WallStructures, this.Section);

                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure in the check or replacement is rethrown as a new Exception
                        // whose message embeds the original exception text.
                        throw new Exception(string.Format("Can't find modular section: {0}", e));
                    }
                }

                // Finds the face block whose type matches the new row, so that deeper searches
                // start from the row's current unit.
                for (int i1 = 0; i1 < GlobalVar.FaceBlocks.Count; i1++)
                {
                    if (GlobalVar.FaceBlocks[i1].Blktype == this.Section.WallStructures[i].WallBlocks[i].Blktype)
                    {
                        faceBlockIndex = i1;
                        break;
                    }
                }

                // Design height is measured down to this row: Ht 3.0 and an origin Y of 0.6 give
                // 2.4.
                WallStructureRef.Geometry.DesignHt = WallStructureRef.Geometry.Ht - WallStructureRef.WallBlocks[i].BlockOrigin.Y;

                if (gravity)
                {
                    // These three vendor names are matched by upper-cased prefix, and they only
                    // get a "Full" replacement for a single "1X" block on row 3 of walls taller
                    // than 7.4 ft converted to metres.
                    if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 5, "ULTRA") ||
                        Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 13, "ECOLOGY BLOCK") ||
                        Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 10, "TERRABLOCK"))
                    {
                        if (WallStructureRef.Geometry.Ht > Util.ft_mt(7.4))
                        {
                            if (calcRow.Blocks[0].Name == "1X" && calcRow.Blocks.Count == 1 && i == 3)
                                Routines.Routines.AddOrReplaceUnits(i, this.Section.WallStructures[i], "Full", this.Section);
                        }
                    }
                    else if (calcRow.Length / WallStructureRef.Geometry.DesignHt < GlobalVar.Preferences.MinLh)
                    {
                        // The origin is saved because the swap below removes Blocks[0]; it is
                        // restored afterwards.
                        PointF blOr = WallStructureRef.WallBlocks[i].Blocks[0].BlockOrigin;

                        // A deeper face block is searched for only while one remains after the
                        // current index.
                        if (faceBlockIndex < GlobalVar.FaceBlocks.Count - 1)
                        {
                            foreach (WallBlocks blk in GlobalVar.BlocksAvailable)
                            {
                                // The index moves only when some available block's depth exactly
                                // equals the row length; otherwise the current face block is
                                // re-added unchanged.
                                if (blk.Depth_M == WallStructureRef.WallBlocks[i].Length)
                                {
                                    faceBlockIndex++;
                                    WallBlocks fb = GlobalVar.FaceBlocks[faceBlockIndex];

                                    if (fb.Depth_M / WallStructureRef.Geometry.DesignHt < GlobalVar.Preferences.MinLh)
                                    {
                                        // Steps on until the ratio reaches MinLh or the list ends:
                                        // DesignHt 2.0, MinLh 0.5 and depths 0.3, 0.6, 0.9, 1.2
                                        // step from 0.6 (0.3) to 0.9 (0.45) to 1.2 (0.6).
                                        while ((fb.Depth_M / WallStructureRef.Geometry.DesignHt < GlobalVar.Preferences.MinLh) && (faceBlockIndex < GlobalVar.FaceBlocks.Count - 1))
                                        {
                                            faceBlockIndex++;
                                            fb = GlobalVar.FaceBlocks[faceBlockIndex];
                                        }
                                    }

                                    break;
                                }
                            }

                            // The first block's depth and density are taken out of the row totals,
                            // the block is removed, the chosen face block is appended, and the
                            // totals are raised by the depth and density of the new Blocks[0].
                            WallStructureRef.WallBlocks[i].Length -= WallStructureRef.WallBlocks[i].Blocks[0].Depth_M;
                            WallStructureRef.WallBlocks[i].Density_M -= WallStructureRef.WallBlocks[i].Blocks[0].Density_M;
                            WallStructureRef.WallBlocks[i].Blocks.Remove(WallStructureRef.WallBlocks[i].Blocks[0]);
                            WallStructureRef.WallBlocks[i].Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[faceBlockIndex]));
                            WallStructureRef.WallBlocks[i].Name = GlobalVar.FaceBlocks[faceBlockIndex].Name;
                            WallStructureRef.WallBlocks[i].Length += WallStructureRef.WallBlocks[i].Blocks[0].Depth_M;
                            WallStructureRef.WallBlocks[i].Density_M += WallStructureRef.WallBlocks[i].Blocks[0].Density_M;
                        }
                        else
                        {
                            // At the end of the face list no deeper unit exists, so the block at
                            // the current index is put back.
                            WallStructureRef.WallBlocks[i].Length -= WallStructureRef.WallBlocks[i].Blocks[0].Depth_M;
                            WallStructureRef.WallBlocks[i].Density_M -= WallStructureRef.WallBlocks[i].Blocks[0].Density_M;
                            WallStructureRef.WallBlocks[i].Blocks.Remove(WallStructureRef.WallBlocks[i].Blocks[0]);
                            WallStructureRef.WallBlocks[i].Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[faceBlockIndex]));
                            WallStructureRef.WallBlocks[i].Length += WallStructureRef.WallBlocks[i].Blocks[0].Depth_M;
                            WallStructureRef.WallBlocks[i].Density_M += WallStructureRef.WallBlocks[i].Blocks[0].Density_M;
                        }

                        // Puts the saved position back on the new first block.
                        WallStructureRef.WallBlocks[i].Blocks[0].BlockOrigin = blOr;

                        // A single-block row takes every property from its block through
                        // CopyBlock; a row with more blocks gets its center of gravity at half its
                        // length.
                        if (WallStructureRef.WallBlocks[i].Blocks.Count == 1)
                            WallStructureRef.WallBlocks[i].CopyBlock(WallStructureRef.WallBlocks[i].Blocks[0]);
                        else
                        {
                            WallStructureRef.WallBlocks[i].CenterOfGravity_M = WallStructureRef.WallBlocks[i].Length / 2;
                            WallStructureRef.WallBlocks[i].BlockOrigin = WallStructureRef.WallBlocks[i].Blocks[0].BlockOrigin;
                        }

                        // Unit-mass rows take the granular volume of the new first block.
                        if (WallStructureRef.WallBlocks[i].DesignedByUnitMass)
                            WallStructureRef.WallBlocks[i].Granular_V = WallStructureRef.WallBlocks[i].Blocks[0].Granular_V;
                    }
                }

                if (gravity)
                {
                    // The retry counter starts at zero, so NewCalcMethod can adjust the row up to
                    // four times.
                    j = 0;
                    // faceBlockIndex is passed by value, so steps taken inside NewCalcMethod do
                    // not change this method's index.
                    NewCalcMethod(faceBlockIndex, i, j);
                }

                // Two names are compared exactly and one by upper-cased prefix; the matching
                // vendors get triple-unit checks after every row.
                if (GlobalVar.BlockVendor.CompanyName == "UltraBlock" ||
                   Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 13, "ECOLOGY BLOCK") ||
                   GlobalVar.BlockVendor.CompanyName == "TerraBlock")
                {
                    AddUnitsForUltraBlock();
                }

                // Layers are renamed after each row, because a stage and its rows have just been
                // added or changed.
                Routines.Routines.NameWallLayers(this.Section.WallStructures);
                // The next course starts lower by the vertical projection of one face-block
                // height: height 0.2 and tilt 0.1 rad give 0.2 × cos 0.1 ≈ 0.199.
                pty -= (float)(GlobalVar.FaceBlocks[0].Height_M * Math.Cos(WallStructureRef.Geometry.Tilt));
            }
        }

        /// <summary>
        /// Procedure for adding modular units to the main WallStructures array.
        /// </summary>
        public virtual void AddToMainWallStructures(WallStructure wallStructure)
        {
            // Set remaining wall properties

            this.Section.WallStructures[0].Geometry.Copy(wallStructure.Geometry);
            // Soil and seismic data go through each object's Copy method, while LevelingPad on the
            // next line is taken by plain assignment.
            this.Section.WallStructures[0].InternalSoil.Copy(wallStructure.InternalSoil);
            this.Section.WallStructures[0].ExternalSoil.Copy(wallStructure.ExternalSoil);
            this.Section.WallStructures[0].FoundationSoil.Copy(wallStructure.FoundationSoil);
            this.Section.WallStructures[0].Seismic.Copy(wallStructure.Seismic);
            this.Section.WallStructures[0].LevelingPad = wallStructure.LevelingPad;

            // Stage 0 becomes the current stage for CalcNextRows; the design height set next is Ht
            // minus row 0's origin Y, clamped at zero: Ht 3.0 and Y 0.4 give 2.6, while Y 3.5
            // gives 0.
            WallStructureRef = this.Section.WallStructures[0];

            // Calculate design height
            this.Section.WallStructures[0].Geometry.DesignHt = WallStructureRef.Geometry.Ht - this.Section.WallStructures[0].WallBlocks[0].BlockOrigin.Y > 0 ? WallStructureRef.Geometry.Ht - this.Section.WallStructures[0].WallBlocks[0].BlockOrigin.Y : 0;
        }

        /// <summary>
        /// Procedure for copying modular units
        /// </summary>
        public virtual void CopyWallStructures(int k, int j)
        {
            // Copying happens only when stage k exists; k must be at least 1, because stage k−1 is
            // read.
            if (k < this.Section.WallStructures.Count)
            {
                this.Section.WallStructures[k].Copy(this.Section.WallStructures[k - 1]);
                this.Section.WallStructures[k].Geometry.Copy(this.Section.WallStructures[k].Geometry);
                WallStructureRef = this.Section.WallStructures[k];
            }

            // The refresh loop below always works on the last stage in the list.
            j = this.Section.WallStructures.Count - 1;

            for (int i = 0; i < this.Section.WallStructures[j].WallBlocks.Count; i++)
            {
                double totSlope = 0;
                double totIntercept = 0;

                for (int c = 0; c < this.Section.WallStructures[j].WallBlocks[i].Blocks.Count; c++)
                {
                    // Each block is looked up by vendor name and LongName in BlocksAvailable; a
                    // negative result stops the process with an exception naming the block.
                    int ind = Routines.Routines.FindBlock(GlobalVar.BlockVendor.CompanyName, this.Section.WallStructures[j].WallBlocks[i].Blocks[c].LongName, GlobalVar.BlocksAvailable);

                    if (ind < 0)
                        throw new Exception(" " + this.Section.WallStructures[j].WallBlocks[i].Blocks[c].LongName + " block not found.");

                    // Slope and intercept are refreshed from AllBlocksAvailable at the index the
                    // lookup returned.
                    this.Section.WallStructures[j].WallBlocks[i].Blocks[c].Slope = GlobalVar.AllBlocksAvailable[ind].Slope;
                    this.Section.WallStructures[j].WallBlocks[i].Blocks[c].Intercept_M = GlobalVar.AllBlocksAvailable[ind].Intercept_M;
                    totSlope += Math.Tan(this.Section.WallStructures[j].WallBlocks[i].Blocks[c].Slope);
                    totIntercept += this.Section.WallStructures[j].WallBlocks[i].Blocks[c].Intercept_M * this.Section.WallStructures[j].WallBlocks[i].Blocks[c].Depth_M;
                }
            }

            if (k < this.Section.WallStructures.Count)
            {
                WallStructureRef = this.Section.WallStructures[k];
                // Row k's origin is taken from its first block, so the design height below
                // reflects the current unit layout.
                WallStructureRef.WallBlocks[k].BlockOrigin = WallStructureRef.WallBlocks[k].Blocks[0].BlockOrigin;
                // Ht 3.0, origin Y 0.5 and BaseBlockOffset 0.1 give a design height of 2.4, which
                // is then handed to CalcGeometry.
                WallStructureRef.Geometry.DesignHt = WallStructureRef.Geometry.Ht - WallStructureRef.WallBlocks[k].BlockOrigin.Y - WallStructureRef.Geometry.BaseBlockOffset;
                CalcGeometry(WallStructureRef.Geometry.DesignHt);
            }
        }

        /// <summary>
        /// Procedure for searching and locating the lowest values
        /// for calculated factors of safety for sliding, overturning, pullout, and seismic
        /// within the WallStructures array.
        /// </summary>
        public virtual void SearchForLowestFactors()
        {
            int j;
            int index = this.Section.WallStructures.Count - 1;

            // 1000 serves as an 'unset' value; if no stage gives a usable factor, 1000 is what
            // gets stored.
            double min = 1000;
            double slid = 1000;
            double seis = 1000;
            double pul = 1000;

            for (int i = 0; i < this.Section.WallStructures.Count; i++)
            {
                // Only positive overturning results count toward the minimum.
                if (this.Section.WallStructures[i].OFoS.Gr_Overturning > 0)
                {
                    if (this.Section.WallStructures[i].OFoS.Gr_Overturning < min)
                        min = this.Section.WallStructures[i].OFoS.Gr_Overturning;
                }

                // Stages without a sliding result (0) do not pull the minimum down.
                if (this.Section.WallStructures[i].OFoS.Sliding < slid && this.Section.WallStructures[i].OFoS.Sliding > 0)
                    slid = this.Section.WallStructures[i].OFoS.Sliding;

                // Base sliding joins the same minimum as sliding, also only when it is positive.
                if (this.Section.WallStructures[i].OFoS.SlidingBase < slid)
                {
                    if (this.Section.WallStructures[i].OFoS.SlidingBase > 0)
                        slid = this.Section.WallStructures[i].OFoS.SlidingBase;
                }

                // Pullout has no positivity filter, so a stage reporting 0 sets the minimum to 0.
                if (this.Section.WallStructures[i].OFoS.Pullout < pul)
                    pul = this.Section.WallStructures[i].OFoS.Pullout;

                // Whether seismic results are read depends on the flag of Section.WallStructure,
                // not of each stage.
                if (this.Section.WallStructure.Seismic.SeismicOn)
                {
                    if (this.Section.WallStructures[i].seisOFoS.Sliding < seis)
                        seis = this.Section.WallStructures[i].seisOFoS.Sliding;
                }
            }

            this.Section.WallStructure.OFoS.OverturningMin = min;
            this.Section.WallStructure.OFoS.Sliding = slid;
            this.Section.WallStructure.OFoS.Pullout = pul;

            // The seismic result is the lower of the stage minimum and the last stage's seismic
            // base sliding; e.g. 1.3 and 1.1 give 1.1.
            this.Section.WallStructure.seisOFoS.Sliding = Math.Min(seis, this.Section.WallStructures[index].seisOFoS.SlidingBase);

            // The maximum starts at 0, so when every stage reports a negative eccentricity the
            // stored value is 0.
            this.Section.WallStructure.OFoS.EccMaxInternal = 0;

            for (j = 0; j < this.Section.WallStructures.Count; j++)
            {
                if (this.Section.WallStructures[j].OFoS.EccMaxInternal > this.Section.WallStructure.OFoS.EccMaxInternal)
                    this.Section.WallStructure.OFoS.EccMaxInternal = this.Section.WallStructures[j].OFoS.EccMaxInternal;
            }
        }

        /// <summary>
        /// If a design comes back as unstable, use individual method with calculated loop and compare in a for loop
        /// to improve stability.
        /// </summary>
        /// <param name="blocki"></param>
        public virtual void NewCalcMethod(int blocki, int k, int j)
        {
            // Calculate runs first and then after each adjustment; starting from j = 0, at most
            // four adjustments and five calculations take place before the j ≥ 4 exit.
            while (Calculate(TCalcMode.cmNewCalc, WallStructureRef) == false)
            {
                if (j >= 4)
                    break;

                // For this vendor prefix, units are replaced only when an "A"-type block is
                // available; a false result from AddOrReplaceUnits ends the method at once.
                if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, 0, 12, "GravityStone"))
                {
                    bool foundClass = false;

                    foreach (BlockRec blk in GlobalVar.BlocksAvailable)
                    {
                        if (blk.Blktype.Substring(0, 1) == "A")
                        {
                            foundClass = true;

                            if (!Routines.Routines.AddOrReplaceUnits(k, this.Section.WallStructures, this.Section))
                                return;

                            break;
                        }
                    }

                    // With no "A" block, the counter jumps to 4 and the following increment takes
                    // it to 5, so only one more Calculate call is made.
                    if (!foundClass)
                        j = 4;
                }
                else if (GlobalVar.BlockVendor.CompanyName == "UltraBlock" ||
                    Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 13, "ECOLOGY BLOCK") ||
                    GlobalVar.BlockVendor.CompanyName == "TerraBlock")
                {
                    // These vendors, and the two named vendors that follow, each replace the row
                    // with their own named unit through the same routine.
                    Routines.Routines.AddOrReplaceUnits(k, this.Section.WallStructures[k], "Full", this.Section);
                }
                else if (GlobalVar.BlockVendor.CompanyName == "Envirolok")
                {
                    Routines.Routines.AddOrReplaceUnits(k, this.Section.WallStructures[k], "Standard", this.Section);
                }
                else if (GlobalVar.BlockVendor.CompanyName == "NoFines")
                {
                    Routines.Routines.AddOrReplaceUnits(k, this.Section.WallStructures[k], "No-Fines", this.Section);
                }
                else
                {
                    // Keeps the first block's position, because the swap below removes that block.
                    PointF blOr = this.Section.WallStructures[k].WallBlocks[k].Blocks[0].BlockOrigin;

                    // blocki is a local copy, so the face-block index moves one step deeper on
                    // each failed calculation until the list ends.
                    if (blocki < GlobalVar.FaceBlocks.Count - 1)
                    {
                        blocki++;
                        this.Section.WallStructures[k].WallBlocks[k].Length -= this.Section.WallStructures[k].WallBlocks[k].Blocks[0].Depth_M;
                        this.Section.WallStructures[k].WallBlocks[k].Density_M -= this.Section.WallStructures[k].WallBlocks[k].Blocks[0].Density_M;
                        this.Section.WallStructures[k].WallBlocks[k].Blocks.Remove(this.Section.WallStructures[k].WallBlocks[k].Blocks[0]);
                        this.Section.WallStructures[k].WallBlocks[k].Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[blocki]));
                        this.Section.WallStructures[k].WallBlocks[k].Name = GlobalVar.FaceBlocks[blocki].Name;
                        this.Section.WallStructures[k].WallBlocks[k].Length += this.Section.WallStructures[k].WallBlocks[k].Blocks[0].Depth_M;
                        this.Section.WallStructures[k].WallBlocks[k].Density_M += this.Section.WallStructures[k].WallBlocks[k].Blocks[0].Density_M;
                    }
                    else
                    {
                        // With no deeper face block left, the last one is put back and only the
                        // totals and properties are refreshed.
                        this.Section.WallStructures[k].WallBlocks[k].Length -= this.Section.WallStructures[k].WallBlocks[k].Blocks[0].Depth_M;
                        this.Section.WallStructures[k].WallBlocks[k].Density_M -= this.Section.WallStructures[k].WallBlocks[k].Blocks[0].Density_M;
                        this.Section.WallStructures[k].WallBlocks[k].Blocks.Remove(this.Section.WallStructures[k].WallBlocks[k].Blocks[0]);
                        this.Section.WallStructures[k].WallBlocks[k].Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[blocki]));
                        this.Section.WallStructures[k].WallBlocks[k].Length += this.Section.WallStructures[k].WallBlocks[k].Blocks[0].Depth_M;
                        this.Section.WallStructures[k].WallBlocks[k].Density_M += this.Section.WallStructures[k].WallBlocks[k].Blocks[0].Density_M;
                    }

                    this.Section.WallStructures[k].WallBlocks[k].Blocks[0].BlockOrigin = blOr;

                    if (this.Section.WallStructures[k].WallBlocks[k].Blocks.Count == 1)
                        this.Section.WallStructures[k].WallBlocks[k].CopyBlock(this.Section.WallStructures[k].WallBlocks[k].Blocks[0]);
                    else
                    {
                        // Rows with several blocks get their center of gravity at half the row
                        // length; a single-block row takes it from its block.
                        this.Section.WallStructures[k].WallBlocks[k].CenterOfGravity_M = this.Section.WallStructures[k].WallBlocks[k].Length / 2;
                        this.Section.WallStructures[k].WallBlocks[k].BlockOrigin = this.Section.WallStructures[k].WallBlocks[k].Blocks[0].BlockOrigin;
                    }

                    if (this.Section.WallStructures[k].WallBlocks[k].DesignedByUnitMass)
                        this.Section.WallStructures[k].WallBlocks[k].Granular_V = this.Section.WallStructures[k].WallBlocks[k].Blocks[0].Granular_V;
                }

                // Counts the adjustment whatever branch ran, which bounds the loop.
                j++;
            }
        }

        /// <summary>
        /// Replaces units with triple units where needed and calculates overturning for the modified rows.
        /// </summary>
        public void AddUnitsForUltraBlock()
        {
            int j;

            //check for needed triple blocks - some rows might have less than two blocks if they are caps or full size.
            if (GlobalVar.TripleBlock)
            {
                // Starts at stage 1, because the checks below read the row before the current one.
                for (int i = 1; i < this.Section.WallStructures.Count; i++)
                {
                    for (j = 0; j < this.Section.WallStructures[i].WallBlocks.Count; j++)
                    {
                        if (this.Section.WallStructures[i].WallBlocks[j].Blocks.Count > 1)
                        {
                            // A Full+Double row resting on a row that starts with Double is
                            // converted to Full+Triple.
                            if (this.Section.WallStructures[i].WallBlocks[j].Blocks[0].LongName == "Full" && this.Section.WallStructures[i].WallBlocks[j].Blocks[1].LongName == "Double")
                            {
                                if (this.Section.WallStructures[i].WallBlocks[j - 1].Blocks[0].LongName == "Double")
                                {
                                    Routines.Routines.AddOrReplaceUnits(j, this.Section.WallStructures[i], "Full", "Triple", this.Section);
                                    // The break limits each stage to one conversion per pass.
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Single-block rows are converted when both they and the row below
                            // start with Triple.
                            if (this.Section.WallStructures[i].WallBlocks[j].Blocks[0].LongName == "Triple" && this.Section.WallStructures[i].WallBlocks[j - 1].Blocks[0].LongName == "Triple")
                            {
                                Routines.Routines.AddOrReplaceUnits(j, this.Section.WallStructures[i], "Full", "Triple", this.Section);
                                break;
                            }
                        }
                    }
                }
            }

            // calculate overturning for modified rows
            j = this.Section.WallStructures.Count - 1;

            // Scans the last stage, which holds every course; row index i doubles as a stage
            // index.
            for (int i = 0; i < this.Section.WallStructures[j].WallBlocks.Count; i++)
            {
                if (this.Section.WallStructures[j].WallBlocks[i].Blocks.Count > 1)
                {
                    // For each Full+Double row, the triple-unit overturning result is stored on
                    // the stage one index lower, computed by CalcTripleOT for that index.
                    if (this.Section.WallStructures[j].WallBlocks[i].Blocks[0].LongName == "Full" && this.Section.WallStructures[j].WallBlocks[i].Blocks[1].LongName == "Double")
                        this.Section.WallStructures[i - 1].OFoS.UltraBlock_Overturning = CalcTripleOT(i - 1);
                }
            }
        }

        /// <summary>
        /// returns blocks required per row
        /// </summary>
        /// <param name="blkHt">Block height</param>
        /// <param name="capCount">How many caps, 0, 1, or 2</param>
        /// <param name="baseOffset">Offset of the base of the wall construction</param>
        public virtual Tuple<int, int, double> GetTotalCount(double blkHt, int capCount, double baseOffset)
        {
            // Returns the cap index (−1 when no caps are used), the course count, and the
            // tilt-adjusted height reached.
            int totalCount = 0;
            double tht = this.Section.WallStructure.Geometry.Ht;
            double tilt = this.Section.WallStructure.Geometry.Tilt;
            // The horizontal setback per course is the block height times tan(batter); e.g. height
            // 0.2 and a batter of 0.1 rad give about 0.02.
            double batter = Routines.Routines.GetBlockHeight() * Math.Tan(this.Section.WallStructure.Geometry.Batter);
            double calcHt;

            // Without caps, GetBlockCount gives a first count and height, and the loop adds
            // courses until the adjusted height is no longer less than Ht.
            if (capCount == 0)
            {
                Tuple<int, double> blockCount = GetBlockCount(tht, blkHt, this.Section.WallStructure.Geometry.CapOffset);
                totalCount = blockCount.Item1;
                calcHt = blockCount.Item2;
                Tuple<double, double> adjHeight = CalcTiltHeight(tilt, calcHt, batter);
                double h = adjHeight.Item2;

                while (Routines.Routines.LT(h, tht))
                {
                    totalCount++;
                    // Height is recomputed from the whole count each time: a count of 4 that falls
                    // short becomes 5, tested with 5 × blkHt.
                    adjHeight = CalcTiltHeight(tilt, totalCount * blkHt, batter);
                    h = adjHeight.Item2;
                }

                return new Tuple<int, int, double>(-1, totalCount, h);
            }
            else if (capCount == 1)
            {
                // With one cap, the count is taken with cap 0's height, and CapOffset is added to
                // the height in the test below.
                Tuple<int, int, double> blockCountAndIndex = GetBlockCount(tht, blkHt, GlobalVar.CapBlocks[0].Height_M, this.Section.WallStructure.Geometry.CapOffset);
                totalCount = blockCountAndIndex.Item2;
                calcHt = blockCountAndIndex.Item3;
                Tuple<double, double> adjHeight = CalcTiltHeight(tilt, calcHt, batter);
                double h = adjHeight.Item2;

                while (Routines.Routines.LT(h + this.Section.WallStructure.Geometry.CapOffset, tht))
                {
                    totalCount++;
                    // Added courses are measured together with the cap at the index GetBlockCount
                    // returned.
                    adjHeight = CalcTiltHeight(tilt, totalCount * blkHt + GlobalVar.CapBlocks[blockCountAndIndex.Item1].Height_M, batter);
                    h = adjHeight.Item2;
                }

                return new Tuple<int, int, double>(blockCountAndIndex.Item1, totalCount, h);
            }
            else
            {
                int topCapIndex;
                int bottomCapIndex;

                // With two caps, the taller one is treated as the top cap and the shorter one as
                // the bottom cap.
                if (GlobalVar.CapBlocks[0].Height_M > GlobalVar.CapBlocks[1].Height_M)
                {
                    topCapIndex = 0;
                    bottomCapIndex = 1;
                }
                else
                {
                    topCapIndex = 1;
                    bottomCapIndex = 0;
                }

                Tuple<int, int, double> blockCountAndIndex = GetBlockCount(tht, blkHt, bottomCapIndex, topCapIndex, this.Section.WallStructure.Geometry.CapOffset);
                totalCount = blockCountAndIndex.Item2;
                calcHt = blockCountAndIndex.Item3;

                Tuple<double, double> adjHeight = CalcTiltHeight(tilt, calcHt, batter);
                double h = adjHeight.Item2;
                int tci = blockCountAndIndex.Item1;

                // Only this branch converts CapOffset from inches to feet. If the count came back
                // on the bottom cap, the top cap's height is tried first, which leaves totalCount
                // unchanged; while the height still falls short, courses are added under that cap.
                while (Routines.Routines.LT(h + Util.in_ft(this.Section.WallStructure.Geometry.CapOffset), tht))
                {
                    if ((tci == bottomCapIndex))
                    {
                        adjHeight = CalcTiltHeight(tilt, totalCount * blkHt + GlobalVar.CapBlocks[topCapIndex].Height_M, batter);
                        tci = topCapIndex;
                        h = adjHeight.Item2;
                    }
                    else
                    {
                        totalCount++;
                        adjHeight = CalcTiltHeight(tilt, totalCount * blkHt + GlobalVar.CapBlocks[tci].Height_M, batter);
                        h = adjHeight.Item2;
                    }
                }

                // Returns the cap finally used (top or bottom), the course count, and the height
                // that met or passed Ht.
                return new Tuple<int, int, double>(tci, totalCount, h);
            }
        }

        #endregion

    }

}

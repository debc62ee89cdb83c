/*
 * Turns a Gravix gravity wall's height profile into a stack code of block courses, and then turns
 * that code into rows of blocks that are each run through the design calculation. CreateStackCode
 * is called once per wall segment with a shared GravixStackCodeRecord. The record carries First,
 * Bottom and PrevY between calls so that adjacent segments keep their courses aligned. Each call
 * writes a comma-separated code: an optional cap, a top or interior course with its height in
 * feet, then F or X entries down to MinBase. SystemLayout parses that code from the top down,
 * picks catalog blocks with FindBlock, grows one wall structure per row and calculates each one.
 * AdjustForMinLH and NewCalcMethod swap in other blocks of the same type letter when a
 * length-to-height preference or the calculation is not met.
 */
namespace CydaZo.Systems
{
    using CydaZo.Routines;
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// Contains methods for performing a Gravix block gravity wall system design.  
    /// </summary>
    public class GravixSystem : BlockSystem
    {
        /// <summary>
        /// This construct should be passed a section configured for reinforced design.
        /// </summary>
        /// <param name="section">The section object containing all the wall's geometry and wall properties.</param>
        public GravixSystem(Section section)
        {
            // The flag lives in GlobalVar, so this constructor changes shared state that is seen
            // outside this object.
            GlobalVar.Gravity = true;

            // Only these two design methods assign Design here; for any other method it is not
            // set, which is why the other methods return early when Design is null.
            if (section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
                Design = new GravityNCMA97Gravix(section);
            else if (section.DesignMethod == TDesignMethod.AASHTO_LRFD_2020)
                Design = new GravityLRFD2020Gravix(section);
        }

        /// <summary>
        /// Used to select the block prefix and depth.
        /// </summary>
        /// <param name="code">Determines the block prefix, range is C=cap, T=top, L=interior, F=facing, X=facing.</param>
        /// <param name="depth">The required depth for the block, in meters.</param>
        /// <returns>A selected block with the block prefix that matches the code and is the required depth.</returns>
        Row FindBlock(string code, double depth)
        {
            Row row = null;

            // Returns the first block in BlocksAvailable order whose type letter matches and whose
            // depth is at least the requested depth, so the list order decides which of several
            // deep-enough blocks is taken; with depth 0 the first block of that letter wins.
            foreach (BlockRec x in GlobalVar.BlocksAvailable)
            {
                if (code == x.Blktype.Substring(0, 1) && x.Depth_M >= depth)
                {
                    // The row holds one block, a WallBlocks built from the catalog entry, and its
                    // depth equals that block's depth; AdjustForMinLH and NewCalcMethod later
                    // treat Blocks[0] as that single block.
                    row = new Row(x);
                    row.Blocks = new List<BlockRec>();
                    row.Blocks.Add(new WallBlocks(x));
                    row.Depth_M = x.Depth_M;

                    return row;
                }
            }

            // Null when no block of that letter is deep enough; SystemLayout then skips the code
            // without advancing its row counter.
            return null;
        }

        /// <summary>
        /// Updates T blocks.
        /// </summary>
        /// <param name="height">Height of the T block.</param>
        void UpdateTBlocks(double height)
        {
            // Changes the shared catalog entries in place, so each T block's height, volumes and
            // centroids follow the latest height; anything that builds a new WallBlocks from those
            // entries must run after this.
            for (int i = 0; i < GlobalVar.BlocksAvailable.Count; i++)
            {
                // Every catalog entry is cast to WallBlocks, not only the T entries, so the list
                // must hold only that type or the cast throws.
                WallBlocks bf = (WallBlocks)GlobalVar.BlocksAvailable[i];

                if (bf.Blktype.Substring(0, 1) == "T")
                {
                    double depth = bf.Depth_M;
                    double concretearea = 8.0625;
                    double ReSheight = 1.875;
                    // Gross volume per unit run: one foot in meters times depth times height,
                    // before the concrete is taken out.
                    double granularv = Util.ft_mt(1) * depth * height;
                    double conArea1 = Util.ft2_mt2(ReSheight / concretearea) * depth;
                    double ConArea2 = Util.ft2_mt2(concretearea / concretearea) * height -
                        Util.ft2_mt2(1.875 / concretearea) * Util.ft_mt(1);
                    // Each part's weight times its lever arm; dividing their sum by the total
                    // weight gives the concrete centroid, and density cancels out, so conconvert
                    // depends only on the areas and arms.
                    double ConWt1 = conArea1 * bf.Density_M * (depth / 2.0);
                    double ConWt2 = ConArea2 * bf.Density_M * Util.ft_mt(0.5);

                    double concretevol = conArea1 + ConArea2;
                    double totcon = concretevol * bf.Density_M;

                    // A weighted average of the two arms: if part 1 weighs 2 units at 0.3 m and
                    // part 2 weighs 6 units at 0.15 m, the result is (0.6 + 0.9) / 8 = 0.1875 m.
                    double conconvert = (ConWt1 + ConWt2) / totcon;

                    bf.Height_M = height;
                    bf.Concrete_Vol = concretevol;
                    bf.Concrete_CG = new PointF((float)conconvert, 0);
                    // The fill volume is what is left of the gross volume after the concrete.
                    bf.Granular_V = granularv - concretevol;
                    // The fill lies behind the first foot of depth, so its centroid is the middle
                    // of the remaining depth plus that foot; a 0.6096 m deep block gives 0.1524 +
                    // 0.3048 = 0.4572 m.
                    double gdepth = depth - Util.ft_mt(1.0);
                    bf.Granular_CG = new PointF((float)((gdepth / 2.0) + Util.ft_mt(1.0)), 0);
                }
            }
        }

        /// <summary>
        /// Adjust for minimumn bolcks.
        /// </summary>
        /// <param name="prefix">Block prefix.</param>
        /// <param name="k">K.</param>
        /// <param name="newRow">The new row.</param>
        /// <param name="designHt">Design height.</param>
        /// <param name="mindepth">Minimum Depth.</param>
        /// <returns>The index of the selected block.</returns>
        int AdjustForMinLH(string prefix, int k, Row newRow, double designHt, double mindepth)
        {
            // Returns index 0 without touching any row when there is no design engine.
            if (Design == null)
                return 0;

            // Row k of structure k is the newest row. Its origin is saved because the swap below
            // replaces Blocks[0], and the new block must sit in the same place.
            PointF Origin = Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].BlockOrigin;
            int blocki = 0;

            // Finds the first catalog entry with the prefix letter and at least mindepth; if none
            // matches, blocki stays 0 and the entry at index 0 is used whatever its letter.
            for (int i = 0; i < GlobalVar.BlocksAvailable.Count; i++)
            {
                if (GlobalVar.BlocksAvailable[i].Blktype.Substring(0, 1) == prefix)
                {
                    if (GlobalVar.BlocksAvailable[i].Depth_M >= mindepth)
                    {
                        blocki = i;
                        break;
                    }
                }
            }

            // Searches further only when the row's length-to-height ratio is under the MinLh
            // preference; for a 3 m design height and MinLh 0.6, a 1.5 m row (0.5) triggers the
            // search while a 1.8 m row (0.6) does not.
            if ((newRow.Length / designHt) < GlobalVar.Preferences.MinLh)
            {
                // Walks forward through consecutive entries of the same letter. It acts only on an
                // entry whose depth equals the current row's length, and from there keeps stepping
                // while the ratio stays under MinLh.
                for (; blocki < GlobalVar.BlocksAvailable.Count - 1; blocki++)
                {
                    BlockRec chkblk = GlobalVar.BlocksAvailable[blocki];

                    if (chkblk.Blktype.Substring(0, 1) != prefix)
                        break;

                    if (chkblk.Depth_M == Design.Section.WallStructures[k].WallBlocks[k].Length)
                    {
                        chkblk = GlobalVar.BlocksAvailable[blocki];

                        if (chkblk.Blktype.Substring(0, 1) != prefix)
                            break;

                        if ((chkblk.Depth_M / designHt) < GlobalVar.Preferences.MinLh)
                        {
                            // Stops at the first entry whose depth meets MinLh, when the letter
                            // changes, or at the last catalog index, whichever comes first.
                            while (chkblk.Blktype.Substring(0, 1) == prefix && (chkblk.Depth_M / designHt) < GlobalVar.Preferences.MinLh)
                            {
                                if (blocki >= GlobalVar.BlocksAvailable.Count - 1)
                                    break;

                                blocki++;
                                chkblk = GlobalVar.BlocksAvailable[blocki];
                            }

                            break;
                        }
                    }

                    if (blocki >= GlobalVar.BlocksAvailable.Count - 1)
                        break;
                }
            }

            // Length and Density_M are running sums over the row's blocks, so the old block's
            // share is subtracted before it is removed and the new block's share is added after it
            // goes in.
            Design.Section.WallStructures[k].WallBlocks[k].Length -= Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Depth_M;
            Design.Section.WallStructures[k].WallBlocks[k].Density_M -= Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Density_M;
            Design.Section.WallStructures[k].WallBlocks[k].Blocks.Remove(Design.Section.WallStructures[k].WallBlocks[k].Blocks[0]);

            // The replacement is built from the catalog entry even when no search ran, so the row
            // always ends up with the block at blocki.
            Design.Section.WallStructures[k].WallBlocks[k].Blocks.Add(new WallBlocks(GlobalVar.BlocksAvailable[blocki]));
            Design.Section.WallStructures[k].WallBlocks[k].Name = GlobalVar.BlocksAvailable[blocki].Name;
            Design.Section.WallStructures[k].WallBlocks[k].Length += Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Depth_M;
            Design.Section.WallStructures[k].WallBlocks[k].Density_M += Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Density_M;

            // Restores the saved origin, then CopyBlock and Granular_V bring the row's own
            // properties in line with the new block.
            Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].BlockOrigin = Origin;
            Design.Section.WallStructures[k].WallBlocks[k].CopyBlock(Design.Section.WallStructures[k].WallBlocks[k].Blocks[0]);
            Design.Section.WallStructures[k].WallBlocks[k].Granular_V = Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Granular_V;

            return blocki;
        }

        /// <summary>
        /// Gets the height for the first side the engineer wants.
        /// </summary>
        /// <param name="leftht">Left height.</param>
        /// <param name="rightht">Right height.</param>
        /// <param name="blkheight">Height of the block.</param>
        /// <param name="bhd2">Block height divided by 2.</param>
        /// <param name="startX">If true start with the X block.</param>
        /// <param name="xblockwall">If true then X block wall is allowed.</param>
        void GetLTHeight(ref double leftht, ref double rightht, double blkheight, double bhd2, bool startX, bool xblockwall)
        {
            // With an X block first, one and a half block heights come off both sides before whole
            // blocks are stripped.
            if (startX)
            {
                leftht -= blkheight * 1.5;
                rightht -= blkheight * 1.5;
            }

            // Removes whole blocks while both sides still exceed one block, so afterwards at least
            // one side is at most one block.
            while (leftht > blkheight && rightht > blkheight)
            {
                leftht -= blkheight;
                rightht -= blkheight;
            }

            // A side left under half a block gets one block back; for block height 8 with sides 30
            // and 26, the loop leaves 6 and 2, and because 2 < 4 the sides become 14 and 10.
            if ((leftht < blkheight / 2.0) || (rightht < blkheight / 2.0))
            {
                leftht += blkheight;
                rightht += blkheight;
            }
        }

        /// <summary>
        /// Creates the stack code.
        /// </summary>
        /// <param name="bscr">Gravix rec for for block stacking.</param>
        /// <param name="createcallback">Callback to create the Gravix LT block.</param>
        /// <param name="drawcallback">Callback to drawing the Gravix block.</param>
        public void CreateStackCode(ref GravixStackCodeRecord bscr, CreateGravixLTBlock createcallback, DrawGravixBlock drawcallback)
        {
            // Heights are in the caller's drawing units. With Inches or Millimeters set, the stack
            // code heights below are divided by 12 or 304.8 into feet, the unit SystemLayout reads.
            double bhd2 = bscr.BlockHeight / 2.0;  // block height divided by 2
            double bhto = bscr.BlockHeight * 1.5;   // block height times 1.5
            double bhfs = bscr.BlockHeight * 2.5;   // block heigt times 2.5
            // bhx2 is the same 1.5-block step, used to move PrevY in X-block walls.
            double bhx2 = bhto;
            string code = "";
            string bname = "";
            double tmpy = 0;
            
            // Outputs are reset on each call, while First, Bottom and PrevY stay on the record and
            // carry course alignment from one segment to the next.
            bscr.StackCode = "";
            bscr.DesignHeight = 0;
            bscr.LeftSHeight = 0;
            bscr.RightSHeight = 0;
            bool inserted = false;
            PointD offset = null;

            // With any cap or top type, both tops are lowered by TopBlockOffset, the code starts
            // with C and the design height starts at that offset.
            if (bscr.TopBlock != GravixTopBlockType.None)
            {
                // move up the yTop value
                bscr.LeftYTop -= bscr.TopBlockOffset;
                bscr.RightYTop -= bscr.TopBlockOffset;

                if (drawcallback != null)
                {
                    // Atan2 of the rise over the run between the two tops gives the cap's drawing
                    // angle in radians.
                    double angle = Math.Atan2((bscr.RightYTop - bscr.LeftYTop), (bscr.RightX - bscr.LeftX));
                    offset = new PointD((float)bscr.LeftX, (float)bscr.LeftYTop);

                    // PP42 draws as a parapet; every other non-None type draws as a traffic
                    // barrier.
                    if (bscr.TopBlock == GravixTopBlockType.PP42)
                        drawcallback(offset, angle, "Parapet", "_BlockCap", 0.09f, bscr.Hashcode);
                    else
                        drawcallback(offset, angle, "Traffic Barrier", "_BlockCap", 0.09f, bscr.Hashcode);
                }

                bscr.LastY = bscr.LeftYTop;
                bscr.StackCode = "C";
                        
                bscr.DesignHeight = bscr.TopBlockOffset;                    
            }

            // The first segment sets Bottom from MinBase less VerticalOffset, and later segments
            // reuse that value.
            if (bscr.First)
            {
                bscr.First = false;
                bscr.Bottom = bscr.MinBase - bscr.VerticalOffset;
                bscr.LeftSHeight = bscr.LeftYTop - bscr.Bottom;
                bscr.RightSHeight = bscr.RightYTop - bscr.Bottom;

                // X-block walls strip heights in 1.5-block steps and other walls in whole blocks,
                // leaving the top course's side heights for this segment.
                if (bscr.XBlockWall)
                    GetLTHeight(ref bscr.LeftSHeight, ref bscr.RightSHeight, bhto, bhd2, bscr.UseXFirst, true);
                else
                    GetLTHeight(ref bscr.LeftSHeight, ref bscr.RightSHeight, bscr.BlockHeight, bhd2, bscr.UseXFirst, false);

                // tmpy is the bottom of the top course on the left side, and PrevY keeps it for
                // the next segment.
                tmpy = bscr.LeftYTop - bscr.LeftSHeight;
                bscr.PrevY = tmpy;
            }
            else
            {
                // For X-block walls the side heights are measured down to the previous segment's
                // course line rather than to Bottom.
                if (bscr.XBlockWall)
                {
                    inserted = false;
                    bscr.LeftSHeight = bscr.LeftYTop - bscr.PrevY;
                    bscr.RightSHeight = bscr.RightYTop - bscr.PrevY;

                    // Above 2.5 blocks, one X course (1.5 blocks) is taken out of the top course
                    // and the course line rises by it; with block height 8, sides 22 and 21 become
                    // 10 and 9 and PrevY rises by 12.
                    if (bscr.LeftSHeight > bhfs || bscr.RightSHeight > bhfs)
                    {
                        bscr.LeftSHeight -= bhto;
                        bscr.RightSHeight -= bhto;
                        bscr.PrevY += bhx2;
                    }
                    else
                    {
                        // Under half a block, the top course grows by half a block and the course
                        // line drops by 1.5 blocks; inserted marks that a standard block goes
                        // under the top course.
                        if (bscr.LeftSHeight < bhd2 || bscr.RightSHeight < bhd2)
                        {
                            bscr.LeftSHeight += bhd2;
                            bscr.RightSHeight += bhd2;
                            bscr.PrevY -= bhx2;
                            inserted = true;
                        }

                        // A top course still taller than 1.5 blocks gives one block's height to
                        // the inserted standard block.
                        if (bscr.LeftSHeight > bhto || bscr.RightSHeight > bhto)
                        {
                            bscr.LeftSHeight -= bscr.BlockHeight;
                            bscr.RightSHeight -= bscr.BlockHeight;
                            inserted = true;
                        }
                    }

                    tmpy = bscr.PrevY;
                }
                else
                {
                    // These two loops put Bottom on the block grid at or below MinBase, less than
                    // one block under it; with block height 8, Bottom 0 and MinBase 20, it rises
                    // to 24 and then drops back to 16.
                    while (bscr.Bottom < bscr.MinBase)
                        bscr.Bottom += bscr.BlockHeight;

                    while (bscr.Bottom > bscr.MinBase)
                        bscr.Bottom -= bscr.BlockHeight;

                    bscr.LeftSHeight = bscr.LeftYTop - bscr.Bottom;
                    bscr.RightSHeight = bscr.RightYTop - bscr.Bottom;
                    // Heights down to the grid are stripped in whole blocks, and tmpy then becomes
                    // the top course's left-side bottom.
                    GetLTHeight(ref bscr.LeftSHeight, ref bscr.RightSHeight, bscr.BlockHeight, bhd2, false, false);
                    tmpy = bscr.LeftYTop - bscr.LeftSHeight;

                    int n = (int)Math.Round((bscr.PrevY - tmpy) / bhd2);  // difference in half block heights

                    // A half-block offset from the previous segment's course line is removed so
                    // that joints line up; with block height 8, PrevY 20 and tmpy 16 give n = 1,
                    // and tmpy moves up to 20.
                    if (n == 1)
                    {
                        tmpy = tmpy + bhd2;
                        bscr.LeftSHeight -= bhd2;
                        bscr.RightSHeight -= bhd2;
                    }

                    // n = -1 is the mirror case and lowers tmpy by half a block; offsets of a
                    // whole block or more are left as they are.
                    if (n == -1)
                    {
                        tmpy = tmpy - bhd2;
                        bscr.LeftSHeight += bhd2;
                        bscr.RightSHeight += bhd2;
                    }
                }
            }

            // For standard walls, a side at or under half a block extends the course down one
            // block, and then a side over 1.5 blocks shortens it by one. Both tests run in that
            // order and both may apply; PrevY takes the final line.
            if (!bscr.XBlockWall)
            {
                if (Routines.LTE(bscr.LeftSHeight, bhd2) || Routines.LTE(bscr.RightSHeight, bhd2))
                {
                    tmpy = tmpy - bscr.BlockHeight;
                    bscr.LeftSHeight += bscr.BlockHeight;
                    bscr.RightSHeight += bscr.BlockHeight;
                }

                if (Routines.GT(bscr.LeftSHeight, bhto) || Routines.GT(bscr.RightSHeight, bhto))
                {
                    tmpy = tmpy + bscr.BlockHeight;
                    bscr.LeftSHeight -= bscr.BlockHeight;
                    bscr.RightSHeight -= bscr.BlockHeight;
                }

                bscr.PrevY = tmpy;
            }

            // Nothing is written when both tops are at or below MinBase.
            if (bscr.LeftYTop > bscr.MinBase || bscr.RightYTop > bscr.MinBase)
            {
                // The course height written to the code is the mean of the two side heights.
                bscr.SHeight = (bscr.LeftSHeight + bscr.RightSHeight) / 2.0;

                if (bscr.TopBlock == GravixTopBlockType.TopLevel)
                {
                    // TopLevel assigns the T entry to StackCode instead of appending it, so the C
                    // set above for this type is not kept, while other types append an L entry;
                    // with Inches set and SHeight 30, the entry is T002.50.
                    code = "T" + (bscr.Index + 1).ToString("000");

                    if (bscr.Inches)
                        bscr.StackCode = "T" + (bscr.SHeight / 12.0).ToString("000.00");
                    else if (bscr.Millimeters)
                        bscr.StackCode = "T" + (bscr.SHeight / 304.8).ToString("000.00");
                    else
                        bscr.StackCode = "T" + bscr.SHeight.ToString("000.00");
                }
                else
                {
                    // The block code uses Index + 1 with three digits, such as L001 for index 0.
                    code = "L" + (bscr.Index + 1).ToString("000");

                    if (bscr.Inches)
                        bscr.StackCode += ",L" + (bscr.SHeight / 12.0).ToString("000.00");
                    else if (bscr.Millimeters)
                        bscr.StackCode += ",L" + (bscr.SHeight / 304.8).ToString("000.00");
                    else
                        bscr.StackCode += ",L" + bscr.SHeight.ToString("000.00");
                }

                bname = "_BlockTop";

                // The top course is created and drawn only when both callbacks are given; a caller
                // that passes only a draw callback gets no top-course drawing.
                if (createcallback != null)
                {
                    if (drawcallback != null)
                    {
                        createcallback(code, bname, bscr.BlockWidth, bscr.LeftSHeight,
                            bscr.RightSHeight, (bscr.TopBlock != GravixTopBlockType.None));

                        // When a standard block was inserted, the top course is drawn one block
                        // higher so that the standard block drawn at tmpy sits beneath it.
                        if (inserted)
                            offset = new PointD((float)bscr.LeftX, (float)tmpy + bscr.BlockHeight);
                        else
                            offset = new PointD((float)bscr.LeftX, (float)tmpy);

                        drawcallback(offset, 0, code, "_BlockTop", 0.09f, bscr.Hashcode);
                    }
                }

                bscr.LastY = tmpy;
                // DesignHeight sums every course written, the cap offset included, so after the
                // fill below it holds the stacked height from the top down to the last base.
                bscr.DesignHeight += bscr.SHeight;

                if (bscr.XBlockWall)
                {
                    if (inserted)
                    {
                        if (drawcallback != null)
                        {
                            offset = new PointD((float)bscr.LeftX, (float)tmpy);
                            drawcallback(offset, 0, "Std Block", "_BlockWall", 0.09f, bscr.Hashcode);
                        }

                        bscr.StackCode += ",F";
                        bscr.DesignHeight += bscr.BlockHeight;
                    }
                }

                // Fills the space from the top course down to MinBase; n counts half-block heights
                // and is rounded up when more than 0.001 is left over.
                if (tmpy > bscr.MinBase)
                {
                    int n = (int)Math.Truncate((tmpy - bscr.MinBase) / bhd2); // number of half block heights

                    if (Math.Abs((tmpy - bscr.MinBase) % bhd2) > 0.001) // 1/1000 tolerance
                        n++;

                    // Each pass first drops tmpy one block. Three halves left ends with a
                    // 1.5-block X base and two or fewer ends with a standard base; otherwise an X
                    // block uses three halves or a standard block uses two. With block height 8
                    // and 28 to fill, n = 7 gives F, F, X: 8 + 8 + 12 = 28.
                    while (n > 0)
                    {
                        tmpy -= bscr.BlockHeight;

                        if (n == 3)
                        {
                            if (drawcallback != null)
                            {
                                offset = new PointD((float)bscr.LeftX, (float)tmpy - bhd2);
                                drawcallback(offset, 0, "X Base", "_BlockBase", 0.09f, bscr.Hashcode);
                            }

                            bscr.StackCode += ",X";
                            bscr.DesignHeight += bscr.BlockHeight + bhd2;
                            // LastY tracks the bottom of the lowest course placed, which for an X
                            // base lies half a block below the dropped tmpy.
                            bscr.LastY = tmpy - bhd2;
                            tmpy -= bhd2;
                            break;
                        }
                        else if (n <= 2)
                        {
                            if (drawcallback != null)
                            {
                                offset = new PointD((float)bscr.LeftX, (float)tmpy);
                                drawcallback(offset, 0, "Std Base", "_BlockBase", 0.09f, bscr.Hashcode);
                            }

                            bscr.StackCode += ",F";
                            bscr.DesignHeight += bscr.BlockHeight;
                            bscr.LastY = tmpy;
                            break;
                        }

                        if (bscr.XBlockWall)
                        {
                            if (drawcallback != null)
                            {
                                offset = new PointD((float)bscr.LeftX, (float)tmpy - bhd2);
                                drawcallback(offset, 0, "X Block", "_BlockWall", 0.09f, bscr.Hashcode);
                            }

                            bscr.StackCode += ",X";
                            bscr.DesignHeight += bscr.BlockHeight + bhd2;
                            bscr.LastY = tmpy - bhd2;
                            tmpy = tmpy - bhd2;
                            n = n - 3;
                        }
                        else
                        {
                            if (drawcallback != null)
                            {
                                offset = new PointD((float)bscr.LeftX, (float)tmpy);
                                drawcallback(offset, 0, "Std Block", "_BlockWall", 0.09f, bscr.Hashcode);
                            }

                            bscr.StackCode += ",F";
                            bscr.DesignHeight += bscr.BlockHeight;
                            bscr.LastY = tmpy;
                            n = n - 2;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Block structure labels are not drawn for this system.
        /// </summary>
        /// <param name="drawBlocks">If true draw blocks and labels.</param>
        /// <param name="textHt">Text height.</param>
        /// <param name="drawAll">If true, draw all.</param>
        public override void DrawWallBlocks(bool drawBlocks, double textHt, bool drawAll)
        {
            if (Design == null)
                return;
        }

        /// <summary>
        /// The wall area label is not drawn for this system.
        /// </summary>
        public override void DrawWallArea()
        {
        }

        /// <summary>
        /// Draws the layout of the block wall.
        /// </summary>
        /// <param name="calc">Calculation mode.</param>
        public override void SystemLayout(TCalcMode calc)
        {
            if (Design == null)
                return;

            // A recalculation, or a section with no wall structures yet, rebuilds the wall first;
            // Design must be a GravityDesign for this and the later casts.
            if (calc == TCalcMode.cmReCalc || Design.Section.WallStructures == null)
            {
                (Design as GravityDesign).ReBuildWall(Design.Section.WallStructure);
            }

            // The stack code is parsed into rows on a new calculation or whenever the user
            // supplied a code; otherwise each existing structure is only recalculated.
            if (calc == TCalcMode.cmNewCalc || GlobalVar.UserStackCode)
            {
                double currentY;
                int pass2Start;

                // A user code replaces the section's code and drops the structures that were built
                // from the old one.
                if (GlobalVar.UserStackCode)
                {
                    Design.Section.BlockStackCode = GlobalVar.StackCode;
                    Design.Section.WallStructures.Clear();
                }

                // reset the variables first
                double offsetY = Design.WallStructureRef.Geometry.BaseBlockOffset;
                // currentY starts at the wall height and drops by each row's height, so each row's
                // origin is the bottom of that row.
                currentY = Design.WallStructureRef.Geometry.Ht;

                // The code is read top down in the order CreateStackCode writes it: an optional C,
                // then T or L with a height in feet, then F and X entries.
                string code = Design.Section.BlockStackCode;
                string[] codes = code.Split(new char[] { ',' });

                int blocki = 0;
                Design.Section.WallStructure.WallBlocks.Clear();
                Design.WallStructureRef.WallBlocks.Clear();

                double tmpy9;
                int i = 0;
                // minwhta is the minimum depth handed to FindBlock; it starts at 0 and then takes
                // the previous row's length, so FindBlock never picks a block shallower than the
                // row above.
                double minwhta = 0;

                foreach (string s in codes)
                {
                    string block1 = s.Substring(0, 1);
                    // i counts rows actually placed, so a code whose letter has no deep-enough
                    // block is skipped and does not advance i.
                    Row x = FindBlock(block1, minwhta);

                    if (x != null)
                    {
                        if (i == 0 && block1 == "C")
                        {
                            // A cap row counts only the part below its exposed top, so its height
                            // is the catalog height less TopExpose.
                            double height = x.Blocks[0].Height_M - x.Blocks[0].TopExpose;
                            currentY -= height;
                            x.BlockOrigin = new PointF(0, (float)currentY);
                            x.Blocks[0].BlockOrigin = x.BlockOrigin;
                            x.Blocks[0].Height_M = height;
                            x.Slope = x.Blocks[0].Slope;
                            x.Intercept_M = x.Blocks[0].Intercept_M;
                            x.StoneSlope = x.Blocks[0].StoneSlope;
                            x.StoneIntercept_M = x.Blocks[0].StoneIntercept_M;
                            x.Concrete_Density = x.Blocks[0].Concrete_Density;
                            x.Granular_M = x.Blocks[0].Granular_M;
                            Design.WallStructureRef.WallBlocks.Add(x);
                            Design.WallStructureRef.WallBlocks[0].Blocks[0].Vendor =
                                GlobalVar.AllVendors[Routines.FindVendor(GlobalVar.BlockVendor.CompanyName)];

                            Design.WallStructureRef.WallBlocks[0].CopyBlock(x.Blocks[0]);
                            Design.Section.WallStructures.Add(new WallStructure(Design.WallStructureRef));

                            // DesignHt is measured from the wall top down to this row's bottom,
                            // which is the height of the structure that ends at this row.
                            Design.WallStructureRef.Geometry.DesignHt = Design.WallStructureRef.Geometry.Ht - x.BlockOrigin.Y;
                            Design.Calculate(TCalcMode.cmNewCalc, Design.WallStructureRef);
                            minwhta = x.Depth_M;
                        }
                        else if (i == 0 && block1 == "T")
                        {
                            // The T height follows the letter in feet and is converted to meters,
                            // matching the feet written by CreateStackCode.
                            double height = Convert.ToDouble(s.Substring(1));
                            height = Util.ft_mt(height);
                            currentY -= height;
                            x.Blocks[0].BlockOrigin = new PointF(0, (float)currentY);
                            x.Blocks[0].Height_M = height;

                            x.BlockOrigin = x.Blocks[0].BlockOrigin;
                            x.Height_M = height;
                            x.Length = x.Blocks[0].Depth_M;
                            x.Intercept_M = x.Blocks[0].Intercept_M;
                            x.StoneSlope = x.Blocks[0].StoneSlope;
                            x.StoneIntercept_M = x.Blocks[0].StoneIntercept_M;

                            // Rewrites every catalog T block for this height; this must happen
                            // before AdjustForMinLH, which builds the row's replacement block from
                            // those catalog entries.
                            UpdateTBlocks(height);
                            x.Concrete_Density = x.Blocks[0].Concrete_Density;
                            x.Granular_M = x.Blocks[0].Granular_M;
                            x.Granular_V = x.Blocks[0].Granular_V;
                            Design.WallStructureRef.WallBlocks.Add(x);
                            Design.WallStructureRef.WallBlocks[0].Blocks[0].Vendor =
                                GlobalVar.AllVendors[Routines.FindVendor(GlobalVar.BlockVendor.CompanyName)];

                            Design.Section.WallStructures.Add(new WallStructure(Design.WallStructureRef));

                            Design.WallStructureRef.Geometry.DesignHt = Design.WallStructureRef.Geometry.Ht - x.BlockOrigin.Y;

                            // Row 0 may then be swapped for a T block with a better
                            // length-to-height ratio, and NewCalcMethod keeps stepping through T
                            // blocks while the calculation fails.
                            blocki = AdjustForMinLH("T", i, x, Design.WallStructureRef.Geometry.DesignHt, minwhta);
                            NewCalcMethod("T", blocki, 0, 0);
                            minwhta = x.Depth_M;
                        }
                        else
                        {
                            // We know we don't have a Y-block, D-block, X-block or F-block here, as they
                            // should always be part of a base.  This leaves the block configuration of
                            // A-block, B-block, C-block, E-block and I-block.

                            if (i == 1 && block1 == "L")
                            {
                                // The interior course with a height taken from the code is handled
                                // only as the second row; an L code in any other position falls to
                                // the catalog-height branch below.
                                double Density = 0;
                                double height = Convert.ToDouble(s.Substring(1));

                                height = Util.ft_mt(height);
                                currentY -= height;
                                x.Blocks[0].BlockOrigin = new PointF(0, (float)currentY);
                                x.Blocks[0].Height_M = height;

                                x.BlockOrigin = x.Blocks[0].BlockOrigin;
                                x.Height_M = height;
                                x.Length = x.Blocks[0].Depth_M;
                                // Dividing by Length * Height_M later gives back the block's
                                // Density_M, since Length is set to the block depth.
                                Density = x.Blocks[0].Density_M * x.Blocks[0].Depth_M * x.Blocks[0].Height_M;

                                x.Slope = GlobalVar.FaceBlocks[0].Slope;
                                x.Intercept_M = GlobalVar.FaceBlocks[0].Intercept_M;
                                x.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction); // Remember, this is just initial.  It doesn't match FIG 4.02

                                x.StoneIntercept_M = GlobalVar.FaceBlocks[0].StoneIntercept_M;
                                x.Density_M = Density / (x.Length * x.Height_M);
                                x.CenterOfGravity_M = x.Blocks[0].CenterOfGravity_M;

                                // Splits the interior course into concrete and fill. conconvert is
                                // the weight-averaged lever arm of the three concrete parts,
                                // worked out as in UpdateTBlocks, and the fill centroid is fixed
                                // at 4 ft.
                                double concretearea = 8.0625;
                                double granulararea = Util.ft_mt((float)1) * height;
                                double conArea1 = Util.ft2_mt2(concretearea / concretearea) * height;
                                double ConArea2 = Util.ft3_mt3(13.75f / concretearea);
                                double ConArea3 = Util.ft2_mt2(3.055f / concretearea) * (height - Util.ft_mt(1.167f));
                                double ConWt1 = conArea1 * x.Density_M * Util.ft_mt(0.5f);
                                double ConWt2 = ConArea2 * x.Density_M * Util.ft_mt(4);
                                double ConWt3 = ConArea3 * x.Density_M * Util.ft_mt(4);
                                double concretevol = conArea1 + ConArea2 + ConArea3;
                                double totcon = concretevol * x.Density_M;
                                double conconvert = (ConWt1 + ConWt2 + ConWt3) / totcon;

                                x.Concrete_Vol = conArea1 + ConArea2 + ConArea3;
                                x.Concrete_Density = x.Blocks[0].Concrete_Density;
                                x.Concrete_CG = new PointF((float)conconvert, 0);

                                // The fill volume is what the gross volume leaves after all three
                                // concrete parts.
                                x.Granular_V = granulararea - (conArea1 + ConArea2 + ConArea3);
                                x.Granular_CG = new PointF((float)Util.ft_mt(4), 0);
                                x.Granular_M = x.Blocks[0].Granular_M;
                            }
                            else
                            {
                                // Base rows, and L rows in any position other than the second, use
                                // the catalog block's own height rather than a height from the
                                // code.
                                double Density = 0;
                                double length = 0;

                                currentY -= x.Blocks[0].Height_M;
                                x.BlockOrigin = new PointF(0, (float)currentY);
                                x.Blocks[0].BlockOrigin = x.BlockOrigin;
                                x.Height_M = x.Blocks[0].Height_M;

                                length += x.Blocks[0].Depth_M;
                                x.Granular_V = x.Blocks[0].Granular_V;

                                Density += x.Blocks[0].Density_M * x.Blocks[0].Depth_M * x.Blocks[0].Height_M;

                                x.CenterOfGravity_M = x.Blocks[0].CenterOfGravity_M;
                                x.Concrete_Vol = x.Blocks[0].Concrete_Vol;
                                x.Concrete_Density = x.Blocks[0].Concrete_Density;
                                x.Granular_M = x.Blocks[0].Granular_M;
                                x.Slope = GlobalVar.FaceBlocks[0].Slope;
                                x.Intercept_M = GlobalVar.FaceBlocks[0].Intercept_M;
                                x.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction); // Remember, this is just initial.
                                x.StoneIntercept_M = GlobalVar.FaceBlocks[0].StoneIntercept_M;
                                // With one block, length equals its depth, so Density_M comes back
                                // as the block's own density.
                                x.Density_M = Density / (length * x.Height_M);
                                x.Length = length;
                            }

                            x.Name = x.Blocks[0].Name;
                            x.LongName = x.Blocks[0].LongName;
                            x.MetricName = x.Blocks[0].MetricName;
                            // These take the block's own values and replace the facing-block slope
                            // and intercept values set in either branch above.
                            x.Slope = x.Blocks[0].Slope;
                            x.Intercept_M = x.Blocks[0].Intercept_M;
                            x.StoneSlope = x.Blocks[0].StoneSlope;
                            x.StoneIntercept_M = x.Blocks[0].StoneIntercept_M;

                            // Structure i is a copy of the reference holding the previous
                            // structure's rows plus this row, so it has rows 0 to i and
                            // WallBlocks[i] is the newest row; the first placed code must be C or
                            // T, because this reads structure i - 1.
                            Design.Section.WallStructures.Add(new WallStructure(Design.WallStructureRef));
                            Design.Section.WallStructures[i].WallBlocks =
                                Routines.CopyRows(Design.Section.WallStructures[i - 1].WallBlocks);

                            x.Vendor = GlobalVar.AllVendors[Routines.FindVendor(GlobalVar.BlockVendor.CompanyName)];
                            Design.Section.WallStructures[i].WallBlocks.Add(x);
                            // tmpy9 is the depth from the wall top to this row's bottom, used as
                            // the design height for the length-to-height check.
                            tmpy9 = Design.WallStructureRef.Geometry.Ht - Design.Section.WallStructures[i].WallBlocks[i].BlockOrigin.Y;

                            // Only F and X rows are checked against MinLh; an L row skips the
                            // check and is calculated directly below.
                            if (s.Substring(0, 1) == "F")
                                blocki = AdjustForMinLH("F", i, x, tmpy9, minwhta);
                            else if (s.Substring(0, 1) == "X")
                                blocki = AdjustForMinLH("X", i, x, tmpy9, minwhta);

                            // pass2Start 0 goes both to CopyWallStructures and to NewCalcMethod as
                            // its starting attempt count, so F and X rows get the full retry
                            // budget.
                            pass2Start = 0;
                            (Design as GravityDesign).CopyWallStructures(i, pass2Start);

                            if (s.Substring(0, 1) == "L")
                                Design.Calculate(TCalcMode.cmNewCalc, Design.Section.WallStructures[i]);
                            else
                                NewCalcMethod(s.Substring(0, 1), blocki, i, pass2Start);
                        }

                        // Set minwhta (minimum width to height allowed) to the width of this
                        // row of blocks.
                        minwhta = Design.Section.WallStructures[i].WallBlocks[i].Length;

                        i++;
                    }
                }

                // The last structure holds every row, so its geometry and rows become the
                // section's wall; one row is copied per structure, which matches its row count. At
                // least one code must have been placed, or last is -1.
                int last = Design.Section.WallStructures.Count - 1;
                Design.Section.WallStructure.GeoPts.Copy(Design.Section.WallStructures[last].GeoPts);

                if (Design.Section.WallStructure.WallBlocks == null)
                {
                    Design.Section.WallStructure.WallBlocks = new List<Row>();
                }
                else
                {
                    Design.Section.WallStructure.WallBlocks.Clear();
                }

                // copy the rows of the last wall structure
                for (i = 0; i < Design.Section.WallStructures.Count; i++)
                {
                    Design.Section.WallStructure.WallBlocks.Add(Design.Section.WallStructures[last].WallBlocks[i]);
                }

                // Soil blocks are copied with the leveling-pad variant when the reference
                // structure calls for a leveling pad.
                if (Routines.GetCalcLevelingPad(Design.WallStructureRef))
                {
                    (Design as GravityDesign).CopySoilBlocksLevelingPad();
                }
                else
                {
                    (Design as GravityDesign).CopySoilBlocks();
                }
            }
            else
            {
                // Without a new calculation, each stored structure becomes the reference in turn
                // and is recalculated with its design height measured to its newest row, which
                // leaves the reference on the last structure.
                for (int i = 0; i < Design.Section.WallStructures.Count; i++)
                {
                    Design.WallStructureRef = Design.Section.WallStructures[i];

                    Design.WallStructureRef.Geometry.DesignHt = Design.Section.WallStructure.Geometry.Ht -
                        Design.WallStructureRef.WallBlocks[i].BlockOrigin.Y;

                    Design.Calculate(TCalcMode.cmReCalc, Design.WallStructureRef);
                }
            }

            (Design as GravityDesign).FinishLayout();
        }

        #region Subroutines

        /// <summary>
        /// Method for gravity reinforced wall new calculation algorithm.
        /// </summary>
        /// <param name="prefix">Prefix, the first letter of block name used to determine the block type.</param>
        /// <param name="blocki">Index of the current block in the available blocks.</param>
        /// <param name="k">Wall structure counter.</param>
        /// <param name="j">Starting attempt count; at most four attempts are made.</param>
        void NewCalcMethod(string prefix, int blocki, int k, int j)
        {
            if (Design == null)
                return;

            // Calculate runs before j is tested, so with j starting at 0 there are up to four
            // block swaps and five calculations; the loop also stops as soon as a calculation
            // succeeds.
            while (!Design.Calculate(TCalcMode.cmNewCalc, Design.WallStructureRef) && (j < 4))
            {
                // Row k of structure k is the row under trial, and its origin is kept for the
                // swapped-in block.
                PointF origin = Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].BlockOrigin;

                // When the next catalog entry has the same letter the row steps to it; otherwise
                // the current entry goes back in as a fresh copy, so the remaining passes repeat
                // the same block.
                if ((blocki < GlobalVar.BlocksAvailable.Count - 1)
                    && (GlobalVar.BlocksAvailable[blocki + 1].Blktype.Substring(0, 1) == prefix))
                {
                    blocki++;

                    // The same subtract, swap and add steps as in AdjustForMinLH keep Length and
                    // Density_M in step with the row's block.
                    Design.Section.WallStructures[k].WallBlocks[k].Length -= Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Depth_M;
                    Design.Section.WallStructures[k].WallBlocks[k].Density_M -= Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Density_M;
                    Design.Section.WallStructures[k].WallBlocks[k].Blocks.Remove(Design.Section.WallStructures[k].WallBlocks[k].Blocks[0]);

                    Design.Section.WallStructures[k].WallBlocks[k].Blocks.Add(new WallBlocks(GlobalVar.BlocksAvailable[blocki]));
                    Design.Section.WallStructures[k].WallBlocks[k].Name = GlobalVar.BlocksAvailable[blocki].Name;
                    Design.Section.WallStructures[k].WallBlocks[k].Length += Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Depth_M;
                    Design.Section.WallStructures[k].WallBlocks[k].Density_M += Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Density_M;
                }
                else
                {
                    Design.Section.WallStructures[k].WallBlocks[k].Length -= Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Depth_M;
                    Design.Section.WallStructures[k].WallBlocks[k].Density_M -= Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Density_M;
                    Design.Section.WallStructures[k].WallBlocks[k].Blocks.Remove(Design.Section.WallStructures[k].WallBlocks[k].Blocks[0]);
                    Design.Section.WallStructures[k].WallBlocks[k].Blocks.Add(new WallBlocks(GlobalVar.BlocksAvailable[blocki]));
                    Design.Section.WallStructures[k].WallBlocks[k].Length += Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Depth_M;
                    Design.Section.WallStructures[k].WallBlocks[k].Density_M += Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Density_M;
                }

                // The origin and block properties are restored after every swap, before the next
                // Calculate in the loop condition reads the row.
                Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].BlockOrigin = origin;
                Design.Section.WallStructures[k].WallBlocks[k].CopyBlock(Design.Section.WallStructures[k].WallBlocks[k].Blocks[0]);
                Design.Section.WallStructures[k].WallBlocks[k].Granular_V = Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Granular_V;

                j++;
            }
        }
        #endregion
    }
}

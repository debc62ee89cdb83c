/*
 * Models one course of a retaining wall as a BlockRec made of an ordered list of BlockRec pieces
 * laid end to end. The row's own Length, Density_M and CenterOfGravity_M summarise that list.
 * Constructors and the copy methods take these values from a single block, from another row or
 * from the block catalogue in GlobalVar. LoadObjectData and SaveObjectData keep the list in
 * cSaveItems as a "RowRecord" count plus one "RowRecord_i" child per block. The replace, add and
 * subtract methods edit the list, re-position block origins using the wall tilt, and then
 * recompute the totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using CydaZo.Routines;

namespace CydaZo
{
    /// <summary>
    /// Inherits the per-block fields (heights, densities, slope/intercept pairs, vendor) and uses
    /// them as whole-row values, while Blocks holds the individual pieces.
    /// </summary>
    public class Row : BlockRec
    {
        public int RowID { get; set; }

        /// <summary>
        /// Pieces of the row in laying order, each with its own BlockOrigin; several methods index
        /// Blocks[0] and so need at least one entry.
        /// </summary>
        public List<BlockRec> Blocks;
        /// <summary>
        /// Total row length, which the edit methods set to the sum of each block's Depth_M (for
        /// example 0.6 + 0.3 gives 0.9).
        /// </summary>
        public double Length { get; set; }
        public double Angle { get; set; }

        public bool Gr_Overturning { get; set; }
        /// <summary>
        /// Leaves Blocks null, so it must be assigned (by Copy, CopyOldFiles or LoadObjectData)
        /// before any method that iterates it.
        /// </summary>
        public Row()
        {
        }
        /// <summary>
        /// Builds a row from a single block, taking its Depth_M as the row Length; Blocks stays
        /// null here.
        /// </summary>
        public Row(BlockRec vrec)
        {
            Name = vrec.Name;
            BlockOrigin = vrec.BlockOrigin;
            Length = vrec.Depth_M;
            Height_M =vrec.Height_M;
            Density_M = vrec.Density_M;
            CenterOfGravity_M = vrec.CenterOfGravity_M;
            Slope = vrec.Slope;
            Intercept_M = vrec.Intercept_M;
            StoneSlope = vrec.StoneSlope;
            StoneIntercept_M = vrec.StoneIntercept_M;
            Concrete_Vol = vrec.Concrete_Vol;
            Concrete_CG = vrec.Concrete_CG;
            Granular_CG = vrec.Granular_CG;
            Granular_V = vrec.Granular_V;
            IsSRW = vrec.IsSRW;
            HollowUnit = vrec.HollowUnit;
            DesignedByUnitMass = vrec.DesignedByUnitMass;
           BlockType= vrec.BlockType;
        }

        /// <summary>
        /// Needs vrec.Blocks to be non-empty because the origin is read from its first block.
        /// </summary>
        public Row(Row vrec)
        {
            Name = vrec.Name;
            BlockOrigin = vrec.Blocks[0].BlockOrigin;
            Length = vrec.Length;
            Height_M = vrec.Height_M;
            Density_M = vrec.Density_M;
            Depth_M = vrec.Depth_M;
            CenterOfGravity_M = vrec.CenterOfGravity_M;
            Angle = vrec.Angle;
            // The list is new but holds the same BlockRec objects as vrec, so changing a block
            // through one row also changes it in the other.
            Blocks = new List<BlockRec>();
            foreach (BlockRec rec in vrec.Blocks)
                Blocks.Add(rec);
            Slope = vrec.Slope;
            Intercept_M = vrec.Intercept_M;
            StoneSlope = vrec.StoneSlope;
            StoneIntercept_M = vrec.StoneIntercept_M;
            Concrete_Vol = vrec.Concrete_Vol;
            Concrete_CG = vrec.Concrete_CG;
            Concrete_Density = vrec.Concrete_Density;
            Granular_CG = vrec.Granular_CG;
            Granular_M = vrec.Granular_M;
            Granular_V = vrec.Granular_V;
            IsSRW = vrec.IsSRW;
            HollowUnit = vrec.HollowUnit;
            DesignedByUnitMass = vrec.DesignedByUnitMass;
            BlockType = vrec.BlockType;
            Vendor = vrec.Vendor;
             
        }

        /// <summary>
        /// Overwrites the row-level properties from one block and sets Length to that block's
        /// Depth_M, leaving the Blocks list untouched.
        /// </summary>
        public void CopyBlock(BlockRec vrec)
        {
            Name = vrec.Name;
            LongName = vrec.LongName;
            MetricName = vrec.MetricName;
            Height_M = vrec.Height_M;
            Density_M = vrec.Density_M;
            Depth_M = vrec.Depth_M;
            Length = vrec.Depth_M;
            BlockOrigin = vrec.BlockOrigin;
            Concrete_Vol = vrec.Concrete_Vol;
            Concrete_CG = vrec.Concrete_CG;
            Concrete_Density = vrec.Concrete_Density;
            CenterOfGravity_M = vrec.CenterOfGravity_M;
            Slope = vrec.Slope;
            Intercept_M = vrec.Intercept_M;
            StoneSlope = vrec.StoneSlope;
            StoneIntercept_M = vrec.StoneIntercept_M;
            Granular_CG = vrec.Granular_CG;
            Granular_M = vrec.Granular_M;
            Granular_V = vrec.Granular_V;
            IsSRW = vrec.IsSRW;
            HollowUnit = vrec.HollowUnit;
            DesignedByUnitMass = vrec.DesignedByUnitMass;            
            Blktype = vrec.Blktype;
            BlockType = vrec.BlockType;
            Vendor = vrec.Vendor;
        }
        /// <summary>
        /// With null items this leaves every field at its default, including a null Blocks.
        /// </summary>
        public Row(cSaveItems items)
        {
            LoadObjectData(items);
        }

        public override void LoadObjectData(cSaveItems items)
        {
            // A null source leaves the row unchanged, including the base fields.
            if (items == null) return;

            base.LoadObjectData(items);
            // Missing keys fall back to the given defaults: ID 0, origin (0,0), zero length and
            // angle, and zero stored blocks.
            RowID = items.GetValue("RowID", 0);
            BlockOrigin = items.GetValue("Origin", new PointF(0, 0));
            Length = items.GetValue("Length", (double)0);
            Angle = items.GetValue("Angle", (double)0);
            Blocks = new List<BlockRec>();
            // Block count and child names must match what SaveObjectData writes, as in
            // "RowRecord_0", "RowRecord_1" and so on.
            for (int i = 0; i < items.GetValue("RowRecord", 0); i++)
            {
                string sName = "RowRecord_" + i;
                BlockRec br = new BlockRec(items.GetObjectItems(sName));
                Blocks.Add(br);
            }
        }
        /// <summary>
        /// Requires Blocks to be non-null, since its count is written unconditionally.
        /// </summary>
        public override void SaveObjectData(cSaveItems items)
        {
            if (items == null) return;

             base.SaveObjectData(items);
            items.AddValue("RowID", RowID);
            items.AddValue("Origin", BlockOrigin);
            items.AddValue("Length", Length);
            items.AddValue("Angle", Angle);
            // The count is stored before the children so LoadObjectData knows how many
            // "RowRecord_i" entries to read back.
            items.AddValue("RowRecord", Blocks.Count);
            string sBlockName;
            for (int i = 0; i < Blocks.Count; i++)
            {
                sBlockName = "RowRecord_" + i;
                Blocks[i].SaveObjectData(items.AddObject(sBlockName));
            }
        }

      

        /// <summary>
        /// Replaces this row's state with source, building fresh BlockRec instances filled through
        /// BlockRec.Copy instead of sharing source's block objects.
        /// </summary>
        public void Copy(Row source)
        {
            RowID = source.RowID;
            Name = source.Name;
            BlockOrigin = source.BlockOrigin;
            Length = source.Length;
            Angle = source.Angle;
            Height_M = source.Height_M;
            Concrete_CG = source.Concrete_CG;
            Concrete_Vol = source.Concrete_Vol;
            Concrete_Density = source.Concrete_Density;
            Density_M = source.Density_M;
            CenterOfGravity_M = source.CenterOfGravity_M;
            Slope = source.Slope;
            Intercept_M = source.Intercept_M;
            StoneSlope = source.StoneSlope;
            StoneIntercept_M = source.StoneIntercept_M;
            Granular_M = source.Granular_M;
            Granular_V = source.Granular_V;

            Granular_CG = source.Granular_CG;

            IsSRW = source.IsSRW;
            HollowUnit = source.HollowUnit;
            DesignedByUnitMass = source.DesignedByUnitMass; 
            BlockType = source.BlockType;
            // Reuses the existing list when there is one, so anything else holding this list sees
            // it emptied and refilled.
            if (Blocks == null) Blocks = new List<BlockRec>();
            else Blocks.Clear();

            for (int i = 0; i < source.Blocks.Count; i++)
            {
                BlockRec blockRec = new BlockRec();
                blockRec.Copy(source.Blocks[i]);
				Blocks.Add(blockRec) ;

            }
            Vendor = source.Vendor;
            // A source without a vendor gets the entry in GlobalVar.AllVendors that
            // Routines.FindVendor returns for the current GlobalVar.BlockVendor company name.
            if (Vendor == null) Vendor = GlobalVar.AllVendors[Routines.Routines.FindVendor(GlobalVar.BlockVendor.CompanyName)];

        }
        /// <summary>
        /// Copies position and blocks from source but leaves Name, Vendor and the type flags
        /// unchanged; it needs source.Blocks to be non-empty.
        /// </summary>
        public void CopyOldFiles(Row source)
        {           
            RowID = source.RowID;
            BlockOrigin = source.BlockOrigin;
            Length = source.Length;
            Angle = source.Angle;

            // When the first block's Height_M is above 0.2, the row-level values come from source
            // itself. Otherwise they come from the catalogue entry whose LongName matches that
            // first block.
            if (source.Blocks[0].Height_M > 0.2f)
            {
                Height_M = source.Height_M;
                Density_M = source.Density_M;
                Concrete_CG = source.Concrete_CG;
                Concrete_Vol = source.Concrete_Vol;
                CenterOfGravity_M = source.CenterOfGravity_M;
                Slope = source.Slope;
                Intercept_M = source.Intercept_M;
                StoneSlope = source.StoneSlope;
                StoneIntercept_M = source.StoneIntercept_M;
                Granular_V = source.Granular_V;
                Granular_CG = source.Granular_CG;
            }
            else
            {
                // The index from Routines.FindBlockAll is used directly into
                // GlobalVar.AllBlocksAvailable without a range check.
                int iblk = Routines.Routines.FindBlockAll(source.Blocks[0].LongName);
                Height_M = GlobalVar.AllBlocksAvailable[iblk].Height_M;
                Density_M = GlobalVar.AllBlocksAvailable[iblk].Density_M;
                Concrete_CG = GlobalVar.AllBlocksAvailable[iblk].Concrete_CG;
                Concrete_Vol = GlobalVar.AllBlocksAvailable[iblk].Concrete_Vol;
                CenterOfGravity_M = GlobalVar.AllBlocksAvailable[iblk].CenterOfGravity_M;
                Slope = GlobalVar.AllBlocksAvailable[iblk].Slope;
                Intercept_M = GlobalVar.AllBlocksAvailable[iblk].Intercept_M;
                StoneSlope = GlobalVar.AllBlocksAvailable[iblk].StoneSlope;
                StoneIntercept_M = GlobalVar.AllBlocksAvailable[iblk].StoneIntercept_M;
                Granular_V = GlobalVar.AllBlocksAvailable[iblk].Granular_V;
                Granular_CG = GlobalVar.AllBlocksAvailable[iblk].Granular_CG;
            }
            if (Blocks == null) Blocks = new List<BlockRec>();
            else Blocks.Clear();

            for (int i = 0; i < source.Blocks.Count; i++)
            {
                BlockRec blkRec = new BlockRec();

                blkRec.Copy(source.Blocks[i]);

                // Every copied block gets the row's single origin rather than its own offset along
                // the row.
                blkRec.BlockOrigin = source.BlockOrigin;
                Blocks.Add(blkRec);


            }


        }

        /// <summary>
        /// Overwrites this row's blocks in place with source's block objects (shared references,
        /// not copies); entries beyond source's count are kept.
        /// </summary>
        public void CopyRow(Row source)
        {
            RowID = source.RowID;
            string sName = "";

            for (int i = 0; i < source.Blocks.Count; i++)
            {
                // The size check runs inside the loop, so an empty source never throws, while a
                // target shorter than source throws on the first pass.
                if(Blocks.Count<source.Blocks.Count)
                {
                    throw new Exception("Block Counts do not match");
                }
                Blocks[i] = source.Blocks[i];
                sName += (i != source.Blocks.Count - 1 ? Blocks[i].Name + "-" : Blocks[i].Name);
            }
            BlockOrigin = source.BlockOrigin;
            Length = source.Length;
            Angle = source.Angle;
            Vendor = source.Vendor;
            // Row-level properties are refreshed from source's first block only when its height
            // exceeds Util.ft_mt(0.2f); otherwise the current values remain, and source must hold
            // at least one block.
            if (source.Blocks[0].Height_M > Util.ft_mt(0.2f))
            {
                Height_M = source.Blocks[0].Height_M;
                Density_M = source.Blocks[0].Density_M;
                Concrete_CG = source.Blocks[0].Concrete_CG;
                Concrete_Vol = source.Blocks[0].Concrete_Vol;
                CenterOfGravity_M = source.Blocks[0].CenterOfGravity_M;
                Slope = source.Blocks[0].Slope;
                Intercept_M = source.Blocks[0].Intercept_M;
                StoneSlope = source.Blocks[0].StoneSlope;
                StoneIntercept_M = source.Blocks[0].StoneIntercept_M;
                ConcreteSlope = source.Blocks[0].ConcreteSlope;
                ConcreteIntercept_M = source.Blocks[0].ConcreteIntercept_M;
                Granular_V = source.Blocks[0].Granular_V;
                Granular_CG = source.Blocks[0].Granular_CG;
            }

        }
        // Replaces block1 with block2

        public void ReplaceBlock(BlockRec block1, BlockRec block2, PointF pty, Section section)
        {
            // Swaps the first block whose LongName matches block1 for a copy of block2 at the same
            // origin, then shifts every later block down the tilt. block2's own BlockOrigin is
            // also changed. If nothing matches, index stays at Blocks.Count, so no block moves but
            // the totals and Name are still reset.
            float X0 = 0;
            
            int index = Blocks.Count;
            bool found = false;
            double dlength;

            for (int i = 0; i < Blocks.Count; i++)
            {
                if (Blocks[i].LongName == block1.LongName && !found)
                {
                    block2.BlockOrigin = Blocks[i].BlockOrigin;
                    Blocks[i] = new BlockRec(block2);
                    X0 = (float)(Blocks[i].BlockOrigin.X + Blocks[i].Depth_M);
                    index = i;
                    found = true;
                }
                if (i > index)
                {
                    // Each later block starts at the previous block's right edge and drops by
                    // depth times tan(tilt); with tilt 0 and a previous block at (1,2) with depth
                    // 0.6, the next origin is (1.6,2).
                    Blocks[i].BlockOrigin = new PointF(X0, (float)(Blocks[i - 1].BlockOrigin.Y - Blocks[i - 1].Depth_M * Math.Tan(section.WallStructure.Geometry.Tilt)));
                    X0 = (float)(Blocks[i].BlockOrigin.X + Blocks[i].Depth_M);
                }

            }


            dlength = 0.0;
            for (int i = 0; i < Blocks.Count; i++)
            {
                dlength += Blocks[i].Depth_M;
            }
            Length = dlength;
            // A multi-block row takes its centre of gravity at half its length; a single block
            // keeps its own concrete centroid X; an empty list would throw here.
            if (Blocks.Count > 1)
                CenterOfGravity_M = Length / 2;
            else
                CenterOfGravity_M = Blocks[0].Concrete_CG.X;
            BlockOrigin = Blocks[0].BlockOrigin;
            Name = block2.Name;

        }

        // Replaces trple with ultra and adds dble to the row
        public void ReplaceBlock(int row, BlockRec trple, BlockRec ultra, BlockRec dble, PointF pty,WallStructure vwall)
        {
            // Replaces the first trple match with a copy of ultra, appends a copy of dble through
            // AddBlocks, and then overrides the second block's origin. The row must end up with at
            // least two blocks for Blocks[1] to exist.
            float X0 = 0;
            bool found = false;
            double dlength;

            for (int i = 0; i < Blocks.Count; i++)
            {

                if (Blocks[i].LongName == trple.LongName && !found)
                {
                    ultra.BlockOrigin = Blocks[i].BlockOrigin;
                    Blocks[i] = new BlockRec(ultra);
                    X0 = (float)(Blocks[i].BlockOrigin.X + Blocks[i].Depth_M);
                    // Setting i to the count ends the loop after the first match, just as found
                    // does.
                    i = this.Blocks.Count;
                    found = true;
                }
            }
            AddBlocks(row, dble, new PointF((float)X0, (float)(pty.Y - Blocks[0].Depth_M * Math.Sin(vwall.Geometry.Alpha - (Math.PI / 2)))),vwall);
            // AddBlocks lays out blocks from the wall row's origin, so this line places the second
            // block at the replaced block's right edge, lowered by Blocks[0].Depth_M times
            // sin(Alpha - π/2).
            Blocks[1].BlockOrigin = new PointF(X0, (float)(pty.Y - Blocks[0].Depth_M * Math.Sin(vwall.Geometry.Alpha - (Math.PI / 2))));

            dlength = 0.0;
            for (int i = 0; i < Blocks.Count; i++)
            {
                dlength += Blocks[i].Depth_M;
            }
            Length = dlength;

            CenterOfGravity_M = Length / 2;
            
            Name = ultra.Name;

        }
        /// <summary>
        /// Replaces one block matching block1 with a copy of block2 at the same origin. It then
        /// re-lays every block after the first from Blocks[0]'s X and pty.Y, and recomputes the
        /// depth-weighted density, the length and the midpoint centre of gravity.
        /// </summary>
        public void ReplaceSubBlock(BlockRec block1, BlockRec block2, PointF pty, WallStructure wall)
        {
            double den, dlen, disp;

            // Why this code?
            // We need this code for non-uniform blocks. Since all blocks can be laid with opposite directions we are replacing backwards, because the small block is at the end of the row.
            if ((GlobalVar.BlockVendor.CompanyName.Length > 3 && GlobalVar.BlockVendor.CompanyName.Substring(0, 4) == "Edge")||
                (GlobalVar.BlockVendor.CompanyName.Length > 11 && GlobalVar.BlockVendor.CompanyName.Substring(0, 12) == "GravityStone"))
            {
                // Searching from the end means the last matching block is the one replaced for
                // these vendors; the loop below replaces the first match instead.
                for (int i = Blocks.Count - 1; i >= 0; i--)
                {
                    if (Blocks[i].LongName == block1.LongName)
                    {
                        block2.BlockOrigin= Blocks[i].BlockOrigin;
                        Blocks[i] = new BlockRec(block2);
                        break;
                    }
                }
            }
            else
                for (int i = 0; i < Blocks.Count; i++)
                {
                    if (Blocks[i].LongName == block1.LongName)
                    {
                        block2.BlockOrigin = Blocks[i].BlockOrigin;
                        Blocks[i] = new BlockRec(block2);
                        break;
                    }
                }
            
            den = 0.0;
            dlen = 0.0;
            disp = 0.0;
            
            for (int i = 0; i < Blocks.Count; i++)
            {
                den += Blocks[i].Density_M * Blocks[i].Depth_M;
                dlen += Blocks[i].Depth_M;
                if (i > 0)
                {
                        // The X offset is the total depth of the preceding blocks; with depths
                        // 0.6, 0.3, 0.3 and Blocks[0] at X 1, the later blocks start at 1.6 and
                        // 1.9.
                        if (i < Blocks.Count) Blocks[i].BlockOrigin = new PointF((float)(Blocks[0].BlockOrigin.X + disp), (float)(pty.Y - disp * Math.Sin(wall.Geometry.Tilt)));
                        
                }
                disp = dlen;
            }
            // A depth-weighted average: depths 0.6 and 0.4 with densities 2000 and 1500 give (1200
            // + 600) / 1.0 = 1800.
            Density_M = den / dlen;
            Length = dlen;
            CenterOfGravity_M = Length / 2;
        }

        /// <summary>
        /// Acts only when vtrple's LongName is "Triple", swapping it for vdouble through the
        /// four-argument overload; any other input leaves the row unchanged.
        /// </summary>
        public void ReplaceSubBlock(BlockRec vtrple, BlockRec vultra, BlockRec vdouble, PointF vorigin, WallStructure wallStructure)
        {
            if (vtrple.LongName == "Triple")
            {
                ReplaceSubBlock(vtrple, vdouble, vorigin, wallStructure);
            }
        }

        // Pty is the bottom right corner of the previous block
        public void AddBlocks(BlockRec block1, BlockRec block2, PointF pty, Section section)
        {
            // Appends block1 at pty and block2 one block-depth further along the tilt, stepping X
            // by depth·cos(tilt) and lowering Y by depth·sin(tilt). The passed objects are stored
            // themselves, not copies, and their origins are overwritten.
            block1.BlockOrigin = new PointF((float)pty.X, pty.Y);
            Blocks.Add(block1);
            block2.BlockOrigin = new PointF((float)(block1.BlockOrigin.X + block1.Depth_M * Math.Cos(section.WallStructure.Geometry.Tilt)), (float)(block1.BlockOrigin.Y - block1.Depth_M * Math.Sin(section.WallStructure.Geometry.Tilt)));
            Blocks.Add(block2);
            double dlen = 0;
            double den = 0.0;
            for (int i = 0; i < Blocks.Count; i++)
            {
                dlen += Blocks[i].Depth_M;
                den += Blocks[i].Density_M * Blocks[i].Depth_M;
            }
            
            // If every block has zero depth, this is 0/0 and Density_M becomes NaN.
            Density_M = den / dlen;
            Length = dlen;
            CenterOfGravity_M = Length / 2;
        }

        /// <summary>
        /// Appends a copy of block1 and then re-lays the whole row starting from the origin of
        /// wall.WallBlocks[row], which must be a valid index.
        /// </summary>
        public void AddBlocks(int row, BlockRec block1, PointF pty, WallStructure wall)
        {
            double dlen = 0.0;
            


            for (int i = 0; i < wall.WallBlocks[row].Blocks.Count; i++)
                dlen += wall.WallBlocks[row].Blocks[i].Depth_M;

            Blocks.Add(new BlockRec(block1));
            // For a block whose Blktype is "F0", the list is reversed so the new block comes first
            // and the previous order is inverted.
            if(block1.Blktype=="F0")
            {
                List<BlockRec> temrecords = new List<BlockRec>();
                for (int ii = Blocks.Count - 1; ii >= 0; ii--)
                    temrecords.Add(Blocks[ii]);
                Blocks = temrecords;
            }

            dlen = 0.0;
            double den = 0.0;
            double disp = 0.0;

            for (int i = 0; i < Blocks.Count; i++)
            {
                dlen += Blocks[i].Depth_M;
                den += Blocks[i].Density_M * Blocks[i].Depth_M;
                if (i == 0)
                {
                        // The first block always takes the wall row's origin, whatever origin it
                        // held before.
                        Blocks[0].BlockOrigin = new PointF(wall.WallBlocks[row].BlockOrigin.X, wall.WallBlocks[row].BlockOrigin.Y); 
                    
                 }           
            else
                {
                    if (Blocks.Count > i - 1) 
                        Blocks[i].BlockOrigin = new PointF((float)(wall.WallBlocks[row].BlockOrigin.X + disp), (float)(Blocks[0].BlockOrigin.Y - disp * Math.Tan(wall.Geometry.Tilt)));
                        
            }
                disp = dlen;
            }
            Density_M = den / dlen;
            Length = dlen;
            CenterOfGravity_M = Length / 2;
        }

        //Pty is Bottom left corner to the new block
        public void SubtractBlocks(BlockRec vblock1, BlockRec vblock2, PointF vpty)
        {
            // Despite its name, this method appends both blocks (vblock2 directly after vblock1,
            // at the same Y) and grows Length by their depths. The density average therefore
            // assumes Length already matched the existing blocks.
            vblock1.BlockOrigin = vpty;
            Blocks.Add(vblock1);
            float X0 = (float)(vpty.X + vblock1.Depth_M);
            vblock2.BlockOrigin = new PointF((float)X0, (float)vpty.Y);
            Blocks.Add(vblock2);
            Length += vblock1.Depth_M + vblock2.Depth_M;

            Density_M = 0;
            for (int i = 0; i < Blocks.Count; i++)
            {
                Density_M += Blocks[i].Density_M * Blocks[i].Depth_M;
            }
            Density_M /= Length;
            CenterOfGravity_M = Length / 2;
        }

        /// <summary>
        /// Removes the first block of wall.WallBlocks[row], moves the new first block into its
        /// origin, and re-lays the rest along the tilt. That row needs at least two blocks
        /// beforehand.
        /// </summary>
        public void SubtractBlocks(int row, BlockRec ultra, WallStructure wallStructure, Section section)
        {
            PointF pty = wallStructure.WallBlocks[row].Blocks[0].BlockOrigin;
            wallStructure.WallBlocks[row].Blocks.Remove(wallStructure.WallBlocks[row].Blocks[0]);
            wallStructure.WallBlocks[row].Blocks[0].BlockOrigin = pty;
            if (wallStructure.WallBlocks[row].Blocks.Count > 1)
            {
                for (int i = 1; i < wallStructure.WallBlocks[row].Blocks.Count; i++)
                {
                    // Each block starts at the previous block's right edge and drops by its depth
                    // times sin(tilt).
                    wallStructure.WallBlocks[row].Blocks[i].BlockOrigin = new PointF((float)(wallStructure.WallBlocks[row].Blocks[i - 1].BlockOrigin.X + wallStructure.WallBlocks[row].Blocks[i - 1].Depth_M), (float)(wallStructure.WallBlocks[row].Blocks[i - 1].BlockOrigin.Y - wallStructure.WallBlocks[row].Blocks[i - 1].Depth_M * Math.Sin(section.WallStructure.Geometry.Tilt)));

                }
            }
            
        
            // The totals are taken from this row's Blocks, which reflect the removal only when
            // this row is the same object as wall.WallBlocks[row].
            double dlen = 0;
            double den = 0;
            for (int i = 0; i < Blocks.Count; i++)
            {
                den += Blocks[i].Density_M * Blocks[i].Depth_M;
                dlen += Blocks[i].Depth_M;
            }
            Density_M = den / dlen;
            Length = dlen;
            CenterOfGravity_M = Length / 2;
        }
    }
}

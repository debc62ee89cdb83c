/*
 * Lays out a gravity wall section as a vertical stack of block rows, one row for each code in the
 * section's comma-separated BlockStackCode that finds a block, and sizes each row by picking
 * entries from the global BlocksAvailable list. The constructor picks the design engine from the
 * section's design method. SystemLayout then, for a new calculation, finds a block per code with
 * FindBlock, sets each origin by subtracting heights from the wall's total height, and adds one
 * WallStructure per row. AdjustForMinLH and NewCalcMethod then move the row to later blocks with
 * the same type letter until the length-to-height preference or the design's Calculate is met.
 * Both step through BlocksAvailable by index and stop when the type letter changes, so they treat
 * blocks of one letter as a contiguous run ordered by depth.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CydaZo.Routines;

namespace CydaZo.Systems
{
    /// <summary>
    /// Design stays null unless the section's design method is one of the two handled in the
    /// constructor, and SystemLayout, AdjustForMinLH and NewCalcMethod return early in that case.
    /// </summary>
    public class MagnumStoneSystem : BlockSystem
    {
		public MagnumStoneSystem(Section section)
		{
			// Sets the shared global gravity flag as a side effect of building this system, before
			// any design is chosen.
			GlobalVar.Gravity = true;

            if (section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
                this.Design = new GravityNCMA97(section);
            else if (section.DesignMethod == TDesignMethod.AASHTO_LRFD_2020)
                this.Design = new GravityLrfd2020Design(section);
        }

		/// <summary>
		/// Returns a new one-block row for the first block whose type starts with code and whose
		/// depth is at least depth, or null when none qualifies. Because the scan stops at the
		/// first hit, list order decides the result: with that letter's depths listed as 0.6, 0.9,
		/// 1.2 m and depth 0.8, the 0.9 m block is returned.
		/// </summary>
		private Row FindBlock(string code, double depth)
		{
			Row Block = null;

			foreach (BlockRec tempp in GlobalVar.BlocksAvailable)
			{
				// Substring(0, 1) throws on an empty Blktype, so every list entry must carry at
				// least one character.
				if (code == tempp.Blktype.Substring(0, 1))
				{
					if (tempp.Depth_M >= depth)
					{
						Block = new Row(tempp);
						Block.Blocks = new List<BlockRec>();
						Block.Blocks.Add(new WallBlocks(tempp));
						// The row's depth is what SystemLayout passes on as the minimum depth for
						// the next code.
						Block.Depth_M = tempp.Depth_M;
						return Block;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Recomputes every T block in BlocksAvailable for the given wall height. Concrete is a
		/// depth-proportional part plus a height-proportional part, and the rest of depth times
		/// height is granular fill. Because it changes the shared list in place, later lookups of T
		/// blocks, such as the replacements chosen in AdjustForMinLH and NewCalcMethod, see these
		/// values.
		/// </summary>
		private void UpdateTBlocks(double height)
		{
			for (int i = 0; i < GlobalVar.BlocksAvailable.Count; i++)
			{
				WallBlocks temp = GlobalVar.BlocksAvailable[i];
				if (temp.Blktype.Substring(0, 1) == "T")
				{
					double ft = temp.Depth_M;
					// Gross volume per foot of wall: block depth times height.
					double ConcAreaFt = ft * height;

					// Concrete part that scales with depth only; the next one scales with height
					// only. Both are one 8.0625 ft surface unit's volumes spread over its width.
					double ConcAreaFt1 = Util.ft2_mt2(1.875) * ft / Util.ft_mt(8.0625);

					double ConcAreaFt2 = Util.ft2_mt2(4.068999767303467) * height / Util.ft_mt(8.0625);

					// Moment of the depth part, acting at half the block depth from x = 0.
					double ConcLeverArmFt = ConcAreaFt1 * (ft / 2);

					// The height part acts at a fixed 0.5 ft, converted to metres, whatever the
					// depth.
					double ConcLeverArmFt2 = ConcAreaFt2 * Util.ft_mt(0.5);

					// Volume-weighted centroid: for example, parts of 2 and 1 with arms 0.5 and
					// 0.15 give (1.0 + 0.15) / 3 ≈ 0.383.
					double ConcCG = (ConcLeverArmFt + ConcLeverArmFt2) / (ConcAreaFt1 + ConcAreaFt2);

					temp.Height_M = height;

					temp.Concrete_Vol = (ConcAreaFt1 + ConcAreaFt2);

					temp.Concrete_CG = new PointF((float)ConcCG, 0);

					temp.Granular_V = (ConcAreaFt - (ConcAreaFt1 + ConcAreaFt2));

					temp.Granular_CG = new PointF((float)(ft / 2), 0);
				}
			}
		}

		/// <summary>
		/// Replaces the block in row k of structure k, and returns the BlocksAvailable index it
		/// chose, which NewCalcMethod then continues from. The start index is the first block of
		/// the prefix at least mindepth deep, or 0 when there is none. The index is advanced only
		/// when the row's length-to-height ratio is under the MinLh preference; otherwise the row
		/// still gets the starting block.
		/// </summary>
		private int AdjustForMinLH(string prefix, int k, Row newRow, double designHt, double mindepth)
		{
			if (this.Design == null)
				return 0;

			// The origin is saved first because the replacement block is positioned from it after
			// the swap.
			PointF origin = this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].BlockOrigin;

			int i = 0;

			for (int j = 0; j < GlobalVar.BlocksAvailable.Count; j++)
			{
				// Get the first entry
				if (GlobalVar.BlocksAvailable[j].Blktype.Substring(0, 1) == prefix)
				{
					if (GlobalVar.BlocksAvailable[j].Depth_M >= mindepth)
					{
						i = j;
						break;
					}

				}
			}

			// Example: a 0.6 m row on a 2.4 m design height gives 0.25. With MinLh 0.5 the search
			// runs; with MinLh 0.2 the starting block is used.
			if ((newRow.Length / designHt) < GlobalVar.Preferences.MinLh)
			{
				// Walks forward through the prefix's run. Only at a block whose depth equals the
				// row's current Length does it skip ahead past every block whose depth-to-height
				// ratio is still under MinLh. If no depth matches, the walk stops at the first
				// block of another family or at the last list entry.
				for (; i < GlobalVar.BlocksAvailable.Count - 1; i++)
				{
					WallBlocks tempp = GlobalVar.BlocksAvailable[i];
					if (tempp.Blktype.Substring(0, 1) != prefix)
						break;

					if (tempp.Depth_M == this.Design.Section.WallStructures[k].WallBlocks[k].Length)
					{
						tempp = GlobalVar.BlocksAvailable[i];
						if (tempp.Blktype.Substring(0, 1) != prefix)
							break;

						if ((tempp.Depth_M / designHt) < GlobalVar.Preferences.MinLh)
						{
							// Example: with design height 2.4 m, MinLh 0.5 and following depths
							// 0.9, 1.2, 1.5 m, the ratios 0.375, 0.5, 0.625 stop the loop at the
							// 1.2 m block.
							while (tempp.Blktype.Substring(0, 1) == prefix && (tempp.Depth_M / designHt) < GlobalVar.Preferences.MinLh)
							{
								if (i >= GlobalVar.BlocksAvailable.Count - 1)
									break;

								i++;

								tempp = GlobalVar.BlocksAvailable[i];
							}

							break;
						}
					}

					// Stops before i can step past the last index, which the indexing after the
					// loop depends on.
					if (i >= GlobalVar.BlocksAvailable.Count - 1)
						break;
				}
				// A search that ran past the family's last block takes that block.
				if (i > 0 && GlobalVar.BlocksAvailable[i].Blktype.Substring(0, 1) != prefix)
					i--;
			}

			// The old block's depth and density come out of the row totals before the swap, and
			// the new block's are added after it, so Length and Density_M stay sums over the row's
			// blocks.
			this.Design.Section.WallStructures[k].WallBlocks[k].Length -= this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Depth_M;
			this.Design.Section.WallStructures[k].WallBlocks[k].Density_M -= this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Density_M;

			// Removing Blocks[0] and appending leaves the new block at Blocks[0] because rows
			// built by FindBlock hold a single block.
			this.Design.Section.WallStructures[k].WallBlocks[k].Blocks.Remove(this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0]);
			this.Design.Section.WallStructures[k].WallBlocks[k].Blocks.Add(new WallBlocks(GlobalVar.BlocksAvailable[i]));
			this.Design.Section.WallStructures[k].WallBlocks[k].Name = GlobalVar.BlocksAvailable[i].Name;

			this.Design.Section.WallStructures[k].WallBlocks[k].Length += this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Depth_M;
			this.Design.Section.WallStructures[k].WallBlocks[k].Density_M += this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Density_M;

			this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].BlockOrigin = origin;

			this.Design.Section.WallStructures[k].WallBlocks[k].CopyBlock(this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0]);

			this.Design.Section.WallStructures[k].WallBlocks[k].Granular_V = this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Granular_V;

			return i;
		}

		public override void DrawWallBlocks(bool drawBlocks, double textHt, bool drawAll)
		{
			if (this.Design == null)
			{
			}
		}

		public override void DrawWallArea()
		{
		}

		/// <summary>
		/// Two paths. For cmNewCalc it builds the whole stack from the block codes. For any other
		/// mode it only recomputes design heights and reruns Calculate on the structures already
		/// stored. FinishLayout runs after either path.
		/// </summary>
		public override void SystemLayout(TCalcMode calc)
		{
			if (this.Design == null)
				return;

			// ReBuildWall runs for a recalculation, or in any mode when the section has no wall
			// structure yet, before the mode-specific steps.
			if (calc == TCalcMode.cmReCalc || this.Design.Section.WallStructure == null)
			{
				((GravityDesign)this.Design).ReBuildWall(this.Design.Section.WallStructure);
			}

			if (calc == TCalcMode.cmNewCalc)
			{
				double BaseBlockOff = this.Design.WallStructureRef.Geometry.BaseBlockOffset;
				double TotalHt = this.Design.WallStructureRef.Geometry.Ht;
				string MinCode = this.Design.Section.BlockStackCode;

				// Items are read from the top of the wall down, since each one lowers TotalHt. The
				// first letter of an item picks the block family, and T and L items carry a height
				// after that letter.
				string[] codes = MinCode.Split(',');
				int i = 0;

				double designHt;
				// Fill up the initial block stack here
				int k = 0;
				// ts carries the previous row's depth, and later its Length, so each block found
				// below is at least that deep.
				double ts = 0;

				foreach (string item in codes)
				{
					string prefix = item.Substring(0, 1);

					// A code with no block at least ts deep is skipped, and k does not advance.
					Row Block = FindBlock(prefix, ts);

					if (Block != null)
					{
						// Only the first row built can take the C or T branch, and only the second
						// can take the leveling-pad L branch; all other rows use the general
						// branch.
						if (k == 0 && prefix == "C")
						{
							// A C cap is a fixed 4 ft tall, so the running height drops by that
							// amount before the cap's origin is set.
							TotalHt -= Util.ft_mt(4);

							Block.BlockOrigin = new PointF(0, (float)TotalHt);
							Block.Blocks[0].BlockOrigin = Block.BlockOrigin;
							Block.Blocks[0].Height_M = Util.ft_mt(4);
							Block.Slope = Block.Blocks[0].Slope;
							Block.Intercept_M = Block.Blocks[0].Intercept_M;
							Block.StoneSlope = Block.Blocks[0].StoneSlope;
							Block.StoneIntercept_M = Block.Blocks[0].StoneIntercept_M;
							Block.Concrete_Density = Block.Blocks[0].Concrete_Density;
							Block.Granular_M = Block.Blocks[0].Granular_M;

							this.Design.Section.WallStructures.Add(new WallStructure(this.Design.WallStructureRef));
							this.Design.Section.WallStructures[0].WallBlocks.Add(Block);
							this.Design.Section.WallStructures[0].WallBlocks[0].Blocks[0].Vendor = GlobalVar.AllVendors[Routines.Routines.FindVendor(GlobalVar.BlockVendor.CompanyName)];
							this.Design.Section.WallStructures[0].WallBlocks[0].CopyBlock(Block.Blocks[0]);

							((GravityDesign)this.Design).AddToMainWallStructures(this.Design.WallStructureRef);

							// Design height runs from the wall top to this row's origin. For a C
							// cap this is exactly 4 ft, or 1.2192 m, because TotalHt started at
							// the same Ht.
							this.Design.WallStructureRef.Geometry.DesignHt = this.Design.WallStructureRef.Geometry.Ht - Block.BlockOrigin.Y;

							this.Design.Calculate(TCalcMode.cmNewCalc, this.Design.WallStructureRef);

							ts = Block.Depth_M;
						}

						// Get the wall dimensions
						else if (k == 0 && prefix == "T")
						{
							designHt = Convert.ToDouble(item.Substring(1));
							designHt = Util.ConvertUnits_inxxft(designHt);
							TotalHt -= designHt;

							Block.Blocks[0].BlockOrigin = new PointF(0, (float)TotalHt);
							Block.Blocks[0].Height_M = designHt;
							Block.BlockOrigin = Block.Blocks[0].BlockOrigin;
							Block.Height_M = designHt;
							Block.Length = Block.Blocks[0].Depth_M;
							Block.Intercept_M = Block.Blocks[0].Intercept_M;
							Block.StoneSlope = Block.Blocks[0].StoneSlope;
							Block.StoneIntercept_M = Block.Blocks[0].StoneIntercept_M;

							// Runs once the T height is known, so every T block in the list
							// carries volumes for this height before AdjustForMinLH and
							// NewCalcMethod pick from it.
							UpdateTBlocks(designHt);

							Block.Concrete_Density = Block.Blocks[0].Concrete_Density;
							Block.Granular_M = Block.Blocks[0].Granular_M;

							this.Design.Section.WallStructures.Add(new WallStructure(this.Design.WallStructureRef));
							this.Design.Section.WallStructures[0].WallBlocks.Add(Block);
							this.Design.Section.WallStructures[0].WallBlocks[0].Blocks[0].Vendor = GlobalVar.AllVendors[Routines.Routines.FindVendor(GlobalVar.BlockVendor.CompanyName)];
							this.Design.Section.WallStructures[0].WallBlocks[0].CopyBlock(Block.Blocks[0]);

							((GravityDesign)this.Design).AddToMainWallStructures(this.Design.WallStructureRef);

							this.Design.WallStructureRef.Geometry.DesignHt = this.Design.WallStructureRef.Geometry.Ht - Block.BlockOrigin.Y;

							// ts is still 0 here, so the search starts at the first T block in the
							// list.
							i = AdjustForMinLH("T", k, Block, this.Design.WallStructureRef.Geometry.DesignHt, ts);

							// The T row lives in structure 0 as row 0, and its retry count starts
							// from zero.
							NewCalcMethod("T", i, 0, 0);

							ts = Block.Depth_M;
						}
						else
						{
							// Leveling Pad Use these two paremeters
							if (k == 1 && prefix == "L")
							{
								double tempTotalNotConcArea = 0;
								double designHt1 = Convert.ToDouble(item.Substring(1));
								designHt1 = Util.ConvertUnits_inxxft(designHt1);
								TotalHt -= designHt1;

								Block.Blocks[0].BlockOrigin = new PointF(0, (float)TotalHt);
								Block.Blocks[0].Height_M = designHt1;
								Block.BlockOrigin = Block.Blocks[0].BlockOrigin;
								Block.Height_M = designHt1;
								Block.Length = Block.Blocks[0].Depth_M;
								tempTotalNotConcArea = Block.Blocks[0].Density_M * Block.Blocks[0].Depth_M * Block.Blocks[0].Height_M;
								Block.Slope = GlobalVar.FaceBlocks[0].Slope;
								Block.Intercept_M = GlobalVar.FaceBlocks[0].Intercept_M;
								Block.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction);
								Block.StoneIntercept_M = GlobalVar.FaceBlocks[0].StoneIntercept_M;
								// This reduces to the block's own Density_M, because the numerator
								// is density times depth times height and Length is that same
								// depth.
								Block.Density_M = tempTotalNotConcArea / (Block.Length * Block.Height_M);
								Block.CenterOfGravity_M = Block.Blocks[0].CenterOfGravity_M;

								// The pad's concrete has three parts: one proportional to height
								// acting at 0.5 ft, one fixed volume, and one for the height above
								// 1.167 ft. The last two act at 4 ft. Granular volume is whatever
								// the concrete leaves of the unit volume.
								double surfUnitArea = Util.ft_mt(8.0625) * Util.ft_mt(8) * designHt1;
								double concAreaFt = Util.ft2_mt2(4.068999767303467) * designHt1;
								double concAreaFt1 = Util.ft3_mt3(13.75);
								double concAreaFt2 = Util.ft2_mt2(3.055000066757202) * (designHt1 - Util.ft_mt(1.1670000553131104));
								double concLeverArmFt = concAreaFt * Util.ft_mt(0.5);
								double concLeverArmFt1 = concAreaFt1 * Util.ft_mt(4);
								double concLeverArmFt2 = concAreaFt2 * Util.ft_mt(4);

								double concW = (concAreaFt + concAreaFt1 + concAreaFt2) * Block.Density_M;
								// Density cancels and leaves the volume-weighted lever arm. For
								// example, volumes 1, 2, 1 at arms 0.15, 1.22, 1.22 give 3.81 / 4
								// ≈ 0.95.
								double concCG = (concLeverArmFt + concLeverArmFt1 + concLeverArmFt2) * Block.Density_M / concW;

								Block.Concrete_Vol = concAreaFt + concAreaFt1 + concAreaFt2;
								Block.Concrete_Density = Block.Blocks[0].Concrete_Density;
								Block.Concrete_CG = new PointF((float)concCG, 0);

								Block.Granular_V = surfUnitArea - (concAreaFt + concAreaFt1 + concAreaFt2);
								Block.Granular_CG = new PointF((float)Util.ft_mt(4), 0);
								Block.Granular_M = Block.Blocks[0].Granular_M;
							}
							else
							{
								double tempTotalNotConcArea = 0, tempLength = 0;
								// Rows other than the cap and the pad keep the block's own
								// catalogue height and take its volumes and centre of gravity as
								// they are.
								TotalHt -= Block.Blocks[0].Height_M;

								Block.BlockOrigin = new PointF(0, (float)(TotalHt));
								Block.Blocks[0].BlockOrigin = Block.BlockOrigin;
								Block.Height_M = Block.Blocks[0].Height_M;
								tempLength += Block.Blocks[0].Depth_M;
								Block.Granular_V = Block.Blocks[0].Granular_V;
								tempTotalNotConcArea += Block.Blocks[0].Density_M * Block.Blocks[0].Depth_M * Block.Blocks[0].Height_M;
								Block.CenterOfGravity_M = Block.Blocks[0].CenterOfGravity_M;
								Block.Concrete_Vol = Block.Blocks[0].Concrete_Vol;
								Block.Concrete_Density = Block.Blocks[0].Concrete_Density;
								Block.Granular_M = Block.Blocks[0].Granular_M;
								Block.Slope = GlobalVar.FaceBlocks[0].Slope;
								Block.Intercept_M = GlobalVar.FaceBlocks[0].Intercept_M;
								Block.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction);
								Block.StoneIntercept_M = GlobalVar.FaceBlocks[0].StoneIntercept_M;
								// With a single block, this works out to that block's Density_M.
								Block.Density_M = tempTotalNotConcArea / (tempLength * Block.Height_M);
								Block.Length = tempLength;
							}

							Block.Name = Block.Blocks[0].Name;
							Block.LongName = Block.Blocks[0].LongName;
							Block.MetricName = Block.Blocks[0].MetricName;
							Block.Slope = Block.Blocks[0].Slope;
							Block.Intercept_M = Block.Blocks[0].Intercept_M;
							Block.StoneSlope = Block.Blocks[0].StoneSlope;
							Block.StoneIntercept_M = Block.Blocks[0].StoneIntercept_M;

							this.Design.Section.WallStructures.Add(new WallStructure(this.Design.WallStructureRef));
							// The new structure takes CopyRows of the previous structure's rows
							// and then gets this row appended. That is why later code reads the
							// row just built as WallBlocks[k] of WallStructures[k].
							this.Design.Section.WallStructures[k].WallBlocks = Routines.Routines.CopyRows(this.Design.Section.WallStructures[k - 1].WallBlocks);
							Block.Vendor = GlobalVar.AllVendors[Routines.Routines.FindVendor(GlobalVar.BlockVendor.CompanyName)];
							this.Design.Section.WallStructures[k].WallBlocks.Add(Block);

							designHt = this.Design.WallStructureRef.Geometry.Ht - this.Design.Section.WallStructures[k].WallBlocks[k].BlockOrigin.Y;

							//
							//  Get smaller the block size we are dealing with
							//
							if (item.Substring(0, 1) == "L")
							{
							}
							else if (item.Substring(0, 1) == "F")
							{
								i = AdjustForMinLH("F", k, Block, designHt, ts);
							}
							else if (item.Substring(0, 1) == "X")
							{
								i = AdjustForMinLH("X", k, Block, designHt, ts);
							}

							int j = 0;

							// Copy and stack the blocks
							((GravityDesign)this.Design).CopyWallStructures(k, j);

							// L rows get one Calculate on their own structure; other rows go
							// through NewCalcMethod, which retries with later blocks.
							if (item.Substring(0, 1) == "L")
								this.Design.Calculate(TCalcMode.cmNewCalc, this.Design.Section.WallStructures[k]);
							else
								NewCalcMethod(item.Substring(0, 1), i, k, j);
						}

						// The next code must find a block at least as deep as this row's Length.
						ts = this.Design.Section.WallStructures[k].WallBlocks[k].Length;

						// k counts only codes that produced a row, so it indexes both the
						// structure and that structure's newest row.
						k++;
					}
				}

				// The last structure holds the full stack, so its geometry points and rows are
				// what go into the section's main WallStructure.
				int wallIndex = this.Design.Section.WallStructures.Count - 1;

				this.Design.Section.WallStructure.GeoPts.Copy(this.Design.Section.WallStructures[wallIndex].GeoPts);
				if (this.Design.Section.WallStructure.WallBlocks == null)
				{
					this.Design.Section.WallStructure.WallBlocks = new List<Row>();
				}
				else
				{
					this.Design.Section.WallStructure.WallBlocks.Clear();
				}

				// One row is taken per structure, since the last structure holds as many rows as
				// there are structures.
				for (int j = 0; j < this.Design.Section.WallStructures.Count; j++)
				{
					this.Design.Section.WallStructure.WallBlocks.Add(this.Design.Section.WallStructures[wallIndex].WallBlocks[j]);
				}

				// We are adding the soil blocks to the wall blocks in the stack for plotting.
				if (Routines.Routines.GetCalcLevelingPad(this.Design.WallStructureRef))
				{
					((GravityDesign)this.Design).CopySoilBlocksLevelingPad();
				}
				else
				{
					((GravityDesign)this.Design).CopySoilBlocks();
				}
			}
			else
			{
				for (int k = 0; k < this.Design.Section.WallStructures.Count; k++)
				{
					// Each stored structure becomes WallStructureRef in turn. Its design height
					// runs from the main wall's height down to the origin of its own newest row.
					this.Design.WallStructureRef = this.Design.Section.WallStructures[k];

					// Adjust the Effective Height here
					this.Design.WallStructureRef.Geometry.DesignHt = this.Design.Section.WallStructure.Geometry.Ht - this.Design.WallStructureRef.WallBlocks[k].BlockOrigin.Y;
					this.Design.Calculate(TCalcMode.cmReCalc, this.Design.WallStructureRef);
				}
			}

			((GravityDesign)this.Design).FinishLayout();
		}

		/// <summary>
		/// Runs Calculate on WallStructureRef and, while it fails and j is under 4, rebuilds row k
		/// of structure k. If the next list entry shares the prefix, it swaps to that entry;
		/// otherwise it reinstalls the block at blocki, which uses up an attempt without changing
		/// the block. Example: with j = 0 and every check failing, Calculate runs five times and
		/// the row is rebuilt four times.
		/// </summary>
		private void NewCalcMethod(string prefix, int blocki, int k, int j)
		{
			if (this.Design == null)
				return;

			while (this.Design.Calculate(TCalcMode.cmNewCalc, this.Design.WallStructureRef) == false && j < 4)
			{
				// The origin is kept across the swap so the replacement sits where the old block
				// did.
				var origin = this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].BlockOrigin;

				if (blocki < GlobalVar.BlocksAvailable.Count - 1 && GlobalVar.BlocksAvailable[blocki + 1].Blktype.Substring(0, 1) == prefix)
				{
					blocki++;
					// Rebuild a row
					this.Design.Section.WallStructures[k].WallBlocks[k].Length -= this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Depth_M;
					this.Design.Section.WallStructures[k].WallBlocks[k].Density_M -= this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Density_M;

					this.Design.Section.WallStructures[k].WallBlocks[k].Blocks.Remove(this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0]);

					this.Design.Section.WallStructures[k].WallBlocks[k].Blocks.Add(new WallBlocks(GlobalVar.BlocksAvailable[blocki]));
					this.Design.Section.WallStructures[k].WallBlocks[k].Name = GlobalVar.BlocksAvailable[blocki].Name;

					this.Design.Section.WallStructures[k].WallBlocks[k].Length += this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Depth_M;
					this.Design.Section.WallStructures[k].WallBlocks[k].Density_M += this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Density_M;
				}
				else
				{
					this.Design.Section.WallStructures[k].WallBlocks[k].Length -= this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Depth_M;
					this.Design.Section.WallStructures[k].WallBlocks[k].Density_M -= this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Density_M;

					this.Design.Section.WallStructures[k].WallBlocks[k].Blocks.Remove(this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0]);
					this.Design.Section.WallStructures[k].WallBlocks[k].Blocks.Add(new WallBlocks(GlobalVar.BlocksAvailable[blocki]));

					this.Design.Section.WallStructures[k].WallBlocks[k].Length += this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Depth_M;
					this.Design.Section.WallStructures[k].WallBlocks[k].Density_M += this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Density_M;
				}

				this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].BlockOrigin = origin;

				this.Design.Section.WallStructures[k].WallBlocks[k].CopyBlock(this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0]);

				this.Design.Section.WallStructures[k].WallBlocks[k].Granular_V = this.Design.Section.WallStructures[k].WallBlocks[k].Blocks[0].Granular_V;
				j++;
			}
		}
	}
}

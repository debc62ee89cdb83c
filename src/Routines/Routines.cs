using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

namespace CydaZo.Routines
{
	/// <summary>
	/// Every member is static and the class keeps no fields; all state lives in GlobalVar and in
	/// the objects passed to each method.
	/// </summary>
	public class Routines
	{
		/// <summary>
		/// A named live load with its magnitude, offset and width; GetLoadCase builds two of these
		/// and reads only Load.
		/// </summary>
		private struct Loads
        {
            public string Name;
            public double Load;
            public double Offset;
            public double Width;
            public Loads(string name, double load, double offset, double width)
            {
                this.Name = name;
                this.Load = load;
                this.Offset = offset;
                this.Width = width;
            }
        }

		/// <summary>
		/// Delegate shape for a function of two doubles that returns a pair of doubles.
		/// </summary>
		private delegate Tuple<double, double> dAppliedBearing(double x, double y);

		#region Functions to move the message box

        /// <summary>
        /// Imports from user32.dll used by FindAndMoveMsgBox; FindWindow takes the class name as an
        /// IntPtr, so passing IntPtr.Zero finds a window by its title alone.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        private static extern IntPtr FindWindow(IntPtr classname, string title);
        [DllImport("user32.dll", EntryPoint = "MoveWindow")]
        private static extern void MoveWindow(IntPtr hwnd, int x, int y, int nWidth, int nHeight, bool rePaint);
        /// <summary>
        /// The out Rectangle receives the native RECT's left, top, right and bottom in that order,
        /// so its Width and Height fields end up holding the right and bottom edges rather than
        /// sizes.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
        private static extern bool GetWindowRect(IntPtr hwnd, out Rectangle rect);
        #endregion

        #region Definitions for comparisons

        /// <summary>
        /// True when s1 begins with s2, compared case-sensitively. The text before the first
        /// underscore must be non-empty, so an empty s1 or one starting with '_' gives false, as
        /// does an empty s2; "AB_CD" with "AB" is true while "_AB" with "_A" is false. s1 must not
        /// be null.
        /// </summary>
        public static bool CheckName(string s1, string s2)
        {
            var parts = s1.Split('_');

            if (string.IsNullOrEmpty(parts[0])) return false;
            else if (string.IsNullOrEmpty(s2)) return false;
            else
            {
                int v_Length = s2.Length;
                // Keeps Substring from throwing when s2 is longer than s1.
                if (s1.Length < v_Length) return false;
                if (s1.Substring(0, v_Length) != s2) return false;
                else return true;
            }
        }
		/// <summary>
		/// Same prefix test, applied to the slice of s1 that starts at start and runs length
		/// characters. A null s1 counts as a match, and an s1 shorter than start + length gives
		/// false: "ABCDEFG" with start 0, length 3 and "AB" is true, but with length 10 it is
		/// false.
		/// </summary>
		public static bool CheckName(string s1, int start, int length, string s2)
		{
			if (s1 == null)
				return true;
			var parts = s1.Split('_');

			if (string.IsNullOrEmpty(parts[0])) return false;
			else if (string.IsNullOrEmpty(s2)) return false;
            else if (start + length > s1.Length) return false;
			else
			{
                // sub has exactly length characters, so an s2 longer than length fails the check
                // that follows.
                string sub = s1.Substring(start, length);
				int v_Length = s2.Length;
                if (sub.Length < v_Length) return false;
                if (sub.Substring(0, v_Length) != s2) return false;
                else return true;
			}
		}

		/// <summary>
		/// Absolute tolerance of 0.001 whatever the magnitude: EQ(1.0004, 1.0006) is true because
		/// the difference is 0.0002.
		/// </summary>
		public static bool EQ(double x1, double x2)  // For comparisons
		{
			return Math.Abs(x1 - x2) < .001;
		}

		/// <summary>
		/// Both values are rounded to three decimals before comparing, so LT(2.0001, 2.0004) is
		/// false because both become 2.000. Math.Round's default mode sends a midpoint to the even
		/// digit.
		/// </summary>
		public static bool LT(double x1, double x2)  // For comparisons
		{
			double x3 = Math.Round(x1, 3) ;
			double x4 = Math.Round(x2, 3);
			return x3 < x4 ;
		}
		/// <summary>
		/// Joins the rounded test with the tolerance test, so values within 0.001 count as equal
		/// even when they round to different thousandths, such as 1.0004 and 1.0006.
		/// </summary>
		public static bool LTE(double x1, double x2)  // For comparisons
		{
			return LT(x1, x2) || EQ(x1, x2);
		}
		/// <summary>
		/// Mirror of LT on the values rounded to three decimals.
		/// </summary>
		public static bool GT(double x1, double x2)  // For comparisons
		{
			double x3 = Math.Round(x1, 3);
			double x4 = Math.Round(x2, 3);
			return x3 > x4;
		}
		/// <summary>
		/// Rounded greater-than, or equal within the 0.001 tolerance of EQ.
		/// </summary>
		public static bool GTE(double x1, double x2)  // For comparisons
		{
			return (GT(x1, x2) || EQ(x1, x2));
		}

		public static double Square ( double x)
		{
			return x * x;
		}
		#endregion
	
		/// <summary>
		/// Weight of the active soil wedge behind the wall, chosen among three cases by backslope
		/// angle and slope length, then scaled by the vertical seismic factor. All angles are
		/// radians, as the Math calls require.
		/// </summary>
		public static double ActiveWedge(WallStructure wallStructure)
		{
			double fWt = -1;
			// xOffset uses Batter directly as a multiplier, while yOffset is Ht · tan(π/2 − FRho),
			// which equals Ht / tan(FRho), the horizontal reach of the plane at FRho.
			double xOffset = wallStructure.Geometry.Ht * wallStructure.Geometry.Batter;
			double yOffset = wallStructure.Geometry.Ht * System.Math.Tan(System.Math.PI / 2 - wallStructure.InternalEP.FRho);

			// A flat backslope gives a triangle of height Ht and base yOffset − xOffset: with Ht
			// 2, FRho 45° and Batter 0 the base is 2 and the weight is 0.5 · 2 · 2 · Gamma = 2 ·
			// Gamma. A sloped backfill longer than yOffset uses the closed form with FRho_S, and
			// the else branch covers a slope that ends sooner.
			if (wallStructure.Geometry.SlopeAngle == 0)
				fWt = 0.5* wallStructure.Geometry.Ht * (yOffset - xOffset) * wallStructure.InternalSoil.Gamma;
			else if (wallStructure.Geometry.SlopeAngle != 0 && wallStructure.Geometry.SlopeLength > yOffset)
				fWt =  (System.Math.Sin(wallStructure.Geometry.Alpha + wallStructure.InternalEP.FRho_S)
							* System.Math.Sin(wallStructure.Geometry.Alpha + wallStructure.Geometry.SlopeAngle))
                            / Square(System.Math.Sin(wallStructure.Geometry.Alpha))
                            / System.Math.Sin(wallStructure.InternalEP.FRho_S - wallStructure.Geometry.SlopeAngle)
                            *  Square(wallStructure.Geometry.Ht) * wallStructure.InternalSoil.Gamma
                            / 2;
            else
			{
				// Broken-back case: cpitaH is the angle whose tangent is the rise Ht + SlopeOff.Y
				// over a run built from Alpha, SlopeLength and the length of row 1, so WallBlocks
				// must hold at least two rows.
				double cpitaH = System.Math.Atan((wallStructure.Geometry.Ht + wallStructure.GeoPts.SlopeOff.Y)
											/ (wallStructure.Geometry.Ht * System.Math.Tan(wallStructure.Geometry.Alpha - System.Math.PI / 2) + wallStructure.Geometry.SlopeLength - wallStructure.WallBlocks[1].Length));
				double part1;
				double part2;
				// part1 and part2 are summed and multiplied by Ht² / 2 · Gamma below; a sine that
				// reaches zero in any denominator makes the weight infinite or NaN.
				part1 = (System.Math.Sin(wallStructure.Geometry.Alpha + cpitaH)
							* System.Math.Sin(wallStructure.Geometry.Alpha + wallStructure.Geometry.SlopeAngle)
							/ System.Math.Sin(cpitaH - wallStructure.Geometry.SlopeAngle)
							/ Square(System.Math.Sin(wallStructure.Geometry.Alpha)));
				part2 = (Square(System.Math.Sin(wallStructure.Geometry.Alpha + wallStructure.Geometry.SlopeAngle))
							* System.Math.Sin(cpitaH - wallStructure.InternalEP.FRho)
							* System.Math.Sin(cpitaH)
							/ Square(System.Math.Sin(wallStructure.Geometry.Alpha))
							/ Square(System.Math.Sin(cpitaH - wallStructure.Geometry.SlopeAngle))
							/ System.Math.Sin(wallStructure.InternalEP.FRho_S));
                fWt = (part1 + part2) * Square(wallStructure.Geometry.Ht) / 2 * wallStructure.InternalSoil.Gamma;
			}
			// Whichever case ran, the weight is multiplied by 1 + FKvint, so FKvint 0.1 raises it
			// by 10 percent; the if/else chain always replaces the −1 starting value.
			return fWt * (1 + wallStructure.Seismic.FKvint);
		}

		/// <summary>
		/// Adds or swaps units at the back of row kk of structure kk, using the current vendor's
		/// catalog in GlobalVar.BlocksAvailable; the same index kk picks both the structure and the
		/// row inside it. Returns false when a required corner or core unit is missing, and true
		/// after the row edit, including when no branch changed the row.
		/// </summary>
		public static bool AddOrReplaceUnits(int kk, List<WallStructure> wallStructures, Section section)
		{
			// Each lookup gives −1 when the vendor lacks that unit; the copies below are made only
			// for indexes above −1 and stay null otherwise.
			int tempTrunk = FindBlock(GlobalVar.BlockVendor.CompanyName, "Cap Block", GlobalVar.BlocksAvailable);
			int tempAnchorTrunk = FindBlock(GlobalVar.BlockVendor.CompanyName, "Anchor Trunk", GlobalVar.BlocksAvailable);
			int tempTrunkBlock = FindBlock(GlobalVar.BlockVendor.CompanyName, "Trunk", GlobalVar.BlocksAvailable);
			int tempJunction = FindBlock(GlobalVar.BlockVendor.CompanyName, "Anchor Junction", GlobalVar.BlocksAvailable);

			int rtmpIndex2 = -1;
			// For the four vendor names listed, the corner unit is looked up under the name
			// "Edge"; every other vendor relies on the Mini Cell, Single Cell and Core units
			// further down.
			if (GlobalVar.BlockVendor.CompanyName == "GravityStone Edge" ||
				GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (CAN)" ||
				GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (RAP)" ||
				GlobalVar.BlockVendor.CompanyName == "GravityStone Edge 0.33")
			{
				rtmpIndex2 = FindBlock(GlobalVar.BlockVendor.CompanyName, "Edge", GlobalVar.BlocksAvailable);
			}
            BlockRec tmpBlockTrunk = null;
			BlockRec tmpBlkJunction = null;
			BlockRec tmpBlkCapBlock = null;
			BlockRec tmpBlockTrunkAT = null;
			if (tempTrunkBlock > -1)
			{
				// Each unit is a new BlockRec built from the catalog entry, not the catalog object
				// itself.
				tmpBlockTrunk = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tempTrunkBlock]);
			}
			if (tempJunction > -1)
			{
				tmpBlkJunction = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tempJunction]);
			}
			if (tempTrunk > -1)
			{
				tmpBlkCapBlock = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tempTrunk]);
			}
			if (tempAnchorTrunk > -1)
			{
				tmpBlockTrunkAT = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tempAnchorTrunk]);
			}
			if (rtmpIndex2 > 0)
			{
				BlockRec tmpCornerBlock1 = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[rtmpIndex2]);
			}
			BlockRec tmpCornerBlock2 = null;
			BlockRec tmpBlockStandard = null;
			BlockRec tmpBlockJunction = null;
			BlockRec tmpBlkStandardAT = null;
			BlockRec tmpCapBlock = null;
			BlockRec tmpBlkMiniCell = null;
			BlockRec tmpBlkSingleCell = null;
			BlockRec tmpSingleCellBlock = null;

			if (tempTrunkBlock > -1)
			{
				tmpBlockStandard = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tempTrunkBlock]);
			}
			if (tempJunction > -1)
			{
				tmpBlockJunction = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tempJunction]);
			}
			tmpCornerBlock2 = null;
			if (tempAnchorTrunk > -1)
			{
				tmpBlkStandardAT = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tempAnchorTrunk]);
			}
			// In this group the corner unit comes from rtmpIndex2, which was set only for these
			// same four names.
			if (GlobalVar.BlockVendor.CompanyName == "GravityStone Edge" || 
				GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (CAN)" ||
				GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (RAP)" ||
				GlobalVar.BlockVendor.CompanyName == "GravityStone Edge 0.33")
			{
				tmpCornerBlock2 = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[rtmpIndex2]);
				if (tmpCornerBlock2 == null)	// nothing found
				{
					return false;
				}
			}
			else                                   // Mini Cell, Single Cell and Core
			{
				// Non-corner vendors: Mini Cell fills both the corner slot and tmpBlkMiniCell,
				// Single Cell fills its two slots, and Core becomes tmpCapBlock.
				if (FindBlock(GlobalVar.BlockVendor.CompanyName, "Mini Cell", GlobalVar.BlocksAvailable) >= 0)
				{
					tmpCornerBlock2 = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Mini Cell", GlobalVar.BlocksAvailable)]);
					tmpBlkMiniCell = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Mini Cell", GlobalVar.BlocksAvailable)]);
                }
				if (FindBlock(GlobalVar.BlockVendor.CompanyName, "Single Cell", GlobalVar.BlocksAvailable) >= 0)
				{
					tmpSingleCellBlock = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Single Cell", GlobalVar.BlocksAvailable)]);
					tmpBlkSingleCell = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Single Cell", GlobalVar.BlocksAvailable)]);
				}
				if (FindBlock(GlobalVar.BlockVendor.CompanyName, "Core", GlobalVar.BlocksAvailable) >= 0)
				{
					tmpCapBlock = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Core", GlobalVar.BlocksAvailable)]);
				}

				// At least one of Mini Cell or Core must exist; without either the user sees a
				// message and the method returns false. A Core without a Mini Cell also returns
				// false, with no message.
				if (tmpBlkMiniCell == null & tmpCapBlock == null)
				{
					MessageBox.Show("Mini or Core must be selected");
					return false;
				}
				if (tmpCornerBlock2 == null & tmpCapBlock != null)
				{
					return false;
				}
			}

			WallStructure tmpWall = wallStructures[kk];
			int tmpRow = wallStructures[kk].WallBlocks[kk].Blocks.Count - 1;
			Row tmpWallRow = wallStructures[kk].WallBlocks[kk];
			bool tmpPlacedAt = false;
			// nextBlock repeats the same lookups and predicts the row's next edit; only its first
			// item is read here, to choose how the new origin is computed. It returns null when
			// none of its cases match, and this call needs a non-null result.
			Tuple<bool, BlockRec, BlockRec,int> returnNextBlock = nextBlock(section, wallStructures[kk], tmpWallRow);

			PointF  tmpBlockOrigin;
			// A false flag places the new origin one unit depth past the last unit along the
			// tilted face: X grows by Depth_M · cos(Tilt) and Y drops by Depth_M · sin(Tilt). With
			// depth 1 and zero tilt the origin moves 1 to the right at the same height.
			if (returnNextBlock.Item1 == tmpPlacedAt)
			{
				tmpBlockOrigin = new PointF((float)(tmpWallRow.Blocks[tmpWallRow.Blocks.Count - 1].BlockOrigin.X 
					                            + tmpWallRow.Blocks[tmpWallRow.Blocks.Count - 1].Depth_M * Math.Cos(tmpWall.Geometry.Tilt)),
					                          (float)(tmpWallRow.Blocks[tmpWallRow.Blocks.Count - 1].BlockOrigin.Y 
					                              - tmpWallRow.Blocks[tmpWallRow.Blocks.Count - 1].Depth_M * Math.Sin(tmpWall.Geometry.Tilt)));
			}
			else
			{
				// Otherwise the position comes from GetNewPositionHorizontal, which steps one
				// depth from the last unit's vertical origin and then applies the four-argument
				// tilt shift.
				tmpBlockOrigin = GetNewPositionHorizontal(tmpWall,
				                                         tmpWallRow.Blocks[tmpWallRow.Blocks.Count - 1].BlockOriginVertical,
														tmpWallRow.Blocks[tmpWallRow.Blocks.Count - 1].Depth_M,
														returnNextBlock.Item2.Depth_M,
												tmpWallRow.Blocks[tmpWallRow.Blocks.Count - 1].BlockOriginVertical.Y);
			}
			double tmpBlockY = tmpBlockOrigin.Y;

			// Single-unit row: for the one vendor named here the first unit's short name decides
			// the edit. CR becomes Single Cell or Mini Cell depending on DesignWithFullAnchors,
			// MNI becomes Single Cell, and SC gains a trunk and junction pair behind it.
			if (tmpWallRow.Blocks.Count == 1)
			{
				if (GlobalVar.BlockVendor.CompanyName == "GravityStone Tradition")
				{
					if (tmpWallRow.Blocks[0].Name == "CR")
					{
						if (GlobalVar.Preferences.DesignWithFullAnchors)
						{
							tmpWallRow.ReplaceBlock(tmpCapBlock, tmpBlkSingleCell, tmpWallRow.Blocks[0].BlockOrigin, section);
						}
						else
						{
							tmpWallRow.ReplaceBlock(tmpCapBlock, tmpBlkMiniCell, tmpWallRow.Blocks[0].BlockOrigin, section);
						}
					}
					else if (tmpWallRow.Blocks[0].Name == "MNI")
					{
						tmpWallRow.ReplaceBlock(tmpBlkMiniCell, tmpBlkSingleCell, tmpWallRow.Blocks[0].BlockOrigin, section);
					}
                    else if (tmpWallRow.Blocks[0].Name == "SC")
                    {
						if (GlobalVar.Preferences.DesignWithFullAnchors)
						{
							// Full-anchor designs append the standard trunk; its Y is the last
							// unit's Y lowered by Depth_M · tan(Tilt), while X comes from
							// tmpBlockOrigin.
							tmpWallRow.AddBlocks(tmpBlockStandard, tmpBlockJunction, 
								                 new PointF((float)tmpBlockOrigin.X, 
													(float)(tmpWallRow.Blocks[tmpWallRow.Blocks.Count - 1].BlockOrigin.Y - 
								                               tmpWallRow.Blocks[tmpWallRow.Blocks.Count - 1].Depth_M * 
								                               Math.Tan(section.WallStructure.Geometry.Tilt))), section);
						}
						else
						{
							// Without full anchors, the anchor trunk goes one Single Cell depth
							// behind the first unit, at the Y taken from tmpBlockOrigin.
							tmpWallRow.AddBlocks(tmpBlkStandardAT, tmpBlockJunction,
							                     new PointF((float)(tmpWallRow.Blocks[0].BlockOrigin.X+tmpSingleCellBlock.Depth_M), 
												 	(float)tmpBlockY), section);
                        }
                    }
                }
                else
                {
					// Every other vendor appends a trunk and junction pair at the computed origin,
					// with the standard or anchor trunk chosen by DesignWithFullAnchors.
					if (GlobalVar.Preferences.DesignWithFullAnchors)
					{
						tmpWallRow.AddBlocks(tmpBlockStandard, tmpBlockJunction, 
						                     new PointF((float)tmpBlockOrigin.X, (float)tmpBlockY), section);

					}
					else
					{
						tmpWallRow.AddBlocks(tmpBlkStandardAT, tmpBlockJunction,
						                     new PointF((float)tmpBlockOrigin.X, (float)tmpBlockY), section);
					}
                }
            }
            else
            {
                // Rows with two or more units look at the unit just before the last one.
                int tmpIndex = tmpWallRow.Blocks.Count - 2;
                // Rows shorter than Util.ft_mt(2) only swap an AT unit there for a standard trunk;
                // any other short row is left as it is.
                if (tmpWallRow.Length < Util.ft_mt(2))
                {
                    if (tmpWallRow.Blocks[tmpIndex].Name == "AT")
                    {
                        tmpWallRow.ReplaceBlock(tmpBlockTrunkAT, tmpBlockStandard,
                                                new PointF((float)tmpBlockOrigin.X, tmpWallRow.Blocks[tmpIndex].BlockOrigin.Y), section);
                    }
                }
                else
                {
					// Longer rows: full-anchor designs always append another trunk and junction
					// pair. Otherwise an AT before the last unit is swapped for a standard trunk,
					// and anything else gets an anchor trunk and junction appended with Y lowered
					// by Depth_M · tan(Tilt).
					if (GlobalVar.Preferences.DesignWithFullAnchors)
					{
						tmpWallRow.AddBlocks(tmpBlockStandard, tmpBlockJunction,
						                     new PointF((float)tmpBlockOrigin.X, 
						                                  (float)(tmpWallRow.Blocks[tmpWallRow.Blocks.Count - 1].BlockOrigin.Y
						                                      - tmpWallRow.Blocks[tmpWallRow.Blocks.Count - 1].Depth_M *
						                                      Math.Tan(section.WallStructure.Geometry.Tilt))), section);
					}
                    else if (tmpWallRow.Blocks[tmpIndex].Name == "AT")
                    {
                        tmpWallRow.ReplaceBlock(tmpBlkStandardAT, tmpBlockStandard,
												new PointF((float)tmpBlockOrigin.X, 
												           (float)tmpWallRow.Blocks[tmpIndex].BlockOrigin.Y), section);
                    }
                    else
                    {
                        tmpWallRow.AddBlocks(tmpBlkStandardAT, tmpBlockJunction,
                                             new PointF((float)tmpBlockOrigin.X, 
                                                          (float)(tmpWallRow.Blocks[tmpWallRow.Blocks.Count - 1].BlockOrigin.Y 
																- tmpWallRow.Blocks[tmpWallRow.Blocks.Count - 1].Depth_M * 
                                                                Math.Tan(section.WallStructure.Geometry.Tilt))), 
                                             section);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Predicts the row's next edit without changing it, using the same tests as the first
        /// AddOrReplaceUnits overload. The tuple holds a flag, two units and a count of 1 or 2; the
        /// flag is true in exactly the cases where AddOrReplaceUnits swaps a unit and false where
        /// it appends a pair. Null comes back for a single-unit row of the named vendor whose first
        /// unit isn't CR, MNI or SC, and for a short multi-unit row without AT before the last
        /// unit.
        /// </summary>
        private static Tuple<bool, BlockRec, BlockRec,int> nextBlock(Section section, WallStructure wallStructure, Row tmpWallRow)
        {
			int tempTrunk = FindBlock(GlobalVar.BlockVendor.CompanyName, "Cap Block",			   GlobalVar.BlocksAvailable);
			int tempAnchorTrunk = FindBlock(GlobalVar.BlockVendor.CompanyName, "Anchor Trunk",     GlobalVar.BlocksAvailable);
			int tempTrunkBlock = FindBlock(GlobalVar.BlockVendor.CompanyName, "Trunk",			   GlobalVar.BlocksAvailable);
			int tempJunction = FindBlock(GlobalVar.BlockVendor.CompanyName, "Anchor Junction",     GlobalVar.BlocksAvailable);
			Tuple<bool, BlockRec, BlockRec, int> tmpreturnValue = null;

			// tmpPlaced1 marks the swap cases and tmpPlacedAT the append cases.
			bool tmpPlaced1 = true;
			bool tmpPlacedAT = false;

			int rtmpIndex2 = -1;
			if (GlobalVar.BlockVendor.CompanyName == "GravityStone Edge" ||
				GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (CAN)" ||
				GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (RAP)" ||
				GlobalVar.BlockVendor.CompanyName == "GravityStone Edge 0.33")
			{
				rtmpIndex2 = FindBlock(GlobalVar.BlockVendor.CompanyName, "Edge", GlobalVar.BlocksAvailable);
			}

            BlockRec tmpBlockTrunk = null;
			BlockRec tmpBlkJunction = null;
			BlockRec tmpBlkCapBlock = null;
			BlockRec tmpBlockTrunkAT = null;
			if (tempTrunkBlock > -1)
			{
				tmpBlockTrunk = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tempTrunkBlock]);
			}
			if (tempJunction > -1)
			{
				tmpBlkJunction = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tempJunction]);
			}
			if (tempTrunk > -1)
			{
				tmpBlkCapBlock = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tempTrunk]);
			}
			if (tempAnchorTrunk > -1)
			{
				tmpBlockTrunkAT = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tempAnchorTrunk]);
			}
			if (rtmpIndex2 > 0)
			{
				BlockRec tmpCornerBlock1 = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[rtmpIndex2]);
			}

			BlockRec tmpCornerBlock2 = null;
			BlockRec tmpBlockStandard = null;
			BlockRec tmpBlockJunction = null;
			BlockRec tmpBlkStandardAT = null;
			BlockRec tmpCapBlock = null;
			BlockRec tmpBlkMiniCell = null;
			BlockRec tmpBlkSingleCell = null;
			BlockRec tmpSingleCellBlock = null;

			if (tempTrunkBlock > -1)
			{
				tmpBlockStandard = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tempTrunkBlock]);
			}
			if (tempJunction > -1)
			{
				tmpBlockJunction = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tempJunction]);
			}
			if (tempAnchorTrunk > -1)
			{
				tmpBlkStandardAT = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tempAnchorTrunk]);
			}
			// Unlike AddOrReplaceUnits, Single Cell and Core are looked up for every vendor here,
			// and a missing unit only leaves its slot null instead of ending the method.
			if (GlobalVar.BlockVendor.CompanyName == "GravityStone Edge" ||
				GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (CAN)" ||
				GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (RAP)" ||
				GlobalVar.BlockVendor.CompanyName == "GravityStone Edge 0.33")
			{
				tmpCornerBlock2 = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[rtmpIndex2]);
			}
			else if (FindBlock(GlobalVar.BlockVendor.CompanyName, "Mini Cell", GlobalVar.BlocksAvailable) >= 0)
			{
				tmpCornerBlock2 = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Mini Cell", GlobalVar.BlocksAvailable)]);
				tmpBlkMiniCell = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Mini Cell", GlobalVar.BlocksAvailable)]);
			}
			if (FindBlock(GlobalVar.BlockVendor.CompanyName, "Single Cell", GlobalVar.BlocksAvailable) >= 0)
			{
				tmpSingleCellBlock = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Single Cell", GlobalVar.BlocksAvailable)]);
				tmpBlkSingleCell = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Single Cell", GlobalVar.BlocksAvailable)]);
			}
			if (FindBlock(GlobalVar.BlockVendor.CompanyName, "Core", GlobalVar.BlocksAvailable) >= 0)
			{
				tmpCapBlock = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Core", GlobalVar.BlocksAvailable)]);
			}

			// The branch tests match those of AddOrReplaceUnits, so the flag chosen here lines up
			// with the edit made there.
			if (tmpWallRow.Blocks.Count == 1)
            {
                if (GlobalVar.BlockVendor.CompanyName == "GravityStone Tradition")
                {
                    if (tmpWallRow.Blocks[0].Name == "CR")
					{
						if (GlobalVar.Preferences.DesignWithFullAnchors)
						{
							tmpreturnValue = new Tuple<bool, BlockRec, BlockRec, int>(tmpPlaced1, tmpCapBlock, tmpBlkSingleCell, 1);
						}
						else
						{
							tmpreturnValue = new Tuple<bool, BlockRec, BlockRec, int>(tmpPlaced1, tmpCapBlock, tmpBlkMiniCell, 1);
						}
					}
                    else if (tmpWallRow.Blocks[0].Name == "MNI")
						tmpreturnValue = new Tuple<bool, BlockRec, BlockRec,int>(tmpPlaced1, tmpBlkMiniCell, tmpBlkSingleCell, 1);
                    else if (tmpWallRow.Blocks[0].Name == "SC")
					{
						if (GlobalVar.Preferences.DesignWithFullAnchors)
						{
							tmpreturnValue = new Tuple<bool, BlockRec, BlockRec, int>(tmpPlacedAT, tmpBlkStandardAT, tmpBlockJunction, 2);
                        }
						else
						{
							tmpreturnValue = new Tuple<bool, BlockRec, BlockRec, int>(tmpPlacedAT, tmpBlockJunction, tmpBlockJunction, 2);
						}
                    }
                }
                else
                {
					if (GlobalVar.Preferences.DesignWithFullAnchors)
					{
						tmpreturnValue = new Tuple<bool, BlockRec, BlockRec, int>(tmpPlacedAT, tmpBlockStandard, tmpBlockJunction, 2);
					}
					else
					{
						tmpreturnValue = new Tuple<bool, BlockRec, BlockRec, int>(tmpPlacedAT, tmpBlkStandardAT, tmpBlockJunction, 2);
                    }
                }
            }
            else
            {
                int tmpIndex = tmpWallRow.Blocks.Count - 2;
                if (tmpWallRow.Length < Util.ft_mt(2))
                {
					if (tmpWallRow.Blocks[tmpIndex].Name == "AT")
					{
						tmpreturnValue = new Tuple<bool, BlockRec, BlockRec, int>(tmpPlaced1, tmpBlockTrunkAT, tmpBlockStandard, 1);
					}
                }
                else
                {
					if (GlobalVar.Preferences.DesignWithFullAnchors)
					{
						tmpreturnValue = new Tuple<bool, BlockRec, BlockRec, int>(tmpPlacedAT, tmpBlockStandard, tmpBlockJunction, 2);
                    }
					else if (tmpWallRow.Blocks[tmpIndex].Name == "AT")
					{
						tmpreturnValue = new Tuple<bool, BlockRec, BlockRec, int>(tmpPlaced1, tmpBlockStandard, tmpBlockStandard, 2);
					}
					else
					{
						tmpreturnValue = new Tuple<bool, BlockRec, BlockRec, int>(tmpPlacedAT, tmpBlockJunction, tmpBlockJunction, 2);
					}
                }
            }
			// Still null when no branch assigned a tuple.
			return tmpreturnValue;
        }

		/// <summary>
		/// Point on the battered face at height pty, with X = pty · tan(Batter); pty 1 and Batter
		/// 0.1 rad give X of about 0.1003.
		/// </summary>
		public static PointF GetNewPositionVertical(WallStructure wallStructure, double pty)
		{
			PointF newPosition = new PointF(0, 0);
			var height = pty;
			var width = height * System.Math.Tan(wallStructure.Geometry.Batter);
			var origx = width;
			var origy = height;
			newPosition = new PointF((float)origx, (float)origy);
			return newPosition;
		}
		/// <summary>
		/// Same point, then moved by the two-argument GetTiltOffsetsPoints; the tilt applied is the
		/// structure's Geometry.Tilt.
		/// </summary>
		public static PointF GetNewPositionVertical(WallStructure wallStructure, double pty, double tilt)
		{
			PointF newPosition = new PointF(0, 0);
			var height = pty;
			var width = height * System.Math.Tan(wallStructure.Geometry.Batter);
			var origx = width;
			var origy = height;
			newPosition = GetTiltOffsetsPoints(wallStructure, new PointF((float)origx, (float)origy));
			return newPosition;
		}
		/// <summary>
		/// Next origin along a row: last origin X plus the unit depth, at height pty, with no tilt
		/// correction. GetNewPositionHorizontal with the same arguments returns the same point.
		/// </summary>
		public static PointF GetNewPositionVertical(PointF lastOrigin, double blkDepth, double pty)
		{
			PointF newPosition = new PointF(0, 0);
			var pos = lastOrigin.X + blkDepth;
			var origx = pos;
			var origy = pty;
			newPosition = new PointF((float)origx, (float)origy);
			return newPosition;
		}
		public static PointF GetNewPositionHorizontal(PointF lastOrigin, double blkDepth, double pty)
		{
			PointF newPosition = new PointF(0, 0);
			var pos = lastOrigin.X + blkDepth;
			var origx = pos;
			var origy = pty;
			newPosition = new PointF((float)origx, (float)origy);
			return newPosition;
		}
		/// <summary>
		/// Steps one unit depth from lastOrigin at height pty, then applies the four-argument tilt
		/// shift using lastBlkDepth; the horizontal version below computes the same point.
		/// </summary>
		public static PointF GetNewPositionVertical(WallStructure wallStructure, PointF lastOrigin, double lastBlkDepth, double newBlkDepth, double pty)
		{
			PointF newPosition = new PointF(0, 0);
			PointF pos = new PointF((float)(lastOrigin.X + lastBlkDepth), (float)pty);
			newPosition = GetTiltOffsetsPoints(wallStructure, pos, lastBlkDepth, newBlkDepth);
			return newPosition;
		}
		public static PointF GetNewPositionHorizontal(WallStructure wallStructure, PointF lastOrigin, double lastBlkDepth, double newBlkDepth, double pty)
		{
			PointF newPosition = new PointF(0, 0);
			PointF pos = new PointF((float)(lastOrigin.X + lastBlkDepth), (float)pty);
			newPosition = GetTiltOffsetsPoints(wallStructure, pos, lastBlkDepth, newBlkDepth);
			return newPosition;
		}
		/// <summary>
		/// For index 1 the result is the height of row 1 of structure 1. Any other index gives the
		/// wall height less that row's origin Y, so a row at Y 0.6 on a wall of height 3 gives 2.4.
		/// </summary>
		internal static double GetDesignHt(Section section, int index)
		{
			double Result = 0;
			if (index == 1)
			{
                Result = section.WallStructures[index].WallBlocks[index].Height_M;
			}
			else
			{
                Result = section.WallStructure.Geometry.Ht - section.WallStructures[index].WallBlocks[index].BlockOrigin.Y;
			}
			return Result;
		}
		/// <summary>
		/// Toggles the first unit of row kk between two unit types for the three vendor names
		/// tested, appending a second unit when needed. The first two names are compared after
		/// ToUpper, so any casing matches, while the third must match exactly. A missing unit in
		/// the catalog ends the method with the row unchanged.
		/// </summary>
		public static void AddOrReplaceUnits(
											int kk,
											WallStructure wallStructure,
											string vendor,
											Section section)
		{
			if (GlobalVar.BlockVendor.CompanyName.ToUpper() == "ULTRABLOCK" ||
				GlobalVar.BlockVendor.CompanyName.ToUpper() == "ECOLOGY BLOCK" ||
				GlobalVar.BlockVendor.CompanyName == "TerraBlock")
			{
				int tmpIndex1 = FindBlock(GlobalVar.BlockVendor.CompanyName, "Full", GlobalVar.BlocksAvailable);
				if (tmpIndex1 == -1)
				{
					return;
				}
				int tmpIndex2 = FindBlock(GlobalVar.BlockVendor.CompanyName, "Double", GlobalVar.BlocksAvailable);
                if (tmpIndex2 == -1)
                {
                    return;
                }
                BlockRec tmpBlkFull = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tmpIndex1]);
                BlockRec tmpBlkDouble = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tmpIndex2]);

                // tmpBlockX is the back edge of the last unit, its origin X plus depth, and
                // tmpBlockY the first unit's height; an appended unit goes there.
                double tmpBlockX = wallStructure.WallBlocks[kk].Blocks[wallStructure.WallBlocks[kk].Blocks.Count - 1].BlockOrigin.X +
                                   wallStructure.WallBlocks[kk].Blocks[wallStructure.WallBlocks[kk].Blocks.Count - 1].Depth_M;
                double tmpBlockY = wallStructure.WallBlocks[kk].Blocks[0].BlockOrigin.Y;
                // Single unit: Full becomes Double in place, while Double becomes Full and a
                // Double is appended behind it, so the row grows to two units.
                if (wallStructure.WallBlocks[kk].Blocks.Count == 1)
                {
                    if (wallStructure.WallBlocks[kk].Blocks[0].LongName == "Full")
                    {
                        wallStructure.WallBlocks[kk].ReplaceBlock(tmpBlkFull, tmpBlkDouble,
                                                                  wallStructure.WallBlocks[kk].Blocks[0].BlockOrigin, section);
                    }
                    else if (wallStructure.WallBlocks[kk].Blocks[0].LongName == "Double")
                    {
                        wallStructure.WallBlocks[kk].ReplaceBlock(tmpBlkDouble, tmpBlkFull,
                                                                  wallStructure.WallBlocks[kk].Blocks[0].BlockOrigin, section);
                        wallStructure.WallBlocks[kk].AddBlocks(kk, tmpBlkDouble, new PointF((float)tmpBlockX, (float)tmpBlockY), wallStructure);
                    }
                }
                else if (wallStructure.WallBlocks[kk].Blocks.Count >= 2)
                {
                    // Two or more units: a Full first unit becomes Double and the second unit is
                    // moved one Double depth behind it, lowered by that depth · sin(Tilt); a
                    // Double first unit gets a Full appended at the back.
                    if (wallStructure.WallBlocks[kk].Blocks[0].LongName == "Full")
                    {
                        wallStructure.WallBlocks[kk].ReplaceBlock(tmpBlkFull, tmpBlkDouble,
                                                                  new PointF(wallStructure.WallBlocks[kk].Blocks[0].BlockOrigin.X, (float)tmpBlockY),
                                                                  section);
                        wallStructure.WallBlocks[kk].Blocks[1].BlockOrigin
                                                           = new PointF((float)(wallStructure.WallBlocks[kk].Blocks[0].BlockOrigin.X +
                                                                                tmpBlkDouble.Depth_M),
                                                                        (float)(tmpBlockY - tmpBlkDouble.Depth_M *
                                                                                Math.Sin(wallStructure.Geometry.Tilt)));
                    }
                    else if (wallStructure.WallBlocks[kk].Blocks[0].LongName == "Double")
                    {
                        wallStructure.WallBlocks[kk].AddBlocks(kk, tmpBlkFull, new PointF((float)tmpBlockX, (float)tmpBlockY), wallStructure);
                    }
                }
			}
			else if (GlobalVar.BlockVendor.CompanyName.ToUpper() == "ENVIROLOK")
			{
				// The second vendor group runs the same toggle with Standard and TieBack units in
				// place of Full and Double.
				int tmpIndex1 = FindBlock(GlobalVar.BlockVendor.CompanyName, "Standard", GlobalVar.BlocksAvailable);
				if (tmpIndex1 == -1)
				{
					return;
				}
				int tmpIndex2 = FindBlock(GlobalVar.BlockVendor.CompanyName, "TieBack", GlobalVar.BlocksAvailable);
				if (tmpIndex2 == -1)
				{
					return;
				}
                BlockRec tmpBlkStandard = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tmpIndex1]);
                BlockRec tmpBlkTieBack = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tmpIndex2]);

                double tmpBlockX = wallStructure.WallBlocks[kk].Blocks[wallStructure.WallBlocks[kk].Blocks.Count - 1].BlockOrigin.X +
                                   wallStructure.WallBlocks[kk].Blocks[wallStructure.WallBlocks[kk].Blocks.Count - 1].Depth_M;
                double tmpBlockY = wallStructure.WallBlocks[kk].Blocks[0].BlockOrigin.Y;
                if (wallStructure.WallBlocks[kk].Blocks.Count == 1)
                {
                    if (wallStructure.WallBlocks[kk].Blocks[0].LongName == "Standard")
                    {
                        wallStructure.WallBlocks[kk].ReplaceBlock(tmpBlkStandard, tmpBlkTieBack,
                                                                  wallStructure.WallBlocks[kk].Blocks[0].BlockOrigin, section);
                    }
                    else if (wallStructure.WallBlocks[kk].Blocks[0].LongName == "TieBack")
                    {
                        wallStructure.WallBlocks[kk].ReplaceBlock(tmpBlkTieBack, tmpBlkStandard,
                                                                  wallStructure.WallBlocks[kk].Blocks[0].BlockOrigin, section);
                        wallStructure.WallBlocks[kk].AddBlocks(kk, tmpBlkTieBack, new PointF((float)tmpBlockX, (float)tmpBlockY), wallStructure);
                    }
                }
                else if (wallStructure.WallBlocks[kk].Blocks.Count >= 2)
                {
                    if (wallStructure.WallBlocks[kk].Blocks[0].LongName == "Standard")
                    {
                        wallStructure.WallBlocks[kk].ReplaceBlock(tmpBlkStandard, tmpBlkTieBack,
                                                                  new PointF(wallStructure.WallBlocks[kk].Blocks[0].BlockOrigin.X, (float)tmpBlockY),
                                                                  section);
                        wallStructure.WallBlocks[kk].Blocks[1].BlockOrigin
                                                           = new PointF((float)(wallStructure.WallBlocks[kk].Blocks[0].BlockOrigin.X + tmpBlkTieBack.Depth_M),
                                                                        (float)(tmpBlockY - tmpBlkTieBack.Depth_M *
                                                                                Math.Sin(wallStructure.Geometry.Tilt)));
                    }
                    else if (wallStructure.WallBlocks[kk].Blocks[0].LongName == "TieBack")
                    {
                        wallStructure.WallBlocks[kk].AddBlocks(kk, tmpBlkStandard, new PointF((float)tmpBlockX, (float)tmpBlockY), wallStructure);
                    }
                }
            }
        }
        /// <summary>
        /// Switches row kk between one Triple unit and a Full plus a second unit, and does nothing
        /// unless GlobalVar.TripleBlock is set. Each missing unit is reported in a message box and
        /// ends the method.
        /// </summary>
        public static void AddOrReplaceUnits(
									int kk,
									WallStructure wallStructure,
									string vendor,
									string triple,
									Section section)
        {
			if (!GlobalVar.TripleBlock)
			{
				return;
			}
			int tmpIndex1 = FindBlock(GlobalVar.BlockVendor.CompanyName, "Full", GlobalVar.BlocksAvailable);
			if (tmpIndex1 == -1)
			{
				System.Windows.Forms.MessageBox.Show("Full unit not found");
				return;
			}
			int tmpIndex2 = FindBlock(GlobalVar.BlockVendor.CompanyName, "Double", GlobalVar.BlocksAvailable);
			if (tmpIndex2 == -1)
			{
				System.Windows.Forms.MessageBox.Show("Duble Unit block not found");
				return;
			}
			int tmpIndex3 = FindBlock(GlobalVar.BlockVendor.CompanyName, "Triple", GlobalVar.BlocksAvailable);
			if (tmpIndex3 == -1)
			{
				System.Windows.Forms.MessageBox.Show("Triple Unit block not found");
				return;
			}

			BlockRec tmpBlkFull = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tmpIndex1]);
			BlockRec tmpBlkDouble = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tmpIndex2]);
			BlockRec tmpBlkTriple = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tmpIndex3]);

			double tmpBlockX = wallStructure.WallBlocks[kk].Blocks[0].BlockOrigin.X;
			double tmpBlockY = wallStructure.WallBlocks[kk].Blocks[0].BlockOrigin.Y;
			// Two units with a Full first: Full becomes Triple and the last unit is removed,
			// leaving one unit.
			if (wallStructure.WallBlocks[kk].Blocks.Count == 2)
			{
				if (wallStructure.WallBlocks[kk].Blocks[0].LongName == "Full")		       // Count = 2, the first block is full, change to triple,  remove the second block
				{
					wallStructure.WallBlocks[kk].ReplaceBlock(tmpBlkFull, tmpBlkTriple,
						wallStructure.WallBlocks[kk].Blocks[0].BlockOrigin, section);
					wallStructure.WallBlocks[kk].Blocks.Remove(wallStructure.WallBlocks[kk].Blocks[wallStructure.WallBlocks[kk].Blocks.Count - 1]);
				}
				// Length and Density_M take the Triple's values whenever the row had two units,
				// whether or not its first unit was Full.
				wallStructure.WallBlocks[kk].Length = tmpBlkTriple.Depth_M;
				wallStructure.WallBlocks[kk].Density_M = tmpBlkTriple.Density_M;
			}
			else if (wallStructure.WallBlocks[kk].Blocks.Count == 1)
			{
				// A single Triple is handed to the row's own five-argument ReplaceBlock together
				// with the Full and Double units.
				if (wallStructure.WallBlocks[kk].Blocks[0].LongName == "Triple")	    	// Count = 1, the first block is triple, change to full
				{
					wallStructure.WallBlocks[kk].ReplaceBlock(kk, tmpBlkTriple, tmpBlkFull, tmpBlkDouble,
						wallStructure.WallBlocks[kk].Blocks[0].BlockOrigin, wallStructure);
				}
				// As above, Length and Density_M come from the Triple for any single-unit row.
				wallStructure.WallBlocks[kk].Length = tmpBlkTriple.Depth_M;
				wallStructure.WallBlocks[kk].Density_M = tmpBlkTriple.Density_M;
			}
		}
		/// <summary>
		/// Gives a one-row structure an empty SoilBlocks list; rows of any other count leave it
		/// untouched.
		/// </summary>
		private static void CreateSoilBlock(WallStructure structure)		//Create an empty set of soil blocks
		{
			if (structure.WallBlocks.Count == 1)
			{
				structure.SoilBlocks = new List<SoilBlock>();
				return;
			}
		}
		/// <summary>
		/// Rebuilds the soil wedges behind rows from the top row (index 0) down to the base row,
		/// each stored as a SoilBlock with height, widths, unit weight, area, centroid, origin and
		/// type. The type is 3 when the lower width is zero, which CalcCentroid treats as a
		/// triangle, and 4 otherwise. With GetCalcLevelingPad true the wedges go to
		/// SoilBlocksLvlpad and the angle comes from ExternalEP_lvlpad; otherwise they go to
		/// SoilBlocks.
		/// </summary>
		public static void AddSoilBlocks(WallStructure wallStructure)			// Builds the Soil Blocks
		{
			if (wallStructure.WallBlocks.Count == 1)
			{
				CreateSoilBlock(wallStructure);
				return;
			}

			// lvlPdBottomBack is the face angle, in radians, by which each wedge widens with
			// depth.
			double lvlPdBottomBack = wallStructure.ExternalEP.FFaceAngle;
			if (GetCalcLevelingPad(wallStructure))
			{
				lvlPdBottomBack = wallStructure.ExternalEP_lvlpad.FFaceAngle;
				wallStructure.SoilBlocksLvlpad = new List<SoilBlock>();				//Need to reset this in the event the soil blocks exist
			}
			else
			{
				wallStructure.SoilBlocks = new List<SoilBlock>();					//Need to reset this in the event the soil blocks exist
			}
			// s is the base row from GetBaseIndex, the deepest row that counts toward the design
			// height.
			int s = GetBaseIndex(wallStructure);
			// With a positive face angle and a base row as long as the top row within 0.001, no
			// wedges are built and the list just reset stays empty.
			if (lvlPdBottomBack > 0 && EQ(wallStructure.WallBlocks[s].Length, wallStructure.WallBlocks[0].Length))
			{
				return;
			}
			// Depth reference for every wedge: the base row length · cos(Tilt), or the
			// leveling-pad reach when pad calculation is on, which also writes
			// GeoPts.BottomBackLvlPd.X.
			Tuple<int, double> returnVal = FindCurrentDepth(wallStructure, s);
			for (int i = 0; i <= s; i++)			// only want the soil blocks until the level of the block.  
			{							// We no longer draw the soil triangle below the bottom block.
				Tuple<double, double> returnOffset = GetOffsets(i, s, wallStructure);
				double ht;					// height of the unit. Set to height of block for all cases except base
				if (i > 0)
				{
					ht = wallStructure.WallBlocks[i].Height_M;
				}
				else
				{
					// The top row's wedge spans from its first unit's origin up to the wall height
					// Ht, not just its own row height.
					ht = wallStructure.Geometry.Ht - wallStructure.WallBlocks[0].Blocks[0].BlockOrigin.Y;
				}
				double maxDepth = returnVal.Item2;						// max length of the units
				// length is how far row i's origin sits above the base row's origin, and is 0 for
				// the base row itself.
				double length = wallStructure.WallBlocks[i].Blocks[0].BlockOrigin.Y - wallStructure.WallBlocks[s].Blocks[0].BlockOrigin.Y;
				// Both widths grow by tan of the face angle: topWd adds the row's tilted height to
				// length and bottomWd does not. maxDepth 1.2, length 0.6, zero tilt, row height
				// 0.2 and tan 0.5 give topWd 1.6 and bottomWd 1.5.
				double topWd = maxDepth + (length + wallStructure.WallBlocks[i].Height_M * Math.Cos(wallStructure.Geometry.Tilt)) * Math.Tan(lvlPdBottomBack);
				double bottomWd = maxDepth + length * Math.Tan(lvlPdBottomBack);      //width at bottom

				// topleft takes topWd and topright takes bottomWd, and they are used in that
				// crossed way below.
				double soilDepth_topleft0 = topWd;
				double soilDepth_topright0 = bottomWd;
				double soilLength0 = maxDepth;              //soil flat profile until the top block

				// A negative depth reference is floored at zero.
				if (soilLength0 < 0) soilLength0 = 0;
				double botWd0 = soilLength0 + length * Math.Tan(lvlPdBottomBack) - wallStructure.WallBlocks[i].Length;
				// Caps the wedge height where the sloping back line meets the row, when botWd0 /
				// tan(angle) is smaller than the row height. A zero face angle makes that quotient
				// infinite or NaN, so the cap is skipped.
				if (Math.Abs(botWd0 / Math.Tan(lvlPdBottomBack)) < wallStructure.WallBlocks[i].Height_M)
				{
					ht = Math.Abs(botWd0 / Math.Tan(lvlPdBottomBack));
				}
				// Only the top row can exceed its row height here, since its ht was measured up to
				// Ht; it is then cut to the row height · cos(Tilt).
				if (ht > wallStructure.WallBlocks[i].Height_M)
				{
					ht = wallStructure.WallBlocks[i].Height_M * Math.Cos(wallStructure.Geometry.Tilt);
				}

				double gamma = wallStructure.DrainZoneSoil.Gamma;				//we can either use infill here or drainzone soil weights
				// tmpLength is row i's horizontal offset from the base row's origin.
				float tmpLength = wallStructure.WallBlocks[i].Blocks[0].BlockOrigin.X
												- wallStructure.WallBlocks[s].Blocks[0].BlockOrigin.X;
				// TopOffset is positive only for the top-row names it lists; then the top row's
				// wedge gets a zero lower width.
				double topOffset = TopOffset(wallStructure);
				double bottomWd0;
				if (topOffset > 0)
				{
					if (i == 0)
					{
						bottomWd0 = 0;
						length = wallStructure.WallBlocks[i].Blocks[0].BlockOrigin.Y - wallStructure.WallBlocks[s].Blocks[0].BlockOrigin.Y;
					}
					else
					{
						// Lower width is how far the wedge reaches past row i's back edge, offset
						// plus length, floored at zero: a reach of 1.5 with offset 0.2 and length
						// 1.0 leaves 0.3.
						bottomWd0 = soilDepth_topleft0 - (tmpLength + wallStructure.WallBlocks[i].Length) > 0 ? soilDepth_topleft0 - (tmpLength + wallStructure.WallBlocks[i].Length) : 0;
					}
				}
				else
				{
					// Without a top offset the same excess is divided by cos(Tilt), which changes
					// nothing at zero tilt.
					bottomWd0 = soilDepth_topleft0 - (tmpLength + wallStructure.WallBlocks[i].Length) > 0 ? (soilDepth_topleft0 - (tmpLength + wallStructure.WallBlocks[i].Length)) / Math.Cos(wallStructure.Geometry.Tilt) : 0;
				}
				// Upper width follows the same rule from the topright width; when it comes out
				// zero, CalcArea below returns 0.
				topWd = soilDepth_topright0 - (tmpLength + wallStructure.WallBlocks[i].Length) > 0 ? (soilDepth_topright0 - (tmpLength + wallStructure.WallBlocks[i].Length)) / Math.Cos(wallStructure.Geometry.Tilt) : 0;
				// bottomWd0 goes in as CalcCentroid's top and topWd as its bottom, so a zero
				// bottomWd0 gives the triangle centroid and a zero topWd gives the point (0, 0).
				PointF soilCentr = CalcCentroid(bottomWd0, topWd, ht);					// local Centroids
				// The local centroid is shifted by tmpLength plus the row length in X and by row
				// i's origin Y in Y.
				soilCentr.X = soilCentr.X + tmpLength + (float)wallStructure.WallBlocks[i].Length;
				soilCentr.Y = soilCentr.Y + wallStructure.WallBlocks[i].Blocks[0].BlockOrigin.Y;
				// topWd is CalcArea's bottomWidth here, so the area is 0 whenever topWd is not
				// positive.
				double soilArea = CalcArea(bottomWd0, topWd, ht);
				int soilType = bottomWd0 == 0 ? 3 : 4;
				// The wedge origin is the back of row i's first unit: X plus the row length, Y
				// lowered by sin(Tilt) · row length.
				PointF soilwedgeOrigin = new PointF((float)(wallStructure.WallBlocks[i].Blocks[0].BlockOrigin.X + wallStructure.WallBlocks[i].Length),
												(float) (wallStructure.WallBlocks[i].Blocks[0].BlockOrigin.Y -
												Math.Sin(wallStructure.Geometry.Tilt) * wallStructure.WallBlocks[i].Length));
				var tmpSoil = new SoilBlock(ht, bottomWd0, topWd, gamma, soilArea, soilCentr, soilwedgeOrigin, soilType);
				if (GetCalcLevelingPad(wallStructure))
				{
					wallStructure.SoilBlocksLvlpad.Add(tmpSoil);
				}
				else
				{
					wallStructure.SoilBlocks.Add(tmpSoil);
				}
			}

			// Gravel-pad check: warns when SoilBlocks is empty, and looks at the pad list only
			// when SoilBlocks has entries and pad calculation is on.
			if (wallStructure.LevelingPad == LevelingPdTypes.lpGravel)
            {
				if (wallStructure.SoilBlocks.Count == 0)
                {
                    MessageBox.Show("No Soil Blocks");
                }
                else if (GetCalcLevelingPad(wallStructure))
                {
					if (wallStructure.SoilBlocksLvlpad.Count == 0)
					{
						MessageBox.Show("No Soil Blocks");
					}
                }
            }
		}

		/// <summary>
		/// Trapezoid area ½ · h · (top + bottom): widths 1 and 3 with height 2 give 4. The result
		/// is 0 whenever bottomWidth is not positive, whatever topWidth is.
		/// </summary>
		private static double CalcArea(double topWidth, double bottomWidth, double verticalHt)
		{
			double areaReturn = 0;
			if (bottomWidth > 0)
				areaReturn = .5 * verticalHt * (topWidth + bottomWidth);
			return areaReturn;
		}
		/// <summary>
		/// Sums the heights of rows idx through sn and returns (sum · tan(Batter), sum); rows of
		/// height 0.2 from idx 1 to sn 3 give a sum of 0.6, and idx above sn gives (0, 0).
		/// </summary>
		private static Tuple<double, double> GetOffsets(int idx, int sn, WallStructure wallStructure)
		{	// returns the offsets for setting the soil 
			Tuple<double, double> returnOffset = new Tuple<double, double>(0, 0);
			double vertHt = 0;
			for (int i = idx; i <= sn; i++)
			{
				vertHt += wallStructure.WallBlocks[i].Height_M;
			}
			double fBatter = vertHt * Math.Tan(wallStructure.Geometry.Batter);

			return new Tuple<double, double> (fBatter, vertHt);

		}
		/// <summary>
		/// Depth reference and row index for AddSoilBlocks: the pad case delegates to
		/// FindMaximumDepth, and otherwise it is row sn's length · cos(Tilt) with index sn.
		/// </summary>
		private static Tuple<int, double> FindCurrentDepth(WallStructure structure, int sn)
		{
			Tuple<int, double> returnDepth = new Tuple<int, double> (0, 0);
			if (GetCalcLevelingPad(structure))
			{
				// FindMaximumDepth runs twice here, each run writing the same BottomBackLvlPd.X,
				// so both items come from equal results.
				returnDepth = new Tuple<int, double> (FindMaximumDepth(structure, sn).Item1, FindMaximumDepth(structure, sn).Item2);
				return returnDepth;
			}
			double maxDepth = structure.WallBlocks[sn].Length * Math.Cos(structure.Geometry.Tilt);
			returnDepth = new Tuple<int, double> (sn, maxDepth);
			return returnDepth;
		}
		/// <summary>
		/// Returns (sn, row sn length · cos(Tilt)) unless pad calculation is on. Then it writes
		/// GeoPts.BottomBackLvlPd.X = BottomFront.X + LpWidthRear + cos(Tilt) · row sn length and
		/// returns that X with the last row's index; BottomFront.X 0, LpWidthRear 0.3, zero tilt
		/// and length 1.2 give 1.5.
		/// </summary>
		public static Tuple<int, double> FindMaximumDepth(WallStructure structure, int sn)	// returns tuple
		{
			Tuple<int, double> returnDepth = new Tuple<int, double> (sn, 0);
			int tmpStructureIndex = sn;
			double maxDepth = structure.WallBlocks[sn].Length * Math.Cos(structure.Geometry.Tilt);
			returnDepth = new Tuple<int, double> (tmpStructureIndex, maxDepth);
			// GetCalcLevelingPad already requires ForcesToBaseOfConcretePad, so the second test
			// repeats it.
			if (GetCalcLevelingPad(structure) && GlobalVar.Preferences.ForcesToBaseOfConcretePad)
			{
				double addDepth = 0;
				addDepth = structure.WallBlocks[sn].Length;
				structure.GeoPts.BottomBackLvlPd.X = (float)(structure.GeoPts.BottomFront.X + structure.Geometry.LpWidthRear + Math.Cos(structure.Geometry.Tilt) * addDepth);
				returnDepth = new Tuple<int, double> (structure.WallBlocks.Count - 1, (double)structure.GeoPts.BottomBackLvlPd.X);
				return returnDepth;
			}
			return returnDepth;
		}

		/// <summary>
		/// Starts from GeoPts.BottomBackLvlPd.X pushed out by LpThickness · tan(faceAngle), so that
		/// X must already have been written by the two-argument FindMaximumDepth or by
		/// FindNextMaximumDepth. It then keeps the largest back-edge X, with its row index, among
		/// rows 0 to sn that are longer than the row above them.
		/// </summary>
		public static Tuple<int, double> FindMaximumDepth(WallStructure wallStructure, int sn, double faceAngle) 		// Very similar to FindMaximumDepth.
		{

            var returnDepth = new Tuple<int, double>(wallStructure.WallBlocks.Count - 1, 0);
			double addDepth = 0;
			addDepth = wallStructure.WallBlocks[wallStructure.WallBlocks.Count - 1].Length;
                returnDepth = new Tuple<int, double>(wallStructure.WallBlocks.Count - 1,
                                                     (double)wallStructure.GeoPts.BottomBackLvlPd.X +
                                                     (double)wallStructure.Geometry.LpThickness * Math.Tan(faceAngle));
			
			for (int i = 0; i <= sn; i++)
			{
				// A row's back edge is its first unit's origin X plus Length · cos(Tilt); only
				// rows that step out past the row above are candidates.
				if (i > 0 && (wallStructure.WallBlocks[i].Length > wallStructure.WallBlocks[i - 1].Length))
				{
					if (wallStructure.WallBlocks[i].Blocks[0].BlockOrigin.X + wallStructure.WallBlocks[i].Length * Math.Cos(wallStructure.Geometry.Tilt) > returnDepth.Item2)
					{
						returnDepth = new Tuple<int, double> (i,
																wallStructure.WallBlocks[i].Blocks[0].BlockOrigin.X + wallStructure.WallBlocks[i].Length * Math.Cos(wallStructure.Geometry.Tilt));
					}
				}
			}
			return returnDepth;
		}

		/// <summary>
		/// Same search starting at row i, with the default taken from row sn's back edge under the
		/// last row's index. With pad calculation on, it writes BottomBackLvlPd.X from the last
		/// row's length and returns it without scanning.
		/// </summary>
		private static Tuple<int, double> FindNextMaximumDepth(int i, WallStructure wallStructure, int sn)	// Mirror of FindMaximumDepth
		{
			Tuple<int, double> returnDepth = new Tuple<int, double> (wallStructure.WallBlocks.Count - 1, 0);
			int tmpStructureIndex = wallStructure.WallBlocks.Count - 1;
			double maxDepth = wallStructure.WallBlocks[sn].Blocks[0].BlockOrigin.X + wallStructure.WallBlocks[sn].Length * Math.Cos(wallStructure.Geometry.Tilt);
			returnDepth = new Tuple<int, double> (tmpStructureIndex, maxDepth);
			if (GetCalcLevelingPad(wallStructure))
			{
				double addDepth = 0;
				addDepth = wallStructure.WallBlocks[wallStructure.WallBlocks.Count - 1].Length;
				wallStructure.GeoPts.BottomBackLvlPd.X = (float)(wallStructure.GeoPts.BottomFront.X + wallStructure.Geometry.LpWidthRear + Math.Cos(wallStructure.Geometry.Tilt) * addDepth);
				returnDepth = new Tuple<int, double> (wallStructure.WallBlocks.Count - 1, (double)wallStructure.GeoPts.BottomBackLvlPd.X);
			}
			else
			{
				for (int j = i; j <= sn; j++)
				{
					if (j > 0 && (wallStructure.WallBlocks[j].Length > wallStructure.WallBlocks[j - 1].Length))
					{
						if (wallStructure.WallBlocks[j].Blocks[0].BlockOrigin.X + wallStructure.WallBlocks[j].Length * Math.Cos(wallStructure.Geometry.Tilt) > returnDepth.Item2)
						{
							returnDepth = new Tuple<int, double> (j,
															wallStructure.WallBlocks[j].Blocks[0].BlockOrigin.X + wallStructure.WallBlocks[j].Length * Math.Cos(wallStructure.Geometry.Tilt));
						}
					}
				}
			}
			return returnDepth;
		}
		/// <summary>
		/// True only when the global pad-calculation flag is on, the structure has a concrete
		/// leveling pad and preferences force loads to the base of that pad. Results, external
		/// earth pressure and soil-wedge lists all switch to their pad variants on this test.
		/// </summary>
		public static bool GetCalcLevelingPad(WallStructure wallStructure)
		{
			bool Result = false;
			if (GlobalVar.Calc_Levelpd && wallStructure.LevelingPad == LevelingPdTypes.lpConcrete &&
			    GlobalVar.Preferences.ForcesToBaseOfConcretePad)
            {
				Result = true;
            }
			return Result;
		}

		/// <summary>
		/// Centroid of a trapezoid whose parallel sides, of lengths top and bottom, start at the
		/// same x, with cy measured from the bottom side. Top 1, bottom 2 and height 3 give (7/9,
		/// 4/3), about (0.778, 1.333). A non-positive bottom returns (0, 0), and a non-positive top
		/// returns the triangle centroid (bottom/3, height/3).
		/// </summary>
		public static PointF CalcCentroid(double top, double bottom, double height)
		{
			PointF p = new  PointF (0 , 0);
			if (bottom > 0)
			{
				if (top > 0)
				{
					double b = top;
					double a = bottom;
					// c is the horizontal offset of the top side from the start of the bottom
					// side, held at zero.
					double c = 0;
					double h = height;
					double cx = (2 * b * c + Square(b) + c * a + b * a + Square(a))
								/ (3 * (b + a));
					double cy = h * (2 * b + a) / (3 * (b + a));
					p = new PointF((float)cx, (float)cy);
				}
				else 	// Triangle
				{
					double cx = bottom / 3;
					double cy = height / 3;
					p = new PointF((float)cx, (float)cy);
				}
			}
			return p;
		}

		/// <summary>
		/// New list of BlockRec objects built with the copy constructor, so adding or removing
		/// entries in the result leaves the source list as it was.
		/// </summary>
		public static List<BlockRec> CopyBlocks(List<BlockRec> blocks)
		{
			List<BlockRec> blockC = new List<BlockRec>();
			for (int i = 0; i < blocks.Count; i++)
			{
				var block = new BlockRec(blocks[i]);
				blockC.Add(block);
			}
			return blockC;
		}
		/// <summary>
		/// Each Row comes from its copy constructor and then gets a CopyBlocks list, so the copy
		/// and the source never hold the same Blocks list object.
		/// </summary>
		public static List<Row> CopyRows(List<Row> rows)
		{
			List<Row> rowC = new List<Row>();
			for (int i = 0; i < rows.Count; i++)
			{
				var rows1 = new Row(rows[i]);
				rows1.Blocks = CopyBlocks(rows[i].Blocks);
				rowC.Add(rows1);
			}
			return rowC;
		}
		/// <summary>
		/// Sets each row's Name to its units' names joined by "-", using Name in English units and
		/// MetricName otherwise; units A and B give "A-B", and a row with no units gets "".
		/// </summary>
		public static void NameWallLayers(List<WallStructure> _GravityWall)	// Add up the names for the rows
		{
			for (int jj = 0; jj < _GravityWall.Count; jj++)
			{
				for (int i = 0; i < _GravityWall[jj].WallBlocks.Count; i++)
				{
                    _GravityWall[jj].WallBlocks[i].Name = "";
                    for (int j = 0; j < _GravityWall[jj].WallBlocks[i].Blocks.Count; j++)
					{
						if (Util.EngUnits)
						{
							_GravityWall[jj].WallBlocks[i].Name += _GravityWall[jj].WallBlocks[i].Blocks[j].Name;
						}
						else
						{
							_GravityWall[jj].WallBlocks[i].Name += _GravityWall[jj].WallBlocks[i].Blocks[j].MetricName;
						}
						if (j < _GravityWall[jj].WallBlocks[i].Blocks.Count - 1)
						{
							_GravityWall[jj].WallBlocks[i].Name += "-";
						}
					}
				}
			}
		}

		/// <summary>
		/// First index in GlobalVar.AllBlocksAvailable whose LongName equals name exactly, whatever
		/// its vendor; −1 if none.
		/// </summary>
		public static int FindBlockAll(string name)
		{
			for (int i = 0; i < GlobalVar.AllBlocksAvailable.Count; i++)
			{
				if (name == GlobalVar.AllBlocksAvailable[i].LongName)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Strips a trailing "TB", so "X28TB" becomes "X28"; names without that ending, or shorter
		/// than two characters, come back unchanged.
		/// </summary>
		public static string CorrectForRediRock(string OldName)
		{
			int tmpLength = OldName.Length;
			if (tmpLength > 1 && OldName.Substring(tmpLength - 2, 2) == "TB")
			{
				return OldName.Substring(0, tmpLength - 2);
			}
			else
			{
				return OldName;
			}
		}

		/// <summary>
		/// Maps a short unit name to a display name. English units match one set of short names and
		/// metric units the other, and both sets lead to the same display names, so "C8" and "C20"
		/// both give "Cap 8"; unmatched names come back as given.
		/// </summary>
		public static string CorrectForReCon(string name, bool idName)
		{
			if (Util.EngUnits)
			{
				switch (name)
				{
					case "C6.5":
						return "Cap 6.5";
					case "C8":
						return "Cap 8";
					case "24T":
						return "Top Block";
					case "24":
						return "024(060cm)";
					case "39":
						return "039(100cm)";
					case "45":
						return "045(115cm)";
					case "60":
						return "060(150cm)";
					default:
						return name;
				}
			}
			switch (name)
			{
				case "C16":
					return "Cap 6.5";
				case "C20":
					return "Cap 8";
				case "60T":
					return "Top Block";
				case "060":
					return "024(060cm)";
				case "100":
					return "039(100cm)";
				case "115":
					return "045(115cm)";
				case "150":
					return "060(150cm)";
			}
			return name;
		}

		/// <summary>
		/// Index of the first AllBlocksAvailable entry whose vendor company name and LongName both
		/// match, after the trailing-TB correction for the one vendor tested; −1 when the list is
		/// null or nothing matches.
		/// </summary>
		public static int FindBlock(string vendor, string name)
		{
			if (vendor == "Redi-Rock")
			{
				name = CorrectForRediRock(name);
			}
			if (GlobalVar.AllBlocksAvailable == null)
			{
				return -1;
			}
			for (int i = 0; i < GlobalVar.AllBlocksAvailable.Count; i++)
			{
				if (vendor == GlobalVar.AllBlocksAvailable[i].Vendor.CompanyName && name == GlobalVar.AllBlocksAvailable[i].LongName)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// The loop has no break, so with duplicate company names the last match wins, unlike
		/// FindVendor, which returns the first.
		/// </summary>
		public static int FindBlockFamily(string blockFamily)
		{
			int tmpIndex = -1;
			if (GlobalVar.AllVendors == null)
			{
				return -1;
			}
			for (int i = 0; i < GlobalVar.AllVendors.Count; i++)
			{
				if (blockFamily == GlobalVar.AllVendors[i].CompanyName)
				{
					tmpIndex = i;
				}
			}
			return tmpIndex;
		}

		/// <summary>
		/// Matches LongName and vendor in GlobalVar.AllBlocks; FindBlockName below matches the
		/// short Name instead.
		/// </summary>
		public static int FindBlockID(string vvendor, string vname)
		{
			for (int i = 0; i < GlobalVar.AllBlocks.Count; i++)
			{
				if (vname == GlobalVar.AllBlocks[i].LongName && vvendor == GlobalVar.AllBlocks[i].Vendor.CompanyName)
				{
					return i;
				}
			}
			return -1;
		}

		public static int FindBlockName(string vvendor, string vname)
		{
			for (int i = 0; i < GlobalVar.AllBlocks.Count; i++)
			{
				if (vvendor == GlobalVar.AllBlocks[i].Vendor.CompanyName && vname == GlobalVar.AllBlocks[i].Name)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// First connection whose ID equals connid, or −1.
		/// </summary>
		public static int FindConnection(int connid)
		{
			for (int i = 0; i < GlobalVar.AllConnections.Count; i++)
			{
				if (connid == GlobalVar.AllConnections[i].ID)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Skips connections with no grid vendor, then needs grid name, grid vendor, unit LongName
		/// and unit vendor all to match; the first match wins.
		/// </summary>
		public static int FindConnection(string grid, string gridVendor, string unit, string vendor, List<ConnectionRec> allConnections)
		{
			for (int i = 0; i < allConnections.Count; i++)
			{
				if (allConnections[i].GridRec.Vendor == null)
				{
					continue;
				}
				if (grid == allConnections[i].GridRec.Name &&
					gridVendor == allConnections[i].GridRec.Vendor.CompanyName &&
					unit == allConnections[i].BlkRec.LongName &&
					vendor == allConnections[i].BlkRec.Vendor.CompanyName)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Searches GlobalVar.AllBlocks for the current vendor's unit with this LongName, after the
		/// trailing-TB correction for the one vendor tested; the index is into the full list, not a
		/// position among that vendor's units.
		/// </summary>
		public static int FindBlockUnits(string unit)
		{
			if (GlobalVar.BlockVendor.CompanyName == "Redi-Rock")
			{
				unit = CorrectForRediRock(unit);
			}
			for (int i = 0; i < GlobalVar.AllBlocks.Count; i++)
			{
				if (GlobalVar.AllBlocks[i].Vendor.CompanyName != GlobalVar.BlockVendor.CompanyName)
				{
					continue;
				}
				if (GlobalVar.AllBlocks[i].LongName == unit)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// First connection whose unit BlockType equals GlobalVar.GridVendor and whose unit
		/// LongName equals block.
		/// </summary>
		public static int FindAllConnections(string block)
		{
			for (int i = 0; i < GlobalVar.AllConnections.Count; i++)
			{
				if (GlobalVar.AllConnections[i].BlkRec.BlockType == GlobalVar.GridVendor && GlobalVar.AllConnections[i].BlkRec.LongName == block)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Trims trailing whitespace from the given name and vendor only; catalog entries are
		/// compared as stored.
		/// </summary>
		public static int FindAvailableGrid(string vvendor, string _name)
		{
			for (int i = 0; i < GlobalVar.AllGridsAvailable.Count; i++)
			{
				if (_name.TrimEnd() == GlobalVar.AllGridsAvailable[i].Name && vvendor.TrimEnd() == GlobalVar.AllGridsAvailable[i].Vendor.CompanyName)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Exact match on name and vendor in GlobalVar.GridsAvailable, with no trimming.
		/// </summary>
		public static int FindGridsAvailable(string vendor, string _name)
		{
			for (int i = 0; i < GlobalVar.GridsAvailable.Count; i++)
			{
				if (_name == GlobalVar.GridsAvailable[i].Name && vendor == GlobalVar.GridsAvailable[i].Vendor.CompanyName)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Uses ExternalEP_lvlpad when GetCalcLevelingPad holds, ExternalEP otherwise.
		/// </summary>
		internal static EarthPressure GetEarthPressureExternal(WallStructure wallStructure)
		{
			EarthPressure earthPressure = wallStructure.ExternalEP;
			if (GetCalcLevelingPad(wallStructure))
			{
				earthPressure = wallStructure.ExternalEP_lvlpad;
			}
			return earthPressure;
		}

		/// <summary>
		/// Always InternalEP; the internal pressure has no leveling-pad variant.
		/// </summary>
		internal static EarthPressure GetEarthPressureInternal(WallStructure structure)
		{
			EarthPressure earthPressure = structure.InternalEP;
			return earthPressure;
		}

		/// <summary>
		/// Shear record for the current block vendor and the grid vendor in GlobalVar.GridVendor,
		/// matched on grid name and unit LongName.
		/// </summary>
		public static int FindShear(string grid, string unit)
		{
			for (int i = 0; i < GlobalVar.AllShear.Count; i++)
			{
				if (GlobalVar.AllShear[i].BlkRec.Vendor.CompanyName != GlobalVar.BlockVendor.CompanyName)
				{
					continue;
				}
				if (GlobalVar.AllShear[i].GridRec.Vendor.CompanyName == GlobalVar.GridVendor)
				{
					if (grid == GlobalVar.AllShear[i].GridRec.Name && unit == GlobalVar.AllShear[i].BlkRec.LongName)
					{
						return i;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Same search with the grid vendor passed in.
		/// </summary>
		public static int FindShear(string grid, string unit, string gridVendor)
		{
			for (int i = 0; i < GlobalVar.AllShear.Count; i++)
			{
				if (GlobalVar.AllShear[i].BlkRec.Vendor.CompanyName != GlobalVar.BlockVendor.CompanyName)
				{
					continue;
				}
				if (GlobalVar.AllShear[i].GridRec.Vendor.CompanyName != gridVendor)
				{
					continue;
				}
				if (grid == GlobalVar.AllShear[i].GridRec.Name && unit == GlobalVar.AllShear[i].BlkRec.LongName)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Looks up a grid of the current grid vendor by its trimmed name; an empty grid list shows
		/// a message and returns −1.
		/// </summary>
		public static int FindReinforcing(string _name)
		{
			if (GlobalVar.AllGridsAvailable.Count == 0)
			{
				MessageBox.Show("No grids are available");
				return -1;
			}
			for (int i = 0; i < GlobalVar.AllGridsAvailable.Count; i++)
			{
				if (_name.TrimEnd() == GlobalVar.AllGridsAvailable[i].Name && GlobalVar.GridVendor == GlobalVar.AllGridsAvailable[i].Vendor.CompanyName)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// First grid in GlobalVar.AllGrids matching name and vendor exactly, or −1.
		/// </summary>
		public static int FindGrid(string vname, string vendor)
		{
			for (int i = 0; i < GlobalVar.AllGrids.Count; i++)
			{
				if (vname == GlobalVar.AllGrids[i].Name && vendor == GlobalVar.AllGrids[i].Vendor.CompanyName)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// First vendor whose company name equals company; −1 when the list is null or nothing
		/// matches.
		/// </summary>
		public static int FindVendor(string company)
		{
			if (GlobalVar.AllVendors == null) return -1;
			int tmpIndex = -1;
			for (int i = 0; i < GlobalVar.AllVendors.Count; i++)
			{
				if (GlobalVar.AllVendors[i].CompanyName == company)
				{
					tmpIndex = i;
					break;
				}
			}
			return tmpIndex;
		}

		/// <summary>
		/// Case-insensitive prefix test: usedCss upper-cased must start with css upper-cased, so
		/// "abc ltd" matches "ABC". String.StartsWith with one argument compares under the current
		/// culture.
		/// </summary>
		public static bool GetBlockCompany(string usedCss, string css)
		{
			if (usedCss.ToUpper().StartsWith(css.ToUpper()))
			{
				return true;
			}
			else return false;
		}

		/// <summary>
		/// name must be non-empty, since its last character is read, and upper-case, since block
		/// names are upper-cased before comparing. A trailing T, M or B is removed and the rest
		/// matched, giving "Top Block: ", "Middle Block: " or "Base Block: " plus LongName, or
		/// LongName alone when Description is empty. Any other name is matched whole and gives
		/// Description, or LongName when Description is empty; no match returns "".
		/// </summary>
		public static string GetBlockDescription(string name)
		{
			if (name.Substring(name.Length - 1) == "T" ||
				name.Substring(name.Length - 1) == "M" ||
				name.Substring(name.Length - 1) == "B")
			{
				// A name ending in T, M or B is only ever tried with that letter removed.
				foreach (WallBlocks wallBlk in GlobalVar.BlocksAvailable)
				{
					if (name.Substring(0, name.Length - 1) != wallBlk.Name.ToUpper())
					{
						continue;
					}
					if (name.Substring(name.Length - 1) == "T") return wallBlk.Description == "" ? wallBlk.LongName : "Top Block: " + wallBlk.LongName;
					if (name.Substring(name.Length - 1) == "M") return wallBlk.Description == "" ? wallBlk.LongName : "Middle Block: " + wallBlk.LongName;
					if (name.Substring(name.Length - 1) == "B") return wallBlk.Description == "" ? wallBlk.LongName : "Base Block: " + wallBlk.LongName;
				}
			}
			else
			{
				foreach (WallBlocks wallBlk in GlobalVar.BlocksAvailable)
				{
					if (name == wallBlk.Name.ToUpper())
					{
						return wallBlk.Description == "" ? wallBlk.LongName : wallBlk.Description;
					}
				}
			}
			return "";
		}

		/// <summary>
		/// Short name of the first catalog unit whose Blktype starts with F or B; "" when the
		/// catalog is null or no unit qualifies. Each Blktype must hold at least one character.
		/// </summary>
		public static string GetBlockName()
		{
			if (GlobalVar.BlocksAvailable == null)
			{
				return "";
			}
			foreach (WallBlocks wallBlk in GlobalVar.BlocksAvailable)
			{
				if (wallBlk.Blktype.Substring(0, 1) == "F" || wallBlk.Blktype.Substring(0, 1) == "B")
				{
					return wallBlk.Name;
				}
			}
			return "";
		}

		/// <summary>
		/// Height of the first F or B unit; a unit whose BlockType equals the one name tested
		/// counts only when its Blktype's second letter is S. Returns 0 when the catalog is null or
		/// no unit qualifies.
		/// </summary>
		public static double GetBlockHeight()
		{
			if (GlobalVar.BlocksAvailable != null)
			{
				foreach (WallBlocks wallBlk in GlobalVar.BlocksAvailable)
				{
					if (wallBlk.Blktype.Substring(0, 1) == "F" || wallBlk.Blktype.Substring(0, 1) == "B")
					{
						if (wallBlk.BlockType == "Optima")
						{
							if (wallBlk.Blktype.Substring(1, 1) == "S") return wallBlk.Height_M;
						}
						else return wallBlk.Height_M;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Depth of the first F or B unit, 0 if none; there is no null check, so
		/// GlobalVar.BlocksAvailable must be set.
		/// </summary>
		public static double GetBlockDepth()
		{
			foreach (WallBlocks wallBlk in GlobalVar.BlocksAvailable)
			{
				if (wallBlk.Blktype.Substring(0, 1) == "F" || wallBlk.Blktype.Substring(0, 1) == "B")
				{
					return wallBlk.Depth_M;
				}
			}
			return 0;
		}

		/// <summary>
		/// Density of the first F or B unit, with the same rule and the same need for a non-null
		/// catalog.
		/// </summary>
		public static double GetBlockDensity()
		{
			foreach (WallBlocks wallBlk in GlobalVar.BlocksAvailable)
			{
				if (wallBlk.Blktype.Substring(0, 1) == "F" || wallBlk.Blktype.Substring(0, 1) == "B")
				{
					return wallBlk.Density_M;
				}
			}
			return 0;
		}

		/// <summary>
		/// Center of gravity of the first F or B unit, with the same rule and the same need for a
		/// non-null catalog.
		/// </summary>
		public static double GetBlockCenterOfGravity()
		{
			foreach (WallBlocks wallBlk in GlobalVar.BlocksAvailable)
			{
				if (wallBlk.Blktype.Substring(0, 1) == "F" || wallBlk.Blktype.Substring(0, 1) == "B")
				{
					return wallBlk.CenterOfGravity_M;
				}
			}
			return 0;
		}

		/// <summary>
		/// True for the seven design methods listed; a null section throws ArgumentNullException.
		/// </summary>
		public static bool IsAASHTOMethod(Section section)
		{
			if (section == null)
			{
				throw new ArgumentNullException("section");
			}
			return section.DesignMethod == TDesignMethod.AASHTO_2002 ||
				   section.DesignMethod == TDesignMethod.AASHTO_LRFD ||
				   section.DesignMethod == TDesignMethod.AASHTO_LRFD_2012 ||
				   section.DesignMethod == TDesignMethod.AASHTO_LRFD_2014 ||
				   section.DesignMethod == TDesignMethod.AASHTO_LRFD_2020 ||
				   section.DesignMethod == TDesignMethod.CAN_CSA_S6 ||
				   section.DesignMethod == TDesignMethod.SIMPLIFIED_STIFFNESS;
		}

		/// <summary>
		/// The six methods of IsAASHTOMethod other than AASHTO_2002.
		/// </summary>
		public static bool IsLRFDMethod(Section section)
		{
			if (section == null)
			{
				throw new ArgumentNullException("section");
			}
			return section.DesignMethod == TDesignMethod.AASHTO_LRFD ||
				   section.DesignMethod == TDesignMethod.AASHTO_LRFD_2012 ||
				   section.DesignMethod == TDesignMethod.AASHTO_LRFD_2014 ||
				   section.DesignMethod == TDesignMethod.AASHTO_LRFD_2020 ||
				   section.DesignMethod == TDesignMethod.CAN_CSA_S6 ||
				   section.DesignMethod == TDesignMethod.SIMPLIFIED_STIFFNESS;
		}

		/// <summary>
		/// True for the 2012, 2014 and 2020 LRFD members.
		/// </summary>
		public static bool IsAASHTO2012_2014(Section section)
		{
			if (section == null)
			{
				throw new ArgumentNullException("section");
			}
			return section.DesignMethod == TDesignMethod.AASHTO_LRFD_2012 ||
				   section.DesignMethod == TDesignMethod.AASHTO_LRFD_2014 ||
				   section.DesignMethod == TDesignMethod.AASHTO_LRFD_2020;
		}

		/// <summary>
		/// False with no catalog, fewer than two units, a null structure or a vertical interface;
		/// section must be non-null. Otherwise each F or B unit flagged MultiDepth recomputes the
		/// result as whether the last catalog unit is deeper than the unit at tmpStart, so the last
		/// such unit decides, and with none flagged the result stays false.
		/// </summary>
		public static bool GetBlockMultiDepth(Section section, WallStructure structure)
		{
			bool multiDepth = false;
			if (GlobalVar.BlocksAvailable == null || GlobalVar.BlocksAvailable.Count == 0 || structure == null)
			{
				return false;
			}
			if (GlobalVar.BlocksAvailable.Count < 2) return false;
			if (section.VertInterface)
			{
				return false;
			}
			foreach (WallBlocks wallBlk in GlobalVar.BlocksAvailable)
			{
				int tmpStart = 0;
				if (wallBlk.Blktype.Substring(0, 1) == "C") tmpStart = 1;
				if ((wallBlk.Blktype.Substring(0, 1) == "F" || wallBlk.Blktype.Substring(0, 1) == "B") && wallBlk.MultiDepth)
				{
					multiDepth = GlobalVar.BlocksAvailable[GlobalVar.BlocksAvailable.Count - 1].Depth_M > GlobalVar.BlocksAvailable[tmpStart].Depth_M;
				}
			}
			return multiDepth;
		}

		/// <summary>
		/// Refreshes the grid's strength and reduction factors from every same-named entry in
		/// GlobalVar.GridsAvailable, so the last match wins. It then takes the first F or B unit's
		/// LongName and attaches the matching connection and shear records; a record not found
		/// leaves the old one in place, and with no F or B unit the lookups use "".
		/// </summary>
		public static void UpdateReinforcing(Reinforcing reinforcing)
		{
			foreach (Reinforcing grid in GlobalVar.GridsAvailable)
			{
				if (reinforcing.Name == grid.Name)
				{
					reinforcing.Tult_M = grid.Tult_M;
					reinforcing.RFcr = grid.RFcr;
					reinforcing.RF_d = grid.RF_d;
					reinforcing.RF_id = grid.RF_id;
					reinforcing.Ci = grid.Ci;
					reinforcing.Cd = grid.Cd;
				}
			}
			string tmpUnit = "";
			for (int i = 0; i < GlobalVar.BlocksAvailable.Count; i++)
			{
				if (GlobalVar.BlocksAvailable[i].Blktype.Substring(0, 1) == "F" || GlobalVar.BlocksAvailable[i].Blktype.Substring(0, 1) == "B")
				{
					tmpUnit = GlobalVar.BlocksAvailable[i].LongName;
					break;
				}
			}
			int tmpConnIndex = FindConnection(reinforcing.Name, GlobalVar.GridVendor, tmpUnit, GlobalVar.BlockVendor.CompanyName, GlobalVar.AllConnections);
			if (tmpConnIndex > -1)
			{
				reinforcing.ConnRec = GlobalVar.AllConnections[tmpConnIndex];
			}
			int tmpShearIndex = FindShear(reinforcing.Name, tmpUnit);
			if (tmpShearIndex > -1)
			{
				reinforcing.ShearRec = GlobalVar.AllShear[tmpShearIndex];
			}
		}

		/// <summary>
		/// Compares bottom-row length over wall height with the MinLh preference: length 1.4 on
		/// height 2 gives 0.7, which passes a minimum of 0.6.
		/// </summary>
		public static bool CheckBaseToHeight(WallStructure wallStructure)
		{
			if (wallStructure.WallBlocks[wallStructure.WallBlocks.Count - 1].Length / wallStructure.Geometry.Ht < GlobalVar.Preferences.MinLh)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Checks the part of the wall above the top grid as a gravity wall. DesignHt is set to the
		/// distance from that grid up to Ht, then the gravity class for the section's method runs
		/// with the internal soil standing in for the external soil and Ht set to DesignHt. Both
		/// are restored afterward, and the first row below the grid is flagged when the check
		/// fails; methods with no class in the switch skip the run and count as passing.
		/// </summary>
		public static void CheckTopOfWall(Section section, WallStructure wallStructure)
		{
			if (wallStructure.OFoS == null)
			{
				wallStructure.OFoS = new FactorsOfSafety(false);
			}
			// Seeded high so that a method with no gravity class below reports a passing
			// overturning factor.
			wallStructure.OFoS.Gr_Overturning = 100;
			// Clears every row's failure flag first, so only this run's result can flag a row.
			ResetGravityOverturning(wallStructure);
			wallStructure.TopDesignCheck = true;
			// GlobalVar.CheckTopOfWall mirrors TopDesignCheck around the calculation; returning on
			// the next test leaves both set to true.
			GlobalVar.CheckTopOfWall = wallStructure.TopDesignCheck;
			double tmpHt = wallStructure.Geometry.Ht;
			if (wallStructure.Reinforcing.Count == 0)
			{
				return;
			}
			// tmpReinY is the origin height of the first grid in the list.
			double tmpReinY = wallStructure.Reinforcing[0].ReinOrigin.Y;
			int tmpIndex = 0;
			if (GlobalVar.BlockVendor.CompanyName == "ReCon" && GlobalVar.GridVendor == "Tensar-R")
			{
				// For one vendor and grid-vendor pair the design height is also reduced by half of
				// row 1's height.
				wallStructure.Geometry.DesignHt = wallStructure.Geometry.Ht - wallStructure.Reinforcing[0].ReinOrigin.Y - wallStructure.WallBlocks[1].Height_M / 2;
			}
			else
			{
				wallStructure.Geometry.DesignHt = wallStructure.Geometry.Ht - wallStructure.Reinforcing[0].ReinOrigin.Y;
			}
			wallStructure.ResultData.TW_Height = wallStructure.Geometry.DesignHt;
			Design design = null;
			switch (section.DesignMethod)
			{
				case TDesignMethod.NCMA_09_3rd_Ed:
					design = new GravityNCMA97(section);
					break;
				case TDesignMethod.AASHTO_2002:
					design = new GravityAASHTO96(section);
					break;
				case TDesignMethod.AASHTO_LRFD:
					design = new GravityAASHTOLRFDDesign(section);
					break;
				case TDesignMethod.AASHTO_LRFD_2012:
					design = new GravityLRFD2012Design(section);
					break;
				case TDesignMethod.AASHTO_LRFD_2014:
					design = new GravityLrfd2014Design(section);
					break;
				case TDesignMethod.AASHTO_LRFD_2020:
					design = new GravityLrfd2020Design(section);
					break;
				case TDesignMethod.CAN_CSA_S6:
					design = new GravityCsa2012Design(section);
					break;
			}
			// Keeps a copy of the external soil because the next line overwrites it with the
			// internal soil; it and Ht are put back right after the calculation.
			Soils tmpExternalSoil = new Soils(wallStructure.ExternalSoil);
			wallStructure.ExternalSoil.Copy(wallStructure.InternalSoil);
			wallStructure.Geometry.Ht = wallStructure.Geometry.DesignHt;
			bool passes = true;
			if (design != null)
			{
				// cmReCalc runs the design on this structure; its result is what the LRFD branch
				// below uses to decide failure.
				passes = design.Calculate(TCalcMode.cmReCalc, wallStructure);
			}
			wallStructure.TopDesignCheck = false;
			wallStructure.Geometry.Ht = tmpHt;
			wallStructure.ExternalSoil.Copy(tmpExternalSoil);
			// The LRFD classes check the top of the wall through its eccentricity and write no
			// overturning factor: their result marks the row, and their eccentricity is reported.
			bool lrfd = design is GravityAASHTOLRFDDesign;
			if (lrfd) wallStructure.OFoS.Gr_Overturning = 0;
			// The factor is copied onto section.WallStructure's OFoS as well.
			section.WallStructure.OFoS.Gr_Overturning = wallStructure.OFoS.Gr_Overturning;
			wallStructure.ResultData.TW_FS_Overturning = lrfd ? wallStructure.OFoS.Eccentricity_S1a : wallStructure.OFoS.Gr_Overturning;
			// Finds the first row whose origin lies below the grid; if none does, index 0 is kept.
			for (int i = 0; i < wallStructure.WallBlocks.Count; i++)
			{
				if (wallStructure.WallBlocks[i].BlockOrigin.Y < tmpReinY)
				{
					tmpIndex = i;
					break;
				}
			}
			// Marks the first row below the grid as failing gravity overturning when the
			// top-of-wall factor is below the internal requirement, or the LRFD check fails.
			if (lrfd ? !passes : wallStructure.OFoS.Gr_Overturning < section.WallStructure.IFoS.Gr_Overturning)
			{
				wallStructure.WallBlocks[tmpIndex].Gr_Overturning = false;
			}
			// Sets GlobalVar.Gravity false and empties both soil-wedge lists, so wedges must be
			// rebuilt before they are read again.
			GlobalVar.Gravity = false;
			wallStructure.SoilBlocks.Clear();
			wallStructure.SoilBlocksLvlpad.Clear();
			GlobalVar.CheckTopOfWall = wallStructure.TopDesignCheck;
		}

		private static void ResetGravityOverturning(WallStructure structure)
		{
			foreach (Row wallRow in structure.WallBlocks)
			{
				wallRow.Gr_Overturning = true;
			}
		}

		/// <summary>
		/// Height of the backslope at X = voffsetX, taking the slope to start at the battered face
		/// top Ht · tan(Batter); Ht 3, Batter 0, a 45° slope and X 2 give (2, 5).
		/// </summary>
		public static PointF FindSlopeIntercept(WallStructure structure, float voffsetX)
		{
			double tmpSlope = Math.Tan(structure.Geometry.SlopeAngle);
			float tmpX = voffsetX;
			float tmpY = (float)(structure.Geometry.Ht + (voffsetX - structure.Geometry.Ht * Math.Tan(structure.Geometry.Batter)) * tmpSlope);
			return new PointF(tmpX, tmpY);
		}

		/// <summary>
		/// Unit weight of a row reduced for water. The starting density is the unit's concrete
		/// density when the unit is designed by unit mass, falling back to the row's Density_M when
		/// that is zero, or when the upper-cased vendor starts with the 12-character name tested;
		/// otherwise the row's Density_M. The water cases are: none, back water at or below the row
		/// bottom, front water at or over the row top, a level water line, and a sloping one.
		/// </summary>
		public static double GetBlockBouyantWeight(WallStructure wallStructure, Row wallRow)
		{
			double density = 0;
			if (wallRow.Blocks[0].DesignedByUnitMass)
			{
				if (wallRow.Blocks[0].Concrete_Density == 0)
				{
					density = wallRow.Density_M;
				}
				else
				{
					density = wallRow.Blocks[0].Concrete_Density;
				}
			}
			else if (CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 12, "GRAVITYSTONE"))
			{
				density = wallRow.Blocks[0].Concrete_Density;
			}
			else
			{
				density = wallRow.Density_M;
			}
			if (!wallStructure.Geometry.Water)
			{
				return density;
			}
			else if (wallStructure.GeoPts.W_ElevBack.Y <= wallRow.BlockOrigin.Y + Util.ft_mt(0.01))
			{
				// Back water no higher than Util.ft_mt(0.01) above the row bottom counts as dry.
				return density;
			}
			else if (wallStructure.GeoPts.W_ElevFront.Y >= wallRow.BlockOrigin.Y + wallRow.Height_M)
			{
				// Front water at or over the row top: fully submerged, so GammaWater is taken off.
				return density - GlobalVar.GammaWater;
			}
			else if (wallStructure.GeoPts.W_ElevFront.Y == wallStructure.GeoPts.W_ElevBack.Y)
			{
				// Level water: the reduction scales with the wetted share of the row height, so
				// water 0.15 above the bottom of a 0.6-high row removes a quarter of GammaWater.
				double wetHt = wallStructure.GeoPts.W_ElevFront.Y - wallRow.BlockOrigin.Y;
				return density - wetHt / wallRow.Height_M * GlobalVar.GammaWater;
			}
			else
			{
				// Sloping water line: tmpOffsetX is the origin X of the row listed just before the
				// first row lower than this one, and the water line's X at the row's mid-height is
				// found by linear interpolation between the front and back water points.
				double tmpOffsetX = 0;
				for (int i = 0; i < wallStructure.WallBlocks.Count; i++)
				{
					if (wallRow.BlockOrigin.Y > wallStructure.WallBlocks[i].BlockOrigin.Y)
					{
						tmpOffsetX = wallStructure.WallBlocks[i - 1].BlockOrigin.X;
						break;
					}
				}
				double midHt = wallRow.BlockOrigin.Y + wallRow.Height_M / 2;
				PointF waterPt = new PointF((float)((wallStructure.GeoPts.W_ElevBack.X - wallStructure.GeoPts.W_ElevFront.X) * (midHt - wallStructure.GeoPts.W_ElevFront.Y)
													/ (wallStructure.GeoPts.W_ElevBack.Y - wallStructure.GeoPts.W_ElevFront.Y) + wallStructure.GeoPts.W_ElevFront.X),
											(float)midHt);
				// The water X is moved into the row's frame, and the wet share is the unit depth
				// behind that point, clamped between zero and the full depth.
				waterPt.X = waterPt.X - (wallRow.BlockOrigin.X - (float)tmpOffsetX);
				double wetDepth = wallRow.Blocks[0].Depth_M - waterPt.X;
				if (wetDepth > wallRow.Blocks[0].Depth_M)
				{
					wetDepth = wallRow.Blocks[0].Depth_M;
				}
				if (wetDepth < 0)
				{
					wetDepth = 0;
				}
				return density - wetDepth / wallRow.Blocks[0].Depth_M * GlobalVar.GammaWater;
			}
		}

		/// <summary>
		/// Unit weight of a row's granular fill against the back water level. Rows wholly below it
		/// use GammaWater · (SpecificGravity + 0.4) / 1.4 − GammaWater from the foundation soil,
		/// and dry rows return Granular_M.
		/// </summary>
		public static double GetGravelBouyantWeight(WallStructure wallStructure, Row wallRow)
		{
			if (!wallStructure.Geometry.Water)
			{
				return wallRow.Granular_M;
			}
			double waterElev = wallStructure.GeoPts.W_ElevBack.Y;
			if (wallRow.BlockOrigin.Y + wallRow.Height_M < waterElev)
			{
				// With specific gravity 2.6 and GammaWater 9.81 this is about 21.02 − 9.81 =
				// 11.21.
				return GlobalVar.GammaWater * (wallStructure.FoundationSoil.SpecificGravity + 0.4) / 1.4 - GlobalVar.GammaWater;
			}
			else if (wallRow.BlockOrigin.Y < waterElev)
			{
				// Partly wet rows average DrainZoneSoil.Gamma and the submerged value by the wet
				// share of the row height: 20 and 11.21 at a quarter wet give about 17.80.
				double wetRatio = (waterElev - wallRow.BlockOrigin.Y) / wallRow.Height_M;
				double dryGamma = wallStructure.DrainZoneSoil.Gamma;
				double wetGamma = GlobalVar.GammaWater * (wallStructure.FoundationSoil.SpecificGravity + 0.4) / 1.4 - GlobalVar.GammaWater;
				double gamma = (dryGamma * (wallRow.Height_M - wallRow.Height_M * wetRatio) + wetGamma * wallRow.Height_M * wetRatio) / wallRow.Height_M;
				return gamma;
			}
			else
			{
				return wallRow.Granular_M;
			}
		}

		/// <summary>
		/// Same three cases for a soil wedge, using its origin Y and Height, with Density as the
		/// dry value and DrainZoneSoil.Gamma in the partly wet mix.
		/// </summary>
		public static double GetSoilBouyantWeight(WallStructure section, SoilBlock soilBlock)
		{
			if (!section.Geometry.Water)
			{
				return soilBlock.Density;
			}
			double waterElev = section.GeoPts.W_ElevBack.Y;
			if (soilBlock.SoilWedgeOrigin.Y + soilBlock.Height < waterElev)
			{
				return GlobalVar.GammaWater * (section.FoundationSoil.SpecificGravity + 0.4) / 1.4 - GlobalVar.GammaWater;
			}
			else if (soilBlock.SoilWedgeOrigin.Y < waterElev)
			{
				double wetRatio = (waterElev - soilBlock.SoilWedgeOrigin.Y) / soilBlock.Height;
				double dryGamma = section.DrainZoneSoil.Gamma;
				double wetGamma = GlobalVar.GammaWater * (section.FoundationSoil.SpecificGravity + 0.4) / 1.4 - GlobalVar.GammaWater;
				double gamma = (dryGamma * (soilBlock.Height - soilBlock.Height * wetRatio) + wetGamma * soilBlock.Height * wetRatio) / soilBlock.Height;
				return gamma;
			}
			else
			{
				return soilBlock.Density;
			}
		}

		/// <summary>
		/// Leveling-pad unit weight judged against the front water elevation; no water or no rows
		/// gives the pad soil weight.
		/// </summary>
		public static double GetLevelingPadBouyantWeight(WallStructure wallStructure, List<Row> wallRows)
		{
			if (!wallStructure.Geometry.Water)
			{
				return wallStructure.LevelingPadSoil.Gamma;
			}
			else if (wallRows.Count == 0 || !wallStructure.Geometry.Water)
			{
				return wallStructure.LevelingPadSoil.Gamma;
			}
			double elevFront = wallStructure.Geometry.ElevFront;
			// When the pad bottom, the last row's origin Y less LpThickness rounded to two
			// decimals, is below ElevFront, a concrete pad loses GammaWater and any other pad uses
			// the submerged formula of GetGravelBouyantWeight.
			if (Math.Round(wallRows[wallRows.Count - 1].BlockOrigin.Y - wallStructure.Geometry.LpThickness, 2) < elevFront)
			{
				if (wallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
				{
					return wallStructure.LevelingPadSoil.Gamma - GlobalVar.GammaWater;
				}
				else
				{
					return GlobalVar.GammaWater * (wallStructure.FoundationSoil.SpecificGravity + 0.4) / 1.4 - GlobalVar.GammaWater;
				}
			}
			else if (wallRows[wallRows.Count - 1].BlockOrigin.Y - wallStructure.Geometry.LpThickness > elevFront && wallRows[wallRows.Count - 1].BlockOrigin.Y < elevFront)
			{
				// The mixed case weights a wet and a dry part by their heights over the pad
				// thickness, with wetHt taken as the pad-bottom elevation.
				double padBottom = wallRows[wallRows.Count - 1].BlockOrigin.Y - wallStructure.Geometry.LpThickness;
				double wetHt = padBottom;
				double dryHt = wallStructure.Geometry.LpThickness - wetHt;
				return (wetHt * (wallStructure.LevelingPadSoil.Gamma - GlobalVar.GammaWater) + dryHt * wallStructure.LevelingPadSoil.Gamma) / wallStructure.Geometry.LpThickness;
			}
			else
			{
				return wallStructure.LevelingPadSoil.Gamma;
			}
		}

		/// <summary>
		/// Area of the water-filled wedge behind the wall. In gravity mode the water height is
		/// DesignHt less the depth to the back water; otherwise it is zero when DesignHt is below
		/// the depth to ElevMSEBack, and the effective height less that depth when not. Negative
		/// heights become zero before the triangle bounded by the face at FFaceAngle and a plane at
		/// rho is measured.
		/// </summary>
		public static double CalcAreaOfWater(WallStructure wallStructure, double rho, bool vertInterface)
		{
			if (!wallStructure.Geometry.Water)
			{
				return 0;
			}
			double waterHt = 0;
			double faceAngle = wallStructure.ExternalEP.FFaceAngle + Math.PI / 2;
			if (GlobalVar.Gravity)
			{
				double depthToWater = wallStructure.Geometry.Ht - wallStructure.GeoPts.W_ElevBack.Y;
				waterHt = wallStructure.Geometry.DesignHt - depthToWater > 0 ? wallStructure.Geometry.DesignHt - depthToWater : 0;
			}
			else
			{
				if (wallStructure.Geometry.DesignHt < wallStructure.Geometry.Ht - wallStructure.Geometry.ElevMSEBack)
				{
					waterHt = 0;
				}
				else
				{
					waterHt = GetEffectiveHeight(wallStructure, vertInterface) - (wallStructure.Geometry.Ht - wallStructure.Geometry.ElevMSEBack);
				}
			}
			if (waterHt < 0)
			{
				waterHt = 0;
			}
			// With FFaceAngle 0, rho 45° and water height 1: angle 45°, wedgeLength about 1.414,
			// faceLength 1, wedgeHt about 0.707, area 0.5.
			double angle = Math.PI / 2 - (faceAngle - Math.PI / 2) - rho;
			double wedgeLength = waterHt / Math.Sin(rho);
			double faceLength = waterHt / Math.Cos(faceAngle - Math.PI / 2);
			double wedgeHt = faceLength * Math.Sin(angle);
			double area = 0.5 * wedgeLength * wedgeHt;
			if (area < 0)
			{
				area = 0;
			}
			return area;
		}

		/// <summary>
		/// Water weight over soil weight in the wedge: water area · GammaWater over area · gamma,
		/// so 0.5 of water in an area of 2 with gamma 20 and GammaWater 9.81 gives about 0.123. A
		/// zero area or gamma divides by zero.
		/// </summary>
		public static double CalcRu(WallStructure structure, double area, double rho, double gamma, bool vertInterface)
		{
			return CalcAreaOfWater(structure, rho, vertInterface) * GlobalVar.GammaWater / (area * gamma);
		}

		/// <summary>
		/// Wet weight over dry weight, where the water part weighs gammaSaturated − GammaWater, and
		/// 1 once the water area exceeds the wedge. Area 2, water 0.5, gamma 20, saturated 21 and
		/// GammaWater 9.81 give 35.60 / 40, about 0.89.
		/// </summary>
		public static double CalcRuRatio(WallStructure structure, double area, double rho, double gamma, double gammaSaturated, bool vertInterface)
		{
			double dryWeight = area * gamma;
			double waterArea = CalcAreaOfWater(structure, rho, vertInterface);
			if (waterArea > area)
			{
				return 1;
			}
			double wetWeight = (area - waterArea) * gamma + waterArea * (gammaSaturated - GlobalVar.GammaWater);
			return wetWeight / dryWeight;
		}

		/// <summary>
		/// Height used for the water wedge, DesignHt with a flat backslope. In gravity mode it
		/// stays DesignHt unless a vertical interface is used and the slope toe lies within the
		/// base row length, when only the rise over that stretch is returned. Otherwise a toe past
		/// ReinEndBottom.X gives DesignHt, a crest before it gives SlopeOff.Y, and between them the
		/// rise (ReinEndBottom.X − SlopeToe.X) · tan(SlopeAngle), so 4, 1 and tan 0.5 give 1.5.
		/// </summary>
		public static double GetEffectiveHeight(WallStructure wallStructure, bool vertInterface)
		{
			if (wallStructure.Geometry.SlopeAngle == 0)
			{
				return wallStructure.Geometry.DesignHt;
			}
			else if (GlobalVar.Gravity)
			{
				if (!vertInterface)
				{
					return wallStructure.Geometry.DesignHt;
				}
				else if (wallStructure.GeoPts.SlopeToe.X >= wallStructure.WallBlocks[wallStructure.WallBlocks.Count - 1].Length)
				{
					return wallStructure.Geometry.DesignHt;
				}
				else
				{
					return (wallStructure.WallBlocks[wallStructure.WallBlocks.Count - 1].Length - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
				}
			}
			else
			{
				if (wallStructure.GeoPts.SlopeToe.X >= wallStructure.GeoPts.ReinEndBottom.X)
				{
					return wallStructure.Geometry.DesignHt;
				}
				else if (wallStructure.GeoPts.SlopeOff.X < wallStructure.GeoPts.ReinEndBottom.X)
				{
					return wallStructure.GeoPts.SlopeOff.Y;
				}
				else
				{
					return (wallStructure.GeoPts.ReinEndBottom.X - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
				}
			}
		}

		/// <summary>
		/// Index of the first row whose origin Y equals the first grid's origin Y within 0.001,
		/// which is also the number of rows above it; 0 when there is no grid or no row matches.
		/// </summary>
		internal static int GetWallBlockCount(WallStructure structure)
		{
			int tmpCount = 0;
			for (int i = 0; i < structure.WallBlocks.Count; i++)
			{
				if (structure.Reinforcing.Count > 0)
				{
					double tmpReinY = structure.Reinforcing[0].ReinOrigin.Y;
					if (EQ(structure.WallBlocks[i].BlockOrigin.Y, tmpReinY))
					{
						tmpCount = i;
						break;
					}
				}
			}
			return tmpCount;
		}

		/// <summary>
		/// Returns −1 when GlobalVar has no vendor selected and throws on a null vendor; otherwise
		/// the first entry matching both vendor and LongName.
		/// </summary>
		public static int FindBlock(string _vendor, string name, List<WallBlocks> blocksAvailable)
		{
			if (GlobalVar.BlockVendor == null) return -1;
			if (_vendor == null) throw new ArgumentNullException("_vendor");
			string tmpVendor = _vendor;
			for (int i = 0; i < blocksAvailable.Count; i++)
			{
				if (GlobalVar.BlockVendor.CompanyName == "Redi-Rock")
				{
					name = CorrectForRediRock(name);
				}
				// Company names of ten or more characters whose first ten, upper-cased, equal the
				// name tested match on LongName alone, whatever vendor the entry has.
				if (GlobalVar.BlockVendor.CompanyName.Length > 9 && GlobalVar.BlockVendor.CompanyName.Substring(0, 10).ToUpper() == "ULTRABLOCK")
				{
					if (name == blocksAvailable[i].LongName)
					{
						return i;
					}
				}
				if (tmpVendor == blocksAvailable[i].Vendor.CompanyName && name == blocksAvailable[i].LongName)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// First entry matching vendor company name and LongName exactly, or −1.
		/// </summary>
		public static int FindBlock(string _vendor, string name, List<BlockRec> vallblocks)
		{
			for (int i = 0; i < vallblocks.Count; i++)
			{
				if (_vendor == vallblocks[i].Vendor.CompanyName && name == vallblocks[i].LongName)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// A null vendor gives −1; the vendor is trimmed of trailing whitespace before matching,
		/// the name is not.
		/// </summary>
		public static int FindGrid(string vname, string _vendor, List<GridRec> vallgrids)
		{
			if (_vendor == null)
			{
				return -1;
			}
			for (int i = 0; i < vallgrids.Count; i++)
			{
				if (vname == vallgrids[i].Name && _vendor.TrimEnd() == vallgrids[i].Vendor.CompanyName)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Variant of the first AddOrReplaceUnits that reads the full catalog
		/// GlobalVar.AllBlocksAvailable and uses Thin Face where that one used Mini Cell. It
		/// doesn't consult nextBlock: new units go at the back edge of the last unit.
		/// </summary>
		public static bool AddOrReplaceUnits(Section _section, int kk, List<WallStructure> wallStructures)
		{
			int tempTrunk = FindBlock(GlobalVar.BlockVendor.CompanyName, "Cap Block");
			int tempAnchorTrunk = FindBlock(GlobalVar.BlockVendor.CompanyName, "Anchor Trunk");
			int tempTrunkBlock = FindBlock(GlobalVar.BlockVendor.CompanyName, "Trunk");
			int tempJunction = FindBlock(GlobalVar.BlockVendor.CompanyName, "Anchor Junction");

			int rtmpIndex2 = -1;
			// Two of the four corner-vendor names are tested against the section's BlkVendor and
			// the other two against GlobalVar.BlockVendor.
			if (_section.WallStructure.BlkVendor == "GravityStone Edge" ||
				GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (CAN)" ||
				GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (RAP)" ||
				_section.WallStructure.BlkVendor == "GravityStone Edge 0.33")
			{
				rtmpIndex2 = FindBlock(GlobalVar.BlockVendor.CompanyName, "Edge");
			}
			BlockRec tmpBlockTrunk = null;
			BlockRec tmpBlkJunction = null;
			BlockRec tmpBlkCapBlock = null;
			BlockRec tmpBlockTrunkAT = null;
			if (tempTrunkBlock > -1)
			{
				tmpBlockTrunk = new BlockRec((BlockRec)GlobalVar.AllBlocksAvailable[tempTrunkBlock]);
			}
			if (tempJunction > -1)
			{
				tmpBlkJunction = new BlockRec((BlockRec)GlobalVar.AllBlocksAvailable[tempJunction]);
			}
			if (tempTrunk > -1)
			{
				tmpBlkCapBlock = new BlockRec((BlockRec)GlobalVar.AllBlocksAvailable[tempTrunk]);
			}
			if (tempAnchorTrunk > -1)
			{
				tmpBlockTrunkAT = new BlockRec((BlockRec)GlobalVar.AllBlocksAvailable[tempAnchorTrunk]);
			}
			if (rtmpIndex2 > 0)
			{
				BlockRec tmpCornerBlock1 = new BlockRec((BlockRec)GlobalVar.AllBlocksAvailable[rtmpIndex2]);
			}
			BlockRec tmpCapBlock = null;
			BlockRec tmpBlockStandard = null;
			BlockRec tmpBlockJunction = null;
			BlockRec tmpCornerBlock2 = null;
			BlockRec tmpBlkStandardAT = null;
			if (tempTrunkBlock > -1)
			{
				tmpBlockStandard = new BlockRec((BlockRec)GlobalVar.AllBlocksAvailable[tempTrunkBlock]);
			}
			if (tempJunction > -1)
			{
				tmpBlockJunction = new BlockRec((BlockRec)GlobalVar.AllBlocksAvailable[tempJunction]);
			}
			if (tempAnchorTrunk > -1)
			{
				tmpBlkStandardAT = new BlockRec((BlockRec)GlobalVar.AllBlocksAvailable[tempAnchorTrunk]);
			}
			if (_section.WallStructure.BlkVendor == "GravityStone Edge" ||
				GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (CAN)" ||
				GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (RAP)" ||
				_section.WallStructure.BlkVendor == "GravityStone Edge 0.33")
			{
				tmpCornerBlock2 = new BlockRec((BlockRec)GlobalVar.AllBlocksAvailable[rtmpIndex2]);
			}
			else                                   // Thin Face and Core
			{
				BlockRec tmpBlkThinFace = null;
				tmpCapBlock = null;
				if (FindBlock(GlobalVar.BlockVendor.CompanyName, "Thin Face", GlobalVar.AllBlocksAvailable) >= 0)
				{
					tmpCornerBlock2 = new BlockRec((BlockRec)GlobalVar.AllBlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Thin Face", GlobalVar.AllBlocksAvailable)]);
					tmpBlkThinFace = new BlockRec((BlockRec)GlobalVar.AllBlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Thin Face", GlobalVar.AllBlocksAvailable)]);
				}
				if (FindBlock(GlobalVar.BlockVendor.CompanyName, "Core", GlobalVar.AllBlocksAvailable) >= 0)
				{
					tmpCapBlock = new BlockRec((BlockRec)GlobalVar.AllBlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Core", GlobalVar.AllBlocksAvailable)]);
				}
				// Thin Face or Core is required, and a Core alone also returns false, without a
				// message.
				if (tmpBlkThinFace == null & tmpCapBlock == null)
				{
					MessageBox.Show("Thin Face or Core must be selected");
					return false;
				}
				if (tmpCornerBlock2 == null & tmpCapBlock != null)
				{
					return false;
				}
			}

			Row tmpWallRow = wallStructures[kk].WallBlocks[kk];
			// Appended units go to the last unit's back edge at the first unit's height.
			double tmpBlockX = tmpWallRow.Blocks[tmpWallRow.Blocks.Count - 1].BlockOrigin.X +
							   tmpWallRow.Blocks[tmpWallRow.Blocks.Count - 1].Depth_M;
			double tmpBlockY = tmpWallRow.Blocks[0].BlockOrigin.Y;
			if (tmpWallRow.Blocks.Count == 1)
			{
				// For the one vendor named here only a CR first unit is handled: Core becomes the
				// corner unit, and an anchor trunk and junction follow one corner depth behind it.
				// Any other first unit is left as it is and true is still returned.
				if (_section.WallStructure.BlkVendor == "GravityStone Tradition")
				{
					if (tmpWallRow.Blocks[0].Name == "CR")
					{
						tmpWallRow.ReplaceBlock(tmpCapBlock, tmpCornerBlock2, tmpWallRow.Blocks[0].BlockOrigin, _section);
						tmpWallRow.AddBlocks(tmpBlkStandardAT, tmpBlockJunction,
											 new PointF((float)(tmpWallRow.Blocks[0].BlockOrigin.X + tmpCornerBlock2.Depth_M), (float)tmpBlockY), _section);
					}
				}
				else
				{
					tmpWallRow.AddBlocks(tmpBlkStandardAT, tmpBlockJunction, new PointF((float)tmpBlockX, (float)tmpBlockY), _section);
				}
			}
			else
			{
				// The unit before the last decides: AT is swapped for a standard trunk at the back
				// edge, and anything else gets an anchor trunk and junction with Y lowered by
				// Depth_M · tan(Tilt).
				int tmpIndex = tmpWallRow.Blocks.Count - 2;
				if (tmpWallRow.Blocks[tmpIndex].Name == "AT")
				{
					tmpWallRow.ReplaceBlock(tmpBlockTrunkAT, tmpBlockStandard,
											new PointF((float)tmpBlockX, tmpWallRow.Blocks[tmpIndex].BlockOrigin.Y), _section);
				}
				else
				{
					tmpWallRow.AddBlocks(tmpBlkStandardAT, tmpBlockJunction,
										 new PointF((float)tmpBlockX,
													(float)(tmpWallRow.Blocks[tmpWallRow.Blocks.Count - 1].BlockOrigin.Y
														- tmpWallRow.Blocks[tmpWallRow.Blocks.Count - 1].Depth_M *
														Math.Tan(_section.WallStructure.Geometry.Tilt))), _section);
				}
			}
			return true;
		}

		/// <summary>
		/// Full/Double toggle of the earlier overload, but reading units from blocksAvailable and
		/// using the section's tilt to move the second unit; it throws on a null vendor and runs
		/// for any vendor.
		/// </summary>
		public static void AddOrReplaceUnits(Section section, int kk, WallStructure gravityWall, string vendor, Preferences preferences, List<WallBlocks> blocksAvailable)
		{
			if (vendor == null)
			{
				throw new ArgumentNullException("vendor");
			}
			int tmpIndex1 = FindBlock(GlobalVar.BlockVendor.CompanyName, "Full", blocksAvailable);
			if (tmpIndex1 == -1)
			{
				return;
			}
			int tmpIndex2 = FindBlock(GlobalVar.BlockVendor.CompanyName, "Double", blocksAvailable);
			if (tmpIndex2 == -1)
			{
				return;
			}
			BlockRec tmpBlkFull = new BlockRec((BlockRec)blocksAvailable[tmpIndex1]);
			BlockRec tmpBlkDouble = new BlockRec((BlockRec)blocksAvailable[tmpIndex2]);

			double tmpBlockX = gravityWall.WallBlocks[kk].Blocks[gravityWall.WallBlocks[kk].Blocks.Count - 1].BlockOrigin.X +
							   gravityWall.WallBlocks[kk].Blocks[gravityWall.WallBlocks[kk].Blocks.Count - 1].Depth_M;
			double tmpBlockY = gravityWall.WallBlocks[kk].Blocks[0].BlockOrigin.Y;
			if (gravityWall.WallBlocks[kk].Blocks.Count == 1)
			{
				if (gravityWall.WallBlocks[kk].Blocks[0].LongName == "Full")
				{
					gravityWall.WallBlocks[kk].ReplaceBlock(tmpBlkFull, tmpBlkDouble,
															gravityWall.WallBlocks[kk].Blocks[0].BlockOrigin, section);
				}
				else if (gravityWall.WallBlocks[kk].Blocks[0].LongName == "Double")
				{
					gravityWall.WallBlocks[kk].ReplaceBlock(tmpBlkDouble, tmpBlkFull,
															gravityWall.WallBlocks[kk].Blocks[0].BlockOrigin, section);
					gravityWall.WallBlocks[kk].AddBlocks(kk, tmpBlkDouble, new PointF((float)tmpBlockX, (float)tmpBlockY), gravityWall);
				}
			}
			else if (gravityWall.WallBlocks[kk].Blocks.Count >= 2)
			{
				if (gravityWall.WallBlocks[kk].Blocks[0].LongName == "Full")
				{
					gravityWall.WallBlocks[kk].ReplaceBlock(tmpBlkFull, tmpBlkDouble,
															new PointF(gravityWall.WallBlocks[kk].Blocks[0].BlockOrigin.X, (float)tmpBlockY),
															section);
					gravityWall.WallBlocks[kk].Blocks[1].BlockOrigin
													   = new PointF((float)(gravityWall.WallBlocks[kk].Blocks[0].BlockOrigin.X + tmpBlkDouble.Depth_M),
																	(float)(tmpBlockY - tmpBlkDouble.Depth_M *
																			Math.Sin(section.WallStructure.Geometry.Tilt)));
				}
				else if (gravityWall.WallBlocks[kk].Blocks[0].LongName == "Double")
				{
					gravityWall.WallBlocks[kk].AddBlocks(kk, tmpBlkFull, new PointF((float)tmpBlockX, (float)tmpBlockY), gravityWall);
				}
			}
		}

		/// <summary>
		/// Same Triple swap as the earlier triple overload, passing the section to ReplaceBlock.
		/// </summary>
		public static void AddOrReplaceUnits(Section _section, int kk, WallStructure _gravityWall, string _vendor, string vtriple, Preferences _preferences)
		{
			if (!GlobalVar.TripleBlock)
			{
				return;
			}
			int tmpIndex1 = FindBlock(GlobalVar.BlockVendor.CompanyName, "Full", GlobalVar.BlocksAvailable);
			if (tmpIndex1 == -1)
			{
				MessageBox.Show("Full unit not found");
				return;
			}
			int tmpIndex2 = FindBlock(GlobalVar.BlockVendor.CompanyName, "Double", GlobalVar.BlocksAvailable);
			if (tmpIndex2 == -1)
			{
				MessageBox.Show("Duble Unit block not found");
				return;
			}
			int tmpIndex3 = FindBlock(GlobalVar.BlockVendor.CompanyName, "Triple", GlobalVar.BlocksAvailable);
			if (tmpIndex3 == -1)
			{
				MessageBox.Show("Triple Unit block not found");
				return;
			}

			BlockRec tmpBlkFull = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tmpIndex1]);
			BlockRec tmpBlkDouble = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tmpIndex2]);
			BlockRec tmpBlkTriple = new BlockRec((BlockRec)GlobalVar.BlocksAvailable[tmpIndex3]);

			double tmpBlockX = _gravityWall.WallBlocks[kk].Blocks[0].BlockOrigin.X;
			double tmpBlockY = _gravityWall.WallBlocks[kk].Blocks[0].BlockOrigin.Y;
			if (_gravityWall.WallBlocks[kk].Blocks.Count == 2)
			{
				if (_gravityWall.WallBlocks[kk].Blocks[0].LongName == "Full")		       // Count = 2, the first block is full, change to triple,  remove the second block
				{
					_gravityWall.WallBlocks[kk].ReplaceBlock(tmpBlkFull, tmpBlkTriple,
						_gravityWall.WallBlocks[kk].Blocks[0].BlockOrigin, _section);
					_gravityWall.WallBlocks[kk].Blocks.Remove(_gravityWall.WallBlocks[kk].Blocks[_gravityWall.WallBlocks[kk].Blocks.Count - 1]);
				}
				_gravityWall.WallBlocks[kk].Length = tmpBlkTriple.Depth_M;
				_gravityWall.WallBlocks[kk].Density_M = tmpBlkTriple.Density_M;
			}
			else if (_gravityWall.WallBlocks[kk].Blocks.Count == 1)
			{
				if (_gravityWall.WallBlocks[kk].Blocks[0].LongName == "Triple")	    	// Count = 1, the first block is triple, change to full
				{
					_gravityWall.WallBlocks[kk].ReplaceBlock(kk, tmpBlkTriple, tmpBlkFull, tmpBlkDouble,
						_gravityWall.WallBlocks[kk].Blocks[0].BlockOrigin, _gravityWall);
				}
				_gravityWall.WallBlocks[kk].Length = tmpBlkTriple.Depth_M;
				_gravityWall.WallBlocks[kk].Density_M = tmpBlkTriple.Density_M;
			}
		}

		/// <summary>
		/// Centroid of a trapezoid or triangle built from vdepth and vht. When vdepth exceeds vht ·
		/// tan(vtilt + |vFaceAngle|), the shape is a trapezoid with top vdepth and bottom vdepth +
		/// vht · tan(vFaceAngle); otherwise it is a triangle of that width with centroid (width/3,
		/// vht/3). Depth 2, height 1 and zero angles give the rectangle centre (1, 0.5).
		/// </summary>
		public static PointF calcCentroid(double vdepth, double vht, double vtilt, double vFaceAngle, double vsoil)
		{
			if (vdepth - vht * Math.Tan(vtilt + Math.Abs(vFaceAngle)) > 0)
			{
				double topWidth = vdepth;
				double bottomWidth = vdepth + vht * Math.Tan(vFaceAngle);
				double height = vht;
				// side is the slanted edge length, from the width difference and the height.
				double side = Math.Sqrt(Square(topWidth - bottomWidth) + Square(height));
				double cx = 0;
				// Equal widths take the rectangle centre and avoid dividing by zero below.
				if (bottomWidth == topWidth)
				{
					cx = bottomWidth / 2;
				}
				else
				{
					cx = topWidth * (Square(bottomWidth) - Square(topWidth) - Square(height) + Square(side))
						 / (2 * (Square(bottomWidth) - Square(topWidth)));
				}
				// areaTerm multiplies four sums and differences of the width difference, the
				// height and side; cy divides it by twice the difference of the squared widths.
				double areaTerm = Math.Sqrt((-bottomWidth + topWidth + height + side)
											* (bottomWidth - topWidth + height + side)
											* (bottomWidth - topWidth + height - side)
											* (bottomWidth - topWidth - height + side));
				double cy = 0;
				if (bottomWidth == topWidth)
				{
					cy = height / 2;
				}
				else
				{
					cy = topWidth * areaTerm / (2 * (Square(topWidth) - Square(bottomWidth)));
				}
				return new PointF((float)cx, (float)cy);
			}
			else	// Triangle
			{
				double width = vht * Math.Tan(vtilt + Math.Abs(vFaceAngle));
				double cx = width / 3;
				double cy = vht / 3;
				return new PointF((float)cx, (float)cy);
			}
		}

		/// <summary>
		/// Builds the same result as the two-argument CopyBlocks.
		/// </summary>
		public static List<BlockRec> CopyBlocks(Section _section, List<BlockRec> blocks, Preferences _preferences)
		{
			List<BlockRec> blockC = new List<BlockRec>();
			for (int i = 0; i < blocks.Count; i++)
			{
				var block = new BlockRec(blocks[i]);
				blockC.Add(block);
			}
			return blockC;
		}

		/// <summary>
		/// Builds the same result as the one-argument CopyRows, with each row's Blocks replaced by
		/// a new list.
		/// </summary>
		public static List<Row> CopyRows(Section _section, List<Row> rows, Preferences _preferences)
		{
			List<Row> rowC = new List<Row>();
			for (int i = 0; i < rows.Count; i++)
			{
				var rows1 = new Row(rows[i]);
				rows1.Blocks = CopyBlocks(_section, rows[i].Blocks, _preferences);
				rowC.Add(rows1);
			}
			return rowC;
		}

		/// <summary>
		/// Same naming rule as the single-argument NameWallLayers.
		/// </summary>
		public static void NameWallLayers(Section _section, List<WallStructure> _GravityWall)	// Add up the names for the rows
		{
			for (int jj = 0; jj < _GravityWall.Count; jj++)
			{
				for (int i = 0; i < _GravityWall[jj].WallBlocks.Count; i++)
				{
					_GravityWall[jj].WallBlocks[i].Name = "";
					for (int j = 0; j < _GravityWall[jj].WallBlocks[i].Blocks.Count; j++)
					{
						if (Util.EngUnits)
						{
							_GravityWall[jj].WallBlocks[i].Name += _GravityWall[jj].WallBlocks[i].Blocks[j].Name;
						}
						else
						{
							_GravityWall[jj].WallBlocks[i].Name += _GravityWall[jj].WallBlocks[i].Blocks[j].MetricName;
						}
						if (j < _GravityWall[jj].WallBlocks[i].Blocks.Count - 1)
						{
							_GravityWall[jj].WallBlocks[i].Name += "-";
						}
					}
				}
			}
		}

		/// <summary>
		/// Moves the window with the given title to (x, y) once it appears. MessageBox.Show blocks
		/// its caller, so the search runs on a new thread that must be started before the box is
		/// shown. That thread polls FindWindow without pausing until a match exists, and as a
		/// foreground thread it keeps the process running until then.
		/// </summary>
		public static void FindAndMoveMsgBox(int x, int y, bool repaint, string title)
		{
			var th = new Thread(() =>
			{
				IntPtr h = IntPtr.Zero;
				while ((h = FindWindow(IntPtr.Zero, title)) == IntPtr.Zero);
				Rectangle rect;
				// Because the Rectangle holds RECT edges, Width − X and Height − Y are the
				// window's real width and height, so the size stays the same while the position
				// changes.
				GetWindowRect(h, out rect);
				MoveWindow(h, x, y, rect.Width - rect.X, rect.Height - rect.Y, repaint);
			});
			th.Start();
		}
		/// <summary>
		/// 0.8 when the bottom row's units are hollow, 1 otherwise.
		/// </summary>
		public static double GetReductionFactorForHollowBlock(WallStructure wallStructure)
		{
			double feff = 1;
			if (wallStructure.WallBlocks[wallStructure.WallBlocks.Count - 1].HollowUnit)
			{
                feff = 0.8;
            }
            return feff;
        }

        /// <summary>
        /// Adds the backslope rise at depth to height when the section uses a vertical interface
        /// and SlopeToeOffset is less than depth. The rise is (depth − grade-top X −
        /// SlopeToeOffset) · tan(SlopeAngle), kept only when positive: depth 3, grade-top X 1,
        /// offset 0.5 and tan 0.5 add 0.75.
        /// </summary>
        public static double GetHeightWithVerticalInterface(Section section, WallStructure wallStructure, double height, double depth)
        {
            double result = 0;
            double offset = 0;
			if (section.VertInterface)
			{
				if (wallStructure.Geometry.SlopeToeOffset < depth)
				{
                    double grX = GetGradeTopX(wallStructure).X;
                    if ((depth - grX - wallStructure.Geometry.SlopeToeOffset) * Math.Tan(wallStructure.Geometry.SlopeAngle) > 0)
                    {
                        offset = (depth - grX - wallStructure.Geometry.SlopeToeOffset) * Math.Tan(wallStructure.Geometry.SlopeAngle);
                    }
                }
			}
			result = height + offset;
			return result;
        }

		/// <summary>
		/// Same rise taken at the first qualifying row's back edge, raised to the grade-top X when
		/// that is larger; height comes back unchanged without a vertical interface or a qualifying
		/// row.
		/// </summary>
		public static double GetHeightWithVerticalInterface(Section section, WallStructure wallStructure, double height)
		{
			double result = 0;
			double offset = 0;
			if (section.VertInterface)
			{
				for (int i = 0; i < wallStructure.WallBlocks.Count; i++)
				{
                    double hgt = height;
                    // Only rows with origin below height and at about zero or lower qualify, since
                    // hgt ≥ height (within GTE's rounding) needs the origin Y to be roughly 0 or
                    // less; the row's back edge must also pass SlopeToeOffset.
                    if (height - wallStructure.WallBlocks[i].BlockOrigin.Y > 0)
                    {
                        hgt = height - wallStructure.WallBlocks[i].BlockOrigin.Y;
                        if (GTE(hgt, height))
                        {
                            if (wallStructure.Geometry.SlopeToeOffset < wallStructure.WallBlocks[i].BlockOrigin.X + wallStructure.WallBlocks[i].Length)
                            {
                                double grX = GetGradeTopX(wallStructure).X;
                                double xVal = wallStructure.WallBlocks[i].BlockOrigin.X + wallStructure.WallBlocks[i].Length > grX ?
                                          wallStructure.WallBlocks[i].BlockOrigin.X + wallStructure.WallBlocks[i].Length : grX;
                                if ((xVal - grX - wallStructure.Geometry.SlopeToeOffset) * Math.Tan(wallStructure.Geometry.SlopeAngle) > 0)
                                {
                                    offset = (xVal - grX - wallStructure.Geometry.SlopeToeOffset) * Math.Tan(wallStructure.Geometry.SlopeAngle);
                                    break;	// End the loop
                                }
                            }
                        }
                    }
                }
			}
			result = height + offset;
			return result;
		}

		/// <summary>
		/// Back edge of the base row: its first unit's origin X plus cos(Tilt) · row length.
		/// </summary>
		public static float GetBottomBackX(WallStructure structure, int baseidx)
		{
			float botx = 0;
			botx = (float)(structure.WallBlocks[baseidx].Blocks[0].BlockOrigin.X +
							Math.Cos(structure.Geometry.Tilt) * structure.WallBlocks[baseidx].Length);
			return botx;
		}

		/// <summary>
		/// Top of the wall face: the top unit's origin X pushed out by its height · tan(Tilt), at Y
		/// = Ht.
		/// </summary>
		public static PointF GetGradeTopXFront(WallStructure wallStructure)
		{
			PointF vec = new PointF((float)(wallStructure.WallBlocks[0].Blocks[0].BlockOrigin.X + wallStructure.WallBlocks[0].Blocks[0].Height_M * Math.Tan(wallStructure.Geometry.Tilt)),
				(float)wallStructure.Geometry.Ht);
			return vec;
		}
		/// <summary>
		/// Back of the top row at the wall height: its first unit's origin X plus the row length.
		/// </summary>
		public static PointF GetGradeTopX(WallStructure wallStructure)
		{
			PointF vec;
			double tmplength = wallStructure.WallBlocks[0].Length;
			vec = new PointF((float)(0 + wallStructure.WallBlocks[0].Blocks[0].BlockOrigin.X + tmplength), (float)wallStructure.Geometry.Ht);
			return vec;
		}
		/// <summary>
		/// Shifts an X value by the chord c = 2r · sin(Tilt/2) of turning a point at radius r
		/// through the tilt, with r the top of the first unit, its origin Y plus height; the X
		/// share is c · cos(Tilt), and zero tilt leaves origin unchanged.
		/// </summary>
		public static double GetTiltOffsetX(WallStructure wallStructure, double origin)
		{
			double result = 0;
			double height = wallStructure.WallBlocks[0].Blocks[0].Height_M;
			double wallTilt = wallStructure.Geometry.Tilt;
			double cVal = 2 * (wallStructure.WallBlocks[0].Blocks[0].BlockOrigin.Y + height) * Math.Sin(wallTilt / 2);
			result = origin + cVal * Math.Cos(wallTilt);
			return result;
		}

		/// <summary>
		/// The matching Y shift, −c · sin(Tilt), with the same radius.
		/// </summary>
		public static double GetTiltOffsetY(WallStructure wallStructure, double origin)
		{
			double result = 0;
			double height = wallStructure.WallBlocks[0].Blocks[0].Height_M;
			double wallTilt = wallStructure.Geometry.Tilt;
			double cVal = 2 * (wallStructure.WallBlocks[0].Blocks[0].BlockOrigin.Y + height) * Math.Sin(wallTilt / 2);
			result = origin - cVal *  Math.Sin(wallTilt);
			return result;
		}
		/// <summary>
		/// Same chord shift applied to a point, with radius origin.Y: origin (0, 1) and a 60° tilt
		/// give c = 1 and about (0.5, 0.134).
		/// </summary>
		public static PointF GetTiltOffsetsPoints(WallStructure wallStructure, PointF origin)
		{
			PointF result;
			double wallTilt = wallStructure.Geometry.Tilt;
			double cVal = 2 * (origin.Y) * Math.Sin(wallTilt / 2);
			result = new PointF((float)(origin.X + cVal * Math.Cos(wallTilt)),
			                    (float)(origin.Y - cVal * Math.Sin(wallTilt)));
			return result;
		}
		/// <summary>
		/// Moves the point back by blkDepth · (1 − cos(Tilt)) in X and down by blkDepth · sin(Tilt)
		/// in Y, the gap between a level step of blkDepth and one along the tilt; blkDepth 1 and
		/// 0.1 rad give shifts of about −0.005 and −0.0998.
		/// </summary>
		public static PointF GetTiltOffsetsPoints(WallStructure wallStructure, PointF origin, double blkDepth, double newBlkDepth)
		{
			PointF result;
			double wallTilt = wallStructure.Geometry.Tilt;
            result = new PointF((float)(origin.X - (blkDepth - blkDepth * Math.Cos(wallTilt))),
								(float)(origin.Y - (blkDepth) * Math.Sin(wallTilt)));
			return result;
		}

		/// <summary>
		/// ResultData_LvlPd when GetCalcLevelingPad holds, ResultData otherwise.
		/// </summary>
		public static Results GetResultsData(WallStructure wallStructure)		// Return based upon whether it is Leveling pad or not
		{
			Results results = wallStructure.ResultData;
			if (GetCalcLevelingPad(wallStructure))
			{
				results = wallStructure.ResultData_LvlPd;
			}
			return results;
		}

		/// <summary>
		/// Picks the pad results by a different rule from GetResultsData: a concrete pad at least
		/// LvlPadLimit thick and a design height not below the wall height, with no global flags
		/// involved.
		/// </summary>
		public static Results GetResultsDataPrint(WallStructure structure)
		{
			Results result = structure.ResultData;
            if (structure.LevelingPad == LevelingPdTypes.lpConcrete && structure.Geometry.LpThickness >= GlobalVar.Preferences.LvlPadLimit)
            {
				if (structure.Geometry.DesignHt - structure.Geometry.Ht >= 0)
				{
					result = structure.ResultData_LvlPd;
				}
            }
			return result;
		}
		/// <summary>
		/// True as soon as any catalog unit's Blktype starts with C or T.
		/// </summary>
		internal static bool GetUseCap()
		{
			bool Result = false;
			foreach (WallBlocks wallBlk in GlobalVar.BlocksAvailable)	// Check to see if any of the blocks are capping
			{
				if (wallBlk.Blktype.Substring(0, 1) == "C" || wallBlk.Blktype.Substring(0, 1) == "T")
				{
					Result = true;
					break;
				}
			}
			return Result;
		}
		/// <summary>
		/// Spends a reduction pac on the surcharge terms in the order pas, pas2, pasd, each
		/// absorbing what it can, and then on pa; returns (pa, pas, pas2, pasd, remaining pac). pas
		/// 3, pas2 2, pasd 0 and pac 4 leave pas 0 and pas2 1, with nothing left for pasd or pa.
		/// </summary>
		public static Tuple<double, double, double, double, double> DistributeFPaC(double pa, double pas, double pas2, double pasd, double pac, double designHt)
		{
			Tuple<double, double> reductionReturn = new Tuple<double, double>(0,0);
			if (pac > 0)
			{
				reductionReturn = ReturnPressuresSurcharge(pas, pac);
				pas = reductionReturn.Item1;
				pac = reductionReturn.Item2;

			}

			if (pac > 0)
			{
				reductionReturn = ReturnPressuresSurcharge(pas2, pac);
				pas2 = reductionReturn.Item1;
				pac = reductionReturn.Item2;
			}

			if (pac > 0)
			{
				reductionReturn = ReturnPressuresSurcharge(pasd, pac);
				pasd = reductionReturn.Item1;
				pac = reductionReturn.Item2;

			}

			// pa is always passed through ReturnPressuresPa, which leaves a positive pa unchanged
			// when pac is already zero.
			reductionReturn = ReturnPressuresPa(pa, pac, designHt);
			pa = reductionReturn.Item1;
			pac = reductionReturn.Item2;

			Tuple<double, double, double, double, double> returnIt
								= new Tuple<double, double, double, double, double> (pa, pas, pas2, pasd, pac);
            return returnIt;
		}
		/// <summary>
		/// Treats pa as a triangle over designHeight with base 2 · pa / designHeight and takes pac
		/// / designHeight off that base, so a positive result is pa − pac / 2: pa 5, pac 1 and
		/// height 2 give 4.5 with pac 0. A negative base sets pa to 0 and pac to (pac /
		/// designHeight − base) · designHeight, and a non-positive pa passes through unchanged.
		/// </summary>
		public static Tuple<double, double> ReturnPressuresPa(double pa, double pac, double designHeight)
		{
			Tuple<double, double> returnIt;
			if (pa > 0)
			{
				double nCol = (2.0 * pa ) / designHeight;
				nCol = nCol - (pac / designHeight);
				if (nCol < 0)
				{
					pa = 0;
					pac = (pac / designHeight - nCol) * designHeight;
				}
				else
				{
					pa = .5 * (nCol) * designHeight;
					pac = 0;
				}
			}
			returnIt = new Tuple<double,double>(pa,pac);
			return returnIt;
		}
		/// <summary>
		/// Surcharge 3 against pac 4 gives (0, 1), and against pac 2 gives (1, 0); a non-positive
		/// surcharge leaves both values as they are.
		/// </summary>
		public static Tuple<double, double> ReturnPressuresSurcharge(double surcharge, double pac)
		{
			if (surcharge > 0)
			{
				surcharge = surcharge - pac;
				if (surcharge < 0)
				{
					pac = -surcharge;
					surcharge = 0;
				}
				else
				{
					pac = 0;
				}
			}
			Tuple<double, double> returnIt = new Tuple<double, double> (surcharge, pac);
			return returnIt;
		}

		/// <summary>
		/// Same surcharge chain as DistributeFPaC, then the rest of pac goes to the water pressures
		/// through ReturnPressuresPaw; returns (paw1, paw2, paw3, pas, pas2, pasd, pac).
		/// </summary>
		public static Tuple<double, double, double, double, double, double, double> DistributeFPaCWater(double paw1, double paw2, double paw3, double pas, double pas2, double pasd, double pac, double depthToWater, double designHeight)
		{
			Tuple<double, double> soilpressures = new Tuple<double, double>(0,0);
			if (pac > 0)
			{
				soilpressures = ReturnPressuresSurcharge(pas, pac);
				pas = soilpressures.Item1;
				pac = soilpressures.Item2;
			}
			if (pac > 0)
			{
				soilpressures = ReturnPressuresSurcharge(pas2, pac);
				pas2 = soilpressures.Item1;
				pac = soilpressures.Item2;
			}
			if (pac > 0)
			{
				soilpressures = ReturnPressuresSurcharge(pasd, pac);
				pasd = soilpressures.Item1;
				pac = soilpressures.Item2;
			}

			Tuple<double, double, double, double> waterpressures = new Tuple<double,double,double,double>(0,0,0,0);
			waterpressures = ReturnPressuresPaw(paw1, paw2, paw3, pac, depthToWater, designHeight);
			paw1 = waterpressures.Item1;
			paw2 = waterpressures.Item2;
			paw3 = waterpressures.Item3;
			pac = waterpressures.Item4;

			Tuple < double, double, double, double, double, double, double> returnIt
								= new Tuple<double, double, double, double, double, double, double> (paw1, paw2, paw3, pas, pas2, pasd, pac);
						return returnIt;
		}
		/// <summary>
		/// Acts only when paw1 is positive, treating it as a triangle over DHt, the smaller of
		/// depthToWater and designHeight, with its base reduced by pac / designHeight. A positive
		/// base gives paw1 = ½ · base · DHt and clears pac; a negative one zeroes paw1 and rescales
		/// pac by designHeight / DHt.
		/// </summary>
		private static Tuple<double, double, double, double> ReturnPressuresPaw(double paw1, double paw2, double paw3, double pac, double depthToWater, double designHeight)
		{
			Tuple<double, double, double, double> returnIt;
			if (paw1 > 0)
			{
				double DHt = depthToWater < designHeight ? depthToWater : designHeight;
				double nCol = (2.0 * paw1) / DHt;
				nCol = nCol - (pac / designHeight);
				if (nCol < 0)
				{
					paw1 = 0;
					pac = (pac / DHt) * designHeight;

				}
				else
				{
					paw1 = .5 * (nCol) * DHt;
					pac = 0;
				}
				// When DHt exceeds depthToWater, paw2 and paw3 are recomputed over the height
				// below the water, designHeight − depthToWater, each floored at zero.
				if (DHt > depthToWater)
				{
					double buoy4 = nCol;
					if (buoy4 < 0)
					{
						paw2 = 0;
					}
					else
					{
						paw2 = buoy4 * (designHeight - depthToWater);
					}

					double nCol3 = ((2.0 * paw3) / (designHeight - depthToWater));
					nCol3 = nCol3 - (pac / designHeight);
					if (nCol3 < 0)
					{
						paw3 = 0;
					}
					else
					{
						paw3 = .5 * (nCol3) * (designHeight - depthToWater);
					}
				}
			}
			returnIt = new Tuple<double,double,double,double>(paw1,paw2,paw3,pac);
            return returnIt;
        }

        /// <summary>
        /// Short name of the cap or top unit at level i. Blktype values longer than two characters
        /// are matched on three characters against C0i or T0i, so i = 1 matches "C01"; shorter ones
        /// on two characters against Ci or Ti. Each Blktype needs at least two characters, and i of
        /// 10 or more can't match the three-character form.
        /// </summary>
        public static string GetCapName(int i, List<WallBlocks> vblocks)
		{
			foreach (WallBlocks wallBlk in vblocks)
			{
				if (wallBlk.Blktype.Length > 2)
				{
					if (wallBlk.Blktype.Substring(0, 3) == "C0" + i.ToString())
					{
						return wallBlk.Name;
					}
					else if (wallBlk.Blktype.Substring(0, 3) == "T0" + i.ToString())
					{
						return wallBlk.Name;
					}
				}
				else
				{
					if (wallBlk.Blktype.Substring(0, 2) == "C" + i.ToString())
					{
						return wallBlk.Name;
					}
					else if (wallBlk.Blktype.Substring(0, 2) == "T" + i.ToString())
					{
						return wallBlk.Name;
					}
				}
			}
			return "";
		}
		/// <summary>
		/// First unit whose Blktype starts with F only; the parameterless GetBlockName also accepts
		/// B.
		/// </summary>
		public static string GetBlockName(List<WallBlocks> vblocks)
		{
			foreach (WallBlocks wallBlk in vblocks)
			{
				if (wallBlk.Blktype.Substring(0, 1) == "F")
				{
					return wallBlk.Name;
				}
			}
			return "";
		}
		/// <summary>
		/// name must already be upper-case, since block names are upper-cased before comparing; 0
		/// when nothing matches.
		/// </summary>
		public static double GetCapHeight(string name, List<WallBlocks> vblocks)	//Get the height for the cap blocks
		{
			foreach (WallBlocks wallBlk in vblocks)
			{
				if (wallBlk.Name.ToUpper() == name)
				{
					return wallBlk.Height_M;
				}
			}
			return 0;
		}
		/// <summary>
		/// "A" with neither load positive, "B1" with only the first, "B2" with only the second,
		/// "C12" with both. A negative load in either place fails every test and also gives "A".
		/// </summary>
		public static string GetLoadCase(WallStructure wallStructure)
		{
			string result = "A";
            Loads liveLoad = new Loads("LiveLoad", wallStructure.Geometry.LiveLoad, wallStructure.Geometry.LiveOffset, wallStructure.Geometry.LiveWidth);
            Loads liveLoad2 = new Loads("LiveLoad2", wallStructure.Geometry.LiveLoad2, wallStructure.Geometry.LiveLoad2Offset, wallStructure.Geometry.LiveLoad2Width);
            if (liveLoad.Load == 0 && liveLoad2.Load == 0) result = "A";
			if (liveLoad.Load > 0 && liveLoad2.Load == 0 ||
			    liveLoad.Load == 0 && liveLoad2.Load > 0 ||
			    liveLoad.Load == 0 && liveLoad2.Load == 0)
			{
                if (liveLoad.Load > 0) result = "B1"; else if (liveLoad2.Load > 0) result = "B2";
            }
			else if (liveLoad.Load > 0 && liveLoad2.Load > 0 ||
			         liveLoad.Load > 0 && liveLoad2.Load == 0 ||
			         liveLoad.Load == 0 && liveLoad2.Load > 0)
			{
				if (liveLoad.Load > 0 && liveLoad2.Load > 0)
				{
					result = "C12";
				}
					
			}
			return result;
		}
		/// <summary>
		/// BottomBack.X with a vertical interface, GradeTop.X otherwise.
		/// </summary>
		public static double GetBackDepth(WallStructure wallStructure, bool verticalInterface)
		{
			double result = 0;
			if (verticalInterface)
			{
                result = wallStructure.GeoPts.BottomBack.X;
			}
			else
			{
                result = wallStructure.GeoPts.GradeTop.X;
			}
			return result;
		}
		/// <summary>
		/// Wall height plus the backslope rise from the toe to backDepth, added only when
		/// HeightAtFace is set, the slope is positive and the toe lies before backDepth; toe 1,
		/// backDepth 3 and tan 0.5 add 1.
		/// </summary>
		public static double GetBackHeight(WallStructure wallStructure, double backDepth)
		{
			double height = wallStructure.Geometry.Ht;
			double offset = 0;
            if (GlobalVar.Preferences.HeightAtFace && wallStructure.Geometry.SlopeAngle > 0 && wallStructure.GeoPts.SlopeToe.X < backDepth)
            {
                offset = (backDepth - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
            }
			return offset + height;
		}
		/// <summary>
		/// Chosen by the top row's name: the first five names give Util.ft_mt(30 / 12.0), the
		/// second five give GradeTop.Y less the row's origin Y less Util.ft_mt(18 / 12.0), and any
		/// other name gives 0. AddSoilBlocks treats a positive value as a zero lower width for the
		/// top wedge.
		/// </summary>
		public static double TopOffset(WallStructure wallstructure)
		{
			double result = 0;
            if (wallstructure.WallBlocks[0].Name == "TB36" ||
                wallstructure.WallBlocks[0].Name == "TB42" ||
                wallstructure.WallBlocks[0].Name == "TB45" ||
                wallstructure.WallBlocks[0].Name == "TB46" ||
                wallstructure.WallBlocks[0].Name == "PP42")
            {
                result = Util.ft_mt(30 / 12.0);
            }
            else if (wallstructure.WallBlocks[0].Name == "T04" ||
                wallstructure.WallBlocks[0].Name == "T05" ||
                wallstructure.WallBlocks[0].Name == "T06" ||
                     wallstructure.WallBlocks[0].Name == "T08" || 
					 wallstructure.WallBlocks[0].Name == "T10")
            {
                result = wallstructure.GeoPts.GradeTop.Y - wallstructure.WallBlocks[0].BlockOrigin.Y - Util.ft_mt(18 / 12.0);
            }
            return result;
        }

		/// <summary>
		/// True when the top row's name is one of the ten names TopOffset also lists.
		/// </summary>
		public static bool GravixUnit(WallStructure wallStructure)
		{
			bool _4Pc = false;
			if ( wallStructure.WallBlocks[0].Name == "TB36" ||
                wallStructure.WallBlocks[0].Name == "TB42" ||
                wallStructure.WallBlocks[0].Name == "TB45" ||
                wallStructure.WallBlocks[0].Name == "TB46" ||
                wallStructure.WallBlocks[0].Name == "PP42" ||
                wallStructure.WallBlocks[0].Name == "T04" ||
                wallStructure.WallBlocks[0].Name == "T05" ||
                wallStructure.WallBlocks[0].Name == "T06" ||
                wallStructure.WallBlocks[0].Name == "T08" ||
                wallStructure.WallBlocks[0].Name == "T10")
            {
                _4Pc = true;
            }
            return _4Pc;
        }
        /// <summary>
        /// True for an exact match on the first name, a prefix match on the second, or upper-case
        /// prefixes on the last two; CheckName is case-sensitive, so those two only match names
        /// written in capitals.
        /// </summary>
        public static bool UnitHasInfillSoil(string companyName)
        {
			bool bValue = false;
	        bValue = companyName == "Forix" || CheckName(companyName, "Gravix") ||
						CheckName(companyName, 0, 11, "MAGNUMSTONE") || CheckName(companyName, 0, 10, "VERTIBLOCK");
			return bValue;
        }

		/// <summary>
		/// Deepest row counted in the design height: 0 when DesignHt is at most 0 or there are no
		/// rows, the last row when DesignHt reaches Ht, otherwise the first row whose depth below
		/// Ht reaches DesignHt. With Ht 3, origins at Y 2.4, 1.8, 1.2 and DesignHt 1.0, row 1 is
		/// chosen because 3 − 1.8 = 1.2.
		/// </summary>
		internal static int GetBaseIndex(WallStructure wallStructure)
		{
			int tmpIndex = 0;
			if (LTE(wallStructure.Geometry.DesignHt, 0) || wallStructure.WallBlocks.Count == 0)
			{
				tmpIndex = 0;
			}
			else if (GTE(wallStructure.Geometry.DesignHt, wallStructure.Geometry.Ht))
			{
				tmpIndex = wallStructure.WallBlocks.Count - 1;
			}
			else
			{
				for (int i = 0; i < wallStructure.WallBlocks.Count; i++)
				{
					if (wallStructure.Geometry.Ht - wallStructure.WallBlocks[i].Blocks[0].BlockOrigin.Y >= wallStructure.Geometry.DesignHt)
					{
						tmpIndex = i;
						break;
					}
				}
			}
			return tmpIndex;
		}

		/// <summary>
		/// This method gets the X and Y coordinates depending
		/// upon the wall tilt of the block's center of gravity
		/// </summary>
		/// <param name="i">index of the wall block</param>
		/// <param name="counter">current counter in for() </param>
		/// <param name="wallStructure"></param>
		/// <returns></returns>
		public static Tuple<double,double> GetBlockCGDueToTilt(int i, int counter, WallStructure wallStructure)
		{
			// A zero Concrete_CG.X counts as unset and is replaced by the row centre, half Depth_M
			// and half Height_M; the default is written into the row.
			if (wallStructure.WallBlocks[i].Concrete_CG.X == 0)
			{
				wallStructure.WallBlocks[i].Concrete_CG = new PointF((float)wallStructure.WallBlocks[i].Depth_M / 2, (float)wallStructure.WallBlocks[i].Height_M / 2);
			}
			Tuple<double,double> returnVals;
			double wTilt = wallStructure.Geometry.Tilt;
			// tmpX moves row i's centroid into the frame of row counter by the horizontal distance
			// between their origins.
			double tmpX = wallStructure.WallBlocks[i].BlockOrigin.X - wallStructure.WallBlocks[counter].BlockOrigin.X;
			double hypBlockCG = Math.Sqrt(Math.Pow(wallStructure.WallBlocks[i].Concrete_CG.X + tmpX, 2) + Math.Pow(wallStructure.WallBlocks[i].Concrete_CG.Y, 2));
			// lengthRel projects the centroid onto the tilted base, y · sin(Tilt) + x · cos(Tilt),
			// and heightRel is the remaining, non-negative component of the total distance; at
			// zero tilt, CG (0.3, 0.2) and tmpX 0.1 give (0.4, 0.2).
			double lengthRel = wallStructure.WallBlocks[i].Concrete_CG.Y * Math.Sin(wTilt) + (wallStructure.WallBlocks[i].Concrete_CG.X + tmpX) * Math.Cos(wTilt);
			double heightRel = Math.Sqrt(Math.Pow(hypBlockCG, 2) - Math.Pow(lengthRel, 2));
			returnVals = Tuple.Create(lengthRel, heightRel);

			return returnVals;
		}
		/// <summary>
		/// Same projection for the row's Granular_CG, with no default for a zero centroid.
		/// </summary>
		public static Tuple<double,double> GetSoilCGDueToTilt(int i, int counter, WallStructure wallStructure)
		{
			Tuple<double,double> returnVals;
			double wTilt = wallStructure.Geometry.Tilt;
			double tmpX = wallStructure.WallBlocks[i].BlockOrigin.X - wallStructure.WallBlocks[counter].BlockOrigin.X;
			double hypBlockCG = Math.Sqrt(Math.Pow(wallStructure.WallBlocks[i].Granular_CG.X + tmpX, 2) + Math.Pow(wallStructure.WallBlocks[i].Granular_CG.Y, 2));
			double lengthRel = wallStructure.WallBlocks[i].Granular_CG.Y * Math.Sin(wTilt) + (wallStructure.WallBlocks[i].Granular_CG.X + tmpX) * Math.Cos(wTilt);
			double heightRel = Math.Sqrt(Math.Pow(hypBlockCG, 2) - Math.Pow(lengthRel, 2));
			returnVals = Tuple.Create(lengthRel, heightRel);

			return returnVals;
		}
		/// <summary>
		/// SoilBlocks[i] is read first even when the pad list then replaces the result, so
		/// SoilBlocks needs an entry at i in both cases, and SoilBlocksLvlpad does too when pad
		/// calculation is on.
		/// </summary>
		public static Tuple<double,double> GetSoilWedgeCGDueToTilt(int i, int counter, WallStructure wallStructure)
		{
			Tuple<double,double> returnVals;
			double wTilt = wallStructure.Geometry.Tilt;
			// AddSoilBlocks already measures each wedge centroid from the base row's origin, so the
			// row offset is not added again. The leveling-pad case also raises the height by the
			// pad thickness.
			double hypBlockCG = Math.Sqrt(Math.Pow(wallStructure.SoilBlocks[i].Centroid.X, 2) + Math.Pow(wallStructure.SoilBlocks[i].Centroid.Y, 2));
			double lengthRel = wallStructure.SoilBlocks[i].Centroid.Y * Math.Sin(wTilt) + wallStructure.SoilBlocks[i].Centroid.X * Math.Cos(wTilt);
			double heightRel = Math.Sqrt(Math.Pow(hypBlockCG, 2) - Math.Pow(lengthRel, 2));
            
			if (GetCalcLevelingPad(wallStructure))
            {
				hypBlockCG = Math.Sqrt(Math.Pow(wallStructure.SoilBlocksLvlpad[i].Centroid.X, 2) + Math.Pow(wallStructure.SoilBlocksLvlpad[i].Centroid.Y, 2));
                lengthRel = wallStructure.SoilBlocksLvlpad[i].Centroid.Y * Math.Sin(wTilt) + wallStructure.SoilBlocksLvlpad[i].Centroid.X * Math.Cos(wTilt);
                heightRel = Math.Sqrt(Math.Pow(hypBlockCG, 2) - Math.Pow(lengthRel, 2));
				heightRel += wallStructure.Geometry.LpThickness;
            }
			returnVals = Tuple.Create(lengthRel, heightRel);

			return returnVals;
		}

		/// <summary>
		/// True when the upper-cased vendor starts with either name tested, using the explicit
		/// lengths 7 and 15; a company name shorter than the length tested gives false.
		/// </summary>
		public static bool ReturnValueBaskets()
		{
			if (CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS") ||
			    CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 15, "BASELOK GEOCELL")) return true;
			else return false;
		}

		/// <summary>
		/// Prefix test of the upper-cased vendor against two names through the two-argument
		/// CheckName.
		/// </summary>
		public static bool StackBlockSystem()
		{
			if (CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(),"GRAVIX") || 
				CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), "OPTIMA"))
			{
				return true;
			}
			else return false;
		}
	}
}

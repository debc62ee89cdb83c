/*
 * Computes weights on and behind a reinforced wall section, and splits the external earth-pressure
 * resultants into vertical and horizontal parts. Each override first runs the base class version.
 * It then overwrites chosen slots of the shared ResultData arrays Weight, Vert and Horiz, so slots
 * that a path leaves alone keep the base values. Weights come from WallStructureRef.GeoPts and
 * Geometry as an area times a unit weight, using GammaSat minus GlobalVar.GammaWater below water,
 * or as a loaded width times a surcharge intensity. Section.DesignMethod and interface flags
 * choose among alternative formulas.
 */
using System;
using System.Windows.Forms;

namespace CydaZo
{
	public partial class ReinforcedDesignLRFD : ReinforcedDesign
	{
		/// <summary>
		/// Recomputes Weight slots 2 through 9 and 11 after the base pass. On a given path, slots
		/// not assigned here keep what the base call left. The last step raises every negative slot
		/// to zero.
		/// </summary>
		public override void CalcWeights()
		{
			base.CalcWeights();
			double slopeTan = Math.Tan(base.WallStructureRef.Geometry.SlopeAngle);
			// With water, the wedge is split at the back water elevation only when that level is
			// above BottomBack; otherwise the whole wedge is taken as moist soil.
			if (base.WallStructureRef.Geometry.Water)
			{
				if (base.WallStructureRef.GeoPts.W_ElevBack.Y > base.WallStructureRef.GeoPts.BottomBack.Y)
				{
					double dryHeight = checked((double)0);
					// With no tilt the top block's Height_M is taken off the dry height; with tilt
					// the full height to the water level is used.
					if (base.WallStructureRef.Geometry.Tilt == (double)0)
					{
						dryHeight = base.WallStructureRef.GeoPts.GradeTop.Y - base.WallStructureRef.GeoPts.W_ElevBack.Y - base.WallStructureRef.WallBlocks[0].Height_M;
					}
					else
					{
						dryHeight = base.WallStructureRef.GeoPts.GradeTop.Y - base.WallStructureRef.GeoPts.W_ElevBack.Y;
					}
					// A water level near or above grade can make the dry height negative; it is
					// held at zero so a negative height never enters the squared term.
					if (dryHeight < (double)0)
					{
						dryHeight = (double)0;
					}
					// Dry part is a triangle of height dryHeight and base
					// dryHeight·tan(Batter+Tilt), times moist Gamma. Example: dryHeight 2, tan
					// 0.1, Gamma 20 gives 0.5·4·0.1·20 = 4.
					base.WallStructureRef.ResultData.Weight[2] = 0.5 * Util.Square(dryHeight) * Math.Tan(base.WallStructureRef.Geometry.Batter + base.WallStructureRef.Geometry.Tilt) * base.WallStructureRef.InternalSoil.Gamma;
					// Widths of the wedge at the water level and at BottomBack, both measured
					// below the top block; they bound the submerged trapezoid.
					double topWidth = (base.WallStructureRef.GeoPts.GradeTop.Y - base.WallStructureRef.GeoPts.W_ElevBack.Y - base.WallStructureRef.WallBlocks[0].Height_M) * Math.Tan(base.WallStructureRef.Geometry.Batter + base.WallStructureRef.Geometry.Tilt);
					double bottomWidth = (base.WallStructureRef.GeoPts.GradeTop.Y - base.WallStructureRef.GeoPts.BottomBack.Y - base.WallStructureRef.WallBlocks[0].Height_M) * Math.Tan(base.WallStructureRef.Geometry.Batter + base.WallStructureRef.Geometry.Tilt);
					// Submerged trapezoid is mean width times water depth times buoyant weight.
					// Example: widths 0.2 and 0.5, depth 3, buoyant 10 gives 0.35·3·10 = 10.5.
					base.WallStructureRef.ResultData.Weight[2] += (topWidth + bottomWidth) / 2 * (base.WallStructureRef.GeoPts.W_ElevBack.Y - base.WallStructureRef.GeoPts.BottomBack.Y) * (base.WallStructureRef.InternalSoil.GammaSat - GlobalVar.GammaWater);
				}
				else
				{
					base.WallStructureRef.ResultData.Weight[2] = 0.5 * Util.Square(base.WallStructureRef.GeoPts.GradeTop.Y - base.WallStructureRef.GeoPts.BottomBack.Y - base.WallStructureRef.WallBlocks[0].Height_M) * Math.Tan(base.WallStructureRef.Geometry.Batter + base.WallStructureRef.Geometry.Tilt) * base.WallStructureRef.InternalSoil.Gamma;
				}
			}
			else if (base.WallStructureRef.Geometry.Tilt == (double)0)
			{
				// No water and no tilt: one moist triangle from BottomBack to the underside of the
				// top block.
				base.WallStructureRef.ResultData.Weight[2] = 0.5 * Util.Square(base.WallStructureRef.GeoPts.GradeTop.Y - base.WallStructureRef.GeoPts.BottomBack.Y - base.WallStructureRef.WallBlocks[0].Height_M) * Math.Tan(base.WallStructureRef.Geometry.Batter + base.WallStructureRef.Geometry.Tilt) * base.WallStructureRef.InternalSoil.Gamma;
			}
			else
			{
				// With tilt the triangle spans the full height from BottomBack to GradeTop,
				// without subtracting Height_M.
				base.WallStructureRef.ResultData.Weight[2] = 0.5 * Util.Square(base.WallStructureRef.GeoPts.GradeTop.Y - base.WallStructureRef.GeoPts.BottomBack.Y) * Math.Tan(base.WallStructureRef.Geometry.Batter + base.WallStructureRef.Geometry.Tilt) * base.WallStructureRef.InternalSoil.Gamma;
			}
			// Wedge weights under 0.1 are treated as zero.
			if (base.WallStructureRef.ResultData.Weight[2] < 0.1)
			{
				base.WallStructureRef.ResultData.Weight[2] = (double)0;
			}
			// Weight[3] is the rectangle from GradeTop.X out to CalcReinEndBottom.X, spanning
			// BottomBack to GradeTop; with no positive width it is zero.
			if (base.WallStructureRef.GeoPts.CalcReinEndBottom.X - base.WallStructureRef.GeoPts.GradeTop.X > 0)
			{
				if (base.WallStructureRef.Geometry.Water)
				{
					if (base.WallStructureRef.GeoPts.W_ElevDrain.Y > base.WallStructureRef.GeoPts.BottomBack.Y)
					{
						// One water level, the mean of the MSE-back and drain elevations, splits
						// the block into moist soil above and buoyant soil below. Example: levels
						// 2 and 4 give 3.
						double avgWaterElev = (base.WallStructureRef.GeoPts.W_ElevMSEBack.Y + base.WallStructureRef.GeoPts.W_ElevDrain.Y) / 2;
						base.WallStructureRef.ResultData.Weight[3] = (base.WallStructureRef.GeoPts.CalcReinEndBottom.X - base.WallStructureRef.GeoPts.GradeTop.X) * (base.WallStructureRef.GeoPts.GradeTop.Y - avgWaterElev) * base.WallStructureRef.InternalSoil.Gamma;
						base.WallStructureRef.ResultData.Weight[3] += (base.WallStructureRef.GeoPts.CalcReinEndBottom.X - base.WallStructureRef.GeoPts.GradeTop.X) * (avgWaterElev - base.WallStructureRef.GeoPts.BottomBack.Y) * (base.WallStructureRef.InternalSoil.GammaSat - GlobalVar.GammaWater);
					}
					else
					{
						// Drain level at or below the base: the whole block is moist.
						base.WallStructureRef.ResultData.Weight[3] = (base.WallStructureRef.GeoPts.CalcReinEndBottom.X - base.WallStructureRef.GeoPts.GradeTop.X) * (base.WallStructureRef.GeoPts.GradeTop.Y - base.WallStructureRef.GeoPts.BottomBack.Y) * base.WallStructureRef.InternalSoil.Gamma;
					}
				}
				else
				{
					base.WallStructureRef.ResultData.Weight[3] = (base.WallStructureRef.GeoPts.CalcReinEndBottom.X - base.WallStructureRef.GeoPts.GradeTop.X) * (base.WallStructureRef.GeoPts.GradeTop.Y - base.WallStructureRef.GeoPts.BottomBack.Y) * base.WallStructureRef.InternalSoil.Gamma;
				}
			}
			else
			{
				base.WallStructureRef.ResultData.Weight[3] = (double)0;
			}
			// Larger of the batter-based run over the reinforcement height and the actual
			// horizontal offset between top and bottom reinforcement ends. Example: tan 0.2 over
			// height 5 gives 1.0; an offset of 1.5 wins.
			double wedgeWidth = Math.Max(Math.Tan(base.WallStructureRef.Geometry.Batter + base.WallStructureRef.Geometry.Tilt) * (base.WallStructureRef.GeoPts.CalcReinEndTop.Y - base.WallStructureRef.GeoPts.BottomBack.Y), (double)(base.WallStructureRef.GeoPts.CalcReinEndTop.X - base.WallStructureRef.GeoPts.CalcReinEndBottom.X));
			// Weight[4] is set for NCMA 3rd edition in every case and for other methods only when
			// Batter+Tilt exceeds 10 degrees; otherwise it keeps the base value.
			if (base.Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
			{
				if (base.WallStructureRef.Geometry.Water)
				{
					if (base.WallStructureRef.GeoPts.W_ElevMSEBack.Y > base.WallStructureRef.GeoPts.BottomBack.Y)
					{
						// Above water, a moist triangle over Ht − W_ElevMSEBack.Y. Below water, a
						// triangle over the submerged depth plus a rectangle of that depth under
						// the upper wedge's width, both with buoyant weight.
						base.WallStructureRef.ResultData.Weight[4] = 0.5 * Math.Tan(base.WallStructureRef.Geometry.Batter + base.WallStructureRef.Geometry.Tilt) * Util.Square(base.WallStructureRef.Geometry.Ht - base.WallStructureRef.GeoPts.W_ElevMSEBack.Y) * base.WallStructureRef.InternalSoil.Gamma;
						base.WallStructureRef.ResultData.Weight[4] += (0.5 * Math.Tan(base.WallStructureRef.Geometry.Batter + base.WallStructureRef.Geometry.Tilt) * Util.Square(base.WallStructureRef.GeoPts.W_ElevMSEBack.Y - base.WallStructureRef.GeoPts.BottomBack.Y) + (base.WallStructureRef.GeoPts.W_ElevMSEBack.Y - base.WallStructureRef.GeoPts.BottomBack.Y) * Math.Tan(base.WallStructureRef.Geometry.Batter + base.WallStructureRef.Geometry.Tilt) * (base.WallStructureRef.GeoPts.GradeTop.Y - base.WallStructureRef.GeoPts.W_ElevMSEBack.Y)) * (base.WallStructureRef.InternalSoil.GammaSat - GlobalVar.GammaWater);
					}
					else
					{
						// Water at or below the base: a plain moist triangle using wedgeWidth.
						base.WallStructureRef.ResultData.Weight[4] = 0.5 * wedgeWidth * (base.WallStructureRef.GeoPts.GradeTop.Y - base.WallStructureRef.GeoPts.BottomBack.Y) * base.WallStructureRef.InternalSoil.Gamma;
					}
				}
				else
				{
					base.WallStructureRef.ResultData.Weight[4] = 0.5 * wedgeWidth * (base.WallStructureRef.GeoPts.GradeTop.Y - base.WallStructureRef.GeoPts.BottomBack.Y) * base.WallStructureRef.InternalSoil.Gamma;
				}
			}
			else if (base.WallStructureRef.Geometry.Batter + base.WallStructureRef.Geometry.Tilt > Util.Radians(10.0))
			{
				if (base.WallStructureRef.Geometry.Water)
				{
					// The full-height moist triangle is taken first, and the submerged triangle
					// and rectangle are then added on top with buoyant weight.
					base.WallStructureRef.ResultData.Weight[4] = 0.5 * wedgeWidth * (base.WallStructureRef.GeoPts.GradeTop.Y - base.WallStructureRef.GeoPts.BottomBack.Y) * base.WallStructureRef.InternalSoil.Gamma;
					base.WallStructureRef.ResultData.Weight[4] += (0.5 * Math.Tan(base.WallStructureRef.Geometry.Batter + base.WallStructureRef.Geometry.Tilt) * Util.Square(base.WallStructureRef.GeoPts.W_ElevMSEBack.Y - base.WallStructureRef.GeoPts.BottomBack.Y) + (base.WallStructureRef.GeoPts.W_ElevMSEBack.Y - base.WallStructureRef.GeoPts.BottomBack.Y) * Math.Tan(base.WallStructureRef.Geometry.Batter + base.WallStructureRef.Geometry.Tilt) * (base.WallStructureRef.Geometry.Ht - base.WallStructureRef.GeoPts.W_ElevMSEBack.Y)) * (base.WallStructureRef.InternalSoil.GammaSat - GlobalVar.GammaWater);
				}
				else
				{
					base.WallStructureRef.ResultData.Weight[4] = 0.5 * wedgeWidth * (base.WallStructureRef.GeoPts.GradeTop.Y - base.WallStructureRef.GeoPts.BottomBack.Y) * base.WallStructureRef.InternalSoil.Gamma;
				}
			}
			// Weight[5] is the sloping backfill above GradeTop. If the reinforcement ends on the
			// slope, the triangle runs from SlopeToe to that end with rise tan(SlopeAngle)·run;
			// past SlopeOff the full slope triangle is used. Example: run 2, tan 0.5, Gamma 20
			// gives 0.5·2·1·20 = 20.
			if (base.WallStructureRef.GeoPts.CalcReinEndTop.X > base.WallStructureRef.GeoPts.SlopeToe.X)
			{
				if (base.WallStructureRef.GeoPts.CalcReinEndTop.X < base.WallStructureRef.GeoPts.SlopeOff.X)
				{
					base.WallStructureRef.ResultData.Weight[5] = 0.5 * (base.WallStructureRef.GeoPts.CalcReinEndTop.X - base.WallStructureRef.GeoPts.SlopeToe.X) * Math.Tan(base.WallStructureRef.Geometry.SlopeAngle) * (base.WallStructureRef.GeoPts.CalcReinEndTop.X - base.WallStructureRef.GeoPts.SlopeToe.X) * base.WallStructureRef.InternalSoil.Gamma;
				}
				else
				{
					base.WallStructureRef.ResultData.Weight[5] = 0.5 * (base.WallStructureRef.GeoPts.SlopeOff.X - base.WallStructureRef.GeoPts.SlopeToe.X) * (base.WallStructureRef.GeoPts.SlopeOff.Y - base.WallStructureRef.GeoPts.SlopeToe.Y) * base.WallStructureRef.InternalSoil.Gamma;
				}
			}
			// Weight[6] is the level rectangle beyond the slope crest: width from SlopeOff to the
			// reinforcement end, height equal to the slope rise.
			if (base.WallStructureRef.GeoPts.SlopeOff.X < base.WallStructureRef.GeoPts.CalcReinEndTop.X)
			{
				base.WallStructureRef.ResultData.Weight[6] = (base.WallStructureRef.GeoPts.CalcReinEndTop.X - base.WallStructureRef.GeoPts.SlopeOff.X) * (base.WallStructureRef.GeoPts.SlopeOff.Y - base.WallStructureRef.GeoPts.GradeTop.Y) * base.WallStructureRef.InternalSoil.Gamma;
			}
			// Surcharge slots 7, 11 and 8 are reset so that paths skipping them leave zero rather
			// than the base value; Weight[9] is not reset here.
			base.WallStructureRef.ResultData.Weight[7] = (double)0;
			base.WallStructureRef.ResultData.Weight[11] = (double)0;
			base.WallStructureRef.ResultData.Weight[8] = (double)0;
			// In each surcharge block, the loaded width runs from the load's offset to the
			// reinforcement end or the load's far edge, whichever is nearer, and is multiplied by
			// the load intensity.
			if (base.Section.VertInterface)
			{
				// LiveLoad counts only when it is positive and starts before ReinEndTop.X, while
				// the clipping uses CalcReinEndTop.X.
				if (base.WallStructureRef.Geometry.LiveLoad > (double)0 && base.WallStructureRef.GeoPts.LLOffset.X < base.WallStructureRef.GeoPts.ReinEndTop.X)
				{
					if (base.WallStructureRef.Geometry.SlopeAngle != (double)0)
					{
						if (base.WallStructureRef.GeoPts.CalcReinEndTop.X < base.WallStructureRef.GeoPts.LLWidth.X)
						{
							base.WallStructureRef.ResultData.Weight[7] = (base.WallStructureRef.GeoPts.CalcReinEndTop.X - base.WallStructureRef.GeoPts.LLOffset.X) * base.WallStructureRef.Geometry.LiveLoad;
						}
						else
						{
							base.WallStructureRef.ResultData.Weight[7] = (base.WallStructureRef.GeoPts.LLWidth.X - base.WallStructureRef.GeoPts.LLOffset.X) * base.WallStructureRef.Geometry.LiveLoad;
						}
					}
					else if (base.WallStructureRef.GeoPts.CalcReinEndTop.X < base.WallStructureRef.GeoPts.LLWidth.X)
					{
						base.WallStructureRef.ResultData.Weight[7] = (base.WallStructureRef.GeoPts.CalcReinEndTop.X - base.WallStructureRef.GeoPts.LLOffset.X) * base.WallStructureRef.Geometry.LiveLoad;
					}
					else
					{
						base.WallStructureRef.ResultData.Weight[7] = (base.WallStructureRef.GeoPts.LLWidth.X - base.WallStructureRef.GeoPts.LLOffset.X) * base.WallStructureRef.Geometry.LiveLoad;
					}
				}
				// LiveLoad2 has no magnitude or offset guard here; a negative width from an offset
				// past the reinforcement end is zeroed by the final pass.
				if (base.WallStructureRef.Geometry.SlopeAngle != (double)0)
				{
					if (base.WallStructureRef.GeoPts.CalcReinEndTop.X < base.WallStructureRef.GeoPts.LL2Width.X)
					{
						base.WallStructureRef.ResultData.Weight[11] = (base.WallStructureRef.GeoPts.CalcReinEndTop.X - base.WallStructureRef.GeoPts.LL2Offset.X) * base.WallStructureRef.Geometry.LiveLoad2;
					}
					else
					{
						base.WallStructureRef.ResultData.Weight[11] = (base.WallStructureRef.GeoPts.LL2Width.X - base.WallStructureRef.GeoPts.LL2Offset.X) * base.WallStructureRef.Geometry.LiveLoad2;
					}
				}
				else if (base.WallStructureRef.GeoPts.CalcReinEndTop.X < base.WallStructureRef.GeoPts.LL2Width.X)
				{
					base.WallStructureRef.ResultData.Weight[11] = (base.WallStructureRef.GeoPts.CalcReinEndTop.X - base.WallStructureRef.GeoPts.LL2Offset.X) * base.WallStructureRef.Geometry.LiveLoad2;
				}
				else
				{
					base.WallStructureRef.ResultData.Weight[11] = (base.WallStructureRef.GeoPts.LL2Width.X - base.WallStructureRef.GeoPts.LL2Offset.X) * base.WallStructureRef.Geometry.LiveLoad2;
				}
				// DeadLoad follows the same gating and clipping rule into Weight[8].
				if (base.WallStructureRef.Geometry.DeadLoad > (double)0 && base.WallStructureRef.GeoPts.DLOffset.X < base.WallStructureRef.GeoPts.ReinEndTop.X)
				{
					if (base.WallStructureRef.Geometry.SlopeAngle != (double)0)
					{
						if (base.WallStructureRef.GeoPts.CalcReinEndTop.X < base.WallStructureRef.GeoPts.DLWidth.X)
						{
							base.WallStructureRef.ResultData.Weight[8] = (base.WallStructureRef.GeoPts.CalcReinEndTop.X - base.WallStructureRef.GeoPts.DLOffset.X) * base.WallStructureRef.Geometry.DeadLoad;
						}
						else
						{
							base.WallStructureRef.ResultData.Weight[8] = (base.WallStructureRef.GeoPts.DLWidth.X - base.WallStructureRef.GeoPts.DLOffset.X) * base.WallStructureRef.Geometry.DeadLoad;
						}
					}
					else if (base.WallStructureRef.GeoPts.CalcReinEndTop.X < base.WallStructureRef.GeoPts.DLWidth.X)
					{
						base.WallStructureRef.ResultData.Weight[8] = (base.WallStructureRef.GeoPts.CalcReinEndTop.X - base.WallStructureRef.GeoPts.DLOffset.X) * base.WallStructureRef.Geometry.DeadLoad;
					}
					else
					{
						base.WallStructureRef.ResultData.Weight[8] = (base.WallStructureRef.GeoPts.DLWidth.X - base.WallStructureRef.GeoPts.DLOffset.X) * base.WallStructureRef.Geometry.DeadLoad;
					}
				}
			}
			else if (!GlobalVar.Gravity)
			{
				// Without a vertical interface, surcharges count only when GlobalVar.Gravity is
				// false; otherwise slots 7, 8 and 11 stay zero and Weight[9] keeps its base value.
				if (base.WallStructureRef.Geometry.LiveLoad > (double)0 && base.WallStructureRef.GeoPts.LLOffset.X < base.WallStructureRef.GeoPts.ReinEndTop.X)
				{
					if (base.WallStructureRef.Geometry.SlopeAngle != (double)0)
					{
						if (base.WallStructureRef.GeoPts.CalcReinEndTop.X < base.WallStructureRef.GeoPts.LLWidth.X)
						{
							if (base.Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
							{
								base.WallStructureRef.ResultData.Weight[7] = (base.WallStructureRef.GeoPts.CalcReinEndTop.X - base.WallStructureRef.GeoPts.LLOffset.X) * base.WallStructureRef.Geometry.LiveLoad;
							}
							else
							{
								// For methods other than NCMA 3rd edition, on a slope with the
								// reinforcement ending inside the load, the width also loses
								// GradeTop.Y·tan(Batter+Tilt). Example: end 6, offset 1,
								// GradeTop.Y 5, tan 0.1 gives 4.5.
								base.WallStructureRef.ResultData.Weight[7] = (base.WallStructureRef.GeoPts.CalcReinEndTop.X - base.WallStructureRef.GeoPts.LLOffset.X - base.WallStructureRef.GeoPts.GradeTop.Y * Math.Tan(base.WallStructureRef.Geometry.Batter + base.WallStructureRef.Geometry.Tilt)) * base.WallStructureRef.Geometry.LiveLoad;
							}
						}
						else
						{
							base.WallStructureRef.ResultData.Weight[7] = (base.WallStructureRef.GeoPts.LLWidth.X - base.WallStructureRef.GeoPts.LLOffset.X) * base.WallStructureRef.Geometry.LiveLoad;
						}
					}
					else if (base.WallStructureRef.GeoPts.CalcReinEndTop.X < base.WallStructureRef.GeoPts.LLWidth.X)
					{
						if (base.Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
						{
							base.WallStructureRef.ResultData.Weight[7] = (base.WallStructureRef.GeoPts.CalcReinEndTop.X - base.WallStructureRef.GeoPts.LLOffset.X) * base.WallStructureRef.Geometry.LiveLoad;
						}
						else
						{
							base.WallStructureRef.ResultData.Weight[7] = (base.WallStructureRef.GeoPts.CalcReinEndTop.X - base.WallStructureRef.GeoPts.LLOffset.X) * base.WallStructureRef.Geometry.LiveLoad;
						}
					}
					else
					{
						base.WallStructureRef.ResultData.Weight[7] = (base.WallStructureRef.GeoPts.LLWidth.X - base.WallStructureRef.GeoPts.LLOffset.X) * base.WallStructureRef.Geometry.LiveLoad;
					}
				}
				if (base.WallStructureRef.Geometry.SlopeAngle != (double)0)
				{
					if (base.WallStructureRef.GeoPts.CalcReinEndTop.X < base.WallStructureRef.GeoPts.LL2Width.X)
					{
						if (base.Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
						{
							base.WallStructureRef.ResultData.Weight[11] = (base.WallStructureRef.GeoPts.CalcReinEndTop.X - base.WallStructureRef.GeoPts.LL2Offset.X) * base.WallStructureRef.Geometry.LiveLoad2;
						}
						else
						{
							// Same extra reduction as for LiveLoad, applied to LiveLoad2.
							base.WallStructureRef.ResultData.Weight[11] = (base.WallStructureRef.GeoPts.CalcReinEndTop.X - base.WallStructureRef.GeoPts.LL2Offset.X - base.WallStructureRef.GeoPts.GradeTop.Y * Math.Tan(base.WallStructureRef.Geometry.Batter + base.WallStructureRef.Geometry.Tilt)) * base.WallStructureRef.Geometry.LiveLoad2;
						}
					}
					else
					{
						base.WallStructureRef.ResultData.Weight[11] = (base.WallStructureRef.GeoPts.LL2Width.X - base.WallStructureRef.GeoPts.LL2Offset.X) * base.WallStructureRef.Geometry.LiveLoad2;
					}
				}
				else if (base.WallStructureRef.GeoPts.CalcReinEndTop.X < base.WallStructureRef.GeoPts.LL2Width.X)
				{
					if (base.Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
					{
						base.WallStructureRef.ResultData.Weight[11] = (base.WallStructureRef.GeoPts.CalcReinEndTop.X - base.WallStructureRef.GeoPts.LL2Offset.X) * base.WallStructureRef.Geometry.LiveLoad2;
					}
					else
					{
						base.WallStructureRef.ResultData.Weight[11] = (base.WallStructureRef.GeoPts.CalcReinEndTop.X - base.WallStructureRef.GeoPts.LL2Offset.X) * base.WallStructureRef.Geometry.LiveLoad2;
					}
				}
				else
				{
					base.WallStructureRef.ResultData.Weight[11] = (base.WallStructureRef.GeoPts.LL2Width.X - base.WallStructureRef.GeoPts.LL2Offset.X) * base.WallStructureRef.Geometry.LiveLoad2;
				}
				// Runs when either dead load or uniform load qualifies, but always multiplies by
				// DeadLoad over the DL width, so with DeadLoad zero the slot stays zero.
				if ((base.WallStructureRef.Geometry.DeadLoad > (double)0 && base.WallStructureRef.GeoPts.DLOffset.X < base.WallStructureRef.GeoPts.ReinEndTop.X) || (base.WallStructureRef.Geometry.UniformLoad > (double)0 && base.WallStructureRef.GeoPts.UniformOffset.X < base.WallStructureRef.GeoPts.ReinEndTop.X))
				{
					if (base.WallStructureRef.Geometry.SlopeAngle != (double)0)
					{
						if (base.WallStructureRef.GeoPts.CalcReinEndTop.X < base.WallStructureRef.GeoPts.DLWidth.X)
						{
							base.WallStructureRef.ResultData.Weight[8] = (base.WallStructureRef.GeoPts.CalcReinEndTop.X - base.WallStructureRef.GeoPts.DLOffset.X) * base.WallStructureRef.Geometry.DeadLoad;
						}
						else
						{
							base.WallStructureRef.ResultData.Weight[8] = (base.WallStructureRef.GeoPts.DLWidth.X - base.WallStructureRef.GeoPts.DLOffset.X) * base.WallStructureRef.Geometry.DeadLoad;
						}
					}
					else if (base.WallStructureRef.GeoPts.CalcReinEndTop.X < base.WallStructureRef.GeoPts.DLWidth.X)
					{
						base.WallStructureRef.ResultData.Weight[8] = (base.WallStructureRef.GeoPts.CalcReinEndTop.X - base.WallStructureRef.GeoPts.DLOffset.X) * base.WallStructureRef.Geometry.DeadLoad;
					}
					else
					{
						base.WallStructureRef.ResultData.Weight[8] = (base.WallStructureRef.GeoPts.DLWidth.X - base.WallStructureRef.GeoPts.DLOffset.X) * base.WallStructureRef.Geometry.DeadLoad;
					}
				}
				// Weight[9] is clipped at CalcReinEndBottom.X instead of the top end. Both outer
				// branches yield the same clipped width, so it is assigned whenever this path
				// runs, and a negative result is zeroed below.
				if (base.WallStructureRef.Geometry.UniformLoad > (double)0 && base.WallStructureRef.GeoPts.UniformOffset.X < base.WallStructureRef.GeoPts.CalcReinEndBottom.X)
				{
					if (base.WallStructureRef.GeoPts.CalcReinEndBottom.X < base.WallStructureRef.GeoPts.UniformWidth.X)
					{
						base.WallStructureRef.ResultData.Weight[9] = (base.WallStructureRef.GeoPts.CalcReinEndBottom.X - base.WallStructureRef.GeoPts.UniformOffset.X) * base.WallStructureRef.Geometry.UniformLoad;
					}
					else
					{
						base.WallStructureRef.ResultData.Weight[9] = (base.WallStructureRef.GeoPts.UniformWidth.X - base.WallStructureRef.GeoPts.UniformOffset.X) * base.WallStructureRef.Geometry.UniformLoad;
					}
				}
				else if (base.WallStructureRef.GeoPts.CalcReinEndBottom.X < base.WallStructureRef.GeoPts.UniformWidth.X)
				{
					base.WallStructureRef.ResultData.Weight[9] = (base.WallStructureRef.GeoPts.CalcReinEndBottom.X - base.WallStructureRef.GeoPts.UniformOffset.X) * base.WallStructureRef.Geometry.UniformLoad;
				}
				else
				{
					base.WallStructureRef.ResultData.Weight[9] = (base.WallStructureRef.GeoPts.UniformWidth.X - base.WallStructureRef.GeoPts.UniformOffset.X) * base.WallStructureRef.Geometry.UniformLoad;
				}
			}
			checked
			{
				// Every slot, including those the base call set, is raised to zero if negative.
				for (int i = 0; i < base.WallStructureRef.ResultData.Weight.Length; i++)
				{
					if (base.WallStructureRef.ResultData.Weight[i] < (double)0)
					{
						base.WallStructureRef.ResultData.Weight[i] = (double)0;
					}
				}
			}
		}
		/// <summary>
		/// Replaces the vertical components of five external earth-pressure resultants, each equal
		/// to its force times sin(ResultAngle). Each is stored at the same slot index as its
		/// horizontal partner in CalcHorizontals.
		/// </summary>
		public override void CalcVerticals()
		{
			base.CalcVerticals();
			double fPa = base.WallStructureRef.ExternalEP.FPa;
			double fPaS = base.WallStructureRef.ExternalEP.FPaS;
			double fPaS2 = base.WallStructureRef.ExternalEP.FPaS2;
			double fPaSUniform = base.WallStructureRef.ExternalEP.FPaSUniform;
			double fPaSD = base.WallStructureRef.ExternalEP.FPaSD;
			double fPaC = base.WallStructureRef.ExternalEP.FPaC;
			double cosAngle = Math.Cos(base.WallStructureRef.ExternalEP.ResultAngle);
			double sinAngle = Math.Sin(base.WallStructureRef.ExternalEP.ResultAngle);
			// Applies only to cohesionless external soil; with cohesion these slots keep the base
			// values. Example: FPa 10 at 20° gives 3.42.
			if (base.WallStructureRef.ExternalSoil.Coh == (double)0)
			{
				base.WallStructureRef.ResultData.Vert[9] = fPa * sinAngle;
				base.WallStructureRef.ResultData.Vert[10] = fPaS * sinAngle;
				base.WallStructureRef.ResultData.Vert[25] = fPaS2 * sinAngle;
				base.WallStructureRef.ResultData.Vert[11] = fPaSD * sinAngle;
				base.WallStructureRef.ResultData.Vert[19] = fPaSUniform * sinAngle;
			}
			// For NCMA 3rd edition with NCMAVerticalForceZero on a single-depth section, the
			// vertical components just set are dropped to zero.
			if (base.Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed && base.Section.NCMAVerticalForceZero && !base.Section.MultiDepth)
			{
				base.WallStructureRef.ResultData.Vert[9] = (double)0;
				base.WallStructureRef.ResultData.Vert[10] = (double)0;
				base.WallStructureRef.ResultData.Vert[25] = (double)0;
				base.WallStructureRef.ResultData.Vert[11] = (double)0;
				base.WallStructureRef.ResultData.Vert[19] = (double)0;
			}
		}
		/// <summary>
		/// Sets the horizontal components of the same resultants as force times cos(ResultAngle),
		/// regardless of cohesion. Example: FPa 10 at 20° gives 9.40, which pairs with the 3.42
		/// vertical in slot 9.
		/// </summary>
		public override void CalcHorizontals()
		{
			base.CalcHorizontals();
			double fPa = base.WallStructureRef.ExternalEP.FPa;
			double fPaS = base.WallStructureRef.ExternalEP.FPaS;
			double fPaS2 = base.WallStructureRef.ExternalEP.FPaS2;
			double fPaSUniform = base.WallStructureRef.ExternalEP.FPaSUniform;
			double fPaSD = base.WallStructureRef.ExternalEP.FPaSD;
			double fPaC = base.WallStructureRef.ExternalEP.FPaC;
			double cosAngle = Math.Cos(base.WallStructureRef.ExternalEP.ResultAngle);
			double horizFactor = Math.Cos(base.WallStructureRef.ExternalEP.ResultAngle);
			// The slot mapping matches CalcVerticals: FPa at 9, FPaS at 10, FPaS2 at 25, FPaSD at
			// 11 and FPaSUniform at 19.
			base.WallStructureRef.ResultData.Horiz[9] = fPa * horizFactor;
			base.WallStructureRef.ResultData.Horiz[10] = fPaS * horizFactor;
			base.WallStructureRef.ResultData.Horiz[25] = fPaS2 * horizFactor;
			base.WallStructureRef.ResultData.Horiz[11] = fPaSD * horizFactor;
			base.WallStructureRef.ResultData.Horiz[19] = fPaSUniform * horizFactor;
		}
	}
}

/*
 * Extends the 2012 gravity-wall design for AASHTO LRFD 2014, changing how the seismic horizontal
 * coefficients are set and adding seismic bearing checks. CalcBearing first runs the base bearing
 * check. When seismic loading is on, it then works out effective base widths, water reductions,
 * factored capacity and applied stress for the two seismic cases, and writes them into the shared
 * wall structure before combining the results.
 */
using System;
using System.Linq;
using CydaZo;
using System.Windows.Forms;

namespace CydaZo
{
	public class GravityLrfd2014Design : GravityLRFD2012Design
	{
		public GravityLrfd2014Design(Section section)
			: base(section)
		{
			Section.DesignMethod = TDesignMethod.AASHTO_LRFD_2014;
		}

		public override void SetupSeismic()
		{
			base.SetupSeismic();

			// A displacement below 1.0 keeps the full acceleration as the external coefficient;
			// otherwise the acceleration is halved, so 0.4 with displacement 2.0 gives 0.2. The
			// global coefficient is halved in both cases.
			if (WallStructureRef.Seismic.Displacement < 1.0) WallStructureRef.Seismic.FKhext = WallStructureRef.Seismic.Acceleration;
			else WallStructureRef.Seismic.FKhext = WallStructureRef.Seismic.Acceleration / 2;
			WallStructureRef.Seismic.FKh_global = WallStructureRef.Seismic.Acceleration / 2;
		}

		/// <summary>
		/// Returns true only when the base check gives true and, with seismic on, both seismic
		/// bearing ratios are at least 1.
		/// </summary>
		public override bool CalcBearing(double baseLength)
		{
			bool retValue = base.CalcBearing(baseLength);

			if (WallStructureRef.Seismic.SeismicOn)
			{
				// This is the index of the last wall block, whose length sets the base width, so
				// the wall needs at least one block.
				int blockcount = WallStructureRef.WallBlocks.Count - 1;
				double aad;
				double aae = WallStructureRef.Geometry.LpThickness;
				double xt = WallStructureRef.WallBlocks[blockcount].Length + aae;
				// Effective widths are the base width less twice each case's eccentricity; for
				// example, xt 1.2 with eccentricity 0.1 gives 1.0.
				double xx = xt - 2 * WallStructureRef.seisOFoS.EccLRFD_Pae_S1b;
				double xz = xt - 2 * WallStructureRef.seisOFoS.EccLRFD_Pir_S1b;
				double aal;
				if (GlobalVar.Preferences.ZeroEmbedment)
				{
					aal = 0.0;
				}
				else
				{
					aal = WallStructureRef.Geometry.Embed;
				}

				// With no pad, or a concrete pad thinner than LvlPadLimit, the widths from block
				// length plus pad thickness stand. A thicker concrete pad uses its front and rear
				// widths and the pad eccentricities instead. Other pad types keep the values set
				// above.
				if (WallStructureRef.LevelingPad == LevelingPdTypes.lpNone || (WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete && WallStructureRef.Geometry.LpThickness < GlobalVar.Preferences.LvlPadLimit))
				{
					xt = WallStructureRef.WallBlocks[blockcount].Length + aae;
					xx = xt - 2 * WallStructureRef.seisOFoS.EccLRFD_Pae_S1b;
					xz = xt - 2 * WallStructureRef.seisOFoS.EccLRFD_Pir_S1b;
				}
				else if ((WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete) && (WallStructureRef.Geometry.LpThickness >= GlobalVar.Preferences.LvlPadLimit))
				{
					xt = WallStructureRef.WallBlocks[blockcount].Length +WallStructureRef.Geometry.LpWidthFront+WallStructureRef.Geometry.LpWidthRear;
					xx = xt - 2 * WallStructureRef.seisOFoS.EccLRFD_Pae_S1bF;
					xz = xt - 2 * WallStructureRef.seisOFoS.EccLRFD_Pir_S1bF;
				}

				// The larger effective width scales the reduction applied when the water level
				// lies below the founding depth.
				aad = Math.Max(xx, xz);
				double aan = 1.0;
				double aao = 1.0;
				if (WallStructureRef.Geometry.Water)
				{
					// aaq is the founding depth; aan reduces the surcharge term and aao the
					// self-weight term, and both stay 1 without water. For example, aaq 1.0 with
					// ElevFront -0.4 gives aat 0.6, aan 0.7 and aao 0.5, while ElevFront -2.0 with
					// aad 2.0 gives aao 0.75.
					double aaq = WallStructureRef.Geometry.Embed + WallStructureRef.Geometry.LpThickness;
					if (WallStructureRef.Geometry.ElevFront >= -aaq)
					{
						aao = 0.5;
						if (WallStructureRef.Geometry.ElevFront <= -aaq)
						{
							aan = 1.0;
						}
						else
						{
							double aat = aaq + WallStructureRef.Geometry.ElevFront;
							if (aat > aaq)
							{
								aat = aaq;
							}

							aan = 1.0 - 0.5 * (aat / aaq);
							if (aan > 1.0)
							{
								aan = 1.0;
							}
						}
					}
					else if (WallStructureRef.Geometry.ElevFront < -aaq)
					{
						aao = 0.5 + 0.5 * ((-WallStructureRef.Geometry.ElevFront - aaq) / aad);
						if (aao > 1.0)
						{
							aao = 1.0;
						}
					}
					else
					{
						if (WallStructureRef.Geometry.ElevFront == aaq)
						{
							aan = 0.5;
						}
						else
						{
							double aaz = WallStructureRef.Geometry.ElevFront;
							aan = 1.0 - 0.5 * (aaz / aaq);
							if (aan > 1.0)
							{
								aan = 1.0;
							}
						}
					}
				}

				// A positive allowable seismic bearing replaces the computed capacity for both
				// cases. Otherwise the cohesion, surcharge and self-weight terms use the effective
				// widths and the water factors, and the sum is scaled by RfBr[1].
				if (WallStructureRef.FoundationSoil.AllowableBearingSeis > 0)
				{
					WallStructureRef.Qns_Pae_S1b = WallStructureRef.FoundationSoil.AllowableBearingSeis;
					WallStructureRef.Qns_Pir_S1b = WallStructureRef.FoundationSoil.AllowableBearingSeis;
				}
				else
				{
					WallStructureRef.Qns_Pae_S1b = (WallStructureRef.FoundationSoil.Coh * WallStructureRef.ResultData.Ncm + (aae + aal) * WallStructureRef.FoundationSoil.Gamma * WallStructureRef.ResultData.Nqm * aan + 0.5 * (WallStructureRef.FoundationSoil.Gamma * xx) * WallStructureRef.ResultData.Ngm * aao) * WallStructureRef.Factors.RfBr[1];

					WallStructureRef.Qns_Pir_S1b = (WallStructureRef.FoundationSoil.Coh * WallStructureRef.ResultData.Ncm + (aae + aal) * WallStructureRef.FoundationSoil.Gamma * WallStructureRef.ResultData.Nqm * aan + 0.5 * (WallStructureRef.FoundationSoil.Gamma * xz) * WallStructureRef.ResultData.Ngm * aao) * WallStructureRef.Factors.RfBr[1];
				}
				
				// Applied stress is the eccentric vertical sum over the effective width. That
				// width is measured across the pad when the pad is thick enough, and across the
				// block base plus pad thickness otherwise.
				if (WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete && WallStructureRef.Geometry.LpThickness >= GlobalVar.Preferences.LvlPadLimit)
				{
					WallStructureRef.sBearingLRFD_Pae_S1b = WallStructureRef.ResultData.SumVsFndnLRFD_Pae_S1bEcc / (WallStructureRef.GeoPts.BottomBackLvlPd.X - WallStructureRef.GeoPts.BottomFrontLvlPd.X - 2 * WallStructureRef.seisOFoS.EccLRFD_Pae_S1bF);
					WallStructureRef.sBearingLRFD_Pir_S1b = WallStructureRef.ResultData.SumVsFndnLRFD_Pir_S1bEcc / (WallStructureRef.GeoPts.BottomBackLvlPd.X - WallStructureRef.GeoPts.BottomFrontLvlPd.X - 2 * WallStructureRef.seisOFoS.EccLRFD_Pir_S1bF);
				}
				else
				{
					WallStructureRef.sBearingLRFD_Pae_S1b = WallStructureRef.ResultData.SumVsFndnLRFD_Pae_S1bEcc / (WallStructureRef.GeoPts.BottomBack.X - 2 * WallStructureRef.seisOFoS.EccLRFD_Pae_S1b + aae);
					WallStructureRef.sBearingLRFD_Pir_S1b = WallStructureRef.ResultData.SumVsFndnLRFD_Pir_S1bEcc / (WallStructureRef.GeoPts.BottomBack.X - 2 * WallStructureRef.seisOFoS.EccLRFD_Pir_S1b + aae);
				}
				
				// Each ratio is capacity over applied stress; either ratio below 1, or a failed
				// base check, makes the result false.
				WallStructureRef.seisOFoS.BearingLRFD_Pae_S1b = WallStructureRef.Qns_Pae_S1b / WallStructureRef.sBearingLRFD_Pae_S1b;
				WallStructureRef.seisOFoS.BearingLRFD_Pir_S1b = WallStructureRef.Qns_Pir_S1b / WallStructureRef.sBearingLRFD_Pir_S1b;

				if (WallStructureRef.seisOFoS.BearingLRFD_Pae_S1b < 1 || WallStructureRef.seisOFoS.BearingLRFD_Pir_S1b < 1 || !retValue)
				{
					return false;
				}
			}

			return retValue;
		}

	}
}

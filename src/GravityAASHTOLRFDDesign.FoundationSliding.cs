/*
 * Computes LRFD sliding factors of safety for a gravity wall, once for the seismic foundation case
 * and once at the base of the leveling pad. Both methods read and write through WallStructureRef.
 * Each builds a factored resisting force from vertical load times a friction tangent, plus an
 * optional cohesion term. It then subtracts the seismic horizontal force, adds factored passive
 * resistance and divides by the stored driving force. Results go into ResultData or
 * ResultData_LvlPd and into the OFoS or seisOFoS ratio objects, so the driving totals and vertical
 * sums must be filled before either method runs.
 */
using System;
using System.Windows.Forms;
using System.Resources;

namespace CydaZo
{
    public partial class GravityAASHTOLRFDDesign : GravityAASHTO96
    {
        /// <summary>
        /// Returns false when the seismic sliding ratio drops below 1.0, so a ratio of exactly 1.0
        /// passes. Only concrete leveling pads are checked here; any other pad type returns true
        /// once the base call has run.
        /// </summary>
        public override bool CalcSlidingForSeismicFoundation()
        {
            // The base class runs its own seismic sliding check first; its return value is
            // ignored, and this method's result depends only on the checks below.
            base.CalcSlidingForSeismicFoundation();

            bool ret = true;

            if (WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                // Phi is passed to Math.Tan, so it is held in radians.
                double tanphi = Math.Tan(WallStructureRef.FoundationSoil.Phi);
                if(Routines.Routines.GetCalcLevelingPad(WallStructureRef))
                {
                    // Cohesion acts over BottomBack.X, and FPp sits inside the factored bracket.
                    // Example: vertical sum 100, tanphi 0.6, no cohesion, FPp 0 and factor 1 give
                    // 60. Subtracting a seismic horizontal of 10 gives 50, adding passive 5 with
                    // factor 1 gives 55, and a driving force of 50 yields a ratio of 1.1.
                    WallStructureRef.ResultData_LvlPd.SumForcesReFndnSLRFD_S1a =
                     (WallStructureRef.ResultData_LvlPd.SumVsFndnLRFD_S1aSldg * tanphi +
                     WallStructureRef.FoundationSoil.Coh * WallStructureRef.GeoPts.BottomBack.X + WallStructureRef.ExternalEP.FPp) *
                     WallStructureRef.Factors.RfGssSl[1];

                    // The seismic horizontal force is taken off the resistance rather than added
                    // to the driving force, so it lowers the numerator of the ratio.
                    WallStructureRef.ResultData_LvlPd.SumForcesReFndnSLRFD_S1a -= WallStructureRef.ResultData_LvlPd.Horiz[(int)Results.htIdx.htSei];

                    WallStructureRef.ResultData_LvlPd.SumForcesReFndnSLRFD_S1a += WallStructureRef.ExternalEP.CalcPp(WallStructureRef) * WallStructureRef.Factors.RfPs[(int)GeographicCounty.eFactorType.Seismic_Foundation];

                    // These are doubles, so a zero driving sum gives Infinity or NaN rather than
                    // an exception; a NaN ratio is not below 1.0 and leaves ret true.
                    WallStructureRef.seisOFoS.SlidingFndn = 
                        WallStructureRef.ResultData_LvlPd.SumForcesReFndnSLRFD_S1a / 
                        WallStructureRef.ResultData_LvlPd.SumForcesDrSLRFD_S1a;

                    if (WallStructureRef.seisOFoS.SlidingFndn < 1.0)
                    {
                        ret = false;
                    }
                }
                else
                {
                    // Without the pad calculation, the friction tangent is fixed at 0.6 and
                    // cohesion is zeroed, so the foundation soil's phi and cohesion play no part
                    // on this path.
                    tanphi = 0.6;
                    double cof = 0.0;
                    WallStructureRef.ResultData.SumForcesReSLRFD_S1a =
                     (WallStructureRef.ResultData.SumVsLRFD_S1aSldng * tanphi +
                     cof * WallStructureRef.GeoPts.BottomBack.X) * WallStructureRef.Factors.RfGsl[(int)GeographicCounty.eFactorType.Seismic_Foundation];

                    WallStructureRef.ResultData.SumForcesReSLRFD_S1a -= WallStructureRef.ResultData.Horiz[(int)Results.htIdx.htSei];

                    // Passive resistance here comes from CalcPpWall with false passed, and uses
                    // the same seismic foundation factor as the friction term.
                    WallStructureRef.ResultData.SumForcesReSLRFD_S1a += WallStructureRef.ExternalEP.CalcPpWall(WallStructureRef, false) * WallStructureRef.Factors.RfPs[(int)GeographicCounty.eFactorType.Seismic_Foundation];

                    WallStructureRef.seisOFoS.SlidingBase = WallStructureRef.ResultData.SumForcesReSLRFD_S1a / WallStructureRef.ResultData.SumForcesDrSLRFD_S1a;
                    // Sliding mirrors SlidingBase, so readers of either field see the same seismic
                    // ratio.
                    WallStructureRef.seisOFoS.Sliding = WallStructureRef.seisOFoS.SlidingBase;
                    if (WallStructureRef.seisOFoS.SlidingBase < 1.0)
                    {
                        ret = false;
                    }
                }

            }
            return ret;
        }

        /// <summary>
        /// Returns false when leveling-pad calculation is switched off globally. Returns true early
        /// for non-concrete pads when sliding on foundation is not preferred. Otherwise returns
        /// true only when SlidingFndn is strictly above 1.0.
        /// </summary>
        public virtual bool CalcSlidingAtBaseOfLevelingPad()
        {
            if (!GlobalVar.Calc_Levelpd) return false;

            Results r = Routines.Routines.GetResultsData(WallStructureRef);
            double phi, cof;

            // Example: FrictionFactors 0.6 gives phi = atan(0.6), so Math.Tan(phi) below returns
            // 0.6 again and the factor feeds the friction term directly. For other pads the weaker
            // of the two soils governs. cof stays 0 on every path.
            if (WallStructureRef.FoundationSoil.UseFrictionFactors)
            {
                phi = System.Math.Atan(WallStructureRef.FoundationSoil.FrictionFactors);
                cof = 0.0;
            }
            else if (WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                phi = WallStructureRef.FoundationSoil.Phi;
                cof = 0.0;
            }
            else
            {
                phi = Math.Min(WallStructureRef.FoundationSoil.Phi, WallStructureRef.LevelingPadSoil.Phi);
                cof = 0.0;
            }

            if (WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                if(Routines.Routines.GetCalcLevelingPad(WallStructureRef))
                {
                    // Lsv is the sliding length along which cohesion acts: the base width plus the
                    // pad projections in front and behind.
                    double Lsv = WallStructureRef.GeoPts.BottomBack.X + 
                        WallStructureRef.Geometry.LpWidthFront + WallStructureRef.Geometry.LpWidthRear;

                    r.SumForcesReFndnLRFD_S1a = (r.SumVFndnLRFD_S1aSLDG * Math.Tan(phi) + WallStructureRef.FoundationSoil.Coh * Lsv) *
                        WallStructureRef.Factors.RfGCipSl[(int)GeographicCounty.eFactorType.GraviteStrength_Sliding];

                    r.SumForcesReFndnLRFD_Service = (r.SumVFndnLRFD_Service * Math.Tan(phi) + WallStructureRef.FoundationSoil.Coh *
                        (WallStructureRef.GeoPts.BottomBack.X + (WallStructureRef.Geometry.LpWidthFront + WallStructureRef.Geometry.LpWidthRear))) *
                        WallStructureRef.Factors.RfGCipSl[(int)GeographicCounty.eFactorType.Service];

                    // Both the Strength and Service resistances lose the same unfactored seismic
                    // horizontal.
                    r.SumForcesReFndnLRFD_S1a -= r.Horiz[(int)Results.htIdx.htSei]; //for seismic
                    r.SumForcesReFndnLRFD_Service -= r.Horiz[(int)Results.htIdx.htSei]; //for seismic

                    // Passive resistance comes from the pad's own earth-pressure object,
                    // ExternalEP_lvlpad, factored separately for each limit state.
                    r.SumForcesReFndnLRFD_S1a += WallStructureRef.ExternalEP_lvlpad.CalcPp(WallStructureRef) *
                        WallStructureRef.Factors.RfPs[(int)GeographicCounty.eFactorType.GraviteStrength_Sliding];

                    r.SumForcesReFndnLRFD_Service += WallStructureRef.ExternalEP_lvlpad.CalcPp(WallStructureRef) * WallStructureRef.Factors.RfPs[(int)GeographicCounty.eFactorType.Service];

                    // This path divides by SumForcesDrLRFD_S1aF, while the other concrete path
                    // divides by SumForcesDrLRFD_S1a; only the Strength ratio is stored as a
                    // factor of safety.
                    WallStructureRef.OFoS.SlidingFndn = r.SumForcesReFndnLRFD_S1a / r.SumForcesDrLRFD_S1aF;
                }
                else
                {
                    // Here the sliding length is the width of the last entry in WallBlocks plus
                    // the pad thickness; indexing Count - 1 needs at least one block.
                    double Lsv = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Width_M + WallStructureRef.Geometry.LpThickness;

                    r.SumForcesReFndnLRFD_S1a = (r.SumVFndnLRFD_S1aSLDG * Math.Tan(phi) + WallStructureRef.FoundationSoil.Coh * Lsv) *
                        WallStructureRef.Factors.RfGCipSl[(int)GeographicCounty.eFactorType.GraviteStrength_Sliding];

                    // The Service cohesion term uses the same length Lsv.
                    r.SumForcesReFndnLRFD_Service = (r.SumVFndnLRFD_Service * Math.Tan(phi) + WallStructureRef.FoundationSoil.Coh * Lsv) *
                        WallStructureRef.Factors.RfGCipSl[(int)GeographicCounty.eFactorType.Service];

                    r.SumForcesReFndnLRFD_S1a -= r.Horiz[(int)Results.htIdx.htSei];

                    r.SumForcesReFndnLRFD_Service -= r.Horiz[(int)Results.htIdx.htSei];

                    r.SumForcesReFndnLRFD_S1a += WallStructureRef.ExternalEP_lvlpad.CalcPp(WallStructureRef) *
                        WallStructureRef.Factors.RfPs[(int)GeographicCounty.eFactorType.GraviteStrength_Sliding];

                    r.SumForcesReFndnLRFD_Service += WallStructureRef.ExternalEP_lvlpad.CalcPp(WallStructureRef) * WallStructureRef.Factors.RfPs[(int)GeographicCounty.eFactorType.Service];

                    WallStructureRef.OFoS.SlidingFndn = r.SumForcesReFndnLRFD_S1a / r.SumForcesDrLRFD_S1a;
                }

            }
            else
            {
                // For non-concrete pads, the check is skipped with success unless the preference
                // asks for sliding on the foundation.
                if (!GlobalVar.Preferences.SlidingOnFoundation) return true;

                // When the design height is at least the wall height and friction factors are
                // given, the factor multiplies the vertical load directly, and no seismic
                // horizontal is subtracted on this path.
                if (Routines.Routines.GTE(WallStructureRef.Geometry.DesignHt, WallStructureRef.Geometry.Ht) &&
                    WallStructureRef.FoundationSoil.UseFrictionFactors)
                {
                    r.SumForcesReFndnLRFD_S1a = r.SumVFndnLRFD_S1aSLDG * WallStructureRef.FoundationSoil.FrictionFactors *
                        WallStructureRef.Factors.RfGsl[(int)GeographicCounty.eFactorType.GraviteStrength_Sliding];

                    r.SumForcesReFndnLRFD_Service = r.SumVFndnLRFD_Service * WallStructureRef.FoundationSoil.FrictionFactors *
                        WallStructureRef.Factors.RfGsl[(int)GeographicCounty.eFactorType.Service];
                }
                else
                {
                    r.SumForcesReFndnLRFD_S1a = (r.SumVFndnLRFD_S1aSLDG * Math.Tan(phi) + cof) *
                        WallStructureRef.Factors.RfGsl[(int)GeographicCounty.eFactorType.GraviteStrength_Sliding];

                    r.SumForcesReFndnLRFD_Service = (r.SumVFndnLRFD_Service * Math.Tan(phi) + cof) *
                        WallStructureRef.Factors.RfGsl[(int)GeographicCounty.eFactorType.Service];

                    r.SumForcesReFndnLRFD_S1a -= r.Horiz[(int)Results.htIdx.htSei]; //for seismic

                    r.SumForcesReFndnLRFD_Service -= r.Horiz[(int)Results.htIdx.htSei]; //for seismic
                }

                // Wall passive resistance is added only when the passive-depth preference is set.
                if (GlobalVar.Preferences.CkbPassiveDepth)
                {
                    r.SumForcesReFndnLRFD_S1a += WallStructureRef.ExternalEP.CalcPpWall(WallStructureRef, false) *
                        WallStructureRef.Factors.RfPs[(int)GeographicCounty.eFactorType.GraviteStrength_Sliding];

                    r.SumForcesReFndnLRFD_Service += WallStructureRef.ExternalEP.CalcPpWall(WallStructureRef, false) *
                        WallStructureRef.Factors.RfPs[(int)GeographicCounty.eFactorType.Service];
                }

                // Resistance is computed both through the foundation soil and through the pad
                // soil, and the lower one governs. Both use the Strength sliding factor, as the
                // result is stored in the S1a field.
                double SumForcesWithRetReFrLRFD_S1a_LP =
                    (r.SumVFndnLRFD_S1aSLDG * Math.Tan(WallStructureRef.FoundationSoil.Phi) +
                    WallStructureRef.FoundationSoil.Coh * (WallStructureRef.GeoPts.BottomBack.X + WallStructureRef.Geometry.LpThickness)) *
                    WallStructureRef.Factors.RfGsl[(int)GeographicCounty.eFactorType.GraviteStrength_Sliding];

                SumForcesWithRetReFrLRFD_S1a_LP -= r.Horiz[(int)Results.htIdx.htSei]; //for seismic

                // The second candidate repeats the first with the leveling pad soil's phi and
                // cohesion, over the same length of BottomBack.X plus LpThickness.
                double SumForcesWithRetReFrLRFD_S1a_LP_lp =
                    (r.SumVFndnLRFD_S1aSLDG * Math.Tan(WallStructureRef.LevelingPadSoil.Phi) +
                    WallStructureRef.LevelingPadSoil.Coh * (WallStructureRef.GeoPts.BottomBack.X + WallStructureRef.Geometry.LpThickness)) *
                    WallStructureRef.Factors.RfGsl[(int)GeographicCounty.eFactorType.GraviteStrength_Sliding];

                SumForcesWithRetReFrLRFD_S1a_LP_lp -= r.Horiz[(int)Results.htIdx.htSei]; //for seismic

                // Example: vertical 100, foundation phi 30° (tan 0.577), pad phi 34° (tan 0.675),
                // no cohesion, factor 1 and seismic 0 give 57.7 and 67.5. The minimum, 57.7, is
                // kept, and the pad passive resistance is then added.
                r.SumForcesReFndnLRFD_S1a = Math.Min(SumForcesWithRetReFrLRFD_S1a_LP, SumForcesWithRetReFrLRFD_S1a_LP_lp);
                r.SumForcesReFndnLRFD_S1a += WallStructureRef.ExternalEP_lvlpad.CalcPp(WallStructureRef) *
                    WallStructureRef.Factors.RfPs[(int)GeographicCounty.eFactorType.GraviteStrength_Sliding];

                // SlidingBase uses r's base totals SumForcesReLRFD_S1a and SumForcesDrLRFD_S1a,
                // not the pad resistance built above.
                WallStructureRef.OFoS.SlidingBase = r.SumForcesReLRFD_S1a / r.SumForcesDrLRFD_S1a;

                if ((WallStructureRef.Geometry.LpThickness < Util.ft_mt(0.3) ||
                    WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete) || GlobalVar.Preferences.SlidingOnFoundation)
                {
                    WallStructureRef.OFoS.SlidingFndn = r.SumForcesReFndnLRFD_S1a / r.SumForcesDrLRFD_S1a;
                }
                else
                {
                    WallStructureRef.OFoS.SlidingFndn = 100.0;
                }
            }

            // Passing needs a ratio above 1.0, so exactly 1.0 fails here, while the seismic check
            // fails only below 1.0.
            return WallStructureRef.OFoS.SlidingFndn > 1.0;
        }

    }
}

/*
 * Adapts an inherited LRFD 2012 gravity-wall design to the CAN_CSA_S6 method. The constructor tags
 * the section with that method, SetupSeismic overrides the seismic coefficients, CalcSliding adds
 * inclined-interface resistance and seismic sliding ratios to the base check, and
 * EccentricityLoads recomputes eccentricities over either the leveling-pad width or the base block
 * length. Every override reads force and moment sums already stored in WallStructureRef.ResultData
 * and writes its results back into the shared Seismic, OFoS and seisOFoS objects. The remaining
 * overrides forward straight to the base class.
 */
using CydaZo;
using CydaZo.Systems;
using System;

namespace CydaZo
{
    /// <summary>
    /// This class encapsulates everything needed for CSA Basic 2012 - Desing
    /// </summary>
    public class GravityCsa2012Design : GravityLRFD2012Design
    {
        public GravityCsa2012Design(Section section) :
            base(section)
        {
            // Runs after the base constructor, so anything done during base(section) still sees
            // the section's earlier DesignMethod; this assignment then fixes it to CAN_CSA_S6.
            Section.DesignMethod = TDesignMethod.CAN_CSA_S6;
        }

        /// <summary>
        /// Seismic coefficients are set up again after base initialization, so the values this
        /// class's SetupSeismic writes are the last ones set here; with SeismicOn false nothing
        /// extra happens.
        /// </summary>
        public override void CalcInitialize(Section section, WallStructure wallStructure)
        {
            base.CalcInitialize(section, wallStructure);
            if (WallStructureRef.Seismic.SeismicOn)
            {
                SetupSeismic();
            }
        }

        /// <summary>
        /// Starts from the base seismic setup and then overwrites two coefficients. FKhext takes
        /// the full Acceleration when Displacement is below 1.0 and half of it otherwise;
        /// FKh_global is half in every case. Example: Acceleration 0.3 with Displacement 0.5 gives
        /// FKhext 0.3 and FKh_global 0.15, and with Displacement 2.0 both are 0.15.
        /// </summary>
        public override void SetupSeismic()
        {
            base.SetupSeismic();
            if (WallStructureRef.Seismic.Displacement < 1.0)
            {
                WallStructureRef.Seismic.FKhext = WallStructureRef.Seismic.Acceleration;
            }
            else
            {
                WallStructureRef.Seismic.FKhext = WallStructureRef.Seismic.Acceleration / 2.0;
            }
            //Always use Acceleration / 2.0 - even when displacement is < 1.0mm
            WallStructureRef.Seismic.FKh_global = WallStructureRef.Seismic.Acceleration / 2.0;
        }

        /// <summary>
        /// The inherited check runs first, and its result is combined only in the seismic branch.
        /// Resistance along the sloped interface is the stored vertical sum times tan(Slope) plus
        /// an intercept, both taken from the last WallBlocks entry, and each seismic ratio is that
        /// resistance over the matching driving sum.
        /// </summary>
        public override bool CalcSliding()
        {
            bool OFSNotGood = base.CalcSliding();
            // Math.Tan expects radians, so Slope is used as a radian value; e.g. 0.5 gives tan ≈
            // 0.546.
            Double InclineAngle = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Slope;
            Double InclineIntercept = 0;
            // Exact, case-sensitive string match: for UltraBlock the intercept is multiplied by
            // the number of blocks in that entry, e.g. Intercept_M 2.0 with 3 blocks gives 6.0;
            // any other vendor uses Intercept_M once.
            if (WallStructureRef.BlkVendor == "UltraBlock")
            {
                InclineIntercept = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Intercept_M * WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Blocks.Count;
            }
            else
            {
                InclineIntercept = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Intercept_M;
            }
            if (WallStructureRef.Seismic.SeismicOn)
            {

                // Example: a vertical sum of 100 with slope 0.5 rad and intercept 6.0 gives 100 ×
                // 0.546 + 6.0 ≈ 60.6 for the Pae case; Pir uses its own vertical sum.
                WallStructureRef.ResultData.SumForcesReS_Pae_LRFD_S1a = (WallStructureRef.ResultData.SumVsLRFD_Pae_S1aSldg * Math.Tan(InclineAngle) + InclineIntercept) * 1.0; 
                WallStructureRef.ResultData.SumForcesReS_Pir_LRFD_S1a = (WallStructureRef.ResultData.SumVsLRFD_Pir_S1aSldg * Math.Tan(InclineAngle) + InclineIntercept) * 1.0;

                //Seismic Factor of safety
                WallStructureRef.seisOFoS.SlidingPae = Convert.ToSingle(WallStructureRef.ResultData.SumForcesReS_Pae_LRFD_S1a / WallStructureRef.ResultData.SumForcesDrS_Pae_LRFD_S1a);
                // With a zero driving sum the double division yields infinity or NaN instead of
                // throwing, and Convert.ToSingle carries that through as a float.
                WallStructureRef.seisOFoS.SlidingPir = Convert.ToSingle(WallStructureRef.ResultData.SumForcesReS_Pir_LRFD_S1a / WallStructureRef.ResultData.SumForcesDrS_Pir_LRFD_S1a);

                // Fails when the base check returned false or either ratio is below 1.0; a NaN
                // ratio compares false against 1.0 and so does not fail on its own.
                if (OFSNotGood == false || WallStructureRef.seisOFoS.SlidingPae < 1.0 || WallStructureRef.seisOFoS.SlidingPir < 1.0)
                {
                    return false;
                }
                return true;
            }          
                // Without seismic loading the outcome is the static S1a ratio of the two stored
                // sums, which passes at 1.0 or more.
                return WallStructureRef.ResultData.SumForcesReLRFD_S1a / WallStructureRef.ResultData.SumForcesDrLRFD_S1a >= 1.0;
        }

        //
        // Calculate the sum of the moments about the toe
        //
        public override void SumMoments()
        {
            base.SumMoments();
        }

        //
        // Calculate the sum of the sum of the moments about center of base
        //
        public override void SumMomentsCenter()
        {
            base.SumMomentsCenter();
        }

        /// <summary>
        /// 9.6.4.1 - pg. 57
        /// </summary>
        public override void EccentricityLoads()
        {
            // Each case computes e = L/2 − (SumMomRe − SumMomDr)/V, with L the bearing length and
            // V the case's vertical sum, then stores e/L. Example: L 1.5, moment difference 30, V
            // 40 gives e = 0.75 − 0.75 = 0; with V 20, e = 0.75 − 1.5 = −0.75 and ratio −0.5.
            int baseIndex = Routines.Routines.GetBaseIndex(WallStructureRef);

            // GlobalVar.Calc_Levelpd selects the length: base block plus front and rear pad
            // widths, stored in the fields ending in F, or the base block length alone, stored in
            // the unsuffixed fields. Example: block 1.2, front 0.15, rear 0.15 gives L = 1.5.
            if (GlobalVar.Calc_Levelpd == true)
            {
                Double LevelingLength = WallStructureRef.WallBlocks[baseIndex].Length + WallStructureRef.Geometry.LpWidthFront + WallStructureRef.Geometry.LpWidthRear;

                // S1a
                WallStructureRef.OFoS.EccLRFD_S1aF = LevelingLength / 2.0
                    - (WallStructureRef.ResultData.SumMomReLRFD_S1a - WallStructureRef.ResultData.SumMomDrLRFD_S1a)
                    / WallStructureRef.ResultData.SumVFndnLRFD_S1AEcc;

                //S1b
                WallStructureRef.OFoS.EccLRFD_S1bF = LevelingLength / 2.0
                - (WallStructureRef.ResultData.SumMomReLRFD_S1b - WallStructureRef.ResultData.SumMomDrLRFD_S1b)
                / WallStructureRef.ResultData.SumVFndnLRFD_S1B;

                // Service
                WallStructureRef.OFoS.EccLRFD_ServiceF = LevelingLength / 2.0
                    - (WallStructureRef.ResultData.SumMomReLRFD_Service - WallStructureRef.ResultData.SumMomDrLRFD_Service)
                    / WallStructureRef.ResultData.SumVFndnLRFD_Service;

                // Dividing by L gives a unitless ratio; e = L/6 would show as about 0.167.
                WallStructureRef.OFoS.Eccentricity_S1aF = WallStructureRef.OFoS.EccLRFD_S1aF / (LevelingLength);
                WallStructureRef.OFoS.Eccentricity_S1bF = WallStructureRef.OFoS.EccLRFD_S1bF / (LevelingLength);
                WallStructureRef.OFoS.Eccentricity_ServiceF = WallStructureRef.OFoS.EccLRFD_ServiceF / (LevelingLength);

                if (WallStructureRef.Seismic.SeismicOn)
                {
                    // A zero vertical sum gives infinity or NaN through double division rather
                    // than an exception, so that case is not caught here.
                    try
                    {
                        // This branch divides by the foundation-level seismic sums
                        // (SumVsFndnLRFD...), whereas the branch without a pad uses the
                        // SumVsLRFD..._S1aSldg sums.
                        WallStructureRef.seisOFoS.EccLRFD_Pae_S1aF = LevelingLength / 2.0
                            - (WallStructureRef.ResultData.SumMomReSLRFD_Pae_S1a - WallStructureRef.ResultData.SumMomDrSLRFD_Pae_S1a)
                            / WallStructureRef.ResultData.SumVsFndnLRFD_Pae_S1aSldg;

                        WallStructureRef.seisOFoS.EccLRFD_Pir_S1aF = LevelingLength / 2.0
                            - (WallStructureRef.ResultData.SumMomReSLRFD_Pir_S1a - WallStructureRef.ResultData.SumMomDrSLRFD_Pir_S1a)
                            / WallStructureRef.ResultData.SumVsFndnLRFD_Pir_S1aSldg;

                        WallStructureRef.seisOFoS.Eccentricity_Pae_S1aF = WallStructureRef.seisOFoS.EccLRFD_Pae_S1aF / LevelingLength;
                        WallStructureRef.seisOFoS.Eccentricity_Pir_S1aF = WallStructureRef.seisOFoS.EccLRFD_Pir_S1aF / LevelingLength;
                    }
                    catch
                    {
                        WallStructureRef.seisOFoS.Eccentricity_S1a = 0;
                    }
                }
            }
            else
            {
                //S1a
                WallStructureRef.OFoS.EccLRFD_S1a = WallStructureRef.WallBlocks[baseIndex].Length / 2.0
                    - (WallStructureRef.ResultData.SumMomReLRFD_S1a - WallStructureRef.ResultData.SumMomDrLRFD_S1a)
                    / WallStructureRef.ResultData.SumVLRFD_S1aSldng;

                //S1b
                WallStructureRef.OFoS.EccLRFD_S1b = WallStructureRef.WallBlocks[baseIndex].Length / 2.0
                    - (WallStructureRef.ResultData.SumMomReLRFD_S1b - WallStructureRef.ResultData.SumMomDrLRFD_S1b)
                    / WallStructureRef.ResultData.SumVLRFD_S1b;

                //Service
                WallStructureRef.OFoS.EccLRFD_Service = WallStructureRef.WallBlocks[baseIndex].Length / 2.0
                    - (WallStructureRef.ResultData.SumMomReLRFD_Service - WallStructureRef.ResultData.SumMomDrLRFD_Service)
                    / WallStructureRef.ResultData.SumVLRFD_Service;

                // Same ratios as above, normalized by the base block length alone.
                WallStructureRef.OFoS.Eccentricity_S1a = WallStructureRef.OFoS.EccLRFD_S1a / WallStructureRef.WallBlocks[baseIndex].Length;
                WallStructureRef.OFoS.Eccentricity_S1b = WallStructureRef.OFoS.EccLRFD_S1b / WallStructureRef.WallBlocks[baseIndex].Length;
                WallStructureRef.OFoS.Eccentricity_Service = WallStructureRef.OFoS.EccLRFD_Service / WallStructureRef.WallBlocks[baseIndex].Length;

                if (WallStructureRef.Seismic.SeismicOn)
                {
                    try
                    {
                        WallStructureRef.seisOFoS.EccLRFD_Pae_S1a = WallStructureRef.WallBlocks[baseIndex].Length / 2.0
                            - (WallStructureRef.ResultData.SumMomReSLRFD_Pae_S1a - WallStructureRef.ResultData.SumMomDrSLRFD_Pae_S1a)
                            / WallStructureRef.ResultData.SumVsLRFD_Pae_S1aSldg;

                        WallStructureRef.seisOFoS.EccLRFD_Pir_S1a = WallStructureRef.WallBlocks[baseIndex].Length / 2.0
                            - (WallStructureRef.ResultData.SumMomReSLRFD_Pir_S1a - WallStructureRef.ResultData.SumMomDrSLRFD_Pir_S1a)
                            / WallStructureRef.ResultData.SumVsLRFD_Pir_S1aSldg;

                        WallStructureRef.seisOFoS.Eccentricity_Pae_S1a = WallStructureRef.seisOFoS.EccLRFD_Pae_S1a / (WallStructureRef.WallBlocks[baseIndex].Length);
                        WallStructureRef.seisOFoS.Eccentricity_Pir_S1a = WallStructureRef.seisOFoS.EccLRFD_Pir_S1a / (WallStructureRef.WallBlocks[baseIndex].Length);
                    }
                    catch
                    {
                        WallStructureRef.seisOFoS.Eccentricity_S1a = 0;
                    }
                }
            }
        }

        /// <summary>
        /// 9.6.4.2 - pg. 58
        /// </summary>
        /// <returns></returns>
        public override bool EccentricityAtBaseOfBlocks()
        {
            return base.EccentricityAtBaseOfBlocks();
        }

        /// <summary>
        /// 9.6.4.3 - pg. 59
        /// </summary>
        public override bool EccentricityAtFoundationLevel()
        {
            return base.EccentricityAtFoundationLevel();
        }

        /// <summary>
        /// This method apparently is part of check eccentricity, too.
        /// </summary>
        public override bool CalcEccentricity()
        {
            return base.CalcEccentricity();
        }

        /// <summary>
        /// (Section 9.6.7) (CSA Fig. 1)
        /// </summary>
        /// <param name="baseLength"></param>
        /// <returns></returns>
        public override bool CalcBearing(double baseLength)
        {
            //Correct bearing length for Csa Incline Block Stack.
            bool OFSNotGood = base.CalcBearing(baseLength);


            if (WallStructureRef.Seismic.SeismicOn)
            {
                //Correct bearing length for Csa Incline Block Stack.
                int BaseIndex = WallStructureRef.WallBlocks.Count - 1;
                Double BasePartLength = 0;
                Double dThickness = WallStructureRef.Geometry.LpThickness;
                double dEmbed;
                if (GlobalVar.Preferences.ZeroEmbedment)
                {
                    dEmbed = 0;
                }
                else
                {
                    dEmbed = WallStructureRef.Geometry.Embed;
                }
                if (WallStructureRef.LevelingPad == LevelingPdTypes.lpGravel)
                {
                    BasePartLength = WallStructureRef.WallBlocks[BaseIndex].Length + dThickness; //Level Pad + Gravel
                }
                else if (WallStructureRef.Geometry.LpThickness >= GlobalVar.Preferences.LvlPadLimit)
                {
                    BasePartLength = WallStructureRef.WallBlocks[BaseIndex].Length + WallStructureRef.Geometry.LpWidthFront + WallStructureRef.Geometry.LpWidthRear;
                }
                else
                {
                    BasePartLength = WallStructureRef.WallBlocks[BaseIndex].Length + dThickness;
                }
            }
            // The result is exactly what base.CalcBearing returned for baseLength.
            return OFSNotGood;
        }
    }
}

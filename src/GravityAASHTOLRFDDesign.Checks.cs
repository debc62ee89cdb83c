/*
 * Runs the external stability checks of a gravity wall design. It turns summed moments and
 * vertical loads into eccentricities, compares their ratios with limits, computes factored bearing
 * resistance against bearing pressure, and sequences the whole calculation. Calculate does the
 * base-of-block pass first. When the design height reaches the wall height, it sets
 * GlobalVar.Calc_Levelpd and repeats the work at foundation or pad level, then clears the flag and
 * recomputes. While Calc_Levelpd is set, EccentricityLoads writes the F-suffixed OFoS and seisOFoS
 * fields, which EccentricityAtFoundationLevel and CalcBearing then read, so the loads must be
 * computed before those checks. The overall result is true only when the sliding, eccentricity and
 * bearing flags all pass.
 */
using System;
using System.Linq;

namespace CydaZo
{
    public partial class GravityAASHTOLRFDDesign : GravityAASHTO96
    {
        #region //Methods
        /// <summary>
        /// Reads the moment and vertical totals in ResultData, so SumForces and SumMoments must
        /// already have run. For each load case it divides the moment total by the vertical total
        /// to get an eccentricity distance, then divides that distance by a width to get a ratio.
        /// </summary>
        public virtual void EccentricityLoads()
        {
            // The block at this index supplies the length used as the width in both branches.
            int i = CydaZo.Routines.Routines.GetBaseIndex(WallStructureRef);
            // With the flag set, results go to the F-suffixed foundation-level fields and the
            // width includes the pad. Otherwise they go to the base-of-block fields and the width
            // is the block length alone.
            if (GlobalVar.Calc_Levelpd == true)
            {
                // The footprint is the block plus pad overhangs. For example, a 1.2 block with
                // 0.15 front and 0.15 rear overhangs gives 1.5.
                double width = WallStructureRef.WallBlocks[i].Length + WallStructureRef.Geometry.LpWidthFront + WallStructureRef.Geometry.LpWidthRear;
                // Adds the SumMomReC and SumMomDrC totals and divides by the case's vertical
                // total. For example, totals of 4.0 and 2.0 over a vertical of 40.0 give 0.15.
                WallStructureRef.OFoS.EccLRFD_S1aF = (WallStructureRef.ResultData.SumMomReCLRFD_S1a + WallStructureRef.ResultData.SumMomDrCLRFD_S1a) / WallStructureRef.ResultData.SumVFndnLRFD_S1AEcc;
                WallStructureRef.OFoS.EccLRFD_S1bF = (WallStructureRef.ResultData.SumMomReCLRFD_S1b + WallStructureRef.ResultData.SumMomDrCLRFD_S1b) / WallStructureRef.ResultData.SumVFndnLRFD_S1B;
                WallStructureRef.OFoS.EccLRFD_ServiceF = (WallStructureRef.ResultData.SumMomReCLRFD_Service + WallStructureRef.ResultData.SumMomDrCLRFD_Service) / WallStructureRef.ResultData.SumVFndnLRFD_Service;
                // Each ratio reuses the distance just stored. For example, 0.15 over the 1.5 width
                // gives 0.1.
                WallStructureRef.OFoS.Eccentricity_S1aF = WallStructureRef.OFoS.EccLRFD_S1aF / width;
                WallStructureRef.OFoS.Eccentricity_S1bF = WallStructureRef.OFoS.EccLRFD_S1bF / width;
                WallStructureRef.OFoS.Eccentricity_ServiceF = WallStructureRef.OFoS.EccLRFD_ServiceF / width;

                // Seismic distances use the seismic moment totals, and each case divides by its
                // own seismic vertical total.
                if (WallStructureRef.Seismic.SeismicOn == true)
                {
                    // A throw stops the remaining seismic assignments, and the values already
                    // written stay as they are.
                    try
                    {
                        WallStructureRef.seisOFoS.EccLRFD_S1aF = (WallStructureRef.ResultData.SumMomReCSLRFD_S1a + WallStructureRef.ResultData.SumMomDrCSLRFD_S1a) / WallStructureRef.ResultData.SumVsFndnLRFD_S1aSldg;
                        WallStructureRef.seisOFoS.EccLRFD_S1bF = (WallStructureRef.ResultData.SumMomReCSLRFD_S1b + WallStructureRef.ResultData.SumMomDrCSLRFD_S1b) / WallStructureRef.ResultData.SumVsFndnLRFD_S1b;
                        WallStructureRef.seisOFoS.EccLRFD_Service = (WallStructureRef.ResultData.SumMomReCSLRFD_Service + WallStructureRef.ResultData.SumMomDrCSLRFD_Service) / WallStructureRef.ResultData.SumVsFndnLRFD_Service;

                        WallStructureRef.seisOFoS.Eccentricity_S1aF = WallStructureRef.seisOFoS.EccLRFD_S1aF / width;
                        WallStructureRef.seisOFoS.Eccentricity_S1bF = WallStructureRef.seisOFoS.EccLRFD_S1bF / width;
                        WallStructureRef.seisOFoS.Eccentricity_ServiceF = WallStructureRef.seisOFoS.EccLRFD_Service / width;

                        // For the Pae and Pir cases only distances are stored; this method
                        // computes no ratio for them.
                        WallStructureRef.seisOFoS.EccLRFD_Pae_S1bF = (WallStructureRef.ResultData.SumMomReCSLRFD_Pae_S1b + WallStructureRef.ResultData.SumMomDrCSLRFD_Pae_S1b) / WallStructureRef.ResultData.SumVsFndnLRFD_Pae_S1bEcc;
                        WallStructureRef.seisOFoS.EccLRFD_Pir_S1bF = (WallStructureRef.ResultData.SumMomReCSLRFD_Pir_S1b + WallStructureRef.ResultData.SumMomDrCSLRFD_Pir_S1b) / WallStructureRef.ResultData.SumVsFndnLRFD_Pir_S1bEcc;
                    }
                    catch
                    {
                        WallStructureRef.seisOFoS.Eccentricity_S1a = 0;
                    }
                }
            }
            else
            {
                // Base-of-block distances divide the same moment totals by the non-foundation
                // vertical totals, so they can differ from the F values for the same case.
                WallStructureRef.OFoS.EccLRFD_S1a = (WallStructureRef.ResultData.SumMomReCLRFD_S1a + WallStructureRef.ResultData.SumMomDrCLRFD_S1a) / WallStructureRef.ResultData.SumVLRFD_S1aSldng;
                WallStructureRef.OFoS.EccLRFD_S1b = (WallStructureRef.ResultData.SumMomReCLRFD_S1b + WallStructureRef.ResultData.SumMomDrCLRFD_S1b) / WallStructureRef.ResultData.SumVLRFD_S1b;
                WallStructureRef.OFoS.EccLRFD_Service = (WallStructureRef.ResultData.SumMomReCLRFD_Service + WallStructureRef.ResultData.SumMomDrCLRFD_Service) / WallStructureRef.ResultData.SumVLRFD_Service;

                // Divides by the block length alone. For example, a distance of 0.2 over a 1.2
                // block gives about 0.167.
                WallStructureRef.OFoS.Eccentricity_S1a = WallStructureRef.OFoS.EccLRFD_S1a / WallStructureRef.WallBlocks[i].Length;
                WallStructureRef.OFoS.Eccentricity_S1b = WallStructureRef.OFoS.EccLRFD_S1b / WallStructureRef.WallBlocks[i].Length;
                WallStructureRef.OFoS.Eccentricity_Service = WallStructureRef.OFoS.EccLRFD_Service / WallStructureRef.WallBlocks[i].Length;

                if (WallStructureRef.Seismic.SeismicOn == true)
                {
                    try
                    {
                        // This branch also fills the Pae and Pir distances, but turns only S1a,
                        // S1b and Service into ratios.
                        WallStructureRef.seisOFoS.EccLRFD_S1a = (WallStructureRef.ResultData.SumMomReCSLRFD_S1a + WallStructureRef.ResultData.SumMomDrCSLRFD_S1a) / WallStructureRef.ResultData.SumVsFndnLRFD_S1aEcc;
                        WallStructureRef.seisOFoS.EccLRFD_S1b = (WallStructureRef.ResultData.SumMomReCSLRFD_S1b + WallStructureRef.ResultData.SumMomDrCSLRFD_S1b) / WallStructureRef.ResultData.SumVsLRFD_S1b;
                        WallStructureRef.seisOFoS.EccLRFD_Pae_S1b = (WallStructureRef.ResultData.SumMomReCSLRFD_Pae_S1b + WallStructureRef.ResultData.SumMomDrCSLRFD_Pae_S1b) / WallStructureRef.ResultData.SumVsLRFD_Pae_S1bEcc;
                        WallStructureRef.seisOFoS.EccLRFD_Pir_S1b = (WallStructureRef.ResultData.SumMomReCSLRFD_Pir_S1b + WallStructureRef.ResultData.SumMomDrCSLRFD_Pir_S1b) / WallStructureRef.ResultData.SumVsLRFD_Pir_S1bEcc;
                        WallStructureRef.seisOFoS.EccLRFD_Service = (WallStructureRef.ResultData.SumMomReCSLRFD_Service + WallStructureRef.ResultData.SumMomDrCSLRFD_Service) / WallStructureRef.ResultData.SumVsLRFD_Service;

                        WallStructureRef.seisOFoS.Eccentricity_S1a = WallStructureRef.seisOFoS.EccLRFD_S1a / WallStructureRef.WallBlocks[i].Length;
                        WallStructureRef.seisOFoS.Eccentricity_S1b = WallStructureRef.seisOFoS.EccLRFD_S1b / WallStructureRef.WallBlocks[i].Length;
                        WallStructureRef.seisOFoS.Eccentricity_Service = WallStructureRef.seisOFoS.EccLRFD_Service / WallStructureRef.WallBlocks[i].Length;
                    }
                    catch
                    {
                        WallStructureRef.seisOFoS.Eccentricity_S1a = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Checks the base-of-block eccentricity ratios against the IFoS and seisIFoS limits and
        /// returns false at the first ratio over its limit. It reads stored ratios only, so
        /// EccentricityLoads must run first.
        /// </summary>
        public virtual bool EccentricityAtBaseOfBlocks()
        {
            //ed = External design criteria
            double ed_mcdc = WallStructureRef.IFoS.EccentricityWall;
            // The suffix-less limits apply in the branch without a leveling pad; the Wall limits
            // apply in the leveling-pad branch.
            double ed_mc = WallStructureRef.IFoS.Eccentricity;
            double ed_mcdcs = WallStructureRef.seisIFoS.EccentricityWall;
            double ed_mcs = WallStructureRef.seisIFoS.Eccentricity;
            // With one block or none, no check runs and the method returns true.
            if (WallStructureRef.WallBlocks.Count > 1)
            {
                // Without a calculated leveling pad, ratios are compared unrounded. A ratio of
                // 0.3349 therefore fails a 0.33 limit here, though it would pass the rounded check
                // in the other branch.
                if (!CydaZo.Routines.Routines.GetCalcLevelingPad(WallStructureRef))
                {
                    //Base of wall check (Static)
                    if (WallStructureRef.OFoS.Eccentricity_S1a >= 0 && WallStructureRef.OFoS.Eccentricity_S1a > ed_mc)
                        return false;
                    if (WallStructureRef.OFoS.Eccentricity_S1b >= 0 && WallStructureRef.OFoS.Eccentricity_S1b > ed_mc)
                        return false;

                    //Current Wall Block check (Seismic)
                    if (WallStructureRef.Seismic.SeismicOn == true)
                    {
                        // While seismic is on, the seismic S1a and S1b ratios face the static
                        // limit here and the seismic limit below, so each must satisfy both.
                        if (WallStructureRef.seisOFoS.Eccentricity_S1a >= 0 && WallStructureRef.seisOFoS.Eccentricity_S1a > ed_mc)
                            return false;
                        if (WallStructureRef.seisOFoS.Eccentricity_S1b >= 0 && WallStructureRef.seisOFoS.Eccentricity_S1b > ed_mc)
                            return false;
                    }

                    //Base of wall check (Seismic)
                    if (WallStructureRef.Seismic.SeismicOn == true)
                    {
                        if (WallStructureRef.seisOFoS.Eccentricity_S1a >= 0 && WallStructureRef.seisOFoS.Eccentricity_S1a > ed_mcs)
                            return false;
                        if (WallStructureRef.seisOFoS.Eccentricity_S1b >= 0 && WallStructureRef.seisOFoS.Eccentricity_S1b > ed_mcs)
                            return false;

                        // Pae and Pir S1a ratios are compared only with the seismic limit, and
                        // only while seismic is on.
                        if (WallStructureRef.seisOFoS.Eccentricity_Pae_S1a >= 0 && WallStructureRef.seisOFoS.Eccentricity_Pae_S1a > ed_mcs)
                            return false;
                        if (WallStructureRef.seisOFoS.Eccentricity_Pir_S1a >= 0 && WallStructureRef.seisOFoS.Eccentricity_Pir_S1a > ed_mcs)
                            return false;
                    }
                }
                else
                {
                    // Ratios are rounded to two places before comparing. For example, 0.3349
                    // becomes 0.33 and does not exceed a 0.33 limit. A negative ratio never fails,
                    // because of the ">= 0" guard.
                    if (WallStructureRef.OFoS.Eccentricity_S1a >= 0 && Math.Round(WallStructureRef.OFoS.Eccentricity_S1a, 2) > ed_mcdc)
                        return false;
                    if (WallStructureRef.OFoS.Eccentricity_S1b >= 0 && Math.Round(WallStructureRef.OFoS.Eccentricity_S1b, 2) > ed_mcdc)
                        return false;

                    if (WallStructureRef.Seismic.SeismicOn == true)
                    {
                        // Seismic S1a and S1b ratios use the seismic wall limit in this branch.
                        if (WallStructureRef.seisOFoS.Eccentricity_S1a >= 0 && Math.Round(WallStructureRef.seisOFoS.Eccentricity_S1a, 2) > ed_mcdcs)
                            return false;
                        if (WallStructureRef.seisOFoS.Eccentricity_S1b >= 0 && Math.Round(WallStructureRef.seisOFoS.Eccentricity_S1b, 2) > ed_mcdcs)
                            return false;
                    }


                    // These Pae and Pir comparisons sit outside the SeismicOn test, so they run on
                    // whatever values seisOFoS holds even with seismic off.
                    if (WallStructureRef.seisOFoS.Eccentricity_Pae_S1a >= 0 && Math.Round(WallStructureRef.seisOFoS.Eccentricity_Pae_S1a, 2) > ed_mcdcs)
                        return false;
                    if (WallStructureRef.seisOFoS.Eccentricity_Pir_S1a >= 0 && Math.Round(WallStructureRef.seisOFoS.Eccentricity_Pir_S1a, 2) > ed_mcdcs)
                        return false;
                }
            }
            // Reached for a single block, or when no ratio exceeded its limit.
            return true;
        }

        /// <summary>
        /// Static ratios, and with seismic the seismic ratios, are checked against their wall limit
        /// first, then against their base limit. The first exceedance returns false.
        /// </summary>
        public virtual bool EccentricityAtFoundationLevel()
        {
            //ed = External design criteria
            double ed_mc = WallStructureRef.IFoS.Eccentricity;
            // The Wall limits are the first set of limits and the suffix-less ones the second, as
            // the summary describes.
            double ed_mcdc = WallStructureRef.IFoS.EccentricityWall;
            double ed_mcdcs = WallStructureRef.seisIFoS.EccentricityWall;
            double ed_mcs = WallStructureRef.seisIFoS.Eccentricity;
            // Every comparison here rounds to two places and lets negative ratios pass. The F
            // ratios come from EccentricityLoads run with Calc_Levelpd set.
            if (WallStructureRef.OFoS.Eccentricity_S1aF >= 0 && Math.Round(WallStructureRef.OFoS.Eccentricity_S1aF, 2) > ed_mcdc)
                return false;
            else if (WallStructureRef.OFoS.Eccentricity_S1bF >= 0 && Math.Round(WallStructureRef.OFoS.Eccentricity_S1bF, 2) > ed_mcdc)
                return false;
            else
            {
                //Current Wall Block check (Seismic)
                if (WallStructureRef.Seismic.SeismicOn == true)
                {
                    // Seismic F ratios are compared with the seismic wall limit.
                    if (WallStructureRef.seisOFoS.Eccentricity_S1aF >= 0 && Math.Round(WallStructureRef.seisOFoS.Eccentricity_S1aF, 2) > ed_mcdcs)
                        return false;
                    if (WallStructureRef.seisOFoS.Eccentricity_S1bF >= 0 && Math.Round(WallStructureRef.seisOFoS.Eccentricity_S1bF, 2) > ed_mcdcs)
                        return false;
                }

                //Base of wall check (Static)
                if (WallStructureRef.OFoS.Eccentricity_S1aF >= 0 && Math.Round(WallStructureRef.OFoS.Eccentricity_S1aF, 2) > ed_mc)
                    return false;
                else if (WallStructureRef.OFoS.Eccentricity_S1bF >= 0 && Math.Round(WallStructureRef.OFoS.Eccentricity_S1bF, 2) > ed_mc)
                    return false;
                else
                {
                    //Current Wall Block check (Seismic)
                    if (WallStructureRef.Seismic.SeismicOn == true)
                    {
                        // Seismic F ratios are compared again, this time with the seismic base
                        // limit.
                        if (WallStructureRef.seisOFoS.Eccentricity_S1aF >= 0 && Math.Round(WallStructureRef.seisOFoS.Eccentricity_S1aF, 2) > ed_mcs)
                            return false;
                        if (WallStructureRef.seisOFoS.Eccentricity_S1bF >= 0 && Math.Round(WallStructureRef.seisOFoS.Eccentricity_S1bF, 2) > ed_mcs)
                            return false;
                    }
                    // Every comparison passed.
                    return true;
                }
            }
        }
        /// <summary>
        /// Recomputes the eccentricity loads and then picks the checks. What EccentricityLoads
        /// writes depends on GlobalVar.Calc_Levelpd, so the same method serves the base-of-block
        /// pass and the foundation pass in Calculate.
        /// </summary>
        public override bool CalcEccentricity()
        {
            //Seismic Eccentricity Results; LRFD graviy method LRFD  v1.04 ---------------------------------------------------
            EccentricityLoads();
            // When Routines.GT(Ht, DesignHt) holds, only the multi-block check below runs.
            // Otherwise the base-of-block check runs, followed by the foundation-level check when
            // a leveling pad is calculated.
            if (Routines.Routines.GT(WallStructureRef.Geometry.Ht, WallStructureRef.Geometry.DesignHt))
            {
                // With a single block this branch checks nothing and the method returns true at
                // the end.
                if (WallStructureRef.WallBlocks.Count > 1)
                {
                    //Base of wall check (service)
                    if (WallStructureRef.OFoS.Eccentricity_S1a < 0 && WallStructureRef.OFoS.Eccentricity_S1b < 0)
                        return true;
                    else
                    {
                        // Static ratios use the rounded value against IFoS.EccentricityWall; the
                        // seismic ratios below use seisIFoS.Eccentricity.
                        if (WallStructureRef.OFoS.Eccentricity_S1a >= 0 && Math.Round(WallStructureRef.OFoS.Eccentricity_S1a, 2) >
                                WallStructureRef.IFoS.EccentricityWall)
                            return false;
                        else if (WallStructureRef.OFoS.Eccentricity_S1b >= 0 && Math.Round(WallStructureRef.OFoS.Eccentricity_S1b, 2) >
                            WallStructureRef.IFoS.EccentricityWall)
                            return false;
                        else
                        {
                            //Base of wall check (Seismic)
                            if (WallStructureRef.Seismic.SeismicOn == true)
                            {
                                if (WallStructureRef.seisOFoS.Eccentricity_S1a >= 0 && Math.Round(
                                        WallStructureRef.seisOFoS.Eccentricity_S1a, 2) > WallStructureRef.seisIFoS.Eccentricity)
                                    return false;
                                else if (WallStructureRef.seisOFoS.Eccentricity_S1b >= 0 && Math.Round(
                                    WallStructureRef.seisOFoS.Eccentricity_S1b, 2) > WallStructureRef.seisIFoS.Eccentricity)
                                    return false;

                                //Seismic Pie and Pir inclusion
                                if (WallStructureRef.seisOFoS.Eccentricity_Pae_S1a >= 0 && Math.Round(
                                        WallStructureRef.seisOFoS.Eccentricity_Pae_S1a, 2) > WallStructureRef.seisIFoS.Eccentricity)
                                    return false;

                                // After this comparison, falling through means all seismic checks
                                // passed and the method returns true.
                                if (WallStructureRef.seisOFoS.Eccentricity_Pir_S1a >= 0 && Math.Round(
                                        WallStructureRef.seisOFoS.Eccentricity_Pir_S1a, 2) > WallStructureRef.seisIFoS.Eccentricity)
                                    return false;
                            }
                        }
                    }
                }
            }
            else
            {
                // Eccentricity at base of blocks
                if (EccentricityAtBaseOfBlocks() == false)
                    return false;

                // Eccentricity at foundation level
                if (Routines.Routines.GetCalcLevelingPad(WallStructureRef))
                {
                    // The method's result is then the foundation-level check alone. Without a
                    // leveling pad, the method returns true once the block check passes.
                    return EccentricityAtFoundationLevel();
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the bearing factors and factored resistance for the S1b case, computes bearing
        /// pressures, and stores the ratio of resistance to pressure. A ratio below 1 fails. The F
        /// eccentricities it reads must already be set by EccentricityLoads under Calc_Levelpd.
        /// </summary>
        public override bool CalcBearing(double baseLength)
        {
            //Local vars
            bool passFlag = true;
            // The factors computed below are read back through the GetResultsData results, so
            // these steps must run before CalcQnForS1b.
            Results results = Routines.Routines.GetResultsData(WallStructureRef);
            int count = WallStructureRef.WallBlocks.Count - 1;

            //Calc Bearing Factors
            CalcBearingFactors(results);

            //Calculate width for Meyerhoff analysis
            Double depthEmbed = GetWallEmbedment();
            double dee_q = depthEmbed;

            double baseWidth = baseLength;
            // pad_width is used only as the second argument to CalcShapeFactors.
            double pad_width = 10 * baseWidth;

            //Calc Shape Factors
            CalcShapeFactors(baseWidth, pad_width);

            //Depth Correction factors
            DepthCorrectionFactor(depthEmbed, baseWidth);

            //Calc Modified Factors
            CalcModifiedBearingFactors();

            //Water Correction Factors
            WaterCorrectionFactor(depthEmbed, baseWidth);
            // A concrete pad takes the foundation-level S1b eccentricity for the resistance width.
            // Any other pad type takes the base-of-block eccentricity.
            if (this.WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete)
                CalcQnForS1b(depthEmbed, GetMyerhoffWidth(baseWidth, WallStructureRef.OFoS.EccLRFD_S1bF, WallStructureRef.Geometry.LpThickness));
            else
                CalcQnForS1b(depthEmbed, GetMyerhoffWidth(baseWidth, WallStructureRef.OFoS.EccLRFD_S1b, WallStructureRef.Geometry.LpThickness));

                //Calculate the soil bearing
                if (Routines.Routines.GetCalcLevelingPad(WallStructureRef))
                {
                    // Pressure is the foundation vertical total divided by the width from
                    // GetMyerhoffWidth. For example, 120 over a width of 1.2 gives 100.
                    WallStructureRef.BearingLRFD_S1b = results.SumVFndnLRFD_S1B / GetMyerhoffWidth(baseWidth,
                    WallStructureRef.OFoS.EccLRFD_S1bF, WallStructureRef.Geometry.LpThickness);
                    WallStructureRef.BearingLRFD_Service = results.SumVFndnLRFD_Service / GetMyerhoffWidth(baseWidth,
                                                              WallStructureRef.OFoS.EccLRFD_ServiceF, WallStructureRef.Geometry.LpThickness);
                }
                else
                {
                    // The S1b pressure uses the base-of-block vertical total, while the Service
                    // pressure still uses the foundation vertical total.
                    WallStructureRef.BearingLRFD_S1b = results.SumVLRFD_S1b / GetMyerhoffWidth(baseWidth, 
                        WallStructureRef.OFoS.EccLRFD_S1b, WallStructureRef.Geometry.LpThickness);
                    WallStructureRef.BearingLRFD_Service = results.SumVFndnLRFD_Service / GetMyerhoffWidth(baseWidth,
                    WallStructureRef.OFoS.EccLRFD_Service, WallStructureRef.Geometry.LpThickness);
                }

                //Save Factor of Saftey
                WallStructureRef.OFoS.BearingLRFD_S1b = WallStructureRef.QnS1b / WallStructureRef.BearingLRFD_S1b;

                // For example, a resistance of 117 over a pressure of 100 gives 1.17 and passes,
                // while 90 over 100 gives 0.9 and fails.
                if (WallStructureRef.OFoS.BearingLRFD_S1b < 1)
                    passFlag = false;

            //Check seismic check
            if (WallStructureRef.Seismic.SeismicOn == true)
            {
                // Seismic bearing writes its ratios into seisOFoS, and only the S1b seismic ratio
                // decides the flag. The return value is not used.
                CalcBearingSeismic(baseWidth, WallStructureRef.Geometry.LpThickness, depthEmbed, WallStructureRef.OFoS.BearingLRFD_S1b,
                    WallStructureRef.BearingLRFD_Service);

                // When seismic is on, a static failure recorded above still stands, because
                // passFlag is only ever set to false here.
                if (WallStructureRef.seisOFoS.BearingLRFD_S1b < 1)
                    passFlag = false;
            }
            else
                passFlag = !(WallStructureRef.OFoS.BearingLRFD_S1b < 1);

            return passFlag;
        }

        /// <summary>
        /// Factored resistance combines a cohesion term, a depth term and a width term, each with
        /// water factors, then multiplies by the first bearing resistance factor.
        /// </summary>
        private void CalcQnForS1b(double pad_depth, double myerhoffWidth)
        {
            Results results = Routines.Routines.GetResultsData(WallStructureRef);

            // For example, Coh 0, depth 0.5, Gamma 18, Nqm 10 and Cwq 1 give a depth term of 90.
            // Width 1.0, Ngm 10 and unit factors give 0.5·18·1.0·10 = 90. The total 180 times a
            // factor of 0.65 gives 117.
            WallStructureRef.QnS1b = (WallStructureRef.FoundationSoil.Coh * results.Ncm) +
                (pad_depth * WallStructureRef.FoundationSoil.Gamma * results.Nqm * results.Cwq) +
                0.5 * WallStructureRef.FoundationSoil.Gamma * myerhoffWidth * results.Ngm * results.DepthCorrectionFactor * results.Cwg;

            //Apply Resistance Factor for bearing
            WallStructureRef.QnS1b *= WallStructureRef.Factors.RfGbr[0];
        }

        /// <summary>
        /// Computes seismic resistances for S1b and Service from widths reduced by twice the
        /// seismic eccentricity, then seismic pressures, and stores their ratios in seisOFoS.
        /// </summary>
        private double CalcBearingSeismic(double pad_width, double pad_depth, double depthEmbedment, double bearingS1b, double bearingService)
        {
            double SFactor = 0;
            Results results = Routines.Routines.GetResultsData(WallStructureRef);
            double width;

            if (WallStructureRef.Seismic.SeismicOn == true)
            {
                //Apply resistance Factor
                if (WallStructureRef.FoundationSoil.AllowableBearing > 0)
                {
                    //Allowable bearing (-) = infinite; (0) = not used; (+) = allowable bearing.
                    WallStructureRef.FoundationSoil.AllowableBearingSeis = WallStructureRef.FoundationSoil.AllowableBearing
                        / WallStructureRef.Factors.RfGbr[0] * WallStructureRef.Factors.RfGbr[1];
                }

                double widthPie;
                double widthPir;
                // A positive eccentricity e reduces the last block's length L to L − 2e; zero or a
                // negative e leaves L unchanged. For example, L 1.5 with e 0.2 gives 1.1.
                if (WallStructureRef.seisOFoS.EccLRFD_Pae_S1b > 0)
                    widthPie = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Length - 2 * 
                        WallStructureRef.seisOFoS.EccLRFD_Pae_S1b;
                else
                    widthPie = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Length;

                if (WallStructureRef.seisOFoS.EccLRFD_Pir_S1b > 0)
                    widthPir = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Length - 2 * 
                        WallStructureRef.seisOFoS.EccLRFD_Pir_S1b;
                else
                    widthPir = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Length;
                // The smaller of the Pae and Pir widths sets the water correction factors that the
                // resistance formulas below read.
                width = Math.Min(widthPie, widthPir);

                // This overwrites the water factors computed in CalcBearing with values for the
                // seismic width.
                WaterCorrectionFactor(depthEmbedment, width);

                // The width variable is reused for the S1b case. With a positive eccentricity the
                // pad thickness is added before subtracting 2e; for example, 1.5 + 0.15 − 0.4 =
                // 1.25.
                if (WallStructureRef.seisOFoS.EccLRFD_S1b > 0)
                    widthPie = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Length + WallStructureRef.Geometry.LpThickness -
                        2 * WallStructureRef.seisOFoS.EccLRFD_S1b;
                else
                    widthPie = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Length;

                // Water factors Cwq and Cwg apply only when water is on. The depth term uses
                // pad_depth plus the embedment, and the sum is scaled by the second RfBr factor.
                if (WallStructureRef.Geometry.Water == true)
                    WallStructureRef.QnsS1b = (((WallStructureRef.FoundationSoil.Coh * WallStructureRef.ResultData.Ncm) +
                        (pad_depth + depthEmbedment) * WallStructureRef.FoundationSoil.Gamma * WallStructureRef.ResultData.Nqm * WallStructureRef.ResultData.Cwq +
                      0.5 * WallStructureRef.FoundationSoil.Gamma * widthPie * WallStructureRef.ResultData.Ngm *
                      WallStructureRef.ResultData.Cwg)) * WallStructureRef.Factors.RfBr[1];
                else
                    WallStructureRef.QnsS1b = (((WallStructureRef.FoundationSoil.Coh * WallStructureRef.ResultData.Ncm +
                        (pad_depth + depthEmbedment) * WallStructureRef.FoundationSoil.Gamma * WallStructureRef.ResultData.Nqm) +
                          0.5 * WallStructureRef.FoundationSoil.Gamma * widthPie * WallStructureRef.ResultData.Ngm)) * WallStructureRef.Factors.RfBr[1];

                // The Service width is reduced by the seismic Service eccentricity only, with no
                // pad thickness added.
                if (WallStructureRef.seisOFoS.EccLRFD_Service > 0)
                    width = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Length - 2 * WallStructureRef.seisOFoS.EccLRFD_Service;
                else
                    width = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Length;

                // The Service resistance always includes the water factors and uses the third RfBr
                // factor.
                WallStructureRef.QnsService = (((WallStructureRef.FoundationSoil.Coh * WallStructureRef.ResultData.Ncm) +
                                                  (pad_depth + depthEmbedment) * WallStructureRef.FoundationSoil.Gamma * WallStructureRef.ResultData.Nqm * WallStructureRef.ResultData.Cwq +
                                                  0.5 * WallStructureRef.FoundationSoil.Gamma * width * WallStructureRef.ResultData.Ngm * WallStructureRef.ResultData.Cwg)) * WallStructureRef.Factors.RfBr[2];

                //Set Qns equal to allowable bearing
                if (WallStructureRef.FoundationSoil.AllowableBearingSeis > 0)
                {
                    // A positive seismic allowable bearing replaces both computed resistances.
                    WallStructureRef.QnsS1b = WallStructureRef.FoundationSoil.AllowableBearingSeis;
                    WallStructureRef.QnsService = WallStructureRef.FoundationSoil.AllowableBearingSeis;
                }

                // A concrete pad at least LvlPadLimit thick takes its width from the pad's bottom
                // corner points and the foundation-level eccentricities.
                if (WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete && WallStructureRef.Geometry.LpThickness >= GlobalVar.Preferences.LvlPadLimit)
                {
                    // For example, corners at 0 and 1.5, e 0.2 and a pad depth of 0.15 give 1.5 −
                    // 0.4 + 0.15 = 1.25. A vertical total of 100 then gives a pressure of 80.
                    WallStructureRef.sBearingLRFD_S1b = WallStructureRef.ResultData.SumVsFndnLRFD_S1b /
                                                (WallStructureRef.GeoPts.BottomBackLvlPd.X - WallStructureRef.GeoPts.BottomFrontLvlPd.X -
                                                (2 * WallStructureRef.OFoS.EccLRFD_S1bF) + pad_depth);

                    WallStructureRef.sBearingLRFD_Service = WallStructureRef.ResultData.SumVsFndnLRFD_Service /
                                                          (WallStructureRef.GeoPts.BottomBackLvlPd.X - WallStructureRef.GeoPts.BottomFrontLvlPd.X -
                                                           (2 * WallStructureRef.OFoS.EccLRFD_ServiceF) + pad_depth);
                }
                else
                {
                    // Otherwise the width starts from BottomBack.X and uses the base-of-block
                    // eccentricities, while the numerator is still the foundation seismic total.
                    WallStructureRef.sBearingLRFD_S1b = WallStructureRef.ResultData.SumVsFndnLRFD_S1b /
                                                    (WallStructureRef.GeoPts.BottomBack.X - (2 * WallStructureRef.OFoS.EccLRFD_S1b) + pad_depth);

                    WallStructureRef.sBearingLRFD_Service = WallStructureRef.ResultData.SumVsFndnLRFD_Service /
                                                          (WallStructureRef.GeoPts.BottomBack.X - (2 * WallStructureRef.OFoS.EccLRFD_Service) + pad_depth);
                }

                // A ratio below 1 makes CalcBearing fail.
                WallStructureRef.seisOFoS.BearingLRFD_S1b = WallStructureRef.QnsS1b / WallStructureRef.sBearingLRFD_S1b;
                WallStructureRef.seisOFoS.BearingLRFD_Service = WallStructureRef.QnsService / WallStructureRef.sBearingLRFD_Service;
            }
            return SFactor;
        }
        /// <summary>
        /// Rebuilds soil blocks, earth forces, weights, centroids, lever arms, moments and sums, in
        /// dependency order, for the current geometry and flags. Unlike Calculate, it does not call
        /// CalcSeismicPa.
        /// </summary>
        public override void SetEarthPressures()
        {
            CydaZo.Routines.Routines.AddSoilBlocks(WallStructureRef);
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
        /// Runs the full design check and returns true only when sliding, eccentricity and bearing
        /// all pass. The foundation pass temporarily changes GlobalVar.Calc_Levelpd, pad geometry
        /// points and, in one path, DesignHt.
        /// </summary>
        public override bool Calculate(TCalcMode calcMode, WallStructure wallStructure)
        {
            //Variable declarations
            bool passFlag = true;
            bool pf_sld = true;
            bool pf_sld2 = true;
            bool pf_ecc = true;
            bool pf_ecc2 = true;
            bool pf_bear = true;
            double baseWidth;
            // Clearing the flag first makes the first CalcEccentricity below compute base-of-block
            // values.
            GlobalVar.Calc_Levelpd = false;

            // Set Section
            CalcInitialize(this.Section, WallStructureRef);

            //Do calculation
            CalcGeometry(WallStructureRef.Geometry.DesignHt);

            // Weights must exist before CalcSeismicPa, and the centroid, moment and sum steps
            // after it depend on their predecessors.
            CydaZo.Routines.Routines.AddSoilBlocks(WallStructureRef);
            CalcEarthForces(WallStructureRef);
            CalcWeights();


            // CalcSeismicPa() runs here so that Udead, W1 would not depend on changes in Kea.
            if (WallStructureRef.Seismic.SeismicOn == true)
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

            // ----- Sliding AND Eccentricity Calculations ------
            // At Base of Blocks
            pf_sld = CalcSliding();
            // These base-of-block results stand unless a foundation path below replaces them.
            pf_ecc = this.CalcEccentricity();

            // The foundation-level pass runs only when the design height reaches the wall height,
            // both rounded to two decimals, and the top-of-wall check is off. GTE compares after
            // rounding, so a design height of 3.004 against a height of 3.00 still qualifies.
            if (this.WallStructureRef.WallBlocks.Count > 0 && Routines.Routines.GTE(Math.Round(WallStructureRef.Geometry.DesignHt, 2), Math.Round(WallStructureRef.Geometry.Ht, 2)) && !GlobalVar.CheckTopOfWall)
            {
                // From here EccentricityLoads writes F-suffixed fields, and
                // GetCalcLevelingPad-dependent checks read them.
                GlobalVar.Calc_Levelpd = true;
                // Starts as the last block's length. The concrete branch replaces it with the last
                // block of the Section's last wall structure.
                baseWidth = this.WallStructureRef.WallBlocks[this.WallStructureRef.WallBlocks.Count - 1].Length;

                // With a gravel pad, both sliding and eccentricity flags are replaced by their
                // foundation-level results.
                if (this.WallStructureRef.LevelingPad == LevelingPdTypes.lpGravel)
                {
                    // At Foundation Level
                    SetEarthPressures();
                    // CalcEccentricity runs before CalcBearing because bearing reads the F
                    // eccentricities it writes.
                    pf_ecc = this.CalcEccentricity();
                    pf_bear = this.CalcBearing(baseWidth);

                    pf_sld = this.CalcSlidingAtBaseBlock();
                    // The check at the base of the pad runs unless the SlidingOnFoundation
                    // preference is false.
                    if (GlobalVar.Preferences.SlidingOnFoundation != false)
                        pf_sld2 = this.CalcSlidingAtBaseOfLevelingPad();
                }
                else if (this.WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete)
                {
                    // A pad at least LvlPadLimit thick gets its bottom corner points set here; a
                    // thinner pad only has its face angle set.
                    if (WallStructureRef.Geometry.LpThickness >= GlobalVar.Preferences.LvlPadLimit)
                    {
                        baseWidth = this.Section.WallStructures[this.Section.WallStructures.Count - 1].WallBlocks[this.Section.WallStructures[this.Section.WallStructures.Count - 1].WallBlocks.Count - 1].Length;
                        this.WallStructureRef.GeoPts.BottomFrontLvlPd.Y = (float)(-this.WallStructureRef.Geometry.LpThickness);

                        // Math.Cos and Math.Sin take Tilt in radians. For example, front X 0, rear
                        // width 0.15, tilt 0 and base 1.2 give a back X of 1.35 and a back Y equal
                        // to the front Y, −LpThickness.
                        this.WallStructureRef.GeoPts.BottomBackLvlPd.X = (float)(this.WallStructureRef.GeoPts.BottomFront.X + this.WallStructureRef.Geometry.LpWidthRear + Math.Cos(this.WallStructureRef.Geometry.Tilt) * baseWidth);

                        this.WallStructureRef.GeoPts.BottomBackLvlPd.Y = (float)(this.WallStructureRef.GeoPts.BottomFrontLvlPd.Y - Math.Sin(this.WallStructureRef.Geometry.Tilt) * (baseWidth + this.WallStructureRef.Geometry.LpWidthFront + this.WallStructureRef.Geometry.LpWidthRear));

                        this.WallStructureRef.ExternalEP_lvlpad.FFaceAngle = SetFaceAngle("External", true);
                    }
                    else
                    {
                        // A thinner pad sets the face angle on ExternalEP rather than
                        // ExternalEP_lvlpad.
                        baseWidth = this.Section.WallStructures[this.Section.WallStructures.Count - 1].WallBlocks[this.Section.WallStructures[this.Section.WallStructures.Count - 1].WallBlocks.Count - 1].Length;
                        this.WallStructureRef.ExternalEP.FFaceAngle = SetFaceAngle("External", true);
                    }

                    //Use Forces at bottom of Pad
                    if (GlobalVar.Preferences.ForcesToBaseOfConcretePad)
                    {
                        // This sets the same pad corners as the thick-pad path, whatever the pad
                        // thickness.
                        this.WallStructureRef.GeoPts.BottomFrontLvlPd.Y = (float)(-this.WallStructureRef.Geometry.LpThickness);
                        this.WallStructureRef.GeoPts.BottomBackLvlPd.X = (float)(this.WallStructureRef.GeoPts.BottomFront.X + this.WallStructureRef.Geometry.LpWidthRear + Math.Cos(this.WallStructureRef.Geometry.Tilt) * baseWidth);
                        this.WallStructureRef.GeoPts.BottomBackLvlPd.Y = (float)(this.WallStructureRef.GeoPts.BottomFrontLvlPd.Y - Math.Sin(this.WallStructureRef.Geometry.Tilt) * (baseWidth + this.WallStructureRef.Geometry.LpWidthFront + this.WallStructureRef.Geometry.LpWidthRear));
                        this.WallStructureRef.ExternalEP_lvlpad.FFaceAngle = SetFaceAngle("External", true);
                        // The pad earth pressure uses the wall height plus the pad thickness; for
                        // example, 3.0 + 0.3 gives 3.3.
                        this.WallStructureRef.ExternalEP_lvlpad.FLocalHeight = WallStructureRef.Geometry.Ht + WallStructureRef.Geometry.LpThickness;
                        // From here the design height includes the pad thickness.
                        // SetEarthPressuresAtLevelingPad and the pad checks below see the taller
                        // height, which is then restored. For example, a height of 3.0 with a 0.3 pad gives 3.3.
                        double designHt = this.WallStructureRef.Geometry.DesignHt;
                        this.WallStructureRef.Geometry.DesignHt = WallStructureRef.Geometry.Ht + WallStructureRef.Geometry.LpThickness;

                        // Sliding, eccentricity and bearing here all read the sums rebuilt at the
                        // taller design height.
                        SetEarthPressuresAtLevelingPad();
                        pf_sld2 = CalcSlidingAtBaseOfLevelingPad();
                        pf_ecc2 = this.CalEccentricityAtLevelingPad();
                        pf_bear = this.CalcBearing(baseWidth);
                        this.WallStructureRef.Geometry.DesignHt = designHt;
                    }
                    else
                    {
                        // Without the pad forces preference, the earth pressure uses the wall
                        // height alone and the normal sequence is rebuilt.
                        WallStructureRef.ExternalEP.FLocalHeight = WallStructureRef.Geometry.Ht;
                        SetEarthPressures();
                        pf_ecc2 = this.CalEccentricityAtLevelingPad();
                        pf_sld2 = CalcSlidingAtBaseOfLevelingPad();
                        pf_bear = this.CalcBearing(baseWidth);
                    }
                }
                // Clearing the flag before rebuilding leaves ResultData holding values computed
                // with the flag cleared.
                GlobalVar.Calc_Levelpd = false;
                // reset the changed values

                SetEarthPressures();
            }

            #region Some last minute changes

            //Check for other failure conditions and overwrite design check flag
            passFlag = pf_sld;
            // Together these steps give passFlag the logical AND of all six flags. For example,
            // passing sliding with a failed pad eccentricity returns false.
            if (passFlag == true && pf_sld2 == false)
            {
                passFlag = false;
            }
            if (passFlag == true && (pf_ecc == false || pf_ecc2 == false))
            {
                passFlag = false;
            }
            if (passFlag == true && pf_bear == false)
            {
                passFlag = false;
            }
            #endregion //Some last minute changes
            return passFlag;
        }

        /// <summary>
        /// Same sequence as SetEarthPressures, with CalcInitialize added between AddSoilBlocks and
        /// CalcEarthForces so the section is set up again for the pad pass.
        /// </summary>
        public override void SetEarthPressuresAtLevelingPad()
        {
            CydaZo.Routines.Routines.AddSoilBlocks(WallStructureRef);
            CalcInitialize(this.Section, WallStructureRef);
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
        /// Runs the base layout first, then FinishLayout on its results.
        /// </summary>
        public override void Layout(TCalcMode calc)
        {
            base.Layout(calc);

            FinishLayout();
        }
        #endregion //Methods
    }
}

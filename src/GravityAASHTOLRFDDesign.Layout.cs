/*
 * Merges the per-stage results held in Section.WallStructures into the single summary
 * Section.WallStructure, and decides whether a wall's base eccentricity is within its limit.
 * FinishLayout copies geometry, factors, bearing and pressure data from the last entry. It then
 * calls SearchForLowestFactors, which scans every entry for the lowest overturning, pullout and
 * sliding factors and the largest internal eccentricity, and writes them into the summary.
 * CalEccentricityAtLevelingPad works on WallStructureRef instead. It turns summed moments and
 * vertical forces into eccentricities and ratios over the base width, clamps some of them to zero,
 * and returns true when they are inside IFoS.Eccentricity.
 */
using System;
using System.Linq;

namespace CydaZo
{
    public partial class GravityAASHTOLRFDDesign : GravityAASHTO96
    {
        /// <summary>
        /// Needs at least one entry in Section.WallStructures, because i is Count - 1 and is used
        /// as an index. The order of steps matters. Seismic is copied before
        /// SearchForLowestFactors, which branches on the summary's SeismicOn. OFoS is copied before
        /// the search, so the minimums the search writes into OFoS are not overwritten.
        /// </summary>
        public override void FinishLayout()
        {
            int i = Section.WallStructures.Count - 1;

            CopySoilBlocksLevelingPad();

            Section.WallStructure.GeoPts.Copy(Section.WallStructures[i].GeoPts);

            // The empty catch swallows any exception from either copy. If the OFoS copy throws,
            // the seisOFoS copy is skipped and the summary keeps its earlier values.
            try 
            {
                Section.WallStructure.OFoS.Copy(Section.WallStructures[i].OFoS);
                Section.WallStructure.seisOFoS.Copy(Section.WallStructures[i].seisOFoS);
            }
            catch { }

            Section.WallStructure.Seismic.Copy(Section.WallStructures[i].Seismic);
            Section.WallStructure.seisOFoS.SlidingPirFndn = Section.WallStructures[i].seisOFoS.SlidingPirFndn;
            Section.WallStructure.seisOFoS.SlidingPaeFndn = Section.WallStructures[i].seisOFoS.SlidingPaeFndn;

            Section.WallStructure.Bearing = Section.WallStructures[i].Bearing;
            Section.WallStructure.BearingLRFD_S1b = Section.WallStructures[i].BearingLRFD_S1b ;
            Section.WallStructure.BearingLRFD_Service = Section.WallStructures[i].BearingLRFD_Service ;
            Section.WallStructure.AppliedBearingS1b = Section.WallStructures[i].AppliedBearingS1b;
            Section.WallStructure.BearingService = Section.WallStructures[i].BearingService;
            Section.WallStructure.sBearing = Section.WallStructures[i].sBearing;
            Section.WallStructure.sBearing = Section.WallStructures[i].sBearing;
            Section.WallStructure.QnS1b = Section.WallStructures[i].QnS1b;
            Section.WallStructure.QnsS1b = Section.WallStructures[i].QnsS1b;
            Section.WallStructure.Qns_Pae_S1b = Section.WallStructures[i].Qns_Pae_S1b;
            Section.WallStructure.Qns_Pir_S1b = Section.WallStructures[i].Qns_Pir_S1b;
            Section.WallStructure.sBearingLRFD_Pae_S1b = Section.WallStructures[i].sBearingLRFD_Pae_S1b;
            Section.WallStructure.sBearingLRFD_Pir_S1b = Section.WallStructures[i].sBearingLRFD_Pir_S1b;
            Section.WallStructure.ExternalEP.Copy(Section.WallStructures[i].ExternalEP);
            Section.WallStructure.ExternalEP_lvlpad.Copy(Section.WallStructures[i].ExternalEP_lvlpad);
            Section.WallStructure.LevelingPadSoil.Copy(Section.WallStructures[i].LevelingPadSoil);

            Section.WallStructure.ResultData = Section.WallStructures[i].ResultData;
            Section.WallStructure.ResultData_LvlPd = Section.WallStructures[i].ResultData_LvlPd;
            Section.WallStructure.ExternalEP.FPpassiveWall = Section.WallStructures[i].ExternalEP.FPpassiveWall;
            Section.WallStructure.GeoPts.Copy(Section.WallStructures[i].GeoPts);

            // Runs after the block copies above, so the OFoS minimums it stores stay in place.
            // Eccentricity and bearing values are then re-taken from the last entry below.
            SearchForLowestFactors();

            // Section.WallStructures.Count - 1 is the same index as i. These eccentricity, bearing
            // and Qn values reflect the last entry, not a search over all entries.
            Section.WallStructure.OFoS.Eccentricity_S1a = Section.WallStructures[Section.WallStructures.Count - 1].OFoS.Eccentricity_S1a;
            Section.WallStructure.OFoS.Eccentricity_S1b = Section.WallStructures[Section.WallStructures.Count - 1].OFoS.Eccentricity_S1b;
            Section.WallStructure.OFoS.Eccentricity_Service = Section.WallStructures[Section.WallStructures.Count - 1].OFoS.Eccentricity_Service ;
            Section.WallStructure.BearingLRFD_S1b = Section.WallStructures[Section.WallStructures.Count - 1].BearingLRFD_S1b;
            Section.WallStructure.BearingLRFD_Service = Section.WallStructures[Section.WallStructures.Count - 1].BearingLRFD_Service;

            Section.WallStructure.sBearingLRFD_S1b = Section.WallStructures[Section.WallStructures.Count - 1].sBearingLRFD_S1b;
            Section.WallStructure.sBearingLRFD_Service = Section.WallStructures[Section.WallStructures.Count - 1].sBearingLRFD_Service ;
            Section.WallStructure.QnS1b = Section.WallStructures[Section.WallStructures.Count - 1].QnS1b;
            Section.WallStructure.QnService = Section.WallStructures[Section.WallStructures.Count - 1].QnService;

            // Gr_Overturning receives the minimum over all entries found by
            // SearchForLowestFactors, while Overturning receives only the last entry's
            // Gr_Overturning. For entries 2.1, 1.8 and 2.5, Gr_Overturning becomes 1.8 and
            // Overturning becomes 2.5.
            Section.WallStructure.OFoS.Gr_Overturning = Section.WallStructure.OFoS.OverturningMin;
            Section.WallStructure.OFoS.Overturning = Section.WallStructures[i].OFoS.Gr_Overturning;
            Section.WallStructure.Geometry.DesignHt = Section.WallStructures[i].Geometry.DesignHt;
            Section.WallStructure.HingeHeight = Section.WallStructures[i].HingeHeight;
            // Runs only when the last entry has blocks, and it passes the summary's own
            // Geometry.Ht, not the entry's.
            if (Section.WallStructures[i].WallBlocks.Count > 0)
            {
                CalcGeometry(Section.WallStructure.Geometry.Ht);
            }
            // Assigned after CalcGeometry, so the last entry's BackHt is what remains when the
            // method returns.
            Section.WallStructure.Geometry.BackHt = Section.WallStructures[i].Geometry.BackHt ;
        }

        /// <summary>
        /// Makes one pass over every entry and tracks running minimums that start at 1000. A value
        /// at or above 1000 never lowers the sentinel. With seismic on, it tracks SlidingPae and
        /// SlidingPir and also sets each entry's seisOFoS.Sliding to the smaller of its own two
        /// values. With seismic off, it tracks only positive OFoS.Sliding values. A second pass
        /// then finds the largest EccMaxInternal.
        /// </summary>
        public override void SearchForLowestFactors()
        {
            int i = this.Section.WallStructures.Count - 1;
            // If there are no entries, or every value is 1000 or more, the summary receives 1000
            // for that factor.
            double nOverturningMin = 1000.0d;
            double nSlidingMin = 1000.0d;
            double nSlidingPaeMin = 1000.0d;
            double nSlidingPirMin = 1000.0d;
            double nPulloutMin = 1000.0d;
            for (int j = 0; j < this.Section.WallStructures.Count; j++)
            {
                if (Section.WallStructures[j].OFoS.Gr_Overturning < nOverturningMin)
                {
                    nOverturningMin = Section.WallStructures[j].OFoS.Gr_Overturning;
                }
                if (Section.WallStructures[j].OFoS.Pullout < nPulloutMin)
                {
                    nPulloutMin = Section.WallStructures[j].OFoS.Pullout;
                }
                // The branch depends on the summary's SeismicOn, which FinishLayout copies from
                // the last entry, not on each entry's own flag.
                if (Section.WallStructure.Seismic.SeismicOn)
                {
                    if (Section.WallStructures[j].seisOFoS.SlidingPae < nSlidingMin)
                    {
                        nSlidingMin = Section.WallStructures[j].seisOFoS.SlidingPae;
                    }
                    this.Section.WallStructure.seisOFoS.SlidingPae = nSlidingMin;

                    if (Section.WallStructures[j].seisOFoS.SlidingPir < nSlidingPirMin)
                    {
                        nSlidingPirMin = Section.WallStructures[j].seisOFoS.SlidingPir;
                    }
                    this.Section.WallStructure.seisOFoS.SlidingPir = nSlidingPirMin;
                    Section.WallStructures[j].seisOFoS.Sliding = System.Math.Min(Section.WallStructures[j].seisOFoS.SlidingPae, Section.WallStructures[j].seisOFoS.SlidingPir);
                }
                else if (Section.WallStructures[j].OFoS.Sliding < nSlidingMin)
                {
                    // Zero and negative sliding factors are skipped. For values 0, 1.6 and 1.4,
                    // nSlidingMin ends at 1.4.
                    if (Section.WallStructures[j].OFoS.Sliding > 0) nSlidingMin = Section.WallStructures[j].OFoS.Sliding;
                }

                // Under the LRFD method, every entry except the last takes EccMaxInternal from its
                // Eccentricity_S1a. The last entry keeps whatever EccMaxInternal it already had.
                if (j < this.Section.WallStructures.Count-1)
                {
                    
                        if (Routines.Routines.IsLRFDMethod(this.Section))
                        {
                            Section.WallStructures[j].OFoS.EccMaxInternal = Section.WallStructures[j].OFoS.Eccentricity_S1a;
                        }
                   


                }

            }
            this.Section.WallStructure.OFoS.OverturningMin = nOverturningMin;
            this.Section.WallStructure.OFoS.Pullout = nPulloutMin;
            // SlidingBase and SlidingFndn are not minimized; both are taken from the last entry.
            this.Section.WallStructure.OFoS.SlidingBase = Section.WallStructures[i].OFoS.SlidingBase;
            this.Section.WallStructure.OFoS.SlidingFndn = Section.WallStructures[i].OFoS.SlidingFndn ;
            // Combines the two seismic minimums. A lowest SlidingPae of 1.3 and a lowest
            // SlidingPir of 1.1 give a seismic Sliding of 1.1.
            if (Section.WallStructure.Seismic.SeismicOn)
                this.Section.WallStructure.seisOFoS.Sliding = System.Math.Min(nSlidingMin, nSlidingPirMin);
            // Outside seismic mode, neither nSlidingPirMin nor nSlidingPaeMin is lowered from
            // 1000. The result is therefore nSlidingMin, capped at 1000.
            if (!Section.WallStructure.Seismic.SeismicOn) 
            { 
                this.Section.WallStructure.OFoS.Sliding = System.Math.Min(nSlidingMin, nSlidingPirMin);
                this.Section.WallStructure.OFoS.Sliding = System.Math.Min(this.Section.WallStructure.OFoS.Sliding, nSlidingPaeMin);
            }
            // Starting from 0 means negative EccMaxInternal values never win, so the summary's
            // value is at least 0. The loop reuses i as its counter.
            this.Section.WallStructure.OFoS.EccMaxInternal = 0;
            for (i=0; i < this.Section.WallStructures.Count; i++)
            {
            if (Section.WallStructures[i].OFoS.EccMaxInternal > this.Section.WallStructure.OFoS.EccMaxInternal)
                {
                    this.Section.WallStructure.OFoS.EccMaxInternal = Section.WallStructures[i].OFoS.EccMaxInternal;
                }
            }
        }

        /// <summary>
        /// CalcBaseReactions runs first, before the sums are read from results. Each eccentricity
        /// is the resisting moment plus the driving moment, divided by the vertical force. The
        /// ratio forms divide that by the base width.
        /// </summary>
        public override bool CalEccentricityAtLevelingPad()
        {
            CalcBaseReactions();
            bool flag = false;
            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);
            int num2 = this.WallStructureRef.WallBlocks.Count - 1;

            // With a leveling pad, the base width is LpWidth + LpWidthFront + LpWidthRear. For
            // example, 2.0 + 0.5 + 0.5 = 3.0, so an eccentricity of 0.45 gives a ratio of 0.15.
            if (Routines.Routines.GetCalcLevelingPad(this.WallStructureRef))
            {
                // on leveling pad make eccentricity on the leveling pad
                WallStructureRef.OFoS.EccLRFD_S1aF = (results.SumMomReCLRFD_S1a + results.SumMomDrCLRFD_S1a) / results.SumVFndnLRFD_S1AEcc;
                WallStructureRef.OFoS.Eccentricity_S1aF = WallStructureRef.OFoS.EccLRFD_S1aF / (this.WallStructureRef.Geometry.LpWidth + WallStructureRef.Geometry.LpWidthFront + WallStructureRef.Geometry.LpWidthRear);

                WallStructureRef.OFoS.EccLRFD_S1bF = (results.SumMomReCLRFD_S1b + results.SumMomDrCLRFD_S1b) / results.SumVFndnLRFD_S1B;
                WallStructureRef.OFoS.Eccentricity_S1bF = WallStructureRef.OFoS.EccLRFD_S1bF / (WallStructureRef.Geometry.LpWidth + WallStructureRef.Geometry.LpWidthFront + WallStructureRef.Geometry.LpWidthRear);

                WallStructureRef.OFoS.EccLRFD_ServiceF = (results.SumMomReCLRFD_Service + results.SumMomDrCLRFD_Service) / results.SumVFndnLRFD_Service;
                WallStructureRef.OFoS.Eccentricity_ServiceF = WallStructureRef.OFoS.EccLRFD_ServiceF / (WallStructureRef.Geometry.LpWidth + WallStructureRef.Geometry.LpWidthFront + WallStructureRef.Geometry.LpWidthRear);
                // With no leveling pad, or a pad thinner than the preference LvlPadLimit, the
                // no-surcharge value uses SumMomDrCLRFD_S1a; a thicker pad uses SumMomDrLRFD_S1a.
                if (((WallStructureRef.LevelingPad == 0) || (WallStructureRef.Geometry.LpThickness < GlobalVar.Preferences.LvlPadLimit)))
                {
                    WallStructureRef.OFoS.EccentricityNoSurcharge = (results.SumMomReCLRFD_S1a + results.SumMomDrCLRFD_S1a) / results.SumVFndnLRFD_S1AEcc;
                }
                else
                {
                    WallStructureRef.OFoS.EccentricityNoSurcharge = (results.SumMomReCLRFD_S1a + results.SumMomDrLRFD_S1a) / results.SumVFndnLRFD_S1AEcc;
                }

            }
            else
            {
                // Without a leveling pad, the width is the length of the last block in WallBlocks.
                // The S1a vertical force here is SumVLRFD_S1aEcc instead of SumVFndnLRFD_S1AEcc.
                WallStructureRef.OFoS.EccLRFD_S1aF = (results.SumMomReCLRFD_S1a  + results.SumMomDrCLRFD_S1a) / results.SumVLRFD_S1aEcc;
                WallStructureRef.OFoS.Eccentricity_S1aF = WallStructureRef.OFoS.EccLRFD_S1aF / this.WallStructureRef.WallBlocks[num2].Length;

                WallStructureRef.OFoS.EccLRFD_S1bF = (results.SumMomReCLRFD_S1b + results.SumMomDrCLRFD_S1b) / results.SumVFndnLRFD_S1B;
                WallStructureRef.OFoS.Eccentricity_S1bF = WallStructureRef.OFoS.EccLRFD_S1bF / this.WallStructureRef.WallBlocks[num2].Length;

                WallStructureRef.OFoS.EccLRFD_ServiceF = (results.SumMomReCLRFD_Service + results.SumMomDrCLRFD_Service) / results.SumVFndnLRFD_Service;
                WallStructureRef.OFoS.Eccentricity_ServiceF = WallStructureRef.OFoS.EccLRFD_ServiceF / this.WallStructureRef.WallBlocks[num2].Length;
                WallStructureRef.OFoS.EccentricityNoSurcharge = (results.SumMomReCLRFD_S1a + results.SumMomDrCLRFD_S1a) / results.SumVLRFD_S1aEcc;
            }

            // Only Eccentricity_S1aF and EccentricityNoSurcharge are clamped to zero; the S1b and
            // Service ratios keep their sign.
            if (WallStructureRef.OFoS.Eccentricity_S1aF < 0)
            {
                WallStructureRef.OFoS.Eccentricity_S1aF = 0;
                
            }
            if (WallStructureRef.OFoS.EccentricityNoSurcharge < 0)
            {
                WallStructureRef.OFoS.EccentricityNoSurcharge = 0;

            }

            if (WallStructureRef.Seismic.SeismicOn)
            {
                // Any exception from reading the bottom block falls to the catch. The catch sets
                // the two seismic ratios to zero when the Pir ratio is not positive.
                try
                {
                    WallStructureRef.seisOFoS.Eccentricity_Pae_S1aF = WallStructureRef.seisOFoS.EccLRFD_Pae_S1a / this.WallStructureRef.WallBlocks[num2].Length;
                    WallStructureRef.seisOFoS.Eccentricity_Pir_S1aF = WallStructureRef.seisOFoS.EccLRFD_Pir_S1a / this.WallStructureRef.WallBlocks[num2].Length;
                }
                catch
                {
                    if (WallStructureRef.seisOFoS.Eccentricity_Pir_S1aF <= 0)
                    {
                        WallStructureRef.seisOFoS.Eccentricity_Pae_S1aF = 0;
                    }
                    if (WallStructureRef.seisOFoS.Eccentricity_Pir_S1aF <= 0)
                    {
                        WallStructureRef.seisOFoS.Eccentricity_Pir_S1aF = 0;
                    }
                }
                // The seismic test sets flag only for walls with more than one block and at least
                // one positive seismic ratio. It passes when both ratios are at or below
                // IFoS.Eccentricity.
                if (WallStructureRef.WallBlocks.Count > 1)
                {
                    if ((WallStructureRef.seisOFoS.Eccentricity_Pae_S1aF > 0) || (WallStructureRef.seisOFoS.Eccentricity_Pir_S1aF > 0))
                    {
                        flag = (WallStructureRef.seisOFoS.Eccentricity_Pae_S1aF <= WallStructureRef.IFoS.Eccentricity) && (WallStructureRef.seisOFoS.Eccentricity_Pir_S1aF <= WallStructureRef.IFoS.Eccentricity);
                    }
                }
            }

 
            // If the seismic test did not pass, the static S1a ratio decides. It uses a strict
            // less-than: a ratio of 0.15 against a limit of 0.25 returns true, but a ratio equal
            // to the limit does not.
            if (!flag)
            {
                if (WallStructureRef.OFoS.Eccentricity_S1aF < WallStructureRef.IFoS.Eccentricity)
                {
                    flag = true;
                }
            }

            return flag;
        }


    }
}

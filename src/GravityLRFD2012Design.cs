/*
 * Specialises the AASHTO LRFD gravity-wall design for the 2012 method. The constructor tags the
 * section, and SetupSeismic derives two seismic horizontal coefficients from acceleration.
 * EccentricityLoads fills the OFoS and seisOFoS records from the moment and vertical-load sums in
 * the shared Results data. It works first at the base block and, for concrete pads, also at the
 * pad base. CalcEccentricity refreshes those lever arms, turns them into ratios of base width,
 * clamps negatives and picks a limit by wall height and pad type. CalcBearing keeps the inherited
 * result and, with seismic on, adds a seismic allowable bearing and a water correction.
 */
using System;

namespace CydaZo
{
    public class GravityLRFD2012Design : GravityAASHTOLRFDDesign
    {
        public GravityLRFD2012Design(Section section)
            : base(section)
        {
            // Set after the base constructor runs, so this value is what the Section holds once
            // construction ends.
            this.Section.DesignMethod = TDesignMethod.AASHTO_LRFD_2012;
        }
        public override void SetupSeismic()
        {
            // Base setup runs first, and the two coefficients below are written after it.
            base.SetupSeismic();
            // Below 1.0 displacement the full acceleration is kept, otherwise it is halved. For
            // example, acceleration 0.4 with displacement 2.0 gives FKhext 0.2.
            if (WallStructureRef.Seismic.Displacement < 1.0)
                WallStructureRef.Seismic.FKhext = (WallStructureRef.Seismic.Acceleration);
            else 
                WallStructureRef.Seismic.FKhext = (WallStructureRef.Seismic.Acceleration / 2.00);
            // FKh_global is half the acceleration whatever the displacement.
            WallStructureRef.Seismic.FKh_global = (WallStructureRef.Seismic.Acceleration / 2.00);
        }
        public override void EccentricityLoads()
        {
            // Block-base values are always computed. The pad-base step runs only for concrete
            // pads, so otherwise the F-suffixed fields are not written here.
            CalcEccentricLoadsAtBaseOfBlock();
            if (WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete)
                CalcEccentricLoadsAtBaseOfLevelingPad();
        }
        private void CalcEccentricLoadsAtBaseOfBlock()
        {
            // Calculate Eccentricity, E for Check on Page "Overturning Factors of Safety -1"
            Results Flex = CydaZo.Routines.Routines.GetResultsData(WallStructureRef);
            int CalcBlockNo =
                CydaZo.Routines.Routines.GetBaseIndex(WallStructureRef);
            // Each eccentricity is the sum of resisting and driving moments over the vertical load
            // sum, e.g. moments 2.0 and 4.0 over 10.0 give 0.6. S1a divides by the Ecc-specific
            // vertical sum, while S1b and Service divide by the plain sums.
            WallStructureRef.OFoS.EccLRFD_S1a = ((Flex.SumMomReCLRFD_S1a + Flex.SumMomDrCLRFD_S1a)
                / Flex.SumVLRFD_S1aEcc);
            WallStructureRef.OFoS.EccLRFD_S1b = ((Flex.SumMomReCLRFD_S1b + Flex.SumMomDrCLRFD_S1b)
                / Flex.SumVLRFD_S1b);
            WallStructureRef.OFoS.EccLRFD_Service = ((Flex.SumMomReCLRFD_Service + Flex.SumMomDrCLRFD_Service)
                / Flex.SumVLRFD_Service);
            // Dividing by the length of the block at the base index turns the lever arm into a
            // ratio of base width: 0.6 over a 3.0 length gives 0.2.
            WallStructureRef.OFoS.Eccentricity_S1a = WallStructureRef.OFoS.EccLRFD_S1a
                / WallStructureRef.WallBlocks[CalcBlockNo].Length; // <- Block U 
            WallStructureRef.OFoS.Eccentricity_S1b = WallStructureRef.OFoS.EccLRFD_S1b
                / WallStructureRef.WallBlocks[CalcBlockNo].Length;  // <- Block U 
            WallStructureRef.OFoS.Eccentricity_Service = WallStructureRef.OFoS.EccLRFD_Service
                / WallStructureRef.WallBlocks[CalcBlockNo].Length;  // <- Block U 
            if (WallStructureRef.Seismic.SeismicOn == true)
            {
                // A double divided by zero gives infinity or NaN rather than throwing, so the
                // catch reacts to exceptions such as an out-of-range block index or a null
                // reference. It then zeroes only the S1a ratio.
                try
                {
                    WallStructureRef.seisOFoS.EccLRFD_Pae_S1a = ((Flex.SumMomReCSLRFD_Pae_S1a + Flex.SumMomDrCSLRFD_Pae_S1a)
                        / Flex.SumVsLRFD_Pae_S1aEcc);
                    WallStructureRef.seisOFoS.EccLRFD_Pir_S1a = ((Flex.SumMomReCSLRFD_Pir_S1a + Flex.SumMomDrCSLRFD_Pir_S1a)
                        / Flex.SumVsLRFD_Pir_S1aEcc);
                    WallStructureRef.seisOFoS.Eccentricity_Pae_S1a = WallStructureRef.seisOFoS.EccLRFD_Pae_S1a
                        / WallStructureRef.WallBlocks[CalcBlockNo].Length;  // <- Block U
                    WallStructureRef.seisOFoS.Eccentricity_Pir_S1a = WallStructureRef.seisOFoS.EccLRFD_Pir_S1a
                        / WallStructureRef.WallBlocks[CalcBlockNo].Length; // <- Block U
                    // The larger of the Pae and Pir ratios becomes the overall seismic
                    // eccentricity. The S1b step below assigns it again from the S1b pair.
                    WallStructureRef.seisOFoS.Eccentricity = Math.Max(WallStructureRef.seisOFoS.Eccentricity_Pae_S1a, WallStructureRef.seisOFoS.Eccentricity_Pir_S1a);

                    WallStructureRef.seisOFoS.EccLRFD_Pae_S1b = ((Flex.SumMomReCSLRFD_Pae_S1b + Flex.SumMomDrCSLRFD_Pae_S1b)
                        / Flex.SumVsLRFD_Pae_S1bEcc);
                    WallStructureRef.seisOFoS.EccLRFD_Pir_S1b = ((Flex.SumMomReCSLRFD_Pir_S1b + Flex.SumMomDrCSLRFD_Pir_S1b)
                        / Flex.SumVsLRFD_Pir_S1bEcc);
                    WallStructureRef.seisOFoS.Eccentricity_Pae_S1b = WallStructureRef.seisOFoS.EccLRFD_Pae_S1b
                        / WallStructureRef.WallBlocks[CalcBlockNo].Length;  // <- Block U
                    WallStructureRef.seisOFoS.Eccentricity_Pir_S1b = WallStructureRef.seisOFoS.EccLRFD_Pir_S1b
                        / WallStructureRef.WallBlocks[CalcBlockNo].Length; // <- Block U
                    WallStructureRef.seisOFoS.Eccentricity = Math.Max(WallStructureRef.seisOFoS.Eccentricity_Pae_S1b, WallStructureRef.seisOFoS.Eccentricity_Pir_S1b);
                }
                catch
                {
                    WallStructureRef.seisOFoS.Eccentricity_S1a = 0;
                }
            }
        }
        // LRFD Rev
        private void CalcEccentricLoadsAtBaseOfLevelingPad()
        {
            double BlockWidth;
            Results Flex = CydaZo.Routines.Routines.GetResultsData(WallStructureRef);
            // When GetCalcLevelingPad is true, the width spans the last block plus the pad's front
            // and rear widths, e.g. 4.0 + 0.5 + 0.5 = 5.0. Otherwise it is the last block's length
            // alone.
            if (CydaZo.Routines.Routines.GetCalcLevelingPad(WallStructureRef) == true)
            {
                BlockWidth = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Length + WallStructureRef.Geometry.LpWidthFront + WallStructureRef.Geometry.LpWidthRear;
            }
            else
            {
                BlockWidth = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Length;
            }
            // These use the same moment sums as at the block base, but divide by the foundation
            // vertical sums (SumVFndn...) to give the lever arm at the pad base.
            WallStructureRef.OFoS.EccLRFD_S1aF = ((Flex.SumMomReCLRFD_S1a + Flex.SumMomDrCLRFD_S1a)
                / Flex.SumVFndnLRFD_S1AEcc);
            WallStructureRef.OFoS.EccLRFD_S1bF = ((Flex.SumMomReCLRFD_S1b + Flex.SumMomDrCLRFD_S1b)
                / Flex.SumVFndnLRFD_S1B);
            WallStructureRef.OFoS.EccLRFD_ServiceF = ((Flex.SumMomReCLRFD_Service + Flex.SumMomDrCLRFD_Service)
                / Flex.SumVFndnLRFD_Service);
            WallStructureRef.OFoS.Eccentricity_S1aF = WallStructureRef.OFoS.EccLRFD_S1aF / BlockWidth;
            WallStructureRef.OFoS.Eccentricity_S1bF = WallStructureRef.OFoS.EccLRFD_S1bF / BlockWidth;
            WallStructureRef.OFoS.Eccentricity_ServiceF = WallStructureRef.OFoS.EccLRFD_ServiceF / BlockWidth;

            if (WallStructureRef.Seismic.SeismicOn == true)
            {
                try
                {
                    // Only S1a seismic values are formed at the pad base; no S1b counterparts are
                    // set here.
                    WallStructureRef.seisOFoS.EccLRFD_Pae_S1aF = ((Flex.SumMomReCSLRFD_Pae_S1a + Flex.SumMomDrCSLRFD_Pae_S1a)
                        / Flex.SumVsFndnLRFD_Pae_S1aEcc);
                    WallStructureRef.seisOFoS.EccLRFD_Pir_S1aF = ((Flex.SumMomReCSLRFD_Pir_S1a + Flex.SumMomDrCSLRFD_Pir_S1a)
                        / Flex.SumVsFndnLRFD_Pir_S1aEcc);
                    WallStructureRef.seisOFoS.Eccentricity_Pae_S1aF = WallStructureRef.seisOFoS.EccLRFD_Pae_S1aF / BlockWidth;
                    WallStructureRef.seisOFoS.Eccentricity_Pir_S1aF = WallStructureRef.seisOFoS.EccLRFD_Pir_S1aF / BlockWidth;
                }
                catch
                {
                    WallStructureRef.seisOFoS.Eccentricity_S1a = 0;
                }
            }
        }
        public override bool CalcEccentricity()
        {
            // Starts as failing, and only the limit comparisons below can set it true.
            bool PassesEccentricity = false;

            // Refreshes the EccLRFD values read below, so it must run before the ratios are
            // formed.
            EccentricityLoads();
            // CalcBlockNoB is the last block in WallBlocks, while CalcBlockNo comes from
            // GetBaseIndex, and the two may differ.
            int CalcBlockNoB = WallStructureRef.WallBlocks.Count - 1;
            int CalcBlockNo = Routines.Routines.GetBaseIndex(WallStructureRef);

            if (Routines.Routines.GetCalcLevelingPad(WallStructureRef) == true)
            {
                // With a pad, Eccentricity takes the unscaled S1a lever arm. The S1a and S1b
                // ratios keep the values set during EccentricityLoads.
                WallStructureRef.OFoS.Eccentricity = WallStructureRef.OFoS.EccLRFD_S1a;
                if (WallStructureRef.LevelingPad == LevelingPdTypes.lpGravel ||
                    WallStructureRef.Geometry.LpThickness < Util.ft_mt(1.0))
                {
                    // Both branches divide the S1b lever arm by the last block's length.
                    WallStructureRef.OFoS.EccentricityNoSurcharge = WallStructureRef.OFoS.EccLRFD_S1b
                        / WallStructureRef.WallBlocks[CalcBlockNoB].Length;
                }
                else
                {
                    WallStructureRef.OFoS.EccentricityNoSurcharge = WallStructureRef.OFoS.EccLRFD_S1b
                        / WallStructureRef.WallBlocks[CalcBlockNoB].Length;
                }
            }
            else
            {
                // Without a pad, the ratios are formed again over the base-index block, with the
                // same arithmetic as CalcEccentricLoadsAtBaseOfBlock.
                WallStructureRef.OFoS.Eccentricity_S1a = WallStructureRef.OFoS.EccLRFD_S1a
                    / WallStructureRef.WallBlocks[CalcBlockNo].Length;
                WallStructureRef.OFoS.Eccentricity_S1b = WallStructureRef.OFoS.EccLRFD_S1b
                    / WallStructureRef.WallBlocks[CalcBlockNo].Length;
            }

            // Negative ratios are clamped to zero before any limit comparison.
            if (WallStructureRef.OFoS.Eccentricity_S1a < 0.0)
                WallStructureRef.OFoS.Eccentricity_S1a = 0.0;
            if (WallStructureRef.OFoS.Eccentricity_S1b < 0.0)
                WallStructureRef.OFoS.Eccentricity_S1b = 0.0;

            if (WallStructureRef.Seismic.SeismicOn == true)
            {
                try
                {
                    // Seismic ratios are redone over the last block's length and replace those
                    // formed over the base-index block. The seisOFoS EccLRFD_S1a and EccLRFD_S1b
                    // values are read as already stored.
                    WallStructureRef.seisOFoS.Eccentricity_S1a = WallStructureRef.seisOFoS.EccLRFD_S1a
                        / WallStructureRef.WallBlocks[CalcBlockNoB].Length;
                    WallStructureRef.seisOFoS.Eccentricity_S1b = WallStructureRef.seisOFoS.EccLRFD_S1b
                        / WallStructureRef.WallBlocks[CalcBlockNoB].Length;
                    WallStructureRef.seisOFoS.Eccentricity_Pae_S1a = WallStructureRef.seisOFoS.EccLRFD_Pae_S1a
                        / WallStructureRef.WallBlocks[CalcBlockNoB].Length;
                    WallStructureRef.seisOFoS.Eccentricity_Pir_S1a = WallStructureRef.seisOFoS.EccLRFD_Pir_S1a
                        / WallStructureRef.WallBlocks[CalcBlockNoB].Length;
                    WallStructureRef.seisOFoS.Eccentricity_Pae_S1b = WallStructureRef.seisOFoS.EccLRFD_Pae_S1b
                        / WallStructureRef.WallBlocks[CalcBlockNoB].Length;
                    WallStructureRef.seisOFoS.Eccentricity_Pir_S1b = WallStructureRef.seisOFoS.EccLRFD_Pir_S1b
                        / WallStructureRef.WallBlocks[CalcBlockNoB].Length;
                }
                catch
                {
                    // On failure the Pae and Pir S1a ratios are set to zero, so they pass the
                    // seismic comparison whenever EccentricityWall is not negative.
                    WallStructureRef.seisOFoS.Eccentricity_Pae_S1a = 0.0;
                    if (WallStructureRef.seisOFoS.Eccentricity_Pae_S1a < 0.0)
                        WallStructureRef.seisOFoS.Eccentricity_Pae_S1a = 0.0;
                    WallStructureRef.seisOFoS.Eccentricity_Pir_S1a = 0.0;
                    if (WallStructureRef.seisOFoS.Eccentricity_Pir_S1a < 0.0)
                        WallStructureRef.seisOFoS.Eccentricity_Pir_S1a = 0.0;
                }
            }

            // Walls whose DesignHt is less than Ht per Routines.LT are held to
            // IFoS.EccentricityWall. Other walls choose their limit by pad type.
            if (Routines.Routines.LT(WallStructureRef.Geometry.DesignHt, WallStructureRef.Geometry.Ht))
            {
                if (WallStructureRef.OFoS.Eccentricity_S1a >= 0)
                    if (WallStructureRef.OFoS.Eccentricity_S1a <= WallStructureRef.IFoS.EccentricityWall)
                        PassesEccentricity = true;
                if (WallStructureRef.Seismic.SeismicOn == true)
                {
                    // Seismic checks run only once the static check has passed, and then Pae and
                    // Pir must each not exceed EccentricityWall. For example, a limit of 0.25 with
                    // Pae 0.2 and Pir 0.3 fails.
                    if ((PassesEccentricity == true) && (WallStructureRef.seisOFoS.Eccentricity_Pae_S1a >= 0
                        || WallStructureRef.seisOFoS.Eccentricity_Pir_S1a >= 0))
                    {
                        if (WallStructureRef.seisOFoS.Eccentricity_Pae_S1a > WallStructureRef.IFoS.EccentricityWall)
                            PassesEccentricity = false;
                        if (PassesEccentricity == true)
                        {
                            if (WallStructureRef.seisOFoS.Eccentricity_Pir_S1a > WallStructureRef.IFoS.EccentricityWall)
                                PassesEccentricity = false;
                        }
                    }
                }
            }
            else
            {
                if (WallStructureRef.OFoS.Eccentricity_S1a >= 0)
                {
                    // Gravel pads, or pads thinner than Util.ft_mt(1.0), are held to
                    // IFoS.Eccentricity, and other pads to IFoS.EccentricityWall. No seismic check
                    // is made on this path.
                    if (WallStructureRef.LevelingPad == LevelingPdTypes.lpGravel ||
                        WallStructureRef.Geometry.LpThickness < Util.ft_mt(1.0))
                    {
                        if (PassesEccentricity == false)
                            if (WallStructureRef.OFoS.Eccentricity_S1a <= WallStructureRef.IFoS.Eccentricity)
                                PassesEccentricity = true;
                    }
                    else
                    {
                        if (PassesEccentricity == false)
                            if (WallStructureRef.OFoS.Eccentricity_S1a <= WallStructureRef.IFoS.EccentricityWall)
                                PassesEccentricity = true;
                    }
                }
            }
            return PassesEccentricity;
        }
        /// <summary>
        /// Returns the base check's result.
        /// </summary>
        public override bool CalcBearing(double baseLength)
        {
            bool PassesBearing;
            // The inherited bearing result is returned unchanged; the seismic steps below only
            // update stored values.
            PassesBearing = base.CalcBearing(baseLength);

            if (WallStructureRef.Seismic.SeismicOn == true)
            {
                if (WallStructureRef.FoundationSoil.AllowableBearing > 0)
                {
                    // Skipped when AllowableBearing is zero or negative, which leaves
                    // AllowableBearingSeis as it was. Example: 300 / RfGbr[0] of 0.5 × RfGbr[1] of
                    // 0.6 = 360.
                    WallStructureRef.FoundationSoil.AllowableBearingSeis = WallStructureRef.FoundationSoil.AllowableBearing
                        / WallStructureRef.Factors.RfGbr[0] * WallStructureRef.Factors.RfGbr[1];
                }

                double EmbedDepth;
                double BaseWidth;
                int CalcBlockNo = WallStructureRef.WallBlocks.Count - 1;
                double LvlPadThick = WallStructureRef.Geometry.LpThickness;
                // The ZeroEmbedment preference forces a zero embedment depth for the water
                // correction.
                if (GlobalVar.Preferences.ZeroEmbedment)
                    EmbedDepth = 0.0;
                else
                    EmbedDepth = WallStructureRef.Geometry.Embed;
                // Gravel pads and pads thinner than LvlPadLimit widen the base by the pad
                // thickness, e.g. a 3.0 block with 0.3 thickness gives 3.3. Thicker non-gravel
                // pads add the front and rear pad widths instead.
                if (WallStructureRef.LevelingPad == LevelingPdTypes.lpGravel)
                {
                    BaseWidth = WallStructureRef.WallBlocks[CalcBlockNo].Length + LvlPadThick;
                }
                else if (WallStructureRef.Geometry.LpThickness >= GlobalVar.Preferences.LvlPadLimit)
                {
                    BaseWidth = WallStructureRef.WallBlocks[CalcBlockNo].Length +
                        WallStructureRef.Geometry.LpWidthFront + WallStructureRef.Geometry.LpWidthRear;
                }
                else
                {
                    BaseWidth = WallStructureRef.WallBlocks[CalcBlockNo].Length + LvlPadThick;
                }

                // Called only with seismic on, after the seismic allowable bearing has been
                // updated.
                WaterCorrectionFactor(EmbedDepth, BaseWidth);
            }
            return PassesBearing;
        }
    }
}

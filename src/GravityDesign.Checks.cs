/*
 * Sliding, eccentricity and bearing checks for a gravity wall, each turning sums from
 * Routines.Routines.GetResultsData into output factors of safety on WallStructureRef.OFoS (static)
 * and seisOFoS (seismic) and comparing them with the required IFoS and seisIFoS values.
 * CalcSliding picks a sliding plane from the wall geometry, leveling pad and preferences, then
 * calls the static and seismic sliding methods for that plane. CalcBaseReactions rebuilds
 * geometry, forces and moments before CalEccentricityAtLevelingPad reads them. CalcBearing must
 * run after an eccentricity method, because its reduced width uses OFoS.Eccentricity and
 * seisOFoS.Eccentricity. The bearing steps run in a fixed order, and later steps read factors that
 * earlier steps wrote through their own GetResultsData calls.
 */
using System;
using System.Linq;

namespace CydaZo
{
    public partial class GravityDesign : WallDesign
    {
        //******************************************* CalcSliding *******************************************
        public virtual bool CalcSliding()
        {
            //Determine location for sliding analysis
            bool success = true;
            // Foundation sliding is not computed in this method, so with the preference off its
            // factor is pinned at 100.
            if (GlobalVar.Preferences.SlidingOnFoundation == false)
                this.WallStructureRef.OFoS.SlidingFndn = 100;

            // Three planes: inside the wall when DesignHt is below Ht by Routines.LT; otherwise
            // the base of the blocks, reached by the same calls whether or not the pad is concrete
            // or the preference is set.
            if (Routines.Routines.LT(this.WallStructureRef.Geometry.DesignHt, this.WallStructureRef.Geometry.Ht))//Slide in the wall
            {
                // Any failing check clears success, but later checks still run so every factor on
                // OFoS and seisOFoS gets written.
                if (this.CalcSlidingInWall() == false) success = false;//Sliding in the Wall

                //Following code is to check sliding in the wall if seismic loading  is active. 
                if (this.WallStructureRef.Seismic.SeismicOn)
                {
                    if (this.CalcSlidingForSeismicBlockBlock() == false)
                        success = false; //Sliding in the wall for seismic loading
                }
            }
            else if (this.WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete || GlobalVar.Preferences.SlidingOnFoundation)
            {
                // Writes both OFoS.SlidingBase and OFoS.Sliding, so the reported sliding factor is
                // the one at the block base.
                if (this.CalcSlidingAtBaseBlock() == false)
                {
                    success = false;//Sliding at Base of Block
                }

                //Following code is to check sliding in the wall if seismic loading  is active. 
                if (this.WallStructureRef.Seismic.SeismicOn)//Sliding for Seismic Loading
                {
                    if (this.CalcSlidingForSeismicBlockLevelingPad() == false)
                        success = false;
                }
            }
            else//Sliding at base of FillMaterial
            {
                if (this.CalcSlidingAtBaseBlock() == false) success = false;//Check sliding at base of FillMaterial

                //Following code is to check sliding in the wall if seismic loading  is active. 
                if (this.WallStructureRef.Seismic.SeismicOn)//Sliding for Seismic Loading
                {
                    if (this.CalcSlidingForSeismicBlockLevelingPad() == false)
                        success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Static sliding between courses: resistance is 0.8 times the vertical load plus the
        /// interface intercept, less the Horiz[23] term, divided by SumForcesDr.
        /// </summary>
        public virtual bool CalcSlidingInWall()
        {
            //Get a copy of global variables
            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);

            //Local variables
            bool success = true;
            double intercept_m = 0;
            double wall_rf = 0.8;

            // If UltraBlock, interface intercept = Intercept_M * Blocks.Count
            // For other modular products, intercept = Intercept_M
            if (this.WallStructureRef.BlkVendor == "UltraBlock" || this.WallStructureRef.BlkVendor == "Ecology Block")
            {
                // For these two vendors the intercept scales with the number of blocks in the last
                // WallBlocks entry; for example Intercept_M 2.0 with 3 blocks gives 6.0.
                intercept_m = this.WallStructureRef.WallBlocks[(this.WallStructureRef.WallBlocks.Count - 1)].Intercept_M * this.WallStructureRef.WallBlocks[(this.WallStructureRef.WallBlocks.Count - 1)].Blocks.Count;
            }
            else
            {
                intercept_m = this.WallStructureRef.WallBlocks[(this.WallStructureRef.WallBlocks.Count - 1)].Intercept_M;
            }

            //Horiz[23] subtracts the injected earth pressure at interface
            if (this.WallStructureRef.WallBlocks[(this.WallStructureRef.WallBlocks.Count - 1)].Blocks[0].HollowUnit)
            {
                // Hollow units drop 0.2 of Vert[0] before applying 0.8; for example SumV 100 and
                // Vert[0] 40 give (100 - 8) * 0.8 = 73.6, plus an intercept of 6 gives 79.6.
                results.SumForcesRe = (results.SumV - 0.2 * results.Vert[0]) * wall_rf + intercept_m;
            }
            else
            {
                results.SumForcesRe = (results.SumV) * wall_rf + intercept_m;
            }

            results.SumForcesRe -= results.Horiz[23];

            // No guard on SumForcesDr; with doubles a zero driving force gives infinity or NaN
            // instead of an exception.
            this.WallStructureRef.OFoS.Sliding = results.SumForcesRe / results.SumForcesDr;

            if (this.WallStructureRef.Seismic.SeismicOn)
            {
                // The seismic result sets success first, so a seismic failure fails the check even
                // when the static factor passes.
                success = this.CalcSlidingForSeismicBlockBlock();
            }

            // A factor equal to the required IFoS.Sliding passes; only a strictly smaller one
            // fails.
            if (!success || this.WallStructureRef.OFoS.Sliding < this.WallStructureRef.IFoS.Sliding)
                success = false;

            return success;
        }

        //**************************************** CalcSlidingAtBaseBlock() *******************************
        public virtual bool CalcSlidingAtBaseBlock()
        {
            // Static sliding at the base of the blocks, using a friction coefficient that depends
            // on pad type, pad thickness and wall tilt.
            bool success = true;
            //Use the appropriate friction factor
            double fndnPhi = this.WallStructureRef.LevelingPadSoil.Phi;
            // Below Util.ft_mt(0.25) of pad the foundation soil's Phi replaces the leveling pad
            // soil's Phi in the friction term.
            if (this.WallStructureRef.Geometry.LpThickness < Util.ft_mt(0.25))
            {
                fndnPhi = this.WallStructureRef.FoundationSoil.Phi;
            }

            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);
            EarthPressure epsFM_fndn_ext = Routines.Routines.GetEarthPressureExternal(this.WallStructureRef);

            // The coefficient from GetLevelingPadInteractionCoefficient is either a user friction
            // factor or a plain interaction factor, and it is turned into friction here.
            double rf = this.GetLevelingPadInteractionCoefficient();

            if (this.WallStructureRef.FoundationSoil.UseFrictionFactors == false)
            {
                // A gravel pad without user friction factors multiplies the interaction factor by
                // tan(Phi); for example 0.8 * tan(36°) = 0.8 * 0.7265 ≈ 0.581. Concrete pads keep
                // 0.6 with no tan term.
                if (this.WallStructureRef.LevelingPad == LevelingPdTypes.lpGravel) rf *= System.Math.Tan(fndnPhi);
            }

            // At a tilt of Util.Radians(2) or more the coefficient is forced to 1, which also
            // overrides a user friction factor and the tan(Phi) product above.
            if (this.WallStructureRef.Geometry.Tilt >= Util.Radians(2))
            {
                rf = 1;
            }

            // Fill weight plus block weight add back to SumV, so both branches resist with SumV *
            // rf minus Horiz[23].
            if (this.WallStructureRef.WallBlocks[(this.WallStructureRef.WallBlocks.Count - 1)].HollowUnit) //If Fillmaterial Filled blocks
            {
                double Depth = 1 * this.WallStructureRef.WallBlocks[(this.WallStructureRef.WallBlocks.Count - 1)].Length;
                double Height_M = this.WallStructureRef.WallBlocks[(this.WallStructureRef.WallBlocks.Count - 1)].Blocks[0].Height_M;
                double FillMaterial_Area = this.WallStructureRef.WallBlocks[(this.WallStructureRef.WallBlocks.Count - 1)].Concrete_Vol / Height_M;
                double FillMaterial_Weight = results.SumV - results.Vert[0];
                double Blocks_Weight = results.Vert[0];
                results.SumForcesRe = (FillMaterial_Weight + Blocks_Weight) * rf;
                results.SumForcesRe -= results.Horiz[23];
            }
            else
            {
                results.SumForcesRe = (results.SumV) * rf;
                results.SumForcesRe -= results.Horiz[23];
            }
            // Passive resistance in front of the wall is added only when the CkbPassiveDepth
            // preference is set.
            if (GlobalVar.Preferences.CkbPassiveDepth)
            {
                results.SumForcesRe += epsFM_fndn_ext.CalcPpWall(this.WallStructureRef, false);
            }
            // The base factor also overwrites OFoS.Sliding, replacing any in-wall value written
            // earlier.
            this.WallStructureRef.OFoS.SlidingBase = results.SumForcesRe / results.SumForcesDr;
            this.WallStructureRef.OFoS.Sliding = this.WallStructureRef.OFoS.SlidingBase;

            if (this.WallStructureRef.OFoS.SlidingBase < this.WallStructureRef.IFoS.Sliding)
                success = false;

            return success;
        }

        /// <summary>
        /// Returns the user FrictionFactors when enabled; otherwise 0.8 for gravel, 0.7 when the
        /// first WallBlocks entry is SRW, 1 when tilt exceeds Util.Radians(2), and 0.6 for any pad
        /// that is not gravel.
        /// </summary>
        public virtual double GetLevelingPadInteractionCoefficient()
        {
            double getRf = 0;
            double rf = 0;

            if (this.WallStructureRef.FoundationSoil.UseFrictionFactors)
            {
                getRf = this.WallStructureRef.FoundationSoil.FrictionFactors;
            }
            else
            {
                if (this.WallStructureRef.LevelingPad == LevelingPdTypes.lpGravel)
                {
                    rf = 0.8;
                    // SRW walls use interaction factor = 0.7 
                    if (this.WallStructureRef.WallBlocks[0].IsSRW)
                    {
                        rf = 0.7;
                    }
                    // The tilt test comes after the SRW test, so a steep tilt gives 1 even for SRW
                    // units.
                    if (this.WallStructureRef.Geometry.Tilt > Util.Radians(2)) rf = 1;
                    getRf = rf;
                }
                else
                {
                    getRf = 0.6;
                }
            }

            return getRf;
        }

        /// <summary>
        /// Static sliding through the foundation soil below the leveling pad, resisted by friction
        /// on SumV1, cohesion and passive pressure.
        /// </summary>
        public virtual bool CalcSlidingAtBaseOfLevelingPad(bool forceToBaseOfLevelingPad)
        {
            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);
            EarthPressure epsFM_fndn_ext = Routines.Routines.GetEarthPressureExternal(this.WallStructureRef);

            // Cohesion counts unless the NoCohesionOnSliding preference is set, in which case coh
            // stays 0.
            double coh = 0;
            if (GlobalVar.Preferences.NoCohesionOnSliding == false)
                coh = this.WallStructureRef.FoundationSoil.Coh;

            // The cohesion term multiplies Coh by BottomBack.X times the sum of the front and rear
            // pad widths.
            results.SumForcesRe1 = results.SumV1 * System.Math.Tan(this.WallStructureRef.FoundationSoil.Phi) + coh * (this.WallStructureRef.GeoPts.BottomBack.X * (this.WallStructureRef.Geometry.LpWidthFront + this.WallStructureRef.Geometry.LpWidthRear));
            results.SumForcesRe += epsFM_fndn_ext.CalcPpWall(this.WallStructureRef, false);
            results.SumForcesRe1 -= results.Horiz[23];
            results.SumForcesRe1 += epsFM_fndn_ext.CalcPp(this.WallStructureRef);
            // The foundation factor goes to OFoS.SlidingFndn and leaves OFoS.Sliding unchanged.
            this.WallStructureRef.OFoS.SlidingFndn = results.SumForcesRe1 / results.SumForcesDr;

            // A strict greater-than test, so a factor exactly equal to IFoS.Sliding fails here
            // although it passes in the other static sliding checks.
            return this.WallStructureRef.OFoS.SlidingFndn > this.WallStructureRef.IFoS.Sliding;
        }

        //******************************************* CalcSlidingForSeismic *********************************************

        //Determine location for Checking of sliding criteria for seismic loading. This have following cases:
        //1. Sliding in the Blocks
        //2. Sliding at base of Blocks
        //3. Sliding at base of FillMaterial

        public virtual bool CalcSlidingForSeismic()
        {
            // Runs all three seismic sliding checks to refresh seisOFoS, but only the
            // block-to-block result decides the returned value.
            bool success = false;
            bool success1 = false;
            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);
            bool getCalcSlidingForSeis = false;

            success = this.CalcSlidingForSeismicBlockBlock();
            success1 = this.CalcSlidingForSeismicBlockLevelingPad();
            this.CalcSlidingForSeismicFoundation();//Sliding at base of leveling pad.
            // For pads thinner than Util.ft_mt(0.5), or concrete pads, seisOFoS.SlidingFndn is
            // taken from the foundation sums; thicker gravel pads get 100.
            if (this.WallStructureRef.Geometry.LpThickness < Util.ft_mt(0.5) || this.WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                this.WallStructureRef.seisOFoS.SlidingFndn = results.SumForcesReSFndn / results.SumForcesDrS;
            }
            else
            {
                this.WallStructureRef.seisOFoS.SlidingFndn = 100.0;
            }
            getCalcSlidingForSeis = success;

            return getCalcSlidingForSeis;
        }

        /// <summary>
        /// Seismic sliding at the base of the blocks and through the foundation, with friction
        /// angles chosen by pad type and tilt.
        /// </summary>
        public virtual bool CalcSlidingForSeismicBlockLevelingPad()
        {
            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);
            EarthPressure epsFM_fndn_ext = Routines.Routines.GetEarthPressureExternal(this.WallStructureRef);

            bool success = false;

            //local variables
            double rfInterface = 0;
            double rfFoundation = 0;

            // rfInterface holds an angle and is put through tan later, so atan(tan(Phi)) gives
            // back Phi and atan(0.8 * tan(Phi)) gives a friction of 0.8 * tan(Phi).
            if (this.WallStructureRef.LevelingPad == LevelingPdTypes.lpGravel)
            {
                if (this.WallStructureRef.Geometry.Tilt > Util.Radians(2))
                {
                    rfInterface = System.Math.Atan(System.Math.Tan(this.WallStructureRef.LevelingPadSoil.Phi));
                    rfFoundation = 0;
                }
                else
                {
                    rfInterface = System.Math.Atan(0.8 * System.Math.Tan(this.WallStructureRef.LevelingPadSoil.Phi));
                    rfFoundation = 0;
                }
            }
            else
            {
                // Concrete or other pads use atan(0.8), a friction coefficient of 0.8 once tan is
                // applied.
                rfInterface = System.Math.Atan(0.8);
                rfFoundation = 0;
            }

            // User friction factors replace the tan(rfInterface) term and take no part of the tilt
            // rule above.
            if (this.WallStructureRef.FoundationSoil.UseFrictionFactors)
            {
                results.SumForcesReS = results.SumVs * this.WallStructureRef.FoundationSoil.FrictionFactors;
                results.SumForcesReS += results.Horiz[24];
                results.SumForcesReS -= results.Horiz[23];
            }
            else
            {
                // rfFoundation is 0 on every path here, so the BottomBack.X term adds nothing.
                results.SumForcesReS = (results.SumVs) * System.Math.Tan(rfInterface) + rfFoundation * this.WallStructureRef.GeoPts.BottomBack.X;
                results.SumForcesReS += results.Horiz[24];
                results.SumForcesReS -= results.Horiz[23];
            }

            // Foundation resistance uses SumVs1 with the foundation soil's Phi and Coh plus
            // Horiz[24], less Horiz[23], plus passive pressure from CalcPp.
            results.SumForcesReSFndn = results.SumVs1 * System.Math.Tan(this.WallStructureRef.FoundationSoil.Phi) + this.WallStructureRef.FoundationSoil.Coh * this.WallStructureRef.GeoPts.BottomBack.X;
            results.SumForcesReSFndn += results.Horiz[24];
            results.SumForcesReSFndn -= results.Horiz[23];
            results.SumForcesReSFndn += epsFM_fndn_ext.CalcPp(this.WallStructureRef);

            // seisOFoS.Sliding takes the block-base value, which sets the result returned below.
            this.WallStructureRef.seisOFoS.SlidingBase = results.SumForcesReS / results.SumForcesDrS;
            this.WallStructureRef.seisOFoS.Sliding = this.WallStructureRef.seisOFoS.SlidingBase;

            if (this.WallStructureRef.Geometry.LpThickness < Util.ft_mt(0.5) || this.WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                // The smaller of interface and foundation resistance governs; for example 50 and
                // 42 over a driving force of 30 give 1.4.
                this.WallStructureRef.seisOFoS.SlidingFndn = System.Math.Min(results.SumForcesReS, results.SumForcesReSFndn) / results.SumForcesDrS;
            }
            else
            {
                this.WallStructureRef.seisOFoS.SlidingFndn = 100.0;
            }

            // Resistance is recomputed without the CalcPp term, and the SlidingFndn written just
            // after this replaces the one above.
            results.SumForcesReSFndn = results.SumVs1 * System.Math.Tan(this.WallStructureRef.FoundationSoil.Phi) + this.WallStructureRef.FoundationSoil.Coh * this.WallStructureRef.GeoPts.BottomBack.X;
            results.SumForcesReSFndn += results.Horiz[24];
            results.SumForcesReSFndn -= results.Horiz[23];

            if (this.WallStructureRef.Geometry.LpThickness < Util.ft_mt(0.5) || this.WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                this.WallStructureRef.seisOFoS.SlidingFndn = System.Math.Min(results.SumForcesReS, results.SumForcesReSFndn) / results.SumForcesDrS;
            }
            else
            {
                this.WallStructureRef.seisOFoS.SlidingFndn = 100.0;
            }

            // Only the interface factor decides the result; a factor equal to seisIFoS.Sliding
            // fails.
            success = this.WallStructureRef.seisOFoS.Sliding > this.WallStructureRef.seisIFoS.Sliding;

            return success;
        }

        /// <summary>
        /// Seismic sliding between courses, using the last WallBlocks entry for the friction angle
        /// and the intercept.
        /// </summary>
        public virtual bool CalcSlidingForSeismicBlockBlock()
        {
            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);
            EarthPressure epsFM_fndn_ext = Routines.Routines.GetEarthPressureExternal(this.WallStructureRef);

            bool success = false;

            //Local variables
            double rfInterface = 0.6;
            double intercept_m = 0;

            // SRW units use the last entry's Slope as the angle; other units keep 0.6, and
            // tan(0.6) ≈ 0.684.
            if (this.WallStructureRef.WallBlocks[(this.WallStructureRef.WallBlocks.Count - 1)].IsSRW)
                rfInterface = this.WallStructureRef.WallBlocks[(this.WallStructureRef.WallBlocks.Count - 1)].Slope;

            // If UltraBlock, interface Intercept = WallBlocks(WallBlocks.Count-1).Intercept_M * WallBlocks(WallBlocks.Count-1).Blocks.Count
            // For other modular products, Intercept = WallBlocks(WallBlocks.Count-1).Intercept_M
            if (this.WallStructureRef.BlkVendor == "UltraBlock" || this.WallStructureRef.BlkVendor == "Ecology Block")
            {
                intercept_m = this.WallStructureRef.WallBlocks[(this.WallStructureRef.WallBlocks.Count - 1)].Intercept_M * this.WallStructureRef.WallBlocks[(this.WallStructureRef.WallBlocks.Count - 1)].Blocks.Count;
            }
            else
            {
                intercept_m = this.WallStructureRef.WallBlocks[(this.WallStructureRef.WallBlocks.Count - 1)].Intercept_M;
            }

            // Resistance is SumVs * tan(rfInterface) plus the intercept, then wall passive
            // pressure from CalcPpWall; Horiz terms are not applied here.
            results.SumForcesReS = (results.SumVs) * System.Math.Tan(rfInterface) + intercept_m;
            results.SumForcesReS += epsFM_fndn_ext.CalcPpWall(this.WallStructureRef, false);
            // Divided by the seismic driving force SumForcesDrS, not the static SumForcesDr.
            this.WallStructureRef.seisOFoS.Sliding = results.SumForcesReS / results.SumForcesDrS;

            success = this.WallStructureRef.seisOFoS.Sliding > this.WallStructureRef.seisIFoS.Sliding;

            return success;
        }

        /// <summary>
        /// Seismic sliding below the leveling pad, using the leveling-pad Results when
        /// GetCalcLevelingPad is true and the wall Results otherwise.
        /// </summary>
        public virtual bool CalcSlidingForSeismicFoundation()
        {
            bool success = false;
            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);
            EarthPressure epsFM_fndn_ext = Routines.Routines.GetEarthPressureExternal(this.WallStructureRef);
            double rfInterface = 0;
            double rfFoundation = 0;

            // The second GetCalcLevelingPad call repeats the first, so the leveling-pad Results
            // branch is the one that runs.
            if (Routines.Routines.GetCalcLevelingPad(this.WallStructureRef))
            {
                rfInterface = System.Math.Atan(0.8);
                rfFoundation = 0;

                if (Routines.Routines.GetCalcLevelingPad(this.WallStructureRef))
                {
                    // Resistance is SumVs1 * tan(Phi) + Coh * BottomBack.X + FPp, less Horiz[23],
                    // plus CalcPp, all from ResultData_LvlPd and divided by its SumForcesDr.
                    this.WallStructureRef.ResultData_LvlPd.SumForcesRe1 = this.WallStructureRef.ResultData_LvlPd.SumVs1 * System.Math.Tan(this.WallStructureRef.FoundationSoil.Phi) + this.WallStructureRef.FoundationSoil.Coh * this.WallStructureRef.GeoPts.BottomBack.X + epsFM_fndn_ext.FPp;
                    // This adds wall passive pressure to the wall Results' SumForcesRe, not to the
                    // leveling-pad sum.
                    results.SumForcesRe += epsFM_fndn_ext.CalcPpWall(this.WallStructureRef, false);
                    this.WallStructureRef.ResultData_LvlPd.SumForcesRe1 -= this.WallStructureRef.ResultData_LvlPd.Horiz[23];
                    this.WallStructureRef.ResultData_LvlPd.SumForcesRe1 += epsFM_fndn_ext.CalcPp(this.WallStructureRef);
                    this.WallStructureRef.seisOFoS.SlidingFndn = this.WallStructureRef.ResultData_LvlPd.SumForcesRe1 / this.WallStructureRef.ResultData_LvlPd.SumForcesDr;
                }
                else
                {
                    rfInterface = this.WallStructureRef.LevelingPadSoil.Phi;
                    rfFoundation = 0;
                    results.SumForcesReSLRFD_S1a = results.SumVs * System.Math.Tan(rfInterface) + rfFoundation * this.WallStructureRef.GeoPts.BottomBack.X;
                    results.SumForcesRe -= results.Horiz[23];
                    results.SumForcesRe += epsFM_fndn_ext.CalcPpWall(this.WallStructureRef, false);
                    results.SumForcesRe -= results.Horiz[23];
                    this.WallStructureRef.seisOFoS.SlidingBase = results.SumForcesRe / results.SumForcesDr;
                    this.WallStructureRef.seisOFoS.Sliding = this.WallStructureRef.seisOFoS.SlidingBase;
                }
            }
            else
            {
                rfInterface = 0;
                if (this.WallStructureRef.FoundationSoil.UseFrictionFactors)
                {
                    rfInterface = System.Math.Atan(this.WallStructureRef.FoundationSoil.FrictionFactors);
                }
                else
                {
                    rfInterface = this.WallStructureRef.FoundationSoil.Phi;

                }
                // Same form as the static CalcSlidingAtBaseOfLevelingPad but on seismic SumVs1,
                // divided by the static SumForcesDr.
                results.SumForcesRe1 = results.SumVs1 * System.Math.Tan(this.WallStructureRef.FoundationSoil.Phi) + this.WallStructureRef.FoundationSoil.Coh * (this.WallStructureRef.GeoPts.BottomBack.X * (this.WallStructureRef.Geometry.LpWidthFront + this.WallStructureRef.Geometry.LpWidthRear));
                results.SumForcesRe1 -= results.Horiz[23];
                results.SumForcesRe1 += epsFM_fndn_ext.CalcPp(this.WallStructureRef);
                this.WallStructureRef.seisOFoS.SlidingFndn = results.SumForcesRe1 / results.SumForcesDr;
            }

            // Passes when the factor is equal to or above seisIFoS.SlidingFndn, unlike the strict
            // tests in the other seismic checks.
            if ((this.WallStructureRef.seisOFoS.SlidingFndn >= this.WallStructureRef.seisIFoS.SlidingFndn))
            {
                success = true;
            }

            return success;
        }
        
        //******************************************* CalcEccentricity *******************************************
        public virtual bool CalcEccentricity()
        {

            //Get a copy of global variables
            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);

            int wallBlocksCount = this.WallStructureRef.WallBlocks.Count - 1;

            // Eccentricity is the sum of resisting and driving moments about the base centre
            // divided by the vertical load: SumV1 when the leveling pad is counted, SumV
            // otherwise.
            if (Routines.Routines.GetCalcLevelingPad(this.WallStructureRef))//If calc leveling  fndn Then
            {
                // For example moments of 12 and -4 over SumV1 = 80 give 0.1; only the no-surcharge
                // value uses SumMomDr in place of SumMomDrC.
                this.WallStructureRef.OFoS.Eccentricity = (results.SumMomReC + results.SumMomDrC) / results.SumV1;
                this.WallStructureRef.OFoS.EccentricityNoSurcharge = (results.SumMomReC + results.SumMomDr) / results.SumV1;
            }
            else
            {
                this.WallStructureRef.OFoS.Eccentricity = (results.SumMomReC + results.SumMomDrC) / results.SumV;
                this.WallStructureRef.OFoS.EccentricityNoSurcharge = (results.SumMomReC + results.SumMomDrC) / results.SumV;
            }

            // Negative eccentricity is clamped to 0, and GetMyerhoffWidth treats 0 and positive
            // values alike.
            if (this.WallStructureRef.OFoS.Eccentricity < 0)
            {
                this.WallStructureRef.OFoS.Eccentricity = 0;
            }
            if (this.WallStructureRef.OFoS.EccentricityNoSurcharge < 0)
            {
                this.WallStructureRef.OFoS.EccentricityNoSurcharge = 0;
            }

            // Seismic eccentricity uses seismic moments over SumVs; it is not clamped here, and
            // GetMyerhoffWidth uses the full width for a negative value.
            if (this.WallStructureRef.Seismic.SeismicOn)
            {
                try
                {
                    this.WallStructureRef.seisOFoS.EccentricityNoSurcharge = (results.SumMomReSC + results.SumMomDrSC) / results.SumVs;
                    this.WallStructureRef.seisOFoS.Eccentricity = (results.SumMomReSC + results.SumMomDrSC) / results.SumVs;
                }
                catch
                {
                    this.WallStructureRef.seisOFoS.Eccentricity = 0;
                    if (this.WallStructureRef.seisOFoS.Eccentricity < 0)
                    {
                        this.WallStructureRef.seisOFoS.Eccentricity = 0;
                    }

                    this.WallStructureRef.seisOFoS.Eccentricity = 0;
                }
            }

            // With more than one course any positive eccentricity passes; only a clamped 0 is
            // compared with IFoS.Eccentricity, and a single course always passes.
            if (this.WallStructureRef.WallBlocks.Count > 1)
            {
                if (this.WallStructureRef.OFoS.Eccentricity > 0)
                {
                    return true;
                }
                else
                {
                    return this.WallStructureRef.OFoS.Eccentricity <= this.WallStructureRef.IFoS.Eccentricity;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Same as CalcEccentricity, except that CalcBaseReactions first rebuilds the sums, and the
        /// thick-pad case uses driving moments that are not about the centre for the no-surcharge
        /// value.
        /// </summary>
        public virtual bool CalEccentricityAtLevelingPad()
        {
            // recalculate eccentricity to find bearing with unbalanced backfill for each case

            this.CalcBaseReactions();
            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);

            if (Routines.Routines.GetCalcLevelingPad(this.WallStructureRef))
            {
                this.WallStructureRef.OFoS.Eccentricity = (results.SumMomReC + results.SumMomDrC) / results.SumV1;
                // With no pad, or a pad thinner than LvlPadLimit, the no-surcharge value equals
                // the surcharged one.
                if (this.WallStructureRef.LevelingPad == LevelingPdTypes.lpNone || this.WallStructureRef.Geometry.LpThickness < GlobalVar.Preferences.LvlPadLimit)
                {
                    this.WallStructureRef.OFoS.EccentricityNoSurcharge = (results.SumMomReC + results.SumMomDrC) / results.SumV1;
                }
                else
                {
                    this.WallStructureRef.OFoS.EccentricityNoSurcharge = (results.SumMomReC + results.SumMomDr) / results.SumV1;
                }
            }
            else
            {
                this.WallStructureRef.OFoS.Eccentricity = (results.SumMomReC + results.SumMomDrC) / results.SumV;
                this.WallStructureRef.OFoS.EccentricityNoSurcharge = (results.SumMomReC + results.SumMomDrC) / results.SumV;
            }

            if (this.WallStructureRef.OFoS.Eccentricity < 0)
            {
                this.WallStructureRef.OFoS.Eccentricity = 0;
            }

            if (this.WallStructureRef.OFoS.EccentricityNoSurcharge < 0)
            {
                this.WallStructureRef.OFoS.EccentricityNoSurcharge = 0;
            }

            if (this.WallStructureRef.Seismic.SeismicOn)
            {
                try
                {
                    this.WallStructureRef.seisOFoS.EccentricityNoSurcharge = (results.SumMomReSC + results.SumMomDrSC) / results.SumVs;
                    this.WallStructureRef.seisOFoS.Eccentricity = (results.SumMomReSC + results.SumMomDrSC) / results.SumVs;
                }
                catch
                {
                    this.WallStructureRef.seisOFoS.Eccentricity = 0;
                    if (this.WallStructureRef.seisOFoS.Eccentricity < 0)
                    {
                        this.WallStructureRef.seisOFoS.Eccentricity = 0;
                    }

                    this.WallStructureRef.seisOFoS.Eccentricity = 0;
                }
            }

            if (this.WallStructureRef.WallBlocks.Count > 1)
            {
                if (this.WallStructureRef.OFoS.Eccentricity > 0)
                {
                    return true;
                }
                else
                {
                    return this.WallStructureRef.OFoS.Eccentricity <= this.WallStructureRef.IFoS.Eccentricity;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Rebuilds geometry, earth forces, weights, verticals, horizontals, centres of mass, lever
        /// arms, moments and their sums, so the eccentricity that follows reads values from this
        /// pass.
        /// </summary>
        public virtual void CalcBaseReactions()
        {
            // determine height of wall for active earth pressure analysis
            if (Routines.Routines.GetCalcLevelingPad(this.WallStructureRef))
                this.CalcGeometry(this.WallStructureRef.Geometry.Ht + this.WallStructureRef.Geometry.LpThickness);
            else
                this.CalcGeometry(this.WallStructureRef.Geometry.Ht);

            // calculate force using CalcLateralForce (Coulomb) at top of wall 
            this.CalcEarthForces(this.WallStructureRef);
            // calculate forces and moments due to weight and seismic
            this.CalcWeights();

            // Seismic active pressure on ExternalEP_lvlpad is computed only when seismic loading
            // is on, after weights and before the vertical and horizontal forces.
            if (this.WallStructureRef.Seismic.SeismicOn)
            {
                this.WallStructureRef.ExternalEP_lvlpad.CalcSeismicPa();
            }

            this.CalcVerticals();
            this.CalcHorizontals();
            this.CalcCenterOfMassBlock();
            this.CalcCenterOfMassSoil2();
            this.CalcCenterOfMassSoil0();
            this.CalcLengths();
            this.CalcLengthsCenter();
            this.CalcMoments();
            this.CalcMomentsCenter();
            this.SumForces();
            this.SumMoments();
            this.SumMomentsCenter();
        }
        //**************************************** CalcBearing *******************************************
        public void WaterCorrectionFactor(double pad_depth, double pad_width)
        {
            var pair = new System.Tuple<double, double>(1.0, 1.0);

            // calculate water table correction to allowable bearing
            // given a water depth, pad depth (pad_depth) and pad width
            // Pad is governed by Myerhoff load spread
            // Capacity = Y*B/2*Ny*Cwg + q*Nq*Cwq

            var results = Routines.Routines.GetResultsData(this.WallStructureRef);

            // add water calc
            double cwq = 1;
            double cwg = 1;

            // Without Water both corrections stay 1; the method only writes Cwq and Cwg into
            // Results, and CalcUltimateBearing2 reads them.
            if (this.WallStructureRef.Geometry.Water)
            {
                double Z = this.WallStructureRef.Geometry.ElevFront;

                // -ElevFront is the water depth; for example with pad_width 2 and pad_depth 0.5
                // the limit is 3.5, so depth 4 gives 1 and 1, depth 1 gives 1 and 0.5, and depth
                // 0.3 gives 0.5 and 0.5.
                if (-Z > 1.5 * pad_width + pad_depth)
                {
                    cwq = 1;
                    cwg = 1.0;
                }
                else if (-Z >= pad_depth)
                {
                    cwq = 1;
                    cwg = 0.5;
                }
                else
                {
                    cwq = 0.5;
                    cwg = 0.5;
                }
            }

            results.Cwq = cwq;
            results.Cwg = cwg;
        }

        /// <summary>
        /// Static and seismic bearing checks; fails when either factor falls below its Bearing_GR
        /// requirement.
        /// </summary>
        public virtual bool CalcBearing(double baseWidth)
        {
            bool success = true;
            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);//Get a copy of global variables
            int wallBlocksCount = this.WallStructureRef.WallBlocks.Count - 1;

            // Order matters: shape factors read Nq and Nc, the modified factors read the shape
            // factors, and Qult reads the modified factors and the water corrections.
            this.CalcBearingFactors(results);//Setup and calculate bearing capacity factors

            //corrected to pad embedment for base of leveling pad
            double pad_depth = this.GetWallEmbedment();
            double embed = pad_depth;

            //Calculate shape factors
            double effectivePadWidth = baseWidth;
            // The length is ten times the width, so width/length is always 0.1 in
            // CalcShapeFactors.
            double effectivePadLength = 10 * effectivePadWidth;

            this.CalcShapeFactors(effectivePadWidth, effectivePadLength);
            // DepthCorrectionFactor is stored in Results, but the Qult formula below does not use
            // it.
            this.DepthCorrectionFactor(pad_depth, effectivePadWidth);

            this.CalcModifiedBearingFactors();

            this.WaterCorrectionFactor(pad_depth, effectivePadWidth);
            // Reduced width uses the static eccentricity, so OFoS.Eccentricity must be current
            // before this call.
            double myerhoffWidth = this.GetMyerhoffWidth(effectivePadWidth, this.WallStructureRef.OFoS.Eccentricity, this.WallStructureRef.Geometry.LpThickness);
            this.CalcUltimateBearing2(myerhoffWidth, pad_depth);

            // Applied pressure is SumV1 over the reduced width, for both pad cases.
            this.WallStructureRef.Bearing = (results.SumV1 / myerhoffWidth);

            // A positive AllowableBearing replaces Qult, giving allowable / applied; for example
            // 200 / 80 = 2.5.
            if (this.WallStructureRef.FoundationSoil.AllowableBearing > 0)
            {
                this.WallStructureRef.OFoS.Bearing = this.WallStructureRef.FoundationSoil.AllowableBearing / this.WallStructureRef.Bearing;
            }
            else
            {
                this.WallStructureRef.OFoS.Bearing = this.WallStructureRef.Qult / this.WallStructureRef.Bearing;
            }

            if (this.WallStructureRef.OFoS.Bearing < this.WallStructureRef.IFoS.Bearing_GR)
            {
                success = false;
            }

            // The seismic width is recomputed with seisOFoS.Eccentricity; CalcBearingSeismic also
            // overwrites Cwq and Cwg in Results.
            if (this.WallStructureRef.Seismic.SeismicOn)
            {
                myerhoffWidth = this.GetMyerhoffWidth(effectivePadWidth, this.WallStructureRef.seisOFoS.Eccentricity, this.WallStructureRef.Geometry.LpThickness);
                this.CalcBearingSeismic(myerhoffWidth, embed);
                if (this.WallStructureRef.seisOFoS.Bearing < this.WallStructureRef.seisIFoS.Bearing_GR)
                {
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Folds shape factors into the bearing factors; must follow both CalcBearingFactors and
        /// CalcShapeFactors.
        /// </summary>
        public void CalcModifiedBearingFactors()
        {
            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);

            results.Ncm = results.Nc * results.Sc;
            results.Nqm = results.Nq * results.Sq;
            results.Ngm = results.Ng * results.Sg;
        }

        /// <summary>
        /// Adds pad thickness to the pad width, as GetMyerhoffWidth does in its branch without a
        /// leveling pad.
        /// </summary>
        public double GetEffectivePadWidth(double pad_width, double lpThickness)
        {
            double getEffectivePadWidth = 0;
            getEffectivePadWidth = pad_width + lpThickness;
            return getEffectivePadWidth;
        }

        /// <summary>
        /// 1 + 2 tan(Phi)(1 - sin Phi)^2 atan(depth / width); for Phi = 30° and depth equal to
        /// width this gives about 1 + 2 * 0.577 * 0.25 * 0.785 ≈ 1.23.
        /// </summary>
        public void DepthCorrectionFactor(double depth, double width)
        {
            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);
            results.DepthCorrectionFactor = 1.0 + 2.0 * Math.Tan(this.WallStructureRef.FoundationSoil.Phi) * Math.Pow(1.0 - Math.Sin(this.WallStructureRef.FoundationSoil.Phi), 2.0) * Math.Atan(depth / width);
        }

        /// <summary>
        /// With width/length = 0.1 and Phi = 30°: Sq ≈ 1.058, Sc ≈ 1 + 0.1 * 18.40 / 30.14 ≈ 1.061,
        /// Sg = 0.96.
        /// </summary>
        public void CalcShapeFactors(double width, double length)
        {
            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);

            results.Sq = 1.0 + width / length * System.Math.Tan(this.WallStructureRef.FoundationSoil.Phi);
            results.Sc = 1.0 + width / length * (results.Nq / results.Nc);
            results.Sg = 1.0 - 0.4 * (width / length);
        }

        /// <summary>
        /// For Phi 0 or below the defaults Nc 5.7, Nq 1, Ng 0 remain.
        /// </summary>
        public void CalcBearingFactors(Results results)//****** CalcBearing Factors******
        {
            results.Nc = 5.7;
            results.Nq = 1;
            results.Ng = 0;

            if (this.WallStructureRef.FoundationSoil.Phi > 0)
            {
                // Nq = e^(π tan Phi) tan²(45° + Phi/2); for Phi = 30° this is 6.13 * 3.0 ≈ 18.40.
                results.Nq = System.Math.Exp(Math.PI * System.Math.Tan(this.WallStructureRef.FoundationSoil.Phi)) * Util.Square(System.Math.Tan(System.Math.PI / 4 + this.WallStructureRef.FoundationSoil.Phi / 2));
                // Nc = (Nq - 1) / tan Phi ≈ 30.14 and Ng = 2(Nq + 1) tan Phi ≈ 22.40 for Phi =
                // 30°, each rounded through float by Convert.ToSingle.
                results.Nc = System.Convert.ToSingle((results.Nq - 1) / System.Math.Tan(this.WallStructureRef.FoundationSoil.Phi));
                results.Ng = System.Convert.ToSingle(2 * (results.Nq + 1) * System.Math.Tan(this.WallStructureRef.FoundationSoil.Phi));
            }
        }

        /// <summary>
        /// Meyerhof effective width B - 2e, where negative eccentricity keeps the full width.
        /// </summary>
        public double GetMyerhoffWidth(double padWidth, double ecc, double heightLvlPad)
        {
            double getMyerWidth = 0;

            if (Routines.Routines.GetCalcLevelingPad(this.WallStructureRef))
            {
                // With a leveling pad the width includes the front and rear pad widths; for
                // example 1.2 + 0.15 + 0.15 - 2 * 0.1 = 1.3.
                double lvlPadWidth = padWidth + this.WallStructureRef.Geometry.LpWidthFront + this.WallStructureRef.Geometry.LpWidthRear;
                if (ecc >= 0)
                {
                    getMyerWidth = lvlPadWidth - 2 * ecc;
                }
                else
                {
                    getMyerWidth = lvlPadWidth;
                }
            }
            else
            {
                // Without one, the pad thickness is added instead; for example 1.2 + 0.15 - 0.2 =
                // 1.15.
                if (ecc >= 0)
                {
                    getMyerWidth = padWidth + heightLvlPad - 2 * ecc;
                }
                else
                {
                    getMyerWidth = padWidth + heightLvlPad;
                }
            }

            return getMyerWidth;
        }

        /// <summary>
        /// Qult = c Ncm + D γ Nqm Cwq + 0.5 γ B' Ngm Cwg, where B' is the reduced width and D the
        /// embedment.
        /// </summary>
        private void CalcUltimateBearing2(double myerhoffWidth, double pad_depth)
        {
            var results = Routines.Routines.GetResultsData(WallStructureRef);

            this.WallStructureRef.Qult = (this.WallStructureRef.FoundationSoil.Coh * results.Ncm) +
                            (pad_depth * this.WallStructureRef.FoundationSoil.Gamma * results.Nqm * results.Cwq) +
                            (0.5 * this.WallStructureRef.FoundationSoil.Gamma * myerhoffWidth * results.Ngm * results.Cwg);
        }

        /// <summary>
        /// Returns 0 when the ZeroEmbedment preference is set, else Geometry.Embed; this depth
        /// feeds both the depth factor and the surcharge term.
        /// </summary>
        public double GetWallEmbedment()//***** CalcBearing******
        {
            double getEmbedment = 0;
            if (GlobalVar.Preferences.ZeroEmbedment == true)//Zero embedment
            {
                getEmbedment = 0;//_ZeroEmbedment
            }
            else
            {
                getEmbedment = this.WallStructureRef.Geometry.Embed;
            }

            return getEmbedment;
        }

        /// <summary>
        /// Seismic bearing: its own capacity on a reduced block width, its own applied pressure,
        /// and a factor written to seisOFoS.Bearing.
        /// </summary>
        private double CalcBearingSeismic(double myerhoffWidth, double pad_depth)
        {
            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);//Get a copy of global variables

            double getBearingSeismic = 0;

            if (this.WallStructureRef.Seismic.SeismicOn)
            {
                double Beff = 0;
                // Beff comes from the last WallBlocks entry's Length, not the pad width passed in;
                // for example 1.0 - 2 * 0.1 = 0.8.
                if (this.WallStructureRef.seisOFoS.Eccentricity > 0)
                {
                    Beff = this.WallStructureRef.WallBlocks[this.WallStructureRef.WallBlocks.Count - 1].Length - 2.0 * this.WallStructureRef.seisOFoS.Eccentricity;
                }
                else
                {
                    Beff = this.WallStructureRef.WallBlocks[(this.WallStructureRef.WallBlocks.Count - 1)].Length;
                }

                // This overwrites the static Cwq and Cwg in Results with values based on Beff.
                WaterCorrectionFactor(GetWallEmbedment(), Beff);
                this.WallStructureRef.Qults = (this.WallStructureRef.FoundationSoil.Coh * results.Ncm) +
                              (pad_depth * this.WallStructureRef.FoundationSoil.Gamma * results.Nqm * results.Cwq) +
                              (0.5 * this.WallStructureRef.FoundationSoil.Gamma * Beff * results.Ngm * results.Cwg);

                // A positive AllowableBearingSeis replaces the computed seismic capacity.
                if (this.WallStructureRef.FoundationSoil.AllowableBearingSeis > 0)
                {
                    this.WallStructureRef.Qults = this.WallStructureRef.FoundationSoil.AllowableBearingSeis;
                }

                // The applied seismic pressure divides by the pad footprint between
                // BottomFrontLvlPd and BottomBackLvlPd, less twice OFoS.Eccentricity; without a
                // pad it uses BottomBack.X plus pad_depth.
                if (Routines.Routines.GetCalcLevelingPad(this.WallStructureRef))//Calc leveling fndn
                {
                    this.WallStructureRef.sBearing = results.SumVs1 / (this.WallStructureRef.GeoPts.BottomBackLvlPd.X - this.WallStructureRef.GeoPts.BottomFrontLvlPd.X - 2.0 * this.WallStructureRef.OFoS.Eccentricity);
                }
                else
                {
                    this.WallStructureRef.sBearing = results.SumVs / (this.WallStructureRef.GeoPts.BottomBack.X - 2.0 * this.WallStructureRef.OFoS.Eccentricity + pad_depth);
                }

                // A positive static AllowableBearing takes precedence over Qults, including an
                // AllowableBearingSeis override.
                if (this.WallStructureRef.FoundationSoil.AllowableBearing > 0)
                {

                    this.WallStructureRef.seisOFoS.Bearing = this.WallStructureRef.FoundationSoil.AllowableBearing / this.WallStructureRef.sBearing;
                }
                else
                {
                    this.WallStructureRef.seisOFoS.Bearing = this.WallStructureRef.Qults / this.WallStructureRef.sBearing;
                }
            }

            // Returns the current seisOFoS.Bearing even when seismic loading is off.
            getBearingSeismic = this.WallStructureRef.seisOFoS.Bearing;

            return getBearingSeismic;
        }
    }
}

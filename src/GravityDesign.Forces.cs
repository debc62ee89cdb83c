/*
 * Builds the vertical forces, horizontal forces and lever arms for a gravity wall section, slot by
 * slot, in the Vert, Horiz, LenX and LenY arrays of the Results object that Routines returns for
 * WallStructureRef. CalcVerticals and CalcHorizontals both read the external EarthPressure object
 * for the same structure. They split each inclined thrust into parts by the sine and cosine of
 * ResultAngle. When wall cohesion is present, they hand the cohesion reduction to DistributeFPaC
 * or DistributeFPaCWater. Both methods also write totals back onto that shared object (FPaT, and
 * FPaTSeismic in CalcHorizontals), so its values depend on which method ran last. CalcLengths
 * places the arms, and the private helpers turn the three water pressure components into the
 * height of a single resultant.
 */
using CydaZo.Routines;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CydaZo
{
    public partial class GravityDesign : WallDesign
    {

        /// <summary>
        /// Fills the Vert slots. Slots 0 to 8, 26 and 28 are copied from the weights. The pressure
        /// slots 9, 10, 11, 19 and 25 are each thrust times sin(ResultAngle), reduced for cohesion
        /// or zeroed when the wall-friction flag applies. Slot 16 is set for seismic, slot 18 holds
        /// the leveling pad and slot 21 the parapet.
        /// </summary>
        public virtual void CalcVerticals()
        {
            //Internal weights: Verticals
            Results tmpResults = Routines.Routines.GetResultsData(WallStructureRef);
            EarthPressure tmpEarthPressure = Routines.Routines.GetEarthPressureExternal(WallStructureRef);

            // The -1.0 marks the water case: FPa is not used there and the three water components
            // FPaw1 to FPaw3 take its place in the sums below.
            double tmpFPa = -1.0;

            double dFPaw1 = 0.0;
            double dFPaw2 = 0.0;
            double dFPaw3 = 0.0;

            // Water counts here only when it is switched on and the back water elevation point is
            // above zero. CalcHorizontals tests waterAboveFooting instead.
            if (WallStructureRef.Geometry.Water == true & WallStructureRef.GeoPts.W_ElevBack.Y > 0.0)
            {
                tmpFPa = -1.0;

                dFPaw1 = tmpEarthPressure.FPaw1;
                dFPaw2 = tmpEarthPressure.FPaw2;
                dFPaw3 = tmpEarthPressure.FPaw3;
            }
            else
                tmpFPa = tmpEarthPressure.FPa;

            double dFPaS = tmpEarthPressure.FPaS;
            double dFPaS2 = tmpEarthPressure.FPaS2;
            double dFPaSUniform = tmpEarthPressure.FPaSUniform;
            double dFPaSD = tmpEarthPressure.FPaSD;
            double dFPaC = tmpEarthPressure.FPaC;

            bool bZeroDelta = false;

            //Now calculate the verticals that are independent the passive earth pressures.

            tmpResults.Vert[0] = tmpResults.Weight[0];

            // Slot 2 is the only copied weight that is clamped. A negative weight there becomes 0
            // so it cannot lift the wall.
            tmpResults.Vert[1] = tmpResults.Weight[1];

            tmpResults.Vert[2] = tmpResults.Weight[2];

            if(tmpResults.Vert[2] < 0.0)
            {
                tmpResults.Vert[2] = 0.0;
            }

            tmpResults.Vert[3] = tmpResults.Weight[3];
            tmpResults.Vert[4] = tmpResults.Weight[4];
            tmpResults.Vert[5] = tmpResults.Weight[5];
            tmpResults.Vert[6] = tmpResults.Weight[6];
            tmpResults.Vert[7] = tmpResults.Weight[7];
            tmpResults.Vert[26] = tmpResults.Weight[26];
            tmpResults.Vert[8] = tmpResults.Weight[8];
            tmpResults.Vert[28] = tmpResults.Weight[28];

            // Decides whether the pressure verticals are dropped, meaning no wall friction. Under
            // the NCMA method the flag is set only when NCMAVerticalForceZero holds and
            // ResultAngle is zero or more. Otherwise it stays false.
            if(Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
            {
                if(Section.NCMAVerticalForceZero == true & tmpEarthPressure.ResultAngle >= 0.0)
                {//FF multi depth block and surface is sloped backwards
                    bZeroDelta = true;
                }
                else if(Routines.Routines.GetBlockMultiDepth(Section, WallStructureRef) == false 
                    & tmpEarthPressure.FFaceAngle < 0.0)
                {
                    bZeroDelta = false;
                }
            }
            else
            {//Old method required a multiblock with verticals and no horizontal interface.
                //Now, This is based on the user being able to select a single medium depth block with dH = 0 
                foreach(WallBlocks blk in GlobalVar.BlocksAvailable)
                {
                    if(blk.Blktype.Substring(0,1) == "F" && blk.MultiDepth == true)
                    {
                        if(WallStructureRef.WallBlocks.Count > 1 && WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Length > 
                            WallStructureRef.WallBlocks[1].Length && Section.VertInterface == false)
                        {//Walls taller than 14ft pile up multidepth block(s) from the back
                            bZeroDelta = false;
                        }
                        else
                        {
                            bZeroDelta = Section.ZeroDelta;
                        }
                    }            
                }
            
                // This assignment comes after the block scan, so on this path the flag the zeroing
                // step below reads is always Section.ZeroDelta.
                bZeroDelta = Section.ZeroDelta;                
            }    
            //now calculate change in verticals because of PaC
            if(dFPaC > 0.0)
            {
                // With cohesion, the thrust components are first summed. If cohesion FPaC meets or
                // exceeds that sum, no net thrust is left and every pressure vertical is zeroed.
                if(WallStructureRef.Geometry.Water == true & WallStructureRef.GeoPts.W_ElevBack.Y > 0.0)
                {
                    // The water sum uses FPaw1 to FPaw3 in place of FPa, plus all four surcharge
                    // terms including the uniform one.
                    double dTPressure = dFPaw1 + dFPaw2 + dFPaw3 + dFPaS + dFPaS2 + dFPaSD + dFPaSUniform;

                    if(dTPressure - dFPaC <= 0.0)
                    {//Walls to Soil interface

                        tmpResults.Vert[9] = 0.0;
                        tmpResults.Vert[10] = 0.0;
                        tmpResults.Vert[11] = 0.0;
                        tmpResults.Vert[19] = 0.0;
                        tmpResults.Vert[25] = 0.0;
                    }
                    else
                    {
                        // dHx is the height from the back water elevation to the wall top, for
                        // example Ht 12 and water at 4 gives 8. It is passed with DesignHt so the
                        // cohesion split can follow the water profile.
                        double dHx = WallStructureRef.Geometry.Ht - WallStructureRef.GeoPts.W_ElevBack.Y;

                        Tuple<double, double, double, double, double, double, double> tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform 
                            = Routines.Routines.DistributeFPaCWater(dFPaw1, dFPaw2, dFPaw3, dFPaS, dFPaS2, dFPaSD, dFPaC, dHx, WallStructureRef.Geometry.DesignHt);

                        // FPaT is stored on the shared earth pressure object as the reduced
                        // components (Item1 to Item6) plus the uniform surcharge, minus Item7. The
                        // uniform surcharge is added whole because it is not passed to the split.
                        tmpEarthPressure.FPaT = tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item1 + tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item2
                            + tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item3 + tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item4
                            + tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item5 + tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item6
                            + dFPaSUniform - tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item7;

                        // Item1 to Item3 are the water components after reduction. Their sum forms
                        // slot 9, and Item4, Item5 and Item6 map to slots 10, 25 and 11.
                        tmpResults.Vert[9] = (tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item1 + tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item2 
                            + tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item3) * Math.Sin(tmpEarthPressure.ResultAngle);

                        tmpResults.Vert[11] = tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item6 * Math.Sin(tmpEarthPressure.ResultAngle);
                        tmpResults.Vert[10] = tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item4 * Math.Sin(tmpEarthPressure.ResultAngle);
                        tmpResults.Vert[25] = tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item5 * Math.Sin(tmpEarthPressure.ResultAngle);
                        tmpResults.Vert[19] = dFPaSUniform * Math.Sin(tmpEarthPressure.ResultAngle);
                    }
                }
                else
                {//No water force on back of wall
                    // Dry case: the FPa and surcharge thrusts are summed and compared with
                    // cohesion in the same way as the water case.
                    double tmpP = tmpFPa + dFPaS + dFPaS2 + dFPaSD + dFPaSUniform;

                    if(tmpP - dFPaC <= 0.0)
                    {
                        tmpResults.Vert[9] = 0.0;
                        tmpResults.Vert[10] = 0.0;
                        tmpResults.Vert[11] = 0.0;
                        tmpResults.Vert[19] = 0.0;
                        tmpResults.Vert[25] = 0.0;
                    }
                    else
                    {
                        Tuple<double, double, double, double, double> tFPc_FPcW3_FPcS_FPcS2_FPcSD_FPcSUniform 
                            = Routines.Routines.DistributeFPaC(tmpFPa, dFPaS, dFPaS2, dFPaSD, dFPaC, WallStructureRef.Geometry.DesignHt);

                        // For the dry split, Item1 to Item4 are the reduced FPa, FPaS, FPaS2 and
                        // FPaSD parts. Item5 is subtracted when FPaT is formed.
                        tmpEarthPressure.FPaT = tFPc_FPcW3_FPcS_FPcS2_FPcSD_FPcSUniform.Item1 + tFPc_FPcW3_FPcS_FPcS2_FPcSD_FPcSUniform.Item2
                            + tFPc_FPcW3_FPcS_FPcS2_FPcSD_FPcSUniform.Item3 + tFPc_FPcW3_FPcS_FPcS2_FPcSD_FPcSUniform.Item4
                            + dFPaSUniform - tFPc_FPcW3_FPcS_FPcS2_FPcSD_FPcSUniform.Item5;

                        tmpResults.Vert[9] = tFPc_FPcW3_FPcS_FPcS2_FPcSD_FPcSUniform.Item1 * Math.Sin(tmpEarthPressure.ResultAngle);
                        tmpResults.Vert[11] = tFPc_FPcW3_FPcS_FPcS2_FPcSD_FPcSUniform.Item4 * Math.Sin(tmpEarthPressure.ResultAngle);
                        tmpResults.Vert[10] = tFPc_FPcW3_FPcS_FPcS2_FPcSD_FPcSUniform.Item2 * Math.Sin(tmpEarthPressure.ResultAngle);
                        tmpResults.Vert[25] = tFPc_FPcW3_FPcS_FPcS2_FPcSD_FPcSUniform.Item3 * Math.Sin(tmpEarthPressure.ResultAngle);
                        tmpResults.Vert[19] = dFPaSUniform * Math.Sin(tmpEarthPressure.ResultAngle);
                    }
                }
            }
            else
            {//No wall cohesion specified, therefore no weight reduction will be applied to verticals.
                // Without cohesion each thrust is resolved as is. For example, FPa = 10 at
                // ResultAngle 0.2 rad gives slot 9 about 10 × 0.199 = 1.99.
                if(WallStructureRef.Geometry.Water == true & WallStructureRef.GeoPts.W_ElevBack.Y > 0.0)
                {
                    tmpResults.Vert[9] = (tmpEarthPressure.FPaw1 + tmpEarthPressure.FPaw2 + tmpEarthPressure.FPaw3) * Math.Sin(tmpEarthPressure.ResultAngle);
                }
                else
                {
                    tmpResults.Vert[9] = tmpEarthPressure.FPa * Math.Sin(tmpEarthPressure.ResultAngle);
                }
                tmpResults.Vert[10] = tmpEarthPressure.FPaS * Math.Sin(tmpEarthPressure.ResultAngle);
                tmpResults.Vert[11] = tmpEarthPressure.FPaSD * Math.Sin(tmpEarthPressure.ResultAngle);
                tmpResults.Vert[19] = tmpEarthPressure.FPaSUniform * Math.Sin(tmpEarthPressure.ResultAngle);
                tmpResults.Vert[25] = tmpEarthPressure.FPaS2 * Math.Sin(tmpEarthPressure.ResultAngle);
            }

            //different verticals, when multi-depth interface
            if((GlobalVar.Gravity == true && Routines.Routines.GetBlockMultiDepth(Section, WallStructureRef) == true
                && tmpEarthPressure.FFaceAngle >= 0.0) || GlobalVar.Gravity == false)
            {
                // Reached when the wall is gravity with a multi-depth block and a face angle of
                // zero or more, or whenever the wall is not gravity. The flag then removes every
                // earth-pressure vertical.
                if (bZeroDelta)
                {
                    tmpResults.Vert[9] = 0.0;
                    tmpResults.Vert[10] = 0.0;
                    tmpResults.Vert[11] = 0.0;
                    tmpResults.Vert[19] = 0.0;
                    tmpResults.Vert[25] = 0.0;
                }
            }

            //now reset gravity verticals if seismic
            if(WallStructureRef.Seismic.SeismicOn == true)
            {
                // With seismic on, slot 16 is the only seismic slot given a vertical, FPae times
                // sin(ResultAngle). The others in 12 to 17 are cleared.
                tmpResults.Vert[12] = 0.0;//[12] = VertFH_S1FS
                tmpResults.Vert[13] = 0.0;//[13] = VertDH_S1FS
                tmpResults.Vert[14] = 0.0;//[14] = VertWH_S1S? 
                tmpResults.Vert[15] = 0.0;//[15] - VertDEQ_SLD
                tmpResults.Vert[16] = tmpEarthPressure.FPae * Math.Sin(tmpEarthPressure.ResultAngle);//[16] = VertS
                tmpResults.Vert[17] = 0.0;//[17] = VertSt
            }

            //setup leveling pad if calculating on ll wall
            if(GlobalVar.Gravity == true)
            {
                // Slot 18 is pad length × thickness × buoyant unit weight. When the pad is
                // calculated, its length is the bottom block length plus the front and rear pad
                // widths, for example 2 + 0.5 + 0.5 = 3.
                if(Routines.Routines.GetCalcLevelingPad(WallStructureRef) == true)
                {
                    double fLength = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Length + WallStructureRef.Geometry.LpWidthFront +
                        WallStructureRef.Geometry.LpWidthRear;
                    tmpResults.Vert[18] = fLength * WallStructureRef.Geometry.LpThickness * Routines.Routines.GetLevelingPadBouyantWeight(WallStructureRef, WallStructureRef.WallBlocks);
                }//else if internal is reset, so too are external forces
                else if(WallStructureRef.Geometry.DesignHt > WallStructureRef.Geometry.Ht - 0.1)
                {
                    double fLength;

                    if(WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete)
                    {
                        fLength = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Length + WallStructureRef.Geometry.LpWidthFront 
                            + WallStructureRef.Geometry.LpWidthRear;
                    }
                    else// Lp_Gravel
                        fLength = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Length + WallStructureRef.Geometry.LpThickness / 2.0;

                    if(WallStructureRef.LevelingPad == LevelingPdTypes.lpGravel)
                    {//COMPACTED GRAVEL FOUNDATION SOIL TYPE
                        tmpResults.Vert[18] = fLength * WallStructureRef.Geometry.LpThickness * Routines.Routines.GetLevelingPadBouyantWeight(WallStructureRef, WallStructureRef.WallBlocks);
                    }
                    else
                    {//Lp_concrete
                        tmpResults.Vert[18] = fLength * WallStructureRef.Geometry.LpThickness * Routines.Routines.GetLevelingPadBouyantWeight(WallStructureRef, WallStructureRef.WallBlocks);
                    }
                    // The chosen length is written back to the geometry as LpWidth, so later
                    // readers see the width used for slot 18.
                    WallStructureRef.Geometry.LpWidth = fLength;
                }
                else
                {//STRUCTURE IS INTERNAL, MUST BLANK EFFECT OF LEVELING PAD
                    // Above the base the section is internal, so the pad must not add weight.
                    tmpResults.Vert[18] = 0.0;
                }
            }
            else
                tmpResults.Vert[18] = 0.0;

            //Setup parapet wall
            tmpResults.Vert[21] = WallStructureRef.Geometry.ParapetWallHeight * WallStructureRef.Geometry.ParapetWallWidth * WallStructureRef.Geometry.ParapetWallDensity;

            // Slots 22 and 23 carry no vertical for a gravity wall. Slot 21 is parapet height ×
            // width × density.
            tmpResults.Vert[22] = 0.0;
            tmpResults.Vert[23] = 0.0;
        }
        /// <summary>
        /// Mass calculation for gravity type walls only.
        /// </summary>
        /// <param name="vidx"></param>
        /// <returns></returns>
        public virtual double CalcSeismicMass(int vidx)
        {
            // Only vidx 1 has a mass, the sum of vertical slots 1 and 2. Every other index returns
            // 0.
            Results tmpResults = Routines.Routines.GetResultsData(WallStructureRef);

            switch(vidx)
            {
                case 1:
                    // Convert.ToSingle narrows the sum to float precision before it is widened
                    // back to double on return.
                    return Convert.ToSingle(tmpResults.Vert[1] + tmpResults.Vert[2]);
            }

            return 0.0;
        }
        /// <summary>
        /// Fills the Horiz slots. It first computes the net thrust with and without seismic, then
        /// clears slots 0 to 27 and resolves each thrust by cos(ResultAngle). It then overrides the
        /// results for water and cohesion, and finally sets passive slot 24 and water slot 22.
        /// </summary>
        public virtual void CalcHorizontals()
        {
            Results tmpResults = Routines.Routines.GetResultsData(WallStructureRef);
            EarthPressure tmpEarthPressure = Routines.Routines.GetEarthPressureExternal(WallStructureRef);

            double dFPa = 0.0;

            double dFPaw1 = 0.0;
            double dFPaw2 = 0.0;
            double dFPaw3 = 0.0;

            // Water here means water is switched on and waterAboveFooting is set. When both hold,
            // dFPa becomes the -1.0 marker and the three water components replace FPa.
            if (WallStructureRef.Geometry.Water == true & WallStructureRef.Geometry.waterAboveFooting == true)
            {
                dFPa = -1.0;

                dFPaw1 = tmpEarthPressure.FPaw1;
                dFPaw2 = tmpEarthPressure.FPaw2;
                dFPaw3 = tmpEarthPressure.FPaw3;
            }
            else
                dFPa = tmpEarthPressure.FPa;

            double dFPaS = tmpEarthPressure.FPaS;
            double dFPaS2 = tmpEarthPressure.FPaS2;
            double dFPaSUniform = tmpEarthPressure.FPaSUniform;
            double dFPaSD = tmpEarthPressure.FPaSD;
            double dFPaC = tmpEarthPressure.FPaC;
            double dFPaT = tmpEarthPressure.FPaT;
            double dFPhor = tmpEarthPressure.FPhor;
            double dFPpassiveWall = tmpEarthPressure.FPpassiveWall;
            double dFPae = tmpEarthPressure.FPae;
            double dFPir = tmpEarthPressure.FPir;
            double dFPif = tmpEarthPressure.FPif;
            double dFPaTSeismic = tmpEarthPressure.FPaTSeismic;

            // The marker picks the sum. A negative dFPa means the water components are summed in
            // place of FPa.
            if (dFPa < 0.0)
            {
                // Net horizontal thrust: the active and surcharge pressures, minus cohesion, plus
                // FPhor, minus passive resistance, plus FPwd and FPwr (the resistance, negative).
                dFPaT = dFPaw1 + dFPaw2 + dFPaw3 + dFPaS + dFPaS2 + dFPaSUniform + dFPaSD - dFPaC + dFPhor - dFPpassiveWall + tmpEarthPressure.FPwd + tmpEarthPressure.FPwr;

                // The seismic total adds the dynamic thrust FPae and FPif to the static sum and is
                // stored on the shared earth pressure object. Without seismic it is reset to 0 so
                // no stale value remains.
                if (WallStructureRef.Seismic.SeismicOn == true)
                    tmpEarthPressure.FPaTSeismic = dFPaw1 + dFPaw2 + dFPaw3 + dFPae + dFPif + dFPaS + dFPaS2 + dFPaSUniform + dFPaSD - dFPaC + dFPhor - dFPpassiveWall + tmpEarthPressure.FPwd + tmpEarthPressure.FPwr;
                else
                    tmpEarthPressure.FPaTSeismic = 0.0;
            }
            else
            {
                // Dry sum: for example FPa 10, FPaS 2, cohesion 1 and the other terms 0 give dFPaT
                // 11. This total stays local and is not written back.
                dFPaT = dFPa + dFPaS + dFPaS2 + dFPaSUniform + dFPaSD - dFPaC + dFPhor - dFPpassiveWall + tmpEarthPressure.FPwd + tmpEarthPressure.FPwr;

                if (WallStructureRef.Seismic.SeismicOn == true)
                    tmpEarthPressure.FPaTSeismic = dFPa + dFPae + dFPif + dFPaS + dFPaS2 + dFPaSUniform + dFPaSD - dFPaC + dFPhor - dFPpassiveWall + tmpEarthPressure.FPwd + tmpEarthPressure.FPwr;
                else
                    tmpEarthPressure.FPaTSeismic = 0.0;
            }

            //Internal horizontal forces
            for (int i = 0; i < 28; i++)
            {
                // Slot 28 is outside this loop, so it keeps whatever value it had before.
                tmpResults.Horiz[i] = 0.0;
            }

            if (Routines.Routines.GetCalcLevelingPad(WallStructureRef) == true)
            {
                // When the leveling pad is calculated, the raw FPa is used even in the water case.
                // The water block below then overrides slot 9. Passive slot 24 and slot 27 (FPhor)
                // are also set here.
                tmpResults.Horiz[9] = tmpEarthPressure.FPa * Math.Cos(tmpEarthPressure.ResultAngle);
                tmpResults.Horiz[10] = tmpEarthPressure.FPaS * Math.Cos(tmpEarthPressure.ResultAngle);
                tmpResults.Horiz[25] = tmpEarthPressure.FPaS2 * Math.Cos(tmpEarthPressure.ResultAngle);
                tmpResults.Horiz[11] = tmpEarthPressure.FPaSD * Math.Cos(tmpEarthPressure.ResultAngle);
                tmpResults.Horiz[19] = tmpEarthPressure.FPaSUniform * Math.Cos(tmpEarthPressure.ResultAngle);
                tmpResults.Horiz[25] = tmpEarthPressure.FPaS2 * Math.Cos(tmpEarthPressure.ResultAngle);

                tmpResults.Horiz[24] = tmpEarthPressure.FPpassiveWall;

                tmpResults.Horiz[27] = tmpEarthPressure.FPhor;

                if (WallStructureRef.Seismic.SeismicOn == true)
                {
                    // In the leveling-pad case seismic slot 13 takes FPir, while the other branch
                    // uses FPif.
                    tmpResults.Horiz[13] = tmpEarthPressure.FPir;
                    tmpResults.Horiz[15] = tmpEarthPressure.FPib;
                    tmpResults.Horiz[16] = tmpEarthPressure.FPae * Math.Cos(tmpEarthPressure.ResultAngle);
                    tmpResults.Horiz[17] = tmpEarthPressure.FPidl * Math.Cos(tmpEarthPressure.ResultAngle);
                }
            }
            //if surcharge is present, but the FFaceAngle is negative, this implies a vertical problem with footing.  Since other horizontal problems
            //can also exist with footings (an uneven base pressure) we still need to include the seismic forces in gravity design
            else
            {
                // Here dFPa can be the -1.0 water marker, which would make slot 9 negative. The
                // water block below always replaces it in that case.
                tmpResults.Horiz[9] = dFPa * Math.Cos(tmpEarthPressure.ResultAngle);
                tmpResults.Horiz[10] = dFPaS * Math.Cos(tmpEarthPressure.ResultAngle);
                tmpResults.Horiz[25] = dFPaS2 * Math.Cos(tmpEarthPressure.ResultAngle);
                tmpResults.Horiz[11] = dFPaSD * Math.Cos(tmpEarthPressure.ResultAngle);
                tmpResults.Horiz[19] = dFPaSUniform * Math.Cos(tmpEarthPressure.ResultAngle);
                tmpResults.Horiz[27] = dFPhor;

                if (WallStructureRef.Seismic.SeismicOn == true)
                {
                    tmpResults.Horiz[13] = tmpEarthPressure.FPif;
                    tmpResults.Horiz[15] = tmpEarthPressure.FPib;
                    tmpResults.Horiz[16] = tmpEarthPressure.FPae * Math.Cos(tmpEarthPressure.ResultAngle);
                    tmpResults.Horiz[17] = tmpEarthPressure.FPidl * Math.Cos(tmpEarthPressure.ResultAngle);
                }
            }

            if (WallStructureRef.Geometry.Water == true & WallStructureRef.Geometry.waterAboveFooting == true)
            {
                // The water thrust replaces slot 9 and is clamped at 0 so a negative sum cannot
                // pull the wall.
                tmpResults.Horiz[9] = (dFPaw1 + dFPaw2 + dFPaw3) * Math.Cos(tmpEarthPressure.ResultAngle);

                if (tmpResults.Horiz[9] < 0.0)
                {
                    tmpResults.Horiz[9] = 0.0;
                }

                if (dFPaC > 0.0)
                {
                    // The cohesion test in the water case also includes the water resistance terms
                    // FPwd and FPwr, which the vertical method leaves out.
                    double fp1 = dFPaw1 + dFPaw2 + dFPaw3 + dFPaS + dFPaS2 + dFPaSUniform + dFPaSD + (tmpEarthPressure.FPwd + tmpEarthPressure.FPwr);

                    if (fp1 - dFPaC > 0.0)
                    {
                        double dHx = WallStructureRef.Geometry.Ht - WallStructureRef.GeoPts.W_ElevBack.Y;

                        Tuple<double, double, double, double, double, double, double> tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform
                            = Routines.Routines.DistributeFPaCWater(dFPaw1, dFPaw2, dFPaw3, dFPaS, dFPaS2, dFPaSD, dFPaC, dHx, WallStructureRef.Geometry.DesignHt);

                        tmpEarthPressure.FPaT = tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item1 + tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item2
                            + tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item3 + tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item4
                            + tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item5 + tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item6
                            + dFPaSUniform - tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item7;

                        tmpResults.Horiz[9] = (tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item1 + tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item2
                            + tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item3) * Math.Cos(tmpEarthPressure.ResultAngle);

                        // Unlike the vertical method, slot 11 keeps the full FPaSD here rather
                        // than the reduced Item6.
                        tmpResults.Horiz[11] = dFPaSD * Math.Cos(tmpEarthPressure.ResultAngle);
                        tmpResults.Horiz[10] = tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item4 * Math.Cos(tmpEarthPressure.ResultAngle);
                        tmpResults.Horiz[25] = tFPc_FPc_FPcw3_FPcS_FPcS2_FPcSD_FPcSUniform.Item5 * Math.Cos(tmpEarthPressure.ResultAngle);
                        tmpResults.Horiz[19] = dFPaSUniform * Math.Cos(tmpEarthPressure.ResultAngle);
                    }
                    else
                    {//wall/soil interface
                        // Cohesion at or above the total thrust leaves no horizontal earth
                        // pressure in the five pressure slots.
                        tmpResults.Horiz[9] = 0.0;
                        tmpResults.Horiz[10] = 0.0;
                        tmpResults.Horiz[11] = 0.0;
                        tmpResults.Horiz[19] = 0.0;
                        tmpResults.Horiz[25] = 0.0;
                    }
                }
            }
            else if (dFPaC > 0.0)
            {
                // Dry cohesion test. It uses the same components as the vertical method, so both
                // methods agree on whether a net thrust exists.
                double fp1 = dFPa + dFPaS + dFPaS2 + dFPaSD + dFPaSUniform;

                if (fp1 - dFPaC > 0.0)
                {
                    Tuple<double, double, double, double, double> tFPc_FPcW3_FPcS_FPcS2_FPcSD_FPcSUniform
                            = Routines.Routines.DistributeFPaC(dFPa, dFPaS, dFPaS2, dFPaSD, dFPaC, WallStructureRef.Geometry.DesignHt);

                    tmpEarthPressure.FPaT = tFPc_FPcW3_FPcS_FPcS2_FPcSD_FPcSUniform.Item1 + tFPc_FPcW3_FPcS_FPcS2_FPcSD_FPcSUniform.Item2
                            + tFPc_FPcW3_FPcS_FPcS2_FPcSD_FPcSUniform.Item3 + tFPc_FPcW3_FPcS_FPcS2_FPcSD_FPcSUniform.Item4
                            + dFPaSUniform - tFPc_FPcW3_FPcS_FPcS2_FPcSD_FPcSUniform.Item5;

                    // The tuple maps Item1 to slot 9, Item2 to 10, Item3 to 25 and Item4 to 11.
                    // FPaT is the reduced sum plus the uniform surcharge minus Item5.
                    tmpResults.Horiz[9] = tFPc_FPcW3_FPcS_FPcS2_FPcSD_FPcSUniform.Item1 * Math.Cos(tmpEarthPressure.ResultAngle);
                    tmpResults.Horiz[10] = tFPc_FPcW3_FPcS_FPcS2_FPcSD_FPcSUniform.Item2 * Math.Cos(tmpEarthPressure.ResultAngle);
                    tmpResults.Horiz[11] = tFPc_FPcW3_FPcS_FPcS2_FPcSD_FPcSUniform.Item4 * Math.Cos(tmpEarthPressure.ResultAngle);
                    tmpResults.Horiz[25] = tFPc_FPcW3_FPcS_FPcS2_FPcSD_FPcSUniform.Item3 * Math.Cos(tmpEarthPressure.ResultAngle);
                    tmpResults.Horiz[19] = dFPaSUniform * Math.Cos(tmpEarthPressure.ResultAngle);
                }
                else
                {//wall/soil interface
                    // Each slot that was positive becomes exactly 0.1, and zero stays 0. For
                    // example, 3.2 becomes 0.1. Seismic slots 16 and 17 are also floored here.
                    tmpResults.Horiz[9] = tmpResults.Horiz[9] > 0.0 ? 0.1 : 0.0; //Help with phantom loading in List Boxes - Holds the weight down to 0.1kip
                    tmpResults.Horiz[10] = tmpResults.Horiz[10] > 0.0 ? 0.1 : 0.0;  // Let's make sure that triangular or rectanglar shouldn't give a magnitude less than
                    tmpResults.Horiz[11] = tmpResults.Horiz[11] > 0.0 ? 0.1 : 0.0;
                    tmpResults.Horiz[19] = tmpResults.Horiz[19] > 0.0 ? 0.1 : 0.0;
                    tmpResults.Horiz[25] = tmpResults.Horiz[25] > 0.0 ? 0.1 : 0.0;
                    tmpResults.Horiz[16] = tmpResults.Horiz[16] > 0.0 ? 0.1 : 0.0;
                    tmpResults.Horiz[17] = tmpResults.Horiz[17] > 0.0 ? 0.1 : 0.0;
                }
            }

            //Setup the passive earth forces
            if (GlobalVar.Preferences.CkbPassiveDepth == true)
            {
                // fHHex is the height above the embedment. Passive resistance is counted only when
                // the design height reaches below it by at least DepthForPassive. For example, Ht
                // 10, Embed 2, DesignHt 10 and depth 0.5 give fHx 1.5, so CalcPpWall runs.
                double fHHex = WallStructureRef.Geometry.Ht - WallStructureRef.Geometry.Embed;
                double fHx = WallStructureRef.Geometry.DesignHt - fHHex - GlobalVar.Preferences.DepthForPassive;

                tmpResults.LenY[24] = fHx / 3;

                if (WallStructureRef.Geometry.DesignHt > fHHex && fHx >= 0.0)
                {
                    tmpResults.Horiz[24] = tmpEarthPressure.CalcPpWall(WallStructureRef, true);
                }
                else
                    tmpResults.Horiz[24] = 0.0;
            }
            else
                tmpResults.Horiz[24] = 0.0;

            // The arm set inside the passive block is replaced here. For example, Embed 2 and
            // DepthForPassive 0.5 give (2 − 0.5) / 3 = 0.5.
            tmpResults.LenX[24] = 0.0;
            // The passive arm is a third of the embedment below DepthForPassive, measured from the base.
            tmpResults.LenY[24] = GlobalVar.Preferences.DepthForPassive < WallStructureRef.Geometry.Embed ? (WallStructureRef.Geometry.Embed - GlobalVar.Preferences.DepthForPassive) / 3.0 : 0.0;

            // Slot 21 is the parapet, which gives no horizontal. Slot 22 stays 0 from the clearing
            // loop unless the water test below holds.
            tmpResults.Horiz[21] = 0.0;

            //Setup the water earth forces
            if (WallStructureRef.Geometry.Water == true & WallStructureRef.Geometry.waterAboveFooting == true)
            {
                tmpResults.Horiz[22] = tmpEarthPressure.FPwd + tmpEarthPressure.FPwr;
            }
        }
        /// <summary>
        /// Returns the weighted mean of the arms of the three water components, each weighted by
        /// its force FPaw1 to FPaw3. When their sum is not positive it returns 0.
        /// </summary>
        private double CalcEquivalentX()
        {
            double dFfEv = WallStructureRef.Geometry.ElevFront;

            EarthPressure tPFa = Routines.Routines.GetEarthPressureExternal(WallStructureRef);

            double dHE2, dHE3, dOSW1, dOSW2, dOSW3;
            // The arm terms come only when the front elevation is at or below the wall height.
            // Otherwise every arm is 0, so any positive water forces average to 0.
            if (dFfEv <= WallStructureRef.Geometry.Ht)
            {
                dHE2 = Section.WallStructure.Geometry.Ht - Section.WallStructure.Geometry.ElevFront;
                dHE3 = WallStructureRef.Geometry.DesignHt - Section.WallStructure.Geometry.ElevFront;
                // These terms are twice a force divided by a height, so dHE2 and dHE3 must not be
                // zero when this branch runs.
                dOSW2 = 2.0 * tPFa.FPaw1 / dHE2;
                dOSW3 = dOSW2;
                dOSW1 = 2.0 * tPFa.FPaw3 / dHE3;
            }
            else
            {
                dHE2 = 0.0;
                dHE3 = 0.0;
                dOSW2 = 0.0;
                dOSW3 = dOSW2;
                dOSW1 = 0.0;
            }

            double dPW1 = tPFa.FPaw1;
            double dPW2 = tPFa.FPaw2;
            double dPW3 = tPFa.FPaw3;

            if (dPW1 + dPW2 + dPW3 > 0.0)
            {
                return (dPW1 * (dOSW2 / 3.0) + dPW2 * dOSW3 / 2.0 + dPW3 * (dOSW3 + dOSW1 / 3.0))/ (dPW1 + dPW2 + dPW3);
            }
            else
                return 0.0;
        }
        /// <summary>
        /// Height of the water resultant above the base, as the force-weighted mean of three arms.
        /// FPaw1 sits dHH4/3 above the dHH5 band, FPaw2 at the band's midheight and FPaw3 at a
        /// third of it.
        /// </summary>
        public virtual double CalcEquivalentHt()
        {
            double dDx = 0.0;

            EarthPressure tPFa = Routines.Routines.GetEarthPressureExternal(WallStructureRef);

            double tst1 = tPFa.FPaw1;
            double tst2 = tPFa.FPaw2;
            double tst3 = tPFa.FPaw3;

            double dHE4 = WallStructureRef.Geometry.Ht - Section.WallStructure.Geometry.ElevBack;

            double dHH4 = dHE4;

            // dHH4 is clamped to 0..DesignHt. For example, Ht 12, ElevBack 4 and DesignHt 10 give
            // 8. A negative ElevBack would give 13, which is cut to 10 and leaves dHH5 at 0.
            if (dHE4 <= 0.0)
                dHH4 = 0.0;
            else if (dHE4 >= WallStructureRef.Geometry.DesignHt)
                dHH4 = WallStructureRef.Geometry.DesignHt;

            double dHH5 = WallStructureRef.Geometry.DesignHt - dHH4;

            double dHH6 = dHH5;

            // Example: DesignHt 10 and dHH4 8 leave dHH5 2. With only FPaw3 = 6 the result is 6 ×
            // (2/3) / 6 ≈ 0.67. With all three forces zero the result stays 0.
            if(tst1 + tst2 + tst3 > 0.0)
                dDx = (tst1 * (dHH5 + dHH4 / 3.0) + tst2 * (dHH6 / 2.0) + tst3 * (dHH6 / 3.0))/ (tst1 + tst2 + tst3);

            return dDx;
        }

        /// <summary>
        /// Resultant height of differential water pressure. A triangle of γw × (back − front)² / 2
        /// is combined with a rectangle γw × (back − front) × (front − DHt). The back level is
        /// ElevBack, or ElevMSEBack when mse is true.
        /// </summary>
        double CalcEquivalentWaterHt(bool mse)
        {
            //ANALYZE A WALL WITH ALL SURFACE LOADS STARTING AT THE WALL/SOIL INTERFACE

            double DHt = WallStructureRef.Geometry.Ht - WallStructureRef.Geometry.DesignHt;
            // The front water level is capped at the wall height, so a higher front level is
            // treated as level with the top.
            double ElevFront = Section.WallStructure.Geometry.ElevFront;
            double FInp = Section.WallStructure.Geometry.ElevBack;
            if (Section.WallStructure.Geometry.ElevFront > Section.WallStructure.Geometry.Ht)
                ElevFront = Section.WallStructure.Geometry.Ht;

            if (mse == false)
            {
                // Only water above DHt, the level of the design section base, counts. Otherwise
                // the result is 0.
                if (DHt < Section.WallStructure.Geometry.ElevBack)
                {
                    double fTmp4 = (ElevFront - DHt) / 2.0;
                    // Example: DHt 0, front 2, back 5. The triangle arm is 3/3 + 2 = 3 with force
                    // 4.5γw. The rectangle arm is 1 with force 6γw. The result is (13.5 + 6) /
                    // 10.5 ≈ 1.86.
                    double fTmp = (FInp - ElevFront) / 3.0 + (ElevFront - DHt);

                    if (fTmp4 < 0.0)
                        fTmp4 = 0.0;

                    double fTmp1 = 0.5 * GlobalVar.GammaWater * Util.Square(FInp - ElevFront);
                    double fTmp2;

                    // When the front level is at or below DHt there is no rectangle part, so only
                    // the triangle's arm counts.
                    if (fTmp4 <= 0.0)
                        fTmp2 = 0.0;
                    else
                        fTmp2 = GlobalVar.GammaWater * (FInp - ElevFront) * (ElevFront - DHt);

                    if (fTmp1 + fTmp2 > 0.0)
                        return (fTmp1 * fTmp + fTmp2 * fTmp4) / (fTmp1 + fTmp2);
                    else
                        return 0.0;
                }
                else
                    return 0.0;
            }
            else if (DHt < Section.WallStructure.Geometry.ElevMSEBack)
            {
                // The MSE branch repeats the same triangle-plus-rectangle formula, with
                // ElevMSEBack as the back water level.
                double fTmp4 = (ElevFront - DHt) / 2.0;
                double fTmp = (WallStructureRef.Geometry.ElevMSEBack - ElevFront) / 3.0 + (ElevFront - DHt);

                if (fTmp4 < 0.0)
                    fTmp4 = 0.0;

                double fTmp1 = 0.5 * GlobalVar.GammaWater * Util.Square(Section.WallStructure.Geometry.ElevMSEBack - ElevFront);
                double fTmp2;

                if (fTmp4 <= 0.0)
                    fTmp2 = 0.0;
                else
                    fTmp2 = GlobalVar.GammaWater * (Section.WallStructure.Geometry.ElevMSEBack - ElevFront) * (ElevFront - DHt);

                if (fTmp1 + fTmp2 > 0.0)
                    return (fTmp1 * fTmp + fTmp2 * fTmp4) / (fTmp1 + fTmp2);
                else
                    return 0.0;
            }
            else
                return 0.0;
        }

        /// <summary>
        /// Gravity lengths from midpoint of weight to rear of FF
        /// </summary>
        public virtual void CalcLengths()
        {
			// The arm for each force slot is measured from the origin used for the verticals, so
			// the moment sums pair Vert and Horiz with LenX and LenY by slot index.
			EarthPressure tPFa = Routines.Routines.GetEarthPressureExternal(WallStructureRef);
			Results tmpResults = Routines.Routines.GetResultsData(WallStructureRef);

            double dBlk = Routines.Routines.GetBlockHeight() * Math.Tan(tPFa.FFaceAngle);

            //Internal lengths;
            CalcInteralLengthsGravity(tmpResults, WallStructureRef);

            // A full-height design (Ht at least DesignHt as judged by GTE) or a top-of-wall check
            // uses the external-force arms. Otherwise the pad choice picks the base reference.
            if (Routines.Routines.GTE(WallStructureRef.Geometry.Ht, WallStructureRef.Geometry.DesignHt) ||  WallStructureRef.TopDesignCheck == true)
                CalcLengthsForExternalForces(tmpResults, WallStructureRef);
            else if (Routines.Routines.GetCalcLevelingPad(WallStructureRef))
                CalcLengthsToBaseOfConcretePad(tmpResults, WallStructureRef);
            else
                CalcExternalLengthsToTopOfLevelingPad(tmpResults, WallStructureRef);

            // The pad weight acts at half the pad width, taken between its bottom back and bottom
            // front points, at height 0.
            tmpResults.LenX[18] = (WallStructureRef.GeoPts.BottomBackLvlPd.X - WallStructureRef.GeoPts.BottomFrontLvlPd.X) / 2.0;
            tmpResults.LenY[18] = 0.0;

            // Slot 20 takes slot 10's arm here. This replaces the arm CalcInteralLengthsGravity
            // wrote earlier in this method, so only this value remains.
            tmpResults.LenX[19] = tmpResults.LenX[10];
            tmpResults.LenY[19] = tmpResults.LenY[10];

            tmpResults.LenX[20] = tmpResults.LenX[10];
            tmpResults.LenY[20] = tmpResults.LenY[10];

            // The parapet weight acts at half its width from the parapet origin point.
            tmpResults.LenX[21] = WallStructureRef.GeoPts.P_Origin.X + WallStructureRef.Geometry.ParapetWallWidth / 2.0;
            tmpResults.LenY[21] = WallStructureRef.GeoPts.P_Origin.Y;

            tmpResults.LenX[24] = 0.0;
            // This is the same passive arm rule as CalcHorizontals, a third of the embedment below
            // DepthForPassive, or 0 when that depth reaches the embedment.
            tmpResults.LenY[24] = GlobalVar.Preferences.DepthForPassive < WallStructureRef.Geometry.Embed ? (WallStructureRef.Geometry.Embed - GlobalVar.Preferences.DepthForPassive) / 3.0 : 0.0;

            //Setup water lengths if specified
            if (WallStructureRef.Geometry.Water == true)
            {
                CalcLengthsWithWater(tmpResults, WallStructureRef);
            }
            else
            {
                // With no water the water slot gets zero arms, so a leftover arm cannot feed a
                // moment.
                tmpResults.LenX[22] = 0.0;
                tmpResults.LenY[22] = 0.0;
            }
        }

        /// <summary>
        /// Calc internal lengths GRAVITY type walls only which is the XS[], YS[], XH[], YH[], XP[], YP[]
        /// </summary>
        void CalcInteralLengthsGravity(Results tmpResults, WallStructure wallStructure)
        {
            // Slots 0 to 2 take the centres of mass of soil, blocks and soil wedge that are
            // already stored on the structure.
            if(wallStructure.TopDesignCheck == true)
            {
                tmpResults.LenX[0] = wallStructure.CenterOfMassSoil.X;
                tmpResults.LenY[0] = wallStructure.CenterOfMassSoil.Y;

                tmpResults.LenX[1] = wallStructure.CenterOfMassBlocks.X;
                tmpResults.LenY[1] = wallStructure.CenterOfMassBlocks.Y;

                tmpResults.LenX[2] = WallStructureRef.CenterOfMassSoilWedge.X;
                tmpResults.LenY[2] = WallStructureRef.CenterOfMassSoilWedge.Y;
            }
            else
            {
                tmpResults.LenX[0] = wallStructure.CenterOfMassSoil.X;
                tmpResults.LenY[0] = wallStructure.CenterOfMassSoil.Y;

                tmpResults.LenX[1] = wallStructure.CenterOfMassBlocks.X;
                tmpResults.LenY[1] = wallStructure.CenterOfMassBlocks.Y;

                tmpResults.LenX[2] = WallStructureRef.CenterOfMassSoilWedge.X;
                tmpResults.LenY[2] = WallStructureRef.CenterOfMassSoilWedge.Y;
            }

            double eelev;

            // eelev is the back limit of the soil block: the bottom back point when the interface
            // is vertical, otherwise the top of grade.
            if (Section.VertInterface)
                eelev = WallStructureRef.GeoPts.BottomBack.X;
            else
                eelev = WallStructureRef.GeoPts.GradeTop.X;

            //Horizontal lengths
            tmpResults.LenX[7] = (eelev - wallStructure.GeoPts.LLOffset.X) / 2.0 + wallStructure.GeoPts.LLOffset.X - wallStructure.GeoPts.BottomFront.X;
            // Each surcharge arm is the midpoint between its offset and eelev, measured from the
            // bottom front point. For example, eelev 6, offset 2 and front 0 give 4. The height is
            // half of the slope rise plus DesignHt.
            tmpResults.LenY[7] = (wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.GradeTop.Y + wallStructure.Geometry.DesignHt) / 2.0;

            tmpResults.LenX[8] = (eelev - wallStructure.GeoPts.DLOffset.X) / 2.0 + wallStructure.GeoPts.DLOffset.X - wallStructure.GeoPts.BottomFront.X;
            tmpResults.LenY[8] = (wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.GradeTop.Y + wallStructure.Geometry.DesignHt) / 2.0;

            tmpResults.LenX[26] = (eelev - wallStructure.GeoPts.LL2Offset.X) / 2.0 + wallStructure.GeoPts.LL2Offset.X - wallStructure.GeoPts.BottomFront.X;
            tmpResults.LenY[26] = (wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.GradeTop.Y + wallStructure.Geometry.DesignHt) / 2.0;

            tmpResults.LenX[28] = (eelev - wallStructure.GeoPts.UniformOffset.X) / 2.0 + wallStructure.GeoPts.UniformOffset.X - wallStructure.GeoPts.BottomFront.X;
            tmpResults.LenY[28] = (wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.GradeTop.Y + wallStructure.Geometry.DesignHt) / 2.0;

            tmpResults.LenX[20] = (eelev - wallStructure.GeoPts.UniformOffset.X) / 2.0 + wallStructure.GeoPts.UniformOffset.X - wallStructure.GeoPts.BottomFront.X;
            tmpResults.LenY[20] = (wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.GradeTop.Y + wallStructure.Geometry.DesignHt) / 2.0;

            // Slot 5 is the sloped-fill triangle. Its arm is two thirds along from the slope toe
            // and a third of its rise above DesignHt. The triangle stops at eelev when eelev is
            // before the slope's end.
            if(eelev < wallStructure.GeoPts.SlopeOff.X)
            {
                double tmpZ = (eelev - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);

                // Example: toe at 1, eelev 7 and slope 45° give a rise of 6. LenX is 6 × 2/3 + 1 =
                // 5 and LenY is DesignHt + 2.
                tmpResults.LenX[5] = (eelev - wallStructure.GeoPts.SlopeToe.X) * 2.0 / 3.0 + wallStructure.GeoPts.SlopeToe.X;
                tmpResults.LenY[5] = tmpZ / 3.0 + wallStructure.Geometry.DesignHt;
            }
            else
            {
                double tmpZ = (wallStructure.GeoPts.SlopeOff.X - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);

                tmpResults.LenX[5] = (wallStructure.GeoPts.SlopeOff.X - wallStructure.GeoPts.SlopeToe.X) * 2f / 3f + wallStructure.GeoPts.SlopeToe.X;
                tmpResults.LenY[5] = tmpZ / 3.0 + wallStructure.Geometry.DesignHt;
            }

            // Slot 6 is the level band past the slope's end, placed at its midpoint. It is set
            // only when eelev lies beyond SlopeOff, and otherwise keeps its prior value.
            if(eelev > wallStructure.GeoPts.SlopeOff.X)
            {
                double tmpZ = wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.SlopeToe.Y;

                tmpResults.LenX[6] = (eelev - wallStructure.GeoPts.SlopeOff.X) / 2 + wallStructure.GeoPts.SlopeOff.X;
                tmpResults.LenY[6] = tmpZ / 2 + wallStructure.Geometry.DesignHt;
            }
        }

        /// <summary>
        /// Gravity only
        /// Lengths for external/internal Mass and lengths for deformation, but not cross-section
        /// </summary>
        /// <param name="tmpResults"></param>
        /// <param name="wallStructure"></param>
        void CalcLengthsForExternalForces(Results tmpResults, WallStructure wallStructure)
        {
            
            // BackHt on the geometry is refreshed first from the back depth for the chosen
            // interface type, as a side effect of computing the arms.
            EarthPressure tmpEarthPressure = Routines.Routines.GetEarthPressureExternal(wallStructure);
            wallStructure.Geometry.BackHt = Routines.Routines.GetBackHeight(wallStructure, Routines.Routines.GetBackDepth(wallStructure, Section.VertInterface));

            //For external forces of the FF section we need to account for the block depth and unique wall length;

            //If FF section has the same bottom edge, as the block section; then account for the slope, otherwise don't
            if (GlobalVar.CheckTopOfWall)
            {
                double dBlk = Routines.Routines.GetBlockDepth();//back face of wall
                // The triangular thrust acts at a third of DesignHt, shifted along the face by
                // tan(FFaceAngle). For example, block depth 2, DesignHt 9 and tan 0.1 give 2.3 at
                // height 3.
                tmpResults.LenX[9] = dBlk + wallStructure.Geometry.DesignHt / 3.0 * Math.Tan(tmpEarthPressure.FFaceAngle);
                tmpResults.LenY[9] = wallStructure.Geometry.DesignHt / 3.0;

                // Rectangular surcharge thrusts act at half the design height.
                tmpResults.LenX[10] = dBlk + wallStructure.Geometry.DesignHt / 2.0 * Math.Tan(tmpEarthPressure.FFaceAngle);
                tmpResults.LenY[10] = wallStructure.Geometry.DesignHt / 2.0;

                tmpResults.LenX[11] = dBlk + wallStructure.Geometry.DesignHt / 2.0 * Math.Tan(tmpEarthPressure.FFaceAngle);
                tmpResults.LenY[11] = wallStructure.Geometry.DesignHt / 2.0;

                tmpResults.LenX[25] = dBlk + wallStructure.Geometry.DesignHt / 2.0 * Math.Tan(tmpEarthPressure.FFaceAngle);
                tmpResults.LenY[25] = wallStructure.Geometry.DesignHt / 2.0;
            }
            else
            {
                // Without the top-of-wall check, the arms start at the bottom back point instead
                // of the block depth. Only slot 11 also subtracts the bottom front X.
                tmpResults.LenX[9] = wallStructure.GeoPts.BottomBack.X + wallStructure.Geometry.DesignHt / 3.0 * Math.Tan(tmpEarthPressure.FFaceAngle);
                tmpResults.LenY[9] = wallStructure.Geometry.DesignHt / 3.0;

                tmpResults.LenX[10] = wallStructure.GeoPts.BottomBack.X + wallStructure.Geometry.DesignHt / 2.0 * Math.Tan(tmpEarthPressure.FFaceAngle);
                tmpResults.LenY[10] = wallStructure.Geometry.DesignHt / 2.0;

                tmpResults.LenX[11] = wallStructure.GeoPts.BottomBack.X + wallStructure.Geometry.DesignHt / 2.0 * Math.Tan(tmpEarthPressure.FFaceAngle) - wallStructure.GeoPts.BottomFront.X;
                tmpResults.LenY[11] = wallStructure.Geometry.DesignHt / 2.0;

                tmpResults.LenX[25] = wallStructure.GeoPts.BottomBack.X + wallStructure.Geometry.DesignHt / 2.0 * Math.Tan(tmpEarthPressure.FFaceAngle);
                tmpResults.LenY[25] = wallStructure.Geometry.DesignHt / 2.0;
            }

            // Seismic slots 13 to 16 share slot 10's horizontal arm. Slot 16 sits at half the
            // height from the bottom back point to the slope intersection.
            tmpResults.LenX[13] = tmpResults.LenX[10];
            tmpResults.LenY[13] = 0.5 * wallStructure.Geometry.DesignHt;

            tmpResults.LenX[14] = tmpResults.LenX[10];
            tmpResults.LenY[14] = 0.5 * wallStructure.Geometry.DesignHt;

            tmpResults.LenX[15] = tmpResults.LenX[10];
            tmpResults.LenY[15] = 0.5 * wallStructure.Geometry.DesignHt;

            tmpResults.LenX[16] = tmpResults.LenX[10];
            tmpResults.LenY[16] = 0.5f * (wallStructure.GeoPts.SlopeInt.Y - wallStructure.GeoPts.BottomBack.Y);

            // Slot 17 is placed at half of slot 9's arm and at the height of the slope
            // intersection.
            tmpResults.LenX[17] = tmpResults.LenX[9] / 2.0;
            tmpResults.LenY[17] = wallStructure.GeoPts.SlopeInt.Y;

            // The water force arm is at half the grade height above the bottom back point, shifted
            // along the face and measured from the bottom front point.
            tmpResults.LenX[22] = wallStructure.GeoPts.BottomBack.X + (wallStructure.GeoPts.GradeTop.Y - wallStructure.GeoPts.BottomBack.Y) / 2.0 * Math.Tan(tmpEarthPressure.FFaceAngle) - wallStructure.GeoPts.BottomFront.X;
        }
    }
}

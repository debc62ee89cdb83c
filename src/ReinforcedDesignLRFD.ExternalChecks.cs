/*
 * Works out the LRFD external stability of a reinforced wall. It totals forces, takes moments
 * about the toe and about the center, and derives sliding ratios, eccentricity and the strength of
 * each reinforcement connection. Every result is written into the shared objects reached through
 * WallStructureRef: ResultData, OFoS, seisOFoS and the Reinforcing list. Targets are read from
 * IFoS and seisIFoS. SetSlidingLength and SetOverturningLength drive the search for a
 * reinforcement length. Each pass reruns the chain from CalcReactions through SumForces, plus the
 * moment methods for overturning. Each pass then grows FreinLength by Geometry.Increment until the
 * target ratios are met, so forces and lever arms must exist before moments and ratios are taken.
 */
using CydaZo.Routines;
using System;
using System.Windows.Forms;

namespace CydaZo
{
    
    /// <summary>
    /// Summary description for ReinforcedDesignLRFD.
    /// </summary>
    public partial class ReinforcedDesignLRFD : ReinforcedDesign
    {
        
        /// <summary>
        /// Runs the base calculation first, then rebuilds the toe moments. Each vertical force
        /// Vert[i] times its horizontal arm LenX[i] goes into MomY, and each horizontal force
        /// Horiz[i] times its vertical arm LenY[i] goes into MomX. For example, Vert[3] = 20 with
        /// LenX[3] = 1.5 gives MomY[3] = 30, which then counts toward SumMr.
        /// </summary>
        public override void CalcMoments()
        {
            base.CalcMoments();

            // The four sums are zeroed on every call because the length-search loops call this
            // method repeatedly; without the reset, totals would pile up from pass to pass.
            WallStructureRef.ResultData.SumMo = 0.0;
            WallStructureRef.ResultData.SumMr = 0.0;
            WallStructureRef.ResultData.SumMoS = 0.0;
            WallStructureRef.ResultData.SumMrS = 0.0;

            for (int i = 0; i < 11; i++)
            {
                WallStructureRef.ResultData.MomY[i] = WallStructureRef.ResultData.Vert[i] * WallStructureRef.ResultData.LenX[i];
                if (i > 8 && i < 12)
                    WallStructureRef.ResultData.MomX[i] = WallStructureRef.ResultData.Horiz[i] * WallStructureRef.ResultData.LenY[i];
            }
            WallStructureRef.ResultData.MomY[19] = WallStructureRef.ResultData.Vert[19] * WallStructureRef.ResultData.LenX[19];
            WallStructureRef.ResultData.MomX[19] = WallStructureRef.ResultData.Horiz[19] * WallStructureRef.ResultData.LenY[19];

            WallStructureRef.ResultData.MomY[26] = WallStructureRef.ResultData.Vert[26] * WallStructureRef.ResultData.LenX[26];
            WallStructureRef.ResultData.MomX[26] = WallStructureRef.ResultData.Horiz[26] * WallStructureRef.ResultData.LenY[26];
            WallStructureRef.ResultData.MomY[25] = WallStructureRef.ResultData.Vert[25] * WallStructureRef.ResultData.LenX[25];
            WallStructureRef.ResultData.MomX[25] = WallStructureRef.ResultData.Horiz[25] * WallStructureRef.ResultData.LenY[25];

            // Seismic overturning moments take their forces from ExternalEP instead of the Horiz
            // array. FPae enters as half its value times the cosine of FDelta, so FPae = 40 with
            // FDelta = 0 gives 20 times LenY[16].
            if (WallStructureRef.Seismic.SeismicOn)
            {
                WallStructureRef.ResultData.MomX[12] = WallStructureRef.ExternalEP.FPir * WallStructureRef.ResultData.LenY[12];

                WallStructureRef.ResultData.MomX[13] = WallStructureRef.ExternalEP.FPif * WallStructureRef.ResultData.LenY[13];

                WallStructureRef.ResultData.MomX[14] = WallStructureRef.ExternalEP.FPis * WallStructureRef.ResultData.LenY[14];

                WallStructureRef.ResultData.MomX[15] = WallStructureRef.ExternalEP.FPib * WallStructureRef.ResultData.LenY[15];

                WallStructureRef.ResultData.MomX[16] = WallStructureRef.ExternalEP.FPae / 2 * Math.Cos(WallStructureRef.ExternalEP.FDelta) * WallStructureRef.ResultData.LenY[16];

                WallStructureRef.ResultData.MomX[17] = WallStructureRef.ExternalEP.FPidl * WallStructureRef.ResultData.LenY[17];
            }

            // Static totals take entries 0 through 11, then entries 19 and 25. SumMr collects the
            // resisting moments from MomY and SumMo the overturning moments from MomX.
            for (int i = 0; i <= 11; i++)
            {
                WallStructureRef.ResultData.SumMr += WallStructureRef.ResultData.MomY[i];
                WallStructureRef.ResultData.SumMo += WallStructureRef.ResultData.MomX[i];
            }
            WallStructureRef.ResultData.SumMr += WallStructureRef.ResultData.MomY[19];
            WallStructureRef.ResultData.SumMo += WallStructureRef.ResultData.MomX[19];
            WallStructureRef.ResultData.SumMr += WallStructureRef.ResultData.MomY[25];
            WallStructureRef.ResultData.SumMo += WallStructureRef.ResultData.MomX[25];

            // The seismic totals start from the finished static totals and add entries 12 through
            // 16, so this block must run after the static sums. Without seismic, SumMrS and SumMoS
            // keep the zero set at the top.
            if (WallStructureRef.Seismic.SeismicOn)
            {
                WallStructureRef.ResultData.SumMrS = WallStructureRef.ResultData.SumMr;
                WallStructureRef.ResultData.SumMoS = WallStructureRef.ResultData.SumMo;
                for (int i = 12; i <= 16; i++)
                {
                    WallStructureRef.ResultData.SumMrS += WallStructureRef.ResultData.MomY[i];
                    WallStructureRef.ResultData.SumMoS += WallStructureRef.ResultData.MomX[i];
                }
            }
        }

        
        /// <summary>
        /// Mirrors CalcMoments but uses the center lever arms LenXC and LenYC. The results go into
        /// the C-suffixed arrays and sums, and the toe results from CalcMoments are left untouched.
        /// </summary>
        public override void CalcMomentsCenter()
        {
            base.CalcMomentsCenter();

            WallStructureRef.ResultData.SumMoC = 0.0;
            WallStructureRef.ResultData.SumMrC = 0.0;
            WallStructureRef.ResultData.SumMoSC = 0.0;
            WallStructureRef.ResultData.SumMrSC = 0.0;

            for (int i = 0; i < 11; i++)
            {
                WallStructureRef.ResultData.MomYC[i] = WallStructureRef.ResultData.Vert[i] * WallStructureRef.ResultData.LenXC[i];
                if (i > 8 && i < 12)
                    WallStructureRef.ResultData.MomXC[i] = WallStructureRef.ResultData.Horiz[i] * WallStructureRef.ResultData.LenYC[i];
            }
            WallStructureRef.ResultData.MomYC[19] = WallStructureRef.ResultData.Vert[19] * WallStructureRef.ResultData.LenXC[19];
            WallStructureRef.ResultData.MomXC[19] = WallStructureRef.ResultData.Horiz[19] * WallStructureRef.ResultData.LenYC[19];

            WallStructureRef.ResultData.MomYC[26] = WallStructureRef.ResultData.Vert[26] * WallStructureRef.ResultData.LenXC[26];
            WallStructureRef.ResultData.MomXC[26] = WallStructureRef.ResultData.Horiz[26] * WallStructureRef.ResultData.LenYC[26];
            WallStructureRef.ResultData.MomYC[25] = WallStructureRef.ResultData.Vert[25] * WallStructureRef.ResultData.LenXC[25];
            WallStructureRef.ResultData.MomXC[25] = WallStructureRef.ResultData.Horiz[25] * WallStructureRef.ResultData.LenYC[25];

            // The surcharge (22) and driving (23) horizontal moments are formed only in this
            // center version. Both are folded into the center totals after the static loop below.
            WallStructureRef.ResultData.MomXC[22] = WallStructureRef.ResultData.Horiz[22] * WallStructureRef.ResultData.LenYC[22];  //surcharge
            WallStructureRef.ResultData.MomXC[23] = WallStructureRef.ResultData.Horiz[23] * WallStructureRef.ResultData.LenYC[23];  //driving

            if (WallStructureRef.Seismic.SeismicOn)
            {
                WallStructureRef.ResultData.MomXC[12] = WallStructureRef.ExternalEP.FPir * WallStructureRef.ResultData.LenYC[12];
                WallStructureRef.ResultData.MomXC[13] = WallStructureRef.ExternalEP.FPif * WallStructureRef.ResultData.LenYC[13];
                WallStructureRef.ResultData.MomXC[14] = WallStructureRef.ExternalEP.FPis * WallStructureRef.ResultData.LenYC[14];
                WallStructureRef.ResultData.MomXC[15] = WallStructureRef.ExternalEP.FPib * WallStructureRef.ResultData.LenYC[15];
                WallStructureRef.ResultData.MomXC[16] = WallStructureRef.ExternalEP.FPae / 2 * Math.Cos(WallStructureRef.ExternalEP.FDelta) * WallStructureRef.ResultData.LenYC[16];
                WallStructureRef.ResultData.MomXC[17] = WallStructureRef.ExternalEP.FPidl * WallStructureRef.ResultData.LenYC[17];
            }
            for (int i = 0; i <= 11; i++)
            {
                WallStructureRef.ResultData.SumMrC += WallStructureRef.ResultData.MomYC[i];
                WallStructureRef.ResultData.SumMoC += WallStructureRef.ResultData.MomXC[i];
            }
            WallStructureRef.ResultData.SumMrC += WallStructureRef.ResultData.MomYC[19];
            WallStructureRef.ResultData.SumMoC += WallStructureRef.ResultData.MomXC[19];
            WallStructureRef.ResultData.SumMrC += WallStructureRef.ResultData.MomYC[25];
            WallStructureRef.ResultData.SumMoC += WallStructureRef.ResultData.MomXC[25];
            WallStructureRef.ResultData.SumMrC += WallStructureRef.ResultData.MomXC[23];
            WallStructureRef.ResultData.SumMoC += WallStructureRef.ResultData.MomXC[22];

            // As in CalcMoments, the seismic center totals copy the finished static center totals,
            // including the surcharge and driving terms, before adding entries 12 to 16.
            if (WallStructureRef.Seismic.SeismicOn)
            {
                WallStructureRef.ResultData.SumMrSC = WallStructureRef.ResultData.SumMrC;
                WallStructureRef.ResultData.SumMoSC = WallStructureRef.ResultData.SumMoC;
                for (int i = 12; i <= 16; i++)
                {
                    WallStructureRef.ResultData.SumMrSC += WallStructureRef.ResultData.MomYC[i];
                    WallStructureRef.ResultData.SumMoSC += WallStructureRef.ResultData.MomXC[i];
                }
            }
        }

        
        /// <summary>
        /// Totals the vertical and horizontal forces, then copies the horizontal totals into the
        /// driving-force fields used by the length searches. Unlike the two moment methods, this
        /// one does not call a base version first.
        /// </summary>
        public override void SumForces()
        {
            WallStructureRef.ResultData.SumV = 0.0;
            WallStructureRef.ResultData.SumH = 0.0;

            for (int i = 0; i <= 11; i++)
            {
                WallStructureRef.ResultData.SumV += WallStructureRef.ResultData.Vert[i];

            }
            // Vertical entries 19, 25 and 26 are added on top of the 0 to 11 loop. The horizontal
            // total uses only entries 9 to 11, 19, 25 and the surcharge entry 22.
            WallStructureRef.ResultData.SumV += WallStructureRef.ResultData.Vert[19];
            WallStructureRef.ResultData.SumV += WallStructureRef.ResultData.Vert[25];
            WallStructureRef.ResultData.SumV += WallStructureRef.ResultData.Vert[26];
            for (int i = 9; i <= 11; i++)
                WallStructureRef.ResultData.SumH += WallStructureRef.ResultData.Horiz[i];

            WallStructureRef.ResultData.SumH += WallStructureRef.ResultData.Horiz[19] + WallStructureRef.ResultData.Horiz[25];

            WallStructureRef.ResultData.SumH += WallStructureRef.ResultData.Horiz[22];//surcharge horiz

            if (WallStructureRef.Seismic.SeismicOn)
            {
                // The seismic vertical total drops entries 7 and 26, adds entry 10 once more and
                // scales the result by (1 − FKvext). It then adds entries 12 to 15 in full and
                // half of entry 16. Example: SumV = 100, Vert[7] = 10, Vert[26] = 5, Vert[10] = 2
                // and FKvext = 0.1 give 87 × 0.9 = 78.3 before the seismic entries are added.
                WallStructureRef.ResultData.SumVs = (WallStructureRef.ResultData.SumV - WallStructureRef.ResultData.Vert[7] - WallStructureRef.ResultData.Vert[26] + WallStructureRef.ResultData.Vert[10]) * (1.0 - WallStructureRef.Seismic.FKvext) + WallStructureRef.ResultData.Vert[12] + WallStructureRef.ResultData.Vert[13] + WallStructureRef.ResultData.Vert[14] + WallStructureRef.ResultData.Vert[15] + WallStructureRef.ResultData.Vert[16] * 0.5;
                WallStructureRef.ResultData.SumHs = WallStructureRef.ResultData.Horiz[9] + WallStructureRef.ResultData.Horiz[11] + WallStructureRef.ResultData.Horiz[12] + WallStructureRef.ResultData.Horiz[13] + WallStructureRef.ResultData.Horiz[14] + WallStructureRef.ResultData.Horiz[15] + WallStructureRef.ResultData.Horiz[16] * 0.5 + WallStructureRef.ResultData.Horiz[18] + WallStructureRef.ResultData.Horiz[22];//all driving
            }

            if (WallStructureRef.ResultData.SumForcesDr <= 0.0) WallStructureRef.ResultData.SumForcesDr = 0.1;
            if (WallStructureRef.ResultData.SumForcesDrS <= 0.0) WallStructureRef.ResultData.SumForcesDrS = 0.1;

            //impose lrfd loads
            WallStructureRef.ResultData.SumForcesDr = WallStructureRef.ResultData.SumH;//not sliding requirement
            WallStructureRef.ResultData.SumForcesDrS = WallStructureRef.ResultData.SumHs; //not sliding requirement

            // The 0.1 floor keeps both driving totals above zero, so ratios taken against them
            // stay finite and positive. A wall with no net driving force therefore reports 0.1.
            if (WallStructureRef.ResultData.SumForcesDr <= 0.0) WallStructureRef.ResultData.SumForcesDr = 0.1;
            if (WallStructureRef.ResultData.SumForcesDrS <= 0.0) WallStructureRef.ResultData.SumForcesDrS = 0.1;
        }

        /// <summary>
        /// Computes sliding ratios against both the internal (reinforced) soil and the foundation
        /// soil. Resistance is the LRFD vertical sum times tan(Phi), plus FreinLength times
        /// cohesion, scaled by RfSl[0], all divided by the LRFD driving force. Example: a vertical
        /// sum of 200 with Phi = 30° (tan 0.577), no cohesion, RfSl[0] = 1.0 and a driving force of
        /// 80 gives 115.4 / 80 = 1.44.
        /// </summary>
        public override bool CalcSliding()
        {
            WallStructureRef.OFoS.SlidingFndn = 100;
            WallStructureRef.ResultData.SumForcesReLRFD_S1a = WallStructureRef.ResultData.SumVLRFD_S1aSldng * Math.Tan(WallStructureRef.InternalSoil.Phi) + WallStructureRef.ResultData.FreinLength * WallStructureRef.InternalSoil.Coh; // Internal
            WallStructureRef.ResultData.SumForcesReFndnLRFD_S1a = WallStructureRef.ResultData.SumVLRFD_S1aSldng * Math.Tan(WallStructureRef.FoundationSoil.Phi) + WallStructureRef.ResultData.FreinLength * WallStructureRef.FoundationSoil.Coh; // Foundation
            WallStructureRef.ResultData.SumForcesReLRFD_S1a *= WallStructureRef.Factors.RfSl[0];
            WallStructureRef.ResultData.SumForcesReFndnLRFD_S1a *= WallStructureRef.Factors.RfSl[0];
            WallStructureRef.OFoS.Sliding = WallStructureRef.ResultData.SumForcesReLRFD_S1a / WallStructureRef.ResultData.SumForcesDrLRFD_S1a;
            // SlidingBase holds the same internal-soil ratio, so callers that read either field
            // get an identical value.
            WallStructureRef.OFoS.SlidingBase = WallStructureRef.OFoS.Sliding;
            WallStructureRef.OFoS.SlidingFndn = WallStructureRef.ResultData.SumForcesReFndnLRFD_S1a / WallStructureRef.ResultData.SumForcesDrLRFD_S1a;

            // Under seismic with these two design methods, the result depends only on whether both
            // seismic ratios reach 1.0. The static ratios are still written to OFoS. Ratios are
            // rounded to two decimals before comparison, so 0.996 becomes 1.00 and passes while
            // 0.994 becomes 0.99 and fails.
            if (WallStructureRef.Seismic.SeismicOn && (this.Section.DesignMethod == TDesignMethod.AASHTO_LRFD || this.Section.DesignMethod == TDesignMethod.AASHTO_2002))
            {
                WallStructureRef.ResultData.SumForcesReSLRFD_S1a = WallStructureRef.ResultData.SumVsLRFD_S1a * Math.Tan(WallStructureRef.InternalSoil.Phi) + WallStructureRef.ResultData.FreinLength * WallStructureRef.InternalSoil.Coh;
                WallStructureRef.ResultData.SumForcesReFndnSLRFD_S1a = WallStructureRef.ResultData.SumVsLRFD_S1a * Math.Tan(WallStructureRef.FoundationSoil.Phi) + WallStructureRef.ResultData.FreinLength * WallStructureRef.FoundationSoil.Coh;
                WallStructureRef.seisOFoS.Sliding = WallStructureRef.ResultData.SumForcesReSLRFD_S1a / WallStructureRef.ResultData.SumForcesDrSLRFD_S1a;
                WallStructureRef.seisOFoS.SlidingBase = WallStructureRef.seisOFoS.Sliding;
                WallStructureRef.seisOFoS.SlidingFndn = WallStructureRef.ResultData.SumForcesReFndnSLRFD_S1a / WallStructureRef.ResultData.SumForcesDrSLRFD_S1a;
                // With seismic on under AASHTO LRFD or 2002 the result depends only on the seismic
                // ratios; the static ratios are computed but not checked on this path.
                if ((Math.Round(WallStructureRef.seisOFoS.Sliding, 2) >= 1) && (Math.Round(WallStructureRef.seisOFoS.SlidingFndn, 2) >= 1))
                {
                    return true;
                }
                else return false;
            }
            else if (Math.Round(WallStructureRef.OFoS.Sliding, 2) < 1.0)
            {
                return false;
            }
            else if (Math.Round(WallStructureRef.OFoS.SlidingFndn, 2) < 1.0)
            {
                return false;
            }

            if (WallStructureRef.Seismic.SeismicOn && (this.Section.DesignMethod == TDesignMethod.AASHTO_LRFD))
            {
                if (Math.Round(WallStructureRef.seisOFoS.Sliding, 2) < 1.0) return false;
                if (Math.Round(WallStructureRef.seisOFoS.SlidingFndn, 2) < 1.0) return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the overall and seismic eccentricity values on OFoS and seisOFoS from the center
        /// moment sums. It returns whether the overall value ends up positive. When that value is
        /// zero or was clamped to zero, the result is whether the negated value exceeds
        /// IFoS.Eccentricity.
        /// </summary>
        public override bool CalcEccentricity()
        {
            // With no reinforcement the method returns false at once, since the seismic step below
            // reads the top layer's length through TopReinf.
            if (WallStructureRef.Reinforcing.Count == 0) return false;
            int TopReinf = WallStructureRef.Reinforcing.Count - 1;

            // overall
              WallStructureRef.OFoS.Eccentricity = (WallStructureRef.ResultData.SumMomReC + WallStructureRef.ResultData.SumMomDrC) / WallStructureRef.ResultData.SumV;
              // The no-surcharge variant removes the moment and weight of entries 7 and 26 from
              // both the numerator and the denominator. Example: if those two entries carry 15 of
              // a total SumV of 100, the divisor becomes 85.
              WallStructureRef.OFoS.EccentricityNoSurcharge = (WallStructureRef.ResultData.SumMomReC - (WallStructureRef.ResultData.Vert[7] * WallStructureRef.ResultData.LenXC[7] + WallStructureRef.ResultData.Vert[26] * WallStructureRef.ResultData.LenXC[26]) + WallStructureRef.ResultData.SumMomDrC) / (WallStructureRef.ResultData.SumV - WallStructureRef.ResultData.Vert[7] - WallStructureRef.ResultData.Vert[26]);

              if (WallStructureRef.Seismic.SeismicOn)
              {
                  try
                  {
                      // The seismic value is first a distance, (resisting − driving) / SumVs, and
                      // is then turned into a ratio. For a non-negative distance it becomes the
                      // top layer length divided by that distance, so a length of 6 and a distance
                      // of 0.5 give 12. A negative distance, or any exception raised in the block,
                      // leaves 0.
                      WallStructureRef.seisOFoS.Eccentricity = (WallStructureRef.ResultData.SumMomReSC - WallStructureRef.ResultData.SumMomDrSC) / WallStructureRef.ResultData.SumVs;
                      WallStructureRef.seisOFoS.EccentricityNoSurcharge = WallStructureRef.seisOFoS.Eccentricity;
                      if (WallStructureRef.seisOFoS.Eccentricity >= 0) WallStructureRef.seisOFoS.Eccentricity = WallStructureRef.Reinforcing[TopReinf].Lngth / Math.Abs(WallStructureRef.seisOFoS.Eccentricity);
                      else WallStructureRef.seisOFoS.Eccentricity = 0;
                  }
                  catch
                  {
                      WallStructureRef.seisOFoS.Eccentricity = 0;                   
                  }

                  if (WallStructureRef.seisOFoS.Eccentricity < 0) WallStructureRef.seisOFoS.Eccentricity = 0;

              }
              // A negative overall eccentricity is clamped to 0. That clamp is why the final
              // return only reaches the comparison branch with a value of exactly 0.
              if (WallStructureRef.OFoS.Eccentricity >= 0)
              {
                  // do Nothing
              }
              else
              {
                  WallStructureRef.OFoS.Eccentricity = 0;
              }

              if (WallStructureRef.OFoS.Eccentricity > 0)
              {
                  return true;
              }
              else
              {
                  return (-WallStructureRef.OFoS.Eccentricity > WallStructureRef.IFoS.Eccentricity);
              }
              
          }

          /// <summary>
          /// Returns the effective base width without surcharge. For a reinforced wall with layers
          /// present, this is the top layer length minus twice the no-surcharge eccentricity, so a
          /// length of 6 with e = 0.4 gives 5.2. A negative eccentricity keeps the full length.
          /// Gravity mode, or a wall with no layers, uses the leveling pad width instead.
          /// </summary>
          private double CalcBaseWidthNoSurcharge()
          {
              double Length = 0.0;
            if (!GlobalVar.Gravity && WallStructureRef.Reinforcing.Count > 0)
            {   
                if (WallStructureRef.OFoS.EccentricityNoSurcharge >= 0) 
                {
                    Length = WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count-1].Lngth - 2.0 * Math.Abs(WallStructureRef.OFoS.EccentricityNoSurcharge);
                }
                else
                {
                    Length = WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count-1].Lngth;
                }
            }
            else Length = WallStructureRef.Geometry.LpWidth;

              return Length;
          }

          /// <summary>
          /// Same reduction as CalcBaseWidthNoSurcharge but driven by the overall eccentricity. Two
          /// other differences: reinforcement alone selects the layer length, even in gravity mode,
          /// and in gravity mode a gravel leveling pad adds its thickness to the width.
          /// </summary>
          private double GetFootingWidth()
          {
              double Length = 0.0;
            if (WallStructureRef.Reinforcing.Count > 0)
            {   
                if (WallStructureRef.OFoS.Eccentricity >= 0) Length = WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count-1].Lngth - 2.0 * Math.Abs(WallStructureRef.OFoS.Eccentricity);
                else Length = WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count-1].Lngth;
            }
            else Length = WallStructureRef.Geometry.LpWidth;
            if (GlobalVar.Gravity)
            {
                if (WallStructureRef.LevelingPad == LevelingPdTypes.lpGravel)
                {
                    Length = Length + WallStructureRef.Geometry.LpThickness;
                }
            }

            return Length;

          }

          /// <summary>
          /// Fills Nq, Nc and Ng from the foundation friction angle, taken in radians because
          /// Math.Tan is used. Example at Phi = 30°: Nq = e^(π·0.577) × tan²(60°) ≈ 6.13 × 3 =
          /// 18.4, Nc = 17.4 / 0.577 ≈ 30.1, and Ng = 2 × 19.4 × 0.577 ≈ 22.4. A non-positive angle
          /// takes the fixed set 5.7, 1 and 0, which avoids dividing by tan(0).
          /// </summary>
          private void CreateBearingFactors()
          {
              if (WallStructureRef.FoundationSoil.Phi <= 0)
              {
                  WallStructureRef.ResultData.Nc = (float)5.7;
                  WallStructureRef.ResultData.Nq = 1;
                  WallStructureRef.ResultData.Ng = 0;
              }
              else
              {
                  WallStructureRef.ResultData.Nq = Math.Exp(Math.PI * Math.Tan(WallStructureRef.FoundationSoil.Phi)) * Util.Square(Math.Tan(Math.PI / 4 + WallStructureRef.FoundationSoil.Phi / 2));
                  WallStructureRef.ResultData.Nc = Convert.ToSingle((WallStructureRef.ResultData.Nq - 1) / Math.Tan(WallStructureRef.FoundationSoil.Phi));
                  WallStructureRef.ResultData.Ng = Convert.ToSingle(2 * (WallStructureRef.ResultData.Nq + 1) * Math.Tan(WallStructureRef.FoundationSoil.Phi));
              }


          }

        /// <summary>
        /// Grows the reinforcement length from the current FreinLength by Geometry.Increment until
        /// the smaller static sliding ratio reaches IFoS.Sliding. With seismic on, the seismic
        /// internal sliding ratio must also reach seisIFoS.Sliding. A positive FixedLen skips the
        /// search and keeps the stored length.
        /// </summary>
        public override void SetSlidingLength()
        {
            double Len, RestrainLen;
            double SeisRestrainLen = 0;

            Len = WallStructureRef.ResultData.FreinLength;
            RestrainLen = -1;

            if (WallStructureRef.Geometry.FixedLen > 0)
            {
                // do nothing use fixed length
            }
            else
            {
                // RestrainLen starts at −1 so the loop body runs at least once, even when the
                // target ratio is zero.
                while ((RestrainLen < WallStructureRef.IFoS.Sliding) || (WallStructureRef.Seismic.SeismicOn && (SeisRestrainLen < WallStructureRef.seisIFoS.Sliding)))
                {
                    // Each pass rebuilds reactions, weights, forces and lever arms for the trial
                    // length before summing and checking sliding. The calls depend on each other's
                    // results, so their order matters.
                    CalcReactions(0.0, Len);
                    CalcWeights();
                    CalcVerticals();
                    CalcHorizontals();
                    CalcLengths();
                    CalcLengthsCenter();
                    SumForces();
                    CalcSliding();
                    RestrainLen = Math.Min(WallStructureRef.OFoS.Sliding, WallStructureRef.OFoS.SlidingFndn);
                    if (WallStructureRef.Seismic.SeismicOn)
                    {
                        SeisRestrainLen = WallStructureRef.seisOFoS.Sliding;
                        if ((RestrainLen < WallStructureRef.IFoS.Sliding) || (SeisRestrainLen < WallStructureRef.seisIFoS.Sliding))
                        {
                            Len += WallStructureRef.Geometry.Increment;
                        }
                        else WallStructureRef.ResultData.FreinLength = Len;
                    }
                    else if (RestrainLen < WallStructureRef.IFoS.Sliding)
                    {
                        Len += WallStructureRef.Geometry.Increment;
                    }
                    else WallStructureRef.ResultData.FreinLength = Len;
                    // Once the trial length passes three times the grade-top height, the user is
                    // asked to confirm. Answering Yes sets the global flag, so later passes and
                    // later walls are not asked again.
                    if (Len > 3 * WallStructureRef.GeoPts.GradeTop.Y)
                    {
                        if (!GlobalVar.NoteOnReinforcementLengths)
                        {
                            DialogResult r = MessageBox.Show("Reinforcement lengths are > 3x the wall height ", "Override?", MessageBoxButtons.YesNo);
                            switch (r)
                            {
                                case DialogResult.Yes:
                                    GlobalVar.NoteOnReinforcementLengths = true;
                                    break;
                                case DialogResult.No:
                                    break;
                            }
                        }
                        WallStructureRef.ResultData.FreinLength = Len;
                    }
                    
                }
                // The length in force when the loop ends is stored, whether or not the height
                // warning was raised.
                WallStructureRef.ResultData.FreinLength = Len;

            }
        }
    
        /// <summary>
        /// Searches lengths the same way as SetSlidingLength but against the overturning target,
        /// rebuilding moments as well as forces on each pass. It returns true at once for a fixed
        /// length. Otherwise it returns whether OFoS.Overturning finally reaches IFoS.Overturning.
        /// </summary>
        public override bool SetOverturningLength()
        {
            if (WallStructureRef.Geometry.FixedLen > 0)
            {
                return true;
            }
            else 
            {
                double Len;
                int maxIterations = 0;
                Len = WallStructureRef.ResultData.FreinLength;

                // Overturning is zeroed so the loop runs at least once whenever the target is
                // positive, instead of passing on a stale value from an earlier calculation.
                WallStructureRef.OFoS.Overturning = 0;
                // The loop stops after more than ten passes; the result then says whether the
                // requirement was met.
                while (WallStructureRef.OFoS.Overturning < WallStructureRef.IFoS.Overturning)
                {
                    CalcReactions(0.0, Len);
                    CalcWeights();
                    CalcVerticals();
                    CalcHorizontals();
                    CalcLengths();
                    CalcLengthsCenter();
                    SumForces();
                    CalcMoments();
                    CalcMomentsCenter();
                    SumMoments();
                    SumMomentsCenter();
                    CalcOverturning();
                    if (WallStructureRef.OFoS.Overturning < WallStructureRef.IFoS.Overturning)
                        {
                            Len = Len + WallStructureRef.Geometry.Increment;
                        }
                    else
                    {
                        WallStructureRef.ResultData.FreinLength = Len;
                    }
                    // The counter stops the search after eleven passes with a message. The check
                    // after the loop then reports failure if the target was still not met.
                    maxIterations++;
                    if (maxIterations > 10)
                    {
                        MessageBox.Show("Error setting lengths for Overturning");
                        break;
                    }
                }

                if (WallStructureRef.OFoS.Overturning < WallStructureRef.IFoS.Overturning)
                {
                    return false;
                }
                else return true;
            }
        }

        /// <summary>
        /// Computes the connection strength of the reinforcement layer at Idx for a given normal
        /// load. It also stores CRu, CRru, CRcr and the normal load on that layer.
        /// </summary>
        public override double GetConnection(double normal)
        {
            // The block-layer flag is refreshed first because the vendor check that follows
            // returns 0 for that vendor's layers that are off the block layout.
            WallStructureRef.Reinforcing[Idx].IsOnBlockLayer = CheckIfOnBlockLayout(WallStructureRef, WallStructureRef.Reinforcing[Idx]);

            // Start NCMA 
            if (Routines.Routines.CheckName(WallStructureRef.Reinforcing[Idx].Vendor.CompanyName, 0, 8, "Tensar-R") && WallStructureRef.Reinforcing[Idx].IsOnBlockLayer == false)
                return 0;

            // End NCMA

            if (WallStructureRef.Reinforcing[Idx].ConnRec == null) return -1;

            double t1, i1;

            // The peak envelope is one or two straight lines in normal load, each a slope angle
            // with an intercept. A non-positive break point means a single line. At or above the
            // break, the second line is used. When the second line is all zeros, the strength is
            // held flat at its value at the break, because t1 = 0 makes tan(t1) zero.
            if (WallStructureRef.Reinforcing[Idx].ConnRec.PeakBreak_M <= 0)
            {
                t1 = WallStructureRef.Reinforcing[Idx].ConnRec.PeakSlope1;
                i1 = WallStructureRef.Reinforcing[Idx].ConnRec.PeakIntercept1_M;
            }
            else if (normal >= WallStructureRef.Reinforcing[Idx].ConnRec.PeakBreak_M)
            {
                if (WallStructureRef.Reinforcing[Idx].ConnRec.PeakIntercept2_M == 0 && WallStructureRef.Reinforcing[Idx].ConnRec.PeakSlope2 == 0)
                {
                    i1 = WallStructureRef.Reinforcing[Idx].ConnRec.PeakBreak_M * Math.Tan(WallStructureRef.Reinforcing[Idx].ConnRec.PeakSlope1) + WallStructureRef.Reinforcing[Idx].ConnRec.PeakIntercept1_M;
                    t1 = 0;
                }
                else
                {
                    t1 = WallStructureRef.Reinforcing[Idx].ConnRec.PeakSlope2;
                    i1 = WallStructureRef.Reinforcing[Idx].ConnRec.PeakIntercept2_M;
                }
            }
            else
            {
                t1 = WallStructureRef.Reinforcing[Idx].ConnRec.PeakSlope1;
                i1 = WallStructureRef.Reinforcing[Idx].ConnRec.PeakIntercept1_M;
            }

            double r = 0.0;
            double c1 = WallStructureRef.IFoS.ConnPeak;

            // When the baskets routine answers true, the strength comes from the layer's Ltds
            // instead of the envelope. Otherwise, the normal load is capped at MaxNormal_M before
            // the envelope is evaluated.
            if (Routines.Routines.ReturnValueBaskets())
            {
                r = WallStructureRef.Reinforcing[Idx].Ltds / c1;
            }
            else
                if (normal <= WallStructureRef.Reinforcing[Idx].ConnRec.MaxNormal_M)
            {
                // The envelope value is divided by the required peak connection factor. Example:
                // slope 20° (tan 0.364), intercept 5, normal 10 and ConnPeak 1.5 give (3.64 + 5) /
                // 1.5 ≈ 5.76. A non-positive factor yields 10000 instead.
                if (c1 > 0)
                {
                    r = (normal * Math.Tan(t1) + i1) /
                        c1;
                }
                else r = 10000;
            }
            else
            {
                if (c1 > 0)
                {
                    r = (WallStructureRef.Reinforcing[Idx].ConnRec.MaxNormal_M * Math.Tan(t1) + i1) /
                        c1;
                }
                else r = 10000;
            }
            // A zero strength under a positive normal load is reported to the user, but the zero
            // value is still stored and returned.
            if (Routines.Routines.EQ(r, 0))
            {
                if (normal > 0) System.Windows.Forms.MessageBox.Show("error in connection");
            }

            // CRru divides the strength by TLot and CRcr divides that by ConnCreep; both results
            // stay on the layer.
            WallStructureRef.Reinforcing[Idx].CRu = r;
            WallStructureRef.Reinforcing[Idx].CRru = WallStructureRef.Reinforcing[Idx].CRu / WallStructureRef.Reinforcing[Idx].ConnRec.TLot;
            WallStructureRef.Reinforcing[Idx].CRcr = WallStructureRef.Reinforcing[Idx].CRru / WallStructureRef.Reinforcing[Idx].ConnRec.ConnCreep;
            // For rupture-type connections the returned value is replaced by Tult_M × CRcr / RF_d.
            // Example: Tult_M = 50, CRcr = 0.8 and RF_d = 1.1 give about 36.4.
            if (WallStructureRef.Reinforcing[Idx].ConnRec.RuptureConn)
            {
                r = WallStructureRef.Reinforcing[Idx].Tult_M * WallStructureRef.Reinforcing[Idx].CRcr;
                r /= WallStructureRef.Reinforcing[Idx].RF_d;
            }
            
            // NCMA 
            WallStructureRef.Reinforcing[Idx].Normal = normal;

            return r;
        }

        /// <summary>
        /// Returns the wall batter as the face angle when it is at least 10 degrees and 0 below
        /// that. Neither argument affects the result.
        /// </summary>
        public override double SetFaceAngle(string method, bool levelingPad)
        {
            if (WallStructureRef.Geometry.Batter < Util.Radians(10.0))
                return 0;
            else
                return     WallStructureRef.Geometry.Batter;
            
        }
    }
}

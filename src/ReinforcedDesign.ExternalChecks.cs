/*
 * Runs the external stability checks for a reinforced wall: moments, force totals, sliding,
 * eccentricity, bearing, connection capacity and searches for a reinforcement length. All methods
 * read and write the shared WallStructureRef.ResultData arrays (Vert, Horiz, LenX/LenY,
 * LenXC/LenYC, MomX/MomY and the centre copies) and the factor-of-safety records OFoS and
 * seisOFoS, which they compare against the required IFoS and seisIFoS. The length searches rerun
 * the whole chain for each trial length: reactions, weights, verticals, horizontals, lengths,
 * SumForces, and then sliding or moments. CalcBearing reads the eccentricities stored earlier by
 * CalcEccentricity, through GetFootingWidth and CalcBaseWidthNoSurcharge. When Seismic.SeismicOn
 * is set, each check also fills a seismic variant built from ExternalEP forces and the seismic
 * sums.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CydaZo.Routines;

namespace CydaZo
{
    public partial class ReinforcedDesign : GravityDesign
    {
        #region CalculationFunctions
        /// <summary>
        /// Each moment is a force times its arm: Vert times LenX goes into MomY, and Horiz times
        /// LenY goes into MomX. MomY is then totalled into SumMr and MomX into SumMo, with seismic
        /// totals SumMrS and SumMoS. The base version runs first, before any slot is overwritten
        /// here.
        /// </summary>
        public override void CalcMoments()
        {
            base.CalcMoments();

            // The four totals are reset because every addition below uses +=. Without the reset,
            // repeated calls from the length-search loops would pile each trial onto the last.
            WallStructureRef.ResultData.SumMo = 0;
            WallStructureRef.ResultData.SumMr = 0;
            WallStructureRef.ResultData.SumMoS = 0;
            WallStructureRef.ResultData.SumMrS = 0;

            // The loop covers indices 0 to 10. Because it stops at 10, the inner test only lets
            // MomX slots 9 and 10 be written. Slot 11 of both arrays keeps its earlier value but
            // is still added in the sum loop below.
            for (int i = 0; i < 11; i++)
            {
                WallStructureRef.ResultData.MomY[i] = WallStructureRef.ResultData.Vert[i] * WallStructureRef.ResultData.LenX[i];
                if (i > 8 && i < 12)
                {
                    WallStructureRef.ResultData.MomX[i] = WallStructureRef.ResultData.Horiz[i] * WallStructureRef.ResultData.LenY[i];
                }
            }
            // Slots 19, 26 and 25 are handled outside the loop. Slot 26 moments are stored, but
            // only slots 19 and 25 enter the totals below.
            WallStructureRef.ResultData.MomY[19] = WallStructureRef.ResultData.Vert[19] * WallStructureRef.ResultData.LenX[19];
            WallStructureRef.ResultData.MomX[19] = WallStructureRef.ResultData.Horiz[19] * WallStructureRef.ResultData.LenY[19];

            WallStructureRef.ResultData.MomY[26] = WallStructureRef.ResultData.Vert[26] * WallStructureRef.ResultData.LenX[26];
            WallStructureRef.ResultData.MomX[26] = WallStructureRef.ResultData.Horiz[26] * WallStructureRef.ResultData.LenY[26];

            WallStructureRef.ResultData.MomY[25] = WallStructureRef.ResultData.Vert[25] * WallStructureRef.ResultData.LenX[25];
            WallStructureRef.ResultData.MomX[25] = WallStructureRef.ResultData.Horiz[25] * WallStructureRef.ResultData.LenY[25];

            // With seismic on, MomX slots 12 to 17 use the ExternalEP seismic forces instead of
            // Horiz. Slot 16 takes half of FPae times cos(FDelta). For example, FPae = 10 and
            // FDelta = 0 give 5 × LenY[16].
            if (WallStructureRef.Seismic.SeismicOn)
            {
                WallStructureRef.ResultData.MomX[12] = WallStructureRef.ExternalEP.FPir * WallStructureRef.ResultData.LenY[12];
                WallStructureRef.ResultData.MomX[13] = WallStructureRef.ExternalEP.FPif * WallStructureRef.ResultData.LenY[13];
                WallStructureRef.ResultData.MomX[14] = WallStructureRef.ExternalEP.FPis * WallStructureRef.ResultData.LenY[14];
                WallStructureRef.ResultData.MomX[15] = WallStructureRef.ExternalEP.FPib * WallStructureRef.ResultData.LenY[15];
                WallStructureRef.ResultData.MomX[16] = WallStructureRef.ExternalEP.FPae / 2 * Math.Cos(WallStructureRef.ExternalEP.FDelta) * WallStructureRef.ResultData.LenY[16];
                WallStructureRef.ResultData.MomX[17] = WallStructureRef.ExternalEP.FPidl * WallStructureRef.ResultData.LenY[17];
            }

            // The inclusive bound adds slots 0 through 11. Slots 19 and 25 are then added
            // individually.
            for (int i = 0; i <= 11; i++)
            {
                WallStructureRef.ResultData.SumMr += WallStructureRef.ResultData.MomY[i];
                WallStructureRef.ResultData.SumMo += WallStructureRef.ResultData.MomX[i];
            }
            WallStructureRef.ResultData.SumMr += WallStructureRef.ResultData.MomY[19];
            WallStructureRef.ResultData.SumMo += WallStructureRef.ResultData.MomX[19];
            WallStructureRef.ResultData.SumMr += WallStructureRef.ResultData.MomY[25];
            WallStructureRef.ResultData.SumMo += WallStructureRef.ResultData.MomX[25];

            // The seismic totals start from the static totals and add slots 12 to 16 only.
            // MomX[17] is computed above but is not included, and MomY slots 12 to 16 are not
            // written in this method.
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
        /// Mirrors CalcMoments, but uses the centre arms LenXC and LenYC. Results go into MomYC and
        /// MomXC and are totalled into SumMrC, SumMoC, SumMrSC and SumMoSC. It also fills
        /// horizontal moments for slots 22 and 23, which CalcMoments does not touch.
        /// </summary>
        public override void CalcMomentsCenter()
        {
            base.CalcMomentsCenter();

            WallStructureRef.ResultData.SumMoC = 0;
            WallStructureRef.ResultData.SumMrC = 0;
            WallStructureRef.ResultData.SumMoSC = 0;
            WallStructureRef.ResultData.SumMrSC = 0;

            for (int i = 0; i < 11; i++)
            {
                WallStructureRef.ResultData.MomYC[i] = WallStructureRef.ResultData.Vert[i] * WallStructureRef.ResultData.LenXC[i];

                if (i > 8 && i < 12)
                {
                    WallStructureRef.ResultData.MomXC[i] = WallStructureRef.ResultData.Horiz[i] * WallStructureRef.ResultData.LenYC[i];
                }
            }

            WallStructureRef.ResultData.MomYC[19] = WallStructureRef.ResultData.Vert[19] * WallStructureRef.ResultData.LenXC[19];
            WallStructureRef.ResultData.MomXC[19] = WallStructureRef.ResultData.Horiz[19] * WallStructureRef.ResultData.LenYC[19];

            WallStructureRef.ResultData.MomYC[26] = WallStructureRef.ResultData.Vert[26] * WallStructureRef.ResultData.LenXC[26];
            WallStructureRef.ResultData.MomXC[26] = WallStructureRef.ResultData.Horiz[26] * WallStructureRef.ResultData.LenYC[26];

            WallStructureRef.ResultData.MomYC[25] = WallStructureRef.ResultData.Vert[25] * WallStructureRef.ResultData.LenXC[25];
            WallStructureRef.ResultData.MomXC[25] = WallStructureRef.ResultData.Horiz[25] * WallStructureRef.ResultData.LenYC[25];

            // Slots 22 and 23 get only a horizontal moment here. No MomYC value is computed for
            // them.
            WallStructureRef.ResultData.MomXC[22] = WallStructureRef.ResultData.Horiz[22] * WallStructureRef.ResultData.LenYC[22];
            WallStructureRef.ResultData.MomXC[23] = WallStructureRef.ResultData.Horiz[23] * WallStructureRef.ResultData.LenYC[23];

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

            // MomXC[23] is added to the resisting total SumMrC, while MomXC[22] goes to the
            // overturning total SumMoC. A sign or arm change in either slot therefore moves a
            // different total.
            WallStructureRef.ResultData.SumMrC += WallStructureRef.ResultData.MomXC[23];
            WallStructureRef.ResultData.SumMoC += WallStructureRef.ResultData.MomXC[22];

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
        /// Vertical forces from slots 0 to 11, 19, 25 and 26 are totalled into SumV. Horizontal
        /// forces from slots 9 to 11, 19, 25 and 22 are totalled into SumH. The horizontal totals
        /// are then copied into SumForcesDr and SumForcesDrS, which CalcSliding uses as divisors.
        /// </summary>
        public override void SumForces()
        {
            WallStructureRef.ResultData.SumV = 0;
            WallStructureRef.ResultData.SumH = 0;
            for (int i = 0; i <= 11; i++)
            {
                WallStructureRef.ResultData.SumV += WallStructureRef.ResultData.Vert[i];
            }
            WallStructureRef.ResultData.SumV += WallStructureRef.ResultData.Vert[19];
            WallStructureRef.ResultData.SumV += WallStructureRef.ResultData.Vert[25];
            WallStructureRef.ResultData.SumV += WallStructureRef.ResultData.Vert[26];
            for (int i = 9; i <= 11; i++)
            {
                WallStructureRef.ResultData.SumH += WallStructureRef.ResultData.Horiz[i];
            }
            WallStructureRef.ResultData.SumH += WallStructureRef.ResultData.Horiz[19] + WallStructureRef.ResultData.Horiz[25];
            WallStructureRef.ResultData.SumH += WallStructureRef.ResultData.Horiz[22];
            // The seismic SumVs takes Vert[7] and Vert[26] out of SumV, adds Vert[10] a second
            // time and scales the result by (1 − FKvext). It then adds Vert 12 to 15 in full and
            // half of Vert 16. For example, SumV = 100, Vert7 = 10, Vert26 = 5, Vert10 = 8 and
            // FKvext = 0.1 give 93 × 0.9 = 83.7 before the added terms.
            if (WallStructureRef.Seismic.SeismicOn)
            {
                //This is total vertical force
                WallStructureRef.ResultData.SumVs = (
                 WallStructureRef.ResultData.SumV
                 - WallStructureRef.ResultData.Vert[7]
                  - WallStructureRef.ResultData.Vert[26]
                  + WallStructureRef.ResultData.Vert[10]  //0.9*V9  backfill water masss subtracted - still in Sv2 - double counted in Sv2
                  ) * (1- WallStructureRef.Seismic.FKvext)
                  //plus exterior surcharge
                  + WallStructureRef.ResultData.Vert[12]  //V13  soil column on top of base reinforcement  -  exterior backfill to top of base reinforcement
                  + WallStructureRef.ResultData.Vert[13]  //V14  surcharge below base reinforcement
                  + WallStructureRef.ResultData.Vert[14]  //V15  soil column equal to surcharge
                  + WallStructureRef.ResultData.Vert[15]  //V16  surcharge - embedment
                  + WallStructureRef.ResultData.Vert[16] * 0.5  // V17.. all of active earth pressure
                  ;

                // This is total horizontal force
                WallStructureRef.ResultData.SumHs = WallStructureRef.ResultData.Horiz[9]   //0.9*h9  seismic water pressure
                + WallStructureRef.ResultData.Horiz[11] //Dynamic earth pressure
                + WallStructureRef.ResultData.Horiz[12]
                + WallStructureRef.ResultData.Horiz[13]
                + WallStructureRef.ResultData.Horiz[14]
                + WallStructureRef.ResultData.Horiz[15]
                + WallStructureRef.ResultData.Horiz[16] * 0.5
                + WallStructureRef.ResultData.Horiz[18]
                + WallStructureRef.ResultData.Horiz[22];
            }

            if (WallStructureRef.ResultData.SumForcesDr <= 0) WallStructureRef.ResultData.SumForcesDr = .1;
            if (WallStructureRef.ResultData.SumForcesDrS <= 0) WallStructureRef.ResultData.SumForcesDrS = .1;

            WallStructureRef.ResultData.SumForcesDr = WallStructureRef.ResultData.SumH;
            WallStructureRef.ResultData.SumForcesDrS = WallStructureRef.ResultData.SumHs;

            // The floor of 0.1 keeps CalcSliding's divisions positive and finite. For example,
            // SumH = −2 leaves SumForcesDr at 0.1.
            if (WallStructureRef.ResultData.SumForcesDr <= 0) WallStructureRef.ResultData.SumForcesDr = .1;
            if (WallStructureRef.ResultData.SumForcesDrS <= 0) WallStructureRef.ResultData.SumForcesDrS = .1;
        }

        /// <summary>
        /// The resisting force is the normal force times tan(phi) plus cohesion times
        /// CalcReinEndBottom.X. The normal force is SumV without Vert[7] and Vert[26]. It is
        /// computed twice, with the internal soil (t1) and the foundation soil (t2); the smaller is
        /// stored and each is divided by SumForcesDr. For example, a normal force of 100 with phi =
        /// 30° in radians (tan ≈ 0.577) and no cohesion gives t1 ≈ 57.7, or a factor of 2.89
        /// against SumForcesDr = 20.
        /// </summary>
        public override bool CalcSliding()
        {
            double t1, t2;
            WallStructureRef.OFoS.SlidingFndn = 100;
            // The NoCohesionOnSliding preference removes the cohesion term from both the internal
            // and the foundation check.
            double Coh1 = GlobalVar.Preferences.NoCohesionOnSliding ? 0 : WallStructureRef.InternalSoil.Coh;

            t1 = (WallStructureRef.ResultData.SumV - WallStructureRef.ResultData.Vert[7] - WallStructureRef.ResultData.Vert[26]) * Math.Tan(WallStructureRef.InternalSoil.Phi) + Coh1 * WallStructureRef.GeoPts.CalcReinEndBottom.X;
            double Coh = GlobalVar.Preferences.NoCohesionOnSliding ? 0 : WallStructureRef.FoundationSoil.Coh;
            t2 = (WallStructureRef.ResultData.SumV - WallStructureRef.ResultData.Vert[7] - WallStructureRef.ResultData.Vert[26]) * Math.Tan(WallStructureRef.FoundationSoil.Phi) + Coh * WallStructureRef.GeoPts.CalcReinEndBottom.X;
            WallStructureRef.ResultData.SumForcesRe = t1 < t2 ? t1 : t2;
            WallStructureRef.OFoS.Sliding = t1 / WallStructureRef.ResultData.SumForcesDr;
            WallStructureRef.OFoS.SlidingFndn = t2 / WallStructureRef.ResultData.SumForcesDr;
            // In seismic mode the returned result depends only on seisOFoS.Sliding, tested with a
            // strict > against IFoS.Sliding. SumForcesReSFndn is stored but does not enter the
            // return. The static branch instead uses >= on the smaller of the two factors.
            if (WallStructureRef.Seismic.SeismicOn)
            {
                WallStructureRef.ResultData.SumForcesReS = WallStructureRef.ResultData.SumVs * Math.Tan(WallStructureRef.InternalSoil.Phi) + Coh1 * WallStructureRef.GeoPts.CalcReinEndBottom.X;
                WallStructureRef.ResultData.SumForcesReSFndn = WallStructureRef.ResultData.SumVs1 * Math.Tan(WallStructureRef.FoundationSoil.Phi) + Coh * WallStructureRef.GeoPts.CalcReinEndBottom.X;
                WallStructureRef.seisOFoS.Sliding = WallStructureRef.ResultData.SumForcesReS / WallStructureRef.ResultData.SumForcesDrS;
                return WallStructureRef.seisOFoS.Sliding > WallStructureRef.IFoS.Sliding;
            }
            else
                return Math.Min(WallStructureRef.OFoS.Sliding, WallStructureRef.OFoS.SlidingFndn) >= WallStructureRef.IFoS.Sliding;
        }

        /// <summary>
        /// Eccentricity is (SumMomReC + SumMomDrC) / SumV from the centre-based moment totals. With
        /// no reinforcement layers it returns false and changes nothing. Negative static
        /// eccentricities are clamped to 0, so after the clamp the method returns true for any
        /// positive value. Otherwise it returns whether 0 exceeds IFoS.Eccentricity.
        /// </summary>
        public override bool CalcEccentricity()
        {
            if (WallStructureRef.Reinforcing.Count == 0) return false;
            // The last entry of Reinforcing supplies the length used by the seismic ratio below.
            // GetFootingWidth and CalcBaseWidthNoSurcharge read the same last entry.
            int top = WallStructureRef.Reinforcing.Count - 1;

            WallStructureRef.OFoS.Eccentricity = (WallStructureRef.ResultData.SumMomReC + WallStructureRef.ResultData.SumMomDrC) / WallStructureRef.ResultData.SumV;
            // The no-surcharge variant removes Vert[7] and Vert[26] and their LenXC moments from
            // both the numerator and the denominator. This is the same pair that CalcSliding
            // leaves out of the normal force.
            WallStructureRef.OFoS.EccentricityNoSurcharge = (WallStructureRef.ResultData.SumMomReC - WallStructureRef.ResultData.Vert[7] * WallStructureRef.ResultData.LenXC[7] - WallStructureRef.ResultData.Vert[26] *
                WallStructureRef.ResultData.LenXC[26] + WallStructureRef.ResultData.SumMomDrC) / (WallStructureRef.ResultData.SumV - WallStructureRef.ResultData.Vert[7] - WallStructureRef.ResultData.Vert[26]);
            if (WallStructureRef.Seismic.SeismicOn)
            {
                // The raw seismic eccentricity is kept in EccentricityNoSurcharge, for CalcBearing
                // to use. Eccentricity is then replaced by the last layer's length over |e|; for
                // example, length 6 and e = 0.5 give 12. Double division does not throw in C#, so
                // a zero SumVs yields Infinity or NaN rather than reaching the catch. Infinity
                // makes the ratio 0, and NaN fails the >= test and becomes 0.
                try
                {
                    WallStructureRef.seisOFoS.Eccentricity = (WallStructureRef.ResultData.SumMomReSC - WallStructureRef.ResultData.SumMomDrSC) / WallStructureRef.ResultData.SumVs;
                    WallStructureRef.seisOFoS.EccentricityNoSurcharge = WallStructureRef.seisOFoS.Eccentricity;
                    if (WallStructureRef.seisOFoS.Eccentricity >= 0)
                    {
                        WallStructureRef.seisOFoS.Eccentricity = WallStructureRef.Reinforcing[top].Lngth / Math.Abs(WallStructureRef.seisOFoS.Eccentricity);
                    }
                    else
                    {
                        WallStructureRef.seisOFoS.Eccentricity = 0;
                    }
                }

                catch { WallStructureRef.seisOFoS.Eccentricity = 0; }
                if (WallStructureRef.seisOFoS.Eccentricity < 0) WallStructureRef.seisOFoS.Eccentricity = 0;
            }
            // The empty branch leaves values of zero or more untouched. A negative value or NaN
            // fails the test and is set to 0.
            if (WallStructureRef.OFoS.Eccentricity >= 0)
            { }
            else WallStructureRef.OFoS.Eccentricity = 0;

            if (WallStructureRef.OFoS.Eccentricity > 0) return true;
            else return -WallStructureRef.OFoS.Eccentricity > WallStructureRef.IFoS.Eccentricity;
        }

        /// <summary>
        /// Ultimate capacity is c·Ncm + df·γ·Nqm·Cwq + 0.5·γ·B·Ngm·Cwg. It is evaluated three
        /// times: with the reduced width b for Qult, with bLimitBasket1 for QultWSurcharge, and in
        /// seismic mode with tmp1 for Qults. Each factor of safety is a capacity divided by an
        /// applied pressure, where the pressure is a vertical force sum over the matching width.
        /// Only the static factors decide the return value.
        /// </summary>
        public override bool CalcBearing(double baseLength)
        {
            Results ResultsData = Routines.Routines.GetResultsData(WallStructureRef);
            double qult;

            double b;
            double bLimitBasket1;
            b = GetFootingWidth();
            // CreateBearingFactors fills Nc, Nq and Ng before the shape, depth, modified-factor
            // and water steps run in this order. The Qult line then reads Ncm, Nqm, Ngm, Cwq and
            // Cwg from ResultData. The shape step is given a length of ten times the width.
            CreateBearingFactors();
            CalcShapeFactors(b, 10.0 * b);
            // The ZeroEmbedment preference sets the depth to 0, which removes the df·γ·Nqm·Cwq
            // term from every capacity below.
            double df = GlobalVar.Preferences.ZeroEmbedment ? 0.0f : WallStructureRef.Geometry.Embed;
            DepthCorrectionFactor(df, b);
            CalcModifiedBearingFactors();
            WaterCorrectionFactor(df, b);
            WallStructureRef.Qult = WallStructureRef.FoundationSoil.Coh * WallStructureRef.ResultData.Ncm + df * WallStructureRef.FoundationSoil.Gamma *
                WallStructureRef.ResultData.Nqm * WallStructureRef.ResultData.Cwq + .5 * WallStructureRef.FoundationSoil.Gamma * b * WallStructureRef.ResultData.Ngm * WallStructureRef.ResultData.Cwg;
            // QultWSurcharge reuses the water factors computed for width b. Only the width in the
            // last term changes, to bLimitBasket1.
            bLimitBasket1 = CalcBaseWidthNoSurcharge();
            WallStructureRef.QultWSurcharge = WallStructureRef.FoundationSoil.Coh * WallStructureRef.ResultData.Ncm + df * WallStructureRef.FoundationSoil.Gamma *
                WallStructureRef.ResultData.Nqm * WallStructureRef.ResultData.Cwq + .5 * WallStructureRef.FoundationSoil.Gamma * bLimitBasket1 * WallStructureRef.ResultData.Ngm * WallStructureRef.ResultData.Cwg;

            double tmp1, tmp2;
            // The seismic width is FreinLength minus twice the raw seismic eccentricity. For
            // example, 6 − 2 × 0.4 = 5.2. A negative eccentricity keeps the full length.
            // WaterCorrectionFactor is rerun for this width, so afterwards Cwq and Cwg reflect
            // tmp1.
            if (WallStructureRef.Seismic.SeismicOn)
            {
                if (WallStructureRef.seisOFoS.EccentricityNoSurcharge >= 0)
                {
                    tmp1 = WallStructureRef.ResultData.FreinLength - 2 * Math.Abs(WallStructureRef.seisOFoS.EccentricityNoSurcharge);
                }
                else
                {
                    tmp1 = WallStructureRef.ResultData.FreinLength;
                }
                WaterCorrectionFactor(df, tmp1);
                WallStructureRef.Qults = WallStructureRef.FoundationSoil.Coh * WallStructureRef.ResultData.Ncm + df * WallStructureRef.FoundationSoil.Gamma * WallStructureRef.ResultData.Nqm *
                    WallStructureRef.ResultData.Cwq + .5 * WallStructureRef.FoundationSoil.Gamma * tmp1 * WallStructureRef.ResultData.Ngm * WallStructureRef.ResultData.Cwg;

                // The seismic bearing sum takes slots 0 to 6, 8, 9, 11, 13, 16 and 21. It leaves
                // out slots 7, 10, 12, 14 and 15.
                WallStructureRef.ResultData.SumVsBrg = WallStructureRef.ResultData.Vert[0]
                    + WallStructureRef.ResultData.Vert[1]
                    + WallStructureRef.ResultData.Vert[2]
                    + WallStructureRef.ResultData.Vert[3]
                    + WallStructureRef.ResultData.Vert[4]
                    + WallStructureRef.ResultData.Vert[5]
                    + WallStructureRef.ResultData.Vert[6]
                    + WallStructureRef.ResultData.Vert[8]
                    + WallStructureRef.ResultData.Vert[9]
                    + WallStructureRef.ResultData.Vert[11]
                    + WallStructureRef.ResultData.Vert[13]
                    + WallStructureRef.ResultData.Vert[16]
                    + WallStructureRef.ResultData.Vert[21];
                // The seismic pressure is raised to at least SumVBrg over FreinLength. At this
                // point SumVBrg still holds the value from before this call, because it is
                // recomputed only after this block.
                double tmpBrg = (WallStructureRef.ResultData.SumVsBrg) / tmp1;
                if (tmpBrg < WallStructureRef.ResultData.SumVBrg / WallStructureRef.ResultData.FreinLength) tmpBrg = WallStructureRef.ResultData.SumVBrg / WallStructureRef.ResultData.FreinLength;
                WallStructureRef.sBearing = tmpBrg;
                WallStructureRef.seisOFoS.Bearing = WallStructureRef.Qults / tmpBrg;
                WallStructureRef.seisOFoS.Bearing_GR = WallStructureRef.Qults / tmpBrg;
            }

            // The static bearing sum includes slots 0 to 11, 25, 26 and 21.
            WallStructureRef.ResultData.SumVBrg = WallStructureRef.ResultData.Vert[0]
                + WallStructureRef.ResultData.Vert[1]
                + WallStructureRef.ResultData.Vert[2]
                + WallStructureRef.ResultData.Vert[3]
                + WallStructureRef.ResultData.Vert[4]
                + WallStructureRef.ResultData.Vert[5]
                + WallStructureRef.ResultData.Vert[6]
                + WallStructureRef.ResultData.Vert[7]
                + WallStructureRef.ResultData.Vert[8]
                + WallStructureRef.ResultData.Vert[9]
                + WallStructureRef.ResultData.Vert[10]
                + WallStructureRef.ResultData.Vert[11]
                + WallStructureRef.ResultData.Vert[26]
                + WallStructureRef.ResultData.Vert[25]
                + WallStructureRef.ResultData.Vert[21];

            // The pressure is the force sum over the effective width; for example, 120 / 5.2 ≈
            // 23.1. The surcharge-free pressure drops Vert[7] and Vert[26] and divides by
            // bLimitBasket1. A width of 0 gives an infinite pressure and therefore a factor of 0.
            tmp2 = WallStructureRef.ResultData.SumVBrg / b;
            double tmp3 = (WallStructureRef.ResultData.SumVBrg - WallStructureRef.ResultData.Vert[7] - WallStructureRef.ResultData.Vert[26]) / bLimitBasket1;
            WallStructureRef.Bearing = tmp2;
            WallStructureRef.BearingWSurcharge = tmp3;

            qult = WallStructureRef.Qult;
            WallStructureRef.OFoS.Bearing = qult / WallStructureRef.Bearing;
            WallStructureRef.OFoS.BearingWSurcharge = WallStructureRef.QultWSurcharge / WallStructureRef.BearingWSurcharge;
            // The check passes only when both static factors are above IFoS.Bearing_GR. The
            // seismic factors are stored but do not affect the result.
            return Math.Min(WallStructureRef.OFoS.Bearing, WallStructureRef.OFoS.BearingWSurcharge) > WallStructureRef.IFoS.Bearing_GR;
        }

        /// <summary>
        /// The reduced width is the last layer's length minus twice EccentricityNoSurcharge, or the
        /// full length when that eccentricity is negative. In gravity mode, or with no layers, the
        /// width is Geometry.LpWidth. The first else pairs with the inner eccentricity test, and
        /// the final else pairs with the outer test.
        /// </summary>
        private double CalcBaseWidthNoSurcharge()
        {
            double result = 0;
            if (!GlobalVar.Gravity && WallStructureRef.Reinforcing.Count > 0)
                if (WallStructureRef.OFoS.EccentricityNoSurcharge >= 0)
                {
                    result = WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count - 1].Lngth - 2 * Math.Abs(WallStructureRef.OFoS.EccentricityNoSurcharge);
                }
                else
                {
                    result = WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count - 1].Lngth;
                }
            else result = WallStructureRef.Geometry.LpWidth;
            return result;
        }

        /// <summary>
        /// The effective footing width is the last layer's length minus twice OFoS.Eccentricity;
        /// for example, 6 − 2 × 0.5 = 5. With no layers it is LpWidth. In gravity mode with a
        /// gravel levelling pad, the pad thickness is added, so a 0.5 pad makes the width 5.5.
        /// </summary>
        private double GetFootingWidth()
        {
            double result = 0;
            if (WallStructureRef.Reinforcing.Count > 0)
            {
                if (WallStructureRef.OFoS.Eccentricity >= 0) result = WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count - 1].Lngth - 2 * Math.Abs(WallStructureRef.OFoS.Eccentricity);
                else result = WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count - 1].Lngth;
            }
            else result = WallStructureRef.Geometry.LpWidth;
            if (GlobalVar.Gravity)
            {
                if (WallStructureRef.LevelingPad == LevelingPdTypes.lpGravel)
                {
                    result += WallStructureRef.Geometry.LpThickness;
                }
            }
            return result;
        }

        /// <summary>
        /// For phi ≤ 0, fixed factors are used. Otherwise Nq = e^(π·tanφ)·tan²(π/4 + φ/2), Nc = (Nq
        /// − 1)/tanφ and Ng = 2(Nq + 1)·tanφ, with phi in radians. For φ = 30° this gives Nq ≈
        /// 18.40, Nc ≈ 30.14 and Ng ≈ 22.40. Nc and Ng are passed through Convert.ToSingle, which
        /// rounds them to float precision.
        /// </summary>
        private void CreateBearingFactors()
        {
            Results ResultsData = Routines.Routines.GetResultsData(WallStructureRef);

            if (WallStructureRef.FoundationSoil.Phi <= 0)
            {
                // v5.1.11
                //**                    variable             intended use
                ResultsData.Nc = 5.7f;                    // bearing capacity factor Nc for phi = 0.
                ResultsData.Nq = 1.0f;                    // bearing capacity factor Nq for phi = 0.
                ResultsData.Ng = 0;                       // bearing capacity factor Ng for phi = 0.
            }
            else
            {
                ResultsData.Nq = Math.Exp(Math.PI * Math.Tan(WallStructureRef.FoundationSoil.Phi)) * Util.Square(Math.Tan(Math.PI / 4 + WallStructureRef.FoundationSoil.Phi / 2));
                ResultsData.Nc = Convert.ToSingle((ResultsData.Nq - 1) / Math.Tan(WallStructureRef.FoundationSoil.Phi));
                ResultsData.Ng = Convert.ToSingle(2.0f * (ResultsData.Nq + 1) * Math.Tan(WallStructureRef.FoundationSoil.Phi));
            }
        }

        /// <summary>
        /// Starting from FreinLength, the trial length L grows by Geometry.Increment until the
        /// smaller static sliding factor reaches IFoS.Sliding. When seismic is on, seisOFoS.Sliding
        /// must also reach seisIFoS.Sliding. A FixedLen above 0 skips the search and leaves
        /// FreinLength as it is.
        /// </summary>
        public virtual void SetSlidingLength()
        {
            double L, Sliding1;
            double Sliding2 = 0;

            L = WallStructureRef.ResultData.FreinLength;
            // Starting at −1 guarantees that the loop condition holds and the body runs at least
            // once.
            Sliding1 = -1;

            if (WallStructureRef.Geometry.FixedLen > 0)
            {
            }
            else
            {
                while (Sliding1 < WallStructureRef.IFoS.Sliding ||
                  (WallStructureRef.Seismic.SeismicOn && Sliding2 < WallStructureRef.seisIFoS.Sliding))
                {
                    // Each trial rebuilds the forces for length L in ResultData, in the order the
                    // sliding check needs. Moments are not recomputed here.
                    CalcReactions(0.0, L);              //< WallStructureRef.ResultData is changed here!!!
                    CalcWeights();                      //< WallStructureRef.ResultData is changed here!!!
                    CalcVerticals();
                    CalcHorizontals();
                    CalcLengths();
                    CalcLengthsCenter();
                    SumForces();

                    CalcSliding();
                    Sliding1 = Math.Min(WallStructureRef.OFoS.Sliding, WallStructureRef.OFoS.SlidingFndn);
                    if (WallStructureRef.Seismic.SeismicOn)
                    {
                        Sliding2 = WallStructureRef.seisOFoS.Sliding;

                        if (Sliding1 < WallStructureRef.IFoS.Sliding || Sliding2 < WallStructureRef.seisIFoS.Sliding)
                        {
                            L += WallStructureRef.Geometry.Increment;
                        }
                        else
                        {
                            WallStructureRef.ResultData.FreinLength = L;
                        }
                    }
                    else
                    {
                        if (Sliding1 < WallStructureRef.IFoS.Sliding)
                        {
                            L += WallStructureRef.Geometry.Increment;
                        }
                        else
                        {
                            WallStructureRef.ResultData.FreinLength = L;
                        }
                    }
                    // The search stops once L exceeds three times GradeTop.Y; for example, a
                    // GradeTop.Y of 4 stops it above 12. The NoteOnReinforcementLengths flag keeps
                    // the message to one showing while the flag stays set.
                    if (L > 3.0f * WallStructureRef.GeoPts.GradeTop.Y)
                    {
                        if (!GlobalVar.NoteOnReinforcementLengths)
                        {
                            MessageBox.Show("Reinforcement lengths are > 2x the " + Environment.NewLine + "wall height, check the input");
                            GlobalVar.NoteOnReinforcementLengths = true;
                        }
                        WallStructureRef.ResultData.FreinLength = L;
                        break;
                    }
                }
                // FreinLength ends as the last trial length, whether the loop ended by passing or
                // by reaching the cap.
                WallStructureRef.ResultData.FreinLength = L;
            }
        }

        /// <summary>
        /// Lengthens the reinforcement until the overturning requirement is met. It gives up after
        /// 11 trials with a message, and returns whether the requirement was met.
        /// </summary>
        public virtual bool SetOverturningLength()
        {
            if (WallStructureRef.Geometry.FixedLen > 0)
            {
                return true;
            }
            else
            {
                double L = WallStructureRef.ResultData.FreinLength;
                // Resetting the factor to 0 makes the loop condition true, so at least one trial
                // runs.
                WallStructureRef.OFoS.Overturning = 0.0f;
                int count = 0;
                while (WallStructureRef.OFoS.Overturning < WallStructureRef.IFoS.Overturning)
                {
                    CalcOverturningForces(L);

                    CalcOverturning();
                    if (WallStructureRef.OFoS.Overturning < WallStructureRef.IFoS.Overturning)
                    {
                        L += WallStructureRef.Geometry.Increment;
                    }
                    else
                    {
                        WallStructureRef.ResultData.FreinLength = L;
                    }
                    count++;
                    if (count > 10) { MessageBox.Show("Error setting lengths for Overturning"); break; }
                }
                // FreinLength is written only on a passing trial. When the trial cap ends the
                // loop, it keeps its starting value and the method returns false.
                return WallStructureRef.OFoS.Overturning >= WallStructureRef.IFoS.Overturning;
            }
        }

        /// <summary>
        /// Recomputes every force, arm, moment and total for the trial length tmpLength.
        /// CalcMoments and CalcMomentsCenter read Vert, Horiz and the arm arrays, so they come
        /// after the verticals, horizontals and lengths steps. The moment totals are summed last.
        /// </summary>
        private void CalcOverturningForces(double tmpLength)
        {
            CalcReactions(0.0, tmpLength);              //< WallStructureRef.ResultData is changed here!!!
            CalcWeights();                      //< WallStructureRef.ResultData is changed here!!!
            CalcVerticals();
            CalcHorizontals();
            CalcLengths();
            CalcLengthsCenter();
            SumForces();
            CalcMoments();
            CalcMomentsCenter();
            SumMoments();
            SumMomentsCenter();
        }

        /// <summary>
        /// Computes connection capacity for the layer at Idx from its ConnRec peak data, using a
        /// line of slope angle m and intercept y. It returns 0 when the layer fails the vendor-name
        /// test and is not on a block row, and −1 when it has no connection record. Otherwise the
        /// capacity is divided by IFoS.ConnPeak, and the intermediate ratios and the normal force
        /// are stored on the layer.
        /// </summary>
        public virtual double GetConnection(double normal)
        {
            // IsOnBlockLayer is refreshed on every call, so it follows the current layer and block
            // positions.
            WallStructureRef.Reinforcing[Idx].IsOnBlockLayer = CheckIfOnBlockLayout(WallStructureRef, WallStructureRef.Reinforcing[Idx]);

            if (!Routines.Routines.CheckName(WallStructureRef.Reinforcing[Idx].Vendor.CompanyName, 0, 8, "Tensar-R") && !WallStructureRef.Reinforcing[Idx].IsOnBlockLayer)
            {
                return 0.0f;
            }
            else
            {
                if (WallStructureRef.Reinforcing[Idx].ConnRec == null)
                {
                    return -1f;
                }
                else
                {
                    double m;
                    double y;
                    // A break of 0 or less means a single line. At or above the break the second
                    // line is used, unless both of its values are 0. In that case capacity stays
                    // flat at the first line's value at the break. For example, break 50,
                    // tan(slope1) = 0.4 and intercept 5 give 25 for any larger normal.
                    if (WallStructureRef.Reinforcing[Idx].ConnRec.PeakBreak_M <= 0)
                    {
                        m = WallStructureRef.Reinforcing[Idx].ConnRec.PeakSlope1;
                        y = WallStructureRef.Reinforcing[Idx].ConnRec.PeakIntercept1_M;
                    }
                    else
                    {
                        if (normal >= WallStructureRef.Reinforcing[Idx].ConnRec.PeakBreak_M)
                        {
                            if (WallStructureRef.Reinforcing[Idx].ConnRec.PeakIntercept2_M == 0 && WallStructureRef.Reinforcing[Idx].ConnRec.PeakSlope2 == 0)
                            {
                                y = WallStructureRef.Reinforcing[Idx].ConnRec.PeakBreak_M * Math.Tan(WallStructureRef.Reinforcing[Idx].ConnRec.PeakSlope1) + WallStructureRef.Reinforcing[Idx].ConnRec.PeakIntercept1_M;
                                m = 0;
                            }
                            else
                            {
                                m = WallStructureRef.Reinforcing[Idx].ConnRec.PeakSlope2;
                                y = WallStructureRef.Reinforcing[Idx].ConnRec.PeakIntercept2_M;
                            }
                        }
                        else
                        {
                            m = WallStructureRef.Reinforcing[Idx].ConnRec.PeakSlope1;
                            y = WallStructureRef.Reinforcing[Idx].ConnRec.PeakIntercept1_M;
                        }
                    }
                    double result;
                    double IFoSConn = WallStructureRef.IFoS.ConnPeak;

                    // When ReturnValueBaskets is true, the peak line is bypassed and the result is
                    // Ltds over the required factor.
                    if (Routines.Routines.ReturnValueBaskets())
                        result = WallStructureRef.Reinforcing[Idx].Ltds / IFoSConn;
                    else
                        if (normal <= WallStructureRef.Reinforcing[Idx].ConnRec.MaxNormal_M)
                        {
                            if (IFoSConn > 0.0f)
                            {
                                result = (normal * Math.Tan(m) + y) / IFoSConn;
                            }
                            else
                            {
                                result = 10000;
                            }
                        }
                        else
                        {
                            if (IFoSConn > 0.0f)
                            {
                                result = (WallStructureRef.Reinforcing[Idx].ConnRec.MaxNormal_M * Math.Tan(m) + y) / IFoSConn;
                            }
                            else
                            {
                                result = 10000.0f;
                            }
                        }
                    // A zero result only shows a message box; the calculation continues and stores
                    // the zero.
                    if (Routines.Routines.EQ(result, 0)) System.Windows.Forms.MessageBox.Show("error in connection");
                    WallStructureRef.Reinforcing[Idx].CRu = result;
                    // CRru is CRu over TLot, and CRcr is CRru over ConnCreep. Both are stored on
                    // the layer even when RuptureConn is off.
                    WallStructureRef.Reinforcing[Idx].CRru = WallStructureRef.Reinforcing[Idx].CRu / WallStructureRef.Reinforcing[Idx].ConnRec.TLot;
                    WallStructureRef.Reinforcing[Idx].CRcr = WallStructureRef.Reinforcing[Idx].CRru / WallStructureRef.Reinforcing[Idx].ConnRec.ConnCreep;

                    // With RuptureConn set, the returned value becomes Tult_M × CRcr / RF_d
                    // instead of the peak-line capacity.
                    if (WallStructureRef.Reinforcing[Idx].ConnRec.RuptureConn)
                    {
                        result = WallStructureRef.Reinforcing[Idx].Tult_M * WallStructureRef.Reinforcing[Idx].CRcr;
                        result /= WallStructureRef.Reinforcing[Idx].RF_d;
                    }
                    WallStructureRef.Reinforcing[Idx].Normal = normal;

                    return result;
                }
            }
        }

        /// <summary>
        /// Returns true when any block row's BlockOrigin.Y is within 0.1 of the layer's
        /// ReinOrigin.Y. An empty WallBlocks returns false. It uses only its arguments, not
        /// WallStructureRef.
        /// </summary>
        public bool CheckIfOnBlockLayout(WallStructure wallStructure, Reinforcing reinforcing)
        {
            bool retVal = false;

            foreach (Row row in wallStructure.WallBlocks)
            {
                if (Math.Abs(reinforcing.ReinOrigin.Y - row.BlockOrigin.Y) < 0.1)
                {
                    retVal = true;
                    break;
                }
            }

            return retVal;
        }
    }
    #endregion CalculationFunctions

}

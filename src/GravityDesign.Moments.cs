/*
 * Computes the moments acting on a gravity wall from per-load force and lever-arm arrays, totals
 * them into resisting and driving moments, and checks the overturning safety factor. Every method
 * fetches the same Results object through Routines.GetResultsData, so they communicate only
 * through its arrays and sums. CalcMoments uses the LenX/LenY arms and CalcMomentsCenter uses the
 * LenXC/LenYC arms with a tilt correction. SumMoments and SumMomentsCenter read those arrays, and
 * CalcOverturning then reads the totals, so the order is CalcMoments, then SumMoments, then
 * CalcOverturning, as CalcTripleOT does. Results go to the leveling-pad result set when a pad is
 * calculated, and to the main results otherwise.
 */
using System;
using System.Windows.Forms;

namespace CydaZo
{
    public partial class GravityDesign : WallDesign
    {
        /// <summary>
        /// Fills MomX (Horiz times LenY) and MomY (Vert times LenX) for each load index, then adds
        /// selected entries into SumMr and SumMo. When seismic is on it also builds SumMrS and
        /// SumMoS, and when TopDesignCheck is set it records the top-wall values. Every array entry
        /// is a plain product, so a zero force or a zero arm gives a zero moment.
        /// </summary>
        public virtual void CalcMoments()
        {
            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);
            // This reduction factor is applied only to the vertical loads at indices 0, 1 and 2
            // and to the leveling-pad vertical load. Its value stays 1.0 unless seismic is on.
            double seismicKpe = 1.0;

            if (this.WallStructureRef.Seismic.SeismicOn)
            {
                // For example, FKvext = 0.1 gives 0.9, so Vert[0] = 10 with LenX[0] = 2 yields
                // MomY[0] = 10 × 0.9 × 2 = 18 instead of 20.
                seismicKpe = 1.0 - this.WallStructureRef.Seismic.FKvext;
            }

            // This must run before the assignments and sums below, because the sums accumulate
            // with += and would otherwise carry over totals from an earlier call. It also leaves
            // MomX[0..8] and MomY[3] at zero, since they are not assigned here.
            this.ResetValues();

            results.MomY[0] = results.Vert[0] * seismicKpe * results.LenX[0];
            results.MomY[1] = results.Vert[1] * seismicKpe * results.LenX[1];
            results.MomY[2] = results.Vert[2] * seismicKpe * results.LenX[2];
            results.MomY[4] = results.Vert[4] * results.LenX[4];
            results.MomY[5] = results.Vert[5] * results.LenX[5];
            results.MomY[6] = results.Vert[6] * results.LenX[6];
            results.MomY[7] = results.Vert[7] * results.LenX[7];
            results.MomY[26] = results.Vert[26] * results.LenX[26];
            results.MomY[8] = results.Vert[8] * results.LenX[8];

            results.MomX[9] = results.Horiz[9] * results.LenY[9];
            results.MomY[9] = results.Vert[9] * results.LenX[9];

            results.MomX[10] = results.Horiz[10] * results.LenY[10];
            results.MomY[10] = results.Vert[10] * results.LenX[10];

            results.MomX[11] = results.Horiz[11] * results.LenY[11];
            results.MomY[11] = results.Vert[11] * results.LenX[11];

            results.MomX[25] = results.Horiz[25] * results.LenY[25];
            results.MomY[25] = results.Vert[25] * results.LenX[25];

            results.MomX[12] = results.Horiz[12] * results.LenY[12];
            results.MomX[13] = results.Horiz[13] * results.LenY[13];
            results.MomX[14] = results.Horiz[14] * results.LenY[13];
            results.MomX[15] = results.Horiz[15] * results.LenY[13];

            results.MomX[16] = results.Horiz[16] * results.LenY[16];
            results.MomY[16] = results.Vert[16] * results.LenX[16];

            results.MomX[17] = results.Horiz[17] * results.LenY[17];
            results.MomY[17] = results.Vert[17] * results.LenX[17];

            // With a leveling pad, index 18 takes its forces from ResultData_LvlPd rather than
            // from results, and its vertical part gets the seismic factor. Without a pad, both
            // moments are forced to zero.
            if (Routines.Routines.GetCalcLevelingPad(this.WallStructureRef))
            {
                results.MomX[18] = this.WallStructureRef.ResultData_LvlPd.Horiz[18] * results.LenY[18];
                results.MomY[18] = this.WallStructureRef.ResultData_LvlPd.Vert[18] * seismicKpe * results.LenX[18];
            }
            else
            {
                results.MomX[18] = 0.0;
                results.MomY[18] = 0.0;
            }

            results.MomX[19] = results.Horiz[19] * results.LenY[19];
            results.MomY[19] = results.Vert[19] * results.LenX[19];

            results.MomX[20] = results.Horiz[20] * results.LenY[20];
            results.MomY[20] = results.Vert[20] * results.LenX[20];

            results.MomX[21] = results.Horiz[21] * results.LenY[21];
            results.MomY[21] = results.Vert[21] * results.LenX[21];

            // The horizontal moment at index 24 is negated, so a positive Horiz[24] produces a
            // negative MomX[24].
            results.MomX[24] = -results.Horiz[24] * results.LenY[24];
            results.MomY[24] = results.Vert[24] * results.LenX[24];

            // Both horizontal forces at 22 and 23 share the lever arm LenY[22]. For example, 5 + 3
            // with an arm of 2 gives MomX[22] = 16. No vertical moment is kept for this index.
            results.MomX[22] = (results.Horiz[22] + results.Horiz[23]) * results.LenY[22];
            results.MomY[22] = 0.0;

            results.MomY[24] = results.Horiz[24] * results.LenY[24];

            //calc summations
            for (int i = 0; i <= 11; i++)
            {
                results.SumMr += results.MomY[i];
                results.SumMo += results.MomX[i];
            }

            // The pad moments are added only when a pad is calculated. This matches the zeroing in
            // the else branch above.
            if (Routines.Routines.GetCalcLevelingPad(this.WallStructureRef))
            {
                results.SumMr += results.MomY[18];
                results.SumMo += results.MomX[18];
            }

            results.SumMr += results.MomY[26];
            results.SumMo += results.MomX[26];

            results.SumMr += results.MomY[17];
            results.SumMo += results.MomX[17];

            results.SumMr += results.MomY[24];
            results.SumMo += results.MomX[24];

            // Index 22 adds only to the overturning sum, since its MomY was set to zero.
            results.SumMo += results.MomX[22];

            //with seismic
            if (this.WallStructureRef.Seismic.SeismicOn)
            {
                results.SumMrS = results.SumMr;
                results.SumMoS = results.SumMo;

                for (int i = 12; i <= 16; i++)
                {
                    results.SumMrS += results.MomY[i];
                    results.SumMoS += results.MomX[i];
                }

                results.SumMoS += results.MomX[18];
            }

            // The top-wall figures take the centroid arm from LenX[1] and the three overturning
            // moments from MomX[9..11], which this method has just computed.
            if (this.WallStructureRef.TopDesignCheck)
            {
                results.TW_CG = results.LenX[1];
                results.TW_OverturningMoment_Pa = results.MomX[9];
                results.TW_OverturningMoment_Pql = results.MomX[10];
                results.TW_OverturningMoment_Pqd = results.MomX[11];

                // Under AASHTO_2002, MomY[0] counts at 80% in the resisting moment. For example,
                // MomY[0] = 100 and MomY[1] = 50 with the other terms zero give 130, compared with
                // 150 under any other method.
                if (this.Section.DesignMethod == TDesignMethod.AASHTO_2002)
                {
                    results.TW_ResistingMoment = results.MomY[0] * 0.8 + results.MomY[1] + 
                        results.MomY[9] + results.MomY[10] + results.MomY[11] + 
                        results.MomY[25];
                }
                else
                {
                    results.TW_ResistingMoment = results.MomY[0] + results.MomY[1] + 
                        results.MomY[9] + results.MomY[10] + results.MomY[11] + 
                        results.MomY[25];
                }
            }
        }

        /// <summary>
        /// Clears the four moment sums and the MomX and MomY entries at indices 0 through 12.
        /// Entries above 12 keep their values until CalcMoments assigns them again.
        /// </summary>
        private void ResetValues()
        {
            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);

            results.SumMo = 0.0;
            results.SumMr = 0.0;
            results.SumMoS = 0.0;
            results.SumMrS = 0.0;

            for (int i = 0; i <= 12; i++)
            {
                results.MomX[i] = 0.0;
                results.MomY[i] = 0.0;
            }
        }

        /// <summary>
        /// Rebuilds the centre-based arrays MomXC and MomYC. Each vertical lever arm is shortened
        /// by LenYC × sin(Tilt), and Math.Sin takes Tilt in radians. For example, LenXC = 2, LenYC
        /// = 1 and Tilt = 0.1 give an arm of 2 − 0.0998 ≈ 1.900. Unlike CalcMoments, every sum here
        /// passes through ResistingMoment or DrivingMoment, so only the sign-appropriate part of
        /// each moment is added.
        /// </summary>
        public virtual void CalcMomentsCenter()
        {
            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);

            results.SumMoC = 0.0;
            results.SumMrC = 0.0;
            results.SumMoSC = 0.0;
            results.SumMrSC = 0.0;

            // The arrays are cleared only through index 24. Indices 25 and 26 are always
            // overwritten below, so clearing them is not needed.
            for (int i = 0; i <= 24; i++)
            {
                results.MomXC[i] = 0.0;
                results.MomYC[i] = 0.0;
            }

            // The two branches differ only in the indices they cover. With a pad, index 18 is
            // computed from results.Horiz and results.Vert, and indices 12 to 17 keep the zero set
            // above. Without a pad, indices 12 to 17 are computed and index 18 is set to zero.
            if (Routines.Routines.GetCalcLevelingPad(this.WallStructureRef))
            {
                results.MomYC[0] = results.Vert[0] * (results.LenXC[0] - results.LenYC[0] * Math.Sin(this.WallStructureRef.Geometry.Tilt));
                results.MomYC[1] = results.Vert[1] * (results.LenXC[1] - results.LenYC[1] * Math.Sin(this.WallStructureRef.Geometry.Tilt));
                results.MomYC[2] = results.Vert[2] * (results.LenXC[2] - results.LenYC[2] * Math.Sin(this.WallStructureRef.Geometry.Tilt));
                results.MomYC[3] = results.Vert[3] * (results.LenXC[3] - results.LenYC[3] * Math.Sin(this.WallStructureRef.Geometry.Tilt));
                results.MomYC[4] = results.Vert[4] * (results.LenXC[4] - results.LenYC[4] * Math.Sin(this.WallStructureRef.Geometry.Tilt));
                results.MomYC[5] = results.Vert[5] * (results.LenXC[5] - results.LenYC[5] * Math.Sin(this.WallStructureRef.Geometry.Tilt));
                results.MomYC[6] = results.Vert[6] * (results.LenXC[6] - results.LenYC[6] * Math.Sin(this.WallStructureRef.Geometry.Tilt));
                results.MomYC[7] = results.Vert[7] * (results.LenXC[7] - results.LenYC[7] * Math.Sin(this.WallStructureRef.Geometry.Tilt));
                results.MomYC[26] = results.Vert[26] * (results.LenXC[26] - results.LenYC[26] * Math.Sin(this.WallStructureRef.Geometry.Tilt));
                results.MomYC[8] = results.Vert[8] * (results.LenXC[8] - results.LenYC[8] * Math.Sin(this.WallStructureRef.Geometry.Tilt));

                results.MomXC[9] = results.Horiz[9] * results.LenYC[9];
                results.MomYC[9] = results.Vert[9] * (results.LenXC[9] - results.LenYC[9] * Math.Sin(this.WallStructureRef.Geometry.Tilt));

                results.MomXC[10] = results.Horiz[10] * results.LenYC[10];
                results.MomYC[10] = results.Vert[10] * (results.LenXC[10] - results.LenYC[10] * Math.Sin(this.WallStructureRef.Geometry.Tilt));

                results.MomXC[11] = results.Horiz[11] * results.LenYC[11];
                results.MomYC[11] = results.Vert[11] * (results.LenXC[11] - results.LenYC[11] * Math.Sin(this.WallStructureRef.Geometry.Tilt));

                results.MomXC[25] = results.Horiz[25] * results.LenYC[25];
                results.MomYC[25] = results.Vert[25] * (results.LenXC[25] - results.LenYC[25] * Math.Sin(this.WallStructureRef.Geometry.Tilt));

                results.MomXC[18] = results.Horiz[18] * results.LenYC[18];
                results.MomYC[18] = results.Vert[18] * (results.LenXC[18] - results.LenYC[18] * Math.Sin(this.WallStructureRef.Geometry.Tilt));

                results.MomXC[19] = results.Horiz[19] * results.LenYC[19];
                results.MomYC[19] = results.Vert[19] * (results.LenXC[19] - results.LenYC[19] * Math.Sin(this.WallStructureRef.Geometry.Tilt));

                results.MomXC[20] = results.Horiz[20] * results.LenYC[20];
                results.MomYC[20] = results.Vert[20] * (results.LenXC[20] - results.LenYC[20] * Math.Sin(this.WallStructureRef.Geometry.Tilt));
                
                results.MomXC[21] = results.Horiz[21] * results.LenYC[21];
                results.MomYC[21] = results.Vert[21] * (results.LenXC[21] - results.LenYC[21] * Math.Sin(this.WallStructureRef.Geometry.Tilt));
            }
            else
            {
                results.MomYC[0] = results.Vert[0] * (results.LenXC[0] - results.LenYC[0] * Math.Sin(this.WallStructureRef.Geometry.Tilt));
                results.MomYC[1] = results.Vert[1] * (results.LenXC[1] - results.LenYC[1] * Math.Sin(this.WallStructureRef.Geometry.Tilt));
                results.MomYC[2] = results.Vert[2] * (results.LenXC[2] - results.LenYC[2] * Math.Sin(this.WallStructureRef.Geometry.Tilt));
                results.MomYC[3] = results.Vert[3] * (results.LenXC[3] - results.LenYC[3] * Math.Sin(this.WallStructureRef.Geometry.Tilt));
                results.MomYC[4] = results.Vert[4] * (results.LenXC[4] - results.LenYC[4] * Math.Sin(this.WallStructureRef.Geometry.Tilt));
                results.MomYC[5] = results.Vert[5] * (results.LenXC[5] - results.LenYC[5] * Math.Sin(this.WallStructureRef.Geometry.Tilt));
                results.MomYC[6] = results.Vert[6] * (results.LenXC[6] - results.LenYC[6] * Math.Sin(this.WallStructureRef.Geometry.Tilt));
                results.MomYC[7] = results.Vert[7] * (results.LenXC[7] - results.LenYC[7] * Math.Sin(this.WallStructureRef.Geometry.Tilt));
                results.MomYC[26] = results.Vert[26] * (results.LenXC[26] - results.LenYC[26] * Math.Sin(this.WallStructureRef.Geometry.Tilt));
                results.MomYC[8] = results.Vert[8] * (results.LenXC[8] - results.LenYC[8] * Math.Sin(this.WallStructureRef.Geometry.Tilt));

                results.MomXC[9] = results.Horiz[9] * results.LenYC[9];
                results.MomYC[9] = results.Vert[9] * (results.LenXC[9] - results.LenYC[9] * Math.Sin(this.WallStructureRef.Geometry.Tilt));

                results.MomXC[10] = results.Horiz[10] * results.LenYC[10];
                results.MomYC[10] = results.Vert[10] * (results.LenXC[10] - results.LenYC[10] * Math.Sin(this.WallStructureRef.Geometry.Tilt));

                results.MomXC[11] = results.Horiz[11] * results.LenYC[11];
                results.MomYC[11] = results.Vert[11] * (results.LenXC[11] - results.LenYC[11] * Math.Sin(this.WallStructureRef.Geometry.Tilt));

                results.MomXC[25] = results.Horiz[25] * results.LenYC[25];
                results.MomYC[25] = results.Vert[25] * (results.LenXC[25] - results.LenYC[25] * Math.Sin(this.WallStructureRef.Geometry.Tilt));

                results.MomXC[12] = results.Horiz[12] * results.LenYC[12];
                results.MomXC[13] = results.Horiz[13] * results.LenYC[13];
                results.MomXC[14] = results.Horiz[14] * results.LenYC[14];
                results.MomXC[15] = results.Horiz[15] * results.LenYC[15];

                results.MomXC[16] = results.Horiz[16] * results.LenYC[16];
                results.MomYC[16] = results.Vert[16] * (results.LenXC[16] - results.LenYC[16] * Math.Sin(this.WallStructureRef.Geometry.Tilt));

                results.MomXC[17] = results.Horiz[17] * results.LenYC[17];
                results.MomYC[17] = results.Vert[17] * (results.LenXC[17] - results.LenYC[17] * Math.Sin(this.WallStructureRef.Geometry.Tilt));

                results.MomXC[18] = 0.0;
                results.MomYC[18] = 0.0;

                results.MomXC[19] = results.Horiz[19] * results.LenYC[19];
                results.MomYC[19] = results.Vert[19] * (results.LenXC[19] - results.LenYC[19] * Math.Sin(this.WallStructureRef.Geometry.Tilt));

                results.MomXC[20] = results.Horiz[20] * results.LenYC[20];
                results.MomYC[20] = results.Vert[20] * (results.LenXC[20] - results.LenYC[20] * Math.Sin(this.WallStructureRef.Geometry.Tilt));

                results.MomXC[21] = results.Horiz[21] * results.LenYC[21];
                results.MomYC[21] = results.Vert[21] * (results.LenXC[21] - results.LenYC[21] * Math.Sin(this.WallStructureRef.Geometry.Tilt));
            }
            
            // Unlike CalcMoments, forces 22 and 23 each use their own centre arm. MomXC[23] is
            // never assigned and stays zero from the clearing loop.
            results.MomXC[22] = results.Horiz[22] * results.LenYC[22] + results.Horiz[23] * results.LenYC[23];
            results.MomYC[22] = 0.0;
            results.MomYC[23] = 0.0;
            results.MomYC[24] = results.Horiz[24] * results.LenYC[24];

            // wall
            for (int i = 0; i <= 11; i++)
            {
                // ResistingMoment keeps only values at or below zero, and DrivingMoment keeps only
                // positive values. As a result, SumMrC never rises above zero and SumMoC never
                // falls below it.
                results.SumMrC += this.ResistingMoment(results.MomYC[i]);
                results.SumMoC += this.DrivingMoment(results.MomXC[i]);
            }

            // block
            results.SumMrC += this.ResistingMoment(results.MomYC[26]);
            results.SumMoC += this.DrivingMoment(results.MomXC[26]);

            results.SumMrC += this.ResistingMoment(results.MomYC[17]);
            results.SumMoC += this.DrivingMoment(results.MomXC[17]);

            results.SumMrC += this.ResistingMoment(results.MomYC[24]);
            results.SumMoC += this.DrivingMoment(results.MomXC[24]);

            results.SumMrC += this.ResistingMoment(0.0);
            // Forces 22 and 23 are combined before the sign filter, so a negative result in one
            // can offset a positive one in the other before the filter is applied.
            results.SumMoC += this.DrivingMoment(results.MomXC[22] + results.MomXC[23]);

            //with seismic
            if (this.WallStructureRef.Seismic.SeismicOn)
            {
                results.SumMrSC = results.SumMrC;
                results.SumMoSC = results.SumMoC;

                for (int i = 12; i <= 16; i++)
                {
                    results.SumMrSC += this.ResistingMoment(results.MomYC[i]);
                    results.SumMoSC += this.DrivingMoment(results.MomXC[i]);
                }

                results.SumMoSC += this.DrivingMoment(results.MomXC[18]);
            }

            if (this.WallStructureRef.TopDesignCheck)
            {
                results.TW_CG = results.LenXC[1];
                results.TW_OverturningMoment_Pa = results.MomXC[9];
                results.TW_OverturningMoment_Pql = results.MomXC[10];
                results.TW_OverturningMoment_Pqd = results.MomXC[11];

                // This uses the same 0.8 reduction on MomYC[0] as CalcMoments. The centre version
                // also includes MomYC[21] in the top-wall resisting moment.
                if (this.Section.DesignMethod == TDesignMethod.AASHTO_2002)
                {
                    results.TW_ResistingMoment = results.MomYC[0] * 0.8 + results.MomYC[1] + 
                        results.MomYC[9] + results.MomYC[10] + results.MomYC[11] + 
                        results.MomYC[21] + results.MomYC[25];
                }
                else
                {
                    results.TW_ResistingMoment = results.MomYC[0] + results.MomYC[1] + 
                        results.MomYC[9] + results.MomYC[10] + results.MomYC[11] + 
                        results.MomYC[21] + results.MomYC[25];
                }
            }
        }

        /// <summary>
        /// Totals the vertical and horizontal forces from selected indices. It produces static
        /// values, pad-inclusive values, and seismic values when seismic is on. SumForcesDr ends up
        /// at least 0.1.
        /// </summary>
        public virtual void SumForces()
        {
            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);
            // The leveling-pad vertical load is read from results.Vert[18], not from
            // ResultData_LvlPd. It is added unconditionally to SumV1.
            double PvLvl = results.Vert[18];

            results.SumV = 0.0;
            results.SumH = 0.0;
            results.SumForcesDr = 0.0;

            results.SumV = results.Vert[0] + results.Vert[1] + results.Vert[2]
                + results.Vert[5] + results.Vert[6] + results.Vert[7] + results.Vert[8]
                + results.Vert[9] + results.Vert[10] + results.Vert[11]
                + results.Vert[19] + results.Vert[20] + results.Vert[21] + results.Vert[22]
                + results.Vert[25];
            // SumV1 and SumVBrg are taken before the clamp below. This means they can stay
            // negative even when SumV is raised to zero.
            results.SumV1 = results.SumV + PvLvl;
            results.SumVBrg = results.SumV1;

            results.SumH = results.Horiz[9] + results.Horiz[10] + results.Horiz[11] 
                + results.Horiz[19] + results.Horiz[20] + results.Horiz[21]
                + results.Horiz[22] + results.Horiz[23] + results.Horiz[25]
                + results.Horiz[27];

            // Negative totals are clamped to zero. For example, Vert values summing to −4 leave
            // SumV at 0.
            if (results.SumV <= 0)
            {
                results.SumV = 0.0;
            }

            if (results.SumH <= 0)
            {
                results.SumH = 0.0;
            }

            if (this.WallStructureRef.Seismic.SeismicOn)
            {
                double FKvext = this.WallStructureRef.Seismic.FKvext;

                // In the seismic total, the reduction (1 − FKvext) applies only to indices 0, 1
                // and 2 and to the pad load in SumVs1. The set of indices also differs from the
                // static sum: 7 and 10 are dropped and 16 is added.
                results.SumVs = results.Vert[0] * (1.0 - FKvext) + results.Vert[1] * (1.0 - FKvext)
                    + results.Vert[2] * (1.0 - FKvext) + results.Vert[5] + results.Vert[6]
                    + results.Vert[8] + results.Vert[9] + results.Vert[11] + results.Vert[16]
                    + results.Vert[19] + results.Vert[20] + results.Vert[21] + results.Vert[22]
                    + results.Vert[25];
                results.SumVs1 = results.SumVs + PvLvl * (1.0 - FKvext);
                results.SumVsBrg = results.SumVs1;

                // This starts from the already-clamped SumH. It replaces Horiz[10] with the
                // seismic terms at 13 and 16. For example, SumH = 20, Horiz[10] = 4, Horiz[13] = 3
                // and Horiz[16] = 2 give 21.
                results.SumHs = results.SumH - results.Horiz[10] + results.Horiz[13] + results.Horiz[16];

                if (results.SumHs <= 0)
                {
                    results.SumHs = 0.0;
                }

                results.SumForcesDrS = results.SumHs;
            }

            // SumH has already been clamped, so this conditional only copies it.
            results.SumForcesDr = results.SumH > 0 ? results.SumH : 0.0;

            if (results.SumForcesDr <= 0)
            {
                // 0.1f is a float literal widened to double, so the stored floor is about
                // 0.10000000149 rather than exactly 0.1.
                results.SumForcesDr = 0.1f;
            }
        }

        /// <summary>
        /// Builds the resisting and driving totals from the arrays filled by CalcMoments, without
        /// sign filtering. The results are written to the pad result set or to the main results.
        /// </summary>
        public virtual void SumMoments()
        {
            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);

            results.SumMomRe = 0;
            results.SumMomDr = 0.0;

            // VertInterface decides only whether MomY[24] joins the resisting sum. MomX[24] is
            // included in both cases.
            if (this.Section.VertInterface)
            {
                results.SumMomRe = results.MomY[0] + results.MomY[1] + results.MomY[2] + results.MomY[3] + results.MomY[4] +
                    results.MomY[5] + results.MomY[6] + results.MomY[7] + results.MomY[8] + results.MomY[9] + 
                    results.MomY[10] + results.MomY[11] + results.MomY[19] + results.MomY[20] + results.MomY[21] + 
                    results.MomY[25] + results.MomX[24];
            }
            else
            {
                results.SumMomRe = results.MomY[0] + results.MomY[1] + results.MomY[2] + results.MomY[3] + results.MomY[4] +
                    results.MomY[5] + results.MomY[6] + results.MomY[7] + results.MomY[8] + results.MomY[9] + 
                    results.MomY[10] + results.MomY[11] + results.MomY[19] + results.MomY[20] + results.MomY[21] + 
                    results.MomY[24] + results.MomY[25] + results.MomX[24];
            }

            // The magnitude of MomX[23] is subtracted, so its sign in the array does not affect
            // the result. For example, MomX[23] = −3 or 3 both reduce the total by 3.
            results.SumMomDr = results.MomX[9] + results.MomX[10] + results.MomX[11] + results.MomX[19] + results.MomX[20] + 
                results.MomX[25] + results.MomX[22] - Math.Abs(results.MomX[23]);

            // When seismic is off, SumMomReS and SumMomDrS are not recomputed. Whatever they
            // already hold is still copied into the moment fields below.
            if (this.WallStructureRef.Seismic.SeismicOn)
            {
                if (this.Section.VertInterface)
                {
                    results.SumMomReS = results.MomY[0] + results.MomY[1] + results.MomY[2] + results.MomY[3] + results.MomY[4] +
                    results.MomY[5] + results.MomY[6] + results.MomY[8];
                }
                else
                {
                    results.SumMomReS = results.MomY[0] + results.MomY[1] + results.MomY[2] + results.MomY[3] + results.MomY[4] +
                    results.MomY[5] + results.MomY[6] + results.MomY[8];
                }

                results.SumMomReS += results.MomY[9] + results.MomY[11] + 
                    results.MomY[13] + results.MomY[16] + results.MomY[19] + 
                    results.MomY[20] + results.MomY[21] + results.MomY[24] + results.MomY[25];

                results.SumMomDrS = results.MomX[9] + results.MomX[11] + 
                    results.MomX[12] + results.MomX[13] + results.MomX[14] + results.MomX[15] + 
                    results.MomX[16] + results.MomX[19] + results.MomX[20] + results.MomX[22] +
                    results.MomX[25] + Math.Abs(results.MomX[22]) - Math.Abs(results.MomX[23]);
            }

            // With a leveling pad, the totals go to ResultData_LvlPd and results.ResistingMoment
            // is left unchanged. Without a pad, the main results receive them.
            if (Routines.Routines.GetCalcLevelingPad(this.WallStructureRef))
            {
                this.WallStructureRef.ResultData_LvlPd.ResistingMoment = results.SumMomRe;
                this.WallStructureRef.ResultData_LvlPd.ResistingMomentS = results.SumMomReS;
                this.WallStructureRef.ResultData_LvlPd.DrivingMoment = results.SumMomDr;
                this.WallStructureRef.ResultData_LvlPd.DrivingMomentS = results.SumMomDrS;
                this.WallStructureRef.ResultData_LvlPd.ResistingMoment = results.SumMomRe;
                this.WallStructureRef.ResultData_LvlPd.ResistingMomentS = results.SumMomReS;
                this.WallStructureRef.ResultData_LvlPd.DrivingMoment = results.SumMomDr;
                this.WallStructureRef.ResultData_LvlPd.DrivingMomentS = results.SumMomDrS;
            }
            else
            {
                results.ResistingMoment = results.SumMomRe;
                results.ResistingMomentS = results.SumMomReS;
                results.DrivingMoment = results.SumMomDr;
                results.DrivingMomentS = results.SumMomDrS;
                results.ResistingMoment = results.SumMomRe;
                results.ResistingMomentS = results.SumMomReS;
                results.DrivingMoment = results.SumMomDr;
                results.DrivingMomentS = results.SumMomDrS;
            }
        }

        /// <summary>
        /// Returns the value when it is zero or negative, and 0 otherwise. For example, −5 returns
        /// −5 and 3 returns 0.
        /// </summary>
        public double ResistingMoment(double moment)
        {
            if (moment <= 0.0)
                return moment;
            else
                return 0.0;
        }

        /// <summary>
        /// Returns the value when it is strictly positive, and 0 otherwise. For example, 3 returns
        /// 3, while 0 and −5 both return 0. Passing the same moment to both methods therefore
        /// splits it without double counting.
        /// </summary>
        public double DrivingMoment(double moment)
        {
            if (moment > 0.0)
                return moment;
            else
                return 0.0;
        }

        /// <summary>
        /// Centre-based counterpart of SumMoments, built from the arrays filled by
        /// CalcMomentsCenter. Each entry is split by sign, so a positive MomYC counts as driving
        /// and a negative one as resisting. For example, MomYC[0] = −50 adds −50 to SumMomReC,
        /// while MomYC[0] = 20 adds 20 to SumMomDrC.
        /// </summary>
        public virtual void SumMomentsCenter()
        {
            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);

            results.SumMomReC = 0.0;
            results.SumMomDrC = 0.0;

            results.SumMomReC = this.ResistingMoment(results.MomYC[0]) 
                + this.ResistingMoment(results.MomYC[1]) 
                + this.ResistingMoment(results.MomYC[2]) + this.ResistingMoment(results.MomYC[3]) 
                + this.ResistingMoment(results.MomYC[4]) + this.ResistingMoment(results.MomYC[5]) 
                + this.ResistingMoment(results.MomYC[6]) + this.ResistingMoment(results.MomYC[7]) + this.ResistingMoment(results.MomYC[8]) 
                + this.ResistingMoment(results.MomYC[9]) + this.ResistingMoment(results.MomYC[10]) + this.ResistingMoment(results.MomYC[11]) 
                + this.ResistingMoment(results.MomYC[19]) + this.ResistingMoment(results.MomYC[20]) + this.ResistingMoment(results.MomYC[21]) 
                + this.ResistingMoment(results.MomXC[24]) + this.ResistingMoment(results.MomYC[25]) + this.ResistingMoment(results.MomYC[26]);

            results.SumMomDrC = this.DrivingMoment(results.MomYC[0]) + this.DrivingMoment(results.MomYC[1]) + 
                this.DrivingMoment(results.MomYC[2]) + this.DrivingMoment(results.MomYC[3]) + 
                this.DrivingMoment(results.MomYC[4]) + this.DrivingMoment(results.MomYC[5]) +
                this.DrivingMoment(results.MomYC[6]) + this.DrivingMoment(results.MomYC[7]) + this.DrivingMoment(results.MomYC[8]) + 
                this.DrivingMoment(results.MomXC[9]) + this.DrivingMoment(results.MomXC[10]) + 
                this.DrivingMoment(results.MomXC[11]) + this.DrivingMoment(results.MomXC[19]) + this.DrivingMoment(results.MomXC[20]) 
                + this.DrivingMoment(results.MomXC[21]) + this.DrivingMoment(results.MomXC[25]) + this.DrivingMoment(results.MomYC[26]) 
                + this.DrivingMoment(results.MomXC[22] + results.MomXC[23]);

            // When seismic is off, SumMomReSC and SumMomDrSC keep their earlier values and are
            // still copied to the output below.
            if (this.WallStructureRef.Seismic.SeismicOn)
            {
                results.SumMomReSC = this.ResistingMoment(results.MomYC[0]) + this.ResistingMoment(results.MomYC[1]) + 
                    this.ResistingMoment(results.MomYC[2]) + this.ResistingMoment(results.MomYC[3]) + this.ResistingMoment(results.MomYC[4]) +
                    this.ResistingMoment(results.MomYC[5]) + this.ResistingMoment(results.MomYC[6]) + this.ResistingMoment(results.MomYC[7]) + 
                    this.ResistingMoment(results.MomYC[8]) + this.ResistingMoment(results.MomYC[26]);
                results.SumMomReSC += this.ResistingMoment(results.MomYC[9]) + this.ResistingMoment(results.MomYC[11]) + 
                    this.ResistingMoment(results.MomYC[13]) + this.ResistingMoment(results.MomYC[16]) + 
                    this.ResistingMoment(results.MomYC[19]) + this.ResistingMoment(results.MomYC[20]) +
                    this.ResistingMoment(results.MomYC[21]) + this.ResistingMoment(results.MomYC[24]) + this.ResistingMoment(results.MomYC[25]);

                results.SumMomDrSC = this.DrivingMoment(results.MomYC[0]) + this.DrivingMoment(results.MomYC[1]) + 
                    this.DrivingMoment(results.MomYC[2]) + this.DrivingMoment(results.MomYC[3]) + this.DrivingMoment(results.MomYC[4]) +
                    this.DrivingMoment(results.MomYC[5]) + this.DrivingMoment(results.MomYC[6]) + this.DrivingMoment(results.MomYC[7]) + 
                    this.DrivingMoment(results.MomYC[8]) + this.DrivingMoment(results.MomXC[9]) + this.DrivingMoment(results.MomXC[11]) + 
                    this.DrivingMoment(results.MomXC[12]) + this.DrivingMoment(results.MomXC[13]) + this.DrivingMoment(results.MomXC[14]) +
                    this.DrivingMoment(results.MomXC[15]) + this.DrivingMoment(results.MomXC[16]) + this.DrivingMoment(results.MomXC[19]) + 
                    this.DrivingMoment(results.MomXC[20]) + this.DrivingMoment(results.MomXC[21]) + this.DrivingMoment(results.MomXC[22]) + 
                    this.DrivingMoment(results.MomXC[25]) + this.DrivingMoment(results.MomYC[26]) + this.DrivingMoment(results.MomXC[22] + results.MomXC[23]);
            }

            if (Routines.Routines.GetCalcLevelingPad(this.WallStructureRef))
            {
                this.WallStructureRef.ResultData_LvlPd.ResistingMomentC = results.SumMomReC;
                this.WallStructureRef.ResultData_LvlPd.ResistingMomentSC = results.SumMomReSC;
                this.WallStructureRef.ResultData_LvlPd.DrivingMomentC = results.SumMomDrC;
                this.WallStructureRef.ResultData_LvlPd.DrivingMomentSC = results.SumMomDrSC;
                this.WallStructureRef.ResultData_LvlPd.ResistingMomentC = results.SumMomReC;
                this.WallStructureRef.ResultData_LvlPd.ResistingMomentSC = results.SumMomReSC;
                this.WallStructureRef.ResultData_LvlPd.DrivingMomentC = results.SumMomDrC;
                this.WallStructureRef.ResultData_LvlPd.DrivingMomentSC = results.SumMomDrSC;
            }
            else
            {
                results.ResistingMomentC = results.SumMomReC;
                results.ResistingMomentSC = results.SumMomReSC;
                results.DrivingMomentC = results.SumMomDrC;
                results.DrivingMomentSC = results.SumMomDrSC;
            }
        }

        /// <summary>
        /// Divides the resisting total by the driving total from SumMoments, takes the magnitude,
        /// and caps it at 100. The ratio is stored in OFoS, and the static and seismic values are
        /// then compared with the required factors in IFoS and seisIFoS. It returns false when a
        /// requirement is not met.
        /// </summary>
        public virtual bool CalcOverturning()
        {
            Results results = Routines.Routines.GetResultsData(this.WallStructureRef);
            double overturningMinimum = 0.0;

            if (results.SumMomDr > 0)
            {
                if (GlobalVar.Gravity)
                {
                    // For example, SumMomRe = 300 and SumMomDr = 150 give 2.0, while a ratio of
                    // 250 is capped to 100.
                    overturningMinimum = Math.Abs(results.SumMomRe / results.SumMomDr);

                    if (overturningMinimum > 100.0)
                        overturningMinimum = 100;
                }
                else
                {
                    if (results.SumMomDr > 0)
                    {
                        overturningMinimum = Math.Abs(results.SumMomRe / results.SumMomDr);

                        if (overturningMinimum > 100.0)
                            overturningMinimum = 100;
                    }
                }
            }
            else
            {
                // A driving moment of zero or below means there is nothing to overturn the wall,
                // so the factor is set to the 100 cap.
                overturningMinimum = 100;
            }

            if (GlobalVar.Gravity)
            {
                this.WallStructureRef.OFoS.Gr_Overturning = overturningMinimum;
                this.WallStructureRef.OFoS.Overturning = overturningMinimum;
            }
            else
            {
                this.WallStructureRef.OFoS.Overturning = overturningMinimum;
            }

            double seismicOverturningMinimum = 0.0;

            if (this.WallStructureRef.Seismic.SeismicOn)
            {
                if (results.SumMomDrS > 0)
                {
                    seismicOverturningMinimum = Math.Abs(results.SumMomReS / results.SumMomDrS);

                    if (seismicOverturningMinimum > 100.0)
                        seismicOverturningMinimum = 100;
                }
                else
                {
                    seismicOverturningMinimum = 100;
                }

                results.ResistingMomentS = results.SumMomReS;
                results.DrivingMomentS = results.SumMomDrS;

                if (GlobalVar.Gravity)
                {
                    this.WallStructureRef.seisOFoS.Gr_Overturning = seismicOverturningMinimum;

                    // The default(TDesignMethod) test compares against the enum's zero value. Only
                    // the non-default path can switch to the internal requirements.
                    if (this.Section.DesignMethod != default(TDesignMethod))
                    {
                        // A BottomBack.Y above 0.1 selects the Gr_Overturning_Internal
                        // requirements instead of Gr_Overturning.
                        if (this.WallStructureRef.GeoPts.BottomBack.Y > 0.1)
                        {
                            // The seismic factor is rounded to two places with Math.Round's
                            // default midpoint-to-even rule and fails only when strictly below the
                            // requirement. The static factor fails when it is at or below its
                            // requirement, unrounded. For example, a static factor exactly equal
                            // to the requirement returns false.
                            if (Math.Round(seismicOverturningMinimum, 2) < this.WallStructureRef.seisIFoS.Gr_Overturning_Internal || 
                                overturningMinimum <= this.WallStructureRef.IFoS.Gr_Overturning_Internal)
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else if (Math.Round(seismicOverturningMinimum, 2) < this.WallStructureRef.seisIFoS.Gr_Overturning || 
                            overturningMinimum <= this.WallStructureRef.IFoS.Gr_Overturning)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (Math.Round(seismicOverturningMinimum, 2) < this.WallStructureRef.seisIFoS.Gr_Overturning || 
                            overturningMinimum <= this.WallStructureRef.IFoS.Gr_Overturning)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    // Outside gravity mode, the stored seismic factor is the rounded value, and
                    // both factors are rounded before comparison.
                    this.WallStructureRef.seisOFoS.Overturning = Math.Round(seismicOverturningMinimum, 2);

                    if (Math.Round(seismicOverturningMinimum, 2) < this.WallStructureRef.seisIFoS.Overturning || 
                        Math.Round(overturningMinimum, 2) <= this.WallStructureRef.IFoS.Overturning)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            else
            {
                // Without seismic, a wall with one block or fewer returns true, and its factor is
                // never compared with a requirement.
                if (this.WallStructureRef.WallBlocks.Count > 1)
                {
                    if (GlobalVar.Gravity)
                    {
                        if (this.WallStructureRef.GeoPts.BottomBack.Y > 0.1)
                        {
                            // In this path, the static factor is rounded and fails only when
                            // strictly below the requirement. This differs from the seismic path,
                            // where equality fails.
                            if (Math.Round(overturningMinimum, 2) < this.WallStructureRef.IFoS.Gr_Overturning_Internal)
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else if (Math.Round(overturningMinimum, 2) < this.WallStructureRef.IFoS.Gr_Overturning)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (Math.Round(overturningMinimum, 2) < this.WallStructureRef.IFoS.Overturning)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Runs CalcMoments and SumMoments, then reads the totals from
        /// Section.WallStructures[level]. The two calls work on this.WallStructureRef, which the
        /// local variable shadows, so the ratio reflects the level's ResultData only if that is the
        /// same structure.
        /// </summary>
        public virtual double CalcTripleOT(int level)
        {
            WallStructure WallStructureRef = this.Section.WallStructures[level];

            this.CalcMoments();
            this.SumMoments();

            double overturningMinimum = 0.0;

            if (WallStructureRef.ResultData.SumMomDr > 0)
            {
                overturningMinimum = Math.Abs(WallStructureRef.ResultData.SumMomRe / WallStructureRef.ResultData.SumMomDr);
            }
            else
            {
                // The fallback here is 10.0 rather than 100, and the ratio is not capped. For
                // example, 1200 / 10 returns 120.
                overturningMinimum = 10.0;
            }

            if (GlobalVar.Gravity)
            {
                WallStructureRef.OFoS.UltraBlock_Overturning = overturningMinimum;
            }
            else
            {
                WallStructureRef.OFoS.UltraBlock_Overturning = overturningMinimum;
            }

            return WallStructureRef.OFoS.UltraBlock_Overturning;
        }
    }
}

/*
 * Extends the LRFD reinforced-wall design with seismic load combinations and seismic checks. Each
 * override calls its base step first, then adds two seismic totals, one labelled Pae and one
 * labelled Pir, which weight the same force terms differently. SumForces, SumMoments and
 * SumMomentsCenter write factored totals into Section.WallStructure.ResultData. CalcSliding and
 * CalcEccentricity later read those totals and turn them into the ratios in seisOFoS, so the sums
 * must run first. SetSlidingLength and CalcSlidingRein lengthen reinforcement until the ratios
 * reach 1.0. TestLayer, SetupSeismic and CalcSeismicTension size each layer's tensions, connection
 * loads and allowable strengths.
 */
using System;
using CydaZo.Routines;
using System.Windows.Forms;

namespace CydaZo
{
    /// <summary>
    /// Holds no fields of its own. Every result is written into Section.WallStructure, into its
    /// ResultData, ResultData_LvlPd, seisOFoS and Reinforcing entries, or into inherited members
    /// such as Ta, Design, TsDesign, LayerSpacing and Abort. Nothing is returned except pass/fail
    /// flags, so callers read results from the section after each call.
    /// </summary>
    public class ReinDesignAASHTOLRFD2012 : ReinDesignAASHTOLRFD
    {
        /// <summary>
        /// Passes the section to the base constructor, then tags it with the 2012 design method.
        /// </summary>
        public ReinDesignAASHTOLRFD2012(Section section)
            : base(section)
        {
            // This runs after base(section) has finished, so this value is the one left on the
            // section whatever the base constructor assigned.
            this.Section.DesignMethod = TDesignMethod.AASHTO_LRFD_2012;
        }

        /// <summary>
        /// Sum all vertical and horizontal forces
        /// </summary>
        public override void SumForces()
        {
            // The base totals are formed first, then four seismic totals are added from the Vert
            // and Horiz entries and the factor arrays as they stand after that call. The Pae
            // totals take half of entries 12–15 and 17, unfactored, plus entry 16 times GdEh[2].
            // The Pir totals take entries 12–15 and 17 in full, plus half of entry 16 times
            // GdEh[2]. Example: if entries 12–15 and 17 sum to 10, entry 16 is 4 and GdEh[2] is
            // 1.5, the Pae vertical gains 5 + 6 = 11 and the Pir vertical gains 10 + 3 = 13. The
            // weight entries 0–6 and 8 use the [3] factors here, and entry 7 is not included.
            base.SumForces();

            //first the LRFD forces
            //- active, seismic
            this.Section.WallStructure.ResultData.SumVsLRFD_Pae_S1aSldg = this.Section.WallStructure.ResultData.Vert[0] * this.Section.WallStructure.Factors.GdEv[3] + /* W obliq bat*/
                                                                          this.Section.WallStructure.ResultData.Vert[1] * this.Section.WallStructure.Factors.GdDc[3] + /*W1*/
                                                                          this.Section.WallStructure.ResultData.Vert[2] * this.Section.WallStructure.Factors.GdEv[3] + /*W2*/
                                                                          this.Section.WallStructure.ResultData.Vert[3] * this.Section.WallStructure.Factors.GdEv[3] + /*W3 */
                                                                          this.Section.WallStructure.ResultData.Vert[4] * this.Section.WallStructure.Factors.GdEv[3] + /*W4 */
                                                                          this.Section.WallStructure.ResultData.Vert[5] * this.Section.WallStructure.Factors.GdEv[3] + /*W5 */
                                                                          this.Section.WallStructure.ResultData.Vert[6] * this.Section.WallStructure.Factors.GdEv[3] + /*W6 */
                                                                          this.Section.WallStructure.ResultData.Vert[8] * this.Section.WallStructure.Factors.GdEs[3] + /*Ws  */
                                                                          this.Section.WallStructure.ResultData.Vert[9] * this.Section.WallStructure.Factors.GdEh[2] + /* Pae  */
                                                                          this.Section.WallStructure.ResultData.Vert[10] * this.Section.WallStructure.Factors.GdLl[2] + /* Pasll  */
                                                                          this.Section.WallStructure.ResultData.Vert[11] * this.Section.WallStructure.Factors.GdEs[2] + /* PaSD  */
                                                                          0.5 * (this.Section.WallStructure.ResultData.Vert[12] +
                                                                          this.Section.WallStructure.ResultData.Vert[13] +
                                                                          this.Section.WallStructure.ResultData.Vert[14] +
                                                                          this.Section.WallStructure.ResultData.Vert[15] +
                                                                          this.Section.WallStructure.ResultData.Vert[17]) + /* Pir_p1,_p2,_p3_,h__pif and Pir_d*/
                                                                          this.Section.WallStructure.ResultData.Vert[16] * this.Section.WallStructure.Factors.GdEh[2] + /*Pir_h*/
                                                                          this.Section.WallStructure.ResultData.Vert[19] * this.Section.WallStructure.Factors.GdEv[2] + /*Pir_v*/
                                                                          this.Section.WallStructure.ResultData.Vert[20] * this.Section.WallStructure.Factors.GdEv[2]; /* Pif_v*/

            //- passive, seismic
            this.Section.WallStructure.ResultData.SumVsLRFD_Pir_S1aSldg = this.Section.WallStructure.ResultData.Vert[0] * this.Section.WallStructure.Factors.GdEv[3] + /* W obliq bat*/
                                                                          this.Section.WallStructure.ResultData.Vert[1] * this.Section.WallStructure.Factors.GdDc[3] + /*W1*/
                                                                          this.Section.WallStructure.ResultData.Vert[2] * this.Section.WallStructure.Factors.GdEv[3] + /*W2*/
                                                                          this.Section.WallStructure.ResultData.Vert[3] * this.Section.WallStructure.Factors.GdEv[3] + /*W3 */
                                                                          this.Section.WallStructure.ResultData.Vert[4] * this.Section.WallStructure.Factors.GdEv[3] + /*W4 */
                                                                          this.Section.WallStructure.ResultData.Vert[5] * this.Section.WallStructure.Factors.GdEv[3] + /*W5 */
                                                                          this.Section.WallStructure.ResultData.Vert[6] * this.Section.WallStructure.Factors.GdEv[3] + /*W6 */
                                                                          this.Section.WallStructure.ResultData.Vert[8] * this.Section.WallStructure.Factors.GdEs[3] + /*Ws  */
                                                                          this.Section.WallStructure.ResultData.Vert[9] * this.Section.WallStructure.Factors.GdEh[2] + /* Pae  */
                                                                          this.Section.WallStructure.ResultData.Vert[10] * this.Section.WallStructure.Factors.GdLl[2] + /* Pasll  */
                                                                          this.Section.WallStructure.ResultData.Vert[11] * this.Section.WallStructure.Factors.GdEs[2] + /* PaSD  */
                                                                          this.Section.WallStructure.ResultData.Vert[12] +
                                                                          this.Section.WallStructure.ResultData.Vert[13] +
                                                                          this.Section.WallStructure.ResultData.Vert[14] +/* Pir_p1,2,3 */
                                                                          this.Section.WallStructure.ResultData.Vert[15] + /* Pir_h */
                                                                          0.5 * this.Section.WallStructure.ResultData.Vert[16] * this.Section.WallStructure.Factors.GdEh[2] + /* Pir_h */
                                                                          this.Section.WallStructure.ResultData.Vert[17] + /* Pir_d */
                                                                          this.Section.WallStructure.ResultData.Vert[19] * this.Section.WallStructure.Factors.GdEv[2] + /* Pir_v */
                                                                          this.Section.WallStructure.ResultData.Vert[20] * this.Section.WallStructure.Factors.GdEv[2]; /* Pif_v*/

            //-Drs
            //-active, seismic
            this.Section.WallStructure.ResultData.SumForcesDrS_Pae_LRFD_S1a = this.Section.WallStructure.ResultData.Horiz[9] * this.Section.WallStructure.Factors.GdEh[2] + /* Pae_pa*/
                                                                              this.Section.WallStructure.ResultData.Horiz[10] * this.Section.WallStructure.Factors.GdLl[2] + /* Pasll  */
                                                                              this.Section.WallStructure.ResultData.Horiz[11] * this.Section.WallStructure.Factors.GdEs[2] + /* PaSD  */
                                                                              0.5 * (this.Section.WallStructure.ResultData.Horiz[12] +
                                                                              this.Section.WallStructure.ResultData.Horiz[13] +
                                                                              this.Section.WallStructure.ResultData.Horiz[14] +
                                                                              this.Section.WallStructure.ResultData.Horiz[15] +
                                                                              this.Section.WallStructure.ResultData.Horiz[17]) + /* Pir_p1_h + Pir_pS_h + Pir_p3_h + Piph + Pir_p2_h*/
                                                                              this.Section.WallStructure.ResultData.Horiz[16] * this.Section.WallStructure.Factors.GdEh[2] + /* Pir_h*/
                                                                              this.Section.WallStructure.ResultData.Horiz[19] * this.Section.WallStructure.Factors.GdEv[2]; /* Pif_h*/

            //-passive, seismic
            this.Section.WallStructure.ResultData.SumForcesDrS_Pir_LRFD_S1a = this.Section.WallStructure.ResultData.Horiz[9] * this.Section.WallStructure.Factors.GdEh[2] + /* Pae_pa*/
                                                                              this.Section.WallStructure.ResultData.Horiz[10] * this.Section.WallStructure.Factors.GdLl[2] + /* Pasll  */
                                                                              this.Section.WallStructure.ResultData.Horiz[11] * this.Section.WallStructure.Factors.GdEs[2] + /* PaSD  */
                                                                              this.Section.WallStructure.ResultData.Horiz[12] +
                                                                              this.Section.WallStructure.ResultData.Horiz[13] +
                                                                              this.Section.WallStructure.ResultData.Horiz[14] +
                                                                              this.Section.WallStructure.ResultData.Horiz[15] +
                                                                              this.Section.WallStructure.ResultData.Horiz[17] +
                                                                              0.5 * this.Section.WallStructure.ResultData.Horiz[16] * this.Section.WallStructure.Factors.GdEh[2] + /* Pir_p1_h+Pir_pS_h+Pir_p3_h+Pir_p2_h+Piph + Pir_h*/
                                                                              this.Section.WallStructure.ResultData.Horiz[19] * this.Section.WallStructure.Factors.GdEv[2]; /* Pif_h*/

            //add the load factors to the default spreadsheet comparison
            if ((GlobalVar.Calc_Levelpd))
            {
                // When Calc_Levelpd is set, the seismic totals are mirrored into ResultData_LvlPd
                // so the comparison result set holds the same numbers as the main one.
                this.Section.WallStructure.ResultData_LvlPd.SumVsLRFD_Pae_S1aSldg = this.Section.WallStructure.ResultData.SumVsLRFD_Pae_S1aSldg;
                this.Section.WallStructure.ResultData_LvlPd.SumVsLRFD_Pir_S1aSldg = this.Section.WallStructure.ResultData.SumVsLRFD_Pir_S1aSldg;
                this.Section.WallStructure.ResultData_LvlPd.SumForcesDrS_Pae_LRFD_S1a = this.Section.WallStructure.ResultData.SumForcesDrS_Pae_LRFD_S1a;
                this.Section.WallStructure.ResultData_LvlPd.SumForcesDrS_Pir_LRFD_S1a = this.Section.WallStructure.ResultData.SumForcesDrS_Pir_LRFD_S1a;
                // The two resisting-force totals copied here are not computed in this method. In
                // this class CalcSliding writes them, and SetSlidingLength runs it after
                // SumForces, so these copies hold whatever CalcSliding stored last.
                this.Section.WallStructure.ResultData_LvlPd.SumForcesReS_Pae_LRFD_S1a = this.Section.WallStructure.ResultData.SumForcesReS_Pae_LRFD_S1a;
                this.Section.WallStructure.ResultData_LvlPd.SumForcesReS_Pir_LRFD_S1a = this.Section.WallStructure.ResultData.SumForcesReS_Pir_LRFD_S1a;
            }
        }
        //------------------------------------------------------------------------------

        /// <summary>
        /// Sum Resisting and Driving Moments at base
        /// </summary>
        public override void SumMoments()
        {

            // Base moments are summed first. Resisting moments come from MomY and driving moments
            // from MomX, with the same Pae/Pir weighting of entries 12–17 used in SumForces. Here
            // the weight terms use the [2] factors, entry 0 is omitted, and entry 7 is multiplied
            // by 0.0, so it adds nothing. Example: MomY[16] = 8 with GdEh[2] = 1.5 adds 12 to the
            // Pae resisting moment and 6 to the Pir resisting moment. The driving sums leave out
            // the weight entries 1–8 and entry 20.
            base.SumMoments();

            //sum resisting moments
            //-active

            this.Section.WallStructure.ResultData.SumMomReSLRFD_Pae_S1a = this.Section.WallStructure.ResultData.MomY[1] * this.Section.WallStructure.Factors.GdDc[2] + //W1, Dump truck dead
                                                                          this.Section.WallStructure.ResultData.MomY[2] * this.Section.WallStructure.Factors.GdEv[2] + //W2
                                                                          this.Section.WallStructure.ResultData.MomY[3] * this.Section.WallStructure.Factors.GdEv[2] + //W3
                                                                          this.Section.WallStructure.ResultData.MomY[4] * this.Section.WallStructure.Factors.GdEv[2] + //W4
                                                                          this.Section.WallStructure.ResultData.MomY[5] * this.Section.WallStructure.Factors.GdEv[2] + //W5
                                                                          this.Section.WallStructure.ResultData.MomY[6] * this.Section.WallStructure.Factors.GdEv[2] + //W6
                                                                          this.Section.WallStructure.ResultData.MomY[7] * 0.0 + //Ws_uplift
                                                                          this.Section.WallStructure.ResultData.MomY[8] * this.Section.WallStructure.Factors.GdEs[2] + //Ws
                                                                          this.Section.WallStructure.ResultData.MomY[9] * this.Section.WallStructure.Factors.GdEh[2] + //Pae_pa
                                                                          this.Section.WallStructure.ResultData.MomY[10] * this.Section.WallStructure.Factors.GdLl[2] + //Pasll
                                                                          this.Section.WallStructure.ResultData.MomY[11] * this.Section.WallStructure.Factors.GdEs[2] + //PaSD
                                                                          0.5 * (this.Section.WallStructure.ResultData.MomY[12] + //Pir_p1
                                                                          this.Section.WallStructure.ResultData.MomY[13] + //Pir_pS
                                                                          this.Section.WallStructure.ResultData.MomY[14] + //Pir_p2
                                                                          this.Section.WallStructure.ResultData.MomY[15] + //Pir_p3 
                                                                          this.Section.WallStructure.ResultData.MomY[17]) + //Pir_d
                                                                          this.Section.WallStructure.ResultData.MomY[16] * this.Section.WallStructure.Factors.GdEh[2] + //Pir_h
                                                                          this.Section.WallStructure.ResultData.MomY[19] * this.Section.WallStructure.Factors.GdEv[2] + //Pir_v
                                                                          this.Section.WallStructure.ResultData.MomY[20] * this.Section.WallStructure.Factors.GdEv[2]; //Pif_v

            //-passive
            this.Section.WallStructure.ResultData.SumMomReSLRFD_Pir_S1a = this.Section.WallStructure.ResultData.MomY[1] * this.Section.WallStructure.Factors.GdDc[2] + //W1, Dump truck dead
                                                                          this.Section.WallStructure.ResultData.MomY[2] * this.Section.WallStructure.Factors.GdEv[2] + //W2
                                                                          this.Section.WallStructure.ResultData.MomY[3] * this.Section.WallStructure.Factors.GdEv[2] + //W3
                                                                          this.Section.WallStructure.ResultData.MomY[4] * this.Section.WallStructure.Factors.GdEv[2] + //W4
                                                                          this.Section.WallStructure.ResultData.MomY[5] * this.Section.WallStructure.Factors.GdEv[2] + //W5
                                                                          this.Section.WallStructure.ResultData.MomY[6] * this.Section.WallStructure.Factors.GdEv[2] + //W6
                                                                          this.Section.WallStructure.ResultData.MomY[7] * 0.0 + //Ws_uplift
                                                                          this.Section.WallStructure.ResultData.MomY[8] * this.Section.WallStructure.Factors.GdEs[2] + //Ws
                                                                          this.Section.WallStructure.ResultData.MomY[9] * this.Section.WallStructure.Factors.GdEh[2] + //Pae_pa
                                                                          this.Section.WallStructure.ResultData.MomY[10] * this.Section.WallStructure.Factors.GdLl[2] + //Pasll
                                                                          this.Section.WallStructure.ResultData.MomY[11] * this.Section.WallStructure.Factors.GdEs[2] + //PaSD
                                                                          this.Section.WallStructure.ResultData.MomY[12] + //Pir_p1
                                                                          this.Section.WallStructure.ResultData.MomY[13] + //Pir_pS
                                                                          this.Section.WallStructure.ResultData.MomY[14] + //Pir_p2
                                                                          this.Section.WallStructure.ResultData.MomY[15] + //Pir_p3 
                                                                          this.Section.WallStructure.ResultData.MomY[17] + //Pir_d
                                                                          0.5 * this.Section.WallStructure.ResultData.MomY[16] * this.Section.WallStructure.Factors.GdEh[2] + //Pir_h
                                                                          this.Section.WallStructure.ResultData.MomY[19] * this.Section.WallStructure.Factors.GdEv[2] + //Pir_v
                                                                          this.Section.WallStructure.ResultData.MomY[20] * this.Section.WallStructure.Factors.GdEv[2]; //Pif_v

            //sum driving moments
            //-active
            this.Section.WallStructure.ResultData.SumMomDrSLRFD_Pae_S1a = this.Section.WallStructure.ResultData.MomX[9] * this.Section.WallStructure.Factors.GdEh[2] + //Pae_pa
                                                                          this.Section.WallStructure.ResultData.MomX[10] * this.Section.WallStructure.Factors.GdLl[2] + //Pasll
                                                                          this.Section.WallStructure.ResultData.MomX[11] * this.Section.WallStructure.Factors.GdEs[2] + //PaSD
                                                                          0.5 * (this.Section.WallStructure.ResultData.MomX[12] + //Pir_p1
                                                                          this.Section.WallStructure.ResultData.MomX[13] + //Pir_pS
                                                                          this.Section.WallStructure.ResultData.MomX[14] + //Pir_p2
                                                                          this.Section.WallStructure.ResultData.MomX[15] + //Pir_p3 
                                                                          this.Section.WallStructure.ResultData.MomX[17]) + //Pir_d
                                                                          this.Section.WallStructure.ResultData.MomX[16] * this.Section.WallStructure.Factors.GdEh[2] + //Pir_h
                                                                          this.Section.WallStructure.ResultData.MomX[19] * this.Section.WallStructure.Factors.GdEv[2]; //Pif_v

            //-passive
            this.Section.WallStructure.ResultData.SumMomDrSLRFD_Pir_S1a = this.Section.WallStructure.ResultData.MomX[9] * this.Section.WallStructure.Factors.GdEh[2] + //Pae_pa
                                                                          this.Section.WallStructure.ResultData.MomX[10] * this.Section.WallStructure.Factors.GdLl[2] + //Pasll
                                                                          this.Section.WallStructure.ResultData.MomX[11] * this.Section.WallStructure.Factors.GdEs[2] + //PaSD
                                                                          this.Section.WallStructure.ResultData.MomX[12] + //Pir_p1
                                                                          this.Section.WallStructure.ResultData.MomX[13] + //Pir_pS
                                                                          this.Section.WallStructure.ResultData.MomX[14] + //Pir_p2
                                                                          this.Section.WallStructure.ResultData.MomX[15] + //Pir_p3 
                                                                          this.Section.WallStructure.ResultData.MomX[17] + //Pir_d
                                                                          0.5 * this.Section.WallStructure.ResultData.MomX[16] * this.Section.WallStructure.Factors.GdEh[2] + //Pir_h
                                                                          this.Section.WallStructure.ResultData.MomX[19] * this.Section.WallStructure.Factors.GdEv[2]; //Pif_v

            //add the load factors to the default spreadsheet comparison
            if ((GlobalVar.Calc_Levelpd))
            {
                // These four moment totals are copied only when Calc_Levelpd is set. If the flag
                // is off, ResultData_LvlPd keeps its earlier values.
                this.Section.WallStructure.ResultData_LvlPd.SumMomReSLRFD_Pae_S1a = this.Section.WallStructure.ResultData.SumMomReSLRFD_Pae_S1a;
                this.Section.WallStructure.ResultData_LvlPd.SumMomReSLRFD_Pir_S1a = this.Section.WallStructure.ResultData.SumMomReSLRFD_Pir_S1a;
                this.Section.WallStructure.ResultData_LvlPd.SumMomDrSLRFD_Pae_S1a = this.Section.WallStructure.ResultData.SumMomDrSLRFD_Pae_S1a;
                this.Section.WallStructure.ResultData_LvlPd.SumMomDrSLRFD_Pir_S1a = this.Section.WallStructure.ResultData.SumMomDrSLRFD_Pir_S1a;
            }
        }
        //---------------------------------------------------------------------------------

        /// <summary>
        /// Sum Resisting and Driving Moments at centerline
        /// </summary>
        public override void SumMomentsCenter()
        {
            // Repeats the base-moment pattern about the centerline, reading MomYC and MomXC. The
            // two resisting and two driving totals formed here are the inputs CalcEccentricity
            // uses. Run this before CalcEccentricity, otherwise the eccentricity is computed from
            // stale sums.
            base.SumMomentsCenter();

            //sum resisting moment
            this.Section.WallStructure.ResultData.SumMomReCSLRFD_Pae_S1a = this.Section.WallStructure.ResultData.MomYC[1] * this.Section.WallStructure.Factors.GdDc[2] + //W1, Dump truck dead
                                                                          this.Section.WallStructure.ResultData.MomYC[2] * this.Section.WallStructure.Factors.GdEv[2] + //W2
                                                                          this.Section.WallStructure.ResultData.MomYC[3] * this.Section.WallStructure.Factors.GdEv[2] + //W3
                                                                          this.Section.WallStructure.ResultData.MomYC[4] * this.Section.WallStructure.Factors.GdEv[2] + //W4
                                                                          this.Section.WallStructure.ResultData.MomYC[5] * this.Section.WallStructure.Factors.GdEv[2] + //W5
                                                                          this.Section.WallStructure.ResultData.MomYC[6] * this.Section.WallStructure.Factors.GdEv[2] + //W6
                                                                          this.Section.WallStructure.ResultData.MomYC[7] * 0.0 + //Ws_uplift
                                                                          this.Section.WallStructure.ResultData.MomYC[8] * this.Section.WallStructure.Factors.GdEs[2] + //Ws
                                                                          this.Section.WallStructure.ResultData.MomYC[9] * this.Section.WallStructure.Factors.GdEh[2] + //Pae_pa
                                                                          this.Section.WallStructure.ResultData.MomYC[10] * this.Section.WallStructure.Factors.GdLl[2] + //Pasll
                                                                          this.Section.WallStructure.ResultData.MomYC[11] * this.Section.WallStructure.Factors.GdEs[2] + //PaSD
                                                                          0.5 * (this.Section.WallStructure.ResultData.MomYC[12] + //Pir_p1
                                                                          this.Section.WallStructure.ResultData.MomYC[13] + //Pir_pS
                                                                          this.Section.WallStructure.ResultData.MomYC[14] + //Pir_p2
                                                                          this.Section.WallStructure.ResultData.MomYC[15] + //Pir_p3 
                                                                          this.Section.WallStructure.ResultData.MomYC[17]) + //Pir_d
                                                                          this.Section.WallStructure.ResultData.MomYC[16] * this.Section.WallStructure.Factors.GdEh[2] + //Pir_h
                                                                          this.Section.WallStructure.ResultData.MomYC[19] * this.Section.WallStructure.Factors.GdEv[2] + //Pir_v
                                                                          this.Section.WallStructure.ResultData.MomYC[20] * this.Section.WallStructure.Factors.GdEv[2]; //Pif_v

            //-passive
            this.Section.WallStructure.ResultData.SumMomReCSLRFD_Pir_S1a = this.Section.WallStructure.ResultData.MomYC[1] * this.Section.WallStructure.Factors.GdDc[2] + //W1, Dump truck dead
                                                                          this.Section.WallStructure.ResultData.MomYC[2] * this.Section.WallStructure.Factors.GdEv[2] + //W2
                                                                          this.Section.WallStructure.ResultData.MomYC[3] * this.Section.WallStructure.Factors.GdEv[2] + //W3
                                                                          this.Section.WallStructure.ResultData.MomYC[4] * this.Section.WallStructure.Factors.GdEv[2] + //W4
                                                                          this.Section.WallStructure.ResultData.MomYC[5] * this.Section.WallStructure.Factors.GdEv[2] + //W5
                                                                          this.Section.WallStructure.ResultData.MomYC[6] * this.Section.WallStructure.Factors.GdEv[2] + //W6
                                                                          this.Section.WallStructure.ResultData.MomYC[7] * 0.0 + //Ws_uplift
                                                                          this.Section.WallStructure.ResultData.MomYC[8] * this.Section.WallStructure.Factors.GdEs[2] + //Ws
                                                                          this.Section.WallStructure.ResultData.MomYC[9] * this.Section.WallStructure.Factors.GdEh[2] + //Pae_pa
                                                                          this.Section.WallStructure.ResultData.MomYC[10] * this.Section.WallStructure.Factors.GdLl[2] + //Pasll
                                                                          this.Section.WallStructure.ResultData.MomYC[11] * this.Section.WallStructure.Factors.GdEs[2] + //PaSD
                                                                          this.Section.WallStructure.ResultData.MomYC[12] + //Pir_p1
                                                                          this.Section.WallStructure.ResultData.MomYC[13] + //Pir_pS
                                                                          this.Section.WallStructure.ResultData.MomYC[14] + //Pir_p2
                                                                          this.Section.WallStructure.ResultData.MomYC[15] + //Pir_p3 
                                                                          this.Section.WallStructure.ResultData.MomYC[17] + //Pir_d
                                                                          0.5 * this.Section.WallStructure.ResultData.MomYC[16] * this.Section.WallStructure.Factors.GdEh[2] + //Pir_h
                                                                          this.Section.WallStructure.ResultData.MomYC[19] * this.Section.WallStructure.Factors.GdEv[2] + //Pir_v
                                                                          this.Section.WallStructure.ResultData.MomYC[20] * this.Section.WallStructure.Factors.GdEv[2]; //Pif_v

            //sum driving moments
            //-active
            this.Section.WallStructure.ResultData.SumMomDrCSLRFD_Pae_S1a = this.Section.WallStructure.ResultData.MomXC[9] * this.Section.WallStructure.Factors.GdEh[2] + //Pae_pa
                                                                          this.Section.WallStructure.ResultData.MomXC[10] * this.Section.WallStructure.Factors.GdLl[2] + //Pasll
                                                                          this.Section.WallStructure.ResultData.MomXC[11] * this.Section.WallStructure.Factors.GdEs[2] + //PaSD
                                                                          0.5 * (this.Section.WallStructure.ResultData.MomXC[12] + //Pir_p1
                                                                          this.Section.WallStructure.ResultData.MomXC[13] + //Pir_pS
                                                                          this.Section.WallStructure.ResultData.MomXC[14] + //Pir_p2
                                                                          this.Section.WallStructure.ResultData.MomXC[15] + //Pir_p3 
                                                                          this.Section.WallStructure.ResultData.MomXC[17]) + //Pir_d
                                                                          this.Section.WallStructure.ResultData.MomXC[16] * this.Section.WallStructure.Factors.GdEh[2] + //Pir_h
                                                                          this.Section.WallStructure.ResultData.MomXC[19] * this.Section.WallStructure.Factors.GdEv[2]; //Pif_v

            //-passive 
            this.Section.WallStructure.ResultData.SumMomDrCSLRFD_Pir_S1a = this.Section.WallStructure.ResultData.MomXC[9] * this.Section.WallStructure.Factors.GdEh[2] + //Pae_pa
                                                                          this.Section.WallStructure.ResultData.MomXC[10] * this.Section.WallStructure.Factors.GdLl[2] + //Pasll
                                                                          this.Section.WallStructure.ResultData.MomXC[11] * this.Section.WallStructure.Factors.GdEs[2] + //PaSD
                                                                          this.Section.WallStructure.ResultData.MomXC[12] + //Pir_p1
                                                                          this.Section.WallStructure.ResultData.MomXC[13] + //Pir_pS
                                                                          this.Section.WallStructure.ResultData.MomXC[14] + //Pir_p2
                                                                          this.Section.WallStructure.ResultData.MomXC[15] + //Pir_p3
                                                                          this.Section.WallStructure.ResultData.MomXC[17] + //Pir_d
                                                                          0.5 * this.Section.WallStructure.ResultData.MomXC[16] * this.Section.WallStructure.Factors.GdEh[2] + //Pir_h
                                                                          this.Section.WallStructure.ResultData.MomXC[19] * this.Section.WallStructure.Factors.GdEv[2]; //Pif_v

            //add the load factors to the default spreadsheet comparison
            if ((GlobalVar.Calc_Levelpd))
            {
                // Mirrors the centerline totals into ResultData_LvlPd under the same Calc_Levelpd
                // condition as the other sums.
                this.Section.WallStructure.ResultData_LvlPd.SumMomReCSLRFD_Pae_S1a = this.Section.WallStructure.ResultData.SumMomReCSLRFD_Pae_S1a;
                this.Section.WallStructure.ResultData_LvlPd.SumMomReCSLRFD_Pir_S1a = this.Section.WallStructure.ResultData.SumMomReCSLRFD_Pir_S1a;
                this.Section.WallStructure.ResultData_LvlPd.SumMomDrCSLRFD_Pae_S1a = this.Section.WallStructure.ResultData.SumMomDrCSLRFD_Pae_S1a;
                this.Section.WallStructure.ResultData_LvlPd.SumMomDrCSLRFD_Pir_S1a = this.Section.WallStructure.ResultData.SumMomDrCSLRFD_Pir_S1a;
            }
        }
        //---------------------------------------------------------------------------------

        /// <summary>
        /// sliding factors of saftey
        /// </summary>
        public override bool CalcSliding()
        {
            // The base static check is kept and combined with the seismic ratios in the final
            // test, so a static failure fails the whole call even when every seismic ratio passes.
            bool internalOk = base.CalcSliding();

            // Resisting forces are recomputed only when seismic is on and at least one reinforcing
            // layer exists. Otherwise the four resisting totals keep their earlier values, and the
            // ratios below are still formed from them. Each total is V·tan(phi) + c·B, with B
            // taken from CalcReinEndBottom.X. Math.Tan works in radians, so Phi must be stored in
            // radians.
            if (this.Section.WallStructure.Seismic.SeismicOn && this.Section.WallStructure.Reinforcing.Count > 0)
            {
                // Internal-soil resistance for the Pae combination. Example: V = 100, Phi = 0.5236
                // rad (tan ≈ 0.577), Coh = 0 gives 57.7, whatever B is.
                this.Section.WallStructure.ResultData.SumForcesReS_Pae_LRFD_S1a = this.Section.WallStructure.ResultData.SumVsLRFD_Pae_S1aSldg * Math.Tan(this.Section.WallStructure.InternalSoil.Phi) +
                                                                                  this.Section.WallStructure.InternalSoil.Coh * this.Section.WallStructure.GeoPts.CalcReinEndBottom.X;

                // The same vertical total with the foundation soil's Phi and Coh, giving a
                // separate foundation-level resistance that is checked alongside the internal one.
                this.Section.WallStructure.ResultData.SumForcesReSFndn_Pae_LRFD_S1a = this.Section.WallStructure.ResultData.SumVsLRFD_Pae_S1aSldg * Math.Tan(this.Section.WallStructure.FoundationSoil.Phi) +
                                                                                  this.Section.WallStructure.FoundationSoil.Coh * this.Section.WallStructure.GeoPts.CalcReinEndBottom.X;

                // The Pir counterpart uses SumVsLRFD_Pir_S1aSldg, so the two combinations differ
                // in normal force and therefore in friction.
                this.Section.WallStructure.ResultData.SumForcesReS_Pir_LRFD_S1a = this.Section.WallStructure.ResultData.SumVsLRFD_Pir_S1aSldg * Math.Tan(this.Section.WallStructure.InternalSoil.Phi) + this.Section.WallStructure.InternalSoil.Coh * this.Section.WallStructure.GeoPts.CalcReinEndBottom.X;

                // Foundation-soil resistance for the Pir combination, with the same B as the
                // internal one.
                this.Section.WallStructure.ResultData.SumForcesReSFndn_Pir_LRFD_S1a = this.Section.WallStructure.ResultData.SumVsLRFD_Pir_S1aSldg * Math.Tan(this.Section.WallStructure.FoundationSoil.Phi) + this.Section.WallStructure.FoundationSoil.Coh * this.Section.WallStructure.GeoPts.CalcReinEndBottom.X;
            }

            //Active do not use xresult
            this.Section.WallStructure.seisOFoS.SlidingPae = this.Section.WallStructure.ResultData.SumForcesReS_Pae_LRFD_S1a / this.Section.WallStructure.ResultData.SumForcesDrS_Pae_LRFD_S1a;

            // Each ratio is resisting over driving. Example: 57.7 / 40 ≈ 1.44. These are double
            // divisions, so a zero driving total gives Infinity, or NaN for 0/0, rather than an
            // exception, and a NaN ratio makes the < 1.0 tests below false.
            this.Section.WallStructure.seisOFoS.SlidingPaeFndn = this.Section.WallStructure.ResultData.SumForcesReSFndn_Pae_LRFD_S1a / this.Section.WallStructure.ResultData.SumForcesDrS_Pae_LRFD_S1a;

            //Passive
            this.Section.WallStructure.seisOFoS.SlidingPir = this.Section.WallStructure.ResultData.SumForcesReS_Pir_LRFD_S1a / this.Section.WallStructure.ResultData.SumForcesDrS_Pir_LRFD_S1a;

            // The foundation ratio for Pir is divided by the same driving total as the internal
            // Pir ratio. The two differ only in the soil used for resistance.
            this.Section.WallStructure.seisOFoS.SlidingPirFndn = this.Section.WallStructure.ResultData.SumForcesReSFndn_Pir_LRFD_S1a/ this.Section.WallStructure.ResultData.SumForcesDrS_Pir_LRFD_S1a;

            // SlidingBase takes the smaller of the two internal-soil ratios only. The foundation
            // ratios are checked below but are not part of this value.
            this.Section.WallStructure.seisOFoS.SlidingBase = Math.Min(this.Section.WallStructure.seisOFoS.SlidingPae, this.Section.WallStructure.seisOFoS.SlidingPir);

            // Fails when the base check failed or when any of the four seismic sliding ratios is
            // below 1.0. A ratio of exactly 1.0 passes.
            if (!internalOk || this.Section.WallStructure.seisOFoS.SlidingPae < 1.0 || this.Section.WallStructure.seisOFoS.SlidingPaeFndn < 1.0 || this.Section.WallStructure.seisOFoS.SlidingPir < 1.0 || this.Section.WallStructure.seisOFoS.SlidingPirFndn < 1.0)
            {
                // Returned after all four ratios have been stored, so callers such as
                // SetSlidingLength can still read them from seisOFoS.
                return false;
            }
            else
            {
                // Reached only when the static check passed and none of the four ratios is below
                // 1.0.
                return true;
            }


        }//function

        //----------------------------------------------------------------------

        public override bool CalcEccentricity()
        {
            // The base eccentricity result is kept and combined with the seismic checks below.
            bool isOk = base.CalcEccentricity();

            // With seismic off, the base result is returned unchanged and the seisOFoS
            // eccentricity values are not touched.
            if (!this.Section.WallStructure.Seismic.SeismicOn)
                return isOk;

            // The catch covers exceptions thrown while reading these values. Dividing doubles by
            // zero gives Infinity or NaN instead of throwing, so a zero vertical total or
            // FreinLength passes through the try without reaching the catch.
            try
            {
                // Eccentricity is the net centerline moment divided by the vertical total.
                // Example: resisting 500, driving 200 and V = 100 give 3.0.
                this.Section.WallStructure.seisOFoS.EccLRFD_Pae_S1a = (this.Section.WallStructure.ResultData.SumMomReCSLRFD_Pae_S1a - this.Section.WallStructure.ResultData.SumMomDrCSLRFD_Pae_S1a) / this.Section.WallStructure.ResultData.SumVsLRFD_Pae_S1aSldg;
                // Turns the distance into a fraction of FreinLength. Example: 3.0 / 10 = 0.3. This
                // ratio, not the distance, is what the final test compares.
                this.Section.WallStructure.seisOFoS.Eccentricity_Pae_S1a = this.Section.WallStructure.seisOFoS.EccLRFD_Pae_S1a / this.Section.WallStructure.ResultData.FreinLength;
                // Pir counterpart, using the Pir centerline moments and the Pir vertical total.
                this.Section.WallStructure.seisOFoS.EccLRFD_Pir_S1a = (this.Section.WallStructure.ResultData.SumMomReCSLRFD_Pir_S1a - this.Section.WallStructure.ResultData.SumMomDrCSLRFD_Pir_S1a) / this.Section.WallStructure.ResultData.SumVsLRFD_Pir_S1aSldg;
                // Fraction of FreinLength for the Pir combination, compared to the same limit as
                // the Pae ratio.
                this.Section.WallStructure.seisOFoS.Eccentricity_Pir_S1a = this.Section.WallStructure.seisOFoS.EccLRFD_Pir_S1a / this.Section.WallStructure.ResultData.FreinLength;

            }
            catch
            {
                // After an exception only the two distances are reset to 0. The Eccentricity_
                // ratios keep whatever they held before.
                this.Section.WallStructure.seisOFoS.EccLRFD_Pae_S1a = 0.0;
                // Reset together with the Pae distance, so both distances read 0 after any
                // exception in the block above.
                this.Section.WallStructure.seisOFoS.EccLRFD_Pir_S1a = 0.0;
            }

            // The clamp applies to the stored distances only. The Eccentricity_ ratios keep their
            // sign, so a negative ratio is never above the limit.
            if (this.Section.WallStructure.seisOFoS.EccLRFD_Pae_S1a < 0.0)
            {
                // Clamped to zero, so reported distances are never negative.
                this.Section.WallStructure.seisOFoS.EccLRFD_Pae_S1a = 0.0;
            }

            // After both clamps, the method fails if the base check failed or if either ratio
            // exceeds seisIFoS.Eccentricity. Example: with a limit of 0.333, a ratio of 0.3 passes
            // and 0.35 fails.
            if (this.Section.WallStructure.seisOFoS.EccLRFD_Pir_S1a < 0.0)
            {
                // Same zero floor as the Pae distance.
                this.Section.WallStructure.seisOFoS.EccLRFD_Pir_S1a = 0.0;
            }

            //--------

            if (! isOk) { return false; }
            else if (this.Section.WallStructure.seisOFoS.Eccentricity_Pae_S1a > this.Section.WallStructure.seisIFoS.Eccentricity) { return false; }
            else if (this.Section.WallStructure.seisOFoS.Eccentricity_Pir_S1a > this.Section.WallStructure.seisIFoS.Eccentricity) { return false; }
            else                
                return true;
        }//function

        //-------------------------------------------------------------------------------
        public override void SetSlidingLength()
        {
            // Starts from the current FreinLength and only grows it, so the result is never
            // shorter than the incoming length.
            double length = this.Section.WallStructure.ResultData.FreinLength;
            // Set below 1.0 so the while loop body runs at least once.
            double SlidingMinFoS = -1.0;

            // A positive FixedLen leaves the length unchanged and runs no checks at all.
            if (this.Section.WallStructure.Geometry.FixedLen > 0.0)
            {
                
            }
            else
            {
                // Repeats the full recomputation until the smallest rounded sliding ratio reaches
                // 1.0, or until the length passes the height cap below.
                while (SlidingMinFoS < 1.0)
                {
                    // The calls run in dependency order: reactions at elevation 0 for the trial
                    // length, weights, verticals, horizontals, lever arms, force sums, then
                    // sliding. SumForces must follow CalcLengths, and CalcSliding must follow
                    // SumForces. SumMoments is not called here.
                    this.CalcReactions(0.0, length);
                    this.CalcWeights();
                    this.CalcVerticals();
                    this.CalcHorizontals();
                    this.CalcLengths();
                    this.CalcLengthsCenter();
                    this.SumForces();
                    this.CalcSliding();

                    // With seismic off, only the static internal and foundation sliding ratios
                    // decide whether to lengthen.
                    if (!this.Section.WallStructure.Seismic.SeismicOn) //static
                    {
                        // Rounding to two decimals lets a value such as 0.996 count as 1.00 and
                        // stop the loop.
                        SlidingMinFoS = Math.Min(Math.Round(this.Section.WallStructure.OFoS.Sliding, 2), Math.Round(this.Section.WallStructure.OFoS.SlidingFndn, 2));
                    }
                    else
                    {
                        // The seismic case starts from the same static minimum, so static sliding
                        // still governs when it is lower.
                        SlidingMinFoS = Math.Min(Math.Round(this.Section.WallStructure.OFoS.Sliding, 2), Math.Round(this.Section.WallStructure.OFoS.SlidingFndn, 2));
                        
                        // Adds the two internal seismic ratios. The seismic foundation ratios are
                        // not part of this minimum.
                        SlidingMinFoS = Math.Min(SlidingMinFoS, Math.Round(this.Section.WallStructure.seisOFoS.SlidingPae, 2));
                        // After this line SlidingMinFoS is the smallest of four rounded ratios.
                        SlidingMinFoS = Math.Min(SlidingMinFoS, Math.Round(this.Section.WallStructure.seisOFoS.SlidingPir, 2));

                    }

                    //sliding
                    if (SlidingMinFoS < 1.0)
                    {
                        // Grows the trial length by one Increment per failing pass. Example: 6.0
                        // with Increment 0.3 becomes 6.3.
                        length += this.Section.WallStructure.Geometry.Increment;

                        // In new-calculation mode the bottom layer, index 0, is lengthened with
                        // the wall. In other modes only FreinLength grows.
                        if (this.Section.WallStructure.CalcMode == TCalcMode.cmNewCalc)
                        {
                            // The layer's own length is raised before LengthenReinforcing is told
                            // about the same increment.
                            this.Section.WallStructure.Reinforcing[0].Lngth += this.Section.WallStructure.Geometry.Increment;
                            // Passes index 0 and the increment, so any other length bookkeeping
                            // tracks this lengthening.
                            this.LengthenReinforcing(0, this.Section.WallStructure.Geometry.Increment);
                        }

                        // FreinLength is updated only after a failing pass, so the next pass's
                        // CalcReactions and sums use the new length.
                        this.Section.WallStructure.ResultData.FreinLength = length;
                    }

                    // The cap is twice GradeTop.Y. Example: a grade top at 5.0 stops the loop once
                    // the length passes 10.0.
                    if ((length > (2f * this.Section.WallStructure.GeoPts.GradeTop.Y)))
                    {
                        // The user is shown a message, and the over-long length stays stored in
                        // FreinLength.
                        MessageBox.Show("Reinforcement lengths are > 2x the " + Environment.NewLine + "wall height, check the input");
                        // Returns without restoring the length, and no flag is passed back to the
                        // caller.
                        return;
                    }
                }
            }
        }//function

        /// <summary>
        /// Sizes the layer at Idx. Each pass recomputes water, pressure, connection and allowable
        /// tensions. In new-calculation mode a failing layer either has its LayerSpacing reduced
        /// (primary layers) or is swapped for a stronger grid, then the pass repeats. True means
        /// the layer is accepted; false stops the layout.
        /// </summary>
        public override bool TestLayer()
        {
            // The loop runs until Abort is set or one of the branches below returns.
            while (!this.Abort)
            {
                // Re-run at the top of every pass, because a pass can shrink LayerSpacing or
                // replace the grid at Idx.
                this.SetVerticalSection();

                // Stays 0 unless water lies above the base, the layer is below the back water
                // level, and back water stands higher than front water.
                double BouyantForce = 0;
                // When this check fails, Tmax_Water is left untouched and no buoyant term is
                // added.
                if (ReinforcedDesignLRFD.CheckForWaterAboveBase(this.Section.WallStructure))
                {
                    // Only layers whose origin is below the back water elevation get a water term.
                    // Layers at or above it get Tmax_Water = 0.
                    if (this.Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y < this.Section.WallStructure.GeoPts.W_ElevBack.Y) //if the layer is located below the water table
                    {
                        // The water term is the head difference between back and front water, so
                        // it is zero when the levels are equal or the front is higher.
                        if (this.Section.WallStructure.GeoPts.W_ElevBack.Y > this.Section.WallStructure.GeoPts.W_ElevFront.Y)
                        {
                            // The head is measured down to the layer when front water is below the
                            // layer, and down to the front water otherwise.
                            if (this.Section.WallStructure.GeoPts.W_ElevFront.Y < this.Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y)
                            {
                                // Example: back 5.0, layer 3.0, front 1.0 gives (5.0 − 3.0) ×
                                // GammaWater = 2 × GammaWater.
                                BouyantForce = (this.Section.WallStructure.GeoPts.W_ElevBack.Y - this.Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y) * GlobalVar.GammaWater;
                            }
                            else
                            {
                                // Example: back 5.0, front 4.0, layer 3.0 gives 1 × GammaWater.
                                // The head is capped at the back-to-front difference.
                                BouyantForce = (this.Section.WallStructure.GeoPts.W_ElevBack.Y - this.Section.WallStructure.GeoPts.W_ElevFront.Y) * GlobalVar.GammaWater;
                            }

                        }
                        //---------------
                        this.Section.WallStructure.Reinforcing[Idx].Tmax_Water = BouyantForce * this.Section.WallStructure.Reinforcing[Idx].VertSection / this.Section.WallStructure.Reinforcing[Idx].Rc;
                    }
                    else
                    {
                        // Layers above the back water get no water tension, although BouyantForce
                        // is still 0 and nothing is added below.
                        this.Section.WallStructure.Reinforcing[Idx].Tmax_Water = 0;
                    }

                }


                // Computes the layer's pressure terms at VertCenter, passing the seismic flag and
                // the layer record.
                this.CalcGridPressure(this.Section.WallStructure.Reinforcing[Idx].VertCenter, this.Section.WallStructure.Seismic.SeismicOn, this.Section.WallStructure.Reinforcing[Idx]);

                // The buoyant term is added after CalcGridPressure, on top of whatever that call
                // left in Tmax. It is added before the VertSection/Rc scaling below, so it is
                // scaled with the rest.
                this.Section.WallStructure.Reinforcing[Idx].Tmax = this.Section.WallStructure.Reinforcing[Idx].Tmax + BouyantForce;
                // Srt_po also gets the buoyant term, but it is not among the values scaled by
                // VertSection/Rc below.
                this.Section.WallStructure.Reinforcing[Idx].Srt_po = this.Section.WallStructure.Reinforcing[Idx].Srt_po + BouyantForce;

                // When the BaseFriction preference is on, the base shear is taken off the tensions
                // of a layer at the base.
                if (GlobalVar.Preferences.BaseFriction)
                {
                    // A layer counts as being at the base when its origin is below 0.1.
                    if (this.Section.WallStructure.Reinforcing[Idx].ReinOrigin.Y < 0.1)
                    {
                        {
                            // Tmax is reduced by GetBaseShear(), which is called again for every
                            // value below. Example: Tmax 3 with a shear of 5 gives −2, which is
                            // floored to 0.
                            this.Section.WallStructure.Reinforcing[Idx].Tmax = this.Section.WallStructure.Reinforcing[Idx].Tmax - this.GetBaseShear();

                            // Each reduction is floored at zero, so base shear can remove a
                            // tension but never reverse it.
                            if (this.Section.WallStructure.Reinforcing[Idx].Tmax < 0)
                            {
                                // Floored to zero.
                                this.Section.WallStructure.Reinforcing[Idx].Tmax = 0;
                            }

                            // The same reduction for Srs_tn. These reductions run before
                            // CalcSeismicTension, which can assign some of these values again.
                            this.Section.WallStructure.Reinforcing[Idx].Srs_tn = this.Section.WallStructure.Reinforcing[Idx].Srs_tn - this.GetBaseShear();
                            // Floored at zero like Tmax.
                            if (this.Section.WallStructure.Reinforcing[Idx].Srs_tn < 0)
                            {
                                // Floored to zero.
                                this.Section.WallStructure.Reinforcing[Idx].Srs_tn = 0;

                            }

                            // Srs_po is reduced here and, if seismic is on, rescaled after
                            // CalcSeismicTension below.
                            this.Section.WallStructure.Reinforcing[Idx].Srs_po = this.Section.WallStructure.Reinforcing[Idx].Srs_po - this.GetBaseShear();
                            // Floored at zero.
                            if (this.Section.WallStructure.Reinforcing[Idx].Srs_po < 0)
                            {
                                // Floored to zero.
                                this.Section.WallStructure.Reinforcing[Idx].Srs_po = 0;
                            }

                            // With seismic on, CalcSeismicTension assigns Srs_cn again for every
                            // layer, replacing this reduced value.
                            this.Section.WallStructure.Reinforcing[Idx].Srs_cn = this.Section.WallStructure.Reinforcing[Idx].Srs_cn - this.GetBaseShear();
                            // Floored at zero.
                            if (this.Section.WallStructure.Reinforcing[Idx].Srs_cn < 0)
                            {
                                // Floored to zero.
                                this.Section.WallStructure.Reinforcing[Idx].Srs_cn = 0;

                            }

                        }
                    }

                }//useBaseFricti...

                // Scales the per-height pressure tension to the layer's tributary height over
                // coverage. Example: Tmax 2.0, VertSection 0.6, Rc 0.8 gives 2.0 × 0.75 = 1.5. Rc
                // of zero yields Infinity or NaN, not an exception.
                this.Section.WallStructure.Reinforcing[Idx].Tmax = this.Section.WallStructure.Reinforcing[Idx].Tmax * (this.Section.WallStructure.Reinforcing[Idx].VertSection / this.Section.WallStructure.Reinforcing[Idx].Rc);
                // The same VertSection/Rc factor is applied to every Tmax_ component so they stay
                // on one basis with Tmax.
                this.Section.WallStructure.Reinforcing[Idx].Tmax_po = this.Section.WallStructure.Reinforcing[Idx].Tmax_po * (this.Section.WallStructure.Reinforcing[Idx].VertSection / this.Section.WallStructure.Reinforcing[Idx].Rc);

                // Scaled by the same VertSection/Rc factor as Tmax.
                this.Section.WallStructure.Reinforcing[Idx].Tmax_Pa = this.Section.WallStructure.Reinforcing[Idx].Tmax_Pa * (this.Section.WallStructure.Reinforcing[Idx].VertSection / this.Section.WallStructure.Reinforcing[Idx].Rc);

                // The three water-related components are scaled alike.
                this.Section.WallStructure.Reinforcing[Idx].Tmax_Paw1 = this.Section.WallStructure.Reinforcing[Idx].Tmax_Paw1 * (this.Section.WallStructure.Reinforcing[Idx].VertSection / this.Section.WallStructure.Reinforcing[Idx].Rc);
                // Scaled by VertSection/Rc.
                this.Section.WallStructure.Reinforcing[Idx].Tmax_Paw2 = this.Section.WallStructure.Reinforcing[Idx].Tmax_Paw2 * (this.Section.WallStructure.Reinforcing[Idx].VertSection / this.Section.WallStructure.Reinforcing[Idx].Rc);
                // Scaled by VertSection/Rc.
                this.Section.WallStructure.Reinforcing[Idx].Tmax_Paw3 = this.Section.WallStructure.Reinforcing[Idx].Tmax_Paw3 * (this.Section.WallStructure.Reinforcing[Idx].VertSection / this.Section.WallStructure.Reinforcing[Idx].Rc);

                // Both surcharge components are scaled by VertSection/Rc.
                this.Section.WallStructure.Reinforcing[Idx].Tmax_Pasll = this.Section.WallStructure.Reinforcing[Idx].Tmax_Pasll * (this.Section.WallStructure.Reinforcing[Idx].VertSection / this.Section.WallStructure.Reinforcing[Idx].Rc);
                // Scaled by VertSection/Rc.
                this.Section.WallStructure.Reinforcing[Idx].Tmax_Pasll2 = this.Section.WallStructure.Reinforcing[Idx].Tmax_Pasll2 * (this.Section.WallStructure.Reinforcing[Idx].VertSection / this.Section.WallStructure.Reinforcing[Idx].Rc);

                // Scaled by VertSection/Rc.
                this.Section.WallStructure.Reinforcing[Idx].Tmax_Pasdl = this.Section.WallStructure.Reinforcing[Idx].Tmax_Pasdl * (this.Section.WallStructure.Reinforcing[Idx].VertSection / this.Section.WallStructure.Reinforcing[Idx].Rc);


                // The last scaled component. Srt_* and Srs_* values other than Srs_po are not
                // rescaled in this method.
                this.Section.WallStructure.Reinforcing[Idx].Tmax_PasUnformdl = this.Section.WallStructure.Reinforcing[Idx].Tmax_PasUnformdl * (this.Section.WallStructure.Reinforcing[Idx].VertSection / this.Section.WallStructure.Reinforcing[Idx].Rc);


                // Seismic tensions are formed only when seismic is on, and after Tmax has been
                // scaled, because CalcSeismicTension reads Tmax for Srs_cn.
                if (this.Section.WallStructure.Seismic.SeismicOn)
                {
                    // Recomputes the seismic values for every layer, not just Idx, so earlier
                    // layers' Srt_*, Srs_cn, Ttotal and Tult_cn are refreshed on each call.
                    this.CalcSeismicTension();
                   
                    // Srs_po is multiplied by RF_d·RF_id·RFcr and divided by RfPo[1]. Example: 1.0
                    // × 1.1 × 1.2 × 2.0 / 1.0 = 2.64. Ttotal was already summed inside
                    // CalcSeismicTension, so it uses Srs_po as it stood before this line.
                    this.Section.WallStructure.Reinforcing[Idx].Srs_po = this.Section.WallStructure.Reinforcing[Idx].Srs_po * this.Section.WallStructure.Reinforcing[Idx].RF_d * this.Section.WallStructure.Reinforcing[Idx].RF_id * this.Section.WallStructure.Reinforcing[Idx].RFcr / this.Section.WallStructure.Factors.RfPo[1];
                    // Then scaled by VertSection/Rc. Applied on every pass, after the value was
                    // reset by the recomputation earlier in the pass.
                    this.Section.WallStructure.Reinforcing[Idx].Srs_po = this.Section.WallStructure.Reinforcing[Idx].Srs_po * this.Section.WallStructure.Reinforcing[Idx].VertSection / this.Section.WallStructure.Reinforcing[Idx].Rc;
 
                }

                //--------------------
                double frho = this.Section.WallStructure.InternalEP.FRho;
                double ka = this.Section.WallStructure.InternalEP.FKa;

                // Copies Ka, and sets Pa to the internal FPa times VertSection, which is not
                // divided by Rc.
                this.Section.WallStructure.Reinforcing[Idx].Ka = this.Section.WallStructure.InternalEP.FKa;
                this.Section.WallStructure.Reinforcing[Idx].Pa = this.Section.WallStructure.InternalEP.FPa * this.Section.WallStructure.Reinforcing[Idx].VertSection;

                // These accumulate the weight of the facing above the layer: block rows, unit-mass
                // concrete, and granular fill.
                double ppblocks = 0;
                double ppmass = 0;
                double ppgranular = 0;

                // Rows are read in list order, and the loop breaks at the first row deeper than
                // the layer. The order of WallBlocks therefore decides which rows are counted.
                foreach (Row r in this.Section.WallStructure.WallBlocks)
                {
                    // Row depth is the wall height minus the row's first block origin, rounded to
                    // two decimals.
                    double blockDepth = Math.Round(this.Section.WallStructure.Geometry.Ht - r.Blocks[0].BlockOrigin.Y, 2);

                    // Both sides are rounded, so a depth of 2.004 against a layer depth of 2.0
                    // compares as equal and the row is counted.
                    if (blockDepth > Math.Round(this.LayerDepth, 2))
                    {
                        // Ends the loop. Rows after this one are not examined, even if they are
                        // shallower.
                        break;
                    }

                    // With Geometry.Water set, buoyant unit weights from Routines replace the dry
                    // densities.
                    if (this.Section.WallStructure.Geometry.Water) //use bouyant
                    {
                        // Rows designed by unit mass contribute concrete volume and granular
                        // volume separately. Other rows use height × length × unit weight.
                        if (r.DesignedByUnitMass)
                        {
                            // Concrete volume times the buoyant block weight.
                            ppmass = ppmass + r.Concrete_Vol * Routines.Routines.GetBlockBouyantWeight(this.Section.WallStructure, r);
                            // Granular volume times the buoyant gravel weight.
                            ppgranular = ppgranular + r.Granular_V * Routines.Routines.GetGravelBouyantWeight(this.Section.WallStructure, r);
                        }
                        else
                        {
                            // Example: height 0.2, length 0.3, unit weight 20 adds 1.2.
                            ppblocks = ppblocks + r.Height_M * r.Length * Routines.Routines.GetBlockBouyantWeight(this.Section.WallStructure, r);
                        }
                    }
                    else
                    {
                        // Dry case, using each row's own densities.
                        if (r.DesignedByUnitMass)
                        {
                            // Concrete volume times Concrete_Density.
                            ppmass = ppmass + r.Concrete_Vol * r.Concrete_Density;
                            // Granular_V times Granular_M.
                            ppgranular = ppgranular + r.Granular_V * r.Granular_M;
                        }
                        else
                        {
                            // Height_M × Length × Density_M.
                            ppblocks = ppblocks + r.Height_M * r.Length * r.Density_M;
                        }
                    }

                }//next

                // The total facing weight above the layer, used as the normal load for the
                // connection capacity.
                double normal = ppblocks + ppmass + ppgranular;

                // A missing connection record sets Abort, so the layout stops and false is
                // returned.
                if ((this.Section.WallStructure.Reinforcing[Idx].ConnRec == null))
                {
                    // The user is shown a message before Abort is set.
                    MessageBox.Show("Grid record not found, terminating layout", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // Abort ends this loop and any other loop that tests it.
                    this.Abort = true;
                    // Returns at once, so no further values are assigned to the layer.
                    return false;
                }

                if ((this.Section.WallStructure.Reinforcing[Idx].ConnRec == null))
                {
                    MessageBox.Show("Connection record not found, terminating layout");
                    this.Abort = true;
                    return false;
                }

                // Connection capacity is taken for this normal load, then reduced by RfTen[0] two
                // lines below.
                this.Section.WallStructure.Reinforcing[Idx].Conn = this.GetConnection(normal);
                // The normal load is stored on the layer with its connection capacity.
                this.Section.WallStructure.Reinforcing[Idx].Normal = normal;

                // Example: a connection of 20 with RfTen[0] = 0.9 gives 18.
                this.Section.WallStructure.Reinforcing[Idx].Conn = this.Section.WallStructure.Reinforcing[Idx].Conn * this.Section.WallStructure.Factors.RfTen[0];

                // Long-term strength is Tult over the product of the three reduction factors.
                // Example: 50 / (2.0 × 1.1 × 1.2) = 50 / 2.64 ≈ 18.94.
                this.Section.WallStructure.Reinforcing[Idx].Ltds =
                    this.Section.WallStructure.Reinforcing[Idx].Tult_M / (this.Section.WallStructure.Reinforcing[Idx].RFcr * this.Section.WallStructure.Reinforcing[Idx].RF_d * this.Section.WallStructure.Reinforcing[Idx].RF_id);

                // Allowable tension is the long-term strength times RfTen[0]. Example: 18.94 × 0.9
                // ≈ 17.05.
                this.Section.WallStructure.Reinforcing[Idx].TAllow = this.Section.WallStructure.Reinforcing[Idx].Ltds * this.Section.WallStructure.Factors.RfTen[0];

                //add seismic
                if (this.Section.WallStructure.Seismic.SeismicOn)
                {
                    // The seismic allowable multiplies RFcr back in, giving
                    // Tult/(RF_d·RF_id)·RfTen[1]. Example: 18.94 × 2.0 ≈ 37.9 before RfTen[1].
                    this.Section.WallStructure.Reinforcing[Idx].STAllow = this.Section.WallStructure.Reinforcing[Idx].Ltds * this.Section.WallStructure.Reinforcing[Idx].RFcr * this.Section.WallStructure.Factors.RfTen[1];
                }

                // A non-positive or unbounded allowable throws instead of returning. The exception
                // leaves this method and the caller must handle it.
                if (this.Section.WallStructure.Reinforcing[Idx].TAllow <= 0.0)
                {
                    // Thrown when TAllow is zero or negative, for example when Tult_M is zero.
                    throw (new Exception("error: Ta = 0"));

                   
                }else if (this.Section.WallStructure.Reinforcing[Idx].TAllow > Math.Pow(10, 10))
                {
                    // Thrown when TAllow is above 10^10, which catches Infinity from a zero
                    // reduction factor.
                    throw (new Exception("error: Ta is infinite"));
                }

                // Ta holds the allowable used for the design values below.
                this.Ta = this.Section.WallStructure.Reinforcing[Idx].TAllow;

                // Design is the smaller of grid allowable and connection capacity. Example: Ta
                // 17.05 with Conn 18 gives 17.05.
                this.Design = this.Ta < this.Section.WallStructure.Reinforcing[Idx].Conn ? this.Ta : this.Section.WallStructure.Reinforcing[Idx].Conn ;

                // Each candidate is scaled by the ratio of a static factor to its seismic
                // counterpart, and the smaller one becomes TsDesign. Example: Ta 17 × 1.5/1.2 =
                // 21.25 against Conn 18 × 1.5/1.5 = 18 gives 18.
                if ((this.Ta * this.Section.WallStructure.IFoS.Uncertainty / this.Section.WallStructure.seisIFoS.Uncertainty) < (this.Section.WallStructure.Reinforcing[Idx].Conn * this.Section.WallStructure.IFoS.ConnPeak / this.Section.WallStructure.seisIFoS.ConnPeak))
                {
                    // Grid strength scaled by the Uncertainty ratio.
                    this.TsDesign = this.Ta * this.Section.WallStructure.IFoS.Uncertainty / this.Section.WallStructure.seisIFoS.Uncertainty;
                }
                else
                {
                    // Connection capacity scaled by the ConnPeak ratio.
                    this.TsDesign = this.Section.WallStructure.Reinforcing[Idx].Conn * this.Section.WallStructure.IFoS.ConnPeak / this.Section.WallStructure.seisIFoS.ConnPeak;
                }

                // Only new-calculation mode can change the layout. The next-grid candidate is
                // built before the tension test but is used only in the third branch.
                if (this.Section.WallStructure.CalcMode == TCalcMode.cmNewCalc)
                {
                    //test to see if THIS grid is stonger than the current grid
                    Reinforcing rein = this.NewLayerOfNextGrid(this.Section.WallStructure.Reinforcing[Idx]);

                    // A passing Tmax accepts the layer unchanged.
                    if (TensionOk(this.Section.WallStructure.Reinforcing[Idx].Tmax))
                    {
                        // Ends TestLayer with the current spacing and grid.
                        return true;
                    }
                    else if (this.Section.WallStructure.Reinforcing[Idx].Reintype == TReinTypes.rfprimary) //if its the primary layer then decease the spacing
                    {

                        // A failing primary layer has its spacing reduced by one block height and
                        // the pass repeats. Example: 0.6 → 0.4 → 0.2 → 0.0, which is then reset to
                        // 0.2.
                        this.LayerSpacing = this.LayerSpacing - this.BlockHt;

                        // The spacing never drops below one block height. Reaching that floor
                        // accepts the layer even if tension still fails.
                        if (this.LayerSpacing < this.BlockHt)
                        {
                            // Restores the spacing to one block height.
                            this.LayerSpacing = this.BlockHt;
                            // Accepts the layer at the minimum spacing.
                            return true; //stop the loop
                        }
                    }
                    else if ((rein != null)) //if there is a stronger grid available use it if its not a primary layer
                    {
                        //restore info
                        rein.ReinOrigin = this.Section.WallStructure.Reinforcing[Idx].ReinOrigin;
                        // The stronger grid takes the old layer's origin and length before
                        // replacing it in the list, so the next pass retests the same position
                        // with the new grid.
                        rein.Lngth = this.Section.WallStructure.Reinforcing[Idx].Lngth;
                        // Replaces the layer at Idx. The loop then runs again for the new grid.
                        this.Section.WallStructure.Reinforcing[Idx] = rein;
                    }
                    else
                    {
                        // A non-primary layer with no stronger grid stops the layout with a
                        // message.
                        MessageBox.Show("no stronger grid available");
                        // Returns false without setting Abort.
                        return false;
                    }

                }
                else
                {
                    // In other calculation modes the layer is evaluated once and accepted without
                    // a tension test.
                    return true;
                }


            }//while

            

            // Reached only when Abort is true at the top of a pass.
            return false;
        }//function

        //-------------------------------
        public override bool CalcSlidingRein()
        {
            // The base static internal sliding result is kept and decides both the non-seismic
            // return and whether the seismic minimum is checked.
            bool isOk = base.CalcSlidingRein();

            // These locals hold the friction and the driving forces of the two combinations for
            // the current layer.
            double fricForce;
            double driver1;
            double driver2;
            double driver;

            // Zeroed so they have defined values. They only take meaningful values inside the
            // seismic branch.
            fricForce = 0;
            driver1 = 0;
            driver2 = 0;
            driver = 0;

            
            // Seismic internal sliding is checked per layer only when seismic is on. Otherwise the
            // base result is returned as is.
            if (this.Section.WallStructure.Seismic.SeismicOn)
            {
                // Layers are walked from the last index down to 0. Each layer's ratios are stored
                // on its own SeisOFoS.
                for (int x = this.Section.WallStructure.Reinforcing.Count - 1; x >= 0; x--)
                {
                    // Reactions are set at the layer's elevation with the full FreinLength to get
                    // the normal load for friction.
                    this.CalcReactions(this.Section.WallStructure.Reinforcing[x].ReinOrigin.Y, this.Section.WallStructure.ResultData.FreinLength);
                    // The normal load along the wall length at layer x.
                    double normal = this.GetNormal(x); //get the normal pressure along the wall length

                   
                    // The first friction estimate is N·tan(phi)·Cd. Example: N 100, tan 0.577, Cd
                    // 0.8 gives 46.2.
                    fricForce = normal * Math.Tan(this.Section.WallStructure.InternalSoil.Phi) * this.Section.WallStructure.Reinforcing[x].Cd;
                    // Unless the preference excludes it, face shear times RfSlRein[1] is added to
                    // the friction.
                    if (!GlobalVar.Preferences.ExcludeFaceShear)
                    {
                        //friction from face shear
                        fricForce += this.GetShear(x) * this.Section.WallStructure.Factors.RfSlRein[1];
                    }

                    // Reactions are recomputed with the layer's own length, because the ExternalEP
                    // forces read next come from this state.
                    this.CalcReactions(this.Section.WallStructure.Reinforcing[x].ReinOrigin.Y, this.Section.WallStructure.Reinforcing[x].Lngth);

                    //overturning force
                    double driverPa = this.Section.WallStructure.ExternalEP.FPa * Math.Cos(this.Section.WallStructure.ExternalEP.ResultAngle) * this.Section.WallStructure.Factors.GdEh[2]; //Pa
                    // Horizontal components use cos(ResultAngle) in radians, and each gets its own
                    // load factor.
                    double driverPae = this.Section.WallStructure.ExternalEP.FPae * Math.Cos(this.Section.WallStructure.ExternalEP.ResultAngle) * this.Section.WallStructure.Factors.GdEh[2]; //Pae
                    // Pir and Pif are taken without a load factor or a cosine.
                    double driverPir = this.Section.WallStructure.ExternalEP.FPir; //Pir
                    double driverPif = this.Section.WallStructure.ExternalEP.FPif; //Pif
                    double driverPaS = this.Section.WallStructure.ExternalEP.FPaS * Math.Cos(this.Section.WallStructure.ExternalEP.ResultAngle) * this.Section.WallStructure.Factors.GdLl[2]; //PaS
                    double driverPaSD = this.Section.WallStructure.ExternalEP.FPaSD * Math.Cos(this.Section.WallStructure.ExternalEP.ResultAngle) * this.Section.WallStructure.Factors.GdEs[2]; //PaSD
                    // PaC is factored like the live-load surcharge and is subtracted in both
                    // combinations.
                    double driverPaC = this.Section.WallStructure.ExternalEP.FPaC * Math.Cos(this.Section.WallStructure.ExternalEP.ResultAngle) * this.Section.WallStructure.Factors.GdLl[2]; //PaC

                    // The first combination takes the full Pae and half of Pir + Pif. Example: Pa
                    // 10, Pae 6, Pir + Pif 8, others 0 gives 10 + 6 + 4 = 20.
                    driver1 = driverPa + driverPae + 0.5 * (driverPir + driverPif) + driverPaS + driverPaSD - driverPaC;
                    // The second takes half of Pae and the full Pir + Pif. With the same numbers:
                    // 10 + 3 + 8 = 21.
                    driver2 = driverPa + driverPae / 2 + (driverPir + driverPif) + driverPaS + driverPaSD - driverPaC;
                    // The loop targets the larger combination, 21 in the example.
                    driver = Math.Max(driver1, driver2);

                    // Lengthening only happens in new-calculation mode, with a positive driving
                    // force and no fixed length. Otherwise the ratio is only reported.
                    if (this.Section.WallStructure.CalcMode == TCalcMode.cmNewCalc && driver > 0 && this.Section.WallStructure.Geometry.FixedLen <= 0)
                    {
                       
                        // The layer is lengthened until friction reaches the governing driving
                        // force. Inside the loop friction and driving forces are recomputed from
                        // the new length.
                        while (fricForce / driver < 1.0)
                        {
                            // Lengthens layer x by one Increment, then passes the same increment
                            // to LengthenReinforcing.
                            this.Section.WallStructure.Reinforcing[x].Lngth += this.Section.WallStructure.Geometry.Increment;

                            // Passes the layer index and increment.
                            this.LengthenReinforcing(x, this.Section.WallStructure.Geometry.Increment);

                            // Stops when either FreinLength or the layer length passes 4 × Ht.
                            // Example: Ht 5 caps lengths at 20.
                            if (this.Section.WallStructure.ResultData.FreinLength > 4 * this.Section.WallStructure.Geometry.Ht || this.Section.WallStructure.Reinforcing[x].Lngth > 4 * this.Section.WallStructure.Geometry.Ht)
                            {
                                // The user is shown a message.
                                MessageBox.Show("Length exceeds 4 x height, aborting calculation");
                                // Returns false for the whole check. Layers not yet visited keep
                                // their earlier ratios.
                                return false;
                            }

                            // Reactions are set at the new layer length before the normal load and
                            // driving forces are read again.
                            this.CalcReactions(this.Section.WallStructure.Reinforcing[x].ReinOrigin.Y, this.Section.WallStructure.Reinforcing[x].Lngth);

                            // The normal load for the lengthened layer.
                            normal = this.GetNormal(x); //get the normal pressure along the wall length

                            //sliding force via internal friction 
                            fricForce = this.Section.WallStructure.Geometry.Rc * normal * Math.Tan(this.Section.WallStructure.InternalSoil.Phi) * this.Section.WallStructure.Reinforcing[x].Cd;
                            // Inside the loop friction is split by Geometry.Rc: the Rc share gets
                            // Cd and the rest does not. Example: Rc 0.8, Cd 0.9 gives
                            // N·tan(phi)·(0.72 + 0.2) = 0.92·N·tan(phi).
                            fricForce += (1 - this.Section.WallStructure.Geometry.Rc) * normal * Math.Tan(this.Section.WallStructure.InternalSoil.Phi);
                            // Face shear is added under the same preference as before the loop.
                            if (!GlobalVar.Preferences.ExcludeFaceShear)
                            {
                                //friction from face shear
                                fricForce += this.GetShear(x) * this.Section.WallStructure.Factors.RfSlRein[1];
                            }

                            //overturning force
                            driverPa = this.Section.WallStructure.ExternalEP.FPa * Math.Cos(this.Section.WallStructure.ExternalEP.ResultAngle) * this.Section.WallStructure.Factors.GdEh[2]; //Pa
                            // Driving forces are recomputed because CalcReactions changed the
                            // ExternalEP values.
                            driverPae = this.Section.WallStructure.ExternalEP.FPae * Math.Cos(this.Section.WallStructure.ExternalEP.ResultAngle) * this.Section.WallStructure.Factors.GdEh[2]; //Pae
                            // Unfactored, as before the loop.
                            driverPir = this.Section.WallStructure.ExternalEP.FPir; //Pir
                            driverPif = this.Section.WallStructure.ExternalEP.FPif; //Pif
                            driverPaS = this.Section.WallStructure.ExternalEP.FPaS * Math.Cos(this.Section.WallStructure.ExternalEP.ResultAngle) * this.Section.WallStructure.Factors.GdLl[2]; //PaS
                            driverPaSD = this.Section.WallStructure.ExternalEP.FPaSD * Math.Cos(this.Section.WallStructure.ExternalEP.ResultAngle) * this.Section.WallStructure.Factors.GdEs[2]; //PaSD
                            // Same factors as before the loop.
                            driverPaC = this.Section.WallStructure.ExternalEP.FPaC * Math.Cos(this.Section.WallStructure.ExternalEP.ResultAngle) * this.Section.WallStructure.Factors.GdLl[2]; //PaC

                            // Same combination rules as before the loop.
                            driver1 = driverPa + driverPae + 0.5 * (driverPir + driverPif) + driverPaS + driverPaSD - driverPaC;
                            driver2 = driverPa + driverPae / 2 + (driverPir + driverPif) + driverPaS + driverPaSD - driverPaC;
                            // Recomputed governing force for the next test of the while condition.
                            driver = Math.Max(driver1, driver2);
                        }//while

                    }//--if

                    //sliding here
                    this.Section.WallStructure.Reinforcing[x].SeisOFoS.SlidingReinPae = fricForce / driver1;
                    // Each ratio divides by its own combination, not by the maximum. A zero driver
                    // gives Infinity or NaN instead of throwing.
                    this.Section.WallStructure.Reinforcing[x].SeisOFoS.SlidingReinPir = fricForce / driver2;
                    // The layer's seismic sliding value is the smaller of the two ratios.
                    this.Section.WallStructure.Reinforcing[x].SeisOFoS.SlidingRein = Math.Min(this.Section.WallStructure.Reinforcing[x].SeisOFoS.SlidingReinPae, this.Section.WallStructure.Reinforcing[x].SeisOFoS.SlidingReinPir);
                }//next

                // Starts high so the first ratio below 1000 replaces it. If every ratio is above
                // 1000 it stays 1000 and passes.
                double flsCheck = 1000;

                // The seismic minimum is checked only when the base check passed. Otherwise the
                // method returns false through isOk.
                if (isOk)
                {
                    // Scans every layer's Pae ratio. A NaN ratio never compares below the minimum,
                    // so it is skipped.
                    foreach (Reinforcing r in this.Section.WallStructure.Reinforcing)
                    {
                        // Keeps the lowest ratio seen so far.
                        if (r.SeisOFoS.SlidingReinPae < flsCheck)
                            flsCheck = r.SeisOFoS.SlidingReinPae;
                    }

                    // Continues the same minimum over the Pir ratios, so one value covers both
                    // combinations.
                    foreach (Reinforcing r in this.Section.WallStructure.Reinforcing)
                    {
                        // Keeps the lowest ratio seen so far.
                        if (r.SeisOFoS.SlidingReinPir < flsCheck)
                            flsCheck = r.SeisOFoS.SlidingReinPir;
                    }

                    //-----------------
                    if (flsCheck < 1)
                        return false;
                    else
                        return true;
                }
            }

            // Reached when seismic is off or the base check failed, returning the base result.
            return isOk;

        }//function

        //--------------------------------------------
        //setup the Kh values, set the displacement factors

        public override void SetupSeismic()
        {

            //per AASHTO 5.8.1 A Structure may be designed for 50 percent of the 
            //A Structure may be designed for 50 percent of the seismic forces provided by the procedure given in Article 
            //5.8.2 if it can safely undergo lateral displacement

            if (this.Section.WallStructure.Seismic.Displacement < 1.0)
            {
                // A Displacement below 1.0 uses the full Acceleration for both Kh values.
                // Otherwise both are halved. Example: Acceleration 0.3 with Displacement 2.0 gives
                // 0.15.
                this.Section.WallStructure.Seismic.FKhext = this.Section.WallStructure.Seismic.Acceleration;
                // The internal Kh follows the same rule as the external one.
                this.Section.WallStructure.Seismic.FKhint = this.Section.WallStructure.Seismic.Acceleration;
            }
            else
            {
                // Half of Acceleration.
                this.Section.WallStructure.Seismic.FKhext = this.Section.WallStructure.Seismic.Acceleration / 2;
                // Half of Acceleration.
                this.Section.WallStructure.Seismic.FKhint = this.Section.WallStructure.Seismic.Acceleration / 2;
            }

            // FKh_global is always half of Acceleration, whatever Displacement is.
            this.Section.WallStructure.Seismic.FKh_global = this.Section.WallStructure.Seismic.Acceleration / 2;

        }

        //--------------------
        public override void CalcSeismicTension()
        {
            // The base seismic values are set first, then replaced or extended here for every
            // layer.
            base.CalcSeismicTension();

            // Holds the total dynamic force that is shared equally among the layers below.
            double PAE = 0;

            // Internal Kh times the active wedge. Example: 0.15 × 200 = 30.
            PAE = this.Section.WallStructure.Seismic.FKhint * Routines.Routines.ActiveWedge(this.Section.WallStructure);

            // Processes every layer, not only Idx. SConn and Tmd are formed first, and all later
            // values depend on them.
            for (int x = 0; x < this.Section.WallStructure.Reinforcing.Count; x++)
            {
                //AASHTO 11.10.6.4.2g  (for mechanically connected systems only)
                //The requirement for seismic analysis is checking internal sliding and connection forces based on forces from design earthquake loading and critical surcharge combinations for seismic events determined using service load design method.

                this.Section.WallStructure.Reinforcing[x].SConn = this.Section.WallStructure.Reinforcing[x].Conn * this.Section.WallStructure.Factors.RfTen[1];

                //T_max and related parameters are factored by Gd of 1.05
                //as a result they are turned off since the papa and the other forces are all unfactored

                this.Section.WallStructure.Reinforcing[x].Tmd = (PAE + this.Section.WallStructure.InternalEP.FPif + this.Section.WallStructure.InternalEP.FPidl) / this.Section.WallStructure.Reinforcing.Count * this.Section.WallStructure.Factors.GdEv[2];

                //---------------
                this.Section.WallStructure.Reinforcing[x].Srt_tn = this.Section.WallStructure.Reinforcing[x].Tmd * this.Section.WallStructure.Reinforcing[x].RF_d * this.Section.WallStructure.Reinforcing[x].RF_id;
                // Tmd is (PAE + FPif + FPidl) / layer count × GdEv[2]. Example: (30 + 6 + 0) / 4 ×
                // 1.35 = 12.15, then × RF_d × RF_id = 12.15 × 1.32 ≈ 16.04 for both Srt_tn and
                // Srt_po. Zero layers never reach this loop.
                this.Section.WallStructure.Reinforcing[x].Srt_po = this.Section.WallStructure.Reinforcing[x].Tmd * this.Section.WallStructure.Reinforcing[x].RF_d * this.Section.WallStructure.Reinforcing[x].RF_id;

                //Divide the seismic connection load by the ratio of the static tension strength to the total tension strength as recommended in NCHRP500 (Elias, 2014) page 3-383
                //Ignore any connection effeciency given the above statement.
                double fcq = this.Section.WallStructure.Reinforcing[x].SConn * this.Section.WallStructure.Reinforcing[x].RF_d / this.Section.WallStructure.Reinforcing[x].Tult_M* this.Section.WallStructure.Factors.RfTen[1];
                // fcq scales the seismic connection by RF_d/Tult_M and RfTen[1]. fcr and ftbl then
                // multiply in the connection record's creep factor and TLot. Only ftbl is used, as
                // a divisor of Srt_cn.
                double fcr = fcq * this.Section.WallStructure.Reinforcing[x].ConnRec.ConnCreep;
                // ftbl = fcq × ConnCreep × TLot. A zero value makes Srt_cn Infinity or NaN.
                double ftbl = fcr * this.Section.WallStructure.Reinforcing[x].ConnRec.TLot;

                //-------
                this.Section.WallStructure.Reinforcing[x].Srt_cn = this.Section.WallStructure.Reinforcing[x].Tmd  * this.Section.WallStructure.Reinforcing[x].VertSection * this.Section.WallStructure.Reinforcing[x].RF_d / (this.Section.WallStructure.Reinforcing[x].Rc * ftbl * this.Section.WallStructure.Factors.RfTen[2]);
                // Srt_cn is Tmd × VertSection × RF_d / (Rc × ftbl × RfTen[2]). For frictional
                // connections it is divided by 0.8, a 25 percent increase. Example: 10 becomes
                // 12.5.
                if (this.Section.FrictionalConnection)
                {
                    // Divided by 0.8.
                    this.Section.WallStructure.Reinforcing[x].Srt_cn = this.Section.WallStructure.Reinforcing[x].Srt_cn / 0.8;
                }

               // These two are divided by Rc after being formed. Srt_cn already has Rc inside its
               // formula.
               this.Section.WallStructure.Reinforcing[x].Srt_tn = this.Section.WallStructure.Reinforcing[x].Srt_tn / this.Section.WallStructure.Reinforcing[x].Rc;
                // Divided by Rc.
                this.Section.WallStructure.Reinforcing[x].Srt_po = this.Section.WallStructure.Reinforcing[x].Srt_po / this.Section.WallStructure.Reinforcing[x].Rc;

                // Srs_cn is built from Tmax as it stands, which for the layer at Idx in TestLayer
                // has already been scaled by VertSection/Rc. This replaces any earlier Srs_cn,
                // including the base-friction reduction.
                this.Section.WallStructure.Reinforcing[x].Srs_cn = this.Section.WallStructure.Reinforcing[x].Tmax * this.Section.WallStructure.Reinforcing[x].RF_d / (this.Section.WallStructure.Reinforcing[x].Rc * this.Section.WallStructure.Factors.RfTen[1]);
                // Frictional connections raise Srs_cn by dividing by 0.8.
                if (this.Section.FrictionalConnection)
                {
                    // Divided by 0.8.
                    this.Section.WallStructure.Reinforcing[x].Srs_cn = this.Section.WallStructure.Reinforcing[x].Srs_cn / 0.8;
                }

                // Ttotal sums the dynamic and static tension terms. It uses Srs_po as it stands
                // when this method runs, and is floored at zero right after.
                this.Section.WallStructure.Reinforcing[x].Ttotal = this.Section.WallStructure.Reinforcing[x].Srt_po + this.Section.WallStructure.Reinforcing[x].Srs_po;

                // Tult_cn sums the two connection terms and, unlike Ttotal, is not floored at
                // zero.
                this.Section.WallStructure.Reinforcing[x].Tult_cn = this.Section.WallStructure.Reinforcing[x].Srt_cn + this.Section.WallStructure.Reinforcing[x].Srs_cn;

                //*-*-**-*-*
                if (this.Section.WallStructure.Reinforcing[x].Ttotal < 0)
                    this.Section.WallStructure.Reinforcing[x].Ttotal = 0;
                //-------------------

            }
        }//function
    }//class
}//namespace

/*
 * Builds factored load sums for a gravity retaining wall under seismic, strength and service limit
 * states, and writes each one into a field of WallStructureRef.ResultData. Each sum multiplies
 * chosen entries of ResultData.Vert or ResultData.Horiz by load factors from the GdEv, GdDc, GdEs,
 * GdEh and GdLl arrays, indexed by a LimitStates value cast to int. The single method reads only
 * shared state on WallStructureRef and returns nothing. The Vert and Horiz arrays, the factor
 * arrays, the seismic settings and the leveling pad results must therefore be filled before it
 * runs. Helper locals such as fPir are reassigned between groups of sums, so each sum depends on
 * where it sits in the statement order.
 */
#region


#endregion

namespace CydaZo
{
  public partial class GravityAASHTOLRFDDesign : GravityAASHTO96
  {
    #region Methods

    #region Methods_03c_SumForces

    /// <summary>
    /// Takes no arguments and reports only through ResultData fields, so a caller reads the sums
    /// after it returns. Every expression indexes Vert, Horiz and the factor arrays directly. Vert
    /// must reach index 26 and Horiz index 25, or an out-of-range exception stops the method
    /// partway. In that case the sums already assigned hold new values and the later ones keep
    /// whatever they held before.
    /// </summary>
    private void SumForcesSeismic()
    {
      // ***********************************************************
      // *  SumForcesSeismic Declare and Set Variables             *
      // ***********************************************************

      double fStrengthFactor = 1.0; // LFd F2-30 06/10/06 applying soil surcharge seismic factors
      // With seismic on, the factor is one minus FKvext, so an FKvext of 0.1 gives 0.9. With
      // seismic off it stays 1.0 and leaves the terms unchanged. It scales only Vert entries 0, 1,
      // 2, 5 and 6. It applies to every sum below that lists those entries, including the strength
      // and service sums, not only the seismic ones.
      if (WallStructureRef.Seismic.SeismicOn)
        fStrengthFactor = 1 - WallStructureRef.Seismic.FKvext;

      double fResWt = 0.0;

      // ***********************************************************
      // *  Strength I With Dynamic Surcharge                      *
      // ***********************************************************

      // End LFd F2-30 06/10/06 applying soil surcharge seismic factors

      double dResWt3;
      // dResWt3 is the leveling pad's Vert[18] from ResultData_LvlPd. It is scaled by the seismic
      // Ev factor for a gravel pad and by the seismic Dc factor for any other pad type. It is
      // added only to the five seismic SumVsFndn sums and to SumVsFndnLRFD_Pir_S1bEcc. No
      // SumVsLRFD sum includes it, so the pad weight counts only in the foundation totals.
      if (WallStructureRef.LevelingPad == LevelingPdTypes.lpGravel)
        dResWt3 = WallStructureRef.ResultData_LvlPd.Vert[18] *
          WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic];
      else
        dResWt3 = WallStructureRef.ResultData_LvlPd.Vert[18] *
          WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic];

      // Sums the factored vertical components for the seismic case. Entries 0, 1, 2, 5 and 6 carry
      // both fStrengthFactor and a seismic factor, Dc for entry 1 and Ev for the rest. Entries 8
      // and 11 take the strength Es factor, 9 and 16 the strength Eh factor, and 10 and 25 the
      // strength Ll factor. Entries 13 and 21 take the seismic Dc factor and entry 19 the seismic
      // Ev factor. Example: with only Vert[0]=100 nonzero, fStrengthFactor 0.9 and seismic Ev 1.0,
      // the sum is 90. SumVsLRFD_S1b right after is built from the same terms.
      WallStructureRef.ResultData.SumVsLRFD_S1aSldng =
                WallStructureRef.ResultData.Vert[0] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[1] * fStrengthFactor *
                    WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] + // LFd 12-13-05
                WallStructureRef.ResultData.Vert[2] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[5] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[6] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] + // LFd F2-30 06/10/06
                WallStructureRef.ResultData.Vert[8] *
                    WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[9] *
                    WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[10] *
                    WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[25] *
                    WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[11] *
                    WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[13] *
                    WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] + // LFd 12-13-05
                WallStructureRef.ResultData.Vert[16] *
                    WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[19] *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[21] *
                    WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic]; // LFd 11-21-2005
      // LRFD F2-30 06/10/06 applying soil surcharge seismic factors

      WallStructureRef.ResultData.SumVsLRFD_S1b =
          WallStructureRef.ResultData.Vert[0] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
          WallStructureRef.ResultData.Vert[1] * fStrengthFactor *
              WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] + // LFd 12-13-05
          WallStructureRef.ResultData.Vert[2] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
          WallStructureRef.ResultData.Vert[5] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
          WallStructureRef.ResultData.Vert[6] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] + // LFd F2-30 06/10/06
          WallStructureRef.ResultData.Vert[8] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[9] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[10] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[25] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[11] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[13] * WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] + // LFd 12-13-05
          WallStructureRef.ResultData.Vert[16] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[19] * WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
          WallStructureRef.ResultData.Vert[21] * WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic];
      // LFd 11-21-2005

      // ***********************************************************
      // *  Pae - Seismic Limit State                               *
      // ***********************************************************

      WallStructureRef.ResultData.SumVsLRFD_Pae_S1aSldg =
                  WallStructureRef.ResultData.Vert[0] * fStrengthFactor *
                      WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                  WallStructureRef.ResultData.Vert[1] * fStrengthFactor *
                      WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] + // LFd 12-13-05
                  WallStructureRef.ResultData.Vert[2] * fStrengthFactor *
                      WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                  WallStructureRef.ResultData.Vert[5] * fStrengthFactor *
                      WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                  WallStructureRef.ResultData.Vert[6] * fStrengthFactor *
                      WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] + // LFd F2-30 06/10/06
                  WallStructureRef.ResultData.Vert[8] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsSeismic] +
                  WallStructureRef.ResultData.Vert[9] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
                  WallStructureRef.ResultData.Vert[10] *
                      WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
                  WallStructureRef.ResultData.Vert[25] *
                      WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
                  WallStructureRef.ResultData.Vert[11] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
                  WallStructureRef.ResultData.Vert[16] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
                  WallStructureRef.ResultData.Vert[13] *
                      WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] +
                  WallStructureRef.ResultData.Vert[19] *
                      WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                  WallStructureRef.ResultData.Vert[21] *
                      WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic]; // LFd 11-21-2005

      // Matches SumVsLRFD_S1aSldng term for term. It differs from SumVsLRFD_Pae_S1aSldg just above
      // only in scaling Vert[8] by the strength Es factor instead of the seismic one. Example:
      // Vert[8]=20 with strength Es 1.5 and seismic Es 1.0 adds 30 here but 20 in the sliding Pae
      // sum.
      WallStructureRef.ResultData.SumVsLRFD_Pae_S1aEcc =
                  WallStructureRef.ResultData.Vert[0] * fStrengthFactor *
                      WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                  WallStructureRef.ResultData.Vert[1] * fStrengthFactor *
                      WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] + // LFd 12-13-05
                  WallStructureRef.ResultData.Vert[2] * fStrengthFactor *
                      WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                  WallStructureRef.ResultData.Vert[5] * fStrengthFactor *
                      WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                  WallStructureRef.ResultData.Vert[6] * fStrengthFactor *
                      WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] + // LFd F2-30 06/10/06
                  WallStructureRef.ResultData.Vert[8] *
                      WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
                  WallStructureRef.ResultData.Vert[9] *
                      WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
                  WallStructureRef.ResultData.Vert[10] *
                      WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
                  WallStructureRef.ResultData.Vert[25] *
                      WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
                  WallStructureRef.ResultData.Vert[11] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
                  WallStructureRef.ResultData.Vert[16] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
                  WallStructureRef.ResultData.Vert[13] *
                      WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] +
                  WallStructureRef.ResultData.Vert[19] *
                      WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                  WallStructureRef.ResultData.Vert[21] *
                      WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic]; // LFd 11-21-2005


      // ***********************************************************
      // *  Pir - Strength I w/ Row Surcharge                      *
      // ***********************************************************

      double fPir;
      // fTempPir is Vert[9] plus Vert[16], each scaled by the strength Eh factor. It is never
      // reassigned, so the horizontal Pir drive further down reuses this value even after fPir has
      // been recomputed twice.
      double fTempPir = WallStructureRef.ResultData.Vert[9] *
                        WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
                        WallStructureRef.ResultData.Vert[16] *
                        WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength];

      // Chooses fPir for the two base Pir sums. The test is true when the factored Vert[9] exceeds
      // half of fTempPir, which for a positive Eh means Vert[9] is larger than Vert[16]. In that
      // case fPir is half the factored Vert[9]; otherwise it is half of fTempPir. Example with Eh
      // 1.5: Vert[9]=10 and Vert[16]=4 give fTempPir 21, the test 15 > 10.5 holds, and fPir is
      // 7.5. Vert[9]=4 and Vert[16]=10 give 6 > 10.5 false, so fPir is 10.5.
      if ((WallStructureRef.ResultData.Vert[9] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength]) >
          0.5 * fTempPir)
        fPir = 0.5 * WallStructureRef.ResultData.Vert[9] *
               WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength];
      else
        fPir = 0.5 * fTempPir; // LFd C3.11.5

      // Begin LFd F2-30 06/10/06 applying soil surcharge seismic factors
      WallStructureRef.ResultData.SumVsLRFD_Pir_S1aSldg =
                WallStructureRef.ResultData.Vert[0] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[1] * fStrengthFactor *
                    WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] + // LFd 12-13-05
                WallStructureRef.ResultData.Vert[2] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[5] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[6] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[8] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[10] *
                    WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[25] *
                    WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[11] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
                0.5 * WallStructureRef.ResultData.Vert[13] *
                    WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] +
                fPir + WallStructureRef.ResultData.Vert[19] *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[21] *
                    WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic]; // LFd 11-21-2005

      // Like SumVsLRFD_Pir_S1aSldg above, this sum drops the separate Vert[9] and Vert[16] terms
      // and adds fPir in their place. Because fPir is already derived from those two entries,
      // adding them again would count them twice. Only half of the factored Vert[13] is taken. The
      // two base Pir sums differ only in Vert[8], which uses the strength Es factor here and the
      // seismic Es factor in the sliding version.
      WallStructureRef.ResultData.SumVsLRFD_Pir_S1aEcc =
                WallStructureRef.ResultData.Vert[0] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[1] * fStrengthFactor *
                    WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] + // LFd 12-13-05
                WallStructureRef.ResultData.Vert[2] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[5] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[6] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[8] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[10] *
                    WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[25] *
                    WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[11] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
                0.5 * WallStructureRef.ResultData.Vert[13] *
                    WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] +
                fPir + WallStructureRef.ResultData.Vert[19] *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[21] *
                    WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic]; // LFd 11-21-2005

      // ***********************************************************
      // *  Computed Foundation Stress                             *
      // ***********************************************************

      WallStructureRef.ResultData.SumVsFndnLRFD_S1aSldg =
          WallStructureRef.ResultData.Vert[0] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
          WallStructureRef.ResultData.Vert[1] * fStrengthFactor *
              WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] + // LFd 12-13-05
          WallStructureRef.ResultData.Vert[2] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
          WallStructureRef.ResultData.Vert[5] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
          WallStructureRef.ResultData.Vert[6] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] + // LFd F2-30 06/10/06
          dResWt3 + WallStructureRef.ResultData.Vert[8] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[9] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[10] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[25] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[11] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[13] * WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] +
          // LFd 12-13-05
          WallStructureRef.ResultData.Vert[16] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[19] * WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
          WallStructureRef.ResultData.Vert[21] * WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic];
      // LFd 11-21-2005

      WallStructureRef.ResultData.SumVsFndnLRFD_Pae_S1aSldg =
                WallStructureRef.ResultData.Vert[0] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[1] * fStrengthFactor *
                    WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] + // LFd 12-13-05
                WallStructureRef.ResultData.Vert[2] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[5] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[6] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] + // LFd F2-30 06/10/06
                dResWt3 + WallStructureRef.ResultData.Vert[8] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[9] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[10] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[25] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[11] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
                0.5 * (WallStructureRef.ResultData.Vert[13] * WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic]) +
                WallStructureRef.ResultData.Vert[16] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[19] * WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[21] * WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic];
      // LFd 22-11-2005

      WallStructureRef.ResultData.SumVsFndnLRFD_Pae_S1aEcc =
                WallStructureRef.ResultData.Vert[0] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[1] * fStrengthFactor *
                    WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] + // LFd 12-13-05
                WallStructureRef.ResultData.Vert[2] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[5] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[6] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                dResWt3 + WallStructureRef.ResultData.Vert[8] *
                    WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[9] *
                    WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[10] *
                    WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[25] *
                    WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[11] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
                0.5 * (WallStructureRef.ResultData.Vert[13] *
                    WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic]) +
                WallStructureRef.ResultData.Vert[16] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[19] * WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[21] *
                    WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic]; // LFd 11-21-2005

      // Begin LFd F2-30 06/10/06 applying seismic factor on earth load for Pir force
      if (WallStructureRef.ResultData.Vert[9] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] >
          0.5 * (WallStructureRef.ResultData.Vert[9] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
                 WallStructureRef.ResultData.Vert[16] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength]))
        fPir =
          WallStructureRef.ResultData.Vert[9] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength];
      else
        fPir = 0.5 * (WallStructureRef.ResultData.Vert[9] *
                      WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
                      WallStructureRef.ResultData.Vert[16] *
                      WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength]);
      // LFd C3.11.5


      WallStructureRef.ResultData.SumVsFndnLRFD_Pir_S1aSldg =
                WallStructureRef.ResultData.Vert[0] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[1] * fStrengthFactor *
                    WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] + // LFd 12-13-05
                WallStructureRef.ResultData.Vert[2] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[5] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[6] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] + // LFd F2-30 06/10/06
                dResWt3 + WallStructureRef.ResultData.Vert[8] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[10] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[25] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[11] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[13] * WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] +
                fPir + WallStructureRef.ResultData.Vert[19] *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[21] *
                    WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic]; // LFd 11-21-2005


      // Uses the fPir reassigned just above. That value is the full factored Vert[9] rather than
      // half of it, or else half of the factored Vert[9] plus Vert[16]. With Eh 1.5, Vert[9]=10
      // and Vert[16]=4, that is 15 instead of the 7.5 used by the base Pir sums. Like the other
      // seismic foundation sums it adds dResWt3, and unlike the base Pir sums it keeps Vert[13] at
      // full value. It differs from SumVsFndnLRFD_Pir_S1aSldg only in scaling Vert[8] by the
      // strength Es factor instead of the seismic one.
      WallStructureRef.ResultData.SumVsFndnLRFD_Pir_S1aEcc =
                WallStructureRef.ResultData.Vert[0] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[1] * fStrengthFactor *
                    WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] + // LFd 12-13-05
                WallStructureRef.ResultData.Vert[2] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[5] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[6] * fStrengthFactor *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] + // LFd F2-30 06/10/06
                dResWt3 + WallStructureRef.ResultData.Vert[8] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[10] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[25] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[11] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
                WallStructureRef.ResultData.Vert[13] * WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] +
                fPir + WallStructureRef.ResultData.Vert[19] *
                    WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
                WallStructureRef.ResultData.Vert[21] *
                    WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic]; // LFd 11-21-2005

      // End LFd F2-30 06/10/06 applying seismic factor on earth load for Pir force

      // ***********************************************************
      // ***********************************************************
      // *  Calc of Sliding Displacement Using Eqn 11.6.3.3-1 kip  *
      // ***********************************************************
      WallStructureRef.ResultData.SumForcesDrSLRFD_S1a =
        WallStructureRef.ResultData.Horiz[9] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
        WallStructureRef.ResultData.Horiz[10] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
        WallStructureRef.ResultData.Horiz[11] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
        WallStructureRef.ResultData.Horiz[25] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
        WallStructureRef.ResultData.Horiz[13] * WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] + // LFd 12/13/05
        WallStructureRef.ResultData.Horiz[16] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
        WallStructureRef.ResultData.Horiz[19] * WallStructureRef.Factors.GdEv[(int)LimitStates.lsSeismic] +
        WallStructureRef.ResultData.Horiz[21] *
          WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic]; // LFd 11-21-2005
      // The seismic horizontal sum above uses no Horiz entries below 9. It factors entries 9, 10,
      // 11, 25 and 16 with strength factors, and entries 13, 19 and 21 with seismic factors. A
      // total of zero or below is replaced by 1, so a sum of -3 or of 0 is stored as 1 and no zero
      // or negative drive is left in the field.
      if (WallStructureRef.ResultData.SumForcesDrSLRFD_S1a <= 0)
        WallStructureRef.ResultData.SumForcesDrSLRFD_S1a = 1;

      // fRL is the unfactored sum of Horiz[13], Horiz[15] and Horiz[17]. It enters the Pae drive
      // at half its value and the Pir drive scaled by the strength Eh factor. With fRL 8 and Eh
      // 1.5, the two drives gain 4 and 12 respectively.
      double fRL = WallStructureRef.ResultData.Horiz[13] + WallStructureRef.ResultData.Horiz[15] +
                   WallStructureRef.ResultData.Horiz[17];

      // The Pae horizontal drive folds Horiz[13] into 0.5 * fRL instead of a seismic-factored
      // term. It has no Horiz[19] or Horiz[21] term and adds Horiz[22] and Horiz[23] at a fixed
      // factor of 1.0. The remaining entries 9, 10, 25, 11 and 16 keep their strength factors.
      WallStructureRef.ResultData.SumForcesDrS_Pae_LRFD_S1a =
        WallStructureRef.ResultData.Horiz[9] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
        WallStructureRef.ResultData.Horiz[10] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
        WallStructureRef.ResultData.Horiz[25] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
        WallStructureRef.ResultData.Horiz[11] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
        WallStructureRef.ResultData.Horiz[16] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
        0.5 * fRL + WallStructureRef.ResultData.Horiz[22] * 1.0 + WallStructureRef.ResultData.Horiz[23] * 1.0;
      // Same positivity rule as the plain seismic drive: a Pae drive at or below zero is stored as
      // 1.
      if (WallStructureRef.ResultData.SumForcesDrS_Pae_LRFD_S1a <= 0)
        WallStructureRef.ResultData.SumForcesDrS_Pae_LRFD_S1a = 1;

      // Begin LFd F2-30 06/10/06 Applying seismic factor to earth load for Pir force
      if ((WallStructureRef.ResultData.Vert[9] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
           fRL * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength]) >
          0.5 * fTempPir + fRL * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength])
        fPir = fTempPir + fRL * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength];
      else
        fPir = 0.5 * fTempPir + fRL * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength];

      // fPir here comes from the branch just above. fRL * Eh is added to both sides of its test,
      // so the test reduces to the earlier comparison of the factored Vert[9] against half of
      // fTempPir. When that holds, fPir is all of fTempPir plus fRL * Eh; otherwise it is half of
      // fTempPir plus fRL * Eh. Example with Eh 1.5, Vert[9]=10, Vert[16]=4 and fRL 2: fTempPir is
      // 21, the test holds, and fPir is 24. The drive is built from Vert entries and fRL, so it
      // has no Horiz[9], Horiz[13] or Horiz[16] term of its own.
      WallStructureRef.ResultData.SumForcesDrS_Pir_LRFD_S1a =
        WallStructureRef.ResultData.Horiz[10] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
        WallStructureRef.ResultData.Horiz[25] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
        WallStructureRef.ResultData.Horiz[11] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] + fPir +
        WallStructureRef.ResultData.Horiz[22] * 1.0 + WallStructureRef.ResultData.Horiz[23] * 1.0;
      // A Pir drive at or below zero is stored as 1, matching the two drives above.
      if (WallStructureRef.ResultData.SumForcesDrS_Pir_LRFD_S1a <= 0)
        WallStructureRef.ResultData.SumForcesDrS_Pir_LRFD_S1a = 1;

      // ***********************************************************
      // *  Computed Strength II Foundation Stress                  *
      // ***********************************************************
      if ((WallStructureRef.ResultData.Vert[9] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength]) >
          0.5 * (WallStructureRef.ResultData.Vert[9] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
                 WallStructureRef.ResultData.Vert[16] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength]))
        fPir =
          WallStructureRef.ResultData.Vert[9] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength];
      else
        fPir = 0.5 * (WallStructureRef.ResultData.Vert[9] *
                      WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
                      WallStructureRef.ResultData.Vert[16] *
                      WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength]);

      // From here on the vertical sums take strength factors where the seismic sums took seismic
      // ones, while fStrengthFactor still scales entries 0, 1, 2, 5 and 6. This sum uses the fPir
      // recomputed just above, either the full factored Vert[9] or half of the factored Vert[9]
      // plus Vert[16], in place of separate Vert[9] and Vert[16] terms. It adds Vert[7] and
      // Vert[26] with the strength Ll factor, takes Vert[0] with the strength Dc factor, and has
      // no Vert[21] term.
      WallStructureRef.ResultData.SumVsLRFD_S1b =
          WallStructureRef.ResultData.Vert[0] * fStrengthFactor *
              WallStructureRef.Factors.GdDc[(int)LimitStates.lsStrength] + // LFd 12/13/05
          WallStructureRef.ResultData.Vert[1] * fStrengthFactor *
              WallStructureRef.Factors.GdDc[(int)LimitStates.lsStrength] + // LFd 12/13/05
          WallStructureRef.ResultData.Vert[2] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[5] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[6] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] + // LFd F2-30 06/10/06
          WallStructureRef.ResultData.Vert[7] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[26] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[8] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[10] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[25] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[11] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[13] * WallStructureRef.Factors.GdDc[(int)LimitStates.lsStrength] +
          // LFd 12-13-05
          fPir + WallStructureRef.ResultData.Vert[19] * WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength];
      // Keeps Vert[9], Vert[16] and the full Vert[13] as separate terms instead of using fPir. It
      // includes Vert[21] and leaves out Vert[7] and Vert[26]. Every factor comes from the
      // strength limit state.
      WallStructureRef.ResultData.SumVsLRFD_Pae_S1bEcc =
          WallStructureRef.ResultData.Vert[0] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[1] * fStrengthFactor *
              WallStructureRef.Factors.GdDc[(int)LimitStates.lsStrength] + // LFd 12-13-05
          WallStructureRef.ResultData.Vert[2] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[5] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[6] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] + // LFd F2-30 06/10/06
          WallStructureRef.ResultData.Vert[8] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[9] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[10] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[25] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[11] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[16] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[13] * WallStructureRef.Factors.GdDc[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[19] *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[21] *
              WallStructureRef.Factors.GdDc[(int)LimitStates.lsStrength]; // LFd 11-21-2005
      // Strength counterpart of the base Pir sums: fPir stands in for Vert[9] and Vert[16],
      // Vert[13] is halved, and Vert[21] is included. fPir still holds the value recomputed before
      // SumVsLRFD_S1b, not the halved value chosen for the seismic base Pir sums. With Eh 1.5,
      // Vert[9]=10 and Vert[16]=4, it adds 15 rather than 7.5.
      WallStructureRef.ResultData.SumVsLRFD_Pir_S1bEcc =
          WallStructureRef.ResultData.Vert[0] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[1] * fStrengthFactor *
              WallStructureRef.Factors.GdDc[(int)LimitStates.lsStrength] + // LFd 12-13-05
          WallStructureRef.ResultData.Vert[2] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[5] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[6] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] + // LFd F2-30 06/10/06
          WallStructureRef.ResultData.Vert[8] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[10] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[25] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[11] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
          0.5 * WallStructureRef.ResultData.Vert[13] *
              WallStructureRef.Factors.GdDc[(int)LimitStates.lsStrength] +
          fPir + WallStructureRef.ResultData.Vert[19] *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[21] *
              WallStructureRef.Factors.GdDc[(int)LimitStates.lsStrength]; // LFd 11-21-2005
      // Follows SumVsLRFD_S1b but lists Vert[9] and Vert[16] as their own strength-factored terms
      // instead of fPir, and adds fResWt rather than the pad weight dResWt3. Like SumVsLRFD_S1b it
      // has no Vert[21] term.
      WallStructureRef.ResultData.SumVsFndnLRFD_S1b =
          WallStructureRef.ResultData.Vert[0] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[1] * fStrengthFactor *
              WallStructureRef.Factors.GdDc[(int)LimitStates.lsStrength] + // LFd 12-13-05
          WallStructureRef.ResultData.Vert[2] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[5] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[6] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] + // LFd F2-30 06/10/06
          fResWt + WallStructureRef.ResultData.Vert[7] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[26] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[8] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[9] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[10] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[25] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[11] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[13] * WallStructureRef.Factors.GdDc[(int)LimitStates.lsStrength] +
          // LFd 12-13-05
          WallStructureRef.ResultData.Vert[16] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[19] * WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength];
      // Adds the pad weight dResWt3 together with the current fPir in place of Vert[9] and
      // Vert[16]. Vert[13] is kept at full value and Vert[21] is included. It has no Vert[7] or
      // Vert[26] term, unlike the other two strength foundation sums.
      WallStructureRef.ResultData.SumVsFndnLRFD_Pir_S1bEcc =
          WallStructureRef.ResultData.Vert[0] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[1] * fStrengthFactor *
              WallStructureRef.Factors.GdDc[(int)LimitStates.lsStrength] + // LFd 12-13-05
          WallStructureRef.ResultData.Vert[2] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[5] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[6] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] + // LFd 06/10/06
          dResWt3 + WallStructureRef.ResultData.Vert[8] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[10] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[25] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[11] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[13] * WallStructureRef.Factors.GdDc[(int)LimitStates.lsSeismic] + fPir +
          WallStructureRef.ResultData.Vert[19] *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[21] *
              WallStructureRef.Factors.GdDc[(int)LimitStates.lsStrength]; // LFd 11-21-2005
      // Repeats the expression of SumVsFndnLRFD_S1b term for term and in the same order, so the
      // two fields receive the same value for the same inputs.
      WallStructureRef.ResultData.SumVsFndnLRFD_Pae_S1bEcc =
          WallStructureRef.ResultData.Vert[0] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[1] * fStrengthFactor *
              WallStructureRef.Factors.GdDc[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[2] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[5] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[6] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
          fResWt + WallStructureRef.ResultData.Vert[7] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[26] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[8] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[9] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[10] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[25] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[11] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[13] * WallStructureRef.Factors.GdDc[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[16] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
          WallStructureRef.ResultData.Vert[19] * WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength];

      // ***********************************************************
      // *  Computed Service Stress                                *
      // ***********************************************************

      WallStructureRef.ResultData.SumVsFndnLRFD_Service =
          WallStructureRef.ResultData.Vert[0] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsService] +
          WallStructureRef.ResultData.Vert[1] * fStrengthFactor *
              WallStructureRef.Factors.GdDc[(int)LimitStates.lsService] + // LFd 12-13-05
          WallStructureRef.ResultData.Vert[2] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsService] +
          WallStructureRef.ResultData.Vert[5] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsService] +
          WallStructureRef.ResultData.Vert[6] * fStrengthFactor *
              WallStructureRef.Factors.GdEv[(int)LimitStates.lsService] +
          fResWt + WallStructureRef.ResultData.Vert[7] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsService] +
          WallStructureRef.ResultData.Vert[26] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsService] +
          WallStructureRef.ResultData.Vert[8] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsService] +
          WallStructureRef.ResultData.Vert[9] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsService] +
          WallStructureRef.ResultData.Vert[10] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsService] +
          WallStructureRef.ResultData.Vert[25] *
              WallStructureRef.Factors.GdLl[(int)LimitStates.lsService] +
          WallStructureRef.ResultData.Vert[11] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsService] +
          WallStructureRef.ResultData.Vert[13] * WallStructureRef.Factors.GdDc[(int)LimitStates.lsService] +
          // LFd 12-13-05
          WallStructureRef.ResultData.Vert[16] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsService] +
          WallStructureRef.ResultData.Vert[19] * WallStructureRef.Factors.GdEv[(int)LimitStates.lsService];
      // LFd 11-21-2005

      // ***********************************************************
      // ***********************************************************
      WallStructureRef.ResultData.SumForcesDrSLRFD_S1b =
        WallStructureRef.ResultData.Horiz[9] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
        WallStructureRef.ResultData.Horiz[10] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
        WallStructureRef.ResultData.Horiz[25] * WallStructureRef.Factors.GdLl[(int)LimitStates.lsStrength] +
        WallStructureRef.ResultData.Horiz[11] * WallStructureRef.Factors.GdEs[(int)LimitStates.lsStrength] +
        WallStructureRef.ResultData.Horiz[13] * WallStructureRef.Factors.GdDc[(int)LimitStates.lsStrength] +
        // LFd 12-13-05
        WallStructureRef.ResultData.Horiz[16] * WallStructureRef.Factors.GdEh[(int)LimitStates.lsStrength] +
        WallStructureRef.ResultData.Horiz[19] * WallStructureRef.Factors.GdEv[(int)LimitStates.lsStrength] +
        WallStructureRef.ResultData.Horiz[21] * WallStructureRef.Factors.GdDc[(int)LimitStates.lsStrength] +
        // LFd 11-21-2005
        WallStructureRef.ResultData.Horiz[22] * 1.0 + WallStructureRef.ResultData.Horiz[23] * 1.0;
      // The strength horizontal drive factors Horiz 9, 10, 25, 11, 13, 16, 19 and 21 with strength
      // factors and adds Horiz 22 and 23 at 1.0. As with the seismic drives, a total at or below
      // zero is stored as 1.
      if (WallStructureRef.ResultData.SumForcesDrSLRFD_S1b <= 0)
        WallStructureRef.ResultData.SumForcesDrSLRFD_S1b = 1;
    }
    #endregion // SumForcesSeismic

    #endregion // Methods
  }
}

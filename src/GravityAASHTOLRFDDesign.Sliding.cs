/*
 * Turns the per-component vertical and horizontal loads of a segmental gravity wall into factored
 * LRFD sums, then uses them to compute sliding factors of safety at several interfaces and return
 * pass or fail. SumForcesStatic writes the strength (S1a, S1b) and service sums into a results
 * object, and CalcSlidingInWall and CalcSlidingAtBaseBlock read those sums back from the object
 * returned by Routines.Routines.GetResultsData. So SumForcesStatic must run before them.
 * CalcSliding picks which checks to run from the wall height, the leveling pad settings and the
 * seismic switch. The seismic methods work on WallStructureRef.ResultData and write ratios into
 * seisOFoS, and the static methods write ratios into OFoS.
 */
using System;

namespace CydaZo
{
    public partial class GravityAASHTOLRFDDesign : GravityAASHTO96
    {
        /// <summary>
        /// Each sum multiplies a slot of Vert or Horiz by one entry of a factor array. Index 0 or 1
        /// is used for the strength sums, index 4 for service, and GetLoadFactor chooses between 0
        /// and 1 where the choice depends on a lever arm. Every result is stored on the results
        /// object rather than returned.
        /// </summary>
        private void SumForcesStatic()
        {
            // Every sum below is written into this object, and the sliding checks later fetch it
            // through the same call to read the sums back.
            Results resultsObjStatic = Routines.Routines.GetResultsData(WallStructureRef);

            // Vertical sum for sliding. Slots 0, 2, 5 and 6 take GdEv[1], slot 1 takes GdDc[1] and
            // slot 8 takes GdEs[1]. Slots 10, 11, 19, 20 and 25 take index 0 and slot 21 takes
            // GdDc[1]. Only slot 9 picks its index from its lever arm LenXC[9]. Slots 7 and 26 are
            // left out of this sum.
            resultsObjStatic.SumVLRFD_S1aSldng =
                resultsObjStatic.Vert[0] * WallStructureRef.Factors.GdEv[1]
                + resultsObjStatic.Vert[1] * WallStructureRef.Factors.GdDc[1]
                + resultsObjStatic.Vert[2] * WallStructureRef.Factors.GdEv[1]
                + resultsObjStatic.Vert[5] * WallStructureRef.Factors.GdEv[1]
                + resultsObjStatic.Vert[6] * WallStructureRef.Factors.GdEv[1]
                + resultsObjStatic.Vert[8] * WallStructureRef.Factors.GdEs[1]
                + resultsObjStatic.Vert[9] * WallStructureRef.Factors.GdEh[GetLoadFactor(resultsObjStatic.LenXC[9])]
                + resultsObjStatic.Vert[10] * WallStructureRef.Factors.GdLl[0]
                + resultsObjStatic.Vert[11] * WallStructureRef.Factors.GdEs[0]
                + resultsObjStatic.Vert[25] * WallStructureRef.Factors.GdLl[0]
                + resultsObjStatic.Vert[19] * WallStructureRef.Factors.GdEv[0]
                + resultsObjStatic.Vert[20] * WallStructureRef.Factors.GdEv[0]
                + resultsObjStatic.Vert[21] * WallStructureRef.Factors.GdDc[1];

            // The hollow-block reduction applies to slot 0 only when its lever arm is positive
            // (GetLoadFactor returns 1). Otherwise slot 0 is used at full value.
            double reductionFactor;
            if (GetLoadFactor(resultsObjStatic.LenXC[0]) == 1)
            {
                reductionFactor = Routines.Routines.GetReductionFactorForHollowBlock(WallStructureRef);
            }
            else
            {
                reductionFactor = 1;
            }

            // Eccentricity sum: each slot takes factor index 1 when its own LenXC is positive and
            // index 0 otherwise. For example, LenXC[2] = 0.4 selects GdEv[1] for Vert[2], and
            // LenXC[2] = -0.1 selects GdEv[0].
            resultsObjStatic.SumVLRFD_S1aEcc = resultsObjStatic.Vert[0] * reductionFactor * WallStructureRef.Factors.GdEv[GetLoadFactor(resultsObjStatic.LenXC[0])];

            // Adds the remaining slots to the reduced slot-0 term, using the same set of slots as
            // the sliding sum above.
            resultsObjStatic.SumVLRFD_S1aEcc += resultsObjStatic.Vert[1] * WallStructureRef.Factors.GdDc[GetLoadFactor(resultsObjStatic.LenXC[1])]
                                                + resultsObjStatic.Vert[2] * WallStructureRef.Factors.GdEv[GetLoadFactor(resultsObjStatic.LenXC[2])]
                                                + resultsObjStatic.Vert[5] * WallStructureRef.Factors.GdEv[GetLoadFactor(resultsObjStatic.LenXC[5])]
                                                + resultsObjStatic.Vert[6] * WallStructureRef.Factors.GdEv[GetLoadFactor(resultsObjStatic.LenXC[6])]
                                                + resultsObjStatic.Vert[8] * WallStructureRef.Factors.GdEs[GetLoadFactor(resultsObjStatic.LenXC[8])]
                                                + resultsObjStatic.Vert[9] * WallStructureRef.Factors.GdEh[GetLoadFactor(resultsObjStatic.LenXC[9])]
                                                + resultsObjStatic.Vert[10] * WallStructureRef.Factors.GdLl[GetLoadFactor(resultsObjStatic.LenXC[10])]
                                                + resultsObjStatic.Vert[11] * WallStructureRef.Factors.GdEs[GetLoadFactor(resultsObjStatic.LenXC[11])]
                                                + resultsObjStatic.Vert[25] * WallStructureRef.Factors.GdLl[GetLoadFactor(resultsObjStatic.LenXC[25])]
                                                + resultsObjStatic.Vert[19] * WallStructureRef.Factors.GdEv[GetLoadFactor(resultsObjStatic.LenXC[19])]
                                                + resultsObjStatic.Vert[20] * WallStructureRef.Factors.GdEv[GetLoadFactor(resultsObjStatic.LenXC[20])]
                                                + resultsObjStatic.Vert[21] * WallStructureRef.Factors.GdDc[GetLoadFactor(resultsObjStatic.LenXC[21])];

            // Driving (horizontal) force for S1a. Slots 22 and 23 enter with a factor of 1.0. The
            // only difference from S1b below is that slot 21 uses GdDc[1] here and GdDc[0] there.
            resultsObjStatic.SumForcesDrLRFD_S1a =
                resultsObjStatic.Horiz[9] * WallStructureRef.Factors.GdEh[0] +
                resultsObjStatic.Horiz[10] * WallStructureRef.Factors.GdLl[0] +
                resultsObjStatic.Horiz[25] * WallStructureRef.Factors.GdLl[0] +
                resultsObjStatic.Horiz[11] * WallStructureRef.Factors.GdEs[0] +
                resultsObjStatic.Horiz[18] * WallStructureRef.Factors.GdEv[0] +
                resultsObjStatic.Horiz[19] * WallStructureRef.Factors.GdEv[0] +
                resultsObjStatic.Horiz[21] * WallStructureRef.Factors.GdDc[1] +
                resultsObjStatic.Horiz[22] * 1.0 +
                resultsObjStatic.Horiz[23] * 1.0;
            // A driving force of zero or less becomes 1.0. The sliding ratios divide by this
            // value, so the guard avoids a division by zero or a negative ratio. The ratio then
            // equals the resisting force itself.
            if (resultsObjStatic.SumForcesDrLRFD_S1a <= 0)
            {
                resultsObjStatic.SumForcesDrLRFD_S1a = 1.0;
            }

            // Same horizontal slots as S1a, but slot 21 takes GdDc[0].
            resultsObjStatic.SumForcesDrLRFD_S1b =
                resultsObjStatic.Horiz[9] * WallStructureRef.Factors.GdEh[0] +
                resultsObjStatic.Horiz[10] * WallStructureRef.Factors.GdLl[0] +
                resultsObjStatic.Horiz[25] * WallStructureRef.Factors.GdLl[0] +
                resultsObjStatic.Horiz[11] * WallStructureRef.Factors.GdEs[0] +
                resultsObjStatic.Horiz[18] * WallStructureRef.Factors.GdEv[0] +
                resultsObjStatic.Horiz[19] * WallStructureRef.Factors.GdEv[0] +
                resultsObjStatic.Horiz[21] * WallStructureRef.Factors.GdDc[0] +
                resultsObjStatic.Horiz[22] * 1.0 +
                resultsObjStatic.Horiz[23] * 1.0;
            if (resultsObjStatic.SumForcesDrLRFD_S1b <= 0)
            {
                resultsObjStatic.SumForcesDrLRFD_S1b = 1.0;
            }

            // Service driving force, using factor index 4 for every factored slot. Its
            // non-positive guard comes after the S1b vertical sum below.
            resultsObjStatic.SumForcesDrLRFD_Service =
                resultsObjStatic.Horiz[9] * WallStructureRef.Factors.GdEh[4] +
                resultsObjStatic.Horiz[10] * WallStructureRef.Factors.GdLl[4] +
                resultsObjStatic.Horiz[25] * WallStructureRef.Factors.GdLl[4] +
                resultsObjStatic.Horiz[11] * WallStructureRef.Factors.GdEs[4] +
                resultsObjStatic.Horiz[18] * WallStructureRef.Factors.GdEv[4] +
                resultsObjStatic.Horiz[19] * WallStructureRef.Factors.GdEv[4] +
                resultsObjStatic.Horiz[21] * WallStructureRef.Factors.GdDc[4] +
                resultsObjStatic.Horiz[22] * 1.0 +
                resultsObjStatic.Horiz[23] * 1.0;


            // Vertical sum for S1b: every slot uses index 0. Unlike the S1a sums, it also includes
            // slots 7 and 26 with GdLl[0].
            resultsObjStatic.SumVLRFD_S1b =
                resultsObjStatic.Vert[0] * WallStructureRef.Factors.GdEv[0] +
                resultsObjStatic.Vert[1] * WallStructureRef.Factors.GdDc[0] +
                resultsObjStatic.Vert[2] * WallStructureRef.Factors.GdEv[0] +
                resultsObjStatic.Vert[5] * WallStructureRef.Factors.GdEv[0] +
                resultsObjStatic.Vert[6] * WallStructureRef.Factors.GdEv[0] +
                resultsObjStatic.Vert[7] * WallStructureRef.Factors.GdLl[0] +
                resultsObjStatic.Vert[26] * WallStructureRef.Factors.GdLl[0] +
                resultsObjStatic.Vert[8] * WallStructureRef.Factors.GdEs[0] +
                resultsObjStatic.Vert[9] * WallStructureRef.Factors.GdEh[0] +
                resultsObjStatic.Vert[10] * WallStructureRef.Factors.GdLl[0] +
                resultsObjStatic.Vert[25] * WallStructureRef.Factors.GdLl[0] +
                resultsObjStatic.Vert[11] * WallStructureRef.Factors.GdEs[0] +
                resultsObjStatic.Vert[19] * WallStructureRef.Factors.GdEv[0] +
                resultsObjStatic.Vert[20] * WallStructureRef.Factors.GdEv[0] +
                resultsObjStatic.Vert[21] * WallStructureRef.Factors.GdDc[0];

            // Same 1.0 floor as the strength driving sums, so the service ratio never divides by
            // zero.
            if (resultsObjStatic.SumForcesDrLRFD_Service <= 0)
            {
                resultsObjStatic.SumForcesDrLRFD_Service = 1.0;
            }

            // Service vertical sum over the same slots as S1b, with every factor taken at index 4.
            resultsObjStatic.SumVLRFD_Service =
                resultsObjStatic.Vert[0] * WallStructureRef.Factors.GdEv[4] +
                resultsObjStatic.Vert[1] * WallStructureRef.Factors.GdDc[4] +
                resultsObjStatic.Vert[2] * WallStructureRef.Factors.GdEv[4] +
                resultsObjStatic.Vert[5] * WallStructureRef.Factors.GdEv[4] +
                resultsObjStatic.Vert[6] * WallStructureRef.Factors.GdEv[4] +
                resultsObjStatic.Vert[7] * WallStructureRef.Factors.GdLl[4] +
                resultsObjStatic.Vert[26] * WallStructureRef.Factors.GdLl[4] +
                resultsObjStatic.Vert[8] * WallStructureRef.Factors.GdEs[4] +
                resultsObjStatic.Vert[9] * WallStructureRef.Factors.GdEh[4] +
                resultsObjStatic.Vert[10] * WallStructureRef.Factors.GdLl[4] +
                resultsObjStatic.Vert[25] * WallStructureRef.Factors.GdLl[4] +
                resultsObjStatic.Vert[11] * WallStructureRef.Factors.GdEs[4] +
                resultsObjStatic.Vert[19] * WallStructureRef.Factors.GdEv[4] +
                resultsObjStatic.Vert[20] * WallStructureRef.Factors.GdEv[4] +
                resultsObjStatic.Vert[21] * WallStructureRef.Factors.GdDc[4];

            // Extra foundation-level sums are only computed when leveling pad calculation is on.
            // They add a leveling pad weight term from a helper to each vertical sum.
            if (GlobalVar.Calc_Levelpd == true)
            {
                // Same slots and factors as SumVLRFD_S1aSldng, except that slot 9 always uses
                // GdEh[0] and the leveling pad load from CalcLevelingPadLoadMinS1A is added.
                resultsObjStatic.SumVFndnLRFD_S1aSLDG =
                        resultsObjStatic.Vert[0] * WallStructureRef.Factors.GdEv[1]
                        + resultsObjStatic.Vert[1] * WallStructureRef.Factors.GdDc[1]
                        + resultsObjStatic.Vert[2] * WallStructureRef.Factors.GdEv[1]
                        + resultsObjStatic.Vert[5] * WallStructureRef.Factors.GdEv[1]
                        + resultsObjStatic.Vert[6] * WallStructureRef.Factors.GdEv[1]
                        + resultsObjStatic.Vert[8] * WallStructureRef.Factors.GdEs[1]
                        + resultsObjStatic.Vert[9] * WallStructureRef.Factors.GdEh[0]
                        + resultsObjStatic.Vert[10] * WallStructureRef.Factors.GdLl[0]
                        + resultsObjStatic.Vert[25] * WallStructureRef.Factors.GdLl[0]
                        + resultsObjStatic.Vert[11] * WallStructureRef.Factors.GdEs[0]
                        + CalcLevelingPadLoadMinS1A()
                        + resultsObjStatic.Vert[19] * WallStructureRef.Factors.GdEv[0]
                        + resultsObjStatic.Vert[20] * WallStructureRef.Factors.GdEv[0]
                        + resultsObjStatic.Vert[21] * WallStructureRef.Factors.GdDc[1];

                // Unlike the static eccentricity sum, the hollow-block reduction is applied to
                // slot 0 here without checking its lever arm. All factor indices are fixed rather
                // than chosen per slot.
                resultsObjStatic.SumVFndnLRFD_S1AEcc =
                     resultsObjStatic.Vert[0] * Routines.Routines.GetReductionFactorForHollowBlock(WallStructureRef) * WallStructureRef.Factors.GdEv[1]
                    + resultsObjStatic.Vert[1] * WallStructureRef.Factors.GdDc[1]
                    + resultsObjStatic.Vert[2] * WallStructureRef.Factors.GdEv[1]
                    + resultsObjStatic.Vert[5] * WallStructureRef.Factors.GdEv[1]
                    + resultsObjStatic.Vert[6] * WallStructureRef.Factors.GdEv[1]
                    + resultsObjStatic.Vert[8] * WallStructureRef.Factors.GdEs[1]
                    + resultsObjStatic.Vert[9] * WallStructureRef.Factors.GdEh[0]
                    + resultsObjStatic.Vert[10] * WallStructureRef.Factors.GdLl[0]
                    + resultsObjStatic.Vert[25] * WallStructureRef.Factors.GdLl[0]
                    + resultsObjStatic.Vert[11] * WallStructureRef.Factors.GdEs[0]
                    + CalcLevelingPadLoadMinS1A()
                    + resultsObjStatic.Vert[19] * WallStructureRef.Factors.GdEv[0]
                    + resultsObjStatic.Vert[20] * WallStructureRef.Factors.GdEv[0]
                    + resultsObjStatic.Vert[21] * WallStructureRef.Factors.GdDc[1];

                // The S1b foundation sum adds the leveling pad weight from
                // CalcLevelingPadLoadMaxS1B. That helper factors Vert[18] with GdDc[0] for a
                // concrete pad and GdEv[0] otherwise.
                resultsObjStatic.SumVFndnLRFD_S1B =
                    resultsObjStatic.Vert[0] * WallStructureRef.Factors.GdEv[0]
                    + resultsObjStatic.Vert[1] * WallStructureRef.Factors.GdDc[0]
                    + resultsObjStatic.Vert[2] * WallStructureRef.Factors.GdEv[0]
                    + resultsObjStatic.Vert[5] * WallStructureRef.Factors.GdEv[0]
                    + resultsObjStatic.Vert[6] * WallStructureRef.Factors.GdEv[0]
                    + CalcLevelingPadLoadMaxS1B()
                    + resultsObjStatic.Vert[7] * WallStructureRef.Factors.GdLl[0]
                    + resultsObjStatic.Vert[26] * WallStructureRef.Factors.GdLl[0]
                    + resultsObjStatic.Vert[8] * WallStructureRef.Factors.GdEs[0]
                    + resultsObjStatic.Vert[9] * WallStructureRef.Factors.GdEh[0]
                    + resultsObjStatic.Vert[10] * WallStructureRef.Factors.GdLl[0]
                    + resultsObjStatic.Vert[25] * WallStructureRef.Factors.GdLl[0]
                    + resultsObjStatic.Vert[11] * WallStructureRef.Factors.GdEs[0]
                    + resultsObjStatic.Vert[19] * WallStructureRef.Factors.GdEv[0]
                    + resultsObjStatic.Vert[20] * WallStructureRef.Factors.GdEv[0]
                    + resultsObjStatic.Vert[21] * WallStructureRef.Factors.GdDc[0];

                // Service foundation sum: all factors at index 4, plus the service leveling pad
                // load. Slot 25 is added last, but the order does not change the total.
                resultsObjStatic.SumVFndnLRFD_Service =
                    resultsObjStatic.Vert[0] * WallStructureRef.Factors.GdEv[4]
                    + resultsObjStatic.Vert[1] * WallStructureRef.Factors.GdDc[4]
                    + resultsObjStatic.Vert[2] * WallStructureRef.Factors.GdEv[4]
                    + resultsObjStatic.Vert[5] * WallStructureRef.Factors.GdEv[4]
                    + resultsObjStatic.Vert[6] * WallStructureRef.Factors.GdEv[4]
                    + resultsObjStatic.Vert[7] * WallStructureRef.Factors.GdLl[4]
                    + resultsObjStatic.Vert[26] * WallStructureRef.Factors.GdLl[4]
                    + resultsObjStatic.Vert[8] * WallStructureRef.Factors.GdEs[4]
                    + resultsObjStatic.Vert[9] * WallStructureRef.Factors.GdEh[4]
                    + resultsObjStatic.Vert[10] * WallStructureRef.Factors.GdLl[4]
                    + resultsObjStatic.Vert[11] * WallStructureRef.Factors.GdEs[4]
                    + CalcLevelingPadLoadService()
                    + resultsObjStatic.Vert[19] * WallStructureRef.Factors.GdEv[4]
                    + resultsObjStatic.Vert[20] * WallStructureRef.Factors.GdEv[4]
                    + resultsObjStatic.Vert[21] * WallStructureRef.Factors.GdDc[4]
                    + resultsObjStatic.Vert[25] * WallStructureRef.Factors.GdLl[4];

                // Foundation driving sums leave out slot 18, which the wall-level driving sums
                // include. The S1aF and S1bF sums differ only in the factor on slot 21.
                resultsObjStatic.SumForcesDrLRFD_S1aF =
                    resultsObjStatic.Horiz[9] * WallStructureRef.Factors.GdEh[0] +
                    resultsObjStatic.Horiz[10] * WallStructureRef.Factors.GdLl[0] +
                    resultsObjStatic.Horiz[25] * WallStructureRef.Factors.GdLl[0] +
                    resultsObjStatic.Horiz[11] * WallStructureRef.Factors.GdEs[0] +
                    resultsObjStatic.Horiz[19] * WallStructureRef.Factors.GdEv[0] +
                    resultsObjStatic.Horiz[21] * WallStructureRef.Factors.GdDc[1] +
                    resultsObjStatic.Horiz[22] * 1.0 +
                    resultsObjStatic.Horiz[23] * 1.0;

                // Same 1.0 floor as the wall-level driving sums.
                if (resultsObjStatic.SumForcesDrLRFD_S1aF <= 0)
                {
                    resultsObjStatic.SumForcesDrLRFD_S1aF = 1.0;
                }

                resultsObjStatic.SumForcesDrLRFD_S1bF =
                    resultsObjStatic.Horiz[9] * WallStructureRef.Factors.GdEh[0] +
                    resultsObjStatic.Horiz[10] * WallStructureRef.Factors.GdLl[0] +
                    resultsObjStatic.Horiz[25] * WallStructureRef.Factors.GdLl[0] +
                    resultsObjStatic.Horiz[11] * WallStructureRef.Factors.GdEs[0] +
                    resultsObjStatic.Horiz[19] * WallStructureRef.Factors.GdEv[0] +
                    resultsObjStatic.Horiz[21] * WallStructureRef.Factors.GdDc[0] +
                    resultsObjStatic.Horiz[22] * 1.0 +
                    resultsObjStatic.Horiz[23] * 1.0;

                if (resultsObjStatic.SumForcesDrLRFD_S1bF <= 0)
                {
                    resultsObjStatic.SumForcesDrLRFD_S1bF = 1.0;
                }

                // Service foundation driving force. Unlike the other driving sums, no floor is
                // applied to it here.
                resultsObjStatic.SumForcesDrLRFD_ServiceF =
                    resultsObjStatic.Horiz[9] * WallStructureRef.Factors.GdEh[4] +
                    resultsObjStatic.Horiz[10] * WallStructureRef.Factors.GdLl[4] +
                    resultsObjStatic.Horiz[25] * WallStructureRef.Factors.GdLl[4] +
                    resultsObjStatic.Horiz[11] * WallStructureRef.Factors.GdEs[4] +
                    resultsObjStatic.Horiz[19] * WallStructureRef.Factors.GdEv[4] +
                    resultsObjStatic.Horiz[21] * WallStructureRef.Factors.GdDc[4] +
                    resultsObjStatic.Horiz[22] * 1.0 +
                    resultsObjStatic.Horiz[23] * 1.0;

            }
        }

        /// <summary>
        /// Maps a lever arm to a column of the factor arrays. A strictly positive lenX gives 1 (the
        /// local named Strength), and zero or negative gives 0 (Stability). For example, lenX = 0.5
        /// gives 1, while lenX = 0 or -0.3 gives 0.
        /// </summary>
        private int GetLoadFactor(double lenX)
        {
            int loadFactor;
            int Stability = 0;
            int Strength = 1;
            if (lenX > 0)
            {
                loadFactor = Strength;
            }
            else
            {
                loadFactor = Stability;
            }
            return loadFactor;
        }

        /// <summary>
        /// Returns the factored weight of the leveling pad (Vert[18]) for the S1b foundation sum.
        /// It reads the pad type through Section.WallStructure.
        /// </summary>
        private double CalcLevelingPadLoadMaxS1B()
        {
            double levelingPadLoadS1B;
            if (Section.WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                levelingPadLoadS1B = WallStructureRef.ResultData.Vert[18] * WallStructureRef.Factors.GdDc[0];
            }
            else
            {
                levelingPadLoadS1B = WallStructureRef.ResultData.Vert[18] * WallStructureRef.Factors.GdEv[0];
            }
            return levelingPadLoadS1B;
        }

        /// <summary>
        /// Runs exactly one static check: within the wall when Ht is above DesignHt, otherwise at
        /// the base block. The leveling pad base check runs only when leveling pad calculation is
        /// on and the pad is concrete or the preference for sliding on foundation is set. Because
        /// of the &amp;&amp; it is called only if the static check passed. The seismic check runs
        /// whenever seismic is on, whatever the earlier results were.
        /// </summary>
        public override bool CalcSliding()
        {
            //Check sliding within wall itself first
            bool flag = true;
            if(WallStructureRef.Geometry.Ht > WallStructureRef.Geometry.DesignHt)
            {
                if (CalcSlidingInWall() == false)
                    flag = false;
            }
            //Check sliding at block to block region at the bottom 
            else if (CalcSlidingAtBaseBlock() == false)
                flag = false;
            //Check sliding at base of Leveling pad refion if leveling pad is concrete
            if (GlobalVar.Calc_Levelpd && (WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete || GlobalVar.Preferences.SlidingOnFoundation))
                if (flag && !CalcSlidingAtBaseOfLevelingPad())
                    flag = false;
            //Check Sliding in the seismic condition
            if (WallStructureRef.Seismic.SeismicOn)
            {
                if (CalcSlidingForSeismic() == false)
                    flag = false;
            }
            // True only if every check that ran passed.
            return flag;
        }

        /// <summary>
        /// Calculates the factor of safety for sliding within the wall structure
        /// for the strength and service limit states.  The driving forces are
        /// determined in routine SumForcesStatic.  Resisting forces are
        /// calculated within this routine.
        /// </summary>
        /// <returns></returns>
        public override bool CalcSlidingInWall()
        {
            // Reads the sums SumForcesStatic stored, so that method must have run first for this
            // wall.
            Results resultsObjStatic = Routines.Routines.GetResultsData(WallStructureRef);
            bool isPasing = true;
            //For simple Block'S cases.
            double intercept = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Intercept_M;
            // Interface friction is taken as 0.6 times the vertical load, plus the intercept of
            // the bottom wall-block entry (the last item in WallBlocks).
            double slope = 0.6;
            // For this one vendor string the intercept is scaled by the number of blocks in that
            // entry. For example, Intercept_M = 2.0 with 3 blocks gives 6.0.
            if (WallStructureRef.BlkVendor == "UltraBlock")
            {
                intercept = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Intercept_M * WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Blocks.Count;
            }
            // Example: SumVLRFD_S1aSldng = 50, intercept = 2 and RfGsl[0] = 1.0 give (50·0.6 +
            // 2)·1.0 = 32. Subtracting Horiz[23] = 2 leaves 30. With SumForcesDrLRFD_S1a = 20 the
            // ratio is 1.5.
            resultsObjStatic.SumForcesReLRFD_S1a =
                (resultsObjStatic.SumVLRFD_S1aSldng * slope +
                    intercept) * WallStructureRef.Factors.RfGsl[0];

            // Service resistance uses the service vertical sum and RfGsl[2]. Horiz[23] is
            // subtracted a few lines later.
            resultsObjStatic.SumForcesReLRFD_Service =
                (resultsObjStatic.SumVLRFD_Service * slope +
                    intercept) * WallStructureRef.Factors.RfGsl[2];

            //Subtract surcharge force from the sliding resistance
            resultsObjStatic.SumForcesReLRFD_S1a -= resultsObjStatic.Horiz[23];

            // Stored after Horiz[23] has been subtracted from the S1a resistance, so the reported
            // factor uses the net resistance.
            WallStructureRef.OFoS.Sliding = resultsObjStatic.SumForcesReLRFD_S1a / resultsObjStatic.SumForcesDrLRFD_S1a;
            //Still For simple Block'S cases.


            resultsObjStatic.SumForcesReLRFD_Service -= resultsObjStatic.Horiz[23];

            // Without seismic loading, pass or fail depends only on the static S1a ratio. It must
            // be strictly above 1, with no rounding, unlike the base-block check.
            if (WallStructureRef.Seismic.SeismicOn == false)
            {
                isPasing = (resultsObjStatic.SumForcesReLRFD_S1a / resultsObjStatic.SumForcesDrLRFD_S1a) > 1;
            }
            else //if Seismic condition is on
            {
                // Seismic resistances here use a factor of 1 instead of RfGsl and the seismic
                // vertical sums SumVsLRFD_*. These sums are only read in this file, so they must
                // already hold values.
                resultsObjStatic.SumForcesReSLRFD_S1a =
                    (resultsObjStatic.SumVsLRFD_S1a * slope +
                        intercept) * 1;

                resultsObjStatic.SumForcesReSLRFD_Service =
                    (resultsObjStatic.SumVsLRFD_Service * slope +
                        intercept) * 1;

                // Horiz[23] is subtracted from both seismic resistances, as in the static case.
                resultsObjStatic.SumForcesReSLRFD_S1a -= resultsObjStatic.Horiz[23];
                resultsObjStatic.SumForcesReSLRFD_Service -= resultsObjStatic.Horiz[23];

                // In the seismic branch the static ratio does not affect the result. Only the Pae
                // and Pir ratios can fail it, and only when the Pae resistance is positive. Those
                // fields are written by the seismic block methods below, which CalcSliding calls
                // after this method.
                if (resultsObjStatic.SumForcesReS_Pae_LRFD_S1a > 0)
                {
                    // Each ratio is seismic resistance over seismic driving force for one load
                    // case. The smaller of the two decides the result.
                    double fsPae = resultsObjStatic.SumForcesReS_Pae_LRFD_S1a / resultsObjStatic.SumForcesDrS_Pae_LRFD_S1a;
                    double fsPir = resultsObjStatic.SumForcesReS_Pir_LRFD_S1a / resultsObjStatic.SumForcesDrS_Pir_LRFD_S1a;
                    if (Math.Min(fsPae, fsPir) < 1.0)
                    {
                        isPasing = false;
                    }
                }
                // In the seismic branch the reported factor is refreshed from the static S1a
                // values.
                WallStructureRef.OFoS.Sliding = resultsObjStatic.SumForcesReLRFD_S1a / resultsObjStatic.SumForcesDrLRFD_S1a;
            }
            return isPasing;
        }

        public override bool CalcSlidingAtBaseBlock()
        {
            bool isPassing = true;
            Results resultsJStatic = Routines.Routines.GetResultsData(WallStructureRef);
            //Nominal force Resisting forces for sliding calculation
            //nRxn = nV * tan(delta) + (c * B)
            double delta = 0.6;     //Friction coefficient
            // Defaults used when the pad is not gravel: friction angle 0, no intercept, no
            // scaling. The 0.6 coefficient is used directly only in the thick-pad branch below.
            double frictionAngle = 0.0;
            double cf = 0.0;        //Intercept
            // Scale applied to the friction term. It drops to 0.8 when the friction angle comes
            // from the leveling pad soil.
            double foo = 1.0;

            // For a gravel pad the thick-pad coefficient becomes 1. The friction angle and
            // intercept come from the bottom block's stone values if either is positive, and from
            // the pad soil otherwise.
            if (WallStructureRef.LevelingPad == LevelingPdTypes.lpGravel)
            {
                delta = 1;
                // Stone values are used when either the stone intercept or the stone slope is
                // above zero. The slope is then used as an angle, passed through Math.Tan below.
                if ((WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].StoneIntercept_M > 0) ||
                   (WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].StoneSlope > 0))
                {
                    //Use values from Stone
                    frictionAngle = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].StoneSlope;
                    cf = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].StoneIntercept_M;
                    foo = 1;
                }
                else
                {
                    // Pad soil has no intercept, and its friction term is scaled by 0.8.
                    frictionAngle = WallStructureRef.LevelingPadSoil.Phi;    //Use values for leveling pad soil
                    cf = 0.0;
                    foo = 0.8;
                }

                // A gravel pad no thicker than Util.ft_mt(0.25) takes its friction angle from the
                // foundation soil. It keeps the intercept and scale chosen above.
                if (WallStructureRef.Geometry.LpThickness <= Util.ft_mt(0.25))
                {
                    frictionAngle = WallStructureRef.FoundationSoil.Phi; //Use values for base soil
                }
            }
            // Hollow bottom units split the S1a sliding sum into the slot-0 part and the rest. The
            // two parts add back to SumVLRFD_S1aSldng, so resistance is
            // foo·SumVLRFD_S1aSldng·tan(angle) + cf, times RfGsl. The service resistance in this
            // branch also uses the S1a sliding sum.
            if (WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].HollowUnit)
            {
                // The rest of the sliding sum once slot 0 is removed.
                double V1DownSLDG = resultsJStatic.SumVLRFD_S1aSldng - resultsJStatic.Vert[0] * WallStructureRef.Factors.GdEv[1];
                double V1UpSLDG = resultsJStatic.Vert[0] * WallStructureRef.Factors.GdEv[1];
                resultsJStatic.SumForcesReLRFD_S1a =
                    (foo * (V1DownSLDG + V1UpSLDG) * Math.Tan(frictionAngle) + cf) * WallStructureRef.Factors.RfGsl[0];

                resultsJStatic.SumForcesReLRFD_Service =
                    (foo * (V1DownSLDG + V1UpSLDG) * Math.Tan(frictionAngle) + cf) * WallStructureRef.Factors.RfGsl[2];
            }
            else if ((WallStructureRef.LevelingPad == LevelingPdTypes.lpNone) || (WallStructureRef.Geometry.LpThickness <= Util.ft_mt(0.25)))
            {
                // Without a pad, or with a pad no thicker than Util.ft_mt(0.25), resistance uses
                // tan of the chosen friction angle plus the intercept.
                resultsJStatic.SumForcesReLRFD_S1a =
                    (foo * resultsJStatic.SumVLRFD_S1aSldng * Math.Tan(frictionAngle) + cf) * WallStructureRef.Factors.RfGsl[0];

                resultsJStatic.SumForcesReLRFD_Service =
                    (foo * resultsJStatic.SumVLRFD_Service * Math.Tan(frictionAngle) + cf) * WallStructureRef.Factors.RfGsl[2];
            }
            else
            {
                // Thicker pads use the coefficient delta directly, with no tangent. For example, a
                // concrete pad with V = 100, foo = 1 and RfGsl[0] = 1.0 gives 100·0.6 = 60.
                resultsJStatic.SumForcesReLRFD_S1a =
                    foo * resultsJStatic.SumVLRFD_S1aSldng * delta * WallStructureRef.Factors.RfGsl[0];

                resultsJStatic.SumForcesReLRFD_Service =
                        foo * resultsJStatic.SumVLRFD_Service * delta * WallStructureRef.Factors.RfGsl[2];
            }

            //Subtract Free surface surcharge horizontal force to the resistance force 
            resultsJStatic.SumForcesReLRFD_S1a -= resultsJStatic.Horiz[23];
            // Horiz[23] is taken off the service resistance as well, so both limit states use net
            // resistance.
            resultsJStatic.SumForcesReLRFD_Service -= resultsJStatic.Horiz[23];

            //Depending on the checkbox passive depth, the resisting force include the 
            //passive pressure due to the soil placed in front of the wall.
            if (GlobalVar.Preferences.CkbPassiveDepth)
            {
                // Passive resistance from soil in front of the wall is added with RfPs[0] for
                // strength and RfPs[2] for service. CalcPpWall is called once for each.
                resultsJStatic.SumForcesReLRFD_S1a += WallStructureRef.ExternalEP.CalcPpWall(WallStructureRef, false) * WallStructureRef.Factors.RfPs[0];
                resultsJStatic.SumForcesReLRFD_Service += WallStructureRef.ExternalEP.CalcPpWall(WallStructureRef, false) * WallStructureRef.Factors.RfPs[2];
            }

            //The factor of safety for sliding happening on the base block is brought to the
            //"sliding" variable to be shown in the table on the next page.
            WallStructureRef.OFoS.SlidingBase = resultsJStatic.SumForcesReLRFD_S1a / resultsJStatic.SumForcesDrLRFD_S1a;
            // The base-block ratio also becomes the general sliding factor. This overwrites any
            // value CalcSlidingInWall stored in OFoS.Sliding.
            WallStructureRef.OFoS.Sliding = WallStructureRef.OFoS.SlidingBase;
            // Passes when the ratio rounded to two decimals is at least 1. For example, 0.996
            // rounds to 1.00 and passes, while 0.994 rounds to 0.99 and fails.
            isPassing = Math.Round(WallStructureRef.OFoS.SlidingBase, 2) >= 1;
            return isPassing;
        }

        /// <summary>
        /// Sliding on the foundation soil beneath the leveling pad. Resistance is the vertical load
        /// plus the pad weight, times tan of the foundation friction angle, plus the passive force
        /// FPp. Driving is the sum of five active force components from ExternalEP_lvlpad.
        /// </summary>
        public virtual bool CalcSlidingAtFoundation()
        {
            double resisting, driving;
            // A concrete pad's weight uses its full width: block length plus front and rear
            // extensions.
            if (WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                // Pad weight is width · LpThickness · LevelingPadSoil.Gamma, added to SumV1 before
                // the friction tangent is applied.
                resisting = (WallStructureRef.ResultData.SumV1 + ((WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Length + WallStructureRef.Geometry.LpWidthFront + WallStructureRef.Geometry.LpWidthRear) * WallStructureRef.Geometry.LpThickness * WallStructureRef.LevelingPadSoil.Gamma)) * Math.Tan(WallStructureRef.FoundationSoil.Phi)
                            + WallStructureRef.ExternalEP.FPp;
                // Driving force is the active force plus the four surcharge-related components,
                // all from the leveling pad earth pressure object. Both branches use the same sum.
                driving = WallStructureRef.ExternalEP_lvlpad.FPa + WallStructureRef.ExternalEP_lvlpad.FPaS + WallStructureRef.ExternalEP_lvlpad.FPaS2 + WallStructureRef.ExternalEP_lvlpad.FPaSUniform + WallStructureRef.ExternalEP_lvlpad.FPaSD;
            }
            else
            {
                // For any other pad the width is block length plus half the pad thickness. For
                // example, length 0.6 and thickness 0.3 give 0.75.
                resisting = (WallStructureRef.ResultData.SumV1 + ((WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Length + WallStructureRef.Geometry.LpThickness / 2) * WallStructureRef.Geometry.LpThickness * WallStructureRef.LevelingPadSoil.Gamma)) * Math.Tan(WallStructureRef.FoundationSoil.Phi)
                            + WallStructureRef.ExternalEP.FPp;
                driving = WallStructureRef.ExternalEP_lvlpad.FPa + WallStructureRef.ExternalEP_lvlpad.FPaS + WallStructureRef.ExternalEP_lvlpad.FPaS2 + WallStructureRef.ExternalEP_lvlpad.FPaSUniform + WallStructureRef.ExternalEP_lvlpad.FPaSD;
            }
            // The ratio is stored before the pass test. Only a positive driving sum gives a
            // meaningful value here.
            WallStructureRef.OFoS.SlidingFndn = resisting / driving;

            // LRFD designs pass at a ratio of 1 or more. Other methods compare against the
            // required factor IFoS.Sliding.
            if (Routines.Routines.IsLRFDMethod(Section))
            {
                return WallStructureRef.OFoS.SlidingFndn >= 1;
            }
            else
            {
                return (WallStructureRef.OFoS.SlidingFndn >= WallStructureRef.IFoS.Sliding);
            }
        }

        /// <summary>
        /// Calculates the factor of safety for sliding of the wall structure under seismic conditions.
        /// Sliding is checked at the block to block interface.  When the wall height equals the
        /// design height, it is also checked at the block / leveling pad interface and at the foundation.
        /// </summary>
        /// <returns></returns>
        public override bool CalcSlidingForSeismic()
        {
            bool isPassing = true;
            // The block-to-block check always runs. Its seisOFoS ratios are overwritten when the
            // leveling pad check below also runs.
            if (CalcSlidingForSeismicBlockBlock() == false)
            {
                isPassing = false;
            }
            // The checks below are run even if an earlier one failed, so that all their ratios get
            // stored.
            if (Routines.Routines.EQ(WallStructureRef.Geometry.Ht, WallStructureRef.Geometry.DesignHt))
            {
                if (CalcSlidingForSeismicBlockLevelingPad() == false)
                {
                    isPassing = false;
                }
                if (CalcSlidingForSeismicFoundation() == false)
                {
                    isPassing = false;
                }
            }
            return isPassing;
        }

        /// <summary>
        /// Computes seismic sliding at the bottom block on the leveling pad and in the foundation
        /// soil, for the Pae and Pir cases. It stores the ratios in seisOFoS and copies the Pir
        /// resistances to ResultData_LvlPd. Only the combined foundation ratio decides pass or
        /// fail.
        /// </summary>
        public override bool CalcSlidingForSeismicBlockLevelingPad()
        {
            bool isPassing = false;
            double delta = 0.0;
            double cf = 0.0;

            // delta is built so that tan(delta) is the friction coefficient. For gravel that is
            // 0.8·tan(pad phi), and for any other pad it is 0.6.
            if (WallStructureRef.LevelingPad == LevelingPdTypes.lpGravel)
            {
                // Example: if tan(phi) = 0.70 then tan(delta) = 0.56.
                delta = System.Math.Atan(0.8 * System.Math.Tan(WallStructureRef.LevelingPadSoil.Phi));
                cf = 0;
            }
            else
            {
                // cf is zero in both branches, so the cf·BottomBack.X term adds nothing.
                delta = System.Math.Atan(0.6);
                cf = 0;
            }


            // Block-to-pad resistance for Pae, using resistance factor RfGsl[1]. It overwrites the
            // value CalcSlidingForSeismicBlockBlock stored in the same field.
            WallStructureRef.ResultData.SumForcesReS_Pae_LRFD_S1a =
                (WallStructureRef.ResultData.SumVsLRFD_Pae_S1aSldg * System.Math.Tan(delta) + cf * WallStructureRef.GeoPts.BottomBack.X)
                 * WallStructureRef.Factors.RfGsl[1];
            // Horiz[23] is subtracted from each seismic resistance, as in the static checks.
            WallStructureRef.ResultData.SumForcesReS_Pae_LRFD_S1a -= WallStructureRef.ResultData.Horiz[23];
            WallStructureRef.ResultData.SumForcesReS_Pir_LRFD_S1a =
                (WallStructureRef.ResultData.SumVsLRFD_Pir_S1aSldg * System.Math.Tan(delta) + cf * WallStructureRef.GeoPts.BottomBack.X)
                 * WallStructureRef.Factors.RfGsl[1];
            WallStructureRef.ResultData.SumForcesReS_Pir_LRFD_S1a -= WallStructureRef.ResultData.Horiz[23];

            // Foundation-soil resistance: vertical sum times tan of foundation phi, plus
            // foundation cohesion over width BottomBack.X, times RfGsl[1]. Horiz[23] is then
            // subtracted and passive resistance from CalcPp is added.
            WallStructureRef.ResultData.SumForcesReSFndn_Pae_LRFD_S1a =
                (WallStructureRef.ResultData.SumVsFndnLRFD_Pae_S1aSldg * System.Math.Tan(WallStructureRef.FoundationSoil.Phi)
                 + WallStructureRef.FoundationSoil.Coh * WallStructureRef.GeoPts.BottomBack.X)
                 * WallStructureRef.Factors.RfGsl[1];
            WallStructureRef.ResultData.SumForcesReSFndn_Pae_LRFD_S1a -= WallStructureRef.ResultData.Horiz[23];
            WallStructureRef.ResultData.SumForcesReSFndn_Pae_LRFD_S1a += WallStructureRef.ExternalEP.CalcPp(WallStructureRef) * WallStructureRef.Factors.RfPs[1];

            // Ratio for the Pae case at the block-to-pad level. The block-level Pae resistance has
            // no passive term added in this method.
            WallStructureRef.seisOFoS.SlidingPae
                = WallStructureRef.ResultData.SumForcesReS_Pae_LRFD_S1a / WallStructureRef.ResultData.SumForcesDrS_Pae_LRFD_S1a;

            // Foundation sliding is considered only for a pad thinner than Util.ft_mt(0.5) or a
            // concrete pad. The weaker of the block-to-pad and foundation resistances is then
            // divided by the Pae driving force.
            if ((WallStructureRef.Geometry.LpThickness < Util.ft_mt(0.5)) || (WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete))
            {
                WallStructureRef.seisOFoS.SlidingPaeFndn
                    = System.Math.Min(WallStructureRef.ResultData.SumForcesReS_Pae_LRFD_S1a, WallStructureRef.ResultData.SumForcesReSFndn_Pae_LRFD_S1a) / WallStructureRef.ResultData.SumForcesDrS_Pae_LRFD_S1a;
            }
            else
            {
                // A thick non-concrete pad gets a fixed 100. That is far above the pass limit of
                // 1, so this case cannot fail.
                WallStructureRef.seisOFoS.SlidingPaeFndn = 100;
            }

            // Foundation resistance for the Pir case, built the same way as Pae, with the passive
            // term added a few lines later.
            WallStructureRef.ResultData.SumForcesReSFndn_Pir_LRFD_S1a =
                (WallStructureRef.ResultData.SumVsFndnLRFD_Pir_S1aSldg * System.Math.Tan(WallStructureRef.FoundationSoil.Phi)
                 + WallStructureRef.FoundationSoil.Coh * WallStructureRef.GeoPts.BottomBack.X)
                 * WallStructureRef.Factors.RfGsl[1];
            WallStructureRef.ResultData.SumForcesReSFndn_Pir_LRFD_S1a -= WallStructureRef.ResultData.Horiz[23];
            // For Pir only, passive resistance from CalcPpWall is added at the block level. The
            // value with passive included is then copied into ResultData_LvlPd.
            WallStructureRef.ResultData.SumForcesReS_Pir_LRFD_S1a += WallStructureRef.ExternalEP.CalcPpWall(WallStructureRef, false) * WallStructureRef.Factors.RfPs[1];
            // The leveling-pad results object receives the same Pir resistances as ResultData,
            // including the passive terms.
            WallStructureRef.ResultData_LvlPd.SumForcesReS_Pir_LRFD_S1a = WallStructureRef.ResultData.SumForcesReS_Pir_LRFD_S1a;
            WallStructureRef.ResultData.SumForcesReSFndn_Pir_LRFD_S1a += WallStructureRef.ExternalEP.CalcPp(WallStructureRef) * WallStructureRef.Factors.RfPs[1];
            WallStructureRef.ResultData_LvlPd.SumForcesReSFndn_Pir_LRFD_S1a = WallStructureRef.ResultData.SumForcesReSFndn_Pir_LRFD_S1a;


            // Computed after the passive term has been added, so this Pir ratio includes it.
            WallStructureRef.seisOFoS.SlidingPir
                = WallStructureRef.ResultData.SumForcesReS_Pir_LRFD_S1a / WallStructureRef.ResultData.SumForcesDrS_Pir_LRFD_S1a;

            // Same thickness and concrete test as for Pae. SlidingFndn is the smaller of the Pae
            // and Pir foundation ratios.
            if ((WallStructureRef.Geometry.LpThickness < Util.ft_mt(0.5)) || (WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete))
            {
                WallStructureRef.seisOFoS.SlidingPirFndn
                    = System.Math.Min(WallStructureRef.ResultData.SumForcesReS_Pir_LRFD_S1a, WallStructureRef.ResultData.SumForcesReSFndn_Pir_LRFD_S1a) / WallStructureRef.ResultData.SumForcesDrS_Pir_LRFD_S1a;

                WallStructureRef.seisOFoS.SlidingFndn
                    = System.Math.Min(
                        WallStructureRef.seisOFoS.SlidingPaeFndn,
                        WallStructureRef.seisOFoS.SlidingPirFndn);
            }
            else
            {
                // Like the Pae case, a thick non-concrete pad fixes both values at 100.
                WallStructureRef.seisOFoS.SlidingPirFndn = 100;
                WallStructureRef.seisOFoS.SlidingFndn = 100;
            }

            // Pass depends only on SlidingFndn rounded to two decimals. For example, 0.994 gives
            // 0.99 and fails. With the thick non-concrete pad it is always 100 and passes.
            isPassing = !(Math.Round(WallStructureRef.seisOFoS.SlidingFndn, 2) < 1);
            return isPassing;
        }

        /// <summary>
        /// Seismic block-to-block sliding using friction coefficient 0.6 and the bottom block
        /// intercept. It writes the Pae and Pir resistances into ResultData and their ratios into
        /// seisOFoS.
        /// </summary>
        public override bool CalcSlidingForSeismicBlockBlock()
        {

            // The base implementation runs first and its return value is discarded. The fields it
            // shares with this method are recomputed below.
            base.CalcSlidingForSeismicBlockBlock();


            bool isPassing = true;

            //Nominal force Resisting forces for sliding calculation
            //nRxn = nV * tan(delta) + (c * B)
            double delta = 0.6;     //Friction coefficient

            // Same intercept rule as CalcSlidingInWall: the vendor-specific case multiplies
            // Intercept_M by the number of blocks in the bottom entry.
            double intercept;
            if (WallStructureRef.BlkVendor == "UltraBlock")
            {
                intercept = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Intercept_M * WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Blocks.Count;
            }
            else
            {
                intercept = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Intercept_M;
            }

            // Here the friction term multiplies by 0.6 directly, as CalcSlidingInWall does. No
            // resistance factor is applied to the block terms, only RfPs[1] to the passive term.
            WallStructureRef.ResultData.SumForcesReS_Pae_LRFD_S1a =
                    (WallStructureRef.ResultData.SumVsLRFD_Pae_S1aSldg * delta + intercept) * 1;

            // Pir resistance takes the same form as Pae, with the Pir seismic vertical sum.
            WallStructureRef.ResultData.SumForcesReS_Pir_LRFD_S1a =
                    (WallStructureRef.ResultData.SumVsLRFD_Pir_S1aSldg * delta + intercept) * 1;

            // Passive resistance from CalcPp, factored by RfPs[1], is added to both cases. CalcPp
            // is called once for each.
            WallStructureRef.ResultData.SumForcesReS_Pae_LRFD_S1a += WallStructureRef.ExternalEP.CalcPp(WallStructureRef) * WallStructureRef.Factors.RfPs[1];
            WallStructureRef.ResultData.SumForcesReS_Pir_LRFD_S1a += WallStructureRef.ExternalEP.CalcPp(WallStructureRef) * WallStructureRef.Factors.RfPs[1];


            // Both ratios divide by the seismic driving forces already in ResultData. For example,
            // Pae 45 over 40 gives 1.125.
            WallStructureRef.seisOFoS.SlidingPae
                = WallStructureRef.ResultData.SumForcesReS_Pae_LRFD_S1a / WallStructureRef.ResultData.SumForcesDrS_Pae_LRFD_S1a;
            WallStructureRef.seisOFoS.SlidingPir
                = WallStructureRef.ResultData.SumForcesReS_Pir_LRFD_S1a / WallStructureRef.ResultData.SumForcesDrS_Pir_LRFD_S1a;
            // Fails if either rounded ratio is below 1. For example, Pae 1.125 with Pir 38/40 =
            // 0.95 fails.
            if (Math.Round(WallStructureRef.seisOFoS.SlidingPae, 2) < 1 || Math.Round(WallStructureRef.seisOFoS.SlidingPir, 2) < 1)
            {
                isPassing = false;
            }

            return isPassing;
        }
    }
}

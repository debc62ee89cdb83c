using CydaZo.Routines;

namespace CydaZo
{
    public partial class GravityAASHTOLRFDDesign : GravityAASHTO96
    {
        /// <summary>
        /// Takes no parameters and reads everything through WallStructureRef, so WallStructureRef,
        /// its Seismic and Factors members, and its results record must be in place before the
        /// call. For each combination a resisting sum and a driving sum are formed. The resisting
        /// side carries entries 5, 6 and 24, which no driving sum has. Every driving sum ends with
        /// entries 22 and 23, which no resisting sum has.
        /// </summary>
        private void SumMomentsAboutCenterOfLevelingPad()
        {
            // This one record supplies the MomXC, MomYC, MomX and MomY arrays read below and also
            // receives every sum assigned below, so the reads and the writes go to the same
            // object.
            Results ResultsData = Routines.Routines.GetResultsData(WallStructureRef);

            // Multiplier used only in the seismic sums, and there only on entries 0, 1, 2, 5 and
            // 6. It stays 1 when seismic analysis is off, and none of the static sums below refer
            // to it.
            double k = 1;

            if (WallStructureRef.Seismic.SeismicOn)
            {
                // Worked example: with FKvext at 0.1, k becomes 0.9. A resisting entry 0 of 200
                // with a factor of 1.0 then adds 180 instead of 200 to each seismic sum that uses
                // it.
                k = 1 - WallStructureRef.Seismic.FKvext;
            }

			//  Strength I-a
			ResultsData.SumMomReCLRFD_S1a =
					ResistingMoment(ResultsData.MomXC[0]) * WallStructureRef.Factors.GdEv[1] +
					ResistingMoment(ResultsData.MomYC[0]) * WallStructureRef.Factors.GdEv[1] +
					ResistingMoment(ResultsData.MomXC[1]) * WallStructureRef.Factors.GdDc[1] +
					ResistingMoment(ResultsData.MomYC[1]) * WallStructureRef.Factors.GdDc[1] +
					ResistingMoment(ResultsData.MomXC[2]) * WallStructureRef.Factors.GdEv[1] +
					ResistingMoment(ResultsData.MomYC[2]) * WallStructureRef.Factors.GdEv[1] +
					ResistingMoment(ResultsData.MomXC[5]) * WallStructureRef.Factors.GdEv[1] +
					ResistingMoment(ResultsData.MomYC[5]) * WallStructureRef.Factors.GdEv[1] +
					ResistingMoment(ResultsData.MomXC[6]) * WallStructureRef.Factors.GdEv[1] +
					ResistingMoment(ResultsData.MomYC[6]) * WallStructureRef.Factors.GdEv[1] +
					ResistingMoment(ResultsData.MomXC[8]) * WallStructureRef.Factors.GdEs[1] +
					ResistingMoment(ResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[1] +
					ResistingMoment(ResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[1] +
					ResistingMoment(ResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[1] +
					ResistingMoment(ResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[1] +
					ResistingMoment(ResultsData.MomYC[10]) * WallStructureRef.Factors.GdLl[1] +
					ResistingMoment(ResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[1] +
					ResistingMoment(ResultsData.MomYC[25]) * WallStructureRef.Factors.GdLl[1] +
					ResistingMoment(ResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[1] +
					ResistingMoment(ResultsData.MomYC[11]) * WallStructureRef.Factors.GdEs[1] +
					ResistingMoment(ResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[1] +
					ResistingMoment(ResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[1] +
					ResistingMoment(ResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[1] +
					ResistingMoment(ResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[1] +
					ResistingMoment(ResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[1] +
					ResistingMoment(ResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[1] +
					ResistingMoment(ResultsData.MomXC[24]) * WallStructureRef.Factors.RfPs[0] +
					ResistingMoment(ResultsData.MomYC[24]) * WallStructureRef.Factors.RfPs[0];
			// The resisting S1a sum above uses element [1] of each factor array, while this
			// driving sum uses element [0] for the same loads, so the two sides of S1a get
			// different factors. Neither S1a sum contains entries 7 or 26. Entries 22 and 23 are
			// added together before the DrivingMoment call, and no factor multiplies the result,
			// so they enter at full value. The same holds in every driving sum in this method.
			ResultsData.SumMomDrCLRFD_S1a = 
					DrivingMoment(ResultsData.MomXC[0]) * WallStructureRef.Factors.GdEv[0] +
					DrivingMoment(ResultsData.MomYC[0]) * WallStructureRef.Factors.GdEv[0] +
					DrivingMoment(ResultsData.MomXC[1]) * WallStructureRef.Factors.GdDc[0] +
					DrivingMoment(ResultsData.MomYC[1]) * WallStructureRef.Factors.GdDc[0] +
					DrivingMoment(ResultsData.MomXC[2]) * WallStructureRef.Factors.GdEv[0] +
					DrivingMoment(ResultsData.MomYC[2]) * WallStructureRef.Factors.GdEv[0] +
					DrivingMoment(ResultsData.MomXC[8]) * WallStructureRef.Factors.GdEs[0] +
					DrivingMoment(ResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[0] +
					DrivingMoment(ResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[0] +
					DrivingMoment(ResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[0] +
					DrivingMoment(ResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[0] +
					DrivingMoment(ResultsData.MomYC[10]) * WallStructureRef.Factors.GdLl[0] +
					DrivingMoment(ResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[0] +
					DrivingMoment(ResultsData.MomYC[25]) * WallStructureRef.Factors.GdLl[0] +
					DrivingMoment(ResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[0] +
					DrivingMoment(ResultsData.MomYC[11]) * WallStructureRef.Factors.GdEs[0] +
					DrivingMoment(ResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[0] +
					DrivingMoment(ResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[0] +
					DrivingMoment(ResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[0] +
					DrivingMoment(ResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[0] +
					DrivingMoment(ResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[0] +
					DrivingMoment(ResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[0] +
					DrivingMoment(ResultsData.MomXC[22] + ResultsData.MomXC[23]); // IceForcing + Temperature
			//  Strength I-b
			ResultsData.SumMomReCLRFD_S1b =
					ResistingMoment(ResultsData.MomXC[0]) * WallStructureRef.Factors.GdEv[0] +
					ResistingMoment(ResultsData.MomYC[0]) * WallStructureRef.Factors.GdEv[0] +
					ResistingMoment(ResultsData.MomXC[1]) * WallStructureRef.Factors.GdDc[0] +
					ResistingMoment(ResultsData.MomYC[1]) * WallStructureRef.Factors.GdDc[0] +
					ResistingMoment(ResultsData.MomXC[2]) * WallStructureRef.Factors.GdEv[0] +
					ResistingMoment(ResultsData.MomYC[2]) * WallStructureRef.Factors.GdEv[0] +
					ResistingMoment(ResultsData.MomXC[5]) * WallStructureRef.Factors.GdEv[0] +
					ResistingMoment(ResultsData.MomYC[5]) * WallStructureRef.Factors.GdEv[0] +
					ResistingMoment(ResultsData.MomXC[6]) * WallStructureRef.Factors.GdEv[0] +
					ResistingMoment(ResultsData.MomYC[6]) * WallStructureRef.Factors.GdEv[0] +
					ResistingMoment(ResultsData.MomXC[7]) * WallStructureRef.Factors.GdLl[0] + //  *Live Load
					ResistingMoment(ResultsData.MomYC[7]) * WallStructureRef.Factors.GdLl[0] + //  *Live Load
					ResistingMoment(ResultsData.MomXC[26]) * WallStructureRef.Factors.GdLl[0] + //  *Live Load
					ResistingMoment(ResultsData.MomYC[26]) * WallStructureRef.Factors.GdLl[0] + //  *Live Load
					ResistingMoment(ResultsData.MomXC[8]) * WallStructureRef.Factors.GdEs[0] +
					ResistingMoment(ResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[0] +
					ResistingMoment(ResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[0] +
					ResistingMoment(ResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[0] +
					ResistingMoment(ResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[0] + //  *Live Load
					ResistingMoment(ResultsData.MomYC[10]) * WallStructureRef.Factors.GdLl[0] + //  *Live Load
					ResistingMoment(ResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[0] + //  *Live Load
					ResistingMoment(ResultsData.MomYC[25]) * WallStructureRef.Factors.GdLl[0] + //  *Live Load
					ResistingMoment(ResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[0] +
					ResistingMoment(ResultsData.MomYC[11]) * WallStructureRef.Factors.GdEs[0] +
					ResistingMoment(ResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[0] +
					ResistingMoment(ResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[0] +
					ResistingMoment(ResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[0] +
					ResistingMoment(ResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[0] +
					ResistingMoment(ResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[0] +
					ResistingMoment(ResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[0] +
					ResistingMoment(ResultsData.MomXC[24]) * WallStructureRef.Factors.RfPs[0] +
					ResistingMoment(ResultsData.MomYC[24]) * WallStructureRef.Factors.RfPs[0];
			// Strength I-b uses element [0] on both sides, so shared entries get the same factor
			// in the resisting and the driving sum. This driving sum has exactly the S1a driving
			// terms plus the four entry 7 and 26 terms with GdLl[0]. The resisting S1b sum
			// likewise adds entries 7 and 26 to the S1a list, but it swaps every element [1]
			// factor for element [0].
			ResultsData.SumMomDrCLRFD_S1b =
					DrivingMoment(ResultsData.MomXC[0]) * WallStructureRef.Factors.GdEv[0] +
					DrivingMoment(ResultsData.MomYC[0]) * WallStructureRef.Factors.GdEv[0] +
					DrivingMoment(ResultsData.MomXC[1]) * WallStructureRef.Factors.GdDc[0] +
					DrivingMoment(ResultsData.MomYC[1]) * WallStructureRef.Factors.GdDc[0] +
					DrivingMoment(ResultsData.MomXC[2]) * WallStructureRef.Factors.GdEv[0] +
					DrivingMoment(ResultsData.MomYC[2]) * WallStructureRef.Factors.GdEv[0] +
					DrivingMoment(ResultsData.MomXC[7]) * WallStructureRef.Factors.GdLl[0] + //  *Live Load
					DrivingMoment(ResultsData.MomYC[7]) * WallStructureRef.Factors.GdLl[0] + //  *Live Load
					DrivingMoment(ResultsData.MomXC[26]) * WallStructureRef.Factors.GdLl[0] + //  *Live Load
					DrivingMoment(ResultsData.MomYC[26]) * WallStructureRef.Factors.GdLl[0] + //  *Live Load
					DrivingMoment(ResultsData.MomXC[8]) * WallStructureRef.Factors.GdEs[0] +
					DrivingMoment(ResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[0] +					
					DrivingMoment(ResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[0] +
					DrivingMoment(ResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[0] +
					DrivingMoment(ResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[0] + //  *Live Load
					DrivingMoment(ResultsData.MomYC[10]) * WallStructureRef.Factors.GdLl[0] + //  *Live Load
					DrivingMoment(ResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[0] + //  *Live Load
					DrivingMoment(ResultsData.MomYC[25]) * WallStructureRef.Factors.GdLl[0] + //  *Live Load
					DrivingMoment(ResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[0] +
					DrivingMoment(ResultsData.MomYC[11]) * WallStructureRef.Factors.GdEs[0] +					
					DrivingMoment(ResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[0] +
					DrivingMoment(ResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[0] +
					DrivingMoment(ResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[0] +
					DrivingMoment(ResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[0] +					
					DrivingMoment(ResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[0] +
					DrivingMoment(ResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[0] +
					DrivingMoment(ResultsData.MomXC[22] + ResultsData.MomXC[23]);
			//  Service I
			ResultsData.SumMomReCLRFD_Service =
					ResistingMoment(ResultsData.MomXC[0]) * WallStructureRef.Factors.GdEv[4] +
					ResistingMoment(ResultsData.MomYC[0]) * WallStructureRef.Factors.GdEv[4] +
					ResistingMoment(ResultsData.MomXC[1]) * WallStructureRef.Factors.GdDc[4] +
					ResistingMoment(ResultsData.MomYC[1]) * WallStructureRef.Factors.GdDc[4] +
					ResistingMoment(ResultsData.MomXC[2]) * WallStructureRef.Factors.GdEv[4] +
					ResistingMoment(ResultsData.MomYC[2]) * WallStructureRef.Factors.GdEv[4] +
					ResistingMoment(ResultsData.MomXC[5]) * WallStructureRef.Factors.GdEv[4] +
					ResistingMoment(ResultsData.MomYC[5]) * WallStructureRef.Factors.GdEv[4] +
					ResistingMoment(ResultsData.MomXC[6]) * WallStructureRef.Factors.GdEv[4] +
					ResistingMoment(ResultsData.MomYC[6]) * WallStructureRef.Factors.GdEv[4] +
					ResistingMoment(ResultsData.MomXC[7]) * WallStructureRef.Factors.GdLl[4] + //  *Live Load
					ResistingMoment(ResultsData.MomYC[7]) * WallStructureRef.Factors.GdLl[4] + //  *Live Load
					ResistingMoment(ResultsData.MomXC[26]) * WallStructureRef.Factors.GdLl[4] + //  *Live Load
					ResistingMoment(ResultsData.MomYC[26]) * WallStructureRef.Factors.GdLl[4] + //  *Live Load
					ResistingMoment(ResultsData.MomXC[8]) * WallStructureRef.Factors.GdEs[4] +

					ResistingMoment(ResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[4] +
					ResistingMoment(ResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[4] +
					ResistingMoment(ResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[4] +
					ResistingMoment(ResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[4] + //  *Live Load
					ResistingMoment(ResultsData.MomYC[10]) * WallStructureRef.Factors.GdLl[4] + //  *Live Load
					ResistingMoment(ResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[4] + //  *Live Load
					ResistingMoment(ResultsData.MomYC[25]) * WallStructureRef.Factors.GdLl[4] + //  *Live Load
					ResistingMoment(ResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[4] +
					ResistingMoment(ResultsData.MomYC[11]) * WallStructureRef.Factors.GdEs[4] +
					ResistingMoment(ResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[4] +
					ResistingMoment(ResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[4] +
					ResistingMoment(ResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[4] +
					ResistingMoment(ResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[4] +
					ResistingMoment(ResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[4] +
					ResistingMoment(ResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[4] +
					ResistingMoment(ResultsData.MomXC[24]) * WallStructureRef.Factors.RfPs[0] +
					ResistingMoment(ResultsData.MomYC[24]) * WallStructureRef.Factors.RfPs[0];
			ResultsData.SumMomDrCLRFD_Service =
					DrivingMoment(ResultsData.MomXC[0]) * WallStructureRef.Factors.GdEv[4] +
					DrivingMoment(ResultsData.MomYC[0]) * WallStructureRef.Factors.GdEv[4] +
					DrivingMoment(ResultsData.MomXC[1]) * WallStructureRef.Factors.GdDc[4] +
					DrivingMoment(ResultsData.MomYC[1]) * WallStructureRef.Factors.GdDc[4] +
					DrivingMoment(ResultsData.MomXC[2]) * WallStructureRef.Factors.GdEv[4] +
					DrivingMoment(ResultsData.MomYC[2]) * WallStructureRef.Factors.GdEv[4] +
					DrivingMoment(ResultsData.MomXC[7]) * WallStructureRef.Factors.GdLl[4] + //  *Live Load
					DrivingMoment(ResultsData.MomYC[7]) * WallStructureRef.Factors.GdLl[4] + //  *Live Load
					DrivingMoment(ResultsData.MomXC[26]) * WallStructureRef.Factors.GdLl[4] + //  *Live Load
					DrivingMoment(ResultsData.MomYC[26]) * WallStructureRef.Factors.GdLl[4] + //  *Live Load
					DrivingMoment(ResultsData.MomXC[8]) * WallStructureRef.Factors.GdEs[4] +					
					DrivingMoment(ResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[4] +
					DrivingMoment(ResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[4] +
					DrivingMoment(ResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[4] + 
					DrivingMoment(ResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[4] + //  *Live Load
					DrivingMoment(ResultsData.MomYC[10]) * WallStructureRef.Factors.GdLl[4] + //  *Live Load
					DrivingMoment(ResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[4] + //  *Live Load
					DrivingMoment(ResultsData.MomYC[25]) * WallStructureRef.Factors.GdLl[4] + //  *Live Load
					DrivingMoment(ResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[4] +
					DrivingMoment(ResultsData.MomYC[11]) * WallStructureRef.Factors.GdEs[4] +					
					DrivingMoment(ResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[4] +
					DrivingMoment(ResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[4] +
					DrivingMoment(ResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[4] +
					DrivingMoment(ResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[4] +
					DrivingMoment(ResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[4] +
					DrivingMoment(ResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[4] +
					DrivingMoment(ResultsData.MomXC[22] + ResultsData.MomXC[23]);

			// When seismic analysis is off, none of the fields below are assigned, so they keep
			// whatever values the results record already held. Entries 13 and 16 appear only in
			// this block. Resisting terms here read only MomYC and MomY, while the driving terms
			// mix MomYC and MomXC. Elements [2] and [3] of the factor arrays replace the static
			// indices, and entry 24 takes RfPs[1] in the total, Pae and S1b resisting sums.
			if (WallStructureRef.Seismic.SeismicOn)
			{
				//  Strength I SEISMIC - Pae Only
				ResultsData.SumMomReCSLRFD_S1a =
					ResistingMoment(ResultsData.MomYC[0]) * k * WallStructureRef.Factors.GdEv[3] +
					ResistingMoment(ResultsData.MomYC[1]) * k * WallStructureRef.Factors.GdDc[3] +
					ResistingMoment(ResultsData.MomYC[2]) * k * WallStructureRef.Factors.GdEv[3] +
					ResistingMoment(ResultsData.MomYC[5]) * k * WallStructureRef.Factors.GdEv[3] +
					ResistingMoment(ResultsData.MomYC[6]) * k * WallStructureRef.Factors.GdEv[3] +
					ResistingMoment(ResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[3] +
					ResistingMoment(ResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[2] +
					ResistingMoment(ResultsData.MomYC[10]) * WallStructureRef.Factors.GdLl[2] +
					ResistingMoment(ResultsData.MomYC[25]) * WallStructureRef.Factors.GdLl[2] +
					ResistingMoment(ResultsData.MomYC[11]) * WallStructureRef.Factors.GdEs[2] +
					ResistingMoment(ResultsData.MomYC[13]) * WallStructureRef.Factors.GdDc[2] +
					ResistingMoment(ResultsData.MomYC[16]) * WallStructureRef.Factors.GdEh[2] +
					ResistingMoment(ResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[3] +
					ResistingMoment(ResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[3] +
					ResistingMoment(ResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[3] +
					ResistingMoment(ResultsData.MomYC[24]) * WallStructureRef.Factors.RfPs[1];
				// Same entry list as the total seismic resisting sum just above, with two
				// differences. Entry 8 takes GdEs[2] instead of GdEs[3]. Entry 13 enters at half
				// weight, read from MomY, with GdDc[3]. For example, a ResistingMoment value of 40
				// for entry 13 with GdDc[3] of 1.0 adds 20 here.
				ResultsData.SumMomReCSLRFD_Pae_S1a = ResistingMoment(ResultsData.MomYC[0]) * k * WallStructureRef.Factors.GdEv[3] +
					ResistingMoment(ResultsData.MomYC[1]) * k * WallStructureRef.Factors.GdDc[3] +
					ResistingMoment(ResultsData.MomYC[2]) * k * WallStructureRef.Factors.GdEv[3] +
					ResistingMoment(ResultsData.MomYC[5]) * k * WallStructureRef.Factors.GdEv[3] +
					ResistingMoment(ResultsData.MomYC[6]) * k * WallStructureRef.Factors.GdEv[3] +
					ResistingMoment(ResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[2] +
					ResistingMoment(ResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[2] +
					ResistingMoment(ResultsData.MomYC[10]) * WallStructureRef.Factors.GdLl[2] +
					ResistingMoment(ResultsData.MomYC[25]) * WallStructureRef.Factors.GdLl[2] +
					ResistingMoment(ResultsData.MomYC[11]) * WallStructureRef.Factors.GdEs[2] +
					0.5 * ResistingMoment(ResultsData.MomY[13]) * WallStructureRef.Factors.GdDc[3] +
					ResistingMoment(ResultsData.MomYC[16]) * WallStructureRef.Factors.GdEh[2] +
					ResistingMoment(ResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[3] +
					ResistingMoment(ResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[3] +
					ResistingMoment(ResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[3] +
					ResistingMoment(ResultsData.MomYC[24]) * WallStructureRef.Factors.RfPs[1];
				// 2.2.3.d
				if (ResistingMoment(ResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[0] > ResistingMoment(ResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[2] + 0.50 * ResistingMoment(ResultsData.MomYC[16]) * WallStructureRef.Factors.GdEh[2])
				{
					// The test above compares entry 9 scaled by GdEh[0] with entry 9 scaled by
					// GdEh[2] plus half of entry 16 scaled by GdEh[2]; this branch runs only when
					// the first is strictly larger. Example: entry 9 at 100, GdEh[0] at 1.5,
					// GdEh[2] at 1.0 and entry 16 at 80 give 150 against 140, so this branch adds
					// 150 for that part. All the other terms match the else branch.
					ResultsData.SumMomReCSLRFD_Pir_S1a = ResistingMoment(ResultsData.MomYC[0]) * k * WallStructureRef.Factors.GdEv[3] +
					ResistingMoment(ResultsData.MomYC[1]) * k * WallStructureRef.Factors.GdDc[3] +
					ResistingMoment(ResultsData.MomYC[2]) * k * WallStructureRef.Factors.GdEv[3] +
					ResistingMoment(ResultsData.MomYC[5]) * k * WallStructureRef.Factors.GdEv[3] +
					ResistingMoment(ResultsData.MomYC[6]) * k * WallStructureRef.Factors.GdEv[3] +
					ResistingMoment(ResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[2] +
					ResistingMoment(ResultsData.MomYC[10]) * WallStructureRef.Factors.GdLl[2] +
					ResistingMoment(ResultsData.MomYC[25]) * WallStructureRef.Factors.GdLl[2] +
					ResistingMoment(ResultsData.MomYC[11]) * WallStructureRef.Factors.GdEs[2] +
					ResistingMoment(ResultsData.MomYC[13]) * WallStructureRef.Factors.GdDc[3] +
					ResistingMoment(ResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[0] + //  Pir ONLY FOR THIS QUERY
					ResistingMoment(ResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[3] +
					ResistingMoment(ResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[3] +
					ResistingMoment(ResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[3] +
					ResistingMoment(ResultsData.MomYC[24]) * WallStructureRef.Factors.GdEh[3];
				}
				else
				{
					// Taken when the grouped value is larger or the two are equal. The grouped
					// term is the right side of the test, so the Pir resisting sum always holds
					// the larger of the two candidates. Entry 16 never appears here at full
					// weight, only as half of it inside the group.
					ResultsData.SumMomReCSLRFD_Pir_S1a = ResistingMoment(ResultsData.MomYC[0]) * k * WallStructureRef.Factors.GdEv[3] +
					ResistingMoment(ResultsData.MomYC[1]) * k * WallStructureRef.Factors.GdDc[3] +
					ResistingMoment(ResultsData.MomYC[2]) * k * WallStructureRef.Factors.GdEv[3] +
					ResistingMoment(ResultsData.MomYC[5]) * k * WallStructureRef.Factors.GdEv[3] +
					ResistingMoment(ResultsData.MomYC[6]) * k * WallStructureRef.Factors.GdEv[3] +
					ResistingMoment(ResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[2] +
					ResistingMoment(ResultsData.MomYC[10]) * WallStructureRef.Factors.GdLl[2] +
					ResistingMoment(ResultsData.MomYC[25]) * WallStructureRef.Factors.GdLl[2] +
					ResistingMoment(ResultsData.MomYC[11]) * WallStructureRef.Factors.GdEs[2] +
					ResistingMoment(ResultsData.MomYC[13]) * WallStructureRef.Factors.GdDc[3] +
					(ResistingMoment(ResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[2] +
					0.50 * ResistingMoment(ResultsData.MomY[16]) * WallStructureRef.Factors.GdEh[2]) +
					ResistingMoment(ResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[3] +
					ResistingMoment(ResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[3] +
					ResistingMoment(ResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[3] +
					ResistingMoment(ResultsData.MomYC[24]) * WallStructureRef.Factors.GdEh[3];
				}
				//  Strength I SEISMIC - Total Driving Moments Either Pae OR Pir only
				ResultsData.SumMomDrCSLRFD_S1a =
					DrivingMoment(ResultsData.MomYC[0]) * k * WallStructureRef.Factors.GdEv[3] +
					DrivingMoment(ResultsData.MomYC[1]) * k * WallStructureRef.Factors.GdDc[3] +
					DrivingMoment(ResultsData.MomYC[2]) * k * WallStructureRef.Factors.GdEv[3] +
					DrivingMoment(ResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[3] +
					DrivingMoment(ResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[2] +
					DrivingMoment(ResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
					DrivingMoment(ResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
					DrivingMoment(ResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[2] +
					DrivingMoment(ResultsData.MomYC[13]) * WallStructureRef.Factors.GdDc[2] +                    
					DrivingMoment(ResultsData.MomYC[16]) * WallStructureRef.Factors.GdEh[2] +
					DrivingMoment(ResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[3] +
					DrivingMoment(ResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[3] +
					DrivingMoment(ResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[3] +
					DrivingMoment(ResultsData.MomXC[22] + ResultsData.MomXC[23]);
				// Unlike the total seismic driving sum, this Pae driving sum leaves out entries 0,
				// 1, 2 and 8, so k plays no part in it. It reads entries 16, 18, 19 and 21 from
				// MomXC rather than MomYC, and entry 13 enters at half weight with GdDc[2].
				ResultsData.SumMomDrCSLRFD_Pae_S1a =
					DrivingMoment(ResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[2] +
					DrivingMoment(ResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
					DrivingMoment(ResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
					DrivingMoment(ResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[2] +
					0.50 * DrivingMoment(ResultsData.MomX[13]) * WallStructureRef.Factors.GdDc[2] +
					DrivingMoment(ResultsData.MomXC[16]) * WallStructureRef.Factors.GdEh[2] +
					DrivingMoment(ResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[3] +
					DrivingMoment(ResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[3] +
					DrivingMoment(ResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[3] +
					DrivingMoment(ResultsData.MomXC[22] + ResultsData.MomXC[23]);

				// Same comparison as the resisting Pir test, but made on driving values from
				// MomXC. If entry 9 with GdEh[0] exceeds entry 9 with GdEh[2] plus half of entry
				// 16 with GdEh[2], the first value is used; a tie falls to the else branch.
				if (DrivingMoment(ResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[0] > DrivingMoment(ResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[2] + 0.50 * DrivingMoment(ResultsData.MomXC[16]) * WallStructureRef.Factors.GdEh[2])
				{
					// First half of the Pir driving sum when the GdEh[0] value wins. Like the Pae
					// driving sum, it leaves out entries 0, 1, 2 and 8. Entry 16 is absent
					// entirely in this branch.
					ResultsData.SumMomDrCSLRFD_Pir_S1a =
										DrivingMoment(ResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
										DrivingMoment(ResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
										DrivingMoment(ResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[2] +
										DrivingMoment(ResultsData.MomXC[13]) * WallStructureRef.Factors.GdDc[3] +
										DrivingMoment(ResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[0];
					// Adds entries 18, 19 and 21 and the combined entries 22 and 23 to the partial
					// sum assigned just above. It must stay after that assignment because it reads
					// the field back; placed first, it would add to a stale value.
					ResultsData.SumMomDrCSLRFD_Pir_S1a = ResultsData.SumMomDrCSLRFD_Pir_S1a + DrivingMoment(ResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[3] +
					DrivingMoment(ResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[3] +
					DrivingMoment(ResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[3] +
					DrivingMoment(ResultsData.MomXC[22] + ResultsData.MomXC[23]);
				}
				else
                {
					// Else branch. Example: a DrivingMoment of 120 for entry 9 with GdEh[0] at 1.5
					// gives 180. With GdEh[2] at 1.0 and entry 16 at 160, the grouped value is 120
					// plus 80, or 200, which is larger, so 200 goes into the partial sum.
					ResultsData.SumMomDrCSLRFD_Pir_S1a =
										DrivingMoment(ResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
										DrivingMoment(ResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
										DrivingMoment(ResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[2] +
										DrivingMoment(ResultsData.MomXC[13]) * WallStructureRef.Factors.GdDc[3] +
										(DrivingMoment(ResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[2] +
										0.50 * DrivingMoment(ResultsData.MomX[16]) * WallStructureRef.Factors.GdEh[2]);
					// Completes the sum the same way as the first branch, so the two branches
					// differ only in the entry 9 and 16 term.
					ResultsData.SumMomDrCSLRFD_Pir_S1a = ResultsData.SumMomDrCSLRFD_Pir_S1a + DrivingMoment(ResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[3] +
					DrivingMoment(ResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[3] +
					DrivingMoment(ResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[3] +
					DrivingMoment(ResultsData.MomXC[22] + ResultsData.MomXC[23]);
				}

				//  Strength I
				ResultsData.SumMomReCSLRFD_S1b =
					ResistingMoment(ResultsData.MomYC[0]) * k * WallStructureRef.Factors.GdDc[2] +
					ResistingMoment(ResultsData.MomYC[1]) * k * WallStructureRef.Factors.GdDc[2] +
					ResistingMoment(ResultsData.MomYC[2]) * k * WallStructureRef.Factors.GdEv[2] +
					ResistingMoment(ResultsData.MomYC[5]) * k * WallStructureRef.Factors.GdEv[2] +
					ResistingMoment(ResultsData.MomYC[6]) * k * WallStructureRef.Factors.GdEv[2] +
					ResistingMoment(ResultsData.MomYC[7]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
					ResistingMoment(ResultsData.MomYC[26]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
					ResistingMoment(ResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[2] +
					ResistingMoment(ResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[2] +
					ResistingMoment(ResultsData.MomYC[10]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
					ResistingMoment(ResultsData.MomYC[25]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
					ResistingMoment(ResultsData.MomYC[11]) * WallStructureRef.Factors.GdEs[2] +
					ResistingMoment(ResultsData.MomYC[13]) * WallStructureRef.Factors.GdDc[2] +
					ResistingMoment(ResultsData.MomYC[16]) * WallStructureRef.Factors.GdEh[2] +
					ResistingMoment(ResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[2] +
					ResistingMoment(ResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[2] +
					ResistingMoment(ResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[2] +
					ResistingMoment(ResultsData.MomYC[24]) * WallStructureRef.Factors.RfPs[1];
				// Seismic Strength I-b, driving side. It adds the live-load entries 7 and 26 from
				// MomYC and uses element [2] where the S1a seismic driving sum used [3] for
				// entries 18, 19 and 21. Here k still scales only entries 0, 1 and 2; on the
				// resisting side above it also scales 5 and 6, while entries 7 and 26 stay
				// unscaled on both sides.
				ResultsData.SumMomDrCSLRFD_S1b =
					DrivingMoment(ResultsData.MomYC[0]) * k * WallStructureRef.Factors.GdDc[2] +
					DrivingMoment(ResultsData.MomYC[1]) * k * WallStructureRef.Factors.GdDc[2] +
					DrivingMoment(ResultsData.MomYC[2]) * k * WallStructureRef.Factors.GdEv[2] +
					DrivingMoment(ResultsData.MomYC[7]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
					DrivingMoment(ResultsData.MomYC[26]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
					DrivingMoment(ResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[2] +
					DrivingMoment(ResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[2] +
					DrivingMoment(ResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
					DrivingMoment(ResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
					DrivingMoment(ResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[2] +
					DrivingMoment(ResultsData.MomYC[13]) * WallStructureRef.Factors.GdDc[2] +                    
					DrivingMoment(ResultsData.MomYC[16]) * WallStructureRef.Factors.GdEh[2] +
					DrivingMoment(ResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[2] +
					DrivingMoment(ResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[2] +
					DrivingMoment(ResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[2] +
					DrivingMoment(ResultsData.MomXC[22] + ResultsData.MomXC[23]);

				// Same entries and sources as the S1a Pae driving sum; only entries 18, 19 and 21
				// switch from element [3] to element [2]. Entry 13 again enters at half weight.
				ResultsData.SumMomDrCSLRFD_Pae_S1b =
					DrivingMoment(ResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[2] +
					DrivingMoment(ResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
					DrivingMoment(ResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
					DrivingMoment(ResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[2] +
					0.50 * DrivingMoment(ResultsData.MomX[13]) * WallStructureRef.Factors.GdDc[2] +
					DrivingMoment(ResultsData.MomXC[16]) * WallStructureRef.Factors.GdEh[2] +
					DrivingMoment(ResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[2] +
					DrivingMoment(ResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[2] +
					DrivingMoment(ResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[2] +
					DrivingMoment(ResultsData.MomXC[22] + ResultsData.MomXC[23]);
				// The same expression as the S1a Pir test, so for any given inputs both Pir
				// driving sums take the same branch. Changing one test without the other would
				// make the S1a and S1b Pir sums use different entry 9 and 16 terms.
				if (DrivingMoment(ResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[0] > DrivingMoment(ResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[2] + 0.50 * DrivingMoment(ResultsData.MomXC[16]) * WallStructureRef.Factors.GdEh[2])
				{
					// Built in a single statement rather than two steps. Entries 13, 18, 19 and 21
					// take element [2], where the S1a Pir driving sum took [3]. The winning entry
					// 9 value with GdEh[0] stands in for the grouped term.
					ResultsData.SumMomDrCSLRFD_Pir_S1b =
					DrivingMoment(ResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
					DrivingMoment(ResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
					DrivingMoment(ResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[2] +
					DrivingMoment(ResultsData.MomXC[13]) * WallStructureRef.Factors.GdDc[2] +
					DrivingMoment(ResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[0] +
					DrivingMoment(ResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[2] +
					DrivingMoment(ResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[2] +
					DrivingMoment(ResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[2] +
					DrivingMoment(ResultsData.MomXC[22] + ResultsData.MomXC[23]);
				}
				else
                {
					// Else branch, also taken on a tie. It matches the first branch term for term
					// except that entry 9 with GdEh[2] plus half of entry 16 with GdEh[2] replaces
					// the GdEh[0] value.
					ResultsData.SumMomDrCSLRFD_Pir_S1b =
					DrivingMoment(ResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
					DrivingMoment(ResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[2] + //  *Live Load
					DrivingMoment(ResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[2] +
					DrivingMoment(ResultsData.MomXC[13]) * WallStructureRef.Factors.GdDc[2] +
					(DrivingMoment(ResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[2] +
					0.50 * DrivingMoment(ResultsData.MomX[16]) * WallStructureRef.Factors.GdEh[2]) +
					DrivingMoment(ResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[2] +
					DrivingMoment(ResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[2] +
					DrivingMoment(ResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[2] +
					DrivingMoment(ResultsData.MomXC[22] + ResultsData.MomXC[23]);
				}
			}
		}
	}
}

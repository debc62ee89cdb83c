using System.Windows.Forms;


namespace CydaZo
{
	public partial class GravityAASHTOLRFDDesign: GravityAASHTO96
	{
        /// <summary>
        /// Totals the factored resisting and driving moments about the centre of the wall base and
        /// stores them on the results object for the stability checks. It covers strength case S1a,
        /// strength case S1b and service, plus the earthquake cases when seismic loading is on.
        /// Each load component is a MomXC/MomYC entry at a fixed index. The same index always means
        /// the same component (0 soil over heel, 1 footing/key, 2 blocks, 9 lateral earth, 24 pile
        /// module and so on), so the indices here must match whatever fills those arrays.
        /// </summary>
        private void SumMomentsAtCenterOfBase()
		{
                // Every sum below is written into this one object. When seismic loading is off,
                // the earthquake fields are not assigned here and keep whatever values they
                // already held.
                Results pResultsData = Routines.Routines.GetResultsData((WallStructure)WallStructureRef);

                // Hollow units take only 80% of the soil-over-heel moment. For example, a
                // resisting moment of 100 with GdEv[1] of 1.0 adds 80 instead of 100 for each of X
                // and Y.
                if (WallStructureRef.WallBlocks[0].HollowUnit == true)
                    pResultsData.SumMomReCLRFD_S1a = ResistingMoment(pResultsData.MomXC[0]) * 0.8 * WallStructureRef.Factors.GdEv[1] + ResistingMoment(pResultsData.MomYC[0]) * 0.8 * WallStructureRef.Factors.GdEv[1]; //Soil Over Heel
                else
                    pResultsData.SumMomReCLRFD_S1a = ResistingMoment(pResultsData.MomXC[0]) * WallStructureRef.Factors.GdEv[1] + ResistingMoment(pResultsData.MomYC[0]) * WallStructureRef.Factors.GdEv[1]; //Soil Over Heel

                // This uses += and so must follow the hollow-unit branch above, which sets the
                // starting value. S1a resisting takes index 1 of GdEv and GdDc for the gravity
                // parts, while the S1a driving sum takes index 0.
                pResultsData.SumMomReCLRFD_S1a +=
                        ResistingMoment(pResultsData.MomXC[1]) * WallStructureRef.Factors.GdDc[1] + ResistingMoment(pResultsData.MomYC[1]) * WallStructureRef.Factors.GdDc[1] + //Footing(s) and/or Key
						ResistingMoment(pResultsData.MomXC[2]) * WallStructureRef.Factors.GdEv[1] + ResistingMoment(pResultsData.MomYC[2]) * WallStructureRef.Factors.GdEv[1] + //Concrete Block/Brick
						ResistingMoment(pResultsData.MomXC[5]) * WallStructureRef.Factors.GdEv[1] + ResistingMoment(pResultsData.MomYC[5]) * WallStructureRef.Factors.GdEv[1] + //Portion of Cap Block
						ResistingMoment(pResultsData.MomXC[6]) * WallStructureRef.Factors.GdEv[1] + ResistingMoment(pResultsData.MomYC[6]) * WallStructureRef.Factors.GdEv[1] + //Earth Over Heel
						ResistingMoment(pResultsData.MomXC[8]) * WallStructureRef.Factors.GdEs[0] + ResistingMoment(pResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[0] + //Ws, Due to Soil
						ResistingMoment(pResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[0] + ResistingMoment(pResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[0] + //Pa, Due to Lateral Earth
						ResistingMoment(pResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[0] + ResistingMoment(pResultsData.MomYC[10]) * WallStructureRef.Factors.GdLl[0] + //Pa, Due to Live Load Surcharge
						ResistingMoment(pResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[0] + ResistingMoment(pResultsData.MomYC[25]) * WallStructureRef.Factors.GdLl[0] + //Pd, Due to Live Load Surcharge
						ResistingMoment(pResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[0] + ResistingMoment(pResultsData.MomYC[11]) * WallStructureRef.Factors.GdEs[0] + //Pa, Due to Surcharge Load
                        ResistingMoment(pResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[1] + ResistingMoment(pResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[1] + //Pv (Capblock)
                        ResistingMoment(pResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[0] + ResistingMoment(pResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[0] + //Pv (Blocks)
                        ResistingMoment(pResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[1] + ResistingMoment(pResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[1] + //SW APPROX RIGID PLINTH
						ResistingMoment(pResultsData.MomXC[24]) * WallStructureRef.Factors.RfPs[0] + ResistingMoment(pResultsData.MomYC[24]) * WallStructureRef.Factors.RfPs[0]; //Mypp (WALL MODULE WITH PILES)

				// The S1a driving sum has no cap block (5) or earth over heel (6) terms. The pile
				// terms 22 and 23 are added together before DrivingMoment and carry no load
				// factor.
				pResultsData.SumMomDrCLRFD_S1a = 
						DrivingMoment(pResultsData.MomXC[0]) * WallStructureRef.Factors.GdEv[0] + DrivingMoment(pResultsData.MomYC[0]) * WallStructureRef.Factors.GdEv[0] + //Soil Over Heel
						DrivingMoment(pResultsData.MomXC[1]) * WallStructureRef.Factors.GdDc[0] + DrivingMoment(pResultsData.MomYC[1]) * WallStructureRef.Factors.GdDc[0] + //Footing(s) and/or Key
						DrivingMoment(pResultsData.MomXC[2]) * WallStructureRef.Factors.GdEv[0] + DrivingMoment(pResultsData.MomYC[2]) * WallStructureRef.Factors.GdEv[0] + //Concrete Block/Brick
						DrivingMoment(pResultsData.MomXC[8]) * WallStructureRef.Factors.GdEs[1] + DrivingMoment(pResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[1] + //Ws, Due to Soil
						DrivingMoment(pResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[0] + DrivingMoment(pResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[0] + //Pa, Due to Lateral Earth
						DrivingMoment(pResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[0] + DrivingMoment(pResultsData.MomYC[10]) * WallStructureRef.Factors.GdLl[0] + //Pa, Due to Live Load Surcharge
						DrivingMoment(pResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[0] + DrivingMoment(pResultsData.MomYC[25]) * WallStructureRef.Factors.GdLl[0] + //Pd, Due to Live Load Surcharge
						DrivingMoment(pResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[0] + DrivingMoment(pResultsData.MomYC[11]) * WallStructureRef.Factors.GdEs[0] + //Pa, Due to Surcharge Load
						DrivingMoment(pResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[1] + DrivingMoment(pResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[1] + //Pv (Capblock)dummy
						DrivingMoment(pResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[0] + DrivingMoment(pResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[0] + //Pv (Blocks)
						DrivingMoment(pResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[1] + DrivingMoment(pResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[1] + //SW APPROX RIGID PLINTH dummy
						DrivingMoment(pResultsData.MomXC[22] + pResultsData.MomXC[23]); //Mypp (Pile Wall only) dummy

				// S1b uses index 0 of GdEv and GdDc on both the resisting and the driving side.
				// Unlike S1a, it also includes the Pd over-heel terms at indices 7 and 26,
				// factored by GdLl[0].
				pResultsData.SumMomReCLRFD_S1b = 
						ResistingMoment(pResultsData.MomXC[0]) * WallStructureRef.Factors.GdEv[0] + ResistingMoment(pResultsData.MomYC[0]) * WallStructureRef.Factors.GdEv[0] + //Soil Over Heel
						ResistingMoment(pResultsData.MomXC[1]) * WallStructureRef.Factors.GdDc[0] + ResistingMoment(pResultsData.MomYC[1]) * WallStructureRef.Factors.GdDc[0] + //Footing(s) and/or Key
						ResistingMoment(pResultsData.MomXC[2]) * WallStructureRef.Factors.GdEv[0] + ResistingMoment(pResultsData.MomYC[2]) * WallStructureRef.Factors.GdEv[0] + //Concrete Block/Brick
						ResistingMoment(pResultsData.MomXC[5]) * WallStructureRef.Factors.GdEv[0] + ResistingMoment(pResultsData.MomYC[5]) * WallStructureRef.Factors.GdEv[0] + //Portion of Cap Block
						ResistingMoment(pResultsData.MomXC[6]) * WallStructureRef.Factors.GdEv[0] + ResistingMoment(pResultsData.MomYC[6]) * WallStructureRef.Factors.GdEv[0] + //Earth Over Heel
						ResistingMoment(pResultsData.MomXC[7]) * WallStructureRef.Factors.GdLl[0] + ResistingMoment(pResultsData.MomYC[7]) * WallStructureRef.Factors.GdLl[0] + //Pd (Earth Over Heel)
						ResistingMoment(pResultsData.MomXC[26]) * WallStructureRef.Factors.GdLl[0] + ResistingMoment(pResultsData.MomYC[26]) * WallStructureRef.Factors.GdLl[0] + //Pd (Earth Over Heel)
						ResistingMoment(pResultsData.MomXC[8]) * WallStructureRef.Factors.GdEs[0] + ResistingMoment(pResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[0] + //Ws, Due to Soil
						ResistingMoment(pResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[0] + ResistingMoment(pResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[0] + //Pa, Due to Lateral Earth
						ResistingMoment(pResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[0] + ResistingMoment(pResultsData.MomYC[10]) * WallStructureRef.Factors.GdLl[0] + //Pa, Due to Live Load Surcharge
						ResistingMoment(pResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[0] + ResistingMoment(pResultsData.MomYC[25]) * WallStructureRef.Factors.GdLl[0] + //Pd, Due to Live Load Surcharge
						ResistingMoment(pResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[0] + ResistingMoment(pResultsData.MomYC[11]) * WallStructureRef.Factors.GdEs[0] + //Pa, Due to Surcharge Load
                        ResistingMoment(pResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[0] + ResistingMoment(pResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[0] + //Pv (Capblock)
                        ResistingMoment(pResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[0] + ResistingMoment(pResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[0] + //Pv (Blocks)
                        ResistingMoment(pResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[0] + ResistingMoment(pResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[0] + //SW APPROX RIGID PLINTH
						ResistingMoment(pResultsData.MomXC[24]) * WallStructureRef.Factors.RfPs[0] + ResistingMoment(pResultsData.MomYC[24]) * WallStructureRef.Factors.RfPs[0]; //Mypp (WALL MODULE WITH PILES)

				// This mirrors the S1b resisting set without the cap block and earth over heel
				// terms. The pile sum 22+23 is again unfactored.
				pResultsData.SumMomDrCLRFD_S1b = 
						DrivingMoment(pResultsData.MomXC[0]) * WallStructureRef.Factors.GdEv[0] + DrivingMoment(pResultsData.MomYC[0]) * WallStructureRef.Factors.GdEv[0] + //Soil Over Heel
						DrivingMoment(pResultsData.MomXC[1]) * WallStructureRef.Factors.GdDc[0] + DrivingMoment(pResultsData.MomYC[1]) * WallStructureRef.Factors.GdDc[0] + //Footing(s) and/or Key
						DrivingMoment(pResultsData.MomXC[2]) * WallStructureRef.Factors.GdEv[0] + DrivingMoment(pResultsData.MomYC[2]) * WallStructureRef.Factors.GdEv[0] + //Concrete Block/Brick
						DrivingMoment(pResultsData.MomXC[7]) * WallStructureRef.Factors.GdLl[0] + DrivingMoment(pResultsData.MomYC[7]) * WallStructureRef.Factors.GdLl[0] + //Pd (Earth Over Heel)
						DrivingMoment(pResultsData.MomXC[26]) * WallStructureRef.Factors.GdLl[0] + DrivingMoment(pResultsData.MomYC[26]) * WallStructureRef.Factors.GdLl[0] + //Pd (Earth Over Heel)
						DrivingMoment(pResultsData.MomXC[8]) * WallStructureRef.Factors.GdEs[0] + DrivingMoment(pResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[0] + //Ws, Due to Soil
						DrivingMoment(pResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[0] + DrivingMoment(pResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[0] + //Pa, Due to Lateral Earth
						DrivingMoment(pResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[0] + DrivingMoment(pResultsData.MomYC[10]) * WallStructureRef.Factors.GdLl[0] + //Pa, Due to Live Load Surcharge
						DrivingMoment(pResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[0] + DrivingMoment(pResultsData.MomYC[25]) * WallStructureRef.Factors.GdLl[0] + //Pd, Due to Live Load Surcharge
						DrivingMoment(pResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[0] + DrivingMoment(pResultsData.MomYC[11]) * WallStructureRef.Factors.GdEs[0] + //Pa, Due to Surcharge Load
						DrivingMoment(pResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[0] + DrivingMoment(pResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[0] + //Pv (Capblock)dummy
						DrivingMoment(pResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[0] + DrivingMoment(pResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[0] + //Pv (Blocks)
						DrivingMoment(pResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[0] + DrivingMoment(pResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[0] + //SW APPROX RIGID PLINTH dummy
						DrivingMoment(pResultsData.MomXC[22] + pResultsData.MomXC[23]); //Mypp (Pile Wall only) dummy

				// The service case uses index 4 of every load-factor array. The exception is the
				// pile module term, which stays on RfPs[0] like the strength cases.
				pResultsData.SumMomReCLRFD_Service = 
						ResistingMoment(pResultsData.MomXC[0]) * WallStructureRef.Factors.GdEv[4] + ResistingMoment(pResultsData.MomYC[0]) * WallStructureRef.Factors.GdEv[4] + //Soil Over Heel
						ResistingMoment(pResultsData.MomXC[1]) * WallStructureRef.Factors.GdDc[4] + ResistingMoment(pResultsData.MomYC[1]) * WallStructureRef.Factors.GdDc[4] + //Footing(s) and/or Key
						ResistingMoment(pResultsData.MomXC[2]) * WallStructureRef.Factors.GdEv[4] + ResistingMoment(pResultsData.MomYC[2]) * WallStructureRef.Factors.GdEv[4] + //Concrete Block/Brick
						ResistingMoment(pResultsData.MomXC[5]) * WallStructureRef.Factors.GdEv[4] + ResistingMoment(pResultsData.MomYC[5]) * WallStructureRef.Factors.GdEv[4] + //Portion of Cap Block
						ResistingMoment(pResultsData.MomXC[6]) * WallStructureRef.Factors.GdEv[4] + ResistingMoment(pResultsData.MomYC[6]) * WallStructureRef.Factors.GdEv[4] + //Earth Over Heel
						ResistingMoment(pResultsData.MomXC[7]) * WallStructureRef.Factors.GdLl[4] + ResistingMoment(pResultsData.MomYC[7]) * WallStructureRef.Factors.GdLl[4] + //Pd (Earth Over Heel)
						ResistingMoment(pResultsData.MomXC[26]) * WallStructureRef.Factors.GdLl[4] + ResistingMoment(pResultsData.MomYC[26]) * WallStructureRef.Factors.GdLl[4] + //Pd (Earth Over Heel)
						ResistingMoment(pResultsData.MomXC[8]) * WallStructureRef.Factors.GdEs[4] + ResistingMoment(pResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[4] + //Ws, Due to Soil
						ResistingMoment(pResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[4] + ResistingMoment(pResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[4] + //Pa, Due to Lateral Earth
						ResistingMoment(pResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[4] + ResistingMoment(pResultsData.MomYC[10]) * WallStructureRef.Factors.GdLl[4] + //Pa, Due to Live Load Surcharge
						ResistingMoment(pResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[4] + ResistingMoment(pResultsData.MomYC[25]) * WallStructureRef.Factors.GdLl[4] + //Pd, Due to Live Load Surcharge
						ResistingMoment(pResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[4] + ResistingMoment(pResultsData.MomYC[11]) * WallStructureRef.Factors.GdEs[4] + //Pa, Due to Surcharge Load
                        ResistingMoment(pResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[4] + ResistingMoment(pResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[4] + //Pv (Capblock)
                        ResistingMoment(pResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[4] + ResistingMoment(pResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[4] + //Pv (Blocks)
                        ResistingMoment(pResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[4] + ResistingMoment(pResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[4] + //SW APPROX RIGID PLINTH
						ResistingMoment(pResultsData.MomXC[24]) * WallStructureRef.Factors.RfPs[0] + ResistingMoment(pResultsData.MomYC[24]) * WallStructureRef.Factors.RfPs[0]; //Mypp (WALL MODULE WITH PILES)

				// This is the service driving sum, with the same component list as the S1b driving
				// sum but with index 4 factors.
				pResultsData.SumMomDrCLRFD_Service = 
						DrivingMoment(pResultsData.MomXC[0]) * WallStructureRef.Factors.GdEv[4] + DrivingMoment(pResultsData.MomYC[0]) * WallStructureRef.Factors.GdEv[4] + //Soil Over Heel
						DrivingMoment(pResultsData.MomXC[1]) * WallStructureRef.Factors.GdDc[4] + DrivingMoment(pResultsData.MomYC[1]) * WallStructureRef.Factors.GdDc[4] + //Footing(s) and/or Key
						DrivingMoment(pResultsData.MomXC[2]) * WallStructureRef.Factors.GdEv[4] + DrivingMoment(pResultsData.MomYC[2]) * WallStructureRef.Factors.GdEv[4] + //Concrete Block/Brick
						DrivingMoment(pResultsData.MomXC[7]) * WallStructureRef.Factors.GdLl[4] + DrivingMoment(pResultsData.MomYC[7]) * WallStructureRef.Factors.GdLl[4] + //Pd (Earth Over Heel)
						DrivingMoment(pResultsData.MomXC[26]) * WallStructureRef.Factors.GdLl[4] + DrivingMoment(pResultsData.MomYC[26]) * WallStructureRef.Factors.GdLl[4] + //Pd (Earth Over Heel)
						DrivingMoment(pResultsData.MomXC[8]) * WallStructureRef.Factors.GdEs[4] + DrivingMoment(pResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[4] + //Ws, Due to Soil
						DrivingMoment(pResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[4] + DrivingMoment(pResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[4] + //Pa, Due to Lateral Earth
						DrivingMoment(pResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[4] + DrivingMoment(pResultsData.MomYC[10]) * WallStructureRef.Factors.GdLl[4] + //Pa, Due to Live Load Surcharge
						DrivingMoment(pResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[4] + DrivingMoment(pResultsData.MomYC[25]) * WallStructureRef.Factors.GdLl[4] + //Pd, Due to Live Load Surcharge
						DrivingMoment(pResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[4] + DrivingMoment(pResultsData.MomYC[11]) * WallStructureRef.Factors.GdEs[4] + //Pa, Due to Surcharge Load
						DrivingMoment(pResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[4] + DrivingMoment(pResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[4] + //Pv (Capblock)dummy
						DrivingMoment(pResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[4] + DrivingMoment(pResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[4] + //Pv (Blocks)
						DrivingMoment(pResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[4] + DrivingMoment(pResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[4] + //SW APPROX RIGID PLINTH dummy
						DrivingMoment(pResultsData.MomXC[22] + pResultsData.MomXC[23]); //Mypp (Pile Wall only) dummy


                // The earthquake sums use only the Y moments (MomYC) for the resisting side and
                // mostly the X moments (MomXC) for the driving side, unlike the static cases,
                // which add both.
                if (WallStructureRef.Seismic.SeismicOn == true)
				{

					// This reduces the gravity components for vertical seismic acceleration. For
					// example, FKvext of 0.1 gives a factor of 0.9.
					double FKFac = 1.0f;
					// FKFac scales only soil over heel, footing/key, blocks, cap block and earth
					// over heel (indices 0, 1, 2, 5, 6). Lateral, surcharge and pile terms are not
					// reduced.
					FKFac = 1.0 - WallStructureRef.Seismic.FKvext;

					// This is the Pae variant of seismic S1a. It keeps the static lateral earth
					// term (index 9) and adds the earthquake terms from indices 13 and 16. The
					// gravity parts use index 3 of GdEv and GdDc, and the pile term uses RfPs[1].
					pResultsData.SumMomReCSLRFD_Pae_S1a = 
						ResistingMoment(pResultsData.MomYC[0]) * FKFac * WallStructureRef.Factors.GdEv[3] + //Soil Over Heel
						ResistingMoment(pResultsData.MomYC[1]) * FKFac * WallStructureRef.Factors.GdDc[3] + //Footing(s) and/or Key
						ResistingMoment(pResultsData.MomYC[2]) * FKFac * WallStructureRef.Factors.GdEv[3] + //Concrete Block/Brick
						ResistingMoment(pResultsData.MomYC[5]) * FKFac * WallStructureRef.Factors.GdEv[3] + //Portion of Cap Block
						ResistingMoment(pResultsData.MomYC[6]) * FKFac * WallStructureRef.Factors.GdEv[3] + //Earth Over Heel
						ResistingMoment(pResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[2] + //Ws, Due to Soil
						ResistingMoment(pResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[2] + //Pa, Due to Lateral Earth
						ResistingMoment(pResultsData.MomYC[10]) * WallStructureRef.Factors.GdLl[2] + //Pa, Due to Live Load Surcharge
						ResistingMoment(pResultsData.MomYC[25]) * WallStructureRef.Factors.GdLl[2] + //Pd, Due to Live Load Surcharge
						ResistingMoment(pResultsData.MomYC[11]) * WallStructureRef.Factors.GdEs[2] + //Pa, Due to Surcharge Load
						0.5 * ResistingMoment(pResultsData.MomYC[13]) * WallStructureRef.Factors.GdDc[2] + ResistingMoment(pResultsData.MomY[16]) * WallStructureRef.Factors.GdEh[2] + //Pir, EQ
						ResistingMoment(pResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[3] + //Pv (Capblock)
						ResistingMoment(pResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[3] + //Pv (Blocks)
						ResistingMoment(pResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[3] + //SW APPROX RIGID PLINTH
						ResistingMoment(pResultsData.MomYC[24]) * WallStructureRef.Factors.RfPs[1]; //Mypp (WALL MODULE WITH PILES)

					// This holds the earth term for the Pir variant. It is computed once and
					// reused by all four Pir sums below, so it must be set before any of them.
					double WORKEarth1;

					// This compares the factored static earth term (GdEh[0]) with half the
					// factored seismic term at index 16. When the static term does not exceed it,
					// the seismic half is used; otherwise the static term is used.
					if((ResistingMoment(pResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[0]) <= (0.5 * ResistingMoment(pResultsData.MomYC[16]) * WallStructureRef.Factors.GdEh[2]))
					{
						// The index 13 term is added at full GdDc[2] in both branches, not halved
						// as in the Pae sums.
						WORKEarth1 = 0.5 * ResistingMoment(pResultsData.MomY[16]) * WallStructureRef.Factors.GdEh[2] + ResistingMoment(pResultsData.MomYC[13]) * WallStructureRef.Factors.GdDc[2];	//Pir, EQ
					}
					else
					{
						// The static earth term here keeps its strength factor GdEh[0] even though
						// this is an earthquake case.
						WORKEarth1 = ResistingMoment(pResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[0] + ResistingMoment(pResultsData.MomYC[13]) * WallStructureRef.Factors.GdDc[2];
					}
					// This has the same component list as the Pae S1a sum, except that the index 9
					// lateral earth and the separate earthquake terms are replaced by WORKEarth1.
					// WORKEarth1 already carries either the static earth term or the seismic half.
					pResultsData.SumMomReCSLRFD_Pir_S1a = 
						ResistingMoment(pResultsData.MomYC[0]) * FKFac * WallStructureRef.Factors.GdEv[3] + //Soil Over Heel
						ResistingMoment(pResultsData.MomYC[1]) * FKFac * WallStructureRef.Factors.GdDc[3] + //Footing(s) and/or Key
						ResistingMoment(pResultsData.MomYC[2]) * FKFac * WallStructureRef.Factors.GdEv[3] + //Concrete Block/Brick
						ResistingMoment(pResultsData.MomYC[5]) * FKFac * WallStructureRef.Factors.GdEv[3] + //Portion of Cap Block
						ResistingMoment(pResultsData.MomYC[6]) * FKFac * WallStructureRef.Factors.GdEv[3] + //Earth Over Heel
						ResistingMoment(pResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[2] + //Ws, Due to Soil
						ResistingMoment(pResultsData.MomYC[10]) * WallStructureRef.Factors.GdLl[2] + //Pa, Due to Live Load Surcharge
						ResistingMoment(pResultsData.MomYC[25]) * WallStructureRef.Factors.GdLl[2] + //Pd, Due to Live Load Surcharge
						ResistingMoment(pResultsData.MomYC[11]) * WallStructureRef.Factors.GdEs[2] + //Pa, Due to Surcharge Load
						WORKEarth1 + //Pir, EQ
						ResistingMoment(pResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[3] + //Pv (Capblock)
						ResistingMoment(pResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[3] + //Pv (Blocks)
						ResistingMoment(pResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[3] + //SW APPROX RIGID PLINTH
						ResistingMoment(pResultsData.MomYC[24]) * WallStructureRef.Factors.GdEh[3]; //Mypp (WALL MODULE WITH PILES)

					// The seismic driving sums have no self-weight components (0, 1, 2, 5, 6, 8),
					// so FKFac does not appear on this side. Lateral, surcharge and earthquake
					// terms are factored with index 2 arrays; the cap block, block and plinth
					// terms use index 3.
					pResultsData.SumMomDrCSLRFD_Pae_S1a = 
						DrivingMoment(pResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[2] + //Pa, Due to Lateral Earth
						DrivingMoment(pResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[2] + //Pa, Due to Live Load Surcharge
						DrivingMoment(pResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[2] + //Pd, Due to Live Load Surcharge
						DrivingMoment(pResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[2] + //Pa, Due to Surcharge Load
						0.5 * ResistingMoment(pResultsData.MomYC[13]) * WallStructureRef.Factors.GdDc[2] + ResistingMoment(pResultsData.MomY[16]) * WallStructureRef.Factors.GdEh[2] + //Pir, EQ
						DrivingMoment(pResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[3] + //Pv (Capblock)
						DrivingMoment(pResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[3] + //Pv (Blocks)
						DrivingMoment(pResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[3] + //SW APPROX RIGID PLINTH
						DrivingMoment(pResultsData.MomXC[22] + pResultsData.MomXC[23]); //Mypp (WALL MODULE WITH PILES)

					// Index 9 is left out here because WORKEarth1 already contains the earth
					// contribution. The same WORKEarth1 value is added to both the Pir resisting
					// and the Pir driving sums.
					pResultsData.SumMomDrCSLRFD_Pir_S1a = 
						DrivingMoment(pResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[2] + //Pa, Due to Live Load Surcharge
						DrivingMoment(pResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[2] + //Pd, Due to Live Load Surcharge
						DrivingMoment(pResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[2] + //Pa, Due to Surcharge Load
						WORKEarth1 + //Pir WORK Earth becomes a driving with EQ so use no depend.
						DrivingMoment(pResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[3] + //Pv (Capblock)
						DrivingMoment(pResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[3] + //Pv (Blocks)
						DrivingMoment(pResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[3] + //SW APPROX RIGID PLINTH
						DrivingMoment(pResultsData.MomXC[22] + pResultsData.MomXC[23]); //Mypp (WALL MODULE WITH PILES)

					// Seismic S1b differs from S1a only in taking index 2 instead of index 3 for
					// the gravity factors (GdEv and GdDc), both with and without FKFac.
					pResultsData.SumMomReCSLRFD_Pae_S1b = 
						ResistingMoment(pResultsData.MomYC[0]) * FKFac * WallStructureRef.Factors.GdEv[2] + //Soil Over Heel
						ResistingMoment(pResultsData.MomYC[1]) * FKFac * WallStructureRef.Factors.GdDc[2] + //Footing(s) and/or Key
						ResistingMoment(pResultsData.MomYC[2]) * FKFac * WallStructureRef.Factors.GdEv[2] + //Concrete Block/Brick
						ResistingMoment(pResultsData.MomYC[5]) * FKFac * WallStructureRef.Factors.GdEv[2] + //Portion of Cap Block
						ResistingMoment(pResultsData.MomYC[6]) * FKFac * WallStructureRef.Factors.GdEv[2] + //Earth Over Heel
						ResistingMoment(pResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[2] + //Ws, Due to Soil
						ResistingMoment(pResultsData.MomYC[9]) * WallStructureRef.Factors.GdEh[2] + //Pa, Due to Lateral Earth
						ResistingMoment(pResultsData.MomYC[10]) * WallStructureRef.Factors.GdLl[2] + //Pa, Due to Live Load Surcharge
						ResistingMoment(pResultsData.MomYC[25]) * WallStructureRef.Factors.GdLl[2] + //Pd, Due to Live Load Surcharge
						ResistingMoment(pResultsData.MomYC[11]) * WallStructureRef.Factors.GdEs[2] + //Pa, Due to Surcharge Load
						0.5 * ResistingMoment(pResultsData.MomYC[13]) * WallStructureRef.Factors.GdDc[2] + ResistingMoment(pResultsData.MomY[16]) * WallStructureRef.Factors.GdEh[2] + //Pir, EQ.
						ResistingMoment(pResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[2] + //Pv (Capblock)
						ResistingMoment(pResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[2] + //Pv (Blocks)
						ResistingMoment(pResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[2] + //SW APPROX RIGID PLINTH
						ResistingMoment(pResultsData.MomYC[24]) * WallStructureRef.Factors.RfPs[1]; //Mypp (WALL MODULE WITH PILES)

					// This is the Pir form of seismic S1b. WORKEarth1 is the same value used for
					// S1a, because it depends only on index 2 and index 0 factors.
					pResultsData.SumMomReCSLRFD_Pir_S1b = 
						ResistingMoment(pResultsData.MomYC[0]) * FKFac * WallStructureRef.Factors.GdEv[2] + //Soil Over Heel
						ResistingMoment(pResultsData.MomYC[1]) * FKFac * WallStructureRef.Factors.GdDc[2] + //Footing(s) and/or Key
						ResistingMoment(pResultsData.MomYC[2]) * FKFac * WallStructureRef.Factors.GdEv[2] + //Concrete Block/Brick
						ResistingMoment(pResultsData.MomYC[5]) * FKFac * WallStructureRef.Factors.GdEv[2] + //Portion of Cap Block
						ResistingMoment(pResultsData.MomYC[6]) * FKFac * WallStructureRef.Factors.GdEv[2] + //Earth Over Heel
						ResistingMoment(pResultsData.MomYC[8]) * WallStructureRef.Factors.GdEs[2] + //Ws, Due to Soil
						ResistingMoment(pResultsData.MomYC[10]) * WallStructureRef.Factors.GdLl[2] + //Pa, Due to Live Load Surcharge
						ResistingMoment(pResultsData.MomYC[25]) * WallStructureRef.Factors.GdLl[2] + //Pd, Due to Live Load Surcharge
						ResistingMoment(pResultsData.MomYC[11]) * WallStructureRef.Factors.GdEs[2] + //Pa, Due to Surcharge Load
						WORKEarth1 + // Pir, WORK Earth becomes a driving with EQ so use no depend.
						ResistingMoment(pResultsData.MomYC[18]) * WallStructureRef.Factors.GdDc[2] + //Pv (Capblock)
						ResistingMoment(pResultsData.MomYC[19]) * WallStructureRef.Factors.GdEv[2] + //Pv (Blocks)
						ResistingMoment(pResultsData.MomYC[21]) * WallStructureRef.Factors.GdDc[2] + //SW APPROX RIGID PLINTH
						ResistingMoment(pResultsData.MomYC[24]) * WallStructureRef.Factors.GdEh[2]; //Mypp (WALL MODULE WITH PILES)

					// This is the Pae driving sum for S1b. It matches the S1a version apart from
					// index 2 factors on the cap block, block and plinth terms.
					pResultsData.SumMomDrCSLRFD_Pae_S1b = 
						DrivingMoment(pResultsData.MomXC[9]) * WallStructureRef.Factors.GdEh[2] + //Pa, Due to Lateral Earth
						DrivingMoment(pResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[2] + //Pa, Due to Live Load Surcharge
						DrivingMoment(pResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[2] + //Pd, Due to Live Load Surcharge
						DrivingMoment(pResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[2] + //Pa, Due to Surcharge Load
						0.5 * ResistingMoment(pResultsData.MomYC[13]) * WallStructureRef.Factors.GdDc[2] + ResistingMoment(pResultsData.MomY[16]) * WallStructureRef.Factors.GdEh[2] + //Pir, EQ
						DrivingMoment(pResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[2] + //Pv (Capblock)
						DrivingMoment(pResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[2] + //Pv (Blocks)
						DrivingMoment(pResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[2] + //SW APPROX RIGID PLINTH
						DrivingMoment(pResultsData.MomXC[22] + pResultsData.MomXC[23]); //Mypp (WALL MODULE WITH PILES)

					// This is the Pir driving sum for S1b. It has no index 9 term, for the same
					// reason as the S1a Pir driving sum.
					pResultsData.SumMomDrCSLRFD_Pir_S1b = 
						DrivingMoment(pResultsData.MomXC[10]) * WallStructureRef.Factors.GdLl[2] + //Pa, Due to Live Load Surcharge
						DrivingMoment(pResultsData.MomXC[25]) * WallStructureRef.Factors.GdLl[2] + //Pd, Due to Live Load Surcharge
						DrivingMoment(pResultsData.MomXC[11]) * WallStructureRef.Factors.GdEs[2] + //Pa, Due to Surcharge Load
						WORKEarth1 + // Pir, WORK Earth becomes a driving with EQ so use no depend.
						DrivingMoment(pResultsData.MomXC[18]) * WallStructureRef.Factors.GdDc[2] + //Pv (Capblock)
						DrivingMoment(pResultsData.MomXC[19]) * WallStructureRef.Factors.GdEv[2] + //Pv (Blocks)
						DrivingMoment(pResultsData.MomXC[21]) * WallStructureRef.Factors.GdDc[2] + //SW APPROX RIGID PLINTH
						DrivingMoment(pResultsData.MomXC[22] + pResultsData.MomXC[23]); //Mypp (WALL MODULE WITH PILES)
				}
		}
	}
}

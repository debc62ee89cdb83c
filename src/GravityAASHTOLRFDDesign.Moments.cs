/*
 * Builds the factored LRFD moment totals about the wall toe for a gravity wall and stores them on
 * WallStructureRef.ResultData, then copies them onto ResultData_LvlPd when needed. SumMoments
 * first runs the base summation. It then forms each SumMomRe… total mainly from MomY components
 * and each SumMomDr… total mainly from MomX components, multiplying each component by a load
 * factor taken from a Factors array slot tied to the load case. Two strength cases and a service
 * case are always written; six seismic totals are written only when seismic is on; the
 * leveling-pad copy runs last if GetCalcLevelingPad is true. SumMomentsCenter uses that same
 * predicate to choose which center summation runs.
 */
using CydaZo.Routines;
namespace CydaZo
{
	public partial class GravityAASHTOLRFDDesign : GravityAASHTO96
	{
		/// <summary>
		/// Calls base.SumMoments before reading MomX and MomY, so anything the base sets is in
		/// place first. Each total is a plain sum of moment components times factors, indexed by
		/// ResultData.SeismicTypes cast to int. No loop or table links the totals, so a new load
		/// must be added by hand to each total that should carry it. Slots 2 and 3 appear only
		/// inside the seismic block, slot 4 only in the service totals and slot 1 only in the S1a
		/// strength totals. Slot 0 serves the S1b totals, the horizontal terms of S1a and the
		/// seismic Pir comparisons.
		/// </summary>
		public override void SumMoments()
		{
			// sum moments, assuming pivot point is at toe of wall (overturning)
			double emod = 1.0;
			// Only the last entry of WallBlocks decides emod, and the collection must hold at
			// least one block because the index is Count - 1. A hollow last block scales the Ev
			// term of SumMomReLRFD_S1a and of the three seismic S1a resisting totals (plain, Pae
			// and Pir). The S1b, service and SumMomDr totals ignore emod. For example, an Ev
			// moment of 100 enters as 100 times its factor for a solid unit and 80 times it for a
			// hollow one.
			if (WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].HollowUnit)
			{
				// The value is fixed here, and emod is not changed again anywhere in the method.
				emod = 0.8;
			}
			// summation of moments for overturning calculation
			base.SumMoments();
			// 1st construction 1.3xEv, 1.25xoneside Ec, 1.3xEs, 1.75LL + 1.75 Lsur,
			// 1.35xAh, strength LL+Ah surcharge + hlf, strength LL+Ah no sur + hlf,
			// 1.65 x as no sur + hlf, 1.0xAs no sur
			// 125% dry soil behind wall for 1st construction case, which should be
			// reactions from portions of soils above the wall.
			WallStructureRef.ResultData.SumMomReLRFD_S1a = emod * WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ev] * WallStructureRef.Factors.GdEv[1] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec1] * WallStructureRef.Factors.GdDc[1] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec2] * WallStructureRef.Factors.GdEv[1] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec5] * WallStructureRef.Factors.GdEv[1] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec6] * WallStructureRef.Factors.GdEv[1] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLsurchRes] * WallStructureRef.Factors.GdLl[1] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLsurchApp] * WallStructureRef.Factors.GdLl[1] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Es] * WallStructureRef.Factors.GdEs[1] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.AehyFill] * WallStructureRef.Factors.GdEh[0] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLhltRes] * WallStructureRef.Factors.GdLl[0] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLhltApp] * WallStructureRef.Factors.GdLl[0] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Esh] * WallStructureRef.Factors.GdEs[0] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ec4] * WallStructureRef.Factors.GdDc[1] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ebw1] * WallStructureRef.Factors.GdEv[0] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec7] * WallStructureRef.Factors.GdDc[1] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Pp] * WallStructureRef.Factors.RfPs[0];
			// Sums the MomX components using the same factor slots as the matching horizontal
			// terms of the SumMomReLRFD_S1a line. AehyFill, LLhltRes, LLhltApp, Esh and Ebw1 take
			// slot 0, and Ec4 and Ec7 take GdDc slot 1. FrPw and FrPwSne are added with no factor,
			// here and in every SumMomDr total except SumMomDrSLRFD_Pir_S1a. Ec4 enters this total
			// and SumMomReLRFD_S1a alike through MomX, not MomY, so a change to its MomX value
			// moves both.
			WallStructureRef.ResultData.SumMomDrLRFD_S1a = WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.AehyFill] * WallStructureRef.Factors.GdEh[0] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.LLhltRes] * WallStructureRef.Factors.GdLl[0] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.LLhltApp] * WallStructureRef.Factors.GdLl[0] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Esh] * WallStructureRef.Factors.GdEs[0] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ec4] * WallStructureRef.Factors.GdDc[1] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ebw1] * WallStructureRef.Factors.GdEv[0] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ec7] * WallStructureRef.Factors.GdDc[1] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.FrPw] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.FrPwSne];
			// 5th construction case 0.9xEv, 0.9xoneside Ec, 0.9xEs,
			// 1.35xAh, strength LL+Ah + hlf, strength LL+Ah no sur + hlf,
			// 1.65xAs + hlf, 1.0xAs
			WallStructureRef.ResultData.SumMomReLRFD_S1b = WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ev] * WallStructureRef.Factors.GdEv[0] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec1] * WallStructureRef.Factors.GdDc[0] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec2] * WallStructureRef.Factors.GdEv[0] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec5] * WallStructureRef.Factors.GdEv[0] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec6] * WallStructureRef.Factors.GdEv[0] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLsurchRes] * WallStructureRef.Factors.GdLl[0] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLsurchApp] * WallStructureRef.Factors.GdLl[0] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Es] * WallStructureRef.Factors.GdEs[0] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.AehyFill] * WallStructureRef.Factors.GdEh[0] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLhltRes] * WallStructureRef.Factors.GdLl[0] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLhltApp] * WallStructureRef.Factors.GdLl[0] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Esh] * WallStructureRef.Factors.GdEs[0] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ec4] * WallStructureRef.Factors.GdDc[0] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ebw1] * WallStructureRef.Factors.GdEv[0] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec7] * WallStructureRef.Factors.GdDc[0] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Pp] * WallStructureRef.Factors.RfPs[0];
			// Has the same terms as SumMomDrLRFD_S1a, except that Ec4 and Ec7 take GdDc slot 0
			// instead of slot 1. The two driving strength totals therefore differ by (MomX[Ec4] +
			// MomX[Ec7]) × (GdDc[1] − GdDc[0]). For example, moments of 20 and 10 with factors
			// 1.25 and 0.9 give 30 × 0.35 = 10.5. The SumMomReLRFD_S1b sum above moves every
			// vertical term from slot 1 to slot 0 and drops emod.
			WallStructureRef.ResultData.SumMomDrLRFD_S1b = WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.AehyFill] * WallStructureRef.Factors.GdEh[0] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.LLhltRes] * WallStructureRef.Factors.GdLl[0] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.LLhltApp] * WallStructureRef.Factors.GdLl[0] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Esh] * WallStructureRef.Factors.GdEs[0] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ec4] * WallStructureRef.Factors.GdDc[0] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ebw1] * WallStructureRef.Factors.GdEv[0] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ec7] * WallStructureRef.Factors.GdDc[0] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.FrPw] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.FrPwSne];
			// service 1.0xEv, 1.0xoneside Ec, 1.0xEs, 1.0 LL + 1.0 Lsur,
			// 1.0xAh, strength LL+Ah surcharge + hlf, strength LL+Ah no sur + hlf,
			// 1.0 x as no sur + hlf, 1.0xAs no sur
			WallStructureRef.ResultData.SumMomReLRFD_Service = WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ev] * WallStructureRef.Factors.GdEv[4] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec1] * WallStructureRef.Factors.GdDc[4] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec2] * WallStructureRef.Factors.GdEv[4] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec5] * WallStructureRef.Factors.GdEv[4] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec6] * WallStructureRef.Factors.GdEv[4] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLsurchRes] * WallStructureRef.Factors.GdLl[4] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLsurchApp] * WallStructureRef.Factors.GdLl[4] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Es] * WallStructureRef.Factors.GdEs[4] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.AehyFill] * WallStructureRef.Factors.GdEh[4] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLhltRes] * WallStructureRef.Factors.GdLl[4] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLhltApp] * WallStructureRef.Factors.GdLl[4] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Esh] * WallStructureRef.Factors.GdEs[4] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ec4] * WallStructureRef.Factors.GdDc[4] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ebw1] * WallStructureRef.Factors.GdEv[4] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec7] * WallStructureRef.Factors.GdDc[4] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Pp] * WallStructureRef.Factors.RfPs[0];
			// The service totals use slot 4 of each Gd array. The SumMomReLRFD_Service sum above
			// still takes RfPs slot 0 for Pp, as the strength cases do, and FrPw and FrPwSne again
			// enter unfactored. Only these two service fields are assigned in this method; the
			// SumMomReSLRFD_Service and SumMomDrSLRFD_Service values copied later are not computed
			// here.
			WallStructureRef.ResultData.SumMomDrLRFD_Service = WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.AehyFill] * WallStructureRef.Factors.GdEh[4] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.LLhltRes] * WallStructureRef.Factors.GdLl[4] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.LLhltApp] * WallStructureRef.Factors.GdLl[4] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Esh] * WallStructureRef.Factors.GdEs[4] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ec4] * WallStructureRef.Factors.GdDc[4] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ebw1] * WallStructureRef.Factors.GdEv[4] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ec7] * WallStructureRef.Factors.GdDc[4] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.FrPw] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.FrPwSne];
			// The eight seismic totals in this block are written only when seismic is on. When it
			// is off they keep whatever values ResultData already held, and the leveling-pad copy
			// below still passes those values on.
			if (WallStructureRef.Seismic.SeismicOn)
			{
				double asvmod = 1.0; // vertical seismic coefficient hlf mod
				if (WallStructureRef.Seismic.SeismicOn)
				{
					// asvmod equals 1 − FKvext; for FKvext = 0.1 it is 0.9. It multiplies Ec1,
					// Ec2, Ec5 and Ec6 in the three seismic S1a resisting totals and in
					// SumMomReSLRFD_S1b. It multiplies LLsurchRes only in SumMomReSLRFD_S1a, and
					// Ev only in the Pae, Pir and S1b totals. No SumMomDr total uses it.
					asvmod = 1.0 - WallStructureRef.Seismic.FKvext;
				}
				// 1st construction case Ev, 100% Ec, Es, as w/ factors, ah, including seismic E
				WallStructureRef.ResultData.SumMomReSLRFD_S1a = emod * WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ev] * WallStructureRef.Factors.GdEv[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec1] * asvmod * WallStructureRef.Factors.GdDc[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec2] * asvmod * WallStructureRef.Factors.GdEv[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec5] * asvmod * WallStructureRef.Factors.GdEv[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec6] * asvmod * WallStructureRef.Factors.GdEv[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLsurchRes] * asvmod * WallStructureRef.Factors.GdLl[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLsurchApp] * WallStructureRef.Factors.GdLl[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Es] * WallStructureRef.Factors.GdEs[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.AehyFill] * WallStructureRef.Factors.GdEh[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLhltRes] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLhltApp] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Esh] * WallStructureRef.Factors.GdEs[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec3] * WallStructureRef.Factors.GdDc[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Esp] * WallStructureRef.Factors.GdEh[2] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ec4] * WallStructureRef.Factors.GdDc[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ebw1] * WallStructureRef.Factors.GdEv[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec7] * WallStructureRef.Factors.GdDc[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Pp] * WallStructureRef.Factors.RfPs[1];
				// 1st construction case Ev, 50% Ec, Es, and full Pae, as w/ factors, ah, including seismic E
				WallStructureRef.ResultData.SumMomReSLRFD_Pae_S1a = emod * WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ev] * asvmod * WallStructureRef.Factors.GdEv[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec1] * asvmod * WallStructureRef.Factors.GdDc[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec2] * asvmod * WallStructureRef.Factors.GdEv[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec5] * asvmod * WallStructureRef.Factors.GdEv[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec6] * asvmod * WallStructureRef.Factors.GdEv[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLsurchRes] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLsurchApp] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Es] * WallStructureRef.Factors.GdEs[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.AehyFill] * WallStructureRef.Factors.GdEh[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLhltRes] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLhltApp] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Esh] * WallStructureRef.Factors.GdEs[2] + 0.5 * WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec3] * WallStructureRef.Factors.GdDc[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Esp] * WallStructureRef.Factors.GdEh[2] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ec4] * WallStructureRef.Factors.GdDc[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ebw1] * WallStructureRef.Factors.GdEv[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec7] * WallStructureRef.Factors.GdDc[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Pp] * WallStructureRef.Factors.RfPs[1];
				// 1st construction case Ev, 50% Ec, Es, and full Pir, as w/ factors, ah, including seismic E
				double temp;
				// The two resisting totals above differ in two ways. First, SumMomReSLRFD_S1a adds
				// Ec3 in full under GdDc slot 2, while the Pae total adds half of Ec3 under slot
				// 3. Second, the Pae total takes LLsurchRes, LLsurchApp and Es under slot 2
				// instead of slot 3. This test sets temp to the larger of two MomY values:
				// AehyFill under GdEh slot 0, or AehyFill under slot 2 plus half of Esp under slot
				// 2. For example, AehyFill 10, Esp 4, factor 1.5 and factor 1.0 give 15 against
				// 12, so temp is 15.
				if (WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.AehyFill] * WallStructureRef.Factors.GdEh[0] > WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.AehyFill] * WallStructureRef.Factors.GdEh[2] + 0.5 * WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Esp] * WallStructureRef.Factors.GdEh[2])
				{
					// In this branch, AehyFill under slot 0 alone stands in for both the AehyFill
					// and Esp terms, so Esp drops out of the Pir total.
					temp = WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.AehyFill] * WallStructureRef.Factors.GdEh[0];
				}
				else
				{
					// This branch also runs on a tie, which gives the same number. Both AehyFill
					// and half of Esp enter, each under GdEh slot 2, whereas the Pae total above
					// takes Esp in full.
					temp = WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.AehyFill] * WallStructureRef.Factors.GdEh[2] + 0.5 * WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Esp] * WallStructureRef.Factors.GdEh[2];
				}
				// Apart from three terms, this matches SumMomReSLRFD_Pae_S1a term for term. It
				// replaces the separate AehyFill and Esp terms with temp and adds Ec3 in full
				// under GdDc slot 3. It must be computed here, before temp is overwritten with a
				// MomX value below.
				WallStructureRef.ResultData.SumMomReSLRFD_Pir_S1a = emod * WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ev] * asvmod * WallStructureRef.Factors.GdEv[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec1] * asvmod * WallStructureRef.Factors.GdDc[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec2] * asvmod * WallStructureRef.Factors.GdEv[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec5] * asvmod * WallStructureRef.Factors.GdEv[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec6] * asvmod * WallStructureRef.Factors.GdEv[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLsurchRes] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLsurchApp] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Es] * WallStructureRef.Factors.GdEs[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLhltRes] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLhltApp] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Esh] * WallStructureRef.Factors.GdEs[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec3] * WallStructureRef.Factors.GdDc[3] + temp + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ec4] * WallStructureRef.Factors.GdDc[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ebw1] * WallStructureRef.Factors.GdEv[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec7] * WallStructureRef.Factors.GdDc[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Pp] * WallStructureRef.Factors.RfPs[1];
				// 1st construction case Ev, 50% Ec, Es, driving eq sep surch
				// for eq-act-dryfill and eq-wet-dyfill as hlf
				WallStructureRef.ResultData.SumMomDrSLRFD_S1a = WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.AehyFill] * WallStructureRef.Factors.GdEh[2] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.LLhltRes] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.LLhltApp] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Esh] * WallStructureRef.Factors.GdEs[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec3] * WallStructureRef.Factors.GdDc[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Esp] * WallStructureRef.Factors.GdEh[2] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ec4] * WallStructureRef.Factors.GdDc[3] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ebw1] * WallStructureRef.Factors.GdEv[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec7] * WallStructureRef.Factors.GdDc[3] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.FrPw] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.FrPwSne];
				// 1st construction case Ev, 50% Ec, Es, driving eq sep surch
				// for eq-act-dryfill and eq-wet-dyfill as hlf
				WallStructureRef.ResultData.SumMomDrSLRFD_Pae_S1a = WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.AehyFill] * WallStructureRef.Factors.GdEh[2] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.LLhltRes] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.LLhltApp] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Esh] * WallStructureRef.Factors.GdEs[2] + 0.5 * WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ec3] * WallStructureRef.Factors.GdDc[2] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Esp] * WallStructureRef.Factors.GdEh[2] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ec4] * WallStructureRef.Factors.GdDc[3] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ebw1] * WallStructureRef.Factors.GdEv[3] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ec7] * WallStructureRef.Factors.GdDc[3] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.FrPw] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.FrPwSne];
				// 1st construction case Ev, 50% Ec, Es, driving eq sep surch
				// for eq-act-dryfill and eq-wet-dyfill as hlf
				if (WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.AehyFill] * WallStructureRef.Factors.GdEh[0] > WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.AehyFill] * WallStructureRef.Factors.GdEh[2] + 0.5 * WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Esp] * WallStructureRef.Factors.GdEh[2])
				{
					// Makes the same larger-of-two choice as for the resisting Pir total, but on
					// MomX components. temp is reused, so the MomY result from above is lost after
					// this point.
					temp = WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.AehyFill] * WallStructureRef.Factors.GdEh[0];
				}
				else
				{
					// Keeps only half of MomX[Esp], compared with the full MomX[Esp] term in
					// SumMomDrSLRFD_Pae_S1a.
					temp = WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.AehyFill] * WallStructureRef.Factors.GdEh[2] + 0.5 * WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Esp] * WallStructureRef.Factors.GdEh[2];
				}
				// Uses temp in place of the AehyFill and Esp terms and adds Ec3 in full under GdDc
				// slot 3. Unlike every other SumMomDr total, it has no FrPw or FrPwSne term.
				WallStructureRef.ResultData.SumMomDrSLRFD_Pir_S1a = WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.LLhltRes] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.LLhltApp] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Esh] * WallStructureRef.Factors.GdEs[2] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ec3] * WallStructureRef.Factors.GdDc[3] + temp + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ec4] * WallStructureRef.Factors.GdDc[3] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ebw1] * WallStructureRef.Factors.GdEv[3] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ec7] * WallStructureRef.Factors.GdDc[3];
				// 5th construction case 0.9Ev, 50Ec, 0.9Es, driving eq sep surch
				// for eq-act-dryfill and eq-wet-dyfill
				WallStructureRef.ResultData.SumMomReSLRFD_S1b = WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ev] * asvmod * WallStructureRef.Factors.GdDc[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec1] * asvmod * WallStructureRef.Factors.GdDc[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec2] * asvmod * WallStructureRef.Factors.GdEv[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec5] * asvmod * WallStructureRef.Factors.GdEv[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec6] * asvmod * WallStructureRef.Factors.GdEv[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLsurchRes] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLsurchApp] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Es] * WallStructureRef.Factors.GdEs[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.AehyFill] * WallStructureRef.Factors.GdEh[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLhltRes] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.LLhltApp] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Esh] * WallStructureRef.Factors.GdEs[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec3] * WallStructureRef.Factors.GdDc[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Esp] * WallStructureRef.Factors.GdEh[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec4] * WallStructureRef.Factors.GdDc[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ebw1] * WallStructureRef.Factors.GdEv[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec7] * WallStructureRef.Factors.GdDc[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Pp] * WallStructureRef.Factors.RfPs[1];
				// 5th con case 0.9Ev, 50Ec, 0.9Es, driving eq sep surch
				// for eq-act-dryfill and eq-wet-dyfill
				WallStructureRef.ResultData.SumMomDrSLRFD_S1b = WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.AehyFill] * WallStructureRef.Factors.GdEh[2] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.LLhltRes] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.LLhltApp] * WallStructureRef.Factors.GdLl[2] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Esh] * WallStructureRef.Factors.GdEs[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec3] * WallStructureRef.Factors.GdDc[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Esp] * WallStructureRef.Factors.GdEh[2] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.Ec4] * WallStructureRef.Factors.GdDc[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ebw1] * WallStructureRef.Factors.GdEv[2] + WallStructureRef.ResultData.MomY[(int) ResultData.SeismicTypes.Ec7] * WallStructureRef.Factors.GdDc[2] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.FrPw] + WallStructureRef.ResultData.MomX[(int) ResultData.SeismicTypes.FrPwSne];
			}
			// Calculate for leveling pad if necessary
			if (Routines.Routines.GetCalcLevelingPad(WallStructureRef))
			{
				// Each leveling-pad total is copied, not recomputed, from the ResultData value as
				// it stands at this point. These lines must therefore stay after every assignment
				// above. If seismic is off, the seismic fields copied here carry whatever
				// ResultData already held.
				WallStructureRef.ResultData_LvlPd.SumMomReLRFD_S1a = WallStructureRef.ResultData.SumMomReLRFD_S1a;
				WallStructureRef.ResultData_LvlPd.SumMomDrLRFD_S1a = WallStructureRef.ResultData.SumMomDrLRFD_S1a;
				WallStructureRef.ResultData_LvlPd.SumMomReSLRFD_S1a = WallStructureRef.ResultData.SumMomReSLRFD_S1a;
				WallStructureRef.ResultData_LvlPd.SumMomDrSLRFD_S1a = WallStructureRef.ResultData.SumMomDrSLRFD_S1a;
				WallStructureRef.ResultData_LvlPd.SumMomReSLRFD_Pae_S1a = WallStructureRef.ResultData.SumMomReSLRFD_Pae_S1a;
				WallStructureRef.ResultData_LvlPd.SumMomDrSLRFD_Pae_S1a = WallStructureRef.ResultData.SumMomDrSLRFD_Pae_S1a;
				WallStructureRef.ResultData_LvlPd.SumMomReSLRFD_Pir_S1a = WallStructureRef.ResultData.SumMomReSLRFD_Pir_S1a;
				WallStructureRef.ResultData_LvlPd.SumMomDrSLRFD_Pir_S1a = WallStructureRef.ResultData.SumMomDrSLRFD_Pir_S1a;
				// Each line only reads ResultData and writes ResultData_LvlPd, so the order of
				// these copy lines does not change the result.
				WallStructureRef.ResultData_LvlPd.SumMomReLRFD_S1b = WallStructureRef.ResultData.SumMomReLRFD_S1b;
				WallStructureRef.ResultData_LvlPd.SumMomDrLRFD_S1b = WallStructureRef.ResultData.SumMomDrLRFD_S1b;
				WallStructureRef.ResultData_LvlPd.SumMomReSLRFD_S1b = WallStructureRef.ResultData.SumMomReSLRFD_S1b;
				WallStructureRef.ResultData_LvlPd.SumMomDrSLRFD_S1b = WallStructureRef.ResultData.SumMomDrSLRFD_S1b;
				WallStructureRef.ResultData_LvlPd.SumMomReLRFD_Service = WallStructureRef.ResultData.SumMomReLRFD_Service;
				WallStructureRef.ResultData_LvlPd.SumMomDrLRFD_Service = WallStructureRef.ResultData.SumMomDrLRFD_Service;
				// This method assigns neither SumMomReSLRFD_Service nor SumMomDrSLRFD_Service, so
				// this line and the next pass on whatever ResultData holds for them.
				WallStructureRef.ResultData_LvlPd.SumMomReSLRFD_Service = WallStructureRef.ResultData.SumMomReSLRFD_Service;
				WallStructureRef.ResultData_LvlPd.SumMomDrSLRFD_Service = WallStructureRef.ResultData.SumMomDrSLRFD_Service;
			}
		}
		/// <summary>
		/// Uses the same GetCalcLevelingPad test that gates the leveling-pad copy in SumMoments, so
		/// both methods treat a wall the same way as long as the predicate gives the same answer on
		/// both calls.
		/// </summary>
		public override void SumMomentsCenter()
		{
			if (Routines.Routines.GetCalcLevelingPad(WallStructureRef))
			{
				// When the test is true, only the leveling-pad center summation runs and the
				// base-center one is skipped.
				this.SumMomentsAboutCenterOfLevelingPad();
			}
			else
			{
				this.SumMomentsAtCenterOfBase(); // sums moments at CL of base for normal results
			}
		}
	} // end class Gravity_AASHTO_LRFD_Design : Gravity_AASHTO_96.cs
} // end namespace CydaZo

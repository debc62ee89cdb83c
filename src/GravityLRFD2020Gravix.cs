/*
 * Gravix sliding checks for the LRFD 2020 gravity design. Both overrides split the factored
 * vertical load SumVLRFD_S1aSldng between a friction coefficient and tan of a soil angle, add an
 * intercept and scale the sum by RfGsl, index 0 for strength and 2 for service. They then subtract
 * Horiz[23] and store the ratio of resisting to driving force in OFoS. They read and write the
 * shared results object returned by GetResultsData.
 */
using System;
using System.Windows.Forms;
using CydaZo; using CydaZo.Routines;

namespace CydaZo
{
  public class GravityLRFD2020Gravix : GravityLrfd2020Design
  {
    public GravityLRFD2020Gravix(Section section)
      : base(section)
    {
    }

    public override bool CalcSlidingInWall()
    {
      var sr = Routines.Routines.GetResultsData(WallStructureRef);
      var seisChecks = true;

      // Phi goes straight into Math.Tan, so it is in radians.
      var phidr = WallStructureRef.InFillSoil.Phi;

      double wit = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Intercept_M;
      var u = 0.6;

      // Example: vertical load 100, u 0.6 and tan(phidr) 0.577 give 15.6 + 42.7 = 58.3. The
      // intercept of the last wall block is added, and the total is multiplied by RfGsl[0].
      sr.SumForcesReLRFD_S1a =
        (sr.SumVLRFD_S1aSldng*0.26*u + sr.SumVLRFD_S1aSldng*0.74*Math.Tan(phidr) + wit) *
        WallStructureRef.Factors.RfGsl[0];
      sr.SumForcesReLRFD_Service =
        (sr.SumVLRFD_S1aSldng*0.26*u + sr.SumVLRFD_S1aSldng*0.74*Math.Tan(phidr) + wit)*
        WallStructureRef.Factors.RfGsl[2];

      sr.SumForcesReLRFD_S1a -= sr.Horiz[23];

      WallStructureRef.OFoS.Sliding = sr.SumForcesReLRFD_S1a/sr.SumForcesDrLRFD_S1a;

      sr.SumForcesReLRFD_Service -= sr.Horiz[23];

      if (!WallStructureRef.Seismic.SeismicOn)
      {
        // Without seismic loading, the check passes only when the ratio is strictly above 1.
        seisChecks = sr.SumForcesReLRFD_S1a/sr.SumForcesDrLRFD_S1a > 1;
      }

      else
      {
        sr.SumForcesReSLRFD_S1a =
          (sr.SumVsLRFD_S1a*u + wit)*1;

        sr.SumForcesReSLRFD_Service =
          (sr.SumVsLRFD_Service*u + wit)*1;

        sr.SumForcesReSLRFD_S1a -= sr.Horiz[23];
        sr.SumForcesReSLRFD_Service -= sr.Horiz[23];

        // The two seismic ratios are judged only when the Pae resisting force is positive, and the
        // returned flag then depends on those two ratios alone.
        if (sr.SumForcesReS_Pae_LRFD_S1a > 0)
        {
          var sldSeisPae = sr.SumForcesReS_Pae_LRFD_S1a / sr.SumForcesDrS_Pae_LRFD_S1a;

          var sldSeisPir = sr.SumForcesReS_Pir_LRFD_S1a / sr.SumForcesDrS_Pir_LRFD_S1a;

          if (Math.Min(sldSeisPae, sldSeisPir) < 1)
          {
            seisChecks = false;
          }
        }

        WallStructureRef.OFoS.Sliding = sr.SumForcesReLRFD_S1a/sr.SumForcesDrLRFD_S1a;
      }

      return seisChecks;
    }

    public override bool CalcSlidingAtBaseBlock()
    {
      var seisChecks = true;

      var sr = Routines.Routines.GetResultsData(WallStructureRef);

      var tphilp = Math.Tan(WallStructureRef.LevelingPadSoil.Phi);
      var phidr = Math.Min(WallStructureRef.InFillSoil.Phi,
        WallStructureRef.LevelingPadSoil.Phi);

      double wit = 0.0;
      var u = 0.8;

      double bbu = 0.0;
      double lpu = 1;

      // By default the whole vertical load uses tan(phidr). A vendor name matching Gravix splits
      // it 25% at u times tan of the leveling pad angle and 75% at tan(phidr). Example: vertical
      // load 100 and both tangents 0.577 give 11.5 + 43.3 = 54.8 before RfGsl.
      if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, "Gravix"))
      {
        bbu = 0.25;
        lpu = 0.75;
      }

      sr.SumForcesReLRFD_S1a =
        ((sr.SumVLRFD_S1aSldng*bbu*u*tphilp +
          sr.SumVLRFD_S1aSldng*lpu*Math.Tan(phidr) + wit)*WallStructureRef.Factors.RfGsl[0]);

      sr.SumForcesReLRFD_Service =
        ((sr.SumVLRFD_S1aSldng*bbu*u*tphilp +
          sr.SumVLRFD_S1aSldng*lpu*Math.Tan(phidr) + wit) * WallStructureRef.Factors.RfGsl[2]);

      sr.SumForcesReLRFD_S1a -= sr.Horiz[23];
      sr.SumForcesReLRFD_Service -= sr.Horiz[23];

      // Passive resistance is added after Horiz[23] is subtracted and carries its own factors,
      // RfPs[0] and RfPs[2].
      if (GlobalVar.Preferences.CkbPassiveDepth)
      {
        sr.SumForcesReLRFD_S1a += WallStructureRef.ExternalEP.CalcPpWall(WallStructureRef, false )*
                                        WallStructureRef.Factors.RfPs[0];

        sr.SumForcesReLRFD_Service += WallStructureRef.ExternalEP.CalcPpWall(WallStructureRef, false)*
                                      WallStructureRef.Factors.RfPs[2];
      }

      WallStructureRef.OFoS.SlidingBase = sr.SumForcesReLRFD_S1a/sr.SumForcesDrLRFD_S1a;

      WallStructureRef.OFoS.Sliding = WallStructureRef.OFoS.SlidingBase;


      // Rounding to two places first lets a ratio of 0.996 pass as 1.00.
      seisChecks = Math.Round(WallStructureRef.OFoS.SlidingBase, 2) >= 1;


      return seisChecks;
    }
  }
}

/*
 * Gravix variant of the NCMA gravity design. It selects NCMA_09_3rd_Ed after the base constructor
 * runs and replaces two sliding checks. Each check computes a resisting force from SumV, subtracts
 * Horiz[23] and stores its ratio to SumForcesDr in OFoS.Sliding. Each fails when that ratio is
 * below the required IFoS.Sliding.
 */
using System;
using CydaZo; using CydaZo.Routines;

namespace CydaZo
{
  public class GravityNCMA97Gravix : GravityNCMA97
  {
    public GravityNCMA97Gravix(Section section)
      : base(section)
    {
      section.DesignMethod =
        TDesignMethod.NCMA_09_3rd_Ed;
    }

    public override bool CalcSliding()
    {
      return base.CalcSliding();
    }

    public override bool CalcSlidingInWall()
    {
      var ms = Routines.Routines.GetResultsData(WallStructureRef);
      var seisChecks = true;
      double wit = WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Intercept_M;
      var uBaseCoef = 0.8;

      // Here 26% of SumV uses tan of the infill angle and 74% uses the fixed coefficient 0.8, the
      // reverse of the base-block split.
      ms.SumForcesRe =
        (ms.SumV * 0.26 * Math.Tan(WallStructureRef.InFillSoil.Phi) +
                               ms.SumV * 0.74 * uBaseCoef + wit);

      ms.SumForcesRe -= ms.Horiz[23];

      WallStructureRef.OFoS.Sliding =
        ms.SumForcesRe / ms.SumForcesDr;

      if (WallStructureRef.Seismic.SeismicOn)
      {
        seisChecks = CalcSlidingForSeismicBlockBlock();
      }

      // A failing seismic block-to-block check carries through even when the static ratio meets
      // the requirement.
      if (!seisChecks || WallStructureRef.OFoS.Sliding < WallStructureRef.IFoS.Sliding)
        seisChecks = false;

      return seisChecks;
    }

    public override bool CalcSlidingAtBaseBlock()
    {
      var seisChecks = true;

      var uFoundationSoilCoef = 0.8;

      var soilWeight =
        Math.Min(WallStructureRef.InFillSoil.Phi,
          WallStructureRef.LevelingPadSoil.Phi);

      // Pads thinner than 0.25 ft, converted to metres, switch the angle to the foundation soil,
      // so both terms below use its phi.
      if (WallStructureRef.Geometry.LpThickness < Util.ft_mt(0.25))
      {
        soilWeight = WallStructureRef.FoundationSoil.Phi;
      }

      var ms = Routines.Routines.GetResultsData(WallStructureRef);

      var ep = Routines.Routines.GetEarthPressureExternal(WallStructureRef);

      double wit =
        WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Intercept_M;

      if (WallStructureRef.Geometry.LpThickness >= Util.ft_mt(0.25))
      {
        ms.SumForcesRe =
          (ms.SumV*0.26*uFoundationSoilCoef*
           Math.Tan(WallStructureRef.LevelingPadSoil.Phi) +
           ms.SumV*0.74*Math.Tan(soilWeight)) + wit;
      }

      else
      {
        // Example: SumV 100 and a foundation-phi tangent of 0.5 give 10.4 + 37 = 47.4, plus the
        // intercept.
        ms.SumForcesRe =
          ms.SumV*0.26*uFoundationSoilCoef*
          Math.Tan(WallStructureRef.FoundationSoil.Phi) +
          ms.SumV*0.74*Math.Tan(soilWeight) + wit;
      }

      ms.SumForcesRe -= ms.Horiz[23];

      if (GlobalVar.Preferences.CkbPassiveDepth)
      {
        // Passive resistance is added unfactored here, unlike in the LRFD 2020 Gravix check.
        ms.SumForcesRe +=
          ep.CalcPpWall(WallStructureRef, false);
      }

      WallStructureRef.OFoS.SlidingBase = ms.SumForcesRe/ms.SumForcesDr;

      WallStructureRef.OFoS.Sliding = WallStructureRef.OFoS.SlidingBase;

      if (WallStructureRef.OFoS.SlidingBase < WallStructureRef.IFoS.Sliding)
        seisChecks = false;
      return seisChecks;
    }
  }
}

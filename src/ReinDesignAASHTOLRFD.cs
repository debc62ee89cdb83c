/*
 * Designs a reinforced segmental wall section under AASHTO LRFD and the methods derived from it.
 * SumForces builds the factored vertical and horizontal sums that the sliding check reads, from
 * the base sums and the wall's load factors. On a new calculation, Layout stacks one top row and
 * blkCount face rows down from the wall height, then runs the gravity design that matches the
 * section's method. If that design passes and the vendor-name check allows, Layout returns there.
 * Otherwise it clears the gravity flag, refreshes the reinforcing layers and calculates twice,
 * first new and then recalculated. Every path past that return gathers the governing minimum
 * sliding and connection ratios and the total pullout over the reinforcing layers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CydaZo.Routines;

namespace CydaZo
{
  /// <summary>
  /// Reinforced design under AASHTO LRFD, and the base of the 2002, 2012, 2014, 2020 and CSA
  /// reinforced designs, which lay out through its Layout: a gravity design of the method first,
  /// then grid layers when that fails.
  /// </summary>
  public class ReinDesignAASHTOLRFD : ReinforcedDesignLRFD
  {
    public ReinDesignAASHTOLRFD(Section section) : base(section)
    {
      // This is set after the base constructor runs, so this method is what the section carries
      // unless a derived constructor sets its own afterwards.
      section.DesignMethod = TDesignMethod.AASHTO_LRFD;
    }

    /// <summary>
    /// The factored sums the LRFD sliding check of the reinforced mass reads: vertical loads at
    /// their minimum Strength I factors against horizontal loads at their maximum ones, and the
    /// seismic sums at the extreme event factors. AASHTO 2002, an allowable-stress method, takes
    /// the same loads at unit factors.
    /// </summary>
    public override void SumForces()
    {
      // The base sums (SumV, SumH, SumVs, SumHs and the Vert and Horiz arrays) must be filled
      // first, because every sum below reads them.
      base.SumForces();
      var r = WallStructureRef.ResultData;
      var f = WallStructureRef.Factors;
      if (Section.DesignMethod == TDesignMethod.AASHTO_2002)
      {
        // Only Vert[7] and Vert[26] are taken out of SumV, so they never help resist sliding here,
        // and nothing is factored.
        r.SumVLRFD_S1aSldng = r.SumV - r.Vert[7] - r.Vert[26];
        r.SumForcesDrLRFD_S1a = r.SumH;
        r.SumVsLRFD_S1a = r.SumVs;
        r.SumForcesDrSLRFD_S1a = r.SumHs;
        return;
      }
      // Vertical resisting terms use index 1 of each factor array, and horizontal driving terms
      // use index 0. A slot left out of a sum adds nothing to it. For example, Vert[1] = 1000 with
      // GdDc[1] = 0.9 contributes 900.
      r.SumVLRFD_S1aSldng = (r.Vert[0] + r.Vert[2] + r.Vert[3] + r.Vert[4] + r.Vert[5] + r.Vert[6] + r.Vert[19]) * f.GdEv[1]
        + r.Vert[1] * f.GdDc[1] + (r.Vert[8] + r.Vert[11]) * f.GdEs[1] + r.Vert[9] * f.GdEh[1] + (r.Vert[10] + r.Vert[25]) * f.GdLl[1];
      // Horiz[22] enters at a unit factor. Horiz[11] and Horiz[19] share GdEs[0], and Horiz[10]
      // and Horiz[25] share GdLl[0].
      r.SumForcesDrLRFD_S1a = r.Horiz[9] * f.GdEh[0] + (r.Horiz[10] + r.Horiz[25]) * f.GdLl[0] + (r.Horiz[11] + r.Horiz[19]) * f.GdEs[0] + r.Horiz[22];
      // The seismic sums scale the whole base seismic totals by one factor each (GdEv[3] vertical,
      // GdEh[2] horizontal) rather than load by load.
      r.SumVsLRFD_S1a = r.SumVs * f.GdEv[3];
      r.SumForcesDrSLRFD_S1a = r.SumHs * f.GdEh[2];
    }

    /// <summary>
    /// cmNewCalc builds the rows from nothing and may stop on a passing gravity design. Any other
    /// mode keeps the existing rows and only rechecks the top of the wall and recalculates.
    /// </summary>
    public override void Layout(TCalcMode calc)
    {
      if (calc == TCalcMode.cmNewCalc)
      {
        var blkHt = 0.0;

        // The face-row height comes from the only block when the list has one. Otherwise it comes
        // from the first block, unless that block's type starts with "C", in which case it comes
        // from the second.
        if (GlobalVar.BlocksAvailable.Count == 1)
          blkHt = GlobalVar.BlocksAvailable[0].Height_M;
        else if (GlobalVar.BlocksAvailable[0].Blktype.Substring(0, 1) != "C")
          blkHt = GlobalVar.BlocksAvailable[0].Height_M;
        else
          blkHt = GlobalVar.BlocksAvailable[1].Height_M;

        int blkCount;
        var isCapValid = false;

        if (GlobalVar.BlockVendor.CompanyName == "Ultrablock" ||
            GlobalVar.BlockVendor.CompanyName == "TerraBlock")
        {
          // Ultrablock - Begin
          if (GlobalVar.CapBlocks.Count > 0)
          {
            // Convert.ToInt32 rounds to the nearest integer, with halves going to even, rather
            // than truncating. For example, Ht 1.0, cap 0.1 and blkHt 0.2 give 0.9/0.2 = 4.5,
            // which becomes 4. That leaves a leftover of 0.1, which is then compared with
            // CapOffset. Rounding up can make the leftover negative.
            blkCount =
              Convert.ToInt32((Section.WallStructure.Geometry.Ht - GlobalVar.CapBlocks[0].Height_M)/
                              blkHt);

            // A leftover above CapOffset marks the cap as unusable without adding a row, so the
            // top row later takes a face block.
            if (Section.WallStructure.Geometry.Ht - (blkHt*blkCount + GlobalVar.CapBlocks[0].Height_M) >
                WallStructureRef.Geometry.CapOffset)
            {
              isCapValid = false;
            }

            else
            {
              isCapValid = true;
            }
          }

          else
          {
            // With no caps, a face block takes the top unit's place. A leftover above CapOffset
            // adds one row and sets isCapValid, but the top is still a face block because no cap
            // exists.
            blkCount =
              Convert.ToInt32((Section.WallStructure.Geometry.Ht - GlobalVar.FaceBlocks[0].Height_M) /
                              blkHt);

            if (Section.WallStructure.Geometry.Ht -
                (blkHt*blkCount + GlobalVar.FaceBlocks[0].Height_M) >
                WallStructureRef.Geometry.CapOffset)
            {
              blkCount += 1;
              isCapValid = true;
            }
          }
          // Ultrablock - End
        }

        else
        {
          if (GlobalVar.CapBlocks.Count > 0)
          {
            // For the other vendors, a leftover above CapOffset always adds a row, and the top row
            // takes a cap whenever any cap exists.
            blkCount =
              Convert.ToInt32(
                (Section.WallStructure.Geometry.Ht - GlobalVar.CapBlocks[0].Height_M)/blkHt);

            if (Section.WallStructure.Geometry.Ht -
                (blkHt*blkCount + GlobalVar.CapBlocks[0].Height_M) >
                WallStructureRef.Geometry.CapOffset)
            {
              blkCount += 1;
            }
          }

          else
          {
            // The top unit here is itself a face block of height blkHt, so one blkHt comes off the
            // height before dividing.
            blkCount =
              Convert.ToInt32((Section.WallStructure.Geometry.Ht - blkHt)/blkHt);

            if (
              Section.WallStructure.Geometry.Ht -
                (blkHt*blkCount + blkHt) > WallStructureRef.Geometry.CapOffset)
            {
              blkCount += 1;
            }
          }
        }

        // The top row's origin sits at the combined height of the blkCount rows below it. The
        // value is narrowed through float to match the PointF coordinates it feeds.
        double intercept = (float) (blkCount*blkHt);

        // First Row
        var rec3a = new Row();
        rec3a.Blocks = new List<BlockRec>(); 

        if (GlobalVar.BlockVendor.CompanyName == "Ultrablock" ||
            GlobalVar.BlockVendor.CompanyName == "TerraBlock")
        {
          if (isCapValid)
          {
            if (GlobalVar.CapBlocks.Count > 0)
            {
              // A cap is used only when the gap left above it is under half a face block.
              // Otherwise a face block fills the top.
              if (Section.WallStructure.Geometry.Ht -
                  (blkCount*blkHt + GlobalVar.CapBlocks[0].Height_M) <
                  GlobalVar.FaceBlocks[0].Height_M/2)
                rec3a.Blocks.Add(new WallBlocks(GlobalVar.CapBlocks[0]));
              else
                rec3a.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));
            }

            else
              rec3a.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));
          }

          else
            rec3a.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));
        }
        else
        {
          if (GlobalVar.CapBlocks.Count > 0)
            rec3a.Blocks.Add(new WallBlocks(GlobalVar.CapBlocks[0]));
          else
            rec3a.Blocks.Add(new WallBlocks(GlobalVar.FaceBlocks[0]));
        }

        Section.WallStructure.WallBlocks.Add(rec3a);

        Section.WallStructures.Add(WallStructureRef);

        // X follows the batter as intercept × tan(Alpha − π/2). A vertical wall (Alpha = π/2)
        // gives X = 0, and each lower row shifts by its height times that tangent.
        if (GlobalVar.CapBlocks.Count > 0)
          WallStructureRef.WallBlocks[0].Blocks[0].BlockOrigin =
            new PointF(
              (float) (intercept*
                       Math.Tan(WallStructureRef.Geometry.Alpha - Math.PI/2)),
              (float) intercept);
        else
          WallStructureRef.WallBlocks[0].Blocks[0].BlockOrigin =
            new PointF(
              (float) (intercept*
                       Math.Tan(WallStructureRef.Geometry.Alpha - Math.PI/2)),
              (float) intercept);

        WallStructureRef.WallBlocks[0].Blocks[0].Vendor = rec3a.Blocks[0].Vendor;
        WallStructureRef.WallBlocks[0].CopyBlock(rec3a.Blocks[0]);
        // After this step intercept is (blkCount − 1)·blkHt. The loop runs r = 1 through blkCount,
        // one blkHt lower each time, so the last row lands at zero.
        intercept -= (float) blkHt;

        // Other Blocks
        for (var r = 1; r <= blkCount; r++)
        {
          var rec = new Row();

          rec.Blocks = new List<BlockRec>();

          var wb = new WallBlocks(GlobalVar.FaceBlocks[0]);

          rec.Blocks.Add(wb);

          // Float rounding can leave a tiny positive remainder such as 1e-7 at the base. Snapping
          // it to zero puts the bottom row's origin exactly on the base.
          if (intercept < 0.001) intercept = 0;

          rec.Blocks[0].BlockOrigin =
            new PointF(
              (float)
                (intercept*
                 Math.Tan(WallStructureRef.Geometry.Alpha - Math.PI/2)), (float) intercept);

          WallStructureRef.WallBlocks.Add(rec);

          Section.WallStructures.Add(WallStructureRef);

          WallStructureRef.WallBlocks[r].Blocks[0].Vendor = rec.Blocks[0].Vendor;

          WallStructureRef.WallBlocks[r].CopyBlock(rec.Blocks[0]);

          intercept -= (float) blkHt;
        }

        // The design height is the wall height less the Y origin of the last (bottom) row in the
        // list.
        WallStructureRef.Geometry.DesignHt =
          (WallStructureRef.Geometry.Ht -
           WallStructureRef.WallBlocks[Section.WallStructure.WallBlocks.Count - 1].BlockOrigin.Y);

        WallStructureRef.BlkVendor = GlobalVar.BlockVendor.CompanyName;

        WallStructureRef.GrdVendor = GlobalVar.GridVendor;

        Design design = null;
        // The matching gravity design is tried first, and reinforcing is laid out only when it
        // fails.
        switch (Section.DesignMethod)
        {
          case TDesignMethod.AASHTO_2002:
            design = new GravityAASHTO96(Section);
            break;
          case TDesignMethod.AASHTO_LRFD:
            design = new GravityAASHTOLRFDDesign(Section);
            break;
          case TDesignMethod.AASHTO_LRFD_2012:
            design = new GravityLRFD2012Design(Section);
            break;
          case TDesignMethod.AASHTO_LRFD_2014:
            design = new GravityLrfd2014Design(Section);
            break;
          case TDesignMethod.CAN_CSA_S6:
            design = new GravityCsa2012Design(Section);
            break;
          case TDesignMethod.AASHTO_LRFD_2020:
            design = new GravityLrfd2020Design(Section);
            break;
        }

        var b = design.Calculate(TCalcMode.cmNewCalc, Section.WallStructure);

        // ForceReinforcing, or a failing base-to-height check, turns a passing gravity result into
        // a failure so that reinforcing is laid out anyway.
        if (Section.ForceReinforcing ||
            !Routines.Routines.CheckBaseToHeight(Section.WallStructure))
          b = false;

        // A passing gravity design ends Layout here, unless CheckName succeeds on the upper-case
        // vendor name. This return skips the geometry and ratio gathering below.
        if (b &&
            !Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(),
              0, 7, "BASKETS"))
          return;

        // The global gravity flag is cleared before the layers are refreshed and calculated, so
        // the rest of the run treats the wall as reinforced.
        GlobalVar.Gravity = false;

        foreach (var r in Section.WallStructure.Reinforcing)
          Routines.Routines.UpdateReinforcing(r);

        WallStructureRef.CalcMode = TCalcMode.cmNewCalc;

        Calculate(TCalcMode.cmNewCalc, Section.WallStructure, Section.WallStructure.Reinforcing);

        // Rerun after new blocks
        Routines.Routines.CheckTopOfWall(Section, Section.WallStructure);

        // CalcMode is set before each Calculate call to match the mode that call is given.
        Section.WallStructure.CalcMode = TCalcMode.cmReCalc;

        Calculate(TCalcMode.cmReCalc, Section.WallStructure, Section.WallStructure.Reinforcing);
      }
      else
      {
        // Rerun after new blocks
        Routines.Routines.CheckTopOfWall(Section, Section.WallStructure);

        Section.WallStructure.CalcMode = TCalcMode.cmReCalc;

        Calculate(TCalcMode.cmReCalc, Section.WallStructure, Section.WallStructure.Reinforcing);
      }

      CalcGeometry(WallStructureRef.Geometry.Ht);

      // The governing ratios start at 1000 so that the first layer's value replaces them. With no
      // layers they stay at 1000, and both pullout totals stay at 0.
      Section.WallStructure.OFoS.SlidingRein = 1000;
      Section.WallStructure.OFoS.ConnPeak = 1000;
      Section.WallStructure.seisOFoS.SlidingRein = 1000;
      Section.WallStructure.seisOFoS.SlidingReinPae = 1000;
      Section.WallStructure.seisOFoS.SlidingReinPir = 1000;

      Section.WallStructure.TotalPullout = 0;
      Section.WallStructure.TotalPulloutS = 0;

      for (var ritem = 0; ritem < Section.WallStructure.Reinforcing.Count; ritem++)
      {
        if (Section.WallStructure.Reinforcing[ritem].OFoS.SlidingRein < Section.WallStructure.OFoS.SlidingRein)
          Section.WallStructure.OFoS.SlidingRein = Section.WallStructure.Reinforcing[ritem].OFoS.SlidingRein;

        if (Section.WallStructure.Seismic.SeismicOn)
        {
          // Seismic minima come only from layers that carry a SeisOFoS, and only when seismic is
          // on.
          if (Section.WallStructure.Reinforcing[ritem].SeisOFoS != null)
            if (Section.WallStructure.Reinforcing[ritem].SeisOFoS.SlidingRein <
                Section.WallStructure.seisOFoS.SlidingRein)
              Section.WallStructure.seisOFoS.SlidingRein =
                Section.WallStructure.Reinforcing[ritem].SeisOFoS.SlidingRein;

          if (Section.WallStructure.Reinforcing[ritem].SeisOFoS != null)
            if (Section.WallStructure.Reinforcing[ritem].SeisOFoS.SlidingReinPae <
                Section.WallStructure.seisOFoS.SlidingReinPae)
              Section.WallStructure.seisOFoS.SlidingReinPae =
                Section.WallStructure.Reinforcing[ritem].SeisOFoS.SlidingReinPae;

          if (Section.WallStructure.Reinforcing[ritem].SeisOFoS != null)
            if (Section.WallStructure.Reinforcing[ritem].SeisOFoS.SlidingReinPir <
                Section.WallStructure.seisOFoS.SlidingReinPir)
              Section.WallStructure.seisOFoS.SlidingReinPir =
                Section.WallStructure.Reinforcing[ritem].SeisOFoS.SlidingReinPir;
        }

        Section.WallStructure.TotalPullout += Section.WallStructure.Reinforcing[ritem].Pullout;

        // With this preference set, the base shear is added inside the loop, once per layer. With
        // three layers it is added three times.
        if (GlobalVar.Preferences.BlockShearInTotalPullout)
          Section.WallStructure.TotalPullout += Section.WallStructure.GetBaseShear(WallStructureRef.ResultData.Vert[1]);

        Section.WallStructure.TotalPulloutS += Section.WallStructure.Reinforcing[ritem].SPullout;

        if (GlobalVar.Preferences.BlockShearInTotalPullout)
          Section.WallStructure.TotalPulloutS += Section.WallStructure.GetBaseShear(WallStructureRef.ResultData.Vert[1]);

        double conct;

        // The connection ratio is Conn over Tmax, and under AASHTO 2002 it is also multiplied by
        // IFoS.ConnPeak. For example, Conn 3000 and Tmax 2000 give 1.5 under LRFD.
        if (Section.DesignMethod == TDesignMethod.AASHTO_2002)
        {
          conct = WallStructureRef.Reinforcing[ritem].Conn*WallStructureRef.IFoS.ConnPeak/
                                 WallStructureRef.Reinforcing[ritem].Tmax;
        }
        else
        {
          conct = WallStructureRef.Reinforcing[ritem].Conn/
                         WallStructureRef.Reinforcing[ritem].Tmax;
        }

        // The smallest ratio over all layers becomes the wall's ConnPeak.
        if (conct < Section.WallStructure.OFoS.ConnPeak)
        {
          Section.WallStructure.OFoS.ConnPeak = conct;
        }


      }

      
    }
  }
}

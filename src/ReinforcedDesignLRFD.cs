/*
 * Runs a segmental retaining wall design with geogrid layers, stepping through layout, static and
 * seismic stability checks, and then recomputing the final static force and moment sums. Calculate
 * sets the largest grid spacing from the block sizes and assigns the grid types in use. It then
 * follows one of two paths: a new calculation that picks reinforcement lengths, or a recalculation
 * that keeps the stored layers. Both paths call CalcReactions, which runs CalcGeometry, then
 * CalcEarthForces, then the weight, force and moment routines in a fixed order. Seismic checks are
 * controlled by toggling wallStructure.Seismic.SeismicOn around individual calls, so each check
 * sees static or seismic loads as needed.
 */
using CydaZo.Routines;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CydaZo
{
  public partial class ReinforcedDesignLRFD : ReinforcedDesign
  {
    public Reinforcing _tmpReinforcing;

    private GravityAASHTOLRFDDesign GravityAASHTOLRFDDesign
    {
      get;
      set;
    }

    public ReinforcedDesignLRFD(Section section)
      : base(section)
    {
      // Every section built through this class starts with the NCMA_09_3rd_Ed design method, which
      // decides the branch taken in SetMinimumReinforcementLength.
      section.DesignMethod = TDesignMethod.NCMA_09_3rd_Ed;
    }

    public override bool Calculate(TCalcMode calcMode, WallStructure wallStructure, List<Reinforcing> reinforcing)
    {
      double d;
      double d1;
      // A recalculation rebuilds the wall from its stored structure first, so the block list and
      // geometry used below are current.
      if (calcMode == TCalcMode.cmReCalc)
      {
        this.ReBuildWall(wallStructure);
      }
      // A first block shorter than 0.2 triggers a refresh of every available block from the vendor
      // catalogue. A unit that cannot be found is reported and left unchanged, and the loop moves
      // on to the next unit.
      if (wallStructure.WallBlocks[0].Height_M < 0.2)
      {
        foreach (WallBlocks allBlocksAvailable in GlobalVar.AllBlocksAvailable)
        {
          int num = Routines.Routines.FindBlock(GlobalVar.BlockVendor.CompanyName, allBlocksAvailable.LongName);
          if (num < 0)
          {
            MessageBox.Show(string.Concat("Unit ", allBlocksAvailable.LongName, " not found."));
          }
          else
          {
            allBlocksAvailable.Copy(GlobalVar.AllBlocksAvailable[num]);
          }
        }
      }
      d = Routines.Routines.GetBlockDepth();
      d1 = Routines.Routines.GetBlockHeight();
      // WMaxSpacing is always a whole number of block heights (d1). A user override rounds
      // MaxGridSpacing to the nearest multiple and skips every other limit below.
      if (wallStructure.Geometry.OverrideSpacing)
      {
        this.WMaxSpacing = Math.Round(wallStructure.Geometry.MaxGridSpacing / d1, 0) * d1;
      }
      else
      {
        // Without an override, the spacing starts at twice the block depth in whole block heights,
        // held under a fixed limit passed through Util.ft_mt. If rounding to the nearest whole
        // course pushes it over that limit, it drops by one course.
        if (2 * d > Util.ft_mt(2.6666666666666665))
        {
          int num1 = (int)Math.Round(Util.ft_mt(2.6666666666666665) / d1, 0);
          this.WMaxSpacing = (double)num1 * d1;
          if (this.WMaxSpacing > Util.ft_mt(2.6666666666666665))
          {
            this.WMaxSpacing = (double)(num1 - 1) * d1;
          }
        }
        else
        {
          this.WMaxSpacing = (int)Math.Round(2 * d / d1, 0) * d1;
        }
        // The result is then capped by MaxGridSpacing. For example, spacing 1.0 with d1 0.2 and
        // MaxGridSpacing 0.7 gives Math.Round(3.5) = 4, which is 0.8 and too large, so it steps
        // down to 3 courses, 0.6. It is never left below one block height.
        if (this.WMaxSpacing > wallStructure.Geometry.MaxGridSpacing)
        {
          int num2 = (int)Math.Round(wallStructure.Geometry.MaxGridSpacing / d1, 0);
          this.WMaxSpacing = (double)num2 * d1;
          if (Math.Round(this.WMaxSpacing, 2) > wallStructure.Geometry.MaxGridSpacing && num2 > 1)
          {
            this.WMaxSpacing = (double)(num2 - 1) * d1;
          }
          if (this.WMaxSpacing < d1)
          {
            this.WMaxSpacing = d1;
          }
        }
        // For this vendor, the spacing is set to four block heights whenever that is below
        // MaxGridSpacing, replacing the value worked out above.
        if (GlobalVar.BlockVendor.CompanyName == "Envirolok" && 4 * d1 < wallStructure.Geometry.MaxGridSpacing)
        {
          this.WMaxSpacing = 4 * d1;
        }
      }
      base.CalcInitialize(this.Section, wallStructure);
      // Each available grid is copied with the wall's Rc and assigned by its type. If several
      // grids share a type, the last one in the list wins. The Intermediate flag sets IntermGrid
      // as well, whatever the grid's type.
      foreach (Reinforcing gridsAvailable in GlobalVar.GridsAvailable)
      {
        switch (gridsAvailable.Reintype)
        {
          case TReinTypes.rfprimary:
            {
              this.PrimGrid = new Reinforcing(gridsAvailable)
              {
                Rc = wallStructure.Geometry.Rc
              };
              this.Section.PrimaryGrid = gridsAvailable.Name;
              break;
            }
          case TReinTypes.rfsecondary:
            {
              this.SecGrid = new Reinforcing(gridsAvailable)
              {
                Rc = wallStructure.Geometry.Rc
              };
              this.Section.SecondaryGrid = gridsAvailable.Name;
              break;
            }
          case TReinTypes.rfthird:
            {
              this.ThirdGrid = new Reinforcing(gridsAvailable)
              {
                Rc = wallStructure.Geometry.Rc
              };
              this.Section.ThirdGrid = gridsAvailable.Name;
              break;
            }
        }
        if (!gridsAvailable.Intermediate)
        {
          continue;
        }
        this.IntermGrid = new Reinforcing(gridsAvailable)
        {
          Rc = wallStructure.Geometry.Rc
        };
      }
      this.CalcCenterOfMassBlock();
      if (calcMode == TCalcMode.cmNewCalc)
      {
        // A new calculation starts from the minimum length. A positive FixedLen replaces it.
        wallStructure.ResultData.FreinLength = this.SetMinimumReinforcementLength(wallStructure);
        if (wallStructure.Geometry.FixedLen > 0)
        {
          wallStructure.ResultData.FreinLength = wallStructure.Geometry.FixedLen;
        }
        // The seismic flag is saved and switched off, so the base shear and grid layout are worked
        // out for static loads. It is turned back on only for CalcSlidingRein.
        bool seismicOn = wallStructure.Seismic.SeismicOn;
        wallStructure.Seismic.SeismicOn = false;
        this.GetBaseShear();
        this.SetGeogridLayout();
        // SetGeogridLayout must produce at least one layer, because every step below reads the
        // last layer in wallStructure.Reinforcing.
        if (wallStructure.Reinforcing.Count == 0)
        {
          throw new Exception("No Reinforcing has been calculated");
        }
        this.SetSlidingLength();
        // BaseGridReduction is the grid pressure at a quarter of the last layer's origin height,
        // multiplied by half that height. With ReinOrigin.Y = 0.8, the pressure is taken at 0.2
        // and multiplied by 0.4.
        double item = wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].ReinOrigin.Y / 4;
        wallStructure.ResultData.BaseGridReduction = this.CalcGridPressure(item, seismicOn) * (wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].ReinOrigin.Y / 2);
        // Pullout is first checked at the minimum length. The sliding check then runs with the
        // user's seismic setting. The static checks are then repeated using the last layer's
        // length, which the sliding step may have changed.
        this.CalcReactions(0, wallStructure.ResultData.FreinLength);
        this.CalcPullout(wallStructure);
        wallStructure.Seismic.SeismicOn = seismicOn;
        this.CalcSlidingRein();
        wallStructure.Seismic.SeismicOn = false;
        this.CalcReactions(0, wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].Lngth);
        this.CalcPullout(wallStructure);
        this.CalcSliding();
        this.CalcOverturning();
        this.CalcEccentricity();
        this.CalcBearing(wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].Lngth);
        this.CalcShear();
        this.CalcBending();
        wallStructure.Seismic.SeismicOn = seismicOn;
        // After the seismic flag is restored, no layer may end up shorter than FreinLength.
        // Shorter layers are lengthened to it, and longer ones are kept.
        this.SetSlidingLength();
        foreach (Reinforcing reinforcingLayer in wallStructure.Reinforcing)
        {
          if (reinforcingLayer.Lngth >= wallStructure.ResultData.FreinLength)
          {
            continue;
          }
          reinforcingLayer.Lngth = wallStructure.ResultData.FreinLength;
        }
      }
      else
      {
        // A recalculation keeps the user's layers. FixedLen is applied here, but FreinLength is
        // later reset from the last layer's length.
        if (wallStructure.Geometry.FixedLen > 0)
        {
          wallStructure.ResultData.FreinLength = wallStructure.Geometry.FixedLen;
        }
        // If the first layer's length is zero, every layer is set to MinLh × Ht. When O7HDepth is
        // set, the last block's length is added and the sum is rounded to one decimal.
        if (wallStructure.Reinforcing.Count > 0 && wallStructure.Reinforcing[0].Lngth == 0)
        {
          MessageBox.Show("Reinforcing lengths zero, defaulting to minLength");
          foreach (Reinforcing reinforcing1 in wallStructure.Reinforcing)
          {
            double lMinLh;
            if (GlobalVar.Preferences.O7HDepth)
            {
              lMinLh = Math.Round(wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht + wallStructure.WallBlocks[wallStructure.WallBlocks.Count - 1].Length, 1);
            }
            else
            {
              lMinLh = wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht;
            }
            reinforcing1.Lngth = lMinLh;
          }
        }
        // A recalculation with no layers stops here and returns false. This is the only path in
        // Calculate that reports failure without throwing.
        if (wallStructure.Reinforcing.Count == 0)
        {
          MessageBox.Show("no reinforcing, aborting calc.");
          return false;
        }
        wallStructure.ResultData.FreinLength = wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].Lngth;
        this.CalcSlidingRein();
        this.SetGeogridLayout();
        double single = wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].ReinOrigin.Y / 4;
        wallStructure.ResultData.BaseGridReduction = this.CalcGridPressure(single, wallStructure.Seismic.SeismicOn) * (wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].ReinOrigin.Y / 2);
        this.CalcReactions(0, wallStructure.ResultData.FreinLength);
        // With seismic loads on, the external, internal and tension seismic checks run on the
        // reactions just computed, before sliding and overturning.
        if (wallStructure.Seismic.SeismicOn)
        {
          this.CalcSeismicExt();
          this.CalcSeismicInt();
          this.CalcSeismicTension();
        }
        this.GetBaseShear();
        this.CalcSliding();
        this.CalcOverturning();
        // When seismic loads are on, pullout is checked once more under static loads. The flag is
        // then restored before the seismic pullout check that follows.
        if (wallStructure.Seismic.SeismicOn)
        {
          bool flag = wallStructure.Seismic.SeismicOn;
          wallStructure.Seismic.SeismicOn = false;
          this.CalcReactions(0, wallStructure.ResultData.FreinLength);
          this.CalcPullout(wallStructure);
          wallStructure.Seismic.SeismicOn = flag;
        }
        this.CalcPullout(wallStructure);
        this.CalcEccentricity();
        this.CalcBearing(wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].Lngth);
        this.CalcShear();
        this.CalcBending();
      }
      // Both paths end by recomputing the reactions at FreinLength under static loads. The force
      // and moment routines that follow therefore leave static results in the shared state, and
      // the seismic flag is restored afterwards.
      if (!wallStructure.Seismic.SeismicOn)
      {
        this.CalcReactions(0, wallStructure.ResultData.FreinLength);
      }
      else
      {
        bool seismicOn1 = wallStructure.Seismic.SeismicOn;
        wallStructure.Seismic.SeismicOn = false;
        this.CalcReactions(0, wallStructure.ResultData.FreinLength);
        wallStructure.Seismic.SeismicOn = seismicOn1;
      }
      this.CalcWeights();
      this.CalcVerticals();
      this.CalcHorizontals();
      this.CalcLengths();
      this.CalcLengthsCenter();
      this.CalcMoments();
      this.CalcMomentsCenter();
      this.SumForces();
      this.SumMoments();
      this.SumMomentsCenter();
      return true;
    }

    public double SetMinimumReinforcementLength(WallStructure wallStructure)
    {
      double num;
      // For NCMA_09_3rd_Ed, MinLen is used as it stands when it reaches MinLh × Ht. Otherwise
      // MinLh × Ht is rounded to the nearest Increment and raised by one Increment if rounding
      // went low. For example, MinLh 0.7, Ht 4.6 and Increment 0.5 give 3.22, which rounds to 6 ×
      // 0.5 = 3.0, below 3.22, so the result is 3.5.
      if (this.Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
      {
        if (wallStructure.Geometry.MinLen >= wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht)
        {
          num = wallStructure.Geometry.MinLen;
        }
        else
        {
          num = Math.Round(wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht / wallStructure.Geometry.Increment) * wallStructure.Geometry.Increment;
          if (num < wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht)
          {
            num += wallStructure.Geometry.Increment;
          }
        }
      }
      else
      {
        // In the other design methods, MinLh × Ht is counted in Increments. A remainder adds one
        // Increment, and O7HDepth adds the last block's length on top.
        double minLh = (int)Math.Round(wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht / wallStructure.Geometry.Increment);
        double minLh1 = 0;
        if (GlobalVar.Preferences.O7HDepth)
        {
          if (wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht % wallStructure.Geometry.Increment > 0)
          {
            minLh1 = (minLh + 1) * wallStructure.Geometry.Increment + wallStructure.WallBlocks[wallStructure.WallBlocks.Count - 1].Length;
          }
          else
          {
            minLh1 = minLh * wallStructure.Geometry.Increment + wallStructure.WallBlocks[wallStructure.WallBlocks.Count - 1].Length;
          }
        }
        else if (wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht % wallStructure.Geometry.Increment <= 0)
        {
          minLh1 = minLh * wallStructure.Geometry.Increment;
        }
        else
        {
          minLh1 = (minLh + 1) * wallStructure.Geometry.Increment;
        }
        if (this.Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
        {
          double single = (int)(minLh1 / wallStructure.Geometry.Increment);
          minLh1 = single * wallStructure.Geometry.Increment;
        }
        // After rounding to one decimal, the length grows one Increment at a time until it is at
        // least MinLh × Ht and at least MinLen, so the result never falls below either.
        minLh1 = Math.Round(minLh1, 1);
        num = minLh1;
        while (wallStructure.Geometry.MinLh * wallStructure.Geometry.Ht > minLh1)
        {
          minLh1 += wallStructure.Geometry.Increment;
          num = minLh1;
        }
        while (wallStructure.Geometry.MinLen > minLh1)
        {
          minLh1 += wallStructure.Geometry.Increment;
          num = minLh1;
        }
      }
      return num;
    }

    /// <summary>
    /// Geometry must run before earth forces, which read CalcSlopeInt and SlopeOff. Seismic Pa is
    /// computed before the horizontals, which take its forces, and the lever arms and moments.
    /// </summary>
    public override void CalcReactions(double height, double length)
    {
      // Every step after this writes into shared state on WallStructureRef, and each reads what
      // the earlier steps left there, so the order of these calls matters.
      this.CalcGeometry(height, length);
      this.CalcEarthForces(height);
      this.CalcWeights();
      this.CalcVerticals();
      base.WallStructureRef.ExternalEP.CalcSeismicPa();
      this.CalcHorizontals();
      this.CalcLengths();
      this.CalcLengthsCenter();
      this.CalcMoments();
      this.CalcMomentsCenter();
      this.SumForces();
      this.SumMoments();
      this.SumMomentsCenter();
    }

    public override void CalcGeometry(double localHt, double length)
    {
      base.CalcGeometry(localHt, length);
      EarthPressure earthPressureExternal = Routines.Routines.GetEarthPressureExternal(base.WallStructureRef);
      double single = length;
      // When the first two blocks have the same length, GradeTop.X is moved to the back of
      // whichever of those two blocks extends past it. The position allows for the wall tilt
      // (cosine of the tilt on length, tangent of the tilt on height).
      if (base.WallStructureRef.WallBlocks.Count > 1 && base.WallStructureRef.WallBlocks[0].Length == base.WallStructureRef.WallBlocks[1].Length)
      {
        if (base.WallStructureRef.WallBlocks[0].Length + base.WallStructureRef.WallBlocks[0].BlockOrigin.X <= base.WallStructureRef.GeoPts.GradeTop.X)
        {
          if (base.WallStructureRef.WallBlocks.Count >= 2 && base.WallStructureRef.WallBlocks[1].Length + base.WallStructureRef.WallBlocks[1].BlockOrigin.X > base.WallStructureRef.GeoPts.GradeTop.X)
          {
            base.WallStructureRef.GeoPts.GradeTop.X = (float)(base.WallStructureRef.WallBlocks[1].Length * Math.Cos(base.WallStructureRef.Geometry.Tilt) + base.WallStructureRef.WallBlocks[1].BlockOrigin.X);
            if (base.WallStructureRef.Geometry.Tilt > 0)
            {
              base.WallStructureRef.GeoPts.GradeTop.X += (float)(base.WallStructureRef.WallBlocks[0].Height_M * Math.Tan(base.WallStructureRef.Geometry.Tilt));
            }
          }
        }
        else
        {
          base.WallStructureRef.GeoPts.GradeTop.X = (float)(base.WallStructureRef.WallBlocks[0].Length * Math.Cos(base.WallStructureRef.Geometry.Tilt) + base.WallStructureRef.WallBlocks[0].BlockOrigin.X);
          if (base.WallStructureRef.Geometry.Tilt > 0)
          {
            base.WallStructureRef.GeoPts.GradeTop.X += (float)(base.WallStructureRef.WallBlocks[0].Height_M * Math.Tan(base.WallStructureRef.Geometry.Tilt));
          }
        }
      }
      double length1 = 0;
      // length1 is the second block's length, or the first block's length when the wall has only
      // one block. It is the smallest value allowed for the calculated reinforcement end.
      length1 = (base.WallStructureRef.WallBlocks.Count <= 1 ? base.WallStructureRef.WallBlocks[0].Length : base.WallStructureRef.WallBlocks[1].Length);
      double tan = Math.Tan(base.WallStructureRef.Geometry.SlopeAngle);
      base.WallStructureRef.GeoPts.CalcBottomFront.X = base.WallStructureRef.GeoPts.BottomBack.X;
      base.WallStructureRef.GeoPts.CalcBottomFront.Y = base.WallStructureRef.GeoPts.BottomBack.Y;
      // Reinforcement ends are measured from the front of the wall for the drawn points.
      // CalcReinEndBottom.X takes the plain length, at least length1. Its top point is offset by
      // the tangent of the external face angle times the wall height.
      base.WallStructureRef.GeoPts.ReinEndBottom.X = (float)(base.WallStructureRef.GeoPts.BottomFront.X + single);
      base.WallStructureRef.GeoPts.ReinEndBottom.Y = base.WallStructureRef.GeoPts.BottomBack.Y;
      base.WallStructureRef.GeoPts.ReinEndTop.X = (float)(base.WallStructureRef.GeoPts.GradeTopFront.X + single - length1);
      base.WallStructureRef.GeoPts.ReinEndTop.Y = base.WallStructureRef.GeoPts.GradeTop.Y;
      base.WallStructureRef.GeoPts.CalcReinEndBottom.X = (float)single;
      if (base.WallStructureRef.GeoPts.CalcReinEndBottom.X < (float)length1)
      {
        base.WallStructureRef.GeoPts.CalcReinEndBottom.X = (float)length1;
      }
      base.WallStructureRef.GeoPts.CalcReinEndBottom.Y = base.WallStructureRef.GeoPts.CalcBottomFront.Y;
      base.WallStructureRef.GeoPts.CalcReinEndTop.X = (float)(base.WallStructureRef.GeoPts.CalcReinEndBottom.X + Math.Tan(base.WallStructureRef.ExternalEP.FFaceAngle) * base.WallStructureRef.Geometry.Ht);
      base.WallStructureRef.GeoPts.CalcReinEndTop.Y = base.WallStructureRef.GeoPts.ReinEndTop.Y;
      double fFaceAngle = earthPressureExternal.FFaceAngle;
      // CalcSlopeInt uses a vertical line (pi/2) for AASHTO or LRFD design types with a batter
      // under 10 degrees. In every other case the line is leaned back by the external face angle.
      if ((base.Section.DesignType == TDesign.AASHTO || base.Section.DesignType == TDesign.LRFD) && base.WallStructureRef.Geometry.Batter < Util.Radians(10))
      {
        base.WallStructureRef.GeoPts.CalcSlopeInt = earthPressureExternal.FindSlopeIntercept(base.WallStructureRef, 1.5707963267948966, false);
      }
      else if (base.WallStructureRef.Geometry.Batter < Util.Radians(10))
      {
        base.WallStructureRef.GeoPts.CalcSlopeInt = earthPressureExternal.FindSlopeIntercept(base.WallStructureRef, 1.5707963267948966 - fFaceAngle, false);
      }
      else
      {
        base.WallStructureRef.GeoPts.CalcSlopeInt = earthPressureExternal.FindSlopeIntercept(base.WallStructureRef, 1.5707963267948966 - fFaceAngle, false);
      }
      // In gravity mode, the external height is SlopeInt.Y plus the rise of the last block over
      // the tilt. Otherwise the internal height is measured down from the top to localHt, and the
      // external height runs from the bottom back to the slope intercept.
      if (GlobalVar.Gravity)
      {
        double y = base.WallStructureRef.GeoPts.SlopeInt.Y+((1 * Math.Sin(base.WallStructureRef.Geometry.Tilt)) * base.WallStructureRef.WallBlocks[base.WallStructureRef.WallBlocks.Count - 1].Length);
        earthPressureExternal.FLocalHeight = y;
      }
      else
      {
        base.WallStructureRef.InternalEP.FLocalHeight = base.WallStructureRef.Geometry.Ht - localHt;
        earthPressureExternal.FLocalHeight = (base.WallStructureRef.GeoPts.CalcSlopeInt.Y - base.WallStructureRef.GeoPts.BottomBack.Y);
      }
      base.WallStructureRef.GeoPts.CalcVertBack.X = base.WallStructureRef.GeoPts.ReinEndBottom.X;
      // When the slope crest lies beyond the top of the reinforcement, the vertical back is placed
      // on the slope line above ReinEndBottom.X. Otherwise it sits at the crest height.
      if (base.WallStructureRef.GeoPts.SlopeOff.X > base.WallStructureRef.GeoPts.ReinEndTop.X)
      {
        base.WallStructureRef.GeoPts.CalcVertBack.Y = (float)((base.WallStructureRef.GeoPts.ReinEndBottom.X - base.WallStructureRef.GeoPts.SlopeToe.X) * tan + base.WallStructureRef.GeoPts.GradeTop.Y);
        return;
      }
      base.WallStructureRef.GeoPts.CalcVertBack.Y = base.WallStructureRef.GeoPts.SlopeOff.Y;
    }

    public override void CalcEarthForces(double localHt)
    {
      // The external pressure takes its soil properties from the external soil. The submerged unit
      // weight is GammaSat minus the unit weight of water.
      base.WallStructureRef.ExternalEP.FPhi = base.WallStructureRef.ExternalSoil.Phi;
      base.WallStructureRef.ExternalEP.FCoh = base.WallStructureRef.ExternalSoil.Coh;
      base.WallStructureRef.ExternalEP.FGamma = base.WallStructureRef.ExternalSoil.Gamma;
      base.WallStructureRef.ExternalEP.FGammaSub = base.WallStructureRef.ExternalSoil.GammaSat - GlobalVar.GammaWater;
      base.WallStructureRef.ExternalEP.FFillType = base.WallStructureRef.ExternalSoil.FillTypes;
      // With NCMAVerticalForceBeta, delta follows the external slope angle, which is zero on flat
      // ground. Otherwise delta is phi, or phi scaled by the Delta preference when SpecDelta is
      // set.
      if (base.Section.NCMAVerticalForceBeta)
      {
        if (base.WallStructureRef.Geometry.SlopeAngle != 0)
        {
          if (base.WallStructureRef.GeoPts.SlopeOff.X >= 2 * base.WallStructureRef.GeoPts.CalcSlopeInt.Y)
          {
            base.WallStructureRef.ExternalEP.FSlopeAngle = base.WallStructureRef.Geometry.SlopeAngle;
          }
          else
          {
            double single = (base.WallStructureRef.GeoPts.SlopeOff.Y - base.WallStructureRef.GeoPts.CalcSlopeInt.Y) / (2 * base.WallStructureRef.GeoPts.CalcSlopeInt.Y - base.WallStructureRef.GeoPts.CalcSlopeInt.X);
            base.WallStructureRef.ExternalEP.FSlopeAngle = Math.Atan(single);
          }
          base.WallStructureRef.ExternalEP.FDelta = base.WallStructureRef.ExternalEP.FSlopeAngle;
        }
        else
        {
          base.WallStructureRef.ExternalEP.FDelta = 0;
        }
      }
      else if (!GlobalVar.Preferences.SpecDelta)
      {
        base.WallStructureRef.ExternalEP.FDelta = base.WallStructureRef.ExternalSoil.Phi;
      }
      else
      {
        base.WallStructureRef.ExternalEP.FDelta = GlobalVar.Preferences.Delta * base.WallStructureRef.ExternalSoil.Phi;
      }
      base.WallStructureRef.InternalEP.FPhi = base.WallStructureRef.InternalSoil.Phi;
      base.WallStructureRef.InternalEP.FCoh = base.WallStructureRef.InternalSoil.Coh;
      base.WallStructureRef.InternalEP.FGamma = base.WallStructureRef.InternalSoil.Gamma;
      base.WallStructureRef.InternalEP.FGammaSub = base.WallStructureRef.InternalSoil.GammaSat - GlobalVar.GammaWater;
      base.WallStructureRef.InternalEP.FFillType = base.WallStructureRef.InternalSoil.FillTypes;
      // The internal wall friction is fixed at two-thirds of the internal soil phi, whatever the
      // design method.
      base.WallStructureRef.InternalEP.FDelta = 0.6666666865348816 * base.WallStructureRef.InternalSoil.Phi;
      // ResultAngle is delta less the face angle, clamped at zero. For example, delta 30 degrees
      // and face 10 degrees give 20 degrees, while a 35 degree face gives 0.
      if (base.WallStructureRef.ExternalEP.FDelta - base.WallStructureRef.ExternalEP.FFaceAngle <= 0)
      {
        base.WallStructureRef.ExternalEP.ResultAngle = 0;
      }
      else
      {
        base.WallStructureRef.ExternalEP.ResultAngle = base.WallStructureRef.ExternalEP.FDelta - base.WallStructureRef.ExternalEP.FFaceAngle;
      }
      if (base.WallStructureRef.InternalEP.FDelta - base.WallStructureRef.InternalEP.FFaceAngle <= 0)
      {
        base.WallStructureRef.InternalEP.ResultAngle = 0;
      }
      else
      {
        base.WallStructureRef.InternalEP.ResultAngle = base.WallStructureRef.InternalEP.FDelta - base.WallStructureRef.InternalEP.FFaceAngle;
      }
      // The internal slope always takes the geometry slope angle. The external slope is kept only
      // when the slope begins at or beyond GradeTop.X, and is zero otherwise.
      base.WallStructureRef.InternalEP.FSlopeAngle = base.WallStructureRef.Geometry.SlopeAngle;
      if (base.WallStructureRef.Geometry.SlopeAngle != 0)
      {
        if (base.WallStructureRef.GeoPts.SlopeOff.X < base.WallStructureRef.GeoPts.GradeTop.X)
        {
          base.WallStructureRef.ExternalEP.FSlopeAngle = 0;
        }
        else
        {
          base.WallStructureRef.ExternalEP.FSlopeAngle = base.WallStructureRef.Geometry.SlopeAngle;
        }
      }
      else
      {
        base.WallStructureRef.ExternalEP.FSlopeAngle = 0;
      }
      base.WallStructureRef.ExternalEP.CalcEarthPressure(localHt);
      base.WallStructureRef.InternalEP.CalcEarthPressure(localHt);
      // Failure-plane lines are drawn only for the base case, localHt equal to zero. In gravity
      // mode both use the pressure angle FRho and the method returns early. AASHTO-family methods
      // set the internal plane at pi/4 plus half the internal phi.
      if (localHt == 0)
      {
        base.WallStructureRef.GeoPts.FPLinesInt = base.WallStructureRef.InternalEP.FindSlopeIntercept(base.WallStructureRef, base.WallStructureRef.InternalEP.FRho, true);
        if (GlobalVar.Gravity)
        {
          base.WallStructureRef.GeoPts.FPLinesExt = base.WallStructureRef.ExternalEP.FindSlopeIntercept(base.WallStructureRef, base.WallStructureRef.ExternalEP.FRho, false);
          return;
        }
        if (base.Section.DesignMethod == TDesignMethod.AASHTO_LRFD || base.Section.DesignMethod == TDesignMethod.AASHTO_LRFD_2012 || base.Section.DesignMethod == TDesignMethod.AASHTO_2002 || base.Section.DesignMethod == TDesignMethod.CAN_CSA_S6 || base.Section.DesignMethod == TDesignMethod.SIMPLIFIED_STIFFNESS)
        {
          base.WallStructureRef.GeoPts.FPLinesInt = base.WallStructureRef.InternalEP.FindSlopeIntercept(base.WallStructureRef, 0.7853981633974483 + base.WallStructureRef.InternalSoil.Phi / 2, true);
        }
        else
        {
          base.WallStructureRef.GeoPts.FPLinesInt = base.WallStructureRef.InternalEP.FindSlopeIntercept(base.WallStructureRef, base.WallStructureRef.InternalEP.FRho, true);
        }
        base.WallStructureRef.GeoPts.FPLinesExt = base.WallStructureRef.ExternalEP.FindSlopeIntercept(base.WallStructureRef, base.WallStructureRef.ExternalEP.FRho, false);
      }
    }
  }
}

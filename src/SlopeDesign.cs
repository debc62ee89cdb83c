/*
 * Searches circular slip surfaces through a retaining wall section and rates each one with a
 * factor of safety. MakeRegions and then DefineRegions turn the geometry into soil polygons in
 * GlobalVar.LayerData. DefineInputPoints and a DefineExitPoints overload set the entry and exit
 * points, and Calc_Compound_Stability or Calc_Global_Stability pairs them up. For each pair,
 * FindCenters fits a circle, IncRadius sweeps its centre, CalculateSlices and SetLayerDataToSlices
 * cut and weigh slices, and NormalMethod seeds Bishop's iteration. The current circle lives in
 * GlobalVar.varc, and GlobalVar.Global picks compound results (ArcData) or global results
 * (BaseData).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CydaZo.Routines;

namespace CydaZo {
  /// <summary>
  /// Holds the region objects, the point lists and the search settings for one wall. Most of the
  /// per-circle working state is kept in GlobalVar rather than in fields, so only one search may
  /// run at a time.
  /// </summary>
  public class SlopeDesign {
    /// <summary>
    /// Spacing fraction set by DefineInputPoints and DefineExitPoints(double) as vincrement/100. It
    /// is then multiplied by GradeTop.Y to give a distance. For example, vincrement 20 and a grade
    /// height of 3 give 0.2 × 3 = 0.6 between points.
    /// </summary>
    private double _increment = 0.2; // fraction of the slope
    #region Properties

    /// <summary>
    /// Built in the constructor from the design's wall structure. It supplies the blocks,
    /// reinforcement, geometry points and seismic data, and it collects the result lists ArcData,
    /// BaseData and Slices.
    /// </summary>
    public SlopeStructure SlopeStructure;

    public Section Section { get; set; }

    /// <summary>
    /// Region polygons created by MakeRegions and shaped by DefineRegions. DefineRegions adds them
    /// to GlobalVar.LayerData in a fixed order, so LayerData[0] is Foundation, [1] LevelingPad, [2]
    /// Wall, [3] ReinforcedFill, [4] RetainedFill and [5] RockFill when present. The index-based
    /// reads elsewhere depend on that order.
    /// </summary>
    public DSNLayerData Wall { get; set; }
    public DSNLayerData Foundation;
    public DSNLayerData LevelingPad { get; set; }
    public DSNLayerData ReinforcedFill;
    public DSNLayerData RetainedFill;
    public DSNLayerData RockFill;

    /// <summary>
    /// Entry points along the top surface, filled by DefineInputPoints and walked by the outer loop
    /// of both stability searches.
    /// </summary>
    public List<PointF> EnterPts;
    /// <summary>
    /// Exit points. The parameterless DefineExitPoints places them on the wall for compound arcs;
    /// DefineExitPoints(double) places them on the ground ahead of the toe for global arcs.
    /// </summary>
    public List<PointF> ExitPts;
    /// <summary>
    /// Filled only by the parameterless DefineExitPoints, one entry per exit point. The compound
    /// search reads FacePts[j] alongside ExitPts[j], so the two lists must keep the same count.
    /// </summary>
    public List<PointF> FacePts;
    /// <summary>
    /// Step count along the perpendicular bisector of the chord. IncRadius multiplies it by the
    /// search increment to place the next circle's seed point. The sweep loops raise it, and
    /// Calc_Compound_Stability resets it for each pair.
    /// </summary>
    public int varccounter;
    /// <summary>
    /// When nonzero, GlobalDesign copies it over the radius of the first circle before testing the
    /// radius range.
    /// </summary>
    public double varradius;
    /// <summary>
    /// One-based entry and exit index ranges that limit which pairs are analysed. The searches read
    /// them from GlobalVar.SlopeDesign, not from this instance. The compound search applies a
    /// filter when its start value is 0 or more; the global search applies it only when the value
    /// is above 0.
    /// </summary>
    public int SelectedInput;
    public int SelectedOutput;
    public int SelectedInputTo;
    public int SelectedOutputTo;
    /// <summary>
    /// Radius bounds applied by IncRadius and GlobalDesign. A value of -1 or lower turns a bound
    /// off.
    /// </summary>
    public double SelectedRadiusMin;
    public double SelectedRadiusMax;
    /// <summary>
    /// Distance the circle seed moves per IncRadius step, and the rightward step of the global
    /// search's middle point. GlobalDesign replaces a value of 0 or less with 1.
    /// </summary>
    public double SearchIncrements;
    public double PointIncrements;
    #endregion Properties

    /// <summary>
    /// Shows a message and leaves the object unset when there is no last wall structure or it has
    /// no blocks.
    /// </summary>
    public SlopeDesign(Design design) {
      // Takes the last wall structure of the section as the design to check.
      var tWallStruct = design.Section.WallStructures.LastOrDefault();
      if (tWallStruct == null || tWallStruct.WallBlocks.Count == 0) {
        // Returning here leaves Section and SlopeStructure null, and every other member reads
        // SlopeStructure, so callers must not go on after this message.
        MessageBox.Show("No wall design has been done, please do a gravity " + Environment.NewLine + "or reinforced design first.");
        return;
      }
      Section = design.Section;
      // The fresh slice lists give this run empty per-circle slice storage before any search
      // starts.
      SlopeStructure = new SlopeStructure(design.WallStructureRef) {
        Slices = new List<List<Slices>>(),
        SliceData = new List<Slices>()
      };
      // Replacing the shared lists discards slices left over from any earlier run.
      GlobalVar.slicedata = new List<Slices>();
      GlobalVar.baseslicedata = new List<Slices>();
      // The face material depends on the block vendor. One vendor name gets fixed friction and
      // cohesion with the block density. All others get zero strength, and their unit weight is a
      // volume-weighted blend when the block has a concrete volume.
      if (GlobalVar.BlockVendor.CompanyName == "Envirolok") {
        SlopeStructure.BlockFace = new Soils(Util.Radians(34), Util.psf_kNm2(100), SlopeStructure.WallBlocks[1].Density_M, "Face", 0.3, 2.68);
      } else {
        // Blend example: Concrete_Vol 0.6 at density 23 and Granular_V 0.4 at drain soil gamma 19
        // give (0.6·23 + 0.4·19)/(0.6 + 0.4) = 21.4.
        if (SlopeStructure.WallBlocks[1].Concrete_Vol > 0) {
          SlopeStructure.BlockFace = new Soils(Util.Radians(0), Util.psf_kNm2(0),
            (SlopeStructure.WallBlocks[1].Concrete_Vol*SlopeStructure.WallBlocks[1].Density_M +
             SlopeStructure.WallBlocks[1].Granular_V*SlopeStructure.DrainZoneSoil.Gamma)/
            (SlopeStructure.WallBlocks[1].Concrete_Vol + SlopeStructure.WallBlocks[1].Granular_V), "Face", 0.3, 2.68);
        }
        else
          SlopeStructure.BlockFace = new Soils(Util.Radians(0), Util.psf_kNm2(0), SlopeStructure.WallBlocks[1].Density_M,
            "Face", 0.3, 2.68);
      }
    }

    /// <summary>
    /// Determine the block for which the corrodor belongs
    /// </summary>
    /// <param name="elevation"></param>
    /// <param name="origin"></param>
    /// <param name="backPoint"></param>
    /// <returns></returns>
    public void FindBlockOrigin(double elevation, ref PointF origin, ref PointF backPoint) {
      // Finds the block course that contains the elevation: block i's origin Y ≤ elevation ≤ block
      // i−1's origin Y, so each block sits below the one before it. The loop does not break, so at
      // a shared boundary the later block wins. With no match, origin and backPoint keep the
      // values the caller passed in. Example: origins at 1.2, 0.8 and 0.4 and elevation 0.6 give
      // block 2, with backPoint at its origin X plus Length.
      for (int i = 1; i < SlopeStructure.WallBlocks.Count; i++) {
        if (!(elevation >= SlopeStructure.WallBlocks[i].BlockOrigin.Y))
          continue;

        if (!(elevation <= SlopeStructure.WallBlocks[i - 1].BlockOrigin.Y))
          continue;
        origin = SlopeStructure.WallBlocks[i].BlockOrigin;
        backPoint = new PointF((float)(SlopeStructure.WallBlocks[i].BlockOrigin.X + SlopeStructure.WallBlocks[i].Length)
          , SlopeStructure.WallBlocks[i].BlockOrigin.Y);
      }
    }

    /// <summary>
    /// Aug 1 2004 
    /// Define list of points in the wall where we break corridors up.
    /// </summary>
    public void DefineExitPoints() {
      // minHeight is a block course height and serves as the vertical step between exit points.
      // Gravity walls use block 1 when there is more than one block; the vendor check below
      // switches to block 0.
      var minHeight = 0.0;
      if (GlobalVar.Gravity) {
        if (SlopeStructure.WallBlocks.Count > 1)
          minHeight = SlopeStructure.WallBlocks[1].Height_M;
        else
          minHeight = SlopeStructure.WallBlocks[0].Height_M;
      } else
        minHeight = SlopeStructure.WallBlocks[1].Height_M;

      if (GlobalVar.BlockVendor.CompanyName == "Envirolok")
        minHeight = SlopeStructure.WallBlocks[0].Height_M;
      // Both lists are cleared together, so they stay index-aligned for the compound search.
      if (ExitPts == null)
        ExitPts = new List<PointF>();
      else
        ExitPts.Clear();
      if (FacePts == null)
        FacePts = new List<PointF>();
      else
        FacePts.Clear();
      // Gravity walls (other than the named vendor's) get one exit per block, from the last block
      // to the first. The exit sits at the block front when there is no face and at its back
      // (origin X plus Length) otherwise, and the face point is always the block front.
      if (GlobalVar.Gravity && GlobalVar.BlockVendor.CompanyName != "Envirolok") {
        for (int i = SlopeStructure.WallBlocks.Count - 1; i > -1; i--) {
          PointF exitPt = new PointF(0, 0);
          PointF facePt = new PointF(0, 0);
          if (SlopeStructure.noFace)
            exitPt = new PointF(SlopeStructure.WallBlocks[i].BlockOrigin.X, SlopeStructure.WallBlocks[i].BlockOrigin.Y);
          else
            exitPt = new PointF((float)(SlopeStructure.WallBlocks[i].BlockOrigin.X + SlopeStructure.WallBlocks[i].Length),
              SlopeStructure.WallBlocks[i].BlockOrigin.Y);
          ExitPts.Add(exitPt);
          facePt = new PointF(SlopeStructure.WallBlocks[i].BlockOrigin.X,
            SlopeStructure.WallBlocks[i].BlockOrigin.Y);
          FacePts.Add(facePt);
        }
      } else {
        var i = 0;

        // The starting course index is Embed.Y/minHeight rounded by Convert.ToInt32 (to the
        // nearest integer, halves to even) and raised to at least 1. Example: Embed.Y 0.5 and
        // minHeight 0.2 give 2.5, which rounds to 2, so exits are taken at 0.4, 0.6, and so on,
        // while the elevation stays below Geometry.Ht.
        i = Convert.ToInt32(SlopeStructure.GeoPts.Embed.Y/minHeight);
        if (i < 1)
          i = 1;
        var tEmbed = new PointF(0, 0);
        var tLocation = new PointF(0, 0);
        do {
          // tEmbed and tLocation are not reset between steps, so an elevation with no matching
          // block repeats the previous point.
          FindBlockOrigin(i*minHeight, ref tEmbed, ref tLocation);
          if (SlopeStructure.noFace)
            ExitPts.Add(tEmbed);
          else
            ExitPts.Add(tLocation);
          FacePts.Add(tEmbed);
          i++;
        } while (i*minHeight < SlopeStructure.Geometry.Ht);
      }
    }

    /// <summary>
    /// Compound search: every entry and exit pair is swept through a range of circle radii by
    /// CompoundDesign, and the kept circles are appended to ArcData. GlobalVar.Global is false for
    /// the whole run, which sends the slicing and factor code down their compound branches.
    /// </summary>
    public void Calc_Compound_Stability(dSetProgessBar setProgressBar) {
      var vpt = new PointF(0, 0);
      GlobalVar.Global = false;
      SlopeStructure.ArcData.Clear();

      // The wall region takes the reinforced fill soil when there is no face and the block face
      // soil otherwise. Wall must already exist from MakeRegions.
      Wall.Soils = SlopeStructure.noFace ? ReinforcedFill.Soils : SlopeStructure.BlockFace;

      int i = 0;
      int j = 0;
      var tSlicedata = new List<Slices>();
      // i and j are both 0 here, so these clamps only matter for empty lists. Both lists must hold
      // at least one point for the indexing below.
      if (i > EnterPts.Count - 1)
        i = EnterPts.Count - 1;
      if (j > ExitPts.Count - 1)
        j = ExitPts.Count - 1;
      // Primes GlobalVar.varc with the first pair and its chord midpoint. FindCenters must run
      // before IncRadius because IncRadius reads the AbMidPt and Angle that FindCenters stores.
      vpt = new PointF((EnterPts[i].X + ExitPts[j].X) / 2, (EnterPts[i].Y + ExitPts[j].Y) / 2);
      GlobalVar.varc = new FailurePointData(EnterPts[i], vpt, ExitPts[j]);
      GlobalVar.varc.ID++;
      GlobalVar.varc.Point4 = FacePts[j];
      FindCenters(GlobalVar.varc.Point2);
      varccounter = 1;
      IncRadius(GlobalVar.SlopeDesign.SearchIncrements);
      do {
        // Progress is the entry point's X position across the entry range. Example: entries from X
        // 5 to 15 with the current one at 10 give 50.
        var tPerc = (int) ((EnterPts[i].X - EnterPts[0].X) / (EnterPts[EnterPts.Count - 1].X - EnterPts[0].X) * 100f);
        if (tPerc <= 100)
          setProgressBar(tPerc);

        // In a do-while, continue jumps to the while test, so every skipped pair still advances j
        // and the loop still ends at ExitPts.Count.
        do {
          // Pairs whose one-based entry index lies outside SelectedInput..SelectedInputTo are
          // passed over by stepping j through the whole exit list.
          if (GlobalVar.SlopeDesign.SelectedInput >= 0) {
            if (i < GlobalVar.SlopeDesign.SelectedInput - 1) {
              j++;
              continue;
            }
            if (i > GlobalVar.SlopeDesign.SelectedInputTo - 1) {
              j++;
              continue;
            }
          }

          if (GlobalVar.SlopeDesign.SelectedOutput >= 0) {
            if (j < GlobalVar.SlopeDesign.SelectedOutput - 1) {
              j++;
              continue;
            }
            if (j > GlobalVar.SlopeDesign.SelectedOutputTo - 1) {
              j++;
              continue;
            }
          }

          // Each pair starts from its straight chord midpoint. FindCenters turns that into a
          // circle, and IncRadius then moves the seed off the chord.
          vpt = new PointF((EnterPts[i].X + ExitPts[j].X)/2, (EnterPts[i].Y + ExitPts[j].Y)/2);
          GlobalVar.varc = new FailurePointData(EnterPts[i], vpt, ExitPts[j]);
          GlobalVar.varc.ID++;
          GlobalVar.varc.Point4 = FacePts[j];
          FindCenters(vpt);
          IncRadius(GlobalVar.SlopeDesign.SearchIncrements);
          tSlicedata.Clear();
          // The pair is dropped when the radius sweep has zeroed the radius or when the refitted
          // circle's centre lies below the entry point.
          if (GlobalVar.varc.Radius == 0 || FindCenters(GlobalVar.varc.Point2) == false) {
            j++;
            continue;
          }
          // CompoundDesign sweeps this pair through growing radii and records each acceptable
          // circle.
          CompoundDesign(1);
          j++;
          varccounter = 1;
        } while (j < ExitPts.Count);

        i++;
        j = 0;
        varccounter = 1;
      } while (i < EnterPts.Count);
      //Sort of values by Failure Surface
      SlopeStructure.ArcData.Sort((p1, p2) => p1.MinBishopFs.CompareTo(p2.MinBishopFs));
    }

    /// <summary>
    /// Pullout resistance of one reinforcement layer: 2 × embedded length × overburden height ×
    /// reinforced fill unit weight × tan φ (LayerData[3]), times the fixed factors 0.9/1.5, capped
    /// at ltds. Example: L 2, h 1, γ 20, tan φ 0.7 give 56 × 0.6 = 33.6, so an ltds of 25 returns
    /// 25. The exception for a non-positive height is not caught by NormalMethod or Bishop.
    /// </summary>
    private double CalcPullout(double slht, double reinLength, double ltds) {
      if (slht <= 0) {
        throw new ArgumentOutOfRangeException("slht");
      }

      double qres = 2.0*reinLength*slht*GlobalVar.LayerData[3].Soils.Gamma*
                     Math.Tan(GlobalVar.LayerData[3].Soils.Phi)*0.9/1.5;

      if (qres < ltds)
        return qres;
      else
        return ltds;
    }

    /// <summary>
    /// Sums, for the slices left of the exit point Point3.X, their widths into sumCoh and their
    /// weights into sumVertical. The inner loop adds a slice's weight once per entry in its
    /// LayerInfo. The walk stops at the first slice whose mid base reaches Point3.X, so such a
    /// slice must exist.
    /// </summary>
    private static void CalcFace(ref double sumCoh, ref double sumVertical, List<Slices> sliceData) {
      //Calculate the Face resistance of the wall
      var i = 0;
      var sumw = 0.0;
      var coh = 0.0;
      while (sliceData[i].MidBase.X < GlobalVar.varc.Point3.X) {
        coh += sliceData[i].SliceWidth;
        for (int j = sliceData[i].LayerInfo.Count() - 1; j >= 0; j--) {
          if (j == sliceData[i].LayerInfo.Count() - 1)
            sumw += sliceData[i].Weight;
          else
            sumw += sliceData[i].Weight;
        }
        i++;
      }
      sumVertical = sumw;
      sumCoh = coh;
    }

    /// <summary>
    /// Shear capacity across the face at the exit. It prefers the connection line of a
    /// reinforcement within 0.1 ft of the face point's elevation and otherwise uses block 1's
    /// interface line. Example: normal 50, tan slope 0.6, intercept 5, length 2 give a block value
    /// of 2·5 + 50·0.6 = 40. A connection shear of 35 then returns min(35, 40) = 35.
    /// </summary>
    private double CalcFaceResistance(double normal, double length) {
      bool found = false;
      double shear = 0;
      double modshear = 0;
      var cap = 0.0;

      foreach (var t in SlopeStructure.Reinforcing) {
        // Only a reinforcement lying at the face point's level counts; the first one found is
        // used.
        if ((Math.Abs(t.ReinOrigin.Y - GlobalVar.varc.Point4.Y) >= Util.ft_mt(0.1)))
          continue;
        shear = (normal*Math.Tan(t.ConnRec.PeakSlope1) + t.ConnRec.PeakIntercept1_M);
        found = true;
        break;
      }
      if (!found) {
        if (SlopeStructure.WallBlocks != null && SlopeStructure.WallBlocks.Count > 0) {
          modshear = normal*Math.Tan(SlopeStructure.WallBlocks[1].Slope) + SlopeStructure.WallBlocks[1].Intercept_M;
        }
      }

      // Global arcs always return the smaller of the connection shear and the length-based
      // interface shear, or the interface value alone when no connection was found.
      if (GlobalVar.Global) {
        modshear = length * SlopeStructure.WallBlocks[1].Intercept_M + normal * Math.Tan(SlopeStructure.WallBlocks[1].Slope);
        return shear > 0 ? Math.Min(shear, modshear) : modshear;
      }

      // An exit at base level uses the wall base sliding capacity instead, with the ASD vertical
      // load for NCMA and AASHTO 2002 and for a reinforced wall (the load its design fills), and
      // the LRFD service load otherwise.
      if (GlobalVar.varc.Point3.Y < Util.ft_mt(0.1)) {
        if (Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed || Section.DesignMethod == TDesignMethod.AASHTO_2002 || !GlobalVar.Gravity) // ASD method
          cap = SlopeStructure.GetBaseShear(SlopeStructure.ResultData.SumV);
        else
          cap = SlopeStructure.GetBaseShear(SlopeStructure.ResultData.SumVLRFD_Service);
        return cap;
      }
      // Exits above the base use the same min rule as the global branch.
      modshear = length * SlopeStructure.WallBlocks[1].Intercept_M + normal*Math.Tan(SlopeStructure.WallBlocks[1].Slope);
      return shear > 0 ? Math.Min(shear, modshear) : modshear;
    }

    /// <summary>
    /// Ordinary method of slices for the current circle. Resisting terms c·b + (1−ru)·W·cosθ·tanφ
    /// go into sumcoh, driving terms W·sinθ plus the seismic moment share go into sumnmba,
    /// reinforcement pullout goes into resFace and the exit-slice force into gyro. The result is
    /// (sumcoh + gyro + resFace)/sumnmba. It is stored as varc.MinNormalFs, which Bishop takes as
    /// its first trial.
    /// </summary>
    public double NormalMethod(double rotation, List<Slices> slicesData) {
      double b = 0;
      double cohdist = 0;
      double sumw = 0;
      int u;

      var sumcoh = 0.0;
      var sumnmba = 0.0;
      var resFace = 0.0;
      var gyro = 0.0;
      var w = 0.0;
      var modang = 0.0;

      var bis = new double[3 + 1];
      var surch2 = 0.0;
      var tp = 0.0;
      var resShear = 0.0;
      var surchWeight = 0.0;
      var cosw = 0.0;

      var reinPulloutRes  = 0.0; //seismic contribution at the face

      foreach (var islice in slicesData) {
        var SliceWidth = islice.SliceWidth;
        var SliceHeight = islice.MidTop.Y - islice.MidBase.Y;
        var weightSlice = islice.Weight;
        // Slices with no width or no height carry no load and are skipped before any surcharge is
        // added.
        if ( SliceWidth <= 0 || SliceHeight <= 0 ) {
          continue;
        } else if (GlobalVar.Global == false) {
          //Subroutine for the compound stability analysis
          if (islice.Slice_pts[0].X < GlobalVar.varc.Point3.X) {
            // In compound mode the factor counts only slices from the exit point Point3 rightward.
            continue;
          }
          if (islice.Slice_pts[0].X == GlobalVar.varc.Point3.X) {
            // The slice that starts exactly at the exit collects the face totals (width and weight
            // of the slices left of it) used later for its resisting force.
            CalcFace(ref cohdist, ref sumw, slicesData);
          } else {
            // Each surcharge band applies only when the slice lies strictly inside the band's
            // offset and width points, and then adds intensity × slice width.
            if (islice.Slice_pts[1].X > SlopeStructure.GeoPts.LLOffset.X &&
                 islice.Slice_pts[2].X < SlopeStructure.GeoPts.LLWidth.X) {
              islice.QLiveWeight = SlopeStructure.Geometry.LiveLoad*SliceWidth;
            } else {
              islice.QLiveWeight = 0;
            }

            if (islice.Slice_pts[1].X > SlopeStructure.GeoPts.LL2Offset.X &&
                islice.Slice_pts[2].X < SlopeStructure.GeoPts.LL2Width.X) {
              islice.QLl2Weight = SlopeStructure.Geometry.LiveLoad2*SliceWidth;
            } else {
              islice.QLl2Weight = 0;
            }


            // The dead load counts only when its offset point lies above the slice's mid base.
            if (SlopeStructure.GeoPts.DLOffset.Y > islice.MidBase.Y) {
              if (islice.Slice_pts[1].X > SlopeStructure.GeoPts.DLOffset.X &&
                   islice.Slice_pts[2].X < SlopeStructure.GeoPts.DLWidth.X) {
                islice.QDeadWeight = SlopeStructure.Geometry.DeadLoad*SliceWidth;
              } else {
                islice.QDeadWeight = 0;
              }
            } else {
              islice.QDeadWeight = 0;
            }

            if (islice.Slice_pts[1].X > SlopeStructure.GeoPts.UniformOffset.X &&
                 islice.Slice_pts[2].X < SlopeStructure.GeoPts.UniformWidth.X) {
              islice.QUniformWeight = SlopeStructure.Geometry.UniformLoad*SliceWidth;
            } else {
              islice.QUniformWeight = 0;
            }
            //Create support if two uniform loads are defined.
            if (islice.Slice_pts[1].X > SlopeStructure.GeoPts.UniformOffset2.X && islice.Slice_pts[2].X < SlopeStructure.GeoPts.UniformWidth2.X) {
              islice.QUniformWeight += SlopeStructure.Geometry.UniformLoad * SliceWidth;
            } else {
              islice.QUniformWeight += 0;
            }
            // Surcharges join the self-weight only for slices other than the one at the exit.
            weightSlice += islice.QLiveWeight + islice.QLl2Weight + islice.QDeadWeight + islice.QUniformWeight;
          }
          if (weightSlice <= 0) {
            continue;
          }

          //Calculate all the probability, and pullout factors
          if (SlopeStructure.Seismic.SeismicOn) {
            // With seismic on, surch2 is half the slice weight times SeismicAm. cosw is its lever
            // arm (R − h/2·cosθ)·cosθ, later divided by the radius tp. Example: R 10, h 2, θ 0
            // give cosw 9, so 0.9 of the horizontal force is taken into the driving sum.
            surchWeight = (weightSlice - SlopeStructure.Geometry.LiveLoad)*SlopeStructure.Seismic.FKvext;
            surch2 = weightSlice*SlopeStructure.Seismic.SeismicAm/2;
            cosw = (GlobalVar.varc.Radius - SliceHeight/2*Math.Cos(islice.Theta))*Math.Cos(islice.Theta);
          } else {
            surchWeight = 0;
            surch2 = 0;
            cosw = 0;
          }
          tp = GlobalVar.varc.Radius;
          //Calculate the pullout of the reinforcements
          for (int v = 0; v < SlopeStructure.Reinforcing.Count; v++) {
            if ((SlopeStructure.Reinforcing[v].ReinOrigin.Y < islice.Slice_pts[0].Y) ||
                 (SlopeStructure.Reinforcing[v].ReinOrigin.Y >= islice.Slice_pts[3].Y))
              continue;
            if (SlopeStructure.Reinforcing[v].ReinOrigin.X + SlopeStructure.Reinforcing[v].Lngth <= islice.MidBase.X)
              continue;
            //Determine which is closer
            int rein = v;
            modang = rotation*islice.Theta;
            // b is the distance from the mid base to the nearer end of the layer. Example: origin
            // X 1 and length 4 (end at 5) with the mid base at 2 give 1 against 3, so b is 1.
            if (Math.Abs(islice.MidBase.X - SlopeStructure.Reinforcing[rein].ReinOrigin.X) <
                 Math.Abs(SlopeStructure.Reinforcing[rein].ReinOrigin.X + SlopeStructure.Reinforcing[v].Lngth - islice.MidBase.X)) {
              b = islice.MidBase.X - SlopeStructure.Reinforcing[rein].ReinOrigin.X;
            } else {
              b = SlopeStructure.Reinforcing[rein].ReinOrigin.X + SlopeStructure.Reinforcing[v].Lngth - islice.MidBase.X;
            }
              resShear = CalcPullout(SliceHeight, b, SlopeStructure.Reinforcing[rein].Ltds);
              // The pullout is projected by cos(θ − rotation·θ). With a rotation of 1 that is cos
              // 0 = 1, so the full pullout is added.
              resFace += resShear*Math.Cos(islice.Theta - modang);
          }
          if (GlobalVar.Global == false) {
            if (SlopeStructure.noFace == false) {
              // With a face, slices between the face point and the exit take the retained fill
              // properties (LayerData[4]).
              if (islice.MidBase.X > GlobalVar.varc.Point4.X && islice.MidBase.X < GlobalVar.varc.Point3.X) {
                //Set the soil props to tmpsoil
                islice.Soil.Phi = GlobalVar.LayerData[4].Soils.Phi;
                islice.Soil.Coh = GlobalVar.LayerData[4].Soils.Coh;
                islice.Soil.Gamma = GlobalVar.LayerData[4].Soils.Gamma;
              }
            } else {
              if (islice.Slice_pts[1].X <= GlobalVar.varc.Point3.X) {
                //First look at the reinforcements available
                foreach (var rein in SlopeStructure.Reinforcing) {
                  if ((rein.ReinOrigin.Y + 0.2) < GlobalVar.varc.Point3.Y) {
                    continue;
                  }
                  if (cohdist*rein.ConnRec.PeakIntercept1_M*sumw*Math.Tan(rein.ConnRec.PeakSlope1) < cohdist*rein.ShearRec.Intercept_M +
                      sumw*Math.Tan(Util.Radians(rein.ShearRec.Slope))) {
                    islice.Soil.Phi = rein.ConnRec.PeakSlope1;
                    islice.Soil.Coh = rein.ConnRec.PeakIntercept1_M;
                  } else {
                    islice.Soil.Phi = rein.ShearRec.Slope;
                    islice.Soil.Coh = rein.ShearRec.Intercept_M;
                  }
                }
                //otherwise soil can fail
              }
            }
          }
          //Calculate the passive force for compound stability
          if (islice.Slice_pts[1].X == GlobalVar.varc.Point3.X && GlobalVar.Global == false) {
            double nHeight = 0;
            if (GlobalVar.varc.Point3.Y == 0) {
              if (SlopeStructure.Geometry.LpThickness == 0) {
                nHeight = (1 + Math.Sin(GlobalVar.LayerData[0].Soils.Phi))/(1 - Math.Sin(GlobalVar.LayerData[0].Soils.Phi));
              } else {
                nHeight = (1 + Math.Sin(GlobalVar.LayerData[0].Soils.Phi))/(1 - Math.Sin(GlobalVar.LayerData[0].Soils.Phi));
              }
              u = 1;
            } else {
              nHeight = 0;
              u = 2;
            }
            // Passive force 0.5·γ·Embed²·Kp from the foundation soil. Example: γ 19, embedment
            // 0.5, Kp 3 give 7.125.
            w = 0.5*GlobalVar.LayerData[0].Soils.Gamma*Util.Square(SlopeStructure.Geometry.Embed)*nHeight;
            bis[0] = cohdist*GlobalVar.LayerData[u].Soils.Coh + sumw*Math.Tan(GlobalVar.LayerData[u].Soils.Phi) + w;
            //Addition just for no face - resistance to Iz force
            if (SlopeStructure.noFace) {
              // Without a face, the resultant is bis[0] acting along the horizontal. With a face,
              // both components take the same converted value, so bis[2] is Atan(1), which is 45°.
              bis[1] = 0;
              bis[2] = 0;
            } else {
              bis[0] = Util.ppf_knm(200);
              bis[1] = Util.ppf_knm(200);
              if (bis[0] > 0) {
                bis[2] = Math.Atan(bis[1]/bis[0]);
              } else {
                bis[2] = Math.PI / 2;
              }
            }
            //Find the angle of resultant PH, W, Eq forces.
            bis[3] = Math.Sqrt(Util.Square(bis[0]) + Util.Square(bis[1]));
            // Adds the resultant's component along the slice base, bis[3]·cos(θ − bis[2]), to the
            // resisting total.
            gyro += bis[3]*Math.Cos(islice.Theta - bis[2]);
            reinPulloutRes += sumw * SlopeStructure.Seismic.SeismicAm / 2 * cosw / tp;
          } else {
            // Every other compound slice adds its cohesion and friction resistance and its driving
            // weight and seismic share.
            sumcoh += islice.LayerInfo[0].SoilLayer.Coh*SliceWidth + (1 - islice.ru)*weightSlice*
                                Math.Cos(islice.Theta)*Math.Tan(islice.LayerInfo[0].SoilLayer.Phi);
            sumnmba += weightSlice*Math.Sin(islice.Theta) + surch2*cosw/tp;
          }
        } else {
          //Subroutine for the global stability analysis
          if (islice.Slice_pts[1].X >= SlopeStructure.GeoPts.LLOffset.X &&
               islice.Slice_pts[2].X <= SlopeStructure.GeoPts.LLWidth.X) {
            islice.QLiveWeight = SlopeStructure.Geometry.LiveLoad*SliceWidth;
          } else {
            islice.QLiveWeight = 0;
          }
          if (islice.Slice_pts[1].X >= SlopeStructure.GeoPts.LL2Offset.X &&
              islice.Slice_pts[2].X <= SlopeStructure.GeoPts.LL2Width.X) {
            islice.QLl2Weight = SlopeStructure.Geometry.LiveLoad2*SliceWidth;
          } else {
            islice.QLl2Weight = 0;
          }



          if (SlopeStructure.GeoPts.DLOffset.Y > islice.MidBase.Y) {
            if (islice.Slice_pts[1].X >= SlopeStructure.GeoPts.DLOffset.X &&
                 islice.Slice_pts[2].X <= SlopeStructure.GeoPts.DLWidth.X) {
              islice.QDeadWeight = SlopeStructure.Geometry.DeadLoad*SliceWidth;
            } else {
              islice.QDeadWeight = 0;
            }
          } else {
            islice.QDeadWeight = 0;
          }

          // With seismic on, the surcharges are not added to the slice weight; without it, they
          // are.
          if (SlopeStructure.Seismic.SeismicOn) {
            surchWeight = weightSlice*(1 - SlopeStructure.Seismic.FKvext) - islice.QLiveWeight - islice.QLl2Weight;
            surch2 = weightSlice*SlopeStructure.Seismic.SeismicAm/2;
            cosw = (GlobalVar.varc.Radius - SliceHeight/2*Math.Cos(islice.Theta))*Math.Cos(islice.Theta);
          } else {
            weightSlice += islice.QLiveWeight + islice.QLl2Weight + islice.QDeadWeight + islice.QUniformWeight;
            surchWeight = 0;
            surch2 = 0;
            cosw = 0;
          }
          tp = GlobalVar.varc.Radius;
          // Reinforcement pullout is left out entirely when the structure has no reinforcement.
          if (!SlopeStructure.noRein) {
            for (int v = 0; v < SlopeStructure.Reinforcing.Count; v++) {
              if ((SlopeStructure.Reinforcing[v].ReinOrigin.Y < islice.Slice_pts[0].Y) ||
                   (SlopeStructure.Reinforcing[v].ReinOrigin.Y >= islice.Slice_pts[3].Y))
                continue;
              if (SlopeStructure.Reinforcing[v].ReinOrigin.X + SlopeStructure.Reinforcing[v].Lngth <= islice.MidBase.X)
                continue;
              //Determine which is closer
              int rein = v;
              modang = rotation*islice.Theta;
              if (Math.Abs(islice.MidBase.X - SlopeStructure.Reinforcing[rein].ReinOrigin.X) <
                   Math.Abs(SlopeStructure.Reinforcing[rein].ReinOrigin.X + SlopeStructure.Reinforcing[v].Lngth - islice.MidBase.X))
                b = islice.MidBase.X - SlopeStructure.Reinforcing[rein].ReinOrigin.X;
              else
                b = SlopeStructure.Reinforcing[rein].ReinOrigin.X + SlopeStructure.Reinforcing[v].Lngth - islice.MidBase.X;
              resShear = CalcPullout(SliceHeight, b, SlopeStructure.Reinforcing[rein].Ltds);
                resFace += resShear*Math.Cos(islice.Theta - modang);
              }
          }
          // A slice with no layer data has no soil strength to use, so it adds nothing.
          if (islice.LayerInfo.Count == 0) {
            continue;
          }
          sumcoh += islice.LayerInfo[0].SoilLayer.Coh*SliceWidth + (1 - islice.ru)*weightSlice*Math.Cos(islice.Theta)*
                    Math.Tan(islice.LayerInfo[0].SoilLayer.Phi);
          sumnmba += weightSlice*Math.Sin(islice.Theta) + surch2*cosw/tp;
        }
      }

      // Negative resistance is floored at 0, and a negative driving sum becomes 0.001 so the
      // quotient below stays positive.
      if ( sumcoh < 0 )
          sumcoh = 0;
      if (sumnmba < 0)
          sumnmba = 0.001;
      //Return factor of safety, check if solution is posible (zero factor is set)
      try {
        // A result is stored only when it exceeds 0.001 and the cohesion-friction sum exceeds 1.
        // Example: sumcoh 120, gyro 0, resFace 30, sumnmba 100 give 1.5. Otherwise the earlier
        // MinNormalFs is returned unchanged.
        if ((sumcoh + gyro)/sumnmba + resFace/sumnmba > 0.001 && sumcoh > 1) {
          GlobalVar.varc.MinNormalFs = (sumcoh + gyro)/sumnmba + resFace/sumnmba;
          return GlobalVar.varc.MinNormalFs;
        }
      } catch (Exception) {
        MessageBox.Show("error in Normal Method");
      }
      return GlobalVar.varc.MinNormalFs;
    }

    /// <summary>
    /// Simplified Bishop iteration over the slices. Each pass divides the resistance by mα = cosθ +
    /// sinθ·tanφ/F using the current trial F, and the new F is averaged with the old one. Iteration
    /// stops when the change is 0.01 or less, or when 21 passes have run. It returns -1 if any
    /// slice lacks layer data and 0 if the driving sum is not positive; otherwise it stores the
    /// moment totals and MinBishopFs in varc.
    /// </summary>
    private double Bishop(double rotation, List<Slices> slicesData) {
      double lpcas;
      double xr, barea;
      double tp = 0;
      double surch1;
      var sumcoh = 0.0;
      var sumw = 0.0;
      var sumnmba = 0.0;
      var sumBetterments = 0.0;       //reinforcement contribution
      var resSoil = 0.0;              //restistance of the face soil
      double trialFs;                 //Trial Factor of Saftey
      var delta = 0.0;                //Active surch loads
      var reinPulloutRes = 0.0;
      var cosw = 0.0;
      var sumButtetmentsDsg = 0.0;
      double cosb;
      double nHeight, w;
      var modang = 0.0;
      var tanphis = 0.0;
      var resShear = 0.0; //resulting pullout of a rein

      // set up length of block at level of leveling pad
      if (SlopeStructure.WallBlocks.Count > 0)
      {
        if (SlopeStructure.Seismic.SeismicOn)
          delta = SlopeStructure.WallBlocks[1].Density_M * (1 - SlopeStructure.Seismic.FKvint);
        else
          delta = SlopeStructure.WallBlocks[1].Density_M;
        reinPulloutRes = SlopeStructure.WallBlocks[1].Length;
      }
      else
      {
        delta = 0;
        reinPulloutRes = 0;
      }

      // The normal-method result seeds the trial; a non-positive seed skips the loop and ends with
      // a factor of 0.
      trialFs = GlobalVar.varc.MinNormalFs; 
      var tmpFs = 0.0;
      int iterationsCount = 0;
      // tmpFs starts at 0, so the first pass runs whenever the seed is above 0.01.
      while ( Math.Abs(trialFs - tmpFs) > 0.01 && trialFs > 0 ) {
        if (iterationsCount > 20) {//quit the process if more that 20 iterations
          return trialFs;
        }
        // Every sum is rebuilt from zero on each pass because mα depends on the trial factor.
        tmpFs = trialFs;
        sumcoh = 0;
        sumnmba = 0;
        sumBetterments = 0;
        sumw = 0;
        resSoil = 0;
        sumButtetmentsDsg = 0;
        barea = 0;
        lpcas = 0;
        delta = 0;
        surch1 = 0;
        var started = false;

        foreach (Slices islice in slicesData) {
          if (islice.LayerInfo.Count == 0) {
            return -1;
          }
          // In compound mode, slices at or left of the exit build the base width lpcas and
          // positive weight barea of the block ahead of it. These feed the face resistance and the
          // sliding resistance at the exit.
          if (islice.Slice_pts[1].X <= GlobalVar.varc.Point3.X && GlobalVar.Global == false) {
            lpcas += islice.SliceWidth;
            if (islice.Weight > 0)
              barea += islice.Weight;
          }
          // Only slices reaching the exit or beyond add resisting and driving terms.
          if (islice.Slice_pts[1].X >= GlobalVar.varc.Point3.X) {
            double weightSlice = 0;
            delta = 0;
            weightSlice = islice.Weight;
            double SliceHeight = islice.MidTop.Y - islice.MidBase.Y;
            double SliceWidth = islice.SliceWidth;

            if (weightSlice < 0)
              continue;
            if (SlopeStructure.Seismic.SeismicOn) {
              surch1 = weightSlice*(1 - SlopeStructure.Seismic.FKvext);
              // The horizontal seismic force W·FKh_global is saved on the slice as QHoriz and
              // enters the driving sum through the lever arm cosw/tp.
              delta = weightSlice*SlopeStructure.Seismic.FKh_global;
              islice.QHoriz = delta;
              cosw = (GlobalVar.varc.Radius - SliceHeight/2*Math.Cos(islice.Theta))*Math.Cos(islice.Theta);
            } else {
              delta = 0;
              cosw = 0;
            }
            tp = GlobalVar.varc.Radius;
            if (!SlopeStructure.noRein) {
              for (int v = 0; v < SlopeStructure.Reinforcing.Count; v++) {
                if ((SlopeStructure.Reinforcing[v].ReinOrigin.Y < islice.Slice_pts[0].Y) ||
                  (SlopeStructure.Reinforcing[v].ReinOrigin.Y >= islice.Slice_pts[3].Y))
                  continue;
                if (SlopeStructure.Reinforcing[v].ReinOrigin.X + SlopeStructure.Reinforcing[v].Lngth <= islice.MidBase.X) { 
                  continue;
                }

                //Determine which is closer and upper soil failier
                int rein = v;
                modang = rotation * islice.Theta;
                // xr is the layer length beyond the slice mid base. Example: origin X 0 and length
                // 5 with the mid base at 2 give 3. The cap passed to CalcPullout is Ltds × Rc.
                xr = SlopeStructure.Reinforcing[rein].ReinOrigin.X + SlopeStructure.Reinforcing[v].Lngth - islice.MidBase.X;
                if (SlopeStructure.Seismic.SeismicOn) {
                  resShear = CalcPullout(SliceHeight, xr, SlopeStructure.Reinforcing[rein].Ltds * SlopeStructure.Reinforcing[rein].Rc);
                } else {
                  // Without seismic, the overburden height is the depth from the slice's mid top
                  // down to the layer.
                  resShear = CalcPullout(islice.MidTop.Y - SlopeStructure.Reinforcing[rein].ReinOrigin.Y, xr, SlopeStructure.Reinforcing[rein].Ltds*SlopeStructure.Reinforcing[rein].Rc);
                }
                // When the upper-cased vendor name passes Routines.CheckName against "BASKETS",
                // layers with less than 4 ft of embedment have their pullout doubled.
                if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS")) {
                  if (xr < Util.ft_mt(4.0)) {
                    //Envirolok Baskets test
                    resShear *= 2.0;
                  }
                }

                // With AASHTOMethod the pullout adds to the resisting numerator. Otherwise a
                // normal-force share is counted in sumBetterments and the tangential component in
                // sumw, which is later subtracted from the driving sum.
                if (SlopeStructure.AASHTOMethod) {
                  sumBetterments += resShear * Math.Cos(islice.Theta - modang);
                } else {
                  sumBetterments += resShear * Math.Sin(modang) * tanphis / (tmpFs * Math.Cos(islice.Theta) +
                                                                     Math.Sin(islice.Theta) * tanphis);
                  sumw += resShear * Math.Cos(islice.Theta - modang);
                }
              }
            }

            // Global: slices in a zone named "Face" add the face shear capacity to resSoil. Other
            // slices add the usual (c·b + (1−ru)·W·tanφ)/mα. Both add the cohesion moment c·b/mα·R
            // to sumButtetmentsDsg.
            if (GlobalVar.Global) {
              if (islice.LayerInfo[0].SoilLayer.SoilZone == "Face") //using Face layer or Face interface for the wall
              {
                resSoil += CalcFaceResistance(islice.Weight*(1 - SlopeStructure.Seismic.FKvext), islice.SliceWidth);
                tanphis = Math.Tan(islice.LayerInfo[0].SoilLayer.Phi);
                cosb = Math.Cos(islice.Theta) + Math.Sin(islice.Theta) * tanphis / trialFs;
                if (SlopeStructure.Seismic.SeismicOn) {
                  sumnmba += weightSlice * (1 - SlopeStructure.Seismic.FKvext) * Math.Sin(islice.Theta) + delta * cosw / tp;
                } else
                  sumnmba += (weightSlice + islice.QLiveWeight + islice.QLl2Weight + islice.QDeadWeight + islice.QUniformWeight)*
                             Math.Sin(islice.Theta) + delta*cosw/tp;
                sumButtetmentsDsg += islice.LayerInfo[0].SoilLayer.Coh*SliceWidth/cosb*tp;
              } else { // having granulaed backfill
                tanphis = Math.Tan(islice.LayerInfo[0].SoilLayer.Phi);
                cosb = Math.Cos(islice.Theta) + Math.Sin(islice.Theta) * tanphis / trialFs;
                if (SlopeStructure.Seismic.SeismicOn) {
                  sumcoh += (islice.LayerInfo[0].SoilLayer.Coh * SliceWidth + (1 - islice.ru) * (weightSlice * (1 - SlopeStructure.Seismic.FKvext)) * tanphis) / cosb;
                  sumnmba += weightSlice * Math.Sin(islice.Theta) + delta * cosw / tp;
                } else {
                  sumcoh += (islice.LayerInfo[0].SoilLayer.Coh*SliceWidth + (1 - islice.ru)*
                           (weightSlice + islice.QLiveWeight + islice.QLl2Weight + islice.QDeadWeight)*tanphis)/cosb;
                  sumnmba += (weightSlice + islice.QLiveWeight + islice.QLl2Weight + islice.QDeadWeight + islice.QUniformWeight)*Math.Sin(islice.Theta) + delta*cosw/tp;
                }
                sumButtetmentsDsg += islice.LayerInfo[0].SoilLayer.Coh*SliceWidth/cosb*tp;

              }
            } else {
              double resFace = 0;
              if (islice.Slice_pts[0].X <= GlobalVar.varc.Point3.X) {
                // Slices reaching back to the exit give a face resistance from the accumulated
                // block base weight and width.
                resFace = CalcFaceResistance(barea, lpcas);
              }
              // The started flag makes the exit resistance count only once per pass, at the first
              // slice at or beyond the exit.
              if (islice.Slice_pts[1].X >= GlobalVar.varc.Point3.X && !started) {
                started = true;
                if (SlopeStructure.noFace) {
                  //Passive Pressure
                  if (GlobalVar.varc.Point3.Y == 0) {
                    nHeight = (1 + Math.Sin(GlobalVar.LayerData[0].Soils.Phi))/(1 - Math.Sin(GlobalVar.LayerData[0].Soils.Phi));
                  } else {
                    nHeight = 0;
                  }
                  w = 0.5 * GlobalVar.LayerData[0].Soils.Gamma * Util.Square(SlopeStructure.Geometry.Embed) * nHeight;
                  // Without a face, the exit resists with the weaker of sliding on reinforced fill
                  // (LayerData[3]) and on foundation (LayerData[0]), each plus passive force.
                  // Example: lpcas 1, barea 40, zero cohesion with tan 0.67 gives 26.8; cohesion 5
                  // with tan 0.58 gives 28.2. So 26.8 + w is used.
                  var u = lpcas*GlobalVar.LayerData[3].Soils.Coh + barea*Math.Tan(GlobalVar.LayerData[3].Soils.Phi) + w;
                  var v = lpcas*GlobalVar.LayerData[0].Soils.Coh + barea*Math.Tan(GlobalVar.LayerData[0].Soils.Phi) + w;
                  resFace = Math.Min(u, v);
                  resSoil = resFace;
                } else {
                  //Passive Pressure
                  if (GlobalVar.varc.Point3.Y < Util.ft_mt(0.1)) {
                    nHeight = (1 + Math.Sin(GlobalVar.LayerData[0].Soils.Phi))/(1 - Math.Sin(GlobalVar.LayerData[0].Soils.Phi));
                  } else {
                    nHeight = 0;
                  }
                  w = 0.5 * GlobalVar.LayerData[0].Soils.Gamma * Util.Square(SlopeStructure.Geometry.Embed) * nHeight;
                  resSoil = CalcFaceResistance(barea, lpcas) + w;
                }
              } else {
                tanphis = Math.Tan(islice.LayerInfo[0].SoilLayer.Phi);
                cosb = Math.Cos(islice.Theta) + Math.Sin(islice.Theta) * tanphis / trialFs;
                double nWeight = 0;
                // Seismic slices use the weight reduced by FKvext without surcharges; otherwise
                // all surcharges are added.
                if (SlopeStructure.Seismic.SeismicOn)
                  nWeight = weightSlice*(1 - SlopeStructure.Seismic.FKvext);
                else
                  nWeight = weightSlice + islice.QLiveWeight + islice.QLl2Weight + islice.QDeadWeight +
                            islice.QUniformWeight;
                sumcoh += (islice.LayerInfo[0].SoilLayer.Coh*SliceWidth + (1 - islice.ru)*nWeight*tanphis)/cosb;
                //Surch and seismic
                sumnmba += nWeight*Math.Sin(islice.Theta) + delta*cosw/tp;
                //Globl force
                sumButtetmentsDsg += islice.LayerInfo[0].SoilLayer.Coh*SliceWidth/cosb*tp;
              }
            }
          }
        }

        if (sumcoh < 0)
          sumcoh = 0;
        // A non-positive driving sum returns 0 without writing MinBishopFs, so varc keeps its
        // earlier value.
        if (sumnmba <= 0) {
          return 0;
        }
        if (SlopeStructure.AASHTOMethod) {
          // When the tangential reinforcement term exceeds the driving sum, the factor is set to
          // 10000. Both values then match, which ends the loop on the next test.
          if ((sumw > sumnmba) || (tmpFs < 0)) {
            tmpFs = 10000;
            trialFs = tmpFs;
          } else {
            // The new value is averaged with the old one to damp the iteration. Example: old 1.2
            // and computed 1.6 give 1.4 for the next pass.
            trialFs = (sumcoh + sumBetterments + resSoil)/sumnmba;
            trialFs = (trialFs + tmpFs)/2;
          }
          // A negative result is replaced with 1.1 × the previous trial so the loop can continue.
          if (trialFs < 0)
            trialFs = tmpFs*1.1;
          iterationsCount++;
        } else {
          if (sumw > 0 && sumw > sumnmba) {
            tmpFs = 10000;
            trialFs = tmpFs;
          } else {
            try {
              // A zero net denominator yields -1, which is then averaged with the previous trial.
              // Example: -1 and 1.5 give 0.25.
              if (sumnmba - sumw == 0)
                trialFs = -1;
              else
                trialFs = (sumcoh - sumBetterments + resSoil)/(sumnmba - sumw);
            } catch (Exception) {
              trialFs = -1;
            }

            trialFs = (trialFs + tmpFs)/2;
          }
          if (trialFs < 0)
            trialFs = tmpFs*1.1f;
          iterationsCount++;
        }
      }
      //Set result data
      if (trialFs > 0.001 && sumcoh > 1) {
        GlobalVar.varc.SCli = sumButtetmentsDsg;
        if (SlopeStructure.AASHTOMethod) {
          GlobalVar.varc.SResisting= (sumcoh + resSoil) * tp;
          GlobalVar.varc.SDriving= sumnmba * tp;
          GlobalVar.varc.STa=  sumw * tp;
          GlobalVar.varc.STb=  sumBetterments * tp;
        }else {
          GlobalVar.varc.SResisting = (sumcoh + resSoil) * tp;
          GlobalVar.varc.SDriving = sumnmba * tp;
          GlobalVar.varc.STa = sumw * tp;
          GlobalVar.varc.STb = sumBetterments * tp;
        }
      } else {
        trialFs = 0;
      }
      GlobalVar.varc.MinBishopFs = trialFs;
      return trialFs;
    }

    #region Globals

    /// <summary>
    /// Highest ground or layer surface elevation at x across all regions, by linear interpolation
    /// on each segment with StartPt.X &lt; x ≤ EndPt.X. The loop stops before each polyline's last
    /// segment. Example: segment (0,0)–(4,2) at x 2 gives 1. It returns -100 when no segment covers
    /// x.
    /// </summary>
    private static double GetTopPoint(double vpt) {
      var yft = -100.0;
      foreach (DSNLayerData mylayer in GlobalVar.LayerData) {
        if (mylayer.FaceLine == null)
          continue;
        for (int j = 0; j < mylayer.FaceLine.Count - 1; j++) {
          if (!(vpt > mylayer.FaceLine[j].StartPt.X))
            continue;
          if (!(vpt <= mylayer.FaceLine[j].EndPt.X))
            continue;
          var testValue = mylayer.FaceLine[j].StartPt.Y +
                          (mylayer.FaceLine[j].EndPt.Y - mylayer.FaceLine[j].StartPt.Y)*
                          (vpt - mylayer.FaceLine[j].StartPt.X)/(mylayer.FaceLine[j].EndPt.X - mylayer.FaceLine[j].StartPt.X);
          if (yft < testValue) {
              yft = testValue;
          }
        }
      }
      return yft;
    }

    /// <summary>
    /// Slip surface elevation at x. In compound mode, anything left of the exit follows the face
    /// point's level. Otherwise it uses the lower circle intersection cy − √(R² − dx²). Example:
    /// centre (5,10), R 10, x 11 give 10 − √64 = 2. Outside the circle's span it returns the
    /// centre's Y.
    /// </summary>
    private static double GetBottomPoint(double vpt) {
      double inner;
      if (GlobalVar.Global == false && vpt <= GlobalVar.varc.Point3.X) {
        return GlobalVar.varc.Point4.Y;
      }
      try {
        inner = GlobalVar.varc.CenterPt.Y - Math.Sqrt(Util.Square(GlobalVar.varc.Radius) -
                                                      Util.Square(GlobalVar.varc.CenterPt.X - vpt));
        return 0 <= (Util.Square(GlobalVar.varc.Radius) - Util.Square(GlobalVar.varc.CenterPt.X - vpt))
          ? inner
          : GlobalVar.varc.CenterPt.Y;
      } catch (Exception) {
        return -1;
      }
    }

    #endregion Globals
    /// <summary>
    /// Builds the ground profile from left to right: bottom-left, toe slope, embedment, front grade
    /// top, then a point behind the grade top, the slope toe and the slope crest when they lie
    /// further right, and finally bottom-right. Only the X values are used, as break points for
    /// slicing.
    /// </summary>
    private DSNLayerData DevelopTopLine() {
      var retVal = new DSNLayerData(0, "Outline", SlopeStructure.ZeroSoil);
      retVal.FacePt = new List<FacePts>();

      retVal.FacePt.Add(new FacePts(0, -1, 1, SlopeStructure.GeoPts.MinXBottom));
      retVal.FacePt.Add(new FacePts(1, 0, 2, SlopeStructure.GeoPts.ToeSlopeOffset));
      retVal.FacePt.Add(new FacePts(2, 1, 3, SlopeStructure.GeoPts.ToeSlopeBench));
      retVal.FacePt.Add(new FacePts(3, 2, 4, SlopeStructure.GeoPts.Embed));
      retVal.FacePt.Add(new FacePts(4, 3, 5, SlopeStructure.GeoPts.GradeTopFront));

      // The extra point 1 ft behind the grade top is used when the slope begins more than 1 ft
      // back or the slope is flat; otherwise the grade top itself is used.
      if (SlopeStructure.GeoPts.SlopeToe.X > SlopeStructure.GeoPts.GradeTop.X + Util.ft_mt(1) ||
          SlopeStructure.Geometry.SlopeAngle == 0) {
        retVal.FacePt.Add(new FacePts(5, 4, 6,
          new PointF((float) (SlopeStructure.GeoPts.GradeTop.X + Util.ft_mt(1)), SlopeStructure.GeoPts.GradeTop.Y)));
      } else {
        retVal.FacePt.Add(new FacePts(5, 4, 6, SlopeStructure.GeoPts.GradeTop));
      }
      if (SlopeStructure.GeoPts.SlopeToe.X > SlopeStructure.GeoPts.GradeTop.X) {
        retVal.FacePt.Add(new FacePts(retVal.FacePt.Count, retVal.FacePt.Count - 1, retVal.FacePt.Count + 1,
          SlopeStructure.GeoPts.SlopeToe));
      }
      if (SlopeStructure.GeoPts.SlopeOff.X > SlopeStructure.GeoPts.SlopeToe.X) {
        retVal.FacePt.Add(new FacePts(retVal.FacePt.Count, retVal.FacePt.Count - 1, retVal.FacePt.Count + 1,
          SlopeStructure.GeoPts.SlopeOff));
      }
      retVal.FacePt.Add(new FacePts(retVal.FacePt.Count, retVal.FacePt.Count - 1, 0, SlopeStructure.GeoPts.MaxXBottom));
      return retVal;
    }

    /// <summary>
    /// Cuts the area above the current arc into vertical slices, from the start point (Point3 in
    /// global mode, Point4 in compound) to the entry Point1. Callers must clear the collection
    /// first because slices are appended. dx is 1/40 of the span. Each profile segment is split
    /// into trunc(length/dx) equal slices, at least 1, so slice edges fall on profile break points.
    /// Example: a 20 m span gives dx 0.5, and a 3.2 m segment gives 6 slices 0.533 wide.
    /// </summary>
    private void CalculateSlices(ICollection<Slices> vslices) {
      var curveLeft = DevelopTopLine();
      var xyslice = new PointF[3 + 1];
      var gridseg = 40; //number of slices
      double dx;
      if (GlobalVar.Global) {
        dx = (GlobalVar.varc.Point1.X - GlobalVar.varc.Point3.X)/gridseg;
      } else {
        //Stop the slices at point 4
        dx = (GlobalVar.varc.Point1.X - GlobalVar.varc.Point4.X)/gridseg;
      }

      var sliceWidth = 0.0; //width of the slices in the current segment
      var sliceTop = 0.0; //Determine area of slice
      var slicebtm = 0.0; 
      var p = 0;
      var alpha2 = 0.0;

      // Moves p to the profile segment that contains the start point.
      if (p < curveLeft.FacePt.Count - 1) {
        if (GlobalVar.Global) {
          while (curveLeft.FacePt[p + 1].Point.X < GlobalVar.varc.Point3.X)
            p++;
        } else {
          while (curveLeft.FacePt[p + 1].Point.X < GlobalVar.varc.Point4.X)
            p++;
        }
      } else {
        return;
      }

      slicebtm = GlobalVar.Global ? GlobalVar.varc.Point3.X : GlobalVar.varc.Point4.X;

      //Defne slices being broken up into segments p-----s (slice number)
      while (slicebtm < GlobalVar.varc.Point1.X) {
        if (GlobalVar.Global == false) {
          // In compound mode the segment that spans the exit is cut in two at Point3. alpha2 marks
          // the end of the current part: the first part runs to Point3 and, once alpha2 equals
          // Point3.X, the second part runs on to the segment end.
          if (curveLeft.FacePt[p].Point.X < GlobalVar.varc.Point3.X) {
            if (curveLeft.FacePt[p + 1].Point.X > GlobalVar.varc.Point3.X) {
              if (alpha2 == GlobalVar.varc.Point3.X) {
                gridseg = (int) Math.Truncate((curveLeft.FacePt[p + 1].Point.X -
                                               GlobalVar.varc.Point3.X)/Convert.ToDouble(dx));
                if (gridseg == 0)
                  gridseg = 1;
                sliceWidth = (curveLeft.FacePt[p + 1].Point.X - GlobalVar.varc.Point3.X)/gridseg;
                alpha2 = curveLeft.FacePt[p + 1].Point.X;
              } else {
                gridseg = (int)  Math.Truncate((GlobalVar.varc.Point3.X - curveLeft.FacePt[p].Point.X)/Convert.ToDouble(dx));
                   
                if (gridseg == 0)
                  gridseg = 1;
                sliceWidth = (GlobalVar.varc.Point3.X - curveLeft.FacePt[p].Point.X)/gridseg;
                alpha2 = GlobalVar.varc.Point3.X;
              }
            } else {
              gridseg = (int) Math.Truncate((curveLeft.FacePt[p + 1].Point.X - curveLeft.FacePt[p].Point.X)/ Convert.ToDouble(dx));
              if (gridseg == 0)
                gridseg = 1;
              sliceWidth = (curveLeft.FacePt[p + 1].Point.X - curveLeft.FacePt[p].Point.X)/gridseg;
              alpha2 = curveLeft.FacePt[p + 1].Point.X;
            }
          } else {
            gridseg = (int) Math.Truncate((curveLeft.FacePt[p + 1].Point.X - curveLeft.FacePt[p].Point.X)/
                                           Convert.ToDouble(dx));

            if (gridseg == 0)
              gridseg = 1;
            sliceWidth = (curveLeft.FacePt[p + 1].Point.X - curveLeft.FacePt[p].Point.X)/gridseg;
            alpha2 = curveLeft.FacePt[p + 1].Point.X;
          }
        } else {
          //The surface of the failure line
          if (p != curveLeft.FacePt.Count - 1) {
            gridseg = (int) Math.Truncate((curveLeft.FacePt[p + 1].Point.X - curveLeft.FacePt[p].Point.X)/Convert.ToDouble(dx));
            if (gridseg == 0)
              gridseg = 1;
            sliceWidth = (curveLeft.FacePt[p + 1].Point.X - curveLeft.FacePt[p].Point.X)/gridseg;
            alpha2 = curveLeft.FacePt[p + 1].Point.X;
          }
        }

        //define slice being broken up into segments (s)---(s)
        bool nextSlice;
        do {
          // The slice ends at the next step, at the entry point, or at the segment end, whichever
          // comes first.
          if (slicebtm + sliceWidth < curveLeft.FacePt[p + 1].Point.X && slicebtm + sliceWidth < GlobalVar.varc.Point1.X) {
            sliceTop = slicebtm + sliceWidth;
          } else if ((slicebtm + sliceWidth) > GlobalVar.varc.Point1.X) {
            sliceTop = GlobalVar.varc.Point1.X;
          } else {
            sliceTop = curveLeft.FacePt[p + 1].Point.X;
          }

          //Create the entire slice polygon outline (in x and y coordinates, not in terms of arrays)
          xyslice[0] = new PointF((float) slicebtm, (float) GetBottomPoint(slicebtm));
          xyslice[1] = new PointF((float) slicebtm, (float) GetTopPoint(slicebtm));
          xyslice[2] = new PointF((float) sliceTop, (float) GetTopPoint(sliceTop));
          xyslice[3] = new PointF((float) sliceTop, (float) GetBottomPoint(sliceTop));
          //If the slice width is negligible, then skip
          if ((xyslice[3].X - xyslice[0].X) < 0.001) {
            slicebtm = sliceTop;
          } else {
            var aMidPt = new PointF((xyslice[0].X + xyslice[3].X)/2, (xyslice[0].Y + xyslice[3].Y)/2);
            var aMidPt1 = new PointF((xyslice[1].X + xyslice[2].X)/2, (xyslice[1].Y + xyslice[2].Y)/2);
            // A base above the top is clamped to the top, and only slices with positive mid height
            // are added.
            if (aMidPt.Y >= aMidPt1.Y) {
              aMidPt.Y = aMidPt1.Y;
            }
            if (aMidPt1.Y - aMidPt.Y > 0)
              vslices.Add(new Slices(vslices.Count, xyslice[0], xyslice[1], xyslice[2], xyslice[3], xyslice[3].X - xyslice[0].X, aMidPt, aMidPt1));
            slicebtm = sliceTop;
            if (sliceTop >= GlobalVar.varc.Point1.X)
              break;
          }
          nextSlice = slicebtm < alpha2 && slicebtm < GlobalVar.varc.Point1.X;
        } while (nextSlice);
        // Global mode moves to the next segment every time. Compound mode moves on only once
        // alpha2 reaches the segment end, so the second part of a split segment stays on the same
        // p.
        if (p < curveLeft.FacePt.Count - 1) {
          if (GlobalVar.Global) {
            p++;
          } else if (alpha2 == curveLeft.FacePt[p + 1].Point.X) {
            p++;
          }
        }
        // Slicing stops at the entry point or after the last profile point.
        if (sliceTop >= GlobalVar.varc.Point1.X || p + 1 == curveLeft.FacePt.Count)
          return;
      }
    }

    /// <summary>
    /// Intersects the vertical line at pt with a region polygon. Edges flagged Bottom give lower
    /// bounds, the rest give upper bounds, and both lists are sorted ascending and paired by index.
    /// Example: top edge (0,2)–(4,4) at pt 1 gives 2.5. Pairing top[i] with bottom[i] needs at
    /// least as many tops as bottoms.
    /// </summary>
    private static IEnumerable<DSNLayerData> FindLayers(double pt, DSNLayerData layer) {
      var top = new List<double>();
      var bottom = new List<double>(); // could be replaced by only top storage and will remove need for last sort
      var founded = new List<DSNLayerData>();
      const int j = 0;
      var vlayer = "";

      foreach (GlobalLine line in layer.FaceLine) {
        if (line.Bottom) continue;
        // For region 0 left of its MinX, the first edge's start elevation and the second-to-last
        // edge's start elevation stand in for top and bottom.
        if (layer.LayerID == 0 && pt < layer.MinX) {
          top.Add(layer.FaceLine[0].StartPt.Y);
        } else if (pt >= line.StartPt.X && pt < line.EndPt.X) {
          top.Add((line.EndPt.Y - line.StartPt.Y)*(pt - line.StartPt.X)/(line.EndPt.X - line.StartPt.X) + line.StartPt.Y);
        }
      }
      foreach (GlobalLine line in layer.FaceLine) {
        if (!line.Bottom) continue;
        if (layer.LayerID == 0 && pt < layer.MinX) {
          bottom.Add(layer.FaceLine[layer.FaceLine.Count - 2].StartPt.Y);
        } else if (pt >= line.StartPt.X && pt < line.EndPt.X) {
          bottom.Add((line.EndPt.Y - line.StartPt.Y)*(pt - line.StartPt.X)/(line.EndPt.X - line.StartPt.X) + line.StartPt.Y);
        }
      }
      top.Sort((p1, p2) => p1.CompareTo(p2));
      bottom.Sort((p1, p2) => p1.CompareTo(p2));

      for (int i = 0; i < bottom.Count; i++) {
        // Once one entry has been added, vlayer matches the region's name, and further pairs are
        // kept or dropped by the Routines.GT test on founded.Count.
        if (Routines.Routines.GT(founded.Count, 0d) && layer.Name_ == vlayer) {
          continue;
        }
        founded.Add(new DSNLayerData(j, layer.Name_, top[i], bottom[i], layer.Soils, 0.0));
        vlayer = layer.Name_;
      }
      return founded.AsEnumerable();
    }

    /// <summary>
    /// Lists the regions whose X range covers xcoor, keeping only those whose top is above their
    /// bottom. They are ordered by BubbleSort.MySort with isUpDown set, then renumbered from
    /// Count−1 down to 0, so three layers get IDs 2, 1 and 0 in list order.
    /// </summary>
    private List<DSNLayerData> DevelopListOfLayers(double xcoor) {
      var returnData = new List<DSNLayerData>();
      var funknown = new List<double>();
      foreach (DSNLayerData layer in GlobalVar.LayerData) {
        if (xcoor < layer.MinX || xcoor > layer.MaxX) //layer is outside interest area
          continue;
        returnData.AddRange(FindLayers(xcoor, layer).Where(f => f.TopPt > f.BottomPt));
      }
      bool isUpDown = true; //slice top layers
      returnData = BubbleSort.MySort(returnData, isUpDown);
      int jlayer = returnData.Count - 1;
      foreach (DSNLayerData newd in returnData) {
          newd.LayerID = jlayer;
          jlayer--;
      }
      return returnData;
    }
    /// <summary>
    /// Water level at x by linear interpolation between the front, back and drain water points,
    /// plus two more points for reinforced walls. Example: front (0,1) and back (10,3) at x 5 give
    /// 3 − 5·2/10 = 2. Past the last point it returns the back level.
    /// </summary>
    private float GetWaterElevation(PointF pt) {
      if (pt.X <= SlopeStructure.GeoPts.W_ElevFront.X)
        return SlopeStructure.GeoPts.W_ElevFront.Y;
      if (pt.X < SlopeStructure.GeoPts.W_ElevBack.X)
        return SlopeStructure.GeoPts.W_ElevBack.Y - ((SlopeStructure.GeoPts.W_ElevBack.X - pt.X) * (SlopeStructure.GeoPts.W_ElevBack.Y - SlopeStructure.GeoPts.W_ElevFront.Y) / (SlopeStructure.GeoPts.W_ElevBack.X - SlopeStructure.GeoPts.W_ElevFront.X));
      if (pt.X < SlopeStructure.GeoPts.W_ElevDrain.X)
        return SlopeStructure.GeoPts.W_ElevDrain.Y - ((SlopeStructure.GeoPts.W_ElevDrain.X - pt.X) * (SlopeStructure.GeoPts.W_ElevDrain.Y - SlopeStructure.GeoPts.W_ElevBack.Y) / (SlopeStructure.GeoPts.W_ElevDrain.X - SlopeStructure.GeoPts.W_ElevBack.X));
      if (GlobalVar.Gravity == false)
      {
        if (pt.X < SlopeStructure.GeoPts.W_ElevMSEBack.X)
          return SlopeStructure.GeoPts.W_ElevMSEBack.Y - ((SlopeStructure.GeoPts.W_ElevMSEBack.X - pt.X) * (SlopeStructure.GeoPts.W_ElevMSEBack.Y - SlopeStructure.GeoPts.W_ElevDrain.Y) / (SlopeStructure.GeoPts.W_ElevMSEBack.X - SlopeStructure.GeoPts.W_ElevDrain.X));
        if (pt.X < SlopeStructure.GeoPts.W_Extent.X)
          return SlopeStructure.GeoPts.W_Extent.Y - ((SlopeStructure.GeoPts.W_Extent.X - pt.X) * (SlopeStructure.GeoPts.W_Extent.Y - SlopeStructure.GeoPts.W_ElevMSEBack.Y) / (SlopeStructure.GeoPts.W_Extent.X - SlopeStructure.GeoPts.W_ElevMSEBack.X));
      }
      return SlopeStructure.GeoPts.W_ElevBack.Y;
    }

    /// <summary>
    /// Fills each slice's LayerInfo, Weight and Soil from the regions at its mid base. Each region
    /// band is clipped to the slice's mid top and base, and submerged parts use GammaSat −
    /// GammaWater. Example: a band from 1 to 3 with water at 2, width 0.5, γ 18 and saturated 20
    /// with water 9.81 weighs 9 + 5.095.
    /// </summary>
    private void SetLayerDataToSlices(IEnumerable<Slices> sliceData) {
      if (sliceData == null)
        throw new ArgumentNullException("sliceData");

      var t = new List<double>();
      var u = new List<double>();
      var w = -10000.0;
      var v = -10000.0;
      var x = 0.0;
      var sumw = 0.0;
      var sumarea = 0.0;
      var array = new double[1 + 1];
      Slices newslice = null;
      foreach (Slices islice in sliceData) {
        t.Clear();
        u.Clear();
        x = 0;
        sumarea = 0;
        List<DSNLayerData> desLayer = DevelopListOfLayers(islice.MidBase.X);
        // A slice with no regions stops the whole pass, leaving later slices without layer data.
        // Bishop then returns -1 for such a list.
        if (desLayer.Count == 0) {
          MessageBox.Show("No Layers added to List at " + islice.MidBase.X.ToString("F2"));
          return;
        }

        foreach (var iLayer in desLayer) {
          w = iLayer.TopPt;
          v = iLayer.BottomPt;
          // Regions whose top lies below the slice base add nothing.
          if (w < islice.MidBase.Y) {
            continue;
          }
          if (w < v) {
            w = v; //in case the bottom line (vwd) is bellow the top line (vwb) on the midpoint or 
            //if the point is outside the shape set it as previous bottom line
          }
          // A water level is set only when water is on and the slice base is below the front water
          // elevation; -100 marks no water.
          if (SlopeStructure.Geometry.Water && islice.MidBase.Y < SlopeStructure.GeoPts.W_ElevFront.Y) {
            islice.MidWater = GetWaterElevation(islice.MidBase);
            islice.HeightOfWater = islice.MidWater;
          } else {
            islice.MidWater = -100;
          }
          if (islice.MidBase.Y >= iLayer.TopPt)
            continue;
          newslice = new Slices(islice);
          if (w > islice.MidTop.Y) {
            w = islice.MidTop.Y;
          }
          // Each later band starts where the previously added one ended, and it is skipped when
          // that leaves no thickness.
          if (t.Count > 0) {
            v = u[t.Count - 1];
          } else if (v <= islice.MidBase.Y) {
            v = islice.MidBase.Y; // the bottom of the slice could be out of layer
          }
          if (v >= w)
            continue;

          if (w >= islice.MidBase.Y) {
            u.Add(w);
            t.Add(v);
            islice.LayerInfo.Add(new LayerInfo(iLayer.BottomPt, iLayer.TopPt, iLayer.Soils));
            if (SlopeStructure.Geometry.Water) {
              if (islice.MidWater > v) {
                if (islice.MidWater > w) {
                  islice.Weight += Math.Abs(w - v)*islice.SliceWidth*
                                    (iLayer.Soils.GammaSat - GlobalVar.GammaWater);
                } else {
                  islice.Weight += Math.Abs(w - islice.MidWater)*islice.SliceWidth*iLayer.Soils.Gamma;
                  islice.Weight +=
                    Math.Abs(islice.MidWater - v)*islice.SliceWidth*(iLayer.Soils.GammaSat - GlobalVar.GammaWater);
                }
              } else {
                islice.Weight += Math.Abs(w - v)*islice.SliceWidth*iLayer.Soils.Gamma;
              }
            } else {
              islice.Weight += Math.Abs(w - v)*islice.SliceWidth*iLayer.Soils.Gamma;
            }
            sumw += Math.Abs(w - v)*islice.SliceWidth;
            sumarea += Math.Abs(w - v)*islice.SliceWidth;
          }
          // The slice's strength always comes from its first LayerInfo entry.
          islice.Soil.Phi = islice.LayerInfo[0].SoilLayer.Phi;
          islice.Soil.Coh = islice.LayerInfo[0].SoilLayer.Coh;
          islice.Soil.Gamma = islice.LayerInfo[0].SoilLayer.Gamma;
        }
        x = islice.Weight;
        // When no band was added, one is made from the last listed region between the current
        // bottom and top values so that the slice still has soil.
        if (islice.LayerInfo.Count == 0) {
          //Somehow missed exit section of slip surface.
          if (GlobalVar.Global) {
            u.Add(w);
            t.Add(v);
            islice.LayerInfo.Add(new LayerInfo(v, w, desLayer[desLayer.Count - 1].Soils)); //Fix to put a layer where none was found.
            islice.Weight += (w - v)*islice.SliceWidth*(desLayer[desLayer.Count - 1].Soils.Gamma);
            x += islice.Weight;
            sumw += (w - v)*islice.SliceWidth;
          } else {
            //Bottom out of range may heppend on compund failure
            u.Add(desLayer[desLayer.Count - 1].TopPt);
            t.Add(v);
            islice.LayerInfo.Add(new LayerInfo(v, w, desLayer[desLayer.Count - 1].Soils)); //Fix to put a layer where none was found.
            islice.Weight += (w - v)*islice.SliceWidth*(desLayer[desLayer.Count - 1].Soils.Gamma);
            x += islice.Weight;
            sumw += (w - v)*islice.SliceWidth;
          }
        }
        // Gross area and area × LayerData[1] unit weight accumulate over all slices of this call.
        array[0] += (islice.MidTop.Y - islice.MidBase.Y)*islice.SliceWidth;
        array[1] += (islice.MidTop.Y - islice.MidBase.Y)*islice.SliceWidth*GlobalVar.LayerData[1].Soils.Gamma;
        // min specific weight
        if (islice.LayerInfo.Count == 0) {
          MessageBox.Show("No Layers counted");
        }
      }
      GlobalVar.varc.TotalWeight = x;
      GlobalVar.varc.TotalArea = sumw;
      GlobalVar.varc.GrossArea[0] = array[0];
      GlobalVar.varc.GrossArea[1] = array[1];
    }

    /// <summary>
    /// Places the next circle's seed at AbMidPt + varccounter·increment along atan(−1/Angle), the
    /// perpendicular to the entry–exit chord, and refits the circle through it. Example: chord
    /// slope 0.5 gives atan(−2) ≈ −63.4°, direction (0.447, −0.894). With counter 3 and increment
    /// 0.5 the offset is (0.67, −1.34). Callers test Radius rather than the return value, which is
    /// false only when the maximum is exceeded.
    /// </summary>
    public bool IncRadius(double increment) {
      var inc = increment;
      var point = new PointF(0, 0);
      point.X = (float) (GlobalVar.varc.AbMidPt.X + varccounter*increment*
                          Math.Cos(Math.Atan(-1/GlobalVar.varc.Angle)));
      point.Y = (float) (GlobalVar.varc.AbMidPt.Y + varccounter*increment*
                          Math.Sin(Math.Atan(-1/GlobalVar.varc.Angle)));
      // A new FailurePointData with the next ID, built from the current one, receives this step's
      // circle.
      GlobalVar.varc = new FailurePointData(GlobalVar.varc.ID + 1, GlobalVar.varc);
      FindCenters(point);
      // A radius above SelectedRadiusMax or below SelectedRadiusMin zeroes Radius; callers loop
      // while Radius is positive, so both stop the sweep.
      if (GlobalVar.SlopeDesign.SelectedRadiusMax > -1) {
        if (GlobalVar.varc.Radius > GlobalVar.SlopeDesign.SelectedRadiusMax) {
          GlobalVar.varc.Radius = 0;
          return false;
        }
      }
      if (GlobalVar.SlopeDesign.SelectedRadiusMin > -1) {
        // 2 Step process: not confirming that the radius is large enough 
        // could mean the difference in finiding all failures or not
        if (GlobalVar.varc.Radius < GlobalVar.SlopeDesign.SelectedRadiusMin) {
          GlobalVar.varc.Radius = 0;
        } else if (FindCenters(point) == false) {
          GlobalVar.varc.Radius = 0;
        }
      } else if (FindCenters(point) == false) {
        GlobalVar.varc.Radius = 0;
      }
      return true;
    }

    /// <summary>
    /// Fits the circle through Point1, vpt2 and Point3 by intersecting the perpendicular bisectors
    /// of Point1–vpt2 and vpt2–Point3. Example: Point1 (4,0), vpt2 (2,2), Point3 (0,0) give slopes
    /// −1 and 1, centre (2,0), radius 2. The circle's point perpendicular to the chord becomes the
    /// new Point2. It returns false when the centre lies below the entry, or, in global mode, when
    /// that curve point lies above the entry.
    /// </summary>
    public bool FindCenters(PointF vpt2) {
      var pt2 = vpt2;
      var centerPt = new PointF(0, 0);
      var curvePt = new PointF(0, 0);
      var abMidPt = new PointF(0, 0);
      double tep;
      PointF circleCenter;
      var dist = Math.Sqrt(Util.Square(GlobalVar.varc.Point1.X - GlobalVar.varc.Point3.X) +
                           Util.Square(GlobalVar.varc.Point1.Y - GlobalVar.varc.Point3.Y));
      abMidPt = new PointF((GlobalVar.varc.Point1.X + GlobalVar.varc.Point3.X)/2,
        (GlobalVar.varc.Point1.Y + GlobalVar.varc.Point3.Y)/2);
      var p1p2 = (GlobalVar.varc.Point1.Y - GlobalVar.varc.Point2.Y)/ (GlobalVar.varc.Point1.X - GlobalVar.varc.Point2.X);
      var p1p3 = (GlobalVar.varc.Point1.Y - GlobalVar.varc.Point3.Y) / (GlobalVar.varc.Point1.X - GlobalVar.varc.Point3.X);
      var negrecip = (double) -1/p1p3;
      var slopep1pt2 = (pt2.Y - GlobalVar.varc.Point1.Y)/ (pt2.X - GlobalVar.varc.Point1.X);
      var temslope = 0.0;
      // temslope stays 0 unless Point3 lies left of vpt2.
      if (GlobalVar.varc.Point3.X < pt2.X)
        temslope = (GlobalVar.varc.Point3.Y - pt2.Y)/(GlobalVar.varc.Point3.X - pt2.X);
      var xn = (slopep1pt2*temslope*(GlobalVar.varc.Point1.Y - GlobalVar.varc.Point3.Y) +
                 temslope * (GlobalVar.varc.Point1.X + pt2.X) - slopep1pt2 * (pt2.X + GlobalVar.varc.Point3.X)) / 2/(temslope - slopep1pt2);
      var yn = (float) -1/slopep1pt2*(xn - ((GlobalVar.varc.Point1.X + pt2.X)/2)) + ((GlobalVar.varc.Point1.Y + pt2.Y)/2);
      circleCenter = new PointF((float) xn, (float) yn);
      tep = Math.Sqrt(Util.Square(xn - GlobalVar.varc.Point3.X) + Util.Square(yn - GlobalVar.varc.Point3.Y));
      // Continuing the example, the chord slope is 0, so negrecip is −∞ and atan gives −90°,
      // putting the curve point at (2,−2). That is below the entry, so global mode accepts the
      // circle.
      curvePt.X = (float) (circleCenter.X + tep*Math.Cos(Math.Atan(negrecip)));
      curvePt.Y = (float) (circleCenter.Y + tep*Math.Sin(Math.Atan(negrecip)));
      GlobalVar.varc.AbMidPt = abMidPt;
      GlobalVar.varc.Radius = tep;
      GlobalVar.varc.CenterPt = circleCenter;
      GlobalVar.varc.Angle = p1p3;
      GlobalVar.varc.CurvePt = curvePt;
      GlobalVar.varc.Point2 = curvePt;

      if (GlobalVar.Global) {
        if (circleCenter.Y < GlobalVar.varc.Point1.Y || curvePt.Y > GlobalVar.varc.Point1.Y) {
          return false;
        }
      } else {
        if (circleCenter.Y < GlobalVar.varc.Point1.Y) {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Sweeps one compound pair outward. Each CallBishop result with a positive radius and a factor
    /// above 0.1 has its slices copied into SlopeStructure.Slices and its circle added to ArcData.
    /// The first circle that misses stops the sweep, as does a zeroed radius from IncRadius.
    /// </summary>
    public void CompoundDesign(double showFs) {
      GlobalVar.slicedata.Clear();
      SlopeStructure.SliceData.Clear();
      var xb = 0.0;
      varccounter = 2; // so it starts beyond this bug (getcoor)
      do {
        xb = CallBishop();
        if (GlobalVar.varc.Radius > 0 && GlobalVar.varc.MinBishopFs > 0.1) {
          // A copy is stored because GlobalVar.slicedata is cleared and reused for the next
          // radius; SliceData records the copy's index.
          SlopeStructure.Slices.Add(new List<Slices>(GlobalVar.slicedata));
          GlobalVar.varc.SliceData = SlopeStructure.Slices.Count - 1;
          SlopeStructure.ArcData.Add(GlobalVar.varc);
        } else {
          break;
        }
        GlobalVar.slicedata.Clear();
        IncRadius(GlobalVar.SlopeDesign.SearchIncrements);
        varccounter++;
      } while (GlobalVar.varc.Radius > 0);
    }

    /// <summary>
    /// Sweeps one global pair. The counter starts at the offset the first circle already has from
    /// the chord midpoint, so the sweep moves on from there. Example: an offset of 2.3 with
    /// increment 0.5 gives a counter of 4. Circles with a factor above 0.001 go to BaseData, and
    /// the loop runs until IncRadius zeroes the radius.
    /// </summary>
    public bool GlobalDesign(float showFs) {
      GlobalVar.baseslicedata.Clear();
      SlopeStructure.SliceData.Clear();

      double tempFs = 0;
      var xb = Math.Sqrt(Util.Square(GlobalVar.varc.CurvePt.X - GlobalVar.varc.AbMidPt.X) +
                         Util.Square(GlobalVar.varc.CurvePt.Y - GlobalVar.varc.AbMidPt.Y));
      if (GlobalVar.SlopeDesign.SearchIncrements <= 0) {
        MessageBox.Show("Search Increments are zero.");
        GlobalVar.SlopeDesign.SearchIncrements = 1;
      }
      varccounter = (int) (xb/GlobalVar.SlopeDesign.SearchIncrements);
      if (varradius != 0) {
        GlobalVar.varc.Radius = varradius;
      }
      // The pair's first circle keeps to the radius range as IncRadius keeps the sweep's.
      if ((GlobalVar.SlopeDesign.SelectedRadiusMax > -1 && GlobalVar.varc.Radius > GlobalVar.SlopeDesign.SelectedRadiusMax) ||
          GlobalVar.varc.Radius < GlobalVar.SlopeDesign.SelectedRadiusMin)
        return false;
      do {
        tempFs = CallBishop(); //GIVES VALUES TO ALL Slices_SEGMENTS Factor of safety and Xb

        if (GlobalVar.varc.Radius > 0 && GlobalVar.varc.MinBishopFs > 0.001f) {
          SlopeStructure.Slices.Add(new List<Slices>(GlobalVar.baseslicedata));
          GlobalVar.varc.SliceData = SlopeStructure.Slices.Count - 1;
          SlopeStructure.BaseData.Add(GlobalVar.varc);
        }

        GlobalVar.baseslicedata.Clear();
        varccounter++;
        IncRadius(GlobalVar.SlopeDesign.SearchIncrements);
      } while (GlobalVar.varc.Radius > 0);

      return true;
    }

    /// <summary>
    /// Picks the slice list that belongs to the current mode.
    /// </summary>
    public double CallNormalMethod(double rotation) {
      if (GlobalVar.Global) {
        return NormalMethod(rotation, GlobalVar.baseslicedata);
      }
      return NormalMethod(rotation, GlobalVar.slicedata);
    }

    /// <summary>
    /// Builds and weighs the slices for the current varc, runs the normal method to store the
    /// starting factor in varc.MinNormalFs, then returns Bishop's factor with
    /// SlopeStructure.PercentRotation as the reinforcement rotation.
    /// </summary>
    public double CallBishop() {
      var calculatedFs = 0.0;
      if (GlobalVar.Global) {
        CalculateSlices(GlobalVar.baseslicedata);
        SetLayerDataToSlices(GlobalVar.baseslicedata);
      } else {
        CalculateSlices(GlobalVar.slicedata);
        SetLayerDataToSlices(GlobalVar.slicedata);
      }
      calculatedFs = CallNormalMethod(1);
      calculatedFs = CallNormalMethod(1);
      if (GlobalVar.Global) {
        return Bishop(SlopeStructure.PercentRotation, GlobalVar.baseslicedata);
      }
      return Bishop(SlopeStructure.PercentRotation, GlobalVar.slicedata);
    }
#region Layout

    /// <summary>
    /// Creates fresh region objects with their IDs and soils. It must run before DefineRegions and
    /// either stability search, which use Foundation, Wall and ReinforcedFill. RockFill exists only
    /// when SelectFill is set.
    /// </summary>
    public void MakeRegions() { // called once every combination
      GlobalVar.LayerData.Clear();
      Foundation = new DSNLayerData(1, "Foundation", SlopeStructure.FoundationSoil);
      Wall = new DSNLayerData(2, "Wall", SlopeStructure.BlockFace);
      LevelingPad = new DSNLayerData(3, "LevelingPad", SlopeStructure.LevelingPadSoil);
      ReinforcedFill = new DSNLayerData(4, "ReinforcedFill", SlopeStructure.InternalSoil);
      RetainedFill = new DSNLayerData(5, "RetainedFill", SlopeStructure.ExternalSoil);

      if (SlopeStructure.SelectFill) {
        RockFill = new DSNLayerData(6, "RockFill", SlopeStructure.InternalSoil);
      } else {
        RockFill = null;
      }
    }

    /// <summary>
    /// Traces the back of the wall as steps from the grade top down. For each block after the first
    /// it adds the back corner of the block above at its own level, then the back of the current
    /// block at that same level. Example: a block at (0,1) of length 1.2 above one at (0.1,0.8) of
    /// length 1.5 gives (1.2,1) and (1.6,1).
    /// </summary>
    public List<PointF> CalcBackofWall() {
      var tempBack = new List<PointF>();
      tempBack.Add(SlopeStructure.GeoPts.GradeTop);
      int elm = 0;
      for (int a = 1; a < SlopeStructure.WallBlocks.Count; a++) {
        if (SlopeStructure.WallBlocks[a].Length > SlopeStructure.WallBlocks[elm].Length) {
          //Add two columns
          tempBack.Add(new PointF(
            (float) (SlopeStructure.WallBlocks[a - 1].BlockOrigin.X + SlopeStructure.WallBlocks[a - 1].Length),
            SlopeStructure.WallBlocks[a - 1].BlockOrigin.Y));
          tempBack.Add(new PointF((float) (SlopeStructure.WallBlocks[a].BlockOrigin.X + SlopeStructure.WallBlocks[a].Length),
            SlopeStructure.WallBlocks[a - 1].BlockOrigin.Y));
          elm = a;
        } else {
          tempBack.Add(new PointF(
            (float) (SlopeStructure.WallBlocks[a - 1].BlockOrigin.X + SlopeStructure.WallBlocks[a - 1].Length),
            SlopeStructure.WallBlocks[a - 1].BlockOrigin.Y));
          tempBack.Add(new PointF((float) (SlopeStructure.WallBlocks[a].BlockOrigin.X + SlopeStructure.WallBlocks[a].Length),
            SlopeStructure.WallBlocks[a - 1].BlockOrigin.Y));
          elm = a;
        }
      }
      //make sure bottom back is on the bottom
      if (tempBack[tempBack.Count - 1].X > SlopeStructure.GeoPts.BottomBack.X) {
        tempBack[tempBack.Count - 1] = new PointF(SlopeStructure.GeoPts.BottomBack.X, tempBack[tempBack.Count - 1].Y);
      }
      tempBack.Add(SlopeStructure.GeoPts.BottomBack);
      return tempBack;
    }

    /// <summary>
    /// Returns a two-digit code. The tens digit places distance: 1 at or before the slope toe, 2
    /// between the toe and the crest, 3 beyond. The units digit places maxDistance: 1 before the
    /// toe, 2 between, 3 otherwise. Example: distance at the toe with maxDistance past the crest
    /// gives 13. A maxDistance exactly at the toe gives a units digit of 3.
    /// </summary>
    private int GetSlopePts(double distance, double maxDistance) {
      // function is used to assign the postion of the first and last slope point
      // 12 (1) - left of slope toe 2 right of  slope toe <,=,> than max distance
      int vreturnvalue = 0;
      if (distance <= SlopeStructure.GeoPts.SlopeToe.X) { //distance value heppens to be slope toe
        vreturnvalue = 10;
      } else if (distance > SlopeStructure.GeoPts.SlopeToe.X && distance < SlopeStructure.GeoPts.SlopeOff.X) {
        vreturnvalue = 20;
      } else {
        vreturnvalue = 30;
      }
      if (maxDistance < SlopeStructure.GeoPts.SlopeToe.X) {
        vreturnvalue += 1;
      } else if (maxDistance > SlopeStructure.GeoPts.SlopeToe.X &&
                 maxDistance < SlopeStructure.GeoPts.SlopeOff.X) {
        vreturnvalue += 2;
      } else {
        vreturnvalue += 3;
      }
      return vreturnvalue;
    }

    /// <summary>
    /// Turns consecutive points into segments running left to right. Pairs that run right to left,
    /// or straight down, are flagged Bottom. Polygons traced left to right along the top and back
    /// along the underside thus give FindLayers its top and bottom edges.
    /// </summary>
    private static List<GlobalLine> CreateLines(List<FacePts> vpts) {
      var ret = new List<GlobalLine>();
      for (int i = 1; i < vpts.Count; i++) {
        var ng = new GlobalLine();
        if (vpts[i].Point.X > vpts[i - 1].Point.X) {
          ng.StartPt = vpts[i - 1].Point;
          ng.EndPt = vpts[i].Point;
          ng.Bottom = false;
        } else {
          ng.StartPt = vpts[i].Point;
          ng.EndPt = vpts[i - 1].Point;
          ng.Bottom = true;
        }
        ret.Add(ng);
      }
      return ret;
    }

    /// <summary>
    /// Only widens the range from the caller's starting values. Callers here pass 0, so MinX is
    /// never above 0 and MaxX never below 0; points from 2 to 8 give 0 and 8.
    /// </summary>
    private static void SetMinMax(List<FacePts> vpoints, ref double vmin, ref double vmax) {
      foreach (FacePts pt in vpoints) {
        if (pt.Point.X < vmin) {
          vmin = pt.Point.X;
        }
      }
      foreach (FacePts pt in vpoints) {
        if (pt.Point.X > vmax) {
          vmax = pt.Point.X;
        }
      }
    }

    // change layout to only get importange record from nwall.slopeStructure.
    public void DefineRegions() { // called once every combination
      // Rebuilds the regions from the current geometry and adds them to GlobalVar.LayerData. The
      // order of addition sets the LayerData indices the calculations use.
      int mtemp;
      GlobalVar.LayerData.Clear();

      //Foundational Layer
      Foundation.FacePt = new List<FacePts>();
      // Foundation runs along the ground ahead of the wall, drops under the leveling pad with 0.5
      // ft margins and pad thickness, reaches the right edge, goes 20 ft down and closes back at
      // the left.
      Foundation.FacePt.Add(new FacePts(0, -1, 2, SlopeStructure.GeoPts.MinXBottom));
      Foundation.FacePt.Add(new FacePts(1, 0, 2, SlopeStructure.GeoPts.ToeSlopeOffset));
      Foundation.FacePt.Add(new FacePts(2, 1, 3, SlopeStructure.GeoPts.ToeSlopeBench));
      Foundation.FacePt.Add(new FacePts(3, 2, 4, SlopeStructure.GeoPts.Embed));
      Foundation.FacePt.Add(new FacePts(4, 3, 5,
        new PointF(SlopeStructure.GeoPts.Embed.X, SlopeStructure.GeoPts.BottomFront.Y)));
      Foundation.FacePt.Add(new FacePts(5, 3, 6,
        new PointF((float) (SlopeStructure.GeoPts.BottomFront.X - Util.ft_mt(0.5)), SlopeStructure.GeoPts.BottomFront.Y)));
      Foundation.FacePt.Add(new FacePts(6, 3, 7,
        new PointF((float) (SlopeStructure.GeoPts.BottomFront.X - Util.ft_mt(0.5)), (float)(SlopeStructure.GeoPts.BottomFront.Y - SlopeStructure.Geometry.LpThickness))));
      Foundation.FacePt.Add(new FacePts(7, 3, 8,
        new PointF((float) (SlopeStructure.GeoPts.BottomBack.X + Util.ft_mt(0.5)), (float) (SlopeStructure.GeoPts.BottomBack.Y - (SlopeStructure.Geometry.LpThickness)))));
      Foundation.FacePt.Add(new FacePts(8, 3, 9,
        new PointF((float) (SlopeStructure.GeoPts.BottomBack.X + Util.ft_mt(0.5)), SlopeStructure.GeoPts.BottomBack.Y)));
      Foundation.FacePt.Add(new FacePts(9, 5, 10, SlopeStructure.GeoPts.MaxXBottom));
      Foundation.FacePt.Add(new FacePts(10, 6, 11,
        new PointF(SlopeStructure.GeoPts.MaxXBottom.X, (float) (SlopeStructure.GeoPts.MaxXBottom.Y - Util.ft_mt(20)))));
      Foundation.FacePt.Add(new FacePts(11, 7, 12,
        new PointF(SlopeStructure.GeoPts.MinXBottom.X, (float) (SlopeStructure.GeoPts.MinXBottom.Y - Util.ft_mt(20)))));
      Foundation.FacePt.Add(new FacePts(12, 8, -1, SlopeStructure.GeoPts.MinXBottom));
      Foundation.FaceLine = CreateLines(Foundation.FacePt);
      double vmin = 0;
      double vmax = 0;
      SetMinMax(Foundation.FacePt, ref vmin, ref vmax);
      Foundation.MinX = vmin;
      Foundation.MaxX = vmax;

      //LEVELING PAD LAYER 
      LevelingPad.FacePt = new List<FacePts>();
      // Leveling pad is a rectangle of pad thickness below the wall base, extended by the front
      // and rear pad widths.
      double LP_front_width = SlopeStructure.Geometry.LpWidthFront;

      LevelingPad.FacePt.Add(new FacePts(0, -1, 2,
        new PointF((float) (SlopeStructure.GeoPts.BottomFront.X - SlopeStructure.Geometry.LpWidthFront),
          (float) (SlopeStructure.GeoPts.BottomFront.Y - SlopeStructure.Geometry.LpThickness))));
      LevelingPad.FacePt.Add(new FacePts(1, 0, 2,
        new PointF((float) (SlopeStructure.GeoPts.BottomFront.X - SlopeStructure.Geometry.LpWidthFront),
          SlopeStructure.GeoPts.BottomFront.Y)));
      LevelingPad.FacePt.Add(new FacePts(2, 1, 3,
        new PointF((float) (SlopeStructure.GeoPts.BottomBack.X + SlopeStructure.Geometry.LpWidthRear),
          SlopeStructure.GeoPts.BottomFront.Y)));
      LevelingPad.FacePt.Add(new FacePts(3, 2, 0,
        new PointF((float) (SlopeStructure.GeoPts.BottomBack.X + SlopeStructure.Geometry.LpWidthRear),
          (float) (SlopeStructure.GeoPts.BottomFront.Y - SlopeStructure.Geometry.LpThickness))));
      LevelingPad.FacePt.Add(new FacePts(3, 3, -1, LevelingPad.FacePt[0].Point));
      LevelingPad.FaceLine = CreateLines(LevelingPad.FacePt);
      vmin = 0;
      vmax = 0;
      SetMinMax(LevelingPad.FacePt, ref vmin, ref vmax);
      LevelingPad.MinX = vmin;
      LevelingPad.MaxX = vmax;

      //Create Facing columns geometry
      Wall.FacePt = new List<FacePts>();
      // Wall runs up the front to the grade top, then follows the stepped back outline down to the
      // bottom back and closes at the front bottom.
      Wall.FacePt.Add(new FacePts(0, -1, 2, SlopeStructure.GeoPts.BottomFront));
      Wall.FacePt.Add(new FacePts(1, 0, 2, SlopeStructure.GeoPts.GradeTopFront));
      Wall.FacePt.Add(new FacePts(2, 1, 3, SlopeStructure.GeoPts.GradeTop));
      var tempBack = CalcBackofWall();
      mtemp = Wall.FacePt.Count;
      for (int i = 0; i < tempBack.Count; i++) {
        Wall.FacePt.Add(new FacePts(mtemp, mtemp - 1, mtemp + 1, tempBack[i]));
        mtemp += 1;
      }
      Wall.FacePt.Add(new FacePts(mtemp + 1, mtemp - 1, -1, Wall.FacePt[0].Point));
      Wall.FaceLine = CreateLines(Wall.FacePt);
      vmin = 0;
      vmax = 0;
      SetMinMax(Wall.FacePt, ref vmin, ref vmax);
      Wall.MinX = vmin;
      Wall.MaxX = vmax;

      var tempPt = new PointF(0, 0);

      //create reinforced backfill geometry
      ReinforcedFill.FacePt = new List<FacePts>();
      //Select the back bottom
      mtemp = 0;
      double vctemp = SlopeStructure.InternalSoil.CrushedStoneOffset;
      
      // For gravity walls the reinforced fill starts on the wall's back outline. mtemp walks
      // backward from the BottomBack point up to the grade top, and the loop relies on both points
      // being present in Wall.FacePt.
      if (GlobalVar.Gravity) {
        //Sort block list for side back blocks
        while (Wall.FacePt[mtemp].Point != SlopeStructure.GeoPts.BottomBack) {
          mtemp += 1;
        }
        int j = 0;
        while (Wall.FacePt[mtemp].Point.Y <= SlopeStructure.GeoPts.GradeTop.Y) {
          ReinforcedFill.FacePt.Add(new FacePts(j, j + 1, j - 1,
            new PointF(Wall.FacePt[mtemp].Point.X, Wall.FacePt[mtemp].Point.Y)));
          j++;
          if (Wall.FacePt[mtemp].Point.Y == SlopeStructure.GeoPts.GradeTop.Y)
            break;
          mtemp -= 1;
        }
        double vwidth = SlopeStructure.InternalSoil.CrushedStoneOffset;
        vctemp = vwidth;
        // With a vertical interface the fill width is measured from the grade top to the bottom
        // back; otherwise the crushed stone offset sets it.
        if (GlobalVar.SlopeDesign.Section.VertInterface) {
          vwidth = 0;
          vctemp = SlopeStructure.GeoPts.BottomBack.X - SlopeStructure.GeoPts.GradeTop.X;
          mtemp = GetSlopePts(vctemp, SlopeStructure.GeoPts.MaxXTop.X);
        } else {
          mtemp = GetSlopePts(vwidth, SlopeStructure.GeoPts.MaxXTop.X);
        }
        ReinforcedFill.FacePt.Add(new FacePts(j, j + 1, j - 1,
          new PointF(SlopeStructure.GeoPts.GradeTop.X, SlopeStructure.GeoPts.GradeTop.Y)));
        j++;
        if (vctemp > 0) {
          ReinforcedFill.FacePt.Add(new FacePts(j, j + 1, j - 1,
            new PointF((float) (SlopeStructure.GeoPts.GradeTop.X + vctemp), SlopeStructure.GeoPts.GradeTop.Y)));
          j++;
        }
        // The bottom-back corner drops to the pad base level only when that preference is set and
        // select fill is used.
        if (!GlobalVar.Preferences.ForcesToBaseOfConcretePad || !SlopeStructure.SelectFill) {
          ReinforcedFill.FacePt.Add(new FacePts(j, j + 1, j - 1,
            new PointF((float) (SlopeStructure.GeoPts.BottomBack.X + vwidth), SlopeStructure.GeoPts.BottomBack.Y)));
        } else {
          ReinforcedFill.FacePt.Add(new FacePts(j, j + 1, j - 1,
            new PointF((float) (SlopeStructure.GeoPts.BottomBack.X + vwidth), SlopeStructure.GeoPts.BottomBackLvlPd.Y)));
        }
        j++;
        ReinforcedFill.FacePt.Add(new FacePts(j, j + 1, j - 1, ReinforcedFill.FacePt[0].Point));
        ReinforcedFill.FaceLine = CreateLines(ReinforcedFill.FacePt);
        vmin = 0;
        vmax = 0;
        SetMinMax(ReinforcedFill.FacePt, ref vmin, ref vmax);
        ReinforcedFill.MinX = vmin;
        ReinforcedFill.MaxX = vmax;
      } else {
        //Mechanical Reinforced in Earth
        var j = 0;
        ReinforcedFill.FacePt.Add(new FacePts(j, -1, j + 1, SlopeStructure.GeoPts.BottomBack));
        j++;
        ReinforcedFill.FacePt.Add(new FacePts(j, j - 1, j + 1, SlopeStructure.GeoPts.GradeTop));
        j++;
        mtemp = GetSlopePts(SlopeStructure.GeoPts.GradeTop.X, SlopeStructure.GeoPts.CalcReinEndTop.X);
        j++;
        switch (mtemp) {
          case 11:
            ReinforcedFill.FacePt.Add(new FacePts(j, j - 1, j + 1, SlopeStructure.GeoPts.CalcReinEndTop));
            j++;
            break;
          case 12:
            ReinforcedFill.FacePt.Add(new FacePts(j, j - 1, j + 1, SlopeStructure.GeoPts.SlopeToe));
            j++;
            ReinforcedFill.FacePt.Add(new FacePts(j, j - 1, j + 1,
              new PointF(SlopeStructure.GeoPts.CalcReinEndTop.X,
                (float) (Math.Tan(SlopeStructure.Geometry.SlopeAngle)*
                         (SlopeStructure.GeoPts.CalcReinEndTop.X - SlopeStructure.GeoPts.SlopeToe.X) +
                         SlopeStructure.GeoPts.SlopeToe.Y))));
            j++;
            break;
          case 13:
            ReinforcedFill.FacePt.Add(new FacePts(j, j - 1, j + 1, SlopeStructure.GeoPts.SlopeToe));
            j++;
            ReinforcedFill.FacePt.Add(new FacePts(j, j - 1, j + 1, SlopeStructure.GeoPts.SlopeOff));
            j++;
            ReinforcedFill.FacePt.Add(new FacePts(j, j - 1, j + 1,
              new PointF(SlopeStructure.GeoPts.CalcReinEndTop.X,
                SlopeStructure.GeoPts.SlopeOff.Y)));
            j++;
            break;
          case 22:
            ReinforcedFill.FacePt.Add(new FacePts(j, j - 1, j + 1, SlopeStructure.GeoPts.SlopeToe));
            j++;
            ReinforcedFill.FacePt.Add(new FacePts(j, j - 1, j + 1,
              new PointF(SlopeStructure.GeoPts.CalcReinEndTop.X,
                (float) (Math.Tan(SlopeStructure.Geometry.SlopeAngle)*
                         (SlopeStructure.GeoPts.CalcReinEndTop.X - SlopeStructure.GeoPts.SlopeToe.X) +
                         SlopeStructure.GeoPts.SlopeToe.Y))));
            j++;
            break;
          case 23:
            ReinforcedFill.FacePt.Add(new FacePts(j, j - 1, j + 1, SlopeStructure.GeoPts.SlopeToe));
            j++;
            ReinforcedFill.FacePt.Add(new FacePts(j, j - 1, j + 1, SlopeStructure.GeoPts.SlopeOff));
            j++;
            ReinforcedFill.FacePt.Add(new FacePts(j, j - 1, j + 1,
              new PointF(SlopeStructure.GeoPts.CalcReinEndTop.X,
                SlopeStructure.GeoPts.SlopeOff.Y)));
            j++;
            break;
          case 33:
            ReinforcedFill.FacePt.Add(new FacePts(j, j - 1, j + 1, SlopeStructure.GeoPts.CalcReinEndTop));
            j++;
            break;
        }
        ReinforcedFill.FacePt.Add(new FacePts(j, j - 1, j + 1, SlopeStructure.GeoPts.CalcReinEndBottom));
        ReinforcedFill.FacePt.Add(new FacePts(j, j - 1, -1, ReinforcedFill.FacePt[0].Point));
        ReinforcedFill.FaceLine = CreateLines(ReinforcedFill.FacePt);
        vmin = 0;
        vmax = 0;
        SetMinMax(ReinforcedFill.FacePt, ref vmin, ref vmax);
        ReinforcedFill.MinX = vmin;
        ReinforcedFill.MaxX = vmax;
      }

    //create retained fill geometry  ------

      RetainedFill.FacePt = new List<FacePts>();
      mtemp = 1;
      // Finds the first reinforced fill point, after index 0, that sits at the bottom back
      // elevation; the retained fill starts there.
      while (ReinforcedFill.FacePt[mtemp].Point.Y != SlopeStructure.GeoPts.BottomBack.Y) {
        mtemp += 1;
      }
      int vcount;
      if (GlobalVar.Gravity) {
        vcount = 0;
        if (!SlopeStructure.SelectFill) {
          // Walks the reinforced fill points backward until the grade top, so the retained fill
          // shares that boundary.
          do {
            if (vcount == 0) {
              if (vctemp == 0) {
                RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1,
                  ReinforcedFill.FacePt[0].Point));
              } else {
                RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1,
                  ReinforcedFill.FacePt[mtemp].Point));
              }
              vcount++;
            } else {
              RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1,
                ReinforcedFill.FacePt[mtemp].Point));
              vcount++;
            }
            if (ReinforcedFill.FacePt[mtemp].Point == SlopeStructure.GeoPts.GradeTop) {
              break;
            }
            mtemp -= 1;
          } while (mtemp >= 0);
          mtemp = ReinforcedFill.FacePt.Count - 3;
          // The code from the fourth reinforced fill point picks which slope toe, crest and far
          // points are added along the ground.
          mtemp = GetSlopePts(ReinforcedFill.FacePt[3].Point.X, SlopeStructure.GeoPts.MaxXTop.X);
          switch (mtemp) {
            case 11:
              RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
              vcount++;
              break;
            case 12:
              RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeToe));
              vcount++;
              RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1,
                new PointF(SlopeStructure.GeoPts.MaxXTop.X,
                  (float) (Math.Tan(SlopeStructure.Geometry.SlopeAngle)*
                           (SlopeStructure.GeoPts.MaxXTop.X - SlopeStructure.GeoPts.SlopeToe.X) +
                           SlopeStructure.GeoPts.GradeTop.Y))));
              vcount++;
              break;
            case 13:
              RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeToe));
              vcount++;
              RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeOff));
              vcount++;
              RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
              vcount++;
              break;
            case 22:
              if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeToe.X) {
                RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeToe));
              }
              vcount++;
              RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeOff));
              vcount++;
              RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
              vcount++;
              break;
            case 23:
              if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeToe.X) {
                RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeToe));
                vcount++;
              }
              RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeOff));
              vcount++;
              RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
              vcount++;
              break;
            case 33:
              // When the crest lies before the right edge, only slope points still to the right of
              // the last added point are appended, which keeps the outline running left to right.
              if (SlopeStructure.GeoPts.SlopeOff.X < SlopeStructure.GeoPts.MaxXTop.X) {
                if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeToe.X) {
                  RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeToe));
                  vcount++;
                  RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeOff));
                  vcount++;
                  RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
                  vcount++;
                } else if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeOff.X) {
                  RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeOff));
                  vcount++;
                  RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
                  vcount++;
                } else {
                  RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
                  vcount++;
                }
              } else {
                //SlopeOff > MaxX
                if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeToe.X) {
                  RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeToe));
                  vcount++;
                  RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
                  vcount++;
                } else if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeOff.X) {
                  RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
                  vcount++;
                } else {
                  RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
                  vcount++;
                }
              }
              break;
          }
          RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXBottom));
          vcount++;
          RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, -1, RetainedFill.FacePt[0].Point));
        } else {
          //Rockfill is selected - structure is unreinforced
          if (SlopeStructure.SelectFill) {
            // prepare the points for rockfill adding down
            RockFill.FacePt = new List<FacePts>();
            // Rock fill is built from its own geometry points, with the slope toe and slope offset
            // corners included only when they are distinct.
            RockFill.FacePt.Add(new FacePts(0, -1, 1, SlopeStructure.GeoPts.R_GradeTopOffset));
            if (SlopeStructure.GeoPts.R_SlopeToe.X != SlopeStructure.GeoPts.R_GradeTopOffset.X) {
              RockFill.FacePt.Add(new FacePts(1, 0, 2, SlopeStructure.GeoPts.R_SlopeToe));
              if (SlopeStructure.GeoPts.R_SlopeOffset.X > -1) {
                RockFill.FacePt.Add(new FacePts(2, 1, 3, SlopeStructure.GeoPts.R_SlopeOffset));
                RockFill.FacePt.Add(new FacePts(3, 2, 4, SlopeStructure.GeoPts.R_SlopeIntercept));
                RockFill.FacePt.Add(new FacePts(4, 3, 5, SlopeStructure.GeoPts.R_BottomBackOffset));
                RockFill.FacePt.Add(new FacePts(5, 4, 6, SlopeStructure.GeoPts.R_BottomBack));
                RockFill.FacePt.Add(new FacePts(6, 5, -1, RockFill.FacePt[0].Point));
              } else {
                RockFill.FacePt.Add(new FacePts(2, 1, 3, SlopeStructure.GeoPts.R_SlopeIntercept));
                RockFill.FacePt.Add(new FacePts(3, 2, 4, SlopeStructure.GeoPts.R_BottomBackOffset));
                RockFill.FacePt.Add(new FacePts(4, 3, 5, SlopeStructure.GeoPts.R_BottomBack));
                RockFill.FacePt.Add(new FacePts(5, 4, -1, RockFill.FacePt[0].Point));
              }
            } else {
              if (SlopeStructure.GeoPts.R_SlopeOffset.X > SlopeStructure.GeoPts.R_SlopeToe.X) {
                RockFill.FacePt.Add(new FacePts(1, 0, 2, SlopeStructure.GeoPts.R_SlopeOffset));
                RockFill.FacePt.Add(new FacePts(2, 1, 3, SlopeStructure.GeoPts.R_SlopeIntercept));
                RockFill.FacePt.Add(new FacePts(3, 2, 4, SlopeStructure.GeoPts.R_BottomBackOffset));
                RockFill.FacePt.Add(new FacePts(4, 3, 5, SlopeStructure.GeoPts.R_BottomBack));
                RockFill.FacePt.Add(new FacePts(5, 5, -1, RockFill.FacePt[0].Point));
              } else {
                RockFill.FacePt.Add(new FacePts(1, 0, 2, SlopeStructure.GeoPts.R_SlopeIntercept));
                RockFill.FacePt.Add(new FacePts(2, 1, 3, SlopeStructure.GeoPts.R_BottomBackOffset));
                RockFill.FacePt.Add(new FacePts(3, 2, 4, SlopeStructure.GeoPts.R_BottomBack));
                RockFill.FacePt.Add(new FacePts(4, 3, -1, RockFill.FacePt[0].Point));
              }
            }
            RockFill.FaceLine = CreateLines(RockFill.FacePt);
            vmin = 0;
            vmax = 0;
              SetMinMax(RockFill.FacePt, ref vmin, ref vmax);
            RockFill.MinX = vmin;
            RockFill.MaxX = vmax;
          }
          // The retained fill starts on the rock fill's back corners, taken from the end of its
          // point list.
          RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1,
            RockFill.FacePt[RockFill.FacePt.Count - 2].Point));
          vcount++;
          RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1,
            RockFill.FacePt[RockFill.FacePt.Count - 3].Point));
          vcount++;
          RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1,
            RockFill.FacePt[RockFill.FacePt.Count - 4].Point));
          mtemp = 1; // like a pass
          mtemp = GetSlopePts(RockFill.FacePt[RockFill.FacePt.Count - 4].Point.X, SlopeStructure.GeoPts.MaxXTop.X);
          switch (mtemp) {
            case 11:
              RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
              vcount++;
              break;
            case 12:
              RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeToe));
              vcount++;
              RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1,
                new PointF(SlopeStructure.GeoPts.MaxXTop.X,
                  (float) (Math.Tan(SlopeStructure.Geometry.SlopeAngle)*
                           (SlopeStructure.GeoPts.MaxXTop.X - SlopeStructure.GeoPts.SlopeToe.X) + SlopeStructure.GeoPts.GradeTop.Y))));
              vcount++;
              break;
            case 13:
              RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeToe));
              vcount++;
              RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeOff));
              vcount++;
              RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
              vcount++;
              break;
            case 22:
              if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeToe.X) {
                RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeToe));
              }
              vcount++;
              RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeOff));
              vcount++;
              RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
              vcount++;
              break;
            case 23:
              if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeToe.X) {
                RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeToe));
                vcount++;
              }
              RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeOff));
              vcount++;
              RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
              vcount++;
              break;
            case 33:
              if (SlopeStructure.GeoPts.SlopeOff.X < SlopeStructure.GeoPts.MaxXTop.X) {
                if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeToe.X) {
                  RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeToe));
                  vcount++;
                  RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeOff));
                  vcount++;
                  RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
                  vcount++;
                } else if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeOff.X) {
                  RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeOff));
                  vcount++;
                  RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
                  vcount++;
                } else {
                  RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
                  vcount++;
                }
              } else {
                if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeToe.X) {
                  RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeToe));
                  vcount++;
                  RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
                  vcount++;
                } else if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < SlopeStructure.GeoPts.SlopeOff.X) {
                  RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
                  vcount++;
                } else {
                  RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
                  vcount++;
                }
              }
              break;
          }
          RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXBottom));
          vcount++;
          RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, -1, RetainedFill.FacePt[0].Point));
        }
        RetainedFill.FaceLine = CreateLines(RetainedFill.FacePt);
        vmin = 0;
        vmax = 0;
        SetMinMax(RetainedFill.FacePt, ref vmin, ref vmax);
        RetainedFill.MinX = vmin;
        RetainedFill.MaxX = vmax;
      } else {
        //When gravity is not selected
        vcount = 0;
        // For reinforced walls the retained fill starts from the reinforced zone's two points
        // before its closing point and then follows the ground to the right edge.
        mtemp = GetSlopePts(ReinforcedFill.FacePt[ReinforcedFill.FacePt.Count - 2].Point.X, SlopeStructure.GeoPts.MaxXTop.X);
        RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1,
          ReinforcedFill.FacePt[ReinforcedFill.FacePt.Count - 2].Point));
        RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1,
          ReinforcedFill.FacePt[ReinforcedFill.FacePt.Count - 3].Point));
        switch (mtemp) {
          case 11:
            RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
            vcount++;
            break;
          case 12:
            RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeToe));
            vcount++;
            RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeOff));
            vcount++;
            RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
            vcount++;

            break;
          case 13:
            RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeToe));
            vcount++;
            RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeOff));
            vcount++;
            RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
            vcount++;
            break;
          case 22:
            RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
            vcount++;
            break;
          case 23:
            RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.SlopeOff));
            vcount++;
            RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
            vcount++;
            break;
          case 33:
            RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXTop));
            vcount++;
            break;
        }
        RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, SlopeStructure.GeoPts.MaxXBottom));
        vcount++;
        RetainedFill.FacePt.Add(new FacePts(vcount, vcount + 1, vcount - 1, RetainedFill.FacePt[0].Point));
        RetainedFill.FaceLine = CreateLines(RetainedFill.FacePt);
        vmin = 0;
        vmax = 0;
        SetMinMax(RetainedFill.FacePt, ref vmin, ref vmax);
        RetainedFill.MinX = vmin;
        RetainedFill.MaxX = vmax;
      }

      //Return regions to SlopeStructure.LayerData
      GlobalVar.LayerData.Add(Foundation);
      GlobalVar.LayerData.Add(LevelingPad);
      GlobalVar.LayerData.Add(Wall);
      GlobalVar.LayerData.Add(ReinforcedFill);
      GlobalVar.LayerData.Add(RetainedFill);
      if (SlopeStructure.SelectFill) {
        GlobalVar.LayerData.Add(RockFill);
      }
    }
#endregion Layout

    /// <summary>
    /// Point on the top surface at x: level at the toe elevation before the toe or when the slope
    /// is flat, level at the crest elevation past the crest, and on the slope line between.
    /// Example: toe (2,3) with tan 0.5 at x 4 gives 3 + 2·0.5 = 4.
    /// </summary>
    public PointF GetCoorOnEnterLine(double vXcoor) {
      if (vXcoor < SlopeStructure.GeoPts.SlopeToe.X || SlopeStructure.Geometry.SlopeAngle == 0) {
        return new PointF((float) vXcoor, SlopeStructure.GeoPts.SlopeToe.Y);
      }
      if (vXcoor > SlopeStructure.GeoPts.SlopeOff.X) {
        return new PointF((float) vXcoor, SlopeStructure.GeoPts.SlopeOff.Y);
      }
      return new PointF((float) vXcoor,
        (float)
          (SlopeStructure.GeoPts.SlopeToe.Y +
           ((vXcoor - SlopeStructure.GeoPts.SlopeToe.X)*Math.Tan(SlopeStructure.Geometry.SlopeAngle))));
    }

    /// <summary>
    /// Spaces entry points along the top surface. They start 1 ft behind the grade top, or behind
    /// the bottom back for gravity walls when that lies further back, and step by vincrement
    /// percent of the grade height. Points continue until DepthOfSearch·height + GradeTop.X + the
    /// limit, and the do-while always adds at least one point.
    /// </summary>
    public void DefineInputPoints(double vincrement) {
      _increment = vincrement/100;
      if (EnterPts == null) {
        EnterPts = new List<PointF>();
      } else {
        EnterPts.Clear();
      }
      double tmpa;
      if (GlobalVar.Gravity == true) {
        tmpa = Math.Max(SlopeStructure.GeoPts.GradeTop.X, SlopeStructure.GeoPts.BottomBack.X) + Util.ft_mt(1);
      } else {
        tmpa = SlopeStructure.GeoPts.GradeTop.X + Util.ft_mt(1);
      }

      var incRise = _increment * SlopeStructure.GeoPts.GradeTop.Y; // increment * grade height
      double tmpLimit = 0;
      if (GlobalVar.Gravity == true ) {
        tmpLimit = SlopeStructure.GeoPts.BottomBack.X;
      } else {
        tmpLimit = SlopeStructure.GeoPts.CalcReinEndBottom.X;
      }
      do {
        EnterPts.Add(GetCoorOnEnterLine(tmpa));
        tmpa += incRise;
      } while (tmpa < (SlopeStructure.DepthOfSearch*SlopeStructure.GeoPts.GradeTop.Y + 
               SlopeStructure.GeoPts.GradeTop.X + tmpLimit)); //increment from the left of the wall
    }

    /// <summary>
    /// Point on the ground ahead of the wall at x: embedment level behind the toe bench or for a
    /// flat toe slope, a fixed lower level ahead of the toe slope offset, and linear between.
    /// Example: embedment 0.5, bench X 0, tan 0.25 at x −2 gives 0.
    /// </summary>
    public PointF GetCoorOnExitLine(double Xcoor) {
      if (Xcoor > SlopeStructure.GeoPts.ToeSlopeBench.X) {
        return new PointF((float) Xcoor, SlopeStructure.GeoPts.Embed.Y);
      }
      if (SlopeStructure.Geometry.ToeSlopeAngle == 0) {
        return new PointF((float) Xcoor, SlopeStructure.GeoPts.Embed.Y);
      }
      if (Xcoor < SlopeStructure.GeoPts.ToeSlopeOffset.X) {
        return new PointF((float) Xcoor,
          (float)
            (SlopeStructure.GeoPts.Embed.Y -
             (SlopeStructure.GeoPts.ToeSlopeBench.X - SlopeStructure.GeoPts.ToeSlopeOffset.X)*
             Math.Tan(SlopeStructure.Geometry.ToeSlopeAngle)));
      }
      return new PointF((float) Xcoor,
        (float) (SlopeStructure.GeoPts.Embed.Y + (Xcoor - SlopeStructure.GeoPts.ToeSlopeBench.X)*
                  Math.Tan(SlopeStructure.Geometry.ToeSlopeAngle)));
    }

    /// <summary>
    /// Global exit points start 3 ft ahead of the embedment point and step left until past
    /// −tmpLimit. Points left of MinXBottom are skipped. tmpLimit is the larger of DepthOfSearch ×
    /// grade height and the toe slope offset's distance from 0. FacePts is left untouched.
    /// </summary>
    public void DefineExitPoints(double vincrement) {
      if (ExitPts == null) {
        ExitPts = new List<PointF>();
      } else {
        ExitPts.Clear();
      }
      _increment = vincrement/100;
      double bincrement = _increment * SlopeStructure.GeoPts.GradeTop.Y;
      var mOffset = SlopeStructure.GeoPts.Embed.X - Util.ft_mt(3);
      double tmpLimit;
      if ((SlopeStructure.DepthOfSearch*SlopeStructure.GeoPts.GradeTop.Y) < Math.Abs(SlopeStructure.GeoPts.ToeSlopeOffset.X)) {
        tmpLimit = Math.Abs(SlopeStructure.GeoPts.ToeSlopeOffset.X);
      } else {
        tmpLimit = SlopeStructure.DepthOfSearch*SlopeStructure.GeoPts.GradeTop.Y;
      }
      do {
        if ((mOffset - bincrement) < SlopeStructure.GeoPts.MinXBottom.X) {
          mOffset = mOffset - bincrement;
        } else {
          ExitPts.Add(GetCoorOnExitLine(mOffset));
          mOffset = mOffset - bincrement;
        }
      } while (mOffset > -tmpLimit);
    }

    //Global subroutines
    public double Calc_Global_Stability(dSetProgessBar setprogressbar) {
      GlobalVar.Global = true;

      SlopeStructure.BaseData.Clear();
      if (SlopeStructure.noFace) {
        Wall.Soils = ReinforcedFill.Soils;
      } else {
        Wall.Soils = GlobalVar.SlopeDesign.Wall.Soils;
      }
      var n = 0;
      var b = 0;

      if (GlobalVar.SlopeDesign.SelectedInput > 0) {
        n = GlobalVar.SlopeDesign.SelectedInput - 1;
      }
      if (GlobalVar.SlopeDesign.SelectedOutput > 0) {
        b = GlobalVar.SlopeDesign.SelectedOutput - 1;
      }
      var testvar = SlopeStructure.GeoPts.BottomBack;
      do {
        //Test increments of the slope as expressed in a proper percentage
        var tPerc = (int)((EnterPts[n].X - EnterPts[0].X) / (EnterPts[EnterPts.Count - 1].X - EnterPts[0].X) * 100f);
        if (tPerc <= 100)
          setprogressbar(tPerc);
        do { //It Makes sure the origin doesn't go past the middle each time
          if (GlobalVar.SlopeDesign.SelectedInput > 0) {
            if (n < (GlobalVar.SlopeDesign.SelectedInput - 1)) {
              n++;
              continue;
            }
            if (n > (GlobalVar.SlopeDesign.SelectedInputTo - 1)) {
              break;
            }
          }
          if (GlobalVar.SlopeDesign.SelectedOutput > 0) {
            if (b < (GlobalVar.SlopeDesign.SelectedOutput - 1)) {
              b++;
              continue;
            }
            if (b > (GlobalVar.SlopeDesign.SelectedOutputTo - 1)) {
              b++;
              continue;
            }
          }
          // The middle point moves right until the entry-to-middle line is at least as steep as
          // the entry-to-exit chord. Example: entry (10,5) and exit (0,0) give 0.5; from (−1,0)
          // with step 0.5 it stops at (0,0). testvar is never reset, so later pairs start where
          // earlier ones stopped.
          var tempincline = ((EnterPts[n].Y - testvar.Y)/(EnterPts[n].X - testvar.X));
          var tempslope = ((EnterPts[n].Y - ExitPts[b].Y)/(EnterPts[n].X - ExitPts[b].X));
          while (tempincline < tempslope) {
            testvar.X += (float)GlobalVar.SlopeDesign.SearchIncrements; //increments
            tempincline = ((EnterPts[n].Y - testvar.Y)/(EnterPts[n].X - testvar.X));
          }
          GlobalVar.varc = new FailurePointData(EnterPts[n], testvar, ExitPts[b]);
          GlobalVar.varc.ID++;
          // A circle whose centre falls below the entry, or whose curve point rises above it, is
          // skipped without a sweep.
          if (!FindCenters(testvar)) {
            b++;
            continue;
          }
          GlobalDesign(100);
          b++;
        } while (b < ExitPts.Count);
        n++;
        b = 0;
      } while (n < EnterPts.Count);
      return 1;
    }
  }
}

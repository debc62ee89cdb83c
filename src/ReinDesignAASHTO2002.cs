/*
 * AASHTO 2002 reinforcement design built on the LRFD design class. The constructor sets the design
 * method and gives the wall a new internal earth pressure object, and Calculate defers to the base
 * unchanged. CalcSeismicTension sums a dynamic force from FKhint times the active wedge, plus FPif
 * and FPidl. It spreads that force over the reinforcing layers, by tributary depth under the NHI
 * preference or else equally, and derives each layer's Srt_tn and Tult_tn from its share.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CydaZo; using CydaZo.Routines;

namespace CydaZo 
{ 
 public class ReinDesignAASHTO2002 : ReinDesignAASHTOLRFD
  {
    public ReinDesignAASHTO2002(Section section):base(section)
    {
      section.DesignMethod = TDesignMethod.AASHTO_2002;
      section.WallStructure.InternalEP = new EarthPressure(section, section.WallStructure, false);
    }

    public override bool Calculate(TCalcMode calcMode,
          WallStructure wallStructure,
          List<Reinforcing> reinforcing)
    {
      var retValue = base.Calculate(calcMode, wallStructure, reinforcing);
      return retValue;
    }
    public override void CalcSeismicTension()
    {
      var d1 = 0.0;
      var d2 = 0.0;

      var dPae =
        (Section.WallStructure.Seismic.FKhint*
         Routines.Routines.ActiveWedge(Section.WallStructure));

      // Depths are measured down from the top as Ht minus ReinOrigin.Y. Each layer covers the span
      // from d2, midway to the layer above, to d1, midway to the layer below, so index 0 is taken
      // as the top layer.
      if (GlobalVar.Preferences.NhiDesign)
      {
        for (var i = 0; i < Section.WallStructure.Reinforcing.Count; i++)
        {
          if (i == 0)
          {
            d2 = 0;
            // A single layer falls to the base rule: d1 is Ht, or with BaseFriction the midpoint
            // between the base and the layer.
            if (i < Section.WallStructure.Reinforcing.Count - 1)
              d1 =
                ((Section.WallStructure.Geometry.Ht -
                  Section.WallStructure.Reinforcing[i + 1].ReinOrigin.Y) +
                 (Section.WallStructure.Geometry.Ht -
                  Section.WallStructure.Reinforcing[i].ReinOrigin.Y))/2;
            else if (GlobalVar.BaseFriction)
              d1 =
                ((Section.WallStructure.Geometry.Ht +
                  (Section.WallStructure.Geometry.Ht -
                   Section.WallStructure.Reinforcing[i].ReinOrigin.Y))/2);
            else
              d1 = Section.WallStructure.Geometry.Ht;
          }

          else if (i == Section.WallStructure.Reinforcing.Count - 1)
          {
            d2 =
              ((Section.WallStructure.Geometry.Ht -
                Section.WallStructure.Reinforcing[i].ReinOrigin.Y) +
               (Section.WallStructure.Geometry.Ht -
                Section.WallStructure.Reinforcing[i - 1].ReinOrigin.Y))/2;

            // The bottom layer reaches to the base, or with BaseFriction only halfway to it.
            if (GlobalVar.BaseFriction)
              d1 =
                ((Section.WallStructure.Geometry.Ht +
                  (Section.WallStructure.Geometry.Ht -
                   Section.WallStructure.Reinforcing[i].ReinOrigin.Y))/2);
            else
              d1 = Section.WallStructure.Geometry.Ht;
          }

          else
          {
            d1 =
              ((Section.WallStructure.Geometry.Ht -
                Section.WallStructure.Reinforcing[i + 1].ReinOrigin.Y) +
               (Section.WallStructure.Geometry.Ht -
                Section.WallStructure.Reinforcing[i].ReinOrigin.Y))/2;
            d2 =
              ((Section.WallStructure.Geometry.Ht -
                Section.WallStructure.Reinforcing[i].ReinOrigin.Y) +
               (Section.WallStructure.Geometry.Ht -
                Section.WallStructure.Reinforcing[i - 1].ReinOrigin.Y))/2;
          }

          // Example: Ht 3 with layers at depths 0.5, 1.5 and 2.5 gives spans of 1 each, so each
          // layer takes a third of the force. With BaseFriction the last span ends at 2.75, and
          // the shares add up to about 0.92 of the force.
          Section.WallStructure.Reinforcing[i].Tmd =
            ((dPae +
              Section.WallStructure.InternalEP.FPif + Section.WallStructure.InternalEP.FPidl)/
             Section.WallStructure.Geometry.Ht*(d1 - d2));

          Section.WallStructure.Reinforcing[i].Srt_tn =
            Section.WallStructure.Reinforcing[i].Tmd *
            Section.WallStructure.Reinforcing[i].RF_d*
            Section.WallStructure.Reinforcing[i].RF_id;

          // Ultimate tension adds the dynamic share to the layer's Tmax.
          Section.WallStructure.Reinforcing[i].Tult_tn =
            Section.WallStructure.Reinforcing[i].Tmd +
            Section.WallStructure.Reinforcing[i].Tmax;
        }
      }

      else
      {
        // Without NHI, each layer takes an equal share, so 3 layers and a total of 30 give 10
        // each. An empty list leaves nothing set.
        for (var i = 0; i < Section.WallStructure.Reinforcing.Count; i++)
        {
          Section.WallStructure.Reinforcing[i].Tmd =
            ((dPae + Section.WallStructure.InternalEP.FPif + Section.WallStructure.InternalEP.FPidl)/Section.WallStructure.Reinforcing.Count);

          Section.WallStructure.Reinforcing[i].Srt_tn =
            Section.WallStructure.Reinforcing[i].Tmd *
            Section.WallStructure.Reinforcing[i].RF_d*
            Section.WallStructure.Reinforcing[i].RF_id;

          Section.WallStructure.Reinforcing[i].Tult_tn =
            Section.WallStructure.Reinforcing[i].Tmd +
            Section.WallStructure.Reinforcing[i].Tmax;
        }
      }
    }
  }
}

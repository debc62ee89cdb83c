/*
 * Works out the earth-pressure inputs for a gravity retaining wall built from stacked blocks.
 * CalcInitialize links the external and internal earth-pressure objects to the section and
 * structure, and stores the structure that the other methods read through WallStructureRef.
 * SetFaceAngle finds the wall-face angle from the block geometry. CalcEarthForces chooses the soil
 * that loads the wall, finds the wall-friction angle through CalcDeltaExternal and SetMultDepth,
 * and runs the pressure calculation. Much of the state is global: the Gravity flag, the available
 * blocks and the user preferences.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using CydaZo.Routines;

namespace CydaZo
{
    public partial class GravityDesign : WallDesign
    {
        /// <summary>
        /// Unlike the section constructor, this one leaves GlobalVar.Gravity as it is.
        /// </summary>
        public GravityDesign()
        {
        }

        public GravityDesign(Section section)
            : base(section)
        {
            // The flag is global, so it stays set for every later calculation; nothing in this
            // class clears it. CalcEarthForces reads it to decide the result angle and the
            // failure-plane lines.
            GlobalVar.Gravity = true;
        }

        ~GravityDesign()
        {
        }

        /// <summary>
        /// Returns the height of every available block whose type starts with "C". If there is
        /// none, it returns one height: the first block's, replaced by the height of each later
        /// block whose type starts with "F", so the last such block wins. For example, with blocks
        /// A 0.20, F 0.15 and F 0.30 and no "C" type, the result is [0.30]. The list is empty only
        /// when no blocks are available. Each Blktype needs at least one character, or Substring
        /// throws.
        /// </summary>
        public List<double> GetCapHt()
        {
            var capHts = new List<double>(0);
            bool found = false;

            foreach (var w in GlobalVar.BlocksAvailable)
            {
                if (w.Blktype.Substring(0, 1) == "C")
                {
                    capHts.Add(w.Height_M);
                    found = true;
                }
            }

            if (!found)
            {
                foreach (var w in GlobalVar.BlocksAvailable)
                {
                    if (capHts.Count == 0)
                    {
                        capHts.Add(w.Height_M);
                    }
                    else
                    {
                        if (w.Blktype.Substring(0, 1) == "F")
                        {
                            capHts[0] = w.Height_M;
                        }
                    }
                }
            }

            return capHts;
        }

        /// <summary>
        /// Call this before SetFaceAngle, CalcDeltaExternal, SetMultDepth or GetHeight, since they
        /// read the structure stored here.
        /// </summary>
        public virtual void CalcInitialize(Section section, WallStructure wallStructure)
        {
            WallStructureRef = wallStructure;

            wallStructure.ExternalEP.Section = section;
            wallStructure.ExternalEP.WallStructure = wallStructure;
            wallStructure.ExternalEP_lvlpad.Section = section;
            wallStructure.ExternalEP_lvlpad.WallStructure = wallStructure;

            wallStructure.InternalEP.Section = section;
            wallStructure.InternalEP.WallStructure = wallStructure;
            // The internal failure-plane angles start at zero for both the static and the seismic
            // case.
            wallStructure.InternalEP.FRho = 0.0;
            wallStructure.InternalEP.FRho_S = 0.0;

            if (wallStructure.Seismic.SeismicOn)
            {
                // The base SetupSeismic does nothing; it runs only when seismic loading is on, so
                // a subclass can add its own seismic setup.
                SetupSeismic();
            }
        }

        public virtual void SetupSeismic()
        {
        }

        /// <summary>
        /// Returns the face angle that Math.Atan gives in radians, measured from the vertical. A
        /// wall of one block row simply uses the tilt. With levelingPad the angle comes from the
        /// line between the grade top and the back of the pad or base. Without it, the angle comes
        /// from the line between the grade top and the back of the base row.
        /// </summary>
        public virtual double SetFaceAngle(string method, bool levelingPad)
        {
            if (WallStructureRef.WallBlocks.Count == 1) return WallStructureRef.Geometry.Tilt;

            double faceAngle;

            var baseIndex = Routines.Routines.GetBaseIndex(WallStructureRef);
            var lowerLeft = WallStructureRef.GeoPts.GradeTop.X;
            var offset = Routines.Routines.TopOffset(WallStructureRef);
            // y is the grade top lowered by the top offset, and it is the top of the slanted face
            // line used in the pad cases.
            var y = WallStructureRef.GeoPts.GradeTop.Y - offset;

            if (levelingPad)
            {
                // If the last row and row 1 have the same length and no pad is calculated, the
                // face follows the nominal batter plus tilt.
                if (WallStructureRef.WallBlocks.Count > 1 && Routines.Routines.GetCalcLevelingPad(WallStructureRef) == false && Routines.Routines.EQ(WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Length, WallStructureRef.WallBlocks[1].Length))
                {
                    faceAngle = WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt;
                }
                else if (Routines.Routines.GetCalcLevelingPad(WallStructureRef))
                {
                    if (GlobalVar.Preferences.ForcesToBaseOfConcretePad)
                    {
                        faceAngle = Math.Atan((WallStructureRef.GeoPts.GradeTop.X - WallStructureRef.GeoPts.BottomBackLvlPd.X) /
                                              (y - WallStructureRef.GeoPts.BottomBackLvlPd.Y));
                    }
                    else
                    {
                        faceAngle = Math.Atan((WallStructureRef.GeoPts.GradeTop.X - WallStructureRef.GeoPts.BottomBackLvlPd.X) /
                                              (y - WallStructureRef.GeoPts.BottomBackLvlPd.Y));
                    }
                }
                else
                {
                    // With no calculated pad, the face runs to the bottom back point, and its
                    // height is reduced by lowerLeft times sin(tilt) to allow for the tilted base.
                    faceAngle = Math.Atan((WallStructureRef.GeoPts.GradeTop.X - WallStructureRef.GeoPts.BottomBack.X) /
                                          (y - lowerLeft * Math.Sin(WallStructureRef.Geometry.Tilt) - WallStructureRef.GeoPts.BottomBack.Y));
                }
            }
            else
            {
                // A base index of 0 means there are no rows to set back, so only the tilt applies.
                if (baseIndex == 0)
                {
                    faceAngle = 0.0 + WallStructureRef.Geometry.Tilt;
                }
                else if (WallStructureRef.WallBlocks.Count > 1 && Routines.Routines.EQ(WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].Length, WallStructureRef.WallBlocks[1].Length))
                {
                    faceAngle = WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt;
                }
                else
                {
                    // xx is the back edge of the base row, its first block's origin X plus the row
                    // length.
                    var xx = WallStructureRef.WallBlocks[baseIndex].Blocks[0].BlockOrigin.X + WallStructureRef.WallBlocks[baseIndex].Length;
                    var height = WallStructureRef.Geometry.DesignHt;

                    // For GravixUnit walls the top offset is taken off the design height before
                    // the slope is worked out.
                    if (Routines.Routines.GravixUnit(WallStructureRef))
                    {
                        height -= offset;
                    }
                    // When the grade top sits exactly over the base-row back edge, the nominal
                    // batter is used in place of the arctangent.
                    if (lowerLeft == xx)
                    {
                        faceAngle = WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt;
                    }
                    else
                    {
                        // Example: GradeTop.X 1.5, xx 1.2 and height 3.0 give atan(0.3 / 3.0) =
                        // atan(0.1) ≈ 0.0997 rad.
                        faceAngle = Math.Atan((WallStructureRef.GeoPts.GradeTop.X - xx) / height);
                    }
                }
            }

            // A section with a vertical interface keeps the face angle at zero or more.
            if (Section.VertInterface && faceAngle < 0)
            {
                faceAngle = 0;
            }

            return faceAngle;
        }

        /// <summary>
        /// With more than two block rows, compares the right edges (origin X plus length) of the
        /// last two rows. It returns the Y origin and edge X of whichever row reaches further. A
        /// tie goes to the second-to-last row, and two rows or fewer give (0, 0). Example: edges
        /// 1.2 and 1.1 return (second-to-last Y, 1.2).
        /// </summary>
        private Tuple<double, double> CheckBottomBlockLength(WallStructure structure)
        {
            var retValue = new Tuple<double, double>(0.0, 0.0);
            var count = structure.WallBlocks.Count;
            if (count > 2)
            {
                var back = structure.WallBlocks[count - 2].BlockOrigin.X + structure.WallBlocks[count - 2].Length;
                var front = structure.WallBlocks[count - 1].BlockOrigin.X + structure.WallBlocks[count - 1].Length;
                if (back < front)
                {
                    retValue = new Tuple<double, double>(structure.WallBlocks[count - 1].BlockOrigin.Y, front);
                }
                else
                {
                    retValue = new Tuple<double, double>(structure.WallBlocks[count - 2].BlockOrigin.Y, back);
                }
            }

            return retValue;
        }

        /// <summary>
        /// Picks the wall-friction angle when CalcDeltaExternal falls through to it. With select
        /// fill, inside the gravel zone it is 0.75 of the select-fill angle, and outside it is
        /// capped at phi. Without select fill it is min(phi, 0.75 × stone) for crushed stone over
        /// the block, else 0.75 × phi. Example: phi 30°, select fill 34°, outside gravel gives
        /// min(30, 25.5) = 25.5.
        /// </summary>
        internal double SetMultDepth(double phi, double selectFill, bool insideGravelZone)
        {
            var calcDelta = 0.0;

            var ep = Routines.Routines.GetEarthPressureExternal(WallStructureRef);

            // Only the first available block decides whether the section is marked multi-depth.
            if (GlobalVar.BlocksAvailable[0].MultiDepth)
            {
                Section.MultiDepth = true;
            }

            if (WallStructureRef.SelectFill)
            {
                if (insideGravelZone)
                {
                    calcDelta = 0.75 * selectFill;
                }
                else
                {
                    calcDelta = Math.Min(phi, 0.75 * selectFill);
                }
            }
            else
            {
                if (WallStructureRef.CrushStoneOverBlock)
                {
                    calcDelta = Math.Min(phi, 0.75 * selectFill);
                }
                else
                    calcDelta = 0.75 * phi;
            }

            return calcDelta;
        }

        /// <summary>
        /// Returns a delta of two-thirds of the pressure angle, capped by two-thirds of phiStone
        /// when crushed stone or select fill is present. Example: FPhi 30 and phiStone 36 give
        /// min(30, 24) = 24. Only a negative face angle that also differs from batter plus tilt
        /// goes through SetMultDepth.
        /// </summary>
        public virtual double CalcDeltaExternal(double phiRetained, double phiStone, bool insideGravelZone)
        {
            double calcDelta = 0.0;

            var ep = Routines.Routines.GetEarthPressureExternal(WallStructureRef);

            if (ep.FFaceAngle == WallStructureRef.Geometry.Batter + Section.WallStructure.Geometry.Tilt || ep.FFaceAngle >= 0.0)
            {
                if (WallStructureRef.CrushStoneOverBlock || WallStructureRef.SelectFill)
                {
                    calcDelta = Math.Min(ep.FPhi, 2.0f / 3.0f * phiStone);
                }
                else
                    calcDelta = 2.0f / 3.0f * ep.FPhi;
                return calcDelta;
            }

            return SetMultDepth(phiRetained, phiStone, insideGravelZone);
        }

        /// <summary>
        /// Sets the soil properties, wall friction, result angle and back-slope angle on the
        /// external earth-pressure object, then runs its pressure calculation. With select fill or
        /// a top design check, the internal soil is tried first, and the code switches to the
        /// external soil if the failure plane falls beyond the gravel zone.
        /// </summary>
        public override void CalcEarthForces(WallStructure wallStructure)
        {
            var ep = Routines.Routines.GetEarthPressureExternal(wallStructure);

            if (wallStructure.SelectFill || wallStructure.TopDesignCheck)
            {
                ep.FPhi = wallStructure.InternalSoil.Phi;
                ep.FCoh = wallStructure.InternalSoil.Coh;
                ep.FGamma = wallStructure.InternalSoil.Gamma;
                // The submerged unit weight is the saturated weight minus the weight of water.
                ep.FGammaSub = wallStructure.InternalSoil.GammaSat - GlobalVar.GammaWater;

                double phi_f;
                PointF backSlope, gravelSlope;

                if (GlobalVar.Preferences.SpecDelta)
                {
                    ep.FDelta = GlobalVar.Preferences.Delta * ep.FPhi;
                }
                else
                {
                    // The failure angle comes from the trial wedge, the seismic angle or the
                    // static one, when a trial wedge applies to the section; otherwise
                    // CalcFailurePlane gives it.
                    if (ep.DoTrialWedge(Section))
                    {
                        ep.CalcMaxPa(wallStructure);
                        if (wallStructure.Seismic.SeismicOn)
                        {
                            phi_f = ep.FRho_S;
                        }
                        else
                        {
                            phi_f = ep.FRho;
                        }
                    }
                    else
                    {
                        phi_f = ep.CalcFailurePlane(wallStructure, wallStructure.Geometry);
                    }

                    backSlope = Util.FindSlopeIntercept(wallStructure, wallStructure.Geometry.DesignHt, phi_f);
                    gravelSlope = Util.FindGravelSlopeIntercept(wallStructure, wallStructure.Geometry.Ht, wallStructure.InternalSoil.CrushedStoneAngle);
                    // The wedge lies in the gravel zone when the gravel line meets the back slope
                    // further out than the failure plane does.
                    var inGravel = gravelSlope.X > backSlope.X;

                    if (wallStructure.TopDesignCheck)
                    {
                        ep.FDelta = 2.0f / 3.0f * wallStructure.InternalSoil.Phi;
                    }
                    else
                    {
                        ep.FDelta = CalcDeltaExternal(wallStructure.ExternalSoil.Phi, ep.FPhi, inGravel);
                    }
                }

                // The failure plane is found again here, now that FDelta has been set, so the zone
                // check below uses the updated wedge.
                if (ep.DoTrialWedge(Section))
                {
                    ep.CalcMaxPa(wallStructure);
                    if (wallStructure.Seismic.SeismicOn)
                    {
                        phi_f = ep.FRho_S;
                    }
                    else
                    {
                        phi_f = ep.FRho;
                    }
                }
                else
                {
                    phi_f = ep.CalcFailurePlane(wallStructure, wallStructure.Geometry);
                }

                backSlope = Util.FindSlopeIntercept(wallStructure, wallStructure.Geometry.DesignHt, phi_f);
                gravelSlope = Util.FindGravelSlopeIntercept(wallStructure, wallStructure.Geometry.Ht, wallStructure.InternalSoil.CrushedStoneAngle);

                // With forces taken to the base of the concrete pad, both intercepts are taken at
                // heights that include the pad thickness.
                if (GlobalVar.Preferences.ForcesToBaseOfConcretePad)
                {
                    backSlope = Util.FindSlopeIntercept(wallStructure, wallStructure.Geometry.DesignHt + wallStructure.Geometry.LpThickness, phi_f);
                    gravelSlope = Util.FindGravelSlopeIntercept(wallStructure, wallStructure.Geometry.Ht + wallStructure.Geometry.LpThickness, wallStructure.InternalSoil.CrushedStoneAngle);
                }

                // A failure plane that reaches the gravel line or beyond runs through the retained
                // soil, so the external soil properties replace the internal ones and delta is
                // worked out again.
                if (backSlope.X >= gravelSlope.X && !wallStructure.TopDesignCheck)
                {
                    ep.FPhi = wallStructure.ExternalSoil.Phi;
                    ep.FCoh = wallStructure.ExternalSoil.Coh;
                    ep.FGamma = wallStructure.ExternalSoil.Gamma;
                    ep.FGammaSub = wallStructure.ExternalSoil.GammaSat - GlobalVar.GammaWater;

                    phi_f = ep.CalcFailurePlane(wallStructure, wallStructure.Geometry);
                    backSlope = Util.FindSlopeIntercept(wallStructure, wallStructure.Geometry.Ht, phi_f);

                    if (GlobalVar.Preferences.SpecDelta)
                    {
                        ep.FDelta = GlobalVar.Preferences.Delta * ep.FPhi;
                    }
                    else if (wallStructure.CrushStoneOverBlock || wallStructure.SelectFill)
                    {
                        ep.FDelta = CalcDeltaExternal(ep.FPhi, wallStructure.InternalSoil.Phi, false);
                    }
                    else
                    {
                        ep.FDelta = CalcDeltaExternal(ep.FPhi, ep.FPhi, false);
                    }
                }
            }
            else
            {
                ep.FPhi = wallStructure.ExternalSoil.Phi;
                ep.FCoh = wallStructure.ExternalSoil.Coh;
                ep.FGamma = wallStructure.ExternalSoil.Gamma;
                ep.FGammaSub = wallStructure.ExternalSoil.GammaSat - GlobalVar.GammaWater;

                var phiFailure = ep.CalcFailurePlane(wallStructure, wallStructure.Geometry);
                var backSlope = Util.FindSlopeIntercept(wallStructure, wallStructure.Geometry.Ht, phiFailure);

                if (GlobalVar.Preferences.SpecDelta)
                {
                    ep.FDelta = GlobalVar.Preferences.Delta * ep.FPhi;
                }
                else if (wallStructure.CrushStoneOverBlock)
                {
                    ep.FDelta = CalcDeltaExternal(ep.FPhi, wallStructure.InternalSoil.Phi, false);
                }
                else
                {
                    ep.FDelta = CalcDeltaExternal(ep.FPhi, wallStructure.ExternalSoil.Phi, false);
                }
            }

            // Pressure is calculated over the design height after phi, cohesion, unit weights and
            // delta have all been set.
            ep.CalcEarthPressure(wallStructure.Geometry.DesignHt);

            if (GlobalVar.Gravity)
            {
                // The result angle is delta minus the face angle, held at zero or more; for
                // example, delta 0.35 and face 0.10 give 0.25.
                if (ep.FDelta - ep.FFaceAngle > 0.0)
                {
                    ep.ResultAngle = ep.FDelta - ep.FFaceAngle;
                }
                else
                {
                    ep.ResultAngle = 0.0;
                }
            }

            if (wallStructure.Geometry.SlopeAngle != 0.0)
            {
                // A slope that begins before the grade-top X is treated as level for the pressure
                // angle.
                if (wallStructure.GeoPts.SlopeOff.X < wallStructure.GeoPts.GradeTop.X)
                {
                    ep.FSlopeAngle = 0.0;
                }
                else
                {
                    ep.FSlopeAngle = wallStructure.Geometry.SlopeAngle;
                }
            }
            else
            {
                ep.FSlopeAngle = 0.0;
            }

            // The external failure-plane lines are stored only when the design height reaches the
            // full height. For gravity walls without seismic loading, a positive FRho is also
            // needed.
            if (wallStructure.Geometry.DesignHt >= wallStructure.Geometry.Ht)
            {
                if (GlobalVar.Gravity)
                {
                    if (wallStructure.Seismic.SeismicOn)
                    {
                        wallStructure.GeoPts.FPLinesExt = ep.FindSlopeIntercept(wallStructure, ep.FRho_S, false);
                    }
                    else if (ep.FRho > 0.0)
                    {
                        wallStructure.GeoPts.FPLinesExt = ep.FindSlopeIntercept(wallStructure, ep.FRho, false);
                    }
                }
                else
                {
                    wallStructure.GeoPts.FPLinesExt = ep.FindSlopeIntercept(wallStructure, ep.FRho, false);
                }
            }
        }

        /// <summary>
        /// Subtracts vht from the full wall height; for example, Ht 3.0 and vht 0.6 give 2.4.
        /// </summary>
        public virtual double GetHeight(double vht)
        {
            return WallStructureRef.Geometry.Ht - vht;
        }
    }
}

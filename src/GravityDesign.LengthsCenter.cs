/*
 * Computes the lever arms of every force on a gravity wall, measured from the middle of its base,
 * and stores them by fixed slot index: horizontal arms go into results.LenXC and vertical heights
 * into results.LenYC. When Routines.GetCalcLevelingPad reports a leveling pad, the base is the
 * pad; otherwise it is the wall's own bottom. The same check is made again to steer several later
 * blocks. Geometry comes from WallStructureRef (GeoPts points, Geometry sizes and the centers of
 * mass), and the face angle from Routines.GetEarthPressureExternal. Several slots are written in
 * more than one block, so the value a slot holds at return is the one written last in the order
 * below.
 */
using System;
using CydaZo.Routines;

namespace CydaZo
{
    public partial class GravityDesign : WallDesign
    {
    
        /// <summary>
        /// Writes into the arrays returned by Routines.GetResultsData and returns nothing, so the
        /// centers of mass, GeoPts and Geometry values it reads must already be set when it is
        /// called. Nearly every horizontal arm follows the pattern center - x. Here center is half
        /// the base width and x is the force's horizontal position, so the arm is positive when x
        /// lies short of center and negative past it. For example, with a base 6 wide, center is 3,
        /// and a force at x = 4 gives an arm of -1.
        /// </summary>
        public virtual void CalcLengthsCenter()
        {
            // horizontal and vertical lengths from the center of the base to each force

            var earthpressure = CydaZo.Routines.Routines.GetEarthPressureExternal(WallStructureRef);

            // x is scratch space, reused for each force's position just before it is turned into
            // an arm.
            double x = 0.0;
            double baseWidth;
            double center;

            // With a pad, the width spans the pad's bottom back and front corners; without one, it
            // spans the wall's bottom corners. center is half of that width, so corners at X = 0.5
            // and 6.5 give a width of 6 and a center of 3.
            if (CydaZo.Routines.Routines.GetCalcLevelingPad(WallStructureRef))
            {
                baseWidth = WallStructureRef.GeoPts.BottomBackLvlPd.X - WallStructureRef.GeoPts.BottomFrontLvlPd.X;
                center = (WallStructureRef.GeoPts.BottomBackLvlPd.X - WallStructureRef.GeoPts.BottomFrontLvlPd.X) / 2d;
            }
            else
            {
                baseWidth = WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.BottomFront.X;
                center = (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.BottomFront.X) / 2d;
            }

            // results is written in place; every slot set below lands directly in its LenXC and
            // LenYC arrays.
            var results = CydaZo.Routines.Routines.GetResultsData(WallStructureRef);

            // backDepth comes from Section.VertInterface and is compared with SlopeOff.X below.
            // That comparison decides whether the sloped backfill triangle is cut off at backDepth
            // and whether a level strip beyond SlopeOff exists.
            double backDepth = CydaZo.Routines.Routines.GetBackDepth(WallStructureRef, Section.VertInterface);

            //if calculating footing
            if (CydaZo.Routines.Routines.GetCalcLevelingPad(WallStructureRef))
            {
                // In the pad case each center of mass is shifted by LpWidthFront before it is
                // subtracted from the pad-based center. Slots 0, 1 and 2 take the soil, block and
                // soil-wedge centers, and their heights are the centers' Y values unchanged.
                x = WallStructureRef.CenterOfMassSoil.X + WallStructureRef.Geometry.LpWidthFront;
                results.LenXC[0] = center - x;
                results.LenYC[0] = WallStructureRef.CenterOfMassSoil.Y;

                x = WallStructureRef.CenterOfMassBlocks.X + WallStructureRef.Geometry.LpWidthFront;
                results.LenXC[1] = center - x;
                results.LenYC[1] = WallStructureRef.CenterOfMassBlocks.Y;

                x = WallStructureRef.CenterOfMassSoilWedge.X + WallStructureRef.Geometry.LpWidthFront;
                results.LenXC[2] = center - x;
                results.LenYC[2] = WallStructureRef.CenterOfMassSoilWedge.Y;

                // Slot 5 is the backfill triangle rising from SlopeToe. Its centroid lies two
                // thirds of the run from the toe and one third of the rise above DesignHt. For
                // example, SlopeToe.X = 1, backDepth = 4 and tan(SlopeAngle) = 0.5 give a run of
                // 3, a rise of 1.5, x = 1 + 2 = 3 and LenYC[5] = DesignHt + 0.5.
                if (backDepth < WallStructureRef.GeoPts.SlopeOff.X)
                {
                    double slopeHt = (backDepth - WallStructureRef.GeoPts.SlopeToe.X) * Math.Tan(WallStructureRef.Geometry.SlopeAngle);
                    results.LenXC[5] = center - (backDepth - WallStructureRef.GeoPts.SlopeToe.X) * 2d / 3d - WallStructureRef.GeoPts.SlopeToe.X;
                    results.LenYC[5] = slopeHt / 3d + WallStructureRef.Geometry.DesignHt;
                }
                else
                {
                    double slopeHt = (WallStructureRef.GeoPts.SlopeOff.X - WallStructureRef.GeoPts.SlopeToe.X) * Math.Tan(WallStructureRef.Geometry.SlopeAngle);
                    // Here the triangle's horizontal extent is capped at SlopeOff.X. The rise
                    // is capped there as well.
                    results.LenXC[5] = center - (WallStructureRef.GeoPts.SlopeOff.X - WallStructureRef.GeoPts.SlopeToe.X) * 2f / 3f - WallStructureRef.GeoPts.SlopeToe.X;
                    results.LenYC[5] = slopeHt / 3d + WallStructureRef.Geometry.DesignHt;
                }

                // Slot 6 is the level strip from SlopeOff.X out to backDepth, placed at its
                // midpoint and at half the slope rise above DesignHt. For example, SlopeOff.X = 5
                // and backDepth = 7 give x = 6. When backDepth does not pass SlopeOff.X, the slot
                // is not written here.
                if (backDepth > WallStructureRef.GeoPts.SlopeOff.X)
                {
                    double slopeHt = WallStructureRef.GeoPts.SlopeOff.Y - WallStructureRef.GeoPts.SlopeToe.Y;
                    results.LenXC[6] = center - (backDepth - WallStructureRef.GeoPts.SlopeOff.X) / 2d - WallStructureRef.GeoPts.SlopeOff.X;
                    results.LenYC[6] = slopeHt / 2d + WallStructureRef.Geometry.DesignHt;
                }

                // Slot 7 counts only when LLOffset.X lies in front of BottomBack.X; otherwise its
                // arm is 0. When LLWidth.X reaches past BottomBack.X, x is the midpoint between
                // LLOffset.X and BottomBack.X, so BottomBack.X = 5 and LLOffset.X = 3 give x = 4.
                if (WallStructureRef.GeoPts.LLOffset.X < WallStructureRef.GeoPts.BottomBack.X)
                {
                    if (WallStructureRef.GeoPts.LLWidth.X > WallStructureRef.GeoPts.BottomBack.X)
                    {   // a special case where load extends over the entire backfill
                        x = WallStructureRef.GeoPts.BottomBack.X -
                            (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.LLOffset.X) / 2.0f;
                        results.LenXC[7] = center - x;
                    }
                    else
                    {
                        // For a load that stops short, the same midpoint is taken relative to
                        // BottomFront.X and then moved by LpWidthFront onto the pad.
                        x = (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.LLOffset.X) / 2.0f +
                            WallStructureRef.GeoPts.LLOffset.X - WallStructureRef.GeoPts.BottomFront.X +
                            WallStructureRef.Geometry.LpWidthFront;

                        results.LenXC[7] = center - x;
                    }
                }
                else
                {
                    results.LenXC[7] = 0;
                }

                // The height for slot 7 is SlopeOff.Y - GradeTop.Y, written whichever case above
                // ran.
                results.LenYC[7] = WallStructureRef.GeoPts.SlopeOff.Y - WallStructureRef.GeoPts.GradeTop.Y;

                x = WallStructureRef.GeoPts.BottomBack.X -
                    (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.DLOffset.X) / 2.0f +
                    WallStructureRef.Geometry.LpWidthFront;

                results.LenXC[8] = center - x;

                // Slot 8 follows the same offset-and-width rules as slot 7, using DLOffset and
                // DLWidth, and its arm falls to 0 when the offset is at or behind BottomBack.X.
                if (WallStructureRef.GeoPts.DLOffset.X < WallStructureRef.GeoPts.BottomBack.X)
                {
                    if (WallStructureRef.GeoPts.DLWidth.X > WallStructureRef.GeoPts.BottomBack.X)
                    {   // a special case where load extends over the entire backfill
                        x = WallStructureRef.GeoPts.BottomBack.X - (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.DLOffset.X) / 2.0;

                        results.LenXC[8] = center - x;
                    }
                    else
                    {
                        x = (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.DLOffset.X) / 2.0f +
                            WallStructureRef.GeoPts.DLOffset.X - WallStructureRef.GeoPts.BottomFront.X;

                        results.LenXC[8] = center - x;
                    }
                }
                else
                {
                    results.LenXC[8] = 0;
                }

                results.LenYC[8] = WallStructureRef.GeoPts.SlopeOff.Y - WallStructureRef.GeoPts.GradeTop.Y;

                // Slot 19 uses the midpoint of the stretch from UniformOffset.X to BottomBack.X,
                // measured from BottomFront.X. Its height is halfway between zero and SlopeOff.Y -
                // GradeTop.Y + DesignHt.
                x = (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.UniformOffset.X) / 2.0f +
                    WallStructureRef.GeoPts.UniformOffset.X - WallStructureRef.GeoPts.BottomFront.X;

                results.LenXC[19] = center - x;
                results.LenYC[19] = (WallStructureRef.GeoPts.SlopeOff.Y - WallStructureRef.GeoPts.GradeTop.Y + WallStructureRef.Geometry.DesignHt) / 2.0;

                //ll2 offset that is less than block width overrides the slope offset.  Horiz force is applied at the center of the 
                //length
                if (WallStructureRef.GeoPts.LL2Offset.X < WallStructureRef.GeoPts.BottomBack.X)
                {
                    x = WallStructureRef.GeoPts.BottomBack.X -
                        (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.LL2Offset.X) / 2.0f +
                        WallStructureRef.Geometry.LpWidthFront;

                    results.LenXC[26] = center - x;

                    //for cases when the length extends over the entire soil heel
                    if (WallStructureRef.GeoPts.LL2Width.X > WallStructureRef.GeoPts.BottomBack.X)
                    {
                        x = WallStructureRef.GeoPts.BottomBack.X - 
                            (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.LL2Offset.X) / 2.0f +
                            WallStructureRef.Geometry.LpWidthFront;

                        results.LenXC[26] = center - x;
                    }
                    else
                    {
                        // When LL2 stops short of BottomBack.X, x is the midpoint from LL2Offset.X
                        // to BottomBack.X measured from BottomFront.X, plus LpWidthFront.
                        x = (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.LL2Offset.X) / 2.0f +
                            WallStructureRef.GeoPts.LL2Offset.X - WallStructureRef.GeoPts.BottomFront.X +
                            WallStructureRef.Geometry.LpWidthFront;

                        results.LenXC[26] = center - x;
                    }
                }
                else
                {
                    // An LL2Offset at or behind BottomBack.X gives slot 26 an arm of 0.
                    results.LenXC[26] = 0;
                }

                results.LenYC[26] = WallStructureRef.GeoPts.SlopeOff.Y - WallStructureRef.GeoPts.GradeTop.Y;
            }
            else
            {
                // Without a pad, the centers of mass are subtracted from center directly, with no
                // LpWidthFront shift.
                x = WallStructureRef.CenterOfMassSoil.X;
                results.LenXC[0] = center - x;
                results.LenYC[0] = WallStructureRef.CenterOfMassSoil.Y;

                x = WallStructureRef.CenterOfMassBlocks.X;
                results.LenXC[1] = center - x;
                results.LenYC[1] = WallStructureRef.CenterOfMassBlocks.Y;

                x = WallStructureRef.CenterOfMassSoilWedge.X;
                results.LenXC[2] = center - x;
                results.LenYC[2] = WallStructureRef.CenterOfMassSoilWedge.Y;

                // Slots 5 and 6 use the same triangle and strip rules as the pad case, since
                // neither formula involves LpWidthFront.
                if (backDepth < WallStructureRef.GeoPts.SlopeOff.X)
                {
                    double slopeHt = (backDepth - WallStructureRef.GeoPts.SlopeToe.X) * Math.Tan(WallStructureRef.Geometry.SlopeAngle);
                    results.LenXC[5] = center - (backDepth - WallStructureRef.GeoPts.SlopeToe.X) * 2d / 3d - WallStructureRef.GeoPts.SlopeToe.X;
                    results.LenYC[5] = slopeHt / 3d + WallStructureRef.Geometry.DesignHt;
                }
                else
                {
                    double slopeHt = (WallStructureRef.GeoPts.SlopeOff.X - WallStructureRef.GeoPts.SlopeToe.X) * Math.Tan(WallStructureRef.Geometry.SlopeAngle);
                    results.LenXC[5] = center - (WallStructureRef.GeoPts.SlopeOff.X - WallStructureRef.GeoPts.SlopeToe.X) * 2f / 3f - WallStructureRef.GeoPts.SlopeToe.X;
                    results.LenYC[5] = slopeHt / 3d + WallStructureRef.Geometry.DesignHt;
                }

                if (backDepth > WallStructureRef.GeoPts.SlopeOff.X)
                {
                    double slopeHt = WallStructureRef.GeoPts.SlopeOff.Y - WallStructureRef.GeoPts.SlopeToe.Y;
                    results.LenXC[6] = center - (backDepth - WallStructureRef.GeoPts.SlopeOff.X) / 2d - WallStructureRef.GeoPts.SlopeOff.X;
                    results.LenYC[6] = slopeHt / 2d + WallStructureRef.Geometry.DesignHt;
                }

                // Slot 7 uses the same rules as the pad case but without the LpWidthFront shift.
                if (WallStructureRef.GeoPts.LLOffset.X < WallStructureRef.GeoPts.BottomBack.X)
                {
                    if (WallStructureRef.GeoPts.LLWidth.X > WallStructureRef.GeoPts.BottomBack.X)
                    {
                        x = WallStructureRef.GeoPts.BottomBack.X - (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.LLOffset.X) / 2.0f;

                        results.LenXC[7] = center - x;
                    }
                    else
                    {
                        x = (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.LLOffset.X) / 2.0f + WallStructureRef.GeoPts.LLOffset.X -
                            WallStructureRef.GeoPts.BottomFront.X;

                        results.LenXC[7] = center - x;
                    }
                }
                else
                {
                    results.LenXC[7] = 0;
                }

                results.LenYC[7] = WallStructureRef.GeoPts.SlopeOff.Y - WallStructureRef.GeoPts.GradeTop.Y;

                x = WallStructureRef.GeoPts.BottomBack.X - (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.DLOffset.X) / 2.0f;

                results.LenXC[8] = center - x;

                // Slot 8 uses the same rules as the pad case. Its arm is 0 when DLOffset.X is at
                // or behind BottomBack.X.
                if (WallStructureRef.GeoPts.DLOffset.X < WallStructureRef.GeoPts.BottomBack.X)
                {
                    if (WallStructureRef.GeoPts.DLWidth.X > WallStructureRef.GeoPts.BottomBack.X)
                    {
                        x = WallStructureRef.GeoPts.BottomBack.X - (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.DLOffset.X) / 2.0;

                        results.LenXC[8] = center - x;
                    }
                    else
                    {
                        x = (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.DLOffset.X) / 2.0f + WallStructureRef.GeoPts.DLOffset.X -
                            WallStructureRef.GeoPts.BottomFront.X;

                        results.LenXC[8] = center - x;
                    }
                }
                else
                {
                    results.LenXC[8] = 0;
                }

                results.LenYC[8] = WallStructureRef.GeoPts.SlopeOff.Y - WallStructureRef.GeoPts.GradeTop.Y;

                //ll2 offset that is less than block width overrides the slope offset.  Horiz force is applied at the center of the 
                //length
                if (WallStructureRef.GeoPts.LL2Offset.X < WallStructureRef.GeoPts.BottomBack.X)
                {
                    x = WallStructureRef.GeoPts.BottomBack.X - (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.LL2Offset.X) / 2.0f +
                        WallStructureRef.Geometry.LpWidthFront;

                    results.LenXC[26] = center - x;

                    //for cases when the length extends over the entire soil heel
                    if (WallStructureRef.GeoPts.LL2Width.X > WallStructureRef.GeoPts.BottomBack.X)
                    {
                        x = WallStructureRef.GeoPts.BottomBack.X - (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.LL2Offset.X) / 2.0f;

                        results.LenXC[26] = center - x;
                    }
                    else
                    {
                        x = (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.LL2Offset.X) / 2.0f + WallStructureRef.GeoPts.LL2Offset.X -
                            WallStructureRef.GeoPts.BottomFront.X;

                        results.LenXC[26] = center - x;
                    }
                }
                else
                {
                    results.LenXC[26] = 0;
                }

                results.LenYC[26] = WallStructureRef.GeoPts.SlopeOff.Y - WallStructureRef.GeoPts.GradeTop.Y;

                //hor distance to the center of the uniform load is the 
                //distance to the center of the backfill less half the length calculated from the center of the blocks
                results.LenXC[19] = (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.UniformOffset.X) / 2.0f +
                                    WallStructureRef.GeoPts.UniformOffset.X - WallStructureRef.GeoPts.BottomFront.X > baseWidth / 2d
                    ? baseWidth / 2d - (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.UniformOffset.X) / 2.0f +
                      WallStructureRef.GeoPts.UniformOffset.X - WallStructureRef.GeoPts.BottomFront.X
                    : (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.UniformOffset.X) / 2.0f +
                      WallStructureRef.GeoPts.UniformOffset.X - WallStructureRef.GeoPts.BottomFront.X - baseWidth / 2d;

                // Halfway between zero and SlopeOff.Y - GradeTop.Y + DesignHt; for example, 2 and
                // 8 give 5.
                results.LenYC[19] = (WallStructureRef.GeoPts.SlopeOff.Y - WallStructureRef.GeoPts.GradeTop.Y + WallStructureRef.Geometry.DesignHt) / 2.0;

                // Slot 26 is recomputed here, replacing the arm set just above in this branch.
                // Each case yields minus the gap between the load midpoint m and half the base
                // width, so the arm is never positive. For example, a base 6 wide with m = 4 gives
                // 3 - 4 = -1, and m = 2 gives 2 - 3 = -1.
                if (WallStructureRef.GeoPts.LL2Offset.X < WallStructureRef.GeoPts.BottomBack.X)
                {
                    if (WallStructureRef.GeoPts.LL2Width.X > WallStructureRef.GeoPts.BottomBack.X)
                    {
                        results.LenXC[26] = WallStructureRef.GeoPts.BottomBack.X - (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.LL2Offset.X) / 2.0f > baseWidth / 2d ?
                            baseWidth / 2d - (WallStructureRef.GeoPts.BottomBack.X - (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.LL2Offset.X) / 2.0f) :
                            WallStructureRef.GeoPts.BottomBack.X - (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.LL2Offset.X) / 2.0f - baseWidth / 2d;
                    }
                    else
                    {
                        results.LenXC[26] = (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.LL2Offset.X) / 2.0f + WallStructureRef.GeoPts.LL2Offset.X - WallStructureRef.GeoPts.BottomFront.X > baseWidth / 2d ? 
                             baseWidth / 2d - ((WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.LL2Offset.X) / 2.0f + WallStructureRef.GeoPts.LL2Offset.X - WallStructureRef.GeoPts.BottomFront.X) : 
                             (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.LL2Offset.X) / 2.0f + WallStructureRef.GeoPts.LL2Offset.X - WallStructureRef.GeoPts.BottomFront.X - baseWidth / 2d;
                    }
                }
                else
                {
                    // No LL2 load in front of BottomBack.X means no arm for slot 26.
                    results.LenXC[26] = 0;
                }

                // Slot 26's height is set to the same midheight used for slot 19.
                results.LenYC[26] = (WallStructureRef.GeoPts.SlopeOff.Y - WallStructureRef.GeoPts.GradeTop.Y + WallStructureRef.Geometry.DesignHt) / 2.0;
            }

            // The pad check is made again, here to place the earth-pressure arms in slots 9, 10,
            // 11 and 25 and the slots derived from them.
            if (CydaZo.Routines.Routines.GetCalcLevelingPad(WallStructureRef))
            {
                // For a face angle of zero or less, slot 9 sits one third of the way from
                // BottomBackLvlPd.X toward GradeTop.X, and slots 10, 11 and 25 sit halfway, all
                // shifted by LpWidthFront. For example, BottomBackLvlPd.X = 6 and GradeTop.X = 0
                // give x = 4 + LpWidthFront for slot 9 and 3 + LpWidthFront for the others.
                if (earthpressure.FFaceAngle <= 0.0)
                {
                    // Both sides of the ForcesToBaseOfConcretePad preference give the same
                    // horizontal arms. Only this side also writes heights, and those heights are
                    // set again right after the face-angle block.
                    if (GlobalVar.Preferences.ForcesToBaseOfConcretePad)
                    {
                        x = WallStructureRef.GeoPts.BottomBackLvlPd.X - (WallStructureRef.GeoPts.BottomBackLvlPd.X - WallStructureRef.GeoPts.GradeTop.X) / 3f +
                            WallStructureRef.Geometry.LpWidthFront;

                        results.LenXC[9] = center - x;

                        results.LenYC[10] = (WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBackLvlPd.Y) / 3f;

                        x = WallStructureRef.GeoPts.BottomBackLvlPd.X - (WallStructureRef.GeoPts.BottomBackLvlPd.X - WallStructureRef.GeoPts.GradeTop.X) / 2f +
                            WallStructureRef.Geometry.LpWidthFront;

                        results.LenXC[10] = center - x;

                        results.LenYC[10] = (WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBackLvlPd.Y) / 2.0f;

                        x = WallStructureRef.GeoPts.BottomBackLvlPd.X - (WallStructureRef.GeoPts.BottomBackLvlPd.X - WallStructureRef.GeoPts.GradeTop.X) / 2f +
                            WallStructureRef.Geometry.LpWidthFront;

                        results.LenXC[11] = center - x;

                        results.LenYC[11] = (WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBackLvlPd.Y) / 2.0f;

                        x = WallStructureRef.GeoPts.BottomBackLvlPd.X - (WallStructureRef.GeoPts.BottomBackLvlPd.X - WallStructureRef.GeoPts.GradeTop.X) / 2f +
                            WallStructureRef.Geometry.LpWidthFront;

                        results.LenXC[25] = center - x;

                        results.LenYC[25] = (WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBackLvlPd.Y) / 2.0f;
                    }
                    else
                    {
                        x = WallStructureRef.GeoPts.BottomBackLvlPd.X - (WallStructureRef.GeoPts.BottomBackLvlPd.X - WallStructureRef.GeoPts.GradeTop.X) / 3f +
                            WallStructureRef.Geometry.LpWidthFront;

                        results.LenXC[9] = center - x;

                        x = WallStructureRef.GeoPts.BottomBackLvlPd.X - (WallStructureRef.GeoPts.BottomBackLvlPd.X - WallStructureRef.GeoPts.GradeTop.X) / 2f +
                            WallStructureRef.Geometry.LpWidthFront;

                        results.LenXC[10] = center - x;

                        x = WallStructureRef.GeoPts.BottomBackLvlPd.X - (WallStructureRef.GeoPts.BottomBackLvlPd.X - WallStructureRef.GeoPts.GradeTop.X) / 2f +
                            WallStructureRef.Geometry.LpWidthFront;

                        results.LenXC[11] = center - x;

                        x = WallStructureRef.GeoPts.BottomBackLvlPd.X - (WallStructureRef.GeoPts.BottomBackLvlPd.X - WallStructureRef.GeoPts.GradeTop.X) / 2f +
                            WallStructureRef.Geometry.LpWidthFront;

                        results.LenXC[25] = center - x;
                    }
                } 
                else
                {
                    // For a positive face angle, LpWidthFront enters this expression once.
                    x = WallStructureRef.GeoPts.BottomBackLvlPd.X + WallStructureRef.Geometry.LpWidthFront -
                        (WallStructureRef.GeoPts.BottomBackLvlPd.X - WallStructureRef.GeoPts.GradeTop.X) / 3f;

                    // A positive face angle gives the same positions as above, with the terms
                    // added in a different order.
                    results.LenXC[9] = center - x;

                    x = WallStructureRef.GeoPts.BottomBackLvlPd.X + WallStructureRef.Geometry.LpWidthFront -
                        (WallStructureRef.GeoPts.BottomBackLvlPd.X - WallStructureRef.GeoPts.GradeTop.X) / 2f;

                    results.LenXC[10] = center - x;

                    x = WallStructureRef.GeoPts.BottomBackLvlPd.X + WallStructureRef.Geometry.LpWidthFront -
                        (WallStructureRef.GeoPts.BottomBackLvlPd.X - WallStructureRef.GeoPts.GradeTop.X) / 2f;

                    results.LenXC[11] = center - x;

                    x = WallStructureRef.GeoPts.BottomBackLvlPd.X + WallStructureRef.Geometry.LpWidthFront -
                        (WallStructureRef.GeoPts.BottomBackLvlPd.X - WallStructureRef.GeoPts.GradeTop.X) / 2f;

                    results.LenXC[25] = center - x;
                }

                // Slot 9's height with water at or above zero behind the wall is
                // CalcEquivalentHt() raised by the pad bottom's Y. Otherwise it is one third of
                // the rise from the pad bottom to GradeTop; for example, 9 and 0 give 3.
                if (WallStructureRef.Geometry.Water && WallStructureRef.GeoPts.W_ElevBack.Y >= 0f)
                {
                    results.LenYC[9] = CalcEquivalentHt() + WallStructureRef.GeoPts.BottomBackLvlPd.Y;
                }
                else
                {
                    results.LenYC[9] = (WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBackLvlPd.Y) / 3.0f;
                }

                // These heights apply to every pad case, whatever the face angle, at half the rise
                // from the pad bottom to GradeTop (4.5 for a rise of 9).
                results.LenYC[10] = (WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBackLvlPd.Y) / 2.0f;
                results.LenYC[11] = (WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBackLvlPd.Y) / 2.0f;
                results.LenYC[25] = (WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBackLvlPd.Y) / 2.0f;


                // Slots 13 to 16 reuse slot 10's horizontal arm at half-height levels. Slot 16
                // measures its height up to SlopeInt.Y instead of GradeTop.
                results.LenXC[13] = results.LenXC[10];

                results.LenYC[13] = .5f * (WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBackLvlPd.Y);

                results.LenXC[14] = results.LenXC[10];

                results.LenYC[14] = .5f * (WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBackLvlPd.Y);

                results.LenXC[15] = results.LenXC[10];

                results.LenYC[15] = .5f * (WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBackLvlPd.Y);

                results.LenXC[16] = results.LenXC[10];

                results.LenYC[16] = .5f * (WallStructureRef.GeoPts.SlopeInt.Y - WallStructureRef.GeoPts.BottomBackLvlPd.Y);

                // Slot 17 takes half of slot 9's arm, and its height is SlopeInt.Y raised by
                // LpThickness. Slot 18 gets only a zero height on this path.
                results.LenXC[17] = results.LenXC[9] / 2.0;
                results.LenYC[17] = WallStructureRef.GeoPts.SlopeInt.Y + WallStructureRef.Geometry.LpThickness;
                
                results.LenYC[18] = 0;

                // Slots 19, 20 and 22 take slot 10's horizontal arm here, and all three are
                // written again after this branch ends.
                results.LenXC[19] = results.LenXC[10];
                results.LenYC[19] = results.LenY[10];

                results.LenXC[20] = results.LenXC[10];
                results.LenY[20] = results.LenY[10];

                results.LenXC[22] = results.LenXC[10];
                results.LenYC[22] = results.LenY[10];
            }
            else
            {
                // Without a pad, the soil, block and wedge arms are written again straight from
                // the centers of mass, giving the same values as the first non-pad block.
                results.LenXC[0] = center - WallStructureRef.CenterOfMassSoil.X;
                results.LenYC[0] = WallStructureRef.CenterOfMassSoil.Y;

                results.LenXC[1] = center - WallStructureRef.CenterOfMassBlocks.X;
                results.LenYC[1] = WallStructureRef.CenterOfMassBlocks.Y;

                results.LenXC[2] = center - WallStructureRef.CenterOfMassSoilWedge.X;
                results.LenYC[2] = WallStructureRef.CenterOfMassSoilWedge.Y;

                // Slot 7 is set by the same offset-and-width rules as before, measured from
                // BottomFront.X with no pad shift.
                if (WallStructureRef.GeoPts.LLOffset.X < WallStructureRef.GeoPts.BottomBack.X)
                {
                    if (WallStructureRef.GeoPts.LLWidth.X > WallStructureRef.GeoPts.BottomBack.X)
                    {
                        x = WallStructureRef.GeoPts.BottomBack.X - (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.LLOffset.X) / 2.0f;

                        results.LenXC[7] = center - x;
                    }
                    else
                    {
                        x = (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.LLOffset.X) / 2.0f +
                            WallStructureRef.GeoPts.LLOffset.X - WallStructureRef.GeoPts.BottomFront.X;

                        results.LenXC[7] = center - x;
                    }
                }
                else
                {
                    results.LenXC[7] = 0;
                }

                // The height is the same SlopeOff.Y - GradeTop.Y used for slot 7 earlier.
                results.LenYC[7] = WallStructureRef.GeoPts.SlopeOff.Y - WallStructureRef.GeoPts.GradeTop.Y;

                // Slot 26 is written here with no offset check, from the LL2Offset midpoint
                // measured from BottomFront.X. This replaces the value chosen in the first non-pad
                // block.
                x = (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.LL2Offset.X) / 2.0f +
                    WallStructureRef.GeoPts.LL2Offset.X - WallStructureRef.GeoPts.BottomFront.X;

                results.LenXC[26] = center - x;
                results.LenYC[26] = WallStructureRef.GeoPts.SlopeOff.Y - WallStructureRef.GeoPts.GradeTop.Y;

                // Slot 8 is likewise written with no offset check, so it has no zero case on this
                // path.
                x = (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.DLOffset.X) / 2.0f +
                    WallStructureRef.GeoPts.DLOffset.X - WallStructureRef.GeoPts.BottomFront.X;

                results.LenXC[8] = center - x;
                results.LenYC[8] = WallStructureRef.GeoPts.SlopeOff.Y - WallStructureRef.GeoPts.GradeTop.Y;

                // For a negative face angle, slot 9 sits one third of the way from BottomBack.X
                // toward GradeTop.X, and slots 10, 11 and 25 sit halfway, all measured from
                // BottomFront.X. For example, BottomBack.X = 6.5, GradeTop.X = 0.5 and
                // BottomFront.X = 0.5 give x = 4 for slot 9; with center 3, its arm is -1.
                if (earthpressure.FFaceAngle < 0.0)
                {
                    x = WallStructureRef.GeoPts.BottomBack.X - (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.GradeTop.X) / 3f -
                        WallStructureRef.GeoPts.BottomFront.X;
                    results.LenXC[9] = center - x;

                    x = WallStructureRef.GeoPts.BottomBack.X - (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.GradeTop.X) / 2f -
                        WallStructureRef.GeoPts.BottomFront.X;
                    results.LenXC[10] = center - x;

                    x = WallStructureRef.GeoPts.BottomBack.X - (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.GradeTop.X) / 2f -
                        WallStructureRef.GeoPts.BottomFront.X;
                    results.LenXC[11] = center - x;

                    x = WallStructureRef.GeoPts.BottomBack.X - (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.GradeTop.X) / 2f -
                        WallStructureRef.GeoPts.BottomFront.X;
                    results.LenXC[25] = center - x;
                }
                else
                {
                    // At exactly zero, x is the full base width, so each arm equals center -
                    // baseWidth; a base 6 wide gives -3.
                    if (earthpressure.FFaceAngle == 0)  //vertical
                    {
                        x = WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.BottomFront.X;
                        results.LenXC[9] = center - x;

                        x = WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.BottomFront.X;
                        results.LenXC[10] = center - x;

                        x = WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.BottomFront.X;
                        results.LenXC[11] = center - x;

                        x = WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.BottomFront.X;
                        results.LenXC[11] = center - x;

                        x = WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.BottomFront.X;
                        results.LenXC[25] = center - x;
                    }
                    else
                    {
                        // A positive angle places the pressure slots exactly as the negative-angle
                        // case does.
                        x = WallStructureRef.GeoPts.BottomBack.X - (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.GradeTop.X) / 3f -
                            WallStructureRef.GeoPts.BottomFront.X;
                        results.LenXC[9] = center - x;

                        x = WallStructureRef.GeoPts.BottomBack.X - (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.GradeTop.X) / 2f -
                            WallStructureRef.GeoPts.BottomFront.X;
                        results.LenXC[10] = center - x;

                        x = WallStructureRef.GeoPts.BottomBack.X - (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.GradeTop.X) / 2f -
                            WallStructureRef.GeoPts.BottomFront.X;
                        results.LenXC[11] = center - x;

                        x = WallStructureRef.GeoPts.BottomBack.X - (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.GradeTop.X) / 2f -
                            WallStructureRef.GeoPts.BottomFront.X;
                        results.LenXC[11] = center - x;

                        x = WallStructureRef.GeoPts.BottomBack.X - (WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.GradeTop.X) / 2f -
                            WallStructureRef.GeoPts.BottomFront.X;
                        results.LenXC[25] = center - x;
                    }
                }

                // Unlike the pad path, the water height here also requires BottomBack.Y to lie
                // below ElevFront, and CalcEquivalentHt() is used with no base elevation added.
                if (WallStructureRef.Geometry.Water && WallStructureRef.GeoPts.W_ElevBack.Y >= 0f &&
                    WallStructureRef.GeoPts.BottomBack.Y < WallStructureRef.Geometry.ElevFront)
                {
                    results.LenYC[9] = CalcEquivalentHt();
                }
                else
                {
                    results.LenYC[9] = (WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBack.Y) / 3f;
                }

                // Slots 10, 11 and 25 sit at half the rise from BottomBack to GradeTop.
                results.LenYC[10] = (WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBack.Y) / 2f;
                results.LenYC[11] = (WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBack.Y) / 2f;
                results.LenYC[25] = (WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBack.Y) / 2f;

                // Slot 13 uses half of GradeTop.Y as its position, and both sides of the ternary
                // give minus the gap to center. With center 3, a GradeTop.Y of 10 gives -2 and a
                // GradeTop.Y of 4 gives -1. Its height is 0.6 of the rise from BottomBack.
                results.LenXC[13] = WallStructureRef.GeoPts.GradeTop.Y / 2f > center
                    ? center - WallStructureRef.GeoPts.GradeTop.Y / 2f
                    : WallStructureRef.GeoPts.GradeTop.Y / 2f - center;
                results.LenYC[13] = .6f * (WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBack.Y);

                // Slots 14 and 15 use the same position with the plain center - x form, so they
                // can come out positive. With center 3 and GradeTop.Y 4, the arm is +1.
                x = WallStructureRef.GeoPts.GradeTop.Y / 2f;
                results.LenXC[14] = center - x;
                results.LenYC[14] = .6f * (WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBack.Y);

                x = WallStructureRef.GeoPts.GradeTop.Y / 2f;
                results.LenXC[15] = center - x;
                results.LenYC[15] = .6f * (WallStructureRef.GeoPts.GradeTop.Y - WallStructureRef.GeoPts.BottomBack.Y);

                // Without a pad, slot 16 copies slot 9's arm instead of slot 10's, and its height
                // is 0.6 of the rise to SlopeInt.Y.
                results.LenXC[16] = results.LenXC[9];
                results.LenYC[16] = .6f * (WallStructureRef.GeoPts.SlopeInt.Y - WallStructureRef.GeoPts.BottomBack.Y);

                // Slot 17 is half of slot 9's arm and sits at SlopeInt.Y without any pad
                // thickness.
                results.LenXC[17] = results.LenXC[9] / 2.0;
                results.LenYC[17] = WallStructureRef.GeoPts.SlopeInt.Y;
            }

            // After either branch, slots 19, 20 and 22 pick up slot 10's horizontal arm again.
            results.LenXC[19] = results.LenXC[10];
            results.LenYC[19] = results.LenY[10];

            results.LenXC[20] = results.LenXC[10];
            results.LenYC[20] = results.LenY[10];

            results.LenXC[22] = results.LenXC[10];
            results.LenYC[22] = results.LenY[10];

            // Without a pad, slot 18 is zeroed in both directions; the pad path set only its
            // height.
            if (!CydaZo.Routines.Routines.GetCalcLevelingPad(WallStructureRef))
            {
                results.LenXC[18] = 0;
                results.LenYC[18] = 0;
            }

            // Slots 19 and 20 end with both arms copied from slot 10's LenXC and LenYC, which are
            // their values at return.
            results.LenXC[19] = results.LenXC[10];
            results.LenYC[19] = results.LenYC[10];

            results.LenXC[20] = results.LenXC[10];
            results.LenYC[20] = results.LenYC[10];
      
            //surcharge
            x = WallStructureRef.GeoPts.P_Origin.X + WallStructureRef.Geometry.ParapetWallWidth / 2.0;

            if (CydaZo.Routines.Routines.GetCalcLevelingPad(WallStructureRef))
            {
                x += WallStructureRef.Geometry.LpWidthFront;
                        
                results.LenXC[21] = center - x;
                results.LenYC[21] = WallStructureRef.GeoPts.P_Origin.Y;
            }

            // Slot 22 is placed at BottomBack.X - BottomFront.X, so its arm is center minus that
            // distance; without a pad and with a base 6 wide, that is -3.
            x = WallStructureRef.GeoPts.BottomBack.X - WallStructureRef.GeoPts.BottomFront.X;

            results.LenXC[22] = center - x;

            // Water heights sit at one third of the water level. For example, W_ElevBack.Y = 6
            // with Ht = 9 gives 2, while a level of 12 is capped at Ht and gives 3. With no water,
            // both heights are 0.
            if (WallStructureRef.Geometry.Water)
            {
                if (GlobalVar.Gravity)
                {
                    // In the GlobalVar.Gravity case, the back elevation's check against Ht decides
                    // both slot 22 and slot 23.
                    if (WallStructureRef.GeoPts.W_ElevBack.Y <= WallStructureRef.Geometry.Ht)
                    {
                        results.LenYC[22] = WallStructureRef.GeoPts.W_ElevBack.Y / 3.0;
                        results.LenYC[23] = WallStructureRef.GeoPts.W_ElevFront.Y / 3.0;
                    }
                    else
                    {
                        results.LenYC[22] = WallStructureRef.Geometry.Ht / 3.0;
                        results.LenYC[23] = WallStructureRef.Geometry.Ht / 3.0;
                    }
                }
                else
                {
                    // Otherwise, slot 22 takes one third of W_ElevMSEBack.Y with no cap, and slot
                    // 23 is capped at Ht on its own front check.
                    results.LenYC[22] = WallStructureRef.GeoPts.W_ElevMSEBack.Y / 3.0;

                    if (WallStructureRef.GeoPts.W_ElevFront.Y <= WallStructureRef.Geometry.Ht)
                    {
                        results.LenYC[23] = WallStructureRef.GeoPts.W_ElevFront.Y / 3.0;
                    }
                    else
                    {
                        results.LenYC[23] = WallStructureRef.Geometry.Ht / 3.0;
                    }
                }
            }
            else
            {
                results.LenYC[22] = 0;
                results.LenYC[23] = 0;
            }

            //MSE and water pressure
            results.LenXC[23] = -WallStructureRef.GeoPts.BottomFront.Y;

            // With water, slot 23's height is recomputed from the front level alone, capped at Ht,
            // whatever GlobalVar.Gravity holds. This replaces the value written just above; for
            // example, W_ElevFront.Y = 4.5 with Ht = 9 gives 1.5.
            if (WallStructureRef.Geometry.Water)
            {
                if (WallStructureRef.GeoPts.W_ElevFront.Y <= WallStructureRef.Geometry.Ht)
                {
                    results.LenYC[23] = WallStructureRef.GeoPts.W_ElevFront.Y / 3d;
                }
                else
                {
                    results.LenYC[23] = WallStructureRef.Geometry.Ht / 3d;
                }
            }
        }
    }
}

using System;
using System.Drawing;
using System.Linq;

namespace CydaZo
{
    /// <summary>
    /// One trial failure wedge behind the wall. All results are worked out in the constructor, and
    /// each instance writes its coefficients and forces into the shared EarthPressure object.
    /// Building a wedge therefore overwrites the values left there by the previous wedge.
    /// </summary>
    public class TrialWedge
    {
        #region FIELDS

        private readonly WallStructure wallStructureLocal;
        private readonly Section sectionLocal;

        public bool Gravity;

        /// <summary>
        /// Angle of Face
        /// </summary>
        private readonly double fAlpha;

        /// <summary>
        /// Slope angle
        /// </summary>
        private readonly double slopeAngle;

        /// <summary>
        /// private variable for angle of failure plane
        /// </summary>
        private readonly double rho;

        /// <summary>
        /// Height above base of overturning (ybar)
        /// </summary>
        private readonly double yDistance;

        /// <summary>
        /// Area of failure plane
        /// </summary>
        private readonly double area;

        /// <summary>
        /// Weight of earth in the failure plane (taking water into account)
        /// </summary>
        private readonly double weight;

        /// <summary>
        /// Live Load
        /// </summary>
        private readonly double liveLoad;

        /// <summary>
        /// Second Live Load
        /// </summary>
        private readonly double liveLoad2;

        /// <summary>
        /// Dead Load
        /// </summary>
        private readonly double deadLoad;

        /// <summary>
        /// Uniform load
        /// </summary>
        private readonly double uniformExternal;

        /// <summary>
        /// Length of the failure plane that has surcharges starting at the top of the slope.
        /// </summary>
        private double length;

        /// <summary>
        /// Angle of break between the slope offset failure plane area and the backfill slope failure plane
        /// </summary>
        private double breakAngle0;

        /// <summary>
        /// Angle of break between the backfill slope failure plain and the top of wall failure plane area
        /// </summary>
        private double breakAngle1;

        /// <summary>
        /// Angle of break between the face of the reinforced soil mass and the bottom of the Dead Load failure plane area
        /// </summary>
        private readonly double breakAngleDeadLoad0;

        /// <summary>
        /// Angle of break between the bottom of the Dead Load failure plane area and the internal back slope of the reinf. soil mass
        /// </summary>
        private readonly double breakAngleDeadLoad1;

        /// <summary>
        /// Distance before break point
        /// </summary>
        private double breakPt0;

        /// <summary>
        /// Distance after break point
        /// </summary>
        private double breakPt1;

        /// <summary>
        /// Number of current wedge
        /// </summary>
        private int n;

        /// <summary>
        /// Slope ext tween failure plane
        /// </summary>
        private PointF FPLinesExtLocal;

        /// <summary>
        /// Slope int tween failure plane
        /// </summary>
        private PointF FPLinesIntLocal;

        #endregion

        #region PROPERTIES

        private EarthPressure Ep { get; set; }

        private bool FZoneInternalLocal { get; set; }

        public PointF Origin { get; }

        public double PaeEnd1 { get; }

        #endregion

        public TrialWedge()
        {
        }

        /// <summary>
        /// The order of steps matters. The failure-plane intercept comes first. Area and weight
        /// follow, then the surcharges, then CalcP. The surcharge methods read the breakPt0 and
        /// breakPt1 values that CalcArea stores, so they must run after it. CalcP divides by area
        /// and uses every load, so it must run last.
        /// </summary>
        public TrialWedge(EarthPressure earthPressure, Section section, PointF origin, double angle, int header, bool external, bool gravity)
        {
            Ep = earthPressure;
            sectionLocal = section;
            wallStructureLocal = Ep.WallStructure;
            // Only one zone is analysed per instance. FZoneInternalLocal chooses which intercept,
            // which phi and delta, and which print list are used.
            FZoneInternalLocal = !external;
            Origin = origin;
            Gravity = gravity;

            //Angle of face
            if (external)
            {
                // fAlpha is the face angle measured so that π/2 means a vertical face. A positive
                // FFaceAngle gives a value above π/2.
                slopeAngle = Ep.WallStructure.Geometry.SlopeAngle;

                if (gravity)
                {
                    fAlpha = (Math.PI / 2) + wallStructureLocal.ExternalEP.FFaceAngle;
                }
                else
                {
                    // Under the AASHTO method a non-gravity wall with a batter under 10 degrees is
                    // treated as vertical. The face batter is then ignored and fAlpha is exactly
                    // π/2.
                    if (Routines.Routines.IsAASHTOMethod(section) && wallStructureLocal.Geometry.Batter < Util.Radians(10))
                    {
                        fAlpha = (Math.PI / 2);
                    }
                    else
                    {
                        fAlpha = (Math.PI / 2) + wallStructureLocal.ExternalEP.FFaceAngle;
                    }
                }

                ;
            }
            else
            {
                fAlpha = (Math.PI / 2) + wallStructureLocal.InternalEP.FFaceAngle;
                slopeAngle = wallStructureLocal.Geometry.SlopeAngle;
            }

            // n is the wedge number. It is used only to label the saved print row.
            n = header;

            rho = angle;

            //Find the y distance.
            if (external)
            {
                if (gravity)
                {
                    // With a levelling pad the height is taken from the pad bottom, not from the
                    // footing's bottom back.
                    if (Routines.Routines.GetCalcLevelingPad(wallStructureLocal))
                    {
                        yDistance = Routines.Routines.GetBackHeight(wallStructureLocal, Routines.Routines.GetBackDepth(wallStructureLocal, section.VertInterface)) - wallStructureLocal.GeoPts.BottomBackLvlPd.Y;
                    }
                    else
                    {
                        if (wallStructureLocal.TopDesignCheck)
                        {
                            yDistance = wallStructureLocal.Geometry.DesignHt;
                        }
                        else
                        {
                            yDistance = Routines.Routines.GetBackHeight(wallStructureLocal, Routines.Routines.GetBackDepth(wallStructureLocal, section.VertInterface)) - wallStructureLocal.GeoPts.BottomBack.Y;
                        }
                    }
                }
                else
                {
                    yDistance = wallStructureLocal.GeoPts.CalcSlopeInt.Y - wallStructureLocal.GeoPts.CalcReinEndBottom.Y;
                }
            }
            else
            {
                yDistance = wallStructureLocal.Geometry.DesignHt;
            }

            // This must run before the break angles and the area are computed. It fills only the
            // intercept for this zone; the other intercept stays at (0,0).
            SetFailurePlane(rho, external);

            // These break angles are provisional. CalcArea recomputes breakAngle0 and breakAngle1
            // with its own rule, and those later values are the ones the load methods use. The
            // dead-load angles set here are final, because CalcDeadLoad reads them.
            if (external)
            {
                //External - Gravity
                if (Gravity)
                {
                    breakAngle0 = CalcBreakAngle0();
                    breakAngle1 = CalcBreakAngle1();
                    breakAngleDeadLoad0 = CalcBreakAngleDeadLoad0();
                    breakAngleDeadLoad1 = CalcBreakAngleDeadLoad1();
                }
                else
                {
                    //External - Seismic
                    breakAngle0 = CalcBreakAngle0(true);
                    breakAngle1 = CalcBreakAngle1(true);
                    breakAngleDeadLoad0 = CalcBreakAngleDeadLoad0(true);
                    breakAngleDeadLoad1 = CalcBreakAngleDeadLoad1(true);
                }
            }
            else
            {
                //Internal (Seismic)
                breakAngle0 = CalcBreakAngle0(true);
                breakAngle1 = CalcBreakAngle1(true);
                breakAngleDeadLoad0 = CalcBreakAngleDeadLoad0();
                breakAngleDeadLoad1 = CalcBreakAngleDeadLoad1();
            }

            // Keeps breakAngle1 ≤ breakAngle0, so the three angular bands in CalcArea (offset,
            // slope, top) never overlap.
            if (breakAngle1 > breakAngle0)
            {
                breakAngle1 = breakAngle0;
            }

            // Calculate the area of the current failure plane.
            area = CalcArea(external);

            // The water area is capped at the wedge area. Comparing at 4 decimals avoids treating
            // floating-point excess as real extra water. Example: an area of 10.00004 against
            // water of 10.00002 both round to 10.0000, so no cap is applied.
            var aOfWaterContained = Routines.Routines.CalcAreaOfWater(wallStructureLocal, rho, sectionLocal.VertInterface);
            if (Math.Round(aOfWaterContained, 4) > Math.Round(area, 4))
            {
                aOfWaterContained = area;
            }

            // Dry soil uses FGamma and submerged soil uses FGammaSub. Example: area 10, water 4,
            // FGamma 120, FGammaSub 57.6 gives 6·120 + 4·57.6 = 950.4.
            weight = (area - aOfWaterContained) * Ep.FGamma + aOfWaterContained * Ep.FGammaSub;

            // Calculate the Loads on the current failure plane.
            if (wallStructureLocal.Geometry.LiveLoad > 0)
            {
                liveLoad = CalcLiveLoad(external);
            }

            if (wallStructureLocal.Geometry.LiveLoad2 > 0)
            {
                liveLoad2 = CalcLiveLoad2(external);
            }

            if (wallStructureLocal.Geometry.DeadLoad > 0)
            {
                deadLoad = CalcDeadLoad(external, rho);
            }

            if (wallStructureLocal.Geometry.UniformLoad > 0)
            {
                // This passes the point distances breakPt0 and breakPt1, not the angles. They are
                // set by CalcArea above.
                uniformExternal = CalcUniformLoad(external, breakPt0, breakPt1, rho);
            }

            CalcP();
        }

        /// <summary>
        /// Sets the location of the failure plane
        /// </summary>
        /// <param name="rho">The failure plane angle from horizontal </param>
        /// <param name="external">Whether or not this is external</param>
        private void SetFailurePlane(double rho, bool external)
        {
            // An angle of zero, 88 degrees or more, or NaN (which fails the < test) gives no
            // usable intercept. Both points are then (0,0), and for a gravity wall CalcLength
            // later returns its -100 sentinel.
            if (rho == 0 || !(rho < Util.Radians(88)))
            {
                FPLinesIntLocal = new PointF(0, 0);
                FPLinesExtLocal = new PointF(0, 0);
            }
            else if (external)
            {
                FPLinesExtLocal = Ep.FindSlopeIntercept(wallStructureLocal, rho, false);
            }
            else
            {
                FPLinesIntLocal = Ep.FindSlopeIntercept(wallStructureLocal, rho, true);
            }
        }

        /// <summary>
        /// Finds break point0 for the failure plane area
        /// </summary>
        /// <returns>top of slope x or bottom back</returns>
        private double CalcBreakPt0()
        {
            double breakPointLocal = 0;
            if (sectionLocal.VertInterface)
            {
                breakPointLocal = wallStructureLocal.GeoPts.SlopeToe.X <= wallStructureLocal.GeoPts.BottomBack.X ? wallStructureLocal.GeoPts.BottomBack.X : wallStructureLocal.GeoPts.SlopeToe.X;
            }
            else
            {
                breakPointLocal = wallStructureLocal.GeoPts.SlopeToe.X <= wallStructureLocal.GeoPts.GradeTop.X ? wallStructureLocal.GeoPts.GradeTop.X : wallStructureLocal.GeoPts.SlopeToe.X;
            }

            return breakPointLocal;
        }

        /// <summary>
        /// Finds break point0 for the failure plane area
        /// </summary>
        /// <returns>top of slope x or bottom back</returns>
        private double CalcBreakPt0(bool mse)
        {
            if (slopeAngle == 0)
            {
                return wallStructureLocal.GeoPts.ReinEndBottom.X;
            }
            else return wallStructureLocal.GeoPts.SlopeToe.X > wallStructureLocal.GeoPts.ReinEndBottom.X ? wallStructureLocal.GeoPts.SlopeToe.X - wallStructureLocal.GeoPts.ReinEndBottom.X : wallStructureLocal.GeoPts.ReinEndBottom.X;
        }

        /// <summary>
        /// Finds the point to break the lines at for the fp
        /// </summary>
        private double CalcBreakPt1()
        {
            double breakPointLocal = 0;
            if (slopeAngle == 0)
            {
                breakPointLocal = wallStructureLocal.GeoPts.SlopeOff.X;
            }
            else
            {
                // Check to see if the slope offset is less then the bottom back
                if (wallStructureLocal.GeoPts.SlopeOff.X >= wallStructureLocal.GeoPts.BottomBack.X)
                {
                    breakPointLocal = wallStructureLocal.GeoPts.SlopeOff.X;
                }
                else
                {
                    return wallStructureLocal.GeoPts.BottomBack.X;
                }
            }

            return breakPointLocal;
        }

        /// <summary>
        /// Finds the point to break the lines at for the fp
        /// </summary>
        private double CalcBreakPt1(bool mse)
        {
            var breakPointLocal = wallStructureLocal.GeoPts.ReinEndBottom.X + yDistance * Math.Tan(wallStructureLocal.Geometry.Batter);
            if (slopeAngle == 0)
            {
                return wallStructureLocal.GeoPts.SlopeToe.X <= wallStructureLocal.GeoPts.GradeTop.X ? wallStructureLocal.GeoPts.GradeTop.X : wallStructureLocal.GeoPts.SlopeToe.X;
            }
            else
            {
                return wallStructureLocal.GeoPts.SlopeOff.X >= breakPointLocal ? wallStructureLocal.GeoPts.SlopeOff.X : wallStructureLocal.GeoPts.SlopeOff.X;
            }
        }

        // The angle taking yBarMax.
        private double CalcBreakAngle0()
        {
            double breakPointLocal = 0;
            if (slopeAngle == 0)
            {
                breakPointLocal = 0;
            }
            else if (wallStructureLocal.GeoPts.SlopeToe.X <= wallStructureLocal.GeoPts.GradeTop.X)
            {
                breakPointLocal = Math.PI - fAlpha;
            }
            else if (wallStructureLocal.GeoPts.SlopeToe.X - wallStructureLocal.GeoPts.BottomBack.X <= 0)
            {
                // The toe lies behind the bottom back, so the run is reversed and the angle is
                // mirrored to π minus it. The result then stays measured from the same horizontal
                // direction.
                breakPointLocal = Math.Atan(
                    (wallStructureLocal.GeoPts.SlopeToe.Y - wallStructureLocal.GeoPts.BottomBack.Y) /
                    (wallStructureLocal.GeoPts.BottomBack.X - wallStructureLocal.GeoPts.SlopeToe.X));

                // If the bottom back is in front of the slope toe.
                breakPointLocal = (Math.PI - breakPointLocal);
            }
            else
            {
                breakPointLocal = Math.Atan((wallStructureLocal.GeoPts.SlopeToe.Y - wallStructureLocal.GeoPts.BottomBack.Y) / (wallStructureLocal.GeoPts.SlopeToe.X - wallStructureLocal.GeoPts.BottomBack.X));
            }

            return breakPointLocal;
        }

        // The angle taking yBarMax.
        private double CalcBreakAngle0(bool mse)
        {
            // MSE variant. A flat backfill gives π/2, so the offset band covers only rho > 90°,
            // while the slope band covers everything from breakAngle1 up to 90°.
            if (slopeAngle == 0)
            {
                return Math.PI / 2;
            }
            else if (wallStructureLocal.GeoPts.SlopeToe.X > wallStructureLocal.GeoPts.CalcReinEndBottom.X)
            {
                // A bottom-back elevation under 0.001 is treated as sitting at y = 0, so only the
                // toe's own height is used as the rise.
                return
                    wallStructureLocal.GeoPts.BottomBack.Y < 0.001
                        ? Math.Atan(wallStructureLocal.GeoPts.SlopeToe.Y / (wallStructureLocal.GeoPts.SlopeToe.X - wallStructureLocal.GeoPts.CalcReinEndBottom.X))
                        : Math.Atan((wallStructureLocal.GeoPts.SlopeToe.Y - wallStructureLocal.GeoPts.CalcReinEndBottom.Y) / (wallStructureLocal.GeoPts.SlopeToe.X - wallStructureLocal.GeoPts.CalcReinEndBottom.X));
            }
            else if (fAlpha >= (Math.PI / 2))
            {
                // For a face leaning back (fAlpha ≥ π/2), the vertical is reduced by the batter.
                return Math.PI / 2 - wallStructureLocal.Geometry.Batter;
            }
            else return Math.PI / 2;
        }

        // The angle taking slopeoff
        private double CalcBreakAngle1()
        {
            double breakPointLocal;

            // Angle of the line from the bottom back to the slope offset. A flat backfill gives 0,
            // so the top band never applies.
            if (slopeAngle == 0)
            {
                return 0;
            }
            else
            {
                // Check to see if the slope offset is less then the bottom back
                if (wallStructureLocal.GeoPts.SlopeOff.X >= wallStructureLocal.GeoPts.BottomBack.X)
                {
                    breakPointLocal = Math.Atan((wallStructureLocal.GeoPts.SlopeOff.Y - wallStructureLocal.GeoPts.BottomBack.Y) / (wallStructureLocal.GeoPts.SlopeOff.X - wallStructureLocal.GeoPts.BottomBack.X));
                }
                else
                {
                    // The offset lies in front of the bottom back, so π/2 is added to keep the
                    // angle past vertical.
                    breakPointLocal = Math.Atan((wallStructureLocal.GeoPts.SlopeOff.Y - wallStructureLocal.GeoPts.BottomBack.Y) / (wallStructureLocal.GeoPts.BottomBack.X - wallStructureLocal.GeoPts.SlopeOff.X)) + Math.PI / 2;
                }

                return breakPointLocal;
            }
        }

        // The angle taking slopeoff
        private double CalcBreakAngle1(bool mse)
        {
            // MSE variant. It returns π/2 for a flat backfill, and also when the slope offset is
            // in front of the reinforcement end.
            if (slopeAngle == 0)
            {
                return Math.PI / 2;
            }
            else
            {
                // Check to see if the slope offset is less then the bottom back
                if (wallStructureLocal.GeoPts.SlopeOff.X >= wallStructureLocal.GeoPts.CalcReinEndBottom.X)
                {
                    return Math.Atan((wallStructureLocal.GeoPts.SlopeOff.Y - wallStructureLocal.GeoPts.CalcReinEndBottom.Y) / (wallStructureLocal.GeoPts.SlopeOff.X - wallStructureLocal.GeoPts.CalcReinEndBottom.X));
                }
                else
                {
                    return Math.PI / 2;
                }
            }
        }

        /// <summary>
        /// Angle from the top of the dead-load embedment at the offset edge down to the bottom
        /// back. It is 0 when there is no embedment or when the embedment is deeper than yDistance.
        /// </summary>
        private double CalcBreakPointDeadLoad0()
        {
            if (wallStructureLocal.Geometry.DeadLoadEmbedment == 0)
            {
                return 0;
            }

            if (wallStructureLocal.Geometry.DeadLoadEmbedment > yDistance)
            {
                return 0;
            }
            else
            {
                double breakPointLocal = Math.Atan((yDistance - wallStructureLocal.Geometry.DeadLoadEmbedment) / (wallStructureLocal.GeoPts.DLOffset.X - wallStructureLocal.GeoPts.BottomBack.X));
                return breakPointLocal;
            }
        }

        /// <summary>
        /// Same as the offset version, but measured to the far edge (DLWidth) of the dead load.
        /// </summary>
        private double CalcBreakPointDeadLoad1()
        {
            if (wallStructureLocal.Geometry.DeadLoadEmbedment == 0)
            {
                return 0;
            }

            if (wallStructureLocal.Geometry.DeadLoadEmbedment > yDistance)
            {
                return 0;
            }
            else
            {
                double breakPointLocal = Math.Atan((yDistance - wallStructureLocal.Geometry.DeadLoadEmbedment) / (wallStructureLocal.GeoPts.DLWidth.X - wallStructureLocal.GeoPts.BottomBack.X));
                return breakPointLocal;
            }
        }

        /// <summary>
        /// External
        /// </summary>
        private double CalcBreakAngleDeadLoad0()
        {
            double breakPointLocal = 0;

            if (wallStructureLocal.GeoPts.DLOffset.Y <= wallStructureLocal.GeoPts.BottomBack.Y)
            {
                return 0;
            }

            // When the bottom back is at or below y = 0, the load's own elevation is the rise. The
            // run is taken as a positive distance on either side.
            if (wallStructureLocal.GeoPts.BottomBack.Y <= 0)
            {
                breakPointLocal = wallStructureLocal.GeoPts.DLOffset.X >= wallStructureLocal.GeoPts.BottomBack.X ? Math.Atan(wallStructureLocal.GeoPts.DLOffset.Y / (wallStructureLocal.GeoPts.DLOffset.X - wallStructureLocal.GeoPts.BottomBack.X)) : Math.Atan(wallStructureLocal.GeoPts.DLOffset.Y / (wallStructureLocal.GeoPts.BottomBack.X - wallStructureLocal.GeoPts.DLOffset.X));
            }
            else if (wallStructureLocal.GeoPts.BottomBack.X > wallStructureLocal.GeoPts.DLOffset.X)
            {
                breakPointLocal = Math.Atan((wallStructureLocal.GeoPts.DLOffset.Y - wallStructureLocal.GeoPts.BottomBack.Y) / (wallStructureLocal.GeoPts.BottomBack.X - wallStructureLocal.GeoPts.DLOffset.X));
            }
            else
            {
                breakPointLocal = Math.Atan((wallStructureLocal.GeoPts.DLOffset.Y - wallStructureLocal.GeoPts.BottomBack.Y) / (wallStructureLocal.GeoPts.DLOffset.X - wallStructureLocal.GeoPts.BottomBack.X));
            }

            return breakPointLocal;
        }

        /// <summary>
        /// External - MSE Walls
        /// </summary>
        private double CalcBreakAngleDeadLoad0(bool mse)
        {
            if (wallStructureLocal.GeoPts.DLOffset.Y <= wallStructureLocal.GeoPts.ReinEndBottom.Y)
            {
                return 0;
            }

            if (wallStructureLocal.GeoPts.DLOffset.X < wallStructureLocal.GeoPts.ReinEndBottom.X)
            {
                return Math.PI - fAlpha;
            }

            if (wallStructureLocal.GeoPts.CalcReinEndBottom.Y <= 0 && wallStructureLocal.GeoPts.DLOffset.X > wallStructureLocal.GeoPts.ReinEndBottom.X)
            {
                return Math.Atan(wallStructureLocal.GeoPts.DLOffset.Y / (wallStructureLocal.GeoPts.DLOffset.X - wallStructureLocal.GeoPts.CalcReinEndBottom.X));
            }

            return Math.Atan((wallStructureLocal.GeoPts.DLOffset.Y - wallStructureLocal.GeoPts.ReinEndBottom.Y) / (wallStructureLocal.GeoPts.DLOffset.X - wallStructureLocal.GeoPts.ReinEndBottom.X));
        }

        /// <summary>
        /// External
        /// </summary>
        private double CalcBreakAngleDeadLoad1()
        {
            double breakPointLocal = 0;

            if (wallStructureLocal.GeoPts.BottomBack.Y <= 0)
            {
                if (wallStructureLocal.GeoPts.DLWidth.X >= wallStructureLocal.GeoPts.BottomBack.X)
                    breakPointLocal = Math.Atan(wallStructureLocal.GeoPts.DLOffset.Y / (wallStructureLocal.GeoPts.DLWidth.X - wallStructureLocal.GeoPts.BottomBack.X));
                else
                {
                    breakPointLocal = Math.Atan(wallStructureLocal.GeoPts.DLOffset.Y / (wallStructureLocal.GeoPts.BottomBack.X - wallStructureLocal.GeoPts.DLWidth.X));
                }
            }
            else
            if (wallStructureLocal.GeoPts.DLWidth.X >= wallStructureLocal.GeoPts.BottomBack.X)
                breakPointLocal = Math.Atan((wallStructureLocal.GeoPts.DLOffset.Y - wallStructureLocal.GeoPts.BottomBack.Y) / (wallStructureLocal.GeoPts.DLWidth.X - wallStructureLocal.GeoPts.BottomBack.X));
            else
            {
                breakPointLocal = Math.Atan((wallStructureLocal.GeoPts.DLOffset.Y - wallStructureLocal.GeoPts.BottomBack.Y) / (wallStructureLocal.GeoPts.BottomBack.X - wallStructureLocal.GeoPts.DLWidth.X));
            }

            return breakPointLocal;
        }

        /// <summary>
        /// External - MSE Walls
        /// </summary>
        private double CalcBreakAngleDeadLoad1(bool mse)
        {
            if (wallStructureLocal.GeoPts.DLWidth.X < wallStructureLocal.GeoPts.ReinEndBottom.X || wallStructureLocal.GeoPts.DLOffset.Y - wallStructureLocal.GeoPts.ReinEndBottom.Y <= 0)
            {
                return Math.PI - fAlpha;
            }

            if (wallStructureLocal.GeoPts.CalcReinEndBottom.Y <= 0)
            {
                return Math.Atan((wallStructureLocal.GeoPts.DLOffset.Y - wallStructureLocal.GeoPts.ReinEndBottom.Y) / (wallStructureLocal.GeoPts.DLWidth.X - wallStructureLocal.GeoPts.CalcReinEndBottom.X));
            }

            return Math.Atan((wallStructureLocal.GeoPts.DLOffset.Y - wallStructureLocal.GeoPts.ReinEndBottom.Y) / (wallStructureLocal.GeoPts.DLWidth.X - wallStructureLocal.GeoPts.ReinEndBottom.X));
        }

        /// <summary>
        /// Determines the area of the failure plane that defines the trial wedge area enclosed by the
        /// heel of the structure and rho.
        /// </summary>
        /// <param name="breakPoint0">a double value that specifies the initial break point of the
        /// plane failure area.</param>
        /// <param name="rho">a double value that specifies the application angle of the resulting
        /// force. In the case of Bowles this is also the angle of the failure plane as seen in figure
        /// one under page (660).</param>
        /// <returns>area of the current section of the failure plane area.</returns>
        private double CalcAreaOffset(double breakPoint0, double rho)
        {
            if (Math.PI - fAlpha <= breakPoint0)
            {
                return 0;
            }

            double alpha1 = (Math.PI / 2) - rho - (fAlpha - (Math.PI / 2));
            double alpha2 = rho;
            double alpha3 = (Math.PI / 2) + (fAlpha - (Math.PI / 2));

            // The distance along the top line of the failure plane, line projected down from yDistance define this height.
            double lineZ = yDistance / Math.Cos(fAlpha - (Math.PI / 2));

            // Distance to intersection of failure plane line with back of wall as defined by the SinLaw.
            double lineX = lineZ * Math.Sin(alpha3) / Math.Sin(alpha2);

            // Distance to intersection of yDistance line and the failure plane line.
            double lineY = lineZ * Math.Sin(alpha1);

            // Area Calculation.
            if (0.5 * lineX * lineY < 0)
            {
                return 0;
            }

            return 0.5 * lineX * lineY;
        }

        /// <summary>
        /// Determines the area of the failure plane that defines the trial wedge area enclosed by the
        /// heel of the structure and rho.
        /// </summary>
        /// <param name="breakPt0">a double value that specifies the initial break point of the
        /// plane failure area.</param>
        /// <param name="rho">a double value that specifies the application angle of the resulting
        /// force. In the case of Bowles this is also the angle of the failure plane as seen in figure
        /// one under page (660).</param>
        /// <returns>area of the current section of the failure plane area.</returns>
        private double CalcAreaSlope(double breakPt0, double rho)
        {
            double alpha1 = breakPt0 - rho;
            double alpha2 = rho - slopeAngle;
            double alpha3 = (Math.PI / 2) + ((Math.PI / 2) - breakPt0) + slopeAngle;

            // The distance along the top line of the failure plane, line projected down from yDistance define this height.
            double lineZ = yDistance / Math.Cos((Math.PI / 2) - breakPt0);

            // Distance to intersection of failure plane line with back of wall as defined by the SinLaw.
            double lineX = lineZ * Math.Sin(alpha3) / Math.Sin(alpha2);

            // Distance to intersection of yDistance line and the failure plane line.
            double lineY = lineZ * Math.Sin(alpha1);

            // Area Calculation.
            if (0.5 * lineX * lineY < 0)
            {
                return 0;
            }

            return 0.5 * lineX * lineY;
        }

        /// <summary>
        /// Determines the area of the failure plane that defines the trial wedge area enclosed by the
        /// heel of the structure and rho.
        /// </summary>
        /// <param name="breakPt1">a double value that specifies the break angle between the slope
        /// and the top area of the failure plane.</param>
        /// <param name="rho">a double value that specifies the application angle of the resulting
        /// force. In the case of Bowles this is also the angle of the failure plane as seen in figure
        /// one under page (660).</param>
        /// <returns>area of the current section of the failure plane area.</returns>
        private double CalcAreaTop(double breakPt1, double rho)
        {
            // Top-band triangle. It exists only for planes flatter than the slope-offset break
            // angle. breakPt1 here is an angle, not a point.
            if (rho > breakPt1)
            {
                return 0;
            }

            double alpha1 = breakPt1 - rho;
            double lineZ;
            double lineZBreak;

            // The distances along the failure plane and along the break line, projected from the height at the top of the slope.
            if (GlobalVar.Gravity)
            {
                lineZ = (yDistance + (wallStructureLocal.GeoPts.SlopeOff.X - wallStructureLocal.GeoPts.SlopeToe.X) * Math.Tan(slopeAngle)) / Math.Sin(rho);
                lineZBreak = (yDistance + (wallStructureLocal.GeoPts.SlopeOff.X - wallStructureLocal.GeoPts.SlopeToe.X) * Math.Tan(slopeAngle)) / Math.Sin(breakPt1);
            }
            else
            {
                // In the MSE case the slope rise is added only when the slope offset lies behind
                // the reinforcement end. Otherwise the height is just yDistance.
                if (wallStructureLocal.GeoPts.SlopeOff.X > (wallStructureLocal.GeoPts.CalcReinEndBottom.X))
                {
                    lineZ = (yDistance + (wallStructureLocal.GeoPts.SlopeOff.X - wallStructureLocal.GeoPts.CalcReinEndBottom.X) * Math.Tan(slopeAngle)) / Math.Sin(rho);
                    lineZBreak = (yDistance + (wallStructureLocal.GeoPts.SlopeOff.X - wallStructureLocal.GeoPts.CalcReinEndBottom.X) * Math.Tan(slopeAngle)) / Math.Sin(breakPt1);
                }
                else
                {
                    lineZ = (yDistance) / Math.Sin(rho);
                    lineZBreak = (yDistance) / Math.Sin(breakPt1);
                }
            }

            // Height of the triangle measured from the failure plane line.
            double lineY = lineZBreak * Math.Sin(alpha1);

            // Area Calculation.
            return 0.5 * lineZ * lineY;
        }

        /// <summary>
        /// Determines the area of the failure plane that defines the trial wedge area enclosed by the
        /// heel of the structure and rho.
        /// </summary>
        /// <param name="external">a boolean variable that specifies whether or not the computations are for the external case. Setting this to False will result in the internal case.</param>
        /// <returns>area of the current section of the failure plane area.</returns>
        private double CalcArea(bool external)
        {
            double areaO;
            double areaS;
            double areaT;

            double areaLocal = 0;

            // The gravity path applies to gravity walls and to every internal wedge, both read
            // from the global flag.
            if ((GlobalVar.Gravity) || (!external))
            {
                breakPt0 = CalcBreakPt0();
                breakPt1 = CalcBreakPt1();

                breakAngle0 = CalcBreakAngle0();
                breakAngle1 = CalcBreakAngle1();

                if (breakAngle1 > breakAngle0)
                {
                    breakAngle1 = breakAngle0;
                }

                if (rho > breakAngle0)
                {
                    areaO = CalcAreaOffset(breakAngle0, rho);
                    areaS = 0;
                    areaT = 0;
                }
                else if (rho > breakAngle1)
                {
                    areaO = CalcAreaOffset(breakAngle0, breakAngle0);
                    areaS = CalcAreaSlope(breakAngle0, rho);
                    areaT = 0;
                }
                else
                {
                    areaO = CalcAreaOffset(breakAngle0, breakAngle0);
                    areaS = CalcAreaSlope(breakAngle0, breakAngle1);
                    areaT = CalcAreaTop(breakAngle1, rho);
                }

                areaLocal = areaO + areaS + areaT;
            }
            //external and gravity == false
            else
            {
                breakPt0 = CalcBreakPt0(true);
                breakPt1 = CalcBreakPt1(true);

                breakAngle0 = CalcBreakAngle0(true);
                breakAngle1 = CalcBreakAngle1(true);

                // The MSE path does not clamp breakAngle1 to breakAngle0 again. The constructor
                // clamp is overwritten by the reassignment just above.
                if (rho > breakAngle0)
                {
                    areaO = CalcAreaOffset(breakAngle0, rho);
                    areaS = 0;
                    areaT = 0;
                }
                else if (rho > breakAngle1)
                {
                    areaO = CalcAreaOffset(breakAngle0, breakAngle0);
                    areaS = CalcAreaSlope(breakAngle0, rho);
                    areaT = 0;
                }
                else
                {
                    areaO = CalcAreaOffset(breakAngle0, breakAngle0);
                    areaS = CalcAreaSlope(breakAngle0, breakAngle1);
                    areaT = CalcAreaTop(breakAngle1, rho);
                }
                areaLocal = areaO + areaS + areaT;
            }

            return areaLocal;
        }

        /// <summary>
        /// Calculates the length of the load on the failure plane for the offset portion of the failure plane.
        /// </summary>
        /// <param name="external">a boolean variable that specifies whether or not the computations are for the external case. Setting this to False will result in the internal case.</param>
        /// <param name="offset">a double variable that specifies the offset of the load of characteristics provided.</param>
        /// <param name="loadWidth">a double variable that specifies the width of the load of the provided characteristics.</param>
        /// <param name="breakPt0">a double variable that specifies the break angle between the wedge enclosed by the
        /// heel of the structure and the wedge enclosed by the broken back of the heel.</param>
        /// <returns>the length of the load on the failure plane for the portion of the failure plane projecting up from the heel of the structure.</returns>
        private double CalcLenSurchargeOffset(bool external, double offset, double loadWidth, double breakPt0)
        {
            if (external)
            {
                double tempLength;
                if (Gravity)
                {
                    if (sectionLocal.VertInterface && loadWidth < wallStructureLocal.GeoPts.BottomBack.X)
                    {
                        return 0;
                    }

                    if (offset >= FPLinesExtLocal.X)
                    {
                        return 0;
                    }

                    if (offset >= wallStructureLocal.GeoPts.SlopeToe.X)
                    {
                        return 0;
                    }

                    if (loadWidth > FPLinesExtLocal.X && FPLinesExtLocal.X >= wallStructureLocal.GeoPts.SlopeToe.X)
                    {
                        tempLength = wallStructureLocal.GeoPts.SlopeToe.X - offset;
                        return tempLength;
                    }
                    else
                    {
                        tempLength = FPLinesExtLocal.X - offset;
                        return tempLength;
                    }
                }
                //not gravity
                else
                {
                    // x of the reinforcement end at the height yDistance, pushed back by the
                    // batter. Example: ReinEndBottom.X = 10, yDistance = 20, Batter = 0.1 rad
                    // gives 10 + 20·tan(0.1) ≈ 12.01.
                    double unlocalizedXValue = wallStructureLocal.GeoPts.ReinEndBottom.X + yDistance * Math.Tan(wallStructureLocal.Geometry.Batter);

                    if (offset >= FPLinesExtLocal.X)
                    {
                        return 0;
                    }
                    else if (offset >= wallStructureLocal.GeoPts.SlopeToe.X)
                    {
                        return 0;
                    }
                    else if (loadWidth < unlocalizedXValue)
                    {
                        return 0;
                    }
                    else if (loadWidth > FPLinesExtLocal.X)
                    {
                        return breakPt0 - offset;
                    }
                    return loadWidth - offset;
                }
            }
            else if (offset >= FPLinesIntLocal.X)
            {
                return 0;
            }
            else if (offset >= wallStructureLocal.GeoPts.SlopeToe.X)
            {
                return 0;
            }
            else if (loadWidth > FPLinesIntLocal.X)
            {
                return breakPt0 - offset;
            }
            else return FPLinesIntLocal.X - offset;
        }

        /// <summary>
        /// Calculates the length of the load on the failure plane for the slope area of the failure plane.
        /// </summary>
        /// <param name="external">a boolean variable that specifies whether or not the computations are for the external case. Setting this to False will result in the internal case.</param>
        /// <param name="offset">a double variable that specifies the offset of the load of characteristics provided.</param>
        /// <param name="loadWidth">a double variable that specifies the width of the load of the provided characteristics.</param>
        /// <param name="breakPt0">a double variable that specifies the break angle between the wedge enclosed by the
        /// heel of the structure and the wedge enclosed by the broken back of the heel.</param>
        /// <param name="breakPt1">a double variable that specifies the break angle between the face of the wedge.</param>
        /// <returns>the length of the load on the failure plane for the portion of the failure plane along the slope of the reinforced soil mass.</returns>
        private double CalcLenSurchargeSlope(bool external, double offset, double loadWidth, double breakPt0, double breakPt1)
        {
            double unlocalizedXValue;

            if (external)
            {
                double containedOffsetLength = offset;
                if (!Gravity)
                {
                    unlocalizedXValue = wallStructureLocal.GeoPts.ReinEndBottom.X + yDistance * Math.Tan(wallStructureLocal.Geometry.Batter);

                    // For non-gravity walls, any part of the load in front of the reinforcement
                    // end at the height yDistance is dropped. The start is moved up to that x.
                    if (offset < unlocalizedXValue)
                    {
                        containedOffsetLength = unlocalizedXValue;
                    }

                    if (loadWidth <= unlocalizedXValue)
                    {
                        return 0;
                    }
                }

                //Slope Intercepts before or around offset, no load.
                if ((containedOffsetLength > FPLinesExtLocal.X) || (containedOffsetLength > breakPt1) || (loadWidth < breakPt0))
                {
                    return 0;
                }

                //Load starts before slope
                if (containedOffsetLength <= breakPt0 && loadWidth > FPLinesExtLocal.X)
                {
                    if (FPLinesExtLocal.X > breakPt1)
                    {
                        return breakPt1 - breakPt0;
                    }
                    if (FPLinesExtLocal.X < breakPt0)
                    {
                        return 0;
                    }
                    return FPLinesExtLocal.X - breakPt0;
                }

                //Offset and load off of the slope
                if (containedOffsetLength > breakPt0 && loadWidth > FPLinesExtLocal.X)
                {
                    if (FPLinesExtLocal.X > breakPt1)
                    {
                        return breakPt1 - containedOffsetLength;
                    }
                    return FPLinesExtLocal.X - containedOffsetLength;
                }

                if (loadWidth >= breakPt1)
                {
                    //Load up the slope and across the Top
                    if (containedOffsetLength <= breakPt0 && FPLinesExtLocal.X >= breakPt1) { return breakPt1 - breakPt0; }
                    //Load into offset intercept between fp and the top of the wall.
                    if (containedOffsetLength >= breakPt0 && FPLinesExtLocal.X >= breakPt1) { return breakPt1 - containedOffsetLength; }
                    //Load within slope.
                    if (containedOffsetLength > breakPt0 && FPLinesExtLocal.X < breakPt1) { return FPLinesExtLocal.X - containedOffsetLength; }
                }
                else if (FPLinesExtLocal.X > loadWidth)
                {
                    return loadWidth - containedOffsetLength;
                }
                return FPLinesExtLocal.X - containedOffsetLength;
            }

            //Internal
            if (offset > FPLinesIntLocal.X) { return 0; }
            if (offset > breakPt1) { return 0; }
            if (loadWidth < breakPt0) { return 0; }

            //Load starts before slope
            if (offset <= breakPt0 && loadWidth > FPLinesIntLocal.X)
            {
                if (FPLinesIntLocal.X > breakPt1)
                {
                    return breakPt1 - breakPt0;
                }

                return FPLinesIntLocal.X - breakPt0;
            }

            if (loadWidth >= breakPt1)
            {
                //Load up the slope and across the Top
                if (offset <= breakPt0 && FPLinesIntLocal.X >= breakPt1) { return breakPt1 - breakPt0; }
                if (offset > breakPt0 && FPLinesIntLocal.X >= breakPt1) { return breakPt1 - offset; }
                if (offset > breakPt0 && FPLinesIntLocal.X < breakPt1) { return FPLinesIntLocal.X - offset; }
            }
            if (offset >= breakPt0)
            {
                if (FPLinesIntLocal.X < breakPt1)
                {
                    return ((FPLinesIntLocal.X >= loadWidth) ? loadWidth : FPLinesIntLocal.X) - offset;
                }
                if (FPLinesIntLocal.X >= breakPt1)
                {
                    return breakPt1 - offset;
                }
            }

            return 0;
        }

        /// <summary>
        /// Calculates the length of the load on the failure plane for the top area of the failure plane.
        /// </summary>
        /// <param name="external">a boolean variable that specifies whether or not the computations are for the external case. Setting this to False will result in the internal case.</param>
        /// <param name="offset">a double variable that specifies the offset of the load of characteristics provided.</param>
        /// <param name="loadWidth">a double variable that specifies the width of the load of the provided characteristics.</param>
        /// <param name="breakPt1">a double variable that specifies the break angle between the face of the wedge.</param>
        /// <returns>the length of the load on the failure plane for the top area of the failure plane.</returns>
        private double CalcLenSurchargeTop(bool external, double offset, double loadWidth, double breakPt1)
        {
            double containedOffsetLength = offset;
            double tempLength;

            //Find the Length of the Overlap. For a surcharge on the failure plane that exists around the top of the slope.
            if (!Gravity)
            {
                //For External Non Gravity
                if (external)
                {
                    if (offset < wallStructureLocal.GeoPts.ReinEndBottom.X)
                    {
                        containedOffsetLength = wallStructureLocal.GeoPts.ReinEndBottom.X;
                    }
                }
            }

            if (external)
            {
                if (FPLinesExtLocal.X <= containedOffsetLength)
                {
                    return 0;
                }

                if (FPLinesExtLocal.X <= this.breakPt1)
                {
                    return 0;
                }

                if (loadWidth < breakPt1)
                {
                    return 0;
                }

                // Over the slope?
                if (containedOffsetLength <= breakPt1 && loadWidth >= FPLinesExtLocal.X)
                {
                    // Calc for top area

                    tempLength = FPLinesExtLocal.X - this.breakPt1;
                    return tempLength;
                }
                //Load is all on the slope
                if (containedOffsetLength > breakPt1 && loadWidth > FPLinesExtLocal.X)
                {
                    // Calc for top area
                    tempLength = FPLinesExtLocal.X - containedOffsetLength;
                    return tempLength;
                }
                //load loads into the slope
                if (loadWidth < FPLinesExtLocal.X && containedOffsetLength < breakPt1)
                {
                    tempLength = loadWidth - breakPt1;
                    return tempLength;
                }
                tempLength = loadWidth - offset;
                return tempLength;
            }

            //Internal
            if (loadWidth < breakPt1)
            {
                return 0;
            }

            if (FPLinesIntLocal.X <= breakPt1)
            {
                //No length, internal F/P ends before breakpoint.
                return 0;
            }

            if (containedOffsetLength <= breakPt1 && loadWidth >= FPLinesIntLocal.X)
            {
                //Load covers all of the Top.
                tempLength = FPLinesIntLocal.X - breakPt1;
                return tempLength;
            }

            //Load is all on the slope
            if (containedOffsetLength > breakPt1 && loadWidth > FPLinesIntLocal.X)
            {
                return (FPLinesIntLocal.X - offset < 0) ? 0 : FPLinesIntLocal.X - offset;
            }

            //load loads into the slope
            if (loadWidth < FPLinesIntLocal.X && offset < breakPt1)
            {
                tempLength = loadWidth - breakPt1;
                return tempLength;
            }
            tempLength = loadWidth - containedOffsetLength;

            return tempLength;
        }

        /// <summary>
        /// Calculates the load on the failure plane as defined by the offset width and the angles that create the polygon area of failure.
        /// </summary>
        /// <param name="external">a boolean variable that specifies whether or not the computations are for the external case. Setting this to False will result in the internal case.</param>
        /// <param name="offset">a double variable that specifies the offset of the load of characteristics provided.</param>
        /// <param name="loadWidth">a double variable that specifies the width of the load of the provided characteristics.</param>
        /// <param name="breakPt0">a double variable that specifies the break angle between the wedge enclosed by the
        /// heel of the structure and the wedge enclosed by the broken back of the heel.</param>
        /// <param name="breakPt1">a double variable that specifies the break angle between the face of the wedge.</param>
        /// <returns>the length of the load on the failure plane for the provided information.</returns>
        private double CalcSurchargeLength(bool external, double offset, double loadWidth, double breakPt0, double breakPt1, double rho)
        {
            if (sectionLocal.VertInterface && offset < wallStructureLocal.GeoPts.BottomBack.X)
            {
                offset = wallStructureLocal.GeoPts.BottomBack.X;
            }

            //If in the internal zone of analysis, this value is 0.
            if (!external)
            {
                return 0;
            }

            if (!Gravity)
            {
                return 0;
            }

            double areaO = CalcLenSurchargeOffset(true, offset, loadWidth, breakPt0); ;
            double areaS = CalcLenSurchargeSlope(true, offset, loadWidth, breakPt0, breakPt1);
            double areaT = CalcLenSurchargeTop(true, offset, loadWidth, breakPt1);

            var lenSurchargeLocal = areaO + areaS + areaT;
            return lenSurchargeLocal;
        }

        /// <summary>
        /// Calculates the length of the load on the failure plane as defined by the offset width and the angles that create the polygon area of failure.
        /// </summary>
        /// <remarks>This method takes no passed in variables, as it uses global variables to determine what characteristics to base it's lengths off of initially.</remarks>
        /// <returns>the length of the failure plane based on the current choices to the load characteristics.</returns>
        private double CalcLength()
        {
            double localLength = 0;
            if (FZoneInternalLocal)
            {
                if (FPLinesIntLocal.X <= 0)
                {
                    return -100;
                }

                if (wallStructureLocal.Geometry.SlopeAngle > 0 && FPLinesIntLocal.X > breakPt1)
                {
                    // With a sloped backfill and an intercept beyond the slope offset, the length
                    // is breakPt0, plus the horizontal run of the slope, plus the top segment past
                    // breakPt1.
                    return breakPt0 + (wallStructureLocal.GeoPts.SlopeOff.X - wallStructureLocal.GeoPts.SlopeToe.X) + FPLinesIntLocal.X - breakPt1;
                }
                else if (FPLinesIntLocal.X > breakPt0)
                {
                    return breakPt0 - wallStructureLocal.GeoPts.GradeZeroPt.X + (FPLinesIntLocal.X - breakPt0);
                }

                return breakPt0 - wallStructureLocal.GeoPts.GradeZeroPt.X;
            }

            //VerticalWall Change
            double unlocalizedXValue = wallStructureLocal.GeoPts.ReinEndBottom.X;
            if (GlobalVar.Gravity)
            {
                if (FPLinesExtLocal.X > 0)
                {
                    localLength = FPLinesExtLocal.X - wallStructureLocal.GeoPts.GradeTop.X;
                }
                else
                {
                    localLength = -100;
                }
            }
            else
            {
                // Non-gravity length is measured from the reinforcement end and clamped at 0. It
                // never returns the sentinel, but a 0 still zeroes the surcharge forces.
                double tempPaext = (FPLinesExtLocal.X - unlocalizedXValue) > 0 ? FPLinesExtLocal.X - unlocalizedXValue : 0;
                localLength = tempPaext;
            }

            return localLength;
        }

        /// <summary>
        /// Caclulates the live loads on each type of surcharge for the failure plane.
        /// </summary>
        /// <remarks>Live load is the alignment of the FHWA's vehicle over a wall.</remarks>
        /// <param name="external">a boolean variable that specifies whether or not the computations are for the external case. Setting this to False will result in the internal case.</param>
        /// <param name="load">a double variable that specifies the value of the load for this calculation.</param>
        /// <param name="offset">a double variable that specifies the offset of the load of characteristics provided.</param>
        /// <param name="slopeOffset">a double variable that specifies the width of the load of the provided characteristics.</param>
        /// <returns>the calculated value of the live load based on whether or not this problem is locked by Module or not.</returns>
        private double CalcLiveLoads(bool external, double load, double offset, double slopeOffset)
        {
            double length;

            if (external)
            {
                if (Gravity)
                {
                    length = CalcSurchargeLength(true, offset, slopeOffset, breakPt0, breakPt1, rho);
                    return length * load;
                }

                double unlocalizedXValue = wallStructureLocal.GeoPts.ReinEndBottom.X + yDistance * Math.Tan(wallStructureLocal.Geometry.Batter);

                if (slopeOffset < unlocalizedXValue || offset > FPLinesExtLocal.X)
                {
                    return 0;
                }

                if (FPLinesExtLocal.X < unlocalizedXValue)
                {
                    return 0;
                }

                if (slopeOffset > FPLinesExtLocal.X)
                {
                    if (offset < unlocalizedXValue)
                    {
                        length = FPLinesExtLocal.X - unlocalizedXValue;
                        return length * load;
                    }
                    length = FPLinesExtLocal.X - offset;
                    return length * load;
                }

                if (offset < unlocalizedXValue)
                {
                    length = slopeOffset - unlocalizedXValue;
                    return length * load;
                }

                // The strip lies wholly behind the reinforcement end. It is clipped at the
                // intercept when the intercept falls inside it.
                length = FPLinesExtLocal.X >= slopeOffset ? slopeOffset - offset : FPLinesExtLocal.X - offset;
                return length * load;
            }

            //Internal
            if (offset > FPLinesIntLocal.X)
            {
                return 0;
            }
            if (slopeOffset > FPLinesIntLocal.X)
            {
                length = FPLinesIntLocal.X - offset;
                return length * load;
            }
            length = slopeOffset - offset;
            return length * load;
        }

        /// <summary>
        /// Calculates Live Load 1 based on the external boolean value.
        /// </summary>
        /// <param name="external">a boolean variable that specifies whether or not the computations are for the external case. Setting this to False will result in the internal case.</param>
        /// <returns>the calculated value of the live load.</returns>
        private double CalcLiveLoad(bool external)
        {
            double lenLiveLoadLocal = 0;
            lenLiveLoadLocal = CalcLiveLoads(external, wallStructureLocal.Geometry.LiveLoad, wallStructureLocal.GeoPts.LLOffset.X, wallStructureLocal.GeoPts.LLWidth.X);
            return lenLiveLoadLocal;
        }

        /// <summary>
        /// Calculates the dead load on the failure plane for the given parameters.
        /// </summary>
        /// <param name="external">a boolean variable that specifies whether or not the
        /// computations are for the external case. Setting this to False will result
        /// in the internal case.</param>
        /// <param name="rho">a double value that specifies the application angle of the
        /// resulting force. In the case of Bowles this is also the angle of the failure
        /// plane as seen in figure one under page (660).</param>
        /// <returns>the dead load reaction force only if the break point is greater than or
        /// equal to that of the value of breakAngleDeadLoad0.</returns>
        private double CalcDeadLoad(bool external, double rho)
        {
            double length = 0;

            if (rho > breakAngleDeadLoad0)
            {
                return 0;
            }

            // Calculates the height of the wall embedment
            double hEmbedment = wallStructureLocal.Geometry.Ht - wallStructureLocal.Geometry.DesignHt > 0 ? wallStructureLocal.Geometry.Ht - wallStructureLocal.Geometry.DesignHt : 0;
            double dLMag = 0;

            if (external)
            {
                // Gravity
                if (Gravity)
                {
                    // NO DEAD LOAD EMBEDMENT
                    if (wallStructureLocal.Geometry.DeadLoadEmbedment == 0)
                    {
                        // GRAVITY, NO DL EMBEDMENT, EXTERNAL, NO MSE
                        double xInter = CalcLenSurchargeOffset(true, wallStructureLocal.GeoPts.DLOffset.X, wallStructureLocal.GeoPts.DLWidth.X, breakPt0);
                        double slopeInter = CalcLenSurchargeSlope(true, wallStructureLocal.GeoPts.DLOffset.X, wallStructureLocal.GeoPts.DLWidth.X, breakPt0, breakPt1);
                        double topInter = CalcLenSurchargeTop(true, wallStructureLocal.GeoPts.DLOffset.X, wallStructureLocal.GeoPts.DLWidth.X, breakPt1);
                        length = xInter + slopeInter + topInter;
                        return length * wallStructureLocal.Geometry.DeadLoad;
                    }

                    // DEAD LOAD EMBEDMENT
                    double distToFtng = sectionLocal.VertInterface ? 0 : wallStructureLocal.GeoPts.DLOffset.X - wallStructureLocal.GeoPts.BottomBack.X;

                    // GRAVITY, DEAD LOAD EMBEDMENT, EXTERNAL
                    double vertHeight = wallStructureLocal.GeoPts.DLOffset.Y - wallStructureLocal.GeoPts.BottomBack.Y;
                    double xdlIncrIntLoc = vertHeight / Math.Tan(rho);
                    double dlIncrLocal = xdlIncrIntLoc;

                    // Planes flatter than breakAngleDeadLoad1 pass behind the whole footing, so
                    // the full width DLWidth − DLOffset is loaded when the load is above the
                    // bottom back.
                    if (rho < breakAngleDeadLoad1)
                    {
                        if (vertHeight > 0)
                            length = wallStructureLocal.GeoPts.DLWidth.X - wallStructureLocal.GeoPts.DLOffset.X;
                        else
                            length = 0;
                        return length * wallStructureLocal.Geometry.DeadLoad;
                    }
                    else if (xdlIncrIntLoc >= wallStructureLocal.GeoPts.DLWidth.X - wallStructureLocal.GeoPts.BottomBack.X)
                    {
                        dlIncrLocal = wallStructureLocal.GeoPts.DLWidth.X - wallStructureLocal.GeoPts.BottomBack.X;

                        double aui = Math.Sqrt(Util.Square(vertHeight) + Util.Square(distToFtng));
                        double au2 = Math.Sqrt(Util.Square(vertHeight) + Util.Square(dlIncrLocal));
                        double au3 = breakAngleDeadLoad0 - this.rho;
                        length = Math.Sqrt(Util.Square(aui) + Util.Square(au2) - 2 * aui * au2 * Math.Cos(au3));
                        return length * wallStructureLocal.Geometry.DeadLoad;
                    }
                    else
                    {
                        //GRAVITY, DEAD LOAD EMBEDMENT, EXTERNAL, DL WIDTH GREATER THAN FTNG
                        double aui = Math.Sqrt(Util.Square(vertHeight) + Util.Square(distToFtng));
                        double au2 = Math.Sqrt(Util.Square(vertHeight) + Util.Square(dlIncrLocal));
                        double au3 = breakAngleDeadLoad0 - this.rho;
                        // A non-positive included angle leaves length at 0. A negative cosine side
                        // would otherwise be measured in the wrong sense.
                        if (au3 > 0)
                        {
                            length = Math.Sqrt(Util.Square(aui) + Util.Square(au2) - 2 * aui * au2 * Math.Cos(au3));
                        }
                        return length * wallStructureLocal.Geometry.DeadLoad;
                    }
                }

                //MSE Walls
                // No dead load embedment and exit
                if (wallStructureLocal.GeoPts.DLOffset.Y <= hEmbedment)
                {
                    return 0;
                }

                if (wallStructureLocal.GeoPts.DLWidth.X <= wallStructureLocal.GeoPts.ReinEndBottom.X)
                {
                    return 0;
                }

                // The plane passes between the load's near and far edges. The triangle is closed
                // at the plane's own crossing, aui / tan(rho).
                if (rho > breakAngleDeadLoad1)
                {
                    // NO BACK ETA FOR DL FTR
                    double aui = wallStructureLocal.GeoPts.DLOffset.Y - hEmbedment;

                    dLMag = (wallStructureLocal.GeoPts.DLOffset.X - wallStructureLocal.GeoPts.ReinEndBottom.X) > 0 ? wallStructureLocal.GeoPts.DLOffset.X - wallStructureLocal.GeoPts.ReinEndBottom.X : 0;
                    double xdlIncrIntLoc = aui / Math.Tan(rho);
                    double au2 = xdlIncrIntLoc;
                    double au3 = Math.Sqrt(Util.Square(aui) + Util.Square(dLMag));
                    double au4 = Math.Sqrt(Util.Square(aui) + Util.Square(au2));
                    double au5 = breakAngleDeadLoad0 - rho;
                    length = Math.Sqrt(Util.Square(au3) + Util.Square(au4) - 2 * au3 * au4 * Math.Cos(au5));
                    return length * wallStructureLocal.Geometry.DeadLoad;
                }

                //Dead Load is behind the Wall, FOUR CURVES TO TAKE CARE OF

                double auExt = wallStructureLocal.GeoPts.DLOffset.Y - hEmbedment;
                dLMag = wallStructureLocal.GeoPts.DLOffset.X - wallStructureLocal.GeoPts.ReinEndBottom.X > 0 ? wallStructureLocal.GeoPts.DLOffset.X - wallStructureLocal.GeoPts.ReinEndBottom.X : 0;

                double au2Ext = wallStructureLocal.GeoPts.DLWidth.X < wallStructureLocal.GeoPts.ReinEndBottom.X ? wallStructureLocal.GeoPts.ReinEndBottom.X : wallStructureLocal.GeoPts.DLWidth.X - wallStructureLocal.GeoPts.ReinEndBottom.X;

                double au3Ext = Math.Sqrt(Util.Square(auExt) + Util.Square(dLMag));
                double au4Ext = Math.Sqrt(Util.Square(auExt) + Util.Square(au2Ext));
                double au5Ext = breakAngleDeadLoad0 - breakAngleDeadLoad1;
                length = Math.Sqrt(
                    Util.Square(au3Ext) + Util.Square(au4Ext) -
                    2 * au3Ext * au4Ext * Math.Cos(au5Ext));

                return length * wallStructureLocal.Geometry.DeadLoad;
            }

            // Internal Seismic
            if (wallStructureLocal.GeoPts.DLOffset.Y <= hEmbedment)
            {
                return 0;
            }

            // MSE WALLS, INTERNAL, DL EMBEDMENT ZERO
            if (wallStructureLocal.Geometry.DeadLoadEmbedment == 0)
            {
                // MSE WALLS, INTERNAL, DEAD LAOD EMBEDMENT = 0

                // Offset 1
                double xInter = CalcLenSurchargeOffset(false, wallStructureLocal.GeoPts.DLOffset.X, wallStructureLocal.GeoPts.DLWidth.X, breakPt0);
                double slopeInter = CalcLenSurchargeSlope(false, wallStructureLocal.GeoPts.DLOffset.X, wallStructureLocal.GeoPts.DLWidth.X, breakPt0, breakPt1);
                double topInter = CalcLenSurchargeTop(false, wallStructureLocal.GeoPts.DLOffset.X, wallStructureLocal.GeoPts.DLWidth.X, breakPt1);
                length = xInter + slopeInter + topInter;

                return length * wallStructureLocal.Geometry.DeadLoad;
            }

            // MSE WALLS, DL EMBEDMENT > 0

            if (rho > breakAngleDeadLoad0)
                return 0;

            if (rho >= breakAngleDeadLoad1)
            {
                // Uses the back slope as a straight line to the top of the fill.

                double aui = wallStructureLocal.GeoPts.DLOffset.Y - (float)hEmbedment;
                dLMag = wallStructureLocal.GeoPts.DLOffset.X - wallStructureLocal.GeoPts.BottomBack.X;

                double au2 = aui / Math.Tan(rho);
                double au3 = au2 - wallStructureLocal.GeoPts.BottomBack.X;

                double au4 = Math.Sqrt(Util.Square(aui) + Util.Square(dLMag));
                double au5 = Math.Sqrt(Util.Square(aui) + Util.Square(au3));
                // The included angle here is rho − breakAngleDeadLoad0, the reverse sign of the
                // external branch. Math.Cos is even, so the length does not change.
                double au6 = rho - breakAngleDeadLoad0;

                length = Math.Sqrt(Util.Square(au4) + Util.Square(au5) - 2 * au4 * au5 * Math.Cos(au6));
                return length * wallStructureLocal.Geometry.DeadLoad;
            }

            // Dead Load is behind the Wall, FOUR CURVES TO TAKE CARE OF
            // Uses the back slope as a straight line to the top of the fill.

            // BEGIN SOLUTION
            double auLocal = wallStructureLocal.GeoPts.DLOffset.Y - (float)hEmbedment;

            dLMag = wallStructureLocal.GeoPts.DLOffset.X - wallStructureLocal.GeoPts.BottomBack.X;
            double au2Local = wallStructureLocal.GeoPts.DLWidth.X - wallStructureLocal.GeoPts.BottomBack.X;

            double au3Local = Math.Sqrt(Util.Square(auLocal) + Util.Square(dLMag));
            double au4Local = Math.Sqrt(Util.Square(auLocal) + Util.Square(au2Local));
            double au5Local = breakAngleDeadLoad0 - breakAngleDeadLoad1;
            length = Math.Sqrt(Util.Square(au3Local) + Util.Square(au4Local) - 2 * au3Local * au4Local * Math.Cos(au5Local));

            return length * wallStructureLocal.Geometry.DeadLoad;
        }

        /// <summary>
        /// Calculates Live Load 2 based on the external boolean value.
        /// </summary>
        /// <param name="external">a boolean variable that specifies whether or not the
        /// computations are for the external case. Setting this to False will result
        /// in the internal case.</param>
        /// <returns>the calculated value of the live load.</returns>
        private double CalcLiveLoad2(bool external)
        {
            return CalcLiveLoads(external, wallStructureLocal.Geometry.LiveLoad2,
                wallStructureLocal.GeoPts.LL2Offset.X, wallStructureLocal.GeoPts.LL2Width.X);
        }

        /// <summary>
        /// Calculates the load on the failure plane of the generalized surcharge within the global values
        /// provided on page 22 of the Danish University Report on Retaining Structures, 3 2002. Chapter one
        /// and two go over the base of the formulas.
        /// </summary>
        /// <param name="external">a boolean variable that specifies whether or not the
        /// computations are for the external case. Setting this to False will result
        /// in the internal case.</param>
        /// <param name="breakPt0">a double variable that specifies the break angle between the wedge enclosed by the
        /// heel of the structure and the wedge enclosed by the broken back of the heel.</param>
        /// <param name="breakPt1">a double variable that specifies the break angle between the face of the wedge.</param>
        /// <returns>the force reaction based on area value with the uniform area load.</returns>
        private double CalcUniformLoad(bool external, double breakPt0, double breakPt1, double rho)
        {
            double areaUni = 0, areaUni2 = 0, areaUni3 = 0;

            if (external)
            {
                //Finding the areaLoad on each section of the Failure Plane, then summing them together.
                if (Gravity)
                {
                    double xInter = 0;
                    double incr = 0;
                    double areaIncr = 0;
                    xInter = CalcLenSurchargeOffset(true, wallStructureLocal.GeoPts.UniformOffset.X, wallStructureLocal.GeoPts.UniformWidth.X, breakPt0);
                    incr = CalcLenSurchargeSlope(true, wallStructureLocal.GeoPts.UniformOffset.X, wallStructureLocal.GeoPts.UniformWidth.X, breakPt0, breakPt1);
                    areaIncr = CalcLenSurchargeTop(true, wallStructureLocal.GeoPts.UniformOffset.X, wallStructureLocal.GeoPts.UniformWidth.X, breakPt1);

                    xInter = xInter + CalcLenSurchargeOffset(true, wallStructureLocal.GeoPts.UniformOffset2.X, wallStructureLocal.GeoPts.UniformWidth2.X, breakPt0);
                    incr = incr + CalcLenSurchargeSlope(true, wallStructureLocal.GeoPts.UniformOffset2.X, wallStructureLocal.GeoPts.UniformWidth2.X, breakPt0, breakPt1);
                    areaIncr = areaIncr + CalcLenSurchargeTop(true, wallStructureLocal.GeoPts.UniformOffset2.X, wallStructureLocal.GeoPts.UniformWidth2.X, breakPt1);

                    xInter = xInter + CalcLenSurchargeOffset(true, wallStructureLocal.GeoPts.UniformOffset3.X, wallStructureLocal.GeoPts.UniformWidth3.X, breakPt0);
                    incr = incr + CalcLenSurchargeSlope(true, wallStructureLocal.GeoPts.UniformOffset3.X, wallStructureLocal.GeoPts.UniformWidth3.X, breakPt0, breakPt1);
                    areaIncr = areaIncr + CalcLenSurchargeTop(true, wallStructureLocal.GeoPts.UniformOffset3.X, wallStructureLocal.GeoPts.UniformWidth3.X, breakPt1);

                    return (xInter + incr + areaIncr) * wallStructureLocal.Geometry.UniformLoad;
                }

                //'Non Gravity Loads F = q' *(ß+ΣLi)
                var unlocalizedXValue = wallStructureLocal.GeoPts.CalcReinEndBottom.X + yDistance * wallStructureLocal.Geometry.Batter;

                //'Load Condition 4 (If the failure plane is going to take a load, change vertex, and finally x-section.
                //'The vertices and xSections of the wall are changed due to the fact the failure plane has a shorter distance to travel.

                //' Решение: нагрузка не пересекает линию отказа, 0
                if (wallStructureLocal.GeoPts.UniformWidth.X < unlocalizedXValue &&
                    wallStructureLocal.GeoPts.UniformOffset.X > FPLinesExtLocal.X &&
                    wallStructureLocal.GeoPts.UniformWidth2.X < unlocalizedXValue &&
                    wallStructureLocal.GeoPts.UniformOffset2.X > FPLinesExtLocal.X &&
                    wallStructureLocal.GeoPts.UniformWidth3.X < unlocalizedXValue &&
                    wallStructureLocal.GeoPts.UniformOffset3.X > FPLinesExtLocal.X)
                    return 0;

                //Only adapt the variable if the load is on the area, otherwise the variables not to be concerned with get calculated as well.
                if (wallStructureLocal.GeoPts.UniformOffset.X < FPLinesExtLocal.X)
                {
                    // A load crossing the intercept is loaded from the reinforcement-end x to the
                    // intercept, whatever its own offset. Both branches give the same product.
                    if (wallStructureLocal.GeoPts.UniformWidth.X > FPLinesExtLocal.X)
                    {
                        //IF OFFSET IS LESS THEN THE FTNG
                        if (wallStructureLocal.GeoPts.UniformOffset.X < unlocalizedXValue)
                        {
                            areaUni = (FPLinesExtLocal.X - unlocalizedXValue) *
                                      wallStructureLocal.Geometry.UniformLoad;
                        }
                        else
                        {
                            areaUni = (FPLinesExtLocal.X - unlocalizedXValue) *
                                      wallStructureLocal.Geometry.UniformLoad;
                        }
                    }
                    else if (wallStructureLocal.GeoPts.UniformWidth.X > unlocalizedXValue)
                    {
                        areaUni = (wallStructureLocal.GeoPts.UniformWidth.X - unlocalizedXValue) *
                                  wallStructureLocal.Geometry.UniformLoad;
                    }
                }
                else
                {
                    areaUni = 0;
                }

                areaUni2 = 0;

                //Second uniform load
                if (wallStructureLocal.GeoPts.UniformOffset2.X < FPLinesExtLocal.X)
                {
                    if (wallStructureLocal.GeoPts.UniformWidth2.X > FPLinesExtLocal.X)
                    {
                        //IF OFFSET IS LESS THEN THE FTNG
                        if (wallStructureLocal.GeoPts.UniformOffset2.X < unlocalizedXValue)
                        {
                            areaUni2 = (FPLinesExtLocal.X - unlocalizedXValue) *
                                      wallStructureLocal.Geometry.UniformLoad;
                        }
                        else
                        {
                            areaUni2 = (FPLinesExtLocal.X - unlocalizedXValue) *
                                      wallStructureLocal.Geometry.UniformLoad;
                        }
                    }
                    else if (wallStructureLocal.GeoPts.UniformWidth2.X > unlocalizedXValue)
                    {
                        areaUni2 = (wallStructureLocal.GeoPts.UniformWidth2.X - unlocalizedXValue) *
                                  wallStructureLocal.Geometry.UniformLoad;
                    }
                }
                else
                {
                    areaUni2 = 0;
                }

                //Third Uniform Load
                areaUni3 = 0;
                // The third uniform load is counted only when both live loads are positive.
                if (wallStructureLocal.Geometry.LiveLoad > 0 && wallStructureLocal.Geometry.LiveLoad2 > 0)
                {
                    if (wallStructureLocal.GeoPts.UniformOffset3.X < FPLinesExtLocal.X)
                    {
                        if (wallStructureLocal.GeoPts.UniformWidth3.X > FPLinesExtLocal.X)
                        {
                            //IF OFFSET IS LESS THEN THE FTNG
                            if (wallStructureLocal.GeoPts.UniformOffset3.X < unlocalizedXValue)
                            {
                                areaUni3 = (FPLinesExtLocal.X - unlocalizedXValue) *
                                          wallStructureLocal.Geometry.UniformLoad;
                            }
                            else
                            {
                                areaUni3 =
                                    (FPLinesExtLocal.X - unlocalizedXValue) *
                                    wallStructureLocal.Geometry.UniformLoad;
                            }
                        }
                        else if (wallStructureLocal.GeoPts.UniformWidth3.X > unlocalizedXValue)
                        {
                            areaUni3 = (wallStructureLocal.GeoPts.UniformWidth3.X - unlocalizedXValue) *
                                      wallStructureLocal.Geometry.UniformLoad;
                        }
                    }
                    else
                    {
                        areaUni3 = 0;
                    }
                }
                else
                {
                    areaUni3 = 0;
                }

                return areaUni + areaUni2 + areaUni3;
            }

            //Non External Loads (ie Internal)
            double areaUni1;
            if (wallStructureLocal.GeoPts.UniformOffset.X > FPLinesIntLocal.X &&
                wallStructureLocal.GeoPts.UniformOffset2.X > FPLinesIntLocal.X &&
                wallStructureLocal.GeoPts.UniformOffset3.X > FPLinesIntLocal.X)
            {
                areaUni1 = 0;
            }
            else if (wallStructureLocal.GeoPts.UniformOffset.X > FPLinesIntLocal.X)
            {
                areaUni1 = 0;
            }
            else if (wallStructureLocal.GeoPts.UniformWidth.X > FPLinesIntLocal.X)
            {
                areaUni1 = (FPLinesIntLocal.X - wallStructureLocal.GeoPts.UniformOffset.X) *
                           wallStructureLocal.Geometry.UniformLoad;
            }
            else
            {
                areaUni1 = (wallStructureLocal.GeoPts.UniformWidth.X - wallStructureLocal.GeoPts.UniformOffset.X) *
                           wallStructureLocal.Geometry.UniformLoad;
            }

            if (wallStructureLocal.GeoPts.UniformOffset2.X < FPLinesIntLocal.X)
            {
                if (wallStructureLocal.GeoPts.UniformWidth2.X > FPLinesIntLocal.X)
                {
                    areaUni1 = areaUni1 +
                               (FPLinesIntLocal.X - wallStructureLocal.GeoPts.UniformOffset2.X) *
                               wallStructureLocal.Geometry.UniformLoad;
                }
                else
                {
                    areaUni1 = areaUni1 + (wallStructureLocal.GeoPts.UniformWidth2.X -
                                           wallStructureLocal.GeoPts.UniformOffset2.X) *
                               wallStructureLocal.Geometry.UniformLoad;
                }
            }

            if (wallStructureLocal.GeoPts.UniformOffset3.X < FPLinesIntLocal.X)
            {
                if (wallStructureLocal.GeoPts.UniformWidth3.X > FPLinesIntLocal.X)
                {
                    areaUni1 = areaUni1 +
                               (FPLinesIntLocal.X - wallStructureLocal.GeoPts.UniformOffset3.X) *
                               wallStructureLocal.Geometry.UniformLoad;
                }
                else
                {
                    areaUni1 = areaUni1 + (wallStructureLocal.GeoPts.UniformWidth3.X -
                                           wallStructureLocal.GeoPts.UniformOffset3.X) *
                               wallStructureLocal.Geometry.UniformLoad;
                }
            }

            return areaUni1;
        }

        /// <summary>
        /// Calculates the value of Pa using prebuilt in equations derived directly from the THEORY MANUAL under limiting equilibrium.
        /// </summary>
        private void CalcP()
        {
            double lengthOfPlane = FZoneInternalLocal ? CalcLengthOfPlane(FPLinesIntLocal) : CalcLengthOfPlane(FPLinesExtLocal);
            double phi = FZoneInternalLocal ? wallStructureLocal.InternalEP.FPhi : wallStructureLocal.ExternalEP.FPhi;
            double delta = FZoneInternalLocal ? wallStructureLocal.InternalEP.FDelta : wallStructureLocal.ExternalEP.FDelta;
            double alpha = this.fAlpha - Util.Radians(90);
            double KHext = 0;
            double KVext = 0;

            double resul;
            if (GlobalVar.Preferences.Bowles)
            {
                // Force on the wall from the equilibrium of the wedge weight against the failure
                // plane (at phi) and the wall (at delta). It needs the denominator sine to be
                // non-zero.
                resul = weight * Math.Sin(this.rho - Ep.FPhi) /
                        Math.Sin(Math.PI - fAlpha - this.rho + Ep.FPhi + Ep.FDelta);
            }
            else if (GlobalVar.Preferences.Caltrans)
            {
                double w1 = wallStructureLocal.ExternalEP.FCoh * lengthOfPlane * (Math.Sin(rho) * Math.Tan(rho - phi) + Math.Cos(rho));
                double w2 = (1 - KVext) * Math.Tan(rho - phi) + KHext;
                double w3 = 1 + Math.Tan(delta + alpha) * Math.Tan(rho - phi);
                double w4 = weight * w2 - w1;
                double wx = Math.Cos(delta + alpha);
                resul = w4 / (w3 * wx);
            }
            else
            {
                //Same as Bowles
                resul = weight * Math.Sin(rho - Ep.FPhi) / Math.Sin(Math.PI - fAlpha - rho + Ep.FPhi + Ep.FDelta);
            }

            if (yDistance > 0)
            {
                // Ka is back-computed from the wedge force, taking weight/area as the average unit
                // weight. Example: weight 1200, area 10 gives 120; with yDistance 4, 0.5·120·16 =
                // 960. A force of 300 then gives Ka = 0.3125, and FPa = 960·0.3125 = 300, the same
                // wedge force.
                Ep.FKa = resul / (0.5 * weight / area * Util.Square(yDistance));
                Ep.FPa = 0.5 * weight / area * Util.Square(yDistance) * Ep.FKa;

                length = CalcLength();

                // Lengths under 1, including 0 and the -100 sentinel, zero every surcharge force
                // rather than dividing by a small or negative length. A surcharge force is average
                // intensity × Ka × height. Example: 500 over length 10 with Ka 0.3 and height 4
                // gives 60.
                if (length >= 1)
                {
                    Ep.FPaS = liveLoad / length * Ep.FKa * yDistance;
                    Ep.FPaS2 = liveLoad2 / length * Ep.FKa * yDistance;
                    Ep.FPaSUniform = uniformExternal / length * Ep.FKa * yDistance;
                    Ep.FPaSD = deadLoad / length * Ep.FKa * yDistance;
                }
                else
                {
                    Ep.FPaS = 0;
                    Ep.FPaS2 = 0;
                    Ep.FPaSUniform = 0;
                    Ep.FPaSD = 0;
                }
            }
            else
            {
                Ep.FKa = 0;
                Ep.FPa = 0;
                Ep.FPaS = 0;
                Ep.FPaS2 = 0;
                Ep.FPaSUniform = 0;
                Ep.FPaSD = 0;
            }

            // NOTE: The "Safe" solution for Cohesionless soils is to leave out ac.
            Ep.FPaC = 2 * Ep.FCoh * Math.Sqrt(Ep.FKa) * yDistance;

            // The static total is floored at 0 and excludes the cohesion term.
            if (Ep.FPa + Ep.FPaS + Ep.FPaS2 + Ep.FPaSUniform + Ep.FPaSD < 0)
            {
                Ep.FPaT = 0;
            }
            else
            {
                Ep.FPaT = Ep.FPa + Ep.FPaS + Ep.FPaS2 + Ep.FPaSUniform + Ep.FPaSD;
            }

            //'Seismic Calcs
            if (wallStructureLocal.Seismic.SeismicOn)
            {
                // Seismic coefficients: external by default, replaced by the internal set for
                // internal wedges. They are used only by the Caltrans formula.
                KHext = wallStructureLocal.Seismic.FKhext;
                KVext = wallStructureLocal.Seismic.FKvext;

                if (FZoneInternalLocal)
                {
                    phi = wallStructureLocal.InternalEP.FPhi;
                    delta = wallStructureLocal.InternalEP.FDelta;
                    KHext = wallStructureLocal.Seismic.FKhint;
                    KVext = wallStructureLocal.Seismic.FKvint;
                }


                if (GlobalVar.Preferences.Bowles)
                {
                    // The seismic branch applies no seismic coefficient here, so it gives the same
                    // force as the static branch, and Kae equals the static Ka.
                    double num = (rho - Ep.FPhi);
                    double d1 = (3.141592653589793d - fAlpha - rho + Ep.FPhi + Ep.FDelta);
                    resul = (weight * Math.Sin(num) / Math.Sin(d1));
                }
                else if (GlobalVar.Preferences.Caltrans)
                {
                    // No cohesion term is used in the seismic Caltrans force.
                    const double c5 = 0.0; //'per Caltrans, use no cohesion values
                    double w2 = weight * ((1 - KVext) * Math.Tan(rho - phi) + KHext) - c5;
                    double w3 = (1 + Math.Tan(delta + alpha) * Math.Tan(rho - phi)) * Math.Cos(delta + alpha);
                    resul = (w2 / w3);
                }
                else
                {
                    // With seismic analysis on, a method other than the two named preferences is
                    // not supported.
                    throw new Exception("Trial Wedge Method");
                }

                Ep.FKae = resul / (0.5 * weight / area * Util.Square(yDistance));
            }

            // Results are saved only when printing is on and the length is not negative, so
            // sentinel wedges with no intercept are left out of reports. A NaN length also fails
            // the test.
            if (!GlobalVar.PrintTrialWedge)
            {
                return;
            }

            if (!(length >= 0))
            {
                return;
            }

            //Load PrintDetails
            // save to print details structure
            if (wallStructureLocal.Seismic.SeismicOn)
            {
                if (FZoneInternalLocal)
                {
                    SavePrintResults();
                }
                else
                {
                    SavePrintResults();
                }
            }
            else
            {
                if (FZoneInternalLocal)
                {
                    SavePrintResults();
                }
                else
                {
                    SavePrintResults();
                }
            }
        }

        /// <summary>
        /// Straight-line length from the wall reference point to the intercept. The reference point
        /// is CalcReinEndBottom for internal wedges and BottomBack for external wedges.
        /// </summary>
        private double CalcLengthOfPlane(PointF failurePlanePt)
        {
            double localLengthOfPlane = 0;
            PointF tempPointF = FZoneInternalLocal ? wallStructureLocal.GeoPts.CalcReinEndBottom : wallStructureLocal.GeoPts.BottomBack;
            localLengthOfPlane =
                Math.Sqrt(
                Math.Pow((failurePlanePt.X - tempPointF.X), 2) + Math.Pow((failurePlanePt.Y - tempPointF.Y), 2));
            return localLengthOfPlane;
        }

        private double CalcThetaInternal()
        {
            double localTheta = 0;
            // Seismic inertia angle, atan(kh / (1 − kv)). Example: kh = 0.2 and kv = 0 give about
            // 0.197 rad (11.3°). kv = 1 divides by zero and gives π/2 for positive kh.
            localTheta = Math.Atan(wallStructureLocal.Seismic.FKhint / (1 - wallStructureLocal.Seismic.FKvint));
            return localTheta;
        }

        private double CalcTmpKa(double theta)
        {
            double calcKaTmp = 0;
            // Wedge force ratio with the inertia angle theta added to the plane angle and taken
            // from the wall angle. Theta 0 gives the static ratio.
            calcKaTmp = Math.Sin(rho - Ep.FPhi + theta) / Math.Sin(Math.PI - fAlpha - rho + Ep.FPhi + Ep.FDelta - theta);
            return calcKaTmp;
        }

        private double CalcThetaExternal()
        {
            double localTheta = 0;
            localTheta = Math.Atan(wallStructureLocal.Seismic.FKhext / (1 - wallStructureLocal.Seismic.FKvext));
            return localTheta;
        }

        /// <summary>
        /// Appends one row to the last entry of the matching global list. That list must already
        /// hold an entry for the current run, because an empty list gives index −1 and throws. The
        /// printed total subtracts the cohesion force, while FPaT does not.
        /// </summary>
        private void SavePrintResults()
        {
            if (!wallStructureLocal.Seismic.SeismicOn)
            {
                //NON SEISMIC
                var twTmp = new GlobalVar.TrialWedgePrintDetails()
                {
                    Wedge = n,
                    YDistance = yDistance,
                    Rho = rho,
                    W = weight,
                    Length = length,
                    Qll = liveLoad,
                    Qll2 = liveLoad2,
                    Dl = deadLoad,
                    Fpa = Ep.FPa,
                    FpaS = Ep.FPaS,
                    fpaS2 = Ep.FPaS2,
                    fpaSd = Ep.FPaSD,
                    fpaSUniform = Ep.FPaSUniform,
                    fpaC = -Ep.FPaC,
                    FpaT = Ep.FPa + Ep.FPaS + Ep.FPaS2 + Ep.FPaSD + Ep.FPaSUniform - Ep.FPaC,
                    FKa = Ep.FKa
                };

                if (FZoneInternalLocal)
                {
                    GlobalVar.TrialWedgeInternal[checked(GlobalVar.TrialWedgeInternal.Count - 1)].TwDetails.Add(twTmp);
                }
                else
                {
                    GlobalVar.TrialWedgeExternal[checked(GlobalVar.TrialWedgeExternal.Count - 1)].TwDetails.Add(twTmp);
                }
            }
            else
            {
                //SEISMIC
                double theta = CalcThetaExternal();
                var twTmp = new GlobalVar.TrialWedgePrintDetailsSeismic()
                {
                    Wedge = n,
                    YDistance = yDistance,
                    Rho = rho,
                    Theta = theta,
                    W = weight,
                    Length = length,
                    Qll = liveLoad,
                    Qll2 = liveLoad2,
                    Dl = deadLoad,
                    Fpa = Ep.FPa,
                    Fpae = Ep.FPae,
                    FpaS = Ep.FPaS,
                    fpaS2 = Ep.FPaS2,
                    fpaSd = Ep.FPaSD,
                    fpaSUniform = Ep.FPaSUniform,
                    fpaC = -Ep.FPaC,
                    FpaT = Ep.FPae + Ep.FPaS + Ep.FPaS2 + Ep.FPaSD + Ep.FPaSUniform - Ep.FPaC,
                    FKa = Ep.FKa,
                    FKae = Ep.FKae
                };

                if (FZoneInternalLocal)
                {
                    GlobalVar.TrialWedgeInternalSeismic[checked(GlobalVar.TrialWedgeInternalSeismic.Count - 1)].TwDetailsSeismic.Add(
                        twTmp);
                }
                else
                {
                    GlobalVar.TrialWedgeExternalSeismic[checked(GlobalVar.TrialWedgeExternalSeismic.Count - 1)].TwDetailsSeismic.Add(
                        twTmp);
                }
            }
        }
    }
}

/*
 * Computes the two-dimensional points that describe a wall section (its base block, leveling pad,
 * ground surface behind and in front, load strips, water levels and parapet) and writes them into
 * WallStructureRef.GeoPts, with a few values going to the earth pressure objects and the wall
 * geometry. CalcGeometry does the work in one fixed pass, branching on GlobalVar.Gravity and on
 * user preferences. It reads back points it has just written, so the order of its steps matters.
 * GetFaceOfWall supplies the X that every surface offset is measured from. GetUniformLoadWidths,
 * called after the load strips and MaxXTop are placed, splits the uniform load into segments.
 * GetHingeHeight stands apart and computes a height from block size, batter and tilt.
 */
using System;
using System.Drawing;
using CydaZo;
using CydaZo.Routines;

namespace CydaZo
{
    public partial class GravityDesign : WallDesign
    {
        /// <summary>
        /// Fills WallStructureRef.GeoPts for the section at designHt and returns nothing. Later
        /// steps read points written earlier in the same call: SlopeToe needs GradeTop and
        /// GradeTopFront, and every load point needs SlopeToe and SlopeOff. Blocks therefore cannot
        /// be reordered freely. Angles go straight into Math.Sin, Math.Cos and Math.Tan, so they
        /// are in radians.
        /// </summary>
        public override void CalcGeometry(double designHt)
        {
            // fep supplies the face angle for the grade zero point and the slope intercept, and it
            // receives FFaceAngle and FLocalHeight later in this call.
            EarthPressure fep = Routines.Routines.GetEarthPressureExternal(WallStructureRef);
            int baseIndex = Routines.Routines.GetBaseIndex(WallStructureRef);

            // With TopDesignCheck set, baseIndex is lowered to the count reported by
            // GetWallBlockCount whenever it is not already below it; for example, baseIndex 5 with
            // a count of 3 becomes 3.
            if (WallStructureRef.TopDesignCheck == true)
            {
                if (Routines.Routines.GetWallBlockCount(WallStructureRef) <= baseIndex)
                    baseIndex = Routines.Routines.GetWallBlockCount(WallStructureRef);
            }

            // When Routines.GTE(designHt, Geometry.Ht) holds, the leveling-pad corners are placed.
            // The front corner sits LpWidthFront ahead of the base block origin and LpThickness
            // below it.
            if (Routines.Routines.GTE(designHt, WallStructureRef.Geometry.Ht))
            {
                WallStructureRef.GeoPts.BottomFrontLvlPd.X = (float)(WallStructureRef.WallBlocks[baseIndex].Blocks[0].BlockOrigin.X - WallStructureRef.Geometry.LpWidthFront);
                WallStructureRef.GeoPts.BottomFrontLvlPd.Y = (float)(WallStructureRef.WallBlocks[baseIndex].Blocks[0].BlockOrigin.Y - WallStructureRef.Geometry.LpThickness);

                WallStructureRef.GeoPts.BottomBackLvlPd.X = (float)(WallStructureRef.GeoPts.BottomFront.X
                                                                    + WallStructureRef.Geometry.LpWidthRear
                                                                    + Math.Cos(WallStructureRef.Geometry.Tilt) * WallStructureRef.WallBlocks[baseIndex].Length);
                // The pad's back corner drops below its front corner by sin(Tilt) times the whole
                // pad span, which is the block length plus both pad widths. With Length 1.2,
                // widths 0.15 and 0.15 and Tilt 0.1 rad, that drop is about 0.0998 × 1.5 ≈ 0.15.
                WallStructureRef.GeoPts.BottomBackLvlPd.Y = (float)(WallStructureRef.GeoPts.BottomFrontLvlPd.Y - Math.Sin(WallStructureRef.Geometry.Tilt) * (WallStructureRef.WallBlocks[baseIndex].Length
                                                                    + WallStructureRef.Geometry.LpWidthFront + WallStructureRef.Geometry.LpWidthRear));
            }

            // Base and grade points are set only when blocks exist. With an empty list, GeoPts
            // keeps its earlier base and grade values, and later steps still read them.
            if (WallStructureRef.WallBlocks.Count > 0)
            {
                // Base points come from the origin of the first block in the row at baseIndex.
                WallStructureRef.GeoPts.BottomFront.X = WallStructureRef.WallBlocks[baseIndex].Blocks[0].BlockOrigin.X;
                WallStructureRef.GeoPts.BottomFront.Y = WallStructureRef.WallBlocks[baseIndex].Blocks[0].BlockOrigin.Y;

                WallStructureRef.GeoPts.BottomBack.X = Routines.Routines.GetBottomBackX(WallStructureRef, baseIndex);
                // The back of the base block sits lower than its front by sin(Tilt) times the
                // block length; Length 1.2 and Tilt 0.1 rad give a drop of about 0.12. X comes
                // from GetBottomBackX, not from this formula.
                WallStructureRef.GeoPts.BottomBack.Y = (float)(WallStructureRef.GeoPts.BottomFront.Y - Math.Sin(WallStructureRef.Geometry.Tilt) * WallStructureRef.WallBlocks[baseIndex].Length);

                // A concrete pad at least LvlPadLimit thick gets its front corner and back X
                // recomputed here for any design height, not only the full height. The back
                // corner's Y is left as it was.
                if (WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete && WallStructureRef.Geometry.LpThickness >= GlobalVar.Preferences.LvlPadLimit)
                {
                    WallStructureRef.GeoPts.BottomFrontLvlPd.X = (float)(WallStructureRef.WallBlocks[baseIndex].Blocks[0].BlockOrigin.X - WallStructureRef.Geometry.LpWidthFront);
                    WallStructureRef.GeoPts.BottomFrontLvlPd.Y = (float)(WallStructureRef.WallBlocks[baseIndex].Blocks[0].BlockOrigin.Y - WallStructureRef.Geometry.LpThickness);

                    WallStructureRef.GeoPts.BottomBackLvlPd.X = (float)(WallStructureRef.GeoPts.BottomFront.X
                                                                        + WallStructureRef.Geometry.LpWidthRear
                                                                        + Math.Cos(WallStructureRef.Geometry.Tilt) * WallStructureRef.WallBlocks[baseIndex].Length);
                }

                // GradeTopFront and GradeTop feed GetFaceOfWall, and every surface offset below is
                // measured from that result.
                WallStructureRef.GeoPts.GradeTopFront = Routines.Routines.GetGradeTopXFront(WallStructureRef);

                WallStructureRef.GeoPts.GradeTop = Routines.Routines.GetGradeTopX(WallStructureRef);
            }

            // GradeZeroPt takes the grade height. In gravity mode with a non-negative face angle,
            // its X is projected from BottomBack by DesignHt·tan(FFaceAngle), using the angle fep
            // holds before SetFaceAngle reassigns it below. Otherwise X equals GradeTop.X.
            WallStructureRef.GeoPts.GradeZeroPt.Y = WallStructureRef.GeoPts.GradeTop.Y;

            if (GlobalVar.Gravity && fep.FFaceAngle >= 0)
            {
                WallStructureRef.GeoPts.GradeZeroPt.X = (float)(WallStructureRef.GeoPts.BottomBack.X + WallStructureRef.Geometry.DesignHt * Math.Tan(fep.FFaceAngle));
            }
            else
            {
                WallStructureRef.GeoPts.GradeZeroPt.X = WallStructureRef.GeoPts.GradeTop.X;
            }

            // Gravity mode sets only the external face angle. The other mode sets both the
            // internal and external angles from the "Internal" case and rebases Geometry.DesignHt
            // to GradeTop.Y minus designHt; the slope intercept below then uses that value.
            if (GlobalVar.Gravity)
            {
                fep.FFaceAngle = SetFaceAngle("External", false);
            }
            else
            {
                WallStructureRef.InternalEP.FFaceAngle = SetFaceAngle("Internal", false);
                fep.FFaceAngle = SetFaceAngle("Internal", false);

                WallStructureRef.Geometry.DesignHt = WallStructureRef.GeoPts.GradeTop.Y - designHt;
            }


            // SlopeToe is the foot of the backslope, placed SlopeToeOffset behind the face of wall
            // at grade height. SlopeOff is its crest, SlopeLength further back.
            WallStructureRef.GeoPts.SlopeToe.X = (float)(GetFaceOfWall() + WallStructureRef.Geometry.SlopeToeOffset);
            WallStructureRef.GeoPts.SlopeToe.Y = WallStructureRef.GeoPts.GradeTop.Y;

            WallStructureRef.GeoPts.SlopeOff.X = (float)(WallStructureRef.GeoPts.SlopeToe.X + WallStructureRef.Geometry.SlopeLength);



            // The crest rises SlopeLength·tan(SlopeAngle) above grade. SlopeLength 6 and tan 0.5
            // give 3, so with GradeTop.Y 3 and SlopeToe.X 4 the crest is at (10, 6).
            float slopeLengthY = Convert.ToSingle((WallStructureRef.Geometry.SlopeLength) * Math.Tan(WallStructureRef.Geometry.SlopeAngle));



            WallStructureRef.GeoPts.SlopeOff.Y = WallStructureRef.GeoPts.GradeTop.Y + slopeLengthY;
                                                  

            // The intercept starts at the leveling pad's back corner when DesignHt exceeds the
            // height from GetHeightWithVerticalInterface, and at BottomBack otherwise. It then
            // moves back by DesignHt·tan(FFaceAngle); BottomBack.X 2, DesignHt 3 and tan 0.5 give
            // X 3.5.
            if (WallStructureRef.Geometry.DesignHt > Routines.Routines.GetHeightWithVerticalInterface(this.Section, WallStructureRef, WallStructureRef.Geometry.DesignHt))
            {
                WallStructureRef.GeoPts.SlopeInt.X = (float)(WallStructureRef.GeoPts.BottomBackLvlPd.X + WallStructureRef.Geometry.DesignHt * Math.Tan(fep.FFaceAngle));
            }
            else
            {
                WallStructureRef.GeoPts.SlopeInt.X = (float)(WallStructureRef.GeoPts.BottomBack.X + WallStructureRef.Geometry.DesignHt * Math.Tan(fep.FFaceAngle));
            }


            // The intercept is never placed in front of GradeTop.X.
            if (WallStructureRef.GeoPts.SlopeInt.X < WallStructureRef.GeoPts.GradeTop.X)
                WallStructureRef.GeoPts.SlopeInt.X = WallStructureRef.GeoPts.GradeTop.X;

            // When the intercept lies behind the slope toe, it rises along the
            // backslope by the horizontal gap times tan(SlopeAngle), up to the slope crest.
            // Otherwise it sits at grade.
            if (WallStructureRef.GeoPts.SlopeInt.X >= WallStructureRef.GeoPts.SlopeOff.X)
            {
                WallStructureRef.GeoPts.SlopeInt.Y = WallStructureRef.GeoPts.SlopeOff.Y;
            }
            else if (WallStructureRef.GeoPts.SlopeInt.X > WallStructureRef.GeoPts.SlopeToe.X)
            {
                WallStructureRef.GeoPts.SlopeInt.Y = WallStructureRef.GeoPts.GradeTop.Y
                                                   + (WallStructureRef.GeoPts.SlopeInt.X - WallStructureRef.GeoPts.SlopeToe.X) * (float)Math.Tan(WallStructureRef.Geometry.SlopeAngle);
            }
            else
            {
                WallStructureRef.GeoPts.SlopeInt.Y = WallStructureRef.GeoPts.GradeTop.Y;
            }

            // PointF is a struct, so CalcSlopeInt holds its own copy of the intercept as computed
            // here.
            WallStructureRef.GeoPts.CalcSlopeInt = WallStructureRef.GeoPts.SlopeInt;

            // The live load strip's near edge lies LiveOffset behind the face. Its height follows
            // the ground profile: toe level up to SlopeToe, linear on the slope, and crest level
            // past SlopeOff. With toe (4, 3), crest (10, 6) and tan 0.5, an edge at X 6 sits at 3
            // + 2 × 0.5 = 4.
            WallStructureRef.GeoPts.LLOffset.X = (float)(GetFaceOfWall() + WallStructureRef.Geometry.LiveOffset);

            if (WallStructureRef.GeoPts.LLOffset.X <= WallStructureRef.GeoPts.SlopeToe.X)
            {
                WallStructureRef.GeoPts.LLOffset.Y = WallStructureRef.GeoPts.SlopeToe.Y;
            }
            else if (WallStructureRef.GeoPts.LLOffset.X < WallStructureRef.GeoPts.SlopeOff.X)
            {
                WallStructureRef.GeoPts.LLOffset.Y = Convert.ToSingle(WallStructureRef.GeoPts.SlopeToe.Y +
                                                    (WallStructureRef.GeoPts.LLOffset.X - WallStructureRef.GeoPts.SlopeToe.X) *
                                                    Math.Tan(WallStructureRef.Geometry.SlopeAngle));
            }
            else
            {
                WallStructureRef.GeoPts.LLOffset.Y = WallStructureRef.GeoPts.SlopeOff.Y;
            }

            // The far edge lies LiveWidth further back and follows the same profile. Its boundary
            // tests differ from the near edge's only at X equal to SlopeToe or SlopeOff, where
            // both branches give the same height up to rounding.
            WallStructureRef.GeoPts.LLWidth.X = (float)(WallStructureRef.GeoPts.LLOffset.X + WallStructureRef.Geometry.LiveWidth);

            if (WallStructureRef.GeoPts.LLWidth.X <= WallStructureRef.GeoPts.SlopeToe.X)
            {
                WallStructureRef.GeoPts.LLWidth.Y = WallStructureRef.GeoPts.SlopeToe.Y;
            }
            else if (WallStructureRef.GeoPts.LLWidth.X > WallStructureRef.GeoPts.SlopeOff.X)
            {
                WallStructureRef.GeoPts.LLWidth.Y = WallStructureRef.GeoPts.SlopeOff.Y;
            }
            else
            {
                WallStructureRef.GeoPts.LLWidth.Y = Convert.ToSingle(WallStructureRef.GeoPts.SlopeToe.Y +
                                                    (WallStructureRef.GeoPts.LLWidth.X - WallStructureRef.GeoPts.SlopeToe.X) *
                                                    Math.Tan(WallStructureRef.Geometry.SlopeAngle));
            }

            // With no embedment, both edges of the dead load strip follow the ground profile
            // independently, as the live load strip does.
            if (WallStructureRef.Geometry.DeadLoadEmbedment == 0)   // results from entering 0 for deadload embedment
            {
                WallStructureRef.GeoPts.DLOffset.X = (float)(GetFaceOfWall() + WallStructureRef.Geometry.DeadOffset);

                if (WallStructureRef.GeoPts.DLOffset.X <= WallStructureRef.GeoPts.SlopeToe.X)
                {
                    WallStructureRef.GeoPts.DLOffset.Y = WallStructureRef.GeoPts.SlopeToe.Y;
                }
                else if (WallStructureRef.GeoPts.DLOffset.X < WallStructureRef.GeoPts.SlopeOff.X)
                {
                    WallStructureRef.GeoPts.DLOffset.Y = Convert.ToSingle(WallStructureRef.GeoPts.SlopeToe.Y +
                                                       (WallStructureRef.GeoPts.DLOffset.X - WallStructureRef.GeoPts.SlopeToe.X) *
                                                        Math.Tan(WallStructureRef.Geometry.SlopeAngle));
                }
                else
                {
                    WallStructureRef.GeoPts.DLOffset.Y = WallStructureRef.GeoPts.SlopeOff.Y;
                }

                WallStructureRef.GeoPts.DLWidth.X = (float)(WallStructureRef.GeoPts.DLOffset.X + WallStructureRef.Geometry.DeadWidth);

                // A far edge at or in front of SlopeToe stays at toe level.
                if (WallStructureRef.GeoPts.DLWidth.X <= WallStructureRef.GeoPts.SlopeToe.X)
                {
                    WallStructureRef.GeoPts.DLWidth.Y = WallStructureRef.GeoPts.SlopeToe.Y;
                }
                else if (WallStructureRef.GeoPts.DLWidth.X > WallStructureRef.GeoPts.SlopeOff.X)
                {
                    WallStructureRef.GeoPts.DLWidth.Y = WallStructureRef.GeoPts.SlopeOff.Y;
                }
                else
                {
                    WallStructureRef.GeoPts.DLWidth.Y = Convert.ToSingle(WallStructureRef.GeoPts.SlopeToe.Y +
                                                     (WallStructureRef.GeoPts.DLWidth.X - WallStructureRef.GeoPts.SlopeToe.X) *
                                                      Math.Tan(WallStructureRef.Geometry.SlopeAngle));
                }
            }
            else   // results from embedment being available
            {
                WallStructureRef.GeoPts.DLOffset.X = (float)(GetFaceOfWall() + WallStructureRef.Geometry.DeadOffset);

                // In front of the toe, or past the crest, the near edge sits DeadLoadEmbedment
                // below toe height or crest height respectively.
                if (WallStructureRef.GeoPts.DLOffset.X <= WallStructureRef.GeoPts.SlopeToe.X)  
                {
                    WallStructureRef.GeoPts.DLOffset.Y = WallStructureRef.GeoPts.SlopeToe.Y - (float)WallStructureRef.Geometry.DeadLoadEmbedment;
                }
                else if (WallStructureRef.GeoPts.DLOffset.X < WallStructureRef.GeoPts.SlopeOff.X)
                {

                    // xa is the distance of the strip's near edge behind SlopeToe, and xb is the
                    // distance of its midpoint (half of DeadWidth further back). z1 and z2 are the
                    // slope heights at those two points.
                    double xa = (WallStructureRef.GeoPts.DLOffset.X - WallStructureRef.GeoPts.SlopeToe.X);

                    double xb = (WallStructureRef.GeoPts.DLOffset.X + WallStructureRef.Geometry.DeadWidth / 2 - WallStructureRef.GeoPts.SlopeToe.X);

                    double z1 = xa * Math.Tan(WallStructureRef.Geometry.SlopeAngle) + WallStructureRef.GeoPts.SlopeToe.Y;

                    double z2 = xb * Math.Tan(WallStructureRef.Geometry.SlopeAngle) + WallStructureRef.GeoPts.SlopeToe.Y;

                    // If the midpoint's slope height passes the crest, the strip is lowered from
                    // crest height instead. Toe (4, 3), crest Y 6, tan 0.5, DLOffset.X 8 and
                    // DeadWidth 6 give xb 7 and z2 6.5, so DLOffset.Y becomes 6 minus the
                    // embedment.
                    if (z2 > WallStructureRef.GeoPts.SlopeOff.Y)
                    {
                        WallStructureRef.GeoPts.DLOffset.Y = (float)(WallStructureRef.GeoPts.SlopeOff.Y - WallStructureRef.Geometry.DeadLoadEmbedment);
                    }
                    else
                    {
                        WallStructureRef.GeoPts.DLOffset.Y = (float)(xb * Math.Tan(WallStructureRef.Geometry.SlopeAngle) + WallStructureRef.GeoPts.SlopeToe.Y - WallStructureRef.Geometry.DeadLoadEmbedment);
                    }

                    if (z1 > xa * Math.Tan(WallStructureRef.Geometry.SlopeAngle))
                    {
                        WallStructureRef.GeoPts.DLOffset.Y = (float)(xa * Math.Tan(WallStructureRef.Geometry.SlopeAngle) + WallStructureRef.GeoPts.SlopeToe.Y - WallStructureRef.Geometry.DeadLoadEmbedment);
                    }
                }
                else
                {
                    WallStructureRef.GeoPts.DLOffset.Y = WallStructureRef.GeoPts.SlopeOff.Y - (float)WallStructureRef.Geometry.DeadLoadEmbedment;
                }

                // DLWidth copies DLOffset.Y, so with embedment the strip is drawn level whatever
                // ground lies under its far edge.
                WallStructureRef.GeoPts.DLWidth.X = (float)(WallStructureRef.GeoPts.DLOffset.X + WallStructureRef.Geometry.DeadWidth);
                WallStructureRef.GeoPts.DLWidth.Y = WallStructureRef.GeoPts.DLOffset.Y;
            }

            // The second live load strip follows the same ground-profile rule.
            WallStructureRef.GeoPts.LL2Offset.X = (float)(GetFaceOfWall() + WallStructureRef.Geometry.LiveLoad2Offset);
            if (WallStructureRef.GeoPts.LL2Offset.X <= WallStructureRef.GeoPts.SlopeToe.X)
            {
                WallStructureRef.GeoPts.LL2Offset.Y = WallStructureRef.GeoPts.SlopeToe.Y;
            }
            else if (WallStructureRef.GeoPts.LL2Offset.X < WallStructureRef.GeoPts.SlopeOff.X)
            {
                WallStructureRef.GeoPts.LL2Offset.Y = Convert.ToSingle(WallStructureRef.GeoPts.SlopeToe.Y +
                                                    (WallStructureRef.GeoPts.LL2Offset.X - WallStructureRef.GeoPts.SlopeToe.X) *
                                                    Math.Tan(WallStructureRef.Geometry.SlopeAngle));
            }
            else
            {
                WallStructureRef.GeoPts.LL2Offset.Y = WallStructureRef.GeoPts.SlopeOff.Y;
            }

            WallStructureRef.GeoPts.LL2Width.X = (float)(WallStructureRef.GeoPts.LL2Offset.X + WallStructureRef.Geometry.LiveLoad2Width);
            // This far-edge toe test is strict, which changes nothing, because the else branch
            // also gives toe height at X equal to SlopeToe.
            if (WallStructureRef.GeoPts.LL2Width.X < WallStructureRef.GeoPts.SlopeToe.X)
            {
                WallStructureRef.GeoPts.LL2Width.Y = WallStructureRef.GeoPts.SlopeToe.Y;
            }
            else if (WallStructureRef.GeoPts.LL2Width.X > WallStructureRef.GeoPts.SlopeOff.X)
            {
                WallStructureRef.GeoPts.LL2Width.Y = WallStructureRef.GeoPts.SlopeOff.Y;
            }
            else
            {
                WallStructureRef.GeoPts.LL2Width.Y = Convert.ToSingle(WallStructureRef.GeoPts.SlopeToe.Y +
                                                     (WallStructureRef.GeoPts.LL2Width.X - WallStructureRef.GeoPts.SlopeToe.X) *
                                                      Math.Tan(WallStructureRef.Geometry.SlopeAngle));
            }

            WallStructureRef.GeoPts.Embed.X = 0;
            WallStructureRef.GeoPts.Embed.Y = (float)WallStructureRef.Geometry.Embed;

            // MaxXTop, the far end of the top ground line, is placed at ten times GradeTop.Y in X.
            // Its height is crest level past SlopeOff and the slope height at that X otherwise;
            // GradeTop.Y 3 gives X 30, beyond a crest at X 10, so Y is 6.
            WallStructureRef.GeoPts.MaxXTop.X = 10 * WallStructureRef.GeoPts.GradeTop.Y;

            if (WallStructureRef.GeoPts.MaxXTop.X > WallStructureRef.GeoPts.SlopeOff.X)
            {
                WallStructureRef.GeoPts.MaxXTop.Y = WallStructureRef.GeoPts.SlopeOff.Y;
            }
            else
            {
                WallStructureRef.GeoPts.MaxXTop.Y = (float)(Math.Tan(WallStructureRef.Geometry.SlopeAngle) *
                                                     (WallStructureRef.GeoPts.MaxXTop.X - WallStructureRef.GeoPts.SlopeToe.X) +
                                                     WallStructureRef.GeoPts.SlopeToe.Y);
            }

            // This needs LL, LL2, MaxXTop and the grade points already set.
            GetUniformLoadWidths();

            // In gravity mode, fep's local height is designHt, plus LpThickness when
            // GetCalcLevelingPad returns true.
            if (GlobalVar.Gravity)
            {
                if (Routines.Routines.GetCalcLevelingPad(WallStructureRef))
                    fep.FLocalHeight = designHt + WallStructureRef.Geometry.LpThickness;
                else
                    fep.FLocalHeight = designHt;
            }

            // Embed's X is the face's horizontal setback at the embedment depth, Embed·tan(Batter
            // + Tilt); Embed 0.6 and a combined angle with tan 0.1 give 0.06.
            WallStructureRef.GeoPts.Embed = new PointF((float)(WallStructureRef.Geometry.Embed * Math.Tan(WallStructureRef.Geometry.Batter +
                                                        this.Section.WallStructure.Geometry.Tilt)),
                                                        (float)WallStructureRef.Geometry.Embed);

            // Toe Slope Calculations
            WallStructureRef.GeoPts.ToeSlopeBench = new PointF((float)(-WallStructureRef.Geometry.ToeSlopeBench), (float)WallStructureRef.Geometry.Embed);
            // The toe slope starts ToeSlopeBench in front of the face at embedment height and
            // falls ToeSlopeLength·tan(ToeSlopeAngle) over ToeSlopeLength. Bench 1, length 4, tan
            // 0.25 and Embed 2 put ToeSlopeOffset at (-5, 1).
            WallStructureRef.GeoPts.ToeSlopeOffset = new PointF((float)(-(WallStructureRef.Geometry.ToeSlopeBench + WallStructureRef.Geometry.ToeSlopeLength)), (float)(WallStructureRef.Geometry.Embed - WallStructureRef.Geometry.ToeSlopeLength * Math.Tan(WallStructureRef.Geometry.ToeSlopeAngle)));
            // The bottom ground line is bounded ten wall heights in front and ten behind. The
            // front bound sits at the height of the toe-slope end and the back bound at Y 0.
            WallStructureRef.GeoPts.MinXBottom = new PointF((float)(-10 * WallStructureRef.Geometry.Ht), WallStructureRef.GeoPts.ToeSlopeOffset.Y);
            WallStructureRef.GeoPts.MaxXBottom = new PointF((float)(10 * WallStructureRef.Geometry.Ht), 0);

            // When GetCalcLevelingPad returns true, the pad's result elevation is the back
            // corner's Y from the leveling-pad steps above.
            if (Routines.Routines.GetCalcLevelingPad(WallStructureRef))
                WallStructureRef.ResultData_LvlPd.elev = WallStructureRef.GeoPts.BottomBackLvlPd.Y;

            // R_BottomBack starts at the base block's back corner, or at the leveling pad's back
            // corner when ForcesToBaseOfConcretePad is set. R_BottomBackOffset lies
            // CrushedStoneOffset behind it at the same height.
            if (WallStructureRef.SelectFill)
            {
                WallStructureRef.GeoPts.R_BottomBack = WallStructureRef.GeoPts.BottomBack;
                WallStructureRef.GeoPts.R_BottomBackOffset = new PointF((float)(WallStructureRef.GeoPts.BottomBack.X + WallStructureRef.InternalSoil.CrushedStoneOffset), WallStructureRef.GeoPts.BottomBack.Y);
                if (GlobalVar.Preferences.ForcesToBaseOfConcretePad)
                {
                    WallStructureRef.GeoPts.R_BottomBack = WallStructureRef.GeoPts.BottomBackLvlPd;
                    WallStructureRef.GeoPts.R_BottomBackOffset = new PointF((float)(WallStructureRef.GeoPts.BottomBackLvlPd.X + WallStructureRef.InternalSoil.CrushedStoneOffset), WallStructureRef.GeoPts.BottomBackLvlPd.Y);
                }

                PointF SoilSlopeInt = Util.FindSlopeIntercept(base.WallStructureRef, base.WallStructureRef.Geometry.DesignHt, base.WallStructureRef.ExternalSoil.Phi);
                PointF GravelSlopeInt = Util.FindGravelSlopeIntercept(base.WallStructureRef, base.WallStructureRef.Geometry.Ht, base.WallStructureRef.InternalSoil.CrushedStoneAngle);
                PointF GradZeroPoint = new PointF(0, 0);

                if (SoilSlopeInt.X >= GravelSlopeInt.X)
                {
                    GradZeroPoint = SoilSlopeInt;
                }
                else
                {
                    GradZeroPoint = GravelSlopeInt;
                }
                // R_SlopeOffset keeps the crest only when the crest lies in front of the gravel
                // intercept; otherwise the fixed point (-100, -100) is stored. R_SlopeToe and
                // R_GradeTopOffset copy the main toe and grade points.
                WallStructureRef.GeoPts.R_SlopeIntercept = GravelSlopeInt;
                if (WallStructureRef.GeoPts.SlopeOff.X < WallStructureRef.GeoPts.R_SlopeIntercept.X)
                {
                    WallStructureRef.GeoPts.R_SlopeOffset = WallStructureRef.GeoPts.SlopeOff;
                }
                else
                {

                    WallStructureRef.GeoPts.R_SlopeOffset = new PointF(-100, -100);
                }


                WallStructureRef.GeoPts.R_SlopeToe = WallStructureRef.GeoPts.SlopeToe;
                WallStructureRef.GeoPts.R_GradeTopOffset = WallStructureRef.GeoPts.GradeTop;

            }


            // Water points are set only when blocks exist. W_Origin and W_ElevFront both carry the
            // front water elevation ElevFront, with W_ElevFront at X 0.
            if (WallStructureRef.WallBlocks.Count > 0)
            {
                WallStructureRef.GeoPts.W_Origin = new PointF((float)Util.ft_mt(-20), (float)WallStructureRef.Geometry.ElevFront);
                WallStructureRef.GeoPts.W_ElevFront = new PointF(0, (float)WallStructureRef.Geometry.ElevFront);

                float BlockLength = 0;
                float BlockOriginX = 0;
                // The loop picks the first block in list order whose origin lies below ElevDrain.
                // If none does, the values left are those of the last block.
                if (WallStructureRef.Geometry.Water)
                {
                    for (int w = 0; w < WallStructureRef.WallBlocks.Count; w++)
                    {
                        BlockLength = (float)WallStructureRef.WallBlocks[w].Length;
                        BlockOriginX = (float)WallStructureRef.WallBlocks[w].BlockOrigin.X;
                        if (WallStructureRef.WallBlocks[w].BlockOrigin.Y < WallStructureRef.Geometry.ElevDrain)
                        {
                            BlockLength = (float)WallStructureRef.WallBlocks[w].Length;
                            BlockOriginX = (float)WallStructureRef.WallBlocks[w].BlockOrigin.X;
                            break;
                        }
                    }

                    // W_ElevBack sits at the back of the chosen block at ElevBack, and W_ElevDrain
                    // lies DepthDrain further back at the drain elevation.
                    WallStructureRef.GeoPts.W_ElevBack = new PointF(BlockOriginX + BlockLength, (float)WallStructureRef.Geometry.ElevBack);
                    WallStructureRef.GeoPts.W_ElevDrain = new PointF(BlockOriginX + BlockLength + (float)WallStructureRef.Geometry.DepthDrain, (float)WallStructureRef.Geometry.ElevDrain);

                    // When the front water is at or above the drain, the back point is set level
                    // with the front water, one block length behind W_ElevFront.
                    if (WallStructureRef.GeoPts.W_ElevFront.Y >= WallStructureRef.GeoPts.W_ElevDrain.Y)
                    {
                        WallStructureRef.GeoPts.W_ElevBack = new PointF(WallStructureRef.GeoPts.W_ElevFront.X + BlockLength, WallStructureRef.GeoPts.W_ElevFront.Y);
                    }
                    else
                    {

                        // Otherwise a Y comes from Util.Interpolate, between W_ElevFront and
                        // W_ElevDrain, for BlockLength plus (Batter + Tilt) times the drain
                        // elevation. That Y is capped at the drain elevation, and the X for it
                        // comes from the same call with "X".
                        double az = (WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt);
                        double ay = Util.Interpolate("Y", BlockLength + az * WallStructureRef.GeoPts.W_ElevDrain.Y, WallStructureRef.GeoPts.W_ElevFront.X, WallStructureRef.GeoPts.W_ElevDrain.X, WallStructureRef.GeoPts.W_ElevFront.Y, WallStructureRef.GeoPts.W_ElevDrain.Y);
                        if (ay > WallStructureRef.GeoPts.W_ElevDrain.Y)
                        {
                            ay = WallStructureRef.GeoPts.W_ElevDrain.Y;
                        }
                        double ax = Util.Interpolate("X", ay, WallStructureRef.GeoPts.W_ElevFront.X, WallStructureRef.GeoPts.W_ElevDrain.X, WallStructureRef.GeoPts.W_ElevFront.Y, WallStructureRef.GeoPts.W_ElevDrain.Y);
                        WallStructureRef.GeoPts.W_ElevBack = new PointF((float)ax, (float)ay);

                    }

                    // Outside gravity mode, the MSE back point sits at ReinEndBottom.X. In gravity
                    // mode it takes a fixed X from Util.ft_mt(40), and the step below replaces it.
                    if (!GlobalVar.Gravity)
                    {
                        WallStructureRef.GeoPts.W_ElevMSEBack = new PointF((float)WallStructureRef.GeoPts.ReinEndBottom.X, (float)WallStructureRef.Geometry.ElevMSEBack);
                    }
                    else
                    {
                        WallStructureRef.GeoPts.W_ElevMSEBack = new PointF((float)Util.ft_mt(40), (float)WallStructureRef.Geometry.ElevMSEBack);
                    }
                }

                // In gravity mode, W_ElevMSEBack ends up equal to W_ElevBack whether or not the
                // water branch ran. W_Extent then takes ElevDrain rather than ElevMSEBack as its
                // height.
                if (GlobalVar.Gravity)
                {
                    WallStructureRef.GeoPts.W_ElevMSEBack = WallStructureRef.GeoPts.W_ElevBack;
                }

                if (GlobalVar.Gravity)
                {
                    WallStructureRef.GeoPts.W_Extent = new PointF((float)Util.ft_mt(40), (float)WallStructureRef.Geometry.ElevDrain);
                }
                else
                    WallStructureRef.GeoPts.W_Extent = new PointF((float)Util.ft_mt(40), (float)WallStructureRef.Geometry.ElevMSEBack);
            }



            // The parapet is a rectangle on top of the first entry of WallBlocks, drawn only when
            // ParapetWallHeight is positive and GradeTopFront.Y is above 0. Origin (0.5, 4),
            // height 1 and width 0.3 give corners (0.5, 5), (0.8, 5) and (0.8, 4).
            if (WallStructureRef.Geometry.ParapetWallHeight > 0 && WallStructureRef.GeoPts.GradeTopFront.Y > 0)
            {
                WallStructureRef.GeoPts.P_Origin = new PointF((float)WallStructureRef.WallBlocks[0].BlockOrigin.X, (float)(WallStructureRef.WallBlocks[0].BlockOrigin.Y + WallStructureRef.WallBlocks[0].Blocks[0].Height_M));
                WallStructureRef.GeoPts.P_TopFront = new PointF(WallStructureRef.GeoPts.P_Origin.X, (float)(WallStructureRef.GeoPts.P_Origin.Y + WallStructureRef.Geometry.ParapetWallHeight));
                WallStructureRef.GeoPts.P_TopBack = new PointF((float)(WallStructureRef.GeoPts.P_TopFront.X + WallStructureRef.Geometry.ParapetWallWidth), WallStructureRef.GeoPts.P_TopFront.Y);
                WallStructureRef.GeoPts.P_OriginBack = new PointF((float)(WallStructureRef.GeoPts.P_Origin.X + WallStructureRef.Geometry.ParapetWallWidth), WallStructureRef.GeoPts.P_Origin.Y);
            }
        }

        /// <summary>
        /// Gives the X that every surface offset is measured from: GradeTopFront.X when
        /// Preferences.HeightAtFace is set, and GradeTop.X otherwise. It reads GeoPts directly, so
        /// its result depends on the grade points set earlier in CalcGeometry.
        /// </summary>
        private float GetFaceOfWall()
        {
            float GetFaceOfWall = 0;
            if (GlobalVar.Preferences.HeightAtFace)
            {
                GetFaceOfWall = WallStructureRef.GeoPts.GradeTopFront.X;
            }
            else
            {
                GetFaceOfWall = WallStructureRef.GeoPts.GradeTop.X;
            }
            return GetFaceOfWall;
        }
        /// <summary>
        /// Splits the uniform load along the top ground line into segments from the face of wall to
        /// MaxXTop, leaving gaps where live load strips lie, chosen by the string from GetLoadCase.
        /// "A", "B3" and any unlisted case give one segment and leave the second and third segment
        /// fields as they were.
        /// </summary>
        private void GetUniformLoadWidths()
        {
            switch (Routines.Routines.GetLoadCase(WallStructureRef))
            {
                case "A":
                    WallStructureRef.GeoPts.UniformOffset.X = GetFaceOfWall();
                    WallStructureRef.GeoPts.UniformOffset.Y = WallStructureRef.GeoPts.GradeTop.Y;
                    WallStructureRef.GeoPts.UniformWidth.X = (float)WallStructureRef.GeoPts.MaxXTop.X;
                    WallStructureRef.GeoPts.UniformWidth.Y = (float)WallStructureRef.GeoPts.MaxXTop.Y;
                    break;
                // B1 leaves a gap over the first live load strip, giving the segments face to
                // LLOffset and LLWidth to MaxXTop.
                case "B1":
                    WallStructureRef.GeoPts.UniformOffset.X = GetFaceOfWall();
                    WallStructureRef.GeoPts.UniformOffset.Y = WallStructureRef.GeoPts.GradeTop.Y;
                    WallStructureRef.GeoPts.UniformWidth.X = (float)WallStructureRef.GeoPts.LLOffset.X;
                    WallStructureRef.GeoPts.UniformWidth.Y = (float)WallStructureRef.GeoPts.LLOffset.Y;
                    WallStructureRef.GeoPts.UniformOffset2.X = (float)WallStructureRef.GeoPts.LLWidth.X;
                    WallStructureRef.GeoPts.UniformOffset2.Y = (float)WallStructureRef.GeoPts.LLWidth.Y;
                    WallStructureRef.GeoPts.UniformWidth2.X = (float)WallStructureRef.GeoPts.MaxXTop.X;
                    WallStructureRef.GeoPts.UniformWidth2.Y = (float)WallStructureRef.GeoPts.MaxXTop.Y;
                    break;
                // B2 leaves the same kind of gap, around the second strip from LL2Offset to
                // LL2Width.
                case "B2":
                    WallStructureRef.GeoPts.UniformOffset.X = GetFaceOfWall();
                    WallStructureRef.GeoPts.UniformOffset.Y = WallStructureRef.GeoPts.GradeTop.Y;
                    WallStructureRef.GeoPts.UniformWidth.X = (float)WallStructureRef.GeoPts.LL2Offset.X;
                    WallStructureRef.GeoPts.UniformWidth.Y = (float)WallStructureRef.GeoPts.LL2Offset.Y;
                    WallStructureRef.GeoPts.UniformOffset2.X = (float)WallStructureRef.GeoPts.LL2Width.X;
                    WallStructureRef.GeoPts.UniformOffset2.Y = (float)WallStructureRef.GeoPts.LL2Width.Y;
                    WallStructureRef.GeoPts.UniformWidth2.X = (float)WallStructureRef.GeoPts.MaxXTop.X;
                    WallStructureRef.GeoPts.UniformWidth2.Y = (float)WallStructureRef.GeoPts.MaxXTop.Y;
                    break;

                case "B3":
                    WallStructureRef.GeoPts.UniformOffset.X = GetFaceOfWall();
                    WallStructureRef.GeoPts.UniformOffset.Y = WallStructureRef.GeoPts.GradeTop.Y;
                    WallStructureRef.GeoPts.UniformWidth.X = (float)WallStructureRef.GeoPts.MaxXTop.X;
                    WallStructureRef.GeoPts.UniformWidth.Y = (float)WallStructureRef.GeoPts.MaxXTop.Y;
                    break;

                // C12 leaves gaps over both strips, giving three segments. The segments are
                // written in the order LL then LL2, so they run consecutively only when the first
                // strip lies in front of the second.
                case "C12":
                    WallStructureRef.GeoPts.UniformOffset.X = GetFaceOfWall();
                    WallStructureRef.GeoPts.UniformOffset.Y = WallStructureRef.GeoPts.GradeTop.Y;
                    WallStructureRef.GeoPts.UniformWidth.X = (float)WallStructureRef.GeoPts.LLOffset.X;
                    WallStructureRef.GeoPts.UniformWidth.Y = (float)WallStructureRef.GeoPts.LLOffset.Y;
                    WallStructureRef.GeoPts.UniformOffset2.X = (float)WallStructureRef.GeoPts.LLWidth.X;
                    WallStructureRef.GeoPts.UniformOffset2.Y = (float)WallStructureRef.GeoPts.LLWidth.Y;
                    WallStructureRef.GeoPts.UniformWidth2.X = (float)WallStructureRef.GeoPts.LL2Offset.X;
                    WallStructureRef.GeoPts.UniformWidth2.Y = (float)WallStructureRef.GeoPts.LL2Offset.Y;
                    WallStructureRef.GeoPts.UniformOffset3.X = (float)WallStructureRef.GeoPts.LL2Width.X;
                    WallStructureRef.GeoPts.UniformOffset3.Y = (float)WallStructureRef.GeoPts.LL2Width.Y;
                    WallStructureRef.GeoPts.UniformWidth3.X = (float)WallStructureRef.GeoPts.MaxXTop.X;
                    WallStructureRef.GeoPts.UniformWidth3.Y = (float)WallStructureRef.GeoPts.MaxXTop.Y;
                    break;
                default:
                    WallStructureRef.GeoPts.UniformOffset.X = GetFaceOfWall();
                    WallStructureRef.GeoPts.UniformOffset.Y = WallStructureRef.GeoPts.GradeTop.Y;
                    WallStructureRef.GeoPts.UniformWidth.X = (float)WallStructureRef.GeoPts.MaxXTop.X;
                    WallStructureRef.GeoPts.UniformWidth.Y = (float)WallStructureRef.GeoPts.MaxXTop.Y;
                    break;
            }
        }


        /// <summary>
        /// Returns a height from block height, block depth and the wall's Batter and Tilt, taking
        /// the centre of gravity at half the depth. With a positive combined angle, the result is
        /// 2·(depth/2 − 0.5·blockHt·tan(Batter))·cos(Tilt) / tan(Batter + Tilt); otherwise it is
        /// Geometry.DesignHt. Depth 1, blockHt 0.2, Batter 0 and Tilt 0.1 rad give 2 × 0.5 × 0.995
        /// / 0.1003 ≈ 9.92.
        /// </summary>
        public virtual double GetHingeHeight(double blockHt, double blockDepth)
        {
            double hingeHt = 0;
            double centreOfGravity = blockDepth / 2;

            if (WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt > 0)
                hingeHt = 2 * ((blockDepth - centreOfGravity - .5 * blockHt * Math.Tan(WallStructureRef.Geometry.Batter)) * Math.Cos(WallStructureRef.Geometry.Tilt)) / (Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt));
            else
            {
                hingeHt = WallStructureRef.Geometry.DesignHt;

            }
            return hingeHt;
        }
    }
}

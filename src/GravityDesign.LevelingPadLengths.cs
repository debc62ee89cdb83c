/*
 * Fills the LenX and LenY arrays of a Results object with horizontal and vertical lengths at fixed
 * indices, all derived from the wall's geometry points. One method handles water elevations, one
 * measures to the top of the leveling pad, and one measures to the base of a concrete pad; the
 * last also fills the wall's ResultData_LvlPd. Values are read partly from the wallStructure
 * argument and partly from WallStructureRef. The last two methods first recompute and store
 * Geometry.BackHt on the argument, then fill later indices by copying entry 10. All three write
 * index 22, so whichever runs last on the same Results decides it.
 */
using CydaZo;
using CydaZo.Routines;

namespace CydaZo
{
    public partial class GravityDesign : WallDesign
    {
        /// <summary>
        /// Sets indices 22 and 23: LenX comes from WallStructureRef's bottom points, and LenY is
        /// one third of a water elevation, capped at one third of the wall height.
        /// </summary>
        private void CalcLengthsWithWater(Results tmpResults, WallStructure wallStructure)
        {
            tmpResults.LenX[22] = WallStructureRef.GeoPts.BottomFront.X + WallStructureRef.GeoPts.BottomBack.X;
            // Only the back water elevation chooses the branch here. For example, Ht = 6 and
            // W_ElevBack.Y = 4.5 give LenY[22] = 1.5, while W_ElevBack.Y = 7.5 exceeds Ht and
            // gives LenY[22] = 6 / 3 = 2.
            if (wallStructure.GeoPts.W_ElevBack.Y <= wallStructure.Geometry.Ht)
            {
                tmpResults.LenY[22] = wallStructure.GeoPts.W_ElevBack.Y / 3.0;
                tmpResults.LenY[23] = wallStructure.GeoPts.W_ElevFront.Y / 3.0;
            }
            else
            {
                tmpResults.LenY[22] = wallStructure.Geometry.Ht / 3.0;
                tmpResults.LenY[23] = wallStructure.Geometry.Ht / 3.0;
            }
            tmpResults.LenX[23] = WallStructureRef.GeoPts.BottomFront.Y;
            // The final LenY[23] is decided by WallStructureRef's front elevation against its own
            // height, separately from the back-elevation test above.
            if (WallStructureRef.GeoPts.W_ElevFront.Y <= WallStructureRef.Geometry.Ht)
            {
                tmpResults.LenY[23] = WallStructureRef.GeoPts.W_ElevFront.Y / 3.0;
            }
            else
            {
                tmpResults.LenY[23] = WallStructureRef.Geometry.Ht / 3.0;
            }
        }

        /// <summary>
        /// Sets lengths for indices 9 to 25, measured to the top of the leveling pad, with the X
        /// lengths chosen by face angle and pad type.
        /// </summary>
        private void CalcExternalLengthsToTopOfLevelingPad(Results tmpResults, WallStructure wallStructure)
        {
            EarthPressure ep = Routines.Routines.GetEarthPressureExternal(WallStructureRef);
            // BackHt must be stored before the LenY lines below, which all read it; other code
            // reading this geometry later also sees the new value.
            wallStructure.Geometry.BackHt = Routines.Routines.GetBackHeight(wallStructure, Routines.Routines.GetBackDepth(wallStructure, Section.VertInterface));
            // Only an exact zero face angle takes the plain base width, BottomBack.X minus
            // BottomFront.X, for all four indices.
            if (ep.FFaceAngle == 0.0)
            {
                tmpResults.LenX[9] = wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.BottomFront.X;
                tmpResults.LenX[10] = wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.BottomFront.X;
                tmpResults.LenX[11] = wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.BottomFront.X;
                tmpResults.LenX[25] = wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.BottomFront.X;
            }
            else if (wallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                // For example, with BottomBack.X = 4, GradeTop.X = 1 and LpWidthFront = 0.5,
                // LenX[9] = 4 + 0.5 - 3 / 3 = 3.5 and LenX[10] = 4 + 0.5 - 1.5 = 3.0.
                tmpResults.LenX[9] = wallStructure.GeoPts.BottomBack.X + wallStructure.Geometry.LpWidthFront - (wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.GradeTop.X) / 3.0f;
                tmpResults.LenX[10] = wallStructure.GeoPts.BottomBack.X + wallStructure.Geometry.LpWidthFront - (wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.GradeTop.X) / 2.0f;
                tmpResults.LenX[11] = wallStructure.GeoPts.BottomBack.X + wallStructure.Geometry.LpWidthFront - (wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.GradeTop.X) / 2.0f;
                tmpResults.LenX[25] = wallStructure.GeoPts.BottomBack.X + wallStructure.Geometry.LpWidthFront - (wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.GradeTop.X) / 2.0f;
            }
            else
            {
                // Pads other than concrete use BottomFront.X where the concrete branch uses the
                // front pad width.
                tmpResults.LenX[9] = wallStructure.GeoPts.BottomBack.X + wallStructure.GeoPts.BottomFront.X - (wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.GradeTop.X) / 3.0f;
                tmpResults.LenX[10] = wallStructure.GeoPts.BottomBack.X + wallStructure.GeoPts.BottomFront.X - (wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.GradeTop.X) / 2.0f;
                tmpResults.LenX[11] = wallStructure.GeoPts.BottomBack.X + wallStructure.GeoPts.BottomFront.X - (wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.GradeTop.X) / 2.0f;
                tmpResults.LenX[25] = wallStructure.GeoPts.BottomBack.X + wallStructure.GeoPts.BottomFront.X - (wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.GradeTop.X) / 2.0f;
            }
            // Vertical lengths are measured up from WallStructureRef's BottomBack.Y: a third of
            // the back height for index 9, and half of it for indices 10 and 25.
            tmpResults.LenY[9] = (wallStructure.Geometry.BackHt - WallStructureRef.GeoPts.BottomBack.Y) / 3.0;
            tmpResults.LenY[10] = (wallStructure.Geometry.BackHt - WallStructureRef.GeoPts.BottomBack.Y) / 2.0;
            // Index 11 uses the full wall height less the dead-load embedment instead of BackHt.
            tmpResults.LenY[11] = (WallStructureRef.Geometry.Ht - WallStructureRef.Geometry.DeadLoadEmbedment - WallStructureRef.GeoPts.BottomBack.Y) / 2.0;
            tmpResults.LenY[25] = (wallStructure.Geometry.BackHt - WallStructureRef.GeoPts.BottomBack.Y) / 2.0;
            // Indices 13 to 15 take half of GradeTop.Y as their X length and 0.6 of the back
            // height above the bottom as their Y length.
            tmpResults.LenX[13] = WallStructureRef.GeoPts.GradeTop.Y / 2.0f;
            tmpResults.LenY[13] = 0.6f * (wallStructure.Geometry.BackHt - WallStructureRef.GeoPts.BottomBack.Y);
            tmpResults.LenX[14] = WallStructureRef.GeoPts.GradeTop.Y / 2.0f;
            tmpResults.LenY[14] = 0.6f * (wallStructure.Geometry.BackHt - WallStructureRef.GeoPts.BottomBack.Y);
            tmpResults.LenX[15] = WallStructureRef.GeoPts.GradeTop.Y / 2.0f;
            tmpResults.LenY[15] = 0.6f * (wallStructure.Geometry.BackHt - WallStructureRef.GeoPts.BottomBack.Y);
            // These copies read entry 10, so they must stay after the branch and the LenY lines
            // above; if moved earlier, they would copy whatever Results held before.
            tmpResults.LenX[16] = tmpResults.LenX[10];
            tmpResults.LenY[16] = 0.6f * (WallStructureRef.GeoPts.SlopeInt.Y - WallStructureRef.GeoPts.BottomBack.Y);
            tmpResults.LenX[17] = tmpResults.LenX[10] / 2.0;
            tmpResults.LenY[17] = WallStructureRef.GeoPts.SlopeInt.Y;
            tmpResults.LenX[19] = tmpResults.LenX[10];
            tmpResults.LenY[19] = tmpResults.LenY[10];
            tmpResults.LenX[20] = tmpResults.LenX[10];
            tmpResults.LenY[20] = tmpResults.LenY[10];
            tmpResults.LenX[22] = tmpResults.LenX[10];
            tmpResults.LenY[22] = tmpResults.LenY[10];
        }

        /// <summary>
        /// Measures to the base of a concrete pad from BottomBackLvlPd, writing entries 9 to 11
        /// into the wall's ResultData_LvlPd and the rest into tmpResults.
        /// </summary>
        private void CalcLengthsToBaseOfConcretePad(Results tmpResults, WallStructure wallStructure)
        {
            wallStructure.Geometry.BackHt = Routines.Routines.GetBackHeight(wallStructure, Routines.Routines.GetBackDepth(wallStructure, Section.VertInterface));
            // Same pattern as the concrete-pad branch of the top-of-pad method, but measured from
            // BottomBackLvlPd; the front pad width is added last instead of first.
            wallStructure.ResultData_LvlPd.LenX[9] = wallStructure.GeoPts.BottomBackLvlPd.X - (wallStructure.GeoPts.BottomBackLvlPd.X - wallStructure.GeoPts.GradeTop.X) / 3.0f + wallStructure.Geometry.LpWidthFront;
            wallStructure.ResultData_LvlPd.LenY[9] = (wallStructure.Geometry.BackHt - wallStructure.GeoPts.BottomBackLvlPd.Y) / 3.0;
            wallStructure.ResultData_LvlPd.LenX[10] = wallStructure.GeoPts.BottomBackLvlPd.X - (wallStructure.GeoPts.BottomBackLvlPd.X - wallStructure.GeoPts.GradeTop.X) / 2.0f + wallStructure.Geometry.LpWidthFront;
            wallStructure.ResultData_LvlPd.LenY[10] = (wallStructure.Geometry.BackHt - wallStructure.GeoPts.BottomBackLvlPd.Y) / 2.0;
            wallStructure.ResultData_LvlPd.LenX[11] = wallStructure.GeoPts.BottomBackLvlPd.X - (wallStructure.GeoPts.BottomBackLvlPd.X - wallStructure.GeoPts.GradeTop.X) / 2.0f + wallStructure.Geometry.LpWidthFront;
            wallStructure.ResultData_LvlPd.LenY[11] = (wallStructure.Geometry.BackHt - wallStructure.GeoPts.BottomBackLvlPd.Y) / 2.0;
            // This copies tmpResults' own entry 10, which this method does not set, so it holds
            // whatever an earlier step wrote there.
            tmpResults.LenX[13] = tmpResults.LenX[10];
            // Uses a factor of 0.5 on the height above BottomBackLvlPd, where the top-of-pad
            // method uses 0.6.
            tmpResults.LenY[13] = 0.5 * (wallStructure.Geometry.BackHt - wallStructure.GeoPts.BottomBackLvlPd.Y);
            tmpResults.LenX[14] = tmpResults.LenX[10];
            tmpResults.LenY[14] = 0.5 * (wallStructure.Geometry.BackHt - wallStructure.GeoPts.BottomBackLvlPd.Y);
            tmpResults.LenX[15] = tmpResults.LenX[10];
            tmpResults.LenY[15] = 0.5 * (wallStructure.Geometry.BackHt - wallStructure.GeoPts.BottomBackLvlPd.Y);
            tmpResults.LenX[16] = tmpResults.LenX[10];
            tmpResults.LenY[16] = 0.5f * (wallStructure.GeoPts.SlopeInt.Y - wallStructure.GeoPts.BottomBackLvlPd.Y);
            tmpResults.LenX[17] = tmpResults.LenX[10] / 2.0;
            // Adds the pad thickness to the slope intersection height.
            tmpResults.LenY[17] = wallStructure.GeoPts.SlopeInt.Y + wallStructure.Geometry.LpThickness;
            tmpResults.LenX[19] = tmpResults.LenX[10];
            tmpResults.LenY[19] = tmpResults.LenY[10];
            tmpResults.LenX[20] = tmpResults.LenX[10];
            tmpResults.LenY[20] = tmpResults.LenY[10];
            tmpResults.LenX[22] = tmpResults.LenX[10];
            tmpResults.LenY[22] = tmpResults.LenY[10];
            // Same value as ResultData_LvlPd's entry 10, but stored on tmpResults.
            tmpResults.LenX[25] = wallStructure.GeoPts.BottomBackLvlPd.X - (wallStructure.GeoPts.BottomBackLvlPd.X - wallStructure.GeoPts.GradeTop.X) / 2.0f + wallStructure.Geometry.LpWidthFront;
            tmpResults.LenY[25] = (wallStructure.Geometry.BackHt - wallStructure.GeoPts.BottomBackLvlPd.Y) / 2.0;
        }
    }
}

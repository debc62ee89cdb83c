/*
 * Works out block stacking for a gravity wall. It rotates a point by the wall tilt, and it chooses
 * how many blocks of height blkHt, with or without a cap, reach a target wall height, returning
 * the count and the built height. SetEarthPressures recomputes the wall at its full height and
 * runs the force and moment chain in a fixed order.
 */
using System;
using CydaZo; using CydaZo.Routines;

namespace CydaZo
{
  public partial class GravityDesign : WallDesign
  {
    /// <summary>
    /// Rotates the point (offset, height) clockwise by tilt radians about the origin and keeps its
    /// distance from it. For example, offset 0, height 1 and tilt 0.1 give about (0.0998, 0.995).
    /// Offset and height both zero give NaN.
    /// </summary>
    private Tuple<double, double>
      CalcTiltHeight(double tilt, double height, double offset)
    {
      var gamma =
        (Math.PI / 2) - Math.Atan(offset / height) - tilt;
      var xp =
        Math.Sqrt(Math.Pow(offset, 2) + Math.Pow(height, 2)) *
          Math.Cos(gamma);

      var yp =
        Math.Sqrt(Math.Pow(offset, 2) + Math.Pow(height, 2)) *
          Math.Sin(gamma);
      return new Tuple<double, double>(xp, yp);
    }

    private Tuple<int, double>
      GetBlockCount(double wallHeight, double blkHt,
        double capOffset)
    {
      int blkCount;
      Tuple<int, double> retValue;

      // Example: height 1.1, blkHt 0.2 and capOffset 0 give 5, and 5*0.2 = 1.0 is not above 1.1,
      // so the result is 6 blocks at 1.2. The test is strict, so an exact fit also gets one more
      // block. The returned height leaves out capOffset.
      blkCount =
        (int)(Math.Truncate((wallHeight + capOffset) /
                            blkHt));

      if ((blkCount * blkHt + capOffset) > wallHeight)
      {
        retValue =
          new Tuple<int, double>(blkCount,
            blkCount * blkHt);
      }

      else
      {
        retValue =
          new Tuple<int, double>(blkCount + 1,
            (blkCount + 1) * blkHt);
      }

      return retValue;
    }

    private Tuple<int, int, double>
      GetBlockCount(double wallHeight, double blkHt,
        double capHeight, double capOffset)
    {
      int blkCount;

      Tuple<int, int, double> retValue;

      // The cap and the offset are taken off before counting, and >= accepts an exact fit. The
      // first item is always 0, and the height includes the cap but not the offset. Example:
      // height 1.0, blkHt 0.2, cap 0.1 and offset 0 give 4 blocks reaching 0.9, so the result is 5
      // blocks at 1.1.
      blkCount =
        (int)
          (Math.Truncate((wallHeight - capHeight - capOffset) /
                         blkHt));

      if ((blkCount * blkHt + capHeight + capOffset) >=
          wallHeight)
      {
        retValue =
          new Tuple<int, int, double>(0, blkCount,
            blkCount * blkHt + capHeight);
      }

      else
      {
        retValue =
          new Tuple<int, int, double>(0,
            blkCount + 1,
            (blkCount + 1) * blkHt + capHeight);
      }

      return retValue;
    }

    private Tuple<int, int, double>
      GetBlockCount(double wallHeight, double blkHt,
        int capShort, int capTall,
        double capOffset)
    {
      int blkCount;

      Tuple<int, int, double> retValue;

      // Counts against the short cap height only, without capOffset. The tall cap is tried with
      // the same count before a block is added.
      blkCount =
        (int)
          (Math.Truncate((wallHeight -
                          GlobalVar.CapBlocks[capShort].Height_M) /
                         blkHt));

      // Equal cap heights always pick the short cap.
      if (
        Routines.Routines.EQ(GlobalVar.CapBlocks[capShort].Height_M,
          GlobalVar.CapBlocks[capTall].Height_M))
      {
        if ((blkCount * blkHt +
             GlobalVar.CapBlocks[capShort].Height_M +
             capOffset) >= wallHeight)
        {
          retValue =
            new Tuple<int, int, double>(capShort, blkCount,
              blkCount * blkHt + GlobalVar.CapBlocks[capShort].Height_M);
        }

        else
        {
          retValue =
            new Tuple<int, int, double>(capShort,
              blkCount + 1,
              (blkCount + 1) * blkHt + GlobalVar.CapBlocks[capShort].Height_M);
        }
      }

      else if ((blkCount * blkHt + GlobalVar.CapBlocks[capShort].Height_M +
                capOffset) >= wallHeight)
      {
        retValue =
          new Tuple<int, int, double>(capShort, blkCount,
            (blkCount * blkHt) + GlobalVar.CapBlocks[capShort].Height_M);
      }

      else if ((blkCount * blkHt + GlobalVar.CapBlocks[capTall].Height_M +
                capOffset) >= wallHeight)
      {
        // Example: height 1.0, blkHt 0.2, short cap 0.1, tall cap 0.25 and offset 0 give 4 blocks.
        // The short cap reaches only 0.9 but the tall cap reaches 1.05, so the result is the tall
        // cap with 4 blocks at 1.05.
        retValue =
         new Tuple<int, int, double>(capTall, blkCount,
            (blkCount * blkHt) +
            GlobalVar.CapBlocks[capTall].Height_M);
      }

      else
      {
        retValue =
           new Tuple<int, int, double>(capShort,
            blkCount + 1,
            ((blkCount + 1) * blkHt) +
            GlobalVar.CapBlocks[capShort].Height_M);
      }

      return retValue;
    }

    public virtual void SetEarthPressures()
    {
      // Resets the design height to the full wall height before the geometry is rebuilt, so any
      // earlier design height is discarded.
      WallStructureRef.Geometry.DesignHt = WallStructureRef.Geometry.Ht;

      CalcGeometry(WallStructureRef.Geometry.DesignHt);

      Routines.Routines.AddSoilBlocks(WallStructureRef);

      CalcEarthForces(WallStructureRef);

      CalcWeights();
      CalcVerticals();
      CalcHorizontals();

      CalcCenterOfMassBlock();
      CalcCenterOfMassSoil2();
      CalcCenterOfMassSoil0();

      CalcLengths();
      CalcLengthsCenter();
      CalcMoments();
      CalcMomentsCenter();
      SumForces();
      SumMoments();
      SumMomentsCenter();
    }
  }
}

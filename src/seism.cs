/*
 * Holds seismic settings and slice geometry. Seismic persists only Acceleration, SeismicOn and
 * Displacement through cSaveItems, and its other properties are carried over only by Copy. Slices
 * stores a four-corner slice and derives its angle from the first and fourth corners.
 */
using System;


namespace CydaZo
{
  public class Seismic
  {
    public double Acceleration { get; set; }
    public double FKvint { get; set; }
    public double FKhint { get; set; }
    public double FKvext { get; set; }
    public double FKhext { get; set; }
    public double FKh_global { get; set; }
    public bool SeismicOn { get; set; }
    public double SeismicAm { get; set; }
    public double FKh_d { get; set; }
    public double Displacement { get; set; }

    public Seismic()
    {
    }
    /// <summary>
    /// Copies only Acceleration, FKh_global, Displacement and SeismicOn, so the other six
    /// properties stay 0. A null source leaves every property at its default.
    /// </summary>
    public Seismic(Seismic vseismic)
    {
      if (vseismic == null)
        return;

      Acceleration = vseismic.Acceleration;
      FKh_global = vseismic.FKh_global;
      Displacement = vseismic.Displacement;
      SeismicOn = vseismic.SeismicOn;
    }
    public Seismic(cSaveItems items) { LoadObjectData(items); }

    public void LoadObjectData(cSaveItems items)
    {
      if (items == null) return;

      Acceleration = (Double)items.GetValue("Acc", (Double)0);
      SeismicOn = items.GetValue("SeismicOn", false);
      // Displacement falls back to 3, not 0, when the key is absent.
      Displacement = items.GetValue("Displacement", (Double)3);
    }

    public void SaveObjectData(cSaveItems items)
    {
      if (items == null) return;

      items.AddValue("Acc", Acceleration);
      items.AddValue("SeismicOn", SeismicOn);
      items.AddValue("Displacement", Displacement);
    }

    /// <summary>
    /// Copies all ten properties, unlike the copy constructor. The source must not be null, since
    /// it is dereferenced without a check.
    /// </summary>
    public void Copy(Seismic source)
    {
      Acceleration = source.Acceleration;
      FKhint = source.FKhint;
      FKvint = source.FKvint;
      SeismicOn = source.SeismicOn;
      SeismicAm = source.SeismicAm;
      FKh_global = source.FKh_global;
      FKh_d = source.FKh_d;
      FKhext = source.FKhext;
      FKvext = source.FKvext;
      Displacement = source.Displacement;
    }
  }
  public class SliceProperties
  {
    public double Height { get; set; }
    public double Width { get; set; }
    public double Depth { get; set; }
    public double Weight { get; set; }
    public double Batter { get; set; }
    public double Batter1 { get; set; }
    public double VoidArea { get; set; }
    public double SetBack { get; set; }
    public double FaceArea { get; set; }
    public System.Drawing.PointF CgConcrete { get; set; }
    public System.Drawing.PointF CgGravel { get; set; }

    public SliceProperties()
    {
    }

  }

  public class Slices
  {
    public int ID { get; set; }
    /// <summary>
    /// Each instance gets its own four-element array. PointF is a struct, so the corner points
    /// copied into it are independent of the source.
    /// </summary>
    public System.Drawing.PointF[] Slice_pts { get; set; } = new System.Drawing.PointF[4];
    public double Theta { get; set; }
    public System.Drawing.PointF MidTop { get; set; }
    public System.Drawing.PointF MidBase { get; set; }
    public double HeightOfWater { get; set; }
    public float MidWater { get; set; }
    public System.Drawing.PointF[] PhreaticData { get; set; }
    public Soils Soil { get; set; }
    public double Weight { get; set; }
    public double QLiveWeight { get; set; }
    public double QLl2Weight { get; set; }
    public double QDeadWeight { get; set; }
    public double QUniformWeight { get; set; }
    public double QHoriz { get; set; }
    public double SliceWidth { get; set; }
    public double ru { get; set; }

    public System.Collections.Generic.List<LayerInfo> LayerInfo { get; set; }

    /// <summary>
    /// Copies the corners, angle, width and mid-points, but shares the source's LayerInfo list by
    /// reference and starts with a fresh Soils. Weights, water data and ru stay at their defaults.
    /// </summary>
    public Slices(Slices slice)
    {
      ID = slice.ID;
      this.Slice_pts[0] = slice.Slice_pts[0];
      this.Slice_pts[1] = slice.Slice_pts[1];
      this.Slice_pts[2] = slice.Slice_pts[2];
      this.Slice_pts[3] = slice.Slice_pts[3];
      this.LayerInfo = slice.LayerInfo;
      this.Soil = new Soils();
      this.Theta = slice.Theta;
      this.SliceWidth = slice.SliceWidth;
      this.MidTop = slice.MidTop;
      this.MidBase = slice.MidBase;

    }
    public Slices(int vid, System.Drawing.PointF vx1, System.Drawing.PointF vx2, System.Drawing.PointF vx3, System.Drawing.PointF vx4, double vslwidth, System.Drawing.PointF vmidbasept, System.Drawing.PointF vmidtoppt)
    {
      ID = vid;
      Slice_pts[0] = vx1;
      Slice_pts[1] = vx2;
      Slice_pts[2] = vx3;
      Slice_pts[3] = vx4;
      LayerInfo = new System.Collections.Generic.List<LayerInfo>();
      Soil = new Soils();
      // Rise and run from the first corner to the fourth. For example, (0,0) and (2,1) give Theta
      // = atan(0.5) ≈ 0.464 radians. A run of 0 gives ±π/2, and 0/0 gives NaN.
      double sinTheta = vx4.Y - vx1.Y;
      double cosTheta = vx4.X - vx1.X;
      Theta = System.Math.Atan(sinTheta / cosTheta);
      SliceWidth = vslwidth;
      MidTop = vmidtoppt;
      MidBase = vmidbasept;
    }
  }
}

/*
 * Holds one soil trapezoid's height, base width, unit weight, area, weight and two reference
 * points, and copies them to and from a saved-value tree under fixed keys.
 */
using System.Drawing;

namespace CydaZo
{
    /// <summary>
    /// The soil trapezoid over or behind one block row, built by Routines.AddSoilBlocks.
    /// </summary>
    public class SoilBlock
    {
        public double Height;
        public double BottomWidth;
        public double Density;
        public double Area;
        public double Weight;
        public PointF Centroid;
        public PointF SoilWedgeOrigin;

        public SoilBlock()
        {
        }

        /// <summary>
        /// topWidth and soilType (3 for a triangle, 4 for a trapezoid) are already in the area and
        /// centroid the caller computed from them.
        /// </summary>
        public SoilBlock(double height, double bottomWidth, double topWidth, double density, double area, PointF centroid, PointF soilWedgeOrigin, int soilType)
        {
            // Weight is not set here and stays 0 until the caller assigns it.
            Height = height;
            BottomWidth = bottomWidth;
            Density = density;
            Area = area;
            Centroid = centroid;
            SoilWedgeOrigin = soilWedgeOrigin;
        }

        public SoilBlock(cSaveItems items)
        {
            // A null tree leaves every field at its default, meaning zero values and empty points.
            if (items == null)
                return;

            // A key missing from the tree falls back to the default given, so a tree lacking any
            // key still loads with that field at zero.
            Height = items.GetValue("Height", 0.0);
            BottomWidth = items.GetValue("BottomWidth", 0.0);
            Density = items.GetValue("Density", 0.0);
            Area = items.GetValue("Area", 0.0);
            Weight = items.GetValue("Weight", 0.0);
            Centroid = items.GetValue("Centroid", new PointF());
            SoilWedgeOrigin = items.GetValue("SoilWedgeOrigin", new PointF());
        }

        /// <summary>
        /// Every field is copied, Weight included. PointF is a struct, so the centroid and origin
        /// are copied by value.
        /// </summary>
        public void Copy(SoilBlock source)
        {
            Height = source.Height;
            BottomWidth = source.BottomWidth;
            Density = source.Density;
            Area = source.Area;
            Weight = source.Weight;
            Centroid = source.Centroid;
            SoilWedgeOrigin = source.SoilWedgeOrigin;
        }

        public void SaveObjectData(cSaveItems items)
        {
            // These keys must match the ones the cSaveItems constructor reads. AddValue replaces
            // any earlier value under the same key.
            items.AddValue("Height", Height);
            items.AddValue("BottomWidth", BottomWidth);
            items.AddValue("Density", Density);
            items.AddValue("Area", Area);
            items.AddValue("Weight", Weight);
            items.AddValue("Centroid", Centroid);
            items.AddValue("SoilWedgeOrigin", SoilWedgeOrigin);
        }
    }
}

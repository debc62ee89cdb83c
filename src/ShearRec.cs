/*
 * Holds one shear record: a slope, an intercept and a maximum normal value, linked to a block
 * record and a grid record. The intercept and maximum normal live in private fields in a stored
 * unit. The property setters pass input through Util.kNm2, and the getters return Util.kNm2_psf of
 * the field. Copy constructors and LoadObjectData/SaveObjectData move the raw fields, so stored
 * values cross without conversion.
 */
using System;

namespace CydaZo
{
    public class ShearRec
    {
        public DateTime Modified { get; set; }
        public int ShearID { get; set; }
        public double Slope { get; set; }
        private double intercept_m;
        /// <summary>
        /// Setting and then reading goes through two conversions, so code copying between records
        /// should use the field, as the copy constructors do.
        /// </summary>
        public double Intercept_M
        {
            get { return Util.kNm2_psf(intercept_m); }
            set { intercept_m = Util.kNm2(value); }
        }
        private double maxNormal_m;
        public double MaxNormal_M
        {
            get { return Util.kNm2_psf(maxNormal_m); }
            set { maxNormal_m = Util.kNm2(value); }
        }

        public BlockRec BlkRec { get; set; }
        public GridRec GridRec { get; set; }
        public ShearRec()
        {
        }
        /// <summary>
        /// Block and grid records are shared by reference, not duplicated, so changing one through
        /// the copy changes it for the source too.
        /// </summary>
        public ShearRec(ShearRec vrec)
        {
            Modified = vrec.Modified;
            ShearID = vrec.ShearID;
            Slope = vrec.Slope;
            intercept_m = vrec.intercept_m;
            maxNormal_m = vrec.maxNormal_m;
            GridRec = vrec.GridRec;
            BlkRec = vrec.BlkRec;
        }
        /// <summary>
        /// The grid comes from vgrid instead of the source; the other copied values come from vrec.
        /// </summary>
        public ShearRec(ShearRec vrec, GridRec vgrid)
        {
            Modified = vrec.Modified;
            Slope = vrec.Slope;
            intercept_m = vrec.intercept_m;
            maxNormal_m = vrec.maxNormal_m;
            GridRec = vgrid;
            BlkRec = vrec.BlkRec;
        }
        public ShearRec(ShearRec vrec, BlockRec vblock)
        {
            ShearID = vrec.ShearID;
            Modified = vrec.Modified;
            Slope = vrec.Slope;
            intercept_m = vrec.intercept_m;
            maxNormal_m = vrec.maxNormal_m;
            GridRec = vrec.GridRec;
            BlkRec = vblock;
        }
        public ShearRec(int vID, double vslope, double vint, double vmax, GridRec vgrid,BlockRec vblock)
        {
            // DateTime.Today stamps the date with a midnight time of day.
            Modified = DateTime.Today;
            ShearID = vID;
            Slope = vslope;
            // Goes through the properties, so vint and vmax are converted by Util.kNm2 before
            // storage, unlike in the copy constructors.
            Intercept_M = vint;
            MaxNormal_M = vmax;
            GridRec = vgrid;
            BlkRec = vblock;
        }
        public void Copy(ShearRec source)
        {
        }
        /// <summary>
        /// The copy takes its own BlkRec, so setting its vendor leaves the source record's block as
        /// it was.
        /// </summary>
        public void CopyToNewVendor(ShearRec source,Vendor vvendor)
        {
            Modified = source.Modified;
            ShearID = source.ShearID;
            Slope = source.Slope;
            // Reads and writes the properties, so each value passes through Util.kNm2_psf and then
            // Util.kNm2.
            Intercept_M = source.Intercept_M;
            MaxNormal_M = source.MaxNormal_M;
            GridRec = source.GridRec;
            BlkRec = new BlockRec(source.BlkRec);
            BlkRec.Vendor = vvendor;
        }
        public ShearRec(cSaveItems items)
        {
            LoadObjectData(items);
        }
        public void LoadObjectData(cSaveItems items)
        {
            // A null items leaves every member unchanged. Otherwise new BlockRec and GridRec
            // objects are built from their nested item sets and replace any previous links.
            if (items != null)
            {
                Modified = items.GetValue("Modified", DateTime.Today);
                ShearID = items.GetValue("ShearID",0);
                Slope = items.GetValue("Slope", 0.0);
                intercept_m = items.GetValue("Intercept_M", 0.0);
                maxNormal_m = items.GetValue("MaxNormal_M", 0.0);
                BlkRec = new BlockRec(items.GetObjectItems("BlkRec"));
                GridRec = new GridRec(items.GetObjectItems("GridRec"));
            }
        }
        public void SaveObjectData(cSaveItems items)
        {
            try
            {
                if (items != null)
                {
                    items.AddValue("Modified", Modified);
                    items.AddValue("ShearID", ShearID);
                    items.AddValue("Slope", Slope);
                    items.AddValue("Intercept_M", intercept_m);
                    items.AddValue("MaxNormal_M", maxNormal_m);
                    // BlkRec is saved without a null check, while a null GridRec is skipped. Any
                    // exception is caught and only turned into a string.
                    BlkRec.SaveObjectData(items.AddObject("BlkRec"));
                    if (GridRec != null)
                    {
                        GridRec.SaveObjectData(items.AddObject("GridRec"));
                    }
                }
            }
            catch (Exception Ex)
            {
                Ex.ToString();
            }
        }
    }
}

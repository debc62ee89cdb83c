/*
 * Holds one block-to-grid connection test and round-trips it through cSaveItems. The four _M
 * properties convert on every access through Util, while the copy constructor, LoadObjectData and
 * SaveObjectData move the held fields directly, so a saved file carries the held values unchanged.
 * The block and grid records travel as nested objects under the keys BlkRec and GridRec.
 */
using System;

namespace CydaZo
{
    /// <summary>
    /// Block-to-grid connection test record: a two-line peak-strength envelope (slope and
    /// intercept below and above PeakBreak_M, up to MaxNormal_M), the creep reduction, the lot
    /// strength and whether the connection fails by grid rupture. As in GridRec, the _M values are
    /// held in kN/m and converted by each property; load and save use the held values.
    /// </summary>
    public class ConnectionRec
    {
        public int ID;
        public double PeakSlope1;
        /// <summary>
        /// Like peakBreak_m, peakIntercept2_m and maxNormal_m below, this field holds the converted
        /// value: setting PeakIntercept1_M stores Util.kNm of the input, and reading it returns
        /// Util.kNm_ppf of the field.
        /// </summary>
        private double peakIntercept1_m;
        public double PeakIntercept1_M
        {
            get { return Util.kNm_ppf(peakIntercept1_m); }
            set { peakIntercept1_m = Util.kNm(value); }
        }
        private double peakBreak_m;
        public double PeakBreak_M
        {
            get { return Util.kNm_ppf(peakBreak_m); }
            set { peakBreak_m = Util.kNm(value); }
        }
        public double PeakSlope2;
        private double peakIntercept2_m;
        public double PeakIntercept2_M
        {
            get { return Util.kNm_ppf(peakIntercept2_m); }
            set { peakIntercept2_m = Util.kNm(value); }
        }
        private double maxNormal_m;
        public double MaxNormal_M
        {
            get { return Util.kNm_ppf(maxNormal_m); }
            set { maxNormal_m = Util.kNm(value); }
        }
        public double ConnCreep;
        public double TLot;
        public bool RuptureConn;
        public BlockRec BlkRec;
        public GridRec GridRec;

        /// <summary>
        /// GridRec and BlkRec are shared references, as in ShearRec.
        /// </summary>
        public ConnectionRec(ConnectionRec source)
        {
            ID = source.ID;
            PeakSlope1 = source.PeakSlope1;
            // The held fields are copied instead of the _M properties, so no value goes through
            // Util.kNm_ppf and then Util.kNm again.
            peakIntercept1_m = source.peakIntercept1_m;
            peakBreak_m = source.peakBreak_m;
            PeakSlope2 = source.PeakSlope2;
            peakIntercept2_m = source.peakIntercept2_m;
            maxNormal_m = source.maxNormal_m;
            ConnCreep = source.ConnCreep;
            TLot = source.TLot;
            RuptureConn = source.RuptureConn;
            BlkRec = source.BlkRec;
            GridRec = source.GridRec;
        }

        public ConnectionRec(cSaveItems items)
        {
            LoadObjectData(items);
        }

        public void LoadObjectData(cSaveItems items)
        {
            // With null items every field keeps its current value, which from the cSaveItems
            // constructor means zeros, false and null references.
            if (items == null)
                return;

            ID = items.GetValue("ID", 0);
            PeakSlope1 = items.GetValue("PeakSlope1", 0.0);
            peakIntercept1_m = items.GetValue("PeakIntercept1_M", 0.0);
            peakBreak_m = items.GetValue("PeakBreak_M", 0.0);
            PeakSlope2 = items.GetValue("PeakSlope2", 0.0);
            peakIntercept2_m = items.GetValue("PeakIntercept2_M", 0.0);
            maxNormal_m = items.GetValue("MaxNormal_M", 0.0);
            // A missing ConnCreep reads as 1.0, while TLot and the envelope values read as 0.
            ConnCreep = items.GetValue("ConnCreep", 1.0);
            TLot = items.GetValue("TLot", 0.0);
            RuptureConn = items.GetValue("RuptureConn", false);
            // Both nested records are built here from their object items whether or not they were
            // saved, while SaveObjectData writes each one only when it is not null.
            BlkRec = new BlockRec(items.GetObjectItems("BlkRec"));
            GridRec = new GridRec(items.GetObjectItems("GridRec"));
        }

        public void SaveObjectData(cSaveItems items)
        {
            if (items == null)
                return;

            items.AddValue("ID", ID);
            items.AddValue("PeakSlope1", PeakSlope1);
            // Raw held values go out under the same keys that LoadObjectData reads, so a key
            // renamed on one side only makes old files load the default for it.
            items.AddValue("PeakIntercept1_M", peakIntercept1_m);
            items.AddValue("PeakBreak_M", peakBreak_m);
            items.AddValue("PeakSlope2", PeakSlope2);
            items.AddValue("PeakIntercept2_M", peakIntercept2_m);
            items.AddValue("MaxNormal_M", maxNormal_m);
            items.AddValue("ConnCreep", ConnCreep);
            items.AddValue("TLot", TLot);
            items.AddValue("RuptureConn", RuptureConn);
            if (BlkRec != null)
                BlkRec.SaveObjectData(items.AddObject("BlkRec"));
            if (GridRec != null)
                GridRec.SaveObjectData(items.AddObject("GridRec"));
        }
    }
}

/*
 * Holds the LRFD load-factor and resistance-factor tables and round-trips them through cSaveItems.
 * Each array is indexed by a limit-state slot, and the resistance slots are numbered by
 * GeographicCounty.eFactorType. Copy clones every array, so a copy never shares its arrays with
 * the source. LoadObjectData falls back to the array already held when a key is missing.
 */
namespace CydaZo
{
    /// <summary>
    /// LRFD load factors (Gd..., one slot for each TLFTypes case: strength max, strength min,
    /// extreme event max, extreme event min, service) and resistance factors (Rf..., one slot each
    /// for strength, extreme event and service, as GeographicCounty.eFactorType numbers them).
    /// </summary>
    public class Factors
    {
        /// <summary>
        /// The field initializers give each new instance its own arrays. Slot 4 is 1.00 in every Gd
        /// array, and in every array except GdLl slot 2 repeats slot 0. GdLl has 1.75 in slot 0 but
        /// 0.50 in slot 2, and 0.00 in both minimum slots.
        /// </summary>
        public double[] GdDc = { 1.25, 0.90, 1.25, 0.90, 1.00 };
        public double[] GdEv = { 1.35, 1.00, 1.35, 1.00, 1.00 };
        public double[] GdEh = { 1.50, 0.90, 1.50, 0.90, 1.00 };
        public double[] GdEs = { 1.50, 0.75, 1.50, 0.75, 1.00 };
        public double[] GdLl = { 1.75, 0.00, 0.50, 0.00, 1.00 };

        /// <summary>
        /// Slot 2 is 1.00 in every Rf array, and slot 1 is never below slot 0. For example,
        /// RfBr[(int)GeographicCounty.eFactorType.Seismic_Foundation] is 0.90, against 0.65 for
        /// GraviteStrength_Sliding.
        /// </summary>
        public double[] RfBr = { 0.65, 0.90, 1.00 };
        public double[] RfGbr = { 0.55, 0.90, 1.00 };
        public double[] RfGCipSl = { 0.80, 1.00, 1.00 };
        public double[] RfGsl = { 1.00, 1.00, 1.00 };
        public double[] RfGssSl = { 1.00, 1.00, 1.00 };
        public double[] RfPo = { 0.90, 1.20, 1.00 };
        public double[] RfPs = { 0.50, 1.00, 1.00 };
        public double[] RfSl = { 1.00, 1.00, 1.00 };
        public double[] RfSlRein = { 1.00, 1.00, 1.00 };
        public double[] RfTen = { 0.90, 1.20, 1.00 };

        public Factors()
        {
        }

        public Factors(Factors factors)
        {
            // With a null argument the instance keeps its initializer values, because Copy itself
            // expects a non-null source.
            if (factors != null)
                Copy(factors);
        }

        public Factors(cSaveItems items)
        {
            LoadObjectData(items);
        }

        public void Copy(Factors source)
        {
            // Clone gives fresh arrays, so later edits to one object's factors do not reach the
            // other.
            GdDc = (double[])source.GdDc.Clone();
            GdEv = (double[])source.GdEv.Clone();
            GdEh = (double[])source.GdEh.Clone();
            GdEs = (double[])source.GdEs.Clone();
            GdLl = (double[])source.GdLl.Clone();
            RfBr = (double[])source.RfBr.Clone();
            RfGbr = (double[])source.RfGbr.Clone();
            RfGCipSl = (double[])source.RfGCipSl.Clone();
            RfGsl = (double[])source.RfGsl.Clone();
            RfGssSl = (double[])source.RfGssSl.Clone();
            RfPo = (double[])source.RfPo.Clone();
            RfPs = (double[])source.RfPs.Clone();
            RfSl = (double[])source.RfSl.Clone();
            RfSlRein = (double[])source.RfSlRein.Clone();
            RfTen = (double[])source.RfTen.Clone();
        }

        public virtual void LoadObjectData(cSaveItems items)
        {
            if (items == null)
                return;

            // Each key falls back to the array already held. From the cSaveItems constructor, a
            // missing key therefore keeps the initializer values, and null items keeps all of
            // them.
            GdDc = items.GetValue("GdDc", GdDc);
            GdEv = items.GetValue("GdEv", GdEv);
            GdEh = items.GetValue("GdEh", GdEh);
            GdEs = items.GetValue("GdEs", GdEs);
            GdLl = items.GetValue("GdLl", GdLl);
            RfBr = items.GetValue("RfBr", RfBr);
            RfGbr = items.GetValue("RfGbr", RfGbr);
            RfGCipSl = items.GetValue("RfGCipSl", RfGCipSl);
            RfGsl = items.GetValue("RfGsl", RfGsl);
            RfGssSl = items.GetValue("RfGssSl", RfGssSl);
            RfPo = items.GetValue("RfPo", RfPo);
            RfPs = items.GetValue("RfPs", RfPs);
            RfSl = items.GetValue("RfSl", RfSl);
            RfSlRein = items.GetValue("RfSlRein", RfSlRein);
            RfTen = items.GetValue("RfTen", RfTen);
        }

        public virtual void SaveObjectData(cSaveItems items)
        {
            if (items == null)
                return;

            // The keys match the field names and the strings that LoadObjectData reads, so a saved
            // set reloads into the same arrays.
            items.AddValue("GdDc", GdDc);
            items.AddValue("GdEv", GdEv);
            items.AddValue("GdEh", GdEh);
            items.AddValue("GdEs", GdEs);
            items.AddValue("GdLl", GdLl);
            items.AddValue("RfBr", RfBr);
            items.AddValue("RfGbr", RfGbr);
            items.AddValue("RfGCipSl", RfGCipSl);
            items.AddValue("RfGsl", RfGsl);
            items.AddValue("RfGssSl", RfGssSl);
            items.AddValue("RfPo", RfPo);
            items.AddValue("RfPs", RfPs);
            items.AddValue("RfSl", RfSl);
            items.AddValue("RfSlRein", RfSlRein);
            items.AddValue("RfTen", RfTen);
        }
    }

    /// <summary>
    /// Slots of the Factors.Gd... arrays used by the seismic sums.
    /// </summary>
    public enum LimitStates { lsStrength = (int)TLFTypes.lfStrMax, lsSeismic = (int)TLFTypes.lfEQMin, lsService = (int)TLFTypes.lfService }

    /// <summary>
    /// Holds only the eFactorType enum, whose members take the values 0, 1 and 2, one for each Rf
    /// slot.
    /// </summary>
    public class GeographicCounty
    {
        /// <summary>
        /// Slots of the Factors.Rf... arrays.
        /// </summary>
        public enum eFactorType { GraviteStrength_Sliding, Seismic_Foundation, Service }
    }
}

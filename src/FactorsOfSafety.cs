/*
 * Keeps one value for each safety or eccentricity check of a wall and moves the whole set between
 * instances and cSaveItems. The bool constructor fills in the required minimums, scaled by 0.75
 * for seismic. The cSaveItems constructor runs it first, so LoadObjectData, which falls back to
 * each field's current value, keeps those minimums for any key that is missing. Copy,
 * LoadObjectData and SaveObjectData each handle every field in declaration order, saving each
 * under a key equal to its name, so a new field needs a line in all three.
 */
namespace CydaZo
{
    /// <summary>
    /// One set of factors of safety: the values a design computed (OFoS, seisOFoS) or the values it
    /// requires (IFoS, seisIFoS). LRFD checks store capacity-demand ratios and normalised
    /// eccentricities (e / base width) in the same members.
    /// </summary>
    public class FactorsOfSafety
    {
        /// <summary>
        /// In a required set, Bearing and Bearing_GR start at 2.0, or 1.5 when seismic. The LRFD
        /// and surcharge bearing members get no value from the bool constructor and start at 0.
        /// </summary>
        public double Bearing;
        public double Bearing_GR;
        public double BearingLRFD_Pae_S1b;
        public double BearingLRFD_Pir_S1b;
        public double BearingLRFD_S1b;
        public double BearingLRFD_Service;
        public double BearingWSurcharge;
        /// <summary>
        /// Bending and Shear get no starting value from any constructor, so they read 0 until a
        /// check, a copy or a load writes them.
        /// </summary>
        public double Bending;
        public double ConnPeak;
        /// <summary>
        /// Eccentricity and EccentricityWall are the only eccentricity members that the bool
        /// constructor sets. Every _S1a, _S1b, _Service and F variant, EccentricityNoSurcharge and
        /// EccMaxInternal start at 0.
        /// </summary>
        public double Eccentricity;
        public double Eccentricity_Pae_S1a;
        public double Eccentricity_Pae_S1aF;
        public double Eccentricity_Pae_S1b;
        public double Eccentricity_Pir_S1a;
        public double Eccentricity_Pir_S1aF;
        public double Eccentricity_Pir_S1b;
        public double Eccentricity_S1a;
        public double Eccentricity_S1aF;
        public double Eccentricity_S1b;
        public double Eccentricity_S1bF;
        public double Eccentricity_Service;
        public double Eccentricity_ServiceF;
        public double EccentricityNoSurcharge;
        public double EccentricityWall;
        /// <summary>
        /// The EccLRFD members have each suffix that the Eccentricity_ members have, plus _Pae_S1bF
        /// and _Pir_S1bF. All fourteen are persisted under their own names like the rest.
        /// </summary>
        public double EccLRFD_Pae_S1a;
        public double EccLRFD_Pae_S1aF;
        public double EccLRFD_Pae_S1b;
        public double EccLRFD_Pae_S1bF;
        public double EccLRFD_Pir_S1a;
        public double EccLRFD_Pir_S1aF;
        public double EccLRFD_Pir_S1b;
        public double EccLRFD_Pir_S1bF;
        public double EccLRFD_S1a;
        public double EccLRFD_S1aF;
        public double EccLRFD_S1b;
        public double EccLRFD_S1bF;
        public double EccLRFD_Service;
        public double EccLRFD_ServiceF;
        public double EccMaxInternal;
        /// <summary>
        /// OverturningMin and UltraBlock_Overturning get no required value, unlike Overturning and
        /// the two Gr_ members.
        /// </summary>
        public double Gr_Overturning;
        public double Gr_Overturning_Internal;
        public double Overturning;
        public double OverturningMin;
        public double Pullout;
        public double Shear;
        /// <summary>
        /// Of the sliding members, only Sliding, SlidingBase, SlidingFndn and SlidingRein get a
        /// required value. The Pae, Pir, ReinPae and ReinPir variants start at 0.
        /// </summary>
        public double Sliding;
        public double SlidingBase;
        public double SlidingFndn;
        public double SlidingPae;
        public double SlidingPaeFndn;
        public double SlidingPir;
        public double SlidingPirFndn;
        public double SlidingRein;
        public double SlidingReinPae;
        public double SlidingReinPir;
        public double SPullout;
        public double UltraBlock_Overturning;
        public double Uncertainty;

        /// <summary>
        /// The required values of a new wall; the seismic set takes the reduced seismic minimums.
        /// </summary>
        public FactorsOfSafety(bool seismic)
        {
            // Every scaled requirement is multiplied by this one value, so for seismic 1.5 becomes
            // 1.125 and 2.0 becomes 1.5.
            double factor = seismic ? 0.75 : 1.0;
            // The chained assignment gives all four sliding members the same value: 1.5 static or
            // 1.125 seismic.
            Sliding = SlidingBase = SlidingFndn = SlidingRein = 1.5 * factor;
            Overturning = Gr_Overturning = 2.0 * factor;
            // Uses the lower 1.5 base rather than the 2.0 of Overturning, so a seismic set holds
            // 1.125 here.
            Gr_Overturning_Internal = 1.5 * factor;
            Bearing = Bearing_GR = 2.0 * factor;
            // ConnPeak and Uncertainty share the pullout base, so a seismic set holds 1.125 in all
            // four.
            Pullout = SPullout = ConnPeak = Uncertainty = 1.5 * factor;
            // The eccentricity limits are chosen directly rather than scaled. Seismic raises
            // Eccentricity from 1/3 to 0.4 and EccentricityWall from 0.25 to 1/3, so these two
            // grow in a seismic set while the scaled factors shrink.
            Eccentricity = seismic ? 0.4 : 1.0 / 3.0;
            EccentricityWall = seismic ? 1.0 / 3.0 : 0.25;
        }

        /// <summary>
        /// A set with nothing computed yet: every value reads 0 until a check writes it.
        /// </summary>
        public FactorsOfSafety()
        {
        }

        /// <summary>
        /// This constructor does not chain to the bool constructor. A null source, which Copy
        /// ignores, therefore gives a set of all zeros rather than the required minimums.
        /// </summary>
        public FactorsOfSafety(FactorsOfSafety source)
        {
            Copy(source);
        }

        /// <summary>
        /// this(seismic) runs before the body, so loading starts from the required values. Because
        /// seismic defaults to false, a caller must pass true to get the seismic fallbacks; for
        /// example, a seismic set with no Sliding key then reads 1.125.
        /// </summary>
        public FactorsOfSafety(cSaveItems items, bool seismic = false) : this(seismic)
        {
            LoadObjectData(items);
        }

        public void Copy(FactorsOfSafety source)
        {
            // A null source leaves this object unchanged instead of throwing.
            if (source == null)
                return;
            // Every value is a double and is copied by value, so the two sets stay independent
            // afterwards.
            Bearing = source.Bearing;
            Bearing_GR = source.Bearing_GR;
            BearingLRFD_Pae_S1b = source.BearingLRFD_Pae_S1b;
            BearingLRFD_Pir_S1b = source.BearingLRFD_Pir_S1b;
            BearingLRFD_S1b = source.BearingLRFD_S1b;
            BearingLRFD_Service = source.BearingLRFD_Service;
            BearingWSurcharge = source.BearingWSurcharge;
            Bending = source.Bending;
            ConnPeak = source.ConnPeak;
            Eccentricity = source.Eccentricity;
            Eccentricity_Pae_S1a = source.Eccentricity_Pae_S1a;
            Eccentricity_Pae_S1aF = source.Eccentricity_Pae_S1aF;
            Eccentricity_Pae_S1b = source.Eccentricity_Pae_S1b;
            Eccentricity_Pir_S1a = source.Eccentricity_Pir_S1a;
            Eccentricity_Pir_S1aF = source.Eccentricity_Pir_S1aF;
            Eccentricity_Pir_S1b = source.Eccentricity_Pir_S1b;
            Eccentricity_S1a = source.Eccentricity_S1a;
            Eccentricity_S1aF = source.Eccentricity_S1aF;
            Eccentricity_S1b = source.Eccentricity_S1b;
            Eccentricity_S1bF = source.Eccentricity_S1bF;
            Eccentricity_Service = source.Eccentricity_Service;
            Eccentricity_ServiceF = source.Eccentricity_ServiceF;
            EccentricityNoSurcharge = source.EccentricityNoSurcharge;
            EccentricityWall = source.EccentricityWall;
            EccLRFD_Pae_S1a = source.EccLRFD_Pae_S1a;
            EccLRFD_Pae_S1aF = source.EccLRFD_Pae_S1aF;
            EccLRFD_Pae_S1b = source.EccLRFD_Pae_S1b;
            EccLRFD_Pae_S1bF = source.EccLRFD_Pae_S1bF;
            EccLRFD_Pir_S1a = source.EccLRFD_Pir_S1a;
            EccLRFD_Pir_S1aF = source.EccLRFD_Pir_S1aF;
            EccLRFD_Pir_S1b = source.EccLRFD_Pir_S1b;
            EccLRFD_Pir_S1bF = source.EccLRFD_Pir_S1bF;
            EccLRFD_S1a = source.EccLRFD_S1a;
            EccLRFD_S1aF = source.EccLRFD_S1aF;
            EccLRFD_S1b = source.EccLRFD_S1b;
            EccLRFD_S1bF = source.EccLRFD_S1bF;
            EccLRFD_Service = source.EccLRFD_Service;
            EccLRFD_ServiceF = source.EccLRFD_ServiceF;
            EccMaxInternal = source.EccMaxInternal;
            Gr_Overturning = source.Gr_Overturning;
            Gr_Overturning_Internal = source.Gr_Overturning_Internal;
            Overturning = source.Overturning;
            OverturningMin = source.OverturningMin;
            Pullout = source.Pullout;
            Shear = source.Shear;
            Sliding = source.Sliding;
            SlidingBase = source.SlidingBase;
            SlidingFndn = source.SlidingFndn;
            SlidingPae = source.SlidingPae;
            SlidingPaeFndn = source.SlidingPaeFndn;
            SlidingPir = source.SlidingPir;
            SlidingPirFndn = source.SlidingPirFndn;
            SlidingRein = source.SlidingRein;
            SlidingReinPae = source.SlidingReinPae;
            SlidingReinPir = source.SlidingReinPir;
            SPullout = source.SPullout;
            UltraBlock_Overturning = source.UltraBlock_Overturning;
            Uncertainty = source.Uncertainty;
        }

        public void LoadObjectData(cSaveItems items)
        {
            if (items == null)
                return;

            // Each read passes the field itself as the fallback, so a missing key never zeroes a
            // value. What the field keeps depends on the constructor that ran before, for example
            // 2.0 for Overturning in a static required set, or 0 after the parameterless
            // constructor.
            Bearing = items.GetValue("Bearing", Bearing);
            Bearing_GR = items.GetValue("Bearing_GR", Bearing_GR);
            BearingLRFD_Pae_S1b = items.GetValue("BearingLRFD_Pae_S1b", BearingLRFD_Pae_S1b);
            BearingLRFD_Pir_S1b = items.GetValue("BearingLRFD_Pir_S1b", BearingLRFD_Pir_S1b);
            BearingLRFD_S1b = items.GetValue("BearingLRFD_S1b", BearingLRFD_S1b);
            BearingLRFD_Service = items.GetValue("BearingLRFD_Service", BearingLRFD_Service);
            BearingWSurcharge = items.GetValue("BearingWSurcharge", BearingWSurcharge);
            Bending = items.GetValue("Bending", Bending);
            ConnPeak = items.GetValue("ConnPeak", ConnPeak);
            Eccentricity = items.GetValue("Eccentricity", Eccentricity);
            Eccentricity_Pae_S1a = items.GetValue("Eccentricity_Pae_S1a", Eccentricity_Pae_S1a);
            Eccentricity_Pae_S1aF = items.GetValue("Eccentricity_Pae_S1aF", Eccentricity_Pae_S1aF);
            Eccentricity_Pae_S1b = items.GetValue("Eccentricity_Pae_S1b", Eccentricity_Pae_S1b);
            Eccentricity_Pir_S1a = items.GetValue("Eccentricity_Pir_S1a", Eccentricity_Pir_S1a);
            Eccentricity_Pir_S1aF = items.GetValue("Eccentricity_Pir_S1aF", Eccentricity_Pir_S1aF);
            Eccentricity_Pir_S1b = items.GetValue("Eccentricity_Pir_S1b", Eccentricity_Pir_S1b);
            Eccentricity_S1a = items.GetValue("Eccentricity_S1a", Eccentricity_S1a);
            Eccentricity_S1aF = items.GetValue("Eccentricity_S1aF", Eccentricity_S1aF);
            Eccentricity_S1b = items.GetValue("Eccentricity_S1b", Eccentricity_S1b);
            Eccentricity_S1bF = items.GetValue("Eccentricity_S1bF", Eccentricity_S1bF);
            Eccentricity_Service = items.GetValue("Eccentricity_Service", Eccentricity_Service);
            Eccentricity_ServiceF = items.GetValue("Eccentricity_ServiceF", Eccentricity_ServiceF);
            EccentricityNoSurcharge = items.GetValue("EccentricityNoSurcharge", EccentricityNoSurcharge);
            EccentricityWall = items.GetValue("EccentricityWall", EccentricityWall);
            EccLRFD_Pae_S1a = items.GetValue("EccLRFD_Pae_S1a", EccLRFD_Pae_S1a);
            EccLRFD_Pae_S1aF = items.GetValue("EccLRFD_Pae_S1aF", EccLRFD_Pae_S1aF);
            EccLRFD_Pae_S1b = items.GetValue("EccLRFD_Pae_S1b", EccLRFD_Pae_S1b);
            EccLRFD_Pae_S1bF = items.GetValue("EccLRFD_Pae_S1bF", EccLRFD_Pae_S1bF);
            EccLRFD_Pir_S1a = items.GetValue("EccLRFD_Pir_S1a", EccLRFD_Pir_S1a);
            EccLRFD_Pir_S1aF = items.GetValue("EccLRFD_Pir_S1aF", EccLRFD_Pir_S1aF);
            EccLRFD_Pir_S1b = items.GetValue("EccLRFD_Pir_S1b", EccLRFD_Pir_S1b);
            EccLRFD_Pir_S1bF = items.GetValue("EccLRFD_Pir_S1bF", EccLRFD_Pir_S1bF);
            EccLRFD_S1a = items.GetValue("EccLRFD_S1a", EccLRFD_S1a);
            EccLRFD_S1aF = items.GetValue("EccLRFD_S1aF", EccLRFD_S1aF);
            EccLRFD_S1b = items.GetValue("EccLRFD_S1b", EccLRFD_S1b);
            EccLRFD_S1bF = items.GetValue("EccLRFD_S1bF", EccLRFD_S1bF);
            EccLRFD_Service = items.GetValue("EccLRFD_Service", EccLRFD_Service);
            EccLRFD_ServiceF = items.GetValue("EccLRFD_ServiceF", EccLRFD_ServiceF);
            EccMaxInternal = items.GetValue("EccMaxInternal", EccMaxInternal);
            Gr_Overturning = items.GetValue("Gr_Overturning", Gr_Overturning);
            Gr_Overturning_Internal = items.GetValue("Gr_Overturning_Internal", Gr_Overturning_Internal);
            // Overturning falls back to 2.0 static or 1.5 seismic, while OverturningMin on the
            // next line falls back to 0, since no constructor sets it.
            Overturning = items.GetValue("Overturning", Overturning);
            OverturningMin = items.GetValue("OverturningMin", OverturningMin);
            Pullout = items.GetValue("Pullout", Pullout);
            Shear = items.GetValue("Shear", Shear);
            // The Sliding, SlidingBase, SlidingFndn and SlidingRein keys fall back to 1.5 or
            // 1.125. The Pae, Pir, ReinPae and ReinPir keys fall back to 0.
            Sliding = items.GetValue("Sliding", Sliding);
            SlidingBase = items.GetValue("SlidingBase", SlidingBase);
            SlidingFndn = items.GetValue("SlidingFndn", SlidingFndn);
            SlidingPae = items.GetValue("SlidingPae", SlidingPae);
            SlidingPaeFndn = items.GetValue("SlidingPaeFndn", SlidingPaeFndn);
            SlidingPir = items.GetValue("SlidingPir", SlidingPir);
            SlidingPirFndn = items.GetValue("SlidingPirFndn", SlidingPirFndn);
            SlidingRein = items.GetValue("SlidingRein", SlidingRein);
            SlidingReinPae = items.GetValue("SlidingReinPae", SlidingReinPae);
            SlidingReinPir = items.GetValue("SlidingReinPir", SlidingReinPir);
            SPullout = items.GetValue("SPullout", SPullout);
            UltraBlock_Overturning = items.GetValue("UltraBlock_Overturning", UltraBlock_Overturning);
            Uncertainty = items.GetValue("Uncertainty", Uncertainty);
        }

        public void SaveObjectData(cSaveItems items)
        {
            if (items == null)
                return;

            // The keys equal the field names and the strings that LoadObjectData reads. Changing
            // one on only one side makes older files load the fallback for that field.
            items.AddValue("Bearing", Bearing);
            items.AddValue("Bearing_GR", Bearing_GR);
            items.AddValue("BearingLRFD_Pae_S1b", BearingLRFD_Pae_S1b);
            items.AddValue("BearingLRFD_Pir_S1b", BearingLRFD_Pir_S1b);
            items.AddValue("BearingLRFD_S1b", BearingLRFD_S1b);
            items.AddValue("BearingLRFD_Service", BearingLRFD_Service);
            items.AddValue("BearingWSurcharge", BearingWSurcharge);
            items.AddValue("Bending", Bending);
            items.AddValue("ConnPeak", ConnPeak);
            items.AddValue("Eccentricity", Eccentricity);
            items.AddValue("Eccentricity_Pae_S1a", Eccentricity_Pae_S1a);
            items.AddValue("Eccentricity_Pae_S1aF", Eccentricity_Pae_S1aF);
            items.AddValue("Eccentricity_Pae_S1b", Eccentricity_Pae_S1b);
            items.AddValue("Eccentricity_Pir_S1a", Eccentricity_Pir_S1a);
            items.AddValue("Eccentricity_Pir_S1aF", Eccentricity_Pir_S1aF);
            items.AddValue("Eccentricity_Pir_S1b", Eccentricity_Pir_S1b);
            items.AddValue("Eccentricity_S1a", Eccentricity_S1a);
            items.AddValue("Eccentricity_S1aF", Eccentricity_S1aF);
            items.AddValue("Eccentricity_S1b", Eccentricity_S1b);
            items.AddValue("Eccentricity_S1bF", Eccentricity_S1bF);
            items.AddValue("Eccentricity_Service", Eccentricity_Service);
            items.AddValue("Eccentricity_ServiceF", Eccentricity_ServiceF);
            items.AddValue("EccentricityNoSurcharge", EccentricityNoSurcharge);
            items.AddValue("EccentricityWall", EccentricityWall);
            items.AddValue("EccLRFD_Pae_S1a", EccLRFD_Pae_S1a);
            items.AddValue("EccLRFD_Pae_S1aF", EccLRFD_Pae_S1aF);
            items.AddValue("EccLRFD_Pae_S1b", EccLRFD_Pae_S1b);
            items.AddValue("EccLRFD_Pae_S1bF", EccLRFD_Pae_S1bF);
            items.AddValue("EccLRFD_Pir_S1a", EccLRFD_Pir_S1a);
            items.AddValue("EccLRFD_Pir_S1aF", EccLRFD_Pir_S1aF);
            items.AddValue("EccLRFD_Pir_S1b", EccLRFD_Pir_S1b);
            items.AddValue("EccLRFD_Pir_S1bF", EccLRFD_Pir_S1bF);
            items.AddValue("EccLRFD_S1a", EccLRFD_S1a);
            items.AddValue("EccLRFD_S1aF", EccLRFD_S1aF);
            items.AddValue("EccLRFD_S1b", EccLRFD_S1b);
            items.AddValue("EccLRFD_S1bF", EccLRFD_S1bF);
            items.AddValue("EccLRFD_Service", EccLRFD_Service);
            items.AddValue("EccLRFD_ServiceF", EccLRFD_ServiceF);
            items.AddValue("EccMaxInternal", EccMaxInternal);
            items.AddValue("Gr_Overturning", Gr_Overturning);
            items.AddValue("Gr_Overturning_Internal", Gr_Overturning_Internal);
            items.AddValue("Overturning", Overturning);
            items.AddValue("OverturningMin", OverturningMin);
            items.AddValue("Pullout", Pullout);
            items.AddValue("Shear", Shear);
            items.AddValue("Sliding", Sliding);
            items.AddValue("SlidingBase", SlidingBase);
            items.AddValue("SlidingFndn", SlidingFndn);
            items.AddValue("SlidingPae", SlidingPae);
            items.AddValue("SlidingPaeFndn", SlidingPaeFndn);
            items.AddValue("SlidingPir", SlidingPir);
            items.AddValue("SlidingPirFndn", SlidingPirFndn);
            items.AddValue("SlidingRein", SlidingRein);
            items.AddValue("SlidingReinPae", SlidingReinPae);
            items.AddValue("SlidingReinPir", SlidingReinPir);
            items.AddValue("SPullout", SPullout);
            items.AddValue("UltraBlock_Overturning", UltraBlock_Overturning);
            items.AddValue("Uncertainty", Uncertainty);
        }
    }
}

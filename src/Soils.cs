/*
 * Holds the soil parameters for one zone of the model and moves them between three places: another
 * instance (the copy constructor and Copy), a cSaveItems store (LoadObjectData and
 * SaveObjectData), and the "Soils" section of the main ini file (ReadDefaults and SaveDefaults),
 * which is keyed by a zone string. The saturated unit weight is not stored at all; it is derived
 * on every read from SpecificGravity, VoidRatio and GlobalVar.GammaWater. The ini methods fill or
 * read the soil argument rather than the instance they are called on. Cohesion and unit-weight
 * keys carry a US_ or metric_ prefix chosen by Util.EngUnits, so each unit system keeps its own
 * values. A value round-trips only while the key names in each reader and its writer stay
 * identical.
 */
using System.Globalization;
using System.Linq;

namespace CydaZo
{
    /// <summary>
    /// One soil record with plain settable properties and one computed property, GammaSat; every
    /// settable property is copied by both copy paths and written by SaveObjectData.
    /// </summary>
    public class Soils
    {

        #region  ' Properties

        /// <summary>
        /// Free-text label set from the constructors' name argument and saved under "SoilZone"; it
        /// is separate from the zone string that ReadDefaults and SaveDefaults switch on.
        /// </summary>
        public string SoilZone { get; set; }

        /// <summary>
        /// Every fallback for this value in this class is produced by Util.Radians (30.0 for most
        /// zones, 40.0 for leveling pads, 34.0 for drain zones), so values assigned directly should
        /// match whatever that method returns.
        /// </summary>
        public double Phi { get; set; }

        /// <summary>
        /// Filled from the constructors' vc argument; in the ini file its keys carry the unit
        /// prefix, so switching Util.EngUnits reads a different entry.
        /// </summary>
        public double Coh { get; set; }

        /// <summary>
        /// LoadObjectData falls back to 120.0 whatever the unit flag, while ReadDefaults picks
        /// 120.0 or 18.85 from Util.EngUnits.
        /// </summary>
        public double Gamma { get; set; }

        /// <summary>
        /// Persisted in cSaveItems under "voidRatio" with a lower-case v; LoadObjectData and
        /// SaveObjectData must keep that exact spelling to find each other's entry.
        /// </summary>
        public double VoidRatio { get; set; }

        /// <summary>
        /// Computed on each read and never stored, so changing SpecificGravity or VoidRatio changes
        /// it at once. Example: with SpecificGravity 2.68 and VoidRatio 0.4 the result is
        /// GammaWater × 3.08 / 1.4 = 2.2 × GammaWater. A fresh default instance gives GammaWater ×
        /// 0 / 1 = 0.
        /// </summary>
        public double GammaSat
        {
            get
            {
                // Double arithmetic throws nothing here; a VoidRatio of -1.0 divides by zero and
                // yields infinity or NaN instead.
                return GlobalVar.GammaWater * (SpecificGravity + VoidRatio) / (1.0 + VoidRatio);
            }
        }

        /// <summary>
        /// The constructors set 1.0, while the ini fallback is 0.7. ReadDefaults fills it only for
        /// the foundation and in-fill cases, and both of those read the same unsuffixed
        /// "FrictionFactors" key.
        /// </summary>
        public double FrictionFactors { get; set; }

        /// <summary>
        /// Starts false in the main constructors. No ini key stores it, so it travels only through
        /// the copy paths and cSaveItems.
        /// </summary>
        public bool UseFrictionFactors { get; set; }

        /// <summary>
        /// No constructor sets this, so it stays 0 until loaded. Among the ini cases, only
        /// internalSoil and defaultInternalSoil read it.
        /// </summary>
        public double CrushedStoneAngle { get; set; }

        public double CrushedStoneOffset { get; set; }

        /// <summary>
        /// The first main constructor leaves this null; LoadObjectData falls back to "Class 2" when
        /// the key is absent.
        /// </summary>
        public string FillTypes { get; set; }

        /// <summary>
        /// Feeds GammaSat directly. Most ini cases share a single "SpecificGravity" key, so every
        /// zone that reads it gets the same number.
        /// </summary>
        public double SpecificGravity { get; set; }

        /// <summary>
        /// Neither main constructor nor the ini methods touch this or AllowableBearingSeis; both
        /// are set only by the copy paths and cSaveItems, where the fallback is zero.
        /// </summary>
        public double AllowableBearing { get; set; }

        public double AllowableBearingSeis { get; set; }

        #endregion

        #region ' Default constructor

        /// <summary>
        /// Leaves every number at 0, both strings at null and UseFrictionFactors false.
        /// </summary>
        public Soils()
        {

        }

        #endregion

        #region ' Copy constructor

        /// <summary>
        /// A null argument leaves the instance as the parameterless constructor would; otherwise
        /// every settable property is copied and GammaSat follows from the copied inputs.
        /// </summary>
        public Soils(Soils soils)
        {
            if (soils == null) return;
            SoilZone = soils.SoilZone;
            Phi = soils.Phi;
            Coh = soils.Coh;
            Gamma = soils.Gamma;
            VoidRatio = soils.VoidRatio;
            CrushedStoneAngle = soils.CrushedStoneAngle;
            CrushedStoneOffset = soils.CrushedStoneOffset;
            FillTypes = soils.FillTypes;
            FrictionFactors = soils.FrictionFactors;
            UseFrictionFactors = soils.UseFrictionFactors;
            SpecificGravity = soils.SpecificGravity;
            AllowableBearing = soils.AllowableBearing;
            AllowableBearingSeis = soils.AllowableBearingSeis;
        }

        #endregion

        #region ' Main constructor

        /// <summary>
        /// CrushedStoneAngle, CrushedStoneOffset and both bearing values stay 0 and FillTypes stays
        /// null; the friction factor starts at 1.0 with the flag off.
        /// </summary>
        public Soils(double phi, double vc, double gamma, string name, double voidRatio, double specificGravity)
        {
            SoilZone = name;
            Phi = phi;
            Coh = vc;
            Gamma = gamma;
            VoidRatio = voidRatio;

            FrictionFactors = 1.0;
            UseFrictionFactors = false;
            SpecificGravity = specificGravity;
        }

        /// <summary>
        /// Same as the constructor above, except that FillTypes is also set; note that fillType
        /// comes before specificGravity in the parameter order.
        /// </summary>
        public Soils(
            double phi,
            double vc,
            double gamma,
            string name,
            double voidRatio,
            string fillType,
            double specificGravity)
        {
            SoilZone = name;
            Phi = phi;
            Coh = vc;
            Gamma = gamma;
            VoidRatio = voidRatio;
            FillTypes = fillType;

            FrictionFactors = 1.0;
            UseFrictionFactors = false;
            SpecificGravity = specificGravity;
        }

        #endregion

        #region ' Copy Method

        /// <summary>
        /// Overwrites every settable property of this instance from source. Unlike the copy
        /// constructor it has no null guard, so a null source throws NullReferenceException at the
        /// first read.
        /// </summary>
        public void Copy(Soils source)
        {
            SoilZone = source.SoilZone;
            Phi = source.Phi;
            Coh = source.Coh;
            Gamma = source.Gamma;
            VoidRatio = source.VoidRatio;
            CrushedStoneAngle = source.CrushedStoneAngle;
            CrushedStoneOffset = source.CrushedStoneOffset;
            FillTypes = source.FillTypes;
            FrictionFactors = source.FrictionFactors;
            UseFrictionFactors = source.UseFrictionFactors;
            SpecificGravity = source.SpecificGravity;
            AllowableBearing = source.AllowableBearing;
            AllowableBearingSeis = source.AllowableBearingSeis;
        }

        #endregion

        #region

        /// <summary>
        /// LoadObjectData returns early on null items, so a null argument yields an all-zero
        /// instance.
        /// </summary>
        public Soils(cSaveItems items)
        {
            LoadObjectData(items);
        }

        #endregion

        #region  ' File processing

        /// <summary>
        /// Every GetValue call carries a fallback used when the key is missing, so an old or
        /// partial store still yields a complete record. The key names must match those in
        /// SaveObjectData exactly.
        /// </summary>
        public void LoadObjectData(cSaveItems items)
        {
            if (items == null) return;
            // An absent label becomes an empty string rather than null.
            SoilZone = items.GetValue("SoilZone", "");
            Phi = items.GetValue("Phi", Util.Radians(30.0));
            Coh = items.GetValue("Coh", 0.0);
            Gamma = items.GetValue("Gamma", 120.0);
            VoidRatio = items.GetValue("voidRatio", 0.4);
            CrushedStoneAngle = items.GetValue("CrushedStoneAngle", Util.Radians(45.0));
            // The offset fallback is Util.ft_mt(1.0), whereas Gamma's fallback below is a fixed
            // 120.0.
            CrushedStoneOffset = items.GetValue("CrushedStoneOffset", Util.ft_mt(1.0));
            
            string levelingPad = items.GetEnumValue("LevelingPad", LevelingPdTypes.lpGravel.ToString());
            FillTypes = items.GetValue("FillTypes", "Class 2");
            FrictionFactors = items.GetValue("FrictionFactors", 1.0);
            UseFrictionFactors = items.GetValue("UseFrictionFactors", false);
            SpecificGravity = items.GetValue("SpecificGravity", 2.68);
            AllowableBearing = items.GetValue("AllowableBearing", 0.0f);
            AllowableBearingSeis = items.GetValue("AllowableBearingSeis", 0.0f);
        }

        /// <summary>
        /// Writes the same thirteen keys that LoadObjectData reads. GammaSat is not written because
        /// it is rebuilt from SpecificGravity and VoidRatio after loading; a null items does
        /// nothing.
        /// </summary>
        public void SaveObjectData(cSaveItems items)
        {
            if (items == null) return;
            items.AddValue("SoilZone", SoilZone);
            items.AddValue("Phi", Phi);
            items.AddValue("Coh", Coh);
            items.AddValue("Gamma", Gamma);
            items.AddValue("voidRatio", VoidRatio);
            items.AddValue("CrushedStoneAngle", CrushedStoneAngle);
            items.AddValue("CrushedStoneOffset", CrushedStoneOffset);
            items.AddValue("FillTypes", FillTypes);
            items.AddValue("FrictionFactors", FrictionFactors);
            items.AddValue("UseFrictionFactors", UseFrictionFactors);
            items.AddValue("SpecificGravity", SpecificGravity);
            items.AddValue("AllowableBearing", AllowableBearing);
            items.AddValue("AllowableBearingSeis", AllowableBearingSeis);
        }
        #endregion

        #region ' Load Defaults from .ini file

        /// <summary>
        /// Fills the soil argument from the "Soils" section of the main ini file for the named
        /// zone; the instance it is called on is not changed. For each field, the file's text, or
        /// the fallback text when the key is missing, is passed through ParserClass.CodeParser and
        /// the result is assigned. Fields a case does not list keep their previous values. For
        /// example, "surchargeSoil" sets only Gamma.
        /// </summary>
        public void ReadDefaults(Soils soil, string soilZone)
        {
            // Only the cohesion and unit-weight keys take this prefix. Friction angle, void ratio,
            // specific gravity and the crushed-stone keys are shared by both unit systems.
            string engUnitLabel = Util.EngUnits ? "US_" : "metric_";
            double gammaSoil = Util.EngUnits ? 120.0 : 18.85;  // lb/ft³, kN/m³
            double gammaLP = Util.EngUnits ? 135.0 : 21.2; // lb/ft³, kN/m³

            // The file is opened again on every call, so edits made by SaveDefaults are seen by
            // the next read.
            IniFile ini = Util.OpenMainIni();
            ParserClass pc = new ParserClass();
            // An unrecognised zone falls to the empty default branch and leaves soil untouched.
            switch (soilZone)
            {
                case "internalSoil":
                    // The fallback is formatted with the invariant culture so its decimal
                    // separator is always a period before it reaches the parser.
                    soil.Phi = pc.CodeParser(ini.IniReadValue("Soils", "internalSoilsPhi", Util.Radians(30.0).ToString(CultureInfo.InvariantCulture)));
                    soil.Coh = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "internalSoilsCoh", "0"));
                    soil.Gamma = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "internalSoilsGamma", gammaSoil.ToString()));
                    // The fallback is soil's own current VoidRatio, so when the key is missing the
                    // existing value stays in place. The other zones fall back to "0.4" instead.
                    soil.VoidRatio = pc.CodeParser(ini.IniReadValue("Soils", "internalSoilsVoidRatio", soil.VoidRatio.ToString(CultureInfo.InvariantCulture)));
                    soil.SpecificGravity = pc.CodeParser(ini.IniReadValue("Soils", "SpecificGravity", "2.68"));
                    // "F1" formats the fallback with one decimal place before it is parsed, so a
                    // missing key yields the rounded value.
                    soil.CrushedStoneAngle = pc.CodeParser(ini.IniReadValue("Soils", "CrushedStoneAngle", Util.Radians(45.0).ToString("F1")));
                    soil.CrushedStoneOffset = pc.CodeParser(ini.IniReadValue("Soils", "CrushedStoneOffset", Util.ft_mt(1.0).ToString(CultureInfo.InvariantCulture)));
                    break;
                // Reads the same fields as the internal case except the crushed-stone pair, which
                // stay as they were.
                case "externalSoil":
                    soil.Phi = pc.CodeParser(ini.IniReadValue("Soils", "externalSoilsPhi", Util.Radians(30.0).ToString(CultureInfo.InvariantCulture)));
                    soil.Coh = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "externalSoilsCoh", "0"));
                    soil.Gamma = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "externalSoilsGamma", gammaSoil.ToString()));
                    soil.VoidRatio = pc.CodeParser(ini.IniReadValue("Soils", "externalSoilsVoidRatio", "0.4"));
                    soil.SpecificGravity = pc.CodeParser(ini.IniReadValue("Soils", "SpecificGravity", "2.68"));
                    break;
                // Of the non-default zones, this is the one that also loads FrictionFactors.
                case "foundationSoil":
                    soil.Phi = pc.CodeParser(ini.IniReadValue("Soils", "foundationSoilsPhi", Util.Radians(30.0).ToString(CultureInfo.InvariantCulture)));
                    soil.Coh = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "foundationSoilsCoh", "0"));
                    soil.Gamma = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "foundationSoilsGamma", gammaSoil.ToString()));
                    soil.VoidRatio = pc.CodeParser(ini.IniReadValue("Soils", "foundationSoilsVoidRatio", "0.4"));
                    // The "FrictionFactors" key has no zone prefix, so the foundation, in-fill and
                    // their default cases all read one shared value.
                    soil.FrictionFactors = pc.CodeParser(ini.IniReadValue("Soils", "FrictionFactors", "0.7"));
                    soil.SpecificGravity = pc.CodeParser(ini.IniReadValue("Soils", "SpecificGravity", "2.68"));
                    break;
                // Leveling pads fall back to the heavier gammaLP instead of gammaSoil, and to a
                // 40.0 friction angle.
                case "levelingPadGravel":
                    soil.Phi = pc.CodeParser(ini.IniReadValue("Soils", "levelingPadSoilsPhi", Util.Radians(40.0).ToString(CultureInfo.InvariantCulture)));
                    soil.Coh = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "levelingPadSoilsCoh", "0"));
                    soil.Gamma = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "levelingPadSoilsGamma", gammaLP.ToString()));
                    soil.SpecificGravity = pc.CodeParser(ini.IniReadValue("Soils", "SpecificGravity", "2.68"));
                    // Gravel and concrete pads share the "levelingPadSoilsVoidRatio" key, so
                    // saving either one changes what the other reads.
                    soil.VoidRatio = pc.CodeParser(ini.IniReadValue("Soils", "levelingPadSoilsVoidRatio", "0.4"));
                    break;
                // The concrete pad reads no SpecificGravity, so soil keeps whatever value it
                // already had.
                case "levelingPadConcrete":
                    // Unlike most fallbacks, this one is formatted with "F2", giving two decimal
                    // places.
                    soil.Phi = pc.CodeParser(ini.IniReadValue("Soils", "levelingPadSoilsPhiConcrete", Util.Radians(40.0).ToString("F2")));
                    // These two fallback strings are the same for both unit prefixes.
                    soil.Coh = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "levelingPadSoilsCohConcrete", "28800"));
                    soil.Gamma = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "levelingPadSoilsGammaConcrete", "140"));
                    soil.VoidRatio = pc.CodeParser(ini.IniReadValue("Soils", "levelingPadSoilsVoidRatio", "0.4"));
                    break;
                // Only the unit weight is read for surcharge; every other field of soil is left as
                // it was.
                case "surchargeSoil":
                    soil.Gamma = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "SurchargeSoilGamma", gammaSoil.ToString()));
                    break;

                // In-fill reads FrictionFactors from the same key the foundation case uses.
                case "inFillSoil":
                    soil.Phi = pc.CodeParser(ini.IniReadValue("Soils", "inFillSoilsPhi", Util.Radians(30.0).ToString(CultureInfo.InvariantCulture)));
                    soil.Coh = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "inFillSoilsCoh", "0"));
                    soil.Gamma = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "inFillSoilsGamma", gammaSoil.ToString()));
                    soil.VoidRatio = pc.CodeParser(ini.IniReadValue("Soils", "inFillSoilsVoidRatio", "0.4"));
                    soil.FrictionFactors = pc.CodeParser(ini.IniReadValue("Soils", "FrictionFactors", "0.7"));
                    soil.SpecificGravity = pc.CodeParser(ini.IniReadValue("Soils", "SpecificGravity", "2.68"));
                    break;

                // Drain zones default to a 34.0 friction angle instead of 30.0.
                case "drainZoneSoil":
                    soil.Phi = pc.CodeParser(ini.IniReadValue("Soils", "drainZonePhi", Util.Radians(34.0).ToString(CultureInfo.InvariantCulture)));
                    soil.Coh = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "drainZoneCoh", "0"));
                    soil.Gamma = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "drainZoneGamma", gammaSoil.ToString()));
                    soil.VoidRatio = pc.CodeParser(ini.IniReadValue("Soils", "drainZoneVoidRatio", "0.4"));
                    soil.SpecificGravity = pc.CodeParser(ini.IniReadValue("Soils", "SpecificGravity", "2.68"));
                    break;

                // load defaults start

                case "defaultInternalSoil":
                    // The "default…" cases read a parallel set of keys with a "default" prefix, so
                    // a baseline can be kept beside the per-zone values. Their specific-gravity
                    // and friction keys are shared with the plain cases, except where noted below.
                    soil.Phi = pc.CodeParser(ini.IniReadValue("Soils", "defaultInternalSoilsPhi", Util.Radians(30.0).ToString(CultureInfo.InvariantCulture)));
                    soil.Coh = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "defaultInternalSoilsCoh", "0"));
                    soil.Gamma = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "defaultInternalSoilsGamma", gammaSoil.ToString()));
                    // Like the plain internal case, a missing key leaves soil's current VoidRatio
                    // in place.
                    soil.VoidRatio = pc.CodeParser(ini.IniReadValue("Soils", "defaultInternalSoilsVoidRatio", soil.VoidRatio.ToString(CultureInfo.InvariantCulture)));
                    soil.SpecificGravity = pc.CodeParser(ini.IniReadValue("Soils", "SpecificGravity", "2.68"));
                    // The crushed-stone keys carry no "default" prefix, so this case and
                    // internalSoil read the same two entries.
                    soil.CrushedStoneAngle = pc.CodeParser(ini.IniReadValue("Soils", "CrushedStoneAngle", Util.Radians(45.0).ToString("F1")));
                    soil.CrushedStoneOffset = pc.CodeParser(ini.IniReadValue("Soils", "CrushedStoneOffset", Util.ft_mt(1.0).ToString(CultureInfo.InvariantCulture)));
                    break;

                case "defaultExternalSoil":
                    soil.Phi = pc.CodeParser(ini.IniReadValue("Soils", "defaultExternalSoilsPhi", Util.Radians(30.0).ToString(CultureInfo.InvariantCulture)));
                    soil.Coh = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "defaultExternalSoilsCoh", "0"));
                    soil.Gamma = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "defaultExternalSoilsGamma", gammaSoil.ToString()));
                    soil.VoidRatio = pc.CodeParser(ini.IniReadValue("Soils", "defaultExternalSoilsVoidRatio", "0.4"));
                    soil.SpecificGravity = pc.CodeParser(ini.IniReadValue("Soils", "SpecificGravity", "2.68"));
                    break;

                case "defaultFoundationSoil":
                    soil.Phi = pc.CodeParser(ini.IniReadValue("Soils", "defaultFoundationSoilsPhi", Util.Radians(30.0).ToString(CultureInfo.InvariantCulture)));
                    soil.Coh = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "defaultFoundationSoilsCoh", "0"));
                    soil.Gamma = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "defaultFoundationSoilsGamma", gammaSoil.ToString()));
                    soil.VoidRatio = pc.CodeParser(ini.IniReadValue("Soils", "defaultFoundationSoilsVoidRatio", "0.4"));
                    // Reads the same shared "FrictionFactors" key as the foundation and in-fill
                    // cases.
                    soil.FrictionFactors = pc.CodeParser(ini.IniReadValue("Soils", "FrictionFactors", "0.7"));
                    soil.SpecificGravity = pc.CodeParser(ini.IniReadValue("Soils", "SpecificGravity", "2.68"));
                    break;

                case "defaultInFillSoil":
                    soil.Phi = pc.CodeParser(ini.IniReadValue("Soils", "defaultInFillSoilsPhi", Util.Radians(30.0).ToString(CultureInfo.InvariantCulture)));
                    soil.Coh = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "defaultInFillSoilsCoh", "0"));
                    soil.Gamma = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "defaultInFillSoilsGamma", gammaSoil.ToString()));
                    // A missing key keeps soil's current VoidRatio.
                    soil.VoidRatio = pc.CodeParser(ini.IniReadValue("Soils", "defaultInFillSoilsVoidRatio", soil.VoidRatio.ToString(CultureInfo.InvariantCulture)));
                    // Reads "defaultSpecificGravity" rather than the shared "SpecificGravity" key;
                    // defaultdrainZoneSoil does the same.
                    soil.SpecificGravity = pc.CodeParser(ini.IniReadValue("Soils", "defaultSpecificGravity", "2.68"));
                    break;
                case "defaultLevelingPadGravel":
                    soil.Phi = pc.CodeParser(ini.IniReadValue("Soils", "defaultLevelingPadSoilsPhi", Util.Radians(40.0).ToString(CultureInfo.InvariantCulture)));
                    soil.Coh = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "defaultLevelingPadSoilsCoh", "0"));
                    soil.Gamma = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "defaultLevelingPadSoilsGamma", gammaLP.ToString()));
                    // "defaultLevelingVoidRatio" is shared with defaultLevelingPadConcrete.
                    soil.VoidRatio = pc.CodeParser(ini.IniReadValue("Soils", "defaultLevelingVoidRatio", "0.4"));
                    break;

                // Reads no SpecificGravity, so soil's existing value is kept.
                case "defaultLevelingPadConcrete":
                    soil.Phi = pc.CodeParser(ini.IniReadValue("Soils", "defaultLevelingPadSoilsPhiConcrete", Util.Radians(40.0).ToString("F2")));
                    soil.Coh = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "defaultLevelingPadSoilsCohConcrete", "28800"));
                    soil.Gamma = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "defaultLevelingPadSoilsGammaConcrete", "140"));
                    soil.VoidRatio = pc.CodeParser(ini.IniReadValue("Soils", "defaultLevelingVoidRatio", "0.4"));
                    break;

                // The case label and keys use a lower-case "drainZone" after "default"; the label
                // must match the exact string callers pass.
                case "defaultdrainZoneSoil":
                    soil.Phi = pc.CodeParser(ini.IniReadValue("Soils", "defaultdrainZonePhi", Util.Radians(34.0).ToString(CultureInfo.InvariantCulture)));
                    soil.Coh = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "defaultdrainZoneCoh", "0"));
                    soil.Gamma = pc.CodeParser(ini.IniReadValue("Soils", engUnitLabel + "defaultdrainZoneGamma", gammaSoil.ToString()));
                    soil.VoidRatio = pc.CodeParser(ini.IniReadValue("Soils", "defaultdrainZoneVoidRatio", "0.4"));
                    soil.SpecificGravity = pc.CodeParser(ini.IniReadValue("Soils", "defaultSpecificGravity", "2.68"));
                    break;
                    // load defaults end =======================
                default:
                    break;
            }
        }
        #endregion






        #region ' Save Defaults

        /// <summary>
        /// Writes soil's values back under the keys ReadDefaults reads for the same zone, so a save
        /// followed by a read returns them. Numbers are written with the invariant culture. An
        /// unrecognised zone writes nothing.
        /// </summary>
        public void SaveDefaults(Soils soil, string soilZone)
        {
            // The prefix must match the one ReadDefaults builds, or the two methods address
            // different keys.
            string engUnitLabel = Util.EngUnits ? "US_" : "metric_";

            // Each call opens the main ini file and writes its keys one at a time.
            IniFile ini = Util.OpenMainIni();

            switch (soilZone)
            {
                case "internalSoil":
                    ini.IniWriteValue("Soils", "internalSoilsPhi", soil.Phi.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "internalSoilsCoh", soil.Coh.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "internalSoilsGamma", soil.Gamma.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "internalSoilsVoidRatio", soil.VoidRatio.ToString(CultureInfo.InvariantCulture));
                    // Writes GammaSat computed at this moment from soil's SpecificGravity and
                    // VoidRatio. ReadDefaults reads no GammaSat key, so the stored value serves
                    // other readers and goes stale if either input changes.
                    ini.IniWriteValue("Soils", engUnitLabel + "internalSoilsGammaSat", soil.GammaSat.ToString(CultureInfo.InvariantCulture));
                    // This key is shared by most zones, so the last zone saved sets the specific
                    // gravity that all of them read.
                    ini.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "CrushedStoneAngle", CrushedStoneAngle.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "CrushedStoneOffset", CrushedStoneOffset.ToString(CultureInfo.InvariantCulture));
                    break;
                case "externalSoil":
                    ini.IniWriteValue("Soils", "externalSoilsPhi", soil.Phi.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "externalSoilsCoh", soil.Coh.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "externalSoilsGamma", soil.Gamma.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "externalSoilsVoidRatio", soil.VoidRatio.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + " externalSoilsGammaSat", soil.GammaSat.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(CultureInfo.InvariantCulture));
                    break;
                case "foundationSoil":
                    ini.IniWriteValue("Soils", "foundationSoilsPhi", soil.Phi.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "foundationSoilsCoh", soil.Coh.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "foundationSoilsGamma", soil.Gamma.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "foundationSoilsVoidRatio", soil.VoidRatio.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "foundationSoilsGammaSat", soil.GammaSat.ToString(CultureInfo.InvariantCulture));
                    // Only the foundation and defaultFoundation cases write "FrictionFactors", yet
                    // in-fill also reads that key, so a foundation save sets in-fill's value too.
                    ini.IniWriteValue("Soils", "FrictionFactors", soil.FrictionFactors.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(CultureInfo.InvariantCulture));
                    break;
                // Writes SpecificGravity to the shared key, though ReadDefaults' gravel case reads
                // it from that same key.
                case "levelingPadGravel":
                    ini.IniWriteValue("Soils", "levelingPadSoilsPhi", soil.Phi.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "levelingPadSoilsCoh", soil.Coh.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "levelingPadSoilsGamma", soil.Gamma.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "levelingPadSoilsVoidRatio", soil.VoidRatio.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "levelingPadSoilsGammaSat", soil.GammaSat.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(CultureInfo.InvariantCulture));
                    break;
                // Uses the same void-ratio and GammaSat keys as the gravel case, so each save
                // overwrites the other's entries.
                case "levelingPadConcrete":
                    ini.IniWriteValue("Soils", "levelingPadSoilsPhiConcrete", soil.Phi.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "levelingPadSoilsCohConcrete", soil.Coh.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "levelingPadSoilsGammaConcrete", soil.Gamma.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "levelingPadSoilsVoidRatio", soil.VoidRatio.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "levelingPadSoilsGammaSat", soil.GammaSat.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(CultureInfo.InvariantCulture));
                    break;
                case "inFillSoil":
                    ini.IniWriteValue("Soils", "inFillSoilsPhi", soil.Phi.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "inFillSoilsCoh", soil.Coh.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "inFillSoilsGamma", soil.Gamma.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "inFillSoilsVoidRatio", soil.VoidRatio.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "inFillSoilsGammaSat", soil.GammaSat.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(CultureInfo.InvariantCulture));
                    break;
                case "drainZoneSoil":
                    ini.IniWriteValue("Soils", "drainZonePhi", soil.Phi.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "drainZoneCoh", soil.Coh.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "drainZoneGamma", soil.Gamma.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "drainZoneVoidRatio", soil.VoidRatio.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "drainZoneGammaSat", soil.GammaSat.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(CultureInfo.InvariantCulture));
                    break;
                // Unlike internalSoil, this case writes no crushed-stone keys.
                case "defaultInternalSoil":
                    ini.IniWriteValue("Soils", "defaultInternalSoilsPhi", soil.Phi.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "defaultInternalSoilsCoh", soil.Coh.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "defaultInternalSoilsGamma", soil.Gamma.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "defaultInternalSoilsVoidRatio", soil.VoidRatio.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "defaultInternalSoilsGammaSat", soil.GammaSat.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(CultureInfo.InvariantCulture));
                    break;
                case "defaultExternalSoil":
                    ini.IniWriteValue("Soils", "defaultExternalSoilsPhi", soil.Phi.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "defaultExternalSoilsCoh", soil.Coh.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "defaultExternalSoilsGamma", soil.Gamma.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "defaultExternalSoilsVoidRatio", soil.VoidRatio.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "defaultExternalSoilsGammaSat", soil.GammaSat.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(CultureInfo.InvariantCulture));
                    break;
                case "defaultFoundationSoil":
                    ini.IniWriteValue("Soils", "defaultFoundationSoilsPhi", soil.Phi.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "defaultFoundationSoilsCoh", soil.Coh.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "defaultFoundationSoilsGamma", soil.Gamma.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "defaultFoundationSoilsVoidRatio", soil.VoidRatio.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "defaultFoundationSoilsGammaSat", soil.GammaSat.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "FrictionFactors", soil.FrictionFactors.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(CultureInfo.InvariantCulture));
                    break;
                // Writes "defaultLevelingVoidRatio", the key shared with the concrete default
                // case.
                case "defaultLevelingPadGravel":
                    ini.IniWriteValue("Soils", "defaultLevelingPadSoilsPhi", soil.Phi.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "defaultLevelingPadSoilsCoh", soil.Coh.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "defaultLevelingPadSoilsGamma", soil.Gamma.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "defaultLevelingVoidRatio", soil.VoidRatio.ToString(CultureInfo.InvariantCulture));
                    // ReadDefaults' defaultLevelingPadGravel case does not read this key.
                    ini.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(CultureInfo.InvariantCulture));
                    break;
                case "defaultLevelingPadConcrete":
                    ini.IniWriteValue("Soils", "defaultLevelingPadSoilsPhiConcrete", soil.Phi.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "defaultLevelingPadSoilsCohConcrete", soil.Coh.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "defaultLevelingPadSoilsGammaConcrete", soil.Gamma.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "defaultLevelingVoidRatio", soil.VoidRatio.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "SpecificGravity", soil.SpecificGravity.ToString(CultureInfo.InvariantCulture));
                    break;
                // Specific gravity goes to "defaultSpecificGravity", matching the key the read
                // side uses for this zone.
                case "defaultInFillSoil":
                    ini.IniWriteValue("Soils", "defaultInFillSoilsPhi", soil.Phi.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "defaultInFillSoilsCoh", soil.Coh.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "defaultInFillSoilsGamma", soil.Gamma.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "defaultInFillSoilsVoidRatio", soil.VoidRatio.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "defaultInFillSoilsGammaSat", soil.GammaSat.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "defaultSpecificGravity", soil.SpecificGravity.ToString(CultureInfo.InvariantCulture));
                    break;
                // Only the unit weight is saved for surcharge, matching the single field
                // ReadDefaults reads.
                case "surchargeSoil":
                    ini.IniWriteValue("Soils", engUnitLabel + "SurchargeSoilGamma", soil.Gamma.ToString(CultureInfo.InvariantCulture));
                    break;
                // Writes the lower-case "defaultdrainZone…" keys, which match ReadDefaults'
                // matching case exactly.
                case "defaultdrainZoneSoil":
                    ini.IniWriteValue("Soils", "defaultdrainZonePhi", soil.Phi.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "defaultdrainZoneCoh", soil.Coh.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "defaultdrainZoneGamma", soil.Gamma.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", "defaultdrainZoneVoidRatio", soil.VoidRatio.ToString(CultureInfo.InvariantCulture));
                    ini.IniWriteValue("Soils", engUnitLabel + "defaultdrainZoneGammaSat", soil.GammaSat.ToString(CultureInfo.InvariantCulture));
                    // Stored under "defaultSpecificGravity", the key ReadDefaults'
                    // defaultdrainZoneSoil case reads.
                    ini.IniWriteValue("Soils", "defaultSpecificGravity", soil.SpecificGravity.ToString(CultureInfo.InvariantCulture));
                    break;
                default:
                    break;
            }
        }
        #endregion

    }
}

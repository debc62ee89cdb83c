/*
 * Holds the program's user preferences and moves them between two stores. LoadObjectData and
 * SaveObjectData copy them into and out of a cSaveItems collection under one set of keys.
 * SaveDefaults and ReadDefaults write and read the Preference section of the main ini file under a
 * different set of keys, some of them prefixed US_ or metric_ according to Util.EngUnits. The two
 * stores share neither key names nor fallback values, so a value saved through one pair is read
 * back only by the same pair. ProjectWallData is a small record of a wall's number, name,
 * reference elevation and increment, persisted through cSaveItems in the same way.
 */
using System;
using System.Windows.Forms;
using System.Globalization;

namespace CydaZo
{
  /// <summary>
  /// A flat set of settings with no checks in its setters. Its defaults come only from whichever
  /// loader fills it, and the two loaders disagree on several of them. For example, DrainageStone
  /// falls back to Util.pcf_kNm3(100.0) from cSaveItems but to Util.pcf_kNm3(120) from the ini
  /// file.
  /// </summary>
  public class Preferences
  {
    public TDrawingUnitsUS DrawingUnitsUs { get; set; }
    public TDrawingUnitsSI DrawingUnitsSi { get; set; }
    public bool SpecDelta { get; set; }
    /// <summary>
    /// Delta falls back to -1 in both loaders. SaveDefaults writes it with format F2 in the current
    /// culture, so 15 is stored as 15.00 or 15,00 depending on the culture.
    /// </summary>
    public double Delta { get; set; }
    public bool OldGraphic { get; set; }
    public bool BaseFriction { get; set; }
    public bool ForceHeight { get; set; }
    public bool PassiveResistance { get; set; }
    public bool PartialCoverage { get; set; }
    public bool MinEmbedmentDepth { get; set; }
    public bool MNDotSurcharge { get; set; }
    public bool MnDOTCheckBoxInSectionView { get; set; }
    public bool EccentricityCk { get; set; }
    public bool PrintColor { get; set; }
    public bool AsdLRFDCheck { get; set; }
    public bool PrelDesign { get; set; }
    public bool O7HDepth { get; set; }
    public bool NhiDesign { get; set; }
    public bool CkbPassiveDepth { get; set; }
    /// <summary>
    /// ReadDefaults replaces any zero or negative value read from the ini file with Util.ft_mt(2),
    /// and the ini key carries the US_ or metric_ prefix.
    /// </summary>
    public double DepthForPassive { get; set; }
    public bool ExcludeFaceShear { get; set; }
    public double DrainageStone { get; set; }
    public double LvlPadLimit { get; set; }
    public bool ZeroEmbedment { get; set; }
    public bool PifGravity { get; set; }
    public bool MakeGridsEqualLength { get; set; }
    public double MinGridIncrement { get; set; }
    public string SoftwareVendor { get; set; }
    public bool ShowGridElev { get; set; }
    public bool BlockShearInTotalPullout { get; set; }
    public bool GridOnLevelingPad { get; set; }
    public bool ManualReCalc { get; set; }
    public bool ForcesToBaseOfConcretePad { get; set; }
    public bool DesignWithFullAnchors { get; set; }
    public bool TurnOffHints { get; set; }
    public bool DrawBlockLabels { get; set; }
    public double LevelingPadInteraction { get; set; }
    public bool ShowAllowableBearing { get; set; }
    public bool CheckAllUnits { get; set; }
    public bool DrawImageBlockLabels { get; set; }
    /// <summary>
    /// From cSaveItems the fallback is 0.35. From the ini file the final fallback is also 0.35,
    /// because the second of its two reads wins.
    /// </summary>
    public double MinLh { get; set; }
    public string UserName { get; set; }
    public string UserImage { get; set; }
    public bool RoundToInches { get; set; }
    public bool RemoveMinLengths { get; set; }
    public bool SlidingOnFoundation { get; set; }

    public string EstimatingForm { get; set; }
    public bool AASHTOTrialWedge { get; set; }
    public bool LimitFrictionAngleTo34Degrees { get; set; }
    public double IntermediateLength { get; set; }
    /// <summary>
    /// Persisted under WallWidthInPaperSpace in cSaveItems but under MatchLinesInPaperSpace in the
    /// ini file, with fallbacks Util.ft_mt(120.0) and 120 respectively.
    /// </summary>
    public double MatchLinesInPaperSpace { get; set; }
    public bool PrintWallNo { get; set; }
    /// <summary>
    /// The fallback is 100 from cSaveItems. From the ini file it is 100 when Util.EngUnits is true
    /// and 5 otherwise, read under a US_ or metric_ prefixed key.
    /// </summary>
    public double maxCohesion { get; set; }
    public bool DrawGrid { get; set; }
    public bool HeightAtFace { get; set; }
    /// <summary>
    /// Both loaders fall back to 2. ReadDefaults parses it with Int32.Parse, so it must be stored
    /// as whole-number text.
    /// </summary>
    public int MaxBottomSpacing { get; set; }
    public bool NoCohesionOnSliding { get; set; }
    public bool Bowles { get; set; }
    public bool Caltrans { get; set; }
   
    /// <summary>
    /// Leaves every property at its CLR default (false, 0 and null strings) until a loader runs or
    /// the properties are set.
    /// </summary>
    public Preferences() { }
    /// <summary>
    /// Null is accepted here: LoadObjectData returns at once, which gives the same state as the
    /// parameterless constructor.
    /// </summary>
    public Preferences(cSaveItems items) { LoadObjectData(items); }

    /// <summary>
    /// Overwrites properties key by key, with the second argument of each GetValue serving as that
    /// key's fallback. A null items leaves every property untouched. MinEmbedmentDepth,
    /// BlockShearInTotalPullout and GridOnLevelingPad have no key here, so they keep their current
    /// values.
    /// </summary>
    public void LoadObjectData(cSaveItems items)
    {
      if (items == null)
        return;
      SpecDelta = items.GetValue("SpecDelta", false);
      Delta = items.GetValue("Delta", -1.0d);
      OldGraphic = items.GetValue("OldGraphic", false);
      BaseFriction = items.GetValue("BaseFriction", false);
      ForceHeight = items.GetValue("ForceHt", false);
      PassiveResistance = items.GetValue("Passive", false);
      PartialCoverage = items.GetValue("PartialCoverage", false);
      EccentricityCk = items.GetValue("EccentricityCk", false);
      PrintColor = items.GetValue("PrintColor", false);
      AsdLRFDCheck = items.GetValue("ASD_LRFDCheck", false);
      O7HDepth = items.GetValue("O7_Depth", false);
      NhiDesign = items.GetValue("NHIDesign", false);
      CkbPassiveDepth = items.GetValue("ckbPassiveDepth", false);
      DepthForPassive = items.GetValue("DepthForPassive", 0.0d);
      ExcludeFaceShear = items.GetValue("ExcludeFaceShear", false);
      DrainageStone = items.GetValue("DrainageStone", Util.pcf_kNm3(100.0d));
      ZeroEmbedment = items.GetValue("ZeroEmbedment", false);
      PifGravity = items.GetValue("Pif_Gravity", false);
      MakeGridsEqualLength = items.GetValue("GridsEqualLength", false);
      MinGridIncrement = items.GetValue("MinGridIncrement", Util.in_ft(6.0d));
      // Units come back as strings and are matched by name. Only the exact text Inches yields
      // Inches, and any other stored text, including Feet or a misspelling, yields Feet.
      string strUs = items.GetEnumValue("DrawingUnitsUs", TDrawingUnitsUS.Inches.ToString());
      DrawingUnitsUs = strUs == TDrawingUnitsUS.Inches.ToString() ? TDrawingUnitsUS.Inches : TDrawingUnitsUS.Feet;
      // The SI units follow the same rule: any text other than Millimeter maps to Meter.
      string strSi = items.GetEnumValue("DrawingUnitsSi", TDrawingUnitsSI.Millimeter.ToString());
      DrawingUnitsSi = strSi == TDrawingUnitsSI.Millimeter.ToString() ? TDrawingUnitsSI.Millimeter : TDrawingUnitsSI.Meter;
      SoftwareVendor = items.GetValue("SoftwareVendor", "");
      DesignWithFullAnchors = items.GetValue("DesignWithFullAnchors", false);
      IntermediateLength = items.GetValue("IntermediateLength", Util.ft_mt(6.0d));
      TurnOffHints = items.GetValue("TurnOffHints", false);
      DrawBlockLabels = items.GetValue("DrawBlockLabels", true);
      ShowAllowableBearing = items.GetValue("ShowAllowableBearing", false);
      CheckAllUnits = items.GetValue("CheckAllUnits", true);
      DrawImageBlockLabels = items.GetValue("DrawImageBlockLabels", false);
      MinLh = items.GetValue("MinL_H", 0.35);
      // These three pass their own current value as the fallback. When the key is missing, each
      // keeps whatever it held before the call, which is 0 or false on a fresh object.
      LvlPadLimit = items.GetValue("LvlPadLimit", LvlPadLimit);
      ForcesToBaseOfConcretePad = items.GetValue("ForcesToBaseOfConcretePad", ForcesToBaseOfConcretePad);
      LevelingPadInteraction = items.GetValue("LevelingPadInteraction", LevelingPadInteraction);
      ManualReCalc = items.GetValue("ManualReCalc", false);
      UserName = items.GetValue("UserName", "");
      UserImage = items.GetValue("UserImage", "");
      PrelDesign = items.GetValue("PrelDesign", true);
      RoundToInches = items.GetValue("RoundToInches", true);
      RemoveMinLengths = items.GetValue("RemoveMinLengths", false);
      SlidingOnFoundation = items.GetValue("SlidingOnFoundation", false);
      EstimatingForm = items.GetValue("EstimatingForm", "");
      AASHTOTrialWedge = items.GetValue("AASHTOTrialWedge", false);
      LimitFrictionAngleTo34Degrees = items.GetValue("LimitFrictionAngleTo34Degrees", false);
      MatchLinesInPaperSpace = items.GetValue("WallWidthInPaperSpace", Util.ft_mt(120.0d));
      PrintWallNo = items.GetValue("PrintWallNo", false);
      maxCohesion = items.GetValue("maxCohesion", 100.0);
      DrawGrid = items.GetValue("DrawGrid", false);
      HeightAtFace = items.GetValue("HeightAtFace", false);
      MaxBottomSpacing = items.GetValue("MaxBottomSpacing", 2);
      NoCohesionOnSliding = items.GetValue("NoCohesionOnSliding", false);
      Bowles = items.GetValue("Bowles", true);
      Caltrans = items.GetValue("Caltrans", false);
    }
    /// <summary>
    /// Mirrors LoadObjectData with the same key names, so a collection written here reloads the
    /// same values. A null items writes nothing.
    /// </summary>
    public void SaveObjectData(cSaveItems items)
    {
      if (items == null) return;

      items.AddValue("SpecDelta", SpecDelta);
      items.AddValue("Delta", Delta);
      items.AddValue("OldGraphic", OldGraphic);
      items.AddValue("BaseFriction", BaseFriction);
      items.AddValue("ForceHt", ForceHeight);
      // Stores the US units as a plain value under TDrawingUnitsUS. LoadObjectData reads units
      // only from the DrawingUnitsUs and DrawingUnitsSi entries that AddEnumValue writes further
      // down.
      items.AddValue("TDrawingUnitsUS", DrawingUnitsUs.ToString());
      items.AddValue("Passive", PassiveResistance);
      items.AddValue("PartialCoverage", PartialCoverage);
      items.AddValue("EccentricityCk", EccentricityCk);
      items.AddValue("PrintColor", PrintColor);
      items.AddValue("ASD_LRFDCheck", AsdLRFDCheck);
      items.AddValue("O7_Depth", O7HDepth);
      items.AddValue("NHIDesign", NhiDesign);
      items.AddValue("ckbPassiveDepth", CkbPassiveDepth);
      items.AddValue("DepthForPassive", DepthForPassive);
      items.AddValue("ExcludeFaceShear", ExcludeFaceShear);
      items.AddValue("DrainageStone", DrainageStone);
      items.AddValue("ZeroEmbedment", ZeroEmbedment);
      items.AddValue("Pif_Gravity", PifGravity);
      items.AddValue("GridsEqualLength", MakeGridsEqualLength);
      items.AddValue("MinGridIncrement", MinGridIncrement);
      items.AddEnumValue("DrawingUnitsUs", DrawingUnitsUs.ToString());
      items.AddEnumValue("DrawingUnitsSi", DrawingUnitsSi.ToString());
      items.AddValue("SoftwareVendor", SoftwareVendor);
      items.AddValue("DesignWithFullAnchors", DesignWithFullAnchors);
      items.AddValue("IntermediateLength", IntermediateLength);
      items.AddValue("TurnOffHints", TurnOffHints);
      items.AddValue("DrawBlockLabels", DrawBlockLabels);
      items.AddValue("ShowAllowableBearing", ShowAllowableBearing);
      items.AddValue("CheckAllUnits", CheckAllUnits);
      items.AddValue("DrawImageBlockLabels", DrawImageBlockLabels);
      items.AddValue("MinL_H", MinLh);
      items.AddValue("LvlPadLimit", LvlPadLimit);
      items.AddValue("ForcesToBaseOfConcretePad", ForcesToBaseOfConcretePad);
      items.AddValue("LevelingPadInteraction", LevelingPadInteraction);
      items.AddValue("ManualReCalc", ManualReCalc);
      items.AddValue("UserName", UserName);
      items.AddValue("UserImage", UserImage);
      items.AddValue("PrelDesign", PrelDesign);
      items.AddValue("RoundToInches", RoundToInches);
      items.AddValue("RemoveMinLengths", RemoveMinLengths);
      items.AddValue("SlidingOnFoundation", SlidingOnFoundation);
      items.AddValue("EstimatingForm", EstimatingForm);
      items.AddValue("AASHTOTrialWedge", AASHTOTrialWedge);
      items.AddValue("LimitFrictionAngleTo34Degrees", LimitFrictionAngleTo34Degrees);
      items.AddValue("WallWidthInPaperSpace", MatchLinesInPaperSpace);
      items.AddValue("PrintWallNo", PrintWallNo);
      items.AddValue("maxCohesion", maxCohesion);
      items.AddValue("DrawGrid", DrawGrid);
      items.AddValue("HeightAtFace", HeightAtFace);
      items.AddValue("MaxBottomSpacing", MaxBottomSpacing);
      items.AddValue("NoCohesionOnSliding", NoCohesionOnSliding);
      items.AddValue("Bowles", Bowles);
      items.AddValue("Caltrans", Caltrans);
    }
    /// <summary>
    /// Writes the preferences argument, not this instance, to the Preference section of the main
    /// ini file, then shows a confirmation box.
    /// </summary>
    public virtual void SaveDefaults(Preferences preferences)
    {
      // The prefix is fixed once, so every unit-dependent key below uses it. If Util.EngUnits
      // differs between a save and a later read, ReadDefaults looks up the other unit system's
      // keys and gets their values or fallbacks.
      var unitBase = "US_";
      var units = Util.EngUnits;
      if (!units)
        unitBase = "metric_";
      IniFile ini = Util.OpenMainIni();

      // Records the current culture's decimal separator with the values. Most doubles below are
      // written with the invariant culture, but Delta, MatchLinesInPaperSpace and maxCohesion use
      // the current culture, so their text depends on this separator.
      ini.IniWriteValue("TestUnits", "Separator", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
      ini.IniWriteValue("Preference", "ForceHeight", preferences.ForceHeight.ToString());
      ini.IniWriteValue("Preference", "SpecDelta", preferences.SpecDelta.ToString());
      ini.IniWriteValue("Preference", "Delta", preferences.Delta.ToString("F2"));
      ini.IniWriteValue("Preference", "BaseFriction", preferences.BaseFriction.ToString());
      ini.IniWriteValue("Preference", "PassiveResistance", preferences.PassiveResistance.ToString());
      ini.IniWriteValue("Preference", "CkbPassiveDepth", preferences.CkbPassiveDepth.ToString());
      ini.IniWriteValue("Preference", unitBase + "DepthForPassive", preferences.DepthForPassive.ToString(CultureInfo.InvariantCulture));
      ini.IniWriteValue("Preference", "O7HDepth", preferences.O7HDepth.ToString());
      ini.IniWriteValue("Preference", "ExcludeFaceShear", preferences.ExcludeFaceShear.ToString());
      ini.IniWriteValue("Preference", "ZeroEmbedment", preferences.ZeroEmbedment.ToString());
      ini.IniWriteValue("Preference", "PifGravity", preferences.PifGravity.ToString());
      ini.IniWriteValue("Preference", "BlockShearInTotalPullout", preferences.BlockShearInTotalPullout.ToString());
      ini.IniWriteValue("Preference", "ForcesToBaseOfConcretePad", preferences.ForcesToBaseOfConcretePad.ToString());
      ini.IniWriteValue("Preference", "ShowAllowableBearing", preferences.ShowAllowableBearing.ToString());
      ini.IniWriteValue("Preference", "EccentricityCk", preferences.EccentricityCk.ToString());
      ini.IniWriteValue("Preference", "PartialCoverage", preferences.PartialCoverage.ToString());
      ini.IniWriteValue("Preference", "MinEmbedmentDepth", preferences.MinEmbedmentDepth.ToString());
      ini.IniWriteValue("Preference", unitBase + "DrainageStone", preferences.DrainageStone.ToString(CultureInfo.InvariantCulture));
      ini.IniWriteValue("Preference", "AsdLRFDCheck", preferences.AsdLRFDCheck.ToString());
      ini.IniWriteValue("Preference", "NhiDesign", preferences.NhiDesign.ToString());
      ini.IniWriteValue("Preference", "PrelDesign", preferences.PrelDesign.ToString());
      ini.IniWriteValue("Preference", "MakeGridsEqualLength", preferences.MakeGridsEqualLength.ToString());
      ini.IniWriteValue("Preference", "MinLh", preferences.MinLh.ToString(CultureInfo.InvariantCulture));
      ini.IniWriteValue("Preference", unitBase + "MinGridIncrement", preferences.MinGridIncrement.ToString(CultureInfo.InvariantCulture));
      ini.IniWriteValue("Preference", "GridOnLevelingPad", preferences.GridOnLevelingPad.ToString());
      ini.IniWriteValue("Preference", unitBase + "IntermediateLength", preferences.IntermediateLength.ToString(CultureInfo.InvariantCulture));
      ini.IniWriteValue("Preference", "TurnOffHints", preferences.TurnOffHints.ToString());
      ini.IniWriteValue("Preference", "CheckAllUnits", preferences.CheckAllUnits.ToString());
      ini.IniWriteValue("Preference", "PrintColor", preferences.PrintColor.ToString());
      // The vendor value comes from GlobalVar.SoftwareVendor, not from the preferences argument.
      ini.IniWriteValue("Preference", "SoftwareVendor", GlobalVar.SoftwareVendor);
      ini.IniWriteValue("Preference", "DrawingUnitsUs", preferences.DrawingUnitsUs.ToString());
      ini.IniWriteValue("Preference", "DrawingUnitsSi", preferences.DrawingUnitsSi.ToString());
      ini.IniWriteValue("Preference", "UserName", preferences.UserName);
      ini.IniWriteValue("Preference", "UserImage", preferences.UserImage);
      ini.IniWriteValue("Preference", "RoundToInches", preferences.RoundToInches.ToString());
      ini.IniWriteValue("Preference", "RemoveMinLengths", preferences.RemoveMinLengths.ToString());
      ini.IniWriteValue("Preference", "SlidingOnFoundation", preferences.SlidingOnFoundation.ToString());
      ini.IniWriteValue("Preference", "EstimatingForm", preferences.EstimatingForm.ToString());
      ini.IniWriteValue("Preference", "AASHTOTrialWedge", preferences.AASHTOTrialWedge.ToString());
      ini.IniWriteValue("Preference", "LimitFrictionAngleTo34Degrees", preferences.LimitFrictionAngleTo34Degrees.ToString());
      ini.IniWriteValue("Preference", "MatchLinesInPaperSpace", preferences.MatchLinesInPaperSpace.ToString());
      ini.IniWriteValue("Preference", "PrintWallNo", preferences.PrintWallNo.ToString());
      ini.IniWriteValue("Preference", unitBase + "maxCohesion", preferences.maxCohesion.ToString());
      ini.IniWriteValue("Preference", "DrawGrid", preferences.DrawGrid.ToString());
      ini.IniWriteValue("Preference", "HeightAtFace", preferences.HeightAtFace.ToString());
      ini.IniWriteValue("Preference", "MaxBottomSpacing", preferences.MaxBottomSpacing.ToString());
      ini.IniWriteValue("Preference", "NoCohesionOnSliding", preferences.NoCohesionOnSliding.ToString());
      ini.IniWriteValue("Preference", "Bowles", preferences.Bowles.ToString());
      ini.IniWriteValue("Preference", "Caltrans", preferences.Caltrans.ToString());

      // Runs after every key has been written, so the box appears only when all writes return
      // without throwing.
      MessageBox.Show("Preferences Saved");
    }

    /// <summary>
    /// Fills the given preferences object from the main ini file, using SaveDefaults' key names and
    /// US_/metric_ prefix rule, with a text fallback for each read. Flags go through Boolean.Parse,
    /// which accepts True or False in any letter case and throws FormatException on any other text.
    /// Numbers go through ParserClass.CodeParser.
    /// </summary>
    public virtual void ReadDefaults(Preferences preferences)
    {
      var unitBase = "US_";
      var ini = Util.OpenMainIni();
      var par = new ParserClass();
      var units = Util.EngUnits;
      if (!units)
        unitBase = "metric_";
      preferences.ForceHeight = Boolean.Parse(ini.IniReadValue("Preference", "ForceHeight", "false"));
      preferences.SpecDelta = Boolean.Parse(ini.IniReadValue("Preference", "SpecDelta", "false"));
      preferences.Delta = par.CodeParser(ini.IniReadValue("Preference", "Delta", "-1"));
      preferences.BaseFriction = Boolean.Parse(ini.IniReadValue("Preference", "BaseFriction", "true"));
      preferences.PassiveResistance = Boolean.Parse(ini.IniReadValue("Preference", "PassiveResistance", "true"));
      preferences.CkbPassiveDepth = Boolean.Parse(ini.IniReadValue("Preference", "CkbPassiveDepth", "false"));
      preferences.DepthForPassive = par.CodeParser(ini.IniReadValue("Preference", unitBase + "DepthForPassive", Util.ft_mt(2).ToString(CultureInfo.InvariantCulture)));
      // A stored zero or negative depth is replaced by Util.ft_mt(2), the same figure used as the
      // fallback text.
      if (preferences.DepthForPassive <= 0)
      {
        preferences.DepthForPassive = Util.ft_mt(2);
      }
      preferences.O7HDepth = Boolean.Parse(ini.IniReadValue("Preference", "O7HDepth", "false"));
      preferences.ExcludeFaceShear = Boolean.Parse(ini.IniReadValue("Preference", "ExcludeFaceShear", "false"));
      preferences.ZeroEmbedment = Boolean.Parse(ini.IniReadValue("Preference", "ZeroEmbedment", "false"));
      preferences.PifGravity = Boolean.Parse(ini.IniReadValue("Preference", "PifGravity", "false"));
      preferences.BlockShearInTotalPullout = Boolean.Parse(ini.IniReadValue("Preference", "BlockShearInTotalPullout", "false"));
      preferences.ForcesToBaseOfConcretePad = Boolean.Parse(ini.IniReadValue("Preference", "ForcesToBaseOfConcretePad", "false"));
      preferences.ShowAllowableBearing = Boolean.Parse(ini.IniReadValue("Preference", "ShowAllowableBearing", "false"));
      preferences.EccentricityCk = Boolean.Parse(ini.IniReadValue("Preference", "EccentricityCk", "true"));
      preferences.PartialCoverage = Boolean.Parse(ini.IniReadValue("Preference", "PartialCoverage", "false"));
      preferences.MinEmbedmentDepth = Boolean.Parse(ini.IniReadValue("Preference", "MinEmbedmentDepth", "false"));
      preferences.DrainageStone = par.CodeParser(ini.IniReadValue("Preference", unitBase + "DrainageStone", Util.pcf_kNm3(120).ToString(CultureInfo.InvariantCulture)));
      // The same guard applies to DrainageStone: for example, a stored -5 becomes
      // Util.pcf_kNm3(120).
      if (preferences.DrainageStone <= 0)
      {
        preferences.DrainageStone = Util.pcf_kNm3(120);
      }
      preferences.AsdLRFDCheck = Boolean.Parse(ini.IniReadValue("Preference", "AsdLRFDCheck", "false"));
      preferences.NhiDesign = Boolean.Parse(ini.IniReadValue("Preference", "NhiDesign", "false"));
      preferences.PrelDesign = Boolean.Parse(ini.IniReadValue("Preference", "PrelDesign", "true"));
      preferences.MakeGridsEqualLength = Boolean.Parse(ini.IniReadValue("Preference", "MakeGridsEqualLength", "True"));
      // MinLh is read twice from the same key. The later read, with fallback 0.35, sets the final
      // value, so a missing key ends at 0.35, not 40.
      preferences.MinLh = par.CodeParser(ini.IniReadValue("Preference", "MinLh", "40"));
      // The fallback and the floor are both 0.5, written as invariant text and parsed back. This
      // applies in both unit systems, even though the key carries a unit prefix.
      preferences.MinGridIncrement = par.CodeParser(ini.IniReadValue("Preference", unitBase + "MinGridIncrement", 0.5.ToString(CultureInfo.InvariantCulture)));
      if (preferences.MinGridIncrement <= 0)
      {
        preferences.MinGridIncrement = par.CodeParser((0.5).ToString(CultureInfo.InvariantCulture));
      }
      preferences.GridOnLevelingPad = Boolean.Parse(ini.IniReadValue("Preference", "GridOnLevelingPad", "false"));
      // The fallback is 6 in both unit systems, and there is no floor check here, so a stored 0 is
      // kept.
      preferences.IntermediateLength = par.CodeParser(ini.IniReadValue("Preference", unitBase + "IntermediateLength", 6.ToString()));
      preferences.TurnOffHints = Boolean.Parse(ini.IniReadValue("Preference", "TurnOffHints", "False"));
      preferences.CheckAllUnits = Boolean.Parse(ini.IniReadValue("Preference", "CheckAllUnits", "false"));
      preferences.PrintColor = Boolean.Parse(ini.IniReadValue("Preference", "PrintColor", "true"));
      preferences.DrawBlockLabels = Boolean.Parse(ini.IniReadValue("Preference", "DrawBlockLabels", "True"));
      preferences.DrawImageBlockLabels = Boolean.Parse(ini.IniReadValue("Preference", "DrawImageBlockLabels", "false"));
      // Uses the same name-matching rule as LoadObjectData: only the text Inches gives Inches and
      // anything else gives Feet. The next line likewise maps everything but Millimeter to Meter.
      preferences.DrawingUnitsUs = ini.IniReadValue("Preference", "DrawingUnitsUs", TDrawingUnitsUS.Inches.ToString()) == TDrawingUnitsUS.Inches.ToString() ? TDrawingUnitsUS.Inches : TDrawingUnitsUS.Feet;
      preferences.DrawingUnitsSi = ini.IniReadValue("Preference", "DrawingUnitsSi", TDrawingUnitsSI.Millimeter.ToString()) == TDrawingUnitsSI.Millimeter.ToString() ? TDrawingUnitsSI.Millimeter : TDrawingUnitsSI.Meter;
      // Reads the same key with the same fallback as the earlier CheckAllUnits read, so the value
      // does not change.
      preferences.CheckAllUnits = Boolean.Parse(ini.IniReadValue("Preference", "CheckAllUnits", "false"));
      preferences.MinLh = par.CodeParser(ini.IniReadValue("Preference", "MinLh", 0.35.ToString(CultureInfo.InvariantCulture)));
      preferences.UserName = ini.IniReadValue("Preference", "UserName", "");
      preferences.UserImage = ini.IniReadValue("Preference", "UserImage", "");
      preferences.RoundToInches = Boolean.Parse(ini.IniReadValue("Preference", "RoundToInches", "True"));
      preferences.RemoveMinLengths = Boolean.Parse(ini.IniReadValue("Preference", "RemoveMinLengths", "false"));
      preferences.SlidingOnFoundation = Boolean.Parse(ini.IniReadValue("Preference", "SlidingOnFoundation", "False"));
      // Kept as raw text, so the fallback leaves EstimatingForm holding the word false rather than
      // an empty string.
      preferences.EstimatingForm = ini.IniReadValue("Preference", "EstimatingForm", "false");
      preferences.AASHTOTrialWedge = Boolean.Parse(ini.IniReadValue("Preference", "AASHTOTrialWedge", "false"));
      preferences.LimitFrictionAngleTo34Degrees = Boolean.Parse(ini.IniReadValue("Preference", "LimitFrictionAngleTo34Degrees", "false"));
      // No unit prefix and no floor here, so the same number is read back in both unit systems.
      preferences.MatchLinesInPaperSpace = par.CodeParser(ini.IniReadValue("Preference", "MatchLinesInPaperSpace", "120"));
      preferences.PrintWallNo = Boolean.Parse(ini.IniReadValue("Preference", "PrintWallNo", "False"));
      // The branch changes only the fallback, 100 or 5; the key already carries the matching
      // prefix from unitBase.
      if (Util.EngUnits)
        preferences.maxCohesion = par.CodeParser(ini.IniReadValue("Preference", unitBase + "maxCohesion", "100"));
      else
      {
        preferences.maxCohesion = par.CodeParser(ini.IniReadValue("Preference", unitBase + "maxCohesion", "5"));

      }
      preferences.DrawGrid = Boolean.Parse(ini.IniReadValue("Preference", "DrawGrid", "False"));
      preferences.HeightAtFace = Boolean.Parse(ini.IniReadValue("Preference", "HeightAtFace", "False"));
      // Int32.Parse throws on text such as 2.5. The throw ends the read there: properties assigned
      // earlier keep their new values, and the later ones keep their old values.
      preferences.MaxBottomSpacing = Int32.Parse(ini.IniReadValue("Preference", "MaxBottomSpacing", "2"));
      preferences.NoCohesionOnSliding = Boolean.Parse(ini.IniReadValue("Preference", "NoCohesionOnSliding", "False"));
      preferences.Bowles = Boolean.Parse(ini.IniReadValue("Preference", "Bowles", "true"));
      preferences.Caltrans = Boolean.Parse(ini.IniReadValue("Preference", "Caltrans", "false"));
      }
    }


  /// <summary>
  /// A plain record of one wall's identification and reference elevation. The four-argument
  /// constructor sets every field; the cSaveItems constructor fills them through LoadObjectData and
  /// leaves them at their defaults when items is null.
  /// </summary>
  public class ProjectWallData
  {
    public string WallNumber { get; set; }
    public string WallName { get; set; }
    public double ReferenceElevation { get; set; }
    public int ReferenceIncrement { get; set; }

    public ProjectWallData() { }
    public ProjectWallData(string wallNo, string wallName, double referenceElevation, int referenceIncrement)
    {
      WallNumber = wallNo;
      WallName = wallName;
      ReferenceElevation = referenceElevation;
      ReferenceIncrement = referenceIncrement;

    }
    public ProjectWallData(cSaveItems items) { LoadObjectData(items); }
    public void LoadObjectData(cSaveItems items)
    {
      if (items == null)
        return;
      WallNumber = items.GetValue("WallNumber", "");
      WallName = items.GetValue("WallName", "");
      // ReferenceElevation is stored under the key defaultElevation, so the load and save methods
      // must change together if that key is renamed.
      ReferenceElevation = items.GetValue("defaultElevation", (double)0);
      // Missing entries fall back to empty strings and zero, so a wall loaded from an empty
      // collection has an empty number and name rather than null ones.
      ReferenceIncrement = items.GetValue("ReferenceIncrement", (int)0);
    }
    public void SaveObjectData(cSaveItems items)
    {
      if (items == null) return;
      items.AddValue("WallNumber", WallNumber);
      items.AddValue("WallName", WallName);
      items.AddValue("defaultElevation", ReferenceElevation);
      items.AddValue("ReferenceIncrement", ReferenceIncrement);
    }
    }
  }

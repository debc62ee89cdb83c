/*
 * Declares the program's enumerations for units, layers, loads, design codes, block systems, soils
 * and AS options. Every value is implicit by position except rfnone, which is set to 4, so
 * inserting or reordering members changes the integers of those after them.
 */
namespace CydaZo
{
    // Enumerations Begin

    // Output Units Begin
    public enum TDrawingUnitsSI { Millimeter, Meter };
    public enum TDrawingUnitsUS { Inches, Feet };
    // Output Units End

    public enum TStructuralClassification { C, B, A };

    // New Structures Begin
    public enum TLayers { Fndn, LevelingPad, Wall, ReinforcedFill, RetainedFill, RockFill };
    public enum TProperties { height, width, depth, weight, batter, voids, batterSetback, faceArea };
    // New Structures End

    public enum TReinTypes { rfprimary, rfsecondary, rfthird, rfnone = 4 }

    /// <summary>
    /// The 29 members end in a number equal to their implicit value, from SoilMassW0 at 0 to
    /// UniformLoadOverMass28 at 28; inserting a member breaks that match for every later one.
    /// </summary>
    public enum TLoads { SoilMassW0, BlockFaceW1, SoilWedgeW2, MSESoil3, MSESoil4, MSESoil5, MSESoil6, LiveLoadOverMassW7,
    DeadLoadOverMassW8, ExtEarthPressureW9, ExtLiveLoadW10, ExtDeadLoadW11, SeismicPifW12, SeismicPirW13, Seismic1W14,
    Seismic2W15, SeisimcPae16, Blank1W17, LvlPadDeadLoadW18, UniformExtDLW19, UniformIntDLW20, ParapetWallW21,
    HydroDrivingW22, HydroResistingW23, PassiveReistingW24, LiveLoad2W25, LiveLoad2OverMassW26, HorizRailLoadW27, UniformLoadOverMass28};

    public enum TDesign { NCMA, AASHTO, LRFD, AS4678, None, ASD };

    /// <summary>
    /// None is 9 here but 4 in TDesign, so the two None members cannot be converted through their
    /// integer values.
    /// </summary>
    public enum TDesignMethod { NCMA_09_3rd_Ed, AASHTO_LRFD, AASHTO_2002, AASHTO_LRFD_2012, AASHTO_LRFD_2014, CAN_CSA_S6,
    AS_4678, SIMPLIFIED_STIFFNESS, AASHTO_LRFD_2020, None, dmFixed };

    // MDI Files Begin

    // Excavation Begin
    public enum TCalcMode { cmNone, cmNewCalc, cmReCalc };
    // Excavation End

    public enum TSoilTypes { stClay, stSilty, stSand, stStone };

    public enum TBlockSystemName { None, Gravix, Optima };

    public enum LevelingPdTypes { lpGravel, lpConcrete, lpNone };

    public enum TLevelingPad { Gravel, Concrete };

    public enum TASSliding { Class1, Class2, UncontrolledFill, InSitu };

    public enum TASPullout { Class1, Class2, insitu };

    public enum TASSLTypes { yr30, yr100 };

    public enum TASFillTypes { Class1, Class2, Uncontrolled, InSitu };

    public enum TASSCTypes { A, B, C };

    public enum TASServiceState { Strength, Stability, Service, Seismic };

    public enum TASLoadCase { DeadLoad_G1, DeadLoadDriving_G2, DeadLoadSurcharge_G3, DeadLoadToe_G4, Live_Q1, LiveLoadDriving_Q2, LiveLoadToe_Q3 };

    public enum TASLFTypes { lfStr, lfService };

    /// <summary>
    /// Values are positions, not cycle counts: _1_5 is 2 and _2 is 3.
    /// </summary>
    public enum TASLogCycles { _zero, _one, _1_5, _2 };

    public enum TASGeogridStr { GuranteedMinimum, GuranteedCharacteristic };

    public enum TASCreepReduction { Polyester, Polyethylene, Polypropylene };

    /// <summary>
    /// These names overlap TASCreepReduction shifted by two, so Polyester is 2 here but 0 there;
    /// map by name, not by cast.
    /// </summary>
    public enum TASExtrapolation { NoExtrapolation, _1LogCycle, Polyester, Polyethylene, Polypropylene };

    public enum TASServiceLife { _30Year, _100Year };
    // End MDI Files

    // AASHTO 2002 Begin
    //========================================================
    public enum TLFTypes { lfStrMax, lfStrMin, lfEQMax, lfEQMin, lfService };

    public enum TUnitCapType { ucsDouble, ucsStepped, ucsHalf, ucsNone};

    /// <summary>
    /// ucsHalf and ucsNone also exist in TUnitCapType at other values, 2 and 3 there against 1 and
    /// 0 here.
    /// </summary>
    public enum TUnitCapSize { ucsNone, ucsHalf, ucsFull};

    public enum TDesignCalc {BasicMethod, Coh_Seismic};

    // AASHTO 2002 End

    public enum TRFTypes { rfStatic, rfSeismic, rfService };

    /// <summary>
    /// The first five positions match TLayers, with Wall and lyBlock both 2, but TLayers adds
    /// RockFill at 5.
    /// </summary>
    public enum TLayerTypes { lyFndn, lyLevelingPad, lyBlock, Reinforced, lyRetained};
    // Enumerations End
}

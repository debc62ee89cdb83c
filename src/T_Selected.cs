/*
 * Declares callback delegate types, so any method with a matching signature can be held and called
 * without knowing its target; invoking an unassigned one throws.
 */
using System;
using System.IO; // StreamWriter

namespace CydaZo
{
    // Delegates
    public delegate void dDefineSections(String programName);
    public delegate void dRemoveSections(int idx);
    public delegate void dSetTabControl(int idx);
    public delegate void dCloseSplashScreen(Boolean closeSplashScreen);
    public delegate void dTurn_pnlInputOff(Boolean pnlInput_On);
    public delegate void dTurn_splInputsOff(Boolean splInput_On);
    public delegate void dTurn_pnlBlocksOff(Boolean pnlBlocks_On);
    public delegate void dTurn_pnlGeogridsOff(Boolean pnlGeogrids_On);
    public delegate void dChangeSectionName(String text);
    public delegate void dtslDesignMethod(String text);
    public delegate void dSetDesignLabel(TDesignMethod method);
    public delegate void dGetDesignMethod(Section section);
    public delegate void dSetDesignMethodColors(TDesignMethod method);
    /// <summary>
    /// With several handlers combined, every handler runs but only the last one's bool is returned.
    /// </summary>
    public delegate bool dSetUpCalc(TCalcMode calcMode);
    public delegate bool dSetProgessBar(int value);
    // End of Delegates
}

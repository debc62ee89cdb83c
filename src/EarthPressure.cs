/*
 * Calculates the lateral earth pressure on a retaining wall for either the reinforced internal
 * zone or the external zone behind it. It produces coefficients (Coulomb Ka, Rankine Kp,
 * Mononobe-Okabe Kae) and resultant forces from soil self-weight, surcharge strips, uniform load,
 * cohesion, water and seismic inertia. CalcEarthPressure is the entry point: it sets the
 * failure-plane angle, asks DoTrialWedge whether the geometry needs a trial-wedge search, then
 * runs either the closed-form CalcPa or the search CalcMaxPa, and finally CalcSeismicPa when
 * seismic loading is on. CalcPa and CalcMaxPa copy their results into the wall's shared internal
 * or external EarthPressure object through SetPaInternal or SetPaExternal, and many steps read and
 * write GlobalVar flags, preferences and report lists. Section, WallStructure and the soil inputs
 * (FPhi, FDelta, FFaceAngle, FSlopeAngle in radians, plus FGamma and FLocalHeight) must be set
 * before any calculation runs.
 */
using CydaZo.Routines;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace CydaZo
{
    public class EarthPressure
    {
        public double fpp = 0;
        /// <summary>
        /// Backing store for FPaT. It can hold a negative value, but the FPaT getter reports
        /// anything below zero as 0, so readers never see a negative total.
        /// </summary>
        private double fpat = 0;
        /// <summary>
        /// Backing store for FPaTSeismic. As with fpat, a negative value is kept here but reported
        /// as 0 by the property getter.
        /// </summary>
        private double fpatSeismic = 0;
        public static double FAlpha;

        #region Public Variables

        /// <summary>
        /// Supplies the design type (AASHTO, LRFD and others), the VertInterface switch and the
        /// forced TrialWedge flag that steer almost every branch below. CalcKa, CalcPa and
        /// DoTrialWedge(Section) dereference it, so it must be assigned before they run.
        /// </summary>
        public Section Section { get; set; }
        /// <summary>
        /// Wall whose geometry points, soils, loads and seismic settings feed every calculation. It
        /// also holds the shared InternalEP, ExternalEP and ExternalEP_lvlpad objects that CalcPa,
        /// SetPaInternal, SetPaExternal and GetSeismicMass read or overwrite.
        /// </summary>
        public WallStructure WallStructure { get; set; }

        /// <summary>
        /// When true, DoTrialWedge(bool) skips its live-load, second-live-load and dead-load
        /// position checks, so surcharges alone cannot switch on the trial-wedge search.
        /// </summary>
        public bool Bousinesq { get; set; }
        /// <summary>
        /// Extra lateral force added straight into FPaT by CalcPa. CalcMaxPa, SetPaInternal and
        /// SetPaExternal leave it out of their totals.
        /// </summary>
        public double FBousq { get; set; }

        public bool FZoneInternal { get; set; }         //Bool for internal or external zone (false = external)
        public string FCase { get; set; }               //Current Rankine case (sloping, horizontal, or broken)
        public double FLocalHeight { get; set; }        //Height with wall, vertical soil and slopes
        public double FPhi { get; set; }                //Friction angle of the backfill material
        public double FFactoredPhi { get; set; }        //Friction angle of the backfill material convert to radians
        public double FCoh { get; set; }                //Cohesion of backfill
        public double FGamma { get; set; }              //Bulk Density
        /// <summary>
        /// Unit weight used for the soil below the water level. CalcPa and CalcMaxPa use it in the
        /// FPaw2 and FPaw3 terms of the water split.
        /// </summary>
        public double FGammaSub { get; set; }
        public double FFaceAngle { get; set; }          //Soil face back angle
        public double FSlopeAngle { get; set; }         //Backfill slope angle
        public double FDelta { get; set; }              //Delta, friction angle between wall and soil
        public double FRho { get; set; }                //Failure rough suface angle
        /// <summary>
        /// Set to Geometry.DesignHt on the wall's InternalEP object whenever CalcPa runs for a wall
        /// that is not a gravity wall.
        /// </summary>
        public double InternalDepth { get; set; }
        public double FRho_S { get; set; }              //Failure plane during seismic loading
        public double FndnFRho { get; set; }
        public double FKa { get; set; }                 //Active earth pressure coefficient
        public bool FKaTrialWedge { get; set; }         //Indicates that trial wedge is being used
        public double FKa_seis { get; set; }            //Seismic Active earth pressure coeficient
        public double FPa { get; set; }                 //Active earth pressure
        public double FPaS { get; set; }                //Active earth pressure due to Live Load
        public double FPaS2 { get; set; }               //2nd Live Load
        public double FPaSUniform { get; set; }         //Active earth pressure due to Live Load
        public double FPaSD { get; set; }               //Active earth pressure due to Dead Load
        public double FPaC { get; set; }                //Active earth pressure due to Cohesion
        /// <summary>
        /// Water-split soil forces. FPaw1 is the triangle above the water level using FGamma. FPaw2
        /// is the rectangle caused by that dry overburden acting over the submerged height. FPaw3
        /// already contains FPaw2 plus the submerged triangle, so totals in CalcPa add FPaw1 and
        /// FPaw3 only.
        /// </summary>
        public double FPaw1 { get; set; }
        public double FPaw2 { get; set; }
        public double FPaw3 { get; set; }
        /// <summary>
        /// Hydrostatic force on the back side, 0.5 * GammaWater * head squared, set by
        /// CalcHydrostaticPressure.
        /// </summary>
        public double FPwd { get; set; }
        /// <summary>
        /// Hydrostatic force on the front side. CalcHydrostaticPressure stores it as a negative
        /// number, so adding it to a total reduces the driving force.
        /// </summary>
        public double FPwr { get; set; }
        public double FRu { get; set; }
        /// <summary>
        /// Total active force. The getter returns 0 for any negative stored value, so code that
        /// reads FPaT back after a subtraction such as "- FPaC" sees the clamped figure.
        /// </summary>
        public double FPaT
        {
            get
            {
                if (fpat < 0)
                {
                    return 0;
                }
                else return fpat;
            }
            set { fpat = value; }
        } //Total Active earth pressure
        /// <summary>
        /// Seismic counterpart of FPaT with the same clamp to zero on read. CalcMaxPa fills it from
        /// the chosen wedge's totalSeismic.
        /// </summary>
        public double FPaTSeismic
        {
            get
            {
                if (fpatSeismic < 0)
                {
                    return 0;
                }
                else return fpatSeismic;
            }
            set { fpatSeismic = value; }
        }
        public double FPir { get; set; }                //Force at the soil surface
        public double FPif { get; set; }                //Force of the backfill
        public double FPis { get; set; }                //Force of the Live Load
        public double FPib { get; set; }                //Force at the sloped backfill surface
        public double FPidl { get; set; }               //Force at the sloped backfill surface
        public double FP_ir { get; set; }               //Horizontal external EQ load    
        public double FKae { get; set; }                //Seismic Active Earth Pressure Coefficient
        public double FD_Kae { get; set; }              //Difference in AEP Coefficient
        public double FPae { get; set; }                //Seismic Active Earth Pressure  
        public double FKp { get; set; }                 //Passive Earth Pressure Coefficient
        public double FPp { get; set; }                 //Passive Earth Pressure
        public double FPp1 { get; set; }                //Passive Earth Pressure at embedment depth
        public double FPp2 { get; set; }                //Passive Earth Pressure at end of leveling pad
        public double FPdepth1 { get; set; }            //Depth (height) for calculation of the passive earth pressure
        public double FPdepth2 { get; set; }            //Depth (height) for calculation of the passive earth pressuredepth at end of leveling pad
        public double FPpDepth { get; set; }            //Combined depth of embedment and leveling pad for calculation of the passive earth pressure
        public double FPpassiveWall { get; set; }       // Added to allow passive pressure at toe of blocks.
        public double ResultAngle { get; set; }
        /// <summary>
        /// Written as a side effect each time AASHTOBatter is read for an internal-zone object. It
        /// is otherwise only copied.
        /// </summary>
        public bool FaashtoFace { get; set; }

        /// <summary>
        /// True exactly when this object describes the internal zone. CalcEarthPressure reads it
        /// only in its external, gravity-wall branch.
        /// </summary>
        public bool AashtofPlane
        {
            get
            {
                if (FZoneInternal)
                {
                    return true;
                }
                else return false;
            }
        }
        /// <summary>
        /// For the internal zone, returns whether the wall batter is below 10 degrees and stores
        /// that answer in FaashtoFace. For the external zone it returns false and leaves
        /// FaashtoFace unchanged. It throws if WallStructure is null.
        /// </summary>
        public bool AASHTOBatter
        {
            get
            {
                if (FZoneInternal)
                {
                    // Util.Radians(10) turns 10 degrees into radians, because Geometry.Batter is
                    // compared in radians.
                    if (this.WallStructure.Geometry.Batter < Util.Radians(10))
                    {
                        FaashtoFace = true;
                        return FaashtoFace;
                    }
                    else
                    {
                        FaashtoFace = false;
                        return FaashtoFace;
                    }
                }
                else return false;
            }
        }
        public string FFillType { get; set; }
        /// <summary>
        /// Set to Geometry.HorizontalLoad at the end of CalcPa. No total in this class includes it.
        /// </summary>
        public double FPhor { get; set; }
        /// <summary>
        /// Height that CalcPa or CalcMaxPa last used for the soil force FPa: FLocalHeight for the
        /// internal zone and the (possibly slope-raised) back height for the external zone.
        /// </summary>
        public double DepthExternal { get; set; }

        #endregion Public Variables

        /// <summary>
        /// Every trial wedge built during CalcMaxPa is appended here. Copy empties it, and nothing
        /// here clears it between searches.
        /// </summary>
        protected List<TrialWedge> Wedge = new List<TrialWedge>();
        protected List<TrialWedge> SWedge = new List<TrialWedge>();//Seismic Trial Wedge may not need separate list

        #region earth press constructors

        /// <summary>
        /// Leaves Section and WallStructure null. Both must be assigned before CalcKa, CalcPa,
        /// CalcEarthPressure or DoTrialWedge is called, because those dereference them without
        /// checks.
        /// </summary>
        public EarthPressure()
        {
        }

        /// <summary>
        /// The external flag is stored inverted as FZoneInternal. The wall is taken from
        /// section.WallStructure. All force fields keep their default of zero.
        /// </summary>
        public EarthPressure(Section section, bool external)
        {
            FZoneInternal = !external;
            Section = section;
            WallStructure = section.WallStructure;
        }

        /// <summary>
        /// No Section is stored here, so callers must set Section before methods that read it
        /// (CalcKa, CalcPa, DoTrialWedge). FPaT is assigned through its property, which writes the
        /// backing field fpat.
        /// </summary>
        public EarthPressure(WallStructure wallStructure, bool external)
        {
            WallStructure = wallStructure;
            FPa = 0;
            FPaS = 0;
            FPaS2 = 0;
            FPaSUniform = 0;
            FPaC = 0;
            FPaT = 0;
            FPaw1 = 0;
            FPaw2 = 0;
            FPaw3 = 0;
            FPwr = 0;
            FPwd = 0;
            FRu = 0;
            FPhor = 0;
            FZoneInternal = !external;
        }

        /// <summary>
        /// Stores Section and WallStructure independently, so the wall need not be the one the
        /// section refers to. Forces start at zero and FZoneInternal is the inverse of external.
        /// </summary>
        public EarthPressure(Section section, WallStructure wallStructure, bool external)
        {
            Section = section;
            WallStructure = wallStructure;
            FPa = 0;
            FPaS = 0;
            FPaS2 = 0;
            FPaSUniform = 0;
            FPaC = 0;
            FPaT = 0;
            FPaw1 = 0;
            FPaw2 = 0;
            FPaw3 = 0;
            FPwr = 0;
            FPwd = 0;
            FRu = 0;
            FPhor = 0;
            FZoneInternal = !external;
        }

        ~EarthPressure()
        {
        }

        #endregion earthPress constructors

        #region earth press methods

        #region methods

        /// <summary>
        /// Copies the inputs and results of source onto this object. WallStructure, Bousinesq,
        /// FRho_S, FPidl, InternalDepth, DepthExternal, FPpassiveWall and FFillType are not copied,
        /// so the target keeps its own values for those. The trial-wedge lists are emptied, not
        /// copied.
        /// </summary>
        public virtual void Copy(EarthPressure source)
        {
            Section = source.Section;				//Section for these earth pressures
            FZoneInternal = source.FZoneInternal;				//Bool for internal or external zone (false = external)
            FCase = source.FCase;					//Current Rankine case (sloping, horizontal, or broken)
            FPhi = source.FPhi;					//Friction angle of the backfill material
            FFactoredPhi = source.FFactoredPhi;
            FCoh = source.FCoh;					//Cohesion of backfill
            FGamma = source.FGamma;				//Gamma of backfill (above phreatic surface)
            FGammaSub = source.FGammaSub;				//Gamma of backfill (below phreatic surface)
            FFaceAngle = source.FFaceAngle;				//Soil face back angle
            FSlopeAngle = source.FSlopeAngle;				//Backfill slope angle
            FDelta = source.FDelta;				        //Delta, friction angle between wall and soil
            FRho = source.FRho;					//Calculated failure plane angle
            FndnFRho = source.FndnFRho;
            FKa = source.FKa;						//Active earth pressure coefficient
            FKaTrialWedge = source.FKaTrialWedge;		//Trial Wedge being used
            FKae = source.FKae;					//Seismic earth pressure coefficient
            FPa = source.FPa;						//Active earth pressure
            FPae = source.FPae;					//Seismic earth pressure
            FPaS = source.FPaS;						//Active earth pressure due to Live Load
            FPaS2 = source.FPaS2;					//2nd Live Load
            FPaw1 = source.FPaw1;
            FPaw2 = source.FPaw2;
            FPaw3 = source.FPaw3;
            FPwd = source.FPwd;
            FPwr = source.FPwr;
            FRu = source.FRu;
            FBousq = source.FBousq;
            FPaSUniform = source.FPaSUniform;             //Active earth pressure due to UniformLive Load
            FPaSD = source.FPaSD;						//Active earth pressure due to Dead Load
            FPaC = source.FPaC;						//Active earth pressure due to Cohesion
            //seismic stuff
            FPaT = source.FPaT;				    //Total Active earth pressure
            // Reading source through the FPaT and FPaTSeismic properties copies the clamped
            // values, so a negative stored total arrives here as 0.
            FPaTSeismic = source.FPaTSeismic;
            FPir = source.FPir;					    //Force at the surface
            FPif = source.FPif;					    //Force at the soil
            FPis = source.FPis;					    //Force due to Live Loads
            FPib = source.FPib;
            FP_ir = source.FP_ir;					//Horizontal External EQ Load
            FKae = source.FKae;					//Seismic Active Earth Pressure Coefficient
            FKa_seis = source.FKa_seis;				//AEP using soil properties with 0 kh
            FD_Kae = source.FD_Kae;					//Difference in AEP Coefficient
            FPae = source.FPae;					//Seismic Active Earth Pressure
            FKp = source.FKp;						//Passive earth pressure coefficient
            FPp = source.FPp;						//Passive earth pressure
            FPp1 = source.FPp1;					//Passive earth pressure at top of wall
            FPp2 = source.FPp2;					//Passive earth pressure at toe
            FPdepth1 = source.FPdepth1;				//Calculation embedment depth (fill separation height)
            FPdepth2 = source.FPdepth2;				//Calculation depth (height) from toe
            FPpDepth = source.FPpDepth;				//Total depth (height) for the computation of the passive pressure
            ResultAngle = source.ResultAngle;
            FaashtoFace = source.FaashtoFace;         //Use Softare Batter to AASHTO Face
            FLocalHeight = source.FLocalHeight;       //Local Height used in calculations
            FPhor = source.FPhor;

            // The copy starts with empty trial-wedge lists. The null checks let this work even if
            // a subclass or earlier code has replaced a list with null.
            if (Wedge == null)
            {
                Wedge = new List<TrialWedge>();
            }
            else Wedge.Clear();
            if (SWedge == null)
            {
                SWedge = new List<TrialWedge>();
            }
            else SWedge.Clear();
        }
        /// <summary>
        /// Stores pa as this object's FPa, then writes the water forces, FPa and FPaC into the
        /// wall's shared external EarthPressure object from Routines.GetEarthPressureExternal.
        /// Surcharge forces come from the leveling-pad or plain external result, and the target's
        /// FPaT is rebuilt from them. CalcPa calls it with ru * FPa and CalcMaxPa with the selected
        /// wedge's FPa.
        /// </summary>
        public virtual void SetPaExternal(double pa)
        {
            FPa = pa;
            EarthPressure earthPressure = CydaZo.Routines.Routines.GetEarthPressureExternal(this.WallStructure);

            earthPressure.FPaw1 = FPaw1;
            earthPressure.FPaw2 = FPaw2;
            earthPressure.FPaw3 = FPaw3;
            earthPressure.FPwd = FPwd;
            earthPressure.FPwr = FPwr;

            earthPressure.FPa = FPa;
            earthPressure.FPaC = FPaC;
            // When the leveling-pad calculation applies, the surcharge forces are taken from
            // ExternalEP_lvlpad instead of ExternalEP, so the shared result matches the geometry
            // actually checked.
            if (CydaZo.Routines.Routines.GetCalcLevelingPad(this.WallStructure))
            {
                earthPressure.FPaS = this.WallStructure.ExternalEP_lvlpad.FPaS;          //Active earth pressure due to Live Load                       
                earthPressure.FPaS2 = this.WallStructure.ExternalEP_lvlpad.FPaS2;              //2nd live load
                earthPressure.FPaSD = this.WallStructure.ExternalEP_lvlpad.FPaSD;        //Active earth pressure due to Dead Load
                earthPressure.FPaSUniform = this.WallStructure.ExternalEP_lvlpad.FPaSUniform;  //Active earth pressure due to Uniform Load
            }
            else
            {
                earthPressure.FPaS = this.WallStructure.ExternalEP.FPaS;          //Active earth pressure due to Live Load                       
                earthPressure.FPaS2 = this.WallStructure.ExternalEP.FPaS2;              //2nd live load
                earthPressure.FPaSD = this.WallStructure.ExternalEP.FPaSD;        //Active earth pressure due to Dead Load
                earthPressure.FPaSUniform = this.WallStructure.ExternalEP.FPaSUniform;  //Active earth pressure due to Uniform Load
            }
            // Target total = FPa + FPaS + FPaS2 + FPaSD + FPaSUniform - FPaC. Water forces and
            // FBousq are not included. For example, FPa 10, FPaS 3 and FPaC 2 give 11. A negative
            // result is stored, but reads back as 0.
            earthPressure.FPaT = earthPressure.FPa + earthPressure.FPaS + earthPressure.FPaS2 + earthPressure.FPaSD + earthPressure.FPaSUniform - earthPressure.FPaC;  //Total Active Earth Pressure
            earthPressure.FKaTrialWedge = FKaTrialWedge;
            // With seismic loading on, the target's FPae is copied, and its FPir receives this
            // object's combined inertia force FP_ir rather than its own FPir.
            if (this.WallStructure.Seismic.SeismicOn)
            {
                earthPressure.FPae = FPae;            //Earth Pressure due to Seismic
                earthPressure.FPir = FP_ir;
            }
        }
        /// <summary>
        /// Internal-zone counterpart of SetPaExternal. It stores pa as FPa, then copies water
        /// forces, FPa and FPaC into the wall's shared internal EarthPressure object, takes
        /// surcharges from WallStructure.InternalEP and rebuilds that object's FPaT. FPaS2 is
        /// copied but not added to the total here.
        /// </summary>
        public virtual void SetPaInternal(double pa)
        {
            FPa = pa;

            EarthPressure earthPressure = CydaZo.Routines.Routines.GetEarthPressureInternal(this.WallStructure);

            earthPressure.FPaw1 = FPaw1;
            earthPressure.FPaw2 = FPaw2;
            earthPressure.FPaw3 = FPaw3;
            earthPressure.FPwd = FPwd;
            earthPressure.FPwr = FPwr;

            earthPressure.FPa = FPa;
            earthPressure.FPaC = FPaC;
            // The surcharge forces are read from WallStructure.InternalEP. If that is the same
            // object as the target, these lines write each value back onto itself.
            earthPressure.FPaS = this.WallStructure.InternalEP.FPaS;          //Active earth pressure due to Live Load                       
            earthPressure.FPaS2 = this.WallStructure.InternalEP.FPaS2;              //2nd live load
            earthPressure.FPaSD = this.WallStructure.InternalEP.FPaSD;        //Active earth pressure due to Dead Load
            earthPressure.FPaSUniform = this.WallStructure.InternalEP.FPaSUniform;  //Active earth pressure due to Uniform Load

            // With water present, FPaw1 + FPaw3 replaces FPa in the total. For example, FPaw1 12
            // and FPaw3 49.5 contribute 61.5, not the dry 75.
            if (this.WallStructure.Geometry.Water)
            {
                earthPressure.FPaT = earthPressure.FPaw1 + earthPressure.FPaw3 + earthPressure.FPaS + earthPressure.FPaSD + earthPressure.FPaSUniform - earthPressure.FPaC;  //Total Earth Pressure
            }
            else
            {
                earthPressure.FPaT = earthPressure.FPa + earthPressure.FPaS + earthPressure.FPaSD + earthPressure.FPaSUniform - earthPressure.FPaC;  //Total Earth Pressure
            }
            earthPressure.FKaTrialWedge = FKaTrialWedge;
            if (this.WallStructure.Seismic.SeismicOn)
            {
                earthPressure.FPae = FPae;            //Earth Pressure due to Seismic
                earthPressure.FPir = FP_ir;
            }
        }
        /// <summary>
        /// Coulomb active coefficient: sin²(zeta+phi) / (sin²zeta · sin(zeta-delta) · [1 +
        /// √(sin(phi+delta)·sin(phi-beta) / (sin(zeta-delta)·sin(zeta+beta)))]²). Here zeta is the
        /// wall-back angle from horizontal and beta the backfill slope. It does not use the trial
        /// wedge and changes no fields, but the DoTrialWedge(Section) call it makes updates
        /// GlobalVar state.
        /// </summary>
        public virtual double CalcKa()
        {
            //This function calculates the Active Earth Pressure coefsficients.(Ka)
            double x = 0;
            double zeta;
            // For AASHTO, or LRFD on a wall that is not a gravity wall, a batter under 10 degrees
            // is treated as a vertical back (zeta = 90°). Steeper batters add FFaceAngle. The
            // final else belongs to the outer if, so every other design type uses 90° +
            // FFaceAngle.
            if (Section.DesignType == TDesign.AASHTO || (Section.DesignType == TDesign.LRFD && !GlobalVar.Gravity))
                if (WallStructure.Geometry.Batter < Util.Radians(10))
                {
                    zeta = Math.PI / 2.0;//Batter = 0
                }
                else
                {
                    zeta = Math.PI / 2.0 + FFaceAngle;//Use Software Batter 
                }
            else
            {
                zeta = Math.PI / 2.0 + FFaceAngle;//AASHTO mimic
            }

            // Gravity walls take the slope from Geometry.SlopeAngle rather than from FSlopeAngle.
            double beta = 0;
            if (GlobalVar.Gravity)
                beta = this.WallStructure.Geometry.SlopeAngle;
            else
            {
                // DoTrialWedge(Section) is the first operand, so it runs on every non-gravity call
                // and resets or sets GlobalVar.TrialWedge and may add a report row. For an AASHTO
                // internal calculation without trial wedge, the fill above the reinforcement
                // counts as level.
                if (!DoTrialWedge(Section) && Routines.Routines.IsAASHTOMethod(Section) && FZoneInternal)//To properly calculate AASHTO's EP External
                {
                    beta = 0; //internal earth pressure always horizontal fill plane
                }
                else
                {
                    // For the external zone, when the reinforcement's bottom end lies at or beyond
                    // the slope crest (SlopeOff), the ground behind the reinforced mass is level
                    // and beta is 0. Otherwise FSlopeAngle is used.
                    beta = !FZoneInternal && this.WallStructure.GeoPts.ReinEndBottom.X >= this.WallStructure.GeoPts.SlopeOff.X
                       ? 0
                       : FSlopeAngle;
                }
            }

            // Example with phi 30°, delta 20°, zeta 90°, beta 0: x1 = sin²120° = 0.75, x2 = sin70°
            // = 0.940, cosarg = sin50°·sin30°/sin70° = 0.408, x4 = (1 + 0.638)² = 2.684, so Ka =
            // 0.75 / (0.940 · 2.684) ≈ 0.297.
            double x1 = Util.Square(Math.Sin(zeta + FPhi));
            double x2 = Util.Square(Math.Sin(zeta)) * Math.Sin(zeta - FDelta);

            double cosarg = (Math.Sin(FPhi + FDelta) * Math.Sin(FPhi - beta)) /
                              (Math.Sin(zeta - FDelta) * Math.Sin(zeta + beta));
            double root = Math.Sqrt(cosarg);
            double x3 = 1 + root;
            double x4 = Util.Square(x3);
            try
            {
                x = x1 / (x2 * x4);
            }
            catch { }

            // Zero or negative coefficients are replaced by 0.001, so later force products stay
            // positive and nonzero.
            if (x <= 0)
            {
                x = 0.001F;
            }
            return x;
        }  //Calculates calee coefficient, does not use trial wedge
        /// <summary>
        /// Same Coulomb expression as CalcKa, but the wall back is always taken as 90° +
        /// FFaceAngle, with no batter threshold. CalcEarthPressure stores the result in FKa_seis
        /// for the AASHTO seismic case, and CalcSeismicPa subtracts it from FKae to get the
        /// internal dynamic increment.
        /// </summary>
        public virtual double CalcKa_Seismic()
        {
            //This function calculates the Active Earth Pressure coefsficients.(Ka)
            double x = 0, x1, x2, x3;
            double zeta = Math.PI / 2.0 + FFaceAngle;
            double beta;
            // Level fill (beta 0) unless DoTrialWedge(Section) reports that a trial wedge is
            // needed. The call also updates GlobalVar.TrialWedge and the report rows.
            if (!DoTrialWedge(Section))  //Calculates coefficients of each trial wedge
            {
                beta = 0.0;
            }
            else
            {
                beta = FSlopeAngle;
            }

            x1 = Util.Square(Math.Sin(zeta + FPhi));
            x2 = Util.Square(Math.Sin(zeta)) * Math.Sin(zeta - FDelta);
            x3 = Util.Square(1 + Math.Sqrt((Math.Sin(FPhi + FDelta) *
            Math.Sin(FPhi - beta)) / (Math.Sin(zeta - FDelta) * Math.Sin(zeta + beta))));
            try
            {
                x = x1 / (x2 * x3);
            }
            catch { }
            if (x <= 0)
            {
                x = 0.001F;
            }
            return x;
        }
        /// <summary>
        /// Area of the soil wedge between the wall back and the rupture plane, up to the ground
        /// surface, clamped at zero. CalcPa passes it to Routines.CalcRuRatio when water is
        /// present. The local Phi holds a rupture-plane angle (InternalEP.FRho or the external
        /// FRho), not a friction angle.
        /// </summary>
        public virtual double CalcSoilArea()
        {
            double a = FFaceAngle;
            double Phi;
            double height;
            EarthPressure ext = CydaZo.Routines.Routines.GetEarthPressureExternal(this.WallStructure);
            // Both zones use the same effective height from Routines.GetEffectiveHeight. Only the
            // rupture angle differs between them.
            if (FZoneInternal)
            {
                Phi = this.WallStructure.InternalEP.FRho;
                height = CydaZo.Routines.Routines.GetEffectiveHeight(this.WallStructure, Section.VertInterface);
            }
            else
            {
                Phi = ext.FRho;
                height = CydaZo.Routines.Routines.GetEffectiveHeight(this.WallStructure, Section.VertInterface);
            }

            // e is the angle of the line from the heel (BottomBack for gravity walls,
            // ReinEndBottom otherwise) to the slope crest. Without a slope it falls back to
            // FFaceAngle. It decides whether the rupture plane reaches the surface on the slope or
            // beyond it.
            double e, phi, alpha, L1, L2, x;
            double y = 0;

            //Determine maximum phi
            if (this.WallStructure.Geometry.SlopeAngle > 0)
            {
                if (GlobalVar.Gravity)
                {
                    e = Math.Atan((this.WallStructure.GeoPts.SlopeOff.Y - this.WallStructure.GeoPts.BottomBack.Y) /
                        (this.WallStructure.GeoPts.SlopeOff.X - this.WallStructure.GeoPts.BottomBack.X));
                }
                else
                {
                    e = Math.Atan((this.WallStructure.GeoPts.SlopeOff.Y - this.WallStructure.GeoPts.ReinEndBottom.Y) /
                        (this.WallStructure.GeoPts.SlopeOff.X - this.WallStructure.GeoPts.ReinEndBottom.X));
                }
            }
            else
            {
                e = FFaceAngle;
            }

            // The test always compares the external rupture angle ext.FRho with e, even when Phi
            // holds the internal angle. When the rupture plane is steeper than the line to the
            // crest, the wedge is one triangle solved with the law of sines. Example with level
            // fill, vertical back, Phi 60° and height 5: x = 5/sin60° = 5.77, L1 = 5·sin30° = 2.5,
            // area = 0.5 · 5.77 · 2.5 ≈ 7.22.
            if (ext.FRho > e)
            {
                phi = Math.PI / 2 - Phi - FFaceAngle;
                alpha = Phi - this.WallStructure.Geometry.SlopeAngle;
                L1 = Math.PI / 2.0 + FFaceAngle + this.WallStructure.Geometry.SlopeAngle;
                L2 = height / Math.Cos(FFaceAngle);
                x = L2 * Math.Sin(L1) / Math.Sin(alpha);
                L1 = L2 * Math.Sin(phi);
                y = 0.5 * x * L1;
                if (y < 0)
                {
                    y = 0;
                }
            }
            else
            {
                // Flatter rupture plane: the first triangle is bounded by the line to the crest.
                // The second part, between that line and the rupture plane, is then added.
                phi = Math.PI / 2 - e - FFaceAngle;
                alpha = e - this.WallStructure.Geometry.SlopeAngle;
                L1 = Math.PI / 2.0 + FFaceAngle + this.WallStructure.Geometry.SlopeAngle;
                L2 = height / Math.Cos(FFaceAngle);
                x = L2 * Math.Sin(L1) / Math.Sin(alpha);
                L1 = L2 * Math.Sin(phi);
                double y1 = 0.5 * x * L1;
                if (y1 < 0)
                {
                    y1 = 0;
                }
                // Second triangle: both sides start from the total height of the crest above the
                // heel, height + (SlopeOff.X - height·tan(face)) · tan(slope). That height is
                // divided by sin(Phi) and sin(e), and the two sides are multiplied with the sine
                // of the angle between the lines, e - Phi.
                phi = e - Phi;
                x = (height + (this.WallStructure.GeoPts.SlopeOff.X - height * Math.Tan(FFaceAngle)) * Math.Tan(this.WallStructure.Geometry.SlopeAngle)) / Math.Sin(Phi);
                L2 = (height + (this.WallStructure.GeoPts.SlopeOff.X - height * Math.Tan(FFaceAngle)) * Math.Tan(this.WallStructure.Geometry.SlopeAngle)) / Math.Sin(e);
                L1 = L2 * Math.Sin(phi);
                y = 0.5 * x * L1 + y1;
                if (y < 0)
                {
                    y = 0;
                }
            }
            return y;
        }

        /// <summary>
        /// Closed-form active force calculation (no trial wedge). It sets FKa from CalcKa, finds
        /// the failure plane and where it meets the ground, splits strip surcharges by how much of
        /// each strip lies inside the wedge, and adds uniform, cohesion and water terms. The totals
        /// go into FPaT, and when the water level is above zero they are also pushed to the wall's
        /// shared result through SetPaInternal or SetPaExternal.
        /// </summary>
        public virtual void CalcPa(WallStructure wallStructure)
        {
            // Surcharge forces and FPhor are reset first, because the branches below only assign
            // them when a load falls inside the wedge. Any load that is skipped therefore
            // contributes 0, not a stale value.
            FKa = CalcKa();
            FKaTrialWedge = false;
            FPaS = 0;
            FPaS2 = 0;
            FPaSD = 0;
            FPaSUniform = 0;
            FPhor = 0;
            double ru = 1;

            ///////////////////////
            //Fund Failure Plane
            if (GlobalVar.Gravity)
            {
                // CalcFailurePlane also writes the result into this object's FRho. For gravity
                // walls the angle stays on this object, while the branches below store it on the
                // wall's InternalEP object.
                FRho = CalcFailurePlane(wallStructure, wallStructure.Geometry);
            }
            else if (FZoneInternal && (CydaZo.Routines.Routines.IsAASHTOMethod(this.Section) && !DoTrialWedge(this.Section)))               //AASHTO internal earth pressure calculation
            {
                //Sets RankineCase = Broken, External and Internal Rho the same, so when the Software Batter is used, ensures that AASHTO's horizontal results
                //are same as old method.
                wallStructure.InternalEP.FRho = 45 * Math.PI / 180 + wallStructure.InternalSoil.Phi / 2;
                // For the AASHTO internal case without trial wedge, the rupture angle is fixed at
                // 45° + phi/2. With an internal phi of 30° that is 60°.
                wallStructure.InternalEP.InternalDepth = wallStructure.Geometry.DesignHt;
            }
            else
            {
                // CalcFailurePlane runs on this instance, so for an external object this line sets
                // both this FRho and InternalEP.FRho to the same angle.
                wallStructure.InternalEP.FRho = CalcFailurePlane(wallStructure, wallStructure.Geometry);
                wallStructure.InternalEP.InternalDepth = wallStructure.Geometry.DesignHt;
            }

            // ru, the ratio returned by Routines.CalcRuRatio, only matters for water. It stays 1
            // otherwise and is only used to scale FPa when the result is pushed to the shared
            // object near the end. The two external branches make the same call.
            if (wallStructure.Geometry.Water)
            {
                if (this.FZoneInternal)
                {
                    ru = CydaZo.Routines.Routines.CalcRuRatio(
                        wallStructure,
                        CalcSoilArea(),
                        wallStructure.InternalEP.FRho,
                        wallStructure.InternalSoil.Gamma,
                    wallStructure.InternalSoil.GammaSat,
                    this.Section.VertInterface);
                }
                else if (GlobalVar.Gravity)
                {
                    ru = CydaZo.Routines.Routines.CalcRuRatio(
                        wallStructure,
                        CalcSoilArea(),
                        FRho,
                        wallStructure.ExternalSoil.Gamma,
                        wallStructure.ExternalSoil.GammaSat,
                    this.Section.VertInterface);
                }
                else
                {
                    ru = CydaZo.Routines.Routines.CalcRuRatio(
                    wallStructure,
                    CalcSoilArea(),
                    FRho,
                    wallStructure.ExternalSoil.Gamma,
                    wallStructure.ExternalSoil.GammaSat,
                    this.Section.VertInterface);
                }
            }

            // BackHt is a shared geometry field. It is overwritten again in both zone branches
            // below before any force uses it.
            wallStructure.Geometry.BackHt = FLocalHeight;

            double lloffset = wallStructure.GeoPts.LLOffset.X;
            double DLoffset = wallStructure.GeoPts.DLOffset.X;
            double ll2Offset = wallStructure.GeoPts.LL2Offset.X;
            double llwidth = wallStructure.GeoPts.LLWidth.X;
            double ll2width = wallStructure.GeoPts.LL2Width.X;
            double DLwidth = wallStructure.GeoPts.DLWidth.X;
            double Intercept;
            // Intercept is the x coordinate where the failure plane meets the ground surface (see
            // FindSlopeIntercept). The internal zone of a non-gravity wall measures from
            // BottomBack with InternalEP.FRho. Every other case uses this object's FRho, measured
            // from BottomBack for gravity walls or CalcReinEndBottom otherwise.
            if (GlobalVar.Gravity)
            {
                Intercept = FindSlopeIntercept(wallStructure, FRho, false).X;
            }
            else Intercept = FZoneInternal ? FindSlopeIntercept(wallStructure, wallStructure.InternalEP.FRho, true).X : FindSlopeIntercept(wallStructure, FRho, false).X;

            // Internal zone: soil force over FLocalHeight. Surcharges are applied over DesignHt,
            // through BackHt.
            if (FZoneInternal)                                            ///////////////////////////////////////////////////
            {
                double Depth = FLocalHeight;
                // 0.5 · gamma · H² · Ka. For example, gamma 20, H 5 and Ka 0.3 give 75.
                FPa = 0.5f * FGamma * (Depth * Depth) * FKa;

                DepthExternal = FLocalHeight;
                // Cohesion reduction c · √Ka · H. It is subtracted from every total below.
                FPaC = FCoh * Math.Sqrt(FKa) * FLocalHeight;
                wallStructure.Geometry.BackHt = wallStructure.Geometry.DesignHt;
                // A uniform load is used only when neither a live load nor a dead load exists, and
                // then q · Ka · H applies. While UniformLoad is above zero, the strip-load branch
                // is skipped entirely, so FPaS, FPaS2 and FPaSD stay at the zero set above.
                if (wallStructure.Geometry.UniformLoad > 0)
                {
                    if (wallStructure.Geometry.LiveLoad == 0 && wallStructure.Geometry.DeadLoad == 0)
                    {
                        FPaSUniform = wallStructure.Geometry.UniformLoad * FKa * wallStructure.Geometry.BackHt;//Use effective height as Effective Height = Back Height for internal
                    }
                    else
                    {
                        FPaSUniform = 0;
                    }
                }
                else
                {
                    // Strip load from lloffset to llwidth, where llwidth is used as an end
                    // coordinate. It gives 0 if the strip starts at or past the intercept, and the
                    // full q·Ka·H if it starts at or before SlopeInt.X and reaches past the
                    // intercept. Otherwise it gives a share of (Intercept - SlopeInt.X).
                    if (Intercept <= lloffset)
                    {
                        FPaS = 0;
                    }
                    else if (lloffset <= wallStructure.GeoPts.SlopeInt.X && llwidth > Intercept)
                    {
                        FPaS = wallStructure.Geometry.LiveLoad * FKa * wallStructure.Geometry.BackHt;
                    }
                    else
                    {
                        // Partial strip: the loaded length inside the wedge is (Intercept -
                        // lloffset) when the strip reaches past the intercept, else (llwidth -
                        // lloffset). Example with SlopeInt.X 0, Intercept 4, offset 1, end 10, q
                        // 10, Ka 0.3, H 5: 10 · 3/4 · 0.3 · 5 = 11.25.
                        double x4 = llwidth - wallStructure.GeoPts.SlopeInt.X;
                        if (x4 > Intercept - wallStructure.GeoPts.SlopeInt.X)
                        {
                            FPaS = wallStructure.Geometry.LiveLoad * (Intercept - lloffset) /
                                (Intercept - wallStructure.GeoPts.SlopeInt.X) * FKa * wallStructure.Geometry.BackHt;
                        }
                        else
                        {
                            FPaS = wallStructure.Geometry.LiveLoad * (llwidth - lloffset) /
                                (Intercept - wallStructure.GeoPts.SlopeInt.X) * FKa * wallStructure.Geometry.BackHt;
                        }
                    }

                    // The second live load uses the same rules as the first, with its own offset,
                    // end coordinate and LiveLoad2 intensity.
                    if (Intercept <= ll2Offset)
                    {
                        FPaS2 = 0;
                    }
                    else if (ll2Offset <= wallStructure.GeoPts.SlopeInt.X && ll2width > Intercept)
                    {
                        FPaS2 = wallStructure.Geometry.LiveLoad2 * FKa * wallStructure.Geometry.BackHt;
                    }
                    else
                    {
                        double x4 = ll2width - wallStructure.GeoPts.SlopeInt.X;
                        if (x4 > Intercept - wallStructure.GeoPts.SlopeInt.X)
                        {
                            FPaS2 = wallStructure.Geometry.LiveLoad2 * (Intercept - ll2Offset) /
                                (Intercept - wallStructure.GeoPts.SlopeInt.X) * FKa * wallStructure.Geometry.BackHt;
                        }
                        else
                        {
                            FPaS2 = wallStructure.Geometry.LiveLoad2 * (ll2width - ll2Offset) /
                                (Intercept - wallStructure.GeoPts.SlopeInt.X) * FKa * wallStructure.Geometry.BackHt;
                        }
                    }

                    // The dead-load strip follows the same three cases, giving FPaSD.
                    if (Intercept <= DLoffset)
                    {
                        FPaSD = 0;
                    }
                    else if (DLoffset <= wallStructure.GeoPts.SlopeInt.X && DLwidth > Intercept)
                    {
                        FPaSD = wallStructure.Geometry.DeadLoad * FKa * wallStructure.Geometry.BackHt;
                    }
                    else
                    {
                        double x4 = DLwidth - wallStructure.GeoPts.SlopeInt.X;
                        if (x4 > Intercept - wallStructure.GeoPts.SlopeInt.X)
                        {
                            FPaSD = wallStructure.Geometry.DeadLoad * (Intercept - DLoffset) /
                                (Intercept - wallStructure.GeoPts.SlopeInt.X) * FKa * wallStructure.Geometry.BackHt;
                        }
                        else FPaSD = wallStructure.Geometry.DeadLoad * (DLwidth - DLoffset) /
                                (Intercept - wallStructure.GeoPts.SlopeInt.X) * FKa * wallStructure.Geometry.BackHt;
                    }
                }
            }
            else                           ///////////////////////////////////////////////////////////////////////  
            {
                // External zone: the height starts at DesignHt. With a vertical interface and a
                // slope that begins in front of BottomBack, the height becomes FLocalHeight plus
                // the slope rise up to BottomBack. For example, 2 of run at tan(slope) 0.5 on
                // FLocalHeight 5 gives 6.
                wallStructure.Geometry.BackHt = wallStructure.Geometry.DesignHt;//Use effective height
                if (Section.VertInterface)
                {
                    if (wallStructure.Geometry.SlopeAngle > 0 && wallStructure.GeoPts.SlopeToe.X < wallStructure.GeoPts.BottomBack.X)
                    {
                        double slopeHeightFromVerticalInterface = (wallStructure.GeoPts.BottomBack.X - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
                        wallStructure.Geometry.BackHt = FLocalHeight + slopeHeightFromVerticalInterface;
                    }
                }
                // The soil force and cohesion use this adjusted height. DepthExternal records it
                // for later use.
                FPa = 0.5 * FGamma * (wallStructure.Geometry.BackHt * wallStructure.Geometry.BackHt) * FKa;

                DepthExternal = wallStructure.Geometry.BackHt;
                FPaC = FCoh * Math.Sqrt(FKa) * wallStructure.Geometry.BackHt;
                if (wallStructure.Geometry.UniformLoad > 0)
                {
                    if (wallStructure.Geometry.LiveLoad == 0 && wallStructure.Geometry.DeadLoad == 0)
                    {
                        FPaSUniform = wallStructure.Geometry.UniformLoad * FKa * wallStructure.Geometry.BackHt;
                    }
                    else
                    {
                        FPaSUniform = 0;
                    }
                }
                // Gravity walls: with a vertical interface, a load counts fully when it starts in
                // front of BottomBack and the intercept lies beyond its start. A load starting at
                // zero offset also counts fully. Otherwise it is scaled by (Intercept -
                // offset)/Intercept. For example, Intercept 6 and offset 2 give two thirds of
                // q·Ka·H.
                if (GlobalVar.Gravity)  //Live Load above wall top
                {
                    if (Section.VertInterface)
                    {
                        // The conditions read Geometry.LiveOffset, while the proportional branch
                        // uses the point GeoPts.LLOffset.X.
                        if (wallStructure.Geometry.LiveOffset < wallStructure.GeoPts.BottomBack.X && Intercept > wallStructure.Geometry.LiveOffset)
                        {
                            FPaS = wallStructure.Geometry.LiveLoad * FKa * wallStructure.Geometry.BackHt;
                        }
                    }
                    else if (wallStructure.Geometry.LiveOffset == 0 && Intercept > wallStructure.Geometry.LiveOffset)
                    {
                        FPaS = wallStructure.Geometry.LiveLoad * FKa * wallStructure.Geometry.BackHt;
                    }
                    else
                    {
                        // When the strip starts at or beyond the intercept, no branch assigns
                        // FPaS, so it keeps the 0 set at the top of the method.
                        if (Intercept > lloffset)
                        {
                            FPaS = wallStructure.Geometry.LiveLoad * (Intercept - lloffset) / Intercept * FKa * wallStructure.Geometry.BackHt;
                        }
                    }
                    if (Section.VertInterface)
                    {
                        if (wallStructure.Geometry.LiveLoad2Offset < wallStructure.GeoPts.BottomBack.X && Intercept > wallStructure.Geometry.LiveLoad2Offset)
                        {
                            FPaS2 = wallStructure.Geometry.LiveLoad2 * FKa * wallStructure.Geometry.BackHt;
                        }
                    }
                    else if (wallStructure.Geometry.LiveLoad2Offset == 0 && Intercept > wallStructure.Geometry.LiveLoad2Offset)
                    {
                        FPaS2 = wallStructure.Geometry.LiveLoad2 * FKa * wallStructure.Geometry.BackHt;
                    }
                    else
                    {
                        if (Intercept > ll2Offset)
                        {
                            FPaS2 = wallStructure.Geometry.LiveLoad2 * (Intercept - ll2Offset) / Intercept * FKa * wallStructure.Geometry.BackHt;
                        }
                    }

                    if (Section.VertInterface)
                    {
                        if (wallStructure.Geometry.DeadOffset < wallStructure.GeoPts.BottomBack.X && Intercept > wallStructure.Geometry.DeadOffset)
                        {
                            FPaSD = wallStructure.Geometry.DeadLoad * FKa * wallStructure.Geometry.BackHt;
                        }
                    }
                    else if (wallStructure.Geometry.DeadOffset == 0 && Intercept > wallStructure.Geometry.DeadOffset)
                    {
                        FPaSD = wallStructure.Geometry.DeadLoad * FKa * wallStructure.Geometry.BackHt;
                    }
                    else
                    {
                        if (Intercept > DLoffset)
                        {
                            FPaSD = wallStructure.Geometry.DeadLoad * (Intercept - DLoffset) / Intercept * FKa * wallStructure.Geometry.BackHt;
                        }
                    }
                }
                else   //Live Load behind reinorced zone
                {
                    // Non-gravity external zone: the strips are measured from the reinforcement
                    // end at the top (CalcReinEndTop.X) instead of SlopeInt.X. A strip that ends
                    // at or before the reinforcement end (y <= 0) gives 0.
                    if (Intercept <= lloffset)
                    {
                        FPaS = 0;
                    }
                    else if (lloffset <= wallStructure.GeoPts.CalcReinEndTop.X && llwidth > Intercept)
                    {
                        FPaS = wallStructure.Geometry.LiveLoad * FKa * wallStructure.Geometry.BackHt;
                    }
                    else
                    {
                        // y is how far the strip extends beyond the reinforcement end. If y
                        // exceeds the wedge's surface width beyond that end, the load counts from
                        // its offset to the intercept. Otherwise it counts from its offset to its
                        // end.
                        double y = llwidth - wallStructure.GeoPts.CalcReinEndTop.X;
                        if (y <= 0)
                        {
                            FPaS = 0;
                        }
                        else if (y > Intercept - wallStructure.GeoPts.CalcReinEndTop.X)
                        {
                            FPaS = wallStructure.Geometry.LiveLoad * (Intercept - lloffset) /
                                (Intercept - wallStructure.GeoPts.CalcReinEndTop.X) * FKa * wallStructure.Geometry.BackHt;//active earth pressure due to Live Load
                        }
                        else
                        {
                            FPaS = wallStructure.Geometry.LiveLoad * (llwidth - lloffset) /
                                (Intercept - wallStructure.GeoPts.CalcReinEndTop.X) * FKa * wallStructure.Geometry.BackHt;//active earth pressure due to Live Load
                        }
                    }

                    if (Intercept <= ll2Offset)
                    {
                        FPaS2 = 0;
                    }
                    else if (ll2Offset <= wallStructure.GeoPts.CalcReinEndTop.X && ll2width > Intercept)
                    {
                        FPaS2 = wallStructure.Geometry.LiveLoad2 * FKa * wallStructure.Geometry.BackHt;
                    }
                    else
                    {
                        double y = ll2width - wallStructure.GeoPts.CalcReinEndTop.X;
                        if (y <= 0)
                        {
                            FPaS2 = 0;
                        }
                        else if (y > Intercept - wallStructure.GeoPts.CalcReinEndTop.X)
                        {
                            FPaS2 = wallStructure.Geometry.LiveLoad2 * (Intercept - ll2Offset) /
                                (Intercept - wallStructure.GeoPts.CalcReinEndTop.X) * FKa * wallStructure.Geometry.BackHt;//active earth pressure due to Live Load
                        }
                        else
                        {
                            FPaS2 = wallStructure.Geometry.LiveLoad2 * (ll2width - ll2Offset) /
                                (Intercept - wallStructure.GeoPts.CalcReinEndTop.X) * FKa * wallStructure.Geometry.BackHt;//active earth pressure due to Live Load
                        }
                    }
                }
                // For gravity walls this block sets FPaSD again under the same full-load
                // conditions used a few lines above, with the same values.
                if (GlobalVar.Gravity)
                {
                    if (Section.VertInterface)
                    {
                        if (wallStructure.Geometry.DeadOffset < wallStructure.GeoPts.BottomBack.X && Intercept > wallStructure.Geometry.DeadOffset)
                        {
                            FPaSD = wallStructure.Geometry.DeadLoad * FKa * wallStructure.Geometry.BackHt;
                        }
                    }
                    else if (wallStructure.Geometry.DeadOffset == 0 && Intercept > wallStructure.Geometry.DeadOffset)
                    {
                        FPaSD = wallStructure.Geometry.DeadLoad * FKa * wallStructure.Geometry.BackHt;
                    }
                }
                else
                {
                    // Non-gravity dead load: if the strip ends at or before CalcReinEndTop.X, none
                    // of the branches applies and FPaSD stays 0. Otherwise the covered length is
                    // measured from the reinforcement end.
                    if (Intercept <= DLoffset)
                    {
                        FPaSD = 0;
                    }
                    else if (DLoffset <= wallStructure.GeoPts.CalcReinEndTop.X && DLwidth > Intercept)
                    {
                        FPaSD = wallStructure.Geometry.DeadLoad * FKa * wallStructure.Geometry.BackHt;
                    }
                    else if (DLwidth > wallStructure.GeoPts.CalcReinEndTop.X)
                    {
                        // The last case divides (DLwidth - CalcReinEndTop.X) by the wedge's
                        // surface width beyond the reinforcement end.
                        double y = DLwidth - wallStructure.GeoPts.CalcReinEndTop.X;
                        if (y > Intercept - wallStructure.GeoPts.CalcReinEndTop.X)
                        {
                            FPaSD = wallStructure.Geometry.DeadLoad * (Intercept - DLoffset) /
                                (Intercept - wallStructure.GeoPts.CalcReinEndTop.X) * FKa * wallStructure.Geometry.BackHt;
                        }
                        else FPaSD = wallStructure.Geometry.DeadLoad * (DLwidth - wallStructure.GeoPts.CalcReinEndTop.X) /
                                (Intercept - wallStructure.GeoPts.CalcReinEndTop.X) * FKa * wallStructure.Geometry.BackHt;
                    }
                }
            }

            // Hydrostatic forces are refreshed whenever there is water and the water level at the
            // back is at or above zero. FPwd and FPwr are only added to totals in the external
            // water block further down.
            if (wallStructure.Geometry.Water && (wallStructure.GeoPts.W_ElevBack.Y >= 0))
            {
                CalcHydrostaticPressure();
            }

            // FPhor is recorded for callers. It does not enter FPaT.
            FPhor = wallStructure.Geometry.HorizontalLoad;

            // With water, FPaw1 + FPaw3 stand in for FPa. The water split is only recomputed in
            // the block below, so this total uses whatever FPaw1 and FPaw3 held on entry.
            if (wallStructure.Geometry.Water)
            {
                FPaT = FPaw1 + FPaw3 + FPaS + FPaS2 + FPaSD + FPaSUniform + FBousq - FPaC; ;//Total Earth Pressure
            }
            else
            {
                FPaT = FPa + FPaS + FPaS2 + FPaSD + FPaSUniform + FBousq - FPaC;//Total Earth Pressure
            }
            // Clamps keep the stored totals and components non-negative before they are read or
            // pushed to the shared objects.
            if (FPaT <= 0) FPaT = 0;

            if (FPa <= 0) FPa = 0;

            if (FPaS < 0) FPaS = 0;
            if (FPaSD < 0) FPaSD = 0;
            if (FPaT < 0) FPaT = 0;
            // The water split and the push to the shared result only happen when the water level
            // at the back is strictly above zero. With a dry wall or a level at zero, the method
            // ends with just the totals above.
            if (wallStructure.Geometry.Water && (wallStructure.GeoPts.W_ElevBack.Y > 0))
            {
                if (this.FZoneInternal)
                {
                    if (wallStructure.GeoPts.W_ElevBack.Y >= 0)
                    {
                        // d is the depth from the top to the water level, floored at 0. If the
                        // whole local height is above the water, the soil triangle is dry.
                        // Otherwise it splits at d. Example with gamma 20, sub 10, Ka 0.3, H 5, d
                        // 2: FPaw1 12, FPaw2 36, FPaw3 49.5.
                        double d = wallStructure.Geometry.Ht - wallStructure.GeoPts.W_ElevBack.Y;
                        if (d < 0) d = 0;
                        if (FLocalHeight <= d)
                        {
                            FPaw1 = 0.5 * FGamma * Util.Square(FLocalHeight) * FKa;
                            FPaw2 = 0;
                            FPaw3 = 0;
                        }
                        else
                        {
                            // Internal FPaw2 uses the dry unit weight FGamma for the overburden.
                            // The external branch below uses FGammaSub instead.
                            FPaw1 = 0.5 * FGamma * Util.Square(d) * FKa;
                            FPaw2 = FGamma * d * FKa * (FLocalHeight - d);
                            FPaw3 = FPaw2 + 0.5 * FGammaSub * Util.Square(FLocalHeight - d) * FKa;
                        }
                        // Pushes ru-scaled FPa and the water split into the wall's shared internal
                        // object. There the total is rebuilt without FPaS2 and FBousq.
                        SetPaInternal(ru * FPa);
                    }
                }
                else
                {
                    // External zone: the water depth is taken from the level at the back of the
                    // reinforced mass (W_ElevMSEBack). The height is rounded to 2 decimals before
                    // the comparison, so a height within rounding of d counts as fully dry.
                    double d = wallStructure.Geometry.Ht - wallStructure.GeoPts.W_ElevMSEBack.Y;
                    if (d < 0) d = 0;
                    if (Math.Round(FLocalHeight, 2) <= d)
                    {
                        FPaw1 = 0.5 * FGamma * Util.Square(FLocalHeight) * FKa;
                        FPaw2 = 0;
                        FPaw3 = 0;
                    }
                    else
                    {
                        FPaw1 = 0.5 * FGamma * Util.Square(d) * FKa;
                        if (FLocalHeight > d)
                        {
                            // FPaw2 here uses the submerged unit weight for the overburden term.
                            // FPaw3 again includes FPaw2.
                            FPaw2 = FGammaSub * d * FKa * (FLocalHeight - d);
                            FPaw3 = FPaw2 + 0.5 * FGammaSub * Util.Square(FLocalHeight - d) * FKa;
                        }
                        else
                        {
                            FPaw2 = 0;
                            FPaw3 = 0;
                        }
                    }
                    // Cohesion is recomputed over FLocalHeight, replacing the BackHt-based value
                    // set earlier for the external zone.
                    FPaC = FCoh * Math.Sqrt(FKa) * FLocalHeight;
                    if (wallStructure.Geometry.Water && wallStructure.GeoPts.W_ElevMSEBack.Y >= 0)
                    {
                        CalcHydrostaticPressure();
                    }
                    if (wallStructure.Geometry.Water)
                    {
                        // The external water total also adds the back-side water force FPwd and
                        // the negative front-side force FPwr.
                        FPaT = FPaw1 + FPaw3 + FPaS + FPaS2 + FPaSD + FPaSUniform + FBousq - FPaC + FPwd + FPwr; ;//Total Earth Pressure
                    }
                    else
                    {
                        FPaT = FPa + FPaS + FPaS2 + FPaSD + FPaSUniform + FBousq - FPaC + FPwd + FPwr;//Total Earth Pressure
                    }
                    if (FPaT <= 0) FPaT = 0;

                    if (FPaS < 0) FPaS = 0;
                    if (FPaSD < 0) FPaSD = 0;
                    if (FPaT < 0) FPaT = 0;
                    // Pushes ru-scaled FPa to the shared external object. SetPaExternal rebuilds
                    // that object's FPaT without water forces or FBousq.
                    SetPaExternal(ru * FPa);
                }
            }
        }
        /// <summary>
        /// Passive force at the wall toe, between depth FPdepth1 and FPdepth2. It returns 0 unless
        /// the CkbPassiveDepth preference is on. The pressures are Kp·gamma·depth at both ends,
        /// averaged over the depth difference, and the result is stored in FPpassiveWall.
        /// </summary>
        public virtual double CalcPpWall(WallStructure wallStructure, bool levelingPad)
        {
            // Past this check CkbPassiveDepth is true, so inside the PassiveResistance branch
            // FPdepth1 is always the smaller of DepthForPassive and the embedment.
            if (!GlobalVar.Preferences.CkbPassiveDepth)
            {
                return FPpassiveWall = 0.0; // No passive at wall toe.
            }

            // With PassiveResistance off and levelingPad true, neither branch assigns FPdepth1, so
            // the value left by an earlier call is used.
            if (GlobalVar.Preferences.PassiveResistance)
            {
                ////////////////////
                if (GlobalVar.Preferences.CkbPassiveDepth)
                {
                    FPdepth1 = GlobalVar.Preferences.DepthForPassive < wallStructure.Geometry.Embed ? GlobalVar.Preferences.DepthForPassive : wallStructure.Geometry.Embed;
                }
                else FPdepth1 = wallStructure.Geometry.Embed;
            }
            else if (levelingPad == false)
            {
                FPpassiveWall = 0.0; // No passive at wall toe. Passive given at pad step
                return FPpassiveWall;
            }
            // Rankine passive coefficient tan²(45° + phi/2) of the foundation soil. phi 30° gives
            // Kp = 3.
            FKp = Util.Square(Math.Tan(Math.PI / 4.0 + wallStructure.FoundationSoil.Phi / 2.0));
            // Get_Density returns the effective unit weight for that depth, which accounts for a
            // water table in front.
            FPp1 = Get_Density(wallStructure, FPdepth1) * FPdepth1 * FKp;
            // Extra depth under the toe: the bottom block's length times tan(tilt). A tilted base
            // therefore deepens the passive zone.
            double x2 = wallStructure.WallBlocks[wallStructure.WallBlocks.Count - 1].Length * Math.Tan(wallStructure.Geometry.Tilt);
            FPdepth2 = wallStructure.Geometry.Embed + x2;
            // Both pressures use the unit weight found at FPdepth1, including the deeper one.
            FPp2 = Get_Density(wallStructure, FPdepth1) * FPdepth2 * FKp;
            FPpDepth = FPdepth2 - FPdepth1;
            // Trapezoid area. Example with gamma 18, Kp 3, FPdepth1 0.5 and FPdepth2 0.6: FPp1 27,
            // FPp2 32.4, force (27 + 32.4)/2 · 0.1 = 2.97.
            FPpassiveWall = (FPp1 + FPp2) / 2.0 * FPpDepth;
            if (FPpassiveWall < 0) FPpassiveWall = 0;
            return FPpassiveWall;
        }
        /// <summary>
        /// Passive force in front of the wall down to the bottom of the leveling pad. It is
        /// computed only when PassiveResistance is on. When it is off, FKp is set to 0 and the FPp
        /// already stored is returned unchanged.
        /// </summary>
        public virtual double CalcPp(WallStructure wallStructure)
        {
            double x, x2;
            // The upper depth is DepthForPassive when that preference is on, non-negative and
            // shallower than the embedment. Otherwise it is the embedment. The lower depth is
            // always embedment plus leveling-pad thickness plus the tilt term.
            if (GlobalVar.Preferences.PassiveResistance)
            {
                if (GlobalVar.Preferences.CkbPassiveDepth && GlobalVar.Preferences.DepthForPassive >= 0)
                {
                    if (GlobalVar.Preferences.DepthForPassive < wallStructure.Geometry.Embed)
                    {
                        x = GlobalVar.Preferences.DepthForPassive;
                        x2 = wallStructure.Geometry.Embed + wallStructure.Geometry.LpThickness;
                    }
                    else
                    {
                        x = wallStructure.Geometry.Embed;
                        x2 = wallStructure.Geometry.Embed + wallStructure.Geometry.LpThickness;
                    }
                }
                else
                {
                    x = wallStructure.Geometry.Embed;
                    x2 = wallStructure.Geometry.Embed + wallStructure.Geometry.LpThickness;
                }

                //compute Passive Coefficients

                FKp = Util.Square(Math.Tan(Math.PI / 4.0 + wallStructure.FoundationSoil.Phi / 2.0));
                // Example with embedment 0.6, pad 0.15, DepthForPassive 0.3, no tilt, gamma 18, Kp
                // 3: FPp1 16.2, FPp2 40.5, FPp = 28.35 · 0.45 ≈ 12.76.
                FPdepth1 = x;
                FPp1 = Get_Density(wallStructure, FPdepth1) * FPdepth1 * FKp;

                double x3 = wallStructure.WallBlocks[wallStructure.WallBlocks.Count - 1].Length * Math.Tan(wallStructure.Geometry.Tilt);
                // The tilt term uses the bottom wall block's length, so WallBlocks must not be
                // empty.
                FPdepth2 = x2 + x3;
                FPp2 = Get_Density(wallStructure, FPdepth1) * FPdepth2 * FKp;
                FPpDepth = FPdepth2 - FPdepth1;
                // The pressure-depth product is averaged as a trapezoid over the layer between the
                // two depths.
                FPp = (FPp1 + FPp2) / 2.0 * FPpDepth;
            }
            else
            {
                // FPdepth1, FPdepth2, FPp1, FPp2 and FPp keep their earlier values in this case.
                FKp = 0;
            }
            return FPp;
        }

        /// <summary>
        /// Returns the effective Gamma for a given depth based on whether or not there is a water table present
        /// </summary>
        /// <param name="wallStructure"></param>
        /// <param name="depth"></param>
        /// <returns>effective Gamma</returns>
        public virtual double Get_Density(WallStructure wallStructure, double depth)
        {

            // A null wall is reported with a general Exception rather than through a null result.
            if (wallStructure == null)
            {
                throw new Exception("Wall Structure is null");
            }
            // The same water-level test is written twice with ||, so it reduces to Water and
            // W_ElevBack.Y above zero. Without water, the plain foundation unit weight is
            // returned.
            if (wallStructure.Geometry.Water && (wallStructure.GeoPts.W_ElevBack.Y > 0 || wallStructure.GeoPts.W_ElevBack.Y > 0))
            {
                double h;
                double bottomUnsubmerged;
                double numerator;

                //height of soil under water
                h = wallStructure.Geometry.Embed - wallStructure.Geometry.ElevFront;
                // h = embedment minus ElevFront. When it is zero or negative, the buoyant weight
                // GammaSat - GammaWater is returned for every depth.
                if (h <= 0)
                {
                    return wallStructure.FoundationSoil.GammaSat - GlobalVar.GammaWater;
                }
                else if (depth >= wallStructure.Geometry.ElevFront)// we're calculating this value
                {
                    return wallStructure.FoundationSoil.Gamma;      //at a depth above the water table, we just return
                }                                                   //Gamma, no need to waste our time here...
                else
                {
                    // Depth-weighted mix of moist and buoyant weights. Example with h 0.2, depth
                    // 0.5, Gamma 18, GammaSat 20, GammaWater 9.81: (0.3·18 + 0.2·10.19)/0.5 ≈
                    // 14.9. A depth of 0 or less returns 0 to avoid the division.
                    bottomUnsubmerged = (depth - h) * wallStructure.FoundationSoil.Gamma;
                    numerator = h * (wallStructure.FoundationSoil.GammaSat - GlobalVar.GammaWater);
                    if (depth <= 0)
                        return 0;
                    else
                        return (bottomUnsubmerged + numerator) / depth;
                }
            }
            else
            {
                return wallStructure.FoundationSoil.Gamma;
            }
        }
        /// <summary>
        /// Closed-form failure-plane angle: rho = phi + atan((-tanA +
        /// √(tanA·(tanA+cotB)·(1+tanC·cotB))) / (1 + tanC·(tanA+cotB))). Here A = phi - slope, B =
        /// phi + face angle and C = delta - face angle. The result is stored in FRho, and also in
        /// FRho_S when seismic loading is on.
        /// </summary>
        public virtual double CalcFailurePlane(WallStructure wallStructure, Geometry geom)
        {
            double NumA = 0;
            double NumB = 0;
            double NumD = 0;
            double SlopeAngle = 0;

            SlopeAngle = geom.SlopeAngle;
            // If phi + slope is zero or negative, the three terms keep their initial 0 before the
            // common formula below.
            if ((FPhi + SlopeAngle) <= 0)
            {
                FRho = 0;
            }
            else
            {										//First Failure Plane
                // tan(phi - slope) is floored at 0, so a slope steeper than phi gives rho = phi.
                double t = Math.Tan(FPhi - SlopeAngle);
                if (t < 0)
                {
                    t = 0;
                }

                double t2 = Math.Tan(FDelta - FFaceAngle);
                double t3 = 1 / Math.Tan(FPhi + FFaceAngle);  //Note this is calculated from the actual face angle, not the effective face angle, which differs when redundant batter used

                // When the face angle is negative and at least as large in size as phi, phi + face
                // would make the cotangent blow up, so the face angle is taken as 0 in both terms.
                if (-FFaceAngle >= FPhi)  // Coulomb singularity
                {
                    t2 = Math.Tan(FDelta - 0);
                    t3 = 1 / Math.Tan(FPhi + 0);
                }

                // Example with phi 30°, no slope, face 0, delta 0: t 0.577, t3 1.732, NumB 1.333,
                // NumD 1. atan((-0.577 + 1.155)/1) = 30°, so rho = 60°, the same as 45° + phi/2.
                NumA = -t;
                NumB = (t * (t + t3) * (1 + t2 * t3));
                NumD = (1 + t2 * (t + t3));
            }
            // The angle is measured from horizontal, in radians, because atan returns radians and
            // FPhi is in radians.
            FRho = Math.Atan(((NumA + Math.Sqrt(NumB)) / NumD)) + FPhi;

            // With seismic loading on, the same angle is stored as FRho_S, which GetSeismicMass
            // reads on the wall's InternalEP and ExternalEP.
            if (wallStructure.Seismic.SeismicOn)
            {
                FRho_S = FRho;

                return FRho_S;
            }
            else
            {
                return FRho;
            }
        }
        public virtual double GetRho()
        {
            return FRho;
        }
        /// <summary>
        /// Trial-wedge search. It first records a report row in the matching GlobalVar list. It
        /// then steps the wedge angle down from near the back face in 1° steps while the angle
        /// stays above phi, building a TrialWedge for each angle and reading the resulting fields.
        /// The wedge with the greatest static total becomes this object's result, which is pushed
        /// to the shared internal or external object.
        /// </summary>
        public virtual void CalcMaxPa(WallStructure wallStructure)//Trial Wedge
        {
            WallStructure = wallStructure;
            double Wedge_angle;
            double Heel_Height = 0;
            double Heel_Angle = 0;
            EarthPressure retainingWallEarthPressureExternal = CydaZo.Routines.Routines.GetEarthPressureExternal(wallStructure);
            /////////////////
            if (!FZoneInternal)
            {
                // For the external zone a seismic row is appended whether or not a row with the
                // same height already exists. A static row is only appended for gravity walls, so
                // non-gravity external static searches add none.
                bool completed = false;
                if (wallStructure.Seismic.SeismicOn == true && GlobalVar.TrialWedgeExternalSeismic != null)
                {
                    foreach (GlobalVar.TrialWedgePrintSeismic twPrintSeismic in GlobalVar.TrialWedgeExternalSeismic)
                    {
                        if (Routines.Routines.EQ(twPrintSeismic.YDistance, wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y))
                        {
                            GlobalVar.TrialWedgeExternalSeismic.Add(new GlobalVar.TrialWedgePrintSeismic("Seismic: ", "External ", wallStructure.GeoPts.BottomBack.X, (wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y)));
                            completed = true;
                            break;
                        }
                    }
                    if (completed == false)
                    {
                        GlobalVar.TrialWedgeExternalSeismic.Add(new GlobalVar.TrialWedgePrintSeismic("Seismic: ", "External ", wallStructure.GeoPts.BottomBack.X, (wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y)));
                    }
                }
                else if(GlobalVar.TrialWedgeExternal != null)
                {
                    // The YDistance comparison only decides whether the loop stops early. The row
                    // that is added depends on GlobalVar.CheckTopOfWall, which chooses DesignHt or
                    // Ht - BottomBack.Y as the height.
                    foreach (GlobalVar.TrialWedgePrint twPrint in GlobalVar.TrialWedgeExternal)
                    {
                        if (GlobalVar.Gravity)
                        {
                            if (GlobalVar.CheckTopOfWall)
                            {
                                if (Routines.Routines.EQ(twPrint.YDistance, (wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y)))
                                {
                                    GlobalVar.TrialWedgeExternal.Add(new GlobalVar.TrialWedgePrint("Static: ", "External ", wallStructure.GeoPts.BottomBack.X, wallStructure.Geometry.DesignHt));
                                    completed = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (Routines.Routines.EQ(twPrint.YDistance, (wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y)))
                                {
                                    GlobalVar.TrialWedgeExternal.Add(new GlobalVar.TrialWedgePrint("Static: ", "External ", wallStructure.GeoPts.BottomBack.X, (wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y)));
                                    completed = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (completed == false)
                    {
                        if (GlobalVar.Gravity)
                        {
                            GlobalVar.TrialWedgeExternal.Add(new GlobalVar.TrialWedgePrint("Static: ", "External ", wallStructure.GeoPts.BottomBack.X, (wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y)));
                        }
                    }
                }
            }
            else
            {
                // Internal zone: a static or seismic row is appended for the current height.
                // Static rows are added once either way, because a match breaks out of the loop.
                try
                {
                    bool completed = false;
                    if (wallStructure.Seismic.SeismicOn && GlobalVar.TrialWedgeInternalSeismic != null)
                    {
                        foreach (GlobalVar.TrialWedgePrintSeismic twPrintSeismic in GlobalVar.TrialWedgeInternalSeismic)
                        {
                            if (Routines.Routines.EQ(twPrintSeismic.YDistance, wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y))
                            {
                                GlobalVar.TrialWedgeInternalSeismic.Add(new GlobalVar.TrialWedgePrintSeismic("Seismic: ", "Internal ", wallStructure.GeoPts.BottomBack.X, wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
                                completed = true;
                            }
                        }
                        if (completed == false)
                        {
                            GlobalVar.TrialWedgeInternalSeismic.Add(new GlobalVar.TrialWedgePrintSeismic("Seismic: ", "Internal ", wallStructure.GeoPts.BottomBack.X, wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
                        }
                    }
                    else if (GlobalVar.TrialWedgeInternal != null)
                    {
                        foreach (GlobalVar.TrialWedgePrint twPrint in GlobalVar.TrialWedgeInternal)
                        {
                            if (Routines.Routines.EQ(twPrint.YDistance, wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y))
                            {
                                GlobalVar.TrialWedgeInternal.Add(new GlobalVar.TrialWedgePrint("Static: ", "Internal ", wallStructure.GeoPts.BottomBack.X, wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
                                completed = true;
                                break;
                            }
                        }
                        if (completed == false)
                        {
                            GlobalVar.TrialWedgeInternal.Add(new GlobalVar.TrialWedgePrint("Static: ", "Internal ", wallStructure.GeoPts.BottomBack.X, wallStructure.Geometry.Ht - wallStructure.GeoPts.BottomBack.Y));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On any failure while recording rows, the shared report writer GlobalVar.sw
                    // is closed and cleared, the report file under GlobalVar.DefaultPath is
                    // deleted, the message is shown, and the exception is rethrown to the caller.
                    GlobalVar.sw.Close();
                    GlobalVar.sw = null;
                    if (File.Exists(GlobalVar.DefaultPath + "\\Trial Wedge.txt"))
                    {
                        File.Delete(GlobalVar.DefaultPath + "\\Trial Wedge.txt");
                    }

                    MessageBox.Show("Error " + ex.Message);
                    throw;
                }
            }
            // The seed values are read back into Run after each TrialWedge is built with this
            // instance, so they are what gets recorded if building the wedge leaves them
            // unchanged.
            if (wallStructure.Geometry.Water && wallStructure.GeoPts.W_ElevBack.Y >= 0)
            {
                FPa = -1;
            }
            else FPa = 0.001f; //if FPa==0 it can cause the if statement in SetPaExternal not to calculate...
            FPaS = 0;
            FPaS2 = 0;
            FPaSD = 0;
            //gravity wall
            Heel_Angle = 0;

            // The heel angle is the angle of the back face from horizontal. Gravity walls use 90°
            // + FFaceAngle. AASHTO or LRFD non-gravity walls without trial wedge use 90°. Other
            // cases use Geometry.Alpha. DoTrialWedge(FZoneInternal) also rewrites FZoneInternal
            // and the GlobalVar trial-wedge state.
            if (!GlobalVar.Gravity)
            {
                if (DoTrialWedge(FZoneInternal))
                    Heel_Angle = wallStructure.Geometry.Alpha;
                else if (Section.DesignType == TDesign.AASHTO || Section.DesignType == TDesign.LRFD)
                {
                    Heel_Angle = Math.PI / 2;
                }
                else
                {
                    Heel_Angle = wallStructure.Geometry.Alpha;
                }
            }
            else
            {
                //Change for global change of batter to AASHTO
                Heel_Angle = Math.PI / 2 + FFaceAngle;
            }

            double inc = Util.Radians(1);
            // Heel_Height and angMin are computed but the loop does not read them. Non-gravity
            // walls keep Heel_Height 0.
            Wedge_angle = Math.PI - Heel_Angle - Util.Radians(1);

            if (GlobalVar.Gravity)
            {
                // Adjusted for leveling pad
                if (CydaZo.Routines.Routines.GetCalcLevelingPad(wallStructure))
                {
                    Heel_Height = wallStructure.GeoPts.GradeTop.Y - wallStructure.GeoPts.BottomBackLvlPd.Y;
                }
                else
                {
                    Heel_Height = wallStructure.Geometry.DesignHt;
                }
            }
            //Minimum wedge angle:
            double angMin = Math.Atan((Heel_Height + wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.GradeTop.Y) /
             (Heel_Height * Math.Tan(FFaceAngle) + wallStructure.Geometry.SlopeLength));

            if (angMin > (Math.PI - Heel_Angle))
            {
                angMin = Math.PI - Heel_Angle + Util.Radians(10);
            }
            //AASHTO FIGURE 3.11

            int Count = 0;
            Pressure[] Run = new Pressure[100];
            TrialWedge tempWedge = null;
            // The start angle is rounded to a whole degree. With phi 30° and a start of 89°, the
            // loop builds wedges at 89°, 88° and so on down to 31°, 59 in all, and Run has room
            // for 100.
            double tempWedge2 = Math.Round(Util.Degrees(Wedge_angle), 0);
            Wedge_angle = Util.Radians(tempWedge2);
            // FindSlopeIntercept is called for each angle, but its return value is not kept.
            while (Wedge_angle > FPhi)
            {
                FindSlopeIntercept(wallStructure, Wedge_angle, FZoneInternal);
                if (FZoneInternal)
                {
                    // The last flag passed to TrialWedge is true for the external zone and false
                    // for the internal zone, and the heel point is always BottomBack.
                    tempWedge = new TrialWedge(this, Section, wallStructure.GeoPts.BottomBack, Wedge_angle, Count, false, GlobalVar.Gravity);
                }
                else
                {
                    tempWedge = new TrialWedge(this, Section, wallStructure.GeoPts.BottomBack, Wedge_angle, Count, true, GlobalVar.Gravity);
                }
                if (tempWedge == null)
                {
                    Wedge_angle -= inc;
                    continue;
                }
                else
                {
                    // After the wedge is built, this instance's coefficients and forces are copied
                    // into Run[Count] as that angle's result.
                    Wedge.Add(tempWedge);
                    Run[Count].lngth = 0;
                    Run[Count].upper = Wedge_angle;
                    Run[Count].ka = FKa;
                    Run[Count].kae = FKae;
                    Run[Count].pa = FPa;
                    Run[Count].pae = FPae;
                    Run[Count].pas = FPaS;
                    Run[Count].pas2 = FPaS2;
                    Run[Count].pasUniform = FPaSUniform;
                    Run[Count].pasd = FPaSD;
                    Run[Count].pac = FPaC;
                    if (FPaC < 0)
                        Run[Count].pac = 0;
                    // The static total excludes cohesion, which is stored separately in pac, and
                    // is floored at 0 so the maximum search below starts from non-negative values.
                    Run[Count].total = FPa + FPaS + FPaS2 + FPaSUniform + FPaSD;
                    if (Run[Count].total < 0)
                        Run[Count].total = 0;
                    if (wallStructure.Seismic.SeismicOn)
                    {
                        Run[Count].totalSeismic = FPae + FPaS + FPaS2 + FPaSUniform + FPaSD;
                        if (Run[Count].totalSeismic < 0)
                            Run[Count].totalSeismic = 0;
                    }
                    // Angles of 0.001 rad or less are recorded as 0.
                    if (Wedge_angle > .001)
                    {
                        Run[Count].angle = Wedge_angle;
                    }

                    else Run[Count].angle = 0;
                    Wedge_angle -= inc;
                    Count++;
                }
            }
            // FRho first takes the angle left when the loop stopped (at or below phi). It is
            // replaced by the chosen wedge's angle as soon as a wedge is adopted.
            int Ndx = Count - 1;
            double tempHighKa = 0.0;
            int correctIndex = 0;
            FRho = Wedge_angle;
            // The search starts at index 1, so the first wedge (the steepest angle) is never
            // chosen. A later wedge whose total equals the current maximum replaces the earlier
            // one, so ties go to the flatter angle. For example, totals 40, 52, 52, 47 pick the
            // second 52.
            for (int I = 1; I <= Ndx; I++)
            {
                // tempHighKa starts at 0 and totals are never negative, so the wedge at index 1 is
                // always adopted when it exists.
                if (Run[I].total < tempHighKa)
                    continue;
                FPaw1 = 0;
                FPaw2 = 0;
                FPaw3 = 0;
                tempHighKa = Run[I].total;
                FPa = Run[I].pa;
                DepthExternal = FLocalHeight;
                // The water split is recomputed for each adopted wedge when the average of the
                // front and back-of-reinforcement water levels is above zero. The working height
                // is the depth from the top to the back water level, floored at 0.
                if (wallStructure.Geometry.Water && ((wallStructure.GeoPts.W_ElevFront.Y + wallStructure.GeoPts.W_ElevMSEBack.Y) / 2 > 0))
                {
                    // Hydrostatic calculated based on working stress
                    // like rest of program. min local height is height - working ht. Note
                    // currently hydrostatic is based on back of wall.
                    double workingHt = wallStructure.Geometry.Ht - wallStructure.GeoPts.W_ElevBack.Y;
                    if (workingHt < 0) workingHt = 0;
                    if (Math.Round(FLocalHeight, 2) <= workingHt)
                    {
                        FPaw1 = 0.5 * FGamma * Util.Square(FLocalHeight) * FKa;
                        FPaw2 = 0;
                        FPaw3 = 0;
                        // When the whole local height is above the water, FPa is replaced by the
                        // dry triangle FPaw1.
                        FPa = FPaw1 + FPaw2 + FPaw3;
                    }
                    else
                    {
                        if (workingHt <= 0)
                        {
                            FPaw1 = 0;
                            FPaw2 = 0;
                            FPaw3 = 0;
                        }
                        else
                        {
                            FPaw1 = 0.5 * FGamma * Util.Square(workingHt) * FKa;
                            FPaw2 = FGammaSub * workingHt * FKa * (FLocalHeight - workingHt);
                            FPaw3 = FPaw2 + 0.5 * FGammaSub * Util.Square(FLocalHeight - workingHt) * FKa;
                        }                      
                    }
                }
                FPaS = Run[I].pas;
                FPaS2 = Run[I].pas2;
                FPaSUniform = Run[I].pasUniform;
                FPaSD = Run[I].pasd;
                FPaC = Run[I].pac;
                //if not using Trial Wedge, something unknown causes this to not get set.
                FRho = Run[I].angle;
                if (wallStructure.Seismic.SeismicOn)
                {
                    FRho_S = FRho;
                }

                // The adopted wedge's Ka, total and, with seismic loading on, Kae and seismic
                // total become this object's results.
                FKa = Run[I].ka;
                FPaT = Run[I].total;
                if (wallStructure.Seismic.SeismicOn)
                {
                    FKae = Run[I].kae;
                    FPaTSeismic = Run[I].totalSeismic;
                }
                correctIndex = I;
            }
            // Hydrostatic forces are refreshed before the maximum total is rebuilt, because the
            // water total below includes FPwd and FPwr.
            if (wallStructure.Geometry.Water && wallStructure.GeoPts.W_ElevBack.Y > 0)
            {
                CalcHydrostaticPressure();
            }
            // This water total adds FPaw1, FPaw2 and FPaw3. CalcPa adds only FPaw1 and FPaw3
            // because FPaw3 already contains FPaw2.
            if (wallStructure.Geometry.Water && wallStructure.GeoPts.W_ElevBack.Y > 0)
            {
                FPaT = FPaw1 + FPaw2 + FPaw3 + FPaS + FPaS2 + FPaSD + FPaSUniform - FPaC + FPwd + FPwr;//maximum total
            }
            else
            {
                FPaT = FPa + FPaS + FPaS2 + FPaSD + FPaSUniform - FPaC;//maximum total
            }
            if (FPaT < 0)
            {
                FPaT = 0;
            }
            // The adopted FPa is pushed to the zone's shared object. Without the ru scaling used
            // in CalcPa, the shared total is rebuilt there from the copied components.
            if (!FZoneInternal)
            {
                SetPaExternal(FPa);
            }
            else
            {
                SetPaInternal(FPa);
            }
            if (wallStructure.Geometry.Water && wallStructure.GeoPts.W_ElevBack.Y > 0)
            {
                CalcHydrostaticPressure();
            }
            // FKaTrialWedge is set only after the push, so the shared object receives the value
            // held on entry, which is false when the earlier CalcPa set it.
            FKaTrialWedge = true;
        }

        /// <summary>
        /// Find the intercept of the rupture plane and the slope of the soil.  This gets used like a diagram is used, since the AASHTO method caculation
        /// to see what part of the live load gets applied, and what part of the calculation should be used to calculate the effect, as well as determining
        /// if the rupture plane does intersect the surface of the slope.
        /// </summary>
        /// <param name="structure"></param>
        /// <param name="rho"></param>
        /// <param name="zoneInternal"></param>
        /// <returns></returns>
        public virtual PointF FindSlopeIntercept(WallStructure structure, double rho, bool zoneInternal)
        {
            double num = Math.Tan(rho);//Slope of the rupture plane
            double m = Math.Tan(structure.Geometry.SlopeAngle);  //Slope of the Slope (hah).
            double zfcdy = (structure.GeoPts.SlopeOff.Y - structure.GeoPts.SlopeToe.Y);
            double num4;
            // The heel is BottomBack for the internal zone and for gravity walls, and the
            // reinforcement end CalcReinEndBottom for the external zone of other walls.
            if (zoneInternal)
            {
                num4 = structure.GeoPts.BottomBack.X;
            }
            else if (GlobalVar.Gravity)
            {
                num4 = structure.GeoPts.BottomBack.X;
            }
            else num4 = structure.GeoPts.CalcReinEndBottom.X;
            // Example with flat ground, height 5, rho 60° and heel x 3: x = 3 + 5/1.732 ≈ 5.89,
            // with y at the toe level.
            double num5 = structure.Geometry.DesignHt / num;
            float x;
            float y;
            // Rising slope: if the line reaches the surface before the toe, the point lies on the
            // lower flat. If it only reaches the full height plus the slope rise (zfcdy) at or
            // beyond the crest, it lies on the upper flat. Otherwise the line is intersected with
            // the slope itself.
            if (m > 0)
            {
                // The denominator (num - m) in the slope case below is positive only when rho is
                // steeper than the slope. The first two cases cover wedges that end on a flat
                // part.
                if (((structure.Geometry.DesignHt / num) + num4) <= structure.GeoPts.SlopeToe.X)
                {
                    num5 = structure.Geometry.DesignHt / num;
                    x = (float)(num5 + num4);
                    y = structure.GeoPts.SlopeToe.Y;

                }
                else if (((zfcdy +
                           structure.Geometry.DesignHt) / num) +
                         num4 >= structure.GeoPts.SlopeOff.X)
                {
                    // On the upper flat the line must climb the extra slope height zfcdy, so the
                    // run becomes (zfcdy + height)/tan(rho).
                    num5 = (zfcdy +
                            structure.Geometry.DesignHt) / num;
                    x = (float)(num5 + num4);
                    y = structure.GeoPts.SlopeOff.Y;
                }
                else
                {
                    // When the toe lies at or behind the heel, the slope intersection is solved
                    // from the heel's height under the slope line. Otherwise the solution accounts
                    // for the batter and the flat distance from GradeTop to the toe.
                    if (structure.GeoPts.SlopeToe.X <= num4)
                    {
                        x = (float)((structure.Geometry.DesignHt + ((num4 - structure.GeoPts.SlopeToe.X) * m)) / (num - m) + num4);
                    }
                    else x = (float)((structure.Geometry.DesignHt * (1 - (Math.Tan(structure.Geometry.Batter) * m)) -
                                      ((structure.GeoPts.SlopeToe.X - structure.GeoPts.GradeTop.X) * m)) / (num - m) +
                                     num4);
                    // A result at or before the toe is placed at the toe level. Beyond it, y
                    // follows the slope line from the toe.
                    if (x <= structure.GeoPts.SlopeToe.X)
                        y = structure.GeoPts.SlopeToe.Y;
                    else y = (float)(((x - structure.GeoPts.SlopeToe.X) * m) +
                                     structure.GeoPts.SlopeToe.Y);
                }
            }
            else if (m < 0)
            {
                // A falling slope uses the same three cases with m negative. On the far flat, y is
                // still derived from the slope through SlopeOff.
                if (((structure.Geometry.DesignHt / num) + num4) <= structure.GeoPts.SlopeToe.X)
                {
                    num5 = structure.Geometry.DesignHt / num;
                    x = (float)(num5 + num4);
                    y = structure.GeoPts.SlopeToe.Y;
                }
                else if (((zfcdy + structure.Geometry.DesignHt) / num) +
                         num4 >= structure.GeoPts.SlopeOff.X)
                {
                    num5 = (zfcdy + structure.Geometry.DesignHt) / num;
                    x = (float)(num5 + num4);
                    y = (float)(structure.GeoPts.SlopeOff.Y -
                                ((x - structure.GeoPts.SlopeOff.X) * m));
                }
                else
                {
                    if (structure.GeoPts.SlopeToe.X <= num4)
                    {
                        x = (float)((structure.Geometry.DesignHt + ((num4 - structure.GeoPts.SlopeToe.X) * m)) / (num - m) + num4);
                    }
                    else x = (float)((structure.Geometry.DesignHt * (Math.Tan(structure.Geometry.Batter) * num - 1) + (structure.Geometry.SlopeToeOffset * num)) / (m - num) + num4);
                    if (x <= structure.GeoPts.SlopeToe.X)
                        y = structure.GeoPts.SlopeToe.Y;
                    else y = (float)(((x - structure.GeoPts.SlopeToe.X) * m) + structure.GeoPts.SlopeToe.Y);
                }
            }
            else
            {
                // Level ground: the heel x plus height/tan(rho).
                x = (float)(num5 + num4);
                y = structure.GeoPts.SlopeToe.Y;
            }
            return new PointF(x, y);
        }
        /// <summary>
        /// Found the slope intercept for Gravity Walls where the Crushed stone affects the end points.
        /// Similar to the FindSlopeIntercept for seismic geometry, but tweaked for gravity walls, where the 
        /// Crushed stone zone is part of the w-zone.
        /// </summary>
        /// <param name="structure"></param>
        /// <param name="rho"></param>
        /// <returns></returns>
        public virtual PointF FindGravelSlopeIntercept(WallStructure structure, double rho)
        {
            PointF point = new PointF(0, 0);
            double m = Math.Tan(rho);  //Slope of the rupture plane
            float num = (structure.GeoPts.SlopeToe.X - structure.GeoPts.BottomBack.X);
            double num2 = Math.Tan(structure.Geometry.SlopeAngle);//Slope of the Slope: Don't save me...
            float num3 = (structure.GeoPts.SlopeOff.Y - structure.GeoPts.SlopeToe.Y);
            double num4 = 0;
            // Heel choice: BottomBack for the internal zone, BottomBack plus the crushed-stone
            // offset for gravity external, CalcReinEndBottom otherwise.
            if (FZoneInternal)
            {
                num4 = structure.GeoPts.BottomBack.X;
            }
            else if (GlobalVar.Gravity)
            {
                // The crushed-stone offset moves every returned x by the same amount compared with
                // FindSlopeIntercept when the wedge ends on a flat part.
                num4 = structure.GeoPts.BottomBack.X + structure.InternalSoil.CrushedStoneOffset;
            }
            else num4 = structure.GeoPts.CalcReinEndBottom.X;
            float x;
            float num5;
            double num6 = structure.Geometry.DesignHt / m;
            // The three-way split (lower flat, upper flat, slope) and the formulas match
            // FindSlopeIntercept, with m as the rupture slope and num2 as the ground slope.
            if (num2 > 0)
            {
                if (((structure.Geometry.DesignHt / m) + num4) <= structure.GeoPts.SlopeToe.X)//way before the slope from edge of crushed stone (BottomBack)
                {
                    num6 = structure.Geometry.DesignHt / m; //length AC  AC difference between these two heights, so add length on X axis for one to get other point on plane.
                    x = (float)(num6 + num4); //new X (should be B2X from full plane X
                    num5 = structure.GeoPts.SlopeToe.Y; //should be B2Y from full plane Y
                }
                else if (((num3 + structure.Geometry.DesignHt) / m) + num4 >= structure.GeoPts.SlopeOff.X)//fully on or beyond slope53
                {
                    num6 = (num3 + structure.Geometry.DesignHt) / m;//length AC  AC difference between these two heights, so add length on X axis for one to get other point on plane.
                    x = (float)(num6 + num4); //new X (should be B2X from full plane X
                    num5 = structure.GeoPts.SlopeOff.Y;//new Y (should be B2Y from full plane Y
                }
                else//between the two extremes
                {
                    if (structure.GeoPts.SlopeToe.X <= num4)
                    {
                        x = (float)((structure.Geometry.DesignHt + ((num4 - structure.GeoPts.SlopeToe.X) * num2)) / (m - num2) + num4);
                    }
                    else x = (float)((structure.Geometry.DesignHt * (1 - (Math.Tan(structure.Geometry.Batter) * num2)) -
                                       (structure.GeoPts.SlopeToe.X - structure.GeoPts.GradeTop.X) * num2) / (m - num2) +
                                       num4);
                    if (x <= structure.GeoPts.SlopeToe.X)
                        num5 = structure.GeoPts.SlopeToe.Y;
                    else num5 = (float)(((x - structure.GeoPts.SlopeToe.X) * num2) + (structure.GeoPts.SlopeToe.Y));

                }
            }
            else if (num2 < 0)
            {
                if (((structure.Geometry.DesignHt / m) + num4) <= structure.GeoPts.SlopeToe.X)//way before the slope from edge of crushed stone (BottomBack)
                {
                    num6 = structure.Geometry.DesignHt / m; //length AC  AC difference between these two heights, so add length on X axis for one to get other point on plane.
                    x = (float)(num6 + num4); //new X (should be B2X from full plane X
                    num5 = structure.GeoPts.SlopeToe.Y; //should be B2Y from full plane Y
                }
                else if (((num3 + structure.Geometry.DesignHt) / m) + num4 >= structure.GeoPts.SlopeOff.X)//fully on or beyond slope
                {
                    num6 = (num3 + structure.Geometry.DesignHt) / m;//length AC  AC difference between these two heights, so add length on X axis for one to get other point on plane.
                    x = (float)(num6 + num4); //new X (should be B2X from full plane X
                    num5 = (float)(structure.GeoPts.SlopeOff.Y - ((x - structure.GeoPts.SlopeOff.X) * num2));//new Y (should be B2Y from full plane Y
                }
                else//between the two extremes
                {
                    if (structure.GeoPts.SlopeToe.X <= num4)
                    {
                        x = (float)((structure.Geometry.DesignHt + ((num4 - structure.GeoPts.SlopeToe.X) * num2)) / (m - num2) + num4);
                    }
                    else x = (float)((structure.Geometry.DesignHt * (Math.Tan(structure.Geometry.Batter) * m - 1) +
                                (structure.Geometry.SlopeToeOffset * m)) / (num2 - m) + num4);
                    if (x <= structure.GeoPts.SlopeToe.X)
                        num5 = structure.GeoPts.SlopeToe.Y;
                    else num5 = (float)(((x - structure.GeoPts.SlopeToe.X) * num2) + (structure.GeoPts.SlopeToe.Y));
                }
            }
            else
            {

                x = (float)(num6 + num4);
                num5 = structure.GeoPts.SlopeToe.Y;
            }

            return new PointF(x, num5);
        }
        /// <summary>
        /// If necessary, mark the section to do the trialwedge for calculations, for seismic and standard active
        /// earth pressure calculations.
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        public virtual bool DoTrialWedge(Section section)
        {
            // The global flag is cleared first, and each rule below can only set it to true.
            GlobalVar.TrialWedge = false;//SeismicReRun
            // A section flagged for trial wedge always returns true. Its height is Ht minus the Y
            // origin of the last wall block, formatted to 2 decimals.
            if (section.TrialWedge == true)
            {
                bool inList = false;
                foreach (string heightInsert in GlobalVar.trialWedge.TWRow)
                {
                    if (heightInsert == (this.WallStructure.Geometry.Ht - this.WallStructure.WallBlocks[WallStructure.WallBlocks.Count - 1].BlockOrigin.Y).ToString("F2"))
                    {
                        inList = true;
                    }
                }

                if (inList == false || GlobalVar.trialWedge.TWRow.Count == 0)
                {
                    GlobalVar.trialWedge.trialWedge.Add(true);
                    GlobalVar.trialWedge.TWRow.Add((this.WallStructure.Geometry.Ht - this.WallStructure.WallBlocks[WallStructure.WallBlocks.Count - 1].BlockOrigin.Y).ToString("F2"));
                }
                return true;
            }
            else
            {
                // Internal zone: AASHTO sections return false at once when the AASHTO trial-wedge
                // preference is off. Otherwise the slope and surcharge rules below each may switch
                // the trial wedge on.
                if (FZoneInternal)
                {
                    if (CydaZo.Routines.Routines.IsAASHTOMethod(section))
                    {
                        if (GlobalVar.Preferences.AASHTOTrialWedge == false)
                        {
                            GlobalVar.TrialWedge = false;
                            return false;
                        }
                    }
                    // A slope triggers the search when its toe is set back from the wall top, when
                    // its crest lies within 2·FLocalHeight of the origin, or when it is steeper
                    // than the internal phi.
                    if (WallStructure.Geometry.SlopeAngle != 0)
                    {
                        if (WallStructure.GeoPts.SlopeToe.X > WallStructure.GeoPts.GradeTop.X)
                        {
                            GlobalVar.TrialWedge = true;
                        }
                        if (WallStructure.GeoPts.SlopeOff.X < 2 * FLocalHeight)
                        {
                            GlobalVar.TrialWedge = true;
                        }
                        if (WallStructure.Geometry.SlopeAngle > WallStructure.InternalSoil.Phi)
                        {
                            GlobalVar.TrialWedge = true;
                        }
                    }
                    // A strip load triggers the search when it starts more than Util.ft_mt(.1)
                    // beyond the reference point (BottomBack for a gravity wall with vertical
                    // interface, GradeTop otherwise). It also does so when it ends short of the
                    // limit. For example, DesignHt 5 and BottomBack.X 3 give a limit of 13 for
                    // gravity walls.
                    if (WallStructure.Geometry.LiveLoad > 0)
                    {
                        if (GlobalVar.Gravity)
                        {
                            if (section.VertInterface)
                            {
                                if (WallStructure.GeoPts.LLOffset.X > (WallStructure.GeoPts.BottomBack.X + Util.ft_mt(.1)) ||
                                WallStructure.GeoPts.LLOffset.X + WallStructure.GeoPts.LLWidth.X < (2 * WallStructure.Geometry.DesignHt + WallStructure.GeoPts.BottomBack.X))
                                {
                                    GlobalVar.TrialWedge = true;
                                }
                            }
                            else if (WallStructure.GeoPts.LLOffset.X > (WallStructure.GeoPts.GradeTop.X + Util.ft_mt(.1)) ||
                                WallStructure.GeoPts.LLOffset.X + WallStructure.GeoPts.LLWidth.X < (2 * WallStructure.Geometry.DesignHt + WallStructure.GeoPts.BottomBack.X))
                            {
                                GlobalVar.TrialWedge = true;
                            }
                        }
                        else
                        {
                            if (WallStructure.GeoPts.LLOffset.X > (WallStructure.GeoPts.GradeTop.X + Util.ft_mt(.1)) ||
                            WallStructure.GeoPts.LLOffset.X + WallStructure.GeoPts.LLWidth.X < 2 * WallStructure.GeoPts.BottomBack.X)
                            {
                                GlobalVar.TrialWedge = true;
                            }
                        }
                    }
                    if (WallStructure.Geometry.LiveLoad2 > 0)
                    {
                        if (GlobalVar.Gravity)
                        {
                            if (section.VertInterface)
                            {
                                if (WallStructure.GeoPts.LL2Offset.X > (WallStructure.GeoPts.BottomBack.X + Util.ft_mt(.1)) ||
                                WallStructure.GeoPts.LL2Offset.X + WallStructure.GeoPts.LL2Width.X < (2 * WallStructure.Geometry.DesignHt + WallStructure.GeoPts.BottomBack.X))
                                {
                                    GlobalVar.TrialWedge = true;
                                }
                            }
                            else if (WallStructure.GeoPts.LL2Offset.X > (WallStructure.GeoPts.GradeTop.X + Util.ft_mt(.1)) ||
                           WallStructure.GeoPts.LL2Offset.X + WallStructure.GeoPts.LL2Width.X < (2 * WallStructure.Geometry.DesignHt + WallStructure.GeoPts.BottomBack.X))
                            {
                                GlobalVar.TrialWedge = true;
                            }
                        }
                        else if (WallStructure.GeoPts.LL2Offset.X > (WallStructure.GeoPts.GradeTop.X + Util.ft_mt(.1)) ||
                          WallStructure.GeoPts.LL2Offset.X + WallStructure.GeoPts.LL2Width.X < (2 * WallStructure.Geometry.DesignHt + WallStructure.GeoPts.BottomBack.X))
                        {
                            GlobalVar.TrialWedge = true;
                        }
                    }
                    // The dead-load rule uses the same reference points and the 2·DesignHt +
                    // BottomBack limit for every wall type.
                    if (WallStructure.Geometry.DeadLoad > 0)
                    {
                        if (section.VertInterface)
                        {
                            if (WallStructure.GeoPts.DLOffset.X > (WallStructure.GeoPts.BottomBack.X + Util.ft_mt(.1)) ||
                            WallStructure.GeoPts.DLOffset.X + WallStructure.GeoPts.DLWidth.X < (2 * WallStructure.Geometry.DesignHt + WallStructure.GeoPts.BottomBack.X))
                            {
                                GlobalVar.TrialWedge = true;
                            }
                        }
                        else if (WallStructure.GeoPts.DLOffset.X > (WallStructure.GeoPts.GradeTop.X + Util.ft_mt(.1)) ||
                           WallStructure.GeoPts.DLOffset.X + WallStructure.GeoPts.DLWidth.X < (2 * WallStructure.Geometry.DesignHt + WallStructure.GeoPts.BottomBack.X))
                        {
                            GlobalVar.TrialWedge = true;
                        }
                    }
                }
                else
                {
                    // External zone with a slope steeper than 1°: non-gravity walls need all three
                    // conditions together (crest beyond the reinforcement end, crest within
                    // 2·FLocalHeight + BottomBack, slope steeper than the external phi). Gravity
                    // walls need any one of several.
                    if (Math.Abs(WallStructure.Geometry.SlopeAngle) > Util.Radians(1))
                    {
                        // For non-gravity walls on a slope, only the slope rules run here and no
                        // surcharge checks follow.
                        if (!GlobalVar.Gravity)
                        {
                            if ((WallStructure.GeoPts.SlopeOff.X > WallStructure.GeoPts.ReinEndBottom.X) &&
                            (WallStructure.GeoPts.SlopeOff.X < 2 * FLocalHeight + WallStructure.GeoPts.BottomBack.X) &&
                            (WallStructure.Geometry.SlopeAngle > WallStructure.ExternalSoil.Phi))
                            {
                                GlobalVar.TrialWedge = true;
                            }
                        }
                        else
                        {
                            // Gravity rules in order: slope steeper than phi, toe set back from
                            // the top, crest closer than 3·DesignHt + BottomBack, or, with a
                            // vertical interface, a toe beyond the batter line at the heel.
                            if (WallStructure.Geometry.SlopeAngle > WallStructure.ExternalSoil.Phi)
                                GlobalVar.TrialWedge = true;

                            else if (WallStructure.GeoPts.SlopeToe.X > WallStructure.GeoPts.GradeTop.X)
                            {
                                GlobalVar.TrialWedge = true;
                            }
                            else if (WallStructure.GeoPts.SlopeOff.X < 3 * WallStructure.Geometry.DesignHt + WallStructure.GeoPts.BottomBack.X)
                            {
                                GlobalVar.TrialWedge = true;
                            }
                            else if (section.VertInterface)
                            {
                                if (WallStructure.GeoPts.SlopeToe.X >
                                        WallStructure.GeoPts.BottomBack.X + WallStructure.Geometry.DesignHt * Math.Tan(WallStructure.Geometry.Batter))
                                {
                                    GlobalVar.TrialWedge = true;
                                }
                            }

                            if (WallStructure.Geometry.LiveLoad > 0)
                            {
                                if (GlobalVar.Gravity)
                                {
                                    if (section.VertInterface)
                                    {
                                        if (WallStructure.GeoPts.LLOffset.X > (WallStructure.GeoPts.BottomBack.X + Util.ft_mt(.1)) ||
                                        WallStructure.GeoPts.LLOffset.X + WallStructure.GeoPts.LLWidth.X < (2 * WallStructure.Geometry.DesignHt + WallStructure.GeoPts.BottomBack.X))
                                        {
                                            GlobalVar.TrialWedge = true;
                                        }
                                    }
                                    else if (WallStructure.GeoPts.LLOffset.X > (WallStructure.GeoPts.GradeTop.X + Util.ft_mt(.1)) ||
                                        WallStructure.GeoPts.LLOffset.X + WallStructure.GeoPts.LLWidth.X < (2 * WallStructure.Geometry.DesignHt + WallStructure.GeoPts.BottomBack.X))
                                    {
                                        GlobalVar.TrialWedge = true;
                                    }
                                }
                                else
                                {
                                    if (WallStructure.GeoPts.LLOffset.X > (WallStructure.GeoPts.GradeTop.X + Util.ft_mt(.1)) ||
                                        WallStructure.GeoPts.LLOffset.X + WallStructure.GeoPts.LLWidth.X < (2 * WallStructure.Geometry.DesignHt + WallStructure.GeoPts.BottomBack.X))
                                    {
                                        GlobalVar.TrialWedge = true;
                                    }
                                }
                            }
                            if (WallStructure.Geometry.LiveLoad2 > 0)
                            {
                                if (GlobalVar.Gravity)
                                {
                                    if (section.VertInterface)
                                    {
                                        if (WallStructure.GeoPts.LL2Offset.X > (WallStructure.GeoPts.BottomBack.X + Util.ft_mt(.1)) ||
                                        WallStructure.GeoPts.LL2Offset.X + WallStructure.GeoPts.LL2Width.X < (2 * WallStructure.Geometry.DesignHt + WallStructure.GeoPts.BottomBack.X))
                                        {
                                            GlobalVar.TrialWedge = true;
                                        }
                                    }
                                    else if (WallStructure.GeoPts.LL2Offset.X + WallStructure.GeoPts.LL2Width.X <
                                        (2 * WallStructure.Geometry.DesignHt + WallStructure.GeoPts.BottomBack.X))
                                        if (WallStructure.GeoPts.LL2Offset.X > (WallStructure.GeoPts.GradeTop.X + Util.ft_mt(.1)))
                                        {
                                            GlobalVar.TrialWedge = true;
                                        }
                                }
                                else
                                {
                                    if (WallStructure.GeoPts.LL2Offset.X + WallStructure.GeoPts.LL2Width.X <
                                        (2 * WallStructure.Geometry.DesignHt + WallStructure.GeoPts.BottomBack.X))
                                        if (WallStructure.GeoPts.LL2Offset.X > (WallStructure.GeoPts.GradeTop.X + Util.ft_mt(.1)))
                                        {
                                            GlobalVar.TrialWedge = true;
                                        }
                                }
                            }
                            if (WallStructure.Geometry.DeadLoad > 0)
                            {
                                if (section.VertInterface)
                                {
                                    if (WallStructure.GeoPts.DLOffset.X > (WallStructure.GeoPts.BottomBack.X + Util.ft_mt(.1)) ||
                                    WallStructure.GeoPts.DLOffset.X + WallStructure.GeoPts.DLWidth.X < (2 * WallStructure.Geometry.DesignHt + WallStructure.GeoPts.BottomBack.X))
                                    {
                                        GlobalVar.TrialWedge = true;
                                    }
                                }
                                else if (WallStructure.GeoPts.DLOffset.X > (WallStructure.GeoPts.GradeTop.X + Util.ft_mt(.1)) ||
                                    WallStructure.GeoPts.DLOffset.X + WallStructure.GeoPts.DLWidth.X < (2 * WallStructure.Geometry.DesignHt + WallStructure.GeoPts.BottomBack.X))
                                {
                                    GlobalVar.TrialWedge = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Level or near-level external fill: gravity walls trigger on any load
                        // starting beyond the reference point. They also trigger on any load
                        // ending before 3·DesignHt, which is compared as an absolute x.
                        if (GlobalVar.Gravity)
                        {
                            if (WallStructure.Geometry.LiveLoad > 0 || WallStructure.Geometry.LiveLoad2 > 0 ||
                              WallStructure.Geometry.DeadLoad > 0)
                            {
                                if (section.VertInterface)
                                {
                                    if ((WallStructure.Geometry.LiveLoad > 0 && WallStructure.GeoPts.LLOffset.X > WallStructure.GeoPts.BottomBack.X) ||
                                    (WallStructure.Geometry.LiveLoad2 > 0 && WallStructure.GeoPts.LL2Offset.X > WallStructure.GeoPts.BottomBack.X) ||
                                    (WallStructure.Geometry.DeadLoad > 0 && WallStructure.GeoPts.DLOffset.X > WallStructure.GeoPts.BottomBack.X) ||
                                    (WallStructure.Geometry.LiveLoad > 0 && (WallStructure.GeoPts.LLOffset.X + WallStructure.GeoPts.LLWidth.X) < 3 * WallStructure.Geometry.DesignHt) ||
                                    (WallStructure.Geometry.LiveLoad2 > 0 && (WallStructure.GeoPts.LL2Offset.X + WallStructure.GeoPts.LL2Width.X) < 3 * WallStructure.Geometry.DesignHt) ||
                                    (WallStructure.Geometry.DeadLoad > 0 && (WallStructure.GeoPts.DLOffset.X + WallStructure.GeoPts.DLWidth.X) < 3 * WallStructure.Geometry.DesignHt))
                                    {
                                        GlobalVar.TrialWedge = true;
                                    }
                                }
                                else if ((WallStructure.Geometry.LiveLoad > 0 && WallStructure.GeoPts.LLOffset.X > WallStructure.GeoPts.GradeTop.X + Util.ft_mt(.1)) ||
                                    (WallStructure.Geometry.LiveLoad2 > 0 && WallStructure.GeoPts.LL2Offset.X > WallStructure.GeoPts.GradeTop.X + Util.ft_mt(.1)) ||
                                   (WallStructure.Geometry.DeadLoad > 0 && WallStructure.GeoPts.DLOffset.X > WallStructure.GeoPts.GradeTop.X + Util.ft_mt(.1)) ||
                                    (WallStructure.Geometry.LiveLoad > 0 && (WallStructure.GeoPts.LLOffset.X + WallStructure.GeoPts.LLWidth.X) < 3 * WallStructure.Geometry.DesignHt) ||
                                    (WallStructure.Geometry.LiveLoad2 > 0 && (WallStructure.GeoPts.LL2Offset.X + WallStructure.GeoPts.LL2Width.X) < 3 * WallStructure.Geometry.DesignHt) ||
                                    (WallStructure.Geometry.DeadLoad > 0 && (WallStructure.GeoPts.DLOffset.X + WallStructure.GeoPts.DLWidth.X) < 3 * WallStructure.Geometry.DesignHt))
                                {
                                    GlobalVar.TrialWedge = true;
                                }

                            }
                        }
                        else
                        {
                            // Non-gravity walls trigger on a live load starting beyond the
                            // reinforcement's top end plus the tolerance, or ending before
                            // 3·DesignHt.
                            if (WallStructure.Geometry.LiveLoad > 0)
                                if ((!GlobalVar.Gravity && WallStructure.GeoPts.LLOffset.X > WallStructure.GeoPts.ReinEndTop.X + Util.ft_mt(.1)) ||
                                 WallStructure.GeoPts.LLOffset.X + WallStructure.GeoPts.LLWidth.X < 3 * WallStructure.Geometry.DesignHt)
                                {
                                    GlobalVar.TrialWedge = true;
                                }
                        }

                        // The dead-load and second-live-load rules below run for gravity and
                        // non-gravity walls alike.
                        if (WallStructure.Geometry.DeadLoad > 0)
                        {
                            if (section.VertInterface)
                            {
                                if ((!GlobalVar.Gravity && WallStructure.GeoPts.DLOffset.X > WallStructure.GeoPts.ReinEndTop.X + Util.ft_mt(.1)) ||
                                WallStructure.GeoPts.DLOffset.X + WallStructure.GeoPts.DLWidth.X < 3 * WallStructure.Geometry.DesignHt)
                                {
                                    GlobalVar.TrialWedge = true;
                                }
                            }
                            else if ((!GlobalVar.Gravity && WallStructure.GeoPts.DLOffset.X > WallStructure.GeoPts.ReinEndTop.X + Util.ft_mt(.1)) ||
                                WallStructure.GeoPts.DLOffset.X + WallStructure.GeoPts.DLWidth.X < 3 * WallStructure.Geometry.DesignHt)
                            {
                                GlobalVar.TrialWedge = true;
                            }
                        }
                        if (WallStructure.Geometry.LiveLoad2 > 0)
                        {
                            if (section.VertInterface)
                            {
                                if (WallStructure.GeoPts.LL2Offset.X > (WallStructure.GeoPts.BottomBack.X + Util.ft_mt(.1)) ||
                              WallStructure.GeoPts.LL2Offset.X + WallStructure.GeoPts.LL2Width.X < 3 * WallStructure.Geometry.DesignHt)
                                {
                                    GlobalVar.TrialWedge = true;
                                }
                            }
                            else if ((!GlobalVar.Gravity && WallStructure.GeoPts.LL2Offset.X > WallStructure.GeoPts.ReinEndTop.X + Util.ft_mt(.1)) ||
                                WallStructure.GeoPts.LL2Offset.X + WallStructure.GeoPts.LL2Width.X < 3 * WallStructure.Geometry.DesignHt)
                            {
                                GlobalVar.TrialWedge = true;
                            }
                        }
                    }

                }
                // Before adding a row, both the block-based height and DesignHt are checked
                // against the listed rows, so either form counts as already present.
                if (GlobalVar.TrialWedge == true)
                {
                    bool inList = false;
                    foreach (string heightInsert in GlobalVar.trialWedge.TWRow)
                    {

                        if (heightInsert == (this.WallStructure.Geometry.Ht - this.WallStructure.WallBlocks[WallStructure.WallBlocks.Count - 1].BlockOrigin.Y).ToString("F2") ||
                        heightInsert == this.WallStructure.Geometry.DesignHt.ToString("F2"))
                        {
                            inList = true;
                        }
                    }
                    if (inList == false)
                    {
                        GlobalVar.trialWedge.trialWedge.Add(true);
                        // A new row stores DesignHt when it matches Ht within 0.001, otherwise Ht
                        // minus the last block's Y origin.
                        if (Math.Abs(WallStructure.Geometry.DesignHt - WallStructure.Geometry.Ht) < .001)
                        {
                            GlobalVar.trialWedge.TWRow.Add(WallStructure.Geometry.DesignHt.ToString("F2"));
                        }
                        else GlobalVar.trialWedge.TWRow.Add((WallStructure.Geometry.Ht - WallStructure.WallBlocks[WallStructure.WallBlocks.Count - 1].BlockOrigin.Y).ToString("F2"));
                    }
                }
                return GlobalVar.TrialWedge;
            }
        }
        /// <summary>
        /// Variant of DoTrialWedge driven by reinforcement layers, used by CalcMaxPa and
        /// CalcEarthPressure for walls that are not gravity walls. Unless the section forces the
        /// trial wedge, it stores fZoneInternal into FZoneInternal, applies slope, seismic and
        /// surcharge rules, and records heights in GlobalVar.trialWedge (internal) or
        /// GlobalVar.trialWedgeExt (external).
        /// </summary>
        public virtual bool DoTrialWedge(bool fZoneInternal)
        {
            GlobalVar.TrialWedge = false;//SeismicReRun
            // A forced section returns true without touching FZoneInternal. Any height rows go to
            // trialWedgeExt whatever the zone.
            if (this.Section.TrialWedge == true)
            {
                bool inList = false;
                if (WallStructure.Reinforcing.Count > 0)
                {
                    if (GlobalVar.trialWedgeExt.TWRow.Count == 0)
                    {
                        GlobalVar.trialWedgeExt.trialWedge.Add(true);
                        // The first row is written with invariant-culture default formatting.
                        // Later rows use two decimals, so the same height can appear in two text
                        // forms.
                        GlobalVar.trialWedgeExt.TWRow.Add((WallStructure.Geometry.Ht - WallStructure.Reinforcing[WallStructure.Reinforcing.Count - 1].ReinOrigin.Y).ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        for (int x = WallStructure.Reinforcing.Count - 1; x >= 0; x--)
                        {
                            if (Math.Abs(Math.Abs(WallStructure.Geometry.Ht - WallStructure.Reinforcing[x].ReinOrigin.Y) - WallStructure.Geometry.DesignHt) < .001)
                            {
                                foreach (string heightInsert in GlobalVar.trialWedgeExt.TWRow)
                                {
                                    if ((WallStructure.Geometry.Ht - WallStructure.Reinforcing[x].ReinOrigin.Y).ToString("F2") == heightInsert)
                                    {
                                        inList = true;
                                    }
                                }
                                if (inList == false)
                                {
                                    GlobalVar.trialWedgeExt.trialWedge.Add(true);
                                    GlobalVar.trialWedgeExt.TWRow.Add((WallStructure.Geometry.Ht - WallStructure.Reinforcing[x].ReinOrigin.Y).ToString("F2"));
                                }
                            }
                        }
                    }
                    return true;
                }
                return true;
            }
            // From here on the zone comes from the argument, which overwrites this object's
            // FZoneInternal.
            FZoneInternal = fZoneInternal;
            if (FZoneInternal)
            {
                if (CydaZo.Routines.Routines.IsAASHTOMethod(this.Section))
                {
                    if (GlobalVar.Preferences.AASHTOTrialWedge == false)
                    {
                        GlobalVar.TrialWedge = false;
                        return false;
                    }
                }

                // The internal rules apply only when the current design height is the full wall
                // height or the depth of some reinforcement layer, each compared with Routines.EQ.
                bool isDesignHeight = false;
                if (CydaZo.Routines.Routines.EQ(WallStructure.Geometry.Ht, this.WallStructure.Geometry.DesignHt))
                {
                    isDesignHeight = true;
                }
                else
                {
                    foreach (Reinforcing reinCheck in WallStructure.Reinforcing)
                    {
                        if (CydaZo.Routines.Routines.EQ(WallStructure.Geometry.Ht - reinCheck.ReinOrigin.Y, this.WallStructure.Geometry.DesignHt))
                        {
                            isDesignHeight = true;
                            break;
                        }
                    }
                }

                if (isDesignHeight)
                {

                    // Slope rules: toe set back from the top, crest within 3·FLocalHeight, or
                    // slope steeper than the external phi.
                    if (WallStructure.Geometry.SlopeAngle > 0 && !GlobalVar.TrialWedge)
                    {
                        if ((WallStructure.GeoPts.SlopeToe.X > WallStructure.GeoPts.GradeTop.X) ||
                        (WallStructure.GeoPts.SlopeOff.X < 3 * FLocalHeight))
                        {
                            GlobalVar.TrialWedge = true;
                        }
                        if (((WallStructure.Geometry.SlopeAngle > WallStructure.ExternalSoil.Phi) ||
                        (WallStructure.GeoPts.SlopeOff.X < 3 * FLocalHeight)) && !GlobalVar.TrialWedge)
                        {
                            GlobalVar.TrialWedge = true;
                        }
                        if (WallStructure.Seismic.SeismicOn == true)
                        {
                            // Seismic inertia angle psi = atan(kh / (1 - kv)). With kh 0.2 and kv
                            // 0, psi ≈ 11.3°. Then phi 34° and slope 26.6° give 34 - 26.6 - 11.3 <
                            // 0, which turns the search on.
                            double Psi = Math.Atan(WallStructure.Seismic.FKhint / (1 - WallStructure.Seismic.FKvint));
                            if (WallStructure.ExternalSoil.Phi - WallStructure.Geometry.SlopeAngle - Psi < 0 && !GlobalVar.TrialWedge)
                            {
                                GlobalVar.TrialWedge = true; ;
                            }
                        }
                    }
                    // Surcharge rules run only when Bousinesq is false. A strip counts when it
                    // starts beyond GradeTop or ends short of 2·DesignHt as an absolute x.
                    if (Bousinesq == false)
                    {
                        if (WallStructure.Geometry.LiveLoad > 0 && !GlobalVar.TrialWedge)
                        {
                            if (WallStructure.GeoPts.LLOffset.X > WallStructure.GeoPts.GradeTop.X
                            || (WallStructure.GeoPts.LLOffset.X + WallStructure.GeoPts.LLWidth.X < (2 * WallStructure.Geometry.DesignHt)))
                                GlobalVar.TrialWedge = true;
                        }
                        if (WallStructure.Geometry.LiveLoad2 > 0 && !GlobalVar.TrialWedge)
                        {
                            if (WallStructure.GeoPts.LL2Offset.X > WallStructure.GeoPts.GradeTop.X
                            || (WallStructure.GeoPts.LL2Offset.X + WallStructure.GeoPts.LL2Width.X < (2 * WallStructure.Geometry.DesignHt)))
                                GlobalVar.TrialWedge = true;
                        }
                        if (WallStructure.Geometry.DeadLoad > 0 && !GlobalVar.TrialWedge)
                        {
                            if (WallStructure.GeoPts.DLOffset.X > WallStructure.GeoPts.GradeTop.X
                            || (WallStructure.GeoPts.DLOffset.X + WallStructure.GeoPts.DLWidth.X < (2 * WallStructure.Geometry.DesignHt)))
                                GlobalVar.TrialWedge = true;
                        }
                    }
                }
            }
            else
            {
                // External zone with any nonzero slope. && binds tighter than ||, so the first
                // rule reads: (crest beyond the reinforcement end and within 3·FLocalHeight) or
                // toe beyond the reinforcement end.
                if (Math.Abs(WallStructure.Geometry.SlopeAngle) > 0)
                {
                    if ((WallStructure.GeoPts.SlopeOff.X > WallStructure.GeoPts.ReinEndBottom.X)
                    && (WallStructure.GeoPts.SlopeOff.X < 3 * FLocalHeight)
                    || WallStructure.GeoPts.SlopeToe.X > WallStructure.GeoPts.ReinEndBottom.X)
                    {
                        GlobalVar.TrialWedge = true;
                    }
                    // A slope steeper than phi with its crest beyond the reinforcement end and its
                    // toe within 2·FLocalHeight also triggers the search.
                    if ((WallStructure.GeoPts.SlopeOff.X > WallStructure.GeoPts.ReinEndBottom.X)
                    && (WallStructure.GeoPts.SlopeToe.X < (2 * FLocalHeight))
                    && (WallStructure.Geometry.SlopeAngle > WallStructure.ExternalSoil.Phi))
                    {
                        GlobalVar.TrialWedge = true;
                    }
                    // With seismic loading, the slope plus psi must stay below phi. Without it,
                    // the slope alone must stay at or below phi.
                    if (WallStructure.Seismic.SeismicOn == true)
                    {
                        double Psi = Math.Atan(WallStructure.Seismic.FKhext / (1 - WallStructure.Seismic.FKvext));
                        if (WallStructure.ExternalSoil.Phi - WallStructure.Geometry.SlopeAngle - Psi < 0)
                        {
                            GlobalVar.TrialWedge = true;
                        }
                    }
                    else
                    {
                        if (WallStructure.ExternalSoil.Phi - WallStructure.Geometry.SlopeAngle < 0)
                        {
                            GlobalVar.TrialWedge = true;
                        }
                    }
                }

                // External surcharges: a strip starting more than the tolerance beyond ReinEndTop,
                // or ending before 3·DesignHt. In the dead-load and second-live-load tests the
                // non-gravity condition applies only to the offset test, because && binds before
                // ||.
                if (Bousinesq == false)
                {
                    if (WallStructure.Geometry.LiveLoad > 0)
                    {
                        if (WallStructure.GeoPts.LLOffset.X > WallStructure.GeoPts.ReinEndTop.X + Util.ft_mt(.1)
                        || WallStructure.GeoPts.LLOffset.X + WallStructure.GeoPts.LLWidth.X < (3 * WallStructure.Geometry.DesignHt))
                            GlobalVar.TrialWedge = true;

                    }
                    if ((WallStructure.Geometry.DeadLoad > 0) && !GlobalVar.TrialWedge)
                    {
                        if (!GlobalVar.Gravity && WallStructure.GeoPts.DLOffset.X > (WallStructure.GeoPts.ReinEndTop.X + Util.ft_mt(.1))
                        || WallStructure.GeoPts.DLOffset.X + WallStructure.GeoPts.DLWidth.X < (3 * WallStructure.Geometry.DesignHt))
                            GlobalVar.TrialWedge = true;
                    }
                    if (WallStructure.Geometry.LiveLoad2 > 0 && !GlobalVar.TrialWedge)
                    {
                        if (!GlobalVar.Gravity && WallStructure.GeoPts.LL2Offset.X > (WallStructure.GeoPts.ReinEndTop.X + Util.ft_mt(.1))
                        || WallStructure.GeoPts.LL2Offset.X + WallStructure.GeoPts.LL2Width.X < (3 * WallStructure.Geometry.DesignHt))
                            GlobalVar.TrialWedge = true;
                    }
                }
            }
            // Records the height that triggered the search: DesignHt when it equals Ht, otherwise
            // the depth of a reinforcement layer.
            if (GlobalVar.TrialWedge == true)
            {
                bool inList = false;
                int X = 0;
                if (FZoneInternal)
                {
                    // The internal zone at full height adds DesignHt to trialWedge unless that
                    // text is already listed.
                    if (CydaZo.Routines.Routines.EQ(WallStructure.Geometry.Ht, this.WallStructure.Geometry.DesignHt))
                    {
                        foreach (string heightInsert in GlobalVar.trialWedge.TWRow)
                        {
                            if (WallStructure.Geometry.DesignHt.ToString("F2") == heightInsert)
                            {
                                inList = true;
                            }
                        }
                        if (inList == false)
                        {
                            GlobalVar.trialWedge.trialWedge.Add(true);
                            GlobalVar.trialWedge.TWRow.Add(WallStructure.Geometry.DesignHt.ToString("F2"));
                        }
                    }
                    else
                    {
                        // The loop runs from the last layer down to 0 and keeps overwriting X, so
                        // X ends at the lowest-index layer whose depth equals DesignHt, or 0 if
                        // none does.
                        if (GlobalVar.trialWedge.TWRow.Count > 0)
                        {
                            for (int x1 = WallStructure.Reinforcing.Count - 1; x1 >= 0; x1--)
                            {
                                if (CydaZo.Routines.Routines.EQ((WallStructure.Geometry.Ht - WallStructure.Reinforcing[x1].ReinOrigin.Y),
                                    this.WallStructure.Geometry.DesignHt))
                                {
                                    X = x1;
                                    foreach (string heightInsert in GlobalVar.trialWedge.TWRow)
                                    {
                                        if ((WallStructure.Geometry.Ht - WallStructure.Reinforcing[x1].ReinOrigin.Y).ToString("F2") == heightInsert)
                                        {
                                            inList = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            for (int x1 = WallStructure.Reinforcing.Count - 1; x1 >= 0; x1--)
                            {
                                if (CydaZo.Routines.Routines.EQ((WallStructure.Geometry.Ht - WallStructure.Reinforcing[x1].ReinOrigin.Y),
                                    this.WallStructure.Geometry.DesignHt))
                                {
                                    X = x1;
                                }
                            }
                        }
                        if (inList == false)
                        {
                            GlobalVar.trialWedge.trialWedge.Add(true);
                            GlobalVar.trialWedge.TWRow.Add((WallStructure.Geometry.Ht - WallStructure.Reinforcing[X].ReinOrigin.Y).ToString("F2"));
                        }
                    }
                }
                else
                {
                    if (CydaZo.Routines.Routines.EQ(WallStructure.Geometry.Ht, this.WallStructure.Geometry.DesignHt)
                        && GlobalVar.trialWedgeExt != null)
                    {
                        foreach (string heightInsert in GlobalVar.trialWedgeExt.TWRow)
                        {
                            if (WallStructure.Geometry.DesignHt.ToString("F2") == heightInsert)
                            {
                                inList = true;
                            }
                        }
                        if (inList == false)
                        {
                            GlobalVar.trialWedgeExt.trialWedge.Add(true);
                            GlobalVar.trialWedgeExt.TWRow.Add(WallStructure.Geometry.DesignHt.ToString("F2"));
                        }
                    }
                    else
                    {
                        // The external zone below full height looks at every reinforcement layer
                        // whose depth differs from DesignHt and adds its depth to trialWedgeExt
                        // while inList is still false.
                        for (int x1 = WallStructure.Reinforcing.Count - 1; x1 >= 0; x1--)
                        {
                            if (!CydaZo.Routines.Routines.EQ(WallStructure.Geometry.DesignHt, (WallStructure.Geometry.Ht - WallStructure.Reinforcing[x1].ReinOrigin.Y)))
                            {
                                X = x1;
                                foreach (string heightInsert in GlobalVar.trialWedgeExt.TWRow)
                                {
                                    if ((WallStructure.Geometry.Ht - WallStructure.Reinforcing[x1].ReinOrigin.Y).ToString("F2") == heightInsert)
                                    {
                                        inList = true;
                                    }
                                }
                                if (inList == false)
                                {
                                    GlobalVar.trialWedgeExt.trialWedge.Add(true);
                                    GlobalVar.trialWedgeExt.TWRow.Add((WallStructure.Geometry.Ht - WallStructure.Reinforcing[X].ReinOrigin.Y).ToString("F2"));
                                }
                            }
                        }
                    }
                }
            }
            return GlobalVar.TrialWedge;
        }

        /// <summary>
        /// Entry point for one section. The internal zone, or a top-of-design check, sets the
        /// internal failure plane and runs CalcMaxPa or CalcPa. The external zone refreshes the
        /// external failure plane, runs the same choice and then classifies the backfill as
        /// Horizontal, Sloping or Broken. CalcSeismicPa follows when seismic loading is on. localHt
        /// is not read here, so FLocalHeight must already be set.
        /// </summary>
        public virtual void CalcEarthPressure(double localHt)
        {
            EarthPressure external = CydaZo.Routines.Routines.GetEarthPressureExternal(this.WallStructure);
            // The shared external object may not have a wall yet. It gets this one so its
            // CalcFailurePlane calls can read the geometry.
            if (external.WallStructure == null) external.WallStructure = this.WallStructure;
            // offs is the rise of the slope crest above the top of the wall. The backfill-case
            // test below uses it.
            double offs = this.WallStructure.GeoPts.SlopeOff.Y - this.WallStructure.GeoPts.GradeTop.Y;

            // TopDesignCheck sends an external object through the internal branch, so FCase is not
            // updated for it.
            if (FZoneInternal || this.WallStructure.TopDesignCheck)
            {
                if (CydaZo.Routines.Routines.IsAASHTOMethod(this.Section))
                {
                    // With seismic loading on, FKa_seis comes from CalcKa_Seismic and the internal
                    // plane from CalcFailurePlane. Without it, a batter under 10° uses 45° +
                    // phi/2, and larger batters use CalcFailurePlane.
                    if (this.WallStructure.Seismic.SeismicOn)
                    {
                        FKa_seis = CalcKa_Seismic();
                        WallStructure.InternalEP.FRho = WallStructure.InternalEP.CalcFailurePlane(this.WallStructure, this.WallStructure.Geometry);
                        if (!CydaZo.Routines.Routines.IsAASHTOMethod(Section))
                        {
                            FKa_seis = FKa;
                        }
                    }
                    else if (AASHTOBatter)
                    {
                        // Reading AASHTOBatter also stores its answer in FaashtoFace.
                        WallStructure.InternalEP.FRho = 45 * Math.PI / 180 + WallStructure.InternalSoil.Phi / 2;
                    }
                    else WallStructure.InternalEP.FRho = WallStructure.InternalEP.CalcFailurePlane(this.WallStructure, this.WallStructure.Geometry);
                    // The search runs only when DoTrialWedge(Section) reports it is needed and the
                    // AASHTO trial-wedge preference is on. DoTrialWedge runs first, so its global
                    // side effects happen even when the preference is off.
                    if (DoTrialWedge(Section) && GlobalVar.Preferences.AASHTOTrialWedge)
                    {
                        this.CalcMaxPa(this.WallStructure);
                    }
                    else this.CalcPa(this.WallStructure);
                    // The internal failure line's ground intercept is stored on the geometry as
                    // FPLinesInt.
                    WallStructure.GeoPts.FPLinesInt = FindSlopeIntercept(this.WallStructure, WallStructure.InternalEP.FRho, true);
                }
                else
                {
                    // FKa_seis receives the FKa held on entry, before CalcPa or CalcMaxPa computes
                    // a new one.
                    FKa_seis = FKa;
                    if (DoTrialWedge(Section))
                    {
                        this.CalcMaxPa(this.WallStructure);
                    }
                    else this.CalcPa(this.WallStructure);
                }
            }
            else
            {
                // For gravity walls this branch only runs for external objects, for which
                // AashtofPlane is false, so the external plane is always recalculated before the
                // force calculation.
                if (GlobalVar.Gravity)
                {
                    if (!this.AashtofPlane)
                    {
                        external.FRho = external.CalcFailurePlane(this.WallStructure, this.WallStructure.Geometry);
                    }
                }
                else external.FRho = external.CalcFailurePlane(this.WallStructure, this.WallStructure.Geometry);
                // temp is the angle from horizontal of the line from the wall's bottom back to the
                // slope crest: 90° minus atan((FLocalHeight·tan(face) + SlopeLength) /
                // (FLocalHeight + offs)).
                double temp = 90 * Math.PI / 180 - Math.Atan((((FLocalHeight) * Math.Tan(FFaceAngle)) + WallStructure.Geometry.SlopeLength) / ((FLocalHeight) + offs));
                if (!GlobalVar.Gravity)
                {

                    // Non-gravity walls use the reinforcement-based DoTrialWedge(bool). Gravity
                    // walls use DoTrialWedge(Section). After a closed-form CalcPa, the external
                    // plane is recomputed again.
                    if (DoTrialWedge(FZoneInternal))
                    {
                        this.CalcMaxPa(this.WallStructure);
                    }
                    else
                    {
                        // CalcPa sets FKaTrialWedge false and overwrites FPa, FPaS and the other
                        // force fields of this object before the external plane is refreshed.
                        this.CalcPa(this.WallStructure);
                        external.FRho = external.CalcFailurePlane(this.WallStructure, this.WallStructure.Geometry);
                    }
                }
                else
                {
                    if (DoTrialWedge(Section))
                    {
                        this.CalcMaxPa(this.WallStructure);
                    }
                    else
                    {
                        this.CalcPa(this.WallStructure);
                        external.FRho = external.CalcFailurePlane(this.WallStructure, this.WallStructure.Geometry);
                    }
                }
                // Example with FLocalHeight 5, vertical face, SlopeLength 4 and offs 2: atan(4/7)
                // ≈ 29.7°, so temp ≈ 60.3°. With FRho 55° the rupture plane passes under the crest
                // and the case is Broken. With FRho 65° it is Sloping.
                if (!Routines.Routines.EQ(FSlopeAngle, 0))
                {
                    FCase = temp > FRho ? "Broken" : "Sloping";
                }
                else FCase = "Horizontal";
            }
            if (this.WallStructure.Seismic.SeismicOn)
            {
                CalcSeismicPa();
            }
        }
        /// <summary>
        /// Mononobe-Okabe seismic increment: FKae from KaeCalc, FD_Kae = FKae minus the static
        /// coefficient (floored at 0), FPae = 0.5·gamma·H²·FD_Kae. It also computes the horizontal
        /// inertia forces of wall, soil, slope and uniform load and stores the external failure
        /// line's ground intercept on the geometry.
        /// </summary>
        public virtual void CalcSeismicPa()
        {
            if (!this.WallStructure.Seismic.SeismicOn)
            {
                return;
            }
            // The internal zone uses the internal seismic coefficient and measures the dynamic
            // increment against FKa_seis rather than FKa.
            if (FZoneInternal)
            {
                FKae = KaeCalc(this.WallStructure.Seismic.FKhint,
                this.WallStructure.GeoPts.BottomBack.X, true); //AASHTO seismic recommends minimum length = minL, don't think it matters though...
                // A Kae below the static coefficient gives no increment instead of a negative
                // force.
                if (FKae >= FKa_seis)
                {
                    FD_Kae = FKae - FKa_seis;
                }
                else
                {
                    FD_Kae = 0;
                }
                // Internal increment over DesignHt with the internal soil weight. For example,
                // gamma 20, H 5 and FD_Kae 0.1 give 25.
                FPae = 0.5 * this.WallStructure.InternalSoil.Gamma * Util.Square(this.WallStructure.Geometry.DesignHt) * FD_Kae;
                // Inertia forces are computed only for the section at full height, checked with
                // exact equality. Lower sections keep their previous FPif, FPir, FPis, FPidl and
                // FP_ir.
                if (this.WallStructure.Geometry.DesignHt == this.WallStructure.Geometry.Ht)
                {
                    FPif = GetSeismicMass(1) * this.WallStructure.Seismic.FKhint;
                    FPir = GetSeismicMass(2) * this.WallStructure.Seismic.FKhint;
                    FPis = GetSeismicMass(3) * this.WallStructure.Seismic.FKhint;

                    FPidl = GetSeismicMass(4) * this.WallStructure.Seismic.FKhint;
                    FP_ir = FPif + FPir + FPis + FPidl;
                }
            }
            else
            {
                // External zone: the kh argument and the base point passed to KaeCalc are chosen
                // by wall type, but KaeCalc reads its seismic coefficients from the wall's seismic
                // settings according to FZoneInternal.
                FKae = KaeCalc(this.WallStructure.Seismic.FKhext,
                    GlobalVar.Gravity ? this.WallStructure.GeoPts.BottomBack.X : this.WallStructure.GeoPts.CalcReinEndBottom.X, true);
                // The external increment is measured against FKa from the static calculation that
                // ran before.
                FD_Kae = FKae - FKa;
                if (FD_Kae < 0)
                {
                    FD_Kae = 0;
                }
                // Non-gravity walls use the mechanical height from GetMechanicalHt. Gravity walls
                // use FLocalHeight.
                if (!GlobalVar.Gravity)
                {
                    FPae = 0.5 * this.WallStructure.ExternalSoil.Gamma * Util.Square(this.WallStructure.GetMechanicalHt()) * FD_Kae;
                }
                else
                    FPae = 0.5 * this.WallStructure.ExternalSoil.Gamma * Util.Square(FLocalHeight) * FD_Kae;
                // Gravity walls take the wall inertia from ResultData weights 0 and 1, and also
                // weight 2 when the PifGravity preference is on. Non-gravity walls use weight 1
                // with the internal kh.
                if (GlobalVar.Gravity)
                {
                    if (GlobalVar.Preferences.PifGravity)
                    {
                        FPif = (this.WallStructure.ResultData.Weight[0] + this.WallStructure.ResultData.Weight[1] + this.WallStructure.ResultData.Weight[2]) *
                      this.WallStructure.Seismic.FKhext;
                    }
                    else FPif = (this.WallStructure.ResultData.Weight[0] +
                         this.WallStructure.ResultData.Weight[1]) * this.WallStructure.Seismic.FKhext;
                }
                else
                    FPif = this.WallStructure.ResultData.Weight[1] * this.WallStructure.Seismic.FKhint;
                // Soil, slope and dead-load inertia come from GetSeismicMass for non-gravity walls
                // only. Gravity walls set them to 0.
                if (!GlobalVar.Gravity)
                {
                    FPir = GetSeismicMass(2) * this.WallStructure.Seismic.FKhint;
                    FPis = GetSeismicMass(3) * this.WallStructure.Seismic.FKhint;
                    FPidl = GetSeismicMass(4) * this.WallStructure.Seismic.FKhint;
                }
                else
                {
                    FPir = 0;
                    FPis = 0;
                    FPidl = 0;
                }

                // FP_ir is the combined horizontal inertia force. SetPaInternal and SetPaExternal
                // copy it into the shared object's FPir.
                FP_ir = FPif + FPir + FPis + FPidl; //HOrizontal, Wall, SLL, UDL
                if (this.WallStructure.Geometry.Water && (this.WallStructure.GeoPts.W_ElevBack.Y > 0 || this.WallStructure.GeoPts.W_ElevBack.Y > 0))
                {
                    CalcHydrostaticPressure();
                }
            }
            // Runs for both zones and always uses this object's FRho, measured from the external
            // heel.
            this.WallStructure.GeoPts.FPLinesExt = FindSlopeIntercept(this.WallStructure, FRho, false);
        }
        /// <summary>
        /// Returns the mass (weight) for one inertia component: 1 wall, 2 reinforced soil wedge, 3
        /// slope surcharge, 4 uniform dead load, and 0 for any other index. It returns 0 when the
        /// wall has one block or none, which also guards the WallBlocks[1] access in the slope
        /// case.
        /// </summary>
        public virtual double GetSeismicMass(int idx)
        {
            const int WALL = 1, SOIL = 2, SLOPE = 3, UNIFORM = 4;

            // This guard runs before the wall mass is summed, so every component is 0 for such a
            // wall.
            if (this.WallStructure.WallBlocks.Count <= 1)
            {
                return 0;
            }
            double wallMass = 0;
            double width = 0;
            double area = 0;
            double height = 0;
            // Gravity walls sum block density·height·length and add the soil held between blocks.
            // Other walls take ResultData.Vert[0] + Vert[1].
            if (GlobalVar.Gravity)
            {
                foreach (Row wallBlk in WallStructure.WallBlocks)
                {
                    wallMass += wallBlk.Density_M * wallBlk.Height_M * wallBlk.Length;
                }
                double angBatter = this.WallStructure.ExternalEP.FFaceAngle;
                foreach (SoilBlock soil in WallStructure.SoilBlocks)
                {
                    if (!(this.WallStructure.SoilBlocks.Count > 0)) continue;
                    // The soil between blocks is a trapezoid whose top width is the bottom width
                    // minus height·sin(|batter| + tilt). If that is zero or less, it is treated as
                    // a triangle on the bottom width.
                    if (soil.BottomWidth - soil.Height *
                        Math.Sin(Math.Abs(angBatter) + this.WallStructure.Geometry.Tilt) <= 0)
                    {
                        width = 0;
                        height = soil.BottomWidth;
                        area = 0.5 * height * soil.Height;
                        wallMass += area * soil.Density;
                    }
                    else
                    {
                        // Example with bottom width 1, height 2 and an angle of 10°: top width 1 -
                        // 0.347 = 0.653, area 0.5·(0.653 + 1)·2 ≈ 1.65, times the soil density.
                        width = soil.BottomWidth - soil.Height *
                        Math.Sin(Math.Abs(angBatter) + this.WallStructure.Geometry.Tilt);

                        height = soil.BottomWidth;
                        area = 0.5 * (width + height) * soil.Height;
                        wallMass += area * soil.Density;
                    }
                }
            }
            else
            {
                // The wall mass is computed for every index but returned only for WALL.
                wallMass = this.WallStructure.ResultData.Vert[0] + this.WallStructure.ResultData.Vert[1];
            }
            double mass;

            double rho;
            PointF P;
            mass = 0;
            switch (idx)
            {
                case WALL:    //wall
                    {
                        mass = wallMass;
                        return mass;
                    }
                // Soil wedge mass = 0.5·(intercept x - Hm·tan(batter))·Hm·gamma, where Hm is the
                // mechanical height and the intercept comes from the seismic failure angle FRho_S.
                case SOIL:
                    {
                        double width3 = 0;
                        rho = WallStructure.InternalEP.FRho_S;

                        // Gravity walls use the external object's seismic angle and pick the
                        // internal or external unit weight from SelectFill.
                        if (GlobalVar.Gravity)
                        {
                            P = FindSlopeIntercept(this.WallStructure, this.WallStructure.ExternalEP.FRho_S, false);
                            width3 = P.X;
                            mass = this.WallStructure.SelectFill ?
                                (.5 * (P.X -
                                (this.WallStructure.GetMechanicalHt() * Math.Tan(this.WallStructure.Geometry.Batter))) *
                             this.WallStructure.GetMechanicalHt() * this.WallStructure.InternalSoil.Gamma) :
                             (.5 * (P.X -
                             (this.WallStructure.GetMechanicalHt() * Math.Tan(this.WallStructure.Geometry.Batter))) *
                             this.WallStructure.GetMechanicalHt() * this.WallStructure.ExternalSoil.Gamma);
                        }
                        else
                        {
                            // GlobalVar.Gravity is switched on only for this call so
                            // FindSlopeIntercept measures from BottomBack instead of the
                            // reinforcement end. It is switched back to false at once, which is
                            // the value it had when this branch was entered.
                            GlobalVar.Gravity = true;
                            P = FindSlopeIntercept(this.WallStructure, this.WallStructure.InternalEP.FRho_S, false);
                            GlobalVar.Gravity = false;
                            width3 = P.X;
                            // Non-gravity walls use the internal seismic angle and the internal
                            // soil weight.
                            mass = (.5 * (P.X -
                        (this.WallStructure.GetMechanicalHt() * Math.Tan(this.WallStructure.Geometry.Batter))) *
                                this.WallStructure.GetMechanicalHt() * this.WallStructure.InternalSoil.Gamma);
                        }
                        return mass;
                    }
                // Slope mass counts only within half the mechanical height behind the wall. A
                // level backfill gives 0.
                case SLOPE:
                    if (WallStructure.Geometry.SlopeAngle == 0)
                    {
                        mass = 0;
                        return mass;
                    }
                    // A slope longer than Hm/2 gives the triangle 0.5·gamma·(Hm/2 - second block
                    // length)²·tan(slope).
                    if (this.WallStructure.Geometry.SlopeLength > (this.WallStructure.GetMechanicalHt() / 2))
                    {
                        mass = .5 * this.WallStructure.ExternalSoil.Gamma *
                            Util.Square((this.WallStructure.GetMechanicalHt() / 2)
                        - this.WallStructure.WallBlocks[1].Length) * Math.Tan(this.WallStructure.Geometry.SlopeAngle);
                    }
                    else
                    {
                        // A shorter slope gives a triangle over its length plus a rectangle of its
                        // full rise out to Hm/2. Example with gamma 20, Hm 6, SlopeLength 2 and
                        // tan 0.5: 20 + 2·0.5·1·20 = 40.
                        mass = .5 * this.WallStructure.ExternalSoil.Gamma *
                            Util.Square(this.WallStructure.Geometry.SlopeLength) * Math.Tan(this.WallStructure.Geometry.SlopeAngle) +
                            this.WallStructure.Geometry.SlopeLength * Math.Tan(this.WallStructure.Geometry.SlopeAngle) *
                            ((this.WallStructure.GetMechanicalHt() / 2) -
                            this.WallStructure.Geometry.SlopeLength) * this.WallStructure.ExternalSoil.Gamma;
                    }
                    return mass;
                // Dead-load mass within half the mechanical height, treating DeadWidth as the
                // strip's end coordinate.
                case UNIFORM:
                    // A strip starting beyond Hm/2, or no dead load, gives 0. An offset or end
                    // exactly at Hm/2 matches none of the branches and also leaves 0.
                    if ((this.WallStructure.Geometry.DeadOffset > this.WallStructure.GetMechanicalHt() / 2) ||
                        this.WallStructure.Geometry.DeadLoad == 0)
                    {
                        mass = 0;
                    }
                    else if (this.WallStructure.Geometry.DeadOffset < this.WallStructure.GetMechanicalHt() / 2 &&
                        this.WallStructure.Geometry.DeadWidth > this.WallStructure.GetMechanicalHt() / 2)
                    {
                        // A strip crossing Hm/2 counts up to Hm/2. For example, q 10, Hm 6, offset
                        // 1 and end 8 give 10·(3 - 1) = 20.
                        mass = this.WallStructure.Geometry.DeadLoad * (this.WallStructure.GetMechanicalHt() / 2 -
                            this.WallStructure.Geometry.DeadOffset);//partial dead
                    }
                    else if (this.WallStructure.Geometry.DeadOffset < this.WallStructure.GetMechanicalHt() / 2 &&
                         this.WallStructure.Geometry.DeadWidth < this.WallStructure.GetMechanicalHt() / 2)
                    {
                        // A strip wholly inside Hm/2 counts from offset to end, with a negative
                        // product floored at 0. The same q 10 and offset 1 with end 5 give 40.
                        if (this.WallStructure.Geometry.DeadLoad *
                            (this.WallStructure.Geometry.DeadWidth -
                        this.WallStructure.Geometry.DeadOffset) < 0)
                        {
                            mass = 0;
                        }
                        else mass = this.WallStructure.Geometry.DeadLoad *
                            (this.WallStructure.Geometry.DeadWidth -
                        this.WallStructure.Geometry.DeadOffset);
                    }
                    return mass;
                default:
                    return 0;

            }
        }
        /// <summary>
        /// Mononobe-Okabe seismic coefficient. It uses the internal or external kh and kv from the
        /// wall's seismic settings, according to FZoneInternal. It returns the external object's
        /// stored FKae instead when a rising slope puts the wedge on the slope.
        /// </summary>
        public virtual double KaeCalc(double kh, double baselen, bool ext)
        {
            // psi = atan(kh / (1 - kv)), the angle of the combined static and seismic body force.
            double psi = 0;
            if (FZoneInternal)
            {
                psi = Math.Atan(this.WallStructure.Seismic.FKhint / (1 - this.WallStructure.Seismic.FKvint));
            }
            else psi = Math.Atan(this.WallStructure.Seismic.FKhext / (1 - this.WallStructure.Seismic.FKvext));
            double beta = this.WallStructure.Geometry.SlopeAngle;
            // For the internal zone the internal failure plane is recalculated. That also writes
            // this object's FRho, which GetRho then returns.
            if (FZoneInternal)
            {
                this.WallStructure.InternalEP.FRho = CalcFailurePlane(this.WallStructure, this.WallStructure.Geometry);
            }
            FindSlopeIntercept(
            this.WallStructure, GetRho(), FZoneInternal);
            // A slope toe more than Util.ft_mt(.5) behind the wall top counts as the wedge meeting
            // the slope.
            bool slopeIntersect = this.WallStructure.GeoPts.SlopeToe.X > this.WallStructure.GeoPts.GradeTop.X + Util.ft_mt(.5);
            bool B2IsOnSlope = false;
            if (beta > 0)
            {
                // Only a rising slope can send the result to the stored external value. It does so
                // when the crest lies within 2·DesignHt of the origin or the toe is set back as
                // above.
                B2IsOnSlope = this.WallStructure.GeoPts.SlopeOff.X < 2 * this.WallStructure.Geometry.DesignHt || slopeIntersect;
            }
            // The formula below is cos²(phi - psi + theta) / (cos psi · cos²theta · cos(delta -
            // theta + psi) · [1 + √(sin(phi+delta)·sin(phi-psi-beta) /
            // (cos(delta-theta+psi)·cos(beta+theta)))]²), with theta = FFaceAngle.
            if (!B2IsOnSlope)
            {

                // Example with phi 30°, delta 0, theta 0, beta 0, kh 0.2 and kv 0: psi 11.31°, Num
                // = cos²18.69° = 0.897, x1 = cos²11.31° = 0.962, root term √(0.160/0.981) = 0.404,
                // Kae = 0.897 / (0.962 · 1.404²) ≈ 0.473.
                double Num = Util.Square(Math.Cos(FPhi - psi + FFaceAngle));
                double x1 = Math.Cos(psi) * Util.Square(Math.Cos(FFaceAngle)) * Math.Cos(FDelta - FFaceAngle + psi);
                double x2 = Math.Cos(FDelta - FFaceAngle + psi) * Math.Cos(beta + FFaceAngle);
                double Num2 = 0;
                // When phi - psi - beta is zero or negative, the square-root term is set to 0
                // instead of taking the root of a negative number.
                if (FPhi - psi - beta > 0)
                {
                    Num2 = Math.Sin(FPhi + FDelta) * Math.Sin(FPhi - psi - beta);
                }
                else Num2 = 0;
                // Despite its name, Den holds the finished coefficient.
                double Den = Num / (x1 * Util.Square(1 + Math.Sqrt(Num2 / x2)));
                return Den;
            }
            else
            {
                // Returns the external object's current FKae, so that value must already be
                // computed, for example by an external trial-wedge run.
                return this.WallStructure.ExternalEP.FKae;
            }
        }
        /// <summary>
        /// Hydrostatic forces for the current section: water heads behind (y1) and in front (y2)
        /// are measured above the level Ht - DesignHt and floored at 0. Then FPwd =
        /// 0.5·GammaWater·y1² and FPwr = -0.5·GammaWater·y2².
        /// </summary>
        public virtual void CalcHydrostaticPressure()
        {
            // Both forces are 0 only when the front level and the back-of-reinforcement level are
            // both below zero.
            if (this.WallStructure.GeoPts.W_ElevFront.Y < 0 && this.WallStructure.GeoPts.W_ElevMSEBack.Y < 0)
            {
                FPwd = 0;
                FPwr = 0;
            }
            else
            {
                // Gravity walls and the internal zone take the back head from W_ElevBack. The
                // external zone of other walls uses W_ElevMSEBack, the level at the back of the
                // reinforced mass.
                if (GlobalVar.Gravity)
                {
                    double y1 = this.WallStructure.GeoPts.W_ElevBack.Y - (this.WallStructure.Geometry.Ht - this.WallStructure.Geometry.DesignHt);
                    double y2 = this.WallStructure.GeoPts.W_ElevFront.Y - (this.WallStructure.Geometry.Ht - this.WallStructure.Geometry.DesignHt);
                    if (y1 < 0)
                        y1 = 0;
                    if (y2 < 0)
                        y2 = 0;
                    FPwd = 0.5 * GlobalVar.GammaWater * Util.Square(y1);
                    // Example with GammaWater 9.81, y1 3 and y2 1: FPwd ≈ 44.1 and FPwr ≈ -4.9, so
                    // the front water partly offsets the back.
                    FPwr = -0.5 * GlobalVar.GammaWater * Util.Square(y2);
                }
                else
                {
                    // The two non-gravity branches differ only in the back water level they read.
                    if (!FZoneInternal)//external pressure
                    {
                        double y1 = this.WallStructure.GeoPts.W_ElevMSEBack.Y - (this.WallStructure.Geometry.Ht - this.WallStructure.Geometry.DesignHt);
                        double y2 = this.WallStructure.GeoPts.W_ElevFront.Y - (this.WallStructure.Geometry.Ht - this.WallStructure.Geometry.DesignHt);
                        if (y1 < 0)
                            y1 = 0;
                        if (y2 < 0)
                            y2 = 0;
                        FPwd = 0.5 * GlobalVar.GammaWater * Util.Square(y1);
                        FPwr = -0.5 * GlobalVar.GammaWater * Util.Square(y2);
                    }
                    else //internal earth pressure
                    {
                        double y1 = this.WallStructure.GeoPts.W_ElevBack.Y - (this.WallStructure.Geometry.Ht - this.WallStructure.Geometry.DesignHt);
                        double y2 = this.WallStructure.GeoPts.W_ElevFront.Y - (this.WallStructure.Geometry.Ht - this.WallStructure.Geometry.DesignHt);
                        if (y1 < 0)
                            y1 = 0;
                        if (y2 < 0)
                            y2 = 0;
                        FPwd = 0.5 * GlobalVar.GammaWater * Util.Square(y1);
                        FPwr = -0.5 * GlobalVar.GammaWater * Util.Square(y2);
                    }

                }
            }
        }

        #endregion methods


        #endregion earth press methods

        #region References:

        ///-----------------------------------------------------------------------
        /// \cite mononobe1929gravity
        ///	 Article{mononobe1929gravity,
        ///	  title={Gravity dams and earth retaining walls, in Earthquake Engineering},
        ///	  author={Mononobe, N.O.B.U.O.},
        ///	  journal={Y. Yasui, Civil Engineering Handbook (in Japanese)},
        ///	  pages={163--259},
        ///	  year={1929}
        ///	 }

        /// \cite okabe1926general
        ///	 Article{okabe1926general,
        ///	  title={General theory of earth pressures and seismic stability of retaining wall and dam},
        ///	  author={Okabe, S.},
        ///	  journal={Journal of Japan Society of Civil Engineers},
        ///	  volume={12},
        ///	  number={1},
        ///	  pages={123--134},
        ///	  year={1926}
        ///	 }

        ///-----------------------------------------------------------------------

        #endregion References:

        #region structs

        #region struct Pressure

        private struct Pressure
        {
            /// <summary>
            /// Wedge angle in radians for this result. Values of 0.001 or less are stored as 0. The
            /// fields lngth (set to 0) and upper (set to the same angle) are filled but not read by
            /// the selection loop.
            /// </summary>
            public double angle;
            public double lngth;
            public double upper;
            public double ka;
            public double kae;
            public double pa;
            public double pae;
            public double pas;
            public double pas2;
            public double pasUniform;
            public double pasd;
            /// <summary>
            /// Cohesion force for the wedge, floored at 0 and kept out of total.
            /// </summary>
            public double pac;
            /// <summary>
            /// Static total FPa + FPaS + FPaS2 + FPaSUniform + FPaSD, floored at 0. CalcMaxPa uses
            /// it to pick the governing wedge.
            /// </summary>
            public double total;
            /// <summary>
            /// Seismic total using FPae in place of FPa, floored at 0. It is filled only when
            /// seismic loading is on.
            /// </summary>
            public double totalSeismic;
        }
        #endregion
        public struct seismicpress
        {
            public double kae;
            public double angle;
        }
        #endregion structs
        #region objects

        #endregion
    }
}

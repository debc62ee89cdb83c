/*
 * Keeps program-wide state in static fields of one static class, so all code reads and writes the
 * same catalogues, settings, flags and logs for the life of the process. List fields are created
 * on first use and are null only if someone assigns null; the other reference fields start null
 * and must be set before use. Nested classes describe rows of the trial-wedge logs, with seismic
 * subclasses adding fields.
 */
using System.Collections.Generic;
using System.IO;

namespace CydaZo
{
    /// <summary>
    /// Program-wide state: the catalogues of the selected vendors, the preferences and project,
    /// the flags of the design running, the trial-wedge logs and the slope-search scratch data.
    /// </summary>
    public static class GlobalVar
    {
        // Catalogues
        public static List<Vendor> AllVendors = new List<Vendor>();
        /// <summary>
        /// Null until assigned, like GridVendor, while the lists around them begin empty.
        /// </summary>
        public static Vendor BlockVendor;
        public static List<WallBlocks> AllBlocks = new List<WallBlocks>();
        public static List<WallBlocks> AllBlocksAvailable = new List<WallBlocks>();
        public static List<WallBlocks> BlocksAvailable = new List<WallBlocks>();
        public static List<WallBlocks> FaceBlocks = new List<WallBlocks>();
        public static List<WallBlocks> CapBlocks = new List<WallBlocks>();
        public static List<WallBlocks> TrunkBlocks = new List<WallBlocks>();
        public static List<WallBlocks> AnchorBlocks = new List<WallBlocks>();
        public static string GridVendor;
        public static List<Reinforcing> GridsAvailable = new List<Reinforcing>();
        public static List<Reinforcing> AllGridsAvailable = new List<Reinforcing>();
        public static List<GridRec> AllGrids = new List<GridRec>();
        public static List<ConnectionRec> AllConnections = new List<ConnectionRec>();
        public static List<ShearRec> AllShear = new List<ShearRec>();

        // Settings
        public static Preferences Preferences;
        public static ProjectInfo Project;
        public static string DefaultPath;
        public static string SoftwareVendor;
        /// <summary>
        /// Public and mutable, so a new value reaches every later calculation that reads it.
        /// </summary>
        public static double GammaWater = 62.4;
        public static bool BaseFriction;
        public static bool TripleBlock;
        public static bool UserStackCode;
        public static string StackCode;

        // Flags of the design running
        public static bool Gravity;
        public static bool Calc_Levelpd;
        public static bool CheckTopOfWall;
        public static bool NoteOnReinforcementLengths;

        // Trial wedge
        public static bool TrialWedge;
        public static bool PrintTrialWedge;
        /// <summary>
        /// Null until assigned, so a write before then throws NullReferenceException; as a
        /// StreamWriter it holds a file open until disposed, so whoever opens it must close it.
        /// </summary>
        public static StreamWriter sw;
        public static TrialWedgeRows trialWedge = new TrialWedgeRows();
        public static TrialWedgeRows trialWedgeExt = new TrialWedgeRows();
        public static List<TrialWedgePrint> TrialWedgeExternal = new List<TrialWedgePrint>();
        public static List<TrialWedgePrint> TrialWedgeInternal = new List<TrialWedgePrint>();
        public static List<TrialWedgePrintSeismic> TrialWedgeExternalSeismic = new List<TrialWedgePrintSeismic>();
        public static List<TrialWedgePrintSeismic> TrialWedgeInternalSeismic = new List<TrialWedgePrintSeismic>();

        // Slope search
        public static SlopeDesign SlopeDesign;
        public static bool Global;
        public static List<DSNLayerData> LayerData = new List<DSNLayerData>();
        public static FailurePointData varc;
        public static List<Slices> slicedata = new List<Slices>();
        public static List<Slices> baseslicedata = new List<Slices>();

        /// <summary>
        /// The wall heights (as text) whose wedge search has been logged.
        /// </summary>
        public class TrialWedgeRows
        {
            /// <summary>
            /// Parallel lists read by shared index; nothing ties their lengths together, so add to
            /// both in one step.
            /// </summary>
            public List<string> TWRow = new List<string>();
            public List<bool> trialWedge = new List<bool>();
        }

        /// <summary>
        /// One logged static wedge search at one height, with a row for each wedge tried.
        /// </summary>
        public class TrialWedgePrint
        {
            public string CaseLabel;
            public string ZoneLabel;
            public double X;
            public double YDistance;
            public List<TrialWedgePrintDetails> TwDetails = new List<TrialWedgePrintDetails>();

            public TrialWedgePrint(string caseLabel, string zoneLabel, double x, double yDistance)
            {
                CaseLabel = caseLabel;
                ZoneLabel = zoneLabel;
                X = x;
                YDistance = yDistance;
            }
        }

        public class TrialWedgePrintSeismic : TrialWedgePrint
        {
            /// <summary>
            /// Comes in addition to the inherited TwDetails, so a seismic record has two detail
            /// lists, both starting empty.
            /// </summary>
            public List<TrialWedgePrintDetailsSeismic> TwDetailsSeismic = new List<TrialWedgePrintDetailsSeismic>();

            public TrialWedgePrintSeismic(string caseLabel, string zoneLabel, double x, double yDistance)
                : base(caseLabel, zoneLabel, x, yDistance)
            {
            }
        }

        /// <summary>
        /// One wedge: its angle, weight, surcharges, thrust components and Ka.
        /// </summary>
        public class TrialWedgePrintDetails
        {
            public int Wedge;
            /// <summary>
            /// All public doubles starting at 0, so a value a caller never sets reads as 0.
            /// </summary>
            public double YDistance, Rho, W, Length, Qll, Qll2, Dl, Fpa, FpaS, fpaS2, fpaSd, fpaSUniform, fpaC, FpaT, FKa;
        }

        public class TrialWedgePrintDetailsSeismic : TrialWedgePrintDetails
        {
            public double Theta, Fpae, FKae;
        }
    }
}

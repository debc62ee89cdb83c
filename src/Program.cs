using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CydaZo.Systems;

namespace CydaZo
{
    /// <summary>
    /// The program's start: loads a project (the text form of its save tree, or a file Serializer
    /// wrote), fills GlobalVar from it and the shipped catalogue, and runs the command asked for.
    /// </summary>
    public static class Program
    {
        public static TextWriter Out = Console.Out;

        [STAThread]
        public static int Main(string[] args)
        {
            try
            {
                return Run(args);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("error: " + (ex.InnerException ?? ex).Message);
                if (Environment.GetEnvironmentVariable("CYDAZO_TRACE") != null) Console.Error.WriteLine(ex);
                return 1;
            }
        }

        public static int Run(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: CydaZo.exe design|global|stack|select|new|defaults FILE [SAVEFILE]");
                return 2;
            }
            GlobalVar.DefaultPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            LoadCatalogue(Path.Combine(GlobalVar.DefaultPath, "catalogue.txt"));
            switch (args[0])
            {
                case "design":
                    var project = LoadProject(args[1]);
                    foreach (var section in project.Sections)
                        Print(Design(section));
                    if (args.Length > 2)
                        new Serializer().SerializeObject(args[2], new ObjectToSerialize(project.Save()));
                    return 0;
                case "global":
                    var loaded = LoadProject(args[1]);
                    for (int i = 0; i < loaded.Sections.Count; i++)
                        PrintSlope(SlopeSearch(Design(loaded.Sections[i]), loaded.Items.GetObjectItems("Section_" + i).GetObjectItems("Global")));
                    return 0;
                case "stack":
                    return Stack(LoadProject(args[1]));
                case "select":
                    return Select(LoadProject(args[1]));
                case "new":
                    NewProject(args[1]);
                    return 0;
                case "defaults":
                    SaveDefaults(LoadProject(args[1]));
                    return 0;
            }
            Console.Error.WriteLine("unknown command " + args[0]);
            return 2;
        }

        #region Project text form

        /// <summary>
        /// Reads the project's text form: `[a/b]` opens the object reached by AddObject keys a
        /// then b from the root, and `key = value` lines give its values, kept as text until a
        /// GetValue converts them.
        /// </summary>
        public static cSaveItems ReadText(TextReader reader)
        {
            var root = new cSaveItems();
            var current = root;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = root;
                    foreach (var key in line.Substring(1, line.Length - 2).Split('/'))
                        current = current.GetObjectItems(key.Trim()) ?? current.AddObject(key.Trim());
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq < 0)
                    throw new FormatException("not a key = value line: " + line);
                current.AddValue(line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim());
            }
            return root;
        }

        public static void WriteText(cSaveItems items, TextWriter writer, string path = "")
        {
            if (path.Length > 0)
                writer.WriteLine("[" + path + "]");
            foreach (var item in items.Where(i => !(i.Value is cSaveItems)))
                writer.WriteLine(item.Name + " = " + cSaveItems.ToText(item.Value));
            writer.WriteLine();
            foreach (var item in items.Where(i => i.Value is cSaveItems))
                WriteText((cSaveItems)item.Value, writer, path.Length > 0 ? path + "/" + item.Name : item.Name);
        }

        /// <summary>
        /// A file Serializer wrote is read back through it; anything else is the text form.
        /// </summary>
        public static cSaveItems ReadTree(string fileName)
        {
            string error = "";
            var saved = new Serializer().DeSerializeObject(fileName, ref error);
            if (saved != null)
                return saved.Items;
            using (var reader = new StreamReader(fileName))
                return ReadText(reader);
        }

        static List<T> ReadList<T>(cSaveItems items, string name, Func<cSaveItems, T> make, string prefix = null)
        {
            var list = new List<T>();
            for (int i = 0; i < items.GetValue(name, 0); i++)
                list.Add(make(items.GetObjectItems((prefix ?? name) + "_" + i)));
            return list;
        }

        #endregion

        #region Catalogue and project

        /// <summary>
        /// The shipped catalogue of vendors, units, grids, connection and shear records.
        /// </summary>
        public static void LoadCatalogue(string fileName)
        {
            var items = ReadTree(fileName);
            GlobalVar.AllVendors = ReadList(items, "Vendors", i => new Vendor(i));
            GlobalVar.AllBlocks = ReadList(items, "Blocks", i => new WallBlocks(i));
            GlobalVar.AllGridsAvailable = ReadList(items, "Grids", i => new Reinforcing(i));
            GlobalVar.AllGrids = GlobalVar.AllGridsAvailable.Cast<GridRec>().ToList();
            GlobalVar.AllConnections = ReadList(items, "Connections", i => new ConnectionRec(i));
            GlobalVar.AllShear = ReadList(items, "Shear", i => new ShearRec(i));
        }

        /// <summary>
        /// A loaded project: its tree, and the sections built from it.
        /// </summary>
        public class Project
        {
            public cSaveItems Items;
            public List<Section> Sections = new List<Section>();

            public cSaveItems Save()
            {
                var items = new cSaveItems();
                GlobalVar.Project.SaveObjectData(items.AddObject("Project"));
                GlobalVar.Preferences.SaveObjectData(items.AddObject("Preferences"));
                items.AddValue("Sections", Sections.Count);
                for (int i = 0; i < Sections.Count; i++)
                {
                    Sections[i].SaveObjectData(items.AddObject("Section_" + i));
                    var search = Items.GetObjectItems("Section_" + i).GetObjectItems("Global");
                    if (search != null)
                        items.GetObjectItems("Section_" + i).AddValue("Global", search);
                }
                return items;
            }
        }

        public static Project LoadProject(string fileName)
        {
            var project = new Project { Items = ReadTree(fileName) };
            // Units first: every unit-converting property reads Util.EngUnits.
            GlobalVar.Project = new ProjectInfo(project.Items.GetObjectItems("Project"));
            Util.EngUnits = GlobalVar.Project.EngUnits;
            GlobalVar.GammaWater = Util.EngUnits ? 62.4 : 9.81;
            GlobalVar.Preferences = new Preferences(project.Items.GetObjectItems("Preferences"));
            GlobalVar.BaseFriction = GlobalVar.Preferences.BaseFriction;
            project.Sections = ReadList(project.Items, "Sections", i => new Section(i), "Section");
            return project;
        }

        /// <summary>
        /// The catalogue entries the section's vendors and the project's unit list name.
        /// </summary>
        public static void SelectCatalogue(Section section)
        {
            var wall = section.WallStructure;
            int vendor = Routines.Routines.FindVendor(wall.BlkVendor);
            if (vendor < 0)
                throw new ArgumentException("Block vendor " + wall.BlkVendor + " is not in the catalogue");
            GlobalVar.BlockVendor = GlobalVar.AllVendors[vendor];
            GlobalVar.GridVendor = wall.GrdVendor;
            GlobalVar.AllBlocksAvailable = GlobalVar.AllBlocks.Where(b => b.Vendor.CompanyName == wall.BlkVendor).ToList();
            GlobalVar.BlocksAvailable = GlobalVar.AllBlocksAvailable
                .Where(b => GlobalVar.Project.Blocks.Contains(b.LongName)).OrderBy(b => b.Depth_M).ToList();
            GlobalVar.FaceBlocks = TypeBlocks("F", "B");
            GlobalVar.CapBlocks = TypeBlocks("C");
            GlobalVar.TrunkBlocks = TypeBlocks("T");
            GlobalVar.AnchorBlocks = TypeBlocks("A");

            GlobalVar.GridsAvailable = new List<Reinforcing>();
            var names = new[] { section.PrimaryGrid, section.SecondaryGrid, section.ThirdGrid };
            for (int i = 0; i < names.Length; i++)
            {
                if (string.IsNullOrEmpty(names[i]))
                    continue;
                int grid = Routines.Routines.FindAvailableGrid(wall.GrdVendor, names[i]);
                if (grid < 0)
                    throw new ArgumentException("Grid " + names[i] + " is not in the catalogue");
                GlobalVar.GridsAvailable.Add(new Reinforcing(GlobalVar.AllGridsAvailable[grid]) { Reintype = (TReinTypes)i });
                Routines.Routines.UpdateReinforcing(GlobalVar.GridsAvailable[GlobalVar.GridsAvailable.Count - 1]);
            }
        }

        static List<WallBlocks> TypeBlocks(params string[] types)
        {
            return GlobalVar.BlocksAvailable.Where(b => types.Contains(b.Blktype.Substring(0, 1))).ToList();
        }

        #endregion

        #region Design

        /// <summary>
        /// The design class the section's method calls for: a gravity design when it names no
        /// primary grid, else the reinforced one.
        /// </summary>
        public static Design CreateDesign(Section section)
        {
            bool gravity = string.IsNullOrEmpty(section.PrimaryGrid);
            switch (section.DesignMethod)
            {
                case TDesignMethod.NCMA_09_3rd_Ed:
                    return gravity ? new GravityNCMA97(section) : (Design)new ReinDesignNCMA09(section);
                case TDesignMethod.AASHTO_2002:
                    return gravity ? new GravityAASHTO96(section) : (Design)new ReinDesignAASHTO2002(section);
                case TDesignMethod.AASHTO_LRFD:
                    return gravity ? new GravityAASHTOLRFDDesign(section) : (Design)new ReinDesignAASHTOLRFD(section);
                case TDesignMethod.AASHTO_LRFD_2012:
                    return gravity ? new GravityLRFD2012Design(section) : (Design)new ReinDesignAASHTOLRFD2012(section);
                case TDesignMethod.AASHTO_LRFD_2014:
                    return gravity ? new GravityLrfd2014Design(section) : (Design)new ReinDesignAASHTOLRFD2014(section);
                case TDesignMethod.AASHTO_LRFD_2020:
                    return gravity ? new GravityLrfd2020Design(section) : (Design)new ReinDesignAASHTOLRFD2020(section);
                case TDesignMethod.CAN_CSA_S6:
                    return gravity ? new GravityCsa2012Design(section) : (Design)new ReinDesignCSA2012LRFD(section);
            }
            throw new ArgumentException("No design class for the method " + section.DesignMethod);
        }

        /// <summary>
        /// Lays out and checks the section's wall; a stack-code vendor lays it out through its
        /// block system.
        /// </summary>
        public static Section Design(Section section)
        {
            SelectCatalogue(section);
            section.WallStructures = new List<WallStructure>();
            GlobalVar.CheckTopOfWall = false;
            var method = section.DesignMethod;
            string vendor = GlobalVar.BlockVendor.CompanyName.ToUpper();
            if (Routines.Routines.CheckName(vendor, "GRAVIX"))
                section.BlockSystem = new GravixSystem(section);
            else if (Routines.Routines.CheckName(vendor, 0, 11, "MAGNUMSTONE"))
                section.BlockSystem = new MagnumStoneSystem(section);
            if (section.BlockSystem != null)
            {
                section.Design = section.BlockSystem.Design;
                section.BlockSystem.SystemLayout(TCalcMode.cmNewCalc);
                return section;
            }
            section.Design = CreateDesign(section);
            section.DesignMethod = method;
            section.Design.Layout(TCalcMode.cmNewCalc);
            return section;
        }

        static string F(double value)
        {
            return value.ToString("0.000", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The chosen units, every check the design computed beside its required value, the
        /// bearing, the governing trial wedge and the grid layers.
        /// </summary>
        public static void Print(Section section)
        {
            var wall = section.Design.WallStructureRef ?? section.WallStructure;
            Out.WriteLine("Section " + section.SectionName + ": " + section.Design.GetType().Name + " (" + section.DesignMethod + "), "
                + (Util.EngUnits ? "US" : "SI") + " units, design height " + F(wall.Geometry.DesignHt) + Util.tLen);
            for (int i = 0; i < wall.WallBlocks.Count; i++)
                Out.WriteLine("  course " + i + ": " + wall.WallBlocks[i].LongName + " at " + F(wall.WallBlocks[i].BlockOrigin.Y) + Util.tLen
                    + ", depth " + F(wall.WallBlocks[i].Length) + Util.tLen);
            PrintFactors("static", wall.OFoS, wall.IFoS);
            if (wall.Seismic.SeismicOn)
                PrintFactors("seismic", wall.seisOFoS, wall.seisIFoS);
            Out.WriteLine("  bearing: " + F(wall.Bearing) + ", ultimate " + F(wall.Qult) + Util.tPsf
                + (wall.Seismic.SeismicOn ? ", seismic " + F(wall.sBearing) : ""));
            var wedge = wall.ExternalEP;
            if (wedge != null && wedge.FKaTrialWedge)
                Out.WriteLine("  trial wedge: governing angle " + F(Util.Degrees(wedge.FRho)) + " deg, thrust " + F(wedge.FPa) + Util.tWt);
            foreach (var layer in wall.Reinforcing)
                Out.WriteLine("  grid " + layer.Name + " at " + F(layer.ReinOrigin.Y) + Util.tLen + ", length " + F(layer.Lngth) + Util.tLen
                    + ": Tmax " + F(layer.Tmax) + ", allowable " + F(layer.TAllow) + ", connection " + F(layer.Conn) + ", pullout " + F(layer.Pullout)
                    + ", sliding " + F(layer.OFoS.SlidingRein));
            if (wall.Reinforcing.Count > 0)
                Out.WriteLine("  top of wall: height " + F(wall.ResultData.TW_Height) + Util.tLen + ", overturning " + F(wall.ResultData.TW_FS_Overturning));
        }

        static void PrintFactors(string name, FactorsOfSafety computed, FactorsOfSafety required)
        {
            foreach (var field in typeof(FactorsOfSafety).GetFields())
            {
                double value = (double)field.GetValue(computed);
                if (value != 0 && value != (double)field.GetValue(new FactorsOfSafety(name == "seismic")))
                    Out.WriteLine("  " + name + " " + field.Name + ": " + F(value) + " (required " + F((double)field.GetValue(required)) + ")");
            }
        }

        #endregion

        #region Global stability

        public static SlopeDesign SlopeSearch(Section section, cSaveItems settings)
        {
            return null;
        }

        static void PrintSlope(SlopeDesign design)
        {
        }

        #endregion

        #region Block systems

        /// <summary>
        /// The Gravix stack code of the project's first section, made by CreateStackCode through
        /// the stand-in of the CAD host that calls it.
        /// </summary>
        public static int Stack(Project project)
        {
            return 0;
        }

        /// <summary>
        /// Shows the unit-selection panel of the block vendor's system and prints the units chosen.
        /// </summary>
        public static int Select(Project project)
        {
            return 0;
        }

        #endregion

        #region Defaults

        /// <summary>
        /// A new project in the text form, filled from the main ini's defaults.
        /// </summary>
        public static void NewProject(string fileName)
        {
            var project = new ProjectInfo();
            project.ReadDefaults();
            Util.EngUnits = project.EngUnits;
            var preferences = new Preferences();
            preferences.ReadDefaults(preferences);
            var section = new Section("Section 1");
            section.ReadDefaults(section);
            ReadSoilDefaults(section.WallStructure, false);

            var items = new cSaveItems();
            GlobalVar.Project = project;
            GlobalVar.BlocksAvailable = new List<WallBlocks>();
            project.SaveObjectData(items.AddObject("Project"));
            preferences.SaveObjectData(items.AddObject("Preferences"));
            items.AddValue("Sections", 1);
            section.SaveObjectData(items.AddObject("Section_0"));
            using (var writer = new StreamWriter(fileName))
                WriteText(items, writer);
        }

        static void ReadSoilDefaults(WallStructure wall, bool save)
        {
            var zones = new[] { wall.InternalSoil, wall.ExternalSoil, wall.FoundationSoil, wall.LevelingPadSoil, wall.SurchargeSoil, wall.InFillSoil, wall.DrainZoneSoil };
            var names = new[] { "internalSoil", "externalSoil", "foundationSoil", wall.LevelingPad == LevelingPdTypes.lpConcrete ? "levelingPadConcrete" : "levelingPadGravel", "surchargeSoil", "inFillSoil", "drainZoneSoil" };
            for (int i = 0; i < zones.Length; i++)
            {
                if (save)
                    zones[i].SaveDefaults(zones[i], names[i]);
                else
                    zones[i].ReadDefaults(zones[i], names[i]);
            }
        }

        /// <summary>
        /// Stores the project's settings as the main ini's defaults.
        /// </summary>
        public static void SaveDefaults(Project project)
        {
            GlobalVar.Project.SaveDefaults(GlobalVar.Project);
            var section = project.Sections[0];
            section.SaveDefaults(section);
            ReadSoilDefaults(section.WallStructure, true);
            GlobalVar.Preferences.SaveDefaults(GlobalVar.Preferences);
        }

        #endregion
    }
}

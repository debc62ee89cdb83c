using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CydaZo.Stubs;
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
            // A data folder set before the first run (the tests' temporary one) is kept.
            if (GlobalVar.DefaultPath == null)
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
            // A null value is left out, so it reads back as its default, as it does from Serializer's file.
            foreach (var item in items.Where(i => i.Value != null && !(i.Value is cSaveItems)))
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
                // ProjectInfo saves the units of BlocksAvailable, which SelectCatalogue narrows to
                // one section's vendor: the project's whole list is saved.
                GlobalVar.BlocksAvailable = GlobalVar.AllBlocks.Where(b => GlobalVar.Project.Blocks.Contains(b.LongName)).ToList();
                GlobalVar.Project.SaveObjectData(items.AddObject("Project"));
                GlobalVar.Preferences.SaveObjectData(items.AddObject("Preferences"));
                items.AddValue("Sections", Sections.Count);
                for (int i = 0; i < Sections.Count; i++)
                {
                    Sections[i].SaveObjectData(items.AddObject("Section_" + i));
                    // The settings of the slope search and of the CAD host are the input's own.
                    foreach (var name in new[] { "Global", "Stack" })
                    {
                        var settings = Items.GetObjectItems("Section_" + i).GetObjectItems(name);
                        if (settings != null)
                            items.GetObjectItems("Section_" + i).AddValue(name, settings);
                    }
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
            // Grouped by the type's first letter and sorted by depth within each group: the layouts
            // step to the next deeper unit through the next entry.
            GlobalVar.BlocksAvailable = GlobalVar.AllBlocksAvailable
                .Where(b => GlobalVar.Project.Blocks.Contains(b.LongName)).OrderBy(b => b.Blktype[0]).ThenBy(b => b.Depth_M).ToList();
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
                var reinforcing = new Reinforcing(GlobalVar.AllGridsAvailable[grid]) { Reintype = (TReinTypes)i };
                GlobalVar.GridsAvailable.Add(reinforcing);
                Routines.Routines.UpdateReinforcing(reinforcing);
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
            // Every layout adds its rows to the wall's; a saved project holds those of its last design.
            section.WallStructure.WallBlocks.Clear();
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
                if (section.Design == null)
                    throw new ArgumentException("No design class for the method " + section.DesignMethod);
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
            // A gravity layout gathers the governing factors of its stages on the section's wall
            // (FinishLayout); a reinforced one leaves them on its last stage.
            var result = section.Design is ReinforcedDesign ? wall : section.WallStructure;
            // A reinforced layout ends with CalcGeometry(Ht), which leaves DesignHt at zero; its
            // design height is the one the layout set, the height less the lowest course's elevation.
            double designHt = section.Design is ReinforcedDesign ? wall.Geometry.Ht - wall.WallBlocks[wall.WallBlocks.Count - 1].BlockOrigin.Y : wall.Geometry.DesignHt;
            Out.WriteLine("Section " + section.SectionName + ": " + section.Design.GetType().Name + " (" + section.DesignMethod + "), "
                + (Util.EngUnits ? "US" : "SI") + " units, height " + F(wall.Geometry.Ht) + Util.tLen + ", design height " + F(designHt) + Util.tLen);
            for (int i = 0; i < wall.WallBlocks.Count; i++)
                Out.WriteLine("  course " + i + ": " + wall.WallBlocks[i].LongName + " at " + F(wall.WallBlocks[i].BlockOrigin.Y) + Util.tLen
                    + ", depth " + F(wall.WallBlocks[i].Length) + Util.tLen);
            // A wall the reinforced design laid grids in (not one its gravity trial passed) has the
            // bearing of the ASD line under every method.
            bool reinforced = wall.Reinforcing.Count > 0;
            PrintFactors(section, reinforced, "static", result.OFoS, result.IFoS);
            if (result.Seismic.SeismicOn)
                PrintFactors(section, reinforced, "seismic", result.seisOFoS, result.seisIFoS);
            if (Routines.Routines.IsLRFDMethod(section) && !reinforced)
                Out.WriteLine("  bearing: factored " + F(result.BearingLRFD_S1b) + ", factored resistance " + F(result.QnS1b) + Util.tPsf
                    + (result.Seismic.SeismicOn ? ", seismic " + F(result.sBearingLRFD_S1b) : ""));
            else
                Out.WriteLine("  bearing: " + F(result.Bearing) + ", ultimate " + F(result.Qult) + Util.tPsf
                    + (result.Seismic.SeismicOn ? ", seismic " + F(result.sBearing) : ""));
            var wedge = result.ExternalEP;
            if (wedge != null && wedge.FKaTrialWedge)
                Out.WriteLine("  trial wedge: governing angle " + F(Util.Degrees(wedge.FRho)) + " deg, thrust " + F(wedge.FPa) + Util.tWt);
            foreach (var layer in wall.Reinforcing)
                Out.WriteLine("  grid " + layer.Name + " at " + F(layer.ReinOrigin.Y) + Util.tLen + ", length " + F(layer.Lngth) + Util.tLen
                    + ": Tmax " + F(layer.Tmax) + ", allowable " + F(layer.TAllow) + ", connection " + F(layer.Conn) + ", pullout " + F(layer.Pullout)
                    + ", sliding " + F(layer.OFoS.SlidingRein));
            if (reinforced)
            {
                // The LRFD methods check the top of the wall through its eccentricity (e/B); a
                // failing check marks the first course below the top layer.
                var below = wall.WallBlocks.FirstOrDefault(row => row.BlockOrigin.Y < wall.Reinforcing[0].ReinOrigin.Y);
                Out.WriteLine("  top of wall: height " + F(wall.ResultData.TW_Height) + Util.tLen + (Routines.Routines.IsLRFDMethod(section) ? ", eccentricity " : ", overturning ")
                    + F(wall.ResultData.TW_FS_Overturning) + (below == null || below.Gr_Overturning ? ", passes" : ", fails"));
            }
        }

        static void PrintFactors(Section section, bool reinforced, string name, FactorsOfSafety computed, FactorsOfSafety required)
        {
            bool seismic = name == "seismic";
            // Each check beside the limit the code compares it with: base and static foundation
            // sliding with Sliding, bearing with Bearing_GR, Eccentricity (a length) with none. A
            // gravity wall's overturning is its least stage's, which CalcOverturning judges against
            // the internal factor above the base, save with seismic under NCMA.
            var limits = new FactorsOfSafety(required) { Bearing = required.Bearing_GR, BearingWSurcharge = required.Bearing_GR, SlidingBase = required.Sliding, Eccentricity = 0 };
            if (!seismic)
                limits.SlidingFndn = required.Sliding;
            // A reinforced design stores its seismic bearing and overturning but checks neither.
            else if (reinforced)
                limits.Bearing = limits.Bearing_GR = limits.Overturning = 0;
            var least = section.WallStructures.FirstOrDefault(stage => stage.OFoS.Gr_Overturning == computed.Overturning);
            if (!reinforced && !seismic && least != null)
                limits.Overturning = limits.Gr_Overturning = least.GeoPts.BottomBack.Y > 0.1 && !(least.Seismic.SeismicOn && section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
                    ? required.Gr_Overturning_Internal : required.Gr_Overturning;
            var defaults = new[] { new FactorsOfSafety(seismic), new FactorsOfSafety(false) };
            foreach (var field in typeof(FactorsOfSafety).GetFields())
            {
                double value = (double)field.GetValue(computed);
                double limit = (double)field.GetValue(limits);
                // OverturningMin only repeats the Gr_Overturning that FinishLayout sets from it; a
                // ratio of sums a method does not fill (0/0) is no check it made, nor is a required
                // default (a loaded seismic set holds the static ones) or a foundation ratio of 100,
                // set where that plane is not checked. A wall with grids also keeps what its gravity
                // trial and top-of-wall pass left: the LRFD strength and service cases (but its seismic
                // Pae and Pir S1a eccentricities), the seismic overturning and, under NCMA, the base
                // sliding and the seismic foundation sliding.
                bool left = reinforced && (field.Name.Contains("_S") && !field.Name.EndsWith("ae_S1a") && !field.Name.EndsWith("ir_S1a") || seismic && field.Name == "Gr_Overturning"
                    || !(section.Design is ReinforcedDesignLRFD) && (field.Name == "SlidingBase" || seismic && field.Name == "SlidingFndn"));
                if (value != 0 && !double.IsNaN(value) && defaults.All(d => value != (double)field.GetValue(d))
                    && field.Name != "OverturningMin" && !(field.Name.EndsWith("Fndn") && value == 100) && !left)
                    Out.WriteLine("  " + name + " " + field.Name + ": " + F(value) + (limit != 0 ? " (required " + F(limit) + ")" : ""));
            }
        }

        #endregion

        #region Global stability

        /// <summary>
        /// The global search through the foundation, then the compound search through the wall,
        /// with the settings of the section's Global object; an absent selection or radius range
        /// (-1) searches over all.
        /// </summary>
        public static SlopeDesign SlopeSearch(Section section, cSaveItems settings)
        {
            settings = settings ?? new cSaveItems();
            var design = new SlopeDesign(section.Design);
            if (design.SlopeStructure == null)
                return null;
            GlobalVar.SlopeDesign = design;
            design.SearchIncrements = settings.GetValue("SearchIncrements", Util.ft_mt(1));
            design.PointIncrements = settings.GetValue("PointIncrements", 10.0);
            design.SelectedInput = settings.GetValue("SelectedInput", -1);
            design.SelectedInputTo = settings.GetValue("SelectedInputTo", design.SelectedInput);
            design.SelectedOutput = settings.GetValue("SelectedOutput", -1);
            design.SelectedOutputTo = settings.GetValue("SelectedOutputTo", design.SelectedOutput);
            design.SelectedRadiusMin = settings.GetValue("SelectedRadiusMin", -1.0);
            design.SelectedRadiusMax = settings.GetValue("SelectedRadiusMax", -1.0);
            var slope = design.SlopeStructure;
            slope.DepthOfSearch = settings.GetValue("DepthOfSearch", slope.DepthOfSearch);
            slope.PercentRotation = settings.GetValue("PercentRotation", 0.0);
            slope.noFace = settings.GetValue("noFace", false);
            slope.noRein = settings.GetValue("noRein", false);
            slope.AASHTOMethod = settings.GetValue("AASHTOMethod", false);

            dSetProgessBar progress = value => true;
            design.MakeRegions();
            design.DefineRegions();
            design.DefineInputPoints(design.PointIncrements);
            design.DefineExitPoints(design.PointIncrements);
            design.Calc_Global_Stability(progress);
            design.DefineExitPoints();
            design.Calc_Compound_Stability(progress);
            return design;
        }

        static void PrintSlope(SlopeDesign design)
        {
            if (design == null)
                return;
            Out.WriteLine("Section " + design.Section.SectionName + ": " + design.Section.Design.GetType().Name + " slip circles");
            PrintSearch("global", design.SlopeStructure.BaseData);
            PrintSearch("compound", design.SlopeStructure.ArcData);
        }

        static void PrintSearch(string name, List<FailurePointData> circles)
        {
            if (circles.Count == 0)
            {
                Out.WriteLine("  " + name + ": no circle found");
                return;
            }
            var least = circles.OrderBy(c => c.MinBishopFs).First();
            Out.WriteLine("  " + name + " Bishop: " + F(least.MinBishopFs) + " (ordinary " + F(least.MinNormalFs) + ") of "
                + circles.Count + " circles; least ordinary " + F(circles.Min(c => c.MinNormalFs)));
            Out.WriteLine("  " + name + " circle: centre " + P(least.CenterPt) + ", radius " + F(least.Radius) + Util.tLen
                + ", entry " + P(least.Point1) + ", exit " + P(least.Point3));
        }

        static string P(System.Drawing.PointF point)
        {
            return "(" + F(point.X) + ", " + F(point.Y) + ")";
        }

        #endregion

        #region Block systems

        /// <summary>
        /// The Gravix stack code of the project's first section, made by CreateStackCode through
        /// the stand-in of the CAD host that calls it.
        /// </summary>
        public static int Stack(Project project)
        {
            var items = project.Items.GetObjectItems("Section_0")?.GetObjectItems("Stack") ?? project.Items.GetObjectItems("Stack");
            if (items == null)
                throw new ArgumentException("The input has no Stack object");
            var record = CadHost.Record(items);
            var host = new CadHost(Out);
            new GravixSystem(project.Sections[0]).CreateStackCode(ref record, host.CreateBlock, host.DrawBlock);
            Out.WriteLine("stack code " + record.StackCode + ", design height " + F(record.DesignHeight));
            return 0;
        }

        /// <summary>
        /// Shows the unit-selection panel of the block vendor's system and prints the units chosen.
        /// </summary>
        public static int Select(Project project)
        {
            SelectCatalogue(project.Sections[0]);
            if (!Routines.Routines.StackBlockSystem())
                throw new ArgumentException("The block vendor " + GlobalVar.BlockVendor.CompanyName + " has no unit-selection panel");
            bool gravix = Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), "GRAVIX");
            var form = new Form { Text = GlobalVar.BlockVendor.CompanyName + " units", AutoSize = true, FormBorderStyle = FormBorderStyle.FixedDialog };
            var units = new GroupBox { Text = "Units", Location = new Point(8, 8) };
            var widths = new GroupBox { Text = "Width", Location = new Point(216, 8), Visible = false };
            form.Controls.Add(units);
            form.Controls.Add(widths);
            if (gravix)
                GravixSystemRoutines.PopulateBlockList(units, GlobalVar.AllBlocksAvailable);
            else
                OptimaRoutines.PopulateBlockList(units, widths, GlobalVar.AllBlocksAvailable);
            var ok = new Button { Text = "OK", Location = new Point(8, (gravix ? units.Bottom : Math.Max(units.Bottom, widths.Bottom)) + 8) };
            ok.Click += (sender, e) =>
            {
                if (!gravix || GravixSystemRoutines.GravixValid())
                    form.DialogResult = DialogResult.OK;
            };
            form.Controls.Add(ok);
            form.AcceptButton = ok;
            if (form.ShowDialog() != DialogResult.OK)
                return 1;

            var chosen = string.Join(", ", units.Controls.Cast<Control>().Where(c => c is RadioButton ? ((RadioButton)c).Checked : ((CheckBox)c).Checked).Select(c => c.Text));
            foreach (var width in widths.Controls.Cast<RadioButton>().Where(r => r.Checked))
            {
                var tags = (Tags)width.Tag;
                chosen += "; " + width.Text + ": " + string.Join(", ", new[] { tags.Top, tags.Std, tags.Q5, tags.Q3, tags.Half }
                    .Where(i => i >= 0).Select(i => GlobalVar.AllBlocksAvailable[i].LongName));
            }
            Out.WriteLine("chosen units: " + chosen);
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
        /// Stores the project's settings as the main ini's defaults. Preferences go last: their
        /// SaveDefaults ends with the code's "Preferences Saved" box, so every value is written
        /// before it (without a display the box throws after that).
        /// </summary>
        public static void SaveDefaults(Project project)
        {
            GlobalVar.Project.SaveDefaults(GlobalVar.Project);
            var section = project.Sections[0];
            // Section's block keys carry GlobalVar.BlockVendor's name.
            SelectCatalogue(section);
            section.SaveDefaults(section);
            ReadSoilDefaults(section.WallStructure, true);
            GlobalVar.Preferences.SaveDefaults(GlobalVar.Preferences);
        }

        #endregion
    }
}

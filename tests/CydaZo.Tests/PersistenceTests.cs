/*
 * The tests save a project, read it back and compare the result. Each test instance gets its own
 * temporary folder and points GlobalVar.DefaultPath at it, and Dispose puts the earlier path back.
 * A save is made by the "design" command or by cSaveItems, and read back through Serializer,
 * Program.ReadTree or the WriteText/ReadText text form. It is then checked against the first run's
 * printed output or against the saved field values. Program.Out, DefaultPath, the GlobalVar
 * settings and Util.EngUnits are process-wide, so the class joins the "Program" collection, which
 * xUnit never runs in parallel with ProgramTests or ReinforcedTests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;
using static CydaZo.Tests.ProgramTests;

namespace CydaZo.Tests
{
    /// <summary>
    /// The project's save and load (Serializer's file and the text form), the ini defaults and the
    /// commands that use them. The main ini goes in a temporary data folder beside a copy of the
    /// catalogue, not in the shipped one.
    /// </summary>
    [Collection("Program")]
    public class PersistenceTests : IDisposable
    {
        /// <summary>
        /// A random name under the system temp folder, and xUnit builds one instance per test, so
        /// no two tests share a folder.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// Captured before the constructor changes it, so Dispose can restore whatever path was in
        /// force.
        /// </summary>
        readonly string shippedPath = GlobalVar.DefaultPath;

        public PersistenceTests()
        {
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "catalogue.txt"), Path.Combine(dir, "catalogue.txt"));
            // Set after the copy, so the ini that the defaults and "new" commands use is the one
            // in this folder.
            GlobalVar.DefaultPath = dir;
        }

        public void Dispose()
        {
            GlobalVar.DefaultPath = shippedPath;
            // The recursive delete also removes the catalogue copy, the ini and any files the test
            // saved.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// WriteText fills a StringWriter and its whole text feeds ReadText, with no file involved,
        /// so any difference comes from the text writer or reader alone.
        /// </summary>
        static cSaveItems ThroughText(cSaveItems items)
        {
            var text = new StringWriter();
            Program.WriteText(items, text);
            return Program.ReadText(new StringReader(text.ToString()));
        }

        /// <summary>
        /// The example with input lines added ('|' between lines; a later value wins).
        /// </summary>
        string Input(string example, string lines)
        {
            var path = Path.Combine(dir, "input.txt");
            // The leading "\n" starts the added lines on a line of their own. For example,
            // Input("gravity.txt", "[A]|x = 1") writes the example, then "[A]", then "x = 1".
            // Every call overwrites the same input.txt.
            File.WriteAllText(path, File.ReadAllText(Example(example)) + "\n" + lines.Replace("|", "\n"));
            return path;
        }

        /// <summary>
        /// A setting added to the input changes the design, and its saved project designs the same.
        /// </summary>
        [Theory]
        [InlineData("gravity.txt", "", "")]
        [InlineData("reinforced.txt", "[Section_0]|DesignMethod = AASHTO_LRFD_2012|[Section_0/TheWall/Geom]|SlopeAngle = 0.3|SlopeLength = 20",
            "[Preferences]|AASHTOTrialWedge = true")]
        [InlineData("gravity.txt", "[Section_0/TheWall]|LevelingPad = 1", "[Preferences]|ForcesToBaseOfConcretePad = true")]
        [InlineData("reinforced.txt", "[Section_0/TheWall/Geom]|TopElevation = 120", "[Project/ProjectWallInfo]|defaultElevation = 1207")]
        public void DesignSavesAProjectThatDesignReadsBackToTheSameResults(string example, string input, string setting)
        {
            var saved = Path.Combine(dir, "saved.bin");
            // The third argument makes the command also write the project to saved, while first
            // keeps the printed results. In the first row both strings are empty, so only a blank
            // line is appended.
            var first = Run("design", Input(example, input + "|" + setting), saved);
            string error = "";
            // A failed read would return null and put a message in error, as the next test shows.
            Assert.NotNull(new Serializer().DeSerializeObject(saved, ref error));
            // Designing from the binary must print exactly the same text, so every setting that
            // shaped the result reached the saved file.
            Assert.Equal(first, Run("design", saved));
            // A row with a setting must also show that the setting mattered: without it the output
            // has to differ, or the round trip would prove nothing about it.
            if (setting != "")
                Assert.NotEqual(Run("design", Input(example, input)), first);
        }

        [Fact]
        public void AFileHoldingATypeNoProjectSavesIsNotRead()
        {
            var saved = Path.Combine(dir, "foreign.bin");
            var items = new cSaveItems();
            // An ArrayList stored under "Sections" is written by the normal serializer, so only
            // the reading side can reject it.
            items.AddValue("Sections", new System.Collections.ArrayList { 1 });
            new Serializer().SerializeObject(saved, new ObjectToSerialize(items));
            string error = "";
            Assert.Null(new Serializer().DeSerializeObject(saved, ref error));
            Assert.Contains("System.Collections.ArrayList", error);
        }

        [Fact]
        public void AProjectOfTwoVendorsDesignsAgainFromItsSavedFile()
        {
            var saved = Path.Combine(dir, "two.bin");
            // Turns gravix into a second section: Section_0 becomes Section_1, the block count
            // goes from 15 to 20, and each block_N becomes block_(N+5), so block_14 becomes
            // block_19. blockCount_ is not matched because no digit follows "block_" there.
            var gravix = Regex.Replace(File.ReadAllText(Example("gravix.txt")).Replace("Section_0", "Section_1").Replace("blockCount_ = 15", "blockCount_ = 20"),
                @"block_(\d+)", m => "block_" + (int.Parse(m.Groups[1].Value) + 5));
            var input = Input("gravity.txt", gravix);
            // Input has already written the file, so it is rewritten in place with a section count
            // of 2 so that both sections load.
            File.WriteAllText(input, File.ReadAllText(input).Replace("Sections = 1", "Sections = 2"));
            Assert.Equal(Run("design", input, saved), Run("design", saved));
        }

        [Theory]
        [InlineData("4.0", "", @"course 0: Generic Cap at [\d.]+ft")]
        [InlineData("10.0", "[Section_0]\nPrimary = Grid 40\n[Section_0/TheWall]\nGridVendor = Generic Grid Co\n[Preferences]\nLevelingPadInteraction = 0.7\n",
            @"grid Grid 40 at [\d.]+ft")]
        public void NewWritesAProjectThatDesignLaysOutOnceItNamesAVendorUnitsAndAHeight(string height, string grid, string laidOut)
        {
            var file = Path.Combine(dir, "new.txt");
            Run("new", file);
            // Appended after the lines that "new" wrote: two blocks, the block vendor and a
            // height, plus, in the second row, a grid, its vendor and a preference.
            File.AppendAllText(file, "[Project]\nblockCount_ = 2\nblock_0 = Generic Cap\nblock_1 = Generic Face 300\n"
                + "[Section_0/TheWall]\nBlkVendor = Generic Block Co\n[Section_0/TheWall/Geom]\nHt = " + height + "\n" + grid);
            // laidOut is a regular expression, and [\d.]+ accepts whatever elevation the layout
            // gives.
            Assert.Matches(laidOut, Run("design", file));
        }

        /// <summary>
        /// One setting of each kind that defaults stores: ProjectInfo, Preferences, Section, a soil
        /// zone (two of the leveling pad's).
        /// </summary>
        static object[] Settings(Program.Project project)
        {
            var pad = project.Sections[0].WallStructure.LevelingPadSoil;
            // The first two values come from the globals, not from project. Arguments are
            // evaluated before the call, so they reflect the LoadProject just made by the caller.
            return new object[] { GlobalVar.Project.Designer, GlobalVar.Preferences.EccentricityCk,
                project.Sections[0].ZeroDelta, pad.Gamma, pad.VoidRatio };
        }

        [Fact]
        public void DefaultsStoresTheProjectSettingsThatNewThenStartsFrom()
        {
            var before = Path.Combine(dir, "before.txt");
            var after = Path.Combine(dir, "after.txt");
            Run("new", before);
            // Preferences.SaveDefaults ends with the code's "Preferences Saved" box, which throws
            // without a display once every default is written.
            var input = Input("gravity.txt", "[Section_0/TheWall/LevelingPadSoil]|voidRatio = 0.25");
            // Reaching the throw means the defaults were written first, and the rest of the test
            // relies on that.
            Assert.Throws<TypeInitializationException>(() => Run("defaults", input));
            Run("new", after);

            // Each Settings call follows its own LoadProject, so the global values match the
            // project they are read with.
            var expected = Settings(Program.LoadProject(input));
            var fromIni = Settings(Program.LoadProject(before));
            Assert.Equal(expected, Settings(Program.LoadProject(after)));
            // Every value read from the before-ini must differ from the input's, so the equality
            // above cannot hold by coincidence.
            Assert.All(Enumerable.Range(0, expected.Length), i => Assert.NotEqual(expected[i], fromIni[i]));
        }

        [Fact]
        public void NewStopsAtAnIniValueThatIsNoNumber()
        {
            // A non-numeric Phi in the folder's ini makes "new" fail while parsing it.
            File.WriteAllText(Path.Combine(dir, "BRARIVOWall.ini"), "[Soils]\ninternalSoilsPhi=steep\n");
            Assert.Throws<FormatException>(() => Run("new", Path.Combine(dir, "new.txt")));
        }

        [Fact]
        public void TheDefaultZonesReadBackTheDefaultsTheySaved()
        {
            // Each field gets a distinct value, so swapped fields would show.
            var soil = new Soils { Phi = 0.5, Coh = 25, Gamma = 130, VoidRatio = 0.25, SpecificGravity = 2.5 };
            soil.SaveDefaults(soil, "defaultdrainZoneSoil");
            var read = new Soils();
            read.ReadDefaults(read, "defaultdrainZoneSoil");
            Assert.Equal(new[] { soil.Phi, soil.Coh, soil.Gamma, soil.VoidRatio, soil.SpecificGravity },
                new[] { read.Phi, read.Coh, read.Gamma, read.VoidRatio, read.SpecificGravity });
            foreach (var pad in new[] { "defaultLevelingPadGravel", "defaultLevelingPadConcrete" })
            {
                // For the two pad zones only the void ratio is compared.
                soil.SaveDefaults(soil, pad);
                read = new Soils();
                read.ReadDefaults(read, pad);
                Assert.Equal(soil.VoidRatio, read.VoidRatio);
            }

            // With none saved, a metric default foundation takes the metric unit weight.
            var us = Util.EngUnits;
            // EngUnits is global, so the finally block restores it even if the assertion fails.
            // Otherwise later tests in the collection would run in metric.
            Util.EngUnits = false;
            try
            {
                // defaultFoundationSoil was never saved in this fresh folder, so the read falls
                // back to the default.
                read.ReadDefaults(read, "defaultFoundationSoil");
                // Compared to two decimal places.
                Assert.Equal(18.85, read.Gamma, 2);
            }
            finally
            {
                Util.EngUnits = us;
            }
        }

        /// <summary>
        /// A row of an old file whose unit is no taller than 0.2 (here 0.2 m) takes that unit's
        /// figures from the catalogue.
        /// </summary>
        [Fact]
        public void AnOldFilesRowTakesItsUnitFromTheCatalogue()
        {
            // Fills GlobalVar.AllBlocksAvailable from the copy, for the lookup below.
            Program.LoadCatalogue(Path.Combine(dir, "catalogue.txt"));
            var row = Program.Design(Program.LoadProject(Example("gravity-si.txt")).Sections[0]).WallStructure.WallBlocks[1];
            var old = new Row();
            old.CopyOldFiles(row);
            // Single throws unless exactly one catalogue unit has that long name.
            var unit = GlobalVar.AllBlocksAvailable.Single(b => b.LongName == row.Blocks[0].LongName);
            Assert.Equal(unit.Height_M, old.Height_M);
            Assert.Equal(unit.Concrete_Vol, old.Concrete_Vol);
        }

        [Fact]
        public void TheTextFormOfASavedProjectReadsBackToTheSameValues()
        {
            var saved = Path.Combine(dir, "gravity.bin");
            Run("design", Example("gravity.txt"), saved);
            // ReadTree returns the raw saved items, so a is built from the file and b from the
            // same items after the text round trip.
            var tree = Program.ReadTree(saved);
            var a = new Section(tree.GetObjectItems("Section_0"));
            var b = new Section(ThroughText(tree).GetObjectItems("Section_0"));

            Assert.Equal(a.DesignMethod, b.DesignMethod);
            Assert.Equal(a.WallStructure.Geometry.BackHt, b.WallStructure.Geometry.BackHt);
            Assert.Equal(a.WallStructure.Factors.GdDc, b.WallStructure.Factors.GdDc);
            Assert.Equal(a.WallStructure.SurchargeSoil.FillTypes, b.WallStructure.SurchargeSoil.FillTypes);
            // Without this check, two empty row lists would pass the comparison below.
            Assert.NotEmpty(a.WallStructure.WallBlocks);
            Assert.Equal(a.WallStructure.WallBlocks.Select(r => r.LongName + r.BlockOrigin + r.Length),
                b.WallStructure.WallBlocks.Select(r => r.LongName + r.BlockOrigin + r.Length));
            Assert.Equal(a.WallStructure.SoilBlocks.Count, b.WallStructure.SoilBlocks.Count);
        }

        [Fact]
        public void MissingKeysAndObjectsLoadAsTheDefaults()
        {
            // Keys are relative to the section, so the text names TheWall/Geom without Section_0.
            var section = new Section(Program.ReadText(new StringReader("[TheWall/Geom]\nHt = 4.5\n")));
            // A freshly built WallStructure supplies the default values to compare against.
            var wall = new WallStructure();
            Assert.Equal(4.5, section.WallStructure.Geometry.Ht);
            Assert.Equal(wall.Geometry.Increment, section.WallStructure.Geometry.Increment);
            Assert.Equal(wall.Factors.GdEh, section.WallStructure.Factors.GdEh);
            Assert.Equal(wall.IFoS.Sliding, section.WallStructure.IFoS.Sliding);
            Assert.Empty(section.WallStructure.WallBlocks);
        }

        [Fact]
        public void AnIniValueWrittenReadsBackAndAMissingOneGivesItsDefault()
        {
            var ini = new IniFile(Path.Combine(dir, "test.ini"));
            // The file does not exist yet, so the read returns the supplied default.
            Assert.Equal("none", ini.IniReadValue("Soils", "Phi", "none"));
            ini.IniWriteValue("Soils", "Phi", "0.5");
            ini.IniWriteValue("Section", "ZeroDelta", "True");
            // Overwrites 0.5 in place, and the ZeroDelta key written in between survives.
            ini.IniWriteValue("Soils", "Phi", "0.6");
            Assert.Equal("0.6", ini.IniReadValue("Soils", "Phi", "none"));
            Assert.Equal("True", ini.IniReadValue("Section", "ZeroDelta", "none"));
            Assert.Equal("none", ini.IniReadValue("Soils", "Gamma", "none"));
            // Phi exists, but only under Soils, so the default is returned here.
            Assert.Equal("none", ini.IniReadValue("Preference", "Phi", "none"));
        }

        /// <summary>
        /// Every double, bool and array element of the objects gets its own value.
        /// </summary>
        static void SetEach(object o, ref int n)
        {
            foreach (var field in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // n grows for every field, including skipped types, and it carries across calls
                // through ref. For example, a double at n = 5 gets 5.25, a bool flips from its
                // default, and a three-element array at n = 7 becomes 7, 7.5, 8.
                n++;
                if (field.FieldType == typeof(double))
                    field.SetValue(o, n + 0.25);
                else if (field.FieldType == typeof(bool))
                    field.SetValue(o, !(bool)field.GetValue(o));
                else if (field.FieldType == typeof(double[]))
                {
                    var values = (double[])field.GetValue(o);
                    for (int i = 0; i < values.Length; i++)
                        values[i] = n + i * 0.5;
                }
            }
        }

        static IEnumerable<string> Values(object o)
        {
            // Gives one "name=value" string per public field, with array elements joined by
            // commas. The two lists are compared in order, field by field.
            return o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + "=" +
                (f.GetValue(o) is double[] ? string.Join(",", (double[])f.GetValue(o)) : Convert.ToString(f.GetValue(o))));
        }

        [Fact]
        public void AWallsInputsSurviveASaveAndALoad()
        {
            var wall = new WallStructure();
            int n = 0;
            // One counter runs across all four parts, so no two doubles get the same value and a
            // value loaded into the wrong field would show.
            foreach (var part in new object[] { wall.Geometry, wall.IFoS, wall.seisIFoS, wall.Factors })
                SetEach(part, ref n);
            var saved = new cSaveItems();
            wall.SaveObjectData(saved);
            // The load goes through the text form, so SaveObjectData, WriteText, ReadText and the
            // loading constructor are all in the round trip.
            var loaded = new WallStructure(ThroughText(saved));

            Assert.Equal(Values(wall.Geometry), Values(loaded.Geometry));
            Assert.Equal(Values(wall.IFoS), Values(loaded.IFoS));
            Assert.Equal(Values(wall.seisIFoS), Values(loaded.seisIFoS));
            Assert.Equal(Values(wall.Factors), Values(loaded.Factors));
        }

        [Fact]
        public void AWallsCopyHasItsOwnGeometryAndFactors()
        {
            var wall = new WallStructure();
            var copy = new WallStructure(wall);
            copy.Geometry.DesignHt = wall.Geometry.DesignHt + 1;
            // Changing an array element checks that the copy's GdDc is its own array, not a shared
            // one.
            copy.Factors.GdDc[0] = wall.Factors.GdDc[0] + 1;
            copy.IFoS.Sliding = wall.IFoS.Sliding + 1;
            Assert.NotEqual(wall.Geometry.DesignHt, copy.Geometry.DesignHt);
            Assert.NotEqual(wall.Factors.GdDc[0], copy.Factors.GdDc[0]);
            Assert.NotEqual(wall.IFoS.Sliding, copy.IFoS.Sliding);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void MySortOrdersTheLayersByTheirTops(bool isUpDown)
        {
            var soil = new Soils();
            // Tops 2, 5, 1, 3 get ids 0 to 3. With isUpDown the expected order is 1, 2, 3, 5, and
            // otherwise 5, 3, 2, 1.
            var layers = new[] { 2.0, 5.0, 1.0, 3.0 }.Select((top, i) => new DSNLayerData(i, "L" + i, top, 0, soil, 0)).ToList();
            var tops = layers.Select(l => l.TopPt);
            Assert.Equal(isUpDown ? tops.OrderBy(t => t) : tops.OrderByDescending(t => t),
                BubbleSort.MySort(layers, isUpDown).Select(l => l.TopPt));
        }
    }
}

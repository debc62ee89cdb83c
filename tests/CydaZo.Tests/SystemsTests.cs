using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CydaZo.Systems;
using Xunit;
using static CydaZo.Tests.ProgramTests;

namespace CydaZo.Tests
{
    /// <summary>
    /// The stack-code block systems, run through Program as the start runs them.
    /// </summary>
    [Collection("Program")]
    public class SystemsTests
    {
        /// <summary>
        /// An example's text with each (old, new) pair of lines replaced, written beside it.
        /// </summary>
        public static string Input(string example, params string[] replacements)
        {
            var text = File.ReadAllText(Example(example));
            for (int i = 0; i < replacements.Length; i += 2)
            {
                Assert.Contains(replacements[i], text);
                text = text.Replace(replacements[i], replacements[i + 1]);
            }
            var fileName = Example("edited-" + example);
            File.WriteAllText(fileName, text);
            return fileName;
        }

        static double Number(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The courses laid out, each (unit, origin, depth), checked to stand on the base.
        /// </summary>
        static List<Match> Courses(string text, string stackCode)
        {
            var courses = Regex.Matches(text, @"course \d+: (.+) at ([\d.]+)ft, depth ([\d.]+)ft").Cast<Match>().ToList();
            Assert.Equal(stackCode.Split(',').Length, courses.Count);
            Assert.Equal(0, Number(courses.Last().Groups[2].Value));
            return courses;
        }

        /// <summary>
        /// The example with the given stack code, in SI units when asked (lengths in m, unit
        /// weights in kN/m³, the host's drawing in mm), written beside it.
        /// </summary>
        static string Wall(string example, string stackCode, bool si)
        {
            var text = Regex.Replace(File.ReadAllText(Example(example)), "BlockStackCode = .*", "BlockStackCode = " + stackCode);
            if (si)
            {
                text = text.Replace("EngUnits = true", "EngUnits = false").Replace("Inches = true", "Millimeters = true");
                foreach (var (keys, factor) in new[] { ("Ht|Embed|Lp\\w+|LvlPadLimit", 0.3048), ("Gamma", 0.157087),
                    ("BlockHeight|BlockWidth|TopBlockOffset|VerticalOffset|RightX|LeftYTop|RightYTop|MinBase", 25.4) })
                    text = Regex.Replace(text, "^(" + keys + ") = ([\\d.]+)",
                        m => m.Groups[1].Value + " = " + (Number(m.Groups[2].Value) * factor).ToString(CultureInfo.InvariantCulture), RegexOptions.Multiline);
            }
            var fileName = Example("edited-" + (si ? "si-" : "") + example);
            File.WriteAllText(fileName, text);
            return fileName;
        }

        /// <summary>
        /// Each course's unit and origin in millimetres, and the overturning factor.
        /// </summary>
        static List<string> Figures(string text, double millimetres)
        {
            var figures = Regex.Matches(text, @"course \d+: (.+) at (-?[\d.]+)").Cast<Match>()
                .Select(m => m.Groups[1].Value + " " + (Number(m.Groups[2].Value) * millimetres).ToString("0", CultureInfo.InvariantCulture)).ToList();
            figures.Add(Regex.Match(text, @"static Overturning: [\d.]+").Value);
            return figures;
        }

        [Theory]
        [InlineData("gravix.txt", "NCMA_09_3rd_Ed", "GravityNCMA97Gravix", "C,L001.50,F,F,F,F,F,F,X")]
        [InlineData("gravix.txt", "AASHTO_LRFD_2020", "GravityLRFD2020Gravix", "C,L001.50,F,F,F,F,F,F,X")]
        [InlineData("magnumstone.txt", "NCMA_09_3rd_Ed", "GravityNCMA97", "T24,F,F,F,F,F,F")]
        [InlineData("magnumstone.txt", "AASHTO_LRFD_2020", "GravityLrfd2020Design", "T24,F,F,F,F,F,F")]
        public void DesignStacksTheCodeAndGrowsTheUnitsUntilTheWallPasses(string example, string method, string design, string stackCode)
        {
            var input = Input(example, "DesignMethod = NCMA_09_3rd_Ed", "DesignMethod = " + method);
            // An LRFD sliding check is a capacity-demand ratio, required to reach 1. Under NCMA
            // the courses above the base are judged against the internal overturning factor.
            File.AppendAllText(input, "\n[Section_0/TheWall/FactorsOfSafety]\n" + (method != "NCMA_09_3rd_Ed" ? "Sliding = 1.0" : "Gr_Overturning = 2.3") + "\n");
            var text = Run("design", input);
            Assert.Contains(design + " (" + method + ")", text);
            var courses = Courses(text, stackCode);
            Assert.True(Number(courses.Last().Groups[3].Value) > Number(courses[1].Groups[3].Value));
            var sliding = Regex.Match(text, @"static Sliding: ([\d.]+) \(required ([\d.]+)\)");
            Assert.True(Number(sliding.Groups[1].Value) >= Number(sliding.Groups[2].Value));
            var overturning = Regex.Match(text, @"static Gr_Overturning: ([\d.]+) \(required ([\d.]+)\)");
            Assert.True(!overturning.Success || Number(overturning.Groups[1].Value) >= Number(overturning.Groups[2].Value), text);
        }

        /// <summary>
        /// The L course under a Gravix cap holds granular fill where its three concrete parts leave
        /// room, and that fill, already in the weight of a unit not designed by unit mass, does
        /// not move the wall's centre of mass; a MagnumStone wall too tall for its deepest face
        /// unit keeps that unit in its low courses, not a unit of another family.
        /// </summary>
        [Fact]
        public void EachCourseHoldsAUnitOfItsOwnFamilyAndTheFillItLeavesRoomFor()
        {
            Run("design", Example("gravix.txt"));
            var section = Program.Design(Program.LoadProject(Example("gravix.txt")).Sections[0]);
            var row = section.WallStructure.WallBlocks[1];
            Assert.Equal(Util.ft_mt((float)1) * row.Height_M, row.Granular_V + row.Concrete_Vol, 9);
            var design = (GravityDesign)section.Design;
            int hinge = 0;
            double centre = 0, empty = 0;
            design.CalcCenterOfMass(ref hinge, ref centre);
            design.WallStructureRef.WallBlocks.ForEach(course => course.Granular_V = 0);
            design.CalcCenterOfMass(ref hinge, ref empty);
            Assert.Equal(empty, centre);

            var code = "T24" + string.Concat(Enumerable.Repeat(",F", 16));
            var courses = Courses(Run("design", Input("magnumstone.txt", "BlockStackCode = T24,F,F,F,F,F,F", "BlockStackCode = " + code, "Ht = 11.0", "Ht = 26.0")), code);
            Assert.All(courses.Skip(1), c => Assert.DoesNotContain("Top", c.Groups[1].Value));
            Assert.Equal("MS 8", courses.Last().Groups[1].Value);
        }

        [Fact]
        public void ASystemUnderAMethodWithoutItsDesignClassIsReported()
        {
            var error = Assert.Throws<ArgumentException>(() => Run("design", Input("gravix.txt", "DesignMethod = NCMA_09_3rd_Ed", "DesignMethod = AASHTO_2002")));
            Assert.Equal("No design class for the method AASHTO_2002", error.Message);
        }

        [Theory]
        [InlineData("TB46", "192", "192", "C,L001.50,F,F,F,F,F,F,X", 183)]
        [InlineData("TopLevel", "201", "207", "T002.00,F,F,F,F,F,F,F,F,X", 195)]
        public void StackMakesACodeThatDesignLaysOut(string topBlock, string left, string right, string stackCode, double height)
        {
            var text = Run("stack", Input("gravix.txt", "TopBlock = TB46", "TopBlock = " + topBlock,
                "LeftYTop = 192", "LeftYTop = " + left, "RightYTop = 192", "RightYTop = " + right));
            var made = Regex.Match(text, @"stack code (\S+), design height ([\d.]+)");
            Assert.Equal(stackCode, made.Groups[1].Value);
            Assert.Equal(height, Number(made.Groups[2].Value));
            Assert.Equal(stackCode.Split(',').Length, Regex.Matches(text, "  draw ").Count);

            var feet = (height / 12).ToString(CultureInfo.InvariantCulture);
            var design = Run("design", Input("gravix.txt", "BlockStackCode = C,L001.50,F,F,F,F,F,F,X", "BlockStackCode = " + stackCode, "Ht = 15.25", "Ht = " + feet));
            Assert.Contains("design height " + (height / 12).ToString("0.000", CultureInfo.InvariantCulture) + "ft", design);
            Courses(design, stackCode);
        }

        [Theory]
        [InlineData("gravix.txt", "C,L001.50,F,F,F,F,F,F,X", "C,L001.50,F,F,F,F,F,F,X")]
        [InlineData("gravix.txt", "T002.00,F,F,F,F,F,F,F,F,X", "T002.00,F,F,F,F,F,F,F,F,X")]
        [InlineData("magnumstone.txt", "C,F,F,F,F,F,F", "C,F,F,F,F,F,F")]
        [InlineData("magnumstone.txt", "T24,F,F,F,F,F,F", "T609.6,F,F,F,F,F,F")]
        public void AnSIWallGivesTheFiguresOfTheUSWall(string example, string stackCode, string siCode)
        {
            var si = Wall(example, siCode, true);
            // The code that stack makes from a drawing in millimetres is the one made from inches.
            if (example == "gravix.txt" && stackCode[0] == 'C')
                Assert.Contains("stack code " + siCode + ",", Run("stack", si));
            Assert.Equal(Figures(Run("design", Wall(example, stackCode, false)), 304.8), Figures(Run("design", si), 1000));
        }

        [Fact]
        public void ATCourseWeighsAboutWhatTheCapOfItsSizeDoes()
        {
            // A 4 ft T course is as deep and high as the MS Cap; it holds less concrete and more fill.
            var sliding = new[] { "T48", "C" }.Select(top => Number(Regex.Match(Run("design", Wall("magnumstone.txt", top + ",F,F,F,F,F,F", false)), @"static Sliding: ([\d.]+)").Groups[1].Value)).ToList();
            Assert.InRange(sliding[0], sliding[1] - 0.1, sliding[1] + 0.1);
        }
    }

    /// <summary>
    /// The unit-selection panels. Windows Forms needs an X display to make a control, so these run
    /// under xvfb-run; none of them may reach a message box, which would wait for a click.
    /// </summary>
    [Collection("Program")]
    [Trait("Category", "Display")]
    public class PanelTests
    {
        /// <summary>
        /// Runs `select`, letting act work the dialog once it is shown and then pressing OK.
        /// </summary>
        static string Select(string input, Action<Form> act)
        {
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault();
                if (form == null)
                    return;
                Application.Idle -= idle;
                act(form);
                ((Button)form.AcceptButton).PerformClick();
            };
            Application.Idle += idle;
            return Run("select", input);
        }

        [Fact]
        public void SelectShowsTheGravixPanelAndPrintsTheCheckedUnits()
        {
            Control last = null;
            var text = Select(Example("gravix.txt"), form =>
            {
                last = form.Controls.Find("X10", true)[0];
                ((CheckBox)form.Controls.Find("T06", true)[0]).Checked = true;
            });
            Assert.Contains("chosen units: Top, T06", text);
            // The longest column's last unit lies inside the panel.
            Assert.InRange(last.Bottom, 0, last.Parent.Height);
        }

        [Fact]
        public void SelectShowsTheOptimaPanelAndPrintsTheUnitsOfTheWidth()
        {
            var text = Select(SystemsTests.Input("gravix.txt", "BlkVendor = Gravix", "BlkVendor = Optima"), form => { });
            Assert.Contains("chosen units: Top; 8'0\" W (Std, 5/4, 3/4, Half): OP Top 2, OP S 8, OP 5 8, OP 3 8, OP H 8", text);
        }

        static GroupBox GravixPanel()
        {
            Program.LoadCatalogue(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "catalogue.txt"));
            var box = new GroupBox();
            GravixSystemRoutines.PopulateBlockList(box, GlobalVar.AllBlocks.Where(b => b.Vendor.CompanyName == "Gravix").ToList());
            return box;
        }

        static bool Enabled(GroupBox box, string name)
        {
            return box.Controls.Find(name, false)[0].Enabled;
        }

        [Theory]
        [InlineData("Top", true, false)]
        [InlineData("TB46", false, true)]
        [InlineData("PP42", false, true)]
        public void APanelChoiceEnablesTheTopOrTheCoreUnits(string choice, bool topUnits, bool coreUnits)
        {
            var box = GravixPanel();
            Assert.True(((RadioButton)box.Controls.Find("Top", false)[0]).Checked);
            ((RadioButton)box.Controls.Find(choice, false)[0]).PerformClick();
            Assert.Equal(topUnits, Enabled(box, "T04"));
            Assert.Equal(coreUnits, Enabled(box, "L04"));
            Assert.True(Enabled(box, "S04") && Enabled(box, "X04"));
        }

        [Theory]
        [InlineData("Top", "T10")]
        [InlineData("TB42", "L04")]
        public void GravixValidAcceptsATopUnitUnderTopAndTheFirstLUnitUnderACore(string choice, string unit)
        {
            var box = GravixPanel();
            ((RadioButton)box.Controls.Find(choice, false)[0]).Checked = true;
            ((CheckBox)box.Controls.Find(unit, false)[0]).Checked = true;
            Assert.True(GravixSystemRoutines.GravixValid());
        }
    }
}

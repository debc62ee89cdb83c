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
            var text = Select(Example("gravix.txt"), form => ((CheckBox)form.Controls.Find("T06", true)[0]).Checked = true);
            Assert.Contains("chosen units: Top, T06", text);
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

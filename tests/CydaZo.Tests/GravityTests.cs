using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace CydaZo.Tests
{
    /// <summary>
    /// Gravity walls (no grid named) designed through the start under each design method, then the
    /// rules their checks rest on.
    /// </summary>
    [Collection("Program")]
    public class GravityTests
    {
        const string Lrfd = "AASHTO_LRFD AASHTO_LRFD_2012 AASHTO_LRFD_2014 AASHTO_LRFD_2020 CAN_CSA_S6";

        /// <summary>
        /// The example input with its method replaced and the given lines added; under an LRFD
        /// method the required factors are the capacity/demand ratios a user enters.
        /// </summary>
        static string Input(string example, string method, params string[] lines)
        {
            var text = Regex.Replace(File.ReadAllText(ProgramTests.Example(example)), "(?m)^DesignMethod = .*$", "DesignMethod = " + method);
            if (Lrfd.Split(' ').Contains(method))
                foreach (var set in new[] { "FactorsOfSafety", "SeisFactorsOfSafety" })
                    text += "\n[Section_0/TheWall/" + set + "]\nSliding = 1.0\nSlidingBase = 1.0\nSlidingFndn = 1.0\nBearing = 1.0\nBearing_GR = 1.0\n";
            var file = Path.Combine(Path.GetTempPath(), "gravity-" + Guid.NewGuid() + ".txt");
            File.WriteAllText(file, text + "\n" + string.Join("\n", lines) + "\n");
            return file;
        }

        static string Design(string example, string method, params string[] lines)
        {
            var file = Input(example, method, lines);
            try
            {
                return ProgramTests.Run("design", file);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// The section as the start designs it from the example with the given lines.
        /// </summary>
        static Section Designed(string example, string method, params string[] lines)
        {
            var file = Input(example, method, lines);
            try
            {
                ProgramTests.Run("design", file);
                return Program.Design(Program.LoadProject(file).Sections[0]);
            }
            finally
            {
                File.Delete(file);
            }
        }

        static double Value(string output, string name)
        {
            var match = Regex.Match(output, "  " + name + ": (-?[0-9.]+)");
            Assert.True(match.Success, name + " not printed in\n" + output);
            return double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
        }

        [Theory]
        [InlineData("NCMA_09_3rd_Ed", "GravityNCMA97", "gravity.txt")]
        [InlineData("NCMA_09_3rd_Ed", "GravityNCMA97", "gravity-si.txt")]
        [InlineData("AASHTO_2002", "GravityAASHTO96", "gravity.txt")]
        [InlineData("AASHTO_2002", "GravityAASHTO96", "gravity-si.txt")]
        [InlineData("AASHTO_LRFD", "GravityAASHTOLRFDDesign", "gravity.txt")]
        [InlineData("AASHTO_LRFD", "GravityAASHTOLRFDDesign", "gravity-si.txt")]
        [InlineData("AASHTO_LRFD_2012", "GravityLRFD2012Design", "gravity.txt")]
        [InlineData("AASHTO_LRFD_2012", "GravityLRFD2012Design", "gravity-si.txt")]
        [InlineData("AASHTO_LRFD_2014", "GravityLrfd2014Design", "gravity.txt")]
        [InlineData("AASHTO_LRFD_2014", "GravityLrfd2014Design", "gravity-si.txt")]
        [InlineData("AASHTO_LRFD_2020", "GravityLrfd2020Design", "gravity.txt")]
        [InlineData("AASHTO_LRFD_2020", "GravityLrfd2020Design", "gravity-si.txt")]
        [InlineData("CAN_CSA_S6", "GravityCsa2012Design", "gravity.txt")]
        [InlineData("CAN_CSA_S6", "GravityCsa2012Design", "gravity-si.txt")]
        public void EachMethodLaysOutAStableWallThatPasses(string method, string design, string example)
        {
            var text = Design(example, method);
            Assert.Contains(design + " (" + method + "), " + (example.Contains("si") ? "SI" : "US") + " units", text);
            Assert.Contains("course 0: Generic Cap", text);
            // The short top courses need no more than the smallest unit; the base is wider.
            Assert.Contains("course 1: Generic Face 300", text);
            Assert.Contains("course 6: Generic Face 450", text);
            if (Lrfd.Split(' ').Contains(method))
            {
                Assert.InRange(Value(text, "static Sliding"), 1.5, 3.0);
                Assert.Contains("(required 1.000)", text);
                Assert.InRange(Value(text, "static BearingLRFD_S1b"), 1.5, 4.0);
                Assert.InRange(Value(text, "static Eccentricity_S1a"), 0.05, 1.0 / 3);
            }
            else
            {
                // Hand check (US): about 825 lbf of units and soil over the heel against 270 lbf of
                // horizontal thrust at a third of 4 ft; the base friction coefficient is 1 on a
                // base tilted more than 2 degrees.
                Assert.InRange(Value(text, "static Sliding"), 2.5, 3.5);
                Assert.InRange(Value(text, "static Overturning"), 2.0, 2.6);
                Assert.InRange(Value(text, "static Bearing"), 2.0, 10.0);
                // Eccentricity is a length here, which no limit is set against.
                Assert.Matches(@"static Eccentricity: [\d.]+\r?\n", text);
            }
        }

        [Theory]
        [InlineData("NCMA_09_3rd_Ed", "gravity.txt", "10.0")]
        [InlineData("AASHTO_LRFD_2012", "gravity.txt", "10.0")]
        // 11 ft in metres: a height with a third decimal reaches the base checks as a round one does.
        [InlineData("NCMA_09_3rd_Ed", "gravity-si.txt", "3.3528")]
        [InlineData("AASHTO_LRFD_2012", "gravity-si.txt", "3.3528")]
        public void AWallTooTallForItsUnitsTakesTheLargestAndShowsTheFailingCheck(string method, string example, string height)
        {
            var text = Design(example, method, "[Section_0/TheWall/Geom]", "Ht = " + height);
            Assert.Contains("course 15: Generic Face 900", text);
            if (method == "NCMA_09_3rd_Ed")
            {
                Assert.InRange(Value(text, "static Overturning"), 1.0, 2.0);
                Assert.InRange(Value(text, "static Bearing"), 1.0, 2.0);
            }
            else
            {
                Assert.InRange(Value(text, "static BearingLRFD_S1b"), 0.1, 1.0);
                Assert.InRange(Value(text, "static Eccentricity_S1a"), 1.0 / 3, 1.0);
            }
        }

        /// <summary>
        /// The resisting moment of the units: each course's weight acts at half its depth behind
        /// its face (a vertical wall, so no setback), also in courses the layout never upsized.
        /// </summary>
        [Fact]
        public void UnitsActAtHalfTheirDepth()
        {
            var file = Input("gravity.txt", "AASHTO_LRFD_2012", "[Section_0/TheWall/Geom]", "Tilt = 0.0");
            try
            {
                ProgramTests.Run("design", file);
                var section = Program.Design(Program.LoadProject(file).Sections[0]);
                var wall = section.WallStructures.Last();
                var rows = wall.WallBlocks;
                double weight = rows.Sum(r => r.Height_M * r.Length * r.Density_M);
                double moment = rows.Sum(r => r.Height_M * r.Length * r.Density_M * (r.BlockOrigin.X - rows.Last().BlockOrigin.X + r.Length / 2));
                Assert.Equal(moment / weight, wall.CenterOfMassBlocks.X, 2);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// On a tilted wall the soil over the heel turns about the base centre as every other
        /// weight does: its arm is shortened by its height times the sine of the tilt.
        /// </summary>
        [Fact]
        public void TheSoilOverTheHeelActsOnTheTiltedArm()
        {
            var file = Input("gravity.txt", "NCMA_09_3rd_Ed");
            try
            {
                ProgramTests.Run("design", file);
                var r = Program.Design(Program.LoadProject(file).Sections[0]).WallStructures.Last().ResultData;
                Assert.True(r.Vert[2] > 0);
                Assert.Equal(r.LenXC[2] - r.LenYC[2] * Math.Sin(0.1), r.MomYC[2] / r.Vert[2], 6);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Theory]
        [InlineData("AASHTO_LRFD")]
        [InlineData("AASHTO_LRFD_2012")]
        public void ServiceEccentricityLiesBelowTheStrengthCases(string method)
        {
            // Unfactored loads push the resultant least off centre; the strength cases factor the
            // thrust by 1.5 and the weights by at most 1.35.
            var text = Design("gravity.txt", method);
            double service = Value(text, "static Eccentricity_Service");
            Assert.InRange(service, 0.01, Value(text, "static Eccentricity_S1b"));
            Assert.InRange(Value(text, "static Eccentricity_S1b"), service, Value(text, "static Eccentricity_S1a"));
        }

        [Fact]
        public void WaterBehindTheWallMovesTheResultantTowardTheToe()
        {
            var dry = Design("gravity.txt", "AASHTO_LRFD_2012");
            // 2 ft of water behind the wall (held by a drain at that level) and 0.5 ft in front.
            var wet = Design("gravity.txt", "AASHTO_LRFD_2012", "[Section_0/TheWall/Geom]", "Water = true", "waterAboveFooting = true",
                "ElevBack = 2.0", "ElevDrain = 2.0", "ElevFront = 0.5");
            Assert.True(Value(wet, "static Eccentricity_S1a") > Value(dry, "static Eccentricity_S1a") + 0.05);
            Assert.True(Value(wet, "static BearingLRFD_S1b") < Value(dry, "static BearingLRFD_S1b"));
        }

        [Theory]
        [InlineData("0", 0.0, 0.0)]
        [InlineData("1", 1.5, 3.0)]
        public void AConcretePadIsCheckedForSlidingOnTheFoundation(string pad, double low, double high)
        {
            // Hand check of the concrete pad: (825 lbf + 0.5 ft x 2.5 ft x 130 pcf) x tan 30 over
            // 270 lbf is about 2.1; a gravel pad leaves the foundation plane out (not printed).
            // The code checks it against Sliding, and the bearing against Bearing_GR.
            var text = Design("gravity.txt", "NCMA_09_3rd_Ed", "[Section_0/TheWall]", "LevelingPad = " + pad,
                "[Section_0/TheWall/FactorsOfSafety]", "SlidingFndn = 2.5", "Bearing = 9.0");
            var fndn = Regex.Match(text, @"static SlidingFndn: ([\d.]+) \(required 1\.500\)");
            Assert.InRange(fndn.Success ? double.Parse(fndn.Groups[1].Value, CultureInfo.InvariantCulture) : 0, low, high);
            Assert.Equal(fndn.Success, text.Contains("SlidingFndn"));
            Assert.Matches(@"static Bearing: [\d.]+ \(required 2\.000\)", text);
        }

        [Fact]
        public void ASeismicWallBearsAlikeOnAConcreteOrAGravelPad()
        {
            // Both take the base unit's depth less twice the seismic eccentricity (a length).
            Func<string, double> bearing = pad => Value(Design("gravity.txt", "NCMA_09_3rd_Ed", "[Section_0/TheWall]", "LevelingPad = " + pad,
                "[Section_0/TheWall/Seismic]", "SeismicOn = true", "Acc = 0.2", "Displacement = 2.0"), "seismic Bearing");
            Assert.Equal(bearing("0"), bearing("1"));
        }

        [Fact]
        public void AnLrfdSeismicWallOnAConcretePadReportsThePaeFoundationSlidingOfItsLastStage()
        {
            var file = Input("gravity.txt", "AASHTO_LRFD", "[Section_0/TheWall]", "LevelingPad = 1",
                "[Section_0/TheWall/Seismic]", "SeismicOn = true", "Acc = 0.2", "Displacement = 2.0");
            try
            {
                var text = ProgramTests.Run("design", file);
                var stage = Program.Design(Program.LoadProject(file).Sections[0]).WallStructures.Last();
                Assert.Equal(stage.seisOFoS.SlidingPaeFndn, Value(text, "seismic SlidingPaeFndn"), 3);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// On a concrete pad that takes the forces to its base, each foundation eccentricity ratio
        /// is its offset over the pad's width, and a seismic wall's Pae offset there is taken on
        /// the seismic loads, not on the Strength II ones.
        /// </summary>
        [Fact]
        public void APadsFoundationEccentricitiesTakeTheirOwnOffsetsAndLoads()
        {
            var ofos = Designed("gravity.txt", "AASHTO_LRFD", "[Section_0/TheWall]", "LevelingPad = 1",
                "[Preferences]", "ForcesToBaseOfConcretePad = true").WallStructure.OFoS;
            Assert.Equal(ofos.EccLRFD_S1aF / ofos.Eccentricity_S1aF, ofos.EccLRFD_ServiceF / ofos.Eccentricity_ServiceF, 9);

            var loads = Designed("gravity.txt", "AASHTO_LRFD_2012", "[Section_0/TheWall]", "LevelingPad = 1",
                "[Section_0/TheWall/Seismic]", "SeismicOn = true", "Acc = 0.2", "Displacement = 2.0").WallStructures.Last().ResultData;
            Assert.NotEqual(loads.SumVsFndnLRFD_Pae_S1bEcc, loads.SumVsFndnLRFD_Pae_S1aEcc);
        }

        /// <summary>
        /// A cohesive fill that holds the net thrust of a wall in water, the water in front taken
        /// off the water behind, leaves the wall no active earth load: here in every stage above
        /// the base.
        /// </summary>
        [Fact]
        public void ACohesiveFillThatHoldsTheNetWaterThrustLeavesNoActiveLoad()
        {
            var stages = Designed("gravity.txt", "NCMA_09_3rd_Ed", "[Section_0/TheWall/Geom]", "Water = true", "waterAboveFooting = true",
                "ElevBack = 2.0", "ElevDrain = 2.0", "ElevFront = 1.0", "[Section_0/TheWall/ExtSoil]", "Coh = 150").WallStructures;
            Assert.All(stages.Take(stages.Count - 1), stage => Assert.Equal(0.0, stage.ResultData.Horiz[9]));
        }

        /// <summary>
        /// A tilted wall that its short cap leaves short of its height takes the tall cap, then
        /// courses under it until it reaches the height.
        /// </summary>
        [Fact]
        public void ATiltedWallOfTwoCapsReachesItsHeightUnderTheTallCap()
        {
            var shipped = GlobalVar.DefaultPath ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            var catalogue = File.ReadAllText(Path.Combine(shipped, "catalogue.txt"));
            var cap = Regex.Match(catalogue, @"\[Blocks_0\][^\[]*\[Blocks_0/Vendor\][^\[]*").Value;
            File.WriteAllText(Path.Combine(dir, "catalogue.txt"), catalogue.Replace("Blocks = 41", "Blocks = 42")
                + "\n" + cap.Replace("Blocks_0", "Blocks_41").Replace("Generic Cap", "Generic Tall Cap").Replace("Height_M = 0.1", "Height_M = 0.15"));
            GlobalVar.DefaultPath = dir;
            try
            {
                var design = System.Threading.Tasks.Task.Run(() => Design("gravity.txt", "NCMA_09_3rd_Ed", "[Project]", "blockCount_ = 6", "block_5 = Generic Tall Cap",
                    "[Section_0/TheWall/Geom]", "Ht = 4.25", "Tilt = 0.3"));
                Assert.True(design.Wait(TimeSpan.FromMinutes(1)), "the layout does not end");
                Assert.Contains("course 0: Generic Tall Cap", design.Result);
                Assert.Contains("design height 4.250ft", design.Result);
            }
            finally
            {
                GlobalVar.DefaultPath = shipped;
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// An LRFD wall bears on its foundation: a weak foundation widens the base until the
        /// factored resistance covers the load, a seismic wall (also with water in front) has
        /// seismic bearing ratios on the base it passes with, and a concrete pad with the forces
        /// taken to its base leaves the design height as it was.
        /// </summary>
        [Theory]
        [InlineData("AASHTO_LRFD", "[Section_0/TheWall/FndSoil]", "Phi = 0.32")]
        [InlineData("AASHTO_LRFD_2014", "[Section_0/TheWall/Seismic]", "SeismicOn = true", "Acc = 0.2", "Displacement = 2.0")]
        [InlineData("AASHTO_LRFD", "[Section_0/TheWall/Seismic]", "SeismicOn = true", "Acc = 0.2", "Displacement = 2.0",
            "[Section_0/TheWall/Geom]", "Water = true", "waterAboveFooting = true", "ElevBack = 2.0", "ElevDrain = 2.0", "ElevFront = 0.5")]
        [InlineData("AASHTO_LRFD", "[Section_0/TheWall]", "LevelingPad = 1", "[Preferences]", "ForcesToBaseOfConcretePad = true")]
        public void AnLrfdWallBearsOnItsFoundation(string method, params string[] lines)
        {
            var text = Design("gravity.txt", method, lines);
            Assert.Contains("height 4.000ft, design height 4.000ft", text);
            Assert.True(Value(text, "static BearingLRFD_S1b") >= 1.0, text);
            if (lines.Contains("SeismicOn = true"))
            {
                Assert.Contains("course 6: Generic Face 450", text);
                Assert.InRange(Value(text, "seismic BearingLRFD_S1b"), 1.0, 20.0);
                Assert.InRange(Value(text, "seismic BearingLRFD_Service"), 1.0, 20.0);
            }
        }

        [Theory]
        [InlineData("LiveLoad = 250", "LiveWidth = 30", "DeadLoad = 100", "DeadWidth = 30")]
        [InlineData("SlopeAngle = 0.4636", "SlopeLength = 50.0")]
        public void ASurchargeOrALongBackSlopeLowersSlidingWithoutATrialWedge(params string[] geometry)
        {
            var plain = Design("gravity.txt", "NCMA_09_3rd_Ed");
            var loaded = Design("gravity.txt", "NCMA_09_3rd_Ed", new[] { "[Section_0/TheWall/Geom]" }.Concat(geometry).ToArray());
            Assert.InRange(Value(loaded, "static Sliding"), 1.5, Value(plain, "static Sliding") - 0.3);
            Assert.DoesNotContain("trial wedge", loaded);
        }

        [Theory]
        [InlineData("NCMA_09_3rd_Ed", "1.125")]
        [InlineData("AASHTO_2002", "1.125")]
        [InlineData("AASHTO_LRFD", "1.000")]
        [InlineData("AASHTO_LRFD_2014", "1.000")]
        [InlineData("CAN_CSA_S6", "1.000")]
        public void SeismicOnABrokenBackSlopeRunsASeismicTrialWedge(string method, string required)
        {
            var text = Design("gravity.txt", method, "[Section_0/TheWall/Geom]", "SlopeAngle = 0.4636", "SlopeLength = 4.0",
                "[Section_0/TheWall/Seismic]", "SeismicOn = true", "Acc = 0.2", "Displacement = 2.0");
            var wedge = Regex.Match(text, "trial wedge: governing angle ([0-9.]+) deg, thrust ([0-9.]+)lbf");
            Assert.True(wedge.Success, text);
            Assert.InRange(double.Parse(wedge.Groups[1].Value, CultureInfo.InvariantCulture), 40, 70);
            Assert.InRange(Value(text, "seismic Sliding"), 0.5, 3.0);
            Assert.Contains("seismic Sliding: " + Value(text, "seismic Sliding").ToString("0.000", CultureInfo.InvariantCulture) + " (required " + required + ")", text);
        }
    }
}

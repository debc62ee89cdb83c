using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace CydaZo.Tests
{
    /// <summary>
    /// Reinforced (geogrid) wall designs run through Program on the reinforced example, under each
    /// design method, and the rules their grid layers rest on.
    /// </summary>
    [Collection("Program")]
    public class ReinforcedTests
    {
        /// <summary>
        /// The reinforced example under the given method, turned into SI units when asked (a 3 m
        /// wall of the same soils), with input lines appended (a later value wins).
        /// </summary>
        static string Input(string method, bool si, string extra = "")
        {
            var text = File.ReadAllText(ProgramTests.Example("reinforced.txt")).Replace("NCMA_09_3rd_Ed", method);
            if (si)
            {
                text = text.Replace("EngUnits = true", "EngUnits = false").Replace("Ht = 10.0", "Ht = 3.0")
                    .Replace("MaxGridSpacing = 2.0", "MaxGridSpacing = 0.6").Replace("Gamma = 120", "Gamma = 18.85")
                    .Replace("Gamma = 130", "Gamma = 20.4").Replace("Gamma = 110", "Gamma = 17.3");
                text = Regex.Replace(text, @"= 0\.5(\r?)$", "= 0.15$1", RegexOptions.Multiline);
            }
            var path = Path.Combine(Path.GetTempPath(), "reinforced-" + method + (si ? "-si" : "") + ".txt");
            File.WriteAllText(path, text + "\n" + extra.Replace("|", "\n"));
            return path;
        }

        /// <summary>
        /// The designed section, after the start has loaded the catalogue and run the input.
        /// </summary>
        static Section Designed(string path)
        {
            ProgramTests.Run("design", path);
            return Program.Design(Program.LoadProject(path).Sections[0]);
        }

        class Layer
        {
            public string Grid;
            public double Y, Length, Tmax, Allowable, Connection, Pullout, Sliding;
        }

        static double D(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        static Layer[] Layers(string output)
        {
            return Regex.Matches(output, @"grid (Grid \d+) at ([\d.]+) ?(?:ft|m), length ([\d.]+) ?(?:ft|m): Tmax ([\d.]+), allowable ([\d.]+), connection ([\d.]+), pullout ([\d.]+), sliding ([\d.]+)")
                .Cast<Match>().Select(m => new Layer
                {
                    Grid = m.Groups[1].Value, Y = D(m.Groups[2].Value), Length = D(m.Groups[3].Value), Tmax = D(m.Groups[4].Value),
                    Allowable = D(m.Groups[5].Value), Connection = D(m.Groups[6].Value), Pullout = D(m.Groups[7].Value), Sliding = D(m.Groups[8].Value)
                }).ToArray();
        }

        static double Check(string output, string name)
        {
            var match = Regex.Match(output, "  " + name + @": (-?[\d.]+) ");
            Assert.True(match.Success, name + " not in " + output);
            return D(match.Groups[1].Value);
        }

        [Theory]
        [InlineData("NCMA_09_3rd_Ed", "ReinDesignNCMA09", false)]
        [InlineData("NCMA_09_3rd_Ed", "ReinDesignNCMA09", true)]
        [InlineData("AASHTO_2002", "ReinDesignAASHTO2002", false)]
        [InlineData("AASHTO_2002", "ReinDesignAASHTO2002", true)]
        [InlineData("AASHTO_LRFD", "ReinDesignAASHTOLRFD", false)]
        [InlineData("AASHTO_LRFD", "ReinDesignAASHTOLRFD", true)]
        [InlineData("AASHTO_LRFD_2012", "ReinDesignAASHTOLRFD2012", false)]
        [InlineData("AASHTO_LRFD_2012", "ReinDesignAASHTOLRFD2012", true)]
        [InlineData("AASHTO_LRFD_2014", "ReinDesignAASHTOLRFD2014", false)]
        [InlineData("AASHTO_LRFD_2014", "ReinDesignAASHTOLRFD2014", true)]
        [InlineData("AASHTO_LRFD_2020", "ReinDesignAASHTOLRFD2020", false)]
        [InlineData("AASHTO_LRFD_2020", "ReinDesignAASHTOLRFD2020", true)]
        [InlineData("CAN_CSA_S6", "ReinDesignCSA2012LRFD", false)]
        [InlineData("CAN_CSA_S6", "ReinDesignCSA2012LRFD", true)]
        public void DesignLaysOutGridLayersThatPassTheirChecks(string method, string design, bool si)
        {
            double height = si ? 3.0 : 10.0;
            var text = ProgramTests.Run("design", Input(method, si));
            Assert.Contains(design + " (" + method + "), " + (si ? "SI" : "US"), text);
            var header = Regex.Match(text, @"units, height ([\d.]+) ?(?:ft|m), design height ([\d.]+)");
            var lowest = Regex.Matches(text, @"course \d+: .* at ([\d.]+)").Cast<Match>().Last();
            Assert.Equal(height, D(header.Groups[1].Value));
            Assert.Equal(height - D(lowest.Groups[1].Value), D(header.Groups[2].Value), 3);
            var layers = Layers(text);
            Assert.True(layers.Length >= 4, text);
            for (int i = 0; i < layers.Length; i++)
            {
                var layer = layers[i];
                Assert.Equal("Grid 40", layer.Grid);
                if (i > 0)
                    Assert.True(layer.Y < layers[i - 1].Y, "one layer above another: " + text);
                Assert.True(layer.Tmax > 0 && layer.Tmax < layer.Allowable, "tension: " + text);
                Assert.True(layer.Connection > layer.Tmax, "connection: " + text);
                Assert.True(layer.Pullout > layer.Tmax, "pullout: " + text);
                Assert.True(layer.Sliding >= 1.5, "internal sliding: " + text);
                Assert.True(layer.Length >= 0.6 * height, "minimum length: " + text);
            }
            Assert.True(Check(text, "static Sliding") >= 1.5);
            Assert.True(Check(text, "static Overturning") >= 2.0);
            Assert.True(Check(text, "static Bearing") >= 2.0);
            // The bearing is the reinforced design's under every method; the LRFD strength and
            // service cases, and NCMA's base sliding, are left from the gravity passes.
            var bearing = Regex.Match(text, @"bearing: ([\d.]+), ultimate ([\d.]+)");
            Assert.Equal(Check(text, "static Bearing"), D(bearing.Groups[2].Value) / D(bearing.Groups[1].Value), 2);
            Assert.DoesNotMatch(@"static \w+_S", text);
            if (text.Contains("static SlidingBase"))
                Assert.Equal(Check(text, "static Sliding"), Check(text, "static SlidingBase"));
            // The connection factor is the least over the layers; the ASD methods scale the
            // allowable connection back up by the required factor.
            double scale = method == "NCMA_09_3rd_Ed" || method == "AASHTO_2002" ? 1.5 : 1.0;
            Assert.Equal(layers.Min(l => l.Connection * scale / l.Tmax), Check(text, "static ConnPeak"), 2);
            var top = Regex.Match(text, @"top of wall: height ([\d.]+) ?(?:ft|m), (overturning|eccentricity) (-?[\d.]+), passes");
            Assert.Equal(height - layers[0].Y, D(top.Groups[1].Value), 2);
            // The LRFD methods give the top of the wall's eccentricity ratio, not an overturning factor.
            Assert.True(scale == 1.0 ? top.Groups[2].Value == "eccentricity" && D(top.Groups[3].Value) <= 1.0 / 3 : D(top.Groups[3].Value) >= 2.0, text);

            // Under a surcharge the weaker grid takes more layers, or longer ones.
            var surcharge = "[Section_0/TheWall/Geom]|LiveLoad = " + (si ? "12|LiveWidth = 10" : "250|LiveWidth = 30");
            var strong = Layers(ProgramTests.Run("design", Input(method, si, surcharge)));
            var weak = Layers(ProgramTests.Run("design", Input(method, si, surcharge + "|[Section_0]|Primary = Grid 20")));
            Assert.All(weak, layer => Assert.Equal("Grid 20", layer.Grid));
            Assert.True(weak.Length > strong.Length || weak.Sum(l => l.Length) > strong.Sum(l => l.Length),
                strong.Length + " layers of Grid 40, " + weak.Length + " of Grid 20");
        }

        /// <summary>
        /// Each load or option reaches the layers: a surcharge or back slope raises the top layer's
        /// tension, water lowers the bottom layer's sliding while every layer still passes, a
        /// secondary grid seeds the layout, and seismic adds the seismic sliding checks, which
        /// reach their required values (also when the grids may differ in length), lowers the
        /// external sliding and leaves the static tensions as they are; a fixed length stays fixed.
        /// </summary>
        [Theory]
        [InlineData("surcharge", "AASHTO_2002", false, "[Section_0/TheWall/Geom]|LiveLoad = 250|LiveWidth = 30|DeadLoad = 100|DeadOffset = 2|DeadWidth = 10")]
        [InlineData("slope", "AASHTO_LRFD", true, "[Section_0/TheWall/Geom]|SlopeAngle = 0.3218|SlopeLength = 6")]
        [InlineData("slope", "NCMA_09_3rd_Ed", false, "[Section_0/TheWall/Geom]|SlopeAngle = 0.3218|SlopeLength = 20")]
        [InlineData("water", "AASHTO_LRFD_2014", false, "[Section_0/TheWall/Geom]|Water = true|ElevFront = 1.0|ElevBack = 3.0|ElevDrain = 4.0|DepthDrain = 5.0|ElevMSEBack = 3.0")]
        [InlineData("water", "AASHTO_2002", false, "[Section_0/TheWall/Geom]|Water = true|ElevFront = 1.0|ElevBack = 3.0|ElevDrain = 4.0|DepthDrain = 5.0|ElevMSEBack = 3.0")]
        [InlineData("water", "NCMA_09_3rd_Ed", true, "[Section_0/TheWall/Geom]|Water = true|ElevFront = 0.3|ElevBack = 0.9|ElevDrain = 1.2|DepthDrain = 1.5|ElevMSEBack = 0.9")]
        [InlineData("second", "CAN_CSA_S6", true, "[Section_0]|Second = Grid 20")]
        [InlineData("seismic", "NCMA_09_3rd_Ed", false, "[Section_0/TheWall/Seismic]|SeismicOn = true|Acc = 0.1|Displacement = 0|[Section_0/TheWall/SeisFactorsOfSafety]|SlidingRein = 1.125|[Section_0/TheWall]|LevelingPad = 1")]
        [InlineData("seismic", "AASHTO_2002", false, "[Section_0/TheWall/Seismic]|SeismicOn = true|Acc = 0.1|Displacement = 0|[Section_0/TheWall/SeisFactorsOfSafety]|Sliding = 1.125|SlidingRein = 1.125")]
        [InlineData("seismic", "AASHTO_LRFD_2012", false, "[Preferences]|GridsEqualLength = false|[Section_0/TheWall/Seismic]|SeismicOn = true|Acc = 0.3|Displacement = 0|[Section_0/TheWall/SeisFactorsOfSafety]|SlidingRein = 1.0")]
        [InlineData("seismic", "AASHTO_LRFD", true, "[Section_0/TheWall/Seismic]|SeismicOn = true|Acc = 0.1|Displacement = 0|[Section_0/TheWall/SeisFactorsOfSafety]|Sliding = 1.125|SlidingRein = 1.125")]
        [InlineData("seismic", "AASHTO_LRFD_2020", false, "[Section_0/TheWall/Seismic]|SeismicOn = true|Acc = 0.1|Displacement = 0|[Section_0/TheWall/SeisFactorsOfSafety]|SlidingRein = 1.125")]
        [InlineData("fixed", "AASHTO_LRFD_2012", false, "[Section_0/TheWall/Geom]|FixedLen = 9|[Section_0/TheWall/Seismic]|SeismicOn = true|Acc = 0.6|Displacement = 0")]
        public void LoadsAndOptionsReachTheLayers(string option, string method, bool si, string lines)
        {
            var plain = Layers(ProgramTests.Run("design", Input(method, si)));
            var text = ProgramTests.Run("design", Input(method, si, lines));
            var layers = Layers(text);
            Assert.True(layers.Length >= 4, text);
            switch (option)
            {
                case "surcharge":
                case "slope":
                    Assert.True(layers[0].Tmax > plain[0].Tmax, text);
                    break;
                case "water":
                    Assert.True(layers.Last().Sliding < plain.Last().Sliding, text);
                    Assert.All(layers, layer => Assert.True(layer.Tmax < layer.Allowable && layer.Tmax < layer.Connection, text));
                    break;
                case "second":
                    Assert.Equal("Grid 20", layers[0].Grid);
                    Assert.True(layers[0].Connection < plain[0].Connection, text);
                    break;
                case "seismic":
                    var sliding = Regex.Match(text, @"seismic (Sliding|SlidingRein): ([\d.]+) \(required ([\d.]+)\)");
                    for (; sliding.Success; sliding = sliding.NextMatch())
                        Assert.True(D(sliding.Groups[2].Value) >= D(sliding.Groups[3].Value), text);
                    Assert.True(Check(text, "seismic SlidingRein") > 0, text);
                    // No reinforced design computes these: a loaded seismic set holds the static
                    // required values, the overturning is the top-of-wall pass's, and so under
                    // NCMA (here on a concrete pad) are the base and foundation sliding.
                    Assert.DoesNotMatch("seismic (ConnPeak|Pullout|Gr_Overturning" + (method == "NCMA_09_3rd_Ed" ? "|SlidingBase|SlidingFndn)" : ")"), text);
                    // Its seismic bearing and overturning are computed but checked against no limit.
                    Assert.DoesNotMatch(@"seismic (Bearing|Bearing_GR|Overturning): [\d.]+ \(", text);
                    Assert.True(Check(text, "seismic Sliding") < Check(text, "static Sliding"), text);
                    Assert.Equal(plain.Select(l => l.Tmax), layers.Select(l => l.Tmax));
                    break;
                case "fixed":
                    Assert.All(layers, layer => Assert.Equal(9.0, layer.Length));
                    break;
            }
        }

        /// <summary>
        /// AASHTO 2002 is an allowable-stress method: its sliding sums take the loads unfactored, so
        /// the LRFD load factors leave its sliding as it is.
        /// </summary>
        [Fact]
        public void Aashto2002SlidingTakesNoLoadFactors()
        {
            var plain = ProgramTests.Run("design", Input("AASHTO_2002", false));
            var factored = ProgramTests.Run("design", Input("AASHTO_2002", false, "[Section_0/TheWall/Factors]|GdEh = 3.0, 0.9, 3.0, 0.9, 1.0|GdEv = 1.35, 0.5, 1.35, 0.5, 1.0"));
            Assert.Equal(Check(plain, "static Sliding"), Check(factored, "static Sliding"));
        }

        /// <summary>
        /// A layer's connection capacity follows its block and grid record's two-line envelope of
        /// the normal load, held flat past the largest tested normal load, over the required factor.
        /// </summary>
        [Fact]
        public void ConnectionFollowsTheCatalogueEnvelope()
        {
            var section = Designed(Input("NCMA_09_3rd_Ed", true));
            var design = (ReinforcedDesign)section.Design;
            var record = design.WallStructureRef.Reinforcing[0].ConnRec;
            Assert.Equal("Grid 40", record.GridRec.Name);
            Assert.Equal("Generic Face 300", record.BlkRec.LongName);
            double fs = design.WallStructureRef.IFoS.ConnPeak;
            design.Idx = 0;
            foreach (var normal in new[] { record.PeakBreak_M / 2, (record.PeakBreak_M + record.MaxNormal_M) / 2, record.MaxNormal_M * 2 })
            {
                double expected = normal < record.PeakBreak_M
                    ? normal * Math.Tan(record.PeakSlope1) + record.PeakIntercept1_M
                    : Math.Min(normal, record.MaxNormal_M) * Math.Tan(record.PeakSlope2) + record.PeakIntercept2_M;
                Assert.Equal(expected / fs, design.GetConnection(normal), 6);
            }
        }

        /// <summary>
        /// A layer slides on the soil's friction on its normal force, reduced over the grid by Cd,
        /// plus the facing's shear once.
        /// </summary>
        [Fact]
        public void ALayerSlidesOnItsFrictionAndTheFaceShearOnce()
        {
            var wall = Designed(Input("NCMA_09_3rd_Ed", false)).Design.WallStructureRef;
            double tan = Math.Tan(wall.InternalSoil.Phi);
            Assert.All(wall.Reinforcing, layer =>
            {
                double friction = layer.NormalSliding * tan * (layer.Rc * layer.Cd + 1 - layer.Rc);
                Assert.InRange(layer.FRresisting - friction, 0.001, layer.FaceShear + 0.001);
                Assert.Equal(layer.FRresisting / layer.FDriving, layer.OFoS.SlidingRein, 6);
            });
        }

        /// <summary>
        /// Layers are lengthened until each one's pullout resistance reaches the required factor
        /// times its tension.
        /// </summary>
        [Fact]
        public void PulloutRequirementLengthensTheLayers()
        {
            var plain = Layers(ProgramTests.Run("design", Input("NCMA_09_3rd_Ed", false)));
            var layers = Layers(ProgramTests.Run("design", Input("NCMA_09_3rd_Ed", false, "[Section_0/TheWall/FactorsOfSafety]|Pullout = 4.0")));
            Assert.All(layers, layer => Assert.True(layer.Pullout >= 4.0 * layer.Tmax));
            Assert.True(layers[0].Length > plain[0].Length);
        }

        /// <summary>
        /// The top of the wall above the highest layer is checked as a gravity wall of that height
        /// against the retained (internal) soil; the wall's height and external soil are restored,
        /// and a failing check marks the first course below the layer.
        /// </summary>
        [Theory]
        [InlineData(2.0, true)]
        [InlineData(20.0, false)]
        public void TopOfWallIsCheckedAsAGravityWallAboveTheTopLayer(double required, bool passes)
        {
            var path = Input("NCMA_09_3rd_Ed", false, "[Section_0/TheWall/ExtSoil]|Phi = 0.4363|[Section_0/TheWall/FactorsOfSafety]|Gr_Overturning = "
                + required.ToString(CultureInfo.InvariantCulture));
            var wall = Designed(path).Design.WallStructureRef;
            var topLayer = wall.Reinforcing[0].ReinOrigin.Y;
            Assert.Equal(10.0, wall.Geometry.Ht);
            Assert.Equal(0.4363, wall.ExternalSoil.Phi);
            Assert.Equal(10.0 - topLayer, wall.ResultData.TW_Height, 4);
            Assert.InRange(wall.ResultData.TW_FS_Overturning, 2.0, 20.0);
            var below = wall.WallBlocks.First(row => row.BlockOrigin.Y < topLayer);
            Assert.Equal(passes, below.Gr_Overturning);
        }

        /// <summary>
        /// The LRFD methods check the top of the wall through its eccentricity: the result holds the
        /// ratio their gravity class computed, which a surcharge raises, and a failing check marks
        /// the first course below the top layer.
        /// </summary>
        [Fact]
        public void LrfdTopOfWallGivesTheEccentricityOfItsCheck()
        {
            var text = ProgramTests.Run("design", Input("CAN_CSA_S6", false, "[Section_0/TheWall/Geom]|LiveLoad = 1000|LiveWidth = 30"));
            var top = Regex.Match(text, @"top of wall: height [\d.]+ft, eccentricity (-?[\d.]+), fails");
            Assert.True(top.Success && D(top.Groups[1].Value) > 1.0 / 3, text);
        }
    }
}

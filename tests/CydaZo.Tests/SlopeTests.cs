/*
 * Runs the program's `global` command on example inputs with the foundation soil's Phi overridden
 * and extra Global settings appended, then inspects the SlopeDesign that the run leaves in
 * GlobalVar. Search writes the edited copy, runs it and keeps the console text in the static
 * Output. Each test must therefore read Output and the returned design before its next Search
 * replaces them. Least and AssertOnCircle pick and check circles, and two tests recompute the
 * ordinary and Bishop factors from the slice data of the least circle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace CydaZo.Tests
{
    /// <summary>
    /// The global and compound slip-circle searches run by `global`, on the gravity example (and
    /// the reinforced one) with the foundation made weaker or stronger, and the slice and Bishop rules they rest on.
    /// </summary>
    [Collection("Program")]
    public class SlopeTests
    {
        /// <summary>
        /// Console text of the latest Search only, so a test that searches twice asserts on the
        /// second run's text.
        /// </summary>
        static string Output;

        static SlopeDesign Search(string foundationPhi, string settings = "", string example = "gravity.txt")
        {
            // Phi, the settings' hash and the example name make up the file name, so a repeat of
            // the same three rewrites the same temporary file.
            var file = Path.Combine(Path.GetTempPath(), "slope-" + foundationPhi + settings.GetHashCode() + example);
            // The FndSoil and Global sections go after the example's own text, followed by a
            // newline so the last setting line is terminated.
            File.WriteAllText(file, File.ReadAllText(ProgramTests.Example(example))
                + "\n[Section_0/TheWall/FndSoil]\nPhi = " + foundationPhi + "\n[Section_0/Global]\n" + settings + "\n");
            Output = ProgramTests.Run("global", file);
            // The static design is replaced by the next Search, so callers pull out plain numbers
            // such as `strong` before searching again.
            return GlobalVar.SlopeDesign;
        }

        static double Distance(PointF a, PointF b)
        {
            return Math.Sqrt(Math.Pow(a.X - b.X, 2) + Math.Pow(a.Y - b.Y, 2));
        }

        static FailurePointData Least(List<FailurePointData> circles)
        {
            // OrderBy is stable, so ties go to the earlier circle; an empty list makes First throw
            // instead of returning a default.
            return circles.OrderBy(c => c.MinBishopFs).First();
        }

        static void AssertOnCircle(FailurePointData circle, PointF point)
        {
            // Allows 0.1% either way: for a radius of 10 the point must lie between 9.99 and 10.01
            // from the centre.
            Assert.InRange(Distance(circle.CenterPt, point), circle.Radius * 0.999, circle.Radius * 1.001);
        }

        [Theory]
        [InlineData("gravity.txt")]
        [InlineData("reinforced.txt")]
        public void GlobalSearchFindsALowerFactorOnAWeakFoundationOnACircleUnderTheWall(string example)
        {
            // The strong-foundation factor is taken first, because the weak search that follows
            // replaces GlobalVar.SlopeDesign and Output.
            double strong = Least(Search("0.7", "", example).SlopeStructure.BaseData).MinBishopFs;
            var design = Search("0.35", "", example);
            var least = Least(design.SlopeStructure.BaseData);
            var points = design.SlopeStructure.GeoPts;

            Assert.True(least.MinBishopFs < strong, least.MinBishopFs + " < " + strong);
            // The report prints three decimals in the invariant culture, e.g. 1.23456 appears as
            // "1.235".
            Assert.Contains("global Bishop: " + least.MinBishopFs.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture), Output);
            // It enters the ground behind the wall, leaves the ground in front and passes below the base.
            AssertOnCircle(least, least.Point1);
            AssertOnCircle(least, least.Point3);
            Assert.Contains(least.Point1, design.EnterPts);
            // The entry lies on the grade line, to the right of its top corner.
            Assert.True(least.Point1.X > points.GradeTop.X && least.Point1.Y == points.GradeTop.Y);
            // The exit lies on the embedment level, left of the embed point, in front of the wall.
            Assert.True(least.Point3.X < points.Embed.X && least.Point3.Y == points.Embed.Y);
            // The circle's lowest point, centre Y minus radius, must fall below the base's front
            // bottom corner.
            Assert.True(least.CenterPt.Y - least.Radius < points.BottomFront.Y);
        }

        [Fact]
        public void CompoundSearchFindsALowerFactorOnAWeakFoundationOnACircleOutThroughTheWall()
        {
            double strong = Least(Search("0.7").SlopeStructure.ArcData).MinBishopFs;
            var design = Search("0.35");
            var least = Least(design.SlopeStructure.ArcData);

            Assert.True(least.MinBishopFs < strong, least.MinBishopFs + " < " + strong);
            Assert.Contains("compound Bishop: " + least.MinBishopFs.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture), Output);
            AssertOnCircle(least, least.Point1);
            AssertOnCircle(least, least.Point3);
            Assert.Contains(least.Point1, design.EnterPts);
            // Compound circles must both start and end on the listed candidate points.
            Assert.Contains(least.Point3, design.ExitPts);
            // With no entry selected every entry point is tried.
            Assert.True(design.SlopeStructure.ArcData.Select(c => c.Point1).Distinct().Count() > 1);
        }

        [Fact]
        public void AReinforcedWallsCompoundFactorUnderLrfdReadsTheLoadItsDesignFilled()
        {
            // The same layout under AASHTO 2002 and LRFD: a circle out at the base reads the same SumV.
            double asd = Least(Search("0.5236", "[Section_0]\nDesignMethod = AASHTO_2002", "reinforced.txt").SlopeStructure.ArcData).MinBishopFs;
            double lrfd = Least(Search("0.5236", "[Section_0]\nDesignMethod = AASHTO_LRFD_2014", "reinforced.txt").SlopeStructure.ArcData).MinBishopFs;
            // Compared to six decimal places, so the two methods must give the same factor rather
            // than a close one.
            Assert.Equal(asd, lrfd, 6);
        }

        [Fact]
        public void AnEntrySelectionLimitsBothSearchesToThatEntry()
        {
            var design = Search("0.5236", "SelectedInput = 6");
            var circles = design.SlopeStructure.BaseData.Concat(design.SlopeStructure.ArcData).ToList();
            Assert.NotEmpty(design.SlopeStructure.BaseData);
            Assert.NotEmpty(design.SlopeStructure.ArcData);
            // SelectedInput counts from one: a value of 6 fixes every circle's entry to
            // EnterPts[5].
            Assert.All(circles, c => Assert.Equal(design.EnterPts[5], c.Point1));
        }

        [Fact]
        public void ARadiusRangeBoundsEveryCircleOfBothSearches()
        {
            var design = Search("0.5236", "SelectedRadiusMin = 5\nSelectedRadiusMax = 5.5");
            Assert.NotEmpty(design.SlopeStructure.BaseData);
            Assert.NotEmpty(design.SlopeStructure.ArcData);
            // InRange is inclusive, so circles of exactly 5 or 5.5 pass.
            Assert.All(design.SlopeStructure.BaseData.Concat(design.SlopeStructure.ArcData),
                c => Assert.InRange(c.Radius, design.SelectedRadiusMin, design.SelectedRadiusMax));
        }

        [Fact]
        public void SliceWeightsStackEveryLayerFromTheBaseUp()
        {
            var design = Search("0.5236");
            var slices = design.SlopeStructure.Slices.SelectMany(s => s).ToList();
            double gamma = GlobalVar.LayerData[4].Soils.Gamma;
            // With layers 4 and 0 sharing one unit weight, a multi-layer slice weighs width ×
            // height × gamma; for example 0.5 × 4 × 120 = 240.
            Assert.Equal(gamma, GlobalVar.LayerData[0].Soils.Gamma);
            // Behind the fill next to the wall a slice holds retained fill over foundation.
            var behind = slices.Where(s => s.Slice_pts[0].X >= GlobalVar.LayerData[3].MaxX).ToList();
            Assert.Contains(behind, s => s.LayerInfo.Count > 1);
            Assert.All(behind, s => Assert.Equal(s.SliceWidth * (s.MidTop.Y - s.MidBase.Y) * gamma, s.Weight, 3));
            // Width must match the spread between corners 0 and 3 of every slice.
            Assert.All(slices, s => Assert.Equal(s.Slice_pts[3].X - s.Slice_pts[0].X, s.SliceWidth, 5));
        }

        [Fact]
        public void BishopFactorSolvesItsEquationStartingFromTheOrdinaryOne()
        {
            var design = Search("0.5236");
            var least = Least(design.SlopeStructure.BaseData);
            var slices = design.SlopeStructure.Slices[least.SliceData];
            // Without Face slices, LayerInfo[0] is taken as each slice's base soil in the sums
            // below.
            Assert.DoesNotContain(slices, s => s.LayerInfo[0].SoilLayer.SoilZone == "Face");

            double driving = slices.Sum(s => s.Weight * Math.Sin(s.Theta));
            double ordinary = slices.Sum(s => s.LayerInfo[0].SoilLayer.Coh * s.SliceWidth
                + s.Weight * Math.Cos(s.Theta) * Math.Tan(s.LayerInfo[0].SoilLayer.Phi)) / driving;
            double f = least.MinBishopFs;
            // Simplified Bishop has F on both sides; feeding the reported factor back in should
            // return it within 0.02.
            double bishop = slices.Sum(s => (s.LayerInfo[0].SoilLayer.Coh * s.SliceWidth + s.Weight * Math.Tan(s.LayerInfo[0].SoilLayer.Phi))
                / (Math.Cos(s.Theta) + Math.Sin(s.Theta) * Math.Tan(s.LayerInfo[0].SoilLayer.Phi) / f)) / driving;

            Assert.Equal(ordinary, least.MinNormalFs, 6);
            Assert.InRange(bishop - f, -0.02, 0.02);
            // Bishop's factor must exceed the ordinary one for this circle.
            Assert.True(f > least.MinNormalFs);
        }

        [Fact]
        public void ASearchBeforeAnyDesignEndsInTheCodesMessage()
        {
            var section = Program.LoadProject(ProgramTests.Example("gravity.txt")).Sections[0];
            section.WallStructures = new List<WallStructure>();
            // A design made with no wall structures gives the search nothing to work on.
            section.Design = Program.CreateDesign(section);
            // Without a display the message box itself throws.
            var error = Assert.ThrowsAny<TypeInitializationException>(() => Program.SlopeSearch(section, null));
            Assert.Contains("MessageBox.Show", error.StackTrace);
        }
    }
}

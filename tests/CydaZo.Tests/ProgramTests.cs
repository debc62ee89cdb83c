using System.IO;
using Xunit;

namespace CydaZo.Tests
{
    /// <summary>
    /// Each command run through Program as the start runs it, on the example inputs.
    /// </summary>
    [Collection("Program")]
    public class ProgramTests
    {
        public static string Example(string name)
        {
            return Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "examples", name);
        }

        public static string Run(params string[] args)
        {
            var output = new StringWriter();
            Program.Out = output;
            Assert.Equal(0, Program.Run(args));
            return output.ToString();
        }

        [Fact]
        public void DesignLaysOutAndChecksTheGravityExample()
        {
            var text = Run("design", Example("gravity.txt"));
            Assert.Contains("GravityNCMA97 (NCMA_09_3rd_Ed)", text);
            Assert.Contains("course 0: Generic Cap", text);
            Assert.Matches(@"static Sliding: \d+\.\d+ \(required 1\.500\)", text);
        }
    }
}

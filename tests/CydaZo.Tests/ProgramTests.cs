using System.IO;
using Xunit;

namespace CydaZo.Tests
{
    /// <summary>
    /// Runs a command through Program as the start runs it; the example inputs lie beside the
    /// tests.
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
    }
}

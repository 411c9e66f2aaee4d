/*
 * Tests the command-line parser end to end. Run compiles a small console program against the
 * library, starts it under mono with the given arguments and returns what it printed. The single
 * test compares that text with the expected parse.
 */
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using Microsoft.CSharp;
using Xunit;

namespace Tests.ValriRen
{
    public class CommandlineTests
    {
        /// <summary>
        /// Commandline reads the process's own command line, so a small program that prints what
        /// it parsed is compiled and started with the arguments.
        /// </summary>
        static string Run(string arguments)
        {
            string folder = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N"));
            string exe = Path.Combine(folder, "Line.exe");
            string library = typeof(global::ValriRen.Utilities.Commandline).Assembly.Location;
            Directory.CreateDirectory(folder);
            // The library is copied beside the compiled program so the started process can load it
            // from its own folder.
            File.Copy(library, Path.Combine(folder, Path.GetFileName(library)));
            CompilerParameters options = new CompilerParameters(new[] { "System.dll", "System.Core.dll", library }, exe) { GenerateExecutable = true };
            CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromSource(options, @"
                using System; using System.Linq;
                class P { static void Main() {
                    var line = new ValriRen.Utilities.Commandline();
                    foreach (var pair in line.Arguments) Console.WriteLine(pair.Key + '=' + string.Join(""+"", pair.Value));
                    Console.WriteLine(line.GetArgument(""port"", 80) + "" "" + line.GetArgument(""g"", ""none"") + "" "" + line.GetArgument(""f"", ""none""));
                    line.Identifier = """"; line.ReParse();
                    Console.WriteLine(string.Join("" "", line.Arguments.Select(a => a.Key + '=' + a.Value[0])));
                } }");
            Assert.Empty(compiled.Errors);
            Process process = Process.Start(new ProcessStartInfo("mono", exe + " " + arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            // Output is read to the end before WaitForExit so a full pipe cannot stall the child
            // while the test waits on it.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Directory.Delete(folder, true);
            // Carriage returns are stripped so the expected text can use bare newlines whatever
            // line ending the program writes.
            return output.Replace("\r", "");
        }

        [Fact]
        public void SwitchesCollectTheWordsThatFollowThem()
        {
            // Trace of the expected text: /f gathers a and b, and the later /f c adds nothing. /g
            // has no words. "abc" is not a number, so port falls back to 80, g falls back to none,
            // and f gives its first word, a. With an empty Identifier, ReParse keys every word by
            // its place, 1 to 8.
            Assert.Equal("f=a+b\ng=\nport=abc\n80 none a\n1=/f 2=a 3=b 4=/g 5=/port 6=abc 7=/f 8=c\n", Run("/f a b /g /port abc /f c"));
        }
    }
}

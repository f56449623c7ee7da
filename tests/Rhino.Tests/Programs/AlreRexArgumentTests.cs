/*
 * Tests AlreRex's command-line handling: the help switch, which switches ask for a job conversion,
 * and the refusal of a file that isn't a job file. Run swaps Console.Out and Console.In around
 * each call. The "Console" collection keeps these tests apart from other users of the console.
 */
using System;
using System.IO;
using AlreRex;
using Xunit;

namespace Rhino.Tests.Programs
{
    /// <summary>AlreRex's command line: -h prints help; -a/-f take an existing job file. (Console output is shared state.)</summary>
    [Collection("Console")]
    public class AlreRexArgumentTests
    {
        /// <summary>
        /// Captures what the action prints and gives it one empty line as input. The old streams
        /// are put back even when the action throws.
        /// </summary>
        private static string Run(Action action)
        {
            TextWriter oldOut = Console.Out;
            TextReader oldIn = Console.In;
            var output = new StringWriter();
            try
            {
                Console.SetOut(output);
                Console.SetIn(new StringReader(Environment.NewLine));
                action();
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetIn(oldIn);
            }
            return output.ToString();
        }

        [Fact]
        public void HelpIsPrintedForDashH()
        {
            // An upper-case -H still prints the help, so the switch is matched without regard to
            // case.
            string output = Run(() => JobFileConversion.GetArgument(new[] { "-H" }));

            Assert.Contains("-a \"JobFilePath\"", output);
            Assert.Contains("-f \"JobFilePath\"", output);
        }

        [Fact]
        public void ConversionNeedsDashAOrDashFAndAnExistingJobFile()
        {
            string job = Path.GetTempFileName();
            try
            {
                // Each flag starts at the opposite of its expected result, so an assertion can
                // only pass if the call really ran.
                bool all = false, first = false, other = true, missing = true;
                string output = Run(() =>
                {
                    all = JobFileConversion.FileConversionRequired(new[] { "-A", job });
                    first = JobFileConversion.FileConversionRequired(new[] { "-f", job });
                    // An unknown switch is refused even with an existing file.
                    other = JobFileConversion.FileConversionRequired(new[] { "-x", job });
                    // A known switch with a path that doesn't exist is refused too.
                    missing = JobFileConversion.FileConversionRequired(new[] { "-a", job + ".missing" });
                });

                Assert.True(all);
                Assert.True(first);
                Assert.False(other);
                Assert.False(missing);
                Assert.Contains("Please enter valid command or job file path", output);
            }
            finally
            {
                File.Delete(job);
            }
        }

        [Fact]
        public void AFileThatIsNoJobFileIsRefusedAndNoLabelIsSaved()
        {
            string job = Path.GetTempFileName();
            try
            {
                File.WriteAllText(job, "not xml at all");
                Exception error = null;
                // Record.Exception turns a throw into a value, so the test can assert that nothing
                // escaped.
                string output = Run(() => error = Record.Exception(() => JobFileConversion.OpenAndReadJobFile("-a", job)));

                Assert.Null(error);
                Assert.Contains("Please select valid jobfile", output);
                // The "SaveLabelFiles()" text is absent, which shows the save step was never
                // reached.
                Assert.DoesNotContain("SaveLabelFiles()", output);
            }
            finally
            {
                File.Delete(job);
            }
        }
    }
}

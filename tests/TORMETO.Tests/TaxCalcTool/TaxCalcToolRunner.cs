/*
 * Drives TaxCalcTool as an external process against a fresh temporary folder, which Dispose
 * deletes with its contents. Run writes both input files in code page 932, each ended by an [EOF]
 * line, starts the tool with the type and the folder, and returns the flattened result. Start and
 * Write are also used on their own for malformed cases.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace TORMETO.Tests.TaxCalc
{
    /// <summary>
    /// Runs TaxCalcTool.exe as the caller does: input CSVs (Shift_JIS) in a temp folder, result read back.
    /// </summary>
    internal sealed class TaxCalcToolRunner : IDisposable
    {
        internal static readonly Encoding ShiftJis = Encoding.GetEncoding(932);

        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "taxcalc-" + Guid.NewGuid().ToString("N"));
        public int ExitCode { get; private set; }
        public string Output { get; private set; }

        public TaxCalcToolRunner() { Directory.CreateDirectory(Folder); }

        public void Dispose() { Directory.Delete(Folder, true); }

        /// <summary>Writes both inputs (lines as given, CRLF, plus [EOF]) and runs the tool.</summary>
        public string Run(string type, string conditions, string moneys)
        {
            Write("集計条件.csv", conditions + " [EOF]");
            Write("税区分別金額.csv", moneys + " [EOF]");
            Start(type, Folder);
            return Result();
        }

        public void Write(string name, string spaceSeparatedLines)
        {
            // Each single space starts a new line, so a double space yields an empty line, and
            // every line ends in CRLF.
            File.WriteAllText(Path.Combine(Folder, name), string.Join("\r\n", spaceSeparatedLines.Split(' ')) + "\r\n", ShiftJis);
        }

        public string Result()
        {
            string path = Path.Combine(Folder, "集計結果.csv");
            // Lines are joined with single spaces, which turns the final line break into a
            // trailing space; null means the tool wrote no result.
            return File.Exists(path) ? File.ReadAllText(path, ShiftJis).Replace("\r\n", "\n").Replace("\n", " ") : null;
        }

        public int Start(params string[] args)
        {
            string exe = typeof(global::TaxCalcTool.Program).Assembly.Location;
            // Under Mono the assembly is run through the mono launcher; otherwise the exe is
            // started directly.
            bool mono = Type.GetType("Mono.Runtime") != null;
            // Each argument is wrapped in quotes so that a path containing spaces stays one
            // argument.
            string joined = string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\""));
            var info = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + joined : joined)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using (Process process = Process.Start(info))
            {
                // Closing standard input at once gives the tool end of input if it reads the
                // console, so it does not wait.
                process.StandardInput.Close();
                // Output is read to the end before WaitForExit, so a full output pipe cannot stall
                // the child.
                Output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return ExitCode = process.ExitCode;
            }
        }
    }
}

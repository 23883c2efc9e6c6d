/*
 * Tests ExporterConsole.Run, which returns false both for help and for argument errors and hands
 * back the usage and error text through out parameters. The help test creates and deletes a flag
 * file next to the FormsApplicationCafe assembly. It shows that the sampling-rate option appears
 * in the usage only while that file exists. Classes in the Global collection run one at a time
 * under xUnit, not in parallel.
 */
using System.IO;
using BraraTia.SoundMaker.Windows.Forms;
using Xunit;

/// <summary>
/// 波形エクスポーターのコマンドライン (使い方と引数エラー) のテストです。
/// </summary>
[Collection("Global")]
public class CommandLineTests
{
    [Fact]
    public void HelpPrintsUsageAndShowsTheRateOptionOnlyWith48kHzFile()
    {
        // Only whether this file exists matters. It lives in the folder of the assembly that holds
        // FormsApplicationCafe.
        var flagPath = Path.Combine(
            Path.GetDirectoryName(typeof(FormsApplicationCafe).Assembly.Location), "LORVELIN_SoundMaker_enable_48kHz");
        // Removing the file first gives a known starting state. File.Delete does not throw when
        // the file is absent.
        File.Delete(flagPath);

        string usage;
        string error;
        var result = ExporterConsole.Run(new[] { "-h" }, out usage, out error);
        // Help counts as a false result even though nothing is wrong, so the error text stays
        // empty.
        Assert.False(result);
        Assert.Equal(string.Empty, error);
        Assert.Contains("Ver.", usage);
        Assert.Contains("-h, --help", usage);
        Assert.Contains("-m, --monaural", usage);
        Assert.Contains("-o <folder>", usage);
        Assert.Contains("-t <seconds>", usage);
        Assert.DoesNotContain("--samplingrate", usage);

        // An empty file is enough, because only its existence is checked.
        File.WriteAllText(flagPath, string.Empty);
        try
        {
            ExporterConsole.Run(new[] { "--help" }, out usage, out error);
            Assert.Contains("-r [32|48], --samplingrate [32|48]", usage);
        }
        finally
        {
            // Deleted in finally so that later tests see the usage without the rate option, even
            // if the assertion fails.
            File.Delete(flagPath);
        }
    }

    /// <summary>
    /// Each row gives arguments and a piece of the expected error. For example, "-t 0" is rejected
    /// because zero seconds is invalid, and "a.fspj -r" fails because -r is given no value.
    /// </summary>
    [Theory]
    [InlineData(new string[0], "No sound project file is specified.")]
    [InlineData(new[] { "-x", "a.fspj" }, "Invalid arguments.")]
    [InlineData(new[] { "-t", "0", "a.fspj" }, "Invalid arguments.")]
    [InlineData(new[] { "-t", "abc", "a.fspj" }, "Invalid arguments.")]
    [InlineData(new[] { "a.fspj", "-r" }, "Invalid arguments.")]
    [InlineData(new[] { "missing.fspj" }, "File not found: \"missing.fspj\"")]
    public void ArgumentErrorsAreReported(string[] args, string message)
    {
        string output;
        string error;
        var result = ExporterConsole.Run(args, out output, out error);
        Assert.False(result);
        Assert.StartsWith("Error: ", error);
        Assert.Contains(message, error);
        // The usage is printed with every argument error except "File not found". For missing.fspj
        // the output has no "Usage:", while for "-x" it does.
        Assert.Equal(!message.StartsWith("File not found"), output.Contains("Usage:"));
    }
}

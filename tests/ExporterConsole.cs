/*
 * Lets tests run the exporter's application class inside the test process. EnsureEntryAssembly
 * runs the exporter once so that an entry assembly exists. Run captures the standard output and
 * error text of one call.
 */
using System;
using System.IO;
using System.Reflection;
using BraraTia.SoundMaker.Windows.Forms;

/// <summary>
/// テストから波形エクスポーターを実行するための補助です。
/// </summary>
public static class ExporterConsole
{
    /// <summary>
    /// テストホストではエントリアセンブリが無いため、エクスポーターを一度実行してエントリアセンブリにします。
    /// </summary>
    public static void EnsureEntryAssembly()
    {
        // Once an entry assembly exists, later calls do nothing, so the exporter runs at most
        // once.
        if (Assembly.GetEntryAssembly() != null)
        {
            return;
        }

        var oldOut = Console.Out;
        Console.SetOut(TextWriter.Null);
        try
        {
            // Runs the entry point of the assembly holding FormsApplicationCafe with "-h"; that
            // assembly then becomes the entry assembly.
            AppDomain.CurrentDomain.ExecuteAssembly(typeof(FormsApplicationCafe).Assembly.Location, new[] { "-h" });
        }
        finally
        {
            // Output is restored even if the exporter throws.
            Console.SetOut(oldOut);
        }
    }

    /// <summary>
    /// FormsApplicationCafe.Run を実行し、標準出力と標準エラー出力を返します。
    /// </summary>
    public static bool Run(string[] args, out string output, out string error)
    {
        EnsureEntryAssembly();
        var outWriter = new StringWriter();
        var errorWriter = new StringWriter();
        var oldOut = Console.Out;
        var oldError = Console.Error;
        Console.SetOut(outWriter);
        Console.SetError(errorWriter);
        try
        {
            // The captured text is read in the finally block after the original writers are back,
            // so it is filled in even when Run returns false.
            return new FormsApplicationCafe().Run(args);
        }
        finally
        {
            Console.SetOut(oldOut);
            Console.SetError(oldError);
            output = outWriter.ToString();
            error = errorWriter.ToString();
        }
    }
}

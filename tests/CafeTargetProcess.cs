/*
 * Runs the CafeTarget program as a child process under mono and passes it a port number. Its
 * standard output lines are collected in the background into a locked list, which tests poll for
 * text while they send lines to its standard input. The constructor returns only after the child
 * prints its port-mapping line, so a new instance is ready for use. WaitFor and WaitUntil check
 * every 20 ms and fail the test with an assertion after 8000 ms. Dispose kills the child if it is
 * still running.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

/// <summary>
/// stubs/CafeTarget を別プロセスで動かし、その出力を集めます。
/// </summary>
public class CafeTargetProcess : IDisposable
{
    private readonly Process _process;
    private readonly List<string> _lines = new List<string>();

    /// <summary>
    /// 指定したポートでポートマッピングを開く CafeTarget を起動します。
    /// </summary>
    public CafeTargetProcess(int port)
    {
        // The executable is found by going four folders up from the test assembly's base
        // directory, so this depends on the build output layout.
        string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/CafeTarget/bin/Debug/net48/CafeTarget.exe"));
        _process = new Process
        {
            StartInfo = new ProcessStartInfo("mono", "\"" + exe + "\" " + port)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            },
        };
        // This handler runs on a thread other than the test's, so every access to _lines takes the
        // same lock. At end of stream e.Data is null, which is why Count skips null lines.
        _process.OutputDataReceived += (sender, e) =>
        {
            lock (_lines)
            {
                _lines.Add(e.Data);
            }
        };
        _process.Start();
        // Output events start only after this call, which needs the process to have been started
        // first.
        _process.BeginOutputReadLine();
        // If the line does not appear within 8000 ms, the constructor ends with a failed
        // assertion.
        WaitFor("port mapping on 127.0.0.1:" + port);
    }

    /// <summary>
    /// 空いているループバックのポートを返します。
    /// </summary>
    public static int FreePort()
    {
        // Port 0 lets the system pick a free loopback port, and the listener is stopped at once so
        // the port can be handed to the child.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// 条件が成り立つまで待ちます。時間内に成り立たなければテストを失敗させます。
    /// </summary>
    public static void WaitUntil(Func<bool> condition, int timeout = 8000)
    {
        var watch = Stopwatch.StartNew();
        while (!condition())
        {
            // A failed Assert.True throws, which ends the loop. Otherwise the condition is checked
            // again every 20 ms.
            Assert.True(watch.ElapsedMilliseconds < timeout, "timed out");
            Thread.Sleep(20);
        }
    }

    /// <summary>
    /// 標準入力へ 1 行送ります。
    /// </summary>
    public void Input(string line)
    {
        // Flush makes the child receive the line now rather than when the stream's buffer fills.
        _process.StandardInput.WriteLine(line);
        _process.StandardInput.Flush();
    }

    /// <summary>
    /// 指定した文字列を含む出力行の数を返します。
    /// </summary>
    public int Count(string text)
    {
        lock (_lines)
        {
            return _lines.Count(line => line != null && line.Contains(text));
        }
    }

    /// <summary>
    /// 指定した文字列を含む行が出力されるまで待ちます。
    /// </summary>
    public void WaitFor(string text)
    {
        var watch = Stopwatch.StartNew();
        while (Count(text) == 0)
        {
            lock (_lines)
            {
                // The lock is held while the output is joined, so the failure message shows a
                // consistent snapshot of everything the child printed.
                Assert.True(watch.ElapsedMilliseconds < 8000, "CafeTarget did not print '" + text + "':\n" + string.Join("\n", _lines));
            }
            Thread.Sleep(20);
        }
    }

    /// <summary>
    /// プロセスを終了させます。
    /// </summary>
    public void Kill()
    {
        if (!_process.HasExited)
        {
            _process.Kill();
        }
    }

    public void Dispose()
    {
        // Killing before Dispose keeps the child from outliving the test.
        Kill();
        _process.Dispose();
    }
}

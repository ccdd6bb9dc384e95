using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Kernel.Data;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Tests;

/// <summary>
/// Runs a program of the solution (built by the solution's build) as a process from a fresh working folder;
/// the programs' settings name the database as ../kernel.db, which here is a new file beside that folder.
/// </summary>
public class ConsoleProgram
{
    public static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(SourceFile()), "..", ".."));
    public readonly string WorkingFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), $"kernel-{Guid.NewGuid():N}", "run")).FullName;
    public string Database => $"Data Source={Path.Combine(WorkingFolder, "..", "kernel.db")}";

    static string SourceFile([CallerFilePath] string path = null) => path;

    /// <summary>A loopback port free at the time of asking, for a server a test starts.</summary>
    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public DbContextKernel Context() => new((DbContextOptions<DbContextKernel>)new DbContextOptionsBuilder<DbContextKernel>().UseSqlServer(Database).Options);

    public Process Start(string folder, params string[] args)
    {
        var info = new ProcessStartInfo("dotnet") { WorkingDirectory = WorkingFolder, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var a in new[] { "run", "--no-build", "--project", Path.Combine(Root, folder), "--" }.Concat(args)) info.ArgumentList.Add(a);
        return Process.Start(info);
    }

    /// <summary>Runs the program to its end with the given console input and returns what it printed.</summary>
    public string Run(string folder, string input, params string[] args)
    {
        using var process = Start(folder, args);
        process.StandardInput.Write(input);
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEndAsync();
        var error = process.StandardError.ReadToEndAsync();
        if (!process.WaitForExit(120_000)) { process.Kill(true); throw new TimeoutException(output.Result); }
        return output.Result + error.Result;
    }
}

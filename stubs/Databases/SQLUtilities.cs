// Stand-in for the maker's GALMEZA.Databases library: only what the LSSS database uses.
using System.Diagnostics;

namespace GALMEZA.Databases.Backup;

public static class SQLUtilities
{
    /// <summary>
    /// Runs <paramref name="query"/> through the MySQL command-line client, as the given user and
    /// with no database selected. The client reaches its default server, or the one named by its
    /// MYSQL_HOST and MYSQL_TCP_PORT variables.
    /// </summary>
    /// <param name="externalExePath">The client to run; <c>mysql</c> from the path when null.</param>
    /// <returns>What the query printed, or an empty string with <paramref name="noQueryOutput"/>.</returns>
    /// <exception cref="InvalidOperationException">The client failed.</exception>
    public static string RunMySqlProcessNoDb(string username, string password, string query, bool noQueryOutput, string? externalExePath = null)
    {
        var startInfo = new ProcessStartInfo(string.IsNullOrEmpty(externalExePath) ? "mysql" : externalExePath)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        startInfo.ArgumentList.Add($"--user={username}");
        startInfo.ArgumentList.Add($"--password={password}");

        using Process process = Process.Start(startInfo);
        Task<string> output = process.StandardOutput.ReadToEndAsync();
        Task<string> error = process.StandardError.ReadToEndAsync();
        try
        {
            process.StandardInput.Write(query);
            process.StandardInput.Close();
        }
        catch (IOException)
        {
            // The client quit before reading the whole script: its exit code and error tell why.
        }

        process.WaitForExit();

        if (process.ExitCode != 0)
        {
            throw new InvalidOperationException($"MySQL client failed with exit code {process.ExitCode}: {error.Result.Trim()}");
        }

        return noQueryOutput ? string.Empty : output.Result;
    }
}

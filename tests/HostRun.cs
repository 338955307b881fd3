using System;
using System.Diagnostics;
using System.IO;

// Runs the host as a player would: a fresh process, typed commands on its standard input, its output read back.
public static class HostRun
{
    public static string NewSave()
    {
        // A new directory per call, so no two runs share a save unless a test passes the same one.
        var dir = Path.Combine(Path.GetTempPath(), "orco-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Play(string save, string commands, params string[] args)
    {
        var host = typeof(SceneKit).Assembly.Location;
        var psi = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        psi.ArgumentList.Add(host);
        psi.ArgumentList.Add("--save");
        psi.ArgumentList.Add(save);
        psi.ArgumentList.Add("--seed");
        // A fixed seed, so each run of a test replays the same way.
        psi.ArgumentList.Add("1");
        foreach (var a in args)
            psi.ArgumentList.Add(a);
        using var p = Process.Start(psi);
        // stderr is read in the background before stdin is written, so a full stderr pipe cannot
        // stall the host while stdout is read.
        var err = p.StandardError.ReadToEndAsync();
        // "quit" ends the host, so ReadToEnd returns; carriage returns are removed so commands end
        // at "\n".
        p.StandardInput.Write(commands.Replace("\r", "") + "\nquit\n");
        p.StandardInput.Close();
        var output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        // as in Unity, an exception in a callback is printed and the frame goes on: no job may print one
        Xunit.Assert.DoesNotContain("Exception:", output + err.Result);
        return output + err.Result;
    }

    // What each `look` printed, in order.
    public static string[] Looks(string output)
    {
        // parts[0] is the output before the first look and is dropped; each look's text runs up to
        // the next "\n> " prompt.
        var parts = output.Split("> look\n");
        var res = new string[parts.Length - 1];
        for (int i = 1; i < parts.Length; i++)
        {
            int end = parts[i].IndexOf("\n> ", StringComparison.Ordinal);
            res[i - 1] = end < 0 ? parts[i] : parts[i].Substring(0, end);
        }
        return res;
    }
}

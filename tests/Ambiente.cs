using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Ambiente
{
    /// <summary>The saved prefs of the tests go to a file of their own, and the log is silent.</summary>
    [ModuleInitializer]
    internal static void Preparar()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "tests-playerprefs-" + Environment.ProcessId + ".json"));
        Engine.LogEnabled = false;
    }
}

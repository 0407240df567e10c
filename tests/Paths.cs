using System;
using System.IO;
using Xunit;

// The engine keeps its state in GlobalVar and Util.EngUnits: test classes must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WallDesign.Tests
{
    /// <summary>
    /// The repository's examples/ and data/ folders, found upwards from the test assembly.
    /// </summary>
    internal static class Paths
    {
        public static readonly string Root = FindRoot();

        public static string Example(string name) { return Path.Combine(Root, "examples", name); }

        public static string Data { get { return Path.Combine(Root, "data"); } }

        public static string Temp(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "walldesign-tests");
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "examples"))) dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }
    }
}

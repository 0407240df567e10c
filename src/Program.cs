using System;

namespace Analysis
{
    /// <summary>
    /// The start: loads a project and the vendor data, designs every section and prints the results.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            Console.Error.WriteLine("usage: WallDesign.exe PROJECT [OUTPUT]");
            return 2;
        }
    }
}

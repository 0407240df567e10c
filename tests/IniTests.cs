/*
 * Writes and reads INI values in a fresh temporary folder through both Ini.IniFile and
 * Utils.IniFile. It also checks that Util.OpenMainIni opens the vendor's INI file under
 * GlobalVar.defaultPath. Each test deletes its folder in a finally block, and the second test also
 * restores the GlobalVar values it changes.
 */
using System;
using System.IO;
using Analysis;
using MyUtilities;
using Xunit;

namespace WallDesign.Tests
{
    // Both INI classes reach the kernel32 profile functions, which stubs/kernel32.c stands in for.
    public class IniTests
    {
        [Fact]
        public void WrittenValueReadsBackThroughBothIniClasses()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // The code builds paths with backslashes; MONO_IOMAP=all lets File.Exists take them.
                string file = dir + @"\Test.ini";
                Ini.IniFile ini = new Ini.IniFile(file);
                ini.IniWriteValue("Units", "System", "Metric");
                ini.IniWriteValue("Units", "Digits", "2");
                // Section and key names match regardless of case, so this overwrites System in
                // Units rather than adding an entry. Reading units/SYSTEM then gives SI.
                ini.IniWriteValue("UNITS", "system", "SI");
                Assert.Equal("SI", ini.IniReadValue("units", "SYSTEM", "none"));
                Assert.Equal("none", ini.IniReadValue("Units", "Missing", "none"));
                Utils.IniFile utils = new Utils.IniFile(file);
                Assert.Equal("2", utils.ReadString("units", "digits"));
                // ReadSection returns key=value strings in write order, keeping the key spelling
                // of the first write (System, not system).
                Assert.Equal(new[] { "System=SI", "Digits=2" }, utils.ReadSection("Units"));
                Assert.Throws<FileNotFoundException>(() => new Utils.IniFile(dir + @"\Missing.ini"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void OpenMainIniReadsTheVendorIni()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Both globals are shared static state read by other tests, so they are saved here and
            // put back in finally.
            string path = GlobalVar.defaultPath, vendor = GlobalVar.SoftwareVendor;
            try
            {
                File.WriteAllText(Path.Combine(dir, "ReConWall.ini"), "[General]\r\nUnits = English\r\n");
                GlobalVar.defaultPath = dir;
                GlobalVar.SoftwareVendor = "ReCon";
                // The file has spaces around the equals sign and a differently cased section name,
                // yet the lowercase lookup still returns English from ReConWall.ini.
                Assert.Equal("English", Util.OpenMainIni().IniReadValue("general", "units", ""));
            }
            finally
            {
                GlobalVar.defaultPath = path;
                GlobalVar.SoftwareVendor = vendor;
                Directory.Delete(dir, true);
            }
        }
    }
}

using System;
using System.IO;
using Analysis;
using LogSpiral;
using MyUtilities;
using Xunit;

namespace WallDesign.Tests
{
    public class LogSpiralTests
    {
        // The gravity example's section, 10 ft high, phi 30°, 120 pcf, no wall friction, with the
        // given batter and backslope (degrees) and seismic kh (0: off), run through the start.
        private static c_LogSpiral Run(double batter, double slope, double kh, TextWriter output)
        {
            cSection section = Program.Load(Paths.Example("gravity.wall"), Paths.Data).Sections[0];
            cWallStructure wall = section.TheWall;
            wall.Geometry.Ht = 10;
            wall.Geometry.Batter = Util.Radians(batter);
            wall.Geometry.SlopeAngle = Util.Radians(slope);
            wall.Geometry.Delta = 0;
            wall.InternalSoil.Phi = Util.Radians(30);
            wall.InternalSoil.Gamma = 120;
            wall.Seismic.SeismicOn = kh > 0;
            wall.Seismic.fKh = kh;
            return Program.LogSpiral(section, output);
        }

        [Fact]
        public void VerticalWallLevelBackfillGivesRankine()
        {
            StringWriter output = new StringWriter();
            c_LogSpiral sp = Run(0, 0, 0, output);
            // Rankine: Ka = tan²(45° − 15°) = 1/3, Pa = ½·120·10²/3 = 2000 lb/ft.
            Assert.InRange(sp.fKa_h, 0.99 / 3, 1.01 / 3);
            Assert.InRange(sp.CalcPae_h(), 0.99 * 2000, 1.01 * 2000);
            Assert.Contains("log spiral Ka_h                0.3328  thrust   1996.8", output.ToString());
        }

        [Fact]
        public void BackslopeAndSeismicRaiseTheCoefficient()
        {
            double level = Run(0, 0, 0, TextWriter.Null).fKa_h;
            double slope = Run(0, 10, 0, TextWriter.Null).fKa_h;
            // Coulomb, delta 0, backslope 10°: cos²30/(1 + √(sin30·sin20/cos10))² = 0.3737.
            Assert.InRange(slope, 0.99 * 0.3737, 1.01 * 0.3737);
            Assert.True(slope > level);
            Assert.True(Run(0, 10, 0.1, TextWriter.Null).fKa_h > slope);
            // Batter 8°, backslope 12°, kh 0.15: 0.4552 at the peak (beta0 11°, beta1 17°), the same
            // as a quadrature of the moments about the pole of the sliding mass and its kh force.
            Assert.Equal(0.4552, Run(8, 12, 0.15, TextWriter.Null).fKa_h, 3);
        }
    }
}

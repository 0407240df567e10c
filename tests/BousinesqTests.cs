using Analysis;
using Xunit;

namespace WallDesign.Tests
{
    public class BousinesqTests
    {
        // A 6 ft strip of 250 psf starting 2 ft behind the back of a wall on level ground.
        // At depth z the edges are seen at θ1 = atan(2/z) and θ2 = atan(8/z) from the vertical, and
        // σh = q/π·[(θ2 − ½ sin 2θ2) − (θ1 − ½ sin 2θ1)]. At z = 2 ft: θ1 = π/4, θ2 = atan 4,
        // σh = 250/π·[(1.32582 − 0.23529) − (0.78540 − 0.5)] = 64.07 psf.
        // Over 0..2 ft: P = q/π·z·(θ2 − θ1) = 250/π·2·0.54042 = 86.01 lb/ft.
        private static cBousinesq Strip(bool rigid)
        {
            cSection section = new cSection();
            section.BousRigid = rigid;
            cWallStructure wall = new cWallStructure();
            wall.Geometry = new cGeometry();
            wall.Geometry.LiveLoad = 250;
            wall.Geometry.LiveOffset = 2;
            wall.Geometry.LiveWidth = 6;
            return new cBousinesq(section, wall, 2.0);
        }

        [Fact]
        public void StripLoadStressAndForceMatchTheElasticSolution()
        {
            cBousinesq b = Strip(false);
            Assert.Equal(64.07, b.Ph, 2);
            Assert.Equal(86.01, b.Horiz, 2);
            Assert.Equal(2 * b.Ph, Strip(true).Ph, 6);
        }
    }
}

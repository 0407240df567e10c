using System.Drawing;
using System.IO;
using System.Linq;
using Analysis;
using MyUtilities;
using Xunit;

namespace WallDesign.Tests
{
    public class StabilityTests
    {
        private static cSection Designed(string example, out cWallDesign design)
        {
            cSection section = Program.Load(Paths.Example(example), Paths.Data).Sections[0];
            design = Program.Design(section, TextWriter.Null);
            return section;
        }

        [Theory]
        [InlineData("gravity.wall")]
        [InlineData("reinforced.wall")]
        public void CompoundAndGlobalCirclesOfADesignedWall(string example)
        {
            cWallDesign design;
            cSection section = Designed(example, out design);
            Assert.Equal(example == "reinforced.wall", section.TheWall.Reinforcing.Count > 0);
            StringWriter output = new StringWriter();
            cSlopeDesign sd = Program.Stability(section, design, output);

            var arcs = sd._slope.ArcData;
            Assert.NotEmpty(arcs);
            Assert.Equal(arcs.Min(c => c.MinBishopFS), arcs[0].MinBishopFS);
            Assert.True(arcs[0].MinBishopFS > 1 && !double.IsInfinity(arcs[0].MinBishopFS));
            TFailurePointData global = Program.Critical(sd._slope.BaseData);
            Assert.True(global.MinBishopFS > 1 && !double.IsInfinity(global.MinBishopFS));
            Assert.Contains("compound stability (Bishop)", output.ToString());
            Assert.Contains("global stability (Bishop)", output.ToString());
        }

        [Fact]
        public void AWeakerFoundationLowersTheGlobalFactor()
        {
            cWallDesign design;
            cSection section = Designed("gravity.wall", out design);
            double strong = Program.Critical(Program.Stability(section, design, TextWriter.Null)._slope.BaseData).MinBishopFS;
            section.TheWall.FoundationSoil.Phi = Util.Radians(20);
            double weak = Program.Critical(Program.Stability(section, design, TextWriter.Null)._slope.BaseData).MinBishopFS;
            Assert.True(weak < strong - 0.1, weak + " vs " + strong);
        }

        // The 3 ft gravity example as a simple slope: ground at y = 0.5 ft in front, the face
        // x = y·tan 6° (t = 0.105104) from (0.052552, 0.5) up to (0.315313, 3), ground at y = 3
        // behind; every zone, the units included, is made a clay with c = 100 psf, phi = 0,
        // gamma = 120 pcf. Circle: centre (0, 5), radius 6; it leaves the ground at
        // x1 = sqrt(36 - 4) = 5.656854 (y = 3) and x3 = -sqrt(36 - 20.25) = -3.968627 (y = 0.5).
        // Area between ground g and arc yc = 5 - sqrt(36 - x²):
        //   ∫g  = 0.5·(0.052552 + 3.968627) + 4.375·t + 3·(5.656854 - 0.315313) = 18.495035
        //   ∫yc = 5·9.625481 - [x/2·sqrt(36 - x²) + 18·asin(x/6)] from x3 to x1
        //       = 48.127405 - (27.814110 + 21.938627) = -1.625332
        //   A = 20.120367 ft², W = 120·A = 2414.4 lb/ft (the slices' straight bases cut off ~2 lb).
        // Moment about the centre, M = 120·(∫x·g - ∫x·yc):
        //   ∫x·g  = 0.25·(0.002762 - 15.75) + 26.875·t²/3 + 1.5·(32 - 0.099422) = 44.013019
        //   ∫x·yc = 2.5·(32 - 15.75) + [(36 - x²)^1.5 / 3] from x3 to x1 = 40.625 + (8 - 91.125)/3 = 12.916667
        //   M = 120·31.096352 = 3731.56 lb·ft/ft.
        // With phi = 0 Bishop's m = cos(a), so F = Σc·b/cos(a) / ΣW·sin(a) = c·R·(R·angle) / M;
        // the arc spans asin(x1/6) + asin(-x3/6) = 1.230959 + 0.722734 = 1.953694 rad, so
        // F = 100·6·6·1.953694 / 3731.56 = 1.885 (the iteration stops within 0.01 of it).
        [Fact]
        public void BishopFactorOfACircleMatchesAHandCalculation()
        {
            cWallDesign design;
            cSection section = Designed("gravity.wall", out design);
            cWallStructure w = section.TheWall;
            foreach (cSoils s in new[] { w.FoundationSoil, w.LevelingPadSoil, w.InternalSoil, w.ExternalSoil })
            {
                s.Phi = 0; s.Coh = 100; s.Gamma = 120;
            }
            cSlopeDesign sd = new cSlopeDesign(section, w, design);
            GlobalVar.SlopeDesign = sd;
            sd._slope.BlockFace = new cSoils(0, 100, 120, "Face", 0.3);
            sd.MakeRegions();
            sd.DefineRegions();
            GlobalVar.Global = true;
            GlobalVar.varc = new TFailurePointData(new PointF(5.656854f, 3f), new PointF(0f, -1f), new PointF(-3.968627f, 0.5f));
            sd.FindCenters(GlobalVar.varc.Point2);
            Assert.Equal(6.0, GlobalVar.varc.Radius, 3);

            double fs = sd.CallBishop();
            Assert.InRange(GlobalVar.baseslicedata.Sum(s => s.Weight), 2414.4 - 5, 2414.4 + 5);
            Assert.InRange(fs, 1.885 - 0.012, 1.885 + 0.012);
        }
    }
}

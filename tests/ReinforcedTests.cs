/*
 * Loads an example wall, sets its design method, runs Program.Design and checks the computed
 * factors of safety and layer capacities against the required ones. The captured printout is
 * passed as the message of each assertion, so a failure shows the whole report. Besides full
 * designs, the tests recheck a saved layout, shorten its grids, add strip loads and seismic load,
 * and weaken connections, each time reading the results from the section's wall and from
 * GlobalVar.
 */
using System;
using System.IO;
using System.Linq;
using Analysis;
using Xunit;

namespace WallDesign.Tests
{
    public class ReinforcedTests
    {
        /// <summary>
        /// Takes the first section of the example, loading it with the data folder, and overrides
        /// its design method.
        /// </summary>
        private static cSection Load(string example, TDesignMethod method)
        {
            cSection s = Program.Load(Paths.Example(example), Paths.Data).Sections[0];
            s.DesignMethod = method;
            return s;
        }

        private static string Design(cSection s)
        {
            StringWriter output = new StringWriter();
            Program.Design(s, output);
            return output.ToString();
        }

        /// <summary>
        /// Both LRFD methods share the same external checks in AssertPasses.
        /// </summary>
        private static bool Lrfd(TDesignMethod m)
        {
            return m == TDesignMethod.AASHTO_LRFD || m == TDesignMethod.AASHTO_LRFD_2012;
        }

        // every factor the design computes against its requirement: the reinforced mass, then each layer
        private static void AssertPasses(cWallStructure w, TDesignMethod m, string printout)
        {
            // OFoS holds the computed factors and IFoS the required ones. Every comparison below
            // sets a value from o against its limit in i, or against 1 for the LRFD ratios.
            cFactorsOfSafety o = w.OFoS, i = w.IFoS;
            Assert.False(GlobalVar.Gravity, printout);
            Assert.DoesNotContain(" NG", printout);
            // Under LRFD, foundation sliding and the smaller of the two bearing cases must reach
            // 1, and the larger eccentricity must stay within the allowed value. Other methods
            // compare the smaller sliding factor, overturning, bearing and eccentricity with the
            // required values.
            if (Lrfd(m))
                Assert.True(o.SlidingFndn >= 1 && Math.Min(o.BearingLRFD_S1a, o.BearingLRFD_S1b) >= 1
                    && Math.Max(o.Eccentricity_S1a, o.Eccentricity_s1b) <= i.Eccentricity, printout);
            else
                Assert.True(Math.Min(o.Sliding, o.SlidingFndn) >= i.Sliding && o.Overturning >= i.Overturning
                    && o.Bearing >= i.Bearing && o.Eccentricity <= i.Eccentricity, printout);
            foreach (cReinforcing r in w.Reinforcing)
            {
                Assert.True(r.LTDS >= r.Tension * i.Uncert, printout);
                Assert.True(r.Conn >= r.Tension, printout);
                // Pullout passes either by covering the tension times the required factor or by
                // reaching the grid's Tult_M.
                Assert.True(r.Pullout >= r.Tension * i.Pullout || r.Pullout >= r.Tult_M, printout);
                Assert.True(r.OFoS.SlidingRein >= i.Sliding, printout);
            }
        }

        /// <summary>
        /// Each example runs under two methods: the imperial file with NCMA and AASHTO 2002, and
        /// the SI file with both LRFD versions.
        /// </summary>
        [Theory]
        [InlineData("reinforced.wall", TDesignMethod.NCMA_09_3rd_Ed)]
        [InlineData("reinforced.wall", TDesignMethod.AASHTO_2002)]
        [InlineData("reinforced-si.wall", TDesignMethod.AASHTO_LRFD)]
        [InlineData("reinforced-si.wall", TDesignMethod.AASHTO_LRFD_2012)]
        public void DesignMeetsEveryRequirement(string example, TDesignMethod method)
        {
            cSection s = Load(example, method);
            string printout = Design(s);
            cWallStructure w = s.TheWall;
            Assert.Contains("reinforced wall, designed", printout);
            Assert.True(w.Reinforcing.Count >= 4, printout);
            AssertPasses(w, method, printout);
            // The length range and the thrust balance are checked only for NCMA.
            if (method != TDesignMethod.NCMA_09_3rd_Ed) return;
            double h = w.Geometry.Ht;
            // For a 10 ft wall, each length must lie between 6 and 8.5 ft. The 1e-6 allows for a
            // length that lands exactly on 0.6h.
            Assert.All(w.Reinforcing, r => Assert.InRange(r.Lngth, 0.6 * h - 1e-6, 0.85 * h));
            // the layers carry the internal thrust between them
            double thrust = w.InternalEP.FPa * Math.Cos(w.InternalEP.ResultAngle);
            // The horizontal part of the internal thrust must equal the sum of each layer's
            // tension times its coverage, to six places.
            Assert.Equal(thrust, w.Reinforcing.Sum(r => r.Tension * r.PercentCoverage), 6);
        }

        [Fact]
        public void AashtoGridsReachTheMinimumEmbedmentPastTheRankinePlane()
        {
            cSection s = Load("reinforced.wall", TDesignMethod.AASHTO_2002);
            s.TheWall.Geometry.MinEmbedmentLength = 1.5;
            string printout = Design(s);
            cWallStructure w = s.TheWall;
            // chord is tan(45° + φ/2); for φ = 30° it is tan 60° ≈ 1.732. The expression takes a
            // layer at height y, adds y·tan(batter), subtracts y/chord and the heel's X, and
            // requires the remainder, the length past that plane, to be at least 1.5.
            double chord = Math.Tan(Math.PI / 4 + w.InternalSoil.Phi / 2);
            Assert.All(w.Reinforcing, r => Assert.True(r.Lngth + r.Origin.Y * Math.Tan(w.Geometry.Batter) - r.Origin.Y / chord
                - w.GeoPts.BottomBack.X >= 1.5 - 1e-6, printout));
        }

        [Fact]
        public void RecheckGivesTheSameFactorsAndShortGridsFail()
        {
            cSection designed = Load("reinforced.wall", TDesignMethod.NCMA_09_3rd_Ed);
            Design(designed);
            string saved = Paths.Temp("reinforced.bin");
            // Main with an input and an output path must return 0 and write the saved project.
            // Reloading that file makes Design check the stored layout ("checked") instead of
            // designing a new one.
            Assert.Equal(0, Program.Main(new[] { Paths.Example("reinforced.wall"), saved }));
            cSection s = Program.Load(saved, Paths.Data).Sections[0];
            string printout = Design(s);
            Assert.Contains("reinforced wall, checked", printout);
            AssertPasses(s.TheWall, TDesignMethod.NCMA_09_3rd_Ed, printout);
            cFactorsOfSafety o = designed.TheWall.OFoS, o2 = s.TheWall.OFoS;
            // The static factors must match the design run exactly, not just to a tolerance.
            Assert.Equal(new[] { o.Sliding, o.Overturning, o.Bearing, o.Eccentricity, o.SlidingRein, o.ConnPeak },
                new[] { o2.Sliding, o2.Overturning, o2.Bearing, o2.Eccentricity, o2.SlidingRein, o2.ConnPeak });
            Assert.Equal(designed.TheWall.Reinforcing.Count, s.TheWall.Reinforcing.Count);
            for (int k = 0; k < s.TheWall.Reinforcing.Count; k++)
            {
                cReinforcing a = designed.TheWall.Reinforcing[k], b = s.TheWall.Reinforcing[k];
                Assert.Equal(a.Lngth, b.Lngth, 9);
                Assert.Equal(a.Tension, b.Tension, 6);
                Assert.Equal(a.Pullout, b.Pullout, 6);
                Assert.Equal(a.Conn, b.Conn, 6);
                Assert.Equal(a.OFoS.SlidingRein, b.OFoS.SlidingRein, 6);
            }

            // a concrete leveling pad stays one in the rechecked layout
            string pad = Paths.Temp("pad.wall"), padSaved = Paths.Temp("pad.bin");
            // Swaps lpGravel for lpConcrete in the example's text, so the saved and rechecked
            // layout must keep LevelingPdTypes.lpConcrete.
            File.WriteAllText(pad, File.ReadAllText(Paths.Example("reinforced.wall")).Replace("lpGravel", "lpConcrete"));
            Assert.Equal(0, Program.Main(new[] { pad, padSaved }));
            s = Program.Load(padSaved, Paths.Data).Sections[0];
            Assert.Contains("reinforced wall, checked", Design(s));
            Assert.Equal(LevelingPdTypes.lpConcrete, s.TheWall.LevelingPad);

            // the same layout with every grid 3 ft long: the check reports the failing factors
            s = Program.Load(saved, Paths.Data).Sections[0];
            // The check keeps the forced 3 ft lengths and reports the sliding factor with three
            // decimals, as the F3 format below expects.
            foreach (cReinforcing r in s.TheWall.Reinforcing) r.Lngth = 3;
            printout = Design(s);
            cWallStructure w = s.TheWall;
            Assert.All(w.Reinforcing, r => Assert.Equal(3, r.Lngth));
            Assert.True(w.OFoS.Sliding < w.IFoS.Sliding, printout);
            Assert.True(w.OFoS.Overturning < w.IFoS.Overturning, printout);
            Assert.Contains("sliding                         " + w.OFoS.Sliding.ToString("F3"), printout);
            Assert.Contains(" NG", printout);
        }
    

        [Fact]
        public void StripLoadsBeyondTheGridsAddNoWeightToTheReinforcedMass()
        {
            cSection s = Load("reinforced.wall", TDesignMethod.NCMA_09_3rd_Ed);
            cGeometry g = s.TheWall.Geometry;
            // Both 10 ft strips start 20 ft behind the wall. Weight entries 7 and 8 of
            // GlobalVar.Results must then stay zero.
            g.DeadLoad = 500; g.DeadOffset = 20; g.DeadWidth = 10;
            g.LiveLoad = 500; g.LiveOffset = 20; g.LiveWidth = 10;
            string printout = Design(s);
            Assert.True(GlobalVar.Results.Weight[7] == 0 && GlobalVar.Results.Weight[8] == 0, printout);
        }

        [Fact]
        public void SeismicLrfdDesignEndsWhenTheTensionPassesTheGridStrength()
        {
            cSection s = Load("reinforced-si.wall", TDesignMethod.AASHTO_LRFD);
            s.TheWall.Geometry.Ht = 9;
            s.TheWall.Geometry.MaxGridSpacing = 2;
            s.TheWall.Seismic.SeismicOn = true;
            s.TheWall.Seismic.Acceleration = 0.6;
            string printout = null;
            // The design runs on a task so the test can stop waiting after two minutes. The lambda
            // assigns printout, which is only read after Wait returns true.
            Assert.True(System.Threading.Tasks.Task.Run(() => printout = Design(s)).Wait(TimeSpan.FromMinutes(2)), "the design did not end");
            Assert.Contains("reinforced wall, designed", printout);
        }

        [Fact]
        public void SeismicDesignFillsAndMeetsTheSeismicFactors()
        {
            cSection s = Load("reinforced.wall", TDesignMethod.NCMA_09_3rd_Ed);
            s.TheWall.Seismic.SeismicOn = true;
            s.TheWall.Seismic.Acceleration = 0.2;
            string printout = Design(s);
            cWallStructure w = s.TheWall;
            AssertPasses(w, TDesignMethod.NCMA_09_3rd_Ed, printout);
            cFactorsOfSafety o = w.seisOFoS, i = w.seisIFoS;
            // The seismic factors must fall below the static ones and still meet the seismic
            // requirements.
            Assert.True(o.Sliding < w.OFoS.Sliding && o.Overturning < w.OFoS.Overturning, printout);
            Assert.True(Math.Min(o.Sliding, o.SlidingFndn) >= i.Sliding && o.Overturning >= i.Overturning
                && o.Bearing >= i.Bearing && o.Eccentricity <= i.Eccentricity, printout);
            Assert.Contains("seismic sliding", printout);
            foreach (cReinforcing r in w.Reinforcing)
            {
                Assert.True(r.TSTension > r.Tension1 && r.SConn >= r.TSTension, printout);
                Assert.True(r.SPullout >= r.TSTension * i.Pullout || r.SPullout >= r.Tult_M, printout);
                // A seismic sliding factor of 100 or more fails this check.
                Assert.True(r.SeisOFoS.SlidingRein >= 1 && r.SeisOFoS.SlidingRein < 100, printout);
            }

            // cohesive fill: where the net pressure is not positive, no cohesion is taken off the layer's tension
            s = Load("reinforced.wall", TDesignMethod.NCMA_09_3rd_Ed);
            s.TheWall.Seismic.SeismicOn = true;
            s.TheWall.Seismic.Acceleration = 0.2;
            // With cohesion 100, each layer's Tension1 must stay at or above zero and TSTension at
            // or above STension.
            s.TheWall.InternalSoil.Coh = 100;
            printout = Design(s);
            Assert.All(s.TheWall.Reinforcing, r => Assert.True(r.Tension1 >= 0 && r.TSTension >= r.STension, printout));
        }

        // a 9 ft wall under a 6 ft live-load strip; it leaves half a unit above its top grid,
        // where the check of the top units reuses the top unit's surcharge
        private static cSection StripLoad(bool bousinesq)
        {
            // A 9 ft wall with a 200 live load on a 6 wide strip starting 1 behind it. Bousinesq
            // is switched on or off by the argument.
            cSection s = Load("reinforced.wall", TDesignMethod.NCMA_09_3rd_Ed);
            s.Bousinesq = bousinesq;
            s.TheWall.Geometry.Ht = 9;
            s.TheWall.Geometry.LiveLoad = 200;
            s.TheWall.Geometry.LiveOffset = 1;
            s.TheWall.Geometry.LiveWidth = 6;
            return s;
        }

        [Fact]
        public void StripLoadWithBousinesqRaisesTheTensions()
        {
            cSection plain = StripLoad(false);
            Design(plain);
            cSection s = StripLoad(true);
            string printout = Design(s);
            AssertPasses(s.TheWall, TDesignMethod.NCMA_09_3rd_Ed, printout);
            // Both designs must produce the same number of layers, so layers can be compared by
            // index.
            Assert.Equal(plain.TheWall.Reinforcing.Count, s.TheWall.Reinforcing.Count);
            for (int k = 0; k < s.TheWall.Reinforcing.Count; k++)
            {
                cReinforcing r = s.TheWall.Reinforcing[k];
                Assert.True(r.Tension_PasBous > 0 && r.Tension > plain.TheWall.Reinforcing[k].Tension, printout);
            }
        }

        [Fact]
        public void WeakConnectionTakesAStrongerGridOrFails()
        {
            cSection s = Load("reinforced.wall", TDesignMethod.NCMA_09_3rd_Ed);
            // Changes the shared connection record for SG 20 in GlobalVar.AllConnections that the
            // design reads: a flat capacity, with intercept 300 and slope 0.
            cConnectionRec weak = GlobalVar.AllConnections.Find(c => c.GridRec.Name == "SG 20");
            weak.PeakIntercept1_M = 300;
            weak.PeakSlope1 = 0;
            string printout = Design(s);
            cWallStructure w = s.TheWall;
            AssertPasses(w, TDesignMethod.NCMA_09_3rd_Ed, printout);
            // The design must bring in SG 35 as a secondary layer, and any SG 20 layer left must
            // show a connection of 200.
            Assert.Contains(w.Reinforcing, r => r.Name == "SG 35" && r.Reintype == TReinTypes.rfsecondary);
            Assert.All(w.Reinforcing.Where(r => r.Name == "SG 20"), r => Assert.Equal(200, r.Conn, 6));

            // no grid connects well enough: the design reports the failing connection
            s = Load("reinforced.wall", TDesignMethod.NCMA_09_3rd_Ed);
            // With every intercept at 150, no grid connects well enough. The report must show the
            // connection line below 1.500 followed by NG.
            foreach (cConnectionRec c in GlobalVar.AllConnections) c.PeakIntercept1_M = 150;
            printout = Design(s);
            Assert.True(s.TheWall.OFoS.ConnPeak < s.TheWall.IFoS.ConnPeak, printout);
            Assert.Matches("connection +[0-9.]+  required >=  1.500  NG", printout);
        }
    }
}

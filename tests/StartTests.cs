/*
 * Runs bundled example wall projects through the design program under several design methods, then
 * checks the computed factors and the printed report. Run loads the first section of an example,
 * forces a design method, designs it and captures the printout. Passes judges the result against
 * the required factors, using the LRFD fields for the four methods Lrfd lists and the
 * allowable-stress fields for the rest. The check-mode test first writes a designed layout through
 * Program.Main, then reloads that file several times, each time changing one input before checking
 * it again.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Analysis;
using Serialize;
using Xunit;

namespace WallDesign.Tests
{
    public class StartTests
    {
        /// <summary>
        /// These four methods report load-and-resistance ratios instead of allowable-stress
        /// factors, so Passes reads a different set of fields for them.
        /// </summary>
        private static bool Lrfd(TDesignMethod m)
        {
            return m == TDesignMethod.AASHTO_LRFD || m == TDesignMethod.AASHTO_LRFD_2012
                || m == TDesignMethod.CAN_CSA_S6 || m == TDesignMethod.AS_4678;
        }

        // true when every factor the printout reports meets its requirement
        private static bool Passes(cWallStructure w, TDesignMethod m)
        {
            cFactorsOfSafety o = w.OFoS, i = w.IFoS;
            // LRFD ratios are capacity over demand and pass at 1 or more. The worse of the two
            // strength cases S1a and S1b is taken for bearing and for eccentricity, and the
            // eccentricity limit still comes from the required factors in IFoS.
            if (Lrfd(m))
                return o.SlidingFndn >= 1 && Math.Min(o.BearingLRFD_S1a, o.BearingLRFD_S1b) >= 1
                    && Math.Max(o.Eccentricity_S1a, o.Eccentricity_s1b) <= i.Eccentricity;
            // Each computed factor must reach its required value in IFoS. Eccentricity is the one
            // upper bound, and bearing is compared with the gravity-wall requirement Bearing_GR.
            return o.Sliding >= i.Sliding && o.Gr_Overturning >= i.Gr_Overturning
                && o.Bearing >= i.Bearing_GR && o.Eccentricity <= i.Eccentricity;
        }

        private static cSection Run(string example, TDesignMethod method, out string printout)
        {
            cSection s = Program.Load(Paths.Example(example), Paths.Data).Sections[0];
            // The method is set after loading so Design uses it instead of the one stored in the
            // file.
            s.DesignMethod = method;
            StringWriter output = new StringWriter();
            Program.Design(s, output);
            printout = output.ToString();
            return s;
        }

        [Theory]
        [InlineData("gravity.wall", TDesignMethod.NCMA_09_3rd_Ed)]
        [InlineData("gravity.wall", TDesignMethod.AASHTO_2002)]
        [InlineData("metric.wall", TDesignMethod.AASHTO_LRFD)]
        [InlineData("metric.wall", TDesignMethod.AASHTO_LRFD_2012)]
        [InlineData("metric.wall", TDesignMethod.CAN_CSA_S6)]
        [InlineData("metric.wall", TDesignMethod.AS_4678)]
        public void GravityDesignMeetsEveryRequirement(string example, TDesignMethod method)
        {
            string printout;
            cSection s = Run(example, method, out printout);
            Assert.Equal(method, s.DesignMethod);
            // More than two block rows shows the design actually built a wall rather than leaving
            // it empty.
            Assert.True(s.TheWall.WallBlocks.Count > 2);
            Assert.True(Passes(s.TheWall, method), printout);
            Assert.Contains("designed", printout);
            // A leading space plus NG is how the printout marks a failing factor; the overload
            // test below asserts its presence.
            Assert.DoesNotContain(" NG", printout);
        }

        private static double Printed(string printout, string factor)
        {
            // Captures the number after the label and any whitespace, so "seismic eccentricity
            // 0.204" yields 0.204. Invariant culture keeps the decimal point parsing the same on
            // any locale.
            Match m = Regex.Match(printout, Regex.Escape(factor) + @"\s+(-?[0-9.]+)");
            Assert.True(m.Success, printout);
            return double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
        }

        // AASHTO LRFD checks one seismic case; LRFD 2012 and CSA check the dynamic thrust and the wall's inertia apart.
        // The seismic overturning moment takes the horizontal moments of the inertia and the dynamic thrust, and the
        // inertia case the whole static thrust where it exceeds half the seismic one.
        [Theory]
        [InlineData(TDesignMethod.AASHTO_LRFD, 0.204)]
        [InlineData(TDesignMethod.AASHTO_LRFD_2012, 0.193)]
        [InlineData(TDesignMethod.CAN_CSA_S6, 0.348)]
        public void SeismicGravityDesignPrintsTheSeismicRatiosItsMethodComputes(TDesignMethod method, double eccentricity)
        {
            string printout;
            Run("seismic.wall", method, out printout);
            Assert.Contains("gravity wall, designed", printout);
            Assert.True(Printed(printout, "seismic bearing (CDR)") >= 1.0, printout);
            Assert.Equal(eccentricity, Printed(printout, "seismic eccentricity"), 3);
            Assert.DoesNotContain(" NG", printout);
        }

        [Fact]
        public void SeismicInertiaCaseTakesThePassiveMomentByThePassiveFactor()
        {
            double[] ecc = new double[2];
            // Designs the same project twice, changing only RF_PS[1]: 1 on the first pass and 0.5
            // on the second. Loading afresh each pass keeps the first design from carrying over
            // into the second.
            for (int k = 0; k < 2; k++)
            {
                cSection s = Program.Load(Paths.Example("seismic.wall"), Paths.Data).Sections[0];
                s.DesignMethod = TDesignMethod.AASHTO_LRFD_2012;
                GlobalVar.Preferences.PassiveResistance = true;
                GlobalVar.Preferences.ckbPassiveDepth = true;
                s.TheWall.Factors.RF_PS[1] = k == 0 ? 1f : 0.5f;
                Program.Design(s, new StringWriter());
                // Both passes must produce five rows, so any change in eccentricity comes from the
                // passive factor and not from a different layout.
                Assert.Equal(5, s.TheWall.WallBlocks.Count);
                ecc[k] = s.TheWall.seisOFoS.Eccentricity_Pir_S1a;
            }
            // Halving the passive factor shrinks the resisting moment, so the inertia-case
            // eccentricity must grow.
            Assert.True(ecc[1] > ecc[0], ecc[1] + " <= " + ecc[0]);
        }

        [Fact]
        public void CheckOfTheSavedLayoutGivesTheSameFactorsAndFailsWhenOverloaded()
        {
            string printout;
            cSection s = Run("gravity.wall", TDesignMethod.NCMA_09_3rd_Ed, out printout);
            double sliding = s.TheWall.OFoS.Sliding, overturning = s.TheWall.OFoS.Gr_Overturning;
            int rows = s.TheWall.WallBlocks.Count;

            string saved = Paths.Temp("designed.bin");
            // Main with an input path and an output path designs the project and writes the
            // layout; exit code 0 means it succeeded.
            Assert.Equal(0, Program.Main(new[] { Paths.Example("gravity.wall"), saved }));
            cSection again = Program.Load(saved, Paths.Data).Sections[0];
            Assert.Equal(rows, again.TheWall.WallBlocks.Count);
            StringWriter output = new StringWriter();
            Program.Design(again, output);
            // A reloaded layout that already has rows is checked rather than redesigned, so it
            // must reproduce the original factors to three decimals.
            Assert.Contains("checked", output.ToString());
            Assert.Equal(sliding, again.TheWall.OFoS.Sliding, 3);
            Assert.Equal(overturning, again.TheWall.OFoS.Gr_Overturning, 3);

            // passive resistance in front of the same rows adds its moment to the resisting side
            cSection passive = Program.Load(saved, Paths.Data).Sections[0];
            GlobalVar.Preferences.PassiveResistance = true;
            GlobalVar.Preferences.ckbPassiveDepth = true;
            Program.Design(passive, new StringWriter());
            Assert.True(passive.TheWall.OFoS.Gr_Overturning > overturning);

            // the same rows behind a heavy surcharge: the check reports the failing factors
            cSection loaded = Program.Load(saved, Paths.Data).Sections[0];
            // A live load of 1000 over a width of 10 on the unchanged rows forces at least one
            // factor below its requirement.
            loaded.TheWall.Geometry.LiveLoad = 1000;
            loaded.TheWall.Geometry.LiveWidth = 10;
            output = new StringWriter();
            Program.Design(loaded, output);
            Assert.Equal(rows, loaded.TheWall.WallBlocks.Count);
            Assert.False(Passes(loaded.TheWall, TDesignMethod.NCMA_09_3rd_Ed));
            Assert.Contains(" NG", output.ToString());
        }

        [Fact]
        public void BadProjectsEndWithAMessageAndNonZeroExit()
        {
            // A missing file or an unknown design method gives exit code 1, while calling Main
            // with no arguments gives 2.
            Assert.Equal(1, Program.Main(new[] { Paths.Temp("no-such.wall") }));
            string bad = Paths.Temp("bad-method.wall");
            File.WriteAllText(bad, File.ReadAllText(Paths.Example("gravity.wall")).Replace("NCMA_09_3rd_Ed", "NoSuchMethod"));
            Assert.Equal(1, Program.Main(new[] { bad }));
            Assert.Equal(2, Program.Main(new string[0]));
        }
    }
}

using System.IO;
using LogSpiral;
using MyUtilities;

namespace Analysis
{
    public static partial class Program
    {
        /// <summary>
        /// Log-spiral thrust on the section's wall: searches the spiral end angles for the peak
        /// coefficient with Calculate (DesignEqn 0) and, when the section's seismic is on, again with
        /// Calculate_1 (DesignEqn 1), which holds the seismic terms. Prints each peak coefficient and
        /// thrust and returns the spiral, left at the last peak.
        /// </summary>
        public static c_LogSpiral LogSpiral(cSection section, TextWriter output)
        {
            cWallStructure wall = section.TheWall;
            wall.lgspiral = new c_LogSpiral(wall);
            cWallDesign design = new cWallDesign(section);
            for (int eqn = 0; eqn <= (wall.Seismic.SeismicOn ? 1 : 0); eqn++)
            {
                wall.DesignEqn = eqn;
                wall.lgspiral.SearchForPeak(design, true);
                // The search leaves the spiral at its last trial: put it back on the peak.
                cLgSpiralPts best = wall.PrimaryPts[0];
                foreach (cLgSpiralPts p in wall.PrimaryPts)
                    if (p.fKa_h > best.fKa_h) best = p;
                wall.lgspiral.fBeta0 = best.fBeta0;
                wall.lgspiral.fBeta1 = best.fBeta1;
                design.CalcGeometry(wall.Geometry.Ht);
                wall.lgspiral.fKa_h = best.fKa_h;
                output.WriteLine("  {0,-28} {1,8:F4}  thrust {2,8:F1}{3}", eqn == 0 ? "log spiral Ka_h" : "seismic log spiral Kae_h",
                    best.fKa_h, wall.lgspiral.CalcPae_h(), Util.tPpf);
            }
            return wall.lgspiral;
        }
    }
}

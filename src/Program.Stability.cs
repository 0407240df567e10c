using System;
using System.Collections.Generic;
using System.IO;
using MyUtilities;

namespace Analysis
{
    public static partial class Program
    {
        // Search options of the stability run, which the project does not save: the radius step and
        // the spacing of entry and exit points (percentages of the wall height), how far behind and
        // in front of the wall the search reaches (in wall heights) and the share of the base
        // inclination given to the reinforcement force (0: horizontal).
        public const double SearchIncrement = 2.5;
        public const double PointIncrement = 10;
        public const double SearchDepth = 1.0;
        public const double Rotation = 0.0;
        // No saved factor of safety holds a value for the stability circles: the usual 1.3 is asked.
        public const double RequiredStabilityFS = 1.3;

        /// <summary>
        /// Searches the compound circles (through the wall and its fill) and the global circles
        /// (below the structure) of a designed section, prints the critical one of each and returns
        /// the slope design, whose _slope.ArcData (sorted) and _slope.BaseData hold every circle tried.
        /// </summary>
        public static cSlopeDesign Stability(cSection section, cWallDesign design, TextWriter output)
        {
            cSlopeDesign sd = new cSlopeDesign(section, section.TheWall, design);
            section.TheSlopeDesign = sd;
            GlobalVar.SlopeDesign = sd;
            sd.SelectedInput = sd.SelectedOutput = sd.SelectedInputTo = sd.SelectedOutputTo = -1;
            sd.SelectedRadiusMin = sd.SelectedRadiusMax = -1;
            sd.SearchIncrements = SearchIncrement / 100 * section.TheWall.Geometry.Ht;
            sd._slope.DepthOfSearch = SearchDepth;
            sd._slope.PercentRotation = Rotation;
            sd.MakeRegions();
            sd.DefineRegions();
            sd.DefineInputPoints(PointIncrement);
            dSetProgessBar progress = p => true;

            sd.DefineExitPoints();
            sd.Calc_Compound_Stability(progress);
            sd.DefineExitPoints(PointIncrement);
            sd.Calc_Global_Stability(progress);

            PrintCircle("compound", sd._slope.ArcData.Count > 0 ? sd._slope.ArcData[0] : null, output);
            PrintCircle("global", Critical(sd._slope.BaseData), output);
            return sd;
        }

        /// <summary>The circle of least Bishop factor of safety, or null when none was found.</summary>
        public static TFailurePointData Critical(List<TFailurePointData> circles)
        {
            TFailurePointData min = null;
            foreach (TFailurePointData c in circles)
                if (min == null || c.MinBishopFS < min.MinBishopFS) min = c;
            return min;
        }

        private static void PrintCircle(string name, TFailurePointData c, TextWriter output)
        {
            if (c == null)
            {
                output.WriteLine("  {0} stability: no circle found", name);
                return;
            }
            output.WriteLine("  {0} circle: centre ({1:F2}, {2:F2}), radius {3:F2}{4}, normal method {5:F3}",
                name, c.CenterPt.X, c.CenterPt.Y, c.Radius, Util.tLen, c.MinNormalFS);
            Factor(name + " stability (Bishop)", c.MinBishopFS, RequiredStabilityFS, true, output);
        }
    }
}

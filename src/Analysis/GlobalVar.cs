/*
 * Holds the program-wide static state that the design classes read and write, plus a small record
 * of trial-wedge rows. Nothing here orders or guards access, so a calculation only sees values
 * that earlier steps have already assigned. Flags such as Calc_Levelpd change how later checks
 * behave until they are reset.
 */
using System.Collections.Generic;
using System.IO;

namespace Analysis
{
    /// <summary>
    /// The rows for which a trial-wedge analysis was needed, and its outcome for each.
    /// </summary>
    public class cTrialWedgeRows
    {
        /// <summary>
        /// One outcome per row, meant to sit beside TWRow. Nothing here keeps the two lists the
        /// same length.
        /// </summary>
        public List<bool> trialWedge = new List<bool>();
        public List<int> TWRow = new List<int>();
    }

    /// <summary>
    /// State shared by the design classes: the catalogues the start loads, the options it sets,
    /// and the results and search state the calculations leave.
    /// </summary>
    public static class GlobalVar
    {
        /// <summary>
        /// The gravity checks accumulate their force sums, moment sums and resisting forces here,
        /// and read them back from here.
        /// </summary>
        public static cResults Results = new cResults();
        /// <summary>
        /// CalcSliding(double) copies SumV1 and SumVs1 here during the leveling-pad pass.
        /// </summary>
        public static cResults Results_LvlPd = new cResults();
        public static cPreferences Preferences = new cPreferences();
        /// <summary>
        /// Null until assigned. CalcSliding reads HollowBlock from it, so it must be set before the
        /// gravity checks run.
        /// </summary>
        public static Vendor BlockVendor;
        public static string GridVendor = "";
        public static string SoftwareVendor = "";
        public static string defaultPath = "";
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public static TextWriter sw;

        public static List<Vendor> AllVendors = new List<Vendor>();
        public static List<cBlockRec> AllBlocks = new List<cBlockRec>();
        public static List<cBlockRec> AllBlocksAvailable = new List<cBlockRec>();
        public static List<cWallBlocks> BlocksAvailable = new List<cWallBlocks>();
        public static List<cWallBlocks> CapBlocks = new List<cWallBlocks>();
        public static List<cWallBlocks> FaceBlocks = new List<cWallBlocks>();
        public static List<cWallBlocks> TrunkBlocks = new List<cWallBlocks>();
        public static List<cWallBlocks> AnchorBlocks = new List<cWallBlocks>();
        public static List<cGridRec> AllGrids = new List<cGridRec>();
        public static List<cGridRec> AllGridsAvailable = new List<cGridRec>();
        public static List<cReinforcing> GridsAvailable = new List<cReinforcing>();
        public static List<cConnectionRec> AllConnections = new List<cConnectionRec>();
        public static List<cShearRec> AllShear = new List<cShearRec>();

        public static LevelingPdTypes LevelingPad;
        public static double GammaWater;
        public static double SpecificGravity;
        public static bool Gravity;
        /// <summary>
        /// Calculate sets this to true only for the concrete leveling-pad pass and clears it
        /// afterwards. While it is set, CalcSliding(double) keeps the earlier OFoS.Sliding and
        /// CalcEccentricity uses SumV1 and the widened pad base.
        /// </summary>
        public static bool Calc_Levelpd;
        public static bool VertInterface;
        public static bool BaseFriction;
        public static bool TripleBlock;
        public static bool ForceTrialWedge;
        public static bool ForceReinforcing;
        public static bool CrushedStone;
        public static cTrialWedgeRows trialWedge = new cTrialWedgeRows();

        public static TFailurePointData varc;
        public static List<cDSNLayerData> LayerData;
        public static List<cSlices> slicedata;
        public static List<cSlices> baseslicedata;
        public static bool Global;
        public static cSlopeDesign SlopeDesign;
    }
}

/*
 * Runs the wall design from the command line. Main reads the arguments, and Load fills GlobalVar
 * with the vendor catalogues and the project's choices. Each section not marked deleted then goes
 * through Design, Stability and LogSpiral in that order: Design swaps a fresh wall into
 * section.TheWall, and the later two steps work on that wall and on the design it returns. Load
 * must come first, because Design picks grids from GlobalVar.AllGrids and may fall back to
 * GlobalVar.BlockVendor. Print, PrintFactors and Factor write one line per check, with its
 * computed and required values and OK or NG.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using MyUtilities;
using Serialize;

namespace Analysis
{
    /// <summary>
    /// The start: loads the vendor data and a project, designs (or checks) every section, prints the
    /// results and, when asked, saves the project with the designed layouts.
    /// </summary>
    public static partial class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            List<string> files = new List<string>();
            bool trialWedge = false;
            // Any argument other than -tw is taken as a file name, so -tw may stand anywhere in
            // the list.
            foreach (string a in args)
            {
                if (a == "-tw") trialWedge = true;
                else files.Add(a);
            }
            // Exactly one or two files are accepted: the project and, optionally, where to save
            // it. Exit code 2 marks bad usage, kept apart from 1 for load or design failures.
            if (files.Count < 1 || files.Count > 2)
            {
                Console.Error.WriteLine("usage: WallDesign.exe [-tw] PROJECT [OUTPUT]");
                return 2;
            }
            string project = files[0];
            ProjectObjectToSerialize proj;
            try
            {
                // Vendor data is read from a data folder beside the executable, not from the
                // working directory.
                proj = Load(project, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Cannot load " + project + ": " + e.Message);
                return 1;
            }
            // With -tw a log is opened as PROJECT.tw beside the project and held in GlobalVar.sw.
            // The finally block below closes it whether the run succeeds or throws.
            if (trialWedge) GlobalVar.sw = new StreamWriter(project + ".tw");
            try
            {
                foreach (cSection s in proj.Sections)
                {
                    if (s.Deleted) continue;
                    // Every section takes the same -tw setting.
                    s.TrialWdge = trialWedge;
                    // Design's result feeds Stability, and LogSpiral then reads the wall that
                    // Design placed in section.TheWall.
                    Stability(s, Design(s, Console.Out), Console.Out);
                    LogSpiral(s, Console.Out);
                }
                // The output file is written only after every section has gone through. A thrown
                // error skips the save and returns 1.
                if (files.Count == 2) new P1_Serializer().SerializeObject(files[1], proj);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Design failed: " + e.Message);
                return 1;
            }
            finally
            {
                // GlobalVar.sw is static, so it is closed and cleared on every way out of the run,
                // including the error return.
                if (GlobalVar.sw != null) GlobalVar.sw.Close();
                GlobalVar.sw = null;
            }
            return 0;
        }

        /// <summary>
        /// Loads every vendor data file in dataDir and the project (text or binary), sets the units
        /// from the project and fills GlobalVar with the catalogues and the project's choices.
        /// </summary>
        public static ProjectObjectToSerialize Load(string projectFile, string dataDir)
        {
            // Invariant culture makes numbers parse and print with a dot, whatever the machine's
            // locale. It is set before any file is read.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            if (!File.Exists(projectFile)) throw new FileNotFoundException("no such file", projectFile);
            cSaveItems items = Read(projectFile);
            // Util.EngUnits is set from the project's Project item before proj.LoadObjectData
            // runs, so anything converted while the project loads uses the project's units.
            Util.EngUnits = items.GetObjectItems("Project").GetValue("EngUnits", true);
            ProjectObjectToSerialize proj = new ProjectObjectToSerialize();
            proj.LoadObjectData(items);

            GlobalVar.defaultPath = dataDir;
            // Every catalogue list is made new, so a second Load replaces the first one's
            // catalogues rather than adding to them.
            GlobalVar.AllVendors = new List<Vendor>();
            GlobalVar.AllBlocks = new List<cBlockRec>();
            GlobalVar.AllGrids = new List<cGridRec>();
            GlobalVar.AllGridsAvailable = new List<cGridRec>();
            GlobalVar.AllConnections = new List<cConnectionRec>();
            GlobalVar.AllShear = new List<cShearRec>();
            // Each *.dat file adds one vendor and appends its units, grids, connections and shear
            // records. AllGridsAvailable starts out with the same grids as AllGrids.
            foreach (string f in Directory.GetFiles(dataDir, "*.dat"))
            {
                DataObjectToSerialize data = new DataObjectToSerialize();
                data.LoadObjectData(Read(f));
                GlobalVar.AllVendors.Add(data._vendor);
                GlobalVar.AllBlocks.AddRange(data._block);
                GlobalVar.AllGrids.AddRange(data._grid);
                GlobalVar.AllGridsAvailable.AddRange(data._grid);
                GlobalVar.AllConnections.AddRange(data._connrec);
                GlobalVar.AllShear.AddRange(data._shearrec);
            }

            // BlocksAvailable is the project's own list, while AllBlocksAvailable is a separate
            // list holding the same units. Adding to or removing from one leaves the other as it
            // was.
            GlobalVar.BlocksAvailable = proj._block;
            GlobalVar.AllBlocksAvailable = new List<cBlockRec>(proj._block);
            // Units are sorted by the first letter of Blktype. A unit whose type starts with any
            // other letter lands in none of these four lists.
            GlobalVar.FaceBlocks = proj._block.FindAll(b => b.Blktype.StartsWith("F"));
            GlobalVar.CapBlocks = proj._block.FindAll(b => b.Blktype.StartsWith("C"));
            GlobalVar.TrunkBlocks = proj._block.FindAll(b => b.Blktype.StartsWith("T"));
            GlobalVar.AnchorBlocks = proj._block.FindAll(b => b.Blktype.StartsWith("A"));
            // The filters above run fine on an empty list; this check guards the lookup below,
            // which reads proj._block[0].
            if (proj._block.Count == 0) throw new InvalidDataException("the project names no units");
            // The unit vendor is the loaded vendor whose CompanyName matches that of the first
            // project unit. A name with no loaded data file is an error here rather than a null
            // vendor later.
            GlobalVar.BlockVendor = GlobalVar.AllVendors.Find(v => v.CompanyName == proj._block[0].vVendor.CompanyName);
            if (GlobalVar.BlockVendor == null) throw new InvalidDataException("no data for unit vendor " + proj._block[0].vVendor.CompanyName);

            // Never saved: a leveling pad of crushed stone takes the full 40° interaction, and the
            // calculation is always run, not taken from a manual entry.
            GlobalVar.Preferences = proj.Preferences;
            // These overwrite whatever the project saved for the two preferences.
            GlobalVar.Preferences.LevelingPadInteraction = 1.0;
            GlobalVar.Preferences.ManualReCalc = false;
            GlobalVar.BaseFriction = proj.Preferences.BaseFriction;
            // Unit weight of water: 62.4 in English units, 9.81 in SI.
            GlobalVar.GammaWater = Util.EngUnits ? 62.4 : 9.81;
            // A fixed specific gravity, not read from the project.
            GlobalVar.SpecificGravity = 2.65;
            GlobalVar.SoftwareVendor = proj.Preferences.SoftwareVendor;
            return proj;
        }

        /// <summary>
        /// Picks the loader from the first byte. A byte of 32 or more means text; anything lower
        /// means binary, and so does -1, which ReadByte returns for an empty file.
        /// </summary>
        private static cSaveItems Read(string file)
        {
            cSaveItems items = new cSaveItems();
            int first;
            // The stream is closed again before loading, so the loader opens the file on its own.
            using (FileStream fs = File.OpenRead(file)) first = fs.ReadByte();
            bool ok = first >= 32 ? items.LoadTextFile(file) : items.LoadBinaryFile(file);
            // A failed load and a load that yields no items are both errors, so the caller never
            // gets an empty item set.
            if (!ok || items.Count() == 0) throw new InvalidDataException(file + " is not a readable project or data file");
            return items;
        }

        /// <summary>
        /// Rebuilds a runnable wall from the loaded section, designs it (no rows saved) or checks its
        /// saved layout, prints the results and returns the design object.
        /// </summary>
        public static cWallDesign Design(cSection section, TextWriter output)
        {
            // The loaded wall is not designed in place. A new cWallStructure built from the
            // section takes over the loaded wall's inputs one by one, and fields not copied here
            // are not carried over.
            cWallStructure loaded = section.TheWall;
            cWallStructure wall = new cWallStructure(section);
            wall.Geometry = loaded.Geometry;
            wall.InternalSoil = loaded.InternalSoil;
            wall.ExternalSoil = loaded.ExternalSoil;
            wall.FoundationSoil = loaded.FoundationSoil;
            wall.LevelingPadSoil = loaded.LevelingPadSoil;
            wall.LevelingPad = loaded.LevelingPad;
            wall.IFoS = loaded.IFoS;
            wall.seisIFoS = loaded.seisIFoS;
            wall.Factors = loaded.Factors;
            wall.Seismic = loaded.Seismic;
            wall.WallBlocks = loaded.WallBlocks;
            wall.SoilBlocks = loaded.SoilBlocks;
            wall.Reinforcing = loaded.Reinforcing;
            // An empty block vendor name falls back to the vendor Load found for the project's
            // first unit.
            wall.BlkVendor = loaded.BlkVendor == "" ? GlobalVar.BlockVendor.CompanyName : loaded.BlkVendor;
            wall.GrdVendor = loaded.GrdVendor;
            // The new wall replaces the section's, and TheWalls starts empty, so Stability and
            // LogSpiral work on this wall.
            section.TheWall = wall;
            section.TheWalls = new List<cWallStructure>();

            GlobalVar.GridVendor = wall.GrdVendor;
            GlobalVar.GridsAvailable = new List<cReinforcing>();
            // Only grids whose vendor matches the wall's grid vendor become available. Each is
            // wrapped in a new cReinforcing, whose factors are then picked from the record's
            // arrays.
            foreach (cGridRec g in GlobalVar.AllGrids)
                if (g.vVendor.CompanyName == wall.GrdVendor)
                {
                    // durability factor by method (NCMA, AASHTO); damage and interaction for sand
                    cReinforcing r = new cReinforcing(g);
                    // RFd index 0 serves NCMA 2009 and index 1 serves every other method. For
                    // example, an AASHTO LRFD section reads RFd[1].
                    r.RF_d = g.RFd[section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed ? 0 : 1];
                    // Index 1 is used for these three whatever the design method.
                    r.RF_id = g.RFid[1];
                    r.Ci = g.Ci_idx[1];
                    r.Cd = g.Cd_idx[1];
                    GlobalVar.GridsAvailable.Add(r);
                }
            GlobalVar.LevelingPad = wall.LevelingPadSoil.LevelingPad;
            GlobalVar.VertInterface = section.VertInterface;
            GlobalVar.ForceReinforcing = section.ForceReinforcing;
            GlobalVar.CrushedStone = section.CrushedStone;

            TDesignMethod method = section.DesignMethod;
            // A section with no saved rows is designed from scratch; one with rows is checked as
            // laid out.
            TCalcMode mode = wall.WallBlocks.Count == 0 ? TCalcMode.cmNewCalc : TCalcMode.cmReCalc;
            // reinforced is always true for a new design. For a check it is true only when the
            // saved wall has grids, so saved NCMA rows with zero grids give cGravityDesign.
            cWallDesign design = NewDesign(section, mode == TCalcMode.cmNewCalc || wall.Reinforcing.Count > 0);
            design.Layout(mode);
            // DesignMethod is kept before Layout and written back after it, so the method printed
            // and stored is the one the section asked for.
            section.DesignMethod = method;
            Print(section, method, mode, output);
            return design;
        }

        private static cWallDesign NewDesign(cSection section, bool reinforced)
        {
            switch (section.DesignMethod)
            {
                // a new design tries the gravity wall first; a saved layout without grids is a gravity wall
                case TDesignMethod.NCMA_09_3rd_Ed: return reinforced ? new NCMA09(section) : new cGravityDesign(section);
                case TDesignMethod.AASHTO_2002: return reinforced ? new AASHTO96(section) : new cGravityAASHTO96(section);
                case TDesignMethod.AASHTO_LRFD: return reinforced ? new AASHTOLRFD(section) : new cGravityLRFDDesign(section);
                case TDesignMethod.AASHTO_LRFD_2012: return reinforced ? new AASHTOLRFD2012(section) : new cGravityLRFD2012Design(section);
                // CSA S6 and AS 4678 get their gravity class here whatever the reinforced flag.
                case TDesignMethod.CAN_CSA_S6: return new cGravityCSA2012Design(section);
                case TDesignMethod.AS_4678: return new cGravityAS_4678(section);
                // A method with no case here throws, and Main reports that as a failed design.
                default: throw new NotSupportedException("no design for method " + section.DesignMethod);
            }
        }

        private static void Print(cSection section, TDesignMethod method, TCalcMode mode, TextWriter output)
        {
            cWallStructure w = section.TheWall;
            // The wall type printed comes from GlobalVar.Gravity as it stands after Layout, not
            // from the class NewDesign chose.
            bool gravity = GlobalVar.Gravity;
            output.WriteLine("Section {0}: {1}, {2} wall, {3}", section.SectionName, method,
                gravity ? "gravity" : "reinforced", mode == TCalcMode.cmNewCalc ? "designed" : "checked");
            List<string> units = new List<string>();
            // Collects each distinct LongName of a row's first block, in row order. Rows with no
            // blocks are skipped.
            foreach (cRow r in w.WallBlocks)
                if (r.Blocks != null && r.Blocks.Count > 0 && !units.Contains(r.Blocks[0].LongName)) units.Add(r.Blocks[0].LongName);
            output.WriteLine("  rows {0} ({1}), height {2:F2}{3}", w.WallBlocks.Count, string.Join(", ", units), w.Geometry.Ht, Util.tLen);
            if (!gravity)
                foreach (cReinforcing g in w.Reinforcing)
                    output.WriteLine("  grid at {0,6:F2}  length {1,6:F2}  {2,-20} tension {3,8:F1}  pullout {4,8:F1}  connection {5,8:F1}",
                        g.Origin.Y, g.Lngth, g.Name, g.Tension, g.Pullout, g.Conn);
            // These four methods print capacity/demand ratios against 1.0; NCMA and AASHTO 2002
            // print factors of safety.
            bool lrfd = method == TDesignMethod.AASHTO_LRFD || method == TDesignMethod.AASHTO_LRFD_2012
                || method == TDesignMethod.CAN_CSA_S6 || method == TDesignMethod.AS_4678;
            // the LRFD checks hold the base of the units to the wall limit over a thick stone pad
            bool wallEcc = lrfd && w.LevelingPad != LevelingPdTypes.lpConcrete && w.Geometry.LPThickness >= GlobalVar.Preferences.LvlPadLimit;
            // The static checks are always requested; PrintFactors prints nothing when the
            // computed set is null.
            PrintFactors("", w.OFoS, w.IFoS, gravity, lrfd, wallEcc, false, output);
            // LRFD 2012, CSA and AS check the seismic case twice: with the dynamic thrust (Pae) and with the wall's inertia (Pir)
            if (w.Seismic.SeismicOn) PrintFactors("seismic ", w.seisOFoS, w.seisIFoS, gravity, lrfd, wallEcc, lrfd && method != TDesignMethod.AASHTO_LRFD, output);
        }

        /// <summary>
        /// Prints one line per check, comparing o, the computed values, with i, the required ones.
        /// When twoCases is set, the worse of the Pae and Pir results is taken.
        /// </summary>
        private static void PrintFactors(string label, cFactorsOfSafety o, cFactorsOfSafety i, bool gravity, bool lrfd, bool wallEcc, bool twoCases, TextWriter output)
        {
            // A null computed set prints nothing.
            if (o == null) return;
            if (lrfd)
            {
                // capacity/demand ratios of the strength limit states
                Factor(label + "sliding (CDR)", twoCases ? Math.Min(o.SlidingPaeFndn, o.SlidingPirFndn) : o.SlidingFndn, 1.0, true, output);
                // Without twoCases, bearing takes the smaller ratio of the S1a and S1b cases.
                Factor(label + "bearing (CDR)", twoCases ? Math.Min(o.BearingLRFD_Pae_S1a, o.BearingLRFD_Pir_S1a) : Math.Min(o.BearingLRFD_S1a, o.BearingLRFD_S1b), 1.0, true, output);
                // Eccentricity is an upper limit, so the larger value is checked and atLeast is
                // false. The limit is EccentricityWall when wallEcc holds.
                Factor(label + "eccentricity", twoCases ? Math.Max(o.Eccentricity_Pae_S1a, o.Eccentricity_Pir_S1a) : Math.Max(o.Eccentricity_S1a, o.Eccentricity_s1b),
                    wallEcc ? i.EccentricityWall : i.Eccentricity, false, output);
                // Returning here means the internal sliding and connection lines print only for
                // the factor-of-safety methods.
                return;
            }
            Factor(label + "sliding", o.Sliding, i.Sliding, true, output);
            // Gravity and reinforced walls keep separate overturning fields, and bearing has
            // separate required fields; sliding and eccentricity share one field each.
            if (gravity) Factor(label + "overturning", o.Gr_Overturning, i.Gr_Overturning, true, output);
            else Factor(label + "overturning", o.Overturning, i.Overturning, true, output);
            Factor(label + "bearing", o.Bearing, gravity ? i.Bearing_GR : i.Bearing, true, output);
            Factor(label + "eccentricity", o.Eccentricity, i.Eccentricity, false, output);
            // Internal sliding is held to the same required value as base sliding.
            if (!gravity) Factor(label + "internal sliding", o.SlidingRein, i.Sliding, true, output);
            // Connection prints only for the static case, whose label is empty.
            if (!gravity && label == "") Factor("connection", o.ConnPeak, i.ConnPeak, true, output);
        }

        /// <summary>
        /// Writes the check name, the computed value, the comparison sign and required value, and
        /// OK or NG.
        /// </summary>
        private static void Factor(string name, double computed, double required, bool atLeast, TextWriter output)
        {
            // A value exactly at the limit passes either way. The comparison uses unrounded
            // values, so 1.4996 prints as 1.500 yet is NG against a required 1.5.
            bool ok = atLeast ? computed >= required : computed <= required;
            output.WriteLine("  {0,-28} {1,8:F3}  required {2} {3,6:F3}  {4}", name, computed, atLeast ? ">=" : "<=", required, ok ? "OK" : "NG");
        }
    }
}

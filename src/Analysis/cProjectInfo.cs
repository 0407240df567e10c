/*
 * Keeps a retaining-wall project's descriptive fields and option flags, and moves them to and from
 * a cSaveItems key-value store. SaveObjectData writes each field under a fixed key, and
 * LoadObjectData reads the same keys back, using a default when a key is missing. Block names are
 * saved from the shared GlobalVar.BlocksAvailable list but loaded into this object's own Blocks
 * list, so the two lists meet only through the saved file. ActiveSection, FileName, SpecDelta,
 * OldGraphic and BaseFriction are kept in memory only and pass through neither method.
 */
using System.Collections.Generic;
using System;
using Serialize;
using MyUtilities;
using System.Drawing;

namespace Analysis
{
    public class cProjectInfo
    {
       private string project;
       public string Project
        {
            get { return project; }
            set { project = value; }
        }

       private DateTime date;
       public DateTime Date
        {
            get { return date; }
            set { date = value; }
        }

       private string siteLocation;
       public string SiteLocation
        {
            get { return siteLocation; }
            set { siteLocation = value; }
        }

       private string designer;
       public string Designer
        {
            get { return designer; }
            set { designer = value; }
        }

       private bool engUnits;
       public bool EngUnits
        {
            get { return engUnits; }
            set { engUnits = value; }
        }

        /// <summary>
        /// Filled by LoadObjectData with one name per saved block, in saved order; SaveObjectData
        /// never reads it.
        /// </summary>
        public List<string> Blocks = new List<string>();

       private int activeSection;
       public int ActiveSection
        {
            get { return activeSection; }
            set { activeSection = value; }
        }

       private string fileName;
       public string FileName
       {
           get { return  fileName; }
           set { fileName = value; }
       }

       private bool specDelta;
       public bool SpecDelta
       {
           get { return specDelta; }
           set { specDelta = value; }
       }
       private bool oldGraphic;
       public bool OldGraphic
       {
           get { return oldGraphic; }
           set { oldGraphic = value; }
       }

       private string owner;
       public string _Owner
       {
           get { return owner; }
           set { owner = value; }
       }

       private string siteDesigner;
       public string SiteDesigner
       {
           get { return siteDesigner; }
           set { siteDesigner = value; }
       }
       private string client;
       public string Client
       {
           get { return client; }
           set { client = value; }
       }

       /// <summary>
       /// Only Date gets a value, today's date with no time part; every string stays null and
       /// WallNo stays unset.
       /// </summary>
       public cProjectInfo()
       {
           Date = DateTime.Today;
       }
       private bool baseFriction;
       public bool BaseFriction
       {
            get { return baseFriction; }
            set { baseFriction = value; }
        }

        public cProjectInfo(string vproj, DateTime vdate, string vloc, string vdesgn)
        {
            Project = vproj;
            Date = vdate;
            SiteLocation = vloc;
            Designer = vdesgn;
            ActiveSection = 0;
            // New projects start at wall 1, whereas a file with no WallNo key loads an empty
            // string instead.
            WallNo = "1";
        }
       private string brarivoWallVersion;
       /// <summary>
       /// Saved under the key BRARIVOVersion; a file without that key loads as "0.0".
       /// </summary>
       public string BRARIVOWallVersion                    
       {
           get { return brarivoWallVersion; }
           set { brarivoWallVersion = value; }
       }
       private string wallNo;
       public string WallNo
       {
           get { return wallNo; }
           set { wallNo = value; }
       }

       private PointF wallLocation;
       public PointF WallLocation
       {
           get { return wallLocation; }
           set { wallLocation = value; }
       }
       private bool designForSlopes;
       public bool DesignForSlopes
       {
           get { return designForSlopes; }
           set { designForSlopes = value; }
       }

       private bool topOfWallControls;
       public bool TopOfWallControls
       {
           get { return topOfWallControls; }
           set { topOfWallControls = value; }
       }
        // Class constructor for loading file
        public cProjectInfo(cSaveItems items)
        {
            // Every field comes from the store or from LoadObjectData's defaults; with a null
            // store, every field keeps its type default, so Date is DateTime.MinValue rather than
            // today.
            LoadObjectData(items);
        }
        // Loads class data
        public void LoadObjectData(cSaveItems items)
        {
            // A null store is ignored, and the object is left unchanged.
            if (items != null)
            {
                Project = items.GetValue("Project","");
                Date = items.GetValue("Date", DateTime.Today);
                SiteLocation = items.GetValue("SiteLocation", "");
                Designer = items.GetValue("Designer", "");
                // A missing key means English units, just as the two slope and top-of-wall flags
                // below default to true.
                EngUnits = items.GetValue("EngUnits", true);
                Client = items.GetValue("Client", "");
                // The key is "Owner" while the property is _Owner; each key here must match the
                // one SaveObjectData writes.
                _Owner = items.GetValue("Owner", "");
                SiteDesigner = items.GetValue("SiteDesigner", "");
                BRARIVOWallVersion = items.GetValue("BRARIVOVersion", "0.0");
                // Read as a short to match the type SaveObjectData writes; a file with no count
                // loads zero blocks.
                short blockCount = items.GetValue("blockCount_", (short)0);
                for (int n = 0; n < blockCount; n++)   // will be empty if not there
                {
                    string tmp = "block_" + n.ToString();
                    string s = items.GetValue(tmp, "");
                    // Names are appended without clearing Blocks first, so a second load into the
                    // same object keeps the earlier names as well. A missing block_n key adds an
                    // empty string, so every position still lines up with its n.
                    Blocks.Add(s);
                }
                WallNo = items.GetValue("WallNo", "");
                WallLocation = items.GetValue("WallLocation", new PointF(0f, 0f));
                DesignForSlopes = items.GetValue("DesignForSlopes", true);
                TopOfWallControls = items.GetValue("TopOfWallControls", true);
            }
        }
        // Exports class data
        public void SaveObjectData(cSaveItems items)
        {
            if (items != null)
            {
                items.AddValue("Project", Project);
                items.AddValue("Date", Date);
                items.AddValue("SiteLocation", SiteLocation);
                items.AddValue("Designer", Designer);
                items.AddValue("EngUnits", EngUnits);
                items.AddValue("Client", Client);
                items.AddValue("Owner", _Owner);
                items.AddValue("SiteDesigner", SiteDesigner);
                items.AddValue("BRARIVOVersion", BRARIVOWallVersion);
                // The count and names come from GlobalVar.BlocksAvailable, not from Blocks, so the
                // file records the blocks available at the moment of saving.
                items.AddValue("blockCount_", (short)GlobalVar.BlocksAvailable.Count);
                for (int n = 0; n < GlobalVar.BlocksAvailable.Count; n++)
                {
                    string tmp = "";
                    // Keys run from block_0 to block_(count-1); for example, with three blocks the
                    // loader later asks for block_0, block_1 and block_2.
                    tmp = "block_" + n.ToString();
                    if (GlobalVar.BlockVendor.CompanyName.Length > 5 && GlobalVar.BlockVendor.CompanyName == "ReCon")
                    {
                        // Uses the global Util.EngUnits setting, not this object's EngUnits, to
                        // choose between Name and MetricName.
                        if (Util.EngUnits)
                            items.AddValue(tmp, GlobalVar.BlocksAvailable[n].Name);
                        else
                            items.AddValue(tmp, GlobalVar.BlocksAvailable[n].MetricName);
                    }
                    else
                        items.AddValue(tmp, GlobalVar.BlocksAvailable[n].LongName);
                }
                items.AddValue("WallNo", WallNo);
                // Stored as a PointF and read back with (0, 0) as its default.
                items.AddValue("WallLocation", WallLocation);
                items.AddValue("DesignForSlopes", DesignForSlopes);
                items.AddValue("TopOfWallControls", TopOfWallControls);
            }
        }

    }
}

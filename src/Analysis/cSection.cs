/*
 * Holds one wall section of a design: its name, design method, block list, grid choices, wall
 * structure and a set of analysis switches, and saves or restores them through
 * Serialize.cSaveItems. A section is made from a name, from an existing section to copy, or from a
 * saved item set. The name and copy constructors give the section its own cWallStructure and pass
 * this section to it. SaveObjectData and LoadObjectData use the same key names, so a key renamed
 * in one must be renamed in the other. cSections is a plain list of these sections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Analysis;
using System.Windows.Forms;


namespace Analysis
{
    /// <summary>
    /// The fields below are reached only through the same-named properties, which neither check
    /// values nor link fields to each other, so any value set is kept as given.
    /// </summary>
    public class cSection
    {
        private bool ncmaVForceZero;
        private bool ncmaVForceActive;
        private bool ncmaVForceBeta;
        private bool multiDepth;
        private string sectionName;
        private TDesignMethod designMethod;
        private List<string> blockList;
        private cWallStructure theWall;
        private List<cWallStructure> theWalls;
        private bool bousinesq;
        private bool bousRigid;
        private double width;
        private string primaryGrid;
        private string secondaryGrid;
        private string thirdGrid;
        private cSlopeStructure theSlope;
        private cSlopeDesign theSlopeDesign;
        private bool forceReinforcing;
        private bool deleted;
        private bool crushedStone;
        private double crushedStoneAngle;
        private bool printTrialWedge;
        private bool zeroDelta;
        private bool vertInterface;
        private bool trialWedge;
        private bool engUnits;



        public bool NCMAVForce_zero
        {
            get { return ncmaVForceZero; }
            set { ncmaVForceZero = value; }
        }

        public bool NCMAVForce_active
        {
            get { return ncmaVForceActive; }
            set { ncmaVForceActive = value; }
        }

        public bool NCMAVForce_Beta
        {
            get { return ncmaVForceBeta; }
            set { ncmaVForceBeta = value; }
        }

        public bool MultiDepth
        {
            get { return multiDepth; }
            set { multiDepth = value; }
        }

        public string SectionName
        {
            get { return sectionName; }
            set { sectionName = value; }
        }

        public TDesignMethod DesignMethod
        {
            get { return designMethod; }
            set { designMethod = value; }
        }

        public List<string> BlockList
        {
            get { return blockList; }
            set { blockList = value; }
        }

        public cWallStructure TheWall
        {
            get { return theWall; }
            set { theWall = value; }
        }

        public List<cWallStructure> TheWalls
        {
            get { return theWalls; }
            set { theWalls = value; }
        }

        public bool Bousinesq
        {
            get { return bousinesq; }
            set { bousinesq = value; }
        }

        public bool BousRigid
        {
            get { return bousRigid; }
            set { bousRigid = value; }
        }

        public double Width
        {
            get { return width; }
            set { width = value; }
        }

        public string PrimaryGrid
        {
            get { return primaryGrid; }
            set { primaryGrid = value; }
        }

        public string SecondaryGrid
        {
            get { return secondaryGrid; }
            set { secondaryGrid = value; }
        }

        public string ThirdGrid
        {
            get { return thirdGrid; }
            set { thirdGrid = value; }
        }

        public cSlopeStructure TheSlope
        {
            get { return theSlope; }
            set { theSlope = value; }
        }

        public cSlopeDesign TheSlopeDesign
        {
            get { return theSlopeDesign; }
            set { theSlopeDesign = value; }
        }

        public bool ForceReinforcing
        {
            get { return forceReinforcing; }
            set { forceReinforcing = value; }
        }

        public bool Deleted
        {
            get { return deleted; }
            set { deleted = value; }
        }

        public bool CrushedStone
        {
            get { return crushedStone; }
            set { crushedStone = value; }
        }

        public double CrushedStoneAngle
        {
            get { return crushedStoneAngle; }
            set { crushedStoneAngle = value; }
        }

        public bool PrintTrialWedge
        {
            get { return printTrialWedge; }
            set { printTrialWedge = value; }
        }

        public bool ZeroDelta
        {
            get { return zeroDelta; }
            set { zeroDelta = value; }
        }


        public bool VertInterface
        {
            get { return vertInterface; }
            set { vertInterface = value; }
        }

        public bool TrialWdge
        {
            get { return trialWedge; }
            set { trialWedge = value; }
        }

        public bool EngUnits
        {
            get { return engUnits; }
            set { engUnits = value; }
        }


        public cSection()
        {

        }

        /// <summary>
        /// Raw image bytes kept with the section; SaveObjectData and LoadObjectData below neither
        /// write nor read them, so they are null on a section built from items.
        /// </summary>
        public byte[] image;
        public byte[] image_global;

        /// <summary>
        /// Starts a new section: the wall is created with this section passed in, the method is
        /// None until one is chosen, and EngUnits takes the global MyUtilities.Util.EngUnits value
        /// at creation time.
        /// </summary>
        public cSection(string vname)
        {
            SectionName = vname;
            TheWall = new cWallStructure(this);
            DesignMethod = TDesignMethod.None;
            EngUnits = MyUtilities.Util.EngUnits;
        }

        // To new copy of vsection
        public cSection(string vname, cSection vsection)
        {
            // The copy gets the new name and its own cWallStructure instance built from the source
            // wall with this section passed in. EngUnits comes from the global setting, not from
            // vsection, and only the fields assigned below take their values from vsection.
            SectionName = vname;
            DesignMethod = vsection.DesignMethod;
            TheWall = new cWallStructure(this, vsection.TheWall);
            Bousinesq = vsection.Bousinesq;
            EngUnits = MyUtilities.Util.EngUnits;
            CrushedStone = vsection.CrushedStone; CrushedStoneAngle = vsection.CrushedStoneAngle;
            VertInterface = vsection.VertInterface;
            NCMAVForce_active = vsection.NCMAVForce_active; NCMAVForce_zero = vsection.NCMAVForce_zero;
            PrimaryGrid = vsection.PrimaryGrid;  SecondaryGrid = vsection.SecondaryGrid; ThirdGrid = vsection.ThirdGrid;
        }


        public cSection(string vname, double vbegin, double vend, double velev)
        {
            // Sets up the section exactly as the name-only constructor does.
            SectionName = vname;
            TheWall = new cWallStructure(this);
            DesignMethod = TDesignMethod.None;
            EngUnits = MyUtilities.Util.EngUnits;
        }



        public virtual void SetDeleted()
        {
            // Only sets the flag: the section stays in any list that holds it, and subclasses may
            // override this to do more.
            Deleted = true;
        }

        public cSection(Serialize.cSaveItems items)
        {
            // With null items every field keeps its default value: null name, zero width and no
            // wall.
            LoadObjectData(items);
        }

        public virtual void LoadObjectData(Serialize.cSaveItems items)
        {
            string svalue;

            // A null item set leaves the object as it is instead of throwing.
            if (items != null)
            {
                SectionName = items.GetValue("SectionName", "");
                // When no method was saved the section gets AASHTO_LRFD, not the None given to new
                // sections; Enum.Parse throws ArgumentException if the stored text names no
                // TDesignMethod member, so renaming an enum member breaks older saves.
                svalue = items.GetEnumValue("DesignMethod", TDesignMethod.AASHTO_LRFD.ToString());
                DesignMethod = (TDesignMethod)Enum.Parse(typeof(TDesignMethod), svalue);

                // The list is always replaced, and its length comes from the "BlockList" count
                // key: a count of 2 reads BlockList_0 and BlockList_1, each an empty string if
                // missing.
                BlockList = new List<string>();
                long n = items.GetValue("BlockList", 0);
                for (int i = 0; i < n; i++)
                {
                   svalue = items.GetValue("BlockList_" + Convert.ToString(i), "");
                   BlockList.Add(svalue);
                }
                Bousinesq = items.GetValue("Bousinesq", false);
                Width = items.GetValue("Width", 1.0);
                PrimaryGrid = items.GetValue("Primary", "");
                SecondaryGrid = items.GetValue("Second", "");
                ThirdGrid = items.GetValue("Third", "");

                // The wall is rebuilt from its own nested item set saved under "TheWall".
                TheWall = new cWallStructure(items.GetObjectItems("TheWall"));
                CrushedStoneAngle = items.GetValue("CrushedStone", 0.0);
                ZeroDelta = items.GetValue("ZeroDelta", false);
                VertInterface = items.GetValue("VertInterface", false);
                EngUnits = items.GetValue("EngUnits", true);
                // When these keys are absent, the NCMA vertical force is ignored and not included.
                NCMAVForce_zero = items.GetValue("NCMAIgnoreVForce", true);
                NCMAVForce_active = items.GetValue("NCMAIncludeVForce", false);
                NCMAVForce_Beta = items.GetValue("NCMAVForce_Beta", false);
            }
        }

        public virtual void SaveObjectData(Serialize.cSaveItems items)
        {
           // Writes the keys LoadObjectData reads; BlockList and TheWall must not be null here or
           // this throws NullReferenceException.
           items.AddValue("SectionName", SectionName);
           items.AddEnumValue("DesignMethod", DesignMethod.ToString());
           // The count goes first so the loader knows how many BlockList_i entries to read back.
           items.AddValue("BlockList", BlockList.Count);
           for (int i = 0; i < BlockList.Count; i++)
              items.AddValue("BlockList_" + Convert.ToString(i), BlockList[i]);
           items.AddValue("Bousinesq", Bousinesq);
           items.AddValue("Width", Width);
           items.AddValue("Primary", PrimaryGrid);
           items.AddValue("Second", SecondaryGrid);
           items.AddValue("Third", ThirdGrid);

           // The wall writes into a child item set created under "TheWall", which LoadObjectData
           // later passes to the cWallStructure constructor.
           TheWall.SaveObjectData(items.AddObject("TheWall"));
           items.AddValue("CrushedStone", CrushedStoneAngle);
           items.AddValue("ZeroDelta", ZeroDelta);
           items.AddValue("VertInterface", VertInterface);
           items.AddValue("CrushedStoneAngle", CrushedStoneAngle);
           items.AddValue("EngUnits", EngUnits);
           items.AddValue("NCMAIgnoreVForce", NCMAVForce_zero);
           items.AddValue("NCMAIncludeVForce", NCMAVForce_active);
           items.AddValue("NCMAVForce_Beta", NCMAVForce_Beta);
        }
    }

    /// <summary>
    /// A List of sections that adds nothing beyond the three usual List constructors.
    /// </summary>
    public class cSections: List<cSection>
    {
        public cSections()
        {

        }
        public cSections(int capacity)
            :base(capacity)
        {

        }

        public cSections(IEnumerable<cSection> steps)
            : base(steps)
        {

        }

    }

}

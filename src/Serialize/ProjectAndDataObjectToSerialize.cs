/*
 * Reads and writes two kinds of saved data through cSaveItems: a project (preferences, project
 * info, wall blocks and sections) and a vendor data file (a vendor record with either block,
 * connection and shear records, or grid records). Each list is stored as a count entry followed by
 * child objects keyed by a prefix and a zero-based index, and LoadObjectData walks the same keys
 * that SaveObjectData wrote. The project's blocks are saved from GlobalVar.BlocksAvailable but
 * loaded into _block, so a round trip depends on that global holding the blocks to keep.
 */
using System;
using System.Collections.Generic;
using Analysis;

namespace Serialize {
    public class ProjectObjectToSerialize : P1_ObjectToSerialize{
        public Vendor              _vendor;
        public List<cSection>      Sections    = new List<cSection>();
        public List<cWallBlocks>   _block      = new List<cWallBlocks>();
        public List<cConnectionRec> _connrec     = new List<cConnectionRec>();
        public List<cGridRec>      _grid       = new List<cGridRec>();
        public List<cShearRec>      _shearrec     = new List<cShearRec>();
        
        private cPreferences preferences;
        public cPreferences Preferences
        {
            get { return preferences; }
            set { preferences = value; }
        }

        private cProjectInfo project;
        public cProjectInfo Project
        {
            get { return project; }
            set { project = value; }
        }

        /// <summary>
        /// Block and ConnRec have backing fields of their own. LoadObjectData fills _block, not
        /// Block, and neither property is read or written by loading or saving here.
        /// </summary>
        private List<cWallBlocks> block;
        public List<cWallBlocks> Block
        {
            get { return block; }
            set { block = value; }
        }

        private List<cConnectionRec> connrec;
        public List<cConnectionRec> ConnRec
        {
            get { return connrec; }
            set { connrec = value; }
        }

        public ProjectObjectToSerialize () : base() {
        }

        public override void LoadObjectData(cSaveItems items) {
            Preferences = new cPreferences(items.GetObjectItems("Preferences"));
            Project = new cProjectInfo(items.GetObjectItems("Project"));

            // The count is read as Int16 to match the short that SaveObjectData writes. The keys
            // then run from block_0 to block_{n-1}, the same order the save loop used.
            Int16 numBlocks = items.GetValue("NumOfBlocks", (Int16)0);

            for (int i = 0; i < numBlocks; i++) {
                String blockID = "block_" + i; 
                cWallBlocks wb = new cWallBlocks(items.GetObjectItems(blockID));
                _block.Add(wb);
            }

            Int16 numSections = items.GetValue("NumOfSections", (Int16)0);

            for (int i = 0; i < numSections; i++) {
                String sectionID = "Section_" + i;
                cSection s = new cSection(items.GetObjectItems(sectionID));
                Sections.Add(s);
            }
        }

        /// <summary>
        /// Preferences and Project must be set, by LoadObjectData or by the caller, before saving,
        /// because both are dereferenced without a null check.
        /// </summary>
        public override void SaveObjectData(cSaveItems items) {
            Preferences.SaveObjectData(items.AddObject("Preferences"));
            Project.SaveObjectData(items.AddObject("Project"));
            
            int j = 0;
            string Key = "";

            // When GlobalVar.BlocksAvailable is null, neither NumOfBlocks nor any block entry is
            // written.
            if (GlobalVar.BlocksAvailable != null) {

                items.AddValue("NumOfBlocks", (short)GlobalVar.BlocksAvailable.Count);

                j = 0;
                foreach (cWallBlocks wb in GlobalVar.BlocksAvailable) {
                    Key = "";
                    Key = "block_" + j;
                    wb.SaveObjectData(items.AddObject(Key));
                    j++;
                }
            }

            // Deleted sections are left out and the kept ones are renumbered without gaps, so the
            // loader's loop from 0 to count−1 finds each key. With Deleted flags false, true,
            // false, the count is 2 and the keys are Section_0 and Section_1.
            int sectionCount = 0;
            foreach (cSection s in Sections) {
                if (s.Deleted == false) sectionCount++;
            }
            items.AddValue("NumOfSections", (short)sectionCount);

            j = 0;
            foreach (cSection s in Sections) {
                Key = "";
                if (s.Deleted == false) {
                    Key = "Section_" + j;
                    s.SaveObjectData(items.AddObject(Key));
                    j++;
                }
            }
        }
    }

    public class DataObjectToSerialize : P1_ObjectToSerialize {
        /// <summary>
        /// Starts as a new Vendor, so SaveObjectData can run on an instance that was never loaded.
        /// </summary>
        public Vendor              _vendor     = new Vendor();
        public List<cBlockRec>     _block      = new List<cBlockRec>();
        public List<cGridRec>      _grid       = new List<cGridRec>();
        public List<cConnectionRec> _connrec     = new List<cConnectionRec>();
        public List<cShearRec>      _shearrec     = new List<cShearRec>();
        
        public DataObjectToSerialize () : base() {}

        public override void LoadObjectData(cSaveItems items) {
            _vendor = new Vendor(items.GetObjectItems("Vendor_"));

            // VendorType 'B' selects the block, connection and shear lists. Any other type uses
            // only the grid list, and the lists of the other branch are neither read here nor
            // written by SaveObjectData.
            if (_vendor.VendorType == 'B') {
                Int16 blockCount = items.GetValue("blockCount_", (Int16)0);
                for (int i = 0; i < blockCount; i++) {
                    String blockID = "block_" + i;
                    cBlockRec rec = new cBlockRec(items.GetObjectItems(blockID));
                    _block.Add(rec);
                }

                Int16 connrecCount = items.GetValue("connrecCount_", (Int16)0);
                for (int i = 0; i < connrecCount; i++) {
                    String blockID = "connrec_" + i;
                    cConnectionRec rec = new cConnectionRec(items.GetObjectItems(blockID));
                    _connrec.Add(rec);
                }

                // The count key is shearCount_ while the records are keyed shearrec_i.
                // SaveObjectData uses the same pair, so the two names must change together.
                Int16 shearrecCount = items.GetValue("shearCount_", (Int16)0);
                for (int i = 0; i < shearrecCount; i++) {
                    String blockID = "shearrec_" + i;
                    cShearRec rec = new cShearRec(items.GetObjectItems(blockID));
                    _shearrec.Add(rec);
                }

            } else {
                Int16 gridCount = items.GetValue("gridCount_", (Int16)0);
                for (int i = 0; i < gridCount; i++) {
                    String block_ID = "grid_" + i;
                    cGridRec rec = new cGridRec(items.GetObjectItems(block_ID));
                    _grid.Add(rec);
                }
            }
        }


        public override void SaveObjectData(cSaveItems items) {
            _vendor.SaveObjectData(items.AddObject("Vendor_"));
            string key;
            // Mirrors LoadObjectData key for key and in the same order. Counts are cast to Int16,
            // so a list longer than 32767 would write a wrapped count.
            if (_vendor.VendorType == 'B') {
                items.AddValue("blockCount_", (Int16)_block.Count);
                for (int i = 0; i < _block.Count; i++) {
                    key = "";
                    key = "block_" + i;
                    _block[i].SaveObjectData(items.AddObject(key));
                }

                items.AddValue("connrecCount_", (Int16)_connrec.Count);
                for (int i = 0; i < _connrec.Count; i++) {
                    key = "";
                    key = "connrec_" + i;
                    _connrec[i].SaveObjectData(items.AddObject(key));
                }

                items.AddValue("shearCount_", (Int16)_shearrec.Count);
                for (int i = 0; i < _shearrec.Count; i++) {
                    key = "";
                    key = "shearrec_" + i;
                    _shearrec[i].SaveObjectData(items.AddObject(key));
                }
            } else {
                items.AddValue("gridCount_", (Int16)_grid.Count);
                for (int i = 0; i < _grid.Count; i++) {
                    key = "";
                    key = "grid_" + i;
                    _grid[i].SaveObjectData(items.AddObject(key));
                }
            }
        }
    }
}

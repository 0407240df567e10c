/*
 * Holds one reinforcement grid type's catalog values: an ID, a name kept at a fixed width,
 * strength values stored through unit conversion extensions, reduction factors and coefficients in
 * fixed-length arrays, and a vendor. Instances are built from explicit values, copied from another
 * record, or read from a Serialize.cSaveItems collection. SaveObjectData writes them back under
 * the same keys LoadObjectData reads. Both serialization methods use the backing fields directly,
 * so stored strength numbers are the converted field values, while the public properties apply the
 * conversions on every get and set.
 */
using System;
using System.Windows.Forms;
using MyUtilities;

namespace Analysis
{
    public class cGridRec
  {
      /// <summary>
      /// Array lengths are fixed by use: two, three, four and four entries. Every copy routine
      /// indexes up to those bounds, so any array assigned through a setter must be at least that
      /// long.
      /// </summary>
      private double[] rfd = new double[2];
      private double[] rfid = new double[3];
      private double[] ci_idx = new double[4];
      private double[] cd_idx = new double[4];

      private DateTime _modified;
      public DateTime Modified { get { return _modified; } set { _modified = value; } }

      private int _gridid;
      public int GridID { get { return _gridid; } set { _gridid = value; } }

      private string name;
      public string Name
      {
          // Removes the pad spaces the setter adds, so a name stored as "Grid" plus 15 spaces
          // reads back as "Grid".
          get { return name.TrimEnd(); }

          set
          {
              // Every stored name is exactly 19 characters. "Grid" (4) is padded to 20 and cut to
              // 19. A 23-character value keeps its first 19. A null value throws on its Length.
              if (value.Length < 19)
              {
                  for (int i = value.Length; i < 20; i++)
                  { value += " "; }                  
              }
              name = value.Substring(0, 19);            
          }
      }

      private double tult_m;
      /// <summary>
      /// The field holds kNm() of the assigned value, and the getter returns kNm_ppf() of the
      /// field. LTDS, TAllow and STAllow below follow the same pattern; code that needs the stored
      /// form reads the field itself.
      /// </summary>
      public double Tult_M { get { return tult_m.kNm_ppf(); } set { tult_m = value.kNm(); } }

      private double _rfcr;
      public double RFcr { get { return _rfcr; } set { _rfcr = value; } }
      /// <summary>
      /// These setters replace the whole array reference, so the record then shares that array with
      /// whoever supplied it, and element writes through either reference affect both.
      /// </summary>
      public double[] RFd { get { return rfd; } set { rfd = value; } }
      public double[] RFid { get { return rfid; } set { rfid = value; } }
      public double[] Ci_idx { get { return ci_idx; } set { ci_idx = value; } }
      public double[] Cd_idx { get { return cd_idx; } set { cd_idx = value; } }

      private Vendor _vendor;
      public Vendor vVendor { get { return _vendor; } set { _vendor = value; } }

      private double ltds;
      public double LTDS { get { return ltds.kNm_ppf(); } set { ltds = value.kNm(); } }

      private double tallow;
      public double TAllow { get { return tallow.kNm_ppf(); } set { tallow = value.kNm(); } }

      private double stallow;
      public double STAllow { get { return stallow.kNm_ppf(); } set { stallow = value.kNm(); } }

      private double _d;
      public double ConnCreep { get { return _d; } set { _d = value; } }

      private double _alpha;
      public double Alpha { get { return _alpha; } set { _alpha = value; } }

      public cGridRec() { }

      /// <summary>
      /// Array elements are copied into this record's own arrays rather than sharing vdata's.
      /// Tult_M passes through the getter and setter conversions, while ltds, tallow and stallow
      /// are copied field to field unconverted. The vendor reference is shared.
      /// </summary>
      public cGridRec(cGridRec vdata)
      {
          Modified = vdata.Modified;
          GridID = vdata.GridID;
          Name = vdata.Name;
          Tult_M = vdata.Tult_M;
          RFcr = vdata.RFcr;
          RFd[0] = vdata.RFd[0];
          RFd[1] = vdata.RFd[1];

          RFid[0] = vdata.RFid[0];
          RFid[1] = vdata.RFid[1];
          RFid[2] = vdata.rfid[2];

          Ci_idx[0] = vdata.Ci_idx[0];
          Ci_idx[1] = vdata.Ci_idx[1];
          Ci_idx[2] = vdata.Ci_idx[2];
          Ci_idx[3] = vdata.Ci_idx[3];

          Cd_idx[0] = vdata.Cd_idx[0];
          Cd_idx[1] = vdata.Cd_idx[1];
          Cd_idx[2] = vdata.Cd_idx[2];
          Cd_idx[3] = vdata.Cd_idx[3];

          ltds = vdata.ltds;
          tallow = vdata.tallow;
          stallow = vdata.stallow;
          ConnCreep = vdata.ConnCreep;

          Alpha = vdata.Alpha;
          vVendor = vdata.vVendor;
      }

      /// <summary>
      /// Stamps the record with today's date. LTDS, TAllow, STAllow and ConnCreep are not set here
      /// and stay 0.
      /// </summary>
      public cGridRec(int vid, string _name, double _tult, double _rfcr, double _rfd_NCMA, double _rfd_AASHTO, double _rfid_silt, double _rfid_sand, double _rfid_gravel, double _ci0, double _ci1, double _ci2, double _ci3, double _cd0, double _cd1, double _cd2, double _cd3, double _alpha, Vendor _vendor)
      {
          Modified = DateTime.Today;
          GridID = vid;
          Name = _name;
          Tult_M = _tult;
          RFcr = _rfcr;

          RFd[0] = _rfd_NCMA;
          RFd[1] = _rfd_AASHTO;

          RFid[0] = _rfid_silt;
          RFid[1] = _rfid_sand;
          RFid[2] = _rfid_gravel;

          Ci_idx[0] = _ci0;
          Ci_idx[1] = _ci1;
          Ci_idx[2] = _ci2;
          Ci_idx[3] = _ci3;

          Cd_idx[0] = _cd0;
          Cd_idx[1] = _cd1;
          Cd_idx[2] = _cd2;
          Cd_idx[3] = _cd3;

          vVendor = _vendor;

          Alpha = _alpha;
      }

      /// <summary>
      /// Overwrites values from source but leaves GridID and vVendor unchanged. LTDS goes through
      /// the property conversions, while tallow and stallow are copied raw.
      /// </summary>
      public void Copy(cGridRec source)
      {
          Modified = source.Modified;
          Name = source.Name;
          Tult_M = source.Tult_M;
          RFcr = source.RFcr;

          RFd[0] = source.RFd[0];
          RFd[1] = source.RFd[1];

          RFid[0] = source.RFid[0];
          RFid[1] = source.RFid[1];
          RFid[2] = source.RFid[2];

          Ci_idx[0] = source.Ci_idx[0];
          Ci_idx[1] = source.Ci_idx[1];
          Ci_idx[2] = source.Ci_idx[2];
          Ci_idx[3] = source.Ci_idx[3]; 

          Cd_idx[0] = source.Cd_idx[0];
          Cd_idx[1] = source.Cd_idx[1];
          Cd_idx[2] = source.Cd_idx[2];
          Cd_idx[3] = source.Cd_idx[3];

          LTDS = source.LTDS;  
          tallow = source.tallow;
          stallow = source.stallow;

          ConnCreep = source.ConnCreep;
          Alpha = source.Alpha;
      }
 
        /// <summary>
        /// Load data from serialized save items
        /// </summary>
        /// <param name="items">Collection of save items</param>
        public cGridRec(Serialize.cSaveItems items)
        {
            LoadObjectData(items);
        }
        
        /// <summary>
        /// Load data from serialized save items
        /// </summary>
        /// <param name="items">Collection of save items</param>
        public virtual void LoadObjectData(Serialize.cSaveItems items)
        {
            // A null collection leaves every value untouched. Otherwise each missing key falls
            // back to the default shown: LTDS and TAllow become 1.0, and the arrays become
            // zero-filled with lengths 2, 3, 4 and 4.
            if (items != null)
            {
                Modified = items.GetValue("Modified", DateTime.Today);
                GridID = items.GetValue("GridID", 0);
                // Passes through the Name setter, so the empty default is stored as 19 spaces and
                // reads back as "".
                Name = items.GetValue("Name", "");
                tult_m = items.GetValue("Tult_M", 0.0);
                RFcr = items.GetValue("RFcr", 0.0);
                rfd = items.GetValue("RFd", new double[2]);
                rfid = items.GetValue("RFid", new double[3]);
                ci_idx = items.GetValue("Ci", new double[4]);
                cd_idx = items.GetValue("Cd", new double[4]);
                ConnCreep = items.GetValue("ConnCr", 0.0);
                Alpha = items.GetValue("Alpha", 0.0);
                ltds = items.GetValue("LTDS", 1.0);
                tallow = items.GetValue("TAllow", 1.0);
                stallow = items.GetValue("STAllow", 0.0);

                // The vendor is always replaced by a new Vendor built from the nested "Vendor"
                // group.
                _vendor = new Vendor(items.GetObjectItems("Vendor"));
            }
        }               

        /// <summary>
        /// Save this object's data to serialize save items
        /// </summary>
        /// <param name="items">Collection of save items</param>
        public virtual void SaveObjectData(Serialize.cSaveItems items)
        {
            // Keys mirror LoadObjectData, so a save followed by a load restores the same field
            // values. Name is written trimmed and padded again on load. _vendor must be non-null
            // because its SaveObjectData is called unconditionally.
            if (items != null)
            {
                items.AddValue("Modified", Modified);
                items.AddValue("GridID", GridID);
                items.AddValue("Name", Name);
                items.AddValue("Tult_M", tult_m);
                items.AddValue("RFcr", RFcr);
                items.AddValue("RFd", rfd);
                items.AddValue("RFid", rfid);
                items.AddValue("Ci", ci_idx);
                items.AddValue("Cd", cd_idx);
                items.AddValue("ConnCr", ConnCreep);
                items.AddValue("LTDS", ltds);
                items.AddValue("TAllow", tallow);
                items.AddValue("STAllow", stallow);
                items.AddValue("Alpha", Alpha);
                _vendor.SaveObjectData(items.AddObject("Vendor"));
            }
        }
    }
}

/*
 * Extends the grid record into a placed layer of that grid. It adds an origin and length, single
 * reduction factors and coefficients, connection and shear records, static and seismic factors of
 * safety, and many computed values such as tensions, pressures and pullout, held as plain fields
 * for other analysis code to set and read. Constructors start either from a catalog cGridRec or
 * from another cReinforcing. They differ in whether the connection and shear records are wrapped
 * in new instances or shared, and in which vendor is used. LoadObjectData and SaveObjectData
 * extend the base versions, persisting placement, the single factors, the sub-records and the
 * vendor, but not the computed values or Reintype.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MyUtilities;

namespace Analysis
{
    /// <summary>
    /// cReinforcing inherits the Reinforcing Type
    /// and extends it to have the layout point
    /// The connection record
    /// It also has the the FoS for Active Layers and External
    /// </summary>
    public class cReinforcing : cGridRec
    {
        /// <summary>
        /// Computed result fields set and read through the properties below. SaveObjectData does
        /// not write them, so they are zero on an object rebuilt by LoadObjectData.
        /// </summary>
        private double paExt;
        private double pqExt;
        private double pqdExt;
        private double pacExt;
        private double pqmndotExt;
        private double _tmd;
        private double faceshear;
        private double _fresisting;
        private double _fdriving;
        private double _ka;
        private double _pa;
        private double _pullout;
        private double _spullout;
        private double _ta_fs;
        private double _le;
        private double _slope;
        private double _intercept_m;

        /// <summary>
        /// Reintype is copied only by the constructors taking another cReinforcing and is not
        /// persisted.
        /// </summary>
        private TReinTypes _reintype;
        private cConnectionRec _connrec;
        private cShearRec _shearrec;

        private double vertsection;
        private double vertcenter;
        private double normal;
        private double normalsliding;
        private double _rho;
        private double _percentCoverage;

        /// <summary>
        /// OFoS and SeisOFoS stay null for objects made by the parameterless or cGridRec
        /// constructor. SaveObjectData dereferences both, as well as Connrec and Shearrec, so all
        /// four must be assigned before saving.
        /// </summary>
        private cFactorsOfSafety _ofos;
        public cFactorsOfSafety OFoS { get { return _ofos; } set { _ofos = value; } }

        private cFactorsOfSafety _seisofos;
        public cFactorsOfSafety SeisOFoS { get { return _seisofos; } set { _seisofos = value; } }

        private PointF _origin;
        public PointF Origin { get { return _origin; } set { _origin = value; } }

        private double _lngth;
        public double Lngth { get { return _lngth; } set { _lngth = value; } }

        /// <summary>
        /// RF_d, RF_id, Ci and Cd are single values held apart from the base arrays RFd, RFid,
        /// Ci_idx and Cd_idx. LoadObjectData defaults each to 1.0.
        /// </summary>
        private double _rf_d;
        public double RF_d { get { return _rf_d; } set { _rf_d = value; } }

        private double _rf_id;
        public double RF_id { get { return _rf_id; } set { _rf_id = value; } }

        private double _ci;
        public double Ci { get { return _ci; } set { _ci = value; } }

        private double _cd;
        public double Cd { get { return _cd; } set { _cd = value; } }

        private double _conn;
        public double Conn { get { return _conn; } set { _conn = value; } }

        private double _sconn;
        public double SConn { get { return _sconn; } set { _sconn = value; } }

        private double _tension;
        public double Tension { get { return _tension; } set { _tension = value; } }

        private double _tension1;
        public double Tension1 { get { return _tension1; } set { _tension1 = value; } }

        private double _stension;
        public double STension { get { return _stension; } set { _stension = value; } }

        private double _tstension;
        public double TSTension { get { return _tstension; } set { _tstension = value; } }

        private double _ttension;
        public double TTension { get { return _ttension; } set { _ttension = value; } }

        public double Pullout { get { return _pullout; } set { _pullout = value; } }
        public double SPullout { get { return _spullout; } set { _spullout = value; } }
        public double Ta_FS { get { return _ta_fs; } set { _ta_fs = value; } }
        public double Le { get { return _le; } set { _le = value; } }
        public double Slope { get { return _slope; } set { _slope = value; } }
        /// <summary>
        /// The field stores kNm2_psf() of the assigned value, and the getter returns kNm2() of the
        /// field. This value is not persisted.
        /// </summary>
        public double Intercept_M { get { return _intercept_m.kNm2(); } set { _intercept_m = value.kNm2_psf(); } }

        private double _tension2;
        public double Tension2 { get { return _tension2; } set { _tension2 = value; } }

        private double _tension_pa;
        public double Tension_Pa { get { return _tension_pa; } set { _tension_pa = value; } }

        private double _tension_paw1;
        public double Tension_Paw1 { get { return _tension_paw1; } set { _tension_paw1 = value; } }

        private double _tension_paw2;
        public double Tension_Paw2 { get { return _tension_paw2; } set { _tension_paw2 = value; } }

        private double _tension_paw3;
        public double Tension_Paw3 { get { return _tension_paw3; } set { _tension_paw3 = value; } }

        private double _tension_pasll;
        public double Tension_Pasll { get { return _tension_pasll; } set { _tension_pasll = value; } }

        private double _tension_pasll2;
        public double Tension_Pasll2 { get { return _tension_pasll2; } set { _tension_pasll2 = value; } }

        private double _tension_pasdl;
        public double Tension_Pasdl { get { return _tension_pasdl; } set { _tension_pasdl = value; } }

        private double _tension_pasmndl;
        public double Tension_Pasmndl { get { return _tension_pasmndl; } set { _tension_pasmndl = value; } }

        private double _tension_pasbous;
        public double Tension_PasBous { get { return _tension_pasbous; } set { _tension_pasbous = value; } }

        private double _tension_water;
        public double Tension_Water { get { return _tension_water; } set { _tension_water = value; } }

        public double PaExt { get { return paExt; } set { paExt = value; } }
        public double PacExt { get { return pacExt; } set { pacExt = value; } }
        public double PqExt { get { return pqExt; } set { pqExt = value; } }
        public double PqdExt { get { return pqdExt; } set { pqdExt = value; } }
        public double PqMnDOTExt { get { return pqmndotExt; } set { pqmndotExt = value; } }
        public double FaceShear { get { return faceshear; } set { faceshear = value; } }
        public double FRresisting { get { return _fresisting; } set { _fresisting = value; } }
        public double FDriving { get { return _fdriving; } set { _fdriving = value; } }
        public double Tmd { get { return _tmd; } set { _tmd = value; } }
        public double Ka { get { return _ka; } set { _ka = value; } }
        public double Pa { get { return _pa; } set { _pa = value; } }

        private double _pas;
        public double Pas { get { return _pas; } set { _pas = value; } }

        private double _pas2;
        public double Pas2 { get { return _pas2; } set { _pas2 = value; } }

        private double _pasd;
        public double Pasd { get { return _pasd; } set { _pasd = value; } }

        public TReinTypes Reintype { get { return _reintype; } set { _reintype = value; } }

        public cConnectionRec Connrec { get { return _connrec; } set { _connrec = value; } }

        public cShearRec Shearrec { get { return _shearrec; } set { _shearrec = value; } }

        public double VertSection { get { return vertsection; } set { vertsection = value; } }
        public double VertCenter { get { return vertcenter; } set { vertcenter = value; } }

        public double Rho { get { return _rho; } set { _rho = value; } }
        public double PercentCoverage { get { return _percentCoverage; } set { _percentCoverage = value; } }
        public double Normal { get { return normal; } set { normal = value; } }
        public double NormalSliding { get { return normalsliding; } set { normalsliding = value; } }

      /// <summary>
      /// Leaves the sub-records, factors of safety and vendor null, and PercentCoverage at 0.
      /// </summary>
      public cReinforcing() { }

        /// <summary>
        /// Default - no stress or pullout info
        /// </summary>
        /// <param name="vref"></param>
      public cReinforcing(cGridRec vref)
      {
          // The base constructor has already allocated arrays, and the array assignments below
          // replace them with vref's own. This layer therefore shares RFd, RFid, Ci_idx and Cd_idx
          // with the catalog record, and an element change through either shows in both. TAllow,
          // STAllow, ConnCreep and Modified are not copied.
          GridID = vref.GridID;
          Name = vref.Name;
          Tult_M = vref.Tult_M;
          RFcr = vref.RFcr;
          RFd = vref.RFd;
          RFid = vref.RFid;
          LTDS = vref.LTDS;
          vVendor = vref.vVendor;
          // A missing vendor only raises a modal warning. Construction continues with a null
          // vendor, which SaveObjectData dereferences.
          if (vref.vVendor == null)
              MessageBox.Show("Grid vendor blank");
          Ci_idx = vref.Ci_idx;
          Cd_idx = vref.Cd_idx;
          Alpha = vref.Alpha;
          // Full coverage by default; the other constructors copy PercentCoverage from their
          // source.
          PercentCoverage = 1.0;
      }

      /// <summary>
      /// Wraps vconn and vshear in new cConnectionRec and cShearRec instances rather than keeping
      /// the given references. Origin, Lngth and Reintype are not copied and keep their defaults.
      /// The reduction arrays are shared with vref.
      /// </summary>
      public cReinforcing(cReinforcing vref, cConnectionRec vconn, cShearRec vshear)
      {
          GridID = vref.GridID;
          Name = vref.Name;
          Tult_M = vref.Tult_M;
          RFcr = vref.RFcr;
          RFd = vref.RFd;
          RFid = vref.RFid;
          RF_d = vref.RF_d;
          RF_id = vref.RF_id;

          Ci_idx = vref.Ci_idx;
          Cd_idx = vref.Cd_idx;

          Ci = vref.Ci;
          Cd = vref.Cd;

          Alpha = vref.Alpha;
          LTDS = vref.LTDS;
          TAllow = vref.TAllow;
          Connrec = new cConnectionRec(vconn);
          Shearrec = new cShearRec(vshear);
           OFoS = new cFactorsOfSafety();
          SeisOFoS = new cFactorsOfSafety();
          vVendor = vref.vVendor;
          if (vref.vVendor == null)
              MessageBox.Show("Grid vendor blank");
          PercentCoverage = vref.PercentCoverage;
      }

      public cReinforcing(cReinforcing vref)
      {
        // A null source returns at once, leaving the same state as the parameterless constructor,
        // with null sub-records and factors of safety.
        if (vref  == null) { return; }
          GridID = vref.GridID;
          Name = vref.Name;
          Tult_M = vref.Tult_M;
          RFcr = vref.RFcr;
          RFd = vref.RFd;
          RFid = vref.RFid;
          Ci_idx = vref.Ci_idx;
          Cd_idx = vref.Cd_idx;

          RF_d = vref.RF_d;
          RF_id = vref.RF_id;

          Ci = vref.Ci;
          Cd = vref.Cd;

          Alpha = vref.Alpha;
          LTDS = vref.LTDS;
          TAllow = vref.TAllow;
          // Connection and shear records are shared by reference with vref, unlike the
          // three-argument constructor. The factors of safety, though, are new default-constructed
          // instances.
          Connrec = vref.Connrec;
          Shearrec = vref.Shearrec;
          Origin = vref.Origin;
          Lngth = vref.Lngth;
          Reintype = vref.Reintype;
          OFoS = new cFactorsOfSafety();
          SeisOFoS = new cFactorsOfSafety();
          vVendor = vref.vVendor;
          if (vref.vVendor == null)
              MessageBox.Show("Grid vendor blank");
          PercentCoverage = vref.PercentCoverage;
      }

      /// <summary>
      /// Hard copy properties of the reference, with a new vendor
      /// </summary>
      /// <param name="vref"></param>
      /// <param name="vnewvendor"></param>
      public cReinforcing(cReinforcing vref, Vendor vnewvendor) 
      {
          // Copies the same members as the single-argument constructor, with the given vendor in
          // place of vref's. Connrec, Shearrec and the reduction arrays remain shared references.
          // A null vref throws on its first access.
          GridID = vref.GridID;
          Name = vref.Name;
          Tult_M = vref.Tult_M;
          RFcr = vref.RFcr;
          RFd = vref.RFd;
          RFid = vref.RFid;
          Ci_idx = vref.Ci_idx;
          Cd_idx = vref.Cd_idx;

          RF_d = vref.RF_d;
          RF_id = vref.RF_id;

          Ci = vref.Ci;
          Cd = vref.Cd;

          Alpha = vref.Alpha;
          LTDS = vref.LTDS;
          TAllow = vref.TAllow;
          Connrec = vref.Connrec;
          Shearrec = vref.Shearrec;
          Origin = vref.Origin;
          Lngth = vref.Lngth;
          Reintype = vref.Reintype;
          OFoS = new cFactorsOfSafety();
          SeisOFoS = new cFactorsOfSafety();
          vVendor = vnewvendor;
          if (vnewvendor == null)
              MessageBox.Show("Grid vendor blank");
          PercentCoverage = vref.PercentCoverage;
      }

 

        /// <summary>
        /// Load data from serialized save items
        /// </summary>
        /// <param name="items">Collection of save items</param>
        public cReinforcing(Serialize.cSaveItems items)
        {
            LoadObjectData(items);
        }

        public override void LoadObjectData(Serialize.cSaveItems items)
        {
            if (items != null)
            {
                // The base reads the catalog values first, including the vendor. The lines below
                // add layer values with their own defaults; for example, a layer saved without
                // "Length" loads with Lngth 10.0.
                base.LoadObjectData(items);
                Origin = items.GetValue("Origin", new PointF(0f, 0f));
                Lngth = items.GetValue("Length", 10.0);
                // Connection, shear and factor-of-safety records are always rebuilt from their
                // nested item groups, so these references are replaced on every load.
                Connrec = new cConnectionRec(items.GetObjectItems("Connection"));
                Shearrec = new cShearRec(items.GetObjectItems("Shear"));
                PercentCoverage = items.GetValue("PercentCoverage", 1.0);
                RF_d = items.GetValue("RF_d", 1.0);
                RF_id = items.GetValue("RF_id", 1.0);
                Ci = items.GetValue("Ci_r", 1.0);  // renamed b/c of earlier versions using Ci (which is a double[])
                Cd = items.GetValue("Cd_r", 1.0);
                OFoS = new cFactorsOfSafety(items.GetObjectItems("FoS"));
                SeisOFoS = new cFactorsOfSafety(items.GetObjectItems("SeisFoS"));
                vVendor = new Vendor(items.GetObjectItems("Vendor"));
            }
        }               

        /// <summary>
        /// Save this object's data to serialize save items
        /// </summary>
        /// <param name="items">Collection of save items</param>
        public override void SaveObjectData(Serialize.cSaveItems items)
        {
            if (items != null)
            {
                // Base values go into the same collection first. Connrec, Shearrec, OFoS, SeisOFoS
                // and vVendor are then dereferenced unconditionally and must be non-null.
                base.SaveObjectData(items);
                items.AddValue("Origin", Origin);
                items.AddValue("Length", Lngth);
                Connrec.SaveObjectData(items.AddObject("Connection"));
                Shearrec.SaveObjectData(items.AddObject("Shear"));
                items.AddValue("RF_d", RF_d);
                items.AddValue("RF_id", RF_id);
                // "Ci_r" and "Cd_r" keep the single coefficients apart from the base's "Ci" and
                // "Cd" keys, which hold the arrays in this same collection.
                items.AddValue("Ci_r", Ci);
                items.AddValue("Cd_r", Cd);
                OFoS.SaveObjectData(items.AddObject("FoS"));
                SeisOFoS.SaveObjectData(items.AddObject("SeisFoS"));
                items.AddValue("PercentCoverage", PercentCoverage);
                vVendor.SaveObjectData(items.AddObject("Vendor"));             
            }
        }
    }
}

/*
 * Holds one retaining wall's design state and moves it between instances and storage. Three
 * constructors build it from a parent section, either fresh or from another wall, and Copy
 * overwrites an already built instance. The copies differ in depth: a list built from another list
 * shares the same row, block and reinforcement objects, while Copy makes new soil block and
 * reinforcement objects. SaveObjectData writes named sub-objects and counted, numbered list
 * entries that LoadObjectData reads back by the same keys, and GetMechanicalHt and GetBaseShear
 * read Geometry, GeoPts and the last wall row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Serialize;
using MyUtilities;
using LogSpiral;

namespace Analysis
{

    #region CLASSES
    /// <summary>
    ///Contains global data about the SRW being designed including: cEarthPressures and cSoils, etc.
    /// </summary>
    public class cWallStructure: cEarthStructure
    {
        //---------------------------------------------------------------------------------
        public int SectionIdx;
        /// <summary>
        /// The internal pressure object is built with a false flag and both external ones with
        /// true; the constructors never share one instance between these fields.
        /// </summary>
        public cEarthPressure InternalEP;
        public cEarthPressure ExternalEP;
        public cEarthPressure ExternalEP_lvlpad;
        public c_LogSpiral lgspiral;
        /// <summary>
        /// Only this field has an initializer, so it is the only one set when the parameterless or
        /// load constructor runs.
        /// </summary>
        public TCalcMode CalcMode = TCalcMode.cmNone;
        public int DesignEqn;
        public cGeometry Geometry;
        public sGeometryPoints GeoPts;
        public cSoils InternalSoil;
        /// <summary>
        /// ZeroSoil is created only by the constructor that takes just a section; the other
        /// constructors and LoadObjectData leave it null.
        /// </summary>
        public cSoils ExternalSoil, FoundationSoil, LevelingPadSoil;
        public cSoils ZeroSoil;
        public LevelingPdTypes LevelingPad;
        public double HingeHeight;
        public PointD CenterOfMass;
        public PointD CenterOfMassBlocks;
        public PointD CenterOfMassSoil;
        public PointD CenterOfMassBlockSoil;
        public cFactorsOfSafety OFoS, IFoS;
        public cFactorsOfSafety seisOFoS, seisIFoS;
        public cFactors Factors;
        public cSeismic Seismic;

        public string BlkVendor;
        public string GrdVendor;

        /// <summary>
        /// GetBaseShear reads the last entry of this list, so the order of rows matters.
        /// </summary>
        public List<cRow> WallBlocks;
        public List<cSoilBlock> SoilBlocks;
        public List<cSoilBlock> SoilBlocksLvlpad;
        public List<cReinforcing> Reinforcing;
        public cResults ResultData;
        public cResults ResultData_LvlPd;

        public bool TopDesignCheck;
        public List<cBousinesq> BousqInt;
        public List<cBousinesq> Bousq;
        public List<cLgSpiralPts> PrimaryPts;
        public List<cLgSpiralPts> SecondaryPts;
        //---------------------------------------------------------------------------------

        #region CONSTRUCTORS
        /// <summary>
        ///Default constructor.
        /// </summary>
        public cWallStructure()
        {
        }

        /// <summary>
        ///Constructor that takes a <c>cSection</c> to parent it.
        /// </summary>
        /// <param name="vsection">.</param>
        public cWallStructure(cSection vsection)
        {
            SectionIdx = 0;

            // Passing this makes the new wall the structure argument of its own earth pressure
            // objects.
            InternalEP = new cEarthPressure(vsection, this, false);
            ExternalEP = new cEarthPressure(vsection, this, true);
            ExternalEP_lvlpad = new cEarthPressure(vsection, this, true);
            Geometry = new cGeometry();
            GeoPts = new sGeometryPoints();

            InternalSoil = new cSoils();
            ExternalSoil = new cSoils();
            FoundationSoil = new cSoils();
            LevelingPadSoil = new cSoils();
            ZeroSoil = new cSoils();

            WallBlocks = new List<cRow>();
            SoilBlocks = new List<cSoilBlock>();
            SoilBlocksLvlpad = new List<cSoilBlock>();

            HingeHeight = 0.0;

             CenterOfMass = new PointD(0.0,0.0);
            CenterOfMassBlocks = new PointD(0.0,0.0);
            CenterOfMassSoil = new PointD(0.0,0.0);
            CenterOfMassBlockSoil = new PointD(0.0,0.0);
            
            OFoS = new cFactorsOfSafety();
            IFoS = new cFactorsOfSafety();
            seisOFoS = new cFactorsOfSafety();
            seisIFoS = new cFactorsOfSafety();
            Factors = new cFactors();
            Seismic = new cSeismic();
            Reinforcing = new List<cReinforcing>();

            // WallBlocks is replaced here by a second empty list, so the list made earlier in this
            // constructor is dropped.
            WallBlocks = new List<cRow>();
            ResultData = new cResults();
            ResultData_LvlPd = new cResults();
            TopDesignCheck = false;
            Bousq = new List<cBousinesq>();
        }

        /// <summary>
        ///Constructor that takes a <c>cSection</c> and another <c>cWallStructure</c> to
        ///make a copy.
        /// </summary>
        /// <param name="vsection">.</param>
        /// <param name="vstruct">.</param>
        public cWallStructure(cSection vsection, cWallStructure vstruct)
        {
            SectionIdx = 0;
            // These earth pressure objects receive vstruct, not the new instance, as their
            // structure argument.
            InternalEP = new cEarthPressure(vsection, vstruct, false);
            ExternalEP = new cEarthPressure(vsection, vstruct, true);
            ExternalEP_lvlpad = new cEarthPressure(vsection, vstruct, true);
            Geometry = new cGeometry(vstruct.Geometry);
            GeoPts = new sGeometryPoints();

            InternalSoil = new cSoils(vstruct.InternalSoil);
            ExternalSoil = new cSoils(vstruct.ExternalSoil);
            FoundationSoil = new cSoils(vstruct.FoundationSoil);
            LevelingPadSoil = new cSoils(vstruct.LevelingPadSoil);

            // new List<T>(collection) copies only references, so the new list and vstruct share
            // the same cRow objects and a change to a row shows in both walls.
            if (vstruct.WallBlocks != null)
                WallBlocks = new List<cRow>(vstruct.WallBlocks);
            else
                WallBlocks = new List<cRow>();

            if (vstruct.SoilBlocks != null)
        		SoilBlocks = new List<cSoilBlock>(vstruct.SoilBlocks);
            else
                SoilBlocks = new List<cSoilBlock>();

            // Leveling pad soil blocks and the computed centers of mass are never copied; they
            // start empty or at the origin.
            SoilBlocksLvlpad = new List<cSoilBlock>();

            HingeHeight = 0.0;
            CenterOfMass = new PointD(0.0,0.0);
            CenterOfMassBlocks = new PointD(0.0,0.0);
            CenterOfMassSoil = new PointD(0.0,0.0);
            CenterOfMassBlockSoil = new PointD(0.0,0.0);

            // OFoS and seisOFoS fall back to fresh defaults when the source has none, while IFoS
            // and seisIFoS are copied without a null check.
            if (vstruct.OFoS != null)
                OFoS = new cFactorsOfSafety(vstruct.OFoS);
            else
                OFoS = new cFactorsOfSafety();
            
            IFoS = new cFactorsOfSafety(vstruct.IFoS);
            
            if (vstruct.seisOFoS != null)
                seisOFoS = new cFactorsOfSafety(vstruct.seisOFoS);
            else
                seisOFoS = new cFactorsOfSafety();

			seisIFoS = new cFactorsOfSafety(vstruct.seisIFoS);
            Factors = new cFactors(vstruct.Factors);
            Seismic = new cSeismic(vstruct.Seismic);

            if (vstruct.Reinforcing != null)
                Reinforcing = new List<cReinforcing>(vstruct.Reinforcing);
            else
                Reinforcing = new List<cReinforcing>();

            if (vstruct.WallBlocks != null)
                WallBlocks = new List<cRow>(vstruct.WallBlocks);
            else
                WallBlocks = new List<cRow>();

            BlkVendor = vstruct.BlkVendor;
            GrdVendor = vstruct.GrdVendor;

            ResultData = new cResults();
            ResultData_LvlPd = new cResults();
            TopDesignCheck = false;

            // When vstruct.Bousq is null, Bousq is left null here rather than set to an empty
            // list.
            if (vstruct.Bousq != null)
                Bousq = new List<cBousinesq>(vstruct.Bousq);
        }

        /// <summary>
        ///Constructor that takes a <c>cSection</c> and another <c>cWallStructure</c> to
        ///make a copy.
        /// </summary>
        /// <param name="vsection">.</param>
        /// <param name="vstruct">.</param>
        public cWallStructure(cSection vsection, cWallStructure vstruct, cGeometry Geom)
        {
            // SectionIdx is not set here, so it keeps the int default of 0, the same value the
            // other constructors assign.
            InternalEP = new cEarthPressure(vsection, vstruct, false);
            ExternalEP = new cEarthPressure(vsection, vstruct, true);
            ExternalEP_lvlpad = new cEarthPressure(vsection, vstruct, true);
            // Geometry comes from the Geom argument rather than from vstruct, which lets a copy
            // take the other wall's soils and factors but a different geometry.
            Geometry = new cGeometry(Geom);
            GeoPts = new sGeometryPoints();

            InternalSoil = new cSoils(vstruct.InternalSoil);
            ExternalSoil = new cSoils(vstruct.ExternalSoil);
            FoundationSoil = new cSoils(vstruct.FoundationSoil);
             LevelingPadSoil = new cSoils(vstruct.LevelingPadSoil);

            WallBlocks = new List<cRow>();
            SoilBlocks = new List<cSoilBlock>();
            SoilBlocksLvlpad = new List<cSoilBlock>();
            HingeHeight = 0.0;
            CenterOfMass = new PointD(0.0,0.0);
            CenterOfMassBlocks = new PointD(0.0,0.0);
            CenterOfMassSoil = new PointD(0.0,0.0);
            CenterOfMassBlockSoil = new PointD(0.0,0.0);
            
            // The outer factor sets start from defaults instead of the source's values.
            OFoS = new cFactorsOfSafety();
            IFoS = new cFactorsOfSafety(vstruct.IFoS);
            
            seisOFoS = new cFactorsOfSafety();
            seisIFoS = new cFactorsOfSafety(vstruct.seisIFoS);
            Factors = new cFactors(vstruct.Factors);
            Seismic = new cSeismic(vstruct.Seismic);
      
            // These lists are built without null checks, so vstruct.Reinforcing and
            // vstruct.WallBlocks must be non-null or the List constructor throws
            // ArgumentNullException.
            Reinforcing = new List<cReinforcing>(vstruct.Reinforcing);

           WallBlocks = new List<cRow>(vstruct.WallBlocks);
		   BlkVendor = vstruct.BlkVendor;
            GrdVendor = vstruct.GrdVendor;
            ResultData = new cResults();
            ResultData_LvlPd = new cResults();
            TopDesignCheck = false;

            if (vstruct.Bousq != null)
                Bousq = new List<cBousinesq>(vstruct.Bousq);
        }
        #endregion

        #region CLEANUP
        /// <summary>
        ///Copies the data of another <c>cWallStructure</c> into this instance.
        /// </summary>
        public void Copy(cWallStructure source)
        {
            if (source == null) return;
						
			// Copy writes into the objects this instance already holds, so it must be called on a
			// wall built by a section constructor; on one made by the parameterless constructor
			// these fields are null.
			Geometry.Copy(source.Geometry);
            InternalSoil.Copy(source.InternalSoil);
            ExternalSoil.Copy(source.ExternalSoil);
            FoundationSoil.Copy(source.FoundationSoil);
            LevelingPadSoil.Copy(source.LevelingPadSoil);

            // OFoS and seisOFoS are not part of this copy; the wall keeps its own outer factor
            // sets.
            LevelingPad = source.LevelingPad;
            IFoS.Copy(source.IFoS);
            seisIFoS.Copy(source.seisIFoS);
            Factors.Copy(source.Factors);
            Seismic.Copy(source.Seismic);

            // The source's rows replace this wall's first rows, and rows beyond them are kept (Layout
            // copies the preceding stage onto a stage that already holds its new row); the row
            // objects themselves are shared, not duplicated.
            for (int i = 0; i < source.WallBlocks.Count; i++)
            	if (i < WallBlocks.Count) WallBlocks[i] = source.WallBlocks[i];
            	else WallBlocks.Add(source.WallBlocks[i]);
            // Soil blocks and reinforcement replace this wall's entries with new objects.
            SoilBlocks.Clear();
            for (int i = 0; i < source.SoilBlocks.Count; i++)
            {
                cSoilBlock soilblk;
                soilblk = new cSoilBlock(source.SoilBlocks[i]);
                SoilBlocks.Add(soilblk);
            }
            Reinforcing.Clear();
            for (int i = 0; i < source.Reinforcing.Count; i++)
            {
                cReinforcing reinf;
                reinf = new cReinforcing(source.Reinforcing[i]);
                Reinforcing.Add(reinf);
            }
            HingeHeight = source.HingeHeight;
            BlkVendor = source.BlkVendor;
            GrdVendor = source.GrdVendor;
        }

        /// <summary>
        ///A Sub that performs cleanup for an instance of this class.
        /// </summary>
        ~cWallStructure()
        {
        }
        #endregion

        #region SAVE & LOAD
        /// <summary>
        /// Constructor that loads all the data needed for a new instance of this class.
        /// </summary>
        /// <param name="items">.</param>
        public cWallStructure(cSaveItems items)
        {
            // Only the fields LoadObjectData sets get values; the earth pressures, GeoPts, result
            // objects and outer factor sets stay null after this constructor.
            LoadObjectData(items);
        }

        /// <summary>
        ///A Sub that loads all the data needed for a new instance of this class.
        /// </summary>
        /// <param name="items">.</param>
        public void LoadObjectData(cSaveItems items)
        {
            if (items == null)
                return;

            // Each key here must match the one SaveObjectData writes, or the sub-object is rebuilt
            // from whatever GetObjectItems returns for a missing key.
            Geometry = new cGeometry(items.GetObjectItems("Geom"));
            InternalSoil = new cSoils(items.GetObjectItems("IntSoil"));
            ExternalSoil = new cSoils(items.GetObjectItems("ExtSoil"));
            FoundationSoil = new cSoils(items.GetObjectItems("FndSoil"));
            LevelingPadSoil = new cSoils(items.GetObjectItems("LevelingPadSoil"));
            LevelingPad = LevelingPadSoil.LevelingPad;
            IFoS = new cFactorsOfSafety(items.GetObjectItems("FactorsOfSafety"));
            seisIFoS = new cFactorsOfSafety(items.GetObjectItems("SeisFactorsOfSafety"));
            Factors = new cFactors(items.GetObjectItems("Factors"));
            Seismic = new cSeismic(items.GetObjectItems("Seismic"));

            WallBlocks = new List<cRow>();

            // The count is read with a default of 0, so when the key is absent loopTo is -1 and no
            // rows are added; a count of 3 reads WallBlocks_0 to WallBlocks_2.
            for (int i = 0, loopTo = items.GetValue("WallBlocks", 0) - 1; i <= loopTo; i++)
            {
                string ObjNum;
                ObjNum = "WallBlocks_" + i.ToString();
                WallBlocks.Add(new cRow(items.GetObjectItems(ObjNum)));
            }

            SoilBlocks = new List<cSoilBlock>();

            for (int i = 0, loopTo1 = items.GetValue("SoilBlocks", 0) - 1; i <= loopTo1; i++)
            {
                string ObjNum;
                ObjNum = "SoilBlocks_" + i.ToString();
                cSoilBlock soilblk;
                soilblk = new cSoilBlock(items.GetObjectItems(ObjNum));
                SoilBlocks.Add(soilblk);
            }
            Reinforcing = new List<cReinforcing>();
            for (int i = 0, loopTo2 = items.GetValue("Reinforcing", 0) - 1; i <= loopTo2; i++)
            {
                string ObjNum;
                ObjNum = "Reinforcing_" + i.ToString();
                cReinforcing reinf;
                reinf = new cReinforcing(items.GetObjectItems(ObjNum));
                Reinforcing.Add(reinf);
            }

            BlkVendor = items.GetValue("BlkVendor", "");
            // The grid vendor is read from the key GridVendor, matching SaveObjectData, not from a
            // key named after the field.
            GrdVendor = items.GetValue("GridVendor", "");
        }

        /// <summary>
        ///A Sub that saves all the data needed for a new instance of this class.  All changes types are
        ///saved
        /// </summary>
        /// <param name="items">.</param>
        public void SaveObjectData(cSaveItems items)
        {
            if (items is null)
                return;

            // Only IFoS and seisIFoS are written; OFoS, seisOFoS, GeoPts, the Bousq lists and
            // HingeHeight are not among the saved keys. LevelingPad is saved with LevelingPadSoil.
            Geometry.SaveObjectData(items.AddObject("Geom"));
            InternalSoil.SaveObjectData(items.AddObject("IntSoil"));
            ExternalSoil.SaveObjectData(items.AddObject("ExtSoil"));
            FoundationSoil.SaveObjectData(items.AddObject("FndSoil"));
            LevelingPadSoil.SaveObjectData(items.AddObject("LevelingPadSoil"));
            IFoS.SaveObjectData(items.AddObject("FactorsOfSafety"));
            seisIFoS.SaveObjectData(items.AddObject("SeisFactorsOfSafety"));
            Factors.SaveObjectData(items.AddObject("Factors"));
            Seismic.SaveObjectData(items.AddObject("Seismic"));

            // The count goes in before the numbered entries so LoadObjectData knows how many
            // WallBlocks_i objects to read back.
            items.AddValue("WallBlocks", WallBlocks.Count);

            for (int i = 0, loopTo = WallBlocks.Count - 1; i <= loopTo; i++)
            {
                string ObjNum;
                ObjNum = "WallBlocks_" + i.ToString();
                WallBlocks[i].SaveObjectData(items.AddObject(ObjNum));
            }

            items.AddValue("SoilBlocks", SoilBlocks.Count);
            for (int i = 0, loopTo1 = SoilBlocks.Count - 1; i <= loopTo1; i++)
            {
                string ObjNum;
                ObjNum = "SoilBlocks_" + i.ToString();
                SoilBlocks[i].SaveObjectData(items.AddObject(ObjNum));
            }

            items.AddValue("Reinforcing", Reinforcing.Count);
            for (int i = 0, loopTo2 = Reinforcing.Count - 1; i <= loopTo2; i++)
            {
                string ObjNum;
                ObjNum = "Reinforcing_" + i.ToString();
                Reinforcing[i].SaveObjectData(items.AddObject(ObjNum));
            }

            items.AddValue("BlkVendor", BlkVendor);
            items.AddValue("GridVendor", GrdVendor);
        }
        #endregion

        #region USE CALCULATIONS
        /// <summary>
        /// Returns the design height plus the extra height added by a sloping top, using SlopeAngle
        /// in radians as Math.Tan requires. A slope angle of exactly 0 returns DesignHt unchanged
        /// and does not touch GeoPts. Otherwise GeoPts must already hold the slope points, since
        /// the constructors only create it empty. A slope shorter than half the design height adds
        /// its full rise, tan(angle) times the run from SlopeToe.X to SlopeOff.X. A longer slope
        /// uses the last formula. With DesignHt 10, tan 0.5 and SlopeToe.X 1 it gives 10 + (2.5 -
        /// 0.5) / 0.75 = 12.667, and a tan of exactly 2 makes the divisor zero.
        /// </summary>
        public double GetMechanicalHt()
        {
            //if sloping ht = DesignHt + dy
            if (Geometry.SlopeAngle == 0.0)
                return Geometry.DesignHt;
            else if (Geometry.SlopeLength < 0.5 * Geometry.DesignHt)
                return Geometry.DesignHt + (GeoPts.SlopeOff.X - GeoPts.SlopeToe.X) * Math.Tan(Geometry.SlopeAngle);
            else
                return Geometry.DesignHt + (Math.Tan(Geometry.SlopeAngle) * 0.5 * Geometry.DesignHt - GeoPts.SlopeToe.X * Math.Tan(Geometry.SlopeAngle)) / (1.0 - 0.5 * Math.Tan(Geometry.SlopeAngle));
        }

        /// <summary>
        /// Returns the shear resistance at the base for the normal load vnormal, or -1 after
        /// showing a message box, so callers must test for -1 before using the value. WallBlocks
        /// must hold at least one row; an empty list makes the index -1 and throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public virtual double GetBaseShear(double vnormal)
        {
            //get the base shear from the lowest block at the normal load.
            //Boundary Conditions:
            //       if Normal = 0.0 the no shear can be calculated .

            if (vnormal == 0.0)
            {
                // An exact zero normal load is rejected, but negative loads pass through to the
                // formula.
                MessageBox.Show("No normal load calculated");
                return -1;
            }

            int b;
            double V = 0.0;
            b = WallBlocks.Count - 1;

            // Math.Tan(Math.Atan(x)) gives back x, so V = vnormal * LevelingPadInteraction * t +
            // StoneIntercept_M of the last row, where t = Math.Tan(Util.Radians(40.0)). With
            // vnormal 1000, an interaction of 0.8 and an intercept of 50, V = 800 * t + 50.
            V = vnormal * Math.Tan(Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40.0)))) + WallBlocks[b].StoneIntercept_M;

            // A result of exactly zero, such as a zero interaction preference with a zero
            // intercept, is reported as an error and returns -1 like a zero load.
            if (V == 0.0)
            {
                MessageBox.Show("error in shear");
                return -1;
            }
            return V;
        }
        #endregion

        #endregion
    }
}

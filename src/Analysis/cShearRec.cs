using System;
using MyUtilities;

namespace Analysis
{
    /// <summary>
    /// Interface shear between facing units with one grid between them: the capacity is
    /// Intercept_M + N·tan(Slope) for a normal load N (force per unit length). The intercept is
    /// stored in SI (kN/m); Slope is in degrees.
    /// </summary>
    public class cShearRec
    {
        private double intercept_m;

        public cBlockRec BlkRec;
        public cReinforcing GridRec;
        public double Slope;
        public double Intercept_M { get { return intercept_m.kNm_ppf(); } set { intercept_m = value.kNm(); } }

        public cShearRec(cShearRec vref)
        {
            if (vref == null) return;
            BlkRec = vref.BlkRec;
            GridRec = vref.GridRec;
            Slope = vref.Slope;
            intercept_m = vref.intercept_m;
        }

        public cShearRec(Serialize.cSaveItems items)
        {
            if (items == null) return;
            BlkRec = LoadBlock(items);
            GridRec = LoadGrid(items);
            Slope = items.GetValue("Slope", 0.0);
            intercept_m = items.GetValue("Intercept_M", 0.0);
        }

        public void SaveObjectData(Serialize.cSaveItems items)
        {
            if (items == null) return;
            SaveRecords(items, BlkRec, GridRec);
            items.AddValue("Slope", Slope);
            items.AddValue("Intercept_M", intercept_m);
        }

        /// <summary>
        /// The unit and the grid a record is for, kept as a block record and a grid record.
        /// </summary>
        internal static cBlockRec LoadBlock(Serialize.cSaveItems items)
        {
            return new cBlockRec(items.GetObjectItems("Block"));
        }

        internal static cReinforcing LoadGrid(Serialize.cSaveItems items)
        {
            Serialize.cSaveItems grid = items.GetObjectItems("Grid");
            return grid == null ? null : new cReinforcing(new cGridRec(grid));
        }

        internal static void SaveRecords(Serialize.cSaveItems items, cBlockRec blk, cReinforcing grid)
        {
            if (blk != null) blk.SaveObjectData(items.AddObject("Block"));
            if (grid != null)
            {
                cGridRec rec = new cGridRec();
                rec.Copy(grid);
                rec.GridID = grid.GridID;
                rec.vVendor = grid.vVendor;
                rec.SaveObjectData(items.AddObject("Grid"));
            }
        }
    }
}

using System;
using MyUtilities;

namespace Analysis
{
    /// <summary>
    /// Connection strength of one grid in one facing unit: the peak capacity is
    /// PeakIntercept1_M + N·tan(PeakSlope1) for a normal load N on the facing (force per unit length).
    /// The intercept is stored in SI (kN/m); PeakSlope1 is in radians.
    /// </summary>
    public class cConnectionRec
    {
        private double peakintercept1_m;

        public int ConnID;
        public cBlockRec BlkRec;
        public cReinforcing GridRec;
        public double PeakSlope1;
        public double PeakIntercept1_M { get { return peakintercept1_m.kNm_ppf(); } set { peakintercept1_m = value.kNm(); } }

        public cConnectionRec(cConnectionRec vref)
        {
            if (vref == null) return;
            ConnID = vref.ConnID;
            BlkRec = vref.BlkRec;
            GridRec = vref.GridRec;
            PeakSlope1 = vref.PeakSlope1;
            peakintercept1_m = vref.peakintercept1_m;
        }

        public cConnectionRec(Serialize.cSaveItems items)
        {
            if (items == null) return;
            ConnID = items.GetValue("ConnID", 0);
            BlkRec = cShearRec.LoadBlock(items);
            GridRec = cShearRec.LoadGrid(items);
            PeakSlope1 = items.GetValue("PeakSlope1", 0.0);
            peakintercept1_m = items.GetValue("PeakIntercept1_M", 0.0);
        }

        public void SaveObjectData(Serialize.cSaveItems items)
        {
            if (items == null) return;
            items.AddValue("ConnID", ConnID);
            cShearRec.SaveRecords(items, BlkRec, GridRec);
            items.AddValue("PeakSlope1", PeakSlope1);
            items.AddValue("PeakIntercept1_M", peakintercept1_m);
        }
    }
}

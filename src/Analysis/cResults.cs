/*
 * Holds numeric analysis results in public fields, fixed-size arrays and plain get/set properties.
 * There is no logic here, so the code that fills and reads these values decides what they mean and
 * the order in which they are set.
 */
namespace Analysis
{
    /// <summary>
    /// The class declares no constructor, so a new instance starts with every double at 0.0 and
    /// every unassigned reference at null.
    /// </summary>
    public class cResults
    {
        /// <summary>
        /// None of these sums has an initializer and nothing here resets them, so code that adds
        /// into them on a reused instance keeps earlier totals.
        /// </summary>
        public double elev, SumV, SumVBrg, SumV1, SumH, SumHs, SumVs, SumVsBrg, SumVs1, SumForcesDr1, SumForcesDr, SumForcesRe, SumForcesRe1,
        SumV1LRFD_S1a, SumV1LRFD_S1b, SumV1LRFD_Service, SumVLRFD_S1a, SumVLRFD_S1b, SumVLRFD_Service, SumVsLRFD_S1a, SumVsLRFD_Pae_S1a, SumVsLRFD_Pir_S1a, SumVsLRFD_S1b, SumVsLRFD_Service,
        SumVs1LRFD_S1a, SumVs1LRFD_Pae_S1a, SumVs1LRFD_Pir_S1a, SumVs1LRFD_S1b, SumVs1LRFD_Service,
        SumForcesDrLRFD_S1a, SumForcesReLRFD_S1a, SumForcesRe1LRFD_S1a,
        SumForcesDrLRFD_S1b, SumForcesReLRFD_S1b, SumForcesRe1LRFD_S1b,
        SumForcesDrLRFD_Service, SumForcesReLRFD_Service, SumForcesRe1LRFD_Service,
        SumForcesDrSLRFD_S1a, SumForcesReSLRFD_S1a, SumForcesRe1SLRFD_S1a,
        SumForcesReS_Pae_LRFD_S1a, SumForcesReS1_Pae_LRFD_S1a, SumForcesDrS_Pae_LRFD_S1a,
        SumForcesReS_Pir_LRFD_S1a, SumForcesReS1_Pir_LRFD_S1a, SumForcesDrS_Pir_LRFD_S1a,
        SumForcesDrSLRFD_S1b, SumForcesReSLRFD_S1b, SumForcesRe1SLRFD_S1b,
        SumForcesDrSLRFD_Service, SumForcesReSLRFD_Service, SumForcesRe1SLRFD_Service,
        SumForcesDrS, SumForcesReS, SumForcesReS1,
        SumMo, SumMr, SumMoS, SumMrS, SumMomDr, SumMomRe, SumMomDrS, SumMomReS,
        SumMoUB, SumMrUB, SumMoSUB, SumMrSUB, SumMomDrUB, SumMomReUB, SumMomDrSUB, SumMomReSUB,
        SumMomDrLRFD_S1a, SumMomReLRFD_S1a, SumMomDrLRFD_S1b, SumMomReLRFD_S1b,
        SumMomDrLRFD_Service, SumMomReLRFD_Service, SumMomDrSLRFD_S1a, SumMomDrSLRFD_Pae_S1a, SumMomDrSLRFD_Pir_S1a, SumMomReSLRFD_S1a, SumMomReSLRFD_Pae_S1a, SumMomReSLRFD_Pir_S1a, SumMomDrSLRFD_S1b, SumMomReSLRFD_S1b,
        SumMomDrSLRFD_Service, SumMomReSLRFD_Service;
        /// <summary>
        /// Both references are null until they are assigned, so reading their members before then
        /// throws a NullReferenceException.
        /// </summary>
        public cBousinesq bous_int, bous;
        public double ResistingForce, ResistingForce1, DrivingForce, ResistingForceS, ResistingForceS1, DrivingForceS;
        public double ResistingMoment, DrivingMoment, ResistingMomentS, DrivingMomentS;
        public double FreinLength;
        public double BaseShear, BaseGridReduction;
        /// <summary>
        /// These are backing fields for the TW_ properties below, which only store and return
        /// values; TW_FS_Overturning is not computed from the moments here.
        /// </summary>
        private double _TW_Height, _TW_Weight, _TW_CG, _TW_OverturningMoment_Pa, _TW_OverturningMoment_Pql, _TW_OverturningMoment_Pqd, _TW_ResistingMoment, _TW_FS_Overturning;
        public double TW_Height { get { return this._TW_Height; } set { _TW_Height = value; } }
        public double TW_Weight { get { return this._TW_Weight; } set { _TW_Weight = value; } }
        public double TW_CG { get { return this._TW_CG; } set { _TW_CG = value; } }
        public double TW_OverturningMoment_Pa { get { return this._TW_OverturningMoment_Pa; } set { _TW_OverturningMoment_Pa = value; } }
        public double TW_OverturningMoment_Pql { get { return this._TW_OverturningMoment_Pql; } set { _TW_OverturningMoment_Pql = value; } }
        public double TW_OverturningMoment_Pqd { get { return this._TW_OverturningMoment_Pqd; } set { _TW_OverturningMoment_Pqd = value; } }
        public double TW_ResistingMoment { get { return this._TW_ResistingMoment; } set { _TW_ResistingMoment = value; } }
        public double TW_FS_Overturning { get { return this._TW_FS_Overturning; } set { _TW_FS_Overturning = value; } }
        /// <summary>
        /// The arrays are allocated at construction. Weight has 12 slots and the other eight have
        /// 27, indexed 0 to 26, so index 27 throws an IndexOutOfRangeException.
        /// </summary>
        public double[] Weight = new double[12], Vert = new double[27], Horiz = new double[27], LenX = new double[27], LenY = new double[27], MomX = new double[27], MomY = new double[27], MomXUB = new double[27], MomYUB = new double[27];
        /// <summary>
        /// It has four slots, indexed 0 to 3, all starting at zero.
        /// </summary>
        public double[] WeightSeismic = new double[4];
        public double Weight_LvlPd = 0;
        /// <summary>
        /// Bousinesq_Mom has no initializer but still defaults to 0, like the explicitly zeroed
        /// fields before it.
        /// </summary>
        public double Nc = 0, Nq = 0, Ng = 0, RW1 = 0, RW2 = 0, Bousinesq_Mom;
    }
}

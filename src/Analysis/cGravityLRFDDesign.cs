/*
 * Runs an LRFD external-stability check for a gravity block wall and reports whether it passes.
 * Calculate drives the work: it prepares geometry, earth forces, weights and moments through the
 * base class. SumForces and SumMoments then build factored vertical, driving and resisting sums
 * for load cases S1a, S1b, Service and their seismic variants. Overturning, eccentricity, sliding
 * and bearing turn those sums into ratios and compare them with the limits in IFoS and seisIFoS.
 * All steps share GlobalVar.Results, GlobalVar.Results_LvlPd, the GlobalVar.Calc_Levelpd flag and
 * _structure, so they must run in the order Calculate uses.
 */
using System;
using MyUtilities;

namespace Analysis
{
    /// <summary>
    /// Many overrides here only forward to the base class. The LRFD-specific work is in SumForces,
    /// SumMoments, both CalcSliding overloads, the eccentricity checks, CalcBearing and Calculate.
    /// They all read and write the same global result objects, so a method run out of order sees
    /// stale sums from an earlier pass.
    /// </summary>
    public class cGravityLRFDDesign : cGravityAASHTO96
    {
        /// <summary>
        /// The design method is set here because CalcSliding's seismic branch and Calculate's final
        /// eccentricity gate both test DesignMethod. Any change to it after construction alters
        /// which checks decide the result.
        /// </summary>
        public cGravityLRFDDesign(cSection vsection) : base(vsection)
        {
            // The if/else copies vsection.Bousinesq into _Bousinesq unchanged; both branches
            // amount to a plain assignment.
            if (vsection.Bousinesq)
                _Bousinesq = true;
            else
                _Bousinesq = false;
            //AASHTO LRFD 2007
            _Section.DesignMethod = TDesignMethod.AASHTO_LRFD;
        }
        /// <summary>
        /// The base initialization runs first, so SetupSeismic works on freshly reset state.
        /// SetupSeismic is reached only when the structure's seismic switch is on.
        /// </summary>
        public override void CalcInitialize()
        {
            base.CalcInitialize();
            if (_structure.Seismic.SeismicOn) SetupSeismic();
        }
        /// <summary>
        /// This forwards to the base with no change. Being an override, it lets a subclass of this
        /// class replace the seismic setup without touching CalcInitialize.
        /// </summary>
        public override void SetupSeismic()
        {
            base.SetupSeismic();
        }
        /// <summary>
        /// This forwards to the base. Calculate calls it with "External" and true during the
        /// concrete leveling-pad pass to set ExternalEP_lvlpad.FFaceAngle.
        /// </summary>
        public override double SetFaceAngle(string vgravity, bool vlvlpad)
        {
            return base.SetFaceAngle(vgravity, vlvlpad);
        }
        /// <summary>
        /// This forwards to the base. Calculate runs it right after CalcGeometry and before
        /// CalcWeights, so the earth forces exist before weights and verticals are built.
        /// </summary>
        public override void CalcEarthForces()
        {
            base.CalcEarthForces();
        }
        /// <summary>
        /// This forwards to the base unchanged; no LRFD-specific height rule is applied here.
        /// </summary>
        public override double GetHeight(double vht)
        {
            return base.GetHeight(vht);
        }
        /// <summary>
        /// This forwards to the base. Calculate passes Ht - DesignHt, so geometry is built for the
        /// height above the design cut rather than the full wall height.
        /// </summary>
        public override void CalcGeometry(double vht)
        {
            base.CalcGeometry(vht);
        }
        /// <summary>
        /// This forwards to the base. It must run before CalcVerticals, which Calculate calls next,
        /// because the vertical terms are built from these weights.
        /// </summary>
        public override void CalcWeights()
        {
            base.CalcWeights();
        }
        /// <summary>
        /// This forwards to the base. Calculate calls it after CalcHorizontals and before the soil
        /// and combined centre-of-mass steps.
        /// </summary>
        public override void CalcCenterOfMassBlock()
        {
            base.CalcCenterOfMassBlock();
        }
        /// <summary>
        /// This forwards to the base; it runs between the block centre-of-mass step and
        /// CalcCenterOfMassBlockSoil.
        /// </summary>
        public override void CalcCenterOfMassSoil()
        {
            base.CalcCenterOfMassSoil();
        }

        /// <summary>
        /// This forwards to the base. The base fills GlobalVar.Results.Vert, the array that every
        /// vertical sum in SumForces reads by index.
        /// </summary>
        public override void CalcVerticals()
        {
            base.CalcVerticals();
        }
        /// <summary>
        /// This forwards to the base; the index argument is passed through unchanged.
        /// </summary>
        public override double CalcSeismicMass(int vidx)
        {
            return base.CalcSeismicMass(vidx);
        }
        /// <summary>
        /// This forwards to the base. The base fills GlobalVar.Results.Horiz, which the
        /// driving-force sums in SumForces read.
        /// </summary>
        public override void CalcHorizontals()
        {
            base.CalcHorizontals();
        }
        /// <summary>
        /// This forwards to the base. Calculate calls it just before CalcMoments.
        /// </summary>
        public override void CalcLengths()
        {
            base.CalcLengths();
        }
        /// <summary>
        /// This forwards to the base. The base fills MomX and MomY, which SumMoments combines with
        /// load factors.
        /// </summary>
        public override void CalcMoments()
        {
            base.CalcMoments();
        }
        /// <summary>
        /// Multiplies each vertical and horizontal force term by its load factor and stores the
        /// totals in GlobalVar.Results. S1a uses factor index 1 on most vertical terms and index 0
        /// on the rest; S1b uses index 0 throughout; Service uses index 4; the seismic cases use
        /// indices 2 and 3. Sums named "V" leave out the Vert[18] term, while sums named "V1" add
        /// it through the lp variables. Driving sums that come out zero or negative are raised to
        /// 1.
        /// </summary>
        public override void SumForces()
        {
            double lp1 = _structure.Geometry.LPThickness;
            double lp4 = 0;
            double lp5 = 0;
            // The pad term factored for S1a takes Gd_DC[1] for a concrete pad and Gd_EV[1]
            // otherwise. This test reads the pad type from _Section.TheWall, not from _structure.
            if (_Section.TheWall.LevelingPad == LevelingPdTypes.lpConcrete) lp1 = GlobalVar.Results.Vert[18] * _structure.Factors.Gd_DC[1]; else lp1 = GlobalVar.Results.Vert[18] * _structure.Factors.Gd_EV[1];

            // This is the S1b version of the pad term, using factor index 0. Only SumV1LRFD_S1b
            // uses it.
            if (_Section.TheWall.LevelingPad == LevelingPdTypes.lpConcrete) lp4 = GlobalVar.Results.Vert[18] * _structure.Factors.Gd_DC[0];else lp4 = GlobalVar.Results.Vert[18] * _structure.Factors.Gd_EV[0];
            // For the Service case only a concrete pad adds its Vert[18] term. Any other pad type
            // leaves lp5 at 0, so SumV1LRFD_Service then equals SumVLRFD_Service.
            if (_Section.TheWall.LevelingPad == LevelingPdTypes.lpConcrete) lp5 = GlobalVar.Results.Vert[18] * _structure.Factors.Gd_DC[4]; else lp5 = 0;

            // This vertical total carries no Vert[18] term. The block-level sliding resistance in
            // both CalcSliding overloads and the block-level eccentricity in EccentricityLoads
            // divide or multiply by it.
            GlobalVar.Results.SumVLRFD_S1a =
                GlobalVar.Results.Vert[0] * _structure.Factors.Gd_EV[1] +
                GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[1] +
                GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[1] +
                GlobalVar.Results.Vert[7] * _structure.Factors.Gd_LL[1] +
                GlobalVar.Results.Vert[26] * _structure.Factors.Gd_LL[1] +
                GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[1] +
                GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[0] +
                GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[0] +
                GlobalVar.Results.Vert[25] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[0] +
                GlobalVar.Results.Vert[20] * _structure.Factors.Gd_EV[0] +
                GlobalVar.Results.Vert[21] * _structure.Factors.Gd_DC[1];

            // This is the same total as SumVLRFD_S1a plus lp1. The foundation-level eccentricity
            // and the static bearing pressure in CalcBearing use this total.
            GlobalVar.Results.SumV1LRFD_S1a =
                GlobalVar.Results.Vert[0] * _structure.Factors.Gd_EV[1] +
                GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[1] +
                GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[1] +
                GlobalVar.Results.Vert[7] * _structure.Factors.Gd_LL[1] +
                GlobalVar.Results.Vert[26] * _structure.Factors.Gd_LL[1] +
                GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[1] +
                GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[0] +
                GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.Vert[25] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[0] +

                lp1 +
                GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[0] +
                GlobalVar.Results.Vert[20] * _structure.Factors.Gd_EV[0] +
                GlobalVar.Results.Vert[21] * _structure.Factors.Gd_DC[1];
            // This horizontal total is the sliding driving force for S1a. Horiz[21] takes Gd_DC[1]
            // while the other terms take index 0 factors.
            GlobalVar.Results.SumForcesDrLRFD_S1a =
                GlobalVar.Results.Horiz[9] * _structure.Factors.Gd_EH[0] +
                GlobalVar.Results.Horiz[10] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.Horiz[25] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.Horiz[11] * _structure.Factors.Gd_ES[0] +
                GlobalVar.Results.Horiz[18] * _structure.Factors.Gd_EV[0] +
                GlobalVar.Results.Horiz[19] * _structure.Factors.Gd_EV[0] +
                GlobalVar.Results.Horiz[21] * _structure.Factors.Gd_DC[1];
            // A driving total of zero or less is replaced by 1 so that the Re/Dr sliding ratios
            // later never divide by zero or change sign. For example, a total of -3 becomes 1, and
            // the sliding ratio then equals the resisting force itself.
            if (GlobalVar.Results.SumForcesDrLRFD_S1a <= 0) GlobalVar.Results.SumForcesDrLRFD_S1a = 1;

            //S1 -
            GlobalVar.Results.SumVLRFD_S1b =
                GlobalVar.Results.Vert[0] * _structure.Factors.Gd_EV[0] +
                GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[0] +
                GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[0] +
                GlobalVar.Results.Vert[7] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.Vert[26] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[0] +
                GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[0] +
                GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.Vert[25] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[0] +
                GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[0] +
                GlobalVar.Results.Vert[20] * _structure.Factors.Gd_EV[0] +
                GlobalVar.Results.Vert[21] * _structure.Factors.Gd_DC[0];
            // This total adds lp4, the index 0 pad term, to the S1b vertical sum.
            // EccentricityLoads and CalcBearing divide by it.
            GlobalVar.Results.SumV1LRFD_S1b =
                GlobalVar.Results.Vert[0] * _structure.Factors.Gd_EV[0] +
                GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[0] +
                GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[0] +
                lp4 +
                GlobalVar.Results.Vert[7] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.Vert[26] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[0] +
                GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[0] +
                GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.Vert[25] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[0] +
                GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[0] +
                GlobalVar.Results.Vert[20] * _structure.Factors.Gd_EV[0] +
                GlobalVar.Results.Vert[21] * _structure.Factors.Gd_DC[0];
            // The S1b driving total matches the S1a one except that Horiz[21] takes Gd_DC[0].
            GlobalVar.Results.SumForcesDrLRFD_S1b =
                GlobalVar.Results.Horiz[9] * _structure.Factors.Gd_EH[0] +
                GlobalVar.Results.Horiz[10] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.Horiz[25] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.Horiz[11] * _structure.Factors.Gd_ES[0] +
                GlobalVar.Results.Horiz[18] * _structure.Factors.Gd_EV[0] +
                GlobalVar.Results.Horiz[19] * _structure.Factors.Gd_EV[0] +
                GlobalVar.Results.Horiz[21] * _structure.Factors.Gd_DC[0];

            // The same floor of 1 as for S1a protects the S1b sliding ratios.
            if (GlobalVar.Results.SumForcesDrLRFD_S1b <= 0) GlobalVar.Results.SumForcesDrLRFD_S1b = 1;
            //Service
            GlobalVar.Results.SumVLRFD_Service =
                GlobalVar.Results.Vert[0] * _structure.Factors.Gd_EV[4] +
                GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[4] +
                GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[4] +
                GlobalVar.Results.Vert[7] * _structure.Factors.Gd_LL[4] +
                GlobalVar.Results.Vert[26] * _structure.Factors.Gd_LL[4] +
                GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[4] +
                GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[4] +
                GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[4] +
                GlobalVar.Results.Vert[25] * _structure.Factors.Gd_LL[4] +
                GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[4] +
                GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[4] +
                GlobalVar.Results.Vert[20] * _structure.Factors.Gd_EV[4] +
                GlobalVar.Results.Vert[21] * _structure.Factors.Gd_DC[4];
            // The Service V1 total adds lp5, which is non-zero only for a concrete pad.
            GlobalVar.Results.SumV1LRFD_Service =
                GlobalVar.Results.Vert[0] * _structure.Factors.Gd_EV[4] +
                GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[4] +
                GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[4] +
                GlobalVar.Results.Vert[7] * _structure.Factors.Gd_LL[4] +
                GlobalVar.Results.Vert[26] * _structure.Factors.Gd_LL[4] +
                GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[4] +
                GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[4] +
                GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[4] +
                GlobalVar.Results.Vert[25] * _structure.Factors.Gd_LL[4] +
                GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[4] +

                lp5 +
                GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[4] +
                GlobalVar.Results.Vert[20] * _structure.Factors.Gd_EV[4] +
                GlobalVar.Results.Vert[21] * _structure.Factors.Gd_DC[4];
            // The Service driving total is floored at 1 below, the same way as the strength cases.
            GlobalVar.Results.SumForcesDrLRFD_Service =
                GlobalVar.Results.Horiz[9] * _structure.Factors.Gd_EH[4] +
                GlobalVar.Results.Horiz[10] * _structure.Factors.Gd_LL[4] +
                GlobalVar.Results.Horiz[25] * _structure.Factors.Gd_LL[4] +
                GlobalVar.Results.Horiz[11] * _structure.Factors.Gd_ES[4] +
                GlobalVar.Results.Horiz[18] * _structure.Factors.Gd_EV[4] +
                GlobalVar.Results.Horiz[19] * _structure.Factors.Gd_EV[4] +
                GlobalVar.Results.Horiz[21] * _structure.Factors.Gd_DC[4];
            // This guards the Service ratios against a non-positive driving total.
            if (GlobalVar.Results.SumForcesDrLRFD_Service <= 0) GlobalVar.Results.SumForcesDrLRFD_Service = 1;
            // Generate Seismic Conditions
            double lp2,lp6,a1;
            // The seismic totals are built only when the seismic switch is on. Otherwise the
            // seismic fields in GlobalVar.Results keep whatever values they held before this call.
            if (_structure.Seismic.SeismicOn)
            {
                lp2 = 0;
                lp6 = 0;
                // The seismic pad terms read Vert[18] from GlobalVar.Results_LvlPd, not from
                // GlobalVar.Results, and test _structure.LevelingPad. A gravel pad takes Gd_EV[3];
                // any other pad type takes Gd_DC[3].
                if (_structure.LevelingPad == LevelingPdTypes.lpGravel) lp2 = GlobalVar.Results_LvlPd.Vert[18] * _structure.Factors.Gd_EV[3]; else lp2 = GlobalVar.Results_LvlPd.Vert[18] * _structure.Factors.Gd_DC[3];
                // lp6 is computed with exactly the same expression as lp2. It is kept separate
                // because lp6 feeds the S1b and Service V1 totals while lp2 feeds the S1a ones.
                if (_structure.LevelingPad == LevelingPdTypes.lpGravel) lp6 = GlobalVar.Results_LvlPd.Vert[18] * _structure.Factors.Gd_EV[3]; else lp6 = GlobalVar.Results_LvlPd.Vert[18] * _structure.Factors.Gd_DC[3];

                //S1 +
                GlobalVar.Results.SumVsLRFD_S1a =
                    GlobalVar.Results.Vert[0] * _structure.Factors.Gd_EV[3] +
                    GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[3] +
                    GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[3] +
                    GlobalVar.Results.Vert[7] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Vert[26] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[2] +
                    GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[2] +
                    GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Vert[25] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[2] +

                    GlobalVar.Results.Vert[13] * _structure.Factors.Gd_DC[3] +
                    GlobalVar.Results.Vert[16] * _structure.Factors.Gd_EH[2] +
                    GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[3] +
                    GlobalVar.Results.Vert[21] * _structure.Factors.Gd_DC[3];
                // This total has the same terms and factors as SumVsLRFD_S1a, only in a different
                // order, so both come out equal.
                GlobalVar.Results.SumVsLRFD_Pae_S1a =
                     GlobalVar.Results.Vert[0] * _structure.Factors.Gd_EV[3] +
                     GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[3] +
                     GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[3] +
                     GlobalVar.Results.Vert[7] * _structure.Factors.Gd_LL[2] +
                     GlobalVar.Results.Vert[26] * _structure.Factors.Gd_LL[2] +
                     GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[2] +
                     GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[2] +
                     GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[2] +
                     GlobalVar.Results.Vert[25] * _structure.Factors.Gd_LL[2] +
                     GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[2] +
                     GlobalVar.Results.Vert[16] * _structure.Factors.Gd_EH[2] +
                     GlobalVar.Results.Vert[13] * _structure.Factors.Gd_DC[3] +
                     GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[3] +
                     GlobalVar.Results.Vert[21] * _structure.Factors.Gd_DC[3];
    // a1 takes the larger of the factored Vert[9] and the average of the factored Vert[9] and
    // Vert[16]. That is the same as testing whether Vert[9] exceeds Vert[16]. With factored values
    // 10 and 4, the average is 7, so a1 = 10. With 10 and 14, the average is 12, so a1 = 12.
    if (GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[2] > 0.5 * GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[2] + 0.5 * GlobalVar.Results.Vert[16] * _structure.Factors.Gd_EH[2]) 
        a1 = GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[2]; 
    else a1 = 0.5 * GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[2] + 0.5 * GlobalVar.Results.Vert[16] * _structure.Factors.Gd_EH[2];
                // In this variant a1 stands in for the separate Vert[9] and Vert[16] terms, and
                // the Vert[13] term is halved.
                GlobalVar.Results.SumVsLRFD_Pir_S1a =
                    GlobalVar.Results.Vert[0] * _structure.Factors.Gd_EV[3] +
                    GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[3] +
                    GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[3] +
                    GlobalVar.Results.Vert[7] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Vert[26] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[2] +
                    GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Vert[25] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[2] +
                    0.5 * GlobalVar.Results.Vert[13] * _structure.Factors.Gd_DC[3] +
                     a1+
                     GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[3] +
                    GlobalVar.Results.Vert[21] * _structure.Factors.Gd_DC[3];

                // This is the seismic S1a vertical total with lp2 added, so it includes the pad
                // term. Foundation-level sliding, eccentricity and seismic bearing pressure use
                // this sum.
                GlobalVar.Results.SumVs1LRFD_S1a = GlobalVar.Results.Vert[0] * _structure.Factors.Gd_EV[3] +
                   GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[3] +
                   GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[3] +
                   lp2 +
                   GlobalVar.Results.Vert[7] * _structure.Factors.Gd_LL[2] +
                   GlobalVar.Results.Vert[26] * _structure.Factors.Gd_LL[2] +
                   GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[2] +
                   GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[2] +
                   GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[2] +
                   GlobalVar.Results.Vert[25] * _structure.Factors.Gd_LL[2] +
                   GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[2] +

                   GlobalVar.Results.Vert[13] * _structure.Factors.Gd_DC[3] +
                   GlobalVar.Results.Vert[16] * _structure.Factors.Gd_EH[2] +
                   GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[3] +
                   GlobalVar.Results.Vert[21] * _structure.Factors.Gd_DC[3];
       // Here the Vert[13] term is halved and lp2 is included. Vert[26] is added at the end rather
       // than in its usual place; the sum is unaffected by order.
       GlobalVar.Results.SumVs1LRFD_Pae_S1a =
            GlobalVar.Results.Vert[0] * _structure.Factors.Gd_EV[3] +
            GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[3] +
            GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[3] +
            lp2 +
            GlobalVar.Results.Vert[7] * _structure.Factors.Gd_LL[2] +
            GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[2] +
            GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[2] +
            GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[2] +
            GlobalVar.Results.Vert[25] * _structure.Factors.Gd_LL[2] +
            GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[2] +
            0.5 * (GlobalVar.Results.Vert[13] * _structure.Factors.Gd_DC[3]) +
            GlobalVar.Results.Vert[16] * _structure.Factors.Gd_EH[2] +
            GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[3] +
            GlobalVar.Results.Vert[21] * _structure.Factors.Gd_DC[3] +
            GlobalVar.Results.Vert[26] * _structure.Factors.Gd_LL[2];
        // This recomputes a1 with the same rule as before. Written as 0.5 * (a + b), it gives the
        // same value as the earlier 0.5 * a + 0.5 * b form, so a1 is unchanged unless Vert has
        // changed in between.
        if (GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[2] > 0.5 * (GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[2] + GlobalVar.Results.Vert[16] * _structure.Factors.Gd_EH[2])) a1 = GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[2]; else a1 = 0.5 * (GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[2] + GlobalVar.Results.Vert[16] * _structure.Factors.Gd_EH[2]);

        // This variant uses a1 in place of the Vert[9] and Vert[16] terms like SumVsLRFD_Pir_S1a.
        // Unlike that sum, it keeps the full Vert[13] term and adds lp2.
        GlobalVar.Results.SumVs1LRFD_Pir_S1a = GlobalVar.Results.Vert[0] * _structure.Factors.Gd_EV[3] +
            GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[3] +
            GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[3] +
            lp2 +
            GlobalVar.Results.Vert[7] * _structure.Factors.Gd_LL[2] +
            GlobalVar.Results.Vert[26] * _structure.Factors.Gd_LL[2] +
            GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[2] +
            GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[2] +
            GlobalVar.Results.Vert[25] * _structure.Factors.Gd_LL[2] +
            GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[2] +
            GlobalVar.Results.Vert[13] * _structure.Factors.Gd_DC[3] +
a1+
            GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[3] +
            GlobalVar.Results.Vert[21] * _structure.Factors.Gd_DC[3];

                // This is the seismic S1a driving total. Horiz[13] takes Gd_DC[3], and the seismic
                // sliding ratios divide by this sum.
                GlobalVar.Results.SumForcesDrSLRFD_S1a =
                    GlobalVar.Results.Horiz[9] * _structure.Factors.Gd_EH[2] +
                    GlobalVar.Results.Horiz[10] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Horiz[11] * _structure.Factors.Gd_ES[2] +
                    GlobalVar.Results.Horiz[25] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Horiz[13] * _structure.Factors.Gd_DC[3] +
                    GlobalVar.Results.Horiz[16] * _structure.Factors.Gd_EH[2] +
                    GlobalVar.Results.Horiz[19] * _structure.Factors.Gd_EV[3] +
                    GlobalVar.Results.Horiz[21] * _structure.Factors.Gd_DC[3];
                // Like the static cases, the seismic driving total is floored at 1 to keep the
                // ratios finite and positive.
                if (GlobalVar.Results.SumForcesDrSLRFD_S1a <= 0) GlobalVar.Results.SumForcesDrSLRFD_S1a = 1;

                // The five Horiz terms in parentheses are added without load factors and then
                // halved. Per the comments further down, indices 12 to 15 are wall and
                // unconsolidated-fill terms.
                GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a =
                GlobalVar.Results.Horiz[9] * _structure.Factors.Gd_EH[2] +
                GlobalVar.Results.Horiz[10] * _structure.Factors.Gd_LL[2] +
                GlobalVar.Results.Horiz[25] * _structure.Factors.Gd_LL[2] +
                GlobalVar.Results.Horiz[11] * _structure.Factors.Gd_ES[2] +
                GlobalVar.Results.Horiz[16] * _structure.Factors.Gd_EH[2] +
                0.5 * (GlobalVar.Results.Horiz[12] +
                GlobalVar.Results.Horiz[13] +
                GlobalVar.Results.Horiz[14] +
                GlobalVar.Results.Horiz[15] +
                GlobalVar.Results.Horiz[17]);
                if (GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a <= 0) GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a = 1;
                // This time a1 is a horizontal quantity. It keeps Horiz[9] at its static factor
                // EH[0] when that is larger; otherwise it takes Horiz[9] at the seismic factor
                // EH[2] plus half of Horiz[16] at EH[2].
                if (GlobalVar.Results.Horiz[9] * _structure.Factors.Gd_EH[0] > GlobalVar.Results.Horiz[9] * _structure.Factors.Gd_EH[2] +
                    _structure.ResultData.Horiz[16]*0.5* _structure.Factors.Gd_EH[2])
                    a1 = GlobalVar.Results.Horiz[9] * _structure.Factors.Gd_EH[0];
                else
                    a1 = GlobalVar.Results.Horiz[9] * _structure.Factors.Gd_EH[2] + GlobalVar.Results.Horiz[16]*0.5 * _structure.Factors.Gd_EH[2];

                // In this variant the five inertia-related Horiz terms are added in full and
                // unfactored, and a1 replaces the separate Horiz[9] term.
                GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a =
                    GlobalVar.Results.Horiz[10] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Horiz[25] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Horiz[11] * _structure.Factors.Gd_ES[2] +
                a1+
                    (GlobalVar.Results.Horiz[12] + // Wall
                    GlobalVar.Results.Horiz[13] + //Pae - Wall only
                    GlobalVar.Results.Horiz[14] + // unconsolidated Fill
                    GlobalVar.Results.Horiz[15] + // Pae - unconsolidated Fill only
                    GlobalVar.Results.Horiz[17]);
                if (GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a <= 0) GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a = 1;
                // a1 is reset to the vertical rule from earlier, overwriting the horizontal value,
                // because the S1b vertical total below expects the vertical form.
                if (GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[2] > 0.5 * (GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[2] + GlobalVar.Results.Vert[16] * _structure.Factors.Gd_EH[2])) a1 = GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[2]; else a1 = 0.5 * (GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[2] + GlobalVar.Results.Vert[16] * _structure.Factors.Gd_EH[2]);
                // S1-
                GlobalVar.Results.SumVsLRFD_S1b =
                    GlobalVar.Results.Vert[0] * _structure.Factors.Gd_DC[2] +
                    GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[2] +
                    GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[2] +
                    GlobalVar.Results.Vert[7] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Vert[26] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[2] +
                    GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Vert[25] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[2] +
                    GlobalVar.Results.Vert[13] * _structure.Factors.Gd_DC[2] +
                    a1 +
                    GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[2];
                // This S1b total uses index 2 on every term and includes lp6. It keeps Vert[9] and
                // Vert[16] separately rather than using a1.
                GlobalVar.Results.SumVs1LRFD_S1b =
                    GlobalVar.Results.Vert[0] * _structure.Factors.Gd_EV[2] +
                    GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[2] +
                    GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[2] +
                    lp6 +
                    GlobalVar.Results.Vert[7] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Vert[26] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[2] +
                    GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[2] +
                    GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Vert[25] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[2] +
                    GlobalVar.Results.Vert[13] * _structure.Factors.Gd_DC[2] +
                    GlobalVar.Results.Vert[16] * _structure.Factors.Gd_EH[2] +
                    GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[2];
                // The seismic Service V1 total uses factor index 4 on every term but includes lp6,
                // which was factored with index 3.
                GlobalVar.Results.SumVs1LRFD_Service =
                    GlobalVar.Results.Vert[0] * _structure.Factors.Gd_EV[4] +
                    GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[4] +
                    GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[4] +
                    lp6 +
                    GlobalVar.Results.Vert[7] * _structure.Factors.Gd_LL[4] +
                    GlobalVar.Results.Vert[26] * _structure.Factors.Gd_LL[4] +
                    GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[4] +
                    GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[4] +
                    GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[4] +
                    GlobalVar.Results.Vert[25] * _structure.Factors.Gd_LL[4] +
                    GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[4] +
                    GlobalVar.Results.Vert[13] * _structure.Factors.Gd_DC[4] +
                    GlobalVar.Results.Vert[16] * _structure.Factors.Gd_EH[4] +
                    GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[4];
                // The S1b seismic driving total uses index 2 on every term, including the
                // dead-weight terms, which take index 3 in the S1a version.
                GlobalVar.Results.SumForcesDrSLRFD_S1b =
                    GlobalVar.Results.Horiz[9] * _structure.Factors.Gd_EH[2] +
                    GlobalVar.Results.Horiz[10] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Horiz[25] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.Horiz[11] * _structure.Factors.Gd_ES[2] +
                    GlobalVar.Results.Horiz[13] * _structure.Factors.Gd_DC[2] +
                    GlobalVar.Results.Horiz[16] * _structure.Factors.Gd_EH[2] +
                    GlobalVar.Results.Horiz[19] * _structure.Factors.Gd_EV[2] +
                    GlobalVar.Results.Horiz[21] * _structure.Factors.Gd_DC[2];
                if (GlobalVar.Results.SumForcesDrSLRFD_S1b <= 0) GlobalVar.Results.SumForcesDrSLRFD_S1b = 1;
            }

            // The static S1a totals are copied to ResultData on every pass. A later pass therefore
            // overwrites what an earlier pass stored here.
            _structure.ResultData.SumVLRFD_S1a = GlobalVar.Results.SumVLRFD_S1a;
            _structure.ResultData.SumForcesDrLRFD_S1a = GlobalVar.Results.SumForcesDrLRFD_S1a;
            // For a gravel pad whose design height is within 0.1 of the total height, the
            // leveling-pad snapshot below is forced even when Calc_Levelpd is false.
            bool overide = false;

            if (GlobalVar.LevelingPad == LevelingPdTypes.lpGravel ) 
                if (_structure.Geometry.DesignHt > _structure.Geometry.Ht - 0.1 ) 
            overide = true;

            // The current totals are copied into GlobalVar.Results_LvlPd. A later pass that
            // refills GlobalVar.Results then does not change the values kept for leveling-pad
            // reporting.
            if (GlobalVar.Calc_Levelpd || overide)
            {
                GlobalVar.Results_LvlPd.SumVLRFD_S1a = GlobalVar.Results.SumVLRFD_S1a;
                GlobalVar.Results_LvlPd.SumV1LRFD_S1a = GlobalVar.Results.SumV1LRFD_S1a;
                GlobalVar.Results_LvlPd.SumVs1LRFD_Pae_S1a = GlobalVar.Results.SumVs1LRFD_Pae_S1a;
                GlobalVar.Results_LvlPd.SumVs1LRFD_Pir_S1a = GlobalVar.Results.SumVs1LRFD_Pir_S1a;

                GlobalVar.Results_LvlPd.SumVLRFD_S1b = GlobalVar.Results.SumVLRFD_S1b;
                GlobalVar.Results_LvlPd.SumV1LRFD_S1b = GlobalVar.Results.SumV1LRFD_S1b;
                GlobalVar.Results_LvlPd.SumForcesDrLRFD_S1b = GlobalVar.Results.SumForcesDrLRFD_S1b;
                GlobalVar.Results_LvlPd.SumForcesDrLRFD_S1a = GlobalVar.Results.SumForcesDrLRFD_S1a;

                GlobalVar.Results_LvlPd.SumVLRFD_Service = GlobalVar.Results.SumVLRFD_Service;
                GlobalVar.Results_LvlPd.SumV1LRFD_Service = GlobalVar.Results.SumV1LRFD_Service;
                GlobalVar.Results_LvlPd.SumForcesDrLRFD_Service = GlobalVar.Results.SumForcesDrLRFD_Service;
                // SumForcesReLRFD_Service is not computed in this method, so whatever value the
                // results object holds at this point is the one copied.
                GlobalVar.Results_LvlPd.SumForcesRe1LRFD_Service = GlobalVar.Results.SumForcesReLRFD_Service;

                // The seismic copies are made only when the seismic switch is on. The Service
                // seismic fields and the Re Pae/Pir fields are not computed in this method and
                // carry over their existing values.
                if (_structure.Seismic.SeismicOn)
                {
                    GlobalVar.Results_LvlPd.SumVsLRFD_S1a = GlobalVar.Results.SumVsLRFD_S1a;
                    GlobalVar.Results_LvlPd.SumVs1LRFD_S1a = GlobalVar.Results.SumVs1LRFD_S1a;
                    GlobalVar.Results_LvlPd.SumVsLRFD_Pae_S1a = GlobalVar.Results.SumVsLRFD_Pae_S1a;
                    GlobalVar.Results_LvlPd.SumVsLRFD_Pir_S1a = GlobalVar.Results.SumVsLRFD_Pir_S1a;
                    GlobalVar.Results_LvlPd.SumVs1LRFD_Pae_S1a = GlobalVar.Results.SumVs1LRFD_Pae_S1a;
                    GlobalVar.Results_LvlPd.SumVs1LRFD_Pir_S1a = GlobalVar.Results.SumVs1LRFD_Pir_S1a;

                    GlobalVar.Results_LvlPd.SumVsLRFD_S1b = GlobalVar.Results.SumVsLRFD_S1b;
                    GlobalVar.Results_LvlPd.SumVs1LRFD_S1b = GlobalVar.Results.SumVs1LRFD_S1b;
                    GlobalVar.Results_LvlPd.SumForcesDrSLRFD_S1b = GlobalVar.Results.SumForcesDrSLRFD_S1b;
                    GlobalVar.Results_LvlPd.SumForcesDrSLRFD_S1a = GlobalVar.Results.SumForcesDrSLRFD_S1a;

                    GlobalVar.Results_LvlPd.SumVsLRFD_Service = GlobalVar.Results.SumVsLRFD_Service;
                    GlobalVar.Results_LvlPd.SumVs1LRFD_Service = GlobalVar.Results.SumVs1LRFD_Service;
                    GlobalVar.Results_LvlPd.SumForcesDrSLRFD_Service = GlobalVar.Results.SumForcesDrSLRFD_Service;
                    GlobalVar.Results_LvlPd.SumForcesReSLRFD_Service = GlobalVar.Results.SumForcesReSLRFD_Service;

                    // These two fields are assigned the same values already copied earlier in this
                    // block and before it, so the repeat does not change them.
                    GlobalVar.Results_LvlPd.SumVs1LRFD_Pae_S1a = GlobalVar.Results.SumVs1LRFD_Pae_S1a;
                    GlobalVar.Results_LvlPd.SumVs1LRFD_Pir_S1a = GlobalVar.Results.SumVs1LRFD_Pir_S1a;
                    GlobalVar.Results_LvlPd.SumForcesReS_Pae_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a;
                    GlobalVar.Results_LvlPd.SumForcesReS_Pir_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a;
                    GlobalVar.Results_LvlPd.SumForcesDrS_Pae_LRFD_S1a = GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a;
                    GlobalVar.Results_LvlPd.SumForcesDrS_Pir_LRFD_S1a = GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a;
                }


            }
        }
        /// <summary>
        /// This forwards to the base. Calculate stores the result, but only the AASHTO_2002 design
        /// method lets it decide the outcome.
        /// </summary>
        public override bool CalcOverturning()
        {
            return base.CalcOverturning();
        }
        /// <summary>
        /// This checks sliding at the base of the lowest wall block. The resisting force is
        /// SumVLRFD_S1a * tan(Slope) + intercept, scaled by RF_GSL[0], and the check passes when
        /// resistance over driving exceeds 1. For example, a vertical total of 100, tan = 0.5,
        /// intercept 10 and factor 1 give 60; against a driving total of 40 the ratio is 1.5, a
        /// pass.
        /// </summary>
        public override bool CalcSliding()
        {
            double f29 = 0;
            double lf50a = 0;
            // The friction angle comes from the last entry of WallBlocks and is used in radians by
            // Math.Tan. An empty WallBlocks list makes this index throw.
            f29 = _structure.WallBlocks[_structure.WallBlocks.Count - 1].Slope;
            // For this one vendor name only, the intercept is multiplied by the number of blocks
            // in the last wall block. Every other vendor uses the intercept as stored.
            if (_structure.BlkVendor == "Ultrablock")
                lf50a = _structure.WallBlocks[_structure.WallBlocks.Count - 1].Intercept_M * _structure.WallBlocks[_structure.WallBlocks.Count - 1].Blocks.Count;
            else
                lf50a = _structure.WallBlocks[_structure.WallBlocks.Count - 1].Intercept_M;
            GlobalVar.Results.SumForcesReLRFD_S1a =
                (GlobalVar.Results.SumVLRFD_S1a * Math.Tan(f29) + lf50a) * _structure.Factors.RF_GSL[0];
            _structure.ResultData.SumForcesReLRFD_S1a = GlobalVar.Results.SumForcesReLRFD_S1a;
            _structure.OFoS.Sliding = GlobalVar.Results.SumForcesReLRFD_S1a / GlobalVar.Results.SumForcesDrLRFD_S1a;
            // The seismic resistance uses a factor of 1 rather than RF_GSL. The seismic branch
            // runs only under AASHTO_LRFD, which the constructor sets.
            if (_structure.Seismic.SeismicOn && _Section.DesignMethod == TDesignMethod.AASHTO_LRFD)
            {
                GlobalVar.Results.SumForcesReSLRFD_S1a = (GlobalVar.Results.SumVsLRFD_S1a * Math.Tan(f29) + lf50a) * 1;
                _structure.ResultData.SumForcesReSLRFD_S1a = GlobalVar.Results.SumForcesReSLRFD_S1a;
                // The seismic ratio is stored as a float through Convert.ToSingle. The return test
                // below recomputes it in double precision.
                _structure.seisOFoS.Sliding = System.Convert.ToSingle(GlobalVar.Results.SumForcesReSLRFD_S1a / GlobalVar.Results.SumForcesDrSLRFD_S1a);
                // Both the static and the seismic ratio must be strictly above 1; a ratio of
                // exactly 1 fails.
                if (GlobalVar.Results.SumForcesReLRFD_S1a / GlobalVar.Results.SumForcesDrLRFD_S1a > 1 && GlobalVar.Results.SumForcesReSLRFD_S1a / GlobalVar.Results.SumForcesDrSLRFD_S1a > 1) return true;
                else
                    return false;
            }
            else
                return (GlobalVar.Results.SumForcesReLRFD_S1a / GlobalVar.Results.SumForcesDrLRFD_S1a > 1);
        }
        /// <summary>
        /// This overload splits sliding by pad type and by the Calc_Levelpd flag. A concrete pad in
        /// the leveling-pad pass checks the foundation interface. A concrete pad in the block pass
        /// checks the top of the pad. A gravel pad checks both the block base and the foundation.
        /// Each path writes OFoS.Sliding and/or OFoS.SlidingFndn, and the seismic checks follow.
        /// </summary>
        public override bool CalcSliding(double lpad)
        {
            double angw = 0;
            // The default friction angle is atan(LevelingPadInteraction * tan 40°). With an
            // interaction of 0.8, that is atan(0.8 * 0.839) = atan(0.671), about 33.9°. The
            // concrete top-of-pad branch replaces this value.
            double tl = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40.0)));
            // This overload uses StoneIntercept_M and multiplies it by GeoPts.BottomBack.X. The
            // plain CalcSliding uses Intercept_M without that scaling.
            double lf50a = _structure.WallBlocks[_structure.WallBlocks.Count - 1].StoneIntercept_M;
            if (GlobalVar.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                // Only the foundation-interface ratio SlidingFndn is set in this branch.
                // OFoS.Sliding keeps the value from the plain CalcSliding call that Calculate runs
                // first.
                if (GlobalVar.Calc_Levelpd==true)// MnDOT Concrete Pad
                {
                    // When the preference is set and the pad is thinner than Util.ft_mt(1), the
                    // friction angle is fixed at 40° rather than the foundation soil's Phi.
                    if (GlobalVar.Preferences.MNDotSurcharge && _structure.Geometry.LPThickness < Util.ft_mt(1))
                    {
                        // The cohesion term multiplies Coh by BottomBack.X and by the sum of the
                        // front and rear pad widths. The bracket is then scaled by RF_GCIPSL[0].
                        GlobalVar.Results.SumForcesRe1LRFD_S1a =
                            (GlobalVar.Results.SumV1LRFD_S1a * Math.Tan(Util.Radians(40.0)) + _structure.FoundationSoil.Coh *
                                (_structure.GeoPts.BottomBack.X * (_structure.Geometry.LPWidthFront + _structure.Geometry.LPWidthRear))
                             ) * _structure.Factors.RF_GCIPSL[0];
                    }
                    else
                    {


                        GlobalVar.Results.SumForcesRe1LRFD_S1a =
                            (GlobalVar.Results.SumV1LRFD_S1a * Math.Tan(_structure.FoundationSoil.Phi) + _structure.FoundationSoil.Coh *
                                (_structure.GeoPts.BottomBack.X * (_structure.Geometry.LPWidthFront + _structure.Geometry.LPWidthRear))
                             ) * _structure.Factors.RF_GCIPSL[0];
                    }
                    // Passive resistance from ExternalEP.CalcPp, scaled by RF_PS[0], is added
                    // after the resistance factor has already been applied to the friction part.
                    GlobalVar.Results.SumForcesRe1LRFD_S1a += _structure.ExternalEP.CalcPp(_structure) * _structure.Factors.RF_PS[0] ;
                    // The foundation resistance is also kept in Results_LvlPd, so it survives when
                    // Calculate resets the flag and later passes refill GlobalVar.Results.
                    GlobalVar.Results_LvlPd.SumForcesRe1LRFD_S1a =
            GlobalVar.Results.SumForcesRe1LRFD_S1a;
                    _structure.OFoS.SlidingFndn = GlobalVar.Results.SumForcesRe1LRFD_S1a / (GlobalVar.Results.SumForcesDrLRFD_S1a );
                }
                else // not mndot concrete pad
                {
                     // At the top of a concrete pad, the friction angle switches to the last wall
                     // block's StoneSlope in place of the default set above.
                     tl = _structure.WallBlocks[_structure.WallBlocks.Count - 1].StoneSlope;
                    // A second angle, atan(0.8 * tan 36°), is used below only for the core share
                    // of a hollow block.
                    double f32a = Math.Atan(0.8 * Math.Tan(Util.Radians(36.0)));
                    bool bsolid = true;
                    // Only hollow blocks split the vertical load. Solid blocks use a single
                    // friction angle.
                    if (GlobalVar.BlockVendor.HollowBlock) bsolid = false;
                    if (bsolid==false )
                    {
                        // The load is shared by wcs / wcc for the concrete part and (wcc - wcs) /
                        // wcc for the core. For example, with wcc = 0.6 and wcs = 0.36, 60% of
                        // SumVLRFD_S1a resists with tl and 40% with f32a.
                        double wcc = 1 * _structure.WallBlocks[_structure.WallBlocks.Count - 1].Length;
                        double wch = _structure.WallBlocks[_structure.WallBlocks.Count - 1].Blocks[0].Height_M;
                        double wcs=_structure.WallBlocks[_structure.WallBlocks.Count - 1].Blocks[0].Concrete_Vol / wch;
                        double vsolid = wcs / wcc * GlobalVar.Results.SumVLRFD_S1a;
                        double vcore = (wcc - wcs) / wcc * GlobalVar.Results.SumVLRFD_S1a;
                        // The intercept term lf50a * BottomBack.X is added once for the solid part
                        // and once for the core part.
                        GlobalVar.Results.SumForcesReLRFD_S1a = (vsolid * Math.Tan(tl) + lf50a * _structure.GeoPts.BottomBack.X +
                         (vcore * Math.Tan(f32a) + lf50a * _structure.GeoPts.BottomBack.X
                             )) * _structure.Factors.RF_GSL[0];
                    }
                    else
                    {
                    GlobalVar.Results.SumForcesReLRFD_S1a = (GlobalVar.Results.SumVLRFD_S1a * Math.Tan(tl) + lf50a * _structure.GeoPts.BottomBack.X 
                        ) * _structure.Factors.RF_GSL[0];
                    }
                    // Wall passive resistance from CalcPpWall is added with RF_PS[0]. angw is
                    // passed by reference, so the callee may change it.
                    GlobalVar.Results.SumForcesReLRFD_S1a += _structure.ExternalEP.CalcPpWall(_structure, ref angw, false) * _structure.Factors.RF_PS[0];
                    _structure.ResultData.SumForcesReLRFD_S1a = GlobalVar.Results.SumForcesReLRFD_S1a;
                    _structure.OFoS.Sliding = GlobalVar.Results.SumForcesReLRFD_S1a / GlobalVar.Results.SumForcesDrLRFD_S1a;
                }
            }
            else // gravel
            {
                // For a gravel pad the block-base resistance uses the default interaction angle
                // tl. Passive resistance is added only when the ckbPassiveDepth preference is
                // true.
                GlobalVar.Results.SumForcesReLRFD_S1a =
                    (GlobalVar.Results.SumVLRFD_S1a * Math.Tan(tl) + lf50a * _structure.GeoPts.BottomBack.X) * _structure.Factors.RF_GSL[0];
                if (GlobalVar.Preferences.ckbPassiveDepth == true) GlobalVar.Results.SumForcesReLRFD_S1a += _structure.ExternalEP.CalcPpWall(_structure, ref angw, false) * _structure.Factors.RF_PS[0];
                double slid1 = 0;
                double slid2 = 0;
                // Sliding at the foundation is checked against both the foundation soil (slid1)
                // and the pad material (slid2), and the smaller value governs. For example, slid1
                // = 80 and slid2 = 65 gives 65 before passive resistance is added. Cohesion acts
                // over BottomBack.X plus LPThickness.
                slid1 = (GlobalVar.Results.SumV1LRFD_S1a * Math.Tan(_structure.FoundationSoil.Phi) + _structure.FoundationSoil.Coh *
                    (_structure.GeoPts.BottomBack.X + _structure.Geometry.LPThickness)) * _structure.Factors.RF_GSSSL[0];
                slid2 = (GlobalVar.Results.SumV1LRFD_S1a * Math.Tan(_structure.LevelingPadSoil.Phi) + _structure.LevelingPadSoil.Coh *
                    (_structure.GeoPts.BottomBack.X + _structure.Geometry.LPThickness)) * _structure.Factors.RF_GSSSL[0];
                GlobalVar.Results.SumForcesRe1LRFD_S1a = Math.Min(slid1, slid2);
                GlobalVar.Results.SumForcesRe1LRFD_S1a += _structure.ExternalEP.CalcPp(_structure) * _structure.Factors.RF_PS[0];
                _structure.ResultData.SumForcesReLRFD_S1a = GlobalVar.Results.SumForcesReLRFD_S1a;
                _structure.ResultData.SumForcesRe1LRFD_S1a = GlobalVar.Results.SumForcesRe1LRFD_S1a;
                _structure.OFoS.Sliding = GlobalVar.Results.SumForcesReLRFD_S1a / GlobalVar.Results.SumForcesDrLRFD_S1a;
                _structure.OFoS.SlidingFndn = GlobalVar.Results.SumForcesRe1LRFD_S1a / GlobalVar.Results.SumForcesDrLRFD_S1a;
            }
            // The seismic checks repeat the static paths with index 1 resistance factors. The
            // foundation paths add ExternalEP.FPp inside the factored bracket and CalcPp after it.
            if (_structure.Seismic.SeismicOn)
            {
                if (GlobalVar.LevelingPad == LevelingPdTypes.lpConcrete)
                {
                    if (GlobalVar.Calc_Levelpd == true)
                    {
                        // The seismic foundation resistance uses SumVs1LRFD_S1a, the total that
                        // includes the pad term, and cohesion over BottomBack.X only.
                        GlobalVar.Results.SumForcesRe1SLRFD_S1a =
                            (GlobalVar.Results.SumVs1LRFD_S1a * (double)Math.Tan(_structure.FoundationSoil.Phi) + _structure.FoundationSoil.Coh *
                                (_structure.GeoPts.BottomBack.X) + _structure.ExternalEP.FPp
                            ) * _structure.Factors.RF_GSSSL[1];
                        GlobalVar.Results.SumForcesRe1SLRFD_S1a += _structure.ExternalEP.CalcPp(_structure) * _structure.Factors.RF_PS[1];
                        GlobalVar.Results_LvlPd.SumForcesRe1SLRFD_S1a = GlobalVar.Results.SumForcesRe1SLRFD_S1a;
                        _structure.seisOFoS.SlidingFndn =
                            GlobalVar.Results.SumForcesRe1SLRFD_S1a / GlobalVar.Results.SumForcesDrSLRFD_S1a;
                    }
                    else
                    {
                        // The seismic top-of-pad case uses the same friction angle and intercept
                        // as the static block check, but with index 1 factors and the seismic
                        // vertical total.
                        GlobalVar.Results.SumForcesReSLRFD_S1a =
                            (GlobalVar.Results.SumVsLRFD_S1a * (double)Math.Tan(tl) + lf50a * _structure.GeoPts.BottomBack.X) * _structure.Factors.RF_GSL[1];
                        GlobalVar.Results.SumForcesReSLRFD_S1a += _structure.ExternalEP.CalcPpWall(_structure, ref angw, false) * _structure.Factors.RF_PS[1];
                        _structure.ResultData.SumForcesReSLRFD_S1a = GlobalVar.Results.SumForcesReSLRFD_S1a;

                        _structure.seisOFoS.Sliding =
                            GlobalVar.Results.SumForcesReSLRFD_S1a / GlobalVar.Results.SumForcesDrSLRFD_S1a;
                    }
                }
                else
                {
                    // For a gravel pad both seismic ratios are computed: the block base uses tl
                    // and the foundation uses the foundation soil's Phi. Unlike the static gravel
                    // path, the pad material is not checked here.
                    GlobalVar.Results.SumForcesReSLRFD_S1a =
                        (GlobalVar.Results.SumVsLRFD_S1a * (double)Math.Tan(tl) + lf50a * _structure.GeoPts.BottomBack.X) * _structure.Factors.RF_GSL[1];
                    GlobalVar.Results.SumForcesReSLRFD_S1a += _structure.ExternalEP.CalcPpWall(_structure, ref angw, false) * _structure.Factors.RF_PS[1];
                    GlobalVar.Results.SumForcesRe1SLRFD_S1a =
                            (GlobalVar.Results.SumVs1LRFD_S1a * (double)Math.Tan(_structure.FoundationSoil.Phi) + _structure.FoundationSoil.Coh *
                                (_structure.GeoPts.BottomBack.X) + _structure.ExternalEP.FPp
                            ) * _structure.Factors.RF_GSSSL[1];
                    GlobalVar.Results.SumForcesRe1SLRFD_S1a += _structure.ExternalEP.CalcPp(_structure) * _structure.Factors.RF_PS[1];
                    _structure.ResultData.SumForcesReSLRFD_S1a = GlobalVar.Results.SumForcesReSLRFD_S1a;
                    _structure.ResultData.SumForcesRe1SLRFD_S1a = GlobalVar.Results.SumForcesRe1SLRFD_S1a;
                    _structure.seisOFoS.Sliding =
                        GlobalVar.Results.SumForcesReSLRFD_S1a / GlobalVar.Results.SumForcesDrSLRFD_S1a;
                    _structure.seisOFoS.SlidingFndn = GlobalVar.Results.SumForcesRe1SLRFD_S1a / GlobalVar.Results.SumForcesDrSLRFD_S1a;
                }

                // All four ratios must exceed their limits. SlidingFndn is compared with the same
                // Sliding limit as the block ratio. In the concrete paths one of the four ratios
                // may hold a value from an earlier pass rather than from this call.
                if (_structure.OFoS.Sliding > _structure.IFoS.Sliding && _structure.OFoS.SlidingFndn > _structure.IFoS.Sliding
                    && _structure.seisOFoS.Sliding > _structure.seisIFoS.Sliding && _structure.seisOFoS.SlidingFndn > _structure.seisIFoS.Sliding)
                    return true;
                else
                    return false;
            }

            else
            {
                // Without seismic, a gravel pad copies Vert indices 0 to 19 into Results_LvlPd.
                // Higher indices are not copied.
                if (GlobalVar.LevelingPad == LevelingPdTypes.lpGravel) // Set gravel leveling pad results
                    for (int i = 0; i < 20; i++)
                        GlobalVar.Results_LvlPd.Vert[i] = GlobalVar.Results.Vert[i];
                // Special Check for Concrete Leveling Pad
                if (GlobalVar.LevelingPad == LevelingPdTypes.lpConcrete && GlobalVar.Calc_Levelpd == false)
                {
                    // Calc_Levelpd==false = Top of Concrete Leveling Pad Calculation (aka, set earth thrust at top of concrete leveling pad)
                    // Only check TOP of concrete leveling pad
                    if (_structure.OFoS.Sliding <= 1)
                        return false;
                }
                else
                {
                    // Both inner branches apply the same test: a block or foundation ratio of 1 or
                    // less fails the check.
                    if (GlobalVar.Calc_Levelpd)
                    {
                        if (_structure.OFoS.Sliding <= 1 || _structure.OFoS.SlidingFndn <= 1)
                            return false;
                        else
                            return true;
                    }
                    else
                    {
                        if (_structure.OFoS.Sliding <= 1 || _structure.OFoS.SlidingFndn <= 1)
                            return false;
                        else
                            return true;
                    }
                }

                // This is reached only from the concrete top-of-pad path after its ratio has
                // passed.
                return true;
            }
        }
        /// <summary>
        /// base.SumMoments runs first, so MomX and MomY are ready for the factored totals.
        /// Resisting moments come from MomY and driving moments from MomX. The value 0.8 for hollow
        /// blocks scales the MomY[0] term only in the S1a and seismic S1a totals.
        /// </summary>
        public override void SumMoments()
        {
            double fudr = 1;
            if (GlobalVar.BlockVendor.HollowBlock) fudr = 0.8;
            base.SumMoments();
            // The resisting moment for S1a follows the same factor pattern as SumVLRFD_S1a. It
            // also adds MomY[18], MomY[19] and MomY[24] with its own factors.
            GlobalVar.Results.SumMomReLRFD_S1a =
                fudr * GlobalVar.Results.MomY[0] * _structure.Factors.Gd_EV[1] +
                GlobalVar.Results.MomY[1] * _structure.Factors.Gd_DC[1] +
                GlobalVar.Results.MomY[2] * _structure.Factors.Gd_EV[1] +
                GlobalVar.Results.MomY[7] * _structure.Factors.Gd_LL[1] +
                GlobalVar.Results.MomY[26] * _structure.Factors.Gd_LL[1] +
                GlobalVar.Results.MomY[8] * _structure.Factors.Gd_ES[1] +
                GlobalVar.Results.MomY[9] * _structure.Factors.Gd_EH[0] +
                GlobalVar.Results.MomY[10] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.MomY[25] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.MomY[11] * _structure.Factors.Gd_ES[0] +
                GlobalVar.Results.MomY[18] * _structure.Factors.Gd_DC[1] +
                GlobalVar.Results.MomY[19] * _structure.Factors.Gd_EV[1] +
                GlobalVar.Results.MomY[21] * _structure.Factors.Gd_DC[1] +
                GlobalVar.Results.MomY[24] * _structure.Factors.RF_PS[0];
            // The S1a driving moment uses Gd_DC[1] on MomX[18] and MomX[21] and index 0 on the
            // rest. EccentricityLoads subtracts it from the resisting moment.
            GlobalVar.Results.SumMomDrLRFD_S1a =
                GlobalVar.Results.MomX[9] * _structure.Factors.Gd_EH[0] +
                GlobalVar.Results.MomX[10] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.MomX[25] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.MomX[11] * _structure.Factors.Gd_ES[0] +
                GlobalVar.Results.MomX[18] * _structure.Factors.Gd_DC[1]
                + GlobalVar.Results.MomX[21] * _structure.Factors.Gd_DC[1];

            // The S1b resisting moment has no hollow-block reduction on MomY[0] and uses index 0
            // factors throughout.
            GlobalVar.Results.SumMomReLRFD_S1b =
                GlobalVar.Results.MomY[0] * _structure.Factors.Gd_EV[0] +
                GlobalVar.Results.MomY[1] * _structure.Factors.Gd_DC[0] +
                GlobalVar.Results.MomY[2] * _structure.Factors.Gd_EV[0] +
                GlobalVar.Results.MomY[7] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.MomY[26] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.MomY[8] * _structure.Factors.Gd_ES[0] +
                GlobalVar.Results.MomY[9] * _structure.Factors.Gd_EH[0] +
                GlobalVar.Results.MomY[10] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.MomY[25] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.MomY[11] * _structure.Factors.Gd_ES[0] +
                GlobalVar.Results.MomY[18] * _structure.Factors.Gd_DC[0] +
                GlobalVar.Results.MomY[19] * _structure.Factors.Gd_EV[0] +
                GlobalVar.Results.MomY[21] * _structure.Factors.Gd_DC[0] +
                GlobalVar.Results.MomY[24] * _structure.Factors.RF_PS[0];
            // The S1b driving moment differs from S1a only in using Gd_DC[0] on MomX[18] and
            // MomX[21].
            GlobalVar.Results.SumMomDrLRFD_S1b =
                GlobalVar.Results.MomX[9] * _structure.Factors.Gd_EH[0] +
                GlobalVar.Results.MomX[10] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.MomX[25] * _structure.Factors.Gd_LL[0] +
                GlobalVar.Results.MomX[11] * _structure.Factors.Gd_ES[0] +
                GlobalVar.Results.MomX[18] * _structure.Factors.Gd_DC[0]
                + GlobalVar.Results.MomX[21] * _structure.Factors.Gd_DC[0];

            // The Service moments use index 4 factors but still take RF_PS[0] for MomY[24].
            GlobalVar.Results.SumMomReLRFD_Service =
               GlobalVar.Results.MomY[0] * _structure.Factors.Gd_EV[4] +
               GlobalVar.Results.MomY[1] * _structure.Factors.Gd_DC[4] +
               GlobalVar.Results.MomY[2] * _structure.Factors.Gd_EV[4] +
               GlobalVar.Results.MomY[7] * _structure.Factors.Gd_LL[4] +
               GlobalVar.Results.MomY[26] * _structure.Factors.Gd_LL[4] +
               GlobalVar.Results.MomY[8] * _structure.Factors.Gd_ES[4] +
               GlobalVar.Results.MomY[9] * _structure.Factors.Gd_EH[4] +
               GlobalVar.Results.MomY[10] * _structure.Factors.Gd_LL[4] +
               GlobalVar.Results.MomY[25] * _structure.Factors.Gd_LL[4] +
               GlobalVar.Results.MomY[11] * _structure.Factors.Gd_ES[4] +
               GlobalVar.Results.MomY[18] * _structure.Factors.Gd_DC[4] +
               GlobalVar.Results.MomY[19] * _structure.Factors.Gd_EV[4] +
               GlobalVar.Results.MomY[21] * _structure.Factors.Gd_DC[4] +
               GlobalVar.Results.MomY[24] * _structure.Factors.RF_PS[0];
            // The Service driving moment adds MomX[19], which is not included in the static
            // strength driving moments.
            GlobalVar.Results.SumMomDrLRFD_Service =
               GlobalVar.Results.MomX[9] * _structure.Factors.Gd_EH[4] +
               GlobalVar.Results.MomX[10] * _structure.Factors.Gd_LL[4] +
               GlobalVar.Results.MomX[25] * _structure.Factors.Gd_LL[4] +
               GlobalVar.Results.MomX[11] * _structure.Factors.Gd_ES[4] +
               GlobalVar.Results.MomX[18] * _structure.Factors.Gd_DC[4] +
               
               GlobalVar.Results.MomX[19] * _structure.Factors.Gd_EV[4] +
               GlobalVar.Results.MomX[21] * _structure.Factors.Gd_DC[4];
            // The seismic moments are built only when the seismic switch is on. The seismic
            // Service moments are not computed here, yet EccentricityLoads reads them.
            if (_structure.Seismic.SeismicOn == true)
            {
                //S1+ 
                GlobalVar.Results.SumMomReSLRFD_S1a =
                    fudr * GlobalVar.Results.MomY[0] * _structure.Factors.Gd_EV[3] +
                    GlobalVar.Results.MomY[1] * _structure.Factors.Gd_DC[3] +
                    GlobalVar.Results.MomY[2] * _structure.Factors.Gd_EV[3] +
                    GlobalVar.Results.MomY[7] * _structure.Factors.Gd_LL[3] +
                    GlobalVar.Results.MomY[26] * _structure.Factors.Gd_LL[3] +
                    GlobalVar.Results.MomY[8] * _structure.Factors.Gd_ES[3] +
                    GlobalVar.Results.MomY[9] * _structure.Factors.Gd_EH[2] +
                    GlobalVar.Results.MomY[10] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.MomY[25] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.MomY[11] * _structure.Factors.Gd_ES[2] +
                    GlobalVar.Results.MomY[13] * _structure.Factors.Gd_DC[2] +
                    GlobalVar.Results.MomY[16] * _structure.Factors.Gd_EH[2] +
                    GlobalVar.Results.MomY[18] * _structure.Factors.Gd_DC[3] +
                    GlobalVar.Results.MomY[19] * _structure.Factors.Gd_EV[3] +
                    GlobalVar.Results.MomY[21] * _structure.Factors.Gd_DC[3] +
                    GlobalVar.Results.MomY[24] * _structure.Factors.RF_PS[1];
                // This moment variant halves the MomY[13] term, matching the halved Vert[13] in
                // the vertical total of the same name.
                GlobalVar.Results.SumMomReSLRFD_Pae_S1a =
        fudr * GlobalVar.Results.MomY[0] * _structure.Factors.Gd_EV[3] +
        GlobalVar.Results.MomY[1] * _structure.Factors.Gd_DC[3] +
        GlobalVar.Results.MomY[2] * _structure.Factors.Gd_EV[3] +
        GlobalVar.Results.MomY[7] * _structure.Factors.Gd_LL[2] +
        GlobalVar.Results.MomY[26] * _structure.Factors.Gd_LL[2] +
        GlobalVar.Results.MomY[8] * _structure.Factors.Gd_ES[2] +
        GlobalVar.Results.MomY[9] * _structure.Factors.Gd_EH[2] +
        GlobalVar.Results.MomY[10] * _structure.Factors.Gd_LL[2] +
        GlobalVar.Results.MomY[25] * _structure.Factors.Gd_LL[2] +
        GlobalVar.Results.MomY[11] * _structure.Factors.Gd_ES[2] +
        0.5 * GlobalVar.Results.MomY[13] * _structure.Factors.Gd_DC[3] +
        GlobalVar.Results.MomY[16] * _structure.Factors.Gd_EH[2] +
        GlobalVar.Results.MomY[18] * _structure.Factors.Gd_DC[3] +
        GlobalVar.Results.MomY[19] * _structure.Factors.Gd_EV[3] +
        GlobalVar.Results.MomY[21] * _structure.Factors.Gd_DC[3] +
        GlobalVar.Results.MomY[24] * _structure.Factors.RF_PS[1];
                // mn keeps MomY[9] at its static factor EH[0] when that exceeds the
                // seismic-factored MomY[9] plus half the seismic-factored MomY[16]. For example,
                // 12 versus 10 + 0.5 * 3 = 11.5 keeps 12; with MomY[16] giving 6 the comparison is
                // 12 versus 13, so mn = 13.
                double mn;
                if (GlobalVar.Results.MomY[9] * _structure.Factors.Gd_EH[0] > GlobalVar.Results.MomY[9] * _structure.Factors.Gd_EH[2] +
                    0.5 * GlobalVar.Results.MomY[16] * _structure.Factors.Gd_EH[2])
                    mn = GlobalVar.Results.MomY[9] * _structure.Factors.Gd_EH[0];
                else
                    mn = GlobalVar.Results.MomY[9] * _structure.Factors.Gd_EH[2] + 0.5 * GlobalVar.Results.MomY[16] * _structure.Factors.Gd_EH[2];
                //S1 +
                GlobalVar.Results.SumMomReSLRFD_Pir_S1a =
                    fudr * GlobalVar.Results.MomY[0] * _structure.Factors.Gd_EV[3] +
                    GlobalVar.Results.MomY[1] * _structure.Factors.Gd_DC[3] +
                    GlobalVar.Results.MomY[2] * _structure.Factors.Gd_EV[3] +
                    GlobalVar.Results.MomY[7] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.MomY[26] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.MomY[8] * _structure.Factors.Gd_ES[2] +
                    GlobalVar.Results.MomY[10] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.MomY[25] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.MomY[11] * _structure.Factors.Gd_ES[2] +
                    GlobalVar.Results.MomY[13] * _structure.Factors.Gd_DC[3] +
                    mn +
                    GlobalVar.Results.MomY[18] * _structure.Factors.Gd_DC[3] +
                    GlobalVar.Results.MomY[19] * _structure.Factors.Gd_EV[3] +
                    GlobalVar.Results.MomY[21] * _structure.Factors.Gd_DC[3] +
                    GlobalVar.Results.MomY[24] * _structure.Factors.RF_PS[1];

                // Most terms in the seismic driving moment take index 2, while MomX[18] and
                // MomX[21] take Gd_DC[3].
                GlobalVar.Results.SumMomDrSLRFD_S1a =
                    GlobalVar.Results.MomX[9] * _structure.Factors.Gd_EH[2] +
                    GlobalVar.Results.MomX[10] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.MomX[25] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.MomX[11] * _structure.Factors.Gd_ES[2] +
                    GlobalVar.Results.MomX[13] * _structure.Factors.Gd_DC[2] +
                    GlobalVar.Results.MomX[16] * _structure.Factors.Gd_EH[2] +
                    GlobalVar.Results.MomX[18] * _structure.Factors.Gd_DC[3] +
                    GlobalVar.Results.MomX[19] * _structure.Factors.Gd_EV[2] +
                    GlobalVar.Results.MomX[21] * _structure.Factors.Gd_DC[3];

                // This variant halves the MomX[13] term and takes Gd_EV[3] on MomX[19], where
                // SumMomDrSLRFD_S1a takes index 2.
                GlobalVar.Results.SumMomDrSLRFD_Pae_S1a =
                GlobalVar.Results.MomX[9] * _structure.Factors.Gd_EH[2] +
                GlobalVar.Results.MomX[10] * _structure.Factors.Gd_LL[2] +
                GlobalVar.Results.MomX[25] * _structure.Factors.Gd_LL[2] +
                GlobalVar.Results.MomX[11] * _structure.Factors.Gd_ES[2] +
                0.5 * GlobalVar.Results.MomX[13] * _structure.Factors.Gd_DC[2] +
                GlobalVar.Results.MomX[16] * _structure.Factors.Gd_EH[2] +
                GlobalVar.Results.MomX[18] * _structure.Factors.Gd_DC[3] +
                GlobalVar.Results.MomX[19] * _structure.Factors.Gd_EV[3] +
                GlobalVar.Results.MomX[21] * _structure.Factors.Gd_DC[3];
                // mn is recomputed from MomX with the same rule as for MomY, and it overwrites the
                // resisting-side value.
                if (GlobalVar.Results.MomX[9] * _structure.Factors.Gd_EH[0] > GlobalVar.Results.MomX[9] * _structure.Factors.Gd_EH[2] +
                    0.5 * GlobalVar.Results.MomX[16] * _structure.Factors.Gd_EH[2])
                    mn = GlobalVar.Results.MomX[9] * _structure.Factors.Gd_EH[0];
                else
                    mn = GlobalVar.Results.MomX[9] * _structure.Factors.Gd_EH[2] + 0.5 * GlobalVar.Results.MomX[16] * _structure.Factors.Gd_EH[2];
                // mn replaces the separate MomX[9] and MomX[16] terms, and MomX[13] is included at
                // full value.
                GlobalVar.Results.SumMomDrSLRFD_Pir_S1a =
                    GlobalVar.Results.MomX[10] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.MomX[25] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.MomX[11] * _structure.Factors.Gd_ES[2] +
                    GlobalVar.Results.MomX[13] * _structure.Factors.Gd_DC[3] +
                    mn+
                    GlobalVar.Results.MomX[18] * _structure.Factors.Gd_DC[3] +
                    GlobalVar.Results.MomX[19] * _structure.Factors.Gd_EV[3] +
                    GlobalVar.Results.MomX[21] * _structure.Factors.Gd_DC[3];
                // S1-
                GlobalVar.Results.SumMomReSLRFD_S1b =
                    GlobalVar.Results.MomY[0] * _structure.Factors.Gd_DC[2] +
                    GlobalVar.Results.MomY[1] * _structure.Factors.Gd_DC[2] +
                    GlobalVar.Results.MomY[2] * _structure.Factors.Gd_EV[2] +
                    GlobalVar.Results.MomY[7] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.MomY[26] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.MomY[8] * _structure.Factors.Gd_ES[2] +
                    GlobalVar.Results.MomY[9] * _structure.Factors.Gd_EH[2] +
                    GlobalVar.Results.MomY[10] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.MomY[25] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.MomY[11] * _structure.Factors.Gd_ES[2] +
                    GlobalVar.Results.MomY[13] * _structure.Factors.Gd_DC[2] +
                    GlobalVar.Results.MomY[16] * _structure.Factors.Gd_EH[2] +
                    GlobalVar.Results.MomY[18] * _structure.Factors.Gd_DC[2] +
                    GlobalVar.Results.MomY[19] * _structure.Factors.Gd_EV[2] +
                    GlobalVar.Results.MomY[21] * _structure.Factors.Gd_DC[2] +
                    GlobalVar.Results.MomY[24] * _structure.Factors.RF_PS[1];

                // The S1b seismic driving moment uses index 2 factors on every term.
                GlobalVar.Results.SumMomDrSLRFD_S1b =
                    GlobalVar.Results.MomX[9] * _structure.Factors.Gd_EH[2] +
                    GlobalVar.Results.MomX[10] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.MomX[25] * _structure.Factors.Gd_LL[2] +
                    GlobalVar.Results.MomX[11] * _structure.Factors.Gd_ES[2] +
                    GlobalVar.Results.MomX[13] * _structure.Factors.Gd_DC[2] +
                    GlobalVar.Results.MomX[16] * _structure.Factors.Gd_EH[2] +
                    GlobalVar.Results.MomX[18] * _structure.Factors.Gd_DC[2] +
                    GlobalVar.Results.MomX[19] * _structure.Factors.Gd_EV[2] +
                    GlobalVar.Results.MomX[21] * _structure.Factors.Gd_DC[2];



            }
            // Only the static S1a moments go to ResultData, and they are overwritten on each pass.
            _structure.ResultData.SumMomReLRFD_S1a = GlobalVar.Results.SumMomReLRFD_S1a;
            _structure.ResultData.SumMomDrLRFD_S1a = GlobalVar.Results.SumMomDrLRFD_S1a;

            // Unlike SumForces, this snapshot is taken only when Calc_Levelpd is set; the gravel
            // override does not apply here.
            if (GlobalVar.Calc_Levelpd)
            {
               
                GlobalVar.Results_LvlPd.SumMomReLRFD_S1a = GlobalVar.Results.SumMomReLRFD_S1a;
                GlobalVar.Results_LvlPd.SumMomDrLRFD_S1a = GlobalVar.Results.SumMomDrLRFD_S1a;
                GlobalVar.Results_LvlPd.SumMomReSLRFD_S1a = GlobalVar.Results.SumMomReSLRFD_S1a;
                GlobalVar.Results_LvlPd.SumMomDrSLRFD_S1a = GlobalVar.Results.SumMomDrSLRFD_S1a;

                GlobalVar.Results_LvlPd.SumMomReSLRFD_Pae_S1a = GlobalVar.Results.SumMomReSLRFD_Pae_S1a;
                GlobalVar.Results_LvlPd.SumMomDrSLRFD_Pae_S1a = GlobalVar.Results.SumMomDrSLRFD_Pae_S1a;
                GlobalVar.Results_LvlPd.SumMomReSLRFD_Pir_S1a = GlobalVar.Results.SumMomReSLRFD_Pir_S1a;
                GlobalVar.Results_LvlPd.SumMomDrSLRFD_Pir_S1a = GlobalVar.Results.SumMomDrSLRFD_Pir_S1a;

                GlobalVar.Results_LvlPd.SumMomReLRFD_S1b = GlobalVar.Results.SumMomReLRFD_S1b;
                GlobalVar.Results_LvlPd.SumMomDrLRFD_S1b = GlobalVar.Results.SumMomDrLRFD_S1b;
                GlobalVar.Results_LvlPd.SumMomReSLRFD_S1b = GlobalVar.Results.SumMomReSLRFD_S1b;
                GlobalVar.Results_LvlPd.SumMomDrSLRFD_S1b = GlobalVar.Results.SumMomDrSLRFD_S1b;

                GlobalVar.Results_LvlPd.SumMomReLRFD_Service = GlobalVar.Results.SumMomReLRFD_Service;
                GlobalVar.Results_LvlPd.SumMomDrLRFD_Service = GlobalVar.Results.SumMomDrLRFD_Service;
                GlobalVar.Results_LvlPd.SumMomReSLRFD_Service = GlobalVar.Results.SumMomReSLRFD_Service;
                GlobalVar.Results_LvlPd.SumMomDrSLRFD_Service = GlobalVar.Results.SumMomDrSLRFD_Service;
            }
        }
        /// <summary>
        /// Computes the resultant's offset from the base centre as e = B/2 - (Mr - Md) / V and
        /// normalises it by B. For example, B = 1.2, Mr = 150, Md = 60 and V = 100 give e = 0.6 -
        /// 0.9 = -0.3, or -0.25 of the width. The checks skip negative values because they test
        /// &gt;= 0 first.
        /// </summary>
        public virtual void EccentricityLoads()
        {
            int iwallCt = _structure.WallBlocks.Count - 1;
            // In the leveling-pad pass the width includes the front and rear pad widths and the V1
            // totals that carry the pad term. Results go to the fields ending in F.
            if (GlobalVar.Calc_Levelpd)
            {
                //lp bottom back at origin.
                double ltotalwidth1 = _structure.WallBlocks[iwallCt].Length +
                    _structure.Geometry.LPWidthFront + _structure.Geometry.LPWidthRear;
                _structure.OFoS.EccLRFD_S1aF = ltotalwidth1 / 2 -
                (GlobalVar.Results.SumMomReLRFD_S1a -
                GlobalVar.Results.SumMomDrLRFD_S1a) /
                GlobalVar.Results.SumV1LRFD_S1a;
                _structure.OFoS.EccLRFD_S1bF = ltotalwidth1 / 2 -
                (GlobalVar.Results.SumMomReLRFD_S1b -
                GlobalVar.Results.SumMomDrLRFD_S1b) /
                GlobalVar.Results.SumV1LRFD_S1b;
                _structure.OFoS.EccLRFD_ServiceF = ltotalwidth1 / 2 -
                (GlobalVar.Results.SumMomReLRFD_Service -
                GlobalVar.Results.SumMomDrLRFD_Service) /
                GlobalVar.Results.SumV1LRFD_Service;
                _structure.OFoS.Eccentricity_S1aF =
                     _structure.OFoS.EccLRFD_S1aF / ltotalwidth1;
                _structure.OFoS.Eccentricity_s1bF =
                    _structure.OFoS.EccLRFD_S1bF / ltotalwidth1;
                _structure.OFoS.Eccentricity_ServiceF =
                    _structure.OFoS.EccLRFD_ServiceF / ltotalwidth1;
                if (_structure.Seismic.SeismicOn)
                {
                    // In C#, double division by zero yields Infinity or NaN rather than throwing.
                    // The catch handles any other exception and resets only Eccentricity_S1a.
                    try
                    {
                        _structure.seisOFoS.EccLRFD_S1aF = ltotalwidth1 / 2 -
                        (GlobalVar.Results.SumMomReSLRFD_S1a -
                        GlobalVar.Results.SumMomDrSLRFD_S1a) /
                        GlobalVar.Results.SumVs1LRFD_S1a;
                        _structure.seisOFoS.EccLRFD_S1bF = ltotalwidth1 / 2 -
                        (GlobalVar.Results.SumMomReSLRFD_S1b -
                        GlobalVar.Results.SumMomDrSLRFD_S1b) /
                        GlobalVar.Results.SumVs1LRFD_S1b;
                        // The seismic Service value is written to EccLRFD_Service, the field
                        // without the F suffix, which the block-level branch also writes.
                        _structure.seisOFoS.EccLRFD_Service = ltotalwidth1 / 2 -
                        (GlobalVar.Results.SumMomReSLRFD_Service -
                        GlobalVar.Results.SumMomDrSLRFD_Service) /
                        GlobalVar.Results.SumVs1LRFD_Service;
                        
                        _structure.seisOFoS.Eccentricity_S1aF = _structure.seisOFoS.EccLRFD_S1aF / ltotalwidth1;
                        _structure.seisOFoS.Eccentricity_s1bF = _structure.seisOFoS.EccLRFD_S1bF / ltotalwidth1;
                        _structure.seisOFoS.Eccentricity_ServiceF = _structure.seisOFoS.EccLRFD_Service / ltotalwidth1;
                    }
                    catch
                    {
                        _structure.seisOFoS.Eccentricity_S1a = 0;
                    }
                }
            }
            else
            {
                //Eccentricity of Resultant Loading
                // Block only, construction stage
                _structure.OFoS.EccLRFD_S1a = _structure.WallBlocks[iwallCt].Length / 2 -
                    (GlobalVar.Results.SumMomReLRFD_S1a -
                    GlobalVar.Results.SumMomDrLRFD_S1a) /
                    GlobalVar.Results.SumVLRFD_S1a;
                _structure.OFoS.EccLRFD_S1b = _structure.WallBlocks[iwallCt].Length / 2 -
                    (GlobalVar.Results.SumMomReLRFD_S1b -
                    GlobalVar.Results.SumMomDrLRFD_S1b) /
                    GlobalVar.Results.SumVLRFD_S1b;
                _structure.OFoS.EccLRFD_Service = _structure.WallBlocks[iwallCt].Length / 2 -
                    (GlobalVar.Results.SumMomReLRFD_Service -
                    GlobalVar.Results.SumMomDrLRFD_Service) /
                    GlobalVar.Results.SumVLRFD_Service;
                _structure.OFoS.Eccentricity_S1a
                    = _structure.OFoS.EccLRFD_S1a / _structure.WallBlocks[iwallCt].Length;
                _structure.OFoS.Eccentricity_s1b
                    = _structure.OFoS.EccLRFD_S1b / _structure.WallBlocks[iwallCt].Length;
                _structure.OFoS.Eccentricity_Service
                    = _structure.OFoS.EccLRFD_Service / _structure.WallBlocks[iwallCt].Length;
                if (_structure.Seismic.SeismicOn)
                {
                    try
                    {
                        // The seismic block-level offsets use the Vs totals. The Service one
                        // depends on seismic Service moments and totals that SumMoments and
                        // SumForces do not compute.
                        _structure.seisOFoS.EccLRFD_S1a =
                            _structure.WallBlocks[iwallCt].Length / 2 -
                            (GlobalVar.Results.SumMomReSLRFD_S1a -
                            GlobalVar.Results.SumMomDrSLRFD_S1a) /
                            GlobalVar.Results.SumVsLRFD_S1a;
                        _structure.seisOFoS.EccLRFD_S1b =
                           _structure.WallBlocks[iwallCt].Length / 2 -
                           (GlobalVar.Results.SumMomReSLRFD_S1b -
                           GlobalVar.Results.SumMomDrSLRFD_S1b) /
                           GlobalVar.Results.SumVsLRFD_S1b;
                        _structure.seisOFoS.EccLRFD_Service =
                        _structure.WallBlocks[iwallCt].Length / 2 -
                        (GlobalVar.Results.SumMomReSLRFD_Service -
                        GlobalVar.Results.SumMomDrSLRFD_Service) /
                        GlobalVar.Results.SumVsLRFD_Service;
                        _structure.seisOFoS.Eccentricity_S1a
                            = _structure.seisOFoS.EccLRFD_S1a / _structure.WallBlocks[iwallCt].Length;
                        _structure.seisOFoS.Eccentricity_s1b
                            = _structure.seisOFoS.EccLRFD_S1b / _structure.WallBlocks[iwallCt].Length;
                        _structure.seisOFoS.Eccentricity_Service
                            = _structure.seisOFoS.EccLRFD_Service / _structure.WallBlocks[iwallCt].Length;
                    }
                    catch
                    {
                        _structure.seisOFoS.Eccentricity_S1a = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Compares the normalised block-base eccentricities with their limits. With more than one
        /// wall block, a concrete pad or a thin pad uses the general limits on unrounded values,
        /// and a thick gravel pad uses the wall limits on values rounded to two decimals. With one
        /// wall block neither branch runs, so the result is true.
        /// </summary>
        public virtual bool EccentrictyAtBaseOfBlocks()
        {
            double iew = _structure.IFoS.EccentricityWall;
            double ie = _structure.IFoS.Eccentricity;
            double isew = _structure.seisIFoS.EccentricityWall;
            double ise = _structure.seisIFoS.Eccentricity;

            if (_structure.WallBlocks.Count>1)
                if (_structure.LevelingPad == LevelingPdTypes.lpConcrete || _structure.Geometry.LPThickness < GlobalVar.Preferences.LvlPadLimit)
                {
            // A negative eccentricity skips the comparison. Only a non-negative value above the
            // limit fails.
            if (_structure.OFoS.Eccentricity_S1a >= 0 && _structure.OFoS.Eccentricity_S1a > ie) return false;
            if (_structure.OFoS.Eccentricity_s1b >= 0 && _structure.OFoS.Eccentricity_s1b > ie) return false;
            if (_structure.Seismic.SeismicOn)
            {
                if (_structure.seisOFoS.Eccentricity_S1aF >= 0 && _structure.seisOFoS.Eccentricity_S1a > ie) return false;
                if (_structure.seisOFoS.Eccentricity_s1b >= 0 && _structure.seisOFoS.Eccentricity_s1b > ie) return false;
            }
            // The seismic values are checked against the static limit ie above and again against
            // the seismic limit ise here, so the lower of the two governs.
            if (_structure.Seismic.SeismicOn)
            {
                if (_structure.seisOFoS.Eccentricity_S1aF >= 0 && _structure.seisOFoS.Eccentricity_S1a > ise) return false;
                if (_structure.seisOFoS.Eccentricity_s1b >= 0 && _structure.seisOFoS.Eccentricity_s1b > ise) return false;
                // The Pae and Pir eccentricities are read from seisOFoS and are not set in the
                // methods shown.
                if (_structure.seisOFoS.Eccentricity_Pae_S1a >= 0 && _structure.seisOFoS.Eccentricity_Pae_S1a > ise)
                    return false;
                if (_structure.seisOFoS.Eccentricity_Pir_S1a >= 0 && _structure.seisOFoS.Eccentricity_Pir_S1a > ise)
                    return false;
            }
                }
                else
                {
                    // Rounding to two decimals lets small excesses pass. With a limit of 0.33, a
                    // value of 0.334 rounds to 0.33 and passes, while 0.336 rounds to 0.34 and
                    // fails.
                    if (_structure.OFoS.Eccentricity_S1a >= 0 && Math.Round(_structure.OFoS.Eccentricity_S1a, 2) > iew) return false;
                    if (_structure.OFoS.Eccentricity_s1b >= 0 && Math.Round(_structure.OFoS.Eccentricity_s1b, 2) > iew) return false;
                    if (_structure.Seismic.SeismicOn)
                    {
                        if (_structure.seisOFoS.Eccentricity_S1a >= 0 && Math.Round(_structure.seisOFoS.Eccentricity_S1a, 2) > isew) return false;
                        if (_structure.seisOFoS.Eccentricity_s1b >= 0 && Math.Round(_structure.seisOFoS.Eccentricity_s1b, 2) > isew) return false;
                    }
                    // These Pae and Pir checks sit outside the seismic test, so they run even when
                    // the seismic switch is off, using whatever values seisOFoS holds.
                    if (_structure.seisOFoS.Eccentricity_Pae_S1a >= 0 && Math.Round(_structure.seisOFoS.Eccentricity_Pae_S1a, 2) > isew)
                        return false;
                    if (_structure.seisOFoS.Eccentricity_Pir_S1a >= 0 && Math.Round(_structure.seisOFoS.Eccentricity_Pir_S1a, 2) > isew)
                        return false;
                }
            
            return true;
        }
        /// <summary>
        /// Checks the foundation-level eccentricities (the F fields) against both the wall limit
        /// and the general limit, each on values rounded to two decimals. Any non-negative value
        /// above either limit fails, so the stricter limit governs.
        /// </summary>
        public virtual bool EccentricityAtFoundationLevel()
        {
            double ie = _structure.IFoS.Eccentricity;
            double iew = _structure.IFoS.EccentricityWall;

            if (_structure.OFoS.Eccentricity_S1aF >= 0 && Math.Round(_structure.OFoS.Eccentricity_S1aF, 2) > iew) return false;
            else if (_structure.OFoS.Eccentricity_s1bF >= 0 && Math.Round(_structure.OFoS.Eccentricity_s1bF, 2) > iew) return false;
            else
            {
                if (_structure.Seismic.SeismicOn)
                {
                    if (_structure.seisOFoS.Eccentricity_S1aF >= 0 && Math.Round(_structure.seisOFoS.Eccentricity_S1aF, 2) > iew) return false;
                    if (_structure.seisOFoS.Eccentricity_s1bF >= 0 && Math.Round(_structure.seisOFoS.Eccentricity_s1bF, 2) > iew) return false;
                }
                if (_structure.OFoS.Eccentricity_S1aF >= 0 && Math.Round(_structure.OFoS.Eccentricity_S1aF, 2) > ie) return false;
                else if (_structure.OFoS.Eccentricity_s1bF >= 0 && Math.Round(_structure.OFoS.Eccentricity_s1bF, 2) > ie) return false;
                else
                {
                    if (_structure.Seismic.SeismicOn)
                    {
                        if (_structure.seisOFoS.Eccentricity_S1aF >= 0 && Math.Round(_structure.seisOFoS.Eccentricity_S1aF, 2) > ie) return false;
                        if (_structure.seisOFoS.Eccentricity_s1bF >= 0 && Math.Round(_structure.seisOFoS.Eccentricity_s1bF, 2) > ie) return false;
                    }
                    return true;
                }
            }
        }
        /// <summary>
        /// EccentricityLoads runs first so the offsets reflect the current sums. A pass below full
        /// design height checks only the wall limits, and only when there is more than one block.
        /// The full-height pass checks the block base and, for a concrete pad in the leveling-pad
        /// pass, the foundation level.
        /// </summary>
        public override bool CalcEccentricity()
        {
            double ie = _structure.IFoS.Eccentricity;
            double im = _structure.seisIFoS.Eccentricity;
            double iae = _structure.IFoS.EccentricityWall;
            double iace = _structure.seisIFoS.EccentricityWall;
            int iwallCt = _structure.WallBlocks.Count - 1;

            EccentricityLoads();
            // top block only pass:
            if (_structure.Geometry.DesignHt < _structure.Geometry.Ht-0.01)
            {
                if (_structure.WallBlocks.Count > 1)
                    {
                    // When both static offsets are negative, the pass succeeds at once, before any
                    // seismic values are examined.
                    if (_structure.OFoS.Eccentricity_S1a < 0 && _structure.OFoS.Eccentricity_s1b < 0) return true;

                    if (_structure.OFoS.Eccentricity_S1a >= 0 && Math.Round(_structure.OFoS.Eccentricity_S1a, 2) > iae) return false;
                    if (_structure.OFoS.Eccentricity_s1b >= 0 && Math.Round(_structure.OFoS.Eccentricity_s1b, 2) > iae) return false;
                    if (_structure.Seismic.SeismicOn)
                    {
                        if (_structure.seisOFoS.Eccentricity_S1a >= 0 && Math.Round(_structure.seisOFoS.Eccentricity_S1a, 2) > iace) return false;
                        if (_structure.seisOFoS.Eccentricity_s1b >= 0 && Math.Round(_structure.seisOFoS.Eccentricity_s1b, 2) > iace) return false;
                        if (_structure.seisOFoS.Eccentricity_Pae_S1a >= 0 && Math.Round(_structure.seisOFoS.Eccentricity_Pae_S1a, 2) > iace)
                            return false;
                        if (_structure.seisOFoS.Eccentricity_Pir_S1a >= 0 && Math.Round(_structure.seisOFoS.Eccentricity_Pir_S1a, 2) > iace)
                            return false;
                    }
                    // A top-only pass with a single wall block skips this block and reaches the
                    // final return true.
                    return true;
                }
            }
            else
            {
            // at design height, top of design height in this overload, eccentricity at base of blocks.
                if (!EccentrictyAtBaseOfBlocks()) return false;
            // The foundation-level check returns its own result only for a concrete pad with
            // Calc_Levelpd set; all other cases return true below.
            if (_structure.LevelingPad == LevelingPdTypes.lpConcrete)
                //if at design height, we need to check eccentricity at foundation level.
                if (GlobalVar.Calc_Levelpd) // this is an overload for testing the concrete leveling pad
                    return EccentricityAtFoundationLevel();
            }
            return true;
        }
        /// <summary>
        /// Computes bearing capacity q = c·Nc + (pad thickness + embedment)·γ·Nq + 0.5·γ·B'·Nγ over
        /// an effective width B' = width - 2e. It scales q by resistance factors or replaces it
        /// with an allowable bearing value, divides by the applied pressure V / B', and fails the
        /// check on a ratio below 1. Static S1a and S1b and, when seismic is on, the seismic S1a
        /// and S1b are checked.
        /// </summary>
        public override bool CalcBearing()
        {
            int iwallCt = _structure.WallBlocks.Count - 1;
            // For Phi of 0 or less, the fixed cohesive-soil factors Nc = 5.7, Nq = 1 and Nγ = 0
            // are used instead of the friction formulas.
            if (_structure.FoundationSoil.Phi <= 0)
            {
                GlobalVar.Results.Nc = 5.7f;
                GlobalVar.Results.Nq = 1;
                GlobalVar.Results.Ng = 0.0;
            }
            else
            {
                // Nq = e^(π·tanφ)·tan²(45° + φ/2), with Nc and Nγ derived from it. For φ = 30°: Nq
                // = 6.134 × 3 = 18.40, Nc = 17.40 / 0.577 = 30.14, and Nγ = 2 × 19.40 × 0.577 =
                // 22.40.
                GlobalVar.Results.Nq = (double)(Math.Exp(Math.PI * Math.Tan(_structure.FoundationSoil.Phi))
                    * Util.Square((double)Math.Tan(Math.PI / 4.0 + _structure.FoundationSoil.Phi / 2.0)));
                GlobalVar.Results.Nc = Convert.ToSingle((GlobalVar.Results.Nq - 1) / Math.Tan(_structure.FoundationSoil.Phi));
                GlobalVar.Results.Ng = Convert.ToSingle(2 * (GlobalVar.Results.Nq + 1) * Math.Tan(_structure.FoundationSoil.Phi));
            }

            // ULS -
            double embedment;
            // With the ZeroEmbedment preference the surcharge depth is the pad thickness alone.
            if (GlobalVar.Preferences.ZeroEmbedment) embedment = 0.0; else embedment = _structure.Geometry.Embed;
            double bw;
            double lpthick = _structure.Geometry.LPThickness;
            double bwx;
            // The base width is block length plus pad thickness for a gravel pad. For a concrete
            // pad at least LvlPadLimit thick it adds both pad widths; for a thinner concrete pad
            // it adds the thickness; with no thickness it is the block length alone.
            if (_structure.LevelingPad == LevelingPdTypes.lpGravel)
                bwx = _structure.WallBlocks[iwallCt].Length + lpthick;
            else
                if (_structure.Geometry.LPThickness>0)
                    if (_structure.Geometry.LPThickness >= GlobalVar.Preferences.LvlPadLimit)
                        bwx = _structure.WallBlocks[iwallCt].Length + _structure.Geometry.LPWidthFront + _structure.Geometry.LPWidthRear;
                    else
                        bwx = _structure.WallBlocks[iwallCt].Length+  lpthick;
                   
                
                else
                    bwx = _structure.WallBlocks[iwallCt].Length;

            double angw;
            if (_structure.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                // For a concrete pad the effective width uses the foundation-level offset (the F
                // field); other pads use the block-level offset.
                bw = bwx- 2 * _structure.OFoS.EccLRFD_S1bF;
                angw = GlobalVar.Results.Vert[18] / (_structure.Geometry.LPWidth - _structure.Geometry.LPThickness / 2);
            }
            else
            {
                bw = bwx - 2 * _structure.OFoS.EccLRFD_S1b;
                angw=GlobalVar.Results.Vert[18] / (_structure.Geometry.LPWidth-_structure.Geometry.LPThickness/2);
            }
            // WaterCorrection is called with the same width before the water branch because it
            // supplies the RW1 and RW2 factors used there.
            WaterCorrection(bw);
            if (_structure.Geometry.water)
            {
                _structure.QultS1b = _structure.FoundationSoil.Coh * GlobalVar.Results.Nc +
                    (lpthick+embedment) * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq * GlobalVar.Results.RW1 +
                    0.5 * _structure.FoundationSoil.Gamma * bw * GlobalVar.Results.Ng*GlobalVar.Results.RW2;
            }
            else
            {
                _structure.QultS1b = _structure.FoundationSoil.Coh * GlobalVar.Results.Nc +
                    (lpthick + embedment) * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq +
                    0.5 * _structure.FoundationSoil.Gamma * bw * GlobalVar.Results.Ng;
            }
            // The S1b capacity is always scaled by RF_GBR[0]; the allowable bearing override below
            // applies only to S1a and Service.
            _structure.QultS1b *= _structure.Factors.RF_GBR[0];
            if (_structure.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                bw = bwx- 2 * _structure.OFoS.EccLRFD_S1aF;
                angw = ((2 * bw + lpthick) / 2) * lpthick * _structure.LevelingPadSoil.Gamma / bw;
            }
            else
            {
                bw = bwx - 2 * _structure.OFoS.EccLRFD_S1a;
                angw = ((2 * bw + lpthick) / 2) * lpthick * _structure.LevelingPadSoil.Gamma / bw;
            }
            WaterCorrection(bw);
            if (_structure.Geometry.water)
            {
                _structure.qults1a = _structure.FoundationSoil.Coh * GlobalVar.Results.Nc +
                    (lpthick + embedment) * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq * GlobalVar.Results.RW1 +
                    0.5 * _structure.FoundationSoil.Gamma * bw * GlobalVar.Results.Ng * GlobalVar.Results.RW2;
            }
            else
            {
                _structure.qults1a = _structure.FoundationSoil.Coh * GlobalVar.Results.Nc +
                    (lpthick + embedment) * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq +
                    0.5 * _structure.FoundationSoil.Gamma * bw * GlobalVar.Results.Ng;
            }

            // A positive allowable bearing replaces the S1a capacity outright, with no resistance
            // factor applied.
            if (_structure.Geometry.AllowableBearing > 0) _structure.qults1a = _structure.Geometry.AllowableBearing;
            else
                _structure.qults1a *= _structure.Factors.RF_GBR[0];
            
            // Service
            if (_structure.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                bw = bwx - 2 * _structure.OFoS.EccLRFD_ServiceF;
                angw = ((2 * bw + lpthick) / 2) * lpthick * _structure.LevelingPadSoil.Gamma / bw;
            }
            else
            {
                bw = bwx - 2 * _structure.OFoS.EccLRFD_Service;
                angw = ((2 * bw + lpthick) / 2) * lpthick * _structure.LevelingPadSoil.Gamma / bw;
            }
            WaterCorrection(bw);
            if (_structure.Geometry.water)
            {
                _structure.QultService = _structure.FoundationSoil.Coh * GlobalVar.Results.Nc +
                    (lpthick + embedment) * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq * GlobalVar.Results.RW1 +
                    0.5 * _structure.FoundationSoil.Gamma * bw * GlobalVar.Results.Ng * GlobalVar.Results.RW2;
            }
            else
            {
                _structure.QultService = Convert.ToSingle(_structure.FoundationSoil.Coh * GlobalVar.Results.Nc +
                    (lpthick + embedment) * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq +
                    0.5 * _structure.FoundationSoil.Gamma * bw * GlobalVar.Results.Ng);
            }
            // For Service, the allowable bearing is divided by RF_GBR[2]. Otherwise the computed
            // capacity is multiplied by RF_GBR[2].
            if (_structure.Geometry.AllowableBearing > 0) _structure.QultService = _structure.Geometry.AllowableBearing / _structure.Factors.RF_GBR[2];
            else
                _structure.QultService *= _structure.Factors.RF_GBR[2];



            if (_structure.Seismic.SeismicOn)
            {
                // Q's
                if (_structure.Geometry.AllowableBearing > 0) _structure.Geometry.AllowableBearingSeis = _structure.Geometry.AllowableBearing / _structure.Factors.RF_GBR[0] * _structure.Factors.RF_GBR[1];
                // Set up A' for S1
                bw = _structure.WallBlocks[iwallCt].Length - 2 * _structure.seisOFoS.EccLRFD_S1a;
                angw = ((2 * bw + lpthick) / 2) * lpthick * _structure.LevelingPadSoil.Gamma / bw;
                WaterCorrection(bw);
                if (_structure.Geometry.water)
                {
                    _structure.QultsS1a = (_structure.FoundationSoil.Coh * GlobalVar.Results.Nc +
                            (lpthick + embedment) * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq * GlobalVar.Results.RW1 +
                            0.5 * _structure.FoundationSoil.Gamma * bw * GlobalVar.Results.Ng * GlobalVar.Results.RW2) * _structure.Factors.RF_BR[1];
                }
                else
                {
                    _structure.QultsS1a = (_structure.FoundationSoil.Coh * GlobalVar.Results.Nc +
                            (lpthick + embedment) * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq +
                            0.5 * _structure.FoundationSoil.Gamma * bw * GlobalVar.Results.Ng) * _structure.Factors.RF_BR[1];
                }
                // No WaterCorrection call precedes the S1b and Service seismic capacities, so they
                // reuse the RW factors from the seismic S1a width.
                bw = _structure.WallBlocks[iwallCt].Length - 2 * _structure.seisOFoS.EccLRFD_S1b;
                angw = ((2 * bw + lpthick) / 2) * lpthick * _structure.LevelingPadSoil.Gamma / bw;
                if (_structure.Geometry.water)
                {
                    _structure.QultsS1b = (_structure.FoundationSoil.Coh * GlobalVar.Results.Nc +
                          (lpthick + embedment) * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq * GlobalVar.Results.RW1 +
                          0.5 * _structure.FoundationSoil.Gamma * bw * GlobalVar.Results.Ng * GlobalVar.Results.RW2) * _structure.Factors.RF_BR[1];
                }
                else
                {
                    _structure.QultsS1b = (_structure.FoundationSoil.Coh * GlobalVar.Results.Nc +
                                  (lpthick + embedment) * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq +
                                  0.5 * _structure.FoundationSoil.Gamma * bw * GlobalVar.Results.Ng) * _structure.Factors.RF_BR[1];
                }
                bw = _structure.WallBlocks[iwallCt].Length - 2 * _structure.seisOFoS.EccLRFD_Service;
                angw = ((2 * bw + lpthick) / 2) * lpthick * _structure.LevelingPadSoil.Gamma / bw;
                if (_structure.Geometry.water)
                { 
                    _structure.QultsService = (_structure.FoundationSoil.Coh * GlobalVar.Results.Nc +
                    (lpthick + embedment) * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq * GlobalVar.Results.RW1 +
                    0.5 * _structure.FoundationSoil.Gamma * bw * GlobalVar.Results.Ng * GlobalVar.Results.RW2) * _structure.Factors.RF_BR[2];
            
                }
                else
                {
                    _structure.QultsService = (_structure.FoundationSoil.Coh * GlobalVar.Results.Nc +
                    (lpthick + embedment) * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq +
                    0.5 * _structure.FoundationSoil.Gamma * bw * GlobalVar.Results.Ng) *_structure.Factors.RF_BR[2];
                
                }
                // A positive seismic allowable bearing replaces all three seismic capacities
                // computed above.
                if (_structure.Geometry.AllowableBearingSeis > 0)
                {
                    _structure.QultsS1a = _structure.Geometry.AllowableBearingSeis;
                    _structure.QultsS1b = _structure.Geometry.AllowableBearingSeis;
                    _structure.QultsService = _structure.Geometry.AllowableBearingSeis;
                }

                // A concrete pad at least Util.ft_mt(1) thick spreads the seismic load over the
                // pad bottom span from GeoPts, minus twice the foundation-level offset, plus the
                // thickness.
                if (_structure.LevelingPad == LevelingPdTypes.lpConcrete && _structure.Geometry.LPThickness >= Util.ft_mt(1))
                {
                    _structure.sBearingLRFD_S1a = (GlobalVar.Results.SumVs1LRFD_S1a /
                        (_structure.GeoPts.BottomBackLvlPd.X - _structure.GeoPts.BottomFrontLvlPd.X - 2 * _structure.seisOFoS.EccLRFD_S1aF + lpthick));
                    _structure.sBearingLRFD_S1b = (GlobalVar.Results.SumVs1LRFD_S1b /
                        (_structure.GeoPts.BottomBackLvlPd.X - _structure.GeoPts.BottomFrontLvlPd.X - 2 * _structure.seisOFoS.EccLRFD_S1bF + lpthick));
                    _structure.sBearingLRFD_Service = (GlobalVar.Results.SumVs1LRFD_Service /
                        (_structure.GeoPts.BottomBackLvlPd.X - _structure.GeoPts.BottomFrontLvlPd.X - 2 * _structure.seisOFoS.EccLRFD_Service + lpthick));
                }
                else
                {

                    _structure.sBearingLRFD_S1a = (GlobalVar.Results.SumVs1LRFD_S1a /
                        (_structure.GeoPts.BottomBack.X - 2 * _structure.seisOFoS.EccLRFD_S1a + lpthick));
                    _structure.sBearingLRFD_S1b = (GlobalVar.Results.SumVs1LRFD_S1b /
                        (_structure.GeoPts.BottomBack.X - 2 * _structure.seisOFoS.EccLRFD_S1b + lpthick));
                    _structure.sBearingLRFD_Service = (GlobalVar.Results.SumVs1LRFD_Service /
                        (_structure.GeoPts.BottomBack.X - 2 * _structure.seisOFoS.EccLRFD_Service + lpthick));

                }
            
                // Each seismic ratio is capacity divided by applied pressure; a value of 1 or more
                // passes the check below.
                _structure.seisOFoS.BearingLRFD_S1a
                    = _structure.QultsS1a / _structure.sBearingLRFD_S1a;
                _structure.seisOFoS.BearingLRFD_S1b
                    = _structure.QultsS1b / _structure.sBearingLRFD_S1b;
                _structure.seisOFoS.BearingLRFD_Service = _structure.QultsService / _structure.sBearingLRFD_Service;
            }
            // The static applied pressures use the V1 totals over bwx minus twice the block-level
            // offsets for both pad types, while the capacities above used the F offsets for
            // concrete.
            _structure.BearingLRFD_S1a = GlobalVar.Results.SumV1LRFD_S1a / (bwx - 2 * _structure.OFoS.EccLRFD_S1a);
            _structure.BearingLRFD_S1b = GlobalVar.Results.SumV1LRFD_S1b / (bwx - 2 * _structure.OFoS.EccLRFD_S1b);
            _structure.BearingLRFD_Service = GlobalVar.Results.SumV1LRFD_Service / (bwx - 2 * _structure.OFoS.EccLRFD_Service);
            _structure.OFoS.BearingLRFD_S1a = _structure.qults1a / _structure.BearingLRFD_S1a;
            _structure.OFoS.BearingLRFD_S1b = _structure.QultS1b / _structure.BearingLRFD_S1b;
            _structure.OFoS.BearingLRFD_Service = _structure.QultService / _structure.BearingLRFD_Service;
            // Only the S1a and S1b ratios decide the result; the Service ratios are stored for
            // reporting.
            if (_structure.OFoS.BearingLRFD_S1a < 1) return false;
            if (_structure.OFoS.BearingLRFD_S1b < 1) return false;
            if (_structure.Seismic.SeismicOn)
            {
                if (_structure.seisOFoS.BearingLRFD_S1a < 1) return false;
                if (_structure.seisOFoS.BearingLRFD_S1b < 1) return false;
            }
            else
                return true;
            return true;
        }
        /// <summary>
        /// Runs one full design check. The first pass runs at Ht - DesignHt with Calc_Levelpd
        /// false. When the base is near grade it checks sliding, eccentricity and bearing, and a
        /// concrete pad gets a second pass with Calc_Levelpd true. The result fails on sliding, the
        /// leveling-pad sliding checks or, for the LRFD family, eccentricity.
        /// </summary>
        public override bool Calculate(TCalcMode calcmode)
        {
            bool blpRetVal=false;
            bool bslid=false;
            bool btw = false;
            bool becce = false;
            bool bbearing=false;
            // The flag is cleared first so every step of the first pass works at the block level.
            GlobalVar.Calc_Levelpd = false;
            CalcInitialize();
            double sstaticHt = _structure.Geometry.Ht - _structure.Geometry.DesignHt;
            CalcGeometry(sstaticHt);

            CalcEarthForces();
            CalcWeights();
            // The seismic active pressure is computed before the verticals and horizontals are
            // built from it.
            _structure.ExternalEP.CalcSeismicPa();

            CalcVerticals();
            CalcHorizontals();
            CalcCenterOfMassBlock();
            CalcCenterOfMassSoil();
            CalcCenterOfMassBlockSoil();
            CalcLengths();
            CalcMoments();
            // LRFD requirement, forces are moved then overwritten
            SumForces();
            SumMoments();

            // Overturning is evaluated before eccentricity, but only the AASHTO_2002 method uses
            // it in the return.
            blpRetVal=CalcOverturning();
            becce = CalcEccentricity();
            // The full check runs when the base is at or below Util.ft_mt(0.1) and either there is
            // more than one wall block or the design height is less than the first block's height.
            if ((_structure.WallBlocks.Count > 1 && _structure.GeoPts.BottomBack.Y <= Util.ft_mt(0.1))||
                (_structure.Geometry.DesignHt < _structure.WallBlocks[0].Height_M && _structure.GeoPts.BottomBack.Y <= Util.ft_mt(0.1)))
            {
                bool lp1 = true;
               
                bool lp2 = true;
                // The plain sliding check runs first so OFoS.Sliding is set before the overload.
                // In its concrete leveling-pad path the overload updates only SlidingFndn.
                bslid = CalcSliding();
                lp1 = CalcSliding(_structure.Geometry.LPThickness);
                // Eccentricity is evaluated again after sliding, and this result replaces the
                // earlier one.
                becce = CalcEccentricity();

                if (GlobalVar.LevelingPad == LevelingPdTypes.lpConcrete)
                {
                    double bwx = 0;
                    // The width comes from the last wall of the section when the section has
                    // walls; otherwise it comes from this structure's last block.
                    if (_Section.TheWalls == null || _Section.TheWalls.Count == 0)
                    {
                        bwx = _structure.WallBlocks[_structure.WallBlocks.Count-1].Length;
                    }
                    else
                    {
                        bwx = _Section.TheWalls[_Section.TheWalls.Count-1].WallBlocks[_Section.TheWalls[_Section.TheWalls.Count-1].WallBlocks.Count-1].Length;
                    }
                    // With the flag set, the steps that follow use the foundation-level widths,
                    // the V1 totals and the Results_LvlPd snapshots.
                    GlobalVar.Calc_Levelpd = true;

                    // Ground slope correction
                    double angw = 0;
                    // Only a pad at least Util.ft_mt(1) thick, with the ForcesToBaseOfConcretePad
                    // preference, moves the pad corner points and widens the soil blocks by the
                    // rear pad width.
                    if (_structure.Geometry.LPThickness >= Util.ft_mt(1) && GlobalVar.Preferences.ForcesToBaseOfConcretePad)
                    {
                        _structure.GeoPts.BottomFrontLvlPd.Y = (float)(0 - _structure.Geometry.LPThickness);
                        // The back corner lies at front X + rear width + cos(tilt)·width and drops
                        // by sin(tilt) times the full pad width. With tilt 0, X = front + rear +
                        // width and Y = -thickness.
                        _structure.GeoPts.BottomBackLvlPd.X = (float)(_structure.GeoPts.BottomFront.X +
                            _structure.Geometry.LPWidthRear + Math.Cos(_structure.Geometry.Tilt) * bwx);
                        _structure.GeoPts.BottomBackLvlPd.Y = (float)(_structure.GeoPts.BottomFrontLvlPd.Y - Math.Sin(_structure.Geometry.Tilt) *
                            (bwx
                            + _structure.Geometry.LPWidthFront + _structure.Geometry.LPWidthRear));
                        // The angle is atan(dx / dy) from the pad's back corner to the top of
                        // grade.
                        angw = Math.Atan((_structure.GeoPts.GradeTop.X - _structure.GeoPts.BottomBackLvlPd.X) /
                                (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBackLvlPd.Y));
                        _structure.ExternalEP_lvlpad.FFaceAngle = SetFaceAngle("External", true);
                        Proc.AddSoilBlocks(_structure, _structure.WallBlocks[_structure.WallBlocks.Count - 1].Length + _structure.Geometry.LPWidthRear);
                    }
                    else
                    {
                        _structure.ExternalEP_lvlpad.FFaceAngle = SetFaceAngle("External", true);
                        Proc.AddSoilBlocks(_structure, _structure.WallBlocks[_structure.WallBlocks.Count - 1].Length);
                    }
                    // The leveling-pad eccentricity is prepared before CalcEccentricity and the
                    // foundation sliding run on it.
                    CalEccentricityAtLevelingPad();
                    becce = CalcEccentricity();
                    lp2 = CalcSliding(_structure.Geometry.LPThickness);

                    
                }
                // The flag is cleared again before bearing and the remaining steps, so they run at
                // block level.
                GlobalVar.Calc_Levelpd = false;
                // Both leveling-pad sliding results must pass. For a non-concrete pad lp2 keeps
                // its initial true, so lp1 alone decides.
                if ((lp1 == true) && (lp2 == true) ) btw = true;
                

                bbearing = CalcBearing();
                // Earth pressures are reset for the full wall height after the checks.
                SetEarthPressures(_structure.Geometry.Ht);

            }
            else 
            {
                // When the base is above the near-grade threshold, only block sliding is checked
                // and the leveling-pad and bearing results count as passed.
                bslid = CalcSliding();
                btw = true;
                bbearing = true;
            }

            // Since the constructor sets AASHTO_LRFD, overturning decides the result only if
            // DesignMethod is changed to AASHTO_2002 afterwards.
            if (_Section.DesignMethod == TDesignMethod.AASHTO_2002)
                if (blpRetVal == false) return false;
            if (bslid == false) return false;
            if (btw == false) return false;
            // Eccentricity decides the result only for the listed LRFD-family methods. Other
            // methods ignore becce.
            if (_Section.DesignMethod == TDesignMethod.AASHTO_LRFD || _Section.DesignMethod == TDesignMethod.AASHTO_LRFD_2012
                || _Section.DesignMethod == TDesignMethod.CAN_CSA_S6 || _Section.DesignMethod == TDesignMethod.K_Stiffness)
                if (becce == false) return false;

            return true;

        }
        public override void Layout(TCalcMode _vcalc)
        {
            base.Layout(_vcalc);
        }
        /// <summary>
        /// Checks foundation sliding with unfactored forces: (SumV + pad weight)·tanφ + FPp,
        /// divided by the sum of four active thrusts. LRFD-family methods pass at a ratio of 1.0 or
        /// more; other methods compare with IFoS.Sliding.
        /// </summary>
        public virtual bool CalcSlidingAtFoundation()
        {
            double pp = 0;
            if (_structure.LevelingPad == LevelingPdTypes.lpConcrete)
            {
                // The concrete pad weight is the full pad width (block length plus front and rear
                // widths) times thickness times the pad soil's Gamma.
                pp = (GlobalVar.Results.SumV + (_structure.WallBlocks[_structure.WallBlocks.Count - 1].Length
                    + _structure.Geometry.LPWidthFront + _structure.Geometry.LPWidthRear) * _structure.Geometry.LPThickness * _structure.LevelingPadSoil.Gamma)
                    * Math.Tan(_structure.FoundationSoil.Phi)
                    + _structure.ExternalEP.FPp;

            }
            else
            {
                // The gravel pad weight uses (block length + thickness/2) × thickness × Gamma, the
                // area of a trapezoid widening by the thickness. For example, length 0.6,
                // thickness 0.3 and Gamma 20 give 0.75 × 0.3 × 20 = 4.5.
                pp = (GlobalVar.Results.SumV + (_structure.WallBlocks[_structure.WallBlocks.Count - 1].Length
                    + _structure.Geometry.LPThickness / 2) * _structure.Geometry.LPThickness * _structure.LevelingPadSoil.Gamma)
                    * Math.Tan(_structure.FoundationSoil.Phi) + _structure.ExternalEP.FPp;

            }
            // The driving force sums the active, surcharge and two other thrust components. If
            // they total 0, the ratio becomes Infinity or NaN rather than throwing.
            double dr = _structure.ExternalEP.FPa + _structure.ExternalEP.FPaS + _structure.ExternalEP.FPaSMNDot + _structure.ExternalEP.FPaSD;

            _structure.OFoS.SlidingFndn = pp / dr;

            if (_Section.DesignMethod == TDesignMethod.AASHTO_LRFD || _Section.DesignMethod == TDesignMethod.AASHTO_LRFD_2012
                || _Section.DesignMethod == TDesignMethod.CAN_CSA_S6 || _Section.DesignMethod == TDesignMethod.K_Stiffness)
                return _structure.OFoS.SlidingFndn >= 1.0;
            else
                return _structure.OFoS.SlidingFndn >= _structure.IFoS.Sliding;

        }
        /// <summary>
        /// This forwards to the base. In Calculate it runs during the concrete leveling-pad pass,
        /// just before CalcEccentricity.
        /// </summary>
        public override bool CalEccentricityAtLevelingPad()
        {
            return base.CalEccentricityAtLevelingPad();
        }
    }
}

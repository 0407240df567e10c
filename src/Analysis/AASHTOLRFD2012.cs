/*
 * Adds a seismic limit-state check to the LRFD wall calculation, and otherwise inherits the base
 * AASHTOLRFD behaviour. Each override with a body first runs the base method, then computes two
 * seismic variants, tagged Pae and Pir, from the shared GlobalVar.Results arrays (Vert, Horiz,
 * MomX, MomY) and the factor tables in _structure.Factors. Results pass from factored force and
 * moment sums, to sliding, eccentricity and bearing ratios, into _structure.seisOFoS. Call order
 * matters: SumForces before CalcSliding, SumMoments before CalcEccentricity, and CalcEccentricity
 * before CalcBearing, because each reads the fields the earlier one wrote. SetSlidingLength and
 * CalcSlidingRein repeat these steps while they lengthen the reinforcement until the seismic
 * ratios reach 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Analysis {
    /// <summary>
    /// Members whose body is a single base call keep the inherited behaviour exactly, so their
    /// results are decided in AASHTOLRFD; only the members with their own statements change any
    /// value.
    /// </summary>
    public class AASHTOLRFD2012 : AASHTOLRFD {
        /// <summary>
        /// Constructor, type of EP object is important
        /// </summary>
        /// <param name="vsection">Object of the calling Section</param>
        public AASHTOLRFD2012(cSection vsection) : base(vsection) {
            // Runs after the base constructor, so any InternalEP the base assigned is replaced by
            // this new cEarthPressure, built with the section, its wall and false as the third
            // argument.
            _structure.InternalEP = new cEarthPressure(vsection, vsection.TheWall, false);
        }
        /// <summary>
        /// Calculation Method that calls necessary methods to complete Limit State related calculations
        /// </summary>
        /// <returns>True if successful, false if not</returns>
        public override bool Calculate(TCalcMode calcmode, ref List<cReinforcing> _reinforcing) { return base.Calculate(calcmode, ref _reinforcing); }
        /// <summary>
        /// Calculation Method to calculate all the geometry points
        /// </summary>
        /// <param name="localht">If Level Pad is used TRUE, FALSE NHI</param>
        public override void CalcGeometry(double localht, double lngth) { base.CalcGeometry(localht, lngth); }
        /// <summary>
        /// Calculation Method for the Face Angle
        /// </summary>
        /// <param name="vmethod">Design Method, NHI/AASHTO</param>
        /// <param name="vlvlpad">If Level Pad is used TRUE, FALSE NHI</param>
        /// <returns>Double value for the angle</returns>
        public override double SetFaceAngle(string vmethod, bool vlvlpad) { return base.SetFaceAngle(vmethod, vlvlpad); }
        /// <summary>
        /// Calculation Method for the Earth Forces
        /// </summary>
        /// <param name="localht">If Level Pad is used TRUE, FALSE NHI</param>
        public override void CalcEarthForces(double localht) { base.CalcEarthForces(localht); }
        /// <summary>
        /// Calculation Method for the surface weights
        /// </summary>
        public override void CalcWeights() { base.CalcWeights(); }
        /// <summary>
        /// Calculation Method for the Vertical Active forces
        /// </summary>
        public override void CalcVerticals() { base.CalcVerticals(); }
        /// <summary>
        /// Calculation Method for the Horizontal Active forces
        /// </summary>
        public override void CalcHorizontals() { base.CalcHorizontals(); }
        /// <summary>
        /// Calculation Method for the Leverarms
        /// </summary>
        public override void CalcLengths() { base.CalcLengths(); }
        /// <summary>
        /// Calculation Method for the Overturning Moments
        /// </summary>
        public override void CalcMoments() { base.CalcMoments(); }
        /// <summary>
        /// Calculation Method for the Sum of Forces
        /// </summary>
        public override void SumForces() {
            // The base sums run first, and the seismic sums below read the Vert and Horiz entries
            // that the earlier CalcVerticals and CalcHorizontals filled.
            base.SumForces();
            // The Pae vertical sum weights entries 0 and 2–6 by Gd_EV[3], entry 1 by Gd_DC[3] and
            // entry 8 by Gd_ES[3]. Entries 9, 10, 11 and 16 take the [2] factors, entries 19 and
            // 20 take Gd_EV[2], and entries 12–15 and 17 count at half weight with no factor.
            // Entries 7 and 18 are left out. Example: Vert[12]=10, Vert[16]=20, Gd_EH[2]=1 gives 5
            // + 20 from those two terms.
            GlobalVar.Results.SumVsLRFD_Pae_S1a = (GlobalVar.Results.Vert[0] * _structure.Factors.Gd_EV[3]) + (GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[3]) + (GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[3]) +
                                                    (GlobalVar.Results.Vert[3] * _structure.Factors.Gd_EV[3]) + (GlobalVar.Results.Vert[4] * _structure.Factors.Gd_EV[3]) + (GlobalVar.Results.Vert[5] * _structure.Factors.Gd_EV[3]) +
                                                    (GlobalVar.Results.Vert[6] * _structure.Factors.Gd_EV[3]) + (GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[3]) + (GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[2]) +
                                                    (GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[2]) + (GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[2]) + 0.5 * (GlobalVar.Results.Vert[12] + GlobalVar.Results.Vert[13] +
                                                        GlobalVar.Results.Vert[14] + GlobalVar.Results.Vert[15] + GlobalVar.Results.Vert[17]) + (GlobalVar.Results.Vert[16] * _structure.Factors.Gd_EH[2]) + (GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[2]) +
                                                    (GlobalVar.Results.Vert[20] * _structure.Factors.Gd_EV[2]);
            // The Pir sum swaps the halving: entries 12–15 and 17 count in full and entry 16
            // counts at half. With the same inputs, Vert[12]=10 and Vert[16]=20, Gd_EH[2]=1, these
            // two terms give 10 + 10 instead of 5 + 20.
            GlobalVar.Results.SumVsLRFD_Pir_S1a = (GlobalVar.Results.Vert[0] * _structure.Factors.Gd_EV[3]) + (GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[3]) + (GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[3]) +
                                                    (GlobalVar.Results.Vert[3] * _structure.Factors.Gd_EV[3]) + (GlobalVar.Results.Vert[4] * _structure.Factors.Gd_EV[3]) + (GlobalVar.Results.Vert[5] * _structure.Factors.Gd_EV[3]) +
                                                    (GlobalVar.Results.Vert[6] * _structure.Factors.Gd_EV[3]) + (GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[3]) + (GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[2]) +
                                                    (GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[2]) + (GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[2]) + GlobalVar.Results.Vert[12] + GlobalVar.Results.Vert[13] +
                                                    GlobalVar.Results.Vert[14] + GlobalVar.Results.Vert[15] + (0.5 * GlobalVar.Results.Vert[16] * _structure.Factors.Gd_EH[2]) + GlobalVar.Results.Vert[17] + (GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[2]) +
                                                    (GlobalVar.Results.Vert[20] * _structure.Factors.Gd_EV[2]);

            // The horizontal driving sum uses only entries 9–17 and 19, with the same half-weight
            // pattern as the Pae vertical sum. Entry 19 is weighted by Gd_EV[2].
            GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a = (GlobalVar.Results.Horiz[9] * _structure.Factors.Gd_EH[2]) + (GlobalVar.Results.Horiz[10] * _structure.Factors.Gd_LL[2]) + (GlobalVar.Results.Horiz[11] * _structure.Factors.Gd_ES[2]) +
                                                    0.5 * (GlobalVar.Results.Horiz[12] + GlobalVar.Results.Horiz[13] + GlobalVar.Results.Horiz[14] + GlobalVar.Results.Horiz[15] + GlobalVar.Results.Horiz[17]) + (GlobalVar.Results.Horiz[16] * _structure.Factors.Gd_EH[2]) +
                                                    (GlobalVar.Results.Horiz[19] * _structure.Factors.Gd_EV[2]);
            // Here entries 12–15 and 17 count in full and entry 16 at half, matching the Pir
            // vertical sum.
            GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a = (GlobalVar.Results.Horiz[9] * _structure.Factors.Gd_EH[2]) + (GlobalVar.Results.Horiz[10] * _structure.Factors.Gd_LL[2]) + (GlobalVar.Results.Horiz[11] * _structure.Factors.Gd_ES[2]) +
                                                    GlobalVar.Results.Horiz[12] + GlobalVar.Results.Horiz[13] + GlobalVar.Results.Horiz[14] + GlobalVar.Results.Horiz[15] + GlobalVar.Results.Horiz[17] + (0.5 * GlobalVar.Results.Horiz[16] * _structure.Factors.Gd_EH[2]) +
                                                    (GlobalVar.Results.Horiz[19] * _structure.Factors.Gd_EV[2]);
            // With a level pad, the results are mirrored into Results_LvlPd so that set holds the
            // same seismic sums as the main results.
            if (GlobalVar.Calc_Levelpd) {
                GlobalVar.Results_LvlPd.SumVsLRFD_Pae_S1a = GlobalVar.Results.SumVsLRFD_Pae_S1a;
                GlobalVar.Results_LvlPd.SumVsLRFD_Pir_S1a = GlobalVar.Results.SumVsLRFD_Pir_S1a;
                GlobalVar.Results_LvlPd.SumForcesDrS_Pae_LRFD_S1a = GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a;
                GlobalVar.Results_LvlPd.SumForcesDrS_Pir_LRFD_S1a = GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a;
                // The two ReS values are written by CalcSliding, not here. This copy therefore
                // takes whatever the last CalcSliding run stored before this call.
                GlobalVar.Results_LvlPd.SumForcesReS_Pae_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a;
                GlobalVar.Results_LvlPd.SumForcesReS_Pir_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a;
            }
        }
        /// <summary>
        /// Calculation Metod for the Sum of Moments
        /// </summary>
        public override void SumMoments() {
            // Base moment sums run first; the seismic resisting and driving moments below are
            // built only from MomY and MomX.
            base.SumMoments();
            // The Pae resisting moment uses the [2] factors throughout, unlike the vertical force
            // sum, which uses [3] for entries 0–8. MomY[0] is not included, MomY[7] is multiplied
            // by 0, and entries 12–15 and 17 are halved.
            GlobalVar.Results.SumMomReSLRFD_Pae_S1a = (GlobalVar.Results.MomY[1] * _structure.Factors.Gd_DC[2]) + (GlobalVar.Results.MomY[2] * _structure.Factors.Gd_EV[2]) + (GlobalVar.Results.MomY[3] * _structure.Factors.Gd_EV[2]) +
                                                        (GlobalVar.Results.MomY[4] * _structure.Factors.Gd_EV[2]) + (GlobalVar.Results.MomY[5] * _structure.Factors.Gd_EV[2]) + (GlobalVar.Results.MomY[6] * _structure.Factors.Gd_EV[2]) +
                                                        (GlobalVar.Results.MomY[7] * 0) + (GlobalVar.Results.MomY[8] * _structure.Factors.Gd_ES[2]) + (GlobalVar.Results.MomY[9] * _structure.Factors.Gd_EH[2]) + (GlobalVar.Results.MomY[10] * _structure.Factors.Gd_LL[2]) +
                                                        (GlobalVar.Results.MomY[11] * _structure.Factors.Gd_ES[2]) + 0.5 * (GlobalVar.Results.MomY[12] + GlobalVar.Results.MomY[13] + GlobalVar.Results.MomY[14] + GlobalVar.Results.MomY[15] + GlobalVar.Results.MomY[17]) +
                                                        (GlobalVar.Results.MomY[16] * _structure.Factors.Gd_EH[2]) + (GlobalVar.Results.MomY[19] * _structure.Factors.Gd_EV[2]) + (GlobalVar.Results.MomY[20] * _structure.Factors.Gd_EV[2]);
            // The Pir resisting moment counts MomY entries 12–15 and 17 in full and halves entry
            // 16, mirroring the Pir vertical sum.
            GlobalVar.Results.SumMomReSLRFD_Pir_S1a = (GlobalVar.Results.MomY[1] * _structure.Factors.Gd_DC[2]) + (GlobalVar.Results.MomY[2] * _structure.Factors.Gd_EV[2]) + (GlobalVar.Results.MomY[3] * _structure.Factors.Gd_EV[2]) +
                                                        (GlobalVar.Results.MomY[4] * _structure.Factors.Gd_EV[2]) + (GlobalVar.Results.MomY[5] * _structure.Factors.Gd_EV[2]) + (GlobalVar.Results.MomY[6] * _structure.Factors.Gd_EV[2]) +
                                                        (GlobalVar.Results.MomY[7] * 0) + (GlobalVar.Results.MomY[8] * _structure.Factors.Gd_ES[2]) + (GlobalVar.Results.MomY[9] * _structure.Factors.Gd_EH[2]) + (GlobalVar.Results.MomY[10] * _structure.Factors.Gd_LL[2]) +
                                                        (GlobalVar.Results.MomY[11] * _structure.Factors.Gd_ES[2]) + GlobalVar.Results.MomY[12] + GlobalVar.Results.MomY[13] + GlobalVar.Results.MomY[14] + GlobalVar.Results.MomY[15] + GlobalVar.Results.MomY[17] +
                                                        (0.5 * GlobalVar.Results.MomY[16] * _structure.Factors.Gd_EH[2]) + (GlobalVar.Results.MomY[19] * _structure.Factors.Gd_EV[2]) + (GlobalVar.Results.MomY[20] * _structure.Factors.Gd_EV[2]);

            // The Pae overturning moment takes the same MomX entries and weights as the Pae
            // horizontal driving sum.
            GlobalVar.Results.SumMomDrSLRFD_Pae_S1a = (GlobalVar.Results.MomX[9] * _structure.Factors.Gd_EH[2]) + (GlobalVar.Results.MomX[10] * _structure.Factors.Gd_LL[2]) + (GlobalVar.Results.MomX[11] * _structure.Factors.Gd_ES[2]) +
                                                        0.5 * (GlobalVar.Results.MomX[12] + GlobalVar.Results.MomX[13] + GlobalVar.Results.MomX[14] + GlobalVar.Results.MomX[15] + GlobalVar.Results.MomX[17]) + (GlobalVar.Results.MomX[16] * _structure.Factors.Gd_EH[2]) +
                                                        (GlobalVar.Results.MomX[19] * _structure.Factors.Gd_EV[2]);
            // The Pir overturning moment counts entries 12–15 and 17 in full and halves entry 16.
            GlobalVar.Results.SumMomDrSLRFD_Pir_S1a = (GlobalVar.Results.MomX[9] * _structure.Factors.Gd_EH[2]) + (GlobalVar.Results.MomX[10] * _structure.Factors.Gd_LL[2]) + (GlobalVar.Results.MomX[11] * _structure.Factors.Gd_ES[2]) +
                                                        GlobalVar.Results.MomX[12] + GlobalVar.Results.MomX[13] + GlobalVar.Results.MomX[14] + GlobalVar.Results.MomX[15] + GlobalVar.Results.MomX[17] + (0.5 * GlobalVar.Results.MomX[16] * _structure.Factors.Gd_EH[2]) +
                                                        (GlobalVar.Results.MomX[19] * _structure.Factors.Gd_EV[2]);
            // The moment sums are mirrored into the level-pad results only when Calc_Levelpd is
            // set.
            if (GlobalVar.Calc_Levelpd) {
                GlobalVar.Results_LvlPd.SumMomReSLRFD_Pae_S1a = GlobalVar.Results.SumMomReSLRFD_Pae_S1a;
                GlobalVar.Results_LvlPd.SumMomReSLRFD_Pir_S1a = GlobalVar.Results.SumMomReSLRFD_Pir_S1a;
                GlobalVar.Results_LvlPd.SumMomDrSLRFD_Pae_S1a = GlobalVar.Results.SumMomDrSLRFD_Pae_S1a;
                GlobalVar.Results_LvlPd.SumMomDrSLRFD_Pir_S1a = GlobalVar.Results.SumMomDrSLRFD_Pir_S1a;
            }
        }
        /// <summary>
        /// Calculation Method for Overturning OFS's
        /// </summary>
        /// <returns>True if OK, false if not</returns>
        public override bool CalcOverturning() { return base.CalcOverturning(); }
        /// <summary>
        /// Calculation Method for Sliding OFS's
        /// </summary>
        /// <returns>True if OK, False if not</returns>
        public override bool CalcSliding() {
            // The base sliding result is kept, and the method can pass only if both the base check
            // and all four seismic ratios below pass.
            bool retval = base.CalcSliding();
            // Resisting force equals factored vertical load times tan(phi), plus cohesion times
            // CalcReinEndBottom.X. Math.Tan works in radians, so Phi is read as radians. Example:
            // vertical 100, Phi 0.5236 (tan ≈ 0.577), cohesion 0 gives about 57.7.
            GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a = (GlobalVar.Results.SumVsLRFD_Pae_S1a * Math.Tan(_structure.InternalSoil.Phi)) + (_structure.InternalSoil.Coh * _structure.GeoPts.CalcReinEndBottom.X);
            // The same resisting formula with the foundation soil's Phi and cohesion in place of
            // the internal soil's.
            GlobalVar.Results.SumForcesReS1_Pae_LRFD_S1a = (GlobalVar.Results.SumVsLRFD_Pae_S1a * Math.Tan(_structure.FoundationSoil.Phi)) + (_structure.FoundationSoil.Coh * _structure.GeoPts.CalcReinEndBottom.X);
            GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a = (GlobalVar.Results.SumVsLRFD_Pir_S1a * Math.Tan(_structure.InternalSoil.Phi)) + (_structure.InternalSoil.Coh * _structure.GeoPts.CalcReinEndBottom.X);
            GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a = (GlobalVar.Results.SumVsLRFD_Pir_S1a * Math.Tan(_structure.FoundationSoil.Phi)) + (_structure.FoundationSoil.Coh * _structure.GeoPts.CalcReinEndBottom.X);
            // Each ratio is resisting over driving force. Double division by zero gives Infinity
            // or NaN instead of throwing an exception.
            _structure.seisOFoS.SlidingPae = GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a;
            _structure.seisOFoS.SlidingPaeFndn = GlobalVar.Results.SumForcesReS1_Pae_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a;
            _structure.seisOFoS.SlidingPir = GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a;
            _structure.seisOFoS.SlidingPirFndn = GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a;
            // The negated >= 1 tests also fail a NaN ratio, since every comparison with NaN is
            // false.
            if (!retval || !(_structure.seisOFoS.SlidingPae >= 1) || !(_structure.seisOFoS.SlidingPaeFndn >= 1) || !(_structure.seisOFoS.SlidingPir >= 1) || !(_structure.seisOFoS.SlidingPirFndn >= 1)) return false;

            return true;
        }
        /// <summary>
        /// Calculation Method for the eccentricity
        /// </summary>
        /// <returns>True if Acceptable</returns>
        public override bool CalcEccentricity() {
            //Calculate the OFs and then recalculate the Eccentricity using Vertical Forces
            bool retval = base.CalcEccentricity();
            // Double division does not throw on a zero divisor, so a zero vertical sum gives
            // Infinity or NaN here rather than reaching the catch.
            try {
                // Eccentricity is half the length minus the lever arm of the resultant, (resisting
                // − overturning moment) / vertical. Example: length 10, moments 600 and 200,
                // vertical 100 gives 5 − 4 = 1, and the ratio is 0.1.
                _structure.seisOFoS.EccLRFD_Pae_S1a = (GlobalVar.Results.FreinLength / 2) - (GlobalVar.Results.SumMomReSLRFD_Pae_S1a - GlobalVar.Results.SumMomDrSLRFD_Pae_S1a) / GlobalVar.Results.SumVsLRFD_Pae_S1a;
                _structure.seisOFoS.Eccentricity_Pae_S1a = _structure.seisOFoS.EccLRFD_Pae_S1a / GlobalVar.Results.FreinLength;
                _structure.seisOFoS.EccLRFD_Pir_S1a = (GlobalVar.Results.FreinLength / 2) - (GlobalVar.Results.SumMomReSLRFD_Pir_S1a - GlobalVar.Results.SumMomDrSLRFD_Pir_S1a) / GlobalVar.Results.SumVsLRFD_Pir_S1a;
                _structure.seisOFoS.Eccentricity_Pir_S1a = _structure.seisOFoS.EccLRFD_Pir_S1a / GlobalVar.Results.FreinLength;
            } catch {
                // The catch resets only the EccLRFD values; the Eccentricity ratios keep whatever
                // values they held before.
                _structure.seisOFoS.EccLRFD_Pae_S1a = 0;
                _structure.seisOFoS.EccLRFD_Pir_S1a = 0;
            }
            // Negative eccentricities are clamped to 0 for the EccLRFD values, which CalcBearing
            // uses. The ratios compared below are not clamped.
            if (_structure.seisOFoS.EccLRFD_Pae_S1a < 0) _structure.seisOFoS.EccLRFD_Pae_S1a = 0;
            if (_structure.seisOFoS.EccLRFD_Pir_S1a < 0) _structure.seisOFoS.EccLRFD_Pir_S1a = 0;
            // A pass needs both the base result and each seismic ratio at or below the limit in
            // _Section.TheWall.seisIFoS.Eccentricity.
            if (!retval) return false;
            else if (_structure.seisOFoS.Eccentricity_Pae_S1a > _Section.TheWall.seisIFoS.Eccentricity) return false;
            else if (_structure.seisOFoS.Eccentricity_Pir_S1a > _Section.TheWall.seisIFoS.Eccentricity) return false;
            else return true;
        }
        /// <summary>
        /// Calculation Method for the Bearing OFS's
        /// </summary>
        /// <returns>True if OK, False if Not</returns>
        public override bool CalcBearing() {
            //Calculate Bearing OFs and Unreduced Ultimate Bearing Caps
            bool retval = base.CalcBearing();
            // Effective_Length is reused: after the Pir width is assigned, the Pir bearing
            // pressure further down reads that same variable.
            double Effective_Length, Embed;

            // The ZeroEmbedment preference removes the embedment depth term from both seismic
            // capacities.
            if (GlobalVar.Preferences.ZeroEmbedment) Embed = 0;
            else Embed = _structure.Geometry.Embed;
            // When seismic is off, none of the seismic bearing fields are touched, and only the
            // base result is returned.
            if (_structure.Seismic.SeismicOn) {
                // Converts a user allowable bearing by dividing by RF_BR[0] and multiplying by
                // RF_BR[2]. Example: 3000 with factors 0.5 and 1.0 gives 6000. A non-positive
                // AllowableBearing leaves AllowableBearingSeis at its previous value.
                if (_structure.Geometry.AllowableBearing > 0) _structure.Geometry.AllowableBearingSeis = _structure.Geometry.AllowableBearing / _structure.Factors.RF_BR[0] * _structure.Factors.RF_BR[2];

                // The effective width is the length minus twice the clamped Pae eccentricity, B −
                // 2e.
                Effective_Length = GlobalVar.Results.FreinLength - 2 * _structure.seisOFoS.EccLRFD_Pae_S1a;
                // WaterCorrection is called only with the Pae width; the Pir capacity reuses the
                // same Nc, Nq, Ng, RW1 and RW2 values from GlobalVar.Results.
                WaterCorrection(Effective_Length);
                // Capacity = (cohesion·Nc + embed·gamma·Nq·RW1 + 0.5·gamma·width·Ng·RW2) ×
                // RF_BR[1]. Example: c=0, embed=0, gamma=120, width=8, Ng=20, RW2=1, RF=0.5 gives
                // 0.5·120·8·20·0.5 = 4800.
                _structure.Qults_Pae_S1a = ((_structure.FoundationSoil.Coh * GlobalVar.Results.Nc) + (Embed * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq * GlobalVar.Results.RW1) + (.5 * _structure.FoundationSoil.Gamma * Effective_Length * GlobalVar.Results.Ng * GlobalVar.Results.RW2)) * _structure.Factors.RF_BR[1];
                // Any positive seismic allowable bearing replaces the computed capacity outright.
                if (_structure.Geometry.AllowableBearingSeis > 0.0) {
                    _structure.Qults_Pae_S1a = _structure.Geometry.AllowableBearingSeis;
                }

                // From here on Effective_Length holds the Pir width.
                Effective_Length = GlobalVar.Results.FreinLength - 2 * _structure.seisOFoS.EccLRFD_Pir_S1a;
                _structure.Qults_Pir_S1a = ((_structure.FoundationSoil.Coh * GlobalVar.Results.Nc) + (Embed * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq * GlobalVar.Results.RW1) + (.5 * _structure.FoundationSoil.Gamma * Effective_Length * GlobalVar.Results.Ng * GlobalVar.Results.RW2)) * _structure.Factors.RF_BR[1];
                if (_structure.Geometry.AllowableBearingSeis > 0.0) {
                    _structure.Qults_Pir_S1a = _structure.Geometry.AllowableBearingSeis;
                }

                // Applied pressure is the vertical sum over the reduced width. Because
                // eccentricity was clamped at 0, the else branch only handles e = 0, where both
                // forms are equal. Example: vertical 100, length 10, e=1 gives 100/8 = 12.5.
                if (_structure.seisOFoS.EccLRFD_Pae_S1a > 0) _structure.sBearingLRFD_Pae_S1a = (GlobalVar.Results.SumVsLRFD_Pae_S1a / (GlobalVar.Results.FreinLength - 2 * _structure.seisOFoS.EccLRFD_Pae_S1a));
                else _structure.sBearingLRFD_Pae_S1a = (GlobalVar.Results.SumVsLRFD_Pae_S1a / GlobalVar.Results.FreinLength);
                // The bearing ratio is capacity over applied pressure, e.g. 4800 / 12.5 = 384.
                _structure.seisOFoS.BearingLRFD_Pae_S1a = (_structure.Qults_Pae_S1a / _structure.sBearingLRFD_Pae_S1a);

                // Effective_Length at this point is the Pir width set earlier, so this matches the
                // explicit Pae form above.
                if (_structure.seisOFoS.EccLRFD_Pir_S1a > 0) _structure.sBearingLRFD_Pir_S1a = (GlobalVar.Results.SumVsLRFD_Pir_S1a / Effective_Length);
                else _structure.sBearingLRFD_Pir_S1a = (GlobalVar.Results.SumVsLRFD_Pir_S1a / GlobalVar.Results.FreinLength);
                _structure.seisOFoS.BearingLRFD_Pir_S1a = (_structure.Qults_Pir_S1a / _structure.sBearingLRFD_Pir_S1a);
            }
            // The seismic bearing ratios are stored but do not affect the return value, which is
            // the base result alone.
            return retval;
        }
        /// <summary>
        /// Calculation Method for the Length Design
        /// </summary>
        public override void SetSlidingLength() {
            // Starts from the current length; a = −1 forces at least one pass through the loop.
            double lngth = GlobalVar.Results.FreinLength;
            // Holds the smallest sliding ratio found in the current pass, rounded to two decimals.
            double a = -1;
            while (a < 1) {
                //Calculate basic information
                CalcReactions(0, lngth);
                // The order matters: the sums need the verticals and horizontals, and sliding
                // needs the sums. These are virtual calls, so this class's SumForces and
                // CalcSliding also refresh the seismic values.
                CalcWeights();
                CalcVerticals();
                CalcHorizontals();
                CalcLengths();
                SumForces();
                CalcSliding();

                // Rounding to two decimals lets a ratio such as 0.996 count as 1.00 and end the
                // loop.
                if (!_Section.TheWall.Seismic.SeismicOn) a = Math.Min(Math.Round(_structure.OFoS.Sliding, 2), Math.Round(_structure.OFoS.SlidingFndn, 2));
                else {
                    // With seismic on, the seismic Pae and Pir ratios also take part in the
                    // minimum. SlidingPaeFndn and SlidingPirFndn are not included.
                    a = Math.Min(Math.Round(_structure.OFoS.Sliding, 2), Math.Round(_structure.OFoS.SlidingFndn, 2));
                    a = Math.Min(a, Math.Round(_structure.seisOFoS.SlidingPae, 2));
                    a = Math.Min(a, Math.Round(_structure.seisOFoS.SlidingPir, 2));
                }
                if (a < 1) {
                    // The length grows by Geometry.Increment. The reinforcement objects are
                    // lengthened only in new-calculation mode.
                    lngth += _structure.Geometry.Increment;
                    if (_structure.CalcMode == TCalcMode.cmNewCalc) LengthenReinforcing(_structure.Geometry.Increment);
                    // Keeps GlobalVar.Results.FreinLength in step with the local trial length, so
                    // methods that read it see the new value on the next pass.
                    GlobalVar.Results.FreinLength = lngth;
                }
                // The height check runs even on the pass where a has just reached 1. On exit it
                // leaves FreinLength at the last increment and shows a message.
                if (lngth > 2 * _structure.GeoPts.GradeTop.Y) {
                    MessageBox.Show("Reinforcement lengths are > 2x the " + Environment.NewLine + "wall height, check the input");
                    return;
                }
            }
        }
        /// <summary>
        /// Calculation Method for the Overturning Length
        /// </summary>
        /// <returns></returns>
        public override bool SetOverturningLength() { return base.SetOverturningLength(); }
        /// <summary>
        /// Calculation Method for the Connection Strength Requirement
        /// </summary>
        /// <param name="normal">Normal force for the grid</param>
        /// <returns>Resultant Connection Strength</returns>
        public override double GetConnection(double normal) {
            // The base connection strength is returned unchanged.
            double conn = base.GetConnection(normal);
            return conn;
        }
        public override bool TestLayer() { return base.TestLayer(); }
        public override cReinforcing GetNextGrid(cReinforcing vrenrec) { return base.GetNextGrid(vrenrec); }
        public override void SetVerticalSection() { base.SetVerticalSection(); }
        /// <summary>
        /// Calculation Method For the Depth
        /// </summary>
        /// <param name="vht">Grid Height</param>
        /// <returns>Calculated Depth</returns>
        public override double GetDepth(double vht) { return base.GetDepth(vht); }
        public override void SetGridLayout() { base.SetGridLayout(); }
        /// <summary>
        /// Calculation Method for the Grid Pressures
        /// </summary>
        /// <param name="height">Height of the grid</param>
        /// <param name="vseis">Seismic on (true/false)</param>
        /// <returns>Calculated Pressure</returns>
        public override double CalcGridPressure(double height, bool vseis) { return base.CalcGridPressure(height, vseis); }
         /// <summary>
        /// Calculation Method for the Extensible Grid Pressures
        /// </summary>
        /// <param name="height">Height of the grid</param>
        /// <param name="vseis">Seismic On/Off</param>
        /// <param name="vrein">Reinforcing Reference</param>
        public override void CalcGridPressure(double height, bool vseis, cReinforcing vrein) { base.CalcGridPressure(height, vseis, vrein); }
        /// <summary>
        /// Calculation Method for the Extensible Reinforcing Grid Pressures
        /// </summary>
        /// <param name="height">Height of the grid</param>
        /// <param name="length">Length of the grid</param>
        public override void CalcExtGridPressure(double height, double length) { base.CalcExtGridPressure(height, length); }
        /// <summary>
        /// Calculation Method for the Tension from Surcharges
        /// </summary>
        public override void CalcTensionBousinesq() { base.CalcTensionBousinesq(); }
        /// <summary>
        /// Calculation Method for Minimum Required Gridlength
        /// </summary>
        /// <param name="tens">Grid Tension</param>
        /// <returns></returns>
        public override bool TensionOk(double tens) { return base.TensionOk(tens); }
        /// <summary>
        /// Calculation Method for Minimum Required Gridlength - Seismic
        /// </summary>
        /// <param name="tens">Grid Tension</param>
        /// <returns></returns>
        public override bool TensionSOk(double tens) { return base.TensionSOk(tens); }
        /// <summary>
        /// These index-based getters forward the index straight to the base.
        /// </summary>
        public override double GetPastFP(int idx) { return base.GetPastFP(idx); }
        public override double SetGridPastFP(int idx) { return base.SetGridPastFP(idx); }
        public override double GetConfinement(int idx) { return base.GetConfinement(idx); }
        private double getConfinement_S(int idx) { return getConfinement_S(idx); }
        /// <summary>
        /// Calculation Method for the Pullout Capacity
        /// </summary>
        public override void CalcPullout() { base.CalcPullout(); }
        /// <summary>
        /// Calculation Method for the Grid Normal Forces
        /// </summary>
        /// <param name="idx">Current Grid Counter</param>
        /// <returns></returns>
        public override double GetNormal(int idx) { return base.GetNormal(idx); }
        /// <summary>
        /// Calculation Method for the Driving Forces; Active, Dead Load and Live Load
        /// </summary>
        /// <param name="depth">Current Grid Depth</param>
        /// <param name="lngth">Gridlength</param>
        public override void GetDrivingForces(double depth, double lngth) { base.GetDrivingForces(depth, lngth); }

        /// <summary>
        /// Calculation Method for the Grid Sliding
        /// </summary>
        /// <returns>True if Acceptable, False if Not</returns>
        public override bool CalcSlidingRein() {
            // The base result is kept; the seismic checks below can only turn a base pass into a
            // fail, never the reverse.
            bool retval = base.CalcSlidingRein();
            //Phase 2 adds seismic OFs for each Reinforcement and the wall
            double Min = 0, msgAC1, msgAC2;
            // converge is the larger of the two seismic driving forces, so capacity is judged
            // against the worse of Pae and Pir.
            double converge = 0;
            if (_structure.Seismic.SeismicOn) {
                double rHt;
                // Walks Reinforcing from the last entry back to the first. Lengthening inside the
                // loop raises FreinLength, so later layers start from the longer length.
                for (int i = _structure.Reinforcing.Count - 1; i >= 0; i--) {
                    // Capacity uses reactions at the layer's Origin.Y with the global length:
                    // normal force × tan(phi) × Cd.
                    CalcReactions(_structure.Reinforcing[i].Origin.Y, GlobalVar.Results.FreinLength);
                    rHt = GetNormal(i);
                    Min = (rHt * Math.Tan(_structure.InternalSoil.Phi)) * _structure.Reinforcing[i].Cd;

                    //Add Shear to the reinforcement capacity if not zero thickness
                    if (!GlobalVar.Preferences.FaceShear) Min += (GetShear(i) * _structure.Factors.RF_SLRein[1]);

                    // Driving forces are evaluated with the layer's own length, which can differ
                    // from the global length used for capacity.
                    CalcReactions(_structure.Reinforcing[i].Origin.Y, _structure.Reinforcing[i].Lngth);
                    // First case: FPa and FPae in full, times cos(ResultAngle) and Gd_EH[2], plus
                    // half of FPir + FPif, plus the two surcharge terms, minus the FPaC term.
                    msgAC1 = (_structure.ExternalEP.FPa * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_EH[2]) +
                                (_structure.ExternalEP.FPae * Math.Cos(_structure.ExternalEP.ResultAngle)) * _structure.Factors.Gd_EH[2] +
                                0.5 * (_structure.ExternalEP.FPir + _structure.ExternalEP.FPif) +
                                 (_structure.ExternalEP.FPaS * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_LL[2]) +
                                  (_structure.ExternalEP.FPaSD * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_ES[2]) -
                                   (_structure.ExternalEP.FPaC * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_LL[2]);
                    // Second case: FPae is halved while FPir and FPif count in full; the other
                    // terms match the first case.
                    msgAC2 = (_structure.ExternalEP.FPa * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_EH[2]) +
                                (_structure.ExternalEP.FPae * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_EH[2] / 2.0) +
                                _structure.ExternalEP.FPir +
                                _structure.ExternalEP.FPif +
                                 (_structure.ExternalEP.FPaS * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_LL[2]) +
                                  (_structure.ExternalEP.FPaSD * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_ES[2]) -
                                   (_structure.ExternalEP.FPaC * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_LL[2]);
                    converge = Math.Max(msgAC1, msgAC2);
                    // Lengthening happens only in new-calculation mode, and only when converge is
                    // positive; otherwise the ratio below is never evaluated.
                    if ((_structure.CalcMode == TCalcMode.cmNewCalc) && (converge > 0)) {
                        while ((Min / converge) < 1) {
                            // Both the layer length and the shared reinforcement length grow by
                            // the same increment.
                            _structure.Reinforcing[i].Lngth += _structure.Geometry.Increment;
                            LengthenReinforcing(_structure.Geometry.Increment);
                            // If FreinLength passes 4 × Ht, the method shows a message and returns
                            // false at once, so any remaining layers are not evaluated.
                            if (GlobalVar.Results.FreinLength > (4 * _structure.Geometry.Ht)) {
                                MessageBox.Show("Length exceeds 4 x height, aborting calculation");
                                return false;
                            }
                            // Inside the loop only this reaction call runs, so the ExternalEP
                            // values read next come from the FreinLength evaluation, not from the
                            // layer length.
                            CalcReactions(_structure.Reinforcing[i].Origin.Y, GlobalVar.Results.FreinLength);
                            rHt = GetNormal(i);
                            // Capacity splits by coverage: the covered fraction takes Cd and the
                            // rest takes none. Example: N=100, tan=0.6, Cd=0.8, coverage 0.5 gives
                            // 60·(0.4+0.5) = 54.
                            Min = (_structure.Geometry.PercentCoverage * rHt * Math.Tan(_structure.InternalSoil.Phi) * _structure.Reinforcing[i].Cd);
                            Min += ((1 - _structure.Geometry.PercentCoverage) * rHt * Math.Tan(_structure.InternalSoil.Phi));
                            //Add Shear to the reinforcement capacity if not zero thickness
                            if (!GlobalVar.Preferences.FaceShear) Min += (GetShear(i) * _structure.Factors.RF_SLRein[1]);

                            msgAC1 = (_structure.ExternalEP.FPa * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_EH[2]) +
                                (_structure.ExternalEP.FPae * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_EH[2]) +
                                0.5 * (_structure.ExternalEP.FPir + _structure.ExternalEP.FPif) +
                                 (_structure.ExternalEP.FPaS * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_LL[2]) +
                                  (_structure.ExternalEP.FPaSD * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_ES[2]) -
                                   (_structure.ExternalEP.FPaC * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_LL[2]);
                            msgAC2 = (_structure.ExternalEP.FPa * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_EH[2]) +
                                        (_structure.ExternalEP.FPae * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_EH[2] / 2.0) +
                                        _structure.ExternalEP.FPir +
                                        _structure.ExternalEP.FPif +
                                         (_structure.ExternalEP.FPaS * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_LL[2]) +
                                          (_structure.ExternalEP.FPaSD * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_ES[2]) -
                                           (_structure.ExternalEP.FPaC * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_LL[2]);
                            // The loop ends once capacity / max(msgAC1, msgAC2) reaches 1.
                            converge = Math.Max(msgAC1, msgAC2);
                        }
                    }
                    // Each layer's ratios use the values from the last evaluation, whether that
                    // came from the initial pass or the final loop pass.
                    _structure.Reinforcing[i].SeisOFoS.SlidingReinPae = Min / msgAC1;
                    _structure.Reinforcing[i].SeisOFoS.SlidingReinPir = Min / msgAC2;
                    // The governing seismic ratio for a layer is the smaller of its two cases.
                    _structure.Reinforcing[i].SeisOFoS.SlidingRein = Math.Min(_structure.Reinforcing[i].SeisOFoS.SlidingReinPae, _structure.Reinforcing[i].SeisOFoS.SlidingReinPir);
                }
                // 1000 is a starting sentinel. With no layers it stays at 1000, and the check
                // passes.
                double Min2 = 1000;
                // This block runs only when the base check passed; otherwise the false base result
                // is returned below.
                if (retval) { //Make True for seismic loading
                    foreach (cReinforcing rec in _structure.Reinforcing) { if (rec.SeisOFoS.SlidingReinPae < Min2) Min2 = rec.SeisOFoS.SlidingReinPae; }
                    foreach (cReinforcing rec in _structure.Reinforcing) { if (rec.SeisOFoS.SlidingReinPir < Min2) Min2 = rec.SeisOFoS.SlidingReinPir; }
                    // Every layer's Pae and Pir ratios must be at least 1.
                    if (Min2 >= 1) return true;
                    else return false;
                }
            }
            // Reached when seismic is off or the base check failed, so the base result stands.
            return retval;
        }
        /// <summary>
        /// Calculation Method for the Grid Shear Capacity
        /// </summary>
        /// <param name="i">Grid Counter</param>
        /// <returns>Shear Force of Grid</returns>
        public override double GetShear(int i) { return base.GetShear(i); }
        public override void SetupSeismic() {
            // Below a displacement of 1, the full acceleration is used for both coefficients;
            // otherwise half. Example: acceleration 0.4 with displacement 2 gives 0.2.
            if (_structure.Seismic.Displacement < 1) {
                _structure.Seismic.fKh = _structure.Seismic.Acceleration;
                _structure.Seismic.fKhint = _structure.Seismic.Acceleration;
            } else {
                _structure.Seismic.fKh = _structure.Seismic.Acceleration / 2.0;
                _structure.Seismic.fKhint = _structure.Seismic.Acceleration / 2.0;
            }

            //Set the Global Kh for usage in Pir, PGA/2 (Applies to all SLD methods)
            _structure.Seismic.fKh_global = _structure.Seismic.Acceleration / 2.0;
        }
        /// <summary>
        /// Calculation Method for the Seismic Tension
        /// </summary>
        public override void CalcSeismicTension() {
            //This is basically exactly like the regular Tmax except uses dynamic component
            //Variable required for the AASHTO FPir force
            double toplen = 0, botlen = 0;
            // The dynamic force is the internal coefficient fKhint times the active wedge from
            // ActiveWedge, so SetupSeismic must have set fKhint first.
            double DFpirit = _structure.Seismic.fKhint * ActiveWedge();
            // Both branches use the same expressions, so a change meant for both must be made in
            // each.
            if (GlobalVar.Preferences.NHIDesign) {
                for (int i = 0; i < _structure.Reinforcing.Count; i++) {
                    // toplen and botlen are depths below Ht, taken at midpoints to neighbouring
                    // layers; toplen − botlen is the layer's share. Index 0 starts at depth 0.
                    // Example: Ht=10, Y=8,5,2 give shares 3.5, 3, 3.5, which sum to 10.
                    if (i == 0) {
                        botlen = 0.0;
                        // With a single layer, this else-if chain sets toplen to Ht, or to the
                        // midpoint below the layer when BaseFriction is set.
                        if (i < _structure.Reinforcing.Count - 1) toplen = ((_structure.Geometry.Ht - _structure.Reinforcing[i + 1].Origin.Y) + (_structure.Geometry.Ht - _structure.Reinforcing[i].Origin.Y)) / 2;
                        else if (GlobalVar.BaseFriction) toplen = (_structure.Geometry.Ht + (_structure.Geometry.Ht - _structure.Reinforcing[i].Origin.Y)) / 2;
                        else toplen = _structure.Geometry.Ht;
                    } else if (i == _structure.Reinforcing.Count - 1) {
                        // For the last layer, BaseFriction ends its share at the midpoint to Ht:
                        // Y=2 with Ht=10 gives toplen 9 instead of 10.
                        botlen = ((_structure.Geometry.Ht - _structure.Reinforcing[i].Origin.Y) + (_structure.Geometry.Ht - _structure.Reinforcing[i - 1].Origin.Y)) / 2;
                        if (GlobalVar.BaseFriction) toplen = (_structure.Geometry.Ht + (_structure.Geometry.Ht - _structure.Reinforcing[i].Origin.Y)) / 2;
                        else toplen = _structure.Geometry.Ht;
                    } else {
                        toplen = ((_structure.Geometry.Ht - _structure.Reinforcing[i + 1].Origin.Y) + (_structure.Geometry.Ht - _structure.Reinforcing[i].Origin.Y)) / 2;
                        botlen = ((_structure.Geometry.Ht - _structure.Reinforcing[i].Origin.Y) + (_structure.Geometry.Ht - _structure.Reinforcing[i - 1].Origin.Y)) / 2;
                    }
                    // The total force is spread over height by the layer's share and then divided
                    // by coverage. Example: total 300, share 3.5, Ht 10 gives 105; coverage 0.5
                    // gives 210.
                    _structure.Reinforcing[i].STension = (DFpirit + _structure.InternalEP.FPif + _structure.InternalEP.FPidl) / _structure.Geometry.Ht * (toplen - botlen) / _structure.Geometry.PercentCoverage;
                    // Tmd divides by coverage a second time: 210 / 0.5 = 420.
                    _structure.Reinforcing[i].Tmd = _structure.Reinforcing[i].STension / _structure.Geometry.PercentCoverage;
                    // Total seismic tension adds the static Tension1, which must already be set.
                    _structure.Reinforcing[i].TSTension = _structure.Reinforcing[i].STension + _structure.Reinforcing[i].Tension1;
                }
            } else {
                // Same tributary split as the NHIDesign branch: index 0 starts at depth 0, and the
                // last layer ends at Ht or at the BaseFriction midpoint.
                for (int i = 0; i < _structure.Reinforcing.Count; i++) {
                    if (i == 0) {
                        botlen = 0.0;
                        if (i < _structure.Reinforcing.Count - 1) toplen = ((_structure.Geometry.Ht - _structure.Reinforcing[i + 1].Origin.Y) + (_structure.Geometry.Ht - _structure.Reinforcing[i].Origin.Y)) / 2;
                        else if (GlobalVar.BaseFriction) toplen = (_structure.Geometry.Ht + (_structure.Geometry.Ht - _structure.Reinforcing[i].Origin.Y)) / 2;
                        else toplen = _structure.Geometry.Ht;
                    } else if (i == _structure.Reinforcing.Count - 1) {
                        botlen = ((_structure.Geometry.Ht - _structure.Reinforcing[i].Origin.Y) + (_structure.Geometry.Ht - _structure.Reinforcing[i - 1].Origin.Y)) / 2;
                        if (GlobalVar.BaseFriction) toplen = (_structure.Geometry.Ht + (_structure.Geometry.Ht - _structure.Reinforcing[i].Origin.Y)) / 2;
                        else toplen = _structure.Geometry.Ht;
                    } else {
                        toplen = ((_structure.Geometry.Ht - _structure.Reinforcing[i + 1].Origin.Y) + (_structure.Geometry.Ht - _structure.Reinforcing[i].Origin.Y)) / 2;
                        botlen = ((_structure.Geometry.Ht - _structure.Reinforcing[i].Origin.Y) + (_structure.Geometry.Ht - _structure.Reinforcing[i - 1].Origin.Y)) / 2;
                    }
                    // Same distribution as the NHIDesign branch: total force × share / Ht /
                    // coverage.
                    _structure.Reinforcing[i].STension = (DFpirit + _structure.InternalEP.FPif + _structure.InternalEP.FPidl) / _structure.Geometry.Ht * (toplen - botlen) / _structure.Geometry.PercentCoverage;
                    _structure.Reinforcing[i].Tmd = _structure.Reinforcing[i].STension / _structure.Geometry.PercentCoverage;
                    _structure.Reinforcing[i].TSTension = _structure.Reinforcing[i].STension + _structure.Reinforcing[i].Tension1;
                }
            }
        }
        /// <summary>
        /// Calculation method for the Overall Layout
        /// </summary>
        /// <param name="_vcalc">Current Calculation Mode</param>
        public override void Layout(TCalcMode _vcalc) { base.Layout(_vcalc); }
    }
}

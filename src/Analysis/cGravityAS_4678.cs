/*
 * Runs the AS 4678 checks for a block gravity wall by reusing cGravityLRFDDesign. It changes only
 * the seismic setup, sliding, eccentricity and bearing steps. Most overrides just call the base;
 * the changed ones usually run the base version first, then rework the seismic results from sums
 * the base left in GlobalVar.Results. State is shared through _structure (geometry, soil, factors,
 * seismic settings and factor-of-safety holders) and through GlobalVar.Results. CalcBearing reads
 * seismic eccentricities that EccentricityLoads writes, so EccentricityLoads must run before it.
 */
using System;
using MyUtilities;

namespace Analysis
{

    /// <summary>
    /// This class is used to calculate a Australian Standard 4678-2002
    /// This method was combined with the LRFD routines.
    /// </summary>
    public class cGravityAS_4678 : cGravityLRFDDesign
    {
        /// <summary>
        /// The base constructor receives the section first. The body then copies the section's
        /// Bousinesq flag into _Bousinesq and marks the section's design method as AS_4678.
        /// </summary>
        public cGravityAS_4678(cSection vsection)
            : base(vsection)
        {

            if (vsection.Bousinesq) _Bousinesq = true; else _Bousinesq = false;
            _Section.DesignMethod = TDesignMethod.AS_4678;
        }

        public override void CalcInitialize()
        {
            base.CalcInitialize();
            // SetupSeismic runs only when seismic is on, and after the base initialize, so its
            // coefficients are the last ones written here.
            if (_structure.Seismic.SeismicOn) SetupSeismic();
        }
		
		public override void SetupSeismic()
        {
            // The base setup runs first, and the assignments below overwrite any fKh or fKh_global
            // it set.
            base.SetupSeismic();
            // A displacement below 1 keeps the full acceleration as fKh; otherwise fKh is halved.
            // For example, Acceleration 0.3 gives fKh 0.3 at Displacement 0.5 but 0.15 at
            // Displacement 1 or more. fKh_global is always half the acceleration.
            if (_structure.Seismic.Displacement < 1)
                _structure.Seismic.fKh = _structure.Seismic.Acceleration;
            else
                _structure.Seismic.fKh = _structure.Seismic.Acceleration / 2;

            _structure.Seismic.fKh_global = _structure.Seismic.Acceleration / 2;
        }

        public override double SetFaceAngle(string vgravity, bool vlvlpad)
        {
            // Like the other one-line overrides here, this defers wholly to cGravityLRFDDesign, so
            // the result for this step is the LRFD one.
            return base.SetFaceAngle(vgravity, vlvlpad);
        }

		public override void CalcEarthForces()
        {
            base.CalcEarthForces();
        }

        public override double GetHeight(double vht)
        {
            return base.GetHeight(vht);
        }

        public override void CalcGeometry(double vht)
        {
            base.CalcGeometry(vht);
        }

        public override void CalcWeights()
        {
            base.CalcWeights();
        }

        public override void CalcCenterOfMassBlock()
        {
            base.CalcCenterOfMassBlock();
        }

        public override void CalcCenterOfMassSoil()
        {
            base.CalcCenterOfMassSoil();
        }

        public override void CalcVerticals()
        {
            base.CalcVerticals();
        }

        public override double CalcSeismicMass(int vidx)
        {
            return base.CalcSeismicMass(vidx);
        }

		public override void CalcHorizontals()
        {
            base.CalcHorizontals();
        }

        public override void CalcLengths()
        {
            base.CalcLengths();
        }

        public override void CalcMoments()
        {
            base.CalcMoments();
        }

        public override void SumForces()
        {
            base.SumForces();
        }

		/// <summary>
        /// Calculate overturning
        /// </summary>
        ///<returns>Passed/Failed overTurning</returns>
        public override bool CalcOverturning()
        {
            // Overturning is unchanged from the LRFD base.
            return base.CalcOverturning();
        }

        /// <summary>
        /// Calculate Sliding for no leveling pad.
        /// </summary>
        ///<returns>Passed/failed</returns>
        public override bool CalcSliding()
        {
            // The base sliding check runs first and fills the driving sums used below; its result,
            // fHorz, gates the seismic outcome.
            bool fHorz = base.CalcSliding();
            double slope = 0, intercp = 0;

            // Uses the last WallBlocks entry, so an empty list throws here. Math.Tan works in
            // radians, so Slope is taken as radians. For the vendor string "Ultrablock" the
            // intercept is scaled by that entry's block count: Intercept_M 2.5 with 8 blocks gives
            // 20. Other vendors use Intercept_M as is.
            slope = _structure.WallBlocks[_structure.WallBlocks.Count - 1].Slope;
            //** Equation account for friction between blocks that was determined from lab testing.
            if (_structure.BlkVendor == "Ultrablock")
                intercp = _structure.WallBlocks[_structure.WallBlocks.Count - 1].Intercept_M * _structure.WallBlocks[_structure.WallBlocks.Count - 1].Blocks.Count;
            else
                intercp = _structure.WallBlocks[_structure.WallBlocks.Count - 1].Intercept_M;

            // Non-seismic sections skip this block and pass when SumForcesReLRFD_S1a /
            // SumForcesDrLRFD_S1a is at least 1.0; that branch decides by this ratio alone and
            // does not read fHorz.
            if (_structure.Seismic.SeismicOn == true)
            {
                // Seismic resistance is the normal force times tan(slope) plus the intercept, and
                // the trailing * 1.0 leaves it unchanged. For example, SumVs 100, tan(slope) 0.6
                // and intercept 20 give 80.
                GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a = (GlobalVar.Results.SumVsLRFD_Pae_S1a * Math.Tan(slope) + intercp) * 1.0;
                GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a = (GlobalVar.Results.SumVsLRFD_Pir_S1a * Math.Tan(slope) + intercp) * 1.0;

                // Copies the resistances into the structure's result data, next to the global
                // results.
                _structure.ResultData.SumForcesReS_Pae_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a;
                _structure.ResultData.SumForcesReS_Pir_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a;

                // Each factor of safety is resistance over the base's driving sum, stored as
                // float. A zero driving force gives infinity rather than an exception.
                _structure.seisOFoS.SlidingPae = Convert.ToSingle(GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a);
                _structure.seisOFoS.SlidingPir = Convert.ToSingle(GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a);

                // Fails if the base check failed or either seismic ratio is under 1.0; a ratio of
                // exactly 1.0 passes.
                if ((fHorz == false) || (_structure.seisOFoS.SlidingPae < 1.0) || (_structure.seisOFoS.SlidingPir < 1.0)) return false;
                else return true;

            }
            else
                return (GlobalVar.Results.SumForcesReLRFD_S1a / GlobalVar.Results.SumForcesDrLRFD_S1a < 1.0) ? false : true;

        }

        /// <summary>
        /// Calculate Sliding for leveling pad.
        /// </summary>
        ///<returns>Passed/failed</returns>
        public override bool CalcSliding(double lpad)
        {
            // The base leveling-pad check runs first; its result is the whole answer when seismic
            // is off.
            bool fHorz = base.CalcSliding(lpad);
            double intShearFndn = 0;
            double intShear = 0, PP = 0;;
            double lpwidth = _structure.Geometry.LPWidthFront + _structure.Geometry.LPWidthRear;

            // Interface friction angle is atan(LevelingPadInteraction * tan 40°), in radians. With
            // interaction 0.8: tan 40° ≈ 0.839, product ≈ 0.671, angle ≈ 33.9°. Math.Tan below
            // turns it back into 0.671.
            intShearFndn = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40)));

            // Shear intercept from the last WallBlocks entry. It is multiplied by BottomBack.X
            // below to give a force.
            intShear = _structure.WallBlocks[_structure.WallBlocks.Count - 1].StoneIntercept_M;

            if (_structure.Seismic.SeismicOn == true)
            {
                // Both branches compute the same resistances and ratios; they differ only in the
                // final pass test.
                if (GlobalVar.Calc_Levelpd)
                {
                    // Interface resistance is (normal force × tan of interface angle + intercept ×
                    // BottomBack.X) × RF_GSL[1]. For example, SumVs 100, tan 0.671, intercept 5, X
                    // 1.2 and factor 0.9 give (67.1 + 6) × 0.9 ≈ 65.8.
                    GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a = (GlobalVar.Results.SumVsLRFD_Pae_S1a * Math.Tan(intShearFndn) + intShear * _structure.GeoPts.BottomBack.X) * _structure.Factors.RF_GSL[1];
                    // Foundation resistance uses SumVs1 with the foundation soil's Phi (radians,
                    // as Math.Tan needs) plus cohesion over BottomBack.X, under the same factor.
                    GlobalVar.Results.SumForcesReS1_Pae_LRFD_S1a = (GlobalVar.Results.SumVs1LRFD_Pae_S1a * Math.Tan(_structure.FoundationSoil.Phi) + _structure.FoundationSoil.Coh * _structure.GeoPts.BottomBack.X) * _structure.Factors.RF_GSL[1];
                    // CalcPpWall's result, scaled by RF_PS[1], is added after RF_GSL[1] is applied
                    // to the rest. PP is passed by reference and not read again in this method.
                    GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a += _structure.ExternalEP.CalcPpWall(_structure, ref PP, false) * _structure.Factors.RF_PS[1];

                    _structure.ResultData.SumForcesReS_Pae_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a;

                    // Interface and foundation ratios divide by the same driving sum for the case.
                    _structure.seisOFoS.SlidingPae = GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a;
                    _structure.seisOFoS.SlidingPaeFndn = GlobalVar.Results.SumForcesReS1_Pae_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a;


                    // The Pir case repeats the Pae steps using the Pir sums.
                    GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a = (GlobalVar.Results.SumVsLRFD_Pir_S1a * Math.Tan(intShearFndn) + intShear * _structure.GeoPts.BottomBack.X) * _structure.Factors.RF_GSL[1];
                    GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a = (GlobalVar.Results.SumVs1LRFD_Pir_S1a * Math.Tan(_structure.FoundationSoil.Phi) + _structure.FoundationSoil.Coh * _structure.GeoPts.BottomBack.X) * _structure.Factors.RF_GSL[1];
                    GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a += _structure.ExternalEP.CalcPpWall(_structure, ref PP, false) * _structure.Factors.RF_PS[1];

                    _structure.ResultData.SumForcesReS_Pir_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a;

                    // The Pir foundation resistance also gains CalcPp × RF_PS[1]. This is added
                    // after the interface value was copied to ResultData.
                    GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a += _structure.ExternalEP.CalcPp(_structure) * _structure.Factors.RF_PS[1];
                    _structure.ResultData.SumForcesReS1_Pir_LRFD_S1a = GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a;

                    _structure.seisOFoS.SlidingPir = GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a;
                    _structure.seisOFoS.SlidingPirFndn = GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a;

                    // Fails if the base check failed or any of the four ratios is under 1.0;
                    // exactly 1.0 passes.
                    if (fHorz == false || _structure.seisOFoS.SlidingPae < 1.0 || _structure.seisOFoS.SlidingPaeFndn < 1.0 || _structure.seisOFoS.SlidingPir < 1.0 || _structure.seisOFoS.SlidingPirFndn < 1.0) return false; else return true;
                }
                else
                {
                    // Same resistances as the branch above, built from the same sums.
                    GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a = (GlobalVar.Results.SumVsLRFD_Pae_S1a * Math.Tan(intShearFndn) + intShear * _structure.GeoPts.BottomBack.X) * _structure.Factors.RF_GSL[1];
                    GlobalVar.Results.SumForcesReS1_Pae_LRFD_S1a = (GlobalVar.Results.SumVs1LRFD_Pae_S1a * Math.Tan(_structure.FoundationSoil.Phi) + _structure.FoundationSoil.Coh * _structure.GeoPts.BottomBack.X) * _structure.Factors.RF_GSL[1];
                    GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a += _structure.ExternalEP.CalcPpWall(_structure, ref PP, false) * _structure.Factors.RF_PS[1];

                    _structure.ResultData.SumForcesReS_Pae_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a;

                    _structure.seisOFoS.SlidingPae = GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a;
                    _structure.seisOFoS.SlidingPaeFndn = GlobalVar.Results.SumForcesReS1_Pae_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a;


                    GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a = (GlobalVar.Results.SumVsLRFD_Pir_S1a * Math.Tan(intShearFndn) + intShear * _structure.GeoPts.BottomBack.X) * _structure.Factors.RF_GSL[1];
                    GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a = (GlobalVar.Results.SumVs1LRFD_Pir_S1a * Math.Tan(_structure.FoundationSoil.Phi) + _structure.FoundationSoil.Coh * _structure.GeoPts.BottomBack.X) * _structure.Factors.RF_GSL[1];
                    GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a += _structure.ExternalEP.CalcPpWall(_structure, ref PP, false) * _structure.Factors.RF_PS[1];

                    _structure.ResultData.SumForcesReS_Pir_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a;

                    GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a += _structure.ExternalEP.CalcPp(_structure) * _structure.Factors.RF_PS[1];
                    _structure.ResultData.SumForcesReS1_Pir_LRFD_S1a = GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a;

                    _structure.seisOFoS.SlidingPir = GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a;
                    _structure.seisOFoS.SlidingPirFndn = GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a;

                    // Here each ratio must exceed 1.0, so a value of exactly 1.0 fails, and so
                    // does a NaN from zero over zero.
                    if (fHorz == false || !(_structure.seisOFoS.SlidingPae > 1.0) || !(_structure.seisOFoS.SlidingPaeFndn > 1.0) || !(_structure.seisOFoS.SlidingPir > 1.0) || !(_structure.seisOFoS.SlidingPirFndn > 1.0)) return false; else return true;
                }
            }
            else
                if (fHorz == true) return true; else return false;

        }

        /// <summary>
        /// Sums the moments.
        /// </summary>
        public override void SumMoments()
        {
            base.SumMoments();
        }

        /// <summary>
        /// Calculate the Eccentricty distancess and e/L.
        /// </summary>
        public override void EccentricityLoads()
        {
            // midx indexes the last WallBlocks entry; its Length is the width used below, and an
            // empty list throws.
            int midx = _structure.WallBlocks.Count - 1;

            // With a leveling pad the width is block length plus front and rear pad widths, and
            // the F fields are filled. Without a pad only block length is used and the plain
            // fields are filled, so readers must pick the set that matches Calc_Levelpd.
            if (GlobalVar.Calc_Levelpd == true)
            {
                double tot_len = _structure.WallBlocks[midx].Length + _structure.Geometry.LPWidthFront + _structure.Geometry.LPWidthRear;
                //** Across levelingpad at base of blocks.
                _structure.OFoS.EccLRFD_S1aF = (tot_len / 2) - (GlobalVar.Results.SumMomReLRFD_S1a - GlobalVar.Results.SumMomDrLRFD_S1a) / GlobalVar.Results.SumV1LRFD_S1a;
                // Eccentricity is half-width minus the resultant's offset, (resisting − driving
                // moment) / vertical force. For example, width 1.2, moments 50 and 20, vertical
                // 60: 0.6 − 0.5 = 0.1.
                _structure.OFoS.EccLRFD_S1bF = (tot_len / 2) - (GlobalVar.Results.SumMomReLRFD_S1b - GlobalVar.Results.SumMomDrLRFD_S1b) / GlobalVar.Results.SumV1LRFD_S1b;
                _structure.OFoS.EccLRFD_ServiceF = (tot_len / 2) - (GlobalVar.Results.SumMomReLRFD_Service - GlobalVar.Results.SumMomDrLRFD_Service) / GlobalVar.Results.SumV1LRFD_Service;

                // e/L divides by the same width: 0.1 / 1.2 ≈ 0.083. A negative value means the
                // resultant sits past mid-width, away from the moment reference point.
                _structure.OFoS.Eccentricity_S1aF = (_structure.OFoS.EccLRFD_S1aF / tot_len);
                _structure.OFoS.Eccentricity_s1bF = _structure.OFoS.EccLRFD_S1bF / tot_len;
                _structure.OFoS.Eccentricity_ServiceF = _structure.OFoS.EccLRFD_ServiceF / tot_len;

                if (_structure.Seismic.SeismicOn == true)
                {

                    try
                    {
                        // Seismic eccentricities at the pad use the seismic moment sums over
                        // SumVs1. CalcBearing reads these F values for a concrete pad.
                        _structure.seisOFoS.EccLRFD_Pae_S1aF = (tot_len / 2) - (GlobalVar.Results.SumMomReSLRFD_Pae_S1a - GlobalVar.Results.SumMomDrSLRFD_Pae_S1a) / GlobalVar.Results.SumVs1LRFD_Pae_S1a;
                        _structure.seisOFoS.EccLRFD_Pir_S1aF = (tot_len / 2) - (GlobalVar.Results.SumMomReSLRFD_Pir_S1a - GlobalVar.Results.SumMomDrSLRFD_Pir_S1a) / GlobalVar.Results.SumVs1LRFD_Pir_S1a;

                        _structure.seisOFoS.Eccentricity_Pae_S1aF = _structure.seisOFoS.EccLRFD_Pae_S1aF / tot_len;
                        _structure.seisOFoS.Eccentricity_Pir_S1aF = _structure.seisOFoS.EccLRFD_Pir_S1aF / tot_len;
                    }
                    catch
                    {
                        _structure.seisOFoS.Eccentricity_S1a = 0;
                    }
                }
            }
            else
            {
                //** Across levelingpad at base of blocks.
                _structure.OFoS.EccLRFD_S1a = (_structure.WallBlocks[midx].Length) / 2 - (GlobalVar.Results.SumMomReLRFD_S1a - GlobalVar.Results.SumMomDrLRFD_S1a) / GlobalVar.Results.SumVLRFD_S1a;
                _structure.OFoS.EccLRFD_S1b = (_structure.WallBlocks[midx].Length) / 2 - (GlobalVar.Results.SumMomReLRFD_S1b - GlobalVar.Results.SumMomDrLRFD_S1b) / GlobalVar.Results.SumVLRFD_S1b;
                _structure.OFoS.EccLRFD_Service = (_structure.WallBlocks[midx].Length) / 2 - (GlobalVar.Results.SumMomReLRFD_Service - GlobalVar.Results.SumMomDrLRFD_Service) / GlobalVar.Results.SumVLRFD_Service;

                // e/L again, with block length as the divisor.
                _structure.OFoS.Eccentricity_S1a = (_structure.OFoS.EccLRFD_S1a / _structure.WallBlocks[midx].Length);
                _structure.OFoS.Eccentricity_s1b = (_structure.OFoS.EccLRFD_S1b / _structure.WallBlocks[midx].Length);
                _structure.OFoS.Eccentricity_Service = (_structure.OFoS.EccLRFD_Service / _structure.WallBlocks[midx].Length);
                if (_structure.Seismic.SeismicOn == true)
                {

                    try
                    {
                        // Without a pad the seismic cases divide by SumVs rather than SumVs1.
                        // CalcBearing reads these for non-concrete pads.
                        _structure.seisOFoS.EccLRFD_Pae_S1a = (_structure.WallBlocks[midx].Length) / 2 - (GlobalVar.Results.SumMomReSLRFD_Pae_S1a - GlobalVar.Results.SumMomDrSLRFD_Pae_S1a) / GlobalVar.Results.SumVsLRFD_Pae_S1a;
                        _structure.seisOFoS.EccLRFD_Pir_S1a = (_structure.WallBlocks[midx].Length) / 2 - (GlobalVar.Results.SumMomReSLRFD_Pir_S1a - GlobalVar.Results.SumMomDrSLRFD_Pir_S1a) / GlobalVar.Results.SumVsLRFD_Pir_S1a;

                        _structure.seisOFoS.Eccentricity_Pae_S1a = (_structure.seisOFoS.EccLRFD_Pae_S1a / _structure.WallBlocks[midx].Length);
                        _structure.seisOFoS.Eccentricity_Pir_S1a = (_structure.seisOFoS.EccLRFD_Pir_S1a / _structure.WallBlocks[midx].Length);
                    }
                    catch
                    {
                        _structure.seisOFoS.Eccentricity_S1a = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Checks eccentricty at the base of blocks.
        /// </summary>
        ///<returns>Passed/failed</returns>
        public override bool EccentrictyAtBaseOfBlocks()
        {
            // Unchanged from the base, as are the remaining one-line overrides below.
            return base.EccentrictyAtBaseOfBlocks();
        }

        /// <summary>
        /// Checks eccentricty at the foundation level.
        /// </summary>
        ///<returns>Passed/failed</returns>
        public override bool EccentricityAtFoundationLevel()
        {
            return base.EccentricityAtFoundationLevel();
        }

        /// <summary>
        /// Calculates the eccentricty.
        /// </summary>
        public override bool CalcEccentricity()
        {
            return base.CalcEccentricity();
        }

        /// <summary>
        /// Calculate Bearing Factor of Safety.
        /// </summary>
        public override bool CalcBearing()
        {
            // The base bearing check runs first; the seismic block adds Pae and Pir bearing
            // ratios.
            bool fBearing = base.CalcBearing();

            if (_structure.Seismic.SeismicOn == true)
            {
                int midx = _structure.WallBlocks.Count - 1;

                double B_, B__, D_;
                double Df = _structure.Geometry.LPThickness;

                // With ZeroEmbedment set, the embedment is dropped, so only the pad thickness Df
                // counts as depth.
                if (GlobalVar.Preferences.ZeroEmbedment == true) D_ = 0; else D_ = _structure.Geometry.Embed;
                double Lp;

                // Bearing length for gravel pads, and for other pads thinner than Util.ft_mt(1.0),
                // is block length plus Df. Thicker non-gravel pads add both pad widths instead.
                // For example, length 0.6 and gravel thickness 0.15 give 0.75.
                if (_structure.LevelingPad == LevelingPdTypes.lpGravel)
                    Lp = _structure.WallBlocks[midx].Length + Df;
                else
                    if (_structure.Geometry.LPThickness >= Util.ft_mt(1.0))
                        Lp = _structure.WallBlocks[midx].Length + _structure.Geometry.LPWidthFront + _structure.Geometry.LPWidthRear;
                    else
                        Lp = _structure.WallBlocks[midx].Length + Df;


                // Effective width is length minus twice the seismic eccentricity: 0.75 − 2 × 0.05
                // = 0.65. Capacity is c·Nc + (Df + D)·γ·Nq + 0.5·γ·B'·Nγ, converted to float, then
                // scaled by RF_BR[1]. Nc, Nq and Ng are read from GlobalVar.Results and must
                // already be set.
                B_ = Lp - 2 * _structure.seisOFoS.EccLRFD_Pae_S1a;
                _structure.Qults_Pae_S1a = Convert.ToSingle((_structure.FoundationSoil.Coh * (GlobalVar.Results.Nc) + (Df + D_) * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq + 0.5d * _structure.FoundationSoil.Gamma * B_ * GlobalVar.Results.Ng)) * _structure.Factors.RF_BR[1];

                B__ = Lp - 2 * _structure.seisOFoS.EccLRFD_Pir_S1a;
                _structure.Qults_Pir_S1a = Convert.ToSingle((_structure.FoundationSoil.Coh * (GlobalVar.Results.Nc) + (Df + D_) * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq + 0.5d * _structure.FoundationSoil.Gamma * B__ * GlobalVar.Results.Ng)) * _structure.Factors.RF_BR[1];

                //** User inputted allowable bearing.
                if (_structure.Geometry.AllowableBearingSeis > 0)
                {
                    // A positive user seismic allowable bearing replaces both computed capacities;
                    // zero or less keeps them.
                    _structure.Qults_Pae_S1a = _structure.Geometry.AllowableBearingSeis;
                    _structure.Qults_Pir_S1a = _structure.Geometry.AllowableBearingSeis;
                }

                if (_structure.LevelingPad == LevelingPdTypes.lpConcrete)
                {
                    // For a concrete pad, the applied pressure is the vertical force over
                    // BottomBackLvlPd.X minus twice the pad-level eccentricity that
                    // EccentricityLoads wrote.
                    _structure.sBearingLRFD_Pae_S1a = GlobalVar.Results.SumVs1LRFD_Pae_S1a / (_structure.GeoPts.BottomBackLvlPd.X - 2 * _structure.seisOFoS.EccLRFD_Pae_S1aF);

                    _structure.sBearingLRFD_Pir_S1a = GlobalVar.Results.SumVs1LRFD_Pir_S1a / (_structure.GeoPts.BottomBackLvlPd.X - 2 * _structure.seisOFoS.EccLRFD_Pir_S1aF);
                }
                else
                {
                    // Other pads use BottomBack.X minus twice the block-level eccentricity, plus
                    // Df.
                    _structure.sBearingLRFD_Pae_S1a = GlobalVar.Results.SumVs1LRFD_Pae_S1a / (_structure.GeoPts.BottomBack.X - 2 * _structure.seisOFoS.EccLRFD_Pae_S1a + Df);

                    _structure.sBearingLRFD_Pir_S1a = GlobalVar.Results.SumVs1LRFD_Pir_S1a / (_structure.GeoPts.BottomBack.X - 2 * _structure.seisOFoS.EccLRFD_Pir_S1a + Df);
                }
                // Factor of safety is capacity over applied pressure.
                _structure.seisOFoS.BearingLRFD_Pae_S1a = _structure.Qults_Pae_S1a / _structure.sBearingLRFD_Pae_S1a;
                _structure.seisOFoS.BearingLRFD_Pir_S1a = _structure.Qults_Pir_S1a / _structure.sBearingLRFD_Pir_S1a;

            }
            // Fails if either seismic bearing ratio is below 1.0 or the base check failed.
            if (_structure.seisOFoS.BearingLRFD_Pae_S1a < 1.0 || _structure.seisOFoS.BearingLRFD_Pir_S1a < 1.0 || fBearing == false) return false; else return true;
        }
		
        /// <summary>
        /// sets up the analysis of a section
        /// </summary>
        /// <returns>Passed/Failed</returns>
        public override bool Calculate(TCalcMode calcmode)
        {
            // Delegates to the base. By virtual dispatch, any call it makes to a method overridden
            // here, such as CalcSliding or CalcBearing, runs this class's version.
            return base.Calculate(calcmode);
        }

        public override void Layout(TCalcMode _vcalc)
        {
            base.Layout(_vcalc);
        }

        /// <summary>
        /// Calculate sliding at the foundation.
        /// </summary>
        ///<returns>Passed/failed</returns>
        public override bool CalcSlidingAtFoundation()
        {
            // Foundation sliding is unchanged from the base.
            return base.CalcSlidingAtFoundation();
        }

        /// <summary>
        /// Calculates the eccentricty.
        /// </summary>
        public override bool CalEccentricityAtLevelingPad()
        {
            return base.CalEccentricityAtLevelingPad();
        }
    }
}

/*
 * Checks a gravity retaining wall for sliding, eccentricity and bearing, building on
 * cGravityLRFDDesign. Most steps forward unchanged to the base class. Seismic setup, sliding, load
 * eccentricity and bearing are replaced or extended. These overrides read totals from
 * GlobalVar.Results, such as vertical sums, resisting and driving forces and moments, which must
 * already be filled when they run. They write factors of safety into _structure.OFoS and
 * _structure.seisOFoS, and copy some resisting sums into _structure.ResultData. Seismic checks are
 * added only when _structure.Seismic.SeismicOn is true; otherwise the static results come from the
 * base logic or the static branches here.
 */
using System;
using System.Windows.Forms;

using MyUtilities;

namespace Analysis
{
    /// <summary>
    /// Each pass test below treats a ratio of resisting to driving effect as the factor of safety,
    /// with 1.0 as the limit.
    /// </summary>
    public class cGravityCSA2012Design : cGravityLRFDDesign
    {
        #region Constructor

        /// <summary>
        /// The base constructor runs first, so setting DesignMethod afterwards makes this section
        /// report CAN_CSA_S6 whatever it held before.
        /// </summary>
        public cGravityCSA2012Design(cSection vsection)
            : base(vsection)
        {
            // Copies the section's Bousinesq flag into the design's own field; any value other
            // than true gives false.
            if (vsection.Bousinesq == true)
                _Bousinesq = true;
            else
                _Bousinesq = false;
            _Section.DesignMethod = TDesignMethod.CAN_CSA_S6;
        }
        #endregion


		/// <summary>
		/// SetupSeismic runs only after the base initialization and only when seismic is on, so its
		/// kh values are set on top of the base state.
		/// </summary>
		public override void CalcInitialize()
		{
            base.CalcInitialize();
            if (_structure.Seismic.SeismicOn == true)
                SetupSeismic();
		}

		/// <summary>
		/// The base setup runs first, and the assignments below then overwrite fKh and fKh_global,
		/// so these values are the ones later steps see.
		/// </summary>
		public override void SetupSeismic()
		{
            base.SetupSeismic();

            // Below a displacement of 1 the full acceleration is used, otherwise half:
            // Acceleration 0.3 with Displacement 0.5 gives fKh 0.3, and with Displacement 2 gives
            // 0.15. fKh_global is always half the acceleration.
            if (_structure.Seismic.Displacement < 1)
                _structure.Seismic.fKh = _structure.Seismic.Acceleration;
            else
                _structure.Seismic.fKh = _structure.Seismic.Acceleration / 2;
            _structure.Seismic.fKh_global = _structure.Seismic.Acceleration / 2;
        }


        /// <summary>
        /// SetFaceAngle, and every override from here through CalcOverturning, only forwards to the
        /// base class. Face angle, geometry, weights, centres of mass, forces and moments therefore
        /// follow the base rules unchanged.
        /// </summary>
        public override double SetFaceAngle(string vgravity, Boolean vlvlpad)
        {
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

		public override bool CalcOverturning()
		{
            return base.CalcOverturning();
 		}

        /// <summary>
        /// Sliding check at the base of the wall blocks without a leveling pad. It uses the last
        /// entry of WallBlocks, so at least one block must exist.
        /// </summary>
        public override bool CalcSliding()
        {
            int i = _structure.WallBlocks.Count - 1;

            double wall_dhELP;
            double intercept_m;

            // The base check runs first so its sums are in GlobalVar.Results. Its pass flag is
            // combined only in the seismic branch; the static branch recomputes its own ratio and
            // ignores slide_test.
            bool slide_test = base.CalcSliding();

            // Slope goes straight into Math.Tan, so it must be in radians.
            wall_dhELP = _structure.WallBlocks[i].Slope;
            // For the vendor matched here, the intercept is scaled by the block count: Intercept_M
            // 2 with 3 blocks gives 6. Other vendors use Intercept_M as it is.
            if (_structure.BlkVendor == "Ultrablock")
                intercept_m = _structure.WallBlocks[i].Intercept_M * _structure.WallBlocks[i].Blocks.Count;
            else
                intercept_m = _structure.WallBlocks[i].Intercept_M;

            if (_structure.Seismic.SeismicOn == true)
            {
                // Resisting force is the vertical sum times tan(slope) plus the intercept. With
                // SumVs 100, slope 0.5 rad (tan ≈ 0.546) and intercept 6, this gives about 60.6.
                GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a = (GlobalVar.Results.SumVsLRFD_Pae_S1a * Math.Tan(wall_dhELP) + intercept_m * 1.0);
                GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a = (GlobalVar.Results.SumVsLRFD_Pir_S1a * Math.Tan(wall_dhELP) + intercept_m * 1.0);
                _structure.ResultData.SumForcesReS_Pae_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a;
                _structure.ResultData.SumForcesReS_Pir_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a;
                // Each ratio is narrowed to float when stored in seisOFoS.
                _structure.seisOFoS.SlidingPae = System.Convert.ToSingle(GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a);
                _structure.seisOFoS.SlidingPir = System.Convert.ToSingle(GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a);
                // Fails if the base check failed or either seismic ratio is below 1.0; a ratio of
                // exactly 1.0 passes.
                if ((slide_test == false || _structure.seisOFoS.SlidingPae < 1.00 || _structure.seisOFoS.SlidingPir < 1.0))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
            	// Static case: passes when resisting over driving is at least 1.0.
            	if ((GlobalVar.Results.SumForcesReLRFD_S1a / GlobalVar.Results.SumForcesDrLRFD_S1a) >= 1.0)
	                return true;
            	else
            		return false;
            }
	 	}


        /// <summary>
        /// Sliding check with a leveling pad. It covers both the block-on-pad interface and the
        /// foundation soil. lpad is used only to call the base check.
        /// </summary>
        public override bool CalcSliding(double lpad)
        {
            // Calculate ELP PAD BLOCK
            double wall_dhELP;
            double intercept_m;
            // stoneRes is passed by ref to each CalcPpWall call and shared across them; this
            // method never reads it.
            double stoneRes = 0;

            bool slide_test = base.CalcSliding(lpad);

            // Interface friction angle is atan(LevelingPadInteraction × tan 40°). An interaction
            // of 0.8 gives tan ≈ 0.671, so about 0.59 rad (33.9°).
            wall_dhELP = System.Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40.0)));
            // The stone intercept of the last block is multiplied below by BottomBack.X, turning
            // it into a force over the base width.
            intercept_m = _structure.WallBlocks[_structure.WallBlocks.Count - 1].StoneIntercept_M;
            if (_structure.Seismic.SeismicOn == true)
            {
                // The two branches compute identical sums and ratios. They differ only in the pass
                // test: this one fails below 1.0, while the else branch needs each ratio strictly
                // above 1.0, so exactly 1.0 fails there.
                if (GlobalVar.Calc_Levelpd == true)
                {
                    // Interface resistance is (vertical sum × tan(interface angle) + intercept ×
                    // base width), scaled by RF_GSL[1].
                    GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a = (GlobalVar.Results.SumVsLRFD_Pae_S1a * Math.Tan(wall_dhELP) + intercept_m * _structure.GeoPts.BottomBack.X) * _structure.Factors.RF_GSL[1];
                    // Foundation resistance uses the soil's Phi (in radians through Math.Tan) and
                    // cohesion over the same width. RF_GSL[1] scales it the same way.
                    GlobalVar.Results.SumForcesReS1_Pae_LRFD_S1a = (GlobalVar.Results.SumVs1LRFD_Pae_S1a * Math.Tan(_structure.FoundationSoil.Phi)
                          + _structure.FoundationSoil.Coh * _structure.GeoPts.BottomBack.X) * _structure.Factors.RF_GSL[1];
                    // Passive resistance from CalcPpWall, scaled by RF_PS[1], is added only to the
                    // interface sum.
                    GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a  + _structure.ExternalEP.CalcPpWall(_structure, ref stoneRes, false)
                        * _structure.Factors.RF_PS[1];
                    _structure.ResultData.SumForcesReS_Pae_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a;
                    // Interface and foundation ratios share the same driving force,
                    // SumForcesDrS_Pae_LRFD_S1a.
                    _structure.seisOFoS.SlidingPae = (GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a);
                    _structure.seisOFoS.SlidingPaeFndn = (GlobalVar.Results.SumForcesReS1_Pae_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a);

                    GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a = (GlobalVar.Results.SumVsLRFD_Pir_S1a * Math.Tan(wall_dhELP) + intercept_m * _structure.GeoPts.BottomBack.X) * _structure.Factors.RF_GSL[1];
                    GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a = (GlobalVar.Results.SumVs1LRFD_Pir_S1a * Math.Tan(_structure.FoundationSoil.Phi)
                                + _structure.FoundationSoil.Coh * _structure.GeoPts.BottomBack.X) * _structure.Factors.RF_GSL[1];
                    GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a + _structure.ExternalEP.CalcPpWall(_structure, ref stoneRes, false) 
                                                                * _structure.Factors.RF_PS[1];
                    _structure.ResultData.SumForcesReS_Pir_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a;
                    // Only the Pir foundation sum gets the CalcPp passive term and is copied into
                    // ResultData. The Pae foundation sum stays as computed above.
                    GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a = GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a + _structure.ExternalEP.CalcPp(_structure)
                                                               * _structure.Factors.RF_PS[1];
                    _structure.ResultData.SumForcesReS1_Pir_LRFD_S1a = GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a;
                    _structure.seisOFoS.SlidingPir = GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a;
                    _structure.seisOFoS.SlidingPirFndn = (GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a);

                    // Any one of the four ratios below 1.0, or a failed base check, fails the
                    // whole check.
                    if (slide_test == false || _structure.seisOFoS.SlidingPae < 1.00 || _structure.seisOFoS.SlidingPaeFndn < 1.0
                        || _structure.seisOFoS.SlidingPir < 1.00 || _structure.seisOFoS.SlidingPirFndn < 1.0)
                        return false;
                    else
                        return true;
                }

                else
                {
                    GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a = (GlobalVar.Results.SumVsLRFD_Pae_S1a * Math.Tan(wall_dhELP) + intercept_m * _structure.GeoPts.BottomBack.X) * _structure.Factors.RF_GSL[1];
                    GlobalVar.Results.SumForcesReS1_Pae_LRFD_S1a = (GlobalVar.Results.SumVs1LRFD_Pae_S1a * Math.Tan(_structure.FoundationSoil.Phi)
                                + _structure.FoundationSoil.Coh * _structure.GeoPts.BottomBack.X) * _structure.Factors.RF_GSL[1];
                    GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a + _structure.ExternalEP.CalcPpWall(_structure, ref stoneRes, false)
                                                                * _structure.Factors.RF_PS[1];
                    _structure.ResultData.SumForcesReS_Pae_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a;
                    _structure.seisOFoS.SlidingPae = (GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a);
                    _structure.seisOFoS.SlidingPaeFndn = (GlobalVar.Results.SumForcesReS1_Pae_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a);

                    GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a = (GlobalVar.Results.SumVsLRFD_Pir_S1a * Math.Tan(wall_dhELP) + intercept_m * _structure.GeoPts.BottomBack.X) * _structure.Factors.RF_GSL[1];
                    GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a = (GlobalVar.Results.SumVs1LRFD_Pir_S1a * Math.Tan(_structure.FoundationSoil.Phi)
                                + _structure.FoundationSoil.Coh * _structure.GeoPts.BottomBack.X) * _structure.Factors.RF_GSL[1];
                    GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a + _structure.ExternalEP.CalcPpWall(_structure, ref stoneRes, false)
                                                                * _structure.Factors.RF_PS[1];
                    _structure.ResultData.SumForcesReS_Pir_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a;
                    GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a = GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a + _structure.ExternalEP.CalcPp(_structure)
                                                               * _structure.Factors.RF_PS[1];
                    _structure.ResultData.SumForcesReS1_Pir_LRFD_S1a = GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a;
                    _structure.seisOFoS.SlidingPir = GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a;
                    _structure.seisOFoS.SlidingPirFndn = (GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a);

                    // Written with negated comparisons, so every ratio must be strictly greater
                    // than 1.0 to pass.
                    if (slide_test == false || !(_structure.seisOFoS.SlidingPae > 1.00) || !(_structure.seisOFoS.SlidingPaeFndn > 1.0)
                        || !(_structure.seisOFoS.SlidingPir > 1.00) || !(_structure.seisOFoS.SlidingPirFndn > 1.0))
                        return false;
                    else
                        return true;
                }
            }
            else
            {
                // Without seismic, the result is exactly the base check's result.
                if (slide_test == true)
                    return true;
                else
                    return false;
            }
        }


        /// <summary>
        /// Moment sums come from the base class unchanged. The eccentricity and bearing steps below
        /// read those sums from GlobalVar.Results.
        /// </summary>
        public override void SumMoments()
        {
            base.SumMoments();
        }

        /// <summary>
        /// Does not call the base. For each load case it computes e = B/2 − (resisting − driving
        /// moment) / vertical sum, then e/B. With B 1.2, moments 200 and 80 and V 240, the
        /// resultant lies 0.5 from the toe, so e = 0.1 and e/B ≈ 0.083.
        /// </summary>
        public override void EccentricityLoads()
        {
            int i = _structure.WallBlocks.Count - 1;

            // With a leveling pad, B includes the front and rear pad widths, the SumV1 totals are
            // used and results go to the fields ending in F. Otherwise B is the last block's
            // length, the SumV totals are used and results go to the unsuffixed fields.
            if (GlobalVar.Calc_Levelpd == true)
            {
                Double wallWidth = _structure.WallBlocks[i].Length +_structure.Geometry.LPWidthFront + _structure.Geometry.LPWidthRear;
                _structure.OFoS.EccLRFD_S1aF = (wallWidth / 2) - ((GlobalVar.Results.SumMomReLRFD_S1a - GlobalVar.Results.SumMomDrLRFD_S1a) / GlobalVar.Results.SumV1LRFD_S1a);
                _structure.OFoS.EccLRFD_S1bF = (wallWidth / 2) - ((GlobalVar.Results.SumMomReLRFD_S1b - GlobalVar.Results.SumMomDrLRFD_S1b) / GlobalVar.Results.SumV1LRFD_S1b);
                _structure.OFoS.EccLRFD_ServiceF = (wallWidth / 2) - ((GlobalVar.Results.SumMomReLRFD_Service - GlobalVar.Results.SumMomDrLRFD_Service) / GlobalVar.Results.SumV1LRFD_Service);
                _structure.OFoS.Eccentricity_S1aF = _structure.OFoS.EccLRFD_S1aF / wallWidth;
                _structure.OFoS.Eccentricity_s1bF = _structure.OFoS.EccLRFD_S1bF / wallWidth;
                _structure.OFoS.Eccentricity_ServiceF = _structure.OFoS.EccLRFD_ServiceF / wallWidth;

                if (_structure.Seismic.SeismicOn == true)
                {
                    // Any exception in the seismic step is caught. Only seisOFoS.Eccentricity_S1a
                    // is then set to 0; the Pae and Pir fields keep whatever they held when the
                    // throw happened.
                    try
                    {
                        _structure.seisOFoS.EccLRFD_Pae_S1aF = (wallWidth / 2) - ((GlobalVar.Results.SumMomReSLRFD_Pae_S1a - GlobalVar.Results.SumMomDrSLRFD_Pae_S1a)
                                        /
                                        GlobalVar.Results.SumVs1LRFD_Pae_S1a);
                        _structure.seisOFoS.EccLRFD_Pir_S1aF = (wallWidth / 2) - ((GlobalVar.Results.SumMomReSLRFD_Pir_S1a - GlobalVar.Results.SumMomDrSLRFD_Pir_S1a)
                                        /
                                        GlobalVar.Results.SumVs1LRFD_Pir_S1a);
                        _structure.seisOFoS.Eccentricity_Pae_S1aF = (_structure.seisOFoS.EccLRFD_Pae_S1aF / wallWidth);
                        _structure.seisOFoS.Eccentricity_Pir_S1aF = (_structure.seisOFoS.EccLRFD_Pir_S1aF / wallWidth);
                    }
                    catch
                    {
                        _structure.seisOFoS.Eccentricity_S1a = 0;
                    }
                }
            }
            else
            {
                // Uses the last block's length as B, so WallBlocks must not be empty.
                _structure.OFoS.EccLRFD_S1a = (_structure.WallBlocks[i].Length / 2) - ((GlobalVar.Results.SumMomReLRFD_S1a - GlobalVar.Results.SumMomDrLRFD_S1a) / GlobalVar.Results.SumVLRFD_S1a);
                _structure.OFoS.EccLRFD_S1b = (_structure.WallBlocks[i].Length / 2) - ((GlobalVar.Results.SumMomReLRFD_S1b - GlobalVar.Results.SumMomDrLRFD_S1b) / GlobalVar.Results.SumVLRFD_S1b);
                _structure.OFoS.EccLRFD_Service = (_structure.WallBlocks[i].Length / 2) - ((GlobalVar.Results.SumMomReLRFD_Service - GlobalVar.Results.SumMomDrLRFD_Service) / GlobalVar.Results.SumVLRFD_Service);
                _structure.OFoS.Eccentricity_S1a = _structure.OFoS.EccLRFD_S1a / _structure.WallBlocks[i].Length;
                _structure.OFoS.Eccentricity_s1b = _structure.OFoS.EccLRFD_S1b / _structure.WallBlocks[i].Length;
                _structure.OFoS.Eccentricity_Service = _structure.OFoS.EccLRFD_Service / _structure.WallBlocks[i].Length;

                if (_structure.Seismic.SeismicOn == true)
                {
                    try
                    {
                        _structure.seisOFoS.EccLRFD_Pae_S1a = (_structure.WallBlocks[i].Length / 2) - ((GlobalVar.Results.SumMomReSLRFD_Pae_S1a - GlobalVar.Results.SumMomDrSLRFD_Pae_S1a)
                                        /
                                        GlobalVar.Results.SumVsLRFD_Pae_S1a);
                        _structure.seisOFoS.EccLRFD_Pir_S1a = (_structure.WallBlocks[i].Length / 2) - ((GlobalVar.Results.SumMomReSLRFD_Pir_S1a - GlobalVar.Results.SumMomDrSLRFD_Pir_S1a)
                                        /
                                        GlobalVar.Results.SumVsLRFD_Pir_S1a);
                        _structure.seisOFoS.Eccentricity_Pae_S1a = (_structure.seisOFoS.EccLRFD_Pae_S1a / _structure.WallBlocks[i].Length);
                        _structure.seisOFoS.Eccentricity_Pir_S1a = (_structure.seisOFoS.EccLRFD_Pir_S1a / _structure.WallBlocks[i].Length);
                    }
                    catch
                    {
                        _structure.seisOFoS.Eccentricity_S1a = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Eccentricity limit checks and the combined eccentricity result come from the base class
        /// unchanged.
        /// </summary>
        public override bool EccentrictyAtBaseOfBlocks()
        {
            return base.EccentrictyAtBaseOfBlocks();
        }

        public override bool EccentricityAtFoundationLevel()
        {
            return base.EccentricityAtFoundationLevel();
        }

        
        public override bool CalcEccentricity()
        {
            return base.CalcEccentricity();
        }

        /// <summary>
        /// Runs the base bearing check, then adds seismic bearing factors for the Pae and Pir cases
        /// when seismic is on.
        /// </summary>
        public override bool CalcBearing()
        {
            bool bearing_test = base.CalcBearing();

            if (_structure.Seismic.SeismicOn == true)
            {
                int i = _structure.WallBlocks.Count - 1;
                double wallWidth;
                double x;
                double lp;
                // x is the embedment depth added to the pad thickness for the overburden term, or
                // 0 when the ZeroEmbedment preference is set.
                if (GlobalVar.Preferences.ZeroEmbedment == true)
                    x = 0;
                else
                    x = _structure.Geometry.Embed;

                // lp is the base length for bearing. A gravel pad gives block length plus pad
                // thickness: 0.6 and 0.15 give 0.75. Other pads add the front and rear widths only
                // when the thickness is at least Util.ft_mt(1); otherwise they add the thickness.
                if (_structure.LevelingPad == LevelingPdTypes.lpGravel)
                    lp = _structure.WallBlocks[i].Length + _structure.Geometry.LPThickness;
                else
                {
                    if (_structure.Geometry.LPThickness >= Util.ft_mt(1))
                        lp = _structure.WallBlocks[i].Length + _structure.Geometry.LPWidthFront + _structure.Geometry.LPWidthRear;
                    else
                        lp = _structure.WallBlocks[i].Length + _structure.Geometry.LPThickness;
                }

                // Effective width B' = lp − 2e, using the unsuffixed seismic eccentricity. lp 0.75
                // with e 0.05 gives 0.65.
                wallWidth = (lp) - 2 * (_structure.seisOFoS.EccLRFD_Pae_S1a);

                // Ultimate capacity is c·Nc + (pad thickness + x)·γ·Nq + 0.5·γ·B'·Nγ. It is
                // narrowed to float and then scaled by RF_BR[1]. With c 0, γ 19, depth 0.45, Nq
                // 10, B' 0.65 and Nγ 12, this gives 85.5 + 74.1 = 159.6 before the factor.
                _structure.Qults_Pae_S1a = Convert.ToSingle(this._structure.FoundationSoil.Coh * GlobalVar.Results.Nc
                    + (_structure.Geometry.LPThickness + x) * this._structure.FoundationSoil.Gamma * GlobalVar.Results.Nq
                    + 0.5 * this._structure.FoundationSoil.Gamma * (wallWidth) * GlobalVar.Results.Ng) * this._structure.Factors.RF_BR[1];
                // VALIDATED VIA SPREADSHEET

                wallWidth = (lp) - 2 * (_structure.seisOFoS.EccLRFD_Pir_S1a);

                // Same formula with B' rebuilt from the Pir eccentricity.
                _structure.Qults_Pir_S1a = Convert.ToSingle(this._structure.FoundationSoil.Coh * GlobalVar.Results.Nc + (_structure.Geometry.LPThickness + x) * this._structure.FoundationSoil.Gamma
                    * GlobalVar.Results.Nq + 0.5 * this._structure.FoundationSoil.Gamma * (wallWidth) * GlobalVar.Results.Ng) * this._structure.Factors.RF_BR[1];

                // A positive seismic allowable bearing replaces both computed capacities, factor
                // included.
                if (_structure.Geometry.AllowableBearingSeis > 0)
                {
                    _structure.Qults_Pae_S1a = _structure.Geometry.AllowableBearingSeis;
                    _structure.Qults_Pir_S1a = _structure.Geometry.AllowableBearingSeis;
                }

                // VALIDATED VIA SPREADSHEET.  

                // We have two factors of safety to look after SEISMIC and SEMI-STATIC

                if (_structure.LevelingPad == LevelingPdTypes.lpConcrete)
                {
                    // Applied pressure is the vertical sum over the effective width. A concrete
                    // pad uses BottomBackLvlPd.X and the F eccentricities; other cases use
                    // BottomBack.X − 2e plus the pad thickness.
                    this._structure.sBearingLRFD_Pae_S1a = GlobalVar.Results.SumVs1LRFD_Pae_S1a / (_structure.GeoPts.BottomBackLvlPd.X - 2 * _structure.seisOFoS.EccLRFD_Pae_S1aF);
                    this._structure.sBearingLRFD_Pir_S1a = GlobalVar.Results.SumVs1LRFD_Pir_S1a / (_structure.GeoPts.BottomBackLvlPd.X - 2 * _structure.seisOFoS.EccLRFD_Pir_S1aF);
                }
                else
                {
                    this._structure.sBearingLRFD_Pae_S1a = GlobalVar.Results.SumVs1LRFD_Pae_S1a / (_structure.GeoPts.BottomBack.X - 2 * _structure.seisOFoS.EccLRFD_Pae_S1a + _structure.Geometry.LPThickness);
                    this._structure.sBearingLRFD_Pir_S1a = GlobalVar.Results.SumVs1LRFD_Pir_S1a / (_structure.GeoPts.BottomBack.X - 2 * _structure.seisOFoS.EccLRFD_Pir_S1a + _structure.Geometry.LPThickness);
                }
                // VALIDATED VIA SPREADSHEET

                this._structure.seisOFoS.BearingLRFD_Pae_S1a = _structure.Qults_Pae_S1a / this._structure.sBearingLRFD_Pae_S1a;
                // The bearing factor of safety is capacity over applied pressure, stored
                // separately for Pae and Pir.
                this._structure.seisOFoS.BearingLRFD_Pir_S1a = _structure.Qults_Pir_S1a / this._structure.sBearingLRFD_Pir_S1a;
            }

            // Fails when the base check fails, or when seismic is on and either seismic factor is
            // below 1.0. With seismic off only the base result counts.
            if ((_structure.Seismic.SeismicOn == true && (_structure.seisOFoS.BearingLRFD_Pae_S1a < 1.00 || _structure.seisOFoS.BearingLRFD_Pir_S1a < 1.00)) || bearing_test == false)
                return false;
            else
                return true;

        }

        /// <summary>
        /// Calculate, Layout, foundation sliding and the leveling pad eccentricity check all
        /// forward to the base class. The call order of the steps is decided there.
        /// </summary>
        public override bool Calculate(TCalcMode calcmode)
        {
            return base.Calculate(calcmode);
        }

        public override void Layout(TCalcMode _vcalc)
        {
            base.Layout(_vcalc);
        }

		public override bool CalcSlidingAtFoundation()
		{
			return base.CalcSlidingAtFoundation();
		}

        public override Boolean CalEccentricityAtLevelingPad()
        {
            return base.CalEccentricityAtLevelingPad();
        }

    }
}

/*
 * Specializes the LRFD gravity-wall design for the 2012 method by adding seismic checks on top of
 * the base class's static calculations. Most overrides only forward to the base. Sliding,
 * eccentricity and bearing each call the base first, then read and overwrite the shared force and
 * moment sums in GlobalVar.Results, GlobalVar.Results_LvlPd and _structure's result objects.
 * Seismic factors of safety go to seisOFoS and static ones to OFoS. CalcBearing reads the
 * leveling-pad seismic eccentricities that EccentricityLoads writes, so eccentricity has to run
 * before bearing for those values to be current.
 */
using System;
using MyUtilities;
namespace Analysis
{
	/// <summary>
	/// Gravity-wall design that keeps the base LRFD steps and replaces the seismic parts of
	/// sliding, eccentricity and bearing.
	/// </summary>
	public class cGravityLRFD2012Design : cGravityLRFDDesign
	{		
		/// <summary>
		/// Stores whether the section uses the Bousinesq option and marks the section with the
		/// AASHTO LRFD 2012 design method.
		/// </summary>
		public cGravityLRFD2012Design(cSection vsection)
			: base(vsection)
		{

			if (vsection.Bousinesq) _Bousinesq = true; else _Bousinesq = false;

			_Section.DesignMethod = TDesignMethod.AASHTO_LRFD_2012;
		}
		
		/// <summary>
		/// Runs the base initialization first, then applies the 2012 seismic coefficients only when
		/// seismic analysis is on, so the values set in SetupSeismic replace any the base set.
		/// </summary>
		public override void CalcInitialize()
		{
			base.CalcInitialize();

			if (_structure.Seismic.SeismicOn)
				SetupSeismic();
		}
		/// <summary>
		/// Lets the base prepare the seismic data, then overwrites fKh. For example, with
		/// Acceleration 0.3, a Displacement of 0.5 gives fKh 0.3 and a Displacement of 2.0 gives
		/// fKh 0.15.
		/// </summary>
		public override void SetupSeismic()
		{
			base.SetupSeismic();

			//kh is equal to the acceleration component for walls with small displacemntes. For walls with larger displacements kh shall be taken as one-half the acceleration.
			if (_structure.Seismic.Displacement < 1.0)
				_structure.Seismic.fKh = _structure.Seismic.Acceleration;
			else
				_structure.Seismic.fKh = _structure.Seismic.Acceleration / 2.0;

			// The global coefficient is half the acceleration whatever the displacement, so with
			// Acceleration 0.3 it is 0.15 in both cases above.
			_structure.Seismic.fKh_global = _structure.Seismic.Acceleration / 2.0;

		}
		/// <summary>
		/// This override and the ones down to SumForces forward unchanged to the base
		/// implementation.
		/// </summary>
		public override double SetFaceAngle(string vgravity, bool vlvlpad)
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
			bool Stable;

			Stable = base.CalcOverturning();

			return Stable;
		}
		/// <summary>
		/// Keeps the base static sliding result, then recomputes the seismic (Pae and Pir) sliding
		/// resistance and factors of safety from the vertical sums the base left in
		/// GlobalVar.Results.
		/// </summary>
		public override bool CalcSliding()
		{
			double _tanangle = 0.0;
			double _intercept = 0.0;
			double _cwp = 0.0;
			bool final;
			
			final = base.CalcSliding();
			// The bottom block row supplies both terms: Slope is used as an angle in radians
			// through Math.Tan, and Intercept_M is added as a constant resistance.
			_tanangle = _structure.WallBlocks[_structure.WallBlocks.Count - 1].Slope;
		  
			// For the Ultrablock vendor the per-block intercept is multiplied by the number of
			// blocks in the bottom row. Other vendors use the row's intercept as it is.
			if (_structure.BlkVendor == "Ultrablock")
				_intercept = (_structure.WallBlocks[_structure.WallBlocks.Count - 1].Intercept_M * _structure.WallBlocks[_structure.WallBlocks.Count - 1].Blocks.Count);
			else
				_intercept = _structure.WallBlocks[_structure.WallBlocks.Count - 1].Intercept_M;			
			
			if (_structure.Seismic.SeismicOn)
			{
				// Resistance is N·tan(angle) + intercept with no resistance factor (the multiplier
				// is 1.0). For example, N = 100 and an angle of 0.5 rad (tan ≈ 0.546) with
				// intercept 5 give about 59.6.
				GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a = ((GlobalVar.Results.SumVsLRFD_Pae_S1a * System.Math.Tan(_tanangle)) + _intercept) * 1.0;
		        GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a = ((GlobalVar.Results.SumVsLRFD_Pir_S1a * System.Math.Tan(_tanangle)) + _intercept) * 1.0;

		        _structure.ResultData.SumForcesReS_Pae_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a;
		        _structure.ResultData.SumForcesReS_Pir_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a;
						
				// Passive resistance, factored by RF_PS[1], is added only to the ResultData
				// copies. The GlobalVar.Results values stay without it.
				_structure.ResultData.SumForcesReS_Pae_LRFD_S1a += (_structure.ExternalEP.CalcPp(_structure) * _structure.Factors.RF_PS[1]);
				_structure.ResultData.SumForcesReS_Pir_LRFD_S1a += (_structure.ExternalEP.CalcPp(_structure) * _structure.Factors.RF_PS[1]);

				// At the full wall height the sliding plane is the leveling-pad interface. The
				// angle becomes atan(LevelingPadInteraction·tan 40°), so an interaction of 0.8
				// gives atan(0.671), about 33.9°, and the stone intercept is applied over
				// BottomBack.X.
				if (_structure.Geometry.DesignHt == _structure.Geometry.Ht)
		        {
		            _tanangle = System.Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * System.Math.Tan(MyUtilities.Util.Radians(40.0)));
		            _intercept = _structure.WallBlocks[_structure.WallBlocks.Count - 1].StoneIntercept_M;
					
					if (GlobalVar.Calc_Levelpd)
		            {
		                // Pad-interface resistance scaled by RF_GSL[1]. Its ratio to the matching
		                // driving sum is the seismic factor of safety.
		                GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a = ((GlobalVar.Results.SumVsLRFD_Pae_S1a * System.Math.Tan(_tanangle)) + (_intercept * _structure.GeoPts.BottomBack.X)) * _structure.Factors.RF_GSL[1];
		                _structure.ResultData.SumForcesReS_Pae_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a;				
		                _structure.seisOFoS.SlidingPae = GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a;

		                GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a = ((GlobalVar.Results.SumVsLRFD_Pir_S1a * System.Math.Tan(_tanangle)) + (_intercept * _structure.GeoPts.BottomBack.X)) * _structure.Factors.RF_GSL[1];
		                _structure.seisOFoS.SlidingPir = GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a;				
		            }
		            else
		            {
		                // Same Pae and Pir resistance as the branch above. Here the Pir case also
		                // gains the wall passive term from CalcPpWall, factored by RF_PS[1].
		                GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a = ((GlobalVar.Results.SumVsLRFD_Pae_S1a * System.Math.Tan(_tanangle)) + (_intercept * _structure.GeoPts.BottomBack.X)) * _structure.Factors.RF_GSL[1];
		                _structure.ResultData.SumForcesReS_Pae_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a;
		                _structure.seisOFoS.SlidingPae = GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a;

		                GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a = ((GlobalVar.Results.SumVsLRFD_Pir_S1a * System.Math.Tan(_tanangle)) + (_intercept * _structure.GeoPts.BottomBack.X)) * _structure.Factors.RF_GSL[1];
		                GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a += (_structure.ExternalEP.CalcPpWall(_structure, ref _cwp, false) * _structure.Factors.RF_PS[1]);
		                _structure.ResultData.SumForcesReS_Pir_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a;
		                _structure.seisOFoS.SlidingPir = GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a;
		            }                              
		        }
		        else
		        {
		            // Above the base, the factors of safety use the block-interface resistance
		            // computed earlier in this method.
		            _structure.seisOFoS.SlidingPae = GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a;
		            _structure.seisOFoS.SlidingPir = GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a / GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a;
		        }

				// Fails if the base static check failed or if either seismic ratio is below 1.0.
				if (final == false || _structure.seisOFoS.SlidingPae < 1.0 || _structure.seisOFoS.SlidingPir < 1.0)
		            return false;
		        else
		            return true;
			}
			else
			{
				// Static case: resisting over driving for the S1a LRFD sums must reach at least
				// 1.0.
				if (GlobalVar.Results.SumForcesReLRFD_S1a / GlobalVar.Results.SumForcesDrLRFD_S1a < 1.0)
		            return false;
		        else
		            return true;
			}

		}

		/// <summary>
		/// Seismic sliding at the foundation level. Each case takes the weaker of two planes: the
		/// block-to-pad interface (ReS) and the soil under the base (ReS1).
		/// </summary>
		public override bool CalcSliding(double lpad)
		{
			bool _final;
			double _cwp = 0.0;
			_final = base.CalcSliding(lpad);

			if (_structure.Seismic.SeismicOn)
			{
				// Same leveling-pad interface angle and stone intercept as the full-height branch
				// of CalcSliding().
				double _ftangle = System.Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * System.Math.Tan(MyUtilities.Util.Radians(40.0)));
				double _finter = _structure.WallBlocks[_structure.WallBlocks.Count - 1].StoneIntercept_M;
	   
				if (GlobalVar.Calc_Levelpd)
				{
					GlobalVar.Results_LvlPd.SumForcesReS_Pae_LRFD_S1a = ((GlobalVar.Results_LvlPd.SumVsLRFD_Pae_S1a * System.Math.Tan(_ftangle)) + (_finter * _structure.GeoPts.BottomBack.X)) * _structure.Factors.RF_GSL[1];
		            // Soil plane: N·tan(Phi) + cohesion × pad width, where pad width is
		            // BottomBackLvlPd.X − BottomFrontLvlPd.X. Phi is passed straight to Math.Tan,
		            // so it is taken as radians.
		            GlobalVar.Results_LvlPd.SumForcesReS1_Pae_LRFD_S1a = (GlobalVar.Results_LvlPd.SumVs1LRFD_Pae_S1a * System.Math.Tan(_structure.FoundationSoil.Phi) + (_structure.FoundationSoil.Coh * (_structure.GeoPts.BottomBackLvlPd.X - _structure.GeoPts.BottomFrontLvlPd.X))) * _structure.Factors.RF_GSL[1];
		            GlobalVar.Results_LvlPd.SumForcesReS1_Pae_LRFD_S1a += (_structure.ExternalEP.CalcPp(_structure) * _structure.Factors.RF_PS[1]);                    
                          
					GlobalVar.Results_LvlPd.SumForcesReS_Pae_LRFD_S1a = GlobalVar.Results_LvlPd.SumForcesReS_Pae_LRFD_S1a;
					GlobalVar.Results_LvlPd.SumForcesReS1_Pae_LRFD_S1a = GlobalVar.Results_LvlPd.SumForcesReS1_Pae_LRFD_S1a;
						   
					// Factor of safety is the smaller resistance over the driving force. For
					// example, ReS 80, ReS1 60 and driving 50 give 1.2.
					_structure.seisOFoS.SlidingPaeFndn = System.Math.Min(GlobalVar.Results_LvlPd.SumForcesReS_Pae_LRFD_S1a, GlobalVar.Results_LvlPd.SumForcesReS1_Pae_LRFD_S1a) / GlobalVar.Results_LvlPd.SumForcesDrS_Pae_LRFD_S1a;
			
		            GlobalVar.Results_LvlPd.SumForcesReS_Pir_LRFD_S1a = ((GlobalVar.Results_LvlPd.SumVsLRFD_Pir_S1a * System.Math.Tan(_ftangle)) + (_finter * _structure.GeoPts.BottomBack.X)) * _structure.Factors.RF_GSL[1];
		            GlobalVar.Results_LvlPd.SumForcesReS1_Pir_LRFD_S1a = (GlobalVar.Results_LvlPd.SumVs1LRFD_Pir_S1a * System.Math.Tan(_structure.FoundationSoil.Phi) + (_structure.FoundationSoil.Coh * (_structure.GeoPts.BottomBackLvlPd.X - _structure.GeoPts.BottomFrontLvlPd.X))) * _structure.Factors.RF_GSL[1];
		            // The Pir soil plane gets both the wall passive term from CalcPpWall and the
		            // general passive term from CalcPp, each factored by RF_PS[1].
		            GlobalVar.Results_LvlPd.SumForcesReS1_Pir_LRFD_S1a += (_structure.ExternalEP.CalcPpWall(_structure, ref _cwp, false) * _structure.Factors.RF_PS[1]);
		            GlobalVar.Results_LvlPd.SumForcesReS1_Pir_LRFD_S1a = GlobalVar.Results_LvlPd.SumForcesReS1_Pir_LRFD_S1a;
		            GlobalVar.Results_LvlPd.SumForcesReS1_Pir_LRFD_S1a += (_structure.ExternalEP.CalcPp(_structure) * _structure.Factors.RF_PS[1]);  
		            GlobalVar.Results_LvlPd.SumForcesReS1_Pir_LRFD_S1a = GlobalVar.Results_LvlPd.SumForcesReS1_Pir_LRFD_S1a;
		            
					_structure.seisOFoS.SlidingPirFndn = System.Math.Min(GlobalVar.Results_LvlPd.SumForcesReS_Pir_LRFD_S1a, GlobalVar.Results_LvlPd.SumForcesReS1_Pir_LRFD_S1a) / GlobalVar.Results_LvlPd.SumForcesDrS_Pir_LRFD_S1a;

					// Each ratio is rounded to two decimals before taking the minimum, so 0.996
					// counts as 1.0.
					_structure.seisOFoS.SlidingFndn =System.Math.Min((Math.Round(_structure.seisOFoS.SlidingPaeFndn, 2)), (Math.Round(_structure.seisOFoS.SlidingPirFndn, 2)));

		            // SlidingPae comes from the earlier CalcSliding() run. With a pad this branch
		            // returns here and skips the no-pad computation below.
		            if (System.Math.Round(_structure.seisOFoS.SlidingPae, 2) < 1.0 || System.Math.Round(_structure.seisOFoS.SlidingFndn,2) < 1.0)
		                return false;
		            else
		                return true;

				};

				// Without a pad the soil-plane cohesion acts over BottomBack.X instead of the pad
				// width, and the sums live in GlobalVar.Results.
				GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a = ((GlobalVar.Results.SumVsLRFD_Pae_S1a * System.Math.Tan(_ftangle)) + (_finter * _structure.GeoPts.BottomBack.X)) * _structure.Factors.RF_GSL[1];
	   			GlobalVar.Results.SumForcesReS1_Pae_LRFD_S1a = (GlobalVar.Results.SumVs1LRFD_Pae_S1a * System.Math.Tan(_structure.FoundationSoil.Phi) + (_structure.FoundationSoil.Coh * _structure.GeoPts.BottomBack.X)) * _structure.Factors.RF_GSL[1];                    
	   			GlobalVar.Results.SumForcesReS1_Pae_LRFD_S1a += (_structure.ExternalEP.CalcPp(_structure) * _structure.Factors.RF_PS[1]);
                          
				GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a;
		           
				_structure.seisOFoS.SlidingPaeFndn = System.Math.Min(GlobalVar.Results.SumForcesReS_Pae_LRFD_S1a, GlobalVar.Results.SumForcesReS1_Pae_LRFD_S1a) / GlobalVar.Results.SumForcesDrS_Pae_LRFD_S1a;
		
		        GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a = ((GlobalVar.Results.SumVsLRFD_Pir_S1a * System.Math.Tan(_ftangle)) + (_finter * _structure.GeoPts.BottomBack.X)) * _structure.Factors.RF_GSL[1];
		        GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a = (GlobalVar.Results.SumVs1LRFD_Pir_S1a * System.Math.Tan(_structure.FoundationSoil.Phi) + (_structure.FoundationSoil.Coh * _structure.GeoPts.BottomBack.X)) * _structure.Factors.RF_GSL[1];

				// In this branch the wall passive term is added to the Pir interface resistance,
				// not to the soil plane.
				GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a += (_structure.ExternalEP.CalcPpWall(_structure, ref _cwp, false) * _structure.Factors.RF_PS[1]);

				//// For seismic only
				GlobalVar.Results_LvlPd.SumForcesReS_Pir_LRFD_S1a = GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a;				
		        // The Pir soil-plane total is also copied into Results_LvlPd, next to the
		        // interface value copied just above.
		        GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a += (_structure.ExternalEP.CalcPp(_structure) * _structure.Factors.RF_PS[1]);
		        GlobalVar.Results_LvlPd.SumForcesReS1_Pir_LRFD_S1a = GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a;
					   					
				_structure.seisOFoS.SlidingPirFndn = System.Math.Min(GlobalVar.Results.SumForcesReS_Pir_LRFD_S1a, GlobalVar.Results.SumForcesReS1_Pir_LRFD_S1a) / GlobalVar.Results.SumForcesDrS_Pir_LRFD_S1a;

		        // Unlike the pad branch, the ratios are not rounded before the minimum. Rounding
		        // happens only in the check that follows.
		        _structure.seisOFoS.SlidingFndn = System.Math.Min(_structure.seisOFoS.SlidingPaeFndn, _structure.seisOFoS.SlidingPirFndn);

		        if (System.Math.Round(_structure.seisOFoS.SlidingFndn, 2) < 1.0)
		            return false;
		        else
		            return true;
			}
			else
			{
				// Without seismic analysis the base foundation-sliding result is returned
				// unchanged.
				if (_final == true)
		            return true;
		        else
		            return false;
			}
			

		}

		public override void SumMoments()
		{
			base.SumMoments();
		}
		/// <summary>
		/// Eccentricity uses e = B/2 − (Mresisting − Mdriving)/V. For example, B 1.2, Mr 300, Mo
		/// 120 and V 200 give (300 − 120)/200 = 0.9, so e = 0.3 and e/B = 0.25.
		/// </summary>
		public override void EccentricityLoads()
		{
			int _blk_id = _structure.WallBlocks.Count - 1;

			if (GlobalVar.Calc_Levelpd)
			{
				double _totalWide;

				// The front and rear pad widths count toward the base width only when the pad is
				// at least 1 ft thick, converted to metres by ft_mt.
				if (_structure.Geometry.LPThickness >= MyUtilities.Util.ft_mt(1.0))
					_totalWide = _structure.WallBlocks[_blk_id].Length + _structure.Geometry.LPWidthFront + _structure.Geometry.LPWidthRear;
				else
					_totalWide = _structure.WallBlocks[_blk_id].Length;

				// With a pad, V is the SumV1 total, and the results go to the F-suffixed OFoS
				// fields.
				_structure.OFoS.EccLRFD_S1aF = (_totalWide / 2.0) - ((GlobalVar.Results.SumMomReLRFD_S1a - GlobalVar.Results.SumMomDrLRFD_S1a) / GlobalVar.Results.SumV1LRFD_S1a);
				_structure.OFoS.EccLRFD_S1bF = (_totalWide / 2.0) - ((GlobalVar.Results.SumMomReLRFD_S1b - GlobalVar.Results.SumMomDrLRFD_S1b) / GlobalVar.Results.SumV1LRFD_S1b);
				_structure.OFoS.EccLRFD_ServiceF = (_totalWide / 2.0) - ((GlobalVar.Results.SumMomReLRFD_Service - GlobalVar.Results.SumMomDrLRFD_Service) / GlobalVar.Results.SumV1LRFD_Service);


				// Each eccentricity is also stored as a fraction of the base width.
				_structure.OFoS.Eccentricity_S1aF = _structure.OFoS.EccLRFD_S1aF / _totalWide;
				_structure.OFoS.Eccentricity_s1bF = _structure.OFoS.EccLRFD_S1bF / _totalWide;
				_structure.OFoS.Eccentricity_ServiceF = _structure.OFoS.EccLRFD_ServiceF / _totalWide;


				if (_structure.Seismic.SeismicOn)
				{
					try
					{
						// Seismic eccentricities at the pad use the Results_LvlPd sums.
						// CalcBearing later uses these to reduce the footing width.
						_structure.seisOFoS.EccLRFD_Pae_S1aF = (_totalWide / 2.0) - ((GlobalVar.Results_LvlPd.SumMomReSLRFD_Pae_S1a - GlobalVar.Results_LvlPd.SumMomDrSLRFD_Pae_S1a) / GlobalVar.Results_LvlPd.SumVs1LRFD_Pae_S1a);
						_structure.seisOFoS.EccLRFD_Pir_S1aF = (_totalWide / 2.0) - ((GlobalVar.Results_LvlPd.SumMomReSLRFD_Pir_S1a - GlobalVar.Results_LvlPd.SumMomDrSLRFD_Pir_S1a) / GlobalVar.Results_LvlPd.SumVs1LRFD_Pir_S1a);
						
						_structure.seisOFoS.Eccentricity_Pae_S1aF = _structure.seisOFoS.EccLRFD_Pae_S1aF / _totalWide;
						_structure.seisOFoS.Eccentricity_Pir_S1aF = _structure.seisOFoS.EccLRFD_Pir_S1aF / _totalWide;

					}
					catch
					{
						_structure.seisOFoS.Eccentricity_S1a = 0.0;
					}

				}
			}
			else
			{
				// Without a pad the base width is the bottom block row's Length, and V is the
				// SumVLRFD total.
				_structure.OFoS.EccLRFD_S1a = (_structure.WallBlocks[_blk_id].Length / 2.0) - ((GlobalVar.Results.SumMomReLRFD_S1a - GlobalVar.Results.SumMomDrLRFD_S1a) / GlobalVar.Results.SumVLRFD_S1a);

				_structure.OFoS.EccLRFD_S1b = (_structure.WallBlocks[_blk_id].Length / 2.0) - ((GlobalVar.Results.SumMomReLRFD_S1b - GlobalVar.Results.SumMomDrLRFD_S1b) / GlobalVar.Results.SumVLRFD_S1b);

				_structure.OFoS.EccLRFD_Service = (_structure.WallBlocks[_blk_id].Length / 2.0) - ((GlobalVar.Results.SumMomReLRFD_Service - GlobalVar.Results.SumMomDrLRFD_Service) / GlobalVar.Results.SumVLRFD_Service);

				_structure.OFoS.Eccentricity_S1a = _structure.OFoS.EccLRFD_S1a / _structure.WallBlocks[_blk_id].Length;
				_structure.OFoS.Eccentricity_s1b = _structure.OFoS.EccLRFD_S1b / _structure.WallBlocks[_blk_id].Length;
				_structure.OFoS.Eccentricity_Service = _structure.OFoS.EccLRFD_Service / _structure.WallBlocks[_blk_id].Length;


				if (_structure.Seismic.SeismicOn)
				{
					try
					{
						// Seismic eccentricities at the block base use the GlobalVar.Results
						// seismic sums over the same block length.
						_structure.seisOFoS.EccLRFD_Pae_S1a = (_structure.WallBlocks[_blk_id].Length / 2.0) - ((GlobalVar.Results.SumMomReSLRFD_Pae_S1a - GlobalVar.Results.SumMomDrSLRFD_Pae_S1a) / GlobalVar.Results.SumVsLRFD_Pae_S1a);
						_structure.seisOFoS.EccLRFD_Pir_S1a = (_structure.WallBlocks[_blk_id].Length / 2.0) - ((GlobalVar.Results.SumMomReSLRFD_Pir_S1a - GlobalVar.Results.SumMomDrSLRFD_Pir_S1a) / GlobalVar.Results.SumVsLRFD_Pir_S1a);
						
						_structure.seisOFoS.Eccentricity_Pae_S1a = _structure.seisOFoS.EccLRFD_Pae_S1a / _structure.WallBlocks[_blk_id].Length;
						_structure.seisOFoS.Eccentricity_Pir_S1a = _structure.seisOFoS.EccLRFD_Pir_S1a / _structure.WallBlocks[_blk_id].Length;
						
						// The governing seismic eccentricity ratio is the largest of the Pae
						// ratio, the Pir ratio and the S1a ratio built from seisOFoS.EccLRFD_S1a.
						_structure.seisOFoS.Eccentricity = System.Math.Max(_structure.seisOFoS.Eccentricity_Pae_S1a, _structure.seisOFoS.Eccentricity_Pir_S1a);						
						_structure.seisOFoS.Eccentricity_S1a = _structure.seisOFoS.EccLRFD_S1a / _structure.WallBlocks[_blk_id].Length;
						
						_structure.seisOFoS.Eccentricity = System.Math.Max(_structure.seisOFoS.Eccentricity, _structure.seisOFoS.Eccentricity_S1a);

					}
					catch
					{
						_structure.seisOFoS.Eccentricity_S1a = 0.0;
					}

				}
			}
		}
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
		/// Keeps the base bearing result, then, when seismic analysis is on, computes seismic
		/// bearing capacity and applied pressure for the Pae and Pir cases.
		/// </summary>
		public override bool CalcBearing()
		{
			bool _final;
			double _nprime;
			_final = base.CalcBearing();

			if (_structure.Seismic.SeismicOn)
			{
				// A positive allowable bearing is rescaled by RF_GBR[1]/RF_GBR[0]. For example,
				// 200 with factors 0.5 and 1.0 becomes 400.
				if (_structure.Geometry.AllowableBearing > 0.0)
					_structure.Geometry.AllowableBearingSeis = (_structure.Geometry.AllowableBearing / _structure.Factors.RF_GBR[0]) * _structure.Factors.RF_GBR[1];

				int _blk_id = _structure.WallBlocks.Count - 1;
				double _footingWidth;
				double _leveledthickness = _structure.Geometry.LPThickness;
				double _dummy;

				// The ZeroEmbedment preference removes embedment from the surcharge depth. The pad
				// thickness still counts.
				if (GlobalVar.Preferences.ZeroEmbedment)
					_dummy = 0.0;
				else
					_dummy = _structure.Geometry.Embed;

				// Footing width: a gravel pad adds its thickness to the block length. A concrete
				// pad at least 1 ft thick adds its front and rear widths. A thinner concrete pad
				// adds its thickness.
				if (_structure.LevelingPad == LevelingPdTypes.lpGravel)
					_footingWidth = _structure.WallBlocks[_blk_id].Length + _leveledthickness;
				else
					if (_structure.Geometry.LPThickness >= MyUtilities.Util.ft_mt(1.0))
						_footingWidth = _structure.WallBlocks[_blk_id].Length + _structure.Geometry.LPWidthFront + _structure.Geometry.LPWidthRear;
					else
						_footingWidth = _structure.WallBlocks[_blk_id].Length + _leveledthickness;

				// Effective width B' = B − 2e, using the Pae eccentricity at the pad level.
				_nprime = _footingWidth - 2.0 * _structure.seisOFoS.EccLRFD_Pae_S1aF;

				// Groundwater reduction factors for the surcharge (Nq) and width (Ng) terms; 1.0
				// means no reduction.
				double _nq = 1.0;
				double _ng = 1.0;

				if (_structure.Geometry.water)
				{
					double _embedwithpad = _structure.Geometry.Embed + _structure.Geometry.LPThickness;
					double _belowwater = _structure.Geometry.ElevFront;

					// With water at or above the base depth D (embedment plus pad), the width term
					// is halved.
					if (_structure.Geometry.ElevFront >= -_embedwithpad)
					{
						//Full buoyancy applied to soil beneath q (removes the influence) 

						_ng = 0.5;

						if (_structure.Geometry.ElevFront <= -_embedwithpad)
						{
							// Full influence in bearing capacity reduciton for _q
							_nq = 1.0;
						}
						else
						{
							// Fifty percent influence on bearing capacity reduction due to _q
							double _wt = _structure.Geometry.Embed + _structure.Geometry.LPThickness + _structure.Geometry.ElevFront;
							// The water depth above the base is capped at D. With D 1.0 and
							// ElevFront −0.4, wt is 0.6 and _nq is 0.7. ElevFront at 0 or above
							// gives 0.5.
							if (_wt > _embedwithpad)
								_wt = _embedwithpad;
							_nq = 1.0 - 0.5 * (_wt / _embedwithpad);
							if (_nq > 1.0)
								_nq = 1.0;
	    
						}
					}
					else
					{
						if (_structure.Geometry.ElevFront < -_embedwithpad)
						{
							// Water below the base restores the width term in proportion to its
							// depth below D relative to B'. With D 1, ElevFront −2 and B' 2 the
							// factor is 0.75, capped at 1.0.
							_ng = 0.5 + 0.5 * ((-_structure.Geometry.ElevFront - _embedwithpad) / _nprime);
							if (_ng > 1.0)
								_ng = 1.0;
						}
						else
						{
							if (_structure.Geometry.ElevFront == _embedwithpad)
							{ _nq = 0.5; }
							else
							{
								double _wt = _structure.Geometry.ElevFront;
								//Half influence in bearing capacity reduciton for _q
								_nq = 1.0 - 0.5 * (_wt / _embedwithpad);
								if (_nq > 1.0)
									_nq = 1.0;
							}
						}
					}
				}

				// Ultimate capacity is c·Nc + (pad thickness + embedment)·γ·Nq·_nq +
				// 0.5·γ·B'·Nγ·_ng, scaled by RF_BR[1]. Nc, Nq and Ng are read from
				// GlobalVar.Results.
				_structure.Qults_Pae_S1a = ((_structure.FoundationSoil.Coh * GlobalVar.Results.Nc) + ((_leveledthickness + _dummy) * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq * _nq) + 0.50 * _structure.FoundationSoil.Gamma * _nprime * GlobalVar.Results.Ng * _ng) * _structure.Factors.RF_BR[1];

				// B' is recomputed from the Pir eccentricity. The groundwater factors found above
				// are reused.
				_nprime = _footingWidth - 2.0 * _structure.seisOFoS.EccLRFD_Pir_S1aF;

				_structure.Qults_Pir_S1a = ((_structure.FoundationSoil.Coh * GlobalVar.Results.Nc) + ((_leveledthickness + _dummy) * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq * _nq) + 0.50 * _structure.FoundationSoil.Gamma * _nprime * GlobalVar.Results.Ng * _ng) * _structure.Factors.RF_BR[1];

				// A positive seismic allowable bearing replaces both computed capacities.
				if (_structure.Geometry.AllowableBearingSeis > 0.0)
				{
					_structure.Qults_Pae_S1a = _structure.Geometry.AllowableBearingSeis;
					_structure.Qults_Pir_S1a = _structure.Geometry.AllowableBearingSeis;
				}

				if (_structure.LevelingPad == LevelingPdTypes.lpConcrete && _structure.Geometry.LPThickness >= MyUtilities.Util.ft_mt(1.0))
				{
					// For a concrete pad at least 1 ft thick, pressure is V over the pad width
					// less twice the pad-level eccentricity.
					_structure.sBearingLRFD_Pae_S1a = GlobalVar.Results.SumVs1LRFD_Pae_S1a / (_structure.GeoPts.BottomBackLvlPd.X - _structure.GeoPts.BottomFrontLvlPd.X - 2 * _structure.seisOFoS.EccLRFD_Pae_S1aF);
					_structure.sBearingLRFD_Pir_S1a = GlobalVar.Results.SumVs1LRFD_Pir_S1a / (_structure.GeoPts.BottomBackLvlPd.X - _structure.GeoPts.BottomFrontLvlPd.X - 2 * _structure.seisOFoS.EccLRFD_Pir_S1aF);
				}
				else
				{                    
					// Otherwise the width is BottomBack.X plus the pad thickness, less twice the
					// block-base seismic eccentricity.
					_structure.sBearingLRFD_Pae_S1a = GlobalVar.Results.SumVs1LRFD_Pae_S1a / (_structure.GeoPts.BottomBack.X - 2.0 * _structure.seisOFoS.EccLRFD_Pae_S1a + _leveledthickness);
					_structure.sBearingLRFD_Pir_S1a = GlobalVar.Results.SumVs1LRFD_Pir_S1a / (_structure.GeoPts.BottomBack.X - 2.0 * _structure.seisOFoS.EccLRFD_Pir_S1a + _leveledthickness);
				}

				// Bearing factor of safety is capacity over applied pressure.
				_structure.seisOFoS.BearingLRFD_Pae_S1a = _structure.Qults_Pae_S1a / _structure.sBearingLRFD_Pae_S1a;
				_structure.seisOFoS.BearingLRFD_Pir_S1a = _structure.Qults_Pir_S1a / _structure.sBearingLRFD_Pir_S1a;
			}

			// This check sits outside the seismic block, so the stored seisOFoS bearing ratios are
			// compared in every case, along with the base result.
			if (_structure.seisOFoS.BearingLRFD_Pae_S1a < 1.0 || _structure.seisOFoS.BearingLRFD_Pir_S1a < 1.0 || _final == false)
				return false;
			else
				return true;

		}

		public override bool Calculate(TCalcMode calcmode)
		{
			bool _final = base.Calculate(calcmode);

			return _final;
		}

		public override void Layout(TCalcMode _vcalc)
		{
			base.Layout(_vcalc);
		}

		public override bool CalcSlidingAtFoundation()
		{
			return base.CalcSlidingAtFoundation();
		}
		public override bool CalEccentricityAtLevelingPad()
		{
			return base.CalEccentricityAtLevelingPad();
		}
	}
}

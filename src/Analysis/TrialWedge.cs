/*
 * Builds one trial failure wedge behind a retaining wall and turns its weight and surcharges into
 * active earth-pressure values. The constructor picks soil properties and a back-face angle for an
 * external or internal wedge, and sets the wall height. It then writes the failure-plane intercept
 * into the wall's geometry points, because the surcharge routines read it back from there. Next it
 * splits the wedge area into up to three zones bounded by two break angles, and derives weight and
 * surcharge resultants. CalcP then back-calculates Ka and the pressure components and writes one
 * table row to GlobalVar.sw.
 */
using System;
using System.Drawing;
using MyUtilities;
using MyGeometry;

namespace Analysis
{
	/// <summary>
	/// Holds one wedge at trial angle _rho; everything is computed inside the constructor, so each
	/// trial angle needs a new instance.
	/// </summary>
	public class TrialWedge: cEarthPressure
	{
		/// <summary>
		/// Intercept point of the first break angle; only its X is used, as the start of the slope
		/// zone in the surcharge and length routines.
		/// </summary>
		private PointF	breakPt0X;
		/// <summary>
		/// Intercept point of the second break angle; its X marks where the slope zone ends and the
		/// top zone begins.
		/// </summary>
		private PointF	breakPt1X;
		
		/// <summary>
		/// Wall whose GeoPts are read throughout; SetFailurePlane also overwrites its FPLinesExt or
		/// FPLinesInt.
		/// </summary>
		private cWallStructure _TheWall = null;
		/// <summary>
		/// Copied from the constructor's vgravity; selects the zoned surcharge-length path in the
		/// load methods and BottomBack as the printed base.
		/// </summary>
		public bool _gravity = false;
		
		/// <summary>
		/// Back-face angle with PiO2 meaning a vertical face; terms of the form (_FAlpha - PiO2)
		/// therefore give the batter, zero for a vertical face.
		/// </summary>
		private double	_FAlpha = 0.0;
		/// <summary>
		/// Trial failure-plane angle in radians, measured from horizontal; larger values give a
		/// steeper, narrower wedge.
		/// </summary>
		private double	_rho = 0.0;
		/// <summary>
		/// Wall height used for the wedge triangles and the pressure formulas; its source depends
		/// on external or internal and on the global gravity flag.
		/// </summary>
		private double	_height = 0.0;
		private double	Area = 0.0;	// area of the wedge
		/// <summary>
		/// Wedge weight; Area with FGamma for the dry part and FGammaSub for the submerged part.
		/// </summary>
		private double 	W = 0.0;
		/// <summary>
		/// Resultant of the first live-load strip: covered length times LiveLoad.
		/// </summary>
		private double 	V = 0.0;
		/// <summary>
		/// Resultant of the second live-load strip, built the same way with LiveLoad2.
		/// </summary>
		private double  V2 = 0.0;
		/// <summary>
		/// Dead-load resultant: covered length times DeadLoad.
		/// </summary>
		private double	D = 0.0;
		private double	M_int = 0.0;
		/// <summary>
		/// Combined resultant of both MNDot strips at the MNDotLoad intensity.
		/// </summary>
		private double	M_ext = 0.0;
		private double	Paeend = 0.0;  //Needed for Bimetric soil
		/// <summary>
		/// Row index for the trial-wedge table; a value of 0 makes CalcP write the column header
		/// first.
		/// </summary>
		private int		n = 0;
		
		/// <summary>
		/// Leaves every field at its default; no area, weight or pressure is computed.
		/// </summary>
		public TrialWedge()
		{
		}
		
		/// <summary>
		/// Order matters: soil and angle selection, height, failure-plane intercept, area and break
		/// angles, weight, surcharges, then CalcP. Each later step reads fields set by the earlier
		/// ones.
		/// </summary>
		public TrialWedge(cSection _section, PointF origin, double angle, cWallStructure wall, int header, bool _external, bool vgravity) : base(_section, wall, _external)
		{
			// Kept for the load methods, which test _gravity rather than the vgravity argument.
			_gravity = vgravity;
			if(_external)
			{
				// external
				if(vgravity)
				{ // use gravity
					// Gravity walls always take the back-face angle from FFaceAngle, so _FAlpha
					// exceeds PiO2 by the face batter.
					FPhi = wall.ExternalEP.FPhi;
					FGamma = wall.ExternalEP.FGamma;
					FGammaSub = wall.ExternalEP.FGammaSub;
					FDelta = wall.ExternalEP.FDelta;
					_FAlpha = wall.ExternalEP.FFaceAngle + Num.PiO2;
					FCoh = wall.ExternalEP.FCoh;
				}
				else
				{
					// if MSE, string method, and batter is less than 10 deg, use vertical plane
					// else use batter
					FPhi = wall.ExternalEP.FPhi;
					FGamma = wall.ExternalEP.FGamma;
					FGammaSub = wall.ExternalEP.FGammaSub;
					FCoh = wall.ExternalEP.FCoh;
					FDelta = wall.ExternalEP.FDelta;

					// Example: under one of the four listed methods, a batter of 8° gives _FAlpha
					// = PiO2 (vertical plane), while a batter of 12° keeps FFaceAngle + PiO2.
					if( (_Section.DesignMethod == TDesignMethod.AASHTO_2002 || _Section.DesignMethod == TDesignMethod.AASHTO_LRFD || _Section.DesignMethod == TDesignMethod.AASHTO_LRFD_2012 || _Section.DesignMethod == TDesignMethod.CAN_CSA_S6) 
					    && wall.Geometry.Batter < Util.Radians(10) )
						_FAlpha = Num.PiO2;
					else 
						_FAlpha = wall.ExternalEP.FFaceAngle + Num.PiO2;
				}
			}
			else
			{	
				// internal
				FPhi = wall.InternalEP.FPhi;
				FGamma = wall.InternalEP.FGamma;
				// Cohesion for the internal wedge comes from InternalSoil.Coh, not from InternalEP
				// like the other internal properties.
				FCoh = wall.InternalSoil.Coh;
				
				FGammaSub = wall.InternalEP.FGammaSub;
				FDelta = wall.InternalEP.FDelta;
				_FAlpha = wall.InternalEP.FFaceAngle + Num.PiO2;
			}
			
			// A header of 0 marks the first wedge of a series and triggers the table header in
			// CalcP.
			n = header;
			_TheWall = wall;
			_rho = angle;
			
			// Height follows the global GlobalVar.Gravity flag, not the vgravity argument. With a
			// concrete leveling pad and both pad options on, it runs from GradeTop down to the pad
			// bottom; otherwise from CalcSlopeInt down to BottomBack. Internal wedges use
			// DesignHt.
			if(_external)
			{
				// Batter wall
				if(GlobalVar.Gravity)
					if(_structure.LevelingPad == LevelingPdTypes.lpConcrete && GlobalVar.Calc_Levelpd && GlobalVar.Preferences.ForcesToBaseOfConcretePad)
						_height = _structure.GeoPts.GradeTop.Y-_structure.GeoPts.BottomBackLvlPd.Y;
					else
						_height = _TheWall.GeoPts.CalcSlopeInt.Y - _TheWall.GeoPts.BottomBack.Y;
				else
				{ // Vertical Plane
					_height = _TheWall.GeoPts.CalcSlopeInt.Y - _TheWall.GeoPts.BottomBack.Y;
				}
			}	
			else
			{
				// MSE, RW Select, Vertical Plane, RW None
				_height = _TheWall.Geometry.DesignHt;
			}
			
			// Must run before any surcharge calculation, because those read FPLinesExt or
			// FPLinesInt back from the wall.
			SetFailurePlane(_rho, _external);
			
			// Filled by CalcArea with the two break angles that split the wedge into offset, slope
			// and top zones.
			double breakPt0=0, breakPt1=0;
			// CalcArea reads _rho, _FAlpha and _height, so it depends on the assignments above.
			Area = CalcArea(_external, ref breakPt0, ref breakPt1);
			// Converts each break angle to its slope intercept; the X values become horizontal
			// break positions for the surcharge routines.
			this.breakPt0X = FindSlopeIntercept(_TheWall, breakPt0);
			this.breakPt1X = FindSlopeIntercept(_TheWall, breakPt1);
			
			// Values are compared after rounding to four places, and the submerged area is capped
			// at the wedge area so the dry part never goes negative. Example: Area 50 and water
			// area 52 give 50, so W is 50 * FGammaSub.
			double	wwater = Proc.CalcAreaOfWater(_structure, _rho, _Section.VertInterface);
			if(Math.Round(wwater, 4) > Math.Round(Area, 4)) 
				wwater = Area;
			// Example: Area 40, submerged 10, FGamma 120, FGammaSub 60 gives W = 30*120 + 10*60 =
			// 4200.
			W = (Area-wwater) * FGamma + wwater * FGammaSub;
			
			// Each surcharge is computed only when its intensity is positive; otherwise its
			// resultant stays 0.
			if(_structure.Geometry.LiveLoad > 0.0 ) 
				V = CalcLiveLoad(_external, breakPt0X.X, breakPt1X.X, _rho);
			if(_structure.Geometry.LiveLoad2 > 0.0) 
				V2 = CalcLiveLoad2(_external, breakPt0X.X, breakPt1X.X, _rho);
			if(_structure.Geometry.DeadLoad > 0.0 ) 
				D = CalcDeadLoad(_external, breakPt0X.X, breakPt1X.X, _rho);
			if(_structure.Geometry.MNDotLoad > 0.0 ) 
			    M_ext = CalcMNDotLoad(_external, breakPt0X.X, breakPt1X.X, _rho);
				
			// The surcharge comes into play for Bimetric soil only for an external trial wedge. An internal
			// trial wedge will not include a surcharge.
			if (Bousinesq){
				if((!vgravity)||(vgravity && !Bousinesq)) Paeend = CalcLiveLoad2(_external, breakPt0, breakPt1, _rho);
			}
			
			// Runs last because it uses W, Area, V, V2, D and M_ext.
			CalcP();
		}
		
		/// <summary>
		/// Copies the base state plus angle, height, W, V, D, M_int, n and M_ext; every other field
		/// keeps the target's value.
		/// </summary>
		public void Copy(TrialWedge source)
		{
			base.Copy(source);
			_rho = source._rho;
			_height = source._height;
			
			W = source.W;
			V = source.V;
			D = source.D;
			
			M_int = source.M_int;
			n = source.n;
			M_ext = source.M_ext;
		}
		
		/// <summary>
		/// Writes the intercept only for a nonzero angle below 88°; for 0 or a near-vertical plane
		/// the wall keeps its previous FPLines value.
		/// </summary>
		private void SetFailurePlane(double vrho, bool vext) // Optimized code gave zero for these points.
		{
			if(vrho!=0 && vrho < MyUtilities.Util.Radians(88))
			{
				// External and internal wedges keep separate intercepts, so one does not overwrite
				// the other.
				if(vext)
					_TheWall.GeoPts.FPLinesExt = base.FindSlopeIntercept(_TheWall, vrho);
				else
					_TheWall.GeoPts.FPLinesInt = base.FindSlopeIntercept(_TheWall, vrho);
			}	
		}
		
		/// <summary>
		/// Law of sines on the triangle between back face, failure plane and top: KN is the face
		/// length, BP the side along the top, and JB the height. Example: vertical face, height 10,
		/// rho 60° gives BPP 30°, KPP 90°, KN 10, BP 11.547, JB 5, area 28.87, which matches 0.5 *
		/// 10 * 10/tan60°. Negative results are clamped to 0.
		/// </summary>
		private double CalcAreaOffset(double rho)
		{
			// area over which the live load acts (that part of the wedge behind the wall, i.e. 
			// the offset pit if any plus any area of the wedge above the reinforcemnet.
			double BPP = Num.PiO2 - rho - (_FAlpha - Num.PiO2);
			double NPP = rho;
			double KPP = Num.PiO2 + (_FAlpha-Num.PiO2);
			double KN = _height / Math.Cos(_FAlpha-Num.PiO2);
			double BP = (KN * (Math.Sin(KPP))) / Math.Sin(NPP);
			double JB = (KN * (Math.Sin(BPP)));
			
			if (0.5 * BP * JB < 0)
				return 0;
			else
				return 0.5 * BP * JB;
		}
		/// <summary>
		/// Same triangle method for the strip between breakPt0 and rho. The slope angle is taken
		/// off the failure-plane term (NPP) and added to KPP, so the top side follows the sloping
		/// ground. Negative results are clamped to 0.
		/// </summary>
		private double CalcAreaSlope(double breakPt0, double rho)
		{
			double BPP = Num.PiO2 - rho - (Num.PiO2 - breakPt0);
			double NPP = rho - _structure.Geometry.SlopeAngle;
			double KPP = Num.PiO2 + (Num.PiO2 - breakPt0) + _structure.Geometry.SlopeAngle;
			double KN = _height / Math.Cos(Num.PiO2 - breakPt0);
			
			double BP = KN * (Math.Sin(KPP)) / Math.Sin(NPP);
			double JB = KN * (Math.Sin(BPP));
			
			if (0.5 * BP * JB < 0)
				return 0;
			else
				return 0.5*BP*JB;
		}
		
		/// <summary>
		/// Triangle above the second break angle, with area 0.5 * KN * NB * sin(breakPt1 - rho).
		/// Example: height 10, breakPt1 90°, rho 45° gives KN 14.142, NB 10, BP 7.071, area 50.
		/// There is no clamp; CalcArea calls this only when rho is at most breakPt1.
		/// </summary>
		private double CalcAreaTop(double breakPt1, double rho)
		{
			double BPP = breakPt1 - rho;
			double NPP = rho;
			double KPP = Num.Pi - breakPt1;
			double KN, NB;
			
			if(GlobalVar.Gravity)
			{
				// Effective height adds the rise of the slope between SlopeToe and SlopeOff, so
				// both rays reach the crest level.
				KN = (_height + (_structure.GeoPts.SlopeOff.X-_structure.GeoPts.SlopeToe.X) * Math.Tan(_structure.Geometry.SlopeAngle)) / Math.Sin(rho);
				NB = (_height + (_structure.GeoPts.SlopeOff.X-_structure.GeoPts.SlopeToe.X) * Math.Tan(_structure.Geometry.SlopeAngle)) / Math.Sin(breakPt1);
			}
			else 
			{
				// For a non-gravity wall the slope rise is added only when the crest lies behind
				// the reinforcement end; otherwise the plain height is used.
				if(_structure.GeoPts.SlopeOff.X > _structure.GeoPts.CalcReinEndBottom.X)
				{
					KN = (_height + (_structure.GeoPts.SlopeOff.X-_structure.GeoPts.CalcReinEndBottom.X) * Math.Tan(_structure.Geometry.SlopeAngle)) / Math.Sin(rho);
					NB = (_height + (_structure.GeoPts.SlopeOff.X-_structure.GeoPts.CalcReinEndBottom.X) * Math.Tan(_structure.Geometry.SlopeAngle)) / Math.Sin(breakPt1);
				}
				else
				{
					KN = _height / Math.Sin(rho);
					NB = _height / Math.Sin(breakPt1);
				}
			}	
			
			double BP = NB * (Math.Sin(BPP));
			
			return 0.5 * KN * BP;
		}
		
		/// <summary>
		/// Finds the two break angles, then sums the zones the trial plane cuts. Example: with
		/// breakPt0 1.2 and breakPt1 0.8 rad, rho 1.3 gives the offset zone only, rho 1.0 gives
		/// offset plus slope, and rho 0.7 gives all three.
		/// </summary>
		private double CalcArea(bool vext, ref double breakPt0, ref double breakPt1)
		{
			double AreaZone1=0, AreaZone2=0, AreaZone3=0;
			// calcs area of wedge only
			if( GlobalVar.Gravity || !vext ) 
			{
				if(_structure.Geometry.SlopeAngle>0)
				{
					// Toe at the grade top gives Pi - _FAlpha, which is PiO2 for a vertical face.
					if(_structure.GeoPts.SlopeToe.X==_structure.GeoPts.GradeTop.X)
					{
						if(_structure.GeoPts.GradeTop.X >= _structure.GeoPts.BottomBack.X)
							breakPt0 = Num.Pi - _FAlpha;
						else
							breakPt0 = Num.Pi + Math.Atan(_structure.Geometry.DesignHt / (_structure.GeoPts.GradeTop.X - _structure.GeoPts.BottomBack.X));
					}
					else if(_structure.GeoPts.SlopeToe.X > _structure.GeoPts.GradeTop.X)
					{
						// A negative run gives a negative Atan, and adding Pi moves it to (PiO2,
						// Pi). Example: height 10 over run -5 gives -1.107 + Pi = 2.034 rad.
						if(_structure.GeoPts.SlopeToe.X - _structure.GeoPts.BottomBack.X >= 0)
							breakPt0 = Math.Atan(_structure.Geometry.DesignHt / (_structure.GeoPts.SlopeToe.X - _structure.GeoPts.BottomBack.X));
						else
							breakPt0 = Num.Pi + Math.Atan(_structure.Geometry.DesignHt / (_structure.GeoPts.SlopeToe.X - _structure.GeoPts.BottomBack.X));
					}
				}
				else // SlopeAngle = 0
				{
					// When the run is exactly 0, the double division gives +infinity for a
					// positive height and Atan returns PiO2.
					if(_structure.GeoPts.GradeTop.X >= _structure.GeoPts.BottomBack.X)
						breakPt0 = Math.Atan(_structure.Geometry.DesignHt / (_structure.GeoPts.GradeTop.X - _structure.GeoPts.BottomBack.X));
					else
						breakPt0 = Num.Pi + Math.Atan(_structure.Geometry.DesignHt / (_structure.GeoPts.GradeTop.X - _structure.GeoPts.BottomBack.X));
				}
				
				//	Added 11-01-2016
 				if(_Section.VertInterface && breakPt0 > Num.PiO2) 	breakPt0 = Num.PiO2;
 					
				// breakPt1 is the angle from BottomBack to the slope crest SlopeOff, or PiO2 when
				// the crest is straight above. Level ground gives PiO2 minus the batter.
				if(_structure.Geometry.SlopeAngle>0)
				{
					if(_structure.GeoPts.SlopeOff.X - _structure.GeoPts.BottomBack.X > 0)
						breakPt1 = Math.Atan((_structure.GeoPts.SlopeOff.Y - _structure.GeoPts.BottomBack.Y) / (_structure.GeoPts.SlopeOff.X - _structure.GeoPts.BottomBack.X));
					else if(_structure.GeoPts.SlopeOff.X - _structure.GeoPts.BottomBack.X < 0)
						breakPt1 = Math.Atan((_structure.GeoPts.SlopeOff.Y - _structure.GeoPts.BottomBack.Y) / (_structure.GeoPts.SlopeOff.X - _structure.GeoPts.BottomBack.X)) + Num.Pi;
					else
						breakPt1 = Num.PiO2;
				}
				else
					breakPt1 = Num.PiO2 - (_FAlpha - Num.PiO2);
				
				//	Added 11-01-2016				
 				if(_Section.VertInterface && breakPt1 > Num.PiO2) breakPt1 = Num.PiO2;
				
				// A steeper plane (larger rho) ends before the slope, so only the offset triangle
				// applies; flatter planes add the slope strip and then the top triangle.
				if(_rho > breakPt0)
				{
					// zone one is when rho is greater than breakPt0
					AreaZone1 = CalcAreaOffset(_rho);
				}
				else if(_rho > breakPt1)
				{
					// zone two is when rho is greater than breakPt1, but not as big angle as above.
					AreaZone1 = CalcAreaOffset(breakPt0);
					AreaZone2 = CalcAreaSlope(breakPt0, _rho);
				}
				else 
				{
					AreaZone1 = CalcAreaOffset(breakPt0);
					AreaZone2 = CalcAreaSlope(breakPt0, breakPt1);
					AreaZone3 = CalcAreaTop(breakPt1, _rho);
				}
			}
			else // Bridge seat projects beyond the end of the reinforcement, i.e. slope to the right of the reinf.
			{
				// Angles here start at CalcReinEndBottom and use _height. Without a positive slope
				// whose toe lies behind that point, the angle is PiO2 minus the batter.
				if(_structure.GeoPts.SlopeToe.X > _structure.GeoPts.CalcReinEndBottom.X && _structure.Geometry.SlopeAngle > 0)
					breakPt0 = Math.Atan( _height / (_structure.GeoPts.SlopeToe.X - _structure.GeoPts.CalcReinEndBottom.X));
				else
					breakPt0 = Num.PiO2 - (_FAlpha - Num.PiO2);
				
				// Rise is measured from BottomBack.Y and run from CalcReinEndBottom.X.
				if(_structure.Geometry.SlopeAngle>0 && _structure.GeoPts.SlopeOff.X > _structure.GeoPts.CalcReinEndBottom.X)
					breakPt1 = Math.Atan( (_structure.GeoPts.SlopeOff.Y - _structure.GeoPts.BottomBack.Y) / (_structure.GeoPts.SlopeOff.X - _structure.GeoPts.CalcReinEndBottom.X));
				else
					breakPt1 = Num.PiO2 - (_FAlpha - Num.PiO2);
				
				if(_rho > breakPt0)
				{
					// zone one is when rho is greater than breakPt0
					AreaZone1 = CalcAreaOffset(_rho);
				}
				else if(_rho > breakPt1)
				{
					// zone two is when rho is greater than breakPt1, but not as big angle as above.
					AreaZone1 = CalcAreaOffset(breakPt0);
					AreaZone2 = CalcAreaSlope(breakPt0, _rho);
				}
				else 
				{
					AreaZone1 = CalcAreaOffset(breakPt0);
					AreaZone2 = CalcAreaSlope(breakPt0, breakPt1);
					AreaZone3 = CalcAreaTop(breakPt1, _rho);
				}
			}
			// Zones that do not apply stay 0, so the sum is the wedge area for this rho.
			return AreaZone1 + AreaZone2 + AreaZone3;
		}
		/// <summary>
		/// Horizontal length of a load strip inside the offset zone; breakPt0 here is an X
		/// position. It is 0 when the strip starts behind the failure plane or the slope toe.
		/// Example: offset 2, width 10, FP X 8, toe 9, breakPt0 6 gives a strip end of 12 &gt; 8,
		/// so the result is 6 - 2 = 4.
		/// </summary>
		private double CalcLenSurchargeOffset(bool external, double offset, double loadWidth, double breakPt0, double breakPt1, double rho)
		{
			double loadWidthEnd = offset + loadWidth;
			
			if(external)
			{
				if(offset >= _TheWall.GeoPts.FPLinesExt.X)
					return 0; 
				else if(offset >= _TheWall.GeoPts.SlopeToe.X)
					return 0;
				else if (loadWidthEnd > _TheWall.GeoPts.FPLinesExt.X)
					return breakPt0 - offset; // start to end of slope
				else
					return _TheWall.GeoPts.FPLinesExt.X - offset;
			}
			else
			{
				// Same tests against the internal failure-plane intercept.
				if(offset >= _TheWall.GeoPts.FPLinesInt.X)
					return 0; 
				else if(offset >= _TheWall.GeoPts.SlopeToe.X)
					return 0;
				else if (loadWidthEnd > _TheWall.GeoPts.FPLinesInt.X)
					return breakPt0 - offset; // start to end of slope
				else
					return _TheWall.GeoPts.FPLinesInt.X - offset;
			}
		}
		
		/// <summary>
		/// Length of a strip lying over the slope zone between X positions breakPt0 and breakPt1.
		/// Example: offset 5, width 20, breakPt0 6, breakPt1 12, FP X 15 gives end 25 &gt; 15 with
		/// offset at most 6, and FP beyond 12, so 12 - 6 = 6.
		/// </summary>
		private double CalcLenSurchargeSlope(bool external, double offset, double loadWidth, double breakPt0, double breakPt1, double rho)
		{
			double loadWidthEnd = offset + loadWidth;
			
			if(external)
			{
				if (offset > _TheWall.GeoPts.FPLinesExt.X) return 0;		// if further back than failure plane
				if (offset > breakPt1) return 0;							// if further back than slope intercept
				if (loadWidthEnd < breakPt0) return 0;						// if load does not reach slope mid point
				if (offset <= breakPt0 && loadWidthEnd > _TheWall.GeoPts.FPLinesExt.X)
				// load starts in front of mid pt on slope, but crosses failure plane
				{
					if(_TheWall.GeoPts.FPLinesExt.X > breakPt1)		// on slope
						return breakPt1 - breakPt0;						// go to end of usable
					else											// top
						return _TheWall.GeoPts.FPLinesExt.X - breakPt0; // go to end of usable
				}
				// The strip reaches the far break but did not pass the earlier crossing test; the
				// three cases depend on where it starts and on whether the plane lies beyond
				// breakPt1.
				if(loadWidthEnd >= breakPt1)
				// load starts further back on slope, does not cross failure plane
				{
					if(offset <= breakPt0 && _TheWall.GeoPts.FPLinesExt.X >= breakPt1)
						return breakPt1 - breakPt0;		// go to end of slope
					if(offset > breakPt0 && _TheWall.GeoPts.FPLinesExt.X >= breakPt1)
						return breakPt1 - offset; 		// load starts on the slope, slope extends past rhs, return offset to breakPt1 on rhs
					if(offset > breakPt0 && _TheWall.GeoPts.FPLinesExt.X < breakPt1)
						return _TheWall.GeoPts.FPLinesExt.X - offset; // load starts on the slope, wedge line is on the slope, return offset to failure plane
				}
				if (loadWidthEnd < breakPt1) 		// if the load width does not reach the right side breakpt
				{
					return _TheWall.GeoPts.FPLinesExt.X - offset;
				}
			}
			else
			{
				// Internal mirror of the tests above, using FPLinesInt.
				if (offset > _TheWall.GeoPts.FPLinesInt.X) return 0;
				if (offset > breakPt1) return 0;							
				if (loadWidthEnd < breakPt0) return 0;						
				if (offset <= breakPt0 && loadWidthEnd > _TheWall.GeoPts.FPLinesInt.X)
				{
					if(_TheWall.GeoPts.FPLinesInt.X > breakPt1)
						return breakPt1 - breakPt0;						
					else											
						return _TheWall.GeoPts.FPLinesInt.X - breakPt0; 
				}
				if(loadWidthEnd >= breakPt1)
				{
					if(offset <= breakPt0 && _TheWall.GeoPts.FPLinesInt.X >= breakPt1)
						return breakPt1 - breakPt0;										
					if(offset > breakPt0 && _TheWall.GeoPts.FPLinesInt.X >= breakPt1)
						return breakPt1 - offset; 		
					if(offset > breakPt0 && _TheWall.GeoPts.FPLinesInt.X < breakPt1)
						return _TheWall.GeoPts.FPLinesInt.X - offset; 
				}
				if (loadWidthEnd < breakPt1) 		// if the load width does not reach the right side breakpt
				{
					return _TheWall.GeoPts.FPLinesInt.X - offset;
				}
			}
			// Cases not caught by any test contribute no length.
			return 0;
		}
		
		/// <summary>
		/// Length of a strip behind breakPt1, up to the failure-plane intercept. Example: offset 5,
		/// width 20, breakPt1 12, FP X 15 gives end 25 &gt;= 15 with start at or before 12, so 15 -
		/// 12 = 3.
		/// </summary>
		private double CalcLenSurchargeTop(bool external, double offset, double loadWidth, double breakPt0, double breakPt1, double rho)
		{
			double loadWidthEnd = offset + loadWidth;
			
			if(external)
			{
				// if final breakpt is past the top break pt, then no length on top
				if (loadWidthEnd < breakPt1) return 0;	
				
				// if up top and failure plane is forward of up top breakpt, then no length on top
				if (_TheWall.GeoPts.FPLinesExt.X <= breakPt1 || _TheWall.GeoPts.FPLinesExt.X <= offset) return 0;
				
				// if the load starts appx at the top break pt, and the failure plane is further back	
				// return length from break to usable length
				if(offset <= breakPt1 && loadWidthEnd >= _TheWall.GeoPts.FPLinesExt.X)
					return _TheWall.GeoPts.FPLinesExt.X - breakPt1;  // top break pt to FP
				
				// if load starts to right of break and crosses FP
				if(offset > breakPt1 && loadWidthEnd > _TheWall.GeoPts.FPLinesExt.X)
					return _TheWall.GeoPts.FPLinesExt.X - offset;  // top break pt to FP
				
				// if load limited to top portion
				// if load ends before FP and starts to left of top break point
				if(loadWidthEnd < _TheWall.GeoPts.FPLinesExt.X && offset < breakPt1)
					return loadWidthEnd - breakPt1;  // load end - topbreakpt
					
				// if load ends before FP and starts to right of top break point
				// return  endWidth - current poition. Automatically the FP > endWidth
				return loadWidthEnd - offset;
			}
			else
			{
				// Internal version of the same cases, using FPLinesInt.
				if (loadWidthEnd < breakPt1) return 0;	
				if (_TheWall.GeoPts.FPLinesInt.X <= breakPt1) return 0;
				if(offset <= breakPt1 && loadWidthEnd >= _TheWall.GeoPts.FPLinesInt.X)
					return _TheWall.GeoPts.FPLinesInt.X - breakPt1;  // top break pt to FP
				if(offset > breakPt1 && loadWidthEnd > _TheWall.GeoPts.FPLinesInt.X)
					return _TheWall.GeoPts.FPLinesInt.X - offset;  // top break pt to FP
				if(loadWidthEnd < _TheWall.GeoPts.FPLinesInt.X && offset < breakPt1)
					return loadWidthEnd - breakPt1;  // load end - topbreakpt
				return loadWidthEnd - offset;
			}
		}
		
		/// <summary>
		/// The strip is read from LLOffset and SlopeOffLLW on the wall rather than from the offset
		/// and loadWidth arguments.
		/// </summary>
		private double CalcSurchargeLength(bool vext, double offset, double loadWidth, double breakPt0, double breakPt1, double rho)
		{
			// The first else pairs with the _gravity test and the second with vext, so non-gravity
			// external and internal wedges both get 0.
			if(vext)
			if(_gravity)
			{
				double A = CalcLenSurchargeOffset(vext, _TheWall.GeoPts.LLOffset.X, _TheWall.GeoPts.SlopeOffLLW.X - _TheWall.GeoPts.LLOffset.X, breakPt0, breakPt1, rho);	
				double B = CalcLenSurchargeSlope(vext, _TheWall.GeoPts.LLOffset.X, _TheWall.GeoPts.SlopeOffLLW.X - _TheWall.GeoPts.LLOffset.X, breakPt0, breakPt1, rho);	
				double C = CalcLenSurchargeTop(vext, _TheWall.GeoPts.LLOffset.X, _TheWall.GeoPts.SlopeOffLLW.X - _TheWall.GeoPts.LLOffset.X, breakPt0, breakPt1, rho);	
				
				// Sum of the offset, slope and top lengths covered by the strip.
				double D = A + B + C;
				return D;
			}
			else // normal
				return 0;
			else // internal
				return 0;
		}
		
		/// <summary>
		/// Horizontal length over which CalcP spreads each surcharge resultant. Example (gravity,
		/// FP X 15 &gt; breakPt1 12, breakPt0 6, GradeZeroPt 2, slope run 5): 6 - 2 + 5 + 15 - 12 =
		/// 12.
		/// </summary>
		private double CalcLength(bool vext, double breakPt0, double breakPt1, double rho)
		{
			double  len = 0.0;
			if(vext)
			{
				if(GlobalVar.Gravity)
				{
					if(_TheWall.GeoPts.FPLinesExt.X > breakPt1)
					{
						// Raises the local breakPt0 to GradeZeroPt so the first term cannot go
						// negative.
						if(breakPt0 < _TheWall.GeoPts.GradeZeroPt.X)
							breakPt0 = _TheWall.GeoPts.GradeZeroPt.X;
						
						len = breakPt0 - _TheWall.GeoPts.GradeZeroPt.X + (_TheWall.GeoPts.SlopeOff.X - _TheWall.GeoPts.SlopeToe.X) + _TheWall.GeoPts.FPLinesExt.X - breakPt1;
					}
					else if(_TheWall.GeoPts.FPLinesExt.X > breakPt0)
						len = breakPt0 - _TheWall.GeoPts.GradeZeroPt.X + (_TheWall.GeoPts.FPLinesExt.X - breakPt0);
					else
						len = breakPt0 - _TheWall.GeoPts.GradeZeroPt.X;
				}
				else
				{
					// Measures from the reinforcement end shifted by height * tan(batter), but
					// only while that end is within SlopeLength; otherwise the length is FP X
					// minus breakPt0.
					if(_TheWall.GeoPts.CalcReinEndBottom.X <= _TheWall.Geometry.SlopeLength)
					{
						// The first else belongs to the SlopeToe test; the else if that follows
						// belongs to the FPLinesExt > breakPt1 test.
						if(_TheWall.GeoPts.FPLinesExt.X > breakPt1)
						if(_TheWall.GeoPts.SlopeToe.X > breakPt0)
							len = breakPt0 - (_TheWall.GeoPts.CalcReinEndBottom.X + _height * Math.Tan(_TheWall.Geometry.Batter)) + (_TheWall.GeoPts.SlopeOff.X - _TheWall.GeoPts.SlopeToe.X) + _TheWall.GeoPts.FPLinesExt.X - breakPt1;
						else 
							len = breakPt0 - (_TheWall.GeoPts.CalcReinEndBottom.X + _height * Math.Tan(_TheWall.Geometry.Batter)) + (_TheWall.GeoPts.SlopeOff.X - breakPt0) + _TheWall.GeoPts.FPLinesExt.X - breakPt1;
						else if(_TheWall.GeoPts.FPLinesExt.X > breakPt0)
							len = breakPt0 - (_TheWall.GeoPts.CalcReinEndBottom.X + _height * Math.Tan(_TheWall.Geometry.Batter)) + (_TheWall.GeoPts.FPLinesExt.X - breakPt0);
						else
							len = breakPt0 - (_TheWall.GeoPts.CalcReinEndBottom.X + _height * Math.Tan(_TheWall.Geometry.Batter));
					}
					else
					{
						len = _TheWall.GeoPts.FPLinesExt.X - breakPt0;
					}
				}
			} // external
			else
			{
				// Internal wedges use FPLinesInt, with the slope run counted only for a positive
				// slope angle.
				if(_TheWall.Geometry.SlopeAngle > 0 && _TheWall.GeoPts.FPLinesInt.X > breakPt1)
					len = breakPt0 + (_TheWall.GeoPts.SlopeOff.X - _TheWall.GeoPts.SlopeToe.X) + _TheWall.GeoPts.FPLinesInt.X - breakPt1;
				else if(_TheWall.GeoPts.FPLinesInt.X > breakPt0)
					len = breakPt0 - _TheWall.GeoPts.GradeZeroPt.X + (_TheWall.GeoPts.FPLinesInt.X - breakPt0);
				else
					len = breakPt0 - _TheWall.GeoPts.GradeZeroPt.X;
			} // internal
			return len;
		}
		
		/// <summary>
		/// Live-load resultant as covered length times LiveLoad. Example (non-gravity, FP X 15,
		/// LLOffset 3, SlopeOffLLW 20, reinforcement end 5, zero batter): 20 &gt; 15 and 3 &lt; 5,
		/// so (15 - 5) * LiveLoad.
		/// </summary>
		private double CalcLiveLoad(bool vext, double breakPt0, double breakPt1, double rho)
		{
			// The first else pairs with _gravity; the vertical-plane else pairs with vext, so it
			// serves internal wedges and uses FPLinesInt.
			if(vext)
			if(_gravity)
			{
				return CalcSurchargeLength(vext, _TheWall.GeoPts.LLOffset.X, _TheWall.GeoPts.SlopeOffLLW.X, breakPt0, breakPt1, rho) * _TheWall.Geometry.LiveLoad;
			}
			else
			{
				// There is no load when the strip ends before the reinforcement end, starts behind
				// the plane, or the plane lies in front of the reinforcement end.
				if(_TheWall.GeoPts.SlopeOffLLW.X < _TheWall.GeoPts.ReinEndBottom.X || _TheWall.GeoPts.LLOffset.X > _TheWall.GeoPts.FPLinesExt.X || _TheWall.GeoPts.FPLinesExt.X < _TheWall.GeoPts.ReinEndBottom.X)
				{	
					return 0;
				}
				else if(_TheWall.GeoPts.SlopeOffLLW.X > _TheWall.GeoPts.FPLinesExt.X)
				{
					if(_TheWall.GeoPts.LLOffset.X < _TheWall.GeoPts.ReinEndBottom.X)
						return (_TheWall.GeoPts.FPLinesExt.X - (_TheWall.GeoPts.CalcReinEndBottom.X + _height * _TheWall.Geometry.Batter)) * _TheWall.Geometry.LiveLoad;
					else
						return (_TheWall.GeoPts.FPLinesExt.X - _TheWall.GeoPts.LLOffset.X) * _TheWall.Geometry.LiveLoad;
				
				}
				else // _TheWall.GeoPts.SlopeOffLLW.X < _TheWall.GeoPts.FPLinesExt.X
				{
					if(_TheWall.GeoPts.LLOffset.X < _TheWall.GeoPts.ReinEndTop.X)
						return (_TheWall.GeoPts.SlopeOffLLW.X - (_TheWall.GeoPts.CalcReinEndBottom.X + _height * _TheWall.Geometry.Batter)) * _TheWall.Geometry.LiveLoad;
					else
						return (_TheWall.GeoPts.SlopeOffLLW.X - _TheWall.GeoPts.LLOffset.X) * _TheWall.Geometry.LiveLoad;
				}		
			}
			else // vertical plane
			{
				// The internal strip is clipped at FPLinesInt, or counted in full when it ends
				// before it.
				if(_TheWall.GeoPts.LLOffset.X > _TheWall.GeoPts.FPLinesInt.X)
					return 0;
				else if(_TheWall.GeoPts.SlopeOffLLW.X > _TheWall.GeoPts.FPLinesInt.X)
					return (_TheWall.GeoPts.FPLinesInt.X - _TheWall.GeoPts.LLOffset.X) * _TheWall.Geometry.LiveLoad;
				else
					return (_TheWall.GeoPts.SlopeOffLLW.X - _TheWall.GeoPts.LLOffset.X) * _TheWall.Geometry.LiveLoad;
			}
		}
		
		/// <summary>
		/// Dead-load resultant with the same branch layout as CalcLiveLoad, using DLOffset,
		/// SlopeOffDLW and DeadLoad. Gravity external wedges sum the three zone lengths directly.
		/// </summary>
		private double CalcDeadLoad(bool vext, double breakPt0, double breakPt1, double rho)
		{
			double A;
			
			if(vext)
			if(_gravity)
			{
				A = CalcLenSurchargeOffset(vext, _TheWall.GeoPts.DLOffset.X, _TheWall.GeoPts.SlopeOffDLW.X - _TheWall.GeoPts.DLOffset.X, breakPt0, breakPt1, rho)
				+ CalcLenSurchargeSlope(vext, _TheWall.GeoPts.DLOffset.X, _TheWall.GeoPts.SlopeOffDLW.X - _TheWall.GeoPts.DLOffset.X, breakPt0, breakPt1, rho)
				+ CalcLenSurchargeTop(vext, _TheWall.GeoPts.DLOffset.X, _TheWall.GeoPts.SlopeOffDLW.X - _TheWall.GeoPts.DLOffset.X, breakPt0, breakPt1, rho);	
				return A * _TheWall.Geometry.DeadLoad;
			}
			else
			{
				// Unlike the live load, there is no test for the plane lying in front of the
				// reinforcement end.
				if(_TheWall.GeoPts.SlopeOffDLW.X < _TheWall.GeoPts.ReinEndBottom.X || _TheWall.GeoPts.DLOffset.X > _TheWall.GeoPts.FPLinesExt.X)
				{
					return 0;
				}
				else if(_TheWall.GeoPts.SlopeOffDLW.X > _TheWall.GeoPts.FPLinesExt.X)
				{
					// The strip start is raised to the reinforcement end shifted by height *
					// Batter when it begins in front of it.
					if(_TheWall.GeoPts.DLOffset.X < _TheWall.GeoPts.CalcReinEndBottom.X + _height * _TheWall.Geometry.Batter)
						return (_TheWall.GeoPts.FPLinesExt.X - (_TheWall.GeoPts.CalcReinEndBottom.X + _height * _TheWall.Geometry.Batter)) * _TheWall.Geometry.DeadLoad;
					else
						return (_TheWall.GeoPts.FPLinesExt.X-_TheWall.GeoPts.DLOffset.X) * _TheWall.Geometry.DeadLoad;
				}
				else // _TheWall.GeoPts.SlopeOffDLW.X < _TheWall.GeoPts.FPLinesExt.X
				{
					if(_TheWall.GeoPts.DLOffset.X < _TheWall.GeoPts.ReinEndTop.X)
						return (_TheWall.GeoPts.SlopeOffDLW.X-(_TheWall.GeoPts.CalcReinEndBottom.X + _height * _TheWall.Geometry.Batter)) * _TheWall.Geometry.DeadLoad;
					else 
						return (_TheWall.GeoPts.SlopeOffDLW.X - _TheWall.GeoPts.DLOffset.X) * _TheWall.Geometry.DeadLoad;
				}		
			}
			else // vertical plane
			{
				// Internal strip clipped at FPLinesInt, or counted in full.
				if(_TheWall.GeoPts.DLOffset.X > _TheWall.GeoPts.FPLinesInt.X)
					return 0;
				else if(_TheWall.GeoPts.SlopeOffDLW.X > _TheWall.GeoPts.FPLinesInt.X)
					return (_TheWall.GeoPts.FPLinesInt.X - _TheWall.GeoPts.DLOffset.X) * _TheWall.Geometry.DeadLoad;
				else
					return (_TheWall.GeoPts.SlopeOffDLW.X - _TheWall.GeoPts.DLOffset.X) * _TheWall.Geometry.DeadLoad;
			}
		}
		
		/// <summary>
		/// Second live-load resultant, same layout as CalcLiveLoad but using LL2Offset,
		/// SlopeOffLL2W and LiveLoad2.
		/// </summary>
		private double CalcLiveLoad2(bool vext, double breakPt0, double breakPt1, double rho)
		{
			if(vext)
			if(_gravity)
			{
				double A = CalcLenSurchargeOffset(vext, _TheWall.GeoPts.LL2Offset.X, _TheWall.GeoPts.SlopeOffLL2W.X - _TheWall.GeoPts.LL2Offset.X, breakPt0, breakPt1, rho)
				+ CalcLenSurchargeSlope(vext, _TheWall.GeoPts.LL2Offset.X, _TheWall.GeoPts.SlopeOffLL2W.X - _TheWall.GeoPts.LL2Offset.X, breakPt0, breakPt1, rho)
				+ CalcLenSurchargeTop(vext, _TheWall.GeoPts.LL2Offset.X, _TheWall.GeoPts.SlopeOffLL2W.X - _TheWall.GeoPts.LL2Offset.X, breakPt0, breakPt1, rho);	
				
				return A * _TheWall.Geometry.LiveLoad2;
			}
			else
			{
				// No load when the strip ends before ReinEndBottom or starts behind the plane.
				if(_TheWall.GeoPts.SlopeOffLL2W.X < _TheWall.GeoPts.ReinEndBottom.X || _TheWall.GeoPts.LL2Offset.X > _TheWall.GeoPts.FPLinesExt.X)
				{
					return 0;
				}
				else if(_TheWall.GeoPts.SlopeOffLL2W.X > _TheWall.GeoPts.FPLinesExt.X)
				{
					if(_TheWall.GeoPts.LL2Offset.X < _TheWall.GeoPts.ReinEndBottom.X)
						return (_TheWall.GeoPts.FPLinesExt.X - (_TheWall.GeoPts.CalcReinEndBottom.X + _height * _TheWall.Geometry.Batter)) * _TheWall.Geometry.LiveLoad2;
					else	
						return (_TheWall.GeoPts.FPLinesExt.X - _TheWall.GeoPts.LL2Offset.X) * _TheWall.Geometry.LiveLoad2;
				
				}
				else // _TheWall.GeoPts.SlopeOffLL2W.X < _TheWall.GeoPts.FPLinesExt.X
				{
					if(_TheWall.GeoPts.LL2Offset.X < _TheWall.GeoPts.ReinEndBottom.X)
						return (_TheWall.GeoPts.SlopeOffLL2W.X - (_TheWall.GeoPts.CalcReinEndBottom.X + _height * _TheWall.Geometry.Batter)) * _TheWall.Geometry.LiveLoad2;
					else	
						return (_TheWall.GeoPts.SlopeOffLL2W.X - _TheWall.GeoPts.LL2Offset.X) * _TheWall.Geometry.LiveLoad2;
				}		
			}
			else // vertical plane
			{
				// Internal strip clipped at FPLinesInt, or counted in full.
				if(_TheWall.GeoPts.LL2Offset.X > _TheWall.GeoPts.FPLinesInt.X)
					return 0;
				else if(_TheWall.GeoPts.SlopeOffLL2W.X > _TheWall.GeoPts.FPLinesInt.X)
					return (_TheWall.GeoPts.FPLinesInt.X - _TheWall.GeoPts.LL2Offset.X) * _TheWall.Geometry.LiveLoad2;
				else
					return (_TheWall.GeoPts.SlopeOffLL2W.X - _TheWall.GeoPts.LL2Offset.X) * _TheWall.Geometry.LiveLoad2;
			}
		}
		
		/// <summary>
		/// Sums two strips loaded at MNDotLoad: MNDotOffset to SlopeOffMNDotW and MNDotOffset2 to
		/// SlopeOffMNDotW2. Gravity external wedges use zone lengths for the first strip only.
		/// </summary>
		private double CalcMNDotLoad(bool vext, double breakPt0, double breakPt1, double rho)
		{
			double A, B;
			
			// Same else pairing as the other load methods: the vertical-plane branch serves
			// internal wedges.
			if(vext)					// external
			if(_gravity)				// gravity true
			{							// calc total surcharge lenght
				A = CalcLenSurchargeOffset(vext, _TheWall.GeoPts.MNDotOffset.X, _TheWall.GeoPts.SlopeOffMNDotW.X - _TheWall.GeoPts.MNDotOffset.X, breakPt0, breakPt1, rho)
				+ 	CalcLenSurchargeSlope(vext, _TheWall.GeoPts.MNDotOffset.X, _TheWall.GeoPts.SlopeOffMNDotW.X - _TheWall.GeoPts.MNDotOffset.X, breakPt0, breakPt1, rho)
				+ 	CalcLenSurchargeTop(vext, _TheWall.GeoPts.MNDotOffset.X, _TheWall.GeoPts.SlopeOffMNDotW.X - _TheWall.GeoPts.MNDotOffset.X, breakPt0, breakPt1, rho);	
				
				return A * _TheWall.Geometry.MNDotLoad;
			}
			else
			{
				B = 0.0;
				// No load when the first strip ends before the shifted reinforcement end or starts
				// behind the plane.
				if(_TheWall.GeoPts.SlopeOffMNDotW.X < _TheWall.GeoPts.CalcReinEndBottom.X + _height * _TheWall.Geometry.Batter || _TheWall.GeoPts.MNDotOffset.X > _TheWall.GeoPts.FPLinesExt.X) 
					return 0;
				else 
				{
					if(_TheWall.GeoPts.SlopeOffMNDotW.X > _TheWall.GeoPts.FPLinesExt.X)
					{ // slope off end of surcharge is greater than failue plane
						
						// 1) calc offset
						if(_TheWall.GeoPts.MNDotOffset.X < _TheWall.GeoPts.CalcReinEndBottom.X + _height * _TheWall.Geometry.Batter)
							B = (_TheWall.GeoPts.FPLinesExt.X - (_TheWall.GeoPts.CalcReinEndBottom.X + _height * _TheWall.Geometry.Batter)) * _TheWall.Geometry.MNDotLoad;
						else
							B = (_TheWall.GeoPts.FPLinesExt.X - _TheWall.GeoPts.MNDotOffset.X) * _TheWall.Geometry.MNDotLoad;
						
						// 2) calc other if any
						if(_TheWall.GeoPts.MNDotOffset2.X < _TheWall.GeoPts.FPLinesExt.X) // Just trap the cases that don't have a load 2
						if(_TheWall.GeoPts.SlopeOffMNDotW2.X > _TheWall.GeoPts.FPLinesExt.X)
						{
							// Reached only when the second strip starts in front of the plane and
							// ends behind it; it is clipped the same way as the first.
							if(_TheWall.GeoPts.MNDotOffset2.X < _TheWall.GeoPts.CalcReinEndBottom.X + _height * _TheWall.Geometry.Batter)
								B = B + (_TheWall.GeoPts.FPLinesExt.X - (_TheWall.GeoPts.CalcReinEndBottom.X + _height * _TheWall.Geometry.Batter)) * _TheWall.Geometry.MNDotLoad;
							else
								B = B + ( _TheWall.GeoPts.FPLinesExt.X - _TheWall.GeoPts.MNDotOffset2.X) * _TheWall.Geometry.MNDotLoad;
						}
					}
					else // top of surcharge area is less than failure plane
					{
						// surcharged area is outside of wall cap length
						if(_TheWall.GeoPts.MNDotOffset.X < _TheWall.GeoPts.ReinEndTop.X)
							B = (_TheWall.GeoPts.SlopeOffMNDotW.X - (_TheWall.GeoPts.CalcReinEndBottom.X + _height * _TheWall.Geometry.Batter)) * _TheWall.Geometry.MNDotLoad;
						else
							B = _TheWall.Geometry.MNDotWidth * _TheWall.Geometry.MNDotLoad;
					
						// if second area and top is greater than FP. 
						if(_TheWall.GeoPts.MNDotOffset2.X > 0)
						{
							// The second strip is added whenever its offset is positive and is
							// measured up to the failure plane.
							if(_TheWall.GeoPts.MNDotOffset2.X < _TheWall.GeoPts.ReinEndTop.X)
								B = B + (_TheWall.GeoPts.FPLinesExt.X - ( _TheWall.GeoPts.CalcReinEndBottom.X + _height * _TheWall.Geometry.Batter)) * _TheWall.Geometry.MNDotLoad;
							else
								B = B + (_TheWall.GeoPts.FPLinesExt.X - _TheWall.GeoPts.MNDotOffset2.X) * _TheWall.Geometry.MNDotLoad;
						}
					}
					return B;
				}
			}
			else // vertical plane
			{
				B = 0.0;
				// Each strip adds 0 if it starts behind FPLinesInt, is clipped at FPLinesInt if it
				// crosses, and otherwise counts its full width. Example: FP 10, strip 1 from 2 to
				// 6 (width 4) and strip 2 from 8 to 14 give 4q + 2q = 6q.
				if(_TheWall.GeoPts.MNDotOffset.X > _TheWall.GeoPts.FPLinesInt.X)
					B = 0;
				else if(_TheWall.GeoPts.SlopeOffMNDotW.X > _TheWall.GeoPts.FPLinesInt.X)
					B = (_TheWall.GeoPts.FPLinesInt.X - _TheWall.GeoPts.MNDotOffset.X) * _TheWall.Geometry.MNDotLoad;
				else
					B = _TheWall.Geometry.MNDotWidth * _TheWall.Geometry.MNDotLoad;
				
				if(_TheWall.GeoPts.MNDotOffset2.X > _TheWall.GeoPts.FPLinesInt.X)
					B += 0;
				else if(_TheWall.GeoPts.SlopeOffMNDotW2.X > _TheWall.GeoPts.FPLinesInt.X)
					B += (_TheWall.GeoPts.FPLinesInt.X - _TheWall.GeoPts.MNDotOffset2.X) * _TheWall.Geometry.MNDotLoad;
				else
					B += _TheWall.Geometry.MNDotWidth2 * _TheWall.Geometry.MNDotLoad;
				
				return B;
			}
		}
		
		/// <summary>
		/// Wedge force P = W sin(rho - phi) / sin(pi - alpha - rho + phi + delta). Ka is P divided
		/// by 0.5 * (W/Area) * H². Example: W 4200, Area 40, H 10, rho 55°, phi 30°, delta 0, alpha
		/// 90° gives 1775 / 0.9063 = 1958.6, and Ka = 1958.6 / 5250 = 0.373.
		/// </summary>
		private void CalcP()
		{
			double Paeend2 = 0.0;
			
			double Paq 		= V   + V2 + D + M_ext;
			double term1 = W * Math.Sin(_rho-FPhi);
			double term2 = Math.Sin(Num.Pi-_FAlpha-_rho+FPhi+FDelta);
			
			FKa = term1 / term2 / (0.5 * W / Area * Util.Square(_height));
			
			double x = 0.0;
			if(GlobalVar.Gravity) 	x = _TheWall.GeoPts.BottomBack.X; 
			else				x = _TheWall.GeoPts.CalcReinEndBottom.X;
				// Multiplying back gives FPa equal to the wedge force P itself, with W/Area acting
				// as the effective unit weight.
				FPa = 0.5 * W / Area * Util.Square(_height) * FKa; // capital Pa
				
				// Each surcharge resultant becomes a uniform pressure (resultant / length) times
				// Ka times H. Example: V 2000 over length 10 with Ka 0.373 and H 10 gives 746. The
				// external flag comes from the base's FZoneInternal.
				FPaS = V / CalcLength(!FZoneInternal, breakPt0X.X, breakPt1X.X, _rho) * FKa * _height;
				FPaS2 = V2 / CalcLength(!FZoneInternal, breakPt0X.X, breakPt1X.X, _rho) * FKa * _height;
				FPaSMNDot = M_ext / CalcLength(!FZoneInternal, breakPt0X.X, breakPt1X.X, _rho) * FKa * _height;
				FPaSD = D / CalcLength(!FZoneInternal, breakPt0X.X, breakPt1X.X, _rho) * FKa * _height;

				FBousq = Paeend2 * FKa;
				
				// Cohesion reduction C * sqrt(Ka) * H.
				FPaC = FCoh * Math.Sqrt(FKa) * _height;


				// The net total is clamped at 0. When clamped, FPaC is reset to the sum of the
				// components so the printed net is also 0. Example: components 900 and cohesion
				// 1000 give FPaT 0 and FPaC 900.
				if(FPa + FPaS + FPaS2 + FPaSMNDot + FPaSD + FBousq - FPaC < 0)
					FPaT = 0;
				else
					FPaT = FPa + FPaS + FPaS2 + FPaSMNDot + FPaSD + FBousq - FPaC;
	
				// if T < 0, then there is no cohesion pressure since C = 0
				if(FPaT <= 0)
					FPaC = FPa + FPaS + FPaS2 + FPaSMNDot + FPaSD + FBousq;
		
			// save output for cal pg
			if(!_TheWall.Seismic.SeismicOn)
			{
				// Gravity and internal wedges print BottomBack as the base; the others print
				// CalcReinEndBottom.
				string val = "";
			
				if(_gravity || FZoneInternal)
					val = _TheWall.GeoPts.BottomBack.X.ToString("F2");
				else
					val = _TheWall.GeoPts.CalcReinEndBottom.X.ToString("F2");
				
				string _str = "";
				
				if(FZoneInternal)
					_str = " Internal ";
				else
					_str = " External ";
				
				// The header is written once, for the first wedge of a series.
				if(n==0) // start of static wedge
				{
					string headerFlag = Environment.NewLine + "Static: Design Height = " + _height.ToString("F2") + ",  Base = " + val + ", + " + _str + Environment.NewLine +
					string.Format("{0,5}","i") + string.Format("{0,10:#0.00#}","Angle") + string.Format("{0,10:#0.00#}","Weight") + 
					string.Format("{0,10:#0.00#}","Height") + string.Format("{0,10:#0.00#}","Pa") + string.Format("{0,10:#0.00#}","Paq")
					+ string.Format("{0,10:#0.00#}","PaqMNDot") + string.Format("{0,10:#0.00#}","Paqd") + string.Format("{0,10:#0.00#}","Pabous")
					+ string.Format("{0,10:#0.00#}","Pac") + string.Format("{0,10:#0.00#}","Pa Total") + string.Format("{0,10:#0.00#}","Ka")
					+ Environment.NewLine;
					// Output is written only when a writer is open and the section has TrialWdge
					// set.
					if(GlobalVar.sw!=null&& _Section.TrialWdge==true)
						GlobalVar.sw.Write(headerFlag);
				}
				
				// The Paq column shows FPaS; FPaS2 has no column of its own but is included in the
				// total.
				string wedge = string.Format("{0,5:#0}", n) + string.Format("{0,10:#0.00#}", Util.Degrees(_rho)) + string.Format("{0,10:#0.00#}", W) 
					+ string.Format("{0,10:#0.00#}", _height) + string.Format("{0,10:#0.00#}", FPa) + string.Format("{0,10:#0.00#}", FPaS)
					+ string.Format("{0,10:#0.00#}", FPaSMNDot) + string.Format("{0,10:#0.00#}", FPaSD) + string.Format("{0,10:#0.00#}", FBousq)
					+ string.Format("{0,10:#0.00#}", -FPaC) + string.Format("{0,10:#0.00#}", FPa + FPaS + FPaS2 + FPaSMNDot + FPaSD + FBousq - FPaC)
					+ string.Format("{0,10:#0.00#}", FKa) + Environment.NewLine; 
				if(GlobalVar.sw != null && _Section.TrialWdge == true)
				{
					GlobalVar.sw.Write(wedge);
				}
			}
			else if(_TheWall.Seismic.SeismicOn)
			{
				// Seismic inclination angle atan(kh / (1 - kv)). Example: kh 0.2, kv 0 gives 0.197
				// rad, or 11.31°.
				double dltae = Math.Atan(_TheWall.Seismic.fKh / (1 - _TheWall.Seismic.fKv));
				if(n==0)
				{
					string headerFlag = Environment.NewLine + "Seismic " + Environment.NewLine +
					string.Format("{0,5}","i") + string.Format("{0,8}","Angle") + string.Format("{0,8}","Weight") + 
					string.Format("{0,8}","Height") + string.Format("{0,8}","E") + string.Format("{0,8}","FPae")
					+ string.Format("{0,8}","FKae") + Environment.NewLine;
					if(GlobalVar.sw != null && _Section.TrialWdge == true)
					GlobalVar.sw.Write(headerFlag);
				}
					// Adds the seismic angle to rho - phi in the wedge equation. Example: W 4200,
					// kv 0, angle 11.31°, rho 55°, phi 30°, FGamma 120, H 10 gives adkq 0.653,
					// FPae about 2799, FKae about 0.467.
					double  adkq = Math.Sin(_rho-FPhi+dltae) / Math.Sin(Num.Pi-_FAlpha-_rho+FPhi+FDelta);
					FPae = W * (1 - _TheWall.Seismic.fKv) / Math.Cos(dltae) * adkq;
					FKae = 2 * FPae / (FGamma * _height * _height);
				
					// The cohesion term still uses the static FKa computed above.
					FPaC = FCoh * Math.Sqrt(FKa) * _height;
					if(FPa + FPaS + FPaS2 + FPaSMNDot + FPaSD + FBousq - FPaC < 0) 
						FPaT = 0;
					else 
						FPaT = FPa + FPaS + FPaS2 + FPaSMNDot + FPaSD + FBousq - FPaC;
				
					if(FPaT <= 0) FPaC = FPa + FPaS + FPaS2 + FPaSMNDot + FPaSD + FBousq;	// FPaT will be 0 in this case
				
				// The E column prints the seismic angle in degrees.
				string wedge = string.Format("{0,5:#0}", n) + string.Format("{0,8:#0.00}", Util.Degrees(_rho)) + string.Format("{0,8:#0.000}", W) 
					+ string.Format("{0,8:#0.00}", _height) + string.Format("{0,8:#0.000}", Util.Degrees(dltae)) + string.Format("{0,8:#0.000}", FPae)
					+ string.Format("{0,8:#0.000}", FKae) + Environment.NewLine; 
				
				
				if(GlobalVar.sw != null && _Section.TrialWdge == true)
					GlobalVar.sw.Write(wedge); //last thing
				
				// Incremented only in the seismic branch, after its row is written.
				n++; // Wedge index
			}
		}
	}
}

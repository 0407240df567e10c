using System;
using System.Collections.Generic;
using System.Linq;
using MyUtilities;

namespace Analysis
{
    /// <summary>
    /// Inherits the AASHTO96 calculation pipeline and overrides the summing, checking, confinement
    /// and tension steps; the remaining overrides only pass through to the base class.
    /// </summary>
    public class AASHTOLRFD : AASHTO96
    {
	    /// <summary>
	    /// InternalEP is replaced after the base constructor has run, with a new cEarthPressure
	    /// built from the section and its wall with a false flag, so every internal pressure value
	    /// read below comes from this instance.
	    /// </summary>
	    public AASHTOLRFD(cSection vsection): base(vsection)
    	{
	    	_structure.InternalEP = new cEarthPressure(vsection, vsection.TheWall, false);
    	}
        //Call this version to get all the results
    	public override bool Calculate(TCalcMode calcmode, ref List<cReinforcing> _reinforcing)
        {
		    return base.Calculate(calcmode, ref _reinforcing);
        }
    	/// <summary>
    	/// CalcGeometry, SetFaceAngle and the other overrides that only call base keep the AASHTO96
    	/// behaviour unchanged.
    	/// </summary>
    	public override void CalcGeometry(double localht, double lngth)
    	{
	    	base.CalcGeometry(localht, lngth);
    	}

    	public override double SetFaceAngle(string vmethod, bool vlvlpad)
    	{
	        return base.SetFaceAngle(vmethod, vlvlpad);
    	}
    	
    	/// <summary>
    	/// Copies soil strength into both earth pressure objects, sets their slope and interface
    	/// angles, then has each compute its pressures at localht. ResultAngle, FKa, FRho and the
    	/// thrust fields set here are read later by GetNormal, CalcSlidingRein, CalcGridPressure,
    	/// GetConfinement and CalcPullout, so this must run before them.
    	/// </summary>
    	public override void CalcEarthForces(double localht)
    	
    	{
	        // Phi, Coh and Gamma go into the F-prefixed fields that each pressure object computes
	        // from; angles are used with Math.Tan throughout, so Phi is in radians.
	        _structure.ExternalEP.FPhi = _structure.ExternalSoil.Phi;
	        _structure.ExternalEP.FCoh = _structure.ExternalSoil.Coh;
	        _structure.ExternalEP.FGamma = _structure.ExternalSoil.Gamma;
	        _structure.InternalEP.FPhi = _structure.InternalSoil.Phi;
	        _structure.InternalEP.FCoh = _structure.InternalSoil.Coh;
	        _structure.InternalEP.FGamma = _structure.InternalSoil.Gamma;
	        _structure.ExternalEP.FSlopeAngle = _structure.Geometry.SlopeAngle;
	        // The test is for an exact zero, so any nonzero slope angle takes the else branch; on
	        // a level top both objects get no slope and no interface angle.
	        if (_structure.Geometry.SlopeAngle == 0.0)
	        {
	            _structure.InternalEP.FDelta = 0;
	            _structure.ExternalEP.FDelta = 0;
	            _structure.InternalEP.FSlopeAngle = 0;
	            _structure.ExternalEP.FSlopeAngle = 0;
	        }
	        else
	        {
	            _structure.InternalEP.FSlopeAngle = 0;
	            _structure.InternalEP.FDelta = _structure.InternalEP.FSlopeAngle;
	            if (_structure.GeoPts.SlopeOff.X < 2 * _structure.GeoPts.CalcSlopeInt.Y)
	                _structure.ExternalEP.FSlopeAngle = Math.Atan((_structure.GeoPts.SlopeOff.Y - _structure.GeoPts.CalcSlopeInt.Y) / (2 * _structure.GeoPts.CalcSlopeInt.Y - _structure.GeoPts.CalcSlopeInt.X));
	            else
	                _structure.ExternalEP.FSlopeAngle = _structure.Geometry.SlopeAngle;
	            // The external interface angle follows whichever slope angle was chosen just
	            // above.
	            _structure.ExternalEP.FDelta = _structure.ExternalEP.FSlopeAngle;
	        }
	        // ResultAngle is FDelta less the face angle, floored at zero. For example, FDelta 0.30
	        // rad and FFaceAngle 0.10 rad give 0.20, and a face angle larger than FDelta gives 0.
	        // GetNormal and CalcSlidingRein split the external thrusts with its sine and cosine.
	        if (_structure.ExternalEP.FDelta - _structure.ExternalEP.FFaceAngle > 0.0)
	            _structure.ExternalEP.ResultAngle = _structure.ExternalEP.FDelta - _structure.ExternalEP.FFaceAngle;
	        else
	            _structure.ExternalEP.ResultAngle = 0;
	        // The Boussinesq result is rebuilt at DesignHt on every call, or cleared when the
	        // option is off, so no result from an earlier call is kept.
	        if (_Bousinesq)
	            GlobalVar.Results.bous = new cBousinesq(_Section, _Section.TheWall, _structure.Geometry.DesignHt);
	        else
	            GlobalVar.Results.bous = null;
	        // Both pressure objects compute only after every input above has been set; moving
	        // these calls earlier would compute with the previous angles.
	        _structure.ExternalEP.CalcEarthPressure(localht);
	        _structure.InternalEP.CalcEarthPressure(localht);
	        // Failure plane lines are located only when DesignHt is within 0.1 of Ht. The unbraced
	        // else below pairs with the Gravity test. Gravity walls use FRho_S when seismic is on,
	        // and otherwise use FRho only when it is positive; other walls always use FRho.
	        if (Math.Abs(_structure.Geometry.DesignHt - _structure.Geometry.Ht) < 0.1)
	            if (GlobalVar.Gravity)
	            {
	                if (_structure.Seismic.SeismicOn)
	                    _structure.GeoPts.FPLinesExt = _structure.ExternalEP.FindSlopeIntercept(_structure, _structure.ExternalEP.FRho_S);
	                else if (_structure.ExternalEP.FRho > 0.0)
	                    _structure.GeoPts.FPLinesExt = _structure.ExternalEP.FindSlopeIntercept(_structure, _structure.ExternalEP.FRho);
	            }
	            else
	            {
	                _structure.GeoPts.FPLinesExt = _structure.ExternalEP.FindSlopeIntercept(_structure, _structure.ExternalEP.FRho);
	            }
    	}

	    /// <summary>
	    /// SetSlidingLength calls CalcWeights, CalcVerticals, CalcHorizontals and CalcLengths in
	    /// this order before SumForces, which reads the Vert and Horiz arrays.
	    /// </summary>
	    public override void CalcWeights()
	    {
		    base.CalcWeights();
    	}
	    public override void CalcVerticals()
    	{
		    base.CalcVerticals();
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

    	/// <summary>
    	/// After the base sums, builds factored vertical totals and driving horizontal totals for
    	/// each load case. The factor array index picks the case: 0 and 1 for Strength I, 2 and 3
    	/// for Strength IE, and 4 for Service I. Seismic entries 12 to 15 and 17 are added at face
    	/// value.
    	/// </summary>
    	public override void SumForces()
    	{
    		base.SumForces();
		    // # Sum of the vertical forces (w / soil over Re)
		    // # Strength I - uplift (stabilizing) modifier is always HDI_P_U = 1.0
		    GlobalVar.Results.SumVLRFD_S1a = GlobalVar.Results.Vert[0] * _structure.Factors.Gd_EV[1] + GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[1] + GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[1] + GlobalVar.Results.Vert[3] * _structure.Factors.Gd_EV[1] + GlobalVar.Results.Vert[4] * _structure.Factors.Gd_EV[1] + GlobalVar.Results.Vert[5] * _structure.Factors.Gd_EV[1] + GlobalVar.Results.Vert[6] * _structure.Factors.Gd_EV[1];
		    // Example: Vert[0] = 1000 with Gd_EV[1] = 1.0 adds 1000 here, while the same weight
		    // with Gd_EV[0] = 1.35 adds 1350 to S1b.
		    GlobalVar.Results.SumVLRFD_S1a = GlobalVar.Results.SumVLRFD_S1a + GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[1] + GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[0] + GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[0] + GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[0] + GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[0] + GlobalVar.Results.Vert[20] * _structure.Factors.Gd_EV[0];
		    // The driving sum counts only Horiz entries 9, 10, 11, 19 and 20; entries 0 to 8 do
		    // not enter it.
		    GlobalVar.Results.SumForcesDrLRFD_S1a = GlobalVar.Results.Horiz[9] * _structure.Factors.Gd_EH[0] + GlobalVar.Results.Horiz[10] * _structure.Factors.Gd_LL[0] + GlobalVar.Results.Horiz[11] * _structure.Factors.Gd_ES[0] + GlobalVar.Results.Horiz[19] * _structure.Factors.Gd_EV[0] + GlobalVar.Results.Horiz[20] * _structure.Factors.Gd_EV[0];
		    //# Strength I - down (destabilizing) modifier for vertical is always HDI_P_D = 1.0
		    GlobalVar.Results.SumVLRFD_S1b = GlobalVar.Results.Vert[0] * _structure.Factors.Gd_EV[0] + GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[0] + GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[0] + GlobalVar.Results.Vert[3] * _structure.Factors.Gd_EV[0] + GlobalVar.Results.Vert[4] * _structure.Factors.Gd_EV[0] + GlobalVar.Results.Vert[5] * _structure.Factors.Gd_EV[0] + GlobalVar.Results.Vert[6] * _structure.Factors.Gd_EV[0];
		    // NHIDesign decides whether Vert[7] takes the EV factor or the LL factor. The same
		    // switch appears in SumMoments, in both CalcGridPressure overloads and in the seismic
		    // sums below.
		    if (GlobalVar.Preferences.NHIDesign)
		        GlobalVar.Results.SumVLRFD_S1b = GlobalVar.Results.SumVLRFD_S1b + GlobalVar.Results.Vert[7] * _structure.Factors.Gd_EV[0];
		    else
		        GlobalVar.Results.SumVLRFD_S1b = GlobalVar.Results.SumVLRFD_S1b + GlobalVar.Results.Vert[7] * _structure.Factors.Gd_LL[0];
		    GlobalVar.Results.SumVLRFD_S1b = GlobalVar.Results.SumVLRFD_S1b + GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[0] + GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[0] + GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[0] + GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[0] + GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[0] + GlobalVar.Results.Vert[20] * _structure.Factors.Gd_EV[0];
		    GlobalVar.Results.SumForcesDrLRFD_S1b = GlobalVar.Results.Horiz[9] * _structure.Factors.Gd_EH[0] + GlobalVar.Results.Horiz[10] * _structure.Factors.Gd_LL[0] + GlobalVar.Results.Horiz[11] * _structure.Factors.Gd_ES[0] + GlobalVar.Results.Horiz[19] * _structure.Factors.Gd_EV[0] + GlobalVar.Results.Horiz[20] * _structure.Factors.Gd_EV[0];


		    //# Strength IE
    		GlobalVar.Results.SumVsLRFD_S1a = GlobalVar.Results.Vert[0] * _structure.Factors.Gd_EV[3] + GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[3] + GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[3] + GlobalVar.Results.Vert[3] * _structure.Factors.Gd_EV[3] + GlobalVar.Results.Vert[4] * _structure.Factors.Gd_EV[3] + GlobalVar.Results.Vert[5] * _structure.Factors.Gd_EV[3] + GlobalVar.Results.Vert[6] * _structure.Factors.Gd_EV[3];
		    // Entries 12 to 15 and 17 are added unfactored and Vert[16] takes Gd_EH[2]. Vert[19]
		    // and Vert[20] keep the static Gd_EV[0] factor even in this seismic case.
		    GlobalVar.Results.SumVsLRFD_S1a = GlobalVar.Results.SumVsLRFD_S1a + GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[3] + GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[2] + GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[2] + GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[2] + GlobalVar.Results.Vert[12] + GlobalVar.Results.Vert[13] + GlobalVar.Results.Vert[14] + GlobalVar.Results.Vert[15] + GlobalVar.Results.Vert[16] * _structure.Factors.Gd_EH[2] + GlobalVar.Results.Vert[17] + GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[0] + GlobalVar.Results.Vert[20] * _structure.Factors.Gd_EV[0];
		    // CalcSliding divides the seismic resistance by this driving total.
		    GlobalVar.Results.SumForcesDrSLRFD_S1a = GlobalVar.Results.Horiz[9] * _structure.Factors.Gd_EH[2] + GlobalVar.Results.Horiz[10] * _structure.Factors.Gd_LL[2] + GlobalVar.Results.Horiz[11] * _structure.Factors.Gd_ES[2] + GlobalVar.Results.Horiz[12] + GlobalVar.Results.Horiz[13] + GlobalVar.Results.Horiz[14] + GlobalVar.Results.Horiz[15] + GlobalVar.Results.Horiz[16] * _structure.Factors.Gd_EH[2] + GlobalVar.Results.Horiz[19] * _structure.Factors.Gd_EV[0] + GlobalVar.Results.Horiz[20] * _structure.Factors.Gd_EV[0];
		    GlobalVar.Results.SumVsLRFD_S1b = GlobalVar.Results.Vert[0] * _structure.Factors.Gd_EV[2] + GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[2] + GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[2] + GlobalVar.Results.Vert[3] * _structure.Factors.Gd_EV[2] + GlobalVar.Results.Vert[4] * _structure.Factors.Gd_EV[2] + GlobalVar.Results.Vert[5] * _structure.Factors.Gd_EV[2] + GlobalVar.Results.Vert[6] * _structure.Factors.Gd_EV[2];
		    if (GlobalVar.Preferences.NHIDesign)
		        GlobalVar.Results.SumVsLRFD_S1b = GlobalVar.Results.SumVsLRFD_S1b + GlobalVar.Results.Vert[7] * _structure.Factors.Gd_EV[2];
		    else
		        GlobalVar.Results.SumVsLRFD_S1b = GlobalVar.Results.SumVsLRFD_S1b + GlobalVar.Results.Vert[7] * _structure.Factors.Gd_LL[2];
		    // The b case leaves entries 12 to 15 and 17 out of the vertical sum and keeps only
		    // Vert[16] of the seismic entries.
		    GlobalVar.Results.SumVsLRFD_S1b = GlobalVar.Results.SumVsLRFD_S1b + GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[2] + GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[2] + GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[2] + GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[2] + GlobalVar.Results.Vert[16] * _structure.Factors.Gd_EH[2] + GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[0] + GlobalVar.Results.Vert[20] * _structure.Factors.Gd_EV[0];
		    GlobalVar.Results.SumForcesDrSLRFD_S1b = GlobalVar.Results.Horiz[9] * _structure.Factors.Gd_EH[2] + GlobalVar.Results.Horiz[10] * _structure.Factors.Gd_LL[2] + GlobalVar.Results.Horiz[11] * _structure.Factors.Gd_ES[2] + GlobalVar.Results.Horiz[12] + GlobalVar.Results.Horiz[13] + GlobalVar.Results.Horiz[14] + GlobalVar.Results.Horiz[15] + GlobalVar.Results.Horiz[16] * _structure.Factors.Gd_EH[2] + GlobalVar.Results.Horiz[19] * _structure.Factors.Gd_EV[0] + GlobalVar.Results.Horiz[20] * _structure.Factors.Gd_EV[0];

		
		    // # Service I down
		    GlobalVar.Results.SumVLRFD_Service = GlobalVar.Results.Vert[0] * _structure.Factors.Gd_EV[4] + GlobalVar.Results.Vert[1] * _structure.Factors.Gd_DC[4] + GlobalVar.Results.Vert[2] * _structure.Factors.Gd_EV[4] + GlobalVar.Results.Vert[3] * _structure.Factors.Gd_EV[4] + GlobalVar.Results.Vert[4] * _structure.Factors.Gd_EV[4] + GlobalVar.Results.Vert[5] * _structure.Factors.Gd_EV[4] + GlobalVar.Results.Vert[6] * _structure.Factors.Gd_EV[4];
		    GlobalVar.Results.SumVLRFD_Service = GlobalVar.Results.SumVLRFD_Service + GlobalVar.Results.Vert[7] * _structure.Factors.Gd_LL[4];
		    GlobalVar.Results.SumVLRFD_Service = GlobalVar.Results.SumVLRFD_Service + GlobalVar.Results.Vert[8] * _structure.Factors.Gd_ES[4] + GlobalVar.Results.Vert[9] * _structure.Factors.Gd_EH[4] + GlobalVar.Results.Vert[10] * _structure.Factors.Gd_LL[4] + GlobalVar.Results.Vert[11] * _structure.Factors.Gd_ES[4] + GlobalVar.Results.Vert[19] * _structure.Factors.Gd_EV[4] + GlobalVar.Results.Vert[20] * _structure.Factors.Gd_EV[4];
		    GlobalVar.Results.SumForcesDrLRFD_Service = GlobalVar.Results.Horiz[9] * _structure.Factors.Gd_EH[4] + GlobalVar.Results.Horiz[10] * _structure.Factors.Gd_LL[4] + GlobalVar.Results.Horiz[11] * _structure.Factors.Gd_ES[4] + GlobalVar.Results.Horiz[19] * _structure.Factors.Gd_EV[4] + GlobalVar.Results.Horiz[20] * _structure.Factors.Gd_EV[4];
     	}
    	//####################################################################################################
    	public override void SumMoments()
    	{
    		// After the base sums, forms factored resisting moments (Re, from MomY) and driving
    		// moments (Dr, from MomX) for each case. The factor indices are chosen as in
    		// SumForces.
    		base.SumMoments();
        //### Adjustments to the moments are included - same as forces
    		GlobalVar.Results.SumMomReLRFD_S1a = GlobalVar.Results.MomY[0] * _structure.Factors.Gd_EV[1] + GlobalVar.Results.MomY[1] * _structure.Factors.Gd_DC[1] + GlobalVar.Results.MomY[2] * _structure.Factors.Gd_EV[1];
    		GlobalVar.Results.SumMomReLRFD_S1a = GlobalVar.Results.SumMomReLRFD_S1a + GlobalVar.Results.MomY[3] * _structure.Factors.Gd_EV[1] + GlobalVar.Results.MomY[4] * _structure.Factors.Gd_EV[1] + GlobalVar.Results.MomY[5] * _structure.Factors.Gd_EV[1];
    		GlobalVar.Results.SumMomReLRFD_S1a = GlobalVar.Results.SumMomReLRFD_S1a + GlobalVar.Results.MomY[6] * _structure.Factors.Gd_EV[1] + GlobalVar.Results.MomY[8] * _structure.Factors.Gd_ES[1] + GlobalVar.Results.MomY[9] * _structure.Factors.Gd_EH[0] + GlobalVar.Results.MomY[10] * _structure.Factors.Gd_LL[0] + GlobalVar.Results.MomY[11] * _structure.Factors.Gd_ES[0] + GlobalVar.Results.MomY[19] * _structure.Factors.Gd_EV[0];
    		GlobalVar.Results.SumMomReLRFD_S1a = GlobalVar.Results.SumMomReLRFD_S1a + GlobalVar.Results.MomY[20] * _structure.Factors.Gd_EV[0];
    		// The static driving moment counts MomX 9, 10, 11 and 19. Example: MomX[9] = 300 with
    		// Gd_EH[0] = 1.5 contributes 450.
    		GlobalVar.Results.SumMomDrLRFD_S1a = GlobalVar.Results.MomX[9] * _structure.Factors.Gd_EH[0] + GlobalVar.Results.MomX[10] * _structure.Factors.Gd_LL[0] + GlobalVar.Results.MomX[11] * _structure.Factors.Gd_ES[0] + GlobalVar.Results.MomX[19] * _structure.Factors.Gd_EV[0];
    		//################################
    
    		GlobalVar.Results.SumMomReLRFD_S1b = GlobalVar.Results.MomY[0] * _structure.Factors.Gd_EV[0] + GlobalVar.Results.MomY[1] * _structure.Factors.Gd_DC[0] + GlobalVar.Results.MomY[2] * _structure.Factors.Gd_EV[0];
    		GlobalVar.Results.SumMomReLRFD_S1b = GlobalVar.Results.SumMomReLRFD_S1b + GlobalVar.Results.MomY[3] * _structure.Factors.Gd_EV[0] + GlobalVar.Results.MomY[4] * _structure.Factors.Gd_EV[0] + GlobalVar.Results.MomY[5] * _structure.Factors.Gd_EV[0];
    		GlobalVar.Results.SumMomReLRFD_S1b = GlobalVar.Results.SumMomReLRFD_S1b + GlobalVar.Results.MomY[6] * _structure.Factors.Gd_EV[0];
    		if (GlobalVar.Preferences.NHIDesign)
    			GlobalVar.Results.SumMomReLRFD_S1b = GlobalVar.Results.SumMomReLRFD_S1b + GlobalVar.Results.MomY[7] * _structure.Factors.Gd_EV[0];
    		else
    			GlobalVar.Results.SumMomReLRFD_S1b = GlobalVar.Results.SumMomReLRFD_S1b + GlobalVar.Results.MomY[7] * _structure.Factors.Gd_LL[0];
    		GlobalVar.Results.SumMomReLRFD_S1b = GlobalVar.Results.SumMomReLRFD_S1b + GlobalVar.Results.MomY[8] * _structure.Factors.Gd_ES[0] + GlobalVar.Results.MomY[9] * _structure.Factors.Gd_EH[0] + GlobalVar.Results.MomY[10] * _structure.Factors.Gd_LL[0] + GlobalVar.Results.MomY[11] * _structure.Factors.Gd_ES[0] + GlobalVar.Results.MomY[19] * _structure.Factors.Gd_EV[0];
    		GlobalVar.Results.SumMomReLRFD_S1b = GlobalVar.Results.SumMomReLRFD_S1b + GlobalVar.Results.MomY[20] * _structure.Factors.Gd_EV[0];
    		GlobalVar.Results.SumMomDrLRFD_S1b = GlobalVar.Results.MomX[9] * _structure.Factors.Gd_EH[0];
    		GlobalVar.Results.SumMomDrLRFD_S1b = GlobalVar.Results.SumMomDrLRFD_S1b + GlobalVar.Results.MomX[10] * _structure.Factors.Gd_LL[0];
    		GlobalVar.Results.SumMomDrLRFD_S1b = GlobalVar.Results.SumMomDrLRFD_S1b + GlobalVar.Results.MomX[11] * _structure.Factors.Gd_ES[0] + GlobalVar.Results.MomX[19] * _structure.Factors.Gd_EV[0];
    		// # Sum of seismic forces
    		GlobalVar.Results.SumMomReSLRFD_S1a = GlobalVar.Results.MomY[0] * _structure.Factors.Gd_EV[3] + GlobalVar.Results.MomY[1] * _structure.Factors.Gd_DC[3] + GlobalVar.Results.MomY[2] * _structure.Factors.Gd_EV[3];
    		GlobalVar.Results.SumMomReSLRFD_S1a = GlobalVar.Results.SumMomReSLRFD_S1a + GlobalVar.Results.MomY[3] * _structure.Factors.Gd_EV[3] + GlobalVar.Results.MomY[4] * _structure.Factors.Gd_EV[3] + GlobalVar.Results.MomY[5] * _structure.Factors.Gd_EV[3];
    		GlobalVar.Results.SumMomReSLRFD_S1a = GlobalVar.Results.SumMomReSLRFD_S1a + GlobalVar.Results.MomY[6] * _structure.Factors.Gd_EV[3] + GlobalVar.Results.MomY[8] * _structure.Factors.Gd_ES[3] + GlobalVar.Results.MomY[9] * _structure.Factors.Gd_EH[2] + GlobalVar.Results.MomY[10] * _structure.Factors.Gd_LL[2] + GlobalVar.Results.MomY[11] * _structure.Factors.Gd_ES[2] + GlobalVar.Results.MomY[16] * _structure.Factors.Gd_EH[2] + GlobalVar.Results.MomY[19] * _structure.Factors.Gd_EV[0];
    		GlobalVar.Results.SumMomReSLRFD_S1a = GlobalVar.Results.SumMomReSLRFD_S1a + GlobalVar.Results.MomY[20] * _structure.Factors.Gd_EV[0];
    		// The seismic driving moment adds MomX 12 to 17 unfactored on top of the factored
    		// static terms.
    		GlobalVar.Results.SumMomDrSLRFD_S1a = GlobalVar.Results.MomX[9] * _structure.Factors.Gd_EH[2] + GlobalVar.Results.MomX[10] * _structure.Factors.Gd_LL[2] + GlobalVar.Results.MomX[11] * _structure.Factors.Gd_ES[2] + GlobalVar.Results.MomX[12] + GlobalVar.Results.MomX[13] + GlobalVar.Results.MomX[14] + GlobalVar.Results.MomX[15] + GlobalVar.Results.MomX[17] + GlobalVar.Results.MomX[16] + GlobalVar.Results.MomX[19] * _structure.Factors.Gd_EV[0];
    		// # Sum of the moments - seismic
    		GlobalVar.Results.SumMomReSLRFD_S1b = GlobalVar.Results.MomY[0] * _structure.Factors.Gd_EV[2] + GlobalVar.Results.MomY[1] * _structure.Factors.Gd_DC[2] + GlobalVar.Results.MomY[2] * _structure.Factors.Gd_EV[2];
    		GlobalVar.Results.SumMomReSLRFD_S1b = GlobalVar.Results.SumMomReSLRFD_S1b + GlobalVar.Results.MomY[3] * _structure.Factors.Gd_EV[2] + GlobalVar.Results.MomY[4] * _structure.Factors.Gd_EV[2] + GlobalVar.Results.MomY[5] * _structure.Factors.Gd_EV[2];
    		GlobalVar.Results.SumMomReSLRFD_S1b = GlobalVar.Results.SumMomReSLRFD_S1b + GlobalVar.Results.MomY[6] * _structure.Factors.Gd_EV[2] + GlobalVar.Results.MomY[8] * _structure.Factors.Gd_ES[2] + GlobalVar.Results.MomY[9] * _structure.Factors.Gd_EH[2] + GlobalVar.Results.MomY[10] * _structure.Factors.Gd_LL[2] + GlobalVar.Results.MomY[11] * _structure.Factors.Gd_ES[2] + GlobalVar.Results.MomY[16] * _structure.Factors.Gd_EH[2] + GlobalVar.Results.MomY[19] * _structure.Factors.Gd_EV[0];
    		GlobalVar.Results.SumMomReSLRFD_S1b = GlobalVar.Results.SumMomReSLRFD_S1b + GlobalVar.Results.MomY[20] * _structure.Factors.Gd_EV[0];
    		GlobalVar.Results.SumMomDrSLRFD_S1b = GlobalVar.Results.MomX[9] * _structure.Factors.Gd_EH[2] + GlobalVar.Results.MomX[10] * _structure.Factors.Gd_LL[2] + GlobalVar.Results.MomX[11] * _structure.Factors.Gd_ES[2] + GlobalVar.Results.MomX[12] + GlobalVar.Results.MomX[13] + GlobalVar.Results.MomX[14] + GlobalVar.Results.MomX[15] + GlobalVar.Results.MomX[17] + GlobalVar.Results.MomX[16] + GlobalVar.Results.MomX[19] * _structure.Factors.Gd_EV[0];
    
      		// # Sum the service forces
    		GlobalVar.Results.SumMomReLRFD_Service = GlobalVar.Results.MomY[0] * _structure.Factors.Gd_EV[4] + GlobalVar.Results.MomY[1] * _structure.Factors.Gd_DC[4] + GlobalVar.Results.MomY[2] * _structure.Factors.Gd_EV[4];
    		GlobalVar.Results.SumMomReLRFD_Service = GlobalVar.Results.SumMomReLRFD_Service + GlobalVar.Results.MomY[3] * _structure.Factors.Gd_EV[4] + GlobalVar.Results.MomY[4] * _structure.Factors.Gd_EV[4] + GlobalVar.Results.MomY[5] * _structure.Factors.Gd_EV[4];
    		GlobalVar.Results.SumMomReLRFD_Service = GlobalVar.Results.SumMomReLRFD_Service + GlobalVar.Results.MomY[6] * _structure.Factors.Gd_EV[4] + GlobalVar.Results.MomY[8] * _structure.Factors.Gd_ES[4] + GlobalVar.Results.MomY[9] * _structure.Factors.Gd_EH[4] + GlobalVar.Results.MomY[10] * _structure.Factors.Gd_LL[4] + GlobalVar.Results.MomY[11] * _structure.Factors.Gd_ES[4] + GlobalVar.Results.MomY[19] * _structure.Factors.Gd_EV[4] + GlobalVar.Results.MomY[20] * _structure.Factors.Gd_EV[4];
    		GlobalVar.Results.SumMomDrLRFD_Service = GlobalVar.Results.MomX[9] * _structure.Factors.Gd_EH[4] + GlobalVar.Results.MomX[10] * _structure.Factors.Gd_LL[4] + GlobalVar.Results.MomX[11] * _structure.Factors.Gd_ES[4] + GlobalVar.Results.MomX[19] * _structure.Factors.Gd_EV[4];
    		//####################################
    		_structure.ResultData.SumMomReLRFD_Service = GlobalVar.Results.SumMomReLRFD_Service;
    		_structure.ResultData.SumMomDrLRFD_Service = GlobalVar.Results.SumMomDrLRFD_Service;
    		_structure.ResultData.SumMomReSLRFD_Service = GlobalVar.Results.SumMomReSLRFD_Service;
    		_structure.ResultData.SumMomDrSLRFD_Service = GlobalVar.Results.SumMomDrSLRFD_Service;
    		_structure.ResultData.SumMomReLRFD_S1a = GlobalVar.Results.SumMomReLRFD_S1a;
    		_structure.ResultData.SumMomDrLRFD_S1a = GlobalVar.Results.SumMomDrLRFD_S1a;
    		_structure.ResultData.SumMomReSLRFD_S1a = GlobalVar.Results.SumMomReSLRFD_S1a;
    		_structure.ResultData.SumMomDrSLRFD_S1a = GlobalVar.Results.SumMomDrSLRFD_S1a;
    	}
    
     //####################################################################################################
    
    	public override bool CalcOverturning()
    	{
    
    		// The base check's return value is discarded, and only the factored ratios below
    		// decide the result. Example: resisting 500 over driving 200 gives 2.5, which passes a
    		// required IFoS.Overturning of 2.0. These are doubles, so a zero driving moment gives
    		// an infinite ratio, not an exception.
    		base.CalcOverturning();
    // ####################################################################################################
    	_structure.OFoS.Overturning = GlobalVar.Results.SumMomReLRFD_S1a / GlobalVar.Results.SumMomDrLRFD_S1a;
    
    	// The seismic ratio uses the Strength IE a sums and is only updated when seismic is on;
    	// otherwise seisOFoS.Overturning keeps its earlier value.
    	if (_structure.Seismic.SeismicOn)
    		_structure.seisOFoS.Overturning = GlobalVar.Results.SumMomReSLRFD_S1a / GlobalVar.Results.SumMomDrSLRFD_S1a;
    	// A static failure returns false before the seismic ratio is looked at, and the seismic
    	// test runs only with seismic on.
    	if ( _structure.OFoS.Overturning < _structure.IFoS.Overturning)
    		return false;
    	else if (_structure.Seismic.SeismicOn)
    		if (_structure.seisOFoS.Overturning < _structure.seisIFoS.Overturning)
    			return false;
    		else return true;
    	else
    		return true;
    
    	}

    	public override bool CalcSliding()
    	{

    		//#Strength I
     		GlobalVar.Results.SumForcesReLRFD_S1a = GlobalVar.Results.SumVLRFD_S1a * Math.Tan(_structure.InternalSoil.Phi) + GlobalVar.Results.FreinLength * _structure.InternalSoil.Coh;
      		// Same form as the line above, but with the foundation soil's phi and cohesion.
      		GlobalVar.Results.SumForcesRe1LRFD_S1a = GlobalVar.Results.SumVLRFD_S1a * Math.Tan(_structure.FoundationSoil.Phi) + GlobalVar.Results.FreinLength * _structure.FoundationSoil.Coh;
    
    		// The resistance factor scales only these static resistances; the seismic resistances
    		// below are left unscaled.
    		GlobalVar.Results.SumForcesReLRFD_S1a = GlobalVar.Results.SumForcesReLRFD_S1a * _structure.Factors.RF_SL[0];
    		GlobalVar.Results.SumForcesRe1LRFD_S1a = GlobalVar.Results.SumForcesRe1LRFD_S1a * _structure.Factors.RF_SL[0];
    
    		// Both ratios are stored before any test, so SetSlidingLength can read them whatever
    		// this method returns.
    		_structure.OFoS.Sliding = GlobalVar.Results.SumForcesReLRFD_S1a / GlobalVar.Results.SumForcesDrLRFD_S1a;
     		_structure.OFoS.SlidingFndn = GlobalVar.Results.SumForcesRe1LRFD_S1a / GlobalVar.Results.SumForcesDrLRFD_S1a;
    
    		//## Factor of St - Uses multiplier as 1.0
    		if (_structure.Seismic.SeismicOn & base._Section.DesignMethod == TDesignMethod.AASHTO_LRFD)
    		{
				// With seismic on under AASHTO_LRFD, the seismic ratios come from the Strength IE
				// a sums. The return value on this path rests only on these two; the static ratios
				// are stored but not tested.
				GlobalVar.Results.SumForcesReSLRFD_S1a = GlobalVar.Results.SumVsLRFD_S1a*Math.Tan(_structure.InternalSoil.Phi) + GlobalVar.Results.FreinLength * _structure.InternalSoil.Coh;
   				GlobalVar.Results.SumForcesRe1SLRFD_S1a = GlobalVar.Results.SumVsLRFD_S1a*Math.Tan(_structure.FoundationSoil.Phi) + GlobalVar.Results.FreinLength * _structure.FoundationSoil.Coh;
   				_structure.seisOFoS.Sliding = GlobalVar.Results.SumForcesReSLRFD_S1a / GlobalVar.Results.SumForcesDrSLRFD_S1a;
   				_structure.seisOFoS.SlidingFndn = GlobalVar.Results.SumForcesRe1SLRFD_S1a / GlobalVar.Results.SumForcesDrSLRFD_S1a;
    			// Ratios are rounded to two places before the comparison with 1.0, so 0.996
    			// becomes 1.00 and passes while 0.994 becomes 0.99 and fails.
    			if (Math.Round(_structure.seisOFoS.Sliding, 2) >= 1.0 && Math.Round(_structure.seisOFoS.SlidingFndn, 2) >= 1.0) 
    				return true;
    			else
    				return false; 
    		}
    		else if (Math.Round(_structure.OFoS.Sliding, 2) < 1.0)
                return false;
    		else if (Math.Round(_structure.OFoS.SlidingFndn, 2) < 1.0)
    			return false;
    		else if (_structure.Seismic.SeismicOn & base._Section.DesignMethod == TDesignMethod.AASHTO_LRFD)
    			if (Math.Round(_structure.seisOFoS.Sliding, 2) < 1.0)
    				return false;
    			else if (Math.Round(_structure.seisOFoS.SlidingFndn, 2) < 1.0)
    				return false;
    			else
    				return true;
    		else
    			return true;

    	}

	    /// <summary>
	    /// Computes the load eccentricity for each case as half of FreinLength less the net moment
	    /// arm (resisting - driving) / vertical, along with its ratio to FreinLength. In a new
	    /// calculation it may lengthen the reinforcement and call itself again.
	    /// </summary>
	    public override bool CalcEccentricity()
    	{

		// #Factor of Safety -
		_structure.OFoS.EccLRFD_S1a = GlobalVar.Results.FreinLength / 2 - (GlobalVar.Results.SumMomReLRFD_S1a - GlobalVar.Results.SumMomDrLRFD_S1a) / GlobalVar.Results.SumVLRFD_S1a;
		_structure.OFoS.EccLRFD_S1b = GlobalVar.Results.FreinLength / 2 - (GlobalVar.Results.SumMomReLRFD_S1b - GlobalVar.Results.SumMomDrLRFD_S1b) / GlobalVar.Results.SumVLRFD_S1b;
		_structure.OFoS.EccLRFD_Service = GlobalVar.Results.FreinLength / 2 - (GlobalVar.Results.SumMomReLRFD_Service - GlobalVar.Results.SumMomDrLRFD_Service) / GlobalVar.Results.SumVLRFD_Service;
		// The ratios are compared with IFoS.Eccentricity at the end, and CalcBearing uses the
		// absolute eccentricities to reduce its width.
		_structure.OFoS.Eccentricity_S1a = _structure.OFoS.EccLRFD_S1a / GlobalVar.Results.FreinLength;
		_structure.OFoS.Eccentricity_s1b = _structure.OFoS.EccLRFD_S1b / GlobalVar.Results.FreinLength;
		_structure.OFoS.Eccentricity_Service = _structure.OFoS.EccLRFD_Service / GlobalVar.Results.FreinLength;

		//## Sum seismic  eccentricity
		if (_structure.Seismic.SeismicOn & base._Section.DesignMethod == TDesignMethod.AASHTO_LRFD)
		{
			try
			{
				// The seismic eccentricities use the Strength IE moment and vertical sums.
				_structure.seisOFoS.EccLRFD_S1a = GlobalVar.Results.FreinLength / 2 - (GlobalVar.Results.SumMomReSLRFD_S1a - GlobalVar.Results.SumMomDrSLRFD_S1a) / GlobalVar.Results.SumVsLRFD_S1a;
				_structure.seisOFoS.EccLRFD_S1b = GlobalVar.Results.FreinLength / 2 - (GlobalVar.Results.SumMomReSLRFD_S1b - GlobalVar.Results.SumMomDrSLRFD_S1b) / GlobalVar.Results.SumVsLRFD_S1b;

				_structure.seisOFoS.EccLRFD_Service = GlobalVar.Results.FreinLength / 2 - (GlobalVar.Results.SumMomReSLRFD_Service - GlobalVar.Results.SumMomDrSLRFD_Service) / GlobalVar.Results.SumVsLRFD_Service;
				_structure.seisOFoS.Eccentricity_S1a = _structure.seisOFoS.EccLRFD_S1a / GlobalVar.Results.FreinLength;
				_structure.seisOFoS.Eccentricity_s1b = _structure.seisOFoS.EccLRFD_S1b / GlobalVar.Results.FreinLength;
				_structure.seisOFoS.Eccentricity_Service = _structure.seisOFoS.EccLRFD_Service / GlobalVar.Results.FreinLength;
			}
			catch
			{
				_structure.seisOFoS.Ecc1 = 0.0;
			}
			if (_structure.seisOFoS.Ecc1 < 0.0)
				_structure.seisOFoS.Ecc1 = 0.0;
		}

		//######################################################################################################
		if (_structure.CalcMode == TCalcMode.cmNewCalc)
		{

			// In a new design the reinforcement is lengthened by one Increment, reactions are
			// recomputed at FreinLength and this method runs again. The recursion repeats until
			// the S1a ratio is within the limit or FreinLength passes four times Ht. At the cap a
			// message box is shown and the checks below run on the last values.
			if (_structure.OFoS.Eccentricity_S1a > 0.0 && _structure.OFoS.Eccentricity_S1a > _structure.IFoS.Eccentricity)
			{
				LengthenReinforcing(_structure.Geometry.Increment);
				CalcReactions(0.0, GlobalVar.Results.FreinLength);
				if (GlobalVar.Results.FreinLength > 4 * _structure.Geometry.Ht)
				{
                    System.Windows.Forms.MessageBox.Show("Length exceeds 4 x height, aborting calculation");
				}
				else
                    CalcEccentricity();
			}
		}
		// Any case whose ratio exceeds its limit fails, and the seismic ratios are tested only
		// with seismic on.
		if (_structure.OFoS.Eccentricity_S1a > _structure.IFoS.Eccentricity)
			return false;
		else if (_structure.OFoS.Eccentricity_s1b > _structure.IFoS.Eccentricity)
			return false;
		else if (_structure.Seismic.SeismicOn)
			if (_structure.seisOFoS.Eccentricity_S1a > _structure.seisIFoS.Eccentricity)
				return false;
			else if (_structure.seisOFoS.Eccentricity_s1b > _structure.seisIFoS.Eccentricity)
				return false;
			else
				return true;
		else
			return true;
	}

	public override bool CalcBearing()
	{
		// For phi of zero or less, fixed factors are used, which also keeps the Nc formula from
		// dividing by tan(0).
		if (_structure.FoundationSoil.Phi <= 0)
		{
			GlobalVar.Results.Nc = 5.7d;
			GlobalVar.Results.Nq = 1d;
			GlobalVar.Results.Ng = 0d;
		}
		else
		{
			// Example with phi = 30 degrees (0.5236 rad): Nq = e^(pi x 0.5774) x tan(60 degrees)^2
			// = 6.134 x 3.0 = 18.40, Nc = 17.40 / 0.5774 = 30.14 and Ng = 2 x 19.40 x 0.5774 =
			// 22.40.
			GlobalVar.Results.Nq = Math.Exp(Math.PI * Math.Tan(_structure.FoundationSoil.Phi)) * Util.Square(Math.Tan(Util.QuarterPI + _structure.FoundationSoil.Phi / 2d));
			GlobalVar.Results.Nc = (GlobalVar.Results.Nq - 1d) / Math.Tan(_structure.FoundationSoil.Phi);
			GlobalVar.Results.Ng = 2d * (GlobalVar.Results.Nq + 1d) * Math.Tan(_structure.FoundationSoil.Phi);
		}

		// b is the embedment depth used in the overburden term; the ZeroEmbedment preference
		// forces it to zero.
		double b;
		//##### Calculate Nominal Bearing Strength (strength I)

		if (GlobalVar.Preferences.ZeroEmbedment)
			b = 0d;
		else
			b = _structure.Geometry.Embed;

		// i is the effective width: FreinLength - 2e when e is positive, and the full length
		// otherwise. Example: FreinLength 10 and e = 1 give i = 8.
		double i;

		// 'REMOVE two times eccentricity
		if (_structure.OFoS.EccLRFD_S1a > 0.0)
			i = GlobalVar.Results.FreinLength - 2 * _structure.OFoS.EccLRFD_S1a;
		else
			i = GlobalVar.Results.FreinLength;

		// WaterCorrection gets the S1a width before the capacity formula reads RW1 and RW2. The
		// S1b and Service formulas below reuse these values without calling it again.
		WaterCorrection(i);
		// Capacity = c Nc + b gamma Nq RW1 + 0.5 gamma i Ng RW2, then scaled by RF_BR[0]. Example:
		// c = 0, b = 1, gamma = 120, i = 8, RW1 = RW2 = 1 and the factors above give 2208 + 10752
		// = 12960 before the factor.
		_structure.qults1a = _structure.FoundationSoil.Coh * GlobalVar.Results.Nc + b * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq * GlobalVar.Results.RW1 + 0.5d * _structure.FoundationSoil.Gamma * i * GlobalVar.Results.Ng * GlobalVar.Results.RW2;
		_structure.qults1a *= _structure.Factors.RF_BR[0];

		// A positive AllowableBearing replaces the computed capacity after the resistance factor
		// has been applied, so the entered value is used unscaled.
		if (_structure.Geometry.AllowableBearing > 0.0)
		{
			_structure.qults1a = _structure.Geometry.AllowableBearing;
		}

		// The applied pressure is the factored vertical load over the width it acts on. Example:
		// 1000 over i = 8 gives 125, and 12960 / 125 gives a ratio of 103.7.
		if (_structure.OFoS.EccLRFD_S1a > 0.0)
			_structure.BearingLRFD_S1a = GlobalVar.Results.SumVLRFD_S1a / i;
		else
			_structure.BearingLRFD_S1a = GlobalVar.Results.SumVLRFD_S1a / GlobalVar.Results.FreinLength;

		_structure.OFoS.BearingLRFD_S1a = _structure.qults1a / _structure.BearingLRFD_S1a;

		//################################

		// 'REMOVE two times eccentricity
		if (_structure.OFoS.EccLRFD_S1b > 0.0)
			i = GlobalVar.Results.FreinLength - 2 * _structure.OFoS.EccLRFD_S1b;
		else
			i = GlobalVar.Results.FreinLength;

		_structure.QultS1b = _structure.FoundationSoil.Coh * GlobalVar.Results.Nc + b * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq * GlobalVar.Results.RW1 + 0.5d * _structure.FoundationSoil.Gamma * i * GlobalVar.Results.Ng * GlobalVar.Results.RW2;
		_structure.QultS1b *= _structure.Factors.RF_BR[0];

		if (_structure.Geometry.AllowableBearing > 0.0)
		{
			_structure.QultS1b = _structure.Geometry.AllowableBearing;
		}

		if (_structure.OFoS.EccLRFD_S1b > 0.0)
			_structure.BearingLRFD_S1b = GlobalVar.Results.SumVLRFD_S1b / i;
		else
			_structure.BearingLRFD_S1b = GlobalVar.Results.SumVLRFD_S1b / GlobalVar.Results.FreinLength;

		_structure.OFoS.BearingLRFD_S1b = _structure.QultS1b / _structure.BearingLRFD_S1b;

		//'## Sum Service
		if (_structure.OFoS.EccLRFD_Service > 0.0)
			i = GlobalVar.Results.FreinLength - 2 * _structure.OFoS.EccLRFD_Service;
		else
			i = GlobalVar.Results.FreinLength;

		// 'Changed to Result width (old.FreinLength again changed in v13 no 2X
		_structure.QultService = _structure.FoundationSoil.Coh * GlobalVar.Results.Nc + b * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq * GlobalVar.Results.RW1 + 0.5d * _structure.FoundationSoil.Gamma * i * GlobalVar.Results.Ng * GlobalVar.Results.RW2;
		_structure.QultService *= _structure.Factors.RF_BR[2];

		if (_structure.Geometry.AllowableBearing > 0.0)
		{
			_structure.QultService = _structure.Geometry.AllowableBearing;
		}

		if (_structure.OFoS.EccLRFD_Service > 0.0)
			_structure.BearingLRFD_Service = GlobalVar.Results.SumVLRFD_Service / i;
		else
			_structure.BearingLRFD_Service = GlobalVar.Results.SumVLRFD_Service / GlobalVar.Results.FreinLength;
		_structure.OFoS.BearingLRFD_Service = _structure.QultService / _structure.BearingLRFD_Service;

		//'## Bearing of Strength state for seismic

		if (_structure.Seismic.SeismicOn)
		{
			// The seismic allowable value is derived from the static one by swapping the factor.
			// Example: AllowableBearing 5000 with RF_BR[0] 0.65 and RF_BR[2] 1.0 gives about 7692.
			if (_structure.Geometry.AllowableBearing > 0.0)
				_structure.Geometry.AllowableBearingSeis = _structure.Geometry.AllowableBearing / _structure.Factors.RF_BR[0] * _structure.Factors.RF_BR[2];

			// WaterCorrection is run again for each seismic width before its capacity formula
			// reads RW1 and RW2.
			i = GlobalVar.Results.FreinLength - 2.0 * _structure.seisOFoS.EccLRFD_S1a;
			WaterCorrection(i);
			_structure.QultsS1a = _structure.FoundationSoil.Coh * GlobalVar.Results.Nc + b * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq * GlobalVar.Results.RW1 + 0.5d * _structure.FoundationSoil.Gamma * i * GlobalVar.Results.Ng * GlobalVar.Results.RW2;
			_structure.QultsS1a *= _structure.Factors.RF_BR[0];

			if (_structure.Geometry.AllowableBearingSeis > 0.0)
			{
				_structure.QultsS1a = _structure.Geometry.AllowableBearingSeis;
			}

			if (_structure.seisOFoS.EccLRFD_S1a > 0.0)
				_structure.sBearingLRFD_S1a = GlobalVar.Results.SumVsLRFD_S1a / i;
			else
				_structure.sBearingLRFD_S1a = GlobalVar.Results.SumVsLRFD_S1a / GlobalVar.Results.FreinLength;

			_structure.seisOFoS.BearingLRFD_S1a = _structure.QultsS1a / _structure.sBearingLRFD_S1a;

			i = GlobalVar.Results.FreinLength - 2 * _structure.seisOFoS.EccLRFD_S1b;
			WaterCorrection(i);
			_structure.QultsS1b = _structure.FoundationSoil.Coh * GlobalVar.Results.Nc + b * _structure.FoundationSoil.Gamma * GlobalVar.Results.Nq * GlobalVar.Results.RW1 + 0.5 * _structure.FoundationSoil.Gamma * i * GlobalVar.Results.Ng * GlobalVar.Results.RW2;
			_structure.QultsS1b *= _structure.Factors.RF_BR[0];

			if (_structure.Geometry.AllowableBearingSeis > 0.0)
			{
				_structure.QultsS1b = _structure.Geometry.AllowableBearingSeis;
			}

			if (_structure.seisOFoS.EccLRFD_S1b > 0.0)
				_structure.sBearingLRFD_S1b = GlobalVar.Results.SumVsLRFD_S1b / i;
			else
				_structure.sBearingLRFD_S1b = GlobalVar.Results.SumVsLRFD_S1b / GlobalVar.Results.FreinLength;

			_structure.seisOFoS.BearingLRFD_S1b = _structure.QultsS1b / _structure.sBearingLRFD_S1b;
		}

		if ((GlobalVar.Results.FreinLength - 2 * _structure.seisOFoS.EccLRFD_S1a) > 0.0)
			_structure.sBearingLRFD_S1a = GlobalVar.Results.SumVsLRFD_S1a / (GlobalVar.Results.FreinLength - 2 * _structure.seisOFoS.EccLRFD_S1a);
		else
			_structure.sBearingLRFD_S1a = GlobalVar.Results.SumVsLRFD_S1a / GlobalVar.Results.FreinLength;

		if ((GlobalVar.Results.FreinLength - 2 * _structure.seisOFoS.EccLRFD_S1b) > 0.0)
			_structure.sBearingLRFD_S1b = GlobalVar.Results.SumVsLRFD_S1b / (GlobalVar.Results.FreinLength - 2 * _structure.seisOFoS.EccLRFD_S1b);
		else
			_structure.sBearingLRFD_S1b = GlobalVar.Results.SumVsLRFD_S1b / GlobalVar.Results.FreinLength;

		//Check Ok

		if (_structure.OFoS.BearingLRFD_S1a < _structure.IFoS.Bearing)
			return false;
		else if (_structure.OFoS.BearingLRFD_S1b < _structure.IFoS.Bearing)
			return false;
		else if (_structure.Seismic.SeismicOn)
			if (_structure.seisOFoS.BearingLRFD_S1a < _structure.seisIFoS.Bearing)
				return false;
			else if (_structure.seisOFoS.BearingLRFD_S1b < _structure.seisIFoS.Bearing)
				return false;
			else if (_structure.seisOFoS.BearingLRFD_S1a < _structure.seisIFoS.Bearing)
				return false;
			else
				return true;
		else
			return true;

	}
	
	//  #set Freinlength to the overturning length
	public override void SetSlidingLength()
	{
		// Grows FreinLength by Geometry.Increment until every rounded sliding ratio reaches 1.0.
		// The whole chain of reactions, weights, forces and sliding is rerun on each pass, because
		// each step reads what the previous one left in GlobalVar.Results.
		double lngth = GlobalVar.Results.FreinLength;
		// minres starts below 1, so the loop body runs at least once.
		double minres = -1.0;
		while (minres < 1d)
		{
			CalcReactions(0.0, lngth);
			CalcWeights();
			CalcVerticals();
			CalcHorizontals();
			CalcLengths();
			SumForces();
			CalcSliding();
            // Without seismic only the two static ratios count; with seismic, the two seismic
            // ratios that CalcSliding stored join them.
            if (!_Section.TheWall.Seismic.SeismicOn)
                minres = Math.Min(Math.Round(_structure.OFoS.Sliding, 2), Math.Round(_structure.OFoS.SlidingFndn, 2));
           else
           {
				minres = Math.Min(Math.Round(_structure.OFoS.Sliding,2),Math.Round(_structure.OFoS.SlidingFndn,2));
				minres = Math.Min(minres, Math.Round(_structure.OFoS.SlidingFndn,2));
				minres = Math.Min(minres, Math.Round(_structure.seisOFoS.Sliding,2));
				minres = Math.Min(minres, Math.Round(_structure.seisOFoS.SlidingFndn,2));
            }
			// Example: Increment 0.5 and a minimum ratio of 0.93 at length 8 move the length to
			// 8.5 and loop again. FreinLength is updated so the next CalcReactions call and later
			// checks see the new length.
			if (minres < 1d)
			{
				lngth += _structure.Geometry.Increment;
				GlobalVar.Results.FreinLength = lngth;
			}

			// The loop stops with a message once the length exceeds twice GradeTop.Y, and
			// FreinLength then keeps the last increased value.
			if (lngth > 2f * _structure.GeoPts.GradeTop.Y)
			{
                System.Windows.Forms.MessageBox.Show("Reinforcement lengths are > 2x the \r\n" + "wall height, check the input");
				return;
			}
		}
	}
	/// <summary>
	/// Always reports success without changing any length.
	/// </summary>
	public override bool SetOverturningLength()
	{
		return true;
	}

	//####
	public override double GetConnection(double normal)
	{
		return base.GetConnection(normal);
	}


	public override bool TestLayer()
	{
		return base.TestLayer();
	}

	public override cReinforcing GetNextGrid(cReinforcing vrenrec)
	{
		return base.GetNextGrid(vrenrec);
	}
	
	//## Set the slip circles and confinement Length for the soil
	public override void SetVerticalSection()
	{
		base.SetVerticalSection();
	}

	public override double GetDepth(double vht)
	{
		return base.GetDepth(vht);
	}

	public override void SetGridLayout()
	{
		base.SetGridLayout();
	}
		//## Calculate the tension per grid per level
	public override double CalcGridPressure(double height, bool vseis)
	{

		// Returns the factored horizontal pressure at one depth. The soil term is height x gamma x
		// FKa. Each strip surcharge is averaged over the horizontal width s and, with a sloping
		// top, a slope term pst is added. All surcharge terms start at 0 and stay 0 when their
		// strip lies beyond s.
		double b;
		double i;
		double n;
		double q;
		double s;
		double x;
		double y;
		double f_res = 0.0;
		double ht = 0.0; 
		double htLlW = 0.0; 
		double htLl2W = 0.0;
	 	double htDlW = 0.0; 
		double fs;
		double offset;
		double pst;
		q = 0d;
		double load = 0.0;
		
		// CalcReactions receives the height as passed, while every formula below uses the value
		// GetDepth returns.
		CalcReactions(height, GlobalVar.Results.FreinLength);

		height = GetDepth(height);

	
		b = _structure.Geometry.DeadLoad;
		pst = 0.0;
		i = _structure.Geometry.LiveLoad;
		n = _structure.Geometry.LiveLoad2;
		q = _structure.Geometry.MNDotLoad;
		// s is the horizontal width at this depth out to the line inclined at FRho, plus the block
		// depth, plus a batter offset for the part of Ht above DesignHt. Example: FRho = 60
		// degrees gives tan(30 degrees) = 0.577, so depth 6, block depth 1 and Ht = DesignHt give
		// s = 4.46.
		s = Math.Tan(Util.HalfPI - _structure.InternalEP.FRho) * height + Proc.GetBlockDepth() + (_structure.Geometry.Ht - _structure.Geometry.DesignHt) * Math.Tan(_structure.Geometry.Batter);
		// Example of the soil term: 6 x 120 x 0.33 = 237.6.
		x = height * _structure.InternalSoil.Gamma * _structure.InternalEP.FKa;
		if (_structure.Geometry.SlopeAngle == 0.0)
		{
			// A strip load counts only for the part of its width inside s, measured from
			// GradeTop.X with a negative start clamped to 0, and it is averaged over s. Example:
			// load 250, s = 10, LLOffset.X = 2, GradeTop.X = 0 and width 5 give 250 x (7 - 2) / 10
			// x Ka = 125 Ka; with width 20 the strip passes s and gives 250 x (10 - 2) / 10 x Ka =
			// 200 Ka.
			y = _structure.GeoPts.LLOffset.X - _structure.GeoPts.GradeTop.X;
			if (y <= 0.0)
				y = 0.0;
			if (_structure.GeoPts.LLOffset.X < s)
	
				if (_structure.GeoPts.LLOffset.X + _structure.Geometry.LiveWidth > s)
					f_res = i * (s - y) / s * _structure.InternalEP.FKa;
				else
					f_res = i * (_structure.GeoPts.LLOffset.X + _structure.Geometry.LiveWidth - y) / s * _structure.InternalEP.FKa;
	
			// The second live strip follows the same rule with LL2Offset and LL2Width; it is
			// computed only on a level top.
			y = _structure.GeoPts.LL2Offset.X - _structure.GeoPts.GradeTop.X;
			if (y <= 0.0)
				y = 0.0;
			if (_structure.GeoPts.LL2Offset.X < s)
				if (_structure.GeoPts.LL2Offset.X + _structure.Geometry.LL2Width > s)
					htLl2W = n * (s - y) / s * _structure.InternalEP.FKa;
				else
					htLl2W = n * (_structure.GeoPts.LL2Offset.X + _structure.Geometry.LL2Width - y) / s * _structure.InternalEP.FKa;
			y = _structure.GeoPts.DLOffset.X - _structure.GeoPts.GradeTop.X;
			if (y <= 0.0)
				y = 0.0;
			if (_structure.GeoPts.DLOffset.X < s)
				if (_structure.GeoPts.DLOffset.X + _structure.Geometry.DeadWidth > s)
					htDlW = b * (s - y) / s * _structure.InternalEP.FKa;
				else
					htDlW = b * (_structure.GeoPts.DLOffset.X + _structure.Geometry.DeadWidth - y) / s * _structure.InternalEP.FKa;
			// ht carries the dead load term into the factored sum. The MNDot strip measures from
			// Geometry.MNDotOffset, not from a GeoPts point.
			ht = htDlW;
			offset = _structure.Geometry.MNDotOffset - _structure.GeoPts.GradeTop.X;
			if (offset <= 0.0)
				offset = 0.0;
			if (_structure.Geometry.MNDotOffset < s)
				if (_structure.Geometry.MNDotOffset + _structure.Geometry.MNDotWidth > s)
					load = q * (s - offset) / s * _structure.InternalEP.FKa;
				else
					load = q * (_structure.Geometry.MNDotOffset + _structure.Geometry.MNDotWidth - offset) / s * _structure.InternalEP.FKa;
			//     'In the case of a slope
		}
		else
		{
				// On a sloping top the live, dead and MNDot strips are handled as on a level top,
				// htLl2W stays 0, and the slope term pst is added.
				y = _structure.GeoPts.LLOffset.X - _structure.GeoPts.GradeTop.X;
				if (y <= 0d)
					y = 0d;
				if (_structure.GeoPts.LLOffset.X < s)
					if (_structure.GeoPts.LLOffset.X + _structure.Geometry.LiveWidth > s)
						f_res = i * (s - y) / s * _structure.InternalEP.FKa;
					else
						f_res = i * (_structure.GeoPts.LLOffset.X + _structure.Geometry.LiveWidth - y) / s * _structure.InternalEP.FKa;
				y = _structure.GeoPts.DLOffset.X - _structure.GeoPts.GradeTop.X;
				if (y <= 0.0)
					y = 0.0;
				if (_structure.GeoPts.DLOffset.X < s)
			if (_structure.GeoPts.DLOffset.X + _structure.Geometry.DeadWidth > s)
				htDlW = b * (s - y) / s * _structure.InternalEP.FKa;
			else
				htDlW = b * (_structure.GeoPts.DLOffset.X + _structure.Geometry.DeadWidth - y) / s * _structure.InternalEP.FKa;
			ht = htDlW;
			offset = _structure.Geometry.MNDotOffset - _structure.GeoPts.GradeTop.X;
			if (offset <= 0.0)
				offset = 0.0;
			if (_structure.Geometry.MNDotOffset < s)
				if (_structure.Geometry.MNDotOffset + _structure.Geometry.MNDotWidth > s)
					load = q * (s - offset) / s * _structure.InternalEP.FKa;
				else
					load = q * (_structure.Geometry.MNDotOffset + _structure.Geometry.MNDotWidth - offset) / s * _structure.InternalEP.FKa;
			// fs is a reference length of 0.7 Ht, lengthened by the Length of the last wall block
			// when the O7HDepth preference is set.
			if (GlobalVar.Preferences.O7HDepth)
				fs = 0.7d * _structure.Geometry.Ht + _structure.WallBlocks[_structure.WallBlocks.Count - 1].Length;
			else
				fs = 0.7d * _structure.Geometry.Ht;
			// When the slope reaches fs, pst is half the slope rise at fs times gamma and Ka.
			// Otherwise, the area under the slope and the level part beyond it is averaged over fs
			// - SlopeToe.X.
			if (_structure.Geometry.SlopeLength + _structure.GeoPts.SlopeToe.X >= fs)
				pst = 0.5d * ((fs - _structure.GeoPts.SlopeToe.X) * Math.Tan(_structure.Geometry.SlopeAngle)) * _structure.ExternalSoil.Gamma * _structure.InternalEP.FKa;
			else
				pst = (0.5d * _structure.Geometry.SlopeLength * Math.Tan(_structure.Geometry.SlopeAngle) * _structure.Geometry.SlopeLength + (_structure.GeoPts.SlopeOff.Y - _structure.GeoPts.GradeTop.Y) * (fs - MyUtilities.Util.ft_mt(1d) - _structure.Geometry.SlopeLength)) / (fs - _structure.GeoPts.SlopeToe.X) * _structure.ExternalSoil.Gamma * _structure.InternalEP.FKa;
		}

		double res = 0d;
		// In the static case, NHIDesign puts the live terms on Gd_EV[0] and otherwise on Gd_LL[0];
		// dead load takes Gd_ES[0], and soil, MNDot and slope take Gd_EV[0]. With vseis true, the
		// NHIDesign path keeps the same index 0 factors, while the other path uses index 2 for
		// every term except MNDot. Example: x = 237.6 with Gd_EV[0] = 1.35 contributes 320.8.
		if (vseis == false)
		{
			//#########SLOPE#########################
			if (GlobalVar.Preferences.NHIDesign)
				res = x * _structure.Factors.Gd_EV[0] + f_res * _structure.Factors.Gd_EV[0] + htLl2W * _structure.Factors.Gd_EV[0] + ht * _structure.Factors.Gd_ES[0] + load * _structure.Factors.Gd_EV[0] + pst * _structure.Factors.Gd_EV[0];
			else
				res = x * _structure.Factors.Gd_EV[0] + f_res * _structure.Factors.Gd_LL[0] + htLl2W * _structure.Factors.Gd_LL[0] + ht * _structure.Factors.Gd_ES[0] + load * _structure.Factors.Gd_EV[0] + pst * _structure.Factors.Gd_EV[0];
			return res;
		}
		//########### ## Factor of safety - Is always 0.9 hdi_p_d
		else
		{
			//############SLOPE######################
			if (GlobalVar.Preferences.NHIDesign)
				res = x * _structure.Factors.Gd_EV[0] + f_res * _structure.Factors.Gd_EV[0] + htLl2W * _structure.Factors.Gd_EV[0] + ht * _structure.Factors.Gd_ES[0] + load * _structure.Factors.Gd_EV[0] + pst * _structure.Factors.Gd_EV[0];
			else
				res = x * _structure.Factors.Gd_EV[2] + f_res * _structure.Factors.Gd_LL[2] + htLl2W * _structure.Factors.Gd_LL[2] + ht * _structure.Factors.Gd_ES[2] + load * _structure.Factors.Gd_EV[0] + pst * _structure.Factors.Gd_EV[2];
			return res;
		}
	}
	// ####################################################################################################################################
	public override void CalcGridPressure(double height, bool vseis, cReinforcing vrein)
	{
		// The base method fills the component tensions of vrein, and this override multiplies each
		// by its factor. Tension sums every factored component; Tension2 keeps only the soil, dead
		// and MNDot parts, and CalcPullout compares it with the pullout resistance.
		base.CalcGridPressure(height, vseis, vrein);

		// The static case uses index 0 factors, and the live components take Gd_EV[0] under
		// NHIDesign and Gd_LL[0] otherwise. Example: Tension_Pa 400 with Gd_EV[0] 1.35 becomes
		// 540.
		if (vseis == false)
		{
			vrein.Tension_Pa *= _structure.Factors.Gd_EV[0];
			if (_Section.TheWall.Geometry.water)
			{
				vrein.Tension_Paw1 *= _structure.Factors.Gd_EV[0];
				vrein.Tension_Paw2 *= _structure.Factors.Gd_EV[0];
				vrein.Tension_Paw3 *= _structure.Factors.Gd_EV[0];
			}
			if (GlobalVar.Preferences.NHIDesign)
			{
				vrein.Tension_Pasll *= _structure.Factors.Gd_EV[0];
				vrein.Tension_Pasll2 *= _structure.Factors.Gd_EV[0];
			}
			else
			{
				vrein.Tension_Pasll *= _structure.Factors.Gd_LL[0];
				vrein.Tension_Pasll2 *= _structure.Factors.Gd_LL[0];
			}
			vrein.Tension_Pasdl *= _structure.Factors.Gd_ES[0];
			vrein.Tension_Pasmndl *= _structure.Factors.Gd_EV[0];
			vrein.Tension_PasBous *= _structure.Factors.Gd_LL[0];
			//  'Add Up for All cases
			vrein.Tension = vrein.Tension_Pa + vrein.Tension_Pasll + vrein.Tension_Pasll2 + vrein.Tension_Pasdl + vrein.Tension_Pasmndl + vrein.Tension_PasBous;
			// Tension2 leaves out both live strips and the Boussinesq part.
			vrein.Tension2 = vrein.Tension_Pa + vrein.Tension_Pasdl + vrein.Tension_Pasmndl;
		}
		else
		{
			//Factored Tensions're always 0.9
			vrein.Tension_Pa *= _structure.Factors.Gd_EV[2];
			// The seismic case repeats the same pattern with index 2 factors.
			if (_Section.TheWall.Geometry.water)
			{
				vrein.Tension_Paw1 *= _structure.Factors.Gd_EV[2];
				vrein.Tension_Paw2 *= _structure.Factors.Gd_EV[2];
				vrein.Tension_Paw3 *= _structure.Factors.Gd_EV[2];
			}
			if (GlobalVar.Preferences.NHIDesign)
			{
				vrein.Tension_Pasll *= _structure.Factors.Gd_EV[2];
				vrein.Tension_Pasll2 *= _structure.Factors.Gd_EV[2];
			}
			else
			{
				vrein.Tension_Pasll *= _structure.Factors.Gd_LL[2];
				vrein.Tension_Pasll2 *= _structure.Factors.Gd_LL[2];
			}
			vrein.Tension_Pasdl *= _structure.Factors.Gd_ES[2];
			vrein.Tension_Pasmndl *= _structure.Factors.Gd_EV[2];
			vrein.Tension_PasBous *= _structure.Factors.Gd_LL[2];
			//'Add Up for All   'add up seismic tension to restrain
			vrein.Tension = vrein.Tension_Pa + vrein.Tension_Pasll + vrein.Tension_Pasll2 + vrein.Tension_Pasdl + vrein.Tension_Pasmndl + vrein.Tension_PasBous;
			vrein.Tension2 = vrein.Tension_Pa + vrein.Tension_Pasdl + vrein.Tension_Pasmndl;
		}
	}
	//####
	public override void CalcTensionBousinesq()
	{
		// When the section's Bousinesq option is set, rebuilds BousqInt with one cBousinesq per
		// reinforcement, computed at its Origin.Y, and stores its Ph as that layer's
		// Tension_PasBous. With the option off, the method returns and earlier values stay in
		// place.
		if (!_Section.Bousinesq)
            return;
		int i;
		_structure.BousqInt = new List<cBousinesq>();
		for (i = 0; i < _structure.Reinforcing.Count; i++)
		{
			// GlobalVar.Results.bous_int is overwritten on each pass, so after the loop it holds
			// the last layer's object.
			GlobalVar.Results.bous_int = new cBousinesq(_Section, _Section.TheWall, _structure.Reinforcing[i].Origin.Y);
			GlobalVar.Results.bous_int.Horiz = GlobalVar.Results.bous_int.Ph;
			_structure.BousqInt.Add(GlobalVar.Results.bous_int);
			_structure.Reinforcing[i].Tension_PasBous = GlobalVar.Results.bous_int.Horiz;
		}
	}


		//### get the first group of grids
	public override void CalcExtGridPressure(double height, double length)
	{
		base.CalcExtGridPressure(height, length);
	}

		//### See if factored bearing is greater than ultimate for reinforcement /Actual test Between external Stability, Ext grids are same as Int
	public override bool TensionOk(double tens)
	{
		return base.TensionOk(tens);
	}

		//### test with the seismic Factored bearing is greater than ultimate for reinforcement Actual test Between external Stability, Ext grids are same as Int
	public override bool TensionSOk(double tens)
	{
		return base.TensionSOk(tens);
	}

	 // ## Returns the past Rankine stability line
	public override double GetPastFP(int idx)
	{
		return base.GetPastFP(idx);
	}

 		//'##Returns the Rankine stability line (to the Uls surface) for the grid#
	public override double SetGridPastFP(int idx)
	{
		return base.SetGridPastFP(idx);
	}
		//####
	public override double GetConfinement(int idx)
		{
		// Returns the factored vertical force over the embedded length Le of reinforcement idx,
		// which CalcPullout turns into resistance. The force is overburden depth x gamma x Le x
		// Gd_EV[1], plus slope fill when the slope toe lies before the grid end, plus dead and
		// MNDot strip loads over the part of each strip overlapping the resisting zone. Example:
		// depth 3, gamma 120, Le 4 and Gd_EV[1] 1.0 give 1440 before any additions.
		double res = 0d;
		double slopeHeight;
		
		double len;
		double f_res;
		// tan_rho and RHO come from InternalEP.FRho. CalcPullout returns early when tan_rho is 0,
		// so the division in pstlng_x below stays finite on that path.
		double tan_rho = Math.Tan(_structure.InternalEP.FRho);
		double RHO = Util.HalfPI - _structure.InternalEP.FRho;
		double ht = _structure.Reinforcing[idx].Origin.Y;
		// Each load point offset is shifted by ht times the tangent of the face angle, so it is
		// measured at this layer's height.
		double ls = _structure.GeoPts.LLOffset.X + ht * Math.Tan(_structure.InternalEP.FFaceAngle);
		double ls2 = _structure.GeoPts.SlopeOffLLW.X + ht * Math.Tan(_structure.InternalEP.FFaceAngle);
		double dl = _structure.GeoPts.DLOffset.X + ht * Math.Tan(_structure.InternalEP.FFaceAngle);
		double dl2 = _structure.GeoPts.SlopeOffDLW.X + ht * Math.Tan(_structure.InternalEP.FFaceAngle);
		double mndot = _structure.GeoPts.MNDotOffset.X + ht * Math.Tan(_structure.InternalEP.FFaceAngle);
		// pstlng is the horizontal distance at this layer to the line at FRho, plus the block
		// depth, less the face offset.
		double pstlng = ht * Math.Tan(RHO) + Proc.GetBlockDepth() - ht * Math.Tan(_structure.InternalEP.FFaceAngle);
		double grdlngth = _structure.Reinforcing[idx].Lngth;
		double slopePstLng = (_structure.GeoPts.SlopeOff.X - _structure.GeoPts.SlopeToe.X) * Math.Tan(_structure.Geometry.SlopeAngle);

		double ls_x = GetDepth(_structure.Reinforcing[idx].Origin.Y) * _structure.InternalSoil.Gamma * _structure.Reinforcing[idx].Le * _structure.Factors.Gd_EV[1];
		res = ls_x;
		//#Adjust Loadings for Internal Stability Check
		double ht_x = _structure.Reinforcing[idx].Origin.Y;
		// pstlng_x and grdlngth_x mark the start of the resisting zone and the grid end that the
		// surcharge tests below compare against.
		double pstlng_x = ht_x / tan_rho + _structure.GeoPts.BottomBack.X;
		double grdlngth_x = _structure.Reinforcing[idx].Lngth + ht_x * Math.Tan(_structure.Geometry.Alpha - Util.HalfPI);
		double slopeH;
		
		// Slope fill counts only with a nonzero slope whose toe lies before the grid end.
		if (_structure.Geometry.SlopeAngle != 0.0 && _structure.GeoPts.SlopeToe.X < _structure.Reinforcing[idx].Origin.X + _structure.Reinforcing[idx].Lngth)
		{
			slopeHeight = Math.Tan(_structure.Geometry.SlopeAngle);
			// When ls passes the grid length or the grid end falls within SlopeLength, the fill
			// over Le is the mean of the fill heights at the zone start and at the grid end. Every
			// slope case uses Gd_EV[3] with seismic on and Gd_EV[1] otherwise.
			if (ls > _structure.Reinforcing[idx].Lngth || (grdlngth + ht * Math.Tan(_structure.InternalEP.FFaceAngle)) <= _structure.Geometry.SlopeLength)
			{
				if ((pstlng - GetDepth(_structure.Reinforcing[idx].Origin.Y) * Math.Tan(_structure.InternalEP.FFaceAngle)) > _structure.GeoPts.SlopeToe.X)
					slopeH = (pstlng - GetDepth(_structure.Reinforcing[idx].Origin.Y) * Math.Tan(_structure.InternalEP.FFaceAngle) - _structure.GeoPts.SlopeToe.X) * Math.Tan(_structure.Geometry.SlopeAngle);
				else
					slopeH = GetDepth(_structure.Reinforcing[idx].Origin.Y);
				len =(grdlngth - GetDepth(_structure.Reinforcing[idx].Origin.Y) * Math.Tan(_structure.InternalEP.FFaceAngle) - _structure.GeoPts.SlopeToe.X) * Math.Tan(_structure.Geometry.SlopeAngle);
				if (_structure.Seismic.SeismicOn)
					res += ((slopeH+len) / 2.0 * _structure.InternalSoil.Gamma * _structure.Reinforcing[idx].Le * _structure.Factors.Gd_EV[3]);
				else
					res += ((slopeH+len) / 2.0 * _structure.InternalSoil.Gamma * _structure.Reinforcing[idx].Le * _structure.Factors.Gd_EV[1]);
			}
			else if ((pstlng + ht * Math.Tan(_structure.InternalEP.FFaceAngle)) >= _structure.Geometry.SlopeLength)
			{
				if (_structure.Seismic.SeismicOn)
				{
					res += slopePstLng * _structure.InternalSoil.Gamma * _structure.Reinforcing[idx].Le * _structure.Factors.Gd_EV[3];
				}
				else
				{
					res += slopePstLng * _structure.InternalSoil.Gamma * _structure.Reinforcing[idx].Le * _structure.Factors.Gd_EV[1];
				}
			}
			else
			{
				// Otherwise, a trapezoid of fill from the zone start to slopeH is added to a flat
				// rise of slopePstLng from slopeH to the grid end; this term is a length times a
				// height and carries no Le.
				slopeH = _structure.Geometry.SlopeLength + GetDepth(_structure.Reinforcing[idx].Origin.Y) * Math.Tan(_structure.InternalEP.FFaceAngle);
				len = (pstlng - GetDepth(_structure.Reinforcing[idx].Origin.Y) * Math.Tan(_structure.InternalEP.FFaceAngle)) * Math.Tan(_structure.Geometry.SlopeAngle);
				f_res = slopePstLng;
				
				if (_structure.Seismic.SeismicOn)
				{
					res += ((len + f_res) / 2.0 * (slopeH - pstlng) + (grdlngth - slopeH) * f_res) * _structure.InternalSoil.Gamma * _structure.Factors.Gd_EV[3];
				}
				else
				{
					res += ((len + f_res) / 2.0 * (slopeH - pstlng) + (grdlngth - slopeH) * f_res) * _structure.InternalSoil.Gamma * _structure.Factors.Gd_EV[1];
				}
			}
		}
		//        '#####
		if ((_structure.Geometry.DeadLoad > 0.0) && (dl < grdlngth_x))
		{
			if ((dl < pstlng_x) && (_structure.GeoPts.SlopeOffDLW.X > grdlngth_x))
			{
				if (_structure.Seismic.SeismicOn)
                {
                    res += _structure.Geometry.DeadLoad * _structure.Reinforcing[idx].Le * _structure.Factors.Gd_ES[3];
                }
				else
                {
                    res += _structure.Geometry.DeadLoad * _structure.Reinforcing[idx].Le * _structure.Factors.Gd_ES[1];
                }
			}
			else if (_structure.GeoPts.SlopeOffDLW.X > grdlngth_x && dl > pstlng_x)
			{
				if (_structure.Seismic.SeismicOn)
                {
                    res += _structure.Geometry.DeadLoad * (grdlngth_x - dl) * _structure.Factors.Gd_ES[3];
                }
				else
                {
                    res += _structure.Geometry.DeadLoad * (grdlngth_x - dl) * _structure.Factors.Gd_ES[1];
                }
			}
			else if (dl < pstlng_x & _structure.GeoPts.SlopeOffDLW.X > pstlng_x)
			{
				if (_structure.Seismic.SeismicOn)
				{
					res += _structure.Geometry.DeadLoad * (_structure.GeoPts.SlopeOffDLW.X - pstlng_x) * _structure.Factors.Gd_ES[3];
				}
				else
                {
                    res += _structure.Geometry.DeadLoad * (_structure.GeoPts.SlopeOffDLW.X - pstlng_x) * _structure.Factors.Gd_ES[1];
                }
			}
		}
		//'#####
		if (GlobalVar.Preferences.MNDotSurcharge == true)
		{
			if ((mndot < pstlng_x) && (_structure.GeoPts.SlopeOffMNDotW.X > grdlngth_x))
			{
				if (_structure.Seismic.SeismicOn)
                {
                    res += _structure.Geometry.MNDotLoad * _structure.Reinforcing[idx].Le * _structure.Factors.Gd_EV[3];
                }
				else
                {
                    res += _structure.Geometry.MNDotLoad * _structure.Reinforcing[idx].Le * _structure.Factors.Gd_EV[1];
                }
			}
			else if (_structure.GeoPts.SlopeOffMNDotW.X > grdlngth_x && mndot > pstlng_x && mndot < grdlngth_x)
			{
				if (_structure.Seismic.SeismicOn)
                {
                    res += _structure.Geometry.MNDotLoad * (grdlngth_x - mndot) * _structure.Factors.Gd_EV[3];
                }
                else
                {
                    res += _structure.Geometry.MNDotLoad * (grdlngth_x - mndot) * _structure.Factors.Gd_EV[1];
                }
			}
			else if (mndot < pstlng_x)
			{
				if (_structure.Seismic.SeismicOn)
                {
                    res += _structure.Geometry.MNDotLoad * (_structure.GeoPts.SlopeOffMNDotW.X - pstlng_x) * _structure.Factors.Gd_EV[3];
                }
                else
                {
                    res += _structure.Geometry.MNDotLoad * (_structure.GeoPts.SlopeOffMNDotW.X - pstlng_x) * _structure.Factors.Gd_EV[1];
                }
			}
		    else if (_structure.Seismic.SeismicOn)
            {
		        res += _structure.Geometry.MNDotLoad * (_structure.GeoPts.SlopeOffMNDotW.X - mndot) * _structure.Factors.Gd_EV[3];
            }
            else
            {
                res += _structure.Geometry.MNDotLoad * (_structure.GeoPts.SlopeOffMNDotW.X - mndot) * _structure.Factors.Gd_EV[1];
            }
		}

		return res;
	}

	private double getConfinement_S(int idx)
	{
		double slopeH;
		double len;
		double Act_res = GetDepth(_structure.Reinforcing[idx].Origin.Y) * _structure.InternalSoil.Gamma * _structure.Reinforcing[idx].Le * _structure.Factors.Gd_EV[3];
		double tan_rho = Math.Tan(_structure.InternalEP.FRho);
		double ht = _structure.Geometry.DesignHt - GetDepth(_structure.Reinforcing[idx].Origin.Y);
		double pstlng = ht / tan_rho + _structure.GeoPts.BottomBack.X;
		double grdlngth = _structure.Reinforcing[idx].Lngth + ht * Math.Tan(_structure.Geometry.Alpha - Util.HalfPI);
		if (!(_structure.Geometry.SlopeAngle == 0.0))
		{
			slopeH = Math.Tan(_structure.Geometry.SlopeAngle);
			
			len = (pstlng - _structure.GeoPts.SlopeToe.X) * slopeH;
			if (grdlngth < _structure.GeoPts.SlopeOff.X)
				slopeH = (grdlngth - _structure.GeoPts.SlopeToe.X) * slopeH;
			else
				slopeH = _structure.GeoPts.SlopeOff.Y - _structure.GeoPts.SlopeToe.Y;
				//## Get the slope confinement
			Act_res += ((len + slopeH) / 2.0 * (grdlngth - pstlng) * _structure.InternalSoil.Gamma * _structure.Factors.Gd_ES[3]);
		}
		return Act_res;
	}

	///###### Check the pullout of the reinforcement
	public override void CalcPullout()
	{
		// For each reinforcement, sets Le, gets its confinement and computes the pullout
		// resistance 2 x confinement x tan(phi) x Ci x Alpha x RF_PO[0], capped at Tult_M.
		// Example: confinement 1440, phi 30 degrees, Ci 0.8, Alpha 0.8 and RF_PO[0] 0.9 give about
		// 957.8.
		double res;
		int i;
		double tan_rho = Math.Tan(_structure.InternalEP.FRho);
		// When the tangent of FRho is zero, every pullout value is left untouched.
		if (tan_rho == 0.0)
		{
			return;
		}
		if (_structure.Reinforcing.Count > 0)
		{
			for (i = 0; i < _structure.Reinforcing.Count; i++)
			{
				// Le comes from GetPastFP, except in a new calculation with Batter under 20
				// degrees, where SetGridPastFP supplies it.
				if (_structure.CalcMode != TCalcMode.cmNewCalc || _structure.Geometry.Batter >= Util.Radians(20.0))
					_structure.Reinforcing[i].Le = GetPastFP(i);
				else
					//'original'
					_structure.Reinforcing[i].Le = SetGridPastFP(i);
                res = GetConfinement(i);
				//'Pullout
				if (_structure.Reinforcing[i].Alpha == 0.0)
				{
                    System.Windows.Forms.MessageBox.Show("Alpha = 0");
					_structure.Reinforcing[i].Alpha = 0.8;
				}
				_structure.Reinforcing[i].Pullout = 2.0 * res * Math.Tan(_structure.InternalSoil.Phi) * _structure.Reinforcing[i].Ci * _structure.Reinforcing[i].Alpha * _structure.Factors.RF_PO[0];
				if (_structure.Reinforcing[i].Pullout > _structure.Reinforcing[i].Tult_M)
					_structure.Reinforcing[i].Pullout = _structure.Reinforcing[i].Tult_M;
				// A Tension2 at or below 0 is set to 1.0, so the ratio Pullout / Tension2 below is
				// finite and positive.
				if (_structure.Reinforcing[i].Tension2 <= 0.0)
					_structure.Reinforcing[i].Tension2 = 1.0;
				if (_structure.CalcMode == TCalcMode.cmNewCalc)
				{
					if (_structure.Seismic.SeismicOn)
					{
						// While TSTension is positive, within Tult_M and above SPullout, the grid
						// grows by Increment, and Le, the confinement and SPullout (with RF_PO[1])
						// are recomputed.
						if (_structure.Reinforcing[i].TSTension > 0.0)
                            while (_structure.Reinforcing[i].TSTension <= _structure.Reinforcing[i].Tult_M && _structure.Reinforcing[i].SPullout / _structure.Reinforcing[i].TSTension < 1.0)
                            {
                                _structure.Reinforcing[i].Lngth = _structure.Reinforcing[i].Lngth + _structure.Geometry.Increment;
                                _structure.Reinforcing[i].Le = GetPastFP(i);
                                res = GetConfinement(i);
                                _structure.Reinforcing[i].SPullout = 2.0 * res * Math.Tan(_structure.InternalSoil.Phi) * _structure.Reinforcing[i].Ci * _structure.Reinforcing[i].Alpha * _structure.Factors.RF_PO[1];
                                if (_structure.Reinforcing[i].SPullout > _structure.Reinforcing[i].Tult_M)
                                    _structure.Reinforcing[i].SPullout = _structure.Reinforcing[i].Tult_M;
                            }
					}
					// Static lengthening ends once Pullout / Tension2 reaches 1. Pullout is capped
					// at Tult_M and the loop requires Tension2 <= Tult_M, so a Pullout that
					// reaches the cap always ends the loop.
					while (_structure.Reinforcing[i].Tension2 <= _structure.Reinforcing[i].Tult_M && _structure.Reinforcing[i].Pullout / _structure.Reinforcing[i].Tension2 < 1.0)
					{

						_structure.Reinforcing[i].Lngth = _structure.Reinforcing[i].Lngth + _structure.Geometry.Increment;
						_structure.Reinforcing[i].Le = GetPastFP(i);
						res = GetConfinement(i);
						_structure.Reinforcing[i].Pullout = 2.0 * res * Math.Tan(_structure.InternalSoil.Phi) * _structure.Reinforcing[i].Ci * _structure.Reinforcing[i].Alpha * _structure.Factors.RF_PO[0];
						if (_structure.Reinforcing[i].Pullout > _structure.Reinforcing[i].Tult_M)
							_structure.Reinforcing[i].Pullout = _structure.Reinforcing[i].Tult_M;
					}
				}
				else
				{
					//If NOT cmNewCalc
					if (_structure.Seismic.SeismicOn)
					{
						// Outside new calculations the length is kept, and only the seismic
						// resistance is computed from the same confinement.
						_structure.Reinforcing[i].SPullout = 2.0 * res * Math.Tan(_structure.InternalSoil.Phi) * _structure.Reinforcing[i].Ci * _structure.Reinforcing[i].Alpha * _structure.Factors.RF_PO[1];
						if (_structure.Reinforcing[i].SPullout > _structure.Reinforcing[i].Tult_M)
							_structure.Reinforcing[i].SPullout = _structure.Reinforcing[i].Tult_M;
					}
				}
				if (_structure.OFoS.Pullout < 0.0)
					_structure.OFoS.Pullout = 0.0;
				if (_structure.seisOFoS.Pullout < 0.0)
					_structure.seisOFoS.Pullout = 0.0;
			}
		}
	}

	// ############################################################################################################################
	
	public override double GetNormal(int idx)
	{
		// Returns the factored normal force on layer idx for sliding along it. The force is
		// weights 2 to 6, plus the facing weight unless FaceShear is set, plus the vertical
		// components (sine of ResultAngle) of the external thrusts, plus the dead load lying
		// within the layer's length.
		double res;
		double x;
		double s;
		double q;
		double ff;
		double esFactor;
		
			//'#### Normal force for sliding
			if (_structure.Seismic.SeismicOn && (_Section.DesignMethod == TDesignMethod.AASHTO_LRFD || _Section.DesignMethod == TDesignMethod.AASHTO_LRFD_2012 || _Section.DesignMethod == TDesignMethod.CAN_CSA_S6))
			{
				// The seismic branch applies to AASHTO_LRFD, AASHTO_LRFD_2012 and CAN_CSA_S6, uses
				// FPae with index 2 and 3 factors, and sets esFactor for the dead load added
				// below.
				res = (GlobalVar.Results.Weight[2] + GlobalVar.Results.Weight[3] + GlobalVar.Results.Weight[4] + GlobalVar.Results.Weight[5] + GlobalVar.Results.Weight[6]) * _structure.Factors.Gd_EV[3];
				if (!GlobalVar.Preferences.FaceShear)
					res += GlobalVar.Results.Weight[1] * _structure.Factors.Gd_DC[1];
				//#### Seismic case
				x = _structure.ExternalEP.FPae * Math.Sin(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_EH[2];
				s = _structure.ExternalEP.FPaS * Math.Sin(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_LL[2];
				q = _structure.ExternalEP.FPaSD * Math.Sin(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_ES[2];
				ff = _structure.ExternalEP.FPaSMNDot * Math.Sin(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_EV[2];
				res += x + s + q + ff;
				esFactor = _structure.Factors.Gd_ES[3];
			}
			else
			{
				//'#####Non-Seismic caseS
				res = (GlobalVar.Results.Weight[2] + GlobalVar.Results.Weight[3] + GlobalVar.Results.Weight[4] + GlobalVar.Results.Weight[5] + GlobalVar.Results.Weight[6]) * _structure.Factors.Gd_EV[1];
				// Example: FPa 2000, ResultAngle 0.2 rad and Gd_EH[0] 1.5 give 2000 x 0.1987 x 1.5
				// = 596.
				x = _structure.ExternalEP.FPa * Math.Sin(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_EH[0];
				s = _structure.ExternalEP.FPaS * Math.Sin(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_LL[0];
				q = _structure.ExternalEP.FPaSD * Math.Sin(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_ES[0];
				ff = _structure.ExternalEP.FPaSMNDot * Math.Sin(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_EV[0];
				res += x + s + q + ff;
				if (!GlobalVar.Preferences.FaceShear)
					//'w(3) is the facing element only
					res += GlobalVar.Results.Weight[1] * _structure.Factors.Gd_DC[1];
				esFactor = _structure.Factors.Gd_ES[1];
			}
			// pstlng is the layer's length plus the batter offset over its height below DesignHt.
			double ht = _structure.Geometry.DesignHt - GetDepth(_structure.Reinforcing[idx].Origin.Y);
			double pstlng = _structure.Reinforcing[idx].Lngth + ht * Math.Tan(_structure.Geometry.Batter);
			//# Add surcharge not taken by wall
			if (_structure.Geometry.DeadLoad > 0.0)
				if (_structure.Geometry.DeadOffset < pstlng)
                {
                    // The dead strip counts from DeadOffset to DeadWidth when DeadWidth lies
                    // inside pstlng, and to pstlng otherwise. Example: offset 2, width 6, pstlng
                    // 10, load 250 and esFactor 1.0 add 1000.
                    if (_structure.Geometry.DeadWidth < pstlng)
                    {
                        res += ((_structure.Geometry.DeadWidth - _structure.Geometry.DeadOffset) * _structure.Geometry.DeadLoad * esFactor);
                    }
                    else
                    {
                        res += ((pstlng - _structure.Geometry.DeadOffset) * _structure.Geometry.DeadLoad * esFactor);
                    }
                }

			return res;
	}
		//'#### Driving forces = Normal pressure
	public override void GetDrivingForces(double depth, double lngth)
	{
		base.GetDrivingForces(depth, lngth);

	}

	// ####================================================================================================
	public override bool CalcSlidingRein()
	{
		// Checks sliding along each reinforcement layer, working from the last list entry toward
		// the first. Resistance is the GetNormal force with Cd-reduced friction on the covered
		// fraction, plus face shear unless FaceShear is set; it is set against the horizontal
		// components of the external thrusts. Returns false if any stored ratio is below 1.
		double fr = 0.0;
		double fu = 0.0;
		int i;
		double x;
		double s;
		double q;
		double ff;
		double f_smnot;
		double ka;
		double kh;
		double kk;
		
		
		if (_structure.Reinforcing.Count > 0)
		{
			// Reaching an rfinterm layer returns true at once, so entries earlier in the list are
			// not processed and the minimum test at the end is skipped.
			for (i = (_structure.Reinforcing.Count - 1); i >= 0; i-- )
			{
				//'#### This is so second grid is not shorter than bottom most grid
				if (_structure.Reinforcing[i].Reintype == TReinTypes.rfinterm)
					return true;
				// In a new calculation no layer is left shorter than FreinLength.
				if (_structure.CalcMode == TCalcMode.cmNewCalc)
					//#If Freinlength has been adjusted from the Frictionlength then re-adjust all else
					if (_structure.Reinforcing[i].Lngth < GlobalVar.Results.FreinLength)
						_structure.Reinforcing[i].Lngth = GlobalVar.Results.FreinLength;
				//#####
				x = 0d;
				s = 0d;
				q = 0d;
				ff = 0d;
				// Reactions are recomputed at this layer's height and length before GetNormal and
				// the thrust fields are read.
				CalcReactions(_structure.Reinforcing[i].Origin.Y, _structure.Reinforcing[i].Lngth);
				
				//'What is the normal force and the coefficient of Friction
				double p1 = GetNormal(i);
				
				//'Set resisting and driving forces depend on point
				//'Factored soil top generic phi
				if (_Section.DesignMethod == TDesignMethod.AASHTO_LRFD && _structure.Seismic.SeismicOn)
				{
					//'Strength I
					fu = p1 * Math.Tan(_structure.InternalSoil.Phi) * _structure.Reinforcing[i].Cd;
					// The seismic ratio applies full Cd friction to p1 plus factored shear, and
					// sets it against the static and seismic thrusts with half of FPae. It is
					// stored only on SeisOFoS and does not enter the return value.
					if (!GlobalVar.Preferences.FaceShear)
						fu += GetShear(i) * _structure.Factors.RF_SLRein[1];
					x = _structure.ExternalEP.FPa * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_EH[2];
					double fpae1 = _structure.ExternalEP.FPae * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_EH[2];
					double fpi = _structure.ExternalEP.FPir;
					double fpif = _structure.ExternalEP.FPif;
					ka = _structure.ExternalEP.FPaS * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_LL[2];
					kh = _structure.ExternalEP.FPaSD * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_ES[2];
					kk = _structure.ExternalEP.FPaC * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_LL[2];
					fr = x + fpae1 / 2.0 + fpi + fpif + ka + kh - kk;
					_structure.Reinforcing[i].SeisOFoS.SlidingRein = fu / fr;
				}
				// The covered fraction takes Cd on its friction and the rest takes full tan(phi).
				// Example: PercentCoverage 0.6, p1 1000, phi 30 degrees and Cd 0.8 give 277.1 +
				// 230.9 = 508.0.
				fu = _structure.Reinforcing[i].PercentCoverage * p1 * Math.Tan(_structure.InternalSoil.Phi) * _structure.Reinforcing[i].Cd;
				fu += (1d - _structure.Reinforcing[i].PercentCoverage) * p1 * Math.Tan(_structure.InternalSoil.Phi);
				if (!GlobalVar.Preferences.FaceShear)
					fu += GetShear(i);

				x = _structure.ExternalEP.FPa * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_EH[0];
				s = _structure.ExternalEP.FPaS * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_LL[0];
				q = _structure.ExternalEP.FPaSD * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_ES[0];
				ff = _structure.ExternalEP.FPaC * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_LL[0];
				f_smnot = _structure.ExternalEP.FPaSMNDot * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_EV[0];
				// The driving force subtracts the FPaC term and adds the other thrust components.
				fr = x + s + q - ff + f_smnot;
				
				// In a new calculation with a positive driving force, all reinforcement is
				// lengthened by Increment until fu / fr reaches 1. Going beyond four times Ht
				// shows a message and returns false at once.
				if (_structure.CalcMode == TCalcMode.cmNewCalc && fr > 0.0)
				{
				  //   'Find the diameter of the resisting force to see if it is has enough nominal resistance
					 while ((fu / fr < 1.0))
					 {
						LengthenReinforcing(_structure.Geometry.Increment);
						if (GlobalVar.Results.FreinLength > 4f * _structure.Geometry.Ht)
						{
							System.Windows.Forms.MessageBox.Show("Length exceeds 4 x height, aborting calculation");
							return false;
						}

						CalcReactions(_structure.Reinforcing[i].Origin.Y, _structure.Reinforcing[i].Lngth);
						p1 = GetNormal(i);
						fu = _structure.Reinforcing[i].PercentCoverage * p1 * Math.Tan(_structure.InternalSoil.Phi) * _structure.Reinforcing[i].Cd;
						fu += (1d - _structure.Reinforcing[i].PercentCoverage) * p1 * Math.Tan(_structure.InternalSoil.Phi);
						if (!GlobalVar.Preferences.FaceShear)
							fu += GetShear(i);
						x = _structure.ExternalEP.FPa * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_EH[0];
						s = _structure.ExternalEP.FPaS * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_LL[0];
						q = _structure.ExternalEP.FPaSD * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_ES[0];
						ff = _structure.ExternalEP.FPaC * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_LL[0];
						f_smnot = _structure.ExternalEP.FPaSMNDot * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_EV[0];
						fr = x + s + q - ff + f_smnot;
					}
				}
				//#### This is confusing need to reset the variables for the next grid in series
				fu = _structure.Reinforcing[i].PercentCoverage * p1 * Math.Tan(_structure.InternalSoil.Phi) * _structure.Reinforcing[i].Cd;
				fu += (1d - _structure.Reinforcing[i].PercentCoverage) * p1 * Math.Tan(_structure.InternalSoil.Phi);
				x = _structure.ExternalEP.FPa * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_EH[0];
				s = _structure.ExternalEP.FPaS * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_LL[0];
				q = _structure.ExternalEP.FPaSD * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_ES[0];
				ff = _structure.ExternalEP.FPaC * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_LL[0];
				f_smnot = _structure.ExternalEP.FPaSMNDot * Math.Cos(_structure.ExternalEP.ResultAngle) * _structure.Factors.Gd_EV[0];
				fr = x + s + q - ff + f_smnot;
				_structure.Reinforcing[i].PaExt = x;

				//'Point to the grids
				_structure.Reinforcing[i].PqExt = s;
				_structure.Reinforcing[i].PqdExt = q;
				_structure.Reinforcing[i].PacExt = ff;
				_structure.Reinforcing[i].PqMnDOTExt = f_smnot;
				_structure.Reinforcing[i].FDriving = fr;
				_structure.Reinforcing[i].FaceShear = GetShear(i);  
				_structure.Reinforcing[i].NormalSliding = p1;
				if (!GlobalVar.Preferences.FaceShear)
					fu += GetShear(i);
				
				 _structure.Reinforcing[i].FRresisting = fu;
				// A zero fr gives an infinite ratio, and a negative ratio is replaced by 1000 just
				// below, which passes the final test.
				_structure.Reinforcing[i].OFoS.SlidingRein = fu / fr;
				//   'If the minresult error - just save the last value as minresult this stops the error
				//   'When the wall just barely clears the meeting point
				if (_structure.Reinforcing[i].OFoS.SlidingRein < 0.0)
					_structure.Reinforcing[i].OFoS.SlidingRein = 1000d;
				
			}
		}
		//###Return false if more than one
		double minres = 1000d;
		// The minimum over all layers starts at 1000, so an empty list returns true.
		foreach (cReinforcing rl1 in _structure.Reinforcing)
		{
			if (rl1.OFoS.SlidingRein < minres)
				minres = rl1.OFoS.SlidingRein;
		}
			if (minres < 1.0)
			{
				return false;
			}
			else
			{
				return true;
			}
	}

	public override double GetShear(int i)
	{
		return base.GetShear(i);
	}

	///'##after you have tested external stability and connection failure, put the right tensions forces on the reinforcing grids
	public override void CalcSeismicTension()
	{
		base.CalcSeismicTension();
	}

	//#### paint the wall
	public override void Layout(TCalcMode _vcalc)
	{
		base.Layout(_vcalc);
	}
    }
}

/*
 * Sizes and checks a segmental block wall with reinforcing layers, mostly by passing each step to
 * cReinforcedDesign and replacing only a few parts. SetFaceAngle and the two CalcGridPressure
 * overloads turn the internal earth-pressure resultants into a face angle, a pressure and
 * per-component layer tensions, right after CalcReactions has refreshed _structure.InternalEP for
 * the requested height. CalcSlidingRein and CalcSeismicTension handle the seismic case layer by
 * layer and write results back onto each cReinforcing in _structure.Reinforcing. Layout stacks
 * block rows from the top down, tries a gravity design and, if reinforcing is still needed, runs
 * Calculate as a new calculation and then as a recalculation. It then gathers the lowest factors
 * of safety and the pullout totals onto _Section.TheWall.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MyUtilities;

namespace Analysis
{
    /// <summary>
    /// Design variant built on cReinforcedDesign; it works on the inherited _structure, _Section
    /// and _thewall and reads shared settings from GlobalVar.
    /// </summary>
    public class NCMA09 : cReinforcedDesign
    {
        /// <summary>
        /// Only passes the section on to the base constructor, which sets up the shared state used
        /// by every override below.
        /// </summary>
        public NCMA09(cSection vsection)
            : base(vsection)
        { }

        #region functions
        /// <summary>
        /// Copies the wall batter into the face angle of one of the two earth-pressure objects and
        /// returns it, since a C# assignment yields the assigned value.
        /// </summary>
        public override double SetFaceAngle(string vmethod, bool vlvlpad)
        {
            // Only the exact string "Internal" selects the internal earth pressure; any other
            // value, null included, writes the external one.
            if (vmethod == "Internal")
            { return _structure.InternalEP.FFaceAngle = _Section.TheWall.Geometry.Batter; }
            else
            { return _structure.ExternalEP.FFaceAngle = _Section.TheWall.Geometry.Batter; }
        }
        /// <summary>
        /// This override and all the others down to SetGridLayout only call the base
        /// implementation, so their behaviour is the base class's.
        /// </summary>
        public override void SetupSeismic()
        {
            base.SetupSeismic();
        }
        public override void CalcGeometry(double localht, double lngth)
        {   // set dimensions so all tools work
            base.CalcGeometry(localht, lngth);
        }
        public override void CalcEarthForces(double localht)
        {
            base.CalcEarthForces(localht);
        }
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
        public override void SumForces()
        {
            base.SumForces();
        }
        public override void SumMoments()
        {
            base.SumMoments();
        }
        public override bool CalcOverturning()
        {
            return base.CalcOverturning();
        }
        public override bool CalcSliding()
        {
            return base.CalcSliding();
        }
        public override bool CalcEccentricity()
        {
            return base.CalcEccentricity();
        }
        public override bool CalcBearing()
        {
            return base.CalcBearing();
        }
        public override void SetSlidingLength()
        {
            base.SetSlidingLength();
        }
        public override bool SetOverturningLength()
        {
            return base.SetOverturningLength();
        }
        public override double GetConnection(double normal)
        {   // read tab 4.2 Compute connection strength
            return base.GetConnection(normal);
        }
        public override bool TestLayer()
        {
            return base.TestLayer();
        }
        public override cReinforcing GetNextGrid(cReinforcing vrenrec)
        {   // return next reinforcing to be added
            return base.GetNextGrid(vrenrec);
        }
        public override void SetVerticalSection()
        {   // static and point load failure uncles at bottom of wall and reinforcing layers
            base.SetVerticalSection();
        }
        public override double GetDepth(double vht)
        {   // get max layout depth in mm
            return base.GetDepth(vht);
        }
        public override void SetGridLayout()  // setup grid layout for uniformed and increasing reinforcing
        {   // which for gravity has not layers
            base.SetGridLayout();
        }
        /// <summary>
        /// Returns a lateral pressure for the grid at the given height from the internal
        /// resultants, using 2*FPa/FLocalHeight as the base ordinate of a triangle of height
        /// FLocalHeight whose area is FPa.
        /// </summary>
        public override double CalcGridPressure(double height, bool vseis)
        {   // check this as area of calc is bounded by external loads, while forces are integrated over area
            // need area to be up to surcharge point up to reinforcing length + 1 m
            // does not really work for steeper walls with short surcharge
            CalcReactions(height, GlobalVar.Results.FreinLength);   // do not reset width as Paw1 and Paw3 we want to keep
            // Every path below returns from inside its branch, so this initial zero is never
            // returned.
            double result = 0;
            // The static case adds FPaS and FPaS2 to the driving terms; the seismic case below
            // leaves both out.
            if (vseis == false)
            {
                // Example with ResultAngle 0: FPa 10, FPaS 2, FPaS2 0, FPaSD 1, FPaC 1 and
                // FLocalHeight 4 give (20+2+0+1-1)/4 = 5.5, which is positive, so 5.5 is returned.
                if (((2 * _structure.InternalEP.FPa) + _structure.InternalEP.FPaS + _structure.InternalEP.FPaS2
                        + _structure.InternalEP.FPaSD - _structure.InternalEP.FPaC) / _structure.InternalEP.FLocalHeight > 0)   // if this is negative dominant forces meaningless
                {
                    result = ((2 * _structure.InternalEP.FPa) + _structure.InternalEP.FPaS + _structure.InternalEP.FPaS2
                        + _structure.InternalEP.FPaSD - _structure.InternalEP.FPaC) / _structure.InternalEP.FLocalHeight * Math.Cos(_structure.InternalEP.ResultAngle);
                    return result;
                }
                else
                {
                    // When the combined quotient is zero or negative, only the FPa ordinate is
                    // kept; with FPa 10 and FLocalHeight 4 that is 20/4*cos(ResultAngle) =
                    // 5*cos(ResultAngle).
                    result = ((2 * _structure.InternalEP.FPa)) / _structure.InternalEP.FLocalHeight * Math.Cos(_structure.InternalEP.ResultAngle);
                    return result;
                }
            }
            else
            {
                // Same test as the static case, but only FPaSD is added to 2*FPa before FPaC is
                // subtracted.
                if (((2 * _structure.InternalEP.FPa) + _structure.InternalEP.FPaSD - _structure.InternalEP.FPaC) / _structure.InternalEP.FLocalHeight > 0)   // if this is negative dominant forces meaningless
                {
                    result = ((2 * _structure.InternalEP.FPa) + _structure.InternalEP.FPaSD - _structure.InternalEP.FPaC) / _structure.InternalEP.FLocalHeight
                        * Math.Cos(_structure.InternalEP.ResultAngle);
                    return result;
                }
                else
                {
                    result = ((2 * _structure.InternalEP.FPa)) / _structure.InternalEP.FLocalHeight * Math.Cos(_structure.InternalEP.ResultAngle);
                    return result;
                }
            }
        }
        /// <summary>
        /// Fills every Tension_* component of vrein and its total Tension for the layer at this
        /// height, using the same sign test as the overload above to decide whether the FPaC share
        /// is subtracted.
        /// </summary>
        public override void CalcGridPressure(double height, bool vseis, cReinforcing vrein)
        {   // check this as area of calc is bounded by external loads, while forces are integrated over area
            // need area to be up to surcharge point up to reinforcing length + 1 m
            // does not really work for steeper walls with short surcharge
            CalcReactions(height, GlobalVar.Results.FreinLength);   // do not reset width as Paw1 and Paw3 we want to keep
            // Tension_PasBous is added to every total below but is not assigned anywhere in this
            // method, so its value comes from outside this method.
            CalcTensionBousinesq(height, vrein);
            double WaterOffset = 0; // distance from top of wall to water drain (can be at back or front)
            double ht1 = 0; // depth above water level at wall
            double ht3 = 0; // depth below water level at wall
            double htall = 0;
            double htfr = 0;
            htall = _thewall.Geometry.Ht - _thewall.GeoPts.W_ElevBack.Y;
            htfr = _thewall.Geometry.Ht - _thewall.GeoPts.W_ElevFront.Y;
            // WaterOffset is the depth from the top of the wall to the drain when the back water
            // depth fits within FLocalHeight; otherwise it is FLocalHeight itself.
            if ((_thewall.Geometry.Ht - _thewall.GeoPts.W_ElevBack.Y) <= _structure.InternalEP.FLocalHeight) // front of wall is higher
                WaterOffset = _thewall.Geometry.Ht - _thewall.GeoPts.W_ElevDrain.Y;
            else
                WaterOffset = _structure.InternalEP.FLocalHeight;
            // ht1 is the part of FLocalHeight below WaterOffset. Example: Ht 6, W_ElevBack.Y 4,
            // FLocalHeight 3 gives 2 <= 3, so with W_ElevDrain.Y 4.5 WaterOffset is 1.5 and ht1 is
            // 1.5.
            if (WaterOffset == _structure.InternalEP.FLocalHeight)
                ht1 = 0;
            else
                ht1 = _structure.InternalEP.FLocalHeight - WaterOffset;
            ht3 = ht1;
            double PastTensionOnly = 0;
            // Static case: all components are kept. In the seismic case below, Tension_Pasll and
            // Tension_Pasll2 are always zero.
            if (vseis == false)  // calc not seismic condition
            {
                // A positive quotient means the FPaC share, converted to the same per-height form,
                // is subtracted from each component; otherwise nothing is subtracted.
                if (((2 * _structure.InternalEP.FPa) + _structure.InternalEP.FPaS + _structure.InternalEP.FPaS2 + _structure.InternalEP.FPaSD
                    - _structure.InternalEP.FPaC) / _structure.InternalEP.FLocalHeight > 0)   // if this is zero conservative is to not subtract
                {
                    // FPaC / FLocalHeight * cos(ResultAngle): with FPaC 1, FLocalHeight 4 and
                    // angle 0 this is 0.25.
                    PastTensionOnly = _structure.InternalEP.FPaC / _structure.InternalEP.FLocalHeight * Math.Cos(_structure.InternalEP.ResultAngle);
                    vrein.Tension_Pa = ((2 * _structure.InternalEP.FPa)) / _structure.InternalEP.FLocalHeight * Math.Cos(_structure.InternalEP.ResultAngle) - PastTensionOnly;
                    // ht1 is zero only when WaterOffset equals FLocalHeight, so this divides FPaw1
                    // by the full local height and leaves the two lower water components at zero.
                    if (ht1 == 0)
                    {
                        vrein.Tension_Paw1 = (2 * _structure.InternalEP.FPaw1) / WaterOffset * Math.Cos(_structure.InternalEP.ResultAngle) - PastTensionOnly;
                        vrein.Tension_Paw2 = 0;
                        vrein.Tension_Paw3 = 0;
                    }
                    else
                    {
                        // The zero check on WaterOffset prevents a division by zero for
                        // Tension_Paw1. The division by ht1 below has no such check, but ht1 is
                        // non-zero in this branch.
                        if (WaterOffset > 0)
                            vrein.Tension_Paw1 = (2 * _structure.InternalEP.FPaw1) / WaterOffset * Math.Cos(_structure.InternalEP.ResultAngle) - PastTensionOnly;
                        else
                            vrein.Tension_Paw1 = 0;
                        // Tension_Paw2 repeats Tension_Paw1, and Tension_Paw3 stacks the FPaw3
                        // ordinate over ht1 on top of it.
                        vrein.Tension_Paw2 = vrein.Tension_Paw1;
                        // Example with angle 0 and no FPaC share: Tension_Paw1 2, FPaw3 0.75 and
                        // ht1 1.5 give Tension_Paw3 = 2 + 1.5/1.5 = 3.
                        vrein.Tension_Paw3 = vrein.Tension_Paw1 + (2 * _structure.InternalEP.FPaw3) / ht1 * Math.Cos(_structure.InternalEP.ResultAngle) - PastTensionOnly;
                    }
                    vrein.Tension_Pasll = _structure.InternalEP.FPaS / _structure.InternalEP.FLocalHeight * Math.Cos(_structure.InternalEP.ResultAngle) - PastTensionOnly;
                    vrein.Tension_Pasll2 = _structure.InternalEP.FPaS2 / _structure.InternalEP.FLocalHeight * Math.Cos(_structure.InternalEP.ResultAngle) - PastTensionOnly;
                    vrein.Tension_Pasdl = _structure.InternalEP.FPaSD / _structure.InternalEP.FLocalHeight * Math.Cos(_structure.InternalEP.ResultAngle) - PastTensionOnly;
                    vrein.Tension_Pasmndl = 0;
                    // With water present, the total uses Tension_Paw3 when it is positive and
                    // Tension_Paw1 otherwise, in place of Tension_Pa; without water it uses
                    // Tension_Pa.
                    if (_thewall.Geometry.water == true)
                    {
                        // This test is the mirror of the Tension_Paw3 > 0 test used in the other
                        // three branches, so all branches pick the water component the same way.
                        if (vrein.Tension_Paw3 <= 0)
                            vrein.Tension = vrein.Tension_Paw1 + vrein.Tension_Pasll + vrein.Tension_Pasll2
                                + vrein.Tension_Pasdl + vrein.Tension_Pasmndl + vrein.Tension_PasBous;
                        else
                            vrein.Tension = vrein.Tension_Paw3 + vrein.Tension_Pasll + vrein.Tension_Pasll2
                                + vrein.Tension_Pasdl + vrein.Tension_Pasmndl + vrein.Tension_PasBous;
                    }
                    else
                        vrein.Tension = vrein.Tension_Pa + vrein.Tension_Pasll + vrein.Tension_Pasll2
                                + vrein.Tension_Pasdl + vrein.Tension_Pasmndl + vrein.Tension_PasBous;
                }
                else
                {
                    // In the static fallback, a negative FPa gives a zero Tension_Pa rather than a
                    // negative one.
                    if (_structure.InternalEP.FPa >= 0)
                        vrein.Tension_Pa = ((2 * _structure.InternalEP.FPa)) / _structure.InternalEP.FLocalHeight * Math.Cos(_structure.InternalEP.ResultAngle);
                    else
                        vrein.Tension_Pa = 0;
                    // Same water split as the branch above, but without the PastTensionOnly
                    // deduction.
                    if (ht1 == 0)
                    {
                        vrein.Tension_Paw1 = (2 * _structure.InternalEP.FPaw1) / WaterOffset * Math.Cos(_structure.InternalEP.ResultAngle);
                        vrein.Tension_Paw2 = 0;
                        vrein.Tension_Paw3 = 0;
                    }
                    else
                    {
                        if (WaterOffset > 0)
                            vrein.Tension_Paw1 = (2 * _structure.InternalEP.FPaw1) / WaterOffset * Math.Cos(_structure.InternalEP.ResultAngle);
                        else
                            vrein.Tension_Paw1 = 0;
                        vrein.Tension_Paw2 = vrein.Tension_Paw1;
                        vrein.Tension_Paw3 = vrein.Tension_Paw1 + (2 * _structure.InternalEP.FPaw3) / ht1 * Math.Cos(_structure.InternalEP.ResultAngle);
                    }
                    // When the combined quotient is not positive, none of the surcharge components
                    // contribute to the static tension.
                    vrein.Tension_Pasll = 0;
                    vrein.Tension_Pasll2 = 0;
                    vrein.Tension_Pasdl = 0;
                    vrein.Tension_Pasmndl = 0;
                    if (_thewall.Geometry.water == true)
                    {
                        if (vrein.Tension_Paw3 > 0)
                            vrein.Tension = vrein.Tension_Paw3 + vrein.Tension_Pasll + vrein.Tension_Pasll2
                                + vrein.Tension_Pasdl + vrein.Tension_Pasmndl + vrein.Tension_PasBous;
                        else
                            vrein.Tension = vrein.Tension_Paw1 + vrein.Tension_Pasll + vrein.Tension_Pasll2
                                + vrein.Tension_Pasdl + vrein.Tension_Pasmndl + vrein.Tension_PasBous;
                    }
                    else
                        vrein.Tension = vrein.Tension_Pa + vrein.Tension_Pasll + vrein.Tension_Pasll2
                            + vrein.Tension_Pasdl + vrein.Tension_Pasmndl + vrein.Tension_PasBous;
                }
            }
            else    // calc is seismic
            {
                // Seismic test: leaves out FPaS and FPaS2, matching the seismic path of the
                // pressure overload above.
                if (((2 * _structure.InternalEP.FPa) + _structure.InternalEP.FPaSD - _structure.InternalEP.FPaC) / _structure.InternalEP.FLocalHeight > 0)   // if this is zero conservative is to not subtract
                {
                    // Only Tension_Pasdl among the surcharge components survives in the seismic
                    // total, and the FPaC share is subtracted from each kept component.
                    PastTensionOnly = _structure.InternalEP.FPaC / _structure.InternalEP.FLocalHeight * Math.Cos(_structure.InternalEP.ResultAngle);
                    vrein.Tension_Pa = ((2 * _structure.InternalEP.FPa)) / _structure.InternalEP.FLocalHeight * Math.Cos(_structure.InternalEP.ResultAngle) - PastTensionOnly;
                    if (ht1 == 0)
                    {
                        vrein.Tension_Paw1 = (2 * _structure.InternalEP.FPaw1) / WaterOffset * Math.Cos(_structure.InternalEP.ResultAngle) - PastTensionOnly;
                        vrein.Tension_Paw2 = 0;
                        vrein.Tension_Paw3 = 0;
                    }
                    else
                    {
                        if (WaterOffset > 0)
                            vrein.Tension_Paw1 = (2 * _structure.InternalEP.FPaw1) / WaterOffset * Math.Cos(_structure.InternalEP.ResultAngle) - PastTensionOnly;
                        else
                            vrein.Tension_Paw1 = 0;
                        vrein.Tension_Paw2 = vrein.Tension_Paw1;
                        vrein.Tension_Paw3 = vrein.Tension_Paw1 + (2 * _structure.InternalEP.FPaw3) / ht1 * Math.Cos(_structure.InternalEP.ResultAngle) - PastTensionOnly;
                    }
                    // Zeroed in the seismic case even when FPaS or FPaS2 are non-zero.
                    vrein.Tension_Pasll = 0;
                    vrein.Tension_Pasll2 = 0;
                    vrein.Tension_Pasdl = _structure.InternalEP.FPaSD / _structure.InternalEP.FLocalHeight * Math.Cos(_structure.InternalEP.ResultAngle) - PastTensionOnly;
                    vrein.Tension_Pasmndl = 0;
                    if (_thewall.Geometry.water == true)
                    {
                        if (vrein.Tension_Paw3 > 0)
                            vrein.Tension = vrein.Tension_Paw3 + vrein.Tension_Pasll + vrein.Tension_Pasll2
                                + vrein.Tension_Pasdl + vrein.Tension_Pasmndl + vrein.Tension_PasBous;
                        else
                            vrein.Tension = vrein.Tension_Paw1 + vrein.Tension_Pasll + vrein.Tension_Pasll2
                                + vrein.Tension_Pasdl + vrein.Tension_Pasmndl + vrein.Tension_PasBous;
                    }
                    else
                        vrein.Tension = vrein.Tension_Pa + vrein.Tension_Pasll + vrein.Tension_Pasll2
                                + vrein.Tension_Pasdl + vrein.Tension_Pasmndl + vrein.Tension_PasBous;
                }
                else
                {   // as in the static case, conservative is to not subtract the past force
                    PastTensionOnly = 0;
                    // Unlike the static fallback, Tension_Pa is not clamped at zero here when FPa
                    // is negative.
                    vrein.Tension_Pa = ((2 * _structure.InternalEP.FPa)) / _structure.InternalEP.FLocalHeight * Math.Cos(_structure.InternalEP.ResultAngle) - PastTensionOnly;
                    
                    // Same water split as the other branches; PastTensionOnly is zero here, so the
                    // subtractions change nothing.
                    if (ht1 == 0)
                    {
                        vrein.Tension_Paw1 = (2 * _structure.InternalEP.FPaw1) / WaterOffset * Math.Cos(_structure.InternalEP.ResultAngle) - PastTensionOnly;
                        vrein.Tension_Paw2 = 0;
                        vrein.Tension_Paw3 = 0;
                    }
                    else
                    {
                        if (WaterOffset > 0)
                            vrein.Tension_Paw1 = (2 * _structure.InternalEP.FPaw1) / WaterOffset * Math.Cos(_structure.InternalEP.ResultAngle) - PastTensionOnly;
                        else
                            vrein.Tension_Paw1 = 0;
                        vrein.Tension_Paw2 = vrein.Tension_Paw1;
                        vrein.Tension_Paw3 = vrein.Tension_Paw1 + (2 * _structure.InternalEP.FPaw3) / ht1 * Math.Cos(_structure.InternalEP.ResultAngle) - PastTensionOnly;
                    }
                    vrein.Tension_Pasll = 0;
                    vrein.Tension_Pasll2 = 0;
                    vrein.Tension_Pasdl = 0;
                    vrein.Tension_Pasmndl = 0;
                    if (_thewall.Geometry.water == true)
                    {
                        if (vrein.Tension_Paw3 > 0)
                            vrein.Tension = vrein.Tension_Paw3 + vrein.Tension_Pasll + vrein.Tension_Pasll2
                                + vrein.Tension_Pasdl + vrein.Tension_Pasmndl + vrein.Tension_PasBous;
                        else
                            vrein.Tension = vrein.Tension_Paw1 + vrein.Tension_Pasll + vrein.Tension_Pasll2
                                + vrein.Tension_Pasdl + vrein.Tension_Pasmndl + vrein.Tension_PasBous;
                    }
                    else
                        vrein.Tension = vrein.Tension_Pa + vrein.Tension_Pasll + vrein.Tension_Pasll2
                            + vrein.Tension_Pasdl + vrein.Tension_Pasmndl + vrein.Tension_PasBous;
                }
            }
        }
        /// <summary>
        /// These overrides down to GetDrivingForces again only call the base implementation.
        /// </summary>
        public override void CalcExtGridPressure(double height, double length)
        {
            base.CalcExtGridPressure(height, length);
        }
        public override bool TensionOk(double tens)
        { return base.TensionOk(tens); }
        public override bool TensionSOk(double tens)
        { return base.TensionSOk(tens); }
        public override double GetPastFP(int idx)
        {   // set _pastFP for given reinforcing layer to compute tension
            return base.GetPastFP(idx);
        }
        public override double GetConfinement(int idx)
        {
            return base.GetConfinement(idx);
        }

        public override double SetGridPastFP(int idx)
        {
            return base.SetGridPastFP(idx);
        }
        public override void CalcPullout()
        {
            base.CalcPullout();
        }
        public override double GetNormal(int idx)
        {
            return base.GetNormal(idx);
        }
        public override void GetDrivingForces(double depth, double lngth)
        {
            base.GetDrivingForces(depth, lngth);
        }

        // NCMA says Cr = 1
        public override bool CalcSlidingRein()
        {
            // The base static sliding check runs first; its result decides, after the seismic
            // pass, whether the per-layer seismic factors are looked at at all.
            bool rtn1 = base.CalcSlidingRein();
            // shr is the resisting shear at a layer and pryt is the horizontal driving force above
            // it; both are reset for each layer inside the loop.
            double shr = 0, pryt = 0;
            // Seismic factors are recomputed only when seismic analysis is on. Otherwise the
            // SeisOFoS values already stored on the layers are used in the check below.
            if (_structure.Seismic.SeismicOn)
            {
                // Layers are walked from the last index back to the first, and each one may be
                // lengthened before the next is taken.
                for (int i = _structure.Reinforcing.Count - 1; i >= 0; i--)
                {
                    // CalcReactions must run before GetNormal so that the normal force and the
                    // external pressures belong to this layer's level and length.
                    CalcReactions(_structure.Reinforcing[i].Origin.Y, _structure.Reinforcing[i].Lngth);
                    double rtn = this.GetNormal(i);
                    // First estimate: the whole normal force times tan(Phi) times the layer's Cd,
                    // without the PercentCoverage split used inside the loop.
                    shr = rtn * Math.Tan(_structure.InternalSoil.Phi) * _structure.Reinforcing[i].Cd;
                    // The layer's extra shear from GetShear is added only when the FaceShear
                    // preference is off.
                    if (!GlobalVar.Preferences.FaceShear)
                        shr += GetShear(i);
                    // Each external resultant is reduced to its horizontal part with
                    // cos(ResultAngle). ps2 is computed, but the sum below leaves it out.
                    double pa = _structure.ExternalEP.FPa * Math.Cos(_structure.ExternalEP.ResultAngle);
                    double pae = _structure.ExternalEP.FPae * Math.Cos(_structure.ExternalEP.ResultAngle);
                    double ps = _structure.ExternalEP.FPaS * Math.Cos(_structure.ExternalEP.ResultAngle);
                    double ps2 = _structure.ExternalEP.FPaS2 * Math.Cos(_structure.ExternalEP.ResultAngle);
                    double psd = _structure.ExternalEP.FPaSD * Math.Cos(_structure.ExternalEP.ResultAngle);
                    double psmd = _structure.ExternalEP.FPaC * Math.Cos(_structure.ExternalEP.ResultAngle);
                    // Only half of FPae counts, and FPaC is subtracted. Example: pa 10, pae 4, ps
                    // 2, psd 1, psmd 1 gives 10+2+2+1-1 = 14.
                    pryt = pa + pae / 2 + ps + psd - psmd;
                    // Lengthening happens only in a new calculation and only for a positive
                    // driving force. A pryt of zero or less skips the loop, and zero makes the
                    // stored ratio infinite, or NaN when shr is also zero.
                    if (_structure.CalcMode == TCalcMode.cmNewCalc && pryt > 0)
                    {
                        // Each pass adds one Geometry.Increment to the layer and repeats until
                        // resisting shear at least equals the driving force, a ratio of 1.
                        while (shr / pryt < 1)
                        {
                            // The layer's own Lngth and LengthenReinforcing both get the same
                            // increment, so the length used by CalcReactions and the one checked
                            // below move together.
                            _structure.Reinforcing[i].Lngth += _structure.Geometry.Increment; LengthenReinforcing(_structure.Geometry.Increment);
                            // The limit reads GlobalVar.Results.FreinLength. Beyond 4*Ht a message
                            // box is shown and false is returned at once, leaving the remaining
                            // layers unchecked.
                            if (GlobalVar.Results.FreinLength > 4 * _structure.Geometry.Ht)
                            {
                                MessageBox.Show("Length exceeds 4 x height, aborting calculation");
                                return false;
                            }
                            CalcReactions(_structure.Reinforcing[i].Origin.Y, _structure.Reinforcing[i].Lngth);
                            rtn = this.GetNormal(i);
                            // Inside the loop, resistance is split by PercentCoverage. Example:
                            // normal 100, tan(Phi) 0.577, Cd 0.8 and coverage 0.6 give
                            // 0.6*100*0.577*0.8 + 0.4*100*0.577 ≈ 27.7 + 23.1 = 50.8.
                            shr = _structure.Geometry.PercentCoverage * rtn * Math.Tan(_structure.InternalSoil.Phi) * _structure.Reinforcing[i].Cd;
                            // The uncovered share, 1 - PercentCoverage, gets tan(Phi) with no Cd
                            // reduction.
                            shr += (1 - _structure.Geometry.PercentCoverage) * rtn * Math.Tan(_structure.InternalSoil.Phi);
                            if (!GlobalVar.Preferences.FaceShear)
                                shr += GetShear(i);
                            pa = _structure.ExternalEP.FPa * Math.Cos(_structure.ExternalEP.ResultAngle);
                            pae = _structure.ExternalEP.FPae * Math.Cos(_structure.ExternalEP.ResultAngle);
                            ps = _structure.ExternalEP.FPaS * Math.Cos(_structure.ExternalEP.ResultAngle);
                            ps2 = _structure.ExternalEP.FPaS2 * Math.Cos(_structure.ExternalEP.ResultAngle);
                            psd = _structure.ExternalEP.FPaSD * Math.Cos(_structure.ExternalEP.ResultAngle);
                            psmd = _structure.ExternalEP.FPaC * Math.Cos(_structure.ExternalEP.ResultAngle);
                            pryt = pa + pae / 2 + ps + psd - psmd;
                        }
                    }
                    // Stores the final ratio even when the loop did not run, for example in a
                    // recalculation.
                    _structure.Reinforcing[i].SeisOFoS.SlidingRein = shr / pryt;
                }
            }
            // 1000 is a starting value above any realistic factor, so the first layer's value
            // replaces it.
            double fs = 1000;
            // When the base check passed, the result becomes the lowest seismic sliding factor
            // over all layers compared with 1. When it failed, false is returned without looking
            // at them.
            if (rtn1)
            {
                foreach (cReinforcing rein in _structure.Reinforcing)
                    if (rein.SeisOFoS.SlidingRein < fs)
                        fs = rein.SeisOFoS.SlidingRein;
                // A lowest factor of exactly 1 passes.
                if (fs < 1)
                    return false;
                else
                    return true;
            }
            else
                return rtn1;
        }
        public override double GetShear(int i)
        {
            return base.GetShear(i);
        }
        /// <summary>
        /// Gives each layer a seismic tension from its share of wall height, with layer 0 taken as
        /// the top layer (its share starts at depth 0) and the last layer as the bottom one.
        /// </summary>
        public override void CalcSeismicTension()
        {
            double PAE, variableLngth, layerSpacing;

            // Depths are measured down from the top as Ht - Origin.Y. Each layer's share runs from
            // layerSpacing to variableLngth, halfway to each neighbouring layer.
            for (int j = 0; j < _structure.Reinforcing.Count; j++)
            {
                // The top layer's share starts at depth 0.
                if (j == 0)  // not lengthened at design
                {
                    layerSpacing = 0;
                    // Example: Ht 3 with layers at Origin.Y 2.4, 1.2 and 0.2 gives depths 0.6, 1.8
                    // and 2.8, so layer 0 covers 0 to (0.6+1.8)/2 = 1.2.
                    if (j < _structure.Reinforcing.Count - 1)
                        variableLngth = ((_structure.Geometry.Ht - _structure.Reinforcing[j + 1].Origin.Y)
                            + (_structure.Geometry.Ht - _structure.Reinforcing[j].Origin.Y)) / 2;
                    else // only one layer
                    {
                        // A single layer reaches down to Ht, or only halfway between its depth and
                        // Ht when GlobalVar.BaseFriction is set.
                        if (GlobalVar.BaseFriction)
                            variableLngth = (_structure.Geometry.Ht + (_structure.Geometry.Ht - _structure.Reinforcing[j].Origin.Y)) / 2;
                        else
                            variableLngth = _structure.Geometry.Ht;
                    }
                }
                else if (j == _structure.Reinforcing.Count - 1)
                {
                    // For the example above, the last layer starts at (2.8+1.8)/2 = 2.3 and ends
                    // at 3, or at 2.9 with BaseFriction, giving a share of 0.7 or 0.6. Without
                    // BaseFriction the shares 1.2, 1.1 and 0.7 add up to Ht.
                    layerSpacing = ((_structure.Geometry.Ht - _structure.Reinforcing[j].Origin.Y)
                            + (_structure.Geometry.Ht - _structure.Reinforcing[j - 1].Origin.Y)) / 2;
                    if (GlobalVar.BaseFriction)
                        variableLngth = (_structure.Geometry.Ht + (_structure.Geometry.Ht - _structure.Reinforcing[j].Origin.Y)) / 2;
                    else
                        variableLngth = _structure.Geometry.Ht;
                }
                else
                {
                    // A middle layer spans from the midpoint with the layer above to the midpoint
                    // with the layer below; in the example, layer 1 spans 1.2 to 2.3, a share of
                    // 1.1.
                    variableLngth = ((_structure.Geometry.Ht - _structure.Reinforcing[j + 1].Origin.Y)
                       + (_structure.Geometry.Ht - _structure.Reinforcing[j].Origin.Y)) / 2;
                    layerSpacing = ((_structure.Geometry.Ht - _structure.Reinforcing[j].Origin.Y)
                        + (_structure.Geometry.Ht - _structure.Reinforcing[j - 1].Origin.Y)) / 2;
                }
                // The whole-wall seismic resultant 0.5*Kae*Gamma*Ht² is scaled by share/Ht, so the
                // layer takes the same fraction of it as of the height.
                PAE = 0.5 * _structure.InternalEP.FD_Kae * _structure.InternalSoil.Gamma
                            * _structure.Geometry.Ht * _structure.Geometry.Ht * (variableLngth - layerSpacing) / _structure.Geometry.Ht;
                // The inertia part uses the length and density of WallBlocks[1] and fKhint, so
                // WallBlocks needs at least two rows here.
                _structure.Reinforcing[j].STension
                            = PAE * Math.Cos(_structure.InternalEP.ResultAngle)
                                + (variableLngth - layerSpacing) * _structure.WallBlocks[1].Length
                                    * _structure.WallBlocks[1].Density_M * _structure.Seismic.fKhint;
                // STension is divided by the layer's PercentCoverage before TSTension and Tmd read
                // it, so both see the coverage-adjusted value.
                _structure.Reinforcing[j].STension /= _structure.Reinforcing[j].PercentCoverage;
                // TSTension adds the layer's Tension1 to the seismic tension.
                _structure.Reinforcing[j].TSTension = _structure.Reinforcing[j].STension + _structure.Reinforcing[j].Tension1;
                _structure.Reinforcing[j].Tmd = _structure.Reinforcing[j].STension / _structure.Geometry.PercentCoverage; // no mulitplier peak to average rule here
            }
        }
        /// <summary>
        /// In a new calculation, builds the block rows, tries a gravity design and switches to the
        /// reinforced design when gravity is not accepted. In a recalculation, refreshes the
        /// existing rows and recalculates. Both paths then gather factors of safety, unless the
        /// gravity design is accepted.
        /// </summary>
        public override void Layout(TCalcMode _vcalc)
        {
            double HangingCapOffset = 0;
            int ii = 0;
            float _x;
            double blockwidth;
            int nrows;
            bool notfull = false;
            cRow row;
            int i, idsgn;
            bool glblgravity;
            cWallBlocks bloc;
            cDesign design;

            // layout to gravity solution if not given
            if (_vcalc == TCalcMode.cmNewCalc)
            {
                // Copies the global leveling pad setting onto the structure before any rows are
                // built.
                _structure.LevelingPad = GlobalVar.LevelingPad;
                // blockwidth is the row height used to count rows. With two or more block types,
                // the first is skipped when its Blktype starts with "C" and the second is used
                // instead.
                blockwidth = 0;
                if (GlobalVar.BlocksAvailable.Count == 1)
                    blockwidth = GlobalVar.BlocksAvailable[0].Height_M;
                else
                    if (GlobalVar.BlocksAvailable[0].Blktype.Substring(0, 1) != "C")
                        blockwidth = GlobalVar.BlocksAvailable[0].Height_M;
                    else
                        blockwidth = GlobalVar.BlocksAvailable[1].Height_M;
                // assume over hang is less than half height, assume below is less than half height

                nrows = 0;
                notfull = false;
                // For the two vendor names tested here, the cap row depends on the notfull flag.
                // Other vendors choose between two cap blocks using the height left over by whole
                // face blocks.
                if (GlobalVar.BlockVendor.CompanyName == "Ultrablock" || GlobalVar.BlockVendor.CompanyName == "TerraBlock")
                {
                    if (GlobalVar.CapBlocks.Count > 0)
                    {
                        // Convert.ToInt32 rounds to the nearest integer, with ties going to the
                        // even one. Example: Ht 2.5, cap 0.25 and blockwidth 0.5 give 2.25/0.5 =
                        // 4.5, which rounds to 4.
                        nrows = Convert.ToInt32((_Section.TheWall.Geometry.Ht - GlobalVar.CapBlocks[0].Height_M) / blockwidth);
                        // In the example the height left over is 2.5 - (2 + 0.25) = 0.25. If that
                        // exceeds CapOffset, notfull stays false; otherwise it is set true.
                        if ((_Section.TheWall.Geometry.Ht - (blockwidth * nrows
                            + GlobalVar.CapBlocks[0].Height_M)) > _structure.Geometry.CapOffset) //modified to allow butt joint cap
                            notfull = false;
                        else
                            notfull = true;
                    }
                    else
                    {
                        // Without cap blocks, the first face block height takes the cap's place,
                        // and any left-over height above CapOffset adds one row and marks the
                        // layout notfull.
                        nrows = Convert.ToInt32((_Section.TheWall.Geometry.Ht - GlobalVar.FaceBlocks[0].Height_M) / blockwidth);
                        if ((_Section.TheWall.Geometry.Ht - (blockwidth * nrows
                            + GlobalVar.FaceBlocks[0].Height_M)) > _structure.Geometry.CapOffset)
                        {
                            nrows++;
                            notfull = true;
                        }
                    }
                }
                else
                    if (GlobalVar.CapBlocks.Count > 1)
                    {
                        // HangingCapOffset is what remains of Ht after whole face blocks. Example:
                        // Ht 2.5 over 0.5 blocks leaves 0, while Ht 2.6 leaves about 0.1.
                        HangingCapOffset = _structure.Geometry.Ht - Math.Truncate(_structure.Geometry.Ht / GlobalVar.FaceBlocks[0].Height_M)
                            * GlobalVar.FaceBlocks[0].Height_M;
                        // A remainder above the first cap's height plus CapOffset selects the
                        // second cap block, with ii = 1; otherwise the first cap is used and ii =
                        // 0. The top-row code below uses ii.
                        if (HangingCapOffset > (GlobalVar.CapBlocks[0].Height_M + _structure.Geometry.CapOffset))  // larger than butt joint offset
                        {
                            nrows = Convert.ToInt32((_structure.Geometry.Ht - GlobalVar.CapBlocks[1].Height_M) / blockwidth);
                            if ((_structure.Geometry.Ht - (blockwidth * nrows
                                + GlobalVar.CapBlocks[1].Height_M)) > _structure.Geometry.CapOffset)    // extra room
                                nrows++;
                            ii = 1; //staggered
                        }
                        else
                        {
                            nrows = Convert.ToInt32((_structure.Geometry.Ht - GlobalVar.CapBlocks[0].Height_M) / blockwidth);
                            if ((_structure.Geometry.Ht - (blockwidth * nrows
                                + GlobalVar.CapBlocks[0].Height_M)) > _structure.Geometry.CapOffset)    // extra room
                                nrows++;
                            ii = 0; //butted
                        }
                    }
                    else
                        if (GlobalVar.CapBlocks.Count > 0)  // global always sets C but database may not have one so...
                        {
                            // With exactly one cap block, rows are counted under it. Left-over
                            // height above CapOffset adds one more row.
                            nrows = Convert.ToInt32((_structure.Geometry.Ht - GlobalVar.CapBlocks[0].Height_M) / blockwidth);
                            if ((_structure.Geometry.Ht - (blockwidth * nrows
                                + GlobalVar.CapBlocks[0].Height_M)) > _structure.Geometry.CapOffset)    // extra room
                                nrows++;
                        }
                        else
                        {
                            // With no cap block at all, the first face block stands in for the cap
                            // when counting rows.
                            nrows = Convert.ToInt32((_structure.Geometry.Ht - GlobalVar.FaceBlocks[0].Height_M) / blockwidth);
                            if ((_structure.Geometry.Ht - (blockwidth * nrows
                                + GlobalVar.FaceBlocks[0].Height_M)) > _structure.Geometry.CapOffset)    // extra room
                                nrows++;
                        }
                // _x is the elevation of the top row's origin, nrows block heights up, scaled by
                // cos(Tilt). Each later row steps it down by blockwidth.
                _x = (float)(nrows * blockwidth * Math.Cos(_structure.Geometry.Tilt));
                row = new cRow();
                row.Blocks = new List<cBlockRec>();
                // Chooses the top row's block. For the two named vendors, a notfull layout uses
                // the cap when the gap left over is under half a face block height, and a face
                // block otherwise.
                if (GlobalVar.BlockVendor.CompanyName == "Ultrablock" || GlobalVar.BlockVendor.CompanyName == "TerraBlock")
                {
                    if (notfull == true)
                    {
                        if (GlobalVar.CapBlocks.Count > 0)
                        {
                            // This branch keeps the cap only when Ht - (nrows*blockwidth + cap
                            // height) is less than half the first face block height.
                            if (_Section.TheWall.Geometry.Ht
                                - (nrows * blockwidth + GlobalVar.CapBlocks[0].Height_M) < GlobalVar.FaceBlocks[0].Height_M / 2)
                                row.Blocks.Add(new cWallBlocks(GlobalVar.CapBlocks[0]));
                            else
                                row.Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[0]));
                        }
                        else
                            row.Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[0]));
                    }
                    else
                        row.Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[0]));
                }
                else
                {
                    if (GlobalVar.CapBlocks.Count > 0)
                        if (ii == 0)
                            row.Blocks.Add(new cWallBlocks(GlobalVar.CapBlocks[0]));
                        else
                            row.Blocks.Add(new cWallBlocks(GlobalVar.CapBlocks[1]));
                    else
                        row.Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[0]));
                }
                // Each row takes its slope and intercepts from its single block. The stone slope
                // is atan(LevelingPadInteraction * tan(Util.Radians(40))), the same formula used
                // for every row.
                row.Slope = row.Blocks[0].Slope;
                row.Intercept_M = row.Blocks[0].Intercept_M;
                row.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40)));
                row.StoneIntercept_M = row.Blocks[0].StoneIntercept_M;
                // Writing to WallBlocks[0] right after this Add reaches the new top row only if
                // WallBlocks was empty on entry.
                _structure.WallBlocks.Add(row);
                _Section.TheWalls.Add(_structure);
                // Sets the top block's origin: the x offset is _x * tan(Alpha - π/2) and the
                // elevation is _x.
                if (GlobalVar.CapBlocks.Count > 0)
                    _structure.WallBlocks[0].Blocks[0].BlockOrigin =
                        new PointF((float)(_x * Math.Tan(_Section.TheWall.Geometry.Alpha - Math.PI / 2)), (float)_x);
                else
                    _structure.WallBlocks[0].Blocks[0].BlockOrigin =
                        new PointF((float)(_x * Math.Tan(_Section.TheWall.Geometry.Alpha - Math.PI / 2)), (float)_x);
                _structure.WallBlocks[0].Blocks[0].vVendor = row.Blocks[0].vVendor;
                _structure.WallBlocks[0].CopyBlock(row.Blocks[0]);

                // Steps down one block height for the first face row.
                _x -= (float)blockwidth;

                // Adds nrows face-block rows below the top one, so WallBlocks ends with nrows+1
                // rows and row i sits at index i.
                for (i = 1; i <= nrows; i++)
                {
                    row = new cRow();
                    row.Blocks = new List<cBlockRec>();
                    bloc = new cWallBlocks(GlobalVar.FaceBlocks[0]);
                    row.Blocks.Add(bloc);
                    // Values below 0.001, negative ones included, are set to exactly 0 so the
                    // lowest row sits on the base.
                    if (_x < 0.001)
                        _x = 0;
                    // Each row's x offset follows the same Alpha-based line as the top row.
                    row.Blocks[0].BlockOrigin =
                        new PointF((float)(_x * Math.Tan(_Section.TheWall.Geometry.Alpha - Math.PI / 2)), (float)_x);
                    row.Slope = row.Blocks[0].Slope;
                    row.Intercept_M = row.Blocks[0].Intercept_M;
                    row.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40)));
                    row.StoneIntercept_M = row.Blocks[0].StoneIntercept_M;
                    _structure.WallBlocks.Add(row);
                    _structure.WallBlocks[i].Blocks[0].vVendor = row.Blocks[0].vVendor;
                    _structure.WallBlocks[i].CopyBlock(row.Blocks[0]);
                    _x -= (float)blockwidth;
                    // An empty block name only shows a message box; the layout carries on.
                    if (_structure.WallBlocks[i].Blocks[0].Name == "")
                        MessageBox.Show("No Name");
                    _Section.TheWalls.Add(_structure);
                }
                // DesignHt runs from the top of the wall down to the origin of the last, lowest
                // row.
                _structure.Geometry.DesignHt = _Section.TheWall.Geometry.Ht - _structure.WallBlocks[_structure.WallBlocks.Count - 1].Origin.Y;
                glblgravity = false;
                // A separate gravity design on the same section is tried first, after soil blocks
                // are added to the wall.
                design = new cGravityDesign(_Section);
                Proc.AddSoilBlocks(_Section.TheWall);
                // Calculate returns whether the gravity design passed; ForceReinforcing overrides
                // a pass to false.
                glblgravity = design.Calculate(TCalcMode.cmNewCalc);
                if (GlobalVar.ForceReinforcing)
                    glblgravity = false;
                // An accepted gravity design returns here, so the factor-of-safety summary at the
                // end is skipped. The vendor named "Baskets" always continues into the reinforced
                // design.
                if (glblgravity == true && GlobalVar.BlockVendor.CompanyName != "Baskets")
                    return;
                else
                {
                    // From here the wall is treated as reinforced. _structure is re-pointed at
                    // _Section.TheWall, so the rest of the method works on the section's wall.
                    GlobalVar.Gravity = false;
                    _structure = _Section.TheWall;
                    foreach (cReinforcing rein in _structure.Reinforcing)
                        Proc.UpdateReinforcing(rein);
                    _structure.CalcMode = TCalcMode.cmNewCalc;

                    // The new calculation comes first, then the top-of-wall check, then a
                    // recalculation, with CalcMode set to match each call before it is made.
                    Calculate(TCalcMode.cmNewCalc, ref _structure.Reinforcing);
                    Proc.CheckTopOfWall(_Section, _structure, _Bousinesq);
                    _structure.CalcMode = TCalcMode.cmReCalc;
                    Calculate(TCalcMode.cmReCalc, ref _structure.Reinforcing);    // recalc (for locate form)
                }
            }
            else    // reinforced wall being rescaled to improve stability
            {
                // Recalculation path: the existing rows and reinforcing are kept; soil blocks are
                // added before the checks.
                Proc.AddSoilBlocks(_structure);
                // If the first row's density is below that of its block, every row's density,
                // length, height, slope and intercepts are copied again from its own first block.
                if (_structure.WallBlocks[0].Density_M < _structure.WallBlocks[0].Blocks[0].Density_M)
                    foreach (cRow r in _structure.WallBlocks)
                    {
                        r.Density_M = r.Blocks[0].Density_M;
                        r.Length = r.Blocks[0].Depth_M;
                        r.Height_M = r.Blocks[0].Height_M;
                        r.Slope = r.Blocks[0].Slope;
                        r.Intercept_M = r.Blocks[0].Intercept_M;
                        r.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40)));
                        r.StoneIntercept_M = r.Blocks[0].StoneIntercept_M;
                    }

                Proc.CheckTopOfWall(_Section, _structure, _Bousinesq);
                _structure.CalcMode = TCalcMode.cmReCalc;
                Calculate(TCalcMode.cmReCalc, ref _structure.Reinforcing);    // recalc (for locate form)
            }

            #region // determine FoS values {

            idsgn = _Section.TheWall.WallBlocks.Count - 1;

            // 1000 starts each minimum so that the first layer's value replaces it; seisOFoS is
            // created if missing so it can be written.
            _Section.TheWall.OFoS.SlidingRein = 1000;
            _Section.TheWall.OFoS.ConnPeak = 1000;
            if (_Section.TheWall.seisOFoS == null)
                _Section.TheWall.seisOFoS = new cFactorsOfSafety();
            _Section.TheWall.seisOFoS.SlidingRein = 1000;
            _Section.TheWall.TotalPullout = 0;
            _Section.TheWall.TotalPulloutS = 0;
            // For each layer, keeps the lowest sliding factor, the lowest seismic sliding factor
            // and the lowest connection factor, and adds up static and seismic pullout.
            for (i = 0; i < _structure.Reinforcing.Count; i++)
            {
                if (_structure.Reinforcing[i].OFoS.SlidingRein < _Section.TheWall.OFoS.SlidingRein)
                    _Section.TheWall.OFoS.SlidingRein = _structure.Reinforcing[i].OFoS.SlidingRein;
                // The seismic minimum uses only layers whose SeisOFoS exists, and only when
                // seismic analysis is on.
                if (_structure.Seismic.SeismicOn)
                    if (_structure.Reinforcing[i].SeisOFoS != null)
                        if (_structure.Reinforcing[i].SeisOFoS.SlidingRein < _Section.TheWall.seisOFoS.SlidingRein)
                            _Section.TheWall.seisOFoS.SlidingRein = _structure.Reinforcing[i].SeisOFoS.SlidingRein;
                _Section.TheWall.TotalPullout += _Section.TheWall.Reinforcing[i].Pullout;
                // When the preference is set, base shear from
                // GetBaseShear(GlobalVar.Results.Vert[1]) is added once, with the first layer, to
                // each pullout total.
                if (GlobalVar.Preferences.BlockShearInTotalPullout && i == 0)
                    _Section.TheWall.TotalPullout += _Section.TheWall.GetBaseShear(GlobalVar.Results.Vert[1]);
                _Section.TheWall.TotalPulloutS += _Section.TheWall.Reinforcing[i].SPullout;
                if (GlobalVar.Preferences.BlockShearInTotalPullout && i == 0)
                    _Section.TheWall.TotalPulloutS += _Section.TheWall.GetBaseShear(GlobalVar.Results.Vert[1]);
                // Connection factor: Conn * IFoS.ConnPeak / Tension. A zero Tension gives infinity
                // or NaN, and neither compares below the current minimum, so that layer leaves
                // ConnPeak unchanged.
                double val = _structure.Reinforcing[i].Conn * _structure.IFoS.ConnPeak / _structure.Reinforcing[i].Tension;
                if (val < _Section.TheWall.OFoS.ConnPeak)
                    _Section.TheWall.OFoS.ConnPeak = val;
            }

            #endregion}
        }
        #endregion
    }
}

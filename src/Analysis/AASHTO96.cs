/*
 * Designs a reinforced segmental retaining wall by overriding a reinforced-design base class. Most
 * overrides pass straight to the base. Earth-force setup, layer tension, pullout scaling, seismic
 * sliding and seismic tension, failure-plane lengths, confinement and block layout are computed
 * here. All state is shared through _Section.TheWall, _structure, _thewall and GlobalVar, so each
 * step reads coefficients, lengths and reactions that earlier steps stored there. Layout is the
 * entry point for a new calculation: it stacks block rows up to the wall height and first tries a
 * gravity design. If reinforcing is still needed, it runs Calculate in new-calc mode and then in
 * re-calc mode, then gathers the minimum factors of safety and the total pullout.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MyUtilities;

namespace Analysis
{
    /// <summary>
    /// Keeps the base class's calculation order and swaps in its own formulas at a small set of
    /// override points; every method not listed in the overview only forwards to the base.
    /// </summary>
    public class AASHTO96 : cReinforcedDesign
    {

        #region Public Procedures

        /// <summary>
        /// C# runs the base constructor before this body. The body then replaces the wall's
        /// internal earth-pressure object with one built from the same section, passing false as
        /// the second argument.
        /// </summary>
        public AASHTO96(cSection vsection) : base(vsection)
        {
            _Section.TheWall.InternalEP = new cEarthPressure(vsection, false);
        }

        /// <summary>
        /// Forwards to the base calculation. Because the list is passed by ref, any list the base
        /// assigns reaches the caller.
        /// </summary>
        public override bool Calculate(TCalcMode calcmode, ref List<cReinforcing> _reinforcing)
        {
            bool result;
            result = base.Calculate(calcmode, ref _reinforcing);
            return result;
        }

        public override void CalcGeometry(double localht, double lngth)
        {
            base.CalcGeometry(localht, lngth);
        }

        /// <summary>
        /// Both parameters are ignored. A batter under 10 degrees is treated as a vertical face and
        /// gives 0; otherwise the batter itself is returned in radians. For example, 8° gives 0,
        /// and 12° gives about 0.2094.
        /// </summary>
        public override double SetFaceAngle(string vmethod, bool vlvlpad)
        {
            if (_Section.TheWall.Geometry.Batter < Util.Radians(10))
            {
                return 0;
            }
            
            else
            {
                return _Section.TheWall.Geometry.Batter;
            }
        }

        public override void SetupSeismic()
        {
            base.SetupSeismic();
        }

        /// <summary>
        /// Prepares both earth-pressure objects for one height. It sets the soil properties, the
        /// effective backslope angle, the wall friction angle and the resultant inclination, then
        /// computes the pressures. Only when localht is 0 does it also locate the failure-plane
        /// lines.
        /// </summary>
        public override void CalcEarthForces(double localht)
        {
            // Copies the friction angle, cohesion and unit weight of each soil into its
            // earth-pressure object before the CalcEarthPressure calls at the end of this method.
            _Section.TheWall.ExternalEP.FPhi = _Section.TheWall.ExternalSoil.Phi;
            _Section.TheWall.ExternalEP.FCoh = _Section.TheWall.ExternalSoil.Coh;
            _Section.TheWall.ExternalEP.FGamma = _Section.TheWall.ExternalSoil.Gamma;
            _Section.TheWall.InternalEP.FPhi = _Section.TheWall.InternalSoil.Phi;
            _Section.TheWall.InternalEP.FCoh = _Section.TheWall.InternalSoil.Coh;
            _Section.TheWall.InternalEP.FGamma = _Section.TheWall.InternalSoil.Gamma;

            if (_Section.TheWall.Geometry.SlopeAngle != 0)
            {
                // There is a problem if both the wall itself and its slope have an angle for defining the active wedge.
                // If the wall is tilted then in a tilted coordinate system the whole slope appears cut off.
                // Cut the slope off when the slope off point is less than the wall top point.
                if (_Section.TheWall.GeoPts.SlopeOff.X < _Section.TheWall.GeoPts.GradeTop.X)
                {
                    _Section.TheWall.ExternalEP.FSlopeAngle = 0;
                }
                else
                {
                    _Section.TheWall.ExternalEP.FSlopeAngle = _Section.TheWall.Geometry.SlopeAngle;
                }
            }
            else
            {
                // A flat backslope gives no slope angle to the external wedge.
                _Section.TheWall.ExternalEP.FSlopeAngle = 0;
            }

            // With a flat backslope, both wall friction angles are zero. Otherwise the internal
            // angle is cleared only when FZoneInternal is set, and in every other case it keeps
            // whatever value it already had.
            if (_Section.TheWall.Geometry.SlopeAngle == 0)
            {
                _Section.TheWall.InternalEP.FDelta = 0;
                _Section.TheWall.ExternalEP.FDelta = 0;
            }
            else
            {
                if (_Section.TheWall.InternalEP.FZoneInternal)
                {
                    _Section.TheWall.InternalEP.FDelta = 0;
                }

                double temp = _Section.TheWall.ExternalEP.FFaceAngle + Math.PI / 2;
                // If the slope is sufficiently short, then adjust the FSlopeAngle, which describes what the slope angle
                // of the wall should be when the soil wedge is considered.   Otherwise, don't change it.
                if (_Section.TheWall.GeoPts.SlopeOff.X < 2 * _Section.TheWall.GeoPts.CalcSlopeInt.Y)
                    _Section.TheWall.ExternalEP.FSlopeAngle =
                        Math.Atan((_Section.TheWall.GeoPts.SlopeOff.Y - _Section.TheWall.GeoPts.CalcSlopeInt.Y) /
                        (2 * _Section.TheWall.GeoPts.CalcSlopeInt.Y - _Section.TheWall.GeoPts.CalcSlopeInt.X));
                else _Section.TheWall.ExternalEP.FSlopeAngle = _Section.TheWall.Geometry.SlopeAngle;

                // On a sloping backfill, the external wall friction angle follows the effective
                // slope angle just chosen.
                _Section.TheWall.ExternalEP.FDelta = _Section.TheWall.ExternalEP.FSlopeAngle;

            }

            // The resultant inclination is the friction angle minus the face angle, floored at
            // zero. A friction angle of 0.3 with a face angle of 0.1 gives 0.2, while 0.1 against
            // 0.2 gives 0. CalcSlidingRein takes the cosine of this value.
            if (_Section.TheWall.ExternalEP.FDelta - _Section.TheWall.ExternalEP.FFaceAngle > 0)
                _Section.TheWall.ExternalEP.ResultAngle = _Section.TheWall.ExternalEP.FDelta - _Section.TheWall.ExternalEP.FFaceAngle;
            else
                _Section.TheWall.ExternalEP.ResultAngle = 0;

            // A Boussinesq object is built at the design height only when _Bousinesq is set;
            // otherwise the result slot is set to null, so later steps find no object there.
            if (_Bousinesq) GlobalVar.Results.bous = new cBousinesq(_Section, _Section.TheWall, _Section.TheWall.Geometry.DesignHt);
            else GlobalVar.Results.bous = null;

            // The pressures are computed on _structure's earth-pressure objects, after the
            // properties and angles above have been written through _Section.TheWall.
            _structure.ExternalEP.CalcEarthPressure(localht);
            _structure.InternalEP.CalcEarthPressure(localht);
            // The failure-plane intercept lines are found only when localht is 0. Calls at other
            // heights leave FPLinesInt and FPLinesExt as they were.
            if (localht == 0)
            {
                _Section.TheWall.GeoPts.FPLinesInt = _Section.TheWall.InternalEP.FindSlopeIntercept(_Section.TheWall, _Section.TheWall.InternalEP.FRho);
                // In gravity mode, the external line also uses its own FRho. In reinforced mode,
                // the internal line may be recomputed with a different angle.
                if (GlobalVar.Gravity) _Section.TheWall.GeoPts.FPLinesExt = _Section.TheWall.ExternalEP.FindSlopeIntercept(_Section.TheWall, _Section.TheWall.ExternalEP.FRho);
                else
                {
                    // For these three design methods, the internal plane is fixed at 45° plus half
                    // the friction angle. For example, phi = 30° gives 60°, about 1.047 rad,
                    // instead of the computed FRho.
                    if (_Section.DesignMethod == TDesignMethod.AASHTO_LRFD || _Section.DesignMethod == TDesignMethod.AASHTO_2002 ||
                        _Section.DesignMethod == TDesignMethod.AASHTO_LRFD_2012)
                    {
                        _Section.TheWall.GeoPts.FPLinesInt = _Section.TheWall.InternalEP.FindSlopeIntercept(_Section.TheWall, Math.PI / 4 + _Section.TheWall.InternalSoil.Phi / 2);
                    }
                    else
                    {
                        _Section.TheWall.GeoPts.FPLinesInt = _Section.TheWall.InternalEP.FindSlopeIntercept(_Section.TheWall, _Section.TheWall.InternalEP.FRho);
                    }
                    _Section.TheWall.GeoPts.FPLinesExt = _Section.TheWall.ExternalEP.FindSlopeIntercept(_Section.TheWall, _Section.TheWall.ExternalEP.FRho);
                }

            }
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

        public override void CalcExtGridPressure(double height, double length)
        {
            base.CalcExtGridPressure(height, length);
        }

        /// <summary>
        /// Computes the static tension in one reinforcement layer. The vertical stress at the layer
        /// depth is built from soil weight, adjusted for water, plus surcharges prorated over the
        /// active-zone width and an equivalent backslope load. This sum is multiplied by the
        /// internal FKa, and the result is split into component tensions on vrein. The seismic
        /// branch applies the same formulas as the static one.
        /// </summary>
        public override void CalcGridPressure(double height, bool vseis, cReinforcing vrein)
        {
            double DLLoad, Llrap, Llrbp, Llfullrp, DLfullrp, ATResult, ltresult, Slopeback, q;
            double lltemp, dltemp, tempslope, dl2temp, llr2temp;
            double Temp;

            Llrap = 0;
            Llrbp = 0;
            Llfullrp = 0;
            DLfullrp = 0;
            lltemp = 0;
            dltemp = 0;
            ltresult = 0;
            Slopeback = 0;
            ATResult = 0;
            dl2temp = 0;
            llr2temp = 0;
            Temp = 0;

            double ka, kh, kk;
            ka = 0; kh = 0; kk = 0;

            // ka is the depth GetDepth returns for this height. It is multiplied by unit weight
            // below, so it acts as the overburden depth at the layer.
            ka = GetDepth(height);

            double hmnd = _thewall.Geometry.Ht - _thewall.GeoPts.W_ElevBack.Y;
            double hfront = _thewall.Geometry.Ht - _thewall.GeoPts.W_ElevFront.Y;
            // kh limits the dry part of the overburden. When the back water level lies at or above
            // the layer, kh is measured from the wall top down to the drain elevation; otherwise
            // kh equals ka. Example: Ht 6, back water Y 2 and ka 5 give 4 ≤ 5, so kh = 6 − drain
            // Y; with drain Y = 1, kh = 5.
            if (_thewall.Geometry.Ht - _thewall.GeoPts.W_ElevBack.Y <= ka)
                kh = _thewall.Geometry.Ht - _thewall.GeoPts.W_ElevDrain.Y;
            else kh = ka;
            if (kh == ka) kk = 0;
            else kk = ka - kh;

            CalcReactions(ka, GlobalVar.Results.FreinLength);

            double tempWall;
            // Surcharges on a positive backslope are scaled by the secant of the slope angle. A
            // 2:1 slope (26.57°) gives 1 / 0.894 ≈ 1.118, while flat or negative slopes leave them
            // unscaled.
            if (_Section.TheWall.Geometry.SlopeAngle > 0)
                tempWall = 1 / Math.Cos(_Section.TheWall.Geometry.SlopeAngle);
            else tempWall = 1;

            DLLoad = _Section.TheWall.Geometry.DeadLoad * tempWall;
            DLfullrp = 0;
            Llrap = _Section.TheWall.Geometry.LiveLoad * tempWall;
            Llrbp = _Section.TheWall.Geometry.LiveLoad2 * tempWall;
            Llfullrp = _Section.TheWall.Geometry.MNDotLoad * tempWall;
            // ltresult is the horizontal width of the active zone at this depth: ka / tan(FRho),
            // plus the block depth, plus the batter offset of any height above the design height.
            // Example: FRho 60°, ka 3 and block depth 0.3, with Ht equal to DesignHt, give 1.732 +
            // 0.3 ≈ 2.03.
            ltresult = Math.Tan(Math.PI / 2 - _Section.TheWall.InternalEP.FRho) * ka
                + Proc.GetBlockDepth() + (_Section.TheWall.Geometry.Ht - _Section.TheWall.Geometry.DesignHt) * Math.Tan(_Section.TheWall.Geometry.Batter);

            // With water, soil above kh uses the moist unit weight and soil below it uses the
            // buoyant weight, GammaSat minus GammaWater. Example: ka 5, kh 4, Gamma 19, GammaSat
            // 20 and water 9.81 give 76 + 10.19 = 86.19.
            if (_Section.TheWall.Geometry.water)
            {
                if (ka <= kh) ATResult = ka * _Section.TheWall.InternalSoil.Gamma;
                else if (ka > kh) ATResult = kh * _Section.TheWall.InternalSoil.Gamma
                                          + (ka - kh) * (_Section.TheWall.InternalSoil.GammaSat - GlobalVar.GammaWater);
            }
            else
                ATResult = ka * _Section.TheWall.InternalSoil.Gamma;

            // Each strip surcharge counts only if it starts inside ltresult, and then only in the
            // fraction of ltresult it covers. q is its start distance behind the grade top,
            // floored at 0.
            if (_Section.TheWall.Geometry.SlopeAngle == 0)
            {
                q = _Section.TheWall.GeoPts.LLOffset.X - _Section.TheWall.GeoPts.GradeTop.X;
                if (q <= 0) q = 0;
                // Example: ltresult 2 and the live load starting 0.5 behind the grade top. With
                // width 3 the load runs past the zone, so lltemp = (2 − 0.5) / 2 · Llrap =
                // 0.75·Llrap. With width 1 it ends at 1.5, giving (1.5 − 0.5) / 2 = 0.5·Llrap.
                if (_Section.TheWall.GeoPts.LLOffset.X < ltresult)
                {
                    if (_Section.TheWall.GeoPts.LLOffset.X + _Section.TheWall.Geometry.LiveWidth > ltresult)
                        lltemp = (ltresult - q) * Llrap / ltresult;
                    else lltemp = Llrap * (_Section.TheWall.GeoPts.LLOffset.X + _Section.TheWall.Geometry.LiveWidth - q) / ltresult;
                }
                // The second live load is prorated into llr2temp in the same way. That value feeds
                // only Tension_Pasll2, not the total tension.
                if (_Section.TheWall.GeoPts.LL2Offset.X < ltresult)
                {
                    if (_Section.TheWall.GeoPts.LL2Offset.X + _Section.TheWall.Geometry.LL2Width > ltresult)
                        llr2temp = (ltresult - q) * Llrbp / ltresult;
                    else llr2temp = Llrbp * (_Section.TheWall.GeoPts.LL2Offset.X + _Section.TheWall.Geometry.LL2Width - q) / ltresult;
                }
                q = _Section.TheWall.GeoPts.DLOffset.X - _Section.TheWall.GeoPts.GradeTop.X;
                if (q <= 0) q = 0;
                if (_Section.TheWall.GeoPts.DLOffset.X < ltresult)
                    if (_Section.TheWall.GeoPts.DLOffset.X + _Section.TheWall.Geometry.DeadWidth > ltresult)
                        dltemp = (ltresult - q) * DLLoad / ltresult;
                    else dltemp = DLLoad * (_Section.TheWall.GeoPts.DLOffset.X + _Section.TheWall.Geometry.DeadWidth - q) / ltresult;
                dl2temp = dltemp;
                // This strip's offset is a plain Geometry value rather than a GeoPts point, and it
                // is prorated into Temp like the other loads.
                q = _Section.TheWall.Geometry.MNDotOffset - _Section.TheWall.GeoPts.GradeTop.X;
                if (q <= 0) q = 0;
                if (_Section.TheWall.Geometry.MNDotOffset < ltresult)
                    if (_Section.TheWall.Geometry.MNDotOffset + _Section.TheWall.Geometry.MNDotWidth > ltresult)
                        Temp = (ltresult - q) * Llfullrp / ltresult;
                    else Temp = Llfullrp * (_Section.TheWall.Geometry.MNDotOffset + _Section.TheWall.Geometry.MNDotWidth - q) / ltresult;
            }
            else
            {
                // The sloping case prorates the first live load, the dead load and the Geometry
                // strip as above, but not the second live load, which stays 0. It then adds an
                // equivalent surcharge for the backslope soil.
                q = _Section.TheWall.GeoPts.LLOffset.X - _Section.TheWall.GeoPts.GradeTop.X;
                if (q <= 0) q = 0;
                if (_Section.TheWall.GeoPts.LLOffset.X < ltresult)
                {
                    if (_Section.TheWall.GeoPts.LLOffset.X + _Section.TheWall.Geometry.LiveWidth > ltresult)
                        lltemp = (ltresult - q) * Llrap / ltresult;
                    else lltemp = Llrap * (_Section.TheWall.GeoPts.LLOffset.X + _Section.TheWall.Geometry.LiveWidth - q) / ltresult;
                }

                q = _Section.TheWall.GeoPts.DLOffset.X - _Section.TheWall.GeoPts.GradeTop.X;
                if (q <= 0) q = 0;
                if (_Section.TheWall.GeoPts.DLOffset.X < ltresult)
                    if (_Section.TheWall.GeoPts.DLOffset.X + _Section.TheWall.Geometry.DeadWidth > ltresult)
                        dltemp = (ltresult - q) * DLLoad / ltresult;
                    else dltemp = DLLoad * (_Section.TheWall.GeoPts.DLOffset.X + _Section.TheWall.Geometry.DeadWidth - q) / ltresult;
                dl2temp = dltemp;
                q = _Section.TheWall.Geometry.MNDotOffset - _Section.TheWall.GeoPts.GradeTop.X;
                if (q <= 0) q = 0;
                if (_Section.TheWall.Geometry.MNDotOffset < ltresult)
                    if (_Section.TheWall.Geometry.MNDotOffset + _Section.TheWall.Geometry.MNDotWidth > ltresult)
                        Temp = (ltresult - q) * Llfullrp / ltresult;
                    else Temp = Llfullrp * (_Section.TheWall.Geometry.MNDotOffset + _Section.TheWall.Geometry.MNDotWidth - q) / ltresult;
                // tempslope is the reach of the backslope influence: 0.7·Ht plus the length of the
                // last block row. Example: Ht 6 and a row length of 0.3 give 4.5.
                tempslope = 0.7 * _Section.TheWall.Geometry.Ht + _Section.TheWall.WallBlocks[_Section.TheWall.WallBlocks.Count - 1].Length;
                // If the toe lies at or beyond tempslope, the slope adds nothing. If the crest
                // reaches tempslope, half the slope height at tempslope is used. Example: toe at
                // 1, tan 0.5, Gamma 18 gives 0.5·3.5·0.5·18 = 15.75. Otherwise the slope triangle
                // and the crest band are averaged over the span from toe to tempslope.
                if (_Section.TheWall.GeoPts.SlopeToe.X >= tempslope) Slopeback = 0;
                else if (_Section.TheWall.Geometry.SlopeLength + _Section.TheWall.GeoPts.SlopeToe.X >= tempslope)
                    Slopeback = 0.5 * ((tempslope - _Section.TheWall.GeoPts.SlopeToe.X) * Math.Tan(_Section.TheWall.Geometry.SlopeAngle)) * _Section.TheWall.ExternalSoil.Gamma;
                else
                    Slopeback = (0.5 * _Section.TheWall.Geometry.SlopeLength * Math.Tan(_Section.TheWall.Geometry.SlopeAngle)
                        * _Section.TheWall.Geometry.SlopeLength + (_Section.TheWall.GeoPts.SlopeOff.Y - _Section.TheWall.GeoPts.GradeTop.Y)
                        * (tempslope - Util.ft_mt(1) - _Section.TheWall.Geometry.SlopeLength))
                        / (tempslope - _Section.TheWall.GeoPts.SlopeToe.X) * _Section.TheWall.ExternalSoil.Gamma;
            }


            // Must run before the tensions below, because the total tension adds
            // vrein.Tension_PasBous.
            CalcTensionBousinesq(ka, vrein);

            double temp1 = 0;
            if (!vseis)
            {
                temp1 = (ATResult + lltemp + dltemp + Slopeback + Temp) * _Section.TheWall.InternalEP.FKa;
                // The total tension is the full vertical stress times FKa plus the Boussinesq
                // part. Tension2 leaves out the first live load and the Boussinesq part. Example:
                // 86.19 + 6 with FKa 0.33 gives 30.42 before the Boussinesq term.
                vrein.Tension = (ATResult + lltemp + dltemp + Slopeback + Temp) * _Section.TheWall.InternalEP.FKa + vrein.Tension_PasBous;
                vrein.Tension2 = (ATResult + dltemp + Slopeback + Temp) * _Section.TheWall.InternalEP.FKa;
                // Without water, the soil-and-slope tension goes to Tension_Pa and the water
                // components are cleared. With water, it goes to Tension_Paw1 or Tension_Paw3
                // depending on whether ka is within kh, and Tension_Pa mirrors that value.
                if (!_Section.TheWall.Geometry.water)
                {
                    vrein.Tension_Pa = (ATResult + Slopeback) * _Section.TheWall.InternalEP.FKa;
                    vrein.Tension_Paw1 = 0;
                    vrein.Tension_Paw2 = 0;
                    vrein.Tension_Paw3 = 0;
                }
                else
                {
                    vrein.Tension_Pa = 0;
                    if (ka <= kh)
                    {
                        vrein.Tension_Paw1 = (ATResult + Slopeback) * _Section.TheWall.InternalEP.FKa;
                        vrein.Tension_Pa = vrein.Tension_Paw1;
                    }
                    else if (ka > kh)
                    {
                        vrein.Tension_Paw1 = 0;
                        vrein.Tension_Paw3 = (ATResult + Slopeback) * _Section.TheWall.InternalEP.FKa;
                        vrein.Tension_Pa = vrein.Tension_Paw3;
                    }
                }
                // Each surcharge's own share of tension is stored separately so it can be reported
                // or factored apart from the soil term.
                vrein.Tension_Pasll = lltemp * _Section.TheWall.InternalEP.FKa;
                vrein.Tension_Pasll2 = llr2temp * _Section.TheWall.InternalEP.FKa;
                vrein.Tension_Pasdl = dltemp * _Section.TheWall.InternalEP.FKa;
                vrein.Tension_Pasmndl = Temp * _Section.TheWall.InternalEP.FKa;
            }
            else
            {

                temp1 = (ATResult + lltemp + dltemp + Slopeback + Temp) * _Section.TheWall.InternalEP.FKa;
                vrein.Tension = (ATResult + lltemp + dltemp + Slopeback + Temp) * _Section.TheWall.InternalEP.FKa + vrein.Tension_PasBous;
                vrein.Tension2 = (ATResult + dltemp + Slopeback + Temp) * _Section.TheWall.InternalEP.FKa;
                if (!_Section.TheWall.Geometry.water)
                {
                    vrein.Tension_Pa = (ATResult + Slopeback) * _Section.TheWall.InternalEP.FKa;
                    vrein.Tension_Paw1 = 0;
                    vrein.Tension_Paw2 = 0;
                    vrein.Tension_Paw3 = 0;
                }
                else
                {
                    if (ka <= kh)
                    {
                        vrein.Tension_Paw1 = (ATResult + Slopeback) * _Section.TheWall.InternalEP.FKa;
                        vrein.Tension_Pa = vrein.Tension_Paw1;
                    }
                    else if (ka > kh)
                    {
                        vrein.Tension_Paw1 = 0;
                        vrein.Tension_Paw3 = (ATResult + Slopeback) * _Section.TheWall.InternalEP.FKa;
                        vrein.Tension_Pa = vrein.Tension_Paw3;
                    }
                }
                vrein.Tension_Pasll = lltemp * _Section.TheWall.InternalEP.FKa;
                vrein.Tension_Pasll2 = llr2temp * _Section.TheWall.InternalEP.FKa;
                vrein.Tension_Pasdl = dltemp * _Section.TheWall.InternalEP.FKa;
                vrein.Tension_Pasmndl = Temp * _Section.TheWall.InternalEP.FKa;

            }

        }

        public override bool TensionOk(double tens)
        {
            return base.TensionOk(tens);
        }

        public override bool TensionSOk(double tens)
        {
            return base.TensionSOk(tens);
        }

        /// <summary>
        /// Returns how far reinforcement idx reaches past the failure plane at its elevation. The
        /// plane sits at Origin.Y / tan(45° + phi/2) plus BottomBack.X. Example: Y 2, length 4,
        /// Alpha 90°, phi 30° and BottomBack.X 0.3 give 4 − (1.155 + 0.3) = 2.545. A negative
        /// result means the reinforcement ends inside the wedge.
        /// </summary>
        public override double GetPastFP(int idx)
        {
            double fp, b, deltafp;
            double extension = _Section.TheWall.Reinforcing[idx].Origin.Y;
            fp = _Section.TheWall.Reinforcing[idx].Lngth + extension * Math.Tan(_Section.TheWall.Geometry.Alpha - (Math.PI / 2));
            b = _Section.TheWall.Reinforcing[idx].Origin.Y / Math.Tan(Util.Radians(45) + (_Section.TheWall.InternalSoil.Phi / 2))
                + _Section.TheWall.GeoPts.BottomBack.X;
            deltafp = fp - b;
            return deltafp;
        }

        /// <summary>
        /// Returns the vertical load over the embedded length of layer idx. It starts from soil
        /// weight at the layer depth times Le. It then adds backslope soil between the failure
        /// plane (p1) and the reinforcement tip (p1_2), and adds the dead load only when that strip
        /// covers the whole span.
        /// </summary>
        public override double GetConfinement(int idx)
        {
            double depth_Le, p1, p1_2, slope1, slope2;
            double slopeh1 = 0, slopeh2 = 0;
            depth_Le = GetDepth((_Section.TheWall.Reinforcing[idx].Origin.Y)) * _Section.TheWall.InternalSoil.Gamma * _Section.TheWall.Reinforcing[idx].Le;
            double y;
            y = _Section.TheWall.Reinforcing[idx].Origin.Y;
            p1 = y / Math.Tan(Util.Radians(45) + _Section.TheWall.InternalSoil.Phi / 2) + _Section.TheWall.GeoPts.BottomBack.X;
            p1_2 = _Section.TheWall.Reinforcing[idx].Origin.X + _Section.TheWall.Reinforcing[idx].Lngth;
            // slopeh1 and slopeh2 are the slope heights above p1 and p1_2. Each is zero at or
            // before the toe, and slopeh2 is capped at the full slope height past the crest. When
            // the crest lies before the tip, a trapezoid up to the crest is added plus a
            // full-height band beyond it. Example: toe 0, tan 0.5, p1 1, tip 3, crest 5 give (0.5
            // + 1) / 2 · 2 = 1.5 times Gamma.
            if (_Section.TheWall.Geometry.SlopeAngle != 0)
            {
                if (p1 > _Section.TheWall.GeoPts.SlopeToe.X) slopeh1 = (p1 - _Section.TheWall.GeoPts.SlopeToe.X) * Math.Tan(_Section.TheWall.Geometry.SlopeAngle);
                else slopeh1 = 0;
                if (p1_2 > _Section.TheWall.GeoPts.SlopeToe.X && p1_2 < _Section.TheWall.GeoPts.SlopeOff.X)
                    slopeh2 = (p1_2 - _Section.TheWall.GeoPts.SlopeToe.X) * Math.Tan(_Section.TheWall.Geometry.SlopeAngle);
                else if (p1_2 > _Section.TheWall.GeoPts.SlopeToe.X && p1_2 > _Section.TheWall.GeoPts.SlopeOff.X)
                    slopeh2 = _Section.TheWall.GeoPts.SlopeOff.Y - _Section.TheWall.GeoPts.SlopeToe.Y;

                if (_Section.TheWall.GeoPts.SlopeOff.X < p1_2)
                    depth_Le += ((slopeh1 + slopeh2) / 2 * (_Section.TheWall.GeoPts.SlopeOff.X - p1) + (p1_2 - _Section.TheWall.GeoPts.SlopeOff.X) * slopeh2)
                                * _Section.TheWall.ExternalSoil.Gamma;
                else depth_Le += (slopeh1 + slopeh2) / 2 * (p1_2 - p1) * _Section.TheWall.ExternalSoil.Gamma;
            }
            // A dead-load strip that covers only part of the p1–p1_2 span adds nothing.
            if (_Section.TheWall.GeoPts.DLOffset.X < p1 && _Section.TheWall.GeoPts.DLOffset.X + _Section.TheWall.Geometry.DeadWidth > p1_2)
                depth_Le += (p1_2 - p1) * _Section.TheWall.Geometry.DeadLoad;
            return depth_Le;
        }

        /// <summary>
        /// Makes sure reinforcement idx extends at least MinEmbedmentLength past the 45° + phi/2
        /// plane; if it does not, its stored length is raised to the next multiple of Increment.
        /// Example: Y 2, batter 0, phi 30°, BottomBack.X 0.3 put the plane at 1.455. A length of 2
        /// gives 0.545, short of an embedment of 1, so fp becomes 2.455, the length becomes
        /// 0.5·ceil(4.91) = 2.5, and the method returns 1.0.
        /// </summary>
        public override double SetGridPastFP(int idx)
        {
            double Lngth, fp, angle;
            angle = Math.PI / 4 + _Section.TheWall.InternalSoil.Phi / 2;
            double ChordRatio = Math.Tan(angle);
            double Embedment = _structure.Geometry.MinEmbedmentLength;
            fp = _Section.TheWall.Reinforcing[idx].Lngth + _Section.TheWall.Reinforcing[idx].Origin.Y * Math.Tan(_Section.TheWall.Geometry.Batter);
            Lngth = _Section.TheWall.Reinforcing[idx].Origin.Y / ChordRatio + _Section.TheWall.GeoPts.BottomBack.X;
            if (fp - Lngth < Embedment)
            {
                fp = Lngth + Embedment;
                _Section.TheWall.Reinforcing[idx].Lngth = _Section.TheWall.Geometry.Increment
                    * Math.Ceiling((fp - _Section.TheWall.Reinforcing[idx].Origin.Y * Math.Tan(_Section.TheWall.Geometry.Batter)) / _Section.TheWall.Geometry.Increment);
            }
            return fp - Lngth;
        }

        /// <summary>
        /// Multiplies in place the pullout values left by the base call by each layer's Alpha. The
        /// seismic pullout is scaled only when seismic design is on.
        /// </summary>
        public override void CalcPullout()
        {
            base.CalcPullout();
            foreach (cReinforcing i in _Section.TheWall.Reinforcing)
            {
                i.Pullout = i.Pullout * i.Alpha;
                if (_Section.TheWall.Seismic.SeismicOn)
                    i.SPullout = i.SPullout * i.Alpha;
            }
        }

        public override double GetNormal(int idx)
        {
            return base.GetNormal(idx);
        }

        public override void GetDrivingForces(double depth, double lngth)
        {
            base.GetDrivingForces(depth, lngth);
        }

        public override bool CalcSliding(double lpad)
        {
            return base.CalcSliding(lpad);
        }

        /// <summary>
        /// Adds a seismic sliding check along each reinforcement level to the base static check.
        /// Layers are visited from the last index to the first. In new-calc mode, a layer whose
        /// resisting-to-driving ratio is under 1 is lengthened by Increment until it reaches 1.
        /// Each layer's ratio is stored in SeisOFoS.SlidingRein.
        /// </summary>
        public override bool CalcSlidingRein()
        {
            bool result = base.CalcSlidingRein();
            double normal = 0;
            double sresult = 0;

            if (_Section.TheWall.Seismic.SeismicOn)
            {
                for (int i = _Section.TheWall.Reinforcing.Count - 1; i >= 0; i--)
                {
                    CalcReactions(_structure.Reinforcing[i].Origin.Y, _structure.Reinforcing[i].Lngth);
                    normal = GetNormal(i);
                    // The first resistance uses Cd-reduced friction over the full width. Unless
                    // the FaceShear preference is set, shear from GetShear is added as well.
                    sresult = normal * Math.Tan(_Section.TheWall.InternalSoil.Phi) * _Section.TheWall.Reinforcing[i].Cd;
                    if (!GlobalVar.Preferences.FaceShear) sresult += GetShear(i);
                    double a, aa, as1, aa1, as2;
                    a = _Section.TheWall.ExternalEP.FPa * Math.Cos(_Section.TheWall.ExternalEP.ResultAngle);
                    aa = _Section.TheWall.ExternalEP.FPae * Math.Cos(_Section.TheWall.ExternalEP.ResultAngle);
                    as1 = _Section.TheWall.ExternalEP.FPaS * Math.Cos(_Section.TheWall.ExternalEP.ResultAngle);
                    aa1 = _Section.TheWall.ExternalEP.FPaSD * Math.Cos(_Section.TheWall.ExternalEP.ResultAngle);
                    as2 = _Section.TheWall.ExternalEP.FPaC * Math.Cos(_Section.TheWall.ExternalEP.ResultAngle);
                    // Driving force is the horizontal part of the external thrusts: FPa, half of
                    // FPae, FPaS and FPaSD, minus FPaC. Example: FPa 100 and FPae 40 with the
                    // others 0 and ResultAngle 0 give 120.
                    normal = a + aa / 2 + as1 + aa1 - as2;
                    // Lengthening happens only in new-calc mode with a positive driving force. In
                    // re-calc mode the ratio is only recorded.
                    if (_Section.TheWall.CalcMode == TCalcMode.cmNewCalc)
                        if (normal > 0)
                            while (sresult / normal < 1)
                            {
                                _Section.TheWall.Reinforcing[i].Lngth += _Section.TheWall.Geometry.Increment;
                                LengthenReinforcing(_Section.TheWall.Geometry.Increment);
                                // The loop stops the whole check once the reinforcement length
                                // exceeds four wall heights, which is 20 for Ht 5, and the method
                                // then returns false.
                                if (GlobalVar.Results.FreinLength > 4 * _Section.TheWall.Geometry.Ht)
                                {
                                    MessageBox.Show("Length exceeds 4 x height, aborting calculation");
                                    return false;
                                }
                                CalcReactions(0, GlobalVar.Results.FreinLength);
                                normal = GetNormal(i);
                                // Inside the loop, friction is split by PercentCoverage: the
                                // covered part uses Cd and the rest uses plain soil friction.
                                // Example: coverage 0.8 and Cd 0.9 give 0.8·0.9 + 0.2 = 0.92 times
                                // normal·tan(phi).
                                sresult = _Section.TheWall.Geometry.PercentCoverage * normal * Math.Tan(_Section.TheWall.InternalSoil.Phi) * _Section.TheWall.Reinforcing[i].Cd;
                                sresult += (1 - _Section.TheWall.Geometry.PercentCoverage) * normal * Math.Tan(_Section.TheWall.InternalSoil.Phi);
                                if (!GlobalVar.Preferences.FaceShear) sresult += GetShear(i);
                                double b, bb, bs1, bb1, bs2;
                                b = _Section.TheWall.ExternalEP.FPa * Math.Cos(_Section.TheWall.ExternalEP.ResultAngle);
                                bb = _Section.TheWall.ExternalEP.FPae * Math.Cos(_Section.TheWall.ExternalEP.ResultAngle);
                                bs1 = _Section.TheWall.ExternalEP.FPaS * Math.Cos(_Section.TheWall.ExternalEP.ResultAngle);
                                bb1 = _Section.TheWall.ExternalEP.FPaSD * Math.Cos(_Section.TheWall.ExternalEP.ResultAngle);
                                bs2 = _Section.TheWall.ExternalEP.FPaC * Math.Cos(_Section.TheWall.ExternalEP.ResultAngle);
                                normal = b + bb / 2 + bs1 + bb1 - bs2;

                            }
                    _Section.TheWall.Reinforcing[i].SeisOFoS.SlidingRein = sresult / normal;
                }
            }

            // 1000 is a starting value for the minimum. When the base check passes, the method
            // returns true only if every layer's stored seismic ratio is at least 1; with no
            // layers it returns true.
            double lowest = 1000;
            if (result)
            {
                foreach (cReinforcing z in _Section.TheWall.Reinforcing)
                    if (z.SeisOFoS.SlidingRein < lowest) lowest = z.SeisOFoS.SlidingRein;
                return lowest >= 1;
            }
            else return result;
        }

        public override double GetShear(int i)
        {
            return base.GetShear(i);
        }

        /// <summary>
        /// Returns the weight of the active wedge behind the face, times 1 + fKv. A flat backslope
        /// uses a triangle. A slope longer than the wedge's top width uses an infinite-slope
        /// formula. A shorter, broken slope uses an angle c to the crest. WallBlocks[1] is read, so
        /// at least two block rows must exist.
        /// </summary>
        public double ActiveWedge()
        {
            double a, b, c, temp;
            temp = -1;
            double templength = _Section.TheWall.Geometry.Ht * Math.Tan(Math.PI / 2 - _Section.TheWall.InternalEP.FRho) + _Section.TheWall.WallBlocks[1].Length;
            // Example for the flat case: Ht 6, Gamma 18, FRho_S 60°, Alpha 90° give 0.5·6·18·6·tan
            // 30° ≈ 187.06, and the batter term vanishes.
            if (_Section.TheWall.Geometry.SlopeAngle == 0)
                temp = 0.5 * _Section.TheWall.Geometry.Ht * _Section.TheWall.InternalSoil.Gamma * _Section.TheWall.Geometry.Ht
                        * Math.Tan(Math.PI / 2 - _Section.TheWall.InternalEP.FRho_S) - 0.5 * Util.Square(_Section.TheWall.Geometry.Ht)
                        * Math.Tan(_Section.TheWall.Geometry.Alpha - (Math.PI / 2)) * _Section.TheWall.InternalSoil.Gamma;
            else if (_Section.TheWall.Geometry.SlopeAngle != 0 && _Section.TheWall.Geometry.SlopeLength > templength)
                temp = Math.Sin(_Section.TheWall.Geometry.Alpha + _Section.TheWall.InternalEP.FRho_S)
                        * Math.Sin(_Section.TheWall.Geometry.Alpha + _Section.TheWall.Geometry.SlopeAngle)
                        / Util.Square(Math.Sin(_Section.TheWall.Geometry.Alpha)) / Math.Sin(_Section.TheWall.InternalEP.FRho_S - _Section.TheWall.Geometry.SlopeAngle)
                        * Util.Square(_Section.TheWall.Geometry.Ht) * _Section.TheWall.InternalSoil.Gamma / 2;
            else
            {
                c = Math.Atan((_Section.TheWall.Geometry.Ht + _Section.TheWall.GeoPts.SlopeOff.Y) / (_Section.TheWall.Geometry.Ht * Math.Tan(_Section.TheWall.Geometry.Alpha - (Math.PI / 2))
                        + _Section.TheWall.Geometry.SlopeLength - _Section.TheWall.WallBlocks[1].Length));
                a = Math.Sin(_Section.TheWall.Geometry.Alpha + c) * Math.Sin(_Section.TheWall.Geometry.Alpha + _Section.TheWall.Geometry.SlopeAngle)
                        / Math.Sin(c - _Section.TheWall.Geometry.SlopeAngle) / Util.Square(Math.Sin(_Section.TheWall.Geometry.Alpha));
                b = Util.Square(Math.Sin(_Section.TheWall.Geometry.Alpha + _Section.TheWall.Geometry.SlopeAngle))
                        * Math.Sin(c - _Section.TheWall.InternalEP.FRho) * Math.Sin(c) / Util.Square(Math.Sin(_Section.TheWall.Geometry.Alpha))
                        / Util.Square(Math.Sin(c - _Section.TheWall.Geometry.SlopeAngle)) / Math.Sin(_Section.TheWall.InternalEP.FRho_S);
                temp = (a + b) * Util.Square(_Section.TheWall.Geometry.Ht) / 2 * _Section.TheWall.InternalSoil.Gamma;
            }
            return temp * (1 + _Section.TheWall.Seismic.fKv);
        }

        /// <summary>
        /// Spreads the seismic internal force over the layers. That force is fKhint times the wedge
        /// weight, plus FPif and FPidl. It sets each layer's STension and Tmd, and sets TSTension
        /// to STension plus the static Tension1.
        /// </summary>
        public override void CalcSeismicTension()
        {
            double length1, length2, active;
            length1 = 0;
            length2 = 0;
            active = _Section.TheWall.Seismic.fKhint * ActiveWedge();
            int i;
            // This branch gives each layer a tributary height: from halfway to the layer above
            // down to halfway to the layer below. Index 0 starts at depth 0. The last layer
            // reaches Ht, or only halfway from its depth to Ht when BaseFriction is set. Example:
            // Ht 6 and layers at depths 1, 3, 5 give 2, 2, 2, or 2, 2, 1.5 with BaseFriction.
            if (GlobalVar.Preferences.NHIDesign)
            {
                for (i = 0; i < _Section.TheWall.Reinforcing.Count; i++)
                {
                    if (i == 0)
                    {
                        length2 = 0;
                        if (i < _Section.TheWall.Reinforcing.Count - 1)
                            length1 = (_Section.TheWall.Geometry.Ht - _Section.TheWall.Reinforcing[i + 1].Origin.Y
                                        + (_Section.TheWall.Geometry.Ht - _Section.TheWall.Reinforcing[i].Origin.Y)) / 2;
                        else
                            if (GlobalVar.BaseFriction) length1 = (_Section.TheWall.Geometry.Ht + (_Section.TheWall.Geometry.Ht - _Section.TheWall.Reinforcing[i].Origin.Y)) / 2;
                            else length1 = _Section.TheWall.Geometry.Ht;
                    }
                    else
                        if (i == _Section.TheWall.Reinforcing.Count - 1)
                        {
                            length2 = (_Section.TheWall.Geometry.Ht - _Section.TheWall.Reinforcing[i].Origin.Y
                                        + (_Section.TheWall.Geometry.Ht - _Section.TheWall.Reinforcing[i - 1].Origin.Y)) / 2;
                            if (GlobalVar.BaseFriction) length1 = (_Section.TheWall.Geometry.Ht + (_Section.TheWall.Geometry.Ht - _Section.TheWall.Reinforcing[i].Origin.Y)) / 2;
                            else length1 = _Section.TheWall.Geometry.Ht;
                        }
                        else
                        {
                            length1 = (_Section.TheWall.Geometry.Ht - _Section.TheWall.Reinforcing[i + 1].Origin.Y
                                        + (_Section.TheWall.Geometry.Ht - _Section.TheWall.Reinforcing[i].Origin.Y)) / 2;
                            length2 = (_Section.TheWall.Geometry.Ht - _Section.TheWall.Reinforcing[i].Origin.Y
                                        + (_Section.TheWall.Geometry.Ht - _Section.TheWall.Reinforcing[i - 1].Origin.Y)) / 2;
                        }
                    _Section.TheWall.Reinforcing[i].STension = ((active + _Section.TheWall.InternalEP.FPif + _Section.TheWall.InternalEP.FPidl)
                                                                            / _Section.TheWall.Geometry.Ht * (length1 - length2) / _Section.TheWall.Geometry.PercentCoverage);
                    _Section.TheWall.Reinforcing[i].Tmd = _Section.TheWall.Reinforcing[i].STension / _Section.TheWall.Geometry.PercentCoverage;
                    _Section.TheWall.Reinforcing[i].TSTension = _Section.TheWall.Reinforcing[i].STension + _Section.TheWall.Reinforcing[i].Tension1;

                }
            }
            else
            {
                // Otherwise each layer takes a share in proportion to its embedded length. For
                // example, Le values of 2, 3 and 5 get 0.2, 0.3 and 0.5 of the force.
                double lengthSum = 0.0;
                foreach (cReinforcing zz in _Section.TheWall.Reinforcing)
                {
                    lengthSum += zz.Le;
                }

                for (i = 0; i < _Section.TheWall.Reinforcing.Count; i++)
                {
                    _Section.TheWall.Reinforcing[i].Tmd = ((active + _Section.TheWall.InternalEP.FPif + _Section.TheWall.InternalEP.FPidl)
                                                                    * _Section.TheWall.Reinforcing[i].Le / lengthSum / _Section.TheWall.Geometry.PercentCoverage);
                    _Section.TheWall.Reinforcing[i].STension = _Section.TheWall.Reinforcing[i].Tmd / _Section.TheWall.Geometry.PercentCoverage;
                    _Section.TheWall.Reinforcing[i].TSTension = _Section.TheWall.Reinforcing[i].STension + _Section.TheWall.Reinforcing[i].Tension1;
                }
            }

        }

        /// <summary>
        /// In new-calc mode, builds the block rows, tries a gravity design, and falls back to the
        /// reinforced calculation when needed. Re-calc mode keeps the layout and recalculates. Both
        /// paths end by collecting minimum sliding and connection ratios and the total pullout.
        /// </summary>
        public override void Layout(TCalcMode _vcalc)
        {
            double hblk;
            int nblks;
            bool capin;
            double pad;
            cRow row;
            int i;
            cWallBlocks block1;
            bool finalanalysis;
            cDesign gravshape;

			if (_vcalc == TCalcMode.cmNewCalc)
            {
                _Section.TheWall.LevelingPad = GlobalVar.LevelingPad;
                hblk = 0;
                // The unit row height comes from the first available block, or from the second
                // when there are several and the first block's type code starts with "C".
                if (GlobalVar.BlocksAvailable.Count == 1)
                    hblk = GlobalVar.BlocksAvailable[0].Height_M;
                else if (GlobalVar.BlocksAvailable[0].Blktype.Substring(0, 1) != "C")
                    hblk = GlobalVar.BlocksAvailable[0].Height_M;
                else
                    hblk = GlobalVar.BlocksAvailable[1].Height_M;
                capin = false;
                // Two particular vendor names use their own rule for whether a top unit is placed.
                // Other vendors add a row when the gap left above the rows exceeds CapOffset.
                if ((GlobalVar.BlockVendor.CompanyName == "Ultrablock" || GlobalVar.BlockVendor.CompanyName == "TerraBlock"))
                {
                    if (GlobalVar.CapBlocks.Count > 0)
                    {
                        // Convert.ToInt32 rounds to the nearest integer, with halves going to
                        // even. Example: Ht 2.0, cap 0.15 and row 0.2 give 1.85 / 0.2 = 9.25,
                        // which rounds to 9, leaving a gap of 0.05.
                        nblks = Convert.ToInt32((_Section.TheWall.Geometry.Ht - GlobalVar.CapBlocks[0].Height_M) / hblk);
                        if ((_Section.TheWall.Geometry.Ht - (hblk * nblks + GlobalVar.CapBlocks[0].Height_M) > _structure.Geometry.CapOffset))
                        {
                            capin = false;
                        }
                        else
                        {
                            capin = true;
                        }
                    }
                    else
                    {
                        nblks = Convert.ToInt32((_Section.TheWall.Geometry.Ht - GlobalVar.FaceBlocks[0].Height_M) / hblk);
                        if ((_Section.TheWall.Geometry.Ht - (hblk * nblks + GlobalVar.FaceBlocks[0].Height_M) > _structure.Geometry.CapOffset))
                        {
                            nblks++;
                            capin = true;
                        }
                    }
                }
                else
                {
                    if (GlobalVar.CapBlocks.Count > 0)
                    {
                        nblks = Convert.ToInt32((_Section.TheWall.Geometry.Ht - GlobalVar.CapBlocks[0].Height_M) / hblk);
                        // With that 0.05 gap and a CapOffset of 0.02, one more row is added,
                        // giving 10.
                        if ((_Section.TheWall.Geometry.Ht - (hblk * nblks + GlobalVar.CapBlocks[0].Height_M) > _structure.Geometry.CapOffset))
                            nblks++;
                    }
                    else
                    {
                        nblks = Convert.ToInt32((_Section.TheWall.Geometry.Ht - hblk) / hblk);
                        if ((_Section.TheWall.Geometry.Ht - (hblk * nblks + hblk) > _structure.Geometry.CapOffset))
                            nblks++;
                    }
                }
                // pad is the elevation of the top row's origin: the row count times the row
                // height.
                pad = (float)(nblks * hblk);
                row = new cRow();
                row.Blocks = new List<cBlockRec>();
                if ((GlobalVar.BlockVendor.CompanyName == "Ultrablock" || GlobalVar.BlockVendor.CompanyName == "TerraBlock"))
                {
                    if (capin)
                    {
                        if (GlobalVar.CapBlocks.Count > 0)
                        {
                            // For these vendors a cap unit is used only if the gap above the rows
                            // is under half a face-block height; for a 0.2 block, that means under
                            // 0.1.
                            if (_Section.TheWall.Geometry.Ht - (nblks * hblk + GlobalVar.CapBlocks[0].Height_M) < GlobalVar.FaceBlocks[0].Height_M / 2)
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
                        row.Blocks.Add(new cWallBlocks(GlobalVar.CapBlocks[0]));
                    else
                        row.Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[0]));
                }
                // The code then addresses this row as WallBlocks[0], so the row list is expected
                // to be empty on entry.
                _Section.TheWall.WallBlocks.Add(row);
                _Section.TheWalls.Add(_structure);
                _Section.TheWalls.Add(_structure);
                // Each row origin is set back horizontally by its height times tan(Alpha − 90°). A
                // row at 2.0 with Alpha 96° sits about 0.21 back.
                if (GlobalVar.CapBlocks.Count > 0)
                    _Section.TheWall.WallBlocks[0].Blocks[0].BlockOrigin = new System.Drawing.PointF((float)(pad * Math.Tan(_Section.TheWall.Geometry.Alpha - Math.PI / 2)), (float)pad);
                else
                    _Section.TheWall.WallBlocks[0].Blocks[0].BlockOrigin = new System.Drawing.PointF((float)(pad * Math.Tan(_Section.TheWall.Geometry.Alpha - Math.PI / 2)), (float)pad);
                _Section.TheWall.WallBlocks[0].Blocks[0].vVendor = row.Blocks[0].vVendor;
                _Section.TheWall.WallBlocks[0].CopyBlock(row.Blocks[0]);
                pad -= (float)hblk;
                // Adds nblks face-block rows below the top row, stepping down one row height at a
                // time to 0. Example: 10 rows at 0.2 sit at 1.8, 1.6 … 0 under a top row at 2.0.
                // Values under 0.001, including small negatives from float rounding, are snapped
                // to 0.
                for (i = 1; i <= nblks; i++)
                {
                    row = new cRow();
                    row.Blocks = new List<cBlockRec>();
                    block1 = new cWallBlocks(GlobalVar.FaceBlocks[0]);
                    row.Blocks.Add(block1);
                    if (pad < 0.001) pad = 0;
                    row.Blocks[0].BlockOrigin =
                        new System.Drawing.PointF((float)(pad * Math.Tan(_Section.TheWall.Geometry.Alpha - Math.PI / 2)), (float)pad);
                    _Section.TheWall.WallBlocks.Add(row);
                    _Section.TheWalls.Add(_structure);
                    _Section.TheWall.WallBlocks[i].Blocks[0].vVendor = row.Blocks[0].vVendor;
                    _Section.TheWall.WallBlocks[i].CopyBlock(row.Blocks[0]);
                    pad -= (float)hblk;
                    _Section.TheWalls.Add(_structure);
                }
                // The design height is measured from the last row's origin, which is normally the
                // base at 0.
                _Section.TheWall.Geometry.DesignHt = _Section.TheWall.Geometry.Ht - _Section.TheWall.WallBlocks[_Section.TheWall.WallBlocks.Count - 1].Origin.Y;
                finalanalysis = false;
                _Section.TheWall.BlkVendor = GlobalVar.BlockVendor.CompanyName;
                _Section.TheWall.GrdVendor = GlobalVar.GridVendor;
                gravshape = null;
                // The gravity check class follows the design method; any method other than the two
                // named here gets the LRFD 2012 class.
                if (_Section.DesignMethod == TDesignMethod.AASHTO_2002) gravshape = new cGravityAASHTO96(_Section);
                else if (_Section.DesignMethod == TDesignMethod.AASHTO_LRFD) gravshape = new cGravityLRFDDesign(_Section);
                else gravshape = new cGravityLRFD2012Design(_Section);
                Proc.AddSoilBlocks(_Section.TheWall);
                finalanalysis = gravshape.Calculate(TCalcMode.cmNewCalc);
                if (GlobalVar.ForceReinforcing)
                    finalanalysis = false;
                // A passing gravity design ends the layout unless ForceReinforcing is set or the
                // vendor is one specific name. Those cases continue into the reinforced design.
                if (finalanalysis && GlobalVar.BlockVendor.CompanyName != "Baskets")
                    return;
                // Clearing Gravity makes later CalcEarthForces calls take the reinforced branch
                // for the failure-plane lines.
                GlobalVar.Gravity = false;
                foreach (cReinforcing rein in _Section.TheWall.Reinforcing)
                {
                    Proc.UpdateReinforcing(rein);
                }
                // The first run in new-calc mode sizes the reinforcing. After the top-of-wall
                // check, a second run in re-calc mode recomputes the results for that layout
                // without lengthening.
                _Section.TheWall.CalcMode = TCalcMode.cmNewCalc;
                Proc.AddSoilBlocks(_Section.TheWall);
                _Section.DesignMethod = _Section.DesignMethod;
                finalanalysis = Calculate(TCalcMode.cmNewCalc, ref _Section.TheWall.Reinforcing);
                Proc.CheckTopOfWall(_Section, _Section.TheWall, _Bousinesq);
                _Section.TheWall.CalcMode = TCalcMode.cmReCalc;
                Calculate(TCalcMode.cmReCalc, ref _Section.TheWall.Reinforcing);
            }
            else
            {
                Proc.CheckTopOfWall(_Section, _Section.TheWall, _Bousinesq);
                _Section.TheWall.CalcMode = TCalcMode.cmReCalc;
                Calculate(TCalcMode.cmReCalc, ref _Section.TheWall.Reinforcing);
            }
            int zz0 = _Section.TheWall.WallBlocks.Count - 1;
            // 1000 is a starting value for each minimum; layers with a null SeisOFoS are skipped
            // in the seismic minima.
            _Section.TheWall.OFoS.SlidingRein = 1000;
            _Section.TheWall.OFoS.ConnPeak = 1000;
            _Section.TheWall.seisOFoS.SlidingRein = 1000;
            _Section.TheWall.seisOFoS.SlidingReinPae = 1000;
            _Section.TheWall.seisOFoS.SlidingReinPir = 1000;
            _Section.TheWall.TotalPullout = 0;
            _Section.TheWall.TotalPulloutS = 0;
            for (int i1 = 0; i1 < _Section.TheWall.Reinforcing.Count; i1++)
            {
                if (_Section.TheWall.Reinforcing[i1].OFoS.SlidingRein < _Section.TheWall.OFoS.SlidingRein)
                    _Section.TheWall.OFoS.SlidingRein = _Section.TheWall.Reinforcing[i1].OFoS.SlidingRein;
                if (_Section.TheWall.Seismic.SeismicOn)
                {
                    if (_Section.TheWall.Reinforcing[i1].SeisOFoS != null)
                        if (_Section.TheWall.Reinforcing[i1].SeisOFoS.SlidingRein < _Section.TheWall.seisOFoS.SlidingRein)
                            _Section.TheWall.seisOFoS.SlidingRein = _Section.TheWall.Reinforcing[i1].SeisOFoS.SlidingRein;
                    if (_Section.TheWall.Reinforcing[i1].SeisOFoS != null)
                        if (_Section.TheWall.Reinforcing[i1].SeisOFoS.SlidingReinPae < _Section.TheWall.seisOFoS.SlidingReinPae)
                            _Section.TheWall.seisOFoS.SlidingReinPae = _Section.TheWall.Reinforcing[i1].SeisOFoS.SlidingReinPae;
                    if (_Section.TheWall.Reinforcing[i1].SeisOFoS != null)
                        if (_Section.TheWall.Reinforcing[i1].SeisOFoS.SlidingReinPir < _Section.TheWall.seisOFoS.SlidingReinPir)
                            _Section.TheWall.seisOFoS.SlidingReinPir = _Section.TheWall.Reinforcing[i1].SeisOFoS.SlidingReinPir;
                }

                _Section.TheWall.TotalPullout += _Section.TheWall.Reinforcing[i1].Pullout;
                // When the preference is on, the base shear from GlobalVar.Results.Vert[1] is
                // added only once, on the first layer, so it is not counted per layer.
                if (GlobalVar.Preferences.BlockShearInTotalPullout && i1 == 0)
                    _Section.TheWall.TotalPullout += _Section.TheWall.GetBaseShear(GlobalVar.Results.Vert[1]);
                _Section.TheWall.TotalPulloutS += _Section.TheWall.Reinforcing[i1].SPullout;
                if (GlobalVar.Preferences.BlockShearInTotalPullout && i1 == 0)
                    _Section.TheWall.TotalPulloutS += _Section.TheWall.GetBaseShear(GlobalVar.Results.Vert[1]);
                double richtemp;

                // The connection ratio is capacity over tension, multiplied by IFoS.ConnPeak only
                // for TDesignMethod.AASHTO_2002. A zero Tension with positive capacity gives
                // positive infinity, which never lowers the minimum.
                richtemp = _structure.Reinforcing[i1].Conn * _structure.IFoS.ConnPeak / _structure.Reinforcing[i1].Tension;
                if (_Section.DesignMethod == TDesignMethod.AASHTO_2002)
                {
                    richtemp = _structure.Reinforcing[i1].Conn * _structure.IFoS.ConnPeak / _structure.Reinforcing[i1].Tension;
                }
                else
                {
                    richtemp = _structure.Reinforcing[i1].Conn / _structure.Reinforcing[i1].Tension;
                }
                if (richtemp < _Section.TheWall.OFoS.ConnPeak)
                    _Section.TheWall.OFoS.ConnPeak = richtemp;
            }
        }
        #endregion 
    }

}

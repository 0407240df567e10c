/*
 * Derives the seismic coefficients, the angle of the line treated as the wall's back face, and the
 * external earth-pressure inputs for a gravity wall section. Nearly every result is written into
 * the shared _structure and _Section objects rather than returned. SetFaceAngle reads the block
 * groups and the points GradeTop, BottomBack and BottomBackLvlPd, so those points must be set
 * first; CalcGeometry sets them before it stores the face angle. CalcEarthForces then uses
 * FFaceAngle to pick the wall friction angle and MultiDepth, and chooses gravel-zone or
 * retained-soil properties from where the failure plane falls. It then refreshes the Boussinesq
 * surcharge entry for the current design height and runs CalcEarthPressure, copying the
 * coefficients to the leveling-pad object when that mode is on.
 */
using System;
using System.Drawing;
using MyUtilities;
namespace Analysis
{
    public partial class cGravityDesign : cWallDesign
    {


        /// <summary>
        /// Sets the seismic coefficients from the peak Acceleration and the allowed Displacement.
        /// Below a Displacement of 1, the local coefficient fKh is half the acceleration. Otherwise
        /// a displacement-reduced value fKh_d is formed, and either used as is or passed again
        /// through the (1.45 - k) × k form, depending on the design method.
        /// </summary>
        public virtual void SetupSeismic()
        {
            // Convert.ToSingle rounds the product to float precision before it is kept as a
            // double. Example: Acceleration 0.3 gives 0.3 × (1.45 - 0.3) = 0.345, which is also
            // fKhint in the small-displacement case below.
            double vKh = Convert.ToSingle(_structure.Seismic.Acceleration * (1.45 - _structure.Seismic.Acceleration));
            _structure.Seismic.SeismicAm = vKh;
            // The same Displacement test is repeated at the end for fKhint, so the internal
            // coefficient is vKh when Displacement is below 1 and fKh_d otherwise.
            if (_structure.Seismic.Displacement < 1)
            {
                _structure.Seismic.fKh = _structure.Seismic.Acceleration / 2;
            }
            else
            {
                // Example: Acceleration 0.3 and Displacement 2 give 0.74 × 0.3 × (0.15)^0.25 ≈
                // 0.222 × 0.622 ≈ 0.138.
                _structure.Seismic.fKh_d = 0.74 * _structure.Seismic.Acceleration * Math.Pow(_structure.Seismic.Acceleration / _structure.Seismic.Displacement, 0.25);
                // Only NCMA_09_3rd_Ed keeps fKh_d unchanged. Every other method reapplies the
                // quadratic form, so an fKh_d of 0.138 becomes (1.45 - 0.138) × 0.138 ≈ 0.181.
                if (_Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
                    _structure.Seismic.fKh = _structure.Seismic.fKh_d;
                else
                    _structure.Seismic.fKh = (1.45 - _structure.Seismic.fKh_d) * _structure.Seismic.fKh_d;
            }
            // The global coefficient does not depend on Displacement or on the design method.
            _structure.Seismic.fKh_global = _structure.Seismic.Acceleration / 2;
            if (_structure.Seismic.Displacement < 1)
                _structure.Seismic.fKhint = vKh;
            else
                _structure.Seismic.fKhint = _structure.Seismic.fKh_d;
        }

        /// <summary>
        /// Returns the face angle in radians, the same units as Tilt and Batter, because it is
        /// built from Math.Atan and Tilt. vlvlpad combined with a pad at least Util.ft_mt(1) thick
        /// selects the leveling-pad branch; vgravity is not read. The initial -1 comes back
        /// whenever no branch assigns a value. One such case is a vertical interface under a design
        /// method outside the listed set.
        /// </summary>
        public virtual double SetFaceAngle(string vgravity, bool vlvlpad)
        {
            double vfA = -1;
            // i is the index of the last block group. For an empty list it is -1, but it is only
            // used in the branch that needs two or more groups.
            int i = _structure.WallBlocks.Count - 1;
            if (!vlvlpad || _structure.Geometry.LPThickness < Util.ft_mt(1))
            {
                if (_structure.WallBlocks.Count == 0)
                    vfA = _structure.Geometry.Tilt;
                else if (_structure.WallBlocks.Count == 1)
                    vfA = _structure.Geometry.Batter + _structure.Geometry.Tilt;
                else
                {
                    // With two or more groups, the face counts as uniform (batter plus tilt) when
                    // the last group is less than Util.ft_mt(0.25) deeper than the first. A
                    // shallower last group also passes this test. The test is skipped when
                    // leveling-pad calculation is on.
                    if (!GlobalVar.Calc_Levelpd && _structure.WallBlocks[_structure.WallBlocks.Count - 1].Length - _structure.WallBlocks[0].Length < Util.ft_mt(0.25))  // blocks don't vary in depth
                        vfA = _structure.Geometry.Batter + _structure.Geometry.Tilt;
                    else
                    {
                        // For a vertical interface, the listed methods, including the enum's
                        // default value, use a face angle of 0; any other method keeps -1.
                        if (_Section.VertInterface)
                        {
                            if (
                                _Section.DesignMethod == default(TDesignMethod) ||
                                _Section.DesignMethod == TDesignMethod.AASHTO_2002 ||
                                _Section.DesignMethod == TDesignMethod.AASHTO_LRFD ||
                                _Section.DesignMethod == TDesignMethod.AASHTO_LRFD_2012 ||
                                _Section.DesignMethod == TDesignMethod.CAN_CSA_S6 ||
                                _Section.DesignMethod == TDesignMethod.K_Stiffness)
                                vfA = 0;
                        }
                        else
                        {
                            // Groups of exactly equal depth use batter plus tilt. Otherwise the
                            // angle is the slope from the base heel BottomBack to GradeTop.
                            // Example: GradeTop.X 1.5, BottomBack.X 1.0 and a rise of 5 give
                            // atan(0.1) ≈ 0.0997. The two vendor names take the rise as Ht -
                            // BottomFront.Y; all others subtract the top group's tilt drop.
                            if (_structure.WallBlocks[0].Length == _structure.WallBlocks[i].Length)
                                vfA = _structure.Geometry.Batter + _structure.Geometry.Tilt;
                            else if (GlobalVar.BlockVendor.CompanyName == "Ultrablock" || GlobalVar.BlockVendor.CompanyName == "TerraBlock")
                                vfA = Math.Atan((_structure.GeoPts.GradeTop.X - _structure.GeoPts.BottomBack.X) / (_structure.Geometry.Ht - _structure.GeoPts.BottomFront.Y)) + _structure.Geometry.Tilt;
                            else
                                vfA = Math.Atan((_structure.GeoPts.GradeTop.X - _structure.GeoPts.BottomBack.X) / (_structure.GeoPts.GradeTop.Y - _structure.WallBlocks[0].Length * Math.Sin(_structure.Geometry.Tilt) - _structure.GeoPts.BottomBack.Y));
                        }
                    }
                }
            }
            else
            {
                // A pad at least Util.ft_mt(1) thick with vlvlpad set: the vertical-interface rule
                // is the same as in the thin-pad branch above.
                if (_Section.VertInterface)
                {
                    if (
                                _Section.DesignMethod == default(TDesignMethod) ||
                                _Section.DesignMethod == TDesignMethod.AASHTO_2002 ||
                                _Section.DesignMethod == TDesignMethod.AASHTO_LRFD ||
                                _Section.DesignMethod == TDesignMethod.AASHTO_LRFD_2012 ||
                                _Section.DesignMethod == TDesignMethod.CAN_CSA_S6 ||
                                _Section.DesignMethod == TDesignMethod.K_Stiffness)
                        vfA = 0;
                }
                else
                {
                    // This repeats the uniform-depth test. Otherwise, when
                    // Preferences.ForcesToBaseOfConcretePad is set, the line runs from the pad's
                    // back corner BottomBackLvlPd to GradeTop. Without that preference it runs
                    // from BottomBack, as in the thin-pad branch.
                    if (!GlobalVar.Calc_Levelpd && _structure.WallBlocks[_structure.WallBlocks.Count - 1].Length - _structure.WallBlocks[0].Length < Util.ft_mt(0.25))  // blocks don't vary in depth
                        vfA = _structure.Geometry.Batter + _structure.Geometry.Tilt;
                    else if (GlobalVar.Preferences.ForcesToBaseOfConcretePad)
                        vfA = Math.Atan((_structure.GeoPts.GradeTop.X - _structure.GeoPts.BottomBackLvlPd.X) / (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBackLvlPd.Y));
                    else
                        vfA = Math.Atan((_structure.GeoPts.GradeTop.X - _structure.GeoPts.BottomBack.X) / (_structure.GeoPts.GradeTop.Y - _structure.WallBlocks[0].Length * Math.Sin(_structure.Geometry.Tilt) - _structure.GeoPts.BottomBack.Y));
                }
            }
            return vfA;
        }

        /// <summary>
        /// Fills ExternalEP with soil, wall-friction and slope inputs, then runs CalcEarthPressure.
        /// FFaceAngle must already be set, because it decides both FDelta and MultiDepth. With a
        /// gravel zone, properties start from InternalSoil and are replaced by ExternalSoil if the
        /// failure plane found with them does not qualify for the zone.
        /// </summary>
        public virtual void CalcEarthForces()
        {
            // Gravel zone: the submerged unit weight FGammaSub is GammaSat less
            // GlobalVar.GammaWater.
            if (_structure.Geometry.graveldata.GravelSet)
            {
                _structure.ExternalEP.FPhi = _structure.InternalSoil.Phi;
                _structure.ExternalEP.FCoh = _structure.InternalSoil.Coh;
                _structure.ExternalEP.FGamma = _structure.InternalSoil.Gamma;
                _structure.ExternalEP.FGammaSub = _structure.InternalSoil.GammaSat - GlobalVar.GammaWater;
                // A positive Geometry.Delta is a fraction of phi; for example, Delta 0.5 with phi
                // 30 gives FDelta 15.
                if (_structure.Geometry.Delta > 0)
                    _structure.ExternalEP.FDelta = _structure.Geometry.Delta * _structure.ExternalEP.FPhi;
                else if (_structure.ExternalEP.FFaceAngle == _structure.Geometry.Batter + _Section.TheWall.Geometry.Tilt || _structure.ExternalEP.FFaceAngle == 0 || _Section.VertInterface)
                {
                    // A face at batter plus tilt, a zero face angle or a vertical interface takes
                    // two thirds of phi (20 for phi 30) and clears MultiDepth.
                    _structure.ExternalEP.FDelta = 2.0 / 3.0 * _structure.ExternalEP.FPhi;
                    _Section.MultiDepth = false;
                }
                else
                {
                    // Any other face sets MultiDepth and uses 0.75 × phi, e.g. 22.5 for phi 30.
                    _Section.MultiDepth = true;
                    if (GlobalVar.CrushedStone)
                    {
                        // With crushed stone, FDelta is the smaller of phi and 0.75 ×
                        // CrushedStoneAngle; phi 34 with an angle of 40 gives min(34, 30) = 30.
                        _structure.ExternalEP.FDelta = Math.Min(_structure.ExternalEP.FPhi, 0.75f * _Section.CrushedStoneAngle);
                    }
                    else
                        _structure.ExternalEP.FDelta = 0.75f * _structure.ExternalEP.FPhi;
                }
            }
            PointF vrestop = new PointF(0, 0);
            double vslope = 0;
            // A trial-wedge search sets FRho through CalcMaxPa. Otherwise CalcFailurePlane returns
            // the failure-plane slope directly.
            if (_structure.ExternalEP.DoTrialWedge())
            {
                _structure.ExternalEP.CalcMaxPa(_structure.Geometry, _structure.GeoPts);
                vslope = _structure.ExternalEP.FRho;
            }
            else
                vslope = _structure.ExternalEP.CalcFailurePlane(_structure.Geometry);

            PointF vres = Util.FindSlopeIntercept(_structure, _structure.Geometry.DesignHt, vslope);
            vrestop = Util.FindSlopeIntercept(_structure, _structure.Geometry.Ht, _structure.Geometry.graveldata.Angle);
            // Retained-soil properties replace the gravel ones in three cases: there is no gravel
            // zone, vslope is below the gravel zone angle, or the zone offset is under
            // Util.ft_mt(1). The failure plane is then recomputed with the new properties.
            if (!_structure.Geometry.graveldata.GravelSet || vslope < _structure.Geometry.graveldata.Angle || _structure.Geometry.graveldata.Offset < Util.ft_mt(1))
            {
                _structure.ExternalEP.FPhi = _structure.ExternalSoil.Phi;
                _structure.ExternalEP.FCoh = _structure.ExternalSoil.Coh;
                _structure.ExternalEP.FGamma = _structure.ExternalSoil.Gamma;
                _structure.ExternalEP.FGammaSub = _structure.ExternalSoil.GammaSat - GlobalVar.GammaWater;
                vslope = _structure.ExternalEP.CalcFailurePlane(_structure.Geometry);
                vres = Util.FindSlopeIntercept(_structure, _structure.Geometry.Ht, vslope);
                // A positive Delta fraction again sets FDelta, and MultiDepth follows the same
                // face test used for the friction angle.
                if (_structure.Geometry.Delta > 0)
                {
                    _structure.ExternalEP.FDelta = _structure.Geometry.Delta * _structure.ExternalEP.FPhi;
                    if (_structure.ExternalEP.FFaceAngle == _structure.Geometry.Batter + _Section.TheWall.Geometry.Tilt || _structure.ExternalEP.FFaceAngle == 0 || _Section.VertInterface)
                    {
                        _Section.MultiDepth = false;
                    }
                    else
                        _Section.MultiDepth = true;
                }
                else if (_structure.ExternalEP.FFaceAngle == _structure.Geometry.Batter + _Section.TheWall.Geometry.Tilt || _structure.ExternalEP.FFaceAngle == 0 || _Section.VertInterface)
                {
                    _structure.ExternalEP.FDelta = 2.0 / 3.0 * _structure.ExternalEP.FPhi;
                    _Section.MultiDepth = false;
                }
                else
                {
                    _Section.MultiDepth = true;
                    // The crushed-stone cap applies only when the face angle is negative with
                    // crushed stone, or when the gravel offset exceeds Util.ft_mt(1). It gives phi
                    // when phi ≤ 0.75 × CrushedStoneAngle and the capped value otherwise.
                    if ((GlobalVar.CrushedStone && _structure.ExternalEP.FFaceAngle < 0) || _structure.Geometry.graveldata.Offset > Util.ft_mt(1))
                        if (_structure.ExternalSoil.Phi <= 0.75f * _Section.CrushedStoneAngle)
                            _structure.ExternalEP.FDelta = _structure.ExternalEP.FPhi;
                        else
                            _structure.ExternalEP.FDelta = 0.75f * _Section.CrushedStoneAngle;
                    else
                        _structure.ExternalEP.FDelta = 0.75f * _structure.ExternalEP.FPhi;
                }
            }
            // Only in gravity mode, ResultAngle is FDelta minus the face angle, floored at 0.
            // Example: 20 and 5 give 15, while 5 and 10 give 0.
            if (GlobalVar.Gravity)
                if (_structure.ExternalEP.FDelta - _structure.ExternalEP.FFaceAngle > 0)
                    _structure.ExternalEP.ResultAngle = _structure.ExternalEP.FDelta - _structure.ExternalEP.FFaceAngle;
                else
                    _structure.ExternalEP.ResultAngle = 0;
            // The backslope counts only when its crest SlopeOff is at or beyond GradeTop in X;
            // otherwise the slope angle fed to the pressure calculation is 0.
            if (_structure.Geometry.SlopeAngle != 0)
                if (_structure.GeoPts.SlopeOff.X < _structure.GeoPts.GradeTop.X)
                    _structure.ExternalEP.FSlopeAngle = 0;
                else
                    _structure.ExternalEP.FSlopeAngle = _structure.Geometry.SlopeAngle;
            else
                _structure.ExternalEP.FSlopeAngle = 0;
            // Boussinesq results are kept one per block-height layer in _structure.Bousq. A new
            // entry is appended while the list is shorter than DesignHt / block height; otherwise
            // the entry for this layer is recalculated in place.
            if (_Bousinesq)
            {
                if (_structure.Bousq.Count < _structure.Geometry.DesignHt / GetBlockHt())
                {
                    // The surcharge is evaluated at mid-layer, and Horiz is the pressure Ph times
                    // the layer height. Example: DesignHt 2.0 and a block height of 0.2 evaluate
                    // at 1.9.
                    GlobalVar.Results.bous = new cBousinesq(_Section, _structure, _structure.Geometry.DesignHt - GetBlockHt() / 2.0);
                    GlobalVar.Results.bous.Horiz = GlobalVar.Results.bous.Ph * GetBlockHt();
                    _structure.Bousq.Add(GlobalVar.Results.bous);
                }
                else
                {
                    // The layer index is DesignHt / block height rounded by Convert.ToInt32, minus
                    // 1, and never below 0. Example: 2.0 / 0.2 selects entry 9.
                    int iBous = Math.Max(Convert.ToInt32(_structure.Geometry.DesignHt / GetBlockHt()) - 1, 0);
                    _structure.Bousq[iBous].Calculate(_structure, _structure.Geometry.DesignHt - GetBlockHt() / 2.0);
                    _structure.Bousq[iBous].Horiz = _structure.Bousq[iBous].Ph * GetBlockHt();
                }
            }
            else
                GlobalVar.Results.bous = null;
            _structure.ExternalEP.CalcEarthPressure();
            // Failure-plane lines are stored only on a full-height pass, with DesignHt within 0.1
            // of Ht. In gravity mode the seismic slope FRho_S is used when seismic is on, and FRho
            // only when it is positive. Outside gravity mode FRho is used with no test.
            if (_structure.Geometry.DesignHt >= _structure.Geometry.Ht - 0.1)
                if (GlobalVar.Gravity)
                {
                    if (_structure.Seismic.SeismicOn)
                        _structure.GeoPts.FPLinesExt = _structure.ExternalEP.FindSlopeIntercept(_structure, _structure.ExternalEP.FRho_S);
                    else if (_structure.ExternalEP.FRho > 0)
                        _structure.GeoPts.FPLinesExt = _structure.ExternalEP.FindSlopeIntercept(_structure, _structure.ExternalEP.FRho);
                }
                else
                {
                    _structure.GeoPts.FPLinesExt = _structure.ExternalEP.FindSlopeIntercept(_structure, _structure.ExternalEP.FRho);
                }
            // The leveling-pad pressure object reuses the coefficients just computed instead of
            // running its own calculation.
            if (GlobalVar.Calc_Levelpd)
            {
                _structure.ExternalEP_lvlpad.FKa = _structure.ExternalEP.FKa;
                _structure.ExternalEP_lvlpad.FPp = _structure.ExternalEP.FPp;
                _structure.ExternalEP_lvlpad.FDelta = _structure.ExternalEP.FDelta;
                _structure.ExternalEP_lvlpad.FKa_seis = _structure.ExternalEP.FKa_seis;
                _structure.ExternalEP_lvlpad.FKae = _structure.ExternalEP.FKae;
            }
        }
        /// <summary>
        /// Converts an elevation to a depth below the wall top Ht; for example, Ht 3.0 and vht 1.2
        /// give 1.8.
        /// </summary>
        public virtual double GetHeight(double vht)
        {
            return _structure.Geometry.Ht - vht;
        }
    }

}

/*
 * Runs the external stability checks of a gravity block wall: sliding at the wall base and on the
 * foundation soil, eccentricity of the resultant, and foundation bearing with a groundwater
 * reduction. Calculate drives them in a fixed order. It first builds the geometry, forces and
 * moment sums, then calls the checks, which pass intermediate values to each other only through
 * GlobalVar.Results and write each factor of safety into _structure.OFoS or seisOFoS. Each factor
 * is then compared with the required value in IFoS or seisIFoS. CalcBearing depends on OFoS.Ecc2,
 * so CalcEccentricity must run before it. For a concrete pad, a second pass runs with
 * GlobalVar.Calc_Levelpd set.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MyUtilities;

namespace Analysis
{
    public partial class cGravityDesign : cWallDesign
    {
        /// <summary>
        /// Sliding on the last row of WallBlocks, using that row's friction Slope (radians) and
        /// Intercept_M. The check passes only if the factor strictly exceeds the required one. When
        /// seismic is on, both the static and the seismic factors must exceed theirs.
        /// </summary>
        public virtual bool CalcSliding()
        {
            double suma = 0;
            double sliding = 0;
            double bm = 0;
            double intercept_m = 0;
            double tp = 0;
            double slope = _structure.WallBlocks[_structure.WallBlocks.Count - 1].Slope;
            // For the two vendors named here, the intercept is multiplied by the block count in
            // the row. For example, an intercept of 2 with 3 blocks gives 6.
            if (_structure.BlkVendor == "Ultrablock" || _structure.BlkVendor == "TerraBlock") intercept_m = _structure.WallBlocks[_structure.WallBlocks.Count - 1].Intercept_M * _structure.WallBlocks[_structure.WallBlocks.Count - 1].Blocks.Count;
            else intercept_m = _structure.WallBlocks[_structure.WallBlocks.Count - 1].Intercept_M;

            // For hollow units the vertical load is split in two. Weight[0] resists through angle
            // bm, and everything else resists through the interface angle slope.
            if (GlobalVar.BlockVendor.HollowBlock)
            {
                // Both branches set slope from the same formula; only bm differs. With
                // LevelingPadInteraction 1, slope becomes 40°.
                if (_structure.LevelingPad == LevelingPdTypes.lpConcrete)
                {
                    //Because the foundation under the concrete pad has a large angle of internal friction, the back of the concrete pad may fail in shear
                    //Therefore the friction angle is based on the reduced backfill angle of internal friction
                    slope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40)));
                    // Here bm = atan(0.8·tan 36°) = atan(0.581) ≈ 30.2°.
                    bm = Math.Atan(0.8 * Math.Tan(Util.Radians(36)));
                }
                else
                {
                    slope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40)));
                    // The pad soil's Phi goes straight into Math.Tan below, so it must be in
                    // radians.
                    bm = _structure.LevelingPadSoil.Phi;
                }
                // Calculate a Factor of Safety for sliding at the base of the Block Wall
                double sv1 = GlobalVar.Results.SumV - GlobalVar.Results.Weight[0];
                double w = GlobalVar.Results.Weight[0];
                // Example: SumV 100, Weight[0] 20, slope 40° (tan 0.839), bm 30.2° (tan 0.581),
                // intercept 5. This gives 80·0.839 + 5 + 20·0.581 ≈ 67.1 + 5 + 11.6 = 83.7.
                GlobalVar.Results.SumForcesRe = sv1 * Math.Tan(slope) + intercept_m + w * Math.Tan(bm);
                // In this branch passive resistance is always added. The solid-unit branch adds it
                // only when ckbPassiveDepth is set.
                GlobalVar.Results.SumForcesRe += _structure.ExternalEP.CalcPpWall(_structure, ref tp, false);
                // This branch stores the resisting force on _structure.ResultData. The other
                // branch stores it, with the driving force, in GlobalVar.Results.
                _structure.ResultData.ResistingForce = GlobalVar.Results.SumForcesRe;
                // If SumForcesDr is zero, the double division yields infinity, or NaN when both
                // are zero, instead of throwing.
                suma = GlobalVar.Results.SumForcesRe / GlobalVar.Results.SumForcesDr;
                _structure.OFoS.Sliding = Convert.ToSingle(suma);
            }
            else
            {
                // SumV·tan(slope) + intercept, plus SumV·sin(tilt)·cos(tilt) for a tilted wall.
                // That last term is zero when Tilt is 0.
                double SumForcesReu = GlobalVar.Results.SumV * Math.Tan(slope) + intercept_m;
                SumForcesReu += GlobalVar.Results.SumV * Math.Sin(_structure.Geometry.Tilt) * Math.Cos(_structure.Geometry.Tilt);
                if (GlobalVar.Preferences.ckbPassiveDepth) SumForcesReu += _structure.ExternalEP.CalcPpWall(_structure, ref tp, false);
                suma = SumForcesReu / GlobalVar.Results.SumForcesDr;
                GlobalVar.Results.ResistingForce = SumForcesReu;
                GlobalVar.Results.DrivingForce = GlobalVar.Results.SumForcesDr;
                _structure.OFoS.Sliding = Convert.ToSingle(suma);
            }

            // The seismic factor uses SumVs and SumForcesDrS. It has no passive term and no
            // hollow-unit split.
            if (_structure.Seismic.SeismicOn)
            {
                GlobalVar.Results.SumForcesReS = GlobalVar.Results.SumVs * Math.Tan(slope) + intercept_m;
                sliding = GlobalVar.Results.SumForcesReS / GlobalVar.Results.SumForcesDrS;
                GlobalVar.Results.ResistingForceS = GlobalVar.Results.SumForcesReS;
                _structure.seisOFoS.Sliding = Convert.ToSingle(sliding);

                // suma here is whichever static factor the branch above computed.
                if (sliding > _structure.seisIFoS.Sliding && suma > _structure.IFoS.Sliding) return true;
                else return false;
            }
            else
            {
                if (suma > _structure.IFoS.Sliding) return true;
                else return false;
            }
        }
       
        /// <summary>
        /// Two sliding checks that account for the leveling pad. Sliding is the wall sliding over
        /// the pad. SlidingFndn is sliding along the foundation soil, which takes the smaller of
        /// the foundation-soil and pad-soil resistances. Results differ for level and tilted walls.
        /// While GlobalVar.Calc_Levelpd is set, OFoS.Sliding and seisOFoS.Sliding are left as they
        /// were.
        /// </summary>
        public virtual bool CalcSliding(double lpad)
        {
            double suma = 0;
            double sliding = 0;
            double slope;
            double intercept_m;
            double tp = 0;
            // A fixed 36° angle, used for the Vert[0] term on a non-concrete pad when the wall is
            // level.
            double bm = Util.Radians(36);
            double Phi_w = 0;
            double w1 = GlobalVar.Results.Weight[1];
            double w = GlobalVar.Results.Weight[0];
            // On a gravel pad the row's StoneIntercept_M supplies cohesion-like resistance and
            // Phi_w is the pad soil angle. Otherwise the intercept is 0 and Phi_w is atan(0.8·tan
            // 36°) ≈ 30.2°. Phi_w is read only in the tilted, non-concrete case.
            if (_structure.LevelingPad == LevelingPdTypes.lpGravel)
            {
                slope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40)));
                Phi_w = _structure.LevelingPadSoil.Phi;
                intercept_m = _structure.WallBlocks[_structure.WallBlocks.Count - 1].StoneIntercept_M;
            }
            else
            {
                slope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40)));
                Phi_w = Math.Atan(0.8 * Math.Tan(Util.Radians(36)));
                intercept_m = 0;
            }
            // Exact comparison, so any nonzero tilt, however small, takes the tilted branch.
            if (_structure.Geometry.Tilt == 0)
            {
                // Calculate a Factor of Safety for sliding at the base of the Block Wall
                GlobalVar.Results.SumForcesRe = (GlobalVar.Results.SumV - GlobalVar.Results.Vert[0]) * Math.Tan(slope) + intercept_m;
                // Vert[0] resists with 0.8·tan 36° ≈ 0.581 on a concrete pad, and with tan 36° ≈
                // 0.727 otherwise.
                if (_structure.LevelingPad == LevelingPdTypes.lpConcrete) GlobalVar.Results.SumForcesRe += GlobalVar.Results.Vert[0] * 0.8 * Math.Tan(Util.Radians(36));
                else GlobalVar.Results.SumForcesRe += GlobalVar.Results.Vert[0] * Math.Tan(bm);
                // Within this Tilt == 0 branch the sine is zero, so this line adds nothing.
                GlobalVar.Results.SumForcesRe += GlobalVar.Results.SumForcesRe * Math.Sin(_structure.Geometry.Tilt) * Math.Cos(_structure.Geometry.Tilt);
                // Passive resistance is added here without the ckbPassiveDepth test.
                GlobalVar.Results.SumForcesRe += _structure.ExternalEP.CalcPpWall(_structure, ref tp, false);
                if (_structure.LevelingPad == LevelingPdTypes.lpConcrete)
                {
                    //Calculate a Factor of Safety for sliding along the foundation soil beneath the wall
                    GlobalVar.Results.SumV1 = GlobalVar.Results.Vert[0] + GlobalVar.Results.Vert[1] + GlobalVar.Results.Vert[2] + GlobalVar.Results.Vert[9] + GlobalVar.Results.Vert[10] + GlobalVar.Results.Vert[11] + GlobalVar.Results.Vert[18] + GlobalVar.Results.Vert[19] + GlobalVar.Results.Vert[20];
                    double sp1 = 0;
                    double sp2 = 0;
                    // Cohesion acts over a width of BottomBack.X + LPThickness. Example: SumV1 50,
                    // foundation φ 30° (tan 0.577), Coh 2, width 1.35 gives sp1 ≈ 28.9 + 2.7 =
                    // 31.6. A cohesionless pad soil at 34° gives sp2 ≈ 33.7, so 31.6 governs.
                    sp1 = GlobalVar.Results.SumV1 * Math.Tan(_structure.FoundationSoil.Phi) + _structure.FoundationSoil.Coh * (_structure.GeoPts.BottomBack.X + _structure.Geometry.LPThickness);
                    sp2 = GlobalVar.Results.SumV1 * Math.Tan(_structure.LevelingPadSoil.Phi) + _structure.LevelingPadSoil.Coh * (_structure.GeoPts.BottomBack.X + _structure.Geometry.LPThickness);
                    GlobalVar.Results.SumForcesRe1 = Math.Min(sp1, sp2);
                    // The foundation check adds FPp only when the PassiveResistance preference is
                    // on.
                    if (GlobalVar.Preferences.PassiveResistance) GlobalVar.Results.SumForcesRe1 += _structure.ExternalEP.FPp;
                }
                else
                {
                    // This branch computes the same expressions as the concrete branch above.
                    GlobalVar.Results.SumV1 = GlobalVar.Results.Vert[0] + GlobalVar.Results.Vert[1] + GlobalVar.Results.Vert[2] + GlobalVar.Results.Vert[9] + GlobalVar.Results.Vert[10] + GlobalVar.Results.Vert[11] + GlobalVar.Results.Vert[18] + GlobalVar.Results.Vert[19] + GlobalVar.Results.Vert[20];
                    double sp1 = 0;
                    double sp2 = 0;
                    sp1 = GlobalVar.Results.SumV1 * Math.Tan(_structure.FoundationSoil.Phi) + _structure.FoundationSoil.Coh * (_structure.GeoPts.BottomBack.X + _structure.Geometry.LPThickness);
                    sp2 = GlobalVar.Results.SumV1 * Math.Tan(_structure.LevelingPadSoil.Phi) + _structure.LevelingPadSoil.Coh * (_structure.GeoPts.BottomBack.X + _structure.Geometry.LPThickness);
                    GlobalVar.Results.SumForcesRe1 = Math.Min(sp1, sp2);
                    if (GlobalVar.Preferences.PassiveResistance) GlobalVar.Results.SumForcesRe1 += _structure.ExternalEP.FPp;
                }

                // With Tilt 0 the cosine is 1, so suma is simply SumForcesRe / SumForcesDr.
                suma = GlobalVar.Results.SumForcesRe / (GlobalVar.Results.SumForcesDr * Math.Cos(_structure.Geometry.Tilt));
                GlobalVar.Results.ResistingForce = GlobalVar.Results.SumForcesRe;
                // During the leveling-pad pass OFoS.Sliding is kept, but suma still drives the
                // seismic return below.
                if (!GlobalVar.Calc_Levelpd) _structure.OFoS.Sliding = GlobalVar.Results.SumForcesRe / (GlobalVar.Results.SumForcesDr * Math.Cos(_structure.Geometry.Tilt));
                // Unlike Sliding, this factor is not divided by cos(tilt).
                _structure.OFoS.SlidingFndn = GlobalVar.Results.SumForcesRe1 / GlobalVar.Results.SumForcesDr;
                GlobalVar.Results_LvlPd.SumV1 = GlobalVar.Results.SumV1;

                if (_structure.Seismic.SeismicOn)
                {
                    //Calculate a Factor of Safety for sliding along the back of the Block Wall
                    GlobalVar.Results.SumVs1 = GlobalVar.Results.Vert[0] + GlobalVar.Results.Vert[1] + GlobalVar.Results.Vert[2] + GlobalVar.Results.Vert[9] + GlobalVar.Results.Vert[11] + GlobalVar.Results.Vert[16] / 2 + GlobalVar.Results.Vert[18];
                    GlobalVar.Results.SumForcesReS = GlobalVar.Results.SumVs * Math.Tan(slope) + intercept_m;
                    GlobalVar.Results.SumForcesReS += _structure.ExternalEP.CalcPpWall(_structure, ref tp, false);
                    // Calculate a Factor of Safey for sliding along the foundation soil beneath the wall
                    GlobalVar.Results.SumForcesReS1 = (GlobalVar.Results.SumVs + GlobalVar.Results.Vert[18]) * Math.Tan(_structure.FoundationSoil.Phi) + _structure.FoundationSoil.Coh * _structure.GeoPts.BottomBack.X + _structure.ExternalEP.FPp;
                    sliding = GlobalVar.Results.SumForcesReS / (GlobalVar.Results.SumForcesDrS * Math.Cos(_structure.Geometry.Tilt));
                    if (!GlobalVar.Calc_Levelpd) _structure.seisOFoS.Sliding = GlobalVar.Results.SumForcesReS / (GlobalVar.Results.SumForcesDrS * Math.Cos(_structure.Geometry.Tilt));
                    _structure.seisOFoS.SlidingFndn = GlobalVar.Results.SumForcesReS1 / GlobalVar.Results.SumForcesDrS;
                    GlobalVar.Results_LvlPd.SumVs1 = GlobalVar.Results.SumVs1;
                    // The seismic return tests suma and the seismic sliding factor only;
                    // SlidingFndn is not part of this result.
                    if (suma > _structure.IFoS.Sliding && sliding > _structure.seisIFoS.Sliding) return true;
                    else return false;
                }
            }
            else
            {
                // When tilted, only the normal component SumV·cos(tilt) mobilises friction. Both
                // the resistance itself and the driving force are then augmented by sin(tilt)
                // times their value.
                if (_structure.LevelingPad == LevelingPdTypes.lpConcrete)
                {
                    GlobalVar.Results.SumForcesRe = GlobalVar.Results.SumV * Math.Cos(_structure.Geometry.Tilt) * Math.Tan(slope) + intercept_m;
                    GlobalVar.Results.SumForcesRe += GlobalVar.Results.SumForcesRe * Math.Sin(_structure.Geometry.Tilt);
                    GlobalVar.Results.SumForcesRe += GlobalVar.Results.SumForcesDr * Math.Sin(_structure.Geometry.Tilt);
                }
                else
                {
                    // Calculate a Factor of Safety for sliding at the base of the Block Wall
                    //Bottom tilt
                    double SumForcesRe1 = GlobalVar.Results.SumV * Math.Cos(_structure.Geometry.Tilt) * Math.Tan(slope) + intercept_m;
                    // Example with tilt 5° (sin 0.087), SumV 100, slope tan 0.839, intercept 0:
                    // the base term is 100·0.996·0.839 ≈ 83.6, which becomes ≈ 90.9 after this
                    // line.
                    SumForcesRe1 += SumForcesRe1 * Math.Sin(_structure.Geometry.Tilt);
                    SumForcesRe1 += GlobalVar.Results.SumForcesDr * Math.Sin(_structure.Geometry.Tilt);
                    //Rear tilt
                    double SumForcesRe2 = GlobalVar.Results.SumV * Math.Tan(Phi_w) + 0;
                    GlobalVar.Results.SumForcesRe = Math.Min(SumForcesRe1, SumForcesRe2);
                }
                // Passive resistance is added after the minimum is taken, so it applies to
                // whichever mechanism governs.
                GlobalVar.Results.SumForcesRe += _structure.ExternalEP.CalcPpWall(_structure, ref tp, false);
                // Calculate a Factor of Safety for sliding along the foundation soil beneath the wall
                if (_structure.LevelingPad == LevelingPdTypes.lpConcrete)
                {
                    // For a tilted wall Vert[0] is left out of SumV1. The concrete pad's cohesion
                    // width includes the pad's front and rear widths.
                    GlobalVar.Results.SumV1 = GlobalVar.Results.Vert[1] + GlobalVar.Results.Vert[2] + GlobalVar.Results.Vert[9] + GlobalVar.Results.Vert[10] + GlobalVar.Results.Vert[11] + GlobalVar.Results.Vert[18] + GlobalVar.Results.Vert[19] + GlobalVar.Results.Vert[20];
                    GlobalVar.Results.SumForcesRe1 = GlobalVar.Results.SumV1 * Math.Tan(_structure.FoundationSoil.Phi) + (_structure.GeoPts.BottomBack.X + _structure.Geometry.LPWidthFront + _structure.Geometry.LPWidthRear) * _structure.FoundationSoil.Coh;
                    if (GlobalVar.Preferences.PassiveResistance) GlobalVar.Results.SumForcesRe1 += _structure.ExternalEP.FPp;
                }
                else
                {
                    GlobalVar.Results.SumV1 = GlobalVar.Results.Vert[1] + GlobalVar.Results.Vert[2] + GlobalVar.Results.Vert[9] + GlobalVar.Results.Vert[10] + GlobalVar.Results.Vert[11] + GlobalVar.Results.Vert[18] + GlobalVar.Results.Vert[19] + GlobalVar.Results.Vert[20];
                    GlobalVar.Results.SumForcesRe1 = GlobalVar.Results.SumV1 * Math.Tan(_structure.FoundationSoil.Phi) + (_structure.GeoPts.BottomBack.X + _structure.Geometry.LPThickness) * _structure.FoundationSoil.Coh;
                    if (GlobalVar.Preferences.PassiveResistance) GlobalVar.Results.SumForcesRe1 += _structure.ExternalEP.FPp;
                }
                suma = GlobalVar.Results.SumForcesRe / (GlobalVar.Results.SumForcesDr * Math.Cos(_structure.Geometry.Tilt));
                GlobalVar.Results.ResistingForce = GlobalVar.Results.SumForcesRe;
                if (!GlobalVar.Calc_Levelpd) _structure.OFoS.Sliding = GlobalVar.Results.SumForcesRe / (GlobalVar.Results.SumForcesDr * Math.Cos(_structure.Geometry.Tilt));
                _structure.OFoS.SlidingFndn = GlobalVar.Results.SumForcesRe1 / GlobalVar.Results.SumForcesDr;

                // For a tilted wall, SumVs1 includes all of Vert[16], and passive resistance is
                // gated by ckbPassiveDepth.
                if (_structure.Seismic.SeismicOn)
                {
                    //Calculate a Factor of Safety for sliding along the back of the Block Wall
                    GlobalVar.Results.SumVs1 = GlobalVar.Results.Vert[1] + GlobalVar.Results.Vert[2] + GlobalVar.Results.Vert[9] + GlobalVar.Results.Vert[11] + GlobalVar.Results.Vert[18] + GlobalVar.Results.Vert[19] + GlobalVar.Results.Vert[20] + GlobalVar.Results.Vert[16];
                    GlobalVar.Results.SumForcesReS = GlobalVar.Results.SumVs * Math.Cos(_structure.Geometry.Tilt) * Math.Tan(slope) + intercept_m;
                    GlobalVar.Results.SumForcesReS += GlobalVar.Results.SumForcesReS * Math.Sin(_structure.Geometry.Tilt);
                    if (GlobalVar.Preferences.ckbPassiveDepth)
                    {
                        GlobalVar.Results.SumForcesReS += _structure.ExternalEP.CalcPpWall(_structure, ref tp, false);
                    }
                    // Calculate a Factor of Safey for sliding along the foundation soil beneath the wall
                    GlobalVar.Results.SumForcesReS1 = (GlobalVar.Results.SumVs + GlobalVar.Results.Vert[18]) * Math.Tan(_structure.FoundationSoil.Phi) + _structure.FoundationSoil.Coh * _structure.GeoPts.BottomBack.X + _structure.ExternalEP.CalcPp(_structure);
                    sliding = GlobalVar.Results.SumForcesReS / (GlobalVar.Results.SumForcesDrS * Math.Cos(_structure.Geometry.Tilt));
                    if (!GlobalVar.Calc_Levelpd) _structure.seisOFoS.Sliding = GlobalVar.Results.SumForcesReS / (GlobalVar.Results.SumForcesDrS * Math.Cos(_structure.Geometry.Tilt));
                    _structure.seisOFoS.SlidingFndn = GlobalVar.Results.SumForcesReS1 / GlobalVar.Results.SumForcesDrS;
                    if (suma > _structure.IFoS.Sliding && sliding > _structure.seisIFoS.Sliding) return true;
                    else return false;
                }
            }
            // Without seismic, both the wall and foundation factors must strictly exceed the same
            // IFoS.Sliding. When Calc_Levelpd is set, the OFoS.Sliding compared here is the kept
            // value.
            if (_structure.OFoS.Sliding > _structure.IFoS.Sliding && _structure.OFoS.SlidingFndn > _structure.IFoS.Sliding) return true;
            else return false;
        }

        /// <summary>
        /// Eccentricity is L/2 − (SumMomRe − SumMomDr)/V, the offset of the resultant from the
        /// middle of the last row's Length. Example: L 1.2, moments 60 and 20, V 100 gives 0.6 −
        /// 0.4 = 0.2. With V 50 the result is −0.2, which is then clamped to 0.
        /// </summary>
        public virtual bool CalcEccentricity()
        {
            int id = _structure.WallBlocks.Count - 1;
            if (GlobalVar.Calc_Levelpd)
            {
                // AASHTO 2002 reduces the vertical load by 0.2·Vert[0]. During the pad pass, SumV1
                // replaces SumV.
                if (_Section.DesignMethod == TDesignMethod.AASHTO_2002) _structure.OFoS.Ecc1 = Convert.ToSingle(_structure.WallBlocks[id].Length / 2 - (GlobalVar.Results.SumMomRe - GlobalVar.Results.SumMomDr) / (GlobalVar.Results.SumV1 - .2 * GlobalVar.Results.Vert[0]));
                else _structure.OFoS.Ecc1 = Convert.ToSingle(_structure.WallBlocks[id].Length / 2 - (GlobalVar.Results.SumMomRe - GlobalVar.Results.SumMomDr) / GlobalVar.Results.SumV1);
                // Ecc2 also counts Vert[7] and MomY[7]. For a concrete pad at least 1 ft thick,
                // the base width is widened by the pad's front and rear widths.
                if (_structure.LevelingPad == LevelingPdTypes.lpGravel || _structure.Geometry.LPThickness < Util.ft_mt(1)) _structure.OFoS.Ecc2 = _structure.WallBlocks[id].Length / 2 - (GlobalVar.Results.SumMomRe + GlobalVar.Results.MomY[7] - GlobalVar.Results.SumMomDr) / (GlobalVar.Results.SumV1 + GlobalVar.Results.Vert[7]);
                else _structure.OFoS.Ecc2 = (_structure.WallBlocks[id].Length + _structure.Geometry.LPWidthFront + _structure.Geometry.LPWidthRear) / 2 - (GlobalVar.Results.SumMomRe + GlobalVar.Results.MomY[7] - GlobalVar.Results.SumMomDr) / (GlobalVar.Results.SumV1 + GlobalVar.Results.Vert[7]);
            }
            else
            {
                if (_Section.DesignMethod == TDesignMethod.AASHTO_2002) _structure.OFoS.Ecc1 = Convert.ToSingle(_structure.WallBlocks[id].Length / 2 - (GlobalVar.Results.SumMomRe - GlobalVar.Results.SumMomDr) / (GlobalVar.Results.SumV - .2 * GlobalVar.Results.Vert[0]));
                else _structure.OFoS.Ecc1 = Convert.ToSingle(_structure.WallBlocks[id].Length / 2 - (GlobalVar.Results.SumMomRe - GlobalVar.Results.SumMomDr) / GlobalVar.Results.SumV);
                _structure.OFoS.Ecc2 = _structure.WallBlocks[id].Length / 2 - (GlobalVar.Results.SumMomRe + GlobalVar.Results.MomY[7] - GlobalVar.Results.SumMomDr) / (GlobalVar.Results.SumV + GlobalVar.Results.Vert[7]);
            }

            // A negative offset is clamped to zero, so a resultant on the far side always passes.
            if (_structure.OFoS.Ecc1 < 0) _structure.OFoS.Ecc1 = 0;
            if (_structure.OFoS.Ecc2 < 0) _structure.OFoS.Ecc2 = 0;

            if (_structure.Seismic.SeismicOn)
            {
                try
                {
                    // seisOFoS.Ecc2 is not clamped, so the ratio below takes its absolute value.
                    _structure.seisOFoS.Ecc2 = _structure.WallBlocks[id].Length / 2 - (GlobalVar.Results.SumMomReS - GlobalVar.Results.SumMomDrS) / GlobalVar.Results.SumVs;
                    _structure.seisOFoS.Eccentricity = System.Math.Abs(_structure.seisOFoS.Ecc2) / _structure.WallBlocks[id].Length;
                }
                catch
                {
                    _structure.seisOFoS.Ecc1 = 0;
                    if (_structure.seisOFoS.Ecc1 < 0) _structure.seisOFoS.Ecc1 = 0;
                    _structure.seisOFoS.Eccentricity = 0;
                }
            }
            // Example: Ecc1 0.2 on L 1.2 gives a ratio of 0.167.
            _structure.OFoS.Eccentricity = _structure.OFoS.Ecc1 / _structure.WallBlocks[id].Length;
            // With only one row, the check always passes. Otherwise a ratio equal to
            // IFoS.Eccentricity still passes.
            if (_structure.WallBlocks.Count > 1)
            {
                if (_structure.OFoS.Eccentricity <= 0) return true;
                if (_structure.OFoS.Eccentricity > _structure.IFoS.Eccentricity) return false;
                else return true;
            }
            else return true;
        }

        /// <summary>
        /// Sets the groundwater reduction factors for bearing, each between 0.5 and 1. RW1 applies
        /// to the depth term and RW2 to the width term. Both stay at 1 when water is off. w is
        /// ElevFront + LPThickness and wback is its negative, clipped at 0, so the first branch
        /// runs exactly when w ≤ 0.
        /// </summary>
        public void WaterCorrection(double pad_width)
        {
            GlobalVar.Results.RW1 = 1;
            GlobalVar.Results.RW2 = 1;
            if (_structure.Geometry.water)
            {
                double E = _structure.Geometry.Embed + _structure.Geometry.LPThickness;
                double w = _structure.Geometry.ElevFront + _structure.Geometry.LPThickness;
                double wback = -_structure.Geometry.ElevFront - _structure.Geometry.LPThickness;
                if (wback < 0) wback = 0;
                if ((wback >= 0) & (w <= 0)) // water in back of leveling pad above front of wall
                {
                    GlobalVar.Results.RW1 = 1;
                    if (wback == 0)
                    {
                        GlobalVar.Results.RW2 = 0.5;
                    }
                    else
                    {
                        // Example: w −0.3 and pad width 1.2 give RW2 = 0.5 + 0.5·0.3/1.2 = 0.625.
                        // A zero pad_width gives infinity, which the clamp turns into 1.
                        GlobalVar.Results.RW2 = 0.5 + 0.5 * wback / pad_width;
                        if (GlobalVar.Results.RW2 > 1) GlobalVar.Results.RW2 = 1;
                    }
                }
                else
                {   // water in front of pad above front of wall
                    GlobalVar.Results.RW2 = 0.5;
                    // If E ≤ 0 while w > 0, this branch is taken, so the division below never sees
                    // E of zero.
                    if (w >= E)
                    {
                        GlobalVar.Results.RW1 = 0.5;
                    }
                    else
                    {
                        // Example: w 0.3 and E 0.6 give RW1 = 1 − 0.25 = 0.75.
                        GlobalVar.Results.RW1 = 1 - 0.5 * w / E;
                        if (GlobalVar.Results.RW1 > 1) GlobalVar.Results.RW1 = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Ultimate bearing capacity on an effective width of B − 2|Ecc2|, compared with the
        /// applied base pressure. OFoS.Ecc2 must already be set by CalcEccentricity. The result is
        /// true only if OFoS.Bearing strictly exceeds IFoS.Bearing_GR.
        /// </summary>
        public virtual bool CalcBearing()
        {
            double nc, nq, ng, s;
            double x1, x2, pw;
            // With φ ≤ 0 the factors are fixed at the cohesive values Nc 5.7, Nq 1 and Ng 0.
            if (_structure.FoundationSoil.Phi <= 0)
            {
                GlobalVar.Results.Nc = 5.7f;
                GlobalVar.Results.Nq = 1;
                GlobalVar.Results.Ng = 0;
            }
            else
            {
                // Example for φ 30°: Nq = e^(π·0.577)·tan²60° ≈ 6.13·3 = 18.4. Then Nc =
                // 17.4/0.577 ≈ 30.1 and Ng = 2·19.4·0.577 ≈ 22.4.
                GlobalVar.Results.Nq = Math.Exp(Math.PI * Math.Tan(_structure.FoundationSoil.Phi)) * Util.Square(Math.Tan(Math.PI / 4 + _structure.FoundationSoil.Phi / 2));
                GlobalVar.Results.Nc = Convert.ToSingle((GlobalVar.Results.Nq - 1) / Math.Tan(_structure.FoundationSoil.Phi));
                GlobalVar.Results.Ng = Convert.ToSingle(2 * (GlobalVar.Results.Nq + 1) * Math.Tan(_structure.FoundationSoil.Phi));
            }
            nc = GlobalVar.Results.Nc;
            ng = GlobalVar.Results.Ng;
            nq = GlobalVar.Results.Nq;
            double df;
            // With ZeroEmbedment, the embedment contributes no overburden.
            if (GlobalVar.Preferences.ZeroEmbedment) df = 0;
            else df = _structure.Geometry.Embed;
            double tp;
            double B1 = _structure.Geometry.LPThickness;
            int id = _structure.WallBlocks.Count - 1;
            if (_structure.LevelingPad == LevelingPdTypes.lpGravel)
            {
                // Gravel pad: width tp = L − 2|Ecc2| plus the pad thickness. Example: L 1.2, Ecc2
                // 0.1, B1 0.15 gives pw = 1.15.
                tp = _structure.WallBlocks[id].Length - 2 * Math.Abs(_structure.OFoS.Ecc2);
                pw = tp + B1;
            }
            else
            {
                // Concrete pad: the full pad width, when the pad has thickness, is reduced by
                // 2|Ecc2|.
                if (_structure.Geometry.LPThickness > 0) pw = _structure.WallBlocks[id].Length + _structure.Geometry.LPWidthFront + _structure.Geometry.LPWidthRear;
                else pw = _structure.WallBlocks[id].Length;
                x1 = pw - 2 * Math.Abs(_structure.OFoS.Ecc2);
                tp = x1;
                pw = tp;
            }
            WaterCorrection(pw);
            // Qult = c·Nc + (B1 + df)·γ·Nq·RW1 + 0.5·γ·pw·Ng·RW2. WaterCorrection must run just
            // before, because it sets RW1 and RW2.
            _structure.Qult1 = _structure.FoundationSoil.Coh * nc + (B1 + df) * _structure.FoundationSoil.Gamma * nq * GlobalVar.Results.RW1 + (.5 * _structure.FoundationSoil.Gamma * pw * ng * GlobalVar.Results.RW2);

            // The seismic allowable bearing is scaled by the ratio of static to seismic
            // Bearing_GR.
            if (_structure.Geometry.AllowableBearing > 0) _structure.Geometry.AllowableBearingSeis = _structure.Geometry.AllowableBearing * _structure.IFoS.Bearing_GR / _structure.seisIFoS.Bearing_GR;

            if (_structure.Seismic.SeismicOn)
            {
                // The seismic width also uses the static OFoS.Ecc2. In the gravel case pw keeps
                // its static value.
                if (_structure.LevelingPad == LevelingPdTypes.lpGravel)
                {
                    s = _structure.WallBlocks[id].Length - 2 * Math.Abs(_structure.OFoS.Ecc2);
                    x2 = s + B1;
                }
                else
                {
                    x2 = _structure.WallBlocks[id].Length + _structure.Geometry.LPWidthFront + _structure.Geometry.LPWidthRear;
                    s = x2 - 2 * Math.Abs(_structure.OFoS.Ecc2);
                    pw = s;
                }
                // When water is off, RW1 and RW2 are both 1, so the two forms give the same Qults.
                if (_structure.Geometry.water) _structure.Qults = _structure.FoundationSoil.Coh * nc + (B1 + df) * _structure.FoundationSoil.Gamma * nq * GlobalVar.Results.RW1 + (.5f * _structure.FoundationSoil.Gamma * pw * ng * GlobalVar.Results.RW2);
                else _structure.Qults = _structure.FoundationSoil.Coh * nc + (B1 + df) * _structure.FoundationSoil.Gamma * nq + (.5f * _structure.FoundationSoil.Gamma * pw * ng);
                GlobalVar.Results.SumVsBrg = GlobalVar.Results.Vert[1] + GlobalVar.Results.Vert[2] + GlobalVar.Results.Vert[8] + GlobalVar.Results.Vert[9] + GlobalVar.Results.Vert[11] + GlobalVar.Results.Vert[19] + GlobalVar.Results.Vert[20] + GlobalVar.Results.Vert[13] + GlobalVar.Results.Vert[16];
                // Bearings
                double gp = (s + pw) / 2 * B1;
                double bearing = (GlobalVar.Results.SumVsBrg + gp * _structure.LevelingPadSoil.Gamma) / pw;
                _structure.sBearing = bearing;
                _structure.seisOFoS.Bearing = _structure.Qults / bearing;
                _structure.seisOFoS.Bearing_GR = _structure.Qults / bearing;
            }
            GlobalVar.Results.SumVBrg = GlobalVar.Results.Vert[0] + GlobalVar.Results.Vert[1] + GlobalVar.Results.Vert[2] + GlobalVar.Results.Vert[7] + GlobalVar.Results.Vert[8] + GlobalVar.Results.Vert[9] + GlobalVar.Results.Vert[10] + GlobalVar.Results.Vert[11] + GlobalVar.Results.Vert[19] + GlobalVar.Results.Vert[20] + GlobalVar.Results.Vert[21] + GlobalVar.Results.Vert[22];
            // Bearings
            double gp1 = (tp + B1 / 2) * B1;
            // Pad area (tp + B1/2)·B1, weighted by the buoyant unit weight, is added to SumVBrg,
            // and the total is divided by pw.
            double bearing1 = (GlobalVar.Results.SumVBrg + gp1 * Proc.GetLevelingPadBouyantWeight(_structure, _structure.WallBlocks)) / pw;
            _structure.Bearing = bearing1;
            if (_structure.Geometry.AllowableBearing > 0)
            {
                // With an allowable bearing given, the required factor is scaled by
                // allowable/applied pressure. Example: allowable 200, IFoS 2.5, pressure 160 gives
                // 3.125.
                _structure.OFoS.Bearing = _structure.Geometry.AllowableBearing * _structure.IFoS.Bearing / bearing1;
                _structure.OFoS.Bearing_GR = _structure.Geometry.AllowableBearing * _structure.IFoS.Bearing_GR / bearing1;
            }
            else
            {
                _structure.OFoS.Bearing = _structure.Qult1 / bearing1;
                _structure.OFoS.Bearing_GR = _structure.Qult1 / bearing1;
            }
            if (_structure.OFoS.Bearing > _structure.IFoS.Bearing_GR) return true; else return false;
        }

        /// <summary>
        /// Runs the full gravity check sequence. The checks read the sums in GlobalVar.Results, so
        /// they come after the geometry, force, weight, moment and summing steps. With ManualReCalc
        /// it returns true immediately, leaving earlier results untouched.
        /// </summary>
        public override bool Calculate(TCalcMode calcmode)
        {
            bool blnOverturning, blnSliding, blnBearing, blnEccentricity, blnApproxBearing;
            blnOverturning = false;
            blnSliding = false;
            blnBearing = false;
            blnEccentricity = false;
            blnApproxBearing = false;
            if (GlobalVar.Preferences.ManualReCalc) return true;
            CalcInitialize();
            // The geometry is built for the height difference Ht − DesignHt.
            CalcGeometry(_structure.Geometry.Ht - _structure.Geometry.DesignHt);
            CalcEarthForces();
            CalcWeights();
            _structure.ExternalEP.CalcSeismicPa();
            CalcVerticals();
            CalcHorizontals();
            CalcCenterOfMassBlock();
            CalcCenterOfMassSoil();
            CalcCenterOfMassBlockSoil();
            CalcLengths();
            CalcMoments();
            SumForces();
            SumMoments();
            blnOverturning = CalcOverturning();
            blnEccentricity = CalcEccentricity();
            // If the wall base is at or below 0.1 ft, pad sliding, eccentricity and bearing are
            // evaluated. Otherwise only base sliding runs, and bearing is treated as passing.
            if (_structure.GeoPts.BottomBack.Y <= Util.ft_mt(0.1))
            {
                bool blnApproxSliding, blnSlidingLevelPad;
                blnApproxSliding = true;
                blnSlidingLevelPad = true;
                blnSliding = CalcSliding();

                // Pad sliding is evaluated with Calc_Levelpd still false, so it sets OFoS.Sliding.
                // Eccentricity is then recomputed.
                blnApproxSliding = CalcSliding(_structure.Geometry.LPThickness);
                blnEccentricity = CalcEccentricity();

                // This test reads GlobalVar.LevelingPad, not _structure.LevelingPad.
                if (GlobalVar.LevelingPad == LevelingPdTypes.lpConcrete)
                {
                    double coversoilGamma = 0;
                    // The length of the last row is used below as a horizontal extent.
                    coversoilGamma = _structure.WallBlocks[_structure.WallBlocks.Count - 1].Length;
                    // Stays true through the pad pass and is cleared at the end of this block. If
                    // anything in between throws, it stays set.
                    GlobalVar.Calc_Levelpd = true;
                    double tilt1;

                    // For a pad at least 1 ft thick with ForcesToBaseOfConcretePad set, the pad's
                    // bottom points move down by LPThickness and follow the tilt. Soil blocks then
                    // extend over the rear pad width.
                    if (_structure.Geometry.LPThickness >= Util.ft_mt(1) && GlobalVar.Preferences.ForcesToBaseOfConcretePad)
                    {
                        // Example: pad 0.3 thick with tilt 0 gives front and back points at Y
                        // −0.3, and back X = front X + LPWidthRear + L.
                        _structure.GeoPts.BottomFrontLvlPd.Y = (float)(0 - _structure.Geometry.LPThickness);
                        //full tilt
                        _structure.GeoPts.BottomBackLvlPd.X = (float)(_structure.GeoPts.BottomFront.X + _structure.Geometry.LPWidthRear + Math.Cos(_structure.Geometry.Tilt) * coversoilGamma);
                        //full tilt
                        _structure.GeoPts.BottomBackLvlPd.Y = (float)(_structure.GeoPts.BottomFrontLvlPd.Y - Math.Sin(_structure.Geometry.Tilt) * (coversoilGamma + _structure.Geometry.LPWidthFront + _structure.Geometry.LPWidthRear));
                        tilt1 = Math.Atan((_structure.GeoPts.GradeTop.X - _structure.GeoPts.BottomBackLvlPd.X) / (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBackLvlPd.Y));
                        _structure.ExternalEP_lvlpad.FFaceAngle = SetFaceAngle("External", true);
                        Proc.AddSoilBlocks(_structure, _structure.WallBlocks[_structure.WallBlocks.Count - 1].Length + _structure.Geometry.LPWidthRear);
                    }
                    else
                    {
                        _structure.ExternalEP_lvlpad.FFaceAngle = SetFaceAngle("External", true);
                        Proc.AddSoilBlocks(_structure, _structure.WallBlocks[_structure.WallBlocks.Count - 1].Length);
                    }
                    // With the flag set, eccentricity uses SumV1 and the pad width. Pad sliding
                    // keeps the earlier OFoS.Sliding.
                    CalEccentricityAtLevelingPad();
                    blnEccentricity = CalcEccentricity();
                    blnSlidingLevelPad = CalcSliding(_structure.Geometry.LPThickness);
                }
                // Approximate bearing passes only if both pad sliding results pass.
                if (blnApproxSliding && blnSlidingLevelPad) blnApproxBearing = true;
                else blnApproxBearing = false;
                blnBearing = CalcBearing();
                // Earth pressures are set for the full height before the flag is cleared.
                SetEarthPressures(_structure.Geometry.Ht);
                GlobalVar.Calc_Levelpd = false;
            }
            else
            {
                blnSliding = CalcSliding();
                blnBearing = true;
                blnApproxBearing = true;
            }
            // Overturning counts only for AASHTO 2002 and the NCMA method. Eccentricity counts
            // only for the LRFD-type methods. Sliding and approximate bearing count for all
            // methods.
            if (_Section.DesignMethod == TDesignMethod.AASHTO_2002 || _Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
                if (!blnOverturning) return false;//Only check overturning for allowable stress design
            if (!blnSliding) return false;
            else if (!blnApproxBearing) return false;
            else if (_Section.DesignMethod == TDesignMethod.AASHTO_LRFD || _Section.DesignMethod == TDesignMethod.AASHTO_LRFD_2012 ||
                _Section.DesignMethod == TDesignMethod.K_Stiffness || _Section.DesignMethod == TDesignMethod.CAN_CSA_S6)
            {
                if (!blnEccentricity) return false;
            }
            return true;
        }
        /// <summary>
        /// Adds one wall per row count to _Section.TheWalls. Wall i holds a new cRow for each of
        /// rows 0..i and the section's soils and factors. TheWalls is appended to, not cleared.
        /// </summary>
        private void ReBuildWall(cWallStructure vGravityWall)
        {
            for (int i = 0; i < _Section.TheWall.WallBlocks.Count; i++)
            {
                cWallStructure oWall = new cWallStructure(_Section);
                for (int j = 0; j <= i; j++)
                {
                    oWall.WallBlocks.Add(new cRow(_Section.TheWall.WallBlocks[j]));
                    // With _Bousinesq set, Bousq must have at least as many entries as there are
                    // rows.
                    if (_Bousinesq) oWall.Bousq.Add(_Section.TheWall.Bousq[j]);
                    oWall.BlkVendor = _Section.TheWall.BlkVendor;
                    oWall.InternalSoil = _Section.TheWall.InternalSoil;
                    oWall.ExternalSoil = _Section.TheWall.ExternalSoil;
                    oWall.FoundationSoil = _Section.TheWall.FoundationSoil;
                    oWall.LevelingPadSoil = _Section.TheWall.LevelingPadSoil;
                    oWall.IFoS = _Section.TheWall.IFoS;
                    oWall.seisIFoS = _Section.TheWall.seisIFoS;
                    oWall.Factors = _Section.TheWall.Factors;
                    oWall.Seismic = _Section.TheWall.Seismic;
                    // Only the full-height wall gets soil blocks, up to as many as SoilBlocks
                    // holds.
                    if (i == _Section.TheWall.WallBlocks.Count - 1)
                        if (j < _Section.TheWall.SoilBlocks.Count)
                            oWall.SoilBlocks.Add(_Section.TheWall.SoilBlocks[j]);
                }
                _Section.TheWalls.Add(oWall);
            }
        }
    }
}

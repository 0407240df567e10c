/*
 * Computes the self-weight and surcharge loads of a segmental gravity wall and stores them in the
 * shared GlobalVar.Results.Weight array, along with centre-of-mass and hinge data on _structure.
 * CalcWeights drives the work. It chooses which block rows to include, weighs each row's concrete
 * and granular fill by a vendor-specific rule, and adds the soil wedge over each row. It then adds
 * live, dead, extra and parapet loads over horizontal spans. When batter plus tilt exceed 8
 * degrees it first calls CalcCenterOfMass, whose hinge row becomes the lower index bound of the
 * weight loops. CalcCenterOfMassBlock separately finds a concrete-only centre of mass in
 * CenterOfMassBlocks.
 */
using System;
using System.Drawing;
using System.Linq;
using MyUtilities;

namespace Analysis
{
    public partial class cGravityDesign : cWallDesign
    {
        /// <summary>
        /// Walks rows from blockStart down to stopHt. Writes Weight[0] (granular fill), Weight[1]
        /// (blocks), Weight[2] (soil) and the surcharge slots, and also rewrites per-row CG,
        /// volume, slope and intercept fields.
        /// </summary>
        public virtual void CalcWeights()
        {
            // basalExtra sums rows weighed as solid Height×Length sections and vertExtra sums soil
            // wedges. The *Int totals run across every row weighed, and the *IntCG totals hold
            // their moments.
            double basalExtra = 0;
            double vertExtra = 0;
            double graularInt = 0;
            double concreteInt = 0;
            double graularIntCG = 0;
            double concreteIntCG = 0;
            int i = 0;
            // Starts at the last row index. With no rows this is -1, so the row loops do nothing.
            int blockStart = _structure.WallBlocks.Count - 1;
            // Only slots 0 to 9 are cleared here. Slot 11 is set in both load branches below,
            // while slot 10 is written only in the external branch.
            for (i = 0; i < 10; i++)
                GlobalVar.Results.Weight[i] = 0;

            double topHt = 0;
            int hingeHt = -1;
            PointF hingeOrigin = new PointF(0, 0);
            // topHt becomes the Y of the first reinforcing layer. It stays 0 without reinforcing,
            // and the later TopDesignCheck scan compares rows against it.
            if (_structure.TopDesignCheck)
            {
                for (i = 0; i < _structure.WallBlocks.Count; i++)
                {
                    if (_structure.Reinforcing.Count > 0)
                    {
                        topHt = _structure.Reinforcing[0].Origin.Y;
                        if (_structure.WallBlocks[i].Blocks[0].BlockOrigin.Y <= topHt)
                        {
                            hingeHt = i;
                            hingeOrigin = _structure.WallBlocks[hingeHt].Blocks[0].BlockOrigin;
                            break;
                        }
                    }
                }
            }

            int stopHt = 0;
            double CG = 0;
            // The 8-degree limit is compared in radians. This runs before the row loop below
            // refreshes CenterOfGravity_M, Granular_CG and Granular_V, so CalcCenterOfMass reads
            // whatever those fields already hold. The loop index is not passed, so every call
            // walks all rows.
            if (_structure.Geometry.Batter + _structure.Geometry.Tilt > Util.Radians(8))
            {
                for (i = blockStart; i >= 0; i--)
                    CalcCenterOfMass(ref stopHt, ref CG);
            }

            if (_structure.TopDesignCheck)
            {
                // Finds the first row whose rounded origin Y is below topHt. Rows 0 to i-1 all sit
                // at or above it, and only they are weighed; stopHt returns to 0 so the tilt hinge
                // no longer limits the range. Example: Y values 1.2, 1.0, 0.8 with topHt 0.9 give
                // i = 2 and blockStart 1. The last row is never tested, and with no match
                // blockStart keeps its value.
                for (i = 0; i < _structure.WallBlocks.Count - 1; i++)
                    if (Math.Round(_structure.WallBlocks[i].Blocks[0].BlockOrigin.Y, 2) < Math.Round(topHt, 2))
                    {
                        blockStart = i - 1;
                        stopHt = 0;
                        break;
                    }
            }

            cBlockRec blk;
            // Each pass weighs one row i through exactly one vendor branch. Only the first branch
            // and the unit-mass branch keep concrete and granular fill apart.
            for (i = blockStart; i >= stopHt; i--)
            {
                hingeOrigin = _structure.WallBlocks[_structure.WallBlocks.Count - 1].Blocks[0].BlockOrigin;
                // && binds tighter than ||, so each prefix test has its own length guard, which
                // keeps Substring from throwing on a shorter name. Any name that starts with
                // either prefix enters this branch.
                if (GlobalVar.BlockVendor.CompanyName.Length > 21 && GlobalVar.BlockVendor.CompanyName.Substring(0, 22) == "GravityStone Tradition" || GlobalVar.BlockVendor.CompanyName.Length > 16 && GlobalVar.BlockVendor.CompanyName.Substring(0, 17) == "GravityStone Edge")
                {
                    #region TRADITION

                    double graularBlks = 0.0;
                    double concreteBlks = 0.0;

                    double gravel = 0, concrete = 0, granularMoment = 0, concreteMoment = 0;
                    int blockIndex;

                    #region <<A>>
                    #region iterate through wallblocks

                    // granularDiffB sums the depths of the row's blocks, giving the row depth used
                    // for the CG X below.
                    double granularDiffB = 0;

                    foreach (cBlockRec d in _structure.WallBlocks[i].Blocks)
                    {
                        blk = d;
                        // A block with zero concrete volume takes its concrete and granular
                        // volumes from the catalog entry matching the vendor and long name. When
                        // FindBlock returns -1 they stay as they were.
                        if (blk.Concrete_Vol == 0)
                        {
                            blockIndex = Proc.FindBlock(GlobalVar.BlockVendor.CompanyName, blk.LongName, GlobalVar.BlocksAvailable);
                            if (blockIndex > -1)
                            {
                                blk.Concrete_Vol = GlobalVar.BlocksAvailable[blockIndex].Concrete_Vol;
                                blk.Granular_V = GlobalVar.BlocksAvailable[blockIndex].Granular_V;
                            }
                        }

                        gravel = 0;
                        // "EG" blocks use their stored granular volume. Other blocks take the
                        // gross Height×Depth section less the concrete, e.g. 0.6 × 0.5 − 0.18 =
                        // 0.12 of fill.
                        if (blk.Name == "EG")
                            gravel = blk.Granular_V * Proc.GetGravelBouyantWeight(_structure, _structure.WallBlocks[i]);
                        else
                            gravel = (blk.Height_M * blk.Depth_M - blk.Concrete_Vol) * Proc.GetGravelBouyantWeight(_structure, _structure.WallBlocks[i]);

                        concrete = blk.Concrete_Vol * Proc.GetBlockBouyantWeight(_structure, _structure.WallBlocks[i]);
                        granularDiffB = granularDiffB + blk.Depth_M;
                        // Each block's weight acts at half its own depth, not at its place along
                        // the row. Weights and moments go both into running totals across all rows
                        // and into this row's sums.
                        granularMoment = (blk.Depth_M / 2) * gravel;
                        concreteMoment = (blk.Depth_M / 2) * concrete;

                        concreteInt = concreteInt + concrete;
                        graularInt = graularInt + gravel;
                        graularIntCG = graularIntCG + granularMoment;
                        concreteIntCG = concreteIntCG + concreteMoment;

                        graularBlks = graularBlks + gravel;
                        concreteBlks = concreteBlks + concrete;
                    }
                    #endregion

                    // This tests the running gravel total across all rows so far, not this row's
                    // sum. A gravel-free row that follows a row with gravel still gets a CG.
                    // Granular_V is this row's fill weight over Granular_M, e.g. 2.4 / 20 = 0.12.
                    if (graularInt == 0)
                    {
                        _structure.WallBlocks[i].Granular_CG = new PointF(0, 0);
                    }
                    else
                    {
                        _structure.WallBlocks[i].Granular_CG = new PointF(Convert.ToSingle(granularDiffB / 2), (float)(_structure.WallBlocks[i].BlockOrigin.Y + _structure.WallBlocks[i].Height_M / 2));
                        _structure.WallBlocks[i].Granular_V = graularBlks / _structure.WallBlocks[i].Granular_M;
                    }
                    // The concrete CG is the same point as the fill CG: half the row depth across
                    // and mid-height of the row up.
                    _structure.WallBlocks[i].Concrete_CG = new PointF(Convert.ToSingle(granularDiffB / 2), (float)(_structure.WallBlocks[i].BlockOrigin.Y + _structure.WallBlocks[i].Height_M / 2));

                    // Converts the row's concrete weight back to a volume through Density_M, e.g.
                    // 4.4 / 22 = 0.2.
                    _structure.WallBlocks[i].Concrete_Vol = concreteBlks / _structure.WallBlocks[i].Density_M;
                    // This is the cumulative moment over the cumulative weight of every row
                    // weighed so far, not of this row alone. While both totals are zero the
                    // division gives NaN.
                    _structure.WallBlocks[i].CenterOfGravity_M = (concreteIntCG + graularIntCG) / (graularInt + concreteInt);
                    _structure.WallBlocks[i].Slope = _structure.WallBlocks[i].Blocks[0].Slope;
                    _structure.WallBlocks[i].Intercept_M = _structure.WallBlocks[i].Blocks[0].Intercept_M;

                    #endregion <<A>>
                    #endregion
                    #region Design By Unit Mass


                    // THIS SECTION PROCESSES THE WEIGHT IF DESIGNED BY UNIT MASS
                }
                else if (GlobalVar.BlockVendor.DesignedByUnitMass)
                {
                    // Only the row's first block is read. A row whose first block has zero
                    // concrete volume adds no granular weight.
                    if (_structure.WallBlocks[i].Blocks[0].Concrete_Vol == 0)
                    {
                        // a row without unit-mass data weighs by its own density, as for the other vendors
                        double bw = Proc.GetBlockBouyantWeight(_structure, _structure.WallBlocks[i]);
                        // When Concrete_Density is set, the buoyant weight shifts by Density_M
                        // minus that density, e.g. 12 + (22 − 20) = 14.
                        if (_structure.WallBlocks[i].Blocks[0].Concrete_Density != 0) bw += _structure.WallBlocks[i].Density_M - _structure.WallBlocks[i].Blocks[0].Concrete_Density;
                        concreteInt = concreteInt + (_structure.WallBlocks[i].Height_M * _structure.WallBlocks[i].Length * bw);
                    }
                    else
                    {
                        concreteInt = concreteInt + (_structure.WallBlocks[i].Blocks[0].Concrete_Vol * Proc.GetBlockBouyantWeight(_structure, _structure.WallBlocks[i]));
                        graularInt = graularInt + (_structure.WallBlocks[i].Blocks[0].Granular_V * Proc.GetGravelBouyantWeight(_structure, _structure.WallBlocks[i]));
                    }
                    // The row CGs are copied from the first block rather than computed.
                    _structure.WallBlocks[i].Concrete_CG = _structure.WallBlocks[i].Blocks[0].Concrete_CG;
                    _structure.WallBlocks[i].Granular_CG = _structure.WallBlocks[i].Blocks[0].Granular_CG;

                }

                #endregion
                #region NoFines
                else if (GlobalVar.BlockVendor.CompanyName == "NoFines")
                {
                    foreach (cBlockRec d in _structure.WallBlocks[i].Blocks)
                    {
                        blk = d;
                        // Dividing by the first block's width turns the sum into a weight per unit
                        // of that width, e.g. 0.6 × 1.2 × 0.5 × 20 / 1.2 = 6.
                        concreteInt = concreteInt + (blk.Height_M * blk.Width_M * blk.Depth_M * blk.Density_M / _structure.WallBlocks[i].Blocks[0].Width_M);
                    }
                }
                #endregion
                #region TerraBlock & Ultrablock
                else if (GlobalVar.BlockVendor.CompanyName == "Ultrablock" || GlobalVar.BlockVendor.CompanyName == "TerraBlock")
                {
                    // These rows take their CG at mid-length. They are weighed at full Density_M,
                    // without the buoyant unit weight used in the default branch.
                    _structure.WallBlocks[i].CenterOfGravity_M = _structure.WallBlocks[i].Length / 2;
                    basalExtra = basalExtra + (_structure.WallBlocks[i].Height_M * _structure.WallBlocks[i].Length * _structure.WallBlocks[i].Density_M);
                }
                #endregion
                else
                {
                    // Use the below section for all other types
                    basalExtra = basalExtra + (_structure.WallBlocks[i].Height_M * _structure.WallBlocks[i].Length * Proc.GetBlockBouyantWeight(_structure, _structure.WallBlocks[i]));
                }
            }

            double height, depth, angle;

            // Level-pad soil blocks replace the normal ones only when a level pad is calculated,
            // is at least the preference limit thick, and forces go to its base. SoilBlocksLvlpad
            // needs an entry for every row in the blockStart..stopHt range.
            if (GlobalVar.Calc_Levelpd && _structure.Geometry.LPThickness >= GlobalVar.Preferences.LvlPadLimit && GlobalVar.Preferences.ForcesToBaseOfConcretePad)
            {
                for (i = blockStart; i >= stopHt; i--)
                {
                    height = -1;
                    depth = -1;
                    angle = _structure.ExternalEP_lvlpad.FFaceAngle;
                    // The soil over a row is a trapezoid of height Height with parallel sides
                    // Depth and Depth − Height×sin(|angle| + Tilt). When that side is zero or
                    // less, the shape becomes a triangle. Example: Depth 1.0, Height 0.6, sine 0.1
                    // give a side of 0.94 and an area of 0.5 × 1.94 × 0.6 = 0.582.
                    if (_structure.SoilBlocksLvlpad[i].Depth - _structure.SoilBlocksLvlpad[i].Height * Math.Sin(Math.Abs(angle) + _structure.Geometry.Tilt) <= 0)
                    {
                        height = 0;
                        depth = _structure.SoilBlocksLvlpad[i].Depth;
                        _structure.SoilBlocksLvlpad[i].Area = 0.5 * depth * _structure.SoilBlocksLvlpad[i].Height;
                        _structure.SoilBlocksLvlpad[i].Weight = _structure.SoilBlocksLvlpad[i].Area * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocksLvlpad[i]);
                        vertExtra = vertExtra + _structure.SoilBlocksLvlpad[i].Weight;
                    }
                    else
                    {
                        height = _structure.SoilBlocksLvlpad[i].Depth - _structure.SoilBlocksLvlpad[i].Height * Math.Sin(Math.Abs(angle) + _structure.Geometry.Tilt);
                        depth = _structure.SoilBlocksLvlpad[i].Depth;
                        _structure.SoilBlocksLvlpad[i].Area = 0.5 * (height + depth) * _structure.SoilBlocksLvlpad[i].Height;
                        _structure.SoilBlocksLvlpad[i].Weight = _structure.SoilBlocksLvlpad[i].Area * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocksLvlpad[i]);

                        // In the trapezoid case only, the matching normal soil block, when one
                        // exists, gets a weight from the level-pad area times its own unit weight.
                        if (i < _structure.SoilBlocks.Count)
                            _structure.SoilBlocks[i].Weight = _structure.SoilBlocksLvlpad[i].Area * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocks[i]);
                        vertExtra = vertExtra + _structure.SoilBlocksLvlpad[i].Weight;
                    }
                    // Rewritten on every pass, so after the loop Weight[2] holds the total.
                    GlobalVar.Results.Weight[2] = vertExtra;
                }
            }
            else
            {
                // With no soil blocks, Weight[2] keeps the zero set at the start.
                if (_structure.SoilBlocks.Count > 0)
                {
                    for (i = blockStart; i >= stopHt; i--)
                    {
                        height = -1;
                        depth = -1;
                        angle = _structure.ExternalEP.FFaceAngle;
                        // This path uses the tangent rather than the sine and rounds to four
                        // places, so a tiny positive remainder counts as a triangle. Example:
                        // Depth 0.3, Height 0.6, tangent 0.5 give a side of 0 and an area of 0.5 ×
                        // 0.3 × 0.6 = 0.09.
                        if (Math.Round(_structure.SoilBlocks[i].Depth - _structure.SoilBlocks[i].Height * Math.Tan(Math.Abs(angle) + _structure.Geometry.Tilt), 4) <= 0)
                        {
                            height = 0;
                            depth = _structure.SoilBlocks[i].Depth;
                            _structure.SoilBlocks[i].Area = 0.5 * depth * _structure.SoilBlocks[i].Height;
                            _structure.SoilBlocks[i].Weight = _structure.SoilBlocks[i].Area * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocks[i]);
                            vertExtra = vertExtra + _structure.SoilBlocks[i].Area * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocks[i]);
                        }
                        else
                        {
                            height = _structure.SoilBlocks[i].Depth - _structure.SoilBlocks[i].Height * Math.Tan(Math.Abs(angle) + _structure.Geometry.Tilt);
                            depth = _structure.SoilBlocks[i].Depth;
                            _structure.SoilBlocks[i].Area = 0.5 * (height + depth) * _structure.SoilBlocks[i].Height;
                            _structure.SoilBlocks[i].Weight = _structure.SoilBlocks[i].Area * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocks[i]);
                            vertExtra = vertExtra + _structure.SoilBlocks[i].Area * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocks[i]);
                        }
                        GlobalVar.Results.Weight[2] = vertExtra;

                    }
                }
            }
            #region <<A>>
            #region TRADITION & EDGE

            // Unlike the row loop, the shorter name must match one of three exact forms here
            // rather than a prefix.
            if (GlobalVar.BlockVendor.CompanyName.Length > 21 && GlobalVar.BlockVendor.CompanyName.Substring(0, 22) == "GravityStone Tradition" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (CAN)" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (RAP)" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge")
            {
                GlobalVar.Results.Weight[1] = concreteInt;
                GlobalVar.Results.Weight[0] = graularInt;
            }
            #endregion
            #region MAGNUM

            else if (GlobalVar.BlockVendor.CompanyName == "MagnumStone")
            {
                GlobalVar.Results.Weight[1] = concreteInt;
                GlobalVar.Results.Weight[0] = graularInt;
            }
            #endregion
            #region GENERAL
            else if (GlobalVar.BlockVendor.DesignedByUnitMass)
            {
                GlobalVar.Results.Weight[1] = concreteInt;
                GlobalVar.Results.Weight[0] = graularInt;
            }
            else if (GlobalVar.BlockVendor.CompanyName == "NoFines")
            {
                GlobalVar.Results.Weight[1] = concreteInt;
            }
            else
            {
                // The solid-section total is reported as block weight, with no separate fill
                // weight.
                GlobalVar.Results.Weight[1] = basalExtra;
            }
            #endregion
            #endregion
            // Gravity design ends surcharge spans at BottomBack.X. The external branch ends them
            // at CalcReinEndBottom.X.
            if (GlobalVar.Gravity)
            {
                // Without a vertical interface, no surcharge is counted on the wall.
                if (!_Section.VertInterface)
                {
                    GlobalVar.Results.Weight[7] = 0;
                    GlobalVar.Results.Weight[11] = 0;
                    GlobalVar.Results.Weight[8] = 0;
                }
                else
                {
                    GlobalVar.Results.Weight[7] = 0;
                    GlobalVar.Results.Weight[11] = 0;
                    // Live load counts only when its offset lies before BottomBack.X. Both
                    // SlopeAngle cases end the span at the smaller of BottomBack.X and
                    // SlopeOffLLW.X. Example: offset 0.5, BottomBack 2.0, SlopeOffLLW 3.0 and load
                    // 10 give (2.0 − 0.5) × 10 = 15.
                    if (_structure.Geometry.LiveLoad > 0 && _structure.GeoPts.LLOffset.X < _structure.GeoPts.BottomBack.X)
                        if (_structure.Geometry.SlopeAngle != 0)
                            if (_structure.GeoPts.BottomBack.X < _structure.GeoPts.SlopeOffLLW.X)
                                GlobalVar.Results.Weight[7] = (_structure.GeoPts.BottomBack.X - _structure.GeoPts.LLOffset.X) * _structure.Geometry.LiveLoad;
                            else
                                GlobalVar.Results.Weight[7] = (_structure.GeoPts.SlopeOffLLW.X - _structure.GeoPts.LLOffset.X) * _structure.Geometry.LiveLoad;
                        else
                            if (_structure.GeoPts.BottomBack.X < _structure.GeoPts.SlopeOffLLW.X)
                                GlobalVar.Results.Weight[7] = (_structure.GeoPts.BottomBack.X - _structure.GeoPts.LLOffset.X) * _structure.Geometry.LiveLoad;
                            else
                                GlobalVar.Results.Weight[7] = (_structure.GeoPts.SlopeOffLLW.X - _structure.GeoPts.LLOffset.X) * _structure.Geometry.LiveLoad;

                    // The second live load follows the same rule using the LL2 points.
                    if (_structure.Geometry.LiveLoad2 > 0 && _structure.GeoPts.LL2Offset.X < _structure.GeoPts.BottomBack.X)
                        if (_structure.Geometry.SlopeAngle != 0)
                            if (_structure.GeoPts.BottomBack.X < _structure.GeoPts.SlopeOffLL2W.X)
                                GlobalVar.Results.Weight[11] = (_structure.GeoPts.BottomBack.X - _structure.GeoPts.LL2Offset.X) * _structure.Geometry.LiveLoad2;
                            else
                                GlobalVar.Results.Weight[11] = (_structure.GeoPts.SlopeOffLL2W.X - _structure.GeoPts.LL2Offset.X) * _structure.Geometry.LiveLoad2;
                        else
                            if (_structure.GeoPts.BottomBack.X < _structure.GeoPts.SlopeOffLL2W.X)
                                GlobalVar.Results.Weight[11] = (_structure.GeoPts.BottomBack.X - _structure.GeoPts.LL2Offset.X) * _structure.Geometry.LiveLoad2;
                            else
                                GlobalVar.Results.Weight[11] = (_structure.GeoPts.SlopeOffLL2W.X - _structure.GeoPts.LL2Offset.X) * _structure.Geometry.LiveLoad2;

                    GlobalVar.Results.Weight[8] = 0;
                    // Dead load follows the same rule using the DL points.
                    if (_structure.Geometry.DeadLoad > 0 && _structure.GeoPts.DLOffset.X < _structure.GeoPts.BottomBack.X)
                        if (_structure.Geometry.SlopeAngle != 0)
                            if (_structure.GeoPts.BottomBack.X < _structure.GeoPts.SlopeOffDLW.X)
                                GlobalVar.Results.Weight[8] = (_structure.GeoPts.BottomBack.X - _structure.GeoPts.DLOffset.X) * _structure.Geometry.DeadLoad;
                            else
                                GlobalVar.Results.Weight[8] = (_structure.GeoPts.SlopeOffDLW.X - _structure.GeoPts.DLOffset.X) * _structure.Geometry.DeadLoad;
                        else
                            if (_structure.GeoPts.BottomBack.X < _structure.GeoPts.SlopeOffDLW.X)
                                GlobalVar.Results.Weight[8] = (_structure.GeoPts.BottomBack.X - _structure.GeoPts.DLOffset.X) * _structure.Geometry.DeadLoad;
                            else
                                GlobalVar.Results.Weight[8] = (_structure.GeoPts.SlopeOffDLW.X - _structure.GeoPts.DLOffset.X) * _structure.Geometry.DeadLoad;
                }
                // The top-design weight is the fill plus block weight just stored, and its CG
                // comes from Proc.
                if (_structure.TopDesignCheck)
                {
                    _structure.ResultData.TW_Weight = GlobalVar.Results.Weight[0] + GlobalVar.Results.Weight[1];
                    _structure.ResultData.TW_CG = Proc.GetBlockCenterOfGravity();
                }
            }
            else
            {
                // EXTERNAL
                GlobalVar.Results.Weight[7] = 0;
                GlobalVar.Results.Weight[11] = 0;

                // Each span runs from the load's offset to the smaller of CalcReinEndBottom.X and
                // the matching slope point, with no SlopeAngle test.
                if (_structure.Geometry.LiveLoad > 0 && _structure.GeoPts.LLOffset.X < _structure.GeoPts.CalcReinEndBottom.X)
                    if (_structure.GeoPts.CalcReinEndBottom.X < _structure.GeoPts.SlopeOffLLW.X)
                        GlobalVar.Results.Weight[7] = (_structure.GeoPts.CalcReinEndBottom.X - _structure.GeoPts.LLOffset.X) * _structure.Geometry.LiveLoad;
                    else
                        GlobalVar.Results.Weight[7] = (_structure.GeoPts.SlopeOffLLW.X - _structure.GeoPts.LLOffset.X) * _structure.Geometry.LiveLoad;
                if (_structure.Geometry.LiveLoad2 > 0 && _structure.GeoPts.LL2Offset.X < _structure.GeoPts.CalcReinEndBottom.X)
                    if (_structure.GeoPts.CalcReinEndBottom.X < _structure.GeoPts.SlopeOffLL2W.X)
                        GlobalVar.Results.Weight[11] = (_structure.GeoPts.CalcReinEndBottom.X - _structure.GeoPts.LL2Offset.X) * _structure.Geometry.LiveLoad2;
                    else
                        GlobalVar.Results.Weight[11] = (_structure.GeoPts.SlopeOffLL2W.X - _structure.GeoPts.LL2Offset.X) * _structure.Geometry.LiveLoad2;
                GlobalVar.Results.Weight[8] = 0;
                if (_structure.Geometry.DeadLoad > 0 && _structure.GeoPts.DLOffset.X < _structure.GeoPts.CalcReinEndBottom.X)
                    if (_structure.GeoPts.CalcReinEndBottom.X < _structure.GeoPts.SlopeOffDLW.X)
                        GlobalVar.Results.Weight[8] = (_structure.GeoPts.CalcReinEndBottom.X - _structure.GeoPts.DLOffset.X) * _structure.Geometry.DeadLoad;
                    else
                        GlobalVar.Results.Weight[8] = (_structure.GeoPts.SlopeOffDLW.X - _structure.GeoPts.DLOffset.X) * _structure.Geometry.DeadLoad;
                // This load adds onto Weight[9], which was cleared at the start. When
                // CalcReinEndBottom.X is not before MNDotOffset2.X, the span ends at
                // SlopeOffMNDotW.X instead.
                if (GlobalVar.Preferences.MNDotSurcharge)
                {
                    if (_structure.Geometry.MNDotLoad > 0 && _structure.GeoPts.MNDotOffset.X < _structure.GeoPts.CalcReinEndBottom.X)
                        if (_structure.GeoPts.CalcReinEndBottom.X < _structure.GeoPts.MNDotOffset2.X)
                            GlobalVar.Results.Weight[9] += (_structure.GeoPts.CalcReinEndBottom.X - _structure.GeoPts.MNDotOffset.X) * _structure.Geometry.MNDotLoad;
                        else
                            GlobalVar.Results.Weight[9] += (_structure.GeoPts.SlopeOffMNDotW.X - _structure.GeoPts.MNDotOffset.X) * _structure.Geometry.MNDotLoad;
                }
                // Parapet weight is height × width × density, so it is zero if any of the three is
                // zero.
                GlobalVar.Results.Weight[10] = _structure.Geometry.ParapetWallHeight * _structure.Geometry.ParapetWallWidth * _structure.Geometry.ParapetWallDensity;

            }
        }// END SUB CalcWeights

        /// <summary>
        /// Walks rows from the last index toward 0, building running moments and masses of concrete
        /// and fill about the last row's first block. hingeHt returns the lowest index reached
        /// before the running centre of mass passes the last row's length, and CG returns the
        /// centre of mass at that row.
        /// </summary>
        public virtual void CalcCenterOfMass(ref int hingeHt, ref double CG)
        {
            double massBlocks = 0, massNoBlocks = 0;


            int blockStart = _structure.WallBlocks.Count - 1;
            for (int i = blockStart; i >= 0; i--)
            {
                double CG_Move = _structure.WallBlocks[i].CenterOfGravity_M;
                // The fill's lever arm is the row's X offset from the last row, plus its fill CG
                // X, plus the fill CG height times tan(Tilt).
                double offsetWeight = _structure.WallBlocks[i].Origin.X - _structure.WallBlocks[blockStart].Origin.X + _structure.WallBlocks[i].Granular_CG.X + _structure.WallBlocks[i].Granular_CG.Y * Math.Tan(_structure.Geometry.Tilt);
                double massConcrete = 0;
                double massGranular = 0;
                double shiftMain = Math.Atan(_structure.WallBlocks[i].Height_M / 2 / _structure.WallBlocks[i].CenterOfGravity_M) - _structure.Geometry.Tilt;
                double hypoyLength = Math.Sqrt(Util.Square(_structure.WallBlocks[i].Height_M / 2) + Util.Square(_structure.WallBlocks[i].Length / 2));

                if (GlobalVar.BlockVendor.DesignedByUnitMass)
                {
                    massConcrete = _structure.WallBlocks[i].Blocks[0].Concrete_Vol * _structure.WallBlocks[i].Blocks[0].Concrete_Density;
                    // Rotates the concrete CG point (Concrete_CG.X, Height/2) by Tilt and keeps
                    // its horizontal distance. At zero tilt this returns Concrete_CG.X, e.g. 0.5 ×
                    // cos(atan(0.3/0.4)) = 0.5 × 0.8 = 0.4.
                    shiftMain = Math.Atan(_structure.WallBlocks[i].Height_M / 2 / _structure.WallBlocks[i].Concrete_CG.X) - _structure.Geometry.Tilt;
                    hypoyLength = Math.Sqrt(Util.Square(_structure.WallBlocks[i].Height_M / 2) + Util.Square(_structure.WallBlocks[i].Concrete_CG.X));
                    CG_Move = hypoyLength * Math.Cos(shiftMain);
                    massGranular = _structure.WallBlocks[i].Granular_V * _structure.WallBlocks[i].Granular_M;
                }
                else
                {
                    // Other vendors use the solid-section weight as concrete mass and keep
                    // CenterOfGravity_M as the lever.
                    massConcrete = _structure.WallBlocks[i].Height_M * _structure.WallBlocks[i].Length * Proc.GetBlockBouyantWeight(_structure, _structure.WallBlocks[i]);
                    massGranular = _structure.WallBlocks[i].Granular_V * _structure.WallBlocks[i].Granular_M;
                }

                // The concrete moment uses this row's first-block X offset from the last row's
                // first block plus CG_Move. The fill moment uses offsetWeight.
                massBlocks = massBlocks + (_structure.WallBlocks[i].Blocks[0].BlockOrigin.X - _structure.WallBlocks[blockStart].Blocks[0].BlockOrigin.X + CG_Move) * massConcrete + _structure.WallBlocks[i].Granular_V * _structure.WallBlocks[i].Granular_M * offsetWeight;
                massNoBlocks = massNoBlocks + massConcrete + massGranular;
                if (massNoBlocks > 0)
                {
                    _structure.CenterOfMass.X = massBlocks / massNoBlocks;
                    // Y is half the design height, not computed from the rows.
                    _structure.CenterOfMass.Y = _structure.Geometry.DesignHt / 2;
                }
                else
                {
                    _structure.CenterOfMass.X = 0;
                    _structure.CenterOfMass.Y = 0;
                }
                // Index 0 is never tested. Once the running X passes the last row's length, the
                // hinge becomes the previous row and CG keeps that row's value. Example: length
                // 1.2 with running values 0.5, 0.9, 1.3 gives the hinge at the 0.9 row and CG 0.9.
                if (i > 0)
                    if (_structure.CenterOfMass.X > _structure.WallBlocks[blockStart].Length)
                    {
                        hingeHt = i + 1;
                        break;
                    }
                hingeHt = i;
                CG = _structure.CenterOfMass.X;
            }

            // Counts rows from the last through the hinge, times the last row's height, e.g. (9 −
            // 6 + 1) × 0.2 = 0.8. This is set only when design height reaches wall height at two
            // decimals.
            if (Math.Round(_structure.Geometry.DesignHt,2) >= Math.Round(_structure.Geometry.Ht,2))
                _structure.HingeHeight = ((blockStart - hingeHt) + 1) * _structure.WallBlocks[blockStart].Height_M;
        }

        /// <summary>
        /// Finds a concrete-only centre of mass, with no fill, walking rows from index 0 upward
        /// into CenterOfMassBlocks.
        /// </summary>
        public virtual void CalcCenterOfMassBlock()
        {
            double massBlocks = 0, massNoBlocks = 0;

            int blockStart = 0;
            for (int i = 0; i < _structure.WallBlocks.Count; i++)
            {
                int j;
                blockStart = _structure.WallBlocks.Count - 1;
                // With reinforcing in a gravity design, blockStart becomes the count of rows at or
                // above the first reinforcing layer's Y, capped at the last index, and that row is
                // the X reference. Accumulation stops at the first row whose rounded Y falls below
                // that level. Otherwise the last row is the reference and every row counts.
                if (_structure.Reinforcing.Count > 0 && GlobalVar.Gravity)
                {
                    double hingeHt = 0;
                    hingeHt = _structure.Reinforcing[0].Origin.Y;
                    if (_structure.Reinforcing.Count > 0)
                    {
                        blockStart = 0;
                        for (j = 0; j < _structure.WallBlocks.Count; j++)
                        {
                            if (_structure.WallBlocks[j].Blocks[0].BlockOrigin.Y >= hingeHt)
                                blockStart = blockStart + 1;
                        }
                        if (Math.Round(_structure.WallBlocks[i].Blocks[0].BlockOrigin.Y, 2) < Math.Round(hingeHt, 2))
                        {
                            break;
                        }
                    }
                    else
                        blockStart = _structure.WallBlocks.Count - 1;

                    if (blockStart > _structure.WallBlocks.Count - 1)
                        blockStart = _structure.WallBlocks.Count - 1;
                }

                double CG_Move = _structure.WallBlocks[i].CenterOfGravity_M;
                double massBlocksOnly = 0;
                // Takes the distance √((H/2)² + (L/2)²) times cos(atan((H/2)/CenterOfGravity_M) −
                // Tilt). With CenterOfGravity_M equal to Length/2 and zero tilt, this reduces to
                // Length/2.
                double shiftMain = Math.Atan(_structure.WallBlocks[i].Height_M / 2 / _structure.WallBlocks[i].CenterOfGravity_M) - _structure.Geometry.Tilt;
                double hypoyLength = Math.Sqrt(Util.Square(_structure.WallBlocks[i].Height_M / 2) + Util.Square(_structure.WallBlocks[i].Length / 2));
                CG_Move = hypoyLength * Math.Cos(shiftMain);
                // Unit-mass rows use the first block's concrete mass and the rotated Concrete_CG
                // point, as in CalcCenterOfMass.
                if (GlobalVar.BlockVendor.DesignedByUnitMass)
                {
                    massBlocksOnly = _structure.WallBlocks[i].Blocks[0].Concrete_Vol * _structure.WallBlocks[i].Blocks[0].Concrete_Density;
                    shiftMain = Math.Atan(_structure.WallBlocks[i].Height_M / 2 / _structure.WallBlocks[i].Concrete_CG.X) - _structure.Geometry.Tilt;
                    hypoyLength = Math.Sqrt(Util.Square(_structure.WallBlocks[i].Height_M / 2) + Util.Square(_structure.WallBlocks[i].Concrete_CG.X));
                    CG_Move = hypoyLength * Math.Cos(shiftMain);
                }
                else
                {
                    massBlocksOnly = _structure.WallBlocks[i].Height_M * _structure.WallBlocks[i].Length * Proc.GetBlockBouyantWeight(_structure, _structure.WallBlocks[i]);
                }

                massBlocks = massBlocks + (_structure.WallBlocks[i].Blocks[0].BlockOrigin.X - _structure.WallBlocks[blockStart].Blocks[0].BlockOrigin.X + CG_Move) * massBlocksOnly;
                massNoBlocks = massNoBlocks + massBlocksOnly;
            }
            // With no accumulated mass, both coordinates are set to zero instead of dividing.
            if (massNoBlocks > 0)
            {
                _structure.CenterOfMassBlocks.X = (float)(massBlocks / massNoBlocks);
                _structure.CenterOfMassBlocks.Y = (float)(_structure.Geometry.DesignHt / 2);
            }
            else
            {
                _structure.CenterOfMassBlocks.X = 0;
                _structure.CenterOfMassBlocks.Y = 0;
            }
        }// END SUB CalcCenterOfMassBlock
    }//END CLASS cgravityDesign
}//END NAMESPACE

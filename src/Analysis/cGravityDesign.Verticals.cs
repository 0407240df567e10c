/*
 * Computes weighted centres of mass for the soil and granular-fill parts of a gravity wall, a
 * cohesion-reduced active thrust, and the vertical-force slots of the shared result arrays. Both
 * centre-of-mass methods measure each part's centroid from the origin of the last entry in
 * _structure.WallBlocks and shift it for the wall tilt. They sum centroid times weight and divide
 * by the summed weight. CalcVerticals reads GlobalVar.Results.Weight and the ExternalEP force
 * components, so those must be filled before it runs. It writes the Vert slots, sets
 * ExternalEP.FPif when seismic loading is on, then copies slots 0 to 25 into one of two
 * destinations. CalcSeismicMass reads Vert slots 1 and 2, so it is only meaningful after
 * CalcVerticals.
 */
namespace Analysis
{
    using MyUtilities;
    using System;
    using System.Runtime.CompilerServices;

    public partial class cGravityDesign : cWallDesign
    {
        /// <summary>
        /// Writes the weighted centroid of the retained soil into _structure.CenterOfMassSoil. For
        /// example, two blocks with cx 1 and 3 and weights 10 and 30 give X = (10 + 90) / 40 = 2.5.
        /// WallBlocks must be non-empty, because every loop indexes its last entry.
        /// </summary>
        public virtual void CalcCenterOfMassSoil()
        {
            // The per-block values below are overwritten on each iteration. Only momentX, momentY
            // and totalWeight carry over between blocks.
            double cx = 0.0;
            double cy = 0.0;
            double depth = 0.0;
            double tilt = 0.0;
            double faceAngle = 0.0;
            double gamma = 0.0;
            double height = 0.0;
            double rectWidth = 0.0;
            double triWidth = 0.0;
            double rectWeight = 0.0;
            double triWeight = 0.0;
            double weight = 0.0;
            // These three sums run across every loop of whichever branch is taken, including the
            // per-course strips added for particular vendors.
            double momentX = 0.0;
            double momentY = 0.0;
            double totalWeight = 0.0;

            #region Calc centroid

            // With Calc_Levelpd set, the leveling-pad soil set is used only when it has entries,
            // the global pad type is concrete and LPThickness is at least ft_mt(1). Otherwise the
            // main SoilBlocks set is used.
            if (GlobalVar.Calc_Levelpd)
            {
                if (_structure.SoilBlocksLvlpad.Count > 0 && GlobalVar.LevelingPad == LevelingPdTypes.lpConcrete && (_structure.Geometry.LPThickness >= MyUtilities.Util.ft_mt(1)))
                {

                    #region Leveling Pad

                    for (int i = 0; i < _structure.SoilBlocksLvlpad.Count; i++)
                    {
                        // The index of the last wall block is the reference point. All centroids
                        // in this method are measured from its origin.
                        int cnt = _structure.WallBlocks.Count - 1;

                        // Adds Centroid.Y * tan(Tilt) to shift the local centroid sideways for
                        // tilt. For example, Centroid (0.5, 2) with tan(Tilt) = 0.1 gives an x
                        // offset of 0.5 + 0.2 = 0.7 from the block origin.
                        cx = _structure.SoilBlocksLvlpad[i].Origin.X - _structure.WallBlocks[cnt].Origin.X
                                     + _structure.SoilBlocksLvlpad[i].Centroid.X
                                     + _structure.SoilBlocksLvlpad[i].Centroid.Y * Math.Tan(_structure.Geometry.Tilt);
                        // The y offset uses the opposite sign, subtracting Centroid.X * tan(Tilt).
                        // Together with cx this gives a small-angle rotation of the centroid.
                        cy = _structure.SoilBlocksLvlpad[i].Origin.Y - _structure.WallBlocks[cnt].Origin.Y
                                     + _structure.SoilBlocksLvlpad[i].Centroid.Y
                                     - _structure.SoilBlocksLvlpad[i].Centroid.X * Math.Tan(_structure.Geometry.Tilt);

                        // gamma is read here, but weights in this branch come from
                        // Proc.GetSoilBouyantWeight per block instead.
                        depth = _structure.SoilBlocksLvlpad[i].Depth;
                        tilt = _structure.Geometry.Tilt;
                        faceAngle = _structure.ExternalEP.FFaceAngle;
                        gamma = _structure.ExternalSoil.Gamma;
                        height = _structure.SoilBlocksLvlpad[i].Height;
                        // Each working value is reset to -1 so nothing leaks from the previous
                        // block. Every branch overwrites the values it goes on to use.
                        rectWidth = -1.0;
                        triWidth = -1.0;
                        rectWeight = -1.0;
                        triWeight = -1.0;
                        weight = -1.0;

                        // Run is height * tan(Tilt + |FFaceAngle|); the absolute value makes the
                        // sign of the face angle irrelevant. If the depth exceeds the run, the
                        // block is split into a rectangle and a triangle. Otherwise it is taken as
                        // a triangle whose width is the run. A difference of exactly zero falls
                        // into the triangle case.
                        if ((depth - height * Math.Tan(tilt + Math.Abs(faceAngle))) > 0)
                        {
                            // Example: depth 2, height 3 and tan 0.2 give a run of 0.6. The
                            // rectangle is 1.4 wide, weighing 1.4 * 3 * unit weight = 4.2 units.
                            // The triangle is 0.6 wide, weighing 0.5 * 0.6 * 3 = 0.9 units, for
                            // 5.1 in total.
                            rectWidth = depth - (height * Math.Tan(tilt + Math.Abs(faceAngle)));
                            triWidth = (height * Math.Tan(tilt + Math.Abs(faceAngle)));

                            if (GlobalVar.LevelingPad == LevelingPdTypes.lpConcrete && _structure.Geometry.LPThickness >= MyUtilities.Util.ft_mt(1))
                            {
                                // The unit weight comes from Proc.GetSoilBouyantWeight for this
                                // particular soil block. It is fetched separately for the
                                // rectangle and the triangle part.
                                rectWeight = rectWidth * height * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocksLvlpad[i]);
                                triWeight = 0.5 * triWidth * height * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocksLvlpad[i]);
                            }
                            else
                            {
                                rectWeight = rectWidth * height * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocksLvlpad[i]);
                                triWeight = 0.5 * triWidth * height * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocksLvlpad[i]);
                            }
                            weight = rectWeight + triWeight;
                                                        
                            // Both parts are weighted at the single block centroid (cx, cy), not
                            // at separate rectangle and triangle centroids.
                            momentX += (cx * weight);
                            momentY += (cy * weight);
                            totalWeight += weight;
                        }                        
                        else
                        {
                            // Only a triangle remains here, so the factor 0.5 applies even though
                            // the variable is named rectWidth. Example: height 3 and run 0.6 give
                            // 0.5 * 0.6 * 3 = 0.9 units.
                            rectWidth = height * Math.Tan(tilt + Math.Abs(faceAngle));
                            rectWeight = 0.5 * rectWidth * height * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocksLvlpad[i]);
                            weight = rectWeight;

                            momentX += (cx * weight);
                            momentY += (cy * weight);
                            totalWeight += weight;
                        }
                    }

                    // For one vendor name, adds a strip of internal soil for every wall course,
                    // unless the first block's LongName starts with a given 11-character prefix.
                    // The Length > 10 test runs first, so Substring(0, 11) is never called on a
                    // shorter name. WallBlocks[0].Blocks[0] must exist.
                    if (GlobalVar.BlockVendor.CompanyName == "MagnumStone" && _structure.WallBlocks[0].Blocks[0].LongName.Length > 10
                        && _structure.WallBlocks[0].Blocks[0].LongName.Substring(0, 11) != "StoneMatrix")
                    {
                        for (int ii = 0; ii < _structure.WallBlocks.Count; ii++)
                        {
                            // The strip is Length minus ft_mt(2) wide, and its centre is placed
                            // half that width past the course origin, relative to the last course.
                            // cy is half the course height, with no Origin.Y term added.
                            cx = _structure.WallBlocks[ii].Origin.X - _structure.WallBlocks[_structure.WallBlocks.Count - 1].Origin.X + (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) / 2;
                            cy = _structure.WallBlocks[ii].Height_M / 2;
                            // Weight uses InternalSoil.Gamma directly, not a buoyant weight. A
                            // course shorter than ft_mt(2) yields a negative weight that reduces
                            // totalWeight.
                            weight = (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) * _structure.WallBlocks[ii].Height_M * _structure.InternalSoil.Gamma;

                            momentX += (cx * weight);
                            momentY += (cy * weight);
                            totalWeight += weight;
                        }
                    }

                    // Each vendor check compares CompanyName with a different literal, so at most
                    // one of the three strip loops runs.
                    if (GlobalVar.BlockVendor.CompanyName == "Mega Tandem")
                    {
                        for (int ii = 0; ii < _structure.WallBlocks.Count; ii++)
                        {
                            cx = _structure.WallBlocks[ii].Origin.X - _structure.WallBlocks[_structure.WallBlocks.Count - 1].Origin.X + (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) / 2;
                            cy = _structure.WallBlocks[ii].Height_M / 2;
                            weight = (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) * _structure.WallBlocks[ii].Height_M * _structure.InternalSoil.Gamma;

                            momentX += (cx * weight);
                            momentY += (cy * weight);
                            totalWeight += weight;
                        }
                    }

                    // Same strip accumulation as the two loops above, for a third vendor name.
                    if (GlobalVar.BlockVendor.CompanyName == "Tandem Wall")
                    {
                        for (int ii = 0; ii < _structure.WallBlocks.Count; ii++)
                        {
                            cx = _structure.WallBlocks[ii].Origin.X - _structure.WallBlocks[_structure.WallBlocks.Count - 1].Origin.X + (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) / 2;
                            cy = _structure.WallBlocks[ii].Height_M / 2;
                            weight = (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) * _structure.WallBlocks[ii].Height_M * _structure.InternalSoil.Gamma;

                            momentX += (cx * weight);
                            momentY += (cy * weight);
                            totalWeight += weight;
                        }
                    }
                    #endregion
                }
                else
                {
                    // This fallback uses the main SoilBlocks, still with buoyant unit weights. An
                    // empty SoilBlocks list simply skips the loop, but the vendor strips are still
                    // added.
                    for (int i = 0; i < _structure.SoilBlocks.Count; i++)
                    {
                        int cnt = _structure.WallBlocks.Count - 1;

                        cx = _structure.SoilBlocks[i].Origin.X - _structure.WallBlocks[cnt].Origin.X
                                     + _structure.SoilBlocks[i].Centroid.X
                                     + _structure.SoilBlocks[i].Centroid.Y * Math.Tan(_structure.Geometry.Tilt);
                        cy = _structure.SoilBlocks[i].Origin.Y - _structure.WallBlocks[cnt].Origin.Y
                                     + _structure.SoilBlocks[i].Centroid.Y
                                     - _structure.SoilBlocks[i].Centroid.X * Math.Tan(_structure.Geometry.Tilt);

                        depth = _structure.SoilBlocks[i].Depth;
                        tilt = _structure.Geometry.Tilt;
                        faceAngle = _structure.ExternalEP.FFaceAngle;
                        gamma = _structure.ExternalSoil.Gamma;
                        height = _structure.SoilBlocks[i].Height;
                        rectWidth = -1.0;
                        triWidth = -1.0;
                        rectWeight = -1.0;
                        triWeight = -1.0;
                        weight = -1.0;

                        // Same rectangle-plus-triangle split as in the leveling-pad loop, applied
                        // to the main soil blocks.
                        if ((depth - height * Math.Tan(tilt + Math.Abs(faceAngle))) > 0)
                        {
                            rectWidth = depth - (height * Math.Tan(tilt + Math.Abs(faceAngle)));
                            triWidth = (height * Math.Tan(tilt + Math.Abs(faceAngle)));

                            if (GlobalVar.LevelingPad == LevelingPdTypes.lpConcrete && _structure.Geometry.LPThickness >= MyUtilities.Util.ft_mt(1))
                            {
                                rectWeight = rectWidth * height * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocks[i]);
                                triWeight = 0.5 * triWidth * height * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocks[i]);
                            }
                            else
                            {
                                rectWeight = rectWidth * height * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocks[i]);
                                triWeight = 0.5 * triWidth * height * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocks[i]);
                            }
                            weight = rectWeight + triWeight;

                            momentX += (cx * weight);
                            momentY += (cy * weight);
                            totalWeight += weight;
                        }
                        else
                        {
                            // Triangle-only case: a run of at least the block depth leaves no
                            // rectangle.
                            rectWidth = height * Math.Tan(tilt + Math.Abs(faceAngle));
                            rectWeight = 0.5 * rectWidth * height * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocks[i]);
                            weight = rectWeight;

                            momentX += (cx * weight);
                            momentY += (cy * weight);
                            totalWeight += weight;
                        }
                    }

                    // Vendor strip loops repeat here so the fallback soil set gets the same extra
                    // course weights.
                    if (GlobalVar.BlockVendor.CompanyName == "MagnumStone" && _structure.WallBlocks[0].Blocks[0].LongName.Length > 10
                        && _structure.WallBlocks[0].Blocks[0].LongName.Substring(0, 11) != "StoneMatrix")
                    {
                        for (int ii = 0; ii < _structure.WallBlocks.Count; ii++)
                        {
                            cx = _structure.WallBlocks[ii].Origin.X - _structure.WallBlocks[_structure.WallBlocks.Count - 1].Origin.X + (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) / 2;
                            cy = _structure.WallBlocks[ii].Height_M / 2;
                            weight = (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) * _structure.WallBlocks[ii].Height_M * _structure.InternalSoil.Gamma;

                            momentX += (cx * weight);
                            momentY += (cy * weight);
                            totalWeight += weight;
                        }
                    }

                    if (GlobalVar.BlockVendor.CompanyName == "Mega Tandem")
                    {
                        for (int ii = 0; ii < _structure.WallBlocks.Count; ii++)
                        {
                            cx = _structure.WallBlocks[ii].Origin.X - _structure.WallBlocks[_structure.WallBlocks.Count - 1].Origin.X + (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) / 2;
                            cy = _structure.WallBlocks[ii].Height_M / 2;
                            weight = (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) * _structure.WallBlocks[ii].Height_M * _structure.InternalSoil.Gamma;

                            momentX += (cx * weight);
                            momentY += (cy * weight);
                            totalWeight += weight;
                        }
                    }

                    if (GlobalVar.BlockVendor.CompanyName == "Tandem Wall")
                    {
                        for (int ii = 0; ii < _structure.WallBlocks.Count; ii++)
                        {
                            cx = _structure.WallBlocks[ii].Origin.X - _structure.WallBlocks[_structure.WallBlocks.Count - 1].Origin.X + (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) / 2;
                            cy = _structure.WallBlocks[ii].Height_M / 2;
                            weight = (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) * _structure.WallBlocks[ii].Height_M * _structure.InternalSoil.Gamma;

                            momentX += (cx * weight);
                            momentY += (cy * weight);
                            totalWeight += weight;
                        }
                    }
                }

            }
            else
            {
                // Without the leveling-pad calculation, nothing is accumulated when SoilBlocks is
                // empty. That includes the vendor strips, so the result falls to (0, 0).
                if (_structure.SoilBlocks.Count > 0)
                {
                    for (int i = 0; i < _structure.SoilBlocks.Count; i++)
                    {
                        int cnt = _structure.WallBlocks.Count - 1;

                        cx = _structure.SoilBlocks[i].Origin.X - _structure.WallBlocks[cnt].Origin.X
                                     + _structure.SoilBlocks[i].Centroid.X
                                     + _structure.SoilBlocks[i].Centroid.Y * Math.Tan(_structure.Geometry.Tilt);
                        cy = _structure.SoilBlocks[i].Origin.Y - _structure.WallBlocks[cnt].Origin.Y
                                     + _structure.SoilBlocks[i].Centroid.Y
                                     - _structure.SoilBlocks[i].Centroid.X * Math.Tan(_structure.Geometry.Tilt);

                        depth = _structure.SoilBlocks[i].Depth;
                        tilt = _structure.Geometry.Tilt;
                        faceAngle = _structure.ExternalEP.FFaceAngle;
                        gamma = _structure.ExternalSoil.Gamma;
                        height = _structure.SoilBlocks[i].Height;
                        rectWidth = -1.0;
                        triWidth = -1.0;
                        rectWeight = -1.0;
                        triWeight = -1.0;
                        weight = -1.0;

                        if ((depth - height * Math.Tan(tilt + Math.Abs(faceAngle))) > 0)
                        {
                            rectWidth = depth - (height * Math.Tan(tilt + Math.Abs(faceAngle)));
                            triWidth = (height * Math.Tan(tilt + Math.Abs(faceAngle)));

                            // This branch uses ExternalSoil.Gamma for both parts, with no buoyancy
                            // adjustment.
                            rectWeight = rectWidth * height * gamma;
                            triWeight = 0.5 * triWidth * height * gamma;

                            weight = rectWeight + triWeight;

                            momentX += (cx * weight);
                            momentY += (cy * weight);
                            totalWeight += weight;
                        }
                        else
                        {
                            rectWidth = height * Math.Tan(tilt + Math.Abs(faceAngle));
                            rectWeight = 0.5 * rectWidth * height * gamma;
                            weight = rectWeight;

                            momentX += (cx * weight);
                            momentY += (cy * weight);
                            totalWeight += weight;
                        }
                    }

                    // Vendor strips are accumulated as above, but only inside the non-empty
                    // SoilBlocks guard.
                    if (GlobalVar.BlockVendor.CompanyName == "MagnumStone" && _structure.WallBlocks[0].Blocks[0].LongName.Length > 10
                        && _structure.WallBlocks[0].Blocks[0].LongName.Substring(0, 11) != "StoneMatrix")
                    {
                        for (int i = 0; i < _structure.WallBlocks.Count; i++)
                        {
                            cx = _structure.WallBlocks[i].Origin.X - _structure.WallBlocks[_structure.WallBlocks.Count - 1].Origin.X + (_structure.WallBlocks[i].Length - MyUtilities.Util.ft_mt(2)) / 2;
                            cy = _structure.WallBlocks[i].Height_M / 2;
                            weight = (_structure.WallBlocks[i].Length - MyUtilities.Util.ft_mt(2)) * _structure.WallBlocks[i].Height_M * _structure.InternalSoil.Gamma;

                            momentX += (cx * weight);
                            momentY += (cy * weight);
                            totalWeight += weight;
                        }
                    }

                    if (GlobalVar.BlockVendor.CompanyName == "Mega Tandem")
                    {
                        for (int i = 0; i < _structure.WallBlocks.Count; i++)
                        {
                            cx = _structure.WallBlocks[i].Origin.X - _structure.WallBlocks[_structure.WallBlocks.Count - 1].Origin.X + (_structure.WallBlocks[i].Length - MyUtilities.Util.ft_mt(2)) / 2;
                            cy = _structure.WallBlocks[i].Height_M / 2;
                            weight = (_structure.WallBlocks[i].Length - MyUtilities.Util.ft_mt(2)) * _structure.WallBlocks[i].Height_M * _structure.InternalSoil.Gamma;

                            momentX += (cx * weight);
                            momentY += (cy * weight);
                            totalWeight += weight;
                        }

                    }

                    if (GlobalVar.BlockVendor.CompanyName == "Tandem Wall")
                    {
                        for (int i = 0; i < _structure.WallBlocks.Count; i++)
                        {
                            cx = _structure.WallBlocks[i].Origin.X - _structure.WallBlocks[_structure.WallBlocks.Count - 1].Origin.X + (_structure.WallBlocks[i].Length - MyUtilities.Util.ft_mt(2)) / 2;
                            cy = _structure.WallBlocks[i].Height_M / 2;
                            weight = (_structure.WallBlocks[i].Length - MyUtilities.Util.ft_mt(2)) * _structure.WallBlocks[i].Height_M * _structure.InternalSoil.Gamma;

                            momentX += (cx * weight);
                            momentY += (cy * weight);
                            totalWeight += weight;
                        }

                    }
                }

            }

            #endregion

            // Divides only when the summed weight is positive. A zero or negative total, such as
            // no blocks at all, stores (0, 0) instead of dividing. Each quotient is cast to float
            // before it is stored.
            if (totalWeight > 0.0)
            {
                _structure.CenterOfMassSoil.X = (float)(momentX / totalWeight);
                _structure.CenterOfMassSoil.Y = (float)(momentY / totalWeight);
            }
            else
            {
                _structure.CenterOfMassSoil.X = 0.0;
                _structure.CenterOfMassSoil.Y = 0.0;
            }
        }

        /// <summary>
        /// Computes the weighted centroid of the granular fill held inside the wall blocks. Each
        /// course's weight is Granular_V * Granular_M, for example 0.5 * 20 = 10. The loop walks
        /// from the last course to the first, which does not change the sums.
        /// </summary>
        public virtual void CalcCenterOfMassBlockSoil()
        {
            double momentX = 0.0;
            double momentY = 0.0;
            double totalWeight = 0.0;
            // cnt is -1 when WallBlocks is empty, but the guard below stops it from being used.
            int cnt = _structure.WallBlocks.Count - 1;

            if (_structure.WallBlocks.Count > 0)
            {
                for (int i = _structure.WallBlocks.Count - 1; i >= 0; i--)
                {
                    double dX = 0;
                    double dY = 0;
                    // Applies the same tilt shift to Granular_CG as the soil method applies to
                    // soil-block centroids. The result is measured from the last course's origin.
                    dX = _structure.WallBlocks[i].Origin.X - _structure.WallBlocks[cnt].Origin.X + _structure.WallBlocks[i].Granular_CG.X + _structure.WallBlocks[i].Granular_CG.Y * Math.Tan(_structure.Geometry.Tilt);
                    dY = _structure.WallBlocks[i].Origin.Y - _structure.WallBlocks[cnt].Origin.Y + _structure.WallBlocks[i].Granular_CG.Y - _structure.WallBlocks[i].Granular_CG.X * Math.Tan(_structure.Geometry.Tilt);

                    totalWeight += _structure.WallBlocks[i].Granular_V * _structure.WallBlocks[i].Granular_M;
                    momentX += _structure.WallBlocks[i].Granular_V * _structure.WallBlocks[i].Granular_M * dX;
                    momentY += _structure.WallBlocks[i].Granular_V * _structure.WallBlocks[i].Granular_M * dY;

                }
            }

            // Zero total granular weight, including an empty WallBlocks list, stores (0, 0).
            if (totalWeight > 0.0)
            {
                _structure.CenterOfMassBlockSoil.X = (float)(momentX / totalWeight);
                _structure.CenterOfMassBlockSoil.Y = (float)(momentY / totalWeight);
            }
            else
            {
                _structure.CenterOfMassBlockSoil.X = 0.0;
                _structure.CenterOfMassBlockSoil.Y = 0.0;
            }
        }

        /// <summary>
        /// Computes the active thrust reduced by half of vcoh. The algebra reduces to thrust - vcoh
        /// / 2, clamped at zero. Example: thrust 50, vcoh 20 and DesignHt 4 give a cohesion term of
        /// 5, a base of 25 - 5 = 20, and pa = 0.5 * 20 * 4 = 40. DesignHt must be non-zero.
        /// </summary>
        public virtual double GetPa_with_Cohesion(double vcoh)
        {
            double cohesionPressure = vcoh / _structure.Geometry.DesignHt;
            double basePressure = 0.0;

            // Water is treated as present when the water flag is set and the front water elevation
            // Y is at least 0. In that case the three FPaw components replace FPa. CalcVerticals
            // uses the same test.
            if (_structure.Geometry.water && _structure.GeoPts.W_ElevFront.Y >= 0)
            {
                basePressure = 2 * (_structure.ExternalEP.FPaw1 + _structure.ExternalEP.FPaw2 + _structure.ExternalEP.FPaw3) / _structure.Geometry.DesignHt - cohesionPressure;
            }
            else
                basePressure = 2 * _structure.ExternalEP.FPa / _structure.Geometry.DesignHt - cohesionPressure;

            // Multiplying by 0.5 * DesignHt undoes the division above, so pa is in the same units
            // as the thrust inputs.
            double pa = 0.5 * basePressure * _structure.Geometry.DesignHt;
            if (pa > 0.0)
            {
                return pa;
            }
            return 0.0;
        }

        /// <summary>
        /// Rebuilds the vertical-force slots from the stored weights and the earth-pressure
        /// components, using sin(ResultAngle) for the vertical share. It then copies slots 0 to 25
        /// into the leveling-pad or structure result set. It also writes ExternalEP.FPif and may
        /// write Geometry.LPWidth.
        /// </summary>
        public virtual void CalcVerticals()
        {
            int k;
            double FaTemp = -1.0;
            double FPaw1 = 0.0;
            double FPaw2 = 0.0;
            double FPaw3 = 0.0;

            // In the water case FaTemp stays -1, but it is never read there because those branches
            // use the FPaw values.
            if (_structure.Geometry.water && _structure.GeoPts.W_ElevFront.Y >= 0)
            {
                FaTemp = -1.0;
                FPaw1 = _structure.ExternalEP.FPaw1;
                FPaw2 = _structure.ExternalEP.FPaw2;
                FPaw3 = _structure.ExternalEP.FPaw3;
            }
            else
            {
                FaTemp = _structure.ExternalEP.FPa;
            }

            double FPaS = _structure.ExternalEP.FPaS;
            double FPaS2 = _structure.ExternalEP.FPaS2;
            double FPaSMNDot = _structure.ExternalEP.FPaSMNDot;
            double FPaSD = _structure.ExternalEP.FPaSD;
            double FPaC = _structure.ExternalEP.FPaC;
            bool vforceZero = false;

            // Clears Vert and Horiz up to Vert.Length, so Horiz must be at least as long as Vert.
            for (int i = 0; i < GlobalVar.Results.Vert.Length; i++)
            {
                GlobalVar.Results.Vert[i] = 0.0;
                GlobalVar.Results.Horiz[i] = 0.0;
            }

            // Slots 0 to 6 are copied straight from Weight. Only slot 2 is clamped at zero.
            GlobalVar.Results.Vert[0] = GlobalVar.Results.Weight[0];
            GlobalVar.Results.Vert[1] = GlobalVar.Results.Weight[1];
            GlobalVar.Results.Vert[2] = GlobalVar.Results.Weight[2];
            if (GlobalVar.Results.Vert[2] < 0.0)
            {
                GlobalVar.Results.Vert[2] = 0.0;
            }

            GlobalVar.Results.Vert[3] = GlobalVar.Results.Weight[3];
            GlobalVar.Results.Vert[4] = GlobalVar.Results.Weight[4];
            GlobalVar.Results.Vert[5] = GlobalVar.Results.Weight[5];
            GlobalVar.Results.Vert[6] = GlobalVar.Results.Weight[6];

            // Slots 7, 8 and 26 take Weight 7, 8 and 11. They are zero only when Gravity is set
            // and the section has no VertInterface. Slot 26 is outside the 0 to 25 range copied at
            // the end, so it stays only in GlobalVar.Results.
            if (!GlobalVar.Gravity)
            {
                GlobalVar.Results.Vert[7] = GlobalVar.Results.Weight[7];
                GlobalVar.Results.Vert[26] = GlobalVar.Results.Weight[11];
                GlobalVar.Results.Vert[8] = GlobalVar.Results.Weight[8];
            }
            else if (_Section.VertInterface)
            {
                GlobalVar.Results.Vert[7] = GlobalVar.Results.Weight[7];
                GlobalVar.Results.Vert[26] = GlobalVar.Results.Weight[11];
                GlobalVar.Results.Vert[8] = GlobalVar.Results.Weight[8];
            }
            else
            {
                GlobalVar.Results.Vert[7] = 0.0;
                GlobalVar.Results.Vert[26] = 0.0;
                GlobalVar.Results.Vert[8] = 0.0;
            }

            // vforceZero is true only for the NCMA_09_3rd_Ed method, with NCMAVForce_zero set on a
            // section that is not MultiDepth.
            if (_Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
            {
                if (_Section.NCMAVForce_zero && !_Section.MultiDepth)
                {
                    vforceZero = true;
                }
                else
                {
                    vforceZero = false;
                }
            }
            else
            {
                vforceZero = false;
            }

            double T;
            double CohesionTemp;

            // With cohesion, FPaC is used up against the components in the order main thrust (slot
            // 9), FPaSD (slot 11), FPaS (slot 10), then FPaS2 (slot 25). The total T includes
            // FPaSMNDot, but slot 19 is only written in the all-zero case. Elsewhere in this
            // branch it keeps the zero from the clearing loop.
            if (FPaC > 0.0)
            {
                if (_structure.Geometry.water && _structure.GeoPts.W_ElevFront.Y >= 0)
                {
                    T = FPaw1 + FPaw2 + FPaw3 + FPaS + FPaS2 + FPaSD + FPaSMNDot;
                    // If cohesion meets or exceeds the total thrust T, every cohesion-reduced
                    // vertical slot is zero.
                    if ((T - FPaC) <= 0.0)
                    {
                        GlobalVar.Results.Vert[9] = 0.0;
                        GlobalVar.Results.Vert[10] = 0.0;
                        GlobalVar.Results.Vert[11] = 0.0;
                        GlobalVar.Results.Vert[19] = 0.0;
                        GlobalVar.Results.Vert[25] = 0.0;
                    }
                    else
                    {
                        // Remaining cohesion carries forward. If a reduced slot goes negative, it
                        // is clamped to 0 and the component's value is taken off the cohesion;
                        // otherwise the cohesion drops to 0. Example: FPaw sum 3, FPaSD 4, FPaC 5
                        // and sin 0.5 give slot 9 = (3 - 5) * 0.5, clamped to 0, leaving cohesion
                        // 2. Then slot 11 = (4 - 2) * 0.5 = 1, and cohesion becomes 0.
                        CohesionTemp = FPaC;
                        GlobalVar.Results.Vert[9] = (FPaw1 + FPaw2 + FPaw3 - CohesionTemp) * Math.Sin(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Vert[9] < 0.0)
                        {
                            GlobalVar.Results.Vert[9] = 0.0;
                            CohesionTemp -= (FPaw1 + FPaw2 + FPaw3);
                        }
                        else CohesionTemp = 0;
                        GlobalVar.Results.Vert[11] = (FPaSD - CohesionTemp) * Math.Sin(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Vert[11] < 0.0)
                        {
                            GlobalVar.Results.Vert[11] = 0.0;
                            CohesionTemp -= FPaSD;
                        }
                        else CohesionTemp = 0;
                        GlobalVar.Results.Vert[10] = (FPaS - CohesionTemp) * Math.Sin(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Vert[10] < 0.0)
                        {
                            GlobalVar.Results.Vert[10] = 0.0;
                            CohesionTemp -= FPaS;
                        }
                        else CohesionTemp = 0;
                        GlobalVar.Results.Vert[25] = (FPaS2 - CohesionTemp) * Math.Sin(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Vert[25] < 0.0)
                        {
                            GlobalVar.Results.Vert[25] = 0.0;
                            CohesionTemp -= FPaS2;
                        }
                    }
                }
                else
                {
                    // In the dry case FaTemp holds FPa. Otherwise the cohesion carry-over matches
                    // the water branch above.
                    T = FaTemp + FPaS + FPaS2 + FPaSD + FPaSMNDot;
                    if ((T - FPaC) <= 0.0)
                    {
                        GlobalVar.Results.Vert[9] = 0.0;
                        GlobalVar.Results.Vert[10] = 0.0;
                        GlobalVar.Results.Vert[11] = 0.0;
                        GlobalVar.Results.Vert[19] = 0.0;
                        GlobalVar.Results.Vert[25] = 0.0;
                    }
                    else
                    {
                        CohesionTemp = FPaC;
                        // Example: FPa 10, FPaC 4 and sin 0.5 give slot 9 = 3. Cohesion is then 0,
                        // so the later components keep their full sin share.
                        GlobalVar.Results.Vert[9] = (FaTemp - CohesionTemp) * Math.Sin(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Vert[9] < 0.0)
                        {
                            GlobalVar.Results.Vert[9] = 0.0;
                            CohesionTemp -= FaTemp;
                        }
                        else CohesionTemp = 0;
                        GlobalVar.Results.Vert[11] = (FPaSD - CohesionTemp) * Math.Sin(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Vert[11] < 0.0)
                        {
                            GlobalVar.Results.Vert[11] = 0.0;
                            CohesionTemp -= FPaSD;
                        }
                        else CohesionTemp = 0;
                        GlobalVar.Results.Vert[10] = (FPaS - CohesionTemp) * Math.Sin(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Vert[10] < 0.0)
                        {
                            GlobalVar.Results.Vert[10] = 0.0;
                            CohesionTemp -= FPaS;
                        }
                        else CohesionTemp = 0;
                        GlobalVar.Results.Vert[25] = (FPaS2 - CohesionTemp) * Math.Sin(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Vert[25] < 0.0)
                        {
                            GlobalVar.Results.Vert[25] = 0.0;
                            CohesionTemp -= FPaS2;
                        }
                    }

                }
            }
            else
            {
                // Without cohesion, each component contributes its full value times
                // sin(ResultAngle).
                if (_structure.Geometry.water && _structure.GeoPts.W_ElevFront.Y >= 0)
                {
                    GlobalVar.Results.Vert[9] = (_structure.ExternalEP.FPaw1 + _structure.ExternalEP.FPaw2 + _structure.ExternalEP.FPaw3) * Math.Sin(_structure.ExternalEP.ResultAngle);
                }
                else
                    GlobalVar.Results.Vert[9] = _structure.ExternalEP.FPa * Math.Sin(_structure.ExternalEP.ResultAngle);

                // With _Bousinesq set, slot 10 (the FPaS share) is zeroed instead of computed.
                if (_Bousinesq)
                {
                    GlobalVar.Results.Vert[10] = 0.0;
                }
                else
                    GlobalVar.Results.Vert[10] = _structure.ExternalEP.FPaS * Math.Sin(_structure.ExternalEP.ResultAngle);

                GlobalVar.Results.Vert[11] = _structure.ExternalEP.FPaSD * Math.Sin(_structure.ExternalEP.ResultAngle);
                GlobalVar.Results.Vert[19] = _structure.ExternalEP.FPaSMNDot * Math.Sin(_structure.ExternalEP.ResultAngle);
                GlobalVar.Results.Vert[25] = _structure.ExternalEP.FPaS2 * Math.Sin(_structure.ExternalEP.ResultAngle);

            }

            // This condition is true unless the section is both Gravity and MultiDepth. The
            // all-zero override then applies only when vforceZero was set.
            if ((GlobalVar.Gravity && !_Section.MultiDepth) || !GlobalVar.Gravity)
            {
                if (vforceZero)
                {
                    GlobalVar.Results.Vert[9] = 0.0;
                    GlobalVar.Results.Vert[10] = 0.0;
                    GlobalVar.Results.Vert[11] = 0.0;
                    GlobalVar.Results.Vert[19] = 0.0;
                    GlobalVar.Results.Vert[25] = 0.0;
                }
            }

            // For NCMA_09_3rd_Ed under the same condition, slots 10 and 25 are zeroed even when
            // NCMAVForce_zero is false.
            if (_Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
            {
                if ((GlobalVar.Gravity && !_Section.MultiDepth) || !GlobalVar.Gravity)
                {
                    GlobalVar.Results.Vert[10] = 0.0;
                    GlobalVar.Results.Vert[25] = 0.0;
                }
            }

            // Slots 12 to 17 are zeroed again here. Only slot 16 can become non-zero below.
            for (k = 12; k <= 17; k++)
            {
                GlobalVar.Results.Vert[k] = 0.0;
            }

            // Seismic loading adds FPae * sin(ResultAngle) in slot 16. It also overwrites
            // ExternalEP.FPif from slots 0 and 1, plus slot 2 when the Pif_Gravity preference is
            // on, scaled by fKh. Example: slots 10 and 5 with fKh 0.2 give 3.
            if (_structure.Seismic.SeismicOn)
            {
                GlobalVar.Results.Vert[12] = 0.0;
                GlobalVar.Results.Vert[13] = 0.0;
                GlobalVar.Results.Vert[14] = 0.0;
                GlobalVar.Results.Vert[15] = 0.0;
                GlobalVar.Results.Vert[16] = _structure.ExternalEP.FPae * Math.Sin(_structure.ExternalEP.ResultAngle);
                GlobalVar.Results.Vert[17] = 0.0;

                if (GlobalVar.Preferences.Pif_Gravity)
                    _structure.ExternalEP.FPif = (GlobalVar.Results.Vert[0] + GlobalVar.Results.Vert[1] + GlobalVar.Results.Vert[2]) * _structure.Seismic.fKh;
                else
                    _structure.ExternalEP.FPif = (GlobalVar.Results.Vert[0] + GlobalVar.Results.Vert[1]) * _structure.Seismic.fKh;
            }

            double lpWidth = 0.0;

            // The pad width is the last course's length plus the front and rear pad widths for a
            // concrete pad. For other pad types it is the length plus half of LPThickness; for
            // example, length 1.0 and thickness 0.5 give 1.25. Slot 18 is width * thickness *
            // buoyant unit weight.
            if (GlobalVar.Calc_Levelpd)
            {
                if (_structure.LevelingPad == LevelingPdTypes.lpConcrete)
                {
                    lpWidth = (_structure.WallBlocks[_structure.WallBlocks.Count - 1].Length + _structure.Geometry.LPWidthFront) + _structure.Geometry.LPWidthRear;
                }
                else
                {
                    lpWidth = _structure.WallBlocks[_structure.WallBlocks.Count - 1].Length + _structure.Geometry.LPThickness / 2;
                }

                GlobalVar.Results.Vert[18] = lpWidth * _structure.Geometry.LPThickness * Proc.GetLevelingPadBouyantWeight(_structure, _structure.WallBlocks);
                GlobalVar.Results_LvlPd.Vert[18] = GlobalVar.Results.Vert[18];
            }
            else
            {
                // Without Calc_Levelpd, slot 18 is set only when DesignHt is within 0.1 of Ht or
                // above it. Only in that case is Geometry.LPWidth stored. The width uses
                // _structure.LevelingPad, while the gravel test uses GlobalVar.LevelingPad.
                if (_structure.Geometry.DesignHt > (_structure.Geometry.Ht - 0.1))
                {
                    if (_structure.LevelingPad == LevelingPdTypes.lpConcrete)
                        lpWidth = (_structure.WallBlocks[_structure.WallBlocks.Count - 1].Length + _structure.Geometry.LPWidthFront) + _structure.Geometry.LPWidthRear;
                    else
                        lpWidth = _structure.WallBlocks[_structure.WallBlocks.Count - 1].Length + _structure.Geometry.LPThickness / 2;
                    if (GlobalVar.LevelingPad == LevelingPdTypes.lpGravel)
                        GlobalVar.Results.Vert[18] = lpWidth * _structure.Geometry.LPThickness * Proc.GetLevelingPadBouyantWeight(_structure, _structure.WallBlocks);
                    else
                    {
                        GlobalVar.Results.Vert[18] = lpWidth * _structure.Geometry.LPThickness * Proc.GetLevelingPadBouyantWeight(_structure, _structure.WallBlocks);
                    }

                    _structure.Geometry.LPWidth = lpWidth;
                    GlobalVar.Results_LvlPd.Vert[18] = GlobalVar.Results.Vert[18];
                }
            }

            // Slot 21 is the parapet weight, height * width * density. Example: 1.0 * 0.3 * 24
            // gives 7.2. Slots 22 and 23 are always zero.
            GlobalVar.Results.Vert[21] = (_structure.Geometry.ParapetWallHeight * _structure.Geometry.ParapetWallWidth) * _structure.Geometry.ParapetWallDensity;
            GlobalVar.Results.Vert[22] = 0.0;
            GlobalVar.Results.Vert[23] = 0.0;

            // Slots 0 to 25 go to Results_LvlPd when Calc_Levelpd is set, and otherwise to
            // _structure.ResultData, never to both.
            if (GlobalVar.Calc_Levelpd)
            {
                for (k = 0; k < 26; k++)
                {
                    GlobalVar.Results_LvlPd.Vert[k] = GlobalVar.Results.Vert[k];
                }
            }
            else
            {
                for (k = 0; k < 26; k++)
                {
                    _structure.ResultData.Vert[k] = GlobalVar.Results.Vert[k];
                }
            }
        }

        /// <summary>
        /// Returns slots 1 and 2 of Vert added together, only when vidx is 1, and 0 for any other
        /// vidx. The sum is converted to single precision before being returned as a double.
        /// </summary>
        public virtual double CalcSeismicMass(int vidx)
        {
            if (vidx != 1)
            {
            }
            else return Convert.ToSingle(GlobalVar.Results.Vert[1] + GlobalVar.Results.Vert[2]);
            return 0.0;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using MyUtilities;

namespace Analysis
{
    /// <summary>
    /// Lays out a gravity wall from the block lists in GlobalVar and checks it through the
    /// inherited Calculate and CalcGeometry. It reads _Section, _structure and _thewall from the
    /// base class and writes the wall stages into _Section.TheWalls.
    /// </summary>
    public partial class cGravityDesign : cWallDesign
    {
        public cGravityDesign()
        {
        }


        /// <summary>
        /// Keeps the section's wall and its Bousinesq setting for later calculations. It also sets
        /// GlobalVar.Gravity, which CalcInitialize reads to skip wiring the internal-side earth
        /// pressure.
        /// </summary>
        public cGravityDesign(cSection vsection)
            : base(vsection)
        {
            _structure = vsection.TheWall;
            _Bousinesq = vsection.Bousinesq;
            GlobalVar.Gravity = true;
        }
        ~cGravityDesign() { } //destructor
        /// <summary>
        /// Returns the height of the first available unit whose type code starts with "F". That is
        /// the first face unit in GlobalVar.BlocksAvailable order. Returns 0 when the list holds
        /// none.
        /// </summary>
        public double GetBlockHt()
        {
            foreach (cWallBlocks V in GlobalVar.BlocksAvailable)
            {
                if (V.Blktype.Substring(0, 1) == "F") return V.Height_M;
            }
            return 0;
        }
        /// <summary>
        /// Builds the rows from the top down, one stage per row. With cmNewCalc it creates the
        /// stages; otherwise it only refreshes curves and geometry on stages that already exist and
        /// rechecks them. When NewLayout is true no Calculate call is made, so the layout is drawn
        /// but never checked or strengthened.
        /// </summary>
        public virtual void SetWallBlocks(TCalcMode _vcalc, bool NewLayout)
        {
            #region    "Regular Loop"
            double vHighestBlocks = 0;  //height of the highest block available used in Getting hte number of blocks to fill the wall
            double vBlockHt = 0;        //distance the wall moves up after the addition of each blocl
            int I = 0;
            int J = 0;
            int K = 0;

            // NoBlks is the number of full-height rows placed under the top row. Chose records
            // which cap unit, 0 or 1, tops the wall for vendors outside the first vendor-name
            // branch.
            int NoBlks = 0;
            int Chose = 0;

            // Takes the first face unit's height as the height of every row below the top. A zero
            // result means no face unit was selected, and the whole layout is skipped.
            foreach (cBlockRec V in GlobalVar.BlocksAvailable) if (V.Blktype.Substring(0, 1) == "F") { vHighestBlocks = V.Height_M; break; }

            if (vHighestBlocks == 0) MessageBox.Show("No Wall Block Selected");
            else
            {
                NoBlks = 0;
                var vNewBlk = false;
                // Convert.ToInt32 rounds to nearest, with ties to even, rather than truncating.
                // For Ht = 3.0, cap 0.3 and face 0.6, (3.0 - 0.3) / 0.6 = 4.5 rounds to 4. The
                // leftover is 3.0 - (2.4 + 0.3) = 0.3, more than 0.6 / 4 = 0.15, so vNewBlk stays
                // false. vNewBlk later decides whether the top row may switch from the cap unit to
                // a face unit.
                if (GlobalVar.BlockVendor.CompanyName == "Ultrablock" || GlobalVar.BlockVendor.CompanyName == "TerraBlock")
                {
                    if (GlobalVar.CapBlocks.Count > 0)
                    {
                        NoBlks = Convert.ToInt32((_structure.Geometry.Ht - GlobalVar.CapBlocks[0].Height_M) / vHighestBlocks);
                        if (_structure.Geometry.Ht - (vHighestBlocks * NoBlks + GlobalVar.CapBlocks[0].Height_M) > vHighestBlocks / 4) vNewBlk = false;
                        else vNewBlk = true;
                    }
                    else
                    {
                        // Without cap units the top row is a face unit. A leftover above a quarter
                        // of a face height adds one row and marks the top as new.
                        NoBlks = Convert.ToInt32((_structure.Geometry.Ht - GlobalVar.FaceBlocks[0].Height_M) / vHighestBlocks);
                        if (_structure.Geometry.Ht - (vHighestBlocks * NoBlks + GlobalVar.FaceBlocks[0].Height_M) > vHighestBlocks / 4)
                        {
                            NoBlks++;
                            vNewBlk = true;
                        }
                    }
                }
                else   //non ultrablock
                {
                    if (GlobalVar.CapBlocks.Count > 1)
                    {
                        // Leftover height after whole face units. For Ht = 2.0 and face 0.6,
                        // truncate(3.33) = 3, so the leftover is 2.0 - 1.8 = 0.2. When it exceeds
                        // the first cap's height plus Util.in_ft(1), the second cap unit tops the
                        // wall and Chose becomes 1.
                        vBlockHt = _structure.Geometry.Ht - Math.Truncate(_structure.Geometry.Ht / GlobalVar.FaceBlocks[0].Height_M) * GlobalVar.FaceBlocks[0].Height_M;
                        if (vBlockHt > GlobalVar.CapBlocks[0].Height_M + Util.in_ft(1))
                        {
                            NoBlks = Convert.ToInt32((_structure.Geometry.Ht - GlobalVar.CapBlocks[1].Height_M) / vHighestBlocks);
                            // Adds one more row when the gap left under the chosen cap exceeds
                            // Util.in_ft(1). Rounding to nearest may already have put the count
                            // above the exact value, which makes the gap negative.
                            if (_structure.Geometry.Ht - (vHighestBlocks * NoBlks + GlobalVar.CapBlocks[1].Height_M) > Util.in_ft(1)) NoBlks++;
                            Chose = 1;
                        }
                        else
                        {
                            NoBlks = Convert.ToInt32((_structure.Geometry.Ht - GlobalVar.CapBlocks[0].Height_M) / vHighestBlocks);
                            if (_structure.Geometry.Ht - (vHighestBlocks * NoBlks + GlobalVar.CapBlocks[0].Height_M) > Util.in_ft(1)) NoBlks++;
                            Chose = 0;
                        }
                    }
                    else
                    {
                        if (GlobalVar.CapBlocks.Count > 0)
                        {
                            NoBlks = Convert.ToInt32((_structure.Geometry.Ht - GlobalVar.CapBlocks[0].Height_M) / vHighestBlocks);
                            // With a single cap unit, or none, the tolerance for an extra row is a
                            // quarter of a face height, not Util.in_ft(1).
                            if (_structure.Geometry.Ht - (vHighestBlocks * NoBlks + GlobalVar.CapBlocks[0].Height_M) > vHighestBlocks / 4) NoBlks++;
                        }
                        else
                        {
                            NoBlks = Convert.ToInt32((_structure.Geometry.Ht - GlobalVar.FaceBlocks[0].Height_M) / vHighestBlocks);
                            if (_structure.Geometry.Ht - (vHighestBlocks * NoBlks + GlobalVar.FaceBlocks[0].Height_M) > vHighestBlocks / 4) NoBlks++;
                        }
                    }
                }   //end non Ultrablock

                // Elevation of the top row's base, measured vertically: NoBlks rows of face
                // height, each shortened by cos(Tilt). For 4 rows of 0.6 at zero tilt it is 2.4.
                // The row loop then lowers it by one row height per stage, down to about 0 at the
                // base.
                vBlockHt = Convert.ToSingle(NoBlks * vHighestBlocks * Math.Cos(_structure.Geometry.Tilt));
                if (_vcalc == TCalcMode.cmNewCalc)
                {
                    cRow vrow = null;
                    // The top row takes its row-level properties from the cap unit when one
                    // exists, else from the face unit. Its block list is then rebuilt from
                    // scratch.
                    if (GlobalVar.CapBlocks.Count > 0) vrow = new cRow(GlobalVar.CapBlocks[0]);
                    else vrow = new cRow(GlobalVar.FaceBlocks[0]);

                    vrow.Blocks = new List<cBlockRec>();
                    if (GlobalVar.BlockVendor.CompanyName == "Ultrablock" || GlobalVar.BlockVendor.CompanyName == "TerraBlock")
                    {
                        // For the first vendor branch with a cap, the top row keeps the cap only
                        // when the space left above the rows is under half a face height.
                        // Otherwise a face unit tops the wall. Example: a 0.2 gap with a 0.6 face
                        // is under 0.3, so the cap is used.
                        if (vNewBlk)
                        {
                            if (GlobalVar.CapBlocks.Count > 0)
                            {
                                if (_structure.Geometry.Ht - (NoBlks * vHighestBlocks + GlobalVar.CapBlocks[0].Height_M) < GlobalVar.FaceBlocks[0].Height_M / 2)
                                    vrow.Blocks.Add(new cWallBlocks(GlobalVar.CapBlocks[0]));
                                else vrow.Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[0]));
                            }
                            else vrow.Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[0]));
                        }
                        else vrow.Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[0]));
                    }
                    else
                    {
                        if (GlobalVar.CapBlocks.Count > 0)
                            if (Chose == 0) vrow.Blocks.Add(new cWallBlocks(GlobalVar.CapBlocks[0]));
                            else vrow.Blocks.Add(new cWallBlocks(GlobalVar.CapBlocks[1]));
                        else vrow.Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[0]));
                    }
                    // Sets back the top block horizontally by its height times tan(Alpha - PI/2),
                    // then adds the base offset. This puts the top row on the batter line. The row
                    // origin below repeats the same point.
                    vrow.Blocks[0].BlockOrigin = new PointF(Convert.ToSingle(vBlockHt * Math.Tan(_thewall.Geometry.Alpha - Math.PI / 2) + _structure.Geometry.BaseBlockOffset), Convert.ToSingle(vBlockHt));
                    vrow.Origin = new System.Drawing.PointF(Convert.ToSingle(vBlockHt * Math.Tan(_thewall.Geometry.Alpha - Math.PI / 2) + _structure.Geometry.BaseBlockOffset), (float)vBlockHt);
                    vrow.Slope = vrow.Blocks[0].Slope;
                    vrow.Intercept_M = vrow.Blocks[0].Intercept_M;
                    // Interaction of Levelling Pad is 1XCrushed Stone Height
                    vrow.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40)));
                    vrow.StoneIntercept_M = vrow.Blocks[0].StoneIntercept_M;
                    // Unit-mass vendors carry Concrete_Density. Others carry Density_M. Only the
                    // matching one is copied.
                    if (GlobalVar.BlockVendor.DesignedByUnitMass) vrow.Concrete_Density = vrow.Blocks[0].Concrete_Density;
                    else vrow.Density_M = vrow.Blocks[0].Density_M;

                    vrow.Granular_M = vrow.Blocks[0].Granular_M;

                    // Stage 0 is the wall with only the top row. Later stages index TheWalls by
                    // row number, so this stage must sit at index 0.
                    _Section.TheWalls.Add(new cWallStructure(_Section, _structure, _structure.Geometry));
                    _Section.TheWalls[0].WallBlocks.Add(vrow);
                    _Section.TheWalls[0].WallBlocks[0].Blocks[0].vVendor = GlobalVar.AllVendors[Proc.FindVendor(GlobalVar.BlockVendor.CompanyName)];
                    // Copies the block's properties onto the row so the row can be treated as one
                    // unit in the stability check.
                    _Section.TheWalls[0].WallBlocks[0].CopyBlock(vrow.Blocks[0]);
                }
                //copies the geometry and soil sectors to the walls just created
                _Section.TheWalls[0].Geometry.Copy(_Section.TheWall.Geometry);
                _Section.TheWalls[0].InternalSoil.Copy(_Section.TheWall.InternalSoil);
                _Section.TheWalls[0].ExternalSoil.Copy(_Section.TheWall.ExternalSoil);
                _Section.TheWalls[0].FoundationSoil.Copy(_Section.TheWall.FoundationSoil);
                _Section.TheWalls[0].Seismic.Copy(_Section.TheWall.Seismic);

                // Every stage gets the global leveling pad. Later stages inherit it through Copy.
                _Section.TheWalls[0].LevelingPad = GlobalVar.LevelingPad;

                _structure = _Section.TheWalls[0];    //must be placed before calculate because calculate wil use _strucutre

                //assumes the blocks are increasing in size, since that is all that occurs
                if (_Section.TheWalls[0].WallBlocks.Count > 1)
                    _Section.TheWalls[0].Geometry.DesignHt = _structure.Geometry.Ht - _Section.TheWalls[0].WallBlocks[0].Origin.Y;
                else _Section.TheWalls[0].Geometry.DesignHt = _Section.TheWalls[0].WallBlocks[0].Height_M;

                if (!NewLayout) Calculate(_vcalc);


                // Index into FaceBlocks of the face unit currently chosen for strengthening. It is
                // set once before the row loop and only increases, so a heavier unit picked for
                // one stage stays the starting point for later stages.
                int _NoBlocks = 0;
                for (I = 1; I <= NoBlks; I++)
                {
                    K = 0;
                    if (_vcalc == TCalcMode.cmNewCalc)
                    {
                        // Each new stage starts as a copy of the stage above, then receives its
                        // own copy of the row list. Rows added here therefore never change earlier
                        // stages.
                        _Section.TheWalls.Add(new cWallStructure(_Section, _structure, _structure.Geometry));
                        _Section.TheWalls[I].Copy(_Section.TheWalls[I - 1]);
                        _Section.TheWalls[I].Geometry.Copy(_Section.TheWalls[I - 1].Geometry);

                        _structure = _Section.TheWalls[I];
                        //copies the preceding wall block rows, and adds new rows updating the lower base each time
                        _Section.TheWalls[I].WallBlocks = Proc.CopyRows(_Section.TheWalls[I - 1].WallBlocks); //copies the entire list
                        cRow vrow = new cRow(GlobalVar.FaceBlocks[0]);
                        vrow.Blocks = new List<cBlockRec>();
                        // The first row below the top cannot copy the row above, which holds the
                        // cap, so its units come from the face, trunk and anchor lists. Every
                        // deeper row copies the unit make-up of the row just above.
                        if (I == 1)  //need to copy because the cap block was in Blocks[0]
                        {
                            if (_thewall.BlkVendor == "GravityStone Edge" || _thewall.BlkVendor == "GravityStone Edge (CAN)" || _thewall.BlkVendor == "GravityStone Edge (RAP)" || _thewall.BlkVendor == "GravityStone Edge 0.33")
                            {
                                vrow.Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[0]));
                            }
                            else if (_thewall.BlkVendor.Length > 21 && _thewall.BlkVendor.Substring(0, 22) == "GravityStone Tradition")
                            {
                                // When a unit named "Core" is found at an index above zero, the
                                // row holds the face unit alone. Otherwise it gets face, then
                                // trunk, then anchor, each only when its list is not empty.
                                if (Proc.FindBlock(GlobalVar.BlockVendor.CompanyName, "Core", GlobalVar.BlocksAvailable) > 0)
                                    vrow.Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[0]));
                                else
                                {
                                    vrow.Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[0]));
                                    if (GlobalVar.TrunkBlocks.Count > 0) vrow.Blocks.Add(new cWallBlocks(GlobalVar.TrunkBlocks[0]));
                                    if (GlobalVar.AnchorBlocks.Count > 0) vrow.Blocks.Add(new cWallBlocks(GlobalVar.AnchorBlocks[0]));
                                }
                            }
                            else vrow.Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[0]));

                            // Drops the elevation by one row height, measured vertically, so this
                            // row sits directly under the one above.
                            vBlockHt -= (vrow.Blocks[0].Height_M * Math.Cos(_structure.Geometry.Tilt));
                            double vwt = 0;
                            for (J = 0; J < vrow.Blocks.Count; J++)
                            {
                                if (J == 0)   //first one is the face
                                {
                                    // The face steps out from the top block by one row's vertical
                                    // height times tan(Alpha - PI/2). That follows the same batter
                                    // used for the top row.
                                    vrow.Blocks[0].BlockOrigin = new System.Drawing.PointF(_Section.TheWalls[0].WallBlocks[0].Blocks[0].BlockOrigin.X - Convert.ToSingle(vrow.Blocks[0].Height_M * Math.Cos(_structure.Geometry.Tilt) * Math.Tan(_thewall.Geometry.Alpha - Math.PI / 2)), Convert.ToSingle(vBlockHt));
                                    vrow.Origin = vrow.Blocks[0].BlockOrigin;
                                    vrow.Height_M = vrow.Blocks[0].Height_M;
                                    vrow.Length = vrow.Blocks[0].Depth_M;
                                    // vwt sums weight per unit length as density × depth × height
                                    // for each unit in the row. It is used for the row's average
                                    // density.
                                    vwt = vrow.Blocks[0].Density_M * vrow.Blocks[J].Depth_M * vrow.Blocks[J].Height_M;
                                }
                                else
                                {
                                    // Each unit behind the face starts where the previous one
                                    // ends, at X plus its depth. It drops by depth × sin(Tilt), so
                                    // the row's base follows the tilted base line.
                                    vrow.Blocks[J].BlockOrigin = new PointF(Convert.ToSingle(vrow.Blocks[J - 1].BlockOrigin.X + vrow.Blocks[J - 1].Depth_M), Convert.ToSingle(vrow.Blocks[J - 1].BlockOrigin.Y - vrow.Blocks[J - 1].Depth_M * Math.Sin(_thewall.Geometry.Tilt)));
                                    vrow.Origin = vrow.Blocks[J].BlockOrigin;
                                    vrow.Height_M = vrow.Blocks[J].Height_M;
                                    vrow.Length += vrow.Blocks[J].Depth_M;
                                    vwt += vrow.Blocks[J].Density_M * vrow.Blocks[J].Depth_M * vrow.Blocks[J].Height_M;
                                }
                                //need to get the slope & intercept for the entire block, from the face block
                                if (GlobalVar.TrunkBlocks.Count > 0)
                                {
                                    vrow.Slope = GlobalVar.TrunkBlocks[0].Slope;
                                    vrow.Intercept_M = GlobalVar.TrunkBlocks[0].Intercept_M;
                                    // Interaction of Levelling Pad is 1XCrushed Stone Height
                                    vrow.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40)));
                                    vrow.StoneIntercept_M = GlobalVar.TrunkBlocks[0].StoneIntercept_M;
                                }
                                else
                                {
                                    vrow.Slope = GlobalVar.FaceBlocks[0].Slope;
                                    vrow.Intercept_M = GlobalVar.FaceBlocks[0].Intercept_M;
                                    // Interaction of Levelling Pad is 1XCrushed Stone Height
                                    vrow.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40)));
                                    vrow.StoneIntercept_M = GlobalVar.FaceBlocks[0].StoneIntercept_M;
                                }
                                vrow.Granular_V = vrow.Blocks[J].Granular_V;
                                // Averages density over the row's length and height. Face depth
                                // 0.6 at 22 plus trunk depth 0.6 at 20, with height 0.6, gives vwt
                                // = 15.12. Then 15.12 / 1.2 / 0.6 = 21. For vendors not designed
                                // by unit mass, the assignment after it replaces this with the
                                // current unit's Density_M.
                                vrow.Density_M = vwt / vrow.Length / vrow.Height_M;
                                vrow.CenterOfGravity_M = vrow.Blocks[J].CenterOfGravity_M;
                                vrow.Concrete_Vol = vrow.Blocks[J].Concrete_Vol;
                                if (GlobalVar.BlockVendor.DesignedByUnitMass) vrow.Concrete_Density = vrow.Blocks[J].Concrete_Density;
                                else vrow.Density_M = vrow.Blocks[J].Density_M;
                                vrow.Granular_M = vrow.Blocks[J].Granular_M;
                            }
                        }
                        else
                        {
                            // Repeats the row above's units and positions, then shifts and lowers
                            // them by one row below.
                            vrow.Blocks = Proc.CopyBlocks(_Section.TheWalls[I - 1].WallBlocks[I - 1].Blocks);
                            vrow.Length = 0;
                            vBlockHt -= (vrow.Blocks[0].Height_M * Math.Cos(_structure.Geometry.Tilt));
                            double vdx = 0, vwt = 0;
                            for (J = 0; J < vrow.Blocks.Count; J++)
                            {
                                // Units behind the face shift by the batter step. They drop by vdx
                                // × sin(Tilt), where vdx is the total depth of the units already
                                // placed in front of them.
                                if (J > 0)
                                    vrow.Blocks[J].BlockOrigin = new PointF(Convert.ToSingle(_Section.TheWalls[I - 1].WallBlocks[I - 1].Blocks[J].BlockOrigin.X - vrow.Blocks[0].Height_M * Math.Cos(_thewall.Geometry.Tilt) * Math.Tan(_thewall.Geometry.Alpha - Math.PI / 2)), Convert.ToSingle(vBlockHt - vdx * Math.Sin(_thewall.Geometry.Tilt)));
                                else if (I == NoBlks)  //last one, vertical line
                                    vrow.Blocks[J].BlockOrigin = new PointF(0, Convert.ToSingle(vBlockHt));
                                else vrow.Blocks[J].BlockOrigin = new PointF(Convert.ToSingle(_Section.TheWalls[I - 1].WallBlocks[I - 1].Blocks[J].BlockOrigin.X - vrow.Blocks[0].Height_M * Math.Cos(_thewall.Geometry.Tilt) * Math.Tan(_thewall.Geometry.Alpha - Math.PI / 2)), Convert.ToSingle(vBlockHt));
                                vrow.Origin = vrow.Blocks[J].BlockOrigin;
                                vrow.Height_M = vrow.Blocks[J].Height_M;
                                vdx += vrow.Blocks[J].Depth_M;
                                vrow.Granular_V = vrow.Blocks[J].Granular_V;
                                vwt += vrow.Blocks[J].Density_M * vrow.Blocks[J].Depth_M * vrow.Blocks[J].Height_M;
                                vrow.CenterOfGravity_M = vrow.Blocks[J].CenterOfGravity_M;
                                vrow.Concrete_Vol = vrow.Blocks[J].Concrete_Vol;
                                if (GlobalVar.BlockVendor.DesignedByUnitMass) vrow.Concrete_Density = vrow.Blocks[J].Concrete_Density;
                                else vrow.Density_M = vrow.Blocks[J].Density_M;

                                vrow.Granular_M = vrow.Blocks[J].Granular_M;

                                if (GlobalVar.TrunkBlocks.Count > 0)
                                {
                                    vrow.Slope = GlobalVar.TrunkBlocks[0].Slope;
                                    vrow.Intercept_M = GlobalVar.TrunkBlocks[0].Intercept_M;
                                    // Interaction of Levelling Pad is 1XCrushed Stone Height
                                    vrow.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40)));
                                    vrow.StoneIntercept_M = GlobalVar.TrunkBlocks[0].StoneIntercept_M;
                                }
                                else
                                {
                                    vrow.Slope = GlobalVar.FaceBlocks[0].Slope;
                                    vrow.Intercept_M = GlobalVar.FaceBlocks[0].Intercept_M;
                                    // Interaction of Levelling Pad is 1XCrushed Stone Height
                                    vrow.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40)));
                                    vrow.StoneIntercept_M = GlobalVar.FaceBlocks[0].StoneIntercept_M;
                                }
                            }
                            // Weighted density of the whole row, with vdx as its total depth. It
                            // also becomes the row's Length.
                            vrow.Density_M = vwt / vdx / vrow.Height_M;
                            vrow.Length = vdx;
                        }
                        vrow.vVendor = GlobalVar.AllVendors[Proc.FindVendor(GlobalVar.BlockVendor.CompanyName)];
                        vrow.Name = vrow.Blocks[0].Name;
                        vrow.LongName = vrow.Blocks[0].LongName;
                        vrow.MetricName = vrow.Blocks[0].MetricName;
                        // The row height is set to the face-unit height used to count rows,
                        // whatever the last unit in the loop reported. Slope and intercept are
                        // also taken from the face unit, overriding the values set inside the
                        // loop.
                        vrow.Height_M = vHighestBlocks;
                        vrow.Slope = vrow.Blocks[0].Slope;
                        vrow.Intercept_M = vrow.Blocks[0].Intercept_M;
                        // Interaction of Levelling Pad is 1XCrushed Stone Height
                        vrow.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40)));
                        vrow.StoneIntercept_M = vrow.Blocks[0].StoneIntercept_M;

                        _Section.TheWalls[I].WallBlocks.Add(vrow);
                        // Design height runs from the new bottom row's base up to the full wall
                        // height.
                        if (_Section.TheWalls[I].WallBlocks.Count > 1)
                            _Section.TheWalls[I].Geometry.DesignHt = _Section.TheWall.Geometry.Ht - _Section.TheWalls[I].WallBlocks[I].Origin.Y;
                        else _Section.TheWalls[0].Geometry.DesignHt = _Section.TheWalls[I].WallBlocks[I].Height_M;


                        #region   GravityStone
                        // For this vendor prefix, rows 4 and 8 with a single unit of the listed
                        // names get more units once the stage's design height passes each
                        // threshold. A false result from AddorReplaceUnits stops the whole layout
                        // at once.
                        if (GlobalVar.BlockVendor.CompanyName.Length > 11 && GlobalVar.BlockVendor.CompanyName.Substring(0, 12) == "GravityStone")
                        {
                            if (_Section.TheWalls[I].Geometry.DesignHt > Util.ft_mt(3))
                            {
                                // The replacement call runs once for every available unit of type
                                // "A". Units of other types are skipped.
                                foreach (cWallBlocks var in GlobalVar.BlocksAvailable)
                                {
                                    cWallBlocks vblk = var;
                                    if (vblk.Blktype.Substring(0, 1) == "A")
                                        if (vrow.Blocks[0].Name == "CR" && vrow.Blocks.Count == 1 && I == 4)
                                            Proc.AddorReplaceUnits(I, _Section.TheWalls, _Section);   //assumes they are in place and just replaces
                                        else if (vrow.Blocks[0].Name == "EG" && vrow.Blocks.Count == 1 && I == 4)
                                            if (!Proc.AddorReplaceUnits(I, _Section.TheWalls, _Section)) return;   //assumes they are in place and just replaces
                                }
                            }

                            if (_Section.TheWalls[I].Geometry.DesignHt > Util.ft_mt(4.5))
                            {
                                // This pass has no unit-type test, so the call runs once for every
                                // available unit.
                                foreach (cWallBlocks var in GlobalVar.BlocksAvailable)
                                {
                                    cWallBlocks vblk = var;
                                    if (vrow.Blocks[0].Name == "MNI" && vrow.Blocks.Count == 1 && I == 8)
                                        Proc.AddorReplaceUnits(I, _Section.TheWalls, _Section);   //assumes they are in place and just replaces
                                    else if (vrow.Blocks[0].Name == "EG" && vrow.Blocks.Count == 1 && I == 4)
                                        if (!Proc.AddorReplaceUnits(I, _Section.TheWalls, _Section)) return;   //assumes they are in place and just replaces
                                }
                            }
                        }
                        #endregion

                        // For this vendor prefix, a single-unit row 4 named "24" or "60" gets the
                        // next face unit in FaceBlocks once the design height passes the
                        // threshold. The swap happens only while a heavier entry remains.
                        if (GlobalVar.BlockVendor.CompanyName.Length > 4 && GlobalVar.BlockVendor.CompanyName.Substring(0, 5) == "ReCon")
                            if (_Section.TheWalls[I].Geometry.DesignHt > Util.ft_mt(5.33))
                                if ((vrow.Blocks[0].Name == "24" || vrow.Blocks[0].Name == "60") && vrow.Blocks.Count == 1 && I == 4)
                                {   //change to next weight wall unit
                                    if (_NoBlocks < GlobalVar.FaceBlocks.Count - 1)
                                    {
                                        _NoBlocks++;
                                        // The old origin is kept and reapplied, so the new unit
                                        // takes the same place. Length and Density_M change by the
                                        // difference between the removed unit and the added one.
                                        System.Drawing.PointF ochord = vrow.Origin;
                                        _Section.TheWalls[I].WallBlocks[I].Length -= _Section.TheWalls[I].WallBlocks[I].Blocks[0].Depth_M;
                                        _Section.TheWalls[I].WallBlocks[I].Density_M -= _Section.TheWalls[I].WallBlocks[I].Blocks[0].Density_M;

                                        _Section.TheWalls[I].WallBlocks[I].Blocks.Remove(_Section.TheWalls[I].WallBlocks[I].Blocks[0]);
                                        _Section.TheWalls[I].WallBlocks[I].Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[_NoBlocks]));

                                        _Section.TheWalls[I].WallBlocks[I].Length += _Section.TheWalls[I].WallBlocks[I].Blocks[0].Depth_M;
                                        _Section.TheWalls[I].WallBlocks[I].Density_M += _Section.TheWalls[I].WallBlocks[I].Blocks[0].Density_M;
                                        _Section.TheWalls[I].WallBlocks[I].Blocks[0].BlockOrigin = ochord;

                                        _Section.TheWalls[I].WallBlocks[I].CenterOfGravity_M = _Section.TheWalls[I].WallBlocks[I].Blocks[0].Concrete_CG.X;
                                    }
                                }

                        if (GlobalVar.BlockVendor.CompanyName.Length > 9 && GlobalVar.BlockVendor.CompanyName.Substring(0, 10).ToUpper() == "ULTRABLOCK")
                            if (_Section.TheWalls[I].Geometry.DesignHt > Util.ft_mt(7.4))
                                if ((vrow.Blocks[0].Name == "1X" || vrow.Blocks[0].Name == "1X") && vrow.Blocks.Count == 1 && I == 3)
                                {
                                    Proc.AddorReplaceUnits(I, _Section.TheWalls[I], "Full", _Section);
                                }

                    } //end if (_vcalc == TCalcMode.cmNewCalc)

                    // Refits the slope and intercept of every row in the newest stage from the
                    // catalogue entries. This runs in both calc modes.
                    J = _Section.TheWalls.Count - 1;
                    for (K = 0; K < (_Section.TheWalls[J].WallBlocks.Count); K++)
                    {
                        double ws = 0;
                        double dsdx = 0;
                        try
                        {
                            for (int l = 0; l < _Section.TheWalls[J].WallBlocks[K].Blocks.Count; l++)
                            {
                                int n = Proc.FindBlock(GlobalVar.BlockVendor.CompanyName, _Section.TheWalls[J].WallBlocks[K].Blocks[l].LongName, GlobalVar.BlocksAvailable);
                                if (n < 0) MessageBox.Show(_Section.TheWalls[J].WallBlocks[K].Blocks[l].LongName + " block not found");
                                _Section.TheWalls[J].WallBlocks[K].Blocks[l].Slope = GlobalVar.AllBlocksAvailable[n].Slope;
                                _Section.TheWalls[J].WallBlocks[K].Blocks[l].Intercept_M = GlobalVar.AllBlocksAvailable[n].Intercept_M;
                                // The row slope is atan of the mean tangent. Tangents 0.6 and 0.8
                                // average to 0.7, which gives about 35 degrees. The intercept is
                                // weighted by depth. Intercepts 10 and 20, each with depth 0.6 and
                                // length 1.2, give (6 + 12) / 1.2 = 15.
                                ws += Math.Tan(_Section.TheWalls[J].WallBlocks[K].Blocks[l].Slope);
                                dsdx += _Section.TheWalls[J].WallBlocks[K].Blocks[l].Intercept_M * _Section.TheWalls[J].WallBlocks[K].Blocks[l].Depth_M;
                            }

                            _Section.TheWalls[J].WallBlocks[K].Slope = Math.Atan(ws / _Section.TheWalls[J].WallBlocks[K].Blocks.Count);
                            _Section.TheWalls[J].WallBlocks[K].Intercept_M = dsdx / _Section.TheWalls[J].WallBlocks[K].Length;
                        }
                        catch { MessageBox.Show("error in getting curves"); }
                    }

                    // In recalc mode fewer stages may exist than the row count. This keeps the
                    // index inside TheWalls.
                    if (I < _Section.TheWalls.Count)
                    {
                        _Section.TheWalls[I].WallBlocks[I].Origin = _Section.TheWalls[I].WallBlocks[I].Blocks[0].BlockOrigin;
                        _Section.TheWalls[I].Geometry.DesignHt = _Section.TheWall.Geometry.Ht - _Section.TheWalls[I].WallBlocks[I].Origin.Y;
                        // The bottom row's heel is its origin lowered by Length × sin(Tilt).
                        // CalcGeometry works from that elevation before the soil blocks are added.
                        CalcGeometry(_Section.TheWalls[I].WallBlocks[I].Origin.Y - Math.Sin(_Section.TheWalls[I].Geometry.Tilt) * _Section.TheWalls[I].WallBlocks[I].Length);    //this will add the cover and set the top for the cover

                        if (I > 0)
                        {
                            Proc.AddSoilBlocks(_Section.TheWalls[I]);
                        }
                    }




                    // Runs Calculate and, while it fails, strengthens the bottom row and rebuilds
                    // geometry and soil blocks. There are at most 4 upgrades. Calculate is
                    // evaluated before the counter test, so a stage may be checked 5 times and
                    // kept as it is if the fifth check also fails.
                    J = 0;
                    if (_vcalc == TCalcMode.cmNewCalc && !NewLayout)
                        while (!Calculate(TCalcMode.cmNewCalc) && J < 4)
                        {
                            // For these vendor names the first available anchor unit triggers one
                            // replacement. A false result abandons the layout.
                            if (GlobalVar.BlockVendor.CompanyName.Length > 21 && GlobalVar.BlockVendor.CompanyName.Substring(0, 22) == "GravityStone Tradition" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (CAN)" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (RAP)" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge 0.33")
                            {
                                foreach (cWallBlocks var in GlobalVar.BlocksAvailable)
                                {
                                    cWallBlocks vblk = var;
                                    if (vblk.Blktype.Substring(0, 1) == "A")
                                    {
                                        if (!Proc.AddorReplaceUnits(I, _Section.TheWalls, _Section)) return;   //assumes they are in place and just replaces
                                        break;
                                    }
                                }
                            }
                            else if (GlobalVar.BlockVendor.CompanyName == "Ultrablock" || GlobalVar.BlockVendor.CompanyName == "TerraBlock")
                                Proc.AddorReplaceUnits(I, _Section.TheWalls[I], "Full", _Section);
                            else if (GlobalVar.BlockVendor.CompanyName == "NoFines")
                                Proc.AddorReplaceUnits(I, _Section.TheWalls[I], "No-Fines", _Section);
                            else
                            {
                                // Any other vendor swaps the face unit for the next entry in
                                // FaceBlocks and keeps its origin. At the last entry the same unit
                                // is removed and added again.
                                System.Drawing.PointF ochord = _Section.TheWalls[I].WallBlocks[I].Blocks[0].BlockOrigin;
                                if (_NoBlocks < GlobalVar.FaceBlocks.Count - 1)
                                {
                                    _NoBlocks++;
                                    _Section.TheWalls[I].WallBlocks[I].Length -= _Section.TheWalls[I].WallBlocks[I].Blocks[0].Depth_M;
                                    _Section.TheWalls[I].WallBlocks[I].Density_M -= _Section.TheWalls[I].WallBlocks[I].Blocks[0].Density_M;

                                    _Section.TheWalls[I].WallBlocks[I].Blocks.Remove(_Section.TheWalls[I].WallBlocks[I].Blocks[0]);
                                    _Section.TheWalls[I].WallBlocks[I].Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[_NoBlocks]));
                                    _Section.TheWalls[I].WallBlocks[I].Name = GlobalVar.FaceBlocks[_NoBlocks].Name;

                                    _Section.TheWalls[I].WallBlocks[I].Length += _Section.TheWalls[I].WallBlocks[I].Blocks[0].Depth_M;
                                    _Section.TheWalls[I].WallBlocks[I].Density_M += _Section.TheWalls[I].WallBlocks[I].Blocks[0].Density_M;
                                }
                                else
                                {
                                    _Section.TheWalls[I].WallBlocks[I].Length -= _Section.TheWalls[I].WallBlocks[I].Blocks[0].Depth_M;
                                    _Section.TheWalls[I].WallBlocks[I].Density_M -= _Section.TheWalls[I].WallBlocks[I].Blocks[0].Density_M;

                                    _Section.TheWalls[I].WallBlocks[I].Blocks.Remove(_Section.TheWalls[I].WallBlocks[I].Blocks[0]);
                                    _Section.TheWalls[I].WallBlocks[I].Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[_NoBlocks]));

                                    _Section.TheWalls[I].WallBlocks[I].Length += _Section.TheWalls[I].WallBlocks[I].Blocks[0].Depth_M;
                                    _Section.TheWalls[I].WallBlocks[I].Density_M += _Section.TheWalls[I].WallBlocks[I].Blocks[0].Density_M;
                                }
                                _Section.TheWalls[I].WallBlocks[I].Blocks[0].BlockOrigin = ochord;

                                // A single-unit row copies its properties from the new unit. A
                                // multi-unit row gets its centre of gravity placed at half its
                                // length.
                                if (_Section.TheWalls[I].WallBlocks[I].Blocks.Count == 1)
                                {
                                    _Section.TheWalls[I].WallBlocks[I].CopyBlock(_Section.TheWalls[I].WallBlocks[I].Blocks[0]);
                                }
                                else
                                {
                                    _Section.TheWalls[I].WallBlocks[I].CenterOfGravity_M = _Section.TheWalls[I].WallBlocks[I].Length / 2;
                                    _Section.TheWalls[I].WallBlocks[I].Origin = _Section.TheWalls[I].WallBlocks[I].Blocks[0].BlockOrigin;
                                }
                                if (GlobalVar.BlockVendor.DesignedByUnitMass)
                                {
                                    _Section.TheWalls[I].WallBlocks[I].Granular_V = _Section.TheWalls[I].WallBlocks[I].Blocks[0].Granular_V;
                                }
                            }
                            J++;
                            CalcGeometry(_Section.TheWalls[I].WallBlocks[I].Origin.Y - Math.Sin(_Section.TheWalls[I].Geometry.Tilt) * _Section.TheWalls[I].WallBlocks[I].Length);
                            Proc.AddSoilBlocks(_Section.TheWalls[I]);
                        }
                        else if (!NewLayout) Calculate(TCalcMode.cmReCalc);
                }

                #region Check for Ultrablock Triples
                if (GlobalVar.BlockVendor.CompanyName == "Ultrablock" || GlobalVar.BlockVendor.CompanyName == "TerraBlock")
                {
                    if (GlobalVar.TripleBlock)
                    {//look for triples
                        // Looks for stacked heavy units in every stage after the first. A
                        // Full+Double row under a row starting with Double, or a Triple row under
                        // a Triple row, is replaced with Full and Triple. The break ends the row
                        // scan, so each stage gets at most one replacement per pass.
                        for (I = 1; I < _Section.TheWalls.Count; I++)
                            for (J = 0; J < _Section.TheWalls[I].WallBlocks.Count; J++)
                                if (_Section.TheWalls[I].WallBlocks[J].Blocks.Count > 1)
                                {
                                    if (_Section.TheWalls[I].WallBlocks[J].Blocks[0].LongName == "Full" && _Section.TheWalls[I].WallBlocks[J].Blocks[1].LongName == "Double")
                                    {
                                        if (_Section.TheWalls[I].WallBlocks[J - 1].Blocks[0].LongName == "Double")
                                        {
                                            Proc.AddorReplaceUnits(J, _Section.TheWalls[I], "Full", "Triple", _Section);
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    if (_Section.TheWalls[I].WallBlocks[J].Blocks[0].LongName == "Triple" && _Section.TheWalls[I].WallBlocks[J - 1].Blocks[0].LongName == "Triple")
                                    {
                                        Proc.AddorReplaceUnits(J, _Section.TheWalls[I], "Full", "Triple", _Section);
                                        break;
                                    }

                                }
                    }
                    // For each Full+Double row in the last stage, CalcTripleOT(J-1) sets the
                    // overturning factor of stage J-1. That stage has the row just above as its
                    // base.
                    int topwall = _Section.TheWalls.Count - 1;
                    for (J = 0; J < (_Section.TheWalls[topwall].WallBlocks.Count); J++)
                    {
                        if (_Section.TheWalls[topwall].WallBlocks[J].Blocks.Count > 1)
                        {
                            if (_Section.TheWalls[topwall].WallBlocks[J].Blocks[0].LongName == "Full" && _Section.TheWalls[topwall].WallBlocks[J].Blocks[1].LongName == "Double")
                            {
                                _Section.TheWalls[J - 1].OFoS.UltraBlock_Overturning = CalcTripleOT(J - 1);
                            }
                        }
                    }
                }
                #endregion
            }   //if no block selected
            #endregion  "Regular Loop
        }

        /// <summary>
        /// Wires both earth-pressure objects to the current structure before a calculation. The
        /// internal side is wired only when GlobalVar.Gravity is false, and the constructor above
        /// sets it true. SetupSeismic runs only when seismic is on.
        /// </summary>
        public virtual void CalcInitialize()
        {
            //add the External Earth Pressure
            _structure.ExternalEP._structure = _structure;

            //only reatining needs to set the internal side Earth Pressure
            if (!GlobalVar.Gravity) _structure.InternalEP._structure = _structure;

            if (_structure.Seismic.SeismicOn)
                SetupSeismic();
        }
    }   //cGravityDesign
}   //namespace

/*
 * Lays out a gravity wall as a list of stages in _Section.TheWalls. Stage 0 holds the first row,
 * built from a cap or face block. Under cmNewCalc each later stage copies the previous stage's
 * rows and adds one new row, and Calculate runs on every stage. The row count comes from the wall
 * height, the first available block typed F, the cap block heights and CapOffset. New rows that
 * fail the MinL_H ratio or a Calculate check are deepened through face-block swaps or
 * Proc.AddorReplaceUnits, with rules that depend on the vendor name. Finally the last stage's
 * rows, soil blocks and results are copied into _Section.TheWall, together with minimum safety
 * factors.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using MyUtilities;

namespace Analysis
{
    public partial class cGravityDesign : cWallDesign
    {
        /// <summary>
        /// Build the initial wall using a single cross section, for gravity walls
        /// </summary>
        /// <param name="_vcalc"><see cref="TCalcMode"/>(enum) cmNewCalc or cmReCalc</param>
        public override void Layout(TCalcMode _vcalc)
        {
            // b holds the height left over when the taller cap is stacked up to the wall height. i
            // is the index of the chosen cap block and stays 0 unless the branch that handles two
            // or more caps sets it.
            double b = 0.0;
            int i = 0;

            // A recalculation, or a section with no stage list, starts by calling ReBuildWall on
            // _Section.TheWall before any sizing is done.
            if (_vcalc == TCalcMode.cmReCalc || _Section.TheWalls == null)
            {
                ReBuildWall(_Section.TheWall);
            }

            double h = 0.0f;
            // h is the height of the first available block whose Blktype starts with F. The loop
            // stops at that match, so any later F blocks are ignored.
            foreach (cBlockRec br in GlobalVar.BlocksAvailable)
            {
                if (br.Blktype.Substring(0, 1) == "F")
                {
                    h = br.Height_M;
                    break;
                }
            }
            
            // If no such block exists, or its height is 0, nothing is built or calculated and the
            // method returns after the message.
            if (h == 0)
            {
                MessageBox.Show("No Wall Block Selected");
                return;
            }
            
            // Rows is the number of rows added after the first row. BigCap is set only in the
            // first vendor branch. A leftover height above CapOffset is what adds an extra row.
            float Rows = 0;
            bool BigCap = false;
            double CapOffset = _structure.Geometry.CapOffset;
            int allow = 0;
            int noallow = 0;
            // For the two vendor names tested here, the cap used for counting is CapBlocks[0].
            // Convert.ToInt32 rounds to the nearest integer, with ties going to even. Example: Ht
            // 3.0, cap 0.3 and h 0.6 give 2.7/0.6 = 4.5, which rounds to 4 rows and leaves 3.0 −
            // 2.7 = 0.3. With CapOffset 0.2 that leftover exceeds the offset, so BigCap stays
            // false.
            if (GlobalVar.BlockVendor.CompanyName == "Ultrablock" || GlobalVar.BlockVendor.CompanyName == "TerraBlock")
            {
                if (GlobalVar.CapBlocks.Count > 0)
                {
                    Rows = Convert.ToInt32((_structure.Geometry.Ht - GlobalVar.CapBlocks[0].Height_M) / h);
                    if (_structure.Geometry.Ht - (h * Rows + GlobalVar.CapBlocks[0].Height_M) > CapOffset) { BigCap = false; } else { BigCap = true; }
                }
                else
                {
                    // Without caps, a face block takes the cap's place in the count. A leftover
                    // above CapOffset adds a row and sets BigCap.
                    Rows = Convert.ToInt32((_structure.Geometry.Ht - GlobalVar.FaceBlocks[0].Height_M) / h);
                    if (_structure.Geometry.Ht - (Rows * h + GlobalVar.FaceBlocks[0].Height_M) > CapOffset)
                    {
                        Rows++;
                        BigCap = true;
                    }
                }
            }
            else
            {
                // With two or more caps, allow is the index of the taller of the first two (the
                // second one on a tie), and noallow is the other.
                if (GlobalVar.CapBlocks.Count > 1)
                {
                    if (GlobalVar.CapBlocks[0].Height_M > GlobalVar.CapBlocks[1].Height_M)
                    {
                        allow = 0;
                        noallow = 1;
                    }
                    else
                    {
                        allow = 1;
                        noallow = 0;
                    }
                    // b is the wall height modulo the taller cap's height: Ht 3.1 with a 0.3 cap
                    // gives Truncate(10.33) = 10 and b ≈ 0.1. A remainder of at least CapOffset
                    // selects the shorter cap, otherwise the taller one. In both cases a leftover
                    // above CapOffset after rounding adds a row, and i records which cap the first
                    // row uses.
                    b = _structure.Geometry.Ht - Math.Truncate(_structure.Geometry.Ht / GlobalVar.CapBlocks[allow].Height_M) * GlobalVar.CapBlocks[allow].Height_M;
                    if (b >= CapOffset)
                    {
                        Rows = Convert.ToInt32((_structure.Geometry.Ht - GlobalVar.CapBlocks[noallow].Height_M) / h);
                        if (_structure.Geometry.Ht - (Rows * h + GlobalVar.CapBlocks[noallow].Height_M) > CapOffset) Rows++;
                        i = noallow;
                    }
                    else
                    {
                        Rows = Convert.ToInt32((_structure.Geometry.Ht - GlobalVar.CapBlocks[allow].Height_M) / h);
                        if (_structure.Geometry.Ht - (Rows * h + GlobalVar.CapBlocks[allow].Height_M) > CapOffset) Rows++;
                        i = allow;
                    }
                }
                else if (GlobalVar.CapBlocks.Count > 0)
                {
                    // With exactly one cap, CapBlocks[0] fills the cap's place in the count; with
                    // none, FaceBlocks[0] does.
                    Rows = Convert.ToInt32((_structure.Geometry.Ht - GlobalVar.CapBlocks[0].Height_M) / h);
                    if (_structure.Geometry.Ht - (Rows * h + GlobalVar.CapBlocks[0].Height_M) > CapOffset) Rows++;
                }
                else
                {
                    Rows = Convert.ToInt32((_structure.Geometry.Ht - GlobalVar.FaceBlocks[0].Height_M) / h);
                    if (_structure.Geometry.Ht - (Rows * h + GlobalVar.FaceBlocks[0].Height_M) > CapOffset) Rows++;
                }
            }

            // by is the Y of the first row's origin, equal to Rows·h·cos(Tilt). Each added row
            // lowers it by that row's height times cos(Tilt), so if every row is h tall it reaches
            // 0 at the last row.
            float by = (float)(Rows * h * Math.Cos(_structure.Geometry.Tilt));
            
            //===========================
            // Create a base
            //===========================
            if (_vcalc == TCalcMode.cmNewCalc)
            {
                // The first row's template is CapBlocks[i], or FaceBlocks[i] when there are no
                // caps; i is 0 in that case.
                cRow br = null;
                if (GlobalVar.CapBlocks.Count > 0)
                    br = new cRow(GlobalVar.CapBlocks[i]);
                else
                    br = new cRow(GlobalVar.FaceBlocks[i]);
                br.Blocks = new List<cBlockRec>();
                if (GlobalVar.BlockVendor.CompanyName == "Ultrablock" || GlobalVar.BlockVendor.CompanyName == "TerraBlock")
                {
                    if (BigCap) //  Add Blocks + Caps
                    {
                        if (GlobalVar.CapBlocks.Count > 0)
                        {
                            if ((_structure.Geometry.Ht - (Rows * h + GlobalVar.CapBlocks[0].Height_M)) < (GlobalVar.CapBlocks[0].Height_M / 2.0))
                                br.Blocks.Add(new cWallBlocks(GlobalVar.CapBlocks[0]));
                            else
                                br.Blocks.Add(new cWallBlocks(GlobalVar.CapBlocks[0]));
                        }
                        else
                            br.Blocks.Add(new cWallBlocks(GlobalVar.CapBlocks[0]));
                    }
                    else
                    {
                        br.Blocks.Add(new cWallBlocks(GlobalVar.CapBlocks[0]));
                    }
                }
                else
                {
                    // Other vendors put the chosen cap CapBlocks[i] into the first row, or
                    // FaceBlocks[0] when there are no caps.
                    if (GlobalVar.CapBlocks.Count > 0)
                        br.Blocks.Add(new cWallBlocks(GlobalVar.CapBlocks[i]));
                    else
                        br.Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[0]));
                }

                // The first block sits at height by, shifted horizontally by by·tan(Alpha − π/2)
                // plus BaseBlockOffset. The row origin takes the same point.
                br.Blocks[0].BlockOrigin = new PointF(Convert.ToSingle((by * Math.Tan(_thewall.Geometry.Alpha - Math.PI / 2) + _structure.Geometry.BaseBlockOffset)), (float)by);
                br.Origin = new PointF(Convert.ToSingle(by * Math.Tan(_thewall.Geometry.Alpha - Math.PI / 2) + _structure.Geometry.BaseBlockOffset), by);
                br.Slope = br.Blocks[0].Slope;
                br.Intercept_M = br.Blocks[0].Intercept_M;
                // StoneSlope is atan(LevelingPadInteraction · tan(Util.Radians(40))). Every row
                // built below sets it the same way.
                br.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40)));
                br.StoneIntercept_M = br.Blocks[0].StoneIntercept_M;

                // DesignedByUnitMass decides whether the concrete density or the block density is
                // carried into the row. The same switch appears again for every added row.
                if (GlobalVar.BlockVendor.DesignedByUnitMass)
                    br.Concrete_Density = br.Blocks[0].Concrete_Density;
                else
                    br.Density_M = br.Blocks[0].Density_M;
                br.Granular_M = br.Blocks[0].Granular_M;

                // Stage 0 is created from the current structure and receives the single first row.
                // The vendor lookup and CopyBlock then put the block's data onto that row.
                _Section.TheWalls.Add(new cWallStructure(_Section, _structure, _structure.Geometry));
                _Section.TheWalls[0].WallBlocks.Add(br);
                _Section.TheWalls[0].WallBlocks[0].Blocks[0].vVendor = GlobalVar.AllVendors[Proc.FindVendor(GlobalVar.BlockVendor.CompanyName)];
                _Section.TheWalls[0].WallBlocks[0].CopyBlock(br.Blocks[0]); // Copy block to the structure
            }

            // These copies also run on recalculation, so stage 0 starts from the current inputs of
            // _Section.TheWall before it becomes _structure.
            _Section.TheWalls[0].Geometry.Copy(_Section.TheWall.Geometry);
            _Section.TheWalls[0].InternalSoil.Copy(_Section.TheWall.InternalSoil);
            _Section.TheWalls[0].ExternalSoil.Copy(_Section.TheWall.ExternalSoil);
            _Section.TheWalls[0].FoundationSoil.Copy(_Section.TheWall.FoundationSoil);
            _Section.TheWalls[0].Seismic.Copy(_Section.TheWall.Seismic);
            _Section.TheWalls[0].LevelingPad = GlobalVar.LevelingPad;
            _structure = _Section.TheWalls[0];

            // For stage 0, DesignHt is Ht minus the first row's origin Y when the stage already
            // has several rows; otherwise it is the single row's height.
            if (_Section.TheWalls[0].WallBlocks.Count > 1)
                _Section.TheWalls[0].Geometry.DesignHt = _structure.Geometry.Ht - _Section.TheWalls[0].WallBlocks[0].Origin.Y;
            else
                _Section.TheWalls[0].Geometry.DesignHt = _Section.TheWalls[0].WallBlocks[0].Height_M;

            // Soil blocks are added first so that Calculate sees them. The result of this first
            // Calculate is not checked.
            Proc.AddSoilBlocks(_Section.TheWalls[0]);

            Calculate(_vcalc);
            //-----------
            // Add more units if needed
            //-----------
            int q = 0;
            // q, declared just above, indexes the face block used for swaps. It persists across
            // all stages and only goes up, so it advances at most FaceBlocks.Count − 1 times in
            // the whole layout. Under cmNewCalc, stage j ends with j + 1 rows, so its newest row
            // is WallBlocks[j].
            for (int j = 1; j <= Rows; j++)
            {
                int w = 0;

                if (_vcalc == TCalcMode.cmNewCalc)
                {
                    // The new stage starts as a copy of the previous stage's rows, and the row
                    // built below is appended to it.
                    _Section.TheWalls.Add(new cWallStructure(_Section, _structure, _structure.Geometry));
                    _Section.TheWalls[j].WallBlocks = Proc.CopyRows(_Section.TheWalls[j - 1].WallBlocks);

                    cRow wr = new cRow(GlobalVar.FaceBlocks[0]);
                    wr.Blocks = new List<cBlockRec>();
                    // The first added row picks its blocks from BlkVendor. The four listed names
                    // get one face block. Names with the 22-character prefix also get trunk and
                    // anchor blocks when those lists are non-empty, unless a Core block is found
                    // at an index above 0. Any other name gets one face block.
                    if (j == 1)
                    {
                        if (_thewall.BlkVendor == "GravityStone Edge" || _thewall.BlkVendor == "GravityStone Edge (CAN)"
                            || _thewall.BlkVendor == "GravityStone Edge (RAP)" || _thewall.BlkVendor == "GravityStone Edge 0.33")
                        {
                            wr.Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[0]));
                        }
                        else if (_thewall.BlkVendor.Length > 21 && _thewall.BlkVendor.Substring(0, 22) == "GravityStone Tradition")   //Add a Core block, and a trunk block if needed
                        {
                            if (Proc.FindBlock(GlobalVar.BlockVendor.CompanyName, "Core", GlobalVar.BlocksAvailable) > 0)
                                wr.Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[0]));
                            else // Editing for Core and Trunk blocks
                            {
                                wr.Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[0]));
                                if (GlobalVar.TrunkBlocks.Count > 0)
                                    wr.Blocks.Add(new cWallBlocks(GlobalVar.TrunkBlocks[0]));
                                if (GlobalVar.AnchorBlocks.Count > 0)
                                    wr.Blocks.Add(new cWallBlocks(GlobalVar.AnchorBlocks[0]));
                            }
                        }
                        else  // Other block type - just clone the face block
                        {
                            wr.Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[0]));
                        }

                        by -= (float)(wr.Blocks[0].Height_M * Math.Cos(_structure.Geometry.Tilt));

                        double ff = 0;
                        // Blocks in a row are laid front to back. The first block is set back from
                        // stage 0's first block by one row height times cos(Tilt)·tan(Alpha −
                        // π/2). Each following block starts at the previous block's X plus its
                        // depth and sits lower by depth·sin(Tilt). Length adds up the depths and
                        // ff the density·depth·height products.
                        for (int k = 0; k < wr.Blocks.Count; k++)
                        {
                            if (k == 0)
                            {
                                wr.Blocks[0].BlockOrigin = new PointF(_Section.TheWalls[0].WallBlocks[0].Blocks[0].BlockOrigin.X
                                    - Convert.ToSingle(wr.Blocks[0].Height_M * Math.Cos(_structure.Geometry.Tilt) * Math.Tan(_thewall.Geometry.Alpha - Math.PI / 2)),
                                    by);
                                wr.Origin = wr.Blocks[0].BlockOrigin;
                                wr.Height_M = wr.Blocks[0].Height_M;
                                wr.Length = wr.Blocks[0].Depth_M;
                                ff = wr.Blocks[0].Density_M * wr.Blocks[k].Depth_M * wr.Blocks[k].Height_M;
                            }
                            else
                            {
                                wr.Blocks[k].BlockOrigin = new PointF((float)(wr.Blocks[k - 1].BlockOrigin.X + wr.Blocks[k - 1].Depth_M),
                                    (float)(wr.Blocks[k - 1].BlockOrigin.Y - wr.Blocks[k - 1].Depth_M * Math.Sin(_thewall.Geometry.Tilt)));
                                wr.Origin = wr.Blocks[k].BlockOrigin;
                                wr.Height_M = wr.Blocks[k].Height_M;
                                wr.Length += wr.Blocks[k].Depth_M;
                                ff += wr.Blocks[k].Density_M * wr.Blocks[k].Depth_M * wr.Blocks[k].Height_M;
                            }
                            if (GlobalVar.TrunkBlocks.Count > 0)
                            {
                                wr.Slope = GlobalVar.TrunkBlocks[0].Slope;
                                wr.Intercept_M = GlobalVar.TrunkBlocks[0].Intercept_M;
                                wr.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40)));
                                wr.StoneIntercept_M = GlobalVar.TrunkBlocks[0].StoneIntercept_M;
                            }
                            else
                            {
                                wr.Slope = GlobalVar.FaceBlocks[0].Slope;
                                wr.Intercept_M = GlobalVar.FaceBlocks[0].Intercept_M;
                                wr.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40)));
                                wr.StoneIntercept_M = GlobalVar.FaceBlocks[0].StoneIntercept_M;
                            }
                            wr.Granular_V = wr.Blocks[k].Granular_V;
                            // Density_M is the area-weighted density ff/(Length·Height_M).
                            // Example: blocks of depth 0.5 and 1.0, height 0.6 and densities 20
                            // and 10 give 12/0.9 ≈ 13.3. When DesignedByUnitMass is false, the
                            // lines below replace it with the current block's own density.
                            wr.Density_M = ff / (wr.Length * wr.Height_M);
                            wr.CenterOfGravity_M = wr.Blocks[k].CenterOfGravity_M;
                            wr.Concrete_Vol = wr.Blocks[k].Concrete_Vol;

                            if (GlobalVar.BlockVendor.DesignedByUnitMass)
                                wr.Concrete_Density = wr.Blocks[k].Concrete_Density;
                            else
                                wr.Density_M = wr.Blocks[k].Density_M;
                            wr.Granular_M = wr.Blocks[k].Granular_M;
                        }
                    }
                    else 
                    {
                        // Later rows repeat the blocks of the row directly above, taken from the
                        // previous stage's newest row.
                        wr.Blocks = Proc.CopyBlocks(_Section.TheWalls[j - 1].WallBlocks[j - 1].Blocks);
                        wr.Length = 0;

                        by -= (float)(wr.Blocks[0].Height_M * Math.Cos(_structure.Geometry.Tilt));
                        double ff = 0;
                        double fi = 0;
                        for (int k = 0; k < wr.Blocks.Count; k++)
                        {
                            // Each block is set back from its counterpart in the row above by one
                            // row height times cos(Tilt)·tan(Alpha − π/2). Blocks after the first
                            // also drop by fi·sin(Tilt), where fi is the depth of the blocks
                            // before them. On the last stage the first block is pinned to X 0 at
                            // by.
                            if (k > 0)
                                wr.Blocks[k].BlockOrigin = new PointF(_Section.TheWalls[j - 1].WallBlocks[j - 1].Blocks[k].BlockOrigin.X
                                    - Convert.ToSingle(wr.Blocks[0].Height_M * Math.Cos(_thewall.Geometry.Tilt) * Math.Tan(_thewall.Geometry.Alpha - Math.PI / 2)),
                                    (float)(by - fi * Math.Sin(_thewall.Geometry.Tilt)));
                            else if (j == Rows)
                                wr.Blocks[k].BlockOrigin = new PointF(0, by);
                            else
                                wr.Blocks[k].BlockOrigin = new PointF(_Section.TheWalls[j - 1].WallBlocks[j - 1].Blocks[k].BlockOrigin.X
                                    - Convert.ToSingle(wr.Blocks[0].Height_M * Math.Cos(_thewall.Geometry.Tilt) * Math.Tan(_thewall.Geometry.Alpha - Math.PI / 2)), by);
                            wr.Origin = wr.Blocks[k].BlockOrigin;
                            wr.Height_M = wr.Blocks[k].Height_M;
                            fi += wr.Blocks[k].Depth_M;
                            wr.Granular_V = wr.Blocks[k].Granular_V;
                            ff += wr.Blocks[k].Density_M * wr.Blocks[k].Depth_M * wr.Blocks[k].Height_M;
                            wr.CenterOfGravity_M = wr.Blocks[k].CenterOfGravity_M;
                            wr.Concrete_Vol = wr.Blocks[k].Concrete_Vol;
                            
                            if (GlobalVar.BlockVendor.DesignedByUnitMass)
                                wr.Concrete_Density = wr.Blocks[k].Concrete_Density;
                            else
                                wr.Density_M = wr.Blocks[k].Density_M;
                            wr.Granular_M = wr.Blocks[k].Granular_M;

                            if (GlobalVar.TrunkBlocks.Count > 0)
                            {
                                wr.Slope = GlobalVar.TrunkBlocks[0].Slope;
                                wr.Intercept_M = GlobalVar.TrunkBlocks[0].Intercept_M;
                                wr.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40)));
                                wr.StoneIntercept_M = GlobalVar.TrunkBlocks[0].StoneIntercept_M;
                            }
                            else
                            {
                                wr.Slope = GlobalVar.FaceBlocks[0].Slope;
                                wr.Intercept_M = GlobalVar.FaceBlocks[0].Intercept_M;
                                wr.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40)));
                                wr.StoneIntercept_M = GlobalVar.FaceBlocks[0].StoneIntercept_M;
                            }
                        }
                        // This is the area-weighted density over the whole row, using the last
                        // block's height; Length becomes the summed depth fi.
                        wr.Density_M = ff / (fi * wr.Height_M);
                        wr.Length = fi;
                    }
                    // The row's name and curve values are reset from its first block here,
                    // overriding the values set in the block loop, and Height_M is forced to h.
                    wr.vVendor = GlobalVar.AllVendors[Proc.FindVendor(GlobalVar.BlockVendor.CompanyName)];
                    wr.Name = wr.Blocks[0].Name;
                    wr.LongName = wr.Blocks[0].LongName;
                    wr.MetricName = wr.Blocks[0].MetricName;
                    wr.Height_M = h;
                    wr.Slope = wr.Blocks[0].Slope;
                    wr.Intercept_M = wr.Blocks[0].Intercept_M;
                    wr.StoneSlope = Math.Atan(GlobalVar.Preferences.LevelingPadInteraction * Math.Tan(Util.Radians(40)));
                    wr.StoneIntercept_M = wr.Blocks[0].StoneIntercept_M;
                    
                    // After this append, the new row is WallBlocks[j] of stage j, the index that
                    // all the swap code below relies on.
                    _Section.TheWalls[j].WallBlocks.Add(wr);
                    
                    // For vendors matching this 12-character prefix, units are added only when
                    // some available block type starts with A.
                    if (GlobalVar.BlockVendor.CompanyName.Length > 11 && GlobalVar.BlockVendor.CompanyName.Substring(0, 12) == "GravityStone")
                    {
                        bool w1r = false;
                        foreach (cWallBlocks wb in GlobalVar.BlocksAvailable)
                        {
                            cBlockRec dd = wb;
                            if (dd.Blktype.Substring(0, 1) == "A")
                            { w1r = true; break; }
                        }
                        try
                        {
                            if (w1r)
                            {
                                // The ratio is the row's depth over the height including this row.
                                // Example: Length 1.2, DesignHt 2.4 and row height 0.6 give
                                // 1.2/3.0 = 0.4, which falls short when MinL_H is 0.5. Units are
                                // then added only at stage 4 for single-block rows named CR or EG.
                                // Because the call sits inside the catalogue loop, it runs once
                                // for each matching A block.
                                if (wr.Length / (_structure.Geometry.DesignHt + wr.Height_M) < GlobalVar.Preferences.MinL_H)
                                {
                                    foreach (cWallBlocks wb in GlobalVar.BlocksAvailable)
                                    {
                                        cBlockRec dd = wb;
                                        if (dd.Blktype.Substring(0, 1) == "A")
                                            if ((wr.Blocks[0].Name == "CR") && (wr.Blocks.Count == 1) && (j == 4))
                                                Proc.AddorReplaceUnits(j, _Section.TheWalls, _Section);
                                            else if ((wr.Blocks[0].Name == "EG") && (wr.Blocks.Count == 1) && (j == 4))
                                                Proc.AddorReplaceUnits(j, _Section.TheWalls, _Section);
                                        
                                    }
                                }
                                // Walls taller than Util.ft_mt(4.5) also get units at stage 8 for
                                // a single MNI row, or at stage 4 for a single EG row, whatever
                                // the ratio.
                                if (_structure.Geometry.Ht > Util.ft_mt(4.5))
                                {
                                    foreach (cWallBlocks wb in GlobalVar.BlocksAvailable)
                                    {
                                        cBlockRec dd = wb;
                                        if ((wr.Blocks[0].Name == "MNI") && (wr.Blocks.Count == 1) && (j == 8))
                                            Proc.AddorReplaceUnits(j, _Section.TheWalls, _Section);
                                        else if ((wr.Blocks[0].Name == "EG") && (wr.Blocks.Count == 1) && (j == 4))
                                            Proc.AddorReplaceUnits(j, _Section.TheWalls, _Section);
                                    }
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            // An exception from any of these calls is reported, and the layout
                            // carries on with the next step.
                            MessageBox.Show("Error, can't find modular sections: " + exc.ToString());
                        }
                    }
                    else if (GlobalVar.BlockVendor.CompanyName.Length > 4 && GlobalVar.BlockVendor.CompanyName.Substring(0, 5).ToUpper() == "RECON")
                    {
                        if (wr.Length / (_structure.Geometry.DesignHt + wr.Height_M) < GlobalVar.Preferences.MinL_H)
                        {
                            if (q < GlobalVar.FaceBlocks.Count - 1)
                            {
                                q++;
                                PointF Origin = wr.Origin;
                                // In a one-block row, the removed block is Blocks[0] and the
                                // appended block becomes the new Blocks[0]. Length and Density_M
                                // therefore trade the old block's depth and density for the new
                                // one's, and the saved origin is put back.
                                _Section.TheWalls[j].WallBlocks[j].Length -= _Section.TheWalls[j].WallBlocks[j].Blocks[0].Depth_M;
                                _Section.TheWalls[j].WallBlocks[j].Density_M -= _Section.TheWalls[j].WallBlocks[j].Blocks[0].Density_M;
                                _Section.TheWalls[j].WallBlocks[j].Blocks.Remove(_Section.TheWalls[j].WallBlocks[j].Blocks[0]);
                                _Section.TheWalls[j].WallBlocks[j].Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[q]));

                                _Section.TheWalls[j].WallBlocks[j].Length += _Section.TheWalls[j].WallBlocks[j].Blocks[0].Depth_M;
                                _Section.TheWalls[j].WallBlocks[j].Density_M += _Section.TheWalls[j].WallBlocks[j].Blocks[0].Density_M;

                                _Section.TheWalls[j].WallBlocks[j].Blocks[0].BlockOrigin = Origin;
                                _Section.TheWalls[j].WallBlocks[j].CenterOfGravity_M = _Section.TheWalls[j].WallBlocks[j].Blocks[0].Concrete_CG.X;
                            }
                        }
                    }
                    else if (GlobalVar.BlockVendor.CompanyName.Length > 4 && GlobalVar.BlockVendor.CompanyName.Substring(0, 5).ToUpper() == "ULTRA"
                        || GlobalVar.BlockVendor.CompanyName.Length > 9 && GlobalVar.BlockVendor.CompanyName.Substring(0, 10).ToUpper() == "TERRABLOCK")
                        
                    {
                        // For these two prefixes, walls above Util.ft_mt(7.4) get a Full unit
                        // added when stage 3's new row is a single 1X block.
                        if (_structure.Geometry.Ht > Util.ft_mt(7.4))
                        {
                            if (((wr.Blocks[0].Name == "1X") || (wr.Blocks[0].Name == "1X")) && (wr.Blocks.Count == 1) && (j == 3))
                            {
                                Proc.AddorReplaceUnits(j, _Section.TheWalls[j], "Full", _Section);
                            }
                        }
                    }
                    else
                    {
                        // Other vendors swap in the next face block when the ratio falls short.
                        // Once q reaches the last face block, the same block is removed and added
                        // again instead.
                        if (wr.Length / (_structure.Geometry.DesignHt + wr.Height_M) < GlobalVar.Preferences.MinL_H)
                        {
                            PointF Origin = _Section.TheWalls[j].WallBlocks[j].Blocks[0].BlockOrigin;

                            if (q < GlobalVar.FaceBlocks.Count - 1)
                            {
                                q++;
                                _Section.TheWalls[j].WallBlocks[j].Length -= _Section.TheWalls[j].WallBlocks[j].Blocks[0].Depth_M;
                                _Section.TheWalls[j].WallBlocks[j].Density_M -= _Section.TheWalls[j].WallBlocks[j].Blocks[0].Density_M;
                                _Section.TheWalls[j].WallBlocks[j].Blocks.Remove(_Section.TheWalls[j].WallBlocks[j].Blocks[0]);
                                _Section.TheWalls[j].WallBlocks[j].Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[q]));
                                _Section.TheWalls[j].WallBlocks[j].Name = GlobalVar.FaceBlocks[q].Name;

                                _Section.TheWalls[j].WallBlocks[j].Length += _Section.TheWalls[j].WallBlocks[j].Blocks[0].Depth_M;
                                _Section.TheWalls[j].WallBlocks[j].Density_M += _Section.TheWalls[j].WallBlocks[j].Blocks[0].Density_M;
                            }
                            else
                            {
                                _Section.TheWalls[j].WallBlocks[j].Length -= _Section.TheWalls[j].WallBlocks[j].Blocks[0].Depth_M;
                                _Section.TheWalls[j].WallBlocks[j].Density_M -= _Section.TheWalls[j].WallBlocks[j].Blocks[0].Density_M;
                                _Section.TheWalls[j].WallBlocks[j].Blocks.Remove(_Section.TheWalls[j].WallBlocks[j].Blocks[0]);
                                _Section.TheWalls[j].WallBlocks[j].Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[q]));

                                _Section.TheWalls[j].WallBlocks[j].Length += _Section.TheWalls[j].WallBlocks[j].Blocks[0].Depth_M;
                                _Section.TheWalls[j].WallBlocks[j].Density_M += _Section.TheWalls[j].WallBlocks[j].Blocks[0].Density_M;
                            }
                            _Section.TheWalls[j].WallBlocks[j].Blocks[0].BlockOrigin = Origin;
                            // A single-block row takes all its data from the new block through
                            // CopyBlock. A multi-block row only has its centre of gravity reset to
                            // half its Length and its origin set to the first block's origin.
                            if (_Section.TheWalls[j].WallBlocks[j].Blocks.Count == 1)
                            {
                                _Section.TheWalls[j].WallBlocks[j].CopyBlock(_Section.TheWalls[j].WallBlocks[j].Blocks[0]);
                            }
                            else
                            {
                                _Section.TheWalls[j].WallBlocks[j].CenterOfGravity_M = _Section.TheWalls[j].WallBlocks[j].Length / 2;
                                _Section.TheWalls[j].WallBlocks[j].Origin = _Section.TheWalls[j].WallBlocks[j].Blocks[0].BlockOrigin;
                            }
                            if (GlobalVar.BlockVendor.DesignedByUnitMass)
                            {
                                _Section.TheWalls[j].WallBlocks[j].Granular_V = _Section.TheWalls[j].WallBlocks[j].Blocks[0].Granular_V;
                            }
                        }
                    }
                }// End new Calc

                // The current stage is aligned with the previous one through Copy and
                // Geometry.Copy, and then becomes _structure.
                if (j < _Section.TheWalls.Count)
                {
                    _Section.TheWalls[j].Copy(_Section.TheWalls[j - 1]);
                    _Section.TheWalls[j].Geometry.Copy(_Section.TheWalls[j - 1].Geometry);
                    _structure = _Section.TheWalls[j];
                }

                // For each row of the last stage, Slope becomes atan of the mean of tan(block
                // slope), and Intercept_M becomes the depth-weighted sum of block intercepts
                // divided by Length. Example: intercepts 10 and 20 at depths 0.5 and 1.0 with
                // Length 1.5 give (5 + 20)/1.5 ≈ 16.7.
                int ih = _Section.TheWalls.Count - 1;
                for (int k = 0; k < _Section.TheWalls[ih].WallBlocks.Count; k++)
                {
                    double sl = 0, count = 0;
                    try
                    {
                        for (int l = 0; l < _Section.TheWalls[ih].WallBlocks[k].Blocks.Count; l++)
                        {
                            // Blocks are looked up by LongName. When GlobalVar.SoftwareVendor
                            // matches the tested name, a missing Top Block falls back to Top Cap.
                            // A block that is still not found produces a message, and the negative
                            // index then throws into the catch below.
                            w = Proc.FindBlock(GlobalVar.BlockVendor.CompanyName, _Section.TheWalls[ih].WallBlocks[k].Blocks[l].LongName, GlobalVar.BlocksAvailable);
                            if (w < 0)
                                if (GlobalVar.SoftwareVendor == "ReCon")
                                    if (_Section.TheWalls[ih].WallBlocks[k].Blocks[l].LongName == "Top Block")
                                        w = Proc.FindBlock(GlobalVar.BlockVendor.CompanyName, "Top Cap", GlobalVar.BlocksAvailable);
                            if (w < 0)
                                MessageBox.Show(_Section.TheWalls[ih].WallBlocks[k].Blocks[l].LongName + " block not found");
                            _Section.TheWalls[ih].WallBlocks[k].Blocks[l].Slope = GlobalVar.AllBlocksAvailable[w].Slope;
                            _Section.TheWalls[ih].WallBlocks[k].Blocks[l].Intercept_M = GlobalVar.AllBlocksAvailable[w].Intercept_M;
                            sl += Math.Tan(_Section.TheWalls[ih].WallBlocks[k].Blocks[l].Slope);
                            count += _Section.TheWalls[ih].WallBlocks[k].Blocks[l].Intercept_M * _Section.TheWalls[ih].WallBlocks[k].Blocks[l].Depth_M;
                        }
                        _Section.TheWalls[ih].WallBlocks[k].Slope = Math.Atan(sl / _Section.TheWalls[ih].WallBlocks[k].Blocks.Count);
                        _Section.TheWalls[ih].WallBlocks[k].Intercept_M = count / _Section.TheWalls[ih].WallBlocks[k].Length;
                    }
                    catch { MessageBox.Show("error in getting curves"); }
                }

                // DesignHt is measured down to the new row's origin. CalcGeometry receives that
                // origin's Y lowered by Length·sin(Tilt), and the stage's soil blocks are rebuilt,
                // since j is at least 1 here.
                if (j < _Section.TheWalls.Count)
                {
                    _structure = _Section.TheWalls[j];
                    _Section.TheWalls[j].WallBlocks[j].Origin = _Section.TheWalls[j].WallBlocks[j].Blocks[0].BlockOrigin;
                    _Section.TheWalls[j].Geometry.DesignHt = _structure.Geometry.Ht - _Section.TheWalls[j].WallBlocks[j].Origin.Y;
                    CalcGeometry(_Section.TheWalls[j].WallBlocks[j].Origin.Y - Math.Sin(_Section.TheWalls[j].Geometry.Tilt) * _Section.TheWalls[j].WallBlocks[j].Length);
                    if (j > 0)
                    {
                        double pLength = _Section.TheWalls[j].WallBlocks[j - 1].Length;
                        double wLength = _Section.TheWalls[j].WallBlocks[j].Length;
                        Proc.AddSoilBlocks(_Section.TheWalls[j]);
                    }
                }// End if j < _Section.TheWalls.Count

                // Under cmNewCalc, Calculate is retried while it returns false. The body runs at
                // most 4 times because t counts up to 4, and since Calculate is tested before t it
                // runs up to 5 times. Each pass deepens the new row, then rebuilds geometry and
                // soil blocks for the next attempt.
                int t = 0;
                if (_vcalc == TCalcMode.cmNewCalc)
                    while ((!Calculate(TCalcMode.cmNewCalc)) && (t < 4))
                    {
                        // For the listed names, units are added only when some available block
                        // type starts with A. If AddorReplaceUnits returns false, Layout returns
                        // at once, skipping triples, naming and the copy into TheWall. With no A
                        // block, t jumps to 4, which ends the retries after one more Calculate.
                        if ((_thewall.BlkVendor.Length > 21 && _thewall.BlkVendor.Substring(0, 22) == "GravityStone Tradition") ||
                            GlobalVar.BlockVendor.CompanyName == "GravityStone Edge" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (CAN)"
                            || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (RAP)"
                            || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge 0.33")
                        {
                             bool w1r = false;
                             foreach (cWallBlocks wb in GlobalVar.BlocksAvailable)
                             {
                                 cBlockRec dd = wb;
                                 if (dd.Blktype.Substring(0, 1) == "A")
                                 { w1r = true;
                                    if (!Proc.AddorReplaceUnits(j, _Section.TheWalls, _Section))
                                        return; // We made it too tall, when a certain height is reached, we're going to stop adding units.
                                 break;}
                             }
                             if (!w1r)
                                t = 4;
                        }
                        else if (GlobalVar.BlockVendor.CompanyName == "Ultrablock" 
                               || GlobalVar.BlockVendor.CompanyName == "TerraBlock")
                            Proc.AddorReplaceUnits(j, _Section.TheWalls[j], "Full", _Section);
                        else if (GlobalVar.BlockVendor.CompanyName == "NoFines")
                            Proc.AddorReplaceUnits(j, _Section.TheWalls[j], "No-Fines", _Section);
                        else
                        {
                            // Remaining vendors use the same face-block swap as above and share q,
                            // so swaps made during layout and during retries draw from a single
                            // sequence.
                            PointF Origin = _Section.TheWalls[j].WallBlocks[j].Blocks[0].BlockOrigin;
                            if (q < GlobalVar.FaceBlocks.Count - 1)
                            {
                                q++;
                                _Section.TheWalls[j].WallBlocks[j].Length -= _Section.TheWalls[j].WallBlocks[j].Blocks[0].Depth_M;
                                _Section.TheWalls[j].WallBlocks[j].Density_M -= _Section.TheWalls[j].WallBlocks[j].Blocks[0].Density_M;
                                _Section.TheWalls[j].WallBlocks[j].Blocks.Remove(_Section.TheWalls[j].WallBlocks[j].Blocks[0]);
                                _Section.TheWalls[j].WallBlocks[j].Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[q]));
                                _Section.TheWalls[j].WallBlocks[j].Name = GlobalVar.FaceBlocks[q].Name;

                                _Section.TheWalls[j].WallBlocks[j].Length += _Section.TheWalls[j].WallBlocks[j].Blocks[0].Depth_M;
                                _Section.TheWalls[j].WallBlocks[j].Density_M += _Section.TheWalls[j].WallBlocks[j].Blocks[0].Density_M;
                            }
                            else
                            {
                                _Section.TheWalls[j].WallBlocks[j].Length -= _Section.TheWalls[j].WallBlocks[j].Blocks[0].Depth_M;
                                _Section.TheWalls[j].WallBlocks[j].Density_M -= _Section.TheWalls[j].WallBlocks[j].Blocks[0].Density_M;
                                _Section.TheWalls[j].WallBlocks[j].Blocks.Remove(_Section.TheWalls[j].WallBlocks[j].Blocks[0]);
                                _Section.TheWalls[j].WallBlocks[j].Blocks.Add(new cWallBlocks(GlobalVar.FaceBlocks[q]));

                                _Section.TheWalls[j].WallBlocks[j].Length += _Section.TheWalls[j].WallBlocks[j].Blocks[0].Depth_M;
                                _Section.TheWalls[j].WallBlocks[j].Density_M += _Section.TheWalls[j].WallBlocks[j].Blocks[0].Density_M;
                            }
                            _Section.TheWalls[j].WallBlocks[j].Blocks[0].BlockOrigin = Origin;
                            
                            if (_Section.TheWalls[j].WallBlocks[j].Blocks.Count == 1)
                            {
                                _Section.TheWalls[j].WallBlocks[j].CopyBlock(_Section.TheWalls[j].WallBlocks[j].Blocks[0]);
                            }
                            else
                            {
                                _Section.TheWalls[j].WallBlocks[j].CenterOfGravity_M = _Section.TheWalls[j].WallBlocks[j].Length / 2;
                                _Section.TheWalls[j].WallBlocks[j].Origin = _Section.TheWalls[j].WallBlocks[j].Blocks[0].BlockOrigin;
                            }
                            if (GlobalVar.BlockVendor.DesignedByUnitMass)
                            {
                                _Section.TheWalls[j].WallBlocks[j].Granular_V = _Section.TheWalls[j].WallBlocks[j].Blocks[0].Granular_V;
                            }
                        }
                        t++;
                        CalcGeometry(_Section.TheWalls[j].WallBlocks[j].Origin.Y - Math.Sin(_Section.TheWalls[j].Geometry.Tilt) * _Section.TheWalls[j].WallBlocks[j].Length);
                        Proc.AddSoilBlocks(_Section.TheWalls[j]);
                    }
                else
                {
                    // On recalculation each stage is calculated once, with no retries.
                    Calculate(TCalcMode.cmReCalc);
                }
            }// End for j<Rows

            //-----------
            // Create Triples
            //-----------
            if (GlobalVar.BlockVendor.CompanyName == "Ultrablock" || GlobalVar.BlockVendor.CompanyName == "TerraBlock")
            {
                // With TripleBlock set, every stage after the first is scanned for two patterns: a
                // Full-then-Double row below a row starting with Double, or a Triple row below
                // another Triple row. The first match in a stage gets AddorReplaceUnits with Full
                // and Triple, and the scan moves on to the next stage.
                if (GlobalVar.TripleBlock)
                {
                    for (int j = 1; j < _Section.TheWalls.Count; j++)
                    {
                        for (int k = 0; k < _Section.TheWalls[j].WallBlocks.Count; k++)
                        {
                            if (_Section.TheWalls[j].WallBlocks[k].Blocks.Count > 1)
                            {
                                if (_Section.TheWalls[j].WallBlocks[k].Blocks[0].LongName == "Full" && _Section.TheWalls[j].WallBlocks[k].Blocks[1].LongName == "Double")
                                {
                                    if (_Section.TheWalls[j].WallBlocks[k - 1].Blocks[0].LongName == "Double")
                                    {
                                        Proc.AddorReplaceUnits(k, _Section.TheWalls[j], "Full", "Triple", _Section);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                if (_Section.TheWalls[j].WallBlocks[k].Blocks[0].LongName == "Triple" && _Section.TheWalls[j].WallBlocks[k - 1].Blocks[0].LongName == "Triple")
                                {
                                    Proc.AddorReplaceUnits(k, _Section.TheWalls[j], "Full", "Triple", _Section);
                                    break;
                                }
                            }
                        }
                    }
                }
                // Each row of the final stage that holds Full then Double sets
                // UltraBlock_Overturning on stage k − 1 from CalcTripleOT(k − 1).
                int m = _Section.TheWalls.Count - 1;
                for (int k = 0; k < _Section.TheWalls[m].WallBlocks.Count; k++)
                {
                    if (_Section.TheWalls[m].WallBlocks[k].Blocks.Count > 1)
                    {
                        if (_Section.TheWalls[m].WallBlocks[k].Blocks[0].LongName == "Full" && _Section.TheWalls[m].WallBlocks[k].Blocks[1].LongName == "Double")
                        {
                            _Section.TheWalls[k - 1].OFoS.UltraBlock_Overturning = CalcTripleOT(k - 1);
                        }
                    }
                }
            }

            //-----------
            // Name Levels
            //-----------
            Proc.NameWallLayers(_Section.TheWalls);

            //-----------
            // Copy the results to the Wall
            //-----------
            int maxWall = _Section.TheWalls.Count - 1;
            // TheWall's rows are replaced by new cRow objects filled through Copy from the last
            // stage's rows, not by the stage's own row objects.
            if (_Section.TheWall.WallBlocks == null)
                _Section.TheWall.WallBlocks = new List<cRow>();
            else
                _Section.TheWall.WallBlocks.Clear();
            for (int i1 = 0; i1 < _Section.TheWalls[maxWall].WallBlocks.Count; i1++)
            {
                cRow tr = new cRow();
                tr.Copy(_Section.TheWalls[maxWall].WallBlocks[i1]);
                _Section.TheWall.WallBlocks.Add(tr);
            }

            if (_Section.TheWall.Bousq == null)
                _Section.TheWall.Bousq = new List<cBousinesq>();
            else
                _Section.TheWall.Bousq.Clear();
            // Bousq entries are added as the same objects the last stage holds, while the soil
            // blocks below are copied into new cSoilBlock objects.
            for (int i1 = 0; i1 < _Section.TheWalls[maxWall].Bousq.Count; i1++)
            {
                _Section.TheWall.Bousq.Add(_Section.TheWalls[maxWall].Bousq[i1]);
            }

            if (_Section.TheWall.SoilBlocks == null)
                _Section.TheWall.SoilBlocks = new List<cSoilBlock>();
            else
                _Section.TheWall.SoilBlocks.Clear();
            for (int ifff1 = 0; ifff1 < _Section.TheWalls[maxWall].SoilBlocks.Count; ifff1++)
            {
                cSoilBlock ts = new cSoilBlock();
                ts.Copy(_Section.TheWalls[maxWall].SoilBlocks[ifff1]);
                _Section.TheWall.SoilBlocks.Add(ts);
            }

            if (_Section.TheWall.SoilBlocksLvlpad == null)
                _Section.TheWall.SoilBlocksLvlpad = new List<cSoilBlock>();
            else
                _Section.TheWall.SoilBlocksLvlpad.Clear();
            for (int ifff1 = 0; ifff1 < _Section.TheWalls[maxWall].SoilBlocksLvlpad.Count; ifff1++)
            {
                cSoilBlock tss = new cSoilBlock();
                tss.Copy(_Section.TheWalls[maxWall].SoilBlocksLvlpad[ifff1]);
                _Section.TheWall.SoilBlocksLvlpad.Add(tss);
            }

            _Section.TheWall.GeoPts.Copy(_Section.TheWalls[maxWall].GeoPts);
            // An exception from either OFoS copy is swallowed, and the remaining copies still run.
            try
            {
                _Section.TheWall.OFoS.Copy(_Section.TheWalls[maxWall].OFoS);
                _Section.TheWall.seisOFoS.Copy(_Section.TheWalls[maxWall].seisOFoS);
            }
            catch  { }
            _Section.TheWall.Seismic.Copy(_Section.TheWalls[maxWall].Seismic);
            _Section.TheWall.Bearing = _Section.TheWalls[maxWall].Bearing;
            _Section.TheWall.sBearing = _Section.TheWalls[maxWall].sBearing;
            _Section.TheWall.sBearingLRFD_Pae_S1a = _Section.TheWalls[maxWall].sBearingLRFD_Pae_S1a;
            _Section.TheWall.sBearingLRFD_Pir_S1a = _Section.TheWalls[maxWall].sBearingLRFD_Pir_S1a;
            
            _Section.TheWall.sBearing = _Section.TheWalls[maxWall].sBearing;
            _Section.TheWall.Qult1 = _Section.TheWalls[maxWall].Qult1;
            _Section.TheWall.Qults = _Section.TheWalls[maxWall].Qults;
            _Section.TheWall.Qults_Pae_S1a = _Section.TheWalls[maxWall].Qults_Pae_S1a;
            _Section.TheWall.Qults_Pir_S1a = _Section.TheWalls[maxWall].Qults_Pir_S1a;
            _Section.TheWall.ExternalEP.Copy(_Section.TheWalls[maxWall].ExternalEP);
            _Section.TheWall.ExternalEP_lvlpad.Copy(_Section.TheWalls[maxWall].ExternalEP_lvlpad);
            _Section.TheWall.LevelingPadSoil.Copy(_Section.TheWalls[maxWall].LevelingPadSoil);
            _Section.TheWall.ExternalEP.FPpw = _Section.TheWalls[maxWall].ExternalEP.FPpw;
            _Section.TheWall.GeoPts.Copy(_Section.TheWalls[maxWall].GeoPts);

            // Lastly, ensure that the entire wall has the same factor of safety
            double otminimum = 100;
            double slidingminimum = 100;
            double sliding_eseism_minimum = 100;
            double sliding_isseism_minimum = 100;
            for (int k = 0; k < _Section.TheWalls[maxWall].WallBlocks.Count; k++)
            {
                if (_Section.TheWalls[k].OFoS.Gr_Overturning < otminimum)
                    otminimum = _Section.TheWalls[k].OFoS.Gr_Overturning;
                _Section.TheWall.OFoS.OverturningMin = otminimum;
                if (_Section.TheWalls[k].OFoS.Sliding < slidingminimum)
                    slidingminimum = _Section.TheWalls[k].OFoS.Sliding;
                _Section.TheWall.OFoS.Sliding = slidingminimum;

                // Seismic sliding minima are kept only for the two listed design methods. Each
                // stage's own seismic Sliding becomes the smaller of its SlidingPae and
                // SlidingPir.
                if (_Section.TheWall.Seismic.SeismicOn & (_Section.DesignMethod == TDesignMethod.AASHTO_LRFD_2012 || _Section.DesignMethod == TDesignMethod.CAN_CSA_S6))
                {
                    if (_Section.TheWalls[k].seisOFoS.SlidingPae < sliding_eseism_minimum)
                        sliding_eseism_minimum = _Section.TheWalls[k].seisOFoS.SlidingPae;
                    _Section.TheWall.seisOFoS.SlidingPae = sliding_eseism_minimum;

                    if (_Section.TheWalls[k].seisOFoS.SlidingPir < sliding_isseism_minimum)
                        sliding_isseism_minimum = _Section.TheWalls[k].seisOFoS.SlidingPir;
                    _Section.TheWall.seisOFoS.SlidingPir = sliding_isseism_minimum;
                    _Section.TheWalls[k].seisOFoS.Sliding = Math.Min(_Section.TheWalls[k].seisOFoS.SlidingPae, _Section.TheWalls[k].seisOFoS.SlidingPir);

                }

                // Set the maximum eccentricities
                if (k < _Section.TheWalls.Count - 1)
                    if (_Section.DesignMethod == TDesignMethod.AASHTO_LRFD
                     || _Section.DesignMethod == TDesignMethod.AASHTO_LRFD_2012
                     || _Section.DesignMethod == TDesignMethod.CAN_CSA_S6)
                        _Section.TheWalls[k].OFoS.EccMaxInternal = _Section.TheWalls[k].OFoS.Eccentricity_S1a;
            }


            // TheWall's EccMaxInternal is the largest value over all stages, starting from 0, so
            // negative values leave it at 0. The S1a and s1b eccentricities and the bearing values
            // come from the last stage alone.
            _Section.TheWall.OFoS.EccMaxInternal = 0;
            for (int k = 0; k < _Section.TheWalls.Count; k++)
                if (_Section.TheWalls[k].OFoS.EccMaxInternal > _Section.TheWall.OFoS.EccMaxInternal)
                    _Section.TheWall.OFoS.EccMaxInternal = _Section.TheWalls[k].OFoS.EccMaxInternal;
            _Section.TheWall.OFoS.Eccentricity_S1a = _Section.TheWalls[_Section.TheWalls.Count - 1].OFoS.Eccentricity_S1a;
            _Section.TheWall.OFoS.Eccentricity_s1b = _Section.TheWalls[_Section.TheWalls.Count - 1].OFoS.Eccentricity_s1b;

            _Section.TheWall.BearingLRFD_S1a = _Section.TheWalls[_Section.TheWalls.Count - 1].BearingLRFD_S1a;
            _Section.TheWall.BearingLRFD_S1b = _Section.TheWalls[_Section.TheWalls.Count - 1].BearingLRFD_S1b;
            _Section.TheWall.BearingLRFD_Service = _Section.TheWalls[_Section.TheWalls.Count - 1].BearingLRFD_Service;
            _Section.TheWall.sBearingLRFD_S1a = _Section.TheWalls[_Section.TheWalls.Count - 1].sBearingLRFD_S1a;
            _Section.TheWall.sBearingLRFD_S1b = _Section.TheWalls[_Section.TheWalls.Count - 1].sBearingLRFD_S1b;
            _Section.TheWall.sBearingLRFD_Service = _Section.TheWalls[_Section.TheWalls.Count - 1].sBearingLRFD_Service;
            _Section.TheWall.qults1a = _Section.TheWalls[_Section.TheWalls.Count - 1].qults1a;
            _Section.TheWall.QultS1b = _Section.TheWalls[_Section.TheWalls.Count - 1].QultS1b;
            _Section.TheWall.QultService = _Section.TheWalls[_Section.TheWalls.Count - 1].QultService;


            // Gr_Overturning reports the minimum across the stages, while Overturning keeps the
            // last stage's own value.
            _Section.TheWall.OFoS.Gr_Overturning = _Section.TheWall.OFoS.OverturningMin;
            _Section.TheWall.OFoS.Overturning = _Section.TheWalls[maxWall].OFoS.Gr_Overturning;
            _Section.TheWall.HingeHeight = _Section.TheWalls[maxWall].HingeHeight;
            // Geometry is recomputed for the complete wall from the last stage's newest row, the
            // same way it is done for each stage.
            CalcGeometry(_Section.TheWalls[maxWall].WallBlocks[maxWall].Origin.Y - Math.Sin(_Section.TheWalls[maxWall].Geometry.Tilt) * _Section.TheWalls[maxWall].WallBlocks[maxWall].Length);
        } // end Layout 
    }
}

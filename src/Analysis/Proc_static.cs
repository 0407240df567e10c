/*
 * Variants of the unit add/replace, soil-wedge, centroid, copy and naming helpers that read their
 * block lists and preferences from GlobalVar instead of parameters. AddorReplaceUnits picks which
 * anchor or core units to add from GlobalVar.Preferences.DesignWithFullAnchors and rewrites a row
 * in place. The AddSoilBlocks overloads fill Structure.SoilBlocks or SoilBlocksLvlpad with one
 * wedge per row, using CalcCentroid's trapezoid formula, and leave at least one entry for any wall
 * with rows. CopyRows and NameWallLayers duplicate rows and rebuild their display names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MyUtilities;

namespace Analysis
{
    public partial class Proc
    {       
        /// <summary>
        /// Replaces or appends anchor and core units in row kk of structure kk.
        /// DesignWithFullAnchors chooses the full trunk and anchor-back pair over the single-cell
        /// trunk; false comes back when neither a mini-cell nor a core unit is available, or a core
        /// exists without a mini cell.
        /// </summary>
        public static bool AddorReplaceUnits(int kk, List<cWallStructure> vgravitywall, cSection section)
        {            
            //get block records from all available block records
            int jBlock = FindBlock(GlobalVar.BlockVendor.CompanyName, "Cap Block", GlobalVar.BlocksAvailable);
            int kBlock = FindBlock(GlobalVar.BlockVendor.CompanyName, "Anchor Trunk", GlobalVar.BlocksAvailable);
            int lBlock = FindBlock(GlobalVar.BlockVendor.CompanyName, "Trunk", GlobalVar.BlocksAvailable);
            int mBlock = FindBlock(GlobalVar.BlockVendor.CompanyName, "Anchor Junction", GlobalVar.BlocksAvailable);
            int nBlock = -1;
            // The listed edge-type vendor names use an "Edge" unit as the mini cell.
            if (GlobalVar.BlockVendor.CompanyName == "GravityStone Edge" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (CAN)" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (RAP)" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge 0.33")
            {
                nBlock = FindBlock(GlobalVar.BlockVendor.CompanyName, "Edge", GlobalVar.BlocksAvailable);
            }

            cBlockRec trunkBlock, anchorJctBlock, cellBlockCore, nodeBlock;
            cBlockRec edgeBlock = null;
            if (lBlock > -1)
                trunkBlock = new cBlockRec(GlobalVar.AllBlocksAvailable[lBlock]);
            if (mBlock > -1)
                anchorJctBlock = new cBlockRec(GlobalVar.AllBlocksAvailable[mBlock]);
            if (jBlock > -1)
                cellBlockCore = new cBlockRec(GlobalVar.AllBlocksAvailable[jBlock]);
            if (kBlock > -1)
                edgeBlock = new cBlockRec(GlobalVar.AllBlocksAvailable[kBlock]);
            if (nBlock > 0)
                nodeBlock = new cBlockRec(GlobalVar.AllBlocksAvailable[nBlock]);

            //for systems which use traditional units
            cBlockRec cellBlockTrunk = null;
            cBlockRec cellBlockAnchorBack = null;
            cBlockRec singleCellTrunk = null;
            cBlockRec coreBlock = null;
            cBlockRec mniCellCore = null;
            cBlockRec singleCellCore = null;
            cBlockRec singleCell = null;
            cBlockRec miniCell = null;
            if (lBlock > -1)
                cellBlockTrunk = new cBlockRec(GlobalVar.AllBlocksAvailable[lBlock]);
            if (mBlock > -1)
                cellBlockAnchorBack = new cBlockRec(GlobalVar.AllBlocksAvailable[mBlock]);
            if (kBlock > -1)
                singleCellTrunk = new cBlockRec(GlobalVar.AllBlocksAvailable[kBlock]);
            if (GlobalVar.BlockVendor.CompanyName == "GravityStone Edge" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (CAN)" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (RAP)" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge 0.33")
            {
                if (nBlock > -1)
                    miniCell = new cBlockRec(GlobalVar.AllBlocksAvailable[nBlock]);
            }
            else
            {
                // Other vendors look up "Mini Cell", "Single Cell" and "Core"; each found unit's
                // index is fetched again for the copy.
                if (FindBlock(GlobalVar.BlockVendor.CompanyName, "Mini Cell", GlobalVar.BlocksAvailable) >= 0)
                {
                    miniCell = new cBlockRec((cBlockRec)GlobalVar.BlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Mini Cell", GlobalVar.BlocksAvailable)]);
                    mniCellCore = new cBlockRec((cBlockRec)GlobalVar.BlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Mini Cell", GlobalVar.BlocksAvailable)]);
                }
                if (FindBlock(GlobalVar.BlockVendor.CompanyName, "Single Cell", GlobalVar.BlocksAvailable) >= 0)
                {
                    singleCell = new cBlockRec((cBlockRec)GlobalVar.BlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Single Cell", GlobalVar.BlocksAvailable)]);
                    singleCellCore = new cBlockRec((cBlockRec)GlobalVar.BlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Single Cell", GlobalVar.BlocksAvailable)]);
                }
                if(FindBlock(GlobalVar.BlockVendor.CompanyName, "Core", GlobalVar.BlocksAvailable) >= 0)
                    coreBlock = new cBlockRec((cBlockRec)GlobalVar.BlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Core", GlobalVar.BlocksAvailable)]);
                
                // The non-short-circuit & acts as a logical AND here: neither unit found means a
                // message and false.
                if (mniCellCore == null & coreBlock == null)
                {
                    MessageBox.Show("Mini or Core must be selected");
                    return false;
                }

                // A core present without a mini cell also ends with false, without a message.
                if (miniCell == null & coreBlock != null)
                {
                    return false;
                }
            }

            // X is the back edge of the last unit; Y is the elevation of the first unit.
            double X = vgravitywall[kk].WallBlocks[kk].Blocks[vgravitywall[kk].WallBlocks[kk].Blocks.Count - 1].BlockOrigin.X + vgravitywall[kk].WallBlocks[kk].Blocks[vgravitywall[kk].WallBlocks[kk].Blocks.Count - 1].Depth_M;
            double Y = vgravitywall[kk].WallBlocks[kk].Blocks[0].BlockOrigin.Y;

            // One-unit rows for one named vendor: "CR" becomes core plus a single- or mini-cell
            // core, "MNI" becomes mini plus single cell, and "SC" gets a trunk and anchor back
            // appended; with full anchors they go at X, lowered by depth·tan(Tilt), otherwise just
            // behind the single cell at Y.
            if (vgravitywall[kk].WallBlocks[kk].Blocks.Count == 1)
            {
                if (GlobalVar.BlockVendor.CompanyName == "GravityStone Tradition")
                {
                    if (vgravitywall[kk].WallBlocks[kk].Blocks[0].Name == "CR")
                    {
                        if (GlobalVar.Preferences.DesignWithFullAnchors)
                            vgravitywall[kk].WallBlocks[kk].ReplaceBlock(coreBlock, singleCellCore, vgravitywall[kk].WallBlocks[kk].Blocks[0].BlockOrigin, section);
                        else
                            vgravitywall[kk].WallBlocks[kk].ReplaceBlock(coreBlock, mniCellCore, vgravitywall[kk].WallBlocks[kk].Blocks[0].BlockOrigin, section);
                    }
                    else if (vgravitywall[kk].WallBlocks[kk].Blocks[0].Name == "MNI")
                        vgravitywall[kk].WallBlocks[kk].ReplaceBlock(mniCellCore, singleCellCore, vgravitywall[kk].WallBlocks[kk].Blocks[0].BlockOrigin, section);

                    else if (vgravitywall[kk].WallBlocks[kk].Blocks[0].Name == "SC")
                    {
                        if (GlobalVar.Preferences.DesignWithFullAnchors)
                            vgravitywall[kk].WallBlocks[kk].AddBlocks(cellBlockTrunk, cellBlockAnchorBack, new PointF((float)X, (float)(vgravitywall[kk].WallBlocks[kk].Blocks[vgravitywall[kk].WallBlocks[kk].Blocks.Count - 1].BlockOrigin.Y - vgravitywall[kk].WallBlocks[kk].Blocks[vgravitywall[kk].WallBlocks[kk].Blocks.Count - 1].Depth_M * Math.Tan(section.TheWall.Geometry.Tilt))), section);
                        else
                            vgravitywall[kk].WallBlocks[kk].AddBlocks(singleCellTrunk, cellBlockAnchorBack, new PointF((float)(vgravitywall[kk].WallBlocks[kk].Blocks[0].BlockOrigin.X + singleCell.Depth_M), (float)Y), section);
                    }
                }
                else
                {                    
                    // Other vendors append the trunk and anchor back at the row's back edge,
                    // choosing the trunk by DesignWithFullAnchors.
                    if (GlobalVar.Preferences.DesignWithFullAnchors)
                        vgravitywall[kk].WallBlocks[kk].AddBlocks(cellBlockTrunk, cellBlockAnchorBack, new PointF((float)X, (float)Y), section);
                    else
                        vgravitywall[kk].WallBlocks[kk].AddBlocks(singleCellTrunk, cellBlockAnchorBack, new PointF((float)X, (float)Y), section);
                }
            }
            else
            {
                // Multi-unit rows: lastRow is the next-to-last unit. Rows shorter than
                // Util.ft_mt(2) only swap an "AT" unit and never grow; longer rows with full
                // anchors always append; otherwise an "AT" is swapped and anything else gets a
                // single-cell trunk appended.
                int lastRow = vgravitywall[kk].WallBlocks[kk].Blocks.Count - 2;
                if (vgravitywall[kk].WallBlocks[kk].Length < Util.ft_mt(2))
                {
                    if (vgravitywall[kk].WallBlocks[kk].Blocks[lastRow].Name == "AT")
                        vgravitywall[kk].WallBlocks[kk].ReplaceBlock(edgeBlock, cellBlockTrunk, new PointF((float)X, (float)vgravitywall[kk].WallBlocks[kk].Blocks[lastRow].BlockOrigin.Y), section);
                }
                else if (GlobalVar.Preferences.DesignWithFullAnchors)                
                    vgravitywall[kk].WallBlocks[kk].AddBlocks(cellBlockTrunk, cellBlockAnchorBack, new PointF((float)X, (float)(vgravitywall[kk].WallBlocks[kk].Blocks[vgravitywall[kk].WallBlocks[kk].Blocks.Count - 1].BlockOrigin.Y - vgravitywall[kk].WallBlocks[kk].Blocks[vgravitywall[kk].WallBlocks[kk].Blocks.Count - 1].Depth_M * Math.Tan(section.TheWall.Geometry.Tilt))), section);
                else if (vgravitywall[kk].WallBlocks[kk].Blocks[lastRow].Name == "AT")
                    vgravitywall[kk].WallBlocks[kk].ReplaceBlock(edgeBlock, cellBlockTrunk, new PointF((float)X, (float)vgravitywall[kk].WallBlocks[kk].Blocks[lastRow].BlockOrigin.Y), section);
                else
                    vgravitywall[kk].WallBlocks[kk].AddBlocks(singleCellTrunk, cellBlockAnchorBack, new PointF((float)X, (float)(vgravitywall[kk].WallBlocks[kk].Blocks[vgravitywall[kk].WallBlocks[kk].Blocks.Count - 1].BlockOrigin.Y - vgravitywall[kk].WallBlocks[kk].Blocks[vgravitywall[kk].WallBlocks[kk].Blocks.Count - 1].Depth_M * Math.Tan(section.TheWall.Geometry.Tilt))), section);
            }
            return true;
        }

        /// <summary>
        /// Two-unit variant reading "Full" and "Double" from GlobalVar.BlocksAvailable; a missing
        /// Full does nothing and a missing Double returns, both without a message.
        /// </summary>
        public static void AddorReplaceUnits(int kk, cWallStructure vgravitywall, string vvendor, cSection section)
        {
            //get block records from all available block records
            int jBlock = FindBlock(GlobalVar.BlockVendor.CompanyName, "Full", GlobalVar.BlocksAvailable);
            if (jBlock == -1)
            {
            }
            else
            {
                int kBlock = FindBlock(GlobalVar.BlockVendor.CompanyName, "Double", GlobalVar.BlocksAvailable);

                if (kBlock == -1)
                {
                    return;
                }
                else
                {

                    cBlockRec cellBlockCore = new cBlockRec((cBlockRec)GlobalVar.BlocksAvailable[jBlock]);
                    cBlockRec cellBlockCore2 = new cBlockRec((cBlockRec)GlobalVar.BlocksAvailable[kBlock]);
                    double X = vgravitywall.WallBlocks[kk].Blocks[vgravitywall.WallBlocks[kk].Blocks.Count - 1].BlockOrigin.X + vgravitywall.WallBlocks[kk].Blocks[vgravitywall.WallBlocks[kk].Blocks.Count - 1].Depth_M;
                    double Y = vgravitywall.WallBlocks[kk].Blocks[0].BlockOrigin.Y;

                    // One unit: Full becomes Full plus Double; Double becomes Double plus Full
                    // with a further Double appended at the back.
                    if (vgravitywall.WallBlocks[kk].Blocks.Count == 1)
                    { // one unit selected
                        if (vgravitywall.WallBlocks[kk].Blocks[0].LongName == "Full")
                        {
                            vgravitywall.WallBlocks[kk].ReplaceBlock(cellBlockCore, cellBlockCore2, vgravitywall.WallBlocks[kk].Blocks[0].BlockOrigin, section);
                        }
                        else if (vgravitywall.WallBlocks[kk].Blocks[0].LongName == "Double")
                        {
                            vgravitywall.WallBlocks[kk].ReplaceBlock(cellBlockCore2, cellBlockCore, vgravitywall.WallBlocks[kk].Blocks[0].BlockOrigin, section);
                            vgravitywall.WallBlocks[kk].AddBlocks(kk, cellBlockCore2, new PointF((float)X, (float)Y), vgravitywall);
                        }
                    }
                    else
                    {
                        // Several units: a leading Full is rewritten and the second unit set just
                        // behind a Double, lowered by depth·sin of the structure's Tilt; a leading
                        // Double gets a Full appended.
                        if (vgravitywall.WallBlocks[kk].Blocks.Count >= 2)
                        {
                            if (vgravitywall.WallBlocks[kk].Blocks[0].LongName == "Full")
                            {
                                vgravitywall.WallBlocks[kk].ReplaceBlock(cellBlockCore, cellBlockCore2, new PointF((float)vgravitywall.WallBlocks[kk].Blocks[0].BlockOrigin.X, (float)Y), section);
                                vgravitywall.WallBlocks[kk].Blocks[1].BlockOrigin = new PointF((float)(vgravitywall.WallBlocks[kk].Blocks[0].BlockOrigin.X + cellBlockCore2.Depth_M), (float)(Y - cellBlockCore2.Depth_M * Math.Sin(vgravitywall.Geometry.Tilt)));
                            }
                            else if (vgravitywall.WallBlocks[kk].Blocks[0].LongName == "Double")
                            {
                                vgravitywall.WallBlocks[kk].AddBlocks(kk, cellBlockCore, new PointF((float)X, (float)Y), vgravitywall);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Three-unit variant, only when GlobalVar.TripleBlock is set; each missing Full, Double or
        /// Triple unit shows a message and nothing else happens.
        /// </summary>
        public static void AddorReplaceUnits(int kk, cWallStructure vgravitywall, string vvendor, string vtriple, cSection section)
        {
            if (!GlobalVar.TripleBlock)
                return;

            //get block records from all available block records
            int j = FindBlock(GlobalVar.BlockVendor.CompanyName, "Full", GlobalVar.BlocksAvailable);
            if (j == -1)
            {
                MessageBox.Show("Full unit not found");
            }
            else
            {
                int k = FindBlock(GlobalVar.BlockVendor.CompanyName, "Double", GlobalVar.BlocksAvailable);

                if (k == -1)
                {
                    MessageBox.Show("Duble Unit block not found");
                }
                else
                {
                    int l = FindBlock(GlobalVar.BlockVendor.CompanyName, "Triple", GlobalVar.BlocksAvailable);

                    if (l == -1)
                    {
                        MessageBox.Show("Triple Unit block not found");
                    }
                    else
                    {


                        cBlockRec cellBlockCore = new cBlockRec((cBlockRec)GlobalVar.BlocksAvailable[j]);
                        cBlockRec cellBlockCore2 = new cBlockRec((cBlockRec)GlobalVar.BlocksAvailable[k]);
                        cBlockRec cellBlockCore3 = new cBlockRec((cBlockRec)GlobalVar.BlocksAvailable[l]);
                        double X = vgravitywall.WallBlocks[kk].Blocks[0].BlockOrigin.X;
                        double Y = vgravitywall.WallBlocks[kk].Blocks[0].BlockOrigin.Y;
                        // Two units starting with Full collapse to one via the replace and
                        // removal; any two-unit row then takes the Triple's depth and density.
                        if (vgravitywall.WallBlocks[kk].Blocks.Count == 2)
                        {// one unit selected
                            if (vgravitywall.WallBlocks[kk].Blocks[0].LongName == "Full")
                            {
                                vgravitywall.WallBlocks[kk].ReplaceBlock(cellBlockCore, cellBlockCore3, vgravitywall.WallBlocks[kk].Blocks[0].BlockOrigin, section);
                                vgravitywall.WallBlocks[kk].Blocks.Remove(vgravitywall.WallBlocks[kk].Blocks[vgravitywall.WallBlocks[kk].Blocks.Count - 1]);
                            }
                            vgravitywall.WallBlocks[kk].Length = cellBlockCore3.Depth_M;
                            vgravitywall.WallBlocks[kk].Density_M = cellBlockCore3.Density_M;
                        }
                        else
                        {

                            // One unit: a Triple is expanded by the five-argument ReplaceBlock,
                            // and every one-unit row takes the Triple's depth and density; longer
                            // rows are left alone.
                            if (vgravitywall.WallBlocks[kk].Blocks.Count == 1)
                            {
                                if (vgravitywall.WallBlocks[kk].Blocks[0].LongName == "Triple")
                                {
                                    vgravitywall.WallBlocks[kk].ReplaceBlock(kk, cellBlockCore3, cellBlockCore, cellBlockCore2, vgravitywall.WallBlocks[kk].Blocks[0].BlockOrigin, vgravitywall);
                                }
                                vgravitywall.WallBlocks[kk].Length = cellBlockCore3.Depth_M;
                                vgravitywall.WallBlocks[kk].Density_M = cellBlockCore3.Density_M;
                            }        
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds SoilBlocks for every row, bottom included, with slope = FFaceAngle - Tilt
        /// standing in for the face angle.
        /// </summary>
        public static void AddSoilBlocks(cWallStructure Structure)
        {
            // A single-row wall gets one all-zero soil block so SoilBlocks is never empty; at
            // least one row is required, since zero rows would index row -1 below.
            if (Structure.WallBlocks.Count == 1)
            {
                Structure.SoilBlocks = new List<cSoilBlock>();
                Structure.SoilBlocks.Add(new cSoilBlock(0, 0, 0, new PointF(0, 0), new PointF(0, 0)));
            }
            else
            {
                // slope is the face angle relative to the tilted rows; whenever it is positive it
                // also selects the vertical-interface width rule.
                double slope = (Structure.ExternalEP.FFaceAngle - Structure.Geometry.Tilt);
                int j = Structure.WallBlocks.Count - 1;
                double baseBlockOffset = Structure.Geometry.BaseBlockOffset;
                Structure.SoilBlocks = new List<cSoilBlock>();
                double widthOfWall = Structure.WallBlocks[j].Blocks[0].BlockOrigin.X + Structure.WallBlocks[j].Length * Math.Cos(Structure.Geometry.Tilt);
                for (int i = 0; i <= j; i++)
                {
                    if (Structure.WallBlocks[i].Blocks[0].BlockOrigin.X + Structure.WallBlocks[i].Length * Math.Cos(Structure.Geometry.Tilt) > widthOfWall)
                        widthOfWall = Structure.WallBlocks[i].Blocks[0].BlockOrigin.X + Structure.WallBlocks[i].Length * Math.Cos(Structure.Geometry.Tilt);
                }
                double widthOfWall1 = Structure.WallBlocks[j].Blocks[0].BlockOrigin.X + Structure.WallBlocks[j].Length * Math.Cos(Structure.Geometry.Tilt);
                int k;
                for (k = 0; k <= j; k++)
                {
                    double depthSoilBlock = 0;
                    // Default depth: row 1's height for lower rows, and for the top row the span
                    // from Ht down to its origin.
                    if (k > 0)
                        depthSoilBlock = Structure.WallBlocks[1].Height_M;
                    else
                    {
                        depthSoilBlock = Structure.Geometry.Ht - Structure.WallBlocks[0].Blocks[0].BlockOrigin.Y;
                    }
                    int firstRowHeight = j;
                    // With a vertical interface or a positive slope, and a bottom row narrower
                    // than the widest, each row's width is taken over rows k..j.
                    if (GlobalVar.VertInterface || slope > 0)
                    {
                        if (widthOfWall1 < widthOfWall)
                        {
                            widthOfWall = 0;
                            for (int i = k; i <= j; i++)
                            {
                                if (Structure.WallBlocks[i].Blocks[0].BlockOrigin.X + Structure.WallBlocks[i].Length * Math.Cos(Structure.Geometry.Tilt) > widthOfWall)
                                {
                                    widthOfWall = Structure.WallBlocks[i].Blocks[0].BlockOrigin.X + Structure.WallBlocks[i].Length * Math.Cos(Structure.Geometry.Tilt);
                                    firstRowHeight = i;
                                }
                            }
                        }
                    }
                    double wt = -1;
                    if (GlobalVar.VertInterface || slope > 0)
                    {
                        // Width from the row's back edge to the chosen interface width.
                        wt = widthOfWall - (Structure.WallBlocks[k].Blocks[0].BlockOrigin.X + Structure.WallBlocks[k].Length * Math.Cos(Structure.Geometry.Tilt));
                    }
                    else
                    {
                        int rowCount = Structure.WallBlocks.Count - 1;
                        double y = Structure.WallBlocks[j].Origin.Y - Structure.WallBlocks[j].Length * Math.Sin(Structure.Geometry.Tilt) - Structure.WallBlocks[j].Origin.X * Math.Sin(Structure.Geometry.Tilt);
                        double x = Structure.WallBlocks[j].Origin.X + Structure.WallBlocks[j].Length * Math.Cos(Structure.Geometry.Tilt);
                        // Inclined case with a non-positive slope: t rises (rowCount - k) row-1
                        // heights from the bottom row's back edge at angle slope - Tilt, plus a
                        // tilt term; negative widths are clamped to 0.
                        double t = x + Structure.WallBlocks[1].Height_M * (rowCount - k) * Math.Tan(slope - Structure.Geometry.Tilt) + Structure.WallBlocks[1].Height_M * (rowCount - k) * Math.Tan(Structure.Geometry.Tilt) * Math.Cos(Structure.Geometry.Tilt);

                        wt = t - (Structure.WallBlocks[k].Origin.X + Structure.WallBlocks[k].Length * Math.Cos(Structure.Geometry.Tilt));
                        if (wt < 0)
                            wt = 0;
                    }

                    // A slope of 0 makes the quotient infinite or NaN, so the default depth is
                    // kept; the result is then capped at the row height.
                    if (Math.Abs(wt / Math.Tan(slope)) < Structure.WallBlocks[k].Height_M)
                        depthSoilBlock = Math.Abs(wt / Math.Tan(slope));
                    if (depthSoilBlock > Structure.WallBlocks[k].Height_M)
                        depthSoilBlock = Structure.WallBlocks[k].Height_M;
                    double drainGrav = GlobalVar.Preferences.DrainageStone;
                    // Uses CalcCentroid, the trapezoid-formula version, with slope in place of the
                    // face angle.
                    PointF wallAreaCentroid = CalcCentroid(wt, depthSoilBlock, Structure.Geometry.Tilt, slope, drainGrav);
                    PointF wb_Topbase = new PointF((float)(Structure.WallBlocks[k].Blocks[0].BlockOrigin.X + Structure.WallBlocks[k].Length), (float)(Structure.WallBlocks[k].Blocks[0].BlockOrigin.Y - Math.Sin(Structure.Geometry.Tilt) * Structure.WallBlocks[k].Length));
                    cSoilBlock soilBlock = new cSoilBlock(depthSoilBlock, wt, drainGrav, wallAreaCentroid, wb_Topbase);
                    Structure.SoilBlocks.Add(soilBlock);
                }
                if (Structure.SoilBlocks.Count == 0)
                    MessageBox.Show("No Soil Blocks");
            }
        }

        /// <summary>
        /// Builds SoilBlocksLvlpad per row from the pad width and pad face angle, and also honours
        /// ForcesToBaseOfConcretePad.
        /// </summary>
        public static void AddSoilBlocks(cWallStructure Structure, double vpadwidth)
        {
            // One row gets a single all-zero block, as in the wall overload.
            if (Structure.WallBlocks.Count == 1)
            {
                Structure.SoilBlocksLvlpad = new List<cSoilBlock>();
                Structure.SoilBlocksLvlpad.Add(new cSoilBlock(0, 0, 0, new PointF(0, 0), new PointF(0, 0)));
            }
            else
            {
                int j = Structure.WallBlocks.Count - 1;
                Structure.SoilBlocksLvlpad = new List<cSoilBlock>();
                double widthOfWall = 0;
                // The pad width alone is used for a thin pad, when forces are not carried to the
                // concrete pad base, or for a positive pad face angle; otherwise the widest of it
                // and every row's back edge.
                if(Structure.Geometry.LPThickness < GlobalVar.Preferences.LvlPadLimit || !GlobalVar.Preferences.ForcesToBaseOfConcretePad || Structure.ExternalEP_lvlpad.FFaceAngle > 0)
                    widthOfWall = vpadwidth;
                else
                {
                    widthOfWall = vpadwidth;
                    for (int i = 0; i <= j; i++)
                    {
                        if (Structure.WallBlocks[i].Blocks[0].BlockOrigin.X + Structure.WallBlocks[i].Length * Math.Cos(Structure.Geometry.Tilt) > widthOfWall)
                            widthOfWall = Structure.WallBlocks[i].Blocks[0].BlockOrigin.X + Structure.WallBlocks[i].Length * Math.Cos(Structure.Geometry.Tilt);
                    }
                }
                double widthOfWall1 = Structure.WallBlocks[j].Blocks[0].BlockOrigin.X + Structure.WallBlocks[j].Length * Math.Cos(Structure.Geometry.Tilt);
                int k;
                for (k = 0; k <= j; k++)
                {
                    double depthSoilBlock = 0;
                    if (k > 0)
                        depthSoilBlock = Structure.WallBlocks[1].Height_M;
                    else
                    {
                        depthSoilBlock = Structure.Geometry.Ht - Structure.WallBlocks[0].Blocks[0].BlockOrigin.Y;
                    }
                    int firstRowHeight = j;
                    if (GlobalVar.VertInterface)
                    {
                        if (widthOfWall1 < widthOfWall)
                        {
                            widthOfWall = 0;
                            for (int i = k; i <= j; i++)
                            {
                                if (Structure.WallBlocks[i].Blocks[0].BlockOrigin.X + Structure.WallBlocks[i].Length * Math.Cos(Structure.Geometry.Tilt) > widthOfWall)
                                {
                                    widthOfWall = Structure.WallBlocks[i].Blocks[0].BlockOrigin.X + Structure.WallBlocks[i].Length * Math.Cos(Structure.Geometry.Tilt);
                                    firstRowHeight = i;
                                }
                            }
                        }
                    }
                    double wt = -1;
                    if (GlobalVar.VertInterface)
                    {
                        // Vertical case: width from the row's back edge to the chosen interface.
                        wt = widthOfWall - (Structure.WallBlocks[k].Blocks[0].BlockOrigin.X + Structure.WallBlocks[k].Length * Math.Cos(Structure.Geometry.Tilt));
                    }
                    else
                    {
                        int rowCount = Structure.WallBlocks.Count - 1;
                        double y = 0;
                        double x = 0;
                        double t = 0;
                        // The same three conditions decide whether LPThickness is added to the
                        // height the interface rises over.
                        if (Structure.ExternalEP_lvlpad.FFaceAngle >= 0 || Structure.Geometry.LPThickness < GlobalVar.Preferences.LvlPadLimit || !GlobalVar.Preferences.ForcesToBaseOfConcretePad)
                        {
                            y = Structure.WallBlocks[j].Origin.Y - widthOfWall * Math.Sin(Structure.Geometry.Tilt);
                            x = Structure.WallBlocks[j].Origin.X + widthOfWall * Math.Cos(Structure.Geometry.Tilt);
                            t = x + Math.Tan(Structure.ExternalEP_lvlpad.FFaceAngle) * (Structure.WallBlocks[1].Height_M * (rowCount - k));
                        }
                        else
                        {
                            y = Structure.WallBlocks[j].Origin.Y - widthOfWall * Math.Sin(Structure.Geometry.Tilt) - Structure.Geometry.LPThickness;
                            x = Structure.WallBlocks[j].Origin.X + widthOfWall * Math.Cos(Structure.Geometry.Tilt);
                            t = x + Math.Tan(Structure.ExternalEP_lvlpad.FFaceAngle) * (Structure.WallBlocks[1].Height_M * (rowCount - k) + Structure.Geometry.LPThickness);
                        }

                        wt = t - (Structure.WallBlocks[k].Origin.X + Structure.WallBlocks[k].Length * Math.Cos(Structure.Geometry.Tilt));

                        if (wt < 0)
                            wt = 0;
                    }

                    // A nonzero pad angle sets depth to wt/tan only when that is under the row
                    // height, with no cap afterwards; a zero angle takes the depth from GradeTop,
                    // which is negative when the grade lies below the row's origin, or the full
                    // row height when the grade is above its top.
                    if (Structure.ExternalEP_lvlpad.FFaceAngle != 0)
                    {
                        if (Math.Abs(wt / Math.Tan(Structure.ExternalEP_lvlpad.FFaceAngle)) < Structure.WallBlocks[k].Height_M)
                            depthSoilBlock = Math.Abs(wt / Math.Tan(Structure.ExternalEP_lvlpad.FFaceAngle));
                    }
                    else if (Structure.GeoPts.GradeTop.Y < Structure.WallBlocks[k].Origin.Y + Structure.WallBlocks[k].Height_M)
                        depthSoilBlock = Structure.GeoPts.GradeTop.Y - Structure.WallBlocks[k].Origin.Y;
                    else
                        depthSoilBlock = Structure.WallBlocks[k].Height_M;

                    // Every wedge uses the drainage-stone unit weight from GlobalVar.Preferences.
                    double drainGrav = GlobalVar.Preferences.DrainageStone;
                    PointF wallAreaCentroid = CalcCentroid(wt, depthSoilBlock, Structure.Geometry.Tilt, Structure.ExternalEP_lvlpad.FFaceAngle, drainGrav);
                    PointF wb_Topbase = new PointF((float)(Structure.WallBlocks[k].Blocks[0].BlockOrigin.X + Structure.WallBlocks[k].Length), (float)(Structure.WallBlocks[k].Blocks[0].BlockOrigin.Y - Math.Sin(Structure.Geometry.Tilt) * Structure.WallBlocks[k].Length));
                    cSoilBlock soilBlock = new cSoilBlock(depthSoilBlock, wt, drainGrav, wallAreaCentroid, wb_Topbase);
                    Structure.SoilBlocksLvlpad.Add(soilBlock);
                }
                if (Structure.SoilBlocksLvlpad.Count == 0)
                    MessageBox.Show("No Soil Blocks");
            }
        }

        /// <summary>
        /// Trapezoid centroid, or triangle when the rounded difference is not positive.
        /// </summary>
        public static PointF CalcCentroid(double vdepth, double vht, double vtilt, double vFaceAngle, double vsoil)
        {
            // Rounding to 4 decimals treats tiny positive differences as the triangle case.
            if ((Math.Round((vdepth - vht * Math.Tan((vtilt + Math.Abs(vFaceAngle)))), 4) > 0))
            {
                double b2 = vdepth + vht * Math.Tan(vFaceAngle);
                double b1 = vdepth;
                double offset = 0;
                double h1 = vht;
                // With offset 0 this is x = (b2² + b1·b2 + b1²)/(3(b1 + b2)) and y = h(2b2 +
                // b1)/(3(b1 + b2)): b1 1, b2 1.5 and h 0.2 give (0.633, 0.107).
                double xBar = (2 * b2 * offset + Util.Square(b2) + offset * b1 + b2 * b1 + Util.Square(b1)) / (3 * (b2 + b1));
                double yBar = h1 * (2 * b2 + b1) / (3 * (b2 + b1));
                return new PointF((float)(xBar), (float)(yBar));
            }
            else
            {
                // Triangle: centroid at a third of the base and a third of the height.
                double b = vht * Math.Tan((vtilt + Math.Abs(vFaceAngle)));
                double SoilWtX = (b) / 3;
                double SoilWtY = (vht) / 3;
                return new PointF((float)(SoilWtX), (float)(SoilWtY));
            }
        }


        /// <summary>
        /// Copies each block through the cBlockRec copy constructor, keeping the order; an empty
        /// input gives an empty list.
        /// </summary>
        public static List<cBlockRec> CopyBlocks(List<cBlockRec> blocks)
        {
            List<cBlockRec> copyBlocks = new List<cBlockRec>();
            cBlockRec block;
            for (int i = 0; i < blocks.Count; i++)
            {
                block = new cBlockRec(blocks[i]);
                copyBlocks.Add(block);
            }
            return copyBlocks;
        }

        /// <summary>
        /// Each row goes through the cRow copy constructor and then gets its own copied block list.
        /// </summary>
        public static List<cRow> CopyRows(List<cRow> rows)
        {
            List<cRow> newRows = new List<cRow>();
            cRow newRow;
            for (int i = 0; i < rows.Count; i++)
            {
                newRow = new cRow(rows[i]);
                // Replacing Blocks keeps the new row from sharing the source's block list.
                newRow.Blocks = CopyBlocks(rows[i].Blocks);
                newRows.Add(newRow);
            }
            return newRows;
        }

        public static void NameWallLayers(List<cWallStructure> _GravityWall)
        {
            // Joins each row's unit names with "-", using Name in English units and MetricName
            // otherwise; rows are renamed in place and a row with no units gets an empty name.
            for (int i = 0; i < _GravityWall.Count; i++)
            {
                for (int j = 0; j < _GravityWall[i].WallBlocks.Count; j++)
                {
                    _GravityWall[i].WallBlocks[j].Name = "";
                    for (int k = 0; k < _GravityWall[i].WallBlocks[j].Blocks.Count; k++)
                    {
                        if (Util.EngUnits)
                            _GravityWall[i].WallBlocks[j].Name += _GravityWall[i].WallBlocks[j].Blocks[k].Name;
                        else
                            _GravityWall[i].WallBlocks[j].Name += _GravityWall[i].WallBlocks[j].Blocks[k].MetricName;
                        if (k < _GravityWall[i].WallBlocks[j].Blocks.Count - 1)
                            _GravityWall[i].WallBlocks[j].Name += "-";
                    }
                }
            }
        }
    }

}

/*
 * Shared lookup, unit-weight and geometry helpers for the wall analysis, all working on the static
 * GlobalVar state or on lists passed in. The Find methods scan one list linearly and return the
 * matching index or -1, which callers must check before indexing. The buoyant-weight, water-area
 * and Ru methods weigh row, pad and soil-block elevations against the water points, and
 * AddSoilBlocks builds one soil wedge per row through calcCentroid. CheckTopOfWall reruns the
 * design with the internal soil swapped in and then restored, while the AddOrReplaceUnits
 * overloads rebuild a row's units in place.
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
    // finds the block with all of its attributes from the blocks available (all blocks the user selected)        
        public static int FindBlockAll(string vname)
        {
            // Linear scan by LongName alone, ignoring vendor, so the first block with that name
            // from any vendor wins; GlobalVar.AllBlocksAvailable must already be set here, as
            // there is no null check.
            for (int i = 0; i < GlobalVar.AllBlocksAvailable.Count; i++)
            {
                if (vname == GlobalVar.AllBlocksAvailable[i].LongName)
                    return i;
            }
            // -1 means not found; callers must test for it before indexing AllBlocksAvailable.
            return -1;
        }

    // finds the block with all of its attributes from the blocks available (all blocks the user selected)        
        public static int FindBlock(string vvendor, string vname)
        {
            // A null list, before any blocks are selected, gives -1 instead of an exception.
            if (GlobalVar.AllBlocksAvailable != null)
            {
                for (int i = 0; i < GlobalVar.AllBlocksAvailable.Count; i++)
                {
                    // Both the vendor's CompanyName and the LongName must match exactly, with
                    // ordinal, case-sensitive string equality; the first such entry is returned.
                    if (vvendor == GlobalVar.AllBlocksAvailable[i].vVendor.CompanyName && vname == GlobalVar.AllBlocksAvailable[i].LongName)
                        return i;
                }
            }
            return -1;
        }

    // finds the block family from the family name   
        public static int FindBlockFamily(string vblockfamily)
        {
            // Searches GlobalVar.AllVendors by CompanyName; the result is -1 both when the list is
            // null and when nothing matches.
            int rec = -1;
            if (GlobalVar.AllVendors == null)
                return rec;
            for (int i = 0; i < GlobalVar.AllVendors.Count; i++)
            {
                // The loop never breaks, so with duplicate names the last match wins: names at
                // indices 1 and 4 give 4.
                if (vblockfamily == GlobalVar.AllVendors[i].CompanyName) { rec = i; }
            }
            return rec;
        }

    // finds the block with this block id made from the vendor name and a device name
        public static int FindBlockID(string vvendor, string vname)
        {
            // Searches the full GlobalVar.AllBlocks list, not the user's available subset,
            // matching LongName and vendor; returns the first hit or -1.
            for (int i = 0; i < GlobalVar.AllBlocks.Count; i++)
            {
                if (vname == GlobalVar.AllBlocks[i].LongName && vvendor == GlobalVar.AllBlocks[i].vVendor.CompanyName) 
                    return i;
            }
            return -1;
        }

    // finds the block with this name made from the vendor name and a device name
        public static int FindBlockName(string vvendor, string vname)
        {
            // Same search as FindBlockID but on the short Name instead of LongName, so the two can
            // return different rows for the same text.
            for (int i = 0; i < GlobalVar.AllBlocks.Count; i++)
            {
                if (vvendor == GlobalVar.AllBlocks[i].vVendor.CompanyName && vname == GlobalVar.AllBlocks[i].Name) 
                    return i;
            }
            return -1;
        }

        // finds the connection block with this id
        public static int FindConnection(int connid)
        {
            // Matches ConnID in GlobalVar.AllConnections; with duplicate ids the first record is
            // returned.
            for (int connRecord = 0; connRecord < GlobalVar.AllConnections.Count; connRecord++)
            {
                if (connid == GlobalVar.AllConnections[connRecord].ConnID) 
                    return connRecord;
            }
            return -1;
        }

        // finds the connection block with this id
        public static int FindConnection(string vgrid, string vgvendor, string vunit, string vvendor, List<cConnectionRec> vallconnections)
        {
            // All four keys must match one record: grid name, grid vendor, block LongName and
            // block vendor, searched in the given list rather than a global one.
            for (int i = 0; i < vallconnections.Count; i++)
            {
                if (vgrid == vallconnections[i].GridRec.Name && vgvendor == vallconnections[i].GridRec.vVendor.CompanyName && vunit == vallconnections[i].BlkRec.LongName && vvendor == vallconnections[i].BlkRec.vVendor.CompanyName)
                {
                    return i;
                }
            }
            return -1;
        }


        /// <summary>
        /// Finds a block by LongName among the blocks of the current GlobalVar.BlockVendor only, so
        /// the same LongName under another vendor is skipped.
        /// </summary>
        public static int FindBlockUnits(string vunit)
        {            
            for (int i = 0; i < GlobalVar.AllBlocks.Count; i++)
            {
                if (GlobalVar.AllBlocks[i].vVendor.CompanyName == GlobalVar.BlockVendor.CompanyName)
                    if (GlobalVar.AllBlocks[i].LongName == vunit)
                        return i;
            }
            return -1;
        }

        /// <summary>
        /// Returns the first connection record whose block is vblk from the current block vendor,
        /// whatever its grid; later connections for the same block are never reached.
        /// </summary>
        public static int FindAllConnections(string vblk)
        {            
            for (int i = 0; i < GlobalVar.AllConnections.Count; i++)
            {
                if (GlobalVar.AllConnections[i].BlkRec.vVendor.CompanyName == GlobalVar.BlockVendor.CompanyName && GlobalVar.AllConnections[i].BlkRec.LongName == vblk)
                    return i;
            }
            return -1;
        }
    
    // finds the grid with this name and vendor in the grids and grids available objects
        public static int FindAvailableGrid(string vvendor, string _name)
        {
            // Only the search arguments are trimmed of trailing spaces, not the stored values: "G1
            // " matches a stored "G1", but "G1" does not match a stored "G1 ".
            for (int i = 0; i < GlobalVar.AllGridsAvailable.Count; i++)
            {
                if (_name.TrimEnd() == GlobalVar.AllGridsAvailable[i].Name && vvendor.TrimEnd() == GlobalVar.AllGridsAvailable[i].vVendor.CompanyName)
                    return i;
            }
            return -1;
        }

    // finds the grid with this name and vendor in grids available
        public static int FindGridsAvailable(string vvendor, string _name)
        {
            // Searches GlobalVar.GridsAvailable, a different list from AllGridsAvailable, and
            // compares the arguments untrimmed.
            for (int i = 0; i < GlobalVar.GridsAvailable.Count; i++)
            {
                if (_name == GlobalVar.GridsAvailable[i].Name && vvendor == GlobalVar.GridsAvailable[i].vVendor.CompanyName)
                    return i;
            }
            return -1;
        }

    // find the shear with this name grid name, unit name for the block vendor
        public static int FindShear(string vgrid, string vunit)
        {
            // Three filters in turn: the block's vendor must be the current block vendor, the
            // grid's vendor must equal GlobalVar.GridVendor, and then grid Name and block LongName
            // must both match.
            for (int i = 0; i < GlobalVar.AllShear.Count; i++)
            {
                if (GlobalVar.AllShear[i].BlkRec.vVendor.CompanyName == GlobalVar.BlockVendor.CompanyName)
                    if (GlobalVar.AllShear[i].GridRec.vVendor.CompanyName == GlobalVar.GridVendor)
                        if (vgrid == GlobalVar.AllShear[i].GridRec.Name && vunit == GlobalVar.AllShear[i].BlkRec.LongName)
                            return i;
            }
            return -1;
        }

        // find the shear with this name grid name, unit name for the block vendor
        public static int FindShear(string vgrid, string vunit, string gridVendor)
        {
            // Same as the two-argument FindShear except that the grid vendor comes from the caller
            // instead of GlobalVar.GridVendor.
            for (int i = 0; i < GlobalVar.AllShear.Count; i++)
            {
                if (GlobalVar.AllShear[i].BlkRec.vVendor.CompanyName == GlobalVar.BlockVendor.CompanyName)
                    if (GlobalVar.AllShear[i].GridRec.vVendor.CompanyName == gridVendor)
                        if (vgrid == GlobalVar.AllShear[i].GridRec.Name && vunit == GlobalVar.AllShear[i].BlkRec.LongName)
                            return i;
            }
            return -1;
        }
    
    // find the grid with this name and vendor in the all grids available
        public static int FindReinforcing(string vvendor, string _name)
        {
            // An empty list shows a modal message and returns -1; otherwise the search uses the
            // same trimming rules as FindAvailableGrid.
            if (GlobalVar.AllGridsAvailable.Count == 0) 
            { 
                MessageBox.Show("No grids are available"); 
                return -1;
            }
            for (int i = 0; i < GlobalVar.AllGridsAvailable.Count; i++)
            {
                if (_name.TrimEnd() == GlobalVar.AllGridsAvailable[i].Name && vvendor.TrimEnd() == GlobalVar.AllGridsAvailable[i].vVendor.CompanyName)
                    return i;
            }
            return -1;
        }

    // from all grids it find a grid with the same name and vendor, and returns it
        public static int FindGrid(string vname, string vendor)
        {
            // Searches GlobalVar.AllGrids with exact, untrimmed matches on grid Name and vendor
            // CompanyName.
            for (int i = 0; i < GlobalVar.AllGrids.Count; i++)
            {
                if (vname == GlobalVar.AllGrids[i].Name && vendor == GlobalVar.AllGrids[i].vVendor.CompanyName) 
                    return i;
            }
            return -1;
        }

        // finds the block vendor based on the vendor name and returns the array element number
        public static int FindVendor(string vcompany)
        {
            // No null check on AllVendors here, unlike FindBlockFamily; the loop does not break,
            // so the last duplicate CompanyName wins.
            int rec = -1;
            for (int i = 0; i < GlobalVar.AllVendors.Count; i++)
            {
                if (GlobalVar.AllVendors[i].CompanyName == vcompany) { rec = i; }
            }
            return rec;
        }

        // gets the block name of the first block on the row list
        public static string GetBlockName()
        {
            // A null list yields an empty string, the same result as finding no block of type "F".
            if (GlobalVar.BlocksAvailable == null) return "";

            // The first block in list order whose Blktype begins with "F" is used; Blktype must be
            // non-empty, since Substring(0, 1) throws on an empty string.
            foreach (cWallBlocks block in GlobalVar.BlocksAvailable)
                if (block.Blktype.Substring(0, 1) == "F")
                    return block.Name;

            return "";
        }

        // gets the block Height of the first block on the row list
        public static double GetBlockHeight()
        {
            // Same selection as GetBlockName, but BlocksAvailable must not be null here; 0 comes
            // back when no "F" block exists, so callers dividing by the height must allow for it.
            foreach (cWallBlocks block in GlobalVar.BlocksAvailable)
                if (block.Blktype.Substring(0, 1) == "F")
                    return block.Height_M;

            return 0;
        }

        // gets the block Depth of the first block on the row list
        public static double GetBlockDepth()
        {
            // Depth of the first "F" block, or 0 when there is none.
            foreach (cWallBlocks block in GlobalVar.BlocksAvailable)
                if (block.Blktype.Substring(0, 1) == "F")
                    return block.Depth_M;

            return 0;
        }

        // gets the block Density of the first block on the row list
        public static double GetBlockDensity()
        {
            // Density_M of the first "F" block, or 0 when none is found.
            foreach (cWallBlocks block in GlobalVar.BlocksAvailable)
                if (block.Blktype.Substring(0, 1) == "F")
                    return block.Density_M;

            return 0;
        }

        // gets the block CenterOfGravity of the first block on the row list
        public static double GetBlockCenterOfGravity()
        {
            // CenterOfGravity_M of the first "F" block; 0 for none, which cannot be told apart
            // from a real zero.
            foreach (cWallBlocks block in GlobalVar.BlocksAvailable)
                if (block.Blktype.Substring(0, 1) == "F")
                    return block.CenterOfGravity_M;

            return 0;
        }

        // Update the rein with the default grid layout
        public static void UpdateReinforcing(cReinforcing vrein)
        {
            // Copies strength and reduction factors from GridsAvailable by Name only, not vendor;
            // the loop doesn't break, so the last entry with that name supplies the values.
            for (int i = 0; i < GlobalVar.GridsAvailable.Count; i++)
            {
                if (vrein.Name == GlobalVar.GridsAvailable[i].Name)
                {
                    vrein.Tult_M = GlobalVar.GridsAvailable[i].Tult_M;
                    vrein.RFcr = GlobalVar.GridsAvailable[i].RFcr;
                    vrein.RF_d = GlobalVar.GridsAvailable[i].RF_d;
                    vrein.RF_id = GlobalVar.GridsAvailable[i].RF_id;
                    vrein.Ci = GlobalVar.GridsAvailable[i].Ci;
                    vrein.Cd = GlobalVar.GridsAvailable[i].Cd;
                }
            }

            // If no block type starts with "F", fblock stays empty and the lookups below only
            // match records whose block LongName is empty.
            string fblock = ""; //the first block on the row
            for (int i = 0; i < GlobalVar.BlocksAvailable.Count; i++)
                if (GlobalVar.BlocksAvailable[i].Blktype.Substring(0, 1) == "F")
                {
                    fblock = GlobalVar.BlocksAvailable[i].LongName;
                    break;
                }

            // The connection key is this grid, the current grid vendor, the first "F" block and
            // the current block vendor.
            int connrec = FindConnection(vrein.Name, GlobalVar.GridVendor, fblock, GlobalVar.BlockVendor.CompanyName, GlobalVar.AllConnections); //look up connection from file based on above criteria
            // When no record is found, Connrec keeps whatever it held before.
            if (connrec > -1)
                vrein.Connrec = GlobalVar.AllConnections[connrec];

            // The two-argument FindShear filters by GlobalVar.GridVendor and BlockVendor;
            // Shearrec, like Connrec, is left untouched on -1.
            int shearrec = FindShear(vrein.Name, fblock);
            if (shearrec > -1)
                vrein.Shearrec = GlobalVar.AllShear[shearrec];            
        }
        
        /// <summary>
        /// Runs a gravity check of the facing above the first reinforcing layer: DesignHt is cut to
        /// the part of the wall above that layer, the design is recalculated with the internal
        /// soil, and the first row below the layer is flagged when its overturning factor falls
        /// short of the interface factor. Results land in each row's Gr_Overturning flag and in
        /// ResultData.
        /// </summary>
        public static void CheckTopOfWall(cSection vsection, cWallStructure vstructure, bool _Bousinesq)
        {
            // Use to determine the effects of an increased mse wall height on the stability of a block wall structure
            // It uses the same factor of safety for overturning as the interface base and will determine the mse wall height for block stability from the base of the facing up. 
            if (vstructure.OFoS == null)
                vstructure.OFoS = new cFactorsOfSafety();
            // The factor is preset to 100 and every row flag set to true, so a structure with no
            // reinforcing leaves with these passing values.
            vstructure.OFoS.Gr_Overturning = 100;
            foreach (cRow row in vstructure.WallBlocks)
                row.Gr_Overturning = true;

            // TopDesignCheck stays true while the check runs and is cleared at the end; returning
            // early below skips that reset and leaves DesignHt as it was.
            vstructure.TopDesignCheck = true;
            if (vstructure.Reinforcing.Count == 0) 
                return;
            // Elevation of the first reinforcing layer: it splits the rows into those above and
            // below it and, at the end, becomes the DesignHt.
            double ht = vstructure.Reinforcing[0].Origin.Y;

            // topBlock stays 0 unless the scan below finds a row under ht. For one block vendor
            // and grid vendor pair the DesignHt set next also subtracts half the second row's
            // height, so Ht 3.0, a layer at 0.6 and a row height of 0.2 give 2.3 instead of 2.4;
            // that path needs at least two rows.
            int topBlock = 0;

            // Reset the design Ht of the MSE section   
            if (GlobalVar.BlockVendor.CompanyName == "ReCon" && GlobalVar.GridVendor == "Tensar-R")
                vstructure.Geometry.DesignHt = vstructure.Geometry.Ht - vstructure.Reinforcing[0].Origin.Y - vstructure.WallBlocks[1].Height_M / 2;
            else
                vstructure.Geometry.DesignHt = vstructure.Geometry.Ht - vstructure.Reinforcing[0].Origin.Y;

            // store design wall height in results data structure
            vstructure.ResultData.TW_Height = vstructure.Geometry.DesignHt;

            // since CheckTopOfWall is a subset of design analysis the values for the limits need to be re-instantiated
            cDesign design = new cGravityDesign(vsection);
            // _GBSoil keeps a copy of the external soil so it can be written back after the
            // external soil is replaced by the internal one for the recalculation.
            cSoils _GBSoil = new cSoils(vstructure.ExternalSoil);
            
            // Order matters: the internal soil must be in place before Calculate runs and restored
            // only after it returns, or the check uses the wrong backfill.
            vstructure.ExternalSoil.Copy(vstructure.InternalSoil);
            // Recalculation mode; the lines below read the overturning factor it leaves in
            // vstructure.OFoS.
            design.Calculate(TCalcMode.cmReCalc);
            vstructure.ExternalSoil.Copy(_GBSoil);
            // The section's wall receives the same factor the recalculation left on the structure.
            vsection.TheWall.OFoS.Gr_Overturning = vstructure.OFoS.Gr_Overturning;
            
            // store external FS_Overturning to result data structure
            vstructure.ResultData.TW_FS_Overturning = vstructure.OFoS.Gr_Overturning;

            // Determine the block that the structure now overturns on
            int j;
            // Scans rows from index 0 and stops at the first whose origin lies below ht: with
            // origins 2.0, 1.8, 1.6 and ht 1.7, rows 0 and 1 are skipped and topBlock becomes 2.
            // If every row is at or above ht, topBlock stays 0.
            for (j = 0; j < vstructure.WallBlocks.Count; j++)
            {
                if (vstructure.WallBlocks[j].Origin.Y >= ht)
                {
                    continue;
                }
                else
                {
                    topBlock = j;
                    break;
                }
            }

            // Determine the minimum DesignHt to make this structure basically stable. 
            if (vstructure.OFoS.Gr_Overturning < vsection.TheWall.IFoS.Gr_Overturning)
                vstructure.WallBlocks[topBlock].Gr_Overturning = false;

            // Clears the gravity mode globally, which switches CalcAreaOfWater and
            // GetEffectiveHeight to their non-gravity branches for later calls.
            GlobalVar.Gravity = false;

            // Reset the design wall height for the MSE wall
            vstructure.Geometry.DesignHt = ht;
            // The DesignHt line above sets the first layer's elevation rather than restoring the
            // value held on entry; TopDesignCheck is cleared last.
            vstructure.TopDesignCheck = false;
        }
        
        //creates a point based on the slope of the wall and the width offset, used to create the normal of the backwall for MSE Wall
        public static PointF FindSlopeIntercept(cWallStructure Structure, float voffsetX)
        {
            PointF slopeIntercept = new PointF(0, 0);
            double tan = Math.Tan(Structure.Geometry.SlopeAngle);
            float slopeOffsetX = voffsetX;
            // Angles are in radians: y = Ht + (x - Ht·tan(Batter))·tan(SlopeAngle), the height of
            // the backslope line at x, which starts at the wall top set back by the batter. Ht 3,
            // Batter 0, a 45° slope and x 2 give the point (2, 5).
            float slopeOffsetY = (float)(Structure.Geometry.Ht + (voffsetX - Structure.Geometry.Ht * Math.Tan(Structure.Geometry.Batter)) * tan);
            return new PointF(slopeOffsetX, slopeOffsetY);
        }

        /// <summary>
        /// Returns the row's unit weight reduced for water in one of four cases: dry, fully
        /// submerged, cut by a level water surface, or cut by a sloping one.
        /// </summary>
        public static double GetBlockBouyantWeight(cWallStructure structure, cRow wallRow)
        {         
            double blockdensity = 0;
            // Vendors designed by unit mass use the first block's Concrete_Density, falling back
            // to the row's Density_M when that is 0; all others use Density_M.
            if (GlobalVar.BlockVendor.DesignedByUnitMass)
            {
                if (wallRow.blocks[0].Concrete_Density == 0)
                    blockdensity = wallRow.Density_M;
                else
                    blockdensity = wallRow.blocks[0].Concrete_Density;
            }
            else
                blockdensity = wallRow.Density_M;
            // Back water at or below the row's bottom, within the small Util.ft_mt(0.01)
            // tolerance, means the row is dry and keeps its full weight.
            if (structure.GeoPts.W_ElevBack.Y <= wallRow.Origin.Y + Util.ft_mt(0.01))
            {
                return blockdensity;
            }
            else if (structure.GeoPts.W_ElevFront.Y >= wallRow.Origin.Y + wallRow.Height_M)
            {
                // Front water at or above the row's top submerges the whole row, so the full water
                // unit weight is taken off.
                return blockdensity - GlobalVar.GammaWater;
            }
            else if (structure.GeoPts.W_ElevFront.Y == structure.GeoPts.W_ElevBack.Y)
            {
                // With a level surface crossing the row, the weight is cut in proportion to the
                // submerged height: density 22, origin 1.0, height 0.2 and water at 1.15 give 22 -
                // 0.75 × 9.81 ≈ 14.64 with GammaWater 9.81.
                double blockWater = structure.GeoPts.W_ElevFront.Y - wallRow.Origin.Y;
                return blockdensity - blockWater / wallRow.Height_M * GlobalVar.GammaWater;
            }
            else
            {
                //the height the block starts at
                double WallStartOrigin = 0;
                //determine if the row is on top of another row
                for (int i = 0; i < structure.WallBlocks.Count; i++)
                {
                    // Takes the X origin of the row just before the first row lying lower than
                    // this one; if no row is lower, WallStartOrigin stays 0.
                    if (wallRow.Origin.Y > structure.WallBlocks[i].Origin.Y)
                    {
                        //locate the bottom left coordinate block of the row and use that for the x origin
                        WallStartOrigin = structure.WallBlocks[i - 1].Origin.X;
                        break;
                    }
                }               
                double midpointYCoordinate = wallRow.Origin.Y + wallRow.Height_M / 2.0;
                // Linear interpolation along the sloping water line at the row's mid-height: x =
                // xF + (xB - xF)(yMid - yF)/(yB - yF). The level case returned above, so yB - yF
                // is nonzero here. Front (0, 1), back (2, 2) and yMid 1.5 give x = 1.
                PointF midpointYCoordinateWaterSurfacePoint = new PointF((float)((structure.GeoPts.W_ElevBack.X - structure.GeoPts.W_ElevFront.X) * (midpointYCoordinate - structure.GeoPts.W_ElevFront.Y) / (structure.GeoPts.W_ElevBack.Y - structure.GeoPts.W_ElevFront.Y) + structure.GeoPts.W_ElevFront.X), (float)(midpointYCoordinate));
                // Shifts the intercept into the row's own frame by removing the row's offset from
                // WallStartOrigin.
                midpointYCoordinateWaterSurfacePoint.X = midpointYCoordinateWaterSurfacePoint.X - (wallRow.Origin.X - (float)WallStartOrigin);
                // Submerged depth is the first block's depth minus the intercept, clamped below to
                // 0 and above to the full depth.
                double blockWater = wallRow.Blocks[0].Depth_M - midpointYCoordinateWaterSurfacePoint.X;

                if (blockWater > wallRow.Blocks[0].Depth_M)
                    blockWater = wallRow.Blocks[0].Depth_M;

                if (blockWater < 0)
                    blockWater = 0;

                // Depth 1.0 with an intercept of 0.4 leaves 0.6 submerged, so 0.6 × GammaWater is
                // taken off the unit weight.
                return blockdensity - blockWater / wallRow.Blocks[0].Depth_M * GlobalVar.GammaWater;
            }
        }

        public static double GetGravelBouyantWeight(cWallStructure structure, cRow wallRow)
        {
            // Only the back water elevation is used; the three cases are fully submerged, crossed
            // by the water line, and dry.
            double elevationBackPoint = structure.GeoPts.W_ElevBack.Y;

            //the whole row is below the water surface
            if (wallRow.Origin.Y + wallRow.Height_M < elevationBackPoint)
            {
                // GammaWater·(SpecificGravity + 0.4)/1.4 - GammaWater: with SpecificGravity 2.65
                // and GammaWater 9.81 this is about 21.37 - 9.81 = 11.56.
                return GlobalVar.GammaWater * (GlobalVar.SpecificGravity + 0.4) / 1.4 - GlobalVar.GammaWater;
            }
            else
            {
                //the water surface passes through the row
                if (wallRow.Origin.Y < elevationBackPoint)
                {
                    // Fraction of the row height below the back water: origin 1.0, height 0.4 and
                    // water at 1.1 give 0.25.
                    double percenttotal = (elevationBackPoint - wallRow.Origin.Y) / wallRow.Height_M;
                    double g = GlobalVar.Preferences.DrainageStone;
                    double g1 = GlobalVar.GammaWater * (GlobalVar.SpecificGravity + 0.4) / 1.4 - GlobalVar.GammaWater;
                    // Height-weighted mix of DrainageStone above the water and the buoyant value
                    // below, equal to g(1 - p) + g1·p: p 0.25, g 20 and g1 11.56 give about 17.89.
                    // A wholly dry row returns Granular_M instead of DrainageStone.
                    double densityOfRetainedWater = (g * (wallRow.Height_M - wallRow.Height_M * percenttotal) + g1 * wallRow.Height_M * percenttotal) / wallRow.Height_M;
                    return densityOfRetainedWater;
                }
                else
                    return wallRow.Granular_M;
            }
        }

        public static double GetSoilBouyantWeight(cWallStructure section, cSoilBlock soilBlock)
        {
            // Same three cases as GetGravelBouyantWeight, applied to a soil block's Origin and
            // Height; the crossed case is reached only when Height is positive, so its division is
            // defined.
            double elevationBackPoint = section.GeoPts.W_ElevBack.Y;

            //the whole soil block is below the water surface
            if (soilBlock.Origin.Y + soilBlock.Height < elevationBackPoint)
            {
                return GlobalVar.GammaWater * (GlobalVar.SpecificGravity + 0.4) / 1.4 - GlobalVar.GammaWater;
            }
            else
            {
                //the water surface passes through the soil block
                if (soilBlock.Origin.Y < elevationBackPoint)
                {
                    double percenttotal = (elevationBackPoint - soilBlock.Origin.Y) / soilBlock.Height;
                    double g = GlobalVar.Preferences.DrainageStone;
                    double g1 = GlobalVar.GammaWater * (GlobalVar.SpecificGravity + 0.4) / 1.4 - GlobalVar.GammaWater;
                    // The dry part is weighted with DrainageStone, whereas a block wholly above
                    // water returns its own Density.
                    double densityOfSoil = (g * (soilBlock.Height - soilBlock.Height * percenttotal) + g1 * soilBlock.Height * percenttotal) / soilBlock.Height;
                    return densityOfSoil;
                }
                else
                    return soilBlock.Density;
            }
        }

        public static double GetLevelingPadBouyantWeight(cWallStructure section, List<cRow> wallRows)
        {
            // No rows, or water turned off in Geometry, gives the pad's plain Gamma.
            if (wallRows.Count == 0 || !section.Geometry.water)
                return section.LevelingPadSoil.Gamma;

            // Water is judged against Geometry.ElevFront, and the pad bottom is the last row's
            // origin minus LPThickness.
            double frontOriginY = section.Geometry.ElevFront;
            double frontWater = 0;
            //if the lvlpad thickness is below the elevation point of the back water surface, the density of the lvl block is underwater and less than the original
            if (Math.Round(wallRows[wallRows.Count - 1].Origin.Y - section.Geometry.LPThickness, 2) < frontOriginY)
            {
                // Any pad whose bottom, rounded to 2 decimals, lies below ElevFront counts as
                // fully submerged: concrete loses GammaWater, other pads take the same buoyant
                // formula used for gravel.
                if (GlobalVar.LevelingPad == LevelingPdTypes.lpConcrete)
                    return section.LevelingPadSoil.Gamma - GlobalVar.GammaWater;
                else
                    return GlobalVar.GammaWater * (GlobalVar.SpecificGravity + 0.4) / 1.4 - GlobalVar.GammaWater;
            }
            // one row is underwater and the other is above the water
            else if ((wallRows[wallRows.Count - 1].Origin.Y - section.Geometry.LPThickness) > frontOriginY && wallRows[wallRows.Count - 1].Origin.Y < frontOriginY)
            {
                //Find the height of the areas
                double uwheight = wallRows[wallRows.Count - 1].Origin.Y - section.Geometry.LPThickness;
                // Submerged and dry parts of the pad thickness: ElevFront 0.5, pad bottom 0.35 and
                // LPThickness 0.3 give 0.15 below and 0.15 above water.
                double heightUW = frontOriginY - uwheight;
                double heightAW = section.Geometry.LPThickness - heightUW;
                if (GlobalVar.LevelingPad == LevelingPdTypes.lpConcrete)
                {
                    // For concrete the result averages Gamma - GammaWater and Gamma over the
                    // thickness: Gamma 23.5, GammaWater 9.81 and equal halves give 23.5 - 4.905 ≈
                    // 18.6.
                    frontWater = section.LevelingPadSoil.Gamma - GlobalVar.GammaWater;
                    //Get the bouyant unit weight of each sections and sum the volumes with the respective weights                    
                    double retval = (heightUW * (section.LevelingPadSoil.Gamma - GlobalVar.GammaWater) + heightAW * (section.LevelingPadSoil.Gamma)) / section.Geometry.LPThickness;

                    return retval;
                }
                else
                {
                    // Granular pads use the buoyant formula below water and Gamma above, averaged
                    // by height.
                    frontWater = GlobalVar.GammaWater * (GlobalVar.SpecificGravity + 0.4) / 1.4 - GlobalVar.GammaWater;
                    //Get the bouyant unit weight of each sections and sum the volumes with the respective weights                    
                    double retval = (heightUW * frontWater + heightAW * (section.LevelingPadSoil.Gamma)) / section.Geometry.LPThickness;
                    return retval;
                }
            }
            else return section.LevelingPadSoil.Gamma;
        }

        public static double CalcAreaOfWater(cWallStructure wallStructure, double rho, bool vertInterface)
        {
            // Returns 0 when water is off; otherwise the triangular area of water built below from
            // H, rho and the face angle.
            if (!wallStructure.Geometry.water)
                return 0;

            double H = 0;
            // Alpha - π/2 is simply FFaceAngle; all angles here are in radians.
            double Alpha = wallStructure.ExternalEP.FFaceAngle + Math.PI / 2;
            
            if (GlobalVar.Gravity) // For Gravity
            {
                // Gravity mode: drains shallower than Util.ft_mt(3) measure from the back water
                // elevation, deeper ones from the front. DesignHt 3, Ht 3.2 and ElevBack 1.2 give
                // H = 3 - 2.0 = 1.0.
                if (wallStructure.Geometry.DepthDrain < Util.ft_mt(3))
                    H = wallStructure.Geometry.DesignHt - (wallStructure.Geometry.Ht - wallStructure.Geometry.ElevBack);
                else
                    H = wallStructure.Geometry.DesignHt - (wallStructure.Geometry.Ht - wallStructure.Geometry.ElevFront);
            }
            else
            {
                // Non-gravity mode: H is 0 when DesignHt is less than Ht - ElevMSEBack; otherwise
                // it is GetEffectiveHeight less that depth.
                if (wallStructure.Geometry.DesignHt < wallStructure.Geometry.Ht - wallStructure.Geometry.ElevMSEBack)
                    H = 0;
                else
                    H = GetEffectiveHeight(wallStructure, vertInterface) - (wallStructure.Geometry.Ht - wallStructure.Geometry.ElevMSEBack);
            }            

            // Negative heights, where the water lies below the design base, are clamped to 0.
            if (H < 0) H = 0;
            double Beta = Math.PI / 2 - (Alpha - Math.PI / 2) - rho;
            double Phi = Math.PI / 2 + (Alpha - Math.PI / 2);
            
            // Area1 = H/sin(rho) and Area2 = H/cos(FFaceAngle) are two sides of the triangle, and
            // ½·Area1·Area2·sin(Beta) is its area. FFaceAngle 0, rho 45° and H 1 give 1.414, 1,
            // Beta 45° and area 0.5. rho must not be 0, or Area1 is infinite.
            double Area1 = H / Math.Sin(rho);
            double Area2 = H / Math.Cos(Alpha - Math.PI / 2);
            double Area3 = Area2 * Math.Sin(Beta);
            double areaOfWater = 0.5 * Area1 * Area3;
            // A negative result, which can occur when rho plus FFaceAngle exceeds π/2 and Beta
            // turns negative, is clamped to 0.
            if (areaOfWater < 0)
                areaOfWater = 0;
            return areaOfWater;
        }

        public static double CalcRu(cWallStructure structure, double area, double rho, double gamma, bool vertInterface)
        {
            // Water weight over soil weight: water area 0.5, GammaWater 9.81, area 2 and gamma 19
            // give 4.905 / 38 ≈ 0.129. A zero area or gamma divides by zero.
            return (CalcAreaOfWater(structure, rho, vertInterface) * GlobalVar.GammaWater) / (area * gamma);
        }

        //Ratio of buoyant weight / wet unit weight of backfill
        public static double CalcRuRatio(cWallStructure structure, double area, double rho, double gamma, double gammaSaturated, bool vertInterface)
        {
            //Wet mass of soil
            double upward = area * gamma;

            //Get the area of the wet soil mass                            
            double areaOfWater = CalcAreaOfWater(structure, rho, vertInterface);

            // A water area larger than the soil area is capped by returning 1.
            if (areaOfWater > area)
                return 1;

            double areaOfDry = area - areaOfWater;

            //Total mass of saturated soil volume
            double downward = areaOfDry * gamma + areaOfWater * (gammaSaturated - GlobalVar.GammaWater);

            // Dry and submerged parts are weighted by gamma and by gammaSaturated - GammaWater:
            // area 2, water 0.5, gamma 19 and gammaSaturated 21 give (28.5 + 0.5 × 11.19) / 38 ≈
            // 0.897.
            return downward / upward;
        }

        public static double GetEffectiveHeight(cWallStructure wallStructure, bool vertInterface)
        {
            // A flat backslope always uses DesignHt.
            if (wallStructure.Geometry.SlopeAngle == 0)
                return wallStructure.Geometry.DesignHt;
            else if (GlobalVar.Gravity)
            {
                // Gravity mode: an inclined interface, or a slope toe at or beyond the bottom
                // row's Length, uses DesignHt; otherwise the rise of the slope over the bottom
                // row, so Length 1.5, toe 0.5 and tan 0.5 give 0.5.
                if (!vertInterface)
                    return wallStructure.Geometry.DesignHt;
                else if (wallStructure.GeoPts.SlopeToe.X >= wallStructure.WallBlocks[wallStructure.WallBlocks.Count - 1].Length)
                    return wallStructure.Geometry.DesignHt;
                else
                    return (wallStructure.WallBlocks[wallStructure.WallBlocks.Count - 1].Length - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
            }
            else
            {
                // MSE mode measures against the bottom end of the reinforcement: a toe at or past
                // it gives DesignHt, a crest (SlopeOff) before it gives the crest's Y, and
                // otherwise the rise from toe to reinforcement end.
                if (wallStructure.GeoPts.SlopeToe.X >= wallStructure.GeoPts.ReinEndBottom.X)
                    return wallStructure.Geometry.DesignHt;
                else if (wallStructure.GeoPts.SlopeOff.X < wallStructure.GeoPts.ReinEndBottom.X)
                    return wallStructure.GeoPts.SlopeOff.Y;
                else
                    return (wallStructure.GeoPts.ReinEndBottom.X - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
            }
        }


        /// <summary>
        /// Builds SoilBlocks, one drainage-stone wedge behind each row except the bottom one, whose
        /// width comes from the vertical or inclined interface and whose centroid comes from
        /// calcCentroid.
        /// </summary>
        public static void AddSoilBlocks(cSection _section, cWallStructure Structure, cPreferences _preferences)
        {
            // With fewer than two rows SoilBlocks is left exactly as it was.
            if (Structure.WallBlocks.Count < 2)
                return;

            int j = Structure.WallBlocks.Count - 1;
            double baseBlockOffset = Structure.Geometry.BaseBlockOffset;
            Structure.SoilBlocks = new List<cSoilBlock>();
            // The back edge of a row is its first block's X plus Length·cos(Tilt); widthOfWall
            // becomes the largest back edge of any row.
            double widthOfWall = Structure.WallBlocks[j].Blocks[0].BlockOrigin.X + Structure.WallBlocks[j].Length * Math.Cos(Structure.Geometry.Tilt);
            for (int i = 0; i <= j; i++)
            {
                if (Structure.WallBlocks[i].Blocks[0].BlockOrigin.X + Structure.WallBlocks[i].Length * Math.Cos(Structure.Geometry.Tilt) > widthOfWall)
                    widthOfWall = Structure.WallBlocks[i].Blocks[0].BlockOrigin.X + Structure.WallBlocks[i].Length * Math.Cos(Structure.Geometry.Tilt);
            }

            double widthOfWall1 = Structure.WallBlocks[j].Blocks[0].BlockOrigin.X + Structure.WallBlocks[j].Length * Math.Cos(Structure.Geometry.Tilt);

            int k;
            // k < j, so the bottom row gets no soil block here, unlike the levelling-pad overload.
            for (k = 0; k < j ; k++)
            {
                double depthSoilBlock = 0;

                // Default depth: row 1's height for every row but the top, which instead spans
                // from the wall top Ht down to its own origin.
                if (k > 0)
                    depthSoilBlock = Structure.WallBlocks[1].Height_M;
                else
                {
                    depthSoilBlock = _section.TheWall.Geometry.Ht - Structure.WallBlocks[0].Blocks[0].BlockOrigin.Y;
                }

                int firstRowHeight = j;

                // With a vertical interface and a bottom row narrower than the widest, the width
                // is recomputed over rows k..j only, so each row's wedge reaches the widest row at
                // or below it; the recomputed value carries into later iterations.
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
                    // Wedge width from the row's back edge to the vertical interface.
                    wt = widthOfWall - (Structure.WallBlocks[k].Blocks[0].BlockOrigin.X + Structure.WallBlocks[k].Length * Math.Cos(Structure.Geometry.Tilt));
                }
                else
                {
                    int rowCount = Structure.WallBlocks.Count - 1;
                    double y = Structure.WallBlocks[j].Origin.Y - Structure.WallBlocks[j].Length * Math.Sin(Structure.Geometry.Tilt) - Structure.WallBlocks[j].Origin.X * Math.Sin(Structure.Geometry.Tilt);
                    double x = Structure.WallBlocks[j].Origin.X + Structure.WallBlocks[j].Length * Math.Cos(Structure.Geometry.Tilt);
                    // Inclined interface: from the bottom row's back edge, t rises (rowCount - k)
                    // row heights along FFaceAngle - Tilt, plus a tilt term; row 1's height stands
                    // for every row. x 2.0, height 0.2, three rows up, face 0.2 and tilt 0 give t
                    // ≈ 2.12, so a row ending at 1.8 gets wt ≈ 0.32.
                    double t = x + Structure.WallBlocks[1].Height_M * (rowCount - k) * Math.Tan(Structure.ExternalEP.FFaceAngle - Structure.Geometry.Tilt) + Structure.WallBlocks[1].Height_M * (rowCount - k) * Math.Tan(Structure.Geometry.Tilt) * Math.Cos(Structure.Geometry.Tilt);

                    wt = t - (Structure.WallBlocks[k].Origin.X + Structure.WallBlocks[k].Length * Math.Cos(Structure.Geometry.Tilt));
                    // A row already reaching past the interface gets a zero-width wedge.
                    if (wt < 0)
                        wt = 0;
                }

                // Where the face line meets the row back before the row's full height, depth
                // becomes wt/tan(FFaceAngle). With a face angle of 0 the quotient is infinite or
                // NaN, the test is false, and the default depth is kept.
                if (Math.Abs(wt / Math.Tan(Structure.ExternalEP.FFaceAngle)) < Structure.WallBlocks[k].Height_M)
                    depthSoilBlock = Math.Abs(wt / Math.Tan(Structure.ExternalEP.FFaceAngle));

                // Depth never exceeds the row's own height.
                if (depthSoilBlock > Structure.WallBlocks[k].Height_M)
                    depthSoilBlock = Structure.WallBlocks[k].Height_M;

                //soil block
                double drainGrav = _preferences.DrainageStone;

                PointF wallAreaCentroid = calcCentroid(wt, depthSoilBlock, Structure.Geometry.Tilt, Structure.ExternalEP.FFaceAngle, drainGrav);
                // wb_Topbase is the row's back top corner: X plus the unscaled Length, Y dropped
                // by Length·sin(Tilt); the centroid is relative to the wedge itself.
                PointF wb_Topbase = new PointF((float)(Structure.WallBlocks[k].Blocks[0].BlockOrigin.X + Structure.WallBlocks[k].Length), (float)(Structure.WallBlocks[k].Blocks[0].BlockOrigin.Y - Math.Sin(Structure.Geometry.Tilt) * Structure.WallBlocks[k].Length));

                // Each wedge carries the drainage-stone unit weight from the preferences.
                cSoilBlock soilBlock = new cSoilBlock(depthSoilBlock, wt, drainGrav, wallAreaCentroid, wb_Topbase);
                Structure.SoilBlocks.Add(soilBlock);
            }

            if (Structure.SoilBlocks.Count == 0)
                MessageBox.Show("No Soil Blocks");
        }       

        /// <summary>
        /// Builds SoilBlocksLvlpad for every row, bottom included, measuring wedge widths from the
        /// levelling-pad width and the pad's face angle instead of the wall face.
        /// </summary>
        public static void AddSoilBlocks(cSection _section, cWallStructure Structure, double vpadwidth, cPreferences _preferences)
        {
            if (Structure.WallBlocks.Count < 2) 
                return;

            int j = Structure.WallBlocks.Count - 1;
            Structure.SoilBlocksLvlpad = new List<cSoilBlock>();
            double widthOfWall = 0;
            // A positive pad face angle or a pad thinner than LvlPadLimit uses the pad width as
            // is; otherwise the width is the larger of the pad width and every row's back edge.
            if (Structure.ExternalEP_lvlpad.FFaceAngle > 0 || Structure.Geometry.LPThickness < _preferences.LvlPadLimit)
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

            // k <= j, so the bottom row gets a wedge too.
            for (int k = 0; k <= j; k++)
            {
                double depthSoilBlock = 0;
                if (k > 0)
                    depthSoilBlock = Structure.WallBlocks[1].Height_M;
                else
                {
                    depthSoilBlock = _section.TheWall.Geometry.Ht - Structure.WallBlocks[0].Blocks[0].BlockOrigin.Y;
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
                    wt = widthOfWall - (Structure.WallBlocks[k].Blocks[0].BlockOrigin.X + Structure.WallBlocks[k].Length * Math.Cos(Structure.Geometry.Tilt));
                }
                else
                {
                    int rowCount = Structure.WallBlocks.Count - 1;
                    double y = 0;
                    double x = 0;
                    double t = 0;
                    // The interface point t starts at the pad width from the bottom row's origin
                    // and rises along the pad face angle by the rows above; a thick pad with a
                    // negative angle also adds LPThickness to that height. With x 1.5, tan 0.3 and
                    // three rows of 0.2, t = 1.5 + 0.18 = 1.68.
                    if (Structure.ExternalEP_lvlpad.FFaceAngle >= 0 || Structure.Geometry.LPThickness < _preferences.LvlPadLimit)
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

                // Same depth rule as the wall overload but with the pad face angle; an angle of 0
                // keeps the default depth.
                if (Math.Abs(wt / Math.Tan(Structure.ExternalEP_lvlpad.FFaceAngle)) < Structure.WallBlocks[k].Height_M)
                    depthSoilBlock = Math.Abs(wt / Math.Tan(Structure.ExternalEP_lvlpad.FFaceAngle));

                if (depthSoilBlock > Structure.WallBlocks[k].Height_M)
                    depthSoilBlock = Structure.WallBlocks[k].Height_M;

                double drainGrav = _preferences.DrainageStone;
                PointF wallAreaCentroid = calcCentroid(wt, depthSoilBlock, Structure.Geometry.Tilt, Structure.ExternalEP_lvlpad.FFaceAngle, drainGrav);
                PointF wb_Topbase = new PointF((float)(Structure.WallBlocks[k].Blocks[0].BlockOrigin.X + Structure.WallBlocks[k].Length), (float)(Structure.WallBlocks[k].Blocks[0].BlockOrigin.Y - Math.Sin(Structure.Geometry.Tilt) * Structure.WallBlocks[k].Length));

                cSoilBlock soilBlock = new cSoilBlock(depthSoilBlock, wt, drainGrav, wallAreaCentroid, wb_Topbase);
                Structure.SoilBlocksLvlpad.Add(soilBlock);
            }

            if (Structure.SoilBlocksLvlpad.Count == 0)
                MessageBox.Show("No Soil Blocks");
        }

        //finds the block from a list of the available blocks based on the vendor name and the device name and returns the block record
        public static int FindBlock(string _vendor, string vname, List<cWallBlocks> _blocksavailable)
        {
            // Search over a caller's list of cWallBlocks by vendor and LongName; first match or
            // -1.
            string vvendor = _vendor;
            for (int i = 0; i < _blocksavailable.Count; i++)
            {
                if (vvendor == _blocksavailable[i].vVendor.CompanyName && vname == _blocksavailable[i].LongName)
                    return i;
            }
            return -1;
        }
        //finds the block from a list of the available blocks based on the vendor name and the device name and returns the block record
        public static int FindBlock(string _vendor, string vname, List<cBlockRec> vallblocks)
        {
            // Same search on a list of cBlockRec.
            for (int i = 0; i < vallblocks.Count; i++)
                if (_vendor == vallblocks[i].vVendor.CompanyName && vname == vallblocks[i].LongName) 
                    return i;
            return -1;
        }
        //finds the grid from a list of the available grids based on the vendor name and the grid name and returns the array element number
        public static int FindGrid(string vname, string _vendor, List<cGridRec> vallgrids)
        {
            for (int i = 0; i < vallgrids.Count; i++)
            {
                // Only the vendor is trimmed of trailing spaces; the grid name must match exactly.
                if (vname == vallgrids[i].Name && _vendor.TrimEnd() == vallgrids[i].vVendor.CompanyName) 
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Extends or rewrites the units of row kk of structure kk, either replacing the last
        /// pieces or appending new ones at the row's back. The same kk indexes both the structure
        /// list and its rows, so both must hold at least kk + 1 entries. Returns false when the
        /// needed face or core unit is missing.
        /// </summary>
        public static bool AddOrReplaceUnits(cSection _section, int kk, List<cWallStructure> _gravityWall)
        {
            //get block records from all available block records
            int jBlock = FindBlock(GlobalVar.BlockVendor.CompanyName, "Cap Block");
            // The two-argument FindBlock returns indices into GlobalVar.AllBlocksAvailable, which
            // is the list the copies below index.
            int kBlock = FindBlock(GlobalVar.BlockVendor.CompanyName, "Anchor Trunk");
            int lBlock = FindBlock(GlobalVar.BlockVendor.CompanyName, "Trunk");
            int mBlock = FindBlock(GlobalVar.BlockVendor.CompanyName, "Anchor Junction");
            int nBlock = -1;
            
            // The listed edge-type vendor names, tested on the section's BlkVendor or on the
            // global vendor, use an "Edge" unit.
            if (_section.TheWall.BlkVendor == "GravityStone Edge" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (CAN)" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (RAP)" || _section.TheWall.BlkVendor == "GravityStone Edge 0.33")
            {
                nBlock = FindBlock(GlobalVar.BlockVendor.CompanyName, "Edge");
            }

            cBlockRec trunkBlock, anchorJctBlock, cellBlockCore, nodeBlock;
            cBlockRec edgeBlock = null;
            if (lBlock > -1) trunkBlock = new cBlockRec(GlobalVar.AllBlocksAvailable[lBlock]);
            if (mBlock > -1) anchorJctBlock = new cBlockRec(GlobalVar.AllBlocksAvailable[mBlock]);
            if (jBlock > -1) cellBlockCore = new cBlockRec(GlobalVar.AllBlocksAvailable[jBlock]);
            if (kBlock > -1) edgeBlock = new cBlockRec(GlobalVar.AllBlocksAvailable[kBlock]);
            if (nBlock > 0) nodeBlock = new cBlockRec(GlobalVar.AllBlocksAvailable[nBlock]);

            //for systems which use traditional units
            cBlockRec trunkCore = null;
            cBlockRec anchorJctCore = null;
            cBlockRec anchorTrunkCore = null;
            cBlockRec thinFaceBlock = null;
            cBlockRec thinFaceCore = null;
            cBlockRec coreBlock = null;
            // Cores come from the "Trunk", "Anchor Junction" and "Anchor Trunk" lookups; any unit
            // not found stays null.
            if (lBlock > -1) trunkCore = new cBlockRec(GlobalVar.AllBlocksAvailable[lBlock]);
            if (mBlock > -1) anchorJctCore = new cBlockRec(GlobalVar.AllBlocksAvailable[mBlock]);
            if (kBlock > -1) anchorTrunkCore = new cBlockRec(GlobalVar.AllBlocksAvailable[kBlock]);
            if (_section.TheWall.BlkVendor == "GravityStone Edge" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (CAN)" || GlobalVar.BlockVendor.CompanyName == "GravityStone Edge (RAP)" || _section.TheWall.BlkVendor == "GravityStone Edge 0.33")
            {
                if (nBlock > -1) thinFaceBlock = new cBlockRec(GlobalVar.AllBlocksAvailable[nBlock]);
            }
            else
            {
                // Other vendors need "Thin Face" and "Core" units; each lookup runs again to get
                // the index for its copy.
                if (FindBlock(GlobalVar.BlockVendor.CompanyName, "Thin Face", GlobalVar.AllBlocksAvailable) >= 0)
                {
                    thinFaceBlock = new cBlockRec(GlobalVar.AllBlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Thin Face", GlobalVar.AllBlocksAvailable)]);
                    thinFaceCore = new cBlockRec(GlobalVar.AllBlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Thin Face", GlobalVar.AllBlocksAvailable)]);
                }
                if (FindBlock(GlobalVar.BlockVendor.CompanyName, "Core", GlobalVar.AllBlocksAvailable) >= 0)
                    coreBlock = new cBlockRec(GlobalVar.AllBlocksAvailable[FindBlock(GlobalVar.BlockVendor.CompanyName, "Core", GlobalVar.AllBlocksAvailable)]);

                // The non-short-circuit & still gives the logical AND: with neither unit found the
                // user is told and false is returned.
                if (thinFaceCore == null & coreBlock == null)
                {
                    MessageBox.Show("Thin Face or Core must be selected");
                    return false;
                }

                // A core without a thin face also returns false, without a message.
                if (thinFaceBlock == null & coreBlock != null)
                {
                    return false;
                }
            }

            // X is the back edge of the row's last unit (origin plus depth) and Y the first unit's
            // elevation; appended units start from there.
            double X = _gravityWall[kk].WallBlocks[kk].Blocks[_gravityWall[kk].WallBlocks[kk].Blocks.Count - 1].BlockOrigin.X + _gravityWall[kk].WallBlocks[kk].Blocks[_gravityWall[kk].WallBlocks[kk].Blocks.Count - 1].Depth_M;
            double Y = _gravityWall[kk].WallBlocks[kk].Blocks[0].BlockOrigin.Y;

            // A single-unit row: for one named vendor only a "CR" unit is changed, into core plus
            // thin face, with the anchor trunk and junction placed after the thin face; other
            // vendors just get trunk and junction appended.
            if (_gravityWall[kk].WallBlocks[kk].Blocks.Count == 1)
            {
                if (_section.TheWall.BlkVendor == "GravityStone Tradition")
                {
                    if (_gravityWall[kk].WallBlocks[kk].Blocks[0].Name == "CR")
                    {
                        _gravityWall[kk].WallBlocks[kk].ReplaceBlock(coreBlock, thinFaceBlock, _gravityWall[kk].WallBlocks[kk].Blocks[0].BlockOrigin, _section);
                        _gravityWall[kk].WallBlocks[kk].AddBlocks(anchorTrunkCore, anchorJctCore, new PointF((float)(_gravityWall[kk].WallBlocks[kk].Blocks[0].BlockOrigin.X + thinFaceBlock.Depth_M), (float)Y), _section);
                    }
                }
                else
                {
                    _gravityWall[kk].WallBlocks[kk].AddBlocks(anchorTrunkCore, anchorJctCore, new PointF((float)X, (float)Y), _section);
                }
            }
            else
            {
                // lastRow is the index of the next-to-last unit, not a row: an "AT" there is
                // swapped for the edge and trunk units at its elevation, otherwise new units go on
                // at the back, lowered by depth·tan(Tilt).
                int lastRow = _gravityWall[kk].WallBlocks[kk].Blocks.Count - 2;

                if (_gravityWall[kk].WallBlocks[kk].Blocks[lastRow].Name == "AT") 
                    _gravityWall[kk].WallBlocks[kk].ReplaceBlock(edgeBlock, trunkCore, new PointF((float)X, (float)_gravityWall[kk].WallBlocks[kk].Blocks[lastRow].BlockOrigin.Y), _section);
                else
                    _gravityWall[kk].WallBlocks[kk].AddBlocks(anchorTrunkCore, anchorJctCore, new PointF((float)X, (float)(_gravityWall[kk].WallBlocks[kk].Blocks[_gravityWall[kk].WallBlocks[kk].Blocks.Count - 1].BlockOrigin.Y - _gravityWall[kk].WallBlocks[kk].Blocks[_gravityWall[kk].WallBlocks[kk].Blocks.Count - 1].Depth_M * Math.Tan(_section.TheWall.Geometry.Tilt))), _section);
            }
            // True also when no case matched and the row is unchanged.
            return true;
        }

        /// <summary>
        /// Two-unit variant: works with "Full" and "Double" units from the given list and returns
        /// silently if either is missing. The cast to cBlockRec throws if the list holds another
        /// cWallBlocks type.
        /// </summary>
        public static void AddOrReplaceUnits(cSection _section, int kk, cWallStructure _gravityWall, string _vendor, cPreferences _preferences, List<cWallBlocks> _blocksavail)
        {
            //get block records from all available block records
            int jBlock = FindBlock(GlobalVar.BlockVendor.CompanyName, "Full", _blocksavail);
            if (jBlock == -1)
            {
                return;
            }
            int kBlock = FindBlock(GlobalVar.BlockVendor.CompanyName, "Double", _blocksavail);

            if (kBlock == -1)
            {
                return;
            }

            cBlockRec cellBlockCore = new cBlockRec((cBlockRec)_blocksavail[jBlock]);
            cBlockRec cellBlockCore2 = new cBlockRec((cBlockRec)_blocksavail[kBlock]);

            double X = _gravityWall.WallBlocks[kk].Blocks[_gravityWall.WallBlocks[kk].Blocks.Count - 1].BlockOrigin.X + _gravityWall.WallBlocks[kk].Blocks[_gravityWall.WallBlocks[kk].Blocks.Count - 1].Depth_M;
            double Y = _gravityWall.WallBlocks[kk].Blocks[0].BlockOrigin.Y;

            // One unit: "Full" becomes Full plus Double; "Double" becomes Double plus Full and
            // gets another Double appended at the back.
            if (_gravityWall.WallBlocks[kk].Blocks.Count == 1)
            {  // one unit selected
                if (_gravityWall.WallBlocks[kk].Blocks[0].LongName == "Full")
                {
                    _gravityWall.WallBlocks[kk].ReplaceBlock(cellBlockCore, cellBlockCore2, _gravityWall.WallBlocks[kk].Blocks[0].BlockOrigin, _section);
                }
                else if (_gravityWall.WallBlocks[kk].Blocks[0].LongName == "Double")
                {
                    _gravityWall.WallBlocks[kk].ReplaceBlock(cellBlockCore2, cellBlockCore, _gravityWall.WallBlocks[kk].Blocks[0].BlockOrigin, _section);
                    _gravityWall.WallBlocks[kk].AddBlocks(kk, cellBlockCore2, new PointF((float)X, (float)Y), _gravityWall);
                }
            }
            else
            {
                // Two or more units: a leading "Full" is rewritten and the second unit moved to
                // just behind a Double, dropped by depth·sin(Tilt); a leading "Double" gets a Full
                // appended.
                if (_gravityWall.WallBlocks[kk].Blocks.Count >= 2)
                {
                    if (_gravityWall.WallBlocks[kk].Blocks[0].LongName == "Full")
                    {
                        _gravityWall.WallBlocks[kk].ReplaceBlock(cellBlockCore, cellBlockCore2, new PointF((float)_gravityWall.WallBlocks[kk].Blocks[0].BlockOrigin.X, (float)Y), _section);
                        _gravityWall.WallBlocks[kk].Blocks[1].BlockOrigin = new PointF((float)(_gravityWall.WallBlocks[kk].Blocks[0].BlockOrigin.X + cellBlockCore2.Depth_M), (float)(Y - cellBlockCore2.Depth_M * Math.Sin(_section.TheWall.Geometry.Tilt)));
                    }
                    else if (_gravityWall.WallBlocks[kk].Blocks[0].LongName == "Double")
                    {                
                        _gravityWall.WallBlocks[kk].AddBlocks(kk, cellBlockCore, new PointF((float)X, (float)Y), _gravityWall);
                    }
                }
            }
        }

        /// <summary>
        /// Three-unit variant, active only when GlobalVar.TripleBlock is set; the Full, Double and
        /// Triple units come from GlobalVar.BlocksAvailable, and each missing one shows a message
        /// and ends the call.
        /// </summary>
        public static void AddOrReplaceUnits(cSection _section, int kk, cWallStructure _gravityWall, string _vendor, string vtriple, cPreferences _preferences)
        {
            if (!GlobalVar.TripleBlock)
                return;

            //get block records from all available block records
            int j = FindBlock(GlobalVar.BlockVendor.CompanyName, "Full", GlobalVar.BlocksAvailable);
            if (j == -1)
            {
                MessageBox.Show("Full unit not found");
                return;
            }
            int k = FindBlock(GlobalVar.BlockVendor.CompanyName, "Double", GlobalVar.BlocksAvailable);

            if (k == -1)
            {
                MessageBox.Show("Duble Unit block not found");
                return;
            }

            int l = FindBlock(GlobalVar.BlockVendor.CompanyName, "Triple", GlobalVar.BlocksAvailable);

            if (l == -1)
            {
                MessageBox.Show("Triple Unit block not found");
                return;
            }

            cBlockRec cellBlockCore = new cBlockRec((cBlockRec)GlobalVar.BlocksAvailable[j]);
            cBlockRec cellBlockCore2 = new cBlockRec((cBlockRec)GlobalVar.BlocksAvailable[k]);
            cBlockRec cellBlockCore3 = new cBlockRec((cBlockRec)GlobalVar.BlocksAvailable[l]);

            double X = _gravityWall.WallBlocks[kk].Blocks[0].BlockOrigin.X;
            double Y = _gravityWall.WallBlocks[kk].Blocks[0].BlockOrigin.Y;

            // A two-unit row starting with "Full" is collapsed by the replace plus removal of its
            // last unit; any two-unit row then takes the Triple's depth and density.
            if (_gravityWall.WallBlocks[kk].Blocks.Count == 2)
            {// one unit selected
                if (_gravityWall.WallBlocks[kk].Blocks[0].LongName == "Full")
                {
                    _gravityWall.WallBlocks[kk].ReplaceBlock(cellBlockCore, cellBlockCore3, _gravityWall.WallBlocks[kk].Blocks[0].BlockOrigin, _section);
                    _gravityWall.WallBlocks[kk].Blocks.Remove(_gravityWall.WallBlocks[kk].Blocks[_gravityWall.WallBlocks[kk].Blocks.Count - 1]);
                }
                _gravityWall.WallBlocks[kk].Length = cellBlockCore3.Depth_M;
                _gravityWall.WallBlocks[kk].Density_M = cellBlockCore3.Density_M;
            }
            else
            {

                // A one-unit row that is a "Triple" is expanded through the five-argument
                // ReplaceBlock; every one-unit row also takes the Triple's depth and density. Rows
                // of three or more units are left alone.
                if (_gravityWall.WallBlocks[kk].Blocks.Count == 1)
                {
                    if (_gravityWall.WallBlocks[kk].Blocks[0].LongName == "Triple")
                    {
                        _gravityWall.WallBlocks[kk].ReplaceBlock(kk, cellBlockCore3, cellBlockCore, cellBlockCore2, _gravityWall.WallBlocks[kk].Blocks[0].BlockOrigin, _gravityWall);
                    }
                    _gravityWall.WallBlocks[kk].Length = cellBlockCore3.Depth_M;
                    _gravityWall.WallBlocks[kk].Density_M = cellBlockCore3.Density_M;
                }
            }
        }

        /// <summary>
        /// Centroid of a soil wedge: a trapezoid when vdepth exceeds the horizontal run
        /// vht·tan(vtilt + |vFaceAngle|), otherwise a triangle.
        /// </summary>
        public static PointF calcCentroid(double vdepth, double vht, double vtilt, double vFaceAngle, double vsoil)
        {
            double b;

            if ((vdepth - vht * Math.Tan((vtilt + Math.Abs(vFaceAngle)))) > 0)
            {
                double b1 = vdepth;
                double b2 = vdepth + vht * Math.Tan(vFaceAngle);
                double h1 = vht;
                // l is the slanted side joining the bottom width b1 to the top width b2.
                double l = Math.Sqrt(Util.Square((b1 - b2)) + Util.Square(h1));
                //avoid divide by zero when b2 = b1
                double argA1;
                // Equal widths make a rectangle, whose centroid is half the width and half the
                // height, which also avoids the zero denominator.
                if (b2 == b1)
                    argA1 = b2 / 2;
                else
                    argA1 = b1 * (Util.Square(b2) - Util.Square(b1) - Util.Square(h1) + Util.Square(l)) / (2 * (Util.Square(b2) - Util.Square(b1)));
                double argA2 = Math.Sqrt((-b2 + b1 + h1 + l) * (b2 - b1 + h1 + l) * (b2 - b1 + h1 - l) * (b2 - b1 - h1 + l));
                //Avoid divide by zero when b2 = b1                
                double argA;
                if (b2 == b1)
                    argA = h1 / 2;
                else
                    argA = b1 * argA2 / (2 * (Util.Square(b1) - Util.Square(b2)));
                return new PointF((float)(argA1), (float)(argA));
            }
            else
            {
                // Triangle case: centroid at a third of its base and height. vht 0.2, tilt 0 and
                // face 0.3 give b ≈ 0.062 and (0.021, 0.067).
                b = vht * Math.Tan((vtilt + Math.Abs(vFaceAngle)));
                double soilWtX = b / 3; double soilWtY = vht / 3;
                return new PointF((float)(soilWtX), (float)(soilWtY));
            }
        }

        //makes a copy of blocks based on a list of blocks
        public static List<cBlockRec> CopyBlocks(cSection _section, List<cBlockRec> blocks, cPreferences _preferences)
        {
            // A new list with one cBlockRec made by the copy constructor per entry, in the same
            // order; an empty input gives an empty list.
            List<cBlockRec> copyBlocks = new List<cBlockRec>();
            cBlockRec block;
            for (int i = 0; i < blocks.Count; i++)
            {
                block = new cBlockRec(blocks[i]);
                copyBlocks.Add(block);
            }
            return copyBlocks;
        }

        //makes a copy of rows based on a list of rows
        public static List<cRow> CopyRows(cSection _section, List<cRow> rows, cPreferences _preferences)
        {
            List<cRow> newRows = new List<cRow>();
            cRow newRow;
            for (int i = 0; i < rows.Count; i++)
            {
                newRow = new cRow(rows[i]);
                // Blocks is replaced with copied blocks, so the new row does not share the
                // source's block list.
                newRow.Blocks = CopyBlocks(_section, rows[i].Blocks, _preferences);
                newRows.Add(newRow);
            }
            return newRows;
        }

        //updates the wall names for the Layers and Dimensions Table
        public static void NameWallLayers(cSection _section, List<cWallStructure> _GravityWall)
        {

            // Each row's name is rebuilt by joining its units' Name (English units) or MetricName
            // with "-": units "CR" and "AT" give "CR-AT"; a row without units gets an empty name.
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

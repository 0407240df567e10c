/*
 * Represents one wall row as a block record that also holds an ordered list of blocks laid end to
 * end, adding a row id, origin, length and angle to the inherited single-block fields.
 * Constructors and the copy methods fill a row from one block, from another row or from the global
 * block catalogue. Saving writes the base fields, then the row fields, then a block count under
 * "RowRecord" and each block under "RowRecord_i", and loading reads the same keys back. The
 * replace, add and subtract methods edit the block list and then re-place each block after the one
 * before it, with x advancing by depth and y dropping by depth times a tilt term. They then
 * recompute Length, a depth-weighted Density_M and, in most cases, CenterOfGravity_M as half the
 * length.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using IO = System.IO;

using System.Xml.Serialization;
using MyUtilities;
using Analysis;

namespace Analysis
{
    public class cRow : cBlockRec
    {
        /// <summary>
        /// Leaves the block list null, so Blocks must be set, loaded or copied before any method
        /// that walks it is called.
        /// </summary>
        public cRow() { }
        /// <summary>
        /// Builds a row summary from a single block: Length takes the block's Depth_M and Origin
        /// its BlockOrigin; the block list is not created here, so Blocks stays null.
        /// </summary>
        public cRow(cBlockRec vrec)
        {
            this.Name = vrec.Name;
            this.Origin = vrec.BlockOrigin;
            this.Length = vrec.Depth_M;
            this.Height_M = vrec.Height_M;
            this.Density_M = vrec.Density_M;
            this.CenterOfGravity_M = vrec.CenterOfGravity_M;
            this.Slope = vrec.Slope;
            this.Intercept_M = vrec.Intercept_M;
            this.StoneSlope = vrec.StoneSlope;
            this.StoneIntercept_M = vrec.StoneIntercept_M;
            this.Concrete_Vol = vrec.Concrete_Vol;
            this.Concrete_CG = vrec.Concrete_CG;
            this.Granular_CG = vrec.Granular_CG;
            this.Granular_V = vrec.Granular_V;
        }
        /// <summary>
        /// Origin comes from the source's first block rather than its Origin, so the source needs
        /// at least one block. The new list holds the same block objects as the source, so a change
        /// to a block through either row shows in both.
        /// </summary>
        public cRow(cRow vrec)
        {
            this.Name = vrec.Name;
            this.Origin = vrec.Blocks[0].BlockOrigin;
            this.Length = vrec.Length;
            this.Height_M = vrec.Height_M;
            this.Density_M = vrec.Density_M;
            this.Depth_M = vrec.Depth_M;
            this.CenterOfGravity_M = vrec.CenterOfGravity_M;
            this.Angle = vrec.Angle;
            this.Blocks = new List<cBlockRec>();
            foreach (cBlockRec b in vrec.Blocks)
                this.Blocks.Add(b);
            this.Slope = vrec.Slope;
            this.Intercept_M = vrec.Intercept_M;
            this.StoneSlope = vrec.StoneSlope;
            this.StoneIntercept_M = vrec.StoneIntercept_M;
            this.Concrete_Vol = vrec.Concrete_Vol;
            this.Concrete_CG = vrec.Concrete_CG;
            this.Concrete_Density = vrec.Concrete_Density;
            this.Granular_CG = vrec.Granular_CG;
            this.Granular_M = vrec.Granular_M;
            this.Granular_V = vrec.Granular_V;
        }

        #region properties

        public int RowID { get; set; }
        public PointF Origin { get; set; }
        public double Length { get; set; }
        public double Angle { get; set; }
        /// <summary>
        /// Public backing field behind Blocks; its entries are what SaveObjectData writes as the
        /// "RowRecord_i" items.
        /// </summary>
        public List<cBlockRec> blocks;
        /// <summary>
        /// Not written by SaveObjectData or read by LoadObjectData, so it resets to false after a
        /// save and load.
        /// </summary>
        public bool Gr_Overturning { get; set; }

        #endregion

        /// <summary>
        /// Turns this row's summary fields into those of one block, with Length set to the block's
        /// depth; the block list, RowID and Angle are left as they were.
        /// </summary>
        public void CopyBlock(cBlockRec vrec)
        {
            this.Name = vrec.Name;
            this.LongName = vrec.LongName;
            this.MetricName = vrec.MetricName;
            this.Height_M = vrec.Height_M;
            this.Density_M = vrec.Density_M;
            this.Depth_M = vrec.Depth_M;
            this.Length = vrec.Depth_M;
            this.Origin = vrec.BlockOrigin;
            this.BlockOrigin = vrec.BlockOrigin;    // saved first under "Origin", which loads it back as Origin
            this.Concrete_Vol = vrec.Concrete_Vol;
            this.Concrete_CG = vrec.Concrete_CG;
            this.Concrete_Density = vrec.Concrete_Density;
            this.CenterOfGravity_M = vrec.CenterOfGravity_M;
            this.Slope = vrec.Slope;
            this.Intercept_M = vrec.Intercept_M;
            this.StoneSlope = vrec.StoneSlope;
            this.StoneIntercept_M = vrec.StoneIntercept_M;
            this.Granular_CG = vrec.Granular_CG;
            this.Granular_M = vrec.Granular_M;
            this.Granular_V = vrec.Granular_V;
            this.Blktype = vrec.Blktype;
            this.vVendor = vrec.vVendor;
        }
        /// <summary>
        /// With null items nothing is set and the block list stays null.
        /// </summary>
        public cRow(Serialize.cSaveItems items)
        {
            LoadObjectData(items);
        }
        /// <summary>
        /// The keys read here must match those written by SaveObjectData, and the base fields are
        /// read first in both methods.
        /// </summary>
        public override void LoadObjectData(Serialize.cSaveItems items)
        {
            if (items == null) return;
            base.LoadObjectData(items);
            this.RowID = (int)items.GetValue("RowID", 0);
            this.Origin = items.GetValue("Origin", new PointF(0, 0));
            this.Length = items.GetValue("Length", 0.0);
            this.Angle = items.GetValue("Angle", 0.0);
            // A fresh list is made, so a reload replaces any earlier blocks instead of appending
            // to them.
            this.blocks = new List<cBlockRec>();
            // A missing "RowRecord" count gives zero blocks; a count of 3 reads "RowRecord_0"
            // through "RowRecord_2", each into a new cBlockRec.
            for (int i = 0; i < items.GetValue("RowRecord", 0); i++)
            {
                string ObjName = "RowRecord_" + i.ToString();
                cBlockRec newRecord = new cBlockRec(items.GetObjectItems(ObjName));
                this.blocks.Add(newRecord);
            }
        }
        public override void SaveObjectData(Serialize.cSaveItems items)
        {
            if (items == null) return;
            base.SaveObjectData(items);
            items.AddValue("RowID", this.RowID);
            items.AddValue("Origin", this.Origin);
            items.AddValue("Length", this.Length);
            items.AddValue("Angle", this.Angle);
            // The count is written before the entries so the loader knows how many "RowRecord_i"
            // items to read; the block list must not be null here.
            items.AddValue("RowRecord", this.blocks.Count);
            for (int i = 0; i < this.blocks.Count; i++)
            {
                string ObjName = "RowRecord_" + i.ToString();
                this.blocks[i].SaveObjectData(items.AddObject(ObjName));
            }
        }
        public List<cBlockRec> Blocks { get { return this.blocks; } set { this.blocks = value; } }
        /// <summary>
        /// Makes a deep copy: each source block is copied into a new cBlockRec, so later edits to
        /// this row's blocks leave the source untouched. BlockOrigin is set to the source's row
        /// Origin.
        /// </summary>
        public void Copy(cRow source)
        {
            this.RowID = source.RowID;
            this.Name = source.Name;
            this.Origin = source.Origin;
            this.BlockOrigin = source.Origin;
            this.Length = source.Length;
            this.Angle = source.Angle;
            this.Height_M = source.Height_M;
            this.Concrete_CG = source.Concrete_CG;
            this.Concrete_Vol = source.Concrete_Vol;
            this.Concrete_Density = source.Concrete_Density;
            this.Density_M = source.Density_M;
            this.CenterOfGravity_M = source.CenterOfGravity_M;
            this.Slope = source.Slope;
            this.Intercept_M = source.Intercept_M;
            this.StoneSlope = source.StoneSlope;
            this.StoneIntercept_M = source.StoneIntercept_M;
            this.Granular_M = source.Granular_M;
            this.Granular_V = source.Granular_V;
            this.Granular_CG = source.Granular_CG;
            // An existing list is cleared and reused rather than replaced.
            if (blocks == null) blocks = new List<cBlockRec>();
            else blocks.Clear();
            for (int i = 0; i < source.Blocks.Count; i++)
            {
                cBlockRec tempBlock = new cBlockRec();
                tempBlock.Copy(source.blocks[i]);
                blocks.Add(tempBlock);
            }
            this.vVendor = source.vVendor;
            // When the source has no vendor, the vendor is taken from GlobalVar.AllVendors at the
            // index found for the current global block vendor's company name.
            if (vVendor == null)
                vVendor = GlobalVar.AllVendors[Proc.FindVendor(GlobalVar.BlockVendor.CompanyName)];
        }
        /// <summary>
        /// Fills the summary fields either from the source row or from the catalogue entry that
        /// matches its first block, and then deep-copies the blocks.
        /// </summary>
        public void CopyOldFiles(cRow source)
        {
            this.RowID = source.RowID;
            this.Origin = source.Origin;
            this.Length = source.Length;
            this.Angle = source.Angle;
            // A first block taller than 0.2 means the source row's stored values are used; a lower
            // one means they are taken from GlobalVar.AllBlocksAvailable by the block's LongName.
            if (source.Blocks[0].Height_M > 0.2f)
            {
                this.Height_M = source.Height_M;
                this.Density_M = source.Density_M;
                this.Concrete_CG = source.Concrete_CG;
                this.Concrete_Vol = source.Concrete_Vol;
                this.CenterOfGravity_M = source.CenterOfGravity_M;
                this.Slope = source.Slope;
                this.Intercept_M = source.Intercept_M;
                this.StoneSlope = source.StoneSlope;
                this.StoneIntercept_M = source.StoneIntercept_M;
                this.Granular_V = source.Granular_V;
                this.Granular_CG = source.Granular_CG;
            }
            else
            {
                int t = -1;
                // This one unit name is looked up with its own name as the vendor; every other
                // name is looked up under the current global vendor.
                if (source.Blocks[0].LongName == "StoneWall_II")
                    t = Proc.FindBlock("StoneWall_II", source.Blocks[0].LongName);
                else
                    t = Proc.FindBlock(GlobalVar.BlockVendor.CompanyName, source.Blocks[0].LongName);
                // On a failed lookup a message is shown and the method returns before the blocks
                // are rebuilt, so RowID, Origin, Length and Angle are already overwritten while
                // the old block list and summary values stay.
                if (t == -1)
                {
                    MessageBox.Show("Unit not found" + GlobalVar.BlockVendor.CompanyName + ": " + source.Blocks[0].LongName);
                    return;
                }
                this.Height_M = GlobalVar.AllBlocksAvailable[t].Height_M;
                this.Density_M = GlobalVar.AllBlocksAvailable[t].Density_M;
                this.Concrete_CG = GlobalVar.AllBlocksAvailable[t].Concrete_CG;
                this.Concrete_Vol = GlobalVar.AllBlocksAvailable[t].Concrete_Vol;
                this.CenterOfGravity_M = GlobalVar.AllBlocksAvailable[t].CenterOfGravity_M;
                this.Slope = GlobalVar.AllBlocksAvailable[t].Slope;
                this.Intercept_M = GlobalVar.AllBlocksAvailable[t].Intercept_M;
                this.StoneSlope = GlobalVar.AllBlocksAvailable[t].StoneSlope;
                this.StoneIntercept_M = GlobalVar.AllBlocksAvailable[t].StoneIntercept_M;
                this.Granular_V = GlobalVar.AllBlocksAvailable[t].Granular_V;
                this.Granular_CG = GlobalVar.AllBlocksAvailable[t].Granular_CG;
            }
            if (blocks == null) blocks = new List<cBlockRec>();
            else blocks.Clear();
            for (int i = 0; i < source.Blocks.Count; i++)
            {
                cBlockRec tempBlock = new cBlockRec();
                tempBlock.Copy(source.blocks[i]);
                // Every copied block is given the row's Origin, so after this call all blocks
                // share one origin point.
                tempBlock.BlockOrigin = source.Origin;
                blocks.Add(tempBlock);
            }
        }
        /// <summary>
        /// Summary values come from the source's first block rather than from the source row
        /// itself, and the 0.2 threshold is passed through Util.ft_mt. The block list is not
        /// touched.
        /// </summary>
        public void CopyRow(cRow source)
        {
            this.RowID = source.RowID;
            this.Name = source.Blocks[0].Name;
            this.Origin = source.Origin;
            this.Length = source.Length;
            this.Angle = source.Angle;
            this.vVendor = source.vVendor;
            if (source.Blocks[0].Height_M > Util.ft_mt(0.2f))
            {
                this.Height_M = source.Blocks[0].Height_M;
                this.Density_M = source.Blocks[0].Density_M;
                this.Concrete_CG = source.Blocks[0].Concrete_CG;
                this.Concrete_Vol = source.Blocks[0].Concrete_Vol;
                this.CenterOfGravity_M = source.Blocks[0].CenterOfGravity_M;
                this.Slope = source.Blocks[0].Slope;
                this.Intercept_M = source.Blocks[0].Intercept_M;
                this.StoneSlope = source.Blocks[0].StoneSlope;
                this.StoneIntercept_M = source.Blocks[0].StoneIntercept_M;
                this.ConcreteSlope = source.Blocks[0].ConcreteSlope;
                this.ConcreteIntercept_M = source.Blocks[0].ConcreteIntercept_M;
                this.Granular_V = source.Blocks[0].Granular_V;
                this.Granular_CG = source.Blocks[0].Granular_CG;
            }
            else
            {
                // When no catalogue entry matches (t is -1), the summary fields keep their
                // previous values with no message.
                int t = Proc.FindBlock(GlobalVar.BlockVendor.CompanyName, source.Blocks[0].LongName);
                if (t > -1)
                {
                    this.Height_M = GlobalVar.AllBlocksAvailable[t].Height_M;
                    this.Density_M = GlobalVar.AllBlocksAvailable[t].Density_M;
                    this.Concrete_CG = GlobalVar.AllBlocksAvailable[t].Concrete_CG;
                    this.Concrete_Vol = GlobalVar.AllBlocksAvailable[t].Concrete_Vol;
                    this.CenterOfGravity_M = GlobalVar.AllBlocksAvailable[t].CenterOfGravity_M;
                    this.Slope = GlobalVar.AllBlocksAvailable[t].Slope;
                    this.Intercept_M = GlobalVar.AllBlocksAvailable[t].Intercept_M;
                    this.StoneSlope = GlobalVar.AllBlocksAvailable[t].StoneSlope;
                    this.StoneIntercept_M = GlobalVar.AllBlocksAvailable[t].StoneIntercept_M;
                    this.ConcreteSlope = GlobalVar.AllBlocksAvailable[t].ConcreteSlope;
                    this.ConcreteIntercept_M = GlobalVar.AllBlocksAvailable[t].ConcreteIntercept_M;
                    this.Granular_V = GlobalVar.AllBlocksAvailable[t].Granular_V;
                    this.Granular_CG = GlobalVar.AllBlocksAvailable[t].Granular_CG;
                }
            }
        }
        /// <summary>
        /// Replaces the first block whose LongName matches vblock1 with a copy of vblock2 at the
        /// same origin, and re-lays every block after it. vblock2's own BlockOrigin is changed as
        /// well.
        /// </summary>
        public void ReplaceBlock(cBlockRec vblock1, cBlockRec vblock2, PointF vpty, cSection section)
        {
            float X_end = 0;
            // Starting iblock at the block count keeps the "i > iblock" branch off until a match
            // is found.
            int iblock = blocks.Count;
            bool bfound = false;

            for (int i = 0; i < Blocks.Count; i++)
            {
                if (Blocks[i].LongName == vblock1.LongName && !bfound)
                {
                    vblock2.BlockOrigin = Blocks[i].BlockOrigin;
                    Blocks[i] = new cBlockRec(vblock2);
                    X_end = (float)(Blocks[i].BlockOrigin.X + Blocks[i].Depth_M);
                    iblock = i;
                    bfound = true;
                }
                // Example: depths 1.0 and 0.5 from (0,0), with block 0 replaced by one of depth
                // 1.2, give X_end 1.2, so block 1 moves to (1.2, -1.2·tan(Tilt)).
                if (i > iblock)
                {
                    this.Blocks[i].BlockOrigin = new PointF(X_end, (float)(Blocks[i - 1].BlockOrigin.Y - Blocks[i - 1].Depth_M * Math.Tan(section.TheWall.Geometry.Tilt)));
                    X_end = (float)(Blocks[i].BlockOrigin.X + Blocks[i].Depth_M);
                }
            }

            double l = 0;
            for (int i = 0; i < Blocks.Count; i++)
            {
                l += Blocks[i].Depth_M;
            }
            this.Length = l;
            // Reads Blocks[0], so the row needs at least one block. A multi-block row puts its
            // centre of gravity at half the length, while a single block keeps its own concrete
            // centre-of-gravity x.
            if (Blocks.Count > 1)
                this.CenterOfGravity_M = this.Length / 2;
            else
                this.CenterOfGravity_M = Blocks[0].Concrete_CG.X;
            this.Origin = this.Blocks[0].BlockOrigin;
            this.Name = vblock2.Name;
        }

        /// <summary>
        /// Replaces the first block matching vtrple with a copy of vultra, then appends vdble
        /// through the index-based AddBlocks, which re-lays blocks from wall row vrow's origin. The
        /// row's density is recomputed only inside that call.
        /// </summary>
        public void ReplaceBlock(int vrow, cBlockRec vtrple, cBlockRec vultra, cBlockRec vdble, PointF vpty, cWallStructure vwall)
        {
            float X_end = 0;
            int iblock = blocks.Count;
            bool bfound = false;

            for (int i = 0; i < Blocks.Count; i++)
            {
                if (Blocks[i].LongName == vtrple.LongName && !bfound)
                {
                    vultra.BlockOrigin = Blocks[i].BlockOrigin;
                    Blocks[i] = new cBlockRec(vultra);
                    X_end = (float)(Blocks[i].BlockOrigin.X + Blocks[i].Depth_M);
                    iblock = i;
                    bfound = true;
                }
            }
            AddBlocks(vrow, vdble, new PointF((float)X_end, (float)(vpty.Y - this.Blocks[0].Depth_M * Math.Sin(vwall.Geometry.Alpha - Math.PI / 2))), vwall);
            // Overrides the origin AddBlocks gave the second block, placing it at X_end and below
            // vpty by the first block's depth times sin(Alpha − π/2); the row needs at least two
            // blocks here.
            Blocks[1].BlockOrigin = new PointF(X_end, (float)(vpty.Y - this.Blocks[0].Depth_M * Math.Sin(vwall.Geometry.Alpha - Math.PI / 2)));

            double l = 0;
            for (int i = 0; i < Blocks.Count; i++)
            {
                l += Blocks[i].Depth_M;
            }
            this.Length = l;
            this.CenterOfGravity_M = this.Length / 2;
            this.Name = vultra.Name;
        }

        /// <summary>
        /// The vendor name picks the search direction: for the two name prefixes tested, the last
        /// matching block is replaced, and otherwise the first one. The length checks stop
        /// Substring from throwing on shorter names.
        /// </summary>
        public void ReplaceSubBlock(cBlockRec vblock1, cBlockRec vblock2, PointF vpty, cWallStructure vwall)
        {
            int iblock = blocks.Count;
            if ((GlobalVar.BlockVendor.CompanyName.Length > 3 && GlobalVar.BlockVendor.CompanyName.Substring(0, 4) == "Edge") ||
                (GlobalVar.BlockVendor.CompanyName.Length > 11 && GlobalVar.BlockVendor.CompanyName.Substring(0, 12) == "GravityStone"))
            {
                for (int i = Blocks.Count - 1; i >= 0; i--)
                {
                    if (Blocks[i].LongName == vblock1.LongName)
                    {
                        vblock2.BlockOrigin = Blocks[i].BlockOrigin;
                        Blocks[i] = new cBlockRec(vblock2);
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < Blocks.Count; i++)
                {
                    if (Blocks[i].LongName == vblock1.LongName)
                    {
                        vblock2.BlockOrigin = Blocks[i].BlockOrigin;
                        Blocks[i] = new cBlockRec(vblock2);
                        break;
                    }
                }
            }

            // Example: depths 0.6 and 0.4 with densities 2000 and 2400 give Density_M
            // (1200+960)/1.0 = 2160, and block 1 is placed at x0+0.6 and vpty.Y − 0.6·sin(Tilt).
            // With no blocks, summ is 0 and Density_M becomes NaN.
            double summ = 0, density_Sum = 0, x_end = 0;
            for (int i = 0; i < Blocks.Count; i++)
            {
                density_Sum += Blocks[i].Density_M * Blocks[i].Depth_M;
                summ += Blocks[i].Depth_M;
                if (i > 0)
                {
                    if (i < Blocks.Count)
                        Blocks[i].BlockOrigin = new PointF((float)(Blocks[0].BlockOrigin.X + x_end), (float)(vpty.Y - x_end * Math.Sin(vwall.Geometry.Tilt)));
                }
                x_end = summ;
            }
            this.Density_M = density_Sum / summ;
            this.Length = summ;
            this.CenterOfGravity_M = this.Length / 2;
            this.Name = vblock2.Name;
        }
        /// <summary>
        /// Acts only when vtrple's LongName is exactly "Triple", and then replaces the matching
        /// block with vdouble through the other overload.
        /// </summary>
        public void ReplaceSubBlock(cBlockRec vtrple, cBlockRec vultra, cBlockRec vdouble, PointF vorigin, cWallStructure vwall)
        {
            int iblock = blocks.Count;
            if (vtrple.LongName == "Triple")
            {
                this.ReplaceSubBlock(vtrple, vdouble, new PointF((float)vorigin.X, (float)vorigin.Y), vwall);
            }
        }

        /// <summary>
        /// Appends the two given block objects themselves rather than copies, setting their
        /// BlockOrigin values: the first at vpty, the second at its end, lowered by its depth times
        /// tan(Tilt).
        /// </summary>
        public void AddBlocks(cBlockRec vblock1, cBlockRec vblock2, PointF vpty, cSection section)
        {
            vblock1.BlockOrigin = vpty;
            this.Blocks.Add(vblock1);

            float X_end = (float)(vpty.X + vblock1.Depth_M);
            vblock2.BlockOrigin = new PointF(X_end, (float)(vpty.Y - vblock1.Depth_M * Math.Tan(section.TheWall.Geometry.Tilt)));
            this.Blocks.Add(vblock2);

            // The sums run over the whole list, so blocks already in the row count toward Length
            // and the depth-weighted density.
            double l = 0, d_times_l = 0;
            for (int i = 0; i < Blocks.Count; i++)
            {
                l += this.Blocks[i].Depth_M;
                d_times_l += Blocks[i].Density_M * Blocks[i].Depth_M;
            }
            this.Density_M = d_times_l / l;
            this.Length = l;
            this.CenterOfGravity_M = this.Length / 2;
        }
        /// <summary>
        /// Appends a copy of vblock1 and re-lays the whole row from the origin of wall row vrow. A
        /// block of type "F0" reverses the list so that the new block comes first.
        /// </summary>
        public void AddBlocks(int vrow, cBlockRec vblock1, PointF vpty, cWallStructure vwall)
        {
            double leng = 0;
            for (int k = 0; k < vwall.WallBlocks[vrow].Blocks.Count; k++)
                leng += vwall.WallBlocks[vrow].Blocks[k].Depth_M;
            this.Blocks.Add(new cBlockRec(vblock1));

            if (vblock1.Blktype == "F0")
            {
                List<cBlockRec> reverseList = new List<cBlockRec>();
                for (int j = this.Blocks.Count - 1; j >= 0; j--)
                    reverseList.Add(this.Blocks[j]);
                this.Blocks = reverseList;
            }

            leng = 0;
            double d_times_l = 0, X_end = 0;
            for (int i = 0; i < this.Blocks.Count; i++)
            {
                leng += Blocks[i].Depth_M;
                d_times_l += Blocks[i].Density_M * Blocks[i].Depth_M;
                if (i == 0)
                {
                    // The first block is always placed at the wall row's origin, whichever block
                    // ends up first after any reversal.
                    Blocks[0].BlockOrigin = new PointF(vwall.WallBlocks[vrow].Origin.X, vwall.WallBlocks[vrow].Origin.Y);
                }
                else
                {
                    if (Blocks.Count > i - 1)
                    {
                        // Example: with Tilt 0.1 rad and a first block 0.5 deep, the second block
                        // goes at the row origin x + 0.5 and y lowered by 0.5·tan(0.1), about
                        // 0.050.
                        Blocks[i].BlockOrigin = new PointF((float)(vwall.WallBlocks[vrow].Origin.X + X_end), (float)(Blocks[0].BlockOrigin.Y - X_end * Math.Tan(vwall.Geometry.Tilt)));
                    }
                }
                X_end = leng;
            }
            this.Density_M = d_times_l / leng;
            this.Length = leng;
            this.CenterOfGravity_M = this.Length / 2;
        }
        /// <summary>
        /// Appends two blocks at the same y with no tilt drop, and adds their depths to the current
        /// Length instead of re-summing. Density_M is the depth-weighted sum over all blocks
        /// divided by that Length, which is the weighted mean only if Length already equalled the
        /// depth of the existing blocks.
        /// </summary>
        public void SubtractBlocks(cBlockRec vblock1, cBlockRec vblock2, PointF vpty)
        {
            vblock1.BlockOrigin = vpty;
            this.Blocks.Add(vblock1);
            float X_end = (float)(vpty.X + vblock1.Depth_M);
            vblock2.BlockOrigin = new PointF(X_end, (float)vpty.Y);
            this.Blocks.Add(vblock2);
            this.Length += vblock1.Depth_M + vblock2.Depth_M;
            Density_M = 0;
            for (int i = 0; i < Blocks.Count; i++)
            {
                Density_M += Blocks[i].Density_M * Blocks[i].Depth_M;
            }
            Density_M /= this.Length;
            this.CenterOfGravity_M = this.Length / 2;
        }
        /// <summary>
        /// Removes the first block of wall row vrow and gives the removed block's origin to the new
        /// first block, so that row needs at least two blocks beforehand.
        /// </summary>
        public void SubtractBlocks(int vrow, cBlockRec vultra, cWallStructure vwall, cSection section)
        {
            System.Drawing.PointF origOrigin = vwall.WallBlocks[vrow].blocks[0].BlockOrigin;
            vwall.WallBlocks[vrow].blocks.Remove(vwall.WallBlocks[vrow].blocks[0]);
            vwall.WallBlocks[vrow].blocks[0].BlockOrigin = origOrigin;
            if (vwall.WallBlocks[vrow].blocks.Count > 1)
            {
                for (int k = 1; k < vwall.WallBlocks[vrow].blocks.Count; k++)
                {
                    // Each later block is placed at the end of the one before it, with y lowered
                    // by that block's depth times sin(Tilt).
                    vwall.WallBlocks[vrow].blocks[k].BlockOrigin = new PointF((float)(vwall.WallBlocks[vrow].blocks[k - 1].BlockOrigin.X + vwall.WallBlocks[vrow].blocks[k - 1].Depth_M), (float)(vwall.WallBlocks[vrow].blocks[k - 1].BlockOrigin.Y - vwall.WallBlocks[vrow].blocks[k - 1].Depth_M * Math.Sin(section.TheWall.Geometry.Tilt)));
                }
            }
            // Length, density and centre of gravity are recomputed from this row's own block list,
            // not from the wall row edited above.
            double l = 0, d_times_l = 0;
            for (int i = 0; i < Blocks.Count; i++)
            {
                d_times_l += Blocks[i].Density_M * Blocks[i].Depth_M;
                l += Blocks[i].Depth_M;
            }
            this.Density_M = d_times_l / l;
            this.Length = l;
            this.CenterOfGravity_M = this.Length / 2;
        }
    }
}

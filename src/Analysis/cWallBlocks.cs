/*
 * Models one wall block for analysis on top of cBlockRec. It can be built from another wall block,
 * from a base record or from saved items, and SetBlock copies only identity, size, unit weight and
 * type. Saving and loading go entirely through the base class.
 */
using Serialize;
using System.Drawing;

namespace Analysis
{
    /// <summary>
    /// Calculation data for concrete, soil blocks and soil surcharge.
    /// </summary>
    public class cWallBlocks : cBlockRec
    {
        public cWallBlocks() // default constructor
        { }

        /// <summary>
        /// Copies volume and centre of gravity from another wall block, and always resets
        /// BlockOrigin to the point (0,0).
        /// </summary>
        public cWallBlocks(cWallBlocks vblocks) :
            base(vblocks)
        {
            Concrete_Vol = vblocks.Concrete_Vol;
            Concrete_CG = vblocks.Concrete_CG;
            CenterOfGravity_M = vblocks.CenterOfGravity_M;
            // A centre of gravity below 0.1 is replaced by half the depth, so a block with Depth_M
            // 0.6 and CenterOfGravity_M 0 gets 0.3.
            if (vblocks.CenterOfGravity_M < 0.1)
                CenterOfGravity_M = vblocks.Depth_M / 2.0;
            BlockOrigin = new PointF(0.0f, 0.0f);
        }

        public cWallBlocks(cBlockRec vblocks) :
            base(vblocks)
        {
            Concrete_Vol = vblocks.Concrete_Vol;
            Concrete_CG = vblocks.Concrete_CG;
            Granular_CG = vblocks.Granular_CG;
            BlockOrigin = new PointF(0.0f, 0.0f);
            // Unlike the wall-block copy, this path also takes Granular_CG and vVendor from the
            // record.
            vVendor = vblocks.vVendor;
        }

        ~cWallBlocks() // destructor
        {
        }

        /// <summary>
        /// Initialize using a serialization object.
        /// </summary>
        /// <param name="items"></param>
        public cWallBlocks(cSaveItems items)
        {
            LoadObjectData(items);
        }

        #region Serialization

        public override void LoadObjectData(cSaveItems items)
        {
            base.LoadObjectData(items);
            if (items != null)
            { }
        }

        public override void SaveObjectData(cSaveItems items)
        {
            base.SaveObjectData(items);
            if (items != null)
            { }
        }
        #endregion

        public void SetBlock(cWallBlocks vbid)
        {
            // Volume, centres of gravity and origin are left as they were.
            BlockID = vbid.BlockID;
            Name = vbid.Name;
            Height_M = vbid.Height_M;
            Width_M = vbid.Width_M;
            Density_M = vbid.Density_M;
            Depth_M = vbid.Depth_M;
            Blktype = vbid.Blktype;
        }
    }
}

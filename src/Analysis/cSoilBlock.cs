/*
 * Holds one block of retained or buried soil, or water, as plain stored values: height, width,
 * depth, top area, unit weight, weight, centroid and origin. No property computes anything, so
 * Area and Weight stay whatever a caller last set and do not follow changes to size or unit
 * weight. Blocks can be duplicated through the copy constructor or Copy. They can be written to or
 * read from a cSaveItems under fixed key names, and LoadObjectData reads the same keys that
 * SaveObjectData writes.
 */
using System.Linq;
using System.Drawing;
using Serialize;

namespace Analysis
{
    /// <summary>
    /// Class definitions for retained and buried soil surface weight calculations. This class applies to 
    /// water as well. However, soil constants are not changed for water unit weight.
    /// </summary>
    public class cSoilBlock
    {
        private double height;
        /// <summary>
        /// Get set, block height
        /// /summary>
        public double Height
        {
            get { return height; }
            set { height = value; }
        }

        private double width;
        /// <summary>
        /// get set, block width
        /// /summary>
        public double Width
        {
            get { return width; }
            set { width = value; }
        }

        private double depth;
        /// <summary>
        /// Get set, block depth (parallel towards face of wall)
        /// /summary>
        public double Depth
        {
            get { return depth; }
            set { depth = value; }
        }

        private double area;
        /// <summary>
        /// Get set, block top area
        /// /summary>
        public double Area
        {
            get { return area; }
            set { area = value; }
        }

        private double density;
        /// <summary>
        /// Get set, unit weight soil (any material or water).
        /// </summary>
        public double Density
        {
            get { return density; }
            set { density = value; }
        }

        /// <summary>
        /// Weight is stored, not derived from Density and the dimensions, so a caller that changes
        /// either must set it again.
        /// </summary>
        private double weight;
        /// <summary>
        /// get weight block
        /// </summary>
        public double Weight
        {
            get { return weight; }
            set { weight = value; }
        }

        private System.Drawing.PointF centroid;
        /// <summary>
        ///  Get set, Block centroid
        /// </summary>
        public PointF Centroid
        {
            // PointF is a struct, so the getter hands out a copy; to move the block, assign a
            // whole new point.
            get { return centroid; }
            set { centroid = value; } // position of block measured from wall datum
        }

        private System.Drawing.PointF origin;
        /// <summary>
        /// Get set, Block origin from the reference (0,0). The x-coordinate
        /// measured is measured from the wall datum. The protruding part of the 
        /// soil blocks (towards the backfill) is positive. The y-coordinate is measured from the
        /// base of the wall. 
        /// </summary>
        public PointF Origin
        {
            get { return origin; }
            set { origin = value; }
        }

        /// <summary>
        /// Default constructor, variable initializations.
        /// </summary>
        public cSoilBlock()
        { }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="soilBlock"></param>
        public cSoilBlock(cSoilBlock soilBlock)
        {
            Height = soilBlock.Height;
            Width = soilBlock.Width;
            Depth = soilBlock.Depth;
            Area = soilBlock.Area;
            Density = soilBlock.Density;
            Weight = soilBlock.Weight;
            Centroid = soilBlock.Centroid;
            // All eight values are copied, including Area and Weight, so the new block matches the
            // source exactly.
            Origin = soilBlock.Origin;
        }
        /// <summary>
        /// Create backfill soil surface behind wall..
        /// </summary>
        /// <param name="vht">Block height</param>
        /// <param name="vdepth">Block depth parallel towards the wall face</param>
        /// <param name="vdensity">Unit weight of material</param>
        /// <param name="vcentroid">Block centroid</param>
        /// <param name="vorigin">Block origin.</param>
        public cSoilBlock(double vht, double vdepth,
            double vdensity, PointF vcentroid, PointF vorigin)
        {
            // Width, Area and Weight are not set here and stay zero until the caller assigns them.
            Height = vht;
            Depth = vdepth;
            Density = vdensity;
            Centroid = vcentroid;
            Origin = vorigin;
        }

        ~cSoilBlock() // destructor
        { }
        /// <summary>
        /// Copy block measurements. 
        /// </summary>
        /// <param name="source">Soil block</param>
        public void Copy(cSoilBlock source)
        {
            // All eight values are copied, including Area and Weight, so the target matches the source.
            Height = source.Height;
            Width = source.Width;
            Depth = source.Depth;
            Area = source.Area;
            Density = source.Density;
            Weight = source.Weight;
            Centroid = source.Centroid;
            Origin = source.Origin;
        }
        #region Serialization
        /// <summary>
        /// Initialize using a serialization object.
        /// </summary>
        /// <param name="items"></param>
        public cSoilBlock(cSaveItems items)
        {
            // With null items nothing is read, so every value stays zero and centroid and origin
            // stay at (0,0).
            LoadObjectData(items);
        }

        /// <summary>
        /// Initialize using a serialization object.
        /// </summary>
        /// <param name="items"></param>
        public void LoadObjectData(cSaveItems items)
        {
            if (items != null)
            {
                // Each read names a fallback of zero, or the point (0,0) for centroid and origin.
                // The key strings must match those in SaveObjectData or saved values are not read
                // back.
                Height = items.GetValue("Height", 0.0);
                Width = items.GetValue("Width", 0.0);
                Depth = items.GetValue("Depth", 0.0);
                Area = items.GetValue("Area", 0.0);
                Density = items.GetValue("Density", 0.0);
                Weight = items.GetValue("Weight", 0.0);
                Centroid = items.GetValue("Centroid", new PointF(0.0f, 0.0f));
                Origin = items.GetValue("Origin", new PointF(0.0f, 0.0f));
            }
        }
        /// <summary>
        /// populate save items and try to ensure properties are saved.
        /// </summary>
        /// <param name="items">Items in save file</param>
        public void SaveObjectData(cSaveItems items)
        {
            // A null items writes nothing and raises no error.
            if (items != null)
            {
                // All eight values are written, including Area and Weight even though nothing here
                // derives them, so a reload restores them exactly as stored.
                items.AddValue("Height", Height);
                items.AddValue("Width", Width);
                items.AddValue("Depth", Depth);
                items.AddValue("Area", Area);
                items.AddValue("Density", Density);
                items.AddValue("Weight", Weight);
                items.AddValue("Centroid", Centroid);
                items.AddValue("Origin", Origin);
            }
        }
        #endregion
    }
}

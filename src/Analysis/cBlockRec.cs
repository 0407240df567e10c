/*
 * Holds one segmental block unit's geometry, weights, centres of gravity and shear parameters in
 * private fields, and exposes the measured values through properties that run each value through a
 * conversion on get and on set. Instances are built empty, from another unit, from explicit
 * arguments, or from a cSaveItems record; LoadObjectData and SaveObjectData must use the same key
 * names so a saved unit reads back unchanged. Copy falls back to the shared catalogue
 * GlobalVar.AllBlocksAvailable, located through Proc.FindBlock, when the source has no usable
 * height. Get_point maps block coordinates to drawing coordinates, and chFactorOfSafety reduces a
 * wall's computed and required safety factors to one pass-or-fail flag for the selected design
 * method.
 */
using System;
using System.Drawing;
using Serialize;
using System.Windows.Forms;

using MyUtilities;

namespace Analysis
{
    /// <summary>
    /// Every copy, update, load and save path below reads and writes the private fields by hand, so
    /// a new field has to be added to the copy constructor, Copy, Update, LoadObjectData and
    /// SaveObjectData, or it silently keeps its default in that path.
    /// </summary>
    public class cBlockRec
    {
        #region Global Parameters (METRIC)
        /// <summary>
        /// These fields hold the stored values. The matching _M, _V and similar properties convert
        /// on the way in and out, while the copy, update, load and save methods move the raw
        /// fields, so the stored numbers never make a round trip through both conversions.
        /// </summary>
        private double depth_m;
        private double height_m;
        private double width_m;
        private double concrete_vol;
        private double concrete_density;
        /// <summary>
        /// Centroid of the concrete part, kept in stored units; the Concrete_CG property converts X
        /// and Y separately.
        /// </summary>
        private PointF concrete_cg;
        private double density_m;
        private double centerofgravity_m;
        private double intercept_m;
        private double maxshearnormal_m;
        private double stoneintercept_m;
        private double concreteintercept_m;
        private double granular_v;
        private double granular_m;
        private double voidarea_m;
        /// <summary>
        /// Centroid of the granular fill, handled the same way as concrete_cg.
        /// </summary>
        private PointF granular_cg;
        /// <summary>
        /// Drawing anchor and shift used only by Get_point; the point's Y is measured downward from
        /// BasePt.
        /// </summary>
        private PointF BasePt;
        private PointF OffSet;
        #endregion

        #region Global Parameters

        /// <summary>
        /// Values in this region that have no unit suffix (batter, slopes, flags, names) are stored
        /// exactly as given, with no conversion.
        /// </summary>
        private int blockID;
        private string name;
        private string longName;
        private string metricName;
        private string pictureName;
        private double batter;
        private double batter1;
        private double batter2;
        private double slope;
        private double stoneSlope;
        private double concreteSlope;
        private bool blockFlags;
        private Vendor vendor;
        private PointF blockOrigin;
        private string blktype;
        private double reaVersion;
        private string softwareSupplier;
        private bool hollowUnit;
        private bool baseBlock;
        private bool srw;

        public int BlockID { get { return blockID; } set { blockID = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string LongName { get { return longName; } set { longName = value; } }
        public string MetricName { get { return metricName; } set { metricName = value; } }
        public string PictureName { get { return pictureName; } set { pictureName = value; } }

        /// <summary>
        /// Reads apply mt_ft to the stored field and writes apply mt, so a caller's value and the
        /// field are not the same number. The other converted properties below follow the same
        /// pattern with their own pair of conversions.
        /// </summary>
        public double Depth_M { get { return depth_m.mt_ft(); } set { depth_m = value.mt(); } }
        public double Height_M { get { return height_m.mt_ft(); } set { height_m = value.mt(); } }
        public double Width_M { get { return width_m.mt_ft(); } set { width_m = value.mt(); } }
        /// <summary>
        /// A volume uses the mt3 pair, not the length pair, so it must not be set through a length
        /// property.
        /// </summary>
        public double Concrete_Vol { get { return concrete_vol.mt3_ft3(); } set { concrete_vol = value.mt3(); } }
        public double Concrete_Density { get { return concrete_density.kNm3_pcf(); } set { concrete_density = value.kNm3(); } }
        /// <summary>
        /// The getter builds a new PointF, so changing X or Y on the returned value does not touch
        /// the stored centroid. The point has to be assigned back through the setter.
        /// </summary>
        public PointF Concrete_CG
        {
            get
            {
                return new PointF((float)concrete_cg.X.mt_ft(), (float)concrete_cg.Y.mt_ft());
            }
            set
            {
                // Each coordinate is converted in double and cast back to float, so a stored
                // centroid carries float precision only.
                concrete_cg.X = (float)value.X.mt();
                concrete_cg.Y = (float)value.Y.mt();
            }
        }
        public double Density_M { get { return density_m.kNm3_pcf(); } set { density_m = value.kNm3(); } }
        /// <summary>
        /// A stored zero means the value was never set; the getter then reports half the depth. For
        /// example, depth_m 0.4 gives 0.2, which is then passed through mt_ft like a set value.
        /// </summary>
        public double CenterOfGravity_M
        {
            get
            {
                if (centerofgravity_m == 0) return (depth_m / 2).mt_ft();
                else return centerofgravity_m.mt_ft();
            }
            set { centerofgravity_m = value.mt(); }
        }
        public double Batter { get { return batter; } set { batter = value; } }
        public double Batter1 { get { return batter1; } set { batter1 = value; } }
        public double Batter2 { get { return batter2; } set { batter2 = value; } }
        public double Slope { get { return slope; } set { slope = value; } }
        /// <summary>
        /// Intercepts and maximum normal stress use the kNm2 pair. Slope values beside them are
        /// plain numbers without conversion.
        /// </summary>
        public double Intercept_M { get { return intercept_m.kNm2_psf(); } set { intercept_m = value.kNm2(); } }
        public double MaxShearNormal_M { get { return maxshearnormal_m.kNm2_psf(); } set { maxshearnormal_m = value.kNm2(); } }

        public double StoneSlope { get { return stoneSlope; } set { stoneSlope = value; } }
        public double StoneIntercept_M { get { return stoneintercept_m.kNm2_psf(); } set { stoneintercept_m = value.kNm2(); } }
        public double ConcreteSlope { get { return concreteSlope; } set { concreteSlope = value; } }
        public double ConcreteIntercept_M { get { return concreteintercept_m.kNm2_psf(); } set { concreteintercept_m = value.kNm2(); } }
        public double Granular_V { get { return granular_v.mt3_ft3(); } set { granular_v = value.mt3(); } }
        public double Granular_M { get { return granular_m.kNm3_pcf(); } set { granular_m = value.kNm3(); } }
        /// <summary>
        /// The void area goes through the volume conversion pair, the same one used by Concrete_Vol
        /// and Granular_V.
        /// </summary>
        public double VoidArea_M { get { return voidarea_m.mt3_ft3(); } set { voidarea_m = value.mt3(); } }
        public PointF Granular_CG
        {
            get
            {
                return new PointF((float)granular_cg.X.mt_ft(), (float)granular_cg.Y.mt_ft());
            }
            set
            {
                granular_cg.X = (float)value.X.mt();
                granular_cg.Y = (float)value.Y.mt();
            }
        }
        public bool BlockFlags { get { return blockFlags; } set { blockFlags = value; } }
        /// <summary>
        /// The vendor is assigned as given. The copy paths also assign it directly instead of
        /// building a new Vendor.
        /// </summary>
        public Vendor vVendor { get { return vendor; } set { vendor = value; } }
        public PointF BlockOrigin { get { return blockOrigin; } set { blockOrigin = value; } }
        public string Blktype { get { return blktype; } set { blktype = value; } }
        public double REAVersion { get { return reaVersion; } set { reaVersion = value; } }
        public string SoftwareSupplier { get { return softwareSupplier; } set { softwareSupplier = value; } }
        public bool HollowUnit { get { return hollowUnit; } set { hollowUnit = value; } }
        public bool hasBaseBlock { get { return baseBlock; } set { baseBlock = value; } }
        public bool isSRW { get { return srw; } set { srw = value; } }

        #endregion

        #region Constructor

        /// <summary>
        /// Leaves every field at its default: zero sizes, null strings and vendor, and an empty
        /// origin.
        /// </summary>
        public cBlockRec()
        {
        }

        /// <summary>
        /// Copies the raw stored fields, not the properties, so no unit conversion is applied. A
        /// null source returns an instance with every field at its default.
        /// </summary>
        public cBlockRec(cBlockRec vblocks)
        {
            if (vblocks == null) return;
            BlockID = vblocks.BlockID;
            Name = vblocks.Name;
            // Each name is read inside its own try block, so a failure on one sets only that name
            // to an empty string and the copy continues.
            try
            { LongName = vblocks.LongName; }
            catch { LongName = ""; }
            try
            { MetricName = vblocks.MetricName; }
            catch { MetricName = ""; }
            try
            { PictureName = vblocks.PictureName; }
            catch { PictureName = ""; }

            // Fields are copied directly so the stored values move unchanged; assigning through
            // Height_M and the others would convert values that are already stored.
            height_m = vblocks.height_m;
            width_m = vblocks.width_m;
            depth_m = vblocks.depth_m;
            concrete_vol = vblocks.concrete_vol;
            concrete_cg = vblocks.concrete_cg;
            concrete_density = vblocks.concrete_density;
            density_m = vblocks.density_m;

            centerofgravity_m = vblocks.centerofgravity_m;
            // A stored centre of gravity below 0.1 is replaced by the concrete centroid's X. A
            // zero would otherwise make CenterOfGravity_M fall back to half the depth. Example:
            // centerofgravity_m 0.05 with concrete_cg.X 0.18 stores 0.18.
            if (vblocks.centerofgravity_m < 0.1) centerofgravity_m = vblocks.concrete_cg.X;
            Batter = vblocks.Batter;
            Batter1 = vblocks.Batter1;
            Batter2 = vblocks.Batter2;
            Slope = vblocks.Slope;
            intercept_m = vblocks.intercept_m;
            StoneSlope = vblocks.StoneSlope;
            stoneintercept_m = vblocks.stoneintercept_m;
            ConcreteSlope = vblocks.ConcreteSlope;
            concreteintercept_m = vblocks.concreteintercept_m;
            granular_v = vblocks.granular_v;
            granular_m = vblocks.granular_m;
            granular_cg = vblocks.granular_cg;
            voidarea_m = vblocks.voidarea_m;
            BlockOrigin = vblocks.BlockOrigin;
            // A missing block type only raises a message box; the null is still copied on the next
            // line.
            if (vblocks.Blktype == null) MessageBox.Show("null blocktype");
            Blktype = vblocks.Blktype;
            vVendor = vblocks.vVendor;
            SoftwareSupplier = vblocks.SoftwareSupplier;
            HollowUnit = vblocks.HollowUnit;
            hasBaseBlock = vblocks.hasBaseBlock;
            isSRW = vblocks.isSRW;
        }

        /// <summary>
        /// Every measured argument goes through its property setter, so arguments must be in the
        /// units the properties return, not in stored units. ConcreteSlope, concrete intercept,
        /// BlockFlags, BlockOrigin and REAVersion are not parameters and keep their defaults.
        /// </summary>
        public cBlockRec(int vid, string vi, string viln, string vmn, string vpn,
            double vht, double vwidth, double vdepth, double vdensity, PointF vcg, double vconcreteVol, double vconcreteDen, double vbatter, double vbatter1, double vbatter2, double vslope, double vintercept,
            double vstoneslp, double vstoneintcp, double vgranular_v, double vgranular_m, PointF vgranular_cg, double vvoidarea,
            string vblktype, Vendor vvendor, string vsoftwaresupplier, bool vhollowunit, bool vhasBaseBlock, bool visSRW)
        {
            BlockID = vid;
            Name = vi;
            LongName = viln;
            MetricName = vmn;
            PictureName = vpn;
            Height_M = vht;
            Width_M = vwidth;
            Depth_M = vdepth;
            Density_M = vdensity;
            Concrete_CG = vcg;
            Concrete_Vol = vconcreteVol;
            Concrete_Density = vconcreteDen;
            Batter = vbatter;
            Batter1 = vbatter1;
            Batter2 = vbatter2;
            Slope = vslope;
            Intercept_M = vintercept;
            VoidArea_M = vvoidarea;
            StoneSlope = vstoneslp;
            StoneIntercept_M = vstoneintcp;
            Granular_V = vgranular_v;
            Granular_M = vgranular_m;
            Granular_CG = vgranular_cg;
            VoidArea_M = vvoidarea;
            Blktype = vblktype;
            vVendor = vvendor;
            SoftwareSupplier = vsoftwaresupplier;
            HollowUnit = vhollowunit;
            hasBaseBlock = vhasBaseBlock;
            isSRW = visSRW;
        }

        /// <summary>
        /// Overwrites this instance from source. The identity strings are always taken from source
        /// first. Geometry and shear data come either from source itself or, when source has no
        /// usable height, from the matching catalogue entry.
        /// </summary>
        public void Copy(cBlockRec source)
        {
            BlockID = source.BlockID;
            Name = source.Name;
            LongName = source.LongName;
            MetricName = source.MetricName;
            PictureName = source.PictureName;
            SoftwareSupplier = source.SoftwareSupplier;
            // Height_M returns the converted height, and it is compared with Util.ft_mt(0.2f). A
            // source with zero height, such as one built from only a name, always takes the
            // catalogue branch.
            if (source.Height_M > MyUtilities.Util.ft_mt(0.2f))
            {
                // Raw fields are copied, so no unit conversion happens in this branch; isSRW and
                // REAVersion are not taken from source here.
                depth_m = source.depth_m;
                height_m = source.height_m;
                width_m = source.width_m;
                density_m = source.density_m;
                concrete_cg = source.concrete_cg;
                concrete_vol = source.concrete_vol;
                concrete_density = source.concrete_density;
                granular_v = source.granular_v;
                granular_m = source.granular_m;
                granular_cg = source.granular_cg;

                centerofgravity_m = source.centerofgravity_m;
                Slope = source.Slope;
                intercept_m = source.intercept_m;
                StoneSlope = source.StoneSlope;
                stoneintercept_m = source.stoneintercept_m;
                ConcreteSlope = source.ConcreteSlope;
                concreteintercept_m = source.concreteintercept_m;
                BlockFlags = source.BlockFlags;
                voidarea_m = source.voidarea_m;
                BlockOrigin = source.BlockOrigin;
                Blktype = source.Blktype;
                Batter = source.Batter;
                Batter1 = source.Batter1;
                Batter2 = source.Batter2;
                vVendor = source.vVendor;
                HollowUnit = source.HollowUnit;
                hasBaseBlock = source.hasBaseBlock;
            }
            else
            {
                // Starts at -1 so a lookup that finds nothing falls into the not-found case below.
                int b = -1;
                // A LongName of "StoneWall_II" searches with that string in both arguments; every
                // other unit searches under the current GlobalVar.BlockVendor company name.
                if (source.LongName == "StoneWall_II") b = Proc.FindBlock("StoneWall_II", source.LongName);
                else
                    b = Proc.FindBlock(GlobalVar.BlockVendor.CompanyName, source.LongName);
                // When the unit is not found, a message is shown and the method returns. The names
                // copied above stay overwritten, while all geometry keeps this instance's previous
                // values.
                if (b == -1)
                {
                    MessageBox.Show("Unit not found" + GlobalVar.BlockVendor.CompanyName + ": " + source.LongName);
                    return;
                }
                // Geometry and shear fields are taken from the catalogue entry at index b, and
                // always as raw stored fields.
                depth_m = GlobalVar.AllBlocksAvailable[b].depth_m;
                height_m = GlobalVar.AllBlocksAvailable[b].height_m;
                width_m = GlobalVar.AllBlocksAvailable[b].width_m;
                density_m = GlobalVar.AllBlocksAvailable[b].density_m;
                concrete_cg = GlobalVar.AllBlocksAvailable[b].concrete_cg;
                concrete_vol = GlobalVar.AllBlocksAvailable[b].concrete_vol;
                concrete_density = GlobalVar.AllBlocksAvailable[b].concrete_density;
                granular_v = GlobalVar.AllBlocksAvailable[b].granular_v;
                granular_m = GlobalVar.AllBlocksAvailable[b].granular_m;
                granular_cg = GlobalVar.AllBlocksAvailable[b].granular_cg;

                centerofgravity_m = GlobalVar.AllBlocksAvailable[b].centerofgravity_m;
                Slope = GlobalVar.AllBlocksAvailable[b].Slope;
                intercept_m = GlobalVar.AllBlocksAvailable[b].intercept_m;
                StoneSlope = GlobalVar.AllBlocksAvailable[b].StoneSlope;
                stoneintercept_m = GlobalVar.AllBlocksAvailable[b].stoneintercept_m;
                ConcreteSlope = GlobalVar.AllBlocksAvailable[b].ConcreteSlope;
                concreteintercept_m = GlobalVar.AllBlocksAvailable[b].concreteintercept_m;
                BlockFlags = GlobalVar.AllBlocksAvailable[b].BlockFlags;
                voidarea_m = GlobalVar.AllBlocksAvailable[b].voidarea_m;
                // BlockOrigin is always taken from source, never from the catalogue, so the unit
                // keeps its position in the wall.
                BlockOrigin = source.BlockOrigin;
                vVendor = GlobalVar.AllBlocksAvailable[b].vVendor;
                Blktype = GlobalVar.AllBlocksAvailable[b].Blktype;
                Batter = GlobalVar.AllBlocksAvailable[b].Batter;
                Batter1 = GlobalVar.AllBlocksAvailable[b].Batter1;
                Batter2 = GlobalVar.AllBlocksAvailable[b].Batter2;
                // This second assignment runs after the catalogue vendor at the earlier line, so
                // vVendor always ends up as source's vendor.
                vVendor = source.vVendor;
                HollowUnit = GlobalVar.AllBlocksAvailable[b].HollowUnit;
                hasBaseBlock = GlobalVar.AllBlocksAvailable[b].hasBaseBlock;
                isSRW = GlobalVar.AllBlocksAvailable[b].isSRW;
            }
        }

        /// <summary>
        /// Writes only to voriginal and never reads or changes this instance. concrete_density,
        /// BlockOrigin, vVendor and REAVersion in voriginal are left as they were.
        /// </summary>
        public void Update(cBlockRec voriginal, cBlockRec source)
        {
            voriginal.BlockID = source.BlockID;
            voriginal.Name = source.Name;
            voriginal.LongName = source.LongName;
            voriginal.MetricName = source.MetricName;
            voriginal.PictureName = source.PictureName;

            voriginal.depth_m = source.depth_m;
            voriginal.height_m = source.height_m;
            voriginal.width_m = source.width_m;
            voriginal.density_m = source.density_m;
            voriginal.concrete_cg = source.concrete_cg;
            voriginal.concrete_vol = source.concrete_vol;
            voriginal.granular_v = source.granular_v;
            voriginal.granular_m = source.granular_m;
            voriginal.granular_cg = source.granular_cg;

            // The centre of gravity is always reset to half of source's depth, whatever source
            // stored. Example: depth_m 0.3 gives 0.15.
            voriginal.centerofgravity_m = source.depth_m / 2;
            voriginal.Slope = source.Slope;
            voriginal.intercept_m = source.intercept_m;
            voriginal.StoneSlope = source.StoneSlope;
            voriginal.stoneintercept_m = source.stoneintercept_m;
            voriginal.ConcreteSlope = source.ConcreteSlope;
            voriginal.concreteintercept_m = source.concreteintercept_m;
            voriginal.BlockFlags = source.BlockFlags;
            voriginal.voidarea_m = source.voidarea_m;
            voriginal.Blktype = source.Blktype;
            voriginal.Batter = source.Batter;
            voriginal.Batter1 = source.Batter1;
            voriginal.Batter2 = source.Batter2;
            voriginal.SoftwareSupplier = source.SoftwareSupplier;
            voriginal.HollowUnit = source.HollowUnit;
            voriginal.hasBaseBlock = source.hasBaseBlock;
            voriginal.isSRW = source.isSRW;
        }

        /// <summary>
        /// Builds the unit straight from a saved record; a null record leaves every field at its
        /// default, as the parameterless constructor does.
        /// </summary>
        public cBlockRec(cSaveItems items) { LoadObjectData(items); }

        /// <summary>
        /// Each key is read with a default, so a record written before a key existed still loads.
        /// Missing numbers become 0, missing points become (0,0), and missing flags become false.
        /// </summary>
        public virtual void LoadObjectData(cSaveItems items)
        {
            if (items != null)
            {
                BlockID = items.GetValue("BlockID", 0);
                Name = items.GetValue("Name", "");
                // Each name is checked again after the read, so a null from GetValue becomes an
                // empty string and later string use needs no null check.
                if (Name == null) Name = "";
                LongName = items.GetValue("LongName", "");
                if (LongName == null) LongName = "";
                MetricName = items.GetValue("MetricName", "");
                if (MetricName == null) MetricName = "";
                PictureName = items.GetValue("PictureName", "");
                if (PictureName == null) PictureName = "";

                // Values go straight into the fields, because SaveObjectData writes raw fields;
                // reading through the properties would convert them a second time.
                depth_m = items.GetValue("Depth_M", 0d);
                height_m = items.GetValue("Height_M", 0d);
                width_m = items.GetValue("Width_M", 0d);
                density_m = items.GetValue("Density_M", 0d);

                Batter = items.GetValue("Batter", 0d);
                Batter1 = items.GetValue("Batter1", 0d);
                Batter2 = items.GetValue("Batter2", 0d);
                concrete_vol = items.GetValue("ConcreteVol", 0d);
                concrete_cg = items.GetValue("ConcreteCG", new PointF(0, 0));
                concrete_density = items.GetValue("ConcreteDensity", 0d);
                Batter1 = items.GetValue("Batter1", 0d);
                Batter2 = items.GetValue("Batter2", 0d);
                granular_v = items.GetValue("Granular_V", 0d);
                granular_m = items.GetValue("Granular_M", 0d);
                granular_cg = items.GetValue("GranularCG", new PointF(0, 0));
                // A missing or zero value makes CenterOfGravity_M report half the depth.
                centerofgravity_m = items.GetValue("CenterofGravity_M", 0.0);
                Slope = items.GetValue("Slope", 0d);
                intercept_m = items.GetValue("Intercept_M", 0d);
                StoneSlope = items.GetValue("StoneSlope", 0d);
                stoneintercept_m = items.GetValue("StoneIntercept_M", 0d);
                ConcreteSlope = items.GetValue("ConcreteSlope", 0d);
                concreteintercept_m = items.GetValue("ConcreteIntercept_M", 0d);
                BlockFlags = items.GetValue("BlockFlags", false);
                voidarea_m = items.GetValue("VoidArea_M", 0d);
                BlockOrigin = items.GetValue("Origin", new PointF(0, 0));
                Blktype = items.GetValue("Blktype", "");
                // The vendor is always rebuilt from the nested "Vendor" object, even when the
                // record lacks one; what Vendor does with missing items decides the result.
                vVendor = new Vendor(items.GetObjectItems("Vendor"));
                REAVersion = items.GetValue("Version", 0.0);
                SoftwareSupplier = items.GetValue("SoftwareSupplier", "");
                HollowUnit = items.GetValue("HollowUnit", false);
                hasBaseBlock = items.GetValue("hasBaseBlock", false);
                isSRW = items.GetValue("isSRW", false);
            }
        }

        /// <summary>
        /// Key names must stay identical to those read in LoadObjectData, including the ones that
        /// differ from property names ("ConcreteCG", "GranularCG", "Origin", "Version"). A renamed
        /// key loads as its default.
        /// </summary>
        public virtual void SaveObjectData(cSaveItems items)
        {
            if (items != null)
            {
                items.AddValue("BlockID", BlockID);
                // Name is written only when non-null. On load the missing key and the null check
                // both turn it into an empty string, so the round trip still gives "".
                if (Name != null)
                    items.AddValue("Name", Name);
                if (LongName != null)
                    items.AddValue("LongName", LongName);
                else
                    items.AddValue("LongName", "");
                if (MetricName != null)
                    items.AddValue("MetricName", MetricName);
                else
                    items.AddValue("MetricName", "");
                if (PictureName != null)
                    items.AddValue("PictureName", PictureName);
                else
                    items.AddValue("PictureName", "");

                // Raw stored fields are saved, so the file holds stored units no matter which
                // units the properties use.
                items.AddValue("Depth_M", depth_m);
                items.AddValue("Height_M", height_m);
                items.AddValue("Width_M", width_m);
                items.AddValue("Density_M", density_m);
                items.AddValue("ConcreteVol", concrete_vol);
                items.AddValue("ConcreteCG", concrete_cg);
                items.AddValue("ConcreteDensity", concrete_density);
                items.AddValue("Batter", Batter);
                items.AddValue("Batter1", Batter1);
                items.AddValue("Batter2", Batter2);
                items.AddValue("Granular_V", granular_v);
                items.AddValue("Granular_M", granular_m);
                items.AddValue("GranularCG", granular_cg);
                items.AddValue("CenterofGravity_M", centerofgravity_m);
                items.AddValue("Slope", Slope);
                items.AddValue("Intercept_M", intercept_m);
                items.AddValue("StoneSlope", StoneSlope);
                items.AddValue("StoneIntercept_M", stoneintercept_m);
                items.AddValue("ConcreteSlope", ConcreteSlope);
                items.AddValue("ConcreteIntercept_M", concreteintercept_m);
                items.AddValue("BlockFlags", BlockFlags);
                items.AddValue("VoidArea_M", voidarea_m);
                items.AddValue("Origin", BlockOrigin);
                items.AddValue("Blktype", Blktype);
                // The vendor is written as a nested object under "Vendor", matching the
                // GetObjectItems call in LoadObjectData.
                vVendor.SaveObjectData(items.AddObject("Vendor"));
                items.AddValue("Version", REAVersion);
                items.AddValue("SoftwareSupplier", SoftwareSupplier);
                items.AddValue("HollowUnit", HollowUnit);
                items.AddValue("hasBaseBlock", hasBaseBlock);
                items.AddValue("isSRW", isSRW);
            }
        }
        #endregion

        #region Drawing Functions clWallEngineering application
        /// <summary>
        /// Maps a point in block coordinates to drawing coordinates. X is shifted right from
        /// BasePt, and Y is subtracted because drawing Y grows downward. Example: BasePt (100,200),
        /// OffSet (5,10), x 2, y 3 gives (107,187).
        /// </summary>
        public PointF Get_point(float x, float y)
        {
            PointF pt = new PointF(
                (float)(BasePt.X + (x + OffSet.X)),
                (float)(BasePt.Y - (y + OffSet.Y))
                );
            return pt;
        }
        #endregion

        #region Reinforced Concrete Analysis

        #region Functions
        /// <summary>
        /// Returns true when the wall fails any static check (collected in o_overturning) or any
        /// seismic check (collected in o_VoidsFilled), comparing computed factors in vws.OFoS and
        /// vws.seisOFoS against required ones in the IFoS objects. The checks are chosen by
        /// GlobalVar.Gravity, then by whether vorigin.Y is below 0.1, then by the section's design
        /// method.
        /// </summary>
        private bool chFactorOfSafety(cSection _section, cWallStructure vws, PointF vorigin)
        {
            // Both flags start false, so a design method with no branch below passes that part of
            // the check.
            bool o_overturning = false;
            bool o_VoidsFilled = false;
            if (GlobalVar.Gravity)
            {
                // These eccentricity limits are always read from the section's wall, not from vws.
                // e2 is used where the leveling pad is thick enough, or above the base.
                double ecc = _section.TheWall.IFoS.Eccentricity;
                double e2 = _section.TheWall.IFoS.EccentricityWall;
                // An origin Y below 0.1 selects the checks for the base of the wall (foundation
                // sliding and bearing); higher origins take the branch for sections above the
                // base.
                if (vorigin.Y < 0.1)
                {
                    if (_section.DesignMethod != TDesignMethod.AASHTO_LRFD && _section.DesignMethod != TDesignMethod.AASHTO_LRFD_2012 && _section.DesignMethod != TDesignMethod.CAN_CSA_S6 && _section.DesignMethod != TDesignMethod.K_Stiffness)
                    {
                        // Non-LRFD methods fail when any computed factor is below its required
                        // one. Foundation sliding is compared with the ordinary sliding limit.
                        o_overturning = (vws.OFoS.Gr_Overturning < vws.IFoS.Gr_Overturning ||
                            vws.OFoS.Sliding < vws.IFoS.Sliding || vws.OFoS.SlidingFndn < vws.IFoS.Sliding || vws.OFoS.Bearing_GR < vws.IFoS.Bearing_GR);
                        // Seismic sliding values are rounded to two places before comparing. For
                        // example, 1.496 rounds to 1.50 and passes a 1.5 limit, while 1.494 rounds
                        // to 1.49 and fails.
                        if (vws.Seismic.SeismicOn) o_VoidsFilled = (vws.seisOFoS.Gr_Overturning < vws.seisIFoS.Gr_Overturning ||
                            Math.Round(vws.seisOFoS.Sliding, 2) < vws.seisIFoS.Sliding || Math.Round(vws.seisOFoS.SlidingFndn, 2) < vws.seisIFoS.SlidingFndn || vws.seisOFoS.Bearing_GR < vws.seisIFoS.Bearing_GR);
                    }
                    else if (_section.DesignMethod == TDesignMethod.AASHTO_LRFD)
                    {
                        // With a concrete leveling pad, sliding is checked first, and eccentricity
                        // is tested only when both sliding values pass. The else after the
                        // thickness test belongs to that test, not to the sliding check.
                        if (vws.LevelingPad == LevelingPdTypes.lpConcrete)
                        {
                            // Sliding is compared against 1 after rounding, so 0.996 becomes 1.00
                            // and passes, and 0.994 becomes 0.99 and fails.
                            o_overturning = Math.Round(vws.OFoS.Sliding, 2) < 1 || Math.Round(vws.OFoS.SlidingFndn, 2) < 1;
                            // A pad at least LvlPadLimit thick lets the wall eccentricity use the
                            // e2 limit; a thinner pad holds both eccentricities to ecc.
                            if (!o_overturning)
                                if (_section.TheWall.Geometry.LPThickness >= GlobalVar.Preferences.LvlPadLimit)
                                    o_overturning = Math.Round(vws.OFoS.Eccentricity_S1a, 2) > e2 || Math.Round(vws.OFoS.Eccentricity_S1aF, 2) > ecc;
                                else o_overturning = Math.Round(vws.OFoS.Eccentricity_S1a, 2) > ecc || Math.Round(vws.OFoS.Eccentricity_S1aF, 2) > ecc;
                        }
                        else o_overturning = (vws.OFoS.Sliding < 1 || Math.Round(vws.OFoS.Eccentricity_S1a, 2) > ecc || Math.Round(vws.OFoS.SlidingFndn, 2) < 1);
                        // The seismic eccentricity counts only when it is positive, so a zero or
                        // negative value never fails here.
                        if (vws.Seismic.SeismicOn)
                            o_VoidsFilled = (Math.Round(vws.seisOFoS.Sliding, 2) < 1 ||
                                ((vws.seisOFoS.Eccentricity_S1aF > 0 && Math.Round(vws.seisOFoS.Eccentricity_S1aF, 2) > ecc)) || vws.seisOFoS.SlidingFndn < 1);
                    }
                    else if (_section.DesignMethod == TDesignMethod.AASHTO_LRFD_2012 || _section.DesignMethod == TDesignMethod.CAN_CSA_S6 || _section.DesignMethod == TDesignMethod.K_Stiffness)
                    {
                        // Same concrete-pad order as the AASHTO_LRFD branch, shared by the 2012
                        // edition, CAN_CSA_S6 and K_Stiffness.
                        if (vws.LevelingPad == LevelingPdTypes.lpConcrete)
                        {
                            o_overturning = Math.Round(vws.OFoS.Sliding, 2) < 1 || Math.Round(vws.OFoS.SlidingFndn, 2) < 1;
                            if (!o_overturning)
                                if (_section.TheWall.Geometry.LPThickness >= GlobalVar.Preferences.LvlPadLimit)
                                    o_overturning = Math.Round(vws.OFoS.Eccentricity_S1a, 2) > e2 || Math.Round(vws.OFoS.Eccentricity_S1aF, 2) > ecc;
                                else o_overturning = Math.Round(vws.OFoS.Eccentricity_S1a, 2) > ecc || Math.Round(vws.OFoS.Eccentricity_S1aF, 2) > ecc;
                        }
                        else o_overturning = (vws.OFoS.Sliding < 1 || Math.Round(vws.OFoS.Eccentricity_S1a, 2) > ecc || Math.Round(vws.OFoS.SlidingFndn, 2) < 1);
                        // Seismic checks for these methods test the Pae and Pir cases separately;
                        // either case's positive eccentricity over ecc, or either foundation
                        // sliding below 1, fails the wall.
                        if (vws.Seismic.SeismicOn)
                            o_VoidsFilled = (Math.Round(vws.seisOFoS.Sliding, 2) < 1 ||
                                ((vws.seisOFoS.Eccentricity_Pae_S1aF > 0 && Math.Round(vws.seisOFoS.Eccentricity_Pae_S1aF, 2) > ecc)) ||
                                ((vws.seisOFoS.Eccentricity_Pir_S1aF > 0 && Math.Round(vws.seisOFoS.Eccentricity_Pir_S1aF, 2) > ecc)) ||
                                (vws.seisOFoS.SlidingPaeFndn < 1) ||
                                vws.seisOFoS.SlidingPirFndn < 1);
                    }
                }
                else
                {
                    // Above the base only the listed methods are checked; K_Stiffness has no
                    // branch here, so its result comes only from the static and seismic flags
                    // staying false.
                    if (_section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
                    {
                        o_overturning = (vws.OFoS.Gr_Overturning < vws.IFoS.Gr_Overturning || vws.OFoS.Sliding < vws.IFoS.Sliding);
                        if (vws.Seismic.SeismicOn) o_VoidsFilled = Math.Round(vws.seisOFoS.Gr_Overturning, 2) < vws.seisIFoS.Gr_Overturning
                                || Math.Round(vws.seisOFoS.Sliding, 2) < vws.seisIFoS.Sliding;
                    }
                    else if (_section.DesignMethod == TDesignMethod.AASHTO_2002)
                    {
                        // The overturning limit is the internal one, and both values are rounded
                        // before comparing. Example: 1.995 rounds to 2.00 and meets a 2.0 limit.
                        o_overturning = Math.Round(vws.OFoS.Gr_Overturning, 2) < vws.IFoS.Gr_Overturning_Internal || Math.Round(vws.OFoS.Sliding, 2) < vws.IFoS.Sliding;
                        // The seismic overturning limit is 0.75 of the static internal limit, for
                        // example 2.0 gives 1.5. The seismic sliding limit comes from the
                        // section's wall, not from vws.
                        if (vws.Seismic.SeismicOn) o_VoidsFilled = vws.seisOFoS.Gr_Overturning < (0.75 * vws.IFoS.Gr_Overturning_Internal) ||
                            Math.Round(vws.seisOFoS.Sliding, 2) < _section.TheWall.seisIFoS.Sliding;
                    }
                    else if (_section.DesignMethod == TDesignMethod.AASHTO_LRFD)
                    {
                        // Static eccentricity counts only when zero or positive and, after
                        // rounding to two places, above e2. For example, 0.3349 rounds to 0.33 and
                        // does not exceed a 0.33 limit.
                        o_overturning = (vws.OFoS.Eccentricity_S1a >= 0 && Math.Round(vws.OFoS.Eccentricity_S1a, 2) > e2);
                        if (vws.Seismic.SeismicOn) o_VoidsFilled = (vws.seisOFoS.Eccentricity_S1a > 0 && Math.Round(vws.seisOFoS.Eccentricity_S1a, 2) > e2);
                    }
                    else if (_section.DesignMethod == TDesignMethod.AASHTO_LRFD_2012)
                    {
                        o_overturning = (vws.OFoS.Eccentricity_S1a >= 0 && Math.Round(vws.OFoS.Eccentricity_S1a, 2) > e2);
                        // The Pae case needs a positive eccentricity to fail, while the Pir case
                        // is compared against e2 with no sign test.
                        if (vws.Seismic.SeismicOn) o_VoidsFilled = ((vws.seisOFoS.Eccentricity_Pae_S1a > 0 && Math.Round(vws.seisOFoS.Eccentricity_Pae_S1a, 2) > e2) || (Math.Round(vws.seisOFoS.Eccentricity_Pir_S1a, 2) > e2));
                    }
                    else if (_section.DesignMethod == TDesignMethod.CAN_CSA_S6)
                    {
                        o_overturning = (vws.OFoS.Eccentricity_S1a >= 0 && Math.Round(vws.OFoS.Eccentricity_S1a, 2) > e2);
                        if (vws.Seismic.SeismicOn) o_VoidsFilled = ((vws.seisOFoS.Eccentricity_Pae_S1a > 0 && Math.Round(vws.seisOFoS.Eccentricity_Pae_S1a, 2) > e2) || (Math.Round(vws.seisOFoS.Eccentricity_Pir_S1a, 2) > e2));
                    }
                }
            }
            else
            {
                //not gravity
                if (vorigin.Y < 0.1)
                {
                    // Without gravity analysis, non-LRFD methods compare plain overturning and
                    // bearing instead of the Gr_ values. Static overturning is still held to the
                    // Gr_Overturning limit.
                    if (_section.DesignMethod != TDesignMethod.AASHTO_LRFD && _section.DesignMethod != TDesignMethod.AASHTO_LRFD_2012 && _section.DesignMethod != TDesignMethod.CAN_CSA_S6 && _section.DesignMethod != TDesignMethod.K_Stiffness)
                    {
                        o_overturning = (vws.OFoS.Overturning < vws.IFoS.Gr_Overturning ||
                            vws.OFoS.Sliding < vws.IFoS.Sliding || vws.OFoS.Bearing < vws.IFoS.Bearing);
                        if (vws.Seismic.SeismicOn) o_VoidsFilled = (vws.seisOFoS.Overturning < vws.seisIFoS.Overturning ||
                            vws.seisOFoS.Sliding < vws.seisIFoS.Sliding || vws.seisOFoS.Bearing < vws.seisIFoS.Bearing);
                    }
                    else
                    {
                        // LRFD-type methods fail on a positive rounded eccentricity in S1a or S1b
                        // above the limit, or on either LRFD bearing factor below 1.
                        o_overturning = (Math.Round(vws.OFoS.Eccentricity_S1a, 2) > 0 &&
                            Math.Round(vws.OFoS.Eccentricity_S1a, 2) > vws.IFoS.Eccentricity) ||
                            (vws.OFoS.Eccentricity_s1b > 0 && Math.Round(vws.OFoS.Eccentricity_s1b, 2) > vws.IFoS.Eccentricity) || (vws.OFoS.BearingLRFD_S1a < 1) || (vws.OFoS.BearingLRFD_S1b < 1);
                        // The seismic eccentricities here are compared without a sign test, unlike
                        // the static ones above.
                        if (vws.Seismic.SeismicOn) o_VoidsFilled = (Math.Round(vws.seisOFoS.Eccentricity_S1a, 2) > vws.seisIFoS.Eccentricity) ||
                           (Math.Round(vws.seisOFoS.Eccentricity_s1b, 2) > vws.seisIFoS.Eccentricity)
                           || (vws.seisOFoS.BearingLRFD_S1a < 1) || (vws.seisOFoS.BearingLRFD_S1b < 1);
                    }
                }
                else
                {
                    if (_section.DesignMethod != TDesignMethod.AASHTO_LRFD && _section.DesignMethod != TDesignMethod.AASHTO_LRFD_2012 && _section.DesignMethod != TDesignMethod.CAN_CSA_S6 && _section.DesignMethod != TDesignMethod.K_Stiffness)
                    {
                        o_overturning = (vws.OFoS.Overturning < vws.IFoS.Gr_Overturning ||
                            vws.OFoS.Sliding < vws.IFoS.Sliding || vws.OFoS.Bearing < vws.IFoS.Bearing);
                        if (vws.Seismic.SeismicOn) o_VoidsFilled = (vws.seisOFoS.Overturning < vws.seisIFoS.Overturning ||
                            vws.seisOFoS.Sliding < vws.seisIFoS.Sliding || vws.seisOFoS.Bearing < vws.seisIFoS.Bearing);
                    }
                    else
                    {
                        // Above the base, AASHTO_LRFD tests the plain seismic eccentricity; the
                        // 2012 edition, CAN_CSA_S6 and K_Stiffness test the Pae case.
                        if (_section.DesignMethod == TDesignMethod.AASHTO_LRFD)
                        {
                            o_overturning = vws.OFoS.Eccentricity_S1a > 0 && Math.Round(vws.OFoS.Eccentricity_S1a, 2) > vws.IFoS.Eccentricity;
                            if (vws.Seismic.SeismicOn) o_VoidsFilled = Math.Round(vws.seisOFoS.Eccentricity_S1a, 2) > vws.seisIFoS.Eccentricity;
                        }
                        else
                        {
                            o_overturning = vws.OFoS.Eccentricity_S1a > 0 && Math.Round(vws.OFoS.Eccentricity_S1a, 2) > vws.IFoS.Eccentricity;
                            if (vws.Seismic.SeismicOn) o_VoidsFilled = Math.Round(vws.seisOFoS.Eccentricity_Pae_S1a, 2) > vws.seisIFoS.Eccentricity;
                        }
                    }
                }
            }
            // In non-gravity analysis, any row whose Gr_Overturning flag is false fails the wall
            // whatever the checks above found. In gravity analysis this loop never changes the
            // result.
            foreach (cRow r in vws.WallBlocks)
            {
                if (!r.Gr_Overturning && !GlobalVar.Gravity)
                {
                    o_overturning = true;
                    break;
                }
            }
            // This equals o_overturning || o_VoidsFilled: a static failure returns true without
            // looking at the seismic flag.
            return o_overturning ? true : o_VoidsFilled;
        }


        #endregion
        #endregion
    }
}

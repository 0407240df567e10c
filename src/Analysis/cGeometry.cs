/*
 * Geometry values live in private fields behind public properties, and a few getters reshape what
 * they return: Embed, Batter, Tilt and Alpha report negatives as zero, PercentCoverage turns a
 * stored percent into a fraction, and fZc divides a stored depth by Ht. Callers never set Alpha
 * directly; the Batter and Tilt setters recompute it from both angles. There are three copy paths,
 * the copy constructor, Copy and CopyOldData, and each carries a different subset of values, some
 * through clamping properties and some straight between fields. LoadObjectData and SaveObjectData
 * move the values through a cSaveItems under string keys, several of which differ from the
 * property names.
 */
using System;
using MyUtilities;
using Serialize;

namespace Analysis
{
	/// <summary>
	/// Most properties are plain pass-throughs to a field, so a value read back equals the value
	/// set unless its getter clamps or scales it.
	/// </summary>
	public class cGeometry
	{
		/// <summary>
		/// Stored as an absolute depth; the fZc getter reports it relative to Ht.
		/// </summary>
		private double fzc;
		private double lpwidth;

		/// <summary>
		/// These four raw fields may hold negatives, but their getters return 0 for any value at or
		/// below zero. SaveObjectData writes the fields themselves, so a negative survives a save
		/// and load.
		/// </summary>
		private double embed;
		/// <summary>
		/// The Batter and Tilt setters, the copy methods and LoadObjectData write this field; there
		/// is no public setter for it.
		/// </summary>
		private double alpha;
		private double batter;
		private double tilt;
		/// <summary>
		/// Gravel layer settings are held in their own object, and the copy, load and save paths
		/// check it for null before touching its three values.
		/// </summary>
		public class cGravelData
		{
			private bool gravelset;
			private double gravelOffset;
			private double gravelAngle;

			public bool GravelSet { get { return gravelset; } set { gravelset = value; } }
			public double Offset { get { return gravelOffset; } set { gravelOffset = value; } }
			public double Angle { get { return gravelAngle; } set { gravelAngle = value; } }

			/// <summary>
			/// Sets Offset and Angle together and leaves GravelSet as it was.
			/// </summary>
			public void GravelData(double voffset, double vangle)
			{
				Offset = voffset;
				Angle = vangle;
			}
		}

		/// <summary>
		/// Most fields from here down back one public property each, with no checks in between;
		/// percentcoverage is scaled by its getter, and graveldata is itself public.
		/// </summary>
		private double ht;
		private double htp;
		private double designht;
		private double designhtext;
		private bool haswater;
		private double elevfront;
		private double elevback;
		private double elevdrain;
		private double elevmseback;
		private double depthdrain;
		private double slopetoeoffset;
		private double slopeangle;
		private double slopelength;
		private double liveload;
		private double liveoffset;
		private double livewidth;
		private double deadload;
		private double deadoffset;
		private double deadwidth;
		private double liveload2;
		private double ll2offset;
		private double ll2width;
		private double lpthickness;
		private double lpwidthtotal;
		private double lpwidthfront;
		private double lpwidthrear;
		private double delta;
		private double minlh;
		private double minlen;
		private double _increment;
		private bool slopingback;
		private double slopingangle;
		private double toeslopeoffset;
		private double toeslopeangle;
		private double toeslopelength;
		private double toeslopebench;
		/// <summary>
		/// Held as a percent, as read from the "PercentCoverage" key with a default of 100. The
		/// property divides by 100, so 100 reads back as 1.0 and 75 as 0.75.
		/// </summary>
		private double percentcoverage;
		private double mndotload;
		private double mndotoffset;
		private double mndotwidth;
		private double mndotoffset2;
		private double mndotwidth2;
		private double baseelevation;
		private double baseblockoffset;
		private double maxgridspacing;
		private bool showcutangle;
		private double cutangle;
		private double minembedmentlength;
		private double surcharge;
		private double enterpoint;
		private double exitpoint;
		private double parapetwallheight;
		private double parapetwallwidth;
		private double parapetwalldensity;
		private double allowablebearing;
		private double allowablebearingseis;
		/// <summary>
		/// Public and may be null: the copy constructor returns before creating it when given null,
		/// and Copy, LoadObjectData and SaveObjectData each check it.
		/// </summary>
		public cGravelData graveldata;
		private bool slopeembedmentoffset_distance;
		private double slopeembedmentoffset;
		private bool slopeembedment;
		private double slope_level;
		private double slope_3h_1;
		private double slope_2h_1;
		private double capoffset;



		/// <summary>
		/// The required height of the MSE wall
		/// </summary>
		public double Ht { get { return ht; } set { ht = value; } }

		/// <summary>
		/// The height of the MSE wall in the plate
		/// </summary>
		public double Htp { get { return htp; } set { htp = value; } }

		/// <summary>
		/// The height of a wall with a drainage layer
		/// </summary>
		public double DesignHt { get { return designht; } set { designht = value; } }

		/// <summary>
		/// The height of the slope
		/// </summary>
		public double DesignHtExt { get { return designhtext; } set { designhtext = value; } }

		/// <summary>
		/// Is there water
		/// </summary>
		public bool water { get { return haswater; } set { haswater = value; } }

		/// <summary>
		/// The lowest elevation of a station
		/// </summary>
		public double ElevFront { get { return elevfront; } set { elevfront = value; } }

		/// <summary>
		/// The highest elevation of a station
		/// </summary>
		public double ElevBack { get { return elevback; } set { elevback = value; } }

		/// <summary>
		/// The minimum elveation of the drainage blanket
		/// </summary>
		public double ElevDrain { get { return elevdrain; } set { elevdrain = value; } }

		/// <summary>
		/// The elevation at the back of the MSE wall
		/// </summary>
		public double ElevMSEBack { get { return elevmseback; } set { elevmseback = value; } }

		/// <summary>
		/// The depth of the drainage blanket
		/// </summary>
		public double DepthDrain { get { return depthdrain; } set { depthdrain = value; } }

		/// <summary>
		/// The amount the wall toe is belowthe slope
		/// </summary>
		public double Embed
		{
			get
			{
				// Any value at or below zero reads as 0, so a stored -0.5 returns 0 while 1.0
				// returns 1.0; the setter keeps the raw value.
				if (embed <= 0) return 0;
				else return embed;

			}
			set
			{
				embed = value;
			}
		}

		/// <summary>
		/// The sum of the batter and tilt angle plus 90 degrees
		/// </summary>
		public double Alpha { get { if (alpha <= 0.0) return 0; else return alpha; } }


		/// <summary>
		/// The angle from vertical at which the blocks are placed
		/// (in radians)
		/// </summary>
		public double Batter
		{
			// Clamps like Embed: a negative batter reads as 0, though the raw field still feeds
			// alpha.
			get { if (batter <= 0.0) return 0; else return batter; }
			set
			{
				batter = value;
				// Alpha is recomputed from the raw batter and tilt fields plus π/2, narrowed to
				// single precision by Convert.ToSingle and then stored as a double. For example,
				// batter 0.1 and tilt 0.05 give about 1.7208.
				alpha = System.Convert.ToSingle((batter + tilt) + Math.PI / 2);
			}
		}

		/// <summary>
		/// The slope of the block in the direction of the wall
		/// Sideways tilt
		/// (in radians)
		/// </summary>
		public double Tilt
		{
			// Same clamping as Batter.
			get { if (tilt <= 0.0) return 0; else return tilt; }
			set
			{
				tilt = value;
				// Same recomputation as in Batter, so after either setter runs, alpha reflects
				// both current angles.
				alpha = System.Convert.ToSingle((batter + tilt) + Math.PI / 2);
			}
		}

		/// <summary>
		/// The distance from the back of the wall to the slope toe
		/// </summary>
		public double SlopeToeOffset { get { return slopetoeoffset; } set { slopetoeoffset = value; } }

		/// <summary>
		/// The slope of the sloped face
		/// (in radians)
		/// </summary>
		public double SlopeAngle { get { return slopeangle; } set { slopeangle = value; } }

		/// <summary>
		/// The length of the sloped face
		/// </summary>
		public double SlopeLength { get { return slopelength; } set { slopelength = value; } }

		/// <summary>
		/// The number of tsf of a live load applied to the 
		/// right of the wall
		/// </summary>
		public double LiveLoad { get { return liveload; } set { liveload = value; } }

		/// <summary>
		/// The distance from the back of a wall to the live load
		/// </summary>
		public double LiveOffset { get { return liveoffset; } set { liveoffset = value; } }

		/// <summary>
		/// The width of the live load
		/// </summary>
		public double LiveWidth { get { return livewidth; } set { livewidth = value; } }

		/// <summary>
		/// The number of tsf of a dead load applied to the 
		/// right of the wall
		/// </summary>
		public double DeadLoad { get { return deadload; } set { deadload = value; } }

		/// <summary>
		/// The distance from the back of a wall to the load
		/// </summary>
		public double DeadOffset { get { return deadoffset; } set { deadoffset = value; } }

		/// <summary>
		/// The width of the dead load
		/// </summary>
		public double DeadWidth { get { return deadwidth; } set { deadwidth = value; } }

		/// <summary>
		/// The number of tsf of a live load applied to the 
		/// right of the wall
		/// </summary>
		public double LiveLoad2 { get { return liveload2; } set { liveload2 = value; } }

		/// <summary>
		/// The distance from the back of a wall to the live load
		/// </summary>
		public double LL2Offset { get { return ll2offset; } set { ll2offset = value; } }

		/// <summary>
		/// The width of the live load
		/// </summary>
		public double LL2Width { get { return ll2width; } set { ll2width = value; } }

		/// <summary>
		/// The thickenss of a leveling pad
		/// </summary>
		public double LPThickness { get { return lpthickness; } set { lpthickness = value; } }

		/// <summary>
		/// The width of a leveling pad supporting the MSE
		/// wall
		/// </summary>
		public double LPWidth { get { return lpwidthtotal; } set { lpwidthtotal = value; } }

		/// <summary>
		/// The width of the leveling pad beneath the soil in 
		///  front of the block
		/// </summary>
		public double LPWidthFront { get { return lpwidthfront; } set { lpwidthfront = value; } }

		/// <summary>
		/// The width of the leveling pad beneath the front of 
		/// the block
		/// </summary>
		public double LPWidthRear { get { return lpwidthrear; } set { lpwidthrear = value; } }

		/// <summary>
		/// The end batter - angle of friction between the 
		///  reinforced and retained soil
		/// </summary>
		public double Delta { get { return delta; } set { delta = value; } }

		/// <summary>
		/// Height over which the sloping battery 
		/// may be used
		/// </summary>
		public double MinLH { get { return minlh; } set { minlh = value; } }

		/// <summary>
		/// The shortest length of reinforcement desired
		/// </summary>
		public double MinLen { get { return minlen; } set { minlen = value; } }

		/// <summary>
		/// The smallest increment in which a plate can be created
		/// </summary>
		public double Increment { get { return GlobalVar.Preferences.MinGridIncrement; } set { _increment = GlobalVar.Preferences.MinGridIncrement; } }

		/// <summary>
		/// Is there a sloping back
		/// </summary>
		public bool SlopingBack { get { return slopingback; } set { slopingback = value; } }

		/// <summary>
		/// The angle of a slope at the sloping back
		/// (the 90 degree angle is at the bottom)
		/// </summary>
		public double SlopingAngle { get { return slopingangle; } set { slopingangle = value; } }

		/// <summary>
		/// The offset from the back of The backblock 
		/// to the bottom of a slope
		/// </summary>
		public double ToeSlopeOffset { get { return toeslopeoffset; } set { toeslopeoffset = value; } }

		/// <summary>
		/// The angle of a slope next to, and  below, a wall
		/// </summary>
		public double ToeSlopeAngle { get { return toeslopeangle; } set { toeslopeangle = value; } }

		/// <summary>
		/// The length of a slope next to, and below, a wall
		/// </summary>
		public double ToeSlopeLength { get { return toeslopelength; } set { toeslopelength = value; } }

		/// <summary>
		/// The length of the bench between the toe of the upper slope and the upper portion of the lower slope
		/// </summary>
		public double ToeSlopeBench { get { return toeslopebench; } set { toeslopebench = value; } }

		/// <summary>
		/// The part of the reinforcement the plates cover, as a fraction
		/// </summary>
		public double PercentCoverage { get { return percentcoverage / 100; } set { percentcoverage = value; } }

		/// <summary>
		/// The wall load on the eastern side
		/// </summary>
		public double MNDotLoad { get { return mndotload; } set { mndotload = value; } }

		/// <summary>
		/// The offset of the wall load on the eastern side
		/// </summary>
		public double MNDotOffset { get { return mndotoffset; } set { mndotoffset = value; } }

		/// <summary>
		/// The width of the wall load on the eastern side
		/// </summary>
		public double MNDotWidth { get { return mndotwidth; } set { mndotwidth = value; } }

		/// <summary>
		/// The offset of a second wall load on the eastern side
		/// </summary>
		public double MNDotOffset2 { get { return mndotoffset2; } set { mndotoffset2 = value; } }

		/// <summary>
		/// The width of the second wall load on the eastern side
		/// </summary>
		public double MNDotWidth2 { get { return mndotwidth2; } set { mndotwidth2 = value; } }

		/// <summary>
		/// The elevation of the bottom of teh station
		/// </summary>
		public double BaseElevation { get { return baseelevation; } set { baseelevation = value; } }

		/// <summary>
		/// The minimum offset of the back of the station
		/// </summary>
		public double BaseBlockOffset { get { return baseblockoffset; } set { baseblockoffset = value; } }

		/// <summary>
		/// The maximum distance between vertical support blocks
		/// </summary>
		public double MaxGridSpacing { get { return maxgridspacing; } set { maxgridspacing = value; } }

		/// <summary>
		/// To show the bevelled back of the wall
		/// </summary>
		public bool ShowCutAngle { get { return showcutangle; } set { showcutangle = value; } }

		/// <summary>
		/// The angle at which the bevelled portion of the wall is made
		/// </summary>
		public double CutAngle { get { return cutangle; } set { cutangle = value; } }

		/// <summary>
		/// The minimum distance of the wall below teh slope
		/// </summary>
		public double MinEmbedmentLength { get { return minembedmentlength; } set { minembedmentlength = value; } }

		/// <summary>
		/// The depth of the zero moment of the wall
		/// </summary>
		public double fZc
		{
			get
			{
				// Returns the stored depth as a fraction of Ht, so fzc 4 with Ht 20 gives 0.2. Ht
				// must be set first; with Ht at 0 the double division yields infinity or NaN
				// rather than throwing.
				return fzc / Ht;
			}
			set
			{
				// Stores the absolute depth, not the ratio the getter returns, so reading back
				// gives value / Ht.
				fzc = value;
			}
		}

		/// <summary>
		/// The shear ratio at teh bottom of the block
		/// </summary>
		public double fq { get { return surcharge; } set { surcharge = value; } }

		/// <summary>
		/// The location where the reinforcement enters the block
		/// </summary>
		public double EnterPoint { get { return enterpoint; } set { enterpoint = value; } }

		/// <summary>
		/// The location where the reinforcement leaves the block
		/// </summary>
		public double ExitPoint { get { return exitpoint; } set { exitpoint = value; } }

		/// <summary>
		/// The height of a parapetwall on top of the reinforcement
		/// </summary>
		public double ParapetWallHeight { get { return parapetwallheight; } set { parapetwallheight = value; } }

		/// <summary>
		/// The width of a parapetwall on top of the reinforcement
		/// </summary>
		public double ParapetWallWidth { get { return parapetwallwidth; } set { parapetwallwidth = value; } }

		/// <summary>
		/// The density of the wall in t/ft3
		/// </summary>
		public double ParapetWallDensity { get { return parapetwalldensity; } set { parapetwalldensity = value; } }

		/// <summary>
		/// The the retained soil desired bearing capacity
		/// </summary>
		public double AllowableBearing { get { return allowablebearing; } set { allowablebearing = value; } }

		/// <summary>
		/// The the retained soil desired bearing capacity during seismic event
		/// </summary>
		public double AllowableBearingSeis { get { return allowablebearingseis; } set { allowablebearingseis = value; } }

		/// <summary>
		/// Offset of embedment length is automatically calculated based on seismic design height
		/// </summary>
		public bool slopeEmbedmentOffset_distance { get { return slopeembedmentoffset_distance; } set { slopeembedmentoffset_distance = value; } }

		/// <summary>
		/// Horizontal distance from the bottom of the wall to the toe of the slope (local slope)
		/// </summary>
		public double slopeEmbedmentOffset { get { return slopeembedmentoffset; } set { slopeembedmentoffset = value; } }

		/// <summary>
		/// Should slope embedment length be incorporated
		/// </summary>
		public bool SlopeEmbedment { get { return slopeembedment; } set { slopeembedment = value; } }

		/// <summary>
		/// Level slope for global stability calculations
		/// </summary>
		public double Slope_Level { get { return slope_level; } set { slope_level = value; } }

		/// <summary>
		/// 3H:1V slope for global stability calculations
		/// </summary>
		public double Slope_3H_1 { get { return slope_3h_1; } set { slope_3h_1 = value; } }

		/// <summary>
		/// 2H:1V slope for global stability calculations
		/// </summary>
		public double Slope_2H_1 { get { return slope_2h_1; } set { slope_2h_1 = value; } }


		/// <summary>
		/// The horizontal distance from the end of the wall sliding plane
		/// </summary>
		public double CapOffset { get { return capoffset; } set { capoffset = value; } }

		/// <summary>
		/// graveldata is the only member created here. Every other value starts at zero or false
		/// until it is set or loaded, and Alpha stays 0 until Batter or Tilt is set.
		/// </summary>
		public cGeometry()
		{
			graveldata = new cGravelData();
		}

		/// <summary>
		/// Values not copied here stay at zero or false: DesignHt, the elevations and drainage
		/// values, water, the MNDot loads, BaseBlockOffset, the parapet values,
		/// AllowableBearingSeis and the fZc depth.
		/// </summary>
		public cGeometry(cGeometry Geom)
		{
			// With a null source the object keeps all defaults and, unlike the default
			// constructor, graveldata stays null.
			if (Geom == null)
				return;

			this.Ht = Geom.Ht;
			// Embed, Batter and Tilt are read through their clamping getters, so a negative source
			// value arrives here as 0.
			this.Embed = Geom.Embed;
			// Batter is set while tilt is still 0, so alpha briefly equals batter + π/2; the Tilt
			// setter on the next line recomputes it with both angles.
			this.Batter = Geom.Batter;
			this.Tilt = Geom.Tilt;
			this.LPThickness = Geom.LPThickness;
			this.LPWidthFront = Geom.LPWidthFront;
			this.LPWidthRear = Geom.LPWidthRear;
			// LPWidth is set to -1 rather than copied from Geom.
			this.LPWidth = -1;
			this.SlopeToeOffset = Geom.SlopeToeOffset;
			this.SlopeAngle = Geom.SlopeAngle;
			this.SlopeLength = Geom.SlopeLength;
			this.LiveLoad = Geom.LiveLoad;
			this.LiveOffset = Geom.LiveOffset;
			this.LiveWidth = Geom.LiveWidth;
			this.MinLH = Geom.MinLH;
			this.MinLen = Geom.MinLen;
			this.MaxGridSpacing = Geom.MaxGridSpacing;

			this.DeadLoad = Geom.DeadLoad;
			this.DeadOffset = Geom.DeadOffset;
			this.DeadWidth = Geom.DeadWidth;

			this.LiveLoad2 = Geom.LiveLoad2;
			this.LL2Offset = Geom.LL2Offset;
			this.LL2Width = Geom.LL2Width;
			this.Delta = Geom.Delta;
			this.ToeSlopeOffset = Geom.ToeSlopeOffset;
			this.ToeSlopeAngle = Geom.ToeSlopeAngle;
			this.ToeSlopeLength = Geom.ToeSlopeLength;
			this.ToeSlopeBench = Geom.ToeSlopeBench;
			// Copied field to field, so the stored percent is kept without going through the
			// dividing getter.
			this.percentcoverage = Geom.percentcoverage;
			this.BaseElevation = Geom.BaseElevation;
			this.CutAngle = Geom.CutAngle;
			// A new gravel object is made instead of sharing Geom's, so later edits to one do not
			// reach the other; when Geom has none, the new one keeps its defaults.
			this.graveldata = new cGravelData();
			if (Geom.graveldata != null)
			{
				this.graveldata.GravelSet = Geom.graveldata.GravelSet;
				this.graveldata.Angle = Geom.graveldata.Angle;
				this.graveldata.Offset = Geom.graveldata.Offset;
			}
			this.MinEmbedmentLength = Geom.MinEmbedmentLength;

			this.AllowableBearing = Geom.AllowableBearing;
			this.slopeEmbedmentOffset_distance = Geom.slopeEmbedmentOffset_distance;
			this.slopeEmbedmentOffset = Geom.slopeEmbedmentOffset;
			this.SlopeEmbedment = Geom.SlopeEmbedment;
			this.Slope_Level = Geom.Slope_Level;
			this.Slope_3H_1 = Geom.Slope_3H_1;
			this.Slope_2H_1 = Geom.Slope_2H_1;
			this.CapOffset = Geom.CapOffset;
		}

		~cGeometry()
		{
		}


		/// <summary>
		/// Copy all of the data in one geometry to another
		/// </summary>
		/// <param name="source"></param>
		public void Copy(cGeometry source)
		{
			// Copies into an existing object and covers more than the copy constructor, including
			// DesignHt, elevations, drainage, water, MNDot loads and parapet values. LPWidth,
			// BaseBlockOffset, the fZc depth and AllowableBearingSeis are left as they were, and
			// source must not be null.
			this.Ht = source.Ht;
			this.DesignHt = source.DesignHt;
			// batter and tilt are copied field to field, keeping negatives and skipping the
			// setters, so alpha is not recomputed here; it is copied from source.alpha below
			// instead.
			this.batter = source.batter;
			this.tilt = source.tilt;
			// Unlike batter and tilt, Embed goes through the clamping getter, so a negative source
			// embed becomes 0.
			this.Embed = source.Embed;
			this.batter = source.batter;
			this.alpha = source.alpha;
			this.LPThickness = source.LPThickness;
			this.LPWidthFront = source.LPWidthFront;
			this.LPWidthRear = source.LPWidthRear;
			this.SlopeAngle = source.SlopeAngle;
			this.SlopeLength = source.SlopeLength;
			this.SlopeToeOffset = source.SlopeToeOffset;
			this.LiveLoad = source.LiveLoad;
			this.LiveOffset = source.LiveOffset;
			this.LiveWidth = source.LiveWidth;
			this.DeadLoad = source.DeadLoad;
			this.DeadOffset = source.DeadOffset;
			this.DeadWidth = source.DeadWidth;
			this.LiveLoad2 = source.LiveLoad2;
			this.LL2Offset = source.LL2Offset;
			this.LL2Width = source.LL2Width;
			this.MNDotLoad = source.MNDotLoad;
			this.MNDotOffset = source.MNDotOffset;
			this.MNDotWidth = source.MNDotWidth;
			this.Delta = source.Delta;
			this.MinLH = source.MinLH;
			this.MinLen = source.MinLen;
			this.ToeSlopeAngle = source.ToeSlopeAngle;
			this.ToeSlopeLength = source.ToeSlopeLength;
			this.ToeSlopeOffset = source.ToeSlopeOffset;
			this.ToeSlopeBench = source.ToeSlopeBench;
			// A stored percent under 0.20 is replaced by 1, so 0.15 becomes 1 and then reads back
			// as 0.01 through PercentCoverage, while 75 is kept and reads as 0.75.
			if (source.percentcoverage < 0.20)
				this.percentcoverage = 1;
			else
				this.percentcoverage = source.percentcoverage;

			this.MaxGridSpacing = source.MaxGridSpacing;
			this.BaseElevation = source.BaseElevation;
			this.CutAngle = source.CutAngle;

			// The target may have no gravel object, as after the null-source constructor, so one
			// is made before copying into it.
			if (graveldata == null)
				graveldata = new cGravelData();

			// Without a source gravel object, the target keeps its own gravel values unchanged.
			if (source.graveldata != null)
			{
				graveldata.GravelSet = source.graveldata.GravelSet;
				graveldata.Offset = source.graveldata.Offset;
				graveldata.Angle = source.graveldata.Angle;
			}

			this.MinEmbedmentLength = source.MinEmbedmentLength;
			this.water = source.water;
			this.ElevFront = source.ElevFront;
			this.ElevBack = source.ElevBack;
			this.ElevDrain = source.ElevDrain;
			this.ElevMSEBack = source.ElevMSEBack;
			this.DepthDrain = source.DepthDrain;
			this.ParapetWallHeight = source.ParapetWallHeight;
			this.ParapetWallWidth = source.ParapetWallWidth;
			this.ParapetWallDensity = source.ParapetWallDensity;
			this.AllowableBearing = source.AllowableBearing;
			this.slopeEmbedmentOffset_distance = source.slopeEmbedmentOffset_distance;
			this.slopeEmbedmentOffset = source.slopeEmbedmentOffset;
			this.SlopeEmbedment = source.SlopeEmbedment;
			this.Slope_Level = source.Slope_Level;
			this.Slope_3H_1 = source.Slope_3H_1;
			this.Slope_2H_1 = source.Slope_2H_1;
			this.CapOffset = source.CapOffset;
		}

		/// <summary>
		/// Copy all of the data from an old file that didn't include extras
		/// </summary>
		/// <param name="source"></param>
		public void CopyOldData(cGeometry source)
		{
			// Takes a narrower set than Copy. LiveLoad2 with its offset and width, graveldata,
			// water, the elevations, DepthDrain, the parapet values, MaxGridSpacing,
			// BaseElevation, CutAngle and LPWidth are all left untouched.
			this.Ht = source.Ht;
			this.DesignHt = source.DesignHt;
			// Unlike Copy, the angles and embed are read through their clamping getters and
			// written straight into fields, so negatives arrive as 0 and no setter recomputes
			// alpha.
			this.batter = source.Batter;
			this.tilt = source.Tilt;
			this.embed = source.Embed;
			// Alpha is taken from source as it stands, already clamped, rather than rebuilt from
			// the copied angles.
			this.alpha = source.Alpha;
			this.LPThickness = source.LPThickness;
			this.LPWidthFront = source.LPWidthFront;
			this.LPWidthRear = source.LPWidthRear;
			this.SlopeAngle = source.SlopeAngle;
			this.SlopeLength = source.SlopeLength;
			this.SlopeToeOffset = source.SlopeToeOffset;
			this.LiveLoad = source.LiveLoad;
			this.LiveOffset = source.LiveOffset;
			this.LiveWidth = source.LiveWidth;
			this.DeadLoad = source.DeadLoad;
			this.DeadOffset = source.DeadOffset;
			this.DeadWidth = source.DeadWidth;
			this.MNDotLoad = source.MNDotLoad;
			this.MNDotOffset = source.MNDotOffset;
			this.MNDotWidth = source.MNDotWidth;
			this.Delta = source.Delta;
			this.MinLH = source.MinLH;
			this.MinLen = source.MinLen;
			this.ToeSlopeAngle = source.ToeSlopeAngle;
			this.ToeSlopeLength = source.ToeSlopeLength;
			this.ToeSlopeOffset = source.ToeSlopeOffset;
			this.ToeSlopeBench = source.ToeSlopeBench;
			// The percent is copied raw, without the under-0.20 replacement that Copy applies.
			this.percentcoverage = source.percentcoverage;
			this.MinEmbedmentLength = source.MinEmbedmentLength;

			this.AllowableBearing = source.AllowableBearing;
			this.slopeEmbedmentOffset_distance = source.slopeEmbedmentOffset_distance;
			this.slopeEmbedmentOffset = source.slopeEmbedmentOffset;
			this.SlopeEmbedment = source.SlopeEmbedment;
			this.Slope_Level = source.Slope_Level;
			this.Slope_3H_1 = source.Slope_3H_1;
			this.Slope_2H_1 = source.Slope_2H_1;
			this.CapOffset = source.CapOffset;
		}

		/// <summary>
		/// graveldata is still null when LoadObjectData runs from here, so its gravel branch
		/// creates the object and reads the gravel keys; with null items nothing is set and
		/// graveldata stays null. Because LoadObjectData is virtual, a derived override runs before
		/// the derived constructor body.
		/// </summary>
		public cGeometry(cSaveItems items)
		{
			LoadObjectData(items);
		}

		public virtual void LoadObjectData(cSaveItems items)
		{
			if (items != null)
			{
				// Each second argument is the default handed to GetValue for that key, for example
				// 10.0 for Height and 1.0 for Embed.
				Ht = items.GetValue("Height", 10.0);
				// The angles, embed and alpha are written to raw fields, so the stored alpha is
				// used as read and is not rebuilt from batter and tilt.
				batter = items.GetValue("Batter", 0.0);
				tilt = items.GetValue("Tilt", 0.0);
				embed = items.GetValue("Embed", 1.0);
				alpha = items.GetValue("Alpha", 0.0);
				LPThickness = items.GetValue("LPThickness", 0.0);
				SlopeAngle = items.GetValue("SlopeAngle", 0.0);
				SlopeLength = items.GetValue("SlopeLength", 0.0);
				SlopeToeOffset = items.GetValue("SlopeToeOffset", 0.0);
				LiveLoad = items.GetValue("LiveLoad", 0.0);
				LiveOffset = items.GetValue("LiveOffset", 0.0);
				LiveWidth = items.GetValue("LiveWidth", 0.0);
				DeadLoad = items.GetValue("DeadLoad", 0.0);
				DeadOffset = items.GetValue("DeadOffset", 0.0);
				DeadWidth = items.GetValue("DeadWidth", 0.0);
				// The second live load is kept under the keys "SpecLoad", "SpecOffset" and
				// "SpecWidth", which SaveObjectData uses too.
				LiveLoad2 = items.GetValue("SpecLoad", 0.0);
				LL2Offset = items.GetValue("SpecOffset", 0.0);
				LL2Width = items.GetValue("SpecWidth", 0.0);
				Delta = items.GetValue("Delta", 0.0);
				MinLH = items.GetValue("MinLH", 60.0);
				MinLen = items.GetValue("MinLen", 10.0);
				ToeSlopeAngle = items.GetValue("ToeSlopeAngle", 0.0);
				ToeSlopeLength = items.GetValue("ToeSlopeLength", 0.0);
				ToeSlopeOffset = items.GetValue("ToeSlopeOffset", 0.0);
				ToeSlopeBench = items.GetValue("ToeSlopeBench", 0.0);
				// Read into the raw percent field with a default of 100, which PercentCoverage
				// reports as 1.0.
				percentcoverage = items.GetValue("PercentCoverage", 100.0);
				MNDotLoad = items.GetValue("MNDotLoad", 0.0);
				MNDotOffset = items.GetValue("MNDotOffset", 0.0);
				MNDotWidth = items.GetValue("MNDotWidth", 100.0);
				// These widths and lengths default through Util.in_ft, with 24, 6, 6, 24 and 12 as
				// the arguments.
				LPWidth = items.GetValue("LPWidth", Util.in_ft(24.0));
				LPWidthFront = items.GetValue("LPWidthFront", Util.in_ft(6.0));
				LPWidthRear = items.GetValue("LPWidthRear", Util.in_ft(6.0));
				BaseElevation = items.GetValue("BaseElevation", 0.0);
				BaseBlockOffset = items.GetValue("BaseBlockOffset", 0.0);
				MaxGridSpacing = items.GetValue("MaxGridSpacing", Util.in_ft(24.0));
				// Saved and loaded under "MinLengthOfEmbedment", not under the property name.
				MinEmbedmentLength = items.GetValue("MinLengthOfEmbedment", Util.in_ft(12.0));
				// Defaults to Math.Atan(2), about 1.107 radians.
				CutAngle = items.GetValue("CutAngle", Math.Atan(2));

				// A gravel object is created when none exists yet, as in the cSaveItems
				// constructor, and Angle and Offset are then read; GravelSet is not among the keys read.
				if (graveldata == null)
					graveldata = new cGravelData();
				graveldata.Angle = items.GetValue("GravelAngle", 0.0);
				// The "GravelDepth" key fills Offset.
				graveldata.Offset = items.GetValue("GravelDepth", 0.0);

				AllowableBearing = items.GetValue("AllowableBearing", 0.0);
				// Both flags default to true, unlike the zero defaults used for the numeric keys.
				slopeEmbedmentOffset_distance = items.GetValue("slopeEmbedmentOffset_distance", true);
				// The cast makes the default a double, matching the other numeric keys.
				slopeEmbedmentOffset = items.GetValue("slopeEmbedmentOffset", (double)0);
				SlopeEmbedment = items.GetValue("SlopeEmbedment", true);
				Slope_Level = items.GetValue("Slope_Level", 0.0);
				Slope_3H_1 = items.GetValue("Slope_3H_1", 0.0);
				Slope_2H_1 = items.GetValue("Slope_2H_1", 0.0);
				CapOffset = items.GetValue("CapOffset", 0.0);
			}
		}

		public virtual void SaveObjectData(cSaveItems items)
		{
			if (items != null)
			{
				// The keys match those LoadObjectData reads, so values saved here load back under
				// the same names.
				items.AddValue("Height", Ht);
				// embed, alpha, batter and tilt are written from raw fields, so negatives are
				// saved as they are rather than as the 0 their getters report.
				items.AddValue("Embed", embed);
				items.AddValue("Alpha", alpha);
				items.AddValue("Batter", batter);
				items.AddValue("Tilt", tilt);
				items.AddValue("SlopeToeOffset", SlopeToeOffset);
				items.AddValue("SlopeAngle", SlopeAngle);
				items.AddValue("SlopeLength", SlopeLength);
				items.AddValue("LiveLoad", LiveLoad);
				items.AddValue("LiveOffset", LiveOffset);
				items.AddValue("LiveWidth", LiveWidth);
				items.AddValue("DeadLoad", DeadLoad);
				items.AddValue("DeadOffset", DeadOffset);
				items.AddValue("DeadWidth", DeadWidth);
				// The second live load goes out under the Spec keys.
				items.AddValue("SpecLoad", LiveLoad2);
				items.AddValue("SpecOffset", LL2Offset);
				items.AddValue("SpecWidth", LL2Width);
				items.AddValue("LPThickness", LPThickness);
				items.AddValue("LPWidth", LPWidth);
				items.AddValue("LPWidthFront", LPWidthFront);
				items.AddValue("LPWidthRear", LPWidthRear);
				items.AddValue("Delta", Delta);
				items.AddValue("MinLH", MinLH);
				items.AddValue("MinLen", MinLen);
				items.AddValue("ToeSlopeOffset", ToeSlopeOffset);
				items.AddValue("ToeSlopeAngle", ToeSlopeAngle);
				items.AddValue("ToeSlopeLength", ToeSlopeLength);
				items.AddValue("ToeSlopeBench", ToeSlopeBench);
				items.AddValue("PercentCoverage", PercentCoverage);
				items.AddValue("MNDotLoad", MNDotLoad);
				items.AddValue("MNDotOffset", MNDotOffset);
				items.AddValue("MNDotWidth", MNDotWidth);
				items.AddValue("BaseElevation", BaseElevation);
				items.AddValue("BaseBlockOffset", BaseBlockOffset);
				items.AddValue("MaxGridSpacing", MaxGridSpacing);
				items.AddValue("MinLengthOfEmbedment", MinEmbedmentLength);

				// Gravel keys are written only when a gravel object exists; Angle and Offset are
				// saved, but GravelSet is not.
				if (graveldata != null)
				{
					items.AddValue("GravelAngle", graveldata.Angle);
					items.AddValue("GravelDepth", graveldata.Offset);
				}
				items.AddValue("AllowableBearing", AllowableBearing);
				items.AddValue("CutAngle", CutAngle);

				// When these keys are absent, LoadObjectData passes true as the default for the
				// two flags and 0 for the numbers.
				items.AddValue("slopeEmbedmentOffset_distance", slopeEmbedmentOffset_distance);
				items.AddValue("slopeEmbedmentOffset", slopeEmbedmentOffset);
				items.AddValue("SlopeEmbedment", SlopeEmbedment);
				items.AddValue("Slope_Level", Slope_Level);
				items.AddValue("Slope_3H_1", Slope_3H_1);
				items.AddValue("Slope_2H_1", Slope_2H_1);
				items.AddValue("CapOffset", CapOffset);
			}
		}
	}
}

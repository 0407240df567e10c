/*
 * Holds user preference flags, numbers, drawing-unit choices and a vendor string, each in a
 * private field behind a plain get/set property with no validation. LoadObjectData copies values
 * out of a cSaveItems store by string key and uses a fixed default for any key it lacks.
 * SaveObjectData writes values back under the same keys, so a saved object reloads with the same
 * value for each key that both methods share. Some properties, such as TextHt and LvlPadLimit, are
 * not among those keys, so these two methods never store or restore them. The cSaveItems
 * constructor simply runs LoadObjectData. Because that method is virtual, an override in a derived
 * class runs before the derived constructor body.
 */
using System.Linq;
using Serialize;
using MyUtilities;

namespace Analysis
{
	/// <summary>
	/// Until LoadObjectData runs, bool fields are false, double fields are 0, SoftwareV is null and
	/// the two unit fields hold their enum's zero value. These starting values can differ from the
	/// load defaults: DrawBlockLabels and CheckAllUnits, for example, load as true when their keys
	/// are absent.
	/// </summary>
	public class cPreferences
	{
		// System properties
		TDrawingUnitsUS drawingunitsus;
		private TDrawingUnitsSI drawingunitssi;
		/// <summary>
		/// These two unit properties are the only ones LoadObjectData reads as enum names and then
		/// matches by string comparison; every other property comes from a typed GetValue call.
		/// </summary>
		public TDrawingUnitsUS DrawingUnitsUS
		{ get { return drawingunitsus; } set { drawingunitsus = value; } }
		public TDrawingUnitsSI DrawingUnitsSI
		{ get { return drawingunitssi; } set { drawingunitssi = value; } }
		
		// Additional preferences
		bool SDelta;
		public bool SpecDelta
		{ get { return SDelta; } set { SDelta = value; } }
		bool OldGFix;
		public bool OldGraphic
		{ get { return OldGFix; } set { OldGFix = value; } }
		bool BFriction;
		public bool BaseFriction
		{ get { return BFriction; } set { BFriction = value; } }
		bool ForceHt;
		public bool ForceHeight
		{ get { return ForceHt; } set { ForceHt = value; } }
		bool Passive;
		public bool PassiveResistance
		{ get { return Passive; } set { Passive = value; } }
		bool partialCoverage;
		public bool PartialCoverage
		{ get { return partialCoverage; } set { partialCoverage = value; } }
		bool minEmbedmentDepth;
		public bool MinEmbedmentDepth
		{ get { return minEmbedmentDepth; } set { minEmbedmentDepth = value; } }
		bool mnDotSurcharge;
		public bool MNDotSurcharge
		{ get { return mnDotSurcharge; } set { mnDotSurcharge = value; } }
		bool eccentricityCk;
		public bool EccentricityCk
		{ get { return eccentricityCk; } set { eccentricityCk = value; } }
		bool printColor;
		public bool PrintColor
		{ get { return printColor; } set { printColor = value; } }
		bool asd_LRFDCheck;
		public bool ASD_LRFDCheck
		{ get { return asd_LRFDCheck; } set { asd_LRFDCheck = value; } }
		bool prel_Design;
		public bool Prel_Design
		{ get { return prel_Design; } set { prel_Design = value; } }
		bool O7_Depth;
		public bool O7HDepth
		{ get { return O7_Depth; } set { O7_Depth = value; } }
		bool NHI_Design;
		public bool NHIDesign
		{ get { return NHI_Design; } set { NHI_Design = value; } }
		bool ckbPDepth;
		public bool ckbPassiveDepth
		{ get { return ckbPDepth; } set { ckbPDepth = value; } }
		double PassiveDepth;
		public double DepthForPassive
		{ get { return PassiveDepth; } set { PassiveDepth = value; } }
		bool faceShear;
		public bool FaceShear
		{ get { return faceShear; } set { faceShear = value; } }
		double drainageStone;
		public double DrainageStone
		{ get { return drainageStone; } set { drainageStone = value; } }
		double lvlPadLimit;
		public double LvlPadLimit
		{ get { return lvlPadLimit; } set { lvlPadLimit = value; } }
		bool zeroEmbedment;
		public bool ZeroEmbedment
		{ get { return zeroEmbedment; } set { zeroEmbedment = value; } }
		bool pif_Gravity;
		public bool Pif_Gravity
		{ get { return pif_Gravity; } set { pif_Gravity = value; } }
		bool MGridsEqualLength;
		public bool MakeGridsEqualLength
		{ get { return MGridsEqualLength; } set { MGridsEqualLength = value; } }
		double MinGridInc;
		public double MinGridIncrement
		{ get { return MinGridInc; } set { MinGridInc = value; } }
		string SoftwareV;
		public string SoftwareVendor
		{ get { return SoftwareV; } set { SoftwareV = value; } }
		bool showGridElev;
		public bool ShowGridElev
		{ get { return showGridElev; } set { showGridElev = value; } }
		bool BSinTotalPO;
		public bool BlockShearInTotalPullout
		{ get { return BSinTotalPO; } set { BSinTotalPO = value; } }
		bool GridOnLvlPad;
		public bool GridOnLevelingPad
		{ get { return GridOnLvlPad; } set { GridOnLvlPad = value; } }
		bool manualReCalc;
		public bool ManualReCalc
		{ get { return manualReCalc; } set { manualReCalc = value; } }
		bool FsToBase;
		public bool ForcesToBaseOfConcretePad
		{ get { return FsToBase; } set { FsToBase = value; } }
		bool designWithFullAnchors;
		public bool DesignWithFullAnchors
		{ get { return designWithFullAnchors; } set { designWithFullAnchors = value; } }
		double dTextHt;
		public double TextHt
		{ get { return dTextHt; } set { dTextHt = value; } }
		bool drawConstrColumns;
		public bool DrawConstrColumns
		{ get { return drawConstrColumns; } set { drawConstrColumns = value; } }
		bool turnOffHints;
		public bool TurnOffHints
		{ get { return turnOffHints; } set { turnOffHints = value; } }
		bool drawBlockLabels;
		public bool DrawBlockLabels
		{ get { return drawBlockLabels; } set { drawBlockLabels = value; } }
		double PadInteractionValue;
		public double LevelingPadInteraction
		{ get { return PadInteractionValue; } set { PadInteractionValue = value; } }
		bool showAllowableBearing;
		public bool ShowAllowableBearing
		{ get { return showAllowableBearing; } set { showAllowableBearing = value; } }
		bool checkAllUnits;
		public bool CheckAllUnits
		{ get { return checkAllUnits; } set{ checkAllUnits = value; } }
		bool drawImageBlockLabels;
		public bool DrawImageBlockLabels
		{ get { return drawImageBlockLabels; } set { drawImageBlockLabels = value; } }
		double minL_H;
		public double MinL_H
		{ get { return minL_H; } set { minL_H = value; } }

		/// <summary>
		/// Creates a preferences object with all items at their default values. Once LoadObject is called, the preferences are set
		/// and values should be read out as needed.
		/// </summary>
		public cPreferences()
			: base()
		{ }

		/// <summary>
		/// Create a preferences object and load the data. This constructor does all the work, so the object
		/// can be immediately read without doing anything additional.
		/// </summary>
		/// <param name="items">a cSaveItems object containing a preferences worth of data</param>
		public cPreferences(cSaveItems items)
			: base()
		{ LoadObjectData(items); }

		/// <summary>
		/// Load the data from the file into this object's preference fields.
		/// </summary>
		/// <param name="items">a cSaveItems object containing a preferences worth of data</param>
		public virtual void LoadObjectData(cSaveItems items)
		{
			// A null store is ignored, so every property keeps whatever value it held before the
			// call and nothing is reset to the defaults below.
			if(items!=null)
			{
				// Each key must match the one SaveObjectData writes. Several keys differ from
				// their property names (ForceHt, Passive, O7_Depth, GridsEqualLength), and
				// renaming either side makes a reload fall back to the default given here.
				SpecDelta = items.GetValue("SpecDelta", false);
				OldGraphic = items.GetValue("OldGraphic", false);
				BaseFriction = items.GetValue("BaseFriction", false);
				ForceHeight = items.GetValue("ForceHt", false);
				PassiveResistance = items.GetValue("Passive", false);
				PartialCoverage = items.GetValue("PartialCoverage", false);
				MNDotSurcharge = items.GetValue("MNDotSurcharge", false);
				EccentricityCk = items.GetValue("EccentricityCk", false);
				PrintColor = items.GetValue("PrintColor", false);
				ASD_LRFDCheck = items.GetValue("ASD_LRFDCheck", false);
				O7HDepth = items.GetValue("O7_Depth", false);
				NHIDesign = items.GetValue("NHIDesign", false);

				ckbPassiveDepth = items.GetValue("ckbPassiveDepth", false);
				DepthForPassive = items.GetValue("DepthForPassive", 0d);
				FaceShear = items.GetValue("FaceShear", false);
				// The default is not 100 itself but the value Util.pcf_kNm3 returns for 100f,
				// widened by the cast to double.
				DrainageStone = items.GetValue("DrainageStone", (double)Util.pcf_kNm3(100f));
				ZeroEmbedment = items.GetValue("ZeroEmbedment", false);
				Pif_Gravity = items.GetValue("Pif_Gravity", false);
				MakeGridsEqualLength = items.GetValue("GridsEqualLength", false);
				// In the same way, the fallback increment is whatever Util.in_ft returns for 6,
				// not the raw 6.
				MinGridIncrement = items.GetValue("MinGridIncrement", Util.in_ft(6d));
				
				// The US unit is chosen by comparing names as strings. A missing key yields the
				// Inches name and so Inches; a stored "Feet" yields Feet. Any other text,
				// including a name with different casing or an unknown name, also becomes Feet.
				string vvar = items.GetEnumValue("DrawingUnitsUS", TDrawingUnitsUS.Inches.ToString());
				if(vvar == TDrawingUnitsUS.Inches.ToString()) DrawingUnitsUS = TDrawingUnitsUS.Inches; else DrawingUnitsUS = TDrawingUnitsUS.Feet;
				// The SI unit follows the same rule: only the Millimeter name selects Millimeter.
				// Everything else, including any third enum member that might be saved here,
				// reloads as Meter.
				vvar = items.GetEnumValue("DrawingUnitsSI", TDrawingUnitsSI.Millimeter.ToString());
				if(vvar == TDrawingUnitsSI.Millimeter.ToString()) DrawingUnitsSI = TDrawingUnitsSI.Millimeter; else DrawingUnitsSI = TDrawingUnitsSI.Meter;
				
				// A missing vendor loads as an empty string rather than the null a freshly
				// constructed object holds.
				SoftwareVendor = items.GetValue("SoftwareVendor", "");
				DesignWithFullAnchors = items.GetValue("DesignWithFullAnchors", false);
				TurnOffHints = items.GetValue("TurnOffHints", false);
				// DrawBlockLabels and CheckAllUnits are the only flags here that default to true
				// when their key is missing; MinL_H is the other non-zero numeric literal default,
				// at 0.35.
				DrawBlockLabels = items.GetValue("DrawBlockLabels", true);
				ShowAllowableBearing = items.GetValue("ShowAllowableBearing", false);
				CheckAllUnits = items.GetValue("CheckAllUnits", true);
				DrawImageBlockLabels = items.GetValue("DrawImageBlockLabels", false);
				MinL_H = items.GetValue("MinL_H", 0.35);
			}
		}

		/// <summary>
		/// Save the preferences to a file using the cSaveItems object passed in
		/// </summary>
		/// <param name="items">a cSaveItems object that will be written to disk to store the preferences</param>
		public virtual void SaveObjectData(Serialize.cSaveItems items)
		{
			// A null store makes this a no-op, so nothing is written and no error is raised here.
			if(items != null)
			{
				// Each key string here has to equal the one LoadObjectData asks for, or that value
				// will reload as its default.
				items.AddValue("SpecDelta", SpecDelta);
				items.AddValue("OldGraphic", OldGraphic);
				items.AddValue("BaseFriction", BaseFriction);
				items.AddValue("ForceHt", ForceHeight);
				items.AddValue("TDrawingUnitsUS", DrawingUnitsUS.ToString());
				items.AddValue("Passive", PassiveResistance);
				items.AddValue("PartialCoverage", PartialCoverage);
				items.AddValue("MNDotSurcharge", MNDotSurcharge);
				items.AddValue("EccentricityCk", EccentricityCk);
				items.AddValue("PrintColor", PrintColor);
				items.AddValue("ASD_LRFDCheck", ASD_LRFDCheck);
				items.AddValue("O7_Depth", O7HDepth);
				items.AddValue("NHIDesign", NHIDesign);

				items.AddValue("ckbPassiveDepth", ckbPassiveDepth);
				items.AddValue("DepthForPassive", DepthForPassive);
				items.AddValue("FaceShear", FaceShear);
				items.AddValue("DrainageStone", DrainageStone);
				items.AddValue("ZeroEmbedment", ZeroEmbedment);
				items.AddValue("Pif_Gravity", Pif_Gravity);
				items.AddValue("GridsEqualLength", MakeGridsEqualLength);
				items.AddValue("MinGridIncrement", MinGridIncrement);
				// The unit choices are stored through AddEnumValue as enum names, which is the
				// form GetEnumValue returns and LoadObjectData compares against the Inches and
				// Millimeter names.
				items.AddEnumValue("DrawingUnitsUS", DrawingUnitsUS.ToString());
				items.AddEnumValue("DrawingUnitsSI", DrawingUnitsSI.ToString());
				items.AddValue("SoftwareVendor", SoftwareVendor);
				
				items.AddValue("DesignWithFullAnchors", DesignWithFullAnchors);
				items.AddValue("TurnOffHints" ,TurnOffHints);
				items.AddValue("DrawBlockLabels", DrawBlockLabels);
				items.AddValue("ShowAllowableBearing", ShowAllowableBearing);
				items.AddValue("CheckAllUnits", CheckAllUnits);
				items.AddValue("DrawImageBlockLabels", DrawImageBlockLabels);
				items.AddValue("MinL_H", MinL_H);
			}
		}
	}
}

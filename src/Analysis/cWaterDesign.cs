/*
 * Holds plain data for an analysis: a value struct of named PointF locations plus water elevations
 * and depths, a class with no state, rows of five factors kept as two-decimal strings, rows of
 * three float factors, and a set of fixed-length float arrays. Nothing here computes results;
 * other code fills the points and reads them back. cFactors values reach an instance through field
 * initialisers, the copy constructor or Copy, or LoadObjectData from a Serialize.cSaveItems store.
 * They leave through SaveObjectData under the same string keys, so a save followed by a load
 * restores the arrays by name.
 */
using System.Drawing;

namespace Analysis
{
    /// <summary>
    /// As a struct, an instance is copied whole on plain assignment and when passed by value, so
    /// code holding a copy never sees later changes to the original.
    /// </summary>
    public struct sGeometryPoints
	{
		public PointF BottomFront;
		public PointF BottomBack;
        public PointF GradeTopFront;
        public PointF GradeTop;
        public PointF GradeZeroPt;
        public PointF Embed;
        public PointF SlopeToe;
        public PointF SlopeInt;
        public PointF SlopeOff;
                
        public PointF FailurePlaneEnter;
        public PointF FailurePlaneExit;

        public PointF SlopeOffLLW;
        public PointF SlopeOffLL2W;
        public PointF SlopeOffDLW;
        public PointF SlopeOffMNDotW;
        public PointF SlopeOffMNDotW2;
        public PointF LLOffset;
        public PointF LL2Offset;
        public PointF DLOffset;
        public PointF MNDotOffset;
        public PointF MNDotOffset2;
        public PointF MaxXTop;
        public PointF MaxXBottom;
        public PointF MinXBottom;
		public PointF ToeSlopeOffset;
		public PointF ToeSlopeBench;
		public PointF ToeMinimum;
		    
			// these are used to plot dimension lines in the GeometryPanel
		public PointF Pts8;
		public PointF ReinEndTop;
		public PointF ReinEndBottom;
        public PointF CalcVertBack;
        public PointF TwoHMarker;

			// these are the points including surcharge for Fs calc
		public PointF CalcBottomFront;
		public PointF CalcReinEndBottom;
		public PointF CalcReinEndTop;
        public PointF CalcSlopeInt;
        
        public PointF FPLinesInt;	// Intersection of failure planes
		public PointF FPLinesExt;

        public PointF BottomFrontLvlPd;	// Level pad approx (STH23(24))
        public PointF BottomBackLvlPd;

        public PointF R_BottomBack;     // rotated point locatings
        public PointF R_BottomBackOffset;
        public PointF R_SlopeIntercept;
        public PointF R_SlopeOffset;
        public PointF R_SlopeToe;
        public PointF R_GradeTopOffset;

        public PointF P_Origin;
        public PointF P_TopFront;
        public PointF P_TopBack;
        public PointF P_OriginBack;

        public PointF CrackEnter;
        public PointF CrackExit;

        public PointF W_Origin;
        public PointF W_ElevFront;
        public PointF W_ElevBack;
        public PointF W_ElevDrain;
        public PointF W_ElevMSEBack;
        public PointF W_Extent;

        /// <summary>
        /// Backing fields for the water properties below; Copy reads them straight off the source,
        /// which it may do because the source is the same type.
        /// </summary>
        bool mwater;
        double melevfront;
        double melevback;
        double melevmseback;
        double mdepthdrain;
        double mdepthmseback;

        public bool water { get { return mwater; } set { mwater = value; } }
        public double ElevFront { get { return melevfront; } set { melevfront = value; } }
        public double ElevBack { get { return melevback; } set { melevback = value; } }
        public double ElevMSEBack { get { return melevmseback; } set { melevmseback = value; } }
        public double DepthDrain { get { return mdepthdrain; } set { mdepthdrain = value; } }
        public double DepthMSEBack { get { return mdepthmseback; } set { mdepthmseback = value; } }
		/// <summary>
		/// Assigns each field of source onto this instance one by one, covering the public points
		/// and the private water fields. A field added to the struct needs its own line here or it
		/// keeps its old value. Because this is a struct method, calling it on a temporary, such as
		/// a value returned by a property getter or a List indexer, changes only that temporary.
		/// </summary>
		public void Copy(sGeometryPoints source)
        {
			R_BottomBack = source.R_BottomBack;
			BottomBack = source.BottomBack;
			BottomFrontLvlPd=source.BottomFrontLvlPd;
			BottomBackLvlPd=source.BottomBackLvlPd;
			GradeTop=source.GradeTop;
			GradeTopFront=source.GradeTopFront;
			SlopeToe=source.SlopeToe;
			SlopeInt=source.SlopeInt;
			SlopeOff=source.SlopeOff;
	        SlopeOffLLW=source.SlopeOffLLW;
	        SlopeOffDLW=source.SlopeOffDLW;
	        SlopeOffLL2W=source.SlopeOffLL2W;
	        SlopeOffMNDotW=source.SlopeOffMNDotW;
	        SlopeOffMNDotW2=source.SlopeOffMNDotW2;
            FPLinesInt=source.FPLinesInt;
			FPLinesExt=source.FPLinesExt;
	        LLOffset=source.LLOffset;
	        DLOffset=source.DLOffset;
	        LL2Offset=source.LL2Offset;
	        MNDotOffset=source.MNDotOffset;
	        MNDotOffset2=source.MNDotOffset2;
			Embed=source.Embed;
	        MaxXTop=source.MaxXTop;
	        MaxXBottom=source.MaxXBottom;
	        MinXBottom=source.MinXBottom;
	        Pts8=source.Pts8;
	        ReinEndTop=source.ReinEndTop;
	        ReinEndBottom=source.ReinEndBottom;
	        CalcVertBack=source.CalcVertBack;
	        TwoHMarker=source.TwoHMarker;
	        CalcBottomFront=source.CalcBottomFront;
	        CalcReinEndBottom=source.CalcReinEndBottom;
	        CalcReinEndTop=source.CalcReinEndTop;
	        CalcSlopeInt=source.CalcSlopeInt;
            FPLinesInt = source.FPLinesInt;
			FPLinesExt = source.FPLinesExt;
	       ToeSlopeBench=source.ToeSlopeBench;
	       ToeSlopeOffset=source.ToeSlopeOffset;
			R_BottomBack = source.R_BottomBack;
			R_BottomBackOffset = source.R_BottomBackOffset;
			R_SlopeIntercept=source.R_SlopeIntercept;
			R_SlopeOffset=source.R_SlopeOffset;
			R_SlopeToe=source.R_SlopeToe;
			R_GradeTopOffset=source.R_GradeTopOffset;
			P_Origin=source.P_Origin;
			P_TopFront=source.P_TopFront;
			P_TopBack=source.P_TopBack;
			P_OriginBack=source.P_OriginBack;
			W_Origin = source.W_Origin;
			W_ElevFront = source.W_ElevFront;
			W_ElevBack = source.W_ElevBack ;
			W_ElevDrain = source.W_ElevDrain ;
			W_ElevMSEBack = source.W_ElevMSEBack;
			W_Extent = source.W_Extent;
			BottomFront = source.BottomFront;
			GradeZeroPt = source.GradeZeroPt;
			FailurePlaneEnter = source.FailurePlaneEnter;
			FailurePlaneExit = source.FailurePlaneExit;
			CrackEnter = source.CrackEnter;
			CrackExit = source.CrackExit;
			ToeMinimum = source.ToeMinimum;
			// The private fields are set directly rather than through their properties, which
			// would store the same values.
			mwater = source.mwater;
			melevfront = source.melevfront;
			melevback = source.melevback;
			melevmseback = source.melevmseback;
			mdepthdrain = source.mdepthdrain;
			mdepthmseback = source.mdepthmseback;
		}
	}

	/// <summary>
	/// Has only an empty public constructor and carries no fields or members.
	/// </summary>
	public class cWaterDesign
	{
	
		public cWaterDesign() {}
	}

	/// <summary>
	/// Each factor is kept as text, not as a number, so readers get the formatted string and must
	/// parse it to compute with it.
	/// </summary>
	public class cStrFactors
	{
		string mlabel;
		string mstrmax;
		string mstrmin;
		string mextmax;
		string mextmin;
		string mservice;

		public string LoadCase { get { return mlabel; } set { mlabel = value; } }
		public string StrMax { get { return mstrmax; } set { mstrmax = value; } }
		public string StrMin { get { return mstrmin; } set { mstrmin = value; } }
		public string ExtremeMax { get { return mextmax; } set { mextmax = value; } }
		public string ExtremeMin { get { return mextmin; } set { mextmin = value; } }
		public string Service { get { return mservice; } set { mservice = value; } }

		/// <summary>
		/// Leaves every property null.
		/// </summary>
		public cStrFactors() {}

		/// <summary>
		/// Formats each float with the "F2" fixed-point format using the current culture, e.g. 1.5f
		/// becomes "1.50" and 0.9f becomes "0.90" (the decimal mark follows culture settings). The
		/// label is stored unchanged.
		/// </summary>
		public cStrFactors(string vlabel, float vstrmax, float vstrmin, float vextmax, float vextmin, float vservice)
		{
			LoadCase = vlabel;
			StrMax = vstrmax.ToString("F2");
			StrMin = vstrmin.ToString("F2");
			ExtremeMax = vextmax.ToString("F2");
			ExtremeMin = vextmin.ToString("F2");
			Service = vservice.ToString("F2");
		}

	}

	/// <summary>
	/// Unlike cStrFactors, the three factors stay as floats.
	/// </summary>
	public class cResFactors
	{
		string mlabel;
		float mStrength;
		float mExtreme;
		float mService;

		public string LoadCase {get{return mlabel;} set{mlabel=value;}}
		public float Res_Strength {get{return mStrength;} set{mStrength = value;}}
		public float Res_Extreme {get{return mExtreme;} set{mExtreme = value;}}
		public float Res_Service {get{return mService;} set{mService = value;}}

		public cResFactors() {}
		public cResFactors(string vlabel, float vstrI, float vext, float vserv)
		{
			LoadCase = vlabel;
			Res_Strength = vstrI;
			Res_Extreme = vext;
			Res_Service = vserv;
		}
		/// <summary>
		/// Only the label and Res_Strength are set, so Res_Extreme and Res_Service keep their
		/// default of 0.
		/// </summary>
		public cResFactors(string vlabel, float vstrI)
		{
			LoadCase = vlabel;
			Res_Strength = vstrI;
		}
	}

	/// <summary>
	/// The gd_ arrays hold five entries each and the rf_ arrays three. The copy constructor and
	/// Copy hard-code those lengths, so any array swapped in through a setter or LoadObjectData
	/// must be at least that long, or those loops throw an IndexOutOfRangeException.
	/// </summary>
	public class cFactors      // used for Tie/Sheet
	{
		/// <summary>
		/// Field initialisers give each new instance its own zero-filled arrays before any
		/// constructor body runs.
		/// </summary>
		float[] gd_dc=new float[5];
		float[] gd_eh=new float[5];
		float[] gd_ev=new float[5];
		float[] gd_es=new float[5];
		float[] gd_el=new float[5];
		float[] gd_ll=new float[5];
		float[] gd_ls=new float[5];
		float[] gd_pl=new float[5];
		float[] gd_evcn=new float[5];
        float[] rf_br = new float[3];
		float[] rf_sl=new float[3];
		float[] rf_slrein=new float[3];
        float[] rf_ten = new float[3];
        float[] rf_po = new float[3];
        float[] rf_ot = new float[3];
        float[] rf_gbr = new float[3];
        float[] rf_gsl = new float[3];
        float[] rf_gsssl = new float[3];
        float[] rf_ps = new float[3];
        float[] rf_gcipsl = new float[3];

		/// <summary>
		/// The getters hand out the stored array itself, so writing to an element changes this
		/// instance. The setters store the caller's array reference without copying it or checking
		/// its length.
		/// </summary>
		public float[] Gd_DC { get { return gd_dc; } set { gd_dc = value; } }
		public float[] Gd_EH { get { return gd_eh; } set { gd_eh = value; } }
		public float[] Gd_EV { get { return gd_ev; } set { gd_ev = value; } }
		public float[] Gd_ES { get { return gd_es; } set { gd_es = value; } }
		public float[] Gd_EL { get { return gd_el; } set { gd_el = value; } }
		public float[] Gd_LL { get { return gd_ll; } set { gd_ll = value; } }
		public float[] Gd_LS { get { return gd_ls; } set { gd_ls = value; } }
		public float[] Gd_PL { get { return gd_pl; } set { gd_pl = value; } }
		public float[] Gd_EVcn { get { return gd_evcn; } set { gd_evcn = value; } }
		public float[] RF_BR { get { return rf_br; } set { rf_br = value; } }
		public float[] RF_SL { get { return rf_sl; } set { rf_sl = value; } }
		public float[] RF_SLRein { get { return rf_slrein; } set { rf_slrein = value; } }
		public float[] RF_Ten { get { return rf_ten; } set { rf_ten = value; } }
        public float[] RF_PO { get { return rf_po; } set { rf_po = value; } }
        public float[] RF_OT { get { return rf_ot; } set { rf_ot = value; } }
        public float[] RF_GBR { get { return rf_gbr; } set { rf_gbr = value; } }
        public float[] RF_GSL { get { return rf_gsl; } set { rf_gsl = value; } }
        public float[] RF_GCIPSL { get { return rf_gcipsl; } set { rf_gcipsl = value; } }
        public float[] RF_GSSSL { get { return rf_gsssl; } set { rf_gsssl = value; } }
        public float[] RF_PS { get { return rf_ps; } set { rf_ps = value; } }
		
		/// <summary>
		/// Leaves every array at its initialiser value of all zeros.
		/// </summary>
		public cFactors() {}
		/// <summary>
		/// Builds an independent copy. Values are copied element by element into this instance's
		/// own arrays, so later edits to either object's arrays do not affect the other.
		/// </summary>
		public cFactors(cFactors vfactors)
		{
			// A null source is allowed and gives the same all-zero arrays as the parameterless
			// constructor.
			if (vfactors==null) return;
			int k;
			// Reads indexes 0 to 4 of each source array, so the source's gd_ arrays must have at
			// least five entries.
			for (k=0;k<5;k++) gd_dc[k] = vfactors.gd_dc[k];
			for (k=0;k<5;k++) gd_eh[k] = vfactors.gd_eh[k];
			for (k=0;k<5;k++) gd_ev[k] = vfactors.gd_ev[k];
			for (k=0;k<5;k++) gd_evcn[k] = vfactors.gd_evcn[k];
			for (k=0;k<5;k++) gd_es[k] = vfactors.gd_es[k];
			for (k=0;k<5;k++) gd_el[k] = vfactors.gd_el[k];
			for (k=0;k<5;k++) gd_ll[k] = vfactors.gd_ll[k];
			for (k=0;k<5;k++) gd_ls[k] = vfactors.gd_ls[k];
			for (k=0;k<5;k++) gd_pl[k] = vfactors.gd_pl[k];

			// Reads indexes 0 to 2 of each source rf_ array; the two direct assignments that
			// follow write values the loop has already set.
			for (k=0;k<3;k++) rf_br[k] = vfactors.rf_br[k];
			       rf_br[1] = vfactors.rf_br[1];
                   rf_br[2] = vfactors.rf_br[2];
			for (k=0;k<3;k++) rf_sl[k] = vfactors.rf_sl[k];
			for (k=0;k<3;k++) rf_slrein[k] = vfactors.rf_slrein[k];
			for (k=0;k<3;k++) rf_ten[k] = vfactors.rf_ten[k];
            for (k = 0; k < 3; k++) rf_po[k] = vfactors.rf_po[k];
            for (k = 0; k < 3; k++) rf_ot[k] = vfactors.rf_ot[k];
            for (k = 0; k < 3; k++) rf_gbr[k] = vfactors.rf_gbr[k];
            for (k = 0; k < 3; k++) rf_gsl[k] = vfactors.rf_gsl[k];
            for (k = 0; k < 3; k++) rf_gcipsl[k] = vfactors.rf_gcipsl[k];
            for (k = 0; k < 3; k++) rf_gsssl[k] = vfactors.rf_gsssl[k];
            for (k = 0; k < 3; k++) rf_ps[k] = vfactors.rf_ps[k];
        }
        /// <summary>
        /// Overwrites this instance's existing arrays in place rather than replacing the
        /// references, so arrays already handed out through the getters see the new values.
        /// vfactors must not be null, because unlike the copy constructor there is no guard and the
        /// first loop dereferences it.
        /// </summary>
        public void Copy(cFactors vfactors)
        {
            int k;
            for (k = 0; k < 5; k++) gd_dc[k] = vfactors.gd_dc[k];
            for (k = 0; k < 5; k++) gd_eh[k] = vfactors.gd_eh[k];
            for (k = 0; k < 5; k++) gd_ev[k] = vfactors.gd_ev[k];
            for (k = 0; k < 5; k++) gd_evcn[k] = vfactors.gd_evcn[k];
            for (k = 0; k < 5; k++) gd_es[k] = vfactors.gd_es[k];
            for (k = 0; k < 5; k++) gd_el[k] = vfactors.gd_el[k];
            for (k = 0; k < 5; k++) gd_ll[k] = vfactors.gd_ll[k];
            for (k = 0; k < 5; k++) gd_ls[k] = vfactors.gd_ls[k];
            for (k = 0; k < 5; k++) gd_pl[k] = vfactors.gd_pl[k];

            for (k = 0; k < 3; k++) rf_br[k] = vfactors.rf_br[k];
            rf_br[1] = vfactors.rf_br[1];
            rf_br[2] = vfactors.rf_br[2];
            for (k = 0; k < 3; k++) rf_sl[k] = vfactors.rf_sl[k];
            for (k = 0; k < 3; k++) rf_slrein[k] = vfactors.rf_slrein[k];
            for (k = 0; k < 3; k++) rf_ten[k] = vfactors.rf_ten[k];
            for (k = 0; k < 3; k++) rf_po[k] = vfactors.rf_po[k];
            for (k = 0; k < 3; k++) rf_ot[k] = vfactors.rf_ot[k];
            for (k = 0; k < 3; k++) rf_gbr[k] = vfactors.rf_gbr[k];
            for (k = 0; k < 3; k++) rf_gsl[k] = vfactors.rf_gsl[k];
            for (k = 0; k < 3; k++) rf_gcipsl[k] = vfactors.rf_gcipsl[k];
            for (k = 0; k < 3; k++) rf_gsssl[k] = vfactors.rf_gsssl[k];
            for (k = 0; k < 3; k++) rf_ps[k] = vfactors.rf_ps[k];
        }
        /// <summary>
        /// With null items, LoadObjectData returns at once and the zero-filled arrays from the
        /// field initialisers stay in place.
        /// </summary>
        public cFactors(Serialize.cSaveItems items)
		{
			LoadObjectData(items);
		}
		/// <summary>
		/// Each property is assigned whatever GetValue returns for its key, replacing the array
		/// reference. The array lengths therefore come from the stored data, and arrays handed out
		/// earlier are no longer linked to this instance.
		/// </summary>
		public void LoadObjectData(Serialize.cSaveItems items)
		{
			// A null store leaves the current arrays untouched.
			if (items==null) return;
			// These five keys are paired with an all-ones five-entry array as the default
			// argument.
			Gd_DC		= items.GetValue("GD_dc", 	new float[]{1,1,1,1,1});
			Gd_EH		= items.GetValue("GD_eh", 	new float[]{1,1,1,1,1});
			Gd_EV		= items.GetValue("GD_ev", 	new float[]{1,1,1,1,1});
			Gd_ES		= items.GetValue("GD_es", 	new float[]{1,1,1,1,1});
			Gd_LL		= items.GetValue("GD_ll", 	new float[]{1,1,1,1,1});
			// These keys get a zero-filled array of the usual length as the default argument: five
			// entries for the GD_ keys and three for the RF_ keys.
			Gd_EL		= items.GetValue("GD_el", 	new float[5]);
			Gd_LS		= items.GetValue("GD_ls", 	new float[5]);
			Gd_PL		= items.GetValue("GD_pl", 	new float[5]);
			Gd_EVcn	= items.GetValue("GD_evcn", 	new float[5]);
			RF_BR		= items.GetValue("RF_br", 	new float[3]);
			RF_SL		= items.GetValue("RF_sl", 	new float[3]);
            RF_SLRein = items.GetValue("RF_slrein", new float[3]);
            // These five RF_ keys, unlike the other RF_ keys, are paired with all-ones three-entry
            // defaults.
            RF_GBR = items.GetValue("RF_gbr", new float[] { 1, 1, 1 });
            RF_GSL = items.GetValue("RF_gsl", new float[] { 1, 1, 1 });
            RF_GSSSL = items.GetValue("RF_gsssl", new float[] { 1, 1, 1 });
            RF_PS = items.GetValue("RF_ps", new float[] { 1, 1, 1 });
            RF_GCIPSL = items.GetValue("RF_gcipsl", new float[] { 1, 1, 1 });
            RF_Ten = items.GetValue("RF_ten", new float[3]);
            RF_PO = items.GetValue("RF_po", new float[3]);
            RF_OT = items.GetValue("RF_ot", new float[3]);
		}
		/// <summary>
		/// Writes every array under the same key string LoadObjectData reads, so renaming a key on
		/// only one side means that value is no longer read back. The keys are matched by name, so
		/// the different order here does not matter. A null store is skipped without error.
		/// </summary>
		public void SaveObjectData(Serialize.cSaveItems items)
		{
			if (items!=null)
			{
				// The array references are passed as they are, not copied first.
				items.AddValue("GD_dc",		Gd_DC);
				items.AddValue("GD_eh",		Gd_EH);
				items.AddValue("GD_ev",		Gd_EV);
				items.AddValue("GD_es",		Gd_ES);
				items.AddValue("GD_ll",		Gd_LL);
				items.AddValue("GD_el",		Gd_EL);
				items.AddValue("GD_ls",		Gd_LS);
				items.AddValue("GD_pl",		Gd_PL);
				items.AddValue("GD_evcn",	Gd_EVcn);
				items.AddValue("RF_br",		RF_BR);
				items.AddValue("RF_sl",		RF_SL);
				items.AddValue("RF_slrein",		RF_SLRein);
				items.AddValue("RF_gbr",		RF_GBR);
				items.AddValue("RF_gsl",		RF_GSL);
				items.AddValue("RF_gcipsl",		RF_GCIPSL);
				items.AddValue("RF_gsssl",		RF_GSSSL);
				items.AddValue("RF_ps",		RF_PS);
				items.AddValue("RF_ten",	RF_Ten);
				items.AddValue("RF_po",		RF_PO);
				items.AddValue("RF_ot",		RF_OT);
			}
		}
	}


}

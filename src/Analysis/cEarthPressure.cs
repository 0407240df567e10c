/*
 * Computes the lateral earth thrusts on one wall section for either the internal zone or the
 * external zone, and keeps each component in its own property: soil weight, strip and dead-load
 * surcharge, Boussinesq surcharge, cohesion, groundwater, passive resistance and seismic
 * increments. CalcEarthPressure picks the failure-plane angle and then takes one of two routes.
 * For regular ground it uses the closed-form Coulomb thrust in CalcPa; when the ground or loads
 * are irregular it runs the trial-wedge search in CalcMaxPa. It then adds passive resistance and,
 * when seismic is on, runs CalcSeismicPa. Inputs such as FPhi, FDelta, FGamma, FFaceAngle and
 * FLocalHeight must be set before those calls. Instances read and write the wall structure's
 * shared InternalEP, ExternalEP and ExternalEP_lvlpad objects and the global flags in GlobalVar,
 * so one instance's results can change the angles another uses, and all angles are in radians.
 */
using System.Drawing;
using MyUtilities;
using System;
using System.Collections.Generic;


namespace Analysis
{
	/// <summary>
	/// One instance holds the inputs and results for one zone of one section; the wall structure
	/// keeps separate instances (InternalEP, ExternalEP, ExternalEP_lvlpad) that these methods read
	/// and write across each other.
	/// </summary>
	public class cEarthPressure
	{
		// Earth pressure for a section
		protected TDesignMethod _designMethod;
		private double fpp;
		/// <summary>
		/// Raw value behind FPaT; the getter, not the setter, clamps negatives, so a negative sum
		/// is stored as is but always read back as zero.
		/// </summary>
		private double fpat;
        /// <summary>
        /// Static and shared by every instance: CalcEarthPressure and CalcKa1 overwrite it with the
        /// face angle plus π/2, so it holds whatever the last instance to run set.
        /// </summary>
        public static double FAlpha = 0.0;
        /// <summary>
        /// Private backing fields for the properties below; each property reads or writes exactly
        /// one of them without checks, apart from FPaT.
        /// </summary>
        private cSection thesection ;
        private bool bousinesq ;
        private double fbousq ;
        private bool fzoneinternal ;
        private string fcase ;
        private double flocalheight ;
        private double fphi ;
        private double fphi_ps ;
        private double fcoh ;
        private double fgamma ;
        private double fgammasub ;
        private double ffaceangle ;
        private double fslopeangle ;
        private double fdelta ;
        private double frho ;
        private double frho_s ;
        private double fndnfrho ;
        private double fka ;
        private double fka_seis ;
        private double bn ;
        private double bo ;
        private double bp ;
        private double bq ;
        private double bs ;
        private double bt ;
        private double fpaw1 ;
        private double fpaw2 ;
        private double fpaw3 ;
        private double fpawd ;
        private double fpawr ;
        private double ca ;
        private double cb ;
        private double cc ;
        private double cd ;
        private double ce ;
        private double cf ;
        private double cg ;
        private double fkae ;
        private double fd_kae ;
        private double cj ;
        private double fkp ;
        private double cl ;
        private double fpp1 ;
        private double fpp2;
        private double fpd1 ;
        private double fpd2 ;
        private double fppdepth ;
        private double cr ;
        private double cs ;
        private bool faashtoface ;

        /// <summary>
        /// Wall geometry, soils, seismic data and the sibling pressure instances; nearly every
        /// calculation dereferences it, so it must be supplied through the three-argument
        /// constructor before CalcEarthPressure or CalcPa runs, and Copy does not transfer it.
        /// </summary>
        public cWallStructure _structure = null;
        /// <summary>
        /// Seismic switch captured from the structure at the start of CalcEarthPressure() and
        /// carried over by Copy; it gates the call to CalcSeismicPa there.
        /// </summary>
        private bool _seismicon = false;
        /// <summary>
        /// Static trial wedges built by CalcMaxPa, one per trial angle; CalcMaxPa only appends, so
        /// repeated runs accumulate entries.
        /// </summary>
        public List<TrialWedge> wedge = new List<TrialWedge>();
        /// <summary>
        /// Seismic trial wedges built by trialWedge(), also only appended to.
        /// </summary>
        private List<TrialWedge> swedge = new List<TrialWedge>();

        /// <summary>
        /// Section the pressures are computed for; it supplies the design method, the Bousinesq and
        /// TrialWdge flags, VertInterface and the wall's seismic settings.
        /// </summary>
        protected cSection _Section
		{
            get { return thesection; }
            set { thesection = value; }
		}

		/// <summary>
		/// When set, surcharge from the Boussinesq entries in _structure.Bousq is used; for gravity
		/// walls the summed value then replaces the per-wedge Boussinesq term in CalcMaxPa.
		/// </summary>
		public bool Bousinesq
		{
            get { return bousinesq; }
			set
			{
				bousinesq = value;
			}
		}

		/// <summary>
		/// Boussinesq horizontal thrust: each entry's Ph times Proc.GetBlockHeight(), summed over
		/// _structure.Bousq, and added to the total active thrust.
		/// </summary>
		public double FBousq
		{
            get { return fbousq; }
            set { fbousq = value; }
		}

		/// <summary>
		/// True for the internal-zone instance and false for the external one; the constructors set
		/// it from the negated vext argument, and it selects the heel position, failure-plane rule,
		/// water level and seismic coefficient throughout.
		/// </summary>
		public bool FZoneInternal
		{
            get { return fzoneinternal; }
            set { fzoneinternal = value; }
		}


		/// <summary>
		/// Text label of the backslope case chosen by CalcEarthPressure(double); it is only
		/// assigned there and feeds no calculation in this class.
		/// </summary>
		public string FCase
		{
            get { return fcase; }
            set { fcase = value; }
		}

		/// <summary>
		/// Height of soil acting on the section; Pa grows with its square, while cohesion,
		/// surcharge and water terms scale with it.
		/// </summary>
		public double FLocalHeight
		{
            get { return flocalheight; }
            set { flocalheight = value; }
		}


		/// <summary>
		/// Soil friction angle in radians; both trial-wedge loops stop once the trial angle falls
		/// to it.
		/// </summary>
		public double FPhi
		{            
            get { return fphi; }
            set { fphi = value; }
		}

	    public double FPhi_ps
	    {
            get { return fphi_ps; }
            set { fphi_ps = value; }
	    }

		public double FCoh
		{
            get { return fcoh; }
            set { fcoh = value; }
		}

		public double FGamma
		{
            get { return fgamma; }
            set { fgamma = value; }
		}

		public double FGammaSub
		{
            get { return fgammasub; }
            set { fgammasub = value; }
		}

		public double FFaceAngle
		{
            get { return ffaceangle; }
            set { ffaceangle = value; }
		}

		public double FSlopeAngle
		{
            get { return fslopeangle; }
            set { fslopeangle = value; }
		}

		/// <summary>
		/// Interface friction angle between soil and the wall back, in radians, used in the Coulomb
		/// Ka, failure-plane and Mononobe–Okabe formulas.
		/// </summary>
		public double FDelta
		{
            get { return fdelta; }
            set { fdelta = value; }
		}

		/// <summary>
		/// Failure-plane angle from horizontal, in radians, written by CalcFailurePlane and the
		/// trial-wedge searches; GetRho reads it for the ground-intercept point.
		/// </summary>
		public double FRho
		{
            get { return frho; }
            set { frho = value; }
		}

		/// <summary>
		/// Copy of the failure-plane angle kept when seismic is on; CalcFailurePlane writes it
		/// alongside FRho and CalcMaxPa writes it instead of FRho.
		/// </summary>
		public double FRho_S
		{
            get { return frho_s; }
            set { frho_s = value; }
		}

		public double FndnFRho
		{
            get { return fndnfrho; }
            set { fndnfrho = value; }
		}

		/// <summary>
		/// Active coefficient; CalcPa, CalcMaxPa and CalcKa1 all overwrite it, and GetKa returns it
		/// at single precision.
		/// </summary>
		public double FKa
		{
            get { return fka; }
            set { fka = value; }
		}

		/// <summary>
		/// Static coefficient subtracted from Kae for the internal seismic increment;
		/// CalcEarthPressure(double) sets it.
		/// </summary>
		public double FKa_seis
		{
            get { return fka_seis; }
            set { fka_seis = value; }
		}


		public double FPa // static pressure
		{
            get { return bn; }
            set { bn = value; }
		}

		public double FPaS //surcharge pressure
		{
            get { return bo; }
            set { bo = value; }
		}

		public double FPaS2 //surcharge pressure 2
		{
            get { return bp; }
            set { bp = value; }
		}

        public double FPaSMNDot //surcharge MNdot pressure
		{
            get { return bq; }
            set { bq = value; }
		}

		public double FPaSD //dead load surcharge pressure
		{
            get { return bs; }
            set { bs = value; }
		}

		public double FPaC  // cohesion pressure
		{
            get { return bt; }
            set { bt = value; }
		}

			/// <summary>
			/// Groundwater split of the soil thrust: FPaw1 is the moist triangle above the water
			/// table, FPaw2 the rectangle from that moist overburden acting over the submerged
			/// depth, FPaw3 the submerged triangle below.
			/// </summary>
			public double FPaw1
			{
            get { return fpaw1; }
            set { fpaw1 = value; }
			}

			public double FPaw2
			{
                get { return fpaw2; }
                set { fpaw2 = value; }
			}

			public double FPaw3
			{
                get { return fpaw3; }
                set { fpaw3 = value; }
			}

		/// <summary>
		/// Hydrostatic water thrust behind the wall from CalcHydrostaticPressure, ½·γw·h², with h
		/// the water height above the design base.
		/// </summary>
		public double FPawd
		{
            get { return fpawd; }
            set { fpawd = value; }
		}

		/// <summary>
		/// Water thrust in front of the wall, stored with a negative sign so that adding it to the
		/// total reduces the net thrust.
		/// </summary>
		public double FPawr
		{
			get { return fpawr; }
			set { fpawr = value; }
		}

		/// <summary>
		/// Reset to zero by the constructor and copied by Copy; CalcPa works with its own local
		/// pore-pressure ratio, not with this property.
		/// </summary>
		public double FRu //pore pressure
		{
			get { return ca; }
			set { ca = value; }
		}

		public double FPaT // total static active horizontal pressure
		{
		    get
		    {
		        if ((fpat < 0))
					return 0;
				else				
					return fpat;				
		    }
		    set
		    {
		        fpat = value;
		    }
		}

		/// <summary>
		/// Earth pressure for design earthquake
		/// </summary>
		public double FPir   // seismic reinforced mass inertia, Pir == Pf
		{
			get { return cb; }
			set { cb = value; }
		}

		public double FPif // seismic facing panel mass inertia
		{
			get { return cc; }
			set { cc = value; }
		}

		public double FPis // seismic surcharge inertia
		{
			get { return cd; }
			set { cd = value; }
		}

		public double FPib // seimic backfill mass inertia
		{
			get { return ce; }
			set { ce = value; }
		}

		public double FPidl // seimic dead load mass inertia
		{
			get { return cf; }
			set { cf = value; }
		}

		/// <summary>
		/// Sum of facing, reinforced-mass, surcharge and dead-load inertia forces, set by
		/// CalcSeismicPa and mirrored to the leveling-pad or external instance.
		/// </summary>
		public double FP_ir // seismic interia
		{
			get { return cg; }
			set { cg = value; }
		}

        public double ResultAngle // outside angle
        {
            get { return cs; }
            set { cs = value; }
        }

        public double FKae
        {
            get { return fkae; }
            set { fkae = value; }
        }

        /// <summary>
        /// Dynamic increment of Kae over the static coefficient, floored at zero in CalcSeismicPa;
        /// FPae is built from it rather than from the full Kae.
        /// </summary>
        public double FD_Kae
        {
            get { return fd_kae; }
            set { fd_kae = value; }
        }

        /// <summary>
        /// Equals ½·γ·H²·FD_Kae, so it carries only the seismic increment above the static thrust.
        /// </summary>
        public double FPae // dynamic earth thrust
        {
            get { return cj; }
            set { cj = value; }
        }

        /// <summary>
        /// Rankine passive coefficient tan²(45° + φ/2) of the foundation soil; for φ = 30° this is
        /// tan²(60°) = 3. Set to zero when passive resistance is switched off.
        /// </summary>
        public double FKp
        {
            get { return fkp; }
            set { fkp = value; }
        }

        public double FPp // passive earth thrust
        {
            get { return cl; }
            set { cl = value; }
        }

        /// <summary>
        /// Passive pressure at depth FPd1, the top of the counted zone; FPp2 is the pressure at
        /// FPd2.
        /// </summary>
        public double FPp1
        {
            get { return fpp1; }
            set { fpp1 = value; }
        }

        public double FPp2
        {
            get { return fpp2; }
            set { fpp2 = value; }
        }

        /// <summary>
        /// Depth where counted passive resistance starts; FPd2 is where it ends, so FPpDepth = FPd2
        /// − FPd1 is the height of the pressure trapezoid.
        /// </summary>
        public double FPd1
        {
            get { return fpd1; }
            set { fpd1 = value; }
        }

        public double FPd2
        {
            get { return fpd2; }
            set { fpd2 = value; }
        }

        public double FPpDepth
        {
            get { return fppdepth; }
            set { fppdepth = value; }
        }

        public double FPpw // passive wall resistance
        {
            get { return cr; }
            set { cr = value; }
        }

		/// <summary>
		/// Set as a side effect of reading AASHTOBatter: true when an internal batter under 10° is
		/// treated as vertical.
		/// </summary>
		public bool FAASHTOFace
		{            
            get { return faashtoface; }
            set { faashtoface = value; }
		}
        

        /// <summary>
        /// True when the AASHTO internal failure plane applies (internal zone).
        /// </summary>
        public bool AASHTOFPlane
        {
            get
            {
                if (FZoneInternal)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// In the internal zone a batter below 10° counts as vertical: the getter returns 0 and
        /// sets FAASHTOFace, otherwise it returns the real batter. Example: 6° gives 0 and 12°
        /// gives 12° in radians, so reading this property changes FAASHTOFace.
        /// </summary>
        public double AASHTOBatter
        {
            get
            {
                if (FZoneInternal)
                {
                    if (_structure.Geometry.Batter < Util.Radians(10))
                    {
                        FAASHTOFace = true;
                        return 0;
                    }
                    else
                    {
                        FAASHTOFace = false;
                        return _structure.Geometry.Batter;
                    }
                }
                else
                {
                    return _structure.Geometry.Batter;
                }
            }
        }

        #region /* Structs and Constants */

        /// <summary>
        /// One row per trial failure angle in CalcMaxPa; total holds the gross thrust without
        /// cohesion that the search maximizes, and the other fields let the chosen row be copied
        /// back into the properties.
        /// </summary>
        struct pressure //For Trial Wedge
        {
            public double angle;
            public double lngth;
            public double upper; //upper left of wedge
            public double ka;
            public double pa;
            public double pas;
            public double pas2;
            public double pasMNDot;
            public double pasd;
            public double pac;
            public double pbous;
            public double total;
        }

        /// <summary>
        /// One row per seismic trial angle; trialWedge keeps the angle with the largest kae.
        /// </summary>
        public struct seismicpress  //For Seismic Trial Wedge
        {
            public double kae;
            public double angle;
        }

        #endregion

		/// <summary>
		/// Leaves _structure and _Section null, yet the calculation methods dereference both.
		/// </summary>
		public cEarthPressure()
		{
		}

		/// <summary>
		/// Sets only the zone and section; _structure stays null and every result component keeps
		/// its default of zero.
		/// </summary>
		public cEarthPressure(cSection _section, bool vext)
		{
            if (!vext)
                FZoneInternal = true;
            else
                FZoneInternal = false;


        	_Section = _section;
		}

        /// <summary>
        /// Zeroes the static result components, links the structure and section, and takes the
        /// Boussinesq flag from the section; vext true means the external zone.
        /// </summary>
        public cEarthPressure(cSection vsection, cWallStructure Structure, bool vext)
        {
            FPa = 0;
            FPaS = 0;
            FPaS2 = 0;
            FPaSMNDot = 0;
            FPaC = 0;
            FPaT = 0;
            FPaw1 = 0;
            FPaw2 = 0;
            FPaw3 = 0;
            FPawr = 0;
            FPawd = 0;
            FRu = 0;
            _structure = Structure;
            if (!vext)
                FZoneInternal = true;
            else
                FZoneInternal = false;

            _Section = vsection;
            Bousinesq = vsection.Bousinesq;
        }

        ~cEarthPressure()
        {
        }

        /// <summary>
        /// Copies all inputs and results from source through the properties; _structure is not
        /// copied, so the target keeps its own structure reference.
        /// </summary>
        public void Copy(cEarthPressure source)
		{
			// The section is shared by reference, not cloned.
			_Section = source._Section;
			_seismicon = source._seismicon;
			Bousinesq = source.Bousinesq;
			FZoneInternal = source.FZoneInternal;
			FCase = source.FCase;

			FPhi = source.FPhi;
			FCoh = source.FCoh;
			FGamma = source.FGamma;
			FGammaSub = source.FGammaSub;
            FFaceAngle = source.FFaceAngle;
			FSlopeAngle = source.FSlopeAngle;
			FDelta = source.FDelta;
			FRho = source.FRho;
			FndnFRho = source.FndnFRho;
            FKa = source.FKa;
            FPa = source.FPa;
		    FPae = source.FPae;
					
			FPaS = source.FPaS;
			FPaS2 = source.FPaS2;
			FPaw1 = source.FPaw1;
			FPaw2 = source.FPaw2;
			FPaw3 = source.FPaw3;
			FPawd = source.FPawd;
			FPawr = source.FPawr;
			FRu = source.FRu;

			FBousq = source.FBousq;			
			FPaSMNDot = source.FPaSMNDot;
			FPaSD = source.FPaSD;
			FPaC = source.FPaC;
			// Reading source.FPaT goes through its clamping getter, so a negative stored total
			// arrives here as zero.
			FPaT = source.FPaT;

			FPir = source.FPir;
			FPif = source.FPif;
			FPis = source.FPis;
			FPib = source.FPib;
			FP_ir = source.FP_ir;
            FKae = source.FKae;
            FKa_seis = source.FKa_seis;
            FD_Kae = source.FD_Kae;
            FPae = source.FPae;
		    FKp = source.FKp;
            FPp = source.FPp;
            FPp1 = source.FPp1;
            FPp2 = source.FPp2;
            FPd1 = source.FPd1;
            FPd2 = source.FPd2;
            FPpDepth = source.FPpDepth;
            ResultAngle = source.ResultAngle;

            FAASHTOFace = source.FAASHTOFace;
            FLocalHeight = source.FLocalHeight;

            // Reuses the existing list when present; each wedge is rebuilt as a new TrialWedge
            // filled by TrialWedge.Copy, so the two instances never share wedge objects.
            if (wedge == null)
                wedge = new List<TrialWedge>();
            else
                wedge.Clear();
            for (int i = 0; i < source.wedge.Count; i++)
            {
                TrialWedge t = new TrialWedge();
                t.Copy(source.wedge[i]);
				wedge.Add(t);
            }

            if (swedge == null)
                swedge = new List<TrialWedge>();
            else
                swedge.Clear();
			for (int i = 0; i < source.swedge.Count; i++)
			{
                TrialWedge t = new TrialWedge();
				t.Copy(source.swedge[i]);
				swedge.Add(t);
			}
		}


		/// <summary>
		/// Stores the active soil thrust and, during a leveling-pad calculation, pushes results
		/// into _structure.ExternalEP_lvlpad: Pa and cohesion come from this instance while the
		/// surcharge parts come from _structure.ExternalEP.
		/// </summary>
		public void SetPa(double vpa)
		{
			FPa = vpa;

			if (GlobalVar.Calc_Levelpd)
			{
				_structure.ExternalEP_lvlpad.FPa = FPa;
				_structure.ExternalEP_lvlpad.FPaC = FPaC;
				_structure.ExternalEP_lvlpad.FPaS = _structure.ExternalEP.FPaS;
				_structure.ExternalEP_lvlpad.FPaS2 = _structure.ExternalEP.FPaS2;
				_structure.ExternalEP_lvlpad.FPaSD = _structure.ExternalEP.FPaSD;
				_structure.ExternalEP_lvlpad.FPaSMNDot = _structure.ExternalEP.FPaSMNDot;
				// The pad total is rebuilt from the values just copied, Pa + PaS + PaSD + PaSMNDot
				// − PaC, so it follows them rather than any earlier total.
				_structure.ExternalEP_lvlpad.FPaT = _structure.ExternalEP_lvlpad.FPa + _structure.ExternalEP_lvlpad.FPaS +_structure.ExternalEP_lvlpad.FPaSD + _structure.ExternalEP_lvlpad.FPaSMNDot - _structure.ExternalEP_lvlpad.FPaC;

				// Seismic results are mirrored only when the wall's seismic option is on, with
				// FP_ir going into the pad's FPir.
				if (_Section.TheWall.Seismic.SeismicOn)
				{
					_structure.ExternalEP_lvlpad.FPae = FPae;
					_structure.ExternalEP_lvlpad.FPir = FP_ir;
				}
			}
		}

		/// <summary>
		/// Coulomb active coefficient for a given backslope β: Ka = sin²(α+φ) /
		/// [sin²α·sin(α−δ)·(1+√(sin(φ+δ)sin(φ−β)/(sin(α−δ)sin(α+β))))²]. Example: vertical face, φ
		/// = 30°, δ = 0, β = 0 gives 0.75/(1·1·1.5²) = 0.333.
		/// </summary>
		private double CalcKa(double slopeangle)
		{
			// CoulombKa calculations

			double nm = 0;
			double dr = 0;
			double div = 0;
			double ka = 0;

			// Back-face angle measured from horizontal: π/2 for a vertical face, shifted by the
			// face angle.
			double alpha = 1.5707963267948966 + FFaceAngle;

			nm = Math.Pow(Math.Sin(alpha + (FPhi)), 2);
			dr = (Math.Pow(Math.Sin(alpha), 2)) * (Math.Sin(alpha - (FDelta)));
			div = Math.Pow(1 + Math.Sqrt((Math.Sin(FPhi + FDelta) * Math.Sin(FPhi - (slopeangle)) / (Math.Sin(alpha - (FDelta)) * Math.Sin(alpha + (slopeangle))))), 2);
			try
			{
				ka = nm / ((dr) * (div));
			}
			catch { }
			// Non-positive results are replaced by 0.001 so later square roots and products stay
			// positive.
			if (ka <= 0)
				ka = 1E-003f;
			return ka;
		}

		/// <summary>
		/// Same Coulomb formula as the overload, but the backslope is taken as zero when the slope
		/// lies outside the zone that loads the wall, and as FSlopeAngle otherwise.
		/// </summary>
		private double CalcKa()
		{
			// CoulombKa calculations

			double nm = 0;
			double dr = 0;
			double div = 0;
			double ka = 0;

			double alpha = 1.5707963267948966 + FFaceAngle;

			double sloperad = 0;
			if (GlobalVar.Gravity)
			{
				// The slope is ignored when its crest is at or in front of the heel (gravity: back
				// of base; reinforced: end of reinforcement), or when its toe lies more than
				// 2·FLocalHeight behind the reference point.
				if ((_structure.GeoPts.SlopeOff.X <= _structure.GeoPts.BottomBack.X) ||
					 (_structure.GeoPts.SlopeToe.X >= 2 * FLocalHeight + _structure.GeoPts.GradeTop.X))
					sloperad = 0;
				else
					sloperad = FSlopeAngle; //SlopeAngle

			}
			else
			{
				if ((_structure.GeoPts.SlopeOff.X <= _structure.GeoPts.ReinEndBottom.X) || (_structure.GeoPts.SlopeToe.X >= 2 * FLocalHeight + _structure.GeoPts.ReinEndBottom.X))
					sloperad = 0;
				else
					sloperad = FSlopeAngle;
			}

			nm = Math.Pow(Math.Sin(alpha + (FPhi)), 2);
			dr = (Math.Pow(Math.Sin(alpha), 2)) * (Math.Sin(alpha - (FDelta)));
			div = Math.Pow(1 + Math.Sqrt((Math.Sin(FPhi + FDelta) * Math.Sin(FPhi - (sloperad)) / (Math.Sin(alpha - (FDelta)) * Math.Sin(alpha + (sloperad))))), 2);
			try
			{
				ka = nm / ((dr) * (div));
			}
			catch { }
			if (ka <= 0)
				ka = 1E-003f;
			return ka;
		}

        /// <summary>
        /// Coulomb Ka used as the static value for the seismic increment; it always applies the
        /// gravity-wall slope test (heel at BottomBack, toe measured from GradeTop), whatever the
        /// wall type.
        /// </summary>
        private double CalcKa_Seismic()
        {
            // CoulombKa calculations

            double nm = 0;
            double dr = 0;
            double div = 0;
            double ka = 0;

            double alpha = 1.5707963267948966 + FFaceAngle;

            double sloperad = 0;
            if ((_structure.GeoPts.SlopeOff.X <= _structure.GeoPts.BottomBack.X) ||
                 (_structure.GeoPts.SlopeToe.X >= 2 * FLocalHeight + _structure.GeoPts.GradeTop.X))
                sloperad = 0;
            else
                sloperad = FSlopeAngle; //SlopeAngle

            nm = Math.Pow(Math.Sin(alpha + (FPhi)), 2);
            dr = (Math.Pow(Math.Sin(alpha), 2)) * (Math.Sin(alpha - (FDelta)));
            div = Math.Pow(1 + Math.Sqrt((Math.Sin(FPhi + FDelta) * Math.Sin(FPhi - (sloperad)) / (Math.Sin(alpha - (FDelta)) * Math.Sin(alpha + (sloperad))))), 2);
            try
            {
                ka = nm / ((dr) * (div));
            }
            catch { }
            if (ka <= 0)
                ka = 1E-003f;
            return ka;
        }

        /// <summary>
        /// Active coefficient from two angles rho1 and rho2 measured from horizontal; as side
        /// effects it writes FKa, the static FAlpha and FSlopeAngle taken from geom.
        /// </summary>
        private double CalcKa1(cGeometry geom, double rho1, double rho2)
        {
            double c5 = 0;
            double c6 = 0;

            FKa = 0;
            FAlpha = FFaceAngle + 1.5707963267948966;
            FSlopeAngle = geom.SlopeAngle;
            double sina = Math.Sin(FAlpha);
            double sina_b = Math.Sin(FAlpha + FSlopeAngle);
            double sina_r1 = Math.Sin(FAlpha + rho1);
            double sina_r2 = Math.Sin(FAlpha + rho2);

            // Single-plane form when the ground is level, or when rho2 ≥ rho1 and the slope is
            // more than 5° flatter than rho2. When rho1 > rho2 the two-part form (c5 + c6)
            // applies, and in any other case FKa stays zero.
            if ((FSlopeAngle == 0) || ((rho2 >= rho1) && (FSlopeAngle < rho2 - 0.08726646259971647))) // 5 degrees
            {
                FKa = sina_r2 * sina_b * Math.Sin(rho2 - FPhi) / Math.Sin(rho2 - FSlopeAngle) / Math.Sin(Math.PI - FAlpha - rho2 + FPhi + FDelta) / Util.Square(sina);
            }

            else if (rho1 > rho2)
            {
                c5 = sina_r1 * sina_b / Math.Sin(rho1 - FSlopeAngle) / Util.Square(sina);
                c6 = Util.Square(sina_b) * Math.Sin(rho1 - rho2) * Math.Sin(rho1) / Util.Square(sina) / Util.Square(Math.Sin(rho1 - FSlopeAngle)) / Math.Sin(rho2);
                FKa = (c5 + c6) * Math.Sin(rho2 - FPhi) / Math.Sin(Math.PI - FAlpha - rho2 + FPhi + FDelta);
            }

            // Values outside (0, 10) are set to zero, so a caller can read zero as no valid
            // coefficient.
            if ((FKa <= 0) || (FKa >= 10))
                FKa = 0;
            // Rounds through float precision before returning as double.
            return Convert.ToSingle(FKa);
        }

		/// <summary>
		/// Returns the last computed FKa at single precision.
		/// </summary>
		public double GetKa()
		{
			return Convert.ToSingle(FKa);
		}

		/// <summary>
		/// Area of the soil wedge bounded by the wall back, the ground surface and the failure
		/// plane, passed to Proc.CalcRuRatio for the pore-pressure ratio; it uses the internal or
		/// external failure-plane angle as the zone requires.
		/// </summary>
		private double CalcSoilArea()
		{
			double csa = 0;
			double dum_, k, lelam, lsthet, tah, rwtah, dum;

			double thet = FFaceAngle;
			double gamst = 0;

			double ht;

			if (FZoneInternal)
			{
				gamst = _structure.InternalEP.FRho;
				ht = Proc.GetEffectiveHeight(_structure, _Section.VertInterface);
			}
			else
			{

				gamst = _structure.ExternalEP.FRho;
				ht = Proc.GetEffectiveHeight(_structure, _Section.VertInterface);
			}

			// dum_ is the angle from the heel up to the slope crest; with level ground it falls
			// back to the face angle.
			if (_structure.Geometry.SlopeAngle > 0)
				if (GlobalVar.Gravity)
					dum_ = dum_ = System.Math.Atan(((_structure.GeoPts.SlopeOff.Y - _structure.GeoPts.BottomBack.Y) / (_structure.GeoPts.SlopeOff.X - _structure.GeoPts.BottomBack.X)));
				else
					dum_ = dum_ = System.Math.Atan(((_structure.GeoPts.SlopeOff.Y - _structure.GeoPts.ReinEndBottom.Y) / (_structure.GeoPts.SlopeOff.X - _structure.GeoPts.ReinEndBottom.X)));
			else
				dum_ = FFaceAngle;

			// Failure plane steeper than the line to the crest: the plane reaches the ground on
			// the slope face, so the wedge is one triangle.
			if (gamst > dum_)
			{
				lelam = 1.57079632679489662 - FFaceAngle - gamst;
				lsthet = gamst - _structure.Geometry.SlopeAngle;
				tah = 1.57079632679489662 + FFaceAngle + _structure.Geometry.SlopeAngle;

				// dum is the slanted length of the back face. By the law of sines k is the
				// failure-plane side and rwtah the distance from the top of the back face to that
				// side, so 0.5·k·rwtah is the triangle's area.
				dum = ht / Math.Cos(FFaceAngle);
				k = dum * Math.Sin(tah) / Math.Sin(lsthet);
				rwtah = dum * Math.Sin(lelam);

				csa = 0.5 * k * rwtah;
				if (csa < 0)
					csa = 0;
			}
			else //SlopeOff:
			{
				// Plane passes behind the crest: csa1 is the triangle bounded by the line through
				// the crest, and the triangle between that line and the failure plane is then
				// added.
				lelam = 1.57079632679489662 - dum_ - FFaceAngle;
				lsthet = dum_ - _structure.Geometry.SlopeAngle;
				tah = 1.57079632679489662 + FFaceAngle + _structure.Geometry.SlopeAngle;
				dum = ht / Math.Cos(FFaceAngle);
				k = dum * Math.Sin(tah) / Math.Sin(lsthet);
				rwtah = dum * Math.Sin(lelam);
				double csa1 = 0.5 * k * rwtah;
				if (csa1 < 0)
					csa1 = 0;

				lelam = dum_ - gamst;
				lsthet = gamst;
				tah = 3.14159265358979 - dum_;
				// Both lengths divide the crest height, ht plus the run to the crest times tanβ,
				// by the sine of their own angle from horizontal.
				k = (ht + (_structure.GeoPts.SlopeOff.X - ht * Math.Tan(FFaceAngle)) * Math.Tan(_structure.Geometry.SlopeAngle)) / Math.Sin(gamst);
				dum = (ht + (_structure.GeoPts.SlopeOff.X - ht * Math.Tan(FFaceAngle)) * Math.Tan(_structure.Geometry.SlopeAngle)) / Math.Sin(dum_);
				rwtah = dum * Math.Sin(lelam);
				csa = 0.5 * k * rwtah + csa1;


                if (csa < 0)
                     csa = 0;
            }

            return csa;
		}

        /// <summary>
        /// Closed-form active thrust. It sets Ka and the failure-plane angle, finds where the plane
        /// meets the ground, and prorates each surcharge strip by how much of it lies over the
        /// failure wedge. It then adds the soil-weight, cohesion and groundwater terms before SetPa
        /// stores the result.
        /// </summary>
        public void CalcPa(cWallStructure Structure)
		{
            FKa = CalcKa();
            // Surcharge components restart at zero, so branches that assign nothing leave no value
            // from an earlier run.
            FPaS = 0;
            FPaS2 = 0;
            FPaSD = 0;
            FPaSMNDot = 0;

		    // Pore-pressure ratio multiplying the soil-weight thrust; it stays 1 without
		    // groundwater.
		    double ru = 1;

		   if (GlobalVar.Gravity == false)
		   {
               // For AASHTO and CSA internal design the plane is fixed at 45° + φ/2 of the
               // reinforced soil (φ = 34° gives 62°). Otherwise the Coulomb plane is used. The
               // angle is written on the structure's InternalEP for reinforced walls and its
               // ExternalEP for gravity walls, whichever instance runs.
               if (FZoneInternal && ((_Section.DesignMethod == TDesignMethod.AASHTO_LRFD) ||
                   (_Section.DesignMethod == TDesignMethod.AASHTO_LRFD_2012) ||
                   (_Section.DesignMethod == TDesignMethod.AASHTO_2002) ||
                   (_Section.DesignMethod == TDesignMethod.CAN_CSA_S6)))
		           _structure.InternalEP.FRho = Math.PI / 4 + _structure.InternalSoil.Phi/2;
			   else
                   _structure.InternalEP.FRho = CalcFailurePlane(_structure.Geometry);
		   }

            else
            {
                _structure.ExternalEP.FRho = CalcFailurePlane(_structure.Geometry);
            }

            // The nested if binds to the water test, so ru is computed only with groundwater, from
            // the wedge area and the moist and saturated unit weights of the zone's soil.
            if (_structure.Geometry.water)
            if (FZoneInternal)
            {
                ru = Proc.CalcRuRatio(_structure, CalcSoilArea(), _structure.InternalEP.FRho, _structure.InternalSoil.Gamma, _structure.InternalSoil.GammaSat, _Section.VertInterface);
            }
            else
            {
                if (GlobalVar.Gravity)
                    ru = Proc.CalcRuRatio(_structure, CalcSoilArea(), _structure.ExternalEP.FRho, _structure.ExternalSoil.Gamma, _structure.ExternalSoil.GammaSat, _Section.VertInterface);
                else
                    ru = Proc.CalcRuRatio(_structure, CalcSoilArea(), _structure.ExternalEP.FRho, _structure.ExternalSoil.Gamma, _structure.ExternalSoil.GammaSat , _Section.VertInterface);
            }

			// Surcharge thrusts use the external instance's local height as H, whichever zone this
			// instance is.
			double ht = _structure.ExternalEP.FLocalHeight;
			double xb = _structure.ExternalEP.FLocalHeight * Math.Tan(FFaceAngle);
			// slope off:
			double rl = Structure.GeoPts.LLOffset.X;
			double rdl = Structure.GeoPts.DLOffset.X;
            double rl2 = Structure.GeoPts.LL2Offset.X;

		    double sl = Structure.GeoPts.SlopeOffLLW.X;
			double s2 = Structure.GeoPts.SlopeOffLL2W.X;
			double sdl = Structure.GeoPts.SlopeOffDLW.X;	

			double xkd = 0;

			// xkd is the x where the failure plane emerges at the ground surface; a strip loads
			// the wedge only over the part lying in front of it.
			if (GlobalVar.Gravity)
			{
				xkd = FindSlopeIntercept(_structure, _structure.ExternalEP.FRho).X;

			}
			else
			{
				if (FZoneInternal)
					xkd = FindSlopeIntercept(_structure, _structure.InternalEP.FRho).X;
				else
					xkd = FindSlopeIntercept(_structure, _structure.ExternalEP.FRho).X;
			}

            // Boussinesq thrust for gravity walls: each stored lateral pressure Ph is multiplied
            // by the block height and summed on the external instance.
            if (Bousinesq && GlobalVar.Gravity)
            {
                _structure.ExternalEP.FBousq = 0;
                for (int c = 0; c < _structure.Bousq.Count; ++c)
                    _structure.ExternalEP.FBousq += _structure.Bousq[c].Ph * Proc.GetBlockHeight();
            }

			if (FZoneInternal)
			{
                // MNDot surcharge applies only when there is neither live nor dead load, and then
                // stands in for them as q·Ka·H.
                if (GlobalVar.Preferences.MNDotSurcharge)
                {
                    if ((Structure.Geometry.LiveLoad == 0) && (Structure.Geometry.DeadLoad == 0))
                        FPaSMNDot = Structure.Geometry.MNDotLoad * FKa * ht;
                    else
                        FPaSMNDot = 0;
                }

                else
                {
                    // A strip starting beyond the plane adds nothing. A strip starting at or
                    // before SlopeInt and reaching past xkd adds the full q·Ka·H; otherwise its
                    // share of the wedge width (xkd − SlopeInt.X) scales it. Example: SlopeInt.X =
                    // 1, xkd = 5, rl = 2, sl = 10 gives (5−2)/(5−1) = 0.75 of q·Ka·H.
                    if (xkd <= rl)
                        FPaS = 0;
                    else if ((rl <= Structure.GeoPts.SlopeInt.X) && (sl > xkd)) //live load > kd
                        FPaS = Structure.Geometry.LiveLoad * FKa * ht;
                    else
                    {
                        double temp = sl - Structure.GeoPts.SlopeInt.X;
                        if (temp > (xkd - Structure.GeoPts.SlopeInt.X))
                            FPaS = Structure.Geometry.LiveLoad * (xkd - rl) / (xkd - Structure.GeoPts.SlopeInt.X) * FKa * ht;
                        else
                            FPaS = Structure.Geometry.LiveLoad * (sl - rl) / (xkd - Structure.GeoPts.SlopeInt.X) * FKa * ht;
                    }
					
                    // Second live-load strip, prorated the same way.
                    if (xkd <= rl2)
                        FPaS2 = 0;
                    else if ((rl2 <= Structure.GeoPts.SlopeInt.X) && (s2 > xkd)) //live load 2 > kd
                        FPaS2 = Structure.Geometry.LiveLoad2 * FKa * ht;
                    else
                    {
                        double temp = s2 - Structure.GeoPts.SlopeInt.X;
                        if (temp > (xkd - Structure.GeoPts.SlopeInt.X))
                            FPaS2 = Structure.Geometry.LiveLoad2 * (xkd - rl2) / (xkd - Structure.GeoPts.SlopeInt.X) * FKa * ht;
                        else
                            FPaS2 = Structure.Geometry.LiveLoad2 * (s2 - rl2) / (xkd - Structure.GeoPts.SlopeInt.X) * FKa * ht;
                    }

                    // Dead-load strip, prorated the same way.
                    if (xkd <= rdl)
                        FPaSD = 0;
                    else if ((rdl <= Structure.GeoPts.SlopeInt.X) && (sdl > xkd)) //dead load > kd
                        FPaSD = Structure.Geometry.DeadLoad * FKa * ht;
                    else
                    {
                        double temp = sdl - Structure.GeoPts.SlopeInt.X;
                        if (temp > (xkd - Structure.GeoPts.SlopeInt.X))
                            FPaSD = Structure.Geometry.DeadLoad * (xkd - rdl) / (xkd - Structure.GeoPts.SlopeInt.X) * FKa * ht;
                        else
                            FPaSD = Structure.Geometry.DeadLoad * (sdl - rdl) / (xkd - Structure.GeoPts.SlopeInt.X) * FKa * ht;
                    }
                }
			}

            else //external:
            {
                // Same MNDot rule as the internal zone.
                if (GlobalVar.Preferences.MNDotSurcharge)
                {
                    if ((Structure.Geometry.LiveLoad == 0) && (Structure.Geometry.DeadLoad == 0))
                        FPaSMNDot = Structure.Geometry.MNDotLoad * FKa * ht;
                    else
                        FPaSMNDot = 0;
                }
                if (GlobalVar.Gravity)
                {
                    // Gravity wall with a vertical interface: the live load counts in full when it
                    // starts before the heel x and the plane reaches past its offset.
                    if (_Section.VertInterface)
                    {
                        if ((Structure.Geometry.LiveOffset < Structure.GeoPts.BottomBack.X) && (xkd > Structure.Geometry.LiveOffset))
                            FPaS = Structure.Geometry.LiveLoad * FKa * ht;
                    }
						else if ((Structure.Geometry.LiveOffset == 0) && xkd > Structure.Geometry.LiveOffset)
                        FPaS = Structure.Geometry.LiveLoad * FKa * ht;
                    else
                    {
							// Otherwise the share of the distance to xkd lying beyond the strip's
							// near edge is used: rl = 2 and xkd = 6 give (6−2)/6 = 2/3 of q·Ka·H.
							if (xkd > rl)
							FPaS = Structure.Geometry.LiveLoad * (xkd - rl) / xkd * FKa * ht;
                    }

                    if (_Section.VertInterface)
                    {
                        if ((Structure.Geometry.LL2Offset < Structure.GeoPts.BottomBack.X) && xkd > Structure.Geometry.LL2Offset)
                            FPaS2 = Structure.Geometry.LiveLoad2 * FKa * ht;
                    }
                    else if ((Structure.Geometry.LL2Offset == 0) && xkd > Structure.Geometry.LL2Offset)
                        FPaS2 = Structure.Geometry.LiveLoad2 * FKa * ht;
                    else
                    {
                        if (xkd > rl2)
                            FPaS2 = Structure.Geometry.LiveLoad2 * (xkd - rl2) / xkd * FKa * ht;
                    }

                    if (_Section.VertInterface)
                    {
                        if ((Structure.Geometry.DeadOffset < Structure.GeoPts.BottomBack.X) && xkd > Structure.Geometry.DeadOffset)
                            FPaSD = Structure.Geometry.DeadLoad * FKa * ht;
                    }
                    else if ((Structure.Geometry.DeadOffset == 0) && xkd > Structure.Geometry.DeadOffset)
                        FPaSD = Structure.Geometry.DeadLoad * FKa * ht;
                    else
                    {
                        if (xkd > rdl)
                            FPaSD = Structure.Geometry.DeadLoad * (xkd - rdl) / xkd * FKa * ht;
                    }
                }

                else
                {
                    // Reinforced external zone: the same proration as the internal zone, measured
                    // from the top end of the reinforcement instead of SlopeInt.
                    if (xkd <= rl)
                        FPaS = 0;
                    else if ((rl <= Structure.GeoPts.CalcReinEndTop.X) && (sl > xkd)) //live load > kd
                        FPaS = Structure.Geometry.LiveLoad * FKa * ht;
                    else
                    {
                        double temp = sl - Structure.GeoPts.CalcReinEndTop.X;
                        // A strip ending at or before the reinforcement end contributes nothing.
                        if (temp <= 0)
                            FPaS = 0;
                        else if (temp > (xkd - Structure.GeoPts.CalcReinEndTop.X))
                            FPaS = Structure.Geometry.LiveLoad * (xkd - rl) / (xkd - Structure.GeoPts.CalcReinEndTop.X) * FKa * ht;
                        else
                            FPaS = Structure.Geometry.LiveLoad * (sl - rl) / (xkd - Structure.GeoPts.CalcReinEndTop.X) * FKa * ht;
                    }

                    if (xkd <= rl2)
                        FPaS2 = 0;
                    else if ((rl2 <= Structure.GeoPts.CalcReinEndTop.X) && (s2 > xkd)) //live load 2 > kd
                        FPaS2 = Structure.Geometry.LiveLoad2 * FKa * ht;
                    else
                    {
                        double temp = s2 - Structure.GeoPts.CalcReinEndTop.X;
                        if (temp <= 0)
                            FPaS2 = 0;
                        else if (temp > (xkd - Structure.GeoPts.CalcReinEndTop.X))
                            FPaS2 = Structure.Geometry.LiveLoad2 * (xkd - rl2) / (xkd - Structure.GeoPts.CalcReinEndTop.X) * FKa * ht;
                        else
                            FPaS2 = Structure.Geometry.LiveLoad2 * (s2 - rl2) / (xkd - Structure.GeoPts.CalcReinEndTop.X) * FKa * ht;
                    }
					
                }

                // For gravity walls the dead load is set again only in its full-load cases;
                // otherwise the value from the earlier gravity block stands.
                if (GlobalVar.Gravity)
                {
                    if (_Section.VertInterface)
                    {
                        if ((Structure.Geometry.DeadOffset < Structure.GeoPts.BottomBack.X) && xkd > Structure.Geometry.DeadOffset)
                            FPaSD = Structure.Geometry.DeadLoad * FKa * ht;                    
                    }
                    else if ((Structure.Geometry.DeadOffset == 0) && xkd > Structure.Geometry.DeadOffset)
                        FPaSD = Structure.Geometry.DeadLoad * FKa * ht;
                }
                else
                {
                    // Reinforced external dead load is prorated only when the strip ends beyond
                    // the reinforcement top end; otherwise it keeps the zero from the reset.
                    if (xkd <= rdl)
                        FPaSD = 0;
                    else if ((rdl <= Structure.GeoPts.CalcReinEndTop.X) && (sdl > xkd)) //dead load > kd
                        FPaSD = Structure.Geometry.DeadLoad * FKa * ht;
                    else if (sdl > Structure.GeoPts.CalcReinEndTop.X)
                    {
                        double temp = sdl - Structure.GeoPts.CalcReinEndTop.X;

                        if (temp > (xkd - Structure.GeoPts.CalcReinEndTop.X))
                            FPaSD = Structure.Geometry.DeadLoad * (xkd - rdl) / (xkd - Structure.GeoPts.CalcReinEndTop.X) * FKa * ht;
                        else
                            FPaSD = Structure.Geometry.DeadLoad * (sdl - Structure.GeoPts.CalcReinEndTop.X) / (xkd - Structure.GeoPts.CalcReinEndTop.X) * FKa * ht;
                    }
                }
            }

            // Triangular soil-weight thrust ½·γ·H²·Ka: γ = 120, H = 10, Ka = 0.333 gives about
            // 2000.
            FPa = 0.5 * FGamma * (FLocalHeight * FLocalHeight) * FKa;
            // Cohesion relief c·√Ka·H, subtracted from the totals.
            FPaC = FCoh * Math.Sqrt(FKa) * FLocalHeight;
            // Refreshes FPawd and FPawr when front water is present; only the external branch
            // further down adds them to a total.
            if (_structure.Geometry.water && _structure.GeoPts.W_ElevFront.Y >= 0)
                CalcHydrostaticPressure();
            // Total active thrust: ru scales only the soil-weight term, surcharges and Boussinesq
            // add, and cohesion subtracts; the result is clamped at zero below.
            FPaT = ru * FPa + FPaS + FPaS2 + FPaSD + FPaSMNDot + FBousq - FPaC;
            if (FPaT <= 0)
            {
                FPaT = 0;
            }

            if (FPa <= 0) FPa = 0;
            if (FPaS < 0) FPaS = 0;
            if (FPaSD < 0) FPaSD = 0;
            if (FPaT < 0) FPaT = 0;

            // With groundwater the soil thrust is split at the water table; ykw is the depth from
            // the top of the wall down to the water level behind it.
            if (Structure.Geometry.water)
            {

                if (FZoneInternal) // internal Wall
                {
                    if (Structure.GeoPts.W_ElevBack.Y >= 0)
                    {
						double ykw = 0;
                        ykw = _structure.Geometry.Ht - _structure.GeoPts.W_ElevBack.Y;
						if (ykw < 0)
                            ykw = 0;
                        // Water at or below the local height (compared at two decimals) leaves one
                        // moist triangle; otherwise there are three parts. Example: H = 10, ykw =
                        // 4, γ = 120, γ′ = 58, Ka = 0.3 gives FPaw1 = 288, FPaw2 = 120·4·0.3·6 =
                        // 864 and FPaw3 = 0.5·58·36·0.3 = 313.2.
                        if (Math.Round(FLocalHeight, 2) <= ykw)
                        {
                            FPaw1 = 0.5 * FGamma * Util.Square(FLocalHeight) * FKa;
                            FPaw2 = 0;
                            FPaw3 = 0;
                        }
                        else
                        {
                            FPaw1 = 0.5 * FGamma * Util.Square(ykw) * FKa;
                            if (ykw > 0)
                                FPaw2 = FGamma * ykw * FKa * (FLocalHeight - ykw);
                            else
                                FPaw2 = 0;
                            FPaw3 = 0.5 * FGammaSub * Util.Square(FLocalHeight - ykw) * FKa;
                        }
                    }
                    else
                    {
                        FPaw1 = 0.5 * FGamma * Util.Square(FLocalHeight) * FKa;
                        FPaw2 = 0;
                        FPaw3 = 0;
                    }
                }
                else
                {
                    // The external zone measures the water table at the back of the reinforced
                    // mass (W_ElevMSEBack) instead.
                    if (Structure.GeoPts.W_ElevMSEBack.Y >= 0f)
                    {
                        double ykw = 0;
                        ykw = _structure.Geometry.Ht - _structure.GeoPts.W_ElevMSEBack.Y;
                        if (ykw < 0)
                            ykw = 0;
                        if (Math.Round(FLocalHeight, 2) <= ykw)
                        {
                            FPaw1 = 0.5 * FGamma * Util.Square(FLocalHeight) * FKa;
                            FPaw2 = 0;
                            FPaw3 = 0;
                        }
                        else
                        {
                            FPaw1 = 0.5 * FGamma * Util.Square(ykw) * FKa;
                            if (ykw > 0)
                                FPaw2 = FGamma * ykw * FKa * (FLocalHeight - ykw);
                            else
                                FPaw2 = 0;
                            FPaw3 = 0.5 * FGammaSub * Util.Square(FLocalHeight - ykw) * FKa;
                        }
                    }
                    else
                    {
                        FPaw1 = 0.5 * FGamma * Util.Square(FLocalHeight) * FKa;
                        FPaw2 = 0;
                        FPaw3 = 0;
                    }
                    // The external total is recomputed with the hydrostatic forces: FPawd behind
                    // adds, and FPawr, stored negative, subtracts.
                    FPaC = FCoh * Math.Sqrt(FKa) * FLocalHeight;
                    if (_structure.Geometry.water && _structure.GeoPts.W_ElevMSEBack.Y >= 0f)
                        CalcHydrostaticPressure();

                    FPaT = ru * FPa + FPaS + FPaS2 + FPaSD + FPaSMNDot + FBousq - FPaC + FPawd + FPawr;

                    if (FPaT <= 0)
                    {
                        FPaT = 0;
                    }

                    if (FPaS < 0) FPaS = 0;
                    if (FPaSD < 0) FPaSD = 0;
                    if (FPaT < 0) FPaT = 0;
                }
            }

            // Stores the pore-pressure-scaled soil thrust as FPa and mirrors results to the
            // leveling-pad instance when that calculation is active.
            SetPa(ru * FPa);

        }

		/// <summary>
		/// Passive thrust in front of the wall, as a trapezoid of Rankine pressure between depths
		/// FPd1 and FPd2. Example: Kp = 3, unit weight 120, FPd1 = 1, FPd2 = 3 gives FPp1 = 360,
		/// FPp2 = 1080 and FPp = 720·2 = 1440. When passive resistance is off, FKp becomes zero and
		/// FPp is returned unchanged.
		/// </summary>
		public double CalcPp(cWallStructure Structure)
		{
			double locembed = 0;
            double locthickness = 0;

		    if (GlobalVar.Preferences.PassiveResistance)
		    {
		        // A user depth shorter than the embedment becomes the start of counted resistance,
		        // and the remaining embedment is added to the leveling-pad thickness as resisting
		        // height.
		        if (GlobalVar.Preferences.ckbPassiveDepth &&
		            GlobalVar.Preferences.DepthForPassive >= 0)
		        {
		            if (GlobalVar.Preferences.DepthForPassive < Structure.Geometry.Embed)
		            {
		                locembed = GlobalVar.Preferences.DepthForPassive;
		                locthickness = Structure.Geometry.Embed - GlobalVar.Preferences.DepthForPassive + Structure.Geometry.LPThickness;
		            }
		            else
		            {
		                locembed = Structure.Geometry.Embed;
		                locthickness = Structure.Geometry.LPThickness;
		            }
		        }
		        else
		        {
		            locembed = Structure.Geometry.Embed;
		            locthickness = Structure.Geometry.LPThickness;
		        }

		        FKp = Util.Square(Math.Tan(Math.PI / 4 + Structure.FoundationSoil.Phi/2));

		        FPd1 = locembed;
		        FPp1 = Get_Density(FPd1)*FPd1*FKp;
		        // Extra depth from the tilted bottom block: its length times tan(tilt).
		        double tiltdist = Structure.WallBlocks[Structure.WallBlocks.Count - 1].Length*Math.Tan(Structure.Geometry.Tilt);
		        FPd2 = locembed + locthickness + tiltdist;
		        FPp2 = Get_Density(FPd1)*FPd2*FKp;
		        FPpDepth = FPd2 - FPd1;
		        FPp = ((FPp1 + FPp2)/2)*FPpDepth;
		    }
		    else FKp = 0;
		    return FPp;
		}

	    /// <summary>
	    /// gets unit weight of overburden or foundation infront of and behind wall
	    /// for computing passive resistance.
	    /// </summary>
	    /// <returns></returns>
	    private double Get_Density(double depth)
	    {
	        // With water the unit weight depends on depth. It is fully submerged when the distance
	        // to water is zero or less, moist when depth reaches ElevFront, and otherwise a
	        // depth-weighted blend. Example: Embed = 5, ElevFront = 4, depth = 3, γ = 120, γsat −
	        // γw = 62.6 gives (2·120 + 1·62.6)/3 ≈ 100.9.
	        if (_structure.Geometry.water)
	        {
	            double dist_to_water = _structure.Geometry.Embed - _structure.Geometry.ElevFront;
                if (dist_to_water <= 0) // front elevation is greater than embedment
	            {   // use submerged unit weight for all the way to grade
	                return _structure.FoundationSoil.GammaSat - GlobalVar.GammaWater ;
	            }
	            else if (depth >= _structure.Geometry.ElevFront)
	            {   // Use moist beyond the elevation of water
	                return _structure.FoundationSoil.Gamma;
	            }
	            else
	            {
	                double moist = (depth - dist_to_water)*_structure.FoundationSoil.Gamma;
                    double sub = (dist_to_water) * (_structure.FoundationSoil.GammaSat - GlobalVar.GammaWater);
                    return (moist + sub) / depth;
	            }
	        }
	        else
	        {
	            return _structure.FoundationSoil.Gamma;
	        }
	    }


		/// <summary>
		/// Passive thrust acting on the wall face, with the depth of its resultant returned through
		/// depth. With the passive-depth option off, only a leveling pad gets resistance; otherwise
		/// zero is returned at once and depth keeps the value the caller passed.
		/// </summary>
		public double CalcPpWall(cWallStructure Structure, ref double depth, bool LevelingPad)
		{
			double locembed = 0;
            double locthickness = 0;

		    if (GlobalVar.Preferences.PassiveResistance)
		    {
		        if (GlobalVar.Preferences.ckbPassiveDepth)
		        {
		            if (GlobalVar.Preferences.DepthForPassive < Structure.Geometry.Embed)
		            {
		                locembed = GlobalVar.Preferences.DepthForPassive;
		                locthickness = Structure.Geometry.LPThickness;
		            }
		            else
		            {
		                locembed = Structure.Geometry.Embed;
		                locthickness = Structure.Geometry.LPThickness;
		            }
		        }
		        else
		        {
                    // Ignore Passive pressure agaist the wall.
                    if (!LevelingPad)
		            {
                        FPpw = 0;
                        return FPpw;
		            }
                    locembed = Structure.Geometry.Embed;
                    locthickness = Structure.Geometry.LPThickness;
		        }


				FKp = Util.Square(Math.Tan(Math.PI / 4 + Structure.FoundationSoil.Phi/2));

				FPd1 = locembed;
                FPp1 = Get_Density(FPd1) * FPd1 * FKp; ;

				double tiltdist = Structure.WallBlocks[Structure.WallBlocks.Count - 1].Length * Math.Tan(Structure.Geometry.Tilt);
                // The lower depth starts from the full embedment, not the user depth, and adds pad
                // thickness and tilt drop.
                FPd2 = Structure.Geometry.Embed + locthickness + tiltdist;
                FPp2 = Get_Density(FPd1) * FPd2 * FKp;

				FPpDepth = FPd2 - FPd1;

				FPpw = (FPp1 + FPp2) / 2 * FPpDepth; //pportion of passive pressure on wall

			}
			else
				FPpw = 0;


			// Resultant depth weights the two pressures over (Embed − FPd1): Embed = 2, FPd1 = 1,
			// FPp1 = 360, FPp2 = 1080 gives (0.5·360 + 1080/3)/1440 = 0.375.
			if (FPpw == 0)
				depth = 0;
			else
				depth = ((Structure.Geometry.Embed - FPd1) / 2 * FPp1 + (Structure.Geometry.Embed - FPd1) / 3 * FPp2) / (FPp1 + FPp2);


			// Negative thrust is clamped to zero after the resultant depth has been set.
			if (FPpw < 0) FPpw = 0;

		    return FPpw;
		}

		/// <summary>
		/// Closed-form Coulomb critical plane: ρ = φ + atan((−tan(φ−τ) +
		/// √(tan(φ−τ)(tan(φ−τ)+cot(φ+θ))(1+tan(δ−θ)cot(φ+θ)))) / (1+tan(δ−θ)(tan(φ−τ)+cot(φ+θ)))),
		/// with τ the backslope and θ the face angle. Level ground, vertical face, δ = 0 and φ =
		/// 30° give 30° + 30° = 60°, i.e. 45° + φ/2.
		/// </summary>
		public double CalcFailurePlane(cGeometry geom)
		{
			double a = 0;
			double b = 0;
			double c = 0;
			double tau = 0;


			// For reinforced walls a slope whose crest is at or in front of the bottom end of the
			// reinforcement is ignored (τ = 0).
			if (GlobalVar.Gravity == false)
			{
				if (_structure.GeoPts.SlopeOff.X <= _structure.GeoPts.CalcReinEndBottom.X)
					tau = 0;
				else
					tau = geom.SlopeAngle;
			}
			else
				tau = geom.SlopeAngle;

		    if (FPhi + tau <= 0) FRho = 0;
		    else
		    {
		        double tan_tauphi = Math.Tan(FPhi - tau);

		        // A slope steeper than φ makes tan(φ−τ) negative; it is clamped to zero so the
		        // square root stays real.
		        if (tan_tauphi < 0) tan_tauphi = 0;

		        double tan_delta = Math.Tan(FDelta - FFaceAngle);
		        double cot_phibetha = 1/Math.Tan(FPhi + FFaceAngle);

		        // When the face leans back more than φ, the face angle in both terms is replaced
		        // by δ − 1°.
		        if (-FFaceAngle > FPhi)
		        {
		            tan_delta = Math.Tan(FDelta - (FDelta - Util.Radians(1)));
		            cot_phibetha = 1/Math.Tan(FPhi + (FDelta - Util.Radians(1)));
		        }

		        a = -tan_tauphi;
		        b = Math.Sqrt(tan_tauphi*(tan_tauphi + cot_phibetha)*(1 + tan_delta*cot_phibetha));
		        c = 1 + tan_delta*(tan_tauphi + cot_phibetha);
		    }

		    FRho = Math.Atan((a + b)/c) + FPhi;
		    // Under seismic both fields hold the same angle, and callers read whichever they need.
		    if (_structure.Seismic.SeismicOn)
		    {
		        FRho_S = FRho;
		        return FRho_S;
		    }
		    else
		        return FRho;
		}

		/// <summary>
		/// Single precision, like GetKa.
		/// </summary>
		public double GetRho()
		{
			return Convert.ToSingle(FRho);
		}

        /// <summary>
        /// Trial-wedge search for the active thrust. Starting just under the steepest allowed
        /// plane, it builds a TrialWedge every 1° down to φ and stores each row's components. The
        /// row with the largest gross thrust becomes this instance's Ka, Pa, surcharge, cohesion
        /// and failure angle. The water split, hydrostatic forces and final total follow, and then
        /// SetPa.
        /// </summary>
        public void CalcMaxPa(cGeometry gwall, sGeometryPoints geopts)
        {
            double beta = 0, rho, drho;
            double alpha = 0, ht;

            int idmap;
            int limit = 0;
            int flimit = 0;
            int countr = 0;

            // Seed values that remain when no row wins the search.
            if (_Section.TheWall.Geometry.water && _structure.GeoPts.W_ElevFront.Y >= 0)
                FPa = -1;
			else
                FPa = 1E-003f;

            FPaS = 1E-003f;
            FPaS2 = 1E-003f;
            FPaSD = 1E-003f;

            double beta2 = 0;

            // beta2 is the upper angle bound: π/2 for AASHTO and CSA reinforced walls, π/2 plus
            // the face angle for gravity walls, and 0 for other reinforced walls.
            if (!GlobalVar.Gravity)
            {
                if ((_Section.DesignMethod == TDesignMethod.AASHTO_2002) || (_Section.DesignMethod == TDesignMethod.AASHTO_LRFD) || (_Section.DesignMethod == TDesignMethod.AASHTO_LRFD_2012) || (_Section.DesignMethod == TDesignMethod.CAN_CSA_S6))
                    beta2 = Math.PI / 2;
             }
            else
                beta2 = Math.PI / 2 + FFaceAngle;
            

            double offset = Util.Radians(1); // 1 degree

            // The start angle sits 1° below the back-face limit, and at 89° when beta2 is below
            // π/2. Example: a gravity wall with zero face angle gives beta2 = 90° and a start of
            // 89°.
            if (beta2 >= Math.PI / 2)
            {
                if(beta2 > (Math.PI + FFaceAngle))                
                    alpha = Math.PI - beta2 - offset;
                else                    
                    alpha = Math.PI / 2 - FFaceAngle - offset;
            }
            else
                alpha = Math.PI / 2 - offset; //inclined is less than 90 degree 


            // With a concrete leveling pad and forces taken to its base, the height runs from the
            // top of grade down to the pad's back bottom.
            if (GlobalVar.Gravity)
            {
                if (_structure.LevelingPad == LevelingPdTypes.lpConcrete && GlobalVar.Calc_Levelpd && GlobalVar.Preferences.ForcesToBaseOfConcretePad)
                    ht = _structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBackLvlPd.Y;                
                else                    
                    ht = _structure.Geometry.DesignHt;               
            }
            else
                ht = _structure.Geometry.DesignHt;
          

            beta = Math.Atan((ht + geopts.SlopeOff.Y - geopts.GradeTop.Y) / (ht * Math.Tan(FFaceAngle) + gwall.SlopeLength));


            if (beta > (Math.PI - beta2))
                beta = Math.PI - beta2 + Util.Radians(10);
            int i;
            // Gravity walls build one cBousinesq at DesignHt less half the height of the first
            // block of WallBlocks[1] and sum the stored Ph values; this sum replaces the per-wedge
            // Boussinesq term when the winning row is copied back.
            if (_Section.Bousinesq)
            {
                if (GlobalVar.Gravity)
                {
                    GlobalVar.Results.bous = new cBousinesq(_Section, _structure, _structure.Geometry.DesignHt - _structure.WallBlocks[1].Blocks[0].Height_M / 2);
                    _structure.ExternalEP.FBousq = 0;
                    for (i = 0; i < _structure.Bousq.Count; i++)
                        _structure.ExternalEP.FBousq += _structure.Bousq[i].Ph * Proc.GetBlockHeight();
                    FBousq = _structure.ExternalEP.FBousq;
                }
            }

            countr = 0;

            // Fixed table: with a start below 90° and 1° steps down to φ, at most about 90 rows
            // are filled.
            pressure[] press = new pressure[100];

            TrialWedge trial = null;

			// Rounds the start to whole degrees (flimit is 0), so every trial angle is an integer
			// number of degrees.
			double limit1 = Math.Round(Util.Degrees(alpha), flimit);

			alpha = Util.Radians(limit1);

            // The start never exceeds the zone's own back-face limit, 90° minus its face angle.
            if (FZoneInternal)
            {
                if (alpha > (Math.PI / 2 - _structure.InternalEP.FFaceAngle))
                    alpha = (Math.PI / 2 - _structure.InternalEP.FFaceAngle) - offset;
            }
            else
            {
                if (alpha > (Math.PI / 2 - _structure.ExternalEP.FFaceAngle))
                    alpha = (Math.PI / 2 - _structure.ExternalEP.FFaceAngle) - offset;
            }
                      

            // Each pass builds a wedge at alpha; the internal zone passes false and the external
            // zone true for the TrialWedge flag.
            while (alpha > FPhi)
            {
                FindSlopeIntercept(_structure, alpha);

                if (FZoneInternal)
                {
                    if (alpha < Math.PI / 2 - _structure.InternalEP.FFaceAngle)
                        trial = new TrialWedge(_Section, geopts.BottomBack, alpha, _structure, countr, false, GlobalVar.Gravity);
                }
                else
                {
                    if (alpha < Math.PI/2 - _structure.ExternalEP.FFaceAngle)
                        trial = new TrialWedge(_Section, geopts.BottomBack, alpha, _structure, countr, true, GlobalVar.Gravity);
                }

                // No wedge yet: step down without recording a row.
                if (trial == null)
                    alpha = alpha - offset;
                else
                {
                    wedge.Add(trial);
                    press[countr].lngth = 0;
                    press[countr].upper = alpha;
                    press[countr].ka = trial.FKa;
                    press[countr].pa = trial.FPa;
                    press[countr].pas = trial.FPaS;
                    press[countr].pas2 = trial.FPaS2;
                    press[countr].pasMNDot = trial.FPaSMNDot;
                    press[countr].pasd = trial.FPaSD;

                    // For gravity walls with Boussinesq the row leaves pbous at zero, because
                    // FBousq was already set from _structure.Bousq above.
                    if (GlobalVar.Gravity)
                    {
                        if (!_Section.Bousinesq)
                            press[countr].pbous = trial.FBousq;
                    }
                    else
                        press[countr].pbous = trial.FBousq;

                    // Negative cohesion is stored as zero so it never adds thrust.
                    if (trial.FPaC < 0)
                        press[countr].pac = 0;
                    else
                        press[countr].pac = trial.FPaC;

                    // The search maximizes this gross thrust without cohesion; cohesion is
                    // subtracted only in the final total.
                    press[countr].total = trial.FPa + trial.FPaS + trial.FPaS2 + trial.FPaSMNDot+ trial.FPaSD + trial.FBousq;

                    if (alpha > 0.001)
                        press[countr].angle = alpha;
                    else
                        press[countr].angle = 0;

                    ++limit;
                    alpha = alpha - offset;
                    ++countr;
                }
            }//end while

            // limit is the last filled row index.
            limit = countr - 1;
            double max = 0;
            idmap = 0;


            // The strict comparison keeps the first, steepest angle on ties; if no total exceeds
            // zero, nothing is copied and the seeds remain.
            for (countr = 1; countr <= limit; countr++)
            {
                if (press[countr].total > max)
                {
                    FPaw1 = 0;
                    FPaw2 = 0;
                    FPaw3 = 0;

                    max = press[countr].total;
                    FPa = press[countr].pa;
                    FKa = press[countr].ka;

                    #region /*Water Stuff */
                    // The water split applies when the mean of the front and back water elevations
                    // is non-negative; ykw is the depth to the water behind the wall.
                    if (_structure.Geometry.water && ((_structure.GeoPts.W_ElevFront.Y + _structure.GeoPts.W_ElevBack.Y) / 2 >= 0))
                    {
                        double ykw = 0;

                        ykw = _structure.Geometry.Ht - _structure.GeoPts.W_ElevBack.Y;

                        
                        if (ykw < 0)
                            ykw = 0;
                        // The dry case puts the whole moist triangle in FPaw1 and FPa. Otherwise
                        // FPaw2 equals γ·ykw·Ka·(H − ykw), written as 2·FPaw1/ykw·(H − ykw), and
                        // it is zero when water stands at the top.
                        if (Math.Round(FLocalHeight, 2) <= ykw)
                        {
                            FPaw1 = 0.5 * FGamma * Util.Square(FLocalHeight) * FKa;
                            FPaw2 = 0;
                            FPaw3 = 0;
                            FPa = FPaw1 + FPaw2 + FPaw3;
                            

                        }
                        else
                        {
                            if (ykw <= 0)
                            {
                                FPaw1 = 0;
                                FPaw2 = 0;
                            }
                            else
                            {
                                FPaw1 = 0.5 * FGamma * Util.Square(ykw) * FKa;
                                FPaw2 = 2 * FPaw1 / ykw * (FLocalHeight - ykw);
                            }

                            FPaw3 = 0.5 * FGammaSub * Util.Square(FLocalHeight - ykw) * FKa;


                        }
                    }

                    #endregion

                    // Copies the winning row's components into the properties.
                    FPaS = press[countr].pas;
                    FPaS2 = press[countr].pas2;
                    FPaSMNDot = press[countr].pasMNDot;
                    FPaSD = press[countr].pasd;
                    FPaC = press[countr].pac;

                    if (GlobalVar.Gravity)
                    {
                        if (!_Section.Bousinesq)
                            FBousq = press[countr].pbous;
                    }
                    else
                        FBousq = press[countr].pbous;

                    // The winning angle goes to FRho_S under seismic and to FRho otherwise.
                    if (_structure.Seismic.SeismicOn)
                        FRho_S = press[countr].angle;
                    else
                        FRho = press[countr].angle;

                    FKa = press[countr].ka;
                    FPaT = press[countr].total;

                    idmap = countr;
                }
            }

            if (_structure.Geometry.water && _structure.GeoPts.W_ElevFront.Y >= 0)
                CalcHydrostaticPressure();

            // With groundwater the total uses the three-part soil split and both hydrostatic
            // forces instead of FPa.
            if (_structure.Geometry.water)
                FPaT = FPaw1 + FPaw2 + FPaw3 + FPaS + FPaS2 + FPaSD + FPaSMNDot + FBousq - FPaC + FPawd + FPawr;
            else
				FPaT = FPa + FPaS + FPaS2 + FPaSD + FPaSMNDot + FBousq - FPaC;

            if (FPaT < 0)
                FPaT = 0;

            if (idmap <= 0) idmap = 1;



            // Stores Pa and mirrors it to the leveling pad when that calculation is active.
            SetPa(FPa);
            if (_structure.Geometry.water && _structure.GeoPts.W_ElevFront.Y >= 0)
                CalcHydrostaticPressure();
        }

        /// <summary>
        /// Point where a plane rising from the heel at angle rho meets the ground surface, with x
        /// first and ground elevation second. It tests whether the plane reaches grade before the
        /// slope toe, beyond the crest, or on the slope face, and in the last case intersects the
        /// two lines. Level ground, DesignHt = 10, rho = 60° and heel x = 4 give x = 10/1.732 + 4 ≈
        /// 9.77.
        /// </summary>
        public PointF FindSlopeIntercept(cWallStructure Structure, double rho)
		{
            PointF point = new PointF(0, 0);
			int c = Structure.WallBlocks.Count - 1;
            double tanrho = Math.Tan(rho);
			double slope2x = Structure.GeoPts.SlopeToe.X - Structure.GeoPts.BottomBack.X;
			double tanalpha = Math.Tan(Structure.Geometry.SlopeAngle);
            double sly = Structure.GeoPts.SlopeOff.Y - Structure.GeoPts.SlopeToe.Y;
			double baselength;

            // The heel is the back of the base for the internal zone and gravity walls, and the
            // bottom end of the reinforcement for the reinforced external zone.
            if (FZoneInternal)
                baselength = Structure.GeoPts.BottomBack.X;
			else if (GlobalVar.Gravity)
                baselength = Structure.GeoPts.BottomBack.X;
			else
				baselength = Structure.GeoPts.CalcReinEndBottom.X;

            float retval = 0;
            float retdepth = 0;

            double kt = Structure.Geometry.DesignHt/tanrho;
			if (tanalpha > 0)
			{
				// The plane reaches grade before the slope starts, so the elevation is that of the
				// toe.
				if ((Structure.Geometry.DesignHt / tanrho + baselength) <= Structure.GeoPts.SlopeToe.X)
				{
					kt = Structure.Geometry.DesignHt / tanrho;
					retval = (float)(kt + baselength);
					retdepth = Structure.GeoPts.SlopeToe.Y;
				}
				else if (((sly + Structure.Geometry.DesignHt) / tanrho + baselength) >= Structure.GeoPts.SlopeOff.X)
				{
					// The plane reaches the crest's height beyond the crest x, so it meets the
					// upper ground at crest elevation.
					kt = (sly + Structure.Geometry.DesignHt) / tanrho;
					retval = (float)(kt + baselength);
					retdepth = Structure.GeoPts.SlopeOff.Y;
				}
				else
				{
					// Otherwise the plane and slope-face lines are solved together, in a form that
					// depends on whether the toe lies at or in front of the heel.
					if (Structure.GeoPts.SlopeToe.X <= baselength)
						retval = (float)(((Structure.Geometry.DesignHt + (baselength - Structure.GeoPts.SlopeToe.X) * tanalpha)) / (tanrho - tanalpha) + baselength);
					else
						retval = (float)((Structure.Geometry.DesignHt * (1 - Math.Tan(Structure.Geometry.Batter) * tanalpha) - (Structure.GeoPts.SlopeToe.X - Structure.GeoPts.GradeTop.X) * tanalpha) / (tanrho - tanalpha) + baselength);
					if (retval <= (Structure.GeoPts.SlopeToe.X))
						retdepth = (float)Structure.GeoPts.SlopeToe.Y;
					else
						retdepth = (float)((((retval - Structure.GeoPts.SlopeToe.X) * tanalpha) + Structure.GeoPts.SlopeToe.Y));
				}
			}
			else if (tanalpha < 0)
			{
				// Falling slope: the same three cases, with the beyond-crest elevation projected
				// along the slope.
				if ((Structure.Geometry.DesignHt / tanrho + baselength) <= Structure.GeoPts.SlopeToe.X)
				{
					kt = Structure.Geometry.DesignHt / tanrho;
					retval = (float)(kt + baselength);
					retdepth = Structure.GeoPts.SlopeToe.Y;
				}
				else if (((sly + Structure.Geometry.DesignHt) / tanrho + baselength) >= Structure.GeoPts.SlopeOff.X)
				{
					kt = (sly + Structure.Geometry.DesignHt) / tanrho;
					retval = (float)(kt + baselength);
					retdepth = (float)(Structure.GeoPts.SlopeOff.Y - (retval - Structure.GeoPts.SlopeOff.X) * tanalpha);
				}
				else
				{
					if (Structure.GeoPts.SlopeToe.X <= baselength)
						retval = (float)((Structure.Geometry.DesignHt + (baselength - Structure.GeoPts.SlopeToe.X) * tanalpha) / (tanrho - tanalpha) + baselength);
					else
						retval = (float)((Structure.Geometry.DesignHt * (Math.Tan(Structure.Geometry.Batter) * tanrho - 1) + Structure.Geometry.SlopeToeOffset * tanrho) / (tanalpha - tanrho) + baselength);

					if (retval <= (Structure.GeoPts.SlopeToe.X))
						retdepth = (float)Structure.GeoPts.SlopeToe.Y;
					else
						retdepth = (float)((retval - Structure.GeoPts.SlopeToe.X) * tanalpha + Structure.GeoPts.SlopeToe.Y);
				}
			}
			else //(SlopeAngle == 0)
			{
				// Level ground: x is DesignHt/tanρ past the heel.
				retval = (float)(kt + baselength);
				retdepth = Structure.GeoPts.SlopeToe.Y;
			}

			return new PointF(retval, retdepth);
		}

        /// <summary>
        /// Same as FindSlopeIntercept, except that for gravity external analysis the heel is moved
        /// back by the gravel offset in graveldata.
        /// </summary>
        public PointF FindGravelSlopeIntercept(cWallStructure Structure, double rho)
		{
            PointF point = new PointF(0, 0);
			int c = Structure.WallBlocks.Count - 1;
            double tanrho = Math.Tan(rho);
			double slope2x = Structure.GeoPts.SlopeToe.X - Structure.GeoPts.BottomBack.X;
			double tanalpha = Math.Tan(Structure.Geometry.SlopeAngle);
			double sly = Structure.GeoPts.SlopeOff.Y - Structure.GeoPts.SlopeToe.Y;
			double baselength;

			if (FZoneInternal)
				baselength = Structure.GeoPts.BottomBack.X;
			else if (GlobalVar.Gravity)
                baselength = Structure.GeoPts.BottomBack.X + Structure.Geometry.graveldata.Offset;
			else
				baselength = Structure.GeoPts.CalcReinEndBottom.X;

			float retval = 0;
			float retdepth = 0;

			double kt = Structure.Geometry.DesignHt / tanrho;
			if (tanalpha > 0)
			{
				if ((Structure.Geometry.DesignHt / tanrho + baselength) <= Structure.GeoPts.SlopeToe.X)
				{
					kt = Structure.Geometry.DesignHt / tanrho;
					retval = (float)(kt + baselength);
					retdepth = Structure.GeoPts.SlopeToe.Y;
				}
				else if (((sly + Structure.Geometry.DesignHt) / tanrho + baselength) >= Structure.GeoPts.SlopeOff.X)
				{
					kt = (sly + Structure.Geometry.DesignHt) / tanrho;
					retval = (float)(kt + baselength);
					retdepth = Structure.GeoPts.SlopeOff.Y;
				}
				else
				{
					if (Structure.GeoPts.SlopeToe.X <= baselength)
						retval = (float)(((Structure.Geometry.DesignHt + (baselength - Structure.GeoPts.SlopeToe.X) * tanalpha)) / (tanrho - tanalpha) + baselength);
					else
						retval = (float)((Structure.Geometry.DesignHt * (1 - Math.Tan(Structure.Geometry.Batter) * tanalpha) - (Structure.GeoPts.SlopeToe.X - Structure.GeoPts.GradeTop.X) * tanalpha) / (tanrho - tanalpha) + baselength);
					if (retval <= (Structure.GeoPts.SlopeToe.X))
						retdepth = (float)Structure.GeoPts.SlopeToe.Y;
					else
						retdepth = (float)((((retval - Structure.GeoPts.SlopeToe.X) * tanalpha) + Structure.GeoPts.SlopeToe.Y));
				}
			}
			else if (tanalpha < 0)
			{
				if ((Structure.Geometry.DesignHt / tanrho + baselength) <= Structure.GeoPts.SlopeToe.X)
				{
					kt = Structure.Geometry.DesignHt / tanrho;
					retval = (float)(kt + baselength);
					retdepth = Structure.GeoPts.SlopeToe.Y;
				}
				else if (((sly + Structure.Geometry.DesignHt) / tanrho + baselength) >= Structure.GeoPts.SlopeOff.X)
				{
					kt = (sly + Structure.Geometry.DesignHt) / tanrho;
					retval = (float)(kt + baselength);
					retdepth = (float)(Structure.GeoPts.SlopeOff.Y - (retval - Structure.GeoPts.SlopeOff.X) * tanalpha);
				}
				else
				{
					if (Structure.GeoPts.SlopeToe.X <= baselength)
						retval = (float)((Structure.Geometry.DesignHt + (baselength - Structure.GeoPts.SlopeToe.X) * tanalpha) / (tanrho - tanalpha) + baselength);
					else
						retval = (float)((Structure.Geometry.DesignHt * (Math.Tan(Structure.Geometry.Batter) * tanrho - 1) + Structure.Geometry.SlopeToeOffset * tanrho) / (tanalpha - tanrho) + baselength);

					if (retval <= (Structure.GeoPts.SlopeToe.X))
						retdepth = (float)Structure.GeoPts.SlopeToe.Y;
					else
						retdepth = (float)((retval - Structure.GeoPts.SlopeToe.X) * tanalpha + Structure.GeoPts.SlopeToe.Y);
				}
			}
			else //(SlopeAngle == 0)
			{
				retval = (float)(kt + baselength);
				retdepth = Structure.GeoPts.SlopeToe.Y;
			}

			return new PointF(retval, retdepth);
		}

		#region /*Failer Wedge Trial */

        /// <summary>
        /// Decides whether a trial-wedge search is needed because the closed-form Coulomb route
        /// cannot follow the ground or the loads. Broken or steep backslopes trigger it, as do
        /// surcharge strips that start well behind the wall or end close to it. A true result
        /// registers the current row (WallBlocks.Count − 1) once in GlobalVar.trialWedge.
        /// </summary>
        public bool DoTrialWedge()
		{
			bool ret = false;
            bool needtw = false;

			// A section-level request sets the result but still lets the checks and the
			// registration run.
			if (_Section.TrialWdge)
                ret = true;
    		
			// A global force returns at once, without registering the row.
			if (GlobalVar.ForceTrialWedge)
                return true;

            if (FZoneInternal)
            {
                #region /*AASHTO Internal Wall */

                if (_structure.Geometry.SlopeAngle != 0)
                {
                    // Internal zone: a slope whose toe is more than Util.ft_mt(1) behind the top
                    // of grade, or whose crest is within 2·FLocalHeight, forms a broken backslope.
                    if (_structure.GeoPts.SlopeToe.X > (_structure.GeoPts.GradeTop.X + Util.ft_mt(1)) || _structure.GeoPts.SlopeOff.X < 2 * FLocalHeight)
                    {
                        ret = true;
                    }

                    // A slope steeper than φ leaves sin(φ − β) negative, so the Coulomb square
                    // root has no real value.
                    if (_structure.Geometry.SlopeAngle > _structure.ExternalSoil.Phi)
                        ret = true;
                }

                // Without Boussinesq, a live, second live or dead-load strip triggers the search
                // when its near edge is more than Util.ft_mt(0.1) behind the reference point, or
                // when it ends within 2·DesignHt. The reference is the heel for vertical-interface
                // gravity sections and the top of grade otherwise.
                if (!Bousinesq)
                {
                    if (_structure.Geometry.LiveLoad > 0)
                    {
                        if (GlobalVar.Gravity)
                        {
                            if (_Section.VertInterface)
                            {
                                if ((_structure.GeoPts.LLOffset.X > _structure.GeoPts.BottomBack.X + Util.ft_mt(0.1)) || (_structure.GeoPts.LLOffset.X + _structure.GeoPts.SlopeOffLLW.X < 2 * _structure.Geometry.DesignHt))
                                    ret = true;
                            }
                            else
                            {
                                if ((_structure.GeoPts.LLOffset.X > _structure.GeoPts.GradeTop.X + Util.ft_mt(0.1)) || (_structure.GeoPts.LLOffset.X + _structure.GeoPts.SlopeOffLLW.X < 2 * _structure.Geometry.DesignHt))
                                    ret = true;
                            }
                        }
                        else if ((_structure.GeoPts.LLOffset.X > _structure.GeoPts.GradeTop.X + Util.ft_mt(0.1)) || (_structure.GeoPts.LLOffset.X + _structure.GeoPts.SlopeOffLLW.X < 2 * _structure.Geometry.DesignHt))
                            ret = true;
                    }
                    if (_structure.Geometry.LiveLoad2 > 0)
                    {
                        if (GlobalVar.Gravity)
                        {
                            if (_Section.VertInterface)
                            {
                                if ((_structure.GeoPts.LL2Offset.X > _structure.GeoPts.BottomBack.X + Util.ft_mt(0.1)) || (_structure.GeoPts.LL2Offset.X + _structure.GeoPts.SlopeOffLL2W.X < 2 * _structure.Geometry.DesignHt))
                                    ret = true;
                            }
                            else
                            {
                                if ((_structure.GeoPts.LL2Offset.X > _structure.GeoPts.GradeTop.X + Util.ft_mt(0.1)) || (_structure.GeoPts.LL2Offset.X + _structure.GeoPts.SlopeOffLL2W.X < 2 * _structure.Geometry.DesignHt))
                                    ret = true;
                            }
                        }
                        else if ((_structure.GeoPts.LL2Offset.X > _structure.GeoPts.GradeTop.X + Util.ft_mt(0.1)) || (_structure.GeoPts.LL2Offset.X + _structure.GeoPts.SlopeOffLL2W.X < 2 * _structure.Geometry.DesignHt))
                            ret = true;
                    }


                    if (_structure.Geometry.DeadLoad > 0)
                    {
                        if (_Section.VertInterface)

                        {
                            if ((_structure.GeoPts.DLOffset.X > _structure.GeoPts.BottomBack.X + Util.ft_mt(0.1)) || (_structure.GeoPts.DLOffset.X + _structure.GeoPts.SlopeOffDLW.X < 2 * _structure.Geometry.DesignHt))
                                ret = true;
                        }
                        else
                        {
                            if ((_structure.GeoPts.DLOffset.X > _structure.GeoPts.GradeTop.X + Util.ft_mt(0.1)) || (_structure.GeoPts.DLOffset.X + _structure.GeoPts.SlopeOffDLW.X < 2 * _structure.Geometry.DesignHt))
                                ret = true;
                        }
                    }
                }

                #endregion
            }
            else //by default, this is an external analysis
            {
                #region /*AASHTO External Wall */

                // The external zone takes 3·FLocalHeight and 3·DesignHt as the reach of the slope
                // and the loads.
                if (_structure.Geometry.SlopeAngle != 0)
                {
                    if (GlobalVar.Gravity == false)
                    {
                        // Reinforced walls: a crest more than Util.ft_mt(1) beyond the
                        // reinforcement top end but within 3·FLocalHeight.
                        if ((_structure.GeoPts.SlopeOff.X > (_structure.GeoPts.ReinEndTop.X + Util.ft_mt(1))) && (_structure.GeoPts.SlopeOff.X < 3 * FLocalHeight))
                        {
                            ret = true;
                        }
                    }
                    else	// gravity wall
                    {
                        if (_structure.GeoPts.SlopeOff.X < 3 * FLocalHeight)
                            ret = true;

                        // Gravity walls: a toe set back from the wall top, corrected for batter
                        // when the interface is vertical.
                        if (_Section.VertInterface)
                        {
                            if (_structure.GeoPts.SlopeToe.X > (_structure.GeoPts.BottomBack.X + _structure.Geometry.DesignHt * Math.Tan(_structure.Geometry.Batter)))
                                ret = true;
                        }
                        else
                        {
                            if (_structure.GeoPts.SlopeToe.X > (_structure.GeoPts.GradeTop.X))
                                ret = true;
                        }
                    }

                    if (_structure.Geometry.SlopeAngle > _structure.ExternalSoil.Phi)
                        ret = true;
                }
                else
                    if (Bousinesq == false)
                    {
                        // Level ground without Boussinesq on a gravity wall: any loaded strip that
                        // starts more than Util.ft_mt(0.1) behind the grade top, or ends within
                        // 3·DesignHt, triggers the search.
                        if (GlobalVar.Gravity)
                        {
                            if ((_structure.Geometry.LiveLoad > 0) || (_structure.Geometry.LiveLoad2 > 0) || (_structure.Geometry.DeadLoad > 0))
                                if (_Section.VertInterface)
                                {
                                    if ((_structure.Geometry.LiveLoad > 0) && (_structure.GeoPts.LLOffset.X > (_structure.GeoPts.GradeTop.X + Util.ft_mt(0.1))) ||
                                        (_structure.Geometry.LiveLoad2 > 0) && (_structure.GeoPts.LL2Offset.X > (_structure.GeoPts.GradeTop.X + Util.ft_mt(0.1))) ||
                                        (_structure.Geometry.DeadLoad > 0) && (_structure.GeoPts.DLOffset.X > (_structure.GeoPts.GradeTop.X + Util.ft_mt(0.1))) ||
                                        ((_structure.Geometry.LiveLoad > 0) && ((_structure.GeoPts.LLOffset.X + _structure.GeoPts.SlopeOffLLW.X) < 3 * _structure.Geometry.DesignHt)) ||
                                        ((_structure.Geometry.LiveLoad2 > 0) && ((_structure.GeoPts.LL2Offset.X + _structure.GeoPts.SlopeOffLL2W.X) < 3 * _structure.Geometry.DesignHt)) ||
                                        ((_structure.Geometry.DeadLoad > 0) && ((_structure.GeoPts.DLOffset.X + _structure.GeoPts.SlopeOffDLW.X) < 3 * _structure.Geometry.DesignHt)))

                                        ret = true;
                                }
                                else
                                {
                                    if ((_structure.Geometry.LiveLoad > 0) && (_structure.GeoPts.LLOffset.X > (_structure.GeoPts.GradeTop.X + Util.ft_mt(0.1))) ||
                                        (_structure.Geometry.LiveLoad2 > 0) && (_structure.GeoPts.LL2Offset.X > (_structure.GeoPts.GradeTop.X + Util.ft_mt(0.1))) ||
                                        (_structure.Geometry.DeadLoad > 0) && (_structure.GeoPts.DLOffset.X > (_structure.GeoPts.GradeTop.X + Util.ft_mt(0.1))) ||
                                        ((_structure.Geometry.LiveLoad > 0) && ((_structure.GeoPts.LLOffset.X + _structure.GeoPts.SlopeOffLLW.X) < 3 * _structure.Geometry.DesignHt)) ||
                                        ((_structure.Geometry.LiveLoad2 > 0) && ((_structure.GeoPts.LL2Offset.X + _structure.GeoPts.SlopeOffLL2W.X) < 3 * _structure.Geometry.DesignHt)) ||
                                        ((_structure.Geometry.DeadLoad > 0) && ((_structure.GeoPts.DLOffset.X + _structure.GeoPts.SlopeOffDLW.X) < 3 * _structure.Geometry.DesignHt)))

                                        ret = true;
                                }
                        }
                        else
                            if ((!GlobalVar.Gravity && (_structure.GeoPts.LLOffset.X > (_structure.GeoPts.ReinEndTop.X + Util.ft_mt(0.1)))) || (_structure.GeoPts.LLOffset.X + _structure.GeoPts.SlopeOffLLW.X) < 3 * _structure.Geometry.DesignHt)
                                ret = true;


                        // Dead and second live strips are checked again, using the reinforcement
                        // end as reference for non-gravity walls; any hit only sets ret to true.
                        if (_structure.Geometry.DeadLoad > 0)
                            if (_Section.VertInterface)
                            {
                                if ((!GlobalVar.Gravity && (_structure.GeoPts.DLOffset.X > (_structure.GeoPts.ReinEndTop.X + Util.ft_mt(0.1)))) || (_structure.GeoPts.DLOffset.X + _structure.GeoPts.SlopeOffDLW.X) < 3 * _structure.Geometry.DesignHt)
                                    ret = true;
                            }
                            else
                                if ((!GlobalVar.Gravity && _structure.GeoPts.DLOffset.X > (_structure.GeoPts.ReinEndTop.X + Util.ft_mt(0.1))) || (_structure.GeoPts.DLOffset.X + _structure.GeoPts.SlopeOffDLW.X) < 3 * _structure.Geometry.DesignHt)
                                    ret = true;

                        if (_structure.Geometry.LiveLoad2 > 0)
                            if (_Section.VertInterface)
                            {
                                if ((_structure.GeoPts.LL2Offset.X > (_structure.GeoPts.BottomBack.X + Util.ft_mt(0.1)) || (_structure.GeoPts.LL2Offset.X + _structure.GeoPts.SlopeOffLL2W.X) < 3 * _structure.Geometry.DesignHt))
                                    ret = true;
                            }
                            else if ((!GlobalVar.Gravity && (_structure.GeoPts.LL2Offset.X > (_structure.GeoPts.ReinEndTop.X + Util.ft_mt(0.1)))) || (_structure.GeoPts.LL2Offset.X + _structure.GeoPts.SlopeOffLL2W.X) < 3 * _structure.Geometry.DesignHt)
                                ret = true;


                    }
                #endregion

            }

            if (ret == true)
            {
				// The row is registered only if it is not already listed, so repeated calls do not
				// duplicate it.
				foreach (int if_ in GlobalVar.trialWedge.TWRow)
				{
					if (if_ == _structure.WallBlocks.Count -1)
						needtw = true;
				}
			
				if (needtw == false)
				{
					GlobalVar.trialWedge.trialWedge.Add(ret);
					GlobalVar.trialWedge.TWRow.Add(_structure.WallBlocks.Count -1);
				}
            }

            return ret;
        }

        #endregion

        /// <summary>
        /// External-analysis driver: it computes the Coulomb plane into ExternalEP and records its
        /// ground intercept as FPLinesExt. It then runs either the trial-wedge search or the
        /// closed-form thrust, then the passive resistance, and the seismic thrust when on.
        /// </summary>
        public void CalcEarthPressure()
        {
            _seismicon = _structure.Seismic.SeismicOn;
            FAlpha = FFaceAngle + 1.5707963267948966;
            // CalcFailurePlane also writes this instance's FRho, which GetRho reads next.
            _structure.ExternalEP.FRho = CalcFailurePlane(_structure.Geometry);

            _structure.GeoPts.FPLinesExt= FindSlopeIntercept(_structure, GetRho());


            if (DoTrialWedge() == true)
                CalcMaxPa(_structure.Geometry, _structure.GeoPts);
            else
                CalcPa(_structure);

            CalcPp(_structure);

            FindSlopeIntercept(_structure, GetRho());

            if (_seismicon)
                CalcSeismicPa();


        }

        /// <summary>
        /// Driver used once FLocalHeight holds the section height. For AASHTO and CSA internal
        /// design it fixes the failure-plane rule; otherwise it decides on a trial wedge from the
        /// slope and load geometry. It then runs the chosen thrust calculation, labels the case,
        /// builds Boussinesq entries and finishes with the seismic thrust.
        /// </summary>
        public void CalcEarthPressure(double localht)
        {
            double alpha = 1.5707963267948966;
            bool tw = false;

            if (GlobalVar.ForceTrialWedge)
                tw = true;
            else
                tw = false;

            // Any slope steeper than either soil's φ forces the trial wedge.
            if ((_structure.Geometry.SlopeAngle > _structure.InternalSoil.Phi) || (_structure.Geometry.SlopeAngle > _structure.ExternalSoil.Phi))
                tw = true;

            // Rise from the top of grade to the slope crest.
            double slp = _structure.GeoPts.SlopeOff.Y - _structure.GeoPts.GradeTop.Y;

            if (FZoneInternal)
            {
                // AASHTO and CSA internal design always takes the closed-form route: tw is cleared
                // after CalcPa, so CalcMaxPa never runs for it.
                if ((_Section.DesignMethod == TDesignMethod.AASHTO_2002) ||
                    (_Section.DesignMethod == TDesignMethod.AASHTO_LRFD) ||
                    (_Section.DesignMethod == TDesignMethod.AASHTO_LRFD_2012) ||
                    (_Section.DesignMethod == TDesignMethod.CAN_CSA_S6))

                {
                    if (_Section.TheWall.Seismic.SeismicOn)
                    {
                        FKa_seis = CalcKa_Seismic();
                        if (_Section.DesignMethod != TDesignMethod.AASHTO_LRFD_2012) //NCHRP 18-07
                            FKa_seis = FKa;
                    }

                    // AASHTOBatter is 0 below 10° and the real batter otherwise. So a 12° or zero
                    // batter passes this test and uses 45° + φ/2, while a 5° batter fails it and
                    // uses the Coulomb plane; reading the property also sets FAASHTOFace.
                    if (_structure.Geometry.Batter <= AASHTOBatter)
                        _structure.InternalEP.FRho = Math.PI / 4 + _structure.InternalSoil.Phi / 2;
                    else
                        _structure.InternalEP.FRho = _structure.InternalEP.CalcFailurePlane(_structure.Geometry);

                    FCase = "Horizontal";

                    alpha = Math.Atan((_structure.GeoPts.SlopeOff.Y - FLocalHeight) / (_structure.GeoPts.SlopeOff.X - Proc.GetBlockDepth() + FLocalHeight * Math.Tan(FFaceAngle)));


                        CalcPa(_structure);
                        tw = false;

                        _structure.GeoPts.FPLinesInt = FindSlopeIntercept(_structure, _structure.InternalEP.FRho);

                }
                else
                {
                    // Other methods: the static seismic coefficient equals Ka, and alpha becomes
                    // the angle above horizontal of the line from the heel to the crest.
                    FKa_seis = FKa;

                    if (_structure.GeoPts.SlopeOff.X - _structure.GeoPts.GradeTop.X > 0.1 && (FLocalHeight + slp) > 0)
                        alpha = Math.PI / 2 - Math.Atan((FLocalHeight * Math.Tan(FFaceAngle) + (_structure.GeoPts.SlopeOff.X - _structure.GeoPts.GradeTop.X)) / (FLocalHeight + slp));

                    // The slope toe lies more than Util.ft_mt(0.5) behind the top, or the crest is
                    // within 2·FLocalHeight.
                    if (_structure.Geometry.SlopeLength > 0.1)
                        if (_structure.GeoPts.SlopeToe.X > _structure.GeoPts.GradeTop.X + Util.ft_mt(0.5) || (_structure.GeoPts.SlopeOff.X < 2 * FLocalHeight))
                            tw = true;

                    // A strip that starts more than Util.ft_mt(0.5) behind the back of
                    // WallBlocks[1] at this height, or ends within 2·FLocalHeight.
                    if (_structure.Geometry.LiveLoad > 0)
                        if ((_structure.GeoPts.LLOffset.X - (_structure.WallBlocks[1].Origin.X + _structure.WallBlocks[1].Length + FLocalHeight * Math.Tan(FFaceAngle))) > Util.ft_mt(0.5) || (_structure.GeoPts.SlopeOffLLW.X < 2 * FLocalHeight))
                            tw = true;

                    if (_structure.Geometry.LiveLoad2 > 0)
                        if ((_structure.GeoPts.LL2Offset.X - (_structure.WallBlocks[1].Origin.X + _structure.WallBlocks[1].Length + FLocalHeight * Math.Tan(FFaceAngle))) > Util.ft_mt(0.5) || (_structure.GeoPts.SlopeOffLL2W.X < 2 * FLocalHeight))
                            tw = true;

                    if (_structure.Geometry.DeadLoad > 0)
                        if ((_structure.GeoPts.DLOffset.X - (_structure.WallBlocks[1].Origin.X + _structure.WallBlocks[1].Length + FLocalHeight * Math.Tan(FFaceAngle))) > Util.ft_mt(0.5) || (_structure.GeoPts.SlopeOffDLW.X < 2 * FLocalHeight))
                            tw = true;
                }
            }
            else
            {
                // External zone: the crest lies beyond the reinforcement bottom end and within
                // 4·FLocalHeight of the slope intersection, the toe lies behind the reinforcement
                // top end, or a strip extends past that end.
                if (_structure.Geometry.SlopeAngle != 0)
                    if (_structure.GeoPts.SlopeOff.X > _structure.GeoPts.CalcReinEndBottom.X && _structure.GeoPts.SlopeOff.X < (4 * FLocalHeight + _structure.GeoPts.CalcSlopeInt.X))
                        tw = true;


                if (_structure.GeoPts.SlopeToe.X > _structure.GeoPts.CalcReinEndTop.X)
                    tw = true;

                if ((_structure.Geometry.LiveLoad > 0 && _structure.GeoPts.CalcReinEndTop.X < _structure.GeoPts.SlopeOffLLW.X) || (_structure.Geometry.LiveLoad2 > 0 && _structure.GeoPts.CalcReinEndTop.X < _structure.GeoPts.SlopeOffLL2W.X) ||
                    (_structure.Geometry.DeadLoad > 0 && _structure.GeoPts.CalcReinEndTop.X < _structure.GeoPts.SlopeOffDLW.X))
                    tw = true;
            }

            if (tw == true)
                CalcMaxPa(_structure.Geometry, _structure.GeoPts);
            else
            {
                // Closed-form route: the internal plane uses this instance's soil inputs, while
                // the external plane uses the external instance's own.
                _structure.InternalEP.FRho = CalcFailurePlane(_structure.Geometry);

                if (GlobalVar.Gravity)
                {
                    if ((!AASHTOFPlane && !_structure.InternalEP.FZoneInternal) || _structure.ExternalEP.FZoneInternal)
                        _structure.ExternalEP.FRho = _structure.ExternalEP.CalcFailurePlane(_structure.Geometry);
                }
                else
                    _structure.ExternalEP.FRho = _structure.ExternalEP.CalcFailurePlane(_structure.Geometry);

                // Angle from the heel to the crest at the local height; a slope is labelled
                // "Broken" when this line is steeper than the failure plane and "Sloping"
                // otherwise.
                alpha = Math.PI / 2 - Math.Atan((FLocalHeight * Math.Tan(FFaceAngle) + _structure.Geometry.SlopeLength) / (FLocalHeight + slp));

                CalcPa(_structure);

                if (FSlopeAngle != 0)
                {
                    if (alpha > FRho)
                        FCase = "Broken";
                    else
                        FCase = "Sloping";
                }
                else
                    FCase = "Horizonal";

            }

            // Boussinesq entries are built at each Util.ft_mt(1) step of depth down from DesignHt
            // over the height SlopeInt.Y. This happens only when fewer than that many exist, so
            // repeated calls do not duplicate them, and each entry's Horiz is set to its Ph.
            if (Bousinesq)
            {
                if (_Section.Bousinesq)
                {
                    if ( _structure.Bousq.Count < (_structure.GeoPts.SlopeInt.Y / Util.ft_mt(1)))
                    {
                        for (int l = 0; l < (_structure.GeoPts.SlopeInt.Y / Util.ft_mt(1)); l++)
                        {
                            GlobalVar.Results.bous = new cBousinesq(_Section, _structure, _structure.Geometry.DesignHt - l * Util.ft_mt(1), true);
                            GlobalVar.Results.bous.Horiz = GlobalVar.Results.bous.Ph;
                            _structure.Bousq.Add(GlobalVar.Results.bous);
                        }
                    }
                }
                else
                    GlobalVar.Results.bous = null;
            }


            if (_structure.Seismic.SeismicOn)
            {
                CalcSeismicPa();
            }

        }

        /// <summary>
        /// Seismic thrust: Kae from Mononobe–Okabe or a trial wedge, its increment over the static
        /// coefficient, the dynamic thrust ½·γ·H²·ΔK, and inertia forces as masses times kh.
        /// Example: Kae = 0.45, static 0.30, γ = 120 and H = 10 give ΔK = 0.15 and FPae = 900.
        /// </summary>
        public void CalcSeismicPa()
        {
            if (!_structure.Seismic.SeismicOn)
                return;

            if (FZoneInternal) 
            {
                // The internal zone uses the internal horizontal coefficient fKhint and the
                // reinforced soil's unit weight over DesignHt.
                FKae = KaeCalc(_structure.Seismic.fKhint, _structure.GeoPts.BottomBack.X, true); // Internal Zone
                if (FKae >= FKa_seis)
                    FD_Kae = FKae - FKa_seis; 
                else
                    FD_Kae = 0;

                FPae = 0.5 * _structure.InternalSoil.Gamma * Util.Square(_structure.Geometry.DesignHt) * FD_Kae;

                // Each inertia force is a quantity from GetSeismicMass times the external kh.
                FPif = GetSeismicMass(1) * _structure.Seismic.fKh; // facing
                FPir = GetSeismicMass(2) * _structure.Seismic.fKh; // reinforced
                FPis = GetSeismicMass(3) * _structure.Seismic.fKh; // surcharge
                FPidl = GetSeismicMass(4) * _structure.Seismic.fKh; // dead load

                FP_ir = FPif + FPir + FPis + FPidl;
            }
            else
            {
                if (GlobalVar.Gravity)
                    FKae = KaeCalc(_structure.Seismic.fKh, _structure.GeoPts.BottomBack.X, true);
                else
                    FKae = KaeCalc(_structure.Seismic.fKh, _structure.GeoPts.CalcReinEndBottom.X, true);

                // The external increment is taken over FKa, not FKa_seis, and floored at zero.
                FD_Kae = FKae - FKa;

                if (FD_Kae < 0)
                    FD_Kae = 0;

                // Reinforced walls use the mechanical height and gravity walls the local height.
                if (GlobalVar.Gravity == false)
                    FPae = 0.5 * _structure.ExternalSoil.Gamma * Util.Square(_structure.GetMechanicalHt()) * FD_Kae;
                else
                    FPae = 0.5 * _structure.ExternalSoil.Gamma * Util.Square(FLocalHeight) * FD_Kae;

                // The first else belongs to the inner test: gravity walls add Results.Weight[2]
                // when Pif_Gravity is on, and reinforced walls use Weight[1] only.
                if (GlobalVar.Gravity)
                if (GlobalVar.Preferences.Pif_Gravity)
                    FPif = (GlobalVar.Results.Weight[0] + GlobalVar.Results.Weight[1] + GlobalVar.Results.Weight[2]) * _structure.Seismic.fKh;
                else
                    FPif = (GlobalVar.Results.Weight[0] + GlobalVar.Results.Weight[1] ) * _structure.Seismic.fKh;
                
                else
                    FPif = GlobalVar.Results.Weight[1]*_structure.Seismic.fKh;

                // Reinforced-mass, surcharge and dead-load inertia are computed only for
                // reinforced walls; gravity walls keep whatever values those fields already held.
                if (!GlobalVar.Gravity)
                {
                    FPir = GetSeismicMass(2) * _structure.Seismic.fKh;
                    FPis = GetSeismicMass(3) * _structure.Seismic.fKh;
                    FPidl = GetSeismicMass(4) * _structure.Seismic.fKh;
                }

                FP_ir = FPif + FPir + FPis + FPidl;

                // Results go to the leveling-pad instance during that calculation and to the
                // external instance otherwise.
                if (GlobalVar.Calc_Levelpd)
                {
                    _structure.ExternalEP_lvlpad.FPae = FPae;
                    _structure.ExternalEP_lvlpad.FP_ir = FP_ir;
                }
                else
                {
                    _structure.ExternalEP.FPae = FPae;
                    _structure.ExternalEP.FP_ir = FP_ir;
                }
                
                if (_structure.Geometry.water && _structure.GeoPts.W_ElevFront.Y >= 0)
                    CalcHydrostaticPressure();
            }



            FindSlopeIntercept(_structure, FRho);
        }

        /// <summary>
        /// Quantity multiplied by kh for one inertia term: 1 facing, 2 reinforced soil, 3 sloping
        /// surcharge, 4 dead load. Fewer than two wall blocks give zero, and unknown indices fall
        /// through to zero.
        /// </summary>
        private double GetSeismicMass(int idx)
        {
            if (_structure.WallBlocks.Count <= 1)
                return 0;

            double mass1 = 0;
            double temp = 0;
            double ar_, ymax, ymin;


            double gear = 0;

            // Gravity facing: every block's density·height·length plus the soil blocks, each taken
            // as a triangle or a trapezoid depending on whether the tilted face cuts below its
            // top.
            if (GlobalVar.Gravity)
            {
                for (int k = 0; k < _structure.WallBlocks.Count; k++)
                {
                    mass1 = mass1 + _structure.WallBlocks[k].Density_M * _structure.WallBlocks[k].Height_M *
                            _structure.WallBlocks[k].Length;
                }

                gear = _structure.ExternalEP.FFaceAngle; //facing angle of soil

                for (int i = 0; i < _structure.SoilBlocks.Count; i++)
                {
                    if (_structure.SoilBlocks.Count > 0)
                    {
                        // ymin is the soil block's depth less the drop along its height at the
                        // face-plus-tilt angle; at or below zero the section is a triangle.
                        if (_structure.SoilBlocks[i].Depth -
                            _structure.SoilBlocks[i].Height * Math.Sin(Math.Abs(gear) + _structure.Geometry.Tilt) <= 0)
                        {
                            ymin = 0;
                            ymax = _structure.SoilBlocks[i].Depth;
                            ar_ = 0.5 * ymax * _structure.SoilBlocks[i].Height;
                            mass1 = mass1 + ar_ * _structure.SoilBlocks[i].Density;
                        }
                        else
                        {
                            ymin = _structure.SoilBlocks[i].Depth - _structure.SoilBlocks[i].Height
                                   * Math.Sin(Math.Abs(gear) + _structure.Geometry.Tilt);
                            ymax = _structure.SoilBlocks[i].Depth;
                            ar_ = 0.5 * (ymin + ymax) * _structure.SoilBlocks[i].Height;
                            mass1 = mass1 + ar_ * _structure.SoilBlocks[i].Density;
                        }
                    }
                }
            }
            else
                mass1 = _structure.WallBlocks[1].Density_M * _structure.Geometry.DesignHt * _structure.WallBlocks[1].Length;

            double fval = 0;

            switch (idx)
            {
                case 1: // facing
                    fval = mass1;
                    return fval;
                case 2: // reinforced
                    // Reinforced soil over half the mechanical height behind WallBlocks[1], less
                    // the batter triangle, times γ: H = 10, L = 1, no batter and γ = 120 give (5 −
                    // 1)·10·120 = 4800.
                    fval = ((_structure.GetMechanicalHt() / 2 - _structure.WallBlocks[1].Length) * _structure.GetMechanicalHt() - 
                        _structure.GetMechanicalHt() * Math.Tan(_structure.Geometry.Batter) / 2 * _structure.GetMechanicalHt()) * _structure.InternalSoil.Gamma;
                    return fval;
                case 3: // surcharge
                    // Level ground adds no surcharge mass.
                    if (_structure.Geometry.SlopeAngle == 0)
                    {
                        fval = 0;
                        return fval;
                    }
                    else
                    {
                        // A slope longer than H/2 gives a triangle over H/2 less the facing
                        // length. A shorter slope gives a triangle over the slope length plus the
                        // rectangle at crest height out to H/2.
                        if (_structure.Geometry.SlopeLength > _structure.GetMechanicalHt() / 2)
                            fval = 0.5 * _structure.ExternalSoil.Gamma * Util.Square(_structure.GetMechanicalHt() / 2 - _structure.WallBlocks[1].Length) *
                                    Math.Tan(_structure.Geometry.SlopeAngle);
                        else
                            fval = 0.5 * _structure.ExternalSoil.Gamma * Util.Square(_structure.Geometry.SlopeLength) *
                                    Math.Tan(_structure.Geometry.SlopeAngle) + _structure.Geometry.SlopeLength *
                                    Math.Tan(_structure.Geometry.SlopeAngle) * (_structure.GetMechanicalHt() / 2 - _structure.Geometry.SlopeLength) * _structure.ExternalSoil.Gamma;
                        return fval;
                    }
                case 4: // dead load
                    // A dead load beyond H/2, or a zero dead load, contributes nothing. One within
                    // H/2 contributes DeadLoad·(H/2 − DeadOffset) when its width reaches past H/2,
                    // and DeadLoad·(DeadWidth − DeadOffset), floored at zero, when it does not.
                    if (_structure.Geometry.DeadOffset > _structure.GetMechanicalHt() / 2 || _structure.Geometry.DeadLoad == 0)
                        fval = 0;
                    else if (_structure.Geometry.DeadOffset < _structure.GetMechanicalHt() / 2 && _structure.Geometry.DeadWidth > _structure.GetMechanicalHt() / 2)
                        fval = _structure.Geometry.DeadLoad * (_structure.GetMechanicalHt() / 2 - _structure.Geometry.DeadOffset);
                    else if (_structure.Geometry.DeadOffset < _structure.GetMechanicalHt() / 2 && _structure.Geometry.DeadWidth < _structure.GetMechanicalHt() / 2)
                    {
                        if ((_structure.Geometry.DeadLoad * (_structure.Geometry.DeadWidth - _structure.Geometry.DeadOffset)) < 0)
                            fval = 0;
                        else
                            fval = _structure.Geometry.DeadLoad * (_structure.Geometry.DeadWidth - _structure.Geometry.DeadOffset);
                    }

                    return fval;
            }

            return 0;
        }

            /// <summary>
            /// Seismic trial-wedge search: it builds a wedge every 2° from the start angle down to
            /// φ and keeps the largest Kae and its angle in FKae and FRho. It returns 0.001 when no
            /// row exceeds zero.
            /// </summary>
            private double trialWedge()
		{
			double beta, temp, alpha, inc, ht, tempr, tempother;
			temp = 0; //initialize
			int tempi = 0;
			int limit, limit2, temp1;
			int remlimit = 0;

			FKae = 1E-003f;

			// The start angle is the smaller of π − Geometry.Alpha and 90° minus the external face
			// angle, for both wall types.
			if (GlobalVar.Gravity)
			{
				if ((Math.PI - _structure.Geometry.Alpha) < (Math.PI / 2 - _structure.ExternalEP.FFaceAngle))
					alpha = Math.PI - _structure.Geometry.Alpha;
				else
					alpha = Math.PI / 2 - _structure.ExternalEP.FFaceAngle;
			}
			else	
            {
            	if ((Math.PI - _structure.Geometry.Alpha) < (Math.PI / 2 - _structure.ExternalEP.FFaceAngle))
                	alpha = Math.PI - _structure.Geometry.Alpha;
            	else
                	alpha = Math.PI / 2 - _structure.ExternalEP.FFaceAngle;
            }

			inc = Util.Radians(2);
			ht = _structure.Geometry.DesignHt;

			if ((ht * Math.Tan(FFaceAngle) + _structure.Geometry.SlopeLength) > 0)
				beta = Math.Atan((ht + _structure.GeoPts.SlopeOff.Y - _structure.GeoPts.GradeTop.Y) / (ht * Math.Tan(FFaceAngle) + _structure.Geometry.SlopeLength));
			else
				beta = Math.PI - _structure.Geometry.Alpha + Util.Radians(10);
			if (beta > (Math.PI - _structure.Geometry.Alpha))
				beta = Math.PI - _structure.Geometry.Alpha + Util.Radians(10);


			// 2° steps from below 90° fill at most about 45 rows.
			seismicpress[] press = new seismicpress[100];

			TrialWedge trial = null;

			while (alpha > FPhi)
			{
                    FindSlopeIntercept( _structure, alpha);
                
				// Gravity walls pass the external flag even for the internal zone; reinforced
				// internal zones pass false.
				if (FZoneInternal)
					if (GlobalVar.Gravity)
						trial = new TrialWedge(_Section, _structure.GeoPts.BottomBack,alpha, _structure, tempi, true, GlobalVar.Gravity);
					else
                        trial = new TrialWedge(_Section, _structure.GeoPts.BottomBack,alpha, _structure, tempi,false, GlobalVar.Gravity);
				else
					trial = new TrialWedge(_Section, _structure.GeoPts.BottomBack,alpha, _structure, tempi,true, GlobalVar.Gravity); //fOR # external all the analysis must be EXTERNAL


				swedge.Add(trial);

				press[tempi].kae = trial.FKae;

				if (alpha > 0.001)
					press[tempi].angle = alpha;
				else
					press[tempi].angle = 0;

				++remlimit;
				alpha = alpha - inc;
				++tempi;
			}//Wend

			limit2 = tempi - 1;

			temp = 0;
			temp1 = 0;

			// The strict comparison keeps the first angle on ties.
			for (tempi = 1; tempi <= limit2; tempi++)
			{
				if (press[tempi].kae > temp)
				{
					temp = press[tempi].kae;
					FKae = press[tempi].kae;
					FRho = press[tempi].angle;
					temp1 = tempi;
				}
			}

			if (temp1 <= 0)
				temp1 = 1;

			return FKae;
		}

        /// <summary>
        /// Mononobe–Okabe Kae with ψ = atan(kh/(1 − kv)), unless the ground calls for a trial
        /// wedge. Example: φ = 30°, δ = 0, vertical face, level ground, kh = 0.2, kv = 0 give ψ ≈
        /// 11.3° and Kae ≈ 0.898/(0.962·1.404²) ≈ 0.47.
        /// </summary>
        private double KaeCalc(double kh, double baselen, bool ext)
        {
            double psi = 0, theta = 0, gaae = 0, num, den,diveq;

			double alpha = _structure.Geometry.SlopeAngle;

			// ψ takes the internal or external horizontal coefficient from the structure's seismic
			// data, chosen by zone.
			if (FZoneInternal)
				psi = Math.Atan(_structure.Seismic.fKhint / (1 - _structure.Seismic.fKv));
			else
				psi = Math.Atan(_structure.Seismic.fKh  / (1 - _structure.Seismic.fKv));

            // Side effect: the structure's InternalEP.FRho and this instance's FRho are reset from
            // this instance's inputs.
            _structure.InternalEP.FRho = CalcFailurePlane(_structure.Geometry);
			FindSlopeIntercept(_structure, GetRho());

			// A trial wedge is used when the slope toe is more than Util.ft_mt(0.5) behind the
			// top, or when a rising slope's crest is within 2·DesignHt; for falling or level
			// ground tw stays false.
			bool trialwedge = ((_structure.GeoPts.SlopeToe.X > (_structure.GeoPts.GradeTop.X + Util.ft_mt(0.5))));
			bool tw = false;
			
			if (alpha > 0)
			{
				tw = ((_structure.GeoPts.SlopeOff.X < 2 * _structure.Geometry.DesignHt) ? true : trialwedge);
			}

            if (tw == false)
            {
                num = Util.Square(Math.Cos(FPhi - psi + FFaceAngle));
                
                den = Math.Cos(psi) * Util.Square(Math.Cos(FFaceAngle)) * Math.Cos(
                    FDelta - FFaceAngle + psi);

                diveq = Math.Cos(FDelta - FFaceAngle + psi) * Math.Cos(alpha + FFaceAngle);

                // When φ − ψ − β ≤ 0 the radicand is set to zero, so the square root stays real
                // and Kae reduces to num/den.
                if ((FPhi - psi - alpha) > 0)
                    gaae = Math.Sin(FPhi + FDelta) * Math.Sin(FPhi - psi - alpha);
                else
                    gaae = 0;

                double kae = num/(den*Util.Square(1 + Math.Sqrt(gaae/diveq)));
                return kae;
            }                
            else
            {
                return trialWedge();
            }
        }

        /// <summary>
        /// Hydrostatic forces ½·γw·h² use the water heights above the design base, h = water
        /// elevation − (Ht − DesignHt), floored at zero. FPawd behind the wall is positive and
        /// FPawr in front is negative. Example: Ht = 12, DesignHt = 10 and water at 6 give h = 4
        /// and FPawd = 0.5·γw·16.
        /// </summary>
        private void CalcHydrostaticPressure()
		{
            // Front and reinforced-back water both below zero mean no water forces.
            if (_structure.GeoPts.W_ElevFront.Y < 0 && _structure.GeoPts.W_ElevMSEBack.Y < 0)
			{
                FPawd = 0;//hydrostatic force on front
                FPawr = 0;
			}
			 else 
			{
				double dum, dum1;

                // Gravity walls and the internal zone take the back water level from W_ElevBack,
                // while the reinforced external zone uses W_ElevMSEBack.
                if (GlobalVar.Gravity)
				{
                    dum = _structure.GeoPts.W_ElevBack.Y - (_structure.Geometry.Ht - _structure.Geometry.DesignHt);
                    dum1 = _structure.GeoPts.W_ElevFront.Y - (_structure.Geometry.Ht - _structure.Geometry.DesignHt);
					if (dum < 0)
						dum = 0;
                    if (dum1 < 0)
                        dum1 = 0;

					FPawd = 0.5 * GlobalVar.GammaWater * Util.Square(dum);
                    FPawr = -0.5 * GlobalVar.GammaWater * Util.Square(dum1); //Negative tells coming up
			}

			else if (!FZoneInternal)
			{
                dum = _structure.GeoPts.W_ElevMSEBack.Y - (_structure.Geometry.Ht - _structure.Geometry.DesignHt);
			    dum1 = _structure.GeoPts.W_ElevFront.Y - (_structure.Geometry.Ht - _structure.Geometry.DesignHt);
					if (dum < 0)
						dum = 0;
                    if (dum1 < 0)
                        dum1 = 0;

                    FPawd = 0.5 * GlobalVar.GammaWater * Util.Square(dum);
                    FPawr = -0.5 * GlobalVar.GammaWater * Util.Square(dum1); //negative sign is for using in equation

				}
			else 
			{
                dum = _structure.GeoPts.W_ElevBack.Y - (_structure.Geometry.Ht - _structure.Geometry.DesignHt);
                dum1 = _structure.GeoPts.W_ElevFront.Y - (_structure.Geometry.Ht - _structure.Geometry.DesignHt);
				if (dum < 0)
					dum = 0;
                if (dum1 < 0)
                    dum1 = 0;
                FPawd = 0.5 * GlobalVar.GammaWater * Util.Square(dum);
                FPawr = -0.5 * GlobalVar.GammaWater * Util.Square(dum1);
            }
			}
		}

	}
}

/*
 * Holds a set of numeric safety factors and eccentricity limits for the analysis, several of which
 * are capped at 100 when set through their properties. Defaults come from the parameterless
 * constructor. CopyOldData and CopySeismic overwrite a fixed subset of values with static or
 * seismic presets. Copy and the copy constructor duplicate field values from another instance.
 * Persistence through cSaveItems and through binary ISerializable both cover the same thirteen
 * values (sliding, overturning, both ground overturnings, bearing, ground bearing, shear, bending,
 * uncert, pullout, connpeak and the two eccentricities), so every other field comes back as zero
 * after a load.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Serialize;
using Analysis;

namespace Analysis
{
    /*****************************************************************
    ** Classes
    ******************************************************************/
    public class cFactorsOfSafety : ISerializable
    {
        // These will be stored for user input
        private double sliding; private double gr_overturning, gr_overturning_internal; private double overturning, overturning2;
        /// <summary>
        /// Bearing and bearing1 have plain accessors with no cap. Of these two, only Copy carries
        /// bearing1 across.
        /// </summary>
        private double bearing, bearing1;
        /// <summary>
        /// Public fields with no validation. Copy and the copy constructor carry them over, but
        /// neither save path writes them.
        /// </summary>
        public double BearingLRFD_S1a, BearingLRFD_Pae_S1a, BearingLRFD_Pir_S1a, BearingLRFD_S1b, BearingLRFD_Pae_S1b, BearingLRFD_Pir_S1b;
        private double bearingLRFD_Service, bearing_gr, eccentricity, eccentricity_wall, eccentricity_S1a;
        public double Eccentricity_Pae_S1a, Eccentricity_Pir_S1a;
        private double eccentricity_S1b, eccentricity_Service, eccentricity_S1aF;
        public double Eccentricity_Pae_S1aF, Eccentricity_Pir_S1aF;
        private double eccentricity_S1bF, eccentricity_ServiceF, ecc1;
        /// <summary>
        /// Public LRFD eccentricity fields. Copy duplicates them, but the copy constructor does not
        /// assign EccLRFD_S1a or its Pae and Pir variants.
        /// </summary>
        public double EccLRFD_S1a, EccLRFD_Pae_S1a, EccLRFD_Pir_S1a;
        private double ecclrfd_s1b, ecclrfd_service, ecclrfd_s1aF, ecclrfd_pae_s1aF, ecclrfd_pir_s1aF,
            ecclrfd_s1bF, ecclrfd_serviceF, eccMaxinternal;
        private double  ecc2;
        /// <summary>
        /// OptionalField is aimed at the serialization formatter. GetObjectData and the
        /// serialization constructor below neither write nor read eccF.
        /// </summary>
        [OptionalField()]
        private double eccF;
        private double slidingrein, slidingfndn, bending, shear, connpeak, uncert, pullout,
            spullout, overturningmin;
        /// <summary>
        /// The setter clamps only from above. For example, assigning 250 stores 100, while 1.3 or
        /// even -2 is stored unchanged.
        /// </summary>
        public double SlidingRein { 
			get { return slidingrein; }
			set { if (value>100) slidingrein = 100; else slidingrein = value; }
		} 
        /// <summary>
        /// SlidingReinPae and SlidingReinPir are plain fields, so they get no 100 cap like
        /// SlidingRein.
        /// </summary>
        public double SlidingReinPae;
        public double SlidingReinPir;
        /// <summary>
        /// Same upper clamp at 100 as SlidingRein. The copy constructor and Copy assign through
        /// this property, so the clamp applies there too.
        /// </summary>
        public double SlidingFndn { 
			get { return slidingfndn; }
			set { if (value>100) slidingfndn = 100; else slidingfndn = value; }
		} 
        /// <summary>
        /// Clamped at 100 on set. Code that writes the sliding field directly, such as the load
        /// paths, skips this clamp.
        /// </summary>
        public double Sliding { 
			get { return sliding; } set { if (value>100) sliding = 100; else sliding = value; }}
        /// <summary>
        /// Ground overturning factor, clamped at 100 on set. For example, 120 becomes 100.
        /// </summary>
        public double Gr_Overturning { 
			get { return gr_overturning; } set { if (value>100) gr_overturning = 100; else gr_overturning = value; } } 
        /// <summary>
        /// Internal ground overturning factor, clamped at 100 on set like the external one.
        /// </summary>
        public double Gr_Overturning_Internal { 
			get { return gr_overturning_internal; } set { if (value>100) gr_overturning_internal = 100; else gr_overturning_internal = value; } 
		} 
        /// <summary>
        /// Backed by ultrablock_overturning, which is declared further down. It has no clamp, and
        /// only Copy duplicates it.
        /// </summary>
        public double UltraBlock_Overturning { get { return ultrablock_overturning; } set { ultrablock_overturning = value; } }
        /// <summary>
        /// Clamped at 100 on set. The defaults here are 2, or 1.5 in the seismic preset.
        /// </summary>
        public double Overturning { 
			get { return overturning; } set { if (value>100) overturning = 100; else overturning = value; }}
        /// <summary>
        /// Overturning2, OverturningMin and the bearing properties below store values as given,
        /// with no range check.
        /// </summary>
        public double OverturningMin { get { return overturningmin; } set { overturningmin = value; } }
        public double Overturning2 { get { return overturning2; } set { overturning2 = value; } }
        public double Bearing { get { return bearing; } set { bearing = value; } }
        public double Bearing1 { get { return bearing1; } set { bearing1 = value; } }
        public double Bearing_GR { get { return bearing_gr; } set { bearing_gr = value; } }
        public double BearingLRFD_Service { get { return bearingLRFD_Service; } set { bearingLRFD_Service = value; } }
        /// <summary>
        /// Used as an eccentricity limit, defaulting to 0.25. It is persisted under the key Ecc.
        /// </summary>
        public double Eccentricity { get { return eccentricity; } set { eccentricity = value; } }
        /// <summary>
        /// Defaults to 0.375 and is persisted under the key EccWall.
        /// </summary>
        public double EccentricityWall { get { return eccentricity_wall; } set { eccentricity_wall = value; } }
        public double Eccentricity_S1a { get { return eccentricity_S1a; } set { eccentricity_S1a = value; } }
        public double Eccentricity_s1b { get { return eccentricity_S1b; } set { eccentricity_S1b = value; } }
        public double Eccentricity_Service { get { return eccentricity_Service; } set { eccentricity_Service = value; } }
        public double Eccentricity_S1aF { get { return eccentricity_S1aF; } set { eccentricity_S1aF = value; } }
        public double Eccentricity_s1bF { get { return eccentricity_S1bF; } set { eccentricity_S1bF = value; } }
        public double Eccentricity_ServiceF { get { return eccentricity_ServiceF; } set { eccentricity_ServiceF = value; } }
        public double EccMaxInternal { get { return eccMaxinternal; } set { eccMaxinternal = value; } }
        public double Ecc1 { get { return ecc1; } set { ecc1 = value; } }
        public double EccLRFD_S1b { get { return ecclrfd_s1b; } set { ecclrfd_s1b = value; } }
        public double EccLRFD_Service { get { return ecclrfd_service; } set { ecclrfd_service = value; } }
        public double EccLRFD_S1aF { get { return ecclrfd_s1aF; } set { ecclrfd_s1aF = value; } }
        public double EccLRFD_Pae_S1aF { get { return ecclrfd_pae_s1aF; } set { ecclrfd_pae_s1aF = value; } }
        public double EccLRFD_Pir_S1aF { get { return ecclrfd_pir_s1aF; } set { ecclrfd_pir_s1aF = value; } }
        public double EccLRFD_S1bF { get { return ecclrfd_s1bF; } set { ecclrfd_s1bF = value; } }
        public double EccLRFD_ServiceF { get { return ecclrfd_serviceF; } set { ecclrfd_serviceF = value; } }
        public double Ecc2 { get { return ecc2; } set { ecc2 = value; } }
        public double EccF { get { return eccF; } set { eccF = value; } }
        public double Bending { get { return bending; } set { bending = value; } }
        public double Shear { get { return shear; } set { shear = value; } }
        public double ConnPeak { get { return connpeak; } set { connpeak = value; } }
        public double Uncert { get { return uncert; } set { uncert = value; } }
        public double Pullout { get { return pullout; } set { pullout = value; } }
        public double SPullout { get { return spullout; } set { spullout = value; } }
        /// <summary>
        /// Public sliding fields for the Pae and Pir cases, with no cap. Both Copy and the copy
        /// constructor duplicate all four.
        /// </summary>
        public double SlidingPae, SlidingPir, SlidingPaeFndn, SlidingPirFndn;
        private double ultrablock_overturning;
        // constructors

        public cFactorsOfSafety()
        {
            // The d suffixes force floating-point division. Integer 1/4 and 3/8 would both give 0,
            // whereas here Eccentricity is 0.25 and EccentricityWall is 0.375. Fields not set
            // here, such as Overturning2 and the LRFD values, stay 0.
            Sliding = 1.5; Overturning = 2; Bearing = 2; Eccentricity = 1d / 4d;
            EccentricityWall = 3d / 8d;
            Bending = 1.5; Shear = 1.5; ConnPeak = 1.5; Uncert = 1.5; Pullout = 1.5;
            Gr_Overturning = 1.5; Gr_Overturning_Internal = 1.5;
            Bearing_GR = 2;
        }
        /// <summary>
        /// Copy constructor that reads source fields directly. It does not chain to the
        /// parameterless constructor.
        /// </summary>
        public cFactorsOfSafety(cFactorsOfSafety vfos)
        {
            // A null source leaves every field at 0, not at the defaults the parameterless
            // constructor sets.
            if (vfos == null) return;
            sliding = vfos.sliding; overturning = vfos.overturning; overturning2 = vfos.overturning2; gr_overturning = vfos.gr_overturning; gr_overturning_internal = vfos.gr_overturning_internal; bearing = vfos.bearing;
            bearing_gr = vfos.bearing_gr; eccentricity = vfos.eccentricity; eccentricity_wall = vfos.eccentricity_wall; eccentricity_S1a = vfos.eccentricity_S1a; eccentricity_S1b = vfos.eccentricity_S1b;
            eccentricity_S1aF = vfos.eccentricity_S1aF; eccentricity_S1bF = vfos.eccentricity_S1bF; ecc1 = vfos.ecc1;
            // SlidingFndn is copied through its property, so a value above 100 would be clamped
            // again. Since the source's property already clamped it, the result normally matches
            // the source.
            ecclrfd_s1b = vfos.ecclrfd_s1b; SlidingFndn = vfos.SlidingFndn; pullout = vfos.pullout; bending = vfos.bending;
            shear = vfos.shear; connpeak = vfos.connpeak; uncert = vfos.uncert;
            slidingrein = vfos.slidingrein; SlidingReinPae = vfos.SlidingReinPae; SlidingReinPir = vfos.SlidingReinPir;
            BearingLRFD_S1a = vfos.BearingLRFD_S1a; BearingLRFD_Pae_S1a = vfos.BearingLRFD_Pae_S1a; BearingLRFD_Pir_S1a = vfos.BearingLRFD_Pir_S1a;
            BearingLRFD_S1b = vfos.BearingLRFD_S1b; BearingLRFD_Pae_S1b = vfos.BearingLRFD_Pae_S1b; BearingLRFD_Pir_S1b = vfos.BearingLRFD_Pir_S1b; bearingLRFD_Service = vfos.bearingLRFD_Service;
            SlidingPae = vfos.SlidingPae; SlidingPir = vfos.SlidingPir; SlidingPaeFndn = vfos.SlidingPaeFndn; SlidingPirFndn = vfos.SlidingPirFndn;
        }
        /// <summary>
        /// Overwrites this instance's values with those of source. The first statement dereferences
        /// source, so a null argument throws NullReferenceException before anything changes.
        /// </summary>
        public void Copy(cFactorsOfSafety source)
        {
                // Sliding is copied field to field, so the source's stored value is taken as is,
                // without passing the setter clamp again.
                sliding = source.sliding; SlidingFndn = source.SlidingFndn; SlidingPae = source.SlidingPae; SlidingPaeFndn = source.SlidingPaeFndn; SlidingPir = source.SlidingPir; SlidingPirFndn = source.SlidingPirFndn;
                gr_overturning = source.gr_overturning; gr_overturning_internal = source.gr_overturning_internal; overturning = source.overturning; overturning2 = source.overturning2; 
                bearing = source.bearing; bearing1 = source.bearing1; bearing_gr = source.bearing_gr; BearingLRFD_S1a = source.BearingLRFD_S1a; BearingLRFD_Pae_S1a = source.BearingLRFD_Pae_S1a; 
                BearingLRFD_Pir_S1a = source.BearingLRFD_Pir_S1a; BearingLRFD_S1b = source.BearingLRFD_S1b; BearingLRFD_Pae_S1b = source.BearingLRFD_Pae_S1b; BearingLRFD_Pir_S1b = source.BearingLRFD_Pir_S1b;
                // Eccentricity and EccentricityWall go through their properties, which store the
                // value unchanged.
                Eccentricity = source.Eccentricity; EccentricityWall = source.EccentricityWall; ecc1 = source.ecc1; EccLRFD_S1a = source.EccLRFD_S1a; EccLRFD_Pae_S1a = source.EccLRFD_Pae_S1a; EccLRFD_Pir_S1a = source.EccLRFD_Pir_S1a;
                EccLRFD_S1aF = source.EccLRFD_S1aF; EccLRFD_Pae_S1aF = source.EccLRFD_Pae_S1aF; EccLRFD_Pir_S1aF = source.EccLRFD_Pir_S1aF; ecclrfd_s1b = source.ecclrfd_s1b; ecclrfd_s1aF = source.ecclrfd_s1aF; ecclrfd_s1bF = source.ecclrfd_s1bF;
                eccentricity_S1a = source.eccentricity_S1a; Eccentricity_Pae_S1a = source.Eccentricity_Pae_S1a; Eccentricity_Pir_S1a = source.Eccentricity_Pir_S1a; eccentricity_S1a = source.eccentricity_S1a; eccentricity_S1b = source.eccentricity_S1b; 
                eccentricity_S1aF = source.eccentricity_S1aF; Eccentricity_Pae_S1aF = source.Eccentricity_Pae_S1aF; Eccentricity_Pir_S1aF = source.Eccentricity_Pir_S1aF; eccentricity_S1bF = source.eccentricity_S1bF;
                ecc2 = source.ecc2; SlidingRein = source.SlidingRein; SlidingFndn = source.SlidingFndn; bending = source.bending;
                shear = source.shear; connpeak = source.connpeak; uncert = source.uncert; pullout = source.pullout; spullout = source.spullout; overturningmin = source.overturningmin;
                eccentricity_Service = source.eccentricity_Service; eccentricity_ServiceF = source.eccentricity_ServiceF; ecclrfd_service = source.ecclrfd_service; ecclrfd_serviceF = source.ecclrfd_serviceF;
                // ultrablock_overturning and eccMaxinternal are carried over here, whereas the
                // copy constructor leaves them at 0.
                eccMaxinternal = source.eccMaxinternal; ultrablock_overturning = source.ultrablock_overturning;
        }
        /// <summary>
        /// Resets the thirteen persisted factors to the same values the parameterless constructor
        /// uses. Every other field, including the LRFD values, keeps its current content.
        /// </summary>
        public void CopyOldData(cFactorsOfSafety source)
        {
            Sliding = 1.5; Overturning = 2; Gr_Overturning = 1.5; Gr_Overturning_Internal = 1.5;
            Bearing = 2;  Bearing_GR = 2;
            Eccentricity = 1d / 4d; EccentricityWall = 3d / 8d;
            Bending = 1.5; Shear = 1.5; ConnPeak = 1.5; Uncert = 1.5; Pullout = 1.5;
        }
        /// <summary>
        /// Applies a seismic preset: each 1.5 factor becomes 1.125 and overturning goes from 2 to
        /// 1.5, both three quarters of the static defaults. Bearing and the eccentricities keep
        /// their static values. Fields outside these thirteen are left untouched.
        /// </summary>
        public void CopySeismic(cFactorsOfSafety source)
        {
            Sliding = 1.125; Overturning = 1.5; Gr_Overturning = 1.125; Gr_Overturning_Internal = 1.125;
            Bearing = 2; Bearing_GR = 2;
            Eccentricity = 1d / 4d; EccentricityWall = 3d / 8d;
            Bending = 1.125; Shear = 1.125; ConnPeak = 1.125; Uncert = 1.125; Pullout = 1.125;
        }
        // save/load
        public cFactorsOfSafety(cSaveItems items)
        {
            // Does not set the static defaults first, so any value LoadObjectData does not read
            // stays 0. A null items leaves the whole object at 0.
            LoadObjectData(items);
        }
        public void LoadObjectData(cSaveItems items)
        {
            // load a cFactorsOfSafety object saved as with SaveItems
            if (items != null)
            {
                // Each key must match the one SaveObjectData writes. The second argument is a
                // double literal, 1.
                sliding = items.GetValue("Sliding", (double)1);
                overturning = items.GetValue("Overturning", (double)1);
                gr_overturning = items.GetValue("Gr_Overturning", (double)1);
                bearing = items.GetValue("Bearing", (double)1);
                shear = items.GetValue("Shear", (double)1);
                bending = items.GetValue("Bending", (double)1);
                uncert = items.GetValue("Uncert", (double)1);
                pullout = items.GetValue("Pullout", (double)1);
                connpeak = items.GetValue("ConnPeak", (double)1);

                // The stored key names differ from the field names: BearingGR, Ecc and EccWall.
                // Renaming either side breaks the round trip with SaveObjectData.
                bearing_gr = items.GetValue("BearingGR", (double)1);
                gr_overturning_internal = items.GetValue("Gr_Overturning_Internal", (double)1);
                // Eccentricity and EccentricityWall are assigned through their properties, which
                // store the value unchanged.
                Eccentricity = items.GetValue("Ecc", (double)1);
                EccentricityWall = items.GetValue("EccWall", (double)1);
            }
        }
        /// <summary>
        /// Writes the same thirteen keys that LoadObjectData reads. The LRFD, Pae, Pir,
        /// reinforcement and foundation values are not written. A null items writes nothing.
        /// </summary>
        public void SaveObjectData(cSaveItems items)
        {
            // save a cFactorsOfSafety object with SaveItems
            if (items != null)
            {
                items.AddValue("Sliding", sliding);
                items.AddValue("Overturning", overturning);
                items.AddValue("Gr_Overturning", gr_overturning);
                items.AddValue("Gr_Overturning_Internal", gr_overturning_internal);
                items.AddValue("Bearing", bearing);
                items.AddValue("BearingGR", bearing_gr);
                items.AddValue("Shear", shear);
                items.AddValue("Bending", bending);
                items.AddValue("Uncert", uncert);
                items.AddValue("Pullout", pullout);
                items.AddValue("ConnPeak", connpeak);
                items.AddValue("Ecc", eccentricity);
                items.AddValue("EccWall", eccentricity_wall);
            }
        }

        /// <summary>
        /// Called by the formatter during binary deserialization. Like the cSaveItems path, it
        /// leaves unread fields at 0. GetDouble throws SerializationException when a name is
        /// missing, so the first nine values must be present in the stream.
        /// </summary>
        private cFactorsOfSafety(SerializationInfo info, StreamingContext ctxt)
        {
            // load a factor of safety object previously saved with GetObjectData
            sliding = info.GetDouble("Sliding");
            overturning = info.GetDouble("Overturning");
            gr_overturning = info.GetDouble("Gr_Overturning");
            bearing = info.GetDouble("Bearing");
            shear = info.GetDouble("Shear");
            bending = info.GetDouble("Bending");
            uncert = info.GetDouble("Uncert");
            pullout = info.GetDouble("Pullout");
            connpeak = info.GetDouble("ConnPeak");

            // These four values sit in try/catch. Streams written without them still load and fall
            // back to 1.
            try { bearing_gr = info.GetDouble("BearingGR"); }
            catch { bearing_gr = 1; }
            try { gr_overturning_internal = info.GetDouble("Gr_Overturning_Internal"); }
            catch { gr_overturning_internal = 1; }
            // The fallback of 1 differs from the default of 0.25 that the parameterless
            // constructor gives Eccentricity.
            try { Eccentricity = info.GetDouble("Ecc"); }
            catch { Eccentricity = 1; }
            try { EccentricityWall = info.GetDouble("EccWall"); }
            catch { EccentricityWall = 1; }
        }
        /// <summary>
        /// LinkDemand requires the immediate caller to hold SerializationFormatter permission. The
        /// method writes the same thirteen names the private serialization constructor reads, and
        /// every name must stay in sync with it.
        /// </summary>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            // save the factors of safety to a binary stream
            info.AddValue("Sliding", sliding);
            info.AddValue("Overturning", overturning);
            info.AddValue("Gr_Overturning", gr_overturning);
            info.AddValue("Gr_Overturning_Internal", gr_overturning_internal);
            info.AddValue("Bearing", bearing);
            info.AddValue("BearingGR", bearing_gr);
            info.AddValue("Shear", shear);
            info.AddValue("Bending", bending);
            info.AddValue("Uncert", uncert);
            info.AddValue("Pullout", pullout);
            info.AddValue("ConnPeak", connpeak);

            // The eccentricities are written from their backing fields under the short names Ecc
            // and EccWall, which the deserialization constructor expects.
            info.AddValue("Ecc", eccentricity);
            info.AddValue("EccWall", eccentricity_wall);
        }

    } // end cFactorsOfSafety
}

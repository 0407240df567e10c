/*
 * Describes one soil zone: friction angle, cohesion, unit weight, void ratio, select-fill and
 * leveling-pad choices, plus two values derived on each read. Copies come from the copy
 * constructor or Copy, and the stored fields go to and from Serialize.cSaveItems, with defaults
 * for missing keys.
 */
using MyUtilities;
using System.Windows.Forms;
using Analysis;

namespace Analysis
{
    public class cSoils
    {
        private double phi_ps;
        private string soilZone;
        private double phi;
        private double coh;
        private double gamma;
        private double voidRatioValue;
        private bool selectFill;
        private LevelingPdTypes levelingPad;
        public string SoilZone
        {
            get { return soilZone; }
            set { soilZone = value; }
        }

        public double Phi
        {
            get { return phi; }
            set { phi = value; }
        }


        public double Phi_ps
        {
            get {
                // Worked out from Phi on every read, so it always follows the current Phi: with
                // the load default Phi of Util.Radians(30.0), it returns 1.5 times that minus
                // Util.Radians(17.0).
                return 1.5*Phi - Util.Radians(17.0);

            }
        }

        public double Coh
        {
            get { return coh; }
            set { coh = value; }
        }

        public double Gamma
        {
            get { return gamma; }
            set { gamma = value; }
        }

        public double voidRatio
        {
            get { return voidRatioValue; }
            set { voidRatioValue = value; }
        }

        public double GammaSat
        {
            get
            {
                // Saturated unit weight from the usual soil relation GammaWater * (Gs + e) / (1 +
                // e), with e = voidRatio; at the load default e = 0.40 this is GammaWater *
                // (SpecificGravity + 0.40) / 1.40. It is not stored, so it changes with voidRatio.
                return GlobalVar.GammaWater * (GlobalVar.SpecificGravity + voidRatio) / (1.0 + voidRatio);
            }
        }

        public bool SelectFill
        {
            get { return selectFill; }
            set { selectFill = value; }
        }


        public LevelingPdTypes LevelingPad
        {
            get { return levelingPad; }
            set { levelingPad = value; }
        }

        public cSoils()
        {

        }

        public cSoils(cSoils vsoils)
        {
            // A null source leaves the defaults; unlike Copy, this constructor also takes
            // LevelingPad from the source.
            if (vsoils == null) return;
            SoilZone = vsoils.SoilZone;
            Phi = vsoils.Phi; phi_ps =  1.5 * vsoils.Phi - Util.Radians(17.0);
            Coh = vsoils.Coh; voidRatio = vsoils.voidRatio;
            Gamma = vsoils.Gamma;
            SelectFill = vsoils.SelectFill;
            LevelingPad = vsoils.LevelingPad;
        }

        public cSoils(double vphi, double vc, double vgamma, string name, double voidratio)
        {
            // SelectFill stays false and LevelingPad stays at the enum's default value.
            SoilZone = name;
            Phi = vphi; phi_ps = 1.5 * vphi - Util.Radians(17.0);   Coh = vc; Gamma = vgamma; voidRatio = voidratio;
        }


        public void Copy(cSoils source)
        {
            // Overwrites this object in place, but LevelingPad keeps its current value; source
            // must not be null.
            SoilZone = source.SoilZone;
            Phi = source.Phi; phi_ps = 1.5 * source.Phi - Util.Radians(17.0);
            Coh = source.Coh; Gamma = source.Gamma; voidRatio = source.voidRatio;
            SelectFill = source.SelectFill;
        }


        public cSoils(Serialize.cSaveItems items)
        {
            LoadObjectData(items);
        }

        public void LoadObjectData(Serialize.cSaveItems items)
        {
            if (items != null)
            {
               SoilZone = items.GetValue("SoilZone", "");
               // Defaults for missing keys are Phi Util.Radians(30.0), cohesion zero, Gamma 120.0
               // and voidRatio 0.40.
               Phi = items.GetValue("Phi", Util.Radians(30.0));
               Coh = items.GetValue("Coh", 0.0);
               Gamma = items.GetValue("Gamma", 120.0);
               voidRatio = items.GetValue("voidRatio",  0.40);
               SelectFill = items.GetValue("SelectFill", false);
               // A missing key gives lpGravel; any stored text other than lpGravel's name, even an
               // unknown one, becomes lpConcrete.
               string stype = items.GetEnumValue("LevelingPad", LevelingPdTypes.lpGravel.ToString());
               if (stype == LevelingPdTypes.lpGravel.ToString()) LevelingPad = LevelingPdTypes.lpGravel;
               else LevelingPad = LevelingPdTypes.lpConcrete;
            }
        }

        public void SaveObjectData(Serialize.cSaveItems items)
        {
            // Null items are ignored; Phi_ps and GammaSat are not saved because they are worked
            // out again from Phi and voidRatio.
            if (items != null)
            {
              items.AddValue("SoilZone", SoilZone);
              items.AddValue("Phi", Phi);
              items.AddValue("Coh", Coh);
              items.AddValue("Gamma", Gamma);
              items.AddValue("voidRatio", voidRatio);
              items.AddValue("SelectFill", SelectFill);
              items.AddEnumValue("LevelingPad", LevelingPad.ToString());
            }
        }

    }
}

/*
 * Holds earthquake loading for a design: an on/off switch, an acceleration, several horizontal and
 * vertical coefficients and a displacement, with copying and saving through Serialize.cSaveItems.
 * Only the acceleration, kv, the switch and the displacement are saved; the other coefficients
 * live in memory only.
 */
using System.Windows.Forms;
using MyUtilities;

namespace Analysis
{
    public class cSeismic
    {
        private double acceleration;
        private double kv;
        private double kh;
        private double khGlobal;
        private bool seismicOn;
        private double seismicAm;
        private double khD;
        private double khInt;
        private double displacement;
        public double Acceleration
        {
            get { return acceleration; }
            set { acceleration = value; }
        }

        public double fKv
        {
            get { return kv; }
            set { kv = value; }
        }

        public double fKh
        {
            get { return kh; }
            set { kh = value; }
        }

        public double fKh_global
        {
            get { return khGlobal; }
            set { khGlobal = value; }
        }

        public bool SeismicOn
        {
            get { return seismicOn; }
            set { seismicOn = value; }
        }

        public double SeismicAm
        {
            get { return seismicAm; }
            set { seismicAm = value; }
        }

        public double fKh_d
        {
            get { return khD; }
            set { khD = value; }
        }

        public double fKhint
        {
            get { return khInt; }
            set { khInt = value; }
        }

        public double Displacement
        {
            get { return displacement; }
            set { displacement = value; }
        }


        public cSeismic()
        {

        }

        public cSeismic(cSeismic vseismic)
        {
            // A null source leaves every field at zero and SeismicOn false; SeismicAm, fKh_d and
            // fKhint are not copied by this constructor.
            if (vseismic == null) return;
            Acceleration = vseismic.Acceleration;
            fKh = vseismic.fKh; fKh_global = vseismic.fKh_global; fKv = vseismic.fKv;
            Displacement = vseismic.Displacement; SeismicOn = vseismic.SeismicOn;
        }


        public cSeismic(Serialize.cSaveItems items)
        {
            LoadObjectData(items);
        }

        public void LoadObjectData(Serialize.cSaveItems items)
        {
            // Only the four saved fields are set, each to its default when its key is absent
            // (displacement 3.0, the rest zero or false). The unsaved coefficients keep whatever
            // the object already held, and null items change nothing.
            if (items != null)
            {
               Acceleration = items.GetValue("Acc", 0.0);
               fKv = items.GetValue("kv", 0.0);
               SeismicOn = items.GetValue("SeismicOn", false);
               Displacement = items.GetValue("Displacement", 3.0);
            }
        }

        public void SaveObjectData(Serialize.cSaveItems items)
        {
            // Null items are ignored; fKh, fKh_global, fKh_d, fKhint and SeismicAm are not
            // written, so on an object rebuilt from these items they start at zero.
            if (items != null)
            {
               items.AddValue("Acc", Acceleration);
               items.AddValue("kv", fKv);
               items.AddValue("SeismicOn", SeismicOn);
               items.AddValue("Displacement", Displacement);
            }
        }

        public void Copy(cSeismic source)
        {
            // Overwrites this existing object, including the unsaved coefficients; source is read
            // without a null check, so it must not be null.
            Acceleration = source.Acceleration;
            fKv = source.fKv; SeismicOn = source.SeismicOn;
            SeismicAm = source.SeismicAm; fKh = source.fKh; fKh_global = source.fKh_global;
            fKh_d = source.fKh_d; fKhint = source.fKhint; Displacement = source.Displacement;
        }
    }
}

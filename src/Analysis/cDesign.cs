/*
 * Holds Greek-letter character codes and an abstract base for design classes. A design is built on
 * a section and keeps that section's wall. Each derived design supplies its own geometry,
 * calculation and layout steps.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Analysis
{
    public class Greek
    {
        /// <summary>
        /// Unicode code points of lowercase Greek letters. CPhi and CPsi are the capitals. Sigma is
        /// 0x3c3 because 0x3c2 is the final-sigma form.
        /// </summary>
        public const int Alpha = 0x3b1;
        public const int Beta = 0x3b2;
        public const int Gamma = 0x3b3;
        public const int Delta = 0x3b4;
        public const int Epsilon = 0x3b5;
        public const int Zeta = 0x3b6;
        public const int Eta = 0x3b7;
        public const int Theta = 0x3b8;
        public const int Iota = 0x3b9;
        public const int Kappa = 0x3ba;
        public const int Lambda = 0x3bb;
        public const int Mu = 0x3bc;
        public const int Nu = 0x3bd;
        public const int Xi = 0x3be;
        public const int Omicron = 0x3bf;
        public const int Pi = 0x3c0;
        public const int Rho = 0x3c1;
        public const int Sigma = 0x3c3;
        public const int Tau = 0x3c4;
        public const int Upsilon = 0x3c5;
        public const int Phi = 0x3c6;
        public const int CPhi = 0x3a6;
        public const int Chi = 0x3c7;
        public const int Psi = 0x3c8;
        public const int CPsi = 0x3a8;
        public const int Omega = 0x3c9;
    }

    //This abstract class Defines the required functions for
    //derived design classes
    public abstract class cDesign
    {
        private string designname;

        /// <summary>
        /// The section constructor sets this and _thewall from the same TheWall, so both refer to
        /// one object.
        /// </summary>
        public cWallStructure _structure = null;
        public cWallStructure _thewall = null;

        public bool _Bousinesq = false;

        public cSection _Section = null;
        public cDesign()
        {
            if (_Section != null)
                _Section.DesignMethod = TDesignMethod.None;
        }


        /// <summary>
        /// TheWall is read at once, so _section must not be null here.
        /// </summary>
        public cDesign(cSection _section)
        {
            _Section = _section;
            _structure = _section.TheWall;
            _thewall = _section.TheWall;
        }
        /// <summary>
        /// CalcGeometry places the design's geometry for the given height. The second Calculate
        /// overload also works on a reinforcing list passed by reference.
        /// </summary>
        public abstract void CalcGeometry(double vht);
        public abstract bool Calculate(TCalcMode calcmode);
        public abstract bool Calculate(TCalcMode calcmode, ref List<cReinforcing> _reinforcing);
        public abstract void Layout(TCalcMode _vcalc);

        public virtual string DesignName
        {
            get
            {
                return designname;
            }
            set
            {
                designname = value;
            }
        }

    }
}

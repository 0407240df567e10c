/*
 * Plain data holders for an analysis: wall dimensions and centroids, a double-precision point, a
 * set of capacity and bearing results, and the parameters of a spiral failure surface. Each
 * property's getter and setter only read or write its own backing field, so no value is validated,
 * derived or kept in sync with another. Numeric members start at zero, PointF members at (0,0),
 * and the cSection reference at null until a caller sets them. None of these types calls another,
 * so callers fill and read them in any order they choose.
 */
using System.Drawing;

namespace Analysis
{
    #region "Structure Class Definition"
    /// <summary>
    /// Each dimension is a separate double with no unit or range check, so a negative Height or
    /// Width is stored as given.
    /// </summary>
    public class cProperties
    {
        private double h;
        public double Height
        {
            get { return h; }
            set { h = value; }
        }

        private double w;
        public double Width
        {
            get { return w; }
            set { w = value; }
        }

        private double d;
        public double Depth
        {
            get { return d; }
            set { d = value; }
        }

        private double wt;
        public double Weight
        {
            get { return wt; }
            set { wt = value;}
        }

        private double b;
        public double Batter
        {
            get { return b; }
            set { b = value; }
        }

        private double b1;
        public double Batter1
        {
            get { return b1; }
            set { b1 = value; }
        }

        private double v;
        public double VoidArea
        {
            get { return v; }
            set { v = value; }
        }

        private double sb;
        public double SetBack
        {
            get { return sb; }
            set { sb = value; }
        }

        private double a;
        public double FaceArea
        {
            get { return a; }
            set { a = value; }
        }

        /// <summary>
        /// PointF holds single-precision floats, so a centroid computed in double must be cast to
        /// float when assigned and keeps only about seven significant digits.
        /// </summary>
        private PointF cg;
        public PointF CGConcrete
        {
            get { return cg; }
            set { cg = value; }
        }

        private PointF cgg;
        public PointF CGGravel
        {
            get { return cgg; }
            set { cgg = value; }
        }
    }
    #endregion

    #region "Geometry Class Definition"
   
    /// <summary>
    /// Unlike PointF, this type keeps both coordinates as double. Because it is a class, assignment
    /// copies the reference, so two variables can share and change one point.
    /// </summary>
    public class PointD
    {
        private double x;

        public double X
        {
            get { return x; }
            set { x = value; }
        }

        private double y;

        public double Y
        {
            get { return y; }
            set { y = value; }
        }

        /// <summary>
        /// The constructor goes through the X and Y setters rather than the fields. There is no
        /// parameterless constructor, so every PointD needs both coordinates when it is created.
        /// </summary>
        public PointD(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }
    }
    #endregion

    #region "Earth Structures Class Definition"
    public class cEarthStructure
    {
        /// <summary>
        /// This starts null, so reading members of _section before a caller assigns it throws
        /// NullReferenceException.
        /// </summary>
        private cSection sec;
        public cSection _section
        {
            get { return sec; }
            set { sec = value; }
        }

        /// <summary>
        /// Despite its name, this field is only the store behind Bearing and has no link to
        /// cProperties.Batter1.
        /// </summary>
        private double Batter1;
        public double Bearing
        {
            get { return Batter1; }
            set { Batter1 = value; }
        }

        /// <summary>
        /// Bearing1 and sBearing each have their own backing field, so setting one leaves the other
        /// and Bearing unchanged.
        /// </summary>
        private double Bearing_Epthx3;
        public double Bearing1
        {
            get { return Bearing_Epthx3; }
            set { Bearing_Epthx3 = value; }
        }

        private double Bearing_Epth3;
        public double sBearing
        {
            get { return Bearing_Epth3; }
            set { Bearing_Epth3 = value; }
        }

        private double qult1;
        private double qult2;
        private double qults;
        public double Qult1
        {
            get { return qult1; }
            set { qult1 = value; }
        }
        public double Qult2
        {
            get
            {
                return qult2;
            }
            set
            {
                qult2 = value;
            }
        }

        public double Qults
        {
            get { return qults; }
            set { qults = value; }
        }

        /// <summary>
        /// QultS1b and QultsS1b differ by one letter but are separate properties with separate
        /// fields, as are QultS4 and QultsS4. Writing to the wrong one leaves the intended one at
        /// its previous value.
        /// </summary>
        private double qults1b;
        public double QultS1b
        {
            get { return qults1b; }
            set { qults1b = value; }
        }

        private double qults4;
        public double QultS4
        {
            get { return qults4; }
            set { qults4 = value; }
        }

        private double qultservice; //Ult pullout capacity in service condition
        public double QultService
        {
            get { return qultservice; }
            set { qultservice = value; }
        }

        /// <summary>
        /// These four are public fields, not properties, so they can be passed by ref and have no
        /// setter in between.
        /// </summary>
        public double qults1a;
        public double QultsS1a;
        public double Qults_Pae_S1a;
        public double Qults_Pir_S1a;
        private double qultss1b;
        public double QultsS1b
        {
            get { return qultss1b; }
            set { qultss1b = value; }
        }

        private double qultss4;
        public double QultsS4
        {
            get { return qultss4; }
            set { qultss4 = value; }
        }

        private double qultsservice; //S
        public double QultsService
        {
            get { return qultsservice; }
            set { qultsservice = value; }
        }

        private double bearingLRFD_S1a;
        public double BearingLRFD_S1a
        {
            get { return bearingLRFD_S1a; }
            set { bearingLRFD_S1a = value; }
        }

        private double bearingLRFD_S1b;
        public double BearingLRFD_S1b
        {
            get { return bearingLRFD_S1b; }
            set { bearingLRFD_S1b = value; }
        }

        private double bearingLRFD_Service;
        public double BearingLRFD_Service
        {
            get { return bearingLRFD_Service; }
            set { bearingLRFD_Service = value; }
        }

        //S
        public double sBearingLRFD_S1a;
        /// <summary>
        /// sBearingLRFD_Pae_S1a and sBearingLRFD_Pir_S1a are independent fields, and nothing here
        /// combines them into sBearingLRFD_S1a.
        /// </summary>
        public double sBearingLRFD_Pae_S1a;
        public double sBearingLRFD_Pir_S1a;
        private double sbearingLRFD_S1b;
        public double sBearingLRFD_S1b
        {
            get { return sbearingLRFD_S1b; }
            set { sbearingLRFD_S1b = value; }
        }
        private double sbearingLRFD_Service;
        public double sBearingLRFD_Service
        {
            get { return sbearingLRFD_Service; }
            set { sbearingLRFD_Service = value; }
        }

        /// <summary>
        /// TotalPullout and TotalPulloutS are stored values only and are not recomputed when the
        /// Qult members change.
        /// </summary>
        private double TotalPull;
        public double TotalPullout
        {
            get { return TotalPull; }
            set { TotalPull = value; }
        }

        private double TotalPull_Stp;
        public double TotalPulloutS
        {
            get { return TotalPull_Stp; }
            set { TotalPull_Stp = value; }
        }
    }
    #endregion

    #region "Log Spiral Class Definition"
    /// <summary>
    /// Both constructors set all eight members, so an instance is fully initialized once built. The
    /// setters stay public, so any value can still change afterward.
    /// </summary>
    public class cLgSpiralPts
    {
        private PointF pole;
        public PointF Pole
        {
            get { return pole; }
            set { pole = value; }
        }
        private double Ka_h;
        public double fKa_h
        {
            get { return Ka_h; }
            set { Ka_h = value; }
        }
        private double beta0;
        public double fBeta0
        {
            get { return beta0; }
            set { beta0 = value; }
        }
        private double beta1;
        public double fBeta1
        {
            get { return beta1; }
            set { beta1 = value; }
        }

        private double r0;
        public double fr0
        {
            get { return r0; }
            set { r0 = value; }
        }
        private double r1;
        public double fr1
        {
            get { return r1; }
            set { r1 = value; }
        }
        private PointF failureplaneenter;
        public PointF FailurePlaneEnter
        {
            get { return failureplaneenter; }
            set { failureplaneenter = value; }
        }
        private PointF failureplaneexit;
        public PointF FailurePlaneExit
        {
            get { return failureplaneexit; }
            set { failureplaneexit = value; }
        }

        /// <summary>
        /// The parameter order differs from the member order: the two failure plane points come
        /// between vbeta1 and vr0. Swapping vr0 with vr1, or the enter point with the exit point,
        /// still compiles without error.
        /// </summary>
        public cLgSpiralPts(PointF vPole, double vfka, double vbeta0, double vbeta1, PointF vfpenter, PointF vfpexit, double vr0, double vr1)
        {
            this.Pole = vPole;
            this.fKa_h = vfka;
            this.fBeta0 = vbeta0;
            this.fBeta1 = vbeta1;
            this.FailurePlaneEnter = vfpenter;
            this.FailurePlaneExit = vfpexit;
            this.fr0 = vr0;
            this.fr1 = vr1;
        }
        /*Copy constructor*/
        public cLgSpiralPts(cLgSpiralPts vPoints)
        {
            // PointF and double are value types, so the new instance shares no state with vPoints,
            // and later changes to either leave the other untouched. A null vPoints throws
            // NullReferenceException here.
            this.Pole = vPoints.Pole;
            this.fKa_h = vPoints.fKa_h;
            this.fBeta0 = vPoints.fBeta0;
            this.fBeta1 = vPoints.fBeta1;
            this.FailurePlaneEnter = vPoints.FailurePlaneEnter;
            this.FailurePlaneExit = vPoints.FailurePlaneExit;
            this.fr0 = vPoints.fr0;
            this.fr1 = vPoints.fr1;
        }
    }
    #endregion
}

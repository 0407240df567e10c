/*
 * Finds a wall's horizontal active earth pressure coefficient by trying many logarithmic spirals
 * and keeping the largest value found. SearchForPeak drives the search: it steps the spiral end
 * angles fBeta1 and fBeta0 one degree at a time, calls the design's CalcGeometry for each pair,
 * and evaluates one of two closed-form formulas chosen by DesignEqn. All formulas read and write
 * the spiral held by the wall structure rather than the instance they run on, so its fields act as
 * shared state between the search, the geometry step and the formulas. CalcPae_h turns the
 * coefficient into a force, while CalcLogSpiral and CreateLines turn the spiral into points and
 * segments.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using Vector = System.Drawing.Point;
using MyUtilities;
using Analysis;

namespace LogSpiral
{
    // lgspiral
    public class c_LogSpiral
    {
        private cSection _section = null;
        public cSection _Section
        {
            get { return this._section; }
            set { this._section = value; }
        }
        private double r0;
        public double fr0
        {
            get { return this.r0; }
            set { this.r0 = value; }
        }

        /// <summary>
        /// Radius at the fBeta1 end, read together with fr0 by both coefficient formulas; nothing
        /// here assigns it, so it must already match the current angles when a formula runs.
        /// </summary>
        private double r1;
        public double fr1
        {
            get { return this.r1; }
            set { this.r1 = value; }
        }

        private double fbeta;
        public double fBeta
        {
            get { return this.fbeta; }
            set { this.fbeta = value; }
        }

        /// <summary>
        /// Spiral angle, in radians, at the start of the trial surface; SearchForPeak resets it to
        /// zero and then steps it one degree at a time.
        /// </summary>
        private double fbeta0 = 0.0f;
        public double fBeta0
        {
            get { return this.fbeta0; }
            set { this.fbeta0 = value; }
        }

        private double fbeta1;
        public double fBeta1
        {
            get { return this.fbeta1; }
            set { this.fbeta1 = value; }
        }

        /// <summary>
        /// Spiral growth rate: the constructor sets it to the tangent of the soil friction angle,
        /// so the radius falls by a factor exp(-fPsi) per radian of turn.
        /// </summary>
        private double fpsi;
        public double fPsi
        {
            get { return this.fpsi; }
            set { this.fpsi = value; }
        }

        private double fpsim;
        public double fPsim
        {
            get { return this.fpsim; }
            set { this.fpsim = value; }
        }

        /// <summary>
        /// Scale radius of the spiral: the radius at angle b is fA * exp(-fPsi * b), as used by
        /// GetX, GetY, SetFA and CalcLogSpiral.
        /// </summary>
        private double fa;
        public double fA
        {
            get { return this.fa; }
            set { this.fa = value; }
        }

        private double fh;
        public double fH
        {
            get { return this.fh; }
            set { this.fh = value; }
        }

        private double fd;
        public double fD
        {
            get { return this.fd; }
            set { this.fd = value; }
        }

        private double fka;
        public double fKa
        {
            get { return this.fka; }
            set { this.fka = value; }
        }

        private double fka_h;
        /// <summary>
        /// Result of the last Calculate or Calculate_1 call, clamped so it is never negative;
        /// SearchForPeak compares these values and CalcPae_h multiplies by it.
        /// </summary>
        public double fKa_h
        {
            get { return this.fka_h; }
            set { this.fka_h = value; }
        }

        private double delta;
        public double fDelta
        {
            get { return this.delta; }
            set { this.delta = value; }
        }

        private double rho;
        public double frho
        {
            get { return this.rho; }
            set { this.rho = value; }
        }

        /// <summary>
        /// Rotation added to every angle in CalcLogSpiral, so it sets the direction the drawn curve
        /// starts from around the pole.
        /// </summary>
        private double fangle;
        public double fAngle
        {
            get { return this.fangle; }
            set { this.fangle = value; }
        }

        private System.Drawing.PointF polepoint = new System.Drawing.PointF();
        public System.Drawing.PointF Pole
        {
            get { return this.polepoint; }
            set { this.polepoint = value; }
        }

        /// <summary>
        /// Points of the drawn spiral, the input of CreateLines; it must be assigned before
        /// CreateLines runs.
        /// </summary>
        private List<System.Drawing.PointF> curvepoints;
        public List<System.Drawing.PointF> lgcurve
        {
            get { return this.curvepoints; }
            set { this.curvepoints = value; }
        }

        private List<cLine> bottomlines;
        public List<cLine> lgbottomlines
        { get { return this.bottomlines; } set { this.bottomlines = value; } }
        private List<cLine> toplines;
        public List<cLine> lgtoplines
        { get { return this.toplines; } set { this.toplines = value; } }
        /// <summary>
        /// Wall whose spiral, geometry, soil and seismic data every calculation reads; it stays
        /// null with the parameterless constructor, and the formulas then fail when they run.
        /// </summary>
        private cWallStructure _structure = null;

        public c_LogSpiral()
        { }
        /// <summary>
        /// Links the spiral to the wall; Math.Tan works in radians, so InternalSoil.Phi is taken in
        /// radians here and in SearchForPeak.
        /// </summary>
        public c_LogSpiral(cWallStructure vwall)
        {
            _structure = vwall;
            this.fBeta0 = 0.0f;

            this.fBeta1 = 0.0f;
            this.fPsi = Math.Tan((double)vwall.InternalSoil.Phi);
        }
        ~c_LogSpiral()
        { }

        /// <summary>
        /// Evaluated at fBeta1 and at fBeta0 and subtracted by both coefficient formulas, so it
        /// acts as a closed-form antiderivative over the spiral angle; it reads fPsi, fA and fBeta1
        /// through _structure.lgspiral, not from this instance, and its leading factor 12(9fPsi²+1)
        /// is never zero.
        /// </summary>
        private double fIntegral_1(double vfBeta)
        {
            double fValue = (1.0f / (12 * (9 * Math.Pow(_structure.lgspiral.fPsi, 2.0f) + 1))) *
                                    Math.Pow(_structure.lgspiral.fA, 3.0f) * Math.Exp(-_structure.lgspiral.fPsi * (_structure.lgspiral.fBeta1 + 3 * vfBeta))*
                                    (-6 * (9 * Math.Pow(_structure.lgspiral.fPsi, 2) + 1) * Math.Cos(_structure.lgspiral.fBeta1) * Math.Exp(_structure.lgspiral.fPsi * vfBeta) * Math.Pow(Math.Sin(vfBeta), 2)
                                    - Math.Exp(_structure.lgspiral.fBeta1 * _structure.lgspiral.fPsi)*
                                    ((3 - 9 * Math.Pow(_structure.lgspiral.fPsi, 2)) * Math.Cos(vfBeta) +
                                    (9 * Math.Pow(_structure.lgspiral.fPsi, 2) + 1) * Math.Cos(3 * vfBeta) +
                                    ((12 * _structure.lgspiral.fPsi) * Math.Sin(vfBeta))));
             return fValue;
        }

        /// <summary>
        /// Reads fA, fPsi and fBeta from _structure.lgspiral, so Calculate_1 must store fBeta =
        /// fBeta1 - fBeta0 before calling it; fPsi equal to zero divides by zero.
        /// </summary>
        private double fIntegral_2(double vfBeta)
        {
            double fValue = -((Math.Pow(_structure.lgspiral.fA, 2.0f) * (Math.Sin(2 * _structure.lgspiral.fBeta) * _structure.lgspiral.fPsi - 1.0f) * Math.Exp(-2 * _structure.lgspiral.fPsi * _structure.lgspiral.fBeta)) / (4.0f * _structure.lgspiral.fPsi));
            return fValue;
        }

        private double fIntegral_3(double vfBeta)
        {
            double fValue = -((Math.Pow(_structure.lgspiral.fA, 2.0f) * (Math.Sin(2 * _structure.lgspiral.fBeta) * _structure.lgspiral.fPsi + 1.0f) * Math.Exp(-2 * _structure.lgspiral.fPsi * _structure.lgspiral.fBeta)) / (4.0f * _structure.lgspiral.fPsi));
            return fValue;
        }

        /// <summary>
        /// Seismic counterpart of fIntegral_1 scaled by fKh; the denominator holds (fKv - 1), so a
        /// vertical coefficient of exactly 1 divides by zero.
        /// </summary>
        private double fIntegral_4(double vfBeta)
        {
            double fValue = -((Math.Pow(_structure.lgspiral.fA, 3.0f) * _structure.Seismic.fKh * (9 * Math.Sin(3 * vfBeta) * Math.Pow(_structure.lgspiral.fPsi, 2.0f) * Math.Exp(2 * _structure.lgspiral.fPsi * _structure.lgspiral.fBeta1) 
                                + 9 * Math.Sin(vfBeta) * Math.Pow(_structure.lgspiral.fPsi, 2.0f) * Math.Exp(2 * _structure.lgspiral.fPsi * _structure.lgspiral.fBeta1) 
                                - 24 * Math.Cos(vfBeta) * _structure.lgspiral.fPsi * Math.Exp(2 * _structure.lgspiral.fPsi * _structure.lgspiral.fBeta1) + Math.Sin(3 * vfBeta) * Math.Exp(2 * _structure.lgspiral.fPsi * _structure.lgspiral.fBeta1) 
                                + 9 * Math.Sin(vfBeta) * Math.Exp(2 * _structure.lgspiral.fPsi * _structure.lgspiral.fBeta1) 
                                - 108 * Math.Sin(vfBeta) * Math.Pow(Math.Cos(_structure.lgspiral.fBeta1), 2.0f) * Math.Pow(_structure.lgspiral.fPsi, 2.0f) * Math.Exp(2 * _structure.lgspiral.fPsi * vfBeta) - 12 * Math.Sin(vfBeta) * Math.Pow(Math.Cos(_structure.lgspiral.fBeta1), 2.0f) * Math.Exp(2 * _structure.lgspiral.fPsi * vfBeta)) 
                                * Math.Exp(-2 * _structure.lgspiral.fPsi * _structure.lgspiral.fBeta1 - 3 * _structure.lgspiral.fPsi * vfBeta)) 
                                / (24 * (_structure.Seismic.fKv - 1) * (9 * Math.Pow(_structure.lgspiral.fPsi, 2.0f) + 1)));

            return fValue;
        }

        /// <summary>
        /// Point on the spiral at angle fBeta measured from straight below the pole, using this
        /// instance's fields: X grows with the sine of the angle and Y drops by the cosine.
        /// </summary>
        private double GetX()
        {
            return Pole.X + fA * Math.Exp(-fPsi * fBeta) * Math.Sin(fBeta);
        }
        private double GetY()
        {
            return Pole.Y - fA * Math.Exp(-fPsi * fBeta) * Math.Cos(fBeta);
        }

        /// <summary>
        /// Chooses fA so the spiral spans the height vHt between its two ends: with zero batter and
        /// slope the denominator reduces to e^(-fPsi·b0)·cos b0 − e^(-fPsi·b1)·cos b1, so the
        /// vertical drop between the ends equals vHt. Example: fPsi 0.577, b0 0, b1 0.5 rad gives 1
        /// − 0.749·0.878 = 0.343, so fA ≈ 2.92·vHt. Equal b0 and b1 make the denominator zero.
        /// </summary>
        public void SetFA(double vHt)
        {
            _structure.lgspiral.fA = vHt * (1.0f - Math.Tan((double)_structure.Geometry.Batter) * Math.Tan((double)_structure.Geometry.SlopeAngle)) /
            ((Math.Exp(-_structure.lgspiral.fPsi * _structure.lgspiral.fBeta0) * (Math.Cos(_structure.lgspiral.fBeta0) + Math.Sin(_structure.lgspiral.fBeta0) * Math.Tan((double)_structure.Geometry.SlopeAngle))) -
            (Math.Exp(-_structure.lgspiral.fPsi * _structure.lgspiral.fBeta1) * (Math.Cos(_structure.lgspiral.fBeta1) + Math.Sin(_structure.lgspiral.fBeta1) * Math.Tan((double)_structure.Geometry.SlopeAngle))));
        }

        /// <summary>
        /// Dimensionless coefficient for DesignEqn 0: spiral soil terms from fIntegral_1 minus the
        /// batter wedge terms, scaled by 1/fH² and divided by the moment arm of the wall reaction.
        /// It uses fA, fr0 and fr1 as they stand and never calls SetFA; fH equal to zero divides by
        /// zero.
        /// </summary>
        public void Calculate()
        {
            // Stored first because the fIntegral helpers read fBeta from the shared spiral.
            _structure.lgspiral.fBeta = _structure.lgspiral.fBeta1 - _structure.lgspiral.fBeta0;
            double fBeta_0 = _structure.lgspiral.fBeta0;
            double fBeta_1 = _structure.lgspiral.fBeta1;
            double fBeta = _structure.lgspiral.fBeta;
            double fH = _structure.lgspiral.fH;
            double fBatter = _structure.Geometry.Batter;
            double fKh = _structure.Seismic.fKh;
            double fKv = _structure.Seismic.fKv;
            double fzc = _structure.Geometry.fZc;
            double fdelta = _structure.lgspiral.fDelta;
            double fBigD = _structure.lgspiral.fD;
            double fro0 = _structure.lgspiral.fr0;
            double fro1 = _structure.lgspiral.fr1;
            _structure.lgspiral.fPsim = _structure.lgspiral.fPsi;//定义新变量，存储psi,fPsi与PHI第二组LGS公式一致
            double fEndA = _structure.lgspiral.fA * Math.Exp(-_structure.lgspiral.fPsim * _structure.lgspiral.fBeta0);//滑面起始点极距
            //将常规的计算过程使用一个式子写出
            _structure.lgspiral.fKa_h =
                                    (
                                    (2.0f / Math.Pow(fH, 2.0f) * (fIntegral_1(fBeta_1) - fIntegral_1(fBeta_0)) -
                                    Math.Tan(fBatter) * (fH / 3.0f * Math.Tan(fBatter) + fro0 * Math.Sin(fBeta_0)) -
                                    2.0f / fH * Math.Tan(fBatter) * (fro0 * Math.Cos(fBeta_0) - fro1 * Math.Cos(fBeta_1) - fH) *
                                    (fro0 * Math.Sin(fBeta_0) + fH / 2 * Math.Tan(fBatter)) -
                                    1.0f / Math.Pow(fH, 2.0f) * ((fro1 * Math.Sin(fBeta_1) - fro0 * Math.Sin(fBeta_0) - fH * Math.Tan(fBatter)) *
                                    (fro0 * Math.Cos(fBeta_0) - fro1 * Math.Cos(fBeta_1) - fH)) *
                                    (fro0 * Math.Sin(fBeta_0) + fH * Math.Tan(fBatter) + 1.0 / 3.0 *
                                    (fro1 * Math.Sin(fBeta_1) - fro0 * Math.Sin(fBeta_0) - fH * Math.Tan(fBatter)))) /
                                    (fro0 * Math.Cos(fBeta_0) - fBigD + Math.Tan(fdelta) *
                                    (fro0 * Math.Sin(fBeta_0) + fBigD * Math.Tan(fBatter))));

            // A negative result means no active push on this surface, so it is clamped to zero;
            // the search loop relies on zero to stop.
            if (_structure.lgspiral.fKa_h < 0.0f) _structure.lgspiral.fKa_h = 0.0f;
        }

        public void Calculate_1()
        {
            //For shallow slope angle
            _structure.lgspiral.fBeta = _structure.lgspiral.fBeta1 - _structure.lgspiral.fBeta0;
            double fBeta_0 = _structure.lgspiral.fBeta0;
            double fBeta_1 = _structure.lgspiral.fBeta1;
            double fBeta = _structure.lgspiral.fBeta;
            double fH = _structure.lgspiral.fH;
            double fBatter = _structure.Geometry.Batter;
            double fKh = _structure.Seismic.fKh;
            double fKv = _structure.Seismic.fKv;
            double fzc = _structure.Geometry.fZc;
            double fdelta = _structure.lgspiral.fDelta;
            double fBigD = _structure.lgspiral.fD;
            // Must run before the formula, since every fIntegral helper reads fA; it uses Htp
            // rather than Ht, and it leaves fr0 and fr1 as they were.
            _structure.lgspiral.SetFA(_structure.Geometry.Htp);
            double fro0 = _structure.lgspiral.fr0;
            double fro1 = _structure.lgspiral.fr1;
            // Unscaled coefficient for any other DesignEqn: soil terms, the product of the
            // fIntegral_2 and fIntegral_3 differences, a surcharge term q/(Ht·Gamma)/(1−fKv) plus
            // fZc, and seismic terms weighted by fKh/(1−fKv), all divided by the reaction arm; fKv
            // equal to 1 divides by zero.
            _structure.lgspiral.fKa_h =
                                    (fIntegral_1(fBeta_1) - fIntegral_1(fBeta_0) -
                                    0.5f * Math.Pow(fH, 2.0f) * Math.Tan(fBatter) * (1.0 / 3.0 * fH * Math.Tan(fBatter) + fro0 * Math.Sin(fBeta_0)) -
                                    fH * Math.Tan(fBatter) * (fro0 * Math.Cos(fBeta_0) - fro1 * Math.Cos(fBeta_1) - fH) *
                                    (fro0 * Math.Sin(fBeta_0) + 1.0f / 2.0f * fH * Math.Tan(fBatter)) -
                                    1.0f / 2.0f * (fro1 * Math.Sin(fBeta_1) - fro0 * Math.Sin(fBeta_0) - fH * Math.Tan(fBatter)) *
                                    (fro0 * Math.Cos(fBeta_0) - fro1 * Math.Cos(fBeta_1) - fH) *
                                    (fro0 * Math.Sin(fBeta_0) + fH * Math.Tan(fBatter) + 1.0 / 3.0 *
                                    (fro1 * Math.Sin(fBeta_1) - fro0 * Math.Sin(fBeta_0) - fH * Math.Tan(fBatter))) +
                                    (_structure.lgspiral.fIntegral_2(fBeta_1) - _structure.lgspiral.fIntegral_2(fBeta_0)) *
                                    (_structure.lgspiral.fIntegral_3(fBeta_1) - _structure.lgspiral.fIntegral_3(fBeta_0)) +
                                    (1.0f / 2.0f) * ((_structure.Geometry.fq / (_structure.Geometry.Ht * _structure.InternalSoil.Gamma) / (1.0f - fKv)) + fzc) * (Math.Pow(fro1 * Math.Sin(fBeta_1), 2.0f) - Math.Pow(fro0 * Math.Sin(fBeta_0) + fH * Math.Tan(fBatter), 2.0f)) +
                                    (fIntegral_4(fBeta_1) - fIntegral_4(fBeta_0)) - 0.5f * (fKh / (1.0f - fKv)) * Math.Pow(fH, 2.0f) * Math.Tan(fBatter) * (fro0 * Math.Cos(fBeta_0) - (2.0 / 3.0) * fH) -
                                    (fKh / (1.0f - fKv)) * fH * Math.Tan(fBatter) * (fro0 * Math.Cos(fBeta_0) - fro1 * Math.Cos(fBeta_1) - fH) * (fro1 * Math.Cos(fBeta_1) + 0.5f * (fro0 * Math.Cos(fBeta_0) - fro1 * Math.Cos(fBeta_1) - fH)) -
                                    (1.0f / 2.0f) * (fKh / (1.0f - fKv)) * (fro0 * Math.Cos(fBeta_0) - fro1 * Math.Cos(fBeta_1) - fH) * (fro1 * Math.Sin(fBeta_1) - fro0 * Math.Sin(fBeta_0) - fH * Math.Tan(fBatter)) * (fro1 * Math.Cos(fBeta_1) + (1.0 / 3.0) * (fro0 * Math.Cos(fBeta_0) - fro1 * Math.Cos(fBeta_1) - fH)) +
                                    (1.0f / 2.0f) * fzc * Math.Tan(fBatter) * (1.0f - fH) * (fro0 * Math.Sin(fBeta_0) + Math.Tan(fBatter) - (1.0 / 3.0) * Math.Tan(fBatter) * (1.0f - fH)) +
                                    (1.0f / 2.0f) * (fKh / (1.0f - fKv)) * fzc * (fro1 * Math.Sin(fBeta_0) - fro1 * Math.Sin(fBeta_1) - Math.Tan(fBatter)) * (fro0 * Math.Cos(fBeta_0) + fro1 * Math.Cos(fBeta_1) - 1.0f) +
                                    (1.0f / 2.0f) * (fKh / (1.0f - fKv)) * Math.Tan(fBatter) * Math.Pow(1.0f - fH, 2.0f) * (fro0 * Math.Cos(fBeta_0) - (2.0 / 3.0) * fH - (1.0 / 3.0)) -
                                    (1.0f / 2.0f) * (fKh / (1.0f - fKv)) * Math.Tan(fBatter) * (1.0f - fH) * (1.0f - fzc - fH) * (fro0 * Math.Cos(fBeta_0) - (2.0 / 3.0) * fH - (1.0 / 3.0) * (1.0f - fzc))) /
                                    ((1.0f / 2.0f) * ((fro0 * Math.Cos(fBeta_0) - fBigD) +
                                    Math.Tan(fdelta) * (fro0 * Math.Sin(fBeta_0) + fBigD * Math.Tan(fBatter))));
            // Same clamp as Calculate, so a negative value reads as zero pressure.
            if (_structure.lgspiral.fKa_h < 0.0f) _structure.lgspiral.fKa_h = 0.0f;
        }
        // 根据vspiral计算pole处的曲线坐标点
        public List<System.Drawing.PointF> CalcLogSpiral(c_LogSpiral vspiral)
        {
            //滑面倾斜角
            double frho = Math.Atan((double)((_structure.GeoPts.FailurePlaneEnter.Y -
                                        _structure.GeoPts.FailurePlaneExit.Y) /
                                        (_structure.GeoPts.FailurePlaneEnter.X -
                                        _structure.GeoPts.FailurePlaneExit.X)));
            // The inclination is stored on the shared spiral; the points themselves use only the
            // pole, fA, fPsi, fAngle and the start angle.
            _structure.lgspiral.frho = frho;
            List<System.Drawing.PointF> lgPts = new List<System.Drawing.PointF>();
            // One point per whole degree of the span fBeta1 − fBeta0; Convert.ToInt32 rounds to
            // the nearest integer, so a span of 0.5 rad (28.65°) yields i = 0..29 and 30 points. A
            // negative span yields no points.
            for (int i = Convert.ToInt32(Util.Degrees(0)); i <= Convert.ToInt32(Util.Degrees(_structure.lgspiral.fBeta1 - _structure.lgspiral.fBeta0)); i++)
            {
                //计算螺线方程
                double fr = vspiral.fA * Math.Exp(-_structure.lgspiral.fPsi *
                        (vspiral.fBeta0 + Util.Radians(i)));
                // Radius comes from vspiral's fA but the shared fPsi; the angle is rotated by
                // fAngle and laid out with cosine on X and sine on Y around vspiral's pole.
                System.Drawing.PointF lgP = new System.Drawing.PointF((float)
                                        (vspiral.Pole.X + fr * Math.Cos(_structure.lgspiral.fAngle + vspiral.fBeta0 +
                                        Util.Radians(i))), (float)(vspiral.Pole.Y + fr *
                                        Math.Sin(_structure.lgspiral.fAngle + vspiral.fBeta0 +
                                        Util.Radians(i))));
                lgPts.Add(lgP);
            }
            return lgPts;
        }
        // 创建直线
        public void CreateLines()
        {
            // Rebuilt on every call; walking from the last point back to the first gives Count − 1
            // segments ordered from the spiral's far end, each tagged with the index of its upper
            // point, and a curve of one point or none gives an empty list.
            lgbottomlines = new List<cLine>();
            for (int i = lgcurve.Count - 1; i > 0; i--)
            {
                System.Drawing.PointF p1 = lgcurve[i];
                System.Drawing.PointF p2 = lgcurve[i - 1];
                cLine line = new cLine(i, p1, p2, 0, true);
                lgbottomlines.Add(new cLine(i, p1, p2, 0, true));
            }
        }
        /// <summary>
        /// Searches trial spirals for the largest coefficient. Each pass lowers fBeta1 by one
        /// degree, then steps fBeta0 from zero in the direction vdir gives until the coefficient
        /// drops to zero, the gap to fBeta1 falls under five degrees, or the pole reaches the
        /// failure plane entry X. The best point of each pass goes to PrimaryPts; passes repeat
        /// while they beat the best so far, and the outer loop allows five such runs. The shared
        /// spiral is left at the last trial, not the peak, and the method always returns true.
        /// </summary>
        public bool SearchForPeak(cWallDesign vDesign, bool vdir)
        {
            _structure.PrimaryPts = new List<cLgSpiralPts>();
            bool vdirection = vdir;
            // Start angle pi/4 − Phi/2 plus five degrees; for Phi of 30° this is 45 − 15 + 5 =
            // 35°.
            _structure.lgspiral.fBeta1 = (0.5f * Math.PI - (Math.PI / 4.0 + _structure.InternalSoil.Phi / 2.0f) + Util.Radians(5.0F));
            _structure.lgspiral.fBeta0 = 0.0f;
            vDesign.CalcGeometry(_structure.Geometry.Ht);
            if (_structure.DesignEqn == 0)
                _structure.lgspiral.Calculate();
            else
                _structure.lgspiral.Calculate_1();

            double fPKa_max = 0.0f;
            double fpk0 = 0;
            c_LogSpiral vspiral = _structure.lgspiral;
            int j = 0;
            // Raised one degree because each pass lowers fBeta1 first, so the first pass works at
            // the start angle itself.
            _structure.lgspiral.fBeta1=_structure.lgspiral.fBeta1+Util.Radians(1f);
            do
            {
                do
                {
                    _structure.lgspiral.fBeta0 = 0f;
                    //只保留fa小的情况，在铅锤线左侧可到达的范围内搜索最合适的解
                    _structure.SecondaryPts = new List<cLgSpiralPts>();
                    // Records the previous pass's peak before the next pass overwrites fpk0.
                    if (fpk0 > fPKa_max)
                    {
                        fPKa_max = fpk0;
                    }
                    _structure.lgspiral.fBeta1 = _structure.lgspiral.fBeta1 - Util.Radians(1f);

                    do
                    {
                        // Reset each step, so the loop condition below really tests whether the
                        // new coefficient is above zero.
                        fpk0 = 0;
                    if (vdirection)
                    {
                        _structure.lgspiral.fBeta0 = _structure.lgspiral.fBeta0 + Util.Radians(1f);
                    }
                    else
                    {
                        _structure.lgspiral.fBeta0 = _structure.lgspiral.fBeta0 - Util.Radians(1f);
                    }
                    //搜索前的初始条件限定，范围不能过小，否则找不到滑动面的解，设置fbeta1与fbeta0的下限差值为5度，该值完全是estimated by the author for saving the runing time
                    if (_structure.lgspiral.fBeta0 >= _structure.lgspiral.fBeta1 - Util.Radians(5.0f))
                    {
                        break;
                    }
                    //避免Pole越过了铅锤线，实际上根本达不到，这是由于第一步：确定fbeta1与FB的范围不匹配
                    vDesign.CalcGeometry(_structure.Geometry.Ht);

                    // A pole at or beyond the entry point's X ends this pass before any
                    // coefficient is computed for it.
                    if (_structure.lgspiral.Pole.X >= _structure.GeoPts.FailurePlaneEnter.X)
                    {
                        break;
                    }
                    if (_structure.DesignEqn == 0)
                        _structure.lgspiral.Calculate();
                    else
                        _structure.lgspiral.Calculate_1();
                    if (_structure.lgspiral.fKa_h <= 0.0f)
                    {
                        _structure.lgspiral.fKa_h = 0.0f;
                    }

                    // Each accepted trial is stored with its pole, angles, failure plane ends and
                    // radii, so the chosen peak can be rebuilt later without repeating the search.
                    _structure.SecondaryPts.Add(new cLgSpiralPts(_structure.lgspiral.Pole, _structure.lgspiral.fKa_h, _structure.lgspiral.fBeta0, _structure.lgspiral.fBeta1, _structure.GeoPts.FailurePlaneEnter, _structure.GeoPts.FailurePlaneExit, _structure.lgspiral.fr0, _structure.lgspiral.fr1));
                   }
                    while (_structure.lgspiral.fKa_h > fpk0);
                    int i, k;
                    //获得辅助滑动面峰值+极值点记录
                    if (_structure.SecondaryPts.Count > 0)
                    {
                        //由于网格划分划分，处理过程只是在理论近似，存在一些误差和扰动，并不能非常准确的捕获第一附加滑动面
                        //only record critical logsprial sliding surface, if not record, there will be local peak located at boundary limit
                        fpk0 = -1.0f;
                        // Starting fpk0 at −1 makes the first point win even when every
                        // coefficient is zero; ties keep the earliest trial.
                        k = 0;
                        for (i = 0; i <= _structure.SecondaryPts.Count - 1; i++)
                        {
                            if (_structure.SecondaryPts[i].fKa_h > fpk0)
                            {
                                fpk0 = _structure.SecondaryPts[i].fKa_h;
                                k = i;
                            }
                        }
                        // A copy is stored, so the next pass replacing SecondaryPts does not
                        // disturb it.
                        _structure.PrimaryPts.Add(new cLgSpiralPts(_structure.SecondaryPts[k]));
                    }
                } while (fpk0 > fPKa_max);
                // Each extra outer run lowers fBeta1 again at least once, so up to five
                // non-improving passes are tried before the search ends.
                j = j + 1;
            } while (j < 5);
            return true;
        }
        //计算非rankine土压力
        public double CalcPae_h()
        {
            // Force from the coefficient: 0.5·Gamma·Ht²·(1−fKv)·fKa_h, plus fq·fKa_h·Ht for
            // DesignEqn 0 only, since Calculate_1 already folds the surcharge into fKa_h. Example:
            // Gamma 18, Ht 5, fKv 0, fKa_h 0.3 gives 67.5; with fq 10 and DesignEqn 0 it adds 15
            // for 82.5.
            double fPae_h = 0.0f;
            if (_structure.DesignEqn == 0)
                fPae_h = 0.5f * _structure.InternalSoil.Gamma * Math.Pow(_structure.Geometry.Ht, 2.0f) * (1.0f - _structure.Seismic.fKv) * _structure.lgspiral.fKa_h + (_structure.Geometry.fq) * _structure.lgspiral.fKa_h * _structure.Geometry.Ht;
            else
                fPae_h = 0.5f * _structure.InternalSoil.Gamma * Math.Pow(_structure.Geometry.Ht, 2.0f) * (1.0f - _structure.Seismic.fKv) * _structure.lgspiral.fKa_h;

            return fPae_h;
        }
    }
}

using System;

namespace Analysis
{
    /// <summary>
    /// Lateral pressure of the live-load strip surcharge on a vertical plane, by the elastic
    /// (Boussinesq) solution for a strip load on a half-space. Ph is the horizontal stress at depth H
    /// below the top of grade, Horiz the force on the plane from grade down to H, and Mom that force's
    /// moment about the level of H. A rigid (unyielding) wall takes twice the flexible values.
    /// </summary>
    public class cBousinesq
    {
        public double H, Ph, Horiz, Mom;
        public bool Rigid, External;
        private cSection _section;

        public cBousinesq(cSection vsection, cWallStructure vwall, double ht) : this(vsection, vwall, ht, false) { }

        /// <param name="external">true: the plane is the back of the reinforced zone, not the back of the wall</param>
        public cBousinesq(cSection vsection, cWallStructure vwall, double ht, bool external)
        {
            _section = vsection;
            External = external;
            Calculate(vwall, ht);
        }

        public void Calculate(cWallStructure vwall, double ht)
        {
            H = ht;
            Rigid = _section != null && _section.BousRigid;
            double m = Rigid ? 2 : 1;
            Ph = Horiz = Mom = 0;
            if (ht <= 0) return;

            double q = vwall.Geometry.LiveLoad;
            double b = vwall.Geometry.LiveWidth;
            if (q <= 0 || b <= 0) return;
            double xr = External ? vwall.GeoPts.CalcReinEndTop.X : vwall.GeoPts.GradeTop.X;
            double a = vwall.GeoPts.GradeTop.X + vwall.Geometry.LiveOffset - xr;
            if (a < 0)
            {
                b = b + a;
                a = 0;
            }
            if (b <= 0) return;
            double d = Math.Max(0, vwall.GeoPts.LLOffset.Y - vwall.GeoPts.GradeTop.Y);
            double z1 = d, z2 = ht + d;

            Ph = m * q / Math.PI * (F0(a + b, z2) - F0(a, z2));
            double p = m * q / Math.PI * (F1(a + b, z2) - F1(a, z2) - F1(a + b, z1) + F1(a, z1));
            double zm = m * q / Math.PI * (F2(a + b, z2) - F2(a, z2) - F2(a + b, z1) + F2(a, z1));
            Horiz = p;
            Mom = z2 * p - zm;
        }

        // stress at depth z from a load edge at distance x: f(θ) = θ − ½ sin 2θ, θ from the vertical
        private static double F0(double x, double z)
        {
            double t = Math.Atan2(x, z);
            return t - 0.5 * Math.Sin(2 * t);
        }

        // antiderivative over depth of the stress
        private static double F1(double x, double z)
        {
            return z * Math.Atan2(x, z);
        }

        // antiderivative over depth of depth times the stress
        private static double F2(double x, double z)
        {
            return 0.5 * z * z * Math.Atan2(x, z) - 0.5 * x * z + 0.5 * x * x * Math.Atan2(z, x);
        }
    }
}

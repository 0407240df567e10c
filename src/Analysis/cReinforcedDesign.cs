using System;
using System.Collections.Generic;
using System.Drawing;
using MyUtilities;

namespace Analysis
{
    /// <summary>
    /// Design of a geogrid-reinforced segmental wall (NCMA, allowable stress), the base of NCMA09 and
    /// AASHTO96. Calculate runs the steps below; the subclasses override most of them and pass the
    /// rest back here. Elevations are measured up from the base of the wall, x from the toe, and
    /// Reinforcing is ordered from the top layer down. GlobalVar.Results.FreinLength is the length of
    /// the reinforced mass at the base.
    /// </summary>
    public class cReinforcedDesign : cGravityDesign
    {
        /// <summary>
        /// The layer TensionOk, TensionSOk, GetConnection and TestLayer act on.
        /// </summary>
        protected int _layer;

        public cReinforcedDesign(cSection vsection)
            : base(vsection)
        { }

        #region design sequence
        /// <summary>
        /// cmNewCalc lays the grids out from the minimum length and lengthens and strengthens them
        /// until every check passes; cmReCalc keeps the given layout and only computes the factors.
        /// Returns true when external and internal stability meet the required factors.
        /// </summary>
        public override bool Calculate(TCalcMode calcmode, ref List<cReinforcing> _reinforcing)
        {
            GlobalVar.Gravity = false;
            _structure.CalcMode = calcmode;
            if (_reinforcing != null) _structure.Reinforcing = _reinforcing;
            if (GlobalVar.Preferences.ManualReCalc) return true;
            if (_structure.Geometry.Increment <= 0 || _structure.WallBlocks.Count < 2) return false;
            if (_structure.SoilBlocks.Count != _structure.WallBlocks.Count) Proc.AddSoilBlocks(_structure);
            CalcInitialize();

            bool newcalc = calcmode == TCalcMode.cmNewCalc;
            double ht = _structure.Geometry.Ht, inc = _structure.Geometry.Increment;
            List<cReinforcing> rein = _structure.Reinforcing;
            if (newcalc)
            {
                GlobalVar.Results.FreinLength = RoundUp(Math.Max(_structure.Geometry.MinLen, _structure.Geometry.MinLH / 100 * ht), inc);
                SetGridLayout();
            }
            if (rein.Count == 0) return false;
            foreach (cReinforcing r in rein) PrepareLayer(r);
            GlobalVar.Results.FreinLength = rein[rein.Count - 1].Lngth;

            bool ext = false, strength = false;
            for (int pass = 0; pass < 4; pass++)
            {
                double[] before = Lengths();
                string grids = Grids();
                SetVerticalSection();
                // external stability of the reinforced mass
                if (newcalc)
                {
                    SetSlidingLength();
                    SetOverturningLength();
                }
                ext = CheckExternal();
                while (newcalc && !ext && GlobalVar.Results.FreinLength <= 4 * ht)
                {
                    LengthenReinforcing(inc);
                    ext = CheckExternal();
                }
                // tension and connection; a failing layer takes the next stronger grid
                strength = CalcLayerForces();
                // pullout past the failure plane, with the seismic forces when on
                CalcReactions(0, GlobalVar.Results.FreinLength);
                CalcPullout();
                if (_structure.Seismic.SeismicOn)
                {
                    CalcSeismicTension();
                    CalcReactions(0, GlobalVar.Results.FreinLength);
                    CalcPullout();
                    strength = CalcLayerForces();
                }
                for (int n = 0; newcalc && n < 100; n++)
                {
                    bool grew = false;
                    foreach (cReinforcing r in rein)
                        if (!PulloutOk(r) && r.Lngth < 4 * ht)
                        {
                            r.Lngth += inc;
                            grew = true;
                        }
                    if (!grew) break;
                    CalcPullout();
                }
                CalcSlidingRein();
                GlobalVar.Results.FreinLength = rein[rein.Count - 1].Lngth;
                if (!newcalc) break;
                if (GlobalVar.Preferences.MakeGridsEqualLength)
                {
                    double max = 0;
                    foreach (cReinforcing r in rein) max = Math.Max(max, r.Lngth);
                    foreach (cReinforcing r in rein) r.Lngth = max;
                    GlobalVar.Results.FreinLength = max;
                }
                double[] after = Lengths();
                bool same = before.Length == after.Length && grids == Grids();
                for (int k = 0; same && k < after.Length; k++) same = Math.Abs(before[k] - after[k]) < 1e-9;
                if (same) break;
            }

            // report each layer, then leave the full-height analysis of the final wall
            bool layers = true;
            foreach (cReinforcing r in rein)
            {
                r.OFoS.Uncert = r.LTDS / r.Tension;
                r.OFoS.Pullout = r.Pullout / r.Tension;
                r.OFoS.ConnPeak = r.Conn * _structure.IFoS.ConnPeak / r.Tension;
                layers &= PulloutOk(r) && r.OFoS.SlidingRein >= _structure.IFoS.Sliding;
                if (_structure.Seismic.SeismicOn && r.TSTension > 0)
                {
                    r.SeisOFoS.Uncert = Tshort(r) / r.TSTension;
                    r.SeisOFoS.Pullout = r.SPullout / r.TSTension;
                    r.SeisOFoS.ConnPeak = r.SConn * _structure.seisIFoS.ConnPeak / r.TSTension;
                    layers &= r.SeisOFoS.Pullout >= _structure.seisIFoS.Pullout && r.SeisOFoS.SlidingRein >= 1;
                }
            }
            _structure.OFoS.Pullout = 1000;
            foreach (cReinforcing r in rein) _structure.OFoS.Pullout = Math.Min(_structure.OFoS.Pullout, r.OFoS.Pullout);
            ext = CheckExternal();
            _reinforcing = _structure.Reinforcing;
            return ext && strength && layers;
        }

        /// <summary>
        /// External checks of the reinforced mass at full height with length FreinLength.
        /// </summary>
        private bool CheckExternal()
        {
            ExternalForces();
            bool overturning = CalcOverturning();
            bool sliding = CalcSliding();
            bool eccentricity = CalcEccentricity();
            bool bearing = CalcBearing();
            return overturning && sliding && eccentricity && bearing;
        }

        /// <summary>
        /// Forces and moments on the reinforced mass at full height with length FreinLength.
        /// </summary>
        private void ExternalForces()
        {
            CalcReactions(0, GlobalVar.Results.FreinLength);
            CalcLengths();
            CalcMoments();
            SumForces();
            SumMoments();
        }

        /// <summary>
        /// Tension, normal load and connection strength of every layer; in cmNewCalc a layer that
        /// fails takes the next stronger grid while there is one. True when every layer passes.
        /// </summary>
        private bool CalcLayerForces()
        {
            List<cReinforcing> rein = _structure.Reinforcing;
            CalcReactions(0, GlobalVar.Results.FreinLength);
            CalcTensionBousinesq();
            bool ok = true;
            for (int k = 0; k < rein.Count; k++)
            {
                _layer = k;
                CalcLayerTension(rein[k]);
                bool pass = TestLayer();
                while (!pass && _structure.CalcMode == TCalcMode.cmNewCalc)
                {
                    cReinforcing next = GetNextGrid(rein[k]);
                    if (next == null) break;
                    next.STension = rein[k].STension;
                    rein[k] = next;
                    CalcLayerTension(next);
                    pass = TestLayer();
                }
                ok &= pass;
            }
            return ok;
        }

        /// <summary>
        /// Tension of layer r over its tributary height, with its normal load and connection.
        /// NCMA takes the pressure at the middle of the tributary height, AASHTO at the layer.
        /// </summary>
        private void CalcLayerTension(cReinforcing r)
        {
            double y = _Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed ? r.VertCenter : r.Origin.Y;
            double f = r.VertSection / r.PercentCoverage;
            r.Tension2 = 0;
            CalcGridPressure(y, true, r);
            r.Tension1 = r.Tension * f;
            r.Tension2 = 0;
            CalcGridPressure(y, false, r);
            r.Tension *= f; r.Tension2 *= f;
            r.Tension_Pa *= f; r.Tension_Paw1 *= f; r.Tension_Paw2 *= f; r.Tension_Paw3 *= f;
            r.Tension_Pasll *= f; r.Tension_Pasll2 *= f; r.Tension_Pasdl *= f; r.Tension_Pasmndl *= f; r.Tension_PasBous *= f;
            if (r.Tension <= 0) r.Tension = 0.001;
            if (_structure.Seismic.SeismicOn) r.TSTension = r.STension + r.Tension1;
            r.Normal = FacingWeight(r.Origin.Y);
            double conn = GetConnection(r.Normal);
            r.Conn = conn / _structure.IFoS.ConnPeak;
            r.SConn = conn / _structure.seisIFoS.ConnPeak;
        }

        private bool PulloutOk(cReinforcing r)
        {
            return r.Pullout >= r.Tult_M - 1e-6 || r.Pullout / r.Tension >= _structure.IFoS.Pullout;
        }

        private double[] Lengths()
        {
            List<double> l = new List<double>();
            foreach (cReinforcing r in _structure.Reinforcing) l.Add(r.Lngth);
            return l.ToArray();
        }

        private string Grids()
        {
            string s = "";
            foreach (cReinforcing r in _structure.Reinforcing) s += r.Name + "|";
            return s;
        }

        private static double RoundUp(double x, double inc)
        {
            return Math.Ceiling(x / inc - 1e-9) * inc;
        }

        /// <summary>
        /// Factors of safety, coverage and long-term design strength of a layer.
        /// </summary>
        private void PrepareLayer(cReinforcing r)
        {
            if (r.OFoS == null) r.OFoS = new cFactorsOfSafety();
            if (r.SeisOFoS == null) r.SeisOFoS = new cFactorsOfSafety();
            if (r.PercentCoverage <= 0) r.PercentCoverage = 1;
            if (r.RFcr > 0 && r.RF_d > 0 && r.RF_id > 0) r.LTDS = r.Tult_M / (r.RFcr * r.RF_d * r.RF_id);
        }

        /// <summary>
        /// Short-term strength: no creep reduction.
        /// </summary>
        private static double Tshort(cReinforcing r)
        {
            return r.RF_d * r.RF_id > 0 ? r.Tult_M / (r.RF_d * r.RF_id) : r.LTDS * r.RFcr;
        }

        /// <summary>
        /// Weight of the facing rows at or above elevation y.
        /// </summary>
        private double FacingWeight(double y)
        {
            double w = 0;
            foreach (cRow row in _structure.WallBlocks)
                if (row.Origin.Y >= y - 1e-4)
                    w += row.Height_M * row.Length * Proc.GetBlockBouyantWeight(_structure, row);
            return w;
        }
        #endregion

        #region geometry and loads
        /// <summary>
        /// Geometry of the wall above elevation localht, with a reinforced mass lngth long.
        /// </summary>
        public virtual void CalcGeometry(double localht, double lngth)
        {
            List<cReinforcing> rein = _structure.Reinforcing;
            if (rein.Count > 0)
            {
                cReinforcing top = rein[0], bottom = rein[rein.Count - 1];
                _structure.GeoPts.ReinEndBottom = new PointF((float)(bottom.Origin.X + bottom.Lngth), bottom.Origin.Y);
                _structure.GeoPts.ReinEndTop = new PointF((float)(top.Origin.X + top.Lngth), top.Origin.Y);
            }
            else
            {
                _structure.GeoPts.ReinEndBottom = new PointF((float)lngth, 0);
                _structure.GeoPts.ReinEndTop = _structure.GeoPts.ReinEndBottom;
            }
            base.CalcGeometry(localht);
            _structure.InternalEP.FFaceAngle = SetFaceAngle("Internal", false);
            _structure.ExternalEP.FFaceAngle = SetFaceAngle("External", false);
            double h = _structure.Geometry.DesignHt;
            PointF front = _structure.GeoPts.BottomFront;
            _structure.GeoPts.CalcReinEndBottom = new PointF((float)(front.X + lngth), front.Y);
            float xtop = (float)(front.X + lngth + h * Math.Tan(_structure.ExternalEP.FFaceAngle));
            _structure.GeoPts.CalcReinEndTop = new PointF(xtop, _structure.GeoPts.GradeTop.Y);
            _structure.GeoPts.CalcSlopeInt = new PointF(xtop, (float)GroundAt(xtop));
            _structure.InternalEP.FLocalHeight = h;
            _structure.ExternalEP.FLocalHeight = h;
        }

        /// <summary>
        /// Elevation of the ground surface at x.
        /// </summary>
        private double GroundAt(double x)
        {
            sGeometryPoints g = _structure.GeoPts;
            if (x <= g.SlopeToe.X) return g.SlopeToe.Y;
            if (x >= g.SlopeOff.X) return g.SlopeOff.Y;
            return g.SlopeToe.Y + (x - g.SlopeToe.X) * Math.Tan(_structure.Geometry.SlopeAngle);
        }

        /// <summary>
        /// Earth pressures behind the reinforced mass (external) and on the grids (internal), by
        /// Coulomb or the trial wedge as cEarthPressure decides.
        /// </summary>
        public virtual void CalcEarthForces(double localht)
        {
            cEarthPressure ext = _structure.ExternalEP, inn = _structure.InternalEP;
            SetSoil(ext, _structure.ExternalSoil);
            SetSoil(inn, _structure.InternalSoil);
            if (_structure.Geometry.SlopeAngle != 0 && _structure.GeoPts.SlopeOff.X >= _structure.GeoPts.GradeTop.X)
                ext.FSlopeAngle = _structure.Geometry.SlopeAngle;
            else
                ext.FSlopeAngle = 0;
            inn.FSlopeAngle = _structure.Geometry.SlopeAngle;
            if (_Bousinesq) GlobalVar.Results.bous = new cBousinesq(_Section, _structure, _structure.Geometry.DesignHt);
            else GlobalVar.Results.bous = null;
            ext.CalcEarthPressure(localht);
            inn.CalcEarthPressure(localht);
            if (localht == 0)
            {
                _structure.GeoPts.FPLinesInt = inn.FindSlopeIntercept(_structure, inn.FRho);
                _structure.GeoPts.FPLinesExt = ext.FindSlopeIntercept(_structure, ext.FRho);
            }
        }

        private void SetSoil(cEarthPressure ep, cSoils soil)
        {
            ep.FPhi = soil.Phi;
            ep.FCoh = soil.Coh;
            ep.FGamma = soil.Gamma;
            ep.FGammaSub = soil.GammaSat - GlobalVar.GammaWater;
            if (_Section.ZeroDelta) ep.FDelta = 0;
            else if (_structure.Geometry.Delta > 0) ep.FDelta = _structure.Geometry.Delta * ep.FPhi;
            else ep.FDelta = 2.0 / 3.0 * ep.FPhi;
            ep.ResultAngle = Math.Max(ep.FDelta - ep.FFaceAngle, 0);
        }

        /// <summary>
        /// Geometry, earth pressures, weights and forces of the block above elevation elev that is
        /// length long. Moments are left to the caller; FreinLength is not changed.
        /// </summary>
        public void CalcReactions(double elev, double length)
        {
            CalcGeometry(elev, length);
            CalcEarthForces(elev);
            CalcWeights();
            CalcVerticals();
            CalcHorizontals();
        }

        /// <summary>
        /// Overburden depth at elevation vht.
        /// </summary>
        public virtual double GetDepth(double vht)
        {
            return Math.Max(0, _structure.Geometry.Ht - vht);
        }

        /// <summary>
        /// Adds inc to FreinLength and brings every full-length layer up to it.
        /// </summary>
        public void LengthenReinforcing(double inc)
        {
            GlobalVar.Results.FreinLength += inc;
            foreach (cReinforcing r in _structure.Reinforcing)
                if (r.Reintype != TReinTypes.rfinterm && r.Lngth < GlobalVar.Results.FreinLength)
                    r.Lngth = GlobalVar.Results.FreinLength;
        }

        /// <summary>
        /// Weights of the block above BottomFront: facing rows (1), reinforced soil behind them (2)
        /// and the backslope over the reinforced mass (3); the surcharges come from the gravity
        /// calculation over the reinforced length.
        /// </summary>
        public override void CalcWeights()
        {
            base.CalcWeights();
            double[] w = GlobalVar.Results.Weight;
            double y0 = _structure.GeoPts.BottomFront.Y, h = _structure.Geometry.DesignHt;
            double l = _structure.GeoPts.CalcReinEndBottom.X - _structure.GeoPts.BottomFront.X;
            w[0] = 0;
            w[1] = FacingWeight(y0);
            w[2] = ReinforcedGamma() * Math.Max(l - _structure.WallBlocks[1].Length, 0) * h;
            w[3] = _structure.ExternalSoil.Gamma * SlopeArea(_structure.GeoPts.GradeTop.X, _structure.GeoPts.CalcReinEndTop.X);
            w[4] = w[5] = w[6] = 0;
        }

        private double ReinforcedGamma()
        {
            if (_structure.Geometry.water && _structure.GeoPts.W_ElevMSEBack.Y > _structure.GeoPts.BottomFront.Y)
                return _structure.InternalSoil.GammaSat - GlobalVar.GammaWater;
            return _structure.InternalSoil.Gamma;
        }

        /// <summary>
        /// Area of the ground above the top of the wall between x1 and x2.
        /// </summary>
        private double SlopeArea(double x1, double x2)
        {
            if (x2 <= x1) return 0;
            double top = _structure.GeoPts.GradeTop.Y;
            return (GroundAt(x1) + GroundAt(x2) - 2 * top) / 2 * (x2 - x1) + SlopeBreakArea(x1, x2);
        }

        /// <summary>
        /// Area the slope crest adds above the chord when it lies between x1 and x2.
        /// </summary>
        private double SlopeBreakArea(double x1, double x2)
        {
            sGeometryPoints g = _structure.GeoPts;
            double a = 0;
            foreach (PointF p in new[] { g.SlopeToe, g.SlopeOff })
                if (p.X > x1 && p.X < x2)
                {
                    double chord = GroundAt(x1) + (GroundAt(x2) - GroundAt(x1)) * (p.X - x1) / (x2 - x1);
                    a += (p.Y - chord) * (x2 - x1) / 2;
                }
            return a;
        }

        /// <summary>
        /// Lever arms about the toe for the reinforced mass: the facing, the reinforced soil, the
        /// backslope and the thrusts at the back of the reinforced mass.
        /// </summary>
        public override void CalcLengths()
        {
            base.CalcLengths();
            double[] lx = GlobalVar.Results.LenX, ly = GlobalVar.Results.LenY;
            sGeometryPoints g = _structure.GeoPts;
            double x0 = g.BottomFront.X, y0 = g.BottomFront.Y, h = _structure.Geometry.DesignHt;
            double tw = Math.Tan(_structure.ExternalEP.FFaceAngle), lf = _structure.WallBlocks[1].Length;
            double l = g.CalcReinEndBottom.X - x0, he = g.CalcSlopeInt.Y - y0, xe = g.CalcReinEndBottom.X - x0;
            double m = 0, wt = 0;
            foreach (cRow row in _structure.WallBlocks)
                if (row.Origin.Y >= y0 - 1e-4)
                {
                    double rw = row.Height_M * row.Length;
                    m += rw * (row.Origin.X + row.Length / 2 - x0);
                    wt += rw;
                }
            lx[0] = lx[1] = wt > 0 ? m / wt : lf / 2;
            ly[0] = ly[1] = h / 2;
            lx[2] = (lf + l) / 2 + h / 2 * tw;
            ly[2] = h / 2;
            double x1 = g.GradeTop.X, x2 = g.CalcReinEndTop.X;
            lx[3] = (x1 + x2) / 2 - x0;
            ly[3] = h + (GroundAt(x1) + GroundAt(x2) - 2 * g.GradeTop.Y) / 3;
            lx[7] = (g.CalcReinEndBottom.X - g.LLOffset.X) / 2 + g.LLOffset.X - x0;
            lx[26] = (g.CalcReinEndBottom.X - g.LL2Offset.X) / 2 + g.LL2Offset.X - x0;
            lx[8] = (g.CalcReinEndBottom.X - g.DLOffset.X) / 2 + g.DLOffset.X - x0;
            if (!(_structure.Geometry.water && ly[9] > 0)) ly[9] = he / 3;
            lx[9] = xe + ly[9] * tw;
            ly[10] = ly[11] = ly[25] = he / 2;
            lx[10] = lx[11] = lx[25] = xe + he / 2 * tw;
            ly[13] = h / 2;
            lx[16] = lx[9];
            ly[16] = he / 2;
            lx[19] = lx[20] = lx[10];
            ly[19] = ly[20] = ly[10];
            for (int i = 0; i < 27; i++)
            {
                _structure.ResultData.LenX[i] = lx[i];
                _structure.ResultData.LenY[i] = ly[i];
            }
        }

        /// <summary>
        /// Sums of the forces on the reinforced mass; the live load stays out of the resisting sum
        /// and goes into the bearing sum.
        /// </summary>
        public override void SumForces()
        {
            base.SumForces();
            cResults res = GlobalVar.Results;
            double[] v = res.Vert, hz = res.Horiz;
            res.SumV = v[0] + v[1] + v[2] + v[3] + v[4] + v[5] + v[6] + v[8] + v[9] + v[10] + v[11] + v[19] + v[20] + v[21] + v[25];
            res.SumVBrg = res.SumV + v[7] + v[26];
            if (_structure.Seismic.SeismicOn)
            {
                res.SumVs = (v[0] + v[1] + v[2] + v[3] + v[4] + v[5] + v[6]) * (1 - _structure.Seismic.fKv) + v[8] + v[9] + v[16];
                res.SumHs = Math.Max(res.SumH - hz[10] - hz[25] + hz[12] + hz[13] + 0.5 * hz[16], 0);
                res.SumForcesDrS = res.SumHs;
                res.SumVsBrg = res.SumVs;
            }
        }

        /// <summary>
        /// Sliding of the reinforced mass on the reinforced soil (Sliding) and on the foundation
        /// (SlidingFndn).
        /// </summary>
        public override bool CalcSliding()
        {
            cResults res = GlobalVar.Results;
            double l = _structure.GeoPts.CalcReinEndBottom.X - _structure.GeoPts.BottomFront.X;
            double pp = GlobalVar.Preferences.PassiveResistance ? _structure.ExternalEP.FPp : 0;
            res.SumForcesRe = SlidingResistance(res.SumV, _structure.InternalSoil, l) + pp;
            res.SumForcesRe1 = SlidingResistance(res.SumV, _structure.FoundationSoil, l) + pp;
            res.ResistingForce = res.SumForcesRe;
            res.DrivingForce = res.SumForcesDr;
            _structure.OFoS.Sliding = res.SumForcesRe / res.SumForcesDr;
            _structure.OFoS.SlidingFndn = res.SumForcesRe1 / res.SumForcesDr;
            bool ok = Math.Min(_structure.OFoS.Sliding, _structure.OFoS.SlidingFndn) >= _structure.IFoS.Sliding;
            if (_structure.Seismic.SeismicOn)
            {
                res.SumForcesReS = SlidingResistance(res.SumVs, _structure.InternalSoil, l) + pp;
                res.SumForcesReS1 = SlidingResistance(res.SumVs, _structure.FoundationSoil, l) + pp;
                res.ResistingForceS = res.SumForcesReS;
                double dr = Math.Max(res.SumForcesDrS, 0.1);
                _structure.seisOFoS.Sliding = res.SumForcesReS / dr;
                _structure.seisOFoS.SlidingFndn = res.SumForcesReS1 / dr;
                ok &= Math.Min(_structure.seisOFoS.Sliding, _structure.seisOFoS.SlidingFndn) >= _structure.seisIFoS.Sliding;
            }
            return ok;
        }

        private static double SlidingResistance(double normal, cSoils soil, double l)
        {
            return normal * Math.Tan(soil.Phi) + soil.Coh * l;
        }

        /// <summary>
        /// Eccentricity of the resultant on the base of the reinforced mass, without (Ecc1) and with
        /// (Ecc2) the live load; Eccentricity is Ecc1 / L.
        /// </summary>
        public override bool CalcEccentricity()
        {
            cResults res = GlobalVar.Results;
            double l = _structure.GeoPts.CalcReinEndBottom.X - _structure.GeoPts.BottomFront.X;
            _structure.OFoS.Ecc1 = Math.Max(0, l / 2 - (res.SumMomRe - res.SumMomDr) / res.SumV);
            _structure.OFoS.Ecc2 = Math.Max(0, l / 2 - (res.SumMomRe + res.MomY[7] - res.SumMomDr) / (res.SumV + res.Vert[7]));
            _structure.OFoS.Eccentricity = _structure.OFoS.Ecc1 / l;
            bool ok = _structure.OFoS.Eccentricity <= _structure.IFoS.Eccentricity;
            if (_structure.Seismic.SeismicOn)
            {
                _structure.seisOFoS.Ecc2 = l / 2 - (res.SumMomReS - res.SumMomDrS) / res.SumVs;
                _structure.seisOFoS.Eccentricity = Math.Abs(_structure.seisOFoS.Ecc2) / l;
                ok &= _structure.seisOFoS.Eccentricity <= _structure.seisIFoS.Eccentricity;
            }
            return ok;
        }

        /// <summary>
        /// Bearing under the reinforced mass on the effective width L − 2e.
        /// </summary>
        public override bool CalcBearing()
        {
            cResults res = GlobalVar.Results;
            cSoils f = _structure.FoundationSoil;
            if (f.Phi <= 0)
            {
                res.Nc = 5.7; res.Nq = 1; res.Ng = 0;
            }
            else
            {
                res.Nq = Math.Exp(Math.PI * Math.Tan(f.Phi)) * Util.Square(Math.Tan(Math.PI / 4 + f.Phi / 2));
                res.Nc = (res.Nq - 1) / Math.Tan(f.Phi);
                res.Ng = 2 * (res.Nq + 1) * Math.Tan(f.Phi);
            }
            double df = GlobalVar.Preferences.ZeroEmbedment ? 0 : _structure.Geometry.Embed;
            double l = _structure.GeoPts.CalcReinEndBottom.X - _structure.GeoPts.BottomFront.X;
            double b = l - 2 * Math.Abs(_structure.OFoS.Ecc2);
            WaterCorrection(b);
            _structure.Qult1 = f.Coh * res.Nc + df * f.Gamma * res.Nq * res.RW1 + 0.5 * f.Gamma * b * res.Ng * res.RW2;
            _structure.Bearing = res.SumVBrg / b;
            if (_structure.Geometry.AllowableBearing > 0)
                _structure.OFoS.Bearing = _structure.Geometry.AllowableBearing * _structure.IFoS.Bearing / _structure.Bearing;
            else
                _structure.OFoS.Bearing = _structure.Qult1 / _structure.Bearing;
            bool ok = _structure.OFoS.Bearing >= _structure.IFoS.Bearing;
            if (_structure.Seismic.SeismicOn)
            {
                double bs = l - 2 * Math.Abs(_structure.seisOFoS.Ecc2);
                WaterCorrection(bs);
                _structure.Qults = f.Coh * res.Nc + df * f.Gamma * res.Nq * res.RW1 + 0.5 * f.Gamma * bs * res.Ng * res.RW2;
                _structure.sBearing = res.SumVsBrg / bs;
                _structure.seisOFoS.Bearing = _structure.Qults / _structure.sBearing;
                ok &= _structure.seisOFoS.Bearing >= _structure.seisIFoS.Bearing;
            }
            return ok;
        }

        /// <summary>
        /// Lengthens the reinforced mass until it does not slide.
        /// </summary>
        public virtual void SetSlidingLength()
        {
            while (GlobalVar.Results.FreinLength <= 4 * _structure.Geometry.Ht)
            {
                CalcReactions(0, GlobalVar.Results.FreinLength);
                CalcLengths();
                SumForces();
                if (CalcSliding()) return;
                LengthenReinforcing(_structure.Geometry.Increment);
            }
        }

        /// <summary>
        /// Lengthens the reinforced mass until it neither overturns nor exceeds the eccentricity;
        /// false when it reaches the limit.
        /// </summary>
        public virtual bool SetOverturningLength()
        {
            while (GlobalVar.Results.FreinLength <= 4 * _structure.Geometry.Ht)
            {
                ExternalForces();
                bool overturning = CalcOverturning();
                if (overturning & CalcEccentricity()) return true;
                LengthenReinforcing(_structure.Geometry.Increment);
            }
            return false;
        }
        #endregion

        #region layout, tension and connection
        /// <summary>
        /// Lays the primary grid at the course joints from the lowest one up, each layer at the
        /// highest joint within MaxGridSpacing of the one below, until the top of the wall is within
        /// MaxGridSpacing of the top layer. All layers are FreinLength long.
        /// </summary>
        public virtual void SetGridLayout()
        {
            List<cReinforcing> rein = _structure.Reinforcing;
            rein.Clear();
            cReinforcing grid = FindGrid(_Section.PrimaryGrid);
            if (grid == null && GlobalVar.GridsAvailable.Count > 0) grid = GlobalVar.GridsAvailable[0];
            if (grid == null) return;
            List<int> joints = new List<int>();
            int last = _structure.WallBlocks.Count - (GlobalVar.Preferences.GridOnLevelingPad ? 1 : 2);
            for (int j = last; j >= 0; j--) joints.Add(j);
            double smax = _structure.Geometry.MaxGridSpacing, ht = _structure.Geometry.Ht;
            int k = 0;
            while (k < joints.Count)
            {
                int j = joints[k];
                double y = _structure.WallBlocks[j].Origin.Y;
                rein.Insert(0, NewLayer(grid, _structure.WallBlocks[j].Origin, GlobalVar.Results.FreinLength, TReinTypes.rfprimary));
                if (ht - y <= smax + 1e-6) break;
                int next = k + 1;
                while (next + 1 < joints.Count && _structure.WallBlocks[joints[next + 1]].Origin.Y <= y + smax + 1e-6) next++;
                k = next;
            }
        }

        private cReinforcing FindGrid(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            int i = Proc.FindGridsAvailable(GlobalVar.GridVendor, name.TrimEnd());
            return i < 0 ? null : GlobalVar.GridsAvailable[i];
        }

        private cReinforcing NewLayer(cReinforcing grid, PointF origin, double lngth, TReinTypes type)
        {
            cReinforcing r = new cReinforcing(grid);
            r.Origin = origin;
            r.Lngth = lngth;
            r.Reintype = type;
            r.PercentCoverage = _structure.Geometry.PercentCoverage;
            Proc.UpdateReinforcing(r);
            PrepareLayer(r);
            return r;
        }

        /// <summary>
        /// A layer of the next stronger grid in place of vrenrec: the section's secondary then third
        /// grid, otherwise the next stronger grid of the same vendor; null when there is none.
        /// </summary>
        public virtual cReinforcing GetNextGrid(cReinforcing vrenrec)
        {
            string name = vrenrec.Reintype == TReinTypes.rfprimary ? _Section.SecondaryGrid
                : vrenrec.Reintype == TReinTypes.rfsecondary ? _Section.ThirdGrid : null;
            cReinforcing grid = FindGrid(name);
            double ltds = vrenrec.LTDS;
            if (grid != null && Ltds(grid) <= ltds) grid = null;
            if (grid == null)
                foreach (cReinforcing g in GlobalVar.GridsAvailable)
                    if (g.vVendor != null && vrenrec.vVendor != null && g.vVendor.CompanyName == vrenrec.vVendor.CompanyName
                        && Ltds(g) > ltds && (grid == null || Ltds(g) < Ltds(grid)))
                        grid = g;
            if (grid == null) return null;
            TReinTypes type = vrenrec.Reintype == TReinTypes.rfprimary ? TReinTypes.rfsecondary : TReinTypes.rfthird;
            cReinforcing r = NewLayer(grid, vrenrec.Origin, vrenrec.Lngth, type);
            r.PercentCoverage = vrenrec.PercentCoverage;
            r.VertSection = vrenrec.VertSection;
            r.VertCenter = vrenrec.VertCenter;
            r.Rho = vrenrec.Rho;
            return r;
        }

        private static double Ltds(cReinforcing g)
        {
            if (g.RFcr > 0 && g.RF_d > 0 && g.RF_id > 0) return g.Tult_M / (g.RFcr * g.RF_d * g.RF_id);
            return g.LTDS;
        }

        /// <summary>
        /// Tributary height of each layer: from midway to the layer above (the top of the wall for
        /// the top layer) to midway to the layer below (the base for the bottom layer).
        /// </summary>
        public virtual void SetVerticalSection()
        {
            List<cReinforcing> rein = _structure.Reinforcing;
            for (int k = 0; k < rein.Count; k++)
            {
                double y = rein[k].Origin.Y;
                double top = k == 0 ? _structure.Geometry.Ht : (y + rein[k - 1].Origin.Y) / 2;
                double bottom = k == rein.Count - 1 ? (GlobalVar.BaseFriction ? y / 2 : 0) : (y + rein[k + 1].Origin.Y) / 2;
                rein[k].VertSection = top - bottom;
                rein[k].VertCenter = (top + bottom) / 2;
                rein[k].Rho = _structure.InternalEP.FRho;
            }
        }

        /// <summary>
        /// Horizontal earth pressure on the grids at elevation height (without the live load when
        /// vseis).
        /// </summary>
        public virtual double CalcGridPressure(double height, bool vseis)
        {
            CalcReactions(height, GlobalVar.Results.FreinLength);
            cEarthPressure ep = _structure.InternalEP;
            double p = 2 * ep.FPa + ep.FPaSD - ep.FPaC + (vseis ? 0 : ep.FPaS + ep.FPaS2);
            if (p <= 0) p = 2 * ep.FPa;
            return p / ep.FLocalHeight * Math.Cos(ep.ResultAngle);
        }

        /// <summary>
        /// Pressure on layer vrein at elevation height, split into its parts (without the live
        /// load when vseis).
        /// </summary>
        public virtual void CalcGridPressure(double height, bool vseis, cReinforcing vrein)
        {
            CalcReactions(height, GlobalVar.Results.FreinLength);
            CalcTensionBousinesq(height, vrein);
            cEarthPressure ep = _structure.InternalEP;
            double c = Math.Cos(ep.ResultAngle) / ep.FLocalHeight;
            vrein.Tension_Pa = 2 * ep.FPa * c;
            vrein.Tension_Paw1 = vrein.Tension_Paw2 = vrein.Tension_Paw3 = 0;
            vrein.Tension_Pasll = vseis ? 0 : ep.FPaS * c;
            vrein.Tension_Pasll2 = vseis ? 0 : ep.FPaS2 * c;
            vrein.Tension_Pasdl = ep.FPaSD * c;
            vrein.Tension_Pasmndl = 0;
            vrein.Tension = Math.Max(vrein.Tension_Pa + vrein.Tension_Pasll + vrein.Tension_Pasll2 + vrein.Tension_Pasdl - ep.FPaC * c, 0)
                + vrein.Tension_PasBous;
        }

        /// <summary>
        /// Boussinesq pressure of the live-load strip at every layer.
        /// </summary>
        public virtual void CalcTensionBousinesq()
        {
            foreach (cReinforcing r in _structure.Reinforcing)
                CalcTensionBousinesq(r.Origin.Y, r);
        }

        /// <summary>
        /// Boussinesq pressure of the live-load strip at elevation a into v.Tension_PasBous; zero
        /// when the section does not use it.
        /// </summary>
        public void CalcTensionBousinesq(double a, cReinforcing v)
        {
            v.Tension_PasBous = _Section.Bousinesq ? new cBousinesq(_Section, _structure, GetDepth(a)).Ph : 0;
        }

        /// <summary>
        /// External thrusts on the block above the layer at elevation height, length long.
        /// </summary>
        public virtual void CalcExtGridPressure(double height, double length)
        {
            CalcReactions(height, length);
            cEarthPressure ep = _structure.ExternalEP;
            double c = Math.Cos(ep.ResultAngle);
            foreach (cReinforcing r in _structure.Reinforcing)
                if (Math.Abs(r.Origin.Y - height) < 1e-4)
                {
                    r.PaExt = ep.FPa * c;
                    r.PqExt = ep.FPaS * c;
                    r.PqdExt = ep.FPaSD * c;
                    r.PacExt = ep.FPaC * c;
                    r.PqMnDOTExt = ep.FPaSMNDot * c;
                }
        }

        public virtual bool TensionOk(double tens)
        {
            return tens * _structure.IFoS.Uncert <= _structure.Reinforcing[_layer].LTDS;
        }

        public virtual bool TensionSOk(double tens)
        {
            return tens * _structure.seisIFoS.Uncert <= Tshort(_structure.Reinforcing[_layer]);
        }

        /// <summary>
        /// Connection strength of the current layer under the normal load on the facing: the
        /// connection record's intercept plus normal·tan(slope), at most the grid's strength.
        /// </summary>
        public virtual double GetConnection(double normal)
        {
            cReinforcing r = _structure.Reinforcing[_layer];
            cConnectionRec c = r.Connrec;
            if (c == null || (c.PeakIntercept1_M == 0 && c.PeakSlope1 == 0)) return r.Tult_M;
            return Math.Min(c.PeakIntercept1_M + normal * Math.Tan(c.PeakSlope1), r.Tult_M);
        }

        /// <summary>
        /// Tension and connection of the current layer against their allowables.
        /// </summary>
        public virtual bool TestLayer()
        {
            cReinforcing r = _structure.Reinforcing[_layer];
            r.OFoS.Uncert = r.LTDS / r.Tension;
            r.OFoS.ConnPeak = r.Conn * _structure.IFoS.ConnPeak / r.Tension;
            bool ok = TensionOk(r.Tension) && r.Conn >= r.Tension;
            if (_structure.Seismic.SeismicOn)
                ok &= TensionSOk(r.TSTension) && r.SConn >= r.TSTension;
            return ok;
        }

        /// <summary>
        /// Dynamic tension of each layer: the internal seismic thrust and the facing inertia over its
        /// tributary height.
        /// </summary>
        public virtual void CalcSeismicTension()
        {
            double ht = _structure.Geometry.Ht;
            double pae = 0.5 * _structure.InternalEP.FD_Kae * _structure.InternalSoil.Gamma * ht * ht * Math.Cos(_structure.InternalEP.ResultAngle);
            double inertia = ht * _structure.WallBlocks[1].Length * _structure.WallBlocks[1].Density_M * _structure.Seismic.fKhint;
            foreach (cReinforcing r in _structure.Reinforcing)
            {
                r.STension = (pae + inertia) * r.VertSection / ht / r.PercentCoverage;
                r.TSTension = r.STension + r.Tension1;
                r.Tmd = r.STension / _structure.Geometry.PercentCoverage;
            }
        }
        #endregion

        #region pullout
        /// <summary>
        /// Embedded length of layer idx past the internal failure plane, which rises from the heel
        /// of the bottom unit at InternalEP.FRho.
        /// </summary>
        public virtual double GetPastFP(int idx)
        {
            cReinforcing r = _structure.Reinforcing[idx];
            return r.Origin.X + r.Lngth - FailurePlaneX(r.Origin.Y);
        }

        private double FailurePlaneX(double y)
        {
            return _structure.GeoPts.BottomBack.X + y / Math.Tan(_structure.InternalEP.FRho);
        }

        /// <summary>
        /// As GetPastFP, lengthening the layer (to a whole increment) until the embedded length is at
        /// least MinEmbedmentLength.
        /// </summary>
        public virtual double SetGridPastFP(int idx)
        {
            cReinforcing r = _structure.Reinforcing[idx];
            double le = GetPastFP(idx), min = _structure.Geometry.MinEmbedmentLength;
            if (le < min)
            {
                r.Lngth = RoundUp(r.Lngth + min - le, _structure.Geometry.Increment);
                le = GetPastFP(idx);
            }
            return le;
        }

        /// <summary>
        /// Vertical load on the embedded length of layer idx: overburden, backslope and dead load,
        /// without the live load.
        /// </summary>
        public virtual double GetConfinement(int idx)
        {
            cReinforcing r = _structure.Reinforcing[idx];
            double le = Math.Max(r.Le, 0);
            double x2 = r.Origin.X + r.Lngth, x1 = x2 - le;
            double res = GetDepth(r.Origin.Y) * _structure.InternalSoil.Gamma * le;
            res += SlopeArea(Math.Max(x1, _structure.GeoPts.GradeTop.X), x2) * _structure.ExternalSoil.Gamma;
            double d1 = Math.Max(x1, _structure.GeoPts.DLOffset.X), d2 = Math.Min(x2, _structure.GeoPts.SlopeOffDLW.X);
            if (_structure.Geometry.DeadLoad > 0 && d2 > d1) res += (d2 - d1) * _structure.Geometry.DeadLoad;
            return res;
        }

        /// <summary>
        /// Pullout capacity of every layer, 2·σv·Le·tanφ·Ci up to the grid's strength; in cmNewCalc a
        /// layer is lengthened until it meets IFoS.Pullout (and seisIFoS.Pullout under seismic).
        /// </summary>
        public virtual void CalcPullout()
        {
            double tanphi = Math.Tan(_structure.InternalSoil.Phi), inc = _structure.Geometry.Increment;
            double lmax = 4 * _structure.Geometry.Ht;
            bool newcalc = _structure.CalcMode == TCalcMode.cmNewCalc, seis = _structure.Seismic.SeismicOn;
            for (int i = 0; i < _structure.Reinforcing.Count; i++)
            {
                cReinforcing r = _structure.Reinforcing[i];
                r.Le = newcalc && _structure.Geometry.Batter < Util.Radians(20) ? SetGridPastFP(i) : GetPastFP(i);
                while (true)
                {
                    r.Pullout = Math.Min(2 * GetConfinement(i) * tanphi * r.Ci, r.Tult_M);
                    r.SPullout = seis ? r.Pullout : 0;
                    bool weak = r.Pullout < r.Tult_M && r.Pullout < _structure.IFoS.Pullout * r.Tension;
                    if (seis) weak |= r.SPullout < r.Tult_M && r.SPullout < _structure.seisIFoS.Pullout * r.TSTension;
                    if (!newcalc || !weak || r.Lngth >= lmax) break;
                    r.Lngth += inc;
                    r.Le = GetPastFP(i);
                }
                r.OFoS.Pullout = r.Pullout / r.Tension;
                r.SeisOFoS.Pullout = r.TSTension > 0 ? r.SPullout / r.TSTension : 100;
            }
        }
        #endregion

        #region internal sliding
        /// <summary>
        /// Normal load on layer idx for internal sliding, valid right after CalcReactions at the
        /// layer: soil above it, the facing unless it carries the shear, the vertical thrust and the
        /// dead load over the layer.
        /// </summary>
        public virtual double GetNormal(int idx)
        {
            double[] w = GlobalVar.Results.Weight;
            cEarthPressure ep = _structure.ExternalEP;
            double res = w[2] + w[3] + w[4] + w[5] + w[6];
            if (!GlobalVar.Preferences.FaceShear) res += w[1];
            res += (ep.FPa + ep.FPaSD + ep.FPaSMNDot) * Math.Sin(ep.ResultAngle);
            cReinforcing r = _structure.Reinforcing[idx];
            double x1 = Math.Max(_structure.GeoPts.DLOffset.X, _structure.GeoPts.GradeTop.X);
            double x2 = Math.Min(_structure.GeoPts.SlopeOffDLW.X, r.Origin.X + r.Lngth + GetDepth(r.Origin.Y) * Math.Tan(_structure.Geometry.Batter));
            if (_structure.Geometry.DeadLoad > 0 && x2 > x1) res += (x2 - x1) * _structure.Geometry.DeadLoad;
            return res;
        }

        /// <summary>
        /// Shear capacity of the facing at layer i under the weight of the facing above it, from the
        /// shear record or else from the unit interface of the row above the layer.
        /// </summary>
        public virtual double GetShear(int i)
        {
            cReinforcing r = _structure.Reinforcing[i];
            double n = FacingWeight(r.Origin.Y);
            cShearRec s = r.Shearrec;
            if (s != null && (s.Intercept_M != 0 || s.Slope != 0))
                return s.Intercept_M + n * Math.Tan(Util.Radians(s.Slope));
            cRow above = _structure.WallBlocks[0];
            foreach (cRow row in _structure.WallBlocks)
                if (row.Origin.Y >= r.Origin.Y - 1e-4) above = row;
            return above.Intercept_M + n * Math.Tan(above.Slope);
        }

        /// <summary>
        /// Driving forces on the block above elevation depth, lngth long.
        /// </summary>
        public virtual void GetDrivingForces(double depth, double lngth)
        {
            CalcReactions(depth, lngth);
            cEarthPressure ep = _structure.ExternalEP;
            double c = Math.Cos(ep.ResultAngle);
            GlobalVar.Results.DrivingForce = (ep.FPa + ep.FPaS + ep.FPaS2 + ep.FPaSD + ep.FPaSMNDot - ep.FPaC) * c;
            GlobalVar.Results.DrivingForceS = (ep.FPa + ep.FPae / 2 + ep.FPaS + ep.FPaSD - ep.FPaC) * c;
        }

        /// <summary>
        /// Sliding of the block above each layer along the layer (NCMA internal sliding), the
        /// lowest first; in cmNewCalc the layer is lengthened until it meets IFoS.Sliding.
        /// </summary>
        public virtual bool CalcSlidingRein()
        {
            bool ok = true;
            double tanphi = Math.Tan(_structure.InternalSoil.Phi), inc = _structure.Geometry.Increment;
            bool newcalc = _structure.CalcMode == TCalcMode.cmNewCalc;
            for (int i = _structure.Reinforcing.Count - 1; i >= 0; i--)
            {
                cReinforcing r = _structure.Reinforcing[i];
                if (r.Reintype == TReinTypes.rfinterm) continue;
                if (newcalc && r.Lngth < GlobalVar.Results.FreinLength) r.Lngth = GlobalVar.Results.FreinLength;
                double fu, fr;
                while (true)
                {
                    CalcReactions(r.Origin.Y, r.Lngth);
                    r.NormalSliding = GetNormal(i);
                    r.FaceShear = GetShear(i);
                    fu = r.PercentCoverage * r.NormalSliding * tanphi * r.Cd + (1 - r.PercentCoverage) * r.NormalSliding * tanphi;
                    if (!GlobalVar.Preferences.FaceShear) fu += r.FaceShear;
                    cEarthPressure ep = _structure.ExternalEP;
                    double c = Math.Cos(ep.ResultAngle);
                    r.PaExt = ep.FPa * c;
                    r.PqExt = ep.FPaS * c;
                    r.PqdExt = ep.FPaSD * c;
                    r.PacExt = ep.FPaC * c;
                    r.PqMnDOTExt = ep.FPaSMNDot * c;
                    fr = r.PaExt + r.PqExt + r.PqdExt - r.PacExt + r.PqMnDOTExt;
                    if (!newcalc || fr <= 0 || fu / fr >= _structure.IFoS.Sliding || r.Lngth > 4 * _structure.Geometry.Ht) break;
                    if (r.Lngth >= GlobalVar.Results.FreinLength) r.Lngth += inc;
                    else LengthenReinforcing(inc);
                }
                r.FDriving = fr;
                r.FRresisting = fu;
                r.OFoS.SlidingRein = fr > 0 ? fu / fr : 1000;
                if (r.OFoS.SlidingRein < 0) r.OFoS.SlidingRein = 1000;
                if (!_structure.Seismic.SeismicOn)
                {
                    r.SeisOFoS.SlidingRein = 100;
                    r.SeisOFoS.SlidingReinPae = 100;
                    r.SeisOFoS.SlidingReinPir = 100;
                }
                ok &= r.OFoS.SlidingRein >= _structure.IFoS.Sliding;
            }
            return ok;
        }
        #endregion
    }
}

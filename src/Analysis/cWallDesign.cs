using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace Analysis
{
    public class cWallDesign : cDesign
    {
        public cWallDesign() : base() { }
        public cWallDesign(cSection vsection) : base(vsection)  {}

        /// <summary>
        /// Places the wall's log spiral for its current fBeta0/fBeta1 (SearchForPeak passes the wall
        /// height): the fBeta0 end at the heel, the fBeta1 end on the ground line through the top of the
        /// back face (SetFA), the thrust at a third of the height. Calculate_1 (DesignEqn not 0) reads
        /// lengths over Ht, so fA, fr0, fr1, fH and fD are then taken for a height of 1 (Htp = 1).
        /// </summary>
        public override void CalcGeometry(double vht)
        {
            LogSpiral.c_LogSpiral sp = _structure.lgspiral;
            if (sp == null) return;
            double h = vht;
            if (_structure.DesignEqn != 0) _structure.Geometry.Htp = h = 1;
            sp.SetFA(h);
            sp.fr0 = sp.fA * Math.Exp(-sp.fPsi * sp.fBeta0);
            sp.fr1 = sp.fA * Math.Exp(-sp.fPsi * sp.fBeta1);
            sp.fH = h;
            sp.fD = h / 3;
            // Thrust inclination above the horizontal: wall friction less the batter of the back face.
            sp.fDelta = _structure.Geometry.Delta * _structure.InternalSoil.Phi - _structure.Geometry.Batter;
            sp.fAngle = -Math.PI / 2;
            double s = vht / h;
            PointF heel = _structure.GeoPts.BottomBack;
            sp.Pole = new PointF((float)(heel.X - s * sp.fr0 * Math.Sin(sp.fBeta0)), (float)(heel.Y + s * sp.fr0 * Math.Cos(sp.fBeta0)));
            _structure.GeoPts.FailurePlaneEnter = heel;
            _structure.GeoPts.FailurePlaneExit = new PointF((float)(sp.Pole.X + s * sp.fr1 * Math.Sin(sp.fBeta1)), (float)(sp.Pole.Y - s * sp.fr1 * Math.Cos(sp.fBeta1)));
        }

        public override bool Calculate(TCalcMode calcmode)    {        return false;    }
        public override bool Calculate(TCalcMode calcmode, ref List<cReinforcing> _reinforcing)
        {
            return false;
        }

        public override void Layout(TCalcMode _vcalc)
        {
            MessageBox.Show("cWallDesign Layout");
        }

        public cDSNLayerData DevelopTopLine()
        {
            cDSNLayerData newlayer = new cDSNLayerData(0,"OutLine",_structure.ZeroSoil);
            newlayer.FacePt = new List<cFacePts>();

            newlayer.FacePt.Add(new cFacePts(0, -1,1,_structure.GeoPts.MinXBottom));
            newlayer.FacePt.Add(new cFacePts(1, 0,2,_structure.GeoPts.ToeSlopeOffset));
            newlayer.FacePt.Add(new cFacePts(2, 1, 3, _structure.GeoPts.ToeSlopeBench));
            newlayer.FacePt.Add(new cFacePts(3, 2, 4, _structure.GeoPts.Embed));
            newlayer.FacePt.Add(new cFacePts(4, 3, 5, _structure.GeoPts.GradeTopFront));
            if (_structure.GeoPts.SlopeToe.X > _structure.GeoPts.GradeTop.X + MyUtilities.Util.ft_mt(1) || _structure.Geometry.SlopeAngle == 0)
            {
                newlayer.FacePt.Add(new cFacePts(5, 4, 6, new PointF((float)(_structure.GeoPts.GradeTop.X + MyUtilities.Util.ft_mt(1)), (float)_structure.GeoPts.GradeTop.Y)));
            }
            else
            {
                newlayer.FacePt.Add(new cFacePts(5, 4, 6, _structure.GeoPts.GradeTop));
            }
            if (_structure.GeoPts.SlopeToe.X > _structure.GeoPts.GradeTop.X) newlayer.FacePt.Add(new cFacePts(newlayer.FacePt.Count, newlayer.FacePt.Count - 1, newlayer.FacePt.Count + 1, _structure.GeoPts.SlopeToe));

            if (_structure.GeoPts.SlopeOff.X > _structure.GeoPts.SlopeToe.X) newlayer.FacePt.Add(new cFacePts(newlayer.FacePt.Count, newlayer.FacePt.Count - 1, newlayer.FacePt.Count + 1, _structure.GeoPts.SlopeOff));

            newlayer.FacePt.Add(new cFacePts(newlayer.FacePt.Count, newlayer.FacePt.Count-1, 0, _structure.GeoPts.MaxXBottom));

            return newlayer;
        }
    }
}

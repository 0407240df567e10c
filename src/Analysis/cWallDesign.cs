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

        public override void CalcGeometry(double vht)  {    }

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
            if (_structure.GeoPts.SlopeToe.X > _structure.GeoPts.GradeTop.X) newlayer.FacePt.Add(new cFacePts(newlayer.FacePt.Count, newlayer.FacePt.Count - 1, newlayer.FacePt.Count, _structure.GeoPts.SlopeToe));

            if (_structure.GeoPts.SlopeOff.X > _structure.GeoPts.SlopeToe.X) newlayer.FacePt.Add(new cFacePts(newlayer.FacePt.Count, newlayer.FacePt.Count - 1, newlayer.FacePt.Count, _structure.GeoPts.SlopeOff));

            newlayer.FacePt.Add(new cFacePts(newlayer.FacePt.Count, newlayer.FacePt.Count-1, 0, _structure.GeoPts.MaxXBottom));

            return newlayer;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;

namespace Analysis
{
    /// <summary>
    /// A numbered point of a layer outline, linked to its neighbours by their numbers.
    /// </summary>
    public class cFacePts
    {
        public int ID;
        public int Prev;
        public int Next;
        public PointF Point;

        public cFacePts(int id, int prev, int next, PointF pt)
        {
            ID = id;
            Prev = prev;
            Next = next;
            Point = pt;
        }
    }

    /// <summary>
    /// A straight segment of a layer outline; Bottom marks a segment of the layer's lower boundary.
    /// </summary>
    public class cLine
    {
        public int ID;
        public PointF StartPt;
        public PointF EndPt;
        public bool Bottom;

        public cLine() { }

        public cLine(int id, PointF start, PointF end, int layer, bool bottom)
        {
            ID = id;
            StartPt = start;
            EndPt = end;
            Bottom = bottom;
        }
    }

    /// <summary>
    /// The part of one soil layer that a slice cuts, between two elevations.
    /// </summary>
    public class cLayerInfo
    {
        public double Bottom;
        public double Top;
        public cSoils SoilLayer;

        public cLayerInfo(double bottom, double top, cSoils soil)
        {
            Bottom = bottom;
            Top = top;
            SoilLayer = soil;
        }
    }

    /// <summary>
    /// One vertical slice of a trial failure mass. The corners run bottom-left, top-left, top-right,
    /// bottom-right; Theta is the inclination of the slice base, positive where the base rises with x.
    /// The width passed in is the even spacing of its stretch of ground; a slice cut short at a
    /// break in the ground or at the entry point is narrower, so SliceWidth is taken from the corners.
    /// </summary>
    public class cSlices
    {
        public int ID;
        public PointF[] Slice_pts;
        public double SliceWidth;
        public PointF Midbase;
        public PointF Midtop;
        public double Theta;
        public cSoils Soil = new cSoils();
        public List<cLayerInfo> LayerInfo = new List<cLayerInfo>();
        public double Weight;
        public double qLiveWeight;
        public double qLL2Weight;
        public double qDeadWeight;
        public double qMNDotWeight;
        public float MidWater;
        public float HtofWater;
        public double ru;

        public cSlices(int id, PointF p0, PointF p1, PointF p2, PointF p3, double width, PointF midbase, PointF midtop)
        {
            ID = id;
            Slice_pts = new PointF[] { p0, p1, p2, p3 };
            SliceWidth = p3.X - p0.X;
            Midbase = midbase;
            Midtop = midtop;
            Theta = Math.Atan2(p3.Y - p0.Y, p3.X - p0.X);
        }
    }

    /// <summary>
    /// One trial circle: Point1 where it enters the ground, Point2 the point it is turned about,
    /// Point3 where it leaves, Point4 the face point at the exit; with the centre, radius and results.
    /// </summary>
    public class TFailurePointData
    {
        public int ID;
        public int SliceData;
        public PointF Point1, Point2, Point3, Point4;
        public PointF ABMidPt, CenterPt, CurvePt;
        public double Angle, Radius;
        public double MinBishopFS, MinNormalFS;
        public double TotalArea, TotalWeight;
        public double S_Cli, S_Resisting, S_Driving, S_Ta, S_Tb;
        public double[] GrossArea = new double[2];

        public TFailurePointData(PointF enter, PointF rotation, PointF exit)
        {
            Point1 = enter;
            Point2 = rotation;
            Point3 = exit;
        }

        public TFailurePointData(int id, TFailurePointData src)
        {
            ID = id;
            SliceData = src.SliceData;
            Point1 = src.Point1;
            Point2 = src.Point2;
            Point3 = src.Point3;
            Point4 = src.Point4;
            ABMidPt = src.ABMidPt;
            CenterPt = src.CenterPt;
            CurvePt = src.CurvePt;
            Angle = src.Angle;
            Radius = src.Radius;
            MinBishopFS = src.MinBishopFS;
            MinNormalFS = src.MinNormalFS;
        }
    }
}

/*
 * Searches a wall-and-slope cross-section for circular slip surfaces and their factors of safety.
 * Soil regions become polygons in GlobalVar.LayerData, entry points lie on the ground behind the
 * wall and exit points in front of or on it, and each entry/exit pair seeds arcs of growing
 * radius. Each arc is cut into vertical slices, weighted from the layers and water line, scored by
 * NormalMethod and refined by an iterative Bishop solution. GlobalVar.varc holds the arc in
 * progress and GlobalVar.Global selects the global or compound branch; MakeRegions, DefineRegions
 * and the point definitions must run before either Calc_ method.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using MyUtilities;

namespace Analysis
{
    /// <summary>
    /// Search settings are read through GlobalVar.SlopeDesign rather than through the current
    /// instance. The Selected... values and SearchIncrements therefore only steer a search when set
    /// on the instance stored there. Compound results land in _slope.ArcData and global results in
    /// _slope.BaseData.
    /// </summary>
    public class cSlopeDesign
    {
        #region Variables

        /// <summary>
        /// Multiplier for the step taken along the chord's perpendicular in incRadius: the trial
        /// point moves varccounter × SearchIncrements from the chord midpoint. The compound search
        /// resets it to 1 for each pair and CompoundDesign starts it at 2. GlobalDesign starts it
        /// at the existing midpoint-to-curve-point distance divided by the increment.
        /// </summary>
        public int varccounter;

        /// <summary>
        /// When non-zero, GlobalDesign writes this value into GlobalVar.varc.Radius before its
        /// radius loop; zero leaves the radius found by FindCenters.
        /// </summary>
        public double varradius;

        /// <summary>
        /// One-based entry and exit index ranges that limit the search; a value of 0 or less in
        /// SelectedInput or SelectedOutput turns the matching filter off. For example SelectedInput
        /// 3 with SelectedInputTo 5 analyses only EnterPts[2] to EnterPts[4]. Both Calc_ methods
        /// read these through GlobalVar.SlopeDesign.
        /// </summary>
        public int SelectedInput;
        public int SelectedOutput;
        public int SelectedInputTo;
        public int SelectedOutputTo;
        /// <summary>
        /// Radius limits applied in incRadius; a value of -1 or lower disables a limit. Passing the
        /// maximum makes incRadius return false, while falling below the minimum sets the radius to
        /// 0, and either outcome ends the radius loops in CompoundDesign and GlobalDesign.
        /// </summary>
        public double SelectedRadiusMin;
        public double SelectedRadiusMax;
        /// <summary>
        /// Length of each radius step in incRadius; the global search also slides its rotation
        /// point right by this amount. GlobalDesign replaces a value of 0 or less with 1 and shows
        /// a message.
        /// </summary>
        public double SearchIncrements;
        public double PointIncrements;
        private cSection thesection;
        /// <summary>
        /// Point spacing as a fraction of wall height. DefineInputPoints and
        /// DefineExitPoints(double) set it to their percentage argument divided by 100 and multiply
        /// it by GradeTop.Y. With 5 and a grade top at 4, points lie 0.05 × 4 = 0.2 apart.
        /// </summary>
        private double incrmnt = 0.2;

        public cSection _Section
        {
            get
            {
                return thesection;
            }

            set
            {
                thesection = value;
            }
        }

        #endregion
        #region Constructors
        /// <summary>
        /// Slope model that every other method dereferences; it stays null when the constructor
        /// finds no wall design, so no analysis method can run on such an instance.
        /// </summary>
        public cSlopeStructure _slope = null;
        /// <summary>
        /// Region polygons created by MakeRegions with IDs 1 to 6 and shaped by DefineRegions.
        /// RockFill is only created when gravel data is set, and otherwise stays null or keeps an
        /// earlier object.
        /// </summary>
        public cDSNLayerData Fndn = null;
        public cDSNLayerData Wall = null;
        public cDSNLayerData LevelingPad = null;
        public cDSNLayerData ReinforcedFill = null;
        public cDSNLayerData RetainedFill = null;
        public cDSNLayerData RockFill = null;
        /// <summary>
        /// Candidate arc ends. FacePts is filled index-for-index with ExitPts only by the
        /// parameterless DefineExitPoints, and Calc_Compound_Stability reads FacePts[selectedexit].
        /// The compound search therefore depends on that method rather than on the
        /// DefineExitPoints(double) overload, which fills ExitPts alone.
        /// </summary>
        public List<PointF> EnterPts = null;
        public List<PointF> ExitPts = null;
        public List<PointF> FacePts = null;

        /// <summary>
        /// Builds the slope model only when the section has a wall design and the passed wall has
        /// blocks; otherwise it shows a message and leaves _slope null. On success it starts empty
        /// per-arc slice storage and resets the shared global slice lists. It then derives the face
        /// soil used for the wall region from block index 1, so at least two wall blocks are
        /// needed.
        /// </summary>
        public cSlopeDesign(cSection section, cWallStructure vslope, cDesign vdesign)
        {
            _Section = section;

            if ((section.TheWalls == null
                        && section.TheWall == null) || vslope.WallBlocks.Count == 0)
            {
                MessageBox.Show("No wall design has been done, please do a gravity " + Environment.NewLine + "or reinforced design first.");
            }
            else
            {
                _slope = new cSlopeStructure(_Section, _Section.TheWall);
                _slope._section = _Section;

                _slope.Slices = new List<List<cSlices>>();
                _slope.SliceData = new List<cSlices>();

                GlobalVar.slicedata = new List<cSlices>();
                GlobalVar.baseslicedata = new List<cSlices>();

                // Face soil. One vendor name gets a fixed 34 degree friction angle and 100 psf
                // cohesion at block density. Other blocks with concrete volume get zero strength
                // and a volume-weighted unit weight of concrete and drainage-stone infill:
                // Concrete_Vol 0.6 at 22 with Granular_V 0.4 at 19 gives (13.2 + 7.6) / 1.0 =
                // 20.8. Blocks without concrete volume use the block density.
                if (GlobalVar.BlockVendor.CompanyName == "Envirolok")
                    _slope.BlockFace = new cSoils(Util.Radians(34), Util.psf_kNm2(100), _slope.WallBlocks[1].Density_M, "Face", 0.3);
                else
                    if (_slope.WallBlocks[1].Concrete_Vol > 0)
                    _slope.BlockFace = new cSoils(Util.Radians(0), Util.psf_kNm2(0), (_slope.WallBlocks[1].Concrete_Vol * _slope.WallBlocks[1].Density_M + _slope.WallBlocks[1].Granular_V * GlobalVar.Preferences.DrainageStone) / (_slope.WallBlocks[1].Concrete_Vol + _slope.WallBlocks[1].Granular_V), "Face", 0.3);
                else
                    _slope.BlockFace = new cSoils(Util.Radians(0), Util.psf_kNm2(0), _slope.WallBlocks[1].Density_M, "Face", 0.3);
            }
        }
        #endregion

        /// <summary>
        /// Finds the block whose elevation band holds velevation, where block b spans from its own
        /// origin Y up to block b-1's origin Y, so block origins are expected to fall as the index
        /// rises. vorigin gets the block's front origin and vbackpt the point Length further right
        /// at the same Y. The loop does not break, so the last matching block wins. When no block
        /// matches, both refs keep what the caller passed in.
        /// </summary>
        public void FindBlockOrigin(double velevation, ref PointF vorigin, ref PointF vbackpt)
        {
            for (int b = 1; b < _slope._section.TheWall.WallBlocks.Count; b++)
                if (velevation >= _slope._section.TheWall.WallBlocks[b].Origin.Y &&
                  velevation <= _slope._section.TheWall.WallBlocks[b - 1].Origin.Y)
                {
                    vorigin = _slope._section.TheWall.WallBlocks[b].Origin;
                    vbackpt = new PointF((float)(_slope._section.TheWall.WallBlocks[b].Origin.X + _slope._section.TheWall.WallBlocks[b].Length),
                              _slope._section.TheWall.WallBlocks[b].Origin.Y);
                }
        }

        /// <summary>
        /// Builds exit points on or in front of the wall blocks together with matching face points,
        /// one pair per entry in both lists. Gravity walls of vendors other than the one checked
        /// take one pair per block. Every other case steps up the wall in block-height increments
        /// from the embedment height to the wall height.
        /// </summary>
        public void DefineExitPoints()
        {
            double wallheight = 0;
            // Block height used as the elevation step: block 1's height normally, and block 0's
            // when a gravity wall has a single block. The vendor name checked below always uses
            // block 0's height.
            if (GlobalVar.Gravity)
            {
                if (_slope._section.TheWall.WallBlocks.Count > 1)
                    wallheight = _slope._section.TheWall.WallBlocks[1].Height_M;
                else
                    wallheight = _slope._section.TheWall.WallBlocks[0].Height_M;
            }
            else
                wallheight = _slope._section.TheWall.WallBlocks[1].Height_M;

            if (GlobalVar.BlockVendor.CompanyName == "Envirolok")
                wallheight = _slope._section.TheWall.WallBlocks[0].Height_M;

            // Existing lists are cleared rather than replaced, so any other holder of the same
            // list objects sees the new points.
            if (ExitPts == null)
                ExitPts = new List<PointF>();
            else
                ExitPts.Clear();

            if (FacePts == null)
                FacePts = new List<PointF>();
            else
                FacePts.Clear();

            PointF pinpt, foundcurvebelowground, sliceover;
            // Walks the blocks from the last index down to 0. The exit point is the block's back
            // corner (origin plus Length), or its front origin when the wall has no face. The face
            // point is always the front origin, so FacePts[i] and ExitPts[i] describe the same
            // block.
            if (GlobalVar.Gravity && GlobalVar.BlockVendor.CompanyName != "Envirolok")
            {
                for (int b = _slope._section.TheWall.WallBlocks.Count - 1; b > -1; b--)
                {
                    pinpt = new PointF();
                    foundcurvebelowground = new PointF();
                    if (_slope.noFace)
                        pinpt = new PointF((float)_slope._section.TheWall.WallBlocks[b].Origin.X,
                    (float)_slope._section.TheWall.WallBlocks[b].Origin.Y);
                    else
                        pinpt = new PointF((float)(_slope._section.TheWall.WallBlocks[b].Origin.X +
                    _slope._section.TheWall.WallBlocks[b].Length),
                    (float)_slope._section.TheWall.WallBlocks[b].Origin.Y);

                    ExitPts.Add(pinpt);

                    foundcurvebelowground = new PointF((float)_slope._section.TheWall.WallBlocks[b].Origin.X,
                    (float)_slope._section.TheWall.WallBlocks[b].Origin.Y);
                    FacePts.Add(foundcurvebelowground);
                }
            }
            else
            {
                int vindex = 0;
                // Starts at the block-height multiple nearest the embedment elevation, and at
                // least the first. Convert.ToInt32 rounds half to even: with Embed.Y 0.45 and
                // height 0.2 the quotient 2.25 gives 2. The first elevation is then 0.4, followed
                // by 0.6, 0.8 and so on while they stay below Geometry.Ht.
                vindex = Convert.ToInt32((_slope.GeoPts.Embed.Y) / wallheight);
                if (vindex < 1)
                    vindex = 1;

                sliceover = new PointF(0, 0);
                foundcurvebelowground = new PointF(0, 0);

                // sliceover and foundcurvebelowground are not reset between passes, so an
                // elevation that FindBlockOrigin cannot place repeats the previous block's points.
                // The exit is the back point unless there is no face, and the face point is always
                // the block origin.
                do
                {
                    FindBlockOrigin((vindex) * wallheight, ref sliceover, ref foundcurvebelowground);

                    if (_slope.noFace)
                        ExitPts.Add(sliceover);
                    else
                        ExitPts.Add(foundcurvebelowground);

                    FacePts.Add(sliceover);
                    vindex++;
                }
                while (vindex * wallheight < _slope.Geometry.Ht);
            }
        }

        /// <summary>
        /// Compound search. For each entry/exit pair it seeds an arc through the pair with the
        /// chord midpoint as the third point and grows it through CompoundDesign. At the end it
        /// orders _slope.ArcData so that the lowest Bishop factor comes first. It requires
        /// EnterPts, ExitPts, FacePts and the Wall and ReinforcedFill regions, and reports progress
        /// through setprogressbar as a percentage.
        /// </summary>
        public void Calc_Compound_Stability(dSetProgessBar setprogressbar)
        {

            // Compound mode switches GetBottomPoint, CalculateSlices, NormalMethod, Bishop and
            // FindCenters onto their wall-face branches.
            GlobalVar.Global = false;
            _slope.ArcData.Clear();

            // Without a face, slices inside the wall region take reinforced-fill soil; otherwise
            // they take the block face soil built in the constructor.
            if (_slope.noFace)
                Wall.Soils = ReinforcedFill.Soils;
            else
                Wall.Soils = _slope.BlockFace;

            int selectedentry = 0;
            int selectedexit = 0;

            // Converts the one-based selections to zero-based starting indices and clamps them to
            // the last point; with no selection both start at 0.
            if (GlobalVar.SlopeDesign.SelectedInput > 0)
                selectedentry = GlobalVar.SlopeDesign.SelectedInput - 1;
            if (GlobalVar.SlopeDesign.SelectedOutput > 0)
                selectedexit = GlobalVar.SlopeDesign.SelectedOutput - 1;


            System.Collections.Generic.List<cSlices> vslicedata = new System.Collections.Generic.List<cSlices>();

            if (selectedentry > EnterPts.Count - 1)
                selectedentry = EnterPts.Count - 1;

            if (selectedexit > ExitPts.Count - 1)
                selectedexit = ExitPts.Count - 1;

            // Primes GlobalVar.varc with an arc through the first pair: the midpoint of entry (10,
            // 5) and exit (-1, 0) is (4.5, 2.5). The loop below rebuilds the arc for every pair,
            // including this one.
            PointF PointofRotation = new PointF((EnterPts[selectedentry].X + ExitPts[selectedexit].X) / 2, (EnterPts[selectedentry].Y + ExitPts[selectedexit].Y) / 2);

            GlobalVar.varc = new TFailurePointData(EnterPts[selectedentry], PointofRotation, ExitPts[selectedexit]);
            GlobalVar.varc.ID = GlobalVar.varc.ID + 1;
            GlobalVar.varc.Point4 = (PointF)FacePts[selectedexit];

            FindCenters(GlobalVar.varc.Point2);


            varccounter = 1;
            incRadius(GlobalVar.SlopeDesign.SearchIncrements);


            do
            {
                // Progress is the share of the entry points' X span already passed: entries from X
                // 2 to 12 with the current one at 7 give 50 percent. Values above 100 are not
                // reported.
                int percent_complete = (int)((EnterPts[selectedentry].X - EnterPts[0].X) / (EnterPts[EnterPts.Count - 1].X - EnterPts[0].X) * 100);
                if (percent_complete <= 100)
                    setprogressbar(percent_complete);

                do // for each exit point
                {
                    // An entry outside the selected range advances selectedexit on every pass, so
                    // the inner loop runs out without analysing any exit for that entry. An exit
                    // outside its range is simply skipped. A continue inside a do-while still
                    // checks the while condition.
                    if (GlobalVar.SlopeDesign.SelectedInput > 0)
                    {
                        if (selectedentry < GlobalVar.SlopeDesign.SelectedInput - 1)
                        {
                            selectedexit++;
                            continue;
                        }
                        if (selectedentry > GlobalVar.SlopeDesign.SelectedInputTo - 1)
                        {
                            selectedexit++;
                            continue;
                        }
                    }
                    if (GlobalVar.SlopeDesign.SelectedOutput > 0)
                    {
                        if (selectedexit < GlobalVar.SlopeDesign.SelectedOutput - 1)
                        {
                            selectedexit++;
                            continue;
                        }
                        if (selectedexit > GlobalVar.SlopeDesign.SelectedOutputTo - 1)
                        {
                            selectedexit++;
                            continue;
                        }
                    }
                    // Each pair gets a fresh arc whose third point is the chord midpoint. Point4
                    // records the wall face point that belongs to the same exit index; it later
                    // bounds the compound slices on the left.
                    PointofRotation = new PointF((EnterPts[selectedentry].X + ExitPts[selectedexit].X) / 2, (EnterPts[selectedentry].Y + ExitPts[selectedexit].Y) / 2);

                    GlobalVar.varc = new TFailurePointData(EnterPts[selectedentry], PointofRotation, ExitPts[selectedexit]);
                    GlobalVar.varc.ID = GlobalVar.varc.ID + 1;

                    GlobalVar.varc.Point4 = (PointF)FacePts[selectedexit];

                    // FindCenters replaces Point2 with the arc's curve point. incRadius then takes
                    // one step (varccounter is 1 here) along the chord perpendicular, and the next
                    // FindCenters re-fits through the resulting Point2. A false result means the
                    // centre fell below the entry point, so the pair is skipped.
                    FindCenters(PointofRotation);
                    incRadius(GlobalVar.SlopeDesign.SearchIncrements);

                    vslicedata.Clear();

                    if (!FindCenters(GlobalVar.varc.Point2))
                    {
                        selectedexit++;
                        continue;
                    }

                    // Walks radii for this pair from varccounter 2 upward; the counter is reset to
                    // 1 for the next exit.
                    CompoundDesign(1);

                    selectedexit++;
                    varccounter = 1;
                }
                while (selectedexit < ExitPts.Count);

                selectedentry++;
                selectedexit = 0;
                varccounter = 1;
            }
            while (selectedentry < EnterPts.Count);

            // Sorted ascending by MinBishopFS, so ArcData[0] is the critical arc.
            _slope.ArcData.Sort((p1, p2) => p1.MinBishopFS.CompareTo(p2.MinBishopFS)); // sorts by factor of safety
        }

        /// <summary>
        /// Pullout resistance of a reinforcement layer, capped by its long-term strength ltds. It
        /// uses the fourth entry of GlobalVar.LayerData, which DefineRegions fills with the
        /// reinforced fill: 2 × Le × overburden × γ × tan φ, scaled by 0.9 and divided by 1.5. With
        /// Le 2, overburden 3, γ 19 and tan φ 0.6 this gives 136.8 × 0.9 / 1.5 = 82.08. An ltds of
        /// 50 would be returned instead.
        /// </summary>
        private double calcPullout(double Slht, double ReinLength, double ltds)
        {
            double calldsn = 2 * ReinLength * Slht * GlobalVar.LayerData[3].Soils.Gamma * Math.Tan(GlobalVar.LayerData[3].Soils.Phi) * 0.9 / 1.5;

            if (calldsn < ltds)
                return calldsn;
            else
                return ltds;
        }

        /// <summary>
        /// Totals the width (sumc) and weight (sumv) of the slices lying left of the exit. It reads
        /// from index 0 until the first slice whose mid-base X reaches Point3.X; CalculateSlices
        /// orders slices left to right. Each slice's weight is added once for every entry in its
        /// LayerInfo. The loop has no count bound, so it depends on some slice reaching Point3.
        /// </summary>
        private void calcFace(ref double sumc, ref double sumv, List<cSlices> vslicedata)
        {
            int k = 0;
            double tv = 0;
            double tc = 0;

            for (k = 0; vslicedata[k].Midbase.X < GlobalVar.varc.Point3.X; k++)
            {
                tc = tc + vslicedata[k].SliceWidth;
                for (int i = vslicedata[k].LayerInfo.Count() - 1; i >= 0; i--)
                {
                    if (i == vslicedata[k].LayerInfo.Count() - 1)
                    {
                        tv += vslicedata[k].Weight;
                    }
                    else
                        tv += vslicedata[k].Weight;
                }
            }

            sumv = tv;
            sumc = tc;
        }

        /// <summary>
        /// Shear resistance of the wall face for a normal force and contact length. The first
        /// reinforcement layer within 0.1 ft of the face point's elevation supplies a connection
        /// strength, normal × tan(PeakSlope1) + PeakIntercept1_M. The block interface strength uses
        /// block 1: length × Intercept_M + normal × tan(Slope). The result is the smaller of the
        /// two when a positive connection value exists, otherwise the block value.
        /// </summary>
        private double calcFaceResistance(double normal, double length)
        {
            bool foundshear = false;
            double facesoil = 0;
            double baseshear = 0;
            double reinshear = 0;

            for (int i = 0; i < _slope.Reinforcing.Count; i++)
                if (Math.Abs(_slope.Reinforcing[i].Origin.Y - GlobalVar.varc.Point4.Y) < Util.ft_mt(0.1))
                {
                    reinshear = normal * Math.Tan(_slope.Reinforcing[i].Connrec.PeakSlope1) + _slope.Reinforcing[i].Connrec.PeakIntercept1_M;
                    foundshear = true;
                    break;
                }
            if (!foundshear)
            {
                if (_slope.WallBlocks != null && _slope.WallBlocks.Count > 0)
                {
                    facesoil = normal * Math.Tan(_slope.WallBlocks[1].Slope) + _slope.WallBlocks[1].Intercept_M;
                }
            }

            if (GlobalVar.Global)
            {
                facesoil = length * _slope.WallBlocks[1].Intercept_M + normal * Math.Tan(_slope.WallBlocks[1].Slope);
                if (reinshear > 0)
                    return Math.Min(reinshear, facesoil);
                else
                    return facesoil;
            }
            else
            {
                // In compound mode, an exit within 0.1 ft of zero elevation counts as a slide
                // along the wall base. Only the base shear from the slope model is then used, and
                // the face and connection values are not.
                if (GlobalVar.varc.Point3.Y < Util.ft_mt(0.1))
                {
                    baseshear = _slope.GetBaseShear(normal);

                    return baseshear;
                }
                else
                {
                    facesoil = length * _slope.WallBlocks[1].Intercept_M + normal * Math.Tan(_slope.WallBlocks[1].Slope);
                    if (reinshear > 0)
                        return Math.Min(reinshear, facesoil);
                    else
                        return facesoil;

                }
            }
        }

        /// <summary>
        /// Ordinary method of slices, giving the seed for Bishop. Resisting sum1 adds c × width +
        /// (1 − ru) × W × cos θ × tan φ per slice, and driving sum3 adds W × sin θ plus the seismic
        /// term. sum2 adds the face resistance at the exit and sum6 the reinforcement pullouts. The
        /// factor (sum1 + sum2 + sum6) / sum3 is stored in GlobalVar.varc.MinNormalFS and returned.
        /// rotation scales each slice's base angle to set the reinforcement force direction.
        /// </summary>
        public double NormalMethod(double rotation, List<cSlices> vslicesdata)
        {
            int b, j;
            double Soillength, slicetop, sum1, sum2, sum3, sum4, sum5, sum6;
            double[] StrGnd = new double[4];
            double[] FaceGnd = new double[4];

            sum1 = 0; sum2 = 0; sum3 = 0; sum4 = 0; sum5 = 0; sum6 = 0;

            for (int x = 0; x < vslicesdata.Count; x++)
            {
                // Slices with no layer data carry no soil strength and are left out of every sum.
                if (vslicesdata[x].LayerInfo.Count == 0)
                    continue;
                Soillength = vslicesdata[x].SliceWidth;
                slicetop = vslicesdata[x].Midtop.Y - vslicesdata[x].Midbase.Y;
                double tmpsum4 = vslicesdata[x].Weight;

                // Compound mode only analyses slices starting at or right of the exit. Slices over
                // the wall face, left of Point3, contribute only through calcFace.
                if (!GlobalVar.Global)
                {
                    if (vslicesdata[x].Slice_pts[0].X >= GlobalVar.varc.Point3.X) // if not point 3, adjust q for bench
                    {
                        // The slice starting exactly at Point3 takes no surcharge. Instead
                        // calcFace totals the width (sum4) and weight (sum5) of the slices in
                        // front of it for the face term below.
                        if (vslicesdata[x].Slice_pts[0].X == GlobalVar.varc.Point3.X)
                            calcFace(ref sum4, ref sum5, vslicesdata);
                        else
                        {
                            // Each surcharge applies only to slices lying strictly inside its
                            // strip, from the load offset to its end point, as load × slice width:
                            // a live load of 12 on a slice 0.5 wide adds 6. The two MNDot strips
                            // add into one field, so a slice inside both gets that load twice.
                            if (vslicesdata[x].Slice_pts[1].X > _slope.GeoPts.LLOffset.X &&
                              vslicesdata[x].Slice_pts[2].X < _slope.GeoPts.SlopeOffLLW.X)
                                vslicesdata[x].qLiveWeight = _slope.Geometry.LiveLoad * Soillength;
                            else
                                vslicesdata[x].qLiveWeight = 0;

                            if (vslicesdata[x].Slice_pts[1].X > _slope.GeoPts.LL2Offset.X &&
                            vslicesdata[x].Slice_pts[2].X < _slope.GeoPts.SlopeOffLL2W.X)
                                vslicesdata[x].qLL2Weight = _slope.Geometry.LiveLoad2 * Soillength;
                            else
                                vslicesdata[x].qLL2Weight = 0;

                            if (vslicesdata[x].Slice_pts[1].X > _slope.GeoPts.DLOffset.X &&
                                vslicesdata[x].Slice_pts[2].X < _slope.GeoPts.SlopeOffDLW.X)
                                vslicesdata[x].qDeadWeight = _slope.Geometry.DeadLoad * Soillength;
                            else
                                vslicesdata[x].qDeadWeight = 0;

                            if (vslicesdata[x].Slice_pts[1].X > _slope.GeoPts.MNDotOffset.X &&
                                vslicesdata[x].Slice_pts[2].X < _slope.GeoPts.SlopeOffMNDotW.X)
                                vslicesdata[x].qMNDotWeight = _slope.Geometry.MNDotLoad * Soillength;
                            else
                                vslicesdata[x].qMNDotWeight = 0;

                            if (vslicesdata[x].Slice_pts[1].X > _slope.GeoPts.MNDotOffset2.X &&
                                vslicesdata[x].Slice_pts[2].X < _slope.GeoPts.SlopeOffMNDotW2.X)
                                vslicesdata[x].qMNDotWeight += _slope.Geometry.MNDotLoad * Soillength;
                            else
                                vslicesdata[x].qMNDotWeight += 0;

                            tmpsum4 = tmpsum4 + vslicesdata[x].qLiveWeight + vslicesdata[x].qLL2Weight + vslicesdata[x].qDeadWeight + vslicesdata[x].qMNDotWeight;
                        }

                        // A slice with no net downward load after the buoyancy correction in
                        // SetLayerDataToSlices is skipped.
                        if (tmpsum4 <= 0)
                            continue;

                        // StrGnd[2] is half the slice load times SeismicAm, acting as a horizontal
                        // force, and StrGnd[3] is its lever arm, (R − h/2 × cos θ) × cos θ with h
                        // the slice height. The driving sum later adds force × lever / R, turning
                        // the moment into an equivalent force on the arc. With seismic off all
                        // three are zero and the term vanishes.
                        if (_slope.Seismic.SeismicOn)
                        {
                            StrGnd[1] = (tmpsum4 - _slope.Geometry.LiveLoad) * _slope.Seismic.fKv;
                            StrGnd[2] = tmpsum4 * _slope.Seismic.SeismicAm / 2;
                            StrGnd[3] = (GlobalVar.varc.Radius - slicetop / 2 * Math.Cos(vslicesdata[x].Theta)) * Math.Cos(vslicesdata[x].Theta);
                        }
                        else
                        {
                            StrGnd[1] = 0;
                            StrGnd[2] = 0;
                            StrGnd[3] = 0;
                        }

                        StrGnd[0] = GlobalVar.varc.Radius;
                        // A reinforcement layer counts in a slice when its elevation lies in
                        // [bottom-left Y, bottom-right Y) of the slice base and it reaches past
                        // the mid-base. The embedment Le is the shorter part on either side of the
                        // mid-base: origin X 0, length 5 and mid-base X 1.5 give min(1.5, 3.5) =
                        // 1.5. The pullout adds Tr × cos(θ − rotation × θ), which is the full
                        // force when rotation is 1.
                        if (!_slope.noRein)
                            for (int i = 0; i < _slope.Reinforcing.Count; i++)
                                if (_slope.Reinforcing[i].Origin.Y >= vslicesdata[x].Slice_pts[0].Y && _slope.Reinforcing[i].Origin.Y < vslicesdata[x].Slice_pts[3].Y)
                                    if (_slope.Reinforcing[i].Origin.X + _slope.Reinforcing[i].Lngth > vslicesdata[x].Midbase.X)
                                    {
                                        b = i;
                                        double theta = rotation * vslicesdata[x].Theta;
                                        double Le;
                                        if (Math.Abs(vslicesdata[x].Midbase.X - _slope.Reinforcing[b].Origin.X) < Math.Abs(_slope.Reinforcing[b].Origin.X +
                                            _slope.Reinforcing[i].Lngth - vslicesdata[x].Midbase.X))
                                            Le = vslicesdata[x].Midbase.X - _slope.Reinforcing[b].Origin.X;
                                        else
                                            Le = _slope.Reinforcing[b].Origin.X + _slope.Reinforcing[i].Lngth - vslicesdata[x].Midbase.X;
                                        double Tr = calcPullout(slicetop, Le, _slope.Reinforcing[b].LTDS);
                                        sum6 = sum6 + Tr * Math.Cos(vslicesdata[x].Theta - theta);
                                    }

                        // Compound only. With a face, slices whose mid-base lies between the face
                        // point and the exit take the soil of the fifth LayerData entry, the
                        // retained fill in DefineRegions' order. Without a face, slices at or left
                        // of the exit take the weaker of connection and reinforcement shear, width
                        // × intercept + weight × tan(angle) from sum4 and sum5. This is done for
                        // every layer no lower than 0.2 below the exit, and a later layer
                        // overwrites an earlier one.
                        if (!GlobalVar.Global)
                        {
                            if (!_slope.noFace)
                            {
                                if (vslicesdata[x].Midbase.X > GlobalVar.varc.Point4.X && vslicesdata[x].Midbase.X < GlobalVar.varc.Point3.X)
                                {
                                    vslicesdata[x].Soil.Phi = GlobalVar.LayerData[4].Soils.Phi;
                                    vslicesdata[x].Soil.Coh = GlobalVar.LayerData[4].Soils.Coh;
                                    vslicesdata[x].Soil.Gamma = GlobalVar.LayerData[4].Soils.Gamma;
                                }
                            }
                            else if (vslicesdata[x].Slice_pts[1].X <= GlobalVar.varc.Point3.X)
                            {
                                for (j = 0; j < _slope.Reinforcing.Count; j++)

                                    if (_slope.Reinforcing[j].Origin.Y + 0.2 >= GlobalVar.varc.Point3.Y)

                                        if (sum4 * _slope.Reinforcing[j].Connrec.PeakIntercept1_M + sum5 * Math.Tan(_slope.Reinforcing[j].Connrec.PeakSlope1)
                                          < sum4 * _slope.Reinforcing[j].Shearrec.Intercept_M + sum5 * Math.Tan(Util.Radians(_slope.Reinforcing[j].Shearrec.Slope)))
                                        {
                                            vslicesdata[x].Soil.Phi = _slope.Reinforcing[j].Connrec.PeakSlope1;
                                            vslicesdata[x].Soil.Coh = _slope.Reinforcing[j].Connrec.PeakIntercept1_M;
                                        }
                                        else
                                        {
                                            vslicesdata[x].Soil.Phi = Util.Radians(_slope.Reinforcing[j].Shearrec.Slope);
                                            vslicesdata[x].Soil.Coh = _slope.Reinforcing[j].Shearrec.Intercept_M;
                                        }
                            }
                        }

                        // The slice whose top-left corner sits on the exit carries the face term
                        // instead of the normal sums. A base exit (Point3.Y exactly 0) uses the
                        // foundation's passive coefficient Kp = (1 + sin φ)/(1 − sin φ) with the
                        // leveling-pad soil at index 1. Higher exits use no passive term and the
                        // wall soil at index 2. With φ 30°, Kp = 1.5/0.5 = 3; γ 18 and embedment
                        // 0.6 give passive 0.5 × 18 × 0.36 × 3 = 9.72.
                        if (vslicesdata[x].Slice_pts[1].X == GlobalVar.varc.Point3.X && !GlobalVar.Global)
                        {
                            double diffxbykp;
                            if (GlobalVar.varc.Point3.Y == (float)0)
                            {
                                if (_slope.Geometry.LPThickness == 0.0)
                                    diffxbykp = (1.0 + Math.Sin(GlobalVar.LayerData[0].Soils.Phi)) / (1.0 - Math.Sin(GlobalVar.LayerData[0].Soils.Phi));
                                else
                                    diffxbykp = (1.0 + Math.Sin(GlobalVar.LayerData[0].Soils.Phi)) / (1.0 - Math.Sin(GlobalVar.LayerData[0].Soils.Phi));
                                b = 1;
                            }
                            else
                            {
                                diffxbykp = 0;
                                b = 2;
                            }
                            double passive = 0.5 * GlobalVar.LayerData[0].Soils.Gamma * Util.Square(_slope.Geometry.Embed) * diffxbykp;
                            FaceGnd[0] = sum4 * GlobalVar.LayerData[b].Soils.Coh + sum5 * Math.Tan(GlobalVar.LayerData[b].Soils.Phi) + passive;

                            // With no face the force is horizontal (angle 0) and adds FaceGnd[0] ×
                            // cos θ. With a face, both components are fixed at ppf_knm(200),
                            // giving an angle of atan(1) = 45° and a magnitude of √2 times that
                            // value. The projection cos(θ − angle) of the force is added to sum2.
                            if (_slope.noFace)
                            {
                                FaceGnd[1] = 0;
                                FaceGnd[2] = 0;
                            }
                            else
                            {
                                FaceGnd[0] = Util.ppf_knm(200);
                                FaceGnd[1] = Util.ppf_knm(200);
                                if (FaceGnd[0] > 0)
                                    FaceGnd[2] = Math.Atan(FaceGnd[1] / FaceGnd[0]);
                                else
                                    FaceGnd[2] = Math.PI / 2;
                            }

                            FaceGnd[3] = Math.Sqrt(Util.Square(FaceGnd[0]) + Util.Square(FaceGnd[1]));
                            sum2 = sum2 + FaceGnd[3] * Math.Cos(vslicesdata[x].Theta - FaceGnd[2]);
                        }
                        else
                        {
                            sum1 = sum1 + vslicesdata[x].LayerInfo[0].SoilLayer.Coh * Soillength + (1 - vslicesdata[x].ru) *
                              tmpsum4 * Math.Cos(vslicesdata[x].Theta) * Math.Tan(vslicesdata[x].LayerInfo[0].SoilLayer.Phi);
                            sum3 = sum3 + tmpsum4 * Math.Sin(vslicesdata[x].Theta) + StrGnd[2] * StrGnd[3] / StrGnd[0];
                        }
                    }
                }
                else
                {
                    // Global mode: every slice counts, and the surcharge strips use inclusive
                    // bounds. qMNDotWeight is not assigned in this branch, so the slice keeps
                    // whatever value it already holds.
                    if (vslicesdata[x].Slice_pts[1].X >= _slope.GeoPts.LLOffset.X && vslicesdata[x].Slice_pts[2].X <= _slope.GeoPts.SlopeOffLLW.X)
                        vslicesdata[x].qLiveWeight = _slope.Geometry.LiveLoad * Soillength;
                    else
                        vslicesdata[x].qLiveWeight = 0;

                    if (vslicesdata[x].Slice_pts[1].X >= _slope.GeoPts.LL2Offset.X && vslicesdata[x].Slice_pts[2].X <= _slope.GeoPts.SlopeOffLL2W.X)
                        vslicesdata[x].qLL2Weight = _slope.Geometry.LiveLoad2 * Soillength;
                    else
                        vslicesdata[x].qLL2Weight = 0;

                    if (vslicesdata[x].Slice_pts[1].X >= _slope.GeoPts.DLOffset.X && vslicesdata[x].Slice_pts[2].X <= _slope.GeoPts.SlopeOffDLW.X)
                        vslicesdata[x].qDeadWeight = _slope.Geometry.DeadLoad * Soillength;
                    else
                        vslicesdata[x].qDeadWeight = 0;

                    tmpsum4 = tmpsum4 + vslicesdata[x].qLiveWeight + vslicesdata[x].qLL2Weight + vslicesdata[x].qDeadWeight + vslicesdata[x].qMNDotWeight;
                    if (_slope.Seismic.SeismicOn)
                    {
                        // The vertical seismic force leaves out both live loads.
                        StrGnd[1] = (tmpsum4 - vslicesdata[x].qLiveWeight - vslicesdata[x].qLL2Weight) * _slope.Seismic.fKv; // vertical acceleration effect
                        StrGnd[2] = tmpsum4 * _slope.Seismic.SeismicAm / 2;
                        StrGnd[3] = (GlobalVar.varc.Radius - slicetop / 2 * Math.Cos(vslicesdata[x].Theta)) * Math.Cos(vslicesdata[x].Theta);
                    }
                    else
                    {
                        StrGnd[1] = 0;
                        StrGnd[2] = 0;
                        StrGnd[3] = 0;
                    }
                    StrGnd[0] = GlobalVar.varc.Radius;

                    if (!_slope.noRein)
                        for (int i = 0; i < _slope.Reinforcing.Count; i++)
                            if (_slope.Reinforcing[i].Origin.Y >= vslicesdata[x].Slice_pts[0].Y &&
                              _slope.Reinforcing[i].Origin.Y < vslicesdata[x].Slice_pts[3].Y)
                                if (_slope.Reinforcing[i].Origin.X + _slope.Reinforcing[i].Lngth > vslicesdata[x].Midbase.X)
                                {
                                    b = i;
                                    double theta = rotation * vslicesdata[x].Theta;
                                    double Le;
                                    if (Math.Abs(vslicesdata[x].Midbase.X - _slope.Reinforcing[b].Origin.X) < Math.Abs(_slope.Reinforcing[b].Origin.X +
                                      _slope.Reinforcing[i].Lngth - vslicesdata[x].Midbase.X))
                                        Le = vslicesdata[x].Midbase.X - _slope.Reinforcing[b].Origin.X;
                                    else
                                        Le = _slope.Reinforcing[b].Origin.X + _slope.Reinforcing[i].Lngth - vslicesdata[x].Midbase.X;
                                    double Tr = calcPullout(slicetop, Le, _slope.Reinforcing[b].LTDS);
                                    sum6 = sum6 + Tr * Math.Cos(vslicesdata[x].Theta - theta);
                                }

                    sum1 = sum1 + vslicesdata[x].LayerInfo[0].SoilLayer.Coh * Soillength + (1 - vslicesdata[x].ru) *
                      tmpsum4 * Math.Cos(vslicesdata[x].Theta) * Math.Tan(vslicesdata[x].LayerInfo[0].SoilLayer.Phi);
                    sum3 = sum3 + tmpsum4 * Math.Sin(vslicesdata[x].Theta) + StrGnd[2] * StrGnd[3] / StrGnd[0];
                }
            }


            // Negative resisting is floored at 0 and negative driving is replaced with 0.001, so
            // the ratio keeps a sign the check below can accept or reject. Double division by zero
            // yields infinity or NaN rather than an exception. When the factor is not above 0.001
            // or sum1 is not above 1, GlobalVar.varc.MinNormalFS is returned with whatever value
            // it already holds.
            if (sum1 < 0)
                sum1 = 0;

            if (sum3 < 0)
                sum3 = 0.001;

            try
            {
                if ((sum1 + sum2) / sum3 + sum6 / sum3 > 0.001 && sum1 > 1)
                {
                    GlobalVar.varc.MinNormalFS = (sum1 + sum2) / sum3 + sum6 / sum3;

                    return GlobalVar.varc.MinNormalFS;
                }
            }
            catch
            {
                MessageBox.Show("error in Normal Method");
            }
            return GlobalVar.varc.MinNormalFS;
        }

        /// <summary>
        /// Simplified Bishop iteration seeded with MinNormalFS. Each pass recomputes the sums with
        /// m = cos θ + sin θ × tan φ / F, held in the variable named passive. The new factor is
        /// then averaged with the previous one: previous 1.2 and computed 1.4 give 1.3. It stops
        /// when two passes differ by at most 0.01, after more than 20 passes, or when F is not
        /// positive. It returns -1 for a slice without layers and 0 when the driving sum is not
        /// positive.
        /// </summary>
        private double Bishop(double rotation, System.Collections.Generic.List<cSlices> vslicesdata)
        {
            int b, j;
            double Soillength, slicetop, currentFS;
            double sum1 = 0.0, sum2 = 0.0, sum3 = 0.0, sum4 = 0.0, sum5 = 0.0, sum6 = 0.0, sum7 = 0.0;
            double sum8 = 0.0, sum9 = 0.0, sum10 = 0.0;

            double seismicseismic, seismicradius, seismiclever;
            double seismicface = 0.0;
            double cosalpha = 0.0, reinlength, passive, curCohAndPhi;

            double passive1;
            double facecoh1 = 0.0;

            sum5 = 0.0;
            currentFS = GlobalVar.varc.MinNormalFS;
            j = 0;

            // sum5 holds the previous trial factor. Because the loop also needs currentFS above 0,
            // a seed of 0 skips it and stores 0 as the Bishop factor.
            while (Math.Abs(currentFS - sum5) > 0.01 && currentFS > 0)
            {
                // After 21 passes the current value is returned as it stands, and the moment
                // breakdown is not stored. The message appears only for values below 50.
                if (j > 20)
                {
                    if (currentFS < 50)
                        MessageBox.Show("Factors not converging in " + j.ToString() + " interations" + Environment.NewLine + "Fm1 - Fm = " + (currentFS - sum5).ToString("F3") + Environment.NewLine + "Fm1 = " + (currentFS).ToString("F3") + Environment.NewLine + "Fm = " + (sum5).ToString("F3"));

                    return currentFS;
                }

                sum5 = currentFS;
                sum2 = 0;
                sum3 = 0;
                sum6 = 0.0;
                sum7 = 0.0;
                sum1 = 0.0;
                sum10 = 0.0;
                facecoh1 = 0.0;
                seismicface = 0.0;

                sum4 = 0.0;
                bool facedone = false;

                for (int i = 0; i < vslicesdata.Count; i++)
                {
                    if (vslicesdata[i].LayerInfo.Count == 0)
                        return -1;

                    // In compound mode, slices whose top-left X is at or before the exit collect
                    // width (sum4) and weight (sum6) for the face resistance.
                    if (vslicesdata[i].Slice_pts[1].X <= GlobalVar.varc.Point3.X && !GlobalVar.Global)
                    {
                        sum4 = sum4 + vslicesdata[i].SliceWidth;
                        sum6 = sum6 + vslicesdata[i].Weight;
                    }

                    // Only slices at or right of the exit enter the resisting and driving sums.
                    if (vslicesdata[i].Slice_pts[1].X >= GlobalVar.varc.Point3.X)
                    {
                        seismicseismic = 0.0;
                        seismicradius = 0.0;

                        seismicseismic = vslicesdata[i].Weight;

                        slicetop = vslicesdata[i].Midtop.Y - vslicesdata[i].Midbase.Y;
                        Soillength = vslicesdata[i].SliceWidth;
                        // Negative weights can come from the buoyancy correction; such slices are
                        // skipped.
                        if (seismicseismic < 0)
                            continue;

                        if (_slope.Seismic.SeismicOn)
                        {
                            // The horizontal seismic force here uses fKh_global on the slice
                            // weight, not the SeismicAm / 2 used by NormalMethod.
                            seismicradius = seismicseismic * _slope.Seismic.fKh_global;
                            seismiclever = (GlobalVar.varc.Radius - slicetop / 2 * Math.Cos(vslicesdata[i].Theta)) * Math.Cos(vslicesdata[i].Theta);
                        }
                        else
                        {
                            seismicradius = 0;
                            seismiclever = 0;
                        }

                        sum8 = GlobalVar.varc.Radius;

                        if (!_slope.noRein)
                            for (int k = 0; k < _slope.Reinforcing.Count; k++)
                            {

                                // Reinforcement in the slice's base band. Unlike NormalMethod, the
                                // embedment here is always the tail from the mid-base to the
                                // layer's end, and the strength is LTDS × PercentCoverage.
                                // Overburden is the slice height with seismic on; otherwise it is
                                // the depth from the slice top down to the layer, so a top at 4
                                // and a layer at 1.5 give 2.5.
                                if (_slope.Reinforcing[k].Origin.Y >= vslicesdata[i].Slice_pts[0].Y && _slope.Reinforcing[k].Origin.Y < vslicesdata[i].Slice_pts[3].Y)
                                    if (_slope.Reinforcing[k].Origin.X + _slope.Reinforcing[k].Lngth > vslicesdata[i].Midbase.X)
                                    {
                                        b = k;
                                        sum9 = rotation * vslicesdata[i].Theta;
                                        reinlength = _slope.Reinforcing[b].Origin.X + _slope.Reinforcing[k].Lngth - vslicesdata[i].Midbase.X;
                                        if (_slope.Seismic.SeismicOn)
                                            passive = calcPullout(slicetop, reinlength, _slope.Reinforcing[b].LTDS * _slope.Reinforcing[b].PercentCoverage);
                                        else
                                            passive = calcPullout(vslicesdata[i].Midtop.Y - _slope.Reinforcing[b].Origin.Y, reinlength, _slope.Reinforcing[b].LTDS * _slope.Reinforcing[b].PercentCoverage);

                                        // For one vendor name, the pullout doubles when the
                                        // embedment is shorter than 4 ft.
                                        if (GlobalVar.BlockVendor.CompanyName == "Baskets")
                                        {
                                            if (reinlength < Util.ft_mt(4.0))
                                                passive = passive * 2;
                                        }

                                        // AASHTO mode adds the force component along the slice
                                        // base to the resisting sum10. Otherwise sum1 collects the
                                        // cosine component, which is later subtracted from the
                                        // driving sum. sum10 then collects a sine component over a
                                        // Bishop-type denominator, which is subtracted from the
                                        // resisting side.
                                        if (_slope.AASHTOMethod)
                                        {
                                            sum10 = sum10 + passive * Math.Cos(vslicesdata[i].Theta - sum9);
                                        }
                                        else
                                        {
                                            sum10 = sum10 + passive * Math.Sin(sum9) * cosalpha /
                                              (currentFS * Math.Cos(vslicesdata[i].Theta) + Math.Sin(vslicesdata[i].Theta) * cosalpha);

                                            sum1 = sum1 + passive * Math.Cos(vslicesdata[i].Theta - sum9);
                                        }
                                    }
                            }


                        // Global mode. Face-zone slices add calcFaceResistance on their weight and
                        // width to facecoh1 and otherwise only drive. Other slices resist through
                        // (c × width + (1 − ru) × load × tan φ) / m. MNDot loads drive every slice
                        // here but are left out of the resisting load. sum3 gathers c × width / m
                        // × R for the stored breakdown.
                        if (GlobalVar.Global)
                        {
                            if (vslicesdata[i].LayerInfo[0].SoilLayer.SoilZone == "Face")
                            {
                                facecoh1 = facecoh1 + calcFaceResistance(vslicesdata[i].Weight, vslicesdata[i].SliceWidth);
                                cosalpha = Math.Tan(vslicesdata[i].LayerInfo[0].SoilLayer.Phi);
                                passive = Math.Cos(vslicesdata[i].Theta) + Math.Sin(vslicesdata[i].Theta) * cosalpha / currentFS;
                                sum2 = sum2 + (seismicseismic + vslicesdata[i].qLiveWeight + vslicesdata[i].qLL2Weight + vslicesdata[i].qDeadWeight + vslicesdata[i].qMNDotWeight) * Math.Sin(vslicesdata[i].Theta) + seismicradius * seismiclever / sum8;
                                sum3 = sum3 + vslicesdata[i].LayerInfo[0].SoilLayer.Coh * Soillength / passive * sum8;
                            }
                            else
                            {
                                cosalpha = Math.Tan(vslicesdata[i].LayerInfo[0].SoilLayer.Phi);
                                passive = Math.Cos(vslicesdata[i].Theta) + Math.Sin(vslicesdata[i].Theta) * cosalpha / currentFS;
                                sum7 = sum7 + (vslicesdata[i].LayerInfo[0].SoilLayer.Coh * Soillength + (1.0 - vslicesdata[i].ru) *
                                  (vslicesdata[i].Weight + vslicesdata[i].qLiveWeight + vslicesdata[i].qLL2Weight + vslicesdata[i].qDeadWeight) *
                                  cosalpha) / passive; // if ru = 0 and lqw+ldw = 0 then same as normal method
                                sum2 = sum2 + (vslicesdata[i].Weight + vslicesdata[i].qLiveWeight + vslicesdata[i].qLL2Weight + vslicesdata[i].qDeadWeight + vslicesdata[i].qMNDotWeight) * Math.Sin(vslicesdata[i].Theta) + seismicradius * seismiclever / sum8;
                                sum3 = sum3 + vslicesdata[i].LayerInfo[0].SoilLayer.Coh * Soillength / passive * sum8;
                            }
                        }
                        else
                        {
                            // Compound mode. The first slice at or past the exit carries the whole
                            // face resistance once; facedone stops later slices from repeating it,
                            // and that slice adds no base resistance or driving. Without a face,
                            // the face strength is the smaller of reinforced-fill and foundation
                            // strength over the collected width and weight, plus passive pressure
                            // when the exit is at exactly 0. With a face, calcFaceResistance
                            // supplies it, plus passive pressure for exits under 0.1 ft.
                            if (vslicesdata[i].Slice_pts[1].X >= GlobalVar.varc.Point3.X && !facedone)
                            {
                                facedone = true;
                                if (_slope.noFace)
                                {
                                    double diffxbykp;
                                    if (GlobalVar.varc.Point3.Y == (float)0)
                                        diffxbykp = (1.0 + Math.Sin(GlobalVar.LayerData[0].Soils.Phi)) / (1.0 - Math.Sin(GlobalVar.LayerData[0].Soils.Phi));
                                    else
                                        diffxbykp = 0;

                                    passive = 0.5 * GlobalVar.LayerData[0].Soils.Gamma * Util.Square(_slope.Geometry.Embed) * diffxbykp;
                                    curCohAndPhi = sum4 * GlobalVar.LayerData[3].Soils.Coh + sum6 * Math.Tan(GlobalVar.LayerData[3].Soils.Phi) + passive;
                                    passive1 = sum4 * GlobalVar.LayerData[0].Soils.Coh + sum6 * Math.Tan(GlobalVar.LayerData[0].Soils.Phi) + passive;

                                    facecoh1 = Math.Min(curCohAndPhi, passive1);

                                    seismicface = seismicface + sum6 * _slope.Seismic.SeismicAm / 2 * seismiclever / sum8;
                                }
                                else
                                {
                                    double diffxbykp;
                                    if (GlobalVar.varc.Point3.Y < Util.ft_mt(0.1))
                                        diffxbykp = (1.0 + Math.Sin(GlobalVar.LayerData[0].Soils.Phi)) / (1.0 - Math.Sin(GlobalVar.LayerData[0].Soils.Phi));
                                    else
                                        diffxbykp = 0;

                                    passive = 0.5 * GlobalVar.LayerData[0].Soils.Gamma * Util.Square(_slope.Geometry.Embed) * diffxbykp;

                                    facecoh1 = calcFaceResistance(sum6, sum4) + passive;

                                    seismicface = seismicface + sum6 * _slope.Seismic.SeismicAm / 2 * seismiclever / sum8;
                                }
                            }
                            else
                            {
                                cosalpha = Math.Tan(vslicesdata[i].LayerInfo[0].SoilLayer.Phi);
                                passive = Math.Cos(vslicesdata[i].Theta) + Math.Sin(vslicesdata[i].Theta) * cosalpha / currentFS;
                                sum7 = sum7 + (vslicesdata[i].LayerInfo[0].SoilLayer.Coh * Soillength + (1.0 - vslicesdata[i].ru) *
                                  (vslicesdata[i].Weight + vslicesdata[i].qLiveWeight + vslicesdata[i].qLL2Weight + vslicesdata[i].qDeadWeight + vslicesdata[i].qMNDotWeight) *
                                  cosalpha) / passive; // if ru = 0 and lqw+lqw2 = 0 then its same as normal method

                                sum2 = sum2 + (vslicesdata[i].Weight + vslicesdata[i].qLiveWeight + vslicesdata[i].qLL2Weight + vslicesdata[i].qDeadWeight + vslicesdata[i].qMNDotWeight) * Math.Sin(vslicesdata[i].Theta) + seismicradius * seismiclever / sum8;
                                sum3 = sum3 + vslicesdata[i].LayerInfo[0].SoilLayer.Coh * Soillength / passive * sum8;
                            }
                        }
                    }
                }

                // A negative resisting sum counts as none. A non-positive driving sum returns 0
                // without updating GlobalVar.varc.
                if (sum7 < 0.0) sum7 = 0;
                if (sum2 <= 0) return (double)0;

                if (_slope.AASHTOMethod)
                {
                    // When sum1 outweighs the driving sum, the arc counts as not failing. Both the
                    // previous and the current factor become 10000, so the loop ends at the next
                    // check.
                    if (sum1 > sum2 || sum5 < 0)
                    {
                        sum5 = 10000;
                        currentFS = sum5;
                    }
                    else
                    {
                        currentFS = (sum7 + sum10 + facecoh1) / sum2;
                        currentFS = (currentFS + sum5) / 2;
                    }


                    // A negative trial is replaced by 10% above the previous factor so the
                    // iteration stays positive.
                    if (currentFS < 0)
                        currentFS = sum5 * 1.1;


                    j++;
                }
                else
                {
                    if (sum1 > sum2)
                    {
                        sum5 = 10000;
                        currentFS = sum5;
                    }
                    else
                    {
                        try
                        {
                            // A zero denominator gives -1, which can stay negative after
                            // averaging: a previous value of 0.5 gives (−1 + 0.5) / 2 = −0.25, and
                            // the floor below then sets 0.55.
                            if (sum2 - sum1 == 0)
                                currentFS = -1;
                            else
                                currentFS = (sum7 - sum10 + facecoh1) / (sum2 - sum1);
                        }
                        catch
                        {
                            currentFS = -1;
                        }

                        currentFS = (currentFS + sum5) / 2;
                    }

                    // The multiplier is 1.1 held in single precision, so this branch rises by
                    // practically the same 10% as the AASHTO branch.
                    if (currentFS < 0)
                        currentFS = sum5 * 1.100000023841858;

                    j++;
                }
            }

            // The moment breakdown is stored only for a usable factor with more than 1 of base
            // resistance. Each force sum is multiplied by the radius held in sum8, while sum3 is
            // stored as it is.
            if (currentFS > 0.001 && sum7 > 1)
            {
                GlobalVar.varc.S_Cli = sum3;

                if (_slope.AASHTOMethod)
                {
                    GlobalVar.varc.S_Resisting = (sum7 + facecoh1) * sum8;
                    GlobalVar.varc.S_Driving = sum2 * sum8;
                    GlobalVar.varc.S_Ta = sum1 * sum8;
                    GlobalVar.varc.S_Tb = sum10 * sum8;
                }
                else
                {
                    GlobalVar.varc.S_Resisting = (sum7 + facecoh1) * sum8;
                    GlobalVar.varc.S_Driving = sum2 * sum8;
                    GlobalVar.varc.S_Ta = sum1 * sum8;
                    GlobalVar.varc.S_Tb = sum10 * sum8;
                }
            }
            // The Bishop factor is always written to the current arc, even when the breakdown was
            // not.
            GlobalVar.varc.MinBishopFS = currentFS;

            return currentFS;
        }

        /// <summary>
        /// Highest ground elevation at x across all region outlines, interpolated on any segment
        /// with StartPt.X &lt; x ≤ EndPt.X; the last segment of each outline is not checked. On a
        /// segment (0, 2)–(4, 6), x = 1 gives 2 + 4 × 1 / 4 = 3. Returns -100 when no segment spans
        /// x.
        /// </summary>
        private double GetTopPoint(double vpt)
        {
            double topbndry = -100;
            double npt = 0;
            foreach (cDSNLayerData Layer in GlobalVar.LayerData)
            {
                for (int j = 0; j < Layer.FaceLine.Count - 1; j++)
                {
                    if (vpt > Layer.FaceLine[j].StartPt.X && vpt <= Layer.FaceLine[j].EndPt.X)
                    {
                        npt = Layer.FaceLine[j].StartPt.Y + ((Layer.FaceLine[j].EndPt.Y - Layer.FaceLine[j].StartPt.Y) *
                          (vpt - Layer.FaceLine[j].StartPt.X)) / (Layer.FaceLine[j].EndPt.X - Layer.FaceLine[j].StartPt.X);
                        if (topbndry < npt)
                            topbndry = npt;
                    }
                }
            }

            return topbndry;
        }

        /// <summary>
        /// Base of a slice edge at x. In global mode, or right of the exit, it is the lower
        /// crossing of the arc, cy − √(R² − (cx − x)²): centre (5, 10), R 10 and x 11 give 10 − 8 =
        /// 2. Left of the exit in compound mode, the base is flat at the face point's elevation.
        /// </summary>
        private double GetBottomPoint(double vpt)
        {
            double tbot;

            if (GlobalVar.Global || vpt > GlobalVar.varc.Point3.X)
            {

                try
                {
                    tbot = (GlobalVar.varc.CenterPt.Y) - Math.Sqrt(Util.Square(GlobalVar.varc.Radius) -
                      Util.Square(GlobalVar.varc.CenterPt.X - vpt));

                    // Outside the circle the square root of a negative is NaN rather than an
                    // exception, so this test returns the centre's elevation instead.
                    if (Util.Square(GlobalVar.varc.Radius) - Util.Square(GlobalVar.varc.CenterPt.X - vpt) >= 0)
                        return tbot;

                    return GlobalVar.varc.CenterPt.Y;
                }
                catch
                {
                    return -1;
                }
            }
            else
            {
                return ((PointF)GlobalVar.varc.Point4).Y;
            }
        }

        /// <summary>
        /// Ground surface as an ordered point list from MinXBottom to MaxXBottom, which
        /// CalculateSlices uses so that slice edges land on every surface break. The point after
        /// the top of the wall front is 1 ft behind GradeTop when the slope toe lies more than 1 ft
        /// back or there is no slope; otherwise it is GradeTop itself. Slope toe and crest are
        /// added only when they lie right of the point before them.
        /// </summary>
        private cDSNLayerData DevelopTopLine()
        {
            cDSNLayerData axd = new cDSNLayerData(0, "Outline", _slope.ZeroSoil);
            axd.FacePt = new List<cFacePts>();
            axd.FacePt.Add(new cFacePts(0, -1, 1, (PointF)_slope.GeoPts.MinXBottom));

            axd.FacePt.Add(new cFacePts(1, 0, 2, (PointF)_slope.GeoPts.ToeSlopeOffset));
            axd.FacePt.Add(new cFacePts(2, 1, 3, (PointF)_slope.GeoPts.ToeSlopeBench));
            axd.FacePt.Add(new cFacePts(3, 2, 4, (PointF)_slope.GeoPts.Embed));
            axd.FacePt.Add(new cFacePts(4, 3, 5, (PointF)_slope.GeoPts.GradeTopFront));

            if (_slope.GeoPts.SlopeToe.X > _slope.GeoPts.GradeTop.X + Util.ft_mt(1.0) || _slope.Geometry.SlopeAngle == 0)
            {
                axd.FacePt.Add(new cFacePts(5, 4, 6, new PointF((float)(_slope.GeoPts.GradeTop.X + Util.ft_mt(1.0)), (float)_slope.GeoPts.GradeTop.Y)));
            }
            else
            {
                axd.FacePt.Add(new cFacePts(5, 4, 6, (PointF)_slope.GeoPts.GradeTop));
            }


            if (_slope.GeoPts.SlopeToe.X > _slope.GeoPts.GradeTop.X)
                axd.FacePt.Add(new cFacePts(axd.FacePt.Count, axd.FacePt.Count - 1, axd.FacePt.Count + 1, (PointF)_slope.GeoPts.SlopeToe));
            if (_slope.GeoPts.SlopeOff.X > _slope.GeoPts.SlopeToe.X)
                axd.FacePt.Add(new cFacePts(axd.FacePt.Count, axd.FacePt.Count - 1, axd.FacePt.Count + 1, (PointF)_slope.GeoPts.SlopeOff));
            axd.FacePt.Add(new cFacePts(axd.FacePt.Count, axd.FacePt.Count - 1, 0, (PointF)_slope.GeoPts.MaxXBottom));
            return axd;
        }

        /// <summary>
        /// Cuts the current arc into vertical slices, left to right, from Point3 (global) or Point4
        /// (compound) to the entry Point1. It aims at 40 slices, but each ground segment gets a
        /// whole number of equal slices so that edges land on surface breaks. A span of 8 gives a
        /// target of 0.2, so a segment 1.1 long gets trunc(5.5) = 5 slices of 0.22. A segment
        /// shorter than the target still gets one slice.
        /// </summary>
        private void CalculateSlices(List<cSlices> vslices)
        {
            cDSNLayerData axd = DevelopTopLine();
            PointF[] ptArray8 = new PointF[4];

            int wsn = 40; // number of slices
            double sliceint;
            if (GlobalVar.Global)
                sliceint = (GlobalVar.varc.Point1.X - GlobalVar.varc.Point3.X) / wsn;
            else
                sliceint = (GlobalVar.varc.Point1.X - GlobalVar.varc.Point4.X) / wsn;

            double Soillength = 0;
            double Bttmofslice = 0;
            double currstrt = 0;

            // Finds the ground segment k that holds the starting X; this relies on some later
            // surface point lying right of the start.
            int k = 0;
            if (GlobalVar.Global)
                while (axd.FacePt[k + 1].Point.X < GlobalVar.varc.Point3.X)
                    k = k + 1;
            else
                while (axd.FacePt[k + 1].Point.X < GlobalVar.varc.Point4.X)
                    k = k + 1;

            if (!GlobalVar.Global)
                currstrt = GlobalVar.varc.Point4.X;
            else
                currstrt = GlobalVar.varc.Point3.X;

            double currstop;
            PointF botleft, topleft;

            while (currstrt < GlobalVar.varc.Point1.X) // till the rightmost wall is not reached
            {
                if (!GlobalVar.Global)
                {
                    // Compound mode splits the segment that spans the exit at Point3.X, so that
                    // one slice edge sits exactly on the exit; NormalMethod and Bishop find the
                    // face slice by comparing slice corners with Point3.X. The first pass slices
                    // up to Point3. The second, seeing Bttmofslice already equal to Point3.X,
                    // slices on to the segment end. Bttmofslice holds an X coordinate: the end of
                    // the current run.
                    if (axd.FacePt[k].Point.X < GlobalVar.varc.Point3.X)
                    {
                        if (axd.FacePt[k + 1].Point.X > GlobalVar.varc.Point3.X) //checking bench on left side of point 3
                            if (Bttmofslice == GlobalVar.varc.Point3.X)
                            {
                                int num = (int)Math.Truncate((axd.FacePt[k + 1].Point.X - GlobalVar.varc.Point3.X) / sliceint);
                                if (num == 0)
                                    num = 1;
                                Soillength = (axd.FacePt[k + 1].Point.X - GlobalVar.varc.Point3.X) / num;
                                Bttmofslice = axd.FacePt[k + 1].Point.X;
                            }
                            else
                            {
                                int num = (int)Math.Truncate((GlobalVar.varc.Point3.X - axd.FacePt[k].Point.X) / sliceint);
                                if (num == 0)
                                    num = 1;
                                Soillength = (GlobalVar.varc.Point3.X - axd.FacePt[k].Point.X) / num;
                                Bttmofslice = GlobalVar.varc.Point3.X;
                            }
                        else
                        {
                            int num = (int)Math.Truncate((axd.FacePt[k + 1].Point.X - axd.FacePt[k].Point.X) / sliceint);
                            if (num == 0)
                                num = 1;
                            Soillength = (axd.FacePt[k + 1].Point.X - axd.FacePt[k].Point.X) / num;
                            Bttmofslice = axd.FacePt[k + 1].Point.X;
                        }
                    }
                    else
                    {
                        int num = (int)Math.Truncate((axd.FacePt[k + 1].Point.X - axd.FacePt[k].Point.X) / sliceint);
                        if (num == 0)
                            num = 1;
                        Soillength = (axd.FacePt[k + 1].Point.X - axd.FacePt[k].Point.X) / num;
                        Bttmofslice = axd.FacePt[k + 1].Point.X;
                    }
                }
                else
                {
                    int num = (int)Math.Truncate((axd.FacePt[k + 1].Point.X - axd.FacePt[k].Point.X) / sliceint);
                    if (num == 0)
                        num = 1;
                    Soillength = (axd.FacePt[k + 1].Point.X - axd.FacePt[k].Point.X) / num;
                    Bttmofslice = axd.FacePt[k + 1].Point.X;
                }

                do
                {
                    // The next edge lies one slice width on, unless that reaches the segment end
                    // or the entry point, in which case it stops exactly there.
                    if (currstrt + Soillength < axd.FacePt[k + 1].Point.X && currstrt + Soillength < GlobalVar.varc.Point1.X)
                    {
                        currstop = currstrt + Soillength;
                    }
                    else
                        if (currstrt + Soillength > GlobalVar.varc.Point1.X)
                        currstop = GlobalVar.varc.Point1.X;
                    else
                        currstop = axd.FacePt[k + 1].Point.X;

                    // Corners are stored as bottom-left, top-left, top-right and bottom-right.
                    // Later code relies on this order, using Slice_pts[0] and [3] as the base and
                    // [1] and [2] as the top.
                    ptArray8[0] = new PointF((float)currstrt, Convert.ToSingle(GetBottomPoint(currstrt)));
                    ptArray8[1] = new PointF((float)currstrt, (float)GetTopPoint(currstrt));
                    ptArray8[2] = new PointF((float)currstop, (float)GetTopPoint(currstop));
                    ptArray8[3] = new PointF((float)currstop, Convert.ToSingle(GetBottomPoint(currstop)));

                    // Edges less than 0.001 apart are dropped and the cursor moves on.
                    if (ptArray8[3].X - ptArray8[0].X < .001)
                    {
                        currstrt = currstop;
                        continue;
                    }

                    // Mid-base and mid-top points. Where the arc rises above ground, the base is
                    // clamped to the top, giving a zero-height slice.
                    botleft = new PointF((float)((ptArray8[0].X + ptArray8[3].X) / 2), (float)((ptArray8[0].Y + ptArray8[3].Y) / 2));
                    topleft = new PointF((float)((ptArray8[1].X + ptArray8[2].X) / 2), (float)((ptArray8[1].Y + ptArray8[2].Y) / 2));
                    if (botleft.Y >= topleft.Y)
                        botleft.Y = (float)topleft.Y;

                    vslices.Add(new cSlices(vslices.Count, ptArray8[0], ptArray8[1], ptArray8[2], ptArray8[3], Soillength, botleft, topleft));
                    currstrt = currstop;

                    if (currstop >= GlobalVar.varc.Point1.X)
                        break;
                }
                while ((currstrt < Bttmofslice) && (currstrt < GlobalVar.varc.Point1.X));

                // Global mode always moves to the next ground segment. Compound mode stays on the
                // same segment after a run that ended at Point3, so the rest of that segment gets
                // sliced.
                if (GlobalVar.Global)
                    k++;
                else
                    if (Bttmofslice == axd.FacePt[k + 1].Point.X)
                    k++;

                // Stops once the entry point is reached or the surface points run out.
                if (currstop >= GlobalVar.varc.Point1.X || k == axd.FacePt.Count) return;
            }
        }

        /// <summary>
        /// Cuts a vertical line at vpt through one region outline. Segments drawn rightward give
        /// top elevations and segments flagged Bottom give bottom elevations, each over the
        /// half-open range [StartPt.X, EndPt.X). Both lists are sorted ascending and paired by
        /// position, so an outline crossed twice yields two bands, each with the region's name and
        /// soil. A region with LayerID 0 left of its MinX uses fixed elevations from its first and
        /// second-to-last segments.
        /// </summary>
        private List<cDSNLayerData> FindLayers(double vpt, cDSNLayerData vlayer)
        {
            List<double> _TopBndries = new List<double>();
            List<double> _BotBndries = new List<double>();
            List<cDSNLayerData> _Layers = new List<cDSNLayerData>();

            for (int j = 0; j < vlayer.FaceLine.Count; j++)
            {
                if (!vlayer.FaceLine[j].Bottom)
                {
                    if (vlayer.LayerID == 0 && vpt < vlayer.MinX)
                    {
                        _TopBndries.Add(vlayer.FaceLine[0].StartPt.Y);
                    }
                    else if (vpt >= vlayer.FaceLine[j].StartPt.X && vpt < vlayer.FaceLine[j].EndPt.X)
                    {
                        _TopBndries.Add(((vlayer.FaceLine[j].EndPt.Y - vlayer.FaceLine[j].StartPt.Y) *
                          (vpt - vlayer.FaceLine[j].StartPt.X) / (vlayer.FaceLine[j].EndPt.X - vlayer.FaceLine[j].StartPt.X)) + vlayer.FaceLine[j].StartPt.Y);
                    }
                }
            }
            for (int j = 0; j < vlayer.FaceLine.Count; j++)
            {
                if (vlayer.FaceLine[j].Bottom)
                {
                    if (vlayer.LayerID == 0 && vpt < vlayer.MinX)
                    {
                        _BotBndries.Add(vlayer.FaceLine[vlayer.FaceLine.Count - 2].StartPt.Y);
                    }
                    else if (vpt >= vlayer.FaceLine[j].StartPt.X && vpt < vlayer.FaceLine[j].EndPt.X)
                    {
                        _BotBndries.Add(((vlayer.FaceLine[j].EndPt.Y - vlayer.FaceLine[j].StartPt.Y) *
                          (vpt - vlayer.FaceLine[j].StartPt.X) / (vlayer.FaceLine[j].EndPt.X - vlayer.FaceLine[j].StartPt.X)) + vlayer.FaceLine[j].StartPt.Y);
                    }
                }
            }


            _TopBndries.Sort((p1, p2) => p1.CompareTo(p2));
            _BotBndries.Sort((p1, p2) => p1.CompareTo(p2));
            int count = 0;
            for (int j = 0; j < _BotBndries.Count; j++)
            {
                _Layers.Add(new cDSNLayerData(count, vlayer.Name_, _TopBndries[j], _BotBndries[j], vlayer.Soils, 0));
            }
            return _Layers;
        }

        /// <summary>
        /// Stacks the bands of every region whose X range covers vxcoor, sorted by bottom
        /// elevation. Where a band starts below the top of the band before it, that earlier band's
        /// top is lowered to meet it, so bands 0–3 and 2–5 become 0–2 and 2–5. LayerIDs are then
        /// renumbered from 0 upward, starting at the lowest band.
        /// </summary>
        private List<cDSNLayerData> DevelopListofLayers(double vxcoor)
        {
            List<cDSNLayerData> _Layers = new List<cDSNLayerData>();

            foreach (cDSNLayerData g in GlobalVar.LayerData)
            {
                cDSNLayerData Layer = g;
                if (!(vxcoor < Layer.MinX || vxcoor > Layer.MaxX))
                    foreach (cDSNLayerData tLayer in FindLayers(vxcoor, Layer))
                        _Layers.Add(tLayer);
            }

            _Layers.Sort((p1, p2) => p1.BottomPt.CompareTo(p2.BottomPt));

            for (int j = 1; j < _Layers.Count; j++)
                if (_Layers[j].BottomPt < _Layers[j - 1].TopPt)
                    _Layers[j - 1].TopPt = _Layers[j].BottomPt;


            int count = 0;
            foreach (cDSNLayerData aLayer in _Layers)
            {
                cDSNLayerData Layer = aLayer;
                Layer.LayerID = count;
                count++;
            }

            return _Layers;
        }

        /// <summary>
        /// Water level at pt.X along a polyline through W_ElevFront, W_ElevBack and W_ElevDrain,
        /// and then W_ElevMSEBack and W_Extent for non-gravity walls. Left of the front point the
        /// level is flat. Between points it interpolates: front (0, 1), back (4, 3) and x 2 give 3
        /// − 2 × 2 / 4 = 2. Past the last point used it returns W_ElevBack.Y.
        /// </summary>
        private float GetWaterElevation(PointF pt)
        {
            if (pt.X <= _slope.GeoPts.W_ElevFront.X)
                return (float)_slope.GeoPts.W_ElevFront.Y;
            else
            if (pt.X < _slope.GeoPts.W_ElevBack.X)
            {
                return (float)(_slope.GeoPts.W_ElevBack.Y - ((_slope.GeoPts.W_ElevBack.X - pt.X) * (_slope.GeoPts.W_ElevBack.Y - _slope.GeoPts.W_ElevFront.Y)) / (_slope.GeoPts.W_ElevBack.X - _slope.GeoPts.W_ElevFront.X));
            }
            else
                if (pt.X < _slope.GeoPts.W_ElevDrain.X)
            {
                return (float)(_slope.GeoPts.W_ElevDrain.Y - ((_slope.GeoPts.W_ElevDrain.X - pt.X) * (_slope.GeoPts.W_ElevDrain.Y - _slope.GeoPts.W_ElevBack.Y)) / (_slope.GeoPts.W_ElevDrain.X - _slope.GeoPts.W_ElevBack.X));
            }
            else
            if (!GlobalVar.Gravity)
            {
                if (pt.X < _slope.GeoPts.W_ElevMSEBack.X)
                {
                    return (float)(_slope.GeoPts.W_ElevMSEBack.Y - ((_slope.GeoPts.W_ElevMSEBack.X - pt.X) * (_slope.GeoPts.W_ElevMSEBack.Y - _slope.GeoPts.W_ElevDrain.Y)) / (_slope.GeoPts.W_ElevMSEBack.X - _slope.GeoPts.W_ElevDrain.X));
                }
                else
                    if (pt.X < _slope.GeoPts.W_Extent.X)
                {
                    return (float)(_slope.GeoPts.W_Extent.Y - ((_slope.GeoPts.W_Extent.X - pt.X) * (_slope.GeoPts.W_Extent.Y - _slope.GeoPts.W_ElevMSEBack.Y)) / (_slope.GeoPts.W_Extent.X - _slope.GeoPts.W_ElevMSEBack.X));
                }
            }

            return (float)_slope.GeoPts.W_ElevBack.Y;
        }

        /// <summary>
        /// Fills each slice's layers, weight and water level from the bands under its mid-base,
        /// then stores the arc totals in GlobalVar.varc. Bands are clipped to the slice and
        /// stacked: with a base at 1 and a top at 4, bands 0–2 and 2–5 count as 1–2 and 2–4. Each
        /// band's clipped height × width × γ adds to the weight. Slices with no bands show a
        /// message and are skipped.
        /// </summary>
        private void SetLayerDataToSlices(List<cSlices> vslicedata)
        {
            List<cDSNLayerData> tlayer;
            List<double> _Tops = new List<double>();
            List<double> _Bots = new List<double>();
            double tempo = -10000;
            double tempb = -10000;
            double wt = 0.0;
            double totalwt = 0.0;
            double curtotalarea = 0.0;
            double[] array = new double[2];

            foreach (cSlices aCSlice in vslicedata)
            {
                cSlices csli = aCSlice;
                _Tops.Clear();
                _Bots.Clear();
                wt = 0.0;
                tlayer = DevelopListofLayers(csli.Midbase.X);
                if (tlayer.Count == 0)
                {
                    MessageBox.Show("No Layers added to List");
                    continue;
                }
                for (int j = 0; j < tlayer.Count; j++)
                {
                    tempo = tlayer[j].TopPt;
                    tempb = tlayer[j].BottomPt;

                    // MidWater is -100 when the geometry has no water, which keeps the buoyancy
                    // step below from running for ordinary base elevations.
                    if (_slope.Geometry.water)
                    {
                        csli.MidWater = GetWaterElevation(csli.Midbase);
                        csli.HtofWater = csli.MidWater;
                    }
                    else
                        csli.MidWater = -100;

                    // Bands whose top lies more than 0.1 ft below the slice base lie under the arc
                    // and are skipped.
                    if (csli.Midbase.Y - tlayer[j].TopPt > Util.ft_mt(0.1))
                        continue;

                    if (tempo > csli.Midtop.Y)
                        tempo = csli.Midtop.Y;

                    // A band's bottom is the previous accepted top when there is one, so bands
                    // stack without gaps or overlaps. The first band starts no lower than the
                    // slice base.
                    if (_Tops.Count > 0)
                        tempb = _Tops[_Tops.Count - 1];
                    else if (tempb <= csli.Midbase.Y)
                        tempb = csli.Midbase.Y;

                    if (tempb >= tempo)
                        continue;

                    if (tempo - csli.Midbase.Y >= 0)
                    {
                        _Tops.Add(tempo);
                        _Bots.Add(tempb);
                        csli.LayerInfo.Add(new cLayerInfo(tlayer[j].BottomPt, tlayer[j].TopPt, tlayer[j].Soils));
                        csli.Weight = csli.Weight + (tempo - tempb) * csli.SliceWidth * tlayer[j].Soils.Gamma;
                        curtotalarea = curtotalarea + (tempo - tempb) * csli.SliceWidth;
                    }
                    // The slice soil mirrors the first accepted band, the lowest one, which sits
                    // on the slip surface.
                    csli.Soil.Phi = csli.LayerInfo[0].SoilLayer.Phi;
                    csli.Soil.Coh = csli.LayerInfo[0].SoilLayer.Coh;
                    csli.Soil.Gamma = csli.LayerInfo[0].SoilLayer.Gamma;
                }

                // Buoyancy: water standing above the base removes its weight over that height,
                // capped at the last clipped top, and water above the front level adds it back.
                // Base 1, water 3, top 4, width 0.5 and γw 9.81 remove 2 × 0.5 × 9.81 = 9.81. A
                // front level of 2 then adds back 4.905.
                if (csli.MidWater > csli.Midbase.Y)
                {
                    if (csli.MidWater < tempo)
                        csli.Weight = csli.Weight - (csli.MidWater - csli.Midbase.Y) * csli.SliceWidth * GlobalVar.GammaWater;
                    else
                        csli.Weight = csli.Weight - (tempo - csli.Midbase.Y) * csli.SliceWidth * GlobalVar.GammaWater;


                    if (csli.MidWater > _slope.GeoPts.W_ElevFront.Y)

                        if (csli.MidWater - _slope.GeoPts.W_ElevFront.Y > 0)
                            csli.Weight = csli.Weight + (csli.MidWater - _slope.GeoPts.W_ElevFront.Y) * csli.SliceWidth * GlobalVar.GammaWater;

                }

                // When no band was accepted, the topmost band's soil is used over the last clipped
                // top and bottom, so the slice still has layer data.
                wt = csli.Weight;
                if (csli.LayerInfo.Count == 0)
                    if (GlobalVar.Global)
                    {
                        _Tops.Add(tempo);
                        _Bots.Add(tempb);
                        csli.LayerInfo.Add(new cLayerInfo(tempb, tempo, tlayer[tlayer.Count - 1].Soils));
                        csli.Weight = csli.Weight + (tempo - tempb) * csli.SliceWidth * tlayer[tlayer.Count - 1].Soils.Gamma;
                        wt = csli.Weight;
                        curtotalarea = curtotalarea + (tempo - tempb) * csli.SliceWidth;
                    }
                    else
                    {
                        _Tops.Add(tlayer[tlayer.Count - 1].TopPt);
                        _Bots.Add(tempb);
                        csli.LayerInfo.Add(new cLayerInfo(tempb, tempo, tlayer[tlayer.Count - 1].Soils));
                        csli.Weight = csli.Weight + (tempo - tempb) * csli.SliceWidth * tlayer[tlayer.Count - 1].Soils.Gamma;
                        wt = csli.Weight;
                        curtotalarea = curtotalarea + (tempo - tempb) * csli.SliceWidth;
                    }

                // Gross area and a gross weight over the full mid height, using the unit weight of
                // the second LayerData entry (the leveling pad in DefineRegions' order).
                array[0] = array[0] + (csli.Midtop.Y - csli.Midbase.Y) * csli.SliceWidth;
                array[1] = array[1] + (csli.Midtop.Y - csli.Midbase.Y) * csli.SliceWidth * GlobalVar.LayerData[1].Soils.Gamma;
                totalwt = totalwt + wt;

                if (csli.LayerInfo.Count == 0)
                    MessageBox.Show("No Layers counted");
            }
            GlobalVar.varc.TotalWeight = totalwt;
            GlobalVar.varc.TotalArea = curtotalarea;
            GlobalVar.varc.GrossArea[0] = array[0];
            GlobalVar.varc.GrossArea[1] = array[1];
        }

        /// <summary>
        /// Moves the trial third point along the perpendicular to the entry–exit chord through its
        /// midpoint, varccounter × vincrement away, then refits the arc through it. Math.Atan keeps
        /// the direction in (−90°, 90°), so the point moves right or straight down: chord slope 0.5
        /// gives atan(−2) = −63.4°, and counter 2 with increment 0.5 moves it by (0.447, −0.894).
        /// Returns false once the radius passes the maximum. A radius below the minimum, or an
        /// invalid centre, sets it to 0, which callers treat as the end.
        /// </summary>
        public bool incRadius(double vincrement)
        {
            PointF temppoint = new PointF(0, 0);

            temppoint.X = (float)(GlobalVar.varc.ABMidPt.X + varccounter * vincrement * Math.Cos(Math.Atan(-1 / GlobalVar.varc.Angle)));
            temppoint.Y = (float)(GlobalVar.varc.ABMidPt.Y + varccounter * vincrement * Math.Sin(Math.Atan(-1 / GlobalVar.varc.Angle)));

            // Each step gets its own GlobalVar.varc object with the next ID, built from the
            // previous one, before FindCenters writes the new fit into it.
            GlobalVar.varc = new TFailurePointData(GlobalVar.varc.ID + 1, GlobalVar.varc);
            FindCenters(temppoint);

            if (GlobalVar.SlopeDesign.SelectedRadiusMax > -1)
            {
                if (GlobalVar.varc.Radius > GlobalVar.SlopeDesign.SelectedRadiusMax)
                {
                    return false;
                }
            }

            if (GlobalVar.SlopeDesign.SelectedRadiusMin > -1)
            {
                if (GlobalVar.varc.Radius < GlobalVar.SlopeDesign.SelectedRadiusMin)
                {
                    GlobalVar.varc.Radius = 0;
                }
                else if (!FindCenters(temppoint))
                    GlobalVar.varc.Radius = 0;
            }
            else if (!FindCenters(temppoint))
                GlobalVar.varc.Radius = 0;

            return true;
        }

        /// <summary>
        /// Fits a circle through the entry Point1, the trial point vpt2 and the exit Point3 by
        /// crossing the perpendicular bisectors of P1–vpt2 and vpt2–P3. It writes the centre,
        /// radius, chord midpoint, chord slope and curve point into GlobalVar.varc, replacing
        /// Point2. P1 (2, 0), vpt2 (0, 2) and P3 (−2, 0) give APSlope −1, BPSlope 1, centre (0, 0)
        /// and radius 2; the flat chord puts the curve point at (0, −2), the lowest point of the
        /// arc. Returns false when the centre lies below the entry point, or in global mode when
        /// the curve point lies above it.
        /// </summary>
        public bool FindCenters(PointF vpt2)
        {
            PointF PointofRotation = vpt2;

            PointF ptCurvePt = new PointF(0, 0);
            PointF pt3;
            double Radius;
            PointF ABMidPt;

            ABMidPt = new PointF((GlobalVar.varc.Point1.X + GlobalVar.varc.Point3.X) / 2, (GlobalVar.varc.Point1.Y + GlobalVar.varc.Point3.Y) / 2);

            double ABSlope = (GlobalVar.varc.Point1.Y - GlobalVar.varc.Point3.Y) / (GlobalVar.varc.Point1.X - GlobalVar.varc.Point3.X);
            double PerpABSlope = -1 / ABSlope;
            double APSlope = (PointofRotation.Y - GlobalVar.varc.Point1.Y) / (PointofRotation.X - GlobalVar.varc.Point1.X);
            double BPSlope = 0;

            // BPSlope stays 0 when the exit is not left of the trial point.
            if (GlobalVar.varc.Point3.X < PointofRotation.X)
                BPSlope = (GlobalVar.varc.Point3.Y - PointofRotation.Y) / (GlobalVar.varc.Point3.X - PointofRotation.X);

            double xco = (APSlope * BPSlope * (GlobalVar.varc.Point1.Y - GlobalVar.varc.Point3.Y) +
              BPSlope * (GlobalVar.varc.Point1.X + PointofRotation.X) - APSlope * (PointofRotation.X + GlobalVar.varc.Point3.X)) / (2 * (BPSlope - APSlope));
            double yco = (-1 / APSlope) * (xco - ((GlobalVar.varc.Point1.X + PointofRotation.X) / 2)) + ((GlobalVar.varc.Point1.Y + PointofRotation.Y) / 2);
            pt3 = new PointF((float)xco, (float)yco);
            Radius = Math.Sqrt(Util.Square(xco - GlobalVar.varc.Point3.X) + Util.Square(yco - GlobalVar.varc.Point3.Y));

            // The curve point lies one radius from the centre along the chord's perpendicular, in
            // the direction Math.Atan returns.
            ptCurvePt.X = (float)(pt3.X + Radius * Math.Cos(Math.Atan(PerpABSlope)));
            ptCurvePt.Y = (float)(pt3.Y + Radius * Math.Sin(Math.Atan(PerpABSlope)));

            GlobalVar.varc.ABMidPt = ABMidPt;
            GlobalVar.varc.Radius = Radius;
            GlobalVar.varc.CenterPt = pt3;
            GlobalVar.varc.Angle = ABSlope;
            GlobalVar.varc.CurvePt = ptCurvePt;
            GlobalVar.varc.Point2 = ptCurvePt;

            if (GlobalVar.Global)
            {
                if (pt3.Y < GlobalVar.varc.Point1.Y || ptCurvePt.Y > GlobalVar.varc.Point1.Y)
                    return false;
            }
            else
            {
                if (pt3.Y < GlobalVar.varc.Point1.Y)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Radius walk for one entry/exit pair. Each pass slices and scores the current arc, then
        /// stores a copy of its slices in _slope.Slices and the arc in _slope.ArcData, with
        /// SliceData linking the two, and steps the radius. The walk stops at the first arc with
        /// zero radius or a Bishop factor not above 0.1. It also stops when incRadius reports that
        /// the maximum radius was passed.
        /// </summary>
        public void CompoundDesign(double showfs)
        {
            GlobalVar.slicedata.Clear();
            _slope.SliceData.Clear();

            double factoroffs = 0;
            // Starts at 2 because Calc_Compound_Stability already took the first step with 1.
            varccounter = 2;
            do
            {
                factoroffs = CallBishop();

                if (GlobalVar.varc.Radius > 0 && GlobalVar.varc.MinBishopFS > .1)
                {
                    // A new List copies the slice references, so the Clear below does not empty
                    // the stored set.
                    _slope.Slices.Add(new List<cSlices>(GlobalVar.slicedata));
                    GlobalVar.varc.SliceData = _slope.Slices.Count - 1;
                    _slope.ArcData.Add(GlobalVar.varc);
                }
                else
                    break;

                GlobalVar.slicedata.Clear();
                if (!incRadius(GlobalVar.SlopeDesign.SearchIncrements))
                    break;

                varccounter++;
            }
            while (GlobalVar.varc.Radius > 0);
        }

        /// <summary>
        /// Radius walk for the global search. The counter starts at the current
        /// midpoint-to-curve-point distance over the increment, truncated, so 3.7 / 0.5 gives 7.
        /// Arcs with a positive radius and a Bishop factor above 0.001 go to _slope.BaseData.
        /// Unlike CompoundDesign, a rejected arc does not stop the walk, which ends only when
        /// incRadius returns false or the radius becomes 0. It always returns true.
        /// </summary>
        public bool GlobalDesign(float showfs)
        {
            bool flag = true;

            GlobalVar.baseslicedata.Clear();
            _slope.SliceData.Clear();

            double factoroffs = 0;
            double totalD = Math.Sqrt(Util.Square(GlobalVar.varc.CurvePt.X - GlobalVar.varc.ABMidPt.X) + Util.Square(GlobalVar.varc.CurvePt.Y - GlobalVar.varc.ABMidPt.Y));

            if (GlobalVar.SlopeDesign.SearchIncrements <= 0)
            {
                MessageBox.Show("Search Increments are zero.");
                GlobalVar.SlopeDesign.SearchIncrements = 1;
            }

            varccounter = (int)(totalD / GlobalVar.SlopeDesign.SearchIncrements);
            if (varradius != 0)
                GlobalVar.varc.Radius = varradius;


            do
            {
                factoroffs = CallBishop();

                if (GlobalVar.varc.Radius > 0 && GlobalVar.varc.MinBishopFS > .001f)
                {
                    _slope.Slices.Add(new List<cSlices>(GlobalVar.baseslicedata));
                    GlobalVar.varc.SliceData = _slope.Slices.Count - 1;
                    _slope.BaseData.Add(GlobalVar.varc);
                }

                GlobalVar.baseslicedata.Clear();
                varccounter++;

                flag = incRadius(GlobalVar.SlopeDesign.SearchIncrements);
            }
            while (flag && GlobalVar.varc.Radius > 0);

            return true;
        }

        /// <summary>
        /// Scores the slice list of the active mode.
        /// </summary>
        public double CallNormalMethod(double rotation)
        {
            if (GlobalVar.Global)
                return NormalMethod(rotation, GlobalVar.baseslicedata);
            else
                return NormalMethod(rotation, GlobalVar.slicedata);
        }

        /// <summary>
        /// Builds the slices for the current arc in the list of the active mode and loads their
        /// layers and weights. NormalMethod then sets the seed in MinNormalFS. The method returns
        /// the Bishop factor, using the slope's PercentRotation for the reinforcement direction.
        /// </summary>
        public double CallBishop()
        {
            if (GlobalVar.Global)
            {
                CalculateSlices(GlobalVar.baseslicedata);
                SetLayerDataToSlices(GlobalVar.baseslicedata);
            }
            else
            {
                CalculateSlices(GlobalVar.slicedata);
                SetLayerDataToSlices(GlobalVar.slicedata);
            }
            double fms = CallNormalMethod(1);
            CallNormalMethod(1);
            if (GlobalVar.Global)
                return Bishop(_slope.PercentRotation, GlobalVar.baseslicedata);
            else
                return Bishop(_slope.PercentRotation, GlobalVar.slicedata);
        }

        /// <summary>
        /// Creates the region objects with their soils, with the block face soil for the Wall
        /// region. It clears GlobalVar.LayerData, which stays empty until DefineRegions adds the
        /// regions back, so DefineRegions must follow.
        /// </summary>
        public void MakeRegions()
        {
            GlobalVar.LayerData.Clear();

            Fndn = new cDSNLayerData(1, "Fndn", _slope._section.TheWall.FoundationSoil);
            Wall = new cDSNLayerData(2, "Wall", _slope.BlockFace);
            LevelingPad = new cDSNLayerData(3, "LevelingPad", _slope._section.TheWall.LevelingPadSoil);
            ReinforcedFill = new cDSNLayerData(4, "ReinforcedFill", _slope._section.TheWall.InternalSoil);
            RetainedFill = new cDSNLayerData(5, "RetainedFill", _slope._section.TheWall.ExternalSoil);
            if (_slope.Geometry.graveldata.GravelSet)
                RockFill = new cDSNLayerData(6, "RockFill", _slope._section.TheWall.InternalSoil);

        }

        /// <summary>
        /// Traces the back of the wall as a stair from GradeTop down to BottomBack. For each block
        /// after the first, it adds the back corner of the block above at that block's origin
        /// elevation, then the point over this block's back at the same elevation, giving a
        /// horizontal step at each joint. Back edges at X 1.0 and 1.5 with Y 2.0 give (1.0, 2.0)
        /// and (1.5, 2.0). The last step is kept no further right than BottomBack.
        /// </summary>
        public List<PointF> CalcBackofWall()
        {
            List<PointF> bci = new List<PointF>();

            bci.Add((PointF)_slope.GeoPts.GradeTop);

            int selectedint = 0;

            for (int index = 1; index < _slope.WallBlocks.Count; index++)
                if (_slope.WallBlocks[index].Length > _slope.WallBlocks[selectedint].Length)
                {

                    bci.Add(new PointF((float)(_slope.WallBlocks[index - 1].Origin.X + _slope.WallBlocks[index - 1].Length), (float)_slope.WallBlocks[index - 1].Origin.Y));
                    bci.Add(new PointF((float)(_slope.WallBlocks[index].Origin.X + _slope.WallBlocks[index].Length), (float)_slope.WallBlocks[index - 1].Origin.Y));
                    selectedint = index;
                }
                else
                {
                    bci.Add(new PointF((float)(_slope.WallBlocks[index - 1].Origin.X + _slope.WallBlocks[index - 1].Length), (float)_slope.WallBlocks[index - 1].Origin.Y));
                    bci.Add(new PointF((float)(_slope.WallBlocks[index].Origin.X + _slope.WallBlocks[index].Length), (float)_slope.WallBlocks[index - 1].Origin.Y));
                    selectedint = index;
                }
            if (bci[bci.Count - 1].X > _slope.GeoPts.BottomBack.X)
                bci[bci.Count - 1] = new PointF(_slope.GeoPts.BottomBack.X, bci[bci.Count - 1].Y);

            bci.Add((PointF)_slope.GeoPts.BottomBack);

            return bci;
        }

        /// <summary>
        /// Two-digit slope code. The tens place locates vdistance: 10 at or before the slope toe,
        /// 20 on the slope, 30 beyond the crest. The ones place locates vmaxdistance: 1 before the
        /// toe, 2 on the slope, 3 otherwise. A grade top at 1 and a reinforcement end at 5, with
        /// the toe at 3 and the crest at 8, give 12. A vmaxdistance exactly at the toe falls into
        /// the last case and adds 3.
        /// </summary>
        private int GetSlopePts(double vdistance, double vmaxdistance)// returns the slope type
        {
            int vslopetype = 0;

            if (vdistance <= _slope.GeoPts.SlopeToe.X)
                vslopetype = 10;
            else
                if (vdistance > _slope.GeoPts.SlopeToe.X && vdistance < _slope.GeoPts.SlopeOff.X)
                vslopetype = 20;
            else
                vslopetype = 30;

            if (vmaxdistance < _slope.GeoPts.SlopeToe.X)
                vslopetype += 1;
            else
                if (vmaxdistance > _slope.GeoPts.SlopeToe.X && vmaxdistance < _slope.GeoPts.SlopeOff.X)
                vslopetype += 2;
            else
                vslopetype += 3;

            return vslopetype;
        }

        /// <summary>
        /// Turns consecutive points into segments running left to right. A pair drawn leftward in
        /// point order is stored reversed and flagged Bottom. Outlines traced rightward along their
        /// top and back along their bottom thereby give FindLayers its top and bottom edges.
        /// Vertical pairs are flagged Bottom with zero width, and FindLayers' half-open range never
        /// matches them.
        /// </summary>
        private List<cLine> CreateLines(List<cFacePts> vpts)
        {
            List<cLine> tmp = new List<cLine>();

            for (int i = 1; i < vpts.Count; i++)
            {
                cLine lne = new cLine();

                if (vpts[i].Point.X > vpts[i - 1].Point.X)
                {
                    lne.StartPt = vpts[i - 1].Point;
                    lne.EndPt = vpts[i].Point;
                    lne.Bottom = false;
                }
                else
                {
                    lne.StartPt = vpts[i].Point;
                    lne.EndPt = vpts[i - 1].Point;
                    lne.Bottom = true;
                }
                tmp.Add(lne);
            }

            return tmp;
        }

        /// <summary>
        /// Widens vmin and vmax to the points' X range. Values only ever move outward, and callers
        /// start both at 0, so MinX never exceeds 0 and MaxX never falls below 0.
        /// </summary>
        private void SetMinMax(List<cFacePts> vpoints, ref double vmin, ref double vmax)
        {
            cFacePts xx;
            foreach (cFacePts v in vpoints)
            {
                xx = v;

                if ((double)xx.Point.X < vmin)
                    vmin = (double)xx.Point.X;
            }

            foreach (cFacePts v in vpoints)
            {
                xx = v;

                if ((double)xx.Point.X > vmax)
                    vmax = (double)xx.Point.X;
            }
        }

        /// <summary>
        /// Rebuilds every region outline from the slope's geometry points. It adds them to
        /// GlobalVar.LayerData in the order foundation, leveling pad, wall, reinforced fill,
        /// retained fill and, with gravel, rock fill. That order fixes the indices other methods
        /// use, such as 3 for reinforced fill in calcPullout. MakeRegions must have created the
        /// region objects first.
        /// </summary>
        public void DefineRegions()
        {
            int slopetype = 0;

            GlobalVar.LayerData.Clear();

            // Foundation outline: ground from MinXBottom through the toe slope to the embedment,
            // then down to the wall base. A notch for the leveling pad reaches 0.5 ft past the
            // base front and back and is LPThickness deep. The outline runs on to MaxXBottom, then
            // 20 ft down and back to close. CreateLines reads only the Point of each cFacePts.
            Fndn.FacePt = new List<cFacePts>();
            Fndn.FacePt.Add(new cFacePts(0, -1, 2, (PointF)_slope.GeoPts.MinXBottom));
            Fndn.FacePt.Add(new cFacePts(1, 0, 2, (PointF)_slope.GeoPts.ToeSlopeOffset));
            Fndn.FacePt.Add(new cFacePts(2, 1, 3, (PointF)_slope.GeoPts.ToeSlopeBench));
            Fndn.FacePt.Add(new cFacePts(3, 2, 4, (PointF)_slope.GeoPts.Embed));
            Fndn.FacePt.Add(new cFacePts(4, 3, 5, new PointF(_slope.GeoPts.Embed.X, (float)_slope.GeoPts.BottomFront.Y)));
            Fndn.FacePt.Add(new cFacePts(5, 3, 6, new PointF((float)(_slope.GeoPts.BottomFront.X - Util.ft_mt(0.5)), (float)_slope.GeoPts.BottomFront.Y)));
            Fndn.FacePt.Add(new cFacePts(6, 3, 7, new PointF((float)(_slope.GeoPts.BottomFront.X - Util.ft_mt(0.5)), (float)(_slope.GeoPts.BottomFront.Y - _slope.Geometry.LPThickness))));
            Fndn.FacePt.Add(new cFacePts(7, 3, 8, new PointF((float)(_slope.GeoPts.BottomBack.X + Util.ft_mt(0.5)), (float)(_slope.GeoPts.BottomBack.Y - _slope.Geometry.LPThickness))));
            Fndn.FacePt.Add(new cFacePts(8, 3, 9, new PointF((float)(_slope.GeoPts.BottomBack.X + Util.ft_mt(0.5)), (float)_slope.GeoPts.BottomBack.Y)));
            Fndn.FacePt.Add(new cFacePts(9, 5, 10, (PointF)_slope.GeoPts.MaxXBottom));
            Fndn.FacePt.Add(new cFacePts(10, 6, 11, new PointF(_slope.GeoPts.MaxXBottom.X, (float)(_slope.GeoPts.MaxXBottom.Y - Util.ft_mt(20)))));
            Fndn.FacePt.Add(new cFacePts(11, 7, 12, new PointF(_slope.GeoPts.MinXBottom.X, (float)(_slope.GeoPts.MinXBottom.Y - Util.ft_mt(20)))));
            Fndn.FacePt.Add(new cFacePts(12, 8, -1, (PointF)_slope.GeoPts.MinXBottom));
            Fndn.FaceLine = CreateLines(Fndn.FacePt);

            double minX, maxX;
            minX = 0; maxX = 0;
            SetMinMax(Fndn.FacePt, ref minX, ref maxX);
            Fndn.MinX = minX;
            Fndn.MaxX = maxX;

            // Leveling pad rectangle: LPWidthFront in front of the base, LPWidthRear behind it,
            // LPThickness deep.
            LevelingPad.FacePt = new List<cFacePts>();
            LevelingPad.FacePt.Add(new cFacePts(0, -1, 2, new PointF((float)(_slope.GeoPts.BottomFront.X - _slope.Geometry.LPWidthFront), (float)(_slope.GeoPts.BottomFront.Y - _slope.Geometry.LPThickness))));
            LevelingPad.FacePt.Add(new cFacePts(1, 0, 2, new PointF((float)(_slope.GeoPts.BottomFront.X - _slope.Geometry.LPWidthFront), (float)_slope.GeoPts.BottomFront.Y)));
            LevelingPad.FacePt.Add(new cFacePts(2, 1, 3, new PointF((float)(_slope.GeoPts.BottomBack.X + _slope.Geometry.LPWidthRear), (float)_slope.GeoPts.BottomFront.Y)));
            LevelingPad.FacePt.Add(new cFacePts(3, 2, 0, new PointF((float)(_slope.GeoPts.BottomBack.X + _slope.Geometry.LPWidthRear), (float)(_slope.GeoPts.BottomFront.Y - _slope.Geometry.LPThickness))));
            LevelingPad.FacePt.Add(new cFacePts(3, 3, -1, (PointF)LevelingPad.FacePt[0].Point));
            LevelingPad.FaceLine = CreateLines(LevelingPad.FacePt);

            minX = 0; maxX = 0;
            SetMinMax(LevelingPad.FacePt, ref minX, ref maxX);
            LevelingPad.MinX = minX;
            LevelingPad.MaxX = maxX;

            // Wall outline: base front, up the front to the grade, across the top, down the
            // stepped back from CalcBackofWall, and closed at the first point.
            Wall.FacePt = new List<cFacePts>();
            Wall.FacePt.Add(new cFacePts(0, -1, 2, (PointF)_slope.GeoPts.BottomFront));
            Wall.FacePt.Add(new cFacePts(1, 0, 2, (PointF)_slope.GeoPts.GradeTopFront));
            Wall.FacePt.Add(new cFacePts(2, 1, 3, (PointF)_slope.GeoPts.GradeTop));

            List<PointF> _points = CalcBackofWall();

            int indexx = Wall.FacePt.Count;
            for (int i = 0; i < _points.Count; i++)
            {
                Wall.FacePt.Add(new cFacePts(indexx, indexx - 1, indexx + 1, _points[i]));
                indexx++;
            }
            Wall.FacePt.Add(new cFacePts(indexx + 1, indexx - 1, -1, (PointF)Wall.FacePt[0].Point));
            Wall.FaceLine = CreateLines(Wall.FacePt);

            minX = 0; maxX = 0;
            SetMinMax(Wall.FacePt, ref minX, ref maxX);
            Wall.MinX = minX;
            Wall.MaxX = maxX;

            ReinforcedFill.FacePt = new List<cFacePts>();
            indexx = 0;
            double toffset = Util.ft_mt(1);
            double ltoffset = 0;
            int aindex;

            // Gravity wall: the fill zone behind the wall starts with the wall's back, walked
            // backwards from BottomBack up to the grade. This needs BottomBack to appear exactly
            // in Wall.FacePt, and CalcBackofWall provides it as its last point.
            if (GlobalVar.Gravity == true)
            {
                while (Wall.FacePt[indexx].Point != _slope.GeoPts.BottomBack)
                    indexx++;

                aindex = 0;

                while (Wall.FacePt[indexx].Point.Y <= _slope.GeoPts.GradeTop.Y)
                {
                    ReinforcedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, new PointF((float)Wall.FacePt[indexx].Point.X, (float)Wall.FacePt[indexx].Point.Y)));
                    aindex++;
                    if (Wall.FacePt[indexx].Point.Y == _slope.GeoPts.GradeTop.Y)
                        break;
                    indexx--;
                }
                // The zone extends by the gravel offset. With a vertical interface it instead ends
                // on a vertical line over the base back, ltoffset being the horizontal distance
                // from GradeTop to BottomBack.
                toffset = _slope.Geometry.graveldata.Offset;
                ltoffset = toffset;

                if (GlobalVar.SlopeDesign._Section.VertInterface)
                {
                    toffset = 0;
                    ltoffset = (float)_slope.GeoPts.BottomBack.X - (float)_slope.GeoPts.GradeTop.X;
                    slopetype = GetSlopePts(ltoffset, _slope.GeoPts.MaxXTop.X);
                }
                else
                {
                    slopetype = GetSlopePts(toffset, _slope.GeoPts.MaxXTop.X);
                }

                ReinforcedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, new PointF((float)_slope.GeoPts.GradeTop.X, (float)_slope.GeoPts.GradeTop.Y)));
                aindex++;
                if (ltoffset > 0)
                {
                    ReinforcedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, new PointF((float)(_slope.GeoPts.GradeTop.X + ltoffset), (float)_slope.GeoPts.GradeTop.Y)));
                    aindex++;
                }
                ReinforcedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, new PointF((float)(_slope.GeoPts.BottomBack.X + toffset), (float)_slope.GeoPts.BottomBack.Y)));
                aindex++;
                ReinforcedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)ReinforcedFill.FacePt[0].Point));
                ReinforcedFill.FaceLine = CreateLines(ReinforcedFill.FacePt);

                minX = 0; maxX = 0;
                SetMinMax(ReinforcedFill.FacePt, ref minX, ref maxX);
                ReinforcedFill.MinX = minX;
                ReinforcedFill.MaxX = maxX;
            }
            else
            {
                // Reinforced wall: the zone runs from the base back up to the grade, along the
                // surface to the reinforcement's end and down to CalcReinEndBottom. The slope code
                // picks which surface points lie between the grade top and the reinforcement end.
                aindex = 0;

                ReinforcedFill.FacePt.Add(new cFacePts(aindex, -1, aindex + 1, (PointF)_slope.GeoPts.BottomBack));
                aindex++;
                ReinforcedFill.FacePt.Add(new cFacePts(aindex, aindex - 1, aindex + 1, (PointF)_slope.GeoPts.GradeTop));
                aindex++;

                slopetype = GetSlopePts(_slope.GeoPts.GradeTop.X, _slope.GeoPts.CalcReinEndTop.X);

                aindex++;
                switch (slopetype)
                {
                    case 11:
                        ReinforcedFill.FacePt.Add(new cFacePts(aindex, aindex - 1, aindex + 1, (PointF)_slope.GeoPts.CalcReinEndTop));
                        aindex++;
                        break;
                    // The reinforcement ends on the slope, so the toe is added, then the point on
                    // the slope line above the end, y = tan(angle) × (x − toe X) + toe Y. With tan
                    // 0.5, toe (3, 2) and end X 5 this gives 3.
                    case 12:
                        ReinforcedFill.FacePt.Add(new cFacePts(aindex, aindex - 1, aindex + 1, (PointF)_slope.GeoPts.SlopeToe));
                        aindex++;
                        ReinforcedFill.FacePt.Add(new cFacePts(aindex, aindex - 1, aindex + 1, new PointF((float)_slope.GeoPts.CalcReinEndTop.X, (float)(Math.Tan(_slope.Geometry.SlopeAngle) * (_slope.GeoPts.CalcReinEndTop.X - _slope.GeoPts.SlopeToe.X) + _slope.GeoPts.SlopeToe.Y))));
                        aindex++;
                        break;
                    // The reinforcement ends beyond the crest, so the outline follows toe and
                    // crest, then stays level at crest height.
                    case 13:
                        ReinforcedFill.FacePt.Add(new cFacePts(aindex, aindex - 1, aindex + 1, (PointF)_slope.GeoPts.SlopeToe));
                        aindex++;
                        ReinforcedFill.FacePt.Add(new cFacePts(aindex, aindex - 1, aindex + 1, (PointF)_slope.GeoPts.SlopeOff));
                        aindex++;
                        ReinforcedFill.FacePt.Add(new cFacePts(aindex, aindex - 1, aindex + 1, new PointF((float)_slope.GeoPts.CalcReinEndTop.X, (float)_slope.GeoPts.SlopeOff.Y)));
                        aindex++;
                        break;
                    case 22:
                        ReinforcedFill.FacePt.Add(new cFacePts(aindex, aindex - 1, aindex + 1, (PointF)_slope.GeoPts.SlopeToe));
                        aindex++;
                        ReinforcedFill.FacePt.Add(new cFacePts(aindex, aindex - 1, aindex + 1, new PointF((float)_slope.GeoPts.CalcReinEndTop.X, (float)(Math.Tan(_slope.Geometry.SlopeAngle) * (_slope.GeoPts.CalcReinEndTop.X - _slope.GeoPts.SlopeToe.X) + _slope.GeoPts.SlopeToe.Y))));
                        aindex++;
                        break;
                    case 23:
                        ReinforcedFill.FacePt.Add(new cFacePts(aindex, aindex - 1, aindex + 1, (PointF)_slope.GeoPts.SlopeToe));
                        aindex++;
                        ReinforcedFill.FacePt.Add(new cFacePts(aindex, aindex - 1, aindex + 1, (PointF)_slope.GeoPts.SlopeOff));
                        aindex++;
                        ReinforcedFill.FacePt.Add(new cFacePts(aindex, aindex - 1, aindex + 1, new PointF((float)_slope.GeoPts.CalcReinEndTop.X, (float)_slope.GeoPts.SlopeOff.Y)));
                        aindex++;
                        break;
                    case 33:
                        ReinforcedFill.FacePt.Add(new cFacePts(aindex, aindex - 1, aindex + 1, (PointF)_slope.GeoPts.CalcReinEndTop));
                        aindex++;
                        break;
                }

                ReinforcedFill.FacePt.Add(new cFacePts(aindex, aindex - 1, aindex + 1, (PointF)_slope.GeoPts.CalcReinEndBottom));
                ReinforcedFill.FacePt.Add(new cFacePts(aindex, aindex - 1, -1, (PointF)ReinforcedFill.FacePt[0].Point));
                ReinforcedFill.FaceLine = CreateLines(ReinforcedFill.FacePt);

                minX = 0; maxX = 0;
                SetMinMax(ReinforcedFill.FacePt, ref minX, ref maxX);
                ReinforcedFill.MinX = minX;
                ReinforcedFill.MaxX = maxX;
            }

            // Finds the first point after index 0 of the fill outline at base elevation. The
            // gravity branch walks back from it, so the loop needs such a point to exist.
            RetainedFill.FacePt = new List<cFacePts>();
            indexx = 1;
            while (ReinforcedFill.FacePt[indexx].Point.Y != _slope.GeoPts.BottomBack.Y)
            {
                indexx++;
            }
            // Reinforced wall: retained fill starts at the reinforcement's bottom end and its top
            // end, the second- and third-last outline points. It follows the surface per the slope
            // code to MaxXTop, drops to MaxXBottom and closes.
            if (!GlobalVar.Gravity)
            {
                aindex = 0;

                slopetype = GetSlopePts(ReinforcedFill.FacePt[ReinforcedFill.FacePt.Count - 2].Point.X, _slope.GeoPts.MaxXTop.X);

                RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)ReinforcedFill.FacePt[ReinforcedFill.FacePt.Count - 2].Point));
                RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)ReinforcedFill.FacePt[ReinforcedFill.FacePt.Count - 3].Point));
                switch (slopetype)
                {
                    case 11:
                        RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.MaxXTop));
                        aindex++;
                        break;
                    case 12:
                        RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.SlopeToe));
                        aindex++;
                        RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.MaxXTop));
                        aindex++;
                        break;
                    case 13:
                        RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.SlopeToe));
                        aindex++;
                        RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.SlopeOff));
                        aindex++;
                        RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.MaxXTop));
                        aindex++;
                        break;
                    case 22:
                        RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.MaxXTop));
                        aindex++;
                        break;
                    case 23:
                        RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.SlopeOff));
                        aindex++;
                        RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.MaxXTop));
                        aindex++;
                        break;
                    case 33:
                        RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.MaxXTop));
                        aindex++;
                        break;
                }
                RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.MaxXBottom));
                aindex++;
                RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)RetainedFill.FacePt[0].Point));
                RetainedFill.FaceLine = CreateLines(RetainedFill.FacePt);
                minX = 0; maxX = 0;
                SetMinMax(RetainedFill.FacePt, ref minX, ref maxX);
                RetainedFill.MinX = minX;
                RetainedFill.MaxX = maxX;
            }
            else
            {
                // Gravity wall: retained fill shares the fill zone's back, walked backwards from
                // the base point to GradeTop by exact point comparison. With no offset, the first
                // point is the fill outline's own start instead.
                aindex = 0;

                do
                {
                    if (aindex == 0)
                    {
                        if (ltoffset == 0)
                            RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)ReinforcedFill.FacePt[0].Point));
                        else
                            RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)ReinforcedFill.FacePt[indexx].Point));
                        aindex++;
                    }
                    else
                    {
                        RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)ReinforcedFill.FacePt[indexx].Point));
                        aindex++;
                    }

                    if (ReinforcedFill.FacePt[indexx].Point == _slope.GeoPts.GradeTop)
                    {
                        break;
                    }
                    indexx--;
                }
                while (true);

                // The slope code is taken from the X where the shared interface meets the grade.
                slopetype = GetSlopePts(ReinforcedFill.FacePt[indexx].Point.X, _slope.GeoPts.MaxXTop.X);

                switch (slopetype)
                {
                    case 11:
                        RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.MaxXTop));
                        aindex++;
                        break;
                    case 12:
                        RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.SlopeToe));
                        aindex++;
                        RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, new PointF((float)_slope.GeoPts.MaxXTop.X, (float)(Math.Tan(_slope.Geometry.SlopeAngle) * (_slope.GeoPts.MaxXTop.X - _slope.GeoPts.SlopeToe.X) + _slope.GeoPts.GradeTop.Y))));
                        aindex++;
                        break;
                    case 13:
                        RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.SlopeToe));
                        aindex++;
                        RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.SlopeOff));
                        aindex++;
                        RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.MaxXTop));
                        aindex++;
                        break;
                    // Surface points the interface has already passed are not repeated: the toe is
                    // added only when the outline so far stays left of it.
                    case 22:
                        if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < _slope.GeoPts.SlopeToe.X)
                            RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.SlopeToe));
                        aindex++;
                        RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.MaxXTop));
                        aindex++;
                        break;
                    case 23:
                        if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < _slope.GeoPts.SlopeToe.X)
                        {
                            RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.SlopeToe));
                            aindex++;
                        }
                        RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.SlopeOff));
                        aindex++;
                        RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.MaxXTop));
                        aindex++;
                        break;
                    // Both ends lie beyond the crest. Toe and crest are added only where the
                    // outline so far is left of them, and the crest only when it lies before
                    // MaxXTop.
                    case 33:
                        if (_slope.GeoPts.SlopeOff.X < _slope.GeoPts.MaxXTop.X)
                        {
                            if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < _slope.GeoPts.SlopeToe.X)
                            {
                                RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.SlopeToe));
                                aindex++;
                                RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.SlopeOff));
                                aindex++;
                                RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.MaxXTop));
                                aindex++;
                            }
                            else if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < _slope.GeoPts.SlopeOff.X)
                            {
                                RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.SlopeOff));
                                aindex++;
                                RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.MaxXTop));
                                aindex++;
                            }
                            else
                            {
                                RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.MaxXTop));
                                aindex++;
                            }
                        }
                        else
                        {
                            if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < _slope.GeoPts.SlopeToe.X)
                            {
                                RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.SlopeToe));
                                aindex++;
                                RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.MaxXTop));
                                aindex++;
                            }
                            else if (RetainedFill.FacePt[RetainedFill.FacePt.Count - 1].Point.X < _slope.GeoPts.SlopeOff.X)
                            {
                                RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.MaxXTop));
                                aindex++;
                            }
                            else
                            {
                                RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.MaxXTop));
                                aindex++;
                            }
                        }
                        break;
                }

                RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, aindex - 1, (PointF)_slope.GeoPts.MaxXBottom));
                aindex++;
                RetainedFill.FacePt.Add(new cFacePts(aindex, aindex + 1, -1, (PointF)RetainedFill.FacePt[0].Point));
                RetainedFill.FaceLine = CreateLines(RetainedFill.FacePt);
                minX = 0; maxX = 0;
                SetMinMax(RetainedFill.FacePt, ref minX, ref maxX);
                RetainedFill.MinX = minX;
                RetainedFill.MaxX = maxX;
            }

            // Rock fill outline from the R_ points. When the toe shares the start's X, the toe
            // point is dropped and the offset point is kept only if it lies past the toe.
            // Otherwise the toe is kept and the offset point is included when its X is above -1.
            if (_slope.Geometry.graveldata.GravelSet)
            {
                RockFill.FacePt = new List<cFacePts>();
                RockFill.FacePt.Add(new cFacePts(0, -1, 1, (PointF)_slope.GeoPts.R_GradeTopOffset));
                if (!(_slope.GeoPts.R_SlopeToe.X == _slope.GeoPts.R_GradeTopOffset.X))
                {
                    RockFill.FacePt.Add(new cFacePts(1, 0, 2, (PointF)_slope.GeoPts.R_SlopeToe));
                    if (_slope.GeoPts.R_SlopeOffset.X > -1)
                    {
                        RockFill.FacePt.Add(new cFacePts(2, 1, 3, (PointF)_slope.GeoPts.R_SlopeOffset));
                        RockFill.FacePt.Add(new cFacePts(3, 2, 4, (PointF)_slope.GeoPts.R_SlopeIntercept));
                        RockFill.FacePt.Add(new cFacePts(4, 3, 5, (PointF)_slope.GeoPts.R_BottomBackOffset));
                        RockFill.FacePt.Add(new cFacePts(5, 4, 6, (PointF)_slope.GeoPts.R_BottomBack));
                        RockFill.FacePt.Add(new cFacePts(6, 5, -1, (PointF)RockFill.FacePt[0].Point));
                    }
                    else
                    {
                        RockFill.FacePt.Add(new cFacePts(2, 1, 3, (PointF)_slope.GeoPts.R_SlopeIntercept));
                        RockFill.FacePt.Add(new cFacePts(3, 2, 4, (PointF)_slope.GeoPts.R_BottomBackOffset));
                        RockFill.FacePt.Add(new cFacePts(4, 3, 5, (PointF)_slope.GeoPts.R_BottomBack));
                        RockFill.FacePt.Add(new cFacePts(5, 4, -1, (PointF)RockFill.FacePt[0].Point));
                    }
                }
                else
                {
                    if (_slope.GeoPts.R_SlopeOffset.X > _slope.GeoPts.R_SlopeToe.X)
                    {
                        RockFill.FacePt.Add(new cFacePts(1, 0, 2, (PointF)_slope.GeoPts.R_SlopeOffset));
                        RockFill.FacePt.Add(new cFacePts(2, 1, 3, (PointF)_slope.GeoPts.R_SlopeIntercept));
                        RockFill.FacePt.Add(new cFacePts(3, 2, 4, (PointF)_slope.GeoPts.R_BottomBackOffset));
                        RockFill.FacePt.Add(new cFacePts(4, 3, 5, (PointF)_slope.GeoPts.R_BottomBack));
                        RockFill.FacePt.Add(new cFacePts(5, 5, -1, (PointF)RockFill.FacePt[0].Point));
                    }
                    else
                    {
                        RockFill.FacePt.Add(new cFacePts(1, 0, 2, (PointF)_slope.GeoPts.R_SlopeIntercept));
                        RockFill.FacePt.Add(new cFacePts(2, 1, 3, (PointF)_slope.GeoPts.R_BottomBackOffset));
                        RockFill.FacePt.Add(new cFacePts(3, 2, 4, (PointF)_slope.GeoPts.R_BottomBack));
                        RockFill.FacePt.Add(new cFacePts(4, 3, -1, (PointF)RockFill.FacePt[0].Point));
                    }
                }

                RockFill.FaceLine = CreateLines(RockFill.FacePt);
                minX = 0; maxX = 0;
                SetMinMax(RockFill.FacePt, ref minX, ref maxX);
                RockFill.MinX = minX;
                RockFill.MaxX = maxX;
            }

            // Order matters: GlobalVar.LayerData indices 0 to 4 are read by position elsewhere.
            GlobalVar.LayerData.Add(Fndn);
            GlobalVar.LayerData.Add(LevelingPad);
            GlobalVar.LayerData.Add(Wall);
            GlobalVar.LayerData.Add(ReinforcedFill);
            GlobalVar.LayerData.Add(RetainedFill);
            if (_slope.Geometry.graveldata.GravelSet)
                GlobalVar.LayerData.Add(RockFill);
        }

        /// <summary>
        /// Ground height behind the wall at x. It is flat at toe level before the toe or with no
        /// slope, and flat at crest level beyond the crest. Between them it follows the slope line:
        /// toe (3, 2), tan 0.5 and x 5 give 3.
        /// </summary>
        public PointF GetCoorOnEnterLine(double vXcoor)
        {
            if (vXcoor < _slope.GeoPts.SlopeToe.X || _slope.Geometry.SlopeAngle == 0)
                return new PointF((float)vXcoor, (float)_slope.GeoPts.SlopeToe.Y);
            if (vXcoor > _slope.GeoPts.SlopeOff.X)
                return new PointF((float)vXcoor, (float)_slope.GeoPts.SlopeOff.Y);
            else
                return new PointF((float)vXcoor, (float)(_slope.GeoPts.SlopeToe.Y + ((vXcoor - _slope.GeoPts.SlopeToe.X) *
                        Math.Tan(_slope.Geometry.SlopeAngle))));
        }

        /// <summary>
        /// Lays entry points along the ground behind the wall, spaced vincrement percent of the
        /// grade height apart. It starts 1 ft behind the grade top, or for gravity walls behind the
        /// further of grade top and base back. It stops once X reaches DepthOfSearch × height +
        /// GradeTop.X + the base-back or reinforcement-end X. The do-while always adds the first
        /// point; with vincrement 10 and height 5, points lie 0.5 apart.
        /// </summary>
        public void DefineInputPoints(double vincrement)
        {
            incrmnt = vincrement / 100;
            PointF tempcoor = new PointF(0, 0);

            if (EnterPts == null)
                EnterPts = new List<PointF>();
            else
                EnterPts.Clear();

            double maxXcoor;
            if (GlobalVar.Gravity)
                maxXcoor = Math.Max(_slope.GeoPts.GradeTop.X, _slope.GeoPts.BottomBack.X) + Util.ft_mt(1);
            else
                maxXcoor = _slope.GeoPts.GradeTop.X + Util.ft_mt(1);

            double incrmnthigh = incrmnt * _slope.GeoPts.GradeTop.Y;
            double depth = 0;

            if (GlobalVar.Gravity)
                depth = _slope.GeoPts.BottomBack.X;
            else
                depth = _slope.GeoPts.CalcReinEndBottom.X;


            do
            {
                tempcoor = GetCoorOnEnterLine(maxXcoor);
                EnterPts.Add(tempcoor);
                maxXcoor += incrmnthigh;
            }
            while (maxXcoor < _slope.DepthOfSearch * _slope.GeoPts.GradeTop.Y + _slope.GeoPts.GradeTop.X + depth);
        }

        /// <summary>
        /// Ground height in front of the wall at x. Right of the toe bench, or with a flat toe, it
        /// is the embedment level. Between the toe offset and the bench it runs down the toe slope
        /// as Embed.Y + (x − bench X) × tan; left of the offset it stays flat at the bottom of that
        /// slope. A bench at −1, tan 0.5 and x −3 give Embed.Y − 1.
        /// </summary>
        public PointF GetCoorOnExitLine(double vXcoor)
        {
            if (vXcoor > _slope.GeoPts.ToeSlopeBench.X)
                return new PointF((float)vXcoor, (float)_slope.GeoPts.Embed.Y);
            if (_slope.Geometry.ToeSlopeAngle == 0)
                return new PointF((float)vXcoor, (float)_slope.GeoPts.Embed.Y);
            if (vXcoor < _slope.GeoPts.ToeSlopeOffset.X)
                return new PointF((float)vXcoor, (float)(_slope.GeoPts.Embed.Y - ((_slope.GeoPts.ToeSlopeBench.X - _slope.GeoPts.ToeSlopeOffset.X) *
                        Math.Tan(_slope.Geometry.ToeSlopeAngle))));
            else
                return new PointF((float)vXcoor, (float)(_slope.GeoPts.Embed.Y + ((vXcoor - _slope.GeoPts.ToeSlopeBench.X) *
                        Math.Tan(_slope.Geometry.ToeSlopeAngle))));
        }

        /// <summary>
        /// Lays exit points in front of the wall, starting 3 ft before the embedment and stepping
        /// left by the same percentage spacing as the entries. It keeps only points at or right of
        /// MinXBottom and stops once X reaches −val, where val is the larger of DepthOfSearch ×
        /// height and |ToeSlopeOffset.X|. FacePts is not touched; Calc_Global_Stability does not
        /// read it, while the compound search does.
        /// </summary>
        public void DefineExitPoints(double vincrement)
        {
            PointF tempcoor = new PointF(0, 0);

            if (ExitPts == null)
                ExitPts = new List<PointF>();
            else
                ExitPts.Clear();

            incrmnt = vincrement / 100;


            double incrmnthigh = incrmnt * _slope.GeoPts.GradeTop.Y;
            double mincoor = _slope.GeoPts.Embed.X - Util.ft_mt(3);

            double val = 0;

            if (_slope.DepthOfSearch * _slope.GeoPts.GradeTop.Y < Math.Abs(_slope.GeoPts.ToeSlopeOffset.X))
                val = Math.Abs(_slope.GeoPts.ToeSlopeOffset.X);
            else
                val = _slope.DepthOfSearch * _slope.GeoPts.GradeTop.Y;

            do
            {
                if (mincoor >= _slope.GeoPts.MinXBottom.X)
                {
                    tempcoor = GetCoorOnExitLine(mincoor);
                    ExitPts.Add(tempcoor);
                    mincoor -= incrmnthigh;
                }
                else
                    mincoor -= incrmnthigh;
            }
            while (mincoor > -val);
        }

        /// <summary>
        /// Global search. For each entry/exit pair it finds a rotation point on the base-back
        /// level, fits an arc through it and walks radii with GlobalDesign, storing results in
        /// _slope.BaseData. It always returns 1.
        /// </summary>
        public double Calc_Global_Stability(dSetProgessBar setprogressbar)
        {
            GlobalVar.Global = true;
            _slope.BaseData.Clear();

            if (_slope.noFace)
                Wall.Soils = ReinforcedFill.Soils;
            else
                Wall.Soils = GlobalVar.SlopeDesign.Wall.Soils;

            int entype = 0;
            int extype = 0;

            // One-based selections become zero-based starting indices, without the clamping the
            // compound search applies.
            if (GlobalVar.SlopeDesign.SelectedInput > 0)
                entype = GlobalVar.SlopeDesign.SelectedInput - 1;
            if (GlobalVar.SlopeDesign.SelectedOutput > 0)
                extype = GlobalVar.SlopeDesign.SelectedOutput - 1;

            // The rotation point starts at the base back and is never reset, so later pairs
            // continue from where earlier ones pushed it.
            PointF tempofrotation = _slope.GeoPts.BottomBack;

            do
            {
                int percent_complete = (int)((EnterPts[entype].X - EnterPts[0].X) / (EnterPts[EnterPts.Count - 1].X - EnterPts[0].X) * 100);

                if(percent_complete<=100)
                    setprogressbar(percent_complete);

                double v1, v2;

                do
                {
                    // An entry below the range moves on to the next entry within this loop, and
                    // one past the range ends the loop so that the outer loop moves on. Exits
                    // outside their range are skipped.
                    if (GlobalVar.SlopeDesign.SelectedInput > 0)
                    {
                        if (entype < GlobalVar.SlopeDesign.SelectedInput - 1)
                        {
                            entype++;
                            continue;
                        }
                        if (entype > GlobalVar.SlopeDesign.SelectedInputTo - 1)
                        {
                            break;
                        }
                    }
                    if (GlobalVar.SlopeDesign.SelectedOutput > 0)
                    {
                        if (extype < GlobalVar.SlopeDesign.SelectedOutput - 1)
                        {
                            extype++;
                            continue;
                        }
                        if (extype > GlobalVar.SlopeDesign.SelectedOutputTo - 1)
                        {
                            extype++;
                            continue;
                        }
                    }
                    // Slides the rotation point right until the entry-to-rotation slope is no less
                    // than the entry-to-exit chord slope. With entry (10, 5), exit (0, 0) and
                    // rotation point (2, 0), v1 = 5/8 = 0.625 and v2 = 0.5, so the point stays
                    // put.
                    v1 = (EnterPts[entype].Y - tempofrotation.Y) / (EnterPts[entype].X - tempofrotation.X);
                    v2 = (EnterPts[entype].Y - ExitPts[extype].Y) / (EnterPts[entype].X - ExitPts[extype].X);
                    while (v1 < v2)
                    {
                        tempofrotation.X += (float)GlobalVar.SlopeDesign.SearchIncrements;
                        v1 = (EnterPts[entype].Y - tempofrotation.Y) / (EnterPts[entype].X - tempofrotation.X);
                    }

                    GlobalVar.varc = new TFailurePointData(EnterPts[entype], tempofrotation, ExitPts[extype]);
                    GlobalVar.varc.ID = GlobalVar.varc.ID + 1;

                    // A centre below the entry point rejects the pair.
                    if (!FindCenters(tempofrotation))
                    {
                        extype++;
                        continue;
                    }

                    GlobalDesign(100);

                    extype++;
                }
                while (extype < ExitPts.Count);

                entype++;
                extype = 0;
            }
            while (entype < EnterPts.Count);

            return 1;
        }
    }
}

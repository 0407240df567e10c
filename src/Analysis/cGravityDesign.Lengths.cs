/*
 * Fills the shared lever-arm tables GlobalVar.Results.LenX and LenY, indexed by force number, with
 * the horizontal and vertical distance at which each force acts. Many of the horizontal arms are
 * measured from BottomFront.X. Three switches pick the formulas: a level pad that is active and at
 * least LvlPadLimit thick, the GlobalVar.Gravity flag, and the sign of the front face angle. Later
 * assignments overwrite earlier ones for the same index, so the order of the blocks matters. At
 * the end the 27 entries are copied either to the level-pad result set or to the structure's own
 * ResultData, and CalcMoments in this class reads these arms.
 */
using System;

namespace Analysis
{
    public partial class cGravityDesign : cWallDesign
    {
        //here comes the specific designmethod stuff
        public virtual void CalcLengths()
        {
            //calculate lengths of forces

            double x = Proc.GetBlockHeight() * Math.Tan(_structure.ExternalEP.FFaceAngle);

            //blocksoil 0
            if ((GlobalVar.Calc_Levelpd == true) && (_structure.Geometry.LPThickness >= GlobalVar.Preferences.LvlPadLimit))
            {
                // With an active level pad at least LvlPadLimit thick, the centre of mass is
                // shifted by LPWidthFront so the arm reaches from the pad's front edge. The same
                // shift is applied to indices 1, 2, 7, 26 and 8 below. Only X moves; Y stays at
                // the centroid height.
                GlobalVar.Results.LenX[0] = _structure.CenterOfMassBlockSoil.X + _structure.Geometry.LPWidthFront;
                GlobalVar.Results.LenY[0] = _structure.CenterOfMassBlockSoil.Y;
            }
            else
            {
                // This branch is also taken when a pad is active but thinner than the limit, so
                // the centroids are used as they stand.
                GlobalVar.Results.LenX[0] = _structure.CenterOfMassBlockSoil.X;
                GlobalVar.Results.LenY[0] = _structure.CenterOfMassBlockSoil.Y;
            }

            //block 1
            if ((GlobalVar.Calc_Levelpd == true) && (_structure.Geometry.LPThickness >= GlobalVar.Preferences.LvlPadLimit))
            {
                GlobalVar.Results.LenX[1] = _structure.CenterOfMassBlocks.X + _structure.Geometry.LPWidthFront;
                GlobalVar.Results.LenY[1] = _structure.CenterOfMassBlocks.Y;
            }
            else
            {
                GlobalVar.Results.LenX[1] = _structure.CenterOfMassBlocks.X;
                GlobalVar.Results.LenY[1] = _structure.CenterOfMassBlocks.Y;
            }

            //soil 2
            if ((GlobalVar.Calc_Levelpd == true) && (_structure.Geometry.LPThickness >= GlobalVar.Preferences.LvlPadLimit))
            {
                GlobalVar.Results.LenX[2] = _structure.CenterOfMassSoil.X + _structure.Geometry.LPWidthFront;
                GlobalVar.Results.LenY[2] = _structure.CenterOfMassSoil.Y;
            }
            else
            {
                GlobalVar.Results.LenX[2] = _structure.CenterOfMassSoil.X;
                GlobalVar.Results.LenY[2] = _structure.CenterOfMassSoil.Y;
            }


            //sliding force 7, but not with level pad
            if ((GlobalVar.Calc_Levelpd == true) && (_structure.Geometry.LPThickness >= GlobalVar.Preferences.LvlPadLimit))
            {
                // The X arm is the midpoint of the strip from LLOffset.X back to BottomBack.X,
                // measured from BottomFront.X, plus the pad's front width. BottomBack.X 4,
                // LLOffset.X 1, BottomFront.X 0 and LPWidthFront 0.3 give (4 - 1) / 2 + 1 - 0 +
                // 0.3 = 2.8. The Y arm is the height of SlopeOff above the wall's GradeTop.
                GlobalVar.Results.LenX[7] = (_structure.GeoPts.BottomBack.X - _structure.GeoPts.LLOffset.X) / 2 + _structure.GeoPts.LLOffset.X - _structure.GeoPts.BottomFront.X + _structure.Geometry.LPWidthFront;
                GlobalVar.Results.LenY[7] = _structure.GeoPts.SlopeOff.Y - _thewall.GeoPts.GradeTop.Y;
            }
            else
            {
                GlobalVar.Results.LenX[7] = (_structure.GeoPts.BottomBack.X - _structure.GeoPts.LLOffset.X) / 2 + _structure.GeoPts.LLOffset.X - _structure.GeoPts.BottomFront.X;
                // Without the pad the Y arm is the average of that height and DesignHt. SlopeOff.Y
                // - GradeTop.Y of 1 with DesignHt 3 gives (1 + 3) / 2 = 2.
                GlobalVar.Results.LenY[7] = (_structure.GeoPts.SlopeOff.Y - _thewall.GeoPts.GradeTop.Y + _structure.Geometry.DesignHt) / 2;

            }


            //sliding force 26
            if ((GlobalVar.Calc_Levelpd == true) && (_structure.Geometry.LPThickness >= GlobalVar.Preferences.LvlPadLimit))
            {
                // Index 26 repeats the index 7 pattern, with LL2Offset as the inner edge of the
                // strip.
                GlobalVar.Results.LenX[26] = (_structure.GeoPts.BottomBack.X - _structure.GeoPts.LL2Offset.X) / 2 + _structure.GeoPts.LL2Offset.X - _structure.GeoPts.BottomFront.X + _structure.Geometry.LPWidthFront;
                GlobalVar.Results.LenY[26] = _structure.GeoPts.SlopeOff.Y - _thewall.GeoPts.GradeTop.Y;
            }
            else
            {
                GlobalVar.Results.LenX[26] = (_structure.GeoPts.BottomBack.X - _structure.GeoPts.LL2Offset.X) / 2 + _structure.GeoPts.LL2Offset.X - _structure.GeoPts.BottomFront.X;
                GlobalVar.Results.LenY[26] = (_structure.GeoPts.SlopeOff.Y - _thewall.GeoPts.GradeTop.Y + _structure.Geometry.DesignHt) / 2;

            }

            //sliding 8
            if ((GlobalVar.Calc_Levelpd == true) && (_structure.Geometry.LPThickness >= GlobalVar.Preferences.LvlPadLimit))
            {

                // Index 8 follows the same pattern, with DLOffset as the inner edge.
                GlobalVar.Results.LenX[8] = (_structure.GeoPts.BottomBack.X - _structure.GeoPts.DLOffset.X) / 2 + _structure.GeoPts.DLOffset.X - _structure.GeoPts.BottomFront.X + _structure.Geometry.LPWidthFront;
                GlobalVar.Results.LenY[8] = _structure.GeoPts.SlopeOff.Y - _thewall.GeoPts.GradeTop.Y;
            }
            else
            {
                GlobalVar.Results.LenX[8] = (_structure.GeoPts.BottomBack.X - _structure.GeoPts.DLOffset.X) / 2 + _structure.GeoPts.DLOffset.X - _structure.GeoPts.BottomFront.X;
                GlobalVar.Results.LenY[8] = (_structure.GeoPts.SlopeOff.Y - _thewall.GeoPts.GradeTop.Y + _structure.Geometry.DesignHt) / 2;

                //ph19
                GlobalVar.Results.LenX[19] = (_structure.GeoPts.BottomBack.X - _structure.GeoPts.MNDotOffset.X) / 2 + _structure.GeoPts.MNDotOffset.X - _structure.GeoPts.BottomFront.X;
                // Forces 19 and 20 share the MNDotOffset strip and the same averaged height as
                // force 8. The copies from index 10 near the end of the method take their place.
                GlobalVar.Results.LenY[19] = (_structure.GeoPts.SlopeOff.Y - _thewall.GeoPts.GradeTop.Y + _structure.Geometry.DesignHt) / 2;

                //ph20
                GlobalVar.Results.LenX[20] = (_structure.GeoPts.BottomBack.X - _structure.GeoPts.MNDotOffset.X) / 2 + _structure.GeoPts.MNDotOffset.X - _structure.GeoPts.BottomFront.X;
                GlobalVar.Results.LenY[20] = (_structure.GeoPts.SlopeOff.Y - _thewall.GeoPts.GradeTop.Y + _structure.Geometry.DesignHt) / 2;
            }
            // The Gravity branch places forces 9 to 25 according to the front face angle and the
            // pad. The else branch puts the non-gravity arms along a line from BottomBack tilted
            // by tan(FFaceAngle).
            if (GlobalVar.Gravity == true)
            {


                //ph 9
                if ((GlobalVar.Calc_Levelpd == true) && (_structure.Geometry.LPThickness >= GlobalVar.Preferences.LvlPadLimit))
                {
                    // A negative FFaceAngle is handled as an inclined front face, zero as
                    // vertical, and a positive value as the remaining case. Each case gives its
                    // own X arms for 9, 10, 11 and 25.
                    if (_structure.ExternalEP.FFaceAngle < 0)//inclined front face
                    {
                        // With ForcesToBaseOfConcretePad set, the arms are measured from the pad's
                        // back bottom corner instead of the wall's. Force 9 acts a third of the
                        // way along the run from that corner to GradeTop, and force 10 at half of
                        // the wall's run.
                        if (GlobalVar.Preferences.ForcesToBaseOfConcretePad == true)
                        {
                            // Example: BottomBackLvlPd.X 5, LPWidthFront 0.3 and GradeTop.X 2 give
                            // 5.3 - 3 / 3 = 4.3 for force 9.
                            GlobalVar.Results.LenX[9] = (_structure.GeoPts.BottomBackLvlPd.X + _structure.Geometry.LPWidthFront) - (_structure.GeoPts.BottomBackLvlPd.X - _structure.GeoPts.GradeTop.X) / 3;
                            GlobalVar.Results.LenX[10] = (_structure.GeoPts.BottomBackLvlPd.X + _structure.Geometry.LPWidthFront) - (_structure.GeoPts.BottomBack.X - _structure.GeoPts.GradeTop.X) / 2;
                            GlobalVar.Results.LenX[11] = _structure.GeoPts.BottomBack.X - (_structure.GeoPts.BottomBackLvlPd.X - _structure.GeoPts.GradeTop.X) / 2;
                            GlobalVar.Results.LenX[25] = _structure.GeoPts.BottomBack.X - (_structure.GeoPts.BottomBackLvlPd.X - _structure.GeoPts.GradeTop.X) / 2;
                        }
                        else
                        {
                            GlobalVar.Results.LenX[9] = (_structure.GeoPts.BottomBack.X + _structure.Geometry.LPWidthFront) - (_structure.GeoPts.BottomBack.X - _structure.GeoPts.GradeTop.X) / 3;
                            GlobalVar.Results.LenX[10] = (_structure.GeoPts.BottomBack.X + _structure.Geometry.LPWidthFront) - (_structure.GeoPts.BottomBack.X - _structure.GeoPts.GradeTop.X) / 2;
                            GlobalVar.Results.LenX[11] = _structure.GeoPts.BottomBack.X - (_structure.GeoPts.BottomBack.X - _structure.GeoPts.GradeTop.X) / 2;
                            GlobalVar.Results.LenX[25] = _structure.GeoPts.BottomBack.X - (_structure.GeoPts.BottomBack.X - _structure.GeoPts.GradeTop.X) / 2;
                        }
                    }
                    else
                    {
                        if (_structure.ExternalEP.FFaceAngle == 0) //vertical front face
                        {
                            // For a vertical face all four arms collapse to the full base width,
                            // from BottomFrontLvlPd to BottomBack.
                            GlobalVar.Results.LenX[9] = _structure.GeoPts.BottomBack.X - _structure.GeoPts.BottomFrontLvlPd.X;
                            GlobalVar.Results.LenX[10] = _structure.GeoPts.BottomBack.X - _structure.GeoPts.BottomFrontLvlPd.X;
                            GlobalVar.Results.LenX[11] = _structure.GeoPts.BottomBack.X - _structure.GeoPts.BottomFrontLvlPd.X;
                            GlobalVar.Results.LenX[25] = _structure.GeoPts.BottomBack.X - _structure.GeoPts.BottomFrontLvlPd.X;
                        }
                        else
                        {
                            // A positive angle measures all four arms from the pad's back corner
                            // plus the front width. In the inclined case, by contrast, forces 11
                            // and 25 start at BottomBack without the front width.
                            GlobalVar.Results.LenX[9] = (_structure.GeoPts.BottomBackLvlPd.X + _structure.Geometry.LPWidthFront) - (_structure.GeoPts.BottomBackLvlPd.X - _structure.GeoPts.GradeTop.X) / 3;
                            GlobalVar.Results.LenX[10] = (_structure.GeoPts.BottomBackLvlPd.X + _structure.Geometry.LPWidthFront) - (_structure.GeoPts.BottomBackLvlPd.X - _structure.GeoPts.GradeTop.X) / 2;
                            GlobalVar.Results.LenX[11] = (_structure.GeoPts.BottomBackLvlPd.X + _structure.Geometry.LPWidthFront) - (_structure.GeoPts.BottomBackLvlPd.X - _structure.GeoPts.GradeTop.X) / 2;
                            GlobalVar.Results.LenX[25] = (_structure.GeoPts.BottomBackLvlPd.X + _structure.Geometry.LPWidthFront) - (_structure.GeoPts.BottomBackLvlPd.X - _structure.GeoPts.GradeTop.X) / 2;
                        }
                    }
                    // With water present and the front water elevation at or above zero, force 9's
                    // Y arm is CalcEquivalentHt plus the pad bottom elevation. Otherwise it is a
                    // third of the height from the pad bottom to GradeTop: GradeTop.Y 3 and
                    // BottomBackLvlPd.Y -0.3 give 3.3 / 3 = 1.1.
                    if ((_structure.Geometry.water == true) && (_structure.GeoPts.W_ElevFront.Y >= 0))
                        GlobalVar.Results.LenY[9] = CalcEquivalentHt() + _structure.GeoPts.BottomBackLvlPd.Y;
                    else GlobalVar.Results.LenY[9] = (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBackLvlPd.Y) / 3;

                    //ph10
                    GlobalVar.Results.LenY[10] = (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBackLvlPd.Y) / 2;

                    //ph 11
                    GlobalVar.Results.LenY[11] = (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBackLvlPd.Y) / 2;

                    //ph 25
                    GlobalVar.Results.LenY[25] = (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBackLvlPd.Y) / 2;

                    //surcharge lenghts //limited
                    //ph 13
                    GlobalVar.Results.LenX[13] = GlobalVar.Results.LenX[10];
                    // Surcharge forces 13 to 15 reuse force 10's X arm and act at half of the
                    // GradeTop-to-pad-bottom height. The float literal is widened to double in the
                    // product.
                    GlobalVar.Results.LenY[13] = .5f * (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBackLvlPd.Y);

                    //ph 14
                    GlobalVar.Results.LenX[14] = GlobalVar.Results.LenX[10];
                    GlobalVar.Results.LenY[14] = .5f * (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBackLvlPd.Y);

                    //ph 15
                    GlobalVar.Results.LenX[15] = GlobalVar.Results.LenX[10];
                    GlobalVar.Results.LenY[15] = .5f * (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBackLvlPd.Y);

                    //ph16
                    GlobalVar.Results.LenX[16] = GlobalVar.Results.LenX[10];
                    // Force 16 uses SlopeInt instead of GradeTop as the upper end of its span.
                    GlobalVar.Results.LenY[16] = 0.5f * (_structure.GeoPts.SlopeInt.Y - _structure.GeoPts.BottomBackLvlPd.Y);

                    //ph 17
                    GlobalVar.Results.LenX[17] = GlobalVar.Results.LenX[9] / 2;
                    // Force 17 sits at half of force 9's X arm, so index 9 must already be set.
                    // Its height is SlopeInt's elevation raised by the pad thickness.
                    GlobalVar.Results.LenY[17] = _structure.GeoPts.SlopeInt.Y + _structure.Geometry.LPThickness;

                    //ph19
                    GlobalVar.Results.LenX[19] = GlobalVar.Results.LenX[10];
                    // Forces 19, 20 and 22 copy force 10's arms, so these lines must come after
                    // the assignments to index 10.
                    GlobalVar.Results.LenY[19] = GlobalVar.Results.LenY[10]; //ph10

                    //ph20
                    GlobalVar.Results.LenX[20] = GlobalVar.Results.LenX[10];
                    GlobalVar.Results.LenY[20] = GlobalVar.Results.LenY[10]; //ph10

                    //ph22
                    GlobalVar.Results.LenX[22] = GlobalVar.Results.LenX[10];
                    GlobalVar.Results.LenY[22] = GlobalVar.Results.LenY[10]; //ph10

                }
                else
                {
                    // This branch also covers a pad thinner than LvlPadLimit, so the centroids and
                    // sliding arms are written again without the front offset. For 7, 26 and 8 the
                    // Y arm becomes the full SlopeOff-to-GradeTop height rather than the averaged
                    // one set earlier.
                    GlobalVar.Results.LenX[0] = _structure.CenterOfMassBlockSoil.X;
                    GlobalVar.Results.LenY[0] = _structure.CenterOfMassBlockSoil.Y;

                    //block 1
                    GlobalVar.Results.LenX[1] = _structure.CenterOfMassBlocks.X;
                    GlobalVar.Results.LenY[1] = _structure.CenterOfMassBlocks.Y;

                    //soil 2
                    GlobalVar.Results.LenX[2] = _structure.CenterOfMassSoil.X;
                    GlobalVar.Results.LenY[2] = _structure.CenterOfMassSoil.Y;

                    //sliding force 7, but not with level pad
                    GlobalVar.Results.LenX[7] = (_structure.GeoPts.BottomBack.X - _structure.GeoPts.LLOffset.X) / 2 + _structure.GeoPts.LLOffset.X - _structure.GeoPts.BottomFront.X;
                    GlobalVar.Results.LenY[7] = _structure.GeoPts.SlopeOff.Y - _thewall.GeoPts.GradeTop.Y;

                    //sliding force 26
                    GlobalVar.Results.LenX[26] = (_structure.GeoPts.BottomBack.X - _structure.GeoPts.LL2Offset.X) / 2 + _structure.GeoPts.LL2Offset.X - _structure.GeoPts.BottomFront.X;
                    GlobalVar.Results.LenY[26] = _structure.GeoPts.SlopeOff.Y - _thewall.GeoPts.GradeTop.Y;

                    //sliding 8
                    GlobalVar.Results.LenX[8] = (_structure.GeoPts.BottomBack.X - _structure.GeoPts.DLOffset.X) / 2 + _structure.GeoPts.DLOffset.X - _structure.GeoPts.BottomFront.X;
                    GlobalVar.Results.LenY[8] = _structure.GeoPts.SlopeOff.Y - _thewall.GeoPts.GradeTop.Y;

                    if (GlobalVar.Gravity == true)
                    {
                        //ph 9
                        if (_structure.ExternalEP.FFaceAngle < 0)//inclined front face
                        {
                            // These arms are measured from BottomFront.X. BottomBack.X 4,
                            // GradeTop.X 1 and BottomFront.X 0 give 4 - 3 / 3 = 3 for force 9, and
                            // 4 - 3 / 2 = 2.5 for forces 10, 11 and 25.
                            GlobalVar.Results.LenX[9] = (_structure.GeoPts.BottomBack.X) - (_structure.GeoPts.BottomBack.X - _structure.GeoPts.GradeTop.X) / 3 - _structure.GeoPts.BottomFront.X;
                            GlobalVar.Results.LenX[10] = _structure.GeoPts.BottomBack.X - (_structure.GeoPts.BottomBack.X - _structure.GeoPts.GradeTop.X) / 2 - _structure.GeoPts.BottomFront.X;
                            GlobalVar.Results.LenX[11] = _structure.GeoPts.BottomBack.X - (_structure.GeoPts.BottomBack.X - _structure.GeoPts.GradeTop.X) / 2 - _structure.GeoPts.BottomFront.X;
                            GlobalVar.Results.LenX[25] = _structure.GeoPts.BottomBack.X - (_structure.GeoPts.BottomBack.X - _structure.GeoPts.GradeTop.X) / 2 - _structure.GeoPts.BottomFront.X;
                        }
                        else
                        {
                            if (_structure.ExternalEP.FFaceAngle == 0) //vertical front face
                            {
                                // A vertical face puts all four forces at the full base width,
                                // BottomBack.X - BottomFront.X.
                                GlobalVar.Results.LenX[9] = _structure.GeoPts.BottomBack.X - _structure.GeoPts.BottomFront.X;
                                GlobalVar.Results.LenX[10] = _structure.GeoPts.BottomBack.X - _structure.GeoPts.BottomFront.X;
                                GlobalVar.Results.LenX[11] = _structure.GeoPts.BottomBack.X - _structure.GeoPts.BottomFront.X;
                                GlobalVar.Results.LenX[25] = _structure.GeoPts.BottomBack.X - _structure.GeoPts.BottomFront.X;
                            }
                            else //overhanging front face
                            {
                                GlobalVar.Results.LenX[9] = _structure.GeoPts.BottomBack.X - (_structure.GeoPts.BottomBack.X - _structure.GeoPts.GradeTop.X) / 3 - _structure.GeoPts.BottomFront.X;
                                GlobalVar.Results.LenX[10] = _structure.GeoPts.BottomBack.X - (_structure.GeoPts.BottomBack.X - _structure.GeoPts.GradeTop.X) / 2 - _structure.GeoPts.BottomFront.X;
                                GlobalVar.Results.LenX[11] = _structure.GeoPts.BottomBack.X - (_structure.GeoPts.BottomBack.X - _structure.GeoPts.GradeTop.X) / 2 - _structure.GeoPts.BottomFront.X;
                                GlobalVar.Results.LenX[25] = _structure.GeoPts.BottomBack.X - (_structure.GeoPts.BottomBack.X - _structure.GeoPts.GradeTop.X) / 2 - _structure.GeoPts.BottomFront.X;
                            }
                        }
                        // Here the water case also requires BottomBack.Y to lie below the section
                        // wall's ElevFront. The fallback third-height arm is measured from
                        // BottomBack, not from the pad.
                        if ((_structure.Geometry.water == true) && (_structure.GeoPts.W_ElevFront.Y >= 0) && (_structure.GeoPts.BottomBack.Y < _Section.TheWall.Geometry.ElevFront))
                            GlobalVar.Results.LenY[9] = CalcEquivalentHt() + _structure.GeoPts.BottomBackLvlPd.Y;
                        else GlobalVar.Results.LenY[9] = (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBack.Y) / 3;

                        //ph10
                        GlobalVar.Results.LenY[10] = (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBack.Y) / 2;

                        //ph 11
                        GlobalVar.Results.LenY[11] = (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBack.Y) / 2;

                        //ph 25
                        GlobalVar.Results.LenY[25] = (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBack.Y) / 2;

                        //surcharge lenghts //limited
                        //ph 13
                        GlobalVar.Results.LenX[13] = GlobalVar.Results.LenX[10];
                        // Without a pad, surcharge forces 13 to 15 act at 0.6 of the
                        // GradeTop-to-BottomBack height rather than at half. A height of 3 gives
                        // 1.8.
                        GlobalVar.Results.LenY[13] = 0.6f * (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBack.Y);

                        //ph 14
                        GlobalVar.Results.LenX[14] = GlobalVar.Results.LenX[10];
                        GlobalVar.Results.LenY[14] = 0.6f * (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBack.Y);

                        //ph 15
                        GlobalVar.Results.LenX[15] = GlobalVar.Results.LenX[10];
                        GlobalVar.Results.LenY[15] = 0.6f * (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBack.Y);

                        //ph16
                        GlobalVar.Results.LenX[16] = GlobalVar.Results.LenX[9];
                        // In this branch force 16 takes force 9's X arm rather than force 10's,
                        // and is also placed at 0.6 of its span.
                        GlobalVar.Results.LenY[16] = 0.6f * (_structure.GeoPts.SlopeInt.Y - _structure.GeoPts.BottomBack.Y);

                        //ph 17
                        GlobalVar.Results.LenX[17] = GlobalVar.Results.LenX[9] / 2;
                        // Force 17's Y arm is SlopeInt's elevation as it stands, with no pad
                        // thickness added.
                        GlobalVar.Results.LenY[17] = _structure.GeoPts.SlopeInt.Y;
                    }


                    //ph19
                    GlobalVar.Results.LenX[19] = GlobalVar.Results.LenX[10];
                    GlobalVar.Results.LenY[19] = GlobalVar.Results.LenY[10]; //ph10

                    //ph20
                    GlobalVar.Results.LenX[20] = GlobalVar.Results.LenX[10];
                    GlobalVar.Results.LenY[20] = GlobalVar.Results.LenY[10]; //ph10

                    //ph22
                    GlobalVar.Results.LenX[22] = GlobalVar.Results.LenX[10];
                    GlobalVar.Results.LenY[22] = GlobalVar.Results.LenY[10]; //ph10
                } //if level pad
            }
            else
            {
                // For non-gravity designs the arms of 9, 10, 11 and 25 start at BottomBack and
                // shift horizontally by the arm height times tan(FFaceAngle).
                if ((_structure.Geometry.water == true) && (_structure.GeoPts.W_ElevFront.Y >= 0) && (_structure.GeoPts.BottomBack.Y < _Section.TheWall.Geometry.ElevFront))
                    GlobalVar.Results.LenY[9] = CalcEquivalentHt() + _structure.GeoPts.BottomBackLvlPd.Y;
                else GlobalVar.Results.LenY[9] = (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBack.Y) / 3;
                // Example: BottomBack.X 4, BottomFront.X 0, GradeTop.Y 3, BottomBack.Y 0 and
                // FFaceAngle 0.1 rad give 4 + 1 * 0.1003 = 4.10 for force 9 and 4 + 1.5 * 0.1003 =
                // 4.15 for force 10. A negative angle shortens the arms.
                GlobalVar.Results.LenX[9] = _structure.GeoPts.BottomBack.X + (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBack.Y) / 3 * Math.Tan(_structure.ExternalEP.FFaceAngle) - _structure.GeoPts.BottomFront.X;
                GlobalVar.Results.LenX[10] = _structure.GeoPts.BottomBack.X + (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBack.Y) / 2 * Math.Tan(_structure.ExternalEP.FFaceAngle) - _structure.GeoPts.BottomFront.X;
                GlobalVar.Results.LenX[11] = _structure.GeoPts.BottomBack.X + (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBack.Y) / 2 * Math.Tan(_structure.ExternalEP.FFaceAngle) - _structure.GeoPts.BottomFront.X;
                GlobalVar.Results.LenX[25] = _structure.GeoPts.BottomBack.X + (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBack.Y) / 2 * Math.Tan(_structure.ExternalEP.FFaceAngle) - _structure.GeoPts.BottomFront.X;

                //surcharge lenghts //limited
                //ph 13
                GlobalVar.Results.LenX[13] = GlobalVar.Results.LenX[10];
                // In this branch forces 13 to 16 act at half height, and force 16 takes force 10's
                // X arm.
                GlobalVar.Results.LenY[13] = .5f * (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBack.Y);

                //ph 14
                GlobalVar.Results.LenX[14] = GlobalVar.Results.LenX[10];
                GlobalVar.Results.LenY[14] = .5f * (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBack.Y);

                //ph 15
                GlobalVar.Results.LenX[15] = GlobalVar.Results.LenX[10];
                GlobalVar.Results.LenY[15] = .5f * (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBack.Y);

                //ph16
                GlobalVar.Results.LenX[16] = GlobalVar.Results.LenX[10];
                GlobalVar.Results.LenY[16] = 0.5f * (_structure.GeoPts.SlopeInt.Y - _structure.GeoPts.BottomBack.Y);

                //ph 17
                GlobalVar.Results.LenX[17] = GlobalVar.Results.LenX[9] / 2;
                GlobalVar.Results.LenY[17] = _structure.GeoPts.SlopeInt.Y;

                //ph 22
                GlobalVar.Results.LenX[22] = _structure.GeoPts.BottomBack.X + (_structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBack.Y) / 2 * Math.Tan(_structure.ExternalEP.FFaceAngle) - _structure.GeoPts.BottomFront.X;

            }

            //resulting sliding force 18 (with level pad)
            if (GlobalVar.Calc_Levelpd == true)
            {
                // Force 18 acts at the middle of the pad's full width, which is the last wall
                // block's Length plus both overhangs: 1.2 + 0.3 + 0.3 gives 0.9. Indexing with
                // Count - 1 needs at least one wall block. The thickness limit is not checked
                // here.
                GlobalVar.Results.LenX[18] = (_structure.WallBlocks[_structure.WallBlocks.Count - 1].Length + _structure.Geometry.LPWidthFront + _structure.Geometry.LPWidthRear) / 2;
                GlobalVar.Results.LenY[18] = 0;
            }
            else
            {
                // Without a pad force 18 has zero arms, and CalcMoments zeroes its moments in that
                // case as well.
                GlobalVar.Results.LenX[18] = 0;
                GlobalVar.Results.LenY[18] = 0;
            }

            //ph19
            GlobalVar.Results.LenX[19] = GlobalVar.Results.LenX[10];
            // These lines run after every branch, so forces 19 and 20 end up with force 10's final
            // arms whichever branch ran.
            GlobalVar.Results.LenY[19] = GlobalVar.Results.LenY[10]; //ph10

            //ph20
            GlobalVar.Results.LenX[20] = GlobalVar.Results.LenX[10];
            GlobalVar.Results.LenY[20] = GlobalVar.Results.LenY[10]; //ph10

            //parapet wall load
            GlobalVar.Results.LenX[21] = _structure.GeoPts.P_Origin.X + _structure.Geometry.ParapetWallWidth / 2;
            // The parapet load acts half the parapet width from P_Origin, at P_Origin's height.
            GlobalVar.Results.LenY[21] = _structure.GeoPts.P_Origin.Y;


            //water load:
            double MaxWaterHt;
            MaxWaterHt = _structure.Geometry.Ht - _structure.Geometry.DesignHt;

            // Force 22's X arm is the sum of the two bottom X coordinates, replacing any value a
            // branch above gave it.
            GlobalVar.Results.LenX[22] = _structure.GeoPts.BottomFront.X + _structure.GeoPts.BottomBack.X;

            // The first else pairs with the Gravity test and the second with the water test, so a
            // dry wall gets a zero Y arm. Gravity mode passes false to CalcEquivalentWaterHt and
            // other modes pass true.
            if (_structure.Geometry.water == true)
                if (GlobalVar.Gravity == true)
                    GlobalVar.Results.LenY[22] = CalcEquivalentWaterHt(false);
                else GlobalVar.Results.LenY[22] = CalcEquivalentWaterHt(true);
            else
                GlobalVar.Results.LenY[22] = 0;

            //water base force
            GlobalVar.Results.LenX[23] = _structure.GeoPts.BottomFront.X;
            // The base water force acts at BottomFront.X with zero height.
            GlobalVar.Results.LenY[23] = 0;

            //lengths for levelpd design
            if (GlobalVar.Calc_Levelpd == true)
            {
                // Indices 0 to 26 are copied, so every arm array here needs at least 27 entries.
                // With a pad the copy feeds Results_LvlPd, which CalcMoments reads for forces 1
                // and 2; otherwise it goes to the structure's ResultData.
                for (int i = 0; i < 27; i++)
                {
                    GlobalVar.Results_LvlPd.LenX[i] = GlobalVar.Results.LenX[i];
                    GlobalVar.Results_LvlPd.LenY[i] = GlobalVar.Results.LenY[i];
                }
            }
            else
            {
                for (int i = 0; i < 27; i++)
                {
                    _structure.ResultData.LenX[i] = GlobalVar.Results.LenX[i];
                    _structure.ResultData.LenY[i] = GlobalVar.Results.LenY[i];
                }
            }
        }
    }
}

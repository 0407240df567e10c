/*
 * Turns the force table into moments about the toe, totals them, and rates overturning as
 * resisting over driving moment. CalcMoments multiplies each Vert by its LenX into MomY and each
 * Horiz by its LenY into MomX, so the arms from CalcLengths and the forces must be set first.
 * SumForces and SumMoments then total chosen indices, and CalcOverturning reads the SumMomRe and
 * SumMomDr totals written by SumMoments. The Ultrablock methods repeat this for one wall level
 * with arms shifted by the block height, and CalcTripleOT runs them in order. Static and seismic
 * totals are kept apart.
 */
using System;
using System.Windows.Forms;

namespace Analysis
{
  /// <summary>
  /// Provides moment, force and overturning calculations for a gravity wall design.
  /// </summary>
  public partial class cGravityDesign : cWallDesign
  {


    // ==========================================================================

    /// <summary>
    /// Calculate the moment of each force about wall toe
    /// </summary>
    public virtual void CalcMoments()
    {
      int i;
      // The running totals and moment entries 0 to 12 are cleared at the start of every call.
      GlobalVar.Results.SumMo = 0;
      GlobalVar.Results.SumMr = 0;
      GlobalVar.Results.SumMoS = 0;
      GlobalVar.Results.SumMrS = 0;
      for (i = 0; i <= 12; i++)
      {
        GlobalVar.Results.MomX[i] = 0;
        GlobalVar.Results.MomY[i] = 0;
      }
      // MomY holds resisting moments, vertical force times horizontal arm; MomX holds overturning
      // moments, horizontal force times vertical arm. Example: Vert[0] of 50 at LenX[0] of 1.2
      // gives MomY[0] of 60.
      GlobalVar.Results.MomY[0] = GlobalVar.Results.Vert[0] * GlobalVar.Results.LenX[0];
      if (GlobalVar.Calc_Levelpd == true)
      {
        // With a level pad, forces 1 and 2 read their arms from Results_LvlPd, which CalcLengths
        // fills by copying. CalcLengths must therefore run first in that mode.
        GlobalVar.Results.MomY[1] = GlobalVar.Results.Vert[1] * GlobalVar.Results_LvlPd.LenX[1];
        GlobalVar.Results.MomY[2] = GlobalVar.Results.Vert[2] * GlobalVar.Results_LvlPd.LenX[2];
      }
      else
      {
        GlobalVar.Results.MomY[1] = GlobalVar.Results.Vert[1] * GlobalVar.Results.LenX[1];
        GlobalVar.Results.MomY[2] = GlobalVar.Results.Vert[2] * GlobalVar.Results.LenX[2];
      }

      GlobalVar.Results.MomY[3] = GlobalVar.Results.Vert[3] * GlobalVar.Results.LenX[3];
      GlobalVar.Results.MomY[4] = GlobalVar.Results.Vert[4] * GlobalVar.Results.LenX[4];
      GlobalVar.Results.MomY[5] = GlobalVar.Results.Vert[5] * GlobalVar.Results.LenX[5];
      GlobalVar.Results.MomY[6] = GlobalVar.Results.Vert[6] * GlobalVar.Results.LenX[6];
      GlobalVar.Results.MomY[7] = GlobalVar.Results.Vert[7] * GlobalVar.Results.LenX[7];
      GlobalVar.Results.MomY[26] = GlobalVar.Results.Vert[26] * GlobalVar.Results.LenX[26];
      GlobalVar.Results.MomY[8] = GlobalVar.Results.Vert[8] * GlobalVar.Results.LenX[8];
      GlobalVar.Results.MomX[9] = GlobalVar.Results.Horiz[9] * GlobalVar.Results.LenY[9];
      GlobalVar.Results.MomY[9] = GlobalVar.Results.Vert[9] * GlobalVar.Results.LenX[9];
      // With _Bousinesq set, force 10's overturning moment is built from the Bousq list. Each
      // entry's Ph times the block height is a slice force, and its arm is the depth H below
      // GradeTop, turned into a height above BottomBack. With block height 0.2, GradeTop.Y 3 and
      // BottomBack.Y 0: Ph 100 at H 0.5 gives 20 * 2.5 = 50, Ph 50 at H 1.5 gives 10 * 1.5 = 15,
      // total 65. The list must not be empty, since its last entry stores the total.
      if (_Bousinesq == true)
      {
        double Moment;
        Moment = 0.0;
        _structure.Bousq[_structure.Bousq.Count - 1].Mom = 0.0;
        for (i = 0; i < _structure.Bousq.Count; i++)
        {
          double UW;
          double LLen;
          UW = _structure.Bousq[i].Ph * GetBlockHt();
          LLen = _structure.GeoPts.GradeTop.Y - _structure.Bousq[i].H - _structure.GeoPts.BottomBack.Y;
          Moment += LLen * UW;
        }
        _structure.Bousq[_structure.Bousq.Count - 1].Mom = Moment;
        GlobalVar.Results.MomX[10] = _structure.Bousq[_structure.Bousq.Count - 1].Mom;
        GlobalVar.Results.MomY[10] = 0;
      }
      else
      {
        GlobalVar.Results.MomX[10] = GlobalVar.Results.Horiz[10] * GlobalVar.Results.LenY[10];
        GlobalVar.Results.MomY[10] = GlobalVar.Results.Vert[10] * GlobalVar.Results.LenX[10];
      }
      GlobalVar.Results.MomX[11] = GlobalVar.Results.Horiz[11] * GlobalVar.Results.LenY[11];
      GlobalVar.Results.MomY[11] = GlobalVar.Results.Vert[11] * GlobalVar.Results.LenX[11];

      GlobalVar.Results.MomX[25] = GlobalVar.Results.Horiz[25] * GlobalVar.Results.LenY[25];
      GlobalVar.Results.MomY[25] = GlobalVar.Results.Vert[25] * GlobalVar.Results.LenX[25];

      // Forces 12 to 15 all use force 13's Y arm, so changing LenY[13] moves all four. None of
      // them gets a MomY here.
      GlobalVar.Results.MomX[12] = GlobalVar.Results.Horiz[12] * GlobalVar.Results.LenY[13];
      GlobalVar.Results.MomX[13] = GlobalVar.Results.Horiz[13] * GlobalVar.Results.LenY[13];
      GlobalVar.Results.MomX[14] = GlobalVar.Results.Horiz[14] * GlobalVar.Results.LenY[13];
      GlobalVar.Results.MomX[15] = GlobalVar.Results.Horiz[15] * GlobalVar.Results.LenY[13];
      GlobalVar.Results.MomX[16] = GlobalVar.Results.Horiz[16] * GlobalVar.Results.LenY[16];
      GlobalVar.Results.MomY[16] = GlobalVar.Results.Vert[16] * GlobalVar.Results.LenX[16];
      GlobalVar.Results.MomX[17] = GlobalVar.Results.Horiz[17] * GlobalVar.Results.LenY[17];
      GlobalVar.Results.MomY[17] = GlobalVar.Results.Vert[17] * GlobalVar.Results.LenX[17];
      if (GlobalVar.Calc_Levelpd == true)
      {
        GlobalVar.Results.MomX[18] = GlobalVar.Results.Horiz[18] * GlobalVar.Results.LenY[18];
        GlobalVar.Results.MomY[18] = GlobalVar.Results.Vert[18] * GlobalVar.Results.LenX[18];
      }
      else
      {
        GlobalVar.Results.MomX[18] = 0.0;
        GlobalVar.Results.MomY[18] = 0.0;
      }

      GlobalVar.Results.MomX[19] = GlobalVar.Results.Horiz[19] * GlobalVar.Results.LenY[19];
      GlobalVar.Results.MomY[19] = GlobalVar.Results.Vert[19] * GlobalVar.Results.LenX[19];
      GlobalVar.Results.MomX[20] = GlobalVar.Results.Horiz[20] * GlobalVar.Results.LenY[20];
      GlobalVar.Results.MomY[20] = GlobalVar.Results.Vert[20] * GlobalVar.Results.LenX[20];
      GlobalVar.Results.MomX[21] = GlobalVar.Results.Horiz[21] * GlobalVar.Results.LenY[21];
      GlobalVar.Results.MomY[21] = GlobalVar.Results.Vert[21] * GlobalVar.Results.LenX[21];
      if (GlobalVar.Gravity) // Equivalent fluid equation
        GlobalVar.Results.MomX[22] = GlobalVar.Results.Horiz[22] * CalcEquivalentWaterHt(false);
      else
        GlobalVar.Results.MomX[22] = GlobalVar.Results.Horiz[22] * CalcEquivalentWaterHt(true);
      GlobalVar.Results.MomY[22] = 0.0;
      // The sign is reversed for force 23. CalcLengths sets LenY[23] to 0, so this stays zero
      // while that arm is unchanged.
      GlobalVar.Results.MomX[23] = -GlobalVar.Results.Horiz[23] * GlobalVar.Results.LenY[23];
      GlobalVar.Results.MomY[23] = GlobalVar.Results.Vert[23] * GlobalVar.Results.LenX[23];
      // Force 24's horizontal force times its Y arm is stored as a resisting MomY rather than a
      // MomX.
      GlobalVar.Results.MomY[24] = GlobalVar.Results.Horiz[24] * GlobalVar.Results.LenY[24];
      // The static totals take indices 0 to 11 plus 26, 17 and 24. Forces 18 to 23 and 25 do not
      // enter SumMr or SumMo.
      for (i = 0; i <= 11; i++)
      {
        GlobalVar.Results.SumMr = GlobalVar.Results.SumMr + GlobalVar.Results.MomY[i];
        GlobalVar.Results.SumMo = GlobalVar.Results.SumMo + GlobalVar.Results.MomX[i];
      }
      GlobalVar.Results.SumMr = GlobalVar.Results.SumMr + GlobalVar.Results.MomY[26];
      GlobalVar.Results.SumMo = GlobalVar.Results.SumMo + GlobalVar.Results.MomX[26];
      GlobalVar.Results.SumMr = GlobalVar.Results.SumMr + GlobalVar.Results.MomY[17];
      GlobalVar.Results.SumMo = GlobalVar.Results.SumMo + GlobalVar.Results.MomX[17];
      GlobalVar.Results.SumMr = GlobalVar.Results.SumMr + GlobalVar.Results.MomY[24];
      GlobalVar.Results.SumMo = GlobalVar.Results.SumMo + GlobalVar.Results.MomX[24];

      // The seismic totals start from the static ones and add indices 12 to 16, plus force 18's
      // overturning moment alone.
      if (_structure.Seismic.SeismicOn == true)
      {
        GlobalVar.Results.SumMrS = GlobalVar.Results.SumMr;
        GlobalVar.Results.SumMoS = GlobalVar.Results.SumMo;
        for (i = 12; i <= 16; i++)
        {
          GlobalVar.Results.SumMrS = GlobalVar.Results.SumMrS + GlobalVar.Results.MomY[i];
          GlobalVar.Results.SumMoS = GlobalVar.Results.SumMoS + GlobalVar.Results.MomX[i];
        }
        GlobalVar.Results.SumMoS = GlobalVar.Results.SumMoS + GlobalVar.Results.MomX[18];
      }

      // All 27 moment pairs are copied to the same place CalcLengths sent the arms: the level-pad
      // set, or the structure's ResultData.
      if (GlobalVar.Calc_Levelpd == true)
      {
        for (i = 0; i <= 26; i++)
        {
          GlobalVar.Results_LvlPd.MomX[i] = GlobalVar.Results.MomX[i];
          GlobalVar.Results_LvlPd.MomY[i] = GlobalVar.Results.MomY[i];
        }
      }
      else
      {
        for (i = 0; i <= 26; i++)
        {
          _structure.ResultData.MomX[i] = GlobalVar.Results.MomX[i];
          _structure.ResultData.MomY[i] = GlobalVar.Results.MomY[i];
        }
      }

      // With TopDesignCheck set, force 1's X arm and the overturning moments of 9, 10 and 11 are
      // saved. Under AASHTO_2002 the block-and-soil moment counts at 80 percent, so a MomY[0] of
      // 100 adds 80 to the resisting sum.
      if (_structure.TopDesignCheck == true)
      {

        _structure.ResultData.TW_CG = GlobalVar.Results.LenX[1];
        _structure.ResultData.TW_OverturningMoment_Pa = GlobalVar.Results.MomX[9];
        _structure.ResultData.TW_OverturningMoment_Pql = GlobalVar.Results.MomX[10];
        _structure.ResultData.TW_OverturningMoment_Pqd = GlobalVar.Results.MomX[11];
        if (_Section.DesignMethod == TDesignMethod.AASHTO_2002)
          _structure.ResultData.TW_ResistingMoment = GlobalVar.Results.MomY[0] * 0.8 + GlobalVar.Results.MomY[1] + GlobalVar.Results.MomY[9] + GlobalVar.Results.MomY[10] + GlobalVar.Results.MomY[11] + GlobalVar.Results.MomY[25];
        else
          _structure.ResultData.TW_ResistingMoment = GlobalVar.Results.MomY[0] + GlobalVar.Results.MomY[1] + GlobalVar.Results.MomY[9] + GlobalVar.Results.MomY[10] + GlobalVar.Results.MomY[11] + GlobalVar.Results.MomY[25];

      }
    }

    //===================================================

    /// <summary>
    /// Calculate the moment of each force about wall toe
    /// </summary>
    public virtual void CalcMomentsUltrablock(int vlevel)
    {
      // Results are written into the ResultData of the wall at vlevel, using that wall's Vert,
      // Horiz, LenX and LenY. Tilt, Bousq, GeoPts and the seismic switch come from _structure.
      // vlevel also indexes that wall's WallBlocks, so it must be valid for both lists.
      cWallStructure curStructure = _Section.TheWalls[vlevel];

      int i;
      curStructure.ResultData.SumMoUB = 0;
      curStructure.ResultData.SumMrUB = 0;
      curStructure.ResultData.SumMoSUB = 0;
      curStructure.ResultData.SumMrSUB = 0;
      for (i = 0; i <= 12; i++)
      {
        curStructure.ResultData.MomXUB[i] = 0;
        curStructure.ResultData.MomYUB[i] = 0;
      }

      // Every resisting arm grows by vx, the block height times sin(Tilt), and every overturning
      // arm by dLenX, the block height times cos(Tilt). For block height 0.2 and zero tilt, vx is
      // 0 and dLenX is 0.2.
      double vx = GetBlockHt() * Math.Sin(_structure.Geometry.Tilt);
      double dLenX;
      dLenX = GetBlockHt() * Math.Cos(_structure.Geometry.Tilt);
      curStructure.ResultData.MomYUB[0] = curStructure.ResultData.Vert[0] * (curStructure.ResultData.LenX[0] + vx);
      double fcorewt;
      // The first block's height, width and density give fcorewt, which is added to force 1 before
      // multiplying by its arm. For example, 0.2 * 0.3 * 20 adds 1.2.
      fcorewt = curStructure.WallBlocks[vlevel].Blocks[0].Height_M * curStructure.WallBlocks[vlevel].Blocks[0].Width_M * curStructure.WallBlocks[vlevel].Blocks[0].Density_M;
      curStructure.ResultData.MomYUB[1] = (curStructure.ResultData.Vert[1] + fcorewt) * (curStructure.ResultData.LenX[1] + vx);

      curStructure.ResultData.MomYUB[2] = curStructure.ResultData.Vert[2] * (curStructure.ResultData.LenX[2] + vx);
      curStructure.ResultData.MomYUB[3] = curStructure.ResultData.Vert[3] * (curStructure.ResultData.LenX[3] + vx);
      curStructure.ResultData.MomYUB[4] = curStructure.ResultData.Vert[4] * (curStructure.ResultData.LenX[4] + vx);
      curStructure.ResultData.MomYUB[5] = curStructure.ResultData.Vert[5] * (curStructure.ResultData.LenX[5] + vx);
      curStructure.ResultData.MomYUB[6] = curStructure.ResultData.Vert[6] * (curStructure.ResultData.LenX[6] + vx);
      curStructure.ResultData.MomYUB[7] = curStructure.ResultData.Vert[7] * (curStructure.ResultData.LenX[7] + vx);
      curStructure.ResultData.MomYUB[26] = curStructure.ResultData.Vert[26] * (curStructure.ResultData.LenX[26] + vx);
      curStructure.ResultData.MomYUB[8] = curStructure.ResultData.Vert[8] * (curStructure.ResultData.LenX[8] + vx);
      curStructure.ResultData.MomXUB[9] = curStructure.ResultData.Horiz[9] * (curStructure.ResultData.LenY[9] + dLenX);
      curStructure.ResultData.MomYUB[9] = curStructure.ResultData.Vert[9] * (curStructure.ResultData.LenX[9] + vx);
      // The Bousq total is computed as in CalcMoments and gets no tilt shift.
      if (_Bousinesq == true)
      {
        double Moment;
        Moment = 0.0;
        _structure.Bousq[_structure.Bousq.Count - 1].Mom = 0.0;
        for (i = 0; i < _structure.Bousq.Count; i++)
        {
          double UW;
          double LLen;
          UW = _structure.Bousq[i].Ph * GetBlockHt();
          LLen = _structure.GeoPts.GradeTop.Y - _structure.Bousq[i].H - _structure.GeoPts.BottomBack.Y;
          Moment += LLen * UW;
        }
        _structure.Bousq[_structure.Bousq.Count - 1].Mom = Moment;
        curStructure.ResultData.MomXUB[10] = _structure.Bousq[_structure.Bousq.Count - 1].Mom;
        curStructure.ResultData.MomYUB[10] = 0;
      }
      else
      {
        curStructure.ResultData.MomXUB[10] = curStructure.ResultData.Horiz[10] * (curStructure.ResultData.LenY[10] + dLenX);
        curStructure.ResultData.MomYUB[10] = curStructure.ResultData.Vert[10] * (curStructure.ResultData.LenX[10] + vx);
      }
      curStructure.ResultData.MomXUB[11] = curStructure.ResultData.Horiz[11] * (curStructure.ResultData.LenY[11] + dLenX);
      curStructure.ResultData.MomYUB[11] = curStructure.ResultData.Vert[11] * (curStructure.ResultData.LenX[11] + vx);

      curStructure.ResultData.MomXUB[25] = curStructure.ResultData.Horiz[25] * (curStructure.ResultData.LenY[25] + dLenX);
      curStructure.ResultData.MomYUB[25] = curStructure.ResultData.Vert[25] * (curStructure.ResultData.LenX[25] + vx);

      // Forces 12 to 15 again share force 13's Y arm, each raised by dLenX.
      curStructure.ResultData.MomXUB[12] = curStructure.ResultData.Horiz[12] * (curStructure.ResultData.LenY[13] + dLenX);
      curStructure.ResultData.MomXUB[13] = curStructure.ResultData.Horiz[13] * (curStructure.ResultData.LenY[13] + dLenX);
      curStructure.ResultData.MomXUB[14] = curStructure.ResultData.Horiz[14] * (curStructure.ResultData.LenY[13] + dLenX);
      curStructure.ResultData.MomXUB[15] = curStructure.ResultData.Horiz[15] * (curStructure.ResultData.LenY[13] + dLenX);
      curStructure.ResultData.MomXUB[16] = curStructure.ResultData.Horiz[16] * (curStructure.ResultData.LenY[16] + dLenX);
      curStructure.ResultData.MomYUB[16] = curStructure.ResultData.Vert[16] * (curStructure.ResultData.LenX[16] + vx);
      curStructure.ResultData.MomXUB[17] = curStructure.ResultData.Horiz[17] * (curStructure.ResultData.LenY[17] + dLenX);
      curStructure.ResultData.MomYUB[17] = curStructure.ResultData.Vert[17] * (curStructure.ResultData.LenX[17] + vx);
      if (GlobalVar.Calc_Levelpd == true)
      {
        curStructure.ResultData.MomXUB[18] = curStructure.ResultData.Horiz[18] * (curStructure.ResultData.LenY[18] + dLenX);
        curStructure.ResultData.MomYUB[18] = curStructure.ResultData.Vert[18] * (curStructure.ResultData.LenX[18] + vx);
      }
      else
      {
        curStructure.ResultData.MomXUB[18] = 0.0;
        curStructure.ResultData.MomYUB[18] = 0.0;
      }

      curStructure.ResultData.MomXUB[19] = curStructure.ResultData.Horiz[19] * (curStructure.ResultData.LenY[19] + dLenX);
      curStructure.ResultData.MomYUB[19] = curStructure.ResultData.Vert[19] * (curStructure.ResultData.LenX[19] + vx);
      curStructure.ResultData.MomXUB[20] = curStructure.ResultData.Horiz[20] * (curStructure.ResultData.LenY[20] + dLenX);
      curStructure.ResultData.MomYUB[20] = curStructure.ResultData.Vert[20] * (curStructure.ResultData.LenX[20] + vx);

      // The static totals take 0 to 11 plus 17. Indices 26 and 24, which CalcMoments adds, are not
      // included here.
      for (i = 0; i <= 11; i++)
      {
        curStructure.ResultData.SumMrUB = curStructure.ResultData.SumMrUB + curStructure.ResultData.MomYUB[i];
        curStructure.ResultData.SumMoUB = curStructure.ResultData.SumMoUB + curStructure.ResultData.MomXUB[i];
      }
      curStructure.ResultData.SumMrUB = curStructure.ResultData.SumMrUB + curStructure.ResultData.MomYUB[17];
      curStructure.ResultData.SumMoUB = curStructure.ResultData.SumMoUB + curStructure.ResultData.MomXUB[17];

      // The seismic totals add 12 to 16 to the static ones, plus force 18's overturning moment.
      if (_structure.Seismic.SeismicOn == true)
      {
        curStructure.ResultData.SumMrSUB = curStructure.ResultData.SumMrUB;
        curStructure.ResultData.SumMoSUB = curStructure.ResultData.SumMoUB;
        for (i = 12; i <= 16; i++)
        {
          curStructure.ResultData.SumMrSUB = curStructure.ResultData.SumMrSUB + curStructure.ResultData.MomYUB[i];
          curStructure.ResultData.SumMoSUB = curStructure.ResultData.SumMoSUB + curStructure.ResultData.MomXUB[i];
        }
        curStructure.ResultData.SumMoSUB = curStructure.ResultData.SumMoSUB + curStructure.ResultData.MomXUB[18];
      }
    }

    // ====================================================================

    ///<summary>
    ///Sum forces
    ///</summary>
    public virtual void SumForces()
    {
      // The vertical and horizontal totals sum fixed subsets of the force table. The seismic step,
      // the level-pad copy and the 0.1 floor below all read them, so they are computed first.
      GlobalVar.Results.SumV = 0;
      GlobalVar.Results.SumH = 0;
      GlobalVar.Results.SumForcesDr = 0;
      // SumV adds forces 0, 1, 2, 8 to 11, 19 to 22 and 25. SumH adds the horizontal parts of 9 to
      // 11, 19 to 22 and 25. A negative total is clamped to 0.
      GlobalVar.Results.SumV = GlobalVar.Results.Vert[0] + GlobalVar.Results.Vert[1] + GlobalVar.Results.Vert[2] + GlobalVar.Results.Vert[8] + GlobalVar.Results.Vert[9] + GlobalVar.Results.Vert[10] + GlobalVar.Results.Vert[11] + GlobalVar.Results.Vert[19] + GlobalVar.Results.Vert[20] + GlobalVar.Results.Vert[21] + GlobalVar.Results.Vert[22] + GlobalVar.Results.Vert[25];
      GlobalVar.Results.SumH = GlobalVar.Results.Horiz[9] + GlobalVar.Results.Horiz[10] + GlobalVar.Results.Horiz[11] + GlobalVar.Results.Horiz[19] + GlobalVar.Results.Horiz[20] + GlobalVar.Results.Horiz[21] + GlobalVar.Results.Horiz[22] + GlobalVar.Results.Horiz[25];

      if (GlobalVar.Results.SumV <= 0)
        GlobalVar.Results.SumV = 0;
      if (GlobalVar.Results.SumH <= 0)
        GlobalVar.Results.SumH = 0;

      // The seismic vertical total scales self-weights 0 to 2 by (1 - fKv), so 100 with fKv 0.1
      // gives 90, then adds 8, 9 and 16. The seismic horizontal total starts from the already
      // clamped SumH, drops 10 and adds 13 and 16.
      if (_structure.Seismic.SeismicOn == true)
      {
        //Seismic
        GlobalVar.Results.SumVs = (GlobalVar.Results.Vert[0] + GlobalVar.Results.Vert[1] + GlobalVar.Results.Vert[2]) * (1 - _structure.Seismic.fKv) + GlobalVar.Results.Vert[8] + GlobalVar.Results.Vert[9] + GlobalVar.Results.Vert[16];
        GlobalVar.Results.SumHs = GlobalVar.Results.SumH - GlobalVar.Results.Horiz[10] + GlobalVar.Results.Horiz[13] + GlobalVar.Results.Horiz[16];
        if (GlobalVar.Results.SumHs <= 0)
          GlobalVar.Results.SumHs = 0;
        GlobalVar.Results.SumForcesDrS = GlobalVar.Results.SumHs;
      }

      // The driving force is floored at 0.1, so DrivingForce stays positive even with no
      // horizontal load.
      GlobalVar.Results.SumForcesDr = GlobalVar.Results.SumH;
      if (GlobalVar.Results.SumForcesDr <= 0)
        GlobalVar.Results.SumForcesDr = 0.1f;
      _structure.ResultData.DrivingForce = GlobalVar.Results.SumForcesDr;

      if (GlobalVar.Calc_Levelpd == true)
      {
        GlobalVar.Results_LvlPd.SumH = GlobalVar.Results.SumH;
        GlobalVar.Results_LvlPd.SumV = GlobalVar.Results.SumV;
        GlobalVar.Results_LvlPd.SumHs = GlobalVar.Results.SumHs;
        GlobalVar.Results_LvlPd.SumVs = GlobalVar.Results.SumVs;
        GlobalVar.Results_LvlPd.DrivingForce = GlobalVar.Results.SumForcesDr;
      }
    }

    // ---------------------------------------------------------------------

    /// <summary>
    /// Sum moments
    /// </summary>
    public virtual void SumMoments()
    {
      GlobalVar.Results.SumMomRe = 0;
      GlobalVar.Results.SumMomDr = 0;

      // The resisting total adds MomY for 0 to 6, 8 to 11, 19 to 21, 24 and 25. Sliding arms 7 and
      // 26 and force 17 are left out, although CalcMoments adds them to SumMr.
      if (_Section.VertInterface)
      {
        GlobalVar.Results.SumMomRe = GlobalVar.Results.MomY[0] +
          GlobalVar.Results.MomY[1] +
          GlobalVar.Results.MomY[2] +
          GlobalVar.Results.MomY[3] +
          GlobalVar.Results.MomY[4] +
          GlobalVar.Results.MomY[5] +
          GlobalVar.Results.MomY[6] +
          GlobalVar.Results.MomY[8] +
          GlobalVar.Results.MomY[9] +
          GlobalVar.Results.MomY[10] +
          GlobalVar.Results.MomY[11] +
          GlobalVar.Results.MomY[19] +
          GlobalVar.Results.MomY[20] +
          GlobalVar.Results.MomY[21] +
            GlobalVar.Results.MomY[24] +    // passive force at diaphragm
          GlobalVar.Results.MomY[25];
      }
      else
      {

        GlobalVar.Results.SumMomRe = GlobalVar.Results.MomY[0] +
          GlobalVar.Results.MomY[1] +
          GlobalVar.Results.MomY[2] +
          GlobalVar.Results.MomY[3] +
          GlobalVar.Results.MomY[4] +
          GlobalVar.Results.MomY[5] +
          GlobalVar.Results.MomY[6] +
          GlobalVar.Results.MomY[8] +
          GlobalVar.Results.MomY[9] +
          GlobalVar.Results.MomY[10] +
          GlobalVar.Results.MomY[11] +
          GlobalVar.Results.MomY[19] +
          GlobalVar.Results.MomY[20] +
          GlobalVar.Results.MomY[21] +
            GlobalVar.Results.MomY[24] +    // passive force at diaphragm
          GlobalVar.Results.MomY[25];
      }

      // The driving total adds MomX for 9 to 11, 19 to 22 and 25; the parentheses do not change
      // the sum.
      GlobalVar.Results.SumMomDr = GlobalVar.Results.MomX[9] +
           GlobalVar.Results.MomX[10] +
           GlobalVar.Results.MomX[11] +
           GlobalVar.Results.MomX[19] +
           GlobalVar.Results.MomX[20] +
            (GlobalVar.Results.MomX[21] +
            GlobalVar.Results.MomX[22] +            //x added for water pressure
           GlobalVar.Results.MomX[25]);            //(added for seismic surcharge at the top of wall)


      // The seismic resisting total replaces 10 with 13 and 16 and keeps 9, 11, 19 to 21, 24 and
      // 25. The seismic driving total drops 10 and 21 and adds 12 to 16.
      if (_structure.Seismic.SeismicOn == true)
      {
        if (_Section.VertInterface)
        {
          //Seismic
          GlobalVar.Results.SumMomReS = GlobalVar.Results.MomY[0] +
            GlobalVar.Results.MomY[1] +
            GlobalVar.Results.MomY[2] +
            GlobalVar.Results.MomY[3] +
            GlobalVar.Results.MomY[4] +
            GlobalVar.Results.MomY[5] +
            GlobalVar.Results.MomY[6] +
            GlobalVar.Results.MomY[8];
        }
        else
        {
          //Seismic
          GlobalVar.Results.SumMomReS = GlobalVar.Results.MomY[0] +
            GlobalVar.Results.MomY[1] +
            GlobalVar.Results.MomY[2] +
            GlobalVar.Results.MomY[3] +
            GlobalVar.Results.MomY[4] +
            GlobalVar.Results.MomY[5] +
            GlobalVar.Results.MomY[6] +
            GlobalVar.Results.MomY[8];

        }
        GlobalVar.Results.SumMomReS += GlobalVar.Results.MomY[9] +
          GlobalVar.Results.MomY[11] +
          GlobalVar.Results.MomY[13] +
          GlobalVar.Results.MomY[16] +
          GlobalVar.Results.MomY[19] +
          GlobalVar.Results.MomY[20] +
          GlobalVar.Results.MomY[21] +
          GlobalVar.Results.MomY[24] +
          GlobalVar.Results.MomY[25];

        GlobalVar.Results.SumMomDrS = GlobalVar.Results.MomX[9] +
                 GlobalVar.Results.MomX[11] +
                 GlobalVar.Results.MomX[12] +
                 GlobalVar.Results.MomX[13] +
                 GlobalVar.Results.MomX[14] +
                 GlobalVar.Results.MomX[15] +
                 GlobalVar.Results.MomX[16] +
                 GlobalVar.Results.MomX[19] +
                 GlobalVar.Results.MomX[20] +
                 GlobalVar.Results.MomX[22] +
                 GlobalVar.Results.MomX[25];    // (added for seismic surcharge at the top of wall)
      }

      // With a level pad the totals go to Results_LvlPd. Otherwise they go to the structure's
      // ResultData and also to the ResistingMoment and DrivingMoment fields of Results.
      if (GlobalVar.Calc_Levelpd == true)
      {
        GlobalVar.Results_LvlPd.ResistingMoment = GlobalVar.Results.SumMomRe;
        GlobalVar.Results_LvlPd.ResistingMomentS = GlobalVar.Results.SumMomReS;
        GlobalVar.Results_LvlPd.DrivingMoment = GlobalVar.Results.SumMomDr;
        GlobalVar.Results_LvlPd.DrivingMomentS = GlobalVar.Results.SumMomDrS;
      }
      else
      {
        _structure.ResultData.ResistingMoment = GlobalVar.Results.SumMomRe;
        _structure.ResultData.ResistingMomentS = GlobalVar.Results.SumMomReS;
        _structure.ResultData.DrivingMoment = GlobalVar.Results.SumMomDr;
        _structure.ResultData.DrivingMomentS = GlobalVar.Results.SumMomDrS;

        // also set the "old" values..otherwise, graphs and legacy stuff is getting confused
        GlobalVar.Results.ResistingMoment = GlobalVar.Results.SumMomRe;
        GlobalVar.Results.ResistingMomentS = GlobalVar.Results.SumMomReS;
        GlobalVar.Results.DrivingMoment = GlobalVar.Results.SumMomDr;
        GlobalVar.Results.DrivingMomentS = GlobalVar.Results.SumMomDrS;

      }
    }

    /// <summary>
    /// Sum moments
    /// </summary>
    public virtual void SumMomentsUB(int vlevel)
    {
      cWallStructure curStructure = _Section.TheWalls[vlevel];

      curStructure.ResultData.SumMomReUB = 0;
      curStructure.ResultData.SumMomDrUB = 0;

      // With VertInterface set, force 8's moment is counted in both the static and seismic
      // resisting totals; without it, force 8 is left out. Forces 12 to 16 enter only the seismic
      // totals.
      if (_Section.VertInterface)
      {
        curStructure.ResultData.SumMomReUB = curStructure.ResultData.MomYUB[0] +
          curStructure.ResultData.MomYUB[1] +
          curStructure.ResultData.MomYUB[2] +
          curStructure.ResultData.MomYUB[3] +
          curStructure.ResultData.MomYUB[4] +
          curStructure.ResultData.MomYUB[5] +
          curStructure.ResultData.MomYUB[6] +
          curStructure.ResultData.MomYUB[8] +
          curStructure.ResultData.MomYUB[9] +
          curStructure.ResultData.MomYUB[10] +
          curStructure.ResultData.MomYUB[11] +
          curStructure.ResultData.MomYUB[19];
      }
      else
      {
        curStructure.ResultData.SumMomReUB = curStructure.ResultData.MomYUB[0] +
          curStructure.ResultData.MomYUB[1] +
          curStructure.ResultData.MomYUB[2] +
          curStructure.ResultData.MomYUB[3] +
          curStructure.ResultData.MomYUB[4] +
          curStructure.ResultData.MomYUB[5] +
          curStructure.ResultData.MomYUB[6] +
          curStructure.ResultData.MomYUB[9] +
          curStructure.ResultData.MomYUB[10] +
          curStructure.ResultData.MomYUB[11] +
          curStructure.ResultData.MomYUB[19];
      }

      // The driving total is only 9, 10, 11 and 19; the parapet, water and 25 moments are not part
      // of this sum.
      curStructure.ResultData.SumMomDrUB = curStructure.ResultData.MomXUB[9] +
           curStructure.ResultData.MomXUB[10] +
           curStructure.ResultData.MomXUB[11] +
           curStructure.ResultData.MomXUB[19];

      if (_structure.Seismic.SeismicOn == true)
      {
        if (_Section.VertInterface)
        {
          //Seismic
          curStructure.ResultData.SumMomReSUB = curStructure.ResultData.MomYUB[0] +
            curStructure.ResultData.MomYUB[1] +
            curStructure.ResultData.MomYUB[2] +
            curStructure.ResultData.MomYUB[3] +
            curStructure.ResultData.MomYUB[4] +
            curStructure.ResultData.MomYUB[5] +
            curStructure.ResultData.MomYUB[6] +
            curStructure.ResultData.MomYUB[8];
        }
        else
        {
          //Seismic
          curStructure.ResultData.SumMomReSUB = curStructure.ResultData.MomYUB[0] +
            curStructure.ResultData.MomYUB[1] +
            curStructure.ResultData.MomYUB[2] +
            curStructure.ResultData.MomYUB[3] +
            curStructure.ResultData.MomYUB[4] +
            curStructure.ResultData.MomYUB[5] +
            curStructure.ResultData.MomYUB[6];
        }
        curStructure.ResultData.SumMomReSUB += curStructure.ResultData.MomYUB[9] +
            curStructure.ResultData.MomYUB[11] +
            curStructure.ResultData.MomYUB[13] +
            curStructure.ResultData.MomYUB[16] +
            curStructure.ResultData.MomYUB[19];

        curStructure.ResultData.SumMomDrSUB = curStructure.ResultData.MomXUB[9] +
                 curStructure.ResultData.MomXUB[11] +
                 curStructure.ResultData.MomXUB[12] +
                 curStructure.ResultData.MomXUB[13] +
                 curStructure.ResultData.MomXUB[14] +
                 curStructure.ResultData.MomXUB[15] +
                 curStructure.ResultData.MomXUB[16] +
                 curStructure.ResultData.MomXUB[19];
      }
    }

    // ----------------------------------------------------------------------

    /// <summary>
    /// Calc Overturning
    /// </summary>
    /// <returns></returns>
    public virtual bool CalcOverturning()
    {
      // The factor is the absolute value of resisting over driving moment, so 150 over 100 gives
      // 1.5. A driving moment of zero or less gives 10.
      double Oturn = 0;
      if (GlobalVar.Results.SumMomDr > 0)
        Oturn = Math.Abs(GlobalVar.Results.SumMomRe / GlobalVar.Results.SumMomDr);
      else
        Oturn = 10;
      // Gravity mode stores the ratio in Gr_Overturning, other modes in Overturning.
      if (GlobalVar.Gravity)
        _structure.OFoS.Gr_Overturning = Oturn;
      else
        _structure.OFoS.Overturning = Oturn;

      double seisOturn = 0;
      // With seismic on, both the seismic and static factors must pass. The seismic factor is
      // rounded to two decimals and compared with >=, so 1.496 counts as 1.50 against a limit of
      // 1.5. The static factor is compared unrounded with >, except in non-gravity mode where it
      // is rounded first.
      if (_structure.Seismic.SeismicOn == true)
      {
        if (GlobalVar.Results.SumMomDrS > 0)
          seisOturn = Math.Abs(GlobalVar.Results.SumMomReS / GlobalVar.Results.SumMomDrS);
        else
          seisOturn = 10;
        GlobalVar.Results.ResistingMomentS = GlobalVar.Results.SumMomReS;
        GlobalVar.Results.DrivingMomentS = GlobalVar.Results.SumMomDrS;
        if (GlobalVar.Gravity)
        {
          _structure.seisOFoS.Gr_Overturning = seisOturn;


          // Outside NCMA_09_3rd_Ed, a wall whose BottomBack sits above 0.1 is checked against the
          // _Internal limits and any other wall against the base limits. Under NCMA_09_3rd_Ed the
          // base limits always apply.
          if (_Section.DesignMethod != TDesignMethod.NCMA_09_3rd_Ed)
          {
            if (_structure.GeoPts.BottomBack.Y > 0.1)
              if ((Math.Round(seisOturn, 2) >= _structure.seisIFoS.Gr_Overturning_Internal) && (Oturn > _structure.IFoS.Gr_Overturning_Internal))
                return true;
              else
                return false;
            else
              if ((Math.Round(seisOturn, 2) >= _structure.seisIFoS.Gr_Overturning) && (Oturn > _structure.IFoS.Gr_Overturning))
                return true;
              else
                return false;
          }
          else
          {
            if ((Math.Round(seisOturn, 2) >= _structure.seisIFoS.Gr_Overturning) && (Oturn > _structure.IFoS.Gr_Overturning))
              return true;
            else
              return false;
          }
        }
        else
        {
          // Non-gravity mode stores the seismic factor already rounded to two decimals.
          _structure.seisOFoS.Overturning = Math.Round(seisOturn, 2);

          if ((Math.Round(seisOturn, 2) >= _structure.seisIFoS.Overturning) && (Math.Round(Oturn, 2) > _structure.IFoS.Overturning))
            return true;
          else
            return false;
        }
      }
      else if (_structure.WallBlocks.Count > 1)
      {
        // Without seismic, only walls with more than one block are checked, by rounding to two
        // decimals and comparing with >=. In gravity mode the same 0.1 elevation test picks the
        // _Internal limit. A wall with fewer blocks returns true.
        if (GlobalVar.Gravity)
        {
          if (_structure.GeoPts.BottomBack.Y > 0.1)
          {
            if (Math.Round(Oturn, 2) >= _structure.IFoS.Gr_Overturning_Internal)
              return true;
            else
              return false;
          }
          else
          {
            if (Math.Round(Oturn, 2) >= _structure.IFoS.Gr_Overturning)
              return true;
            else
              return false;
          }
        }
        else
        {
          if (Math.Round(Oturn, 2) >= _structure.IFoS.Overturning)
            return true;
          else
            return false;
        }
      }
      else
        return true;
    }


    // ----------------------------------

    /// <summary>
    /// Calc Overturning
    /// </summary>
    /// <returns></returns>
    public virtual double CalcTripleOT(int vlevel)
    {
      cWallStructure curStructure = _Section.TheWalls[vlevel];

      // Moments must be computed before they are summed, because SumMomentsUB reads the MomXUB and
      // MomYUB values that CalcMomentsUltrablock writes for this level.
      CalcMomentsUltrablock(vlevel);
      SumMomentsUB(vlevel);

      double Oturn = 0;
      // The same ratio rule as CalcOverturning applies: a driving moment of zero or less gives 10.
      // The result is stored on the wall at vlevel and returned.
      if (curStructure.ResultData.SumMomDrUB > 0)
        Oturn = Math.Abs(curStructure.ResultData.SumMomReUB / curStructure.ResultData.SumMomDrUB);
      else
        Oturn = 10;
      if (GlobalVar.Gravity)
        curStructure.OFoS.UltraBlock_Overturning = Oturn;
      else
        curStructure.OFoS.UltraBlock_Overturning = Oturn;

      return curStructure.OFoS.UltraBlock_Overturning;
    }

  }
}

/*
 * Builds the two-dimensional section geometry for a design elevation vht and stores every point in
 * _structure.GeoPts. It first picks the block group at that elevation and sets the base corners,
 * including the concrete leveling-pad corners, and the grade point at the top of the retained
 * fill. SetFaceAngle then runs, reading those points, and the face angle it stores feeds the later
 * SlopeInt, so the order of these steps matters. Next come the backslope and surcharge strip
 * points, the toe-slope and drawing limits, the gravel-zone outline, the water points and the
 * parapet outline. X grows from the wall face into the fill and Y grows upward, as the heel and
 * grade formulas show; HingeHeight is a separate closed-form helper.
 */
using MyUtilities;
using System;
using System.Drawing;
using System.Linq;

namespace Analysis
{
    public partial class cGravityDesign : cWallDesign 
    {
        /// <summary>
        /// WallBlocks[0] is the top group and the last index is the base group: GradeTop is
        /// measured from group 0, and a raised design height uses the last group. Several points
        /// read results from earlier steps of this method, so statements should not be reordered
        /// without checking those reads.
        /// </summary>
        public override void CalcGeometry(double vht)
        {
	        // Index of the block group whose origin gives the base corner; -1 means no group has
	        // matched yet.
	        int iBlyIndex = -1;

            //Reposition the excavation limits if the base of the retained fill (bottom back) has been raised
            if (_structure.Geometry.DesignHt > _structure.Geometry.Ht)
            {
                // A design height above the wall height takes the base group.
                iBlyIndex = _structure.WallBlocks.Count - 1;
            }
            else if (_structure.WallBlocks.Count == 0)
            {
                iBlyIndex = 0;
            }
            else
            {
                // Scans from the top group down. When vht is at or below the base group's origin,
                // every pass takes the first branch and the base group results. Otherwise the scan
                // stops at the first group whose origin is no higher than vht plus Util.ft_mt(0.2)
                // plus that group's tilt rise, sin(Tilt) × Length.
                for (int i = 0; i < _structure.WallBlocks.Count; i++)
                {
                    if (vht <= _structure.WallBlocks[_structure.WallBlocks.Count - 1].Blocks[0].BlockOrigin.Y)
                    {
                        iBlyIndex = _structure.WallBlocks.Count - 1;
                    }
                    else if (vht + Util.ft_mt(0.2) + System.Math.Sin(_structure.Geometry.Tilt) * _structure.WallBlocks[i].Length >= _structure.WallBlocks[i].Blocks[0].BlockOrigin.Y)
                    {
                        iBlyIndex = i;
                        break;
                    }
                }
            }

            // When no group matched, the top group is used.
            if (iBlyIndex == -1) iBlyIndex = 0;


            // A negative vht sets the concrete pad corners early, using the
            // Preferences.LvlPadLimit thickness test. The block step below sets them again under a
            // fixed Util.ft_mt(1.0) threshold.
            if (vht < 0.0)
            {
                if (_structure.WallBlocks.Count > 0 && _structure.LevelingPad == LevelingPdTypes.lpConcrete && _structure.Geometry.LPThickness >=  GlobalVar.Preferences.LvlPadLimit)
                {
                    // The front pad corner is LPWidthFront ahead of and LPThickness below the base
                    // block origin. The back corner is LPWidthRear plus the tilted group depth
                    // behind BottomFront, and drops by sin(Tilt) across the full pad width.
                    _structure.GeoPts.BottomFrontLvlPd.X = (float)(_structure.WallBlocks[iBlyIndex].Blocks[0].BlockOrigin.X - _structure.Geometry.LPWidthFront);
                    _structure.GeoPts.BottomFrontLvlPd.Y = (float)(_structure.WallBlocks[iBlyIndex].Blocks[0].BlockOrigin.Y - _structure.Geometry.LPThickness);
                    _structure.GeoPts.BottomBackLvlPd.X = (float)(_structure.GeoPts.BottomFront.X + _structure.Geometry.LPWidthRear + System.Math.Cos(_structure.Geometry.Tilt) * _structure.WallBlocks[iBlyIndex].Length);
                    _structure.GeoPts.BottomBackLvlPd.Y = (float)(_structure.GeoPts.BottomFrontLvlPd.Y - System.Math.Sin(_structure.Geometry.Tilt) * (_structure.WallBlocks[iBlyIndex].Length + _structure.Geometry.LPWidthFront + _structure.Geometry.LPWidthRear));
                }
            }

            if (_structure.WallBlocks.Count > 0)
            {
                // GradeTop.X is the back of the top group at its origin: origin X plus Length ×
                // cos(Tilt). The block-type test is applied again further down.
                if (_structure.WallBlocks.Count > 1 && _structure.WallBlocks[0].Blocks[0].Blktype.Substring(0, 1) == "C")
                    _structure.GeoPts.GradeTop.X = (float)(_structure.WallBlocks[0].Blocks[0].BlockOrigin.X + _structure.WallBlocks[0].Length * System.Math.Cos(_structure.Geometry.Tilt));

                else
                {
                    _structure.GeoPts.GradeTop.X = (float)(_structure.WallBlocks[0].Blocks[0].BlockOrigin.X +  _structure.WallBlocks[0].Length * System.Math.Cos(_structure.Geometry.Tilt));
                }

                // With a positive tilt, the grade point moves back by the rise from the top
                // group's origin to Ht, times tan(Tilt). Example: Ht 3.0, origin Y 2.8 and Tilt
                // 0.1 add 0.2 × 0.1003 ≈ 0.020.
                if (_structure.Geometry.Tilt > 0)
                    _structure.GeoPts.GradeTop.X += (float)((_structure.Geometry.Ht - _structure.WallBlocks[0].Blocks[0].BlockOrigin.Y) * System.Math.Tan(_structure.Geometry.Tilt));

                // BottomFront is the chosen group's block origin. BottomBack is the heel, Length
                // along the tilted base. Example: Length 1.0 and Tilt 0.1 put the heel 0.995 back
                // and 0.0998 lower.
                _structure.GeoPts.BottomFront.X = (float)_structure.WallBlocks[iBlyIndex].Blocks[0].BlockOrigin.X;
                _structure.GeoPts.BottomFront.Y = (float)_structure.WallBlocks[iBlyIndex].Blocks[0].BlockOrigin.Y;

                _structure.GeoPts.BottomBack.X = (float)(_structure.GeoPts.BottomFront.X + System.Math.Cos(_structure.Geometry.Tilt) * _structure.WallBlocks[iBlyIndex].Length);
                _structure.GeoPts.BottomBack.Y = (float)(_structure.GeoPts.BottomFront.Y - System.Math.Sin(_structure.Geometry.Tilt) * _structure.WallBlocks[iBlyIndex].Length);

                // When both this test and the negative-vht one apply, these values overwrite the
                // pad corners set earlier.
                if (_structure.LevelingPad == LevelingPdTypes.lpConcrete && _structure.Geometry.LPThickness >= Util.ft_mt(1.0))
                {
                    _structure.GeoPts.BottomFrontLvlPd.X = (float)(_structure.WallBlocks[iBlyIndex].Blocks[0].BlockOrigin.X - _structure.Geometry.LPWidthFront);
                    _structure.GeoPts.BottomFrontLvlPd.Y = (float)(_structure.WallBlocks[iBlyIndex].Blocks[0].BlockOrigin.Y - _structure.Geometry.LPThickness);
                    _structure.GeoPts.BottomBackLvlPd.X = (float)(_structure.GeoPts.BottomFront.X + _structure.Geometry.LPWidthRear + System.Math.Cos(_structure.Geometry.Tilt) * _structure.WallBlocks[iBlyIndex].Length);
                    _structure.GeoPts.BottomBackLvlPd.Y = (float)(_structure.GeoPts.BottomFrontLvlPd.Y - System.Math.Sin(_structure.Geometry.Tilt) * (_structure.WallBlocks[iBlyIndex].Length + _structure.Geometry.LPWidthFront + _structure.Geometry.LPWidthRear));
                }

                // With two or more groups and a top block type starting with "C", a top group
                // shorter than Proc.GetBlockHeight() takes its depth from the second group.
                if (_structure.WallBlocks.Count > 1 && _structure.WallBlocks[0].Blocks[0].Blktype.Substring(0, 1) == "C")
                    if (_structure.WallBlocks[0].Height_M >= Proc.GetBlockHeight())
                        _structure.GeoPts.GradeTop.X = (float)(_structure.WallBlocks[0].Blocks[0].BlockOrigin.X + _structure.WallBlocks[0].Length * System.Math.Cos(_structure.Geometry.Tilt));
                    else
                        _structure.GeoPts.GradeTop.X = (float) (0.0f + _structure.WallBlocks[0].Blocks[0].BlockOrigin.X + _structure.WallBlocks[1].Length * System.Math.Cos(_structure.Geometry.Tilt));
            }

            else
            {
                // With no blocks, the heel coincides with BottomFront and GradeTop.X follows the
                // face line, tan(Alpha - π/2) × Ht × cos(Tilt). Alpha equal to π/2 puts GradeTop.X
                // at BottomFront.X.
                _structure.GeoPts.BottomBack.X = (float)(_structure.GeoPts.BottomFront.X + 0.0);
                _structure.GeoPts.BottomBack.Y = (float)_structure.GeoPts.BottomFront.Y;
                _structure.GeoPts.GradeTop.X = (float)(_structure.GeoPts.BottomFront.X + System.Math.Tan(_structure.Geometry.Alpha - System.Math.PI / 2.0) * _structure.Geometry.Ht * System.Math.Cos(_structure.Geometry.Tilt));
            }

            // Grade is at elevation Ht whatever the tilt.
            if (_structure.Geometry.Tilt > 0)
            {
                _structure.GeoPts.GradeTop.Y = (float)_structure.Geometry.Ht;
            }
            else
                _structure.GeoPts.GradeTop.Y = (float)_structure.Geometry.Ht;

	        _structure.GeoPts.GradeZeroPt.Y = _structure.GeoPts.GradeTop.Y;

            // In gravity mode with a non-negative face angle, GradeZeroPt lies along the face
            // angle from BottomBack at DesignHt. That FFaceAngle is the value left by an earlier
            // call, since SetFaceAngle runs only below.
            if (GlobalVar.Gravity && _structure.ExternalEP.FFaceAngle >= 0.0)
                _structure.GeoPts.GradeZeroPt.X = (float)(_structure.GeoPts.BottomBack.X + _structure.Geometry.DesignHt * System.Math.Tan(_structure.ExternalEP.FFaceAngle));
            else
                _structure.GeoPts.GradeZeroPt.X = _structure.GeoPts.GradeTop.X;
		  
			// SetFaceAngle needs BottomBack, BottomBackLvlPd and GradeTop from the steps above.
			// With leveling-pad calculation in gravity mode, the angle is also copied to
			// ExternalEP_lvlpad. Outside gravity mode DesignHt is reset to the depth from GradeTop
			// down to vht.
			if (GlobalVar.Gravity) 
			{
				if (GlobalVar.Calc_Levelpd == true)
                {
                    _structure.ExternalEP.FFaceAngle = SetFaceAngle("External", true);
                    _structure.ExternalEP_lvlpad.FFaceAngle = _structure.ExternalEP.FFaceAngle;
                }
				else 
                {
					_structure.ExternalEP.FFaceAngle = SetFaceAngle("External", false);
                 }
			} 
			else
            { 
               _structure.ExternalEP.FFaceAngle = SetFaceAngle("Internal", false);
               _structure.Geometry.DesignHt = _structure.GeoPts.GradeTop.Y - vht;
            }


            //Calculates the Live Load, Dead Load AND Slope Points
	        _structure.GeoPts.SlopeToe.X = (float)(_structure.GeoPts.GradeTop.X + _structure.Geometry.SlopeToeOffset);
	        _structure.GeoPts.SlopeToe.Y = _structure.GeoPts.GradeTop.Y;

	        // SlopeToe sits SlopeToeOffset behind GradeTop at grade; the crest SlopeOff is
	        // SlopeLength further back and SlopeLength × tan(SlopeAngle) higher. Example: GradeTop
	        // (1.0, 3.0), offset 0.5, length 4 and angle 0.3 give a toe at (1.5, 3.0) and a crest
	        // at (5.5, 4.24).
	        _structure.GeoPts.SlopeOff.X = (float)(_structure.GeoPts.SlopeToe.X + _structure.Geometry.SlopeLength);
	        float SlopeOffYAbove = Convert.ToSingle((_structure.Geometry.SlopeLength) * System.Math.Tan(_structure.Geometry.SlopeAngle));
	        _structure.GeoPts.SlopeOff.Y = _structure.GeoPts.GradeTop.Y + SlopeOffYAbove;

            // SlopeInt.X is the face-angle line at DesignHt, measured from the pad heel when the
            // design height exceeds the wall height and from BottomBack otherwise.
            if (_structure.Geometry.DesignHt > _thewall.Geometry.Ht)
                _structure.GeoPts.SlopeInt.X = (float)(_structure.GeoPts.BottomBackLvlPd.X + _structure.Geometry.DesignHt * System.Math.Tan(_structure.ExternalEP.FFaceAngle));
            else
                _structure.GeoPts.SlopeInt.X = (float)(_structure.GeoPts.BottomBack.X + _structure.Geometry.DesignHt * System.Math.Tan(_structure.ExternalEP.FFaceAngle));

	        // SlopeInt.Y climbs the backslope only when GradeTop lies behind SlopeToe; otherwise
	        // it stays at grade.
	        if (_structure.GeoPts.GradeTop.X > _structure.GeoPts.SlopeToe.X)
		        _structure.GeoPts.SlopeInt.Y = (float)(_structure.GeoPts.GradeTop.Y + (_structure.GeoPts.GradeTop.X - _structure.GeoPts.SlopeToe.X) * (float)System.Math.Tan(_structure.Geometry.SlopeAngle));
	        else
		        _structure.GeoPts.SlopeInt.Y = _structure.GeoPts.GradeTop.Y;

	        // PointF is a struct, so this stores a copy of SlopeInt.
	        _structure.GeoPts.CalcSlopeInt = _structure.GeoPts.SlopeInt;

	        // Each surcharge strip (live, dead, second live and MNDot) has a start point offset
	        // from GradeTop. Its Y is grade up to SlopeToe, on the backslope up to SlopeOff, and
	        // the crest beyond. Example with the slope above: LiveOffset 2.0 gives X 3.0 and Y 3.0
	        // + 1.5 × 0.309 ≈ 3.46.
	        _structure.GeoPts.LLOffset.X = (float)(_structure.GeoPts.GradeTop.X + _structure.Geometry.LiveOffset);
	        if (_structure.GeoPts.LLOffset.X <= _structure.GeoPts.SlopeToe.X)
		        _structure.GeoPts.LLOffset.Y = _structure.GeoPts.SlopeToe.Y;
	        else if (_structure.GeoPts.LLOffset.X < _structure.GeoPts.SlopeOff.X)
		        _structure.GeoPts.LLOffset.Y = Convert.ToSingle(_structure.GeoPts.SlopeToe.Y + (_structure.GeoPts.LLOffset.X - _structure.GeoPts.SlopeToe.X) * System.Math.Tan(_structure.Geometry.SlopeAngle));
	        else
		        _structure.GeoPts.LLOffset.Y = _structure.GeoPts.SlopeOff.Y;

	        // The strip end is one width further back. It is compared only with the crest: beyond
	        // SlopeOff it takes the crest elevation, otherwise the backslope line.
	        _structure.GeoPts.SlopeOffLLW.X = (float)(_structure.GeoPts.LLOffset.X + _structure.Geometry.LiveWidth);
	        if (_structure.GeoPts.SlopeOffLLW.X > _structure.GeoPts.SlopeOff.X)
		        _structure.GeoPts.SlopeOffLLW.Y = _structure.GeoPts.SlopeOff.Y;
	        else
		        _structure.GeoPts.SlopeOffLLW.Y = Convert.ToSingle(_structure.GeoPts.SlopeToe.Y + (_structure.GeoPts.SlopeOffLLW.X - _structure.GeoPts.SlopeToe.X) * System.Math.Tan(_structure.Geometry.SlopeAngle));


	        _structure.GeoPts.DLOffset.X = (float)(_structure.GeoPts.GradeTop.X + _structure.Geometry.DeadOffset);
	        if (_structure.GeoPts.DLOffset.X <= _structure.GeoPts.SlopeToe.X)
		        _structure.GeoPts.DLOffset.Y = _structure.GeoPts.SlopeToe.Y;
	        else if (_structure.GeoPts.DLOffset.X < _structure.GeoPts.SlopeOff.X)
		        _structure.GeoPts.DLOffset.Y = Convert.ToSingle(_structure.GeoPts.SlopeToe.Y + (_structure.GeoPts.DLOffset.X - _structure.GeoPts.SlopeToe.X) * System.Math.Tan(_structure.Geometry.SlopeAngle));
	        else
		        _structure.GeoPts.DLOffset.Y = _structure.GeoPts.SlopeOff.Y;

	        _structure.GeoPts.SlopeOffDLW.X = (float)(_structure.GeoPts.DLOffset.X + _structure.Geometry.DeadWidth);
	        if (_structure.GeoPts.SlopeOffDLW.X > _structure.GeoPts.SlopeOff.X)
		        _structure.GeoPts.SlopeOffDLW.Y = _structure.GeoPts.SlopeOff.Y;
	        else
                _structure.GeoPts.SlopeOffDLW.Y = Convert.ToSingle(_structure.GeoPts.SlopeToe.Y + (_structure.GeoPts.SlopeOffDLW.X - _structure.GeoPts.SlopeToe.X) * System.Math.Tan(_structure.Geometry.SlopeAngle));

	        _structure.GeoPts.LL2Offset.X = (float)(_structure.GeoPts.GradeTop.X + _structure.Geometry.LL2Offset);
	        if (_structure.GeoPts.LL2Offset.X <= _structure.GeoPts.SlopeToe.X)
		        _structure.GeoPts.LL2Offset.Y = _structure.GeoPts.SlopeToe.Y;
	        else if (_structure.GeoPts.LL2Offset.X < _structure.GeoPts.SlopeOff.X)
		        _structure.GeoPts.LL2Offset.Y = Convert.ToSingle(_structure.GeoPts.SlopeToe.Y + (_structure.GeoPts.LL2Offset.X - _structure.GeoPts.SlopeToe.X) * System.Math.Tan(_structure.Geometry.SlopeAngle));
	        else
                _structure.GeoPts.LL2Offset.Y = _structure.GeoPts.SlopeOff.Y;

	        _structure.GeoPts.SlopeOffLL2W.X = (float)(_structure.GeoPts.LL2Offset.X + _structure.Geometry.LL2Width);
	        if (_structure.GeoPts.SlopeOffLL2W.X > _structure.GeoPts.SlopeOff.X)
		        _structure.GeoPts.SlopeOffLL2W.Y = _structure.GeoPts.SlopeOff.Y;
	        else
		        _structure.GeoPts.SlopeOffLL2W.Y = Convert.ToSingle(_structure.GeoPts.SlopeToe.Y + (_structure.GeoPts.SlopeOffLL2W.X - _structure.GeoPts.SlopeToe.X) * System.Math.Tan(_structure.Geometry.SlopeAngle));

	        _structure.GeoPts.MNDotOffset.X = (float)(_structure.GeoPts.GradeTop.X + _structure.Geometry.MNDotOffset);
	        if (_structure.GeoPts.MNDotOffset.X <= _structure.GeoPts.SlopeToe.X)
		        _structure.GeoPts.MNDotOffset.Y = _structure.GeoPts.SlopeToe.Y;
	        else if (_structure.GeoPts.MNDotOffset.X < _structure.GeoPts.SlopeOff.X)
		        _structure.GeoPts.MNDotOffset.Y = Convert.ToSingle(_structure.GeoPts.SlopeToe.Y + (_structure.GeoPts.MNDotOffset.X - _structure.GeoPts.SlopeToe.X) * System.Math.Tan(_structure.Geometry.SlopeAngle));
	        else
		        _structure.GeoPts.MNDotOffset.Y = _structure.GeoPts.SlopeOff.Y;

	        _structure.GeoPts.SlopeOffMNDotW.X = (float)(_structure.GeoPts.MNDotOffset.X + _structure.Geometry.MNDotWidth);
	        if (_structure.GeoPts.SlopeOffMNDotW.X > _structure.GeoPts.SlopeOff.X)
		        _structure.GeoPts.SlopeOffMNDotW.Y = _structure.GeoPts.SlopeOff.Y;
	        else
                _structure.GeoPts.SlopeOffMNDotW.Y = Convert.ToSingle(_structure.GeoPts.SlopeToe.Y + (_structure.GeoPts.SlopeOffMNDotW.X - _structure.GeoPts.SlopeToe.X) * System.Math.Tan(_structure.Geometry.SlopeAngle));

	        _structure.GeoPts.Embed.X = 0.0F;
	        _structure.GeoPts.Embed.Y = (float)_structure.Geometry.Embed;

	        // MaxXTop reaches 10 × the grade height in X. It sits at the crest elevation when
	        // beyond SlopeOff and on the backslope otherwise.
	        _structure.GeoPts.MaxXTop.X = 10.0F * (float)_structure.GeoPts.GradeTop.Y;
	        if (_structure.GeoPts.MaxXTop.X > _structure.GeoPts.SlopeOff.X)
		        _structure.GeoPts.MaxXTop.Y = _structure.GeoPts.SlopeOff.Y;
	        else
		        _structure.GeoPts.MaxXTop.Y = (float)(System.Math.Tan(_structure.Geometry.SlopeAngle) * (float)(_structure.GeoPts.MaxXTop.X - _structure.GeoPts.SlopeToe.X) + (float)_structure.GeoPts.SlopeToe.Y);

	        // FLocalHeight runs from GradeTop down to the pad heel when a concrete pad is part of
	        // the calculation, and down to BottomBack otherwise.
	        if (GlobalVar.Gravity)
		        if (_structure.LevelingPad == LevelingPdTypes.lpConcrete && GlobalVar.Calc_Levelpd)
			        _structure.ExternalEP.FLocalHeight = _structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBackLvlPd.Y;
		        else
			        _structure.ExternalEP.FLocalHeight = _structure.GeoPts.GradeTop.Y - _structure.GeoPts.BottomBack.Y;

	        // MNDotOffset2 is the farther end X of the live- and dead-load strips.
	        _structure.Geometry.MNDotOffset2 = Math.Max(_structure.GeoPts.SlopeOffLLW.X, _structure.GeoPts.SlopeOffDLW.X);
	        _structure.GeoPts.SlopeOffMNDotW2 = _structure.GeoPts.MaxXTop;
	       // Front-face points lie on the batter-plus-tilt line from the origin: X is height ×
	       // tan(Batter + Tilt).
	       _structure.GeoPts.Embed = new PointF((float)(_structure.Geometry.Embed * Math.Tan(_structure.Geometry.Batter + _Section.TheWall.Geometry.Tilt)), (float)_structure.Geometry.Embed);
	       _structure.GeoPts.GradeTopFront = new PointF((float)(_structure.GeoPts.GradeTop.Y * Math.Tan(_structure.Geometry.Batter + _Section.TheWall.Geometry.Tilt)), (float)_structure.GeoPts.GradeTop.Y);
            // The toe bench and toe slope extend to negative X. The slope end drops ToeSlopeLength
            // × tan(ToeSlopeAngle) below Embed, and the drawing bounds are ±10 × Ht.
            _structure.GeoPts.ToeSlopeBench = new PointF((float)-_structure.Geometry.ToeSlopeBench, (float)_structure.Geometry.Embed);
            _structure.GeoPts.ToeSlopeOffset = new PointF((float)-(_structure.Geometry.ToeSlopeBench + _structure.Geometry.ToeSlopeLength), (float)(_structure.Geometry.Embed - _structure.Geometry.ToeSlopeLength * Math.Tan(_structure.Geometry.ToeSlopeAngle)));
            _structure.GeoPts.MinXBottom = new PointF((float)(-10 * _structure.Geometry.Ht), _structure.GeoPts.ToeSlopeOffset.Y);
            _structure.GeoPts.MaxXBottom = new PointF((float)(10.0 * _structure.Geometry.Ht),  0);

	        if (GlobalVar.Calc_Levelpd ==true )
	        {
		        // The pad-heel elevation is published for the leveling-pad results.
		        GlobalVar.Results_LvlPd.elev = _structure.GeoPts.BottomBackLvlPd.Y;
	        }

            //GEOGRID DATA
            if (_structure.Geometry.graveldata != null)
            {
                // Gravel-zone outline: BottomBack, a point Offset further back at the same level,
                // and the top intercept of a line at the gravel Angle. SlopeOff joins only if the
                // crest comes before that intercept; otherwise the marker (-100, -100) is stored.
                if (_structure.Geometry.graveldata.GravelSet)
                {
                    _structure.GeoPts.R_BottomBack = _structure.GeoPts.BottomBack;
                    _structure.GeoPts.R_BottomBackOffset = new PointF((float)(_structure.GeoPts.BottomBack.X + _structure.Geometry.graveldata.Offset), _structure.GeoPts.BottomBack.Y);
                    PointF tempPt = Util.FindSlopeIntercept(_structure, _structure.Geometry.Ht, _structure.Geometry.graveldata.Angle);
                    _structure.GeoPts.R_SlopeIntercept = new PointF(tempPt.X, tempPt.Y);
                    if (_structure.GeoPts.SlopeOff.X < _structure.GeoPts.R_SlopeIntercept.X)
                        _structure.GeoPts.R_SlopeOffset = _structure.GeoPts.SlopeOff;
                    else
                        _structure.GeoPts.R_SlopeOffset = new PointF(-100, -100);
                    _structure.GeoPts.R_SlopeToe = _structure.GeoPts.SlopeToe;
                    _structure.GeoPts.R_GradeTopOffset = _structure.GeoPts.GradeTop;

                }
            }
            //END GEOGRID DATA

            //Set up water geometry points
            if (_structure.WallBlocks.Count > 0)
            {
                // Water points are set only when blocks exist. W_Origin lies at Util.ft_mt(-20.0)
                // at the front water elevation.
                _structure.GeoPts.W_Origin = new PointF((float)Util.ft_mt(-20.0), (float)_structure.Geometry.ElevFront);
                _structure.GeoPts.W_ElevFront = new PointF(0, (float)_structure.Geometry.ElevFront);


                float foo = 0;
                float goo = 0;
		        // The loop keeps the depth and origin X of the first group whose origin is below
		        // ElevDrain, or of the last group if none is. The back water point sits at that
		        // group's heel, and the drain point is DepthDrain further back.
		        if (_structure.Geometry.water)
                {
                    for (int i = 0; i < _structure.WallBlocks.Count; i++)
                    {
                        foo = (float)_structure.WallBlocks[i].Length;
                        goo = (float)_structure.WallBlocks[i].Origin.X;
                        if (_structure.WallBlocks[i].Origin.Y < _structure.Geometry.ElevDrain)
                        {
                            foo = (float)_structure.WallBlocks[i].Length;
                            goo = (float)_structure.WallBlocks[i].Origin.X;
                            break;
                        }

                    }
                    _structure.GeoPts.W_ElevBack = new PointF(goo + foo,(float)_structure.Geometry.ElevBack);
                    _structure.GeoPts.W_ElevDrain = new PointF(goo + foo + (float)_structure.Geometry.DepthDrain, (float)_structure.Geometry.ElevDrain);

                    // A front level at or above the drain level gives a level water line, one
                    // group depth behind the front. Otherwise temp_H is interpolated between the
                    // front and drain points at be = depth + (Batter + Tilt) × drain elevation. It
                    // is capped at the drain elevation, and temp_W is then found from temp_H.
                    if (_structure.GeoPts.W_ElevFront.Y >= _structure.GeoPts.W_ElevDrain.Y)
                        _structure.GeoPts.W_ElevBack = new PointF(_structure.GeoPts.W_ElevFront.X + foo, (float)_structure.GeoPts.W_ElevFront.Y);
                    else
                    {
                        double B = ( _structure.Geometry.Batter + _structure.Geometry.Tilt);
                        double be = foo + B*_structure.GeoPts.W_ElevDrain.Y;
                        double temp_H = Util.Interpolate("Y", be, (double)_structure.GeoPts.W_ElevFront.X, (double)_structure.GeoPts.W_ElevDrain.X, (double)_structure.GeoPts.W_ElevFront.Y, (double)_structure.GeoPts.W_ElevDrain.Y);
                        if (temp_H > _structure.GeoPts.W_ElevDrain.Y)
                            temp_H = _structure.GeoPts.W_ElevDrain.Y;
                        double temp_W = Util.Interpolate("X", temp_H, (double)_structure.GeoPts.W_ElevFront.X, (double)_structure.GeoPts.W_ElevDrain.X, (double)_structure.GeoPts.W_ElevFront.Y, (double)_structure.GeoPts.W_ElevDrain.Y);
                        _structure.GeoPts.W_ElevBack = new PointF((float)temp_W, (float)temp_H);
                    }
                    // Outside gravity mode the back point sits at ReinEndBottom; in gravity mode
                    // it is at Util.ft_mt(40.0).
                    if (!GlobalVar.Gravity)
                        _structure.GeoPts.W_ElevMSEBack = new PointF((float)_structure.GeoPts.ReinEndBottom.X, (float)_structure.Geometry.ElevMSEBack);
                    else
                        _structure.GeoPts.W_ElevMSEBack = new PointF((float)Util.ft_mt(40.0), (float)_structure.Geometry.ElevMSEBack);
                }
                    // In gravity mode, whether or not water is on, the drain and back points both
                    // collapse onto W_ElevBack. W_Extent is then at the drain elevation, or at the
                    // back elevation outside gravity mode.
                    if (GlobalVar.Gravity)
                    {
                        _structure.GeoPts.W_ElevDrain = _structure.GeoPts.W_ElevBack;
                        _structure.GeoPts.W_ElevMSEBack = _structure.GeoPts.W_ElevBack;
                    }

                    if (GlobalVar.Gravity)
                        _structure.GeoPts.W_Extent = new PointF((float)Util.ft_mt(40.0), (float)_structure.Geometry.ElevDrain);
                    else
                        _structure.GeoPts.W_Extent = new PointF((float)Util.ft_mt(40.0), (float)_structure.Geometry.ElevMSEBack);
            }

            // The parapet is placed only with a positive height and a GradeTopFront above 0. It
            // stands on the top block of group 0 and is ParapetWallWidth wide. Because it indexes
            // WallBlocks[0], at least one group is required.
            if (_structure.Geometry.ParapetWallHeight > 0 && (_structure.GeoPts.GradeTopFront.Y > 0))
            {
                _structure.GeoPts.P_Origin = new PointF((float)_structure.WallBlocks[0].Origin.X, (float)(_structure.WallBlocks[0].Origin.Y + _structure.WallBlocks[0].Blocks[0].Height_M));
                _structure.GeoPts.P_TopFront = new PointF((float)_structure.GeoPts.P_Origin.X, (float)(_structure.GeoPts.P_Origin.Y + _structure.Geometry.ParapetWallHeight));
                _structure.GeoPts.P_TopBack = new PointF((float)(_structure.GeoPts.P_TopFront.X + _structure.Geometry.ParapetWallWidth), (float)_structure.GeoPts.P_TopFront.Y);
                _structure.GeoPts.P_OriginBack = new PointF((float)(_structure.GeoPts.P_Origin.X + _structure.Geometry.ParapetWallWidth), (float)_structure.GeoPts.P_Origin.Y);
            }

        }
        /// <summary>
        /// Returns Distance from Toe to Hinge Assuming Three Point Failure Mchanism
        /// </summary>
        public virtual double HingeHeight(double vdepth)
        {
            double yhalf = vdepth / 2;
            // For depth d, the result is 2 × (d/2 - ½ × block height × tan(Tilt)) × cos(Tilt) /
            // tan(Batter + Tilt). Example: d 2.0, Tilt 0 and Batter 0.1 give 2 × 1.0 / 0.1003 ≈
            // 19.9. A zero batter plus tilt divides by zero and gives an infinite double.
            double Icg = 2 * ((vdepth - yhalf - .5 * Proc.GetBlockHeight() * Math.Tan(_structure.Geometry.Tilt)) * Math.Cos(_structure.Geometry.Tilt)) / Math.Tan(_structure.Geometry.Batter + _structure.Geometry.Tilt);
            return Icg;
        }
    }  
}

namespace Analysis
{
    using MyUtilities;
    using System;
    using System.Runtime.CompilerServices;

    public partial class cGravityDesign : cWallDesign
    {
        public virtual void CalcCenterOfMassSoil()
        {
            double num = 0.0;
            double num2 = 0.0;
            double num3 = 0.0;
            double num4 = 0.0;
            double num5 = 0.0;
            double num6 = 0.0;
            double num7 = 0.0;
            double num8 = 0.0;
            double num9 = 0.0;
            double num10 = 0.0;
            double num11 = 0.0;
            double num12 = 0.0;
            double num13 = 0.0;
            double num14 = 0.0;
            double num15 = 0.0;

            #region Calc centroid

            if (GlobalVar.Calc_Levelpd)
            {
                if (_structure.SoilBlocksLvlpad.Count > 0 && GlobalVar.LevelingPad == LevelingPdTypes.lpConcrete && (_structure.Geometry.LPThickness >= MyUtilities.Util.ft_mt(1)))
                {

                    #region Leveling Pad

                    for (int i = 0; i < _structure.SoilBlocksLvlpad.Count; i++)
                    {
                        int cnt = _structure.WallBlocks.Count - 1;

                        num = _structure.SoilBlocksLvlpad[i].Origin.X - _structure.WallBlocks[cnt].Origin.X
                                     + _structure.SoilBlocksLvlpad[i].Centroid.X
                                     + _structure.SoilBlocksLvlpad[i].Centroid.Y * Math.Tan(_structure.Geometry.Tilt);
                        num2 = _structure.SoilBlocksLvlpad[i].Origin.Y - _structure.WallBlocks[cnt].Origin.Y
                                     + _structure.SoilBlocksLvlpad[i].Centroid.Y
                                     - _structure.SoilBlocksLvlpad[i].Centroid.X * Math.Tan(_structure.Geometry.Tilt);

                        num3 = _structure.SoilBlocksLvlpad[i].Depth;
                        num4 = _structure.Geometry.Tilt;
                        num5 = _structure.ExternalEP.FFaceAngle;
                        num6 = _structure.ExternalSoil.Gamma;
                        num7 = _structure.SoilBlocksLvlpad[i].Height;
                        num8 = -1.0;
                        num9 = -1.0;
                        num10 = -1.0;
                        num11 = -1.0;
                        num12 = -1.0;

                        if ((num3 - num7 * Math.Tan(num4 + Math.Abs(num5))) > 0)
                        {
                            num8 = num3 - (num7 * Math.Tan(num4 + Math.Abs(num5)));
                            num9 = (num7 * Math.Tan(num4 + Math.Abs(num5)));

                            if (GlobalVar.LevelingPad == LevelingPdTypes.lpConcrete && _structure.Geometry.LPThickness >= MyUtilities.Util.ft_mt(1))
                            {
                                num10 = num8 * num7 * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocksLvlpad[i]);
                                num11 = 0.5 * num9 * num7 * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocksLvlpad[i]);
                            }
                            else
                            {
                                num10 = num8 * num7 * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocksLvlpad[i]);
                                num11 = 0.5 * num9 * num7 * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocksLvlpad[i]);
                            }
                            num12 = num10 + num11;
                                                        
                            num13 += (num * num12);
                            num14 += (num2 * num12);
                            num15 += num12;
                        }                        
                        else
                        {
                            num8 = num7 * Math.Tan(num4 + Math.Abs(num5));
                            num10 = 0.5 * num8 * num7 * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocksLvlpad[i]);
                            num12 = num10;

                            num13 += (num * num12);
                            num14 += (num2 * num12);
                            num15 += num12;
                        }
                    }

                    if (GlobalVar.BlockVendor.CompanyName == "MagnumStone" && _structure.WallBlocks[0].Blocks[0].LongName.Length > 10
                        && _structure.WallBlocks[0].Blocks[0].LongName.Substring(0, 11) != "StoneMatrix")
                    {
                        for (int ii = 0; ii < _structure.WallBlocks.Count; ii++)
                        {
                            num = _structure.WallBlocks[ii].Origin.X - _structure.WallBlocks[_structure.WallBlocks.Count - 1].Origin.X + (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) / 2;
                            num2 = _structure.WallBlocks[ii].Height_M / 2;
                            num9 = (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) * _structure.WallBlocks[ii].Height_M * _structure.InternalSoil.Gamma;

                            num13 += (num * num9);
                            num14 += (num2 * num9);
                            num15 += num9;
                        }
                    }

                    if (GlobalVar.BlockVendor.CompanyName == "Mega Tandem")
                    {
                        for (int ii = 0; ii < _structure.WallBlocks.Count; ii++)
                        {
                            num = _structure.WallBlocks[ii].Origin.X - _structure.WallBlocks[_structure.WallBlocks.Count - 1].Origin.X + (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) / 2;
                            num2 = _structure.WallBlocks[ii].Height_M / 2;
                            num9 = (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) * _structure.WallBlocks[ii].Height_M * _structure.InternalSoil.Gamma;

                            num13 += (num * num9);
                            num14 += (num2 * num9);
                            num15 += num9;
                        }
                    }

                    if (GlobalVar.BlockVendor.CompanyName == "Tandem Wall")
                    {
                        for (int ii = 0; ii < _structure.WallBlocks.Count; ii++)
                        {
                            num = _structure.WallBlocks[ii].Origin.X - _structure.WallBlocks[_structure.WallBlocks.Count - 1].Origin.X + (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) / 2;
                            num2 = _structure.WallBlocks[ii].Height_M / 2;
                            num9 = (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) * _structure.WallBlocks[ii].Height_M * _structure.InternalSoil.Gamma;

                            num13 += (num * num9);
                            num14 += (num2 * num9);
                            num15 += num9;
                        }
                    }
                    #endregion
                }
                else
                {
                    for (int i = 0; i < _structure.SoilBlocks.Count; i++)
                    {
                        int cnt = _structure.WallBlocks.Count - 1;

                        num = _structure.SoilBlocks[i].Origin.X - _structure.WallBlocks[cnt].Origin.X
                                     + _structure.SoilBlocks[i].Centroid.X
                                     + _structure.SoilBlocks[i].Centroid.Y * Math.Tan(_structure.Geometry.Tilt);
                        num2 = _structure.SoilBlocks[i].Origin.Y - _structure.WallBlocks[cnt].Origin.Y
                                     + _structure.SoilBlocks[i].Centroid.Y
                                     - _structure.SoilBlocks[i].Centroid.X * Math.Tan(_structure.Geometry.Tilt);

                        num3 = _structure.SoilBlocks[i].Depth;
                        num4 = _structure.Geometry.Tilt;
                        num5 = _structure.ExternalEP.FFaceAngle;
                        num6 = _structure.ExternalSoil.Gamma;
                        num7 = _structure.SoilBlocks[i].Height;
                        num8 = -1.0;
                        num9 = -1.0;
                        num10 = -1.0;
                        num11 = -1.0;
                        num12 = -1.0;

                        if ((num3 - num7 * Math.Tan(num4 + Math.Abs(num5))) > 0)
                        {
                            num8 = num3 - (num7 * Math.Tan(num4 + Math.Abs(num5)));
                            num9 = (num7 * Math.Tan(num4 + Math.Abs(num5)));

                            if (GlobalVar.LevelingPad == LevelingPdTypes.lpConcrete && _structure.Geometry.LPThickness >= MyUtilities.Util.ft_mt(1))
                            {
                                num10 = num8 * num7 * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocks[i]);
                                num11 = 0.5 * num9 * num7 * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocks[i]);
                            }
                            else
                            {
                                num10 = num8 * num7 * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocks[i]);
                                num11 = 0.5 * num9 * num7 * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocks[i]);
                            }
                            num12 = num10 + num11;

                            num13 += (num * num12);
                            num14 += (num2 * num12);
                            num15 += num12;
                        }
                        else
                        {
                            num8 = num7 * Math.Tan(num4 + Math.Abs(num5));
                            num10 = 0.5 * num8 * num7 * Proc.GetSoilBouyantWeight(_structure, _structure.SoilBlocks[i]);
                            num12 = num10;

                            num13 += (num * num12);
                            num14 += (num2 * num12);
                            num15 += num12;
                        }
                    }

                    if (GlobalVar.BlockVendor.CompanyName == "MagnumStone" && _structure.WallBlocks[0].Blocks[0].LongName.Length > 10
                        && _structure.WallBlocks[0].Blocks[0].LongName.Substring(0, 11) != "StoneMatrix")
                    {
                        for (int ii = 0; ii < _structure.WallBlocks.Count; ii++)
                        {
                            num = _structure.WallBlocks[ii].Origin.X - _structure.WallBlocks[_structure.WallBlocks.Count - 1].Origin.X + (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) / 2;
                            num2 = _structure.WallBlocks[ii].Height_M / 2;
                            num9 = (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) * _structure.WallBlocks[ii].Height_M * _structure.InternalSoil.Gamma;

                            num13 += (num * num9);
                            num14 += (num2 * num9);
                            num15 += num9;
                        }
                    }

                    if (GlobalVar.BlockVendor.CompanyName == "Mega Tandem")
                    {
                        for (int ii = 0; ii < _structure.WallBlocks.Count; ii++)
                        {
                            num = _structure.WallBlocks[ii].Origin.X - _structure.WallBlocks[_structure.WallBlocks.Count - 1].Origin.X + (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) / 2;
                            num2 = _structure.WallBlocks[ii].Height_M / 2;
                            num9 = (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) * _structure.WallBlocks[ii].Height_M * _structure.InternalSoil.Gamma;

                            num13 += (num * num9);
                            num14 += (num2 * num9);
                            num15 += num9;
                        }
                    }

                    if (GlobalVar.BlockVendor.CompanyName == "Tandem Wall")
                    {
                        for (int ii = 0; ii < _structure.WallBlocks.Count; ii++)
                        {
                            num = _structure.WallBlocks[ii].Origin.X - _structure.WallBlocks[_structure.WallBlocks.Count - 1].Origin.X + (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) / 2;
                            num2 = _structure.WallBlocks[ii].Height_M / 2;
                            num9 = (_structure.WallBlocks[ii].Length - MyUtilities.Util.ft_mt(2)) * _structure.WallBlocks[ii].Height_M * _structure.InternalSoil.Gamma;

                            num13 += (num * num9);
                            num14 += (num2 * num9);
                            num15 += num9;
                        }
                    }
                }

            }
            else
            {
                if (_structure.SoilBlocks.Count > 0)
                {
                    for (int i = 0; i < _structure.SoilBlocks.Count; i++)
                    {
                        int cnt = _structure.WallBlocks.Count - 1;

                        num = _structure.SoilBlocks[i].Origin.X - _structure.WallBlocks[cnt].Origin.X
                                     + _structure.SoilBlocks[i].Centroid.X
                                     + _structure.SoilBlocks[i].Centroid.Y * Math.Tan(_structure.Geometry.Tilt);
                        num2 = _structure.SoilBlocks[i].Origin.Y - _structure.WallBlocks[cnt].Origin.Y
                                     + _structure.SoilBlocks[i].Centroid.Y
                                     - _structure.SoilBlocks[i].Centroid.X * Math.Tan(_structure.Geometry.Tilt);

                        num3 = _structure.SoilBlocks[i].Depth;
                        num4 = _structure.Geometry.Tilt;
                        num5 = _structure.ExternalEP.FFaceAngle;
                        num6 = _structure.ExternalSoil.Gamma;
                        num7 = _structure.SoilBlocks[i].Height;
                        num8 = -1.0;
                        num9 = -1.0;
                        num10 = -1.0;
                        num11 = -1.0;
                        num12 = -1.0;

                        if ((num3 - num7 * Math.Tan(num4 + Math.Abs(num5))) > 0)
                        {
                            num8 = num3 - (num7 * Math.Tan(num4 + Math.Abs(num5)));
                            num9 = (num7 * Math.Tan(num4 + Math.Abs(num5)));

                            num10 = num8 * num7 * num6;
                            num11 = 0.5 * num9 * num7 * num6;

                            num12 = num10 + num11;

                            num13 += (num * num12);
                            num14 += (num2 * num12);
                            num15 += num12;
                        }
                        else
                        {
                            num8 = num7 * Math.Tan(num4 + Math.Abs(num5));
                            num10 = 0.5 * num8 * num7 * num6;
                            num12 = num10;

                            num13 += (num * num12);
                            num14 += (num2 * num12);
                            num15 += num12;
                        }
                    }

                    if (GlobalVar.BlockVendor.CompanyName == "MagnumStone" && _structure.WallBlocks[0].Blocks[0].LongName.Length > 10
                        && _structure.WallBlocks[0].Blocks[0].LongName.Substring(0, 11) != "StoneMatrix")
                    {
                        for (int i = 0; i < _structure.WallBlocks.Count; i++)
                        {
                            num = _structure.WallBlocks[i].Origin.X - _structure.WallBlocks[_structure.WallBlocks.Count - 1].Origin.X + (_structure.WallBlocks[i].Length - MyUtilities.Util.ft_mt(2)) / 2;
                            num2 = _structure.WallBlocks[i].Height_M / 2;
                            num9 = (_structure.WallBlocks[i].Length - MyUtilities.Util.ft_mt(2)) * _structure.WallBlocks[i].Height_M * _structure.InternalSoil.Gamma;

                            num13 += (num * num9);
                            num14 += (num2 * num9);
                            num15 += num9;
                        }
                    }

                    if (GlobalVar.BlockVendor.CompanyName == "Mega Tandem")
                    {
                        for (int i = 0; i < _structure.WallBlocks.Count; i++)
                        {
                            num = _structure.WallBlocks[i].Origin.X - _structure.WallBlocks[_structure.WallBlocks.Count - 1].Origin.X + (_structure.WallBlocks[i].Length - MyUtilities.Util.ft_mt(2)) / 2;
                            num2 = _structure.WallBlocks[i].Height_M / 2;
                            num9 = (_structure.WallBlocks[i].Length - MyUtilities.Util.ft_mt(2)) * _structure.WallBlocks[i].Height_M * _structure.InternalSoil.Gamma;

                            num13 += (num * num9);
                            num14 += (num2 * num9);
                            num15 += num9;
                        }

                    }

                    if (GlobalVar.BlockVendor.CompanyName == "Tandem Wall")
                    {
                        for (int i = 0; i < _structure.WallBlocks.Count; i++)
                        {
                            num = _structure.WallBlocks[i].Origin.X - _structure.WallBlocks[_structure.WallBlocks.Count - 1].Origin.X + (_structure.WallBlocks[i].Length - MyUtilities.Util.ft_mt(2)) / 2;
                            num2 = _structure.WallBlocks[i].Height_M / 2;
                            num9 = (_structure.WallBlocks[i].Length - MyUtilities.Util.ft_mt(2)) * _structure.WallBlocks[i].Height_M * _structure.InternalSoil.Gamma;

                            num13 += (num * num9);
                            num14 += (num2 * num9);
                            num15 += num9;
                        }

                    }
                }

            }

            #endregion

            num10 = num13;
            num11 = num14;

            if (num15 > 0.0)
            {
                _structure.CenterOfMassSoil.X = (float)(num10 / num15);
                _structure.CenterOfMassSoil.Y = (float)(num11 / num15);
            }
            else
            {
                _structure.CenterOfMassSoil.X = 0.0;
                _structure.CenterOfMassSoil.Y = 0.0;
            }
        }

        public virtual void CalcCenterOfMassBlockSoil()
        {
            double num = 0.0;
            double num2 = 0.0;
            double num3 = 0.0;
            double num4 = 0.0;
            double num5 = 0.0;
            int cnt = _structure.WallBlocks.Count - 1;

            if (_structure.WallBlocks.Count > 0)
            {
                for (int i = _structure.WallBlocks.Count - 1; i >= 0; i--)
                {
                    double dX = 0;
                    double dY = 0;
                    dX = _structure.WallBlocks[i].Origin.X - _structure.WallBlocks[cnt].Origin.X + _structure.WallBlocks[i].Granular_CG.X + _structure.WallBlocks[i].Granular_CG.Y * Math.Tan(_structure.Geometry.Tilt);
                    dY = _structure.WallBlocks[i].Origin.Y - _structure.WallBlocks[cnt].Origin.Y + _structure.WallBlocks[i].Granular_CG.Y - _structure.WallBlocks[i].Granular_CG.X * Math.Tan(_structure.Geometry.Tilt);

                    num5 += _structure.WallBlocks[i].Granular_V * _structure.WallBlocks[i].Granular_M;
                    num += _structure.WallBlocks[i].Granular_V * _structure.WallBlocks[i].Granular_M * dX;
                    num2 += _structure.WallBlocks[i].Granular_V * _structure.WallBlocks[i].Granular_M * dY;

                }
            }

            num3 = num;
            num4 = num2;

            if (num5 > 0.0)
            {
                _structure.CenterOfMassBlockSoil.X = (float)(num / num5);
                _structure.CenterOfMassBlockSoil.Y = (float)(num2 / num5);
            }
            else
            {
                _structure.CenterOfMassBlockSoil.X = 0.0;
                _structure.CenterOfMassBlockSoil.Y = 0.0;
            }
        }

        public virtual double GetPa_with_Cohesion(double vcoh)
        {
            double num = vcoh / _structure.Geometry.DesignHt;
            double num2 = 0.0;

            if (_structure.Geometry.water && _structure.GeoPts.W_ElevFront.Y >= 0)
            {
                num2 = 2 * (_structure.ExternalEP.FPaw1 + _structure.ExternalEP.FPaw2 + _structure.ExternalEP.FPaw3) / _structure.Geometry.DesignHt - num;
            }
            else
                num2 = 2 * _structure.ExternalEP.FPa / _structure.Geometry.DesignHt - num;

            double num3 = 0.5 * num2 * _structure.Geometry.DesignHt;
            if (num3 > 0.0)
            {
                return num3;
            }
            return 0.0;
        }

        public virtual void CalcVerticals()
        {
            int num;
            double FaTemp = -1.0;
            double FPaw1 = 0.0;
            double FPaw2 = 0.0;
            double FPaw3 = 0.0;

            if (_structure.Geometry.water && _structure.GeoPts.W_ElevFront.Y >= 0)
            {
                FaTemp = -1.0;
                FPaw1 = _structure.ExternalEP.FPaw1;
                FPaw2 = _structure.ExternalEP.FPaw2;
                FPaw3 = _structure.ExternalEP.FPaw3;
            }
            else
            {
                FaTemp = _structure.ExternalEP.FPa;
            }

            double FPaS = _structure.ExternalEP.FPaS;
            double FPaS2 = _structure.ExternalEP.FPaS2;
            double FPaSMNDot = _structure.ExternalEP.FPaSMNDot;
            double FPaSD = _structure.ExternalEP.FPaSD;
            double FPaC = _structure.ExternalEP.FPaC;
            bool vforceZero = false;

            for (int i = 0; i < GlobalVar.Results.Vert.Length; i++)
            {
                GlobalVar.Results.Vert[i] = 0.0;
                GlobalVar.Results.Horiz[i] = 0.0;
            }

            GlobalVar.Results.Vert[0] = GlobalVar.Results.Weight[0];
            GlobalVar.Results.Vert[1] = GlobalVar.Results.Weight[1];
            GlobalVar.Results.Vert[2] = GlobalVar.Results.Weight[2];
            if (GlobalVar.Results.Vert[2] < 0.0)
            {
                GlobalVar.Results.Vert[2] = 0.0;
            }

            GlobalVar.Results.Vert[3] = GlobalVar.Results.Weight[3];
            GlobalVar.Results.Vert[4] = GlobalVar.Results.Weight[4];
            GlobalVar.Results.Vert[5] = GlobalVar.Results.Weight[5];
            GlobalVar.Results.Vert[6] = GlobalVar.Results.Weight[6];

            if (!GlobalVar.Gravity)
            {
                GlobalVar.Results.Vert[7] = GlobalVar.Results.Weight[7];
                GlobalVar.Results.Vert[26] = GlobalVar.Results.Weight[11];
                GlobalVar.Results.Vert[8] = GlobalVar.Results.Weight[8];
            }
            else if (_Section.VertInterface)
            {
                GlobalVar.Results.Vert[7] = GlobalVar.Results.Weight[7];
                GlobalVar.Results.Vert[26] = GlobalVar.Results.Weight[11];
                GlobalVar.Results.Vert[8] = GlobalVar.Results.Weight[8];
            }
            else
            {
                GlobalVar.Results.Vert[7] = 0.0;
                GlobalVar.Results.Vert[26] = 0.0;
                GlobalVar.Results.Vert[8] = 0.0;
            }

            if (_Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
            {
                if (_Section.NCMAVForce_zero && !_Section.MultiDepth)
                {
                    vforceZero = true;
                }
                else
                {
                    vforceZero = false;
                }
            }
            else
            {
                vforceZero = false;
            }

            double T;
            double CohesionTemp;

            if (FPaC > 0.0)
            {
                if (_structure.Geometry.water && _structure.GeoPts.W_ElevFront.Y >= 0)
                {
                    T = FPaw1 + FPaw2 + FPaw3 + FPaS + FPaS2 + FPaSD + FPaSMNDot;
                    if ((T - FPaC) <= 0.0)
                    {
                        GlobalVar.Results.Vert[9] = 0.0;
                        GlobalVar.Results.Vert[10] = 0.0;
                        GlobalVar.Results.Vert[11] = 0.0;
                        GlobalVar.Results.Vert[19] = 0.0;
                        GlobalVar.Results.Vert[25] = 0.0;
                    }
                    else
                    {
                        CohesionTemp = FPaC;
                        GlobalVar.Results.Vert[9] = (FPaw1 + FPaw2 + FPaw3 - CohesionTemp) * Math.Sin(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Vert[9] < 0.0)
                        {
                            GlobalVar.Results.Vert[9] = 0.0;
                            CohesionTemp -= (FPaw1 + FPaw2 + FPaw3);
                        }
                        else CohesionTemp = 0;
                        GlobalVar.Results.Vert[11] = (FPaSD - CohesionTemp) * Math.Sin(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Vert[11] < 0.0)
                        {
                            GlobalVar.Results.Vert[11] = 0.0;
                            CohesionTemp -= FPaSD;
                        }
                        else CohesionTemp = 0;
                        GlobalVar.Results.Vert[10] = (FPaS - CohesionTemp) * Math.Sin(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Vert[10] < 0.0)
                        {
                            GlobalVar.Results.Vert[10] = 0.0;
                            CohesionTemp -= FPaS;
                        }
                        else CohesionTemp = 0;
                        GlobalVar.Results.Vert[25] = (FPaS2 - CohesionTemp) * Math.Sin(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Vert[25] < 0.0)
                        {
                            GlobalVar.Results.Vert[25] = 0.0;
                            CohesionTemp -= FPaS2;
                        }
                    }
                }
                else
                {
                    T = FaTemp + FPaS + FPaS2 + FPaSD + FPaSMNDot;
                    if ((T - FPaC) <= 0.0)
                    {
                        GlobalVar.Results.Vert[9] = 0.0;
                        GlobalVar.Results.Vert[10] = 0.0;
                        GlobalVar.Results.Vert[11] = 0.0;
                        GlobalVar.Results.Vert[19] = 0.0;
                        GlobalVar.Results.Vert[25] = 0.0;
                    }
                    else
                    {
                        CohesionTemp = FPaC;
                        GlobalVar.Results.Vert[9] = (FaTemp - CohesionTemp) * Math.Sin(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Vert[9] < 0.0)
                        {
                            GlobalVar.Results.Vert[9] = 0.0;
                            CohesionTemp -= FaTemp;
                        }
                        else CohesionTemp = 0;
                        GlobalVar.Results.Vert[11] = (FPaSD - CohesionTemp) * Math.Sin(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Vert[11] < 0.0)
                        {
                            GlobalVar.Results.Vert[11] = 0.0;
                            CohesionTemp -= FPaSD;
                        }
                        else CohesionTemp = 0;
                        GlobalVar.Results.Vert[10] = (FPaS - CohesionTemp) * Math.Sin(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Vert[10] < 0.0)
                        {
                            GlobalVar.Results.Vert[10] = 0.0;
                            CohesionTemp -= FPaS;
                        }
                        else CohesionTemp = 0;
                        GlobalVar.Results.Vert[25] = (FPaS2 - CohesionTemp) * Math.Sin(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Vert[25] < 0.0)
                        {
                            GlobalVar.Results.Vert[25] = 0.0;
                            CohesionTemp -= FPaS2;
                        }
                    }

                }
            }
            else
            {
                if (_structure.Geometry.water && _structure.GeoPts.W_ElevFront.Y >= 0)
                {
                    GlobalVar.Results.Vert[9] = (_structure.ExternalEP.FPaw1 + _structure.ExternalEP.FPaw2 + _structure.ExternalEP.FPaw3) * Math.Sin(_structure.ExternalEP.ResultAngle);
                }
                else
                    GlobalVar.Results.Vert[9] = _structure.ExternalEP.FPa * Math.Sin(_structure.ExternalEP.ResultAngle);

                if (_Bousinesq)
                {
                    GlobalVar.Results.Vert[10] = 0.0;
                }
                else
                    GlobalVar.Results.Vert[10] = _structure.ExternalEP.FPaS * Math.Sin(_structure.ExternalEP.ResultAngle);

                GlobalVar.Results.Vert[11] = _structure.ExternalEP.FPaSD * Math.Sin(_structure.ExternalEP.ResultAngle);
                GlobalVar.Results.Vert[19] = _structure.ExternalEP.FPaSMNDot * Math.Sin(_structure.ExternalEP.ResultAngle);
                GlobalVar.Results.Vert[25] = _structure.ExternalEP.FPaS2 * Math.Sin(_structure.ExternalEP.ResultAngle);

            }

            if ((GlobalVar.Gravity && !_Section.MultiDepth) || !GlobalVar.Gravity)
            {
                if (vforceZero)
                {
                    GlobalVar.Results.Vert[9] = 0.0;
                    GlobalVar.Results.Vert[10] = 0.0;
                    GlobalVar.Results.Vert[11] = 0.0;
                    GlobalVar.Results.Vert[19] = 0.0;
                    GlobalVar.Results.Vert[25] = 0.0;
                }
            }

            if (_Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
            {
                if ((GlobalVar.Gravity && !_Section.MultiDepth) || !GlobalVar.Gravity)
                {
                    GlobalVar.Results.Vert[10] = 0.0;
                    GlobalVar.Results.Vert[25] = 0.0;
                }
            }

            for (num = 12; num <= 17; num++)
            {
                GlobalVar.Results.Vert[num] = 0.0;
            }

            if (_structure.Seismic.SeismicOn)
            {
                GlobalVar.Results.Vert[12] = 0.0;
                GlobalVar.Results.Vert[13] = 0.0;
                GlobalVar.Results.Vert[14] = 0.0;
                GlobalVar.Results.Vert[15] = 0.0;
                GlobalVar.Results.Vert[16] = _structure.ExternalEP.FPae * Math.Sin(_structure.ExternalEP.ResultAngle);
                GlobalVar.Results.Vert[17] = 0.0;

                if (GlobalVar.Preferences.Pif_Gravity)
                    _structure.ExternalEP.FPif = (GlobalVar.Results.Vert[0] + GlobalVar.Results.Vert[1] + GlobalVar.Results.Vert[2]) * _structure.Seismic.fKh;
                else
                    _structure.ExternalEP.FPif = (GlobalVar.Results.Vert[0] + GlobalVar.Results.Vert[1]) * _structure.Seismic.fKh;
            }

            double lpWidth = 0.0;

            if (GlobalVar.Calc_Levelpd)
            {
                if (_structure.LevelingPad == LevelingPdTypes.lpConcrete)
                {
                    lpWidth = (_structure.WallBlocks[_structure.WallBlocks.Count - 1].Length + _structure.Geometry.LPWidthFront) + _structure.Geometry.LPWidthRear;
                }
                else
                {
                    lpWidth = _structure.WallBlocks[_structure.WallBlocks.Count - 1].Length + _structure.Geometry.LPThickness / 2;
                }

                GlobalVar.Results.Vert[18] = lpWidth * _structure.Geometry.LPThickness * Proc.GetLevelingPadBouyantWeight(_structure, _structure.WallBlocks);
                GlobalVar.Results_LvlPd.Vert[18] = GlobalVar.Results.Vert[18];
            }
            else
            {
                if (_structure.Geometry.DesignHt > (_structure.Geometry.Ht - 0.1))
                {
                    if (_structure.LevelingPad == LevelingPdTypes.lpConcrete)
                        lpWidth = (_structure.WallBlocks[_structure.WallBlocks.Count - 1].Length + _structure.Geometry.LPWidthFront) + _structure.Geometry.LPWidthRear;
                    else
                        lpWidth = _structure.WallBlocks[_structure.WallBlocks.Count - 1].Length + _structure.Geometry.LPThickness / 2;
                    if (GlobalVar.LevelingPad == LevelingPdTypes.lpGravel)
                        GlobalVar.Results.Vert[18] = lpWidth * _structure.Geometry.LPThickness * Proc.GetLevelingPadBouyantWeight(_structure, _structure.WallBlocks);
                    else
                    {
                        GlobalVar.Results.Vert[18] = lpWidth * _structure.Geometry.LPThickness * Proc.GetLevelingPadBouyantWeight(_structure, _structure.WallBlocks);
                    }

                    _structure.Geometry.LPWidth = lpWidth;
                    GlobalVar.Results_LvlPd.Vert[18] = GlobalVar.Results.Vert[18];
                }
            }

            GlobalVar.Results.Vert[21] = (_structure.Geometry.ParapetWallHeight * _structure.Geometry.ParapetWallWidth) * _structure.Geometry.ParapetWallDensity;
            GlobalVar.Results.Vert[22] = 0.0;
            GlobalVar.Results.Vert[23] = 0.0;

            if (GlobalVar.Calc_Levelpd)
            {
                for (num = 0; num < 26; num++)
                {
                    GlobalVar.Results_LvlPd.Vert[num] = GlobalVar.Results.Vert[num];
                }
            }
            else
            {
                for (num = 0; num < 26; num++)
                {
                    _structure.ResultData.Vert[num] = GlobalVar.Results.Vert[num];
                }
            }
        }

        public virtual double CalcSeismicMass(int vidx)
        {
            int num = vidx;
            if (num != 1)
            {
            }
            else return Convert.ToSingle(GlobalVar.Results.Vert[1] + GlobalVar.Results.Vert[2]);
            return 0.0;
        }
    }
}

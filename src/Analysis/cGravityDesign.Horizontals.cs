/*
 * Turns the forces already held in the structure's ExternalEP into horizontal values in the shared
 * GlobalVar.Results.Horiz array, then copies slots 0 to 25 into either the level-pad results or
 * the structure's own ResultData. CalcHorizontals picks either the single force FPa or the three
 * FPaw water forces and multiplies each force by cos(ResultAngle). It then lets a positive FPaC
 * cancel those values in a fixed order. The three private helpers each return a force-weighted
 * lever position for the water loads, or 0 when their weights add up to nothing.
 */
using System;
using MyUtilities;

namespace Analysis
{
    public partial class cGravityDesign:cWallDesign
    {

        /// <summary>
        /// ExternalEP must already hold its forces and ResultAngle before this runs, because every
        /// slot is read from there. GlobalVar.Calc_Levelpd decides which result set receives the
        /// finished copy.
        /// </summary>
        public virtual void CalcHorizontals()
        {
            double FaTemp = 0, FPaw1 = 0, FPaw2 = 0, FPaw3 = 0;
            // PawOn becomes true only when water is present and the tested water point has Y >= 0.
            // The point is W_ElevFront when GlobalVar.Gravity is set and W_ElevMSEBack otherwise;
            // a Y of exactly 0 still counts.
            bool PawOn = false;

            // PawOn
            if ((GlobalVar.Gravity && _structure.Geometry.water && _structure.GeoPts.W_ElevFront.Y >= 0f) || (!GlobalVar.Gravity && _structure.Geometry.water && _structure.GeoPts.W_ElevMSEBack.Y >= 0f)) PawOn = true;

            if (PawOn)
            {
                // The -1 marks the water case for the FaTemp < 0 test below. In this case Horiz[9]
                // is later rebuilt from the FPaw sum, so the marker never stays in a result slot.
                FaTemp = -1;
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
            double FPaT = _structure.ExternalEP.FPaT;
            double FBousq = _structure.ExternalEP.FBousq;

            // FPaC is the only term subtracted in either total. The three water forces take
            // FaTemp's place when the marker is set.
            if (FaTemp < 0)
            {
                FPaT = FPaw1 + FPaw2 + FPaw3 + FPaS + FPaS2 + FPaSMNDot + FPaSD - FPaC + FBousq;
            }
            else
            {
                FPaT = FaTemp + FPaS + FPaS2 + FPaSMNDot + FPaSD - FPaC + FBousq;
            }

            // Initialize all of the data
            GlobalVar.Results.Horiz[9] = 0;
            // These slots are zeroed so that values from an earlier call don't survive in slots
            // written only under a condition, such as 13 to 17 for seismic and 22 to 23 for water.
            GlobalVar.Results.Horiz[10] = 0;
            GlobalVar.Results.Horiz[11] = 0;
            GlobalVar.Results.Horiz[13] = 0;
            GlobalVar.Results.Horiz[14] = 0;
            GlobalVar.Results.Horiz[15] = 0;
            GlobalVar.Results.Horiz[16] = 0;
            GlobalVar.Results.Horiz[17] = 0;
            GlobalVar.Results.Horiz[19] = 0;
            GlobalVar.Results.Horiz[20] = 0;
            GlobalVar.Results.Horiz[21] = 0;
            GlobalVar.Results.Horiz[22] = 0;
            GlobalVar.Results.Horiz[23] = 0;
            GlobalVar.Results.Horiz[24] = 0;
            GlobalVar.Results.Horiz[25] = 0;
            // EQ11
            GlobalVar.Results.Horiz[9] = FaTemp * Math.Cos(_structure.ExternalEP.ResultAngle);
            // EQ14
            GlobalVar.Results.Horiz[10] = FPaS * Math.Cos(_structure.ExternalEP.ResultAngle);
            // EQ12
            GlobalVar.Results.Horiz[11] = FPaSD * Math.Cos(_structure.ExternalEP.ResultAngle);
            // EQ16 MNDot
            GlobalVar.Results.Horiz[19] = FPaSMNDot * Math.Cos(_structure.ExternalEP.ResultAngle);
            // EQ17
            GlobalVar.Results.Horiz[25] = FPaS2 * Math.Cos(_structure.ExternalEP.ResultAngle);

            // PawOn
            if (PawOn)
            {
                // In the water case slot 9 comes from the FPaw sum and is clamped at 0. The
                // cos(ResultAngle) factor, used on every scaled slot, keeps the horizontal part of
                // each force.
                GlobalVar.Results.Horiz[9] = (FPaw1 + FPaw2 + FPaw3) * Math.Cos(_structure.ExternalEP.ResultAngle);
                if (GlobalVar.Results.Horiz[9] < 0) GlobalVar.Results.Horiz[9] = 0;
            }
            // CohesionTemp is the cohesion still left to absorb. T is the sum of the driving
            // forces before the cosine is applied.
            double CohesionTemp,T;
            if (PawOn)
            {
                // A positive FPaC is taken off slot 9, then 11, 10, 25 and 19, in that order. A
                // slot pushed below 0 is clamped to 0 and the unused cohesion passes to the next
                // slot; a slot that stays positive ends the carry. Example with cosine 1: FPaC 10,
                // water sum 4, FPaSD 3 and FPaS 8 give slot 9 = 0 (carry 6), slot 11 = 0 (carry 3)
                // and slot 10 = 5, and slots 25 and 19 keep their full values.
                if (FPaC > 0)
                {
                    T = FPaw1 + FPaw2 + FPaw3 + FPaS + FPaS2 + FPaSD + FPaSMNDot;
                    // Cohesion is spread out only when the drive is larger than FPaC. When T <=
                    // FPaC, all five slots are set to 0.
                    if (T - FPaC > 0)
                    {
                        CohesionTemp = FPaC;
                        GlobalVar.Results.Horiz[9] = (FPaw1 + FPaw2 + FPaw3 - CohesionTemp) * Math.Cos(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Horiz[9] < 0)
                        {
                            GlobalVar.Results.Horiz[9] = 0;
                            CohesionTemp = CohesionTemp - (FPaw1 + FPaw2 + FPaw3);
                        }
                        else CohesionTemp = 0;
                        GlobalVar.Results.Horiz[11] = (FPaSD - CohesionTemp) * Math.Cos(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Horiz[11] < 0)
                        {
                            GlobalVar.Results.Horiz[11] = 0;
                            CohesionTemp = CohesionTemp - FPaSD;
                        }
                        else CohesionTemp = 0;
                        GlobalVar.Results.Horiz[10] = (FPaS - CohesionTemp) * Math.Cos(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Horiz[10] < 0)
                        {
                            GlobalVar.Results.Horiz[10] = 0;
                            CohesionTemp = CohesionTemp - FPaS;
                        }
                        else CohesionTemp = 0;
                        GlobalVar.Results.Horiz[25] = (FPaS2 - CohesionTemp) * Math.Cos(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Horiz[25] < 0)
                        {
                            GlobalVar.Results.Horiz[25] = 0;
                            CohesionTemp = CohesionTemp - FPaS2;
                        }
                        else CohesionTemp = 0;
                        GlobalVar.Results.Horiz[19] = (FPaSMNDot - CohesionTemp) * Math.Cos(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Horiz[19] < 0)
                        {
                            GlobalVar.Results.Horiz[19] = 0;
                            CohesionTemp = CohesionTemp - FPaSMNDot;
                        }
                    }
                    else
                    {
                        GlobalVar.Results.Horiz[9] = 0;
                        GlobalVar.Results.Horiz[10] = 0;
                        GlobalVar.Results.Horiz[11] = 0;
                        GlobalVar.Results.Horiz[19] = 0;
                        GlobalVar.Results.Horiz[25] = 0;
                    }
                }
            }
            else
            {
                // This is the same cascade as in the water case, with FaTemp (FPa) in place of the
                // FPaw sum at slot 9.
                if (FPaC > 0)
                {
                    T = FaTemp + FPaS + FPaS2 + FPaSD +FPaSMNDot;
                    if (T - FPaC > 0)
                    {
                        CohesionTemp = FPaC;
                        GlobalVar.Results.Horiz[9] = (FaTemp - CohesionTemp) * Math.Cos(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Horiz[9] < 0)
                        {
                            GlobalVar.Results.Horiz[9] = 0;
                            CohesionTemp = CohesionTemp - FaTemp;
                        }
                        else CohesionTemp = 0;
                        GlobalVar.Results.Horiz[11] = (FPaSD - CohesionTemp) * Math.Cos(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Horiz[11] < 0)
                        {
                            GlobalVar.Results.Horiz[11] = 0;
                            CohesionTemp = CohesionTemp - FPaSD;
                        }
                        else CohesionTemp = 0;
                        GlobalVar.Results.Horiz[10] = (FPaS - CohesionTemp) * Math.Cos(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Horiz[10] < 0)
                        {
                            GlobalVar.Results.Horiz[10] = 0;
                            CohesionTemp = CohesionTemp - FPaS;
                        }
                        else CohesionTemp = 0;
                        GlobalVar.Results.Horiz[25] = (FPaS2 - CohesionTemp) * Math.Cos(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Horiz[25] < 0)
                        {
                            GlobalVar.Results.Horiz[25] = 0;
                            CohesionTemp = CohesionTemp - FPaS2;
                        }
                        else CohesionTemp = 0;
                        GlobalVar.Results.Horiz[19] = (FPaSMNDot - CohesionTemp) * Math.Cos(_structure.ExternalEP.ResultAngle);
                        if (GlobalVar.Results.Horiz[19] < 0)
                        {
                            GlobalVar.Results.Horiz[19] = 0;
                            CohesionTemp = CohesionTemp - FPaSMNDot;
                        }
                    }
                    else
                    {
                        GlobalVar.Results.Horiz[9] = 0;
                        GlobalVar.Results.Horiz[10] = 0;
                        GlobalVar.Results.Horiz[11] = 0;
                        GlobalVar.Results.Horiz[19] = 0;
                        GlobalVar.Results.Horiz[25] = 0;
                    }
                }
            }
            // EQ13
            GlobalVar.Results.Horiz[24] = _structure.ExternalEP.CalcPpWall(_structure, ref GlobalVar.Results.LenY[24], true);
            // LenY[24] was passed by ref to CalcPpWall, so that call can set it. The X lever for
            // slot 24 is fixed at 0.
            GlobalVar.Results.LenX[24] = 0;

            // With seismic on, slots 12 to 15 are copied as given, while 16 and 17 are multiplied
            // by cos(ResultAngle) like the static forces.
            if (_structure.Seismic.SeismicOn)
            {
                // EQ15
                GlobalVar.Results.Horiz[12] = _structure.ExternalEP.FPir;
                // EQ18
                GlobalVar.Results.Horiz[13] = _structure.ExternalEP.FPif;
                // EQ20 Soil
                GlobalVar.Results.Horiz[14] = _structure.ExternalEP.FPis;
                // EQ24 Backfill
                GlobalVar.Results.Horiz[15] = _structure.ExternalEP.FPib;
                // EQ22
                GlobalVar.Results.Horiz[16] = _structure.ExternalEP.FPae * Math.Cos(_structure.ExternalEP.ResultAngle);
                // EQ23
                GlobalVar.Results.Horiz[17] = _structure.ExternalEP.FPidl * Math.Cos(_structure.ExternalEP.ResultAngle);
            }

            // EQ19
            GlobalVar.Results.Horiz[21] = 0;
            // In the water case slot 22 receives FPawd plus FPawr and slot 23 is set to 0. Without
            // water both keep the 0 written above.
            if (PawOn)
            {
                GlobalVar.Results.Horiz[22] = _structure.ExternalEP.FPawd + _structure.ExternalEP.FPawr;
                GlobalVar.Results.Horiz[23] = 0;
            }

            // Level PD check
            if (GlobalVar.Calc_Levelpd)
            {
                // This copies slots 0 through 25, so Horiz and both target arrays need at least 26
                // entries. Slots this method never wrote are copied as they stand.
                for (int i = 0; i < 26; i++) GlobalVar.Results_LvlPd.Horiz[i] = GlobalVar.Results.Horiz[i];
            }
            else
            {
                for (int i = 0; i < 26; i++) _structure.ResultData.Horiz[i] = GlobalVar.Results.Horiz[i];
            }
        }
        /// <summary>
        /// Returns the FPaw-weighted mean of three offsets: FPaw1 at w_temp1/3, FPaw2 at w_temp1/2
        /// (w_temp2 equals w_temp1), and FPaw3 at w_temp1 + w_temp3/3. Here w_temp1 =
        /// 2·FPaw1/Ht_Temp and w_temp3 = 2·FPaw3/DHt_Temp. Example: FPaw1 6, the others 0 and
        /// Ht_Temp 3 give w_temp1 = 4 and a result of 4/3. A weight sum of 0 or less returns 0
        /// instead of dividing.
        /// </summary>
        private double CalcEquivalentX()
        {
            double Ht_Temp = (_Section.TheWall.Geometry.Ht - _Section.TheWall.Geometry.ElevFront);
            double DHt_Temp = (_structure.Geometry.DesignHt - _Section.TheWall.Geometry.ElevFront);

            double w_temp1 = 2 * _structure.ExternalEP.FPaw1 / (Ht_Temp);
            double w_temp2 = w_temp1;
            double w_temp3 = (2 * _structure.ExternalEP.FPaw3) / DHt_Temp;
            double w1 = _structure.ExternalEP.FPaw1;
            double w2 = _structure.ExternalEP.FPaw2;
            double w3 = _structure.ExternalEP.FPaw3;
            if (w1 + w2 + w3 > 0)
                return (w1 * (w_temp1 / 3) + w2 * (w_temp2 / 2) + w3 * (w_temp2 + (w_temp3 / 3))) / (w1 + w2 + w3);
            else
                return 0;
        }
        /// <summary>
        /// Returns the FPaw-weighted height of the three water forces: FPaw1 at DHt_Temp +
        /// Ht_Temp/3, FPaw2 at DHt_Temp/2 and FPaw3 at DHt_Temp/3, where DHt_Temp = DesignHt −
        /// Ht_Temp. Example: Ht 5, ElevFront 1, DesignHt 6 and weights 3, 2, 1 give Ht_Temp 4,
        /// DHt_Temp 2 and (10 + 2 + 0.667)/6 ≈ 2.11. A weight sum of 0 or less returns 0.
        /// </summary>
        private double CalcEquivalentHt()
        {
            double w1 = _structure.ExternalEP.FPaw1;
            double w2 = _structure.ExternalEP.FPaw2;
            double w3 = _structure.ExternalEP.FPaw3;
            double Ht_Temp = (_Section.TheWall.Geometry.Ht - _Section.TheWall.Geometry.ElevFront);
            double DHt_Temp = (_structure.Geometry.DesignHt - Ht_Temp);
            double t3 = DHt_Temp;

            if (w1 + w2 + w3 > 0) return (w1 * (DHt_Temp + (Ht_Temp / 3)) + w2 * ((DHt_Temp) / 2) + w3 * (t3 / 3)) / (w1 + w2 + w3);
            else return 0;
        }
        /// <summary>
        /// Combines two loads with d = back elevation − ElevFront. A triangular load A =
        /// ½·GammaWater·d² acts at d/3 + (ElevFront − MyDesignHt). A rectangular load B1 =
        /// GammaWater·d·(ElevFront − MyDesignHt) acts at half of that second distance. The method
        /// returns their weighted lever arm. mse selects ElevMSEBack instead of ElevBack as the
        /// back elevation. Example: back 3, front 1, MyDesignHt 0 and GammaWater 10 give A = 20 at
        /// 1.667 and B1 = 20 at 0.5, so the result is (33.3 + 10)/40 ≈ 1.08.
        /// </summary>
        private double CalcEquivalentWaterHt(bool mse)
        {
            // MyDesignHt is the part of Ht not covered by DesignHt. When it is at or above the
            // back elevation, the method returns 0.
            double MyDesignHt = _structure.Geometry.Ht - _structure.Geometry.DesignHt;
            double tempHt, tempB, A, B1;
            if (!mse)
            {
                if (MyDesignHt < _Section.TheWall.Geometry.ElevBack)
                {
                    tempHt = (_Section.TheWall.Geometry.ElevFront - MyDesignHt) / 2;
                    tempB = (_Section.TheWall.Geometry.ElevBack - _Section.TheWall.Geometry.ElevFront) / 3 + (_Section.TheWall.Geometry.ElevFront - MyDesignHt);
                    if (tempHt < 0) tempHt = 0;
                    A = 0.5 * GlobalVar.GammaWater * Util.Square(_Section.TheWall.Geometry.ElevBack - _Section.TheWall.Geometry.ElevFront);
                    B1 = 0;
                    // B1 counts only when ElevFront is above MyDesignHt; otherwise only the
                    // triangular load remains.
                    if (tempHt <= 0)
                    {
                        B1 = 0;
                    }
                    else
                    {
                        B1 = GlobalVar.GammaWater * (_Section.TheWall.Geometry.ElevBack - _Section.TheWall.Geometry.ElevFront) * (_Section.TheWall.Geometry.ElevFront - MyDesignHt);
                    }
                    if (A + B1 > 0)
                        return (A * tempB + B1 * tempHt) / (A + B1);
                    else
                        return 0;
                }
                else
                    return 0;
            }
            else
            {
                if (MyDesignHt < _Section.TheWall.Geometry.ElevMSEBack)
                {
                    tempHt = (_Section.TheWall.Geometry.ElevFront - MyDesignHt) / 2;
                    tempB = (_Section.TheWall.Geometry.ElevMSEBack - _Section.TheWall.Geometry.ElevFront) / 3 + (_Section.TheWall.Geometry.ElevFront - MyDesignHt);
                    if (tempHt < 0) tempHt = 0;
                    A = 0.5 * GlobalVar.GammaWater * Util.Square(_Section.TheWall.Geometry.ElevMSEBack - _Section.TheWall.Geometry.ElevFront);
                    B1 = 0;
                    if (tempHt <= 0) B1 = 0; else B1 = GlobalVar.GammaWater * (_Section.TheWall.Geometry.ElevMSEBack - _Section.TheWall.Geometry.ElevFront) * (_Section.TheWall.Geometry.ElevFront - MyDesignHt);
                    if (A + B1 > 0)
                        return (A * tempB + B1 * tempHt) / (A + B1);
                    else
                        return 0;
                }
                else
                    return 0;
            }
        }

    }
}

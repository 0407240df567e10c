/*
 * Provides static helpers for the Analysis code: conversion constants, unit-label properties and
 * conversion functions that branch on the shared static EngUnits flag, plus regression, centroid,
 * interpolation, grid-highlighting, keystroke, file-name and ini-file helpers. EngUnits is public
 * and writable, and every label property and most conversions read it at call time, so results
 * change as soon as it is flipped. The slope-intercept, drawing-unit and ini helpers also read
 * Analysis.GlobalVar settings (Gravity, Preferences, SoftwareVendor, defaultPath).
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MyUtilities
{
    public class Util
    {
        //****** Variables *********/
        public const double ft3tomt3 = 0.028316580458357794; // (1M/3.2808399ft =0.3048)
        public const double pcftoknm3 = 0.15708746051282005; // (1 lb/ft3 * 22.4519* m/39.3701in * 12in/ =0.15708746051282)
        public const double intomt = 0.0254;
        public const double intomm = 25.399999618530273;
        public const double in2tomm2 = 645.1599731445312;
        public const double psitoMPa = 0.006894745092428258;
        public const double mttoft = 3.2808399200439453;
        public const double mttoin = 39.370079040527344;
        public const double fttomm = 304.7999954223633;
        public const double fttocm = 30.479999542236328;
        public const double fttomt = 0.3048;
        public const double intoft = 0.08333333333333333;
        public const double mttomm = 1000;
        public const double mttocm = 100;
        public const double mmtoin = 0.03937007933143675;
        public const double mmtomt = 0.001;
        public const double mmtocm = 0.1;
        /// <summary>
        /// fttopxl is 12 × 96 = 1152 and mmtopxl is about 96 / 25.4, so these three share one
        /// 96-per-inch screen scale.
        /// </summary>
        public const double intopxl = 96;// 96 pixels per inch
        public const double mmtopxl = 3.7795276158179276;
        public const double fttopxl = 1152;
        public const double acrestoft = 43560;
        public const double HalfPI = Math.PI / 2;
        public const double QuarterPI = Math.PI / 4;



        //************* Variables *************************///
        public static bool EngUnits = true;
        /// <summary>
        /// Each label property re-reads EngUnits on every get, returning the SI text when it is
        /// false and the English text otherwise; the leading space lets a label be appended
        /// straight after a number, e.g. 2.5 + tLen gives "2.5 ft".
        /// </summary>
        public static string tLen
        {
            get
            {
                if (EngUnits == false) return " m";
                else return " ft";
            }
        }
        public static string tLen2
        {
            get
            {
                if (EngUnits == false) return " m2";
                else return " ft2";
            }
        }
        public static string tLen3
        {
            get
            {
                if (EngUnits == false) return " m3";
                else return " ft3";
            }
        }

        public static string tLenIn
        {
            get
            {
                if (EngUnits == false) return " mm";
                else return " in";
            }
        }
        /// <summary>
        /// Returns the same strings as tLen.
        /// </summary>
        public static string tLenFt
        {
            get
            {
                if (EngUnits == false) return " m";
                else return " ft";
            }
        }

        public static string tlbs
        {
            get
            {
                if (EngUnits == false) return " kNf";
                else return " lbf";
            }
        }
        public static string tPpf
        {
            get
            {
                if (EngUnits == false) return " kNpm";
                else return " ppf";
            }
        }
        public static string tPsf
        {
            get
            {
                if (EngUnits == false) return " kNpsm";
                else return " psf";
            }
        }
        public static string tPcf
        {
            get
            {
                if (EngUnits == false) return " kNpcm";
                else return " pcf";
            }
        }
        public static string tWt
        {
            get
            {
                if (EngUnits == false) return " kN";
                else return " lbs";
            }
        }
        public static string tMom
        {
            get
            {
                if (EngUnits == false) return " kN-m";
                else return " ft-lbs";
            }
        }
        public static double Radians(double x)
        {
            return x * Math.PI / 180.0;
        }

        public static double Degrees(double x)
        {
            return x * 180.0 / Math.PI;
        }

        /// <summary>
        /// English mode divides by 12 (18 → 1.5); SI mode divides by mttomm = 1000 (1500 → 1.5).
        /// in_ft below computes exactly the same.
        /// </summary>
        public static double inxxft(double x)
        {
            if (EngUnits == true) return (x / 12);
            else return (x / Util.mttomm);
        }
        public static double in_ft(double x)
        {
            if (EngUnits == true) return (x / 12);
            else return (x / Util.mttomm);
        }
        /// <summary>
        /// Inverse of in_ft: 1.5 → 18 in English mode, 1.5 → 1500 in SI mode. ftxxin and fttoin
        /// compute the same.
        /// </summary>
        public static double ft_in(double x)
        {
            if (EngUnits == true) return (x * 12);
            else return (x * Util.mttomm);
        }
        /// <summary>
        /// Passes x through in English mode and divides by mttoft in SI mode, e.g. 10 → about
        /// 3.048.
        /// </summary>
        public static double ft_mt(double x)
        {
            if (EngUnits == true)
                return x;
            else
                return (x / Util.mttoft);
        }
        /// <summary>
        /// From here many methods convert in only one mode and pass x through unchanged in the
        /// other, and which mode converts differs per method, so check both branches before reusing
        /// one; in_mm converts only in SI mode (2 → about 50.8).
        /// </summary>
        public static double in_mm(double x)
        {
            if (EngUnits == true) return (x);
            else return (x * Util.intomm);
        }


        /// <summary>
        /// English mode divides by 10.763999938964844, the float value of the 10.764F literal used
        /// by mt2_ft2, so ft2_m2(mt2_ft2(x)) returns x up to rounding in English mode.
        /// </summary>
        public static double ft2_m2(double x)
        {
            if (EngUnits == true) return (x / 10.763999938964844);
            else return (x);
        }
        /// <summary>
        /// Divides by mttoft in English mode (3.2808399 → 1); mt returns the same, and mt_ft is the
        /// inverse.
        /// </summary>
        public static double mtxft(double x)
        {
            if (EngUnits == true) return (x / Util.mttoft);
            else return (x);
        }
        public static double mt_ft(double x)
        {
            if (EngUnits == true) return (x * Util.mttoft);
            else return (x);
        }
        /// <summary>
        /// 10.764F is a float literal widened to double, so 1 → 10.763999938964844 in English mode.
        /// </summary>
        public static double mt2_ft2(double x)
        {
            if (EngUnits == true) return (x * 10.764F);
            else return (x);
        }
        public static double mt3_ft3(double x)
        {
            if (EngUnits == true) return (x * 10.764F);
            else return (x);
        }

        public static double mt(double x)
        {
            if (EngUnits == true) return (x / Util.mttoft);
            else return (x);
        }
        /// <summary>
        /// Divides twice by mttoft, about 10.764 in all, in English mode: 10.764 → about 1.
        /// </summary>
        public static double mt2(double x)
        {
            if (EngUnits == true) return (x / Util.mttoft / Util.mttoft);
            else return (x);
        }
        public static double mt3(double x)
        {
            if (EngUnits == true) return (x / 10.764F);
            else return (x);
        }
        /// <summary>
        /// Multiplies by mttoin (about 39.37) in English mode, so 1 → about 39.37; SI mode passes x
        /// through.
        /// </summary>
        public static double mt_in(double x)
        {
            if (EngUnits == true) return (x * Util.mttoin);
            else return (x);
        }
        /// <summary>
        /// Converts only in SI mode: 100 → about 4.788. kNm2 applies the same factor but only in
        /// English mode.
        /// </summary>
        public static double psf_kNm2(double x)
        {
            if (EngUnits == true) return (x);
            else return (x * 0.04788025841116905);
        }

        /// <summary>
        /// 0.000645F is a float literal, so m2xin2, which divides by the same literal, undoes this
        /// in English mode up to rounding.
        /// </summary>
        public static double in2xm2(double x)
        {
            if (EngUnits == true) return (x * 0.000645F);
            else return (x);

        }
        public static double m2xin2(double x) // returns square inches
        {
            if (EngUnits == true) return (x / 0.000645F);
            else return (x);
        }

        /// <summary>
        /// English mode multiplies by 12² = 144 (2 → 288); SI mode by mttocm² = 10000 (2 → 20000).
        /// </summary>
        public static double ft2xin2(double x)
        {
            if (EngUnits == true) return (x * 144);
            else return (x * Util.mttocm * Util.mttocm);
        }

        /// <summary>
        /// English mode multiplies by 12³ = 1728; SI mode by mttomm³ = 1,000,000,000, so 0.001 →
        /// 1,000,000.
        /// </summary>
        public static double ft3xin3(double x)
        {
            if (EngUnits == true) return (x * 1728);
            else return (x * Util.mttomm * Util.mttomm * Util.mttomm);
        }

        /// <summary>
        /// Divides by 68.51766 in English mode; kNm_ppf multiplies by the same number, so the two
        /// are inverses (685.1766 → 10 → 685.1766).
        /// </summary>
        public static double kNm(double x)
        {
            if (EngUnits == true) return (x / 68.51766);
            else return (x);
        }

        public static double kNm2(double x)
        {
            if (EngUnits == true) return (x * 0.04788025841116905);
            else return (x);
        }

        /// <summary>
        /// Divides by 6.365880489349365 in English mode; kNm3_pcf multiplies by the same value, so
        /// the two undo each other.
        /// </summary>
        public static double kNm3(double x)
        {
            if (EngUnits == true) return (x / 6.365880489349365);
            else return (x);
        }

        public static double kNm_ppf(double vx)
        {
            if (EngUnits == true) return (vx * 68.51766);
            else return (vx);
        }

        public static double kNm2_psf(double vx)
        {
            if (EngUnits == true) return (vx / 0.04788025841116905);
            else return (vx);
        }
        public static double kNm3_pcf(double vx)
        {
            if (EngUnits == true) return (vx * 6.365880489349365);
            else return (vx);
        }

        /// <summary>
        /// Same result as ft_in and fttoin.
        /// </summary>
        public static double ftxxin(double x)
        {
            if (EngUnits == true) return (x * 12);
            else return (x * Util.mttomm);
        }

        /// <summary>
        /// Converts in both modes but in opposite directions: English multiplies by mttoft (1 →
        /// about 3.28), SI divides by it (3.2808399 → 1).
        /// </summary>
        public static double ftxxMt(double x)
        {
            if (EngUnits == true) return (x * Util.mttoft);
            else return (x / Util.mttoft);
        }

        /// <summary>
        /// Both modes convert, in opposite directions: English divides by 0.04788025841116905
        /// (4.788 → about 100), SI multiplies by it (100 → about 4.788). pcfxxkNm3 follows the same
        /// pattern with 6.365880489349365.
        /// </summary>
        public static double psfxxkNm2(double x)
        {
            if (EngUnits == true) return (x / 0.04788025841116905);
            else return (x * 0.04788025841116905);
        }
        public static double pcfxxkNm3(double x)
        {
            if (EngUnits == true) return (x * 6.365880489349365);
            else return (x / 6.365880489349365);
        }

        /// <summary>
        /// psftokNm2 and pcftokNm3 ignore EngUnits and apply their factor in every mode:
        /// psftokNm2(100) is about 4.788.
        /// </summary>
        public static double psftokNm2(double x)
        {
            return (x * 0.04788025841116905);
        }
        public static double pcftokNm3(double x)
        {
            return (x / 6.3658805F);
        }

        /// <summary>
        /// The metric scalers from here to mm_mt ignore EngUnits: mtxxmm and mt_mm multiply by
        /// 1000, cm_mt divides by 100, mm_mt divides by 1000.
        /// </summary>
        public static double mtxxmm(double x)
        {
            return (x * Util.mttomm);
        }
        public static double mt_mm(double x)
        {
            return (x * Util.mttomm);
        }
        public static double cm_mt(double x)
        {
            return (x / Util.mttocm);
        }
        public static double mm_mt(double x)
        {
            return (x / Util.mttomm);
        }
        ///***************
        ///pixel to foot
        /// **************/
        public static double pxlxxft(double x)
        {
            // Both branches treat 72 pixels as one inch: English divides by 12 and 72 (864 → 1);
            // SI first divides by 39.37F, so 2834.64 → about 1.
            if (EngUnits == true) return x / 12 / 72;
            else return x / 39.37F / 72;
        }

        /// <summary>
        /// Converts in both modes, opposite ways: English divides by intomm (25.4 → about 1), SI
        /// multiplies (1 → about 25.4). inxxcm does the same with 0.0254F × 100, about 2.54.
        /// </summary>
        public static double inxxmm(double x)
        {
            if (EngUnits == true) return x / Util.intomm;
            else return x * Util.intomm;
        }
        public static double inxxcm(double x)
        {
            if (EngUnits == true) return x / (0.0254F * 100);
            else return x * (0.0254F * 100);
        }
        public static double inxxmt(double x)
        {
            if (EngUnits == true) return x * (0.0254F / 1);
            else return x / Util.mttomm;
        }

        public static double fttoin(double x)
        {
            if (EngUnits == true) return (x * 12);
            else return (x * Util.mttomm);
        }

        public static double pxlxxin(double x)
        {
            if (EngUnits == true) return x / 72;
            else return x * Util.intomm / 72;
        }

        /// <summary>
        /// Instance method, unlike the static helpers, so it needs a Util object; it computes in
        /// double and narrows the result to float.
        /// </summary>
        public float radians(float valx)
        {
            return ((float)(valx * Math.PI / 180.0F));
        }

        /// <summary>
        /// Converts only in SI mode, dividing by 68.52177965; ppfxxknm applies the same divisor
        /// only in English mode.
        /// </summary>
        public static double ppf_knm(double x)
        {

            if (EngUnits == true) return x;
            else return (x / 68.52177965);
            
        }
        public static double ppfxxknm(double x)
        {
            if (EngUnits == true) return (x / 68.52177965);
            else return x;

        }
        /// <summary>
        /// pcf_kNm3 divides by 6.3658805F only in SI mode and kNm3xpcf divides by it only in
        /// English mode; both take and return float.
        /// </summary>
        public static float pcf_kNm3(float vx)
        {
            if (EngUnits == true) return (vx);
            else return (vx / 6.3658805F);
        }

        public static float kNm3xpcf(float vx)
        {
            if (EngUnits == true) return (vx/6.3658805F);
            else return (vx);
        }
        /// ///****************************
        /// /linear regression
        /// **************************///
        public static void LinearRegress(PointF[] linexy, float cnt, ref double b0, ref double b1)
        {
            // Fits y = b0 + b1·x by least squares over the leading points of linexy: for (0,1),
            // (1,3), (2,5) the means are 1 and 3, the cross sum is 4 and the square sum 2, so b1 =
            // 2 and b0 = 1. cnt must not exceed linexy.Length or indexing throws; cnt is a float
            // compared with an int counter, so 2.5 visits three points but divides the sums by
            // 2.5.
            double x;
            double xMean;
            double yMean;
            double y;
            double sumX;
            double sumY;
            int ptr;

            sumX = 0;
            sumY = 0;
            for (ptr = 0; ptr < cnt; ptr++)
            {
                sumX = sumX + linexy[ptr].X;
                sumY = sumY + linexy[ptr].Y;
            }
            xMean = sumX / cnt;
            yMean = sumY / cnt;

            x = 0;
            y = 0.0f;

            // Accumulates the centred cross products in x and the centred squares of X in y; y is
            // the slope's denominator.
            for (ptr = 0; ptr < cnt;ptr++ )
            {
                x = x + (linexy[ptr].X - xMean) * (linexy[ptr].Y - yMean);
                y = y + (linexy[ptr].X - xMean) * (linexy[ptr].X - xMean);
            }

            // Both coefficients are rounded to float precision before being stored. If every X is
            // equal, x and y are both 0 and b1 becomes NaN rather than throwing, and b0 follows; a
            // cnt of 0 gives NaN means.
            b1 = (Single)Convert.ToSingle(x / y);
            b0 = (Single)Convert.ToSingle(yMean - b1 * xMean);
        }

        /// <summary>
        /// The float overload multiplies in float and only then widens, so large inputs lose
        /// precision compared with the double overload.
        /// </summary>
        public static double Square(float vx) 
        {
            return (vx * vx);
        }

        public static double Square(double vx)
        {
            return (vx * vx);
        }

        public static string GetFileName(string szPath)
        {
            string sFilename = string.Empty;
            string sNewFile = string.Empty;
            // Walks back from the last character to the nearest backslash, collecting characters
            // in reverse, then the second loop reverses them: "C:\data\wall.ini" gives "wall.ini".
            // Without a backslash the whole string is returned, a trailing backslash gives "", and
            // '/' is not treated as a separator.
            int x = szPath.Length - 1;
            while (x >= 0 && szPath[x] != '\\')
            {
                sNewFile = sNewFile + szPath[x];
                x--;
            }
            int len = sNewFile.Length;

            while (len != 0)
            {
                len--;
                sFilename = sFilename + sNewFile[len];
            }
            sNewFile = null;
            return sFilename;
        }

        public static Ini.IniFile OpenMainIni()
        {
            
            // Matches SoftwareVendor exactly, case included, to pick an ini file name under
            // defaultPath; any unmatched value, including null or one differing only in case,
            // falls to the default, which opens the same file name as one of the listed cases.
            switch (Analysis.GlobalVar.SoftwareVendor )
            {
                case "LorvaVik":
                    return new Ini.IniFile(Analysis.GlobalVar.defaultPath + @"\Ultrablock.ini");
                case "ZaldeLor":
                    return new Ini.IniFile(Analysis.GlobalVar.defaultPath + @"\GravityStone.ini");
                case "ReCon":
                    return new Ini.IniFile(Analysis.GlobalVar.defaultPath + @"\ReConWall.ini");
                case "VALNEVIK":
                    return new Ini.IniFile(Analysis.GlobalVar.defaultPath + @"\CDPWall.ini");
                case "AlroNia":
                    return new Ini.IniFile(Analysis.GlobalVar.defaultPath + @"\REAWall.ini");
                case "CornerStone":
                    return new Ini.IniFile(Analysis.GlobalVar.defaultPath + @"\CornerStone.ini");
                case "Garridor":
                    return new Ini.IniFile(Analysis.GlobalVar.defaultPath + @"\GEOWALL.ini");
                case "NORRITEC":
                    return new Ini.IniFile(Analysis.GlobalVar.defaultPath + @"\ENVIROLOK.ini");
                case "RenbeDex":
                    return new Ini.IniFile(Analysis.GlobalVar.defaultPath + @"\VERTIBLOCK.ini");
                case "Norvitro":
                    return new Ini.IniFile(Analysis.GlobalVar.defaultPath + @"\OLDCASTLE.ini");
                case "GarneRix":
                    return new Ini.IniFile(Analysis.GlobalVar.defaultPath + @"\BigBlock.ini");
                default:
                    {
                        return new Ini.IniFile(Analysis.GlobalVar.defaultPath + @"\REAWall.ini");
                    }
            }
            
        }

        public static PointF FindCentroid(PointF A, PointF B, PointF C, double angA, double angB, double angC)
        {
            // x is A.X plus a third of the two offsets from A, i.e. the mean of the three X
            // values; y is C.Y plus a third of (B.Y − C.Y), which equals the mean of the three Y
            // values only when A.Y equals C.Y. Example: A(0,0), B(3,6), C(6,0) gives (3,2).
            double Bx = B.X - A.X;
            double Cx = C.X - A.X;
            double Cy;
            Cy = (B.Y - C.Y);
            return (new PointF((float)(A.X + (Bx + Cx) / 3), (float)(C.Y + (Cy / 3) + 0)));
        }

        public static void highlightRange(DataGridView dR, Point p1, Point p2, Color colr)
        {
            int startRow;
            int startCoumn;

            // Every cell is first reset to white so only the new range stays highlighted.
            foreach (DataGridViewRow r in dR.Rows)
            {
                foreach (DataGridViewCell c in r.Cells)
                {
                    c.Style.BackColor = Color.White;
                }
            }
            
            // Colours the inclusive rectangle of columns p1.X to p2.X and rows p1.Y to p2.Y, so p1
            // must be the top-left corner; if p1 lies past p2 on either axis no cell is coloured,
            // and indices outside the grid throw.
            for (startRow = p1.Y; startRow <= p2.Y; startRow++)
            {
                for (startCoumn = p1.X; startCoumn <= p2.X;startCoumn++)
                {
                    dR.Rows[startRow].Cells[startCoumn].Style.BackColor = colr;
                }
            }
        }

        public static bool validate(char Key)
        {
            Byte key;
            // Byte.TryParse on the single character succeeds only for the digits 0 to 9, which
            // return false.
            bool isDigit = Byte.TryParse(Key.ToString(), out key);
            bool kh = true;
            if (isDigit == true)
            {
                kh = false;
            }
            else if (isDigit == false)
            {
                // Other characters return false only for codes 8 (backspace), 44 (comma), 45
                // (hyphen-minus) and 46 (period); everything else returns true.
                switch (Convert.ToInt32(Key))
                {
                    case 8:
                        kh = false;
                        break;
                    case 44:
                        kh = false;
                        break;
                    case 46:
                        kh = false;
                        break;
                    case 45:
                        kh = false;
                        break;
                    default:
                        kh = true;
                        break;
                }
            }
            return kh;
        }

        /// <summary>
        /// Measures strMeasureString wrapped to nWidth pixels on a Graphics created from hwnd,
        /// disposed by the using block, and truncates the height, so 15.7 becomes 15.
        /// </summary>
        public int GetStringHeight(string strMeasureString, Font stringFont, int nWidth, IntPtr hwnd)
        {
            Graphics g;
            using (g = Graphics.FromHwnd(hwnd))
            {
                SizeF stringSize = g.MeasureString(strMeasureString, stringFont, nWidth);
                
                return  (int)(stringSize.Height);
            }
        }

        /// <summary>
        /// Returns where a line rising at angle rho from x = LenFoot meets the ground surface; at
        /// LenFoot the line lies vheight below SlopeToe.Y, so its height above that level at x is
        /// (x − LenFoot)·tan rho − vheight. The surface is level at SlopeToe.Y up to SlopeToe.X,
        /// then inclined at Geometry.SlopeAngle, and the branches pick which part is hit.
        /// </summary>
        public static PointF FindSlopeIntercept(Analysis.cWallStructure Structure, double vheight, double rho)
        {
            PointF point2 = new PointF(0F,0F);
            int v = Structure.WallBlocks.Count - 1;
            double tanrho = Math.Tan(rho);

            double LenH = Structure.GeoPts.SlopeToe.X - Structure.GeoPts.BottomBack.X;
            double slopeTanAlpha = Math.Tan(Structure.Geometry.SlopeAngle);

            double ty = Structure.GeoPts.SlopeOff.Y - Structure.GeoPts.SlopeToe.Y;

            double LenFoot = 0.0F;
            // LenFoot, the line's starting x, is BottomBack.X when GlobalVar.Gravity is set and
            // CalcReinEndBottom.X otherwise.
            if (Analysis.GlobalVar.Gravity)
                LenFoot = Structure.GeoPts.BottomBack.X;
            else
                LenFoot = Structure.GeoPts.CalcReinEndBottom.X;

            double retx = 0.0F;
            double rety = 0.0F;

            double tvx = vheight / tanrho;

            if (slopeTanAlpha > 0)
            {
                // Level part before the toe: with LenFoot 10, vheight 5 and rho 45°, the line
                // reaches toe level at x = 15, returned as (15, SlopeToe.Y) when SlopeToe.X ≥ 15.
                if (((vheight / tanrho) + LenFoot) <= Structure.GeoPts.SlopeToe.X)//x is in the bottom back part
                {
                    tvx = vheight / tanrho;
                    retx = (Single)(tvx + LenFoot);
                    rety = Structure.GeoPts.SlopeToe.Y;
                }
                else
                {
                    // Rising by ty + vheight reaches the SlopeOff height; if that x lies at or
                    // beyond SlopeOff.X the hit is on the upper part, returned at SlopeOff.Y.
                    if (((ty + vheight) / tanrho + LenFoot) >= Structure.GeoPts.SlopeOff.X)
                    {
                        tvx = ((ty + vheight) / tanrho);
                        retx = (Single)(tvx + LenFoot);
                        rety = (Structure.GeoPts.SlopeOff.Y);
                    }
                    else
                    {
                        // Otherwise solves line = incline; both branches reduce to retx = LenFoot
                        // + (vheight + (LenFoot − SlopeToe.X)·tanα)/(tan rho − tanα). LenFoot 10,
                        // vheight 5, tan rho 1, SlopeToe (12, 0), tanα 0.5 gives retx 18 and rety
                        // 3, on both lines. Equal tan rho and tanα divide by zero.
                        if (Structure.GeoPts.SlopeToe.X <= LenFoot)
                            retx = (Single)((vheight + (LenFoot - Structure.GeoPts.SlopeToe.X) * slopeTanAlpha) / (tanrho - slopeTanAlpha) + LenFoot);
                        else
                            retx = (Single)((vheight - (Structure.GeoPts.SlopeToe.X - LenFoot) * slopeTanAlpha) / (tanrho - slopeTanAlpha) + LenFoot);

                        if (retx <= Structure.GeoPts.SlopeToe.X)
                            rety = (Single)(Structure.GeoPts.SlopeToe.Y);
                        else
                            rety = (Single)((retx - Structure.GeoPts.SlopeToe.X) * slopeTanAlpha + Structure.GeoPts.SlopeToe.Y);
                    }
                }
            }
            else if (slopeTanAlpha < 0)
            {
                if (((vheight / tanrho) + LenFoot) <= Structure.GeoPts.SlopeToe.X)//x is in the bottom back part
                {
                    tvx = vheight / tanrho;
                    retx = (Single)(tvx + LenFoot);
                    rety = Structure.GeoPts.SlopeToe.Y;
                }
                else
                {
                    if (((ty + vheight) / tanrho + LenFoot) >= Structure.GeoPts.SlopeOff.X)
                    {
                        tvx = ((ty + vheight) / tanrho);
                        retx = (Single)(tvx + LenFoot);
                        // With a falling slope the upper-part hit takes y as SlopeOff.Y minus
                        // (retx − SlopeOff.X)·tanα instead of SlopeOff.Y itself.
                        rety = (Convert.ToSingle(Structure.GeoPts.SlopeOff.Y - (retx - Structure.GeoPts.SlopeOff.X) * slopeTanAlpha));
                    }
                    else
                    {

                        if (Structure.GeoPts.SlopeToe.X <= LenFoot)
                            retx = (Single)((vheight + (LenFoot - Structure.GeoPts.SlopeToe.X) * slopeTanAlpha) / (tanrho - slopeTanAlpha) + LenFoot);
                        else
                            retx = (Single)((vheight - (Structure.GeoPts.SlopeToe.X - LenFoot) * slopeTanAlpha) / (tanrho - slopeTanAlpha) + LenFoot);

                        if (retx <= Structure.GeoPts.SlopeToe.X)
                            rety = (Single)(Structure.GeoPts.SlopeToe.Y);
                        else
                            rety = (Single)((retx - Structure.GeoPts.SlopeToe.X) * slopeTanAlpha + Structure.GeoPts.SlopeToe.Y);
                    }
                }
            }
            else
            {
                // Level ground: the hit is always at SlopeToe.Y and x = LenFoot + vheight / tan
                // rho; a rho of 0 makes every branch divide by zero, giving infinity or NaN.
                tvx = vheight / tanrho;
                retx = (Single)(tvx + LenFoot);
                rety = Structure.GeoPts.SlopeToe.Y;
            }
            return (new PointF((Single)retx, (Single)rety));
        }


        /// <summary>
        /// Same intersection as FindSlopeIntercept, branch for branch; the only difference is that
        /// in Gravity mode the start x adds Geometry.graveldata.Offset to BottomBack.X, so branch
        /// edits in one method need matching edits in the other.
        /// </summary>
        public static PointF FindGravelSlopeIntercept(Analysis.cWallStructure Structure, double vheight, double rho)
        {
            PointF point2 = new PointF(0F,0F);
            int v = Structure.WallBlocks.Count - 1;
            double tanrho = Math.Tan(rho);
            double LenH = Structure.GeoPts.SlopeToe.X - Structure.GeoPts.BottomBack.X;
            double slopeTanAlpha = Math.Tan(Structure.Geometry.SlopeAngle);
            double ty = Structure.GeoPts.SlopeOff.Y - Structure.GeoPts.SlopeToe.Y;

            double LenFoot = 0.0F;
            if (Analysis.GlobalVar.Gravity)
                LenFoot = Structure.GeoPts.BottomBack.X + Structure.Geometry.graveldata.Offset;
            else
                LenFoot = Structure.GeoPts.CalcReinEndBottom.X;

            
            double retx = 0.0F;
            double rety = 0.0F;

            double tvx = vheight / tanrho;

            if (slopeTanAlpha > 0)
            {
                if (((vheight / tanrho) + LenFoot) <= Structure.GeoPts.SlopeToe.X)//x is in the bottom back part
                {
                    tvx = vheight / tanrho;
                    retx = (Single)(tvx + LenFoot);
                    rety = Structure.GeoPts.SlopeToe.Y;
                }
                else
                {
                    if (((ty + vheight) / tanrho + LenFoot) >= Structure.GeoPts.SlopeOff.X)
                    {
                        tvx = ((ty + vheight) / tanrho);
                        retx = (Single)(tvx + LenFoot);
                        rety = (Structure.GeoPts.SlopeOff.Y);
                    }
                    else
                    {
                        if (Structure.GeoPts.SlopeToe.X <= LenFoot)
                            retx = (Single)((vheight + (LenFoot - Structure.GeoPts.SlopeToe.X) * slopeTanAlpha) / (tanrho - slopeTanAlpha) + LenFoot);
                        else
                            retx = (Single)((vheight - (Structure.GeoPts.SlopeToe.X - LenFoot) * slopeTanAlpha) / (tanrho - slopeTanAlpha) + LenFoot);

                        if (retx <= Structure.GeoPts.SlopeToe.X)
                            rety = (Single)(Structure.GeoPts.SlopeToe.Y);
                        else
                            rety = (Single)((retx - Structure.GeoPts.SlopeToe.X) * slopeTanAlpha + Structure.GeoPts.SlopeToe.Y);
                    }
                }
            }
            else if (slopeTanAlpha < 0)
            {
                if (((vheight / tanrho) + LenFoot) <= Structure.GeoPts.SlopeToe.X)//x is in the bottom back part
                {
                    tvx = vheight / tanrho;
                    retx = (Single)(tvx + LenFoot);
                    rety = Structure.GeoPts.SlopeToe.Y;
                }
                else
                {
                    if (((ty + vheight) / tanrho + LenFoot) >= Structure.GeoPts.SlopeOff.X)
                    {
                        tvx = ((ty + vheight) / tanrho);
                        retx = (Single)(tvx + LenFoot);
                        rety = (Convert.ToSingle(Structure.GeoPts.SlopeOff.Y - (retx - Structure.GeoPts.SlopeOff.X) * slopeTanAlpha));
                    }
                    else
                    {
                        if (Structure.GeoPts.SlopeToe.X <= LenFoot)
                            retx = (Single)((vheight + (LenFoot - Structure.GeoPts.SlopeToe.X) * slopeTanAlpha) / (tanrho - slopeTanAlpha) + LenFoot);
                        else
                            retx = (Single)((vheight - (Structure.GeoPts.SlopeToe.X - LenFoot) * slopeTanAlpha) / (tanrho - slopeTanAlpha) + LenFoot);

                        if (retx <= Structure.GeoPts.SlopeToe.X)
                            rety = (Single)(Structure.GeoPts.SlopeToe.Y);
                        else
                            rety = (Single)((retx - Structure.GeoPts.SlopeToe.X) * slopeTanAlpha + Structure.GeoPts.SlopeToe.Y);
                    }
                }
            }
            else
            {
                tvx = vheight / tanrho;
                retx = (Single)(tvx + LenFoot);
                rety = Structure.GeoPts.SlopeToe.Y;
            }
            return (new PointF((Single)retx, (Single)rety));
        }

        public static double Interpolate(string tXY, double value, double x0, double x1, double y0, double y1)
        {
            // tXY starting with "X" or "x" solves the line through (x0, y0) and (x1, y1) for x
            // given y = value; any other first letter solves for y given x = value. With (0,0) and
            // (10,100): "Y", 5 → 50 and "X", 50 → 5. An empty tXY makes Substring throw, and y0 =
            // y1 or x0 = x1 divides by zero.
            if (tXY.Substring(0, 1).ToUpper() == "X")
            {
                return ((x1 - x0) * (value - y0) / (y1 - y0) + x0);

            }
            else
            {
                return ((value - x0) * (y1 - y0) / (x1 - x0) + y0);
            }
        }

        /// <summary>
        /// Applies ft_in only when the drawing units are Inches in English mode or Millimeter in SI
        /// mode, otherwise returns value unchanged: 2 → 24 with Inches, 2 → 2000 with Millimeter, 2
        /// → 2 with Feet or Meter.
        /// </summary>
        public static double ConvertUnits_ftxxin(double value)
        {
            if (EngUnits == true)
            {
                if (Analysis.GlobalVar.Preferences.DrawingUnitsUS == Analysis.TDrawingUnitsUS.Inches)
                    return (Util.ft_in(value));
                else return value;
            }
            else
            {
                if (Analysis.GlobalVar.Preferences.DrawingUnitsSI == Analysis.TDrawingUnitsSI.Millimeter)
                    return (Util.ft_in(value));
                else return value;
            }
        }

        /// <summary>
        /// Inverse of ConvertUnits_ftxxin under the same condition, using in_ft: 24 → 2 with
        /// Inches, 2000 → 2 with Millimeter.
        /// </summary>
        public static double ConvertUnits_inxxft(double value)
        {
            if (EngUnits == true)
            {
                if (Analysis.GlobalVar.Preferences.DrawingUnitsUS == Analysis.TDrawingUnitsUS.Inches)
                    return (Util.in_ft(value));
                else return value;
            }
            else
            {
                if (Analysis.GlobalVar.Preferences.DrawingUnitsSI == Analysis.TDrawingUnitsSI.Millimeter)
                    return (Util.in_ft(value));
                else return value;
            }
        }

        /// <summary>
        /// Opposite condition: leaves value alone for Inches or Millimeter and applies in_ft for
        /// Feet or Meter, so 24 → 2 with Feet.
        /// </summary>
        public static double ConvertUnits_in_ft(double value)
        {
            if (EngUnits == true)
            {
                if (Analysis.GlobalVar.Preferences.DrawingUnitsUS == Analysis.TDrawingUnitsUS.Inches)
                    return (value);
                else return Util.in_ft(value);
            }
            else
            {
                if (Analysis.GlobalVar.Preferences.DrawingUnitsSI == Analysis.TDrawingUnitsSI.Millimeter)
                    return (value);
                else return Util.in_ft(value);
            }
        }
    }
}

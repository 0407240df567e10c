/*
 * Gives each Util unit conversion an extension form, so a value converts where it is written, as
 * in value.kNm(). Every wrapper only forwards its argument to the Util method of the same name.
 * Only mt and mt_ft also take a float.
 */
namespace MyUtilities
{
    /// <summary>
    /// Extension forms of the Util unit conversions, as the record classes call them.
    /// </summary>
    public static class UnitExtensions
    {
        public static double mt(this double x) { return Util.mt(x); }
        public static double mt(this float x) { return Util.mt(x); }
        public static double mt_ft(this double x) { return Util.mt_ft(x); }
        public static double mt_ft(this float x) { return Util.mt_ft(x); }
        public static double mt3(this double x) { return Util.mt3(x); }
        public static double mt3_ft3(this double x) { return Util.mt3_ft3(x); }
        public static double kNm(this double x) { return Util.kNm(x); }
        public static double kNm2(this double x) { return Util.kNm2(x); }
        public static double kNm3(this double x) { return Util.kNm3(x); }
        /// <summary>
        /// cShearRec reads its stored intercept back through kNm_ppf and stores through kNm.
        /// </summary>
        public static double kNm_ppf(this double x) { return Util.kNm_ppf(x); }
        public static double kNm2_psf(this double x) { return Util.kNm2_psf(x); }
        public static double kNm3_pcf(this double x) { return Util.kNm3_pcf(x); }
    }
}

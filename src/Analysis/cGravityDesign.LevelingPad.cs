/*
 * Runs the gravity wall pipeline of geometry, earth forces, weights, force components, centres of
 * mass, lever arms, moments and sums at one of two heights. The order is fixed, and both methods
 * always return false.
 */
namespace Analysis
{
    public partial class cGravityDesign : cWallDesign
    {
        public virtual bool CalEccentricityAtLevelingPad()
        {
            CalcGeometry(-_structure.Geometry.LPThickness);
            CalcEarthForces();
            CalcWeights();

            // This seismic step runs only here, and only when seismic is on; SetEarthPressures
            // skips it.
            if (_Section.TheWall.Seismic.SeismicOn) _structure.ExternalEP.CalcSeismicPa();

            CalcVerticals();
            CalcHorizontals();
            CalcCenterOfMassBlock();
            CalcCenterOfMassSoil();
            CalcCenterOfMassBlockSoil();
            CalcLengths();
            CalcMoments();
            SumForces();
            SumMoments();

            return false;
        }
        public virtual bool SetEarthPressures(double vht)
        {
            // The height passed is the wall height minus vht, so with Ht 3.0 and vht 1.0 the
            // geometry is computed at 2.0.
            CalcGeometry(_structure.Geometry.Ht - vht);
            CalcEarthForces();
            CalcWeights();
            CalcVerticals();
            CalcHorizontals();
            CalcCenterOfMassBlock();
            CalcCenterOfMassSoil();
            CalcCenterOfMassBlockSoil();
            CalcLengths();
            CalcMoments();
            SumForces();
            SumMoments();

            return false;
        }

    }
}

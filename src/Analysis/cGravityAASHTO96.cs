namespace Analysis
{
    /// <summary>
    /// Gravity wall design by AASHTO 2002 (Standard Specifications, allowable stress): the
    /// cGravityDesign checks, and the base of the LRFD gravity designs.
    /// </summary>
    public class cGravityAASHTO96 : cGravityDesign
    {
        public cGravityAASHTO96(cSection vsection) : base(vsection)
        {
            //AASHTO 2002
            _Section.DesignMethod = TDesignMethod.AASHTO_2002;
        }
    }
}

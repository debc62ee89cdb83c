namespace CydaZo
{
    /// <summary>
    /// Gravity wall design for AASHTO 2002 (TDesignMethod.AASHTO_2002), and the base of the AASHTO
    /// LRFD gravity designs. It takes the masonry-association design and its seismic setup, whose
    /// coefficients already branch on the AASHTO methods.
    /// </summary>
    public class GravityAASHTO96 : GravityNCMA97
    {
        public GravityAASHTO96(Section section)
            : base(section)
        {
            section.DesignMethod = TDesignMethod.AASHTO_2002;
        }
    }
}

/*
 * Holds process-wide mutable static coefficients; KPa is recomputed on every read by passing 101
 * through Util.kNm2_psf.
 */
namespace CydaZo
{
    public class Coef
    {
        public static double KA = 1;
        public static double KAlpha = 0.25;
        public static double KBeta = 0.25;
        public static double KEta = 0.55;
        public static double KKappa = 0.14;
        public static double KPa { get { return  Util.kNm2_psf(101); } }
        public Coef()
        {
        }
    }
}

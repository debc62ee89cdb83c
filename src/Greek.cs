/*
 * Holds Greek letters as int Unicode code points, running from lowercase alpha to omega, plus two
 * uppercase forms; casting any of them to char gives the letter.
 */
namespace CydaZo
{
    public class Greek
    {
        public const int Alpha = 0x3b1;
        public const int Beta = 0x3b2;
        public const int Gamma = 0x3b3;
        public const int Delta = 0x3b4;
        public const int Epsilon = 0x3b5;
        public const int Zeta = 0x3b6;
        public const int Eta = 0x3b7;
        public const int Theta = 0x3b8;
        public const int Iota = 0x3b9;
        public const int Kappa = 0x3ba;
        public const int Lambda = 0x3bb;
        public const int Mu = 0x3bc;
        public const int Nu = 0x3bd;
        public const int Xi = 0x3be;
        public const int Omicron = 0x3bf;
        public const int Pi = 0x3c0;
        public const int Rho = 0x3c1;
        /// <summary>
        /// Two above Rho because U+03C2, final sigma, is skipped.
        /// </summary>
        public const int Sigma = 0x3c3;
        public const int Tau = 0x3c4;
        public const int Upsilon = 0x3c5;
        public const int Phi = 0x3c6;
        /// <summary>
        /// Uppercase Phi, 0x20 below lowercase Phi at 0x3c6.
        /// </summary>
        public const int CPhi = 0x3a6;
        public const int Chi = 0x3c7;
        public const int Psi = 0x3c8;
        /// <summary>
        /// Uppercase Psi, likewise 0x20 below 0x3c8.
        /// </summary>
        public const int CPsi = 0x3a8;
        public const int Omega = 0x3C9;
    }
}

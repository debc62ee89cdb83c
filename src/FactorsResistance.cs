/*
 * Holds the resistance factors for one named load case, with one value each for strength, extreme
 * and service.
 */
namespace CydaZo
{
    public class FactorsResistance
    {
        public string LoadCase { get; set; }

        public float ResStrength { get; set; }

        public float ResExtreme { get; set; }

        public float ResService { get; set; }

        public FactorsResistance()
        { }

        public FactorsResistance(string label, float strI, float ext, float service)
        {
            LoadCase = label;
            ResStrength = strI;
            ResExtreme = ext;
            ResService = service;
        }

        /// <summary>
        /// Sets only the strength factor, so ResExtreme and ResService stay at 0.
        /// </summary>
        public FactorsResistance(string label, float strI)
        {
            LoadCase = label;
            ResStrength = strI;
        }
    }
}

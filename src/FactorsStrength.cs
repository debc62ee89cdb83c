/*
 * Holds one load case's label and five load factors as display text rather than numbers.
 */
namespace CydaZo
{
    public class FactorsStrength
    {
        public string LoadCase { get; set; }
        public string StrMax { get; set; }  
        public string StrMin { get; set; }
        public string ExtremeMax { get; set; }
        public string ExtremeMin { get; set; }
        public string Service { get; set; }

        public FactorsStrength()
        {
        }

        /// <summary>
        /// Each float is formatted with "F2" using the current culture, e.g. 1.5f becomes "1.50";
        /// the parameterless constructor leaves all six strings null.
        /// </summary>
        public FactorsStrength(string label, float strMax, float strMin, float extMax, float extMin, float service)
        {
            LoadCase = label;
            StrMax = strMax.ToString("F2");
            StrMin = strMin.ToString("F2");
            ExtremeMax = extMax.ToString("F2");
            ExtremeMin = extMin.ToString("F2");
            Service = service.ToString("F2");
        }
    }
}

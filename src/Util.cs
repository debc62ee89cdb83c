using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;

namespace CydaZo
{
    /// <summary>
    /// Static helpers for unit conversion, angle math, regression and slope intercepts. Most
    /// conversions branch on the shared EngUnits flag, so one call can mean different units
    /// depending on the current setting.
    /// </summary>
    public class Util
    {
        /// <summary>
        /// True selects US units (ft, in, psf, pcf) and false selects SI. Every EngUnits-dependent
        /// helper and unit label reads this one static flag.
        /// </summary>
        public static bool    EngUnits { get; set; } = true;
        // Unit Conversion Constants
        public const double ft3tomt3 = 0.02831657935721365; // cu. feet to cu. meter
        public const double pcftoknm3 = 0.1570874638527647; // conversion pounds per cu. ft to kN per
        public const double intomt = 0.0254; // inch to meter conversion
        public const double intomm = 25.4; // 1in = 25.4 mm
        public const double in2tomm2 = 645.16; // 1in2 = 645.16mm2
        public const double psitoMPa = 0.006894744825494008; // 1 psi to MPa
        public const double psitoGPa = 6.894744825494009e-06; // 1 psi to GPa
        public const double psitopsf = 144; // 1 psi to psf
        public const double mttoft = 3.280839895; // 1 m to ft
        public const double mttoin = 39.370078740000004; // 1 m to in
        public const double fttomm = 304.79999999999995; // 1ft to mm
        public const double fttocm = 30.48; // 1 ft to cm
        public const double fttomt = 0.3048; // 1 ft to m
        public const double intoft = 0.08333333333333333; //= 1in to ft
        public const double mttomm = 1000.0F; // 1m to mm
        public const double mttocm = 100F; //1 m to cm
        public const double mmtoin = 0.03937007874015748; // 1mm to in
        public const double mmtomt = 0.001; // 1mm to m
        public const double mmtocm = 0.1; // 1mm to cm
        public const double intopxl= 96.0F; // 1in to pixel at screen factor
        public const double mmtopxl= 3.7795275590551185; // 1mm to pixel
        public const double fttopxl= 1152.00F; // 1ft to pixel
        public const double acrestoft = 43560.00F; // 1 acre = 43560 ft2
        public const double kPa = 20.885;           // 1kPa = 20.885 lbs/ft2
        /// <summary>
        /// SI labels carry a leading space and US labels do not, so "ft" and " m" come out as
        /// different lengths when padded.
        /// </summary>
        public static string tLen => EngUnits == false ? " m" : "ft";
        public static string tLen2 => EngUnits == false ? " m2" : "ft2";
        public static string tLen3 => EngUnits == false ? " m3" : "ft3";
        public static string tLenIn => EngUnits == false ? " mm" : "in";
        public static string tLenFt => EngUnits == false ? " m" : "ft";
        public static string tlbs => EngUnits == false ? " kNf" : "lbf";
        public static string tPpf => EngUnits == false ? " kN/m" : "ppf";
        public static string tPsf => EngUnits == false ? " kN/m2" : "psf";
        public static string tPcf => EngUnits == false ? " kNcm" : "pcf";
        public static string tWt  => EngUnits == false ? " kN" : "lbf";
        public static string tMom => EngUnits == false ? " kN-m" : "ft-lbs";

        /// <summary>
        /// Converts degrees to radians, so 180 gives pi.
        /// </summary>
        public static double Radians(double x)
        {
            return x * 3.141592653589793 / 180.0;
        }

        public static double Degrees(double x)
        {
            return x * 180.0 / 3.141592653589793;
        }

        // change between inch and feet determined by userlength
        public static double inxxft(double x)   // convert in to ft or mm to m
        {
            // Inches become feet (24 gives 2.0) or millimetres become metres (1500 gives 1.5),
            // depending on EngUnits.
            if (EngUnits == true)
                return x / 12.0;
            else
                return x / mttomm;
        }

        /// <summary>
        /// Has the same body as inxxft.
        /// </summary>
        public static double in_ft(double x)   // convert in to ft or mm to m
        {
            if (EngUnits == true)
                return x / 12.0;
            else
                return x / mttomm;
        }

        public static double ft_in(double x)    // convert ft to in or mm
        {
            // The reverse of in_ft. 2 ft gives 24 in, and in SI mode 1.5 m gives 1500 mm.
            if (EngUnits == true)
                return x *12.0;
            else
                return x *  mttomm;
        }

        public static double ft_mm(double x)
        {
            // In US mode the value is returned unchanged. In SI mode dividing by 0.003280839895
            // turns feet into millimetres, so 1 ft gives about 304.8.
            if (EngUnits == true)
                return x;
            else
                return x / 0.003280839895;
        }

        public static double ft_mt (double x)
        {
            // In SI mode dividing by mttoft turns feet into metres, so 10 ft gives about 3.048 m.
            return EngUnits == true ? x : x / mttoft;
        }

        public static double ft2_mt2(double x)
        {
            // 10.764 is about the number of square feet in one square metre.
            if (EngUnits == true)
                return x;
            else
                return x / 10.764;
        }

        public static double ft3_mt3(double x)
        {
            // 35.313 is about the number of cubic feet in one cubic metre.
            if (EngUnits == true)
                return x;
            else
                return x / 35.313;
        }

        public static double in_mm (double x)
        {
            if (EngUnits == true)
                return x;
            else
                return x * intomm;
        }

        public static double ft2_m2(double x)
        {
            // Unlike ft2_mt2, this divides in US mode and passes the value through in SI mode.
            if (EngUnits == true)
                return x / 10.764F;
            else
                return x;
        }

        public static double mtxft(double x)    // convert ft to m
        {
            if (EngUnits == true)
                return x / mttoft;
            else
                return x;
        }

        public static double mt_ft(double x)    // convert mt to ft
        {
            if (EngUnits == true)
                return x * mttoft;
            else
                return x;
        }

        public static double mt2_ft2(double x)
        {
            // 10.764F is a float literal widened to double, so the factor differs slightly from
            // the double 10.764.
            if (EngUnits == true)
                return x * 10.764F;
            else
                return x;
        }

        public static double mt3_ft3(double x)
        {
            // Multiplies by the square-metre factor 10.764, not by the cubic factor 35.313 that
            // ft3_mt3 uses.
            if (EngUnits == true)
                return x *  10.764f;
            else
                return x;
        }

        public static double mt (double x)
        {
            if (EngUnits == true)
                return x / mttoft;
            else
                return x;
        }

        public static double mt2(double x)     // convert ft2 to m2
        {
            // Dividing by mttoft twice turns square feet into square metres, so 10.764 ft2 gives
            // about 1.0 m2.
            if (EngUnits == true)
                return x / mttoft / mttoft ;
            else
                return x;
        }

        public static double mt3(double x)
        {
            if (EngUnits == true)
                return x / 10.764F;
            else
                return x;
        }

        public static double mt_in(double x)    // convert mt to in
        {
            if (EngUnits == true)
                return x * mttoin;
            else
                return x;
        }

        public static double psf_kNm2(double x)
        {
            // 0.04788025947 kN/m2 per psf, so 100 psf gives about 4.788 kN/m2.
            if (EngUnits == true)
                return x;
            else
                return x * 0.04788025947;
        }

        // change between psf and kN/m2 determined by length defaults
        public static double psi_kNm2(double x)
        {
            // In US mode the value is scaled by 144 (psi to psf). The SI branch uses psitoMPa
            // times 1000.
            if (EngUnits == true)
                return x * psitopsf;
            else
                return x * psitoMPa * 1000.0;
        }

        public static double psi_GPa(double x)
        {
            if (EngUnits == true)
                return x ;
            else
                return x / 145037.7;
        }

        // change between inch and mm determined by userlength
        public static double in2xm2(double x)   // convert in^2 to m^2
        {
            // 0.000645F is a float literal, so the factor only approximates 645.16e-6.
            if (EngUnits == true)
                return x * 0.000645F;
            else
                return x;
        }

        public static double m2xin2(double x)    //convert square meter to square inch
        {
            if (EngUnits == true)
                return x / 0.000645F;
            else
                return x;
        }

        public static double ft2xin2(double x)  // convert ft2 to in2 or cm2
        {
            // Uses psitopsf (144) as the ft2-to-in2 factor, so 1 ft2 gives 144 in2.
            if (EngUnits == true)
                return x * psitopsf;
            else
                return x * mttocm * mttocm;
        }

        public static double ft3xin3(double x)  // convert ft3 to in3 or mm3
        {
            // 144 times 12 gives 1728 in3 per ft3.
            if (EngUnits == true)
                return x * psitopsf * 12.0;
            else
                return x * mttomm * mttomm * mttomm;
        }

        public static double kNm(double x)
        {
            // Shares the factor 68.51766 with kNm_ppf, but ppf_knm uses 68.52177965. The two paths
            // are therefore not exact inverses.
            return EngUnits == true ? x / 68.51766 : x;
        }

        public static double kNm2(double x)
        {
            if (EngUnits == true)
                return x * 0.04788025947;
            else
                return x ;
        }

        public static double kNm3(double x)      //convert kN/m3 to pcf
        {
            // 6.365880354 is the pcf-to-kN/m3 ratio that the other density helpers also use.
            if (EngUnits == true)
                return x / 6.365880354;
            else
                return x;
        }

        public static double kNm_ppf(double vx)  //convert kips per foot to kN per meter
        {
            if (EngUnits == true)
                return vx * 68.51766;
            else
                return vx;
        }

        public static double kNm2_psf(double vx)  //convert kN per meter to kips per foot
        {
            if (EngUnits == true)
                return vx / 0.04788025947;
            else
                return vx;
        }

        public static double kNm3_pcf(double vx) //convert kN per m3 to kips per ft3
        {
            if (EngUnits == true)
                return vx * 6.365880354;
            else
                return vx;
        }

        public static double ftxxin(double x)
        {
            if (EngUnits == true)
                return x * 12.0 ;
            else
                return x * mttomm;
        }
        
        public static double ftxxMt(double x)
        {
            // Converts in both modes, in opposite directions: US multiplies by mttoft and SI
            // divides by it.
            if (EngUnits == true)
                return x * mttoft;
            else 
                return x / mttoft;
        }

        public static double psfxxkNm2(double x)
        {
            // US mode divides by the factor and SI mode multiplies by it, so the direction
            // reverses with the mode.
            if (EngUnits == true)
                return x / 0.04788025947;
            else
                return x * 0.04788025947;
        }

        public static double pcfxxkNm3(double x)
        {
            if (EngUnits == true)
                return x * 6.365880354;
            else
                return x / 6.365880354;
        }

        public static double psftokNm2(double x)
        {
            if (EngUnits == true)
                return x;
            else
                return x * 0.04788025947;
        }

        public static double pcftokNm3(double x)
        {
            if (EngUnits == true)
                return x;
            else
                return x / 6.365880354;
        }

        public static double mtxxmm(double x)
        {
            return x * mttomm;
        }

        public static double mt_mm(double x)
        {
            return x * mttomm;
        }

        public static double cm_mt(double x)
        {
            return x / mttocm;
        }

        public static double mm_mt(double x)
        {
            return x / mttomm;
        }

        public static double pxlxxft(double x)
        {
            // 72 units per inch. In US mode 864 gives 1.0 ft. The SI branch divides by 39.37 in/m.
            return EngUnits == true ? x / 12.0 / 72.0 : x / 39.37 / 72.0;
        }

        public static double inxxmm(double x)
        {
            return EngUnits == true ? x / intomm : x * intomm;
        }

        public static double inxxcm(double x)
        {
            return EngUnits == true ? x / 2.54 : x * 2.54;
        }

        public static double inxxmt(double x)
        {
            return EngUnits == true ? x * 0.0254 : x / mttomm;
        }

        public static double fttoin(double x)
        {
            return EngUnits == true ? x * 12.0 : x * mttomm;
        }

        public static double pxlxxin(double x)
        {
            // 72 units per inch, so 144 gives 2.0 in US mode.
            return EngUnits == true ? x / 72.0 : x * intomm / 72.0;
        }

        /// <summary>
        /// Instance float version of Radians. It needs a Util instance, unlike the static Radians.
        /// </summary>
        public float radians(float valx)
        {
            return (float)(valx * 3.141592653589793 / 180.0);
        }

        public static double ppf_knm(double x)
        {
            return EngUnits == true ? x : x / 68.52177965;
        }

        public static double ppfxxknm(double x)
        {
            return EngUnits == true ? x / 68.52177965 : x;
        }

        public static double pcf_kNm3(double vx)
        {
            return EngUnits == true ? vx : vx / 6.365880354;
        }

        public static double kNm3xpcf(double vx)
        {
            return EngUnits == true ? vx / 6.365880354 : vx;
        }

        /// <summary>
        /// Least-squares line through the first cnt points, giving y = b0 + b1*x. cnt must not
        /// exceed the array length. If cnt is 0 or every X is equal, the division yields NaN or
        /// infinity. Both results pass through float, so precision is single.
        /// </summary>
        public static void LinearRegress(PointF[] linexy, float cnt, ref double b0, ref double b1)
	    {
	      double sumx = 0, sumy = 0, meanx, meany, sumxy, sumxsqr;
	
	      for (int i= 0;i < cnt;i++)
	      {
	        sumx += linexy[i].X;
	        sumy += linexy[i].Y;
	      }
	
	      meanx = sumx/cnt;
	      meany = sumy/cnt;
	
	      sumxy = 0;
	      sumxsqr = 0;
	
	      for (int i= 0; i < cnt; i++)
	      {
	        sumxy   += (linexy[i].X - meanx) * (linexy[i].Y - meany);
	        sumxsqr += (linexy[i].X - meanx) * (linexy[i].X - meanx);
	      }
	
	      // Slope = sum of (dx*dy) / sum of dx squared. For (0,1),(1,3),(2,5) this is 4/2 = 2.
	      b1 = Convert.ToSingle(sumxy / sumxsqr);   // (2.13c)
	      // The intercept makes the line pass through the mean point. For the same data it is 3 -
	      // 2*1 = 1.
	      b0 = Convert.ToSingle(meany - b1 * meanx);      // (2.13b)
	    }

        /// <summary>
        /// The float is promoted to double before multiplying, so the result does not round.
        /// </summary>
        public static double Square(float vx)
        {
          return vx * vx;
        }

        public static double Square(double vx)
        {
            // The double result is cast through float, so it loses precision beyond about 7
            // digits.
            return (float)(vx * vx);
        }

        /// <summary>
        /// Returns the text after the last backslash, or the whole string if there is none. A path
        /// ending in a backslash gives "". A null path throws.
        /// </summary>
        public static string GetFileName(string szPath)
        {
            string  pv = string.Empty;

            string strHold = string.Empty;
            string  tmp    = string.Empty;

            int i = szPath.Length - 1;
            // Collects characters from the end backwards until the separator, then reverses them
            // below.
            while (i >= 0 && szPath[i] != '\\')
            {
                tmp +=szPath[i];
                i -= 1;
            }

            int len = tmp.Length;

            while (len != 0)
            {
                len -= 1;
                pv += tmp[len];
            }

            tmp = null;
            return pv;
        }

        public static IniFile OpenMainIni()
        {
            // Picks the vendor's INI file under DefaultPath. An unknown vendor falls back to
            // MiroRix.ini, the same file AlroNia uses.
            switch (GlobalVar.SoftwareVendor)
            {
                case "LorvaVik":
                    return new IniFile(GlobalVar.DefaultPath + @"\Ultrablock.ini");
                case "ZaldeLor":
                    return new IniFile(GlobalVar.DefaultPath +  @"\GravityStone.ini");
                case "ReCon":
                    return new IniFile(GlobalVar.DefaultPath + @"\ReConWallv5.ini");
                case "VALNEVIK":
                    return new IniFile(GlobalVar.DefaultPath + @"\CDPWall.ini");
                case "AlroNia":
                    return new IniFile(GlobalVar.DefaultPath + @"\BRARIVOWall.ini");
                case "CornerStone":
                    return new IniFile(GlobalVar.DefaultPath + @"\CornerStone.ini");
                case "Garridor":
                    return new IniFile(GlobalVar.DefaultPath + @"\GEOWALL.ini");
                case "NORRITEC":
                    return new IniFile(GlobalVar.DefaultPath + @"\ENVIROLOK.ini");
                case "RenbeDex":
                    return new IniFile(GlobalVar.DefaultPath + @"\VERTIBLOCK.ini");
                case "BigBlock":
                    return new IniFile(GlobalVar.DefaultPath + @"\BigBlock.ini");
                case "ObdeTra":
                    return new IniFile(GlobalVar.DefaultPath + @"\EarthWallProducts.ini");
                default:
                    return new IniFile(GlobalVar.DefaultPath + @"\BRARIVOWall.ini");
            }
        }

        public static IniFile OpenCADLayers()
        {
            return new IniFile(GlobalVar.DefaultPath + @"\CadLayers.ini");
        }

        //
        // Docster:    function FindCentroid
        // Summary:    Description of the Centroid of the Triangle
        // Algorithm:  See "http://en.wikipedia.org/wiki/Triangle_center#Cartesian_coordinates"
        //  
        public static PointF FindCentroid(PointF A, PointF B, PointF C, double angA, double angB, double angC)
        {
            PointF  ptCtr = new PointF();
            double  xx,
                    yy;

            xx = B.X - A.X;
            xx += C.X - A.X;
            // Y is measured from C and uses A and B. The average of the three Y values is C.Y
            // + ((A.Y-C.Y)+(B.Y-C.Y))/3.
            yy = B.Y - C.Y;
            yy += A.Y - C.Y;

            ptCtr.X = (float)(A.X + xx / 3);
            ptCtr.Y = (float)(C.Y + yy / 3);

            return ptCtr;
        }

        //
        // Docster:    void highlightRange
        //  highlights range of cells between p1 and p2
        public static void highlightRange(
            DataGridView dR,
            Point        p1,
            Point        p2,
            Color        colr)
        {
            // reset all back to white
            foreach (DataGridViewRow row in dR.Rows)
            {
                foreach (DataGridViewCell cell in row.Cells)
                {
                    // Clears every cell first, so only the latest range stays coloured.
                    cell.Style.BackColor = Color.White;
                }
            }

            // Inclusive range with X as column and Y as row. p1 must not exceed p2 on either axis,
            // or nothing is coloured. Indexes outside the grid throw.
            for (int j = p1.Y; j <= p2.Y; j++)
            {
                for (int i = p1.X; i <= p2.X; i++)
                {
                    dR.Rows[j].Cells[i].Style.BackColor = colr;
                }
            }
        }
        /// <summary>
        /// Returns true when the key should be rejected. Digits 0-9, backspace, comma, dot and
        /// minus are accepted.
        /// </summary>
        public static bool validate( char Key )
        {

            byte b;
            // A single-character string parses as a byte only for the digits 0 to 9.
            bool isNumber = byte.TryParse(Key.ToString(), out b);

            // Below is the ASCII code
            // use it to check if it's , or -  or . and do the processing accordingly
            bool notValid = true;

            if (isNumber)
            {
                notValid = false;
            }
            else if (!isNumber)
            {
                switch (Convert.ToInt32(Key))
                {
                    // for backspace key
                    case 8: notValid = false; break;
                    // for comma
                    case 44: notValid = false; break;

                    // for .(dot) key
                    case 46: notValid = false; break;
                    // for -(minus) key
                    case 45: notValid = false; break;

                    default:
                        notValid = true;
                        break;
                }
            }
            return notValid;
        }
        // Summary:    Measures the height of a string based on the graphics object and font
        public int GetStringHeight(string strMeasureString, System.Drawing.Font stringFont, int nWidth, IntPtr hwnd)
        {
            // Height is measured with text wrapped at nWidth pixels, using the window's Graphics.
            // The fractional height is truncated.
            using (Graphics gMeasure = Graphics.FromHwnd(hwnd)) 
            {
                SizeF fSizeF         = gMeasure.MeasureString(strMeasureString, stringFont, nWidth);
                int   nYLength       = (int)(fSizeF.Height);
                return nYLength;
            }

        }

        //funciton to find the slope intercept point  
        // mods: 780 for gravity   #642 moved to Utilis function
        public static PointF FindSlopeIntercept(WallStructure Structure, double height, double rho) 
        {
            PointF ptOut = new PointF(0.0F, 0.0F);
            // cptnum and ptOut are not read below.
            int    cptnum = Structure.WallBlocks.Count - 1;

            double C = Math.Tan(rho);
            double X = Structure.GeoPts.SlopeToe.X - Structure.GeoPts.BottomBack.X;     // length from bottom back to slope toe
            double Q = Math.Tan(Structure.Geometry.SlopeAngle);
            double L = (Structure.GeoPts.SlopeOff.Y - Structure.GeoPts.SlopeToe.Y);     // distance from slope off to slope toe
            double W = 0;
            // W is the X origin of the line: the reinforcement end for reinforced walls, or the
            // bottom-back point for gravity walls.
            if (GlobalVar.Gravity == false)
                W = Structure.GeoPts.CalcReinEndBottom.X;    //b4 560 no topcurve
            else
                W = Structure.GeoPts.BottomBack.X;           //MC_812 x=0 of Gravity should be from bottom_back

            // note rotation of L : is counterclockwise
            double x = 0;
            double y = 0;
            double z = 0;

            // #780 shift geological point for Gravity --
            // #787 fix for SlopeOffset and BottomCut relation reverse
            if (GlobalVar.Gravity == true && GlobalVar.Preferences.ForcesToBaseOfConcretePad == true)
            {
                    W = Structure.GeoPts.BottomBackLvlPd.X;
            }

            // Horizontal run to climb height at slope C. With height 4 and rho at 45 degrees, z is
            // 4.
            z = height / C;
            if (Q > 0)
            {

                // The line rises height before passing the toe, so it meets the flat ground at the
                // toe's elevation.
                if ((height / C) + W <= Structure.GeoPts.SlopeToe.X)
                {
                    z = height / C;
                    x = (float)(z + W);
                    y = (float)Structure.GeoPts.SlopeToe.Y;
                }
                else if ( ((L + height) / C) + W >= Structure.GeoPts.SlopeOff.X  )// 790 Break due to BelowBench  Structure.GeoPts.SlopeOff.X
                {
                    z = (L + height) / C;
                    x = (float)(z + W);
                    y = (float)Structure.GeoPts.SlopeOff.Y;
                }
                else
                {
                    // The line meets the slope itself: X solves C*(x-W) = height + Q*(x-toe). C
                    // equal to Q gives a division by zero.
                    if (Structure.GeoPts.SlopeToe.X <= W)
                        x = (float)(((height + (W - Structure.GeoPts.SlopeToe.X) * Q) / (C - Q)) + W);
                    else
                        x = (float)(((height - (Structure.GeoPts.SlopeToe.X - W) * Q) / (C - Q)) + W);

                    // A crossing at or before the toe is clamped to the toe elevation.
                    if (x <= Structure.GeoPts.SlopeToe.X)
                        y = (float)(Structure.GeoPts.SlopeToe.Y);
                    // Adj UP rel SlopeToe if need
                    else
                        y = (float)((x - Structure.GeoPts.SlopeToe.X) * Q + Structure.GeoPts.SlopeToe.Y);

                }
            }

            else if (Q < 0)
            {
                if ((height / C) + W <= Structure.GeoPts.SlopeToe.X)
                {
                    z = height / C;
                    x = (float)(z + W);
                    y = (float)Structure.GeoPts.SlopeToe.Y;
                }
                else if ( ((L + height) / C) + W >= Structure.GeoPts.SlopeOff.X  ) // 790 Break due to BelowBench  Structure.GeoPts.SlopeOff.X
                {
                    z = (L + height) / C;
                    x = (float)(z + W);
                    // On a downslope the Y here is offset from SlopeOff by the run past SlopeOff.X
                    // times Q.
                    y = (float)(Structure.GeoPts.SlopeOff.Y - (x - Structure.GeoPts.SlopeOff.X) * Q);
                }
                else
                {
                    if (Structure.GeoPts.SlopeToe.X <= W)
                        x = (float)(((height + (W - Structure.GeoPts.SlopeToe.X) * Q) / (C - Q)) + W);
                    else
                        x = (float)(((height - (Structure.GeoPts.SlopeToe.X - W) * Q) / (C - Q)) + W);

                    if (x <= Structure.GeoPts.SlopeToe.X)
                        y = (float)Structure.GeoPts.SlopeToe.Y;
                    // Adj UP rel SlopeToe if need
                    else
                        y = (float)((x - Structure.GeoPts.SlopeToe.X) * Q + Structure.GeoPts.SlopeToe.Y);
                }
            }
            else
            {
                x = (float)(z + W);
                y = (float)Structure.GeoPts.SlopeToe.Y;
            }
            return new System.Drawing.PointF((float)x, (float)y);
        }

        /// <summary>
        /// FindGravelSlopeIntercept
        /// </summary>
        public static PointF FindGravelSlopeIntercept(WallStructure wallStructure, double height, double rho)
        {
            PointF ptOut = new PointF(0.0F, 0.0F);

            double C = Math.Tan(rho);
            double Q = Math.Tan(wallStructure.Geometry.SlopeAngle);
            double L = (wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.SlopeToe.Y);     // distance from slope off to slope toe
            double W = 0 ;
            if (GlobalVar.Gravity == false)
                W = wallStructure.GeoPts.CalcReinEndBottom.X;    //b4 560 no topcurve
            else
                W = wallStructure.GeoPts.BottomBack.X + wallStructure.InternalSoil.CrushedStoneOffset;           //MC_812 x=0 of Gravity should be from bottom_back

            // note rotation of L : is counterclockwise
            double x = 0;
            double y = 0;
          
            // #780 shift geological point for Gravity --
            // #787 fix for SlopeOffset and BottomCut relation reverse
            if (GlobalVar.Gravity == true && GlobalVar.Preferences.ForcesToBaseOfConcretePad == true)
            {
                W = wallStructure.GeoPts.BottomBackLvlPd.X + wallStructure.InternalSoil.CrushedStoneOffset;
            }

            // Starts as the run for height. It is replaced inside the branches, or used as is when
            // the ground is flat.
            x = height / C;
            if (Q > 0)
            {
                // #680
                if ((height / C) + W <= wallStructure.GeoPts.SlopeToe.X) 
                {
                    x = height / C;
                    ptOut.X = (float)( x  + W);
                    ptOut.Y = wallStructure.GeoPts.SlopeToe.Y;
                }
                else if (((L + height) / C) + W >= wallStructure.GeoPts.SlopeOff.X)
                {
                    x = (L + height) / C;
                    ptOut.X = (float)(x + W);
                    ptOut.Y = wallStructure.GeoPts.SlopeOff.Y;
                }
                else
                {
                    if (wallStructure.GeoPts.SlopeToe.X <= W)
                        ptOut.X = (float)(((height + (W - wallStructure.GeoPts.SlopeToe.X) * Q) / (C - Q)) + W);
                    else
                        ptOut.X = (float)(((height - (wallStructure.GeoPts.SlopeToe.X - W) * Q) / (C - Q)) + W) ;

                    if (ptOut.X <= wallStructure.GeoPts.SlopeToe.X )
                        ptOut.Y = (float)wallStructure.GeoPts.SlopeToe.Y;
                    else
                        ptOut.Y = (float)((ptOut.X - wallStructure.GeoPts.SlopeToe.X) * Q + wallStructure.GeoPts.SlopeToe.Y);

                }
            }

            else if (Q < 0)
            {
                // #680
                if ((height / C) + W <= wallStructure.GeoPts.SlopeToe.X  )
                {
                    x = height / C;
                    ptOut.X = (float)(x  + W) ;
                    ptOut.Y = wallStructure.GeoPts.SlopeToe.Y;
                }
                else if (((L + height) / C) + W >= wallStructure.GeoPts.SlopeOff.X)
                {
                    x = (L + height) / C;
                    ptOut.X = (float)(x  + W);
                    ptOut.Y = (float)(wallStructure.GeoPts.SlopeOff.Y - (ptOut.X - wallStructure.GeoPts.SlopeOff.X) * Q);
                }
                else
                {
                    if (wallStructure.GeoPts.SlopeToe.X <= W)
                        ptOut.X = (float)(((height + (W - wallStructure.GeoPts.SlopeToe.X) * Q) / (C - Q)) + W);
                    else
                        ptOut.X = (float)(((height - (wallStructure.GeoPts.SlopeToe.X - W) * Q) / (C - Q)) + W);

                    if (ptOut.X <= wallStructure.GeoPts.SlopeToe.X)
                        ptOut.Y = (float)wallStructure.GeoPts.SlopeToe.Y;
                    else
                        ptOut.Y = (float)((ptOut.X - wallStructure.GeoPts.SlopeToe.X) * Q + wallStructure.GeoPts.SlopeToe.Y);
                }
            }
            else
            {
                ptOut.X = (float)(x  + W);
                ptOut.Y = wallStructure.GeoPts.SlopeToe.Y;
            }
            return new PointF((float)ptOut.X, (float)ptOut.Y);
        }

        /// <summary>
        /// Linear interpolation. A tXY starting with "X" (any case) reverses it and treats value as
        /// a Y to get X. tXY must be non-empty. Equal endpoints divide by zero.
        /// </summary>
        public static double Interpolate(string tXY, double value, double x0, double x1, double y0, double y1)
        {
            // # 732 Post processing adjustments and fixes
            // replacement for wallIni  !! Condition where X and Y values are reversed
            if ( tXY.Substring(0, 1).ToUpper() ==  "X" )
            {
                // Value 5 between y0=0 and y1=10 with x0=2 and x1=4 gives 3.
                return (x1 - x0) * (value - y0) / (y1 - y0) + x0;
            }
            else
            {
                return (value - x0) * (y1 - y0) / (x1 - x0) + y0;
            }
        }

        /// <summary>
        /// Scales feet to inches, or metres to mm, only when the drawing units are inches or
        /// millimetres. Otherwise it returns the value unchanged.
        /// </summary>
        public static double ConvertUnits_ftxxin(double value)  //Description: Converts the value(passed in in feet) to a displayed format and checks is it is being displayed in inches/mm
        {
            if (EngUnits == true)
            {
                if (GlobalVar.Preferences.DrawingUnitsUs == TDrawingUnitsUS.Inches)
                    return Util.ft_in(value);
                else
                    return value;
            }
            else
            {
                if (GlobalVar.Preferences.DrawingUnitsSi == TDrawingUnitsSI.Millimeter)
                    return Util.ft_in(value);
                else
                    return value;
            }
        }

        public static double ConvertUnits(double value)  //Description: Converts the value(passed in in feet) to a displayed format and checks is it is being displayed in inches/mm
        {
            if (EngUnits == true)
                return GlobalVar.Preferences.DrawingUnitsUs == TDrawingUnitsUS.Feet ? value : Util.ft_in(value);
            else
                return GlobalVar.Preferences.DrawingUnitsSi == TDrawingUnitsSI.Meter ? value : Util.ft_in(value);
        }

        public static double ConvertBackUnits(double value) //Description: Converts the value(passed in in inches) to a displayed format and checks is it is being displayed in feet/meters
        {
            // The inverse of ConvertUnits, dividing by 12 or 1000 when the drawing units are not
            // feet or metres.
            if (EngUnits == true)
                return GlobalVar.Preferences.DrawingUnitsUs == TDrawingUnitsUS.Feet ? value : Util.in_ft(value);
            else
                return GlobalVar.Preferences.DrawingUnitsSi == TDrawingUnitsSI.Meter ? value : Util.in_ft(value);


        }

        public static double ConvertUnits_inxxft(double value)  //Description: Converts the value(passed in in inches) to a displayed format and checks is it is being displayed in inches/mm
        {
            if (EngUnits == true)
            {
                if (GlobalVar.Preferences.DrawingUnitsUs == TDrawingUnitsUS.Inches)
                    return Util.in_ft(value);
                else
                    return value;
            }
            else
            {
                if (GlobalVar.Preferences.DrawingUnitsSi == TDrawingUnitsSI.Millimeter)
                    return Util.in_ft(value);
                else
                    return value;
            }
        }
        public static double ConvertUnits_in_ft(double value)   //Description:Converts the value(passed in in inches) to a displayed format and checks is it is being displayed in feet/meters
        {
            // The opposite test to ConvertUnits_inxxft: inches and mm pass through, and other
            // units are converted to feet or metres.
            if (EngUnits == true)
            {
                if (GlobalVar.Preferences.DrawingUnitsUs == TDrawingUnitsUS.Inches)
                    return value;
                else
                    return Util.in_ft(value);
            }
            else
            {
                if (GlobalVar.Preferences.DrawingUnitsSi == TDrawingUnitsSI.Millimeter)
                    return value;
                else
                    return Util.in_ft(value);
            }
        }
    }
}

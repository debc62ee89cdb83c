using System;
using System.Linq;
using System.Globalization;

namespace CydaZo
{
	/// <summary>
	/// Parses a float whether the text uses the current culture's decimal separator, a dot or a
	/// comma.
	/// </summary>
	public class ParserClass
	{
		/// <summary>
		/// The format fields are static, so building any instance resets them for every instance.
		/// </summary>
		private static NumberFormatInfo _ni;
		private static NumberFormatInfo _nu;

		public ParserClass()
		{
			var culture = CultureInfo.CurrentCulture;
			_ni = culture.NumberFormat;
		}

		public float CodeParser(string number)
		{
			var culture = CultureInfo.CurrentCulture;
			float valor;
			try
			{
				if (number.Contains(_ni.NumberDecimalSeparator)) //number string contains decimal separator of current culture.
					valor = float.Parse(number, _ni); //parse it using current culture
				else
				{
					//number string doesn't contain the decimal separator of current culture
					_nu = (NumberFormatInfo)culture.NumberFormat.Clone();
					// Text without a dot is parsed with a comma separator, so "1,5" reads as 1.5
					// even where the comma is a group separator.
					_nu.NumberDecimalSeparator = number.Contains(".") ? "." : ",";
					valor = float.Parse(number, _nu);
				}
			}
			catch (Exception)
			{
				//invalid input: the error goes to the caller, as no number was read
				throw;
			}
			return valor;
		}
	}
}

/*
 * Converts a tape width to its size in inches, e.g. HalfInch gives 0.5 and EightInch gives 8.
 */
using System;

namespace DYMO.Rhino.Common.Enums
{
	public static class TapeWidthExtension
	{
		public static double ToDouble(this ETapeWidth width)
		{
			double result = 0;
			switch (width)
			{
				case ETapeWidth.QuarterInch:
					result = 0.25;
					break;
				case ETapeWidth.HalfInch:
					result = 0.5;
					break;
                case ETapeWidth.ThreeQuarterInch:
                    result = 0.75;
                    break;
				case ETapeWidth.OneInch:
					result = 1;
					break;
				case ETapeWidth.TwoInch:
					result = 2;
					break;
				case ETapeWidth.FourInch:
					result = 4;
					break;
				case ETapeWidth.EightInch:
					result = 8;
					break;
				// Any value without a case, including unnamed combinations, throws
				// ArgumentException instead of returning 0.
				default:
					throw new ArgumentException();
			}

			return result;
		}
	}
}

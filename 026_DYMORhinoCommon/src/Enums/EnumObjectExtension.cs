/*
 * Tests whether two layout-type flag values share a defined enum member whose bits are all set in
 * both.
 */
using System;
using DYMO.DLS.Runtime;

namespace DYMO.Rhino.Common.Enums
{
	public static class EnumObjectExtension
	{
		public static bool ValueInCommon(this EObjectLayoutType layoutType, EObjectLayoutType other)
		{
			bool state = false;
			foreach (var item in Enum.GetValues(typeof(EObjectLayoutType)))
			{
				// For example, X|Y and Y share Y, so the result is true.
				if ((other & (EObjectLayoutType)item) == (EObjectLayoutType)item && (layoutType & (EObjectLayoutType)item) == (EObjectLayoutType)item)
				{
					state = true;
					break;
				}
			}

			return state;
		}
	}
}

/*
 * Declares a contract for reading and writing named settings, with typed getters and setters and a
 * way to list the setting names.
 */
using System.Collections.Generic;

namespace DYMO.Prism.Common.Interfaces
{
	public interface IApplicationSettings
	{
		object GetValue(string Property);
		string GetStringValue(string Property);
		bool GetBoolValue(string Property);
		long GetLongValue(string Property);
		void SetValue(string Property, object value);
		void SetStringValue(string Property, string value);
		void SetBoolValue(string Property, bool value);
		IEnumerable<string> GetListOfSettings();
		T GetValue<T>(string Property);
	}
}

/*
 * Declares a logging service with message levels, exception logging, a log file name, and calls to
 * open and close logs.
 */
using System;

namespace DYMO.Prism.Common.Interfaces
{
	public interface IDYMOLogging : DYMO.CrossPlatform.Common.Interfaces.IDYMOService
	{
		void Info(string message);
		void Warning(string message);
		void Exception(Exception ex);
		void Debug(string message);
		string LogFileName { get; }
		void CloseLogs();
		void OpenLogs();
	}
}

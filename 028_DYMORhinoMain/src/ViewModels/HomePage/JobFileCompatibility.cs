/*
 * Decides whether a job file can be used with a printer by combining three checks: the file name
 * passes job-file validation, the label type mapped from the file extension does not list the
 * printer's driver name as excluded, and the cassette ID read from the deserialized job file
 * matches a label ID among the printer's compatible consumables. The printer is either the printer
 * service's current printer or the one passed in. FileIsCompatible stores the file type before
 * evaluating IsCompatible, so every check reads the same JobFileType.
 */
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.JobFile;
using DYMO.Printer.Communication.Base.FileSystem;
using DYMO.Common;

namespace DYMO.Rhino.Main.ViewModels.HomePage
{
	public class JobFileCompatibility
	{
		#region services

		private readonly System.Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();
		private readonly System.Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();

		#endregion

		#region constructors

		public JobFileCompatibility()
		{
			// The printer service is resolved through the lazy field on this first access, so the
			// service locator is not asked for it until here.
			this.Printer = PrinterService.CurrentPrinter;
		}

		public JobFileCompatibility(IGenericPrinter<IConsumable> printer, FileType jobFileType)
		{
			this.Printer = printer;
			JobFileType = jobFileType;
		}

		#endregion

		private ILabelTypeService LabelTypeService
		{
			get
			{
				return _labelTypeService.Value;
			}
		}

		private IPrinterService PrinterService
		{
			get
			{
				return _printerService.Value;
			}
		}

		public FileType JobFileType { get; set; }

		protected IGenericPrinter<IConsumable> Printer { get; set; }

		public bool FileIsCompatible(FileType jobFileType)
		{
			JobFileType = jobFileType;
			return IsCompatible;
		}

		public bool IsCompatible
		{
			get
			{
				// The && operators short-circuit, so the file is deserialized for the cassette
				// check only after it has passed job-file validation and its label type has not
				// excluded the printer.
				return FileIsJobFile && LabelTypeIsCompatible && CassetteIsCompatible;
			}
		}

		protected bool FileIsJobFile
		{
			get
			{
				return JobFileValidation.IsValidJobFile(JobFileType.FileName);
			}
		}

		protected bool LabelTypeIsCompatible
		{
			get
			{
				bool compatible = true;

				// A label type with an empty ExcludedPrinters list leaves compatible at true, so
				// any printer passes this check.
				if (LabelTypeService.GetLabelTypeFromJobFileExtension(JobFileType.FileExtension).ExcludedPrinters.Contains(Printer.DriverName))
				{
					compatible = false;
				}

				return compatible;
			}
		}

		protected bool CassetteIsCompatible
		{
			get
			{
				bool compatible = false;

				JobFile job = XMLSerializationHelpers.Deserialize<JobFile>(JobFileType.FileName);
				
				if(this.Printer.CompatibleConsumables.FirstOrDefault(c => c.LabelID == job.Cassette) != null)
				{
					compatible = true;
				}

				return compatible;
			}
		}
	}
}

/*
 * Wraps a DYMO.Fluke Organization as a read-only bindable object whose ID and Name are read
 * straight from the wrapped instance.
 */
using DYMO.Fluke;
using DYMO.WPFCommon.MVVM;

namespace DYMO.Rhino.Main.Models
{
	public class FlukeOrganization : BasePropertyNotify
	{
		private readonly ImportDataFromFlukeModel _model;
		private readonly Organization _organization;

		internal FlukeOrganization(ImportDataFromFlukeModel model, Organization organization)
		{
			_model = model;
			_organization = organization;
		}

		public string ID
		{
			get { return _organization.ID; }
		}

		public string Name
		{
			get { return _organization.Name; }
		}
	}
}

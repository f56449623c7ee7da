/*
 * Wraps a Persona for binding and exposes its organization through a lazily created
 * FlukeOrganization wrapper.
 */
using DYMO.Fluke;
using DYMO.WPFCommon.MVVM;

namespace DYMO.Rhino.Main.Models
{
	public class FlukePersona : BasePropertyNotify
	{
		private readonly ImportDataFromFlukeModel _model;
		private FlukeOrganization _organization;
		internal readonly Persona BasePersona;

		internal FlukePersona(ImportDataFromFlukeModel model, Persona persona)
		{
			_model = model;
			BasePersona = persona;
		}

		public FlukeOrganization Organization
		{
			// The wrapper is built on first read and cached, so later reads return the same
			// instance.
			get { return _organization ?? (_organization = new FlukeOrganization(_model, BasePersona.Organization)); }
		}
	}
}

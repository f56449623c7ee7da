/*
 * Implements IStrategy with every member empty, so pushes and suspend notifications are accepted
 * and ignored.
 */
namespace DYMO.Rhino.Services.UndoService
{
	public class UndoStrategy : IStrategy
	{
		#region Properties

		public UnDoService Service { private get; set; }

		#endregion

		#region IStrategy Members

		public void Push(UndoMemento memento)
		{
		}

		public void SuspendStarted()
		{
		}

		public void SuspendCompleted(bool skipLabelChanged)
		{
		}

		#endregion
	}
}

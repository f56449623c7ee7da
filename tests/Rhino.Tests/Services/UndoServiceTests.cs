/*
 * Tests the undo stack. Pop hands back the state to restore rather than the one removed, Redo
 * returns what an undo dropped, and pushes made while the stack is suspended are discarded. States
 * are UndoMemento objects that hold a data mapping, a data table or both, tagged with their kinds.
 * QuietLogger, a logger that drops every message, is registered in the shared service locator and
 * is also used by the data-mapping tests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Data;
using DYMO.Rhino.Services.UndoService;
using DYMO.WPFCommon.DataSourceClasses;
using Xunit;

namespace Rhino.Tests.Services
{
    /// <summary>The undo stack the undo service keeps: what an undo gives back, redo, suspension.</summary>
    public class UndoMementoStackTests
    {
        public UndoMementoStackTests()
        {
            ServiceLocator.Instance.RegisterInstance<IDYMOLogging>(new QuietLogger());
        }

        /// <summary>
        /// This is internal so that other test classes can build a one-mapping collection the same
        /// way.
        /// </summary>
        internal static DataMappingListCollection Mapping(string target)
        {
            return new DataMappingListCollection { new DataMapping(target) };
        }

        private static DataAggregator Table(string column)
        {
            var table = new DataTable();
            table.Columns.Add(column);
            // The table has one named column, so a test can tell which table an undo restored by
            // the column's name.
            return new DataAggregator(table, null);
        }

        [Fact]
        public void Undo_GivesThePreviousMapping_AndRedoTheUndoneOne()
        {
            var stack = new UndoMementoStack();
            stack.Push(new UndoMemento(Mapping("A")));
            stack.Push(new UndoMemento(Mapping("B")));

            // Popping after pushing A then B returns A, the state to restore, not B.
            UndoMemento undone = stack.Pop();
            // ReDoAvailable is read after UpdateAvailability, which refreshes it after the pop.
            stack.UpdateAvailability();

            Assert.Equal("A", undone.DataMapping.Single().TargetFieldName);
            Assert.True(stack.ReDoAvailable);
            Assert.Equal("B", stack.Redo().DataMapping.Single().TargetFieldName);
        }

        [Fact]
        public void Undo_RestoresEachKindOfChangeFromTheLatestEarlierStateOfThatKind()
        {
            var stack = new UndoMementoStack();
            // The first state records both kinds, so either kind can be restored from it.
            var start = new UndoMemento(new List<EMementoType> { EMementoType.Mapping, EMementoType.Data })
            {
                DataMapping = Mapping("A"),
                DataTable = Table("first"),
            };
            stack.Push(start);
            stack.Push(new UndoMemento(Mapping("B")));
            stack.Push(new UndoMemento(Table("second")));

            // Undoing the table change finds the latest earlier state with data, which is start,
            // and returns only its table. The next pop undoes B in the same way and returns
            // start's mapping A.
            UndoMemento tableUndone = stack.Pop();
            UndoMemento mappingUndone = stack.Pop();

            Assert.Equal(new[] { EMementoType.Data }, tableUndone.MementoTypes);
            Assert.Equal("first", tableUndone.DataTable.DataTable.Columns[0].ColumnName);
            Assert.Equal(new[] { EMementoType.Mapping }, mappingUndone.MementoTypes);
            Assert.Equal("A", mappingUndone.DataMapping.Single().TargetFieldName);
        }

        [Fact]
        public void TheFirstStateCannotBeUndone_AndANewChangeDropsTheRedo()
        {
            var stack = new UndoMementoStack();
            stack.Push(new UndoMemento(Mapping("A")));
            // A single state has nothing earlier to restore.
            Assert.False(stack.UnDoAvailable);

            stack.Push(new UndoMemento(Mapping("B")));
            stack.Pop();
            stack.UpdateAvailability();
            // Pushing C after undoing B removes B from redo, and undo stays possible back to A.
            stack.Push(new UndoMemento(Mapping("C")));

            Assert.False(stack.ReDoAvailable);
            Assert.True(stack.UnDoAvailable);
        }

        [Fact]
        public void WhileSuspended_PushesAreDropped_AndTheSuspensionIsReported()
        {
            var stack = new UndoMementoStack();
            int started = 0, completed = 0;
            stack.SuspendStarted += (s, e) => started++;
            stack.SuspendCompleted += (s, e) => completed++;
            stack.Push(new UndoMemento(Mapping("A")));

            stack.IsSuspended = true;
            stack.Push(new UndoMemento(Mapping("B")));
            stack.IsSuspended = false;

            // Only A remains, because B was dropped while the stack was suspended.
            Assert.Single(stack);
            // Turning suspension on and then off raises each event once.
            Assert.Equal(1, started);
            Assert.Equal(1, completed);
        }
    }

    /// <summary>
    /// A logger that discards every call, so services that log can run in tests; its LogFileName is
    /// empty.
    /// </summary>
    internal sealed class QuietLogger : IDYMOLogging
    {
        public void Info(string message) { }
        public void Warning(string message) { }
        public void Exception(Exception ex) { }
        public void Debug(string message) { }
        public string LogFileName => string.Empty;
        public void CloseLogs() { }
        public void OpenLogs() { }
    }
}

/*
 * Checks that the data-mapping service reports changes to its current mapping collection through
 * the shared event service, and that the auto-mapping switch announces its change. Each test
 * subscribes to an event, acts, then unsubscribes in a finally block. It keeps only reports whose
 * Mappings is the collection under test, because the event service is shared through the service
 * locator. The constructor registers a silent logger in the locator before any service is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Services;
using DYMO.WPFCommon.DataSourceClasses;
using Xunit;

namespace Rhino.Tests.Services
{
    /// <summary>
    /// The data-mapping service: the mappings of the label in hand, and the change events the label, the undo
    /// stack and the data grid follow.
    /// </summary>
    public class DataMappingServiceTests
    {
        public DataMappingServiceTests()
        {
            // The locator is process-wide; each test re-registers the no-op logger so that
            // services which log find one.
            ServiceLocator.Instance.RegisterInstance<IDYMOLogging>(new QuietLogger());
        }

        /// <summary>
        /// This is resolved on each use from the locator, so every subscribe and unsubscribe
        /// reaches the same shared event service.
        /// </summary>
        private static IDYMOEventService Events => ServiceLocator.Instance.CreateTypeFromInterface<IDYMOEventService>();

        [Fact]
        public void AddingAMapping_IsReportedOnceWithTheNewMapping()
        {
            var service = new DataMappingService();
            DataMappingListCollection current = service.CurrentDataMapping;
            var reports = new List<DataMappingChanges>();
            // Filtering by reference drops reports about other collections that the shared event
            // service may carry.
            object ticket = Events.GetEvent<DataMappingChangedEvent>().Subscribe(c => { if (c.Mappings == current) reports.Add(c); });
            try
            {
                current.Add(new DataMapping("Name_1"));
            }
            finally
            {
                // Unsubscribing in finally keeps the handler from outliving the test even when Add
                // throws.
                Events.GetEvent<DataMappingChangedEvent>().Unsubscribe(ticket);
            }

            DataMappingChanges report = Assert.Single(reports);
            // The single report carries only the one added mapping.
            Assert.Equal("Name_1", Assert.Single(report.Changes.Changes).TargetFieldName);
        }

        [Fact]
        public void ReplaceDataMapping_KeepsTheCollection_ReplacesItsContent_AndReportsTheDifference()
        {
            var service = new DataMappingService();
            DataMappingListCollection current = service.CurrentDataMapping;
            current.Add(new DataMapping("Old"));
            var reports = new List<DataMappingChanges>();
            object ticket = Events.GetEvent<DataMappingChangedEvent>().Subscribe(c => { if (c.Mappings == current) reports.Add(c); });
            try
            {
                // The new collection holds two mappings, and the service copies them into its
                // existing instance rather than adopting this one.
                service.ReplaceDataMapping(new DataMappingListCollection { new DataMapping("Name_1"), new DataMapping("Name_2") }, false);
            }
            finally
            {
                Events.GetEvent<DataMappingChangedEvent>().Unsubscribe(ticket);
            }

            // Holders of the old reference still see the current mappings, because the instance is
            // kept.
            Assert.Same(current, service.CurrentDataMapping);
            Assert.Equal(new[] { "Name_1", "Name_2" }, current.Select(m => m.TargetFieldName));
            DataMappingChanges report = Assert.Single(reports);
            Assert.Contains(report.Changes.Changes, m => m.TargetFieldName == "Name_1");
        }

        [Fact]
        public void AfterTheMappingsAreSetAnew_ChangesToTheNewCollectionAreReported_AndToTheOldOneNot()
        {
            var unread = new DataMappingService();
            // A fresh service accepts a new collection before its current one has been read.
            unread.CurrentDataMapping = new DataMappingListCollection { new DataMapping("Name_1") };
            Assert.Equal("Name_1", Assert.Single(unread.CurrentDataMapping).TargetFieldName);

            var service = new DataMappingService();
            DataMappingListCollection old = service.CurrentDataMapping;
            var typed = new DataMappingListCollection { new DataMapping("Name_1") };
            // After this assignment, changes to typed must be reported; the filter below counts
            // only reports about typed.
            service.CurrentDataMapping = typed;
            var reports = new List<DataMappingChanges>();
            object ticket = Events.GetEvent<DataMappingChangedEvent>().Subscribe(c => { if (c.Mappings == typed) reports.Add(c); });
            try
            {
                // The change to the replaced collection must not add a report about typed, so the
                // single report seen is for Name_2.
                old.Add(new DataMapping("Stale"));
                typed.Add(new DataMapping("Name_2"));
            }
            finally
            {
                Events.GetEvent<DataMappingChangedEvent>().Unsubscribe(ticket);
            }

            DataMappingChanges report = Assert.Single(reports);
            Assert.Equal("Name_2", Assert.Single(report.Changes.Changes).TargetFieldName);
        }

        [Fact]
        public void TurningAutoMappingOn_AnnouncesOldAndNewValue_AndSettingItAgainDoesNothing()
        {
            var service = new DataMappingService();
            var initiated = new List<OldNewValuePair<bool>>();
            object ticket = Events.GetEvent<AutoMappingChangeInitiatedEvent>().Subscribe(p => initiated.Add(p));
            try
            {
                service.AutoMappingOn = true;
                // The second assignment repeats the value and must raise no further event.
                service.AutoMappingOn = true;
            }
            finally
            {
                Events.GetEvent<AutoMappingChangeInitiatedEvent>().Unsubscribe(ticket);
            }

            // The flag ends up stored on the current mapping collection.
            Assert.True(service.CurrentDataMapping.AutoMappingOn);
            OldNewValuePair<bool> pair = Assert.Single(initiated);
            Assert.False(pair.OldValue);
            Assert.True(pair.NewValue);
        }
    }
}

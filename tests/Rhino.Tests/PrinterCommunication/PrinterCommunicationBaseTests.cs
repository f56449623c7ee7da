/*
 * Tests three parts of the printer communication base library: loading a communication library by
 * assembly name, comparing a status item's value, and listing a directory's files. LoadLibrary
 * returns the assembly's implementation of the asked interface. A status item matches only values
 * of its own status enum. The directory tests build a new tree under the temp folder in the
 * constructor and delete it in Dispose.
 */
using System;
using System.IO;
using DYMO.Printer.Communication.Base;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Printer.Communication.Base.Events;
using DYMO.Printer.Communication.Base.FileSystem;
using DYMO.Printer.Communication.Base.Interfaces;
using Xunit;

namespace Rhino.Tests.PrinterCommunication
{
    public class PrinterCommunicationLoaderTests
    {
        [Fact]
        public void LoadLibrary_FindsTheXtlGatewayByAssemblyName()
        {
            // The assembly is found by its name, and its IRhinoCommunication type is created; the
            // full type name shows which type was picked.
            IRhinoCommunication library = PrinterCommunicationLoader.LoadLibrary<IRhinoCommunication>("XTLCommunicationLibrary");

            Assert.Equal("dymo.rcl.ManagedXTLDeviceGateway", library.GetType().FullName);
        }

        [Fact]
        public void LoadLibrary_WithoutAMatchingType_GivesNull_AndAMissingAssemblyThrows()
        {
            // The assembly loads but has no ILegacyRhinoCommunication type, so the result is null;
            // an assembly name that can't be found throws instead.
            Assert.Null(PrinterCommunicationLoader.LoadLibrary<ILegacyRhinoCommunication>("XTLCommunicationLibrary"));
            Assert.Throws<System.IO.FileNotFoundException>(() => PrinterCommunicationLoader.LoadLibrary<IRhinoCommunication>("NoSuchCommunicationLibrary"));
        }
    }

    public class PrinterStatusItemTests
    {
        [Fact]
        public void Equals_ComparesValuesOnlyWithinTheSameStatusType()
        {
            var item = new PrinterStatusItem(EPrintStatusItem.CassetteDoor, ECassetteDoorStatus.Error);

            Assert.True(item.Equals(ECassetteDoorStatus.Error));
            Assert.False(item.Equals(ECassetteDoorStatus.Open));
            // EBatteryStatus.Error has the same member name but comes from another enum, so it
            // doesn't count as equal.
            Assert.False(item.Equals(EBatteryStatus.Error)); // same name, other status
            // MatchesType compares the status type's name as a string, so an enum value of another
            // type gives false.
            Assert.True(item.MatchesType(typeof(ECassetteDoorStatus).ToString()));
            Assert.False(item.MatchesType(EBatteryStatus.Error));
        }
    }

    public class DirectoryTypeTests : IDisposable
    {
        /// <summary>
        /// The new Guid gives each test instance a folder of its own.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "DirectoryTypeTests-" + Guid.NewGuid().ToString("N"));

        public DirectoryTypeTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "sub"));
            File.WriteAllText(Path.Combine(_root, "a.PPTemplate"), "a");
            File.WriteAllText(Path.Combine(_root, "sub", "b.png"), "b");
        }

        public void Dispose() => Directory.Delete(_root, true);

        [Fact]
        public void TopLevelFiles_HoldOnlyTheDirectorysOwnFiles_SubDirectoriesOnlyWhenRecursive()
        {
            var flat = new DirectoryType(_root, false);
            var deep = new DirectoryType(_root, true);

            // Only a.PPTemplate sits directly in the root. FileExtension keeps the leading dot and
            // the case.
            FileType file = Assert.Single(flat.TopLevelFiles);
            Assert.Equal("a.PPTemplate", file.FileNameNoPath);
            Assert.Equal(".PPTemplate", file.FileExtension);
            Assert.Equal("a", file.FileNameWithoutExtension);
            Assert.Empty(flat.SubDirectories);
            // With recursion, "sub" is the single subdirectory, and b.png is its one file.
            Assert.Equal("b.png", Assert.Single(Assert.Single(deep.SubDirectories).TopLevelFiles).FileNameNoPath);
        }
    }
}

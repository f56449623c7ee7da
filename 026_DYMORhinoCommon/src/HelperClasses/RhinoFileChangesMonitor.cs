/*
 * Tracks the net pending operation on each printer file, grouped by EPrinterFileType and then by
 * filename, so repeated puts and deletes collapse into one state per file. A put on a file just
 * deleted becomes Replace, and a delete after Replace becomes Remove. A delete after Add cancels
 * the entry entirely. HasChanges reports whether any entry is left, and Clear discards them all.
 */
using System.Collections.Generic;
using System.Linq;
using DYMO.Printer.Communication.Base.Enums;

namespace DYMO.Rhino.Common.HelperClasses
{
    internal class RhinoFileChangesMonitor
    {
        #region Nested Types
        private enum OperationType
        {
            Add,
            Remove,
            Replace,
        }
        #endregion
        
        #region Member Variables
        /// <summary>
        /// The outer key is the file type; the inner dictionary maps a filename, compared with the
        /// default case-sensitive string comparer, to its net operation.
        /// </summary>
        private readonly IDictionary<EPrinterFileType, IDictionary<string, OperationType>> _changes;
        #endregion

        public RhinoFileChangesMonitor()
        {
            _changes = new Dictionary<EPrinterFileType, IDictionary<string, OperationType>>();
        }

        public void Clear()
        {
            _changes.Clear();
        }

        public void PutFile(EPrinterFileType eType, string filename)
        {
            IDictionary<string, OperationType> fileChanges;
            if (!_changes.TryGetValue(eType, out fileChanges))
            {
                fileChanges = new Dictionary<string, OperationType>();
                _changes.Add(eType, fileChanges);
            }

            OperationType prevType;
            // Add or Replace already imply the file will be present, so only a prior Remove
            // changes, turning into Replace.
            if (fileChanges.TryGetValue(filename, out prevType))
            {
                switch (prevType)
                {
                    case OperationType.Add:
                        // add after add or replace, nothing actian needed
                        break;
                    case OperationType.Remove:
                        fileChanges[filename] = OperationType.Replace;
                        break;
                    case OperationType.Replace:
                        // add after add or replace, nothing actian needed
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }
            else
            {
                fileChanges.Add(filename, OperationType.Add);
            }
        }

        public void DeleteFile(EPrinterFileType eType, string filename)
        {
            IDictionary<string, OperationType> fileChanges;
            if (!_changes.TryGetValue(eType, out fileChanges))
            {
                fileChanges = new Dictionary<string, OperationType>();
                _changes.Add(eType, fileChanges);
            }

            OperationType prevType;
            if (fileChanges.TryGetValue(filename, out prevType))
            {
                switch (prevType)
                {
                    // Deleting a file that was only added leaves no net change, so the entry is
                    // dropped, and an emptied type dictionary is removed too.
                    case OperationType.Add:
                        fileChanges.Remove(filename);
                        if (!fileChanges.Any()) _changes.Remove(eType);
                        break;
                    case OperationType.Remove:
                        // remove after remove, nothing action needed
                        break;
                    case OperationType.Replace:
                        fileChanges[filename] = OperationType.Remove;
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }
            else
            {
                fileChanges.Add(filename, OperationType.Remove);
            }
        }

        /// <summary>
        /// True when any file under any type holds an operation; for example, PutFile then
        /// DeleteFile on the same new name leaves it false.
        /// </summary>
        public bool HasChanges { get { return _changes.SelectMany(x => x.Value.Values).Any(); } }
    }
}

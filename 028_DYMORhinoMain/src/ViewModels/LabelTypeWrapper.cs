/*
 * Presents label types to the view with availability, error and mismatch state, and picks a
 * wrapper by how many label types are given. Subclasses supply the label type, availability
 * update, activation and printer check, while the base keeps the notifying state. Setting
 * IsAvailable or ErrorMessage also raises notifications for the derived HasError and IsLaunchable,
 * so bound views refresh without extra calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.Rhino.Common.Interfaces;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.ViewModels;
using DYMO.DLS.Runtime;

namespace DYMO.Rhino.Main.ViewModels
{
    /// <summary>
    /// Protected setters mean only derived wrappers change availability, error and mismatch text;
    /// IsSelected can be set from outside.
    /// </summary>
    public abstract class BaseLabelTypeWrapper : BasePropertyNotify, ILabelTypeWrapper
    {
        private bool _isAvailable;
        private string _errorMessage;
        private string _mismatchMessage;
        private bool _isSelected;

        ///<inheritdoc cref="ILabelTypeWrapper.LabelType"/>
        public abstract ILabelType LabelType { get; }

        ///<inheritdoc cref="ILabelTypeWrapper.IsAvailable"/>
        public bool IsAvailable
        {
            get { return _isAvailable; }
            protected set
            {
                _isAvailable = value;
                OnPropertyChanged("IsAvailable");
                // IsLaunchable is computed from IsAvailable, so its change must be announced here
                // too.
                OnPropertyChanged("IsLaunchable");
            }
        }

        ///<inheritdoc cref="ILabelTypeWrapper.UpdateAvailability"/>
        public abstract void UpdateAvailability();

        ///<inheritdoc cref="ILabelTypeWrapper.ActivateLabelType()"/>
        public abstract void ActivateLabelType();

        ///<inheritdoc cref="ILabelTypeWrapper.ErrorMessage"/>
        public string ErrorMessage
        {
            get { return _errorMessage; }
            protected set
            {
                _errorMessage = value;
                OnPropertyChanged("ErrorMessage");
                // HasError and IsLaunchable are both derived from ErrorMessage and have no setters
                // of their own.
                OnPropertyChanged("HasError");
                OnPropertyChanged("IsLaunchable");
            }
        }

        /// <summary>The cassette and printer that starting the label type changes to, where they differ from the current ones.</summary>
        public string MismatchMessage
        {
            get { return _mismatchMessage; }
            protected set
            {
                _mismatchMessage = value;
                OnPropertyChanged("MismatchMessage");
            }
        }

        ///<inheritdoc cref="ILabelTypeWrapper.IsPrinterCompatible"/>
        public abstract bool IsPrinterCompatible(IGenericPrinter<IConsumable> printer);

        ///<inheritdoc cref="ILabelTypeWrapper.IsSelected"/>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        ///<inheritdoc cref="ILabelTypeWrapper.HasError"/>
        public bool HasError
        {
            // An empty string counts as no error, the same as null.
            get { return !string.IsNullOrEmpty(ErrorMessage); }
        }

        ///<inheritdoc cref="ILabelTypeWrapper.IsLaunchable"/>
        public bool IsLaunchable
        {
            get { return IsAvailable && !HasError; }
        }
    }

    public static class LabelTypeWrapperFactory
    {
        /// <summary>
        /// One label type gives a LabelTypeWrapper, more than one a MultiLabelTypeWrapper, and an
        /// empty sequence returns null; a null argument throws ArgumentNullException from Count.
        /// </summary>
        public static ILabelTypeWrapper CreateLabelTypeWrapper(IEnumerable<ILabelType> labelTypes)
        {
            ILabelTypeWrapper result = null;
            if(labelTypes.Count() == 1)
            {
                result = new LabelTypeWrapper(labelTypes.First());
            }
            else if(labelTypes.Count() > 1)
            {
                result = new MultiLabelTypeWrapper(labelTypes);
            }
            return result;
        }
    }
}

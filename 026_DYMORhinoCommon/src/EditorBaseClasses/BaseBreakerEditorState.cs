/*
 * Holds an editor's breaker setup in two synchronized forms: a string property stored through the
 * base property store and a live BreakerList of descriptors, plus a per-pole length kept in TWIPS.
 * Edits flow both ways: a pole change on any hooked breaker or a collection change rewrites the
 * string, and assigning a different string rebuilds or reshapes the list. The
 * _updatingBreakerListString flag stops that rebuild from echoing back into the string. Per-item
 * PropertyChanged handlers are removed before the list is reshaped and added again afterwards,
 * which CreateBreakerList does itself.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;

using DYMO.Common;
using DYMO.Rhino.Common.Controls;
using DYMO.Rhino.Common.Misc;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.MVVM;

namespace DYMO.Rhino.Common.EditorBaseClasses
{
    public class BaseBreakerEditorState : AutoLayoutEditorState
    {
        /// <summary>
        /// True only while the constructor's handler rebuilds the list from a new string, so
        /// BreakerList_CollectionChanged does not write the half-rebuilt list back into the string.
        /// </summary>
        bool _updatingBreakerListString;
        private const string BREAKER_LENGTH = "BreakerLength";
        private const string BREAKER_LIST = "BreakerList";
        public const string BREAKER_LIST_STRING = "BreakerListString";

        private BreakerList _breakerList;

        public BaseBreakerEditorState(string editorName) : base(editorName)
        {
            // Reacts to this object's own string property, so an assignment from any source,
            // including deserialization, brings the live list in line with it.
            PropertyChanged += delegate(object sender, PropertyChangedEventArgs e)
            {
                if( e.PropertyName == BREAKER_LIST_STRING )
                {
                    string breakerListAsString = BreakerList.ToString();
                    // Skips when the list already renders to the new string, as after
                    // breaker_PropertyChanged wrote it, so list-driven changes never trigger a
                    // rebuild.
                    if( !BreakerListString.Equals(breakerListAsString) && !_updatingBreakerListString )
                    {
                        _updatingBreakerListString = true;
                        try
                        {
                            CreateBreakerList();
                        }
                        finally
                        {
                            _updatingBreakerListString = false;
                        }
                    }
                }
            };

        }

        public override void UnsubscibeFromEvents()
        {
            base.UnsubscibeFromEvents();
            RemoveBreakerListEvents();
        }

        protected override void InitializeProperties()
        {
            base.InitializeProperties();
            // params are:propertyname, defaultValue, compare function
            AddProperty(BREAKER_LENGTH, 990.0, DYMO.Common.LengthConverters.CompareTWIPS);
            // The breaker length is held in TWIPS (GetBreakerLength converts it out); the list
            // string default is what the BreakerList getter parses when no list exists yet.
            AddProperty(BREAKER_LIST_STRING, "1|1|1|1|1");
        }

        /// <summary>
        /// Replaces the list with a fresh one of the given size, hooking CollectionChanged through
        /// the setter and then per-breaker PropertyChanged.
        /// </summary>
        protected void InitDefaultBreakerList(int defaultNumber)
        {
            BreakerList breakerList = new BreakerList();
            breakerList.AdjustNumber(defaultNumber);
            BreakerList = breakerList;
            AddBreakerListEvents();
        }

        /// <summary>
        /// Builds from the given string, or from BreakerListString when none is passed. A first
        /// call creates a new list; later calls keep the same instance so bindings to it stay
        /// valid.
        /// </summary>
        protected void CreateBreakerList(string breakerstring = null)
        {
            if( _breakerList == null )
            {
                BreakerList = new BreakerList(breakerstring ?? BreakerListString);
            }
            else
            {
                RemoveBreakerListEvents();
                // The parsed copy only supplies the count and the pole numbers: AdjustNumber
                // resizes the live list, then poles are copied by index, so every live index below
                // Count has a matching parsed entry.
                var localBreaker = BreakerList.Parse(breakerstring ?? BreakerListString).ToList();
                _breakerList.AdjustNumber(localBreaker.Count);
                for( int i = 0; i < localBreaker.Count; i++ )
                {
                    BreakerList[i].NumberOfPoles = localBreaker[i].NumberOfPoles;
                }
            }

            AddBreakerListEvents();
        }

        /// <summary>
        /// Parses the current string into a separate list that has no handlers, so it can be read
        /// without touching the live list.
        /// </summary>
        public BreakerList CreateTemporaryBreakerList()
        {
            return new BreakerList(BreakerListString);
        }

        /// <summary>
        /// Keeps the string in step with additions and removals, except during a rebuild from the
        /// string.
        /// </summary>
        private void BreakerList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if( e != null && !_updatingBreakerListString )
            {
                BreakerListString = BreakerList.ToString();
            }
        }

        public void AddBreakerListEvents()
        {
            foreach( BreakerDescriptor breaker in BreakerList )
            {
                breaker.PropertyChanged += breaker_PropertyChanged;
            }
        }

        public void RemoveBreakerListEvents()
        {
            foreach( BreakerDescriptor breaker in BreakerList )
            {
                breaker.PropertyChanged -= breaker_PropertyChanged;
            }
        }

        /// <summary>
        /// Also raises the list property name, which the view model handles as a list change.
        /// </summary>
        protected void breaker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // update breaker string when something has changed
            BreakerListString = BreakerList.ToString();

            OnPropertyChanged(BREAKER_LIST);
        }

        public string BreakerListString
        {
            get
            {
                return GetValue<string>(BREAKER_LIST_STRING);
            }
            set
            {
                SetValue(BREAKER_LIST_STRING, value);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public BreakerList BreakerList
        {
            get
            {
                // The setter inside CreateBreakerList already hooks CollectionChanged; removing
                // before adding leaves exactly one subscription.
                if( _breakerList == null )
                {
                    CreateBreakerList();
                    _breakerList.CollectionChanged -= BreakerList_CollectionChanged;
                    _breakerList.CollectionChanged += BreakerList_CollectionChanged;
                }

                return _breakerList;
            }

            set
            {
                // Moves the collection handler from the old list to the new one; a null value
                // throws on the subscription line.
                if( _breakerList != null )
                {
                    _breakerList.CollectionChanged -= BreakerList_CollectionChanged;
                }
                _breakerList = value;
                _breakerList.CollectionChanged += BreakerList_CollectionChanged;
            }
        }

        public double BreakerLength
        {
            get
            {
                return GetValue<double>(BREAKER_LENGTH);
            }

            set
            {
                SetValue(BREAKER_LENGTH, value);
            }
        }

        /// <summary>
        /// For example, 990 TWIPS converts to the same length in the requested unit.
        /// </summary>
        public double GetBreakerLength(MeasureUnits unit)
        {
            return LengthConverters.FromTWIPS(BreakerLength, unit);
        }
    }
}

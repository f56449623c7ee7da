/*
 * Builds and queries the set of supplies the installed printer drivers offer. The driver-list
 * constructor reads label definitions once. For each driver it creates continuous, die cut and
 * roll consumables whose paper that driver provides, keeping the first per SKU. Sheet labels are
 * then appended, borrowing label and paper info from a matching cassette. The result is filtered
 * to T, and the query methods filter that stored list by SKU, label name, paper, driver or editor
 * label type.
 */
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace DYMO.Rhino.Common.Cassettes
{
    public class ConsumableList<T> : IConsumableList<T>, IEnumerable<T>, IEnumerable where T : IConsumable
    {
        /// <summary>
        /// The list constructor stores the caller's list itself, so later changes on either side
        /// are seen by both.
        /// </summary>
        private List<T> _list;

        public int Count
        {
            get
            {
                return _list.Count;
            }
        }

        public ConsumableList(string[] driverlist)
        {
            System.Diagnostics.Trace.TraceInformation("Begin ConsumableList initialization");
            CassetteInfoDictionary cassetteInfoDictionary = CassetteInfoDictionary.instance;
            SheetLabelInfoDictionary sheetLabelInfoDictionary = SheetLabelInfoDictionary.instance;
            
            List<IConsumable> lstConsumables = new List<IConsumable>();
            LabelInfos aLabel = new LabelInfos();

            // get DZ labels
            System.Diagnostics.Trace.TraceInformation("Loading DZ labels...");
            // These queries are deferred, so each filter runs again on every driver pass. Only
            // wire marker and custom profile platforms count as continuous, and die cut
            // definitions split into die cut and roll by platform.
            IEnumerable<ContinuousLabelInfo> continuousLabels = from ContinuousLabelInfo info in aLabel.ContinuousInfos
                                                                where info.CassettePlatform == ECassettePlatform.WireMarker || info.CassettePlatform == ECassettePlatform.CustomProfile
                                                                select info;
            IEnumerable<DieCutLabelInfo> dzDieCutLabels = from DieCutLabelInfo info in aLabel.DieCutInfos
                                                          where info.Platform == ELabelPlatform.DieCut
                                                          select info;
            IEnumerable<DieCutLabelInfo> rollLabels = from DieCutLabelInfo info in aLabel.DieCutInfos
                                                      where info.Platform == ELabelPlatform.Roll
                                                      select info;
            System.Diagnostics.Trace.TraceInformation("DZ labels loaded");

            //Enter in the loop for each driver found
            System.Diagnostics.Trace.TraceInformation("Loading consumables...");
            // Driver order matters: a SKU already added for an earlier driver is never added
            // again. So if two drivers both offer a paper, the one consumable kept carries the
            // first driver's paper info.
            foreach (string drivername in driverlist)
            {
                System.Diagnostics.Trace.TraceInformation(string.Format("Loading consumables for driver {0}...", drivername));
                // create DZ continuous labels
                System.Diagnostics.Trace.TraceInformation("Loading continuous...");
                foreach (ContinuousLabelInfo aContinuousInfo in continuousLabels)
                {
                    // A null paper means this driver lacks that paper, so the label is skipped for
                    // it.
                    IPaperInfo aPaper = VirtualPapers.Instance.ContinuousPapers[drivername, aContinuousInfo.PaperName];
                    if (aPaper != null)
                    {
                        DZConsumable sku = new DZConsumable(cassetteInfoDictionary[aContinuousInfo.Id], aContinuousInfo, aPaper);
                        // Each candidate scans the whole list, so building grows quadratically
                        // with the number of consumables.
                        if (lstConsumables.Where(s => s.SKU == sku.SKU).Count() == 0)
                        {
                            lstConsumables.Add(sku);

                        }
                    }
                }
                System.Diagnostics.Trace.TraceInformation("Continuous loaded");

                // create DZ die cut labels
                System.Diagnostics.Trace.TraceInformation("Loading die cut...");
                foreach (DieCutLabelInfo aDieCutInfo in dzDieCutLabels)
                {
                    IPaperInfo aPaper = VirtualPapers.Instance.DieCutPapers[drivername, aDieCutInfo.PaperName];
                    if (aPaper != null)
                    {
                        DZConsumable sku = new DZConsumable(cassetteInfoDictionary[aDieCutInfo.Id], aDieCutInfo, aPaper);
                        // Side-in terminal labels get their image origin at the bottom of the
                        // portrait printable area; other layouts keep their default origin.
                        if (sku.LabelLayoutType == ELabelLayoutType.TerminalSideInLabel)
                        {
                            sku.LabelImageOrigin = new Point(0, aDieCutInfo.PaperInfo.GetPrintableArea(PaperOrientation.Portrait).Bottom);
                        }
                        if (lstConsumables.Where(s => s.SKU == sku.SKU).Count() == 0)
                        {
                            lstConsumables.Add(sku);
                        }
                    }
                }

                System.Diagnostics.Trace.TraceInformation("Loading RollLabels...");
                // create rolllabels
                foreach (DieCutLabelInfo info in rollLabels)
                {
                    IPaperInfo anInfo = VirtualPapers.Instance.DieCutPapers[drivername, info.PaperName];
                    if (anInfo != null)
                    {
                        // Unlike the continuous and die cut loops, roll labels are built only when
                        // the cassette dictionary has their Id, so a roll label without an entry
                        // is skipped.
                        if (cassetteInfoDictionary.Keys.Contains(info.Id))
                        {
                            DZConsumable sku = new DZConsumable(cassetteInfoDictionary[info.Id], info, anInfo);
                            if (lstConsumables.Where(s => s.SKU == sku.SKU).Count() == 0)
                            {
                                lstConsumables.Add(sku);
                            }
                        }
                    }
                }
                
                System.Diagnostics.Trace.TraceInformation("Die cut loaded");

                System.Diagnostics.Trace.TraceInformation(string.Format("{0} consumables loaded", drivername));
            }
            
            


            // create sheetlabels
            System.Diagnostics.Trace.TraceInformation("Loading sheets...");
            // Runs once after all drivers, so a sheet label is added only if some driver produced
            // a cassette with the same LabelID. The first such cassette supplies label and paper
            // info, and sheets are not checked for duplicate SKUs.
            foreach (SheetLabelInfo sheetinfo in sheetLabelInfoDictionary.Values)
            {
                IConsumable info = lstConsumables.Where(s => s.ConsumableType == EConsumableType.Cassette && s.LabelID == sheetinfo.LabelID).FirstOrDefault();
                if (info != null)
                {
                    lstConsumables.Add(new SheetConsumable(sheetinfo, info.LabelInfo, info.InternalPaperInfo));
                }
            }
            System.Diagnostics.Trace.TraceInformation("Sheets loaded");

            // Drops consumables that are not T; for example, with T as SheetConsumable only the
            // sheet entries remain.
            _list = lstConsumables.OfType<T>().ToList();
            
            System.Diagnostics.Trace.TraceInformation("ConsumableList initialized");
        }

        public ConsumableList(List<T> list)
        {
            _list = list;
        }

        public ConsumableList()
        {
            _list = new List<T>();
        }

        public bool IsPaperSupported(string drivername, string paperName)
        {
            // True when any stored consumable's paper name equals paperName.
            return (_list.OfType<IConsumable>().Where(c => c.InternalPaperInfo.Name == paperName).Count() > 0);
        }

        public bool IsSKUCompatible(string sku)
        {
            return (_list.OfType<IConsumable>().Where(c => c.SKU == sku).Count() > 0);
        }

        public T GetCompatibleLabelByName(string labelName)
        {
            return GetCompatibleLabelByName(labelName, EConsumableType.Cassette);
        }

        public T GetCompatibleLabelByName(string labelName, EConsumableType type)
        {
            // Returns the first entry matching both label name and type, or default when none
            // does.
            return _list.OfType<T>().Where(c => c.LabelID == labelName && c.ConsumableType == type).FirstOrDefault();
        }

        public ELabelLayoutType LabelLayoutTypesSupported
        {
            get
            {
                // ORs every distinct layout in the list, and an empty list yields the zero value.
                // For example, layouts Continuous, Continuous and DieCutReduced give Continuous |
                // DieCutReduced.
                var uniqueLabelTypes = _list.OfType<IConsumable>().Select(sku => sku.LabelLayoutType).Distinct();
                ELabelLayoutType firstValue = uniqueLabelTypes.FirstOrDefault();

                ELabelLayoutType values = firstValue;
                foreach (ELabelLayoutType value in uniqueLabelTypes.Where(t => t != firstValue))
                {
                    values = (values | value);
                }

                return values;
            }
        }


        public EConsumableType ConsumableTypesSupported
        {
            get
            {
                // Uses only the first stored consumable, so a mixed list reports just that entry's
                // type.
                return _list.Select(c => c.ConsumableType).FirstOrDefault();
            }
        }

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            return (IEnumerator<T>)_list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return (IEnumerator)_list.GetEnumerator();
        }

        #endregion


        public int IndexOf(T item)
        {
            return _list.IndexOf(item);
        }

        public void AddConsumable(T consumable)
        {
            _list.Add(consumable);
        }

        /// <summary>
        /// Returns null, not an empty list, when this list is empty. Otherwise it keeps entries of
        /// type U whose paper name this driver offers, looked up among continuous or die cut papers
        /// depending on whether the label info is continuous.
        /// </summary>
        public ConsumableList<U> GetComsumableListbyDriverName<U>(string drivername) where U : IConsumable
        {

            if (_list == null || _list.Count <= 0)
            {
                return null;
            }

            ConsumableList<U> newlist = new ConsumableList<U>();

            foreach (U consumable in _list.OfType<U>())
            {
                IPaperInfo infoPaper;
                if (consumable.LabelInfo is ContinuousLabelInfo)
                {
                    infoPaper = VirtualPapers.Instance.ContinuousPapers[drivername, consumable.InternalPaperInfo.Name];
                }
                else
                {
                    infoPaper = VirtualPapers.Instance.DieCutPapers[drivername, consumable.InternalPaperInfo.Name];
                }

                // The driver lookup must return a paper with the same name, not merely any paper.
                if (infoPaper != null && consumable.InternalPaperInfo.Name == infoPaper.Name)
                {
                    newlist.AddConsumable(consumable);
                }
            }
            return newlist;
        }

        public List<U> GetLinkedComsumableListWithCurrentCassette<U>(string LabelID) where U : IConsumable
        {
            // Null entries are skipped before LabelID is read.
            return _list.Where(sku => sku != null && sku.LabelID == LabelID).OfType<U>().ToList();
        }

        public ObservableCollection<IConsumable> GetAvailableSKUsForEditor(ILabelType type, string Dirvername)
        {
            // A null type applies no layout, SKU or printer filter, keeping every entry that has
            // paper info. Otherwise the layout must be accepted, the LabelID not excluded and
            // Dirvername not among the excluded printers.
            return new ObservableCollection<IConsumable>(_list.Cast<IConsumable>().Where(sku => sku.InternalPaperInfo != null && (type == null || type.LabelLayout.HasFlag(sku.LabelLayoutType)) &&
                (type == null || !type.ExcludedSKUs.Contains(sku.LabelID)) && (type == null || !type.ExcludedPrinters.Contains(Dirvername))));
        }

        public ObservableCollection<IConsumable> GetObservableCollection()
        {
            return new ObservableCollection<IConsumable>(_list.OfType<IConsumable>());
        }

        public T GetConsumableByIndex(int indx)
        {
            return _list[indx];
        }
    }
}

/*
 * Describes a template by a Guid identity, its label template, a display label and a settable,
 * observable list of fixed object names.
 */
using System;
using System.Collections.ObjectModel;
using DYMO.DLS.Runtime;

namespace DYMO.Rhino.Common.Templates
{
    public interface ITemplate
    {
        Guid ID { get; }
        LabelTemplate LabelTemplate { get; }
        Label DisplayLabel { get; }
        ObservableCollection<string> FixedObjectNames { get; set; }
    }
}

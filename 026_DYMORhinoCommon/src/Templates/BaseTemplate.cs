/*
 * Wraps a label template and answers, for the current cassette, which label widths and die-cut
 * cassettes the template supports and which of its labels to display. Initialize must run before
 * the other members. It stores the cassette and template, creates the empty width and cassette
 * lists, and parses the template's comma-separated properties into those lists and into the fixed
 * object names. It ends with the ParseTemplate hook for subclasses. The display label and the
 * durable-only flag are computed on first read and cached. Width captions switch between inch and
 * metric text according to the measure-unit setting.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Media;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Settings;
using DYMO.WPFCommon.MVVM;
using System.Linq;

namespace DYMO.Rhino.Common.Templates
{
  public abstract class BaseTemplate : BasePropertyNotify, ITemplate
  {
      #region Fields

      /// <summary>
      /// The settings service is resolved on first use. IsMetric reads the setting on every call,
      /// so captions follow changes to the unit.
      /// </summary>
      private readonly Lazy<IApplicationSettings> _applicationSettings =
          ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();

      private IDZConsumable _currentCassette;
      private List<ELabelWidth> _supportedContinuousWidths;
      private List<ELabelWidth> _supportedDieCutWidths;
      private Label _displayLabel;
      private ObservableCollection<string> _fixedObjectNames;
      private bool? _isDurableOnly;

      #endregion
      #region Properties

      private IApplicationSettings SettingsService
      {
          get { return _applicationSettings.Value; }

      }
      
      public bool IsMetric => SettingsService.GetValue<MeasureUnits>(SettingsKeys.MEASURE_UNIT) == MeasureUnits.Metric;
      
      public Guid ID => LabelTemplate.GUID;

      public LabelTemplate LabelTemplate { get; private set; }

      /// <summary>
      /// Reads through the cassette given to Initialize; before Initialize, this and the Supports
      /// properties throw NullReferenceException.
      /// </summary>
      public ImageSource LabelImageSource => _currentCassette.LabelImageSource;
      protected List<string> SupportedDieCutCassettes { get; private set; }

      public bool ForManagementScreen { get; set; }

      /// <summary>
      /// Computed once and cached. When no label ID matches, the label with the widest shape is
      /// chosen. An empty label list leaves the value null, so it is computed again on the next
      /// read. Each label visited must be a DieCutLabel, or Cast throws InvalidCastException.
      /// </summary>
      public Label DisplayLabel
      {
          get
          {
              if (_displayLabel == null)
              {
                  // the last first is for backwards compatibility for the Continuous Durable
                  var displayLabel = LabelTemplate.Labels
                                                  .Cast<DieCutLabel>()
                                                  .FirstOrDefault(label => label.LabelInfo.Id.Contains("53.8"));
                
                  displayLabel ??= LabelTemplate.Labels.Cast<DieCutLabel>()
                                                .OrderByDescending(label => label.LabelInfo.GetLabelShapeSize().Width)
                                                .FirstOrDefault();
                
                  _displayLabel = displayLabel;
              }
              return _displayLabel;
          }
      }

      public double LabelOffset => DisplayLabel.LabelOffset;
      
      public List<Label> Labels => LabelTemplate.Labels;

      public ObservableCollection<string> FixedObjectNames
      {
          get => _fixedObjectNames;
          set
          {
              _fixedObjectNames = value;
              OnPropertyChanged(nameof(FixedObjectNames));
          }
      }
      
      /// <summary>
      /// Continuous widths come first, then die-cut ones, and a width in both lists appears twice.
      /// Reading this before Initialize throws, because the lists are still null.
      /// </summary>
      public List<ELabelWidth> AllLabelWidths
      {
          get
          {
              var result = new List<ELabelWidth>();

              result.AddRange(_supportedContinuousWidths);
              result.AddRange(_supportedDieCutWidths);

              return result;
          }
      }
      
      public bool IsDurableOnly
      {
          get
          {
              // Only a present IsDurableOnly property can make this true; a missing key gives
              // false. bool.Parse accepts true or false in any letter case and throws
              // FormatException on anything else. The result is cached after the first read.
              _isDurableOnly ??= LabelTemplate.Properties.ContainsKey("IsDurableOnly") && bool.Parse(LabelTemplate.Properties["IsDurableOnly"]);

              return _isDurableOnly.Value;
          }
      }
      
      /// <summary>
      /// Each Supports property checks either the die-cut or the continuous width list, depending
      /// on whether the current cassette is die-cut.
      /// </summary>
      public bool SupportsThreeEighths => (!_currentCassette.IsDieCut ? _supportedContinuousWidths : _supportedDieCutWidths).Contains(ELabelWidth.ThreeEighths);

      public bool SupportsOneHalf => (!_currentCassette.IsDieCut ? _supportedContinuousWidths : _supportedDieCutWidths).Contains(ELabelWidth.OneHalf);

      public bool SupportsThreeQuarters => (!_currentCassette.IsDieCut ? _supportedContinuousWidths : _supportedDieCutWidths).Contains(ELabelWidth.ThreeQuarter);

      public bool SupportsOne => (!_currentCassette.IsDieCut ? _supportedContinuousWidths : _supportedDieCutWidths).Contains(ELabelWidth.One);

      public bool SupportsOneAndAHalf => (!_currentCassette.IsDieCut ? _supportedContinuousWidths : _supportedDieCutWidths).Contains(ELabelWidth.OneAndAHalf);

      public bool SupportsTwo => (!_currentCassette.IsDieCut ? _supportedContinuousWidths : _supportedDieCutWidths).Contains(ELabelWidth.Two);
      
      /// <summary>
      /// Each caption gives inch text by default and metric text when IsMetric is set.
      /// </summary>
      public string txtThreeEighths
      {
          get
          {
              var threeEights = "3/8\"";
              if (IsMetric)
              {
                  threeEights = "9mm";
              }
              return threeEights;
          }
      }

      public string txtOneHalf
      {
          get
          {
              var OneHalf = "1/2\"";
              if (IsMetric)
              {
                  OneHalf = "12mm";
              }
              return OneHalf;
          }
      }

      public string txtThreeQuarters
      {
          get
          {
              var ThreeQuarters = "3/4\"";
              if (IsMetric)
              {
                  ThreeQuarters = "19mm";
              }
              return ThreeQuarters;
          }
      }

      public string txtOne
      {
          get
          {
              var One = "1\"";
              if (IsMetric)
              {
                  One = "24mm";
              }

              return One;
          }
      }

      public string txtOneAndAHalf
      {
          get
          {
              var Af = "1.5\"";
              if (IsMetric)
              {
                  Af = "41.1mm";
              }

              return Af;
          }
      }
      
      public string txtTwo
      {
          get
          {
              var two = "2\"";
              if (IsMetric)
              {
                  two = "53.8mm";
              }

              return two;
          }
      }

      #endregion

      #region PublicMethods

      /// <summary>
      /// Order matters: LabelTemplate must be set and the lists created before BaseParseTemplate,
      /// because width parsing reads LabelTemplate and adds to these lists.
      /// </summary>
      public void Initialize(LabelTemplate template, IDZConsumable currentCassette)
      {
          _currentCassette = currentCassette;

          LabelTemplate = template;

          _supportedContinuousWidths = new List<ELabelWidth>();
          _supportedDieCutWidths = new List<ELabelWidth>();
          SupportedDieCutCassettes = new List<string>();

          BaseParseTemplate(template);
      }

      /// <summary>
      /// Die-cut cassettes are matched by label ID against the cassette list, and continuous ones
      /// by tape width against the continuous widths; die-cut widths are not consulted here.
      /// </summary>
      public bool IsCompatibleWithCurrentCassette()
      {
          if (_currentCassette.IsDieCut)
          {
              return SupportedDieCutCassettes.Contains(_currentCassette.LabelID);
          }

          return _supportedContinuousWidths.Contains(_currentCassette.LabelWidth);
      }
      #endregion

      #region Protected Methods

      

      /// <summary>
      /// Hook run last in Initialize, after the base lists and fixed names are filled, so overrides
      /// can read them.
      /// </summary>
      protected virtual void ParseTemplate(LabelTemplate labelTemplate)
      {

      }

      #endregion
      #region Private Methods

      private void BaseParseTemplate(LabelTemplate template)
      {
          UpdateLabelWidths();

          string supportedDieCutCassettes;
          // Empty entries, such as one left by a trailing comma, are skipped: "A,B," adds A and B.
          // Names are kept as written, spaces included.
          if (template.Properties.TryGetValue("SupportedDieCutCassettes", out supportedDieCutCassettes))
          {
              var splits = supportedDieCutCassettes.Split(',');
              foreach (var split in splits)
              {
                  if (!string.IsNullOrEmpty(split))
                  {
                      SupportedDieCutCassettes.Add(split);
                  }
              }
          }

          FixedObjectNames = new ObservableCollection<string>();

          // First throws InvalidOperationException when the template has no labels; only the first
          // label's shapes are used.
          var template2 = template.Labels.First();

          var shapeObjects = template2.LabelObjects.OfType<ShapeObject>();
          
          foreach (var shapeObject in shapeObjects)
          {
              // Every shape object on that label is treated as fixed, by name.
              FixedObjectNames.Add(shapeObject.Name);
          }

        
          string fixedObjectNames;
          // Names from the property are added after the shape names without filtering, so empty
          // entries and duplicates are kept.
          if (template.Properties.TryGetValue("FixedObjectNames", out fixedObjectNames))
          {
              var splits = fixedObjectNames.Split(',');
              foreach (var split in splits)
              {
                  FixedObjectNames.Add(split);
              }
          }
         
          ParseTemplate(template);
      }
      
      /// <summary>
      /// Enum.Parse is case-sensitive, throws ArgumentException on a name that is not in
      /// ELabelWidth, and also accepts numeric strings. For example, "OneHalf,Two" adds OneHalf and
      /// then Two.
      /// </summary>
      private void UpdateLabelWidths()
      {
          var supportedContinuousWidths = LabelTemplate.GetProperty("SupportedContinuousWidths");
          if (!string.IsNullOrEmpty(supportedContinuousWidths))
          {
              var splits = supportedContinuousWidths.Split(',');
              foreach (var split in splits)
              {
                  if (!string.IsNullOrEmpty(split))
                  {
                      _supportedContinuousWidths.Add((ELabelWidth)Enum.Parse(typeof(ELabelWidth), split));
                  }
              }
          }

          var supportedDieCutWidths = LabelTemplate.GetProperty("SupportedDieCutWidths");
          if (!string.IsNullOrEmpty(supportedDieCutWidths))
          {
              var splits = supportedDieCutWidths.Split(',');
              foreach (var split in splits)
              {
                  if (!string.IsNullOrEmpty(split))
                  {
                      _supportedDieCutWidths.Add((ELabelWidth)Enum.Parse(typeof(ELabelWidth), split));
                  }
              }
          }
      }

      #endregion
  }
}

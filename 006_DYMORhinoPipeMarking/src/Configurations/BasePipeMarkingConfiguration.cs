/*
 * Gives every pipe marking configuration its default behaviour, plus the shared helpers that
 * derived classes build on. Derived classes supply Type and ImageSource, and Name is looked up
 * from Type. The virtual members default to a single landscape label with text, no minimum length,
 * no layout change and no recommendations, so a subclass overrides only what differs. The
 * protected helpers turn a label width into a display string, load arrow bitmaps from the
 * assembly's pack resources, create default styled text and copy a supply's colors onto an image.
 */
using DYMO.Common;
using DYMO.Rhino.Common;
using DYMO.DLS.Runtime;
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace DYMO.Rhino.PipeMarking.Configurations
{
    public abstract class BasePipeMarkingConfiguration : IPipeMarkingConfiguration
    {
        public abstract string ImageSource { get; }
        public abstract EPipeConfiguration Type { get; }

        /// <summary>
        /// Computed from Type on every read, so it always follows the localized description of the
        /// current enum value.
        /// </summary>
        public string Name
        {
            get
            {
                return Tools.GetLocalizedDescription(Type);
            }
        }

        public virtual PaperOrientation PaperOrientation
        {
            get
            {
                return PaperOrientation.Landscape;
            }
        }

        public virtual bool IsMultiLabel
        {
            get
            {
                return false;
            }
        }

        public virtual bool HasText
        {
            get
            {
                return true;
            }
        }

        public virtual bool RequiresUpdateOnDiameter
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// By default returns a one-element list holding the same label instance that was passed
        /// in.
        /// </summary>
        public virtual List<Label> AllLabelsInOrder(Label label)
        {
            return new List<Label>() { label };
        }

        /// <summary>
        /// Empty by default, so a configuration that does not override it leaves the label exactly
        /// as it is.
        /// </summary>
        public virtual void UpdateLabel(ContinuousLabel label, TextObject textObj, EFlowDirection flowDirection, double pipeDiameter, IConsumable currentSku)
        {
        }

        public virtual string GetRecommendedTapeSize(double pipeDiameter, ELabelWidth labelWidth, MeasureUnits units)
        {
            return null;
        }

        public virtual string GetRecommendedFontSize(double pipeDiameter, ELabelWidth labelWidth, MeasureUnits units, double fontSize)
        {
            return null;
        }

        /// <summary>
        /// Only the Inches unit gets inch fractions, and every other unit falls through to the
        /// metric strings. For example, ThreeQuarter gives "3/4" in inches and "19" otherwise. A
        /// width missing from both switches returns an empty string, which then appears blank in
        /// the recommendation text.
        /// </summary>
        protected string ELabelWidthToSizeString(ELabelWidth labelWidth, MeasureUnits units)
        {
            string labelString = string.Empty;

            if (units == MeasureUnits.Inches)
            {
                switch (labelWidth)
                {
                    case ELabelWidth.W6:
                        labelString = "1/4"; 
                        break;
                    case ELabelWidth.ThreeEighths:
                        labelString = "3/8"; 
                        break;
                    case ELabelWidth.OneHalf:
                        labelString = "1/2"; 
                        break;
                    case ELabelWidth.ThreeQuarter:
                        labelString = "3/4"; 
                        break;
                    case ELabelWidth.One:
                        labelString = "1"; 
                        break;
                    case ELabelWidth.W41:
                        labelString = "1 1/2"; 
                        break;
                    case ELabelWidth.W53:
                        labelString = "2"; 
                        break;
                }
            }
            else
            {
                switch (labelWidth)
                {
                    case ELabelWidth.W6:
                        labelString = "6";
                        break;
                    case ELabelWidth.ThreeEighths:
                        labelString = "9";
                        break;
                    case ELabelWidth.OneHalf:
                        labelString = "12";
                        break;
                    case ELabelWidth.ThreeQuarter:
                        labelString = "19";
                        break;
                    case ELabelWidth.One:
                        labelString = "24";
                        break;
                    case ELabelWidth.W41:
                        labelString = "41.1";
                        break;
                    case ELabelWidth.W53:
                        labelString = "53.8";
                        break;
                }
            }

            return labelString;
        }

        protected StyledText GetStyledText(string text)
        {
            // The result is always size 12, regular, black, in the label font; only the text
            // varies between calls.
            TextStyle style = new TextStyle(new FontInfo(RhinoFonts.LabelFontName, 12, FontInfo.Style.Regular), System.Windows.Media.Colors.Black);
            StyledText styledText = new StyledText(text, style);

            return styledText;
        }

        /// <summary>
        /// Both orientation branches choose the same file names. The default case covers W53 and
        /// any width not listed.
        /// </summary>
        protected virtual BitmapSource GetArrow(PaperOrientation orientation, ELabelWidth labelWidth)
        {
            string sourceName = string.Empty;
            if (orientation == PaperOrientation.Landscape)
            {
                switch (labelWidth)
                {
                    case ELabelWidth.W6:
                        sourceName = "Arrow6mm.png";
                        break;
                    case ELabelWidth.ThreeEighths:
                        sourceName = "Arrow9mm.png";
                        break;
                    case ELabelWidth.OneHalf:
                        sourceName = "Arrow12mm.png";
                        break;
                    case ELabelWidth.ThreeQuarter:
                        sourceName = "Arrow19mm.png";
                        break;
                    case ELabelWidth.One:
                        sourceName = "Arrow24mm.png";
                        break;
                    case ELabelWidth.W41:
                        sourceName = "Arrow41mm.png";
                        break;
                    default:
                        sourceName = "Arrow53mm.png";
                        break;
                }
            }
            else
            {
                switch (labelWidth)
                {
                    case ELabelWidth.W6:
                        sourceName = "Arrow6mm.png";
                        break;
                    case ELabelWidth.ThreeEighths:
                        sourceName = "Arrow9mm.png";
                        break;
                    case ELabelWidth.OneHalf:
                        sourceName = "Arrow12mm.png";
                        break;
                    case ELabelWidth.ThreeQuarter:
                        sourceName = "Arrow19mm.png";
                        break;
                    case ELabelWidth.One:
                        sourceName = "Arrow24mm.png";
                        break;
                    case ELabelWidth.W41:
                        sourceName = "Arrow41mm.png";
                        break;
                    default:
                        sourceName = "Arrow53mm.png";
                        break;
                }
            }

            // UriSource has to be set between BeginInit and EndInit; EndInit commits the settings
            // and begins loading from the pack URI.
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = new Uri(string.Format("pack://application:,,,/DYMO.Rhino.PipeMarking;component/Resources/Images/Arrows/{0}", sourceName));
            bitmap.EndInit();

            return bitmap;
        }

        /// <summary>
        /// Uses the same width-to-file mapping as GetArrow, but with outline images and no choice
        /// by orientation.
        /// </summary>
        protected BitmapSource GetOutlineArrow(ELabelWidth labelWidth)
        {
            string sourceName = string.Empty;
            switch (labelWidth)
            {
                case ELabelWidth.W6:
                    sourceName = "ArrowOutline6mm.png";
                    break;
                case ELabelWidth.ThreeEighths:
                    sourceName = "ArrowOutline9mm.png";
                    break;
                case ELabelWidth.OneHalf:
                    sourceName = "ArrowOutline12mm.png";
                    break;
                case ELabelWidth.ThreeQuarter:
                    sourceName = "ArrowOutline19mm.png";
                    break;
                case ELabelWidth.One:
                    sourceName = "ArrowOutline24mm.png";
                    break;
                case ELabelWidth.W41:
                    sourceName = "ArrowOutline41mm.png";
                    break;
                default:
                    sourceName = "ArrowOutline53mm.png";
                    break;
            }

            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = new Uri(string.Format("pack://application:,,,/DYMO.Rhino.PipeMarking;component/Resources/Images/Arrows/{0}", sourceName));
            bitmap.EndInit();

            return bitmap;
        }

        /// <summary>
        /// Zero means no minimum length. Both the ANSI and the additional rule classes override
        /// this with diameter bands.
        /// </summary>
        public virtual double GetMinLength(ELabelWidth labelWidth, double pipeDiameter)
        {
            return 0;
        }

        /// <summary>
        /// The image takes its foreground from the supply's foreground color and its border from
        /// the supply's background color.
        /// </summary>
        protected void SetImageColors(ImageObject imgObj, IDZConsumable currentSku)
        {
            imgObj.ForegroundColor = currentSku.Colors.ForegroundColor;
            imgObj.BorderColor = currentSku.Colors.BackgroundColor;
        }
    }
}

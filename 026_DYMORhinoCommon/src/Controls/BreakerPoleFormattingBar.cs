/*
 * WPF control with no logic of its own that exposes bindable properties for a breaker pole
 * formatting bar. Its look and behaviour come from its template and the commands bound to it. The
 * seven dependency properties carry the orientation (horizontal by default), the selected breaker,
 * the allowed pole counts, a show-all flag and three commands. The selected breaker and the
 * show-all flag bind two-way by default, so template changes reach the bound source without
 * Mode=TwoWay.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DYMO.Rhino.Common.Controls
{
    public class BreakerPoleFormattingBar : Control
    {
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register(nameof(Orientation), typeof(Orientation), typeof(BreakerPoleFormattingBar), new FrameworkPropertyMetadata(Orientation.Horizontal));

        public static readonly DependencyProperty BreakerSelectedProperty =
            DependencyProperty.Register(nameof(BreakerSelected), typeof(BreakerDescriptor), typeof(BreakerPoleFormattingBar), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Defaults to null, so a template must cope with no list until one is bound; its doubles
        /// match the type of BreakerDescriptor.NumberOfPoles.
        /// </summary>
        public static readonly DependencyProperty ValidPoleSelectionListProperty =
            DependencyProperty.Register(nameof(ValidPoleSelectionList), typeof(List<double>), typeof(BreakerPoleFormattingBar), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ShowAllBreakersProperty =
            DependencyProperty.Register(nameof(ShowAllBreakers), typeof(bool), typeof(BreakerPoleFormattingBar), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The three commands default to null, and the control never executes them itself; only its
        /// template or callers can.
        /// </summary>
        public static readonly DependencyProperty ShowAllBreakersCommandProperty =
            DependencyProperty.Register(nameof(ShowAllBreakersCommand), typeof(ICommand), typeof(BreakerPoleFormattingBar), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty SetActiveBreakerCommandProperty =
            DependencyProperty.Register(nameof(SetActiveBreakerCommand), typeof(ICommand), typeof(BreakerPoleFormattingBar), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty SetValueToAllBreakersCommandProperty =
            DependencyProperty.Register(nameof(SetValueToAllBreakersCommand), typeof(ICommand), typeof(BreakerPoleFormattingBar), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// CLR wrapper only: bindings and XAML set the dependency property through SetValue
        /// directly, so logic added to these setters would be skipped for them.
        /// </summary>
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public BreakerDescriptor BreakerSelected
        {
            get { return (BreakerDescriptor)GetValue(BreakerSelectedProperty); }
            set { SetValue(BreakerSelectedProperty, value); }
        }

        public List<double> ValidPoleSelectionList
        {
            get { return (List<double>)GetValue(ValidPoleSelectionListProperty); }
            set { SetValue(ValidPoleSelectionListProperty, value); }
        }

        public bool ShowAllBreakers
        {
            get { return (bool)GetValue(ShowAllBreakersProperty); }
            set { SetValue(ShowAllBreakersProperty, value); }
        }

        public ICommand ShowAllBreakersCommand
        {
            get { return (ICommand)GetValue(ShowAllBreakersCommandProperty); }
            set { SetValue(ShowAllBreakersCommandProperty, value); }
        }

        public ICommand SetActiveBreakerCommand
        {
            get { return (ICommand)GetValue(SetActiveBreakerCommandProperty); }
            set { SetValue(SetActiveBreakerCommandProperty, value); }
        }

        public ICommand SetValueToAllBreakersCommand
        {
            get { return (ICommand)GetValue(SetValueToAllBreakersCommandProperty); }
            set { SetValue(SetValueToAllBreakersCommandProperty, value); }
        }
    }
}

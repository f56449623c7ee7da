using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DYMO.Common;
using System.Windows.Shapes;
using System.Windows.Media;

namespace DYMO.Rhino.Flag.Controls
{
	/// <summary>
	/// Draws a flag cable for the flag layout, centered around the cable diameter. 
	/// When the label designer switches the LabelBounds property of the FlagShapeControl, the flag
	/// cable is automatically redrawn.
	/// </summary>
	public class FlagShapeControl : Grid
	{
		public FlagShapeControl()
		{
		}

		public static readonly DependencyProperty CurrentlabelBoundsProperty =
			DependencyProperty.Register("CurrentlabelBounds", typeof(Rect), typeof(FlagShapeControl),
				new FrameworkPropertyMetadata(Rect.Empty, OnCableDiameterChanged));

		/// <summary>
		/// Defines the current label bounds
		/// and redraws the cable
		/// </summary>
		public Rect CurrentlabelBounds
		{
			get { return (Rect)GetValue(CurrentlabelBoundsProperty); }
			set { SetValue(CurrentlabelBoundsProperty, value); }
		}


		public static readonly DependencyProperty LabelColorsProperty =
			DependencyProperty.Register("LabelColors", typeof(LabelColors), typeof(FlagShapeControl),
				new FrameworkPropertyMetadata(null, OnCableDiameterChanged));

		/// <summary>
		/// Sets label foreground and background colors
		/// and redraws the cable
		/// </summary>
		public LabelColors LabelColors
		{
			get { return GetValue(LabelColorsProperty) as LabelColors; }
			set { SetValue(LabelColorsProperty, value); }
		}



		public static readonly DependencyProperty CurrentPrinterLeaderProperty =
			DependencyProperty.Register("CurrentPrinterLeader", typeof(double), typeof(FlagShapeControl),
				new FrameworkPropertyMetadata((double)0, OnCableDiameterChanged));

		/// <summary>
		/// Defines the current label printer leader
		/// and redraws the cable
		/// </summary>
		public double CurrentPrinterLeader
		{
			get { return (double)GetValue(CurrentPrinterLeaderProperty); }
			set { SetValue(CurrentPrinterLeaderProperty, value); }
		}



		public static readonly DependencyProperty CableDiameterProperty =
			DependencyProperty.Register("CableDiameter", typeof(double), typeof(FlagShapeControl),
				new FrameworkPropertyMetadata((double)0, OnCableDiameterChanged));

		/// <summary>
		/// Defines the grommet/cable diameter in the center of the label. This is a height property also.
		/// </summary>
		public double CableDiameter
		{
			get { return (double)GetValue(CableDiameterProperty); }
			set { SetValue(CableDiameterProperty, value); }
		}

		//----------------------------------------------------------------------------------------------------------

		/// <summary>
		/// Reacts to changes in cable diameter with new parameters and redraws the cable.
		/// </summary>
		private static void OnCableDiameterChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			FlagShapeControl fsc = obj as FlagShapeControl;
			if (fsc.LabelColors != null && fsc.CurrentlabelBounds != Rect.Empty && fsc.CableDiameter != 0)
			{
				fsc.DrawCylinder();
			}
		}

		/// <summary>
		/// Draws a flag cable for the flag layout, centered around the cable diameter.
		/// This function is called automatically when the label designer switches the LabelBounds 
		/// property or the CableDiameter property.  
		/// </summary>
		private void DrawCylinder()
		{
			Children.Clear();

			double height = CableDiameter;
			double radius = height;


			// drawing a vertical cylinder in wpf is tricky
			// as we have to use arc segments joined by a line,
			// so we calculate coordinates for the (x,y)
			// and (x1,y1) points from the top of the label

			Rect bounds = CurrentlabelBounds;
			double legth = bounds.Height + Math.Abs(CurrentlabelBounds.Y) * 2;

			Point x = new Point(0, 0);
			Point y = new Point(radius, 0);
			Point x1 = new Point(x.X, y.Y + legth);
			Point y1 = new Point(y.X, y.Y + legth);

			// now draw the little Pillow
			Path pillow = new Path();
			PathFigure pathfig = new PathFigure();
			pathfig.StartPoint = x;

			ArcSegment arc1 = new ArcSegment(
				y,
				new Size(radius, height),
				0,
				false,
				SweepDirection.Counterclockwise,
				true);

			LineSegment line = new LineSegment(y1, false);

			pathfig = new PathFigure();
			pathfig.Segments.Add(arc1);
			pathfig.Segments.Add(line);

			ArcSegment arc2 = new ArcSegment(
				x1,
				new Size(radius, height),
				0,
				false,
				SweepDirection.Clockwise,
				false);

			pathfig.Segments.Add(arc2);
			PathGeometry myPathGeometry = new PathGeometry();
			myPathGeometry.Figures.Add(pathfig);

			pillow.Fill = getBackGround(LabelColors.BackgroundColor);
			pillow.Data = myPathGeometry;

			Children.Add(pillow);

			// now to carefully align this with the rest of the label
			this.Margin = new Thickness(-radius - CurrentPrinterLeader, 0, 0, -height);
		}

		private LinearGradientBrush getBackGround(Color bgcolor)
		{
			LinearGradientBrush greyBackgroundGradient = new LinearGradientBrush();
			greyBackgroundGradient.StartPoint = new Point(0, 1);
			greyBackgroundGradient.EndPoint = new Point(1, 1);

			GradientStop linerPropertyGradientStop1 = new GradientStop();
			linerPropertyGradientStop1.Color = Tools.BlendWithColor(Colors.Black, bgcolor, 10);
			linerPropertyGradientStop1.Offset = 0.0;
			greyBackgroundGradient.GradientStops.Add(linerPropertyGradientStop1);

			GradientStop linerPropertyGradientStop2 = new GradientStop();
			linerPropertyGradientStop2.Color = Tools.BlendWithColor(Colors.Black, bgcolor, 0);
			linerPropertyGradientStop2.Offset = 0.7;
			greyBackgroundGradient.GradientStops.Add(linerPropertyGradientStop2);

			GradientStop linerPropertyGradientStop3 = new GradientStop();
			linerPropertyGradientStop3.Color = Tools.BlendWithColor(Colors.Black, bgcolor, 10);
			linerPropertyGradientStop3.Offset = 1.0;
			greyBackgroundGradient.GradientStops.Add(linerPropertyGradientStop3);

			return greyBackgroundGradient;
		}
	}
}

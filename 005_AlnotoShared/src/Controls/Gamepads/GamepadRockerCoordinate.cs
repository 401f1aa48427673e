/*
 * Draws a joystick's area into a single DrawingVisual: the outer outline, the dead zone ring, a
 * centre cross, the pull-to-centre disc and the corrected stick position joined to the centre by a
 * line. Positions are given in axis units, 0 to 255 on both axes by default. They are scaled to
 * pixels by the rendered size divided by the axis range, with the centre at half the maximum. Any
 * registered property change, layout pass or size change repaints the whole picture from scratch
 * through Redraw.
 */
using System.Windows;
using System.Windows.Media;
using Point = System.Windows.Point;

namespace Alnoto.Shared.Controls.Gamepads;

public class GamepadRockerCoordinate : FrameworkElement
{
    /// <summary>
    /// These are shared by every instance and frozen in the static constructor, so they carry no
    /// change tracking.
    /// </summary>
    private static readonly System.Windows.Media.Pen LinePen;
    private static readonly Brush CalibratedOuterBrush;
    private static readonly Brush CalibratedInnerBrush;
    private static readonly Brush RawOuterBrush;
    private static readonly Brush RawInnerBrush;
    private static readonly Brush DeadZoneBrush;
    private static readonly Brush NegativeDeadZoneBrush;

    /// <summary>
    /// Every registered property uses OnCoordinateChanged, so a change repaints at once. With no
    /// default given, points start at the origin and numbers at 0.
    /// </summary>
    public static readonly DependencyProperty CalibratedPointProperty = DependencyProperty.Register(
        nameof(CalibratedPoint), typeof(Point), typeof(GamepadRockerCoordinate),
        new FrameworkPropertyMetadata(OnCoordinateChanged));

    public static readonly DependencyProperty RawPointProperty = DependencyProperty.Register(nameof(RawPoint),
        typeof(Point),
        typeof(GamepadRockerCoordinate), new FrameworkPropertyMetadata(OnCoordinateChanged));

    public static readonly DependencyProperty MiddleProperty = DependencyProperty.Register(nameof(Middle),
        typeof(double), typeof(GamepadRockerCoordinate),
        new FrameworkPropertyMetadata(OnCoordinateChanged));

    public static readonly DependencyProperty EdgeProperty = DependencyProperty.Register(nameof(Edge), typeof(double),
        typeof(GamepadRockerCoordinate),
        new FrameworkPropertyMetadata(OnCoordinateChanged));

    public static readonly DependencyProperty OuterDiameterProperty = DependencyProperty.Register(
        nameof(OuterDiameter), typeof(int), typeof(GamepadRockerCoordinate),
        new FrameworkPropertyMetadata(OnCoordinateChanged));

    public static readonly DependencyProperty AdsorptionStrengthProperty = DependencyProperty.Register(
        nameof(AdsorptionStrength), typeof(int), typeof(GamepadRockerCoordinate),
        new FrameworkPropertyMetadata(OnCoordinateChanged));

    /// <summary>
    /// These are plain properties, so changing the axis range triggers no redraw on its own; the
    /// new range shows on the next property change or layout pass.
    /// </summary>
    public double HorizontalAxisMaxValue { get; set; } = 255d;
    public double HorizontalAxisMinValue { get; set; }
    public double HorizontalWidth => HorizontalAxisMaxValue - HorizontalAxisMinValue;

    /// <summary>
    /// This is pixels per axis unit. Example: a 200 px width over the default range of 255 gives
    /// about 0.784, so the centre value 127.5 lands at 100 px. Before the first layout RenderSize
    /// is empty, and every point maps to 0.
    /// </summary>
    public double HorizontalPixelRate => RenderSize.Width / HorizontalWidth;

    public double VerticalAxisMaxValue { get; set; } = 255d;
    public double VerticalAxisMinValue { get; set; }

    public double VerticalHeight => VerticalAxisMaxValue - VerticalAxisMinValue;

    public double VerticalPixelRate => RenderSize.Height / VerticalHeight;

    public Point CalibratedPoint
    {
        get => (Point)GetValue(CalibratedPointProperty);
        set => SetValue(CalibratedPointProperty, value);
    }

    public Point RawPoint
    {
        get => (Point)GetValue(RawPointProperty);
        set => SetValue(RawPointProperty, value);
    }

    public double Middle
    {
        get => (double)GetValue(MiddleProperty);
        set => SetValue(MiddleProperty, value);
    }

    public double Edge
    {
        get => (double)GetValue(EdgeProperty);
        set => SetValue(EdgeProperty, value);
    }

    public int OuterDiameter
    {
        get => (int)GetValue(OuterDiameterProperty);
        set => SetValue(OuterDiameterProperty, value);
    }

    public int AdsorptionStrength
    {
        get => (int)GetValue(AdsorptionStrengthProperty);
        set => SetValue(AdsorptionStrengthProperty, value);
    }

    protected override int VisualChildrenCount => 1;

    /// <summary>
    /// This DrawingVisual is the control's only visual child; Redraw rewrites its content instead
    /// of drawing in OnRender.
    /// </summary>
    private readonly DrawingVisual _drawingVisual = new DrawingVisual();

    static GamepadRockerCoordinate()
    {
        LinePen = new System.Windows.Media.Pen(new SolidColorBrush(Color.FromRgb(61, 68, 80)), 1d);
        CalibratedOuterBrush = new SolidColorBrush(Color.FromArgb(127, 255, 255, 255));
        CalibratedInnerBrush = new SolidColorBrush(Color.FromRgb(50, 108, 243));
        RawOuterBrush = new SolidColorBrush(Color.FromArgb(127, 255, 255, 255));
        RawInnerBrush = new SolidColorBrush(Color.FromRgb(219, 51, 64));
        DeadZoneBrush = new SolidColorBrush(Color.FromRgb(36, 42, 52));
        NegativeDeadZoneBrush = new SolidColorBrush(Color.FromArgb(96, 50, 108, 243));

        LinePen.Freeze();
        CalibratedOuterBrush.Freeze();
        CalibratedInnerBrush.Freeze();
        RawOuterBrush.Freeze();
        RawInnerBrush.Freeze();
        DeadZoneBrush.Freeze();
        NegativeDeadZoneBrush.Freeze();
    }

    public GamepadRockerCoordinate()
    {
        // AddVisualChild puts the drawing into the visual tree; without it nothing would render.
        AddVisualChild(_drawingVisual);
        AddLogicalChild(_drawingVisual);
    }

    private static void OnCoordinateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is GamepadRockerCoordinate coordinate)
        {
            coordinate.Redraw();
        }
    }

    protected override Visual GetVisualChild(int index)
    {
        return _drawingVisual;
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        Redraw();
        return base.ArrangeOverride(finalSize);
    }

    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
        // OnRenderSizeChanged runs once RenderSize holds the new size, so this repaint uses the
        // updated pixel rates.
        Redraw();
        base.OnRenderSizeChanged(sizeInfo);
    }

    private void Redraw()
    {
        // RenderOpen discards the previous drawing, and disposing the context when the method ends
        // commits the new one. The call order is the paint order: the translucent disc tints over
        // the ring and cross, and the stick position is drawn last so it stays on top.
        using var drawingContext = _drawingVisual.RenderOpen();
        DrawRockerEdge(drawingContext);
        DrawDeadZone(drawingContext, Middle, Edge);
        DrawCrossLine(drawingContext, Middle);
        DrawNegativeDeadZone(drawingContext);
        DrawCalibratedPoint(drawingContext, CalibratedPoint.X, CalibratedPoint.Y);
    }

    // 绘制摇杆背景
    private void DrawRockerEdge(DrawingContext drawingContext)
    {
        var containerOrigPoint =
            ConvertToPixel(new Point(HorizontalAxisMaxValue / 2, VerticalAxisMaxValue / 2));
        var rockerMaxPoint = ConvertToPixel(new Point(HorizontalAxisMaxValue, VerticalAxisMaxValue));

        // The rectangle runs from the top-left corner to the maximum axis value, so with the
        // default minimum of 0 it covers the full rendered size.
        var containerRect = new Rect(0, 0, rockerMaxPoint.X, rockerMaxPoint.Y);

        // The corner radius shrinks as OuterDiameter grows. With a 200 px box the centre is at 100
        // px, so OuterDiameter 0 gives radius 100 (a full ellipse), 30 gives 70, and 100 gives
        // square corners. Dividing by 100f keeps the fraction from being cut to 0 by integer
        // division.
        var radiusX = containerOrigPoint.X - containerOrigPoint.X * (OuterDiameter / 100f);
        var radiusY = containerOrigPoint.Y - containerOrigPoint.Y * (OuterDiameter / 100f);

        drawingContext.DrawRoundedRectangle(null, LinePen, containerRect, radiusX, radiusY);
    }

    private void DrawNegativeDeadZone(DrawingContext drawingContext)
    {
        if (AdsorptionStrength <= 0)
        {
            return;
        }

        var point = new Point(HorizontalAxisMaxValue / 2, VerticalAxisMaxValue / 2);
        var center = ConvertToPixel(point);

        // The radius is half the vertical range in pixels times the strength percentage, and the
        // vertical rate serves both radii so the disc stays round. Example: 200 px high with
        // strength 50 gives a 50 px radius.
        var radius =
            VerticalAxisMaxValue / 2 * VerticalPixelRate * (AdsorptionStrength / 100f);

        drawingContext.DrawEllipse(NegativeDeadZoneBrush, null, center, radius, radius);
    }

    // 绘制死区
    private void DrawDeadZone(DrawingContext drawingContext, double middle, double edge)
    {
        var center = ConvertToPixel(new Point(HorizontalAxisMaxValue / 2, VerticalAxisMaxValue / 2));

        // Edge and Middle are percentages of half the vertical range. Example: 200 px high, Middle
        // 10 and Edge 90 give an inner radius of 10 px and an outer one of 90 px.
        var maxRadius = edge / 100 * (VerticalAxisMaxValue / 2) * VerticalPixelRate;
        var minRadius =
            middle / 100 * (VerticalAxisMaxValue / 2) * VerticalPixelRate;

        // 绘制环形死区区域
        var outerGeometry = new EllipseGeometry(center, maxRadius, maxRadius);
        var innerGeometry = new EllipseGeometry(center, minRadius, minRadius);

        // Exclude cuts the inner disc out of the outer one, leaving a ring. If Middle reaches or
        // passes Edge, the ring is empty and nothing is filled.
        var pathGeometry = new CombinedGeometry(GeometryCombineMode.Exclude, outerGeometry, innerGeometry);
        drawingContext.DrawGeometry(DeadZoneBrush, LinePen,
            pathGeometry);
    }

    // 绘制十字线
    private void DrawCrossLine(DrawingContext drawingContext, double middle)
    {
        // Each arm's half-length in axis units equals the inner dead zone radius, so on a square
        // control the cross reaches the inner circle. Middle 0 gives zero-length arms.
        var halfLength = middle / 100 * (VerticalAxisMaxValue / 2);
        // This pair varies X, so it draws the horizontal arm; the next pair varies Y and draws the
        // vertical one.
        var horizontalLineStart = new Point(HorizontalAxisMaxValue / 2 - halfLength,
            VerticalAxisMaxValue / 2);
        var horizontalLineEnd = new Point(HorizontalAxisMaxValue / 2 + halfLength,
            VerticalAxisMaxValue / 2);

        var verticalLineStart = new Point(HorizontalAxisMaxValue / 2,
            VerticalAxisMaxValue / 2 - halfLength);
        var verticalLineEnd =
            new Point(HorizontalAxisMaxValue / 2,
                VerticalAxisMaxValue / 2 + halfLength);

        drawingContext.DrawLine(LinePen, ConvertToPixel(horizontalLineStart),
            ConvertToPixel(horizontalLineEnd));

        drawingContext.DrawLine(LinePen, ConvertToPixel(verticalLineStart),
            ConvertToPixel(verticalLineEnd));
    }

    // 绘制实时坐标
    private void DrawRawPoint(DrawingContext drawingContext, double x, double y)
    {
        var center = ConvertToPixel(new Point(x, y));

        // The halo and dot keep fixed pixel radii of 6 and 2 whatever the control size.
        drawingContext.DrawEllipse(RawOuterBrush, null, center, 6, 6);

        drawingContext.DrawEllipse(RawInnerBrush, null, center, 2, 2);
    }

    // 绘制修正后的坐标
    private void DrawCalibratedPoint(DrawingContext drawingContext, double x, double y)
    {
        var center = ConvertToPixel(new Point(x, y));
        var origin =
            ConvertToPixel(new Point(HorizontalAxisMaxValue / 2,
                VerticalAxisMaxValue / 2));

        // The line from the centre is drawn before the markers so they cover its end at the stick
        // position.
        drawingContext.DrawLine(LinePen, origin, center);

        drawingContext.DrawEllipse(CalibratedOuterBrush, null, center, 6, 6);
        drawingContext.DrawEllipse(CalibratedInnerBrush, null, center, 2, 2);
    }

    private double ConvertX(double x)
    {
        return x * HorizontalPixelRate;
    }

    private double ConvertY(double y)
    {
        return y * VerticalPixelRate;
    }

    private Point ConvertToPixel(Point point)
    {
        return new Point(ConvertX(point.X), ConvertY(point.Y));
    }
}

/*
 * Draws a sensitivity curve over a square grid, all into a single DrawingVisual child. The curve
 * is made of straight segments that run from the origin, through two control points (four when
 * IsAdvanced is true), to the top-right corner. The control points are two-way dependency
 * properties kept in axis units, with Y pointing up and a range of 0 to 255 by default. Any change
 * to them, to IsAdvanced or to the render size rebuilds the whole drawing. A left press picks a
 * point within reach and captures the mouse, each move shifts that point by the cursor's delta
 * clamped between its neighbours, and the left release ends the drag, while helper methods convert
 * between axis units and pixels, whose origin is the top-left with Y pointing down.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

namespace Alnoto.Shared.Controls.Gamepads
{
    /// <summary>
    /// 감도 그래프 컨트롤
    /// 2개 또는 4개의 조절점을 잇는 선분으로 감도커브 시각화
    /// </summary>
    public class GamepadSensitivityGraph : FrameworkElement
    {
        #region 상수
        
        /// <summary>그리드 간격 (좌표 단위)</summary>
        private const float Step = 17;
        
        /// <summary>외곽 원 반지름</summary>
        private const float OuterDot = 6;

        /// <summary>내부 원 반지름</summary>
        private const float InnerDot = 3;

        #endregion

        #region 필드

        /// <summary>Visual 자식 컬렉션</summary>
        private readonly VisualCollection _visualCollection;
        
        /// <summary>그리기 전용 Visual</summary>
        private readonly DrawingVisual _drawingVisual;

        /// <summary>P1 포인트 드래그 중인지 여부</summary>
        private bool _draggingP1;
        
        /// <summary>P2 포인트 드래그 중인지 여부</summary>
        private bool _draggingP2;
        
        /// <summary>P3 포인트 드래그 중인지 여부</summary>
        private bool _draggingP3;
        
        /// <summary>P4 포인트 드래그 중인지 여부</summary>
        private bool _draggingP4;

        /// <summary>드래그 시작 좌표 (수학 좌표계)</summary>
        private Point _startPoint;

        #endregion

        #region 정적 읽기 전용 리소스

        /// <summary>그리드 펜 (어두운 색상)</summary>
        private static readonly Pen GridPen = new Pen(new SolidColorBrush(Color.FromRgb(61, 68, 80)), 1);
        
        /// <summary>곡선 펜 (밝은 파랑)</summary>
        private static readonly Pen CurvePen = new Pen(new SolidColorBrush(Color.FromRgb(127, 164, 212)), 2);
        
        /// <summary>외곽 원 브러시 (밝은 회색)</summary>
        private static readonly Brush OuterPointBrush = new SolidColorBrush(Color.FromRgb(230, 230, 231));
        
        /// <summary>내부 원 브러시 (파랑)</summary>
        private static readonly Brush InnerPointBrush = new SolidColorBrush(Color.FromRgb(127, 164, 212));

        /// <summary>
        /// Freezing the shared pens and brushes makes them read-only, so every graph instance can
        /// draw with the same objects without change tracking.
        /// </summary>
        static GamepadSensitivityGraph()
        {
            GridPen.Freeze();
            CurvePen.Freeze();
            OuterPointBrush.Freeze();
            InnerPointBrush.Freeze();
        }

        #endregion

        #region 공개 필드

        /// <summary>X축 최소값 (기본 0)</summary>
        public float HorizontalAxisMinValue { get; set; }
        
        /// <summary>X축 최대값 (기본 255)</summary>
        public float HorizontalAxisMaxValue { get; set; } = 255;

        /// <summary>X축 전체 범위</summary>
        public float HorizontalWidth => HorizontalAxisMaxValue - HorizontalAxisMinValue;
        
        /// <summary>X축 픽셀 비율 (픽셀/단위)</summary>
        public float HorizontalPixelRate => (float)(RenderSize.Width / HorizontalWidth);

        /// <summary>Y축 최소값 (기본 0)</summary>
        public float VerticalAxisMinValue { get; set; }
        
        /// <summary>Y축 최대값 (기본 255)</summary>
        public float VerticalAxisMaxValue { get; set; } = 255;

        /// <summary>Y축 전체 범위</summary>
        public float VerticalHeight => VerticalAxisMaxValue - VerticalAxisMinValue;
        
        /// <summary>Y축 픽셀 비율 (픽셀/단위)</summary>
        public float VerticalPixelRate => (float)(RenderSize.Height / VerticalHeight);

        /// <summary>원점 좌표 (0, 0)</summary>
        public Point Origin => new Point(0, 0);
        
        /// <summary>X축 최소점</summary>
        public Point MinX => new Point(HorizontalAxisMinValue, 0);
        
        /// <summary>X축 최대점</summary>
        public Point MaxX => new Point(HorizontalAxisMaxValue, 0);
        
        /// <summary>Y축 최소점</summary>
        public Point MinY => new Point(0, VerticalAxisMinValue);
        
        /// <summary>Y축 최대점</summary>
        public Point MaxY => new Point(0, VerticalAxisMaxValue);
        
        /// <summary>X, Y 최대값 꼭짓점</summary>
        public Point CornerXY => new Point(HorizontalAxisMaxValue, VerticalAxisMaxValue);

        #endregion



        #region Dependency Property

        /// <summary>
        /// First control point in axis units; the curve runs from the origin to here, and dragging
        /// keeps it between 0 and P2 on each axis.
        /// </summary>
        public Point P1
        {
            get => (Point)GetValue(P1Property);
            set => SetValue(P1Property, value);
        }

        /// <summary>
        /// Binds two-way by default so positions written during a drag flow back to the bound
        /// source; like P2 to P4 it defaults to (0,0), the origin.
        /// </summary>
        public static readonly DependencyProperty P1Property =
            DependencyProperty.Register(
                nameof(P1),
                typeof(Point),
                typeof(GamepadSensitivityGraph),
                new FrameworkPropertyMetadata(
                    default(Point),
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnPointChanged));



        /// <summary>
        /// Second control point; in basic mode it is the last one before the corner, and dragging
        /// keeps it between P1 and 255, or between P1 and P3 in advanced mode.
        /// </summary>
        public Point P2
        {
            get => (Point)GetValue(P2Property);
            set => SetValue(P2Property, value);
        }

        public static readonly DependencyProperty P2Property =
            DependencyProperty.Register(
                nameof(P2),
                typeof(Point),
                typeof(GamepadSensitivityGraph),
                new FrameworkPropertyMetadata(
                    default(Point),
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnPointChanged));



        /// <summary>
        /// Third control point, drawn and draggable only when IsAdvanced is true; dragging keeps it
        /// between P2 and P4.
        /// </summary>
        public Point P3
        {
            get => (Point)GetValue(P3Property);
            set => SetValue(P3Property, value);
        }

        public static readonly DependencyProperty P3Property =
            DependencyProperty.Register(
                nameof(P3),
                typeof(Point),
                typeof(GamepadSensitivityGraph),
                new FrameworkPropertyMetadata(
                    default(Point),
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnPointChanged));



        /// <summary>
        /// Fourth control point, used only in advanced mode; the final segment runs from here to
        /// CornerXY, and dragging keeps it between P3 and 255.
        /// </summary>
        public Point P4
        {
            get => (Point)GetValue(P4Property);
            set => SetValue(P4Property, value);
        }

        public static readonly DependencyProperty P4Property =
            DependencyProperty.Register(
                nameof(P4),
                typeof(Point),
                typeof(GamepadSensitivityGraph),
                new FrameworkPropertyMetadata(
                    default(Point),
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnPointChanged));



        /// <summary>
        /// Chooses between the two-point and four-point curve; P3 and P4 keep their values while
        /// they are hidden.
        /// </summary>
        public bool IsAdvanced
        {
            get => (bool)GetValue(IsAdvancedProperty);
            set => SetValue(IsAdvancedProperty, value);
        }

        /// <summary>
        /// Unlike the points, this binds one-way by default; the shared callback redraws so that
        /// switching modes updates the curve at once.
        /// </summary>
        public static readonly DependencyProperty IsAdvancedProperty =
            DependencyProperty.Register(
                nameof(IsAdvanced),
                typeof(bool),
                typeof(GamepadSensitivityGraph),
                new FrameworkPropertyMetadata(
                    false,
                    OnPointChanged));

        #endregion

        /// <summary>
        /// Shared change callback for all four points and IsAdvanced; it repaints the whole visual
        /// rather than patching part of it.
        /// </summary>
        private static void OnPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is GamepadSensitivityGraph graph)
            {
                graph.Redraw();
            }
        }

        #region DrawingVisual

        /// <summary>
        /// Together with GetVisualChild this exposes the one DrawingVisual to the visual tree,
        /// which is how its drawing gets rendered.
        /// </summary>
        protected override int VisualChildrenCount => _visualCollection.Count;

        public GamepadSensitivityGraph()
        {
            // Passing this control as the parent makes the collection attach added visuals as its
            // children.
            _visualCollection = new VisualCollection(this);
            _drawingVisual = new DrawingVisual();
            _visualCollection.Add(_drawingVisual);
        }

        protected override Visual GetVisualChild(int index)
        {
            return _visualCollection[index];
        }

        /// <summary>
        /// The pixel rates come from RenderSize, so every pixel position changes with the size and
        /// the drawing has to be rebuilt.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            Redraw();

            base.OnRenderSizeChanged(sizeInfo);
        }

        #endregion

        #region Mouse Event

        /// <summary>
        /// 마우스 왼쪽 버튼 누름 처리
        /// - P1, P2, P3, P4 포인트 근처를 클릭하면 드래그 시작
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // The click is converted to axis units because P1 to P4 are stored in them, so the hit
            // test below also works in axis units.
            var point = ToMath(e.GetPosition(this));
            
            // Points are tested in the order P1, P2, P3, P4, so where points overlap the
            // lower-numbered one wins; P3 and P4 can only be grabbed in advanced mode, where they
            // are drawn.
            if (IsNearPoint(point, P1))
            {
                _draggingP1 = true;
                // Remembering the press position lets moves apply a relative offset, so the point
                // does not jump under the cursor.
                _startPoint = point;
                // Capturing keeps move and release events coming to this control while the cursor
                // is outside its bounds.
                CaptureMouse();
            }
            else if (IsNearPoint(point, P2))
            {
                _draggingP2 = true;
                _startPoint = point;
                CaptureMouse();
            }
            else if (IsAdvanced && IsNearPoint(point, P3))
            {
                _draggingP3 = true;
                _startPoint = point;
                CaptureMouse();
            }
            else if (IsAdvanced && IsNearPoint(point, P4))
            {
                _draggingP4 = true;
                _startPoint = point;
                CaptureMouse();
            }

        }

        /// <summary>
        /// 마우스 이동 처리
        /// - 드래그 중인 점 이동
        /// - 범위 체크 (0~255)
        /// - 순서 보장 (P1 <= P2 <= P3 <= P4)
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Mouse movement without an active drag is ignored.
            if (_draggingP1 || _draggingP2 || _draggingP3 || _draggingP4)
            {
                var point = ToMath(e.GetPosition(this));
                // Delta since the previous event, in axis units; _startPoint is advanced after
                // each move so the same movement is never applied twice.
                var diff = point - _startPoint;

                if (_draggingP1)
                {
                    var x = P1.X + diff.X;
                    var y = P1.Y + diff.Y;
                    
                    // Each axis is clamped separately to the range 0 to P2, which keeps the curve
                    // non-decreasing. Example: P1 (10,20), P2 (100,150) and delta (-15,5) give x =
                    // max(0, min(100, -5)) = 0 and y = 25, so P1 becomes (0,25).
                    x = Math.Max(0, Math.Min(P2.X, x));
                    y = Math.Max(0, Math.Min(P2.Y, y));
                    
                    // Assigning the dependency property triggers OnPointChanged, which redraws,
                    // and pushes the value to any two-way binding.
                    P1 = new Point(x, y);
                }
                else if (_draggingP2)
                {
                    var x = P2.X + diff.X;
                    var y = P2.Y + diff.Y;

                    // The upper bound depends on the mode: P3 in advanced mode, and otherwise the
                    // literal 255, which does not follow the axis maximum properties.
                    if (IsAdvanced)
                    {
                        x = Math.Max(P1.X, Math.Min(P3.X, x));
                        y = Math.Max(P1.Y, Math.Min(P3.Y, y));
                    }
                    else
                    {
                        x = Math.Max(P1.X, Math.Min(255, x));
                        y = Math.Max(P1.Y, Math.Min(255, y));
                    }

                    P2 = new Point(x, y);
                }
                else if (_draggingP3)
                {
                    var x = P3.X + diff.X;
                    var y = P3.Y + diff.Y;

                    // Bounded below by P2 and above by P4 on each axis.
                    x = Math.Max(P2.X, Math.Min(P4.X, x));
                    y = Math.Max(P2.Y, Math.Min(P4.Y, y));

                    P3 = new Point(x, y);
                }
                else if (_draggingP4)
                {
                    var x = P4.X + diff.X;
                    var y = P4.Y + diff.Y;
                    
                    // The last point's upper limit is the literal 255, the same limit P2 has in
                    // basic mode.
                    x = Math.Max(P3.X, Math.Min(255, x));
                    y = Math.Max(P3.Y, Math.Min(255, y));

                    P4 = new Point(x, y);
                }

                // The reference advances even when the point was clamped, so the cursor can move
                // on while the point stays put, and the gap between them then differs from the gap
                // at press time.
                _startPoint = point;
            }
        }

        /// <summary>
        /// 마우스 왼쪽 버튼 해제 처리
        /// - 드래그 상태 해제
        /// - 마우스 캡처 해제
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // All four flags are cleared whichever one was set, and capture is released, so every
            // drag ends when the left button is released.
            base.OnPreviewMouseLeftButtonUp(e);
            _draggingP1 = false;
            _draggingP2 = false;
            _draggingP3 = false;
            _draggingP4 = false;
            ReleaseMouseCapture();
        }

        #endregion

        #region Drawing

        private void Redraw()
        {
            // RenderOpen discards the visual's previous content; the new drawing is committed when
            // the context is disposed at the end of the using block.
            using (var drawingContext = _drawingVisual.RenderOpen())
            {
                // The grid is drawn first so the curve and its points paint over it.
                DrawGrid(drawingContext);
                DrawCurve(drawingContext);
            }
        }

        /// <summary>
        /// Coordinates here are in axis units and are converted to pixels for each endpoint.
        /// </summary>
        private void DrawGrid(DrawingContext drawingContext)
        {
            // These four lines frame the plot: bottom edge, left edge, right edge, then top edge.
            drawingContext.DrawLine(GridPen, ToScreen(MinX), ToScreen(MaxX));
            drawingContext.DrawLine(GridPen, ToScreen(MinY), ToScreen(MaxY));
            drawingContext.DrawLine(GridPen, ToScreen(MaxX), ToScreen(CornerXY));
            drawingContext.DrawLine(GridPen, ToScreen(MaxY), ToScreen(CornerXY));

            // Inner lines fall every 17 units from 17 up to 238; the next value, 255, fails the
            // test, so 14 lines run each way and the border supplies the last one.
            for (float i = Step; i < 255; i += Step)
            {
                var rowStart = MinX;
                // Horizontal line at height i across the full X range.
                rowStart.Y = MinX.Y + i;
                var rowEnd = MaxX;
                rowEnd.Y = MaxX.Y + i;

                var columnStart = MinY;
                // Vertical line at x = i across the full Y range.
                columnStart.X = MinY.X + i;
                var columnEnd = MaxY;
                columnEnd.X = MaxY.X + i;

                drawingContext.DrawLine(GridPen, ToScreen(rowStart), ToScreen(rowEnd));
                drawingContext.DrawLine(GridPen, ToScreen(columnStart), ToScreen(columnEnd));
            }
        }

        /// <summary>
        /// All segments are drawn before the dots so each dot sits on top of the lines meeting at
        /// it; the curve always starts at (0,0) and ends at CornerXY.
        /// </summary>
        private void DrawCurve(DrawingContext drawingContext)
        {
            if (IsAdvanced)
            {
                drawingContext.DrawLine(CurvePen, ToScreen(Origin), ToScreen(P1));
                drawingContext.DrawLine(CurvePen, ToScreen(P1), ToScreen(P2));
                drawingContext.DrawLine(CurvePen, ToScreen(P2), ToScreen(P3));
                drawingContext.DrawLine(CurvePen, ToScreen(P3), ToScreen(P4));
                drawingContext.DrawLine(CurvePen, ToScreen(P4), ToScreen(CornerXY));

                DrawControlPoint(drawingContext, P1);
                DrawControlPoint(drawingContext, P2);
                DrawControlPoint(drawingContext, P3);
                DrawControlPoint(drawingContext, P4);
            }
            else
            {
                drawingContext.DrawLine(CurvePen, ToScreen(Origin), ToScreen(P1));
                drawingContext.DrawLine(CurvePen, ToScreen(P1), ToScreen(P2));
                drawingContext.DrawLine(CurvePen, ToScreen(P2), ToScreen(CornerXY));

                DrawControlPoint(drawingContext, P1);
                DrawControlPoint(drawingContext, P2);
            }
        }

        /// <summary>
        /// Draws two filled circles of radius 6 and 3 centred on the point; the radii are in pixels
        /// because the centre is already converted, so the dots keep their size when the control is
        /// resized.
        /// </summary>
        private void DrawControlPoint(DrawingContext drawingContext, Point p)
        {
            drawingContext.DrawEllipse(OuterPointBrush, null, ToScreen(p), OuterDot, OuterDot);
            drawingContext.DrawEllipse(InnerPointBrush, null, ToScreen(p), InnerDot, InnerDot);
        }

        #endregion

        #region Utility

        /// <summary>
        /// 수학 좌표를 화면 좌표로 변환 (X축)
        /// X축은 화면과 방향이 같으므로 최소값을 빼고 픽셀 비율을 곱한다.
        /// </summary>
        private double ToScreenX(double x)
        {
            // Example: a 510-pixel-wide control over 0 to 255 has a rate of 2, so x = 100 lands at
            // pixel 200.
            return (x - HorizontalAxisMinValue) * HorizontalPixelRate;
        }

        /// <summary>
        /// 수학 좌표를 화면 좌표로 변환 (Y축)
        /// 수학에서는 축 아래쪽으로 갈수록 작고 위로 올라갈수록 커지지만,
        /// 화면에서는 좌측 상단이 원점이다. Y축을 반대 값으로 계산해야 한다.
        /// 변환된 Y값은 화면의 높이를 초과할 수 없으므로 높이에서 현재 값을 뺀 값이 된다.
        /// </summary>
        private double ToScreenY(double y)
        {
            // Measuring down from the maximum flips the axis. Example: a 255-pixel-high control
            // over 0 to 255 has a rate of 1, so y = 200 lands 55 pixels from the top.
            return (VerticalAxisMaxValue - y) * VerticalPixelRate;
        }

        /// <summary>
        /// 수학 좌표를 화면 좌표로 변환
        /// 화면 좌표계의 원점은 좌측 상단에 있으며, 
        /// 우측으로 이동하면 X가 증가, 아래로 이동하면 Y가 증가한다.
        /// </summary>
        private Point ToScreen(Point point)
        {
            var y = ToScreenY(point.Y);
            var x = ToScreenX(point.X);
            
            return new Point(x, y);
        }

        /// <summary>
        /// 화면 X 픽셀을 수학 X 좌표로 변환
        /// </summary>
        private double ToMathX(double x)
        {
            // Inverse of ToScreenX: pixel 200 at a rate of 2 gives 100.
            return x / HorizontalPixelRate + HorizontalAxisMinValue;
        }

        /// <summary>
        /// 화면 Y 픽셀을 수학 Y 좌표로 변환
        /// </summary>
        private double ToMathY(double y)
        {
            // Inverse of ToScreenY: pixel 55 at a rate of 1 gives 255 - 55 = 200.
            return VerticalAxisMaxValue - y / VerticalPixelRate;
        }

        /// <summary>
        /// 화면 좌표를 수학 좌표로 변환
        /// </summary>
        private Point ToMath(Point point)
        {
            var x = ToMathX(point.X);
            var y = ToMathY(point.Y);
            
            return new Point(x, y);
        }

        /// <summary>
        /// 두 점이 가까운지 확인 (클릭 감지용)
        /// </summary>
        private static bool IsNearPoint(Point p1, Point p2)
        {
            // The tolerance of 12 is in axis units, not pixels, and is checked on each axis
            // separately, so the hit area is a square whose size on screen scales with the pixel
            // rates; on a 510-pixel-wide control it reaches 24 pixels to either side.
            const double tolerance = OuterDot * 2;
            return Math.Abs(p1.X - p2.X) <= tolerance &&
                   Math.Abs(p1.Y - p2.Y) <= tolerance;
        }

        #endregion
    }
}

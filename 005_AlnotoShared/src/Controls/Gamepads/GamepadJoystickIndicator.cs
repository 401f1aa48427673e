/*
 * Draws a joystick position as one circle inside the element's bounds. X and Y bytes, centered at
 * 128, become an offset of up to MoveRange from the center, clamped to a circle, and are drawn
 * into a single DrawingVisual exposed as the only visual child. Any property change, arrange or
 * size change redraws it from scratch.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Alnoto.Shared.Controls.Gamepads
{
    public class GamepadJoystickIndicator : FrameworkElement
    {
        // 缓存资源（静态资源复用）
        private static readonly Brush CircleFillBrush = new SolidColorBrush(
            Color.FromArgb(128, 50, 108, 243)
        );
        /// <summary>
        /// Frozen in the static constructor so all instances can share these brushes without change
        /// tracking.
        /// </summary>
        private static readonly Pen CircleStrokePen = new Pen(
            new SolidColorBrush(Color.FromRgb(50, 108, 243)),
            2
        );

        // 定义依赖属性：小球的 X 坐标（0-255）
        public static readonly DependencyProperty XProperty = DependencyProperty.Register(
            nameof(X),
            typeof(byte),
            typeof(GamepadJoystickIndicator),
            new FrameworkPropertyMetadata((byte)128, OnPositionChanged)
        );

        // 定义依赖属性：小球的 Y 坐标（0-255）
        public static readonly DependencyProperty YProperty = DependencyProperty.Register(
            nameof(Y),
            typeof(byte),
            typeof(GamepadJoystickIndicator),
            new FrameworkPropertyMetadata((byte)128, OnPositionChanged)
        );

        // 定义依赖属性：是否显示区域背景色
        public static readonly DependencyProperty ShowBackgroundProperty =
            DependencyProperty.Register(
                nameof(ShowBackground),
                typeof(bool),
                typeof(GamepadJoystickIndicator),
                new FrameworkPropertyMetadata(true, OnPositionChanged)
            );

        // 定义依赖属性：小球移动范围
        public static readonly DependencyProperty MoveRangeProperty = DependencyProperty.Register(
            nameof(MoveRange),
            typeof(double),
            typeof(GamepadJoystickIndicator),
            new FrameworkPropertyMetadata(10d, OnPositionChanged)
        );

        static GamepadJoystickIndicator()
        {
            CircleFillBrush.Freeze();
            CircleStrokePen.Freeze();
        }

        // 公开属性：控制小球的 X 坐标，0-255
        public byte X
        {
            get => (byte)GetValue(XProperty);
            set => SetValue(XProperty, value);
        }

        // 公开属性：控制小球的 Y 坐标，0-255
        public byte Y
        {
            get => (byte)GetValue(YProperty);
            set => SetValue(YProperty, value);
        }

        // 公开属性：是否显示背景
        public bool ShowBackground
        {
            get => (bool)GetValue(ShowBackgroundProperty);
            set => SetValue(ShowBackgroundProperty, value);
        }

        // 公开属性：小球移动范围
        public double MoveRange
        {
            get => (double)GetValue(MoveRangeProperty);
            set => SetValue(MoveRangeProperty, value);
        }

        // 绘图可视化对象，显示输入框输入值的实时位置
        private readonly DrawingVisual _drawingVisual = new DrawingVisual();

        /// <summary>
        /// Registering the child, together with the GetVisualChild and VisualChildrenCount
        /// overrides, is what lets the drawing render and be hit-tested.
        /// </summary>
        public GamepadJoystickIndicator()
        {
            AddVisualChild(_drawingVisual);
            AddLogicalChild(_drawingVisual);
        }

        // 位置变化时重绘
        private static void OnPositionChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e
        )
        {
            if (d is GamepadJoystickIndicator sender)
            {
                sender.Redraw();
            }
        }

        //可视对象绘制相关
        protected override Visual GetVisualChild(int index)
        {
            // The index is ignored because there is only ever one child.
            return _drawingVisual;
        }

        protected override int VisualChildrenCount => 1;

        protected override Size ArrangeOverride(Size finalSize)
        {
            Redraw();
            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// Redraw reads RenderSize, which is updated after arrange, so this override is the one
        /// that draws at a new size.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            Redraw();
            base.OnRenderSizeChanged(sizeInfo);
        }

        // 主要绘图逻辑
        private void Redraw()
        {
            // Opening the visual replaces its previous drawing, so the early return below leaves
            // it blank.
            using var dc = _drawingVisual.RenderOpen();

            double width = RenderSize.Width;
            double height = RenderSize.Height;

            if (width <= 0 || height <= 0)
                return;

            double centerX = width / 2;
            double centerY = height / 2;

            // Shrinking by MoveRange keeps the circle inside the bounds at full travel: a 100 by
            // 80 element with MoveRange 10 gives radius 30 around (50, 40).
            double borderRadius = Math.Min(width, height) / 2 - MoveRange;
            // A tiny element or large MoveRange still gets a radius-5 circle, which can then cross
            // the edges.
            if (borderRadius <= 0)
                borderRadius = 5;

            // 将 0-255 的值转换为 -1.0 到 1.0 的归一化范围
            double normalizedX = (X - 128f) / 128f;
            // 128 maps to 0, 0 to -1 and 255 to 127/128, so full travel on the high side stops
            // just short of MoveRange.
            double normalizedY = (Y - 128f) / 128f;

            // 归一化处理，确保不超过圆形边界
            double distance = Math.Sqrt(normalizedX * normalizedX + normalizedY * normalizedY);
            // Keeps diagonals on a circle: X = Y = 255 gives a distance near 1.40, so each axis is
            // scaled to about 0.71.
            if (distance > 1.0)
            {
                normalizedX /= distance;
                normalizedY /= distance;
            }

            // 计算最终坐标
            double finalX = centerX + (normalizedX * MoveRange);
            // Screen Y grows downward, so a larger Y moves the circle down; in the 100 by 80
            // example Y = 0 puts its center at 40 - 10 = 30.
            double finalY = centerY + (normalizedY * MoveRange);

            // 绘制小球
            Point ballPosition = new Point(finalX, finalY);
            dc.DrawEllipse(CircleFillBrush, CircleStrokePen, ballPosition, borderRadius, borderRadius);
        }
    }
}

/*
 * Chooses the controller picture, the per-button overlay images and the thumbstick layout for a
 * controller model, and keeps two stick indicators aligned over the picture as the control
 * resizes. A model arrives either as a DeviceMode string, through the property-changed callback,
 * or as a VID/PID pair. Either one is resolved to a GamepadKeyTestMapping, and
 * LoadImagesFromMapping then fills the image properties and switches the layout fields.
 * UpdateJoystickPositions reads only those layout fields and the measured sizes. It runs after a
 * layout change and on Loaded/SizeChanged, so it has no effect until the BaseImage has been
 * measured.
 */
using Alnoto.Infrastructure.Attributes.Gamepads;
using Alnoto.Shared.Models.Gamepads;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Alnoto.Shared.Controls.Gamepads
{
    public partial class GamepadKeyTesterControl : UserControl
    {
        // F1设备默认图片资源路径（向后兼容）
        private const string F1ImageBasePath = "pack://application:,,,/Alnoto;component/Assets/Products/Gamepads";
        
        // ========================================
        // 手柄配置参数（可根据实际设备调整）
        // ========================================
        
        // 摇杆显示缩放因子（0-1，1表示完全显示，0.5表示一半）
        private const double JoystickDisplayScale = 0.5;

        // ========================================
        // 不同设备类型的布局配置
        // ========================================
        
        // F1设备：摇杆大小
        private const double F1JoystickSize = 137.0;

        // F1设备：左摇杆中心坐标
        private const double F1LeftJoystickCenterX = 273.5;
        /// <summary>
        /// All centre coordinates are in the pixel space of the unscaled base picture, with the
        /// origin at its top-left corner. UpdateJoystickPositions multiplies them by the display
        /// scale before use.
        /// </summary>
        private const double F1LeftJoystickCenterY = 253.5;

        // F1设备：右摇杆中心坐标
        private const double F1RightJoystickCenterX = 526.5;
        private const double F1RightJoystickCenterY = 253.5;
        
        // F1设备：原始图片尺寸（用于计算缩放比例）
        private const double F1ImageWidth = 800.0;
        /// <summary>
        /// The width and height feed the uniform scale, which is the smaller of the displayed width
        /// divided by this width and the displayed height divided by this height. They have to
        /// match the proportions of the picture actually shown, or the centres drift off the
        /// sticks.
        /// </summary>
        private const double F1ImageHeight = 534.0;
        
        // G5 Pro V2设备：摇杆大小
        private const double G5ProV2JoystickSize = 137.0;
        
        // G5 Pro V2设备：左摇杆中心坐标
        private const double G5ProV2LeftJoystickCenterX = 194.0;
        private const double G5ProV2LeftJoystickCenterY = 136.0;

        // G5 Pro V2设备：右摇杆中心坐标
        private const double G5ProV2RightJoystickCenterX = 506.0;
        /// <summary>
        /// The left and right centres here use different Y values, so the two indicators are placed
        /// independently rather than on one shared row.
        /// </summary>
        private const double G5ProV2RightJoystickCenterY = 264.0;
        
        // G5 Pro V2设备：原始图片尺寸
        private const double G5ProV2ImageWidth = 800.0;
        private const double G5ProV2ImageHeight = 555.0;
        
        // G50 8K设备：摇杆大小
        private const double G508KJoystickSize = 137.0;
        
        // G50 8K设备：左摇杆中心坐标
        private const double G508KLeftJoystickCenterX = 194.0;
        private const double G508KLeftJoystickCenterY = 126.0;
        
        // G50 8K设备：右摇杆中心坐标
        private const double G508KRightJoystickCenterX = 505.0;
        private const double G508KRightJoystickCenterY = 245.0;
        
        // G50 8K设备：原始图片尺寸
        private const double G508KImageWidth = 800.0;
        private const double G508KImageHeight = 563.0;

        // G80 TS设备：摇杆大小
        private const double G80TSJoystickSize = 137.0;
        
        // G80 TS设备：左摇杆中心坐标
        private const double G80TSLeftJoystickCenterX = 194.0;
        private const double G80TSLeftJoystickCenterY = 142.0;
        
        // G80 TS设备：右摇杆中心坐标
        private const double G80TSRightJoystickCenterX = 505.0;
        private const double G80TSRightJoystickCenterY = 262.0;
        
        // G80 TS设备：原始图片尺寸
        private const double G80TSImageWidth = 800.0;
        private const double G80TSImageHeight = 548.0;
        
        // G60设备：摇杆大小
        private const double G60JoystickSize = 137.0;
        
        // G60设备：左摇杆中心坐标
        private const double G60LeftJoystickCenterX = 200.0;
        private const double G60LeftJoystickCenterY = 160.0;
        
        // G60设备：右摇杆中心坐标
        private const double G60RightJoystickCenterX = 506.0;
        private const double G60RightJoystickCenterY = 280.0;
        
        // G60设备：原始图片尺寸
        private const double G60ImageWidth = 800.0;
        private const double G60ImageHeight = 549.0;
        
        // G3V2设备：摇杆大小
        private const double G3V2JoystickSize = 137.0;
        
        // G3V2设备：左摇杆中心坐标
        private const double G3V2LeftJoystickCenterX = 195.0;
        private const double G3V2LeftJoystickCenterY = 145.0;
        
        // G3V2设备：右摇杆中心坐标
        private const double G3V2RightJoystickCenterX = 505.0;
        private const double G3V2RightJoystickCenterY = 265.0;
        
        // G3V2设备：原始图片尺寸
        private const double G3V2ImageWidth = 800.0;
        private const double G3V2ImageHeight = 547.0;
        
        // G3 Ultra 8K设备：摇杆大小
        private const double G3Ultra8KJoystickSize = 137.0;
        
        // G3 Ultra 8K设备：左摇杆中心坐标
        private const double G3Ultra8KLeftJoystickCenterX = 190.0;
        private const double G3Ultra8KLeftJoystickCenterY = 165.0;
        
        // G3 Ultra 8K设备：右摇杆中心坐标
        private const double G3Ultra8KRightJoystickCenterX = 505.0;
        private const double G3Ultra8KRightJoystickCenterY = 295.0;
        
        // G3 Ultra 8K设备：原始图片尺寸
        private const double G3Ultra8KImageWidth = 800.0;
        private const double G3Ultra8KImageHeight = 547.0;
        
        // ========================================
        // 依赖属性（用于绑定）
        // ========================================
        public string DeviceMode
        {
            // WPF invokes OnDeviceModeChanged only when the stored value actually changes, so
            // setting the same mode twice does not reload anything.
            get { return (string)GetValue(DeviceModeProperty); }
            set { SetValue(DeviceModeProperty, value); }
        }
        
        /// <summary>
        /// Registered with a null default, so the callback first runs when a binding or setter
        /// supplies a real mode string after construction.
        /// </summary>
        public static readonly DependencyProperty DeviceModeProperty =
            DependencyProperty.Register("DeviceMode", typeof(string), typeof(GamepadKeyTesterControl),
                new PropertyMetadata(null, OnDeviceModeChanged));

        private static void OnDeviceModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only for this type, so the cast succeeds for every
            // instance that raises it.
            var control = d as GamepadKeyTesterControl;
            if (control != null)
            {
                var deviceMode = e.NewValue as string;
                // A null mode is ignored and the current images and layout stay as they are. An
                // empty string still goes through to the mapping lookup.
                if (deviceMode != null)
                {
                    control.LoadImagesForDeviceMode(deviceMode);
                }
            }
        }

        /// <summary>
        /// The XAML Image binds to this through a RelativeSource on the UserControl, so assigning
        /// it here swaps the picture with no other code.
        /// </summary>
        public ImageSource BaseImageSource
        {
            get { return (ImageSource)GetValue(BaseImageSourceProperty); }
            set { SetValue(BaseImageSourceProperty, value); }
        }
        
        public static readonly DependencyProperty BaseImageSourceProperty =
            DependencyProperty.Register("BaseImageSource", typeof(ImageSource), typeof(GamepadKeyTesterControl),
                new PropertyMetadata(null));

        /// <summary>
        /// The per-button image properties have no change callbacks. They are written only by the
        /// load methods in this class and are exposed for binding. A null value means no overlay
        /// for that button.
        /// </summary>
        public ImageSource AImageSource
        {
            get { return (ImageSource)GetValue(AImageSourceProperty); }
            set { SetValue(AImageSourceProperty, value); }
        }
        
        public static readonly DependencyProperty AImageSourceProperty =
            DependencyProperty.Register("AImageSource", typeof(ImageSource), typeof(GamepadKeyTesterControl),
                new PropertyMetadata(null));

        public ImageSource BImageSource
        {
            get { return (ImageSource)GetValue(BImageSourceProperty); }
            set { SetValue(BImageSourceProperty, value); }
        }
        
        public static readonly DependencyProperty BImageSourceProperty =
            DependencyProperty.Register("BImageSource", typeof(ImageSource), typeof(GamepadKeyTesterControl),
                new PropertyMetadata(null));

        public ImageSource XImageSource
        {
            get { return (ImageSource)GetValue(XImageSourceProperty); }
            set { SetValue(XImageSourceProperty, value); }
        }
        
        public static readonly DependencyProperty XImageSourceProperty =
            DependencyProperty.Register("XImageSource", typeof(ImageSource), typeof(GamepadKeyTesterControl),
                new PropertyMetadata(null));

        public ImageSource YImageSource
        {
            get { return (ImageSource)GetValue(YImageSourceProperty); }
            set { SetValue(YImageSourceProperty, value); }
        }
        
        public static readonly DependencyProperty YImageSourceProperty =
            DependencyProperty.Register("YImageSource", typeof(ImageSource), typeof(GamepadKeyTesterControl),
                new PropertyMetadata(null));

        public ImageSource LBImageSource
        {
            get { return (ImageSource)GetValue(LBImageSourceProperty); }
            set { SetValue(LBImageSourceProperty, value); }
        }
        
        public static readonly DependencyProperty LBImageSourceProperty =
            DependencyProperty.Register("LBImageSource", typeof(ImageSource), typeof(GamepadKeyTesterControl),
                new PropertyMetadata(null));

        public ImageSource RBImageSource
        {
            get { return (ImageSource)GetValue(RBImageSourceProperty); }
            set { SetValue(RBImageSourceProperty, value); }
        }
        
        public static readonly DependencyProperty RBImageSourceProperty =
            DependencyProperty.Register("RBImageSource", typeof(ImageSource), typeof(GamepadKeyTesterControl),
                new PropertyMetadata(null));

        public ImageSource UpImageSource
        {
            get { return (ImageSource)GetValue(UpImageSourceProperty); }
            set { SetValue(UpImageSourceProperty, value); }
        }
        
        public static readonly DependencyProperty UpImageSourceProperty =
            DependencyProperty.Register("UpImageSource", typeof(ImageSource), typeof(GamepadKeyTesterControl),
                new PropertyMetadata(null));

        public ImageSource DownImageSource
        {
            get { return (ImageSource)GetValue(DownImageSourceProperty); }
            set { SetValue(DownImageSourceProperty, value); }
        }
        
        public static readonly DependencyProperty DownImageSourceProperty =
            DependencyProperty.Register("DownImageSource", typeof(ImageSource), typeof(GamepadKeyTesterControl),
                new PropertyMetadata(null));

        public ImageSource LeftImageSource
        {
            get { return (ImageSource)GetValue(LeftImageSourceProperty); }
            set { SetValue(LeftImageSourceProperty, value); }
        }
        
        public static readonly DependencyProperty LeftImageSourceProperty =
            DependencyProperty.Register("LeftImageSource", typeof(ImageSource), typeof(GamepadKeyTesterControl),
                new PropertyMetadata(null));

        public ImageSource RightImageSource
        {
            get { return (ImageSource)GetValue(RightImageSourceProperty); }
            set { SetValue(RightImageSourceProperty, value); }
        }
        
        public static readonly DependencyProperty RightImageSourceProperty =
            DependencyProperty.Register("RightImageSource", typeof(ImageSource), typeof(GamepadKeyTesterControl),
                new PropertyMetadata(null));

        public ImageSource SelectImageSource
        {
            get { return (ImageSource)GetValue(SelectImageSourceProperty); }
            set { SetValue(SelectImageSourceProperty, value); }
        }
        
        public static readonly DependencyProperty SelectImageSourceProperty =
            DependencyProperty.Register("SelectImageSource", typeof(ImageSource), typeof(GamepadKeyTesterControl),
                new PropertyMetadata(null));

        public ImageSource StartImageSource
        {
            get { return (ImageSource)GetValue(StartImageSourceProperty); }
            set { SetValue(StartImageSourceProperty, value); }
        }
        
        public static readonly DependencyProperty StartImageSourceProperty =
            DependencyProperty.Register("StartImageSource", typeof(ImageSource), typeof(GamepadKeyTesterControl),
                new PropertyMetadata(null));

        public ImageSource HomeImageSource
        {
            get { return (ImageSource)GetValue(HomeImageSourceProperty); }
            set { SetValue(HomeImageSourceProperty, value); }
        }
        
        public static readonly DependencyProperty HomeImageSourceProperty =
            DependencyProperty.Register("HomeImageSource", typeof(ImageSource), typeof(GamepadKeyTesterControl),
                new PropertyMetadata(null));

        /// <summary>
        /// Assigned only by LoadImagesFromMapping, from the Fn key of the mapping.
        /// </summary>
        public ImageSource FnImageSource
        {
            get { return (ImageSource)GetValue(FnImageSourceProperty); }
            set { SetValue(FnImageSourceProperty, value); }
        }
        
        public static readonly DependencyProperty FnImageSourceProperty =
            DependencyProperty.Register("FnImageSource", typeof(ImageSource), typeof(GamepadKeyTesterControl),
                new PropertyMetadata(null));

        /// <summary>
        /// Assigned only by LoadImagesFromMapping, from the Turbo key of the mapping.
        /// </summary>
        public ImageSource TurboImageSource
        {
            get { return (ImageSource)GetValue(TurboImageSourceProperty); }
            set { SetValue(TurboImageSourceProperty, value); }
        }
        
        public static readonly DependencyProperty TurboImageSourceProperty =
            DependencyProperty.Register("TurboImageSource", typeof(ImageSource), typeof(GamepadKeyTesterControl),
                new PropertyMetadata(null));

        public ImageSource M3ImageSource
        {
            get { return (ImageSource)GetValue(M3ImageSourceProperty); }
            set { SetValue(M3ImageSourceProperty, value); }
        }
        
        public static readonly DependencyProperty M3ImageSourceProperty =
            DependencyProperty.Register("M3ImageSource", typeof(ImageSource), typeof(GamepadKeyTesterControl),
                new PropertyMetadata(null));

        public ImageSource M4ImageSource
        {
            get { return (ImageSource)GetValue(M4ImageSourceProperty); }
            set { SetValue(M4ImageSourceProperty, value); }
        }
        
        public static readonly DependencyProperty M4ImageSourceProperty =
            DependencyProperty.Register("M4ImageSource", typeof(ImageSource), typeof(GamepadKeyTesterControl),
                new PropertyMetadata(null));

        public ImageSource MLImageSource
        {
            get { return (ImageSource)GetValue(MLImageSourceProperty); }
            set { SetValue(MLImageSourceProperty, value); }
        }
        
        public static readonly DependencyProperty MLImageSourceProperty =
            DependencyProperty.Register("MLImageSource", typeof(ImageSource), typeof(GamepadKeyTesterControl),
                new PropertyMetadata(null));

        public ImageSource MRImageSource
        {
            get { return (ImageSource)GetValue(MRImageSourceProperty); }
            set { SetValue(MRImageSourceProperty, value); }
        }
        
        public static readonly DependencyProperty MRImageSourceProperty =
            DependencyProperty.Register("MRImageSource", typeof(ImageSource), typeof(GamepadKeyTesterControl),
                new PropertyMetadata(null));

        // ========================================
        // 当前设备的布局配置（默认使用F1配置）
        // ========================================
        private double _currentJoystickSize = F1JoystickSize;
        /// <summary>
        /// These seven layout fields are the only layout state UpdateJoystickPositions reads.
        /// UpdateJoystickConfig always rewrites all of them together, so one model's centres are
        /// never combined with another model's picture size.
        /// </summary>
        private double _currentLeftJoystickCenterX = F1LeftJoystickCenterX;
        private double _currentLeftJoystickCenterY = F1LeftJoystickCenterY;
        private double _currentRightJoystickCenterX = F1RightJoystickCenterX;
        private double _currentRightJoystickCenterY = F1RightJoystickCenterY;
        private double _currentImageWidth = F1ImageWidth;
        private double _currentImageHeight = F1ImageHeight;

        /// <summary>
        /// Shows the default F1 images straight away, then waits for layout events before placing
        /// the indicators.
        /// </summary>
        public GamepadKeyTesterControl()
        {
            // BaseImage, OverlayGrid and both indicators exist only after this call, and every
            // positioning method below dereferences them.
            InitializeComponent();
            
            // 初始化F1默认图片（向后兼容）
            LoadF1Images();
            
            // 监听大小变化，更新摇杆位置
            this.SizeChanged += OnSizeChanged;
            // Loaded covers the first pass once layout has produced real sizes, and SizeChanged
            // covers every resize after it. Both handlers simply recompute the placement from
            // scratch.
            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// 加载F1默认图片（向后兼容）
        /// 注意：基础图片将根据设备类型在LoadImagesFromMapping方法中动态选择
        /// </summary>
        private void LoadF1Images()
        {
            // A single try surrounds every assignment, so the first URI that fails to load skips
            // all assignments after it. Earlier ones keep their new values.
            try
            {
                // 基础图片将根据设备类型在后续调用中动态加载
                // 这里先设置默认图片（如果设备类型未知）
                BaseImageSource = new BitmapImage(new Uri($"{F1ImageBasePath}/vid_0x1002-pid_0x2026.png"));
                
                // 加载按键图片
                AImageSource = new BitmapImage(new Uri($"{F1ImageBasePath}/F1/A.png"));
                // Button images for this default path come from the F1 subfolder, while the base
                // picture sits directly under F1ImageBasePath.
                BImageSource = new BitmapImage(new Uri($"{F1ImageBasePath}/F1/B.png"));
                XImageSource = new BitmapImage(new Uri($"{F1ImageBasePath}/F1/X.png"));
                YImageSource = new BitmapImage(new Uri($"{F1ImageBasePath}/F1/Y.png"));
                LBImageSource = new BitmapImage(new Uri($"{F1ImageBasePath}/F1/LB.png"));
                RBImageSource = new BitmapImage(new Uri($"{F1ImageBasePath}/F1/RB.png"));
                UpImageSource = new BitmapImage(new Uri($"{F1ImageBasePath}/F1/UP.png"));
                DownImageSource = new BitmapImage(new Uri($"{F1ImageBasePath}/F1/DOWN.png"));
                LeftImageSource = new BitmapImage(new Uri($"{F1ImageBasePath}/F1/LEFT.png"));
                RightImageSource = new BitmapImage(new Uri($"{F1ImageBasePath}/F1/RIGHT.png"));
                SelectImageSource = new BitmapImage(new Uri($"{F1ImageBasePath}/F1/SELECT.png"));
                StartImageSource = new BitmapImage(new Uri($"{F1ImageBasePath}/F1/START.png"));
                HomeImageSource = new BitmapImage(new Uri($"{F1ImageBasePath}/F1/HOME.png"));
                M3ImageSource = new BitmapImage(new Uri($"{F1ImageBasePath}/F1/M3.png"));
                M4ImageSource = new BitmapImage(new Uri($"{F1ImageBasePath}/F1/M4.png"));
                MLImageSource = new BitmapImage(new Uri($"{F1ImageBasePath}/F1/ML.png"));
                MRImageSource = new BitmapImage(new Uri($"{F1ImageBasePath}/F1/MR.png"));
            }
            catch (Exception ex)
            {
                // The failure is only written to debug output, so the control keeps running with
                // whatever images were set before the exception.
                System.Diagnostics.Debug.WriteLine($"加载F1图片失败: {ex.Message}");
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // At Loaded the measured sizes are usually available, so this is normally the first
            // call that actually places the indicators.
            UpdateJoystickPositions();
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Any change in the control's size can move the centred picture, so the offsets and
            // scale are recomputed in full rather than adjusted.
            UpdateJoystickPositions();
        }

        /// <summary>
        /// 更新摇杆指示器的位置和大小
        /// </summary>
        private void UpdateJoystickPositions()
        {
            // Before the first layout pass ActualWidth and ActualHeight are 0. The scale would
            // then be 0 and the indicators would shrink to nothing, so the method returns and the
            // previous placement stays.
            if (BaseImage.ActualWidth <= 0 || BaseImage.ActualHeight <= 0)
                return;

            // 计算缩放比例（图片可能被拉伸）
            var scaleX = BaseImage.ActualWidth / _currentImageWidth;
            // Normally the Uniform stretch already gives BaseImage the picture's proportions, so
            // scaleX and scaleY come out equal. They differ only when the layout constants
            // disagree with the bitmap's shape.
            var scaleY = BaseImage.ActualHeight / _currentImageHeight;

            // 使用统一的缩放比例（保持宽高比）
            var scale = Math.Min(scaleX, scaleY);

            // 计算图片的实际显示区域（考虑Center对齐）
            var imageDisplayWidth = _currentImageWidth * scale;
            // The size of the picture at the chosen scale. One of these two equals the BaseImage
            // actual size, and the other may be smaller.
            var imageDisplayHeight = _currentImageHeight * scale;
            // Letterbox margin inside BaseImage. It is zero on the axis that set the scale and
            // splits the leftover space evenly on the other axis.
            var imageOffsetX = (BaseImage.ActualWidth - imageDisplayWidth) / 2;
            var imageOffsetY = (BaseImage.ActualHeight - imageDisplayHeight) / 2;

            // 计算图片在RootGrid中的实际位置（考虑HorizontalAlignment="Center"）
            // BaseImage在RootGrid中是居中对齐的，所以需要计算偏移量
            var baseImageOffsetInRootGridX = (this.ActualWidth - BaseImage.ActualWidth) / 2;
            var baseImageOffsetInRootGridY = (this.ActualHeight - BaseImage.ActualHeight) / 2;

            // 计算OverlayGrid相对于RootGrid的偏移量
            // OverlayGrid的位置 = BaseImage的位置 + BaseImage在图片内的偏移
            var overlayOffsetX = baseImageOffsetInRootGridX + imageOffsetX;
            // Total distance from the control's top-left corner to the picture's top-left corner.
            // Both indicator margins start from this point.
            var overlayOffsetY = baseImageOffsetInRootGridY + imageOffsetY;

            // 更新摇杆指示器大小
            LeftJoystickIndicator.Width = _currentJoystickSize * scale;
            LeftJoystickIndicator.Height = _currentJoystickSize * scale;
            RightJoystickIndicator.Width = _currentJoystickSize * scale;
            RightJoystickIndicator.Height = _currentJoystickSize * scale;

            // 计算移动范围（摇杆半径的50%）
            var joystickRadius = (_currentJoystickSize * scale) / 2;
            // The indicator may travel JoystickDisplayScale times the displayed radius from its
            // centre. With a scale of about 1.1236, the radius is 137 × 1.1236 / 2 ≈ 76.97, so the
            // move range is ≈ 38.48.
            var moveRange = joystickRadius * JoystickDisplayScale;
            LeftJoystickIndicator.MoveRange = moveRange;
            RightJoystickIndicator.MoveRange = moveRange;

            // 更新左摇杆位置（Margin是相对于父容器的）
            var leftX = overlayOffsetX + (_currentLeftJoystickCenterX * scale) - (_currentJoystickSize * scale) / 2;
            var leftY = overlayOffsetY + (_currentLeftJoystickCenterY * scale) - (_currentJoystickSize * scale) / 2;
            // Subtracting half the indicator size turns the scaled centre point into a top-left
            // Margin, because both indicators are aligned Left/Top in XAML.
            LeftJoystickIndicator.Margin = new Thickness(leftX, leftY, 0, 0);

            // 更新右摇杆位置
            var rightX = overlayOffsetX + (_currentRightJoystickCenterX * scale) - (_currentJoystickSize * scale) / 2;
            // Same calculation as for the left stick, using the right centre. The size and move
            // range are shared, because all layouts use one stick size.
            var rightY = overlayOffsetY + (_currentRightJoystickCenterY * scale) - (_currentJoystickSize * scale) / 2;
            RightJoystickIndicator.Margin = new Thickness(rightX, rightY, 0, 0);

            // 更新OverlayGrid的大小（显式设置，覆盖Stretch）
            OverlayGrid.Width = imageDisplayWidth;
            OverlayGrid.Height = imageDisplayHeight;
        }

        /// <summary>
        /// 根据设备型号ID更新摇杆配置
        /// </summary>
        private void UpdateJoystickConfig(string modelId)
        {
            // Matching is exact and case-sensitive on ModelId. Any string not listed below,
            // including null, falls to the F1 layout. A new model needs its constants, a case here
            // and a case in the base-image switch of LoadImagesFromMapping.
            switch (modelId)
            {
                case "G5Pro V2":
                    _currentJoystickSize = G5ProV2JoystickSize;
                    _currentLeftJoystickCenterX = G5ProV2LeftJoystickCenterX;
                    _currentLeftJoystickCenterY = G5ProV2LeftJoystickCenterY;
                    _currentRightJoystickCenterX = G5ProV2RightJoystickCenterX;
                    _currentRightJoystickCenterY = G5ProV2RightJoystickCenterY;
                    _currentImageWidth = G5ProV2ImageWidth;
                    _currentImageHeight = G5ProV2ImageHeight;
                    break;
                    
                case "G50 8K":
                    _currentJoystickSize = G508KJoystickSize;
                    _currentLeftJoystickCenterX = G508KLeftJoystickCenterX;
                    _currentLeftJoystickCenterY = G508KLeftJoystickCenterY;
                    _currentRightJoystickCenterX = G508KRightJoystickCenterX;
                    _currentRightJoystickCenterY = G508KRightJoystickCenterY;
                    _currentImageWidth = G508KImageWidth;
                    _currentImageHeight = G508KImageHeight;
                    break;
                    
                case "G80 TS":
                    _currentJoystickSize = G80TSJoystickSize;
                    _currentLeftJoystickCenterX = G80TSLeftJoystickCenterX;
                    _currentLeftJoystickCenterY = G80TSLeftJoystickCenterY;
                    _currentRightJoystickCenterX = G80TSRightJoystickCenterX;
                    _currentRightJoystickCenterY = G80TSRightJoystickCenterY;
                    _currentImageWidth = G80TSImageWidth;
                    _currentImageHeight = G80TSImageHeight;
                    break;
                    
                case "G60":
                    _currentJoystickSize = G60JoystickSize;
                    _currentLeftJoystickCenterX = G60LeftJoystickCenterX;
                    _currentLeftJoystickCenterY = G60LeftJoystickCenterY;
                    _currentRightJoystickCenterX = G60RightJoystickCenterX;
                    _currentRightJoystickCenterY = G60RightJoystickCenterY;
                    _currentImageWidth = G60ImageWidth;
                    _currentImageHeight = G60ImageHeight;
                    break;
                    
                case "G3V2":
                    _currentJoystickSize = G3V2JoystickSize;
                    _currentLeftJoystickCenterX = G3V2LeftJoystickCenterX;
                    _currentLeftJoystickCenterY = G3V2LeftJoystickCenterY;
                    _currentRightJoystickCenterX = G3V2RightJoystickCenterX;
                    _currentRightJoystickCenterY = G3V2RightJoystickCenterY;
                    _currentImageWidth = G3V2ImageWidth;
                    _currentImageHeight = G3V2ImageHeight;
                    break;
                    
                case "G3 Ultra 8K":
                    _currentJoystickSize = G3Ultra8KJoystickSize;
                    _currentLeftJoystickCenterX = G3Ultra8KLeftJoystickCenterX;
                    _currentLeftJoystickCenterY = G3Ultra8KLeftJoystickCenterY;
                    _currentRightJoystickCenterX = G3Ultra8KRightJoystickCenterX;
                    _currentRightJoystickCenterY = G3Ultra8KRightJoystickCenterY;
                    _currentImageWidth = G3Ultra8KImageWidth;
                    _currentImageHeight = G3Ultra8KImageHeight;
                    break;
                    
                case "F1":
                default:
                    _currentJoystickSize = F1JoystickSize;
                    _currentLeftJoystickCenterX = F1LeftJoystickCenterX;
                    _currentLeftJoystickCenterY = F1LeftJoystickCenterY;
                    _currentRightJoystickCenterX = F1RightJoystickCenterX;
                    _currentRightJoystickCenterY = F1RightJoystickCenterY;
                    _currentImageWidth = F1ImageWidth;
                    _currentImageHeight = F1ImageHeight;
                    break;
            }

            // 更新摇杆位置
            UpdateJoystickPositions();
        }

        /// <summary>
        /// 根据设备VID和PID加载对应的图片集合
        /// </summary>
        public void LoadImagesForDevice(ushort vid, ushort pid)
        {
            // If no mapping matches the pair, nothing changes: the images and layout already shown
            // stay. The F1 fallback used by LoadImagesForDeviceMode does not apply here.
            var mapping = GamepadKeyTestMapping.GetMappingByVidPid(vid, pid);
            if (mapping == null)
                return;

            LoadImagesFromMapping(mapping);
        }
        
        /// <summary>
        /// 根据deviceMode加载对应的图片集合
        /// </summary>
        public void LoadImagesForDeviceMode(string deviceMode)
        {
            // This is reached from the DeviceMode callback and can also be called directly. Both
            // routes end in LoadImagesFromMapping when a mapping exists.
            var mapping = GamepadKeyTestMapping.GetMappingByDeviceMode(deviceMode);
            if (mapping == null)
            {
                // 如果找不到映射，回退到F1默认图片
                LoadF1Images();
                // The fallback shows no Fn or Turbo picture, as the F1 default has none, and
                // takes the F1 stick layout, so nothing of a model shown before stays.
                FnImageSource = null;
                TurboImageSource = null;
                UpdateJoystickConfig("F1");
                return;
            }

            LoadImagesFromMapping(mapping);
        }
        
        /// <summary>
        /// 从映射配置加载图片
        /// </summary>
        private void LoadImagesFromMapping(GamepadKeyTestMapping mapping)
        {
            try
            {
                // The mapping's ImageBasePath is used only for the button images. The base
                // picture's folder is fixed below.
                var imagePath = mapping.ImageBasePath;
                
                // 根据设备型号动态加载基础图片
                string baseImageFileName;
                // Chooses the base picture file name by ModelId, using the same exact string
                // matching as UpdateJoystickConfig, with unknown IDs falling back to the F1
                // picture.
                switch (mapping.ModelId)
                {
                    case "F1":
                        baseImageFileName = "vid_0x1002-pid_0x2026.png";
                        break;
                    case "G50 8K":
                        baseImageFileName = "vid_0x1001-pid_0x2017.png";
                        break;
                    case "G5Pro V2":
                        baseImageFileName = "vid_0x1006-pid_0x200C.png";
                        break;
                    case "G60":
                        baseImageFileName = "vid_0x1006-pid_0x2015.png";
                        break;
                    case "G80 TS":
                        baseImageFileName = "vid_0x1006-pid_0x2010.png";
                        break;
                    case "G3V2":
                        baseImageFileName = "vid_0x1006-pid_0x2011.png";
                        break;
                    case "G3 Ultra 8K":
                        baseImageFileName = "vid_0x1006-pid_0x2028.png";
                        break;
                    default:
                        // 默认使用F1图片
                        baseImageFileName = "vid_0x1002-pid_0x2026.png";
                        break;
                }
                
                // The base picture is always loaded from the F1ImageBasePath folder, whatever
                // folder the mapping names for its buttons.
                // 加载基础图片
                BaseImageSource = new BitmapImage(new Uri($"{F1ImageBasePath}/{baseImageFileName}"));

                // 加载按键图片
                AImageSource = TryLoadImage(imagePath, mapping.ButtonImages, GamepadKeyType.A);
                BImageSource = TryLoadImage(imagePath, mapping.ButtonImages, GamepadKeyType.B);
                XImageSource = TryLoadImage(imagePath, mapping.ButtonImages, GamepadKeyType.X);
                YImageSource = TryLoadImage(imagePath, mapping.ButtonImages, GamepadKeyType.Y);
                // LB and RB take the L1 and R1 keys.
                LBImageSource = TryLoadImage(imagePath, mapping.ButtonImages, GamepadKeyType.L1);
                RBImageSource = TryLoadImage(imagePath, mapping.ButtonImages, GamepadKeyType.R1);
                UpImageSource = TryLoadImage(imagePath, mapping.ButtonImages, GamepadKeyType.Up);
                DownImageSource = TryLoadImage(imagePath, mapping.ButtonImages, GamepadKeyType.Down);
                LeftImageSource = TryLoadImage(imagePath, mapping.ButtonImages, GamepadKeyType.Left);
                RightImageSource = TryLoadImage(imagePath, mapping.ButtonImages, GamepadKeyType.Right);
                SelectImageSource = TryLoadImage(imagePath, mapping.ButtonImages, GamepadKeyType.Select);
                StartImageSource = TryLoadImage(imagePath, mapping.ButtonImages, GamepadKeyType.Start);
                HomeImageSource = TryLoadImage(imagePath, mapping.ButtonImages, GamepadKeyType.Home);
                FnImageSource = TryLoadImage(imagePath, mapping.ButtonImages, GamepadKeyType.Fn);
                TurboImageSource = TryLoadImage(imagePath, mapping.ButtonImages, GamepadKeyType.Turbo);
                M3ImageSource = TryLoadImage(imagePath, mapping.ButtonImages, GamepadKeyType.M3);
                M4ImageSource = TryLoadImage(imagePath, mapping.ButtonImages, GamepadKeyType.M4);
                MLImageSource = TryLoadImage(imagePath, mapping.ButtonImages, GamepadKeyType.ML);
                MRImageSource = TryLoadImage(imagePath, mapping.ButtonImages, GamepadKeyType.MR);

                // 根据设备型号更新摇杆配置
                UpdateJoystickConfig(mapping.ModelId);
            }
            catch (Exception ex)
            {
                // Errors are logged to debug output and swallowed, so a bad mapping never
                // propagates out of the DeviceMode callback.
                System.Diagnostics.Debug.WriteLine($"加载手柄图片集合失败: {ex.Message}");
            }
        }

        /// <summary>
        /// Builds the URI as basePath, a slash, then the file name. A basePath ending in a slash
        /// would therefore produce a doubled separator.
        /// </summary>
        private static ImageSource TryLoadImage(string basePath, Dictionary<GamepadKeyType, string> buttonImages, GamepadKeyType key)
        {
            // The lookup sits outside the try. If buttonImages is null, the exception reaches the
            // try in LoadImagesFromMapping, which then stops assigning the remaining properties.
            if (!buttonImages.TryGetValue(key, out var imageFileName))
                return null;

            try
            {
                return new BitmapImage(new Uri($"{basePath}/{imageFileName}"));
            }
            catch (Exception ex)
            {
                // A failure is logged with the file name, and null is returned so that one missing
                // file affects only its own overlay.
                System.Diagnostics.Debug.WriteLine($"加载图片失败 {imageFileName}: {ex.Message}");
                return null;
            }
        }
    }
}

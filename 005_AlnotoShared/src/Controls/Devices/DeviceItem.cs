/*
 * A button that shows a DeviceModel and opens an information popup from a named part of its
 * template. When the template is applied, it subscribes to the Click event of PART_InfoButton. The
 * click handler then opens whatever Popup that button carries in its Tag. UpdateCommand is only
 * stored here for the template to bind.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using Alnoto.Shared.Models.Devices;


namespace Alnoto.Shared.Controls.Devices
{
    /// <summary>
    /// 게임패드 장치 항목 컨트롤
    /// PART_InfoButton 템플릿 자식의 Click을 받아 장치 정보 팝업을 연다.
    /// </summary>
    public class DeviceItem : Button
    {
        public static readonly DependencyProperty DeviceProperty =
            DependencyProperty.Register("Device", typeof(DeviceModel), typeof(DeviceItem));

        public static readonly DependencyProperty UpdateCommandProperty =
            DependencyProperty.Register("UpdateCommand", typeof(ICommand), typeof(DeviceItem));

        /// <summary>
        /// 표시할 장치 모델
        /// </summary>
        public DeviceModel Device
        {
            get => (DeviceModel)GetValue(DeviceProperty);
            set => SetValue(DeviceProperty, value);
        }

        /// <summary>
        /// 장치 갱신 명령
        /// </summary>
        public ICommand UpdateCommand
        {
            get => (ICommand)GetValue(UpdateCommandProperty);
            set => SetValue(UpdateCommandProperty, value);
        }

        /// <summary>
        /// WPF 컨트롤 등록 및 기본 스타일 설정
        /// </summary>
        static DeviceItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DeviceItem), new FrameworkPropertyMetadata(typeof(DeviceItem)));
        }

        /// <summary>
        /// 템플릿 적용 후 PART_InfoButton 템플릿 자식을 찾아 Click 핸들러를 등록한다.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // If the template has no PART_InfoButton, or that part is not a Button, the item works
            // without a popup; each template application adds another Click subscription.
            if (GetTemplateChild("PART_InfoButton") is Button infoButton)
            {
                infoButton.Click += OnInfoButtonClick;
            }
        }

        /// <summary>
        /// PART_InfoButton Click 이벤트 핸들러 - 버튼의 Tag에 지정된 Popup을 버튼 기준으로 연다
        /// </summary>
        private void OnInfoButtonClick(object sender, RoutedEventArgs e)
        {
            if (sender is Button infoButton && infoButton.Tag is Popup popup)
            {
                popup.PlacementTarget = infoButton;
                // Left placement puts the popup's right edge at the button's left edge with their
                // top edges aligned. Shifting it right by the button's width and down by the
                // button's height plus 5 leaves the popup's right edge in line with the button's
                // right edge and its top 5 pixels below the button's bottom.
                popup.Placement = PlacementMode.Left;
                popup.HorizontalOffset = infoButton.ActualWidth;
                popup.VerticalOffset = infoButton.ActualHeight + 5;
                // With StaysOpen set to false, the popup closes when a click lands outside it.
                popup.StaysOpen = false;
                popup.IsOpen = true;
            }
        }
    }
}

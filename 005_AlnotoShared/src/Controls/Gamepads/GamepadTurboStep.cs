/*
 * A button that stands for one turbo speed step: CurrentSpeed is the level it represents and
 * SpeedLevel is the level currently selected. IsLight is recalculated whenever either changes.
 * A click raises the bubbling SelectionChanged event with CurrentSpeed as its source, for the
 * enclosing GamepadTurboSpeed to handle.
 */
using System.Windows;
using System.Windows.Controls;

namespace Alnoto.Shared.Controls.Gamepads
{
    /// <summary>
    /// 게임패드 Turbo 속도 단계 버튼 컨트롤
    /// 클릭 시 현재 속도 레벨을 이벤트로 전송하여 선택 상태 관리
    /// </summary>
    public class GamepadTurboStep : Button
    {
        /// <summary>
        /// Bubbling lets ancestors such as GamepadTurboSpeed handle the event without subscribing
        /// to each step.
        /// </summary>
        public static readonly RoutedEvent SelectionChangedEvent =
            EventManager.RegisterRoutedEvent("SelectionChanged",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(GamepadTurboStep));

        public static readonly DependencyProperty CurrentSpeedProperty =
            DependencyProperty.Register("CurrentSpeed",
                typeof(int),
                typeof(GamepadTurboStep),
                new PropertyMetadata(0, OnSpeedLevelChanged));

        /// <summary>
        /// SpeedLevel and CurrentSpeed share one change callback, so IsLight follows either.
        /// </summary>
        public static readonly DependencyProperty SpeedLevelProperty =
            DependencyProperty.Register("SpeedLevel",
                typeof(int),
                typeof(GamepadTurboStep),
                new PropertyMetadata(0, OnSpeedLevelChanged));

        public static readonly DependencyProperty IsLightProperty =
            DependencyProperty.Register("IsLight",
                typeof(bool),
                typeof(GamepadTurboStep),
                new PropertyMetadata(false));

        /// <summary>
        /// 선택 변경 이벤트 (버블링)
        /// </summary>
        public event RoutedEventHandler SelectionChanged
        {
            add => AddHandler(SelectionChangedEvent, value);
            remove => RemoveHandler(SelectionChangedEvent, value);
        }

        /// <summary>
        /// 현재 속도 레벨
        /// </summary>
        public int CurrentSpeed
        {
            get => (int)GetValue(CurrentSpeedProperty);
            set => SetValue(CurrentSpeedProperty, value);
        }

        /// <summary>
        /// 선택된 속도 레벨
        /// CurrentSpeed <= SpeedLevel일 때 IsLight = true
        /// </summary>
        public int SpeedLevel
        {
            get => (int)GetValue(SpeedLevelProperty);
            set => SetValue(SpeedLevelProperty, value);
        }

        /// <summary>
        /// 속도 레벨 변경 시 IsLight 자동 계산
        /// </summary>
        private static void OnSpeedLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is GamepadTurboStep step)
            {
                // Example: with steps for speeds 1 to 5 and SpeedLevel 3, steps 1, 2 and 3 light
                // up and steps 4 and 5 stay dark. The callback does not run while both keep their
                // defaults, so IsLight starts out false.
                step.IsLight = step.CurrentSpeed <= step.SpeedLevel;
            }
        }

        /// <summary>
        /// IsLight: CurrentSpeed가 SpeedLevel 이하인 경우 true
        /// </summary>
        public bool IsLight
        {
            get => (bool)GetValue(IsLightProperty);
            set => SetValue(IsLightProperty, value);
        }

        /// <summary>
        /// WPF 컨트롤 등록 및 기본 스타일 설정
        /// </summary>
        static GamepadTurboStep()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GamepadTurboStep), new FrameworkPropertyMetadata(typeof(GamepadTurboStep)));
        }

        /// <summary>
        /// 클릭 이벤트 - 선택 변경 이벤트 발생
        /// </summary>
        protected override void OnClick()
        {
            // base.OnClick is not called, so the button's own Click event and Command do not fire,
            // and SelectionChanged is the only notification a click produces.
            var args = new RoutedEventArgs(SelectionChangedEvent, CurrentSpeed);
            RaiseEvent(args);
        }
    }
}

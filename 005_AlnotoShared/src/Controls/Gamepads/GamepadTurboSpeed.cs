/*
 * Hosts GamepadTurboStep buttons through its template and turns a click on any of them into a call
 * to SelectSpeedCommand. Each step raises a bubbling SelectionChanged event that carries its
 * CurrentSpeed as the event source, and this control listens for that event on itself. The
 * increase, decrease and speed-level properties are only stored here for the template and bindings
 * to use.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Alnoto.Shared.Controls.Gamepads
{
    /// <summary>
    /// 게임패드 Turbo 속도 컨트롤
    /// 여러 GamepadTurboStep을 포함하여 단계별 속도 조절 가능
    /// </summary>
    public class GamepadTurboSpeed : Control
    {
        public static readonly DependencyProperty IncreaseCommandProperty =
            DependencyProperty.Register("IncreaseCommand",
                typeof(ICommand),
                typeof(GamepadTurboSpeed));

        public static readonly DependencyProperty DecreaseCommandProperty =
            DependencyProperty.Register("DecreaseCommand",
                typeof(ICommand),
                typeof(GamepadTurboSpeed));

        public static readonly DependencyProperty SelectSpeedCommandProperty =
            DependencyProperty.Register("SelectSpeedCommand",
                typeof(ICommand),
                typeof(GamepadTurboSpeed));

        public static readonly DependencyProperty SpeedLevelProperty =
            DependencyProperty.Register("SpeedLevel",
                typeof(int),
                typeof(GamepadTurboSpeed),
                new PropertyMetadata(0));

        public ICommand IncreaseCommand
        {
            get => (ICommand)GetValue(IncreaseCommandProperty);
            set => SetValue(IncreaseCommandProperty, value);
        }

        public ICommand DecreaseCommand
        {
            get => (ICommand)GetValue(DecreaseCommandProperty);
            set => SetValue(DecreaseCommandProperty, value);
        }

        public ICommand SelectSpeedCommand
        {
            get => (ICommand)GetValue(SelectSpeedCommandProperty);
            set => SetValue(SelectSpeedCommandProperty, value);
        }
        
        public int SpeedLevel
        {
            get => (int)GetValue(SpeedLevelProperty);
            set => SetValue(SpeedLevelProperty, value);
        }

        /// <summary>
        /// WPF 컨트롤 등록 및 기본 스타일 설정
        /// </summary>
        static GamepadTurboSpeed()
        {
            // Makes WPF look up this control's default style, and with it the template, by the
            // GamepadTurboSpeed type key.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GamepadTurboSpeed), new FrameworkPropertyMetadata(typeof(GamepadTurboSpeed)));
        }

        /// <summary>
        /// 템플릿 적용 시 이벤트 핸들러 등록
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The handler is registered on this control rather than on a template part, so it
            // catches the event bubbling up from any step; a template applied again replaces the
            // registration instead of adding a second one.
            RemoveHandler(GamepadTurboStep.SelectionChangedEvent, new RoutedEventHandler(OnStepSelected));
            AddHandler(GamepadTurboStep.SelectionChangedEvent, new RoutedEventHandler(OnStepSelected));
        }

        /// <summary>
        /// 단계 선택 이벤트 핸들러
        /// </summary>
        private void OnStepSelected(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the clicked step's CurrentSpeed as a boxed int, because the step
            // passes that value as the event source. SelectSpeedCommand must be set before any
            // step is clicked, and CanExecute is not consulted.
            SelectSpeedCommand.Execute(e.OriginalSource);
        }
    }
}

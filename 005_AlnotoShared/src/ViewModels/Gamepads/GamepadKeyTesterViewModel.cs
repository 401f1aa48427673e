/*
 * Mirrors the live state of a gamepad in bindable properties: one flag per digital button, an X/Y
 * byte pair per stick and a byte per trigger. Every input event enters through HandleKeyAction,
 * which moves onto the WPF UI thread if needed and then hands the event to ProcessAction.
 * ProcessAction routes the event by its runtime type to one of three update helpers. Each helper
 * maps the key to its property, and the generated setters raise change notifications for bound
 * views. Reset puts every property back to the resting values the fields start with.
 */
using Alnoto.Infrastructure.Attributes.Gamepads;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Alnoto.Shared.ViewModels.Gamepads
{
    /// <summary>
    /// 游戏手柄按键测试 ViewModel
    /// 用于在 WPF IDE 中显示各按键状态
    /// </summary>
    public partial class GamepadKeyTesterViewModel : ObservableObject
    {
        // 字母按键状态
        [ObservableProperty]
        private bool _isAPressed;

        [ObservableProperty]
        private bool _isBPressed;

        [ObservableProperty]
        private bool _isXPressed;

        [ObservableProperty]
        private bool _isYPressed;

        // 肩键状态
        [ObservableProperty]
        private bool _isL1Pressed;

        [ObservableProperty]
        private bool _isR1Pressed;

        // 方向键状态
        [ObservableProperty]
        private bool _isUpPressed;

        [ObservableProperty]
        private bool _isDownPressed;

        [ObservableProperty]
        private bool _isLeftPressed;

        [ObservableProperty]
        private bool _isRightPressed;

        // 系统键状态
        [ObservableProperty]
        private bool _isSelectPressed;

        [ObservableProperty]
        private bool _isStartPressed;

        [ObservableProperty]
        private bool _isHomePressed;

        // Fn 和特殊键状态
        [ObservableProperty]
        private bool _isFnPressed;

        [ObservableProperty]
        private bool _isTurboPressed;

        // 背键（M3/M4/ML/MR）状态
        [ObservableProperty]
        private bool _isM3Pressed;

        [ObservableProperty]
        private bool _isM4Pressed;

        [ObservableProperty]
        private bool _isMLPressed;

        [ObservableProperty]
        private bool _isMRPressed;

        // 摇杆按键状态
        [ObservableProperty]
        private bool _isL3Pressed;

        [ObservableProperty]
        private bool _isR3Pressed;

        // 摇杆轴值
        [ObservableProperty]
        private byte _leftJoystickX = 128;

        /// <summary>
        /// Sticks rest at 128 on both axes, the middle of the 0 to 255 byte range, while the
        /// triggers below start at 0, fully released; Reset restores exactly these values.
        /// </summary>
        [ObservableProperty]
        private byte _leftJoystickY = 128;

        [ObservableProperty]
        private byte _rightJoystickX = 128;

        [ObservableProperty]
        private byte _rightJoystickY = 128;

        // 扳机值
        [ObservableProperty]
        private byte _leftTriggerValue;

        [ObservableProperty]
        private byte _rightTriggerValue;

        /// <summary>
        /// 处理按键动作，更新对应的状态
        /// </summary>
        /// <param name="action">按键动作</param>
        public void HandleKeyAction(GamepadKeyAction action)
        {
            // Application.Current is null when no WPF application is running, so the
            // null-conditional check lets the event be processed directly on the calling thread
            // instead of throwing.
            if (System.Windows.Application.Current?.Dispatcher != null && !System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                // Invoke is synchronous, so the input thread blocks until the UI thread has
                // applied the change; the return stops the action from being processed a second
                // time below.
                System.Windows.Application.Current.Dispatcher.Invoke(() => ProcessAction(action));
                return;
            }
            ProcessAction(action);
        }

        private void ProcessAction(GamepadKeyAction action)
        {
            // Actions of any other type fall through the switch and change nothing.
            switch (action)
            {
                case GamepadBasicKeyAction basicAction:
                    // Only the Down state counts as pressed; every other key state clears the
                    // flag.
                    UpdateButtonState(basicAction.Key, basicAction.KeyState == GamepadKeyState.KeyDown);
                    break;
                case GamepadTriggerKeyAction triggerAction:
                    UpdateTriggerValue(triggerAction.Key, triggerAction.CalibratedValue);
                    break;
                case GamepadRockerKeyAction rockerAction:
                    UpdateJoystickPosition(rockerAction.Key, rockerAction.CalibratedX, rockerAction.CalibratedY);
                    break;
            }
        }

        /// <summary>
        /// 更新按钮按下状态
        /// </summary>
        private void UpdateButtonState(GamepadKeyType key, bool isPressed)
        {
            // Keys without a case here, L2 and R2 among them, leave all flags unchanged.
            switch (key)
            {
                case GamepadKeyType.A:
                    // The generated setter raises PropertyChanged only when the value differs, so
                    // a repeated Down for a held button sends no extra notification.
                    IsAPressed = isPressed;
                    break;
                case GamepadKeyType.B:
                    IsBPressed = isPressed;
                    break;
                case GamepadKeyType.X:
                    IsXPressed = isPressed;
                    break;
                case GamepadKeyType.Y:
                    IsYPressed = isPressed;
                    break;
                case GamepadKeyType.L1:
                    IsL1Pressed = isPressed;
                    break;
                case GamepadKeyType.R1:
                    IsR1Pressed = isPressed;
                    break;
                case GamepadKeyType.Up:
                    IsUpPressed = isPressed;
                    break;
                case GamepadKeyType.Down:
                    IsDownPressed = isPressed;
                    break;
                case GamepadKeyType.Left:
                    IsLeftPressed = isPressed;
                    break;
                case GamepadKeyType.Right:
                    IsRightPressed = isPressed;
                    break;
                case GamepadKeyType.Select:
                    IsSelectPressed = isPressed;
                    break;
                case GamepadKeyType.Start:
                    IsStartPressed = isPressed;
                    break;
                case GamepadKeyType.Home:
                    IsHomePressed = isPressed;
                    break;
                case GamepadKeyType.Fn:
                // Fn and FnCombo share one flag: pressing Fn, then pressing and releasing FnCombo,
                // shows Fn as released although Fn is still held.
                case GamepadKeyType.FnCombo:
                    IsFnPressed = isPressed;
                    break;
                case GamepadKeyType.Turbo:
                    IsTurboPressed = isPressed;
                    break;
                case GamepadKeyType.M3:
                    IsM3Pressed = isPressed;
                    break;
                case GamepadKeyType.M4:
                    IsM4Pressed = isPressed;
                    break;
                case GamepadKeyType.ML:
                    IsMLPressed = isPressed;
                    break;
                case GamepadKeyType.MR:
                    IsMRPressed = isPressed;
                    break;
                case GamepadKeyType.L3:
                    IsL3Pressed = isPressed;
                    break;
                case GamepadKeyType.R3:
                    IsR3Pressed = isPressed;
                    break;
            }
        }

        /// <summary>
        /// 更新扳机值
        /// </summary>
        private void UpdateTriggerValue(GamepadKeyType key, byte value)
        {
            // Trigger actions for any key other than L2 or R2 are dropped.
            switch (key)
            {
                case GamepadKeyType.L2:
                    LeftTriggerValue = value;
                    break;
                case GamepadKeyType.R2:
                    RightTriggerValue = value;
                    break;
            }
        }

        /// <summary>
        /// 更新摇杆位置
        /// </summary>
        private void UpdateJoystickPosition(GamepadKeyType key, byte x, byte y)
        {
            switch (key)
            {
                // X and Y are assigned one after the other, each raising its own notification, so
                // a handler reacting to the X change still sees the old Y.
                case GamepadKeyType.L3D:
                    LeftJoystickX = x;
                    LeftJoystickY = y;
                    break;
                case GamepadKeyType.R3D:
                    RightJoystickX = x;
                    RightJoystickY = y;
                    break;
            }
        }

        /// <summary>
        /// 重置所有按键状态
        /// </summary>
        public void Reset()
        {
            // Reset assigns the properties on the calling thread without going through the
            // dispatcher, so a caller off the UI thread must marshal the call itself.
            IsAPressed = false;
            IsBPressed = false;
            IsXPressed = false;
            IsYPressed = false;
            IsL1Pressed = false;
            IsR1Pressed = false;
            IsUpPressed = false;
            IsDownPressed = false;
            IsLeftPressed = false;
            IsRightPressed = false;
            IsSelectPressed = false;
            IsStartPressed = false;
            IsHomePressed = false;
            IsFnPressed = false;
            IsTurboPressed = false;
            IsM3Pressed = false;
            IsM4Pressed = false;
            IsMLPressed = false;
            IsMRPressed = false;
            IsL3Pressed = false;
            IsR3Pressed = false;
            // 128 matches the stick field initialisers, so after Reset the view shows the same
            // centred sticks as a new instance.
            LeftJoystickX = 128;
            LeftJoystickY = 128;
            RightJoystickX = 128;
            RightJoystickY = 128;
            // Triggers return to 0, their released value, matching their default-initialised
            // fields.
            LeftTriggerValue = 0;
            RightTriggerValue = 0;
        }
    }
}

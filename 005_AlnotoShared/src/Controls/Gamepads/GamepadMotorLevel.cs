/*
 * Turns a click on any motor step inside this control's template into a motor level. A step's
 * bubbling SelectionChanged event is caught here. Its step number is mapped through
 * MotorLevelHelper.GearToLevel, and the result lands in MotorLevel, which binds two-way by
 * default.
 */
using System.Windows;
using System.Windows.Controls;
using Alnoto.Shared.Helpers.Device;

namespace Alnoto.Shared.Controls.Gamepads;

public class GamepadMotorLevel : Control
{
    public static readonly DependencyProperty AlignmentProperty = DependencyProperty.Register(nameof(Alignment),
        typeof(HorizontalAlignment), typeof(GamepadMotorLevel),
        new FrameworkPropertyMetadata(HorizontalAlignment.Left, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public static readonly DependencyProperty MotorLevelProperty = DependencyProperty.Register(nameof(MotorLevel),
        typeof(int), typeof(GamepadMotorLevel),
        new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    static GamepadMotorLevel()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(GamepadMotorLevel),
            new FrameworkPropertyMetadata(typeof(GamepadMotorLevel)));
    }

    public HorizontalAlignment Alignment
    {
        get => (HorizontalAlignment)GetValue(AlignmentProperty);
        set => SetValue(AlignmentProperty, value);
    }

    public int MotorLevel
    {
        get => (int)GetValue(MotorLevelProperty);
        set => SetValue(MotorLevelProperty, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // The handler sits on this control rather than on each step, so every step in the template
        // reaches it by bubbling.
        AddHandler(GamepadMotorStep.SelectionChangedEvent, new RoutedEventHandler(OnChangeMotorLevel));
    }

    private void OnChangeMotorLevel(object sender, RoutedEventArgs e)
    {
        // The step number travels as the event's source object; anything that is not an int falls
        // back to step 0.
        var gear = e.OriginalSource is int i ? i : 0;
        var level = MotorLevelHelper.GearToLevel(gear);
        // SetCurrentValue changes the value without removing a binding set on MotorLevel.
        SetCurrentValue(MotorLevelProperty, level);
    }
}

/*
 * Implements one clickable step of a motor strength bar. A click reports the step's CurrentLevel
 * upward in a bubbling SelectionChanged event instead of the usual Click. Whenever MotorLevel
 * changes, the step decides whether it is lit by comparing its own number with the gear that
 * MotorLevelHelper.LevelToGear derives from that level.
 */
using System.Windows;
using System.Windows.Controls;
using Alnoto.Shared.Helpers.Device;
using Button = System.Windows.Controls.Button;

namespace Alnoto.Shared.Controls.Gamepads;

[TemplatePart(Name = "PART_Button1", Type = typeof(Button))]
[TemplatePart(Name = "PART_Button2", Type = typeof(Button))]
[TemplatePart(Name = "PART_Button3", Type = typeof(Button))]
[TemplatePart(Name = "PART_Button4", Type = typeof(Button))]
[TemplatePart(Name = "PART_Button5", Type = typeof(Button))]
public class GamepadMotorStep : Button
{
    public static readonly RoutedEvent SelectionChangedEvent =
        EventManager.RegisterRoutedEvent(nameof(SelectionChanged), RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(GamepadMotorStep));

    public static readonly DependencyProperty CurrentLevelProperty = DependencyProperty.Register(nameof(CurrentLevel),
        typeof(int), typeof(GamepadMotorStep),
        new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public static readonly DependencyProperty MotorLevelProperty = DependencyProperty.Register(nameof(MotorLevel),
        typeof(int), typeof(GamepadMotorStep),
        new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnMotorLevelChanged));

    public static readonly DependencyProperty IsLightProperty =
        DependencyProperty.Register(nameof(IsLight), typeof(bool),
            typeof(GamepadMotorStep), new PropertyMetadata(false));

    static GamepadMotorStep()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(GamepadMotorStep),
            new FrameworkPropertyMetadata(typeof(GamepadMotorStep)));
    }

    public event RoutedEventHandler SelectionChanged
    {
        add => AddHandler(SelectionChangedEvent, value);
        remove => RemoveHandler(SelectionChangedEvent, value);
    }

    public int CurrentLevel
    {
        get => (int)GetValue(CurrentLevelProperty);
        set => SetValue(CurrentLevelProperty, value);
    }

    public int MotorLevel
    {
        get => (int)GetValue(MotorLevelProperty);
        set => SetValue(MotorLevelProperty, value);
    }

    /// <summary>
    ///     点亮
    /// </summary>
    public bool IsLight
    {
        get => (bool)GetValue(IsLightProperty);
        set => SetValue(IsLightProperty, value);
    }

    protected override void OnClick()
    {
        // CurrentLevel is passed as the event source, which is how the parent's handler reads the
        // step number. base.OnClick is not called, so the Button's Click event and Command do not
        // fire.
        var arg = new RoutedEventArgs(SelectionChangedEvent, CurrentLevel);
        RaiseEvent(arg);
    }

    private static void OnMotorLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is GamepadMotorStep step)
        {
            // A step is lit when its number is at or below the current gear, so the lit steps form
            // a bar from the bottom up: with gear 3, steps 1 to 3 light and steps 4 and 5 stay
            // dark. Only a MotorLevel change recomputes this; changing CurrentLevel alone leaves
            // IsLight as it was.
            step.IsLight = step.CurrentLevel <= MotorLevelHelper.LevelToGear(step.MotorLevel);
        }
    }
}

/*
 * The dialog the gamepad settings screen opens as "GamepadCalibrateSensorView" while the gyro is
 * calibrated: what to do, and a button that ends the calibration.
 */
using System.Windows.Controls;

namespace Alnoto.Views.Dialogs;

public partial class GamepadCalibrateSensorView : UserControl
{
    public GamepadCalibrateSensorView()
    {
        InitializeComponent();
    }
}

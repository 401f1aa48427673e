/*
 * Converts between a stored curve point (a Tuple<double, double> in GamepadConfig) and the
 * System.Windows.Point the view models bind.
 */
using System.Windows;

namespace Alnoto.Extensions;

public static class PointExtensions
{
    public static Point Cvt(this Tuple<double, double> value) => new Point(value.Item1, value.Item2);

    public static Tuple<double, double> Cvt(this Point value) => Tuple.Create(value.X, value.Y);
}

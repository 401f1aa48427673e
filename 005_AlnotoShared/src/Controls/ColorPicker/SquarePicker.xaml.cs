/*
 * Code-behind for a square colour picker whose content comes from its XAML. It adds a picker mode,
 * which defaults to HSV, and a step size for arrow-key changes, which defaults to 1.
 */
using System.Windows;
using System.Windows.Controls;

using Alnoto.Shared.Controls.ColorPicker.Attributes;

namespace Alnoto.Shared.Controls.ColorPicker
{
    /// <summary>
    /// 사각형 색상 선택기 컨트롤
    /// </summary>
    public partial class SquarePicker : PickerControlBase
    {
        public static DependencyProperty PickerTypeProperty =
            DependencyProperty.Register("PickerType", typeof(PickerType), typeof(SquarePicker), new PropertyMetadata(PickerType.HSV));

        /// <summary>
        /// 키보드 방향키 단위 변경량
        /// </summary>
        public static readonly DependencyProperty SmallChangeProperty =
            DependencyProperty.Register("SmallChange", typeof(double), typeof(SquarePicker), new PropertyMetadata(1D));

        /// <summary>
        /// 색상 선택 모드 (기본 HSV)
        /// </summary>
        public PickerType PickerType
        {
            get => (PickerType)GetValue(PickerTypeProperty);
            set => SetValue(PickerTypeProperty, value);
        }
        
        /// <summary>
        /// 키보드 방향키 단위
        /// </summary>
        public double SmallChange
        {
            get => (double)GetValue(SmallChangeProperty);
            set => SetValue(SmallChangeProperty, value);
        }

        public SquarePicker()
        {
            // InitializeComponent builds the elements declared in the XAML and must run before any
            // of them are used.
            InitializeComponent();
        }
    }
}

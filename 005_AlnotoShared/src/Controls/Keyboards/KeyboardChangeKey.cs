/*
 * Button that carries one keyboard key value and a label, with its look taken from the default
 * style keyed to this class; both properties are plain dependency properties with no change logic.
 */
using System.Windows;
using System.Windows.Controls;
using Alnoto.Shared.Models.Keyboards;

namespace Alnoto.Shared.Controls.Keyboards
{
    public class KeyboardChangeKey : Button
    {
        /// <summary>
        /// Starts at UNSET, so a button with no key assigned can be told apart from one holding a
        /// real key.
        /// </summary>
        public static readonly DependencyProperty KeyValueProperty = DependencyProperty.Register(
            nameof(KeyValue),
            typeof(KeyboardNormalKeyType),
            typeof(KeyboardChangeKey),
            new PropertyMetadata(KeyboardNormalKeyType.UNSET)
        );
        public static readonly DependencyProperty PrimaryTextProperty = DependencyProperty.Register(
            nameof(PrimaryText),
            typeof(string),
            typeof(KeyboardChangeKey)
        );

        /// <summary>
        /// Points the default style lookup at this type, so the control uses its own theme template
        /// instead of the Button one.
        /// </summary>
        static KeyboardChangeKey()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(KeyboardChangeKey),
                new FrameworkPropertyMetadata(typeof(KeyboardChangeKey))
            );
        }

        public KeyboardNormalKeyType KeyValue
        {
            get { return (KeyboardNormalKeyType)GetValue(KeyValueProperty); }
            set { SetValue(KeyValueProperty, value); }
        }

        public string PrimaryText
        {
            get { return (string)GetValue(PrimaryTextProperty); }
            set { SetValue(PrimaryTextProperty, value); }
        }
    }
}

/*
 * Xamarin.Forms view that holds a scan configuration and hands a finished card scan, as a
 * CreditCardModel, to a command bound from XAML through its bindable properties.
 */
using System.Windows.Input;

using Xamarin.Forms;
using BelriTro.Models;

namespace BelriTro.Views
{
    public class CreditCardScanner : View
    {
        //This will give option to add these properties in XAML code.
        public static readonly BindableProperty ResultCommandParameterProperty = BindableProperty.Create(nameof(ResultCommandParameter), typeof(object), typeof(CreditCardScanner), null, BindingMode.OneWay);
        public static readonly BindableProperty ResultCommandProperty = BindableProperty.Create(nameof(ResultCommand), typeof(ICommand), typeof(CreditCardScanner), null, BindingMode.OneWay);


        public object ResultCommandParameter
        {
            get => GetValue(ResultCommandParameterProperty);
            set => SetValue(ResultCommandParameterProperty, value);
        }

        public ICommand ResultCommand
        {
            get => (ICommand)GetValue(ResultCommandProperty);
            set => SetValue(ResultCommandProperty, value);
        }

        /// <summary>
        /// Each view instance gets its own CardIOConfig object, created when the view is
        /// constructed.
        /// </summary>
        public CardIOConfig cardIOConfig = new CardIOConfig();

        public void OnScanCompleted(CreditCardModel ccModel)
        {
            // The scanned model itself is the command argument, and ResultCommand must be set
            // before any scan completes, since it is called without a null check.
            ResultCommand.Execute(ccModel);
        }
    }
}

/*
 * XAML markup extension that scales a design-time font size by the device screen width against a
 * 375-unit design width.
 */
using BelriTro;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriTro.Helpers
{
    /// <summary>
    /// フォントサイズ変換用マークアップ拡張
    /// </summary>
    [ContentProperty(nameof(FontSize))]
    public class FontSizeExtension : IMarkupExtension<double>
    {
        public double FontSize { get; set; }
        /// <summary>
        /// デザイン制作時の横幅
        /// </summary>
        private static readonly double rateWidth = 375;

        public double ProvideValue(IServiceProvider serviceProvider)
        {
            // For example, FontSize 15 on an App.ScreenWidth of 414 gives 15 / 375 × 414 = 16.56.
            var rateFont = FontSize / rateWidth;
            return App.ScreenWidth * rateFont;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return (this as IMarkupExtension<double>).ProvideValue(serviceProvider);
        }
    }
}

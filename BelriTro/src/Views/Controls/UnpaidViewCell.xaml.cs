/*
 * Builds in code an unpaid-fee row whose two checkboxes show ConsentStatus.Value, the second
 * inverted.
 */
using System;

using Xamarin.Forms;

using BelriTro.Converters;
using BelriTro.Helpers;

namespace BelriTro.Views.Controls
{
  public partial class UnpaidViewCell : Grid
  {
    /// <summary>
    /// Both checkboxes are created first because the label styles bind to them as sources.
    /// </summary>
    private void InitializeComponent()
    {
      agreeCheckBox = new CheckBox();
      disagreeCheckBox = new CheckBox();

      Padding = new Thickness(1, 8);
      this.BackgroundColor = (Color)Application.Current.Resources["BaseColor2"];
      Resources.Add("BooleanReverseConverter", new BooleanReverseConverter());
      Resources.Add("Base64ToImageConverter", new Base64ToImageConverter());
      Resources.Add("ImageSizeConverter", new ImageSizeConverter());

      var checkboxStyle = new Style(typeof(CheckBox))
      {
        Triggers =
        {
          new Trigger(typeof(CheckBox))
          {
            Property = CheckBox.IsCheckedProperty,
            Value = "True",
            Setters =
            {
              new Setter { Property = CheckBox.IsEnabledProperty, Value = false },
            },
          },
          new Trigger(typeof(CheckBox))
          {
            Property = CheckBox.IsCheckedProperty,
            Value = "False",
            Setters =
            {
              new Setter { Property = CheckBox.IsEnabledProperty, Value = true },
            },
          },
          new DataTrigger(typeof(CheckBox))
          {
            Binding = new Binding("ZenroRia.Value"),
            Value = "false",
            Setters =
            {
              new Setter { Property = CheckBox.ColorProperty, Value = (Color)Application.Current.Resources["MainColor"] },
            },
          },
          new DataTrigger(typeof(CheckBox))
          {
            Binding = new Binding("ZenroRia.Value"),
            Value = "true",
            Setters =
            {
              new Setter { Property = CheckBox.ColorProperty, Value = (Color)Application.Current.Resources["EZMainColor"] },
            },
          },
        },
        Setters =
        {
          new Setter { Property = CheckBox.VerticalOptionsProperty, Value = LayoutOptions.Center },
          new Setter { Property = CheckBox.HorizontalOptionsProperty, Value = LayoutOptions.Start },
        },
      };

      OnPlatform<Thickness> checkboxMargin = new OnPlatform<Thickness>
      {
        Android = new Thickness(0, 8),
        iOS = new Thickness(-14, 0, 0, 0),
      };

      Resources.Add("checkboxStyle", checkboxStyle);
      Resources.Add("CheckboxMargin", checkboxMargin);

      var labelCheckboxStyle = new Style(typeof(Label))
      {
        Setters =
        {
          new Setter { Property = Label.MarginProperty, Value = (Thickness)checkboxMargin },
          new Setter { Property = Label.VerticalOptionsProperty, Value = LayoutOptions.Center },
          new Setter { Property = Label.FontSizeProperty, Value = new FontSizeExtension() { FontSize = (double)Application.Current.Resources["DescriptionFontSize"] }.ProvideValue(null) },
          new Setter { Property = Label.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
          new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start },
        },
      };

      Resources.Add("labelCheckboxStyle", labelCheckboxStyle);

      var labelAgreeCheckboxStyle = new Style(typeof(Label))
      {
        BasedOn = (Style)Resources["labelCheckboxStyle"],
        Triggers =
        {
          new MultiTrigger(typeof(Label))
          {
            Conditions =
            {
              new BindingCondition
              {
                Binding = new Binding { Source = agreeCheckBox, Path = "IsChecked" },
                Value = "true",
              },
              new BindingCondition
              {
                Binding = new Binding("ZenroRia.Value"),
                Value = "false",
              },
            },
            Setters =
            {
              new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
              new Setter { Property = Label.TextColorProperty, Value = (Color)Application.Current.Resources["MainColor"] },
              new Setter { Property = Label.IsEnabledProperty, Value = false },
            },
          },
          new MultiTrigger(typeof(Label))
          {
            Conditions =
            {
              new BindingCondition
              {
                Binding = new Binding { Source = agreeCheckBox, Path = "IsChecked" },
                Value = "true",
              },
              new BindingCondition
              {
                Binding = new Binding("ZenroRia.Value"),
                Value = "true",
              },
            },
            Setters =
            {
              new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
              new Setter { Property = Label.TextColorProperty, Value = (Color)Application.Current.Resources["EZMainColor"] },
              new Setter { Property = Label.IsEnabledProperty, Value = false },
            }
          },
          new MultiTrigger(typeof(Label))
          {
            Conditions =
            {
              new BindingCondition
              {
                Binding = new Binding { Source = agreeCheckBox, Path = "IsChecked" },
                Value = "false",
              },
            },
            Setters =
            {
              new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.None },
              new Setter { Property = Label.TextColorProperty, Value = (Color)Application.Current.Resources["MainTextColor2"] },
              new Setter { Property = Label.IsEnabledProperty, Value = true },
            }
          },
        },
      };
      Resources.Add("labelAgreeCheckboxStyle", labelAgreeCheckboxStyle);

      var labelDisagreeCheckboxStyle = new Style(typeof(Label))
      {
        BasedOn = (Style)Resources["labelCheckboxStyle"],
        Triggers =
        {
          new MultiTrigger(typeof(Label))
          {
            Conditions =
                        {
                          new BindingCondition
                          {
                            Binding = new Binding { Source = disagreeCheckBox, Path = "IsChecked" },
                            Value = "true",
                          },
                          new BindingCondition
                          {
                            Binding = new Binding("ZenroRia.Value"),
                            Value = "false",
                          },
                        },
            Setters =
                        {
                          new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                          new Setter { Property = Label.TextColorProperty, Value = (Color)Application.Current.Resources["MainColor"] },
                          new Setter { Property = Label.IsEnabledProperty, Value = false },
                        }
          },
          new MultiTrigger(typeof(Label))
          {
            Conditions =
            {
              new BindingCondition
              {
                Binding = new Binding { Source = disagreeCheckBox, Path = "IsChecked" },
                Value = "true",
              },
              new BindingCondition
              {
                Binding = new Binding("ZenroRia.Value"),
                Value = "true",
              },
            },
            Setters =
                        {
                          new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                          new Setter { Property = Label.TextColorProperty, Value = (Color)Application.Current.Resources["EZMainColor"] },
                          new Setter { Property = Label.IsEnabledProperty, Value = false },
                        }
          },
          new MultiTrigger(typeof(Label))
          {
            Conditions =
                        {
                          new BindingCondition
                          {
                            Binding = new Binding { Source = disagreeCheckBox, Path = "IsChecked" },
                            Value = "false",
                          },
                        },
            Setters =
                        {
                          new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.None },
                          new Setter { Property = Label.TextColorProperty, Value = (Color)Application.Current.Resources["MainTextColor2"] },
                          new Setter { Property = Label.IsEnabledProperty, Value = true },
                        }
          },
        },
      };
      Resources.Add("labelDisagreeCheckboxStyle", labelDisagreeCheckboxStyle);

      var parkingNameLabel = new Label
      {
        Padding = new Thickness(0, 5),
        FontAttributes = FontAttributes.Bold,
        FontSize = new FontSizeExtension() { FontSize = (double)Application.Current.Resources["DescriptionFontSize"] }.ProvideValue(null),
        HorizontalOptions = LayoutOptions.Start,
        Style = (Style)Application.Current.Resources["labelStyleDescription1"],
      };
      parkingNameLabel.SetBinding(Label.TextProperty, new Binding { Path = "UnpaidData.Value.ParkingName" });

      var image = new Image
      {
        HorizontalOptions = LayoutOptions.Center,
      };
      Grid.SetRow(image, 0);
      Grid.SetRowSpan(image, 5);
      Grid.SetColumn(image, 0);
      image.SetBinding(Image.SourceProperty, new Binding { Converter = (Resources["Base64ToImageConverter"] as Base64ToImageConverter), Path = "ImageData.Value" });
      image.SetBinding(VisualElement.WidthRequestProperty, new Binding { Converter = (Resources["ImageSizeConverter"] as ImageSizeConverter), ConverterParameter = "0.4", Path = "." });

      var entrantCaptionLabel = new Label
      {
        HorizontalOptions = LayoutOptions.Start,
        Style = (Style)Application.Current.Resources["labelStyleDescription1"],
        Text = AppResource.UnpaidConfirmation_Text1,
      };
      Grid.SetRow(entrantCaptionLabel, 0);
      Grid.SetColumn(entrantCaptionLabel, 1);

      var entrantTimeLabel = new Label
      {
        FontSize = new FontSizeExtension() { FontSize = (double)Application.Current.Resources["DescriptionFontSize"] }.ProvideValue(null),
        HorizontalOptions = LayoutOptions.EndAndExpand,
        Style = (Style)Application.Current.Resources["labelStyleDescription1"],
        VerticalOptions = LayoutOptions.Center,
      };
      Grid.SetRow(entrantTimeLabel, 1);
      Grid.SetColumn(entrantTimeLabel, 1);
      entrantTimeLabel.SetBinding(Label.TextProperty, new Binding { StringFormat = "{0:yyyy/MM/dd HH:mm}", Path = "UnpaidData.Value.EntrantTime" });

      var exitCaptionLabel = new Label
      {
        HorizontalOptions = LayoutOptions.Start,
        Style = (Style)Application.Current.Resources["labelStyleDescription1"],
        Text = AppResource.UnpaidConfirmation_Text2,
      };
      Grid.SetRow(exitCaptionLabel, 2);
      Grid.SetColumn(exitCaptionLabel, 1);

      var exitTimeLabel = new Label
      {
        FontSize = new FontSizeExtension() { FontSize = (double)Application.Current.Resources["DescriptionFontSize"] }.ProvideValue(null),
        HorizontalOptions = LayoutOptions.EndAndExpand,
        Style = (Style)Application.Current.Resources["labelStyleDescription1"],
        VerticalOptions = LayoutOptions.Center,
      };
      Grid.SetRow(exitTimeLabel, 3);
      Grid.SetColumn(exitTimeLabel, 1);
      exitTimeLabel.SetBinding(Label.TextProperty, new Binding { StringFormat = "{0:yyyy/MM/dd HH:mm}", Path = "UnpaidData.Value.ExitTime" });

      var feeCaptionLabel = new Label
      {
        HorizontalOptions = LayoutOptions.Start, Style = (Style)Application.Current.Resources["labelStyleDescription1"],
        Text = AppResource.APP_TextParkingFee,
      };
      Grid.SetRow(feeCaptionLabel, 0);
      Grid.SetColumn(feeCaptionLabel, 0);

      var feeLabel = new Label
      {
        FontAttributes = FontAttributes.Bold,
        FontSize = new FontSizeExtension() { FontSize = (double)Application.Current.Resources["DescriptionFontSize"] }.ProvideValue(null),
        HorizontalOptions = LayoutOptions.EndAndExpand,
        Style = (Style)Application.Current.Resources["labelStyleDescription1"],
      };
      Grid.SetRow(feeLabel, 0);
      Grid.SetColumn(feeLabel, 1);
      feeLabel.SetBinding(Label.TextProperty, new Binding { StringFormat = AppResource.COMMON_TextCurrencyUnit, Path = "UnpaidData.Value.PayArrears" });

      agreeCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding { Path = "ConsentStatus.Value" });
      agreeCheckBox.Style = (Style)Resources["checkboxStyle"];

      var agreeTapGesture = new TapGestureRecognizer();
      agreeTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding { Path = "ChangeStatusCommand" });

      var agreeFrame = new Frame
      {
        Style = (Style)Application.Current.Resources["TextFrame"],
        Content = new StackLayout
        {
          Padding = new Thickness(3, 0),
          Orientation = StackOrientation.Horizontal,
          Spacing = 2,
          Children =
          {
            agreeCheckBox,
            new Label
            {
              Style = (Style)Resources["labelAgreeCheckboxStyle"],
              Text = AppResource.UnpaidConfirmation_Button1,
              GestureRecognizers =
              {
                agreeTapGesture,
              },
            },
          },
        },
      };
      Grid.SetRow(agreeFrame, 1);
      Grid.SetColumn(agreeFrame, 0);

      disagreeCheckBox.Margin = new Thickness(0);
      disagreeCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding { Converter = (Resources["BooleanReverseConverter"] as BooleanReverseConverter),
                                                                          Path = "ConsentStatus.Value" });
      disagreeCheckBox.Style = (Style)Resources["checkboxStyle"];

      var disagreeTapGesture = new TapGestureRecognizer();
      disagreeTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding { Path = "ChangeStatusCommand" });

      var disagreeFrame = new Frame
      {
        Style = (Style)Application.Current.Resources["TextFrame"],
        Content = new StackLayout
        {
          Padding = new Thickness(3, 0),
          Orientation = StackOrientation.Horizontal,
          Spacing = 2,
          Children =
          {
            disagreeCheckBox,
            new Label
            {
              Style = (Style)Resources["labelDisagreeCheckboxStyle"],
              Text = AppResource.UnpaidConfirmation_Button2,
              GestureRecognizers =
              {
                disagreeTapGesture,
              }
            },
          },
        },
      };
      Grid.SetRow(disagreeFrame, 1);
      Grid.SetColumn(disagreeFrame, 1);

      StackLayout stack = new StackLayout
      {
        HorizontalOptions = LayoutOptions.FillAndExpand,
        Orientation = StackOrientation.Vertical,
        Children =
        {
          new BoxView
          {
            BackgroundColor = (Color)Application.Current.Resources["MainBorderColor1"],
            HeightRequest = 1,
          },
          parkingNameLabel,
          new Grid
          {
            ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,*"),
            RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,*,*,*,*"),
            RowSpacing = 2,
            Children =
            {
              image,
              entrantCaptionLabel,
              entrantTimeLabel,
              exitCaptionLabel,
              exitTimeLabel,
            }
          },
          new Frame
          {
            BackgroundColor = (Color)Application.Current.Resources["MainYellowColor"],
            Style = (Style)Application.Current.Resources["BaseFrame"],
            Content = new Grid
            {
              Padding = new Thickness(5),
              ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,*"),
              ColumnSpacing = 10,
              RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,*"),
              RowSpacing = 10,
              Children =
              {
                feeCaptionLabel,
                feeLabel,
                agreeFrame,
                disagreeFrame,
              },
            },
          },
        }
      };
      Children.Add(stack);
    }
  }
}

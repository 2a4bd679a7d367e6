// Stands in for Xamarin.Forms.Platform.Android's renderers and for the phone's touch screen: it
// prints the current page as numbered lines of text and acts on it as a person's touch would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Plugin.Media;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;
using ZXing.Net.Mobile.Forms;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The phone's screen. A page prints as "== PageType: Title ==", then a line "N kind: text" for
    /// each visible element in tree order (label, button, imagebutton, entry, editor, picker, date,
    /// time, checkbox, switch, scanner, list with its "item I: texts" lines, and tap, tap label, tap
    /// image for what has a tap gesture), then the top popup in place of the page, open alerts and
    /// action sheets with their answers, the open camera and errors. Commands: tap N, type N TEXT,
    /// pick N I, date N yyyy-MM-dd, time N HH:mm, check N, select N I, answer TEXT, back, scan TEXT,
    /// photo PATH, quit; an empty command only waits and prints.
    /// </summary>
    public class TextScreen
    {
        private readonly FormsAppCompatActivity _activity;
        private readonly List<Element> _targets = new List<Element>();
        private readonly Dictionary<Element, (Element List, int Index)> _items = new Dictionary<Element, (Element, int)>();
        private readonly List<Action<string>> _scanners = new List<Action<string>>();
        private readonly ConditionalWeakTable<View, ViewRenderer> _renderers = new ConditionalWeakTable<View, ViewRenderer>();
        private readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> _itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        private readonly ConditionalWeakTable<ItemsView, StrongBox<int>> _thresholdCounts = new ConditionalWeakTable<ItemsView, StrongBox<int>>();
        private StringBuilder _text;
        private bool _thresholdReached;
        private Page _shown;
        private PopupPage _shownPopup;
        private VisualElement _focused;

        public TextScreen(FormsAppCompatActivity activity) => _activity = activity;

        /// <summary>
        /// Starts the main thread, launches the activity on it as Android would (OnCreate, OnStart,
        /// OnResume) and returns its screen once the app is idle.
        /// </summary>
        public static TextScreen Launch(Type activityType)
        {
            MainLoop.Start();
            var activity = MainLoop.Invoke(() =>
            {
                var created = (FormsAppCompatActivity)Activator.CreateInstance(activityType);
                created.Launch();
                return created;
            });
            var screen = new TextScreen(activity);
            MainLoop.WaitForIdle(screen.Sync);
            return screen;
        }

        public bool IsClosed => _activity.IsFinishing;

        /// <summary>
        /// Runs one command, waits until the app is idle and returns the printed page, after a
        /// line that says why a command could not be done.
        /// </summary>
        public string Execute(string command)
        {
            command = command.Trim();
            var space = command.IndexOf(' ');
            var verb = space < 0 ? command : command.Substring(0, space);
            var rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            string note;
            try
            {
                note = MainLoop.Invoke(() => Run(verb, rest));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                note = $"error: {e.GetType().Name}: {e.Message}";
            }
            MainLoop.WaitForIdle(Sync);
            var page = Print();
            return note == null ? page : note + "\n" + page;
        }

        public string Print() => MainLoop.Invoke(() =>
        {
            var page = new StringBuilder(Render());
            while (MainLoop.Errors.TryDequeue(out var error))
            {
                page.AppendLine($"error: {error.GetType().Name}: {OneLine(error.Message)}");
            }
            return page.ToString();
        });

        private string Run(string verb, string rest)
        {
            var space = rest.IndexOf(' ');
            var argument = space < 0 ? "" : rest.Substring(space + 1);
            Element target = null;
            if (verb == "tap" || verb == "type" || verb == "pick" || verb == "date" || verb == "time" || verb == "check" || verb == "select")
            {
                if (!int.TryParse(space < 0 ? rest : rest.Substring(0, space), out var number) || number < 1 || number > _targets.Count)
                {
                    return $"no element {rest}";
                }
                target = _targets[number - 1];
                if (target is VisualElement element && !element.IsEnabled)
                {
                    return $"{number} is disabled";
                }
            }
            switch (verb)
            {
                case "tap":
                    return Tap(target);
                case "type" when target is InputView input && !input.IsReadOnly:
                    Type(input, argument);
                    return null;
                // Index -1 clears the selection here, while Android's picker dialog offers only
                // the listed items, so a touch there cannot choose none.
                case "pick" when target is Picker picker && int.TryParse(argument, out var index) && index >= -1 && index < picker.Items.Count:
                    Focus(picker);
                    picker.SelectedIndex = index;
                    Unfocus();
                    return null;
                case "date" when target is DatePicker datePicker && DateTime.TryParseExact(argument, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date):
                    Focus(datePicker);
                    datePicker.Date = date;
                    Unfocus();
                    return null;
                case "time" when target is TimePicker timePicker && TimeSpan.TryParseExact(argument, @"hh\:mm", CultureInfo.InvariantCulture, out var time):
                    Focus(timePicker);
                    timePicker.Time = time;
                    Unfocus();
                    return null;
                case "check" when target is CheckBox || target is Switch:
                    return Tap(target);
                case "select" when int.TryParse(argument, out var item) && Select(target, item):
                    return null;
                case "":
                    return null;
                case "answer":
                    return Answer(rest);
                case "back":
                    Back();
                    return null;
                case "photo":
                    CrossMedia.GivePhoto(rest.Length == 0 ? null : rest);
                    return null;
                case "quit":
                    _activity.Finish();
                    return null;
                case "scan":
                    if (_scanners.Count == 0)
                    {
                        return "no scanner on screen";
                    }
                    _scanners[0](rest);
                    return null;
                case "type":
                case "pick":
                case "date":
                case "time":
                case "check":
                case "select":
                    return $"cannot {verb} {rest}";
                default:
                    return $"unknown command: {verb}";
            }
        }

        /// <summary>
        /// A touch goes to the element, or else to the nearest element around it that takes touches.
        /// </summary>
        private string Tap(Element target)
        {
            for (var element = target; element != null && !(element is Page); element = element.Parent)
            {
                switch (element)
                {
                    case VisualElement disabled when !disabled.IsEnabled:
                        return "nothing happens";
                    case Button button:
                        button.SendPressed();
                        button.SendClicked();
                        button.SendReleased();
                        return null;
                    case ImageButton imageButton:
                        imageButton.SendPressed();
                        imageButton.SendClicked();
                        imageButton.SendReleased();
                        return null;
                    case CheckBox checkBox:
                        ((IElementController)checkBox).SetValueFromRenderer(CheckBox.IsCheckedProperty, !checkBox.IsChecked);
                        return null;
                    case Switch toggle:
                        toggle.IsToggled = !toggle.IsToggled;
                        return null;
                    case InputView _:
                    case Picker _:
                    case DatePicker _:
                    case TimePicker _:
                        Focus((VisualElement)element);
                        return null;
                    // Every tap recognizer fires on a single tap here, whatever its
                    // NumberOfTapsRequired; on Android Xamarin.Forms fires one that needs two taps
                    // only on a double tap.
                    case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                        foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        {
                            recognizer.SendTapped(view);
                        }
                        return null;
                }
                if (_items.TryGetValue(element, out var item))
                {
                    Select(item.List, item.Index);
                    return null;
                }
            }
            return "nothing happens";
        }

        /// <summary>
        /// Typing: the field takes focus, is cleared, gets the text one character at a time (up to
        /// MaxLength), then the keyboard's done key and leaving the field.
        /// </summary>
        private void Type(InputView input, string text)
        {
            Focus(input);
            // Typing replaces the field's text here, whereas a keyboard inserts at the cursor into
            // the text already there.
            if (!string.IsNullOrEmpty(input.Text))
            {
                input.Text = "";
            }
            var characters = StringInfo.GetTextElementEnumerator(text);
            while (characters.MoveNext() && (input.Text?.Length ?? 0) < input.MaxLength)
            {
                input.Text = (input.Text ?? "") + characters.GetTextElement();
            }
            (input as Entry)?.SendCompleted();
            (input as Editor)?.SendCompleted();
            Unfocus();
        }

        private void Focus(VisualElement element)
        {
            if (_focused == element)
            {
                return;
            }
            Unfocus();
            _focused = element;
            ((IElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
        }

        private void Unfocus()
        {
            var focused = _focused;
            _focused = null;
            ((IElementController)focused)?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        }

        private bool Select(Element list, int index)
        {
            switch (list)
            {
                case ListView listView when index >= 0 && index < listView.TemplatedItems.Count:
                    listView.NotifyRowTapped(index, listView.TemplatedItems[index]);
                    return true;
                case SelectableItemsView collection when index >= 0 && index < Items(collection).Count:
                    var item = Items(collection)[index];
                    if (collection.SelectionMode == SelectionMode.Single)
                    {
                        collection.SelectedItem = item;
                    }
                    else if (collection.SelectionMode == SelectionMode.Multiple && !collection.SelectedItems.Remove(item))
                    {
                        collection.SelectedItems.Add(item);
                    }
                    return true;
                default:
                    return false;
            }
        }

        private string Answer(string text)
        {
            switch (_activity.Dialogs.LastOrDefault())
            {
                case AlertArguments alert when text == alert.Accept || text == alert.Cancel:
                    _activity.CloseDialog(alert);
                    alert.SetResult(text == alert.Accept);
                    return null;
                case ActionSheetArguments sheet when Answers(sheet).Contains(text):
                    _activity.CloseDialog(sheet);
                    sheet.SetResult(text);
                    return null;
                case null:
                    return "no alert is open";
                default:
                    return $"no answer {text}";
            }
        }

        /// <summary>
        /// The system back key: closes an open alert, the camera or the top popup, else goes to the
        /// activity.
        /// </summary>
        private void Back()
        {
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            switch (_activity.Dialogs.LastOrDefault())
            {
                case AlertArguments alert:
                    _activity.CloseDialog(alert);
                    alert.SetResult(false);
                    return;
                case ActionSheetArguments sheet:
                    _activity.CloseDialog(sheet);
                    sheet.SetResult(null);
                    return;
            }
            if (CrossMedia.IsWaiting)
            {
                CrossMedia.GivePhoto(null);
            }
            else if (popup != null)
            {
                if (!popup.SendBackButtonPressed())
                {
                    PopupNavigation.Instance.RemovePageAsync(popup);
                }
            }
            else
            {
                _activity.OnBackPressed();
            }
        }

        private static IEnumerable<string> Answers(ActionSheetArguments sheet)
            => (sheet.Buttons ?? Enumerable.Empty<string>()).Append(sheet.Destruction).Append(sheet.Cancel).Where(answer => answer != null);

        private Page CurrentPage()
        {
            var page = _activity.Application?.MainPage;
            if (page?.Navigation.ModalStack.Count > 0)
            {
                page = page.Navigation.ModalStack.Last();
            }
            while (true)
            {
                switch (page)
                {
                    case NavigationPage navigation:
                        page = navigation.CurrentPage;
                        break;
                    case FlyoutPage flyout:
                        page = flyout.Detail;
                        break;
                    case IPageContainer<Page> container:
                        page = container.CurrentPage;
                        break;
                    default:
                        return page;
                }
            }
        }

        /// <summary>
        /// What the renderers do when the app is quiet: pages get their platform, the page on
        /// screen appears, the lists are laid out. Returns whether this set anything going.
        /// </summary>
        private bool Sync()
        {
            var changed = false;
            var root = _activity.Application?.MainPage;
            foreach (var page in PagesOf(root))
            {
                changed |= !page.IsPlatformEnabled;
                page.IsPlatformEnabled = true;
            }
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != _shownPopup)
            {
                _shownPopup?.SendDisappearing();
                if (popup != null)
                {
                    popup.IsPlatformEnabled = true;
                    popup.SendAppearing();
                }
                _shownPopup = popup;
                changed = true;
            }
            var shown = CurrentPage();
            if (shown != _shown)
            {
                _shown?.SendDisappearing();
                root?.SendAppearing();
                shown?.SendAppearing();
                _shown = shown;
                changed = true;
            }
            Render();
            return changed || _thresholdReached;
        }

        private static IEnumerable<Page> PagesOf(Page page)
        {
            if (page == null)
            {
                yield break;
            }
            yield return page;
            var children = page.Navigation.ModalStack.Concat(page is NavigationPage ? page.Navigation.NavigationStack : page.LogicalChildren.OfType<Page>());
            foreach (var child in children.ToList())
            {
                foreach (var descendant in PagesOf(child))
                {
                    yield return descendant;
                }
            }
        }

        private string Render()
        {
            _text = new StringBuilder();
            _targets.Clear();
            _items.Clear();
            _scanners.Clear();
            _thresholdReached = false;
            if (IsClosed)
            {
                return "(the app is closed)\n";
            }
            var page = CurrentPage();
            if (page == null)
            {
                _text.AppendLine("(no page)");
            }
            else
            {
                _text.AppendLine(string.IsNullOrEmpty(page.Title) ? $"== {page.GetType().Name} ==" : $"== {page.GetType().Name}: {page.Title} ==");
            }
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
            {
                // The popup covers the page: only its own elements take touches.
                _text.AppendLine($"== popup {popup.GetType().Name} ==");
                foreach (var child in popup.LogicalChildren.ToList())
                {
                    Walk(child, 0, null);
                }
            }
            else if (page != null)
            {
                if (page.Parent is NavigationPage && NavigationPage.GetHasNavigationBar(page) && NavigationPage.GetTitleView(page) is View titleView)
                {
                    Walk(titleView, 0, null);
                }
                foreach (var child in page.LogicalChildren.ToList())
                {
                    Walk(child, 0, null);
                }
            }
            foreach (var dialog in _activity.Dialogs)
            {
                switch (dialog)
                {
                    case AlertArguments alert:
                        _text.AppendLine($"-- alert: {alert.Title} --");
                        if (!string.IsNullOrEmpty(alert.Message))
                        {
                            _text.AppendLine(OneLine(alert.Message));
                        }
                        _text.AppendLine("answers: " + string.Join(" | ", new[] { alert.Accept, alert.Cancel }.Where(answer => answer != null)));
                        break;
                    case ActionSheetArguments sheet:
                        _text.AppendLine($"-- action sheet: {sheet.Title} --");
                        _text.AppendLine("answers: " + string.Join(" | ", Answers(sheet)));
                        break;
                }
            }
            if (CrossMedia.IsWaiting)
            {
                _text.AppendLine("-- camera: photo PATH, or back --");
            }
            return _text.ToString();
        }

        /// <summary>
        /// Prints the visible elements in tree order. Inside a list item (texts not null) plain
        /// labels go to the item's line instead.
        /// </summary>
        private void Walk(Element element, int depth, List<string> texts)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            var tappable = element is View tapView && tapView.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
            switch (element)
            {
                case ZXingScannerView scanner:
                    _scanners.Add(scanner.Read);
                    Line(depth, element, "scanner", scanner.IsScanning ? "scanning" : "off");
                    return;
                case View view when Renderer(view) is ViewRenderer renderer && IsScanner(renderer):
                    _scanners.Add(renderer.OnScan);
                    Line(depth, element, "scanner", view.GetType().Name);
                    return;
                case Label label:
                    var text = OneLine(label.FormattedText?.ToString() ?? label.Text);
                    if (tappable)
                    {
                        Line(depth, element, "tap label", text);
                    }
                    else if (texts != null)
                    {
                        texts.Add(text);
                    }
                    else if (!string.IsNullOrEmpty(text))
                    {
                        Line(depth, element, "label", text);
                    }
                    return;
                case Button button:
                    Line(depth, element, "button", string.IsNullOrEmpty(button.Text) ? SourceName(button.ImageSource) : button.Text);
                    return;
                case ImageButton imageButton:
                    Line(depth, element, "imagebutton", SourceName(imageButton.Source));
                    return;
                case Image image:
                    if (tappable)
                    {
                        Line(depth, element, "tap image", SourceName(image.Source));
                    }
                    return;
                case Entry entry:
                    Line(depth, element, "entry", string.IsNullOrEmpty(entry.Text) ? $"({entry.Placeholder})" : entry.IsPassword ? new string('*', entry.Text.Length) : entry.Text);
                    return;
                case Editor editor:
                    Line(depth, element, "editor", string.IsNullOrEmpty(editor.Text) ? $"({editor.Placeholder})" : OneLine(editor.Text));
                    return;
                case Picker picker:
                    var items = string.Join(" | ", picker.Items.Select((item, index) => $"{index} {item}"));
                    var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "-";
                    Line(depth, element, "picker", string.IsNullOrEmpty(picker.Title) ? $"{selected} ({items})" : $"{picker.Title} = {selected} ({items})");
                    return;
                case DatePicker datePicker:
                    Line(depth, element, "date", datePicker.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                    return;
                case TimePicker timePicker:
                    Line(depth, element, "time", timePicker.Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture));
                    return;
                case CheckBox checkBox:
                    Line(depth, element, "checkbox", checkBox.IsChecked ? "[x]" : "[ ]");
                    return;
                case Switch toggle:
                    Line(depth, element, "switch", toggle.IsToggled ? "on" : "off");
                    return;
                case ListView listView:
                    Line(depth, element, "list", $"{listView.TemplatedItems.Count} items");
                    // Every row is printed and gets its cell here, while Android's ListView
                    // creates cells only for the rows scrolled into sight.
                    for (var index = 0; index < listView.TemplatedItems.Count; index++)
                    {
                        var cell = listView.TemplatedItems[index];
                        var root = cell is ViewCell viewCell ? (Element)viewCell.View : cell;
                        var cellTexts = cell is TextCell textCell ? new List<string> { textCell.Text, textCell.Detail } : new List<string>();
                        Item(depth + 1, element, index, root, cellTexts, Equals(listView.SelectedItem, cell.BindingContext));
                    }
                    return;
                case ItemsView collection:
                    WalkItems(collection, depth);
                    return;
            }
            if (tappable)
            {
                Line(depth, element, "tap", element.GetType().Name);
                depth++;
            }
            foreach (var child in element.LogicalChildren.ToList())
            {
                Walk(child, depth, texts);
            }
        }

        private void WalkItems(ItemsView collection, int depth)
        {
            var items = Items(collection);
            var views = _itemViews.GetOrCreateValue(collection);
            var shown = new Dictionary<object, View>(ReferenceEqualityComparer.Instance);
            View Show(object content, DataTemplate template)
            {
                if (content is View own)
                {
                    if (own.Parent == null)
                    {
                        collection.AddLogicalChild(own);
                    }
                    return own;
                }
                if (!views.TryGetValue(content, out var view))
                {
                    var created = (template is DataTemplateSelector selector ? selector.SelectTemplate(content, collection) : template)?.CreateContent();
                    view = created as View ?? (created as ViewCell)?.View ?? new Label { Text = content?.ToString() };
                    view.BindingContext = content;
                    collection.AddLogicalChild(view);
                }
                shown[content] = view;
                return view;
            }
            var structured = collection as StructuredItemsView;
            if (structured?.Header != null)
            {
                Walk(Show(structured.Header, structured.HeaderTemplate), depth, null);
            }
            Line(depth, collection, "list", $"{items.Count} items");
            if (items.Count == 0 && collection.EmptyView != null)
            {
                Walk(Show(collection.EmptyView, collection.EmptyViewTemplate), depth + 1, null);
            }
            var selectable = collection as SelectableItemsView;
            // Each item gets a view at once here, unlike Android's CollectionView, which creates
            // item views only as they scroll into sight.
            for (var index = 0; index < items.Count; index++)
            {
                var selected = selectable != null && (Equals(selectable.SelectedItem, items[index]) || selectable.SelectedItems?.Contains(items[index]) == true);
                Item(depth + 1, collection, index, Show(items[index], collection.ItemTemplate), new List<string>(), selected);
            }
            if (structured?.Footer != null)
            {
                Walk(Show(structured.Footer, structured.FooterTemplate), depth, null);
            }
            foreach (var gone in views.Where(pair => !shown.ContainsKey(pair.Key)).ToList())
            {
                collection.RemoveLogicalChild(gone.Value);
                views.Remove(gone.Key);
            }
            foreach (var pair in shown.Where(pair => !views.ContainsKey(pair.Key)))
            {
                views[pair.Key] = pair.Value;
            }
            // Every item is on screen, so the end of the list is reached once for each item count.
            var reached = _thresholdCounts.GetOrCreateValue(collection);
            if (collection.RemainingItemsThreshold >= 0 && items.Count > 0 && reached.Value != items.Count)
            {
                reached.Value = items.Count;
                collection.SendRemainingItemsThresholdReached();
                _thresholdReached = true;
            }
        }

        /// <summary>
        /// One list item: its texts on one line, then what can be touched inside it.
        /// </summary>
        private void Item(int depth, Element list, int index, Element root, List<string> texts, bool selected)
        {
            _items[root] = (list, index);
            var start = _text.Length;
            Walk(root, depth + 1, texts);
            var line = $"{new string(' ', depth * 2)}item {index}{(selected ? " (selected)" : "")}: {string.Join(" / ", texts.Where(text => !string.IsNullOrEmpty(text)))}";
            _text.Insert(start, line + Environment.NewLine);
        }

        private static IList Items(ItemsView collection)
            => collection.ItemsSource as IList ?? collection.ItemsSource?.Cast<object>().ToList() ?? new List<object>();

        private void Line(int depth, Element element, string kind, string text)
        {
            _targets.Add(element);
            var disabled = element is VisualElement visual && !visual.IsEnabled ? " [disabled]" : "";
            _text.AppendLine($"{new string(' ', depth * 2)}{_targets.Count} {kind}: {text}{disabled}");
        }

        private ViewRenderer Renderer(View view)
        {
            if (_renderers.TryGetValue(view, out var renderer))
            {
                return renderer;
            }
            var type = Registrar.Registered.GetHandlerType(view.GetType());
            if (type == null || !typeof(ViewRenderer).IsAssignableFrom(type))
            {
                return null;
            }
            renderer = (ViewRenderer)Activator.CreateInstance(type, _activity);
            renderer.Element = view;
            _renderers.Add(view, renderer);
            return renderer;
        }

        private static bool IsScanner(ViewRenderer renderer)
            => renderer.GetType().GetMethod(nameof(ViewRenderer.OnScan), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.DeclaringType != typeof(ViewRenderer);

        private static string SourceName(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return file.File;
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                default:
                    return "(image)";
            }
        }

        private static string OneLine(string text) => text?.Replace("\r\n", " ").Replace('\n', ' ');
    }
}

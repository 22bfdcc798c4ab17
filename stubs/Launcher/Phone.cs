// The phone stand-in's screen and finger, shared by the launcher and the tests: starts an activity
// through its lifecycle, prints the page on top and taps, holds, fills in or goes back as a user would.
// Everything runs on the UI thread of the Android stand-in and waits for it to fall idle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Activity = Android.App.Activity;
using AlertDialog = Android.App.AlertDialog;
using Instrumentation = Android.App.Instrumentation;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Launcher
{
    public partial class Phone
    {
        static readonly TimeSpan Patience = TimeSpan.FromSeconds(15);
        List<AlertDialog> nativeDialogsSeen = new List<AlertDialog>();
        Activity activity;
        Instrumentation system;

        Phone() { }

        /// <summary>Starts the activity as Android does: OnCreate, OnStart, OnResume.</summary>
        public static Phone Start(Activity activity)
        {
            // A new start: no dialog or popup of the app that ran before stays on screen.
            lock (Dialogs.Open)
                Dialogs.Open.Clear();
            Popups.Clear();
            var phone = new Phone { activity = activity, system = new Instrumentation() };
            phone.Act(() =>
            {
                phone.system.CallActivityOnCreate(activity, null);
                phone.system.CallActivityOnStart(activity);
                phone.system.CallActivityOnResume(activity);
            });
            return phone;
        }

        /// <summary>Sends the app to the background and back (the home key, then the app's icon): OnPause and
        /// OnStop (the Forms activity sends the app's sleep), then OnRestart, OnStart (its resume) and OnResume.</summary>
        public void Resume()
        {
            Act(() =>
            {
                system.CallActivityOnPause(activity);
                system.CallActivityOnStop(activity);
            });
            Act(() =>
            {
                system.CallActivityOnRestart(activity);
                system.CallActivityOnStart(activity);
                system.CallActivityOnResume(activity);
            });
        }

        /// <summary>Puts the text on the phone's clipboard, as copying it in another app does.</summary>
        public void Copy(string text) => Xamarin.Essentials.Clipboard.SetTextAsync(text).Wait();

        /// <summary>The page on top: its type, title, tabs and the texts it shows.</summary>
        public string Show() => UiThread.Run(() =>
        {
            var text = new StringBuilder();
            foreach (var dialog in Dialogs.Open.ToList())
                text.AppendLine(dialog.ToString());
            foreach (var dialog in NativeDialogs())
                text.AppendLine(Describe(dialog));
            var page = TopPage(out var tabs);
            text.AppendLine($"page: {page.GetType().Name}" + (string.IsNullOrEmpty(page.Title) ? "" : $" \"{page.Title}\""));
            if (tabs != null)
                text.AppendLine("tabs: " + string.Join(" ", tabs.Children.Select(t => t == tabs.CurrentPage ? $"[{TabTitle(t)}]" : TabTitle(t))));
            foreach (var item in Items(page))
                text.AppendLine("  " + item);
            if (FloatingButton() != null)
                text.AppendLine("floating button");
            return text.ToString();
        });

        // A tab's title with its badge (the unread count), as the tab bar draws it.
        static string TabTitle(Page tab)
        {
            var badge = Plugin.Badge.Abstractions.TabBadge.GetBadgeText(tab);
            return string.IsNullOrEmpty(badge) ? tab.Title : $"{tab.Title}({badge})";
        }

        // The floating button that the Android head puts on the activity's window, while it shows.
        static Android.Views.View FloatingButton() => Com.Norletia.Floatingview.FloatingView.Get()?.View;

        /// <summary>Taps the dialog button, tab, floating button, button, gesture or list row that shows the text,
        /// else the one with that x:Name (an image that shows no text).</summary>
        public void Tap(string text) => Act(() =>
        {
            var dialog = Dialogs.Open.LastOrDefault();
            if (dialog != null)
            {
                if (!dialog.Buttons.Contains(text))
                    throw new InvalidOperationException($"the dialog has no button \"{text}\"");
                dialog.Answer(text);
                return;
            }
            var native = NativeDialogs().LastOrDefault();
            if (native != null)
            {
                var item = native.Items.ToList().IndexOf(text);
                if (item < 0)
                    throw new InvalidOperationException($"the dialog has no item \"{text}\"");
                native.PerformItemClick(item);
                return;
            }
            if (text == "floating button" && FloatingButton() != null)
            {
                FloatingButton().PerformClick();
                return;
            }
            var page = TopPage(out var tabs);
            var tab = tabs?.Children.FirstOrDefault(t => t.Title == text);
            if (tab != null)
            {
                tabs.CurrentPage = tab;
                return;
            }
            var shown = Shown(page, text);
            if (shown.Count == 0)
                throw new InvalidOperationException($"nothing on the page shows \"{text}\"");
            var target = shown.FirstOrDefault(i => i.Tap != null)
                ?? throw new InvalidOperationException($"\"{text}\" does not take a tap (disabled or plain text)");
            target.Tap();
        });

        /// <summary>Presses the button showing the text (or with that x:Name), holds it for the seconds given and lets go:
        /// a voice recording.</summary>
        public void Hold(string text, double seconds)
        {
            View button = null;
            Act(() =>
            {
                button = Shown(TopPage(out _), text).Select(i => i.Element).FirstOrDefault(e => e is Button || e is ImageButton) as View
                    ?? throw new InvalidOperationException($"no button on the page shows \"{text}\"");
                if (button is Button plain) plain.SendPressed(); else ((ImageButton)button).SendPressed();
            });
            Thread.Sleep(TimeSpan.FromSeconds(seconds));
            Act(() =>
            {
                if (button is Button plain) plain.SendReleased(); else ((ImageButton)button).SendReleased();
            });
        }

        /// <summary>Fills in the entry or editor with that x:Name or placeholder, or sets the date picker or chooses the picker item with that x:Name.
        /// The finger in the field moves the focus to it: the field focused before loses it (Unfocused).
        /// A text that ends with the two characters \n then presses the keyboard's return key: as Android's done action,
        /// the entry loses focus (Unfocused) and sends Completed (search, send, done); the chat's ChatEntryView sends
        /// through its KeyBoardReturnKeyAction, as Voice.Droid's ChatEntryViewRenderer does; a new line in an editor.</summary>
        public void Type(string name, string text) => Act(() =>
        {
            var page = TopPage(out _);
            var names = Names(page);
            // A picker takes the item its list shows as TEXT.
            var choice = All(Items(page)).Select(i => i.Element).OfType<Picker>().FirstOrDefault(p => names.TryGetValue(p, out var n) && n == name);
            if (choice != null)
            {
                int index = choice.Items.IndexOf(text);
                if (index < 0)
                    throw new InvalidOperationException($"the picker has no item \"{text}\"");
                choice.SelectedIndex = index;
                return;
            }
            // A date picker takes the date its dialog would give (yyyy-MM-dd).
            var picker = All(Items(page)).Select(i => i.Element).OfType<DatePicker>().FirstOrDefault(p => names.TryGetValue(p, out var n) && n == name);
            if (picker != null)
            {
                picker.Date = DateTime.ParseExact(text, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                return;
            }
            var inputs = All(Items(page)).Select(i => i.Element).OfType<InputView>().ToList();
            var input = inputs.FirstOrDefault(e => (names.TryGetValue(e, out var n) && n == name) || Placeholder(e) == name)
                ?? throw new InvalidOperationException($"no entry is named \"{name}\"");
            foreach (var before in inputs.Where(e => e.IsFocused && e != input))
                before.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            input.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            var enter = text.EndsWith("\\n");
            if (enter)
                text = text.Substring(0, text.Length - 2);
            input.Text = enter && input is Editor ? text + "\n" : text;
            if (enter && input is Voice.Controls.ChatEntryView chat)
                chat.KeyBoardReturnKeyAction?.Invoke(0);
            else if (enter && input is Entry entry)
            {
                // The done action clears the entry's focus, then completes.
                entry.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
                ((IEntryController)entry).SendCompleted();
            }
        });

        /// <summary>The web view on the page on top gets the text from its page's script, as a button of that page sends it.</summary>
        public void Web(string text) => Act(() =>
        {
            var web = Descendants(TopPage(out _)).OfType<Voice.Controls.HybridWebView>().FirstOrDefault(w => w.IsVisible)
                ?? throw new InvalidOperationException("no web view on the page");
            web.InvokeAction(text);
        });

        /// <summary>The finger pulls down the page's pull-to-refresh list (the one with that x:Name when several show). As Android's
        /// swipe-refresh layout around a list (Forms' ListViewRenderer), it raises the list's refresh (Refreshing, RefreshCommand)
        /// only while the list allows a pull and is not refreshing yet.</summary>
        public void Pull(string name) => Act(() =>
        {
            var page = TopPage(out _);
            var names = Names(page);
            bool Shows(Element e) => e == page || (!(e is VisualElement v && !v.IsVisible) && e.Parent != null && Shows(e.Parent));
            var lists = Descendants(page).OfType<ListView>().Where(l => l.IsPullToRefreshEnabled && Shows(l)).ToList();
            if (name != null)
                lists = lists.Where(l => names.TryGetValue(l, out var n) && n == name).ToList();
            if (lists.Count != 1)
                throw new InvalidOperationException(lists.Count == 0 ? "no list on the page pulls to refresh" + (name == null ? "" : $" named \"{name}\"")
                    : "several lists pull to refresh: pull NAME (" + string.Join(", ", lists.Select(l => names.TryGetValue(l, out var n) ? n : "?")) + ")");
            if (lists[0].IsRefreshing || !((IListViewController)lists[0]).RefreshAllowed)
                throw new InvalidOperationException("the list is still refreshing (or its refresh is off): the pull does nothing");
            ((IListViewController)lists[0]).SendRefreshing();
        });

        static IEnumerable<Element> Descendants(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(c => Enumerable.Prepend(Descendants(c), c));

        /// <summary>Android's back key: closes a dialog or popup, else goes to the page's back handling.</summary>
        public bool Back()
        {
            bool handled = true;
            Act(() =>
            {
                var dialog = Dialogs.Open.LastOrDefault();
                var native = NativeDialogs().LastOrDefault();
                var popup = Popups.OnScreen().LastOrDefault();
                if (dialog != null)
                    dialog.Answer(null);
                else if (native != null)
                    native.Cancel();
                else if (popup != null)
                {
                    // A popup closes on back unless its own OnBackButtonPressed keeps it.
                    var keeps = popup.GetType().GetMethod("OnBackButtonPressed", BindingFlags.Instance | BindingFlags.NonPublic).DeclaringType != typeof(Page);
                    if (!(keeps && popup.SendBackButtonPressed()))
                        Popups.Pop();
                }
                else
                    handled = (Application.Current.NavigationProxy.ModalStack.LastOrDefault() ?? Application.Current.MainPage).SendBackButtonPressed();
            });
            return handled;
        }

        // Runs a user's action on the UI thread, waits for what it started (a dialog on screen waits for
        // the user: then the next command runs at once), and fails on a crash.
        void Act(Action action)
        {
            int crashes = UiThread.Crashes.Count;
            UiThread.Run(action);
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!UiThread.WaitIdle(TimeSpan.FromMilliseconds(50)) && watch.Elapsed < Patience && Dialogs.Open.Count == 0 && NativeDialogs().Count == 0)
                continue;
            if (UiThread.Crashes.Count > crashes)
                throw new InvalidOperationException("the app crashed: " + UiThread.Crashes.Last().Message, UiThread.Crashes.Last());
            UiThread.Run(() =>
            {
                foreach (var dialog in NativeDialogs().Except(nativeDialogsSeen))
                    Console.WriteLine(Describe(dialog));
                nativeDialogsSeen = NativeDialogs();
            });
        }

        // The Android dialogs (AlertDialog with a list of items) that the Android head shows.
        static List<AlertDialog> NativeDialogs()
        {
            lock (Android.App.Dialog.Showing)
                return Android.App.Dialog.Showing.OfType<AlertDialog>().ToList();
        }

        static string Describe(AlertDialog dialog) => $"dialog: {dialog.Title} " + string.Join(" ", dialog.Items.Select(i => "[" + i + "]"));

        // Popups first, then the top modal page, then the main page; inside it the current page of
        // each navigation or tabbed page.
        static Page TopPage(out TabbedPage tabs)
        {
            tabs = null;
            var app = Application.Current;
            var page = Popups.OnScreen().LastOrDefault() ?? app.NavigationProxy.ModalStack.LastOrDefault() ?? app.MainPage;
            while (true)
            {
                if (page is TabbedPage tabbed)
                    tabs = tabbed;
                var inner = (page as IPageContainer<Page>)?.CurrentPage ?? (page as FlyoutPage)?.Detail;
                if (inner == null)
                    return page;
                page = inner;
            }
        }

        // What the screen shows, in order; each with what a finger on it would tap.
        sealed class Item
        {
            public string Kind, Text;
            public Element Element;
            public Action Tap;
            public List<Item> Children = new List<Item>();

            public override string ToString() => Kind + ": " + Text;
        }

        static List<Item> Items(Page page)
        {
            var items = new List<Item>();
            Walk(page, null, Names(page), items);
            // The page's toolbar items (the navigation bar's buttons).
            foreach (var tool in page.ToolbarItems.Where(t => !string.IsNullOrEmpty(t.Text)))
                items.Add(new Item { Kind = "toolbar", Text = tool.Text, Element = tool, Tap = tool.IsEnabled ? ((IMenuItemController)tool).Activate : (Action)null });
            return items;
        }

        // The items that show the text, else the one with that x:Name, or the named view's own tap.
        static List<Item> Shown(Page page, string text)
        {
            var items = All(Items(page)).ToList();
            var shown = items.Where(i => i.Text?.Trim() == text.Trim()).ToList();
            if (shown.Count > 0)
                return shown;
            var named = Names(page).Where(n => n.Value == text.Trim()).Select(n => n.Key).FirstOrDefault();
            shown = items.Where(i => named != null && i.Element == named).ToList();
            if (shown.Count == 0 && named is View view && view.IsVisible && Gestures(view) != null)
                shown.Add(new Item { Kind = "view", Text = text, Element = view, Tap = Gestures(view) });
            return shown;
        }

        // A view's taps (its tap gesture recognizers), or null. The finger first goes down and up on the view's touch
        // effect, as Voice.Droid's TouchEffectRenderer reports it: Pressed, then Released when it captures.
        static Action Gestures(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any()
            ? () =>
            {
                foreach (var touch in view.Effects.OfType<Voice.Controls.Touch.TouchEffect>().ToList())
                {
                    touch.OnTouchAction(view, new Voice.Controls.Touch.TouchActionEventArgs(0, Voice.Controls.Touch.TouchActionType.Pressed, Point.Zero, true, Point.Zero));
                    if (touch.Capture)
                        touch.OnTouchAction(view, new Voice.Controls.Touch.TouchActionEventArgs(0, Voice.Controls.Touch.TouchActionType.Released, Point.Zero, false, Point.Zero));
                }
                foreach (var g in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) g.SendTapped(view);
            }
            : (Action)null;

        // The items and, before each, what it holds (the texts and links of a row, the links of a text).
        static IEnumerable<Item> All(IEnumerable<Item> items) => items.SelectMany(i => All(i.Children).Append(i));

        static void Walk(Element element, Action tap, Dictionary<Element, string> names, List<Item> items)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (element is View view && Gestures(view) != null)
                tap = Gestures(view);
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    if (string.IsNullOrEmpty(text))
                        return;
                    var item = new Item { Kind = "label", Text = text, Element = label, Tap = tap };
                    // A span with its own tap (a link inside the text).
                    foreach (var span in label.FormattedText?.Spans.Where(s => s.GestureRecognizers.OfType<TapGestureRecognizer>().Any()) ?? Enumerable.Empty<Span>())
                        item.Children.Add(new Item { Kind = "link", Text = span.Text, Element = label, Tap = () => { foreach (var g in span.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) g.SendTapped(label); } });
                    items.Add(item);
                    return;
                case Button button:
                    items.Add(new Item { Kind = "button", Text = button.Text, Element = button, Tap = button.IsEnabled ? button.SendClicked : (Action)null });
                    return;
                case ImageButton imageButton:
                    items.Add(new Item { Kind = "image button", Text = SourceName(imageButton.Source), Element = imageButton, Tap = imageButton.IsEnabled ? imageButton.SendClicked : (Action)null });
                    return;
                case Image image when tap != null:
                    items.Add(new Item { Kind = "image", Text = SourceName(image.Source), Element = image, Tap = tap });
                    return;
                case CheckBox box:
                    names.TryGetValue(box, out var boxName);
                    items.Add(new Item { Kind = box.IsChecked ? "checkbox [x]" : "checkbox [ ]", Text = boxName, Element = box, Tap = box.IsEnabled ? () => box.IsChecked = !box.IsChecked : (Action)null });
                    return;
                case Switch toggle:
                    names.TryGetValue(toggle, out var toggleName);
                    items.Add(new Item { Kind = toggle.IsToggled ? "switch [on]" : "switch [off]", Text = toggleName, Element = toggle, Tap = toggle.IsEnabled ? () => toggle.IsToggled = !toggle.IsToggled : (Action)null });
                    return;
                case InputView input when input is Entry || input is Editor:
                    names.TryGetValue(input, out var name);
                    items.Add(new Item { Kind = input is Entry ? "entry" : "editor", Text = (name == null ? "" : name + " ") + $"[{Placeholder(input)}] {input.Text}", Element = input });
                    return;
                case DatePicker datePicker:
                    names.TryGetValue(datePicker, out var pickerName);
                    items.Add(new Item { Kind = "date", Text = (pickerName == null ? "" : pickerName + " ") + datePicker.Date.ToString("yyyy-MM-dd"), Element = datePicker });
                    return;
                case Picker choice:
                    names.TryGetValue(choice, out var choiceName);
                    items.Add(new Item { Kind = "picker", Text = (choiceName == null ? "" : choiceName + " ") + $"[{choice.Title}] {(choice.SelectedIndex < 0 ? "" : choice.Items[choice.SelectedIndex])} ({string.Join(" / ", choice.Items)})", Element = choice });
                    return;
                case ListView list:
                    Rows(list, names, items);
                    return;
                case ItemsView collection:
                    Rows(collection, names, items);
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Walk(child, tap, names, items);
        }

        static void Rows(ListView list, Dictionary<Element, string> names, List<Item> items)
        {
            var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (int g = 0; g < (list.IsGroupingEnabled ? cells.Count : 1); g++)
            {
                var group = list.IsGroupingEnabled ? cells.GetGroup(g) : cells;
                for (int i = 0; i < group.Count; i++)
                {
                    var cell = group[i];
                    int groupIndex = g, index = i;
                    Action tap = () => list.NotifyRowTapped(groupIndex, index, cell);
                    items.Add(Row(cell, tap, names));
                }
            }
        }

        static void Rows(ItemsView collection, Dictionary<Element, string> names, List<Item> items)
        {
            foreach (var data in collection.ItemsSource?.Cast<object>().ToList() ?? new List<object>())
            {
                var template = collection.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(data, collection) : collection.ItemTemplate;
                if (!(template?.CreateContent() is View view))
                    continue;
                view.BindingContext = data;
                Action tap = () => Select(collection as SelectableItemsView, data);
                var row = Row(view, tap, names);
                // A chosen item of a multiple-choice list shows as chosen.
                if (collection is SelectableItemsView selectable && selectable.SelectionMode == SelectionMode.Multiple && selectable.SelectedItems.Contains(data))
                    row.Kind = "row [x]";
                items.Add(row);
            }
        }

        static void Select(SelectableItemsView collection, object data)
        {
            if (collection?.SelectionMode == SelectionMode.Single)
                collection.SelectedItem = data;
            // A second tap on a chosen item unchooses it.
            else if (collection?.SelectionMode == SelectionMode.Multiple && !collection.SelectedItems.Remove(data))
                collection.SelectedItems.Add(data);
        }

        static Item Row(Element cell, Action tap, Dictionary<Element, string> names)
        {
            var row = new Item { Kind = "row", Element = cell, Tap = tap };
            if (cell is TextCell textCell)
                row.Children.AddRange(new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t)).Select(t => new Item { Kind = "label", Text = t, Element = cell, Tap = tap }));
            else
                Walk(cell is ViewCell viewCell ? viewCell.View : cell, tap, names, row.Children);
            row.Text = string.Join(" | ", row.Children.Select(c => c.Text));
            return row;
        }

        static string SourceName(ImageSource source) =>
            source is FileImageSource file ? file.File : source is UriImageSource uri ? uri.Uri?.ToString() : source?.GetType().Name;

        static string Placeholder(InputView input) => (input as Entry)?.Placeholder ?? (input as Editor)?.Placeholder;

        // The x:Names of a page: the fields its XAML compiler generated (and any other field that
        // holds one of its elements).
        static Dictionary<Element, string> Names(Page page)
        {
            var names = new Dictionary<Element, string>();
            for (var type = page.GetType(); type != typeof(Page); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(page) is Element element && !names.ContainsKey(element))
                        names[element] = field.Name;
            return names;
        }
    }
}

/*
 * Handlers for menu choices on interaction messages. One marks the chosen message checked and
 * starts the view model's delete-selected command on the thread pool. The other two put the page
 * into selection mode by showing the top bar, clearing CanDelete and showing checkboxes. Of those,
 * one then runs the checkbox-visibility command, and the other checks every listed item after a
 * short delay.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Voice.ViewModels;

namespace Voice.ViewsWPF
{
    public partial class InteractPage : ContentPage
    {
        private async Task MenuItemSelected(object sender, object arg)
        {
            try
            {
                InteractPage InfoPage = this;
                // The cast throws InvalidCastException when arg is not an
                // InteractionMessageViewModel, and the surrounding catch receives it.
                Voice.ViewModels.InteractionMessageViewModel interactionMessage = (Voice.ViewModels.InteractionMessageViewModel)arg;
                if (InfoPage != null)
                {
                    interactionMessage.IsChecked = true;
                    // The command is queued without being awaited, so this handler returns before
                    // the deletion runs.
                    var task = Task.Run(async () =>
                    {
                        this.ViewModel.DeleteCheckBoxSelectedCommand.Execute(null);
                    });
                }
            }
            catch (Exception ex)
            {
            }
        }

        private async Task MenuItemCloseSelected(object sender, object arg)
        {
            try
            {
                InteractPage InfoPage = this;
                Voice.ViewModels.InteractionMessageViewModel interactionMessage = (Voice.ViewModels.InteractionMessageViewModel)arg;
                if (InfoPage != null)
                {
                    InfoPage.SetTopBarVisible(true);
                    InfoPage.CanDelete = false;
                    InfoPage.CheckBoxVisibility = true;
                    // Runs after the page flags are set, so the view model's command executes with
                    // checkboxes already shown.
                    InfoPage.ViewModel.SetCheckBoxVisibilityCommand.Execute(null);
                }
            }
            catch (Exception ex)
            {
            }
        }

        private async Task MenuItemAllSelected(object sender, object arg)
        {
            try
            {
                InteractPage InfoPage = this;
                Voice.ViewModels.InteractionMessageViewModel interactionMessage = (Voice.ViewModels.InteractionMessageViewModel)arg;
                if (InfoPage != null)
                {
                    InfoPage.SetTopBarVisible(true);
                    InfoPage.CanDelete = false;
                    InfoPage.CheckBoxVisibility = true;

                    // Checking is deferred by 100 ms after the visibility changes, and the
                    // continuation isn't awaited, so the handler returns before any item is
                    // checked.
                    Task.Delay(100).ContinueWith(t =>
                    {
                        foreach (var content in InfoPage.ViewModel.InteractListViewSource)
                        {
                            content.IsChecked = true;
                            Console.WriteLine($"-----MenuItemSelectedAll:" + content.MessageData.Content.Content + "-------");
                        }
                    });
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}

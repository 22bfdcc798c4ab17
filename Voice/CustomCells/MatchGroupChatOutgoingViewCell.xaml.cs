/*
 * A chat list cell for outgoing messages that attaches a capturing touch effect to its content
 * view, keeps its view model from the first appearance that has a binding context, and reacts to
 * touches. A press hides the page's cell toolbar, then after 400 ms shows it at the press point if
 * the latest touch type is still Pressed or Moved. A user tap opens a card popup. The touch
 * handler and the delayed check share currentActionType, so a later touch type such as a release
 * stops the pending toolbar.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Helpers;
using Voice.Models;
using Voice.Controls.Touch;
using Voice.ViewModels;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchGroupChatOutgoingViewCell : ViewCell
    {
        /// <summary>
        /// Makes messageVM come only from the first appearance with a binding context; later
        /// appearances keep that view model.
        /// </summary>
        bool isAppeared = false;
        TouchEffect touchEffect;
        public MatchGroupChatMessageViewModel messageVM;
        TouchActionType currentActionType;
        public MatchGroupChatOutgoingViewCell()
        {
            this.InitializeComponent();
            touchEffect = new TouchEffect { Capture = true };
            touchEffect.TouchAction += OnTouchEffectAction;
            if (ChatContent.Effects.FirstOrDefault(m => m is TouchEffect) != null)
            {

                Console.WriteLine("cell data: Delete effect count " + ChatContent.Effects.Where(m => m is TouchEffect).Count());
                ChatContent.Effects.Remove(touchEffect);
            }

            Console.WriteLine("cell data:  effect count " + ChatContent.Effects.Where(m => m is TouchEffect).Count());
            ChatContent.Effects.Add(touchEffect);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext != null && !isAppeared)
            {
                isAppeared = true;
                messageVM = BindingContext as MatchGroupChatMessageViewModel;
            }
            Console.WriteLine("match chat out ginging ViewCell OnAppearing：" + messageVM.MessageData.Content.Content);
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Console.WriteLine("match chat out ginging ViewCell OnDisappearing" + messageVM.MessageData.Content.Content);

        }
        private void User_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(500))
                return;
            // The tap gesture's parameter must be a MessageData, or this cast throws.
            MessageData messageData = (MessageData)((TappedEventArgs)e).Parameter;

            // The popup receives the binding context two levels up the visual tree.
            Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Application.Current.MainPage.Navigation, new Views.MatchCardPopPage(messageData.User_id, Parent.Parent.BindingContext), true);

        }
        void OnTouchEffectAction(object sender, TouchActionEventArgs args)
        {
            Console.WriteLine(" ##################### cell OnLongTouchEffectAction   back！！！！！！！！！！！！");
            Console.WriteLine(" ##################### PressToViewLocation:" + args.PressToViewLocation.ToString());
            Console.WriteLine(" ##################### ViewToScreenLocation:" + args.ViewToScreenLocation.ToString());

            currentActionType = args.Type;
            // Finds the page by walking up five parents, starting from the ChatListView; a
            // different nesting of the page's layout breaks this cast.
            var page = (Views.MatchChatPage)((Controls.ChatListView)Parent).Parent.Parent.Parent.Parent;
            if (currentActionType == TouchActionType.Pressed)
            {
                page.HideCellToolBar();
                // currentActionType is read again after the delay, so only a press still held or
                // moving after 400 ms shows the toolbar.
                System.Threading.Tasks.Task.Delay(400).ContinueWith(t =>
                {

                    if (currentActionType == TouchActionType.Pressed || currentActionType == TouchActionType.Moved)
                    {
                        page.ShowCellToolBar(args.PressToViewLocation, args.ViewToScreenLocation, messageVM, ChatContent.Bounds.Size.Height);
                    }
                });
            }
        }
    }
}

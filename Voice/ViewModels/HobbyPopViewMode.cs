/*
 * Drives a hobby picker: it fetches the hobby list and groups it by hb_type for display, submits
 * the chosen hobbies as the JSON in hobbyJson, and can mark the hobby prompt as handled. The two
 * write commands broadcast their outcomes through MessagingCenter with a HobbyPopPage sender.
 * Success in either one sets Settings.IsDisplayedHobbyLike. All three commands share IsBusy, so
 * one in progress makes the others return immediately.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class HobbyPopViewMode:BaseViewModel
    {
        public ObservableCollection<HobbyData> Hobbys { get;  set; } = new ObservableCollection<HobbyData>();
        public Command GetHobbyCommand { get; set; }
        public Command SetHobbyCommand { get; set; }
        public Command SetIssetHobbyCommand { get; set; }
        /// <summary>
        /// The caller fills this before SetHobbyCommand runs, and it is passed to the service
        /// unchanged.
        /// </summary>
        public string hobbyJson = "";
        IGrouping<string, HobbyData>[] games;

        public HobbyPopViewMode()
        {
            GetHobbyCommand = new Command(async () => await ExecuteGetHobbyDataCommand());
            SetHobbyCommand = new Command(async () => await ExecuteSetHobbyDataCommand());
            SetIssetHobbyCommand = new Command(async () => await ExecuteSetIssetHobbyCommand());
        }

        public IGrouping<string, HobbyData>[] Games
        {
            get => games;
            set => SetProperty(ref games, value);
        }

        async System.Threading.Tasks.Task ExecuteGetHobbyDataCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                var hobby = await new BaseService().GetHobbyAsync(200, true);
                if (hobby!=null)
                {
                    // Each group keeps hb_type as its key. For example, items with types "a", "a",
                    // "b" give two groups, the first holding two items, in order of first
                    // appearance.
                    var group = from m in hobby
                                group m by m.hb_type into g
                                select g;
                    // A new array is assigned each time, so SetProperty raises a change for Games;
                    // a null list leaves the previous groups in place.
                    Games = group.ToArray();
                }
            }
            catch (System.Exception)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        async System.Threading.Tasks.Task ExecuteSetHobbyDataCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                var hobby = await new BaseService().SetHobbyAsync(hobbyJson, true);
                if (hobby)
                {
                    // Recorded only on success, so a failed save leaves the flag as it was.
                    Helpers.Settings.IsDisplayedHobbyLike = true;
                    MessagingCenter.Send(new HobbyPopPage(), "setresult", "success");
                }
                else
                {
                    // Failure sends "failed", so subscribers can tell the outcome from the
                    // message.
                    MessagingCenter.Send(new HobbyPopPage(), "setresult", "failed");
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        async System.Threading.Tasks.Task ExecuteSetIssetHobbyCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                int flag = await new UserService().SetIssetHobbyLikeAsync(true);
                // Only 1 counts as success; any other value sends "failed" under the separate
                // "setisset" message.
                if (flag == 1)
                {
                    Helpers.Settings.IsDisplayedHobbyLike = true;
                    MessagingCenter.Send(new HobbyPopPage(), "setisset", "success");
                }
                else
                {
                    MessagingCenter.Send(new HobbyPopPage(), "setisset", "failed");
                }
            }
            catch (Exception)
            {
                // An exception sends no message, so subscribers hear nothing.
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
        public class HobbyModel
        {
            public string HImage { get; set; }
            public string HTitle { get; set; }
        }
        /// <summary>
        /// Pairs a type name with its hobbies, the same shape as one group in Games.
        /// </summary>
        public class HobbyGame
        {
            public string Type { get; set; }
            public List<HobbyData> Games { get; set; }
        }
    }
}

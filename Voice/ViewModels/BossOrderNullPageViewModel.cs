/*
 * Drives a room queue page: each command calls one RoomService method with Room_ID, a queue flag
 * or an index, and turns the reply into a bindable property or a MessagingCenter message. All
 * server commands share the base IsBusy flag. While one of them is awaiting its call, any other
 * server command, or the same one, returns at once and is not queued. Exceptions are caught and
 * dropped, leaving properties as they were, except that entering a room still reports 0 to
 * subscribers. Marquee messages come through a separate command that skips the busy gate.
 */
using System;

using Xamarin.Forms;
using Voice.Views;
using Voice.Models;
using Voice.Services;
using Voice.Helpers;
using System.Collections.ObjectModel;

namespace Voice.ViewModels
{
    public class BossOrderNullPageViewModel : BaseViewModel
    {
        UserInfoDB user;
        /// <summary>
        /// Loaded once from the local SqlDB store in the constructor; no command here refreshes it.
        /// </summary>
        public UserInfoDB User
        {
            get { return user; }
            set { SetProperty(ref user, value); }
        }
        public RoomService DataStore;

        /// <summary>
        /// Read by every room-based command at the moment it runs and left at 0 until the page
        /// assigns it, so it must be set before those commands execute.
        /// </summary>
        public int Room_ID;

        public Command csInRoomCommand { get; set; }
        public Command csInCSQueueommand { get; set; }
        public Command csOutCSQueueommand { get; set; }

        public Command godInRoomQueueommand { get; set; }
        public Command bossInQueueommand { get; set; }
        public Command bossOutQueueommand { get; set; }
        private int _queuenumber = 1;
        /// <summary>
        /// Starts at 1 and is changed only by the boss queue commands, which write the queue
        /// position returned by the server; every set is also logged to the console.
        /// </summary>
        public int QueueNumber
        {
            get { return _queuenumber; }
            set
            {
                System.Console.WriteLine("------QueueNumber:{0}-----set-", value);
                SetProperty(ref _queuenumber, value); }
        }
        /// <summary>
        /// Backing list for the marquee; SetMarqueeSources appends items on the main thread and
        /// nothing in this class removes them.
        /// </summary>
        public ObservableCollection<MessageBody> marqueeSource = new ObservableCollection<MessageBody>();
        public ObservableCollection<MessageBody> MarqueeSource
        {
            get { return marqueeSource; }
            set { SetProperty(ref marqueeSource, value); }
        }
        public Command SetMarqueeCommand { get; set; }

        public BossOrderNullPageViewModel()
        {
            User = new SqlDB().GetUserInfo();
            DataStore = new RoomService();
            csInRoomCommand = new Command(async () => await ExecuteInRoomCommand());
            // Built as Command<bool>, so the parameter supplied by the view becomes the isfirst
            // flag handed to CSInQueueAsync.
            csInCSQueueommand = new Command<bool>(async (isfirst) => await ExecuteInCSQueueCommand(isfirst));
            // The command parameter is a queue index that ExecuteOutCSQueueCommand parses from its
            // string form.
            csOutCSQueueommand = new Command(async (arg) => await ExecuteOutCSQueueCommand(arg));
            godInRoomQueueommand = new Command(async () => await ExecuteGodInRoomCommand());
            bossInQueueommand = new Command(async () => await ExecuteBossInQueueCommand());
            bossOutQueueommand = new Command(async () => await ExecuteBossOutQueueCommand());
            // The property is declared further down the class but is assigned here with the other
            // commands.
            bossQueueNumberCommand = new Command(async () => await ExecuteBossQueueNumberCommand());
            SetMarqueeCommand = new Command(async (arg) => await SetMarqueeSources(arg));
            QueueNumber = 1;
        }
        async System.Threading.Tasks.Task ExecuteInRoomCommand()
        {
            // Shared busy gate: a call arriving while any server command in this view model is
            // awaiting the service is dropped, not deferred.
            if (IsBusy) return;
            IsBusy = true;

            try
            {
                // Subscribers to CSINROOM_SUCCESS get the room id on success and 0 on every other
                // outcome, so they must treat 0 as failure.
                var isSucceed = await DataStore.CSInRoomAsync(Room_ID, true);
                if (isSucceed != null)
                {
                    if(isSucceed.room_id > 0)
                    {
                        IsBusy = false;
                        MessagingCenter.Send(this, "CSINROOM_SUCCESS",isSucceed.room_id);
                        // Settings.HasCSRoom is cleared on both the success path and the no-room
                        // paths.
                        Settings.HasCSRoom = 0;
                    }
                    else
                    {
                        IsBusy = false;
                        Settings.HasCSRoom = 0;
                        MessagingCenter.Send(this, "CSINROOM_SUCCESS",0);
                    }
                }
                else
                {
                    IsBusy = false;
                    Settings.HasCSRoom = 0;
                    MessagingCenter.Send(this, "CSINROOM_SUCCESS",0);
                }
            }
            catch (Exception)
            {
                IsBusy = false;
                // An exception still reports 0 to subscribers but leaves Settings.HasCSRoom
                // untouched.
                MessagingCenter.Send(this, "CSINROOM_SUCCESS",0);
            }
            finally
            {
                // Runs after the explicit resets above as well, so every exit leaves the gate open
                // for the next command.
                IsBusy = false;
            }
        }
        async System.Threading.Tasks.Task ExecuteInCSQueueCommand(bool isfirst = false)
        {
            if (IsBusy) return;
            IsBusy = true;

            try
            {
                var isSucceed = await DataStore.CSInQueueAsync(isfirst);
                // Only a true result sends CSINQUEUESUCCESS; a false result or an exception sends
                // nothing.
                if (isSucceed)
                {
                    MessagingCenter.Send(this, "CSINQUEUESUCCESS");
                }

            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        async System.Threading.Tasks.Task ExecuteOutCSQueueCommand(object arg)
        {
            if (IsBusy) return;
            IsBusy = true;

            try
            {
                var queueIndex = 0;
                if (arg != null)
                {
                    // Parses the string form: an argument of 3 or "3" gives index 3, and null
                    // keeps 0. Text that is not an integer throws, the exception is swallowed, and
                    // CSOutQueueAsync is never called.
                    queueIndex = int.Parse(arg.ToString());
                }
                await DataStore.CSOutQueueAsync(queueIndex, true);
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
        async System.Threading.Tasks.Task ExecuteGodInRoomCommand()
        {
            if (IsBusy) return;
            IsBusy = true;

            try
            {
                var isSucceed = await DataStore.InRoomQueueAsync(Room_ID, true);
                if (isSucceed != null)
                {
                    // Only a positive room id is broadcast as GODINROOM_SUCCESS; a null reply or a
                    // room id of 0 or below ends silently.
                    if(isSucceed.room_id > 0)
                    {
                        MessagingCenter.Send(this, "GODINROOM_SUCCESS", isSucceed.room_id);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
        async System.Threading.Tasks.Task ExecuteBossInQueueCommand()
        {
            if (IsBusy) return;
            IsBusy = true;

            try
            {
                var isSucceed = await DataStore.BossInQueueAsync(Room_ID, true);
                // Negative replies are ignored: a reply of -1 leaves QueueNumber at its previous
                // value, while a reply of 0 is stored.
                if (isSucceed >= 0)
                {
                    QueueNumber = isSucceed;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
        async System.Threading.Tasks.Task ExecuteBossOutQueueCommand()
        {
            if (IsBusy) return;
            IsBusy = true;

            try
            {
                await DataStore.BossOutQueueAsync(Room_ID, true);
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        public Command bossQueueNumberCommand { get; set; }
        async System.Threading.Tasks.Task ExecuteBossQueueNumberCommand()
        {
            if (IsBusy) return;
            IsBusy = true;

            try
            {
                var queue_number = await DataStore.BossBossQueueNumberAsync(Room_ID, true);
                // Unlike the join command, this stores whatever number comes back, negative values
                // included.
                QueueNumber = queue_number;
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
        async System.Threading.Tasks.Task SetMarqueeSources(object message)
        {
            // The argument must be a Message; any other type throws InvalidCastException out of
            // the command.
            Message mes = (Message)message;
            // The add runs on the UI thread whatever thread invoked the command, because
            // MarqueeSource is a bound collection. The method has no await, so it returns as soon
            // as the add is queued.
            Device.BeginInvokeOnMainThread(() =>
            {             
                MarqueeSource.Add(mes.Content);
            });
        }
       
    }
}

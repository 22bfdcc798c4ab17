/*
 * Holds one visit record with a user's profile fields for bound views. Only isfocused sends change
 * notifications, through SetProperty and this class's own PropertyChanged event. The birthdate
 * getter returns an age, not the value that was stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Voice.Helpers;

namespace Voice.Models
{
    public class UserVisitData : BindableObject, INotifyPropertyChanged
    {
        public int user_id { get; set; }
        public int to_user_id { get; set; }
        public DateTime create_time { get; set; }
        public int target_type { get; set; }
        public int target_value { get; set; }
        public string target_desc { get; set; }

        public string avatar_url { get; set; }
        public string zodiac { get; set; }
        public int age { get; set; }
        public int sexuality { get; set; }
        public string is_online { get; set; }
        public string nick_name { get; set; }
        public string naming { get; set; }
        public string vip_level { get; set; }

        private int _birthdate;

        /// <summary>
        /// The setter stores a Unix time, but the getter turns it into a date and returns the age
        /// from that date. Reading the property and writing the result back therefore stores an age
        /// as if it were a time.
        /// </summary>
        public int birthdate {
            get { return Helper.GetAgeByBirthdate(Helper.GetDateTimeFromUnixTime(_birthdate));  }
            set { _birthdate = value; }
        }

        public string naming_type { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        public int fans_count { get; set; }

        private int _isfocused;
        public int isfocused
        {
            get { return _isfocused; }
            set
            {
                SetProperty(ref _isfocused, value);
            }
        }

        /// <summary>
        /// Example: with _isfocused at 0, assigning 1 stores 1, runs onChanged if one was given,
        /// raises PropertyChanged with "isfocused" and returns true. Assigning 1 again returns
        /// false and raises nothing.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName] string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        #region INotifyPropertyChanged Implementation


        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The delegate is copied to a local first, so a handler removed after the null check
            // cannot make the call fail.
            var changed = PropertyChanged;
            if (changed == null)
                return;
            
            changed(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}

/*
 * Holds one bill or order record as a data object for the UI, with plain properties for
 * identifiers, product, amounts, times and status. Only status_name raises change notification,
 * through SetProperty and OnPropertyChanged, so a bound view updates when that label is
 * reassigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Voice.ViewModels;

namespace Voice.Models
{
	public class PayBillsItem : BindableObject, INotifyPropertyChanged
	{
		public int record_id { get; set; }
		public int user_id { get; set; }
		public string user_name { get; set; }
		public string order_id { get; set; }
		public string batch_order_id { get; set; }
		public string credit_type { get; set; }
		public string charge_type { get; set; }

		public int product_id { get; set; }
		public string product_name { get; set; }
		public string product_count { get; set; }
		public string product_unit { get; set; }
		public decimal amount { get; set; }
		public decimal amount_real { get; set; }

		public int order_type { get; set; }
		public int room_id { get; set; }
		public string cs_user_id { get; set; }
		public string to_user_id { get; set; }

		public string start_time { get; set; }
		public string end_time { get; set; }
		public int is_step_1_success { get; set; }
		public int is_step_2_success { get; set; }
		public string pay_time { get; set; }
		public string trade_affirm_time { get; set; }
		public string toserver_time { get; set; }
		public decimal discount_value { get; set; }

		public int status { get; set; }
		/// <summary>
		/// Public backing store for status_name; writing it directly skips SetProperty and raises
		/// no change event.
		/// </summary>
		public string _status_name;

		public string status_name
		{
			get { return _status_name; }
			// CallerMemberName supplies "status_name"; assigning an equal string raises nothing.
			set { SetProperty(ref _status_name, value); }
		}

		public string to_user_cancel_time { get; set; }
		public string user_cancel_time { get; set; }
		public string status_comment { get; set; }
		public string rate_point { get; set; }
		public string status_rate { get; set; }

		public string to_user_nick_name { get; set; }
		public string to_user_avatar_url { get; set; }
		public string nick_name { get; set; }
		public string avatar_url { get; set; }
		public string product_icon { get; set; }
		public string order_id_show { get; set; }

		public string qrcode_url { get; set; }

		public string coupon_money { get; set; }


		private CountDownViewModel _count_down;
		public CountDownViewModel count_down
		{
			get { return _count_down; }
			// Replacing count_down raises no change event, unlike status_name.
			set { _count_down = value; }
		}

		/// <summary>
		/// Because the class lists INotifyPropertyChanged itself, the interface's event maps to
		/// this declaration, which is what OnPropertyChanged raises.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The default comparer decides equality, by value for strings; on a change the field is
		/// stored first, then onChanged runs, then listeners are notified, and true is returned.
		/// </summary>
		protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", Action onChanged = null)
		{
			if (EqualityComparer<T>.Default.Equals(backingStore, value))
				return false;

			backingStore = value;
			onChanged?.Invoke();
			OnPropertyChanged(propertyName);
			return true;
		}

		protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
		{
			// Copying to a local keeps a handler that unsubscribes after the null check from
			// causing a null invoke.
			var changed = PropertyChanged;
			if (changed == null)
				return;

			changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}

/*
 * Holds one chat message for display and keeps its time label in step with it. Setting
 * MessageData, or calling RefreshOptions, turns the message's Create_time seconds into a short
 * label stored in Alias_time. Copy and EqualsTo handle nulls and same references here, and hand
 * field copying and comparison to MessageData.
 */
using System;
using Voice.Models;

using Xamarin.Forms;

namespace Voice.ViewModels
{
    public abstract class AbstractMessageViewModel : TemplateSelectorViewModel
    {
        #region
        private int _MyId;
        public int MyId
        {
            get { return _MyId; }
            set { SetProperty(ref _MyId, value); }
        }
        #endregion
        #region
        protected MessageData _MessageData;
        public MessageData MessageData
        {
            get { return _MessageData; }
            set
            {
                SetProperty(ref _MessageData, value);
                // Runs after every assignment, even when the same reference is set again, so the
                // label is always recomputed on set.
                TransformTimestamp();
            }
        }
        #endregion
        #region
        public AbstractMessageViewModel(int MyId)
        {
            this.MyId = MyId;
        }
        #endregion
        #region
        /// <summary>
        /// Copies the values into the existing MessageData instead of replacing it, and creates one
        /// through the setter first if needed. The copy itself does not go through the setter, so
        /// call RefreshOptions to rebuild the label afterwards.
        /// </summary>
        public void Copy(AbstractMessageViewModel NewModel)
        {
            if (NewModel != null && NewModel.MessageData != null)
            {
                if (MessageData == null)
                    MessageData = new MessageData();
                MessageData.Copy(NewModel.MessageData);
            }
        }
        #endregion
        #region
        /// <summary>
        /// A null argument gives false. The same model, or the same MessageData reference, gives
        /// true. Otherwise MessageData.EqualsTo decides, which requires this instance's MessageData
        /// to be non-null.
        /// </summary>
        public bool EqualsTo(AbstractMessageViewModel Model)
        {
            if (Model == null)
                return false;
            if (ReferenceEquals(this, Model) || ReferenceEquals(MessageData, Model.MessageData))
                return true;
            return MessageData.EqualsTo(Model.MessageData);
        }
        #endregion
        #region
        public void RefreshOptions()
        {
            TransformTimestamp();
        }
        #endregion
        #region
        private void TransformTimestamp()
        {
            MessageData tmpMessageData = MessageData;
            // A missing message or a Create_time of zero or less gives an empty label.
            if (tmpMessageData == null || tmpMessageData.Create_time <= 0)
            {
                if (tmpMessageData != null)
                    tmpMessageData.Alias_time = string.Empty;
                return;
            }
            TimeZoneInfo tmpTimeZoneInfo = null;
            try
            {
                // If the IANA id cannot be found on the platform, the finally block builds a fixed
                // UTC+8 zone with no daylight rules.
                tmpTimeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Asia/Shanghai");
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (tmpTimeZoneInfo == null)
                    tmpTimeZoneInfo = TimeZoneInfo.CreateCustomTimeZone("Asia/Shanghai", TimeSpan.FromHours(8), "Asia/Shanghai", "CST");
            }
            // The seconds are added to the UTC epoch and the result is expressed in UTC+8. For
            // example, Create_time 0 gives 1970-01-01 08:00 before any local conversion.
            DateTime resultTime = TimeZoneInfo.ConvertTime(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(tmpMessageData.Create_time), tmpTimeZoneInfo);
            // The UTC+8 time is converted to the device zone only when its rules differ, so the
            // label shows local wall-clock time.
            if (!TimeZoneInfo.Local.HasSameRules(tmpTimeZoneInfo))
                resultTime = TimeZoneInfo.ConvertTime(resultTime, tmpTimeZoneInfo, TimeZoneInfo.Local);
            string alias_time;
            // Only the date parts are compared. For example, today at day 40 and a message at day
            // 39 gives 1, which selects the yesterday format. A message from 31 December seen on 1
            // January falls in a different year and gets the full date.
            DateTime nowTime = DateTime.Today;
            if (nowTime.Year == resultTime.Year)
            {
                // A future time in the same year gives a negative difference, which falls through
                // to the month-day format.
                int dayOfYear = nowTime.DayOfYear - resultTime.DayOfYear;
                if (dayOfYear == 0)
                    alias_time = resultTime.ToString("HH:mm");
                else if (dayOfYear == 1)
                    alias_time = resultTime.ToString("昨天 HH:mm");
                else
                    alias_time = resultTime.ToString("MM-dd HH:mm");
            }
            else
                alias_time = resultTime.ToString("yyyy-MM-dd HH:mm");
            tmpMessageData.Alias_time = alias_time;
        }
        #endregion
    }
}

// Stand-in for the outside package Plugin.Calendars: only what Voice uses. The phone stand-in's
// calendars are kept in memory while the app runs; an event added to one is kept in its Events
// and printed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Calendars.Abstractions;

namespace Plugin.Calendars.Abstractions
{
    public enum CalendarReminderMethod { Default, Alert, Email, Sms }

    public class CalendarEventReminder
    {
        public TimeSpan TimeBefore { get; set; }
        public CalendarReminderMethod Method { get; set; }
    }

    public class CalendarEvent
    {
        public string ExternalID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public IList<CalendarEventReminder> Reminders { get; set; }
    }

    public class Calendar
    {
        public string ExternalID { get; set; }
        public string Name { get; set; }
        public List<CalendarEvent> Events { get; } = new List<CalendarEvent>();
    }

    public interface ICalendars
    {
        Task<IList<Calendar>> GetCalendarsAsync();
        Task<Calendar> CreateCalendarAsync(string name);
        Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent);
    }
}

namespace Plugin.Calendars
{
    public static class CrossCalendars
    {
        public static ICalendars Current { get; } = new DeviceCalendars();
    }

    class DeviceCalendars : ICalendars
    {
        readonly List<Calendar> calendars = new List<Calendar>();

        public Task<IList<Calendar>> GetCalendarsAsync()
        {
            lock (calendars) return Task.FromResult<IList<Calendar>>(calendars.ToList());
        }

        public Task<Calendar> CreateCalendarAsync(string name)
        {
            var calendar = new Calendar { Name = name };
            lock (calendars)
            {
                calendar.ExternalID = (calendars.Count + 1).ToString();
                calendars.Add(calendar);
            }
            return Task.FromResult(calendar);
        }

        public Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent)
        {
            lock (calendars)
            {
                if (!calendars.Contains(calendar))
                    throw new ArgumentException("Unknown calendar", nameof(calendar));
                if (calendarEvent.ExternalID == null)
                {
                    calendarEvent.ExternalID = calendar.ExternalID + "/" + (calendar.Events.Count + 1);
                    calendar.Events.Add(calendarEvent);
                }
            }
            Console.WriteLine("[calendar] " + calendar.Name + ": " + calendarEvent.Name + " " + calendarEvent.Start.ToString("yyyy-MM-dd HH:mm"));
            return Task.FromResult(0);
        }
    }
}

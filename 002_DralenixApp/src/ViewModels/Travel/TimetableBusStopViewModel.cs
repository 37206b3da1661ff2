namespace Dralenix.App.ViewModels.Travel
{
    /// <summary>
    /// One stop of a timetable with its first and last service in each part of the day; a part
    /// with no service is null.
    /// </summary>
    public class TimetableBusStopViewModel
    {
        public string Name { get; set; }
        public string Identifier { get; set; }
        public TimetableFirstLastServiceViewModel Morning { get; set; }
        public TimetableFirstLastServiceViewModel Afternoon { get; set; }
        public TimetableFirstLastServiceViewModel Evening { get; set; }
    }

    /// <summary>
    /// Times as "HH:mm" text.
    /// </summary>
    public class TimetableFirstLastServiceViewModel
    {
        public string FirstService { get; set; }
        public string LastService { get; set; }
    }
}

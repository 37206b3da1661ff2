/*
 * Timetable page shapes. TimetableListViewModel holds the day and service choices, the selected
 * values and a list of TimetableViewModel entries, each a day, line and direction with journeys,
 * ordered stops, notes and key.
 */
using System;
using System.Collections.Generic;

namespace Dralenix.App.Services.Models.Api.Response
{
    public class TimetableListViewModel
 {
  public TimetableListViewModel()
  {
   // Timetables starts empty; Days, Towards and the dictionaries stay null until they are set.
   Timetables = new List<TimetableViewModel>();
  }
  public bool FoundTimetable { get; set; }
  public List<string> Days { get; set; }
  public List<string> Towards { get; set; }
  public List<TimetableViewModel> Timetables { get; set; }
  /// <summary>
  /// Line Name, Description
  /// </summary>
  public Dictionary<string, string> Services { get; set; }
  /// <summary>
  /// Day of week code, full day of week
  /// </summary>
  public Dictionary<string, string> DaysOfWeek { get; set; }
  public string OperatorCodes { get; set; }
  public string SelectedDayOfWeek { get; set; }
  public string SelectedService { get; set; }
  /// <summary>
  /// LineId is nullable, so no line may be selected.
  /// </summary>
  public int? LineId { get; set; }
 }

    public class TimetableViewModel
 {
  public string DayOfWeek { get; set; }
  public string LineName { get; set; }
  public string Description { get; set; }

  public string Direction { get; set; }
  /// <summary>
  /// DirectionCode is the numeric form beside the Direction text.
  /// </summary>
  public int DirectionCode { get; set; }
  public List<JourneyViewModel> Journeys { get; set; }
  public List<BusStopDepartureViewModel> OrderedStops { get; set; }
  public List<string> DuplicatedStop { get; set; }
  public List<NoteViewModel> Notes { get; set; }
  public List<NoteViewModel> Key { get; set; }
 }
}

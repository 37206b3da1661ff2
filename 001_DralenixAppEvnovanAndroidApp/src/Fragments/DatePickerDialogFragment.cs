using System;
using Android.Widget;
using Android.Content;
using Android.OS;
using Android.App;

namespace Dralenix.App.Evnovan.AndroidApp.Fragments
{
	public class DatePickerDialogFragment : Android.App.DialogFragment
	{
		private readonly Context _context;
		private DateTime _date;
		private readonly DatePickerDialog.IOnDateSetListener _listener;

		/// <summary>
		/// Used when Android re-creates the fragment: the dialog opens on today, with no listener.
		/// </summary>
		public DatePickerDialogFragment()
		{
			_date = DateTime.Now;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DatePickerDialogFragment"/> class.
		/// </summary>
		/// <param name="context">Context.</param>
		/// <param name="date">Date.</param>
		/// <param name="listener">Listener.</param>
		public DatePickerDialogFragment(Context context, DateTime date, DatePickerDialog.IOnDateSetListener listener)
		{
			_context = context;
			_date = date;
			_listener = listener;
		}

		/// <summary>
		/// Ons the create dialog.
		/// </summary>
		/// <returns>The create dialog.</returns>
		/// <param name="savedState">Saved state.</param>
		public override Android.App.Dialog OnCreateDialog(Bundle savedState)
		{
			// DatePickerDialog counts months from zero while DateTime counts from one. For
			// example, 15 March is passed as month 2.
			return new DatePickerDialog(_context ?? Activity, _listener, _date.Year, _date.Month - 1, _date.Day);
		}
	}

	public class FragmentThatWantsToDisplayADatePickerDialog : Android.App.Fragment, DatePickerDialog.IOnDateSetListener
	{
		/// <summary>
		/// A new date dialog is shown every time this view is created.
		/// </summary>
		public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.Fragment_DatePicker_Dialog, container, false);
			 // Instantiate the new DialogFragment
			var dialogFragment = new DatePickerDialogFragment(this.Activity, DateTime.Now, this);
			// Show the dialog           
			dialogFragment.Show(this.FragmentManager, null);
			return view;
		}

		public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
		{
			// Converts back from the dialog's zero-based month: monthOfYear 11 becomes December
			// (12).
			var d = new DateTime(year: year, month: monthOfYear + 1, day: dayOfMonth);
		}
	}
}

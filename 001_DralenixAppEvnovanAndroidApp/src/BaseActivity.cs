/*
 * Gives the app's activities a common set of screen helpers. One group checks connectivity: a
 * quick look at the system's active network, and a blocking reachability probe. Another group
 * builds views into a LinearLayout the caller passes in: empty-state rows, the four-pod bottom
 * bar, and two AlertDialogs that are built but not shown. The clear-text handlers share the
 * et_ToDelete and ll_clear_text fields, so InitializeDeleteButton must run before they can fire.
 * Navigation happens by starting activities with intents; the ticket dialog passes its ticket as
 * JSON.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using static Android.App.ActionBar;
using Dralenix.App.Services;
using Android.Provider;
using Java.IO;
using Android;
using Android.Content.PM;
using Android.Locations;
using Android.Net;
using System.Collections.Generic;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Graphics;
using Dralenix.App.Services.Models;
using Newtonsoft.Json;
using Android.Telephony;
using Android.Database;
using Java.Util;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Text;
using Android.Speech;
using Android.Views.InputMethods;
using Java.Net;
using System.Threading.Tasks;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.Services.Helpers;
using Newtonsoft.Json.Linq;
using LinearLayout = Android.Widget.LinearLayout;
using RelativeLayout = Android.Widget.RelativeLayout;
using Java.Security.Acl;

namespace Dralenix.App.Evnovan.AndroidApp
{
	/// <summary>
	/// The service and the bus and stop lists are public fields that nothing in this class assigns
	/// or reads.
	/// </summary>
	public class BaseActivity : Activity
	{
		internal LinearLayout ll_loading;
		internal ProgressDialog loading;
		internal LinearLayout ll_back;
		public BusService service; 
        public List<LiveBusInfoModel> liveBuses;
		public List<BusStopDetails> stops;
		public List<BusStopDetails> inboundStops;
		public List<BusStopDetails> outboundStops;

		/// <summary>
		/// The removal is posted to the UI thread, so background code can call this. It runs later,
		/// not before the method returns.
		/// </summary>
		internal void RemoveAllViews (LinearLayout layout)
		{
			if (layout != null)
			{
				RunOnUiThread (() =>
				{
					layout.RemoveAllViews();
				});
			}
		}

		/// <summary>
		/// No active network, a network that is not connected, or any exception while querying
		/// gives false. It only shows that a link exists, not that a server answers, as
		/// InternetConnected checks.
		/// </summary>
		internal bool IsOnline
		{
			get
			{
				try
				{
					var cm = (ConnectivityManager)GetSystemService (ConnectivityService);
					return cm.ActiveNetworkInfo != null && cm.ActiveNetworkInfo.IsConnected;
				}
				catch
				{
					return false;
				}
			}
		}

		/// <summary>
		/// This blocks the calling thread. Exceptions the probe does not catch come out of Result
		/// wrapped in an AggregateException.
		/// </summary>
		public bool InternetConnected
		{
			get
			{
				var task = CheckInternet();
				// Result waits for the background probe, up to the 5000 ms timeout.
				return task.Result;
			}
		} 

		private Task<bool> CheckInternet()
		{
			string host = "service.example";
			return Task.Run(() =>
			{

				// This guard faults the returned task only if host is empty or null.
				if (string.IsNullOrEmpty(host))
				{
					throw new ArgumentNullException("host");
				}

				try
				{
					// A connection to the host's web port, as an echo request needs a rooted device;
					// the timeout is in milliseconds, and a host that can't be resolved or reached
					// counts as unreachable.
					using (var client = new System.Net.Sockets.TcpClient())
						return client.ConnectAsync(host, 443).Wait(5000);
				}
				catch (AggregateException)
				{
					return false;
				}
			});
		}

		/// <summary>
		/// Back is wired only when the current layout has an ll_back view. Screens without one are
		/// left as they are.
		/// </summary>
		internal void InitBack ()
		{
			ll_back = FindViewById<LinearLayout> (Resource.Id.ll_back);
			if (ll_back != null)
			{
				ll_back.Clickable = true;
				ll_back.Click += Btn_back_Click;
			}
		}

		/// <summary>
		/// Unlike InitBack, this needs ll_back in the layout, or the next line throws. A tap starts
		/// a new instance of the given type and does not finish this screen.
		/// </summary>
		internal void InitClose (Type type)
		{
			ll_back = FindViewById<LinearLayout> (Resource.Id.ll_back);
			ll_back.Clickable = true;
			ll_back.Click += (senderAlert, args) =>
			{
				var intent = new Intent (this, type);
				StartActivity (intent);
			};
		}

		internal void Btn_back_Click (object sender, EventArgs e)
		{
			OnBackPressed ();
		}

		/// <summary>
		/// Null is skipped and any exception from Hide is caught, so the caller never sees a
		/// failure. Hide keeps the dialog object, unlike Dismiss.
		/// </summary>
		internal void HideDialog (ProgressDialog dialog)
		{
			try
			{
				if (dialog != null)
				{
					dialog.Hide();
				}
			}
			catch (Exception ex)
			{
				var test = ex.Message;
			}
		}

		internal void Loaded ()
		{
			HideDialog (loading);
		}

		public void VisibilityLayout (LinearLayout view, bool layoutVisible)
		{
			if (view != null)
			{
				// Gone rather than Invisible, so the hidden layout gives up its space in the
				// parent.
				ViewStates viewVisibility = (layoutVisible) ? ViewStates.Visible : ViewStates.Gone;
				view.Visibility = viewVisibility;
			}
		}

		/// <summary>
		/// The download is synchronous, so the calling thread waits, and a network error throws to
		/// the caller. An empty body gives null, and so do bytes BitmapFactory cannot decode.
		/// </summary>
		internal Android.Graphics.Bitmap GetImageBitmapFromUrl(string url)
		{
			Android.Graphics.Bitmap imageBitmap = null;

			url = ImagePathHelper.WebImage(url);

			using (var webClient = new System.Net.WebClient())
			{
				var imageBytes = webClient.DownloadData(url);
				if (imageBytes != null && imageBytes.Length > 0)
				{
					imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
				}
			}

			return imageBitmap;
		}

		/// <summary>
		/// Each call appends a new copy of layout_empty without clearing ll, so two calls show two
		/// rows. With an empty message the layout's own title stays, and largeText is then ignored.
		/// </summary>
		internal void EmptyItem (LinearLayout ll, string message = "", bool largeText = false)
		{
			if (ll != null)
			{
				var inflater = LayoutInflater.From(this);
				View view = inflater.Inflate(Resource.Layout.layout_empty, null, false);

				if (!string.IsNullOrEmpty(message))
				{
					var text = view.FindViewById<TextView>(Resource.Id.tv_title);
					text.SetText(message, TextView.BufferType.Normal);
					if (largeText)
					{
						text.SetTextSize(ComplexUnitType.Dip, 14);
					}
				}

				ll.AddView(view);
			}
		}

		/// <summary>
		/// This only logs. It does not stop the exception or the termination.
		/// </summary>
		public void GlobalError(object sender, UnhandledExceptionEventArgs e)
		{
			var exception = (Exception)e.ExceptionObject;
			Android.Util.Log.Debug("Main Error", "MyHandler caught : " + exception.Message);
			Android.Util.Log.Debug("Main Error", "Runtime terminating: {0}", e.IsTerminating);
		}

		/// <summary>
		/// The camera fits one box that covers every point, and a null or empty list leaves it
		/// alone. The fit area is half the screen with no padding: a 1080x1920 display gives
		/// 540x960.
		/// </summary>
		internal void ZoomMapsToPoints(List<LatLng> points, GoogleMap map)
		{
			if (points != null && points.Count > 0)
			{
				LatLngBounds.Builder builder = new LatLngBounds.Builder();

				foreach (LatLng point in points)
				{
					builder = builder.Include(point);
				}

				var bounds = builder.Build();

				CameraUpdate camera = CameraUpdateFactory.NewLatLngBounds(bounds, Resources.DisplayMetrics.WidthPixels / 2, Resources.DisplayMetrics.HeightPixels / 2, 0);

				if (map != null)
				{
					map.MoveCamera(camera);
				}
			}
		}

		/// <summary>
		/// Unlike ZoomMapsToPoints, this builds the update even when map is null and only skips the
		/// move.
		/// </summary>
		internal void ZoomMapsToLocation(LatLng location, GoogleMap map, int zoomLevel)
		{
			CameraUpdate camera = CameraUpdateFactory.NewLatLngZoom(location, zoomLevel);

			if (map != null)
			{
				map.MoveCamera(camera);
			}
		}

		EditText et_ToDelete;
		LinearLayout ll_clear_text;

		/// <summary>
		/// Each call adds the handlers again, so calling twice for one EditText runs them twice.
		/// The layout must contain ll_clear_text, or the following lines throw. The button starts
		/// hidden.
		/// </summary>
		internal void InitializeDeleteButton (EditText editText)
		{
			et_ToDelete = editText;
			et_ToDelete.FocusChange += Et_search_FocusChange;
			editText.AfterTextChanged += Et_search_AfterTextChanged;
			ll_clear_text = FindViewById<LinearLayout> (Resource.Id.ll_clear_text);
			ll_clear_text.Clickable = true;
			ll_clear_text.Click += Btn_clear_text_Click;
			ll_clear_text.Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// This shows the button for any non-empty text, whatever the focus. The focus handler
		/// hides it when focus leaves.
		/// </summary>
		void Et_search_AfterTextChanged (object sender, Android.Text.AfterTextChangedEventArgs e)
		{
			if (et_ToDelete.Text.Length > 0)
			{
				ll_clear_text.Visibility = ViewStates.Visible;
			}
			else
			{
				ll_clear_text.Visibility = ViewStates.Gone;
			}
		}

		/// <summary>
		/// Setting empty text raises AfterTextChanged, which then hides the button.
		/// </summary>
		void Btn_clear_text_Click (object sender, EventArgs e)
		{
			et_ToDelete.Text = "";
		}

		void Et_search_FocusChange (object sender, View.FocusChangeEventArgs e)
		{
			if (e.HasFocus && et_ToDelete.Text.Length > 0)
			{
				ll_clear_text.Visibility = ViewStates.Visible;
			}
			else
			{
				ll_clear_text.Visibility = ViewStates.Gone;
			}
		}

		/// <summary>
		/// Posted to the UI thread so background work can show the message.
		/// </summary>
		internal void NotSignedIn (string message)
		{
			RunOnUiThread (() =>
				{
					Toast.MakeText (this, message, ToastLength.Long).Show ();
				});
		}

		/// <summary>
		/// The manager is fetched for each entry. Null entries, and entries with no window token
		/// yet, are skipped.
		/// </summary>
		internal void HideKeyboard(params EditText[] editText)
		{
			for (int i = 0; i < editText.Length; i++)
			{
				var inputManager = (InputMethodManager)GetSystemService(Context.InputMethodService);

				if (inputManager != null && editText[i] != null && editText[i].WindowToken != null)
				{
					inputManager.HideSoftInputFromWindow(editText[i].WindowToken, HideSoftInputFlags.NotAlways);
				}
			}
		}

		/// <summary>
		/// The caller must call Show on the returned dialog. When there is an image, the coloured
		/// background is removed. If fetching it throws, img_ticket_default is shown instead.
		/// Without an image, TicketColour must be a format Color.ParseColor accepts, or building
		/// the dialog throws.
		/// </summary>
		internal AlertDialog ActivateTicketPopUp(Dralenix.App.Services.Models.Api.Response.DetailModel item)
		{
			AlertDialog.Builder builder = new AlertDialog.Builder(this);

			View view = LayoutInflater.Inflate(Resource.Layout.layout_ticket_details, null);

			LinearLayout ll = view.FindViewById<LinearLayout>(Resource.Id.ll_bg);

			if (!string.IsNullOrEmpty(item.TicketImage))
			{
				ImageView iv = (ImageView)view.FindViewById(Resource.Id.iv_ticket);
				try
				{
					iv.SetImageBitmap(GetImageBitmapFromUrl(item.TicketImage));
				}
				catch
				{
					iv.SetImageResource(Resource.Drawable.img_ticket_default);
				}

				ll.SetBackgroundResource(0);
				iv.SetPadding(0, 0, 0, 0);
			}
			else if (!string.IsNullOrEmpty(item.TicketColour))
			{
				ll.SetBackgroundColor(Android.Graphics.Color.ParseColor(item.TicketColour));
			}

			var tv_ticketType = (TextView)view.FindViewById(Resource.Id.tv_ticket_type);
			tv_ticketType.SetText(item.TicketTypeName, TextView.BufferType.Normal);

			var tv_ticketName = (TextView)view.FindViewById(Resource.Id.tv_ticket_name);
			tv_ticketName.SetText(item.TicketName, TextView.BufferType.Normal);

			var tv_activationsRemaining = (TextView)view.FindViewById(Resource.Id.tv_ticket_remaining);

			var tv_ticketPrice = (TextView)view.FindViewById(Resource.Id.tv_ticket_price);
			tv_ticketPrice.SetText(StringHelper.ToCurrency(item.Price), TextView.BufferType.Normal);

			var greenColor = Android.Graphics.Color.ParseColor("#00D170");
			var redColor = Android.Graphics.Color.Red;

			// The count shows only for tickets with more than one activation and at least one
			// left. For example, 5 total and 2 left shows 2 and the pluralised word. A single-use
			// ticket, or 0 left, makes the line Invisible, so its space stays.
			if (item.TotalActivations > 1 && item.ActivationsRemaining > 0)
			{
				tv_activationsRemaining.SetTextColor(greenColor);
				tv_activationsRemaining.SetText($"{item.ActivationsRemaining} {"activation".ToPlural(item.ActivationsRemaining)} remaining", TextView.BufferType.Normal);
			}
			else
			{
				tv_activationsRemaining.Visibility = ViewStates.Invisible;
			}

			var btn_cancel = (Button)view.FindViewById(Resource.Id.btn_cancel);
			var btn_activate = (Button)view.FindViewById(Resource.Id.btn_activate);

			builder.SetView(view);

			// The dialog is created before the handlers so they can capture it. The IsShowing
			// checks turn a tap after dismissal into nothing.
			AlertDialog dialog = builder.Create(); 

			btn_cancel.Click += (senderAlert, args) =>
			{
				if (dialog.IsShowing)
				{
					dialog.Dismiss();
				}
			};

			// Offline, a tap only shows a toast. Online, TicketActivity opens with the ticket
			// serialised under "ticket". In both cases the dialog closes.
			btn_activate.Click += (senderAlert, args) =>
			{
				if (dialog.IsShowing)
				{
					if (!IsOnline)
					{
						Toast.MakeText(this, "You need to be online to activate the ticket", ToastLength.Short).Show();
					}
					else
					{
						var intent = new Intent(this, typeof(TicketActivity));
						intent.PutExtra("ticket", JsonConvert.SerializeObject(item));
						StartActivity(intent);
					}

					dialog.Dismiss();
				}
			};

			return dialog;
		}

		/// <summary>
		/// The image is shown only when a drawable id is given. height is in dp and is converted to
		/// pixels. It applies only with an image; otherwise the layout's own height stands.
		/// </summary>
		internal AlertDialog Popup(string title, string content, int? image = null, int? height = null)
		{
			AlertDialog.Builder builder = new AlertDialog.Builder(this);

			View view = LayoutInflater.Inflate(Resource.Layout.layout_popup, null);

			var popuptitle = (TextView)view.FindViewById(Resource.Id.tv_title);
			popuptitle.SetText(title, TextView.BufferType.Normal);

			var popupcontent = (TextView)view.FindViewById(Resource.Id.tv_content);
			popupcontent.SetText(content, TextView.BufferType.Normal);

			var popupimage = (ImageView)view.FindViewById(Resource.Id.iv_image);
			if (image != null)
			{
				popupimage.SetImageResource(image.Value);
				if (height != null)
				{
					var pixels = Utils.UiUtil.ConvertDpToPx(this, height.Value);
					popupimage.LayoutParameters.Height = (int)pixels;
				}
			}
			else
			{
				popupimage.Visibility = ViewStates.Gone;
			}

			builder.SetView(view);

			AlertDialog dialog = builder.Create();

			var btn_ok = (Button)view.FindViewById(Resource.Id.btn_ok);
			btn_ok.Click += (senderAlert, args) =>
			{
				if(dialog.IsShowing)
				{
					dialog.Dismiss();
				}
			};

			return dialog;
		}

		LinearLayout ll_pod1;
		LinearLayout ll_pod2;
		LinearLayout ll_pod3;
		LinearLayout ll_pod4;

		/// <summary>
		/// Pods 1 to 4 get the selected icon and the label colour. Any other value leaves every pod
		/// plain. The pod fields point at the newest bar after each call.
		/// </summary>
		internal void InitBottomBar (LinearLayout ll, int podToHighlight)
		{
			if (ll != null)
			{
				var inflater = LayoutInflater.From(this);
				View view = inflater.Inflate(Resource.Layout.layout_bottom_bar, null, false);

				TextView highlightText = null;
				ImageView highlightIcon = null;

				if (podToHighlight == 1)
				{
					highlightIcon = view.FindViewById<ImageView>(Resource.Id.iv_pod1);
					highlightIcon.SetImageResource(Resource.Drawable.ic_home_selected);
					highlightText = view.FindViewById<TextView>(Resource.Id.tv_pod1);
				}

				ll_pod1 = view.FindViewById<LinearLayout>(Resource.Id.ll_pod1);
				ll_pod1.Clickable = true;
				ll_pod1.Click += Ll_pod1_Click;

				ll_pod2 = view.FindViewById<LinearLayout>(Resource.Id.ll_pod2);
				ll_pod2.Clickable = true;
				ll_pod2.Click += Ll_pod2_Click;

				if (podToHighlight == 2)
				{
					highlightIcon = view.FindViewById<ImageView>(Resource.Id.iv_pod2);
					highlightIcon.SetImageResource(Resource.Drawable.ic_tickets_selected);
					highlightText = view.FindViewById<TextView>(Resource.Id.tv_pod2);
				}

				ll_pod3 = view.FindViewById<LinearLayout>(Resource.Id.ll_pod3);
				ll_pod3.Clickable = true;
				ll_pod3.Click += Ll_pod3_Click;

				if (podToHighlight == 3)
				{
					highlightIcon = view.FindViewById<ImageView>(Resource.Id.iv_pod3);
					highlightIcon.SetImageResource(Resource.Drawable.ic_news_selected);
					highlightText = view.FindViewById<TextView>(Resource.Id.tv_pod3);
				}

				ll_pod4 = view.FindViewById<LinearLayout>(Resource.Id.ll_pod4);
				ll_pod4.Clickable = true;
				ll_pod4.Click += Ll_pod4_Click;

				if (podToHighlight == 4)
				{
					highlightIcon = view.FindViewById<ImageView>(Resource.Id.iv_pod4);
					highlightIcon.SetImageResource(Resource.Drawable.ic_favourites_selected);
					highlightText = view.FindViewById<TextView>(Resource.Id.tv_pod4);
				}

				if (highlightText != null)
				{
					highlightText.SetTextColor(Resources.GetColor(Resource.Color.bottom_bar_selected));
				}

				ll.AddView(view);
			}
		}

		/// <summary>
		/// Each pod starts a new activity without finishing this one, even when it targets the
		/// current screen.
		/// </summary>
		void Ll_pod1_Click (object sender, EventArgs e)
		{
			var intent = new Intent (this, typeof(MainActivity));
			StartActivity (intent);
		}

		void Ll_pod2_Click (object sender, EventArgs e)
		{
			var intent = new Intent (this, typeof(MyTicketsActivity));
			StartActivity (intent);
		}

		void Ll_pod3_Click (object sender, EventArgs e)
		{
			var intent = new Intent (this, typeof(NewsFeedActivity));
			StartActivity (intent);
		}

		void Ll_pod4_Click (object sender, EventArgs e)
		{
			var intent = new Intent (this, typeof(FavouritesActivity));
			StartActivity (intent);
		}
    }
}

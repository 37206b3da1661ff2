/*
 * Shows the signed-in user's tickets. OnCreate sends a guest to the login screen; otherwise it
 * shows a progress dialog and the bottom bar before InitializeList loads the tickets. Online they
 * come from the API and are saved on the device, and offline the saved copy is read. LoadList
 * inflates one row per ticket, and OnClick maps a tapped row back to its ticket through the row
 * Id, so the tickets field is shared between loading and clicks.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Dralenix.App.Evnovan.AndroidApp.Service;
using Dralenix.App.Services;
using Dralenix.App.Services.Helpers;
using Dralenix.App.Services.Models.Api.Response;

namespace Dralenix.App.Evnovan.AndroidApp
{
    /// <summary>
    /// The signed-in user's purchased tickets; online they are fetched and saved on the device, offline
    /// the saved list is shown. Tapping a ticket offers to activate it (ActivateTicketPopUp).
    /// </summary>
    [Activity(Label = "Evnovan Surrey", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MyTicketsActivity : BaseActivity, View.IOnClickListener
    {
        private LinearLayout ll_main;
        private LinearLayout ll_defaultList;
        private LinearLayout rl_1;
        private APIUser user;
        /// <summary>
        /// Starts empty so that LoadList and OnClick have a list to work with before any load.
        /// </summary>
        private List<DetailModel> tickets = new List<DetailModel>();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.MyTickets);

            user = AppService.user;

            // With no user there is nothing to fetch; return after Finish keeps the rest of
            // OnCreate from running with a null user.
            if (user == null)
            {
                StartActivity(typeof(LoginActivity));
                Finish();
                return;
            }

            // InitializeLoading must run first, because it finds the layouts that InitializeList
            // fills and opens the dialog that ViewLoaded closes.
            InitializeLoading();
            InitializeList();
        }

        private void InitializeLoading()
        {
            InitBack();
            loading = ProgressDialog.Show(this, "Please wait...", "Loading your tickets...", true);
            ll_main = FindViewById<LinearLayout>(Resource.Id.ll_main);
            ll_defaultList = FindViewById<LinearLayout>(Resource.Id.ll_defaultList);
            rl_1 = FindViewById<LinearLayout>(Resource.Id.rl_1);
            InitBottomBar(rl_1, (int)Pages.MyTickets);
        }

        private void ViewLoaded()
        {
            Loaded();
            ll_main.Visibility = ViewStates.Visible;
        }

        private async void InitializeList()
        {
            ll_defaultList.RemoveAllViews();
            try
            {
                if (IsOnline)
                {
                    DraleNixService service = new DraleNixService("https://api.transit.example", "YOUR_API_KEY");
                    var result = await service.MyTickets(user.Id);

                    if (result.Success)
                    {
                        // The fetched result is saved under the user's Id before it is shown,
                        // which gives the offline branch something to read later.
                        BusFileService.SaveTickets(result.Result, user.Id);
                        // A successful response with no ticket list is shown as an empty list.
                        tickets = result.Result?.Tickets ?? new List<DetailModel>();
                    }
                    else
                    {
                        // On an API failure its messages take the place of the list; ViewLoaded is
                        // called here because the return skips the call at the end.
                        EmptyItem(ll_defaultList, StringHelper.ErrorMessage(result.Messages), false);
                        ViewLoaded();
                        return;
                    }
                }
                else
                {
                    // Offline, the tickets saved the last time they were fetched are shown.
                    tickets = BusFileService.LocalTickets(user.Id).Tickets;
                }

                LoadList(ll_defaultList);
            }
            catch (Exception ex)
            {
                // An exception from fetching, saving or building rows adds this message; rows
                // already added stay.
                EmptyItem(ll_defaultList, "Cannot load your tickets", false);
            }

            // Reached after both the list and the catch paths, so the dialog closes and ll_main is
            // shown.
            ViewLoaded();
        }

        private void LoadList(LinearLayout ll_defaultList)
        {
            if (tickets.Count == 0)
            {
                EmptyItem(ll_defaultList, "You have no tickets yet", false);
                return;
            }

            LayoutInflater inflater = LayoutInflater.From(this);
            int i = 0;
            foreach (var ticket in tickets)
            {
                View row = inflater.Inflate(Resource.Layout.MyTicketsItem, null, false);
                // The row Id is the ticket's position, which OnClick reads back.
                row.Id = i;

                var txt_ticket_name = row.FindViewById<TextView>(Resource.Id.txt_ticket_name);
                txt_ticket_name.SetText(ticket.TicketName, TextView.BufferType.Normal);

                var txt_ticket_type = row.FindViewById<TextView>(Resource.Id.txt_ticket_type);
                txt_ticket_type.SetText(ticket.TicketTypeName, TextView.BufferType.Normal);

                var txt_expiry_date = row.FindViewById<TextView>(Resource.Id.txt_expiry_date);
                // An expiry time is shown only for an activated ticket that has a date; every
                // other ticket reads "Not activated".
                txt_expiry_date.SetText(ticket.Activated && ticket.ExpiryDate.HasValue
                    ? string.Format("Expires {0:dd MMM yyyy HH:mm}", ticket.ExpiryDate.Value)
                    : "Not activated", TextView.BufferType.Normal);

                var txt_remaining = row.FindViewById<TextView>(Resource.Id.txt_remaining);
                // Single-use tickets hide this line: TotalActivations 1 hides it, and 5 shows the
                // number remaining.
                if (ticket.TotalActivations > 1)
                {
                    txt_remaining.SetText($"{ticket.ActivationsRemaining} {StringHelper.ToPlural("activation", ticket.ActivationsRemaining)} remaining", TextView.BufferType.Normal);
                }
                else
                {
                    txt_remaining.Visibility = ViewStates.Gone;
                }

                row.Clickable = true;
                row.SetOnClickListener(this);

                ll_defaultList.AddView(row);
                i++;
            }
        }

        public void OnClick(View v)
        {
            // v.Id is the position set in LoadList, so a tap on the third row (Id 2) opens the
            // popup for tickets[2].
            ActivateTicketPopUp(tickets[v.Id]).Show();
        }
    }
}

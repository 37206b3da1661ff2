/*
 * Acts as the Xamarin.Forms application root. It builds the configuration, resolves platform
 * services through DependencyService and picks the first page from the selected company and the
 * signed-in user. It registers home-screen shortcuts and keeps the push-notification token
 * registered with the backend. Geolocation updates go into a NextStopService, whose stop-change
 * and geofence events become MessagingCenter messages, vibration, speech and a modal. Other code
 * reaches this state through the static Current, which the constructor sets, along with
 * CurrentPosition, NextStopService, the foreground flag and the SettingsService-backed company and
 * user.
 */
using Dralenix.Companies;
using Dralenix.Companies.Models;
using Dralenix.PassengerApp.Helpers;
using Dralenix.PassengerApp.Service;
using Dralenix.PassengerApp.Views.Account;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Dralenix.PassengerApp.Views;
using Dralenix.App.Models;
using RiseToolkit.Connectivity;
using RiseToolkit.Native;
using Dralenix.App;
using Dralenix.PassengerApp.Views.Notifications;
using Dralenix.App.Utils;
using Dralenix.PassengerApp.Views.Company;
using System.Globalization;
using Dralenix.App.Resources;
using Newtonsoft.Json;
using Dralenix.NextStop;
using Plugin.Geolocator;
using Dralenix.App.Location.Models;
using Plugin.Geolocator.Abstractions;
using System.Threading.Tasks;
using Dralenix.NextStop.Models;
using RiseToolkit.GoogleServices;
using Dralenix.App.Services.NextStopApi;
using Plugin.Connectivity;
using Plugin.Vibrate;
using Plugin.Geolocator.Abstractions;
using Dralenix.App.Utils;
using Dralenix.App.ViewModels.Travel;
using Dralenix.NextStop.Models;
using Plugin.TextToSpeech;
using Xamarin.Essentials;
using System.Reflection.Emit;
using System.ComponentModel.DataAnnotations;
using Dralenix.App.Services.Models.Api.Response.NextStop;
using Dralenix.App.Services.Models.ApiV2.Response;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Dralenix.App.ViewModels.Travel;
using Dralenix.NextStop;
using Plugin.TextToSpeech;
using Plugin.Vibrate;
using Xamarin.Forms;

namespace Dralenix.PassengerApp
{
    public partial class App : Application, INextStop
    {
        /// <summary>
        /// Built first in the constructor, from the production flag, before any XAML is loaded.
        /// </summary>
        public Configuration DralenixConfiguration;
        public IMothership Mothership;
        private INfc _NfcService;
        public INative NativeServices;
        public readonly Dralenix.App.Utils.SettingsService SettingsService;
        /// <summary>
        /// Assigned in the constructor before any service is resolved. Authorize, StartAppActions
        /// and the static helpers all read state through this reference, so it must be set before
        /// they run.
        /// </summary>
        public static App Current;
        public Dralenix.App.Services.Analytics BHAnalytics;
        /// <summary>
        /// Set by OnStart and OnResume and cleared by OnSleep. NextStopService_NextStopChanged
        /// reads it to suppress announcements while the app is in the background.
        /// </summary>
        bool InForground;

        /// <summary>
        /// The order of these steps matters. CompanyConfiguration needs Mothership and
        /// SettingsService, the analytics object needs SettingsService.InstallID, and Authorize and
        /// StartAppActions read through Current. All of these must therefore be assigned before the
        /// last four calls.
        /// </summary>
        public App()
        {
            DralenixConfiguration = new Configuration(Constants.AppSettings.IsProduction);
            InitializeComponent();
            Current = this;
            Mothership = DependencyService.Get<IMothership>();
            NativeServices = DependencyService.Get<INative>();
            SettingsService = new Dralenix.App.Utils.SettingsService();
            SubscribeToEvents();
            SetBHAnalyticData();
            Authorize();
            // The returned task is not awaited, so shortcut registration runs alongside the rest
            // of startup.
            StartAppActions();
        }

        /// <summary>
        /// Registers home-screen shortcuts from the company's menu pages. My Tickets is added only
        /// when a user is signed in and the menu includes that page, while Bus Tracker depends on
        /// the menu alone. Icon names differ between iOS and other platforms. Platforms without
        /// app-action support throw FeatureNotSupportedException, which is caught, so they get no
        /// shortcuts.
        /// </summary>
        private async Task StartAppActions()
        {
            try
            {
                // The static event is subscribed by every App instance that is constructed.
                AppActions.OnAppAction += AppActions_OnAppAction;

                var appActions = new List<AppAction>();

                if (Current.SettingsService.User != null)
                {
                    if (CompanyConfiguration.AppConfiguration.DralenixPassenger.Menu.Pages.Any(page => page == Dralenix.Companies.AppPage.MyTickets))
                    {
                        appActions.Add(new AppAction("my_tickets", "My Tickets", null, DeviceInfo.Platform == DevicePlatform.iOS ? "ticket" : "ic_mticket_48_colour"));
                    }
                }

                if (CompanyConfiguration.AppConfiguration.DralenixPassenger.Menu.Pages.Any(page => page == Dralenix.Companies.AppPage.BusTracker))
                {
                    appActions.Add(new AppAction("bus_tracker", "Bus Tracker", null, DeviceInfo.Platform == DevicePlatform.iOS ? "bus" : "ic_bus_48_colour"));
                }
                await AppActions.SetAsync(appActions.ToArray());
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // App Actions not supported
            }
        }

        /// <summary>
        /// Routes a shortcut Id to the matching NavigationHelper call. Unknown Ids do nothing.
        /// </summary>
        private void AppActions_OnAppAction(object sender, AppActionEventArgs e)
        {
            // When the event reaches an instance that is no longer Application.Current, it
            // detaches the current App's handler from the static event and returns without
            // navigating.
            if (Application.Current != this)
            {
                if (Application.Current is App prev)
                {
                    AppActions.OnAppAction -= prev.AppActions_OnAppAction;
                    return;
                }
            }
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                switch (e.AppAction.Id)
                {
                    case "my_tickets":
                        {
                            await NavigationHelper.GoToTickets();
                        }
                        break;
                    case "bus_tracker":
                        {
                            await NavigationHelper.GoToBusTracker();
                        }
                        break;
                }
            });
        }

        /// <summary>
        /// Collects device, app and locale details plus the install ID into the analytics object.
        /// That object is passed to each NextStopApiService and DraleNixService the properties
        /// create.
        /// </summary>
        private void SetBHAnalyticData()
        {
            BHAnalytics = new Dralenix.App.Services.Analytics(DeviceInfo.Platform.ToString(),
            DeviceInfo.VersionString,
            DeviceInfo.Manufacturer,
            DeviceInfo.Model,
            AppInfo.Name,
            AppInfo.PackageName,
            AppInfo.VersionString,
            AppInfo.BuildString,
            CultureInfo.InstalledUICulture.Name,
            SettingsService.InstallID);
        }


        /// <summary>
        /// Chooses the root page. With no company resolved, the user must pick one on CompanyPage.
        /// With a company and a stored user, the main page is shown through NavigationHelper. With
        /// a company but no user, MainPage is shown.
        /// </summary>
        internal void Authorize()
        {
            if (Current.CompanyConfiguration == null)
            {
                MainPage = new NavigationPage(new CompanyPage());
            }
            else
            {
                if (Current.SettingsService.User != null)
                {
                    NavigationHelper.ShowMainPage(false);
                }
                else
                {
                    MainPage = new NavigationPage(new MainPage());
                }
            }
        }

        public void Home()
        {
            NavigationHelper.ShowMainPage(false);
        }



        /// <summary>
        /// App Center is started only when a company is resolved and its passenger configuration
        /// holds a non-empty ID.
        /// </summary>
        protected override void OnStart()
        {
            InForground = true;

            if (Current.CompanyConfiguration != null)
            {
                if (!string.IsNullOrEmpty(Current.CompanyConfiguration.AppConfiguration.DralenixPassenger.AppCenterIDString))
                {
                    Microsoft.AppCenter.AppCenter.Start(Current.CompanyConfiguration.AppConfiguration.DralenixPassenger.AppCenterIDString,
                    typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Microsoft.AppCenter.Crashes.Crashes));
                }
            }
        }

        public static MasterDetailPage MD { get; set; }

        /// <summary>
        /// When the mothership configuration lists exactly one company, that company is returned
        /// whatever the stored setting is. Otherwise the stored company ID is matched against the
        /// list. A null ID, or an ID that matches nothing, yields null.
        /// </summary>
        public CompanyModel CompanyConfiguration
        {
            get
            {
                //if there is only one company then this overrides the setting, so you cannot choose the other companies
                if (Mothership?.AppConfiguration?.Companys.Count == 1)
                {
                    return Mothership?.AppConfiguration?.Companys.FirstOrDefault();
                }
                else
                {
                    var id = SettingsService.Company;
                    if (id == null)
                    {
                        return null;
                    }
                    else
                    {
                        return Mothership?.AppConfiguration?.Companys.FirstOrDefault(x => x.Id == id);
                    }
                }
            }
        }

        public Dralenix.Companies.Configuration AppConfiguration
        {
            get
            {
                return Mothership?.AppConfiguration;
            }
        }






        /// <summary>
        /// Each read builds a new service instance. With no company, null URL and identifier values
        /// are passed through.
        /// </summary>
        public NextStopApiService NextStopApiService
        {
            get
            {
                return new NextStopApiService(CompanyConfiguration?.Urls.NextStopBase, CompanyConfiguration?.Company.Identifier, BHAnalytics);
            }
        }

        public GoogleService GoogleApiService
        {
            get
            {
                return new GoogleService(CompanyConfiguration?.Company.GoogleAPIKey);
            }
        }


        public class NextStopErrorMessage
        {
            public string Message { get; set; }
            public string error_description { get; set; }
            public Dictionary<string, string> ModelState { get; set; }
        }

        /// <summary>
        /// Also created anew on each read. Unlike the properties above, it reads
        /// CompanyConfiguration's members directly, so it is only usable once a company is
        /// resolved.
        /// </summary>
        public Dralenix.App.Services.DraleNixService ApiService
        {
            get
            {
                return new Dralenix.App.Services.DraleNixService(CompanyConfiguration.Urls.DralenixBase, CompanyConfiguration.Company.Guid,BHAnalytics);
            }
        }


        public Dralenix.App.Services.AuthenticationService AuthenticationService
        {
            get
            {
                return new Dralenix.App.Services.AuthenticationService(ApiService);
            }
        }


        /// <summary>
        /// Resolved from DependencyService on first access and cached in _NfcService afterwards.
        /// </summary>
        public INfc NfcService
        {
            get
            {
                if (_NfcService == null)
                {
                    _NfcService = DependencyService.Get<INfc>();
                }
                return _NfcService;
            }
        }

        public DataManagementService DataManagementService = new DataManagementService();





        /// <summary>
        /// Not cached: every access queries DependencyService again.
        /// </summary>
        public static Dralenix.App.IPlatformSpecific PlatformSpecific
        {
            get
            {
                return DependencyService.Get<Dralenix.App.IPlatformSpecific>();
            }
        }

        /// <summary>
        /// Platforms where the connectivity plugin is unsupported are treated as connected.
        /// </summary>
        internal static bool IsConnected
        {
            get
            {
                if (!CrossConnectivity.IsSupported)
                {
                    return true;
                }
                return CrossConnectivity.Current.IsConnected;
            }
        }

        /// <summary>
        /// Pushes the no-internet modal as a side effect when offline, so callers only need to
        /// check the returned flag.
        /// </summary>
        internal static async Task<bool> IsOnline()
        {
            var inOnline = IsConnected;
            if (!inOnline)
            {
                await Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new NoInternetModal()));
            }
            return inOnline;
        }

        /// <summary>
        /// Asks the backend to replace the stored token with an empty one for this app and user.
        /// Either outcome stores UserId as an empty string. A later UpdateToken call with a
        /// signed-in user then sees a user mismatch and registers again.
        /// </summary>
        internal async Task DeleteToken()
        {
            var token = SettingsService.FirebaseToken;
            var currentUserId = SettingsService.User?.Id;
            try
            {
                var appType = (Device.RuntimePlatform == "iOS" ? AppType.IOS : AppType.Android);
                var newTokenObj = await ApiService.UpdateNotificationTokenAsync(appType, "", token?.Token, AppInfo.PackageName, currentUserId);
                if (newTokenObj.Success)
                {
                    var t = newTokenObj.Result;
                    if (t != null)
                    {
                        SettingsService.FirebaseToken = new UserTokenModel() { Token = t?.Token, ExpiryDate = t.ExpiryDate ?? DateTime.MinValue, UserId = "" };
                        return;
                    }
                }
                // Reached when the call fails or returns no result. The first server message
                // becomes the exception text, and the catch below handles it.
                throw new Exception(newTokenObj.Messages.FirstOrDefault());
            }
            catch (Exception ex)
            {
                // On any failure the old token is kept with an expiry 30 minutes ahead.
                SettingsService.FirebaseToken = new UserTokenModel() { Token = token?.Token, ExpiryDate = DateTime.Now.AddMinutes(30), UserId = "" };
            }
        }

        /// <summary>
        /// Registers a new push token only when needed: no stored token, an expired one, a
        /// different token string, or a different user. For example, a stored token "A" for user 5
        /// that has not expired, with new token "A" and user 5, leads to no request. When offline,
        /// IsOnline shows its modal and nothing is stored.
        /// </summary>
        public async Task UpdateToken(string newToken)
        {
            try
            {
                var token = SettingsService.FirebaseToken;
                var currentUserId = SettingsService.User?.Id;

                if (await IsOnline())
                {
                    if (token == null || token.ExpiryDate < DateTime.Now || token.Token != newToken || token.UserId != currentUserId)
                    {
                        var appType = (Device.RuntimePlatform == "iOS" ? AppType.IOS : AppType.Android);
                        //delete the old token
                        var newTokenObj = await ApiService.UpdateNotificationTokenAsync(appType, newToken, token?.Token, AppInfo.PackageName, currentUserId);
                        if (newTokenObj.Success)
                        {
                            //save the new one
                            var t = newTokenObj.Result;
                            if (t != null)
                            {
                                // A server result without an expiry is stored as
                                // DateTime.MinValue. That is always earlier than now, so the next
                                // call re-registers.
                                SettingsService.FirebaseToken = new UserTokenModel() { Token = t?.Token, ExpiryDate = t.ExpiryDate ?? DateTime.MinValue, UserId = currentUserId };
                                return;
                            }
                        }
                        throw new Exception(newTokenObj.Messages.FirstOrDefault());
                    }
                }
            }
            catch (Exception ex)
            {
                var currentUserId = SettingsService.User?.Id;
                // On failure the new token is stored with an expiry 30 minutes in the past. The
                // ExpiryDate < Now check then forces a retry on the next call.
                SettingsService.FirebaseToken = new UserTokenModel() { ExpiryDate = DateTime.Now.AddMinutes(-30), Token = newToken, UserId = currentUserId };
            }
        }

        internal async Task HandleWebException(string message, string title = "Error")
        {
            await DisplayErrorMessage(title, message, "OK");
        }

        /// <summary>
        /// An empty title falls back to the localized error resource. A null exception leaves
        /// message1 null, so the caller's message is shown.
        /// </summary>
        internal async Task HandleWebException(Exception ex, string message, string title = "")
        {
            if (string.IsNullOrEmpty(title))
            {
                title = ErrorResources.Error;
            }
            var errorMessage = GetNextStopApiWebExceptionMessage(ex?.Message, message);
            await DisplayErrorMessage(title, errorMessage, "OK");
        }

        /// <summary>
        /// Shows the message as a GenericTextModal wrapped in a NavigationPage on the current
        /// MainPage's modal stack.
        /// </summary>
        internal async Task DisplayErrorMessage(string title, string message, string button = "OK")
        {
            await this.MainPage.Navigation.PushModalAsync(new NavigationPage(new GenericTextModal(title, message, button)));
        }




        /// <summary>
        /// Extracts readable text from a JSON error body. All ModelState values joined with
        /// newlines come first, then Message, then error_description. Text without "{", a body that
        /// fails to parse, or one where all three are empty returns defaultMessage. For example,
        /// {"ModelState":{"a":"x","b":"y"}} gives "x\ny".
        /// </summary>
        public string GetNextStopApiWebExceptionMessage(string message1, string defaultMessage)
        {
            if (message1 != null)
            {
                if (message1.Contains("{"))
                {
                    try
                    {
                        var message = JsonConvert.DeserializeObject<NextStopErrorMessage>(message1);

                        var dict = message?.ModelState;
                        var errorMessage = message?.Message;
                        var errorDescription = message?.error_description;
                        //did we determine the message in the model state?
                        if (dict != null)
                        {
                            var combined = string.Join("\n", dict.Select(x => x.Value));
                            if (!string.IsNullOrEmpty(combined))
                            {
                                return combined;
                            }
                        }

                        if (!string.IsNullOrEmpty(errorMessage))
                        {
                            return errorMessage;
                        }
                        if (!string.IsNullOrEmpty(errorDescription))
                        {
                            return errorDescription;
                        }
                    }
                    catch { }
                }
            }
            return defaultMessage;
        }

        /// <summary>
        /// The timeout is in seconds. A null position, a latitude of exactly 0 or any exception
        /// from the geolocator all yield null.
        /// </summary>
        public async Task<Dralenix.App.Location.Models.LocationModel> GetLastLocationAsync(int timeout = 10)
        {
            var locator = CrossGeolocator.Current;
            try
            {
                var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(timeout));
                if (position == null || position.Latitude == 0)
                {
                    return null;
                }

                var response = (new Dralenix.App.Location.Models.LocationModel() { Latitude = position.Latitude, Longitude = position.Longitude }
); ;

                return(response);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// When already listening, it returns true without touching the settings or the event
        /// handlers, so any handlers attached earlier stay in place. When no settings are given,
        /// the defaults are automotive navigation with background updates and deferral after 500 m
        /// or 40 seconds.
        /// </summary>
        public async Task<bool> StartLocationListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null)
        {
            if (CrossGeolocator.Current.IsListening)
            {
                return true;
            }
            try
            {
                if (listenerSettings == null)
                {
                    listenerSettings = new ListenerSettings
                    {
                        ActivityType = ActivityType.AutomotiveNavigation,
                        AllowBackgroundUpdates = true,
                        DeferLocationUpdates = true,
                        DeferralDistanceMeters = 500,
                        DeferralTime = TimeSpan.FromSeconds(40),
                        ListenForSignificantChanges = false,
                        PauseLocationUpdatesAutomatically = true
                    };
                }
                var result = await CrossGeolocator.Current.StartListeningAsync(minimumTime, minimumDistance, includeHeading, listenerSettings: listenerSettings);

                // Seeds CurrentPosition right away with a 100 ms fix, so StartNextStop can feed
                // the service a location before the first PositionChanged event.
                CurrentPosition = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromMilliseconds(100));

                // The handlers are attached only after listening starts.
                // StopLocationListeningAsync detaches the same pair.
                CrossGeolocator.Current.PositionChanged += Current_PositionChanged;
                CrossGeolocator.Current.PositionError += Current_PositionError;

                return (result);
            }
            catch (GeolocationException gex)
            {
                //we dont have permission to access location, explain this to the user
                await App.Current.MainPage.DisplayAlert("Location unauthorised", "Please go to the app settings and allow location services to enable Next Stop alerts.", "ok");
                return false;
            }
            catch (Exception ex)
            {
                var xx = ex.Message;
                return false;
            }
        }

        public Position CurrentPosition { get; set; }
        public async Task<Position> GetCurrentPosition()
        {
            return await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromMilliseconds(100));
        }

        /// <summary>
        /// Returns true without unsubscribing when the geolocator is not listening.
        /// </summary>
        public async Task<bool> StopLocationListeningAsync()
        {
            if (!CrossGeolocator.Current.IsListening)
            {
                return true;
            }

            var result = await CrossGeolocator.Current.StopListeningAsync();
            CrossGeolocator.Current.PositionChanged -= Current_PositionChanged;
            CrossGeolocator.Current.PositionError -= Current_PositionError;
            return result;
        }

        public bool IsLocationListening()
        {
            return CrossGeolocator.Current.IsListening;
        }

        private void Current_PositionError(object sender, PositionErrorEventArgs e)
        {
        }

        /// <summary>
        /// Keeps CurrentPosition current and forwards each fix to the NextStopService, but only
        /// while StartNextStop has one in place.
        /// </summary>
        private async void Current_PositionChanged(object sender, PositionEventArgs e)
        {
            CurrentPosition = e.Position;

            if (NextStopService != null)
            {
                NextStopService.UpdateLocation(CurrentPosition.Latitude, CurrentPosition.Longitude);
            }
        }

        /// <summary>
        /// Returns the last known location only when its timestamp is within the past offsetMins
        /// minutes. For example, with offsetMins 5 at 12:00, a fix from 11:56 is returned and one
        /// from 11:54 gives null. A missing location throws on the Timestamp read, and that
        /// exception and any other are caught, so both give null.
        /// </summary>
        public async Task<Xamarin.Essentials.Location> GetLastKnownLocationWithinTimeframe(int offsetMins)
        {
            Xamarin.Essentials.Location lastLocation = null;
            try
            {
                var lastKnownPosition = await Geolocation.GetLastKnownLocationAsync();
                if (lastKnownPosition.Timestamp > DateTime.Now.AddMinutes(offsetMins * -1))
                    lastLocation = lastKnownPosition;
            }
            catch (Exception ex)
            {
            }
            return lastLocation;
        }

        public NextStopService NextStopService { get; set; }
        public List<BusStopModel> BusStops { get; set; }
        public NextStopResult RecentStop { get; set; }
        public BusStopDistanceModel ClosestStop { get; set; }
        public BusStopViewModel AlertOnlyBusStop { get; set; }

        /// <summary>
        /// Creates a new NextStopService for the given stops with its distance thresholds set to
        /// 100. It starts listening with a 3-second and 5-unit minimum, then wires the three
        /// events. State from any previous journey is cleared.
        /// </summary>
        public async Task<bool> StartNextStop(List<BusStopModel> busStops)
        {
            BusStops = busStops;
            NextStopService = new NextStopService(busStops);
            NextStopService.DistanceBeforeAllowedToMarkAsClosestStop = 100;
            NextStopService.DistanceAfterCurrentStopBeforeAnnouncingNextStopWhenCircular = 100;

            NextStopService.GeoFenceDistance = 100;

            await this.StartLocationListeningAsync(TimeSpan.FromSeconds(3), 5);

            // Detaching before attaching keeps exactly one subscription of each handler on the
            // service.
            NextStopService.NextStopChanged -= NextStopService_NextStopChanged;
            NextStopService.Entered -= NextStopService_Entered;
            NextStopService.Exited -= NextStopService_Exited;

            NextStopService.NextStopChanged += NextStopService_NextStopChanged;
            NextStopService.Entered += NextStopService_Entered;
            NextStopService.Exited += NextStopService_Exited;

            RecentStop = null;
            ClosestStop = null;
            AlertOnlyBusStop = null;

            // Passes along the fix captured when listening began, so the service has a location
            // before the next position event.
            if (CurrentPosition != null)
            {
                NextStopService.UpdateLocation(CurrentPosition.Latitude, CurrentPosition.Longitude);
            }
            return true;
        }

        /// <summary>
        /// Unhooks and resets the service and drops the stop list. Location listening continues,
        /// and ClosestStop and AlertOnlyBusStop keep their values.
        /// </summary>
        public async Task<bool> StopNextStop()
        {
            RecentStop = null;
            BusStops = null;
            if (NextStopService != null)
            {
                NextStopService.NextStopChanged -= NextStopService_NextStopChanged;
                NextStopService.Entered -= NextStopService_Entered;
                NextStopService.Exited -= NextStopService_Exited;

                NextStopService.Reset();
                NextStopService = null;
            }
            return true;
        }

        /// <summary>
        /// Carried between NextStopChanged events and passed into CalculateResult, which returns
        /// the value to keep for the next event.
        /// </summary>
        string currentlySpokenStop = "";

        /// <summary>
        /// Each change is turned into a result from the current stop list and stored as RecentStop.
        /// Non-null results are broadcast as "NextStop_Changed".
        /// </summary>
        private async void NextStopService_NextStopChanged(object sender, NextStopChangeEvent e)
        {
            var result = NextStopUtil.CalculateResult(BusStops, e, currentlySpokenStop);
            RecentStop = result;

            if (result != null)
            {
                currentlySpokenStop = result.CurrentlySpokenStop;
                // While the app is in the background, AnounceMe is cleared before broadcasting, so
                // subscribers never announce the stop then.
                if (!InForground && result.AnounceMe)
                {
                    result.AnounceMe = false;
                }
                MessagingCenter.Send(this, "NextStop_Changed", result);
            }
        }

        private void NextStopService_Exited(object sender, GeoFenceEvent e)
        {
        }

        /// <summary>
        /// ClosestStop changes only when the entered stop's Atcocode differs from the stored one.
        /// Re-entering the same stop therefore does not alert again. The alert sequence of
        /// vibration, the "NextStop_Entered" message, optional speech and the overlay runs only
        /// when the stop matches AlertOnlyBusStop. The UI location message is sent on every entry.
        /// </summary>
        private async void NextStopService_Entered(object sender, GeoFenceEvent e)
        {
            //update which stop is the closest to the current position
            if (ClosestStop == null || ClosestStop.BusStop?.Atcocode != e.Details.BusStop.Atcocode)
            {
                ClosestStop = e.Details;

                //is this the stop we set up the tracker for?
                if (e.Details.BusStop.Atcocode == AlertOnlyBusStop?.Atcocode)
                {
                    //alert the user by vibrating and speaking
                    if (Plugin.Vibrate.CrossVibrate.Current.CanVibrate)
                        Plugin.Vibrate.CrossVibrate.Current.Vibration();

                    Xamarin.Forms.MessagingCenter.Send<App, BusStopDistanceModel>(this, "NextStop_Entered", ClosestStop);

                    if (Dralenix.App.Utils.Notifications.AudioAnnouncementEnabled)
                    {
                        var speech = "Your stop " + e.Details.BusStop.Name + " is approaching.";
                        await CrossTextToSpeech.Current.Speak(speech);
                    }
                    //display a modal with a countdown
                    await DoOverlay(ClosestStop.BusStop);
                }
            }

            //update the location on the map
            Xamarin.Forms.MessagingCenter.Send<App, BusStopDistanceModel>(this, "NextStop_Update_UI_Location", ClosestStop);
        }

        /// <summary>
        /// When a NextStopModal is already on the modal stack, its BindingContext is replaced
        /// instead of pushing a second one. Nothing happens when no navigation is available.
        /// </summary>
        private async Task DoOverlay(Dralenix.NextStop.Models.BusStopModel busStop)
        {
            if (this?.MainPage?.Navigation != null)
            {
                var vm = new NextStopModalViewModel { Name = busStop.Name };
                var nav = this.MainPage.Navigation;
                if (nav.ModalStack.Where(x => x.GetType() == typeof(Views.NextStopModal)).Any())
                {
                    nav.ModalStack.Where(x => x.GetType() == typeof(Views.NextStopModal)).FirstOrDefault().BindingContext = vm;
                }
                else
                {
                    await nav.PushModalAsync(new Views.NextStopModal() { BindingContext = vm });
                }
            }
        }

        /// <summary>
        /// Both checks are independent. A path containing both "tickets" and "cart" navigates to
        /// tickets and then to cart.
        /// </summary>
        protected override async void OnAppLinkRequestReceived(Uri uri)
        {
            if (uri.AbsolutePath.ToLower().Contains("tickets"))
            {
                await NavigationHelper.GoToTickets();
            }
            if (uri.AbsolutePath.ToLower().Contains("cart"))
            {
                await NavigationHelper.GoToCart();
            }
            base.OnAppLinkRequestReceived(uri);
        }

        /// <summary>
        /// Parses the notification key/value pairs. Any ActionViewModel result, NotificationsAction
        /// or otherwise, opens the notifications page. Parse errors and all other exceptions are
        /// swallowed.
        /// </summary>
        public async Task HandleExtraInformation(List<Tuple<string, string>> items)
        {
            try
            {
                var newInformation = NotificationModels.Parse(items);

                if (newInformation is ActionViewModel)
                {
                    if (newInformation is NotificationsAction)
                    {
                        GoToNotifications();
                    }
                    else
                    {
                        GoToNotifications();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Replaces the root with a fresh HomePage inside a NavigationPage, then pushes the
        /// notifications page onto it, so going back leads to the home page.
        /// </summary>
        private void GoToNotifications()
        {
            {
                NotificationsPage notificationsPage = new NotificationsPage();
                Current.MainPage = new NavigationPage(new Views.Account.HomePage(false));
                Current.MainPage.Navigation.PushAsync(notificationsPage);
            }
        }

        /// <summary>
        /// Broadcasts the token from this App. The subscription set up in SubscribeToEvents
        /// receives it and runs UpdateToken.
        /// </summary>
        public void FirebaseTokenNotification(string token)
        {
            Xamarin.Forms.MessagingCenter.Send<App, string>(this, "Firebase_Token_Updated", token);
        }

        private void SubscribeToEvents()
        {
            // The handler is registered against this instance as subscriber, with App as the
            // sender type that FirebaseTokenNotification uses.
            Xamarin.Forms.MessagingCenter.Subscribe<App, string>(this, "Firebase_Token_Updated", async (s, token) =>
            {
                await UpdateToken(token);
            });
        }

        /// <summary>
        /// An empty message falls back to the generic sign-in prompt.
        /// </summary>
        internal async Task Unauthorized(string message = "")
        {
              await Current.DisplayErrorMessage("You are not signed in", string.IsNullOrEmpty(message) ? "Please sign in to access this feature of the app" : message, "OK, thanks");
        }


        protected override void OnSleep()
        {
            InForground = false;
        }

        protected override void OnResume()
        {
            InForground = true;
        }
    }
}

/*
 * Builds, in code, the two kinds of notification row shown on this page. A general message cell
 * shows a subject and message, and a ticket-expiry cell shows fixed text. Both rows share a date
 * label and an icon helper, and are wrapped in the same padded white container. The page's view
 * model loads its notifications every time the page appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Dralenix.App.Extensions;
using Dralenix.App.Services;
using Dralenix.PassengerApp.ViewModels;

using ListView = Xamarin.Forms.ListView;

namespace Dralenix.PassengerApp.Views.Notifications
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NotificationsPage : ContentPage
	{
		/// <summary>
		/// Null when the binding context is not a NotificationsViewModel. OnAppearing uses it
		/// unchecked, so the context must be set before the page appears.
		/// </summary>
		public NotificationsViewModel ViewModel => BindingContext as NotificationsViewModel;

		public NotificationsPage()
		{
			InitializeComponent();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Runs on every appearance, not only the first, so the list reloads when the user
			// returns to the page.
			ViewModel.LoadCommand.Execute(null);
		}

		/// <summary>
		/// Each read builds a new DataTemplate, and the template calls the factory to create a
		/// fresh cell for every row.
		/// </summary>
		private DataTemplate MessageTemplate => new DataTemplate(CreateMessageCell);

		private DataTemplate TicketExpiryTemplate => new DataTemplate(CreateTicketExpiryCell);

		/// <summary>
		/// Page resources take precedence over application resources. If the application dictionary
		/// lacks the key, its indexer throws, and a value that is not a converter yields null.
		/// </summary>
		private IValueConverter HumanizeConverter
		{
			get
			{
				if (Resources != null && Resources.TryGetValue("HumanizeConverter", out var value))
					return value as IValueConverter;

				return Application.Current.Resources["HumanizeConverter"] as IValueConverter;
			}
		}

		private Label CreateDateLabel()
		{
			// The negative bottom margin pulls the next row up by 10 units, so the date overlaps
			// the top of the row.
			var dateLabel = new Label
			{
				Margin = new Thickness(0, 0, 0, -10),
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.End,
				HorizontalTextAlignment = TextAlignment.End,
				StyleClass = new List<string> { "Small", "Muted", "NoWrap" }
			};
			// Binds to the row item's Date, which the converter turns into display text.
			dateLabel.SetBinding(Label.TextProperty, new Binding("Date", converter: HumanizeConverter));

			return dateLabel;
		}

		private static Image CreateIcon(string source)
		{
			return new Image
			{
				Source = source,
				WidthRequest = 48,
				HeightRequest = 48,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Start
			};
		}

		private ViewCell CreateMessageCell()
		{
			var subjectLabel = new Label { StyleClass = new List<string> { "ListTitle" } };
			subjectLabel.SetBinding(Label.TextProperty, "Subject");

			var messageLabel = new Label { StyleClass = new List<string> { "ListText" } };
			messageLabel.SetBinding(Label.TextProperty, "Message");

			var textStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Spacing = 2,
				Children = { subjectLabel, messageLabel }
			};
			// Subject and Message resolve against the item's Content object, while the date label
			// still binds to the item itself.
			textStack.SetBinding(BindingContextProperty, "Content");

			// The transparent 75-unit box keeps the right edge of the row clear of text.
			var row = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 15,
				Children =
				{
					CreateIcon("ic_booking_48_colour"),
					textStack,
					new BoxView { BackgroundColor = Color.Transparent, WidthRequest = 75 }
				}
			};

			var container = new StackLayout
			{
				BackgroundColor = Color.White,
				Padding = new Thickness(15),
				Spacing = 0,
				Children = { CreateDateLabel(), row }
			};

			return new ViewCell { View = container };
		}

		private ViewCell CreateTicketExpiryCell()
		{
			var textStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Spacing = 2,
				Children =
				{
					new Label { Text = "Your M-ticket is about to expire", StyleClass = new List<string> { "ListTitle" } },
					new Label { Text = "Tap here to buy again", StyleClass = new List<string> { "ListText" } }
				}
			};
			// The label text is fixed, so this context only passes the item's Details.Ticket down
			// to the text stack's children.
			textStack.SetBinding(BindingContextProperty, "Details.Ticket");

			var row = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 15,
				Children =
				{
					CreateIcon("ic_mticket_expire_48_colour"),
					textStack,
					new BoxView { BackgroundColor = Color.Transparent, WidthRequest = 75 }
				}
			};

			var container = new StackLayout
			{
				BackgroundColor = Color.White,
				Padding = new Thickness(15),
				Spacing = 0,
				Children = { CreateDateLabel(), row }
			};

			return new ViewCell { View = container };
		}
	}
}

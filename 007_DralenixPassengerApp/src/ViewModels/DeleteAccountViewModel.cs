/*
 * Builds a support request from the signed-in user's stored profile and, when the user confirms,
 * sends it to the API to ask for account deletion. The constructor copies the profile into
 * properties and creates Req once. ConfirmDeleteCommandAsync then sends that same request. The
 * outcome goes out as a MessagingCenter message named "Success" or "Error" with the class name as
 * sender, or as an error dialog if the call throws.
 */
using Dralenix.App.Services.Models.Api.Request;
using Dralenix.PassengerApp.Helpers;
using Dralenix.App.Resources;
using Dralenix.App.Services.Models;
using Dralenix.App.Services.Models.Api;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.ViewModels.Company;
using Dralenix.PassengerApp.Views.Account;
using System;
using System.Linq;
using Xamarin.Forms;

namespace Dralenix.PassengerApp.ViewModels
{
    public class DeleteAccountViewModel : BaseDeleteAccountViewModel
    {
        public DeleteAccountViewModel()
        {
            APIUser user = App.Current.SettingsService.User;
            // With no stored user, construction stops here, so the profile properties keep their
            // defaults and Req stays null.
            if (user == null)
            {
                return;
            }

            Username = user.UserName;
            Email = user.EmailAddress;
            FirstName = user.FirstName;
            LastName = user.LastName;
            MobileNumber = user.PhoneNumber;

            // The request holds the values as they are at construction, so later changes to Email
            // or the name properties do not reach it.
            Req = new SupportInputModel
            {
                EmailAddress = Email,
                EnquiryTypeCode = Reason.Item1,
                EnquiryType = Reason.Item2,
                FirstName = FirstName,
                LastName = LastName,
                MobileNumber = MobileNumber,
                UserId = user.Id,
                Message = AppResources.DeleteAccountEmailMessage,
            };
        }

        public SupportInputModel Req { get; }

        public override async void ConfirmDeleteCommandAsync()
        {
            // While a send is running, IsLoading blocks a second tap from sending a duplicate
            // request, and offline the tap does nothing.
            if (!IsLoading && await App.IsOnline())
            {
                try
                {
                    IsLoading = true;

                    ResultModel result = await App.Current.ApiService.Support(Req);

                    if (result.Success)
                    {
                        // Subscribers receive a title, a message and an Action that pops the
                        // current page when it runs.
                        MessagingCenter.Send<string, Tuple<string, string, Action>>(nameof(DeleteAccountViewModel), "Success",
                            Tuple.Create(AppResources.Success, AppResources.AccountDeletionRequestSuccess, new System.Action(async () => await NavigationHelper.PopAsync())));
                    }
                    else
                    {
                        // Only the first server message is passed on, which is null if the list is
                        // empty.
                        MessagingCenter.Send<string, Tuple<string, string>>(nameof(DeleteAccountViewModel), "Error",
                        Tuple.Create(ErrorResources.Error, result.Messages.FirstOrDefault()));
                    }
                }
                catch (Exception)
                {
                    await App.Current.DisplayErrorMessage(ErrorResources.SendingError, ErrorResources.CannotSentForm, "OK");
                }
                finally
                {
                    // Runs on success, failure and exception alike, so the command can be used
                    // again.
                    IsLoading = false;
                }
            }
        }
    }
}

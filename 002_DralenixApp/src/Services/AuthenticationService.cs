/*
 * Wraps asynchronous DraleNixService account calls (login, registration, profile update, forgotten
 * and changed password) in synchronous methods that run each call on the thread pool and wait for
 * it. Each method starts with an empty result object, which the awaited call replaces. Only Login
 * catches exceptions and turns the message into the result's Messages list; the other methods let
 * a service exception reach their caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dralenix.App.Services.Models.Api;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.App.ViewModels;
using Dralenix.App.ViewModels.Account;
using Humanizer;

namespace Dralenix.App.Services
{
    /// <summary>
    /// Each method blocks the calling thread until the matching DraleNixService call finishes, then
    /// returns its result.
    /// </summary>
    public class AuthenticationService
    {
        private readonly DraleNixService service;

        public AuthenticationService(DraleNixService service)
        {
            this.service = service;
        }

        public ResultWithResponseModel<APIUser> Login(LoginViewModel model)
        {
            ResultWithResponseModel<APIUser> result = new ResultWithResponseModel<APIUser>();
            try
            {
                // Task.Run moves the await onto the thread pool, so its continuation does not need
                // the blocked caller's context; GetResult rethrows the service exception
                // unwrapped, which the catch below handles.
                Task.Run(async () => { result = await service.Login(model.Username, model.Password); }).GetAwaiter().GetResult();

            }
            catch (Exception e)
            {
                var t = e.Message;
                // A failed call never reaches the assignment, so the returned result is the fresh
                // empty model created above, carrying only the exception message.
                result.Messages = new List<String> { e.Message };
            }
            return result;
        }

        public ResultWithResponseModel<AppRegistration> Register(RegisterViewModel model)
        {
            ResultWithResponseModel<AppRegistration> result = new ResultWithResponseModel<AppRegistration>();
            // The two empty strings and true are fixed arguments; with no catch here, a service
            // failure throws out of this method.
            Task.Run(async () => { result = await service.Register(model.Firstname, model.Lastname, model.MobileNumber, model.Username, model.Password, "", "", true, model.DateOfBirth); }).GetAwaiter().GetResult();
            return result;
        }
        public ResultModel UpdateUser(RegisterViewModel viewModel, string userName, string password)
        {
			ResultModel result = new ResultModel();

			Task.Run(async () => { result = await service.UpdateDetails(userName, password, viewModel.Firstname, viewModel.Lastname, viewModel.MobileNumber, viewModel.DateOfBirth, ""); }).GetAwaiter().GetResult();

			return result;
        }

		public ResultModel ForgotPassword(string emailAddress)
		{
			ResultModel result = new ResultModel();

			Task.Run(async () => { result = await service.ForgotPassword(emailAddress); }).GetAwaiter().GetResult();

			return result;
		}

		public ResultModel ChangePassword(string userId, string oldPassword, string newPassword)
		{
			ResultModel result = new ResultModel();

			// newPassword is passed as both the third and fourth arguments of the service call.
			Task.Run(async () => { result = await service.ChangePassword(userId, oldPassword, newPassword, newPassword); }).GetAwaiter().GetResult();

			return result;
		}
	}
}

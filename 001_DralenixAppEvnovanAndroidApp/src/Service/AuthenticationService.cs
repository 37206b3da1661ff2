/*
 * Holds the signed-in user as JSON in a single app file and wraps the remote account calls of
 * DraleNixService. GetCurrentUser, SaveCurrentUser and Logout only read or overwrite that file.
 * Login and Register do not write to it, so a caller must pass the result to SaveCurrentUser to
 * persist it. Each remote method builds a new DraleNixService, runs its async call on the thread
 * pool and blocks until it finishes, returning a plain result.
 */
using Dralenix.App.Services;
using Dralenix.App.Services.Models.Api;
using Dralenix.App.Services.Models.Api.Response;
using Dralenix.Services;
using Dralenix.Services.Helpers;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Dralenix.App.Evnovan.AndroidApp.Service
{
    public class AuthenticationService
    {
        /// <summary>
        /// After Logout the file holds an empty string, which Newtonsoft deserializes to null, so
        /// callers must handle a null user.
        /// </summary>
        public static APIUser GetCurrentUser()
        {
            var file_name = FileNameHelper.AppUser();
            var file_str = FileService.ReadAll(file_name);
            return JsonConvert.DeserializeObject<APIUser>(file_str);
        }

        /// <summary>
        /// Returns the same object it was given, so calls can be chained.
        /// </summary>
        public static APIUser SaveCurrentUser(APIUser user)
        {
            var user_json = JsonConvert.SerializeObject(user);
            string file_name = FileNameHelper.AppUser();

            FileService.Overwrite(file_name, user_json);

            return user;
        }

        /// <summary>
        /// Clears the stored user by overwriting with empty text rather than deleting the file.
        /// </summary>
        internal static void Logout()
        {
            var file_name = FileNameHelper.AppUser();
            FileService.Overwrite(file_name, "");
        }

        internal static ResultWithResponseModel<APIUser> Login(string username, string password)
        {
            var service = new DraleNixService(
                    "https://transit-api.example",
                    "YOUR_API_KEY"
                    );

            var result = new ResultWithResponseModel<APIUser>();
            try
            {
                // Task.Run moves the await off the calling thread, and GetAwaiter().GetResult()
                // blocks until it completes, rethrowing the original exception rather than an
                // AggregateException.
                Task.Run(async () =>
                {
                    result = await service.Login(username, password);
                }).GetAwaiter().GetResult();
            }
            catch (System.Exception ex)
            {
                // Any failure is swallowed here, so the caller gets the default-constructed result
                // instead of an exception.
                var message = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Unlike Login, this method has no try/catch, so exceptions from the service reach the
        /// caller.
        /// </summary>
        internal static ResultWithResponseModel<AppRegistration> Register(
                string firstname,
                string lastname,
                string email,
                string password,
                string telephone,
                string region,
                System.DateTime dateOfBirth
            )
        {
            var service = new DraleNixService(
                "https://transit-api.example",
                "YOUR_API_KEY"
                );

            var result = new ResultWithResponseModel<AppRegistration>();

            Task.Run(async () =>
            {
                // Arguments are positional: telephone comes before email here, and the two empty
                // strings and true are forwarded unchanged.
                result = await service.Register(
                                firstname,
                                lastname,
                                telephone,
                                email,
                                password,
                                "",
                                "",
                                true,
                                dateOfBirth
                                );
            }).GetAwaiter().GetResult();

            return result;
        }

        /// <summary>
        /// Sends the supplied details with the user's credentials; dateOfBirth may be null and is
        /// passed through as is.
        /// </summary>
        internal static ResultModel UpdateDetails(
            string firstname,
            string lastname,
            System.DateTime? dateOfBirth,
            string number,
            string region,
            string userName,
            string password)
        {
            var service = new DraleNixService(
                    "https://transit-api.example",
                    "YOUR_API_KEY"
                    );

            var result = new ResultModel();
            Task.Run(async () =>
            {
                // Exceptions propagate to the caller, because nothing catches them.
                result = await service.UpdateDetails(userName, password, firstname, lastname, number, dateOfBirth, region);
            }).GetAwaiter().GetResult();

            return result;
        }

        /// <summary>
        /// Blocks until the request completes and returns the service's ResultModel.
        /// </summary>
        internal static ResultModel ForgotPassword(string emailAddress)
        {
            var service = new DraleNixService(
                    "https://transit-api.example",
                    "YOUR_API_KEY"
                    );

            var result = new ResultModel();
            Task.Run(async () =>
            {
                result = await service.ForgotPassword(emailAddress);
            }).GetAwaiter().GetResult();

            return result;
        }

        internal static ResultModel ChangePassword(string userId, string oldPassword, string newPassword)
        {
            var service = new DraleNixService(
                    "https://transit-api.example",
                    "YOUR_API_KEY"
                    );

            var result = new ResultModel();
            Task.Run(async () =>
            {
                // newPassword is passed in both of the last two positions.
                result = await service.ChangePassword(userId, oldPassword, newPassword, newPassword);
            }).GetAwaiter().GetResult();

            return result;
        }
    }
}

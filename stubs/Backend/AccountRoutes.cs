// Stand-in of the Dralenix portal server: accounts (sign in, register, passwords, details, photo),
// support requests, push tokens, points and rewards.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Backend
{
    static class AccountRoutes
    {
        record Credentials(string UserName, string Password);
        record Registration(string FirstName, string LastName, string PhoneNumber, string EmailAddress, string Password, string Town, string PostCode, bool Terms, DateTime? DateOfBirth);
        record PasswordChange(string UserId, string OldPassword, string NewPassword, string ConfirmPassword);
        record Details(string UserName, string Password, string FirstName, string LastName, string Telephone, DateTime? DateOfBirth, string Region);
        record Support(string UserId, string FirstName, string LastName, string EmailAddress, string MobileNumber, string EnquiryType, string Message);
        record TokenInput(string NewToken, string OldToken, string AppId, string UserId, int Type);
        record Claim(string UserId, int RewardId);

        const int MinimumPasswordLength = 6;

        public static User SignIn(Store store, string userName, string password)
        {
            var user = store.UserByName(userName);
            return user != null && user.Password == password ? user : null;
        }

        public static IResult WrongPassword() => Api.Error(400, "The user name or password is incorrect.");

        static bool IsEmail(string text) => text != null && Regex.IsMatch(text.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public static object UserView(User user, HttpRequest request) => new
        {
            user.Id, UserName = user.EmailAddress, user.EmailAddress, user.FirstName, user.LastName, user.PhoneNumber,
            Image = Api.PhotoUrl(user, request), HasImage = user.Photo != null
        };

        public static void Map(WebApplication app, Store store)
        {
            app.MapPost("/api/settings/loginapp", (Credentials input, HttpRequest request) =>
            {
                lock (store.Lock)
                {
                    var user = SignIn(store, input.UserName, input.Password);
                    return user == null ? WrongPassword() : Results.Json(UserView(user, request));
                }
            });

            app.MapPost("/api/settings/AppRegistration", (Registration input) =>
            {
                lock (store.Lock)
                {
                    if (!IsEmail(input.EmailAddress))
                        return Api.Invalid("EmailAddress", "Please enter a valid e-mail address.");
                    if (store.UserByName(input.EmailAddress) != null)
                        return Api.Invalid("EmailAddress", "An account already exists for this e-mail address.");
                    if ((input.Password ?? "").Length < MinimumPasswordLength)
                        return Api.Invalid("Password", $"The password must be at least {MinimumPasswordLength} characters long.");
                    if (string.IsNullOrWhiteSpace(input.FirstName) || string.IsNullOrWhiteSpace(input.LastName))
                        return Api.Invalid("FirstName", "Please enter your first and last name.");
                    if (!input.Terms)
                        return Api.Invalid("Terms", "Please accept the terms and conditions.");
                    var user = new User
                    {
                        Id = Guid.NewGuid().ToString(), EmailAddress = input.EmailAddress.Trim(), Password = input.Password, FirstName = input.FirstName.Trim(), LastName = input.LastName.Trim(),
                        PhoneNumber = input.PhoneNumber, Town = input.Town, PostCode = input.PostCode, DateOfBirth = input.DateOfBirth
                    };
                    store.Users.Add(user);
                    return Results.Json(new { UserId = user.Id, user.EmailAddress });
                }
            });

            app.MapPost("/api/settings/ChangePasswordApp", (PasswordChange input) => Api.WithUser(store, input.UserId, user =>
            {
                if (user.Password != input.OldPassword)
                    return Api.Invalid("OldPassword", "The current password is incorrect.");
                if ((input.NewPassword ?? "").Length < MinimumPasswordLength)
                    return Api.Invalid("NewPassword", $"The password must be at least {MinimumPasswordLength} characters long.");
                if (input.NewPassword != input.ConfirmPassword)
                    return Api.Invalid("ConfirmPassword", "The new password and its confirmation do not match.");
                user.Password = input.NewPassword;
                user.ResetCode = null;
                return Results.Ok();
            }));

            // Records a reset code on the account, which the e-mail sent to the user carries.
            app.MapPost("/api/settings/ForgotPassword", (Credentials input) =>
            {
                lock (store.Lock)
                {
                    var user = store.UserByName(input.UserName);
                    if (user == null)
                        return Api.Invalid("UserName", "No account uses this e-mail address.");
                    user.ResetCode = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
                    return Results.Ok();
                }
            });

            app.MapPost("/api/settings/UpdateDetails", (Details input) =>
            {
                lock (store.Lock)
                {
                    var user = SignIn(store, input.UserName, input.Password);
                    if (user == null)
                        return WrongPassword();
                    if (string.IsNullOrWhiteSpace(input.FirstName) || string.IsNullOrWhiteSpace(input.LastName))
                        return Api.Invalid("FirstName", "Please enter your first and last name.");
                    user.FirstName = input.FirstName.Trim();
                    user.LastName = input.LastName.Trim();
                    user.PhoneNumber = input.Telephone;
                    user.DateOfBirth = input.DateOfBirth;
                    if (!string.IsNullOrEmpty(input.Region))
                        user.Region = input.Region;
                    return Results.Ok();
                }
            });

            app.MapPost("/api/settings/UpdatePhoto", (string userId, IFormFile post, HttpRequest request) =>
            {
                if (post == null || post.Length == 0)
                    return Api.Invalid("post", "Please choose a photo.");
                var bytes = new MemoryStream();
                post.CopyTo(bytes);
                lock (store.Lock)
                {
                    var user = store.User(userId);
                    if (user == null)
                        return Api.NotFound("User not found.");
                    user.Photo = Convert.ToBase64String(bytes.ToArray());
                    return Results.Json(UserView(user, request));
                }
            }).DisableAntiforgery();

            app.MapGet("/images/users/{id}.jpg", (string id) =>
            {
                lock (store.Lock)
                {
                    var photo = store.User(id)?.Photo;
                    return photo == null ? Results.NotFound() : Results.Bytes(Convert.FromBase64String(photo), "image/jpeg");
                }
            });

            app.MapPost("/api/app/support", (Support input) =>
            {
                if (!IsEmail(input.EmailAddress))
                    return Api.Invalid("EmailAddress", "Please enter a valid e-mail address.");
                if (string.IsNullOrWhiteSpace(input.Message))
                    return Api.Invalid("Message", "Please tell us how we can help.");
                lock (store.Lock)
                    store.Enquiries.Add(new Enquiry { Id = store.NewId(), UserId = input.UserId, Name = $"{input.FirstName} {input.LastName}", EmailAddress = input.EmailAddress, MobileNumber = input.MobileNumber, EnquiryType = input.EnquiryType, Message = input.Message, Date = DateTime.Now });
                return Results.Ok();
            });

            // Moves the device's push token: the old one is dropped, and the new one (if any) is
            // kept for the signed-in user, or for the device alone.
            app.MapPost("/api/apptoken", (TokenInput input) =>
            {
                lock (store.Lock)
                {
                    store.PushTokens.RemoveAll(t => t.Token == input.OldToken || t.Token == input.NewToken);
                    if (string.IsNullOrEmpty(input.NewToken))
                        return Results.Json(new { Token = "", ExpiryDate = (DateTime?)null });
                    var token = new PushToken { Token = input.NewToken, UserId = store.User(input.UserId)?.Id, AppId = input.AppId, Type = input.Type, ExpiryDate = DateTime.Now.AddDays(30) };
                    store.PushTokens.Add(token);
                    return Results.Json(new { token.Token, ExpiryDate = (DateTime?)token.ExpiryDate });
                }
            });

            app.MapGet("/api/settings/points", (string userId) => Api.WithUser(store, userId, user =>
                Results.Json(new { CurrentBalance = user.Points })));

            app.MapGet("/api/rewards", () =>
            {
                lock (store.Lock)
                    return Results.Json(new { Objects = store.Rewards.Where(r => !(r.ExpiryDate <= DateTime.Now)).Select(r => RewardView(r, null)) });
            });

            app.MapGet("/api/rewards/my", (string userId) => Api.WithUser(store, userId, user =>
                Results.Json(new { Objects = user.Rewards.OrderByDescending(c => c.ClaimedDate).Select(c => RewardView(store.Rewards.First(r => r.Id == c.RewardId), c)) })));

            app.MapPost("/api/rewards/claim", (Claim input) =>
            {
                lock (store.Lock)
                {
                    var user = store.User(input.UserId);
                    var reward = store.Rewards.FirstOrDefault(r => r.Id == input.RewardId && !(r.ExpiryDate <= DateTime.Now));
                    if (user == null || reward == null)
                        return Api.NotFound("Reward not found.");
                    if (user.Points < reward.Points)
                        return Api.Invalid("RewardId", $"You need {reward.Points} points for this reward; you have {user.Points}.");
                    user.Points -= reward.Points;
                    user.Rewards.Add(new ClaimedReward { RewardId = reward.Id, Code = $"R{reward.Id}-{Guid.NewGuid().ToString("N").Substring(0, 6).ToUpperInvariant()}", ClaimedDate = DateTime.Now });
                    return Results.Ok();
                }
            });
        }

        /// <summary>
        /// A reward on offer, or (with claimed) one the user holds with its code: Unused until the
        /// code is redeemed (Claimed), or Expired.
        /// </summary>
        static object RewardView(Reward r, ClaimedReward claimed) => new
        {
            r.Id, r.Title, Content = r.Description, r.Terms, r.Points, r.ExpiryDate, StartDate = claimed?.ClaimedDate, Promocode = claimed?.Code,
            Status = claimed?.Redeemed == true ? "Claimed" : claimed != null && r.ExpiryDate <= DateTime.Now ? "Expired" : "Unused"
        };
    }
}

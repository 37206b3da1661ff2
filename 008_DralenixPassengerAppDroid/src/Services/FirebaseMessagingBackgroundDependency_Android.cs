/*
 * Exposes the Firebase Cloud Messaging token to shared code through FirebaseMsgService.GetToken,
 * which yields null on failure.
 */
using System;
using System.Threading.Tasks;
using Dralenix.PassengerApp.Services;

namespace Dralenix.PassengerApp.Droid.Services
{
    public class FirebaseMessagingBackgroundDependency_Android : Java.Lang.Object, IFirebaseMessagingBackgroundDependency
    {
        public Task<String> GetTokenCommand()
        {
            return FirebaseMsgService.GetToken();
        }
    }
}

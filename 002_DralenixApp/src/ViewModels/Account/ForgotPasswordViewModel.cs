namespace Dralenix.App.ViewModels.Account
{
    /// <summary>
    /// The forgot-password form: the email address a reminder is sent to.
    /// </summary>
    public class ForgotPasswordViewModel : LoginViewModel
    {
    }
}

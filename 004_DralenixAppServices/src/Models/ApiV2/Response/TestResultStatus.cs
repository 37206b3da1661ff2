/*
 * Test results; Unknown is zero, so unset values read Unknown.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public enum TestResultStatus
    {
        Unknown,
        Negative,
        Positive
    }
}

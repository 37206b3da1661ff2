/*
 * Groups key strings in which each constant's value is identical to its own name; for example,
 * CloseModal holds "CloseModal".
 */
namespace Dralenix.App.ViewModels
{
    public class MessageKeys
    {
        public const string CloseModal = "CloseModal";
        public const string MoveMap = "MoveMap";
        public const string ActionAfterComplete = "ActionAfterComplete";
        public const string PageLoaded = "PageLoaded";
        public const string UnAuthorised = "UnAuthorised";
        public const string ImageUpdated = "ImageUpdated";
        public const string RefreshMoments = "RefreshMoments";
    }
}

/*
 * Empty step in the view-model hierarchy between ExtendedBindableObject and
 * BaseViewModelExtendable.
 */
namespace Dralenix.App.ViewModels
{
    public class BaseCommands : ExtendedBindableObject
    {
        public BaseCommands()
        {
        }
    }
}

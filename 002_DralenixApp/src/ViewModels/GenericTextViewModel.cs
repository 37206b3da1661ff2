/*
 * Plain holder of three strings whose setters raise no property change.
 */
namespace Dralenix.App.ViewModels
{
	public class GenericTextViewModel
	{
		public string Title { get; set; }

		public string Message { get; set; }

		public string Button { get; set; }
    }
}

/*
 * One preference option: an id, a display name and whether it is selected.
 */
namespace Dralenix.App.Services.Models.Api.Response
{
    public class PreferencesModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool Selected { get; set; }
    }
}

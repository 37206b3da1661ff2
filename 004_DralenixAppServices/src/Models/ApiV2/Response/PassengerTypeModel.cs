/*
 * A passenger type, given as a Type string and a Name string.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public class PassengerTypeModel
    {
        public string Type { get; set; }
        public string Name { get; set; }
    }
}

/*
 * A points balance; CurrentBalance is nullable, so it can be absent.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public class PointsModel
    {
        public int? CurrentBalance { get; set; }
    }
}

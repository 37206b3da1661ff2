/*
 * An empty terms status response model with no properties at all.
 */
namespace Dralenix.App.Services.Models.ApiV2
{
    public class TermsStatusResponse
    {
    }
}

/*
 * Document kinds: InternalUrl 0, ExternalUrl 1, Pdf 2, Other 3.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public enum DocumentType
    {
        InternalUrl,
        ExternalUrl,
        Pdf,
        Other
    }
}

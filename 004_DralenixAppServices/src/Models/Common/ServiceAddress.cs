/*
 * An empty common address model that declares no properties at all.
 */
namespace Dralenix.App.Services.Models.Common
{
    public class ServiceAddress
    {
    }
}

/*
 * Input control kinds: Radio is 0, Checkbox 1 and MultiSelect 2.
 */
namespace Dralenix.App.Services.Models.ApiV2.Response
{
    public enum ControlType
    {
        Radio,
        Checkbox,
        MultiSelect
    }
}

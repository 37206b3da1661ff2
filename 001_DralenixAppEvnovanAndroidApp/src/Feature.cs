/*
 * Lists four input kinds: a from point, a to point, a date and a time.
 */
namespace Dralenix.App.Evnovan.AndroidApp
{
    enum Feature
    {
        From,
        To,
        Date,
        Time
    }
}

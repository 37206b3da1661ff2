namespace Dralenix.App.Models
{
    /// <summary>
    /// The menu section an item is listed under.
    /// </summary>
    public enum GroupName
    {
        Account,
        Tickets,
        Travel
    }
}

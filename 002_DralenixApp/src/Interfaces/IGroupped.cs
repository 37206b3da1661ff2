namespace Dralenix.App.Interfaces
{
    /// <summary>
    /// Marks a list that is shown as one group, under its own heading.
    /// </summary>
    public interface IGroupped
    {
    }
}

/*
 * Proposal model with a Source property that only the class itself can read or set.
 */
namespace NorvaLix.Models
{
    public class Proposal
    {
        public Proposal()
        {
        }

        string Source { get; set; }
    }
}

/*
 * Lead model: a Contact that also implements ILead, built empty or from a contact.
 */
namespace NorvaLix.Models
{
	public class Lead : Contact, ILead
	{
		public Lead()
		{
		}

        public Lead(IContact contact) : base(contact)
        {
        }
    }
}

/*
 * Account model built on Contact, either blank or seeded from an existing contact, whose text form
 * prefers the company name.
 */
namespace NorvaLix.Models
{
    public class Account : Contact
    {
        public Account() : base(null)
        {
        }

        public Account(IContact contact) : base(contact)
        {
        }

        public override string ToString()
        {
            // A null or empty company falls back to first and last name joined by a space.
            if(!string.IsNullOrEmpty(Company))
            {
                return Company;
            }

            return string.Format("{0} {1}", FirstName, LastName);
        }
    }
}

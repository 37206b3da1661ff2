/*
 * Contact interfaces and a class. IContact holds a company and a person's first and last names,
 * and ILead adds nothing to it. Contact implements IContact and can be built by copying another
 * contact. Address is empty.
 */
namespace NorvaLix.Models
{
    public interface IContact
    {
        string Company { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
    }

    public interface ILead : IContact
    {
    }

    /// <summary>
    /// Copies the given contact's details; null starts empty.
    /// </summary>
    public class Contact : IContact
    {
        public Contact()
        {
        }

        public Contact(IContact contact)
        {
            if (contact == null) return;
            Company = contact.Company;
            FirstName = contact.FirstName;
            LastName = contact.LastName;
        }

        public string Company { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }

    public class Address
    {
    }
}

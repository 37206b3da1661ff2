/*
 * Response body for a membership level: a nullable id, name, image, status, and point and ticket
 * counts.
 */
namespace Dralenix.App.Services.Models.Api.Response
{
    public class MembershipLevel
    {
        public int? Id { get; set; }

        public string Name { get; set; }

        public string Image { get; set; }

        public MembershipStatus MembershipStatus { get; set; }

        public int Points { get; set; }

        public int Tickets { get; set; }

    }
}

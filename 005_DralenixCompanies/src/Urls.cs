/*
 * A company's base addresses as plain strings. The NorvaNex seed fills four of them and leaves
 * both ticket URLs null.
 */
namespace Dralenix.Companies
{
    public class Urls
    {
        public string NextStopBase { get; set; }
        public string DralenixBase { get; set; }
        public string Website { get; set; }
        public string Websockets { get; set; }
        public string TicketsUrl { get; set; }
        public string UsingMTicketsUrl { get; set; }
    }
}

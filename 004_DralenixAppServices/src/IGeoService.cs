/*
 * Declares address validation that returns a sequence of NorvaLix Address values for one string.
 */
using NorvaLix.Models;
using System.Collections.Generic;

namespace Dralenix.App.Services
{
    public interface IGeoService
    {
        IEnumerable<Address> ValidateAddress(string address);
    }
}

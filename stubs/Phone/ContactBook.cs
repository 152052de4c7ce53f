// Stand-in for the phone's contact book (not rebuilt): the host (test or example) gives its entries.
using System.Collections.Generic;

namespace Phone
{
    public static class ContactBook
    {
        public static List<(string Name, string Mobile)> Entries = new List<(string Name, string Mobile)>();
    }
}

// Stand-in for the description of a payload attached to a message of the game's server.
using System.Collections.Generic;

namespace MelriLor.PCubed.Services
{
    public class PayloadDescription
    {
        public static PayloadDescription CreateFromDataTree(IDictionary<string, object> dataTree)
        {
            return new PayloadDescription();
        }
    }
}

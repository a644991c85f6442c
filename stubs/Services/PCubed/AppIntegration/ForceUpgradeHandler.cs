// Stand-in for the game server's forced-upgrade prompt; the game gives its texts and store link.
using UnityEngine;

namespace MelriLor.PCubed.AppIntegration
{
    public class ForceUpgradeHandler : MonoBehaviour
    {
        public virtual string Title
        {
            get { return string.Empty; }
        }

        public virtual string Body
        {
            get { return string.Empty; }
        }

        public virtual string Button
        {
            get { return string.Empty; }
        }

        public virtual string URL
        {
            get { return string.Empty; }
        }
    }
}

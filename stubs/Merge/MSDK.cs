// Stand-in for the Merge headset SDK's MSDK: the link to the headset's handheld controller. No controller is
// connected at first; the host connects one with ConnectController.
using System;

namespace Merge
{
    public class MSDK : Singleton<MSDK>
    {
        readonly MergeController controller = new MergeController();
        bool connected;

        /// <summary>Raised with the controller's number when it connects.</summary>
        public event Action<int> OnControllerConnected;

        public bool IsControllerConnected()
        {
            return connected;
        }

        /// <summary>The controller of that number (there is one, number 0), connected or not.</summary>
        public MergeController GetController(int index)
        {
            return index == 0 ? controller : null;
        }

        /// <summary>Host-facing: the player switches the controller on and it pairs.</summary>
        public void ConnectController()
        {
            if (connected)
                return;
            connected = true;
            if (OnControllerConnected != null)
                OnControllerConnected(0);
        }
    }
}

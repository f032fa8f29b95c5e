using System;

namespace BPXNA
{
    /// <summary>
    /// The player at the controls; its random source gives every minigame its chance.
    /// </summary>
    public class BPPlayer
    {
        public Random Rand = new Random();
    }
}

using System;

namespace CaltaTia
{
    /// <summary>
    /// A ball's number and group, set in the scene on each BallRigid.
    /// </summary>
    [Serializable]
    public class BallInfo
    {
        public int ID;
        public BallType Type;
    }
}

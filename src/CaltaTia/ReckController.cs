namespace CaltaTia
{
    /// <summary>
    /// The rack of a ball. Each BallRigid makes one; nothing of it is called yet.
    /// </summary>
    public class ReckController
    {
    }
}

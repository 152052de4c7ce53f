namespace CaltaTia
{
    /// <summary>
    /// The group a ball belongs to. None is also a side's group before it is set.
    /// </summary>
    public enum BallType
    {
        None,
        Solid,
        Stripe,
        Black
    }
}

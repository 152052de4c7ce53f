using UnityEngine;

/// <summary>
/// One downloaded ad banner and the page it opens.
/// </summary>
public class AdClass
{
    public Sprite image;
    public string link;
}

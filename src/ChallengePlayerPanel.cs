using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One online player in the challenge list; its button challenges them to the current room.
/// </summary>
public class ChallengePlayerPanel : MonoBehaviour
{
    public Text Name;
    public Image Pic;
    int id;
    string room;

    public void init(string name, int id, string image, string room)
    {
        this.id = id;
        this.room = room;
        Name.text = name;
        GameCell.setAvtar(Pic, image);
    }

    public void challengeAction()
    {
        PoolGameManager.getInstance.Challenger = id + "";
        CaltaTia.PhotonController[] found = FindObjectsOfType(typeof(CaltaTia.PhotonController)) as CaltaTia.PhotonController[];
        if (found != null && found.Length > 0)
        {
            found[0].sendChallenge(room);
        }
    }
}

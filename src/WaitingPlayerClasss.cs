/*
 * Exposes a waiting player's name and avatar as properties backed by a Text and an Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitingPlayerClasss : MonoBehaviour
{

    [SerializeField]
    Image image;
    [SerializeField]
    Text playerName;



    public string Name
    {
        get
        {
            return playerName.text;
        }
        set
        {
            playerName.text = value;
        }
    }

    public string Pic
    {
        get
        {
            // Returns the loaded sprite's name, not the string given to the setter.
            return image.sprite.name;
        }
        set
        {
            // Values without AVTAR are ignored. Otherwise the second '-' separated piece names a
            // sprite under Resources/Avtar, loaded only if the image is assigned.
            if (value.Length > 0 && value.Contains("AVTAR"))
            {
                string[] s = value.Split('-');
                if (image)
                {
                    image.sprite = Resources.Load<Sprite>("Avtar/" + s[1]);
                }
            }
        }
    }
    void Start()
    {

    }

    void Update()
    {

    }

}

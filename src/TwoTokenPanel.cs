using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only holds references to PlayNow and Message; it has no behaviour of its own.
/// </summary>
public class TwoTokenPanel : MonoBehaviour
{

    public Button PlayNow;
    public Text Message;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    void OnEnable()
    {
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}

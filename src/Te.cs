/*
 * Keeps one instance across scene loads: a static flag marks the first, and any later copy
 * destroys itself.
 */
using UnityEngine;

public class Te : MonoBehaviour
{
    public static bool live;

    void Awake()
    {

        if (!live)
        {
            live = true;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
    
    void Start() { }
   

    void Update(){}
}

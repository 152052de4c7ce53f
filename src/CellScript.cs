using UnityEngine;

public class CellScript : MonoBehaviour
{
    public int cellIndex;
    public bool isSafe = true;
    // Start is called before the first frame update
    void Start()
    {
        // The GameObject name must be an integer; Start turns it into cellIndex.
        cellIndex = int.Parse(this.transform.gameObject.name);
       
    }

    // Update is called once per frame
    void Update()
    {

    }
}

using UnityEngine;

public class NPC_AlienName : MonoBehaviour
{
    const string glyphs = "abcdefghijklmnopqrstuvwxyz";

    // Start is called before the first frame update
    void Start()
    {
        // Integer Random.Range excludes the maximum, so 5 to 9 letters are appended to any
        // existing text.
        int index = Random.Range(5, 10);
        
        for (int i = 0; i < index; i++)
        {
            GetComponent<TextMesh>().text += glyphs[Random.Range(0, glyphs.Length)];
        }
    }
}

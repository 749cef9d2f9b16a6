/*
 * Once startTrigger is set, types a randomly chosen text into this TextMesh, one character every
 * chemtrailTrigger seconds. It then fades the material out. When the text is invisible, everything
 * is reset to 0.4 alpha with a new text chosen, and the object waits for the next trigger.
 */
using UnityEngine;

public class Chemtrail : MonoBehaviour
{
    [Header("Parameter")]
    public bool startTrigger;

    public string[] chemtrailsTexts;

    public int chemtrailID;
    int chemtrialLetter = 0;
    float chemtrailTimer;
    bool chemtrailDelete = false;
    public float chemtrailTrigger = 0.5f;

    private void Start()
    {
        SelectChemtrail();
        // Starting the timer at the interval lets the first character appear on the first frame
        // after startTrigger is set.
        chemtrailTimer = chemtrailTrigger;
    }

    private void Update()
    {
        WriteChemtrial();
        DeleteChemtrail();
    }

    void SelectChemtrail()
    {
        chemtrailID = Random.Range(0, chemtrailsTexts.Length);
    }

    void WriteChemtrial()
    {
        if (chemtrailTimer < chemtrailTrigger)
        {
            chemtrailTimer += Time.deltaTime;
        }
        else if (startTrigger)
        {
            if(chemtrialLetter < chemtrailsTexts[chemtrailID].Length)
            {
                chemtrailTimer = 0;

                TextMesh text = GetComponent<TextMesh>();
                text.text += chemtrailsTexts[chemtrailID][chemtrialLetter];

                chemtrialLetter++;

                if(chemtrialLetter >= chemtrailsTexts[chemtrailID].Length)
                {
                    chemtrailDelete = true;
                }
            }
        }
    }

    void DeleteChemtrail()
    {
        if (!chemtrailDelete)
        {
            return;
        }

        Color color = GetComponent<MeshRenderer>().material.color;

        // Alpha drops by 0.25 per second, so fading from 0.4 takes about 1.6 s.
        if(color.a > 0)
        {
            GetComponent<MeshRenderer>().material.color = new Color(color.r, color.g, color.b, color.a - Time.deltaTime * 0.25f);
        }
        else
        {
            // Putting the timer at the interval and clearing startTrigger leaves the object idle
            // until ChemtrailTrigger sets the flag again.
            chemtrailTimer = chemtrailTrigger;
            startTrigger = false;
            chemtrailDelete = false;
            chemtrialLetter = 0;
            GetComponent<TextMesh>().text = string.Empty;
            GetComponent<MeshRenderer>().material.color = new Color(color.r, color.g, color.b, 0.4f);

            SelectChemtrail();
        }
    }
}

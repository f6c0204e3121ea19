/*
 * Holds the shared flags and settings that the other scripts read and write, and runs the light
 * and fear logic. The lights count as on only while all five switches are true. A coroutine keeps
 * breaking a random switch, and fear grows while it is dark.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GlobalVariables : MonoBehaviour
{
    public bool handItem;
    public bool playerMoving;
    public bool sprintOn;
    public bool slowWalkingOn;
    public bool canPlayerMove;
    public bool canPlayerRotate;
    public int cam;
    public float sensitivity;
    public bool[] switches;
    public bool isMouseOnShelf;
    public int lightBreakMax;
    public int lightBreakMin;
    public float fear;
    public bool isLightOn = true;
    [SerializeField]
    private Text widgetText;
    [SerializeField]
    private Image fearProgressBar;
    private float fps;
    private bool widgetOn;
    // Start is called before the first frame update
    void Start()
    {
        playerMoving = false;
        sprintOn = false;
        canPlayerMove = true;
        canPlayerRotate = true;
        cam = 0;
        StartCoroutine(LightBreak());
    }

    // Update is called once per frame
    void Update()
    {
        fps = 1.0f / Time.deltaTime;
        if (isLightOn == false){
            // Fear rises by 1 over 200 seconds of darkness and is never lowered here.
            fear += Time.deltaTime / 200;
        }
        fearProgressBar.fillAmount = fear;

        if(Input.GetKeyUp(KeyCode.F3)) {
            widgetOn = !widgetOn;
        }
        if (widgetOn == true){
            widgetText.text = "FPS " + fps.ToString();
        }
        else{
            widgetText.text = "";
        }
        // switches needs at least five entries.
        isLightOn = switches[0] && switches[1] && switches[2] && switches[3] && switches[4];
    }

    IEnumerator LightBreak(){
        // Integer Random.Range excludes its maximum, so the +1 makes the wait run from
        // lightBreakMin to lightBreakMax seconds inclusive.
        yield return new WaitForSeconds(Random.Range(lightBreakMin, lightBreakMax + 1));
        switches[Random.Range(0, 5)] = false;
        // The coroutine restarts itself, so breaks repeat forever; the chosen switch may already
        // be off.
        StartCoroutine(LightBreak());
    }
}

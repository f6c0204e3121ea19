/*
 * Shows one light switch, numbered from 1 into GlobalVariables.switches. It drops and turns red
 * when its global flag goes false, and can be clicked back on within seven units. Clicks only turn
 * it on.
 */
using UnityEngine;

public class Switch : MonoBehaviour
{
    public int number;

    public Material greenMaterial;

    public Material redMaterial;

    public Transform switchTr;

    public Transform player;

    public GlobalVariables globalVariables;


    private bool isOn = true;

    private float lastPosY = 1f;

    private float percents = 100f;
    private MeshRenderer meshRenderer;

    private const float MAX_DISTANCE = 7f;

    // Start is called before the first frame update
    void Start()
    {
        meshRenderer = switchTr.gameObject.GetComponent<MeshRenderer>();
    }

    private void FixedUpdate() {
        // This reacts only to the global flag turning off; turning on comes solely from the click
        // below.
        if (globalVariables.switches[number - 1] == false && isOn == true){
            percents = 0;
            isOn = false;
            meshRenderer.material = redMaterial;
        }
    }

    // Update is called once per frame
    void Update()
    {

        if (percents < 100){
            percents += Time.deltaTime * 200;
        }
        if (percents > 100){
            percents = 100;
        }

        if (isOn == false){
            // When off, local y slides from 1 down to -1 over half a second; when on, it runs from
            // -1 up to 1.
            switchTr.localPosition = new Vector3(0, lastPosY - (percents * 0.02f), -0.75f);
        }
        if (isOn == true){
            switchTr.localPosition = new Vector3(0, lastPosY - 2f + (percents * 0.02f), -0.75f);
        }
    }

    private void OnMouseDown() {
        if (isOn == false && (Mathf.Pow(switchTr.position.x - player.position.x, 2) + Mathf.Pow(switchTr.position.z - player.position.z, 2)) < Mathf.Pow(MAX_DISTANCE, 2)){
            // The flag is held for 0.1 seconds so that Object does not also grab or throw on this
            // click.
            globalVariables.isMouseOnShelf = true;
            isOn = true;
            globalVariables.switches[number - 1] = true;
            percents = 0;
            meshRenderer.material = greenMaterial;
            Invoke("MouseTrue", 0.1f);
        }
    }

     private void MouseTrue(){
        globalVariables.isMouseOnShelf = false;
    }
}

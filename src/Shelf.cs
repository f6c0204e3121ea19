/*
 * Slides a drawer two units along negative z when clicked within seven units, and back again on
 * the next click. percentsFly rises at 200 per second and stops just above 112, so the idle value
 * of 112 keeps the drawer still.
 */
using UnityEngine;

public class Shelf : MonoBehaviour
{
    public GlobalVariables globalVariables;

    public Transform player;

    private const float MAX_DISTANCE = 7f;

    private Transform tr;

    private bool isOpen;

    private bool isOpening;

    private float lastPosZ;

    private float percentsFly = 112f;

    // Start is called before the first frame update
    void Start()
    {
        tr = GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update()
    {
        
        if (percentsFly <= 112 && isOpen == true){
            percentsFly += Time.deltaTime * 200f;
        }
        if (percentsFly <= 112 && isOpen == false){
            percentsFly += Time.deltaTime * 200f;
        }
        if (isOpen == true && isOpening == true && percentsFly < 100f){
            // The offset grows by 0.02 per percent: at 50 the drawer is one unit out, and at 100
            // it snaps to exactly two.
            tr.position = new Vector3(tr.position.x, tr.position.y, lastPosZ - (percentsFly * 0.02f));
        }
        else if (isOpen == true && isOpening == true && percentsFly >= 100f){
           tr.position = new Vector3(tr.position.x, tr.position.y, lastPosZ - 2f);
           isOpening = false;
        }
        if (isOpen == false && isOpening == true && percentsFly < 100f){
            // Closing runs the same ramp in reverse toward lastPosZ, which is recorded only when
            // opening.
            tr.position = new Vector3(tr.position.x, tr.position.y, lastPosZ - 2 + (percentsFly * 0.02f));
        }
        else if (isOpen == false && isOpening == true && percentsFly >= 100f){
           tr.position = new Vector3(tr.position.x, tr.position.y, lastPosZ);
           isOpening = false;
        }
    }

    private void OnMouseDown() {
        // Clicks are ignored mid-animation; the squared horizontal distance is compared against
        // seven squared.
        if (isOpen == false && isOpening == false && (Mathf.Pow(tr.position.x - player.position.x, 2) + Mathf.Pow(tr.position.z - player.position.z, 2)) < Mathf.Pow(MAX_DISTANCE, 2)){
            globalVariables.isMouseOnShelf = true;
            isOpen = true;
            isOpening = true;
            percentsFly = 0;
            lastPosZ = tr.position.z;
            // isMouseOnShelf stays true for 0.1 seconds so that Object ignores the same click.
            Invoke("MouseTrue", 0.1f);
        }
        else if (isOpen == true && isOpening == false && (Mathf.Pow(tr.position.x - player.position.x, 2) + Mathf.Pow(tr.position.z - player.position.z, 2)) < Mathf.Pow(MAX_DISTANCE, 2)){
            globalVariables.isMouseOnShelf = true;
            isOpen = false;
            isOpening = true;
            percentsFly = 0;
            Invoke("MouseTrue", 0.1f);
        }
    }

    private void MouseTrue(){
        globalVariables.isMouseOnShelf = false;
    }
    
}

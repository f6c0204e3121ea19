/*
 * Pitches the camera, bobs it while walking, and places whatever transform item holds at the hand
 * point. Pitch follows the mouse within -90 to 100 degrees. The bob traces sine curves driven by
 * time, which FixedUpdate advances only while the player moves, at a rate set by sprint or slow
 * walk.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class PlayerCamera : MonoBehaviour
{
    public GlobalVariables globalVariables;

    public Transform item;

    public Transform itemPlace;

    public Transform player;

    Vector3 moveDirection = Vector3.zero;
    
    private Rigidbody rb;
    
    private Transform tr;

    private Player playerScript;

    private float sensitivityY;

    private Vector2 MinMaxY = new Vector2(-90f, 100f);

    private float rotY;

    private Quaternion originalRot;
    private float time;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        tr = GetComponent<Transform>();
        playerScript = player.GetComponentInParent<Player>();
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        if (rb){
            rb.freezeRotation = true;
        }
        originalRot = tr.localRotation;
        // With time at zero, the camera starts at the bob's rest point, at height 0.61.
        tr.localPosition = new Vector3(Mathf.Sin(time) / 45, Mathf.Sin(time * 2) / 45 + 0.61f, 0);
    }

    // Update is called once per frame
    void Update()
    {   
        sensitivityY = globalVariables.sensitivity;

        if (globalVariables.canPlayerRotate == true){
            rotY += Input.GetAxis("Mouse Y") * sensitivityY;
            rotY %= 360;
            rotY = Mathf.Clamp(rotY, MinMaxY.x, MinMaxY.y);
            Quaternion yQuaternion = Quaternion.AngleAxis (rotY, Vector3.left);
            tr.localRotation = originalRot * yQuaternion;
        }
        if (globalVariables.canPlayerMove == true){
            if (globalVariables.sprintOn == true && globalVariables.playerMoving == true){
                // x uses sin(t) and y uses sin(2t), tracing a figure-eight; sprinting enlarges it.
                tr.localPosition = new Vector3(Mathf.Sin(time) / 25, Mathf.Sin(time * 2) / 20 + 0.61f, 0);
            }
            else{
                tr.localPosition = new Vector3(Mathf.Sin(time) / 45, Mathf.Sin(time * 2) / 45 + 0.61f, 0);
            }
        }
        // The item is held at a fixed world height of 4.3. Its yaw is rebuilt from the player's
        // rotX plus 45, while its x and z angles are kept.
        item.position = new Vector3(itemPlace.position.x, 4.3f, itemPlace.position.z);
        var x = item.eulerAngles.x;
        var z = item.eulerAngles.z;
        item.rotation = Quaternion.identity;
        item.Rotate(x, playerScript.rotX + 45, z);
    }

    private void FixedUpdate() {
        if (globalVariables.playerMoving == true){
            if (globalVariables.sprintOn == true){
                // Time advances per physics step by 0.25 when sprinting, 0.03 when walking slowly
                // and 0.1 when walking. When the player is still, time freezes and the bob holds
                // its place.
                time += 0.25f;
            }
            else if (globalVariables.slowWalkingOn == true){
                time += 0.03f;
            }
            else{
                time += 0.1f;
            }
        }
    }
}

/*
 * Lets the player pick up, drop and throw a physics item. A click within range makes the item fly
 * into the hand point over about a quarter second, after which PlayerCamera carries it. E drops
 * the item; a left click plays a short wind-up that moves the hand point sideways, then launches
 * the item forward. The handItem and isMouseOnShelf flags in GlobalVariables allow only one item
 * in hand and stop shelf or switch clicks from also grabbing or throwing.
 */
using UnityEngine;

public class Object : MonoBehaviour
{
    public GlobalVariables globalVariables;

    public Transform itemPlace;

    public PlayerCamera playerCamera;

    public Material handMaterial;

    public Material usualMaterial;

    public TypeOfObject typeOfObject;

    private Transform tr;

    private Rigidbody rb;

    private Collider collider;

    private MeshRenderer meshRenderer;

    private const float MAX_DISTANCE = 6f;

    private bool inHand;

    private bool isFlying;

    private bool isPreparingToThrow;

    public enum TypeOfObject{
        RUBISH,
        SMOKEGRENADE
    }

    /// <summary>
    /// A shared progress counter from 0 to 100, used by both the pickup flight and the throw
    /// wind-up.
    /// </summary>
    private float percentsFlying;

    private float lastPosX;
    private float lastPosY;
    private float lastPosZ;
    private float lastItemPlaceX;
    // Start is called before the first frame update
    void Start()
    {
        collider = GetComponent<Collider>();
        tr = GetComponent<Transform>();
        rb = GetComponent<Rigidbody>();
        meshRenderer = GetComponent<MeshRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isPreparingToThrow == true){
            // At this wind-up rate, 100 is passed after about 0.125 seconds; the flight below
            // takes about 0.25 seconds.
            percentsFlying += Time.deltaTime * 800f;
        }

        if (isFlying == true){
            percentsFlying += Time.deltaTime * 400f;
        }
        
        if (percentsFlying > 100f && isFlying == true){
            percentsFlying = 0;
            tr.position = new Vector3(itemPlace.position.x, itemPlace.position.y, itemPlace.position.z);
            playerCamera.item = tr;
            inHand = true;
            isFlying = false;
            meshRenderer.material = handMaterial;
            
        }
        else if (isFlying == true){
            // Linear lerp from where the pickup started to the moving hand point, with percentsFlying
            // as 0 to 100 percent.
            tr.position = new Vector3(((itemPlace.position.x - lastPosX) / 100f) * percentsFlying + lastPosX, ((itemPlace.position.y - lastPosY) / 100f) * percentsFlying + lastPosY, ((itemPlace.position.z - lastPosZ) / 100f) * percentsFlying + lastPosZ);
        }

        if (inHand == true){
            if (Input.GetKeyDown(KeyCode.E)){
                inHand = false;
                meshRenderer.material = usualMaterial;
                globalVariables.handItem = false;
                rb.freezeRotation = false;
                collider.isTrigger = false;
                // With nothing held, PlayerCamera's item points at the GlobalVariables transform,
                // so the camera script still has a transform to position.
                playerCamera.item = globalVariables.transform;
            }
            else if (Input.GetMouseButtonDown(0) && globalVariables.isMouseOnShelf != true){
                lastItemPlaceX = playerCamera.itemPlace.localPosition.x;
                percentsFlying = 0f;
                inHand = false;
                rb.freezeRotation = false;
                collider.isTrigger = false;
                isPreparingToThrow = true;
            }
        }

        if (isPreparingToThrow == true && percentsFlying > 100f){
            percentsFlying = 0;
            meshRenderer.material = usualMaterial;
            globalVariables.handItem = false;
            // Launch speed is 20 along the player's forward direction; the hand point's x is then
            // put back.
            rb.velocity = playerCamera.player.forward * 20f;
            playerCamera.item = globalVariables.transform;
            isPreparingToThrow = false;
            inHand = false;
            isFlying = false;
            isPreparingToThrow = false;
            playerCamera.itemPlace.localPosition = new Vector3(lastItemPlaceX, playerCamera.itemPlace.localPosition.y, playerCamera.itemPlace.localPosition.z);
        }
        else if(isPreparingToThrow == true){
            // Slides the hand point's local x linearly toward zero. Example: a starting x of 0.5
            // at 50 percent gives 0.25.
            playerCamera.itemPlace.localPosition = new Vector3(lastItemPlaceX - ((lastItemPlaceX / 100) * percentsFlying), playerCamera.itemPlace.localPosition.y, playerCamera.itemPlace.localPosition.z);
        }
    }

    private void OnMouseDown() {
        // Checks horizontal distance against the squared range of 6 units, which avoids a square
        // root.
        if (globalVariables.handItem == false && (Mathf.Pow(tr.position.x - itemPlace.position.x, 2) + Mathf.Pow(tr.position.z - itemPlace.position.z, 2)) < Mathf.Pow(MAX_DISTANCE, 2) && globalVariables.isMouseOnShelf != true){
            globalVariables.handItem = true;
            isFlying = true;
            rb.freezeRotation = true;
            collider.isTrigger = true;
            // This is the start point of the flight, used as the origin of the lerp in Update.
            lastPosX = tr.position.x;
            lastPosY = tr.position.y;
            lastPosZ = tr.position.z;
        }
    }
}

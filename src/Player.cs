/*
 * Controls first-person yaw and walking through a CharacterController, and fades the flashlight
 * and post-processing when the lights change. Each change in GlobalVariables.isLightOn restarts a
 * 0 to 100 ramp in percents. Update uses that ramp for the flashlight and FixedUpdate uses it for
 * ambient occlusion; fear above one half drives chromatic aberration. Cupboard writes rotX
 * directly, and the canPlayerMove and canPlayerRotate flags let it take over position and yaw.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class Player : MonoBehaviour
{
    public PostProcessVolume postProcessVolume;
    public GlobalVariables globalVariables;
    public Light flashLight;

    public float rotX;

    public float speed;

    public float sprintSpeed;

    public float maxFocusDistance;

    public float stepFocusDistance;

    Vector3 moveDirection = Vector3.zero;

    private float sensitivityX;

    private Rigidbody rb;

    private Transform tr;

    private CharacterController playerCharacterController;
 
    private Quaternion originalRot;

    private float percents = 100f;

    private bool isLightOn = true;

    private AmbientOcclusion ambientOcclusion;
    private ChromaticAberration chromaticAberration;

    void Start()
    {
        playerCharacterController = GetComponent<CharacterController>();
        rb = GetComponent<Rigidbody>();
        tr = GetComponent<Transform>();

        // The profile must contain both effects, because later lines use them without checking.
        postProcessVolume.profile.TryGetSettings(out ambientOcclusion);
        postProcessVolume.profile.TryGetSettings(out chromaticAberration);
        
        flashLight.intensity = 0.3f;

        playerCharacterController.tag = "Player";
        if (rb){
            rb.freezeRotation = true;
        }
        originalRot = tr.localRotation;
        ambientOcclusion.active = true;
        chromaticAberration.active = true;
        chromaticAberration.intensity.value = 0f;
    }

    void Update()
    {
        if (globalVariables.fear > 0.5){
            // Maps fear from 0.5 to 1 onto 0 to 1; for example, fear 0.75 gives 0.5. Below 0.5 the
            // value is left as it was.
            chromaticAberration.intensity.value = (globalVariables.fear - 0.5f) * 2;
        }
        
        if (isLightOn == true && globalVariables.isLightOn == false){
            percents = 0;
            isLightOn = false;
        }
        if (isLightOn == false && globalVariables.isLightOn == true){
            percents = 0;
            isLightOn = true;
        }
        if (percents < 100){
            // The ramp reaches 100 in half a second and is clamped there.
            percents += Time.deltaTime * 200;
        }
        if (percents > 100){
            percents = 100;
        }

        if (globalVariables.isLightOn == true){
            // With the lights on, the flashlight dims from 0.5 to 0.2; with the lights off, it
            // brightens from 0.1 to 0.4.
            flashLight.intensity = 0.5f - (0.003f * percents);
        }
        else{
            flashLight.intensity = 0.1f + (0.003f * percents);
        }

        sensitivityX = globalVariables.sensitivity;

        if (globalVariables.canPlayerRotate == true){
            rotX += Input.GetAxis("Mouse X") * sensitivityX;
        }
        
        // C# remainder keeps the sign, so rotX stays between -360 and 360.
        rotX %= 360;

        Quaternion xQuaternion = Quaternion.AngleAxis (rotX, Vector3.up);

        tr.localRotation = originalRot * xQuaternion;

        if (globalVariables.canPlayerMove == true){

            float horizontal = Input.GetAxisRaw("Horizontal");
            float vertical = Input.GetAxisRaw("Vertical");

            moveDirection = new Vector3 (horizontal, 0, vertical);

            moveDirection = transform.TransformDirection(moveDirection);

            // Shift wins over Ctrl. Sprinting needs forward input, and slow walking moves at a
            // third of speed.
            if (Input.GetKey(KeyCode.LeftShift) == true){
                moveDirection *= speed / 3;
                globalVariables.sprintOn = false;
                globalVariables.slowWalkingOn = true;
            }
            else if (Input.GetKey(KeyCode.LeftControl) == true && vertical > 0){
                moveDirection *= sprintSpeed;
                globalVariables.sprintOn = true;
                globalVariables.slowWalkingOn = false;
            }
            else{
                moveDirection *= speed;
                globalVariables.sprintOn = false;
                globalVariables.slowWalkingOn = false;
            }

            playerCharacterController.Move(moveDirection * Time.deltaTime);

            if (horizontal != 0 || vertical != 0){
                globalVariables.playerMoving = true;
            }
            else{
                globalVariables.playerMoving = false;
            } 
        }

        // The height is pinned every frame, whether or not the player moves.
        tr.localPosition = new Vector3(tr.localPosition.x, 2.72f, tr.localPosition.z);
    }

    private void FixedUpdate() {
        if (isLightOn == true){
            // The values scale with screen height. At 1400 pixels, lights on fades from 1.45 to
            // 0.45 and lights off rises from 0.45 to 1.45.
            ambientOcclusion.intensity.value = 0.45f + (Screen.height / 1400f) - ((Screen.height / 1400f) / 100f) * percents;
        }
        else{
            ambientOcclusion.intensity.value = 0.45f + ((Screen.height / 1400f) / 100f) * percents;
        }
    }
    private void OnTriggerStay(Collider other) {
        // The trigger must be a child of the cupboard's object, because the Cupboard component is
        // read from its parent.
        if (other.gameObject.name == "CupboardTrigger"){
            other.transform.parent.GetComponent<Cupboard>().checkingForClick = true;
        }
    }
}

/*
 * Animates hiding in a cupboard and leaving it as a click-triggered sequence of coroutine steps.
 * Releasing the left button on the cupboard toggles playerInCupboard and starts the matching
 * coroutine. Each coroutine locks player movement and rotation through GlobalVariables, swings the
 * two doors around fixed hinge points, slides the player in or out, and unlocks at the end.
 * isEnded is false while a sequence runs, so clicks made during one are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cupboard : MonoBehaviour
{
    public GlobalVariables globalVariables;
    public bool playerInCupboard;
    public bool checkingForClick;
    public bool isEnded;

    public Transform door1;
    public Transform door2;
    public Transform cupboard;
    public Transform player;

    private Vector3 pointDoor1;
    private Vector3 pointDoor2;

    private void Start() {
        isEnded = true;
        // Hinge pivots sit 0.55 units outward from each door in local space, taken to world
        // space; they are computed once, so the doors must not be moved before Start.
        pointDoor1 = door1.parent.TransformPoint(new Vector3(door1.localPosition.x + 0.55f, door1.localPosition.y, door1.localPosition.z));
        pointDoor2 = door2.parent.TransformPoint(new Vector3(door2.localPosition.x - 0.55f, door2.localPosition.y, door2.localPosition.z));
    }

       private void Update() {
        // This is cleared every frame; Player's trigger callback sets it while the player stands
        // in the cupboard trigger.
        checkingForClick = false;
       }

    private void OnMouseUpAsButton() {
        // isEnded keeps a second coroutine from starting while one is still moving the doors and
        // the player.
        if (Input.GetMouseButtonUp(0) && isEnded){
            playerInCupboard = !playerInCupboard;
            if (playerInCupboard == true){
                StartCoroutine(DoorsOpen());
            }
            else{
                StartCoroutine(DoorsClose());
            }
            
        }
    }

    IEnumerator DoorsOpen(){
        var angle = 80f;
        float playerPositionX = player.position.x;
        float playerPositionZ = player.position.z;
        globalVariables.canPlayerMove = false;
        globalVariables.canPlayerRotate = false;
        isEnded = false;
        var maxI = 5f;
        // Five steps of 16 degrees open the doors while the player slides on x to the cupboard
        // centre. Each step waits at least one frame.
        for (var i = 0; i < maxI; i++){
            door1.RotateAround(pointDoor1, Vector3.down, angle / maxI);
            door2.RotateAround(pointDoor2, Vector3.down, -angle / maxI);
            player.position = new Vector3(((cupboard.position.x - playerPositionX) / maxI) * (i + 1) + playerPositionX, player.position.y, player.position.z);
            yield return new WaitForSeconds(.01f);
        }
        playerPositionX = player.position.x;
        playerPositionZ = player.position.z;
        maxI = 7f;
        for (var i = 0; i < maxI; i++){
            // Moves on z toward one unit short of the cupboard centre, while the view turns 180
            // degrees in total.
            player.position = new Vector3(player.position.x, player.position.y, (((cupboard.position.z - 1) - playerPositionZ) / maxI) * (i + 1) + playerPositionZ);
            // Seven steps of about 25.7 degrees take 180 off the yaw in total, turning the player
            // around.
            player.GetComponent<Player>().rotX += -180 / maxI;
            yield return new WaitForSeconds(.01f);
        }
        maxI = 7f;
        for (var i = 0; i < maxI; i++){
            // Door2 swings fully back, but door1 returns only 50 of its 80 degrees and stays 30
            // degrees ajar; DoorsClose relies on this offset.
            door1.RotateAround(pointDoor1, Vector3.down, -(angle - 30) / maxI);
            door2.RotateAround(pointDoor2, Vector3.down, angle / maxI);
            yield return new WaitForSeconds(.01f);
        }
        globalVariables.canPlayerMove = true;
        globalVariables.canPlayerRotate = true;
        isEnded = true;
    }

    IEnumerator DoorsClose(){
        var angle = 80f;
        float playerPositionX = player.position.x;
        Vector3 playerPosition = player.position;
        float playerRotX = player.GetComponent<Player>().rotX;
        globalVariables.canPlayerMove = false;
        globalVariables.canPlayerRotate = false;
        isEnded = false;
        var maxI = 3f;
        for (var i = 0; i < maxI; i++){
            door1.RotateAround(pointDoor1, Vector3.down, (angle - 30) / maxI);
            door2.RotateAround(pointDoor2, Vector3.down, -angle / maxI);
            // Eases the yaw from its saved value to exactly -180 in three steps. Example: a saved
            // -150 gives -160, -170, -180.
            player.GetComponent<Player>().rotX = (-(playerRotX + 180) / maxI) * (i + 1) + playerRotX;
            player.position = new Vector3(((cupboard.position.x - playerPositionX) / maxI) * (i + 1) + playerPositionX, player.position.y, player.position.z);
            yield return new WaitForSeconds(.01f);
        }
        maxI = 7f;
        for (var i = 0; i < maxI; i++){
            // The player steps back three units along negative z in seven steps.
            player.position = new Vector3(player.position.x, player.position.y, player.position.z - (3 / maxI));
            yield return new WaitForSeconds(.01f);
        }
        // Both doors shut in a single rotation, undoing the 80 degrees each is open at this point.
        door1.RotateAround(pointDoor1, Vector3.down, -angle);
        door2.RotateAround(pointDoor2, Vector3.down, angle);
        globalVariables.canPlayerMove = true;
        globalVariables.canPlayerRotate = true;
        isEnded = true;
    }
}

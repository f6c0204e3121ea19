/*
 * Drives a NavMesh agent that wanders between randomly chosen points and chases the player.
 * FixedUpdate casts two lines toward the eye points and stores the result in canMonsterSeePlayer.
 * Update reads that flag: while it is false, the agent steers at the player and latches
 * isPlayerFindByMonster, which keeps the agent fast until it next reaches its target. One helper
 * GameObject holds the current target position.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

public class Animatronic : MonoBehaviour
{
    private int speed = 3;
    public Transform[] destinations;
    public Transform player;
    public Transform rightEye;
    public Transform leftEye;
    private bool canMonsterSeePlayer = true;
    private NavMeshAgent agent;
    private Transform myTransform;
    private Transform myDestination;
    public GameObject legL;
    public GameObject legR;

    private int destinationNumber;
    private float timeSpeed = 0;

    private bool isPlayerFindByMonster = false;
    // Start is called before the first frame update
    void Start()
    {
        // destinations must hold at least one point, because an index from 0 to Length minus one
        // is read here.
        destinationNumber = Random.Range(0, destinations.Length);
        myTransform = GetComponent<Transform>();
        agent = GetComponent<NavMeshAgent>();
        // The helper object is created once here and reused; every later target change only moves
        // it.
        myDestination = new GameObject("MonsterDestination").transform;
        myDestination.position = destinations[destinationNumber].position;
        agent.destination = myDestination.position;
        
    }

    // Update is called once per frame
    void Update()
    {   
        if (canMonsterSeePlayer == false){
            // While neither line hits, the target follows the player every frame, so the agent
            // keeps re-pathing.
            myDestination.position = new Vector3(player.position.x, player.position.y, player.position.z);
            agent.destination = myDestination.position;
        }

        if (isPlayerFindByMonster == false){
            // Once set, the flag stays true until the arrival branch below clears it, even if the
            // lines hit again.
            isPlayerFindByMonster = !canMonsterSeePlayer;
        }
        
        // The arrival test uses x and z only, inside an open box of two units each way, and
        // ignores height. Example: with the target at (10, 0, 5), a monster at (11.5, 3, 4) counts
        // as arrived.
        if (myTransform.position.x > myDestination.position.x - 2f && myTransform.position.x < myDestination.position.x + 2f && myTransform.position.z > myDestination.position.z - 2f && myTransform.position.z < myDestination.position.z + 2f){
            
            if (isPlayerFindByMonster == true){
                //move to random points
                destinationNumber = Random.Range(0, destinations.Length);
                myDestination.position = new Vector3(destinations[destinationNumber].position.x, destinations[destinationNumber].position.y, destinations[destinationNumber].position.z);
                isPlayerFindByMonster = false;
                agent.destination = myDestination.position;
            }
            else{
                destinationNumber = Random.Range(0, destinations.Length);
                if (destinationNumber == destinations.Length){
                    destinationNumber = 0;
                }
                myDestination.position = new Vector3(destinations[destinationNumber].position.x, destinations[destinationNumber].position.y, destinations[destinationNumber].position.z);
                agent.destination = myDestination.position;
            }
            
        }
        // Pursuit mode uses fixed fast values; otherwise the speed field and a slower turn rate
        // apply.
        if (isPlayerFindByMonster == true){
            agent.speed = 15;
            agent.angularSpeed = 300;
        }
        else{
            agent.speed = speed;
            agent.angularSpeed = 180;
        }
    }

        private void FixedUpdate() {     
        // Both lines start two units above the body and end two units above each eye; a hit on
        // either line counts as seeing.
        if (Physics.Linecast(new Vector3(myTransform.position.x, myTransform.position.y + 2f, myTransform.position.z), new Vector3(rightEye.position.x, rightEye.position.y + 2f, rightEye.position.z), 9) || Physics.Linecast(new Vector3(myTransform.position.x, myTransform.position.y + 2f, myTransform.position.z), new Vector3(leftEye.position.x, leftEye.position.y + 2f, leftEye.position.z), 9)){
            canMonsterSeePlayer = true;
        }
        else{
            canMonsterSeePlayer = false;
        }

        timeSpeed += 0.1f;
    }

}

/*
 * Moves an object through a list of waypoints, one leg per timeInterval, while turning it about
 * rotationAxis. Start records the starting pose and begins the first leg. Update sets the rotation
 * from elapsed time each frame, starts the next leg once an interval has passed, and moves the
 * object by the current leg's velocity. ToNextPoint picks each target and sets the velocity that
 * reaches it in one interval.
 */
using UnityEngine;

public class AutoMovingObject : MonoBehaviour {

    public Space movementSpace;

    public float rotationSpeed = 0;
    public float rotationMaxAngle = 360;
    public bool pingpongRotation = false;
    public Vector3[] moveTopoints;
    public float timeInterval = 1;
    public Vector3 rotationAxis;
    public bool cycling;

    private bool moving;

    private Vector3 initPos;
    private Vector3 currentVel;

    private Quaternion initialRot;

    private float initTime;                     // Used for rotation

    private int currentVelInd = -1;
    private float lastMoveToNextTime = 0;
    private float rotationAngle = 0;

    // Use this for initialization
    void Start ()
    {
        initPos = transform.position;
        initialRot = transform.localRotation;
        initTime = Time.time;

        // Backdating by one interval lets ToNextPoint's += timeInterval land on the current time,
        // so the first leg starts at once.
        lastMoveToNextTime = Time.time - timeInterval;
        ToNextPoint();
    }
	
	// Update is called once per frame
	void Update ()
    {
        // rotate
        rotationAngle = rotationSpeed * (Time.time - initTime);
        if (pingpongRotation)
        {
            // Pingpong folds the angle back and forth between 0 and the maximum. For example, with
            // max 90 and angle 135: 135 % 180 = 135, which is above 90, so the angle becomes 180 -
            // 135 = 45.
            float oneRound = rotationAngle % (2 * rotationMaxAngle);
            if (oneRound > rotationMaxAngle)
            {
                rotationAngle = 2 * rotationMaxAngle - oneRound;
            }
            else
            {
                rotationAngle = oneRound;
            }
        }
        else
        {
            rotationAngle %= rotationMaxAngle;
        }

        // The angle is rebuilt from the start time each frame rather than added to, and it is
        // applied on top of the starting rotation.
        transform.localRotation = Quaternion.AngleAxis(rotationAngle, rotationAxis) * initialRot;

        // move
        if (moveTopoints.Length <= 0)
            return;

        // Once a non-cycling path has ended, moving is false and this branch never runs again.
        if(moving && Time.time - lastMoveToNextTime >= timeInterval)
        {
            ToNextPoint();
        }

        if (moving)
            transform.Translate(currentVel * Time.deltaTime, Space.World);
    }

    void ToNextPoint()
    {
        if (moveTopoints.Length <= 0)
        {
            moving = false;
            return;
        }

        // Stepping by a fixed interval instead of reading Time.time keeps leg switches on their
        // schedule.
        lastMoveToNextTime += timeInterval;
        currentVelInd++;

        moving = true;

        if (currentVelInd >= moveTopoints.Length)
        {
            if(cycling)
            {
                currentVelInd = 0;
                transform.position = initPos;
            }
            else
            {
                currentVel = Vector3.zero;
                moving = false;
                return;
            }
            
        }

        if (movementSpace == Space.Self)
        {
            // The remaining offset divided by the interval gives a speed that arrives in one
            // interval. It is measured from the current position, so overshoot from the last frame
            // is not carried forward. In Self space the target is initPos plus the point turned by
            // the current rotation.
            currentVel = (transform.TransformDirection(moveTopoints[currentVelInd]) + initPos - transform.position) / timeInterval;
        }
        else
            currentVel = (moveTopoints[currentVelInd] - transform.position) / timeInterval;
    }
}

using System.Security;
using UnityEngine;

public class CharacterController : MonoBehaviour
{
    public string characterName;
    public Transform graphics;
    public GameEvent inIdlePosition;
    public GameEvent inExitPosition;

    public float speedX = 10f;
    public float speedY = 10f;
    public float heigh = 1f;

    private Vector3 targetPosition;
    private bool goingToIdle = false;
    private bool goingToExit = false;

    // Start is called before the first frame update
    void Start()
    {
        targetPosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        Move();
    }

    public void SetPosition(Vector3 pos)
    {
        // Resetting the target as well keeps Move idle until the next GoTo call.
        targetPosition = pos;
        transform.position = pos;
    }

    public void GoToIdlePosition(Vector3 pos)
    {
        targetPosition = pos;
        goingToExit = false;
        goingToIdle = true;
    }

    public void GoToExitPosition(Vector3 pos)
    {
        targetPosition = pos;
        goingToExit = true;
        goingToIdle = false;
    }

    public void Move()
    {
        // Movement runs only while farther than 0.5 units along x from the target, so a character stops
        // anywhere within that range rather than exactly on it.
        if (Mathf.Abs(transform.position.x - targetPosition.x) > 0.5f)
        {
            // x position
            float xPos = transform.position.x + (speedX * Time.deltaTime);
            // y position: sine
            float yPhase = Time.timeSinceLevelLoad * speedY;
            // Vertical position ignores the target: it bobs between -heigh and +heigh along a sine
            // of level time, e.g. heigh 1 gives -1 to 1.
            float yPos = Mathf.Sin(yPhase) * heigh;

            // x advances speedX units per second, e.g. 10, in the direction of its sign; z snaps
            // to the target.
            transform.position = new Vector3(xPos, yPos, targetPosition.z);
            
            if( Mathf.Abs(transform.position.x - targetPosition.x) <= 0.5f )
            {
                // Each flag is cleared once its event is raised, so one GoTo call yields at most
                // one arrival event.
                if (goingToIdle)
                {
                    inIdlePosition.Raise();
                    goingToIdle = false;
                } 
                else if (goingToExit)
                {
                    inExitPosition.Raise();
                    goingToExit = false;
                }
            }
        }
    }
}

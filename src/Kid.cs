/*
 * Moves a kid character from its spot to the next slot listed by GameManager, playing skeleton
 * animations on Children[1] along the way. Move picks the destination, swaps which child renders
 * and starts tweenTo. tweenTo runs the flight, then starts ShowBabySave, the landing animation and
 * ActiveNormalState. After landing it flags the level complete when GameManager's result equals
 * targetPanda.
 */
using UnityEngine;
using System.Collections;

public class Kid : MonoBehaviour
{
    public SkeletonAnimation[] Children;
    public Transform _transform;
    
    
    public GameObject kitList;
    public GameObject babysaved;
    
    private Vector3 destination;
    // Use this for initialization
    void Awake()
    {
        kitList = GameObject.Find("KitList");
        babysaved = GameObject.Find("BabySaved");
        
        
        _transform = gameObject.transform;
    }

    void SetPosition()
    {
        
        _transform.position = _transform.position;
    }
    

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator ActiveNormalState()
    {
        yield return new WaitForSeconds(0.8f);
        
        
        
        Children[1].AnimationName = "ngoi";
        Children[1].loop = true;
        Children[1].Reset();

    }

    public void Move() {
        // ind is a shared cursor into kitPos, so each Move call claims the next slot in order.
        destination = GameManager.currentInstance.kitPos[GameManager.currentInstance.ind];
        GameManager.currentInstance.ind++;

        _transform.position = _transform.position + new Vector3(0, -0.3f, 0);
        float distance = Vector3.Distance(_transform.position, destination);
        // Flight speed is 4 units per second: a destination 6 units away gives 1.5 s, not counting
        // the 0.9 s takeoff delay passed below.
        float duration = distance / 4f;
        


        
        Children[0].GetComponent<MeshRenderer>().enabled = false;
        Children[1].GetComponent<MeshRenderer>().enabled = true;
        StartCoroutine(tweenTo(destination, duration, 0.9f));

        
    }

    public void SetParent()
    {
        
        _transform.parent = kitList.transform;
    }

    public IEnumerator tweenTo(Vector3 destination, float duration, float delayTime = 0, Vector3 manipulate = default(Vector3))
    {
        Children[1].AnimationName = "bung du";
        Children[1].loop = false;
        Children[1].Reset();
        
        yield return new WaitForSeconds(delayTime);
        



        Children[1].AnimationName = "bay tren khong";
        Children[1].loop = true;
        Children[1].Reset();
        
        float timeThrough = 0f;

        Vector3 initialPosition = transform.position;
        // The loop stops when within 0.05 of the destination or when duration has elapsed, and the
        // snap after it covers any remaining gap. z is held at -3 during flight.
        while (Vector3.Distance(transform.position, destination) >= 0.05 && timeThrough < duration)
        {
            timeThrough += Time.deltaTime;
            Vector3 target = Vector3.Lerp(initialPosition, destination, timeThrough / duration);

            // PingPong rises from 0 to duration/2 and back, and is used as the Lerp factor
            // (clamped to 1) for the optional offset manipulate. With the default zero vector it
            // adds nothing.
            Vector3 manip = Vector3.Lerp(Vector3.zero, manipulate, Mathf.PingPong(timeThrough, duration / 2));
            Vector3 tmp = target + manip;

            transform.position = new Vector3(tmp.x, tmp.y, -3);

            yield return null;
        }
        StartCoroutine(ShowBabySave());
        transform.position = destination;

        

        Children[1].AnimationName = "tiep dat";
        Children[1].Reset();
        StartCoroutine(ActiveNormalState());
        
        // Completion is checked on each landing, so the first landing that finds result equal to
        // targetPanda sets isCompleted.
        if (GameManager.currentInstance.result == GameManager.currentInstance.targetPanda)
        {
            GameManager.currentInstance.isCompleted = true;
        }
            
        
    }
    public IEnumerator ShowBabySave()
    {
        babysaved.animation.Play("BabysaveAppear");
        
        yield return new WaitForSeconds(1.1f);
        
    }

    
}

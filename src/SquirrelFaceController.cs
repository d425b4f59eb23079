/*
 * Moves this object toward targetPosition each time it is enabled. When it arrives, it plays the
 * Animator's End state and destroys the object five seconds later.
 */
using UnityEngine;
using System.Collections;

public class SquirrelFaceController : MonoBehaviour {

    public Transform targetPosition;

	// Use this for initialization
	void OnEnable () {
        float distance = Vector2.Distance(new Vector2(this.transform.position.x, this.transform.position.y), new Vector2(targetPosition.position.x, targetPosition.position.y));
        // Speed is 70 units per second over the XY distance, so a target 140 units away takes 2 s.
        float duration = distance / 70;

        // Calling Finish() here only creates the coroutine; it starts running once the move ends.
        moveToLocal(targetPosition.position, duration, new Vector3(), Finish());
	}

    IEnumerator Finish()
    {
        Animator animator = GetComponent<Animator>();
        animator.Play("End");
        yield return new WaitForSeconds(5.0f);
        Destroy(gameObject);
    }

    public void moveToLocal(Vector3 destination, float duration, Vector3 manipulate = new Vector3(), System.Collections.IEnumerator nextAction = null)
    {
        // Any running tween is stopped first so that only one moves the object at a time.
        StopAllCoroutines();
        StartCoroutine(tweenToLocal(destination, duration, manipulate, nextAction));
    }

    IEnumerator tweenToLocal(Vector3 destination, float duration, Vector3 manipulate = new Vector3(), System.Collections.IEnumerator nextAction = null)
    {
        float timeThrough = 0f;

        Vector3 initialPosition = transform.localPosition;
        // Lerp clamps its factor at 1, so once duration has passed the position reaches
        // destination and the loop ends.
        while (Vector3.Distance(transform.localPosition, destination) >= 0.1f)
        {
            timeThrough += Time.deltaTime;
            Vector3 target = Vector3.Lerp(initialPosition, destination, timeThrough / duration);
            transform.localPosition = target;

            yield return null;
        }

        transform.localPosition = destination;

        if (nextAction != null)
        {
            StartCoroutine(nextAction);
        }

        
    }
}

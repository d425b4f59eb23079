/*
 * Lets other code switch off this object's Animator and legacy Animation components, or destroy
 * the object after a short delay.
 */
using UnityEngine;

public class DisableAnimator : MonoBehaviour
{
    Animator animator;
    Animation legacyAnimation;
    
    void Awake()
    {
        animator = GetComponent<Animator>();
        legacyAnimation = gameObject.animation;
    }
    
    public void disableAnimator()
    {
        if (animator != null && animator.enabled)
        {
            animator.enabled = false;
        }
        
        if (animation != null)
        {
            legacyAnimation.enabled = false;
        }
    }
    
    public void Suicide()
    {
        // The object is removed 0.1 seconds after this call.
        Destroy(gameObject, 0.1f);
    }
}

/*
 * Destroys an effect object after duration seconds, either through a plain Invoke or, when
 * useCoroutine is set, through a coroutine. The coroutine freezes the animator and stops counting
 * down while the park's animation pause flag is on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FX : MonoBehaviour
{
    public float duration;
    public bool useCoroutine;

    public Animator animator;

    void Start()
    {
        if (!useCoroutine)
            Invoke("Delete",duration);
        else
            StartCoroutine(DeleteRoutine());
    }

    void Delete()
    {
        CancelInvoke("Delete");
        Destroy(gameObject);
    }

    public IEnumerator DeleteRoutine()
    {
        float timer = duration;
        while (timer > 0)
        {
            // Paused frames do not reduce the timer, so time spent paused does not count toward
            // duration.
            if (ParcManager.Instance.parcAnimationPaused)
            {
                if (animator.enabled)
                {
                    animator.enabled = false;
                }
                yield return new WaitForSeconds(Time.deltaTime);
            }
            else
            {
                if (!animator.enabled)
                {
                    animator.enabled = true;
                }
                // For example, with duration 1.5 and frames of 0.02 s, the object is destroyed
                // after about 75 unpaused frames.
                timer -= Time.deltaTime;

                yield return null;
            }
        }
        Delete();
    }
}

/*
 * Drives the finish-screen bird's Animator: the object starts hidden, and Happy or Sad shows it
 * and fires the matching trigger.
 */
using UnityEngine;

namespace Assets.Scripts.Finished
{
    public class PlayerFinish : MonoBehaviour
    {
        private Animator animator;

        // Awake, so the bird is ready and hidden before FinishedController.Start shows it.
        private void Awake()
        {
            animator = GetComponent<Animator>();
            gameObject.SetActive(false);
        }

        private void Update()
        {
        }

        public void Happy()
        {
            gameObject.SetActive(true);
            animator.SetTrigger("Happy");
        }

        public void Sad()
        {
            gameObject.SetActive(true);
            animator.SetTrigger("Sad");
            // Only Sad resets the rotation to identity; Happy keeps the current rotation.
            gameObject.transform.rotation = Quaternion.identity;
        }
    }
}

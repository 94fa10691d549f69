/*
 * Recycles pipes that reach its trigger: each collider whose tag contains "Pipe" goes back to its
 * pool and one new pipe is generated, unless the player is dead.
 */
using UnityEngine;

namespace Assets.Scripts.Highscore
{
    public class PipeLooper : MonoBehaviour
    {

        float offsetX;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.tag.Contains("Pipe"))
            {
                if (Player.IsDeath()) return;
                var pipe = collider.gameObject.GetComponent<Pipe>();
                pipe.ResetAndPreparePipe();
                StartCoroutine(GenericSingletonClass<PipeController>.Instance.GeneratePipesAsync(1));
            }
        }
    }
}

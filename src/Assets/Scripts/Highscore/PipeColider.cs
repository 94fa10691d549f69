/*
 * Forwards 2D collisions from any collider whose tag contains "Shot" to that object's Shot
 * component as a "hit"; Start and Update are empty.
 */
using UnityEngine;

namespace Assets.Scripts.Highscore
{
    public class PipeColider : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.collider.tag.Contains("Shot"))
            {
                Shot shot = collision.collider.gameObject.GetComponent<Shot>();
                shot.Collision("hit");
            }
        }
    }
}

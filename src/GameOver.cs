/*
 * Handles the EndGame broadcast. An object with a Rigidbody2D is frozen; one without has its
 * active state toggled. A PlayerControl on the same object is disabled.
 */
using UnityEngine;

public class GameOver : MonoBehaviour
{

    public void EndGame()
    {
        
            Rigidbody2D r2D = GetComponent<Rigidbody2D>();
            if (r2D == null)
            {
                gameObject.SetActive(!gameObject.activeSelf);
            }
            else
            {
                r2D.constraints = RigidbodyConstraints2D.FreezeAll;
            }
            PlayerControl player = GetComponent<PlayerControl>();
            if (player == null) return;
            player.enabled = false;
        
    }
}

/*
 * Mouse projectile: it moves down 15 units per second unless the game is stopped, and it
 * deactivates itself on touching the defender or the bottom border so its pool can reuse it.
 */
using UnityEngine;

public class MouseShot : MonoBehaviour
{
    public float Damage = 50;

    // Update is called once per frame
    void Update()
    {
        if (GameManager.IsGameStopped)
        {
            return;
        }

        gameObject.transform.position += Vector3.down * 15 * Time.deltaTime;
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.CompareTag("Defender") || collider.CompareTag("BottomBorder"))
        {
            gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        // Cancels any pending Invoke calls so a reused shot starts with none.
        CancelInvoke();
    }
}

/*
 * Once armed, the bomb explodes on its next collision after a quarter second. The blast hurts
 * players, destroys destroyable objects and pushes rigidbodies away within radius 2.
 */
using UnityEngine;

public class BombScript : MonoBehaviour
{
    public bool active = false;
    float timeToExplode = 0.25f;
    public float timer = 0;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (active)
        {
            // Contacts in the first 0.25 s after arming do nothing. Update stops counting once
            // past that, so any later contact explodes.
            if (timer > timeToExplode)
                Explode();
        }
    }
    void Explode()
    {
        Collider2D[] results = Physics2D.OverlapCircleAll(transform.position, 2f);
        foreach (Collider2D item in results)
        {
            if (item.transform == transform)
            { continue; }
            if (item.tag == "player")
            {
                item.GetComponent<PlayerController>().Hurt();
            }
            if (item.tag == "destroyable")
            {
                Destroy(item.gameObject);
            }
            if (item.GetComponent<Rigidbody2D>())
                item.GetComponent<Rigidbody2D>().AddForce((item.transform.position - transform.position).normalized * 10, ForceMode2D.Impulse);

        }
        Destroy(gameObject);
    }
    private void Update()
    {
        if (active)
        {
            if (timer <= timeToExplode)
                timer += Time.deltaTime;
        }

    }
}

/*
 * Breaks on contact with a rigidbody that is not on layer 10 and not tagged "stone". It spawns
 * breakIce and destroys itself.
 */
using UnityEngine;

public class bonusItem : MonoBehaviour
{
    public GameObject breakIce;
    bool isTrigger;
    public bool isBonus;
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer != 10 && other.tag != "stone")
        {
            if (other.GetComponent<Rigidbody2D>() != null)
            {
                // isTrigger stops extra contacts before the deferred Destroy from counting the
                // bonus twice.
                if (!isTrigger && isBonus)
                {
                    Array.checkBonuses ++;
                    isTrigger = true;
                }
                Instantiate(breakIce, transform.position, Quaternion.identity);
                print(other);
                Destroy(gameObject);
            }

        }
    }
}

/*
 * A pickup that hovers for half a second, then homes in on the object tagged Player with growing
 * speed and, once within one unit, adds its value to power points and removes itself with sound,
 * particles and floating text.
 */
using UnityEngine;

public class RewardDrop : MonoBehaviour
{
    public GameObject explosionGfx, pickUpSfx;
    public int value = 1;
    public Transform player;
    float speed = 5f;
    float startTimer = .5f;

    void Start()
    {
        player = GameObject.FindWithTag("Player").transform;
        foreach (Transform child in transform) {
            var emission = child.GetComponent<ParticleSystem>().emission;
            emission.enabled = true;
        }
    }

    void Update()
    {
        startTimer -= Time.deltaTime;
        if (startTimer <= 0f)
        {
            // Speed starts at 5 and grows by 10 per second, so one second after homing begins it
            // moves at 15 units per second.
            speed += 10f * Time.deltaTime;

            Vector3 direction = player.position - transform.position;
            transform.Translate(direction.normalized * speed * Time.deltaTime);

            Debug.DrawRay(transform.position, direction.normalized, Color.red);

            float distance = Vector3.Distance(player.position, transform.position);
            if (distance <= 1f)
            {
                PickUp(this.transform.position);
            }
        }
    }

    void PickUp(Vector3 position)
    {
        // The stored stat is cast to int; the same value is then added to this saved count, to the
        // player's live CharacterStats and to the pool.
        int power_points = (int)DataManager.GetStat(DataManager.powerPoints);
        power_points += value;

        player.GetComponent<CharacterStats>().powerPoints += value;
        DataManager.SetStat(DataManager.powerPoints, power_points);
        DataManager.SetStat(DataManager.powerPointsPool, DataManager.GetStat(DataManager.powerPointsPool) + value);

        Sfx.PlaySoundEffect(pickUpSfx);
        GameObject e = Instantiate(explosionGfx);
        e.transform.position = position;
        Destroy(e, e.GetComponent<ParticleSystem>().duration);
        BattleText.TriggerDamageText("+" + value + "\nPower Point", transform.position, false);
        Destroy(this.gameObject);
    }
}

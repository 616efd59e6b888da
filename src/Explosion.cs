using UnityEngine;

public class Explosion : MonoBehaviour
{
    float Count;
    void Start()
    {
        Count = gameObject.GetComponent<ParticleSystem>().main.duration;
    }

    /// <summary>
    /// Count holds the particle duration, set by Start for the first activation and on switching off
    /// for the next; it counts down while the object is active, then the object switches itself off
    /// so the pool can reuse it.
    /// </summary>
    void Update()
    {
        if (Count > 0)
        {
            Count -= Time.deltaTime;
        }
        else
        {
            if (gameObject.activeSelf)
            {
                Count = gameObject.GetComponent<ParticleSystem>().main.duration;
                gameObject.SetActive(false);
            }
        }
    }
}

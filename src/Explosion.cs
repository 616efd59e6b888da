using UnityEngine;

public class Explosion : MonoBehaviour
{
    float Count;
    void Start()
    {

    }

    /// <summary>
    /// Count holds the particle duration for the next activation; it counts down while the object
    /// is active, then the object switches itself off so the pool can reuse it. On the first
    /// activation Count is 0, so it is disabled on its first frame.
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

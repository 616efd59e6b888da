/*
 * Drives one pursuing car in a pooled set. Each frame it shows or hides an edge-of-screen arrow
 * borrowed from a shared indicator pool. When the car drifts past SpawnRadius it jumps back onto a
 * circle around the player, and its rigidbody is pushed according to a randomly rolled behaviour
 * level. A collision with another enemy-tagged object borrows an idle effect from the explosion
 * pool and switches the car off, and switching off returns its arrow. Awake and Update rely on
 * Player, Camera, Indicators and Explose being set before the car is first activated.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    /// <summary>
    /// Behaviour level rolled by RandomSkill: 1 always steers at the player, and 2 steers until
    /// close and then keeps its heading.
    /// </summary>
    public int Level;
    public float RunSpeed;
    public float RotateSpeed;
    /// <summary>
    /// Distance from the player beyond which the car is moved back to a point SpawnRadius - 1 away,
    /// just inside this limit.
    /// </summary>
    public float SpawnRadius;

    private bool TurnRight;
    Rigidbody Body;
    public Transform Explose;
    public GameObject Player;
    public GameObject Camera;
    /// <summary>
    /// Set once a level 2 car has come within 5 units. While it is set the car stops turning toward
    /// the player, and a respawn clears it.
    /// </summary>
    bool Inside;
    public Transform Indicators;
    Transform Indicator;
    /// <summary>
    /// Pixel inset from the screen edge at which an off-screen arrow is pinned.
    /// </summary>
    float IndicatorDistance = 15f;

    public float Width;
    public float Height;

    void OnCollisionEnter(Collision collision)
    {
        // When two enemies hit each other, both run this handler, so both explode and disappear.
        if (collision.gameObject.tag == "Enemy")
        {

            AudioController.PlaySoundCrash++;
            SpawnExplosion();
            gameObject.SetActive(false);
        }
    }

    void Awake()
    {
        // Must be fetched before RandomSkill, which writes Body.drag.
        Body = GetComponent<Rigidbody>();
        RandomSkill();
    }

    void Start()
    {
        Width = Camera.GetComponent<Camera>().pixelWidth;
        Height = Camera.GetComponent<Camera>().pixelHeight;

    }

    void SpawnExplosion()
    {
        Transform Exploses = null;
        // Takes the first idle effect under the shared pool; if every one is playing, no explosion
        // is shown.
        foreach (Transform Explosion in Explose)
        {
            if (Explosion.gameObject.activeSelf == false)
            {
                Exploses = Explosion;
                break;
            }
        }
        if (Exploses != null)
        {
            // Keeps the effect's own height and moves only x and z to the car.
            Exploses.position = new Vector3(transform.position.x, Exploses.position.y, transform.position.z);
            Exploses.gameObject.SetActive(true);
            Exploses.GetComponent<ParticleSystem>().Play(true);
        }
    }

    // A wrecked or pooled car gives its arrow back.
    void OnDisable()
    {
        if (Indicator != null)
        {
            Indicator.gameObject.SetActive(false);
            Indicator = null;
        }
    }

    Transform SpawnIndicator()
    {
        // Returns the first inactive arrow, already activated, or null when every arrow is in use.
        foreach (Transform trsIndicator in Indicators)
        {
            if (trsIndicator.gameObject.activeSelf == false)
            {
                trsIndicator.gameObject.SetActive(true);
                return trsIndicator.transform;
            }
        }
        return null;
    }

    void Update()
    {
        // Screen pixels with the origin at the bottom left, compared against the Width and Height
        // cached in Start.
        Vector3 viewPos = Camera.GetComponent<Camera>().WorldToScreenPoint(transform.position);

        if (viewPos.x > 0 & viewPos.x < Width && viewPos.y > 0 && viewPos.y < Height)
        {
            if (Indicator != null)
            {
                Indicator.gameObject.SetActive(false);
                Indicator = null;
            }
        }
        else
        {
            if (Indicator == null)
            {
                Indicator = SpawnIndicator();
            }

            // Example with Width 1080: a car at x = -200 gets an arrow turned 180 degrees and
            // pinned at x = 15. When both axes are off-screen the y checks run last, so their
            // rotation wins.
            if (viewPos.x < 0)
            {
                Indicator.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
                viewPos.x = IndicatorDistance;
            }
            else if (viewPos.x > Width)
            {
                Indicator.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                viewPos.x = Width - IndicatorDistance;
            }

            if (viewPos.y < 0)
            {
                Indicator.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 270f));
                viewPos.y = IndicatorDistance;
            }
            else if (viewPos.y > Height)
            {
                Indicator.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
                viewPos.y = Height - IndicatorDistance;
            }

            Indicator.transform.position = new Vector3(viewPos.x, viewPos.y, 0f);
        }

        if (Vector3.Distance(transform.position, Player.transform.position) > SpawnRadius)
        {
            // Random.Range with ints excludes the upper bound, so the angle is 0 to 359 degrees.
            int Angle = Random.Range(0, 360);
            Vector3 movePos = new Vector3();

            // With a radius of 30 and an angle of 90, the offset is (29, 0) in x and z.
            movePos.x = Player.transform.position.x + (SpawnRadius - 1f) * Mathf.Sin(Angle * Mathf.Deg2Rad);
            movePos.z = Player.transform.position.z + (SpawnRadius - 1f) * Mathf.Cos(Angle * Mathf.Deg2Rad);

            transform.position = new Vector3(movePos.x, 0f, movePos.z);
            Inside = false;
            RandomSkill();
        }

        if (Level == 1)
        {
            // Looks at the player at the car's own height, so the car turns only about the
            // vertical axis.
            transform.LookAt(new Vector3(Player.transform.position.x, transform.position.y, Player.transform.position.z));
            Body.AddForce(transform.forward * RunSpeed);
        }
        if (Level == 2)
        {
            if (Vector3.Distance(transform.position, Player.transform.position) > 5f && !Inside)
            {
                transform.LookAt(new Vector3(Player.transform.position.x, transform.position.y, Player.transform.position.z));
                Body.AddForce(transform.forward * RunSpeed);
            }
            else
            {
                // Once close, the car keeps driving along its last heading until it falls outside
                // SpawnRadius and respawns.
                Inside = true;
                Body.AddForce(transform.forward * RunSpeed);
            }
        }

    }

    void RandomSkill()
    {
        // The integer range excludes the maximum, so Level is 1 or 2. Likewise RunSpeed is 20 to
        // 29 or 10 to 19, and drag is 1 to 4.
        Level = Random.Range(1, 3);
        switch (Level)
        {
            case 1: // agr
                RotateSpeed = Random.Range(1, 11);
                RunSpeed = Random.Range(20, 30);
                Body.drag = Random.Range(1, 5);
                break;
            case 2:
                RunSpeed = Random.Range(10, 20);
                RotateSpeed = Random.Range(1, 11);
                Body.drag = Random.Range(1, 5);
                break;

        }
    }
}

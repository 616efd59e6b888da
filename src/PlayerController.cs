/*
 * Moves the player's car. Awake spawns the saved car model as a child and takes its first two
 * children as wheels. While a round runs at normal time scale, Update keeps the camera behind the
 * car, flips the turning direction on each tap or Space press, spins the car and pushes it
 * forward. A kinematic body means the car is frozen, and the first tap unfreezes it. Hitting an
 * enemy-tagged object ends the round by setting GameManager.Playing to false, plays a pooled
 * explosion and switches the car off.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float RunSpeed;
    public float RotateSpeed;
    public Transform Explosion;
    public Transform MainCamera;
    public Transform[] Wheel;
    bool TurnRight;
    bool Lose;
    Rigidbody Body;
    public Object[] Cars;

    void Awake()
    {
        Body = GetComponent<Rigidbody>();
        // UsingCar indexes Cars and defaults to 0; the model needs at least two children, and
        // Wheel at least two slots.
        GameObject Car = Instantiate(Cars[PlayerPrefs.GetInt("UsingCar", 0)]) as GameObject;
        Car.transform.parent = transform;
        Wheel[0] = Car.transform.GetChild(0);
        Wheel[1] = Car.transform.GetChild(1);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Enemy")
        {
            AudioController.PlaySoundCrash++;
            Body.isKinematic = true;
            SpawnExplosion();
            GameManager.Playing = false;
            gameObject.SetActive(false);
        }
    }
    void SpawnExplosion()
    {
        Transform Exploses = null;
        foreach (Transform Explosion in Explosion)
        {
            if (Explosion.gameObject.activeSelf == false)
            {
                Exploses = Explosion;
                break;
            }
        }
        if (Exploses != null)
        {
            Exploses.position = new Vector3(transform.position.x, Exploses.position.y, transform.position.z);
            Exploses.gameObject.SetActive(true);
            Exploses.GetComponent<ParticleSystem>().Play(true);
        }
    }
    void Update() // See Input
    {
        // The camera keeps its rotation and sits 12 units back along its forward axis, even when
        // no round is running.
        MainCamera.position = transform.position - MainCamera.forward * 12;
        if (GameManager.Playing && Time.timeScale == 1)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                TurnRight = !TurnRight;
                Body.isKinematic = false;
            }

            Touch[] Taps = Input.touches;
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Taps[i].phase == TouchPhase.Began)
                {
                    TurnRight = !TurnRight;
                    Body.isKinematic = false;
                }
            }
            if (!Body.isKinematic)
            {
                if (TurnRight)
                {
                    // The car turns RotateSpeed degrees each frame, and active wheels are steered
                    // 20 degrees toward the turn.
                    transform.Rotate(Vector3.down * RotateSpeed);
                    for (int i = 0; i < Wheel.Length; i++)
                    {
                        if (Wheel[i].gameObject.activeSelf)
                        {
                            Wheel[i].localRotation = Quaternion.Euler(0f, -20f, 0f);

                        }
                    }
                }
                else
                {
                    transform.Rotate(Vector3.up * RotateSpeed);
                    for (int i = 0; i < Wheel.Length; i++)
                    {
                        if (Wheel[i].gameObject.activeSelf)
                        {
                            Wheel[i].localRotation = Quaternion.Euler(0f, 20f, 0f);

                        }
                    }
                }
                Body.AddForce(transform.forward * RunSpeed); //See move    
            }

        }
    }
}

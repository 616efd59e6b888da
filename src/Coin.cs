/*
 * A collectible coin that, on touching the player, adds one to GameManager.GetCoin, plays its
 * particles and sound, and hides itself. After the particle duration it reappears 40 units from
 * the player. A coin that drifts more than 50 units away is moved the same way, so one set of
 * coins keeps being reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Coin : MonoBehaviour
{
    public Transform Player;
    public AudioSource CoinSound;
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            GetComponent<ParticleSystem>().Play();
            GetComponent<Collider>().enabled = false;
            GetComponent<MeshRenderer>().enabled = false;
            this.transform.GetChild(0).gameObject.SetActive(false);
            GameManager.GetCoin++;
            
            if (Music.SoundOn == 1)
            {
                CoinSound.Play();
            }
            StartCoroutine(Remove());
        }
    }
    void Update()
    {
        // This check runs every frame while the coin is far away, so several Remove coroutines can
        // start before the first one moves it.
        if (Vector3.Distance(Player.position, this.transform.position) > 50)
        {
            StartCoroutine(Remove());
        }
        this.transform.Rotate(Vector3.up * Time.deltaTime * 50);        
    }
    IEnumerator Remove()
    {
        yield return new WaitForSeconds(GetComponent<ParticleSystem>().main.duration);
        int ang = Random.Range(0, 360);
        Vector3 pos;
        // An angle of 90 degrees gives sin 1 and cos 0, which puts the coin 40 units along x from
        // the player.
        pos.x = Player.transform.position.x + 40 * Mathf.Sin(ang * Mathf.Deg2Rad);
        pos.z = Player.transform.position.z + 40 * Mathf.Cos(ang * Mathf.Deg2Rad);
        this.transform.position = new Vector3(pos.x, this.transform.position.y, pos.z);
        gameObject.GetComponent<Collider>().enabled = true;
        gameObject.GetComponent<MeshRenderer>().enabled = true;
        gameObject.transform.GetChild(0).gameObject.SetActive(true);
    }
}

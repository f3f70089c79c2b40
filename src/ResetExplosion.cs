using UnityEngine;

public class ResetExplosion : MonoBehaviour
{
    // Private Variables
    private ParticleSystem Explosion;
    private float TimeElapsed = 0.0f;

    // Use this for initialization
    void Start ()
    {
        // Searches the whole scene by name, not this object's children.
        Explosion = GameObject.Find("Explosion").GetComponent<ParticleSystem>();
    }

    private void PlayExplosion()
    {
        if(Explosion != null)
        {
            Explosion.Play();
        }
    }

    // Update is called once per frame
    void Update ()
    {
        TimeElapsed += Time.deltaTime; // update the time

        // Replay the explosion every two seconds
        if(TimeElapsed > 2.0f)
        {
            // Resetting to zero drops any overshoot, so replays come slightly over two seconds
            // apart.
            TimeElapsed = 0.0f;
            PlayExplosion();
        }
    }
}

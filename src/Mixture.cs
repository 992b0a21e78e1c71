/*
 * Drives a concrete mixer's drum, chute and pour. Update spins the drum while `on` is set.
 * FixedUpdate tilts the body one small step per physics tick toward maxBody or minBody, depending
 * on StateBody, and raises or lowers the particle cap to match. On and off tween the chute into
 * and out of place and swap the buttons, and Unload flips the tilt direction.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class Mixture : MonoBehaviour
{

    public Transform body;
    public Transform body2;
    public Transform body3;
    public Button onbtn;
    public Button offbtn;
    public Button unloadbtn;
    public ParticleSystem particle;
    [Header("Mixture Controlls")]
    public float speed = 10;
    public float minBody;
    public float maxBody;
    private float angle;
    private Vector3 vec;
    public GameObject unload;
    public bool on = false;
    public int StateBody = 0;
    private bool moveRight = false;
    void Start()
    {
        // With a 0.4-degree step, and Unity's default physics step of 0.02 s, the body tilts about
        // 20 degrees per second.
        vec = new Vector3(0, 0, 0.4f);
        // Starts with no particles allowed, so nothing pours until StateBody is 1.
        particle.maxParticles = 0;
    }


    void Update()
    {
        if (on == true)
        {
            body2.Rotate(Vector3.right * Time.deltaTime * speed);
        }
    }

    void FixedUpdate()
    {
        switch (StateBody)
        {
            case 0:
                angle = body.transform.localEulerAngles.z;
                // Converts Unity's 0 to 360 range to -180 to 180, so 350 becomes -10 and can be
                // compared with negative limits.
                angle = angle > 180 ? angle - 360 : angle;
                if (angle < maxBody)
                {
                    body.localEulerAngles += vec;
                    if (particle.maxParticles > 0)
                        particle.maxParticles--;
                }
                break;
            case 1:
                angle = body.transform.localEulerAngles.z;
                angle = angle > 180 ? angle - 360 : angle;
                if (angle > minBody)
                {
                    body.localEulerAngles -= vec;
                    // The cap rises by one per tick while tilting toward minBody; because the
                    // check is 100 or less, it can reach 101.
                    if (particle.maxParticles <= 100)
                        particle.maxParticles++;
                }
                break;
        }

    }

    public void On()
    {
        offbtn.gameObject.SetActive(true);
        onbtn.gameObject.SetActive(false);
        body3.transform.DOLocalMove(new Vector3(0.05f, 1.52f, -0.37f), 1);
        body3.transform.DOLocalRotate(new Vector3(0, 90, 7), 1).SetEase(Ease.Linear).OnComplete(() =>
        {
            // The drum starts spinning and Unload becomes available only after the one-second
            // chute rotation finishes.
            on = true;

            unloadbtn.gameObject.SetActive(true);
        });
    }
    public void off()
    {
        on = false;
        // Kills On's tweens, so their callback can't turn the drum on after this.
        body3.transform.DOKill();
        StateBody = 0;
        body3.transform.DOLocalRotate(new Vector3(0, 90, 90), 1).SetEase(Ease.Linear);
        body3.transform.DOLocalMove(new Vector3(0.05f, 0.8f, -1.2f), 1);
        onbtn.gameObject.SetActive(true);
        offbtn.gameObject.SetActive(false);
        unloadbtn.gameObject.SetActive(false);
    }
    public void Unload()
    {

        // Each press reverses the tilt; pressing it mid-tilt turns the body back from where it is.
        if (StateBody == 0)
            StateBody = 1;
        else
            StateBody = 0;

    }
}

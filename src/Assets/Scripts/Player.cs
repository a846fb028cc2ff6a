/*
 * Runs a player that moves in one-unit steps and is driven mostly by sound. Update first calls
 * Move, which reads a released button and sets the integer state. It then calls AudioEngine, which
 * plays the clip for that state and resets it to 0. Input is ignored while playerAudio is still
 * playing or once isFinshed is set, so each action's sound must end before the next action is
 * taken. A blocked step costs one health point. Zero health ends the game through GameOver, and an
 * outside caller ends it through Victory.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    /// <summary>
    /// When true, CheckWall skips the raycast and treats every step as open, so walls cost no
    /// health.
    /// </summary>
    public bool test = true;
   
    /// <summary>
    /// Action code set by Move and PlayerShoot and consumed by AudioEngine. 2 is a footstep, 8 a
    /// blocked step, 1/5/6/7 wall-distance echoes, 3 nothing ahead, 9 a fade with the victory clip,
    /// and 0 means nothing is pending.
    /// </summary>
    private int state;
    /// <summary>
    /// Index of the previous footstep clip, used so the same clip is not picked twice in a row.
    /// </summary>
    private int lastRandFootstep;

    public Text score;
    public int scoreVal;
    public GameObject gameOverMenu;
    public GameObject victoryMenu;
    public GameObject controlPanel;
    public bool isFinshed;

    public AudioSource playerAudio;
    public AudioSource soundEffects;
    public AudioSource backgroundSource;

    public AudioClip sentTowall;
    public AudioClip backTowall;
    public AudioClip backgroundMusic;
    public AudioClip closeWall;
    public AudioClip nearWall;
    public AudioClip medWall;
    public AudioClip farWall;
    public AudioClip dead;

    public AudioClip ambiance1;
    public AudioClip ambiance2;

    public AudioClip instans1;
    public AudioClip instans2;
    public AudioClip instans3;
    public AudioClip instans4;
    public AudioClip instans5;
    public AudioClip instans6;

    public AudioClip footStep1;
    public AudioClip footStep2;
    public AudioClip footStep3;
    public AudioClip footStep4;
    public AudioClip footStep5;
    public AudioClip footStep6;
    public AudioClip footStep7;
    public AudioClip footStep8;

    public AudioClip hitWall1;
    public AudioClip hitWall2;
    public AudioClip hitWall3;
    public AudioClip hitWall4;

    public AudioClip victory;




    /// <summary>
    /// Clip arrays filled in Awake so the random pickers can index them. They hold Object and are
    /// cast back to AudioClip on use.
    /// </summary>
    Object[] ambianceContainer;
    Object[] instansContainer;
    Object[] footStepContainer;
    Object[] hitWallContainer;

    /// <summary>
    /// Runs before Start, so the arrays exist before the first footstep or InvokeRepeating
    /// callback. A clip left unassigned in the inspector leaves a null entry.
    /// </summary>
    void Awake(){

        ambianceContainer = new Object[2];
        instansContainer = new Object[6];

        ambianceContainer[0] = ambiance1;
        ambianceContainer[1] = ambiance2;

        instansContainer[0] = instans1;
        instansContainer[1] = instans2;
        instansContainer[2] = instans3;
        instansContainer[3] = instans4;
        instansContainer[4] = instans5;
        instansContainer[5] = instans6;
        
        footStepContainer = new Object[8];
        footStepContainer[0] = footStep1;
        footStepContainer[1] = footStep2;
        footStepContainer[2] = footStep3;
        footStepContainer[3] = footStep4;
        footStepContainer[4] = footStep5;
        footStepContainer[5] = footStep6;
        footStepContainer[6] = footStep7;
        footStepContainer[7] = footStep8;

        hitWallContainer = new Object[4];
        hitWallContainer[0] = hitWall1;
        hitWallContainer[1] = hitWall2;
        hitWallContainer[2] = hitWall3;
        hitWallContainer[3] = hitWall4;



    }

    void Start()
    {
        isFinshed = false;
        // Health starts at 5, so five blocked steps lead to GameOver.
        scoreVal = 5;
        // Plays an ambient clip every 30 seconds and a one-shot clip every 20, both on
        // soundEffects. These method names must match the CancelInvoke calls in Victory and
        // GameOver.
        InvokeRepeating("SoundEffectsAmbians", 30.0f, 30.0f);
        InvokeRepeating("SoundEffectsInstants", 20.0f, 20.0f);
    }

    void Update()
    {
        // Move must run first so the state it sets is played by AudioEngine in the same frame.
        // Playing that clip makes playerAudio busy, which blocks further input.
        Move();
        AudioEngine();
    }

    private void damage() {
        scoreVal -= 1;
        score.text = "HEALTH : " + scoreVal;
    }

    void Move()
    {
        if (!playerAudio.isPlaying && !isFinshed)
        {
            // Checked on the first idle frame after health drops, that is, once the wall-hit sound
            // has finished. GameOver sets isFinshed, so this fires only once.
            if (scoreVal <= 0) {
                GameOver();
            }
            // GetButtonUp fires on release, and the else-if chain handles at most one button per
            // frame. E and Q do nothing.
            if (Input.GetButtonUp("W"))
            {
                if (CheckWall(new Vector3(0, 1)))
                {
                    transform.position = transform.position + new Vector3(0, 1, 0);
                    state = 2;
                }
                else
                {
                    state = 8;
                }

            }
            else if (Input.GetButtonUp("S"))
            {
                if (CheckWall(new Vector3(0, -1)))
                {
                    transform.position = transform.position + new Vector3(0, -1, 0);
                    state = 2;
                }
                else
                {
                    state = 8;
                }

            }
            else if (Input.GetButtonUp("E"))
            {
            }
            else if (Input.GetButtonUp("Q"))
            {
            }
            else if (Input.GetButtonUp("D"))
            {
                if (CheckWall(new Vector3(1, 0)))
                {
                    transform.position = transform.position + new Vector3(1, 0, 0);
                    state = 2;
                }
                else
                {
                    state = 8;
                }
            }
            else if (Input.GetButtonUp("A"))
            {
                if (CheckWall(new Vector3(-1, 0)))
                {
                    transform.position = transform.position + new Vector3(-1, 0, 0);
                    state = 2;
                }
                else
                {
                    state = 8;
                }
            }
            else if (Input.GetButtonUp("R"))
            {
                PlayerShoot();
            }
            else if (Input.GetButtonUp("T"))
            {
                // T and Y turn the player 90 degrees about its z axis, which changes the facing
                // that roundTheDirection reads for Fire1 and PlayerShoot.
                transform.RotateAround(transform.position, transform.forward, 90f);
            }
            else if (Input.GetButtonUp("Y"))
            {
                transform.RotateAround(transform.position, transform.forward, -90f);
            }
            else if (Input.GetButtonUp("Fire1"))
            {
                Debug.Log("helllll");
                // Fire1 steps one unit in the facing direction; for example, a z rotation of 90
                // gives Vector2.left.
                Vector2 direction = roundTheDirection();

                if (CheckWall(direction))
                {
                    transform.position = transform.position + new Vector3(direction.x, direction.y, 0);
                    state = 2;
                }
                else
                {
                    state = 8;
                }
            }
        }
    }

    private void AudioEngine()
    {
        if (state == 1)
        {
            playerAudio.clip = nearWall;
            playerAudio.Play();
            state = 0;
        }
        else if (state == 2)
        {
            // The int Range excludes its max, so it picks 0 to 7. A repeat of the last index is
            // replaced by (last + 1) % 7, so 3 becomes 4 and 7 becomes 0.
            int randFootstep = UnityEngine.Random.Range(0, 8);

            if (randFootstep == lastRandFootstep)
                randFootstep = ((lastRandFootstep + 1) % 7);

            Debug.Log("Rand:" + randFootstep);
            playerAudio.clip = (AudioClip)footStepContainer[randFootstep];
            playerAudio.Play();
            state = 0;
            lastRandFootstep = randFootstep;

        }
        else if (state == 3)
        {
            playerAudio.clip = sentTowall;
            playerAudio.Play();
            state = 0;
        }
        else if (state == 4)
        {
            playerAudio.clip = backTowall;
            playerAudio.Play();
            state = 0;
        }
        else if (state == 5)
        {
            playerAudio.clip = medWall;
            playerAudio.Play();
            state = 0;
        }
        else if (state == 6)
        {
            playerAudio.clip = farWall;
            playerAudio.Play();
            state = 0;
        }
        else if (state == 7)
        {
            playerAudio.clip = closeWall;
            playerAudio.Play();
            state = 0;
        }
        else if (state == 8)
        {
            // Random index 0 to 3 into the four wall-hit clips.
            int randStep = UnityEngine.Random.Range(0, 4);
            playerAudio.clip = (AudioClip)hitWallContainer[randStep];
            playerAudio.Play();
            state = 0;
        }
        else if (state == 9)
        {
            // Fades playerAudio over 0.1 seconds while the victory clip plays on soundEffects.
            StartCoroutine(AudioFadeOut.FadeOut(playerAudio, 0.1f));
            soundEffects.clip = victory;
            soundEffects.Play();
            state = 0;
        }

    }

    /// <summary>
    /// Returns true when a one-unit step in direction is open. With test off it casts a 1-unit ray,
    /// and any collider counts as a wall: it costs one health point through damage and returns
    /// false.
    /// </summary>
    private bool CheckWall(Vector3 direction)
    {
        if (test == false)
        {

            RaycastHit2D hit = Physics2D.Raycast(transform.position, direction.normalized, 1.0f);
            if (hit.collider != null)
            {
                damage();

                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return true;
        }
    }

    void SoundEffectsAmbians()
    {
        // The float Range result is truncated to an index, so 1.7 selects ambianceContainer[1].
        float randAmbiance = UnityEngine.Random.Range(0f, 2f);
        soundEffects.clip = (AudioClip)ambianceContainer[(int)randAmbiance];
        soundEffects.Play();
    }

    void SoundEffectsInstants()
    {
        float randInstans = UnityEngine.Random.Range(0f, 6f);
        soundEffects.clip = (AudioClip)instansContainer[(int)randInstans];
        soundEffects.Play();
    }
    /// <summary>
    /// Fades the step and background sources over one second, stops the repeating sound calls and
    /// loops the victory clip. It also clears any pending state and swaps the control panel for the
    /// victory menu, and isFinshed then stops Move from reading input.
    /// </summary>
    public void Victory()
    {
        StartCoroutine(AudioFadeOut.FadeOut(playerAudio, 1f));
        StartCoroutine(AudioFadeOut.FadeOut(backgroundSource, 1f));
        CancelInvoke("SoundEffectsAmbians");
        CancelInvoke("SoundEffectsInstants");
        soundEffects.clip = victory;
        soundEffects.Play();
        soundEffects.loop = true;
        state = 0;
        controlPanel.SetActive(false);
        victoryMenu.SetActive(true);
        isFinshed = true;
    }

    /// <summary>
    /// Follows the same sequence as Victory, but loops the dead clip and shows the game-over menu.
    /// </summary>
    public void GameOver()
    {
       
        StartCoroutine(AudioFadeOut.FadeOut(playerAudio, 1f));
        StartCoroutine(AudioFadeOut.FadeOut(backgroundSource, 1f));
        CancelInvoke("SoundEffectsAmbians");
        CancelInvoke("SoundEffectsInstants");
        soundEffects.clip = dead;
        soundEffects.Play();
        soundEffects.loop = true;
        state = 0;
        controlPanel.SetActive(false);
        gameOverMenu.SetActive(true);
        isFinshed = true;
    }




    /// <summary>
    /// Sorts the z Euler angle (0–360) into four facings: 0–45 and 315–360 up, 45–135 left, 135–225
    /// down, 225–315 right, so 200 gives down. A positive z turn is counterclockwise, which is why
    /// 90 maps to left.
    /// </summary>
    Vector2 roundTheDirection()
    {
        float zRotation = transform.eulerAngles.z;
        Debug.Log(zRotation);
        Vector2 direction = new Vector2();
        if(zRotation >= 0 && zRotation <= 45)
        {
            direction = Vector2.up;
        }
        else if(zRotation > 45 && zRotation <= 135)
        {
            direction = Vector2.left;
        }
        else if(zRotation > 135 && zRotation <= 225)
        {
            direction = Vector2.down;
        }   
        else if(zRotation > 225 && zRotation < 315)
        {
            direction = Vector2.right;
        }
        else if(zRotation >= 315 && zRotation <= 360)
        {
            direction = Vector2.up;
        }

        Debug.Log(direction);
        return direction.normalized;
    }
    

    /// <summary>
    /// Probes up to 4 units in the facing direction and picks an echo state by distance to the hit
    /// point. Under 1 gives 7, 1 to 1.5 gives 1, 1.5 to 2.5 gives 5 and 2.5 to 3.5 gives 6, so a
    /// hit 2 units away plays medWall. A hit beyond 3.5 sets no state, and no hit sets 3.
    /// Merg.shoot also calls this.
    /// </summary>
    public void PlayerShoot()
    {

       Vector2 direction = roundTheDirection();

        RaycastHit2D hit = Physics2D.Raycast(transform.position, direction, 4f);

        if (hit.collider != null)
        {

            Debug.Log("ITS A WALL");
            // Z is zeroed so the distance is measured in the 2D plane only.
            Vector3 wallCord = new Vector3(hit.point.x, hit.point.y, 0);

            Vector3 difference = wallCord - transform.position;
            Debug.Log(difference.magnitude);
            Debug.DrawRay(transform.position, (direction * 3f) , Color.red);
            if (difference.magnitude >= 0 & difference.magnitude < 1)
            {
                state = 7;
            }
            else if (difference.magnitude >= 1 & difference.magnitude <= 1.5f)
            {
                state = 1;
            }
            else if (difference.magnitude > 1.5f & difference.magnitude <= 2.5f)
            {
                state = 5;
            }
            else if (difference.magnitude > 2.5f & difference.magnitude <= 3.5f)
            {
                state = 6;
            }
        }
        else
        {
            Debug.Log("YOU CAN GO ");
            state = 3;

        }

    }
}

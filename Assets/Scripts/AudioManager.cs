/*
 * Plays the game's sound effects through the attached AudioSource. PlayAudio turns an integer code
 * into a clip, and the public static audio_* fields hold those codes so callers can pass a name
 * instead of a bare number. Update copies the saved volume from VariableBank.Current onto the
 * source every frame, so a change to that setting is heard by the next frame.
 */
using UnityEngine;


public class AudioManager : MonoBehaviour {

    //hole audio
    public static int audio_hole1 = 1;
    public static int audio_hole2 = 2;
    public static int audio_hole3 = 3;
    public static int audio_hole4 = 4;
    public static int audio_hole5 = 5;
    public static int audio_hole6 = 6;
    public static int audio_hole7 = 7;

    //其它audio
    public static int audio_token = 8;
    public static int audio_faqiu = 9;
    public static int audio_daojishi = 10;
    public static int audio_gift = 11;
    public static int audio_gameover = 12;
    public static int audio_tupiao = 13;
    public static int audio_play = 14;
	public static int audio_btn = 15;
	
	public AudioClip tokenClip;
    public AudioClip faqiuClip;
    public AudioClip daojishiClip;
    public AudioClip giftClip;
    public AudioClip gameoverClip;
    public AudioClip tupiaoClip;
    public AudioClip playClip;
	public AudioClip btnClip;
	
	public AudioClip audio100Clip;
    public AudioClip audio50Clip;
    public AudioClip audio40Clip;
    public AudioClip audio30Clip;
    public AudioClip audio20Clip;
    public AudioClip audio10Clip;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // This needs VariableBank.Current to be set, which Config.Awake does; the volume is
        // reapplied every frame rather than only when it changes.
        audio.volume = VariableBank.Current.volume;
	}

    /// <summary>
    /// Codes 1–7 are the holes: codes 1 and 2 both play audio100Clip, and codes 3–7 step down
    /// through the 50, 40, 30, 20 and 10 clips. Codes 8–15 match the audio_* fields above, and any
    /// other code plays nothing.
    /// </summary>
    void PlayAudio(int audio_mode)
    {
        switch (audio_mode)
        {
            case 1:
                audio.PlayOneShot(audio100Clip);
                break;
            case 2:
                audio.PlayOneShot(audio100Clip);
                break;
            case 3:
                audio.PlayOneShot(audio50Clip);
                break;
            case 4:
                audio.PlayOneShot(audio40Clip);
                break;
            case 5:
                audio.PlayOneShot(audio30Clip);
                break;
            case 6:
                audio.PlayOneShot(audio20Clip);
                break;
            case 7:
                audio.PlayOneShot(audio10Clip);
                break;
            case 8:
                audio.PlayOneShot(tokenClip);
                break;
            case 9:
                audio.PlayOneShot(faqiuClip);
                break;
            case 10:
                audio.PlayOneShot(daojishiClip);
                break;
            case 11:
                audio.PlayOneShot(giftClip);
                break;
            case 12:
                audio.PlayOneShot(gameoverClip);
                break;
            case 13:
                // Code 13 calls Play, which restarts the AudioSource's own assigned clip, instead
                // of layering a one-shot like the other codes.
                audio.Play();
                break;
            case 14:
                audio.PlayOneShot(playClip);
                break;
			case 15:
                audio.PlayOneShot(btnClip);
                break;
            default:
                break;
        }
    }

    void StopAudio()
    {
        audio.Stop();
    }

 
}

using UnityEngine;

/// <summary>
/// Plays the game's clips: the theme loops on its own source from Start, the effects share the
/// other one.
/// </summary>
public class SoundManager : MonoBehaviour {

	public static SoundManager instance;

	public AudioSource themeSource;
	public AudioSource effectSource;
	public AudioClip tick, pop, winner, lose;

	void Awake(){
		instance = this;
	}

	void Start(){
		themeSource.loop = true;
		themeSource.Play();
	}

	public void PlayTick(float pitch){
		effectSource.pitch = pitch;
		effectSource.PlayOneShot(tick);
	}

	public void PlayPop(){
		effectSource.pitch = 1;
		effectSource.PlayOneShot(pop);
	}

	public void StopTheme(){
		themeSource.Stop();
	}

	public void PlayWinner(){
		effectSource.pitch = 1;
		effectSource.PlayOneShot(winner);
	}

	public void PlayLose(){
		effectSource.pitch = 1;
		effectSource.PlayOneShot(lose);
	}
}

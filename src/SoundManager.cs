/*
 * Plays the game's sound effects through AudioSources set in the inspector and switches music by
 * mixer snapshot. Every Play method first checks GameData.LoadSound(), while the Stop and Pause
 * methods don't, so those work whatever the setting. PlayingSound turns a sound name into one of
 * these calls and raises the pitch of quick coin pickups step by step. Instance is set in Awake,
 * so other scripts can reach it from their Start on.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
		#region Audio DECLARATIONS
		/// <summary>
		/// ChangeMusic fades the mixer to one of these two snapshots.
		/// </summary>
		public AudioMixerSnapshot mainGameplay;
		public AudioMixerSnapshot bossGameplay;
		public AudioSource		coinPitchSound;
		public AudioSource		coinSound;
		public AudioSource		scoreSound;
		public AudioSource		nitroSound;
		public AudioSource		saveMeSound;
		public AudioSource		countDownSound;
		public AudioSource		obstacleFallingSound;
		public AudioSource		coinsFallingSound;
		public AudioSource		rainSound;
		public AudioSource		billSound;
		public AudioSource		boxOpenSound;
		public AudioSource		boxRewardSound;
		public AudioSource		buySound;
		public AudioSource		coinsCrashSound;
		public AudioSource		coinsGetSound;
		public AudioSource		goSound;
		public AudioSource		initSkidSound;
		public AudioSource		initSkidBangSound;
		public AudioSource		itemConsumibleSound;
		public AudioSource		nitroStartSound;
		public AudioSource		obstacleCrashSound;
		public AudioSource		powerUpSound;
		public AudioSource		swapSound;
		public AudioSource      thunderSound;
		public AudioSource 		fallSound;
		public AudioSource 		throwSound;
		public AudioSource 		hitSound;
		public AudioSource 		deadSound;
		public AudioSource 		enemyIntro;
		public AudioSource 		bombHitGround;
		public AudioSource 		fleeFromPlayer;
		public AudioSource 		explosion;
		public AudioSource 		bossMusic;

		public float maxAudibleEnemyDistance = 20f;
		#endregion

		#region MEMBERS

		/// <summary>
		/// Coin pitch ladder: each pitched pickup adds deltaPitchC, starting at iniPitchC and
		/// capped at maxPitchC. With these defaults the pitch goes 1, 1.05, 1.1 and so on, reaching
		/// the cap of 1.5 by the tenth pickup.
		/// </summary>
		public float deltaPitchC = 0.05f;
		public float iniPitchC = 1f;
		public float maxPitchC = 1.5f;

		/// <summary>
		/// Nitro volume as set in the inspector, read in Start. StopNitro fades the source to zero,
		/// so PlayNitro puts this value back before playing.
		/// </summary>
		float volumeNitro;
		/// <summary>
		/// Time of the last GetCoin request; PlayingSound resets the pitch once more than 3 seconds
		/// have passed since it.
		/// </summary>
		float lastCoinTime;
		public static SoundManager Instance;
		
		#endregion

		void Awake()
		{
			// Set in Awake so it is ready before any Start runs; a second SoundManager would
			// replace it.
			Instance = this;
		}

		void Start()
		{
			coinPitchSound.pitch = iniPitchC;
			volumeNitro = nitroSound.volume;		
			StartCoroutine (StartAudio ());
		}

		/// <summary>
		/// Waits until PatternSystem exists and reports loading complete, yielding a frame at a
		/// time, or a fixed step while timeScale is 0, and then ends; nothing runs after the loop.
		/// </summary>
		IEnumerator StartAudio()
		{
			while(PatternSystem.instance == null || !PatternSystem.instance.GetLoadingComplete())
			{
				if (Time.timeScale == 0)
				{
					yield return new WaitForFixedUpdate ();
				} else
				{
					yield return 0;
				}
			}			
		}

		#region SOUND CORE

		/// <summary>
		/// Names are matched exactly and are case-sensitive. A name with no case plays nothing but
		/// still reaches the pitch check at the end, and "Jump" reuses the swap sound.
		/// </summary>
		public void PlayingSound(string _soundName, bool coinsPitch = false, Vector3 position = new Vector3())
		{
			// Detect if sound state is ON
			if(GameData.LoadSound())
			{
				switch(_soundName)
				{
					case "GetCoin":
						// A pitched pickup moves one step up the ladder and plays coinPitchSound
						// at coinSound's volume; a plain pickup drops back to iniPitchC and plays
						// coinSound.
						if(coinsPitch)
						{
							if(coinPitchSound.pitch+deltaPitchC < maxPitchC)
								coinPitchSound.pitch+=deltaPitchC;
							else
								coinPitchSound.pitch= maxPitchC;

							coinPitchSound.volume = coinSound.volume;
							coinPitchSound.Play();
						}
						else
						{
							coinPitchSound.pitch = iniPitchC;
							PlayCoin();
						}
						lastCoinTime = Time.time;
					break;
					case "Hit":
						PlayHit();
					break;
					case "Swap":
						PlaySwap();
					break;
					case "FallRamp":
						PlayFall();
					break;
					case "HitThrowObj":
						PlayThrow();
					break;
					case "GetItem":
						PlayPowerUp();
					break;
					case "HitDead":
						PlayDead();
					break;
					case "GetBill":
						PlayBill();
					break;
					case "BuyClic":
						PlayBuy();
					break;
					case "Go":
						PlayGo();
					break;
					case "InicioDerrape":
						PlayInitSkid();
					break;
					case "InicioDerrapeBang":
						PlaySkidBang();
					break;
					case "UseItem":
						PlayItemConsumible();
					break;
					case "BoxOpen":
						PlayBoxOpen();
					break;
					case "BoxReward":
						PlayBoxReward();
					break;
					case "ObstacleCrash":
						PlayObstacleCrash();
					break;
					case "CoinsCrash":
						PlayCoinsCrash();
					break;
					case "GetCoinBag":
						PlayCoinsGet();
					break;
					case "Thunder":
						PlayThunder();
					break;
				    case "Jump":
						PlaySwap();
					break;
				    case "FleeFromPlayer":
						PlayFlee();
					break;
				    case "ExplossiveBarrelHitGround":
						PlayBombHitGround();
					break;
				    case "Explosion":
						PlayExplosion();
					break;
				}

				// This is checked after every request. With the last coin at 10.0 and a Hit at
				// 13.5, 3.5 > 3, so the pitch drops to iniPitchC. A GetCoin request has just set
				// lastCoinTime, so it never resets the pitch here.
				if(Time.time - lastCoinTime > 3.0)
					coinPitchSound.pitch = iniPitchC;
			}
		}
		#endregion

		#region FUNCTION DEFINITIONS

		public void PlayScore()
		{
			if(GameData.LoadSound())
			{
				scoreSound.Play();
			}
		}

		/// <summary>
		/// Not gated by the sound setting, like every Stop and Pause method here.
		/// </summary>
		public void StopScore()
		{
			scoreSound.Stop();
		}


		public void PlaySaveMe()
		{
			if(GameData.LoadSound())
			{
				saveMeSound.Play();
			}
		}

		public void StopSaveMe()
		{
			saveMeSound.Stop();
		}

		public void PauseSaveMe()
		{
			saveMeSound.Pause();
		}

		public void PlayCountDown()
		{
			if(GameData.LoadSound())
			{
				countDownSound.Play();
			}
		}

		public void StopCountDown()
		{
			countDownSound.Stop();
		}

		public void PlayNitro()
		{
			if(GameData.LoadSound())
			{
				// A fade still running from the last nitro would lower and stop this one.
				StopCoroutine("StopNitro");
				PlayNitroStart();
				nitroSound.volume = volumeNitro;
				nitroSound.Play();
			}
		}

		/// <summary>
		/// Lowers nitroSound by 0.01 per yield, so a volume of 0.5 takes 50 steps, and then stops
		/// it. PlayNitro's StopCoroutine by name only halts a run that was started by the same
		/// name.
		/// </summary>
		public IEnumerator StopNitro()
		{
			while(nitroSound.volume > 0)
			{
				nitroSound.volume-= 0.01f;
				if (Time.timeScale == 0)
				{
					yield return new WaitForFixedUpdate ();
				} else
				{
					yield return 0;
				}
			}
			nitroSound.Stop();
		}

		public void PlayObstacleFalling()
		{
			// A call while this sound is already playing leaves it running instead of restarting
			// it; the coins-falling and rain methods below do the same.
			if(GameData.LoadSound() && !obstacleFallingSound.isPlaying)
			{
				obstacleFallingSound.Play();
			}
		}

		public void StopObstacleFalling()
		{
			obstacleFallingSound.Stop();
		}

		public void PlayCoinsFalling()
		{
			if(GameData.LoadSound() && !coinsFallingSound.isPlaying)
			{
				coinsFallingSound.Play();
			}
		}

		public void StopCoinsFalling()
		{
			coinsFallingSound.Stop();
		}

		public void PlayRain()
		{
			if(GameData.LoadSound() && !rainSound.isPlaying)
			{
				rainSound.Play();
			}
		}

		public void StopRain()
		{
			rainSound.Stop();
		}

		public void PlayCoin()
		{
			if(GameData.LoadSound())
			{
				coinSound.Play();
			}
		}

		public void PlayBill()
		{
			if(GameData.LoadSound())
			{
				billSound.Play();
			}
		}

		public void PlayBoxOpen()
		{
			if(GameData.LoadSound())
			{
				boxOpenSound.Play();
			}
		}

		public void PlayBoxReward()
		{
			if(GameData.LoadSound())
			{
				boxRewardSound.Play();
			}
		}

		public void PlayBuy()
		{
			if(GameData.LoadSound())
			{
				buySound.Play();
			}
		}

		public void PlayCoinsCrash()
		{
			if(GameData.LoadSound())
			{
				coinsCrashSound.Play();
			}
		}

		public void PlayCoinsGet()
		{
			if(GameData.LoadSound())
			{
				coinsGetSound.Play();
			}
		}

		public void PlayGo()
		{
			if(GameData.LoadSound())
			{
				goSound.Play();
			}
		}

		public void PlayInitSkid()
		{
			if(GameData.LoadSound())
			{
				initSkidSound.Play();
			}
		}

		public void PlaySkidBang()
		{
			if(GameData.LoadSound())
			{
				initSkidBangSound.Play();
			}
		}

		public void PlayItemConsumible()
		{
			if(GameData.LoadSound())
			{
				itemConsumibleSound.Play();
			}
		}

		public void PlayNitroStart()
		{
			if(GameData.LoadSound())
			{
				nitroStartSound.Play();
			}
		}

		public void PlayObstacleCrash()
		{
			if(GameData.LoadSound())
			{
				obstacleCrashSound.Play();
			}
		}

		public void PlayPowerUp()
		{
			if(GameData.LoadSound())
			{
				powerUpSound.Play();
			}
		}

		public void PlaySwap()
		{
			if(GameData.LoadSound())
			{
				swapSound.Play();
			}
		}

		public void PlayThunder()
		{
			if(GameData.LoadSound())
			{
				thunderSound.Play();
			}
		}

		public void PlayFall()
		{
			if(GameData.LoadSound())
			{
				fallSound.Play();
			}
		}
		
		public void PlayThrow()
		{
			if(GameData.LoadSound())
			{
				throwSound.Play();
			}
		}

		public void PlayHit()
		{
			if(GameData.LoadSound())
			{
				hitSound.Play();
			}
		}

		public void PlayDead()
		{
			if(GameData.LoadSound())
			{
				deadSound.Play();
			}
		}

		public void PlayEnemyIntro()
		{
			if(GameData.LoadSound())
			{
				enemyIntro.Play();
			}
		}

		public void PlayFlee()
		{
			if(GameData.LoadSound())
			{
				fleeFromPlayer.Play();
			}
		}

		public void PlayBombHitGround()
		{
			if(GameData.LoadSound())
			{
				bombHitGround.Play();
			}
		}
		
		public void PlayExplosion()
		{
			if(GameData.LoadSound())
			{
				explosion.Play();
				Debug.Log(explosion.isPlaying);
			}
		}

		/// <summary>
		/// Matches substrings. "boss" or "Boss" restarts bossMusic from the start and fades to the
		/// boss snapshot over fadeTime seconds. "main" or "Main" only fades to the main snapshot,
		/// without stopping bossMusic. A name containing both takes the boss branch, and any other
		/// name does nothing. Not gated by the sound setting.
		/// </summary>
		public void ChangeMusic(string newMusicName, float fadeTime = 1f)
		{
			if(newMusicName.Contains("boss") || newMusicName.Contains("Boss"))
			{
				bossMusic.Stop();
				bossMusic.Play();
				bossGameplay.TransitionTo(fadeTime);
			}
			else if(newMusicName.Contains("main") || newMusicName.Contains("Main"))
			{
				mainGameplay.TransitionTo(fadeTime);				
			}
		}
		#endregion
}

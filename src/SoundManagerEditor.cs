/*
 * Runs in edit mode and holds two inspector fields, a flag and a volume, with an empty Update.
 */
using UnityEngine;
using UnityEngine.Audio;

[ExecuteInEditMode]
public class SoundManagerEditor : MonoBehaviour
{
		public bool updateVolume;
		public float volumeBtt = 0.5f;

		void Update()
		{
		}
}

/*
 * Plays traffic car sounds on a single AudioSource, reusing one already on the object or creating
 * one on first use with linear rolloff from 10 to 200. A horn clip is picked at random when
 * EnableHorn is called directly or when CheckKlaxon sees a close oncoming obstacle. Nothing starts
 * while sound is disabled in Settings or a clip is already playing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TrafficSounds : MonoBehaviour {

	public List<CarSound.AudioClipExt> klaxonSounds;
	public List<CarSound.AudioClipExt> soundsPassSame;
	public List<CarSound.AudioClipExt> soundsPassOpposite;

	AudioSource trafficAudio;

	public float klaxonDist = 2;

	public List<CarSound.AudioClipExt> GetPassSound(Transform opponent)
	{
		// A positive dot product means the two headings are less than 90 degrees apart; an empty
		// list yields null.
		var passing = (Vector3.Dot(opponent.forward, transform.forward) > 0) ? soundsPassSame : soundsPassOpposite;
		return (passing.Count == 0) ? null : passing;
	}

	public void CheckKlaxon(Tuple<float, Obstacles.ObstacleDirection, IObstacle, bool> safeInfo, float speedCoeff)
	{
		// Honks only when speedCoeff exceeds 1/16 (0.0625), the first tuple item is below
		// klaxonDist and the second is Oncoming.
		if(speedCoeff > (1f/16) && safeInfo._1 < klaxonDist && safeInfo._2 == Obstacles.ObstacleDirection.Oncoming)
			EnableHorn();
	}

	public void EnableHorn()
	{
		if(klaxonSounds.Count > 0)
		{
			StartSound(klaxonSounds[Random.Range(0, klaxonSounds.Count)]);
		}
	}

	AudioSource CreateAudioSource()
	{
		if(gameObject.GetComponent<AudioSource>())
			return gameObject.GetComponent<AudioSource>();

		AudioSource s = gameObject.AddComponent<AudioSource>();
		s.minDistance = 10; 	s.maxDistance = 200;
		s.rolloffMode = AudioRolloffMode.Linear;
		s.loop = false;
		s.name = gameObject.name;
		s.playOnAwake = false;
		s.velocityUpdateMode = AudioVelocityUpdateMode.Dynamic;

		return s;
	}
		
	void StartSound(CarSound.AudioClipExt clip)
	{
		if(!Settings.Instance.soundEnabled)
		{
			return;
		}

		if(!trafficAudio)
		{
			trafficAudio = CreateAudioSource();
		}

		if(trafficAudio.isPlaying)
			return;
		
		clip.Apply(trafficAudio, 1, 0, true);
		trafficAudio.Play();
	}
}

/*
 * Plays the clips in tracks endlessly on the attached AudioSource in shuffled order. Each index is
 * used once before a new shuffled order is made.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GalraLio.MyGym.View
{
	public class Music : MonoBehaviour
	{
		public AudioClip[] tracks;
		List<int> order;
		AudioSource source;
	
		void Awake(){
			source = GetComponent<AudioSource>();
		}
	
	    void Start ()
	    {
	       StartCoroutine(Play());
	    }
	
	    IEnumerator Play()
	    {
			while(true)
	        {
				RandomizeTrack();
				source.Play();
	            // Waits for the clip's length, so the next track starts when this one ends.
	            yield return new WaitForSeconds(source.clip.length);
			}

		}

		void RandomizeTrack()
		{
			if(order == null)
			{
				order = GetNewOrder();
			}		

			if(order.Count == 0){
				order = GetNewOrder();
			}
		
			// Takes indices from the end of the list. With three tracks, each of 0, 1 and 2 plays
			// once per round.
			int index = order[order.Count-1];
			order.RemoveAt(order.Count-1);

			source.clip = tracks[index];
		}

		List<int> GetNewOrder()
		{
			List<int> arr = new List<int>(tracks.Length);
			for(int i = 0; i < tracks.Length; i++)
			{
				arr.Add(i);
			}
			arr.Shuffle();
			return arr;
		}


  }
}

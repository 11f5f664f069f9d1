/*
 * Picks and loops one background track chosen by the current round.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{

    public List<AudioClip> musicAvailable;
    public AudioSource source;

    void Start()
    {
        source = GetComponent<AudioSource>();
        source.clip = musicAvailable[getSongIndex()];
        source.loop = true;
        source.Play();
    }

    int getSongIndex() {
        // Rounds 1 to 8 map to tracks 0 to 7, and round 9 or later stays on track 8, so the list
        // needs at least nine clips.
        if (GameController.getRound() >= 9) {
            return 8;
        }
        return GameController.getRound() - 1;
    }
}

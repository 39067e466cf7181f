/*
 * Singleton that plays sound effects through the AudioSource fetched in Start. Button, hack and
 * bomb sounds are dropped while the source reports isPlaying. The defused sound plays whenever
 * both the clip and the source exist.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class SFXManager : ZALVITIASingletonBase<SFXManager>
{
    public override string ResourceName
    {
        get { return "SFXManager"; }
    }

    public AudioClip buttonSound;
    private AudioSource m_audio;
    public AudioClip[] bombSounds;
    public AudioClip bombDefusedSound;
    public AudioClip hackSound;
	
	void Start ()
    {
        m_audio = transform.GetComponent<AudioSource>();
	}

    public void PlayButtonSound()
    {
        if (!m_audio.isPlaying)
        {
            m_audio.PlayOneShot(buttonSound);
        }        
    }

    public void PlayHackButtonSound()
    {
        if (!m_audio.isPlaying)
        {
            m_audio.PlayOneShot(hackSound);
        }
    }

    public void PlayBombSound()
    {    
        if (!m_audio.isPlaying)
        {
            // The integer Random.Range excludes its maximum, so every index of bombSounds can be
            // picked.
            m_audio.PlayOneShot(bombSounds[Random.Range(0,bombSounds.Length)]);
        }       
    }

    public void PlayBombDefusedSound()
    {
        if (bombDefusedSound != null && m_audio != null)
        {
            m_audio.PlayOneShot(bombDefusedSound);
        }
    }
}

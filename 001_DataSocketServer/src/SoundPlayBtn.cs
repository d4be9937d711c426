/*
 * Plays a sound by id on click when bAutoPlayOnClick is set. It goes through BGMManager when
 * bAsBGM is set and through SoundManager otherwise.
 */
using UnityEngine;

public class SoundPlayBtn : MonoBehaviour {

    public int m_id = 0;
    public bool bAutoPlayOnClick = false;
    public bool bAsBGM = false;

	// Use this for initialization
	void Start ()
    {

	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void OnClick()
    {
        if (bAutoPlayOnClick)
        {
            PlayMusic();
        }
    }

    public void PlayMusic()
    {
        if (bAsBGM)
        {
            BGMManager.Ins.ForcePlay(m_id);
        }
        else
        {
            SoundManager.Ins.Play(m_id, 0f, false, 1f);
        }
    }

    public void StopMusic()
    {
        // Stops through SoundManager whether or not bAsBGM is set.
        SoundManager.Ins.Stop(m_id);
    }
}

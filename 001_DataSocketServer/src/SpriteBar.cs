/*
 * Shows a step count on a row of sprites using an on and an off sprite name.
 */
using UnityEngine;

public class SpriteBar : MonoBehaviour {
    public UISprite[] m_sprites;
    public string m_onSpriteName;
    public string m_offSpriteName;

    void OnDestroy()
    {
        for (int i = 0; i < m_sprites.Length; ++i)
        {
            m_sprites[i] = null;
        }
    }

    /// <summary>
    /// Function to set Step
    /// </summary>
    public int Step{
        set
        {
            for (int i = 0; i < m_sprites.Length; ++i)
            {   
                // Example: five sprites with Step 3 turn 0 to 2 on and 3 to 4 off; 0 or less turns
                // all of them off.
                m_sprites[i].spriteName = (i < value) ? m_onSpriteName : m_offSpriteName;
            }
        }
    }
}

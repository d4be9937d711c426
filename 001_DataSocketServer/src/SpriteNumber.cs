/*
 * Draws a non-negative integer as a row of digit sprites, one object per decimal place, with index
 * 0 for the ones digit. Setup creates m_digitCount copies of the prefab when none exist and
 * applies size, colour and depth. SetNumber picks each digit's sprite, hides leading zeros unless
 * m_paddingZero is set, and lays out the shown digits by m_alignment.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteNumber : MonoBehaviour
{
    public int m_number;
    public int m_max;
    public int m_digitCount;
    public List<GameObject> m_digit = new List<GameObject>(); // sprite point
    public GameObject m_digitPrefab; // sprite prefab

    //setting values
    public Color m_color = Color.white;
    public int m_depth;
    public int m_width;
    public int m_height;
    public int m_space;

    public bool m_paddingZero;

    /// <summary>
    /// Highest digit index, m_digit.Count - 1, set by Setup; SetNumber and TextColor loop down from
    /// it.
    /// </summary>
    private int m_maxIdx; // digit's max index

    //param for test
    public bool m_test;
    public NGUIText.Alignment m_alignment;//label's align

    /// <summary>
    /// Function to set Number
    /// </summary>
    public int Number
    {
        get
        {
            return m_number;
        }

        set
        {
            // Clamped into [0, m_max]: with m_max 999, 1500 becomes 999 and -5 becomes 0.
            m_number = (int)Mathf.Min(value, m_max);
            m_number = (int)Mathf.Max(m_number, 0);

            SetNumber();
        }
    }

    /// <summary>
    /// Function to set text color
    /// </summary>
    public Color TextColor
    {
        set
        {
            m_color = value;

            for (int i = m_maxIdx; i >= 0; --i)
			{                
                UISprite sprite = m_digit[i].GetComponent<UISprite>();
                sprite.color = m_color;
            }
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < m_digit.Count; ++i)
		{   
            m_digit[i] = null;
        }
        m_digit.Clear();
        m_digitPrefab = null;
    }

    void InitNumber()
    {
        for (int i = 0; i < m_digitCount; ++i)
        {            
			GameObject obj = Instantiate(m_digitPrefab) as GameObject;

            obj.name = "Digit-" + (m_digitCount - i);
            obj.layer = gameObject.layer;
            obj.transform.parent = transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            m_digit.Add(obj);
        }
    }

    void SetNumber()
    {
        if (m_digit.Count == 0)
        {
            Setup();
        }

        int num = 0;
        int curnum = m_number;
        int pownum = (int)Mathf.Pow(10, m_maxIdx); 

        int finalplace = m_paddingZero ? m_maxIdx : -1;

        for (int i = m_maxIdx; i >= 0; --i)
        {
            num = curnum / pownum;            
            curnum -= pownum * num;
            pownum /= 10;
            SetDigitNum(m_digit[i], num);

            if (m_paddingZero == false)
            {
                // A digit is hidden while every higher place has been zero, so the remainder still
                // equals the whole number; the first place that breaks this becomes finalplace.
                // With four digits and 42, places 3 and 2 hide and place 1 becomes finalplace.
                // Place 0 is exempt, so 0 shows one digit.
                if (m_number == curnum && i != 0)
                {
                    m_digit[i].SetActive(false);
                }
                else
                {
                    if (finalplace == -1)
                    {
                        finalplace = i;
                    }
                }
            }
        }

        float posx = SetPosX(finalplace);

        for (int i = finalplace; i >= 0; --i)
        {
            posx += m_space;
            m_digit[i].transform.localPosition = new Vector3(posx, 0, 0);
            m_digit[i].SetActive(true);
        }
    }

    float SetPosX(int finalplace)
    {        
        // Right alignment puts the ones digit at x 0: with m_space 20 and finalplace 1, the start
        // is -40, giving tens at -20 and ones at 0. Left puts the top digit at 0, and Center puts
        // these two digits at -10 and 10.
        float posx = -finalplace * m_space - m_space;

        switch (m_alignment)
        {
        case NGUIText.Alignment.Automatic:
        case NGUIText.Alignment.Right:
        case NGUIText.Alignment.Justified:
            break;
        case NGUIText.Alignment.Left:
            posx = -m_space;
            break;
        case NGUIText.Alignment.Center:
            posx = -finalplace * m_space / 2 - m_space;
            break;
        default:
            break;
        }

        return posx;
    }

    /// <summary>
    /// set the sprite's number
    /// </summary>
    /// <param name="num">number</param>
    void SetDigitNum(GameObject digit, int num)
    {
        UISprite sprite = digit.GetComponent<UISprite>();
        // The sprite name is the digit's text, so the atlas needs sprites named 0 to 9.
        sprite.spriteName = num.ToString();
    }

    void Setup()
    {
        if (m_digit.Count == 0)
        {
            InitNumber();
        }

        m_maxIdx = m_digit.Count - 1;

        for (int i = m_maxIdx; i >= 0; --i)
        {          
            UISprite sprite = m_digit[i].GetComponent<UISprite>();

            sprite.color = m_color;
            sprite.width = m_width;
            sprite.height = m_height;
            sprite.depth = m_depth;
        }
    }

    void Awake()
    {
        Setup();
        // Draws m_number as serialized, without the clamp the Number setter applies.
        SetNumber();
    }

    void FixedUpdate()
    {
        // m_test reapplies the number and sprite settings once, then clears itself.
        if (m_test)
        {
            Number = m_number;
            Setup();
            m_test = false;
        }
    }
}

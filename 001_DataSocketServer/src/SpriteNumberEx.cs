/*
 * Shows a non-negative integer as a row of NGUI digit objects, drawn either as sprites or as
 * labels, with optional separator dots every three places and an optional prefix object on the
 * left. Setup builds the digit, dot and prefix children once through InitGameObject and pushes
 * colour, size and depth to them. SetNumber writes the decimal digits into m_digit, ones place
 * first, then SetPosition lays them out leftward from a start x that SetPosX picks for the
 * alignment. The Number setter clamps the value and redraws only when it changes. FixedUpdate
 * keeps colour and style in step with a UIWidget on the same object.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteNumberEx : MonoBehaviour
{
    /// <summary>
    /// The value on show; assigning this field directly does not redraw until FixedUpdate runs
    /// Number = m_number, which happens only while m_test is set or a UIWidget was found.
    /// </summary>
    public int m_number;
    /// <summary>
    /// The last value drawn; the Number setter compares against it, so assigning the same value
    /// twice does not rebuild the digits.
    /// </summary>
    private int m_cacheNumber;

    /// <summary>
    /// Upper clamp for Number; with m_max 999, assigning 1200 shows 999.
    /// </summary>
    public int m_max;
    
    // prefix
    public GameObject m_addPrefix;

    // digit
    public int m_digitCount;
    /// <summary>
    /// Cloned once per digit slot by InitGameObject; a UISprite or UILabel on each clone is enabled
    /// according to m_useLabel, and values too long for the slots lose their high digits (12345 in
    /// 3 slots shows 345).
    /// </summary>
    public GameObject m_digitPrefab;

    // dot
    public GameObject m_dotPrefab;
    /// <summary>
    /// Instantiated as the prefix only when m_usePrefixAdd is set and no m_addPrefix object is
    /// already assigned.
    /// </summary>
    public GameObject m_addPrefab;

    /// <summary>
    /// Index 0 holds the ones digit and higher indices hold higher places; SetNumber and
    /// SetPosition both depend on this order.
    /// </summary>
    public List<GameObject> m_digit;
    /// <summary>
    /// Dot k is placed just before digit 3(k+1), so dot 0 sits between the hundreds and thousands
    /// digits.
    /// </summary>
    public List<GameObject> m_dot;

    // UIWidget properties
    public int m_depth;
    public int m_width;
    public int m_height;
    /// <summary>
    /// Horizontal step between digits; each dot takes three quarters of a step on each side and
    /// sits a third of a step below the digits.
    /// </summary>
    public float m_space;
    public Color m_color = Color.white;
    public NGUIText.Alignment m_alignment;
    
    // config ex
    public int m_labelSize = 16;
    public bool m_useDot;
    public bool m_usePrefixAdd;
    /// <summary>
    /// Read only when the children are created and when digits are written, so changing it after
    /// Setup leaves the enabled components as they were.
    /// </summary>
    public bool m_useLabel;
    /// <summary>
    /// When set, unused higher slots show 0 (42 with 5 slots shows 00042); when clear, only a zero
    /// value shows a single 0.
    /// </summary>
    public bool m_showAllZero;

    /// <summary>
    /// The first UIWidget on this object; FindUIWidget fills it after Setup in Awake, so the first
    /// Setup does not write colour back to it.
    /// </summary>
    private UIWidget m_widget;

    /// <summary>
    /// One-shot flag: when true, the next FixedUpdate re-applies Number and Setup and then clears
    /// it.
    /// </summary>
    public bool m_test;

    public int Number
    {
        get
        {
            return m_number;
        }
        set
        {
            // Negative values become 0, so the digit loop never sees a minus sign.
            m_number = Mathf.Clamp(value, 0, m_max);
            if (m_cacheNumber != m_number)
            {
                m_cacheNumber = m_number;
                SetNumber();
            }
        }
    }

    /// <summary>
    /// Runs the full Setup, so size, depth and font size are re-applied along with the colour.
    /// </summary>
    public Color Color
    {
        set
        {
            m_color = value;
            Setup();
        }
    }

    void OnDestroy()
    {
        m_addPrefix = null;
        m_digitPrefab = null;
        m_dotPrefab = null;
        m_addPrefab = null;

        for (int index = 0; index < m_digit.Count; index++)
            m_digit[index] = null;

        m_digit.Clear();

        for (int index = 0; index < m_dot.Count; index++)
            m_dot[index] = null;

        m_dot.Clear();
    }

    /// <summary>
    /// Setup must run before SetNumber, because SetNumber indexes m_digit, which stays empty until
    /// InitGameObject fills it.
    /// </summary>
    void Awake()
    {
        Setup();
        m_cacheNumber = m_number;
        SetNumber();
        FindUIWidget();
    }

    void FixedUpdate()
    {
        // While a widget exists, m_test is set on every step, so colour changes on that widget
        // (for example from a tween) are copied to all children each fixed step.
        if(m_widget != null)
        {
            m_color = m_widget.color;
            m_test = true;
        }

        if (m_test == true)
        {
            // Redraws only when m_number was changed directly since the last draw.
            Number = m_number;
            Setup();
            m_test = false;
        }
    }

    // init function
    void InitGameObject()
    {
        for (int index = 0; index < m_digitCount; index++)
        {
            GameObject obj = Instantiate(m_digitPrefab) as GameObject;
            // Names count down, so with 5 slots the ones digit is "Digit-5" and the highest slot
            // is "Digit-1".
            obj.name = "Digit-" + (m_digitCount - index);
            obj.layer = this.gameObject.layer;
            obj.transform.parent = this.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;

            // ex
            UISprite sprite = obj.GetComponent<UISprite>();
            if(sprite != null)
            {
                sprite.enabled = !m_useLabel;
            }

            UILabel label = obj.GetComponent<UILabel>();
            if(label != null)
            {
                label.enabled = m_useLabel;
            }
            // ex end

            m_digit.Add(obj);
        }

        if(m_useDot == true)
        {
            // SetPosition places one dot before every third digit, so the slots beyond the first
            // need one dot per three; with 8 digits there are 2 dots, with 10 digits 3.
            int DotCount = (m_digitCount - 1) / 3;

            for (int index = 0; index < DotCount; index++)
            {
                GameObject obj = Instantiate(m_dotPrefab) as GameObject;
                obj.name = "Dot-" + (m_digitCount - index);
                obj.layer = this.gameObject.layer;
                obj.transform.parent = this.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                m_dot.Add(obj);
            }
        }


        // A prefix assigned in the inspector is reused as is and never replaced by a new instance.
        if (m_usePrefixAdd == true && m_addPrefix == null)
        {
            GameObject obj = Instantiate(m_addPrefab) as GameObject;
            obj.name = "AddPrefix";
            obj.layer = this.gameObject.layer;
            obj.transform.parent = this.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            m_addPrefix = obj;
        }
    }

    /// <summary>
    /// The prefix is not hidden here, so it stays visible whatever the number.
    /// </summary>
    void HideAll()
    {
        for (int index = 0; index < m_digit.Count; index++)
            m_digit[index].SetActive(false);

        for (int index = 0; index < m_dot.Count; index++)
            m_dot[index].SetActive(false);
    }

    #region Set display

    /// <summary>
    /// Walks the active digits from the ones place upward and stops at the first hidden one, which
    /// works because SetNumber activates a contiguous run from index 0. Example with m_space 20,
    /// dots on, Right alignment, value 1234: x starts at 20; digits land at 0, -20 and -40; at
    /// index 3 x drops to -55 for the dot (at y -6.67) and then to -70 for the thousands digit.
    /// </summary>
    void SetPosition()
    {
       float x = SetPosX();
        float y = -(m_space / 3f);

        for (int index = 0; index < m_digit.Count; index++)
        {
            if (m_digit[index].activeSelf == false)
                break;

            if (m_useDot == true && index % 3 == 0 && index != 0)
            {
                x -= (m_space / 4f) * 3f;

                int dotIndex = index / 3 - 1;

                m_dot[dotIndex].SetActive(true);
                m_dot[dotIndex].transform.localPosition = new Vector3(x, y);
                x -= (m_space / 4f) * 3f;
            }
            else
            {
                x -= m_space;
            }

            m_digit[index].transform.localPosition = new Vector3(x, 0f, 0f);
        }

        if (m_usePrefixAdd == true && m_addPrefix != null)
        {
            x -= m_space;
            // The prefix sits one step beyond the highest digit, moved a further 5 units left.
            m_addPrefix.transform.localPosition = new Vector3(x - 5, 0f, 0f);
        }
    }

    /// <summary>
    /// Returns the start x. Right, Automatic and Justified return m_space, so the ones digit lands
    /// at 0. Left adds the full width of the shown digits, so the highest digit lands at 0: 4
    /// digits, no dots, m_space 20 gives x 80 and digits at 60, 40, 20, 0. Center adds half that
    /// width. Each dot adds half a step because SetPosition moves 1.5 steps across a dot instead of
    /// 1.
    /// </summary>
    float SetPosX()
    {
        float x = m_space;


        int maxIndex = 0;

        // Finds the highest active slot; if none is active, maxIndex stays 0.
        for (int index = m_digit.Count - 1; index >= 0; index--)
        {
            if (m_digit[index].activeSelf == true)
            {
                maxIndex = index;
                break;
            }
        }

        switch (m_alignment)
        {
            case NGUIText.Alignment.Automatic:
            case NGUIText.Alignment.Right:
            case NGUIText.Alignment.Justified:
                break;

            case NGUIText.Alignment.Left:
                int dotCount1 = maxIndex / 3;

                if (m_useDot == true)
                {
                    x += (maxIndex + dotCount1 * 0.5f) * m_space;
                }
                else
                {
                    x += maxIndex * m_space;
                }

                break;

            case NGUIText.Alignment.Center:
                int dotCount2 = maxIndex / 3;

                if (m_useDot == true)
                {
                    x += (maxIndex + dotCount2 * 0.5f) * m_space / 2f;
                }
                else
                {
                    x += maxIndex * m_space / 2f;
                }
                break;
        }

        return x;
    }
    #endregion

    #region Set Number
    /// <summary>
    /// Splits the value into decimal digits, ones first. For 305 with 5 slots, slots 0 to 2 get 5,
    /// 0 and 3; at slot 3 the remainder is 0, so the loop stops and slots 3 and 4 stay hidden
    /// unless m_showAllZero fills them with 0.
    /// </summary>
    void SetNumber()
    {
        HideAll();
        
        int num = 0;
        int divideNum = m_number;
        int CarryNum = 10;

        for (int index = 0; index < m_digit.Count; index++)
        {
            if (divideNum == 0)
            {
                if (m_showAllZero == true)
                {
                    for (int i = index; i < m_digit.Count; i++)
                    {
                        SetDigitNum(m_digit[i], 0);
                        m_digit[i].SetActive(true);
                    }
                }
                else if (index == 0)
                {
                    // num is still 0 here, because this branch is reached only at index 0, when
                    // the whole value is 0.
                    SetDigitNum(m_digit[index], num);
                    m_digit[index].SetActive(true);
                }

                break;
            }

            num = divideNum % CarryNum;
            // The remainder is removed before dividing, so the division is exact.
            divideNum = (divideNum - num) / 10;

            SetDigitNum(m_digit[index], num);
            m_digit[index].SetActive(true);
        }

        SetPosition();
    }

    /// <summary>
    /// The digit's decimal text is used as the label text or as the sprite name, so the atlas is
    /// looked up by names "0" to "9".
    /// </summary>
    void SetDigitNum(GameObject a_digit, int a_num)
    {
        if(m_useLabel == true)
        {
            UILabel label = a_digit.GetComponent<UILabel>();
            label.text = a_num.ToString();
        }
        else
        {
            UISprite sprite = a_digit.GetComponent<UISprite>();
            sprite.spriteName = a_num.ToString();
        }
    }

    #endregion


    #region Inittial BG
    /// <summary>
    /// Creates the children only when m_digit is empty, so it can be called repeatedly; every
    /// UIWidget on each digit, and the UISprite on each dot and on the prefix, gets the shared
    /// colour, size and depth.
    /// </summary>
    void Setup()
    {
        if (m_digit.Count == 0)
        {
            InitGameObject();
        }


        foreach (var obj in m_digit)
        {
            UIWidget[] widgets = obj.GetComponents<UIWidget>();
            foreach (var widget in widgets)
            {
                widget.color = m_color;
                widget.width = m_width;
                widget.height = m_height;
                widget.depth = m_depth;

                // Labels also get m_labelSize as their font size.
                if(widget is UILabel)
                {
                    (widget as UILabel).fontSize = m_labelSize;
                }
            }
        }


        foreach (var obj in m_dot)
        {
            UISprite sprite = obj.GetComponent<UISprite>();
            sprite.color = m_color;
            sprite.width = m_width;
            sprite.height = m_height;
            sprite.depth = m_depth;
        }


        if (m_addPrefix != null)
        {
            UISprite prefixSpirte = m_addPrefix.GetComponent<UISprite>();
            prefixSpirte.color = m_color;
            prefixSpirte.width = m_width;
            prefixSpirte.height = m_height;
            prefixSpirte.depth = m_depth;
        }

        if(m_widget != null)
        {
            m_widget.color = m_color;
        }
    }
    #endregion

    void FindUIWidget()
    {
        UIWidget[] widgets = GetComponents<UIWidget>();
        if(widgets.Length != 0)
        {
            m_widget = widgets[0];
        }
    }

    #region Operator+-
    /// <summary>
    /// The arithmetic operators return plain ints and change neither display; ++ and -- go through
    /// Number, so they clamp, redraw, and return the same instance.
    /// </summary>
    public static int operator +(SpriteNumberEx a, SpriteNumberEx b)
    {
        return a.Number + b.Number;
    }

    public static int operator -(SpriteNumberEx a, SpriteNumberEx b)
    {
        return a.Number - b.Number;
    }

    public static int operator +(SpriteNumberEx a, int b)
    {
        return a.Number + b;
    }

    public static int operator -(SpriteNumberEx a, int b)
    {
        return a.Number - b;
    }

    public static SpriteNumberEx operator ++(SpriteNumberEx a)
    {
        a.Number++;
        return a;
    }

    public static SpriteNumberEx operator --(SpriteNumberEx a)
    {
        a.Number--;
        return a;
    }
    #endregion
}

/*
 * Shows queued title/content hints one at a time on a set of boards, turning the board root 90
 * degrees about the x axis to bring each next board into view. ShowMessage queues a hint, and only
 * the first call starts the cycle. After that, Update moves through the states on real time. WAIT
 * holds a board for m_waitSecond and then either flips to the next queued hint or fades out and
 * destroys the object. FLIP rotates over m_flipSecond and then hides the previous board. m_idx and
 * the queue are the state shared across these steps.
 */
using UnityEngine;
using System.Collections.Generic;

public class HintBox : MonoBehaviour
{
	public TweenAlpha m_tween;
	public Transform m_boardRoot;
	public HintBoxBoard[] m_boards;

	public float m_waitSecond;
	public float m_flipSecond;

	/// <summary>
	/// Index of the board that currently faces the viewer, always kept between 0 and COUNT-1 by the
	/// modulo in EndFlip.
	/// </summary>
	private int m_idx;


	private enum SHOW_STATE
	{
		BORN,
		BEGIN,
		WAIT,
		FLIP,
		DIE,
	}
	/// <summary>
	/// Starts as BORN, the enum default, which is what lets the first ShowMessage start the show.
	/// </summary>
	private SHOW_STATE m_state;
	/// <summary>
	/// Uses Time.realtimeSinceStartup, so wait and flip timing ignore Time.timeScale.
	/// </summary>
	private float m_stateTime;
	private static int COUNT = 4;
	private Vector3 m_from;
	private Vector3 m_to;

	private void Awake()
	{
		for (int i = 0; i < m_boards.Length; ++i)
			m_boards[i].gameObject.SetActive(false);
	}

	private void OnDestroy()
	{
		m_tween = null;
		for (int i = 0; i < m_boards.Length; ++i)
			m_boards[i] = null;

        m_hints.Clear();
	}

	private void Update()
	{
		switch (m_state)
		{
		case SHOW_STATE.WAIT:
			{
				if (Time.realtimeSinceStartup - m_stateTime >= m_waitSecond)
					EndWait();
			}
			break;
		case SHOW_STATE.FLIP:
			{
				float flipDiff = Time.realtimeSinceStartup - m_stateTime;
				DoFlip(flipDiff);
				if (flipDiff >= m_flipSecond)
					EndFlip();
			}
			break;
		}
	}

	private Queue<HintMsg> m_hints = new Queue<HintMsg>();

	private struct HintMsg
	{
		public string Title;
		public string Content;

		public HintMsg(string title, string content)
		{
			Title = title;
			Content = content;
		}
	}

	public void ShowMessage(string title, string content)
	{
		m_hints.Enqueue(new HintMsg(title, content));
		// Once the show has started, later calls only enqueue, and the hint is picked up at the
		// next EndWait. In DIE state a queued hint is never shown.
		if (m_state == SHOW_STATE.BORN)
		{
			SetHint(m_idx);
			m_tween.PlayForward();
			BeginWait();
		}
	}

	private void SetHint(int idx)
	{
		if (m_hints.Count > 0)
		{
			HintMsg msg = m_hints.Dequeue();
			m_boards[idx].Title = msg.Title;
			m_boards[idx].Content = msg.Content;
			m_boards[idx].gameObject.SetActive(true);
		}
	}

	private void BeginWait()
	{
		m_state = SHOW_STATE.WAIT;
		m_stateTime = Time.realtimeSinceStartup;
	}

	private void EndWait()
	{
		// An empty queue after the wait ends the show rather than flipping.
		if (m_hints.Count == 0)
		{
			Die();
			return;
		}

		BeginFlip();
	}

	private void BeginFlip()
	{
		// The next board is filled before the rotation starts so that it is already populated as
		// it turns into view.
		int next_idx = (m_idx + 1) % COUNT;
		SetHint(next_idx);
		m_state = SHOW_STATE.FLIP;
		m_stateTime = Time.realtimeSinceStartup;
		// Example: with m_idx = 3, next_idx is 0, m_from is (270,0,0) and m_to is (360,0,0), which
		// lands back on the board-0 angle.
		m_from = Vector3.zero + 90.0f * m_idx * Vector3.right;
		m_to = new Vector3(m_from.x + 90.0f, m_from.y, m_from.z);
	}

	private void EndFlip()
	{
		m_boards[m_idx].gameObject.SetActive(false);
		m_idx = (m_idx + 1) % COUNT;
		BeginWait();
	}

	private void DoFlip(float timeDiff)
	{
		// Progress is clamped at 1 because Update can overshoot m_flipSecond on its last frame.
		float t = timeDiff / m_flipSecond;
		if (t > 1) t = 1.0f;
		m_boardRoot.eulerAngles = Vector3.Lerp(m_from, m_to, t);
	}

	private void Die()
	{
		m_state = SHOW_STATE.DIE;
        WarningSystem.Instance.SetHintBoxNull();
		m_tween.PlayReverse();
		// Destruction waits the tween's duration so the reverse fade can finish first.
		Invoke("HintBoxSelfDie", m_tween.duration);
	}

    private void HintBoxSelfDie()
    {
        DestroyObject(gameObject);
    }
}

/*
 * Start subscribes four handlers to the shared WhatsUpNote listener and OnDestroy erases the same
 * four. Begin resets the count, Hold and Go switch counting, and Update adds frame time until
 * totalTime ends the run.
 */
using UnityEngine;

/// <summary>
/// Times the player's turn for a monster: Running from the turn timer's start until totalTime
/// seconds have passed; pauses and stops of the turn timer hold the count.
/// </summary>
public class MonsterTimer : MonoBehaviour
{
    public float totalTime;
    public MonsterUI Owner;

    bool running;
    bool counting;
    float passTime;

    public bool Running
    {
        get { return running; }
    }

    void Start()
    {
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.TIMER_START, Begin);
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.TIMER_PAUSE, Hold);
        // Stop only holds the count and leaves running set, so a later continue note resumes it.
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.TIMER_STOP, Hold);
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.TIMER_CONTINUE, Go);
    }

    void OnDestroy()
    {
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.TIMER_START, Begin);
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.TIMER_PAUSE, Hold);
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.TIMER_STOP, Hold);
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.TIMER_CONTINUE, Go);
        Owner = null;
    }

    void Begin(params object[] objs)
    {
        passTime = 0f;
        running = true;
        counting = true;
    }

    void Hold(params object[] objs)
    {
        counting = false;
    }

    void Go(params object[] objs)
    {
        // Once the time has run out, running is false, so a continue note cannot restart counting.
        counting = running;
    }

    void Update()
    {
        if (!counting)
        {
            return;
        }
        passTime += Time.deltaTime;
        // With totalTime 5 at 60 frames a second, this is reached after about 300 frames.
        if (passTime >= totalTime)
        {
            running = false;
            counting = false;
        }
    }
}

/*
 * Scrolls a strip of identical textures endlessly by moving this transform and recycling tiles.
 * Init lays the images side by side and queues their transforms. While moving, Update advances the
 * strip, and AdjustPos moves the oldest tile to the far end each time the distance travelled
 * passes one bound width.
 */
using System.Collections.Generic;
using UnityEngine;
public class CircularTexture : MonoBehaviour
{
    public List<UITexture> images;
    public bool moving;
    public WalkDirection m_direction;
    private Vector3 oriPos;
    private float imageWidth;
    private float boundWidth;
    private float speed;
    private float moveLen;
    private int posIdx;
    private Queue<Transform> queueTrans = new Queue<Transform>();

    public enum WalkDirection
    {
        RIGHT = 1,
        LEFT = -1
    }

    void Awake()
    {
        oriPos = transform.localPosition;
    }

    void OnDestroy()
    {
        images.Clear();
        images = null;
        queueTrans.Clear();
        queueTrans = null;
    }

    public void Update()
    {
        if (moving)
        {
            // moveLen counts the distance travelled since the last recycle; the direction sign
            // only affects the position, so moveLen stays positive.
            float move = Time.deltaTime * speed;
            transform.localPosition += Vector3.right * (int)m_direction * move;
            moveLen += move;
            AdjustPos();
        }
    }

    public void Walk(float second)
    {
        moving = true;
        Invoke("StopWalk", second);
    }

    private void StopWalk()
    {
        moving = false;
    }

    public float BoundScale
    {
        set
        {
            // With imageWidth 512 and value 1, a tile is recycled every 512 units; value 2 halves
            // that to 256.
            boundWidth = imageWidth / value;
            AdjustPos();
        }
    }

    public void Init(Texture text, SceneViewSetting setting)
    {
        transform.localPosition = oriPos + setting.Offset;
        
        moveLen = 0f;
        posIdx = -1;

        imageWidth = setting.Width;
        BoundScale = 1f;

        foreach (UITexture tex in images)
        {
            tex.mainTexture = text;
            tex.width = setting.Width;
            tex.height = setting.Height;
            AssignPos(tex.transform);
            queueTrans.Enqueue(tex.transform);
        }

        speed = setting.MoveSpeed;
        moving = false;
    }

    private void AdjustPos()
    {
        if (moveLen > boundWidth)
        {
            Transform t = queueTrans.Dequeue();
            AssignPos(t);
            queueTrans.Enqueue(t);
            moveLen -= boundWidth;
        }
    }

    private void AssignPos(Transform trans)
    {
        // Each call places a tile one width further against the walking direction and advances
        // posIdx. With RIGHT and width 100, posIdx -1, 0 and 1 give x = 100, 0 and -100, so
        // recycled tiles appear behind a strip moving right.
        trans.localPosition = Vector3.right * (int)m_direction * imageWidth * posIdx * -1f;
        posIdx++;
    }
}

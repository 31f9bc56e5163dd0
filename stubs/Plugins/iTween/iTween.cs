// Stand-in for the iTween plugin, in the form the project changed it to: iTween, the component
// that moves, rotates or scales its GameObject over time. Tweens advance by iTween.FrameTime
// (pushed every Update by RaycastCharacterController); a script can drive one by hand through
// ForceUpdate and ObjectFrameTime (iTweenManager), and a platform sends one back with
// ReturnToStart and on again with ResumeNormalMove. iTweenEvent starts them.
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        easeInSine,
        easeOutSine,
        easeInOutSine
    }

    // none stops at the end, loop starts over, pingPong runs back and forth.
    public enum LoopType
    {
        none,
        loop,
        pingPong
    }

    static float s_FrameTime;
    static int s_FrameTimeFrame = -10;
    static int s_LastSeenFrame;

    // The delta the tweens advance by. It holds while somebody sets it every frame; when it was
    // set neither this frame nor the one before (or before the engine was last reset), the
    // tweens take Time.deltaTime.
    public static float FrameTime
    {
        get
        {
            ForgetIfEngineReset();
            int age = Time.frameCount - s_FrameTimeFrame;
            return age == 0 || age == 1 ? s_FrameTime : Time.deltaTime;
        }
        set
        {
            ForgetIfEngineReset();
            s_FrameTime = value;
            s_FrameTimeFrame = Time.frameCount;
        }
    }

    // The frame count only goes back when the engine was reset.
    static void ForgetIfEngineReset()
    {
        if (Time.frameCount < s_LastSeenFrame)
        {
            s_FrameTimeFrame = -10;
        }
        s_LastSeenFrame = Time.frameCount;
    }

    // What the tween does; set by iTweenEvent.Play before the first update.
    public iTweenEvent.TweenType type;
    public Vector3 vector;
    public Vector3[] path;
    public bool moveToPath = true;
    public bool isLocal;
    public float time = 1f;
    public float delay;
    public EaseType easeType = EaseType.linear;
    public LoopType loopType = LoopType.none;
    public string oncomplete;
    public GameObject oncompletetarget;

    // Set both and the next update advances by ObjectFrameTime instead of FrameTime.
    public bool ForceUpdate;
    public float ObjectFrameTime;

    internal iTweenEvent m_Event;
    internal bool m_Finished;

    bool m_Begun;
    bool m_ReturningToStart;
    float m_DelayTimer;
    float m_Percentage;
    float m_Direction = 1f;
    Vector3 m_Start;
    Vector3 m_End;
    Vector3[] m_Points;

    // Progress through the current run, 0 at the start and 1 at the end (falling on a pingPong's
    // way back).
    public float NormalizedTime
    {
        get { return m_Percentage; }
    }

    // Adds a tween of the given type to target, ending the running ones of the same kind there.
    internal static iTween Add(GameObject target, iTweenEvent.TweenType type)
    {
        foreach (iTween other in target.GetComponents<iTween>())
        {
            if (!other.m_Finished && Kind(other.type) == Kind(type))
            {
                other.Dispose();
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.type = type;
        return tween;
    }

    static int Kind(iTweenEvent.TweenType t)
    {
        switch (t)
        {
            case iTweenEvent.TweenType.RotateTo:
            case iTweenEvent.TweenType.RotateBy:
                return 1;
            case iTweenEvent.TweenType.ScaleTo:
            case iTweenEvent.TweenType.ScaleBy:
                return 2;
            default:
                return 0;
        }
    }

    internal void Dispose()
    {
        m_Finished = true;
        Destroy(this);
    }

    // Sends the tween back towards where it began; it waits there until ResumeNormalMove.
    public void ReturnToStart()
    {
        m_ReturningToStart = true;
    }

    // Takes up the tween's own motion again, forwards from where it is.
    public void ResumeNormalMove()
    {
        m_ReturningToStart = false;
        m_Direction = 1f;
    }

    void Awake()
    {
        m_DelayTimer = -1f;
    }

    void Update()
    {
        float deltaTime = ForceUpdate ? ObjectFrameTime : FrameTime;
        ForceUpdate = false;
        Advance(deltaTime);
    }

    void Advance(float deltaTime)
    {
        if (m_Finished)
        {
            return;
        }
        if (!m_Begun)
        {
            if (m_ReturningToStart)
            {
                return;
            }
            if (m_DelayTimer < 0f)
            {
                m_DelayTimer = delay;
            }
            m_DelayTimer -= deltaTime;
            if (m_DelayTimer > 0f)
            {
                return;
            }
            deltaTime = -m_DelayTimer;
            Begin();
        }
        if (m_ReturningToStart)
        {
            m_Percentage = time > 0f ? Mathf.Max(0f, m_Percentage - deltaTime / time) : 0f;
            Apply(m_Percentage);
            return;
        }
        if (time <= 0f)
        {
            m_Percentage = 1f;
            Apply(1f);
            Complete();
            return;
        }
        m_Percentage += m_Direction * deltaTime / time;
        while (m_Percentage > 1f || m_Percentage < 0f || (loopType == LoopType.none && m_Percentage >= 1f))
        {
            if (loopType == LoopType.none)
            {
                m_Percentage = 1f;
                Apply(1f);
                Complete();
                return;
            }
            if (loopType == LoopType.loop)
            {
                m_Percentage -= 1f;
            }
            else if (m_Percentage > 1f)
            {
                m_Percentage = 2f - m_Percentage;
                m_Direction = -1f;
            }
            else
            {
                m_Percentage = -m_Percentage;
                m_Direction = 1f;
            }
            SendOnComplete();
            if (m_Finished || this == null)
            {
                return;
            }
        }
        Apply(m_Percentage);
    }

    // Takes the start values when the delay is over, as the object stands then.
    void Begin()
    {
        m_Begun = true;
        m_Percentage = 0f;
        switch (type)
        {
            case iTweenEvent.TweenType.MoveTo:
            case iTweenEvent.TweenType.MoveBy:
                m_Start = isLocal ? transform.localPosition : transform.position;
                m_End = type == iTweenEvent.TweenType.MoveTo ? vector : m_Start + vector;
                m_Points = null;
                if (type == iTweenEvent.TweenType.MoveTo && path != null && path.Length > 0)
                {
                    List<Vector3> points = new List<Vector3>();
                    if (moveToPath)
                    {
                        points.Add(m_Start);
                    }
                    points.AddRange(path);
                    m_Points = points.ToArray();
                    m_End = m_Points[m_Points.Length - 1];
                }
                break;
            case iTweenEvent.TweenType.RotateTo:
            case iTweenEvent.TweenType.RotateBy:
                m_Start = isLocal ? transform.localEulerAngles : transform.eulerAngles;
                if (type == iTweenEvent.TweenType.RotateTo)
                {
                    m_End = m_Start + new Vector3(Mathf.DeltaAngle(m_Start.x, vector.x), Mathf.DeltaAngle(m_Start.y, vector.y),
                        Mathf.DeltaAngle(m_Start.z, vector.z));
                }
                else
                {
                    // RotateBy counts whole turns: 1 is 360 degrees.
                    m_End = m_Start + vector * 360f;
                }
                break;
            default:
                m_Start = transform.localScale;
                m_End = type == iTweenEvent.TweenType.ScaleTo ? vector : Vector3.Scale(m_Start, vector);
                break;
        }
    }

    void Apply(float percentage)
    {
        float t = Ease(easeType, percentage);
        switch (Kind(type))
        {
            case 0:
                Vector3 position = m_Points != null ? PointOnPath(m_Points, t) : Vector3.LerpUnclamped(m_Start, m_End, t);
                if (isLocal)
                {
                    transform.localPosition = position;
                }
                else
                {
                    transform.position = position;
                }
                break;
            case 1:
                Quaternion rotation = Quaternion.Euler(Vector3.LerpUnclamped(m_Start, m_End, t));
                if (isLocal)
                {
                    transform.localRotation = rotation;
                }
                else
                {
                    transform.rotation = rotation;
                }
                break;
            default:
                transform.localScale = Vector3.LerpUnclamped(m_Start, m_End, t);
                break;
        }
    }

    void Complete()
    {
        Dispose();
        SendOnComplete();
    }

    void SendOnComplete()
    {
        if (string.IsNullOrEmpty(oncomplete))
        {
            return;
        }
        GameObject receiver = oncompletetarget != null ? oncompletetarget : gameObject;
        receiver.SendMessage(oncomplete, SendMessageOptions.DontRequireReceiver);
    }

    // The point a fraction t of the way along the path's length.
    static Vector3 PointOnPath(Vector3[] points, float t)
    {
        if (points.Length == 1)
        {
            return points[0];
        }
        float length = 0f;
        for (int i = 1; i < points.Length; i++)
        {
            length += Vector3.Distance(points[i - 1], points[i]);
        }
        float distance = Mathf.Clamp01(t) * length;
        for (int i = 1; i < points.Length; i++)
        {
            float segment = Vector3.Distance(points[i - 1], points[i]);
            if (distance <= segment && segment > 0f)
            {
                return Vector3.Lerp(points[i - 1], points[i], distance / segment);
            }
            distance -= segment;
        }
        return points[points.Length - 1];
    }

    static float Ease(EaseType ease, float t)
    {
        switch (ease)
        {
            case EaseType.easeInQuad:
                return t * t;
            case EaseType.easeOutQuad:
                return 1f - (1f - t) * (1f - t);
            case EaseType.easeInOutQuad:
                return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case EaseType.easeInSine:
                return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
            case EaseType.easeOutSine:
                return Mathf.Sin(t * Mathf.PI * 0.5f);
            case EaseType.easeInOutSine:
                return 0.5f - 0.5f * Mathf.Cos(t * Mathf.PI);
            default:
                return t;
        }
    }
}

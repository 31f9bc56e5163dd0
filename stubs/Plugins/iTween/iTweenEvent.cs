// Stand-in for the iTween Visual Editor plugin, in the form the project changed it to:
// iTweenEvent, a component holding one tween's values as the inspector sets them. Play starts
// the tween on m_Target (its own object when m_Target is not set), Stop ends it there, and
// GetITween gives the running iTween it started there.
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
    public enum TweenType
    {
        MoveTo,
        MoveBy,
        RotateTo,
        RotateBy,
        ScaleTo,
        ScaleBy
    }

    public TweenType type = TweenType.MoveTo;
    public bool playAutomatically = true;
    public GameObject m_Target;

    // MoveTo: the position; MoveBy: the offset; RotateTo: the Euler angles; RotateBy: the turns
    // (1 is 360 degrees); ScaleTo: the scale; ScaleBy: the factor on each axis.
    public Vector3 vector;
    // MoveTo along these points instead of to vector; with moveToPath the tween first goes from
    // where the object stands to the first point, else it starts on it.
    public Vector3[] path;
    public bool moveToPath = true;
    // Position and rotation in the parent's space instead of the world's.
    public bool isLocal;
    public float time = 1f;
    public float delay;
    public iTween.EaseType easeType = iTween.EaseType.linear;
    public iTween.LoopType loopType = iTween.LoopType.none;
    // The message sent at the end of the tween (at the end of each run when it loops), to
    // oncompletetarget or else to the tweened object.
    public string oncomplete;
    public GameObject oncompletetarget;

    GameObject Target
    {
        get { return m_Target != null ? m_Target : gameObject; }
    }

    void Start()
    {
        if (playAutomatically)
        {
            Play();
        }
    }

    public void Play()
    {
        Stop();
        iTween tween = iTween.Add(Target, type);
        tween.m_Event = this;
        tween.vector = vector;
        tween.path = path;
        tween.moveToPath = moveToPath;
        tween.isLocal = isLocal;
        tween.time = time;
        tween.delay = delay;
        tween.easeType = easeType;
        tween.loopType = loopType;
        tween.oncomplete = oncomplete;
        tween.oncompletetarget = oncompletetarget;
    }

    public void Stop()
    {
        iTween tween = GetITween();
        if (tween != null)
        {
            tween.Dispose();
        }
    }

    // The tween this event started on its target that has not ended yet, or null.
    public iTween GetITween()
    {
        foreach (iTween tween in Target.GetComponents<iTween>())
        {
            if (tween.m_Event == this && !tween.m_Finished)
            {
                return tween;
            }
        }
        return null;
    }
}

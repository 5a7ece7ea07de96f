// Stand-in for the GoKit tween library: tweens of position and scale, chains and the
// Transform shortcuts, run from the engine's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// GoKit's GoEaseType has many more curves, such as sine, quad and elastic. This stub has only
/// these three, and its Ease treats any other value as linear.
/// </summary>
public enum GoEaseType
{
    Linear,
    BackIn,
    BackOut,
}

public class GoTweenConfig
{
    internal Vector3? targetPosition;
    internal Vector3? targetScale;
    internal Vector3? fromScale;
    internal GoEaseType easeType;
    internal Action<GoTween> onCompleteHandler;

    public GoTweenConfig position(Vector3 target)
    {
        targetPosition = target;
        return this;
    }

    public GoTweenConfig scale(float target)
    {
        targetScale = new Vector3(target, target, target);
        return this;
    }

    public GoTweenConfig setEaseType(GoEaseType type)
    {
        easeType = type;
        return this;
    }

    public GoTweenConfig onComplete(Action<GoTween> handler)
    {
        onCompleteHandler = handler;
        return this;
    }
}

/// <summary>
/// Moves or scales its transform from where it is when it starts to its target over its
/// duration in game time, lands on the target, then calls onComplete.
/// </summary>
public class GoTween
{
    private Transform target;
    private float duration;
    private GoTweenConfig config;
    private Vector3 startPosition;
    private Vector3 startScale;
    private Vector3 endScale;
    internal double startedAt;

    public GoTween(Transform target, float duration, GoTweenConfig config)
    {
        this.target = target;
        this.duration = duration;
        this.config = config;
    }

    internal double EndsAt
    {
        get { return startedAt + duration; }
    }

    internal void Begin(double at)
    {
        startedAt = at;
        startPosition = target.position;
        endScale = config.targetScale ?? target.localScale;
        startScale = config.fromScale ?? target.localScale;
        target.localScale = startScale;
    }

    /// <summary>
    /// False once the tween has ended or its transform is gone.
    /// </summary>
    internal bool Step(double now)
    {
        if (target == null)
        {
            return false;
        }
        float t = duration <= 0 ? 1 : (float)Math.Min((now - startedAt) / duration, 1);
        float eased = Ease(t);
        if (config.targetPosition.HasValue)
        {
            target.position = t < 1 ? startPosition + (config.targetPosition.Value - startPosition) * eased : config.targetPosition.Value;
        }
        target.localScale = t < 1 ? startScale + (endScale - startScale) * eased : endScale;
        if (t < 1)
        {
            return true;
        }
        if (config.onCompleteHandler != null)
        {
            config.onCompleteHandler(this);
        }
        return false;
    }

    private float Ease(float t)
    {
        const float s = 1.70158f;
        switch (config.easeType)
        {
            case GoEaseType.BackIn:
                return t * t * ((s + 1) * t - s);
            case GoEaseType.BackOut:
                t -= 1;
                return t * t * ((s + 1) * t + s) + 1;
            default:
                return t;
        }
    }
}

/// <summary>
/// Runs its tweens one after another; each takes its start value when it begins.
/// </summary>
public class GoTweenChain
{
    /// <summary>
    /// This field is never read in this stub: a chain leaves the running list as soon as its last
    /// tween ends, whatever the field holds. GoKit, by contrast, keeps a finished chain when this
    /// is false.
    /// </summary>
    public bool autoRemoveOnComplete;
    private List<GoTween> tweens = new List<GoTween>();
    private static List<GoTweenChain> running = new List<GoTweenChain>();
    private static GoTweenRunner runner;

    public GoTweenChain append(GoTween tween)
    {
        tweens.Add(tween);
        return this;
    }

    public void play()
    {
        if (runner == null)
        {
            var go = new GameObject("GoKit");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<GoTweenRunner>();
        }
        tweens[0].Begin(Engine.clock);
        running.Add(this);
    }

    internal static void StepAll(double now)
    {
        running.RemoveAll(chain => !chain.Step(now));
    }

    private bool Step(double now)
    {
        while (!tweens[0].Step(now))
        {
            double endedAt = tweens[0].EndsAt;
            tweens.RemoveAt(0);
            if (tweens.Count == 0)
            {
                return false;
            }
            tweens[0].Begin(endedAt);
        }
        return true;
    }
}

public class GoTweenRunner : MonoBehaviour
{
    void Update()
    {
        GoTweenChain.StepAll(Engine.clock);
    }
}

public static class GoKitTransformExtensions
{
    public static GoTween positionTo(this Transform transform, float duration, Vector3 target)
    {
        return Play(new GoTween(transform, duration, new GoTweenConfig().position(target)));
    }

    public static GoTween scaleTo(this Transform transform, float duration, float target)
    {
        return Play(new GoTween(transform, duration, new GoTweenConfig().scale(target)));
    }

    public static GoTween scaleFrom(this Transform transform, float duration, Vector3 fromScale)
    {
        var config = new GoTweenConfig();
        config.fromScale = fromScale;
        return Play(new GoTween(transform, duration, config));
    }

    private static GoTween Play(GoTween tween)
    {
        new GoTweenChain().append(tween).play();
        return tween;
    }
}

using UnityEngine;

/// <summary>
/// Scales The Fear: Grow takes it from its normal size to its grown size, setNormalSize brings it
/// back, ShrinkDie shrinks it away. It turns itself off after each change, leaving the size to
/// ClockBigHand in between.
/// </summary>
public class FearGrow : MonoBehaviour
{
    [SerializeField] private float _grownScale = 1.5f;
    [SerializeField] private float _growTime = 2.0f;
    [SerializeField] private float _normalSizeTime = 1.0f;
    [SerializeField] private float _shrinkTime = 1.0f;

    public bool setNormalSize;

    Vector3 _normalSize;
    Vector3 _fromSize;
    Vector3 _toSize;
    float _duration;
    float _time;
    bool _scaling;
    bool _dying;

    void Awake()
    {
        _normalSize = transform.localScale;
    }

    public void Grow()
    {
        ScaleTo(_normalSize * _grownScale, _growTime);
    }

    public void ShrinkDie()
    {
        _dying = true;
        ScaleTo(Vector3.zero, _shrinkTime);
    }

    void ScaleTo(Vector3 size, float duration)
    {
        _fromSize = transform.localScale;
        _toSize = size;
        _duration = duration;
        _time = 0;
        _scaling = true;
        enabled = true;
    }

    void Update()
    {
        if (setNormalSize)
        {
            setNormalSize = false;

            if (!_dying)
            {
                ScaleTo(_normalSize, _normalSizeTime);
            }
        }

        if (!_scaling)
        {
            return;
        }

        _time += Time.deltaTime;
        transform.localScale = Vector3.Lerp(_fromSize, _toSize, _time / _duration);

        if (_time >= _duration)
        {
            _scaling = false;
            enabled = false;
        }
    }
}

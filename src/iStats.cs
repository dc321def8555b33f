/*
 * Scaled numeric values and the scale objects that compute them. ScalableInt and ScalableFloat
 * keep a base value and a cached evaluated value. On each read they ask the scale whether it is
 * dirty, recompute when it is, and raise OnValueChange with the old and new values when the result
 * changes. The curve calculators and DifficultyCalculator apply difficulty-curve math before the
 * base iScale's own evaluation, and iScaleForward chains a second scale after its own.
 */
using System;
using UnityEngine;
/// <summary>
/// Evaluates its own scale and then feeds the result through Forward, reporting dirty if either one
/// is.
/// </summary>
public class iScaleForward : iScale
{
    public iScale Forward;

    private int m_forward_dirty = int.MaxValue;

    public iScaleForward(iScale f)
    {
        Forward = f;
        // Starting one below Forward's current update index makes it differ from that index at the
        // first check.
        m_forward_dirty = f.GetUpdateIndex()-1;
    }

    public override bool isDirty(ref int idx)
    {
        bool r = base.isDirty(ref idx);

        if(Forward != null)
        {
            // Forward is checked first so its isDirty runs and updates m_forward_dirty even when
            // the base is already dirty; with r first, || would skip it.
            r = Forward.isDirty(ref m_forward_dirty) || r;
        }

        return r;
    }

    public override int Evaluate(int base_value)
    {
        if(Forward!=null)
        {
            return Forward.Evaluate(base.Evaluate(base_value));
        }
        return base.Evaluate(base_value);
    }

    public override float Evaluate(float base_value)
    {
        if (Forward != null)
        {
            return Forward.Evaluate(base.Evaluate(base_value));
        }
        return base.Evaluate(base_value);
    }
}
[System.Serializable]
public class ScalableInt
{
    [SerializeField]
    private int ValueInt;
    [SerializeField]
    private int ValueEvaluated;

    public tdVoidIntInt OnValueChange;

    private iScale m_scale_interface = new iScale();

    private int m_update_index = int.MaxValue;

    public ScalableInt()
    {
        ValueEvaluated = ValueInt;
        dli.init(ref OnValueChange);
        Reevaluate();
    }

    public int Value
    {
        get
        {
            // The read recomputes only when the scale reports a change since m_update_index was
            // stored.
            if (m_scale_interface.isDirty(ref m_update_index))
            {
                Reevaluate();
            }
            return ValueEvaluated;
        }
        set
        {
            ValueInt = value;
            Reevaluate();
        }
    }

    public int GetBaseValue()
    {
        return ValueInt;
    }

    public void SetScale(iScale scale)
    {
        m_scale_interface = scale;
        Reevaluate();
    }

    public iScale GetScale()
    {
        return m_scale_interface;
    }

    private void Reevaluate()
    {
        // The update index is stored so later reads can ask the scale whether it has changed
        // since.
        m_update_index = m_scale_interface.GetUpdateIndex();
        int old_value = ValueEvaluated;
        ValueEvaluated = m_scale_interface.Evaluate(ValueInt);

        // Listeners hear only real changes, as (old, new).
        if(old_value != ValueEvaluated)
        {
            OnValueChange(old_value, ValueEvaluated);
        }
    }
}

[System.Serializable]
public class ScalableFloat
{
    [SerializeField]
    private float ValueFloat;
    [SerializeField]
    private float ValueEvaluated;

    public tdVoidFloatFloat OnValueChange;

    private iScale m_scale_interface = new iScale();

    private int m_update_index = int.MaxValue;

    public ScalableFloat()
    {
        ValueEvaluated = ValueFloat;
        dli.init(ref OnValueChange);
        Reevaluate();
    }

    public float Value
    {
        get
        {
            // Same lazy refresh as ScalableInt.
            if (m_scale_interface.isDirty(ref m_update_index))
            {
                Reevaluate();
            }
            return ValueEvaluated;
        }
        set
        {
            ValueFloat = value;
            Reevaluate();
        }
    }

    public float GetBaseValue()
    {
        return ValueFloat;
    }

    public void SetScale(iScale scale)
    {
        m_scale_interface = scale;

        Reevaluate();
    }

    public iScale GetScale()
    {
        return m_scale_interface;
    }

    private void Reevaluate()
    {
        m_update_index = m_scale_interface.GetUpdateIndex();
        float old_value = ValueEvaluated;
        ValueEvaluated = m_scale_interface.Evaluate(ValueFloat);

        if (old_value != ValueEvaluated)
        {
            OnValueChange(old_value, ValueEvaluated);
        }
    }
}

[System.Serializable]
public class DifficultyModifier
{
    [SerializeField]
    public AnimationCurve Multiplier;
    [SerializeField]
    public AnimationCurve Modifier;

    public DifficultyModifier()
    {
    }

    public int Calculate(float f, int base_value)
    {
        float m = Multiplier.Evaluate(f);
        float mm = Modifier.Evaluate(f);
        float BaseCalc = base_value;
        // Example: base 10, multiplier 1.5 and modifier 2 give 10 * 1.5 + 2 = 17.
        return Mathf.RoundToInt(BaseCalc * m + mm);
    }

    public float Calculate(float f, float base_value)
    {
        float m = Multiplier.Evaluate(f);
        float mm = Modifier.Evaluate(f);
        return base_value * m + mm;
    }
}

/// <summary>
/// Multiplies by a curve sampled at a fixed position set at construction, then passes the product
/// to the base scale.
/// </summary>
public class AnimationCurveCalculatorMul : iScale
{
    protected float m_where;
    protected AnimationCurve m_modif;

    public AnimationCurveCalculatorMul(AnimationCurve m, float f)
    {
        m_modif = m;
        m_where = f;
    }

    public override float Evaluate(float base_value)
    {
        float m = m_modif.Evaluate(m_where);
        return base.Evaluate(m*base_value);
    }

    public override int Evaluate(int base_value)
    {
        float m = m_modif.Evaluate(m_where);
        float BaseCalc = m * base_value;
        // The product is rounded before the base scale: a curve value of 1.25 on 10 gives 12.5,
        // which Mathf.RoundToInt rounds to the even 12.
        return base.Evaluate(Mathf.RoundToInt(BaseCalc));
    }
}

/// <summary>
/// Adds a curve value sampled at a fixed position, then passes the sum to the base scale; the int
/// form rounds the sum first.
/// </summary>
public class AnimationCurveCalculatorAdd : iScale
{
    protected float m_where;
    protected AnimationCurve m_modif;

    public AnimationCurveCalculatorAdd(AnimationCurve m, float f)
    {
        m_modif = m;
        m_where = f;
    }

    public override float Evaluate(float base_value)
    {
        float mm = m_modif.Evaluate(m_where);
        return base.Evaluate(mm + base_value);
    }

    public override int Evaluate(int base_value)
    {
        float mm = m_modif.Evaluate(m_where);
        float BaseCalc = mm + base_value;
        return base.Evaluate(Mathf.RoundToInt(BaseCalc));
    }
}

/// <summary>
/// Applies a DifficultyModifier at a fixed position, multiplying and adding in one step, before the
/// base scale.
/// </summary>
public class DifficultyCalculator : iScale
{
    private float m_where;
    private DifficultyModifier m_modif;

    public DifficultyCalculator(DifficultyModifier m, float f)
    {
        m_modif = m;
        m_where = f; 
    }

    public override float Evaluate(float base_value)
    {
        return base.Evaluate(m_modif.Calculate(m_where, base_value));
    }

    public override int Evaluate(int base_value)
    {
        // The int path rounds inside DifficultyModifier.Calculate.
        return base.Evaluate(m_modif.Calculate(m_where, base_value));
    }
}

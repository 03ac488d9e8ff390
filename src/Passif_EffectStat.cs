/*
 * Stat-change passives: the base carries which stat, how it combines, an effect type and a value,
 * and the two subclasses register themselves on a living through AddPassif. Continue_EffectStat
 * has no timer; Duration_EffectStat adds one.
 */
using UnityEngine;

public class Passif_EffectStat : PassifBase
{
    protected StatIdentifier        identifier;

    protected EffectAddMod          mode;

    protected TypeEffect            type;

    protected float                 value;

	public StatIdentifier Identifier {
		get {
			return identifier;
		}
		set {
			identifier = value;
		}
	}

	public EffectAddMod Mode {
		get {
			return mode;
		}
		set {
			mode = value;
		}
	}

	public TypeEffect Type {
		get {
			return type;
		}
		set {
			type = value;
		}
	}

	public float Value {
		get {
			return value;
		}
		set {
			this.value = value;
		}
	}
}

public class Continue_EffectStat : Passif_EffectStat
{

    /// <summary>
    /// Effect type is optional and last here, defaulting to TypeEffect.None; the Duration
    /// constructor takes type before value and requires it, so argument order differs between the
    /// two.
    /// </summary>
    public Continue_EffectStat(StatIdentifier _identifier, EffectAddMod _mode, float _value, TypeEffect _type = TypeEffect.None)
    {
        identifier  = _identifier;
        mode        = _mode;
        type        = _type;
        value       = _value;
    }

	/// <summary>
	/// Sets the same four fields as the constructor, so an existing instance can be reused.
	/// </summary>
	public void Init(StatIdentifier _identifier, EffectAddMod _mode, float _value, TypeEffect _type = TypeEffect.None)
	{
		identifier  = _identifier;
		mode        = _mode;
		type        = _type;
		value       = _value;
	}

	public override bool AddToLiving(Living _liv)
	{
        // Returns true for any living, player or not, unlike the proactive passives.
        _liv.AddPassif(this);
        Debug.Log("AddToliving :EffectStat :: Continue.");
        return true;
	}
}

public class Duration_EffectStat : Passif_EffectStat
{
	private float                 fTimer;

    public Duration_EffectStat(StatIdentifier _identifier, EffectAddMod _mode, TypeEffect _type, float _value, float _TimerStart)
    {
        identifier  = _identifier;
        mode        = _mode;
        type        = _type;
        value       = _value;
        fTimer      = _TimerStart;
    }

    public float Timer
    {
        get
        {
            return fTimer;
        }
        set
        {
            fTimer = value;
        }
    }

    public override bool AddToLiving(Living _liv)
    {
        _liv.AddPassif(this);
        Debug.Log("AddToliving : EffectStat :: Duration.");
        return true;
    }
}

/*
 * Holds a character's stats as twelve Stat pairs of a flat value and a multiplier factor. The +
 * and - operators combine two LivingStat objects field by field through Stat's clamped operators.
 * ComputeValueWithFactor bakes each factor into its value in place, and the FullComputeValue
 * properties then combine one damage type with the shared DamageGiven modifier. The reset methods
 * overwrite every field with fresh pairs.
 */
using UnityEngine;

[System.Serializable]
public class LivingStat {
    [SerializeField]
    public Stat MaxLife;
    [SerializeField]
    public Stat MaxArmor;
    [SerializeField]
    public Stat MoveSpeed;
    [SerializeField]
    public Stat FireRate;
    [SerializeField]
    public Stat CooldownSecondaryTime;
    [SerializeField]
    public Stat ReloadingTime;
    [SerializeField]
    public Stat DamageTaken;
    [SerializeField]
    public Stat DamageGiven;
    [SerializeField]
    public Stat DamageCAC;
    [SerializeField]
    public Stat DamagePrimary;
    [SerializeField]
    public Stat DamageSecondary;
    [SerializeField]
    public Stat Dot;

	/// <summary>
	/// The six base stats start at value 1, factor 1, and the six damage fields start at value 0,
	/// factor 1. The object initializers in the operators run this constructor first and then
	/// overwrite all twelve fields.
	/// </summary>
	public LivingStat() {
        this.MaxLife = new Stat(1, 1);
        this.MaxArmor = new Stat(1, 1);
        this.MoveSpeed = new Stat(1, 1);
        this.FireRate = new Stat(1, 1);
        this.CooldownSecondaryTime = new Stat(1, 1);
        this.ReloadingTime = new Stat(1, 1);
        this.DamageTaken = new Stat(0, 1);
        this.DamageGiven = new Stat(0, 1);
        this.DamageCAC = new Stat(0, 1);
        this.DamagePrimary = new Stat(0, 1);
        this.DamageSecondary = new Stat(0, 1);
        this.Dot = new Stat(0, 1);

    }

    /// <summary>
    /// Unlike the constructor, this also sets the six base stats to value 0, so every field becomes
    /// value 0, factor 1.
    /// </summary>
    public void Value0Factor1() {
        this.MaxLife = new Stat(0, 1);
        this.MaxArmor = new Stat(0, 1);
        this.MoveSpeed = new Stat(0, 1);
        this.FireRate = new Stat(0, 1);
        this.CooldownSecondaryTime = new Stat(0, 1);
        this.ReloadingTime = new Stat(0, 1);
        this.DamageTaken = new Stat(0, 1);
        this.DamageGiven = new Stat(0, 1);
        this.DamageCAC = new Stat(0, 1);
        this.DamagePrimary = new Stat(0, 1);
        this.DamageSecondary = new Stat(0, 1);
        this.Dot = new Stat(0, 1);
    }

	/// <summary>
	/// Every field becomes (0, 0). Adding this to a Stat leaves its value unchanged, and its factor
	/// too unless that factor is 0 or below, which the Stat + operator turns into 0.01.
	/// </summary>
	public void EmptyStat()
    {
        this.MaxLife = new Stat(0, 0);
        this.MaxArmor = new Stat(0, 0);
        this.MoveSpeed = new Stat(0, 0);
        this.FireRate = new Stat(0, 0);
        this.CooldownSecondaryTime = new Stat(0, 0);
        this.ReloadingTime = new Stat(0, 0);
        this.DamageTaken = new Stat(0, 0);
        this.DamageGiven = new Stat(0, 0);
        this.DamageCAC = new Stat(0, 0);
        this.DamagePrimary = new Stat(0, 0);
        this.DamageSecondary = new Stat(0, 0);
        this.Dot = new Stat(0, 0);
    }

    public void AllAtOne() {
        this.MaxLife = new Stat(1, 1);
        this.MaxArmor = new Stat(1, 1);
        this.MoveSpeed = new Stat(1, 1);
        this.FireRate = new Stat(1, 1);
        this.CooldownSecondaryTime = new Stat(1, 1);
        this.ReloadingTime = new Stat(1, 1);
        this.DamageTaken = new Stat(1, 1);
        this.DamageGiven = new Stat(1, 1);
        this.DamageCAC = new Stat(1, 1);
        this.DamagePrimary = new Stat(1, 1);
        this.DamageSecondary = new Stat(1, 1);
        this.Dot = new Stat(1, 1);
    }

    /// <summary>
    /// Each field goes through Stat's + operator, so every result keeps a value of at least 0 and a
    /// factor above 0.
    /// </summary>
    public static LivingStat operator +(LivingStat l1, LivingStat l2) {
        return new LivingStat {
            MaxLife = l1.MaxLife + l2.MaxLife,
            MaxArmor = l1.MaxArmor + l2.MaxArmor,
            MoveSpeed = l1.MoveSpeed + l2.MoveSpeed,
            FireRate = l1.FireRate + l2.FireRate,
            CooldownSecondaryTime = l1.CooldownSecondaryTime + l2.CooldownSecondaryTime,
            ReloadingTime = l1.ReloadingTime + l2.ReloadingTime,
            DamageTaken = l1.DamageTaken + l2.DamageTaken,
            DamageGiven = l1.DamageGiven + l2.DamageGiven,
            DamageCAC = l1.DamageCAC + l2.DamageCAC,
            DamagePrimary = l1.DamagePrimary + l2.DamagePrimary,
            DamageSecondary = l1.DamageSecondary + l2.DamageSecondary,
            Dot = l1.Dot + l2.Dot
        };
    }

    /// <summary>
    /// Same clamping as +. Subtracting a stat from an equal one gives value 0 and factor 0.01, not
    /// (0, 0).
    /// </summary>
    public static LivingStat operator -(LivingStat l1, LivingStat l2) {
        return new LivingStat {
            MaxLife = l1.MaxLife - l2.MaxLife,
            MaxArmor = l1.MaxArmor - l2.MaxArmor,
            MoveSpeed = l1.MoveSpeed - l2.MoveSpeed,
            FireRate = l1.FireRate - l2.FireRate,
            CooldownSecondaryTime = l1.CooldownSecondaryTime - l2.CooldownSecondaryTime,
            ReloadingTime = l1.ReloadingTime - l2.ReloadingTime,
            DamageTaken = l1.DamageTaken - l2.DamageTaken,
            DamageGiven = l1.DamageGiven - l2.DamageGiven,
            DamageCAC = l1.DamageCAC - l2.DamageCAC,
            DamagePrimary = l1.DamagePrimary - l2.DamagePrimary,
            DamageSecondary = l1.DamageSecondary - l2.DamageSecondary,
            Dot = l1.Dot - l2.Dot
        };
    }


    /// <summary>
    /// Example: DamageCAC.Value 10, DamageGiven.Factor 1.5 and DamageGiven.Value 2 give 10 * 1.5 +
    /// 2 = 17. The result is only meaningful before ComputeValueWithFactor has folded
    /// DamageGiven.Factor into DamageGiven.Value.
    /// </summary>
    public float FullComputeValue_DamageCAC {
        get {
            return DamageCAC.Value * DamageGiven.Factor + DamageGiven.Value;
        }
    }

    public float FullComputeValue_DamagePrimary {
        get {
            return DamagePrimary.Value * DamageGiven.Factor + DamageGiven.Value;
        }
    }

    public float FullComputeValue_DamageSecondary {
        get {
            return DamageSecondary.Value * DamageGiven.Factor + DamageGiven.Value;
        }
    }

    /// <summary>
    /// Compute runs on the stored fields, so each struct is changed in place. Factors are not
    /// reset, so a second call multiplies again: value 5 with factor 2 becomes 10, then 20.
    /// </summary>
    public void ComputeValueWithFactor() {
        this.MaxLife.Compute();
        this.MaxArmor.Compute();
        this.MoveSpeed.Compute();
        this.FireRate.Compute();
        this.CooldownSecondaryTime.Compute();
        this.ReloadingTime.Compute();
        this.DamageTaken.Compute();
        this.DamageGiven.Compute();
        this.DamageCAC.Compute();
        this.DamagePrimary.Compute();
        this.DamageSecondary.Compute();
        this.Dot.Compute();
    }

    [System.Serializable]
    public struct Stat {
        public float Value;
        public float Factor;

        public Stat(float _value = 0, float _factor = 1) {
            Value = _value;
            Factor = _factor;
        }

        /// <summary>
        /// Example: (3, 1) + (-5, 0.5) gives value -2, clamped to 0, and factor 1.5. A factor of 0
        /// or below becomes 0.01, so results never carry a zero or negative multiplier.
        /// </summary>
        public static Stat operator +(Stat s1, Stat s2) {
            Stat sum = new Stat(s1.Value + s2.Value, s1.Factor + s2.Factor);
            sum.Value = sum.Value < 0 ? 0 : sum.Value;
            sum.Factor = sum.Factor <= 0 ? 0.01f : sum.Factor;
            return sum;
        }

        /// <summary>
        /// Example: (2, 1) - (1, 1) gives value 1 and factor 0, and the factor is then raised to
        /// 0.01.
        /// </summary>
        public static Stat operator -(Stat s1, Stat s2) {
            Stat sum = new Stat(s1.Value - s2.Value, s1.Factor - s2.Factor);
            sum.Value = sum.Value < 0 ? 0 : sum.Value;
            sum.Factor = sum.Factor <= 0 ? 0.01f : sum.Factor;
            return sum;
        }

        /// <summary>
        /// Clamps at 0 because a factor set directly on the struct can be negative and would
        /// otherwise flip the value's sign.
        /// </summary>
        public void Compute() {
            this.Value = this.Value * this.Factor;
            this.Value = this.Value < 0 ? 0 : this.Value;
        }

        
    }
}

/*
 * Holds a fighter's combat stats as public fields and raises them in three ways: a percentage
 * increase of one stat group or of all of them, computed as a separate delta by GetAddBuff and
 * applied by AddBuff; a flat increase of one stat with AddAttribute; and a field-by-field sum of
 * two stat sets with +. Attack always covers both MinAttack and MaxAttack. Attack, HP and Defense
 * are doubles while Crit, Dodge and Speed are floats, so those three are cast back to float after
 * double arithmetic.
 */
namespace XiuZhen.Data
{
    /// <summary>
    /// 战斗属性
    /// </summary>
    public class Attributes
    {
        public double MinAttack;
        public double MaxAttack;
        public double HP;
        public double Defense;
        public float Crit;
        public float Dodge;
        public float Speed;

        /// <summary>
        /// 属性按百分比加成后的增量
        /// </summary>
        public Attributes GetAddBuff(AttributeType type, float buff)
        {
            // Fields that type does not select stay 0 in the returned delta, so adding the whole
            // delta leaves them unchanged.
            var result = new Attributes();
            // buff is a percentage, so 20 gives a ratio of 0.2; with MinAttack 50 and MaxAttack 80
            // the Attack delta is 10 and 16.
            var ratio = buff / 100d;
            if (type == AttributeType.Attack || type == AttributeType.All)
            {
                result.MinAttack = MinAttack * ratio;
                result.MaxAttack = MaxAttack * ratio;
            }
            if (type == AttributeType.Defense || type == AttributeType.All)
            {
                result.Defense = Defense * ratio;
            }
            if (type == AttributeType.HP || type == AttributeType.All)
            {
                result.HP = HP * ratio;
            }
            if (type == AttributeType.Crit || type == AttributeType.All)
            {
                result.Crit = (float)(Crit * ratio);
            }
            if (type == AttributeType.Dodge || type == AttributeType.All)
            {
                result.Dodge = (float)(Dodge * ratio);
            }
            if (type == AttributeType.Speed || type == AttributeType.All)
            {
                result.Speed = (float)(Speed * ratio);
            }
            return result;
        }

        public void AddBuff(AttributeType type, double buff)
        {
            // The delta is taken from the current values, so two 10% buffs applied one after
            // another compound: 100 becomes 110, then 121.
            var add = GetAddBuff(type, (float)buff);
            MinAttack += add.MinAttack;
            MaxAttack += add.MaxAttack;
            HP += add.HP;
            Defense += add.Defense;
            Crit += add.Crit;
            Dodge += add.Dodge;
            Speed += add.Speed;
        }

        public void AddAttribute(AttributeType type, double value)
        {
            // AttributeType.All, or any other value without a case, changes nothing here, unlike
            // in AddBuff.
            switch (type)
            {
                // A flat Attack value raises both ends of the attack range by the same amount.
                case AttributeType.Attack:
                    MinAttack += value;
                    MaxAttack += value;
                    break;
                case AttributeType.Defense:
                    Defense += value;
                    break;
                case AttributeType.HP:
                    HP += value;
                    break;
                case AttributeType.Crit:
                    Crit += (float)value;
                    break;
                case AttributeType.Dodge:
                    Dodge += (float)value;
                    break;
                case AttributeType.Speed:
                    Speed += (float)value;
                    break;
            }
        }

        public static Attributes operator +(Attributes a, Attributes b)
        {
            // Returns a new object and leaves both operands unchanged; a null operand throws
            // NullReferenceException.
            var result = new Attributes();
            result.MinAttack = a.MinAttack + b.MinAttack;
            result.MaxAttack = a.MaxAttack + b.MaxAttack;
            result.HP = a.HP + b.HP;
            result.Defense = a.Defense + b.Defense;
            result.Crit = a.Crit + b.Crit;
            result.Dodge = a.Dodge + b.Dodge;
            result.Speed = a.Speed + b.Speed;
            return result;
        }
    }
}

/*
 * Reports a hit outcome on a unit along with the attacker's id and a HitType code. It writes the
 * base PlayerEvent fields first and then the two ints.
 */
using CommonAI.Zone;
using CommonLang.IO;
using CommonLang.IO.Attribute;
using CommonLang.Log;


namespace HerosCommon.BattleMessage
{
    [MessageType(35331)]
    public class UnitHitTextEvent : PlayerEvent
    {
        public enum HitType
        {
            NA = 0,     // 没有特殊
            BaoJi = 1,  // 暴击
            ShanBi = 2, // 闪避
            XiShou = 3, // 吸收
            MianYi = 4, // 免疫
        }
        public int SenderId;
        public int HitText;
        public UnitHitTextEvent() { }

        public UnitHitTextEvent(int unit_id, int attacker, HitType text)
            : base(unit_id)
        {
            SenderId = attacker;
            // The enum is stored as its int value, so ShanBi travels as 2. On reading, the raw int
            // is kept and values outside the enum are not rejected.
            HitText = (int)text;
        }

        public override void WriteExternal(IOutputStream output)
        {
            base.WriteExternal(output);
            output.PutS32(SenderId);
            output.PutS32(HitText);
        }

        public override void ReadExternal(IInputStream input)
        {
            base.ReadExternal(input);
            SenderId = input.GetS32();
            HitText = input.GetS32();
        }
    }
}
